/*
 * Drives the one-on-one cross-server fight screen. OnStart looks up its widgets once; each OnShow
 * sends queries to the server and registers callbacks whose replies fill the rank grid, the
 * player's own score, the season end countdown and the win/loss figures. The match button moves
 * through three phases (None, SIGNUP, ENTERING) that are set through RefreshBtn, and a named timer
 * counts down on the button label. Two slots hold the chosen pet and god: clicking a slot records
 * it in nCurPetPos and opens the chooser panel, and SelectPet later fills that slot and resets the
 * position. Tier stars are lit from the role's SVSExp score through SetKing and SetLevelInfo, and
 * OnDestroy undoes the registrations and clears the shared selection dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SysUtils;

public class OneOnOneFightPanel : IView
{
    /// <summary>
    /// Minimum gap in seconds between two accepted match-button clicks, passed to
    /// ButtonCoolTimerManager.Click in OnClick.
    /// </summary>
    private const float BTN_CLICK_INTERVAL = 0.5f;

    /// <summary>
    /// Name of the countdown timer started in SetBtn and destroyed in OnDestroy, so only one match
    /// countdown runs under this key.
    /// </summary>
    private const string MATE_TIME_KEY = "1v1Match";

    private GameObject mCloseBtn;
    private UIButton mMatchBtn;
    private UIButton shopBtn;
    private UIButton helpBtn;
    private UIButton passivitySkillBtn;
    private float fMaxScoreAward;
    /// <summary>
    /// Client-side view of the matchmaking state; OnClick picks sign-up, cancel or enter from it,
    /// and pet slots refuse changes outside None.
    /// </summary>
    public enum MatchPhase//客户端单边匹配状态
    {
        None = 0,
        SIGNUP,
        ENTERING
    };
    /// <summary>
    /// Written only by RefreshBtn, including the reset to None when the countdown reaches zero.
    /// </summary>
    public MatchPhase mCurPhase = MatchPhase.None;
    /// <summary>
    /// Slot that the next SelectPet call fills: 1 is the pet slot, 2 the god slot. Set by a slot
    /// click in OnClick and put back to None after each selection or deselection.
    /// </summary>
    private int nCurPetPos = (int)SelectPetPos.None;
    public enum SelectPetPos
    {
        None = 0,
        Pet,
        God
    }
    /// <summary>
    /// Set to true only by SetKing(true); once set, SetLevelInfo returns without lighting any
    /// stars.
    /// </summary>
    private bool bKing = false;
    OneOnOneCrossServerFightRankPanel.GameRankData mGameServerRank = null; 

    UISprite mDoubleTip;
    UINumLabel lblShowScroe;


    UILabel lblShowWin;
    UILabel lblShowFailure;
    UILabel lblShowWinRate;
    UIButton rankBtn;
    UITexture rankTexture;
    UITexture shopTexture;
    UITexture MidTexture;

    UILabel lblMyScore;//显示我的积分
    UILabel lblShowEndTime;//显示结束时间
    
    private UIGrid mgrid = null;
    public UILabel lblTime = null;

    //排名奖励
    UILabel lblRankAwardNumFirst = null;
    UITexture sprRankAwardFirst = null;
    UILabel lblRankAwardNumScend = null;
    UITexture sprRankAwardScend = null;
    /// <summary>
    /// Keys 1 and 2 map to the pet and god slot objects; OnClick compares the clicked sender
    /// against them and SelectPet draws into their child widgets.
    /// </summary>
    private Dictionary<int, GameObject> mPetSpriteList = new Dictionary<int, GameObject>();
    /// <summary>
    /// Keys 1 to 6 map to the tier buttons; OnGetAwardDaily finds the clicked button's key here to
    /// choose the text it shows.
    /// </summary>
    private Dictionary<int, GameObject> levels = new Dictionary<int, GameObject>();
    private GameObject btnLevel1;
    private GameObject btnLevel2;
    private GameObject btnLevel3;
    private GameObject btnLevel4;
    private GameObject btnLevel5;
    private GameObject btnLevel6;

    private UILabel lblAwardCount;
    private Color firstColor = ColorDefine.Golden;

    OneOnOneCrossServerFightRankPanel.GameRankData mGameRank = null;
    OneOnOneCrossServerFightRankPanel.RoomRankData mRoomServerRank = null;

    /// <summary>
    /// Six entries after OnStart: indexes 0 to 4 hold tiers with three stars each, index 5 holds
    /// the top tier with no stars. SetLevelInfo and SetKing index into it.
    /// </summary>
    private List<PlayerLevelInfo> levelList = new List<PlayerLevelInfo>();
    /// <summary>
    /// Widgets of one tier row: its name label, its background sprite and, for starred tiers, three
    /// star sprites in order.
    /// </summary>
    public class PlayerLevelInfo
    {
        public UILabel lblLevelName;
        public UISprite sprLevel;
        public List<UISprite> starList = new List<UISprite>();

        /// <summary>
        /// Star order matters: SetLevelInfo lights stars from index 0 upward.
        /// </summary>
        public PlayerLevelInfo(UISprite sprLevel, UILabel lbl, UISprite spr1, UISprite spr2, UISprite spr3)
        {
            this.lblLevelName = lbl;
            this.sprLevel = sprLevel;
            starList.Add(spr1);
            starList.Add(spr2);
            starList.Add(spr3);
        }

        /// <summary>
        /// Used for the top tier, which has no stars, so starList stays empty.
        /// </summary>
        public PlayerLevelInfo(UISprite spr, UILabel lbl)
        {
            this.lblLevelName = lbl;
            this.sprLevel = spr;
        }
    } 

    AwardDataManager awardDataManager = new AwardDataManager();
    /// <summary>
    /// Sets the base view options before the prefab is loaded: a blurred, popped-up view with a
    /// 1200 by 720 mask that hides the main view while open.
    /// </summary>
    public OneOnOneFightPanel():
        base("OneOnOneFightPanel")
    {
        bBlur = true;
        bEarlyZ = true;
        Vector3 vMask = Vector3.zero;
        vMask.x = 1200;
        vMask.y = 720;
        vMask.z = 0;
        maskSize = vMask;
        isHideMainView = true;
        isPop = true;
    }

    /// <summary>
    /// Static, so it outlives any single panel; keys 1 and 2 hold the unique ids chosen for the pet
    /// and god slots, and an empty string means nothing chosen. Its values go out with the SIGNUP
    /// request.
    /// </summary>
    public static Dictionary<int, String> mSelectedPetId = new Dictionary<int, string>();
    public override void OnStart()
    {
        base.OnStart();
        mMatchBtn = GetChild<UIButton>("MainPanel/Mid/MatchBtn");
        mCloseBtn = GetChild("Bg/CloseButton");

        lblTime = GetChild<UILabel>("MainPanel/Mid/MatchBtn/labTime");

        //排名奖励
        lblRankAwardNumFirst = GetChild<UILabel>("MainPanel/Right/MyAward/item0/lblnum");
        sprRankAwardFirst = GetChild<UITexture>("MainPanel/Right/MyAward/item0/sprite");
        lblRankAwardNumScend = GetChild<UILabel>("MainPanel/Right/MyAward/item1/lblnum");
        sprRankAwardScend = GetChild<UITexture>("MainPanel/Right/MyAward/item1/sprite");
        rankBtn = GetChild<UIButton>("MainPanel/Mid/rankBtn");
        shopBtn = GetChild<UIButton>("MainPanel/Mid/shopBtn");
        helpBtn = GetChild<UIButton>("MainPanel/Left/helpBtn");
        passivitySkillBtn = GetChild<UIButton>("MainPanel/Left/PassiveSkillBtn");
        rankTexture = GetChild<UITexture>("MainPanel/Mid/rankBtn/Texture");
        shopTexture = GetChild<UITexture>("MainPanel/Mid/shopBtn/Texture");
        MidTexture = GetChild<UITexture>("MainPanel/Mid/MidTexture");
        lblAwardCount = GetChild<UILabel>("MainPanel/Mid/lblShowAward");
        lblMyScore = GetChild<UILabel>("MainPanel/Right/lblMyScore");
        lblShowEndTime = GetChild<UILabel>("MainPanel/Mid/lblShowEndTime");

        mgrid = GetChild<UIGrid>("MainPanel/Right/Panel/Grid");
        // OnGridChange is bound as the fill callback for each grid row before the grid is started.
        mgrid.BindCustomCallBack(OnGridChange);
        mgrid.StartCustom();

        //宠物
        GameObject go = new GameObject();
        go = GetChild("MainPanel/Left/PetChoose/PetChoose1");
        mPetSpriteList.Add(1, go);
        go = GetChild("MainPanel/Left/PetChoose/PetChoose2");
        mPetSpriteList.Add(2, go);

        // Dictionary.Add throws on a key that already exists, so these two lines depend on
        // OnDestroy having cleared the static dictionary before another panel starts.
        mSelectedPetId.Add(1, "");
        mSelectedPetId.Add(2, "");
        mDoubleTip = GetChild<UISprite>("MainPanel/Mid/DoubleScoreTips");
        lblShowWin = GetChild<UILabel>("MainPanel/Mid/lblShowWin");
        lblShowFailure = GetChild<UILabel>("MainPanel/Mid/lblShowFailure");
        lblShowWinRate = GetChild<UILabel>("MainPanel/Mid/lblShowWinRate");


        //系统显示界面
        lblShowScroe = GetChild<UINumLabel>("ExploitsPanel/controll/lblShowScore");
        btnLevel1 = GetChild("ExploitsPanel/controll/level1");
        // All six tier buttons share OnGetAwardDaily, which tells them apart by looking the sender
        // up in levels.
        UIEventListener.Get(btnLevel1).onClick = this.OnGetAwardDaily;
        levels.Add(1, btnLevel1);

        btnLevel2 = GetChild("ExploitsPanel/controll/level2");
        UIEventListener.Get(btnLevel2).onClick = this.OnGetAwardDaily;
        levels.Add(2, btnLevel2);

        btnLevel3 = GetChild("ExploitsPanel/controll/level3");
        levels.Add(3, btnLevel3);
        UIEventListener.Get(btnLevel3).onClick = this.OnGetAwardDaily;

        btnLevel4 = GetChild("ExploitsPanel/controll/level4");
        UIEventListener.Get(btnLevel4).onClick = this.OnGetAwardDaily;
        levels.Add(4, btnLevel4);

        btnLevel5 = GetChild("ExploitsPanel/controll/level5");
        UIEventListener.Get(btnLevel5).onClick = this.OnGetAwardDaily;
        levels.Add(5, btnLevel5);

        btnLevel6 = GetChild("ExploitsPanel/controll/level6");
        UIEventListener.Get(btnLevel6).onClick = this.OnGetAwardDaily;
        levels.Add(6, btnLevel6);

        // Both rank data objects report their rows through OnReciveDataInfo, which appends them to
        // the grid.
        mGameRank = new OneOnOneCrossServerFightRankPanel.GameRankData(OnReciveDataInfo);
        mRoomServerRank = new OneOnOneCrossServerFightRankPanel.RoomRankData(OnReciveDataInfo);

        // Tiers 1 to 5 each have three stars under "Star/Star1..3"; tier 6 is read on its own
        // below because it has no stars.
        for (int i = 0; i < 5; i++)
        {
            UILabel lblLv = GetChild<UILabel>("ExploitsPanel/controll/level" + (i + 1) + "/Label");
            UISprite sprLv = GetChild<UISprite>("ExploitsPanel/controll/level" + (i + 1));

            UISprite star1 = GetChild<UISprite>("ExploitsPanel/controll/level" + (i + 1) + "/Star/Star1");
            UISprite star2 = GetChild<UISprite>("ExploitsPanel/controll/level" + (i + 1) + "/Star/Star2");
            UISprite star3 = GetChild<UISprite>("ExploitsPanel/controll/level" + (i + 1) + "/Star/Star3");

            levelList.Add(new PlayerLevelInfo(sprLv, lblLv, star1, star2, star3));

        }

        {
            UISprite sprLv = GetChild<UISprite>("ExploitsPanel/controll/level6");
            UILabel lblLv = GetChild<UILabel>("ExploitsPanel/controll/level6/Label");
            levelList.Add(new PlayerLevelInfo(sprLv, lblLv));
        }
    }

    public override void OnDestroy()
    {
        // The pet chooser is opened from this panel's slots, so it is closed along with it.
        if (GUIManager.HasView<OneOnOnePetChoosePanel>())
        {
            GUIManager.DestroyView<OneOnOnePetChoosePanel>();
        }
        mCloseBtn = null;
        mMatchBtn = null;
        shopBtn = null;
        helpBtn = null;
        passivitySkillBtn = null;
        shopTexture = null;
        rankTexture = null;
        MidTexture = null;
        lblMyScore = null;
        lblShowEndTime = null;
        mPetSpriteList.Clear();
        mPetSpriteList = null;

        levels.Clear();
        levels = null;

        mgrid = null;
        lblTime = null;

        //排名奖励
        lblRankAwardNumFirst = null;
        sprRankAwardFirst = null;
        lblRankAwardNumScend = null;
        sprRankAwardScend = null;

        btnLevel1 = null;
        btnLevel2 = null;
        btnLevel3 = null;
        btnLevel4 = null;
        btnLevel5 = null;
        btnLevel6 = null;

        // Clearing the static selection lets the next OnStart add keys 1 and 2 again without a
        // duplicate-key exception.
        mSelectedPetId.Clear();
        
        // Stops the match countdown so OnMatchingCountDown is not called for a destroyed panel.
        TimerManager.DestroyTimer(MATE_TIME_KEY);
        // Matches the registration made in OnShow.
        CustomSystem.UnRegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_GLOBAL_RANK_LIST, OnReciveRefreshTime);
        if (mGameRank != null)
        {
            mGameRank.Destroy();
        }

        if (mRoomServerRank != null)
        {
            mRoomServerRank.Destroy();
        }

        base.OnDestroy();
    }

    public override void OnShow()
    {
        // Sends an SVS war member request with operator 0 on every show.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_WAR_MEMBER, 0);
        UtilTools.SetMainTexture(rankTexture, ResourceDefine.CrossFightTextures + "oneononeRank");
        UtilTools.SetMainTexture(shopTexture, ResourceDefine.CrossFightTextures + "oneononeShop");
        UtilTools.SetMainTexture(MidTexture, ResourceDefine.CrossFightTextures + "douzhanshengditu");
        // The callback is registered before the next-clear-time query is sent so the reply can be
        // handled.
        CustomSystem.RegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_GLOBAL_RANK_LIST, OnReciveRefreshTime);

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GLOBAL_RANK_LIST, (int)GlobalRankData.C2S_Query_Mode.SC_GLOBAL_RANK_NEXT_CLEAR_TIME, mRoomServerRank.RECORDNAME);

        // The grid is emptied before mGameRank.Init so rows from an earlier show are not kept when
        // new rows arrive through OnReciveDataInfo.
        mgrid.ClearCustomGrid();
        if (ObjectManager.mRole != null)
        {//显示自己排名
            // Asks for the role's row in the rank record by player name; OnReciveMySelfRanking
            // writes the result into lblMyScore.
            RankManager.QueryRankProp(22, mGameRank.RECORDNAME, 1, 1, OnReciveMySelfRanking, 1, "player_name", WideString.ToWideString(ObjectManager.mRole.Name));
        }

        mGameRank.Init();
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_WAR_MEMBER, (int)OneOnOnePublicDefine.CUSTOM_OPERATOR_TYPE.GETALLPETNPC);
        // Fills the win, loss and win-rate labels from the role's properties, then asks for the
        // role's own rank row.
        ShowRoleInfo();
        ShowRank();
    }

    /// <summary>
    /// Handles global rank list replies. The reply type is read from argument 2 and only the
    /// next-clear-time type is used; the rest are ignored.
    /// </summary>
    private void OnReciveRefreshTime(VarList args)
    {
        int argIndex = 2;

        GlobalRankData.S2C_Award_Mode eResType = (GlobalRankData.S2C_Award_Mode)args.GetInt(argIndex++);
        if (eResType == GlobalRankData.S2C_Award_Mode.SC_GLOBAL_RANK_NEXT_CLEAR_TIME)
        {//结束的时间
            long nTime = args.GetInt64(argIndex++);
            int day = 0, iHour = 0, iMin = 0, iSec = 0;
            // Seconds left until the clear, from the server clear time minus the current time,
            // then split into days, hours, minutes and seconds. For example 93784 seconds gives 01
            // days, 02:03:04.
            long serverTime = nTime - GameDefine.GetTotleSeconds();
            GameDefine.ConvertSecondToDate(serverTime, ref day, ref iHour, ref iMin, ref iSec);
            lblShowEndTime.text = TextManager.GetString("UIBattlefield040", day.ToString("00"), iHour.ToString("00"), iMin.ToString("00"), iSec.ToString("00"));
        }
    }

    /// <summary>
    /// Fills one rank row. The row's mScripts are read by position: index label, index sprite, name
    /// label, value label.
    /// </summary>
    private void OnGridChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        OneOnOneCrossServerFightRankPanel.RankInfo data = item.oData as OneOnOneCrossServerFightRankPanel.RankInfo;
        if (data == null)
        {
            return;
        }

        int i = 0;
        UILabel lblIndex = item.mScripts[i++] as UILabel;
        UISprite sprIndex = item.mScripts[i++] as UISprite;
        UILabel lblName = item.mScripts[i++] as UILabel;
        UILabel lblValue = item.mScripts[i++] as UILabel;

        if (sprIndex != null)
        {
            // Places 1 to 3 show the "paiming" sprite for that place (for example "paiming2") and
            // are drawn in the golden first color; lower places hide the sprite and use white.
            if (data.player_index > 3)
            {
                sprIndex.enabled = false;
                lblIndex.color = Color.white;
                lblName.color = Color.white;
                lblValue.color = Color.white;
            }
            else
            {
                sprIndex.enabled = true;
                sprIndex.spriteName = "paiming" + data.player_index;
                lblIndex.color = firstColor;
                lblName.color = firstColor;
                lblValue.color = firstColor;
            }
        }

        if (lblName != null)
        {
            lblName.text = data.player_name;
        }

        if (lblIndex != null)
        {
            // Places above 3 show their number as text; the top three hide the number because the
            // sprite already shows it.
            if (data.player_index > 3)
            {
                lblIndex.enabled = true;
                lblIndex.text = data.player_index.ToString();
            }
            else
            {
                lblIndex.enabled = false;
            }
        }

        lblValue.text = data.player_score;
    }

    /// <summary>
    /// Called by both rank data objects for each received row; the grid view is only rebuilt when
    /// update is true, so several rows can be added before one redraw.
    /// </summary>
    private void OnReciveDataInfo(object item, bool update)
    {
        mgrid.AddCustomData(item);
        if (update)
        {
            mgrid.UpdateCustomView();
        }
    }

    /// <summary>
    /// Reply to the own-rank query. row above 0 means the role was found, and the score is read one
    /// column after the given index; with no row a fixed text is shown.
    /// </summary>
    private void OnReciveMySelfRanking(VarList args, int row, int col, int index, int startIndex)
    {
        if (lblMyScore == null)
        {
            return;
        }

        string szRank = string.Empty;
        if (row > 0)
        {
            index++;
            int value = args.GetInt(index);
            lblMyScore.text = TextManager.GetString("UIBattlefield042", value);
            szRank = value.ToString();
        }
        else
        {
            lblMyScore.text = TextManager.GetString("UI20153");
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Match button: clicks inside the cooldown window are dropped, then the current phase
        // chooses the request. None signs up with the two chosen ids (empty strings for an empty
        // slot), SIGNUP cancels and ENTERING confirms entry.
        if (sender == mMatchBtn.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mMatchBtn.gameObject, BTN_CLICK_INTERVAL))
            {
                return;
            }

            if (mCurPhase == MatchPhase.None)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_WAR_MEMBER,
                    (int)OneOnOnePublicDefine.CUSTOM_OPERATOR_TYPE.SIGNUP,
                    mSelectedPetId[1],mSelectedPetId[2]);//宠物
            }
            else if (mCurPhase == MatchPhase.SIGNUP)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_WAR_MEMBER,
                    (int)OneOnOnePublicDefine.CUSTOM_OPERATOR_TYPE.CANCEL);
            }
            else if (mCurPhase == MatchPhase.ENTERING)
            {
                CrossServerFightManager.OnSureCrossServer(null);
            }
        }
        else if (sender == mCloseBtn)
        {
            // Closing goes through GUIBackManager before hiding this view.
            GUIBackManager.ShowBack();
            Hiding();
        }
        else if (sender == rankBtn.gameObject)
        {
            if (!GUIManager.HasView<OneOnOneCrossServerFightRankPanel>())
            {
                GUIManager.ShowView<OneOnOneCrossServerFightRankPanel>();
            }
        }
        else if (shopBtn.gameObject == sender)
        {
            if (!GUIManager.HasView<EquipmenetShopPanel>())
            {
                GUIManager.ShowView<EquipmenetShopPanel>(EquipmenetShopPanel.SHOP_TYPE.SHOP_TYPE_ONEONONE);
            }
        }
        else if (sender == helpBtn.gameObject)
        {
            if (!GUIManager.HasView<OneOnOneHelpPanel>())
            {
                GUIManager.ShowView<OneOnOneHelpPanel>("OneOnOneFightPanel");
            }
        }
        else if (sender == passivitySkillBtn.gameObject)
        {
            // Records this panel with GUIBackManager before opening the skill panel on tab 2.
            GUIBackManager.AddSign("OneOnOneFightPanel", null);
            if (!GUIManager.HasView<SkillPanel>())
            {
                SkillPanel.nCurrentSelectTab = 2;
                GUIManager.ShowView<SkillPanel>("SkillPanel");
            }
        }
        else if (sender == mPetSpriteList[1])
        {
            // Slot choices are locked while signed up or entering, since the sign-up already
            // carried the chosen ids.
            if (mCurPhase == MatchPhase.ENTERING
                || mCurPhase == MatchPhase.SIGNUP)
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI231121"));
                return;
            }
            // nCurPetPos tells the chooser which list to show and tells SelectPet which slot the
            // later choice fills.
            nCurPetPos = 1;//1表示宠物
            if (!GUIManager.HasView<OneOnOnePetChoosePanel>())
            {
                GUIManager.ShowView<OneOnOnePetChoosePanel>(nCurPetPos);
            }
            else
            {
                // If the chooser is already open it is refilled for the new slot through
                // OnCallPetChoosePanel instead of being opened again.
                GUIManager.CallViewFunc<OneOnOnePetChoosePanel>(OnCallPetChoosePanel,nCurPetPos);
            }
        }
        else if (sender == mPetSpriteList[2])
        {
            if (mCurPhase == MatchPhase.ENTERING
                || mCurPhase == MatchPhase.SIGNUP)
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI231121"));
                return;
            }
            nCurPetPos = 2;//2表示上仙
            if (!GUIManager.HasView<OneOnOnePetChoosePanel>())
            {
                GUIManager.ShowView<OneOnOnePetChoosePanel>(nCurPetPos);
            }
            else
            {
                GUIManager.CallViewFunc<OneOnOnePetChoosePanel>(OnCallPetChoosePanel, nCurPetPos);
            }
        }

        base.OnClick(sender, param);
    }

    /// <summary>
    /// Static callback for CallViewFunc; args[0] is the slot position, cast to int and passed to
    /// the chooser's AddDataToGrid.
    /// </summary>
    public static void OnCallPetChoosePanel(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }
        OneOnOnePetChoosePanel panel = view as OneOnOnePetChoosePanel;
        if (panel != null)
        {
            int nCurPetPos = (int)args[0];
            panel.AddDataToGrid(nCurPetPos);
        }
    }
    /// <summary>
    /// Finds the key of the clicked tier button and opens the award panel with a text id built from
    /// it; key 1 gives "UI2311" + 39, that is "UI231139", and key 6 gives "UI231144".
    /// </summary>
    private void OnGetAwardDaily(GameObject go)
    {
        foreach (KeyValuePair<int, GameObject> kvp in levels)
        {
            if (kvp.Value == go)
            {
                if (GUIManager.HasView<OneOnOneAwardResPanel>() == false)
                {
                    String szContent = "UI2311" + (38+kvp.Key);
                    GUIManager.ShowView<OneOnOneAwardResPanel>(szContent);
                }
            }
        }
    }

    /// <summary>
    /// Shows the count as "current/max", for example 3 and 10 give "3/10".
    /// </summary>
    public void SetRoomCount(int nCount, int nMaxCount)
    {
        if (lblAwardCount != null)
        {
            lblAwardCount.text = nCount + "/" + nMaxCount;
        }
    }

    /// <summary>
    /// 设置段位信息
    /// </summary>
    /// <param name="nScore"></param>
    private void SetLevelInfo(int nScore)
    {
        if (bKing)
        {
            return;
        }

        // levelIndex counts stars across tiers, three per tier, and 0 lights nothing. The tier is
        // levelIndex / 3 and the star count is levelIndex % 3.
        int levelIndex = OneOnOneFightPanelManager.GetLevelIndex(nScore);
        if (levelIndex == 0)
        {
            return;
        }

        int nCurlevel = levelIndex % 3;
        int nindex = levelIndex / 3;
        // A remainder of 0 means a full tier: levelIndex 6 gives tier 2 with no remainder, so the
        // index drops to 1 and all three stars of the second tier are lit.
        if (nCurlevel == 0)
        {
            nindex--;

            levelList[nindex].lblLevelName.color = firstColor;
            levelList[nindex].sprLevel.color = Color.white;

            for (int i = 0; i < levelList[nindex].starList.Count; i++)
            {
                levelList[nindex].starList[i].spriteName = "xingji1";
            }
        }
        else
        {
            // A partial tier: levelIndex 5 gives index 1 and remainder 2, so the first two stars
            // of the second tier are lit.
            levelList[nindex].lblLevelName.color = firstColor;
            levelList[nindex].sprLevel.color = Color.white;

            for (int i = 0; i < nCurlevel; i++)
            {
                levelList[nindex].starList[i].spriteName = "xingji1";
            }
        }
    }

    /// <summary>
    /// Only a true argument changes bKing, lighting the top tier at index 5; a false call leaves an
    /// earlier true in place. In both cases the role's SVSExp score is written to the score label
    /// and passed to SetLevelInfo.
    /// </summary>
    public void SetKing(bool King)
    {
        if (King == true)
        {
            levelList[5].lblLevelName.color = firstColor;
            levelList[5].sprLevel.color = Color.white;
            bKing = King;
        }

        int value = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("SVSExp", ref value);
        lblShowScroe.WriteConstomNumText(value.ToString(), "zdl");
        SetLevelInfo(value);
    }

    /// <summary>
    /// Shows the double-score tip only when bFirstWin is true; it does nothing if the tip sprite
    /// was not found.
    /// </summary>
    public void SetFirstWin(bool bFirstWin)
    {
        if (mDoubleTip == null)
        {
            return;
        }

        if (bFirstWin == true)
        {
            mDoubleTip.gameObject.SetActive(true);
        }
        else
        {
            mDoubleTip.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the new phase and switches the button icon to match; the time, in seconds, is handed
    /// to SetBtn to start or hide the countdown.
    /// </summary>
    public void RefreshBtn(MatchPhase state, int time)
    {
        mCurPhase = state;
        if (mCurPhase == MatchPhase.SIGNUP)//进入匹配状态
        {
            SetBtn(time, "pipeizhong");
        }
        else if (mCurPhase == MatchPhase.None)//原始状态
        {
            SetBtn(time, "gerenpipei");
        }
        else if (mCurPhase == MatchPhase.ENTERING)//匹配成功，进入倒计时5分钟状态
        {
            SetBtn(time, "jinru");
        }
    }

    /// <summary>
    /// A time of 0 hides the countdown label, a positive time shows it and starts the MATE_TIME_KEY
    /// timer, and a negative time only changes the icon.
    /// </summary>
    private void SetBtn(int time, string spriteName)
    {
        UISprite spr = GetChild<UISprite>("Icon", mMatchBtn.gameObject);
        UILabel lbl = GetChild<UILabel>("labTime", mMatchBtn.gameObject);
        if (spr != null)
        {
            spr.spriteName = spriteName;
        }

        if (time == 0)
        {
            if (lbl != null)
            {
                lbl.gameObject.SetActive(false);
            }
        }
        else if (time > 0)
        {
            if (lbl != null)
            {
                lbl.gameObject.SetActive(true);
            }

            TimerManager.AddTimerCount(MATE_TIME_KEY, time, OnMatchingCountDown, lblTime);
        }
    }

    /// <summary>
    /// Timer tick: positive counts are written as minutes and seconds, for example 125 gives
    /// "02:05"; when the count reaches 0 the button goes back to the None phase with no timer.
    /// </summary>
    private void OnMatchingCountDown(int count, params object[] args)
    {
        if (count > 0)
        {
            UILabel lbl = args[0] as UILabel;
            DateTime dt = new DateTime();
            dt = dt.AddSeconds(count);
            lbl.text = TextManager.GetString("UIBattlefield007", dt.Minute.ToString("00") + ":" + dt.Second.ToString("00"));
        }
        else
        {
            RefreshBtn(MatchPhase.None, 0);
        }
    }

    /// <summary>
    /// Fills the slot stored in nCurPetPos with the chosen object: a PetInfoVo for slot 1, a
    /// LegendGodInfo otherwise. Picking the id that is already in the slot clears it instead. Both
    /// paths reset nCurPetPos to None.
    /// </summary>
    public void SelectPet(object obj)
    {
        if (nCurPetPos == 1)//显示宠物头像
        {
            PetInfoVo pvo = obj as PetInfoVo;
            if (pvo == null)
            {
                return;
            }

            // Choosing the same unique id again works as a toggle: the head texture is removed,
            // the frame goes back to "touxiangdi0" and the stored id is set to empty.
            if (!string.IsNullOrEmpty(mSelectedPetId[nCurPetPos])
                && mSelectedPetId[nCurPetPos].Equals(pvo.uniqueID))
            {
                UITexture tex = GetChild<UITexture>("PetHeadTex", mPetSpriteList[nCurPetPos]);
                UISprite spr = GetChild<UISprite>("Quality", mPetSpriteList[nCurPetPos]);
                tex.mainTexture = null;
                tex.material = null;
                spr.spriteName = "touxiangdi0";
                mSelectedPetId[nCurPetPos] = string.Empty;
                nCurPetPos = (int)SelectPetPos.None;
                return;
            }

            GameObject go = mPetSpriteList[nCurPetPos];
            UITexture headTex = GetChild<UITexture>("PetHeadTex", go);
            UISprite qualitySprite = GetChild<UISprite>("Quality", go);
            if (headTex == null || qualitySprite == null)
            {
                return;
            }
            ItemInfo item = ItemManager.GetItemInfo(pvo.activeItem);
            // The pet frame sprite comes from the color level of the pet's active item, for
            // example color level 3 gives "touxiangdi3".
            qualitySprite.spriteName = "touxiangdi" + item.iColorLevel;
            PetStarUp starUpInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(pvo.petID, pvo.starLevel);
            UtilTools.SetMainTexture(headTex, ResourceDefine.IconPeteadPath + starUpInfo.headPic);
            mSelectedPetId[nCurPetPos] = pvo.uniqueID;
            nCurPetPos = (int)SelectPetPos.None;
        }
        else//显示上仙头像
        {
            LegendGodInfo legendInfo = obj as LegendGodInfo;
            if (legendInfo == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(mSelectedPetId[nCurPetPos])
                && mSelectedPetId[nCurPetPos].Equals(legendInfo.mGodUid))
            {
                UITexture tex = GetChild<UITexture>("PetHeadTex", mPetSpriteList[nCurPetPos]);
                UISprite spr = GetChild<UISprite>("Quality", mPetSpriteList[nCurPetPos]);
                tex.mainTexture = null;
                tex.material = null;
                spr.spriteName = "touxiangdi0";
                mSelectedPetId[nCurPetPos] = string.Empty;
                nCurPetPos = (int)SelectPetPos.None;
                return;
            }

            GameObject go = mPetSpriteList[nCurPetPos];
            UITexture headTex = GetChild<UITexture>("PetHeadTex", go);
            UISprite qualitySprite = GetChild<UISprite>("Quality", go);
            if (headTex == null || qualitySprite == null)
            {
                return;
            }

            // God quality is shifted by one for the frame, so quality 2 gives "touxiangdi3".
            qualitySprite.spriteName = "touxiangdi" + (legendInfo.mQuality + 1);
            if (headTex != null)
            {
                UtilTools.SetMainTexture(headTex, ResourceDefine.godSkillIconPath + legendInfo.mNpcId);
            }
            mSelectedPetId[nCurPetPos] = legendInfo.mGodUid;
            nCurPetPos = (int)SelectPetPos.None;
        }
    }

    /// <summary>
    /// Draws a pet into slot 1 without changing mSelectedPetId or nCurPetPos, using the same frame
    /// and head lookup as SelectPet.
    /// </summary>
    public void ShowSelectPet(PetInfoVo petInfo)
    {
        GameObject go = mPetSpriteList[1];
        UITexture tex = GetChild<UITexture>("PetHeadTex", go);
        UISprite spr = GetChild<UISprite>("Quality", go);
        if (tex == null || spr == null)
        {
            return;
        }
        ItemInfo item = ItemManager.GetItemInfo(petInfo.activeItem);
        spr.spriteName = "touxiangdi" + item.iColorLevel;
        PetStarUp starUpInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petInfo.petID, petInfo.starLevel);
        UtilTools.SetMainTexture(tex, ResourceDefine.IconPeteadPath + starUpInfo.headPic);
    }

    /// <summary>
    /// Draws a god into slot 2 without changing the stored selection, using the same frame and icon
    /// path as SelectPet.
    /// </summary>
    public void ShowSelectGod(LegendGodInfo GodVo)
    {
        GameObject go = mPetSpriteList[2];
        UITexture tex = GetChild<UITexture>("PetHeadTex", go);
        UISprite spr = GetChild<UISprite>("Quality", go);
        if (tex == null || spr == null)
        {
            return;
        }

        spr.spriteName = "touxiangdi" + (GodVo.mQuality + 1);
        if (tex != null)
        {
            UtilTools.SetMainTexture(tex, ResourceDefine.godSkillIconPath + GodVo.mNpcId);
        }
    }

    /// <summary>
    /// 玩家赛季胜负场信息
    /// </summary>
    private void ShowRoleInfo()
    {
        // Does nothing until the role and its data object exist.
        if (ObjectManager.mRole == null ||
            ObjectManager.mRole.mDataObject == null)
        {
            return;
        }

        int nWin = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("SVSWinNum", ref nWin);
        float fwin = nWin;
        lblShowWin.text = nWin.ToString();

        int nFailure = nWin;
        ObjectManager.mRole.mDataObject.QueryPropInt("SVSLoseNum", ref nFailure);
        float fFailure = nFailure;
        lblShowFailure.text = nFailure.ToString();

        // With no games played the rate shows 100%. Otherwise it is wins over all games, rounded,
        // so 3 wins and 1 loss give 75%.
        if (fwin + fFailure == 0)
        {
            lblShowWinRate.text = "100%";
        }
        else
        {
            var rate = fwin / (fwin + fFailure) * 100f;
            lblShowWinRate.text = Math.Round(rate) + "%";
        }
    }

    /// <summary>
    /// Sends the same own-rank query as OnShow, answered by OnReciveMySelfRanking.
    /// </summary>
    private void ShowRank()
    {
        if (ObjectManager.mRole != null)
        {//显示自己排名
            RankManager.QueryRankProp(22, mGameRank.RECORDNAME, 1, 1, OnReciveMySelfRanking, 1, "player_name", WideString.ToWideString(ObjectManager.mRole.Name));
        }
    }

    /// <summary>
    /// 发放双倍积分提示
    /// </summary>
    public bool ShowDoubleTip()
    {
        // Config is a list of "H:M,H:M" windows separated by ';'. Entries without exactly two
        // times, or times without exactly one ':', are skipped.
        string szTimeCfg = GameConfigManager.GetConfigDataById("OneOnOneDoubleTime");
        if (string.IsNullOrEmpty(szTimeCfg))
        {
            return false;
        }

        string[] timeInfo = UtilTools.Split(szTimeCfg, ';');
        List<TimeInfo> timeList = new List<TimeInfo>();
        for (int i = 0; i < timeInfo.Length; i++)
        {
            TimeInfo info = new TimeInfo();
            string[] time = UtilTools.Split(timeInfo[i], ',');
            if (time.Length != 2)
            {
                continue;
            }

            string[] beginTimeInfo = UtilTools.Split(time[0], ':');
            string[] endTimeInfo = UtilTools.Split(time[1], ':');
            if (beginTimeInfo.Length != 2 || endTimeInfo.Length != 2)
            {
                continue;
            }

            info.beginTime_Hour = UtilTools.IntParse(beginTimeInfo[0], 0);
            info.beginTime_Min = UtilTools.IntParse(beginTimeInfo[1], 0);

            info.endTime_Hour = UtilTools.IntParse(endTimeInfo[0], 0);
            info.ensTime_Min = UtilTools.IntParse(endTimeInfo[1], 0);

            timeList.Add(info);
        }

        long totleTime = GameDefine.GetTotleSeconds();
        DateTime dt = GameDefine.ConvertSecsToDateTime(totleTime);
        // Times are compared as hour times 100 plus minute, so 14:05 becomes 1405. A window
        // "12:00,14:00" covers 1200 to 1400 with both ends included, and the first matching window
        // returns true.
        int nCurrentTime = dt.Hour * 100 + dt.Minute;
        for (int i = 0; i < timeList.Count; i++)
        {
            int nBeginTime = timeList[i].beginTime_Hour * 100 + timeList[i].beginTime_Min;
            int nEndTime = timeList[i].endTime_Hour * 100 + timeList[i].ensTime_Min;
            if (nBeginTime <= nCurrentTime && nEndTime >= nCurrentTime)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// One parsed double-score window, with start and end given as hour and minute.
    /// </summary>
    struct TimeInfo
    {
        public int beginTime_Hour;
        public int beginTime_Min;
        public int endTime_Hour;
        public int ensTime_Min;
    }
}
