using System;
using System.Collections.Generic;

/// <summary>
/// Items and their properties. The properties of equipment, jewels and souls are read from the
/// property packs of PropManager and handed out as BasePackInfo (the property's name and its
/// value as text), positive values only. An equipment's packs of a quality are its configured
/// package id plus quality * 1000: the base pack (strBasePackage), the extra properties' lowest
/// values (strAddPackage) and their highest (strModifyLevel); its strengthen pack of a level is
/// strStrPackage plus the level.
/// </summary>
public class UtilsProp
{
    /// <summary>
    /// The colour grade of an extra property: where its value lies between its lowest and highest
    /// (0 lowest .. 4 highest).
    /// </summary>
    public class EquExtraColorInfo
    {
        public int mColorQuality;
    }

    const int QUALITY_STEP = 1000;
    const int COLOR_GRADES = 5;

    /// <summary>
    /// The configuration of an item: equipment, a soul (its callers read it as SoulItemInfo), or
    /// any other item of the item table; null when there is none. The quality is the one the
    /// caller shows it in.
    /// </summary>
    public static ItemInfo GetItemInfo(string itemId, int quality = 0)
    {
        if (string.IsNullOrEmpty(itemId))
        {
            return null;
        }
        ItemInfo info = ItemManager.GetEquipItemInfo(itemId);
        if (info == null)
        {
            info = ItemManager.GetSoulItemInfo(itemId);
        }
        if (info == null)
        {
            info = ItemManager.GetItemInfo(itemId);
        }
        return info;
    }

    /// <summary>
    /// The kind of the item; equipment and runes are told by their id when they have no
    /// configuration.
    /// </summary>
    public static ItemInfo.Type GetTypeByItemId(string itemId)
    {
        ItemInfo info = GetItemInfo(itemId);
        if (info != null)
        {
            return info.type;
        }
        if (itemId != null && itemId.StartsWith("Equip", StringComparison.Ordinal))
        {
            return ItemInfo.Type.Equip;
        }
        if (itemId != null && itemId.StartsWith("Fuwen", StringComparison.Ordinal))
        {
            return ItemInfo.Type.Fuwen;
        }
        return default(ItemInfo.Type);
    }

    /// <summary>
    /// The icon of the item: equipment by class, other items from the item icons.
    /// </summary>
    public static string GetItemIconPath(ItemInfo info)
    {
        if (info == null)
        {
            return string.Empty;
        }
        EquipItemInfo equip = info as EquipItemInfo;
        if (equip != null)
        {
            return ItemManager.GetEquipPhotoPath(equip);
        }
        return UtilTools.StringBuilder(ResourceDefine.IconItemPath, info.strPhoto);
    }

    public static string GetItemIconPath(string itemId)
    {
        return GetItemIconPath(GetItemInfo(itemId));
    }

    /// <summary>
    /// The slot an equipment type is worn in (EQUIPINDEXDEFINE); 0 for none.
    /// </summary>
    public static int GetEquipPosition(string strEquipType)
    {
        EQUIPINDEXDEFINE index;
        if (!string.IsNullOrEmpty(strEquipType) && Enum.TryParse(strEquipType, true, out index))
        {
            return (int)index;
        }
        return 0;
    }

    /// <summary>
    /// True when the job may wear it: iClasslimit lists up to three job digits (132: jobs 1, 3
    /// and 2); 0 lets every job.
    /// </summary>
    public static bool CheckSuitEquip(int job, int iClasslimit)
    {
        if (iClasslimit == 0)
        {
            return true;
        }
        for (int limit = iClasslimit; limit > 0; limit /= 10)
        {
            if (limit % 10 == job)
            {
                return true;
            }
        }
        return false;
    }

    public static List<object> GetEquipBaseProperty(string itemId, int quality)
    {
        EquipItemInfo equip = ItemManager.GetEquipItemInfo(itemId);
        if (equip == null)
        {
            return new List<object>();
        }
        return PackInfos(PropManager.GetEquipBasePropPack(QualityPack(equip.strBasePackage, quality)));
    }

    public static List<object> GetRedEquipBaseProperty(string redPackId)
    {
        return PackInfos(PropManager.GetRedEquipBasePropPack(redPackId));
    }

    public static List<object> GetRedEquipBaseProperty(PackItemInfo info)
    {
        return info != null ? GetRedEquipBaseProperty(info.redPackage.ToString()) : new List<object>();
    }

    /// <summary>
    /// The extra properties of the item: its own pack (addPackage).
    /// </summary>
    public static List<object> GetEquipExtraProp(PackItemInfo info)
    {
        return info != null ? PackInfos(PropManager.GetEquipAddPropPack(info.addPackage.ToString())) : new List<object>();
    }

