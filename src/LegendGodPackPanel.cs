/*
 * Builds a two-tab pack view on the right (pack view 17 and pack view 20, keeping only entries
 * ItemManager.IsCuiQuItem accepts), a select popup for choosing a quantity, and a left area of up
 * to 15 chosen entries whose total ItemManager.GetCuiLianVal value is shown and sent to the server
 * as a TOOL_SMASH tool-box message. Right-grid entries show each pack stack minus the quantity
 * already placed on the left, so every left change rebuilds both right dictionaries. OnStart must
 * resolve the widgets before ShowAllInfo builds the data and registers the callbacks, and
 * CloseAllInfo undoes that registration. Pack-change events are debounced through named delay
 * timers. A TOOL_SMASH reply runs a timed tween-and-effect sequence that ends by emptying the left
 * area.
 */
using System.Collections.Generic;
using UnityEngine;
using SysUtils;

public class LegendGodPackPanel : SubUIObject
{
    /// <summary>
    /// The right grid is padded with empty PackItemInfo cells up to this count, and this count is
    /// also the floor for the max label in GetMaxNums.
    /// </summary>
    private const int MinRightGridNums = 25;

    /// <summary>
    /// The left area accepts at most this many distinct uniqueIds across both left dictionaries,
    /// and RefreshLeftData pads it to this many cells.
    /// </summary>
    private const int LEFTBLOCKNUMS = 15;

    /// <summary>
    /// The values start at 1, so SuiPainTag is 2; the switches below compare them as ints.
    /// </summary>
    private enum TagIdx
    {
        ItemTag = 1,
        SuiPainTag,
    }

    UISprite mspItemTag;
    UISprite mspSuiPianTag;
    UIGrid mPackGrid;
    UILabel mlbHasBlockNums;
    UILabel mlbMaxBlockNums;

    UIGrid mLeftGrid;
    UILabel mlbLeftVal;
    UIButton mbtnleftSure;
    UITexture mleftTexture;

    GameObject mSelPanelNode;
    UIInput mInput;
    UILabel mlbItemName;
    UILabel mlbSelNums;
    UILabel mlbSelCuihunVal;
    UIButton mbtnAddOne;
    UIButton mbtnSubOne;
    UIButton mbtnAddAll;
    UIButton mbtnSelSure;
    UIButton mbtnSelCanel;

    UISprite mspEffect;
    GameObject mDestNode;

    /// <summary>
    /// Real entries only, without padding, counted by the last SetItemData; mSuiPianNums does the
    /// same for SetSuiPianData.
    /// </summary>
    private int mItemNums = 0;
    private int mSuiPianNums = 0;
    /// <summary>
    /// The right-grid entry open in the select popup; its stackNumber already excludes quantities
    /// placed on the left, so it bounds mSelectNums.
    /// </summary>
    private PackItemInfo mSelectItemInfo;
    /// <summary>
    /// Item nodes of the occupied left cells, captured by SetLeftMoveData and reused by DisShowObj
    /// and DelayRereshLeftData.
    /// </summary>
    private List<Transform> mTweensObjList = new List<Transform>();
    private const float mTweenItemMoveTime = 0.8f;
    /// <summary>
    /// Used as a prefix: MoveLeftItem appends the cell index per timer, and ClearNgui clears them
    /// all by this prefix.
    /// </summary>
    private string mTweenItemMoveName = "leftItemMove";
    private float mTimerEffectTime = 0.8f;
    private string mTimerEffectName = "leftEffectShowName";
    /// <summary>
    /// Serves both as the debounce delay for pack updates and as the delay before the left area is
    /// cleared after a TOOL_SMASH reply.
    /// </summary>
    private float mTimerLeftRefreshTime = 1.5f;
    private string mTimerLeftRefreshName = "leftDataRefreshName";
    /// <summary>
    /// Position of centerNode relative to the left grid's origin, computed in OnStart; it is the
    /// tween destination for the left cells.
    /// </summary>
    private Vector3 mDesPos = Vector3.zero;
    private string mTimerPackItemName = "packItemName";
    private string mTimerPackSuiPianName = "packSuiPianName";

    private TagIdx mNowTagIdx = TagIdx.ItemTag;

    /// <summary>
    /// The "down" sprite marks the selected tab and the "up" sprite the other one.
    /// </summary>
    private string spTagNameUp = "yijiyeqianbtn-up";
    private string spTagNameDown = "yijiyeqianbtn-down";
    private const float buttonClickInterval = 1.5f;

    public LegendGodPackPanel(GameObject go)
        : base(go)
    {
        Active = true;
    }

