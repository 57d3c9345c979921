/*
 * Defines the shared constants and enums for the cross-server guild league and guild-versus-guild
 * battle, such as message sub-IDs, activity and room states and button states. It also holds small
 * data classes for map markers and rank ranges, and a static lookup layer over game configuration.
 * Init clears the static caches and starts six asynchronous XML loads. Each callback fills one
 * cache, marks its own slot in a shared six-entry status array, unloads the asset and hands the
 * array to UtilTools.OnStringFileLoaded with the completion callback. The cache getters
 * (constants, guild awards, buff, building and NormalNpc positions, rank configs) only see data
 * after the matching load has run, and until then they return null, 0 or an empty string. The
 * other getters query ConfigManager lists on every call with a linear scan and do not depend on
 * Init.
 */
using System.Collections.Generic;
using TinyBinaryXml;
using UnityEngine;

/// <summary>
/// All fields and methods here are static, so every caller shares one copy of the loaded config;
/// the nested types are plain data holders.
/// </summary>
public class GuildCrossData
{
    /// <summary>
    /// Public const strings are inlined into callers at compile time, so callers in another
    /// assembly need rebuilding after a change here.
    /// </summary>
    public const string GloryUpEffectID = "90001";
    public const string TowerDestroyEffectID = "GVG_TowerBroken";
    public const string BaseLandDestroyEffectID = "GVG_HomeBroken";

    /// <summary>
    /// These values are the keys into GuildCrossConstList, read through
    /// GetGuildCrossConst((int)value). Init also reuses PlayerLevelLim (1) as the status slot for
    /// the const config load, so renumbering this enum shifts that slot.
    /// </summary>
    public enum GuildCrossConsts
    {
        GuildLevelLimit = 0,
        PlayerLevelLim,
        MaxGroupNum,
        OpenGroupNum,
        GroupPlayerNum,
        PlayNum,
        HelpNum,
        JoinPlayNum,
        LockAdjustPos,
    }

    /// <summary>
    /// Starts at 1. The client-to-server and server-to-client lists are not paired by value:
    /// CS_SUB_SIGN_UP is 2 while SC_SUB_SIGN_RESULT is 3, because SC_SUB_STATE_CHANGED takes 2. A
    /// reply must therefore be matched by name, not by number.
    /// </summary>
    public enum CROSS_LEAGUE_CS_SUB_MESSAGE
    {
        CS_SUB_QUERY_INFO = 1,	//请求联赛信息
        CS_SUB_SIGN_UP,			//报名
        CS_SUB_MEMBER_JOIN,		//参赛名单
        CS_SUB_QUERY_PREPARE,	//请求预选赛战队
        CS_SUB_ADJUST_MEMBER,	//调整战队
        CS_SUB_GET_ADJUST_RIGHT,//获取调整权
        CS_SUB_QUERY_MATCH_INFO,//请求赛程
        CS_SUB_CHOOSE_INDEX,	//我的赛程中选择座位
        CS_SUB_QUERRY_CHOOSE,	//获取可选赛座列表
        CS_SUB_CALL_PLAYER_LIST,//请求召集名单
        CS_SUB_CALL_PLAYER,		//邀请
        CS_SUB_CALL_RESULT,		//接受邀请
        CS_SUB_VIEW_MATCH,		//查看赛程
        CS_SUB_QUERY_HISTORY,	//查看战报
        CS_SUB_QUERY_SINGLE_STATE,	//个人赛状态
        CS_SUB_APPLY_SINGLE,		//个人赛报名
        CS_SUB_VISIT_STATUE,		//雕像查询
        CS_SUB_VISIT_STATUE_CROSS,	//跨服雕像查询
    }

    public enum CROSS_LEAGUE_SC_SUB_MESSAGE
    {
        SC_SUB_QUERY_INFO = 1,
        SC_SUB_STATE_CHANGED,
        SC_SUB_SIGN_RESULT,		// 报名成功
        SC_SUB_QUERY_PREPARE,	// 战队信息
        SC_SUB_GET_RIGHT_RESULT,// 是否可以调整权
        SC_SUB_ADJUST_MEMBER,	// 调整成功
        SC_SUB_QUERY_MATCH_INFO,// 赛程信息
        SC__SUB_CHOOSE_INDEX,	// 选择入座成功
        SC_SUB_QUERRY_CHOOSE,	// 入座列表
        SC_SUB_CALL_PLAYER_LIST,// 召集名单
        SC_SUB_CALL_PLAYER,		// 邀请
        SC_SUB_CALL_RESULT,		// 接受
        SC_SUB_QUERY_HISTORY,	// 战报
        SC_SUB_QUERY_SINGLE_STATE,	// 个人赛赛程
        SC_SUB_APPLY_SINGLE,		// 个人赛报名
        SC_SUB_SINGLE_STATE_CHANGED,// 个人赛状态改变
        SC_SUB_VISIT_STATUE,		//雕像查询
        SC_SUB_VISIT_STATUE_CROSS,	//跨服雕像查询
    }

    /// <summary>
    /// 活动状态
    /// </summary>
    public enum GVGGameState
    {
        NotOpen = 0,
        Enrolling = 1,//报名
        Allocating = 2,//分组
        Mating = 3,//匹配
        InGame = 4,//游戏中
    }

    /// <summary>
    /// 比赛类型
    /// </summary>
    public enum GroupType
    {
        Normal = 0,
        Save,
    }

