/*
 * Holds the enumerations for activity requests, replies and types, plus two static tables for a
 * growth plan that are filled from XML assets. DataInit starts two asynchronous asset loads. Each
 * callback parses its bytes into a dictionary, releases the asset, and sets its own slot in a
 * shared two-slot status array. It then passes that array and the completion callback to
 * UtilTools.OnStringFileLoaded. The tables are static and shared by every caller, and each parse
 * empties its table first, so reloading replaces old rows rather than merging them.
 */
using UnityEngine;
using System.Collections.Generic;
using TinyBinaryXml;
using System;

/// <summary>
/// 活动数据管理类
/// </summary>
public class PlanDataManager
{
    #region 活动类型
    public enum SecondActType
    {
        SEC_ACT_TYPE_ThreeStars = 1,
        SEC_ACT_TYPE_CountyFight = 2,
        SEC_ACT_TYPE_UnionFight = 3,
        SEC_ACT_TYPE_GuildFight = 4,
        SEC_ACT_TYPE_BossFight = 5,
        SEC_ACT_TYPE_LimitPet = 6
    }

    public enum ActiviStateType_C
    {
        CS_DYNAMIC_ACT_LIST = 0,      // 活动列表
        CS_DYNAMIC_ACT_INFO = 1,      // 活动详情
        CS_DYNAMIC_ACT_SUB_INFO = 2,  // 子活动详情
        CS_DYNAMIC_ACT_GET_AWARD = 3, // 领取奖励
        CS_DYNAMIC_ACT_GET_RANK_LIST = 4, // 获取排行榜
        CS_DYNAMIC_ACT_GET_MYSELF_RANK = 5, // 获取自己排名
    }

    public enum ActiviStateType_S
    {
        SC_DYNAMIC_ACT_LIST = 0,      // 活动列表
        SC_DYNAMIC_ACT_INFO = 1,      // 活动详情
        SC_DYNAMIC_ACT_SUB_INFO = 2,  // 子活动详情
        SC_DYNAMIC_ACT_GET_AWARD = 3, // 领取奖励
        SC_DYNAMIC_ACT_GET_RANK_LIST = 4, // 获取排行榜
        SC_DYNAMIC_ACT_GET_MYSELF_RANK = 5, // 获取自己排名
        SC_DYNAMIC_ACT_CHARGE_AWARD_AMOUNT = 6,//获取可领取奖励
    }

    /// <summary>
    /// The sub-commands of ActivePanelPlus's requests and replies (as ActiviStateType_C).
    /// </summary>
    public enum ActivityCommand
    {
        ACT_GET_INFO = 0,             // 活动列表
        ACT_UPDATE_ACTIVITY_INFO = 1, // 活动详情
        ACT_GET_REWARD_INFO = 2,      // 子活动详情
        ACT_PICK_ITEM = 3,            // 领取奖励
    }

    // ActivePanelPlus's tab dot: 2 shows the new-badge, as AwardPanel's tabs.
    public enum TipStateType
    {
        TSTATE_NEW_TIP = 2,
    }

    // The game type of a listed activity (DynamicActType numbers).
    public enum GameActivityType
    {
        ACTIVITY_TYPE_BUY_ITEM = 62,  // 兑换物品
        ACTIVITY_TYPE_ELEMENT = 71,   // 活跃有礼
    }

