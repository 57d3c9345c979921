/*
 * Runs a panel where the player places treasure-piece items into three slots, combines them, chats
 * with the team and asks for cross-server matching. OnStart binds fixed UI children into three
 * PieceGroup slots and three MemberBtn headers, creates the per-piece stock dictionary, and
 * subscribes to package and team-record callbacks, which Clear removes on destroy. Server replies
 * come in through public methods such as SetPanelInfo, SetCurTreasuryIndex, ServerAddTreasurePiece
 * and RemoveTreasuryPiece, which fill slots and move counts between mDicTreasuryItem and the
 * slots. Clicks send CLIENT_CUSTOMMSG_DIG_TREASURE or match commands back. Static members keep
 * matching, duty and cross-server state between panel instances, and named TimerManager timers
 * drive countdowns, delayed layout, effects and prompts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TreasurySeekingPanel : IView //-V1060
{
    /// <summary>
    /// Passed as a boxed int to OnShow(object). Only HIDE_UI and SHOW_ITEM_PACK change anything
    /// there; every other value only leads to SetMatchType.
    /// </summary>
    public enum SHOW_FLAG
    {
        SHOW_UI = 0,
        SHOW_ITEM_PACK = 1,
        SHOW_EFFECT = 2,
        HIDE_UI = 3,
        HIDE_ITEM_PACK = 4,
        HIDE_EFFECT = 5,
        HIDE_ALL = 6,
    }
    #region Field Members
    /// <summary>
    /// Effect resource name that PlayItemCombineEffect hands to UtilTools.InstantiateUIEffectLayer.
    /// </summary>
    public const string          EFFECT_TREASURE_COMBINE   = "EWB00001";
    /// <summary>
    /// Timer names are the keys TimerManager uses to find, test and destroy these timers. The timer
    /// under this name is started by StartDestroyTimer and hides the panel after TIME_DESTORY_PANEL
    /// seconds.
    /// </summary>
    public const string          TIMER_DESTRORY            = "TimerDestroyPanel";
    private const string         TIMER_DELAY_UPDATE_GRID   = "DelayTimerTreasuryChat";
    private const string         TIMER_DELAY_SHOW_TREASURYDES = "DelayTimerTreasuryDes";
    /// <summary>
    /// This timer's existence is itself part of the matching state. IsMatching returns true while
    /// it exists, so destroying it ends local matching unless the MapMatch function is also active.
    /// </summary>
    private const string         TIMER_MATCH_COUNTDOWN     = "TreasuryMatchCount";
    /// <summary>
    /// Used by static methods only, so Clear does not stop it and it can fire after the panel is
    /// gone.
    /// </summary>
    private const string         TIMER_DELAY_SHOW_AUTO_PROMPT = "TreasuryShowAutoPrompt";
    private const string         TIMER_DELAY_RESET_HANGUP_POS = "TreasuryResetHangupPos";

    private      UIButton  mBtnCombine;

    private      UIButton  mBtnClose;

    private      UIButton  mBtnHelp;

    /// <summary>
    /// Stored as a GameObject rather than a UIButton, so OnClick compares the sender with it
    /// directly.
    /// </summary>
    private      GameObject  mBtnClosePack;

    private      SymbolInput mInputMsg;

    private      UIButton  mBtnSendMsg;

    private UILabel mlblTreasuryDes;

    private     UILabel  mlblChatDes;

    /// <summary>
    /// Caps how many of one piece item a self-added slot takes from stock. OnStart overwrites the
    /// default of 20 from config. Example: 35 in stock with a cap of 20 puts 20 in the slot and
    /// leaves 15 in mDicTreasuryItem.
    /// </summary>
    private     int m_nIncrement = 20;  //一次添加的个数

    /// <summary>
    /// Not taken from the prefab; OnStart adds this component to the chat Grid node at runtime.
    /// </summary>
    private     ChatGrid mGridChat;
    private     UIScrollBar mScrollBar;

    private     UITexture mTexBg;
    /// <summary>
    /// Limit on chat rows kept alive. When GetChatItem already holds 30, it returns the oldest row
    /// to its pool, so the 31st message reuses the first message's row.
    /// </summary>
    private const int MAXCACHE = 30;

    /// <summary>
    /// Chat rows in the order they were added, oldest at index 0, which is where GetChatItem evicts
    /// from.
    /// </summary>
    private     List < ChatItemEx >  mListPrefabCache;

    private     UIGrid mGridReward;

    private UIGrid m_GridPackItem;      //藏宝道具列表

    /// <summary>
    /// Piece index within the treasure, parsed from the item's strParamEx by GetTreasuryItemIndex
    /// in SetCurTreasuryIndex.
    /// </summary>
    private     int mCurTreasuryItemIndex;            //当前藏宝道具index

    /// <summary>
    /// Always three slots in order, so list position 0..2 matches piece index 1..3. Methods that
    /// take a 1-based piece index subtract one before indexing.
    /// </summary>
    private List<PieceGroup> mListPiece;

    /// <summary>
    /// Three team headers. UpdateTeamInfo puts the member with duty 1 at index 0 and the others
    /// from index 1 on; ClickRoleHead depends on that order.
    /// </summary>
    private     List<MemberBtn>  mListMemberBtn;

    /// <summary>
    /// Reward item ids for the member grid, rebuilt by GetRewardsData from the comma-separated
    /// config string.
    /// </summary>
    private     List<string>     mListRewardData;

    /// <summary>
    /// Captain reward ids. Created lazily, which is why Clear null-checks it unlike the other
    /// lists.
    /// </summary>
    private List<string> mListCaptainRewardData;

    private     UIButton mBtnMatch;

    private     UILabel mLblMatchCountDown;

    private     UISprite mSprtMatch;

    private     UIToggle mTogCaptain;

    private     UIToggle mTogPlayer;

    private     UIGrid mGridCaptainReward;

    /// <summary>
    /// Per-instance config filled by OnConfigLoaded from the XML requested in OnCreate. Reward
    /// lookups use this instance; match-type and open checks go through static TreasurySeekingCfg
    /// members.
    /// </summary>
    private     TreasurySeekingCfg treasurySeekingCfg = new TreasurySeekingCfg();
    /// <summary>
    /// Seconds between the combine effect and the timed Hiding call.
    /// </summary>
    private const int TIME_DESTORY_PANEL = 8;
    /// <summary>
    /// Own stock per piece index: key 1..3, then item id to the count still in the bag and not
    /// placed in a slot. Only the three keys created in OnStart are accepted, so counts for other
    /// piece indexes are dropped by UpdateMyTreasuryItemInfo.
    /// </summary>
    private     Dictionary<int, Dictionary<string, int>> mDicTreasuryItem;
    #endregion

    #region Property
    /// <summary>
    /// Static so the item being matched is still known after the panel is destroyed and reopened.
    /// ReqTeamMatch sets it, CancelTeamMatch empties it, and CanMatchTreasuryItem compares against
    /// it.
    /// </summary>
    private         static string    s_CurMatchingItemId = string.Empty;

    private TeamMemRecord           mTeamMemRec;                    //组队信息
    /// <summary>
    /// Looks up the global TeamMemRecord on first use and caches it for this instance.
    /// </summary>
    public TeamMemRecord           TeamRecord
    {
        get
        {
            if(mTeamMemRec == null)
            {
                mTeamMemRec = MonoSingleton<Global>.Instance.Get<TeamMemRecord>();
            }
            return mTeamMemRec;
        }
    }

    public static string           MatchingItemId
    {
        get { return s_CurMatchingItemId; }
        set { s_CurMatchingItemId = value; }
    }

    /// <summary>
    /// Holds a cross-server duty read as an eTeamMatchType value. It is written by SetCrossTeamDuty
    /// and read by IsShowAutoSeekingPrompt.
    /// </summary>
    private static int              s_Duty;
    public static int               TeamDuty
    {
        get { return s_Duty; }
        set { s_Duty = value; }
    }

    /// <summary>
    /// PlayTreasureCombineEffect clears this flag when it plays the effect.
    /// </summary>
    private static bool             s_IsNeedPlayEffect;
    public static bool              IsNeedPlayCombineEffect
    {
        get { return s_IsNeedPlayEffect; }
        set { s_IsNeedPlayEffect = value; }
    }

    /// <summary>
    /// Picks between the cross-server and single-server branches in ReqCancelAutoNextEntry and
    /// IsShowAutoSeekingPrompt. SetCrossTeamDuty turns it on.
    /// </summary>
    private static bool             s_IsCrossTreasury;
    public static bool              IsCrossTreasury
    {
        get { return s_IsCrossTreasury; }
        set { s_IsCrossTreasury = value; }
    }
    #endregion

    public TreasurySeekingPanel() : base("TreasurySeekingPanel")
    {
        isDefault = true;
        isHideMainView = true;
    }

    private GameObject mObjTreasuryItems;
    /// <summary>
    /// -1 means no treasure is chosen yet. SetPanelInfo relies on that to take the treasure from
    /// its first entry, and GetTreasuryItem ignores bag items of any other treasure.
    /// </summary>
    private int mCurTreasuryIndex = -1;
    private string mCurTreasuryItemId = string.Empty;
    /// <summary>
    /// Home position of the slot row, captured in OnStart. ShowCrossServerTeamInfo either restores
    /// it or computes a shifted position from it, so the shift never builds up across calls.
    /// </summary>
    private Vector3 mVecTreasuryItemsPos = Vector3.zero;

    /// <summary>
    /// Called from OnDestroy. Stops the four instance timers, drops widget references and
    /// collections, and unsubscribes the package and team callbacks registered in OnStart. The
    /// auto-prompt and hang-up timers are started by static methods and are left to run.
    /// </summary>
    private void Clear()
    {
        TimerManager.DestroyTimer(TIMER_DESTRORY);
        TimerManager.DestroyTimer(TIMER_DELAY_UPDATE_GRID);
        TimerManager.DestroyTimer(TIMER_DELAY_SHOW_TREASURYDES);
        TimerManager.DestroyTimer(TIMER_MATCH_COUNTDOWN);
        mBtnCombine = null;
        mBtnClose = null;
        mBtnHelp = null;
        mBtnSendMsg = null;
        mGridChat = null;
        mInputMsg = null;
        mGridReward = null;
        mlblChatDes = null;
        mScrollBar = null;
        mlblTreasuryDes = null;
        mTexBg = null;
        mListPiece.Clear();
        mListPiece = null;

        mDicTreasuryItem.Clear();
        mDicTreasuryItem = null;

        mListMemberBtn.Clear();
        mListMemberBtn = null;

        mListPrefabCache.Clear();
        mListPrefabCache = null;

        mListRewardData.Clear();
        mListRewardData = null;
        mBtnMatch = null;
        mTogCaptain = null;
        mTogPlayer = null;
        mGridCaptainReward = null;
        if(mListCaptainRewardData != null)
        {
            mListCaptainRewardData.Clear();
            mListCaptainRewardData = null;
        }

        mObjTreasuryItems = null;
        mLblMatchCountDown = null;
        mSprtMatch = null;
        mObjUI = null;

        // Undoes the AddPackDataUpdataCallBack and RegistCallback made at the end of OnStart, so
        // the managers stop calling into a destroyed view.
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(
            new PackageDataManager.PackDataUpdataCallBack(OnPackDataUpdataCallBack));
        TeamRecord.UnRegistCallback(new DelegateFunction<TeamMemRecord.TeamMemData>(OnTeamInfoChanged));
    }

    /// <summary>
    /// Builds every widget reference from fixed child paths, so a renamed node in the prefab leaves
    /// its field null. The PieceGroup and MemberBtn entries are appended in the order 1, 2, 3,
    /// which the 1-based piece indexes elsewhere depend on.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        mListPiece = new List<PieceGroup>();
        mListMemberBtn = new List<MemberBtn>();
        mListPrefabCache = new List<ChatItemEx>();
        mListRewardData = new List<string>();
        mDicTreasuryItem = new Dictionary<int, Dictionary<string, int>>();
        mObjUI = GetChild("UI");
        mObjItemPack = GetChild("ItemPack");
        m_GridPackItem = GetChild<UIGrid>("ItemPack/ContainerPanel/Grid");
        if(m_GridPackItem != null)
        {
            // The grid calls OnPackItemGridChange for each row built from the data that
            // ShowTreasureItemInPack adds.
            m_GridPackItem.BindCustomCallBack(OnPackItemGridChange);
            m_GridPackItem.StartCustom();
        }

        mBtnClosePack = GetChild("ItemPack/btnClosePack");

        mObjEffect = GetChild("EffectPanel");
        MemberBtn     member1 = new MemberBtn();
        MemberBtn     member2 = new MemberBtn();
        MemberBtn     member3 = new MemberBtn();
        PieceGroup    piece1 = new PieceGroup();
        PieceGroup    piece2 = new PieceGroup();
        PieceGroup    piece3 = new PieceGroup();
        piece1.btnAdd = GetChild<UIButton>("UI/spriteOperatorGroup/btnAdd1");
        piece1.btnItem = GetChild<UIButton>("UI/TreasuryItems/btnItem1");
        piece1.btnRemove = GetChild<UIButton>("UI/spriteOperatorGroup/btnRemove1");
        mListPiece.Add(piece1);
        piece2.btnAdd = GetChild<UIButton>("UI/spriteOperatorGroup/btnAdd2");
        piece2.btnRemove = GetChild<UIButton>("UI/spriteOperatorGroup/btnRemove2");
        piece2.btnItem = GetChild<UIButton>("UI/TreasuryItems/btnItem2");
        mListPiece.Add(piece2);
        piece3.btnAdd = GetChild<UIButton>("UI/spriteOperatorGroup/btnAdd3");
        piece3.btnRemove = GetChild<UIButton>("UI/spriteOperatorGroup/btnRemove3");
        piece3.btnItem = GetChild<UIButton>("UI/TreasuryItems/btnItem3");
        mListPiece.Add(piece3);
        mObjTreasuryItems = GetChild("UI/TreasuryItems");
        // Saves the designed position before ShowCrossServerTeamInfo can move the row.
        if(mObjTreasuryItems != null)
        {
            mVecTreasuryItemsPos = mObjTreasuryItems.transform.localPosition;
        }
        mBtnCombine = GetChild<UIButton>("UI/spriteOperatorGroup/btnCombine");

        mBtnHelp = GetChild<UIButton>("UI/spriteOperatorGroup/btnHelp");

        member1.spritePic = GetChild<UISprite>("UI/spriteTeam/member1/spritePic");
        member1.lblName = GetChild<UILabel>("UI/spriteTeam/member1/Label");
        mListMemberBtn.Add(member1);
        member2.spritePic = GetChild<UISprite>("UI/spriteTeam/member2/spritePic");
        member2.lblName = GetChild<UILabel>("UI/spriteTeam/member2/Label");
        mListMemberBtn.Add(member2);
        member3.spritePic = GetChild<UISprite>("UI/spriteTeam/member3/spritePic");
        member3.lblName = GetChild<UILabel>("UI/spriteTeam/member3/Label");
        mListMemberBtn.Add(member3);

        mBtnClose = GetChild<UIButton>("UI/btnClose");

        mInputMsg = GetChild<SymbolInput>("UI/controlInput/inputMsg");
        mBtnSendMsg = GetChild<UIButton>("UI/controlInput/btnSendMsg");
        mTexBg = GetChild<UITexture>("UI/bg/Bg5");
        GameObject grid = GetChild("UI/ChatScrollView/Grid");
        if( grid != null )
        {
            // The chat grid is set up in code: a vertical column, no sorting, and inactive rows
            // skipped during layout.
            mGridChat = grid.AddComponent<ChatGrid>();
            mGridChat.arrangement = ChatGrid.Arrangement.Vertical;
            mGridChat.cellWidth = 200;
            mGridChat.cellHeight = 75;
            mGridChat.animateSmoothly = false;
            mGridChat.sorted = false;
            mGridChat.hideInactive = true;
        }
        // The left and right chat templates sit under the grid and become pool prefabs.
        // GetChatItem pops rows from these pools by message side.
        GameObject go = GetChild("LeftChatItem", grid);
        if( go != null )
        {
            go.AddComponent<LeftChatItemEx>();
            PoolManager.CreatePrefabPools((int)PoolObjHandle.ePoolObjType.LeftChat, go, true );
        }
        go = GetChild("RightChatItem", grid);
        if( go != null )
        {
            go.AddComponent<RightChatItemEx >();
            PoolManager.CreatePrefabPools((int)PoolObjHandle.ePoolObjType.RightChat, go, true );
        }
        mScrollBar = GetChild<UIScrollBar>("UI/ScrollBar");
        mlblChatDes = GetChild<UILabel>("UI/ChatDes");
        mlblTreasuryDes = GetChild<UILabel>("EffectPanel/TreasuryDesPanel/TreasuryDes");

        mGridReward = GetChild<UIGrid>("UI/RewardScrollView/UIGrid");
        if(mGridReward != null)
        {
            mGridReward.enabled = true;
            // Member and captain reward grids share OnGridChange, so both draw rows the same way.
            mGridReward.BindCustomCallBack(OnGridChange);
            mGridReward.StartCustom();
        }

        mGridCaptainReward = GetChild<UIGrid>("UI/RewardScrollViewCaptain/UIGrid");
        if(mGridCaptainReward != null)
        {
            mGridCaptainReward.enabled = true;
            mGridCaptainReward.BindCustomCallBack(OnGridChange);
            mGridCaptainReward.StartCustom();
        }

        mBtnMatch = GetChild<UIButton>("UI/btnMatch");
        mSprtMatch = GetChild<UISprite>("UI/btnMatch/Icon");
        mLblMatchCountDown = GetChild<UILabel>("UI/btnMatch/labTime");

        mTogCaptain = GetChild<UIToggle>("UI/toggleCaptain");
        mTogPlayer = GetChild<UIToggle>("UI/togglePlayer");

        // Keys 1 to 3 are the only piece indexes the stock dictionary accepts; later writes for
        // other keys are skipped.
        if (mDicTreasuryItem != null)
        {
            mDicTreasuryItem.Add(1, new Dictionary<string, int>());
            mDicTreasuryItem.Add(2, new Dictionary<string, int>());
            mDicTreasuryItem.Add(3, new Dictionary<string, int>());
        }

        // Package changes reach OnPackDataUpdataCallBack and team changes reach OnTeamInfoChanged
        // for as long as the panel lives.
        PackageDataManager.Instance.AddPackDataUpdataCallBack(new PackageDataManager.PackDataUpdataCallBack(OnPackDataUpdataCallBack));
        TeamRecord.RegistCallback(new DelegateFunction<TeamMemRecord.TeamMemData>(OnTeamInfoChanged));
        // The panel starts with the main UI only. The effect panel and item pack are shown later
        // by PlayItemCombineEffect and OnShow(object).
        mObjUI.SetActive(true);
        mObjEffect.SetActive(false);
        mObjItemPack.gameObject.SetActive(false);

        //每次加多个
        m_nIncrement = UtilTools.IntParse( GameConfigManager.GetConfigDataById("TreasurySeeking_Increment"));
    }

    /// <summary>
    /// Refreshes headers, placeholder texts, team chat history (only when in a team) and the
    /// background, then resets the match button. ReqTeamMatchLeftTime only sends the query; the
    /// countdown changes when SetMatchCountDownTime is called.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        UpdateTeamInfo();

        if (mInputMsg != null)
        {
            mInputMsg.defaultText = TextManager.GetUIString("UI231018");
        }
        if( mlblChatDes != null )
        {
            mlblChatDes.text = TextManager.GetUIString("UI231017");
        }

        if( HaveTeam() )
        {
            ShowTeamChatHistory();
        }
        
        if( mTexBg != null)
        {
            UtilTools.SetMainTexture(mTexBg, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "pic_rongliandiban"));
        }
        // -1 is the same value the close button passes when no slot is filled; 0 is passed there
        // only when a slot is filled.
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM_TREASURY_SEEKING, -1);

        // Shows the idle match icon until a countdown says otherwise.
        mSprtMatch.spriteName = "gerenpipei";
        ReqTeamMatchLeftTime();
        SetMatchType();
    }

    /// <summary>
    /// Copies the saved match type onto the two toggles. NONE and MEMBER both check only the player
    /// toggle, CAPTAIN only the captain toggle, and ALL both; any other value leaves them as they
    /// are. Example: unchecking both toggles saves NONE, and the next call here turns the player
    /// toggle back on.
    /// </summary>
    private void SetMatchType()
    {
        eTeamMatchType eType = (eTeamMatchType)TreasurySeekingCfg.GetMatchType();
        if (eType == eTeamMatchType.TVM_MATCH_POSITION_TYPE_NONE)
        {
            mTogPlayer.value = true;
            mTogCaptain.value = false;
        }
        else if (eType == eTeamMatchType.TVM_MATCH_POSITION_TYPE_MEMBER)
        {
            mTogPlayer.value = true;
            mTogCaptain.value = false;
        }
        else if (eType == eTeamMatchType.TVM_MATCH_POSITION_TYPE_CAPTAIN)
        {
            mTogPlayer.value = false;
            mTogCaptain.value = true;
        }
        else if (eType == eTeamMatchType.TVM_MATCH_POSITION_TYPE_ALL)
        {
            mTogPlayer.value = true;
            mTogCaptain.value = true;
        }
    }

    /// <summary>
    /// The argument is unboxed to int and then cast to SHOW_FLAG. HIDE_UI hides the UI and effect
    /// but keeps the view alive for the combine effect. SHOW_ITEM_PACK swaps the view to the grid
    /// of piece items in the bag.
    /// </summary>
    public override void OnShow(object objArgs)
    {
        if( objArgs != null )
        {
            SHOW_FLAG show = (SHOW_FLAG)(int)objArgs;
            if( show == SHOW_FLAG.HIDE_UI )
            {
                if( mObjUI != null )
                {
                    mObjUI.SetActive(false);
                }
                if (mObjEffect != null)
                {
                    mObjEffect.SetActive(false);
                }
            }
            else if( show == SHOW_FLAG.SHOW_ITEM_PACK )
            {
                if( mObjUI != null )
                {
                    mObjUI.SetActive(false);
                }
                if (mObjEffect != null)
                {
                    mObjEffect.SetActive(false);
                }
                if( mObjItemPack != null )
                {
                    mObjItemPack.SetActive(true);
                }
                ShowTreasureItemInPack();
            }
        }
        SetMatchType();
    }
    public override void OnHide()
    {
        base.OnHide();
    }

    public override void Hiding()
    {
        base.Hiding();
    }

    /// <summary>
    /// Clear runs before the base teardown, while the callbacks can still be removed.
    /// </summary>
    public override void OnDestroy()
    {
        Clear();
        base.OnDestroy();
    }

    /// <summary>
    /// Single handler for every click on the panel. It first closes any open remove button except
    /// the one clicked, then compares the sender with each known widget in turn. The first loop is
    /// bounded by mListMemberBtn.Count but indexes mListPiece; OnStart gives both three entries.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        for( int i = 1; i <= mListMemberBtn.Count; i++ )
        {
            PieceGroup piece = mListPiece[i - 1];
            if( piece.btnRemove.gameObject.activeSelf && sender != piece.btnRemove.gameObject )
            {
                piece.btnRemove.gameObject.SetActive(false);
            }
        }
        if( sender == mBtnClose.gameObject )
        {
            // 0 is passed for the seeking shortcut when any slot is filled, and -1 otherwise.
            // Destroying the view then runs Clear.
            if( IsHaveTreasureAdded() )
            {
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM_TREASURY_SEEKING, 0);
            }
            else
            {
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM_TREASURY_SEEKING, -1);
            }
            GUIManager.DestroyView<TreasurySeekingPanel>();
        }
        else if(sender == mBtnClosePack)
        {
            GUIManager.DestroyView<TreasurySeekingPanel>();
        }
        else if( sender == mBtnHelp.gameObject )
        {
            GUIManager.ShowView<HelpPanel>("TreasurySeekingHelp");
        }
        else if( sender == mBtnCombine.gameObject )
        {
            // Combine needs at least one filled slot and no matching in progress. Subcommand 2 is
            // only sent from here.
            if( !IsHaveTreasureAdded() )
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UITreasurySeeking11"), PromptType.Style.OK);
                return;
            }

            if(IsMatching())
            {
                return;
            }

            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DIG_TREASURE, 2);
        }
        else if( sender == mBtnSendMsg.gameObject )
        {
            SendTeamMessage();
        }
        else if( sender == mListMemberBtn[0].spritePic.gameObject )
        {
            ClickRoleHead(0);
        }
        else if( sender == mListMemberBtn[1].spritePic.gameObject )
        {
            ClickRoleHead(1);
        }
        else if( sender == mListMemberBtn[2].spritePic.gameObject )
        {
            ClickRoleHead(2);
        }
        else if( sender == mBtnMatch.gameObject )
        {
            // While matching, the button offers to cancel. Otherwise it checks that the feature is
            // open and that a piece item is owned, then asks for confirmation. ConfirmStartMatch
            // sends the request.
            if( IsMatching() )
            {
                SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("UI231022"), PromptType.Style.CANCEL, ConfirmCancelMatch, null, null, null);
            }
            else
            {
                // 是否开启宝藏拼图功能
                if( !TreasurySeekingCfg.IsTreasureSeekingOpen() )
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("UITreasurySeeking9"), PromptType.Style.OK);
                    return;
                }

                bool isHaveTreasuryItem = TreasurySeekingCfg.IsHaveTreasureItem();
                if( !isHaveTreasuryItem )
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("UITreasurySeeking10"), PromptType.Style.OK);
                    return;
                }
                SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("UI231021"), PromptType.Style.CANCEL, ConfirmStartMatch, null, null, null);
            }
        }
        else if(sender == mTogPlayer.gameObject || sender == mTogCaptain.gameObject)
        {
            // Both toggles checked gives ALL, player only gives MEMBER, captain only gives
            // CAPTAIN, and neither gives NONE. The result is saved at once, and ConfirmStartMatch
            // repeats the same mapping.
            eTeamMatchType type = eTeamMatchType.TVM_MATCH_POSITION_TYPE_NONE;
            if(mTogCaptain.value && mTogPlayer.value)
            {
                type = eTeamMatchType.TVM_MATCH_POSITION_TYPE_ALL;
            }
            else if(mTogPlayer.value)
            {
                type = eTeamMatchType.TVM_MATCH_POSITION_TYPE_MEMBER;
            }
            else if(mTogCaptain.value)
            {
                type = eTeamMatchType.TVM_MATCH_POSITION_TYPE_CAPTAIN;
            }
            TreasurySeekingCfg.SaveMatchType((int)type);
        }
        else
        {
            // Slot buttons are matched by loop position, so i is the 1-based piece index sent to
            // the server.
            for( int i = 1; i <= mListPiece.Count; i++ )
            {
                PieceGroup piece = mListPiece[i - 1];
                if( sender == piece.btnAdd.gameObject )
                {
                    // Slot changes are blocked while matching so the item being matched stays
                    // placed.
                    if( IsMatching() )
                    {
                        SystemText.ShowMsgTips(TextManager.GetUIString("UITreasurySeeking7"), PromptType.Style.OK);
                        return;
                    }
                    // Only an empty slot is filled. A slot holding the player's own piece opens
                    // its remove button instead, and a slot filled by another member does nothing.
                    if( !piece.isAddSelf && !piece.isAdded )
                    {
                        string strItemId = string.Empty;
                        // Empty when no stocked item for this piece index has a positive count, so
                        // the click does nothing.
                        strItemId = FindTreasuryItem(i);
                        if( string.IsNullOrEmpty(strItemId) )
                        {
                            return;
                        }
                        // 还没有加入过宝藏拼图
                        if( !IsHaveTreasureAdded() )
                        {
                            // Subcommand 0 carries the item id and is used while no slot is
                            // filled; once any slot is filled, subcommand 1 carries the slot
                            // index.
                            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DIG_TREASURE, 0, strItemId);
                        }
                        else
                        {
                            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DIG_TREASURE, 1, i);
                        }
                    }
                    else if(piece.isAdded && piece.isAddSelf)
                    {
                        piece.btnRemove.gameObject.SetActive(true);
                    }
                }
                else if( sender == piece.btnRemove.gameObject )
                {
                    if( IsMatching() )
                    {
                        SystemText.ShowMsgTips(TextManager.GetUIString("UITreasurySeeking7"), PromptType.Style.OK);
                        return;
                    }
                    // Only the player's own piece can be removed. The slot is redrawn when
                    // RemoveTreasuryPiece is called.
                    if( piece.isAddSelf )
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DIG_TREASURE, 3, i);
                    }
                }
                else if( sender == piece.btnItem.gameObject )
                {
                    // strPackItemId is set or emptied by UpdateMyItemPanelInfo, so this shows the
                    // stocked item drawn under the slot.
                    ShowItemDescription(piece.strPackItemId);
                }
            }
        }
        // Branches that return early skip this call.
        base.OnClick(sender, param);
    }

    /// <summary>
    /// True when no slot holds a positive count. nItemCount is only set for slots filled by the
    /// player, so slots filled by others count as zero.
    /// </summary>
    private bool IsFirstUseItem()
    {
        int nItemCount = 0;
        PieceGroup pieceGroup = null;
        for (int i = 0; i < mListPiece.Count; i++)
        {
            pieceGroup = mListPiece[i];
            nItemCount += pieceGroup.nItemCount;
        }

        return nItemCount <= 0;
    }
    /// <summary>
    /// Turns the toggles into a match type the same way OnClick does, then matches on the first
    /// slot the player filled. The starting range is the first configured range above 0; with
    /// "1,2,3,4" that is 1. With no own slot, a tip is shown instead.
    /// </summary>
    private void ConfirmStartMatch(PromptType data)
    {
        eTeamMatchType eType = eTeamMatchType.TVM_MATCH_POSITION_TYPE_NONE;
        if (mTogCaptain.value && mTogPlayer.value)
        {
            eType = eTeamMatchType.TVM_MATCH_POSITION_TYPE_ALL;
        }
        else if (mTogPlayer.value)
        {
            eType = eTeamMatchType.TVM_MATCH_POSITION_TYPE_MEMBER;
        }
        else if(mTogCaptain.value)
        {
            eType = eTeamMatchType.TVM_MATCH_POSITION_TYPE_CAPTAIN;
        }

        //发送拼图匹配请求
        string strItemId = string.Empty;
        for (int i = 0; i < mListPiece.Count; i++)
        {
            if (!string.IsNullOrEmpty(mListPiece[i].strAddedItemId) && mListPiece[i].isAddSelf)
            {
                strItemId = mListPiece[i].strAddedItemId;
                break;
            }
        }

        if (!string.IsNullOrEmpty(strItemId))
        {
            ReqTeamMatch(strItemId, eType, GetMatchRangeByLastRange(0));
        }
        else
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UITreasurySeeking11"), PromptType.Style.OK);
        }
    }

    /// <summary>
    /// Asks the cross-server match manager to cancel, with no callback.
    /// </summary>
    private void ConfirmCancelMatch(PromptType data)
    {
        CrossServerMatchManager.MapMatchCancel(null);
    }

    /// <summary>
    /// Requests the XML whose bytes later arrive in OnConfigLoaded.
    /// </summary>
    public override void OnCreate( object arge)
    {
        SetConfig(UtilTools.StringBuilder(ResourceDefine.XMLPath, "TreasurySeekingCfg"));
    }

    public override void OnConfigLoaded( VarStore store )
    {
        // The asset is taken from slot 1 of the store before Collect is called, and Init then
        // reads its bytes.
        TextAsset xmlFileInfo = store[1] as TextAsset;
        store.Collect();
        if( xmlFileInfo != null )
        {
            treasurySeekingCfg.Init(xmlFileInfo.bytes);
        }
    }

    /// <summary>
    /// 获取奖励数据
    /// </summary>
    /// <param name="nTreasuryIndex"></param>
    private void GetRewardsData(int nTreasuryIndex)
    {
        if(mListRewardData == null)
        {
            mListRewardData = new List<string>();
        }
        mListRewardData.Clear();
        string strRewards = treasurySeekingCfg.GetTreasuryRewards(nTreasuryIndex);
        if(string.IsNullOrEmpty(strRewards))
        {
            return;
        }
        
        string[] strRewardItemIds = UtilTools.Split(strRewards, ',');
        if(strRewardItemIds == null || strRewardItemIds.Length == 0)
        {
            return;
        }

        int nLen = strRewardItemIds.Length;
        for(int i = 0; i < nLen; ++i)
        {
            mListRewardData.Add(strRewardItemIds[i]);
        }
    }

    /// <summary>
    /// Same as GetRewardsData but for the captain reward string, filling mListCaptainRewardData.
    /// </summary>
    private void GetCaptainRewardsData(int nTreasuryIndex)
    {
        if(mListCaptainRewardData == null)
        {
            mListCaptainRewardData = new List<string>();
        }
        mListCaptainRewardData.Clear();
        string strRewards = treasurySeekingCfg.GetTreasuryCaptainRewards(nTreasuryIndex);
        if(string.IsNullOrEmpty(strRewards))
        {
            return;
        }

        string[] strRewardItemIds = UtilTools.Split(strRewards, ',');
        if(strRewardItemIds == null || strRewardItemIds.Length == 0)
        {
            return;
        }

        int nLen = strRewardItemIds.Length;
        for(int i = 0; i < nLen; ++i)
        {
            mListCaptainRewardData.Add(strRewardItemIds[i]);
        }
    }

    /// <summary>
    /// Routes bag events into the stock dictionary. Removal is handled on REMOVE_BEFORE, while
    /// GetTreasuryItem can still look the item up at that index; the count written for it is then
    /// 0.
    /// </summary>
    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        switch(updataType)
        {
            case UpdataType.CHANAGE:
                OnChangeItem(sPackViewID,obj_index, name);
                break;
            case UpdataType.ADD:
                OnAddItem(sPackViewID,obj_index);
                break;
            case UpdataType.REMOVE_BEFORE:
                OnRemoveItem(sPackViewID,obj_index);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 初始化奖励表格
    /// </summary>
    private void InitRewardGrid(int nCurTreasuryIndex)
    {
        if (mGridReward != null)
        {
            mGridReward.ClearCustomGrid();
            GetRewardsData(nCurTreasuryIndex);
            int nLen = mListRewardData.Count;
            for(int i = 0; i < nLen; ++i)
            {
                mGridReward.AddCustomData(mListRewardData[i]);
            }
            mGridReward.UpdateCustomView();
        }

        if (mGridCaptainReward != null)
        {
            // The captain grid is cleared before refill, like the member grid.
            mGridCaptainReward.ClearCustomGrid();
            GetCaptainRewardsData(nCurTreasuryIndex);
            int nLen = mListCaptainRewardData.Count;
            for (int i = 0; i < nLen; ++i)
            {
                mGridCaptainReward.AddCustomData(mListCaptainRewardData[i]);
            }
            mGridCaptainReward.UpdateCustomView();
        }
    }

    /// <summary>
    /// 更新奖励相关数据
    /// </summary>
    /// <param name="item"></param>
    private void OnGridChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        item.gameObject.SetActive(true);

        string strItemId = item.oData as string;

        if (string.IsNullOrEmpty(strItemId))
        {
            return;
        }

        if (item.mScripts == null || item.mScripts.Length == 0)
        {
            return;
        }
        UITexture textureIcon = item.mScripts[0] as UITexture;
        UISprite spriteIcon = item.mScripts[1] as UISprite;

        if (textureIcon != null)
        {
            string strIconPath = UtilsProp.GetItemIconPath(strItemId);
            if (string.IsNullOrEmpty(strIconPath))
            {
                return;
            }
            SetItemIcon(textureIcon, strIconPath);
        }

        if (spriteIcon != null)
        {
            ItemInfo itemInfo = UtilsProp.GetItemInfo(strItemId, 0);
            if (itemInfo != null)
            {
                int nValue = itemInfo.iColorLevel;
                nValue = nValue > 4 ? 4 : nValue;
                spriteIcon.spriteName = UtilTools.StringBuilder("quality", nValue);
            }
            else
            {
                spriteIcon.spriteName = UtilTools.StringBuilder("quality", "0");
            }
        }

        // The click handler is set on each redraw; OnClickRewardItem finds the row again from the
        // clicked object.
        UIEventListener.Get(item.gameObject).onClick = OnClickRewardItem;
    }

    /// <summary>
    /// Walks up from the clicked child to its grid row and shows a tip for the item with a count of
    /// 1.
    /// </summary>
    private void OnClickRewardItem(GameObject go)
    {
        UIGridItem item = NGUITools.FindInParents<UIGridItem>(go);
        if (item == null)
        {
            return;
        }

        string strItemId = item.oData as string;
        if (strItemId == null)
        {
            return;
        }

        int nCount = 1;
        Global.Instance.Get<ShowTip>().ShowItemTip(strItemId, nCount);
    }

    /// <summary>
    /// 设置藏宝的相关信息
    /// </summary>
    /// <param name="strItemId">如果在获得藏宝道具，弹出表格时，strItemId会设置为空字符串；如果通过协议获得到服务端宝藏信息，会传入相关参数</param>
    public void SetCurTreasuryIndex(string strItemId, string strUserName = "")
    {
        if (!string.IsNullOrEmpty(strItemId))
        {
            int nTreasuryIndex = -1;
            int nTreasuryItemIndex = -1;

            GetTreasuryItemIndex(strItemId, ref nTreasuryIndex, ref nTreasuryItemIndex);
            if (nTreasuryIndex < 0 || nTreasuryItemIndex < 0)
            {
                return;
            }

            mCurTreasuryIndex = nTreasuryIndex;
            mCurTreasuryItemIndex = nTreasuryItemIndex;
            mCurTreasuryItemId = strItemId;

              GetTreasureItemInfo();

            // 初始化奖励表格
            InitRewardGrid(mCurTreasuryIndex);

            // Piece index 0 is not a valid slot, so only indexes from 1 fill a slot.
            if (mCurTreasuryIndex > 0 && mCurTreasuryItemIndex > 0)
            {
                if (ObjectManager.mRole.Name.Equals(strUserName))
                {
                    AddTreasuryPiece(mCurTreasuryItemIndex, mCurTreasuryItemId, true, 0);
                }
                else
                {
                    AddTreasuryPiece(mCurTreasuryItemIndex, mCurTreasuryItemId, false, 0);
                }
            }
        }
        else
        {
            GetTreasureItemInfo();
            InitRewardGrid(1);
        }

        if (!HaveTeam())
        {
            ShowMyHeader();
        }
    }

    /// <summary>
    /// Parses comma-separated "pieceIndex:itemId:user" entries. When no treasure is set yet, the
    /// first entry fixes it and loads stock and rewards. Each entry then fills its slot, marked as
    /// the player's own when user matches the role uid or name. Example: "1:A:me,3:B:other" fills
    /// slot 1 as own and slot 3 as another member's.
    /// </summary>
    public void SetPanelInfo(string strItemInfo)
    {
        if (!string.IsNullOrEmpty(strItemInfo))
        {
            string[] strSingleUserTreasuryInfo = UtilTools.Split(strItemInfo, ',');
            int nLen = strSingleUserTreasuryInfo.Length;

            string strTreasuryItemIndex = string.Empty;

            int nTreasuryItemIndex = 0;

            string strItemId = string.Empty;

            string strUserId = string.Empty;

            for (int i = 0; i < nLen; ++i)
            {
                string[] strItemParam = UtilTools.Split(strSingleUserTreasuryInfo[i], ':');
                if (strItemParam == null || strItemParam.Length < 2)
                {
                    continue;
                }

                strTreasuryItemIndex = strItemParam[0].Trim();
                nTreasuryItemIndex = UtilTools.IntParse(strTreasuryItemIndex);

                strItemId = strItemParam[1].Trim();
                if (mCurTreasuryIndex < 0)
                {
                    // For the entry that sets the treasure, this also replaces nTreasuryItemIndex
                    // with the piece index from the item's config.
                    GetTreasuryItemIndex(strItemId, ref mCurTreasuryIndex, ref nTreasuryItemIndex);

                       GetTreasureItemInfo();
                    // 初始化奖励表格
                    InitRewardGrid(mCurTreasuryIndex);
                }

                strUserId = strItemParam[2].Trim();
                
                if (strUserId.Equals(ObjectManager.mRole.mstrUid) || strUserId.Equals(ObjectManager.mRole.Name))
                {
                    AddTreasuryPiece(nTreasuryItemIndex, strItemId, true, 0);
                }
                else
                {
                    AddTreasuryPiece(nTreasuryItemIndex, strItemId, false, 0);
                }
            }
        }
        else
        {
            GetTreasureItemInfo();
            InitRewardGrid(1);
        }

        if (!HaveTeam())
        {
            ShowMyHeader();
        }
    }


    /// <summary>
    /// Reads the bag item at a view and index. For a TreasurePlotScrap item whose strParamEx
    /// "treasure,piece" names the current treasure, it outputs the id, the total bag count for that
    /// id and the piece index. In every other case the outputs stay as the caller set them, so
    /// callers check strItemId for empty.
    /// </summary>
    private void GetTreasuryItem(int strViewId,  int strIndex, ref string strItemId, ref int nItemCount, ref int nTreasuryItemIndex)
    {
        PackItemInfo packItem = PackageDataManager.Instance.GetItemByIndex(strViewId,strIndex);
        if (packItem == null)
        {
            return;
        }

        ItemInfo itemInfo = ItemManager.GetItemInfo(packItem.itemId);
        if (itemInfo == null || itemInfo.iItemType != (int)eItemType.TreasurePlotScrap)
        {
            return;
        }

        if (string.IsNullOrEmpty(itemInfo.strParamEx))
        {
            return;
        }

        string[] strParam = itemInfo.strParamEx.Split(new char[] { ',' });
        if (strParam == null || strParam.Length < 2)
        {
            return;
        }

        int nTreasury = int.Parse(strParam[0]);

        if (nTreasury != mCurTreasuryIndex)
        {
            return;
        }

        strItemId = packItem.itemId;

        // This counts every stack with this id in the bag, not just the stack at strIndex.
        nItemCount = PackageDataManager.Instance.GetItemCountByItemId(strItemId);

        nTreasuryItemIndex = int.Parse(strParam[1]);
    }

    /// <summary>
    /// A new bag stack of the current treasure sets that item's stock to the total count by id.
    /// </summary>
    private void OnAddItem(int strViewId,int strIndex)
    {
        string strItemId = string.Empty;
        int nItemCount = 0;

        int nTreasuryItemIndex = 0;

        GetTreasuryItem(strViewId,strIndex, ref strItemId, ref nItemCount, ref nTreasuryItemIndex);

        if (string.IsNullOrEmpty(strItemId))
        {
            return;
        }

        UpdateMyTreasuryItemInfo(nTreasuryItemIndex, strItemId, nItemCount);
    }

    /// <summary>
    /// The item's stock is set to 0 while it is still in the bag.
    /// </summary>
    private void OnRemoveItem(int strViewId, int strIndex)
    {
        string strItemId = string.Empty;
        int nItemCount = 0;

        int nTreasuryItemIndex = 0;


        GetTreasuryItem(strViewId,strIndex, ref strItemId, ref nItemCount, ref nTreasuryItemIndex);
        if (string.IsNullOrEmpty(strItemId))
        {
            return;
        }

        UpdateMyTreasuryItemInfo(nTreasuryItemIndex, strItemId, 0);
    }

    /// <summary>
    /// Only changes to the "Amount" property alter stock; any other property change is ignored.
    /// </summary>
    private void OnChangeItem(int strViewId,int strIndex, string strPropName)
    {
        if (!strPropName.Equals("Amount"))
        {
            return;
        }

        string strItemId = string.Empty;
        int nItemCount = 0;
        int nTreasuryItemIndex = 0;
        GetTreasuryItem(strViewId,strIndex, ref strItemId, ref nItemCount, ref nTreasuryItemIndex);

        if (string.IsNullOrEmpty(strItemId))
        {
            return;
        }

        UpdateMyTreasuryItemInfo(nTreasuryItemIndex, strItemId, nItemCount);
    }

    private void OnTeamInfoChanged(RecordMode mode, Record<TeamMemRecord.TeamMemData> teamData, TeamMemRecord.TeamMemData item, int row)
    {
        if( this == null )
        {
            return;
        }

        // Headers are rebuilt only when members join, leave or the record is cleared; other record
        // changes leave them as they are.
        if (mode == RecordMode.ADD || mode == RecordMode.REMOVE || mode == RecordMode.CLEAR)
        {
            UpdateTeamInfo();
        }
        
    }




        /// <summary>
        /// 刷新队伍信息
        /// </summary>
    private void ShowMyHeader()
    {
        int nSex = 0;

        ModelInfo modelInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
        if (modelInfo != null)
        {
            nSex = modelInfo.iSex;
        }
        SetMemberHeader(0, ObjectManager.mRole.Name, ObjectManager.mRole.job, nSex);
    }

    /// <summary>
    /// Without a team, posts a local system line and sends nothing. Otherwise the input is trimmed,
    /// stripped of line breaks and word-filtered, the box is cleared, and the text goes out as chat
    /// subcommand 5. Input that is empty after trimming is neither sent nor cleared.
    /// </summary>
    private void SendTeamMessage()//SendMessage
    {
        if( !HaveTeam() )
        {
            ChatInfo chatinfo = new ChatInfo();
            chatinfo.type = ChatDataManager.ChatType.System;
            chatinfo.text = TextManager.GetUIString("UI231004");
            SetChatInfo(chatinfo);
            SetGrid();
            return;
        }
        string strMsg = string.Empty;
        strMsg = mInputMsg.value;
        strMsg = strMsg.Trim();
        if( string.IsNullOrEmpty(strMsg) )
        {
            return;
        }
        if( strMsg.IndexOf("\n") > -1)
        {
            strMsg = strMsg.Replace("\n", string.Empty);
        }
        strMsg = FilterManager.FilterWords(strMsg);
        if (mInputMsg != null)
        {
            mInputMsg.value = string.Empty;
        }
        // The text is sent in wide-string form.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, 5, 0, WideString.ToWideString(strMsg));
    }

    /// <summary>
    /// Ignores empty headers and the player's own header. The flag passed on is true when the local
    /// player sits in header 0, which UpdateTeamInfo fills with the member of duty 1.
    /// </summary>
    private void ClickRoleHead( int nIndex )
    {
        if (nIndex >= mListMemberBtn.Count)
        {
            return;
        }
        if( string.IsNullOrEmpty(mListMemberBtn[nIndex].name) )
        {
            return;
        }
        if(ObjectManager.mRole == null)
        {
            return;
        }
        if(mListMemberBtn[nIndex].name.Equals(ObjectManager.mRole.Name))
        {
            return;
        }

        TeamMemberInfo tmInfo = mListMemberBtn[nIndex];
        if( tmInfo == null )
        {
            return;
        }

        if (mListMemberBtn[0].name.Equals(ObjectManager.mRole.Name))
        {
            CreateTeamPanel.ClickMember(tmInfo, true);
        }
        else
        {
            CreateTeamPanel.ClickMember(tmInfo, false);
        }
    }
    // 添加碎片
    public void ServerAddTreasurePiece( string strItemId, string strUserName = "" )
    {
        int nTreasuryIndex = 0;
        int nTreasuryItemIndex = 0;

        GetTreasuryItemIndex(strItemId, ref nTreasuryIndex, ref nTreasuryItemIndex);
        if(nTreasuryIndex < 0 || nTreasuryItemIndex < 0 )
        {
            return;
        }
        if (ObjectManager.mRole == null)
        {
            return;
        }
        if (ObjectManager.mRole.Name.Equals(strUserName))
        {
            AddTreasuryPiece(nTreasuryItemIndex, strItemId, true, 0);
        }
        else
        {
            AddTreasuryPiece(nTreasuryItemIndex, strItemId, false, 0);
        }
    }

    /// <summary>
    /// Shows the item icon and quality frame in slot nIndex (1-based) and marks it filled. For the
    /// player's own piece, up to m_nIncrement is moved from stock into the slot, and the bag panel
    /// below is redrawn with the select highlight. Example: stock 35 and a cap of 20 give 20 in the
    /// slot and 15 left; stock 8 gives 8 and 0.
    /// </summary>
    public void AddTreasuryPiece( int nIndex, string strItemId, bool isAddSelf = false, int nItemCount = 0 )
    {
        if (mDicTreasuryItem == null)
        {
            return;
        }

        if (nIndex <= mListPiece.Count)
        {
            PieceGroup piece = mListPiece[nIndex - 1];

            Transform trans = null;

            Transform addSpriteTrans = null;

            trans = piece.btnAdd.transform.FindChild("texture");

            addSpriteTrans = piece.btnAdd.transform.FindChild("Sprite");

            // A slot without its texture or add sprite child returns before any state changes, so
            // it is not marked filled.
            if (trans == null || addSpriteTrans == null)
            {
                return;
            }

            UITexture texture = trans.gameObject.GetComponent<UITexture>();

            UISprite addSprite = addSpriteTrans.gameObject.GetComponent<UISprite>();

            if (texture == null || addSprite == null)
            {
                return;
            }

            texture.gameObject.SetActive(true);

            addSprite.gameObject.SetActive(false);

            string strIconPath = UtilsProp.GetItemIconPath(strItemId);

            SetItemIcon(texture, strIconPath);

            UISprite spriteIcon = piece.btnAdd.GetComponent<UISprite>();

            if (spriteIcon != null)
            {
                ItemInfo itemInfo = UtilsProp.GetItemInfo(strItemId, 0);
                if (itemInfo != null)
                {
                    int nValue = itemInfo.iColorLevel;
                    spriteIcon.spriteName = UtilTools.StringBuilder("quality", nValue);
                }
                else
                {
                    spriteIcon.spriteName = UtilTools.StringBuilder("quality", "0");
                }
            }
            

            // Kept so that ConfirmStartMatch and RemoveTreasuryPiece know which item the slot
            // holds.
            piece.strAddedItemId = strItemId;

            if (isAddSelf)
            {
                piece.isAddSelf = true;
                // 右下角信息面板数量更新
                if (mDicTreasuryItem.ContainsKey(nIndex) && mDicTreasuryItem[nIndex].ContainsKey(strItemId))
                {
                    if (mDicTreasuryItem[nIndex][strItemId] > m_nIncrement)
                    {
                        piece.nItemCount = m_nIncrement;
                    }
                    else
                    {
                        piece.nItemCount = mDicTreasuryItem[nIndex][strItemId];
                    }
                    
                    mDicTreasuryItem[nIndex][strItemId] -= piece.nItemCount;
                    Transform strans = piece.btnAdd.transform.FindChild("num");
                    if( strans != null )
                    {
                        UILabel lblCount = strans.GetComponent<UILabel>();
                        lblCount.text = piece.nItemCount.ToString();
                    }
                    
                    UpdateMyItemPanelInfo(nIndex, strItemId, mDicTreasuryItem[nIndex][strItemId], true);
                }

            }
            else
            {
                piece.isAddSelf = false;
            }
            piece.isAdded = true;
        }
    }

    /// <summary>
    /// Reverses AddTreasuryPiece: restores the empty add sprite and the "quality0" frame, and
    /// clears the filled flag. For the player's own piece, the slot's count goes back to stock and
    /// the bag panel is redrawn. Example: stock 15 plus 20 in the slot gives 35.
    /// </summary>
    public void RemoveTreasuryPiece( int nIndex )
    {
        if (mDicTreasuryItem == null)
        {
            return;
        }

        if(nIndex > 0 && nIndex <= mListPiece.Count)
        {
            PieceGroup piece = mListPiece[nIndex - 1];

            Transform trans = null;

            Transform addSpriteTrans = null;


            trans = piece.btnAdd.transform.FindChild("texture");

            addSpriteTrans = piece.btnAdd.transform.FindChild("Sprite");

            if (trans == null || addSpriteTrans == null)
            {
                return;
            }

            UITexture texture = trans.gameObject.GetComponent<UITexture>();

            UISprite addSprite = addSpriteTrans.gameObject.GetComponent<UISprite>();

            if (texture != null)
            {
                texture.gameObject.SetActive(false);
            }

            if (addSprite != null)
            {
                addSprite.gameObject.SetActive(true);
            }

            UISprite spriteIcon = piece.btnAdd.GetComponent<UISprite>();
            if (spriteIcon != null)
            {
                spriteIcon.spriteName = UtilTools.StringBuilder("quality", "0");
            }

            // Counts are returned only for the player's own pieces; slots filled by others only
            // lose their icon.
            if ( piece.isAddSelf )
            {
                piece.btnRemove.gameObject.SetActive(false);
                piece.isAddSelf = false;

                if (mDicTreasuryItem.ContainsKey(nIndex) && mDicTreasuryItem[nIndex].ContainsKey(piece.strAddedItemId))
                {
                    mDicTreasuryItem[nIndex][piece.strAddedItemId] += piece.nItemCount;
                    piece.nItemCount = 0;
                    Transform strans = piece.btnAdd.transform.FindChild("num");
                    if (strans != null)
                    {
                        UILabel lblCount = strans.GetComponent<UILabel>();
                        lblCount.text = string.Empty;
                    }
                 
                    UpdateMyTreasuryItemInfo(nIndex, piece.strAddedItemId, mDicTreasuryItem[nIndex][piece.strAddedItemId]);
                }

            }            

            piece.isAdded = false;
        }
    }

    /// <summary>
    /// True when any slot is filled, by the player or another member.
    /// </summary>
    private bool IsHaveTreasureAdded()
    {
        PieceGroup pieceGroup = null;
        for( int i = 0; i < mListPiece.Count; i++ )
        {
            pieceGroup = mListPiece[i];
            if( pieceGroup == null )
            {
                continue;
            }
            if( pieceGroup.isAdded )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds own stock from the bag's "PartItem" group. Each item with a valid treasure and
    /// piece index writes its stackNumber under its piece index, for any treasure.
    /// </summary>
    private void GetTreasureItemInfo()
    {
        Dictionary<string, PackItemInfo> dicTreasureItem = PackageDataManager.Instance.GetCertainKindOfItems("PartItem");
        
        if( dicTreasureItem == null )
        {
            return;
        }
        
        foreach(PackItemInfo itemInfo in dicTreasureItem.Values)
        {
            if( itemInfo == null )
            {
                continue;
            }

            int nTreasuryIndex = -1;
            int nTreasuryItemIndex = -1;

            GetTreasuryItemIndex(itemInfo.itemId, ref nTreasuryIndex, ref nTreasuryItemIndex);            
            if(nTreasuryIndex < 0 || nTreasuryItemIndex < 0 )
            {
                continue;
            }

            UpdateMyTreasuryItemInfo(nTreasuryItemIndex, itemInfo.itemId, itemInfo.stackNumber);
        }
    }

    /// <summary>
    /// Resets both outputs to -1, then fills them only for a TreasurePlotScrap item whose id occurs
    /// in the TreasurySeeking_ItemId config and whose strParamEx has two non-empty parts. Example:
    /// "2,3" gives treasure 2 and piece 3. The config check is a substring search over the whole
    /// string.
    /// </summary>
    public void GetTreasuryItemIndex(string strItemId, ref int nTreasuryIndex, ref int nTreasuryItemIndex)
    {
        nTreasuryItemIndex = -1;
        nTreasuryIndex = -1;
        ItemInfo itemInfo = ItemManager.GetItemInfo(strItemId);
        if (itemInfo == null || itemInfo.iItemType != (int)eItemType.TreasurePlotScrap)
        {
            return;
        }
        string strTreasurePlot = GameConfigManager.GetConfigDataById("TreasurySeeking_ItemId");
        if (strTreasurePlot.IndexOf(strItemId) <= -1)
        {
            return;
        }

        if (string.IsNullOrEmpty(itemInfo.strParamEx))
        {
            return;
        }

        string[] strParam = itemInfo.strParamEx.Split(new char[] { ',' });
        if (strParam == null || strParam.Length < 2)
        {
            return;
        }

        if (string.IsNullOrEmpty(strParam[0]) || string.IsNullOrEmpty(strParam[1]))
        {
            return;
        }

        nTreasuryIndex = int.Parse(strParam[0]);
        nTreasuryItemIndex = int.Parse(strParam[1]);
    }

    /// <summary>
    /// The first argument is used as the piece-index key (1..3); callers pass a piece index. It
    /// stores or adds the count and then redraws that slot's bag info.
    /// </summary>
    private void UpdateMyTreasuryItemInfo(int nTreasuryIndex, string strItemId, int nItemCount)
    {
        if (mDicTreasuryItem.ContainsKey(nTreasuryIndex))
        {
            if (mDicTreasuryItem[nTreasuryIndex].ContainsKey(strItemId))
            {
                mDicTreasuryItem[nTreasuryIndex][strItemId] = nItemCount;
            }
            else
            {
                mDicTreasuryItem[nTreasuryIndex].Add(strItemId, nItemCount);
            }
            UpdateMyItemPanelInfo(nTreasuryIndex, strItemId, nItemCount);
        }
    }

    /// <summary>
    /// Redraws the bag info under one slot. An empty id or a count of 0 or less clears the icon,
    /// shows "0" and a disabled add sprite. Otherwise it shows icon, count and quality, with the
    /// select mark only when isSelect. Afterwards the match controls are updated for the team
    /// state.
    /// </summary>
    private void UpdateMyItemPanelInfo(int nTreasuryIndex, string strItemId, int nItemCount, bool isSelect = false)
    {
        if (nTreasuryIndex > 3 || nTreasuryIndex < 1)
        {
            return;
        }

        PieceGroup piece = mListPiece[nTreasuryIndex - 1];
        if (piece == null)
        {
            return;
        }

        Transform textureTrans = null;
        Transform countTrans = null;
        Transform qualityTrans = null;
        Transform addSpriteTrans = null;
        Transform selectTrans = null;
        textureTrans = piece.btnItem.transform.FindChild("texture");
        countTrans = piece.btnItem.transform.FindChild("lblCount");
        qualityTrans = piece.btnItem.transform.FindChild("quality");
        addSpriteTrans = piece.btnAdd.transform.FindChild("Sprite");
        selectTrans = piece.btnItem.transform.FindChild("select");

        if (textureTrans == null || countTrans == null || qualityTrans == null || addSpriteTrans == null || selectTrans == null)
        {
            return;
        }
        
        UITexture texture = textureTrans.gameObject.GetComponent<UITexture>();

        UILabel lblCount = countTrans.gameObject.GetComponent<UILabel>();

        UISprite qualitySprite = qualityTrans.gameObject.GetComponent<UISprite>();

        UISprite addSprite = addSpriteTrans.gameObject.GetComponent<UISprite>();
        
        if (texture == null || lblCount == null || qualitySprite == null || addSprite == null )
        {
            return;
        }

        

        if (string.IsNullOrEmpty(strItemId) || nItemCount <= 0)
        {
            texture.gameObject.SetActive(false);
            lblCount.text = "0";
            piece.strPackItemId = string.Empty;
            qualitySprite.spriteName = UtilTools.StringBuilder("quality", "0");
            addSprite.spriteName = "disable";
        }
        else
        {
            piece.strPackItemId = strItemId;
            texture.gameObject.SetActive(true);
            string strIconPath = UtilsProp.GetItemIconPath(strItemId);
            SetItemIcon(texture, strIconPath);
            lblCount.text = nItemCount.ToString();
            int nQualityValue = 0;
            ItemInfo itemInfo = UtilsProp.GetItemInfo(strItemId, 0);
            if (itemInfo != null)
            {
                nQualityValue = itemInfo.iColorLevel;
            }
            if (isSelect)
            {
                selectTrans.gameObject.SetActive(true);
            }
            else
            {
                selectTrans.gameObject.SetActive(false);
            }
            qualitySprite.spriteName = UtilTools.StringBuilder("quality", nQualityValue);
            addSprite.spriteName = "enable";
        }

        
        // Counts the slots filled by the player. The match controls are hidden in a team or when
        // more than one own slot is filled, and shown otherwise.
        int nAddTreasureCount = 0; //添加到宝藏里的数量
        for(int i = 0; i < mListPiece.Count; ++i)
        {
            if(mListPiece[i].isAddSelf)
            {
                nAddTreasureCount++;
            }
        }

        if (HaveTeam())
        {
            ShowCrossServerTeamInfo(false);
        }
        else if (nAddTreasureCount > 1)
        {
            ShowCrossServerTeamInfo(false);
        }
        else
        {
            ShowCrossServerTeamInfo(true);
        }
    }

    /// <summary>
    /// 显示道具描述面板
    /// </summary>
    /// <param name="strItemId"></param>
    private void ShowItemDescription(string strItemId)
    {
        PackItemInfo itemInfo = PackageDataManager.Instance.GetFirstItemByItemId(strItemId);
        if (itemInfo != null)
        {
            GUIManager.ShowView<ItemTipPanel>(itemInfo);
        }
    }

    private void SetItemIcon(UITexture texture, string strIconPath)
    {
        if (string.IsNullOrEmpty(strIconPath))
        {
            return;
        }
        if (texture == null)
        {
            return;
        }

        UtilTools.SetMainTexture(texture, strIconPath);
    }

    /// <summary>
    /// Returns the first item for this piece that has positive stock, or empty. Dictionary
    /// enumeration order is not defined, so when two different items stock one piece, either may be
    /// picked.
    /// </summary>
    private string FindTreasuryItem(int nTreasuryIndex)
    {
        string strItemId = string.Empty;

        int nTreasuryItemCount = 0;

        if (mDicTreasuryItem.ContainsKey(nTreasuryIndex))
        {
            foreach (KeyValuePair<string, int> itemInfo in mDicTreasuryItem[nTreasuryIndex])
            {
                strItemId = itemInfo.Key;
                nTreasuryItemCount = itemInfo.Value;
                if (!string.IsNullOrEmpty(strItemId) && nTreasuryItemCount > 0)
                {
                    return strItemId;
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 更新队伍信息
    /// </summary>
    public void UpdateTeamInfo()
    {
        ClearMemberHeader();

        int nCount = TeamRecord.Data.Count;
        int nIndex = 0;
        int nInitDuty = 0;
        int nOtherDutyIndex = 1;

        for (nIndex = 0; nIndex < nCount; nIndex++)
        {
            TeamMemRecord.TeamMemData item = TeamRecord.Data[nIndex];

            if (item == null)
            {
                continue;
            }
            if (item.teamDuty == 1)
            {
                SetMemberHeader(nInitDuty, item.memName, item.job, item.sex, string.Empty, item.country, item.level, item.teamDuty);
            }
            else
            {
                SetMemberHeader(nOtherDutyIndex, item.memName, item.job, item.sex, string.Empty, item.country, item.level, item.teamDuty);
                nOtherDutyIndex++;
            }
        }

        if (HaveTeam())
        {
            ShowCrossServerTeamInfo(false);
        }
        else
        {
            ShowCrossServerTeamInfo(true);
        }
    }

    /// <summary>
    /// Header sprite is "pic_" plus job*2, minus 1 when sex is 1. Example: job 3 gives "pic_5" for
    /// sex 1 and "pic_6" otherwise. An index past the list is ignored.
    /// </summary>
    private void SetMemberHeader(int nHeaderIndex, string name, int job, int sex, string guildname = "", int country = 0, int level = 0, int duty = 0)
    {
        if (mListMemberBtn == null)
        {
            return;
        }
        int nLen = mListMemberBtn.Count;
        if (nHeaderIndex >= nLen)
        {
            return;
        }

        mListMemberBtn[nHeaderIndex].lblName.text = name;
        mListMemberBtn[nHeaderIndex].name = name;
        mListMemberBtn[nHeaderIndex].guildname = guildname;
        mListMemberBtn[nHeaderIndex].country = country;
        mListMemberBtn[nHeaderIndex].job = job;
        mListMemberBtn[nHeaderIndex].sex = sex;
        mListMemberBtn[nHeaderIndex].level = level;
        mListMemberBtn[nHeaderIndex].duty = duty;
        mListMemberBtn[nHeaderIndex].spritePic.spriteName = string.Format("pic_{0}", job * 2 + (sex == 1 ? -1: 0));
        mListMemberBtn[nHeaderIndex].spritePic.gameObject.SetActive(true);
    }

    /// <summary>
    /// 清理组队头像信息
    /// </summary>
    private void ClearMemberHeader()
    {
        int nLen = mListMemberBtn.Count;
        for (int i = 0; i < nLen; ++i)
        {
            if( string.IsNullOrEmpty(mListMemberBtn[i].name) )
            {
                continue;
            }
            mListMemberBtn[i].name = string.Empty;
            mListMemberBtn[i].guildname = string.Empty;
            mListMemberBtn[i].spritePic.spriteName = string.Empty;
            mListMemberBtn[i].spritePic.gameObject.SetActive(false);
            mListMemberBtn[i].lblName.text = string.Empty;
        }
    }

    /// <summary>
    /// At MAXCACHE rows, evicts the oldest row and pushes it back to the pool that matches its
    /// component. Then it pops a right-side row for the player's own message and a left-side row
    /// otherwise. The row is parented under the chat grid and its local transform reset, so
    /// Reposition alone decides where it goes.
    /// </summary>
    private ChatItemEx GetChatItem( ChatInfo info )
    {
        ChatItemEx itempsc;
        if (mListPrefabCache.Count >= MAXCACHE)
        {
            itempsc = mListPrefabCache[0];
            mListPrefabCache.Remove(itempsc);
            if (itempsc.GetComponent<RightChatItemEx>() != null)
            {
                PoolManager.PushPrefab((int)PoolObjHandle.ePoolObjType.RightChat, itempsc.gameObject);
            }
            else if (itempsc.GetComponent<LeftChatItemEx>() != null)
            {
                PoolManager.PushPrefab((int)PoolObjHandle.ePoolObjType.LeftChat, itempsc.gameObject);
            }
        }
        GameObject itemObj;
        if (info.IsMainPlayer)
        {
            itemObj = PoolManager.PopPrefab((int)PoolObjHandle.ePoolObjType.RightChat);
            Vector3 pos = Vector3.zero;
            pos.x = 57;
            pos.y = 0;
            pos.z = 0;
            itemObj.transform.localPosition = pos;
            itempsc = itemObj.GetComponent<RightChatItemEx>();
        }
        else
        {
            itemObj = PoolManager.PopPrefab((int)PoolObjHandle.ePoolObjType.LeftChat);
            itemObj.transform.localPosition = Vector3.zero;
            itempsc = itemObj.GetComponent<LeftChatItemEx>();
        }
        itemObj.transform.parent = mGridChat.transform;
        itemObj.transform.localScale = Vector3.one;
        itemObj.transform.localPosition = Vector3.zero;
        itemObj.transform.localRotation = Quaternion.identity;

        itemObj.gameObject.SetActive(true);
        mListPrefabCache.Add(itempsc);
        return itempsc;
    }

    /// <summary>
    /// 设置队伍的聊天信息
    /// </summary>
    /// <param name="info"></param>
    public void SetTeamChatInfo( ChatInfo info )
    {
        SetChatInfo(info);
        SetGrid();
    }

    /// <summary>
    /// 队伍的聊天记录
    /// </summary>
    private void ShowTeamChatHistory()
    {
        List<ChatInfo> infoList = ChatDataManager.GetShowList(ChatDataManager.ChatType.Team);
        foreach (ChatInfo info in infoList)
        {
            SetChatInfo(info);
        }
        SetGrid();
    }

    /// <summary>
    /// Binds the message to a row. The empty-chat hint is hidden once any message is shown.
    /// </summary>
    public void SetChatInfo(ChatInfo info)
    {
        ChatItemEx itempsc = GetChatItem(info);
        if( itempsc == null)
        {
            return;
        }
        itempsc.Data = info;
        if (mlblChatDes != null && mlblChatDes.gameObject.activeSelf)
        {
            mlblChatDes.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// If the chat grid is not yet initialized, layout waits 0.05 seconds on a named timer.
    /// </summary>
    private void SetGrid()
    {
        if( mGridChat.InitDone ) 
        {
            ResetGrid();
        }
        else
        {
            TimerManager.AddDelayTimer(TIMER_DELAY_UPDATE_GRID, 0.05f, OnDelayTimerChatGrid, 0);
        }
    }

    private void OnDelayTimerChatGrid( params object[] args )
    {
        ResetGrid();
    }

    /// <summary>
    /// Repositions the rows and sets the scroll bar to value 1, its end.
    /// </summary>
    private void ResetGrid()
    {
        mGridChat.Reposition();
        if(mScrollBar != null)
        {
            mScrollBar.value = 1;
        }
    }

    /// <summary>
    /// No record, no data or zero members all count as having no team.
    /// </summary>
    private bool HaveTeam()
    {
        if(TeamRecord == null || TeamRecord.Data == null || TeamRecord.Data.Count == 0)
        {
            return false;
        }
        return true;
    }

    #region Effect
    /// <summary>
    /// After TIME_DESTORY_PANEL seconds, TimerDestroyPanel calls Hiding, which hides the view
    /// without destroying it.
    /// </summary>
    public void StartDestroyTimer()
    {
        TimerManager.AddDelayTimer(TIMER_DESTRORY, TIME_DESTORY_PANEL, TimerDestroyPanel);
    }
    //隐藏宝藏界面
    private void TimerDestroyPanel()
    {
        Hiding();
    }

    private GameObject mObjEffect;

    private GameObject mObjUI;

    private GameObject mObjItemPack;

    /// <summary>
    /// Hides the main UI, shows the effect panel, and spawns the combine effect offset from the
    /// panel's world position on the UI layer. The treasure description label appears after 3
    /// seconds.
    /// </summary>
    public void PlayItemCombineEffect()
    {
        mObjUI.SetActive(false);

        if (!mObjEffect.activeInHierarchy)
        {
            mObjEffect.SetActive(true);
        }

        Vector3 localPosition = Vector3.zero;
        localPosition.x = mObjEffect.transform.position.x + 160f;
        localPosition.y = mObjEffect.transform.position.y + 80f;
        localPosition.z = mObjEffect.transform.position.z;
        UtilTools.InstantiateUIEffectLayer(mObjEffect.transform, EFFECT_TREASURE_COMBINE, Vector3.one * 390f, localPosition, null, LayerMask.NameToLayer("UI"), 1);

        const int DEEP_SORT = 3;
        TimerManager.AddDelayTimer(TIMER_DELAY_SHOW_TREASURYDES, DEEP_SORT, DelayTimerTreasuryDes);
    }

    private void DelayTimerTreasuryDes()
    {
        if (mlblTreasuryDes != null)
        {
            mlblTreasuryDes.gameObject.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// 展示跨服组队 与 邀请队友
    /// </summary>
    /// <param name="bShow"></param>
    private void ShowCrossServerTeamInfo(bool bShow)
    {
        if (bShow)
        {
            mBtnMatch.gameObject.SetActive(true);
            mTogCaptain.gameObject.SetActive(true);
            mTogPlayer.gameObject.SetActive(true);
            mObjTreasuryItems.transform.localPosition = mVecTreasuryItemsPos;
        }
        else
        {
            mBtnMatch.gameObject.SetActive(false);
            mTogCaptain.gameObject.SetActive(false);
            mTogPlayer.gameObject.SetActive(false);


            Vector3 vecPos = mVecTreasuryItemsPos;
            vecPos.x += (mBtnMatch.transform.localPosition.x - vecPos.x) / 4f;
            mObjTreasuryItems.transform.localPosition = vecPos;
        }
    }

    /// <summary>
    /// Returns the first configured range greater than nLastRange, skipping entries that do not
    /// parse. With "1,2,3,4": 0 gives 1, 2 gives 3, and 4 stays 4 because nothing is greater.
    /// </summary>
    private static int GetMatchRangeByLastRange(int nLastRange)
    {
        //匹配区域分几层，每层匹配时间内扩大匹配范围
        string strMatchRangeCfg = GameConfigManager.GetConfigDataById("TreasurySeeking_MatchRange"); ;//"1,2,3,4"
        string[] strArray = strMatchRangeCfg.Split(new char[] { ',' });

        int nMatchRange = 0;

        int nLen = strArray.Length;

        for (int i = 0; i < nLen; ++i)
        {
            if (int.TryParse(strArray[i], out nMatchRange) && nMatchRange > nLastRange)
            {
                return nMatchRange;
            }
        }

        return nLastRange;
    }

    #region 匹配相关
    /// <summary>
    /// Refused with a tip while another item is being matched. The type and range are only sent
    /// when the type is not NONE. Afterwards MatchingItemId records the item.
    /// </summary>
    public static void ReqTeamMatch(string strItemId, eTeamMatchType eType = eTeamMatchType.TVM_MATCH_POSITION_TYPE_NONE, int nMatchRange = 0)
    {
        if (!CanMatchTreasuryItem(strItemId))
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UITreasurySeeking7"), PromptType.Style.OK);
            return;
        }
        if (eType != eTeamMatchType.TVM_MATCH_POSITION_TYPE_NONE)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MATCH_STOREHOUSE, 0, strItemId, (int)eType, nMatchRange);
        }
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MATCH_STOREHOUSE, 0, strItemId);
        }
        MatchingItemId = strItemId;
    }

    //查詢匹配倒計時
    private void ReqTeamMatchLeftTime()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MATCH_STOREHOUSE, 1);
    }

    /// <summary>
    /// Sends the same request with the next larger range. CanMatchTreasuryItem allows this because
    /// the item equals MatchingItemId.
    /// </summary>
    public static void ExpandMatch(int nLastRange, eTeamMatchType eType, string strItemId)
    {
        ReqTeamMatch(strItemId, eType, GetMatchRangeByLastRange(nLastRange));
    }

    /// <summary>
    /// Shows count seconds as mm:ss by adding them to DateTime's minimum value. Example: 125 gives
    /// 02:05. Hours are dropped, so 3725 also shows 02:05. At 0 or below the idle icon returns and
    /// the timer is destroyed, which ends IsMatching unless MapMatch is active.
    /// </summary>
    private void OnMatchingCountDown(int count, params object[] args)
    {
        if (count > 0)
        {
            //匹配中
            DateTime dtTime = new DateTime();
            DateTime dtClone = dtTime.AddSeconds(count);

            if (mLblMatchCountDown != null)
            {
                mLblMatchCountDown.text = TextManager.GetString("UIBattlefield007", UtilTools.StringBuilder(dtClone.Minute.ToString("00"), ":", dtClone.Second.ToString("00")));
            }
            mSprtMatch.spriteName = "pipeizhong";
        }
        else
        {
            //没有匹配
            mLblMatchCountDown.text = string.Empty;
            mSprtMatch.spriteName = "gerenpipei";
            TimerManager.DestroyTimer(TIMER_MATCH_COUNTDOWN);
        }

    }

    /// <summary>
    /// Restarts the countdown from the new value, so repeated server updates never run two
    /// countdowns.
    /// </summary>
    public void SetMatchCountDownTime(int nTimeCountDown)
    {
        if(TimerManager.IsHaveTimer(TIMER_MATCH_COUNTDOWN))
        {
            TimerManager.DestroyTimer(TIMER_MATCH_COUNTDOWN);
        }
        TimerManager.AddTimerCount(TIMER_MATCH_COUNTDOWN, nTimeCountDown, OnMatchingCountDown);
    }

    /// <summary>
    /// Clears the countdown and the matched item, so CanMatchTreasuryItem accepts any item again.
    /// </summary>
    public void CancelTeamMatch()
    {
        TimerManager.DestroyTimer(TIMER_MATCH_COUNTDOWN);
        mLblMatchCountDown.text = string.Empty;
        mSprtMatch.spriteName = "gerenpipei";
        TimerManager.DestroyTimer(TIMER_MATCH_COUNTDOWN);
        MatchingItemId = string.Empty;
    }
    #endregion

    /// <summary>
    /// Cross-server sends room subcommand 5, single-server sends dig subcommand 11; both send 0.
    /// </summary>
    public static void ReqCancelAutoNextEntry()
    {
        if(IsCrossTreasury)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MATCH_STOREHOUSE_ROOM, 5, 0);
        }
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DIG_TREASURE, 11, 0);
        }
        
    }

    /// <summary>
    /// Always stops hang-up and closes an open prompt. The prompt is rescheduled one second later
    /// only when asked for, when IsShowAutoSeekingPrompt allows it, and when no earlier delay is
    /// pending.
    /// </summary>
    public static void ShowAutoSeekingPrompt(bool isShow)
    {
        //关闭挂机
        HangUpManager.CloseHangup();

        //检查自动寻宝面板是否存在
        if(GUIManager.HasView<AutoSeekingPrompt>())
        {
            GUIManager.DestroyView<AutoSeekingPrompt>();
        }

        if(isShow && IsShowAutoSeekingPrompt() && !TimerManager.IsHaveTimer(TIMER_DELAY_SHOW_AUTO_PROMPT))
        {
            //延时1秒弹出自动寻宝界面。等到可以挂机的时候再弹出挂机界面。
            TimerManager.AddDelayTimer(TIMER_DELAY_SHOW_AUTO_PROMPT, 1, DelayTimerShowAutoSeekingPrompt);
        }
    }

    /// <summary>
    /// Shows the prompt, turns hang-up on, and removes its own timer so a later
    /// ShowAutoSeekingPrompt can schedule again.
    /// </summary>
    public static void DelayTimerShowAutoSeekingPrompt()
    {
        GUIManager.ShowView<AutoSeekingPrompt>();

        //启用挂机
        HangUpManager.SetHangUp();
        TimerManager.DestroyTimer(TIMER_DELAY_SHOW_AUTO_PROMPT);
    }

    /// <summary>
    /// 是否是拼图匹配
    /// </summary>
    /// <returns></returns>
    public static bool IsMatching()
    {
        if (FastFunctionManager.GetFunctionActive(FastFunctionManager.FunctionType.MapMatch) || TimerManager.IsHaveTimer(TIMER_MATCH_COUNTDOWN))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Refuses only when matching is active for a different item; matching the same item again is
    /// allowed.
    /// </summary>
    public static bool CanMatchTreasuryItem(string strItemId)
    {
        if (IsMatching() && strItemId != MatchingItemId)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 检查是否是组队寻宝(单服)或者
    /// </summary>
    /// <returns></returns>
    public static bool IsShowAutoSeekingPrompt()
    {
        if(!IsCrossTreasury)
        {
            //微端藏宝逻辑 需下面的宝藏相关操作
            TeamMemRecord teamMemRec = MonoSingleton<Global>.Instance.Get<TeamMemRecord>();
            if (teamMemRec != null)
            {
                int memberCount = teamMemRec.Data.Count;
                TeamMemRecord.TeamMemData item;
                for (int i = 0; i != memberCount; i++)
                {
                    item = teamMemRec.Data[i];
                    if (item == null)
                    {
                        continue;
                    }
                    if (ObjectManager.mRole.Name.Equals(item.memName))
                    {
                        //煤是队长，则不需 开启自动寻宝
                        if (item.teamDuty == 1)
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
        }
        else
        {
            eTeamMatchType eType = (eTeamMatchType)TeamDuty;
            if(eType == eTeamMatchType.TVM_MATCH_POSITION_TYPE_MEMBER)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 队伍排名改变，是否显示自动挂机弹窗
    /// </summary>
    /// <param name="nDuty"></param>
    public static void SetCrossTeamDuty(int nDuty)
    {
        IsCrossTreasury = true;
        TeamDuty = nDuty;
        ShowAutoSeekingPrompt(true);
    }

    /// <summary>
    /// Creates the panel with its UI hidden if it is not open, then runs
    /// On_TreasurySeekingPanel_DIGTREASURE_UNITE on it.
    /// </summary>
    public static void PlayTreasureCombineEffect()
    {
        IsNeedPlayCombineEffect = false;
        if (!GUIManager.HasView<TreasurySeekingPanel>())
        {
            GUIManager.ShowView<TreasurySeekingPanel>((int)SHOW_FLAG.HIDE_UI);
        }
        GUIManager.CallViewFunc<TreasurySeekingPanel>(On_TreasurySeekingPanel_DIGTREASURE_UNITE);
    }
    /// <summary>
    /// Runs only when args is not null, then plays the combine effect and starts the timed hide on
    /// the instance.
    /// </summary>
    private static void On_TreasurySeekingPanel_DIGTREASURE_UNITE(IView view, params object[] args)
    {
        if(view == null)
        {
            return;
        }

        if (args != null)
        {
            TreasurySeekingPanel treasureSeek = null;

            treasureSeek = view as TreasurySeekingPanel;
            if (treasureSeek != null)
            {
                treasureSeek.PlayItemCombineEffect();
                treasureSeek.StartDestroyTimer();
            }
        }
    }

    /// <summary>
    /// 是否是遭遇寻宝的场景
    /// </summary>
    /// <returns></returns>
    public static bool IsTreasurySeekingScene()
    {
        return GameSceneManager.mode == SceneMode.MapMath;
    }

    /// <summary>
    /// 重置挂机点
    /// </summary>
    public static void ResetHangupPosition(float x, float z)
    {
        if(TimerManager.IsHaveTimer(TIMER_DELAY_RESET_HANGUP_POS))
        {
            TimerManager.DestroyTimer(TIMER_DELAY_RESET_HANGUP_POS);
        }
        
        TimerManager.AddDelayTimer(TIMER_DELAY_RESET_HANGUP_POS, 1.0f, DelayTimerResetHangupPos, x, z);
    }
    /// <summary>
    /// Both arguments are unboxed as float, so callers must pass float values.
    /// </summary>
    private static void DelayTimerResetHangupPos(params object[] args)
    {
        if (args != null && args.Length >= 2)
        {
            Vector3 pos = ObjectManager.mRole.Position;
            pos.x = (float)args[0];
            pos.z = (float)args[1];

            HangUpManager.ResetHangUpPosition(pos);
        }
    }

    /// <summary>
    /// 界面上展示所有寻宝道具碎片
    /// </summary>
    private void ShowTreasureItemInPack()
    {
        m_GridPackItem.ClearCustomGrid();
        DictionaryEx<string, PackItemInfo> itemDll = PackageDataManager.Instance.GetCertainItemTypeOfItems((int)eItemType.TreasurePlotScrap);

        for( int i = 0; i < itemDll.Count; i++ )
        {
            m_GridPackItem.AddCustomData(itemDll[itemDll.mList[i]]);
        }
        m_GridPackItem.UpdateCustomView();
    }

    /// <summary>
    /// Each row draws its PackItemInfo through ItemObjectShow and gets a click handler.
    /// </summary>
    private void OnPackItemGridChange(UIGridItem item)
    {
        if( item == null )
        {
            return;
        }

        item.gameObject.SetActive(true);

        PackItemInfo itemInfo = item.oData as PackItemInfo;
        ItemObjectShow.SingleItemShow(itemInfo, item.transform, 0, null, false, 0f, 0f);

        UIEventListener.Get(item.gameObject).onClick = OnClickPackItem;
    }

    /// <summary>
    /// Sends dig subcommand 0 with the clicked item's id, the same message OnClick sends for the
    /// first placed piece.
    /// </summary>
    private void OnClickPackItem(GameObject go)
    {
        UIGridItem item = NGUITools.FindInParents<UIGridItem>(go);
        if(item == null)
        {
            return;
        }

        PackItemInfo packItemInfo = item.oData as PackItemInfo;
        if (packItemInfo != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DIG_TREASURE, 0, packItemInfo.itemId);
        }
    }

    /// <summary>
    /// Callback for GUIManager.CallViewFunc that calls SetButtons on an ItemTipPanel.
    /// </summary>
    private void OnCallItemTipPanel(IView view, params object[] args)
    {
        ItemTipPanel itemPanel = view as ItemTipPanel;
        if (itemPanel != null)
        {
            itemPanel.SetButtons();
        }
    }
}
