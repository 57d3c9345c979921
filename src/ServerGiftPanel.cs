/*
 * Drives a pop-up panel for a server-wide gift activity. The middle section has a progress slider,
 * three tier stars and three claimable tier rewards, and the right side holds up to three
 * purchasable packs. OnStart caches widgets and builds the right-side slot objects; OnShow
 * registers for custom message 205 and two record callbacks, then sends the first request. Replies
 * come back through RespondActivityListen as a chain: the list reply requests reward info for each
 * sub-activity, and reward replies request state info, which fills the slider, end times and
 * counters. Award states arrive separately through the PlanPanelRecord and PlanVauleRecord
 * callbacks and update the dictionaries the click handlers read.
 */
using UnityEngine;
using System.Collections.Generic;
using SysUtils;
using System;

/// <summary>
/// All activity data lives in instance fields, filled from server replies after OnShow sends its
/// request and cleared in OnDestroy.
/// </summary>
public class ServerGiftPanel : IView
{
    UISlider mSlider;
    /// <summary>
    /// Background of the slider; its x position and width are the start and length used when
    /// placing the first two stars along the bar.
    /// </summary>
    UISprite mspSliderBack;

    UISprite mCloseBtn;
    UILabel mlbActDes;
    UILabel mlbActTime;
    /// <summary>
    /// Threshold labels under the three stars, written once all three tiers have reward data.
    /// </summary>
    UINumLabel mlbServerNums_1;
    UINumLabel mlbServerNums_2;
    UINumLabel mlbServerNums_3;
    /// <summary>
    /// Shows the server-wide purchase total, but only while all three tiers are cached.
    /// </summary>
    UINumLabel mAllNums;
    UITexture mspServerIcon_1;
    UITexture mspServerIcon_2;
    UITexture mspServerIcon_3;
    UITexture mRightBackTexture;
    UITexture mMidTitleTexture;

    UISprite mspSoulFrame_1;
    UISprite mspSoulFrame_2;
    UISprite mspSoulFrame_3;

    /// <summary>
    /// Player's own purchase count, written from PlanVauleRecord updates for the middle activity.
    /// </summary>
    UINumLabel mlbSelfTotalBuyNums;
   
    /// <summary>
    /// Nodes of the first two tier icons, moved vertically by SetMidItemPos to their threshold
    /// height on the fire background; the third icon keeps its prefab position.
    /// </summary>
    GameObject mMidItemNode_1;
    GameObject mMidItemNode_2;

    UISprite mspStar_1;
    UISprite mspStar_2;
    UISprite mspStar_3;

    UILabel mspStarDes_1;
    UILabel mspStarDes_2;
    UILabel mspStarDes_3;

    UISprite mspStarBack_1;
    UISprite mspStarBack_2;
    UISprite mspStarBack_3;

    UISprite mspGet_1;
    UISprite mspGet_2;
    UISprite mspGet_3;

    /// <summary>
    /// Its clip offset moves with the slider value, so the front fire texture shows up to the
    /// reached height.
    /// </summary>
    UIPanel mfirePanel;
    UITexture mtxFireBack;
    UITexture mtxFireFront;
    /// <summary>
    /// Lists the rewards of the clicked middle tier; it sits inside TipsPanel, which
    /// mserverGridNode opens and closes.
    /// </summary>
    UIGrid mserverAwardGrid;
    GameObject mserverGridNode;
    UISprite mbtnServerGridClose;
    /// <summary>
    /// Claim control inside the middle tips panel; its sprite, text and effect follow the state of
    /// the tier that was opened.
    /// </summary>
    UILabel mlbMidBtn;
    UISprite mspMidGet;
    GameObject mMidEffectNode;

    /// <summary>
    /// Same pattern as the middle grid, for the contents of a clicked right-side pack.
    /// </summary>
    UIGrid mrightAwardGrid;
    GameObject mrightGridNode;
    UISprite mbtnRightGridClose;
    /// <summary>
    /// One countdown label shared by all three right slots; opening a pack restarts the countdown
    /// on this label for that pack.
    /// </summary>
    UILabel mlbRightTime;


    /// <summary>
    /// Filled lazily by the itemRecord and activeValueRecord properties.
    /// </summary>
    PlanPanelRecord planRecord = null;
    PlanVauleRecord vauleRecord = null;

    /// <summary>
    /// Number of tiers the middle section expects; thresholds, markers, the total and the slider
    /// are only drawn while mServerInfoDic holds exactly this many entries.
    /// </summary>
    int midGiftNums = 3;
    int rightGiftMax = 3;//此界面最多3个日常
    /// <summary>
    /// Cooldown in seconds passed to ButtonCoolTimerManager.Click; a click inside the cooldown
    /// makes OnClick return without acting.
    /// </summary>
    float buttonClickInterval = 0.5f;
    /// <summary>
    /// The three right-side slots built in OnStart, in node order; slot i shows the activity at
    /// position i of mRightActiveIdList.
    /// </summary>
    List<RightGiftShowInfo> mRightGiftShowList = new List<RightGiftShowInfo>();
    /// <summary>
    /// Right pack data keyed by activity id. Each entry is filled in two halves: items and price
    /// from the reward reply, end time from the state reply, in whichever order they arrive.
    /// </summary>
    DictionaryEx<int, RightGiftInfo> mRightInfoDic = new DictionaryEx<int, RightGiftInfo>();
    /// <summary>
    /// Ids of type 83 sub-activities in the order the list reply gave them, without duplicates; an
    /// id's position is its display slot.
    /// </summary>
    List<int> mRightActiveIdList = new List<int>();
    /// <summary>
    /// Middle tier data keyed by award id. An entry may first be created by OnPlanChanged holding
    /// only a state, and get its items and threshold later from the reward reply.
    /// </summary>
    DictionaryEx<int, ServerGiftInfo> mServerInfoDic = new DictionaryEx<int, ServerGiftInfo>();
    /// <summary>
    /// Id of the type 84 sub-activity; -1 until a list reply names one, and reset to -1 at the
    /// start of every list reply.
    /// </summary>
    int mServerMidId = -1;