    /// <summary>
    /// The numbers are sparse (64–69 and 72–82 are unused), so casting one of those numbers yields
    /// a value with no named member.
    /// </summary>
    public enum DynamicActType
    {
        DYNAMIC_ACT_TYPE_NONE = 0,
        DYNAMIC_ACT_TYPE_LOGIN = 1,     // 首次登录
        DYNAMIC_ACT_TYPE_PAY_TOTAL = 2, // 累计充值
        DYNAMIC_ACT_TYPE_PAY_DAILY = 3, // 单笔充值
        DYNAMIC_ACT_TYPE_COST_SILVER_TOTAL = 4, // 累计银币消耗
        DYNAMIC_ACT_TYPE_BATTLE = 5,        // 强者排名
        DYNAMIC_ACT_TYPE_PUBLIC_OFFICE = 6, // 公会官职
        DYNAMIC_ACT_TYPE_EQUIP_STRENG = 7,  // 装备强化
        DYNAMIC_ACT_TYPE_INLAY_STONE = 8,   // 镶嵌宝石
        DYNAMIC_ACT_TYPE_INLAY_SOUL_CONTAINER = 9,      // 镶嵌灵石
        DYNAMIC_ACT_TYPE_SPORTS_RADIO_AWARD = 10,       // 竞技场连胜
        DYNAMIC_ACT_TYPE_PET_UPGRADE = 11,              // 灵兽升阶
        DYNAMIC_ACT_TYPE_BATTLE_RANK = 12,              // 最高强者排名
        DYNAMIC_ACT_TYPE_LOGIN_DAY_TOTAL = 13,          // 登录天数排行
        DYNAMIC_ACT_TYPE_EQUIP_STRENG_DAILY = 14,       // 装备强化单日
        DYNAMIC_ACT_TYPE_PAY_TOTAL_RANK = 15,           // 累计充值排行
        DYNAMIC_ACT_TYPE_LEVEL_RANK = 16,               // 最高等级排行
        DYNAMIC_ACT_TYPE_PET_UP_LEVEL = 17,             // 灵兽单次升级
        DYNAMIC_ACT_TYPE_FRIEND_GIFT = 18,              // 好友赠送
        DYNAMIC_ACT_TYPE_JOIN_NATIONBATTLE = 19,        // 参与国战
        DYNAMIC_ACT_TYPE_TEAMSCENE = 20,                // 组队副本
        DYNAMIC_ACT_TYPE_ESCORT_FIRE = 21,              // 运镖烟花
        DYNAMIC_ACT_TYPE_GUILD_DEFEND = 22,             // 公会守护
        DYNAMIC_ACT_TYPE_TREASURE_CONTINUE = 23,        // 连续刷朝廷宝库
        DYNAMIC_ACT_TYPE_PET_TREASURE = 24,             // 灵兽寻宝
        DYNAMIC_ACT_TYPE_BLACK_SHOP = 25,               // 神秘商城兑换
        DYNAMIC_ACT_TYPE_RED_PACK = 26,                 // 红包发送
        DYNAMIC_ACT_TYPE_YEAR_BOSS = 27,                // 年兽击杀
        DYNAMIC_ACT_TYPE_FIREWORKS = 28,                // 组队烟火
        DYNAMIC_ACT_TYPE_PAY_FREE_SHOP_AWARD = 29,      // 充值商店
        DYNAMIC_ACT_TYPE_CHARGE = 30,                   // 首充活动
        DYNAMIC_ACT_TYPE_FACEBOOK_LEVELSHARE = 31,      // 每日分享（Facebook）
        DYNAMIC_ACT_TYPE_FACEBOOK_FIGHTSHARE = 32,      // 战力分享（Facebook）
        DYNAMIC_ACT_TYPE_FACEBOOK_DAILYSHARE = 33,      // 等级分享（Facebook）
        DYNAMIC_ACT_TYPE_FACEBOOK_LIKE = 34,            // 点赞分享（Facebook）
        DYNAMIC_ACT_TYPE_TREASURE_HUNT = 35,            // 宝图寻宝

