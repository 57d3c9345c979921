/// <summary>
/// Names of the object properties the scene objects bind to; each is the property name itself.
/// </summary>
public class PropWriteConst
{
    /// <summary>
    /// Each value is the exact property name. Changing a string changes which property is bound,
    /// while renaming a constant does not.
    /// </summary>
    public const string BuffDisplayID = "BuffDisplayID";
    public const string Camp = "Camp";
    public const string CantAttack = "CantAttack";
    public const string CantBeAttack = "CantBeAttack";
    public const string CantMove = "CantMove";
    public const string CantUseSkill = "CantUseSkill";
    public const string Cloth = "Cloth";
    public const string ClothPhantomEffect = "ClothPhantomEffect";
    public const string Config = "Config";
    public const string Dead = "Dead";
    public const string FightState = "FightState";
    /// <summary>
    /// The three GVG_ names keep their prefix and underscore as part of the property name.
    /// </summary>
    public const string GVG_GloryLevel = "GVG_GloryLevel";
    public const string GVG_GuildRank = "GVG_GuildRank";
    public const string GVG_SkillEffect = "GVG_SkillEffect";
    public const string GuildName = "GuildName";
    public const string GuildPosition = "GuildPosition";
    public const string HP = "HP";
    public const string HideWing = "HideWing";
    public const string HijackState = "HijackState";
    public const string Level = "Level";
    public const string Master = "Master";
    /// <summary>
    /// MasterAprtcState is used letter for letter as the property name; spelling it differently
    /// would name another property.
    /// </summary>
    public const string MasterAprtcState = "MasterAprtcState";
    public const string MaxHP = "MaxHP";
    public const string MoveSpeed = "MoveSpeed";
    public const string Name = "Name";
    public const string Nation = "Nation";
    public const string NationPost = "NationPost";
    public const string PK = "PK";
    public const string PublicOfficeCurrentLevel = "PublicOfficeCurrentLevel";
    /// <summary>
    /// Resource and Config are property names of their own, separate from any file or table of the
    /// same name.
    /// </summary>
    public const string Resource = "Resource";
    public const string RideState = "RideState";
    public const string RideSurfaceIndex = "RideSurfaceIndex";
    public const string ScaleMode = "ScaleMode";
    public const string Script = "Script";
    public const string ServerID = "ServerID";
    public const string ShowTitle = "ShowTitle";
    public const string Silent = "Silent";
    public const string Type = "Type";
    public const string Uid = "Uid";
    public const string Vertigo = "Vertigo";
    public const string Weapon = "Weapon";
    public const string Wing = "Wing";
    public const string WingModel = "WingModel";
}