    /// <summary>
    /// Designed positions of the three right slots, read in OnStart and used to recenter the slots
    /// when fewer than three are shown.
    /// </summary>
    Vector3 selfVec_1 = Vector3.zero;
    Vector3 selfVec_2 = Vector3.zero;
    Vector3 selfVec_3 = Vector3.zero;
    /// <summary>
    /// Tier key (1 to 3) of the last middle icon clicked, used by the claim button; while it is -1,
    /// ClickGetBtn does nothing.
    /// </summary>
    int midServerKey = -1;
    /// <summary>
    /// One timer name per right slot, so each slot's countdown can be found and destroyed by name.
    /// </summary>
    string[] mRightTimerNameArr = new string[] { "rightTimerName_1", "rightTimerName_2", "rightTimerName_3" };
    /// <summary>
    /// 刷新倒计时
    /// </summary>
    bool leftInfoJustOnce = true;
    /// <summary>
    /// Timer name for the activity-wide countdown shown on the left side.
    /// </summary>
    string strActTimerName = "servergiftTimerName";
    /// <summary>
    /// Sets the base view flags and a mask size of 1010 by 570; widget lookup waits for OnStart.
    /// </summary>
    public ServerGiftPanel()
        : base("ServerGiftPanel")
    {
        bBlur = true;
        isPop = true;
        isHideMainView = true;
        bEarlyZ = true;
        Vector3 v = Vector3.zero;
        v.x = 1010;
        v.y = 570;
        maskSize = v;
    }
    public override void OnStart()
    {
        // Drops right pack data left from an earlier run before new replies arrive.
        mRightInfoDic.Clear();
        mCloseBtn = GetChild<UISprite>("UIFrame/CloseButton");
        mlbActDes = GetChild<UILabel>("LeftNode/ActiveDes");
        mlbActTime = GetChild<UILabel>("LeftNode/ActiveTime");
        mlbServerNums_1 = GetChild<UINumLabel>("MidNode/ServerValueNode/Slider/sliderNode/star1/limit1");
        mlbServerNums_2 = GetChild<UINumLabel>("MidNode/ServerValueNode/Slider/sliderNode/star2/limit2");
        mlbServerNums_3 = GetChild<UINumLabel>("MidNode/ServerValueNode/Slider/sliderNode/star3/limit3");
        mAllNums = GetChild<UINumLabel>("MidNode/ServerValueNode/Slider/giftRightName/allNums");
        mSlider = GetChild<UISlider>("MidNode/ServerValueNode/Slider");
        mspSliderBack = GetChild<UISprite>("MidNode/ServerValueNode/Slider/sliderNode/Back");
        mspStar_1 = GetChild<UISprite>("MidNode/ServerValueNode/Slider/sliderNode/star1");
        mspStar_2 = GetChild<UISprite>("MidNode/ServerValueNode/Slider/sliderNode/star2");
        mspStar_3 = GetChild<UISprite>("MidNode/ServerValueNode/Slider/sliderNode/star3");

        mspStarDes_1 = GetChild<UILabel>("MidNode/ServerValueNode/Slider/sliderNode/star1/des");
        mspStarDes_2 = GetChild<UILabel>("MidNode/ServerValueNode/Slider/sliderNode/star2/des");
        mspStarDes_3 = GetChild<UILabel>("MidNode/ServerValueNode/Slider/sliderNode/star3/des");
        // Star tips start hidden; SetTipsActive toggles them when a star is clicked.
        mspStarDes_1.gameObject.SetActive(false);
        mspStarDes_2.gameObject.SetActive(false);
        mspStarDes_3.gameObject.SetActive(false);

        mspStarBack_1 = GetChild<UISprite>("MidNode/ServerValueNode/Slider/sliderNode/star1/des/Tipbg");
        mspStarBack_2 = GetChild<UISprite>("MidNode/ServerValueNode/Slider/sliderNode/star2/des/Tipbg");
        mspStarBack_3 = GetChild<UISprite>("MidNode/ServerValueNode/Slider/sliderNode/star3/des/Tipbg");
        


        mMidItemNode_1 = GetChild("MidNode/iconNode/node/giftIcon1");
        mMidItemNode_2 = GetChild("MidNode/iconNode/node/giftIcon2");

        mspServerIcon_1 = GetChild<UITexture>("MidNode/iconNode/node/giftIcon1");
        // All three tier icons get the same item texture; the tiers differ only in their rewards
        // and thresholds.
        UtilTools.SetMainTexture(mspServerIcon_1, UtilTools.StringBuilder(ResourceDefine.IconItemPath, "371/PItem3710016"));
        mspServerIcon_2 = GetChild<UITexture>("MidNode/iconNode/node/giftIcon2");
        UtilTools.SetMainTexture(mspServerIcon_2, UtilTools.StringBuilder(ResourceDefine.IconItemPath, "371/PItem3710016"));
        mspServerIcon_3 = GetChild<UITexture>("MidNode/iconNode/node/giftIcon3");
        UtilTools.SetMainTexture(mspServerIcon_3, UtilTools.StringBuilder(ResourceDefine.IconItemPath, "371/PItem3710016"));

        mRightBackTexture = GetChild<UITexture>("UIFrame/rightBack3");
        UtilTools.SetMainTexture(mRightBackTexture, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "servertimeRight"));