        DYNAMIC_ACT_TYPE_HUEDLES_BATTLE = 36,           // 绝世音侣比武
        DYNAMIC_ACT_TYPE_HUEDLES_HELPER = 37,           // 绝世音侣助阵
        DYNAMIC_ACT_TYPE_HELPER_DRINK_TOGETHER = 38,    // 助阵回饮
        DYNAMIC_ACT_TYPE_EQUIP_BAPTISE = 39,//装备欣炼制
        DYNAMIC_ACT_TYPE_WIND_STRENGTHEN = 40,//清风楼---抽取道具启动元宝抽奖（限时）
        DYNAMIC_ACT_TYPE_LOT_LIMIT_PET = 41,//抽取灵兽限定灵兽
        DYNAMIC_ACT_TYPE_FORGE_DISCOUNT = 42, //自建XML文件，打折：专精学习折扣
        DYNAMIC_ACT_TYPE_BAPTISE_RATE = 43, //自建XML文件，倍率加成：锻造洗炼倍率提升
        DYNAMIC_ACT_TYPE_CONVOY_RATE = 44, //自建XML文件，倍率加成：押镖时间减少倍率加成
        DYNAMIC_ACT_TYPE_FIRE_RATE = 45, //自建XML文件，倍率加成：烟火产生倍率加成
		DYNAMIC_ACT_TYPE_SCENE_SECRET_COMMON_RATE = 46, //自建XML文件，倍率加成：不知乡--护送民情倍率加成
        DYNAMIC_ACT_TYPE_BLOOD_BATTLE_RATE = 47, //自建XML文件，倍率加成：嗜血之战倍率加成
        DYNAMIC_ACT_TYPE_TEAM_SCENE_RATE = 48, //自建XML文件，倍率加成：组队副本倍率加成
        DYNAMIC_ACT_TYPE_FORGE_DISCOUNT_RATE = 49, //自建XML文件，倍率加成：锻造折扣倍率加成
        DYNAMIC_ACT_TYPE_WEIXINSHARE = 50, // 微信分享(Facebook):分享到5个群
        DYNAMIC_ACT_TYPE_SCENE_SECRET_TREASURE_RATE = 51, //自建XML文件，倍率加成：不知乡--寻宝倍率加成
        DYNAMIC_ACT_TYPE_SCENE_SECRET_MONEY_RATE = 52, //自建XML文件，倍率加成：不知乡--获取银两倍率加成
        DYNAMIC_ACT_TYPE_SCENE_SECRET_ITEM_RATE = 53, //自建XML文件，倍率加成：不知乡--获取珍贵材料倍率加成
        DYNAMIC_ACT_TYPE_SCENE_SECRET_ELITE_RATE = 54, //自建XML文件，倍率加成：不知乡--击杀奇珍异兽倍率加成
        DYNAMIC_ACT_TYPE_PET_SECRET_RATE = 55, //自建XML文件，倍率加成：灵兽普通寻宝寻获珍品概率增加
        DYNAMIC_ACT_TYPE_VIP_TOTAL_NUMBER = 56, //累计VIP'x'次 23903之后添加
        DYNAMIC_ACT_TYPE_INVITE_FRIENDS = 57,   // 邀请好友
        DYNAMIC_ACT_TYPE_COLLECT_TOOL_RANK = 58, // 收集材料（全服）
        DYNAMIC_ACT_TYPE_GUESS_QUESTION = 59, // 有奖竞猜（客户端直接生成xml）
        DYNAMIC_ACT_TYPE_PLAYER_RETURN = 60, //玩家返还 
        DYNAMIC_ACT_TYPE_PAY_GIFT = 61, //礼包限购
        DYNAMIC_ACT_TYPE_EXCHANGE_ITEMS = 62, //兑换物品
        DYNAMIC_ACT_TYPE_BOSS_ANNIHIATION = 63, //BOSS歼灭 
        DYNAMIC_ACT_TYPE_JX_EXCHANGE = 70, // 绝学大进阶&绝世大兑换&绝世光灵兑换（直冲比例不填）
        DYNAMIC_ACT_TYPE_ACTIVE_VALUE = 71, // 活跃有礼(客户端直接生成xml)
        DYNAMIC_ACT_TYPE_PAY_WHOLE_SEVER_GIFT = 83, //全服礼包活动 服务器结算
		DYNAMIC_ACT_TYPE_WHOLE_SEVER_GIFT_CONTROL =84, // 全民限购控制器
        DYNAMIC_ACT_TYPE_CONTIONUE_PLAY = 85,
        DYNAMIC_ACT_TYPE_MONTH_CARD_AWARD = 86,
    }

