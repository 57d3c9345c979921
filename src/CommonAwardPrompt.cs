//非首充奖励通用界面
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward pop-up filled from a VIP item key passed to OnShow; rows are FristRechageItem entries
/// built from an id:amount string, and selecting one shows its tip.
/// </summary>
public class CommonAwardPrompt : IView
{
    private List<object> mFirstChargeList = new List<object>();
    private UIButton mbtnClose;
    private UIGrid rewardGrid;

    public CommonAwardPrompt()
        : base("CommonAwardPrompt")
    {
        isPop = true;
        isShowBlackBg = true;

    }

    public override void OnStart()
    {
        mbtnClose = GetChild<UIButton>("closeBtn");
        rewardGrid = GetChild<UIGrid>("RewardView/Grid");
        rewardGrid.enabled = true;
        rewardGrid.BindCustomCallBack(OnGridRewardChange);
        rewardGrid.SelectItem = OnSelectRewardGridItem;
        rewardGrid.StartCustom();

        GUIManager.NormalAddLayer(this);
    }

    /// <summary>
    /// Acts only when the item is both active and selected; it looks up the selection through
    /// ShowTip by id and quality and passes the result to AwardPanel.ClickItem.
    /// </summary>
    public void OnSelectRewardGridItem(int iSelectIndex, bool active, bool select)
    {
        if (!active || !select)
        {
            return;
        }

        FristRechageItem fristItemData = rewardGrid.GetSelected() as FristRechageItem;
        if (fristItemData != null)
        {
            PackItemInfo packItem = Instance.Get<ShowTip>().GetItemInfo(fristItemData.Id, fristItemData.quality);
            if (packItem != null)
            {
                AwardPanel.ClickItem(packItem);
            }
        }
    }

    //提示界面显示前使用，非首充显示
    public override void OnShow(object str)
    {
        base.OnShow();
        // A null or non-string argument leaves the grid as it was.
        string key = str as string;
        if (key == null)
        {
            return;
        }
        CRoleObject role = ObjectManager.mRole;
        string strItemID = string.Empty;
        mFirstChargeList.Clear();
        if (role != null)
        {
            // The lookup takes the role model's job, so the same key can give different rewards
            // per job; an empty result adds no rows.
            if (ShopUIPanel.QueryVIPItemDataById(key, RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iJob) != string.Empty)
            {
                strItemID = ShopUIPanel.QueryVIPItemDataById(key, RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iJob);

                // The string is split on commas and colons into id/amount pairs, so
                // "A:3,Equip_B:2" gives two items. For Equip ids the number becomes quality;
                // otherwise it is a stack count and quality comes from the item's colour level.
                string[] addItem = strItemID.Split(',', ':');
                for (int i = 0; i < addItem.Length / 2; i++)
                {
                    FristRechageItem config = new FristRechageItem();
                    config.Id = addItem[i * 2];
                    ItemInfo item = UtilsProp.GetItemInfo(config.Id);
                    if (item != null)
                    {
                        config.itemId = config.Id;

                        if (config.Id.Contains("Equip"))
                        {
                            config.quality = UtilTools.IntParse(addItem[i * 2 + 1], -1);
                        }
                        else
                        {
                            config.stackNumber = UtilTools.IntParse(addItem[i * 2 + 1], -1);
                            config.quality = item.iColorLevel;
                        }
                        config.iconPath = UtilsProp.GetItemIconPath(item);
                    }
                    // Added even when no item info is found, in which case it carries only its Id.
                    mFirstChargeList.Add(config);
                }
            }
        }

        // The grid is refreshed only when something was parsed, so a key with no rewards keeps the
        // earlier rows.
        if (mFirstChargeList.Count > 0)
        {
            rewardGrid.ClearCustomGrid();
            rewardGrid.AddCustomDataList(mFirstChargeList);
        }
    }

    public void OnGridRewardChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        FristRechageItem data = item.oData as FristRechageItem;
        //头顶图标
        Transform iconTransform = item.transform.FindChild("GameSlot");
        if (iconTransform != null)
        {
            ItemObjectShow.SingleItemShow(data, iconTransform, 0);
        }
        
        FristRechageItem fristData = item.oData as FristRechageItem;
        //Name
        var label = item.mScripts[0] as UILabel;

        label.text = TextManager.GetNameString(fristData.Id);
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Closing is the only click handled here; item selection goes through
        // OnSelectRewardGridItem.
        if (sender == mbtnClose.gameObject)
        {
            GUIManager.DestroyView<CommonAwardPrompt>();
        }
    }

    public override void OnDestroy()
    {
        mbtnClose = null;
        if (mFirstChargeList != null)
        {
            mFirstChargeList.Clear();
        }
        rewardGrid = null;
        base.OnDestroy();
    }
}
