/*
 * Shows the result of a pet treasure hunt: a caption with the hunt duration, a friendly-pet bonus,
 * a bonus tier chosen by military power, the elapsed mandate time, and three item grids for base
 * rewards, mandate cost and final extra rewards. OnStart fetches all widgets and binds one drawing
 * callback per grid, and it must run before OnShowReceiveServerMsg. That method fills the labels,
 * then parses all three item strings into their lists before any grid is rebuilt, because the base
 * grid also takes the final extra rewards. OK sends either an accept or an auto-claim request
 * depending on gainType, then closes this panel and PetExploreDetail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ImmortalSpiritualAwardPanel : IView
{
    private const string NAME = "ImmortalSpiritualAwardPanel";

    private UIButton closeBtn;
    private UIButton OKBtn;
    private UIGrid awardUIGrid;
    private UIGrid mandateCostUIGrid;
    private UIGrid finallyAwardUIGrid;
    private UILabel mLabText;
    //缥缈仙域的距离增加系数
    private UILabel mLabImmortalSpiritualAddition;
    //最终获取的战力增加系数
    private UILabel mLabMilitaryPowerAddition;
    private UILabel mLabMandateTime;

    /// <summary>
    /// Set by OnShowReceiveServerMsg and read by OnClickOKBtn to choose which request is sent.
    /// </summary>
    private PetTreasureHuntGainType gainType;
    //基础奖励
    private List<PackItemInfo> baseAwardDataList = new List<PackItemInfo>();
    //加速完成后额外奖励
    private List<PackItemInfo> finallyAwardDataList = new List<PackItemInfo>();
    //此次花费的道具
    private List<PackItemInfo> mandateCostDataList = new List<PackItemInfo>();
    /// <summary>
    /// Uid sent with the OK request. It is empty until OnShowReceiveServerMsg runs.
    /// </summary>
    private string mstrPetUID = string.Empty;

    public ImmortalSpiritualAwardPanel()
        : base(NAME)
    {
        bBlur = true;
        isPop = true;
        isSound = false;
        isHideMainView = true;
        bEarlyZ = true;
        bAdaptUIZ = true;
    }

    public override void OnStart()
    {
        closeBtn = GetChild<UIButton>("Bg/CloseBtn");
        OKBtn = GetChild<UIButton>("Controller/OKBtn");

        awardUIGrid = GetChild<UIGrid>("Controller/AwardsPanel/Grid");
        if (awardUIGrid != null)
        {
            awardUIGrid.enabled = true;
            // The callback must be bound before StartCustom so the grid draws its items through
            // it. The other two grids follow the same order.
            awardUIGrid.BindCustomCallBack(OnUpdateAwardUIGridItemData);
            awardUIGrid.StartCustom();
        }

        mandateCostUIGrid = GetChild<UIGrid>("Controller/MandataCostPanel/Grid");
        if (mandateCostUIGrid != null)
        {
            mandateCostUIGrid.enabled = true;
            mandateCostUIGrid.BindCustomCallBack(OnUpdateMandateCostUIGridItemData);
            mandateCostUIGrid.StartCustom();
        }

        finallyAwardUIGrid = GetChild<UIGrid>("Controller/FinallyAwardPanel/Grid");
        if (finallyAwardUIGrid != null)
        {
            finallyAwardUIGrid.enabled = true;
            finallyAwardUIGrid.BindCustomCallBack(OnUpdateFinallyAwardUIGridItemData);
            finallyAwardUIGrid.StartCustom();
        }

        mLabText = GetChild<UILabel>("Controller/LabelGather/LabelText");
        mLabImmortalSpiritualAddition = GetChild<UILabel>("Controller/LabelGather/LabelSpiritualAddition");
        mLabMilitaryPowerAddition = GetChild<UILabel>("Controller/LabelGather/LabelPowerAddition");
        mLabMandateTime = GetChild<UILabel>("Controller/LabelGather/LabelMandateTime");
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    void OnUpdateAwardUIGridItemData(UIGridItem item)  
    {
        // oData holds the PackItemInfo given to AddCustomData. Incomplete items are left undrawn.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        UITexture ClaimIcon = GetChild<UITexture>("icon", item.gameObject);
        UISprite Quality = GetChild<UISprite>("Quality", item.gameObject);
        UILabel stackNumber = GetChild<UILabel>("stackNumber", item.gameObject);
        PackItemInfo itemInfo = item.oData as PackItemInfo;

        if (ClaimIcon != null)
        {
            string iconPath = UtilsProp.GetItemIconPath(itemInfo.itemId);
            if (iconPath != null)
            {
                UtilTools.SetMainTexture(ClaimIcon, iconPath);
            }
        }
        if (Quality != null)
        {
            ItemInfo itemData = UtilsProp.GetItemInfo(itemInfo.itemId, 0);
            if (itemData != null)
            {
                // The frame sprite name joins the "quality" prefix with the item's colour level.
                Quality.spriteName = UtilTools.StringBuilder("quality", itemData.iColorLevel);
            }
        }
        if (stackNumber != null)
        {
            int stackNum = itemInfo.stackNumber;
            if (stackNum > 1)
            {
                stackNumber.gameObject.SetActive(true);
                stackNumber.text = stackNum.ToString();
            }
            else
            {
                stackNumber.gameObject.SetActive(false);
            }
        }
        // Assigning rather than adding keeps one click handler on a reused item.
        UIEventListener.Get(item.gameObject).onClick = OnShowAwardInfo;
    }
    void OnShowAwardInfo(GameObject go)
    {
        // The owning grid item is searched for upward because the click may land on a child
        // widget.
        UIGridItem item = NGUITools.FindInParents<UIGridItem>(go);
        if (item == null)
        {
            return;
        }
        PackItemInfo packItemInfo = item.oData as PackItemInfo;
        if (packItemInfo != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(packItemInfo);
        }

    }
    /// <summary>
    /// This draws mandate cost items the same way as the award grid, but it binds its own tip
    /// handler.
    /// </summary>
    void OnUpdateMandateCostUIGridItemData(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        UITexture ClaimIcon = GetChild<UITexture>("icon", item.gameObject);
        UISprite Quality = GetChild<UISprite>("Quality", item.gameObject);
        UILabel stackNumber = GetChild<UILabel>("stackNumber", item.gameObject);
        PackItemInfo itemInfo = item.oData as PackItemInfo;

        if (ClaimIcon != null)
        {
            string iconPath = UtilsProp.GetItemIconPath(itemInfo.itemId);
            if (iconPath != null)
            {
                UtilTools.SetMainTexture(ClaimIcon, iconPath);
            }
        }
        if (Quality != null)
        {
            ItemInfo itemData = UtilsProp.GetItemInfo(itemInfo.itemId, 0);
            if (itemData != null)
            {
                Quality.spriteName = UtilTools.StringBuilder("quality", itemData.iColorLevel);
            }
        }
        //节点显示，个数多于1才会显示
        if (stackNumber != null)
        {
            int stackNum = itemInfo.stackNumber;
            if (stackNum > 1)
            {
                stackNumber.gameObject.SetActive(true);
                stackNumber.text = stackNum.ToString();
            }
            else
            {
                stackNumber.gameObject.SetActive(false);
            }
        }
        UIEventListener.Get(item.gameObject).onClick = OnShowMandateCostInfo;
    }
    void OnShowMandateCostInfo(GameObject go)
    {
        UIGridItem item = NGUITools.FindInParents<UIGridItem>(go);
        if (item == null)
        {
            return;
        }
        PackItemInfo packItemInfo = item.oData as PackItemInfo;
        if (packItemInfo != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(packItemInfo);
        }
        
    }
    /// <summary>
    /// This draws the extra reward grid, with the same layout rules as the other two grids.
    /// </summary>
    void OnUpdateFinallyAwardUIGridItemData(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        UITexture ClaimIcon = GetChild<UITexture>("icon", item.gameObject);
        UISprite Quality = GetChild<UISprite>("Quality", item.gameObject);
        UILabel stackNumber = GetChild<UILabel>("stackNumber", item.gameObject);
        PackItemInfo itemInfo = item.oData as PackItemInfo;

        if (ClaimIcon != null)
        {
            string iconPath = UtilsProp.GetItemIconPath(itemInfo.itemId);
            if (iconPath != null)
            {
                UtilTools.SetMainTexture(ClaimIcon, iconPath);
            }
        }
        if (Quality != null)
        {
            ItemInfo itemData = UtilsProp.GetItemInfo(itemInfo.itemId, 0);
            if (itemData != null)
            {
                Quality.spriteName = UtilTools.StringBuilder("quality", itemData.iColorLevel);
            }
        }
        //节点显示，个数多于1才会显示
        if (stackNumber != null)
        {
            int stackNum = itemInfo.stackNumber;
            if (stackNum > 1)
            {
                stackNumber.gameObject.SetActive(true);
                stackNumber.text = stackNum.ToString();
            }
            else
            {
                stackNumber.gameObject.SetActive(false);
            }
        }
        UIEventListener.Get(item.gameObject).onClick = OnShowFinallyExtraAwardInfo;
    }
    void OnShowFinallyExtraAwardInfo(GameObject go)
    {
        UIGridItem item = NGUITools.FindInParents<UIGridItem>(go);
        if (item == null)
        {
            return;
        }
        PackItemInfo packItemInfo = item.oData as PackItemInfo;
        if (packItemInfo != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(packItemInfo);
        }
    }
    //接收数据
    public void OnShowReceiveServerMsg(string strPetUid, long grubTreasureTime, int militaryPower, long mandateTime,string mandateCostData, string baseAwardsData, string finallyAwardsData, PetTreasureHuntGainType gainType, int nTreasureId)
    {
        mstrPetUID = strPetUid;
        this.gainType = gainType;

        // Hours and minutes come from the part of the time below one day, so whole days are
        // dropped. For example, 5400 gives 1 h 30 min and format 2_2. 7200 gives 2 h 0 min and
        // format 2_3. 1800 gives 0 h 30 min and format 2_11. Convert.ToInt16 is safe here because
        // both values stay below 60.
        int hours   = System.Convert.ToInt16((grubTreasureTime % 86400) / 3600);
        int minutes = System.Convert.ToInt16(((grubTreasureTime % 86400) % 3600) / 60);
        // Under an hour the minutes are shown. Zero time falls to the last branch, which shows 1.
        if ((hours  < 1) && (minutes !=0))
            mLabText.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_11"), minutes);
        else if (hours >= 1 && (minutes == 0))
            mLabText.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_3"), hours);
        else if (hours >= 1 && (minutes != 0))
            mLabText.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_2"), hours, minutes);
        else
            mLabText.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_11"), 1);

        // If the pet module is missing, the method stops here, leaving the bonus labels, time
        // label and all grids unfilled.
        PetDataManager mPetModule = Instance.Get<PetDataManager>();
        if (mPetModule == null)
            return;
        PetInfoVo petInfoVo = mPetModule.GetPetInfoVoByPetUID(strPetUid);
        // The spiritual bonus shows the config's friendly rate only when this pet's id matches the
        // configured friendly pet. Otherwise it shows 0.
        if (petInfoVo.petID == PetTreasureManager.GetTreasureConfigByID(nTreasureId).friendlyPetID)
        {
            mLabImmortalSpiritualAddition.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_5"), PetTreasureManager.GetTreasureConfigByID(nTreasureId).frienglyRate);
        }
        else
        {
            mLabImmortalSpiritualAddition.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_5"), 0);
        }
        if (PetTreasureManager.GetTreasureConfigByID(nTreasureId).abilityAddValue.Count != 0)
        {
            // count ends as the number of thresholds the power reaches, minus one, and so it
            // indexes abilityAddRate. Each unmet threshold rewrites the label, with 0 if none has
            // been reached yet and otherwise the rate at count. The last write wins. For example,
            // with thresholds 100, 200 and 300, rates 5, 10 and 15, and power 250, count ends at 1
            // and the label shows 10. Power 50 shows 0.
            int count = -1;
            int iSize = PetTreasureManager.GetTreasureConfigByID(nTreasureId).abilityAddValue.Count;
            for (int i = 0; i < iSize; i++)
            {
                if (militaryPower >= PetTreasureManager.GetTreasureConfigByID(nTreasureId).abilityAddValue[i])
                {
                    count++;
                }
                else if (count == -1)
                {
                    mLabMilitaryPowerAddition.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_6"), 0);
                }
                else
                {
                    mLabMilitaryPowerAddition.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_6"), PetTreasureManager.GetTreasureConfigByID(nTreasureId).abilityAddRate[count]);
                }
            }
            // When every threshold is met, the loop never writes the label, so it is written here
            // with the last rate. With the example above, power 300 gives count 2 and rate 15. An
            // empty threshold list leaves the label untouched.
            if (count == iSize - 1)
            {
                mLabMilitaryPowerAddition.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_6"), PetTreasureManager.GetTreasureConfigByID(nTreasureId).abilityAddRate[count]);
            }
        }
        // mandateTime is passed through GameDefine.ConvertSecsToMinute before formatting.
        mLabMandateTime.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_7"), GameDefine.ConvertSecsToMinute(mandateTime));

        // All three lists are parsed before any grid is rebuilt, because OnUpdateAwardUIGrid also
        // reads finallyAwardDataList. The lists are appended to and never cleared here, so a
        // repeated call adds to the earlier entries.
        GetBaseAwardData(baseAwardsData);
        GetFinallyAwardData(finallyAwardsData);
        GetMandateCostData(mandateCostData);
        OnUpdateAwardUIGrid();
        OnUpdateMandateCostUIGrid();
        OnUpdateFinallyExtraAwardUIGrid();
    }

    //更新基础奖励列表
    void OnUpdateAwardUIGrid()
    {
        // The base grid is cleared, given the base rewards, and then given the final rewards too.
        // When both lists have items, UpdateCustomView runs once for each.
        awardUIGrid.ClearCustomGrid();
        if ( baseAwardDataList.Count > 0)
        {
            int iSize = baseAwardDataList.Count;
            for (int i = 0; i < iSize; i++)
            {
                awardUIGrid.AddCustomData(baseAwardDataList[i]);
            }
            awardUIGrid.UpdateCustomView();

            OnUpdateAwardUIGridUsingFinally();
        }
        else
        {
            OnUpdateAwardUIGridUsingFinally();
        }
    }
    /// <summary>
    /// This appends without clearing, so it relies on OnUpdateAwardUIGrid having just cleared and
    /// filled the grid.
    /// </summary>
    void OnUpdateAwardUIGridUsingFinally()
    {
        if(finallyAwardDataList.Count > 0)
        {
            int iSize = finallyAwardDataList.Count;
            for (int i = 0; i < iSize; i++)
            {
                awardUIGrid.AddCustomData(finallyAwardDataList[i]);
            }
            awardUIGrid.UpdateCustomView();
        }
    }
    //更新此次花费列表
    void OnUpdateMandateCostUIGrid()
    {
        // An empty cost list leaves the grid cleared and skips UpdateCustomView.
        mandateCostUIGrid.ClearCustomGrid();
        if (mandateCostDataList.Count > 0)
        {
            int iSize = mandateCostDataList.Count;
            for (int i = 0; i < iSize; i++)
            {
                mandateCostUIGrid.AddCustomData(mandateCostDataList[i]);
            }
            mandateCostUIGrid.UpdateCustomView();
        }
    }
    void OnUpdateFinallyExtraAwardUIGrid()
    {
        finallyAwardUIGrid.ClearCustomGrid();
        if (finallyAwardDataList.Count > 0)
        {
            int iSize = finallyAwardDataList.Count;
            for (int i = 0; i < iSize; i++)
            {
                finallyAwardUIGrid.AddCustomData(finallyAwardDataList[i]);
            }

            finallyAwardUIGrid.UpdateCustomView();
        }
    }

    //此次花费道具的数据处理
    void GetMandateCostData(string mandateCostData)
    {
        if (mandateCostData == null)
            return;
        // The input is id:count pairs separated by commas. For example, "2001:0,2002:3" yields
        // only item 2002, because zero counts and items without an icon path are skipped. A null
        // string yields nothing.
        string[] strTemp = mandateCostData.Split(new char[] { ':', ',' });
        for (int i = 0; i < strTemp.Length / 2; i++)
        {
            PackItemInfo packItemInfo = new PackItemInfo();
            string itemId = strTemp[i * 2];
            int itemCount = UtilTools.IntParse(strTemp[i * 2 + 1]);
            if (itemCount == 0)
                continue;
            packItemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemCount);
            if (string.IsNullOrEmpty(packItemInfo.iconPath))
                continue;
            mandateCostDataList.Add(packItemInfo);
        }
    }
    //基础奖励数据处理
    void GetBaseAwardData(string baseAwardsData)
    {
        if (baseAwardsData == null)
        {
            return;
        }
        // This follows the same parsing rules as the cost data, and results go to
        // baseAwardDataList.
        string[] strTemp = baseAwardsData.Split(new char[] { ':', ',' });
        for (int i = 0; i < strTemp.Length / 2; i++)
        {
            PackItemInfo packItemInfo = new PackItemInfo();
            string itemId = strTemp[i * 2];
            int itemCount = UtilTools.IntParse(strTemp[i * 2 + 1]);
            if (itemCount == 0)
                continue;
            packItemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemCount);
            if (string.IsNullOrEmpty(packItemInfo.iconPath))
                continue;
            baseAwardDataList.Add(packItemInfo);
        }
    }
    //最终奖励数据处理
    void GetFinallyAwardData(string finallyAwardsData)
    {
        if (finallyAwardsData == null)
            return;
        // This follows the same parsing rules, and results go to finallyAwardDataList, which feeds
        // both the base grid and the extra grid.
        string[] strTemp = finallyAwardsData.Split(new char[] { ':', ',' });
        for (int i = 0; i < strTemp.Length / 2; i++)
        {
            PackItemInfo packItemInfo = new PackItemInfo();
            string itemId = strTemp[i * 2];
            int itemCount = UtilTools.IntParse(strTemp[i * 2 + 1]);
            if (itemCount == 0)
                continue;
            packItemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemCount);
            if (string.IsNullOrEmpty(packItemInfo.iconPath))
                continue;
            finallyAwardDataList.Add(packItemInfo);
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == null)
            return;
        if (sender == closeBtn.gameObject)
        {
            OnClickCloseBtn();
        }
        else if (sender == OKBtn.gameObject)
        {
            OnClickOKBtn();
        }
    }

    void OnClickCloseBtn()
    {
        GUIManager.DestroyView<ImmortalSpiritualAwardPanel>();
    }
    void OnClickOKBtn()
    {
        // Only the base-award gain type sends the accept opcode. Every other gain type sends
        // opcode 5, the same request the other claim panel uses.
        if (gainType == PetTreasureHuntGainType.PTHG_BASE_AWARD)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, new object[] { (int)PTHTP.PTHTP_ACCEPT_AWARD, mstrPetUID });//接受奖励
        }
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT,new object[]{5,mstrPetUID});//向服务器发送：自动领取奖励
        }

        // Both this panel and the explore detail view are closed after sending, without waiting
        // for a server reply.
        GUIManager.DestroyView<ImmortalSpiritualAwardPanel>();//销毁本界面
        GUIManager.DestroyView<PetExploreDetail>();//销毁探索详情界面

    }
    /// <summary>
    /// 界面隐藏
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
    }
    /// <summary>
    /// 界面销毁
    /// </summary>
    public override void OnDestroy()
    {
        // Widget references are nulled and the three lists are cleared before base.OnDestroy runs.
        closeBtn = null;
        OKBtn = null;
        mLabText = null;
        awardUIGrid = null;
        mandateCostUIGrid = null;
        finallyAwardUIGrid = null;
        mLabImmortalSpiritualAddition = null;
        mLabMilitaryPowerAddition = null;
        mLabMandateTime = null;

        mstrPetUID = null;
        if (baseAwardDataList != null)
        {
            baseAwardDataList.Clear();
        }
        if (finallyAwardDataList != null)
        {
            finallyAwardDataList.Clear();
        }
        if (mandateCostDataList != null)
        {
            mandateCostDataList.Clear();
        }
        base.OnDestroy();
    }
}
