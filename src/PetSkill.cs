/// <summary>
/// Pet skill type and use target both start at 1, so 0 matches no member.
/// </summary>
public enum PetSkillType
{
	FuShenJi = 1,
	TuPoJi
}
public enum PetSkillUseTarget
{
	Role = 1,
	PetOwn
}
