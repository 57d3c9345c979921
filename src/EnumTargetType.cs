/*
 * Lists target kinds, with None first so it is the zero default.
 */
using System;

[Serializable]
public enum EnumTargetType
{
	None,
	Enemy,
	Friend,
}
