/*
 * Popup panel for merging a stack of one material into a target item. OnShow takes a MergeInfo and
 * looks up the merge recipe for its item id. It then draws the material and target icons, the cost
 * and stock text, and starts the count at one. The add, cut and max buttons keep mMergeNum between
 * one and the smaller of what the stock allows and ceilMergeNums. The sure button sends a custom
 * command with the uid, count and material viewid, then hides the panel. The handlers read the
 * mergeInfo and metarilInfo that OnShow fills, so OnShow has to run first.
 */
using System;
using UnityEngine;

public class MergeItemPanel : IView
{
    /// <summary>
    /// Argument for OnShow: uid is sent with the merge command, and itemId selects the recipe
    /// through ItemManager.GetMergeInfo.
    /// </summary>
    public class MergeInfo
    {
        public string uid;
        public string itemId;
    }
    /// <summary>
    /// Cap on mMergeNum used by the max, add and cut handlers even when stock would allow more;
    /// e.g. 130 owned with a recipe amount of 2 allows 65, which is cut to 50.
    /// </summary>
    private const int ceilMergeNums = 50;
    UIButton msure;
    UIButton mMax;
    UIButton mclose;
    UISprite mSolt0;
    UISprite mSolt1;
    UILabel mlabNum;
    UILabel mlabValue;
    UILabel mlabMoney;
    UIButton maddBtn;
    UIButton mcutBtn;
    PackItemInfo metarilInfo;
    /// <summary>
    /// Requested number of merges; OnShow sets it to 1 and the handlers clamp it to at least 1.
    /// </summary>
    int mMergeNum;
    /// <summary>
    /// Counts presses of the max button; from the second press on, OnClickMaxHandler shows the
    /// UI320016 notice. OnShow does not reset it.
    /// </summary>
    int clickCount = 0;
    /// <summary>
    /// Recipe for the shown item: ID is the material consumed, amount the quantity per merge,
    /// capitalCopper the cost per merge, plus the target id and quality.
    /// </summary>
    MergeItemInfo mergeInfo;
    /// <summary>
    /// Replaced in OnShow by the argument, or by null when the argument is not a MergeInfo.
    /// </summary>
    private MergeInfo idInfo = new MergeInfo();
    /// <summary>
    /// Passes the panel name to the base view and marks it as a popup over a dark background that
    /// hides the main view.
    /// </summary>
    public MergeItemPanel()
        : base("MergeItemPanel")
    {
        isPop = true;
        isHideMainView = true;
        isShowBlackBg = true;
        uiFlag = GUIFlag.SHOW_HIDE_LOBBYPANEL | GUIFlag.SHOW_HIDE_ENTRIES_PANEL;
    }

    private static readonly string ancestorDragonItem = "Item5010018";