    public enum RoomState
    {
        ROOM_STATE_PREPARE_ING = 0,
        ROOM_STATE_PLAY_ING,
        ROOM_STATE_PLAY_END,
    }

    public enum AssistType
    {
        NormalJoin = 1,//正常
        Assist = 2,//帮助
    }

    /// <summary>
    /// 客户端联赛状态改变
    /// </summary>
    public enum LEAGUESTATECHANGE
    {
        /// <summary>
        /// Implicit values run from 0 to 6 in declaration order, so inserting a member renumbers
        /// every later state.
        /// </summary>
        LEAGUE_STATE_NOT_START = 0,
        LEAGUE_STATE_SIGN,
        LEAGUE_STATE_PLAYER_JOIN,
        LEAGUE_STATE_ADJUST,
        LEAGUE_STATE_MATCHES,
        LEAGUE_STATE_START,
        LEAGUE_STATE_OVER,
    }

    public enum SCWATCH_MATCH_CAM_SUB
    {
        SC_SUB_VIEW_STATUE = 0,  // 战神殿的雕像数据
    }

    public enum CSWATCH_MATCH_CAM_SUB
    {
        CS_SUB_SWITCH_POSITION = 0,  // 客户端上马和下马都发送此消息通知GateServer刷新玩家位置信息
    }

    /// <summary>
    /// s->c
    /// </summary>
    public enum S2C_GVGLogic_SubMsg
    {
        /// <summary>
        /// Values are explicit hex, and there are no members for 0x0016 and 0x0017, so the
        /// numbering jumps from 0x0015 to 0x0018.
        /// </summary>
        S2C_GVGLOGIC_SUBMSG_AURA = 0x0001,						 //光环数据
        S2C_GVGLOGIC_SUBMSG_MAP_BUILDING = 0x0002,				 //地图建筑物数据 
        S2C_GVGLOGIC_SUBMSG_MAP_BOSS = 0x0003,		             //地图怪物数据
        S2C_GVGLOGIC_SUBMSG_MAP_PLAYER = 0x0004,			     //地图玩家
        S2C_GVGLOGIC_SUBMSG_MAP_CLICK = 0x0005,					 //点击地图
        S2C_GVGLOGIC_SUBMSG_DATA_PLAYER = 0x0006,				 //比赛玩家数据 
        S2C_GVGLOGIC_SUBMSG_DATA_CAMP = 0x0007,					 //比赛拉霸数据 
        S2C_GVGLOGIC_SUBMSG_DATA_COUNTDOWN = 0x0008,			 //结束倒计时 
        S2C_GVGLOGIC_SUBMSG_STAT_DATA = 0x0009,					 //统计数据 
        S2C_GVGLOGIC_SUBMSG_MAP_BUFF = 0x000A,					 //地图buff数据 
        S2C_GVGLOGIC_SUBMSG_PLAYER_REVIVE_TIME = 0x000B,		 //玩家复活时间 
        S2C_GVGLOGIC_SUBMSG_TIPS_KILL = 0x000C,					 //击杀（击杀、死亡、摧毁等）
        S2C_GVGLOGIC_SUBMSG_TIPS_ORDER = 0x000D,				 //战术
        S2C_GVGLOGIC_SUBMSG_TIPS_ADDEXP = 0x000E,				 //个人经验 
        S2C_GVGLOGIC_SUBMSG_TIPS_ADDSCORE = 0x000F,				 //阵营荣誉 
        S2C_GVGLOGIC_SUBMSG_PERSONAL_AWD = 0x0010,				 //个人奖励 
        S2C_GVGLOGIC_SUBMSG_TIPS_BE_ATTACTED = 0x0011,			 //您正在被XX袭击 
        S2C_GVGLOGIC_SUBMSG_TIPS_AUDIO = 0x0012,				 //语音播报 
        S2C_GVGLOGIC_SUBMSG_STAT_SHUTDOWN = 0x0013,				 //连续击杀 
        S2C_GVGLOGIC_SUBMSG_TIPS_DISPATCH_TROOPS = 0x0014,       //派兵提示 
		S2C_GVGLOGIC_SUBMSG_TIPS_BATMAN_ADDITION = 0x0015,       //蝙蝠侠加成提示
		S2C_GVGLOGIC_SUBMSG_PICK_UP_EGG = 0x0018,                //拾取彩蛋
		S2C_GVGLOGIC_SUBMSG_TIPS_CHANGE_MODEL = 0x0019,			 //怪物变身
		S2C_GVGLOGIC_SUBMSG_MAP_NORMAL = 0x001A,                 //小怪
		S2C_GVGLOGIC_SUBMSG_MAP_MOTIONAL_NPC = 0x001B,			 //野怪
		S2C_GVGLOGIC_SUBMSG_TURRET_TOTAL_HP = 0x001C,			 //炮塔的总血量
    };

    /// <summary>
    /// c->s
    /// </summary>
    public enum C2S_GVGLogic_SubMsg
    {
        /// <summary>
        /// These sub-IDs overlap the S2C set numerically, since both start at 0x0001, but they mean
        /// different things: 0x0003 is a map click here and boss data in the S2C set.
        /// </summary>
        C2S_GVGLOGIC_SUBMSG_AURA = 0x0001,						 //光环 请求光环数据 
        C2S_GVGLOGIC_SUBMSG_REQ_GAME_DATA = 0x0002,	             //请求游戏数据
        C2S_GVGLOGIC_SUBMSG_MAP_CLICK = 0x0003,			         //地图点击
        C2S_GVGLOGIC_SUBMSG_BATTLE_ORDER = 0x0004,				 //战术
        C2S_GVGLOGIC_SUBMSG_LEAVE_ROOM = 0x0005,				 //离开房间
    };

