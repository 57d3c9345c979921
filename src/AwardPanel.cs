/*
 * Drives a pop-up reward panel with four local tabs (login, level, online-time and monthly sign-in
 * rewards) and a server-fed list of dynamic activities. Local rewards come from rows of the
 * player's "festival_sub_rec" record, matched against award definitions parsed from two XML
 * configs in OnConfigLoaded, then sorted and pushed into grids by FreshAwardView. Dynamic
 * activities follow a request chain over one custom message: OnShow asks for the list, a tab click
 * asks for info, and the info reply asks for sub-info and, for rank activities, both rank lists.
 * isCanClick blocks tab clicks while a request is pending and reply handlers set it again, and
 * mActiviID lets replies for a tab the user has left be dropped. OnShow registers every callback
 * and OnHide undoes each one, so the two must stay paired.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using SysUtils;
using UnityEngine;
using com.dorlemex.chosen.structs;


/// <summary>
/// Implements the panel lifecycle (OnCreate, OnStart, OnShow, OnHide, OnDestroy) and the IRecord
/// row callbacks through which the player record system reports changes to "festival_sub_rec".
/// </summary>
public class AwardPanel : IView, IRecord
{
    private UISprite mbtnClose;//关闭按钮
    //登陆领取和等级奖励
    private UIPanel mLLPanel;
    private UIGrid mLLGrid;
    // 在线时间奖励
    private GameObject mStayUI;
    /// <summary>
    /// Static so the static UpdateStayTime can write the elapsed time into it; OnDestroy nulls it,
    /// and UpdateStayTime checks for null and for an active object before writing.
    /// </summary>
    public static UILabel mlblStayTime;
    private UIGrid mStayGrid = null;
    //签到礼
    private GameObject mSignInUI;

    private UISprite mLine;
    private UILabel mlblSignedDate;
    private UIButton mFastSign;
    private UIGrid mSignInGrid;
    private UIGrid mBtnView;                    //活动列表
    private UIGrid mNormalView;                 //点将活动任务列表
    private UIGrid mRankView;                   //冲级活动任务列表
    private UIGrid mRoleView;                   //等级排行榜
    /// <summary>
    /// Seeded into PlayerPrefs under mKeyCommentDay only when that key is absent; OnSignRequest
    /// opens the comment panel when the signed-day count equals the stored value.
    /// </summary>
    private const int mConstFirstCommentDay = 5; //使用上评价功能的开始天数

    /// <summary>
    /// True while the sign-in status reply reports an unsigned day; OnRefRedPoint turns it into the
    /// sign-in tab's badge state.
    /// </summary>
    private bool isSing = false;

    private GameObject m_pan1;
    private GameObject m_pan2;
    /// <summary>
    /// Cache behind the itemRecord property, filled on first use.
    /// </summary>
    private PlanPanelRecord planRecord;
    private GameObject m_panVipRight;
    private UILabel m_lblVipRight;
    private UIButton m_btnRightClose;
    private UILabel mlblBuyDesc;
    /// <summary>
    /// Current player taken in OnStart; every read of "festival_sub_rec" goes through it, so OnShow
    /// skips the row replay while it is null.
    /// </summary>
    private IGameSceneObj mPlayer;
    /// <summary>
    /// Claimable counts (awardCondition 1) per reward type, rebuilt from the record on each show
    /// and lowered by OnAwardGet on a successful claim; the level and stay counts drive the badges
    /// of tabs -1 and -2.
    /// </summary>
    private int mGetableLoginAward;
    private int mGetableLevelAward;
    private int mGetableStayAward;
    /// <summary>
    /// mYear and mMounth are taken from local time when the sign-in tab opens and build the sign-in
    /// config keys; mDay is the list index marked as today's unsigned entry by the last status
    /// reply.
    /// </summary>
    private int mYear;
    private int mMounth;
    private int mDay;
    /// <summary>
    /// PlayerPrefs keys built from the app id and the role name, so each role on a device keeps its
    /// own comment state and trigger day.
    /// </summary>
    private string mKeyCommentCom;
    private string mKeyCommentDay;
    /// <summary>
    /// Id of the dynamic activity last picked from the tab list; replies that carry a different id
    /// are ignored, and OnClick opens the description frame only while it is positive.
    /// </summary>
    private int mActiviID;
    /// <summary>
    /// 1 for a normal activity and 2 for a rank activity, set by ShowActiviStateInfo; it decides
    /// which grid the reward list fills and whether claim replies are applied.
    /// </summary>
    private int mActiviType;
    private UILabel m_lblActiviName;
    private UILabel m_lblActiviTime;
    private UILabel m_lblActiveCountDown;
    private UILabel m_selfRank;
    private GameObject mSetctivityNormal;
    private GameObject mSetctivityRank;
    private GameObject mSetctivity;
    /// <summary>
    /// Gate for tab clicks, cleared when a server request is sent and set again by the reply
    /// handlers.
    /// </summary>
    private bool isCanClick = true;
    /// <summary>
    /// Tens and units month sprites of the sign-in title; the first is hidden for months 1 to 9.
    /// </summary>
    private UISprite[] mSpMounth = new UISprite[2];
    /// <summary>
    /// Rewards of the selected activity keyed by reward Id; mActiviRewardDatas is the ordered list
    /// handed to the grid, and the three numbered lists are the per-state buckets used to build
    /// that order.
    /// </summary>
    private Dictionary<int, object> mActiviRewardList = new Dictionary<int, object>();
    private List<object> mActiviRewardDatas = new List<object>();
    private Dictionary<int, object> mActiviStateList = new Dictionary<int, object>();
    private List<object> mActiviStateDatas = new List<object>();
    private List<object> mActiviRewardDatas1 = new List<object>();
    private List<object> mActiviRewardDatas2 = new List<object>();
    private List<object> mActiviRewardDatas3 = new List<object>();
    /// <summary>
    /// Scratch list reused by UpdateActiviNormalItem for each row it draws.
    /// </summary>
    private List<object> mTempReward = new List<object>();
    private List<object> mTempReward2 = new List<object>();
    /// <summary>
    /// -1 while no local tab is open, else 0 to 3 as set by FreshAwardView; on_record_single_grid
    /// only redraws the tab that matches it.
    /// </summary>
    private int currentTab = -1;
    private List<object> mLoginAward = new List<object>();
    private List<object> mLevelAward = new List<object>();
    private List<object> mSignInAawrd = new List<object>();
    /// <summary>
    /// Holds the award and sign-in definitions parsed in OnConfigLoaded; mAwardData is keyed by the
    /// award key in column 5 of the record, mSignInData by "year/month/day" strings.
    /// </summary>
    private AwardDataManager awardDataManager = new AwardDataManager();
    /// <summary>
    /// Activity description from the info reply, shown in the side frame when the description label
    /// is clicked.
    /// </summary>
    private string mActiviDesc = string.Empty;
    /// <summary>
    /// Per-reward progress counts from the activity info reply, keyed by reward Id;
    /// UpdateActiviNormalItem puts a count in place of "@" in m_StatusName.
    /// </summary>
    private Dictionary<int, object> mTempReward3 = new Dictionary<int, object>();
    /// <summary>
    /// Static so UpdateStayTime can check the online-time thresholds without a panel instance;
    /// OnDestroy clears it but keeps the list object.
    /// </summary>
    public static List<object> mStayAward = new List<object>();

    /// <summary>
    /// Sub-command codes sent right after CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY; the declaration order
    /// fixes the values 0 to 5, so entries must not be reordered.
    /// </summary>
    public enum ActiviStateType_C
    {
        CS_DYNAMIC_ACT_LIST = 0,            //请求活动列表
        CS_DYNAMIC_ACT_INFO,                //请求活动信息
        CS_DYNAMIC_ACT_SUB_INFO,            //请求子活动信息
        CS_DYNAMIC_ACT_GET_AWARD,           //领取奖励
        CS_DYNAMIC_ACT_GET_RANK_LIST,       //获取排行榜
        CS_DYNAMIC_ACT_GET_MYSELF_RANK,     //获取自己的排行
    }

    /// <summary>
    /// Reply type codes that RespondActivityListen reads from argument 2; they follow the same
    /// order as the request codes.
    /// </summary>
    public enum ActiviStateType_S
    {
        SC_DYNAMIC_ACT_LIST = 0,        //活动列表
        SC_DYNAMIC_ACT_INFO,            //活动信息
        SC_DYNAMIC_ACT_SUB_INFO,        //子活动信息
        SC_DYNAMIC_ACT_GET_AWARD,       //领取奖励是否可领取反馈
        SC_DYNAMIC_ACT_GET_RANK_LIST,   //获取排行榜反馈
        SC_DYNAMIC_ACT_GET_MYSELF_RANK,  //获取自己的排行
    }


    /// <summary>
    /// Claim state stored in ActiviRewardInfo.IsPick; only ACT_AWARD_STATE_CAN enables the claim
    /// button, and reward lists are ordered CAN, CANNOT, then the rest.
    /// </summary>
    public enum GetAwardState
    {
        ACT_AWARD_STATE_UNKOWN = 0,     //无
        ACT_AWARD_STATE_CANNOT,         //不可领取
        ACT_AWARD_STATE_GOT,            //已领取
        ACT_AWARD_STATE_CAN,            //可领取
    }

    /// <summary>
    /// Passes the view name to the base and sets the view's display flags; maskSize is a Vector3 of
    /// 980 by 570 with z left at zero.
    /// </summary>
    public AwardPanel()
        : base("AwardPanel")
    {
        bBlur = true;
        isPop = true;
        isSound = true;
        isHideMainView = true;
        bEarlyZ = true;
        Vector3 blurMaskSize = Vector3.zero;
        blurMaskSize.x = 980;
        blurMaskSize.y = 570;
        this.maskSize = blurMaskSize;
    }
    public override void OnShow()
    {
        base.OnShow();
        // OnHide nulls these four grids, so every show after the first looks them up again by the
        // same paths OnStart used.
        if (mBtnView == null)
            mBtnView = GetChild<UIGrid>("VIPView/Grid");
        if (mNormalView == null)
            mNormalView = GetChild<UIGrid>("ActiviStatePanel/ActiviStateType1/Panel/Grid");
        if (mRankView == null)
            mRankView = GetChild<UIGrid>("ActiviStatePanel/ActiviStateType2/Panel_1/Grid");
        if (mRoleView == null)
            mRoleView = GetChild<UIGrid>("ActiviStatePanel/ActiviStateType2/Panel_2/Grid");
        RecordSystem.RegistRecordCallback("festival_sub_rec", this);
        CustomSystem.RegistCustomCallback(415, OnAwardGet);
        CustomSystem.RegistCustomCallback(1100, OnSignRequest);
        CustomSystem.RegistCustomCallback(416, ServerRedPushCallBack);


        // The lists and counters are emptied before the rows are replayed; without this a second
        // show would hold each reward twice.
        mLoginAward.Clear();
        mLevelAward.Clear();
        mStayAward.Clear();
        mSignInAawrd.Clear();
        mGetableLoginAward = 0;
        mGetableLevelAward = 0;
        mGetableStayAward = 0;

        // Replays every existing row through on_record_add_row as if it had just been added, which
        // rebuilds the three reward lists and the claimable counts from the current record.
        if (mPlayer != null && mPlayer.FindRecord("festival_sub_rec"))
        {
            int nRow = 0;
            nRow = mPlayer.GetRecordRows("festival_sub_rec");

            if (nRow > 0)
            {
                on_record_add_row("festival_sub_rec", 0, nRow);
            }
        }

        // When both config flags are set, seeds the per-role comment keys: the comment state
        // starts at 0 and the trigger day at mConstFirstCommentDay, and values already stored are
        // kept.
        if (Config.bisOpenCommentValue && Config.bAppStore)
        {
            mKeyCommentCom = "AwardPanel" + Config.strAppStoreID + ObjectManager.mRole.RoleName + "Com";
            mKeyCommentDay = "AwardPanel" + Config.strAppStoreID + ObjectManager.mRole.RoleName + "Days";

            if (!PlayerPrefs.HasKey(mKeyCommentCom))
            {
                PlayerPrefs.SetInt(mKeyCommentCom, 0);
            }
            if (!PlayerPrefs.HasKey(mKeyCommentDay))
            {
                PlayerPrefs.SetInt(mKeyCommentDay, mConstFirstCommentDay);
            }

        }

        //活动红点
        itemRecord.RegistCallback(OnPlanChanged);
        // The reply handler is registered before the list request (sub-command 0,
        // CS_DYNAMIC_ACT_LIST) goes out, so it is in place when the answer comes back.
        CustomSystem.RegistCustomCallback(205, RespondActivityListen);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 0, 1);
        // Opens on the sign-in tab, which sends its own status request; the section stays hidden
        // until OnSignRequest answers.
        FreshAwardView(3);

    }

    /// <summary>
    /// Sets the badge state of the three local tabs from the counters and isSing and pushes each to
    /// the tab grid. It returns at once until the list reply has filled mActiviStateList, so calls
    /// from on_record_add_row before then change nothing. Pairs used: -3 gets 22 or 21, -1 gets 18
    /// or 17, -2 gets 20 or 19; UpdateActiviStateBtnItem shows the badge only for 2, 18, 20 and 22.
    /// </summary>
    private void OnRefRedPoint()
    {
        if (mActiviStateList.Count == 0)
            return;

        if (mActiviStateList.ContainsKey(-3))
        {
            ActiviStateList tempActiviState = mActiviStateList[-3] as ActiviStateList;
            if (isSing)
            {
                tempActiviState.IsRed = 22;
            }
            else
            {
                tempActiviState.IsRed = 21;
            }
            mBtnView.UpdateCustomData(tempActiviState);
        }

        if (mActiviStateList.ContainsKey(-1))
        {
            ActiviStateList tempActiviState = mActiviStateList[-1] as ActiviStateList;
            // A negative counter matches neither branch, so the tab keeps its previous state.
            if (mGetableLevelAward == 0)
            {
                tempActiviState.IsRed = 17;
            }
            else if (mGetableLevelAward > 0)
            {
                tempActiviState.IsRed = 18;
            }
            mBtnView.UpdateCustomData(tempActiviState);
        }

        if (mActiviStateList.ContainsKey(-2))
        {
            ActiviStateList tempActiviState = mActiviStateList[-2] as ActiviStateList;
            if (mGetableStayAward == 0)
            {
                tempActiviState.IsRed = 19;
            }
            else if (mGetableStayAward > 0)
            {
                tempActiviState.IsRed = 20;
            }
            mBtnView.UpdateCustomData(tempActiviState);
        }
    }

    //回调响应
    private void OnPlanChanged(RecordMode mode, Record<PlanPanelRecord.PlanPanelData> teamData, PlanPanelRecord.PlanPanelData item, int row)
    {
        if (this == null)
            return;

        //红点处理
        if (mActiviStateList.ContainsKey(item.id))
        {
            ActiviStateList tempActiviState = mActiviStateList[item.id] as ActiviStateList;
            if (tempActiviState != null)
            {
                if (itemRecord.QueryMemByIdIsRed(tempActiviState.Id))
                {
                    tempActiviState.IsRed = 2;
                }
                else
                {
                    tempActiviState.IsRed = 0;
                }
                mBtnView.UpdateCustomData(tempActiviState);
            }
        }
    }

    /// <summary>
    /// Undoes everything OnShow registered, drops the countdown timer and resets the tab state so
    /// the next show starts clean. The grid references are nulled here, and OnShow fetches them
    /// again.
    /// </summary>
    public override void OnHide()
    {
        RecordSystem.UnRegistRecordCallback("festival_sub_rec", this);
        CustomSystem.UnRegistCustomCallback(415, OnAwardGet);
        CustomSystem.UnRegistCustomCallback(1100, OnSignRequest);
        CustomSystem.UnRegistCustomCallback(416, ServerRedPushCallBack);

        //移除活动监听
        CustomSystem.UnRegistCustomCallback(205, RespondActivityListen);
        TimerManager.DestroyTimer("AwardPanel");
        mActiviStateList.Clear();
        mActiviRewardDatas.Clear();
        mActiviRewardDatas1.Clear();
        mActiviRewardDatas2.Clear();
        mActiviRewardDatas3.Clear();
        mActiviStateDatas.Clear();
        mActiviRewardList.Clear();
        mTempReward.Clear();
        mTempReward2.Clear();
        mTempReward3.Clear();
        mBtnView = null;
        mNormalView = null;
        mRankView = null;
        mRoleView = null;
        itemRecord.UnRegistCallback(OnPlanChanged);

        currentTab = -1;
        isSing = false;
        base.OnHide();
    }

    /// <summary>
    /// Handles pushed badge updates whose fields start at argument 2. Only type 5 is acted on: the
    /// sign-in tab (-3) becomes 22 when the next int is nonzero and 21 when it is zero. isSing is
    /// not changed, so a later OnRefRedPoint reapplies its own value.
    /// </summary>
    private void ServerRedPushCallBack(VarList args)
    {
        int argsIndex = 2;

        int type = args.GetInt(argsIndex);
        if (type == 5)
        {
            bool isRed = args.GetInt(argsIndex + 1) == 0 ? false : true;
            if (mActiviStateList.ContainsKey(-3))
            {
                ActiviStateList tempActiviState = mActiviStateList[-3] as ActiviStateList;
                if (isRed)
                {
                    tempActiviState.IsRed = 22;

                }
                else
                {
                    tempActiviState.IsRed = 21;
                }
                mBtnView.UpdateCustomData(tempActiviState);
            }
        }
    }

    /// <summary>
    /// Looks up each widget once by its path under the panel and binds the grid callbacks; the
    /// activity section and both of its title bars start hidden. It also caches the current player
    /// that OnShow and the record callbacks read from.
    /// </summary>
    public override void OnStart()
    {
        //关闭按钮
        mbtnClose = GetChild<UISprite>("UIFrame/CloseButton");

        //登陆领取和等级奖励
        mLLPanel = GetChild<UIPanel>("LoginAndLevelUI");
        mLLGrid = GetChild<UIGrid>("LoginAndLevelUI/Grid");
        mLLGrid.BindCustomCallBack(UpdateAwardItem);
        mLLGrid.fnonClickSubItem = ClickSubItem;

        m_pan1 = GetChild("ActiviStatePanel/Title");
        m_pan2 = GetChild("ActiviStatePanel/Title2");
        m_pan1.gameObject.SetActive(false);
        m_pan2.gameObject.SetActive(false);

        //在线时间奖励
        mStayUI = GetChild("StayUI");
        mlblStayTime = GetChild<UILabel>("StayUI/StayingTime/Back/Label");
        mStayGrid = GetChild<UIGrid>("StayUI/Panel/Grid");
        mStayGrid.BindCustomCallBack(UpdateAwardItem);
        mStayGrid.fnonClickSubItem = ClickSubItem;

        //签到礼
        mSignInUI = GetChild("SignInUI");
        mSpMounth[0] = GetChild<UISprite>("SignInUI/Title/Month1");
        mSpMounth[1] = GetChild<UISprite>("SignInUI/Title/Month2");
        mLine = GetChild<UISprite>("SignInUI/Title/Line1");
        mlblSignedDate = GetChild<UILabel>("SignInUI/Signed");
        mFastSign = GetChild<UIButton>("SignInUI/Title/FastSign");
        // Stays disabled until a sign-in status reply reports an unsigned day.
        mFastSign.isEnabled = false;
        mSignInGrid = GetChild<UIGrid>("SignInUI/Panel/Grid");
        mSignInGrid.BindCustomCallBack(UpdateSignInItem);
        mSignInGrid.SelectItem = ClickSignInItem;
        mSignInGrid.StartCustom();

        mBtnView = GetChild<UIGrid>("VIPView/Grid");
        mBtnView.enabled = true;
        mBtnView.BindCustomCallBack(this.UpdateActiviStateBtnItem);
        mBtnView.SelectItem = this.ClickActiviStateBtnItem;
        mBtnView.StartCustom();

        mNormalView = GetChild<UIGrid>("ActiviStatePanel/ActiviStateType1/Panel/Grid");
        mNormalView.enabled = true;
        mNormalView.BindCustomCallBack(this.UpdateActiviNormalItem);
        mNormalView.fnonClickSubItem = this.ClickActiviNormalItem;
        mNormalView.StartCustom();

        mRankView = GetChild<UIGrid>("ActiviStatePanel/ActiviStateType2/Panel_1/Grid");
        mRankView.enabled = true;
        mRankView.BindCustomCallBack(this.UpdateActiviRankItem);
        mRankView.fnonClickSubItem = this.ClickActiviRankItem;
        mRankView.StartCustom();

        mRoleView = GetChild<UIGrid>("ActiviStatePanel/ActiviStateType2/Panel_2/Grid");
        mRoleView.enabled = true;
        mRoleView.BindCustomCallBack(this.UpdateActiviRoleItem);
        mRoleView.SelectItem = this.ClickActiviRoleItem;
        mRoleView.StartCustom();

        m_panVipRight = GetChild("ActiviStatePanel/UIFrameRight");
        m_lblVipRight = GetChild<UILabel>("ActiviStatePanel/UIFrameRight/NoticContent/VipVaule2");
        m_btnRightClose = GetChild<UIButton>("ActiviStatePanel/UIFrameRight/CloseButton");

        m_lblActiviName = GetChild<UILabel>("ActiviStatePanel/Title/TitleLabel");
        m_lblActiviTime = GetChild<UILabel>("ActiviStatePanel/Title/BuyCondition");
        m_lblActiveCountDown = GetChild<UILabel>("ActiviStatePanel/Title/CountDown");
        m_selfRank = GetChild<UILabel>("ActiviStatePanel/ActiviStateType2/SelfRank");

        mSetctivityNormal = GetChild("ActiviStatePanel/ActiviStateType1");
        mSetctivityRank = GetChild("ActiviStatePanel/ActiviStateType2");
        mSetctivity = GetChild("ActiviStatePanel");
        mSetctivity.SetActive(false);

        mlblBuyDesc = GetChild<UILabel>("ActiviStatePanel/Title/labDesc");

        mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
    }

    /// <summary>
    /// Progress text template from the activity info reply; an "@" in it is replaced by a
    /// per-reward count when rows are drawn.
    /// </summary>
    private string m_StatusName = string.Empty;

    /// <summary>
    /// Opens the tip for the reward in the clicked slot. Sub-item names are "GridItem" plus a slot
    /// number, parsed after the first 8 characters, so "GridItem1" gives slot 1 and an unparsable
    /// rest gives 0. ItemId is id and value pairs split on both ',' and ':', so "A:1,B:2" yields
    /// four parts and the pairs (A,1) and (B,2).
    /// </summary>
    public void ClickActiviRankItem(UIGridItem item, GameObject subItem)
    {
        ActiviRewardInfo tempInfo = item.oData as ActiviRewardInfo;
        if(subItem.name.StartsWith("GridItem"))
        {
            int iSlot = UtilTools.IntParse(subItem.name.Remove(0,8), 0);
            if(tempInfo.ItemId != string.Empty)
            {
                string[] ids = tempInfo.ItemId.Split(new char[]{',',':'});
                for(int i=0; i<ids.Length/2; ++i)
                {
                    ActiviRewardItem tempItemInfo = new ActiviRewardItem();
                    tempItemInfo.Id = ids[i*2];
                    ItemInfo itemTableInfo = UtilsProp.GetItemInfo(tempItemInfo.Id);
                    if(itemTableInfo != null)
                    {
                        tempItemInfo.itemId = tempItemInfo.Id;
                        // Ids containing "Equip" carry their quality in the pair's second part;
                        // other items carry a stack count there and take their quality from the
                        // item table.
                        if(tempItemInfo.Id.Contains("Equip"))
                            tempItemInfo.quality = UtilTools.IntParse(ids[i*2+1], -1);
                        else
                        {
                            tempItemInfo.stackNumber = UtilTools.IntParse(ids[i*2+1], -1);
                            tempItemInfo.quality = itemTableInfo.iColorLevel;
                        }
                        tempItemInfo.iconPath = UtilsProp.GetItemIconPath(itemTableInfo);
                    }
                    // Only the pair at index iSlot opens a tip, and the loop stops there, so pairs
                    // after it are never built.
                    if(iSlot == i)
                    {
                        PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(tempItemInfo.itemId, tempItemInfo.quality);
                        
                        if (null != itemInfo)
                        {
                            ClickItem(itemInfo);
                        }
                        break;
                    }
                }
            }
        }
    }
    //冲级活动任务列表
    private void UpdateActiviRankItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null || item.mScripts.Length != 5 )
        {
            return;
        }

        ActiviRewardInfo info = item.oData as ActiviRewardInfo;
        if (info == null)
        {
            return;
        }
        int iIndex = 0;
        
        UILabel description = item.mScripts[iIndex++] as UILabel;
        if(description != null)
        {
            description.text = info.Name;
        }
        List<object> attachmentsList = MailPanel.GetAttachmentsInfo(string.Empty, info.ItemId);
        int nAttachCount = attachmentsList.Count;
        for (int i = 0; i < 4; ++i)
        {
            UIGridItem gridItem = item.mScripts[iIndex++] as UIGridItem;
            if (gridItem == null)
            {
                continue;
            }
            if (i >= nAttachCount)
            {
                gridItem.gameObject.SetActive(false);
            }
            else
            {
                gridItem.gameObject.SetActive(true);
                PackItemInfo attachItemInfo = attachmentsList[i] as PackItemInfo;
                if (attachItemInfo == null)
                {
                    continue;
                }
          
                UISprite icon = gridItem.mScripts[0] as UISprite;
                UILabel label = gridItem.mScripts[1] as UILabel;

                if (icon != null)
                {
                    ItemObjectShow.SingleItemShow(attachItemInfo, icon.transform, 0, null, false, 0, 0);
                }
                if (label != null)
                {
                    label.text = TextManager.GetNameString(attachItemInfo.itemId);
                }
            }
        }
    }

    //点将台任务列表
    public void ClickActiviNormalItem(UIGridItem item ,GameObject subItem)
    {
        ActiviRewardInfo tempInfo = item.oData as ActiviRewardInfo;
        if(subItem.name == "BuyBtn")
        {
            if(tempInfo != null)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, (int)ActiviStateType_C.CS_DYNAMIC_ACT_GET_AWARD, mActiviID, tempInfo.Id);
            }
        }
        else if(subItem.name.StartsWith("GameSlot"))
        {
            int iSlot = UtilTools.IntParse(subItem.name.Remove(0,8), 0);
            if(tempInfo.ItemId != string.Empty)
            {
                string[] ids = tempInfo.ItemId.Split(new char[]{',',':'});
                for(int i=0; i<ids.Length/2; ++i)
                {
                    ActiviRewardItem tempItemInfo = new ActiviRewardItem();
                    tempItemInfo.Id = ids[i*2];
                    ItemInfo itemTableInfo = UtilsProp.GetItemInfo(tempItemInfo.Id);
                    if(itemTableInfo != null)
                    {
                        tempItemInfo.itemId = tempItemInfo.Id;
                        if(tempItemInfo.Id.Contains("Equip"))
                            tempItemInfo.quality = UtilTools.IntParse(ids[i*2+1], -1);
                        else
                        {
                            tempItemInfo.stackNumber = UtilTools.IntParse(ids[i*2+1], -1);
                            tempItemInfo.quality = itemTableInfo.iColorLevel;
                        }
                        tempItemInfo.iconPath = UtilsProp.GetItemIconPath(itemTableInfo);
                    }
                    if(iSlot == i)
                    {
                        PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(tempItemInfo.itemId, tempItemInfo.quality);
                        
                        if (null != itemInfo)
                        {
                            ClickItem(itemInfo);
                        }
                        break;
                    }
                }
            }
        }
    }

    //点将台任务列表
    private void UpdateActiviNormalItem(UIGridItem item)
    {
        if(item == null || item.mScripts == null || item.oData == null)
            return;

        ActiviRewardInfo tempInfo = item.oData as ActiviRewardInfo;
        // mTempReward is shared by every row drawn, so it is cleared before this row's pairs are
        // decoded.
        mTempReward.Clear();
        if(tempInfo.ItemId != string.Empty)
        {
            string[] ids = tempInfo.ItemId.Split(new char[]{',',':'});
            for(int i=0; i<ids.Length/2; ++i)
            {
                ActiviRewardItem tempItemInfo = new ActiviRewardItem();
                tempItemInfo.Id = ids[i*2];
                ItemInfo itemTableInfo = UtilsProp.GetItemInfo(tempItemInfo.Id);
                if(itemTableInfo != null)
                {
                    tempItemInfo.itemId = tempItemInfo.Id;
                    if(tempItemInfo.Id.Contains("Equip"))
                        tempItemInfo.quality = UtilTools.IntParse(ids[i*2+1], -1);
                    else
                    {
                        tempItemInfo.stackNumber = UtilTools.IntParse(ids[i*2+1], -1);
                        tempItemInfo.quality = itemTableInfo.iColorLevel;
                    }
                    tempItemInfo.iconPath = UtilsProp.GetItemIconPath(itemTableInfo);
                }
                // Pairs whose id is missing from the item table are still added, with only Id set.
                mTempReward.Add(tempItemInfo);
            }
        }

        if(mTempReward.Count > 0)
        {
            for(int i=0; i<6; ++i)
            {
                // Slot i pairs the child "GameSlot" plus i with label script i; rewards past the
                // sixth are not shown.
                Transform gameSlot = item.gameObject.transform.FindChild("GameSlot" + i);
                UILabel itemName = item.mScripts[i] as UILabel;
                if(gameSlot != null)
                {
                    if(i < mTempReward.Count)
                    {
                        ActiviRewardItem tempItemInfo = mTempReward[i] as ActiviRewardItem;
                        if(tempItemInfo != null)
                        {
                            ItemObjectShow.SingleItemShow(tempItemInfo, gameSlot, 0, null, false, 0, 0);
                            itemName.text = TextManager.GetNameString(tempItemInfo.Id);
                        }
                        gameSlot.gameObject.SetActive(true);
                        itemName.gameObject.SetActive(true);
                    }
                    else
                    {
                        gameSlot.gameObject.SetActive(false);
                        itemName.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (itemName != null)
                    {
                        itemName.gameObject.SetActive(false);
                    }
                }
            }
        }

        UIButton btn = item.mScripts[6] as UIButton;
        UILabel btnName = item.mScripts[8] as UILabel;
        UILabel nameLabel = item.mScripts[7] as UILabel;
        // With no progress map the status template is appended as is; with a map, "@" is replaced
        // by this reward's count, so a template "Done @/5" with count 3 shows "Done 3/5" in
        // yellow. Rewards missing from the map, or with an empty template, show the bare name.
        if(m_StatusName != string.Empty)
        {
            if(mTempReward3.Count == 0)
            {
                nameLabel.text = tempInfo.Name + LabelTool.YellowString("(" + m_StatusName + ")");
            }
            else
            {
                if(mTempReward3.ContainsKey(tempInfo.Id))
                {
                    ActiviData tempData = mTempReward3[tempInfo.Id] as ActiviData;
                    if(tempData != null)
                    {
                        string strCount = string.Empty;
                        strCount = m_StatusName.Replace("@", tempData.Count.ToString());
                        
                        nameLabel.text = tempInfo.Name + LabelTool.YellowString("(" + strCount + ")");
                    }
                    else
                    {
                        nameLabel.text = tempInfo.Name;
                    }
                }
                else
                {
                    nameLabel.text = tempInfo.Name;
                }
            }
        }
        else
        {
            nameLabel.text = tempInfo.Name;
        }

        // Only CAN enables the button; CANNOT keeps the claim text on a disabled button, GOT
        // switches to the claimed text, and UNKOWN leaves the label text as it was.
        GetAwardState awardState = (GetAwardState)tempInfo.IsPick;
        if(awardState == GetAwardState.ACT_AWARD_STATE_CAN)
        {
            btn.isEnabled = true;
            btnName.text = TextManager.GetUIString("UI110003");
        }
        else
        {
            btn.isEnabled = false;
            if(awardState == GetAwardState.ACT_AWARD_STATE_CANNOT)
            {
                btnName.text = TextManager.GetUIString("UI110003");
            }
            else if(awardState == GetAwardState.ACT_AWARD_STATE_GOT)
            {
                btnName.text = TextManager.GetUIString("UI110004");
            }
        }
    }


    /// <summary>
    /// Handles clicks on the left tab list while isCanClick allows. The ids -3, -2 and -1 switch to
    /// the local sign-in, online-time and level tabs; any other id becomes mActiviID and requests
    /// that activity's info, blocking further clicks until a reply handler sets isCanClick again.
    /// </summary>
    public void ClickActiviStateBtnItem(int iSelectIndex, bool active, bool select)
    {
        if (false == isCanClick)
        {
            return;
        }

        if(active && select)
        {
            ActiviStateList tempData = mBtnView.GetSelected() as ActiviStateList;
            if(tempData != null)
            {
                if (tempData.Id == -3)
                {
                    FreshAwardView(3);

                }
                else if (tempData.Id == -2)
                {
                    FreshAwardView(2);

                }
                else if (tempData.Id == -1)
                {
                    FreshAwardView(1);
                }
                else
                {
                    isCanClick = false;
                    mActiviID = tempData.Id;
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, (int)ActiviStateType_C.CS_DYNAMIC_ACT_INFO, mActiviID);
                }
            }
        }

        // Swaps the "TimeCards" sprite of the selected tab between the down and up images by the
        // active flag; when nothing is selected yet, the clicked index is selected instead.
        Transform oT = mBtnView.GetSelectedItem();
        if (null != oT)
        {
            oT.transform.Find("TimeCards").GetComponent<UISprite>().spriteName = active ? "zuobianyeqian-down" : "zuobianyeqian-up";
        }
        else
        {
            mBtnView.SetSelect(iSelectIndex);
        }
    }

    public void ClickActiviRoleItem(int iSelectIndex, bool active, bool select)
    {
    }

    //活动切换页签列表
    private void UpdateActiviStateBtnItem(UIGridItem item)
    {
        if(item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        ActiviStateList info = item.oData as ActiviStateList;        
        UILabel labelTitle = item.mScripts[0] as UILabel;
        labelTitle.text = info.Name;

        UISprite icon = item.mScripts[1] as UISprite;
        icon.spriteName = info.icon;

        UISprite signBg = item.mScripts[2] as UISprite;
        if (info.IsRed == 2 || info.IsRed == 22 || info.IsRed == 20 || info.IsRed == 18)
        {
            signBg.gameObject.SetActive(true);
        }
        else
        {
            signBg.gameObject.SetActive(false);
        }

    }

    //等级排行榜
    private void UpdateActiviRoleItem(UIGridItem item)
    {
        if (item == null || item.oData == null || item.mScripts == null || item.mScripts.Length != 3)
        {
            return;
        }
        PlanRankData rankData = item.oData as PlanRankData;
        if (rankData == null)
        {
            return;
        }
        UINumLabel rankNum = item.mScripts[0] as UINumLabel;
        UISprite rankIcon = item.mScripts[1] as UISprite;
        UILabel rankName = item.mScripts[2] as UILabel;
        if (rankData.num > 3)
        {
            if (rankIcon != null)
            {
                rankIcon.gameObject.SetActive(false);
            }
            if (rankNum != null)
            {
                rankNum.gameObject.SetActive(true);
                rankNum.WriteConstomNumText(rankData.num.ToString(), "<", string.Empty);
            }
        }
        else
        {
            if (rankIcon != null)
            {
                rankIcon.gameObject.SetActive(true);
                rankIcon.spriteName = UtilTools.StringBuilder("paiming", rankData.num);
            }
            if (rankNum != null)
            {
                rankNum.gameObject.SetActive(false);
            }
        }
        if (rankName != null)
        {
            rankName.text = rankData.name;
        }
    }

    /// <summary>
    /// Routes clicks by sender: the close button destroys the panel; the description label opens
    /// the side frame with mActiviDesc, but only once an activity with a positive id is picked; the
    /// frame's close button hides and empties it; fast sign sends the sign request with 1 and
    /// blocks tab clicks until OnSignRequest answers.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnClose.gameObject)
        {
            GUIManager.DestroyView<AwardPanel>();
        }
        else if (sender == mlblBuyDesc.gameObject)
        {
            if (mActiviID > 0)
            {
                m_panVipRight.SetActive(true);
                m_lblVipRight.text = mActiviDesc;
            }
        }
        else if (sender == m_btnRightClose.gameObject)
        {
            m_panVipRight.SetActive(false);
            m_lblVipRight.text = string.Empty;
        }
        else if (sender == mFastSign.gameObject)
        {
            //一键签到
            isCanClick = false;
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SIGN_IN, 1);
        }
    }

    public void on_record_table(int nRecordCount)
    {
    }

    /// <summary>
    /// Turns rows nRow to nRow+nRows-1 of "festival_sub_rec" into AwardData entries filed by type.
    /// Columns 0 to 5 are type, index, option, condition, version and award key. Rows whose key has
    /// no loaded definition are skipped. Condition 1 counts as claimable; for level and online-time
    /// rewards the badges are refreshed at once, while login rewards have no badge.
    /// </summary>
    public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        // Returns without collecting anything when GUIManager reports no AwardPanel view.
        if (!GUIManager.HasView<AwardPanel>())
        {
            return;
        }
        for (int i = nRow; i < nRow + nRows; i++)
        {
            AwardData info = new AwardData();
            mPlayer.QueryRecordInt("festival_sub_rec", i, 0, ref info.awardType);
            mPlayer.QueryRecordInt("festival_sub_rec", i, 1, ref info.awardIndex);
            mPlayer.QueryRecordInt("festival_sub_rec", i, 2, ref info.awardOption);
            mPlayer.QueryRecordInt("festival_sub_rec", i, 3, ref info.awardCondition);
            mPlayer.QueryRecordInt("festival_sub_rec", i, 4, ref info.awardVersion);
            mPlayer.QueryRecordString("festival_sub_rec", i, 5, ref info.awardItemID);
           
            if (!awardDataManager.mAwardData.ContainsKey( info.awardItemID ))
            {
                continue;
            }
            LocalAwardData tempLocalAwardData = awardDataManager.mAwardData[ info.awardItemID ];

            if (tempLocalAwardData == null)
            {
                continue;
            }

            int tempValue = 0;
            // One itemInfo is reused across the copper, silver and item steps: each step replaces
            // it only when its value parses, and adds it when it has an icon path.
            PackItemInfo itemInfo = new PackItemInfo();
            // Copper and silver amounts are shown through ShowTip item infos for the ids
            // "CapitalCopper" and "CapitalSilver", with the amount passed as the second argument.
            if (!string.IsNullOrEmpty(tempLocalAwardData.strCopper))
            {
                tempValue = UtilTools.IntParse(tempLocalAwardData.strCopper, -1);
                if (tempValue != -1) { itemInfo = Instance.Get<ShowTip>().GetItemInfo("CapitalCopper", tempValue); }
                if (!string.IsNullOrEmpty(itemInfo.iconPath))
                {
                    info.awardItems.Add(itemInfo);
                }
            }
            //当奖励是属性加成时
            if (!string.IsNullOrEmpty(tempLocalAwardData.effectList)) { info.awardEffect = tempLocalAwardData.effectList; }
            if (!string.IsNullOrEmpty(tempLocalAwardData.strSilver))
            {
                tempValue = UtilTools.IntParse(tempLocalAwardData.strSilver, -1);
                if (tempValue != -1) { itemInfo = Instance.Get<ShowTip>().GetItemInfo("CapitalSilver", tempValue); }
                if (!string.IsNullOrEmpty(itemInfo.iconPath))
                {
                    info.awardItems.Add(itemInfo);
                }
            }
            // itemList is "id:value" pairs joined by ',', so "A:3,B:1" adds two entries in that
            // order; index 1 of each split pair is read, so every pair needs a ':'.
            if (!string.IsNullOrEmpty(tempLocalAwardData.itemList))
            {
                string itemList = tempLocalAwardData.itemList;
                if (itemList != string.Empty)
                {
                    string[] allItemList = itemList.Split(',');
                    int allItemCount = allItemList.Length;
                    if (allItemCount > 0)
                    {
                        for (int ItemListIndex = 0; ItemListIndex < allItemCount; ItemListIndex++)
                        {
                            string[] itemInfoArray = allItemList[ItemListIndex].Split(':');
                            string tempId = itemInfoArray[0];
                            int tempQu = UtilTools.IntParse(itemInfoArray[1], -1);
                            if (tempQu != -1) { itemInfo = Instance.Get<ShowTip>().GetItemInfo(tempId, tempQu); }
                            if (!string.IsNullOrEmpty(itemInfo.iconPath))
                            {
                                info.awardItems.Add(itemInfo);
                            }
                            
                        }
                    }
                }
            }

            // Type 1 goes to the login list, 2 to the level list and 3 to the online-time list;
            // rows of any other type are dropped after their items are built.
            switch (info.awardType)
            {
                case 1:
                    if (info.awardCondition == 1)
                        mGetableLoginAward++;
                    mLoginAward.Add(info);
                    break;
                case 2:
                    if(info.awardCondition == 1)
                    {
                        mGetableLevelAward++;
                        OnRefRedPoint();
                    }
                    mLevelAward.Add(info);
                    break;
                case 3:
                    if (info.awardCondition == 1)
                    {
                        mGetableStayAward++;
                        OnRefRedPoint();
                    }
                    mStayAward.Add(info);
                    break;
                default:
                    break;
            }
        }


    }

    public void on_record_remove_row(string strRecordName, int nRow)
    {
    }

    public void on_record_grid(string strRecordName, int nCount)
    {

    }

    /// <summary>
    /// Handles one changed cell: reads the type and index of row nRow, finds the AwardData with
    /// that index in the matching list and rereads columns 2 to 5 into it. If none matches, the
    /// values go into a fresh AwardData that is not stored. Type 3 redraws tab 2 and any other type
    /// redraws tab 1, each only when that tab is current; the claimable counters are not touched
    /// here.
    /// </summary>
    public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        if (!GUIManager.HasView<AwardPanel>())
        {
            return;
        }
        AwardData awardData = new AwardData();
        int type = -1;
        int index = -1;
        mPlayer.QueryRecordInt("festival_sub_rec", nRow, 0, ref type);
        mPlayer.QueryRecordInt("festival_sub_rec", nRow, 1, ref index);
        switch (type)
        {
            case 1:
                for (int i = 0; i < mLoginAward.Count; i++)
                {
                    if(((AwardData)mLoginAward[i]).awardIndex == index)
                    {
                        awardData = ((AwardData)mLoginAward[i]);
                        break;
                    }
                }
                break;
            case 2:
                for (int i = 0; i < mLevelAward.Count; i++)
                {
                    if (((AwardData)mLevelAward[i]).awardIndex == index)
                    {
                        awardData = ((AwardData)mLevelAward[i]);
                        break;
                    }
                }
                break;
            case 3:
                for (int i = 0; i < mStayAward.Count; i++)
                {
                    if (((AwardData)mStayAward[i]).awardIndex == index)
                    {
                        awardData = ((AwardData)mStayAward[i]);
                        break;
                    }
                }
                break;
            default:
                break;
        }

        mPlayer.QueryRecordInt("festival_sub_rec", nRow, 2, ref awardData.awardOption);
        mPlayer.QueryRecordInt("festival_sub_rec", nRow, 3, ref awardData.awardCondition);
        mPlayer.QueryRecordInt("festival_sub_rec", nRow, 4, ref awardData.awardVersion);
        mPlayer.QueryRecordString("festival_sub_rec", nRow, 5, ref awardData.awardItemID);

        if(type == 3)
        {
            if (currentTab == 2)
                FreshAwardView(2);
        }
        else
        {
            if(currentTab == 1)
                FreshAwardView(1);
        }
    }

    public void on_record_clear(string strRecordName)
    {
    }

    /// <summary>
    /// Returns a new list ordered claimable (1), not reached (0), then claimed (2), keeping input
    /// order within each group; entries with any other condition are dropped. Null or empty input
    /// gives an empty list. For example, conditions [2,0,1,1] come out as [1,1,0,2].
    /// </summary>
    List<object> ListSort(List<object> mList)
    {
        List<object> mSortList = new List<object>();
        if (mList == null || mList.Count == 0)
            return mSortList;

        List<object> claimableList = new List<object>();
        List<object> unreachedList = new List<object>();
        List<object> claimedList = new List<object>();
        for (int i = 0; i < mList.Count; ++i)
        {
            switch (((AwardData)mList[i]).awardCondition)
            {
                //未領取（可以領取）
                case 1:
                    claimableList.Add(mList[i]);
                    break;
                //可領取（未達成條件）
                case 0:
                    unreachedList.Add(mList[i]);
                    break;
                //已領取
                case 2:
                    claimedList.Add(mList[i]);
                    break;
                default:
                    break;
            }
        }

        for (int i = 0; i < claimableList.Count; ++i )
        {
            mSortList.Add(claimableList[i]);
        }
        for (int i = 0; i < unreachedList.Count; ++i)
        {
            mSortList.Add(unreachedList[i]);
        }
        for (int i = 0; i < claimedList.Count; ++i)
        {
            mSortList.Add(claimedList[i]);
        }

        return mSortList;
    }

    private void ClickTag(int viewTag)
    {
        FreshAwardView(viewTag);
    }

    /// <summary>
    /// Callback for GUIManager.CallViewFunc: expects exactly one PackItemInfo and fills the
    /// equipment tip with mode 3; the rune callback below does the same with mode 6.
    /// </summary>
    public static void OnCallEquipmentTipsPanel(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        PackItemInfo info = (PackItemInfo)args[0];
        EquipmentTipsPanel script = view as EquipmentTipsPanel;

        if (script != null)
        {
            script.InitTipsPanel(info, 3);
        }
    }

    public static void OnCallRuneTipsPanel(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        PackItemInfo info = (PackItemInfo)args[0];
        RuneTipsPanel script = view as RuneTipsPanel;

        if (script != null)
        {
            script.InitTipsPanel(info, 6);
        }
    }

    /// <summary>
    /// Chooses the tip by item id prefix: "Equip" to the equipment tip, "Fuwen" to the rune tip,
    /// anything else to the plain item tip. The first two are shown when needed and then filled
    /// through CallViewFunc; the plain tip receives info only through ShowView, so nothing is
    /// passed when it is already open.
    /// </summary>
    public static void ClickItem(PackItemInfo info)
    {
        if (info.itemId.StartsWith("Equip"))
        {
            if (!GUIManager.HasView<EquipmentTipsPanel>())
            {
                GUIManager.ShowView<EquipmentTipsPanel>();
            }
            GUIManager.CallViewFunc<EquipmentTipsPanel>(OnCallEquipmentTipsPanel, info);
        }
        else if (info.itemId.StartsWith("Fuwen"))
        {
            if (!GUIManager.HasView<RuneTipsPanel>())
            {
                GUIManager.ShowView<RuneTipsPanel>();
            }
            GUIManager.CallViewFunc<RuneTipsPanel>(OnCallRuneTipsPanel, info);
        }
        else
        {
            if (!GUIManager.HasView<ItemTipPanel>())
            {
                GUIManager.ShowView<ItemTipPanel>(info);
            }
        }
    }

    /// <summary>
    /// Toggles the "SoulEffect" child only when its state differs; items without that child are
    /// left alone.
    /// </summary>
    public static void ShowItemEffect(UIGridItem item, bool bShow)
    {
        Transform parent = item.transform.FindChild("SoulEffect");
        if (parent == null)
        {
            return;
        }

        if (parent.gameObject.activeSelf != bShow)
        {
            parent.gameObject.SetActive(bShow);
        }
    }

    /// <summary>
    /// Draws the icon under the "Icon" child and colours the name label (script 3) by quality: 0
    /// white, 1 green, 2 blue, 3 purple, 4 orange, 5 amber, and any other value white. Items
    /// without an "Icon" child return before the name is set.
    /// </summary>
    public static void ShowItems(PackItemInfo info, UIGridItem item)
    {
        Transform parent = item.transform.FindChild("Icon");
        if (parent == null)
        {
            return;
        }

        ItemObjectShow.SingleItemShow(info, parent, 0, null, false, 0, 0);

        //显示名字
        UILabel name = item.mScripts[3] as UILabel;
        if (name != null)
        {
            switch (info.quality)
            {
                case 0:
                    name.color = new Color(1, 1, 1);
                    break;
                case 1:
                    name.color = new Color(0.42f, 0.84f, 0);
                    break;
                case 2:
                    name.color = new Color(0.067f, 0.533f, 1);
                    break;
                case 3:
                    name.color = new Color(0.5f, 0, 0.5f);
                    break;
                case 4:
                    name.color = new Color(1, 0.38f, 0);
                    break;
                case 5:
                    name.color = new Color(1, 0.75f, 0);
                    break;
                default:
                    name.color = new Color(1, 1, 1);
                    break;
            }
            name.text = TextManager.GetNameString( info.itemId );
        }
    }


    /// <summary>
    /// Queues both XML configs; each one arrives separately in OnConfigLoaded.
    /// </summary>
    public override void OnCreate(object arge)
    {
        SetConfig(ResourceDefine.XMLPath + "action_award");
        SetConfig(ResourceDefine.XMLPath + "signin");
    }

    /// <summary>
    /// store holds the path first and the text asset second, and Collect is called only after both
    /// are read. The path picks the parser: "action_award" fills the award definitions read by
    /// on_record_add_row, and "signin" fills the sign-in entries read when the sign-in tab opens.
    /// </summary>
    public override void OnConfigLoaded(VarStore store)
    {
        string path = store[0] as string;
        TextAsset text = store[1] as TextAsset;
        store.Collect();
        if (text != null)
        {
            if (path.Contains("action_award"))
            {
                awardDataManager.InitAwardData(text.bytes);
            }
            else if (path.Contains("signin"))
            {
                awardDataManager.InitmSignInData(text.bytes);
            }
        }
    }

    /// <summary>
    /// Draws one login, level or online-time row. Scripts 0 to 4 are item slots, 5 and 6 the
    /// description and button labels, 7 the claim button sprite and 8 the claimed sprite. Slots
    /// past awardItems are hidden, so at most five items show.
    /// </summary>
    private void UpdateAwardItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        AwardData tempData = item.oData as AwardData;

        for (int i = 0; i < 5; i++)
        {
            UIGridItem tempGridItem = item.mScripts[i] as UIGridItem;
            if (tempGridItem != null)
            {
                if (i < tempData.awardItems.Count)
                {
                    tempGridItem.gameObject.SetActive(true);
                    PackItemInfo tempItemInfo = tempData.awardItems[i];
                    ShowItems(tempItemInfo, tempGridItem);
                    // Only login rewards (type 1) can glow: a slot glows when awardEffect contains
                    // its item id as a substring.
                    if(tempData.awardType == 1)
                    {
                        if(!string.IsNullOrEmpty(tempData.awardEffect) && tempData.awardEffect.Contains(tempItemInfo.itemId))
                        {
                            ShowItemEffect(tempGridItem, true);
                        }
                        else
                        {
                            ShowItemEffect(tempGridItem, false);
                        }
                    }
                    else
                    {
                        ShowItemEffect(tempGridItem, false);
                    }
                }
                else
                {
                    tempGridItem.gameObject.SetActive(false);
                }
            }
        }

        UILabel labLeft = item.mScripts[5] as UILabel;
        UILabel labRight = item.mScripts[6] as UILabel;
        UISprite spReceived = item.mScripts[7] as UISprite;
        UISprite spNotReceive = item.mScripts[8] as UISprite;

        // The definition exists because on_record_add_row only stores rows whose key is in
        // mAwardData.
        labLeft.text = awardDataManager.mAwardData[tempData.awardItemID].desc;
        //可領取（未達成條件）
        if (tempData.awardCondition == 0)
        {
            labLeft.color = Color.red;
            labRight.text = string.Format( TextManager.GetUIString( "UI110003" ));
            spReceived.gameObject.SetActive( true );
            spReceived.GetComponent<UIButton>().isEnabled = false;
            spNotReceive.gameObject.SetActive( false );
        }//未領取（可以領取）
        else if (tempData.awardCondition == 1)
        {
            labLeft.color = new Vector4(0.42f, 0.85f, 0, 1);
            labRight.text = string.Format( TextManager.GetUIString( "UI110003" ));
            spReceived.gameObject.SetActive( true );
            spReceived.GetComponent<UIButton>().isEnabled = true;
            spNotReceive.gameObject.SetActive( false );
        }//已領取
        else if(tempData.awardCondition == 2)
        {
            labLeft.color = Color.grey;
            labRight.text = string.Format( TextManager.GetUIString( "UI110004" ));
            spReceived.gameObject.SetActive( false );
            spReceived.GetComponent<UIButton>().isEnabled = false;
            spNotReceive.gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// "Button" sends a claim (CLIENT_CUSTOMMSG_FESTIVAL, 0, type, index) only for condition 1,
    /// answered in OnAwardGet. "Item" plus one digit opens that slot's tip; only the fifth
    /// character is parsed, so "Item3" is slot 3.
    /// </summary>
    private void ClickSubItem(UIGridItem item, GameObject subItem)
    {
        AwardData tempData = item.oData as AwardData;
        if (subItem.name == "Button")
        {
            if(tempData.awardCondition != 1)
            {
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FESTIVAL, 0, tempData.awardType, tempData.awardIndex);
            SoundControl.PlayUIAudio(109);
        }
        if (subItem.name.StartsWith("Item"))
        {
            int iIndex = UtilTools.IntParse(subItem.name.Substring(4, 1), -1);
            if (iIndex != -1)
            {
                PackItemInfo info = tempData.awardItems[iIndex];
                ClickItem(info);
            }
        }
    }

    /// <summary>
    /// Draws one sign-in day. The icon shows silver when set, else copper, else the first
    /// "id:count" pair of itemList, so only one reward is drawn per day.
    /// </summary>
    private void UpdateSignInItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        LocalSignInData tempData = item.oData as LocalSignInData;

        PackItemInfo itemInfo = new PackItemInfo();

        int tempValue = 0;
        if (!string.IsNullOrEmpty(tempData.strSilver))
        {
            tempValue = UtilTools.IntParse(tempData.strSilver);
            itemInfo = Instance.Get<ShowTip>().GetItemInfo("CapitalSilver", tempValue);
        }
        else if (!string.IsNullOrEmpty(tempData.strCopper))
        {
            tempValue = UtilTools.IntParse(tempData.strCopper);
            itemInfo = Instance.Get<ShowTip>().GetItemInfo("CapitalCopper", tempValue);
        }
        else if (!string.IsNullOrEmpty(tempData.itemList))
        {
            string[] itemInfoList = tempData.itemList.Split(',');
            if(!string.IsNullOrEmpty(itemInfoList[0]))
            {
                string[] itemInfoArray = itemInfoList[0].Split(':');
                if(!string.IsNullOrEmpty(itemInfoArray[0]))
                {
                    tempValue = UtilTools.IntParse(itemInfoArray[1]);
                    itemInfo = Instance.Get<ShowTip>().GetItemInfo(itemInfoArray[0], int.Parse( itemInfoArray[1]));
                }
            }
        }
        Transform icon = item.transform.FindChild("Icon");
        // The icon is drawn only when some branch produced an itemId; a day with no reward fields
        // leaves the icon as it was.
        if (icon != null && !string.IsNullOrEmpty(itemInfo.itemId))
        {
            ItemObjectShow.SingleItemShow(itemInfo, icon, 0, null, false, 0, 0);
        }

        // VIP level 0 hides the marker; 1 to 9 use one centred digit sprite, and 10 and up split
        // into two, so 12 shows "1" at (-53, 37.5) and "2" at (-45, 45).
        GameObject objVip = item.transform.FindChild("Vip").gameObject;
        if (objVip != null)
        {
            tempValue = UtilTools.IntParse(tempData.vipLevel);
            if (tempValue == 0)
            {
                objVip.SetActive(false);
            }
            else
            {
                UISprite firstDigitSprite = item.mScripts[0] as UISprite;
                UISprite secondDigitSprite = item.mScripts[1] as UISprite;
                if (firstDigitSprite != null && secondDigitSprite != null)
                {
                    if (tempValue > 9)
                    {
                        Vector3 digitPos = Vector3.zero;
                        digitPos.x = -53;
                        digitPos.y = 37.5f;
                        digitPos.z = 0;
                        firstDigitSprite.transform.localPosition = digitPos;
                        firstDigitSprite.spriteName = (tempValue / 10).ToString();
                        secondDigitSprite.gameObject.SetActive(true);
                        digitPos.x = -45;
                        digitPos.y = 45;
                        digitPos.z = 0;
                        secondDigitSprite.transform.localPosition = digitPos;
                        secondDigitSprite.spriteName = (tempValue % 10).ToString();
                    }
                    else
                    {
                        Vector3 digitPos = Vector3.zero;
                        digitPos.x = -49;
                        digitPos.y = 41.25f;
                        digitPos.z = 0;
                        firstDigitSprite.transform.localPosition = digitPos;
                        firstDigitSprite.spriteName = tempValue.ToString();
                        secondDigitSprite.gameObject.SetActive(false);
                    }
                }
            }
        }


        // state 1 is the entry OnSignRequest marks as today's unsigned day and shows the highlight
        // frame; script 3 marks signed entries.
        UISprite spFrame = item.mScripts[5] as UISprite;
        if (tempData.state == 1)
        {
            spFrame.gameObject.SetActive(true);
        }
        else
        {
            spFrame.gameObject.SetActive(false);
        }
        UILabel labCount = item.mScripts[2] as UILabel;
        if (tempData.date > 0)
        {
            if (labCount != null)
            {
                labCount.text = string.Format(TextManager.GetUIString("UI110052"), tempData.date);
            }
        }
        UISprite sp = item.mScripts[3] as UISprite;

        if (sp != null)
        {
            sp.gameObject.SetActive(tempData.isSigned);
        }
    }

    /// <summary>
    /// Entries in state 0, the signed ones after a status reply, ignore clicks; others open
    /// SignTipPanel with that entry when it is not already open. index follows mSignInAawrd because
    /// the grid was filled from that list.
    /// </summary>
    private void ClickSignInItem(int index, bool active, bool select)
    {
        if (((LocalSignInData)mSignInAawrd[index]).state == 0)
        {
            return;
        }

        if (select && active && !GUIManager.HasView<SignTipPanel>() )
        {
           GUIManager.ShowView<SignTipPanel>(mSignInAawrd[index]);
        }
    }

    /// <summary>
    /// Switches the panel to a local tab: 0 login, 1 level, 2 online time, 3 sign-in. Tabs 0 to 2
    /// show their section, hide the others and rebuild their grid from ListSort of the stored list,
    /// so claimable rewards come first. Tab 2 also sends CLIENT_CUSTOMMSG_FESTIVAL with 2.
    /// </summary>
    private void FreshAwardView(int viewTag)
    {
        List<object> tempList = new List<object>();
        switch (viewTag)
        {
            //登陆奖励
            case 0:
                currentTab = 0;

                mSetctivity.SetActive(false);
                mLLPanel.gameObject.SetActive(true);
                mStayUI.SetActive(false);
                mSignInUI.SetActive(false);

                mLLGrid.enabled = true;
                mLLGrid.StartCustom();
                mLLGrid.ClearCustomGrid();
                tempList = ListSort(mLoginAward);
                if (null != tempList && tempList.Count > 0)
                {
                    mLLGrid.AddCustomDataList(tempList);
                }
                break;
            //等级奖励
            case 1:
                isCanClick = false;
                currentTab = 1;

                mSetctivity.SetActive(false);
                mLLPanel.gameObject.SetActive(true);
                mStayUI.SetActive(false);
                mSignInUI.SetActive(false);

                mLLGrid.enabled = true;
                mLLGrid.StartCustom();
                mLLGrid.ClearCustomGrid();
                tempList = ListSort(mLevelAward);
                if (null != tempList && tempList.Count > 0)
                {
                    mLLGrid.AddCustomDataList(tempList);
                }
                isCanClick = true;
                break;
            //在线时间奖励
            case 2:
                isCanClick = false;
                currentTab = 2;

                mSetctivity.SetActive(false);
                mLLPanel.gameObject.SetActive(false);
                mStayUI.SetActive(true);
                mSignInUI.SetActive(false);

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FESTIVAL, 2);

                mStayGrid.enabled = true;
                mStayGrid.StartCustom();
                mStayGrid.ClearCustomGrid();

                tempList = ListSort(mStayAward);
                if (null != tempList && tempList.Count > 0)
                {
                    mStayGrid.AddCustomDataList(tempList);
                }
                isCanClick = true;
                break;
            //签到礼
            case 3:
                isCanClick = false;
                currentTab = 3;

                mSetctivity.SetActive(false);
                mLLPanel.gameObject.SetActive(false);
                mStayUI.SetActive(false);
                // The sign-in section stays hidden here; OnSignRequest shows it after filling the
                // grid from the status reply.
                mSignInUI.SetActive(false);

                mYear = GameDefine.GetLocalDataTime().Year;
                mMounth = GameDefine.GetLocalDataTime().Month;

                mSignInAawrd.Clear();
                // Keys have no zero padding, so month 3 day 7 ends in "/3/7"; only days 1 to 25
                // are tried, and days absent from the config are skipped, so a list position need
                // not equal day minus one.
                for (int i = 1; i <= 25; i++)
                {
                    string key = UtilTools.StringBuilder(mYear, "/", mMounth, "/", i);
                    if (awardDataManager.mSignInData.ContainsKey(key))
                    {
                        mSignInAawrd.Add(awardDataManager.mSignInData[key]);
                    }
                }

                // Blocks tab clicks until the status reply reaches OnSignRequest.
                isCanClick = false;
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SIGN_IN, 0);

                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Adds one to CRoleObject.mStayTime and, when the new total equals an award's awardOption
    /// times 60, tells the server (CLIENT_CUSTOMMSG_FESTIVAL, 1, option); an option of 30 fires
    /// when the counter reaches 1800. The test is exact equality, so each threshold fires only on
    /// the tick that reaches it. The label is updated only while it exists and is active.
    /// </summary>
    public static void UpdateStayTime()
    {
        CRoleObject.mStayTime++;

        int tempTime = CRoleObject.mStayTime;
        if (mStayAward.Count > 0)
        {
            for (int i = 0; i < mStayAward.Count; i++)
            {
                if (tempTime == ((AwardData)mStayAward[i]).awardOption * 60)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FESTIVAL, 1, ((AwardData)mStayAward[i]).awardOption);
                }
            }
        }
       
        if (mlblStayTime != null && mlblStayTime.gameObject.activeSelf)
        {
            mlblStayTime.text = string.Format(TextManager.GetUIString("UI110039"), GameDefine.ConvertSecsToHours(CRoleObject.mStayTime));
        }

    }

    /// <summary>
    /// Handles festival replies. Type 4 in argument 2 carries the stay counter in argument 3 and
    /// refreshes the label. Otherwise argument 3 is the award type and argument 5 the result: 1
    /// lowers that type's claimable counter and re-enables tab clicks, and any other code is shown
    /// through SystemText.
    /// </summary>
    private void OnAwardGet(VarList args)
    {
        int tempType = args.GetInt(2);
        if (tempType == 4)
        {
            CRoleObject.mStayTime = args.GetInt(3);
            mlblStayTime.text = string.Format(TextManager.GetUIString("UI110039"), GameDefine.ConvertSecsToHours(CRoleObject.mStayTime));

            return;
        }
        int type = args.GetInt(3);
        int errorCode = args.GetInt(5);
        if (errorCode == 1)
        {
            switch (type)
            {
                case 1:
                    mGetableLoginAward--;
                    break;
                case 2:
                    mGetableLevelAward--;
                    if(mGetableLevelAward == 0)
                    {
                        OnRefRedPoint();
                    }
                    break;
                case 3:
                    mGetableStayAward--;
                    if(mGetableStayAward == 0)
                    {
                        OnRefRedPoint();
                    }
                    break;
                default:
                    break;
            }
            isCanClick = true;
        }
        else
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, errorCode);
        }
    }

    private void OnCallSystemText(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        int errorCode = (int)args[0];
        // The text id is "UI11000" followed by errorCode plus 3, so code 2 reads "UI110005".
        string content = string.Format(TextManager.GetUIString("UI11000" + (errorCode + 3).ToString()));
        // A pooled PromptType is filled and handed to SystemText.AddText.
        PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        data.top = false;
        data.title = TextManager.GetUIString("UI50022");
        data.content = content;
        data.style = PromptType.Style.OK;
        SystemText script = view as SystemText;
        if (script != null)
        {
            script.AddText(data);
        }
    }

    /// <summary>
    /// Dispatches dynamic-activity replies: argument 2 is the reply type and each handler reads on
    /// from index 3. Unknown types are ignored.
    /// </summary>
    private void RespondActivityListen(VarList args)
    {
        int p = 2;
        int type = args.GetInt(p++);
        if (type == (int)ActiviStateType_S.SC_DYNAMIC_ACT_LIST)
        {
            ShowActiviStateList(p, args);
        }
        else if (type == (int)ActiviStateType_S.SC_DYNAMIC_ACT_INFO)
        {
            ShowActiviStateInfo(p, args);
        }
        else if (type == (int)ActiviStateType_S.SC_DYNAMIC_ACT_SUB_INFO)
        {
            ShowActiviRewardInfo(p, args);
        }
        else if (type == (int)ActiviStateType_S.SC_DYNAMIC_ACT_GET_AWARD)
        {
            ShowActiviRewardResult(p, args);
        }
        else if (type == (int)ActiviStateType_S.SC_DYNAMIC_ACT_GET_RANK_LIST)
        {
            ShowActiveRankResult(p, args);
        }
        else if (type == (int)ActiviStateType_S.SC_DYNAMIC_ACT_GET_MYSELF_RANK)
        {
            ShowActiveRankSelfResult(p, args);
        }

    }

    /// <summary>
    /// Dropped when the reply is for another activity; rank 0 shows the UI440002 text instead of a
    /// number.
    /// </summary>
    private void ShowActiveRankSelfResult(int p, VarList args)
    {
        int activeId = args.GetInt(p++);
        if(mActiviID != activeId)
            return;

        int rank = args.GetInt(p++);
        if (null == m_selfRank)
            return;

        if (rank == 0)
        {
            m_selfRank.text = TextManager.GetUIString("UI440002");
        }
        else
        {
            m_selfRank.text = rank.ToString();
        }
    }
    
    /// <summary>
    /// The names arrive in rank order and are numbered from 1 as they are read. The grid is
    /// cleared first, so it holds only this reply's names.
    /// </summary>
    private void ShowActiveRankResult(int p, VarList args)
    {
        // Replies for an activity other than the one now selected are dropped before the grid is
        // touched.
        int activeId = args.GetInt(p++);
        if(mActiviID != activeId)
            return;
        
        int iNumPlayer = args.GetInt(p++);
        List<object> mRankIdList = new List<object>();
        int _rank = 1;
        for(int i=0; i<iNumPlayer; ++i)
        {
            PlanRankData tempData = new PlanRankData();
            tempData.num = _rank++;
            tempData.name = args.GetWideStr(p++);
            mRankIdList.Add(tempData);
        }
        if(mRoleView != null)
        {
            mRoleView.ClearCustomGrid();
            mRoleView.AddCustomDataList(mRankIdList);
            mRoleView.StartCustom();
        }
    }

    /// <summary>
    /// Handles the claim reply. Only state 1 for a normal activity changes anything: that reward
    /// becomes GOT and the display list is rebuilt as CAN, then CANNOT, then the rest, each by
    /// ascending Id. The bucket numbers here are swapped relative to ShowActiviRewardInfo, yet both
    /// produce the same final order.
    /// </summary>
    private void ShowActiviRewardResult(int p, VarList args)
    {
        p++; //去掉活动id
        int giftId = args.GetInt(p++);//奖励物品ID
        int state = args.GetInt(p++); //状态
        if(state == 1)
        {
            if(mActiviType == 1)
            {
                if(mActiviRewardList.ContainsKey(giftId))
                {
                    ActiviRewardInfo tempInfo = mActiviRewardList[giftId] as ActiviRewardInfo;
                    if(tempInfo != null)
                    {
                        tempInfo.IsPick = (int)GetAwardState.ACT_AWARD_STATE_GOT;
                    }
                }
                mActiviRewardDatas.Clear();
                mActiviRewardDatas3.Clear();
                mActiviRewardDatas2.Clear();
                mActiviRewardDatas1.Clear();
                foreach(ActiviRewardInfo x in mActiviRewardList.Values)
                {
                    if(x.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CAN)
                    {
                        mActiviRewardDatas3.Add(x);
                    }
                    else if(x.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
                    {
                        mActiviRewardDatas2.Add(x);
                    }
                    else
                    {
                        mActiviRewardDatas1.Add(x);
                    }
                }
                mActiviRewardDatas3.Sort(IsShowRankList);
                mActiviRewardDatas2.Sort(IsShowRankList);
                mActiviRewardDatas1.Sort(IsShowRankList);

                int iRewards3 = mActiviRewardDatas3.Count;
                int iRewards2 = mActiviRewardDatas2.Count;
                int iRewards1 = mActiviRewardDatas1.Count;

                if (iRewards3 > 0)
                {
                    for (int i = 0; i < iRewards3; ++i)
                    {
                        ActiviRewardInfo tempInfo = mActiviRewardDatas3[i] as ActiviRewardInfo;
                        if (tempInfo != null)
                        {
                            mActiviRewardDatas.Add(tempInfo);
                        }
                    }
                }

                if (iRewards2 > 0)
                {
                    for (int i = 0; i < iRewards2; ++i)
                    {
                        ActiviRewardInfo tempInfo = mActiviRewardDatas2[i] as ActiviRewardInfo;
                        if (tempInfo != null)
                        {
                            mActiviRewardDatas.Add(tempInfo);
                        }
                    }
                }

                if (iRewards1 > 0)
                {
                    for (int i = 0; i < iRewards1; ++i)
                    {
                        ActiviRewardInfo tempInfo = mActiviRewardDatas1[i] as ActiviRewardInfo;
                        if (tempInfo != null)
                        {
                            mActiviRewardDatas.Add(tempInfo);
                        }
                    }
                }
                // An empty list leaves the grid as it was.
                if(mActiviRewardDatas.Count > 0)
                {
                    mNormalView.ClearCustomGrid();
                    mNormalView.AddCustomDataList(mActiviRewardDatas);
                }
            }
            else if(mActiviType == 2)
            {
            }
        }
    }

    /// <summary>
    /// Comparison for List.Sort that orders rewards by ascending Id; the casts throw if a list
    /// holds anything but ActiviRewardInfo.
    /// </summary>
    private int IsShowRankList(object x, object y)
    {
        ActiviRewardInfo value1 = (ActiviRewardInfo)x;
        ActiviRewardInfo value2 = (ActiviRewardInfo)y;

        if (value1.Id < value2.Id)
        {
            return -1;
        }
        else if (value1.Id > value2.Id)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Rebuilds the reward list of the selected activity. Each gift reads Id, name, two lock
    /// counts, item list, value id and active value in that order; its claim state comes from the
    /// local plan record, or 0 (UNKOWN) when absent, and a repeated Id keeps the last. The list is
    /// ordered CAN, CANNOT, then the rest, each by Id, so 5:CAN, 2:GOT, 3:CANNOT, 1:CAN gives 1, 5,
    /// 3, 2. mActiviType, set by ShowActiviStateInfo, picks the grid.
    /// </summary>
    private void ShowActiviRewardInfo(int p, VarList args)
    {
        int iId = args.GetInt(p++); //活动ID

        //判断活动ID.如果请求子信息过来的活动Id和当前请求的活动ID不一致直接返回
        if (mActiviID != iId)
        {
            return;
        }

        int iNumGifts = args.GetInt(p++);

        mActiviRewardList.Clear();
        for (int i = 0; i < iNumGifts; ++i)
        {
            ActiviRewardInfo tempInfo = new ActiviRewardInfo();
            tempInfo.Id = args.GetInt(p++);
            if (itemRecord.QueryMemByName(iId, tempInfo.Id) != null)
            {
                tempInfo.IsPick = itemRecord.QueryMemByName(iId, tempInfo.Id).state;
            }
            else
            {
                tempInfo.IsPick = 0;
            }
            tempInfo.Name = args.GetString(p++);
            tempInfo.LockNum = args.GetInt(p++);
            tempInfo.LockTotal = args.GetInt(p++);
            tempInfo.ItemId = args.GetString(p++);
            tempInfo.ValueId = args.GetString(p++);
            tempInfo.ActiveValue = args.GetInt(p++);
            if (!mActiviRewardList.ContainsKey(tempInfo.Id))
            {
                mActiviRewardList.Add(tempInfo.Id, tempInfo);
            }
            else
            {
                mActiviRewardList[tempInfo.Id] = tempInfo;
            }
        }

        mActiviRewardDatas.Clear();
        mActiviRewardDatas1.Clear();
        mActiviRewardDatas2.Clear();
        mActiviRewardDatas3.Clear();
        foreach (ActiviRewardInfo x in mActiviRewardList.Values)
        {
            if (x.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CAN)
            {
                mActiviRewardDatas1.Add(x);
            }
            else if (x.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
            {
                mActiviRewardDatas2.Add(x);
            }
            else
            {
                mActiviRewardDatas3.Add(x);
            }
        }
        mActiviRewardDatas1.Sort(IsShowRankList);
        mActiviRewardDatas2.Sort(IsShowRankList);
        mActiviRewardDatas3.Sort(IsShowRankList);
        int iRewards1 = mActiviRewardDatas1.Count;
        int iRewards2 = mActiviRewardDatas2.Count;
        int iRewards3 = mActiviRewardDatas3.Count;
        if (iRewards1 > 0)
        {
            for (int i = 0; i < iRewards1; ++i)
            {
                ActiviRewardInfo tempInfo = mActiviRewardDatas1[i] as ActiviRewardInfo;
                if (tempInfo != null)
                {
                    mActiviRewardDatas.Add(tempInfo);
                }
            }
        }
        if (iRewards2 > 0)
        {
            for (int i = 0; i < iRewards2; ++i)
            {
                ActiviRewardInfo tempInfo = mActiviRewardDatas2[i] as ActiviRewardInfo;
                if (tempInfo != null)
                {
                    mActiviRewardDatas.Add(tempInfo);
                }
            }
        }
        if (iRewards3 > 0)
        {
            for (int i = 0; i < iRewards3; ++i)
            {
                ActiviRewardInfo tempInfo = mActiviRewardDatas3[i] as ActiviRewardInfo;
                if (tempInfo != null)
                {
                    mActiviRewardDatas.Add(tempInfo);
                }
            }
        }

        if (mActiviType == 2)
        {
            if (mRankView != null)
            {
                mRankView.ClearCustomGrid();
                mRankView.AddCustomDataList(mActiviRewardDatas);
            }
        }
        else if (mActiviType == 1)
        {
            if (mNormalView != null)
            {
                mNormalView.ClearCustomGrid();
                mNormalView.AddCustomDataList(mActiviRewardDatas);
            }
        }
        
        // Re-enables tab clicks blocked when ClickActiviStateBtnItem sent the info request.
        isCanClick = true;
    }

    /// <summary>
    /// Parses the activity info reply: id, base type, type, one int read past, auto flag, status,
    /// name, description, start and end year, month, day, hour and minute, then the status template
    /// and (id, count) progress pairs. Rank activities switch to the rank layout and request both
    /// rank lists; others use the normal layout. Sub-info is then requested for mActiviID, whose
    /// reply fills the reward grid.
    /// </summary>
    private void ShowActiviStateInfo(int p, VarList args)
    {
        ActiviStateInfo tempInfo = new ActiviStateInfo();
        tempInfo.Id = args.GetInt(p++);
        tempInfo.activeType = (PlanDataManager.ActBaseType)args.GetInt(p++);
        tempInfo.Type = args.GetInt(p++);
        ++p;
        tempInfo.IsAuto = args.GetInt(p++);
        tempInfo.Status = args.GetInt(p++);
        tempInfo.Name = args.GetString(p++);
        tempInfo.Counter = args.GetString(p++);
        tempInfo.StartYear = args.GetInt(p++);
        tempInfo.StarMonth = args.GetInt(p++);
        tempInfo.StartDay = args.GetInt(p++);
        tempInfo.StarHour = args.GetInt(p++);
        tempInfo.StarMins = args.GetInt(p++);
        tempInfo.EndYear = args.GetInt(p++);
        tempInfo.EndMonth = args.GetInt(p++);
        tempInfo.EndDay = args.GetInt(p++);
        tempInfo.EndHour = args.GetInt(p++);
        tempInfo.EndMins = args.GetInt(p++);

        m_StatusName = string.Empty;
        m_StatusName = args.GetWideStr(p++);

        // A count of zero clears the progress map; a positive count adds or replaces entries by id
        // and keeps entries whose id this reply does not carry.
        int iAllCount = args.GetInt(p++);
        if(iAllCount > 0)
        {
            for(int i=0; i<iAllCount; ++i)
            {
                ActiviData temp = new ActiviData();
                temp.Id = args.GetInt(p++);
                temp.Count = args.GetInt(p++);
                if(!mTempReward3.ContainsKey(temp.Id))
                    mTempReward3.Add(temp.Id, temp);
                else
                    mTempReward3[temp.Id] = temp;
            }
        }
        else
        {
            mTempReward3.Clear();
        }
        if(tempInfo.activeType == PlanDataManager.ActBaseType.ACT_BASE_TYPE_RANK)
        {
            SetctiviStatePanel(2);
            mActiviType = 2;
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, (int)ActiviStateType_C.CS_DYNAMIC_ACT_GET_RANK_LIST, mActiviID);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, (int)ActiviStateType_C.CS_DYNAMIC_ACT_GET_MYSELF_RANK, mActiviID);
        }
        else
        {
            SetctiviStatePanel(1);
            mActiviType = 1;
        }
        RefActiviTime(tempInfo);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, (int)ActiviStateType_C.CS_DYNAMIC_ACT_SUB_INFO, mActiviID);


        mSetctivity.SetActive(true);
        mLLPanel.gameObject.SetActive(false);
        mStayUI.SetActive(false);
        mSignInUI.SetActive(false);
        m_pan1.gameObject.SetActive(true);
        m_pan2.gameObject.SetActive(false);
    }

    /// <summary>
    /// 1 shows the normal task layout and hides the rank layout, 2 does the reverse, and any other
    /// value changes nothing. The if tests use Unity's object-to-bool conversion, so destroyed
    /// objects are skipped.
    /// </summary>
    private void SetctiviStatePanel(int type)
    {
        if(type == 1)
        {
            if(mSetctivityNormal)
            {
                mSetctivityNormal.SetActive(true);
            }
            if(mSetctivityRank)
            {
                mSetctivityRank.SetActive(false);
            }
        }
        else if(type == 2)
        {
            if(mSetctivityNormal)
            {
                mSetctivityNormal.SetActive(false);
            }
            if(mSetctivityRank)
            {
                mSetctivityRank.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs only when the info belongs to mActiviID. Fills the name and time range (format UI270000
    /// with ten date parts) and keeps the description for the side frame. Rank activities restart
    /// the timer "PlanPanelRankActiveCountDown" from CalculateCountDown, or show a zero countdown
    /// once the end has passed; other types destroy that timer and hide the label.
    /// </summary>
    private void RefActiviTime(ActiviStateInfo info)
    {
        if(info != null && mActiviID == info.Id)
        {
            m_lblActiviName.text = info.Name;
            string strTime = string.Format(TextManager.GetUIString("UI270000"), info.StartYear, info.StarMonth, info.StartDay, info.StarHour, info.StarMins, info.EndYear, info.EndMonth, info.EndDay, info.EndHour, info.EndMins);
            m_lblActiviTime.text = strTime;
            mActiviDesc = info.Counter;

            if(m_lblActiveCountDown != null)
            {
                if(info.activeType == PlanDataManager.ActBaseType.ACT_BASE_TYPE_RANK)
                {
                    m_lblActiveCountDown.gameObject.SetActive(true);
                    if(TimerManager.IsHaveTimer("PlanPanelRankActiveCountDown"))
                    {
                        TimerManager.DestroyTimer("PlanPanelRankActiveCountDown");
                    }
                    int tempValue = CalculateCountDown(info);

                    if(tempValue > 0) {
                        // The count passed is minutes times 60, so 90 minutes left starts the
                        // timer at 5400.
                        TimerManager.AddTimerCount("PlanPanelRankActiveCountDown", tempValue * 60, ActiveCountDwonPrompt, info);   
                    } else {
                        m_lblActiveCountDown.text = TextManager.GetString("sys_activity_countdown", info.Name, GameDefine.ConvertCountDownToMinute(0));
                    }
                }
                else
                {
                    if(TimerManager.IsHaveTimer("PlanPanelRankActiveCountDown"))
                    {
                        TimerManager.DestroyTimer("PlanPanelRankActiveCountDown");
                    }
                    m_lblActiveCountDown.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Timer tick callback: args[0] is the ActiviStateInfo given to AddTimerCount, and count is
    /// formatted through ConvertCountDownToMinute.
    /// </summary>
    private void ActiveCountDwonPrompt(int count, params object[] args)
    {
        if(args == null)
            return;

        ActiviStateInfo info = args[0] as ActiviStateInfo;
        if(info == null)
            return;

        if(m_lblActiveCountDown != null)
        {
            m_lblActiveCountDown.text = TextManager.GetString("sys_activity_countdown", info.Name, GameDefine.ConvertCountDownToMinute(count));
        }
    }

    /// <summary>
    /// Whole minutes from local now to the activity end at second 0; the int cast truncates toward
    /// zero, so an end 90.5 minutes away gives 90 and a past end gives zero or less. End fields out
    /// of range make the DateTime constructor throw.
    /// </summary>
    private int CalculateCountDown(ActiviStateInfo info)
    {
        DateTime timeNow = GameDefine.GetLocalDataTime();
        DateTime timeEnd = new DateTime(info.EndYear, info.EndMonth, info.EndDay, info.EndHour, info.EndMins, 0);
        long times = timeEnd.Ticks - timeNow.Ticks;
        return (int)new TimeSpan(times).TotalMinutes;
    }

    /// <summary>
    /// Fetches the shared PlanPanelRecord through Instance on first use and keeps it in planRecord.
    /// </summary>
    private PlanPanelRecord itemRecord
    {
        get
        {
            if (planRecord == null)
            {
                planRecord = Instance.Get<PlanPanelRecord>();
            }
            return planRecord;
        }
    }

    /// <summary>
    /// Rebuilds the left tab list: steps past one int after the type, reads the count, then adds
    /// the three local tabs (-3 sign-in, -2 online time, -1 level) in their unbadged states,
    /// followed by each server activity (id, name, base type for the icon, activity type). A
    /// repeated id replaces the earlier entry.
    /// </summary>
    private void ShowActiviStateList(int p, VarList args)
    {
        ++p;
        int iCounts = args.GetInt(p++);
        mActiviStateDatas.Clear();
        mActiviStateList.Clear();

        // The local tabs are added before the server activities so they come first in the grid.
        ActiviStateList tempInfo1 = new ActiviStateList();
        tempInfo1.Id = -3;
        tempInfo1.Name = TextManager.GetUIString("UI310116");
        tempInfo1.IsRed = 21;
        tempInfo1.icon = "chengzhangjihua-down";

        ActiviStateList tempInfo2 = new ActiviStateList();
        tempInfo2.Id = -2;
        tempInfo2.Name = TextManager.GetUIString("UI310115");
        tempInfo2.IsRed = 19;
        tempInfo2.icon = "chongzhifanli-down";

        ActiviStateList tempInfo3 = new ActiviStateList();
        tempInfo3.Id = -1;
        tempInfo3.Name = TextManager.GetUIString("UI310114");
        tempInfo3.IsRed = 17;
        tempInfo3.icon = "chongzhifanli-down";

        //判断如果存在就更新
        if (!mActiviStateList.ContainsKey(tempInfo1.Id))
        {
            mActiviStateList.Add(tempInfo1.Id, tempInfo1);
        }
        else
        {
            mActiviStateList[tempInfo1.Id] = tempInfo1;
        }
        if (!mActiviStateList.ContainsKey(tempInfo2.Id))
        {
            mActiviStateList.Add(tempInfo2.Id, tempInfo2);
        }
        else
        {
            mActiviStateList[tempInfo2.Id] = tempInfo2;
        }
        if (!mActiviStateList.ContainsKey(tempInfo3.Id))
        {
            mActiviStateList.Add(tempInfo3.Id, tempInfo3);
        }
        else
        {
            mActiviStateList[tempInfo3.Id] = tempInfo3;
        }

        for (int i = 0; i < iCounts; i++)
        {
            ActiviStateList tempInfo = new ActiviStateList();
            tempInfo.Id = args.GetInt(p++);
            tempInfo.Name = args.GetWideStr(p++);

            tempInfo.icon = PlanDataManager.GetActiveIcon((PlanDataManager.ActBaseType) args.GetInt(p++));
            tempInfo.ActiviType = args.GetInt(p++);
            // Server activities take badge 2 or 0 from the local plan record, the same test
            // OnPlanChanged applies later.
            if (itemRecord.QueryMemByIdIsRed(tempInfo.Id))
            {
                tempInfo.IsRed = 2;
            }
            else
            {
                tempInfo.IsRed = 0;
            }

            //推送时会添加重复数据,需要先检查不然会异常
            if (!mActiviStateList.ContainsKey(tempInfo.Id))
            {
                mActiviStateList.Add(tempInfo.Id, tempInfo);
            }
            else
            {
                mActiviStateList[tempInfo.Id] = tempInfo;
            }
        }

        foreach (ActiviStateList y in mActiviStateList.Values)
        {
            mActiviStateDatas.Add(y);
        }

        if(mBtnView != null)
        {
            mBtnView.ClearCustomGrid();
            mBtnView.AddCustomDataList(mActiviStateDatas);
        }

        // Reapplies the local badges from the counters and isSing, since the fresh entries start
        // unbadged.
        OnRefRedPoint();
    }

    /// <summary>
    /// Handles sign-in replies. Type 0 is the status: argument 3 is the signed-day count and
    /// argument 4 is compared with it. Entries before the count become signed (state 0) and the
    /// rest state 2; a larger argument 4 enables fast sign and marks entry argument 4 minus one as
    /// state 1, kept in mDay. With 3 signed and 5, entries 0 to 2 are signed, entry 4 is state 1
    /// and mDay is 4.
    /// </summary>
    private void OnSignRequest(VarList args)
    {
        int type = args.GetInt(2);
        if (type == 0)
        {
            int signinCount = args.GetInt(3);
            int isToady = args.GetInt(4);
            if (isToady > signinCount)
            {
                mFastSign.isEnabled = true;
                isSing = true;
            }
            else
            {
                mFastSign.isEnabled = false;
                isSing = false;
            }

            OnRefRedPoint();

            for (int i = 0; i < mSignInAawrd.Count; i++)
            {
                if (i < signinCount)
                {
                    ((LocalSignInData)mSignInAawrd[i]).isSigned = true;
                    ((LocalSignInData)mSignInAawrd[i]).state = 0;
                }
                else
                {
                    ((LocalSignInData)mSignInAawrd[i]).state = 2;
                    ((LocalSignInData)mSignInAawrd[i]).isSigned = false;
                }
            }
            // The first test repeats the fast-sign check; isToady > 0 keeps the index at 0 or
            // above.
            if (signinCount < isToady && isToady > 0)
            {
                ((LocalSignInData)mSignInAawrd[isToady - 1]).isSigned = false;
                ((LocalSignInData)mSignInAawrd[isToady - 1]).state = 1;
                mDay = isToady - 1;
            }
            mSignInUI.SetActive(true);
            // Months 10 to 12 show both digit sprites and move the line to x -205; months 1 to 9
            // hide the first digit and use -180. Month 11 uses "qiangdaojiangli1" for both
            // sprites.
            if (mMounth > 9)
            {
                mSpMounth[0].gameObject.SetActive(true);
                mSpMounth[0].spriteName = UtilTools.StringBuilder("qiangdaojiangli", mMounth / 10);
            }
            else
            {
                mSpMounth[0].gameObject.SetActive(false);
            }
            mSpMounth[1].spriteName = UtilTools.StringBuilder("qiangdaojiangli", mMounth % 10);
            Vector3 pos = Vector3.zero;
            pos.x = mMounth > 9 ? -205 : -180;
            pos.y = 0;
            pos.z = 0;
            mLine.transform.localPosition = pos;
            mlblSignedDate.text = string.Format(TextManager.GetUIString("UI110051"), signinCount);
            mSignInGrid.ClearCustomGrid();
            mSignInGrid.AddCustomDataList(mSignInAawrd);

        }
        else
        {
            // Any other type is a sign result: codes other than 0 and 1 are ignored. Otherwise the
            // entry at mDay, set by the last status reply, becomes signed, and the signed count
            // shows mDay plus one.
            int errorCode = args.GetInt(3);
            if (errorCode != 0 && errorCode != 1)
            {
                return;
            }
            mFastSign.isEnabled = false;
            isSing = false;
            if (GUIManager.HasView<SignTipPanel>())
            {
                GUIManager.DestroyView<SignTipPanel>();
            }
            ((LocalSignInData)mSignInAawrd[mDay]).state = 0;
            ((LocalSignInData)mSignInAawrd[mDay]).isSigned = true;
            // Redraws only that entry rather than refilling the grid.
            mSignInGrid.UpdateCustomData(mSignInAawrd[mDay]);
            mlblSignedDate.text = string.Format(TextManager.GetUIString("UI110051"), mDay + 1);

            // With both config flags set and a stored comment state of 0 or 1, the comment panel
            // opens when the signed count equals the stored trigger day, the fifth signed day
            // unless that value was changed.
            if (Config.bisOpenCommentValue && Config.bAppStore)
            {
                if (PlayerPrefs.GetInt(mKeyCommentCom) == 0 || PlayerPrefs.GetInt(mKeyCommentCom) == 1)
                {
                    if (mDay + 1 == PlayerPrefs.GetInt(mKeyCommentDay) && !GUIManager.HasView<AwardCommentPanel>())
                    {
                        GUIManager.ShowView<AwardCommentPanel>();
                    }
                }
            }
        }
        // Reached by both branches except the ignored result codes, which also ends the block set
        // by FreshAwardView(3) and by fast sign.
        isCanClick = true;
    }

    /// <summary>
    /// Drops widget references and empties the lists. The login, level and sign-in lists are set to
    /// null, while mStayAward is only cleared because it is static and read by UpdateStayTime;
    /// nulling mlblStayTime stops that static tick from writing to the label.
    /// </summary>
    public override void OnDestroy()
    {
        mbtnClose = null;
        mLLPanel = null;
        mLLGrid = null;
        m_btnRightClose = null;
        
        
        mStayUI = null;
        mlblStayTime = null;
        mStayGrid = null;
        mSignInUI = null;
        for (int i = 0; i < mSpMounth.Length; i++)
        {
            mSpMounth[i] = null;
        }
        mLine = null;
        mlblSignedDate = null;
        mSignInGrid = null;

        if (mLoginAward != null)
        {
            mLoginAward.Clear();
            mLoginAward = null;
        }
        if (mLevelAward != null)
        {
            mLevelAward.Clear();
            mLevelAward = null;
        }
        if (mStayAward != null)
        {
            mStayAward.Clear();
        }
        if (mSignInAawrd != null)
        {
            mSignInAawrd.Clear();
            mSignInAawrd = null;
        }
        if(mActiviStateList != null)
        {
            mActiviStateList.Clear();
        }
        if(mActiviRewardList != null)
        {
            mActiviRewardList.Clear();
        }
        if(mActiviStateDatas != null)
        {
            mActiviStateDatas.Clear();
        }
        if(mActiviRewardDatas != null)
        {
            mActiviRewardDatas.Clear();
        }
        if(mActiviRewardDatas1 != null)
        {
            mActiviRewardDatas1.Clear();
        }
        if(mActiviRewardDatas2 != null)
        {
            mActiviRewardDatas2.Clear();
        }
        if(mActiviRewardDatas3 != null)
        {
            mActiviRewardDatas3.Clear();
        }
        if(mTempReward != null)
        {
            mTempReward.Clear();
        }
        if(mTempReward2 != null)
        {
            mTempReward2.Clear();
        }
        if(mTempReward3 != null)
        {
            mTempReward3.Clear();
        }
        mBtnView = null;
        mNormalView = null;
        mRankView = null;
        mRoleView = null;
        m_panVipRight = null;
        m_lblVipRight = null;
        m_btnRightClose = null;
        mlblBuyDesc = null;
        m_lblActiviName = null;
        m_lblActiviTime = null;
        m_lblActiveCountDown = null;
        m_selfRank = null;
        m_selfRank = null;
        mSetctivityNormal = null;
        mSetctivityRank = null;
        mSetctivity = null;

        currentTab = -1;
        isSing = false;

        base.OnDestroy();
    }
}