    /// <summary>
    /// The range of each extra property, "lowest~highest": the add pack and the modify pack.
    /// </summary>
    public static List<object> GetEquipExtraPropRange(PackItemInfo info)
    {
        List<object> list = new List<object>();
        if (info == null)
        {
            return list;
        }
        PropPack low = PropManager.GetEquipAddPropPack(info.addPackage.ToString());
        PropPack high = PropManager.GetEquipModifyPropPack(info.modifyPackage);
        if (low == null)
        {
            return list;
        }
        foreach (string key in low.Keys)
        {
            float min = low.GetPropValue(key);
            if (min <= 0f)
            {
                continue;
            }
            float max = high != null && high.Contains(key) ? high.GetPropValue(key) : min;
            BasePackInfo packInfo = new BasePackInfo();
            packInfo.ValueName = key;
            packInfo.ValueNum = UtilTools.StringBuilder(min, "~", Math.Max(min, max));
            list.Add(packInfo);
        }
        return list;
    }

    /// <summary>
    /// The colour grade of each extra property of the item, by where it lies in the range of its
    /// equipment and quality.
    /// </summary>
    public static void GetEquipExtraPropColor(PackItemInfo info, ref Dictionary<string, EquExtraColorInfo> colors)
    {
        if (colors == null)
        {
            colors = new Dictionary<string, EquExtraColorInfo>();
        }
        EquipItemInfo equip = info != null ? ItemManager.GetEquipItemInfo(info.itemId) : null;
        if (equip == null)
        {
            return;
        }
        PropPack own = PropManager.GetEquipAddPropPack(info.addPackage.ToString());
        PropPack low = PropManager.GetEquipAddPropPack(QualityPack(equip.strAddPackage, info.quality));
        PropPack high = PropManager.GetEquipModifyPropPack(QualityPack(equip.strModifyLevel, info.quality));
        if (own == null)
        {
            return;
        }
        foreach (string key in own.Keys)
        {
            float value = own.GetPropValue(key);
            float min = low != null && low.Contains(key) ? low.GetPropValue(key) : 0f;
            float max = high != null && high.Contains(key) ? high.GetPropValue(key) : value;
            float rate = max > min ? (value - min) / (max - min) : 1f;
            EquExtraColorInfo color = new EquExtraColorInfo();
            color.mColorQuality = Math.Max(0, Math.Min(COLOR_GRADES - 1, (int)(rate * COLOR_GRADES)));
            colors[key] = color;
        }
    }

    /// <summary>
    /// What strengthening the item to the level adds.
    /// </summary>
    public static List<object> GetEquipStrengthenIncrementByLv(PackItemInfo info, int lv)
    {
        EquipItemInfo equip = info != null ? ItemManager.GetEquipItemInfo(info.itemId) : null;
        if (equip == null || lv <= 0)
        {
            return new List<object>();
        }
        return PackInfos(PropManager.GetEquipStrengthenPropPack((UtilTools.IntParse(equip.strStrPackage, 0) + lv).ToString()));
    }

    /// <summary>
    /// Every property of the item at the strengthen level: base, extra, red and strengthen added
    /// up by name.
    /// </summary>
    public static List<object> GetEquipValueById(PackItemInfo info, int strengthenLv)
    {
        if (info == null)
        {
            return new List<object>();
        }
        PropPack total = new PropPack();
        EquipItemInfo equip = ItemManager.GetEquipItemInfo(info.itemId);
        if (equip != null)
        {
            Add(total, PropManager.GetEquipBasePropPack(QualityPack(equip.strBasePackage, info.quality)));
            if (strengthenLv > 0)
            {
                Add(total, PropManager.GetEquipStrengthenPropPack((UtilTools.IntParse(equip.strStrPackage, 0) + strengthenLv).ToString()));
            }
        }
        Add(total, PropManager.GetEquipAddPropPack(info.addPackage.ToString()));
        if (info.redPackage > 0)
        {
            Add(total, PropManager.GetRedEquipBasePropPack(info.redPackage.ToString()));
        }
        return PackInfos(total);
    }

    public static List<object> GetJewelBaseProperty(string itemId)
    {
        JewelItemInfo jewel = ItemManager.GetJewelItemInfo(itemId);
        return jewel != null ? PackInfos(PropManager.GetJewelBasePropPack(jewel.strBasePackage)) : new List<object>();
    }

    public static List<object> GetSoulBaseProperty(string soulId)
    {
        SoulItemInfo soul = ItemManager.GetSoulItemInfo(soulId);
        return soul != null ? PackInfos(PropManager.GetSoulBasePropPack(soul.strBasePackage)) : new List<object>();
    }

    static string QualityPack(string strPackage, int quality)
    {
        return (UtilTools.IntParse(strPackage, 0) + quality * QUALITY_STEP).ToString();
    }

    static void Add(PropPack total, PropPack pack)
    {
        if (pack != null)
        {
            foreach (string key in pack.Keys)
            {
                total.AddPropValue(key, pack.GetPropValue(key));
            }
        }
    }

    /// <summary>
    /// The pack's properties above 0, as BasePackInfo rows.
    /// </summary>
    public static List<object> PackInfos(PropPack pack)
    {
        List<object> list = new List<object>();
        if (pack == null)
        {
            return list;
        }
        foreach (string key in pack.Keys)
        {
            float value = pack.GetPropValue(key);
            if (value > 0f)
            {
                BasePackInfo info = new BasePackInfo();
                info.ValueName = key;
                info.ValueNum = value.ToString();
                list.Add(info);
            }
        }
        return list;
    }
}
