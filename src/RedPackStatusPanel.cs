/*
 * Pop-up panel that lists RedPackPanel.RedPackStatusInfo entries in a custom UIGrid. OnStart finds
 * the grid and the close button and hooks OnGridChange as the per-item renderer. OnShow refills
 * the grid from the list passed as its argument, OnHide empties it, and clicking the close button
 * hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class RedPackStatusPanel : IView
{
    public RedPackStatusPanel() : base("RedPackStatusPanel")
    {
        uiFlag = 3;
        isPop = true;
        isShowBlackBg = true;
    }

    public override void OnStart()
    {
        mgrid = GetChild<UIGrid>("scrollView/grid");
        mCloseButton = GetChild<UIButton>("UIFrame/CloseButton");
        mgrid.enabled = true;
        mgrid.BindCustomCallBack(OnGridChange);
        mgrid.SelectItem = OnSelectItem;
        mgrid.StartCustom();
    }

    void OnSelectItem(int iSelect, bool active, bool select)
    {
        UIGridItem gridItem = mgrid.GetSelectedGridItem();
        if (gridItem != null)
        {
        }
    }

    void OnGridChange(UIGridItem item)
    {
        if (item == null) return;
        RedPackPanel.RedPackStatusInfo data =
            item.oData as RedPackPanel.RedPackStatusInfo;
        // Item scripts are read in order: slot 0 gets the name-and-nation line and slot 1 the
        // count, so the item layout must keep that order.
        int scriptIndex = 0;
        UILabel record0 = item.mScripts[scriptIndex++] as UILabel;
        UILabel record1 = item.mScripts[scriptIndex++] as UILabel;
        var nationName = NationData.GetNationName(data.packNation);
        record0.text = TextManager.GetString("UI50118", data.packName,
            nationName);
        record1.text = TextManager.GetString("UI50117", data.packNum);
    }

    public override void OnShow(object args)
    {
        base.OnShow();
        List<RedPackPanel.RedPackStatusInfo> data =
            args as List<RedPackPanel.RedPackStatusInfo>;
        // A null or wrongly typed argument leaves the grid as it is.
        if (data != null)
        {
            // Cleared first so reopening does not append to old rows; UpdateCustomView runs once
            // after all rows are added.
            mgrid.ClearCustomGrid();
            for (int i = 0; i < data.Count; ++i)
            {
                mgrid.AddCustomData(data[i]);
            }
            mgrid.UpdateCustomView();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        // mgrid is null before OnStart and after OnDestroy, hence the check.
        if (mgrid != null)
        {
            mgrid.ClearCustomGrid();
        }
    }

    public override void OnDestroy()
    {
        mgrid = null;
        mCloseButton = null;
        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Clicks from any other sender are ignored.
        if (mCloseButton.gameObject == sender)
        {
            Hiding();
        }
    }

    private UIGrid mgrid;
    private UIButton mCloseButton;
}
