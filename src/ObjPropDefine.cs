/*
 * Holds string constants used as keys: NPC type names, names of properties read from game objects,
 * and a few other names and name parts. Nothing here runs; each member is a compile-time constant,
 * so its value is copied into every caller at build time, and a changed value takes effect only
 * after callers are rebuilt. Several constants share one string under different names, so code
 * comparing values cannot tell those names apart.
 */
using System;

/// <summary>
/// Not static, but every member is const, so no instance is ever needed to read a value.
/// </summary>
public class ObjPropDefine
{
    public const string PatrolNpc = "PatrolNpc";

    public const string Point = "Point";

    public const string ScaleEffectPrefix = "ScaleEffect";

    public const string GuideNationBattleAIReviveNpc = "GuideNationBattleAIReviveNpc";

    public const string ReviveNpc = "ReviveNpc";

    public const string ConvoyNpc = "ConvoyNpc";

    public const string TrapNpc = "TrapNpc";

    public const string WorldBossNpc = "WorldBossNpc";

    public const string DrinkNpc = "DrinkNpc";

    /// <summary>
    /// The value 'GVGTurretNpc' differs from the constant's name, so search by the value, not the
    /// name, when tracing where it is matched.
    /// </summary>
    public const string GVG_Tower = "GVGTurretNpc";

    /// <summary>
    /// Same string as WorldBossNpc, so any value equal to one also equals the other.
    /// </summary>
    public const string PigImmortal_WorldBossNpc = "WorldBossNpc";

    public const string DoorNpc = "DoorNpc";

    public const string CSSDoorNpc = "CSSDoorNpc";

    public const string GuideDoorNpc = "GuideDoorNpc";

    public const string BattleNpc = "BattleNpc";

    public const string PetNpc = "PetNpc";

    public const string StatueNpc = "StatueNpc";

    public const string UnitStatueNpc = "UnitStatueNpc";

    /// <summary>
    /// The value lacks the 'Npc' ending that the constant's name carries.
    /// </summary>
    public const string GuildTeamCallNpc = "GuildTeamCall";

    public const string CallNpc = "CallNpc";

    public const string GuildTeamBoss = "GuildTeamBoss";

    public const string Ridle = "Ridle";

    public const string Rrun = "Rrun";

    public const string RedPackOff = "RedPackOff";

    public const string SafeAreaNpc = "SafeAreaNpc";

    /// <summary>
    /// WingModel and HideWing appear again below as propWingModel and propHideWing with identical
    /// strings, so either name yields the same key.
    /// </summary>
    public const string WingModel = "WingModel";

    public const string HideWing = "HideWing";

    /// <summary>
    /// GuildVoicePer, NationVoicePer and CantAttackNpc each share their string with a prop-prefixed
    /// constant further down: propGuildVoicePer, propNationVoicePer and propCantAttackNpc.
    /// </summary>
    public const string GuildVoicePer = "GuildVoicePer";

    public const string NationVoicePer = "NationVoicePer";

    public const string CantAttackNpc = "CantAttackNpc";

    public const string FacebookInviteCntAll = "FacebookInviteCntAll";

    public const string FacebookInviteShow = "FacebookInviteShow";

    /// <summary>
    /// The 'prop' prefix exists only in the name; the key itself is 'SVSExp'.
    /// </summary>
    public const string propSVSExp = "SVSExp";

    public const string HostageNpc = "HostageNpc";

    /// <summary>
    /// From here on the constant names start with 'prop', but the strings themselves carry no such
    /// prefix.
    /// </summary>
    public const string propUid = "Uid";

    public const string propServerID = "ServerID";

    public const string propName = "Name";

    public const string propCantMove = "CantMove";

    public const string propDead = "Dead";

    public const string propCamp = "Camp";

    public const string propNationPost = "NationPost"; // 国家职位

    public const string propBuffDisplayID = "BuffDisplayID";

    public const string propActivatedRide = "ActivatedRide";

    public const string propRideState = "RideState";

    public const string propRideSurfaceIndex = "RideSurfaceIndex";

    public const string propWeapon = "Weapon";

    public const string propCloth = "Cloth";

    public const string propWingModel = "WingModel";

    public const string propHideWing = "HideWing";

    public const string propWing = "Wing";

    public const string propAppearance = "Appearance";

    public const string propResource = "Resource";

    public const string propNation = "Nation";

    public const string propType = "Type";

    public const string propHP = "HP";

    public const string propMaxHP = "MaxHP";

    public const string propMoveSpeed = "MoveSpeed";

    public const string propConfig = "Config";

