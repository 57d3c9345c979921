/// <summary>
/// The values run 0 to 8 by position, and CompensateType_Max equals the number of real members
/// before it.
/// </summary>
internal enum CompensateType
{
	CompensateType_Secret0,
	CompensateType_Secret1,
	CompensateType_Battle,
	CompensateType_NationQuest0,
	CompensateType_NationQuest1,
	CompensateType_WorldBoss,
	CompensateType_GuildDefine,
	CompensateType_NationBattle,
	CompensateType_Max
}