    /// <summary>
    /// 公会军团活动C2S消息
    /// </summary>
    public enum GVGActivityC2SMessage
    {
        /// <summary>
        /// Starts at 0, unlike the league sub-messages, which start at 1.
        /// </summary>
        GVGA_C2S_SIGN_UP = 0, //报名
        GVGA_C2S_REQUEST_MAIN_INFO = 1,  // 请求军团战活动主界面信息
        GVGA_C2S_REQUEST_SIGNUP_INFO = 2,// 请求军团已报名公会界面信息
        GVGA_C2S_ADJUST_CHANGE_GROUP = 3, //调整军团
        GVGA_C2S_REQ_CALL_PLAYER = 4, //请求邀请
        GVGA_C2S_REQ_CALL_LIST = 5,// 请求召集名单
        GVGA_C2S_CALL_RESULT = 6,// 召集结果
        GVGA_C2S_IS_LOCK_ADJUST = 7,//军团调整是否锁定
        GVGA_C2S_REQ_EXIT = 8,// 离开
    }

    /// <summary>
    /// 公会军团活动S2C消息
    /// </summary>
    public enum GVGActivityS2CMessage
    {
        /// <summary>
        /// Numbered separately from the C2S activity messages, so equal numbers in the two enums
        /// are unrelated; for example, 4 is a call request there and a player invite here.
        /// </summary>
        GVGA_S2C_GAME_STATE = 0, // 状态改变
        GVGA_S2C_MAIN_INFO_REPLY = 1,// 请求军团战活动主界面信息
        GVGA_S2C_SIGNUP_INFO_REPLY = 2,	// 请求军团已参加活动公会界面信息
        GVGA_S2C_CALL_LIST_REPLY = 3, //返回召集名单
        GVGA_S2C_CALL_PLAYER = 4, // 邀请玩家
        GVGA_S2C_CALL_RESULT = 5, // 接受邀请转发
        GVGA_S2C_SNYC_SIGH_UP = 6, // 报名数据改变
        GVGA_S2C_SNYC_ADJUST = 7, // 调整数量改变
        GVGA_S2C_OPEN_NEW_GROUP = 8, // 开启下一个军团
        GVGA_S2C_IS_LOCK_ADJUST = 9, // 调整是否锁定
        GVGA_S2C_EXIT_REPLY = 10, //  离开军团战
        GVGA_S2C_MATCHING_FAIL_AWARD = 11,//匹配失败补偿
    }

    public enum GVGS2CGuildRankMessage
    {
        /// <summary>
        /// Values are implicit from 0 to 7, and the number in a name is not its value:
        /// GVG_GuildRank_16 is 1 and GVG_GuildRank_0 is 7.
        /// </summary>
        GVG_GuildRank_32 = 0, //进入决赛公会 
        GVG_GuildRank_16,
        GVG_GuildRank_8,
        GVG_GuildRank_4, //8强
        GVG_GuildRank_3,
        GVG_GuildRank_2,
        GVG_GuildRank_1,
        GVG_GuildRank_0 //冠军
    }

    public enum GVGKillPrompts
    {
        GVG_KILL_PROMPT_KILL = 0,
        GVG_KILL_PROMPT_END,
        GVG_KILL_PROMPT_DESTORY,
    }

    public enum LeagueBtnState
    {
        /// <summary>
        /// Values follow declaration order, so the client-defined BUTTON_STATE_GRAY_PREPARE (2)
        /// sets the value of every member after it.
        /// </summary>
        BUTTON_STATE_PRE_SIGN = 0, //14天之前报名状态
        BUTTON_STATE_SIGN, //14天之内报名状态
        BUTTON_STATE_GRAY_PREPARE, //程序的自定义状态：灰掉的预选赛
        BUTTON_STATE_PREPARE, //晋级预选赛
        BUTTON_STATE_CANCEL, //取消报名
        BUTTON_STATE_FAIL, //淘汰
        BUTTON_STATE_ADJUST, //战队调整中
        BUTTON_STATE_MATCH, //比赛匹配中
        BUTTON_STATE_NPT_SIGN, //没有报名联赛
    }

    //个人赛的按钮状态
    public enum LeaguePersonBtnState
    {
        GoldMatch,//金色匹配按钮
        GoldCancel,//金色取消
        GreyMath,//灰色匹配
    }


    /// <summary>
    /// Entry type for rankBlockList, returned by GetRankBlock.
    /// </summary>
    public class GloryRankBlock
    {
        public int rankPos;
        public string rankName;
    }

    /// <summary>
    /// Times are kept as raw strings; entries are stored per day in activityTimeList and returned
    /// by GetActivityTime.
    /// </summary>
    public class ActivityTime
    {
        public int day;
        public string signUpStart;
        public string adjustStart;
        public string machtStart;
        public string matchOver;
    }

    //击杀提示数据
    public class CrossKillPrompt
    {
        public GVGKillPrompts type;
        public CrossKillPromptObject killObject;
        public CrossKillPromptObject killedObject;

        /// <summary>
        /// Both sides are allocated up front, so callers can set type, camp and name directly
        /// without creating the objects first.
        /// </summary>
        public CrossKillPrompt()
        {
            killObject = new CrossKillPromptObject();
            killedObject = new CrossKillPromptObject();
        }
    }