    public const string propCantAttack = "CantAttack";

    public const string propCantUseSkill = "CantUseSkill";

    public const string propVertigo = "Vertigo";

    public const string propLevel = "Level";

    public const string propCantBeAttack = "CantBeAttack";

    public const string propPublicOfficeCurrentLevel = "PublicOfficeCurrentLevel";

    public const string propGuildName = "GuildName";

    public const string propGuildPosition = "GuildPosition";

	public const string propGVG_GloryLevel = "GVG_GloryLevel";

    public const string propGVG_GuildRank = "GVG_GuildRank";

    public const string propPK = "PK";

    public const string propSilent = "Silent";

    public const string propScaleMode = "ScaleMode";
    // 战盟之间资源战攻击tower塔时，是否需要播放攻击效果（子弹特效等）
    public const string propGVG_SkillEffect = "GVG_SkillEffect";

    public const string propMasterAprtcState = "MasterAprtcState";

    public const string propShowTitle = "ShowTitle";

    public const string propHijackState = "HijackState";

    public const string propLastObject = "LastObject";

    public const string propCantAttackNpc = "CantAttackNpc";

    public const string propCurHateTarget = "CurHateTarget";

    public const string propContinueKillNum = "ContinueKillNum";

    public const string propAIBattleContinueKill = "AIBattleContinueKill";

    public const string propBossKillCnt = "BossKillCnt";

    public const string propAIBattleLastTime = "AIBattleLastTime";

    public const string propVipLevel = "VipLevel";

    public const string propOutLine = "OutLine";

    public const string propCanDrink = "CanDrink";

    public const string propNationVoicePer = "NationVoicePer";

    public const string propGuildVoicePer = "GuildVoicePer";

    public const string propSkillPoint = "SkillPoint";

    public const string propSVSSkillPoint = "SVSSkillPoint";

    public const string propGuideStep = "GuideStep";

    public const string propChangeSkin = "ChangeSkin"; // 换装

    public const string propGuildLevel = "GuildLevel"; // 战盟等级

    public const string propAccount = "Account";

    public const string propFightState = "FightState";

    public const string propCantUseHPBottle = "CantUseHPBottle";

    public const string propCurTitle = "CurTitle";

    public const string propRebirthType = "RebirthType";

    /// <summary>
    /// Maps to the bare key 'Quality', not 'PetQuality'.
    /// </summary>
    public const string propPetQuality = "Quality";

    public const string propWantedEffect = "WantedEffect";

    public const string propNameState = "NameState";

    public const string propLoverLevel = "LoverLevel";

    public const string propIdentification = "Identification"; // 特征

    public const string propGuildResBattleGuildNameColor = "GuildResBattleGuildNameColor";

    public const string propAction = "Action";

    public const string propProtoSceneID = "ProtoSceneID";

    public const string propLockedSize = "LockedSize";

    public const string propCapacity = "Capacity";

    /// <summary>
    /// The only value starting with an underscore, so appending it to another string, for example
    /// 'Wing' + EffectRideAdd, gives 'Wing_Ride' without adding a separator.
    /// </summary>
    public const string EffectRideAdd = "_Ride";

    public const string propScript = "Script";

    public const string propMaster = "Master"; // 唯一的Client->Server绑定的字串属性

    public const string propOwnSkills = "OwnSkills";

    public const string propShowCurSkill = "ShowCurSkill";

    /// <summary>
    /// Renaming any string here changes the key that is looked up, while renaming only the constant
    /// leaves the key unchanged.
    /// </summary>
    public const string propBornState = "BornState";

    public const string propMapGridID = "MapGridID";

    public const string propConvoyPlayer = "ConvoyPlayer"; // 护送NPC的玩家

    public const string propRangeState = "RangeState";

    public const string propLinkMaster = "LinkMaster";
    // 禁用技能id
    public const string CantUseSkillID = "CantUseSkillID";
    // 增加的护盾血量
    public const string AddAbsorbShieldHP = "AddAbsorbShieldHP";
    // 武器静态效果
    public const string propWeaponPhantomEffect = "WeaponPhantomEffect";
    // 服装静态效果
    public const string propClothPhantomEffect = "ClothPhantomEffect";
    // 职业
    public const string propJob = "Job";
    // 当前使用的坐骑
    public const string propCurUseWing = "CurUseWing";
    // 日常活跃
    public const string propDailyActivityValue = "DailyActivityValue";

    public const string propSilenceTick = "SilenceTick";
    // 混乱模式
    public const string propConfusionMode = "ConfusionMode";
}