    /// <summary>
    /// Resolves every widget and binds the grid callbacks; the other methods use these fields, so
    /// OnStart must run before ShowAllInfo.
    /// </summary>
    public override void OnStart()
    {
        //背包tag
        mspItemTag = this.GetChild<UISprite>("right/Tags/ItemBox");
        mspSuiPianTag = this.GetChild<UISprite>("right/Tags/ChipBox");
        mlbHasBlockNums = this.GetChild<UILabel>("right/Amount/Label0");
        mlbMaxBlockNums = this.GetChild<UILabel>("right/Amount/Label1");
        mPackGrid = this.GetChild<UIGrid>("right/ContainerPanel/Grid");
        // Each right cell is drawn by UpdateRightGrid from its data object, and a selection calls
        // ClickPackGridItem.
        mPackGrid.BindCustomCallBack(UpdateRightGrid);
        mPackGrid.StartCustom();
        mPackGrid.SelectItem = ClickPackGridItem;

        //左侧翠魂区
        mLeftGrid = this.GetChild<UIGrid>("left/ContainerPanel/Grid");
        mLeftGrid.BindCustomCallBack(UpdateLeftGrid);
        mLeftGrid.StartCustom();

        mLeftGrid.SelectItem = ClickLeftGridItem;
        mlbLeftVal = this.GetChild<UILabel>("left/ContainerPanel/val");
        mbtnleftSure = this.GetChild<UIButton>("left/ContainerPanel/sure");
        mleftTexture = this.GetChild<UITexture>("left/ContainerPanel/back/back4");
        UtilTools.SetMainTexture(mleftTexture, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/cuiliandi"));
        mspEffect = this.GetChild<UISprite>("left/ContainerPanel/SureEffect");
        mspEffect.gameObject.SetActive(false);
        mDestNode = GetChild("left/ContainerPanel/centerNode");
        // Computed per axis as the destination minus the grid position, for example centerNode
        // (0,0,0) and grid (-200,100,0) give (200,-100,0), which puts it in the same space as the
        // cells' localPosition.
        mDesPos.x = mDestNode.transform.localPosition.x - mLeftGrid.gameObject.transform.localPosition.x;
        mDesPos.y = mDestNode.transform.localPosition.y - mLeftGrid.gameObject.transform.localPosition.y;
        mDesPos.z = mDestNode.transform.localPosition.z - mLeftGrid.gameObject.transform.localPosition.z;

        //选择面板
        mSelPanelNode = GetChild("selectpanel");
        mSelPanelNode.SetActive(false);
        mInput = this.GetChild<UIInput>("selectpanel/Input");
        // The input text and mSelectNums start in step at 1.
        mInput.value = "1";
        mSelectNums = 1;
        mlbItemName = this.GetChild<UILabel>("selectpanel/itemname");
        mlbSelNums = this.GetChild<UILabel>("selectpanel/Input/Number");
        mlbSelCuihunVal = this.GetChild<UILabel>("selectpanel/Input/subtitle/val");
        mbtnAddOne = this.GetChild<UIButton>("selectpanel/Input/Plus");
        mbtnSubOne = this.GetChild<UIButton>("selectpanel/Input/Minus");
        mbtnAddAll = this.GetChild<UIButton>("selectpanel/Input/Plus2");
        mbtnSelSure = this.GetChild<UIButton>("selectpanel/sure");
        mbtnSelCanel = this.GetChild<UIButton>("selectpanel/cancel");
    }

    public override void OnShow(params object[] args)
    {
    }

    /// <summary>
    /// Routes clicks by comparing the sender to each cached widget; every path returns false.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        if (go == mspItemTag.gameObject)
        {
            ClickTag(TagIdx.ItemTag);
        }
        else if (go == mspSuiPianTag.gameObject)
        {
            ClickTag(TagIdx.SuiPainTag);
        }
        else if (go == mbtnAddOne.gameObject)
        {
            ClickAddOne();
        }
        else if (go == mbtnSubOne.gameObject)
        {
            ClickSubOne();
        }
        else if (go == mbtnAddAll.gameObject)
        {
            ClickAddAll();
        }
        else if (go == mbtnSelSure.gameObject)
        {
            ClickSureSelect();
        }
        else if (go == mbtnSelCanel.gameObject)
        {
            ClickCancalSel();
        }
        else if (go == mbtnleftSure.gameObject)
        {
            // When the press falls inside the 1.5 s cooldown, Click returns false and nothing is
            // sent.
            if (!Instance.Get<ButtonCoolTimerManager>().Click(
                         mbtnleftSure.gameObject, buttonClickInterval))
            {
                return false;
            }
            SendCuiHunMsg();
        }
        return false;
    }

    /// <summary>
    /// Rebuilds only when the tab actually changes; mNowTagIdx is updated after SelectTag has drawn
    /// the new tab.
    /// </summary>
    void ClickTag(TagIdx type)
    {
        if (mNowTagIdx != type)
        {
            SelectTag(type);
            mNowTagIdx = type;
        }
    }

    public override void OnHide()
    {

    }

    public override void OnDestroy()
    {
        // CloseAllInfo runs before ClearNgui because UnRegisterEvent still needs mInput to remove
        // the change listener.
        CloseAllInfo();
        ClearNgui();
    }

    //-----------------------Begin 公协有关--------------------------//
    public void ShowAllInfo()
    {
        // Both right dictionaries are built before SelectTag shows the current one; the left
        // dictionaries are then cleared and drawn as 15 empty cells, and callbacks are registered
        // last.
        InitPackData();
        SelectTag(mNowTagIdx);
        InitLeftData();
        RefreshLeftData();
        RegisterEvent();
    }

    /// <summary>
    /// Counterpart to ShowAllInfo, also called from OnDestroy.
    /// </summary>
    public void CloseAllInfo()
    {
        UnRegisterEvent();
        ClearData();
    }
    //-----------------------End 公协有关--------------------------//

    void ClearNgui()
    {
        mspItemTag = null;
        mspSuiPianTag = null;
        mPackGrid = null;
        mlbHasBlockNums = null;
        mlbMaxBlockNums = null;

        mLeftGrid = null;
        mlbLeftVal = null;
        mbtnleftSure = null;
        mleftTexture = null;

        mSelPanelNode = null;
        mInput = null;
        mlbItemName = null;
        mlbSelNums = null;
        mlbSelCuihunVal = null;
        mbtnAddOne = null;
        mbtnSubOne = null;
        mbtnAddAll = null;
        mbtnSelSure = null;
        mbtnSelCanel = null;

        mspEffect = null;
        mDestNode = null;

        //Destroy timer
        TimerManager.ClearTimerWithPrefix(mTweenItemMoveName);
        TimerManager.DestroyTimer(mTimerEffectName);
        TimerManager.DestroyTimer(mTimerLeftRefreshName);
        TimerManager.DestroyTimer(mTimerPackItemName);
        TimerManager.DestroyTimer(mTimerPackSuiPianName);
    }