    public class CrossKillPromptObject
    {
        /// <summary>
        /// The kind of map object, expressed with MapData's object-type enum.
        /// </summary>
        public MapData.GVGObjTypes type;
        public int camp;
        public string name;
    }

    public class MapBuffPositionData
    {
        public int id;
        public float x;
        public float z;

        /// <summary>
        /// Only x and z are kept and the parsed y is dropped, so the marker lives on the map plane.
        /// x and z take whatever TryParseVector3 leaves in pos; its bool result is not used.
        /// </summary>
        public void SetPosition(string str)
        {
            Vector3 pos = Vector3.zero;
            UtilTools.TryParseVector3(str, out pos);
            x = pos.x;
            z = pos.z;
        }

        /// <summary>
        /// The prefix gives buff, NormalNpc and building markers with the same numeric id distinct
        /// keys.
        /// </summary>
        public string Key
        {
            get
            {
                return UtilTools.StringBuilder("BUFF-", id);
            }
        }
    }

    public class MapWildManPositionData
    {
        public int id;
        public float x;
        public float z;


        /// <summary>
        /// Same parsing as MapBuffPositionData.SetPosition: only x and z of the parsed vector are
        /// kept.
        /// </summary>
        public void SetPosition(string str)
        {
            Vector3 pos = Vector3.zero;
            UtilTools.TryParseVector3(str, out pos);
            x = pos.x;
            z = pos.z;
        }

        public string Key
        {
            get
            {
                return UtilTools.StringBuilder("NormalNpc-", id);
            }
        }
    }

    /// <summary>
    /// Unlike the buff and NormalNpc markers, Init fills x and z from separate PosX and PosZ float
    /// attributes rather than from one parsed string.
    /// </summary>
    public class MapBuildingPositionData
    {
        public int id;
        public float x;
        public float z;
        public string desc;

        public string Key
        {
            get
            {
                return UtilTools.StringBuilder("BUILDING-", id);
            }
        }
    }

    /// <summary>
    /// One rank band loaded from GVG_GuildRankConfig and stored in guildRankConfigs under its rank.
    /// </summary>
    public class GuildRankConfig
    {
        public int rank;
        public int start;
        public int end;
        public string name;
        public string spriteName;

        /// <summary>
        /// Both bounds are inclusive, and a negative end means no upper bound. With start 1 and end
        /// 3, the value 3 matches and 4 does not; with start 10 and end -1, the value 500 matches.
        /// </summary>
        public bool Contains(int num)
        {
            if(end < 0)
            {
                return num >= start;
            }
            return num >= start && num <= end;
        }
    }

    /// <summary>
    /// Read by GetRankBlock and GetActivityTime; Init neither clears nor fills these two
    /// dictionaries.
    /// </summary>
    static Dictionary<int, GloryRankBlock> rankBlockList = new Dictionary<int, GloryRankBlock>();
    static Dictionary<int, ActivityTime> activityTimeList = new Dictionary<int, ActivityTime>();
    /// <summary>
    /// Keyed by (int)GuildCrossConsts and filled on each Init from the first Property node of
    /// gvg_battle_const_config.
    /// </summary>
    static Dictionary<int, int> GuildCrossConstList = new Dictionary<int, int>();
    /// <summary>
    /// Kept in file order, because GetGuildRankAward and GetGuildAwardRankName return the first
    /// entry that qualifies.
    /// </summary>
    static List<CrossRankAward> guildAwardList = new List<CrossRankAward>();

    /// <summary>
    /// Position caches keyed by each row's ID attribute; a later row with the same ID replaces an
    /// earlier one.
    /// </summary>
    static Dictionary<int, MapBuffPositionData> buffPositionList = new Dictionary<int, MapBuffPositionData>();
    static Dictionary<int, MapWildManPositionData> wildManPositionList = new Dictionary<int, MapWildManPositionData>();
    static Dictionary<int, MapBuildingPositionData> buildingPositionList = new Dictionary<int, MapBuildingPositionData>();

    /// <summary>
    /// GetGuildRankConfigByNum reads this by index through GetKey(i), so its iteration order
    /// decides which band wins when ranges overlap.
    /// </summary>
    static DictionaryEx<int, GuildRankConfig> guildRankConfigs = new DictionaryEx<int, GuildRankConfig>();

