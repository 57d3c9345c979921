/*
 * Lists use kinds; None is zero, the default for any unset field.
 */
using System;

[Serializable]
public enum EnumUseType
{
	None,
	Position,
	Click,
}
