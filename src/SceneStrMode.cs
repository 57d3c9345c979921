/// <summary>
/// Holds string constants, each pairing a scene mode with the scene identifier string it stands
/// for. The class keeps no state and has no methods, only these constants. Because they are const,
/// their values are compiled into any code that reads them, so changing one requires rebuilding
/// those callers. Several names differ from their values, for example DailyFight holds
/// PersonalBattleScene and OneOnOne holds SVSWarScene. Normal is the only value that is lower-case
/// and lacks the Scene suffix.
/// </summary>
public class SceneStrMode
{
    public const string Normal = "scene"; //正常场景

    public const string ScreenSecret = "SecretScene";  //试炼之门

    public const string EliteScreenSecret = "EliteSecretScene";  //精英试炼之门

    public const string PetSecret = "PetSecretScene";  //宠物试炼

    public const string NationSecretScene = "NationSecretScene";  //国家试炼

    public const string MoneySecretScene = "MoneySecretScene";  //摇钱树试炼

    public const string ItemSecretScene = "ItemSecretScene";  //道具试炼

    public const string DailyFight = "PersonalBattleScene";  //每日战场

    public const string GuideFight = "GuideBattleScene";  //攻城战

    public const string NationWarFight = "NationBattleScene";  //国战

    public const string GuildTowerDenfese = "GuildDefendScene";  //抗击匈奴

    public const string Athletics = "ArenaScene";  //竞技场

    public const string TeamWork = "TeamScene";    //组队副本

    public const string SpeGuide = "NewRoleScene"; //特殊引导

    public const string WorldTower = "TowerScene"; //尝试之塔

    public const string CrossFight = "BattleWarScene"; //跨服战

    public const string GuildWarScene = "GuildWarScene";   //公会战

	public const string GuildPersonalWarScene = "GuildPersonalWarScene";   //公会个人战

    public const string NianShou = "YearBossScene";   //年兽场景

    public const string CVCWar = "CVCWarScene";   //C体系 与玩家 对战

	public const string MonsterChallenge = "TreasureScene";  //怪物挑战

    public const string LimitScene = "PetLimitScene";  //异兽试炼

    public const string ManorWar = "GuildResWarScene";  //庄园战

    public const string OneOnOne = "SVSWarScene";   //一骑讨

    public const string MapMath = "DigTreasureWarScene";    //寻宝战

    public const string GuildTeam = "GuildTeamPVEScene";    //公会组队

    public const string CrossResourceWar = "ExploitWarScene";   //跨服资源战

    public const string CrossSecretScene = "CSSWarScene";   //跨服试炼场

}