    public enum ActBaseType
    {
        ACT_BASE_TYPE_NONE = 0,
        ACT_BASE_TYPE_ATTAIN = 1,		// 目标达成型
        ACT_BASE_TYPE_RANK = 2,       // 排行榜型
        ACT_BASE_TYPE_RATIO = 3,      // 倍率加成
        ACT_BASE_TYPE_CHARGE = 4,     // 首充型
        ACT_BASE_TYPE_CONSTANT = 5,   // 常驻型
        ACT_BASE_TYPE_WeChatShare = 6, // 微信分享
        ACT_BASE_TYPE_RechagePhone = 29, // 充值电话卡
        // The list queries of the main screen's buttons (CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY 0, type):
        // the same numbers as the panels' own queries (CommonRewardPlanPanel 4, LimitGiftBagPanel 6,
        // ActivePanelPlus 7, ServerGiftPanel 8).
        CHARGE_REWARD_TYPE = 4,
        /// <summary>
        /// BUY_GIFT_GAG_TYPE has the value 6, the same as ACT_BASE_TYPE_WeChatShare, and
        /// CHARGE_REWARD_TYPE has the value 4, the same as ACT_BASE_TYPE_CHARGE. A stored 6 or 4
        /// cannot tell the two names apart, and ToString on such a value may return either name.
        /// </summary>
        BUY_GIFT_GAG_TYPE = 6,
        PLAYER_ACTIVITY_TYPE = 7,
        SERVER_ACTIVITY_TYPE = 8,
    }
    public enum ActBelongType
    {
        /// <summary>
        /// The only negative member; the other members run from 0 to 8.
        /// </summary>
        BELONG_TYPE_ALL = -1,   // 所有
        BELONG_TYPE_ACTIVITY = 0,
        BELONG_TYPE_AWARD = 1,
        BELONG_TYPE_OTHER = 2,
        BELONG_TYPE_PAY_ACTIVITY = 3,//累计充值活动
        BELONG_TYPE_FACEBOOK_FIGHT = 4,//facebook分享转发活动
        BELONG_TYPE_OLYMPIC = 5,        //夺冠竞猜
        BELONG_TYPE_LIMIT_PAY_ACTIVITY = 6,     //限时充值活动
        BELONG_TYPE_LIMIT_ACTIVE_VALUE = 7, // 自定义的活跃有礼
        // 服务器结算全服礼包活动
        BELONG_TYPE_WHOLE_SEVER_GIFT_ACT = 8,
    }

    /// <summary>
    /// The order matches DynamicActType 31–34, so each member equals its DynamicActType value minus
    /// 31 (for example, FACEBOOK_LIKE 3 matches 34).
    /// </summary>
    public enum FaceBookShare
    {
        FACEBOOK_LEVELSHARE = 0,
        FACEBOOK_FIGHTSHARE = 1,
        FACEBOOK_DAILYSHARE = 2,
        FACEBOOK_LIKE       = 3,
    };
    #endregion

    #region 成长计划

    /// <summary>
    /// Growth-plan conditions keyed by each row's Type column, filled by ParseGrowUpTypeData.
    /// </summary>
    public static Dictionary<string, LocalGrowUpTypeData> mGrowUpTypeData = new Dictionary<string, LocalGrowUpTypeData>();
    /// <summary>
    /// Growth-plan rewards keyed by each row's ID column, filled by ParseGrowUpRewardData.
    /// </summary>
    public static Dictionary<string, LocalGrowUpRewardData> mGrowUpRewardData = new Dictionary<string, LocalGrowUpRewardData>();

