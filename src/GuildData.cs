/*
 * Keeps the client-side guild state: numeric message codes for requests and replies, limits read
 * from game config, level and donation tables loaded from XML, and helpers that check the current
 * player's guild and turn log records into display text. Init fills the scalar limits from config
 * lookups, while InitData starts an asynchronous chain that loads the level table, then the
 * donation table, then runs the caller's callback. The nested types are plain data holders, except
 * GuildMemberUnit, which defines a sort order. The two log parsers read the same record type but
 * handle its time differently: one renders elapsed time, the other the month, day and clock time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TinyBinaryXml;

using ZenvaLor.Interface;

using ZenvaLor;

public class GuildData
{
    /// <summary>
    /// Values are implicit and consecutive from 0, so each name's code depends on its position;
    /// inserting or reordering members shifts every code after it, e.g. CS_GUILD_DONATE is 14.
    /// </summary>
    public enum CSGuildMsg
    {
        CS_GUILD_CREATE = 0,
        CS_GUILD_GUILD_LIST,
        CS_GUILD_SEARCH,
        CS_GUILD_APPLY_JOIN,
        CS_GUILD_CANCEL_APPLY_JOIN,
        CS_GUILD_ACCEPT_APPLY,
        CS_GUILD_REFUSE_APPLY,
        CS_GUILD_GUILD_INFO,
        CS_GUILD_MEMBER_LIST,
        CS_GUILD_APPLY_LIST,
        CS_GUILD_NOTICE,
        CS_GUILD_QUIT,
        CS_GUILD_FIRE,
        CS_GUILD_DISMISS,
        CS_GUILD_DONATE,
        CS_GUILD_PROMOTION,
        CS_GUILD_DEMOTION,
        CS_GUILD_SHOP_LIST,
        CS_GUILD_BUY_ITEM,
        CS_GUILD_CAPTAIN_TRANSFER,
        CS_GUILD_JOIN_CD,
        CS_GUILD_IS_IN,
        CS_GUILD_LOG,
        CS_GUILD_LOG_DONATE,
        CS_GUILD_DECLARATION,
        CS_GUILD_IS_DONATED,
        CS_GUILD_IMPEACH_STATE,
        CS_GUILD_IMPEACH_START,
        CS_GUILD_IMPEACH_PROGRESS,
        CS_GUILD_IMPEACH_UNDO,
        CS_GUILD_IMPEACH_RESPOND
    }

    /// <summary>
    /// Reply codes are numbered on their own and do not line up with CSGuildMsg by name:
    /// SC_GUILD_SEARCH_RESULT is 1 while CS_GUILD_SEARCH is 2.
    /// </summary>
    public enum SCGuildMsg
    {
        SC_GUILD_CREATE_RESULT = 0,
        SC_GUILD_SEARCH_RESULT,
        SC_GUILD_APPLY_RESULT,
        SC_GUILD_CANCEL_APPLY,
        SC_GUILD_ACCEPT_RESULT,
        SC_GUILD_REFUSE_RESULT,
        SC_GUILD_GUILD_INFO,
        SC_GUILD_MEMBER_LIST,
        SC_GUILD_APPLY_LIST,
        SC_GUILD_NOTICE_RESULT,
        SC_GUILD_QUIT_RESULT,
        SC_GUILD_FIRE_RESULT,
        SC_GUILD_DISMISS_RESULT,
        SC_GUILD_LEAVE_GUILD,
        SC_GUILD_DONATE_RESULT,
        SC_GUILD_PROMOTION,
        SC_GUILD_DEMOTION,
        SC_GUILD_SHOP_LIST,
        SC_GUILD_BUY_ITEM_RESULT,
        SC_GUILD_CAPTAIN_TRANSFER,
        SC_GUILD_JOIN_CD,
        SC_GUILD_IS_IN,
        SC_GUILD_LOG,
        SC_GUILD_LOG_DONATE,
        SC_GUILD_DECLARATION_RESULT,
        SC_GUILD_IS_DONATED,

        /// <summary>
        /// The impeach replies continue the same sequence, so GUILD_IMPEACH_RETURN_STATE is 26;
        /// adding a member above it renumbers every impeach reply.
        /// </summary>
        GUILD_IMPEACH_RETURN_STATE,               //弹劾活动状态
        GUILD_IMPEACH_RETURN_BE_NOT,              //不满足发送弹劾条件
        GUILD_IMPEACH_RETURN_THIS,                //发拳赛处于活动状态
        GUILD_IMPEACH_RETURN_CAPTAIN_OL,          //会长在线
        GUILD_IMPEACH_RETURN_OFFLINE_NOT,         //不是会长或副会长离线状态
        GUILD_IMPEACH_RETURN_MEMBER_NOT,          //不是军团成员
        GUILD_IMPEACH_RETURN_CAPITAL_NOT,         //银币或铜币不足
        GUILD_IMPEACH_RETURN_START_SUCCEED,       //发起弹劾成功
        GUILD_IMPEACH_RETURN_PROGRESS,            //返回弹劾的军团信息
        GUILD_IMPEACH_RETURN_UNDO_RIGHT_NOT,      //无权撤销弹劾
        GUILD_IMPEACH_RETURN_UNDO_SUCCEED,        //撤销成功
        GUILD_IMPEACH_RETURN_POLL_REPEAT,         //重复投票
        GUILD_IMPEACH_RETURN_POLL_SUCCEED,        //投票成功
        GUILD_IMPEACH_RETURN_SHOW_BUTTON,         //发送是否显示弹劾按钮
        GUILD_IMPEACH_RETURN_PROGRESS_NOT         //无弹劾信息
    }

    /// <summary>
    /// GuildMemberUnit.CompareTo sorts by ascending value of the position field, so MASTER at 0
    /// comes first and GUILDER at 4 last.
    /// </summary>
    public enum GuildPosition
    {
        MASTER = 0,
        VICE_MASTER, // 副军团长
        ELDERS, // 长老
        ELITE, // 精英
        GUILDER, // 军团队员
    }

    /*--------------------------------------------- data ---------------------------------------------*/
    public int guildLevel = -1;
    public int guildCreateCost;
    public int guildNameLen;
    /// <summary>
    /// Highest Level seen while loading guild_uplevel_config; it starts at 0, Init does not reset
    /// it, and a reload can only raise it.
    /// </summary>
    public int maxGuildLv;
    public int guildDeclarationLen;
    public string guildDefaultDeclaration;

    /// <summary>
    /// Reset to false by Init together with guildLevel.
    /// </summary>
    public bool bDonate = false;

    #region impeach data
    public int impeachCost;                                             //发起弹劾公会所需的铜币银币
    public int impeachContinuTimer;                                     //弹劾持续时间
    public int offlineForImpeach;                                       //军团会长或副会长不在线状态
    #endregion

    public class GuildListUnit
    {
        public int rank;
        public string guildName;
        public int level;
        public int num;
        public int maxNum;
        public string captainName;
        public int captainLevel;
        public int apply;
        public string declaration;

        public float clickPoint;
    }

    public class GuildInfo
    {
        public string guildName;
        public int level;
        public string captainName;
        public int num;
        public int maxNum;
        public int exp;
        public int maxExp;
        public int contribution;
        public int maxContribution;
        public string Announcement;
        public int applyNum;
        public int rank;
        public string declaration;
        /// <summary>
        /// Defaults to 10, which matches none of the GuildPosition values 0 to 4.
        /// </summary>
        public int selfGuildPosition = 10;

        public int impeachState;        //弹活动状态 
        public int impeachNum;          //投票人数
    }
    /// <summary>
    /// Keyed by level from guild_uplevel_config; a repeated Level in the XML overwrites the earlier
    /// entry, and the table keeps its old contents if the node query returns null.
    /// </summary>
    public Dictionary<int, GuildUpLevelData> guildUpLvList = new Dictionary<int, GuildUpLevelData>();

    public class GuildMemberUnit : System.IComparable
    {
        public int guildPosition; // 公会职位
        public string name; // 昵称
        public int level; // 等级
        public int jobPosition; // 职业
        public int sex; // 性别
        public int contribution; // 当前贡献值
        public int maxContribution; // 最大贡献值
        public int fight; // 战斗力
        public int offlinehours; // 离线时间
        public int online;//是否在线 1-在线 0-离线

        /// <summary>
        /// Orders by four keys in turn: guildPosition ascending, then level, fight and
        /// maxContribution each descending, returning 0 only when all four tie. Example: two ELITE
        /// members at level 50 fall through to fight, so the one with 9000 precedes the one with
        /// 8000. other must be a non-null GuildMemberUnit, since the cast throws
        /// InvalidCastException for another type and reading a field through null throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(object other)
        {
            int o_rank = ((GuildMemberUnit)other).guildPosition;
            if (this.guildPosition > o_rank)
            {
                return 1;
            }
            else if (this.guildPosition < o_rank)
            {
                return -1;
            }

            // Higher level returns -1 so it sorts earlier, the reverse of the position rule above.
            int o_level = ((GuildMemberUnit)other).level;
            if (level > o_level)
            {
                return -1;
            }
            else if (level < o_level)
            {
                return 1;
            }
            // Third key is fight, compared like level with higher values first.
            int o_jobpst = ((GuildMemberUnit)other).fight;
            if (fight > o_jobpst)
            {
                return -1;
            }
            else if (fight < o_jobpst)
            {
                return 1;
            }

            // Last key; members equal on all four keep no defined relative order in an unstable
            // sort.
            int o_ctribution = ((GuildMemberUnit)other).maxContribution;
            if (maxContribution > o_ctribution)
            {
                return -1;
            }
            else if (maxContribution < o_ctribution)
            {
                return 1;
            }
            return 0;
        }
    }

    public class GuildApplyMemberUnit
    {
        public string name; // 昵称
        public int level; // 等级
        public int jobPosition; // 职业
        public int sex; // 性别
        public int fight; // 战斗力
        public float agree_timer;
        public float refuse_timer;
    }

    public class GuildShopUnit
    {
        public int index;
        public string itemID;
        public string name;
        public int cost;
        public int limitNum;
        public int num;
        public int unlock;
        public string path;
        public int quality;
    }

    /// <summary>
    /// ParseLogUnit builds its text key from the numeric value, e.g. GUILD_LOG_TYPE_PROMOTION is 9
    /// and reads guild_log_9, so reordering members changes which text each log uses.
    /// </summary>
    public enum GuildLogType
    {
        GUILD_LOG_TYPE_NONE = 0,
        GUILD_LOG_TYPE_JOIN,            // 加入
        GUILD_LOG_TYPE_LEAVE,           // 离开
        GUILD_LOG_TYPE_BE_LEAVE,        // 被军团长踢出军团
        GUILD_LOG_TYPE_DONATE_COPPER,   // 铜钱捐献
        GUILD_LOG_TYPE_DONATE_SILVER,   // 白银捐献
        GUILD_LOG_TYPE_UP_LEVEL,        // 升阶等级
        GUILD_LOG_TYPE_DOWN_LEVEL,      // 降低军团职位
        GUILD_LOG_TYPE_ACTIVITY,        // 军团活动
        GUILD_LOG_TYPE_PROMOTION,       // 提升职位
        GUILD_LOG_TYPE_DEMOTION,        // 降低职位

        GUILD_LOG_TYPE_IMPEACH_START,   // 弹劾开始
        GUILD_LOG_TYPE_IMPEACH_SUCCEED,    // 弹劾成功
        GUILD_LOG_TYPE_IMPEACH_FAIL,    // 弹劾失败
    }

    public class GuildUpLevelData
    {
        public int level;
        public int exp;
    }

    public class GuildLogUnit
    {
        /// <summary>
        /// Seconds value handed to GameDefine.ConvertSecsToDateTime by both log parsers.
        /// </summary>
        public long time;
        public GuildLogType type;
        /// <summary>
        /// Comma-separated parameters; both parsers split it on ',' and insert the parts into the
        /// text template.
        /// </summary>
        public string content;
    }

    public enum EnterStationType
    {
        GUILD_STATION_ENTRY_BORN = 0,
        GUILD_STATION_ENTRY_DINE,
        GUILD_STATION_ENTRY_WHARFAGE,
    }

    public enum CS_GUILD_STATION
    {
        CS_GUILD_STATION_ENTRY = 0,
        CS_GUILD_STATION_LEAVE,
        /// <summary>
        /// CS_GUILD_STATION_MAX equals 2, the number of members before it; likewise
        /// CS_GUILD_DINE_MAX is 2 and SC_GUILD_DINE_MAX is 7.
        /// </summary>
        CS_GUILD_STATION_MAX
    };

    public enum CS_GUILD_DINE
    {
        CS_GUILD_DINE_SELECT = 0,
        CS_GUILD_DINE_PLAYER_STEP,
        CS_GUILD_DINE_MAX
    };

    public enum SC_GUILD_DINE
    {
        SC_GUILD_DINE_START = 0,
        SC_GUILD_DINE_END,
        SC_GUILD_DINE_STEP,
        SC_GUILD_DINE_CURR_STEP_END,
        SC_GUILD_PIG_BOSS_ENTRY,
        SC_GUILD_PIG_BOSS_LEAVE,
        SC_GUILD_PIG_BOSS_DEAD,
        SC_GUILD_DINE_MAX
    };

    public enum GuildDineRewardType
    {
        Drink = 0,
        Answer
    }

    public enum GuildDineState
    {
        CanDine = 0,    // 可抢酒
        HasDine,         // 已抢酒
    }

    public enum GuildDineAnswerState
    {
        CanAnswer = 0,  // 可以答题
        HasAnswer,      // 答过题
    }

    public class GuildDonateUnit
    {
        public int id;
        public int type;
        public int cost;
        public int contrib;
        public int exp;
        /// <summary>
        /// Declared long but filled from GetIntValue, so loaded values stay within the int range.
        /// </summary>
        public long personalMaterial;
        /// <summary>
        /// Not set by LoadGuildDonateConfig, so every loaded entry starts with false.
        /// </summary>
        public bool bDonate;
    }

    /// <summary>
    /// Keyed by the ID attribute of each GuildDonate node; a duplicate ID keeps the last node read.
    /// </summary>
    public Dictionary<int, GuildDonateUnit> guildDonateList = new Dictionary<int, GuildDonateUnit>();
    #region impeach data
    /// <summary>
    /// 弹劾公会状态
    /// </summary>
    public enum GuildImpeachState
    {
        /// <summary>
        /// NULL is 0, so a field of this enum that was never assigned reads as NULL.
        /// </summary>
        NULL,
        MEET_IMPEACH,           //满足弹劾
        IMPEACHING,             //正在弹劾
    }
    

    public class GuildImpeachUnit
    {
        public string captainName;      //被弹劾的会长名字
        public string initiator;        //弹劾发起人
        public int impeachNum;          //已弹劾的人数
        public int impeachMaxNum;       //最大弹劾人数
        public int impeachLastTimer;    //弹劾倒计时
        public bool bImpeached;         //true:提交弹劾活动  false:投票活动
    }
    #endregion      

    /*--------------------------------------------- funcs ---------------------------------------------*/

    public void Clear()
    {

    }

    /// <summary>
    /// Reads the scalar limits from game config, each IntParse call carrying a default such as
    /// 100000 for the creation cost; the default declaration is stored as returned, with no
    /// default. It resets guildLevel and bDonate but leaves maxGuildLv and both tables, which
    /// InitData fills, untouched.
    /// </summary>
    public void Init()
    {
        guildCreateCost = UtilTools.IntParse(GameConfigManager.GetConfigDataById("GuildCreateCost"), 100000);
        guildNameLen = UtilTools.IntParse(GameConfigManager.GetConfigDataById("GuildNameNum"), 6);
        guildDeclarationLen = UtilTools.IntParse(GameConfigManager.GetConfigDataById("GuildDeclarationLength"), 18);
        guildDefaultDeclaration = GameConfigManager.GetConfigDataById("GuildDefaultDeclaration");

        impeachCost = UtilTools.IntParse(GameConfigManager.GetConfigDataById("GuildImpeachCost"), 100000);
        impeachContinuTimer = UtilTools.IntParse(GameConfigManager.GetConfigDataById("GuildImpeachContinuTimer"), 6);
        offlineForImpeach = UtilTools.IntParse(GameConfigManager.GetConfigDataById("GuildonlineForImpeach"), 18);
        guildLevel = -1;
        bDonate = false;
    }

    /// <summary>
    /// Starts the load chain: the level table, then the donation table, then completeCallback. On
    /// each path through the two loaders the callback is reached at one point, either after both
    /// loads finish or as soon as an asset is missing, in which case any later table is skipped.
    /// </summary>
    public void InitData(System.Action completeCallback)
    {
        LoadGuildUpLevelConfig(completeCallback);
    }

    void LoadGuildUpLevelConfig(System.Action completeCallback)
    {
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "guild_uplevel_config", false,
            delegate(VarStore args)
            {
                // A missing or non-text asset ends the chain here by calling completeCallback
                // without loading the donation table.
                TextAsset guideDataXMl = args[0] as TextAsset;
                if (guideDataXMl == null)
                {
                    LogSystem.LogWarning("EquipStrengthenConfiger::guild_uplevel_config data Error1!!");
                    if (completeCallback != null)
                    {
                        completeCallback();
                    }
                    return;
                }
                TbXmlDoc xmlDoc = TbXml.Load(guideDataXMl.bytes);
                // Each Object/Property node is one level row; if the query returns null the old
                // table is kept and loading still moves on to the donation config.
                List<TbXmlNode> guildUpLvNodes = xmlDoc.docNode.GetNodes("Object/Property");
                if (guildUpLvNodes != null)
                {
                    guildUpLvList.Clear();
                    foreach (TbXmlNode node in guildUpLvNodes)
                    {
                        GuildUpLevelData data = new GuildUpLevelData();
                        data.level = node.GetIntValue("Level", 0);
                        // Example: rows for levels 1 to 10 leave maxGuildLv at 10 unless it
                        // already held a larger value.
                        if (data.level > maxGuildLv)
                        {
                            maxGuildLv = data.level;
                        }
                        data.exp = node.GetIntValue("LevelUpExp", 0);
                        guildUpLvList[data.level] = data;
                    }
                }
                // The asset is released after parsing, and the donation load starts from inside
                // this callback so the two loads run one after the other.
                ResourceManager.UnloadAsset(args);
                LoadGuildDonateConfig(completeCallback);
            }, null);
    }

    void LoadGuildDonateConfig(System.Action completeCallback)
    {
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "GuildDonate", false,
            delegate(VarStore args)
            {
                TextAsset guideDataXMl = args[0] as TextAsset;
                if (guideDataXMl == null)
                {
                    LogSystem.LogWarning("EquipStrengthenConfiger::GuildDonate data Error1!!");
                    if (completeCallback != null)
                    {
                        completeCallback();
                    }
                    return;
                }
                TbXmlDoc xmlDoc = TbXml.Load(guideDataXMl.bytes);

                // Same pattern as the level load: rows come from Object/GuildDonate and the table
                // is cleared only when the query returns a list.
                List<TbXmlNode> guildUpLvNodes = xmlDoc.docNode.GetNodes("Object/GuildDonate");
                if (guildUpLvNodes != null)
                {
                    guildDonateList.Clear();
                    foreach (TbXmlNode node in guildUpLvNodes)
                    {
                        GuildDonateUnit data = new GuildDonateUnit();
                        data.id = node.GetIntValue("ID", 0);
                        data.type = node.GetIntValue("Type", 0);
                        data.cost = node.GetIntValue("Cost", 0);
                        data.contrib = node.GetIntValue("Contrib", 0);
                        data.exp = node.GetIntValue("Exp", 0);
                        data.personalMaterial = node.GetIntValue("PersonalMaterial", 0);
                        guildDonateList[data.id] = data;
                    }
                }
                ResourceManager.UnloadAsset(args);
                // End of the chain: the caller's callback runs only after both loads have
                // finished.
                if (completeCallback != null)
                {
                    completeCallback();
                }
            }, null);
    }

    /// <summary>
    /// Returns true only when a current player exists, the GuildName property query succeeds and
    /// the value is non-empty; name is passed to the query by ref, so read it only after a true
    /// result.
    /// </summary>
    public bool IsJionGuild(ref string name)
    {
        IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (player == null)
        {
            return false;
        }
        if (player.QueryPropStringW("GuildName", ref name))
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same check without handing back the name, using a local string.
    /// </summary>
    public bool IsJionGuild()
    {
        IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (player == null)
        {
            return false;
        }
        string name = string.Empty;
        if (player.QueryPropStringW("GuildName", ref name))
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only ranks 1, 2 and 3 have a sprite name; any other rank, including 0 or negatives, gets
    /// string.Empty.
    /// </summary>
    public string GuildRankSpriteName(int rank)
    {
        if (rank == 1)
        {
            return "paiming1";
        }
        else if (rank == 2)
        {
            return "paiming2";
        }
        else if (rank == 3)
        {
            return "paiming3";
        }
        return string.Empty;
    }

    /// <summary>
    /// Builds a donation entry from three template parameters: an elapsed-time text, then the two
    /// comma-separated parts of content. A null unit, empty content or content that does not split
    /// into exactly two parts gives string.Empty.
    /// </summary>
    public string ParseSimpleDonateLog(GuildLogUnit unit)
    {
        string paresed = string.Empty;
        if (unit != null)
        {
            if (string.IsNullOrEmpty(unit.content))
            {
                return string.Empty;
            }
            List<string> strParam = new List<string>();
            DateTime clickTime = GameDefine.ConvertSecsToDateTime(unit.time);
            DateTime curTime = GameDefine.GetLocalDataTime();
            int diffvalue = 0;
            string diffstr = string.Empty;
            // Elapsed time comes from the first calendar field, checked from year down to second,
            // where the current value is larger, and counts only that field's difference. Example:
            // a log at 10:50 read at 11:05 the same day takes the hour branch with value 1
            // although 15 minutes passed; a log on day 3 read on day 5 of the same month takes the
            // day branch with value 2.
            if (curTime.Year > clickTime.Year)
            {
                diffvalue = (curTime.Year - clickTime.Year);
                diffstr = TextManager.GetUIString("UI400012");
            }
            else if (curTime.Month > clickTime.Month)
            {
                diffvalue = (curTime.Month - clickTime.Month);
                diffstr = TextManager.GetUIString("UI400011");
            }
            else if (curTime.Day > clickTime.Day)
            {
                diffvalue = (curTime.Day - clickTime.Day);
                diffstr = TextManager.GetUIString("UI400010");
            }
            else if (curTime.Hour > clickTime.Hour)
            {
                diffvalue = (curTime.Hour - clickTime.Hour);
                diffstr = TextManager.GetUIString("UI400009");
            }
            else if (curTime.Minute > clickTime.Minute)
            {
                diffvalue = (curTime.Minute - clickTime.Minute);
                if (diffvalue <= 0)
                {
                    diffvalue = 1;
                }
                diffstr = TextManager.GetUIString("UI400008");
            }
            else
            {
                // A log from the same second, or with a later second than now, gives 0 or less
                // here, which is raised to 1 so the count never shows zero or negative.
                diffvalue = (curTime.Second - clickTime.Second);
                if (diffvalue <= 0)
                {
                    diffvalue = 1;
                }
                diffstr = TextManager.GetUIString("UI400007");
            }

            // The count and unit text go in together as the first template parameter, ahead of the
            // content parts.
            strParam.Add(UtilTools.StringBuilder(diffvalue, diffstr));

            string[] contents = unit.content.Split(',');
            if (contents == null || contents.Length <= 0)
            {
                return string.Empty;
            }

            if (contents.Length != 2)
            {
                return string.Empty;
            }

            for (int i = 0; i < 2; i++)
            {
                strParam.Add(contents[i]);
            }

            // Copper donations use guild_D_log_01; every other type, not only silver, falls
            // through to guild_D_log_02.
            if (unit.type == GuildLogType.GUILD_LOG_TYPE_DONATE_COPPER)
            {
                paresed = TextManager.GetString("guild_D_log_01", strParam.ToArray());
            }
            else
            {
                paresed = TextManager.GetString("guild_D_log_02", strParam.ToArray());
            }
        }
        return paresed;
    }

    /// <summary>
    /// Formats any log entry with the text keyed by guild_log_ plus the numeric type; the first
    /// three parameters are the log's month, day and clock time, followed by parameters from
    /// content. A null unit gives string.Empty, while empty content still formats with just the
    /// three time parameters.
    /// </summary>
    public string ParseLogUnit(GuildLogUnit unit)
    {
        string paresed = string.Empty;
        if (unit != null)
        {
            DateTime clickTime = GameDefine.ConvertSecsToDateTime(unit.time);
            List<string> strParam = new List<string>();
            strParam.Add(clickTime.Month.ToString());
            strParam.Add(clickTime.Day.ToString());
            // Clock time is built from hour and minute only, scaled by the GameDefine per-hour and
            // per-minute second counts and then converted by ConvertSecsToMinute; the log's
            // seconds and year are not shown.
            strParam.Add(GameDefine.ConvertSecsToMinute(clickTime.Hour * GameDefine.Number.SECOND_FOR_1_HOUR + clickTime.Minute * GameDefine.Number.SECOND_FOR_1_MIN));
            if (!string.IsNullOrEmpty(unit.content))
            {
                string[] contents = unit.content.Split(',');
                if (contents != null && contents.Length > 0)
                {
                    switch (unit.type)
                    {
                        case GuildLogType.GUILD_LOG_TYPE_PROMOTION:
                        case GuildLogType.GUILD_LOG_TYPE_DEMOTION:
                            {
                                // Promotion and demotion need exactly two parts, the first passed
                                // through and the second a position number; any other count
                                // discards the whole entry.
                                if (contents.Length != 2)
                                {
                                    return string.Empty;
                                }

                                strParam.Add(contents[0]);
                                // When IntParse gives -1 the raw text is added; otherwise the
                                // number becomes the text for key GuildLevel plus that number,
                                // e.g. 2 looks up GuildLevel2. A literal -1 in the content is
                                // therefore also shown as written.
                                int posId = UtilTools.IntParse(contents[1], -1);
                                if (posId == -1)
                                {
                                    strParam.Add(contents[1]);
                                }
                                else
                                {
                                    strParam.Add(TextManager.GetString(UtilTools.StringBuilder("GuildLevel", posId)));
                                }
                            }
                            break;
                        default:
                            {
                                // Other types pass every part in order, with no check on how many
                                // parts there are.
                                for (int i = 0; i < contents.Length; i++)
                                {
                                    strParam.Add(contents[i]);
                                }
                            }
                            break;
                    }
                }
            }
            paresed = TextManager.GetString(UtilTools.StringBuilder("guild_log_", (int)unit.type), strParam.ToArray());
        }
        return paresed;
    }
}
