
/// <summary>
/// Red dots of the main view (MainViewRedPointManager keys). Values run from 0 without gaps
/// (InitDicEx adds one key per value); some callers pass the number itself: Skill 2,
/// Strengthen 3, Friend 7, Wing 12.
/// </summary>
public enum RedType
{
    Role = 0,                   // 角色
    Task = 1,                   // 任务
    Skill = 2,                  // 技能
    Strengthen = 3,             // 强化
    Pet = 4,                    // 宠物
    Mounts = 5,                 // 坐骑
    Forge = 6,                  // 熔炼
    Friend = 7,                 // 好友
    Gang = 8,                   // 帮会
    NationWar = 9,              // 国家
    JobAppoint = 10,            // 官职
    Achievement = 11,           // 成就
    Wing = 12,                  // 翅膀
    Change = 13,                // 变身
    HuoDong = 14,               // 活动
    QianDao = 15,               // 签到
    Shop = 16,                  // 商城
    Daily = 17,                 // 日常
    EquipmentShop = 18,         // 装备商店
    ShopItem = 19,              // 道具商店
    Bonus = 20,                 // 奖励
    Benefits = 21,              // 福利
    CharacterFirstCharge = 22,  // 首充
    LimitPet = 23,              // 限时幻兽
    LimitGiftBag = 24,          // 限时礼包
    ActivePoint = 25,           // 活跃度
    ServerGift = 26,            // 全服礼包
    ChatGuildItem = 27,         // 帮会聊天道具
    REFRESH_NOTIFY_GUILD = 28,
    REFRESH_NOTIFY_BATTLE_ACTIVITY = 29,
    REFRESH_NOTIFY_DAILY_ACTIVITY = 30,
    REFRESH_NOTIFY_TREASURE_CHALLENGE = 31,
    REFRESH_NOTIFY_ACHIEVEMENT = 32,
    REFRESH_NOTIFY_REWARD = 33,
    REFRESH_NOTIFY_ACTIVITY = 34,
    REFRESH_NOTIFY_SHOP = 35,
    REFRESH_NOTIFY_SEVEN_DAYS = 36,
    REFRESH_NOTIFY_CHAT = 37,
    REFRESH_NOTIFY_PAY_ACTIVITY = 38,
    REFRESH_NOTIFY_LIMIT_PET = 39,
    REFRESH_NOTIFY_PAY_RUSH_ACTIVITY = 40,
    REFRESH_NOTIFY_ACTIVE_VALUE = 41,
    REFRESH_NOTIFY_SCORE_GIFT = 42,
    REFRESH_NOTIFY_COIN_WHITE_SHOP = 43,
    REFRESH_NOTIFY_CHARACTER = 44,
}
