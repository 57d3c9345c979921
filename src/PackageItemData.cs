/*
 * One instance mirrors a single server-side inventory view, identified by its view ID, and keeps
 * that view's items in a dictionary keyed by slot index. After RegistViewCallback, the view system
 * calls the on_ methods. on_create_view binds the view and reads capacity. on_view_add and
 * on_view_object_property_change read an object's properties into a PackItemInfo through
 * FetchPackData, and on_view_remove drops a slot. Apart from on_create_view, the handlers ignore
 * events for another view ID or events that arrive while no view is bound. After each handled
 * change the pack calls the delegate given to its constructor, which the manager forwards to its
 * own listeners.
 */
using System;
using ZenvaLor.Interface;
using UnityEngine;

public class PackageItemData : IDataView
{
    public int mPackViewID = -1;
    public IGameView mPackView;
    public int mCapactity;              //背包容量
    public int mLockedGrid;             //背包锁定格子

    //存储相关 背包索引，背包信息
    private DictionaryEx<int, PackItemInfo> mPackItems = new DictionaryEx<int, PackItemInfo>();
    //回调 参数(背包ID、更新类型、物品下标、直接赋值的属性名)
    public delegate void PackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index = -1, string name = null);
    /// <summary>
    /// Supplied by the constructor; the manager passes its forwarding method here.
    /// </summary>
    public PackDataUpdataCallBack packDataUpdataCallBack;

    //构造函数
    public PackageItemData(int sPackViewID, PackDataUpdataCallBack callBack)
    {
        packDataUpdataCallBack = callBack;
        mPackViewID = sPackViewID;
    }

    //属性
    public int mAllAmount//总数
    {
        get
        {
            // Counts occupied slots, not stack sizes.
            return mPackItems.Count;
        }
    }
    public int FreePackBoxCount//获取包内剩余格子数量
    {
        get
        {
            // Capacity minus locked slots minus occupied slots, taken as an absolute value. For
            // example, a capacity of 40 with 5 locked slots and 30 items gives 5.
            return Mathf.Abs(mCapactity - mLockedGrid - mAllAmount);
        }
    }

    //方法
	/// <summary>
	/// 背包数据默认值判断
	/// </summary>
	/// <returns></returns>
    public bool IsNotHasData()
    {
        // True only when capacity and the locked count are both 0, which is their state until
        // on_view_property has read them from the view.
        if (mCapactity != 0 || mLockedGrid != 0)
            return false;
        return true;
    }

	/// <summary>
	/// 监听背包的客户端数据属性改变
	/// </summary>
    public void RegistViewCallback()
    {
        // Hands this object to the view system under this pack's view ID, so it receives the on_
        // callbacks below.
        ViewSystem.RegistViewCallback(mPackViewID, this);
    }

	/// <summary>
	/// 取消监听背包的客户端数据属性改变
	/// </summary>
    public void UnRegistViewCallback()
    {
        ViewSystem.UnRegistViewCallback(mPackViewID, this);
    }

	/// <summary>
	/// 清理背包
	/// </summary>
    public void Clear()
    {
        if (mPackItems == null || mPackItems.Count == 0)
            return;

        // Each stored entry gets Destroy before the dictionary is emptied. Clear runs on create,
        // on delete, and from the manager's Clear.
        for (int i = 0; i < mPackItems.Count; i++)
        {
            int index = mPackItems.GetKey(i);
            PackItemInfo item = mPackItems[index];
            if (item != null)
                item.Destroy();
        }
        mPackItems.Clear();
    }

	/// <summary>
	/// 获取客户端背包中某下标的物品信息
	/// </summary>
	/// <param name="iIndex"></param>
	/// <returns></returns>
    public PackItemInfo GetPackItemByIndex(int iIndex)
    {
        // Looks up by slot key directly, unlike the other queries, which scan every entry.
        if (mPackItems.ContainsKey(iIndex))
            return mPackItems[iIndex];
        return null;
    }

	/// <summary>
	/// 通过物品唯一ID获取道具
	/// </summary>
	/// <param name="uid"></param>
	/// <returns></returns>
    public PackItemInfo GetPackItemByUID(string uid)
    {
        for (int i = 0; i < mPackItems.mList.Count; i++)
        {
            PackItemInfo item = mPackItems.GetValue(i);
            // Returns the first entry whose unique ID equals uid. A null uid matches nothing, so
            // null is returned.
            if (item.uniqueId.Equals(uid))
            {
                return item;
            }
        }
        return null;
    }

	/// <summary>
	/// 根据物品ID获取背包中物品的数量(传入物品静态表ID)
	/// </summary>
	/// <param name="itemid"></param>
	/// <returns></returns>
    public int GetPackItemCountByItemId(string itemid)
    {
        int totalCount = 0;
        for (int i = 0; i < mPackItems.mList.Count; i++)
        {
            PackItemInfo item = mPackItems.GetValue(i);
            // Adds the stack sizes of every entry with this itemId, so stacks of 20 and 7 give 27.
            if (item.itemId.Equals(itemid))
            {
                totalCount += item.stackNumber;
            }
        }
        return totalCount;
    }

	/// <summary>
	/// 根据物品ID获取第一个匹配的道具(传入物品静态配置表ID)
	/// </summary>
	/// <param name="itemid"></param>
	/// <returns></returns>
    public PackItemInfo GetFirstItemByItemId(string itemid)
    {
        for (int i = 0; i < mPackItems.mList.Count; i++)
        {
            PackItemInfo item = mPackItems.GetValue(i);
            if (item.itemId.Equals(itemid))
            {
                return item;
            }
        }
        return null;
    }

	/// <summary>
	/// 根据物品类型获取背包中物品
	/// </summary>
	/// <param name="itemType"></param>
	/// <returns></returns>
    public PackItemInfo GetItemByItemType(string itemType)
    {
        for (int i = 0; i < mPackItems.mList.Count; i++)
        {
            PackItemInfo item = mPackItems.GetValue(i);
            if (item.itemId.Equals(itemType))
            {
                return item;
            }
        }
        return null;
    }

	/// <summary>
	/// 根据物品静态id获取物品唯一ID
	/// </summary>
	/// <param name="itemId"></param>
	/// <returns></returns>
    public string GetFirstUIDByItemId(string itemId)
    {
        for (int i = 0; i < mPackItems.mList.Count; i++)
        {
            PackItemInfo item = mPackItems.GetValue(i);
            if (item.itemId.Equals(itemId))
            {
                // Returns the unique ID of the first matching entry, or null when none matches.
                return item.uniqueId;
            }
        }
        return null;
    }

	/// <summary>
	/// 获取全部背包中某物品的数量(传入3参数)
	/// </summary>
	/// <param name="type"></param>
	/// <param name="itemId"></param>
	/// <returns></returns>
    public int GetCertainKindItemCount(string type, string itemId)
    {
        int totalCount = 0;
        for (int i = 0; i < mPackItems.mList.Count; i++)
        {
            PackItemInfo item = mPackItems.GetValue(i);
            // Both strings must match exactly, including case.
            if (item.itemType.Equals(type) && item.itemId.Equals(itemId))
            {
                totalCount += item.stackNumber;
            }
        }
        return totalCount;
    }

	/// <summary>
	/// 1.1 获得特定类型物品的数量
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
    public int GetCountOfType(string type)
    {
        int count = 0;
        for (int i = 0; i < mPackItems.mList.Count; i++)
        {
            PackItemInfo item = mPackItems.GetValue(i);
            if (item.itemType.Equals(type))
            {
                count++;
            }
        }
        return count;
    }

	/// <summary>
	/// 获取指定道具
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
    public DictionaryEx<string, PackItemInfo> GetCertainKindOfItems(string type)
    {
        DictionaryEx<string, PackItemInfo> packItems = new DictionaryEx<string, PackItemInfo>();
        for (int i = 0; i < mPackItems.mList.Count; i++)
        {
            PackItemInfo item = mPackItems.GetValue(i);
            if (item.itemType.Equals(type))
            {
                // Keyed by unique ID. The values are the stored objects, so changing them changes
                // the pack.
                packItems.Add(item.uniqueId, item);
            }
        }
        return packItems;
    }

	/// <summary>
	/// 获取背包中所有道具
	/// </summary>
	/// <returns></returns>
    public DictionaryEx<string, PackItemInfo> GetAllOfItems()
    {
        DictionaryEx<string, PackItemInfo> packItems = new DictionaryEx<string, PackItemInfo>();
        for (int i = 0; i < mPackItems.mList.Count; i++)
        {
            PackItemInfo item = mPackItems.GetValue(i);
            // Skips null entries and keeps only the first entry for each unique ID.
            if (item != null)
            {
                if (!packItems.ContainsKey(item.uniqueId))
                    packItems.Add(item.uniqueId, item);
            }
        }
        return packItems;
    }

    /// <summary>
    /// 获取背包内指定物品类型的道具
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public DictionaryEx<string, PackItemInfo> GetCertainItemTypeOfItems(int type)
    {
        DictionaryEx<string, PackItemInfo> packItems = new DictionaryEx<string, PackItemInfo>();
        for (int i = 0; i < mPackItems.mList.Count; i++)
        {
            PackItemInfo item = mPackItems.GetValue(i);
            // itemCode is the numeric type that FetchPackData set: 0 for equipment, the table item
            // type for ordinary items, and -1 when the item is not in the table.
            if (item.itemCode.Equals(type))
            {
                packItems.Add(item.uniqueId, item);
            }
        }
        return packItems;
    }

	/// <summary>
	/// 更新道具信息
	/// </summary>
    private void UpdataItemInfo()
    {
    }

	/// <summary>
	/// 读取背包数据
	/// </summary>
	/// <param name="item"></param>
	/// <param name="vObj"></param>
    private void FetchPackData(PackItemInfo item, IGameViewObj vObj)
    {
        // Copies the object's shared properties into item by ref and records this pack as the
        // item's view ID. It then fills type-specific fields according to the Script value:
        // Equipment, Fuwen, or any other type.
        vObj.GetObjId();
        vObj.QueryPropString("UniqueID", ref item.uniqueId);
        vObj.QueryPropString("Config", ref item.itemId);
        vObj.QueryPropString("Script", ref item.itemType);
        vObj.QueryPropInt("Amount", ref item.stackNumber);
        item.quality = 0;
        // Quality must be read here because the Fuwen branch passes it to the rune config lookup.
        vObj.QueryPropInt("ColorLevel", ref item.quality);
        vObj.QueryPropInt("ValidBeginTime", ref item.endTime);
        item.viewid = this.mPackViewID;

        if (item.itemType == "Equipment")
        {
            // The equipment values are read into item and also copied into a new EquipmentInfo,
            // which becomes item.additional.
            EquipmentInfo info = new EquipmentInfo();
            EquipItemInfo equipInfo = ItemManager.GetEquipItemInfo(item.itemId);
            if (equipInfo != null)
            {
                item.iconPath = ItemManager.GetEquipPhotoPath(equipInfo);
            }
            // Equipment always gets itemCode 0 and is tagged with this pack's view ID.
            item.itemCode = 0;
            item.itemTag = this.mPackViewID;

            vObj.QueryPropInt("AddPackage", ref item.addPackage);
            info.addPackage = item.addPackage;
            vObj.QueryPropString("ModifyAddPackage", ref item.modifyPackage);
            info.modifyPackage = item.modifyPackage;
            vObj.QueryPropInt("BattleAbility", ref item.battleAbility);
            info.battleAbility = item.battleAbility;
            vObj.QueryPropInt("RedPackage", ref item.redPackage);
            info.redPackage = item.redPackage;
            vObj.QueryPropInt("StageLevel", ref item.redStageLevel);
            info.redStageLevel = item.redStageLevel;
            vObj.QueryPropInt("StarLevel", ref item.redStarLevel);
            info.redStarLevel = item.redStarLevel;
            item.additional = info;
        }
        else if (item.itemType == "Fuwen")
        {
            // The icon path is set only when a rune config exists for this ID and quality.
            // Otherwise it keeps its value, which is empty for a new or cleared entry.
            RuneConfigInfo runeInfo = WingConfigManager.GetRuneConfigByID(item.itemId, item.quality);
            if (runeInfo != null)
                item.iconPath = ResourceDefine.IconItemPath + runeInfo.strPhoto;
            RuneBagInfo info = new RuneBagInfo();
            vObj.QueryPropInt("BasePackage", ref info.addPackage);
            item.addPackage = info.addPackage;
            // RandomPackage is read as an int into the RuneBagInfo and stored on item as a string.
            vObj.QueryPropInt("RandomPackage", ref info.modifyPackage);
            item.modifyPackage = info.modifyPackage.ToString();
            vObj.QueryPropInt("BattleAbility", ref item.battleAbility);
            vObj.QueryPropInt("BaptisePackId", ref info.rumingBasePackageId);
            vObj.QueryPropInt("BaptiseType", ref info.rumingQuality);
            item.additional = info;
        }
        else
        {
            // Any other type is looked up in the item table. A miss sets both itemCode and itemTag
            // to -1, and so does a found item whose table type is -1.
            ItemInfo itemInfo = UtilsProp.GetItemInfo(item.itemId, 0);
            if (itemInfo != null)
            {
                item.iconPath = UtilsProp.GetItemIconPath(itemInfo);
                item.itemCode = itemInfo.iItemType;
            }
            else
            {
                item.itemCode = -1;
            }
            if (item.itemCode == -1)
            {
                item.itemTag = -1;
                return;
            }
            item.itemTag = this.mPackViewID;
        }
    }

	/// <summary>
	/// 创建背包完成回调
	/// </summary>
	/// <param name="view_id"></param>
	/// <param name="capacity"></param>
    public void on_create_view(int view_id, int capacity)
    {
        if (view_id != mPackViewID)
            return;

        // Drops entries from any earlier view before binding the new one.
        Clear();

        mPackView = Instance.Get<Game>().mGameClient.GetView(view_id);
        if (mPackView == null)
            LogSystem.LogWarning("GetView faild! viewid:" + view_id);

        // Reads capacity and locked slots right away and fires PROPERTY, so listeners see PROPERTY
        // before CREATE. If GetView returned null, on_view_property returns early, but CREATE is
        // still fired.
        on_view_property(view_id, 1);

        packDataUpdataCallBack(view_id, UpdataType.CREATE);
    }

	/// <summary>
	/// 销毁背包
	/// </summary>
	/// <param name="view_id"></param>
    public void on_delete_view(int view_id)
    {
        // A delete that arrives before any create is ignored, because mPackView is still null.
        if (null == mPackView || view_id != mPackViewID)
            return;

        Clear();

        packDataUpdataCallBack(view_id, UpdataType.DELETE);
    }

	/// <summary>
	/// 背包属性改变
	/// </summary>
	/// <param name="view_id"></param>
	/// <param name="count"></param>
    public void on_view_property(int view_id, int count)
    {
        if (null == mPackView || view_id != mPackViewID)
            return;

        // The capacity and locked slot count feed FreePackBoxCount and IsNotHasData.
        mPackView.QueryPropInt("LockedSize", ref mLockedGrid);
        mPackView.QueryPropInt("Capacity", ref mCapactity);

        packDataUpdataCallBack(view_id, UpdataType.PROPERTY);
    }

	/// <summary>
	/// 背包添加对象
	/// </summary>
	/// <param name="view_id"></param>
	/// <param name="obj_index"></param>
    public void on_view_add(int view_id, int obj_index)
    {
        if (null == mPackView || view_id != mPackViewID)
            return;

        // obj_index serves both as the view object ident and as the dictionary key for the slot.
        IGameViewObj vObj = mPackView.GetViewObjByIdent(obj_index);
        int index = obj_index;
        if (mPackItems.ContainsKey(index))
        {
            // An occupied slot is refilled in place, so references held elsewhere see the new
            // data. index is set again after Clear because Clear zeroes it.
            mPackItems[index].Clear();
            mPackItems[index].Destroy();
            mPackItems[index].index = index;
            FetchPackData(mPackItems[index], vObj);
        }
        else
        {
            PackItemInfo item = new PackItemInfo();
            item.index = index;
            FetchPackData(item, vObj);
            mPackItems[index] = item;
        }
        UpdataItemInfo();
        // Fires ADD with the slot index after the entry is stored, so listeners can read it
        // through GetPackItemByIndex.
        packDataUpdataCallBack(view_id, UpdataType.ADD, obj_index);
    }

	/// <summary>
	/// 背包移除对象 
	/// </summary>
	/// <param name="view_id"></param>
	/// <param name="obj_index"></param>
    public void on_view_remove(int view_id, int obj_index)
    {
        // An index with no entry is ignored, and no events fire for it.
        if (null == mPackView || view_id != mPackViewID || !mPackItems.ContainsKey(obj_index))
            return;
        // REMOVE_BEFORE fires while the entry is still stored, so listeners can read the item.
        // REMOVE fires after it is gone.
        packDataUpdataCallBack(view_id, UpdataType.REMOVE_BEFORE, obj_index);
        mPackItems[obj_index].Clear();
        mPackItems[obj_index].Destroy();
        mPackItems.Remove(obj_index);
        UpdataItemInfo();
        packDataUpdataCallBack(view_id, UpdataType.REMOVE, obj_index);
    }

	/// <summary>
	/// 等同于on_view_property(int view_id, int count)方法
	/// </summary>
	/// <param name="view_id"></param>
	/// <param name="obj_index"></param>
	/// <param name="count"></param>
    public void on_view_object_property(int view_id, int obj_index, int count)
    {
        if (null == mPackView || view_id != mPackViewID)
            return;
    }

	/// <summary>
	/// 道具被修改
	/// </summary>
	/// <param name="view_id"></param>
	/// <param name="obj_index"></param>
	/// <param name="name"></param>
    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {
        if (null == mPackView || view_id != mPackViewID)
            return;
        IGameViewObj vObj = mPackView.GetViewObjByIdent(obj_index);
        int index = obj_index;
        // Only existing slots are refreshed, and a change for an unknown index fires nothing. The
        // whole entry is cleared and refetched, not just the named property, and name is passed on
        // with CHANAGE.
        if (mPackItems.ContainsKey(index))
        {
            mPackItems[index].Clear();
            mPackItems[index].Destroy();
            mPackItems[index].index = index;
            FetchPackData(mPackItems[index], vObj);
            UpdataItemInfo();
            packDataUpdataCallBack(view_id, UpdataType.CHANAGE, index, name);
        }
    }
}
