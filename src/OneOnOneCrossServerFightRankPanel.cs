/*
 * Shows a two-tab ranking panel: one tab is a global ranking whose rows carry a server id, the
 * other a per-server ranking whose rows show a guild button. The panel also shows the player's own
 * rank and a countdown to the next ranking reset. Each tab is backed by a RankData subclass that
 * requests pages from RankManager, parses the replies into RankInfo objects and hands them one by
 * one to OnReciveDataInfo, which feeds the custom UIGrid. The grid calls OnGridChange as each row
 * is bound; that call fills the row and asks the active source for the next page when the row
 * nears the last loaded entry. Sources and callbacks are set up in OnStart and OnShow and torn
 * down in OnHide, so a panel shown again starts from a fresh first page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SysUtils;
using UnityEngine;

public class OneOnOneCrossServerFightRankPanel : IView
{
    /// <summary>
    /// One ranking row as the grid displays it; the sources fill it from server replies and the
    /// panel only reads it.
    /// </summary>
    public class RankInfo : IComparable
    {
        /// <summary>
        /// Orders rows by player_index ascending, so List.Sort on a batch puts lower rank numbers
        /// first.
        /// </summary>
        public int CompareTo(object other)
        {
            int otherIndex = (other as RankInfo).player_index;
            return player_index > otherIndex ? 1 : player_index < otherIndex ? -1 : 0;
        }

        public virtual int player_index { get; set; }
        public virtual int player_level { get; set; }
        public virtual string server_id { get; set; }
        public virtual int player_sex { get; set; }
        public virtual int player_job { get; set; }
        public virtual int player_nation { get; set; }
        public virtual string player_name { get; set; }
        public virtual string player_uniqueId { get; set; }
        public virtual string player_score { get; set; }
        public virtual string guild_name { get; set; }
    }

    /// <summary>
    /// Row type for the global tab. Its get-only members hide the base properties rather than
    /// override them, so through a CrossRankInfo reference they can't be assigned and writes go
    /// through info or player_score. Through a RankInfo reference the base accessors read the same
    /// values.
    /// </summary>
    public class CrossRankInfo : RankInfo
    {
        public string guild_name { get { return base.guild_name; } }
        public int player_level { get { return base.player_level; } }
        public string server_id { get { return base.server_id; } }
        public string player_name { get { return base.player_name; } }
        public int player_sex { get { return base.player_sex; } }
        public int player_job { get { return base.player_job; } }
        /// <summary>
        /// Write-only packed field: pieces split on '|' fill, in order, name, level, server id,
        /// guild name, sex and job. Missing trailing pieces leave those properties unchanged, e.g.
        /// "n|50" sets only the name and level 50.
        /// </summary>
        public string info
        {
            set
            {
                string[] arrKeyValue = UtilTools.Split(value, '|');

                if (arrKeyValue.Length >= 1)
                {
                    base.player_name = arrKeyValue[0];
                }
                if (arrKeyValue.Length >= 2)
                {
                    base.player_level = UtilTools.IntParse(arrKeyValue[1]);
                }
                if (arrKeyValue.Length >= 3)
                {
                    base.server_id = arrKeyValue[2];
                }
                if (arrKeyValue.Length >= 4)
                {
                    base.guild_name = arrKeyValue[3];
                }
                if (arrKeyValue.Length >= 5)
                {
                    base.player_sex = UtilTools.IntParse(arrKeyValue[4]);
                }
                if (arrKeyValue.Length >= 6)
                {
                    base.player_job = UtilTools.IntParse(arrKeyValue[5]);
                }
            }
        }

        public string player_score
        {
            get { return base.player_score; }
            // Keeps only the text before the first '|', so "1200|x" stores "1200"; OnGridChange
            // later parses that text as the score number.
            set
            {
                string[] arrKeyValue = UtilTools.Split(value, '|');

                if (arrKeyValue.Length >= 1)
                {
                    base.player_score = arrKeyValue[0];
                }
            }
        }
    }

    /// <summary>
    /// Shared paging state for one ranking source. totalItem counts one past the rows received so
    /// far, and the subclasses start it at 1. pages records the start positions already requested,
    /// so each position is asked for at most once per Init.
    /// </summary>
    public class RankData
    {
        /// <summary>
        /// update is true only for the last item of a received batch, so the receiver can redraw
        /// once per page.
        /// </summary>
        public delegate void OnReciveRankInfo(object item, bool update);

        protected OnReciveRankInfo m_onReciveRankInfo;
        protected int PAGE_COUNT;
        protected int totalItem;

        //查询记录 记录每次查询的起始位置
        protected Dictionary<int, bool> pages;

        public string RECORDNAME
        {
            get;
            protected set;
        }

        /// <summary>
        /// recordname names the server-side ranking record; pageCount is how many rows each request
        /// asks for.
        /// </summary>
        public RankData(string recordname, OnReciveRankInfo recivefunc, int pageCount = 10)
        {
            PAGE_COUNT = pageCount;
            RECORDNAME = recordname;
            m_onReciveRankInfo = recivefunc;
            pages = new Dictionary<int, bool>();
        }

        /// <summary>
        /// Forgets the requested pages so the subclasses' Init can request from the first position
        /// again.
        /// </summary>
        public virtual void Init()
        {
            pages.Clear();
        }

        /// <summary>
        /// Requests the next page when fewer than surplus loaded rows remain past index. With
        /// ten-row pages, totalItem is 11 after the first page. Binding index 8 gives 3, so nothing
        /// is sent; index 9 gives 2, which is below 3 and queries the page starting at 11.
        /// </summary>
        public void CheckRequest(int index, int surplus = 3)
        {
            if ((totalItem - index) < surplus)
            {
                QueryData();
            }
        }

        /// <summary>
        /// Each source overrides this to send its request; the base does nothing.
        /// </summary>
        protected virtual void QueryData()
        { }

        /// <summary>
        /// Drops the receiver and the page map, so the instance is not used again; the panel builds
        /// new sources in OnShow.
        /// </summary>
        public virtual void Destroy()
        {
            m_onReciveRankInfo = null;
            totalItem = 0;
            pages.Clear();
            pages = null;
        }
    }
    
    /// <summary>
    /// Per-server ranking read from the "player_svs_exp_list" record through RankManager query slot
    /// 21.
    /// </summary>
    public class GameRankData : RankData
    {
        public GameRankData(OnReciveRankInfo recivefunc)
            : base("player_svs_exp_list", recivefunc)
        {

        }

        public override void Init()
        {
            base.Init();

            //每次请求的时候都会从1开始, 然后通过CheckRequest生成新页面, 重复的页面会被过滤掉
            totalItem = 1;
            // totalItem - index is 0 here, below the default surplus of 3, so Init always sends
            // the first page request.
            CheckRequest(totalItem);
        }

        public override void Destroy()
        {
            base.Destroy();
            // Releases the slot 21 query callback that QueryData registered for this record.
            RankManager.RemoveAtCallBack(21, RECORDNAME);
        }

        /// <summary>
        /// Handles one page reply. Replies whose startIndex has no entry in pages, such as one
        /// arriving after Init cleared them, are ignored. Each row spans col values starting at
        /// index. Its rank comes from totalItem, so rows are numbered in arrival order.
        /// </summary>
        private void OnRankReceive(VarList args, int row, int col, int index, int startIndex)
        {
            if (pages.ContainsKey(startIndex) && pages[startIndex] == true)
            {
                int pos = 0;
                RankInfo info = null;
                List<object> rankInfos = new List<object>();
                for (int i = 0; i < row; ++i)
                {
                    info = new RankInfo();
                    // Row i begins i times col values after index, e.g. with col 9 the third row
                    // starts at index + 18.
                    pos = index + (col * i);
                    ++pos; //value_id
                    ++pos; //uin
                    info.player_index = totalItem;
                    info.player_uniqueId = args.GetString(pos++);           //cid(uid)
                    info.player_name = args.GetWideStr(pos++);              //name
                    info.player_score = args.GetInt(pos++).ToString();      //exp
                    info.player_sex = args.GetInt(pos++);                   //sex
                    info.player_level = args.GetInt(pos++);                 //level
                    info.player_job = args.GetInt(pos++);                   //job
                    info.player_nation = args.GetInt(pos++);                //nation
                    rankInfos.Add(info);
                    ++totalItem;
                }

                //排序
                rankInfos.Sort();
                // The rows were already numbered in ascending order, so the sort keeps that order.
                // Each row goes to the receiver, with update true only for the last one.
                for (int i = 0; i < rankInfos.Count; ++i)
                {
                    if (m_onReciveRankInfo != null)
                    {
                        m_onReciveRankInfo.Invoke(rankInfos[i], rankInfos.Count - 1 == i);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for PAGE_COUNT rows from the current totalItem unless that position was already
        /// requested. totalItem only moves when a reply arrives, so repeated CheckRequest calls
        /// from row binding send nothing extra while a request is pending. The page is marked only
        /// when QueryRankProp returns true, so a refused request can be retried.
        /// </summary>
        protected override void QueryData()
        {
            if (pages.ContainsKey(totalItem) == false)
            {
                if (RankManager.QueryRankProp(21, RECORDNAME, totalItem, PAGE_COUNT, OnRankReceive))
                {
                    pages[totalItem] = true;
                }
            }
        }
    }

    /// <summary>
    /// Global ranking read from the "global_player_svs_rank" record. Its replies arrive through
    /// global rank callback slot 5, which is registered here at construction and removed in
    /// Destroy.
    /// </summary>
    public class RoomRankData : RankData
    {
        public RoomRankData(OnReciveRankInfo recivefunc)
            : base("global_player_svs_rank", recivefunc)
        {
            RankManager.SetGlobalRankCallBack(5, OnRankReceive);
        }

        public override void Init()
        {
            base.Init();

            //每次请求的时候都会从1开始, 然后通过CheckRequest生成新页面, 重复的页面会被过滤掉
            totalItem = 1;
            CheckRequest(totalItem);
        }

        public override void Destroy()
        {
            base.Destroy();
            RankManager.RemoveGlobalRankCallBack(5, OnRankReceive);
        }

        private void OnResolveRankData(VarList data, int start, int end, int p)
        {
            // The server echoes the one-based start of the request (GetGlobalRank adds one to the
            // totalItem - 1 of QueryData), so this looks up pages by that value, the totalItem.
            if (pages.ContainsKey(start) && pages[start] == true)
            {
                // The reply lists count entries, each made of three strings: uid, score and the
                // packed info text.
                int count = data.GetInt(p++);
                CrossRankInfo info = null;
                string strFormate = string.Empty;
                List<object> rankInfos = new List<object>();
                for (int i = 0; i < count; ++i)
                {
                    info = new CrossRankInfo();
                    // The rank comes from the echoed start and counts up one per entry; it does
                    // not come from totalItem.
                    info.player_index = start++; ;
                    info.player_uniqueId = data.GetString(p++);      //uid
                    info.player_score = data.GetString(p++);         //score
                    strFormate = data.GetString(p++);                //info 
                    // Entries with empty info are not displayed, but totalItem still advances
                    // below, so the next page starts after them.
                    if (!string.IsNullOrEmpty(strFormate))
                    {
                        info.info = strFormate;
                        rankInfos.Add(info);
                    }
                    ++totalItem;
                }

                //排序
                rankInfos.Sort();
                for (int i = 0; i < rankInfos.Count; ++i)
                {
                    if (m_onReciveRankInfo != null)
                    {
                        m_onReciveRankInfo.Invoke(rankInfos[i], rankInfos.Count - 1 == i);
                    }
                }
            }
        }

        /// <summary>
        /// Slot 5 callback. The first argument must be a VarList holding at least 7 values. From
        /// position 3 it holds start, end and a result type. Only result type 1 carries rank rows,
        /// and those begin right after these three values.
        /// </summary>
        protected void OnRankReceive(params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                VarList data = args[0] as VarList;
                if (data != null && data.GetCount() >= 7)
                {
                    int pos = 3;
                    int start = data.GetInt(pos++);
                    int end = data.GetInt(pos++);
                    int resultType = data.GetInt(pos++);
                    if (1 == resultType)  //rest_result
                    {
                        OnResolveRankData(data, start, end, pos);
                    }
                }
            }
        }

        /// <summary>
        /// Guarded and keyed like GameRankData.QueryData; only the request start differs, e.g.
        /// totalItem 11 asks from 10.
        /// </summary>
        protected override void QueryData()
        {
            if (pages.ContainsKey(totalItem) == false)
            {
                if (RankManager.GetGlobalRank(RECORDNAME, totalItem - 1, PAGE_COUNT))
                {
                    pages[totalItem] = true;
                }
            }
        }
    }

    /// <summary>
    /// These values match the radio button indexes that are compared against SelectedIndex.
    /// </summary>
    private enum RankType
    {
        GLOBALRANK = 0,       //全服排名
        LOCALRANK = 1,        //本服排名
    }

    /// <summary>
    /// View name passed to the base class and to HelpPanel.
    /// </summary>
    private const string NAME = "OneOnOneCrossServerFightRankPanel";
    private UIGrid mgrid;
    private UIButton mclose;
    private RoomRankData mRoomServerRank;
    private GameRankData mGameServerRank;
    private RankData mRankData;
    /// <summary>
    /// Uids that SetLevelInfo shows with the top level and its sprite instead of a score-based
    /// level. setKing fills the list and OnHide clears it.
    /// </summary>
    private List<string> KingList = new List<string>();
    private CrossServerFightDataManager crossServerFightDataManager = new CrossServerFightDataManager();
    private RadioButtonGroup mRadioButtonGroup;
    private UILabel labRanking;
    private UILabel labTime;
    private GameObject helpBtn;

    /// <summary>
    /// Shown as a popup that hides the main view, over a dark background.
    /// </summary>
    public OneOnOneCrossServerFightRankPanel()
        : base(NAME)
    {
        isPop = true;
        isHideMainView = true;
        isShowBlackBg = true;
    }

    /// <summary>
    /// Builds both ranking sources and hooks tab changes to OnChangeButtonGroup. It then starts the
    /// grid in custom mode, with OnGridChange binding rows and OnSubItemClick handling clicks
    /// inside a row.
    /// </summary>
    public override void OnStart()
    {
        mclose = GetChild<UIButton>("UIFrame/CloseButton");
        labRanking = GetChild<UILabel>("Controll/labRanking");
        labTime = GetChild<UILabel>("Controll/labTime");
        helpBtn = GetChild("Controll/helpBtn");

        mRoomServerRank = new RoomRankData(OnReciveDataInfo);
        mGameServerRank = new GameRankData(OnReciveDataInfo);
        mRadioButtonGroup = GetChild<RadioButtonGroup>("Controll/RadioButton");

        mRadioButtonGroup.GroupChangeEvent = OnChangeButtonGroup;
        mRadioButtonGroup.Init();

        mgrid = GetChild<UIGrid>("Controll/scrollView/grid");
        mgrid.enabled = true;
        mgrid.BindCustomCallBack(OnGridChange);
        mgrid.fnonClickSubItem = OnSubItemClick;
        mgrid.StartCustom();
    }

    /// <summary>
    /// Opens the role view of the clicked row's player, looked up by name and job.
    /// </summary>
    private void OnSubItemClick(UIGridItem oItem, GameObject OSubItem)
    {
        if (oItem.oData != null)
        {
            RankInfo info = oItem.oData as RankInfo;
            ThirdRoleViewPanel.LookOthers(info.player_name, info.player_job);
        }
    }

    //选择排行类型
    void OnChangeButtonGroup(GameObject button)
    {
        // Switching tabs points mRankData at the matching source, empties the grid and asks for
        // the player's own rank in that ranking. Init below then restarts paging from position 1.
        switch (mRadioButtonGroup.SelectedIndex)
        {
            case (int)RankType.GLOBALRANK:
                {
                    mRankData = mRoomServerRank;
                    mgrid.ClearCustomGrid();
                    if (ObjectManager.mRole != null)
                    {
                        // Own rank in the global ranking is looked up by uid. The params overload
                        // of OnReciveMySelfRanking accepts replies only for this record name.
                        RankManager.GetGlobalRank(mRoomServerRank.RECORDNAME, ObjectManager.mRole.mstrUid);
                    }
                }
                break;
            case (int)RankType.LOCALRANK:
                {
                    mRankData = mGameServerRank;
                    mgrid.ClearCustomGrid();
                    if (ObjectManager.mRole != null)
                    {
                        // Own rank in the per-server ranking is a one-row query on slot 22,
                        // filtered by the player_name column set to the player's name. The reply
                        // goes to the VarList overload.
                        RankManager.QueryRankProp(22, mGameServerRank.RECORDNAME, 1, 1, OnReciveMySelfRanking, 1, "player_name", WideString.ToWideString(ObjectManager.mRole.Name));
                    }
                }
                break;
            default:
                break;
        }

        mRankData.Init();
    }

    /// <summary>
    /// Requests the PVPLevel XML config, which arrives in OnConfigLoaded.
    /// </summary>
    public override void OnCreate(object arge)
    {
        SetConfig(ResourceDefine.XMLPath + "PVPLevel");
    }

    public override void OnConfigLoaded(VarStore store)
    {
        // The asset is taken from slot 1 of the store before the store is collected; its bytes
        // then fill the level table.
        TextAsset configAsset = store[1] as TextAsset;
        store.Collect();
        if (configAsset != null)
        {
            crossServerFightDataManager.InitPVPLevelInfos(configAsset.bytes);
        }
    }

    /// <summary>
    /// Binds one grid row. The row's mScripts must hold its widgets in the fixed order read below,
    /// and rows without RankInfo data are skipped. Binding ends by passing the row index to the
    /// active source's CheckRequest, which loads further pages as rows are bound.
    /// </summary>
    void OnGridChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        RankInfo info = item.oData as RankInfo;
        if (info == null)
        {
            return;
        }
        int pos = 0;
        UISprite iconSprite = item.mScripts[pos++] as UISprite;
        UILabel playNameLabel = item.mScripts[pos++] as UILabel;
        UINumLabel rankingLabel = item.mScripts[pos++] as UINumLabel;
        UISprite levelSprite = item.mScripts[pos++] as UISprite;
        UILabel levelLabel = item.mScripts[pos++] as UILabel;
        UILabel scoreLabel = item.mScripts[pos++] as UILabel;
        UIButton guildBtn = item.mScripts[pos++] as UIButton;
        UILabel serverLabel = item.mScripts[pos++] as UILabel;
        UISprite jobSprite = item.mScripts[pos++] as UISprite;
        UILabel levelTextLabel = item.mScripts[pos++] as UILabel;

        if (iconSprite != null)
        {
            // Ranks 1 to 3 show the flag sprite "paiming1" to "paiming3" and hide the numeric
            // label; higher ranks do the reverse.
            if (info.player_index <= 3)
            {
                //前三显示旗子
                iconSprite.enabled = true;
                iconSprite.spriteName = "paiming" + info.player_index;
            }
            else
            {
                iconSprite.enabled = false;
            }
        }

        ModelInfo oModelInfo = RoleConfigManager.GetModelInfo(info.player_job, info.player_sex);
        if (jobSprite != null && oModelInfo != null)
        {
            jobSprite.spriteName = "touxiang_job" + oModelInfo.strIcon;
        }

        if (playNameLabel != null)
        {
            playNameLabel.text = info.player_name;
        }

        if (rankingLabel != null)
        {
            if (info.player_index > 3)
            {
                rankingLabel.enabled = true;
                rankingLabel.WriteConstomNumText((info.player_index).ToString(), "<", string.Empty);
            }
            else
            {
                rankingLabel.enabled = false;
            }
        }

        // These labels, and the widgets in the tab branch below, are used without null checks, so
        // the row must provide them.
        levelTextLabel.text = TextManager.GetString("UIBattlefield044", info.player_level);
        scoreLabel.text = TextManager.GetString("UIBattlefield043", info.player_score);

        // Global rows show the server name looked up from server_id; per-server rows show the
        // guild button instead.
        if (mRadioButtonGroup.SelectedIndex == (int)RankType.GLOBALRANK)
        {
            guildBtn.gameObject.SetActive(false);
            serverLabel.gameObject.SetActive(true);
            serverLabel.text = ServerStateManager.GetServerNameByID(info.server_id);
        }
        else if (mRadioButtonGroup.SelectedIndex == (int)RankType.LOCALRANK)
        {
            guildBtn.gameObject.SetActive(true);
            serverLabel.gameObject.SetActive(false);
        }
        //level
        SetLevelInfo(levelSprite, levelLabel, UtilTools.IntParse(info.player_score), info.player_uniqueId);

        //翻页
        mRankData.CheckRequest(item.GetIndex());
    }

    /// <summary>
    /// Sets the level text and sprite from the score. A uid in KingList gets level text 16 and
    /// sprite "6ji", then returns early. Otherwise the text uses the level index, and the sprite
    /// uses that index divided by 3, rounded up. Index 7 gives 7/3 = 2, plus 1 for the remainder,
    /// so "3ji"; index 6 gives "2ji".
    /// </summary>
    void SetLevelInfo(UISprite sprLevel, UILabel lbl, int nScore, string strUid)
    {
        sprLevel.color = Color.white;
        int nLevelIndex = OneOnOneFightPanelManager.GetLevelIndex(nScore);
        if (KingList == null || KingList.Count == 0)
        {
            lbl.text = TextManager.GetString("oneononesvslevel" + nLevelIndex);
        }
        else
        {
            for (int i = 0; i < KingList.Count; i++)
            {
                if (KingList[i].Equals(strUid))
                {
                    lbl.text = TextManager.GetString("oneononesvslevel16");
                    sprLevel.spriteName = "6ji";
                    return;
                }
            }

            lbl.text = TextManager.GetString("oneononesvslevel" + nLevelIndex);
        }

        //显示图案
        int nMod = nLevelIndex % 3;
        int nLevelSpriteIndex = nLevelIndex / 3;
        if (nMod != 0)
        {
            ++nLevelSpriteIndex;
        }
        sprLevel.spriteName = nLevelSpriteIndex + "ji";
    }

    /// <summary>
    /// Rebuilds the sources destroyed by the last OnHide and registers the own-rank (slot 4) and
    /// refresh-time (custom 210) callbacks that OnHide removes. It then selects the global tab and
    /// asks the server for the global rank list.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();

        if (mRoomServerRank == null)
        {
            mRoomServerRank = new RoomRankData(OnReciveDataInfo);
        }
        if (mGameServerRank == null)
        {
            mGameServerRank = new GameRankData(OnReciveDataInfo);
        }

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_WAR_MEMBER, 7);
        RankManager.SetGlobalRankCallBack(4, OnReciveMySelfRanking);

        CustomSystem.RegistCustomCallback(210, OnReciveRefreshTime);

        mgrid.ClearCustomGrid();

        //请求排行
        mRadioButtonGroup.SelectedIndex = (int)RankType.GLOBALRANK;
        
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GLOBAL_RANK_LIST, 2, mRoomServerRank.RECORDNAME);
    }

    //刷新下次刷新时间
    private void OnReciveRefreshTime(VarList args)
    {
        // From position 2 the values are a mode and then, for the next-clear-time mode, a 64-bit
        // end time in seconds. The remaining time is that value minus the current total seconds,
        // split into days, hours, minutes and seconds. Each part is printed with at least two
        // digits, e.g. 5 as "05".
        int pos = 2;
        GlobalRankData.S2C_Award_Mode mode = (GlobalRankData.S2C_Award_Mode)args.GetInt(pos++);
        if (mode == GlobalRankData.S2C_Award_Mode.SC_GLOBAL_RANK_NEXT_CLEAR_TIME)
        {
            long endTime = args.GetInt64(pos++);
            int day = 0, hour = 0, min = 0, second = 0;
            long left = endTime - GameDefine.GetTotleSeconds();

            GameDefine.ConvertSecondToDate(left, ref day, ref hour, ref min, ref second);
            labTime.text = TextManager.GetString("UIBattlefield040", day.ToString("00"), hour.ToString("00"), min.ToString("00"), second.ToString("00"));
        }
    }

    //设置king的名单
    public void setKing(VarList args)
    {
        // Reads a count at position 3 followed by that many uid strings, replacing the previous
        // list.
        if (KingList == null)
        {
            return;
        }
        int pos = 3;
        int size = args.GetInt(pos++);
        KingList.Clear();
        for (int i = 0; i < size; i++)
        {
            KingList.Add(args.GetString(pos++));
        }
    }

    //刷新自己的排名
    void OnReciveMySelfRanking(VarList args, int row, int col, int index, int startIndex)
    {
        // row above 0 means the player was found, and the rank is read one value after index;
        // otherwise the not-ranked text is shown.
        if (row > 0)
        {
            ++index;
            int rank = args.GetInt(index);
            labRanking.text = TextManager.GetString("UIBattlefield042", rank);
        }
        else
        {
            //未上榜
            labRanking.text = TextManager.GetString("UI20153");
        }
    }

    //刷新自己的排名
    void OnReciveMySelfRanking(params object[] args)
    {
        // Global own-rank reply. Position 2 holds the record name, and only the global record is
        // handled. The value after it is skipped, and a result type of 1 is followed by the rank.
        VarList datas = args[0] as VarList;
        if (datas != null)
        {
            int pos = 2;
            string strRecordname = datas.GetString(pos++);
            if (mRoomServerRank.RECORDNAME == strRecordname)
            {
                ++pos;
                int resultType = datas.GetInt(pos++);
                if (1 == resultType)
                {
                    int rank = datas.GetInt(pos++);
                    labRanking.text = TextManager.GetString("UIBattlefield042", rank);
                }
                else
                {
                    //未上榜
                    labRanking.text = TextManager.GetString("UI20153");
                }
            }
        }
    }

    /// <summary>
    /// Grid receiver for both sources; the view refreshes only when update marks the last item of a
    /// batch.
    /// </summary>
    void OnReciveDataInfo(object item, bool update)
    {
        mgrid.AddCustomData(item);
        if (update)
        {
            mgrid.UpdateCustomView();
        }
    }

    /// <summary>
    /// Undoes OnShow. It clears the kings and rows, destroys both sources so their rank callbacks
    /// are released, and removes the slot 4 and custom 210 callbacks.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();

        if (KingList != null)
        {
            KingList.Clear();
        }
        mgrid.ClearCustomGrid();
        if (mRoomServerRank != null)
        {
            // Both sources are destroyed on hide and created again on the next show.
            mRoomServerRank.Destroy();
            mRoomServerRank = null;
        }
        if (mGameServerRank != null)
        {
            mGameServerRank.Destroy();
            mGameServerRank = null;
        }
        RankManager.RemoveGlobalRankCallBack(4, OnReciveMySelfRanking);
        CustomSystem.UnRegistCustomCallback(210, OnReciveRefreshTime);
    }

    /// <summary>
    /// The close button hides the panel. The help button opens HelpPanel keyed by this view's name,
    /// unless a HelpPanel is already open.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (mclose.gameObject == sender)
        {
            Hiding();
        }
        else if (helpBtn == sender && !GUIManager.HasView<HelpPanel>())
        {
            GUIManager.ShowView<HelpPanel>(NAME);
        }
    }

    /// <summary>
    /// Also clears the level table built from the PVPLevel config.
    /// </summary>
    public override void OnDestroy()
    {
        mgrid = null;
        mclose = null;
        base.OnDestroy();
        if (crossServerFightDataManager != null)
        {
            crossServerFightDataManager.Clear();
        }
    }
}
