/*
 * Static lookups over configuration lists from ConfigManager: partner level rows, character
 * appearance rows and fashion phantom rows. Each method fetches its list again on every call and
 * scans it in order, returning the first match. When the list cannot be fetched or nothing
 * matches, it returns null, 0, false or an empty list. The fashion filters and IsChangedAppearance
 * read ObjectManager.mRole, so they need a current role.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDataManager
{
    /// <summary>
    /// True when any row of the level-property list has an id equal to level. Null rows are
    /// skipped, and a list that cannot be fetched gives false.
    /// </summary>
    public static bool ContainsKey(int level)
    {
        PartnerLevelDataVoList dataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEVELPROP) as PartnerLevelDataVoList;
        if (dataList != null)
        {
            foreach (CharacterPartnerLevelData data in dataList.list)
            {
                if (data != null && data.id == level)
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Finds the first row whose id equals level and returns its str field for type 1 or its ing
    /// field for any other type; type 2, for example, returns ing. Returns 0 when no row matches,
    /// so a caller cannot tell that case from a configured 0.
    /// </summary>
    public static int GetPartnerMaxCount(int level, int type)
    {
        PartnerLevelDataVoList dataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEVELPROP) as PartnerLevelDataVoList;
        if (dataList != null)
        {
            foreach (CharacterPartnerLevelData data in dataList.list)
            {
                if (data.id == level)
                {
                    if (type == 1)
                    {
                        return data.str;
                    }
                    else
                    {
                        return data.ing;
                    }
                }
            }
        }
        return 0;
    }

    public static CharacterappearanceDataVo[] GetAppearanceData()
    {
        // Returns the config list's own array, so callers share it rather than getting a copy.
        // Returns null when the list cannot be fetched.
        CharacterappearanceDataList dataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CHARACTER_APPEARANCE) as CharacterappearanceDataList;
        if (dataList != null)
        {
            return dataList.list;
        }
        return null;
    }

    public static CharacterappearanceDataVo GetAppearanceDataById(string strID)
    {
        CharacterappearanceDataList dataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CHARACTER_APPEARANCE) as CharacterappearanceDataList;
        // Searches by ID with ordinal string equality; the first match wins, and the result is
        // null when the list is empty or nothing matches.
        if (dataList != null && dataList.list.Length > 0)
        {
            for (int i = 0; i < dataList.list.Length; i++)
            {
                if (dataList.list[i].ID == strID)
                {
                    return dataList.list[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 获取时装幻形数据
    /// </summary>
    public static FashionphantomDataVo[] GetFashionPhantomData()
    {
        // Returns the config list's own array, or null when the fashion phantom list cannot be
        // fetched.
        FashionphantomDataList dataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FASHION_PHANTOM) as FashionphantomDataList;
        if (dataList != null)
        {
            return dataList.list;
        }
        return null;
    }

    /// <summary>
    /// 根据时装类型和槽位索引来获取时装数据，
    /// </summary>
    public static System.Collections.Generic.List<FashionphantomDataVo> GetFashionphantomDataByIndexAndType(string strEquipType, int nContainerIndex)
    {
        // Reads the role's job first, so ObjectManager.mRole must be set. A row is kept when its
        // ClassLimit contains the job text, its EquipType equals strEquipType and its EffectPos
        // equals nContainerIndex. The result is a new list, empty when nothing matches.
        string strJob = ObjectManager.mRole.job.ToString();
        System.Collections.Generic.List<FashionphantomDataVo> listDatas = new System.Collections.Generic.List<FashionphantomDataVo>();
        FashionphantomDataList dataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FASHION_PHANTOM) as FashionphantomDataList;
        if (dataList != null && dataList.list != null)
        {
            FashionphantomDataVo vo = null;
            for (int i = 0; i < dataList.list.Length; i++)
            {
                vo = dataList.list[i];
                if (vo.ClassLimit.Contains(strJob) && vo.EquipType == strEquipType && vo.EffectPos == nContainerIndex)
                {
                    listDatas.Add(dataList.list[i]);
                }
            }
        }
        return listDatas;
    }

    public static FashionphantomDataVo GetFashionphantomDataById(string strFashionId)
    {
        // Returns the first row whose ID equals strFashionId, or null.
        FashionphantomDataList dataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FASHION_PHANTOM) as FashionphantomDataList;
        if (dataList != null && dataList.list != null)
        {
            FashionphantomDataVo vo = null;
            for (int i = 0; i < dataList.list.Length; i++)
            {
                vo = dataList.list[i];
                if (vo.ID == strFashionId)
                {
                    return vo;
                }
            }
        }
        return null;
    }

    public static System.Collections.Generic.List<FashionphantomDataVo> GetFashionphantomDataByJob()
    {
        // Applies the same job test as GetFashionphantomDataByIndexAndType without the equip-type
        // and slot tests, and returns a new list each call.
        string strJob = ObjectManager.mRole.job.ToString();
        System.Collections.Generic.List<FashionphantomDataVo> listDatas = new System.Collections.Generic.List<FashionphantomDataVo>();
        FashionphantomDataList dataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FASHION_PHANTOM) as FashionphantomDataList;
        if (dataList != null && dataList.list != null)
        {
            FashionphantomDataVo vo = null;
            for (int i = 0; i < dataList.list.Length; i++)
            {
                vo = dataList.list[i];
                if (vo.ClassLimit.Contains(strJob))
                {
                    listDatas.Add(dataList.list[i]);
                }
            }
        }
        return listDatas;
    }

    public static bool IsChangedAppearance()
    {
        // Starts at 0 in case the property query leaves the value unset, then reports whether the
        // Appearance property equals 4.
        int appearance = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("Appearance", ref appearance);
        return appearance == 4;
    }
}
