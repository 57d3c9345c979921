/// <summary>
/// Plain data record describing a suit: its type, piece count, level, package, skill and added
/// battle ability.
/// </summary>
public class RuneSuitConfig
{
	public string ID;

	public int suitType;

	public int suitNum;

	public int suitLevel;

	public string suitPackageID;

	public string suitSkill;

	public int suitSkillLevel;

	public int addBattleAbility;

	public string SkillDesID;
}