    /// <summary>
    /// Clears the caches it owns, then issues six loads that share loadStatus. Each callback sets
    /// exactly one slot (0 to 5, each used once) and passes the whole array to
    /// UtilTools.OnStringFileLoaded, so completion is judged over all six flags. A missing asset or
    /// Property node only logs a warning. The slot is still set, so a failed load leaves its cache
    /// empty without holding back the other flags.
    /// </summary>
    public static void Init(System.Action completeCallback)
    {
        GuildCrossConstList.Clear();
        guildAwardList.Clear();
        buffPositionList.Clear();
        wildManPositionList.Clear();
        buildingPositionList.Clear();
        guildRankConfigs.Clear();

        // Must equal the number of LoadAsset calls below; adding another load means raising this
        // and giving the new callback an unused slot index.
        int assetLength = 6;
        bool[] loadStatus = new bool[assetLength];

        string xmlTar = ResourceDefine.XMLPath + "gvg_battle_const_config";
        ResourceManager.LoadAsset(xmlTar, false, (args) =>
        {
            // args[0] is the loaded asset. The as-cast yields null when it is missing or not a
            // TextAsset, which takes the warning branch.
            TextAsset xml = args[0] as TextAsset;
            if (xml != null)
            {
                TbXmlNode xmlNode = TbXml.Load(xml.bytes).docNode;
                List<TbXmlNode> nodes = xmlNode.GetNodes("Object/Property");
                // Only the first Property node is read; any further rows in this file are ignored.
                if (nodes != null && nodes.Count > 0)
                {
                    // Dictionary.Add throws on an existing key; the Clear at the top of Init
                    // empties the map before this callback adds the nine constants.
                    var exp = nodes[0];
                    GuildCrossConstList.Add((int)GuildCrossConsts.GuildLevelLimit, exp.GetIntValue("GuildLevelLimit"));
                    GuildCrossConstList.Add((int)GuildCrossConsts.PlayerLevelLim, exp.GetIntValue("PlayerLevelLim"));
                    GuildCrossConstList.Add((int)GuildCrossConsts.MaxGroupNum, exp.GetIntValue("MaxGroupNum"));
                    GuildCrossConstList.Add((int)GuildCrossConsts.OpenGroupNum, exp.GetIntValue("OpenGroupNum"));
                    GuildCrossConstList.Add((int)GuildCrossConsts.GroupPlayerNum, exp.GetIntValue("GroupPlayerNum"));
                    GuildCrossConstList.Add((int)GuildCrossConsts.PlayNum, exp.GetIntValue("PlayNum"));
                    GuildCrossConstList.Add((int)GuildCrossConsts.HelpNum, exp.GetIntValue("HelpNum"));
                    GuildCrossConstList.Add((int)GuildCrossConsts.JoinPlayNum, exp.GetIntValue("JoinPlayNum"));
                    GuildCrossConstList.Add((int)GuildCrossConsts.LockAdjustPos, exp.GetIntValue("LockAdjustPos"));
                }
                else
                {
                    LogSystem.LogWarning("Xml node error , not found Property Node in gvg_battle_const_config!");
                }
            }
            else
            {
                LogSystem.LogWarning("Config error , not found gvg_battle_const_config!");
            }

            // This slot is chosen through the enum value PlayerLevelLim (1) rather than a literal;
            // the other callbacks use the literals 0, 2, 3, 4 and 5.
            loadStatus[(int)GuildCrossConsts.PlayerLevelLim] = true;

            // Unloading comes before the completion check and runs on every path, so the asset is
            // released whether or not parsing found data.
            ResourceManager.UnloadAsset(args);
            UtilTools.OnStringFileLoaded(completeCallback, loadStatus.Length, loadStatus);
        }, null);

        xmlTar = ResourceDefine.XMLPath + "GVGGuildReward";
        ResourceManager.LoadAsset(xmlTar, false, (args) =>
        {
            TextAsset xml = args[0] as TextAsset;
            if (xml != null)
            {
                TbXmlNode xmlNode = TbXml.Load(xml.bytes).docNode;
                List<TbXmlNode> nodes = xmlNode.GetNodes("Object/Property");
                // Unlike the const config, an empty node list is accepted without a warning here
                // and leaves guildAwardList empty.
                if (nodes != null)
                {
                    for (int i = 0, count = nodes.Count; i < count; ++i)
                    {
                        TbXmlNode node = nodes[i];
                        CrossRankAward data = new CrossRankAward();
                        data.start = node.GetIntValue("Start");
                        data.end = node.GetIntValue("End");
                        data.desc = node.GetStringValue("Desc");
                        data.award = node.GetStringValue("Award");
                        data.rankName = node.GetStringValue("RankName");
                        data.rankDesc = node.GetStringValue("RankDesc");

                        // Appended rather than keyed, so overlapping or repeated ranges are all
                        // kept, and the first in file order is the one the award lookups return.
                        guildAwardList.Add(data);
                    }
                }
                else
                {
                    LogSystem.LogWarning("Xml node error , not found Property Node in GVGGuildReward!");
                }
            }
            else
            {
                LogSystem.LogWarning("Config error , not found GVGGuildReward!");
            }

            loadStatus[3] = true;

            ResourceManager.UnloadAsset(args);
            UtilTools.OnStringFileLoaded(completeCallback, loadStatus.Length, loadStatus);
        }, null);

        xmlTar = ResourceDefine.XMLPath + "GVG_buff";
        ResourceManager.LoadAsset(xmlTar, false, (args) =>
        {
            TextAsset xml = args[0] as TextAsset;
            if (xml != null)
            {
                TbXmlNode xmlNode = TbXml.Load(xml.bytes).docNode;
                List<TbXmlNode> nodes = xmlNode.GetNodes("Object/Property");
                if (nodes != null)
                {
                    for (int i = 0, count = nodes.Count; i < count; ++i)
                    {
                        TbXmlNode node = nodes[i];
                        MapBuffPositionData data = new MapBuffPositionData();
                        data.id = node.GetIntValue("ID");
                        // The position comes as one pos string and goes through SetPosition, which
                        // keeps only x and z.
                        data.SetPosition(node.GetStringValue("pos"));

                        // Indexer assignment instead of Add, so a repeated ID overwrites the
                        // earlier row instead of throwing.
                        buffPositionList[data.id] = data;
                    }
                }
                else
                {
                    LogSystem.LogWarning("Xml node error , not found Property Node in GVG_buff!");
                }
            }
            else
            {
                LogSystem.LogWarning("Config error , not found GVG_buff!");
            }

            loadStatus[5] = true;

            ResourceManager.UnloadAsset(args);
            UtilTools.OnStringFileLoaded(completeCallback, loadStatus.Length, loadStatus);
        }, null);

        xmlTar = ResourceDefine.XMLPath + "GVG_building";
        ResourceManager.LoadAsset(xmlTar, false, (args) =>
        {
            TextAsset xml = args[0] as TextAsset;
            if (xml != null)
            {
                TbXmlNode xmlNode = TbXml.Load(xml.bytes).docNode;
                List<TbXmlNode> nodes = xmlNode.GetNodes("Object/Property");
                if (nodes != null)
                {
                    for (int i = 0, count = nodes.Count; i < count; ++i)
                    {
                        TbXmlNode node = nodes[i];
                        MapBuildingPositionData data = new MapBuildingPositionData();
                        data.id = node.GetIntValue("ID");
                        data.x = node.GetFloatValue("PosX");
                        data.z = node.GetFloatValue("PosZ");
                        data.desc = node.GetStringValue("Desc");
                        buildingPositionList[data.id] = data;
                    }
                }
                else
                {
                    LogSystem.LogWarning("Xml node error , not found Property Node in GVG_building!");
                }
            }
            else
            {
                LogSystem.LogWarning("Config error , not found GVG_building!");
            }

            loadStatus[2] = true;

            ResourceManager.UnloadAsset(args);
            UtilTools.OnStringFileLoaded(completeCallback, loadStatus.Length, loadStatus);
        }, null);

        xmlTar = ResourceDefine.XMLPath + "GVG_GuildRankConfig";
        ResourceManager.LoadAsset(xmlTar, false, (args) =>
        {
            TextAsset xml = args[0] as TextAsset;
            if (xml != null)
            {
                TbXmlNode xmlNode = TbXml.Load(xml.bytes).docNode;
                List<TbXmlNode> nodes = xmlNode.GetNodes("Object/Property");
                if (nodes != null)
                {
                    for (int i = 0, count = nodes.Count; i < count; ++i)
                    {
                        TbXmlNode node = nodes[i];
                        GuildRankConfig data = new GuildRankConfig();
                        data.rank = node.GetIntValue("ID");
                        data.start = node.GetIntValue("Start");
                        data.end = node.GetIntValue("End");
                        data.name = node.GetStringValue("RankName");
                        data.spriteName = node.GetStringValue("SpriteName");
                        // The ID attribute is stored as rank and used as the key, and
                        // GetGuildRankConfigByRank looks up by this value.
                        guildRankConfigs[data.rank] = data;
                    }
                }
                else
                {
                    LogSystem.LogWarning("Xml node error , not found Property Node in GVG_GuildRankConfig!");
                }
            }
            else
            {
                LogSystem.LogWarning("Config error , not found GVG_GuildRankConfig!");
            }

            loadStatus[0] = true;

            ResourceManager.UnloadAsset(args);
            UtilTools.OnStringFileLoaded(completeCallback, loadStatus.Length, loadStatus);
        }, null);

        xmlTar = ResourceDefine.XMLPath + "GVG_NormalNpc";
        ResourceManager.LoadAsset(xmlTar, false, (args) =>
        {
            TextAsset xml = args[0] as TextAsset;
            if (xml != null)
            {
                TbXmlNode xmlNode = TbXml.Load(xml.bytes).docNode;
                List<TbXmlNode> nodes = xmlNode.GetNodes("Object/Property");
                if (nodes != null)
                {
                    for (int i = 0, count = nodes.Count; i < count; ++i)
                    {
                        TbXmlNode node = nodes[i];
                        MapWildManPositionData data = new MapWildManPositionData();
                        data.id = node.GetIntValue("ID");
                        data.SetPosition(node.GetStringValue("pos"));

                        wildManPositionList[data.id] = data;
                    }
                }
                else
                {
                    LogSystem.LogWarning("Xml node error , not found Property Node in GVG_NormalNpc!");
                }
            }
            else
            {
                LogSystem.LogWarning("Config error , not found GVG_NormalNpc!");
            }

            loadStatus[4] = true;

            ResourceManager.UnloadAsset(args);
            UtilTools.OnStringFileLoaded(completeCallback, loadStatus.Length, loadStatus);
        }, null);
    }

