/*
 * Loads the rank configuration from an XML asset into static lists and routes ranking queries and
 * their replies. RankData.Init must finish its asynchronous load before the lookup methods can
 * find anything: they return null or -1 while the lists are null, and find nothing while the load
 * is still pending. RankManager sends ranking requests to the game server and keeps one pending
 * callback per custom ID and rank name until on_rank consumes it. It also posts global-rank
 * requests to the address set through global_rank_addr, and OnGlobaRank dispatches each successful
 * reply to listeners registered by integer type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;
using TinyBinaryXml;

public class RankData
{
    /// <summary>
    /// One configured ranking board; instances sort by index so that tabRankInfos follows the
    /// configured Index order.
    /// </summary>
    public class RankConfigInfo : IComparable
    {
        public string id;
        /// <summary>
        /// 名字
        /// </summary>
        public string name;
        /// <summary>
        /// 排行榜名字
        /// </summary>
        public string rankName;
        /// <summary>
        /// 排序索引 只对配置的排行榜配置有效，不是服务器那边的排除
        /// </summary>
        public int index;
        /// <summary>
        /// 排行榜限制数量
        /// </summary>
        public int count;
        /// <summary>
        /// 是否显示在排行榜列表中，否则只是配置，当做基础数据，不显示在排行榜列表
        /// </summary>
        public bool show;
        /// <summary>
        /// 冠军百科链接
        /// </summary>
        public string history;

        /// <summary>
        /// Expects another RankConfigInfo. Equal indexes compare as 0, so their relative order
        /// after List.Sort is not guaranteed.
        /// </summary>
        public int CompareTo(object other)
        {
            int otherIndex = (other as RankConfigInfo).index;
            if (index > otherIndex)
                return 1;
            else if (index < otherIndex)
                return -1;
            else
                return 0;
        }
    }
   
    /// <summary>
    /// A configured property filter. Its index is the value that GetPopListIndex returns and that
    /// GetPropUnitByIndex looks up.
    /// </summary>
    public class PropConfigUnit : IComparable
    {
        public string id;

        public int index;
        /// <summary>
        /// 描述
        /// </summary>
        public string name;
        /// <summary>
        /// 属性名
        /// //如level,Wuxun
        /// </summary>
        public string PropName;
        /// <summary>
        /// 属性值
        /// </summary>
        public int PropValue;

        public int CompareTo(object other)
        {
            int otherIndex = (other as PropConfigUnit).index;
            if (index > otherIndex)
                return 1;
            else if (index < otherIndex)
                return -1;
            else
                return 0;
        }
    }

    /// <summary>
    /// One ranking row. It sorts ascending by localNum, so a row with localNum 3 comes before one
    /// with 7.
    /// </summary>
    public class RankInfo : IComparable
    {
        public int totleNum;
        public int localNum;
        public string roleName;
        public int job;
        public bool sex;
        public int nation;
        public object info;
        public int online = 0;

        public int CompareTo(object other)
        {
            int otherIndex = (other as RankInfo).localNum;
            if (localNum > otherIndex)
                return 1;
            else if (localNum < otherIndex)
                return -1;
            else
                return 0;
        }
    }

    /// <summary>
    /// 排行榜配置的道具数据
    /// 和远服的配置是对应关系，以便当远服配置修改时，客户端不用进行修改
    /// </summary>
    static List<RankConfigInfo> allRankInfos;

    /// <summary>
    /// 界面上需要显示的数据
    /// </summary>
    static List<RankConfigInfo> tabRankInfos;
    /// <summary>
    /// 点击tab，需要按什么条件查找信息
    /// </summary>
    static List<PropConfigUnit> propUnits;

    /// <summary>
    /// Exposes the live list rather than a copy, so callers can change the shared tab data.
    /// </summary>
    public static List<RankConfigInfo> TabRankInfos
    {
        get { return tabRankInfos; }
    }

    /// <summary>
    /// 初始化排行榜数据
    /// </summary>
    public static void Init(Action completeCallback)
    {
        // The lists are recreated first, so a second Init discards earlier entries instead of
        // appending duplicates. Lookups see empty lists until the load callback fills them.
        allRankInfos = new List<RankConfigInfo>();
        tabRankInfos = new List<RankConfigInfo>();
        propUnits = new List<PropConfigUnit>();
        // The asset loads asynchronously; everything below runs in the callback, and
        // completeCallback is the only signal that the data is ready.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "RankInfo"), false, delegate(VarStore args)
        {
            if (null != args)
            {
                TextAsset asset = args[0] as TextAsset;
                if (null != asset)
                {
                    TbXmlNode doc = TbXml.Load(asset.bytes).docNode;
                    List<TbXmlNode> nodelist = doc.GetNodes("RankInfo/RankUnit");
                    foreach (TbXmlNode node in nodelist)
                    {
                        RankConfigInfo info = new RankConfigInfo();
                        info.id = node.GetStringValue("ID");
                        info.name = TextManager.GetString(node.GetStringValue("Name"));
                        info.rankName = node.GetStringValue("RankName");
                        // -1 is passed as the fallback for Index, Count falls back to 100 and Show
                        // to false, so a unit without Show is kept only in allRankInfos.
                        info.index = UtilTools.IntParse(node.GetStringValue("Index"), -1);
                        info.count = UtilTools.IntParse(node.GetStringValue("Count"), 100);
                        info.show = UtilTools.BoolParse(node.GetStringValue("Show"), false);
                        info.history = node.GetStringValue("History");
                        allRankInfos.Add(info);
                        // Only units flagged Show go into tabRankInfos, so hidden boards stay
                        // findable by name or ID but never appear as tabs or through
                        // GetRankInfoByRankIndex.
                        if (info.show == true)
                            tabRankInfos.Add(info);
                    }
                    List<TbXmlNode> propNodeList = doc.GetNodes("RankInfo/PropUnit");
                    foreach (TbXmlNode node in propNodeList)
                    {
                        PropConfigUnit info = new PropConfigUnit();
                        info.id = node.GetStringValue("ID");
                        info.name = node.GetStringValue("Name");
                        info.index = UtilTools.IntParse(node.GetStringValue("Index"), -1);
                        info.PropName = node.GetStringValue("PropName");
                        info.PropValue = UtilTools.IntParse(node.GetStringValue("PropValue"), 0);
                        propUnits.Add(info);
                    }
                }
                else
                {
                    LogSystem.LogWarning("RankData::RankInfo data Error1!!");
                }
                // Sorting happens after both loops and even when the asset was missing, where it
                // just sorts empty lists. allRankInfos is never sorted and keeps XML order.
                tabRankInfos.Sort();
                propUnits.Sort();
                // Releases the loaded asset once its bytes have been parsed; the node values have
                // already been copied into the config objects.
                ResourceManager.UnloadAsset(args);
            }
            else
            {
                LogSystem.LogWarning("RankData::RankInfo data Error1!!");
            }
            // The callback runs on every path, including the failure branches, so callers cannot
            // tell from it alone whether data was loaded.
            if (null != completeCallback)
                completeCallback();
        });
    }

    /// <summary>
    /// 找到排行榜配置的Unit
    /// </summary>
    /// <returns>The rank info by rank name.</returns>
    /// <param name="rankName">Rank name(服务器的排名名字).</param>
    public static RankConfigInfo GetRankInfoByRankName(string rankName)
    {
        if (null == allRankInfos)
            return null;
        for (int i = 0, icount = allRankInfos.Count; i < icount; i++)
        {
            if (rankName == allRankInfos[i].rankName)
                return allRankInfos[i];
        }
        return null;
    }

    public static RankConfigInfo GetRankInfoByRankID(string rankID)
    {
        if (null == allRankInfos)
            return null;
        for (int i = 0, icount = allRankInfos.Count; i < icount; i++)
        {
            if (rankID == allRankInfos[i].id)
                return allRankInfos[i];
        }
        return null;
    }

    /// <summary>
    /// Unlike the name and ID lookups, this one searches only the shown tabs, which are sorted by
    /// index.
    /// </summary>
    public static RankConfigInfo GetRankInfoByRankIndex(int index)
    {
        if (null == tabRankInfos)
            return null;
        for (int i = 0, icount = tabRankInfos.Count; i < icount; i++)
        {
            if (index == tabRankInfos[i].index)
                return tabRankInfos[i];
        }
        return null;
    }

    /// <summary>
    /// 通过来源名来查询
    /// </summary>
    /// <returns>The pop list index.</returns>
    /// <param name="name">值.</param>
    public static int GetPopListIndex(string name)
    {
        if (null == propUnits)
            return -1;
        for (int i = 0, icount = propUnits.Count; i < icount; i++)
        {
            if (name == propUnits[i].name)
                return propUnits[i].index;
        }
        return -1;
    }

    public static PropConfigUnit GetPropUnitByIndex(int index)
    {
        if (null == propUnits)
            return null;
        for (int i = 0, icount = propUnits.Count; i < icount; i++)
        {
            if (index == propUnits[i].index)
                return propUnits[i];
        }
        return null;
    }

    public static PropConfigUnit GetPropUnitByName(string name)
    {
        if (null == propUnits)
            return null;
        for (int i = 0, icount = propUnits.Count; i < icount; i++)
        {
            if (name == propUnits[i].name)
                return propUnits[i];
        }
        return null;
    }
}

public class RankManager
{
    public const int GLOBALRANK_MAX_SHOW_ROWS = 50;
    /// <summary>
    /// row and col describe the table in the reply, index is the VarList position where its data
    /// starts, and startIndex receives the rank length read from the reply.
    /// </summary>
    public delegate void OnRank(VarList args, int row, int col, int index, int startIndex);
    //简要信息
    static string simple_url = string.Empty;
    /// <summary>
    /// Keyed by custom ID, then rank name; each pair holds one pending callback, so a second query
    /// for the same pair replaces the first callback before any reply arrives.
    /// </summary>
    static Dictionary<int, Dictionary<String, OnRank>> on_rank_callbacks = new Dictionary<int, Dictionary<String, OnRank>>();
    static DictionaryEx<int, UserDelegate> global_rank_callbacks = new DictionaryEx<int, UserDelegate>();

    public static string global_rank_addr
    {
        set
        {
            simple_url = value;
        }
    }

    /// <summary>
    /// Each UserDelegate's calls are cleared before the dictionary itself is emptied, and mList[i]
    /// is used as the key for each entry.
    /// </summary>
    public static void Init()
    {
        on_rank_callbacks.Clear();
        for (int i = 0, icount = global_rank_callbacks.Count; i < icount; ++i)
        {
            if (null != global_rank_callbacks[global_rank_callbacks.mList[i]])
            {
                global_rank_callbacks[global_rank_callbacks.mList[i]].ClearCalls();
            }
        }
        global_rank_callbacks.Clear();
    }

    /// <summary>
    /// The callback is stored only if SendCustom succeeds, so a failed send leaves no pending
    /// entry.
    /// </summary>
    public static bool QueryRankProp(int customID, string rankName,
    int startIndex, int count, OnRank callback)
    {
        if (GameCommand.SendCustom(CustomHeader.
            CLIENT_CUSTOMMSG_RANKING,
            1, customID, rankName, startIndex, count, 0))
        {
            if (!on_rank_callbacks.ContainsKey(customID))
            {
                on_rank_callbacks[customID] = new Dictionary<string, OnRank>();
            }
            on_rank_callbacks[customID][rankName] = callback;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The extra objects are packed into a pooled VarList that is sent along with queryCount. The
    /// list is collected on both the success and the failure path.
    /// </summary>
    public static bool QueryRankProp(int customID, string rankName,
        int startIndex, int count, OnRank callback, int queryCount, params object[] objects)
    {
        VarList args = VarList.GetVarList();
        for (int i = 0; i < objects.Length; ++i)
        {
            GameCommand.AddObjectArgs(ref args, ref objects[i]);
        }
        bool ret = GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RANKING,
            1, customID, rankName, startIndex, count, queryCount, args);
        //返回前就回收，msg那里会生成新的
        if (ret)
        {
            args.Collect();
            if (!on_rank_callbacks.ContainsKey(customID))
            {
                on_rank_callbacks[customID] = new Dictionary<string, OnRank>();
            }
            on_rank_callbacks[customID][rankName] = callback;
            return true;
        }
        args.Collect();
        return false;
    }

    /// <summary>
    /// The reply fields are read from position 3: custom ID, rank name, rank length, one skipped
    /// value, row, then col. pos ends at 9, and that value is passed as the data start index.
    /// </summary>
    public static void on_rank(VarList args)
    {
        int pos = 3;
        int customID = args.GetInt(pos); ++pos;
        string rankName = args.GetString(pos); ++pos;
        int rankLen = args.GetInt(pos); ++pos;
        ++pos;
        int row = args.GetInt(pos); ++pos;
        int col = args.GetInt(pos); ++pos;
        OnRank callback = null;

        // The callback is one-shot. It is removed after it runs, or after being found null, so a
        // later reply for the same pair is ignored unless a new query is made.
        if (on_rank_callbacks.ContainsKey(customID) && on_rank_callbacks[customID].TryGetValue(rankName, out callback))
        {
            if (null != callback)
            {
                callback(args, row, col, pos, rankLen);
            }
            on_rank_callbacks[customID].Remove(rankName);
        }
    }

    public static bool GetGlobalRankTotalCount(string strRankName)
    {
        if (string.IsNullOrEmpty(strRankName))
        {
            return false;
        }
        VarList args = new VarList();
        args.AddInt(0);
        args.AddInt(18);
        args.AddString(strRankName);
        // Each global request starts with 0 and a command code, followed by its string arguments,
        // and is posted to the configured address plus a path segment.
        string simple_rank_url = simple_url + "/" + strRankName + "/";
        return GlobalRankQuery.PostRequest(simple_rank_url, args, OnGlobaRank);
    }

    public static bool GetGlobalRankForKey(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return false;
        }
        VarList args = new VarList();
        args.AddInt(0);
        args.AddInt(9);
        args.AddString(key);
        string simple_rank_url = simple_url + "/" + "Global" + "/";
        return GlobalRankQuery.PostRequest(simple_rank_url, args, OnGlobaRank);
    }

    public static bool QuerySelfRankNum(string rankName, string roleName)
    {
        return false;
    }

    /// <summary>
    /// Null callbacks are ignored. Several callbacks can share one type and all of them run when a
    /// reply carries that type.
    /// </summary>
    public static void SetGlobalRankCallBack(int type, UserDelegate.OnCallBack callback)
    {
        if (null == callback)
            return;
        if (!global_rank_callbacks.ContainsKey(type))
        {
            global_rank_callbacks.Add(type, new UserDelegate());
        }
        global_rank_callbacks[type].AppendCalls(callback);
    }

    /// <summary>
    /// Removing the last callback leaves the empty UserDelegate registered under its type.
    /// </summary>
    public static void RemoveGlobalRankCallBack(int type, UserDelegate.OnCallBack callback)
    {
        if (null == callback)
            return;
        if (global_rank_callbacks.ContainsKey(type))
        {
            global_rank_callbacks[type].RemoveCalls(callback);
        }
    }

    /// <summary>
    /// Drops a pending per-request callback so that a later reply for that pair does nothing.
    /// </summary>
    public static void RemoveAtCallBack(int customID, string rankName)
    {
        if (null == on_rank_callbacks)
            return;
        if (on_rank_callbacks.ContainsKey(customID) && on_rank_callbacks[customID].ContainsKey(rankName))
        {
            on_rank_callbacks[customID].Remove(rankName);
        }
    }

    // 全球排行榜
    public static bool GetGlobalRank(string rankName, int rank_start, int rows = GLOBALRANK_MAX_SHOW_ROWS)
    {
        if (string.IsNullOrEmpty(rankName))
        {
            return false;
        }
        // rows is clamped to the range 0 to 50. For example, rank_start 100 with rows 80 becomes
        // 50, which requests 101 to 150.
        if (rows < 0)
            rows = 0;
        if (rows > GLOBALRANK_MAX_SHOW_ROWS)
            rows = GLOBALRANK_MAX_SHOW_ROWS;

        VarList args = new VarList();
        args.AddInt(0);
        args.AddInt(5);
        args.AddString(rankName);
        // The start is sent as rank_start + 1, so a zero-based start of 0 asks for rank 1. The end
        // is inclusive at rank_start + rows.
        args.AddInt(rank_start + 1);
        args.AddInt(rank_start + rows);

        string simple_rank_url = simple_url + "/" + rankName + "/";
        return GlobalRankQuery.PostRequest(simple_rank_url, args, OnGlobaRank);
    }

    //新的指定查询某人排名数据
    public static bool GetGlobalData(string uid)
    {
        VarList args = new VarList();
        args.AddInt(0);
        args.AddInt(9);
        args.AddString(uid);

        string simple_rank_url = simple_url + "Global/";
        return GlobalRankQuery.PostRequest(simple_rank_url, args, OnGlobaRank);
    }

    public static bool GetGlobalRank(string rankName, string uid)
    {
        if (string.IsNullOrEmpty(rankName) || string.IsNullOrEmpty(uid))
        {
            return false;
        }

        VarList args = new VarList();
        args.AddInt(0);
        args.AddInt(4);
        args.AddString(rankName);
        args.AddString(uid);

        string simple_rank_url = simple_url + "/" + rankName + "/";
        return GlobalRankQuery.PostRequest(simple_rank_url, args, OnGlobaRank);
    }

    public static bool GetGlobalScore(string rankName, string uid)
    {
        if (string.IsNullOrEmpty(rankName) || string.IsNullOrEmpty(uid))
        {
            return false;
        }

        VarList args = new VarList();
        args.AddInt(0);
        args.AddInt(2);
        args.AddString(rankName);
        args.AddString(uid);

        string simple_rank_url = simple_url + rankName + "/";
        return GlobalRankQuery.PostRequest(simple_rank_url, args, OnGlobaRank);
    }

    public static bool GetGlobalExtra(string rankName, string uid)
    {
        if (string.IsNullOrEmpty(rankName) || string.IsNullOrEmpty(uid))
        {
            return false;
        }

        VarList args = new VarList();
        args.AddInt(0);
        args.AddInt(3);
        args.AddString(rankName);
        args.AddString(uid);

        string simple_rank_url = simple_url + rankName + "/";
        return GlobalRankQuery.PostRequest(simple_rank_url, args, OnGlobaRank);
    }

    /// <summary>
    /// Replies that do not report WLS_SUCCESS are dropped without notifying anyone.
    /// </summary>
    public static void OnGlobaRank(VarList args, WebLoadStatus state)
    {
        if (state == WebLoadStatus.WLS_SUCCESS)
        {
            // The reply's int at position 1 selects the listeners registered under that type
            // through SetGlobalRankCallBack, and they receive the whole reply.
            int command = args.GetInt(1);
            if (global_rank_callbacks.ContainsKey(command))
            {
                global_rank_callbacks[command].ExecuteCalls(new object[] { args });
            }
        }
    }
}
