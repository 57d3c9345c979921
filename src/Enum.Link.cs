/// <summary>
/// Link targets start at 1 (Item=1 … Soul=6), so a default of 0 matches no member.
/// </summary>
public enum LinkObjType
{
	Item = 1,
	Equip,
	RoleLevel,
	Money,
	Jewel,
	Soul
}
/// <summary>
/// Also starts at 1: ByLevel=1, ByTask=2.
/// </summary>
public enum LinkOpenType
{
	ByLevel = 1,
	ByTask
}
/// <summary>
/// NULL=0 is the default value, before START.
/// </summary>
public enum LinkState
{
	NULL,
	START,
	SUCCESS,
	END
}
