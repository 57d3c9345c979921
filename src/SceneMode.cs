
/// <summary>
/// Kind of the current scene: GameSceneManager.mode reads it from the scene's "SceneMode" property;
/// NationData.GetSceneMode maps the scene function type to it. Normal (0) is the normal world,
/// as a scene without the property is; Nothing (-1) is no scene yet.
/// </summary>
public enum SceneMode
{
    Nothing = -1,           // 无场景
    Normal = 0,             // 普通场景
    SpeGuide = 2,           // 新手场景
    GuideFight = 3,         // 引导战斗
    TeamWork = 4,           // 组队副本
    ScreenSecret = 5,       // 秘境
    AwardSecret = 6,        // 奖励秘境
    PetSecret = 7,          // 宠物秘境
    LimitScene = 8,         // 宠物限时场景
    MonsterChallenge = 9,   // 藏宝
    DailyFight = 10,        // 个人战场
    WorldTower = 11,        // 爬塔
    Athletics = 12,         // 竞技场
    OneOnOne = 13,          // 一对一
    NationWarFight = 14,    // 国战
    GuildTowerDenfese = 15, // 帮会守护
    GuildTeam = 16,         // 帮会组队副本
    NianShou = 17,          // 年兽
    CrossFight = 18,        // 跨服战场
    CrossGuild = 19,        // 帮会联赛战斗
    ManorWar = 20,          // 领地联赛战斗
    CVCWar = 21,            // CVC战斗
    MapMath = 22,           // 匹配
    CrossResourceWar = 23,  // 跨服资源战
    CSSWarScene = 24,       // 跨服联赛
}
