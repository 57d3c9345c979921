/*
 * Lists displacement kinds, marked Serializable so fields of this type can be serialized.
 */
using System;

[Serializable]
public enum EnumDisplaceType
{
	None,
	Repel,
	Drag,
	Teleport,
	InFront,
	ShallTeleport,
	BackFront,
	NeedTargetToDisplace,
}
