/*
 * A lazily created singleton groups the player's packs by view ID and answers item queries across
 * them. The constructor creates one PackageItemData for each view ID from 17 to 20 and maps each
 * ID to the item type strings that pack holds. It then runs Clear, which empties and unregisters
 * every pack, and after that registers each pack with the view system. Each pack reports changes
 * through OnPackDataUpdataCallBack, which forwards them to the listeners added with
 * AddPackDataUpdataCallBack. Most queries loop over the packs in PackagesDic order and either
 * return the first non-null match or add up the per-pack results.
 */
using ZenvaLor.Interface;
using System.Collections.Generic;
using UnityEngine;

public class PackageDataManager
{
    private static PackageDataManager instance;

    //存储相关
    public int mCurrentPackTag;
    // <背包ViewID,背包数据、背包类型集>集合
    private DictionaryEx<int, PackageItemData> PackagesDic = new DictionaryEx<int, PackageItemData>();//背包类型分类存储
    /// <summary>
    /// Maps a view ID to the list of item type strings that pack holds. The two type lookups read
    /// it and return the first pack that lists the type.
    /// </summary>
    private DictionaryEx<int, List<string>> PackageTypeDic = new DictionaryEx<int, List<string>>();

    /// <summary>
    /// Same parameters as PackageItemData's delegate: the pack view ID, the update kind, the slot
    /// index (default -1) and the changed property name (default null).
    /// </summary>
    public delegate void PackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index = -1, string name = null);
    /// <summary>
    /// Holds the listeners added through AddPackDataUpdataCallBack, and is null until the first one
    /// is added.
    /// </summary>
    public PackDataUpdataCallBack packDataUpdataCallBack;

    //构造函数
    public PackageDataManager()
    {
        //1.建立背包分类
        PackageItemData packageItemData = new PackageItemData(17, OnPackDataUpdataCallBack);
        // Packs are added in view ID order 17, 18, 19, 20, which is the order every loop below
        // visits them.
        PackagesDic.Add(17, packageItemData);
        List<string> retContentStrList = new List<string>();
        retContentStrList.Add("ConsumeItem");
        retContentStrList.Add("Material");
        retContentStrList.Add("MoneyItem");
        retContentStrList.Add("PolishedStone");
        retContentStrList.Add("StrengthenStone");
        retContentStrList.Add("TaskItem");
        retContentStrList.Add("Key");
        retContentStrList.Add("BoxItem");
        retContentStrList.Add("ToolItem");
        retContentStrList.Add("RideItem");
        retContentStrList.Add("RideEquipItem");
        retContentStrList.Add("RideEquipStone");
        retContentStrList.Add("Wraithstone");
        retContentStrList.Add("WraithstoneChip");
        retContentStrList.Add("UnDefined");
        PackageTypeDic.Add(17, retContentStrList);

        PackageItemData packageEquip = new PackageItemData(18, OnPackDataUpdataCallBack);
        PackagesDic.Add(18, packageEquip);
        retContentStrList = new List<string>();
        retContentStrList.Add("Equipment");
        retContentStrList.Add("Jewel");
        retContentStrList.Add("Soul");
        PackageTypeDic.Add(18, retContentStrList);

        PackageItemData packageFuwen = new PackageItemData(19, OnPackDataUpdataCallBack);
        PackagesDic.Add(19, packageFuwen);
        retContentStrList = new List<string>();
        retContentStrList.Add("Fuwen");
        PackageTypeDic.Add(19, retContentStrList);

        PackageItemData packagePatItem = new PackageItemData(20, OnPackDataUpdataCallBack);
        PackagesDic.Add(20, packagePatItem);
        retContentStrList = new List<string>();
        retContentStrList.Add("PartItem");
        PackageTypeDic.Add(20, retContentStrList);

        //2.初始化
        Clear();
        // Registration has to come after Clear, because Clear unregisters every pack. In the
        // reverse order the packs would end up not listening for view events.
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            data.RegistViewCallback();
        }
    }

    //属性
    public static PackageDataManager Instance
    {
        // Creates the manager on first access, so the constructor's view registration runs at that
        // moment.
        get
        {
            if (instance == null)
            {
                instance = new PackageDataManager();
            }

            return instance;
        }
    }
    /// <summary>
    /// Returns the smallest free-slot count among the packs, or -1 if there are no packs. For packs
    /// with 5, 12, 3 and 0 free slots, the result is 0.
    /// </summary>
    public int FreePackBoxCount
    {
        get
        {
            int count = -1;
            for (int i = 0; i < PackagesDic.mList.Count; i++)
            {
                PackageItemData item = PackagesDic.GetValue(i);
                int n = item.FreePackBoxCount;
                if (count < 0 || n < count)
                {
                    count = n;
                }
            }
            return count;
        }
    }

    //方法
	/// <summary>
	/// 初始化
	/// </summary>
    public void Init()
    {
        // Registers every pack with the view system again, which undoes the unregistration done by
        // Clear.
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            data.RegistViewCallback();
        }
    }

	/// <summary>
	/// 清理
	/// </summary>
    public void Clear()
    {
        // Resets the current pack tag, and for each pack drops its items and stops its view
        // callbacks. Init restores the callbacks.
        mCurrentPackTag = 0;
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            data.Clear();
            data.UnRegistViewCallback();
        }
    }

	/// <summary>
	/// 监听背包属性数据变更
	/// </summary>
	/// <param name="callBack"></param>
    public void AddPackDataUpdataCallBack(PackDataUpdataCallBack callBack)
    {
        // This is a multicast delegate, so each added delegate is called on every pack change in
        // the order it was added. Adding the same delegate twice makes it run twice.
        packDataUpdataCallBack += callBack;
    }

	/// <summary>
	/// 卸载背包属性数据变化监听
	/// </summary>
	/// <param name="callBack"></param>
    public void RemovePackDataUpdataCallBack(PackDataUpdataCallBack callBack)
    {
        packDataUpdataCallBack -= callBack;
    }

	/// <summary>
	/// 背包属性变更回调
	/// </summary>
	/// <param name="sPackViewID"></param>
	/// <param name="updataType"></param>
	/// <param name="obj_index"></param>
	/// <param name="name"></param>
    private void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        // Forwards only when at least one listener is attached, because invoking a null delegate
        // would throw.
        if (packDataUpdataCallBack != null)
            packDataUpdataCallBack(sPackViewID, updataType, obj_index, name);
    }

	/// <summary>
	/// 根据背包ID获取单兵背包数据
	/// </summary>
	/// <param name="sPackViewID"></param>
	/// <returns></returns>
    public PackageItemData GetPackageItemData(int sPackViewID)
    {
        // Returns null for any view ID the constructor did not add.
        if (PackagesDic.ContainsKey(sPackViewID))
            return PackagesDic[sPackViewID];
        return null;
    }

	/// <summary>
	/// 根据物品类型获取背包数据
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
    public PackageItemData GetPackageItemDataByType(string type)
    {
        // A null or empty type only logs a warning. The search still runs, and since no configured
        // type string equals it, the result is null.
        if (string.IsNullOrEmpty(type))
            LogSystem.LogWarning("GetPackageItemDataByType type is null!!!");
        for (int i = 0; i < PackageTypeDic.mList.Count; i++)
        {
            int viewid = PackageTypeDic.mList[i];
            List<string> typeList = PackageTypeDic.GetValue(i);
            for (int j = 0; j < typeList.Count; j++)
            {
                string itemType = typeList[j];
                // Returns the first pack, in PackageTypeDic order, that lists the type and also
                // exists in PackagesDic. For example, "Jewel" yields the pack for view 18.
                if (itemType.Equals(type) && PackagesDic.ContainsKey(viewid))
                    return PackagesDic[viewid];
            }
        }
        return null;
    }

	/// <summary>
	/// 根据物品类型获取背包ID
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
    public int GetPackageIDByType(string type)
    {
        if (string.IsNullOrEmpty(type))
            LogSystem.LogWarning("GetPackageItemDataByType type is null!!!");
        for (int i = 0; i < PackageTypeDic.mList.Count; i++)
        {
            int viewid = PackageTypeDic.mList[i];
            List<string> typeList = PackageTypeDic.GetValue(i);
            for (int j = 0; j < typeList.Count; j++)
            {
                string itemType = typeList[j];
                // Unlike GetPackageItemDataByType, this returns the configured view ID without
                // checking that a pack exists for it. A result of -1 means the type is not listed.
                if (itemType.Equals(type))
                    return viewid;
            }
        }
        return -1;
    }

	/// <summary>
	/// 根据物品唯一ID获取背包内道具信息
	/// </summary>
	/// <param name="uid"></param>
	/// <returns></returns>
    public PackItemInfo GetItemByUID(string uid)
    {
        // Stops at the first pack holding an item with this unique ID, and later packs are not
        // searched.
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            PackItemInfo item = data.GetPackItemByUID(uid);
            if (item != null)
                return item;
        }
        return null;
    }

	/// <summary>
	/// 根据物品唯一ID获取背包ID中道具信息
	/// </summary>
	/// <param name="viewid"></param>
	/// <param name="uid"></param>
	/// <returns></returns>
    public PackItemInfo GetItemByUID(int viewid, string uid)
    {
        // Searches only the named pack, and an unknown view ID gives null.
        if (PackagesDic.ContainsKey(viewid))
            return PackagesDic[viewid].GetPackItemByUID(uid);
        return null;
    }

	/// <summary>
	/// 根据物品唯一下标获取背包内道具信息
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
    public PackItemInfo GetItemByIndex(int index)
    {
        // Slot indexes are per pack, so the same index can exist in several packs. This returns
        // the entry from the earliest pack in PackagesDic order.
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            PackItemInfo item = data.GetPackItemByIndex(index);
            if (item != null)
                return item;
        }
        return null;
    }

	/// <summary>
	/// 根据物品唯一下标获取背包ID中道具信息
	/// </summary>
	/// <param name="viewid"></param>
	/// <param name="index"></param>
	/// <returns></returns>
    public PackItemInfo GetItemByIndex(int viewid, int index)
    {
        if (PackagesDic.ContainsKey(viewid))
            return PackagesDic[viewid].GetPackItemByIndex(index);
        return null;
    }

	/// <summary>
	/// 根据物品唯一ID获取背包ID
	/// </summary>
	/// <param name="uid"></param>
	/// <returns></returns>
    public int GetViewIDbyUID(string uid)
    {
        // Uses the same scan as GetItemByUID, but returns the pack's view ID instead of the item,
        // or -1 when no pack has it.
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            PackItemInfo item = data.GetPackItemByUID(uid);
            if (item != null)
                return data.mPackViewID;
        }
        return -1;
    }

	/// <summary>
	/// 获取全部背包中某物品的数量(传入物品静态表ID)
	/// </summary>
	/// <param name="itemId"></param>
	/// <returns></returns>
    public int GetItemCountByItemId(string itemId)
    {
        // Sums stack sizes, not entries. Two stacks of 5 and 3 of one itemId in pack 17, plus one
        // stack of 2 in pack 18, give 10.
        int count = 0;
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            count += data.GetPackItemCountByItemId(itemId);
        }
        return count;
    }

	/// <summary>
	/// 通过类型获取道具
	/// </summary>
	/// <param name="itemType"></param>
	/// <returns></returns>
    public PackItemInfo GetItemByItemType(string itemType)
    {
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            PackItemInfo item = data.GetItemByItemType(itemType);
            if (item != null)
                return item;
        }
        return null;
    }

	/// <summary>
	/// 根据物品ID获取第一个匹配的道具(传入物品静态配置表ID)
	/// </summary>
	/// <param name="itemid"></param>
	/// <returns></returns>
    public PackItemInfo GetFirstItemByItemId(string itemid)
    {
        // Returns the match from the earliest pack in PackagesDic order.
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            PackItemInfo item = data.GetFirstItemByItemId(itemid);
            if (item != null)
                return item;
        }
        return null;
    }

	/// <summary>
	/// 根据物品ID获取第一个匹配的道具的UID(传入物品静态配置表ID)
	/// </summary>
	/// <param name="itemid"></param>
	/// <returns></returns>
    public string GetFirstUIDByItemId(string itemid)
    {
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            string item = data.GetFirstUIDByItemId(itemid);
            // A pack returns null when it has no match, so the loop moves on. A pack whose match
            // has an empty unique ID is skipped as well.
            if (!string.IsNullOrEmpty(item))
                return item;
        }
        return null;
    }

	/// <summary>
	/// 获取全部背包中某物品的数量(传入2参数)
	/// </summary>
	/// <param name="type"></param>
	/// <param name="itemId"></param>
	/// <returns></returns>
    public int GetCertainKindItemCount(string type, string itemId)
    {
        // Adds each pack's total of stack sizes for entries that match both type and itemId.
        int count = 0;
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            count += data.GetCertainKindItemCount(type, itemId);
        }
        return count;
    }

	/// <summary>
	/// 获得特定类型物品的数量
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
    public int GetCountOfType(string type)
    {
        // Counts entries, not stack sizes, so two Material stacks of 5 and 3 contribute 2.
        int count = 0;
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            count += data.GetCountOfType(type);
        }
        return count;
    }

	/// <summary>
	/// 获取背包内所有物品
	/// </summary>
	/// <returns></returns>
    public DictionaryEx<string, PackItemInfo> GetAllOfItems()
    {
        // Builds a new collection keyed by unique ID and merges every pack's entries in pack
        // order. The values are the stored PackItemInfo objects, not clones.
        DictionaryEx<string, PackItemInfo> packItems = new DictionaryEx<string, PackItemInfo>();
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            DictionaryEx<string, PackItemInfo> itemList = data.GetAllOfItems();
            for (int j = 0; j < itemList.mList.Count; j++)
            {
                string uid = itemList.mList[j];
                PackItemInfo info = itemList.GetValue(j);
                packItems.Add(uid, info);
            }
        }
        return packItems;
    }

	/// <summary>
	/// 获取背包内指定类型的所有物品
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
    public DictionaryEx<string, PackItemInfo> GetCertainKindOfItems(string type)
    {
        // Merges each pack's entries whose itemType equals type, keyed by unique ID.
        DictionaryEx<string, PackItemInfo> packItems = new DictionaryEx<string, PackItemInfo>();
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            DictionaryEx<string, PackItemInfo> itemList = data.GetCertainKindOfItems(type);
            for (int j = 0; j < itemList.mList.Count; j++)
            {
                string uid = itemList.mList[j];
                PackItemInfo info = itemList.GetValue(j);
                packItems.Add(uid, info);
            }
        }
        return packItems;
    }
    /// <summary>
    /// 获取背包内指定物品类型的物品
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public DictionaryEx<string, PackItemInfo> GetCertainItemTypeOfItems(int type)
    {
        // Matches on the numeric itemCode that FetchPackData assigns, not on the itemType string.
        // That code is 0 for equipment and -1 when the item is not found in the item table.
        DictionaryEx<string, PackItemInfo> packItems = new DictionaryEx<string, PackItemInfo>();
        for (int i = 0; i < PackagesDic.mList.Count; i++)
        {
            PackageItemData data = PackagesDic.GetValue(i);
            DictionaryEx<string, PackItemInfo> itemList = data.GetCertainItemTypeOfItems(type);
            for (int j = 0; j < itemList.mList.Count; j++)
            {
                string uid = itemList.mList[j];
                PackItemInfo info = itemList.GetValue(j);
                packItems.Add(uid, info);
            }
        }
        return packItems;
    }
}
