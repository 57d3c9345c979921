/*
 * Reward preview pop-up. OnShow receives a preview id, and GetAwardData turns the first matching
 * preview entry into item infos and fills the grid. UpdateAwardUIGridItem draws each cell with its
 * icon, quality frame and name. Clicking a cell shows the item's tip, and the OK button destroys
 * the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;

/// <summary>
/// 宠域大奖 奖励预览界面
/// </summary>
public class PetSecretAwardPreviewUI : IView
{
    /// <summary>
    /// 预览奖励表头
    /// </summary>
    private UILabel titleLbl;

    /// <summary>
    /// 网格信息
    /// </summary>
    private UIGrid awardUIGrid;

    /// <summary>
    /// 按钮
    /// </summary>
    private UIButton okBtn;

    /// <summary>
    /// 预览奖励类型
    /// </summary>
    public enum AwardType
    {
        None,
        LordSiege,
        LordEnd,
        GuardSiege,
    }

    static readonly string NAME = "PetSecretAwardPreviewUI";

    public PetSecretAwardPreviewUI() : base(NAME)
    {
        // Pop-up without sound over a black background that hides the main view while open.
        isPop = true;
        isSound = false;
        isShowBlackBg = true;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        titleLbl = GetChild<UILabel>("Container/title/Label");
        awardUIGrid = GetChild<UIGrid>("Container/ScrollView/Grid");
        if (awardUIGrid != null)
        {
            awardUIGrid.enabled = true;
            // UpdateAwardUIGridItem is bound here as the per-cell drawer.
            awardUIGrid.BindCustomCallBack(UpdateAwardUIGridItem);
            awardUIGrid.StartCustom();
        }
        okBtn = GetChild<UIButton>("Container/sureBtn");
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // A null argument leaves the previous content. Otherwise the argument must be a boxed int,
        // or the cast throws.
        if (arge == null) { return; }
        int id = (int)arge;
        GetAwardData(id);
    }

    /// <summary>
    /// 获取奖励列表数据
    /// </summary>
    /// <param name="id">数据id</param>
    private void GetAwardData(int id)
    {
        // Cleared first so an id with no rewards shows an empty grid rather than the previous one.
        awardUIGrid.ClearCustomData();
        List<PackItemInfo> itemInfos = new List<PackItemInfo>();

        List<PetsecretawardpreviewDataVo> list = Instance.Get<PetSecretData>().GetPreviewAwards(id);
        if (list != null && list.Count > 0)
        {
            // Only list[0] is used, and an item whose count is 0 is skipped.
            int itemCount = list[0].mAwardStrItemlist.Count;
            for (int i = 0; i < itemCount; i++)
            {
                if (list[0].mAwardStrItemlist[i].ItemCount == 0) { continue; }
                PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(list[0].mAwardStrItemlist[i].ItemID, list[0].mAwardStrItemlist[i].ItemCount);
                itemInfos.Add(packItemInfo);
            }
        }

        if (itemInfos.Count > 0)
        {
            for (int i = 0; i < itemInfos.Count; i++)
            {
                awardUIGrid.AddCustomData(itemInfos[i]);
            }
            awardUIGrid.UpdateCustomView();
        }

        // The title only changes when preview data exists; otherwise the earlier title stays.
        if (list != null && list.Count > 0)
        {
            ShowTitleLbl(list[0].Tile);
        }
    }

    /// <summary>
    /// 显示excel表头内容
    /// </summary>
    /// <param name="titleStr"></param>
    private void ShowTitleLbl(string titleStr)
    {
        if (titleLbl != null)
        {
            titleLbl.text = TextManager.GetString(titleStr);
        }
    }

    /// <summary>
    /// 填充grid每一项item的数据信息展示
    /// </summary>
    /// <param name="item"></param>
    void UpdateAwardUIGridItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null) { return; }

        PackItemInfo packItemInfo = item.oData as PackItemInfo;
        if (packItemInfo == null)
            return;

        //设置icon资源和quality资源
        UITexture icon = IView.GetChild<UITexture>("Icon", item.gameObject);
        UISprite quality = IView.GetChild<UISprite>("Quality", item.gameObject);
        // Icon and quality are set only when both children exist and the item is known. Quality
        // sprite names follow the color level, so level 3 gives "quality3".
        if (icon != null && quality != null)
        {
            ItemInfo itemInfo = ItemManager.GetItemInfo(packItemInfo.itemId);
            if (itemInfo != null)
            {
                UtilTools.SetItemTexture(icon, itemInfo.strID);
                quality.spriteName = "quality" + itemInfo.iColorLevel;
            }
        }

        //设置label名称
        UILabel label = IView.GetChild<UILabel>("Name", item.gameObject);
        if (label != null)
        {
            label.text = TextManager.GetNameString(packItemInfo.itemId);
        }

        // The click handler is set again on each redraw and points at OnShowAwardInfo.
        item.onClick = OnShowAwardInfo;
    }

    /// <summary>
    /// 显示item的详细信息
    /// </summary>
    /// <param name="item"></param>
    private void OnShowAwardInfo(UIGridItem item)
    {
        if (item == null) { return; }

        PackItemInfo packItemInfo = item.oData as PackItemInfo;
        if (packItemInfo != null)
            Instance.Get<ShowTip>().ShowItemTip(packItemInfo);
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Only the OK button reacts, and it destroys the view rather than hiding it.
        if (sender.Equals(okBtn.gameObject))
        {
            if (GUIManager.HasView<PetSecretAwardPreviewUI>())
            {
                GUIManager.DestroyView<PetSecretAwardPreviewUI>();
            }
        }
    }

    public override void OnDestroy()
    {
        titleLbl = null;
        awardUIGrid = null;
        okBtn = null;
        base.OnDestroy();
    }
}