        mMidTitleTexture = GetChild<UITexture>("MidNode/ServerValueNode/Slider/giftName");
        UtilTools.SetMainTexture(mMidTitleTexture, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "servergiftName"));

        mspSoulFrame_1 = GetChild<UISprite>("MidNode/iconNode/node/giftIcon1/SoulFrame");
        mspSoulFrame_2 = GetChild<UISprite>("MidNode/iconNode/node/giftIcon2/SoulFrame");
        mspSoulFrame_3 = GetChild<UISprite>("MidNode/iconNode/node/giftIcon3/SoulFrame");
        // Soul frames and canGet sprites start hidden; SetGetShow shows them together only while a
        // tier can be claimed.
        mspSoulFrame_1.gameObject.SetActive(false);
        mspSoulFrame_2.gameObject.SetActive(false);
        mspSoulFrame_3.gameObject.SetActive(false);

        mspGet_1 = GetChild<UISprite>("MidNode/iconNode/node/giftIcon1/canGet");
        mspGet_2 = GetChild<UISprite>("MidNode/iconNode/node/giftIcon2/canGet");
        mspGet_3 = GetChild<UISprite>("MidNode/iconNode/node/giftIcon3/canGet");

        mtxFireBack = GetChild<UITexture>("MidNode/iconNode/back");
        UtilTools.SetMainTexture(mtxFireBack, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "servergiftback1"));
        mfirePanel = GetChild<UIPanel>("MidNode/iconNode/front");

        mtxFireFront = GetChild<UITexture>("MidNode/iconNode/front");
        UtilTools.SetMainTexture(mtxFireFront, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "servergiftback2"));


        mlbSelfTotalBuyNums = GetChild<UINumLabel>("RightNode/selfBuyNums/nums");

        // Each right slot is built from the same child paths under node1, node2 and node3. The
        // locals are reused, but each RightGiftShowInfo keeps its own references, and the order of
        // the Add calls fixes the slot indexes 0, 1 and 2.
        UITexture mspRightGift = GetChild<UITexture>("RightNode/node1/giftIcon");
        UtilTools.SetMainTexture(mspRightGift, UtilTools.StringBuilder(ResourceDefine.IconItemPath, "371/PItem3710017"));
        UILabel mrightLess = GetChild<UILabel>("RightNode/node1/times");
        UINumLabel mspRightPrice = GetChild<UINumLabel>("RightNode/node1/needPrice");
        UIButton mrightBuy = GetChild<UIButton>("RightNode/node1/Button");
        UILabel mlbBuy = GetChild<UILabel>("RightNode/node1/Button/Label");
        GameObject rightGoNode1 = GetChild("RightNode/node1");
        GameObject rightEffectNode1 = GetChild("RightNode/node1/Button/Background/effect");
        RightGiftShowInfo right = new RightGiftShowInfo(rightGoNode1, mspRightGift, mrightLess, mspRightPrice, mrightBuy, mlbBuy, rightEffectNode1);
        mRightGiftShowList.Add(right);

        mspRightGift = GetChild<UITexture>("RightNode/node2/giftIcon");
        UtilTools.SetMainTexture(mspRightGift, UtilTools.StringBuilder(ResourceDefine.IconItemPath, "371/PItem3710017"));
        mrightLess = GetChild<UILabel>("RightNode/node2/times");
        mspRightPrice = GetChild<UINumLabel>("RightNode/node2/needPrice");
        mrightBuy = GetChild<UIButton>("RightNode/node2/Button");
        mlbBuy = GetChild<UILabel>("RightNode/node2/Button/Label");
        GameObject rightGoNode2 = GetChild("RightNode/node2");
        GameObject rightEffectNode2 = GetChild("RightNode/node2/Button/Background/effect");
        RightGiftShowInfo right2 = new RightGiftShowInfo(rightGoNode2, mspRightGift, mrightLess, mspRightPrice, mrightBuy, mlbBuy, rightEffectNode2);
        mRightGiftShowList.Add(right2);

        mspRightGift = GetChild<UITexture>("RightNode/node3/giftIcon");
        UtilTools.SetMainTexture(mspRightGift, UtilTools.StringBuilder(ResourceDefine.IconItemPath, "371/PItem3710017"));
        mrightLess = GetChild<UILabel>("RightNode/node3/times");
        mspRightPrice = GetChild<UINumLabel>("RightNode/node3/needPrice");
        mrightBuy = GetChild<UIButton>("RightNode/node3/Button");
        mlbBuy = GetChild<UILabel>("RightNode/node3/Button/Label");
        GameObject rightGoNode3 = GetChild("RightNode/node3");
        GameObject rightEffectNode3 = GetChild("RightNode/node3/Button/Background/effect");
        RightGiftShowInfo right3 = new RightGiftShowInfo(rightGoNode3, mspRightGift, mrightLess, mspRightPrice, mrightBuy, mlbBuy, rightEffectNode3);
        mRightGiftShowList.Add(right3);


        mserverAwardGrid = GetChild<UIGrid>("TipsPanel/ScrollView/Grid");
        // Rows are drawn by UpdateServerUIGridData, and a selection goes to ClickServerSubItem,
        // which opens an item tip.
        mserverAwardGrid.BindCustomCallBack(UpdateServerUIGridData);
        mserverAwardGrid.SelectItem = ClickServerSubItem;
        mserverAwardGrid.StartCustom();
        mserverGridNode = GetChild("TipsPanel");
        mbtnServerGridClose = GetChild<UISprite>("TipsPanel/closeBtn");
        // The tips panel starts closed and opens when a tier icon is clicked.
        mserverGridNode.SetActive(false);

        mlbMidBtn = GetChild<UILabel>("TipsPanel/Btn2/get");
        mspMidGet = GetChild<UISprite>("TipsPanel/Btn2");
        mMidEffectNode = GetChild("TipsPanel/Btn2/Background/effect");


        mrightAwardGrid = GetChild<UIGrid>("RightTipPanel/ScrollView/Grid");
        mrightAwardGrid.BindCustomCallBack(UpdateRightUIGridData);
        mrightAwardGrid.SelectItem = ClickRightSubItem;
        mrightAwardGrid.StartCustom();
        mrightGridNode = GetChild("RightTipPanel");
        mbtnRightGridClose = GetChild<UISprite>("RightTipPanel/closeBtn");

        mlbRightTime = GetChild<UILabel>("RightTipPanel/timeNode/Time");
     
        

        // The right tips panel starts closed and opens when a pack icon is clicked.
        mrightGridNode.SetActive(false);

        // Reads the slot positions before ShowRightActive can move any slot, so the designed
        // layout stays the reference.
        GetGiftNodePos();
    }
    public override void OnShow()
    {
        base.OnShow();
        Vector3 vecScale = Vector3.zero;
        vecScale.x = 3.5f;
        vecScale.y = 3.5f;
        vecScale.z = 4.0f;
        // Adds the flowing-light effect to the middle claim button; ShowMidBtnInfo turns its node
        // on only while the opened tier can be claimed.
        UtilTools.InstantiateUIEffectLayer(mMidEffectNode.transform, "UI_liuguang", vecScale, Vector3.zero, null, 5, 1);

        // Registered before the request below goes out; OnHide unregisters all three.
        CustomSystem.RegistCustomCallback(205, RespondActivityListen);
        itemRecord.RegistCallback(OnPlanChanged);
        activeValueRecord.RegistCallback(OnPlanVauleChanged);
        // Sends sub-command 0 with argument 8; replies tagged 0 are handled by
        // GetAllSubActiveInfo, which starts the rest of the request chain.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 0, 8);
    }
    /// <summary>
    /// Handles every click in two passes. The first chain toggles a star tip, or hides all star
    /// tips for any other sender. The second chain then dispatches the sender to its action, so a
    /// star click falls through it without a match. Every action is gated by the button cooldown.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        // The second chain indexes slots 0 to 2 directly, so clicks are ignored until all three
        // right slots exist.
        if (mRightGiftShowList.Count < 3)
            return;
        if (sender == mspStar_1.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mspStar_1.gameObject, buttonClickInterval))
                return;
            SetTipsActive(mspStarDes_1, mspStarBack_1, SelfGiftNums.One);
        }
        else if (sender == mspStar_2.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mspStar_2.gameObject, buttonClickInterval))
                return;
            SetTipsActive(mspStarDes_2, mspStarBack_2, SelfGiftNums.Two);
        }
        else if (sender == mspStar_3.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mspStar_3.gameObject, buttonClickInterval))
                return;
            SetTipsActive(mspStarDes_3, mspStarBack_3, SelfGiftNums.Three);
        }
        else
        {
            ClickStarDes();
        }

        if (sender == mCloseBtn.gameObject)
        {
            GUIManager.DestroyView<ServerGiftPanel>();
        }
        else if (sender == mspServerIcon_1.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mspServerIcon_1.gameObject, buttonClickInterval))
                return;
            ShowMidItemInfo(1);
            // Stored after the panel opens, so the claim button inside the tips panel acts on this
            // tier.
            midServerKey = 1;
        }
        else if (sender == mspServerIcon_2.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mspServerIcon_2.gameObject, buttonClickInterval))
                return;
            ShowMidItemInfo(2);
            midServerKey = 2;
        }
        else if (sender == mspServerIcon_3.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mspServerIcon_3.gameObject, buttonClickInterval))
                return;
            ShowMidItemInfo(3);
            midServerKey = 3;
        }
        else if (sender == mRightGiftShowList[0].mspSelfGift.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mRightGiftShowList[0].mspSelfGift.gameObject, buttonClickInterval))
                return;
            ShowRightSelfItemInfo(0);
        }
        else if (sender == mRightGiftShowList[1].mspSelfGift.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mRightGiftShowList[1].mspSelfGift.gameObject, buttonClickInterval))
                return;
            ShowRightSelfItemInfo(1);
        }
        else if (sender == mRightGiftShowList[2].mspSelfGift.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mRightGiftShowList[2].mspSelfGift.gameObject, buttonClickInterval))
                return;
            ShowRightSelfItemInfo(2);
        }
        else if (sender == mRightGiftShowList[0].mbtnBuy.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mRightGiftShowList[0].mbtnBuy.gameObject, buttonClickInterval))
                return;
            // The slot's last recorded state decides whether this click buys or claims.
            ClickBuyBtn(mRightGiftShowList[0].mBtnState, 0);
        }
        else if (sender == mRightGiftShowList[1].mbtnBuy.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mRightGiftShowList[1].mbtnBuy.gameObject, buttonClickInterval))
                return;
            ClickBuyBtn(mRightGiftShowList[1].mBtnState, 1);
        }
        else if (sender == mRightGiftShowList[2].mbtnBuy.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mRightGiftShowList[2].mbtnBuy.gameObject, buttonClickInterval))
                return;
            ClickBuyBtn(mRightGiftShowList[2].mBtnState, 2);
        }
        else if (sender == mspMidGet.gameObject)//领取
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mspMidGet.gameObject, buttonClickInterval))
                return;
            // Claims the tier whose tips panel was last opened.
            ClickGetBtn(midServerKey);
        }
        else if (sender == mbtnServerGridClose.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mbtnServerGridClose.gameObject, buttonClickInterval))
                return;
            mserverGridNode.SetActive(false);
        }
        else if (sender == mbtnRightGridClose.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mbtnRightGridClose.gameObject, buttonClickInterval))
                return;
            mrightGridNode.SetActive(false);
        }

    }
    /// <summary>
    /// 点击价格按钮，可领取时领取奖励，未达成时购买
    /// </summary>
    /// <param name="state"></param>
    /// <param name="idx"></param>
    void ClickBuyBtn(GetAwardState state, int idx)
    {
        // The state is the one ShowBtnText last stored for the slot; GOT and any other value do
        // nothing.
        switch (state)
        {
            case GetAwardState.ACT_AWARD_STATE_CANNOT:
                RightGiftInfo info = mRightInfoDic.GetValue(idx);
                // mPriceStr is the ValueId from the reward reply and serves as the payment config
                // id; when no config matches, nothing is sent.
                PaymentConfigData paydata = PaymentManager.Platform.GetPaymentDataById(info.mPriceStr);
                if (paydata != null)
                {
                    // Pays for one pack and passes the activity id with the payment.
                    PaymentManager.Platform.PayActivity(PaySubType.CS_MSG_PAY_GIFT, mRightInfoDic.GetKey(idx), paydata.ProductID, paydata.ID, paydata.Name, 1);
                }
                break;
            case GetAwardState.ACT_AWARD_STATE_CAN:
                // Sub-command 3 claims the pack's award, passing 1 where ClickGetBtn passes a tier
                // key.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 3, mRightInfoDic.GetKey(idx), 1);
                break;

        }
    }
    /// <summary>
    /// Sends a claim for a middle tier only when its stored state is CAN; an unknown key, a null
    /// entry or any other state returns silently. Example: midServerKey 2 in state CAN sends
    /// sub-command 3 with the middle activity id and 2.
    /// </summary>
    void ClickGetBtn(int keyValue)
    {
        if (keyValue == -1)
        {
            return;
        }
        if (mServerInfoDic.ContainsKey(keyValue))
        {
            ServerGiftInfo info = mServerInfoDic[keyValue];
            if (info != null)
            {
                GetAwardState state = info.mBtnState;
                if (state != GetAwardState.ACT_AWARD_STATE_CAN)
                {
                    return;
                }
                else
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 3, mServerMidId, keyValue);
                }
            }
        }
    }
    /// <summary>
    /// Unregisters the three callbacks and drops widget references; the cached dictionaries, the
    /// slot list and the timers stay until OnDestroy.
    /// </summary>
    public override void OnHide()
    {
       
        CustomSystem.UnRegistCustomCallback(205, RespondActivityListen);
        itemRecord.UnRegistCallback(OnPlanChanged);
        activeValueRecord.UnRegistCallback(OnPlanVauleChanged);

        // The callbacks are removed above, before these references are cleared, because the
        // handlers write to these widgets.
        mSlider = null;
        mCloseBtn = null;
        mlbActDes = null;
        mlbActTime = null;
        mlbServerNums_1 = null;
        mlbServerNums_2 = null;
        mlbServerNums_3 = null;
       
        mspServerIcon_1 = null;
        mspServerIcon_2 = null;
        mspServerIcon_3 = null;
        
        mlbSelfTotalBuyNums = null;

        mspStar_1 = null;
        mspStar_2 = null;
        mspStar_3 = null;

        mspGet_1 = null;
        mspGet_2 = null;
        mspGet_3 = null;

        mfirePanel = null;
        mtxFireBack = null;
        mtxFireFront = null;

        mserverAwardGrid = null;
        mserverGridNode = null;
        mbtnServerGridClose = null;

        mrightAwardGrid = null;
        mrightGridNode = null;
        mbtnRightGridClose = null;
       

        base.OnHide();
    }
    /// <summary>
    /// Clears all cached activity data and destroys every countdown this panel can have started.
    /// </summary>
    public override void OnDestroy()
    {
        mServerInfoDic.Clear();
        mRightInfoDic.Clear();
        mRightGiftShowList.Clear();
        DestroyAllTimerManager();
        base.OnDestroy();
    }

    #region 倒计时

    //消除所有的倒计
    void DestroyAllTimerManager()
    {
        if (TimerManager.IsHaveTimer(strActTimerName))
        {
            TimerManager.DestroyTimer(strActTimerName);
        }
        DestroyRightTimerManager();
    }

    /// <summary>
    /// Destroys the three right-slot timers by name. At most one of them runs at a time, since
    /// ShowRightSelfItemInfo clears them all before it starts one.
    /// </summary>
    void DestroyRightTimerManager()
    {
        if (TimerManager.IsHaveTimer(mRightTimerNameArr[0]))
        {
            TimerManager.DestroyTimer(mRightTimerNameArr[0]);
        }
        if (TimerManager.IsHaveTimer(mRightTimerNameArr[1]))
        {
            TimerManager.DestroyTimer(mRightTimerNameArr[1]);
        }
        if (TimerManager.IsHaveTimer(mRightTimerNameArr[2]))
        {
            TimerManager.DestroyTimer(mRightTimerNameArr[2]);
        }
    }
    #endregion
    /// <summary>
    /// 显示右侧自选礼包内容
    /// </summary>
    void ShowRightSelfItemInfo(int idx)
    {
        if (idx < mRightInfoDic.Count)
        {
            RightGiftInfo info = mRightInfoDic.GetValue(idx);
            if (info != null)
            {
                mrightGridNode.SetActive(true);
                string itemStr = info.mItemStr;
                RefreshGridByItem(itemStr, mrightAwardGrid);
                // All right timers write to the same label, so any running one is stopped before
                // the new one starts.
                DestroyRightTimerManager();
                // The end time comes with the pack's state reply; until then no time is shown.
                if (info.mEndYear > 0)
                    ShowActiveTime(mRightTimerNameArr[idx], mlbRightTime, info.mEndYear, info.mEndMonth, info.mEndDay, info.mEndHour, info.mEndMins);
            }
        }
    }
    /// <summary>
    /// 点击服务器礼包时候指定寻找的id
    /// </summary>
    /// <param name="keyValue"></param>
    void ShowMidItemInfo(int keyValue)
    {
        if (mServerInfoDic.ContainsKey(keyValue))
        {
            ServerGiftInfo info = mServerInfoDic[keyValue];
            if (info != null)
            {
                mserverGridNode.SetActive(true);
                string itemStr = info.mItemStr;
                RefreshGridByItem(itemStr, mserverAwardGrid);
                ShowMidBtnInfo(info.mBtnState);
            }
        }

    }
    /// <summary>
    /// Only the sprite changes; the button stays clickable, and ClickGetBtn checks the state
    /// itself.
    /// </summary>
    void SetMidBtnAct(bool isAct)
    {
        if (isAct)
        {
            mspMidGet.spriteName = "shangdianbtn-down";
        }
        else
        {
            mspMidGet.spriteName = "shangdianbtn-shixiao";
        }
    }
    /// <summary>
    /// Maps each of the three award states to a sprite, a label text and the effect's visibility;
    /// any other value leaves the button unchanged.
    /// </summary>
    void ShowMidBtnInfo(GetAwardState fAwardState)
    {
        switch (fAwardState)
        {
            case GetAwardState.ACT_AWARD_STATE_CANNOT:
                SetMidBtnAct(false);
                mlbMidBtn.text = TextManager.GetUIString("UI300002");
                mMidEffectNode.SetActive(false);
                break;
            case GetAwardState.ACT_AWARD_STATE_CAN:
                SetMidBtnAct(true);
                mlbMidBtn.text = TextManager.GetUIString("UI110003");
                mMidEffectNode.SetActive(true);
                break;
            case GetAwardState.ACT_AWARD_STATE_GOT:
                SetMidBtnAct(false);
                mlbMidBtn.text = TextManager.GetUIString("UI20504");
                mMidEffectNode.SetActive(false);
                break;

        }

    }
    /// <summary>
    /// Parses an item string of id and number pairs separated by ':' and ',' into grid rows.
    /// Example: "A:2,B:5" splits into four tokens and gives two rows, A with 2 and B with 5. An odd
    /// trailing token is dropped, because the loop runs Length / 2 times.
    /// </summary>
    void RefreshGridByItem(string fItemStr, UIGrid fGrid)
    {
        if (!string.IsNullOrEmpty(fItemStr) && fGrid != null)
        {
            string[] idlistarr = fItemStr.Split(new char[] { ':', ',' });
            if (idlistarr.Length > 0)
            {
                List<object> rows = new List<object>();
                for (int i = 0; i < idlistarr.Length / 2; ++i)
                {
                    FristRechageItem recharge = new FristRechageItem();
                    recharge.Id = idlistarr[i * 2];

                    ItemInfo itemInfo = UtilsProp.GetItemInfo(recharge.Id, 0);
                    // An id with no item info is still added as a row, with only its Id set.
                    if (itemInfo != null)
                    {
                        recharge.itemId = recharge.Id;

                        // For ids containing "Equip" the paired number is the quality; otherwise
                        // it is the stack count, and the quality comes from the item's color
                        // level.
                        if (recharge.Id.Contains("Equip"))
                        {
                            recharge.quality = UtilTools.IntParse(idlistarr[i * 2 + 1], -1);
                        }
                        else
                        {
                            recharge.stackNumber = UtilTools.IntParse(idlistarr[i * 2 + 1], -1);
                            recharge.quality = itemInfo.iColorLevel;
                        }
                        recharge.iconPath = UtilsProp.GetItemIconPath(itemInfo);

                    }
                    rows.Add(recharge);
                }
                // Old rows are cleared before adding, so a string with a single token leaves the
                // grid empty, while a null or empty string leaves the previous rows in place.
                fGrid.ClearCustomGrid();
                if (rows.Count > 0)
                {
                    fGrid.AddCustomDataList(rows);
                }

            }
        }
    }

    /// <summary>
    /// Reads the sub-command at index 2 of message 205 and passes the index just after it to the
    /// parser for that reply, which keeps reading from there. Unknown sub-commands are ignored.
    /// </summary>
    void RespondActivityListen(VarList args)
    {
        int idx = 2;
        int cmd = args.GetInt(idx++);
        switch (cmd)
        {
            case 0:
                GetAllSubActiveInfo(idx, args);//获取指定活动下所有子活动
                break;
            case 1:
                ShowActiviStateInfo(idx, args);//获取活动的信息
                break;
            case 2:
                ShowActiviRewardInfo(idx, args);// 获取奖励信息
                break;
            case 3:
                ShowSuccessGet(idx, args);//领取成功
                break;
        }
    }
    #region 服务器端活动
    #region 服务器Grid
    /// <summary>
    /// Both grids share UpdataGrid; rows with no scripts or data are skipped.
    /// </summary>
    void UpdateServerUIGridData(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;
        UpdataGrid(item);
    }
    /// <summary>
    /// Only an active, selected row opens a tip; deselect events are ignored.
    /// </summary>
    void ClickServerSubItem(int iSelectIndex, bool active, bool select)
    {
        if (!active || !select) return;

        ClickItem(mserverAwardGrid);
    }
    #endregion

    #region 右侧Grid
    void UpdateRightUIGridData(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;
        UpdataGrid(item);
    }
    void ClickRightSubItem(int iSelectIndex, bool active, bool select)
    {
        if (!active || !select) return;

        ClickItem(mrightAwardGrid);
    }

   
    /// <summary>
    /// Fills one row from its FristRechageItem: the item view goes under the child named GameSlot,
    /// and the first script becomes a name label coloured by quality.
    /// </summary>
    void UpdataGrid(UIGridItem item)
    {
        FristRechageItem recharge = item.oData as FristRechageItem;
        if (recharge != null)
        {
            Transform tf = item.transform.FindChild("GameSlot");
            if (tf != null)
            {
                ItemObjectShow.SingleItemShow(recharge, tf, 0, null, false);
            }
            UILabel name = item.mScripts[0] as UILabel;
            if (name != null)
            {
                string strName = TextManager.GetNameString(recharge.itemId);
                name.text = LabelTool.Quality(strName, recharge.quality);
            }
        }
    }

    /// <summary>
    /// Shows the item tip for the grid's selected row, using the same id and quality the row was
    /// drawn with.
    /// </summary>
    void ClickItem(UIGrid fGrid)
    {
        FristRechageItem recharge = fGrid.GetSelected() as FristRechageItem;
        if (recharge != null)
        {
            PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(recharge.Id,recharge.quality);
            if (info != null)
            {
                AwardPanel.ClickItem(info);
            }
        }
    }
    #endregion

    #region 倒计时总时间
    /// <summary>
    /// Fills the left description and starts the activity countdown only on the first type 84 state
    /// reply since this panel object was created. Later replies, including the ones
    /// OnPlanVauleChanged asks for after each count change, do not restart the timer.
    /// </summary>
    void RefreshLeftOnce(string fTitle, string fDes, int endYear, int endMonth, int endDay, int endHour, int endMins)
    {
        if (leftInfoJustOnce)
        {
            ShowActiveDes(fDes);
            ShowActiveTime(strActTimerName, mlbActTime, endYear, endMonth, endDay, endHour, endMins);
            leftInfoJustOnce = false;
        }
    }

    void ShowActiveDes(string fDes)
    {
        mlbActDes.text = fDes;
    }
    //显示活动时间
    void ShowActiveTime(string timerName, UILabel lbTime, int endYear, int endMonth, int endDay, int endHour, int endMins)
    {
        if (lbTime == null)
        {
            return;
        }
        int totalSeconds = CalculateCountDown(endYear, endMonth, endDay, endHour, endMins);
        if (totalSeconds > 0)
        {
            if (TimerManager.IsHaveTimer(timerName))
            {
                TimerManager.DestroyTimer(timerName);
            }
            // The label travels as the timer argument, so ActiveCountDwon updates whichever label
            // started the timer.
            TimerManager.AddTimerCount(timerName, totalSeconds, ActiveCountDwon, lbTime);
        }
        else
        {
            lbTime.text = GameDefine.ConvertCountDownToSecond(0);
            TimerManager.DestroyTimer(timerName);
        }
    }

    /// <summary>
    /// Timer callback; args[0] is the label passed to AddTimerCount.
    /// </summary>
    void ActiveCountDwon(int count, params object[] args)
    {
        if (args == null)
        {
            return;
        }
        UILabel lbTimeCount = args[0] as UILabel;
        if (lbTimeCount != null)
        {
            lbTimeCount.text = GameDefine.ConvertCountDownToSecond(count);
        }
    }

    /// <summary>
    /// Seconds from local time to the end minute, negative once it has passed. Example: an end of
    /// 20:30 with local time 20:00:00 gives 1800. DateTime throws on out-of-range parts such as
    /// year 0, so right packs with no stored end year are not timed.
    /// </summary>
    int CalculateCountDown(int endYear, int endMonth, int endDay, int endHour, int endMins)
    {
        DateTime lcoData = GameDefine.GetLocalDataTime();

        DateTime plantime = new DateTime(endYear, endMonth, endDay, endHour, endMins, 0);
        long tmpTic = plantime.Ticks - lcoData.Ticks;
        return (int)(new TimeSpan(tmpTic).TotalSeconds);
    }
    #endregion

    #region 右侧礼品
    /// <summary>
    /// Uses the "zdl" number style, like every number label on this panel.
    /// </summary>
    void ShowMySelfBuyNums(int fSelfNums)
    {
        mlbSelfTotalBuyNums.WriteConstomNumText(fSelfNums.ToString(), "zdl");
    }

    /// <summary>
    /// Shows the first rightNums slots, hides the rest, and recenters them from the positions saved
    /// in OnStart. One pack sits at the middle slot's place. Two packs keep the x of slots 1 and 3
    /// but take midpoints in y: y values of 100, 0 and -100 give 50 and -50. Three packs keep the
    /// designed layout.
    /// </summary>
    void ShowRightActive(int rightNums)
    {
        if (mRightGiftShowList.Count == rightGiftMax)
        {
            for (int i = 0; i < rightGiftMax; ++i)
            {
                if (i + 1 <= rightNums)
                {
                    mRightGiftShowList[i].mNode.SetActive(true);
                }
                else
                {
                    mRightGiftShowList[i].mNode.SetActive(false);
                }
            }

            switch ((SelfGiftNums)rightNums)
            {
                case SelfGiftNums.One:
                    mRightGiftShowList[0].mNode.transform.localPosition = selfVec_2;
                    break;
                case SelfGiftNums.Two:
                    Vector3 two1 = selfVec_1;
                    Vector3 two2 = selfVec_3;
                    two1.y = (selfVec_1.y + selfVec_2.y) / 2;
                    two2.y = (selfVec_3.y + selfVec_2.y) / 2;

                    mRightGiftShowList[0].mNode.transform.localPosition = two1;
                    mRightGiftShowList[1].mNode.transform.localPosition = two2;
                    break;
                case SelfGiftNums.Three:
                    //三个显示默认的位置
                    break;
            }
        }

    }
    void GetGiftNodePos()
    {
        if (mRightGiftShowList.Count == rightGiftMax)
        {
            selfVec_1 = mRightGiftShowList[0].mNode.transform.localPosition;
            selfVec_2 = mRightGiftShowList[1].mNode.transform.localPosition;
            selfVec_3 = mRightGiftShowList[2].mNode.transform.localPosition;
        }
    }
    #endregion

    #region 服务器升级
    /// <summary>
    /// Tip text comes from a format key filled with the tier's threshold.
    /// </summary>
    void SetStarDes(UILabel lb, string key, int count)
    {
        lb.text = TextManager.GetString(key, count);
    }

    /// <summary>
    /// Hides every open star tip; runs on any click that is not on a star.
    /// </summary>
    void ClickStarDes()
    {
        SetTipsDisactive(mspStarDes_1);
        SetTipsDisactive(mspStarDes_2);
        SetTipsDisactive(mspStarDes_3);
    }

    void SetTipsDisactive(UILabel lb)
    {
        if (lb.gameObject.activeInHierarchy)
        {
            lb.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Hides the two tips that do not belong to the clicked star, so at most one tip stays open.
    /// </summary>
    void IsTipShow(SelfGiftNums clickNo)
    {
        switch (clickNo)
        {
            case SelfGiftNums.One:
                SetTipsDisactive(mspStarDes_2);
                SetTipsDisactive(mspStarDes_3);
                break;
            case SelfGiftNums.Two:
                SetTipsDisactive(mspStarDes_1);
                SetTipsDisactive(mspStarDes_3);
                break;
            case SelfGiftNums.Three:
                SetTipsDisactive(mspStarDes_1);
                SetTipsDisactive(mspStarDes_2);
                break;
        }
    }
    //当重复设置的时候需要重新设置详细显示框的大小
    void SetTipsActive(UILabel lb, UISprite backSp, SelfGiftNums clickNo)
    {
        IsTipShow(clickNo);
        if (lb.gameObject.activeInHierarchy)
        {
            lb.gameObject.SetActive(false);
        }
        else
        {
            lb.gameObject.SetActive(true);
            // Loads the label's settings into NGUIText's shared state before the lines below
            // override some of them for the measurement.
            lb.UpdateNGUIText();
            string temp = lb.text;
            NGUIText.fontSize = lb.fontSize;
            NGUIText.finalLineHeight = lb.fontSize + lb.spacingY;
            NGUIText.rectWidth = 1000000;
            NGUIText.finalSize = 30;
            Vector2 txsize = NGUIText.CalculatePrintedSize(temp);
            backSp.gameObject.SetActive(false);
            VarStore store = VarStore.CreateVarStore();
            store.PushParams(backSp);
            store.PushParams((int)txsize.x);
            store.PushParams((int)txsize.y);
            // The background is shown again by SetbackTest with the new size, so it does not
            // appear at the old size in between.
            AsyncTrigger.CreateFrameTrigger(1, SetbackTest, store);
        }
    }

    /// <summary>
    /// Frame-delayed resize of a tip background. It expects exactly the sprite, width and height
    /// that SetTipsActive pushed, and returns the store with Collect in every case.
    /// </summary>
    public void SetbackTest(VarStore args)
    {
        if (args.GetParamsCount() == 3)
        {
            UISprite sp = args[0] as UISprite;
            int width = (int)args[1];
            int height = (int)args[2];
            if (sp != null)
            {
                sp.gameObject.SetActive(true);
                sp.SetDimensions(width, height);
            }
        }
        args.Collect();
    }
    void ShowLimitGiftNums(int nums_1, int nums_2, int nums_3)
    {
        mlbServerNums_1.WriteConstomNumText(nums_1.ToString(), "zdl");
        mlbServerNums_2.WriteConstomNumText(nums_2.ToString(), "zdl");
        mlbServerNums_3.WriteConstomNumText(nums_3.ToString(), "zdl");
    }

    void ShowAllGiftNums(int allNums)
    {
        mAllNums.WriteConstomNumText(allNums.ToString(), "zdl");
    }

    /// <summary>
    /// Draws the server total against the three thresholds. Example: buyNums 150 with maxNum 300
    /// gives a slider value of 0.5, and with a fire background 400 high the front panel's clip
    /// offset y is 200. Each star shows "x1" once the total reaches its threshold and "x2" below
    /// it.
    /// </summary>
    void ShowAllGiftInfo(int buyNums, int firstNum, int secondNum, int maxNum)
    {
        float midValue = (float)buyNums / maxNum;
        mSlider.value = midValue;
        SetStarShow(mspStar_1, buyNums, firstNum);
        SetStarShow(mspStar_2, buyNums, secondNum);
        SetStarShow(mspStar_3, buyNums, maxNum);

        int backSpHeight = mtxFireBack.height;
        float fireBottom = midValue * backSpHeight;
        Vector2 v = Vector2.zero;
        v.y = fireBottom;
        mfirePanel.clipOffset = v;
        // Markers and the total label update only while all three tiers are cached.
        if (mServerInfoDic.Count == midGiftNums)
        {
            ShowMidEffect();
            ShowAllGiftNums(buyNums);
        }
    }

    /// <summary>
    /// Shows canGet and the frame on each tier icon whose stored state is CAN, reading entries 0, 1
    /// and 2 of mServerInfoDic through GetValue.
    /// </summary>
    void ShowMidEffect()
    {
        SetGetShow(mspGet_1, mspSoulFrame_1, mServerInfoDic.GetValue(0).mBtnState);
        SetGetShow(mspGet_2, mspSoulFrame_2, mServerInfoDic.GetValue(1).mBtnState);
        SetGetShow(mspGet_3, mspSoulFrame_3, mServerInfoDic.GetValue(2).mBtnState);
    }

    void SetMidItemPos(int firstNum, int secondNum, int maxNum)
    {
        int backSpHeight = mtxFireBack.height;
        SetItemSpPos(mMidItemNode_1, firstNum, maxNum, mtxFireBack.transform.localPosition.y, backSpHeight);
        SetItemSpPos(mMidItemNode_2, secondNum, maxNum, mtxFireBack.transform.localPosition.y, backSpHeight);
    }
    /// <summary>
    /// Puts an icon at its threshold's share of the background height, measured up from startPos
    /// minus half the height and lowered 10 units. Example: value 100, max 300, startPos 0, height
    /// 600 gives 0 + 200 - 300 - 10 = -110.
    /// </summary>
    void SetItemSpPos(GameObject itemObj, int value, int maxValue, float startPos, float allSize)
    {
        Vector3 starVec = itemObj.transform.localPosition;
        float rate = (float)value / maxValue;
        starVec.y = startPos + rate * allSize - allSize / 2 - 10;
        itemObj.transform.localPosition = starVec;
    }

    /// <summary>
    /// Places stars 1 and 2 along the slider at their share of the maximum; star 3 keeps its prefab
    /// position at the end.
    /// </summary>
    void SetStarsPos(int firstNum, int secondNum, int maxNum)
    {
        int backSpWidth = mspSliderBack.width;
        SetSpPos(mspStar_1, firstNum, maxNum, mspSliderBack.transform.localPosition.x, backSpWidth);
        SetSpPos(mspStar_2, secondNum, maxNum, mspSliderBack.transform.localPosition.x, backSpWidth);
    }
    /// <summary>
    /// Example: value 100, max 400, start -200 and width 400 give x = -200 + 100 = -100.
    /// </summary>
    void SetSpPos(UISprite sp, int value, int maxValue, float startPos, float allSize)
    {
        Vector3 starVec = sp.transform.localPosition;
        float rate = (float)value / maxValue;
        starVec.x = startPos + rate * allSize;
        sp.transform.localPosition = starVec;
    }

    void SetStarShow(UISprite spStar, int nowValue, int limitValue)
    {
        if (nowValue >= limitValue)
        {
            spStar.spriteName = "x1";
        }
        else
        {
            spStar.spriteName = "x2";
        }
    }
    void SetGetShow(UISprite spGet, UISprite soulFrame, GetAwardState btnState)
    {
        if (btnState == GetAwardState.ACT_AWARD_STATE_CAN)
        {
            spGet.gameObject.SetActive(true);
            soulFrame.gameObject.SetActive(true);
        }
        else
        {
            spGet.gameObject.SetActive(false);
            soulFrame.gameObject.SetActive(false);
        }
    }
    #endregion

    #region 两个服务器返回消息
    /// <summary>
    /// Reads the mark, the award key and a result flag from a claim reply. On 1 it shows a success
    /// text and, for the middle activity and a known tier, refreshes the icon markers from the
    /// stored states. Right pack buttons follow OnPlanChanged instead.
    /// </summary>
    void ShowSuccessGet(int p, VarList args)
    {
        int mark = args.GetInt(p++);
        int server_id = args.GetInt(p++);
        int rotate = args.GetInt(p++);
        if (rotate == 1)
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UI19027"));
            if (mark == mServerMidId && mServerInfoDic.ContainsKey(server_id))
            {
                ShowMidEffect();
            }
        }

    }
    /// <summary>
    /// Parses the sub-activity list, with four fields per entry: id, name, icon type and activity
    /// type. A type 84 entry becomes the middle activity, and a later one replaces an earlier one;
    /// type 83 ids are appended once each. It then requests reward info with sub-command 2 for each
    /// id, lays out the right slots and calls QueryData on both records.
    /// </summary>
    void GetAllSubActiveInfo(int index, VarList args)
    {
        mServerMidId = -1;
        mRightActiveIdList.Clear();
        index++;//类型位
        int count = args.GetInt(index++);
        for (int i = 0; i < count; ++i)
        {
            ActiviStateList info = new ActiviStateList();
            info.Id = args.GetInt(index++);
            info.Name = args.GetWideStr(index++);
            info.icon = PlanDataManager.GetActiveIcon((PlanDataManager.ActBaseType)args.GetInt(index++));
            info.ActiviType = args.GetInt(index++);
            if (info.ActiviType == 84)
            {
                mServerMidId = info.Id;
            }
            else if (info.ActiviType == 83 && !mRightActiveIdList.Contains(info.Id))
            {
                mRightActiveIdList.Add(info.Id);
            }
        }
        if (mServerMidId != -1)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 2, mServerMidId);
        }
        if (mRightActiveIdList.Count > 0)
        {
            for (int i = 0; i < mRightActiveIdList.Count; ++i)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 2, mRightActiveIdList[i]);
            }
            // The layout depends only on how many type 83 ids came back.
            ShowRightActive(mRightActiveIdList.Count);
        }
        activeValueRecord.QueryData();
        itemRecord.QueryData();
    }
    /// <summary>
    /// Parses a reward reply with seven fields per gift. For the middle activity, each gift is
    /// upserted by its award id, with LockNum as its threshold. Once three tiers are cached it
    /// writes the tips and threshold labels, positions the stars and icons, and requests state with
    /// sub-command 1, whose reply draws the slider.
    /// </summary>
    void ShowActiviRewardInfo(int p, VarList args)
    {
        int Id = args.GetInt(p++);
        int GiftNum = args.GetInt(p++);



        List<ActiviRewardInfo> infolist = new List<ActiviRewardInfo>();
        for (int i = 0; i < GiftNum; ++i)
        {
            ActiviRewardInfo Awardinfo = new ActiviRewardInfo();
            Awardinfo.Id = args.GetInt(p++);
            Awardinfo.Name = args.GetString(p++);
            Awardinfo.LockNum = args.GetInt(p++);
            Awardinfo.LockTotal = args.GetInt(p++);
            Awardinfo.ItemId = args.GetString(p++);
            Awardinfo.ValueId = args.GetString(p++);
            Awardinfo.ActiveValue = args.GetInt(p++);

            if (!infolist.Contains(Awardinfo))
            {
                infolist.Add(Awardinfo);
            }

        }

        if (mServerMidId == Id)
        {
            for (int i = 0; i < infolist.Count; ++i)
            {
                int Key = infolist[i].Id;
                if (!mServerInfoDic.ContainsKey(Key))
                {
                    ServerGiftInfo tmpInfo = new ServerGiftInfo();
                    tmpInfo.SetServerGiftInfo(infolist[i].Id, infolist[i].ItemId, infolist[i].LockNum);

                    mServerInfoDic.Add(Key, tmpInfo);
                }
                else
                {
                    ServerGiftInfo tmpInfo = mServerInfoDic[Key];
                    tmpInfo.SetServerGiftInfo(infolist[i].Id, infolist[i].ItemId, infolist[i].LockNum);
                    mServerInfoDic[Key] = tmpInfo;
                }
            }
            if (mServerInfoDic.Count == midGiftNums)
            {
                // Tier order comes from GetValue positions 0 to 2, and the third tier's threshold
                // is used as the maximum for the slider and for every position.
                int firstNum = mServerInfoDic.GetValue(0).mThresholdValue;
                int secondNum = mServerInfoDic.GetValue(1).mThresholdValue;
                int maxNum = mServerInfoDic.GetValue(2).mThresholdValue;
                SetStarDes(mspStarDes_1, "UI_ServerGift_starTips1", firstNum);
                SetStarDes(mspStarDes_2, "UI_ServerGift_starTips2", secondNum);
                SetStarDes(mspStarDes_3, "UI_ServerGift_starTips3", maxNum);

                ShowLimitGiftNums(firstNum, secondNum, maxNum);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 1, mServerMidId);
                SetStarsPos(firstNum, secondNum, maxNum);
                SetMidItemPos(firstNum, secondNum, maxNum);
            }
        }
        else if (mRightActiveIdList.Contains(Id) && infolist.Count == 1)
        {
            if (!mRightInfoDic.ContainsKey(Id))
            {
                RightGiftInfo tmpInfo = new RightGiftInfo();
                tmpInfo.SetRightGiftInfo(infolist[0].ItemId, infolist[0].ValueId);
                mRightInfoDic.Add(Id, tmpInfo);
            }
            else
            {
                RightGiftInfo tmpInfo = mRightInfoDic[Id];
                tmpInfo.SetRightGiftInfo(infolist[0].ItemId, infolist[0].ValueId);
                mRightInfoDic[Id] = tmpInfo;
            }
            // The slot follows the id's position in mRightActiveIdList.
            int rightindex = GetRightActIndex(Id);
            if (rightindex != -1 && rightindex < mRightGiftShowList.Count)
            {
                mRightGiftShowList[rightindex].ShowPrice(infolist[0].ValueId);
            }
            //获取活动的时间信息
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 1, Id);

        }
    }
    /// <summary>
    /// Returns the first position of actId in mRightActiveIdList, or -1. Example: with a list of
    /// 501 and 502, id 502 gives 1.
    /// </summary>
    int GetRightActIndex(int actId)
    {
        int count = -1;
        for (int i = 0; i < mRightActiveIdList.Count; ++i)
        {
            if (mRightActiveIdList[i] == actId)
            {
                count = i;
                break;
            }
        }
        return count;
    }
    /// <summary>
    /// Parses a state reply in a fixed order, skipping an extra-data slot after Type and three
    /// slots before the gift count. The branches test info.Type; activeType is read but not used to
    /// choose between them.
    /// </summary>
    void ShowActiviStateInfo(int p, VarList args)
    {
        ActiviStateInfo info = new ActiviStateInfo();
        info.Id = args.GetInt(p++);
        info.activeType = (PlanDataManager.ActBaseType)args.GetInt(p++);
        info.Type = args.GetInt(p++);
        p++;//额外数据
        info.IsAuto = args.GetInt(p++);
        info.Status = args.GetInt(p++);
        info.Name = args.GetString(p++);
        info.Counter = args.GetString(p++);
        info.StartYear = args.GetInt(p++);
        info.StarMonth = args.GetInt(p++);
        info.StartDay = args.GetInt(p++);
        info.StarHour = args.GetInt(p++);
        info.StarMins = args.GetInt(p++);
        info.EndYear = args.GetInt(p++);
        info.EndMonth = args.GetInt(p++);
        info.EndDay = args.GetInt(p++);
        info.EndHour = args.GetInt(p++);
        info.EndMins = args.GetInt(p++);
        p++;//活跃需要的等级信息
        p++;//是否开启
        p++;//是否完成
        // A count shared by the whole server, compared against the tier thresholds in
        // ShowAllGiftInfo.
        int tmpBuy = args.GetInt(p++);//活动礼包数量

        int tmpTotalNums = tmpBuy;
        if (info.Type == 84)
        {
            // The Counter string becomes the left description text.
            RefreshLeftOnce(info.Name, info.Counter, info.EndYear, info.EndMonth, info.EndDay, info.EndHour, info.EndMins);
            if (mServerInfoDic.Count == midGiftNums)
            {
                ShowAllGiftInfo(tmpTotalNums, mServerInfoDic.GetValue(0).mThresholdValue, mServerInfoDic.GetValue(1).mThresholdValue, mServerInfoDic.GetValue(2).mThresholdValue);
            }

        }
        else if (info.Type == 83 && mRightActiveIdList.Contains(info.Id))//右侧活动
        {
            // Only the end time is stored here; items and price come from the reward reply, into
            // the same entry.
            if (!mRightInfoDic.ContainsKey(info.Id))
            {
                RightGiftInfo tmpInfo = new RightGiftInfo();
                tmpInfo.SetSelftGiftTime(info.EndYear, info.EndMonth, info.EndDay, info.EndHour, info.EndMins);
                mRightInfoDic.Add(info.Id, tmpInfo);
            }
            else
            {
                RightGiftInfo tmpInfo = mRightInfoDic[info.Id];
                tmpInfo.SetSelftGiftTime(info.EndYear, info.EndMonth, info.EndDay, info.EndHour, info.EndMins);
                mRightInfoDic[info.Id] = tmpInfo;
            }


        }
    }
    #endregion
    #endregion
    /// <summary>
    /// Data of one right pack: item string and price id from the reward reply, and end time parts
    /// from the state reply. mEndYear stays 0 until the state reply arrives.
    /// </summary>
    class RightGiftInfo
    {
        public string mItemStr;
        public string mPriceStr;
        public int mEndYear;
        public int mEndMonth;
        public int mEndDay;
        public int mEndHour;
        public int mEndMins;
        public RightGiftInfo()
        {

        }
        public void SetRightGiftInfo(string fitemstr, string fprice)
        {
            mItemStr = fitemstr;
            mPriceStr = fprice;

        }
        public void SetSelftGiftTime(int endYear, int endMonth, int endDay, int endHour, int endMins)
        {
            mEndYear = endYear;
            mEndMonth = endMonth;
            mEndDay = endDay;
            mEndHour = endHour;
            mEndMins = endMins;
        }
    }
    /// <summary>
    /// Widgets of one right slot plus its last button state, which ClickBuyBtn reads to choose
    /// between buying and claiming.
    /// </summary>
    class RightGiftShowInfo
    {
        public GameObject mNode;
        public UITexture mspSelfGift;
        public UILabel mlbRestTime;
        public UINumLabel mlbPrice;
        public UIButton mbtnBuy;
        public UILabel mlbBuy;
        /// <summary>
        /// Keeps its default until the first OnPlanChanged update reaches this slot.
        /// </summary>
        public GetAwardState mBtnState;
        public GameObject mEffectNode;
        public RightGiftShowInfo(GameObject node, UITexture giftSp, UILabel restTime, UINumLabel price, UIButton fButton, UILabel flbBuy, GameObject effectNode)
        {
            mNode = node;
            mspSelfGift = giftSp;
            mlbRestTime = restTime;
            mlbPrice = price;
            mbtnBuy = fButton;
            mlbBuy = flbBuy;
            mEffectNode = effectNode;
            Vector3 vecScale = Vector3.zero;
            vecScale.x = 3.5f;
            vecScale.y = 3.5f;
            vecScale.z = 4.0f;
            // Each slot's buy button gets the flowing-light effect, which ShowBtnText shows only
            // in the CAN state.
            UtilTools.InstantiateUIEffectLayer(mEffectNode.transform, "UI_liuguang", vecScale, Vector3.zero, null, 5, 1);
        }


        /// <summary>
        /// Writes the payment config's ShowPrice text; an unknown price id leaves the label
        /// unchanged.
        /// </summary>
        public void ShowPrice(string priceId)
        {
            if (mlbPrice != null)
            {
                PaymentConfigData data = PaymentManager.Platform.GetPaymentDataById(priceId);
                if (data != null)
                {
                    mlbPrice.WriteConstomNumText(data.ShowPrice, "zdl");
                }
            }
        }

        /// <summary>
        /// restTime is the record's count for the pack, filled into the limit-times text.
        /// </summary>
        public void ShowRestTime(int restTime)
        {
            mlbRestTime.text = TextManager.GetString("UI_ServerGift_limitTimes", restTime);
        }
        void SetButtonColor(UIButton btn, bool isOk)
        {
            if (isOk)
            {
                btn.isEnabled = isOk;
                btn.defaultColor = Color.white;
            }
            else
            {
                btn.isEnabled = isOk;
                btn.defaultColor = Color.gray;
            }
        }
        //显示按钮文字信息
        public void ShowBtnText(GetAwardState fState)
        {
            if (mlbBuy == null)
            {
                return;
            }
            mBtnState = fState;
            switch (fState)
            {
                case GetAwardState.ACT_AWARD_STATE_CAN:
                    SetButtonColor(mbtnBuy, true);
                    mlbBuy.text = TextManager.GetUIString("UI110003");
                    mEffectNode.gameObject.SetActive(true);
                    break;
                case GetAwardState.ACT_AWARD_STATE_GOT:
                    SetButtonColor(mbtnBuy, false);
                    mlbBuy.text = TextManager.GetUIString("UI20504");
                    mEffectNode.gameObject.SetActive(false);
                    break;
                case GetAwardState.ACT_AWARD_STATE_CANNOT:
                    SetButtonColor(mbtnBuy, true);
                    mlbBuy.text = TextManager.GetUIString("UI14002");
                    mEffectNode.gameObject.SetActive(false);
                    break;
                default:
                    break;

            }
        }


    }
    /// <summary>
    /// One middle tier: award id, item string, threshold taken from LockNum, and the state from
    /// PlanPanelRecord.
    /// </summary>
    class ServerGiftInfo
    {
        public int mGiftId;
        public string mItemStr;
        public int mThresholdValue;
        public GetAwardState mBtnState;
        public ServerGiftInfo()
        {

        }

        public void SetServerGiftInfo(int fgiftId, string fItemStr, int fValue)
        {
            mGiftId = fgiftId;
            mItemStr = fItemStr;
            mThresholdValue = fValue;

        }
    }
    #region 绑定数据
    /// <summary>
    /// Applies an award state change from PlanPanelRecord. For a right activity it updates the
    /// slot's remaining count and button state; for any other activity it does nothing.
    /// </summary>
    void OnPlanChanged(RecordMode mode, Record<PlanPanelRecord.PlanPanelData> teamData, PlanPanelRecord.PlanPanelData item, int row)
    {
        if (this == null || item == null)
        {
            return;
        }
        int activeId = item.id;
        if (activeId == mServerMidId)
        {
            int state = item.state;
            int getId = item.award_id;
            // For the middle activity, award_id is the tier key. An unknown key creates a
            // state-only entry that the reward reply fills later, and such entries count toward
            // the three-tier checks.
            if (mServerInfoDic.ContainsKey(getId))
            {
                mServerInfoDic[getId].mBtnState = (GetAwardState)state;
            }
            else
            {
                ServerGiftInfo tmpInfo = new ServerGiftInfo();
                tmpInfo.mBtnState = (GetAwardState)state;
                mServerInfoDic.Add(getId, tmpInfo);
            }
            // Refreshes the claim button only while the tips panel is open.
            if (mserverGridNode.activeInHierarchy)
            {
                ShowMidBtnInfo((GetAwardState)state);
            }

        }
        else if (mRightActiveIdList.Contains(activeId))
        {
            int nums = item.count;
            int state = item.state;
            int index = GetRightActIndex(activeId);
            if (index != -1 && index < mRightGiftShowList.Count)
            {
                mRightGiftShowList[index].ShowRestTime(nums);
                mRightGiftShowList[index].ShowBtnText((GetAwardState)state);
            }
        }
    }
    /// <summary>
    /// Fetched from Instance on first use and then cached.
    /// </summary>
    PlanPanelRecord itemRecord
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
    /// For the middle activity, shows the player's own count and asks for state again so the server
    /// total and slider refresh; other activities are ignored.
    /// </summary>
    void OnPlanVauleChanged(RecordMode mode, Record<PlanVauleRecord.PlanVauleData> teamData, PlanVauleRecord.PlanVauleData item, int row)
    {
        if (this == null || item == null)
        {
            return;
        }
        int activeId = item.id;
        if (activeId == mServerMidId)
        {
            int nums = item.count;
            ShowMySelfBuyNums(nums);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 1, mServerMidId);

        }
    }
    PlanVauleRecord activeValueRecord
    {
        get
        {
            if (vauleRecord == null)
            {
                vauleRecord = Instance.Get<PlanVauleRecord>();
            }
            return vauleRecord;
        }
    }
    #endregion
    /// <summary>
    /// Values equal the counts they name, so ShowRightActive casts a slot count straight to it, and
    /// OnClick uses it to mark which star was clicked.
    /// </summary>
    enum SelfGiftNums
    {
        One = 1,
        Two = 2,
        Three = 3,
    };
}
