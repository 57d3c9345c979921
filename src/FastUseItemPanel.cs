/// <summary>
/// 快速使用物品界面
/// </summary>
public class FastUseItemPanel : IView
{
    /// <summary>
    /// Each queue entry holds an item config id, a unique instance id and a stack count.
    /// </summary>
    public class myFastItem
    {
        public string itemId;
        public string identID;
        public int stackNumber;
    }

    private UIButton mfast_closedBtn;
    private UILabel mname;
    private UIButton mequipBtn;
    private UISprite mSolt;
    private UILabel btnName;
    

    private myFastItem m_tempItem = null;
    private BetterList<myFastItem> fastEquipsList;
    public FastUseItemPanel() : base("FastUseItemPanel") 
    {
        isPop = true;
        isDefault = true;
        isSound = false;
    }

    public override void OnStart()
    {
        fastEquipsList = new BetterList<myFastItem>();
        mfast_closedBtn = GetChild<UIButton>("FastEquipView/offset/fast_closedBtn");
        mname = GetChild<UILabel>("FastEquipView/offset/name");
        mequipBtn = GetChild<UIButton>("FastEquipView/offset/equipBtn");
        mSolt = GetChild<UISprite>("FastEquipView/offset/Solt");
        btnName = GetChild<UILabel>("FastEquipView/offset/equipBtn/name");

        // The bag-update callback is registered here and removed in OnHide.
        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
        
    }

    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        // Only removals, before they happen, and slot changes are handled; all other update types
        // are ignored.
        switch (updataType)
        {
            case UpdataType.REMOVE_BEFORE:
                {
                    OnRemoveItem(sPackViewID, obj_index);
                }
                break;
            case UpdataType.CHANAGE:
                {
                    OnChangeItem(sPackViewID, obj_index);
                }
                break;
        }
    }

    public override void OnShow(object args)
    {
        base.OnShow();
        
    }

    public void AddItems(object args)
    {
        // Arguments that are not a VarList become null and are ignored by ResolveData.
        ResolveData(args as SysUtils.VarList);
    }


    private void ResolveData(SysUtils.VarList args)
    {
        if (args == null)
            return;
        // Fields are read from index 3 on, in this order: item id, instance id, stack count.
        int pIndex = 3;
        myFastItem item = new myFastItem();
        
        item.itemId = args.GetString(pIndex++);
        item.identID = args.GetString(pIndex++);
        item.stackNumber = args.GetInt(pIndex++);

        bool newFlag = false;

        // Entries are de-duplicated by itemId. A match only takes the new stack count and keeps
        // its old instance id, while a new id is appended at the end. Either way the display
        // refreshes.
        foreach (myFastItem tempItem in fastEquipsList)
        {
            if (item.itemId.Equals(tempItem.itemId))
            {
                tempItem.stackNumber = item.stackNumber;
                newFlag = true;
                break;
            }
        }

        if (!newFlag)
        {
            fastEquipsList.Add(item);
        }
        OnStartShowItem();
    }

    /// <summary>
    /// The panel always shows the head of the queue and destroys itself when the queue is empty.
    /// Every queue change calls this method.
    /// </summary>
    private void OnStartShowItem()
    {
        if (fastEquipsList != null)
        {
            if (fastEquipsList.size > 0)
            {
                m_tempItem = fastEquipsList[0];
                ItemInfo tempItemInfo = ItemManager.GetItemInfo(m_tempItem.itemId);
                if (tempItemInfo != null)
                {
                    // The name is colored by the item's iColorLevel. If no ItemInfo is found, the
                    // previous name text stays.
                    mname.text = LabelTool.Quality(TextManager.GetNameString(m_tempItem.itemId), tempItemInfo.iColorLevel);
                }
                btnName.text = TextManager.GetUIString("UI20046");
                PackItemInfo packItem = Instance.Get<ShowTip>().GetItemInfo(m_tempItem.itemId,m_tempItem.stackNumber);
                ItemObjectShow.SingleItemShow(packItem, mSolt.transform);
            }
            else
            {
                GUIManager.DestroyView<FastUseItemPanel>();
            }
        }
        else
        {
            GUIManager.DestroyView<FastUseItemPanel>();
        }
    }

    public override void OnHide()
    {
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
        base.OnHide();
    }

    public void OnRemoveItem(int sViewID, int strIndex)
    {
        if (fastEquipsList != null)
        {

            // The slot is read before its removal and compared with each entry by itemId. After a
            // match, i takes the shortened list size so the loop bound stays in range.
            for (int i = fastEquipsList.size, j = 0; j < i; ++j)
            {
                myFastItem tempItem = fastEquipsList[j];
                if (tempItem != null)
                {
                    PackageItemData itemData = PackageDataManager.Instance.GetPackageItemData(sViewID);
                    // An unknown view id stops the whole scan.
                    if (itemData == null)
                        return;
                    PackItemInfo packData = itemData.GetPackItemByIndex(strIndex);
                    if (packData != null && tempItem.itemId == packData.itemId)
                    {
                        fastEquipsList.RemoveAt(j);
                        OnStartShowItem();
                        if (fastEquipsList != null)
                        {
                            j = 0;
                            i = fastEquipsList.size;
                        }
                        else
                        {
                            break;
                        }
                        

                    }
                }

            }
        }

    }

    public void OnChangeItem(int sViewID, int strIndex)
    {
        if (fastEquipsList != null)
        {
            for (int i = fastEquipsList.size, j = 0; j < i; ++j)
            {
                myFastItem tempItem = fastEquipsList[j];
                if (tempItem != null)
                {
                    PackageItemData itemData = PackageDataManager.Instance.GetPackageItemData(sViewID);
                    if (itemData == null)
                        return;
                    PackItemInfo packData = itemData.GetPackItemByIndex(strIndex);
                   
                    // A slot with no item drops the queue entry at the current index only when that
                    // entry's item is no longer in the bag.
                    if (packData != null)
                    {
                        // When the slot still holds the entry's item, its stack count is copied
                        // and the display refreshes.
                        if (tempItem.itemId == packData.itemId)
                        {
                            int number = packData.stackNumber;

                            fastEquipsList[j].stackNumber = number;
                            OnStartShowItem();
                            
                        }
                    }
                    else if (PackageDataManager.Instance.GetItemByUID(tempItem.identID) == null)
                    {
                        fastEquipsList.RemoveAt(j);
                        OnStartShowItem();
                        if (fastEquipsList != null)
                        {
                            j = 0;
                            i = fastEquipsList.size;
                        }
                        else
                        {
                            break;
                        }
                        
                        
                    }
                }

            }
        }

    }

    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        if (mequipBtn.gameObject == sender)
        {

            if (m_tempItem != null)
            {

                // With more than one in the stack, MUse opens the multi-use panel. A single item
                // is used directly through a custom message carrying the instance id and its view
                // id. In both cases the head is dropped and the next item is shown.
                if (m_tempItem.stackNumber>1)
                {
                    MUse();
                }
                else
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, //GameCommand消息
                               new object[] { 6, m_tempItem.identID, 1, PackageDataManager.Instance.GetViewIDbyUID(m_tempItem.identID) });
                }
                fastEquipsList.RemoveAt(0);
                OnStartShowItem();
            }

        }
        else if (mfast_closedBtn.gameObject == sender)
        {
            // Closing drops the current item without using it and moves on to the next one.
            fastEquipsList.RemoveAt(0);
            OnStartShowItem();
        }

    }

    private void MUse()
    {
        // MUse opens nothing if the instance id is no longer in the bag.
        PackItemInfo tempItem = PackageDataManager.Instance.GetItemByUID(m_tempItem.identID);
        if (tempItem != null)
        {
            GUIManager.ShowView<MulityUsePanel>(tempItem);
        }
    }

    public override void OnDestroy()
    {

        mfast_closedBtn = null;
        mname = null;
        mequipBtn = null;
        mSolt = null;
        btnName = null;

        // The queue is emptied and released before the base teardown.
        if (fastEquipsList != null)
        {
            fastEquipsList.Clear();
            fastEquipsList = null;
        }

        base.OnDestroy();
    }

}
