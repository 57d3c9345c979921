/*
 * Shows a result panel with up to five reward rows, then closes itself on the OK button or when a
 * delay timer fires. OnStart collects five score labels and five reward grids into two parallel
 * lists, in the same row order. It binds each grid to UpdateAwardUIGridItem, which draws one
 * reward item per cell. OnShow expects a dictionary of rows keyed by row index and fills the
 * labels and grids from it. It also shows the player's fatigue value and starts the close timer.
 * OnDestroy removes that timer and empties both lists.
 */
using System.Collections.Generic;

public class PetSecretClosingAccountUI : IView
{
    private readonly static string NAME = "PetSecretClosingAccountUI";
    private readonly static string key = "PetSecretClosingAccountUI";
    /// <summary>
    /// Delay passed to TimerManager.AddDelayTimer under key; when it fires, DestroyClosingAccountUI
    /// removes the view.
    /// </summary>
    private readonly static float delayTime = 60;

    private UILabel remainTriedValueLbl;
    private UIButton okBtn;

    /// <summary>
    /// Row i of the panel is contentsList[i] together with awardUIGridList[i]. ShowData indexes
    /// both lists with the same dictionary key, so the two lists must keep matching order.
    /// </summary>
    private List<UILabel> contentsList = new List<UILabel>();
    private List<UIGrid> awardUIGridList = new List<UIGrid>();

    public PetSecretClosingAccountUI()
        : base(NAME)
    {
        uiFlag = UIFLAG.UIFLAG_VAGUE;
        isPop = true;
        isSound = false;
        isShowBlackBg = false;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        remainTriedValueLbl = this.GetChild<UILabel>("Bg/remainTiredVal");
        okBtn = this.GetChild<UIButton>("Controller/OKBtn");

        // Labels are added in First to Fifth order, so list index 0 is the first row; the grids
        // below follow the same order.
        UILabel oneIntegaralLbl = this.GetChild<UILabel>("Controller/First/lbl1");
        contentsList.Add(oneIntegaralLbl);
        UILabel twoIntegaralLbl = this.GetChild<UILabel>("Controller/Second/lbl2");
        contentsList.Add(twoIntegaralLbl);
        UILabel threeIntegaralLbl = this.GetChild<UILabel>("Controller/Third/lbl3");
        contentsList.Add(threeIntegaralLbl);
        UILabel fourIntegaralLbl = this.GetChild<UILabel>("Controller/Fourth/lbl4");
        contentsList.Add(fourIntegaralLbl);
        UILabel fiveIntegaralLbl = this.GetChild<UILabel>("Controller/Fifth/lbl5");
        contentsList.Add(fiveIntegaralLbl);

        UIGrid oneAwardUIGrid = this.GetChild<UIGrid>("Controller/First/AwardsPanel1/Grid");
        awardUIGridList.Add(oneAwardUIGrid);
        UIGrid twoAwardUIGrid = this.GetChild<UIGrid>("Controller/Second/AwardsPanel2/Grid");
        awardUIGridList.Add(twoAwardUIGrid);
        UIGrid threeAwardUIGrid = this.GetChild<UIGrid>("Controller/Third/AwardsPanel3/Grid");
        awardUIGridList.Add(threeAwardUIGrid);
        UIGrid fourAwardUIGrid = this.GetChild<UIGrid>("Controller/Fourth/AwardsPanel4/Grid");
        awardUIGridList.Add(fourAwardUIGrid);
        UIGrid fiveAwardUIGrid = this.GetChild<UIGrid>("Controller/Fifth/AwardsPanel5/Grid");
        awardUIGridList.Add(fiveAwardUIGrid);

        // Each grid gets its item callback before StartCustom. Later AddCustomDataList calls then
        // render cells through UpdateAwardUIGridItem.
        for (int i = 0; i < awardUIGridList.Count; i++)
        {
            awardUIGridList[i].enabled = true;
            awardUIGridList[i].BindCustomCallBack(UpdateAwardUIGridItem);
            awardUIGridList[i].StartCustom();
        }
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);