    /// <summary>
    /// The statue lookups fetch the statue config from ConfigManager on each call. When the result
    /// is not a GuildstatueDataList they fall back to an empty string, 0 or Vector3.zero.
    /// </summary>
    public static string GetStatueModelName(int rank)
    {
        GuildstatueDataList data = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_STATUE_CONFING) as GuildstatueDataList;
        if (data != null)
        {
            return data.GetModelName(rank);
        }

        return string.Empty;
    }

    public static string GetStatueTile(int rank)
    {
        GuildstatueDataList data = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_STATUE_CONFING) as GuildstatueDataList;
        if (data != null)
        {
            return data.GetTile(rank);
        }

        return string.Empty;
    }

    public static float GetModelOffset(int rank)
    {
        GuildstatueDataList data = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_STATUE_CONFING) as GuildstatueDataList;
        if (data != null)
        {
            return data.GetOffsetHight(rank);
        }

        return 0.0f;
    }

    /// <summary>
    /// position starts at Vector3.zero and is returned as is when the statue config is unavailable.
    /// </summary>
    public static UnityEngine.Vector3 GetModelPosition(int rank, int nation)
    {
        UnityEngine.Vector3 position = Vector3.zero;
        GuildstatueDataList data = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_STATUE_CONFING) as GuildstatueDataList;
        if (data != null)
        {
            UtilTools.TryParseVector3(data.GetModePosition(rank, nation), out position);
        }

        return position;
    }

    /// <summary>
    /// Builds a new list on each call and skips null entries. It returns null rather than an empty
    /// list when the award config cannot be fetched.
    /// </summary>
    public static List<League_awardDataVo> GetLeagueAwards()
    {
        League_awardDataList dataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEAGUE_AWARD) as League_awardDataList;
        if (dataList != null)
        {
            League_awardDataVo[] datas = dataList.list;

            List<League_awardDataVo> tempList = new List<League_awardDataVo>();

            for (int i = 0; i < datas.Length; i++)
            {
                if (datas[i] != null)
                {
                    tempList.Add(datas[i]);
                }
            }

            return tempList;
        }
        return null;
    }

    /// <summary>
    /// Returns the first entry whose Matchtype equals the int value of type, or null when none
    /// matches or the config is missing.
    /// </summary>
    public static League_conditionDataVo GetLeague_ConditionData(League_conditionDataVo.MatchType type)
    {
        League_conditionDataList expData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEAGUE_CONDITION) as League_conditionDataList;

        if (expData != null)
        {
            League_conditionDataVo[] expDatas = expData.list;

            for (int i = 0; i < expDatas.Length; i++)
            {
                if (expDatas[i] != null && expDatas[i].Matchtype == (int)type)
                {
                    return expDatas[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Linear scan for the first entry whose Day equals weekday. On no match, or when the config or
    /// its list is missing, it logs a warning and returns null.
    /// </summary>
    public static League_time_configDataVo GetLeagueTime(int weekday)
    {
        League_time_configDataList data = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEAGUE_TIME_CONFIGXML) as League_time_configDataList;
        if (data != null)
        {
            League_time_configDataVo[] _expDatas = data.list;
            if (_expDatas != null)
            {
                for (int i = 0; i < _expDatas.Length; i++)
                {
                    if (_expDatas[i].Day == weekday)
                    {
                        return _expDatas[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("FaBaoConfigManager::GetLeagueTime Error ");

        return null;
    }

    /// <summary>
    /// Same scan as GetLeagueTime, but it returns only the ApplyTime string of the matching day, or
    /// null after a warning.
    /// </summary>
    public static string GetStartTime(int weekday)
    {
        League_time_configDataList data = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEAGUE_TIME_CONFIGXML) as League_time_configDataList;
        if (data != null)
        {
            League_time_configDataVo[] _expDatas = data.list;
            if (_expDatas != null)
            {
                for (int i = 0; i < _expDatas.Length; i++)
                {

                    if (_expDatas[i].Day == weekday)
                    {

                        return _expDatas[i].ApplyTime;
                    }

                }
            }
        }
        LogSystem.LogWarning("FaBaoConfigManager::GetUpLevelInfoByLevel Error ");
        return null;
    }


    /// <summary>
    /// Compares the current scene's function type with the two guild war scene names; any other
    /// scene gives false.
    /// </summary>
    public static bool BInCrossGuildScene()
    {
        return GameSceneManager.sceneFuncType == "GuildPersonalWarScene" || GameSceneManager.sceneFuncType == "GuildWarScene";
    }

    /// <summary>
    /// A null or empty id returns null without logging, while a non-empty id with no match logs a
    /// warning. Ids are compared with ordinal string equality.
    /// </summary>
    public static GloryAuraUnit GetGloryAura(string id)
    {
        if (string.IsNullOrEmpty(id))
            return null;

        GloryAuraUnitList expData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GLORYAURACONFIG) as GloryAuraUnitList;

        if (expData != null)
        {
            GloryAuraUnit[] expDatas = expData.list;
            if (expDatas != null)
            {
                for (int i = 0; i < expDatas.Length; i++)
                {
                    if (expDatas[i].id == id)
                    {
                        return expDatas[i];
                    }
                }
            }
        }
        LogSystem.LogWarning("GuildCrossData::GetGloryAura Error : id = ", id);
        return null;
    }

    /// <summary>
    /// Returns lv of the first entry with the given row, or 0 when no row matches or the config is
    /// missing, so 0 also means not found.
    /// </summary>
    public static int GetGloryAuraOpenLevelByRow(int row)
    {
        GloryAuraUnitList expData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GLORYAURACONFIG) as GloryAuraUnitList;

        if (expData != null)
        {
            GloryAuraUnit[] expDatas = expData.list;
            if (expDatas != null)
            {
                for (int i = 0; i < expDatas.Length; i++)
                {
                    if (expDatas[i].row == row)
                    {
                        return expDatas[i].lv;
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns null when rank has no entry in rankBlockList.
    /// </summary>
    public static GloryRankBlock GetRankBlock(int rank)
    {
        GloryRankBlock rankBlock = null;
        rankBlockList.TryGetValue(rank, out rankBlock);
        return rankBlock;
    }

    public static ActivityTime GetActivityTime(int day)
    {
        ActivityTime activityTime = null;
        activityTimeList.TryGetValue(day, out activityTime);
        return activityTime;
    }

    /// <summary>
    /// Returns 0 for a key that has not been loaded, for example before gvg_battle_const_config has
    /// finished loading or when that file had no Property node.
    /// </summary>
    public static int GetGuildCrossConst(int key)
    {
        int constNum = 0;
        if (GuildCrossConstList.ContainsKey(key))
            constNum = GuildCrossConstList[key];
        return constNum;
    }

    /// <summary>
    /// Returns the aura config's list as GloryAuraUnitList exposes it, or null when the config
    /// cannot be fetched.
    /// </summary>
    public static GloryAuraUnit[] GetHaloList()
    {
        GloryAuraUnitList expData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GLORYAURACONFIG) as GloryAuraUnitList;

        if (expData == null)
            return null;
        return expData.list;
    }

    /// <summary>
    /// Scans guildAwardList in file order and returns the first award whose Contains accepts rank.
    /// It returns null when none does, and unlike GetPersonRankAward it logs nothing.
    /// </summary>
    public static CrossRankAward GetGuildRankAward(int rank)
    {
        if (guildAwardList == null)
            return null;

        for (int i = 0, count = guildAwardList.Count; i < count; ++i)
        {
            if (guildAwardList[i] != null && guildAwardList[i].Contains(rank))
            {
                return guildAwardList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same first-match scan, over the person reward config fetched from ConfigManager; it logs a
    /// warning with the rank when nothing matches.
    /// </summary>
    public static CrossRankAward GetPersonRankAward(int rank)
    {
        CrossRankAwardList expData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GVGPERSONREWARD) as CrossRankAwardList;

        if (expData != null)
        {
            CrossRankAward[] expDatas = expData.list;
            if (expDatas != null)
            {
                for (int i = 0; i < expDatas.Length; i++)
                {
                    if (expDatas[i] != null && expDatas[i].Contains(rank))
                    {
                        return expDatas[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("GuildCrossData::GetPersonRankAward Error : rank = ", rank);
        return null;
    }

    /// <summary>
    /// Returns rankName of the first non-null entry of the person reward config, or an empty string
    /// when there is none or the config is missing.
    /// </summary>
    public static string GetPersonAwardRankName()
    {
        CrossRankAwardList expData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GVGPERSONREWARD) as CrossRankAwardList;

        if (expData != null)
        {
            CrossRankAward[] expDatas = expData.list;
            if (expDatas != null)
            {
                for (int i = 0; i < expDatas.Length; i++)
                {
                    if (expDatas[i] != null)
                    {
                        return expDatas[i].rankName;
                    }
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Counterpart of GetPersonAwardRankName over guildAwardList: it returns the first non-null
    /// entry's rankName, which stays empty until the GVGGuildReward load has filled the list.
    /// </summary>
    public static string GetGuildAwardRankName()
    {
        if (guildAwardList == null)
            return string.Empty;

        for (int i = 0, count = guildAwardList.Count; i < count; ++i)
        {
            if (guildAwardList[i] != null)
            {
                return guildAwardList[i].rankName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// A null or empty id returns null without logging; otherwise it scans the glory package config
    /// for an exact id and logs a warning when none matches.
    /// </summary>
    public static GloryPackage GetGloryPackage(string id)
    {
        if (string.IsNullOrEmpty(id))
            return null;

        GloryPackageList expData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GLORY_LEVEL_PROP) as GloryPackageList;

        if (expData != null)
        {
            GloryPackage[] expDatas = expData.list;
            if (expDatas != null)
            {
                for (int i = 0; i < expDatas.Length; i++)
                {
                    if (expDatas[i].id == id)
                    {
                        return expDatas[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("GuildCrossData::GetGloryPackage Error : id = ", id);
        return null;
    }

    /// <summary>
    /// The three position getters return null for an unknown id, including before the matching Init
    /// load has run.
    /// </summary>
    public static MapBuffPositionData GetMapBuffPositionData(int id)
    {
        MapBuffPositionData pos = null;
        buffPositionList.TryGetValue(id, out pos);
        return pos;
    }

    public static MapWildManPositionData GetMapWildManPositionData(int id)
    {
        MapWildManPositionData pos = null;
        wildManPositionList.TryGetValue(id, out pos);
        return pos;
    }

    public static MapBuildingPositionData GetMapBuildingPositionData(int id)
    {
        MapBuildingPositionData pos = null;
        buildingPositionList.TryGetValue(id, out pos);
        return pos;
    }

    /// <summary>
    /// Direct key lookup by rank; null when the rank is absent or the rank config has not loaded
    /// yet.
    /// </summary>
    public static GuildRankConfig GetGuildRankConfigByRank(int rank)
    {
        GuildRankConfig data = null;
        guildRankConfigs.TryGetValue(rank, out data);

        return data;
    }

    /// <summary>
    /// Walks guildRankConfigs by index and returns the first band whose Contains accepts num, or
    /// null when no band does. With bands 1–3 and 4 to -1 (open), num 10 falls into the second
    /// band.
    /// </summary>
    public static GuildRankConfig GetGuildRankConfigByNum(int num)
    {
        if (guildRankConfigs == null)
            return null;

        for (int i = 0, count = guildRankConfigs.Count; i < count; ++i)
        {
            // GetKey(i) turns the index into the rank key and the indexer then fetches the config;
            // the same lookup is done for the null check, the range check and the return value.
            if (guildRankConfigs[guildRankConfigs.GetKey(i)] != null && guildRankConfigs[guildRankConfigs.GetKey(i)].Contains(num))
            {
                return guildRankConfigs[guildRankConfigs.GetKey(i)];
            }
        }

        return null;
    }
}
