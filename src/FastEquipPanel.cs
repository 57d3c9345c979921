/*
 * Shows the head of FastEquip's suggestion queue as one item, with a name, an icon, a single
 * action button and a close button. FastEquip calls OnFastEquip with the item to show, or with
 * null to hide. Both buttons act on the item and then call DoFastEquip, so FastEquip sends the
 * next one. The inner FastEquipView stays inactive until an item arrives.
 */
using UnityEngine;

public class FastEquipPanel : IView
{

    private Transform itemObj;
    private UILabel mName;
    private UILabel btnName;
    private UIButton mEquipBtn;
    private UIButton mFast_closedBtn;
    private GameObject mFastEquipView;
    /// <summary>
    /// Item on display; set to null by the close button until the next OnFastEquip.
    /// </summary>
    FastEquip.FastItem fastEquipItem = null;

    public FastEquipPanel()
        : base("FastEquipPanel")
    {
        uiFlag = 2;
        isDefault = true;
        isSound = false;
    }

    #region 基类

    public override void OnStart()
    {
        itemObj = GetChild("FastEquipView/offset/Solt").transform;
        mName = GetChild<UILabel>("FastEquipView/offset/name");
        btnName = GetChild<UILabel>("FastEquipView/offset/equipBtn/name");
        mEquipBtn = GetChild<UIButton>("FastEquipView/offset/equipBtn");
        mFast_closedBtn = GetChild<UIButton>("FastEquipView/offset/fast_closedBtn");
        mFastEquipView = GetChild("FastEquipView");
        // Hidden until OnFastEquip supplies an item.
        mFastEquipView.SetActive(false);
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == null)
        {
            return;
        }
        if (sender == mEquipBtn.gameObject)  //装备 魂珠 功能
        {
            if (fastEquipItem == null)
            {
                return;
            }
            if (ObjectManager.mRole != null)
            {
                // Equipment is moved from its pack index to its slot. The view is hidden and the
                // queue advanced only when ChaneEquipment returns true; otherwise the suggestion
                // stays up.
                if (fastEquipItem.info.IsEquip())   //装备
                {
                    if (ObjectManager.mRole.ChaneEquipment(CustomHeader.CLIENT_CUSTOMMSG_CONTAINER, 5, 18, fastEquipItem.equipPos, 1, fastEquipItem.itemPos))
                    {
                        mFastEquipView.SetActive(false);
                        Instance.Get<FastEquip>().DoFastEquip();
                    }
                }
                else if (fastEquipItem.info.IsSoul())     //魂珠 
                {
                    //打开魂珠面板并跳转到魂珠
                    StrengthenPanel.ShowPanel(new StrengthenPanel.PanelOpenParam{tab = StrengthenPanel.TABNAME.SOUL, index = fastEquipItem.itemPos});
                    // Souls are not equipped here: the strengthen panel opens on the soul tab at
                    // the slot, and the suggestion is removed from the queue either way.
                    mFastEquipView.SetActive(false);
                    Instance.Get<FastEquip>().DoFastEquip();
                }
            }

        }
        else if (sender == mFast_closedBtn.gameObject)
        {
            // Closing drops the suggestion from the queue, not just from the view.
            mFastEquipView.SetActive(false);
            fastEquipItem = null;
            Instance.Get<FastEquip>().DoFastEquip();
        }
    }
    #endregion

    #region 自定义
    public void OnFastEquip(FastEquip.FastItem item)
    {
        if (item == null)
        {
            // Null from FastEquip means the queue is empty.
            Hiding();
            return;
        }
        mFastEquipView.SetActive(true);
        fastEquipItem = item;
        mName.text = LabelTool.Quality(TextManager.GetNameString(item.info.strID), item.info.iColorLevel);
        int colorLv = item.info.iColorLevel;
        // For souls the icon lookup uses colour level 1 whatever the item holds, and the button
        // text depends on whether the slot already holds a soul.
        if (fastEquipItem.info.IsSoul())
        {
            colorLv = 1;
            string soulNo = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(item.itemPos);
            if (string.IsNullOrEmpty(soulNo))
            {
                btnName.text = TextManager.GetUIString("UI600069");
            }
            else
            {
                btnName.text = TextManager.GetUIString("UI600083");
            }           
        }
        else if (fastEquipItem.info.IsEquip())
        {
            btnName.text = TextManager.GetUIString("UI00004");
        }
        PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(item.info.strID, colorLv);
        
        ItemObjectShow.SingleItemShow(packItemInfo, itemObj, 0, null, false);
    }
    #endregion
    public override void OnDestroy()
    {
        itemObj = null;
        mName = null;
        btnName = null;
        mEquipBtn = null;
        mFast_closedBtn = null;
        mFastEquipView = null;
        base.OnDestroy();
    }
}