        // The "as" cast yields null for any other argument type. ShowData then throws inside its
        // own try block and only logs, while the fatigue label and close timer below still run.
        Dictionary<int, List<PetSecretClosingAccountData.ClosingAccountData>> dataDic = arge as Dictionary<int, List<PetSecretClosingAccountData.ClosingAccountData>>;
        ShowData(dataDic);
        ShowRemainTiredValue();
        // Unless OK is pressed first, the panel destroys itself when this timer fires.
        TimerManager.AddDelayTimer(key, delayTime, DestroyClosingAccountUI);
    }

    private void ShowRemainTiredValue()
    {
        if (remainTriedValueLbl == null) { return; }
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            int remainTriedValue = 0;
            // remainTriedValue stays 0 if the query does not fill it, so the label then shows 0.
            ObjectManager.mRole.mDataObject.QueryPropInt("FatigueValue", ref remainTriedValue);
            remainTriedValueLbl.text = TextManager.GetString("UISecretPet019", remainTriedValue);
        }
    }

    private void ShowData(Dictionary<int, List<PetSecretClosingAccountData.ClosingAccountData>> dataDic)
    {
        try
        {
            // Keys are read as 0 to Count-1 rather than enumerated, so the dictionary must hold
            // consecutive row indices starting at 0. Example: keys {0,1,2} fill rows one to three.
            // Any exception, such as a missing key or a sixth row, ends the loop in the catch
            // below, and later rows stay unfilled.
            for (int i = 0; i < dataDic.Count; i++)
            {
                // A fresh list for each row, so rewards never carry over into the next row's grid.
                List<object> awardDataObjList = new List<object>();
                List<PetSecretClosingAccountData.ClosingAccountData> closingsAccountDataList = dataDic[i];

                if (closingsAccountDataList != null && closingsAccountDataList.Count > 0)
                {
                    for (int j = 0; j < closingsAccountDataList.Count; j++)
                    {
                        if (closingsAccountDataList[j].packItemInfo == null)
                        {
                            // An entry without an item empties this row's grid. If later entries
                            // in the row do carry items, the grid is refilled below anyway.
                            awardUIGridList[i].ClearCustomGrid();
                        }
                        else
                        {
                            awardDataObjList.Add(closingsAccountDataList[j].packItemInfo);
                        }
                    }

                    // Score text comes from the first entry only; a row left without entries (every
                    // reward counted 0) is passed over, and the rows after it are still shown.
                    contentsList[i].text = closingsAccountDataList[0].accumulativeValue;
                    // When every entry in the row lacks an item, the grid is left as cleared above
                    // and no cells are built.
                    if (awardDataObjList.Count > 0) { GetAndShowAwardData(awardDataObjList, awardUIGridList[i]); }
                }
            }
        }
        catch (System.Exception e)
        {
            // Every exception from the loop, including a null dictionary, is logged here instead
            // of propagating to OnShow.
            LogSystem.Log("dataDic == null  ", e.ToString());
        }
    }

    private void GetAndShowAwardData(List<object> list, UIGrid grid)
    {
        // The grid is cleared first so cells from an earlier fill do not remain beside the new
        // ones. View update runs last, after the data is in place.
        grid.ClearCustomGrid();
        grid.AddCustomDataList(list);
        grid.UpdateCustomView();
    }

    /// <summary>
    /// Grid callback for a single cell. It fills the icon, quality frame and stack count from the
    /// cell's PackItemInfo, and returns early for a missing item, scripts or data. Each child
    /// widget is optional and skipped when absent.
    /// </summary>
    private void UpdateAwardUIGridItem(UIGridItem item)
    {
        if (item == null) return;
        if (item.mScripts == null) return;
        if (item.oData == null) return;

        UITexture icon = GetChild<UITexture>("icon", item.gameObject);
        UISprite quality = GetChild<UISprite>("Quality", item.gameObject);
        UILabel stackNumber = GetChild<UILabel>("stackNumber", item.gameObject);

        PackItemInfo itemInfo = item.oData as PackItemInfo;
        if (itemInfo == null)
        {
            return;
        }

        if (icon != null)
        {
            string path = UtilsProp.GetItemIconPath(itemInfo.itemId);
            if (path != null)
            {
                UtilTools.SetMainTexture(icon, path);
            }
        }

        if (quality != null)
        {
            ItemInfo itemxml = UtilsProp.GetItemInfo(itemInfo.itemId);
            if(itemxml != null)
            {
                quality.spriteName = UtilTools.StringBuilder("quality", itemxml.iColorLevel);
            }
        }

        if (stackNumber != null)
        {
            int stack = itemInfo.stackNumber;
            // A stack of 1 or less hides the number, so only stacks such as 5 show "5".
            if (stack > 1)
            {
                stackNumber.gameObject.SetActive(true);
                stackNumber.text = stack.ToString();
            }
            else
            {
                stackNumber.gameObject.SetActive(false);
            }
        }

        // Clicking the cell opens the item tip through OnShowAwardInfo.
        item.onClick = OnShowAwardInfo;
    }

    private void OnShowAwardInfo(UIGridItem item)
    {
        if (item == null) return;

        PackItemInfo itemVo = item.oData as PackItemInfo;
        if (itemVo != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(itemVo);
        }
    }

    private void DestroyClosingAccountUI()
    {
        // The HasView check lets both the timer and the OK button call this without a view being
        // present.
        if (GUIManager.HasView<PetSecretClosingAccountUI>())
        {
            GUIManager.DestroyView<PetSecretClosingAccountUI>();
        }
    }

    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        if (sender.Equals(okBtn.gameObject))
        {
            DestroyClosingAccountUI();
        }
    }

    public override void OnDestroy()
    {
        // Removes the close timer when the view goes away through the OK button, so the timer does
        // not outlive the view.
        if (TimerManager.IsHaveTimer(key))
        {
            TimerManager.DestroyTimer(key);
        }

        remainTriedValueLbl = null;
        okBtn = null;

        if (contentsList != null)
        {
            contentsList.Clear();
        }

        if (awardUIGridList != null)
        {
            awardUIGridList.Clear();
        }

        base.OnDestroy();
    }
}