    void ClearData()
    {
        mItemInfoDic.Clear();
        mSuiPianInfoDic.Clear();
        mLeftItemDic.Clear();
        mLeftSuiPianDic.Clear();
    }

    /// <summary>
    /// Pack update notifications, server custom callback 605 (handled by OnPackCallback) and input
    /// edits (handled by CustomFunc); UnRegisterEvent removes the same three.
    /// </summary>
    void RegisterEvent()
    {
        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
        CustomSystem.RegistCustomCallback(605, OnPackCallback);
        EventDelegate.Add(mInput.onChange, CustomFunc);
    }

    void UnRegisterEvent()
    {
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
        CustomSystem.UnRegistCustomCallback(605, OnPackCallback);
        EventDelegate.Remove(mInput.onChange, CustomFunc);
    }

    /// <summary>
    /// Only pack views 17 and 20 are handled, and each has its own timer; qualifying add/change
    /// events and removals restart a 1.5 s timer, so a burst of updates yields a single refresh
    /// after the last one.
    /// </summary>
    void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        if (sPackViewID == 17)
        {
            switch (updataType)
            {
                case UpdataType.ADD:
                case UpdataType.CHANAGE:
                    {
                        PackItemInfo data = PackageDataManager.Instance.GetItemByIndex(sPackViewID, obj_index);
                        if (data != null && ItemManager.IsCuiQuItem(data.itemId))
                        {
                            // Destroying and re-adding restarts the delay: updates at 0 s and 1 s
                            // give one refresh at 2.5 s.
                            if(TimerManager.IsHaveTimer(mTimerPackItemName))
                            {
                                TimerManager.DestroyTimer(mTimerPackItemName);
                            }
                            TimerManager.AddDelayTimer(mTimerPackItemName,
                                mTimerLeftRefreshTime, DelayPackItemFresh_Change);
                        }
                        break;
                    }

                case UpdataType.REMOVE_BEFORE:
                    {
                        PackItemInfo data = PackageDataManager.Instance.GetItemByIndex(sPackViewID, obj_index);
                        if(data != null)
                        {
                            if(ItemManager.IsCuiQuItem(data.itemId))
                            {
                                // Captured while the entry can still be looked up, so the
                                // following REMOVE case can tell that a qualifying entry left the
                                // pack.
                                mRemovebeforeId = data.itemId;
                            }
                        }

                        break;
                    }

                case UpdataType.REMOVE:
                    {
                        // Removals of entries that did not qualify leave the id empty and trigger
                        // no refresh.
                        if(!string.IsNullOrEmpty(mRemovebeforeId))
                        {
                            if (TimerManager.IsHaveTimer(mTimerPackItemName))
                            {
                                TimerManager.DestroyTimer(mTimerPackItemName);
                            }
                            TimerManager.AddDelayTimer(mTimerPackItemName,
                                mTimerLeftRefreshTime, DelayPackItemFresh_Remove);
                        }
                        break;
                    }
            }
        }
        else if (sPackViewID == 20)
        {
            switch (updataType)
            {
                case UpdataType.ADD:
                case UpdataType.CHANAGE:
                    {
                        PackItemInfo data = PackageDataManager.Instance.GetItemByIndex(sPackViewID, obj_index);
                        if (data != null && ItemManager.IsCuiQuItem(data.itemId))
                        {
                            if (TimerManager.IsHaveTimer(mTimerPackSuiPianName))
                            {
                                TimerManager.DestroyTimer(mTimerPackSuiPianName);
                            }
                            TimerManager.AddDelayTimer(mTimerPackSuiPianName,
                                mTimerLeftRefreshTime, DelayPackSuipian_Change);
                        }
                        break;
                    }

                case UpdataType.REMOVE_BEFORE:

                    {
                        PackItemInfo data = PackageDataManager.Instance.GetItemByIndex(sPackViewID, obj_index);
                        if (data != null)
                        {
                            if (ItemManager.IsCuiQuItem(data.itemId))
                            {
                                mRemovebeforeId = data.itemId;
                            }
                        }

                        break;
                    }
             

                case UpdataType.REMOVE:
                    {
                        if (!string.IsNullOrEmpty(mRemovebeforeId))
                        {
                            if (TimerManager.IsHaveTimer(mTimerPackSuiPianName))
                            {
                                TimerManager.DestroyTimer(mTimerPackSuiPianName);
                            }
                            TimerManager.AddDelayTimer(mTimerPackSuiPianName,
                                mTimerLeftRefreshTime, DelayPackSuipian_Remove);
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Timer callbacks; the _Remove variants also clear mRemovebeforeId so later unrelated removals
    /// stay ignored.
    /// </summary>
    void DelayPackItemFresh_Change()
    {
        RefreshItemData();
    }

    void DelayPackItemFresh_Remove()
    {
        RefreshItemData();
        mRemovebeforeId = string.Empty;
    }

    void DelayPackSuipian_Change()
    {
        RefreshSuipianData();
    }

    void DelayPackSuipian_Remove()
    {
        RefreshSuipianData();
        mRemovebeforeId = string.Empty;
    }

    /// <summary>
    /// The command id sits at index 2 of the reply; a TOOL_SMASH reply starts ShowSuccessAction.
    /// </summary>
    private void OnPackCallback(VarList args)
    {
        int icmd = args.GetInt(2);
        switch (icmd)
        {
            case (int)EGameServerToolBox.TOOL_SMASH:
                ShowSuccessAction();
                break;
        }
    }

    /// <summary>
    /// Always rebuilds the item dictionary but redraws only when the item tab is showing; the other
    /// tab picks up the data on its next SelectTag.
    /// </summary>
    void RefreshItemData()
    {
        SetItemData();
        if (mNowTagIdx == TagIdx.ItemTag)
        {
            SetGridData(mNowTagIdx);
            ShowNums(mNowTagIdx);
        }
    }

    void RefreshSuipianData()
    {
        SetSuiPianData();
        if (mNowTagIdx == TagIdx.SuiPainTag)
        {
            SetGridData(mNowTagIdx);
            ShowNums(mNowTagIdx);
        }
    }


    //-----------------Begin PackArea--------------------//
    void InitPackData()
    {
        SetItemData();
        SetSuiPianData();
    }

    /// <summary>
    /// Rebuilds from pack view 17, and AddInfoToDic writes the real entry count into mItemNums.
    /// </summary>
    void SetItemData()
    {
        mItemInfoDic.Clear();
        PackageItemData itemPackData = PackageDataManager.Instance.GetPackageItemData(17);
        AddInfoToDic(itemPackData, mItemInfoDic, out mItemNums, mItemKeyName, mLeftItemDic);
    }

    void SetSuiPianData()
    {
        mSuiPianInfoDic.Clear();
        PackageItemData suiPianPackData = PackageDataManager.Instance.GetPackageItemData(20);
        AddInfoToDic(suiPianPackData, mSuiPianInfoDic, out mSuiPianNums, mSuiPianKeyName, mLeftSuiPianDic);
    }

    enum AddDicType
    {
        NoAdd = -1,
        AllAdd,
        PartAdd,
    }

    /// <summary>
    /// Returns NoAdd (-1) when the whole stack is already on the left, AllAdd (0) when none of it
    /// is, and otherwise the remaining count, e.g. a pack stack of 10 with 4 on the left returns 6;
    /// a positive result is a count, even when it equals PartAdd's value of 1.
    /// </summary>
    int IsAddRightDic(Dictionary<string, PackItemInfo> leftDic, PackItemInfo rightItem)
    {
        if(false == leftDic.ContainsKey(rightItem.uniqueId))
        {
            return (int)AddDicType.AllAdd;
        }
        else
        {
            PackItemInfo leftItem = leftDic[rightItem.uniqueId];
            if (leftItem.stackNumber == rightItem.stackNumber)
            {
                return (int)AddDicType.NoAdd;
            }
            else
            {
                return rightItem.stackNumber - leftItem.stackNumber;
            }
        }
    }

    /// <summary>
    /// Pack indices are 1-based, so index+1 walks slots 1..mCapactity; entries stored are the
    /// results of Clone, keyed by uniqueId, and their order is the grid order.
    /// </summary>
    void AddInfoToDic(PackageItemData itemData, DictionaryEx<string,PackItemInfo> packDic, 
        out int nums, string nullKeyName, DictionaryEx<string,PackItemInfo> leftDic)
    {
        for (int index = 0; index < itemData.mCapactity; index++)
        {
            PackItemInfo info = itemData.GetPackItemByIndex(index + 1);
            if (info != null && ItemManager.IsCuiQuItem(info.itemId))
            {
                int addType = IsAddRightDic(leftDic, info);
                // A result of 0 keeps the cloned stack; a positive result replaces it with the
                // remaining count below.
                if(addType >= (int)AddDicType.AllAdd)
                {
                    PackItemInfo cloneInfo = info.Clone();
                    if (cloneInfo != null)
                    {
                        if(addType > (int)AddDicType.AllAdd)
                        {
                            cloneInfo.stackNumber = addType;
                        }
                        packDic.Add(cloneInfo.uniqueId, cloneInfo);
                    }
                }
            }
        }
        // Counted before padding, so the labels show real entries only.
        nums = packDic.Count;
        string keyStrName = nullKeyName;
        // For example, 7 real entries add 18 empty cells keyed itemKeyName0..itemKeyName17, and 25
        // or more add none; ClickPackGridItem ignores these cells by their uniqueId.
        int nullNums = MinRightGridNums - nums;
        if (nullNums > 0)
        {
            for (int index = 0; index < nullNums; index++)
            {
                PackItemInfo nullInfo = new PackItemInfo();
                packDic.Add(keyStrName + index, nullInfo);
            }
        }
    }

    //-----------------End PackArea--------------------//

    //-----------------Begin GridArea--------------------//
    void SelectTag(TagIdx fTagType)
    {
        SetTagShow(fTagType);
        SetGridData(fTagType);
        ShowNums(fTagType);
    }

    void SetTagShow(TagIdx fTagType)
    {
        switch ((int)fTagType)
        {
            case (int)TagIdx.ItemTag:
                mspItemTag.spriteName = spTagNameDown;
                mspSuiPianTag.spriteName = spTagNameUp;
                break;

            case (int)TagIdx.SuiPainTag:
                mspItemTag.spriteName = spTagNameUp;
                mspSuiPianTag.spriteName = spTagNameDown;
                break;

            default:
                LogSystem.LogWarning("type error!");
                break;
        }
    }

    void SetGridData(TagIdx fTagType)
    {
        switch ((int)fTagType)
        {
            case (int)TagIdx.ItemTag:
                ReSetAllGridInfo(mItemInfoDic);
                break;

            case (int)TagIdx.SuiPainTag:
                ReSetAllGridInfo(mSuiPianInfoDic);
                break;

            default:
                LogSystem.LogWarning("type error!");
                break;
        }
    }

    /// <summary>
    /// Copies the values by position into a list and replaces the whole grid content.
    /// </summary>
    void ReSetAllGridInfo(DictionaryEx<string,PackItemInfo> dic)
    {
        List<System.Object> tmpTableData = new List<System.Object>();
        for (int i = 0; i < dic.Count; i++)
        {
            tmpTableData.Add(dic.GetValue(i));
        }
        mPackGrid.ClearCustomGrid();
        mPackGrid.AddCustomDataList(tmpTableData);
    }

    /// <summary>
    /// Cells without scripts or data are skipped.
    /// </summary>
    void UpdateRightGrid(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;

        PackItemInfo info = item.oData as PackItemInfo;

        ItemObjectShow.SingleItemShow(info, item.transform);
    }

    /// <summary>
    /// Label0 shows the real count and Label1 shows max(count, 25), e.g. 7 gives "7"/"25" and 30
    /// gives "30"/"30".
    /// </summary>
    void ShowNums(TagIdx fTagType)
    {
        mlbHasBlockNums.text = GetHasNums(fTagType).ToString();
        mlbMaxBlockNums.text = GetMaxNums(fTagType).ToString();
    }

    int GetHasNums(TagIdx fTagType)
    {
        switch ((int)fTagType)
        {
            case (int)TagIdx.ItemTag:
                return mItemNums;

            case (int)TagIdx.SuiPainTag:
                return mSuiPianNums;

            default:
                LogSystem.LogWarning("type error!");
                break;
        }
        return 0;
    }

    int GetMaxNums(TagIdx fTagType)
    {
        switch ((int)fTagType)
        {
            case (int)TagIdx.ItemTag:
                return mItemNums > MinRightGridNums ? mItemNums : MinRightGridNums;

            case (int)TagIdx.SuiPainTag:
                return mSuiPianNums > MinRightGridNums ? mSuiPianNums : MinRightGridNums;

            default:
                LogSystem.LogWarning("type error!");
                break;
        }
        return 0;
    }
    //-----------------End GridArea--------------------//

    //-----------------Begin AddLeft-------------------//
    void InitLeftData()
    {
        // Left entries are keyed by uniqueId; clearing them before the first RefreshLeftData shows
        // an empty left area.
        mLeftItemDic.Clear();
        mLeftSuiPianDic.Clear();
    }

    /// <summary>
    /// Item entries come first, then pack 20 entries, padded to 15, after which the value label is
    /// recomputed.
    /// </summary>
    void RefreshLeftData()
    {
        List<System.Object> tmpTableData = new List<System.Object>();
        for (int i = 0; i < mLeftItemDic.Count; i++)
        {
            tmpTableData.Add(mLeftItemDic.GetValue(i));
        }
        for (int i = 0; i < mLeftSuiPianDic.Count; i++)
        {
            tmpTableData.Add(mLeftSuiPianDic.GetValue(i));
        }
        // For example, 3 item entries and 2 others give 10 empty cells.
        int nullCnt = LEFTBLOCKNUMS - tmpTableData.Count;
        if (nullCnt > 0)
        {
            for (int i = 0; i < nullCnt; i++)
            {
                PackItemInfo nullInfo = new PackItemInfo();
                tmpTableData.Add(nullInfo);
            }
        }

        mLeftGrid.ClearCustomGrid();
        mLeftGrid.AddCustomDataList(tmpTableData);
        ShowLeftVal();
    }

    /// <summary>
    /// Drawn into the "itemnode" child rather than the cell root; the same child is what the
    /// success tween moves.
    /// </summary>
    void UpdateLeftGrid(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;

        Transform itemNode = null;
        GetLeftGridItemNode(item, out itemNode);
        if (null != itemNode)
        {
            PackItemInfo info = item.oData as PackItemInfo;
            ItemObjectShow.SingleItemShow(info, itemNode);
        }
    }

    void GetLeftGridItemNode(UIGridItem item, out Transform fitemNode)
    {
        fitemNode = item.gameObject.transform.FindChild("itemnode");
    }

    /// <summary>
    /// Sum of GetCuiLianVal(itemId) * stackNumber over both left dictionaries, e.g. a value of 5 ×3
    /// plus a value of 2 ×4 gives 23.
    /// </summary>
    public int GetAllValue()
    {
        int sumVal = 0;
        for (int i = 0; i < mLeftItemDic.Count; i++)
        {
            sumVal += GetCuiHunValByNums(mLeftItemDic.GetValue(i).itemId,
                mLeftItemDic.GetValue(i).stackNumber);
        }
        for (int i = 0; i < mLeftSuiPianDic.Count; i++)
        {
            sumVal += GetCuiHunValByNums(mLeftSuiPianDic.GetValue(i).itemId,
                mLeftSuiPianDic.GetValue(i).stackNumber);
        }

        return sumVal;
    }

    void ShowLeftVal()
    {
        mlbLeftVal.text = GetAllValue().ToString();
    }

    /// <summary>
    /// Does nothing while the left area is empty; if any left entry has quality 3 or more, it asks
    /// first and sends only from the OK callback.
    /// </summary>
    void SendCuiHunMsg()
    {
        if (mLeftItemDic.Count == 0 && mLeftSuiPianDic.Count == 0)
        {
            return;
        }
        if(IsHasHightItem())
        {
            string str = TextManager.GetUIString("ui_cuihun_highQuality");
            PromptType pop = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
            pop.layer = GUILayerManager.LAYER_EFFECT_SHOW;
            pop.title = string.Empty;
            pop.content = str;
            pop.style = PromptType.Style.CANCEL;
            pop.callback_ok = ConfirmOrangeItem; 
            pop.callback_cancel = CancelOrange;
            GUIManager.ShowView<SystemPrompt>(pop);
        }
        else
        {
            SendToServer();
        }
    }

    /// <summary>
    /// Cancelling leaves the left contents untouched so the user can adjust them.
    /// </summary>
    void CancelOrange(PromptType data)
    {

    }

    void ConfirmOrangeItem(PromptType data)
    {
        SendToServer();
    }

    /// <summary>
    /// True as soon as any left entry in either dictionary has quality 3 or above.
    /// </summary>
    bool IsHasHightItem()
    {
        for (int i = 0; i < mLeftItemDic.Count; i++)
        {
            if (mLeftItemDic.GetValue(i).quality >= 3)
            {
                return true;
            }
        }
        for (int i = 0; i < mLeftSuiPianDic.Count; i++)
        {
            if (mLeftSuiPianDic.GetValue(i).quality >= 3)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each left entry adds the triple uniqueId, stackNumber, viewid, items first and then pack 20
    /// entries; the left dictionaries are not cleared here but only after the TOOL_SMASH reply in
    /// DelayRereshLeftData.
    /// </summary>
    void SendToServer()
    {
        VarList varList = VarList.GetVarList();
        for (int i = 0; i < mLeftItemDic.Count; i++)
        {
            varList.AddString(mLeftItemDic.GetValue(i).uniqueId);
            varList.AddInt(mLeftItemDic.GetValue(i).stackNumber);
            varList.AddInt(mLeftItemDic.GetValue(i).viewid);
        }
        for (int i = 0; i < mLeftSuiPianDic.Count; i++)
        {
            varList.AddString(mLeftSuiPianDic.GetValue(i).uniqueId);
            varList.AddInt(mLeftSuiPianDic.GetValue(i).stackNumber);
            varList.AddInt(mLeftSuiPianDic.GetValue(i).viewid);
        }
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, (int)EGameClientToolBox.TOOL_SMASH, varList);
        varList.Collect();
    }
    //-----------------End AddLeft-------------------//

    //------------------Begin SelectPanel-------------------//
    int mSelectNums = 1;
    /// <summary>
    /// Deselect events and padding cells (no uniqueId) are ignored.
    /// </summary>
    void ClickPackGridItem(int selectedItem, bool active, bool select)
    {
        if (!active || !select) return;
        PackItemInfo info = mPackGrid.GetSelected() as PackItemInfo;
        if (null != info && !string.IsNullOrEmpty(info.uniqueId))
        {
            ShowSelectPanel(true, info);
        }
    }

    /// <summary>
    /// Opening resets the quantity to 1 for the new entry, and isShow true with a null entry does
    /// nothing; closing keeps mSelectItemInfo.
    /// </summary>
    void ShowSelectPanel(bool isShow, PackItemInfo fpackInfo = null)
    {
        if (isShow)
        {
            if (null != fpackInfo)
            {
                mSelPanelNode.SetActive(true);
                mSelectNums = 1;
                mSelectItemInfo = fpackInfo;
                mInput.value = "1";
                ShowSelectName();
                ShowSelectResult();
            }
        }
        else
        {
            mSelPanelNode.SetActive(false);
        }
    }

    /// <summary>
    /// Reads mSelectItemInfo, so it is only called once an entry has been selected.
    /// </summary>
    void ShowSelectResult()
    {
        mlbSelNums.text = mSelectNums.ToString();
        mlbSelCuihunVal.text = GetCuiHunValByNums(mSelectItemInfo.itemId, mSelectNums).ToString();
    }

    void ShowSelectName()
    {
        mlbItemName.text = LabelTool.Quality(TextManager.GetNameString(mSelectItemInfo.itemId),mSelectItemInfo.quality);
    }

    int GetCuiHunValByNums(string fItemid, int nums)
    {
        return ItemManager.GetCuiLianVal(fItemid) * nums;
    }

    /// <summary>
    /// Capped at the entry's remaining stack, e.g. with 6 left, 5 steps to 6 and further clicks
    /// change nothing.
    /// </summary>
    void ClickAddOne()
    {
        if (mSelectItemInfo != null)
        {
            int nowNums = mSelectNums;
            int maxNums = mSelectItemInfo.stackNumber;
            if (nowNums < maxNums)
            {
                mSelectNums++;
                ShowSelectResult();
            }
        }
    }

    void ClickSubOne()
    {
        if (mSelectItemInfo != null)
        {
            int nowNums = mSelectNums;
            if (nowNums > 1)
            {
                mSelectNums--;
                ShowSelectResult();
            }
        }
    }

    /// <summary>
    /// Jumps straight to the remaining stack when below it.
    /// </summary>
    void ClickAddAll()
    {
        if (mSelectItemInfo != null)
        {
            int nowNums = mSelectNums;
            int maxNums = mSelectItemInfo.stackNumber;
            if (nowNums < maxNums)
            {
                mSelectNums = maxNums;
                ShowSelectResult();
            }
        }
    }

    void ClickCancalSel()
    {
        ShowSelectPanel(false);
    }

    /// <summary>
    /// Counts distinct entries across both left dictionaries against the limit of 15.
    /// </summary>
    bool IsLeftFull()
    {
        if (LEFTBLOCKNUMS <= mLeftItemDic.Count + mLeftSuiPianDic.Count)
        {
            return true;
        }
        return false;
    }

    bool IsLeftNewUid(PackItemInfo fAddInfo)
    {
        if (false == mLeftItemDic.ContainsKey(fAddInfo.uniqueId)
            && false == mLeftSuiPianDic.ContainsKey(fAddInfo.uniqueId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A full left area still accepts more of an entry already there, since that merges into its
    /// existing cell; only a new uniqueId is refused.
    /// </summary>
    bool IsCanAddToLeft(PackItemInfo fInfo)
    {
        if (IsLeftFull() && IsLeftNewUid(fInfo))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The target left dictionary follows the current tab, matching the grid the entry was picked
    /// from; RefreshLeft then rebuilds the right side so the moved quantity disappears from it.
    /// </summary>
    void ClickSureSelect()
    {
        if (mSelectItemInfo != null)
        {
            if (IsCanAddToLeft(mSelectItemInfo))
            {
                if (mNowTagIdx == TagIdx.ItemTag)
                {
                    SureSetLeftDicData(mLeftItemDic);
                    RefreshLeft();
                }
                else
                {
                    SureSetLeftDicData(mLeftSuiPianDic);
                    RefreshLeft();
                }
                ShowSelectPanel(false);
            }
            else
            {
                // Shown when the left area holds 15 entries and the selection's uniqueId is not
                // among them.
                SystemText.ShowNoneSystemText(TextManager.GetUIString("ui_cuihun_leftFull"));
            }
        }
    }

    /// <summary>
    /// Merges by uniqueId: placing 2 onto an existing 4 gives 6; otherwise a Clone with stackNumber
    /// set to the chosen amount is added.
    /// </summary>
    void SureSetLeftDicData(DictionaryEx<string,PackItemInfo> fLeftDic)
    {
        PackItemInfo leftItem = null;
        if (fLeftDic.TryGetValue(mSelectItemInfo.uniqueId, out leftItem))
        {
            leftItem.stackNumber += mSelectNums;
        }
        else
        {
            leftItem = mSelectItemInfo.Clone();
            leftItem.stackNumber = mSelectNums;
            fLeftDic.Add(leftItem.uniqueId, leftItem);
        }
    }

    /// <summary>
    /// The left grid is redrawn first; both right rebuilds then subtract the new left quantities
    /// through IsAddRightDic.
    /// </summary>
    void RefreshLeft()
    {
        RefreshLeftData();
        RefreshItemData();
        RefreshSuipianData();
    }

    /// <summary>
    /// Clicking an occupied left cell removes its whole entry, returning the full amount to the
    /// right grid; the item dictionary is checked before the other.
    /// </summary>
    void ClickLeftGridItem(int selectedItem, bool active, bool select)
    {
        if (!active || !select) return;
        PackItemInfo info = mLeftGrid.GetSelected() as PackItemInfo;
        if (null != info && !string.IsNullOrEmpty(info.uniqueId))
        {
            PackItemInfo leftItem;
            if (mLeftItemDic.TryGetValue(info.uniqueId, out leftItem))
            {
                RemoveLeftItem(mLeftItemDic, leftItem);
                RefreshLeft();
            }
            else if(mLeftSuiPianDic.TryGetValue(info.uniqueId, out leftItem))
            {
                RemoveLeftItem(mLeftSuiPianDic, leftItem);
                RefreshLeft();
            }
        }
    }

    void RemoveLeftItem(DictionaryEx<string,PackItemInfo> fLeftDic , PackItemInfo fSelItem)
    {
        fLeftDic.Remove(fSelItem.uniqueId);
    }

    //Input change listener
    void CustomFunc()
    {
        if (mSelectItemInfo != null)
        {
            char[] tmpCharList = mInput.value.ToCharArray();
            if (tmpCharList.Length > 0)
            {
                if (tmpCharList.Length == 1)
                {
                    if (tmpCharList[0] > '0' && tmpCharList[0] <= '9')
                    {
                        int tmpAddNums = tmpCharList[0] - '0';
                        if (tmpAddNums <= mSelectItemInfo.stackNumber)
                        {
                            mSelectNums = tmpAddNums;
                            ShowSelectResult();
                        }
                        else
                        {
                            mInput.value = mSelectItemInfo.stackNumber.ToString();
                            mSelectNums = mSelectItemInfo.stackNumber;
                            ShowSelectResult();
                        }
                    }
                    else
                    {
                        mInput.value = mSelectNums.ToString();
                    }
                }
                else
                {
                    char newAdd = tmpCharList[tmpCharList.Length - 1];
                    if (newAdd >= '0' && newAdd <= '9')
                    {
                        // IntParse falls back to 0 when the text does not parse.
                        int tmpNumAll = UtilTools.IntParse(mInput.value, 0);
                        if (tmpNumAll <= mSelectItemInfo.stackNumber)
                        {
                            mSelectNums = tmpNumAll;
                            ShowSelectResult();
                        }
                        else
                        {
                            // Strips the digit just typed, e.g. with a stack of 25, "27" gives (27
                            // - 7) / 10 = 2 and the input resets to "2".
                            tmpNumAll = (tmpNumAll - (newAdd - '0')) / 10;
                            mInput.value = tmpNumAll.ToString();
                            mSelectNums = tmpNumAll;
                            ShowSelectResult();
                        }
                    }
                    else
                    {
                        mInput.value = mSelectNums.ToString();
                    }
                }
            }
        }
    }
    //------------------End SelectPanel-------------------//

    //------------------Begin 点击确定成功-------------------//
    void ShowSuccessAction()
    {
        SetLeftMoveData();
        MoveLeftItem();
        TimerManager.AddDelayTimer(mTimerEffectName, mTimerEffectTime, ShowLeftEffect);
        TimerManager.AddDelayTimer(mTimerLeftRefreshName, mTimerLeftRefreshTime, DelayRereshLeftData);
    }

    /// <summary>
    /// Walks the grid's data source and keeps the item nodes of real entries only, skipping padding
    /// cells.
    /// </summary>
    void SetLeftMoveData()
    {
        mTweensObjList.Clear();
        int count = mLeftGrid.mDataSource.Count;
        for(int index = 0 ; index <= count-1 ;index++)
        {
            PackItemInfo info = mLeftGrid.GetCustomDataItem(index) as PackItemInfo;
            if (null != info && !string.IsNullOrEmpty(info.uniqueId))
            {
                UIGridItem item = mLeftGrid.GetCustomGridItem(index);
                Transform itemNode = null;
                GetLeftGridItemNode(item, out itemNode);
                if (null != itemNode)
                {
                    mTweensObjList.Add(itemNode);
                }
            }
        }
    }

    /// <summary>
    /// Each duration is scaled by distance relative to the first cell: if the first cell is 200
    /// away and another is 100 away, that one moves for 0.8 × 100/200 = 0.4 s; distances come from
    /// the cell parents, while addPos moves the itemnode child.
    /// </summary>
    void MoveLeftItem()
    {
        if(mTweensObjList.Count > 0)
        {
            Transform oneItemParentNode = mTweensObjList[0].gameObject.transform.parent;
            if (null != oneItemParentNode)
            {
                float allDis = (mDesPos - oneItemParentNode.transform.localPosition).magnitude;

                for (int index = 0; index < mTweensObjList.Count; index++)
                {
                    Transform itemParentNode = mTweensObjList[index].gameObject.transform.parent;
                    if (null != itemParentNode)
                    {
                        Vector3 addPos = Vector3.zero;
                        addPos = mDesPos - itemParentNode.transform.localPosition;
                        float itemDis = (mDesPos - itemParentNode.transform.localPosition).magnitude;
                        float tweenTime = mTweenItemMoveTime * (itemDis / allDis);
                        CTweenPosition tween = TweenerManager.Instance.BeginPosition(mTweensObjList[index].gameObject, tweenTime, addPos);
                        tween.PlayForward();

                        // One timer per cell, e.g. leftItemMove0; an existing timer with the same
                        // name is replaced.
                        string timerName = UtilTools.StringBuilder(mTweenItemMoveName, index);
                        if (TimerManager.IsHaveTimer(timerName))
                        {
                            TimerManager.DestroyTimer(timerName);
                        }
                        TimerManager.AddDelayTimer(timerName, tweenTime, DisShowObj);
                    }
                }
            }
        }
    }

    //Timer
    void DisShowObj()
    {
        for (int index = 0; index < mTweensObjList.Count; index++)
        {
            mTweensObjList[index].gameObject.SetActive(false);
            mTweensObjList[index].gameObject.transform.localPosition = Vector3.zero;
        }
    }

    //Timer
    void ShowLeftEffect()
    {
        if(null != mspEffect)
        {
            if (!mspEffect.gameObject.activeSelf)
            {
                mspEffect.gameObject.SetActive(true);
                mspEffect.gameObject.GetComponent<UISpriteAnimation>().Replay();
            }
        }
    }

    /// <summary>
    /// At 1.5 s the effect is hidden, the nodes are shown again at their origin, and the left
    /// dictionaries are emptied; RefreshLeft then redraws the left area empty and rebuilds the
    /// right grids without left subtraction.
    /// </summary>
    void DelayRereshLeftData()
    {
        mspEffect.gameObject.SetActive(false);
        for (int index = 0; index < mTweensObjList.Count; index++)
        {
            mTweensObjList[index].gameObject.SetActive(true);
            mTweensObjList[index].gameObject.transform.localPosition = Vector3.zero;
        }
        mLeftItemDic.Clear();
        mLeftSuiPianDic.Clear();
        RefreshLeft();
    }
    //------------------End 点击确定成功-------------------//

    private DictionaryEx<string, PackItemInfo> mItemInfoDic = new DictionaryEx<string, PackItemInfo>();
    private DictionaryEx<string, PackItemInfo> mSuiPianInfoDic = new DictionaryEx<string, PackItemInfo>();
    /// <summary>
    /// Key prefixes for padding cells, one per tab.
    /// </summary>
    private string mItemKeyName = "itemKeyName";
    private string mSuiPianKeyName = "suipianKeyName";

    /// <summary>
    /// Left entries keyed by uniqueId, whose stackNumber is the quantity placed.
    /// </summary>
    private DictionaryEx<string, PackItemInfo> mLeftItemDic = new DictionaryEx<string, PackItemInfo>();
    private DictionaryEx<string, PackItemInfo> mLeftSuiPianDic = new DictionaryEx<string, PackItemInfo>();

    /// <summary>
    /// Set by REMOVE_BEFORE for either pack and read by the following REMOVE.
    /// </summary>
    private string mRemovebeforeId = string.Empty;
}
