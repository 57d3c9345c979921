/*
 * Runs a pop-up activity panel that exchanges custom activity messages with the server and shows
 * the replies in three grids: a tab list of activities, an exchange list of rewards for the
 * selected tab, and a row of value-threshold chests with a progress bar. OnShow registers the
 * handler for message 205 and sends ACT_GET_INFO. Each reply type then sends the next request,
 * going from the activity list to one activity's details to its reward list, and a successful pick
 * leads back to a reward-list refresh. The ELEMENT-type activity is kept apart in mVauleID and
 * feeds the chest row, while the selected tab sets mActiviID and feeds the exchange grid. Reward
 * states come from PlanPanelRecord and the reached value from PlanVauleRecord, and record-change
 * callbacks re-request data so the grids follow server updates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SysUtils;

/// <summary>
/// View class whose handlers share the current ids, the parsed reward tables and one scratch list
/// of reward items. They run only while the callbacks registered in OnShow are in place, and OnHide
/// removes those callbacks.
/// </summary>
public class ActivePanelPlus
:
	IView
{
    private UIButton mCloseBtn;
    /// <summary>
    /// Eight name labels and eight slot objects of the chest pop-up. They are indexed in step with
    /// the items parsed by SetRewadInfo, and OnClick maps a clicked slot to the same index for
    /// SetTip.
    /// </summary>
    private UILabel[] rewardLab = new UILabel[8];
    private GameObject[] rewardObj = new GameObject[8];
    private UINumLabel mlabActVaule;//活跃度数
	private PlanPanelRecord planRecord;
	/// <summary>
	/// Fetches the record of per-activity, per-reward pick states and counts on first use and
	/// caches it, so every read of reward state goes through this property.
	/// </summary>
	private PlanPanelRecord itemRecord
	{
		get
		{
			if( planRecord == null )
				planRecord = Instance.Get<PlanPanelRecord>();
			return planRecord;
		}
	}
    private PlanVauleRecord vauleRecord;
    /// <summary>
    /// Fetches the record of reached value counts per activity id on first use and caches it. It is
    /// read with mVauleID for the chest row and the progress bar.
    /// </summary>
    private PlanVauleRecord ActiveValueRecord
    {
        get
        {
            if (vauleRecord == null)
                vauleRecord = Instance.Get<PlanVauleRecord>();
            return vauleRecord;
        }
    }
    /// <summary>
    /// Grids for the activity tabs, the exchange rewards of the selected tab, and the chest row.
    /// OnHide nulls all three and OnShow looks them up again.
    /// </summary>
    private UIGrid mBtnView;
    private UIGrid mItemChangeView;
    private UIGrid mBtnVaule;
    /// <summary>
    /// Id of the chest reward shown in the pop-up. SetRewadInfo sets it and hide and destroy reset
    /// it to 0; the pop-up's pick button sends nothing while it is 0.
    /// </summary>
    private int mActVaueId = 0;
    /// <summary>
    /// Id of the ELEMENT-type activity found in the activity list. Reward replies for this id fill
    /// the chest row instead of the exchange grid.
    /// </summary>
    private int mVauleID = 0;
    /// <summary>
    /// Id of the selected tab activity. Exchange picks and RefData's state lookups use it.
    /// </summary>
    private int mActiviID = 0;
    /// <summary>
    /// Game activity type from the latest ShowActiviStateInfo reply. ShowActiviRewardInfo uses it
    /// to decide whether a reply carries the BUY_ITEM trailer, so a reward reply is read with the
    /// type of whichever info reply came before it.
    /// </summary>
    private int mGameActiveType = 0;

    private GameObject mPanActVauleReward;
    private UIButton mBtnChangeItem;
    private UILabel mlabChangeItem;
    private UIButton mBtnCancel;

    /// <summary>
    /// Status text from the latest info reply. UpdatemItemChange appends it to each row name and
    /// replaces any '@' in it with that row's count.
    /// </summary>
    private string m_StatusName = string.Empty;

    /// <summary>
    /// Tab activities keyed by id, with the ELEMENT type left out. The record callbacks react only
    /// to ids found here; the list beside it keeps the same entries in grid order.
    /// </summary>
    Dictionary<int, object> mActiviStateList = new Dictionary<int, object>();
    List<object> mActiviStateDatas = new List<object>();

    /// <summary>
    /// Per-reward counts keyed by reward id, taken from the info reply. Entries are merged across
    /// replies, and the table is cleared only when a reply carries no counts.
    /// </summary>
    Dictionary<int, object> mTempReward3 = new Dictionary<int, object>();
    /// <summary>
    /// Reward infos of the latest reward reply, keyed by id. The table is rebuilt on every reply,
    /// and a later duplicate id overwrites an earlier one.
    /// </summary>
    Dictionary<int, object> mActiviRewardList = new Dictionary<int, object>();
    /// <summary>
    /// Ordered data for the exchange grid. The three numbered lists are scratch buckets used to
    /// build the order CAN, then CANNOT, then the rest.
    /// </summary>
    List<object> mActiviRewardDatas = new List<object>();
    List<object> mActiviRewardDatas1 = new List<object>();
    List<object> mActiviRewardDatas2 = new List<object>();
    List<object> mActiviRewardDatas3 = new List<object>();
    /// <summary>
    /// Chest row data. It is rebuilt on each chest reply from mDicVauleDatas, which collects chest
    /// rewards by id across replies and is never cleared on hide.
    /// </summary>
    List<object> mActiviVauleDatas = new List<object>();
    Dictionary<int, object> mDicVauleDatas = new Dictionary<int, object>();
    /// <summary>
    /// Scratch list of parsed reward items. SetRewadInfo refills it, and so does each exchange row
    /// draw; SetTip reads whatever it last held.
    /// </summary>
    List<object> mTempReward5 = new List<object>();
    UISprite laodSprite;
    const int loadSpriteLength = 130;
    /// <summary>
    /// Largest LockNum seen on any chest row, used as the full value of the progress bar. It starts
    /// at 1 so RefActVaule never divides by zero, and hide does not reset it.
    /// </summary>
    int loadFourBoxLength = 1;
	/// <summary>
	/// Registers the view under its prefab name and sets it up as a blurred pop-up that hides the
	/// main view, with a 1010 by 570 mask.
	/// </summary>
	public ActivePanelPlus() : base( "ActivePanelPlus" )
    {
        isPop = true;
        bBlur = true;
		isHideMainView = true;
        bEarlyZ = true;
        Vector3 v = Vector3.zero;
        v.x = 1010f;
        v.y = 570f;
        maskSize = v;	    
	}
	/// <summary>
	/// Binds widgets by child path. Each grid gets its draw callback and click handler before
	/// StartCustom is called on it.
	/// </summary>
	public override void OnStart()
    {
        rewardLab[0] = GetChild<UILabel>("ItemExchangePanel/Name0");
        rewardLab[1] = GetChild<UILabel>("ItemExchangePanel/Name1");
        rewardLab[2] = GetChild<UILabel>("ItemExchangePanel/Name2");
        rewardLab[3] = GetChild<UILabel>("ItemExchangePanel/Name3");
        rewardLab[4] = GetChild<UILabel>("ItemExchangePanel/Name4");
        rewardLab[5] = GetChild<UILabel>("ItemExchangePanel/Name5");
        rewardLab[6] = GetChild<UILabel>("ItemExchangePanel/Name6");
        rewardLab[7] = GetChild<UILabel>("ItemExchangePanel/Name7");
        rewardObj[0] = GetChild("ItemExchangePanel/Item/GameSlot0");
        rewardObj[1] = GetChild("ItemExchangePanel/Item/GameSlot1");
        rewardObj[2] = GetChild("ItemExchangePanel/Item/GameSlot2");
        rewardObj[3] = GetChild("ItemExchangePanel/Item/GameSlot3");
        rewardObj[4] = GetChild("ItemExchangePanel/Item/GameSlot4");
        rewardObj[5] = GetChild("ItemExchangePanel/Item/GameSlot5");
        rewardObj[6] = GetChild("ItemExchangePanel/Item/GameSlot6");
        rewardObj[7] = GetChild("ItemExchangePanel/Item/GameSlot7");
        mCloseBtn = GetChild<UIButton>("sure");
        mlabActVaule = GetChild<UINumLabel>("back1/Label");

        gameTitle1 = GetChild<UILabel>("back/Label1");
        gameTitle2 = GetChild<UILabel>("back/Label2");
        gameTitle3 = GetChild<UILabel>("back/Label3");


        mPanActVauleReward = GetChild("ItemExchangePanel");
        // The chest pop-up stays hidden until a chest in the chest row is clicked.
        mPanActVauleReward.SetActive(false);

        mBtnView = GetChild<UIGrid>("VIPView/Grid");
        mBtnView.enabled = true;
        mBtnView.BindCustomCallBack(UpdateActiviStateBtnItem);
        mBtnView.SelectItem = ClickActiviStateBtnItem;
        mBtnView.StartCustom();

        mItemChangeView = GetChild<UIGrid>("ActiviStateType6/ExchangeView/Grid");
        mItemChangeView.enabled = true;
        mItemChangeView.BindCustomCallBack(UpdatemItemChange);
        mItemChangeView.fnonClickSubItem = ClickItemChange;

        mItemChangeView.StartCustom();

        mBtnVaule = GetChild<UIGrid>("VIPView2/Grid2");
        mBtnVaule.enabled = true;
        mBtnVaule.BindCustomCallBack(UpdateActiviStateVauleItem);
        mBtnVaule.SelectItem = ClickActiviStateVauleItem;
        mBtnVaule.StartCustom();

        mBtnChangeItem = GetChild<UIButton>("ItemExchangePanel/sure");
        mlabChangeItem = GetChild<UILabel>("ItemExchangePanel/sure/Label");
        mBtnCancel = GetChild<UIButton>("ItemExchangePanel/sure2");
        laodSprite = GetChild<UISprite>("back1/Load");
    }

    /// <summary>
    /// OnHide nulled the grids, so they are looked up again here. This happens before the request
    /// whose replies fill them is sent, and the 205 handler is registered before ACT_GET_INFO goes
    /// out.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        if (mBtnView == null)
            mBtnView = GetChild<UIGrid>("VIPView/Grid");
        if (mItemChangeView == null)
            mItemChangeView = GetChild<UIGrid>("ActiviStateType6/ExchangeView/Grid");
        if (mBtnVaule == null)
            mBtnVaule = GetChild<UIGrid>("VIPView2/Grid2");
        CustomSystem.RegistCustomCallback(205,
                                        RespondActivityListen);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY,
                            (int)PlanDataManager.ActivityCommand.ACT_GET_INFO, 7);
        // Record callbacks are added on every show and removed in OnHide, so each show has exactly
        // one registration of each.
        itemRecord.RegistCallback(OnPlanChanged);
        ActiveValueRecord.RegistCallback(OnPlanVauleChanged);
    }

    /// <summary>
    /// Takes a pooled prompt, fills it with a fixed UI string and the OK style, and adds it only
    /// when the given view is a SystemText; any other view gets nothing.
    /// </summary>
    public void OnCallSystemText(IView view, params object[] args)
    {
        PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        pt.top = false;
        pt.content = TextManager.GetUIString("UIpay000031");
        pt.style = PromptType.Style.OK;
        SystemText st = view as SystemText;
        if (st != null)
        {
            st.AddText(pt);
        }
    }


    /// <summary>
    /// Undoes what OnShow registered and clears the ids and cached lists, so the next show starts
    /// again from ACT_GET_INFO.
    /// </summary>
    public override void OnHide()
    {
	    base.OnHide();
        mActiviID = 0;
        mActVaueId = 0;
        mVauleID = 0;
        mGameActiveType = 0;
        itemRecord.UnRegistCallback(OnPlanChanged);
        ActiveValueRecord.UnRegistCallback(OnPlanVauleChanged);
        CustomSystem.UnRegistCustomCallback(205,
                                        RespondActivityListen);
        mActiviStateList.Clear();
        mActiviRewardDatas.Clear();
        mActiviRewardDatas1.Clear();
        mActiviRewardDatas2.Clear();
        mActiviRewardDatas3.Clear();
        mTempReward5.Clear();
        mActiviStateDatas.Clear();
        mActiviRewardList.Clear();
        mTempReward3.Clear();
        // The grids are nulled here and fetched again in OnShow.
        mBtnView = null;
        mItemChangeView = null;
        mBtnVaule = null;

    }
	/// <summary>
	/// Clears every id, list and widget reference, then lets the base class finish the teardown.
	/// </summary>
	public override void OnDestroy()
	{
        mCloseBtn = null;
        mActiviID = 0;
        mActVaueId = 0;
        mVauleID = 0;
        mGameActiveType = 0;
        laodSprite = null;
        if (mActiviStateList != null)
        {
            mActiviStateList.Clear();
        }
        if (mActiviRewardList != null)
        {
            mActiviRewardList.Clear();
        }
        if (mTempReward3 != null)
        {
            mTempReward3.Clear();
        }
        if (mActiviStateDatas != null)
        {
            mActiviStateDatas.Clear();
        }
        if (mActiviRewardDatas != null)
        {
            mActiviRewardDatas.Clear();
        }
        if (mActiviRewardDatas1 != null)
        {
            mActiviRewardDatas1.Clear();
        }
        if (mActiviRewardDatas2 != null)
        {
            mActiviRewardDatas2.Clear();
        }
        if (mActiviRewardDatas3 != null)
        {
            mActiviRewardDatas3.Clear();
        }
        if (mActiviVauleDatas != null)
        {
            mActiviVauleDatas.Clear();
        }
        if (mDicVauleDatas != null)
        {
            mDicVauleDatas.Clear();
        }
        if (mTempReward5 != null)
        {
            mTempReward5.Clear();
        }
        mBtnView = null;
        mItemChangeView = null;
        mBtnVaule = null;
        base.OnDestroy();
	}

    /// <summary>
    /// Opens the item tip for the reward at index in mTempReward5. The only guard is an empty list.
    /// </summary>
    void SetTip(int index)
    {
        if (mTempReward5.Count > 0)
        {
            ActiviRewardItem item = mTempReward5[index] as ActiviRewardItem;
            if (item != null)
            {
                PackItemInfo tip = Instance.Get<ShowTip>().GetItemInfo(item.itemId, item.quality);
                if (tip != null)
                {
                    AwardPanel.ClickItem(tip);
                }
            }
        }
    }

    /// <summary>
    /// Handles the close button, the chest pop-up's pick and cancel buttons, and the eight slot
    /// objects. Each button branch returns right away; the slot checks fall through one after
    /// another.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mCloseBtn.gameObject)
        {
            GUIManager.DestroyView<ActivePanelPlus>();
            return;
        }

        if (sender == mBtnChangeItem.gameObject)
        {
            // Picks the chest shown in the pop-up, naming the ELEMENT activity and the chest id.
            // The reply is handled in ShowActiviRewardResult.
            if (mActVaueId > 0)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY,
                                        (int)PlanDataManager.ActivityCommand.ACT_PICK_ITEM, mVauleID, mActVaueId);
            }
            return;
        }
        if (sender == mBtnCancel.gameObject)
        {
            mPanActVauleReward.SetActive(false);
            return;
        }
        // A slot click opens the tip for the item at the same index, which matches the order in
        // which SetRewadInfo filled the slots.
        if (sender == rewardObj[0])
        {
            SetTip(0);
        }
        if (sender == rewardObj[1])
        {
            SetTip(1);
        }
        if (sender == rewardObj[2])
        {
            SetTip(2);
        }
        if (sender == rewardObj[3])
        {
            SetTip(3);
        }
        if (sender == rewardObj[4])
        {
            SetTip(4);
        }
        if (sender == rewardObj[5])
        {
            SetTip(5);
        }
        if (sender == rewardObj[6])
        {
            SetTip(6);
        }
        if (sender == rewardObj[7])
        {
            SetTip(7);
        }
    }
    void ClickItem(GameObject sender)
    {
    }

    /// <summary>
    /// Draws one chest in the chest row: mScripts[0] is the chest sprite and mScripts[1] is the
    /// threshold number. The highlight depends on the reached value of mVauleID compared with the
    /// chest's LockNum.
    /// </summary>
    void UpdateActiviStateVauleItem(UIGridItem item)
    {
        if (null == item || null == item.mScripts || null == item.oData) return;

        ActiviRewardInfo info = item.oData as ActiviRewardInfo;
        UISprite or = item.mScripts[0] as UISprite;

        int activeValue = 0;

        if (ActiveValueRecord.QueryMemById(mVauleID) != null)
        {
            activeValue = ActiveValueRecord.QueryMemById(mVauleID).count;
        }

        int lockNum = info.LockNum;

        Transform trans = item.transform.FindChild("level1/light");
        if (trans != null)
        {
            // The light is on only when the value is reached and the state is CAN. A reached GOT
            // chest switches to the second sprite, and an unreached chest always shows the first
            // one.
            if (activeValue >= lockNum)
            {
                int state = info.IsPick;
                if (state == (int)GetAwardState.ACT_AWARD_STATE_CAN)
                {
                    trans.gameObject.SetActive(true);
                    or.spriteName = "10dubaoxiang0";
                }
                else if (state == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
                {
                    trans.gameObject.SetActive(false);
                    or.spriteName = "10dubaoxiang0";
                }
                else if (state == (int)GetAwardState.ACT_AWARD_STATE_GOT)
                {
                    trans.gameObject.SetActive(false);
                    or.spriteName = "10dubaoxiang2";
                }
                else
                {
                    trans.gameObject.SetActive(false);
                }
            }
            else
            {
                trans.gameObject.SetActive(false);
                or.spriteName = "10dubaoxiang0";
            }
        }
        UINumLabel target = item.mScripts[1] as UINumLabel;

        target.WriteConstomNumText(info.LockNum.ToString(), "lv", string.Empty);
        // Keeps the largest threshold drawn so far as the full length of the bar. Example:
        // thresholds 20, 40, 60, 80 and 100 leave it at 100.
        if (loadFourBoxLength < info.LockNum)
        {
            loadFourBoxLength = info.LockNum;
        }
        
    }

    /// <summary>
    /// Fires on chest selection. The pop-up opens only when the click both activates and selects an
    /// entry holding an ActiviRewardInfo.
    /// </summary>
    public void ClickActiviStateVauleItem(int iSelectIndex, bool active, bool select)
    {
        if (active && select)
        {
            ActiviRewardInfo info = mBtnVaule.GetSelected() as ActiviRewardInfo;
            if (info != null)
            {
                SetRewadInfo(info);
            }
        }
    }

    /// <summary>
    /// Opens the chest pop-up for one chest reward and records its id for the pick button. It
    /// parses the reward string into mTempReward5, sets the pick button from the reached value and
    /// the state, and fills up to eight slots.
    /// </summary>
    void SetRewadInfo(ActiviRewardInfo info)
    {
        mPanActVauleReward.SetActive(true);
        mActVaueId = info.Id;
        mTempReward5.Clear();
        if (!(string.IsNullOrEmpty(info.ItemId)))
        {
            // The string holds id and number pairs. Example: "A:5,EquipB:3" splits into A, 5,
            // EquipB, 3, giving two items; with an odd count, the last id is dropped by Length /
            // 2.
            string[] Affix = info.ItemId.Split(new char[] {',' , ':'}, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < (Affix.Length / 2); i++)
            {
                ActiviRewardItem sonitem = new ActiviRewardItem();
                sonitem.Id = Affix[i * 2];
                ItemInfo Iteminfo = UtilsProp.GetItemInfo(sonitem.Id, 0);

                if (Iteminfo != null)
                {
                    sonitem.itemId = sonitem.Id;
                    if (sonitem.Id.Contains("Equip"))
                    {
                        // For ids containing "Equip", the number is the quality. For other items
                        // it is the stack size, and the quality comes from the item's color level.
                        sonitem.quality = UtilTools.IntParse(Affix[(i * 2) + 1], -1);
                    }
                    else
                    {
                        sonitem.stackNumber = UtilTools.IntParse(Affix[(i * 2) + 1], -1);
                        sonitem.quality = Iteminfo.iColorLevel;
                    }
                    sonitem.iconPath = UtilsProp.GetItemIconPath(Iteminfo);
                }
                // Unknown ids are still added, so list positions stay aligned with the pairs and
                // with the slot indexes.
                mTempReward5.Add(sonitem);

            }
        }


        int activeValue = 0;

        if (ActiveValueRecord.QueryMemById(mVauleID) != null)
        {
            activeValue = ActiveValueRecord.QueryMemById(mVauleID).count;
        }

        int lockNum = info.LockNum;

        // Once the value is reached, CAN and CANNOT enable the button and GOT disables it with a
        // different label. An UNKOWN state leaves the button as it was. Below the threshold, the
        // button is always disabled.
        if (activeValue >= lockNum)
        {
            int state = info.IsPick;

            if (state == (int)GetAwardState.ACT_AWARD_STATE_CAN)
            {
                mBtnChangeItem.isEnabled = true;
                mlabChangeItem.text = TextManager.GetUIString("UI110003");
            }
            else if (state == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
            {
                mBtnChangeItem.isEnabled = true;
                mlabChangeItem.text = TextManager.GetUIString("UI110003");
            }
            else if (state == (int)GetAwardState.ACT_AWARD_STATE_GOT)
            {
                mBtnChangeItem.isEnabled = false;
                mlabChangeItem.text = TextManager.GetUIString("UI110004");
            }
        }
        else
        {
            mBtnChangeItem.isEnabled = false;
            mlabChangeItem.text = TextManager.GetUIString("UI110003");
        }

        // Walks the eight pop-up slots. Slots past the parsed item count are hidden and their
        // labels emptied, and a slot missing from the hierarchy only has its label emptied.
        for (int i = 0; i < 8; i++)
        {
            Transform itemObj = mPanActVauleReward.transform.FindChild("Item/GameSlot" + i);
            if (itemObj != null)
            {
                if (i < mTempReward5.Count)
                {
                    ActiviRewardItem reward = mTempReward5[i] as ActiviRewardItem;
                    if (reward != null)
                    {
                        ItemObjectShow.SingleItemShow(reward, itemObj,
                 0, null, false,
                 0, 0);
                        rewardLab[i].text = LabelTool.Quality(TextManager.GetNameString(reward.itemId), reward.quality);
                    }
                    itemObj.gameObject.SetActive(true);
                }
                else
                {
                    itemObj.gameObject.SetActive(false);
                    rewardLab[i].text = "";
                }

            }
            else
            {
                rewardLab[i].text = String.Empty;
            }
        }
    }

    /// <summary>
    /// Draws one activity tab: mScripts[0] is the name label and mScripts[2] is the new-mark icon.
    /// </summary>
    void UpdateActiviStateBtnItem(UIGridItem item)
    {
        if (null == item || null == item.mScripts || null == item.oData) return;

        ActiviStateList info = item.oData as ActiviStateList;
        UILabel label = item.mScripts[0] as UILabel;
        label.text = info.Name;
        UISprite NewIcon = item.mScripts[2] as UISprite;
        // Only these four IsRed values show the mark; any other value, including 0, hides it.
        if (info.IsRed == 2 || info.IsRed == 22 || info.IsRed == 20 || info.IsRed == 18)
        {
            NewIcon.gameObject.SetActive(true);
        }
        else
        {
            NewIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Tab click handler, also called by ShowActiviStateList with index 0 to select the first tab.
    /// It swaps the tab sprite by active state, or forces the selection when no item is selected
    /// yet.
    /// </summary>
    public void ClickActiviStateBtnItem(int iSelectIndex, bool active, bool select)
    {
        Transform activeBtn = mBtnView.GetSelectedItem();
        if (activeBtn != null)
        {
            UISprite image = activeBtn.transform.Find("TimeCards").GetComponent<UISprite>();
            image.spriteName = active ? "chibangyeqian-2" : "chibangyeqian-1";
        }
        else
        {
            mBtnView.SetSelect(iSelectIndex);
        }

        // Only an active selection changes mActiviID and asks the server for that activity's
        // details, which leads to ShowActiviStateInfo.
        if (active && select)
        {
            ActiviStateList info = mBtnView.GetSelected() as ActiviStateList;
            if (info != null)
            {
                mActiviID = info.Id;
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY,
                                    (int)PlanDataManager.ActivityCommand.ACT_UPDATE_ACTIVITY_INFO, mActiviID);
            }
        }
    }

    /// <summary>
    /// Draws one exchange row. It parses the row's reward string into mTempReward5, fills up to six
    /// slots, then sets the name, value, time and button. After a grid refresh, the scratch list
    /// therefore holds the last drawn row's items.
    /// </summary>
    void UpdatemItemChange(UIGridItem item)
    {
        if (null == item || null == item.mScripts || null == item.oData) return;

        ActiviRewardInfo info = item.oData as ActiviRewardInfo;
        mTempReward5.Clear();
        if (!(string.IsNullOrEmpty(info.ItemId)))
        {
            // Same id and number pair parsing as SetRewadInfo. Equip ids carry a quality and other
            // ids carry a stack size.
            string[] Affix = info.ItemId.Split(new char[] {',' , ':'}, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < (Affix.Length / 2); i++)
            {

                ActiviRewardItem sonitem = new ActiviRewardItem();
                sonitem.Id = Affix[i * 2];
                ItemInfo Iteminfo = UtilsProp.GetItemInfo(sonitem.Id, 0);
                if (Iteminfo != null)
                {
                    sonitem.itemId = sonitem.Id;
                    if (sonitem.Id.Contains("Equip"))
                    {
                        sonitem.quality = UtilTools.IntParse(Affix[(i * 2) + 1], -1);
                    }
                    else
                    {
                        sonitem.stackNumber = UtilTools.IntParse(Affix[(i * 2) + 1], -1);
                        sonitem.quality = Iteminfo.iColorLevel;
                    }
                    sonitem.iconPath = UtilsProp.GetItemIconPath(Iteminfo);
                }
                mTempReward5.Add(sonitem);

            }
        }
        // Slots are numbered 0 to 5 under exchangeItem. Their name labels sit at mScripts[5]
        // through mScripts[10], so the row prefab needs at least eleven scripts.
        if (mTempReward5.Count > 0)
        {
            for (int i = 0; i < 6; i++)
            {
                Transform trans = item.transform.FindChild("exchangeItem/GameSlot" + i);
                UILabel labName = item.mScripts[i + 5] as UILabel;
                if (trans != null)
                {
                    if (i < mTempReward5.Count)
                    {
                        ActiviRewardItem reward = mTempReward5[i] as ActiviRewardItem;
                        if (reward != null)
                        {
                            ItemObjectShow.SingleItemShow(reward, trans,
                     0, null, false,
                     0, 0);
                            labName.text = LabelTool.Quality(TextManager.GetNameString(reward.itemId), reward.quality);
                            trans.gameObject.SetActive(true);
                        }
                        else
                        {
                            trans.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        trans.gameObject.SetActive(false);
                        labName.text = "";
                    }

                }
                else
                {
                    labName.text = String.Empty;
                }
            }
        }
        else
        {
            for (int i = 0; i < 6; i++)
            {
                Transform trans = item.transform.FindChild("exchangeItem/GameSlot" + i);
                UILabel labName = item.mScripts[i + 5] as UILabel;
                if (trans != null)
                {
                    labName.text = String.Empty;
                    trans.gameObject.SetActive(false);
                }
            }
        }


        // Script map of the row prefab: 0 button, 1 button label, 2 time label, 3 name label, 4
        // value number.
        UIButton btn = item.mScripts[0] as UIButton;
        UILabel labBtn = item.mScripts[1] as UILabel;
        UILabel labTime = item.mScripts[2] as UILabel;
        UILabel label = item.mScripts[3] as UILabel;
        UINumLabel activeNum = item.mScripts[4] as UINumLabel;

        label.text = info.Name;
        activeNum.WriteConstomNumText(info.ActiveValue.ToString(), "lv", string.Empty);
        labTime.text = TextManager.GetString("UI18011", info.ChangeTime.ToString());

        // When there is no count table, the status text is appended as it is. Otherwise only rows
        // with an entry get it, with '@' replaced by their count, and the other rows show just the
        // name.
        if (m_StatusName != string.Empty)
        {
            if (mTempReward3.Count == 0)
            {
                label.text = info.Name + LabelTool.YellowString("(" + m_StatusName + ")");
            }
            else
            {
                if (mTempReward3.ContainsKey(info.Id))
                {
                    ActiviData data = mTempReward3[info.Id] as ActiviData;
                    if (data != null)
                    {
                        string str = string.Empty;
                        // Example: status "@ left" with count 3 makes the row read name plus a
                        // yellow "(3 left)".
                        str = m_StatusName.Replace("@", data.Count.ToString());
                        label.text = info.Name + LabelTool.YellowString("(" + str + ")");
                    }
                    else
                    {
                        label.text = info.Name;
                    }
                }
                else
                {
                    label.text = info.Name;
                }
            }


        }
        else
        {
            label.text = info.Name;
        }


        // The button is enabled only for CAN. CANNOT and GOT differ only in the label text, and
        // UNKOWN keeps the label it had.
        int state = info.IsPick;

        if (state == (int)GetAwardState.ACT_AWARD_STATE_CAN)
        {
            btn.isEnabled = true;
            labBtn.text = TextManager.GetUIString("UI110003");
        }
        else
        {
            btn.isEnabled = false;
            if (state == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
            {
                labBtn.text = TextManager.GetUIString("UI110003");
            }
            else if (state == (int)GetAwardState.ACT_AWARD_STATE_GOT)
            {
                labBtn.text = TextManager.GetUIString("UI110004");
            }
        }
    }

    /// <summary>
    /// Handles clicks inside an exchange row. BuyBtn sends a pick for the selected tab's activity
    /// and this row's reward, and a GameSlot child opens the tip for the item at that slot index.
    /// </summary>
    public void ClickItemChange(UIGridItem item, GameObject subItem)
    {

        ActiviRewardInfo info = item.oData as ActiviRewardInfo;
        if (info == null)
        {
            return;
        }
        if (subItem.name == "BuyBtn")
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY,
                                (int)PlanDataManager.ActivityCommand.ACT_PICK_ITEM, mActiviID, info.Id);
        }
        else if (subItem.name.StartsWith("GameSlot"))
        {
            // Drops the 8-character "GameSlot" prefix to get the index. Example: "GameSlot3" gives
            // 3, and a name that fails to parse gives 0.
            int index = UtilTools.IntParse(subItem.name.Remove(0, 8), 0);
            if (info.ItemId != string.Empty)
            {
                // This split keeps empty entries, unlike the one used for drawing, so pair
                // positions follow the raw string. The loop stops as soon as it reaches the
                // clicked index.
                string[] Affix = info.ItemId.Split(new Char[] { ',', ':' });
                for (int i = 0; i < Affix.Length / 2; i++)
                {
                    ActiviRewardItem sonitem = new ActiviRewardItem();
                    sonitem.Id = Affix[i * 2];
                    ItemInfo Iteminfo = UtilsProp.GetItemInfo(sonitem.Id, 0);

                    if (Iteminfo != null)
                    {
                        sonitem.itemId = sonitem.Id;
                        if (sonitem.Id.Contains("Equip"))
                        {
                            sonitem.quality = UtilTools.IntParse(Affix[(i * 2) + 1], -1);
                        }
                        else
                        {
                            sonitem.stackNumber = UtilTools.IntParse(Affix[(i * 2) + 1], -1);
                            sonitem.quality = Iteminfo.iColorLevel;
                        }
                        sonitem.iconPath = UtilsProp.GetItemIconPath(Iteminfo);
                    }
                    if (index == i)
                    {
                        PackItemInfo tip = Instance.Get<ShowTip>().GetItemInfo(sonitem.itemId, sonitem.quality);
                        if (tip != null)
                        {
                            AwardPanel.ClickItem(tip);
                        }
                        break;

                    }

                }
            }

        }
    }

    /// <summary>
    /// Entry point for message 205. Index 2 holds the command type and the payload follows it; each
    /// branch reads onward from index 3.
    /// </summary>
    void RespondActivityListen(VarList args)
    {
        int index = 2;
        int type = args.GetInt(index++);
        if (type == (int)PlanDataManager.ActivityCommand.ACT_GET_INFO)
        {
            ShowActiviStateList(index, args);
        }
        else if (type == (int)PlanDataManager.ActivityCommand.ACT_UPDATE_ACTIVITY_INFO)
        {

            ShowActiviStateInfo(index, args);
        }
        else if (type == (int)PlanDataManager.ActivityCommand.ACT_GET_REWARD_INFO)
        {
            ShowActiviRewardInfo(index, args);
        }
        else if (type == (int)PlanDataManager.ActivityCommand.ACT_PICK_ITEM)
        {
            ShowActiviRewardResult(index, args);
        }
    }


    /// <summary>
    /// Rebuilds the tab list from the ACT_GET_INFO reply. The ELEMENT activity is routed into
    /// mVauleID and its details are requested; then the grid is refilled and the first tab is
    /// selected, which requests the first tab's details.
    /// </summary>
    void ShowActiviStateList(int p, VarList args)
    {
        // Skips one value before the count. Each activity then takes four values: id, wide name,
        // base type, and activity type.
        p++;
        int activityCount = args.GetInt(p++);

        mActiviStateDatas.Clear();
        mActiviStateList.Clear();
        for (int i = 0; i < activityCount; i++)
        {
            ActiviStateList item = new ActiviStateList();
            item.Id = args.GetInt(p++);
            item.Name = args.GetWideStr(p++);
            item.icon = PlanDataManager.GetActiveIcon((PlanDataManager.ActBaseType)(args.GetInt(p++)));
            item.ActiviType = args.GetInt(p++);
            // The new-mark is set from the record's red flag for that id. This is the same rule
            // the record-change callbacks apply.
            if (itemRecord.QueryMemByIdIsRed(item.Id))
            {
                item.IsRed = (int)PlanDataManager.TipStateType.TSTATE_NEW_TIP;
            }
            else
            {
                item.IsRed = 0;
            }
            // A non-ELEMENT id is added once, and a later repeat overwrites it in the last branch.
            // The ELEMENT activity never becomes a tab.
            if (mActiviStateList.ContainsKey(item.Id) == false && item.ActiviType != (int)PlanDataManager.GameActivityType.ACTIVITY_TYPE_ELEMENT)
            {
                mActiviStateList.Add(item.Id, item);
            }
            else if (item.ActiviType == (int)PlanDataManager.GameActivityType.ACTIVITY_TYPE_ELEMENT)
            {
                mVauleID = item.Id;
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY,
                    (int)PlanDataManager.ActivityCommand.ACT_UPDATE_ACTIVITY_INFO, mVauleID);
            }
            else
            {
                mActiviStateList[item.Id] = item;
            }
        }
        
        foreach (ActiviStateList info in mActiviStateList.Values)
        {
            mActiviStateDatas.Add(info);
        }
        // The grid may still be null if the reply arrives after OnHide. In that case only the
        // cached lists are updated.
        if (mBtnView != null)
        {
            mBtnView.ClearCustomGrid();
            mBtnView.AddCustomDataList(mActiviStateDatas);
        }
        ClickActiviStateBtnItem(0, true, true);
    }


    /// <summary>
    /// Parses one activity's details. It stores the game type, status text and per-reward counts,
    /// writes the date range into the titles, then requests the reward list for the ELEMENT id or
    /// for the selected tab.
    /// </summary>
    void ShowActiviStateInfo(int p, VarList args)
    {
        ActiviStateInfo info = new ActiviStateInfo();
        info.Id = args.GetInt(p++);
        info.activeType = (PlanDataManager.ActBaseType)(args.GetInt(p++));
        mGameActiveType = args.GetInt(p++);
        info.Type = mGameActiveType;

        // One value after the game type is skipped. The date range follows as five start values
        // and five end values: year, month, day, hour and minute.
        p++;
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

        m_StatusName = string.Empty;
        m_StatusName = args.GetWideStr(p++);

        // The counts come as id and count pairs. They are merged into mTempReward3, and a reply
        // with zero pairs clears it.
        int tempRewardCount = args.GetInt(p++);
        if (tempRewardCount > 0)
        {
            for (int i = 0; i < tempRewardCount; i++)
            {
                ActiviData data = new ActiviData();
                data.Id = args.GetInt(p++);
                data.Count = args.GetInt(p++);
                if (!mTempReward3.ContainsKey(data.Id))
                {
                    mTempReward3.Add(data.Id, data);
                }
                else
                {
                    mTempReward3[data.Id] = data;
                }
            }
        }
        else
        {
            mTempReward3.Clear();
        }
        // The ELEMENT branch fills titles 1 and 2 and the other branch fills title 3, both with
        // the same formatted range. Which reward request follows depends only on the type in this
        // reply.
        if (mGameActiveType == (int)PlanDataManager.GameActivityType.ACTIVITY_TYPE_ELEMENT)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY,
                                    (int)PlanDataManager.ActivityCommand.ACT_GET_REWARD_INFO, mVauleID);
            gameTitle2.text = info.Counter;
            string str = string.Format(TextManager.GetUIString("UI270000"), info.StartYear, info.StarMonth, info.StartDay, info.StarHour, info.StarMins,
                        info.EndYear, info.EndMonth, info.EndDay, info.EndHour, info.EndMins);
            gameTitle1.text = str;

        }
        else
        {
            string str = string.Format(TextManager.GetUIString("UI270000"), info.StartYear, info.StarMonth, info.StartDay, info.StarHour, info.StarMins,
                        info.EndYear, info.EndMonth, info.EndDay, info.EndHour, info.EndMins);
            gameTitle3.text = str;
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY,
                        (int)PlanDataManager.ActivityCommand.ACT_GET_REWARD_INFO, mActiviID);

        }

    }

    /// <summary>
    /// Parses a reward list. The first value is the activity id, followed by a count of seven-value
    /// entries. That id decides whether the data goes to the chest row or to the exchange grid.
    /// </summary>
    void ShowActiviRewardInfo(int p, VarList args)
    {
        int Id = args.GetInt(p++);
        int count = args.GetInt(p++);

        mActiviRewardList.Clear();
        for (int i = 0; i < count; i++)
        {
            ActiviRewardInfo info = new ActiviRewardInfo();
            info.Id = args.GetInt(p++);
            // Pick state and change count come from the local record, not from the message.
            // Without a record row, both are 0, which is UNKOWN.
            if (itemRecord.QueryMemByName(Id,info.Id) != null)
            {
                info.IsPick = itemRecord.QueryMemByName(Id,info.Id).state;
                info.ChangeTime = itemRecord.QueryMemByName(Id, info.Id).count;
            }
            else
            {
                info.IsPick = 0;
                info.ChangeTime = 0;
            }
            info.Name = args.GetString(p++);
            info.LockNum = args.GetInt(p++);
            info.LockTotal = args.GetInt(p++);
            info.ItemId = args.GetString(p++);
            info.ValueId = args.GetString(p++);
            info.ActiveValue = args.GetInt(p++);

            if (mActiviRewardList.ContainsKey(info.Id) == false)
            {
                mActiviRewardList.Add(info.Id, info);
            }
            else
            {
                mActiviRewardList[info.Id] = info;
            }
        }

        // Only for BUY_ITEM replies, a trailer of reward id and string pairs sets each known
        // reward's ChangeItem. The string is read only for ids already in the table.
        if (mGameActiveType == (int)PlanDataManager.GameActivityType.ACTIVITY_TYPE_BUY_ITEM)
        {
            int changeItemCount = args.GetInt(p++);
            for (int i = 0; i < changeItemCount; i++)
            {
                int Id2 = args.GetInt(p++);
                if (mActiviRewardList.ContainsKey(Id2))
                {
                    ActiviRewardInfo info = mActiviRewardList[Id2] as ActiviRewardInfo;
                    if (info != null)
                    {
                        info.ChangeItem = args.GetString(p++);
                        mActiviRewardList[Id2] = info;
                    }
                }
            }
        }

        // A chest reply merges into mDicVauleDatas, rebuilds the chest row from it, and refreshes
        // the counter and the bar.
        if (Id == mVauleID)
        {
            mActiviVauleDatas.Clear();
            foreach (ActiviRewardInfo value in mActiviRewardList.Values)
            {
                if (!mDicVauleDatas.ContainsKey(value.Id))
                {
                    mDicVauleDatas.Add(value.Id, value);
                }
                else
                {
                    mDicVauleDatas[value.Id] = value;
                }
            }

            foreach (ActiviRewardInfo value in mDicVauleDatas.Values)
            {
                mActiviVauleDatas.Add(value);
            }
            if (mBtnVaule != null)
            {
                mBtnVaule.ClearCustomGrid();
                mBtnVaule.AddCustomDataList(mActiviVauleDatas);
            }

            RefActVaule();

        }
        else
        {
            mActiviRewardDatas.Clear();
            mActiviRewardDatas1.Clear();
            mActiviRewardDatas2.Clear();
            mActiviRewardDatas3.Clear();
            // Buckets the rewards by state: CAN into list 1, CANNOT into list 2, and GOT or UNKOWN
            // into list 3.
            foreach (ActiviRewardInfo var in mActiviRewardList.Values)
            {
                if (var.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CAN)
                {
                    mActiviRewardDatas1.Add(var);
                    continue;
                }
                if (var.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
                {
                    mActiviRewardDatas2.Add(var);
                    continue;
                }
                mActiviRewardDatas3.Add(var);
            }

            // Each bucket is sorted by id ascending and the buckets are joined in order. Example:
            // CAN {7, 3}, CANNOT {5}, GOT {1} give 3, 7, 5, 1.
            mActiviRewardDatas1.Sort(IsShowRankList);
            mActiviRewardDatas2.Sort(IsShowRankList);
            mActiviRewardDatas3.Sort(IsShowRankList);
            int n1 = mActiviRewardDatas1.Count;
            int n2 = mActiviRewardDatas2.Count;
            int n3 = mActiviRewardDatas3.Count;
            if (n1 > 0)
            {
                for (int i = 0; i < n1; i++)
                {
                    ActiviRewardInfo item = mActiviRewardDatas1[i] as ActiviRewardInfo;
                    if (item != null)
                    {
                        mActiviRewardDatas.Add(item);
                    }
                }
            }
            if (n2 > 0)
            {
                for (int i = 0; i < n2; i++)
                {
                    ActiviRewardInfo item = mActiviRewardDatas2[i] as ActiviRewardInfo;
                    if (item != null)
                    {
                        mActiviRewardDatas.Add(item);
                    }
                }
            }
            if (n3 > 0)
            {
                for (int i = 0; i < n3; i++)
                {
                    ActiviRewardInfo item = mActiviRewardDatas3[i] as ActiviRewardInfo;
                    if (item != null)
                    {
                        mActiviRewardDatas.Add(item);
                    }
                }
            }
            if (mItemChangeView != null)
            {
                mItemChangeView.ClearCustomGrid();
                mItemChangeView.AddCustomDataList(mActiviRewardDatas);
            }
        }
    }

    /// <summary>
    /// Handles a pick reply of activity id, reward id and result. Nothing happens unless the result
    /// is 1.
    /// </summary>
    void ShowActiviRewardResult(int p, VarList args)
    {
        int id = args.GetInt(p++);
        int reward_id = args.GetInt(p++);
        int result = args.GetInt(p++);

        if (result == 1)
        {
            // Re-reads exchange states from the record and redraws the counter and bar before
            // touching the pop-up.
            RefData();
            RefActVaule();
            // If the pick was the chest shown in the pop-up, its state is re-read from the record,
            // and its row and the pop-up are redrawn. The dictionary lookup expects that chest to
            // have been in a chest reply.
            if (id == mVauleID && reward_id == mActVaueId)
            {
                ActiviRewardInfo info = mDicVauleDatas[mActVaueId] as ActiviRewardInfo;
                if (info != null)
                {
                    info.IsPick = itemRecord.QueryMemByName(mVauleID,mActVaueId).state;
                    mBtnVaule.UpdateCustomData(info);
                    SetRewadInfo(info);
                }
            }
            
            // Always asks again for the chest rewards, whatever the picked activity was.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY,
                        (int)PlanDataManager.ActivityCommand.ACT_GET_REWARD_INFO, mVauleID);
        }
    }

    /// <summary>
    /// Shows the reached value of the ELEMENT activity and fills the bar as value over the largest
    /// threshold. Example: value 45 with thresholds up to 100 gives 0.45; with no record row, the
    /// value is 0 and the bar is empty.
    /// </summary>
    void RefActVaule()
    {

        int activeValue = 0;
        if (ActiveValueRecord.QueryMemById(mVauleID) != null)
        {
            activeValue = ActiveValueRecord.QueryMemById(mVauleID).count;
        }
        mlabActVaule.WriteConstomNumText(activeValue.ToString(), "lv", string.Empty);
        laodSprite.fillAmount = (float)activeValue / loadFourBoxLength;
    }

    /// <summary>
    /// Re-reads each exchange reward's state from the record under mActiviID and rebuilds the grid
    /// in the same order as ShowActiviRewardInfo. A reward with no record row falls back to UNKOWN.
    /// </summary>
    void RefData()
    {
        int rewardCount = mActiviRewardDatas.Count;
        mActiviRewardDatas1.Clear();
        mActiviRewardDatas2.Clear();
        mActiviRewardDatas3.Clear();
        if (rewardCount > 0)
        {
            for (int i = 0; i < rewardCount; i++)
            {
                ActiviRewardInfo item = mActiviRewardDatas[i] as ActiviRewardInfo;
                if (item != null)
                {
                    if (itemRecord.QueryMemByName(mActiviID,item.Id) != null)
                    {
                        item.IsPick = itemRecord.QueryMemByName(mActiviID, item.Id).state;
                        item.ChangeTime = itemRecord.QueryMemByName(mActiviID, item.Id).count;
                    }
                    else
                    {
                        item.IsPick = 0;
                    }
                    // The bucket names are swapped compared with ShowActiviRewardInfo: list 3
                    // takes CAN, list 2 takes CANNOT and list 1 takes the rest. Joining them as 3,
                    // 2, 1 gives the same CAN-first order.
                    if (item.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CAN)
                    {
                        mActiviRewardDatas3.Add(item);
                        continue;
                    }
                    if (item.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
                    {
                        mActiviRewardDatas2.Add(item);
                        continue;
                    }
                    mActiviRewardDatas1.Add(item);
                }
            }
            mActiviRewardDatas3.Sort(IsShowRankList);
            mActiviRewardDatas2.Sort(IsShowRankList);
            mActiviRewardDatas1.Sort(IsShowRankList);
            List<object> mActiviRewardDatasNew = new List<object>();
            mActiviRewardDatasNew.Clear();
            int n1s = mActiviRewardDatas3.Count;
            int n2s = mActiviRewardDatas2.Count;
            int n3s = mActiviRewardDatas1.Count;
            if (n1s > 0)
            {
                for (int i = 0; i < n1s; i++)
                {
                    ActiviRewardInfo item = mActiviRewardDatas3[i] as ActiviRewardInfo;
                    if (item != null)
                    {
                        mActiviRewardDatasNew.Add(item);
                    }
                }
            }
            if (n2s > 0)
            {
                for (int i = 0; i < n2s; i++)
                {
                    ActiviRewardInfo item = mActiviRewardDatas2[i] as ActiviRewardInfo;
                    if (item != null)
                    {
                        mActiviRewardDatasNew.Add(item);
                    }
                }
            }
            if (n3s > 0)
            {
                for (int i = 0; i < n3s; i++)
                {
                    ActiviRewardInfo item = mActiviRewardDatas1[i] as ActiviRewardInfo;
                    if (item != null)
                    {
                        mActiviRewardDatasNew.Add(item);
                    }
                }
            }

            // The grid is refilled only when at least one reward was found. An empty list leaves
            // the grid untouched.
            if (mActiviRewardDatasNew.Count > 0)
            {
                mItemChangeView.ClearCustomGrid();
                mItemChangeView.AddCustomDataList(mActiviRewardDatasNew);
            }

        }
    }

    /// <summary>
    /// Sort comparison by reward id ascending. It casts directly, so the lists it sorts must hold
    /// only ActiviRewardInfo.
    /// </summary>
    int IsShowRankList(object x, object y)
    {
        ActiviRewardInfo ix = (ActiviRewardInfo)x;
        ActiviRewardInfo iy = (ActiviRewardInfo)y;

        if (ix.Id < iy.Id)
        {
            return -1;
        }
        else if (ix.Id > iy.Id)
        {
            return 1;
        }
        else
            return 0;
    }
    private UILabel gameTitle1;
    private UILabel gameTitle2;
    private UILabel gameTitle3;

    /// <summary>
    /// Reward pick states carried in IsPick: 0 UNKOWN, 1 CANNOT, 2 GOT, 3 CAN. A missing record row
    /// gives 0.
    /// </summary>
    public enum GetAwardState
    {
        ACT_AWARD_STATE_UNKOWN = 0,
        ACT_AWARD_STATE_CANNOT,
        ACT_AWARD_STATE_GOT,
        ACT_AWARD_STATE_CAN
    }

    /// <summary>
    /// Runs when a pick-state row changes. For a listed tab activity, it re-reads the red flag,
    /// redraws the tab, makes that activity the current mActiviID and requests its details again.
    /// Rows for unlisted ids are ignored.
    /// </summary>
    void OnPlanChanged(
    RecordMode mode,
    Record<PlanPanelRecord.PlanPanelData> teamData,
    PlanPanelRecord.PlanPanelData item,
    int row
)
    {
        if (this == null) return;
        if (mActiviStateList.ContainsKey(item.id))
        {
            ActiviStateList actiState = mActiviStateList[item.id] as ActiviStateList;
            if (actiState != null)
            {
                if (itemRecord.QueryMemByIdIsRed(actiState.Id))
                {
                    actiState.IsRed = (int)PlanDataManager.TipStateType.TSTATE_NEW_TIP;
                }
                else
                {
                    actiState.IsRed = 0;
                }
                mBtnView.UpdateCustomData(actiState);
				mActiviID = actiState.Id;
				GameCommand.SendCustom( CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, ( int ) PlanDataManager.ActivityCommand.ACT_UPDATE_ACTIVITY_INFO, mActiviID );
            }
        }

    }

    /// <summary>
    /// Runs when a value row changes. Matching is against the tab list, so a change to the ELEMENT
    /// activity, which is not a tab, does nothing here. A listed activity gets its flag refreshed
    /// and its details requested again.
    /// </summary>
    void OnPlanVauleChanged(
    RecordMode mode,
    Record<PlanVauleRecord.PlanVauleData> teamData,
    PlanVauleRecord.PlanVauleData item,
    int row
)
    {
        if (this == null) return;
        if (mActiviStateList.ContainsKey(item.id))
        {
            ActiviStateList actiState = mActiviStateList[item.id] as ActiviStateList;
            if (actiState != null)
            {
                if (itemRecord.QueryMemByIdIsRed(actiState.Id))
                {
                    actiState.IsRed = (int)PlanDataManager.TipStateType.TSTATE_NEW_TIP;
                }
                else
                {
                    actiState.IsRed = 0;
                }
                mBtnVaule.UpdateCustomData(actiState);

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY,
                                (int)PlanDataManager.ActivityCommand.ACT_UPDATE_ACTIVITY_INFO, actiState.Id);
            }
        }

    }
}
