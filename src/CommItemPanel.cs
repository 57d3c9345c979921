/*----------------
 * 功能：关于联盟、匹配、排行显示奖励物品
 */

using UnityEngine;
using System.Collections.Generic;

public class CommItemPanel : IView 
{
    private UILabel mTileName;
    private UIGrid mGrid;
    private List<object> mlist = new List<object>();
    private GameObject mclose;

    public CommItemPanel()
        : base("CommItemPanel")
    {
        isPop = true;
        isEffect = true;
    }

    public override void OnStart()
    {
        mTileName = GetChild<UILabel>("TileName");
        mGrid = GetChild<UIGrid>("Grid");
        mclose = GetChild("Sprite");
        mGrid.BindCustomCallBack(OnGridChange);
        mGrid.fnonClickSubItem = OnClickSubItem;
        mGrid.StartCustom();
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    /// <summary>
    /// Copies the caller's items into mlist, shifts the grid by item count, then replaces the grid
    /// data; an empty list leaves the earlier rows and position in place.
    /// </summary>
    public void SetInfo(string tilename, List<LeagueAwardItem> m_list)
    {
        mTileName.text = tilename;

        mlist.Clear();
        for (int i = 0; i < m_list.Count; i++)
        {
            mlist.Add(m_list[i]);
        }

        int count = mlist.Count;
        UpdatePosition(count);
        if (mlist != null && mlist.Count > 0)
        {
            mGrid.ClearCustomData();
            mGrid.AddCustomDataList(mlist);
        }
    }

    private void UpdatePosition(int count)
    {
        if (count < 1)
        {
            return;
        }
        // Shifts the grid left by 40 per extra item, so 1 item puts x at 0 and 3 items at -80; y
        // stays at 130.
        mGrid.transform.localPosition = new Vector3(-(count - 1) * 40, 130, 0);
    }

    private void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        LeagueAwardItem data = (LeagueAwardItem)(item.oData);
        if (data == null) { return; }

        // mScripts order is icon texture, quality sprite, count label.
        UITexture icon = (UITexture)(item.mScripts[0]);
        UISprite quality = (UISprite)(item.mScripts[1]);
        UILabel count = (UILabel)(item.mScripts[2]);

        // The count is set even when no item info is found, in which case the icon and frame keep
        // whatever they showed before.
        count.text = data.ItemCount.ToString();

        ItemInfo itemInfo = ItemManager.GetItemInfo(data.ItemID);
        if (itemInfo != null)
        {
            UtilTools.SetItemTexture(icon, itemInfo.strID);
            // The frame sprite name is quality plus the colour level, so level 4 gives quality4.
            quality.spriteName = UtilTools.StringBuilder("quality" , itemInfo.iColorLevel.ToString());
        }
    }

    public void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        if (oItem == null)
        {
            return;
        }

        LeagueAwardItem data = (LeagueAwardItem)(oItem.oData);
        if (data == null) { return; }
        ShowItemInfo(data.ItemID);
    }

    private void ShowItemInfo(string itemID)
    {
        if (string.IsNullOrEmpty(itemID))
        {
            return;
        }

        // A tip opens only if none is showing; an id with no item config opens nothing.
        if (!GUIManager.HasView<ItemTipPanel>())
        {
            PackItemInfo item = new PackItemInfo();
            ItemInfo itemConfig = ItemManager.GetItemInfo(itemID);
            if (itemConfig == null)
            {
                item = null;
                return;
            }
            item.itemId = itemID;
            item.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, itemConfig.strPhoto);
            item.quality = itemConfig.iColorLevel;
            GUIManager.ShowView<ItemTipPanel>(item);
        }
    }



    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        // mclose is the Sprite child, which acts as the close control.
        if (sender.Equals(mclose))
        {
            GUIManager.DestroyView<CommItemPanel>();
        }
    }

    /// <summary>
    /// Clears the cached rows and drops the references after the base teardown.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        mlist.Clear();
        mTileName = null;
        mGrid = null;
    }


}