    public static void ClearGrowUpTypeData()
    {
        mGrowUpTypeData.Clear();
    }

    /// <summary>
    /// Replaces the whole condition table with the rows in the given XML bytes. If the document has
    /// no Object/Property nodes, the table is left empty.
    /// </summary>
    public static void ParseGrowUpTypeData(byte[] strContent)
    {
        mGrowUpTypeData.Clear();

        TbXmlNode data;
        data = TbXml.Load(strContent).docNode;
        List<TbXmlNode> propertyNodes = data.GetNodes("Object/Property");
        if (propertyNodes != null)
        {
            for (int i = 0; i < propertyNodes.Count; ++i)
            {
                TbXmlNode node = propertyNodes[i];

                // This column is the dictionary key, while the other three columns are copied into
                // the row object as raw strings.
                string Type = node.GetStringValue("Type");
                
                LocalGrowUpTypeData pd = new LocalGrowUpTypeData();
                pd.vipLevel = node.GetStringValue("VIPLevel");
                pd.consume = node.GetStringValue("Consume");
                pd.reward = node.GetStringValue("Reward");

                // A repeated Type keeps the last row. For example, rows with Type "1" and VIPLevel
                // "3" and then "5" leave VIPLevel "5" stored.
                if (!mGrowUpTypeData.ContainsKey(Type)) {
                    mGrowUpTypeData.Add(Type, pd);
                }
                else {
                    mGrowUpTypeData[Type] = pd;
                }
            }
        }
    }

    public static void ClearGrowUpRewardData()
    {
        mGrowUpRewardData.Clear();
    }

    /// <summary>
    /// Works like ParseGrowUpTypeData, but rows are keyed by the ID column and "Gain" is read into
    /// the reward field.
    /// </summary>
    public static void ParseGrowUpRewardData(byte[] strContent)
    {
        mGrowUpRewardData.Clear();

        TbXmlNode data;
        data = TbXml.Load(strContent).docNode;
        List<TbXmlNode> propertyNodes = data.GetNodes("Object/Property");
        if (propertyNodes != null)
        {
            for (int i = 0; i < propertyNodes.Count; ++i)
            {
                TbXmlNode node = propertyNodes[i];

                string ID = node.GetStringValue("ID");

                LocalGrowUpRewardData pd = new LocalGrowUpRewardData();
                pd.type = node.GetStringValue("Type");
                pd.level = node.GetStringValue("Level");
                pd.reward = node.GetStringValue("Gain");

                // A repeated ID overwrites the earlier row, so the last occurrence in the file
                // wins.
                if (!mGrowUpRewardData.ContainsKey(ID)) {
                    mGrowUpRewardData.Add(ID, pd);
                }
                else {
                    mGrowUpRewardData[ID] = pd;
                }
            }
        }
    }

