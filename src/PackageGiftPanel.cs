/*
 * Lists the items inside a gift package. The caller passes the contents as a string. OnShow parses
 * it through MailPanel.GetAttachmentsInfo and adds the results to the grid, which calls
 * OnGridItemChange to draw each cell's quality-colored name and icon. Clicking a cell's sub-object
 * whose name starts with "Item" passes that item to AwardPanel.ClickItem. The close button only
 * hides the panel, and the grid is cleared in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class PackageGiftPanel : IView
{
    private UILabel mlblTitle;
    private UIButton mbtnClose;
    /// <summary>
    /// 物品网格控件
    /// </summary>
    private UIGrid mGrid;

    public PackageGiftPanel()
        : base("PackageGiftPanel")
    {
        isPop = true;

        isShowBlackBg = true;

    }

    public override void OnStart()
    {
        mlblTitle = GetChild<UILabel>("Bg/back4/Label");
        mbtnClose = GetChild<UIButton>("closeBtn");
        mGrid = GetChild<UIGrid>("ScrollView/Grid");
        mGrid.enabled = true;
        //绑定自定义脚本回调
        mGrid.BindCustomCallBack(OnGridItemChange);
        mGrid.fnonClickSubItem = OnSelectItemGridItem;
        mGrid.StartCustom();

        GUIManager.NormalAddLayer(this);
    }

    public override void OnShow(object args)
    {
        mlblTitle.text = TextManager.GetUIString("UI19050");
        string strItems = args as string;
        // An empty argument, or one that is not a string, logs a message and leaves the grid as it
        // was.
        if (string.IsNullOrEmpty(strItems))
        {
            LogSystem.Log("PackageGiftPanel::商品为空");
            return;
        }
        //解析物品
        List<object> lst = MailPanel.GetAttachmentsInfo(strItems, string.Empty);
        // New entries are added to whatever the grid already holds; clearing happens only in
        // OnDestroy.
        mGrid.AddCustomDataList(lst);
        
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnClose.gameObject)
        {
            Hiding();
        }
    }

    /// <summary>
    /// 格子数据填充
    /// </summary>
    void OnGridItemChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        PackItemInfo packItem = item.oData as PackItemInfo;
        if (packItem == null)
        {
            return;
        }

        // The first attached script must be the name label. The icon is drawn under the child
        // named "Icon".
        UILabel lblName = item.mScripts[0] as UILabel;
        lblName.text = LabelTool.Quality(TextManager.GetNameString(packItem.itemId), packItem.quality);
        Transform tf = item.transform.FindChild("Icon");
        ItemObjectShow.SingleItemShow(packItem, tf, 0, null);
    }

    void OnSelectItemGridItem(UIGridItem item, GameObject subItem)
    {
        // Only sub-objects whose name starts with "Item" open the item; other clicks inside the
        // cell are ignored.
        if (subItem.name.StartsWith("Item"))
        {
            PackItemInfo packItem = item.oData as PackItemInfo;
            if (packItem == null)
            {
                return;
            }
            AwardPanel.ClickItem(packItem);
        }
    }

    public override void OnDestroy()
    {
        mlblTitle = null;
        mbtnClose = null;
        if (mGrid != null)
        {
            mGrid.ClearCustomGrid();
            mGrid = null;
        }
        base.OnDestroy();
    }
}
