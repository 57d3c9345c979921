/// <summary>
/// Sixteen input keys, valued 0 (UP) to 15 (HorseSkill) by position.
/// </summary>
public enum KeyType
{
	UP,
	DOWN,
	LEFT,
	RIGHT,
	ATTACK,
	SKILL1,
	SKILL2,
	SKILL3,
	SKILL4,
	FABAO,
	PETSKILL,
	BACKAGE,
	AFK,
	CHARACTER,
	GodSkill,
	HorseSkill
}