    public override void OnStart()
    {
        // Controls are found by path under the controll node; OnClick and OnShow use them without
        // null checks, except the two slots.
        msure = GetChild<UIButton>("controll/sure");
        mMax = GetChild<UIButton>("controll/max");
        mclose = GetChild<UIButton>("controll/close");
        mSolt0 = GetChild<UISprite>("controll/Solt0");
        mSolt1 = GetChild<UISprite>("controll/Solt1");
        mlabNum = GetChild<UILabel>("controll/labNum");
        mlabValue = GetChild<UILabel>("controll/labValue");
        mlabMoney = GetChild<UILabel>("controll/labMoney");
        maddBtn = GetChild<UIButton>("controll/addBtn");
        mcutBtn = GetChild<UIButton>("controll/cutBtn");
    }
    public override void OnShow(object arg)
    {
        base.OnShow();

        // Each early return keeps mergeInfo, metarilInfo and mMergeNum from the previous showing.
        if (arg == null)
        {
            return;
        }
        idInfo = arg as MergeInfo;
        if(idInfo == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(idInfo.itemId) || string.IsNullOrEmpty(idInfo.uid))
        {
            return;
        }
        mMergeNum = 1;

        // Null when the item has no recipe; then nothing is drawn, and the add, cut, max and tip
        // handlers return at once.
        mergeInfo = ItemManager.GetMergeInfo(idInfo.itemId);

        if (mergeInfo != null)
        {
            // Copies the first bag entry of the material, but stackNumber is replaced by the count
            // from GetItemCountByItemId. The viewid sent by the sure button comes from this first
            // entry.
            PackItemInfo info = PackageDataManager.Instance.GetFirstItemByItemId(mergeInfo.ID);
            metarilInfo = new PackItemInfo();
            metarilInfo.itemType = info.itemType;
            metarilInfo.itemTag = info.itemTag;
            metarilInfo.addPackage = info.addPackage;
            metarilInfo.modifyPackage = info.modifyPackage;
            metarilInfo.battleAbility = info.battleAbility;
            metarilInfo.itemCode = info.itemCode;
            metarilInfo.endTime = info.endTime;
            metarilInfo.index = info.index;
            metarilInfo.uniqueId = info.uniqueId;
            metarilInfo.itemId = info.itemId;
            metarilInfo.iconPath = info.iconPath;
            metarilInfo.quality = info.quality;
            metarilInfo.isSelected = info.isSelected;
            metarilInfo.additional = info.additional;
            metarilInfo.viewid = info.viewid;
            metarilInfo.stackNumber = PackageDataManager.Instance.GetItemCountByItemId(mergeInfo.ID);

            if (mSolt0 != null)
            {
                ItemObjectShow.SingleItemShow(metarilInfo, mSolt0.transform,0, null, false, 0, 0);
            }


            if (mSolt1 != null)
            {
                // The target is built from the recipe's target id and quality, not from the bag.
                PackItemInfo targetInfo = ModuleManager.Instance.Get<ShowTip>().GetItemInfo(mergeInfo.targetItemId, mergeInfo.targetItemQuality);
                ItemObjectShow.SingleItemShow(targetInfo,mSolt1.transform, 0, null, false, 0, 0);
            }
            mlabMoney.text = TextManager.GetString("UI320014", mMergeNum * mergeInfo.capitalCopper);
            // Picks a text key by whether stock covers the requested merges; e.g. stock 5, amount
            // 2, count 1 gives 5 >= 2 and UI320012, while stock 1 gives UI320011.
            if (metarilInfo.stackNumber >= mergeInfo.amount * mMergeNum)
            {
                mlabNum.text = TextManager.GetString("UI320012", metarilInfo.stackNumber,mergeInfo.amount);
            }
            else
            {
                mlabNum.text = TextManager.GetString("UI320011", metarilInfo.stackNumber, mergeInfo.amount);
            }

            mlabValue.text = mMergeNum.ToString();
        }

    }
    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        // Matches the sender against each cached control's GameObject; a click on the target icon
        // in slot 1 opens its item tip.
        if (mclose.gameObject == sender)
        {
            Hiding();
        }
        else if (maddBtn.gameObject == sender)
        {
            OnChangeNumHandler(true);
        }
        else if (mcutBtn.gameObject == sender)
        {
            OnChangeNumHandler(false);
        }
        else if (msure.gameObject == sender)
        {
            OnClickSureHandler();
        }
        else if (mSolt1.gameObject == sender)
        {
            OnShowTip();
        }
        else if(mMax.gameObject == sender)
        {
            OnClickMaxHandler();
        }
    }

    private void OnShowTip()
    {
        if (mergeInfo == null)
            return;
        ModuleManager.Instance.Get<ShowTip>().ShowItemTip(mergeInfo.targetItemId, mergeInfo.targetItemQuality);
    }
    private void OnClickMaxHandler()
    {
        // Sets the count to as many merges as stock allows, capped at ceilMergeNums, and refreshes
        // all three labels. The UI320016 notices are shown on repeat presses and when stock covers
        // fewer than two merges, and the count is still set afterwards.
        if (mergeInfo == null)
            return;
        if(clickCount != 0)
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UI320016"));
        }  
        int OwnedCount = PackageDataManager.Instance.GetItemCountByItemId(mergeInfo.ID);

        if(OwnedCount < mergeInfo.amount * 2)
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UI320016"));
        }
        // Integer division gives whole merges: 7 owned with amount 3 gives 2. 2 owned with amount
        // 3 gives 0, which Mathf.Max raises to 1.
        int max = Mathf.Max(1, Mathf.FloorToInt(OwnedCount / mergeInfo.amount));
        if(max > ceilMergeNums)
        {
            max = ceilMergeNums;
        }
        mMergeNum = max;
        mlabValue.text = max.ToString();
        mlabMoney.text = TextManager.GetString("UI320014", mMergeNum * mergeInfo.capitalCopper);
        if (metarilInfo.stackNumber >= mergeInfo.amount * mMergeNum)
        {
            mlabNum.text = TextManager.GetString("UI320012", metarilInfo.stackNumber, mergeInfo.amount);
        }
        else
        {
            mlabNum.text = TextManager.GetString("UI320011", metarilInfo.stackNumber, mergeInfo.amount);
        }
        clickCount++;
    }
    private void OnClickSureHandler()
    {
        // An itemId equal to ancestorDragonItem gets an OK prompt instead of the command; both
        // branches close the panel. The command carries idInfo.uid, the count (at least 1) and the
        // material viewid.
        if (metarilInfo != null)
        {
            if (metarilInfo.itemId.Equals(ancestorDragonItem))
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UIMount0064"), PromptType.Style.OK);
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, 8, idInfo.uid, Mathf.Max(1, mMergeNum), metarilInfo.viewid);
            }
            Hiding();
        }
    }

    /// <summary>
    /// 数量改变
    /// </summary>
    /// <param name="isadd"></param>
    private void OnChangeNumHandler(bool isadd)
    {
        if (mergeInfo == null)
            return;
        if (isadd)
        {
            mMergeNum += 1;
        }
        else
        {
            mMergeNum -= 1;
        }
        // The maximum is recomputed from current stock on each press, the same way as in
        // OnClickMaxHandler.
        int count = PackageDataManager.Instance.GetItemCountByItemId(mergeInfo.ID);
        int max = Mathf.Max(1, Mathf.FloorToInt(count / mergeInfo.amount));
        if(max > ceilMergeNums)
        {
            max = ceilMergeNums;
        }
        mMergeNum = Mathf.Max(1, mMergeNum);//检查
        // Going past the maximum shows the UI320016 notice, then the count is clamped back; e.g.
        // max 4, count 4, add gives 5, the notice, then 4.
        if (mMergeNum > max)
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UI320016"));
        }
        mMergeNum = Mathf.Min(max, mMergeNum);
        // Only the count and cost labels change here; mlabNum keeps its last text.
        mlabValue.text = mMergeNum.ToString();
        mlabMoney.text =  TextManager.GetString("UI320014", mMergeNum * mergeInfo.capitalCopper);
    }


    public override void OnDestroy()
    {
        // Drops the references to controls and recipe data before the base teardown.
        mMax = null;
        msure = null;
        mclose = null;
        mSolt0 = null;
        mSolt1 = null;
        mlabNum = null;
        mlabValue = null;
        mlabMoney = null;
        maddBtn = null;
        mcutBtn = null;
        metarilInfo = null;
        mergeInfo = null;
        base.OnDestroy();
    }
}
