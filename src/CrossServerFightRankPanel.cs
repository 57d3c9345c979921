/*
 * Shows two paged leaderboards in one grid: a cross-server ranking fetched through RankManager's
 * global-rank calls and a local game-server ranking fetched through QueryRankProp. The radio
 * buttons point mRankData at one of the two sources, clear the grid, ask for the player's own rank
 * and call Init, which requests the first page. Each reply becomes RankInfo or CrossRankInfo
 * items, sorted by rank, which OnReciveDataInfo adds to the grid. OnGridChange fills each row and
 * calls CheckRequest so the next page is fetched as the list nears its end. OnShow rebuilds the
 * sources and callbacks that OnHide destroys, and OnConfigLoaded loads the level table used to
 * pick a tier icon from a score.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 天梯排名界面
/// </summary>
public class CrossServerFightRankPanel : IView
{
    /// <summary>
    /// Passed to the base view and also handed to HelpPanel as its parameter.
    /// </summary>
    private const string NAME = "CrossServerFightRankPanel";

    private UIGrid mgrid;
    private UIButton mclose;
    private RoomRankData mRoomServerRank;//房间服务器排名数据
    private GameRankData mGameServerRank;//游戏服务器排名数据
    /// <summary>
    /// Source currently shown; OnReciveDataInfo uses it to drop items that belong to the other tab.
    /// </summary>
    private RankData mRankData;
    /// <summary>
    /// Holds the PVPLevel table parsed in OnConfigLoaded, used in OnGridChange to map a score to a
    /// tier icon.
    /// </summary>
    private CrossServerFightDataManager crossServerFightDataManager = new CrossServerFightDataManager();

    private RadioButtonGroup mRadioButtonGroup;

    public CrossServerFightRankPanel() : base(NAME)
    {
        isPop = true;
        isHideMainView = true;
        isShowBlackBg = true;
    }

    enum RankType
    {
        GLOBALRANK,     //房间服务器排名
        LOCALRANK       //本服游戏服务器排名
    }


    /// <summary>
    /// CompareTo orders by player_index ascending, so list.Sort puts each page in rank order before
    /// it reaches the grid.
    /// </summary>
    class RankInfo : IComparable
    {
        public RankInfo() { }

        public int CompareTo(object other)
        {
            if (player_index > (other as RankInfo).player_index) return 1;
            if (player_index < (other as RankInfo).player_index) return -1;
            return 0;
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
    /// The new getters hide the setters on a CrossRankInfo reference, so these fields are filled
    /// only through info; reading through a RankInfo reference reaches the same stored values.
    /// </summary>
    class CrossRankInfo : RankInfo
    {
        public CrossRankInfo() { }

        public new string guild_name
        {
            get { return base.guild_name; }
        }
        public new int player_level
        {
            get { return base.player_level; }
        }

        public new string server_id
        {
            get { return base.server_id; }
        }

        public new string player_name
        {
            get { return base.player_name; }
        }

        public new int player_sex
        {
            get { return base.player_sex; }
        }

        public new int player_job
        {
            get { return base.player_job; }
        }

        /// <summary>
        /// Fields are split on '|' in the order name, level, server, guild, sex, job; missing
        /// trailing fields keep their defaults, e.g. "Name|30|1001" sets name, level 30 and server
        /// "1001" and leaves guild null and sex and job 0.
        /// </summary>
        public string info
        {
            set
            {
                string[] strs = value.Split('|');
                if (strs.Length >= 1) base.player_name = strs[0];
                if (strs.Length >= 2) base.player_level = UtilTools.IntParse(strs[1]);
                if (strs.Length >= 3) base.server_id = strs[2];
                if (strs.Length >= 4) base.guild_name = strs[3];
                if (strs.Length >= 5) base.player_sex = UtilTools.IntParse(strs[4]);
                if (strs.Length >= 6) base.player_job = UtilTools.IntParse(strs[5]);
            }
        }

        /// <summary>
        /// Only the text before the first '|' is kept, so "1500|7" stores "1500".
        /// </summary>
        public new string player_score
        {
            get { return base.player_score; }
            set
            {
                string[] strs = value.Split('|');
                if (strs.Length >= 1) base.player_score = strs[0];
            }
        }
    }

    /// <summary>
    /// pages maps the 1-based starting rank of each requested page to true once the request is
    /// sent; totalItem is the next rank to request and grows as rows arrive.
    /// </summary>
    class RankData
    {
        public delegate void OnReciveRankInfo(object item, bool update);
        protected OnReciveRankInfo m_onReciveRankInfo;
        protected int PAGE_COUNT;
        protected int totalItem;
        protected Dictionary<int, bool> pages;

        public RankData(string recordname, OnReciveRankInfo recivefunc, int pageCount = 10)
        {
            PAGE_COUNT = pageCount;
            RECORDNAME = recordname;
            m_onReciveRankInfo = recivefunc;

            pages = new Dictionary<int, bool>();
        }

        public string RECORDNAME { get; protected set; }

        public virtual void Init()
        {
            pages.Clear();
        }

        /// <summary>
        /// Requests more when fewer than surplus items lie past index, e.g. with totalItem 11 index
        /// 8 gives 3 and waits, index 9 gives 2 and queries; until the reply arrives totalItem is
        /// unchanged, so the pages check stops a repeat query for the same start.
        /// </summary>
        public void CheckRequest(int index, int surplus = 3)
        {
            if (totalItem - index < surplus) QueryData();
        }

        protected virtual void QueryData()
        {

        }


        /// <summary>
        /// pages becomes null, so an instance cannot be reused after this; OnShow creates new ones.
        /// </summary>
        public virtual void Destroy()
        {
            m_onReciveRankInfo = null;
            totalItem = 0;
            pages.Clear();
            pages = null;
        }
    }

    class GameRankData : RankData
    {
        public GameRankData(OnReciveRankInfo recivefunc) : base("player_pvp_exp_list", recivefunc, 10) { }

        /// <summary>
        /// totalItem is reset to 1 and CheckRequest(1) gives 0 &lt; 3, so the first page starting
        /// at rank 1 is always requested.
        /// </summary>
        public override void Init()
        {
            base.Init();
            totalItem = 1;
            CheckRequest(totalItem);
        }

        /// <summary>
        /// Drops the RankManager callback held under 21 for this record so replies stop reaching a
        /// destroyed instance.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            RankManager.RemoveAtCallBack(21, RECORDNAME);
        }

        /// <summary>
        /// The start is marked only when QueryRankProp returns true, so a failed send is retried on
        /// a later CheckRequest.
        /// </summary>
        protected override void QueryData()
        {
            if (!pages.ContainsKey(totalItem))
            {
                if (RankManager.QueryRankProp(21, RECORDNAME, totalItem, PAGE_COUNT, OnRankReceive))
                {
                    pages[totalItem] = true;
                }
            }
        }

        /// <summary>
        /// Replies whose startIndex is not marked in pages are ignored. Row r starts at index + col
        /// * r; its first two cells are skipped, then ID, name, score, sex, level, job and nation
        /// are read in order. The rank is taken from totalItem, not from the row, so rows are
        /// numbered in the order they arrive.
        /// </summary>
        private void OnRankReceive(SysUtils.VarList args, int row, int col, int index, int startIndex)
        {
            if (pages.ContainsKey(startIndex) && pages[startIndex])
            {
                int p = 0;
                RankInfo item = null;
                List<object> list = new List<object>();
                for (int r = 0; r < row; r++)
                {
                    item = new RankInfo();
                    p = index + col * r;
                    p++;	//指向排名
                    p++;	//玩家ID

                    item.player_index = totalItem;
                    item.player_uniqueId = args.GetString(p++);   //玩家ID
                    item.player_name = args.GetWideStr(p++); //玩家昵称
                    item.player_score = args.GetInt(p++).ToString();  //玩家积分
                    item.player_sex = args.GetInt(p++);
                    item.player_level = args.GetInt(p++);
                    item.player_job = args.GetInt(p++);
                    item.player_nation = args.GetInt(p++);
                    list.Add(item);
                    totalItem++;
                }
                // Only the last item carries update true, so the grid redraws once per page.
                list.Sort();
                for (int i = 0; i < list.Count;i++ )
                {
                    if (m_onReciveRankInfo != null)
                        m_onReciveRankInfo(list[i], (list.Count - 1 == i));
                }
            }
        }
    }

    class RoomRankData : RankData
    {
        /// <summary>
        /// The reply handler is registered under 5 at construction, before Init sends a request;
        /// Destroy removes it.
        /// </summary>
        public RoomRankData(OnReciveRankInfo recivefunc) : base("global_player_pvp_rank", recivefunc, 10)
        {
            RankManager.SetGlobalRankCallBack(5, OnRankReceive);
        }

        public override void Init()
        {
            base.Init();
            totalItem = 1;
            CheckRequest(totalItem);
        }

        public override void Destroy()
        {
            base.Destroy();
            RankManager.RemoveGlobalRankCallBack(5, OnRankReceive);
        }

        /// <summary>
        /// The request passes totalItem - 1 as the offset while pages is keyed by totalItem; a
        /// reply is accepted only when its start field matches a key.
        /// </summary>
        protected override void QueryData()
        {
            if (!pages.ContainsKey(totalItem))
            {
                if (RankManager.GetGlobalRank(RECORDNAME, totalItem - 1, PAGE_COUNT)) 
                {
                    pages[totalItem] = true;
                }
            }
        }

        /// <summary>
        /// Needs at least 7 cells; start, end and result are read from cell 3 on, and rows are
        /// parsed only when result is 1, beginning at cell 6.
        /// </summary>
        protected void OnRankReceive(params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                SysUtils.VarList data = args[0] as SysUtils.VarList;
                if (data != null && data.GetCount() >= 7)
                {
                    int p = 3;
                    int start = data.GetInt(p++);
                    int end = data.GetInt(p++);
                    int result = data.GetInt(p++);
                    if (result == 1)
                        OnResolveRankData(data, start, end, p++);
                }
            }
        }

        /// <summary>
        /// The row count comes first, then three strings per row: ID, score and info. Rows with
        /// empty info are not shown but still advance totalItem, so the next request offset stays
        /// in step with the server list.
        /// </summary>
        private void OnResolveRankData(SysUtils.VarList data, int start, int end, int p)
        {
            if (pages.ContainsKey(start) && pages[start])
            {
                int row = data.GetInt(p++);
                CrossRankInfo item = null;
                List<object> list = new List<object>();
                string info = string.Empty; 
                for (int i = 0; i < row; i++)
                {
                    item = new CrossRankInfo();
                    // Ranks are numbered from the reply's start value, one per row.
                    item.player_index = start++;
                    item.player_uniqueId = data.GetString(p++);
                    item.player_score = data.GetString(p++);
                    info = data.GetString(p++);
                    if (!string.IsNullOrEmpty(info))
                    {
                        item.info = info;
                        list.Add(item);
                    }
                    totalItem++;
                }
                list.Sort();
                for (int i = 0; i < list.Count; i++)
                {
                    if (m_onReciveRankInfo != null)
                        m_onReciveRankInfo(list[i], (list.Count - 1 == i));
                }
            }
        }
    }

    /// <summary>
    /// The grid runs in custom mode: OnGridChange fills each visible row and OnSubItemClick handles
    /// clicks inside a row.
    /// </summary>
    public override void OnStart()
    {
        mclose = this.GetChild<UIButton>("UIFrame/CloseButton");
        labRanking = this.GetChild<UILabel>("Controll/labRanking");
        labTime = this.GetChild<UILabel>("Controll/labTime"); 
        helpBtn = this.GetChild("Controll/helpBtn");
        mRoomServerRank = new RoomRankData(OnReciveDataInfo);
        mGameServerRank = new GameRankData(OnReciveDataInfo);
        mRadioButtonGroup = this.GetChild<RadioButtonGroup>("Controll/RadioButton");
        mRadioButtonGroup.GroupChangeEvent = OnChangeButtonGroup;
        mRadioButtonGroup.Init();
        mgrid = this.GetChild<UIGrid>("Controll/scrollView/grid");
        mgrid.enabled = true;

        mgrid.BindCustomCallBack(OnGridChange);
        mgrid.fnonClickSubItem = OnSubItemClick;
        mgrid.StartCustom();
    }

    /// <summary>
    /// Casting to the base RankInfo covers rows from both sources; the viewer gets the row's name
    /// and job.
    /// </summary>
    private void OnSubItemClick(UIGridItem oItem, GameObject OSubItem)
    {
        if (oItem.oData != null)
        {
            var rankInfo = oItem.oData as RankInfo;
            ThirdRoleViewPanel.LookOthers(rankInfo.player_name, rankInfo.player_job);
        }
    }
    /// <summary>
    /// Index 0 selects the cross-server source and asks for the player's rank by uid, answered
    /// through callback 4 to the params overload; index 1 selects the local source and queries one
    /// row filtered by the player's name, answered by the VarList overload. Init then requests the
    /// first page of the chosen source.
    /// </summary>
    private void OnChangeButtonGroup(GameObject button)
    {
        switch (mRadioButtonGroup.SelectedIndex)
        {
            case 0:
                mRankData = mRoomServerRank;
                mgrid.ClearCustomGrid();
                CRoleObject role = ObjectManager.mRole;
                if (role != null)
                {
                    //SerialID Msg接收排名数据需要
                    RankManager.GetGlobalRank(mRoomServerRank.RECORDNAME, role.mstrUid);
                }
                break;
            case 1:
                mRankData = mGameServerRank;
                mgrid.ClearCustomGrid();
                if (ObjectManager.mRole != null)
                {
                    //SerialID Msg接收个人排名
                    RankManager.QueryRankProp(22, mGameServerRank.RECORDNAME, 1, 1, OnReciveMySelfRanking, 1, new object[] { "player_name", WideString.ToWideString(ObjectManager.mRole.Name) });
                }
                break;
        }
        mRankData.Init();
    }
    /// <summary>
    /// Reply to the name-filtered query: the cell after index holds the rank; with no row the
    /// UI20153 text is shown.
    /// </summary>
    private void OnReciveMySelfRanking(SysUtils.VarList args, int row, int col, int index, int startIndex)
    {
        if (row > 0)
        {
            index++;
            int indexNumber = args.GetInt(index);
            labRanking.text = TextManager.GetString("UIBattlefield042", indexNumber);
        }
        else
        {
            labRanking.text = TextManager.GetString("UI20153");
        }
    }

    /// <summary>
    /// Reply to the global rank request: cell 2 holds the record name and only the cross-server
    /// record is handled; one cell is skipped, then result 1 means the next cell is the player's
    /// rank.
    /// </summary>
    private void OnReciveMySelfRanking(params object[] args)
    {
        SysUtils.VarList data = args[0] as SysUtils.VarList;
        if (data != null)
        {
            int p = 2;
            string recordName = data.GetString(p++);
            if (mRoomServerRank.RECORDNAME == recordName)
            {
                p++;
                int result = data.GetInt(p++);
                if (result == 1)
                {
                    int indexNumber = data.GetInt(p++);
                    labRanking.text = TextManager.GetString("UIBattlefield042", indexNumber);
                }
                else
                {
                    labRanking.text = TextManager.GetString("UI20153");
                }
            }
        }
    }

    /// <summary>
    /// A CrossRankInfo is accepted only while the cross-server source is selected and a plain
    /// RankInfo only while the local one is, so a late page from the other tab is dropped; update
    /// true triggers the redraw.
    /// </summary>
    private void OnReciveDataInfo(object item, bool update)
    {
        if ((item is CrossRankInfo) != (mRankData == mRoomServerRank)) return;
        mgrid.AddCustomData(item);
        if (update)
        {
            mgrid.UpdateCustomView();
        }
    }

    public override void OnCreate(object arge)
    {
        SetConfig(UtilTools.StringBuilder(ResourceDefine.XMLPath, "PVPLevel"));
    }

    /// <summary>
    /// store[1] is read as the PVPLevel text asset, and the store is collected before the bytes are
    /// parsed.
    /// </summary>
    public override void OnConfigLoaded(VarStore store)
    {
        TextAsset dateText = store[1] as TextAsset;
        store.Collect();
        //解析PVPLevel表的内容
        if (dateText != null)
        {
            crossServerFightDataManager.InitPVPLevelInfos(dateText.bytes);
        }
    }

    /// <summary>
    /// mScripts is read by position in a fixed order of nine slots; a slot of the wrong type
    /// becomes null through the as cast.
    /// </summary>
    private void OnGridChange(UIGridItem item)
    {
        if (item == null) return;

        RankInfo info = item.oData as RankInfo;
        if (info == null) return;

        int i = 0;
        UISprite sp = item.mScripts[i++] as UISprite;
        UILabel player_name = item.mScripts[i++] as UILabel;
        UINumLabel numLabel = item.mScripts[i++] as UINumLabel;
        UITexture iconTexture = item.mScripts[i++] as UITexture;
        UILabel labLevel = item.mScripts[i++] as UILabel;//等级
        UILabel labScore = item.mScripts[i++] as UILabel;//积分
        UIButton btnZhizao = item.mScripts[i++] as UIButton;
        UILabel labserver = item.mScripts[i++] as UILabel;
        UISprite playerIcon = item.mScripts[i++] as UISprite;

        //前三显示美术数字
        if (sp != null)
        {
            // Ranks 1 to 3 show the sprite paiming plus the rank number; this is the inverse of
            // numLabel below, so each row shows exactly one of the two.
            if (info.player_index > 3) sp.enabled = false;
            else
            {
                sp.enabled = true;
                sp.spriteName = UtilTools.StringBuilder("paiming", info.player_index);
            }
        }

        //显示职业头像
        ModelInfo minfo = RoleConfigManager.GetModelInfo(info.player_job, info.player_sex);
        if (playerIcon != null && minfo != null)
        {
            playerIcon.spriteName = UtilTools.StringBuilder("touxiang_job", minfo.strIcon);
        }
        if (player_name != null)
        {
            player_name.text = info.player_name;
        }
        //前三显示美术数字
        if (numLabel != null)
        {
            if (info.player_index > 3)
            {
                numLabel.enabled = true;
                numLabel.WriteConstomNumText(info.player_index.ToString(), "<", string.Empty);
            }
            else
            {
                numLabel.enabled = false;
            }
        }

        //读取阶位表
        PvPLevelInfo levelinfo = crossServerFightDataManager.GetCurrentInfo(UtilTools.IntParse(info.player_score));
        if (levelinfo != null)
        {
            UtilTools.SetMainTexture(iconTexture, UtilTools.StringBuilder(ResourceDefine.CrossFightTextures, levelinfo.icon));
        }
        labLevel.text = TextManager.GetString("UIBattlefield044", info.player_level);
        labScore.text = TextManager.GetString("UIBattlefield043", info.player_score);
        //查看按钮
        if (mRadioButtonGroup.SelectedIndex == 0)
        {
            btnZhizao.gameObject.SetActive(false);
            labserver.gameObject.SetActive(true);
            labserver.text = ServerStateManager.GetServerNameByID(info.server_id);
        }
        else if(mRadioButtonGroup.SelectedIndex == 1)
        {
            btnZhizao.gameObject.SetActive(true);
            labserver.gameObject.SetActive(false);
        }
        // Every row drawn asks the current source whether to prefetch, which drives paging as the
        // user scrolls.
        mRankData.CheckRequest(item.GetIndex());
    }

    UILabel labRanking;
    UILabel labTime;
    GameObject helpBtn;
    /// <summary>
    /// OnHide sets both sources to null, so they are rebuilt here. Selecting index 0 opens the
    /// cross-server tab, and the custom message with mode 2 asks for the next refresh time,
    /// answered through 210.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        if (mRoomServerRank == null) mRoomServerRank = new RoomRankData(OnReciveDataInfo);
        if (mGameServerRank == null) mGameServerRank = new GameRankData(OnReciveDataInfo);

        //全服玩家排名
        RankManager.SetGlobalRankCallBack(4, OnReciveMySelfRanking);
        CustomSystem.RegistCustomCallback(210, OnReciveRefreshTime);
        mgrid.ClearCustomGrid();
        mRadioButtonGroup.SelectedIndex = 0;
        //客户端主动请求下一次刷新时间
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GLOBAL_RANK_LIST,new object[] { 2,mRoomServerRank.RECORDNAME });
    }
    /// <summary>
    /// The mode is read from cell 2; for the next clear time the current total seconds are
    /// subtracted to get the time left, which is split into days, hours, minutes and seconds, each
    /// padded to two digits, so 5 becomes "05".
    /// </summary>
    private void OnReciveRefreshTime(SysUtils.VarList args)
    {
        int p = 2;
        GlobalRankData.S2C_Award_Mode mode = (GlobalRankData.S2C_Award_Mode)args.GetInt(p++);
        switch (mode)
        {
            case GlobalRankData.S2C_Award_Mode.SC_GLOBAL_RANK_NEXT_CLEAR_TIME:
                Int64 nNextClearTime = args.GetInt64(p++);
                int abDayNum = 0;
                int nCurHour = 0;
                int nCurMin = 0;
                int nCurSecond = 0;
                Int64 nTime = nNextClearTime - GameDefine.GetTotleSeconds();
                GameDefine.ConvertSecondToDate(nTime, ref abDayNum, ref nCurHour, ref nCurMin, ref nCurSecond);
                labTime.text = TextManager.GetString("UIBattlefield040", new object[] { abDayNum.ToString("00"), nCurHour.ToString("00"), nCurMin.ToString("00"), nCurSecond.ToString("00") });
                break;
        }
    }

    /// <summary>
    /// Destroying each source also removes its RankManager callback; callbacks 4 and 210 registered
    /// in OnShow are removed here as well.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        mgrid.ClearCustomGrid();
        if (mRoomServerRank != null)
        {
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
    /// HelpPanel is opened only when it is not already shown.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (mclose.gameObject == sender) Hiding();
        else if (helpBtn == sender && !GUIManager.HasView<HelpPanel>())
            GUIManager.ShowView<HelpPanel>(NAME);
    }

    /// <summary>
    /// Clears the level table loaded in OnConfigLoaded.
    /// </summary>
    public override void OnDestroy()
    {
        mgrid = null;
        mclose = null;
        if (crossServerFightDataManager != null) {
            crossServerFightDataManager.Clear();
        }
        base.OnDestroy();
    }
}