    /// <summary>
    /// The two loads may finish in either order; each callback reports to OnStringFileLoaded with a
    /// total of 2 and the shared status array.
    /// </summary>
    public static void DataInit( System.Action completeCallback )
    {
        // Only the reward table is emptied here; mGrowUpTypeData is emptied by its own parse
        // below.
        mGrowUpRewardData.Clear();

        // Captured by both callbacks. Slot 0 belongs to invest_condition and slot 1 to
        // invest_gain; each is set to true only after its parse has run or been skipped.
        bool[] loadStatus = new bool[2];
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "invest_condition", false, ( VarStore args ) =>
        {
            // Each loaded file is parsed into its table before the asset is released.
            TextAsset text = args[0] as TextAsset;
            // A failed cast or missing asset skips parsing, but the slot is still marked done, so
            // completion is still reported.
            if (text != null) ParseGrowUpTypeData(text.bytes);
            // The parse copies the strings out into row objects first, so the asset can be
            // released right after.
            ResourceManager.UnloadAsset(args);
            loadStatus[0] = true;
            UtilTools.OnStringFileLoaded(completeCallback, 2, loadStatus);
        });
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "invest_gain", false, ( VarStore args ) =>
        {
            TextAsset text = args[0] as TextAsset;
            if (text != null) ParseGrowUpRewardData(text.bytes);
            ResourceManager.UnloadAsset(args);
            loadStatus[1] = true;
            UtilTools.OnStringFileLoaded(completeCallback, 2, loadStatus);
        });


    }

    //获取首字高度差
    public static List<float> GetHightOffset( int day )
    {
        // Returns null when the config list is absent or is not a CtnpayDataList, since the "as"
        // cast yields null in that case. Callers must check for null before using the list.
        CtnpayDataList temp = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PLANCTNPAY) as CtnpayDataList;
        if (temp != null)
        {
            return temp.GetHightOffset(day);
        }
        return null;
    }

    //返回活动展开图标
    public static string GetActiveIcon(ActBaseType type)
    {
        // Only ACT_BASE_TYPE_RANK gets its own icon; ATTAIN, RATIO and every other value fall
        // through to the same "chongzhihuodong-down" name.
        switch (type) {
            case ActBaseType.ACT_BASE_TYPE_ATTAIN: return "chongzhihuodong-down";
            case ActBaseType.ACT_BASE_TYPE_RANK: return "xiaofeipaihang-down";
            case ActBaseType.ACT_BASE_TYPE_RATIO: return "chongzhihuodong-down";
            default: return "chongzhihuodong-down";
        }
    }
    #endregion
}

/// <summary>
/// One invest_condition row; VIPLevel, Consume and Reward are kept as unparsed strings, and each
/// defaults to empty rather than null.
/// </summary>
public class LocalGrowUpTypeData
{
    public string vipLevel = string.Empty;
    public string consume = string.Empty;
    public string reward = string.Empty;
}

public class LocalGrowUpRewardData
{
    /// <summary>
    /// The parser never sets this field, so every row it creates starts at 0.
    /// </summary>
    public int state = 0;
    public string type = string.Empty;
    public string level = string.Empty;
    public string reward = string.Empty;
}

public class ActiviStateList
{
    public int Id;
    public string Name;
    public int IsRed;
    public string icon;
    public int ActiviType;
}

/// <summary>
/// The start and end times are held as separate integer fields rather than a date type. Any range
/// check has to compare them field by field.
/// </summary>
public class ActiviStateInfo
{
    public int Id;
    /// <summary>
    /// Typed as ActBaseType, whose values 4 and 6 each carry two names.
    /// </summary>
    public PlanDataManager.ActBaseType activeType;
    public int Type;
    public int IsAuto;
    public int Status;
    public string Name;
    public string Counter;
    public int StartYear;
    public int StarMonth;
    public int StartDay;
    public int StarHour;
    public int StarMins;
    public int EndYear;
    public int EndMonth;
    public int EndDay;
    public int EndHour;
    public int EndMins;
}

/// <summary>
/// Unlock progress is held as a pair of counts (LockNum of LockTotal), and the item and value
/// identifiers are strings.
/// </summary>
public class ActiviRewardInfo : Item
{
    public int Id;
    public string Name;
    public int LockNum;
    public int LockTotal;
    public string ItemId;
    public string ValueId;
    public int IsPick;
    public string ChangeItem;
    public int ChangeTime;
    public int ActiveValue;
}

/// <summary>
/// Ties a claim result to an activity Id and a reward id.
/// </summary>
public class ActiviGetResult
{
    public int Id;
    public int RewadID;
    public int Result;
}

public class ActiviData
{
    public int Id;
    public int Count;
}

/// <summary>
/// Both the id and the quantity are strings, so any arithmetic on ItemNum needs a parse first.
/// </summary>
public class ActiviRewardItem : Item
{
    public string Id;
    public string ItemNum;
}

/// <summary>
/// A ranking entry pairing a number with a display name.
/// </summary>
public class PlanRankData
{
    public int num;
    public string name;
}
