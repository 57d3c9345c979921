/// <summary>
/// Values must match the CriteriaType and main type numbers in task config and server data; do not
/// renumber.
/// </summary>
public class TaskType
{
    /// <summary>
    /// 任务类型细分
    /// </summary>
    public enum SubType
    {
        /// <summary>
        /// 打怪
        /// </summary>
        CRITERIA_TYPE_KILLNPC = 1,

        /// <summary>
        /// 杀死玩家
        /// </summary>
        CRITERIA_TYPE_KILLPLAYER = 2,

        /// <summary>
        /// 进入场景
        /// </summary>
        CRITERIA_TYPE_TALKWITHNPC = 3,

        /// <summary>
        /// 装备
        /// </summary>
        CRITERIA_TYPE_EQUIP = 4,

        /// <summary>
        /// 强化
        /// </summary>
        CRITERIA_TYPE_ENHANCE = 5,
        
        /// <summary>
        /// 使用道具
        /// </summary>
        CRITERIA_TYPE_USEITEM = 6,

        /// <summary>
        /// 获得物品
        /// </summary>
        CRITERIA_TYPE_ITEM_COLLECT = 7,

        /// <summary>
        /// 寻路
        /// </summary>
        CRITERIA_TYPE_FINDPATH = 8,
        
        /// <summary>
        /// 护送
        /// </summary>
        CRITERIA_TYPE_ESCORT = 9,

        /// <summary>
        /// 采集物品
        /// </summary>
        CRITERIA_TYPE_GATHER = 10,

        /// <summary>
        /// 萃取
        /// </summary>
        CRITERIA_TYPE_EXTRACTION = 11,

        /// <summary>
        /// 围剿
        /// </summary>
        CRITERIA_TYPE_BESIEGE = 12,

        /// <summary>
        /// 进入活动
        /// </summary>
        CRITERIA_TYPE_ENTERACTIVE = 13,

        /// <summary>
        /// 单一寻路
        /// </summary>
        CRITERIA_TYPE_SINGLEROAD = 14,

        /// <summary>
        /// 通关秘境
        /// </summary>
        CRITERIA_TYPE_PASSSECRET = 15, 

        /// <summary>
        /// 宝石镶嵌
        /// </summary>
        CRITERIA_TYPE_STONE_INSET = 16,

        /// <summary>
        /// 魔魂激活
        /// </summary>
        CRITERIA_TYPE_SOUL = 17,

        /// <summary>
        /// 魔魂装备
        /// </summary>
        CRITERIA_TYPE_ACTIVE_SOULEQUIP = 18,

        /// <summary>
        /// 装备熔炼
        /// </summary>
        CRITERIA_TYPE_EQUIP_SMELT = 19,

        /// <summary>
        /// 神秘商店刷新
        /// </summary>
        CRITERIA_TYPE_MYSTERYSHOP_REFRESH = 20,

        /// <summary>
        /// 神秘商店购买
        /// </summary>
        CRITERIA_TYPE_MYSTERYSHOP_BUY = 21,

        /// <summary>
        /// 技能升级
        /// </summary>
        CRITERIA_TYPE_SKILL_LEVELUP = 22,

        /// <summary>
        /// 连击
        /// </summary>
        CRITERIA_TYPE_CONTINUE_SKILL = 23,

        /// <summary>
        /// 战旗占领
        /// </summary>
        CRITERIA_TYPE_ATTACK_FLAG = 24,

        /// <summary>
        /// 击杀妖兽士兵
        /// </summary>
        CRITERIA_TYPE_BATTLE_KILL_ENEMY = 25,

        /// <summary>
        /// 新版道具任务
        /// </summary>
        CRITERIA_TYPE_USEITEMS = 26,

        /// <summary>
        /// 答题
        /// </summary>
        CRITERIA_TYPE_ANSWER = 27
    }

    /// <summary>
    /// 主界面任务子类型
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// 无效
        /// </summary>
        NONE = 0,

        /// <summary>
        /// 主线任务
        /// </summary>
        MAIN = 1,

        /// <summary>
        /// 活动任务
        /// </summary>
        ACTIVITY = 2,

        /// <summary>
        /// 支线任务
        /// </summary>
        BRANCH = 3,

        /// <summary>
        /// Main types 4 to 6 are matched by number in GetTaskList; BATTLE drives IsBattleTasking.
        /// </summary>
        NATION = 4,

        BATTLE = 5,

        GUILD = 6,

        /// <summary>
        /// 师徒任务标记
        /// </summary>
        QUEST_TYPE_APPRENTICE = 7,          

        /// <summary>
        /// 师傅任务标记
        /// </summary>
        QUEST_TYPE_MASTER = 8,  
        
        /// <summary>
        /// 情侣任务
        /// </summary>
        QUEST_TYPE_COUPLE = 9,

        NATIONAL_DAY = 10
        

    }
}
