/*
 * Loads and serves the guild activity configuration. InitData loads the Guild XML asset and builds
 * one GuildActivityUnit per Active node, each with per-weekday GuildActivitySubUnit time windows.
 * It then chains into loading the difficulty table and calls the completion callback only after
 * that. Lookups then answer which activities run on a weekday, whether a position may open or
 * enter one, and the current ActivityState from the local clock. They also give trap use counts,
 * difficulty ratios and tower costs from the ConfigManager tower record. Times are held as seconds
 * since midnight, and nested types describe towers, traps and message codes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TinyBinaryXml;

public class GuildActivityData
{
    /// <summary>
    /// These numeric values are the keys in activityList, parsed from each Active node's Type
    /// attribute.
    /// </summary>
    public enum GuildActivityMode
    {
        NULL = -1,
        TD = 0,
        DINNER = 1,
        GVG = 2,
        ManorWar = 3,
        PVE = 4,
    };

    //帮派活动数据
    public class GuildActivityUnit
    {
        public GuildActivityMode type;
        public string name;
        public int openLevel;                 //活动开启等级
        public GuildData.GuildPosition openPos;     //开启职位
        public GuildData.GuildPosition speOpenPos;  //特殊职位开启职位
        public bool spe;        //是否有特殊职位开启
        public GuildData.GuildPosition enterPos;    //进入职位
        public string path;     //图片名称

        /// <summary>
        /// Filled by SetItemList from the AwardList attribute as raw strings split on commas.
        /// </summary>
        public List<string> itemList = new List<string>();
        public List<int> sceneList = new List<int>(); 

        public List<TrapData> trapList = new List<TrapData>();


        /// <summary>
        /// Keyed by (int)DayOfWeek, so each weekday holds at most one window, and a later Unit for
        /// the same day replaces the earlier one.
        /// </summary>
        private DictionaryEx<int, GuildActivitySubUnit> subUnits = new DictionaryEx<int, GuildActivitySubUnit>();

        private bool bOpen;

        public int nCount;             //进入次数
        public int nDifficulty;        //难度等级

        public string strProgress = string.Empty;       //完成进度


        /// <summary>
        /// openPos &lt; 0 compares the enum's underlying value; an activity whose open position is
        /// negative counts as active whatever bOpen holds.
        /// </summary>
        public bool Activity
        {
            get
            {
                if (openPos < 0)      //没有活动开启等级
                    return true;

                return bOpen;
            }
            set
            {
                bOpen = value;
            }
        }

        /// <summary>
        /// True only when a role exists, its miGuildPosition is 0 or 1 and Activity is true; Reset
        /// below applies the identical test.
        /// </summary>
        public bool CallIn
        {
            get
            {
                if (ObjectManager.mRole != null)
                {
                    if (ObjectManager.mRole.miGuildPosition == 0 || ObjectManager.mRole.miGuildPosition == 1)
                    {
                        if (Activity)
                            return true;
                    }
                }
                return false;
            }
        }

        public bool Reset
        {
            get
            {
                if (ObjectManager.mRole != null)
                {
                    if (ObjectManager.mRole.miGuildPosition == 0 || ObjectManager.mRole.miGuildPosition == 1)
                    {
                        if (Activity)
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 特殊开启职位
        /// </summary>
        /// <param name="str"></param>
        public void SetSpeOpen(string str)
        {
            // A non-empty string switches on the special rule read by OpenActivity; an empty one
            // leaves spe false and speOpenPos at its default.
            if (string.IsNullOrEmpty(str))
                return;

            spe = true;
            speOpenPos = (GuildData.GuildPosition)UtilTools.IntParse(str);
        }

        /// <summary>
        /// 物品列表，用于检测是否有物品消耗
        /// </summary>
        /// <param name="str"></param>
        public void SetItemList(string str)
        {
            // Empty input keeps the previous list; otherwise the list is replaced as a whole, so
            // "101,102" gives two entries.
            if (string.IsNullOrEmpty(str))
                return;

            string[] strArray = str.Split(',');


            itemList.Clear();
            itemList.AddRange(strArray);
        }

        public void SetSceneList(string str)
        {
            // Each comma-separated entry goes through UtilTools.IntParse; empty input keeps the
            // old list.
            if (string.IsNullOrEmpty(str))
                return;

            string[] sceneArray = str.Split(',');

            sceneList.Clear();

            int len = sceneArray.Length;
            for (int i = 0; i < len; i++)
            {
                sceneList.Add(UtilTools.IntParse(sceneArray[i]));
            }                
        }

        // index, count
        public void SetTrapList(string str)
        {
            // Entries alternate index and count, so "1,3,2,5" gives trap 1 with count 3 and trap 2
            // with count 5. The list is cleared before the odd-length check, so an odd number of
            // entries leaves it empty.
            if (string.IsNullOrEmpty(str))
                return;

            string[] sceneArray = str.Split(',');

            trapList.Clear();

            int len = sceneArray.Length;
            if (len % 2 != 0)
                return;

            for (int i = 0; i < len; i += 2)
            {
                TrapData data;
                data.index = UtilTools.IntParse(sceneArray[i]);
                data.count = UtilTools.IntParse(sceneArray[i + 1]);
                data.mode = TrapMode.NULL;
                trapList.Add(data);
            }
        }

        public void SetActivity(DayOfWeek week, GuildActivitySubUnit unit)
        {
            // Overwrites any window already stored for that weekday.
            subUnits[(int)week] = unit;
        }

        public GuildActivitySubUnit GetActivityUnit(DayOfWeek week)
        {
            GuildActivitySubUnit data = null;
            subUnits.TryGetValue((int)week, out data);
            return data;
        }


        public ActivityState GetActivityState(int unLockLv)
        {
            // Checks run in order: a negative guild level gives UnKnow, a level below unLockLv
            // gives NonMeet, no window today gives NonOpen, and otherwise today's window decides
            // from the local time of day.
            if (GuildDataManager.guildDate.guildLevel < 0)
                return ActivityState.UnKnow;

            if (GuildDataManager.guildDate.guildLevel < unLockLv)
                return ActivityState.NonMeet;

            DateTime now = GameDefine.GetLocalDataTime();
            GuildActivitySubUnit unit = GetActivityUnit(now.DayOfWeek);
            if (unit == null)
                return ActivityState.NonOpen;

            return unit.GetState(now.Hour, now.Minute, now.Second);
        }

        
        /// <summary>
        /// 获取活动开放时间
        /// </summary>
        /// <returns></returns>
        public string GetActivityList()
        {
            // Reports one window's time text only, taken from the entry whose key
            // subUnits.GetKey(0) returns.
            return subUnits[subUnits.GetKey(0)].GetActivityDetailTime();
        }

        public string GetTexturePath()
        {
            string path;
            // Prefixes the configured image name with ResourceDefine.UITexPath.
            path = UtilTools.StringBuilder(ResourceDefine.UITexPath, this.path);
            return path;
        }

        /// <summary>
        /// 判断是否开启
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public bool OpenActivity(GuildData.GuildPosition position)
        {
            // Every check lets through positions whose value is at or below the limit. With spe
            // set, a position passing openPos opens at once; otherwise it opens only if it is
            // within speOpenPos, today's window has spe above 0, and the current second of the day
            // lies in [spe, end).
            if (spe)
            {
                //只有普通职位才判断特殊开启
                //普通职位可以进入，就表示已经开启
                if (position <= openPos)
                    return true;

                DateTime now = GameDefine.GetLocalDataTime();
                GuildActivitySubUnit unit = GetActivityUnit(now.DayOfWeek);
                if (unit == null)
                    return false;

                if (unit.spe > 0)
                {
                    // Example: spe 72000 and end 79200 allow the special opening from 20:00:00
                    // until just before 22:00:00.
                    int seconds = GameDefine.GetLocalTotleSecond();
                    if (seconds < unit.end && seconds >= unit.spe)
                    {
                        if (position <= speOpenPos)     //指定的特殊职位才能开启
                            return true;
                    }
                }
                return false;
            }
            return position <= openPos;         //默认判断规则
        }

        //能否进入活动
        public bool EnterActivity(GuildData.GuildPosition position)
        {
            // Uses the same at-or-below rule as opening, checked against enterPos.
            return position <= enterPos;
        }
    }

    /// <summary>
    /// 单个时时刻不确定的
    /// </summary>
    public class GuildActivitySubUnit
    {
        public System.DayOfWeek week;
        public int start;                    //开始时间
        public int end;                      //结束时间
        public int spe;                      //特殊时间


        /// <summary>
        /// 获取当前状态
        /// </summary>
        /// <returns></returns>
        public ActivityState GetState(int hour, int min, int second)
        {
            // Seconds since midnight, so 9:30:15 gives 34215. The window is half-open: n equal to
            // start is Open and n equal to end is End.
            int n = hour * 3600 + min * 60 + second;
            if (n < start)
            {
                return ActivityState.NonOpen;
            }
            else if (n < end)
            {
                return ActivityState.Open;
            }
            else
                return ActivityState.End;
        }

        private bool AllDay()
        {
            // A window of at least 86399 seconds, such as 00:00:00 to 23:59:59, counts as the
            // whole day.
            if ((end - start) >= 24 * 3600 - 1)     //一天的时间
                return true;
            else return false;
        }

        /// <summary>
        /// 获取活动时间，例如：周1(9:00--21:00)
        /// </summary>
        /// <returns></returns>
        public string GetActivityTime()
        {
            // The weekday text key is "Day" plus the DayOfWeek number, so Sunday is Day0; all-day
            // windows drop the time range.
            if (AllDay())
            {
                return UtilTools.StringBuilder(TextManager.GetString("Day" + (int)week), TextManager.GetUIString("UI90021"));
            }
            return UtilTools.StringBuilder(TextManager.GetString("UI460009", TextManager.GetString("Day" + (int)week)), TextManager.GetString("UI460010",
                UtilTools.StringBuilder("(", GameDefine.ConvertSecsToMinute(start), "--", GameDefine.ConvertSecsToMinute(end), ")")));
        }

        public string GetActivityDetailTime()
        {
            if (AllDay())
            {
                return TextManager.GetUIString("UI90021");
            }
            return UtilTools.StringBuilder(GameDefine.ConvertSecsToMinute(start), "--", GameDefine.ConvertSecsToMinute(end));
        }

        //[hh:mm:ss]
        public static int time(string timer)
        {
            // A null or empty string counts as midnight and yields 0, so a Unit without Spe gets
            // spe 0, which OpenActivity treats as having no special window. Convert.ToDateTime
            // throws FormatException on text it can't parse.
            if (string.IsNullOrEmpty(timer))
                timer = "00:00:00";

            DateTime time = Convert.ToDateTime(timer);
            return time.Hour * 3600 + time.Minute * 60 + time.Second;
        }
    }

    /// <summary>
    /// GetActivityState returns UnKnow for a negative guild level and NonMeet for a level below the
    /// unlock level, before any time check.
    /// </summary>
    public enum ActivityState
    {
        NonMeet,
        NonOpen,
        Open,
        End,
        UnKnow,
    }

    //服务器通知杀怪相关
    public enum TowerActivityPromptType
    {
        BOSS = 0,
        GUILD_DEFEND_LEFT = 12,
        GUILD_DEFEND_MIDDLE = 13,
        GUILD_DEFEND_RIGHT = 14,
    }

    /// <summary>
    /// Keyed by (int)GuildActivityMode; a later Active node with the same Type replaces the earlier
    /// one.
    /// </summary>
    DictionaryEx<int, GuildActivityUnit> activityList = new DictionaryEx<int, GuildActivityUnit>();

    //保卫宝具活动
    //活动专用数据
    public class TDActivityData
    {
        public int curHp;
        public int maxHp;

        public int curRound;
        public int totalRound;

        public int npcCount;

        public long roundStartTime;         //持续时间还是开始，不建议中途切tab
        public int roundEndTime;

        public int woods;                   //xxx资源
        public int gold;                    //金币

        public float hp
        {
            get
            {
                // Fraction of HP left, with a maxHp of 0 reported as full (1.0) instead of
                // dividing by zero; 30 of 120 gives 0.25.
                if (maxHp == 0)
                    return 1.0f;

                return curHp / (float)maxHp;
            }
        }
    }

    /// <summary>
    /// NULL marks an empty tower slot; TowerObject compares TowerData.type against these values.
    /// </summary>
    public enum TowerMode
    {
        NULL = 1,
        ICE = 2,
        FIRE = 3,
        STONE = 4,
    }

    public class TowerData
    {
        public int index;
        public int type;
        public int curLv;
        public int maxLv;

        public bool Up
        {
            get
            {
                // True while curLv is below maxLv; TowerObject checks it before sending an upgrade
                // query.
                return maxLv > curLv;
            }
        }

        public static TowerData GetDefaultTower(int index)
        {
            // Builds an empty slot of type NULL at level 0, with maxLv left at 0, so Up is false.
            TowerData data = new TowerData();
            data.index = index;
            data.type = (int)TowerMode.NULL;
            data.curLv = 0;
            return data;
        }
    }
    public enum TrapMode
    {
        NULL = 0,
        FROZEN = 202,
        EXPLOSION = 203,
        SAND = 204,
        DRAGON = 206,
        ICE_ELEVS = 207,
        BUDDHA = 208,
    }

    public struct TrapData
    {
        /// <summary>
        /// count is the use count from the TrapList config; SetTrapList always leaves mode at NULL.
        /// </summary>
        public int index;
        public TrapMode mode;
        public int count;
    }

    public enum CS_GUILD_DEFEND
    {
        /// <summary>
        /// Enum values start at 0, one below the numbers in the trailing comments.
        /// </summary>
        CS_GUILD_DEFEND_APPLY,                  //报名 1
        CS_GUILD_DEFEND_ENTER,                  //玩家进入防御副本 2
        CS_GUILD_DEFEND_OUT,                    //玩家退出防御副本 3
        CS_GUILD_DEFEND_UPGRADE,                //玩家建筑升级 4
        CS_GUILD_DEFEND_TRANSITION,             //建筑转换 5
        CS_GUILD_DEFEND_PLANE_DATA,             //请求大地图数据 6
        CS_GUILD_DEFEND_GOLD_WOOD,              //请求金币资源数目 7
        CS_GUILD_DEFEND_DIFFICULT,              //选择地图难度 8
        CS_GUILD_DEFEND_TRAP,                   //陷阱 9
        CS_GUILD_DEFEND_TRAP_CD,                //陷阱冷却时间 10
        CS_GUILD_DEFEND_RUNNING,                //游戏运行状态 11
        CS_GUILD_DEFEND_MAX,
    }

    //Server -> Client
    //0 保卫宝具大地图刷新数据
    //1 大地图刷新数据结束
    //2 玩家宝具金币资源数目
    //3 玩家当前选择的难度
    //4 玩家陷阱冷却时间
    //5 游戏运行状态
    //6 报警提示
    public enum SC_GUILD_DEFEND
    {
        /// <summary>
        /// Values start at 0 and line up with the numbered list above.
        /// </summary>
        SC_GUILD_DEFEND_PLANE_DATA,
        SC_GUILD_DEFEND_PLANE_DATA_END,
        SC_GUILD_DEFEND_PLAYER_GOLD,
        SC_GUILD_DEFEND_DIFFICULT,
        SC_GUILD_DEFEND_TRAP_CD,
        SC_GUILD_DEFEND_RUNNING,
        SC_GUILD_DEFEND_WARNING,
        SC_GUILD_DEFEND_MAX,
    }

    public struct DiffUnit
    {
        public int difficultLevel;      //难度等级
        public float difficultRatio; // 难度系数
        public float awardRatio;     // 奖励系数 
        public int nPower;             // 推荐战斗力
    }

    /// <summary>
    /// Keyed by DifficultLevel; duplicate levels keep the last row read.
    /// </summary>
    Dictionary<int, DiffUnit> difficultList = new Dictionary<int, DiffUnit>();

    public string DeadEffcet = string.Empty; //怪物死亡特效

    public int GetDiffCount()
    {
        if (difficultList == null)
            return 0;
        return difficultList.Count;
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="completeCallback"></param>
    public void InitData(System.Action completeCallback)
    {
        // Loading is asynchronous and chained: the callback fires only after both the Guild table
        // and the difficulty table callbacks have run.
        LoadGuildActivityXml(completeCallback);
    }

    //加载活动表
    private  void LoadGuildActivityXml(System.Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "Guild"), false, new AssetCallBack((x) =>
        {
            TextAsset json = x[0] as TextAsset;
            if (json != null)
            {
                TbXmlDocument xmlDoc = TbXml.Load(json.bytes);
                TbXmlNode root = xmlDoc.docNode;
                List<TbXmlNode> warItem = root.GetNodes("Object/War");
                if (warItem != null && warItem.Count > 0)
                {
                    // Only the first Object/War node is read, for the enemy death effect name.
                    TbXmlNode war = warItem[0];
                    if (war != null) 
                    {
                        this.DeadEffcet = war.GetStringValue("EnemyDeadEffect");
                    }
                }

                List<TbXmlNode> activityItem = root.GetNodes("Object/Activity");
                if (activityItem != null)
                {
                    int count = activityItem.Count;
                    for (int i = 0; i < count; i++)
                    {
                        List<TbXmlNode> item = activityItem[i].GetNodes("Active");
                        if (item != null)
                        {
                            foreach (var iter in item)
                            {
                                //解析活动基本属性
                                GuildActivityUnit unit = new GuildActivityUnit();
                                // Any parsed number becomes a key, including numbers that match no
                                // named GuildActivityMode.
                                GuildActivityMode type = (GuildActivityMode)UtilTools.IntParse(iter.GetStringValue("Type"));
                                unit.type = type;

                                unit.name = TextManager.GetString(iter.GetStringValue("Name"));
                                unit.openLevel = iter.GetIntValue("OpenLv");
                                unit.openPos = (GuildData.GuildPosition)iter.GetIntValue("OpenPosition");  //开启职位
                                unit.enterPos = (GuildData.GuildPosition)iter.GetIntValue("EnterPosition");
                                unit.path = iter.GetStringValue("Path");
                                unit.SetSpeOpen(iter.GetStringValue("SpeOpen"));
                                unit.SetItemList(iter.GetStringValue("AwardList"));
                                unit.SetSceneList(iter.GetStringValue("SceneList"));
                                unit.SetTrapList(iter.GetStringValue("TrapList"));

                                //解析每天动态时间
                                List<TbXmlNode> unitList = iter.GetNodes("Unit");
                                if (unitList != null)
                                {
                                    foreach (var iterUnit in unitList)
                                    {
                                        GuildActivitySubUnit subUnit = new GuildActivitySubUnit();
                                        // Week is the DayOfWeek number, 0 for Sunday through 6 for
                                        // Saturday.
                                        subUnit.week = (System.DayOfWeek)iterUnit.GetIntValue("Week");
                                        subUnit.start = GuildActivitySubUnit.time(iterUnit.GetStringValue("Start"));
                                        subUnit.end = GuildActivitySubUnit.time(iterUnit.GetStringValue("End"));
                                        subUnit.spe = GuildActivitySubUnit.time(iterUnit.GetStringValue("Spe"));
                                        unit.SetActivity(subUnit.week, subUnit);
                                    }
                                }
                                //注册活动信息
                                activityList[(int)type] = unit;
                            }
                        }
                    }
                }
            }

            // The asset is unloaded and the difficulty load started even when the asset isn't a
            // TextAsset, so the chain always goes on to the completion callback.
            ResourceManager.UnloadAsset(x);
            LoadDifficulXML(completeCallback);
        }), null);
    }

    private void LoadTowerCostXML(System.Action completeCallback)
    {
    }

    private void LoadDifficulXML(System.Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "guild_defend_difficult"), false, new AssetCallBack((x) =>
        {
            TextAsset json = x[0] as TextAsset;
            if (json != null)
            {
                TbXmlDocument xmlDoc = TbXml.Load(json.bytes);
                TbXmlNode root = xmlDoc.docNode;
                List<TbXmlNode> difficItem = root.GetNodes("Object/Property");
                if (difficItem != null)
                {
                    // Cleared only when Property nodes were found; otherwise the previous table
                    // stays.
                    difficultList.Clear();
                    // One struct value is reused across rows, which works because storing a struct
                    // in the dictionary copies it.
                    DiffUnit unit;
                    foreach (var iter in difficItem)
                    {
                        unit.difficultLevel = iter.GetIntValue("DifficultLevel");
                        unit.difficultRatio = iter.GetFloatValue("DifficultRatio");
                        unit.awardRatio = iter.GetFloatValue("AwardRatio");
                        unit.nPower = iter.GetIntValue("Power");
                        difficultList[unit.difficultLevel] = unit;
                    } 
                }
            }
            ResourceManager.UnloadAsset(x);

            if (completeCallback != null)        //活动表,难度表都加载完毕后才算完成活动数据加载
            {
                completeCallback();
            }
        }), null);
        
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {

    }

    /// <summary>
    /// 获取帮派活动总数量
    /// </summary>
    /// <returns></returns>
    public int GetTotalActivityCount()
    {
        if (activityList != null)
            return activityList.Count;

        return 0;
    }

    /// <summary>
    /// 获取活动内容（哪天能进哪些活动）
    /// </summary>
    /// <param name="weekDay"></param>
    /// <returns></returns>
    public List<GuildActivityUnit> GetActivityUnitByWeedDay(DayOfWeek weekDay)
    {
        // Includes every activity that has a window on that weekday, in activityList's enumeration
        // order.
        List<GuildActivityUnit> list = new List<GuildActivityUnit>();
        foreach (var iter in activityList)
        {
            GuildActivitySubUnit subUnit = iter.Value.GetActivityUnit(weekDay);
            if (subUnit != null)
            {
                list.Add(iter.Value);
            }
        }
        return list;
    }

    public GuildActivityUnit GetActivityUnit(GuildActivityMode mode)
    {
        // null when the mode has no entry.
        GuildActivityUnit unit = null;
        activityList.TryGetValue((int)mode, out unit);
        return unit;
    }

    public GuildActivityUnit GetActivityUnit(int nIndex)
    {
        // Reads the nIndex-th entry of activityList.mList and casts it to a mode; returns null
        // when nIndex is past the end.
        if (activityList.mList.Count > nIndex)
        {
            return GetActivityUnit((GuildActivityMode)activityList.mList[nIndex]);
        }

        return null;
    }

    /// <summary>
    /// 消耗陷阱次数
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public int TrapUseCost( int index )
    {
        // Searches the TD activity's trap list for the first pair with this index and returns its
        // count; 0 when there is no TD activity or no match.
        var unit = GetActivityUnit(GuildActivityMode.TD);
        if (unit == null)
            return 0;

        var count = unit.trapList.Count;
        for (int i = 0; i < count; i++)
        {
            if (unit.trapList[i].index == index)
                return unit.trapList[i].count;
        }
        return 0;
    }

    /// <summary>
    /// 难度系数
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public float DifficultRatio(int level)
    {
        DiffUnit unit;
        // Returns 0 for an unknown level.
        if (difficultList.TryGetValue(level, out unit))
        {
            return unit.difficultRatio;
        }
        return 0;
    }

    public int GetDifficultPower(int level)
    {
        DiffUnit unit;
        // Returns 0 for an unknown level.
        if (difficultList.TryGetValue(level,out unit))
        {
            return unit.nPower;
        }
        return 0;
    }
    
    
    public int GetTowerUpGradeCost(int type, int lv)
    {
        // Scans the tower record list for the row matching both type and level. 0 means no row
        // matched or the list isn't a TowerCostUnitList, and a warning is logged; TowerObject
        // reads 0 as top level reached.
        var costList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_DEFEND_TOWER_REC) as TowerCostUnitList;
        if (costList != null)
        {
            TowerCostUnit[] list = costList.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].type == type && list[i].lv == lv)
                        return list[i].upgrade_cost;
                }
            }
        }
        LogSystem.LogWarning("GuildActivityData::GetTowerUpGradeCost Error : type = ", type);
        return 0;
        
    }

    public int GetTowerReplaceCost(int type, int lv)
    {
        // Same scan as GetTowerUpGradeCost, but returns replace_cost.
        var costList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_DEFEND_TOWER_REC) as TowerCostUnitList;
        if (costList != null)
        {
            TowerCostUnit[] list = costList.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].type == type && list[i].lv == lv)
                        return list[i].replace_cost;
                }
            }
        }
        LogSystem.LogWarning("GuildActivityData::GetTowerReplaceCost Error : type = ", type);
        return 0;
    }

    public string GetTowerName(TowerMode mode)
    {
        string name = string.Empty;
        switch (mode)
        {
            case TowerMode.ICE:
                {

                }
                break;
            case TowerMode.FIRE:
                {

                }
                break;
            case TowerMode.STONE:
                {

                }
                break;
            default:
                {

                }
                break;
        }

        return name;
    }


    public string GetTowerSpriteName(TowerMode mode)
    {
        string name = string.Empty;
        // Any mode other than ICE, FIRE or STONE, NULL included, maps to the "+-down" sprite.
        switch (mode)
        {
            case TowerMode.ICE:
                {
                    name = "ICE";
                }
                break;
            case TowerMode.FIRE:
                {
                    name = "FIRE";
                }
                break;
            case TowerMode.STONE:
                {
                    name = "STONE";
                }
                break;
            default:
                {
                    name = "+-down";
                }
                break;
        }
        return name;
    }

    public string GetTrapName(TrapMode mode)
    {
        string name = string.Empty;
        switch (mode)
        {
            case TrapMode.FROZEN:
                {

                }
                break;
            case TrapMode.EXPLOSION:
                {

                }
                break;
            case TrapMode.SAND:
                {

                }
                break;
       }
        return name;
    }

    

    public string GetTrapSpriteName(int index)
    {
        string name = string.Empty;
        // Maps trap indexes 1 to 6 to sprite names; any other index gives string.Empty.
        switch (index)
        {
            case 1:
                {
                    name = "bingdong";
                }
                break;
            case 2:
                {
                    name = "baozha";
                }
                break;
            case 3:
                {
                    name = "lisha";
                }
                break;
            case 4:
                {
                    name = "long"; 
                }
                break;
            case 5:
                {
                    name = "bingjingling";
                }
                break;
            case 6:
                {
                    name = "qianmianfo";
                }
                break;
        }
        return name;
    }
}
