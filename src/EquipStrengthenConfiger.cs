/*
 * Loads and answers queries about equipment upgrade limits. Init starts three asynchronous XML
 * loads. Two of them fill static strengthen-limit and jewel-limit tables keyed by equipment level,
 * and the third fills a lookup keyed by AddItem id. Each load callback sets its own slot in a
 * shared flag array and reports to UtilTools.OnStringFileLoaded along with completeCallback. The
 * CanStren methods and GetEquipStrenMaxLv read those tables, so they give their empty-table
 * answers until the loads have filled them. The Get...Config methods instead scan lists fetched
 * from ConfigManager on every call and return the first match or null.
 */
using TinyBinaryXml;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Equip Strengthen configer
/// </summary>
public class EquipStrengthenConfiger
{
    /// <summary>
    /// The number of asynchronous loads Init starts; it sizes the flag array and is passed along
    /// with it each time a load reports.
    /// </summary>
    const int configSum = 3;
    //equip strengthen max Level
    static Dictionary<int, StrenLvRestrict> strenRestrictInfo = new Dictionary<int, StrenLvRestrict>();
    //equip mount max Level
    static Dictionary<int, StrenLvRestrict> jewelRestrictInfo = new Dictionary<int, StrenLvRestrict>();
    /// <summary>
    /// 装备洗练属性
    /// </summary>
    static Dictionary<string, RedChangeSoulAddData> redChangeSoulAddDic = new Dictionary<string, RedChangeSoulAddData>();

    /// <summary>
    /// init strengthen restrict info
    /// </summary>
    public static void Init(System.Action completeCallback)
    {
        // One flag per load, shared by all three callbacks: slot 0 is the strengthen table, slot 1
        // the jewel table and slot 2 the AddItem lookup.
        bool[] loadStatus = new bool[configSum];

        ResourceManager.LoadAsset(ResourceDefine.XMLPath + ("build_str_level_config"), false, delegate(VarStore param)
        {
            if (param != null)
            {
                TextAsset text = param[0] as TextAsset;

                if (text != null)
                {
                    // The table is cleared only once new text is in hand, so a load that returns
                    // no asset or no text leaves the previous contents in place.
                    strenRestrictInfo.Clear();

                    TbXmlNode docNode = TbXml.Load(text.bytes).docNode;

                    // Each Object/Property node is one equipment-level row. A missing attribute
                    // reads as 0, so a row without Level is stored under key 0.
                    List<TbXmlNode> nodes = docNode.GetNodes("Object/Property");
                    for (int i = 0; i < nodes.Count; ++i)
                    {
                        TbXmlNode node = nodes[i];

                        StrenLvRestrict restrict = new StrenLvRestrict();

                        restrict.equipLv = node.GetIntValue("Level",0);
                        restrict.orangeMax = node.GetIntValue("Orange", 0);
                        restrict.purpleMax = node.GetIntValue("Purple", 0);
                        restrict.blueMax = node.GetIntValue("Blue", 0);
                        restrict.greenMax = node.GetIntValue("Green", 0);
                        restrict.redMax = node.GetIntValue("Red", 0);

                        // When two rows share a Level, the first one read is kept and later ones
                        // are ignored.
                        if (!strenRestrictInfo.ContainsKey(restrict.equipLv))
                        {
                            strenRestrictInfo.Add(restrict.equipLv,restrict);
                        }
                    }
                }
                else
                {
                    LogSystem.LogWarning("EquipStrengthenConfiger::build_str_level_config data Error!!");
                }

                // The asset is released in both the parsed and the missing-text branch, after
                // parsing has finished with its bytes.
                ResourceManager.UnloadAsset(param);
                
            }
            else
            LogSystem.LogWarning("EquipStrengthenConfiger::build_str_level_config data Error!!");

            // The flag is set even when the asset failed to load, so a failed load is recorded the
            // same way as a successful one.
            loadStatus[0] = true;
            UtilTools.OnStringFileLoaded(completeCallback, configSum, loadStatus);
        }, null);


        ResourceManager.LoadAsset(ResourceDefine.XMLPath + ("build_jewel_level_config"), false, delegate(VarStore param)
        {
            if (param != null)
            {
                TextAsset text = param[0] as TextAsset;

                if (text != null)
                {
                    // Same layout as the strengthen table, but no Red column is read, so redMax
                    // stays 0 in every jewel row.
                    jewelRestrictInfo.Clear();

                    TbXmlNode docNode = TbXml.Load(text.bytes).docNode;

                    List<TbXmlNode> nodes = docNode.GetNodes("Object/Property");
                    for (int i = 0; i < nodes.Count; ++i)
                    {
                        TbXmlNode node = nodes[i];

                        StrenLvRestrict restrict = new StrenLvRestrict();

                        restrict.equipLv = node.GetIntValue("Level", 0);
                        restrict.orangeMax = node.GetIntValue("Orange", 0);
                        restrict.purpleMax = node.GetIntValue("Purple", 0);
                        restrict.blueMax = node.GetIntValue("Blue", 0);
                        restrict.greenMax = node.GetIntValue("Green", 0);

                        if (!jewelRestrictInfo.ContainsKey(restrict.equipLv))
                        {
                            jewelRestrictInfo.Add(restrict.equipLv, restrict);
                        }
                    }
                }
                else
                {
                    LogSystem.LogWarning("EquipStrengthenConfiger::build_jewel_level_config data Error!!");
                }

                ResourceManager.UnloadAsset(param);
                
            }
            else
            LogSystem.LogWarning("EquipStrengthenConfiger::build_jewel_level_config data Error!!");

            loadStatus[1] = true;
            UtilTools.OnStringFileLoaded(completeCallback, configSum, loadStatus);
        }, null);


        ResourceManager.LoadAsset(ResourceDefine.XMLPath + ("redequip_common_config"), false, delegate(VarStore param)
        {
            if (param != null)
            {
                TextAsset text = param[0] as TextAsset;

                if (text != null)
                {
                    // Cleared only after the text is present, as with the other two tables.
                    redChangeSoulAddDic.Clear();
                    TbXmlNode docNode = TbXml.Load(text.bytes).docNode;

                    List<TbXmlNode> nodes = docNode.GetNodes("Object/Property");
                    for (int i = 0; i < nodes.Count; ++i)
                    {
                        TbXmlNode node = nodes[i];

                        RedChangeSoulAddData data = new RedChangeSoulAddData();

                        data.AddItem = node.GetStringValue("AddItem");

                        // Only the AddItem attribute is taken from each row. Rows with no AddItem
                        // are skipped, and a repeated id keeps its first row.
                        if (data.AddItem != null && !redChangeSoulAddDic.ContainsKey(data.AddItem))
                        {
                            redChangeSoulAddDic.Add(data.AddItem, data);
                        }
                    }
                }
                else
                {
                    LogSystem.LogWarning("EquipStrengthenConfiger::redequip_common_config data Error!!");
                }

                ResourceManager.UnloadAsset(param);
                
            }
            else
            LogSystem.LogWarning("EquipStrengthenConfiger::redequip_common_config data Error!!");


            loadStatus[2] = true;
            UtilTools.OnStringFileLoaded(completeCallback, configSum, loadStatus);
        }, null);
    }

    /// <summary>
    /// Get Strengthen Info
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static EquipStrengthenData GetStrengthenInfo(int level)
    {
        // Scans the strengthen list on every call and returns the first entry whose toLevel equals
        // level. A missing list, a null array or no match logs a warning and returns null.
        DataList vlist = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EQUIP_STRENGTHEN) as DataList;

        if (vlist != null)
        {
            EquipStrengthenData[] strengthenDatas = vlist.list;

            if (strengthenDatas != null)
            {
                for (int i = 0; i < strengthenDatas.Length; ++i)
                {
                    if (strengthenDatas[i].toLevel == level)
                    {
                        return strengthenDatas[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("ItemManager::GetStrengthenInfo Error : level = ", level);
        return null;
    }

    /// <summary>
    /// Can the Equip streng
    /// </summary>
    /// <param name="equipLv"></param>
    /// <param name="quality"></param>
    /// <param name="boxLv"></param>
    /// <returns></returns>
    public static bool CanStrenEquip(int equipLv, int quality, int boxLv, ref string desc)
	{
	    // An empty or not-yet-filled table sets no limit, so any strengthen is allowed until
	    // Init's load has filled it.
	    if (strenRestrictInfo == null || strenRestrictInfo.Count == 0)
	    {
            return true;
	    }
        // Once the table is loaded, an equipment level with no row refuses the strengthen.
        if (!strenRestrictInfo.ContainsKey(equipLv)) return false;
        StrenLvRestrict strenRestrict = strenRestrictInfo[equipLv];
        int maxLv = 0;
        // Quality values outside the five cases, such as 5, leave maxLv at 0, so any boxLv of 0 or
        // more is refused.
        switch (quality)
        {
            case (int)EquipQualityType.lv: //绿色
                maxLv = strenRestrict.greenMax;
                break;

            case (int)EquipQualityType.lan: //蓝色
                maxLv = strenRestrict.blueMax;
                break;

            case (int)EquipQualityType.zi: //紫色
                maxLv = strenRestrict.purpleMax;
                break;

            case (int)EquipQualityType.cheng: //橙色
                maxLv = strenRestrict.orangeMax;
                break;
            case (int)EquipQualityType.hong: //红色
                maxLv = strenRestrict.redMax;
                break;
        }

        // boxLv must be strictly below the cap. For example, with blueMax 10 and quality lan,
        // boxLv 9 passes and boxLv 10 fails.
        if (boxLv >= maxLv)
        {
            return false;
        }

        return true;
	}

    /// <summary>
    /// 装备能强化最大等级
    /// </summary>
    /// <param name="equipItemId"></param>
    /// <param name="quality"></param>
    /// <returns></returns>
    public static int GetEquipStrenMaxLv(string equipItemId,  int quality)
    {
        // Unlike CanStrenEquip, an empty table here yields 0 rather than allowing everything. An
        // unknown item id also yields 0.
        EquipItemInfo itemInfo = ItemManager.GetEquipItemInfo(equipItemId);

        if (itemInfo == null)
        {
            return 0;
        }

        if (strenRestrictInfo == null || strenRestrictInfo.Count == 0)
        {
            return 0;
        }

        int maxLv = 0;

        //如果是翅膀
        if (itemInfo.iItemType == (int)GameDefine_Globe.PACK_TYPE_EQUIP.ET_WING)
        {
            CRoleObject roleObj = ObjectManager.mRole;
            if (roleObj != null)
            {
                maxLv = roleObj.mLevel;
            }

        }
        else
        {

            // Other items are looked up by their own iLimitLevel, not by a level passed in. A
            // missing row or an unmatched quality gives 0.
            if (!strenRestrictInfo.ContainsKey(itemInfo.iLimitLevel)) return 0;
            StrenLvRestrict strenRestrict = strenRestrictInfo[itemInfo.iLimitLevel];

            switch (quality)
            {
                case (int)EquipQualityType.lv: //绿色
                    maxLv = strenRestrict.greenMax;
                    break;

                case (int)EquipQualityType.lan: //蓝色
                    maxLv = strenRestrict.blueMax;
                    break;

                case (int)EquipQualityType.zi: //紫色
                    maxLv = strenRestrict.purpleMax;
                    break;

                case (int)EquipQualityType.cheng: //橙色
                    maxLv = strenRestrict.orangeMax;
                    break;
                case (int)EquipQualityType.hong: //红色
                    maxLv = strenRestrict.redMax;
                    break;
            }
        }
        return maxLv;
    }

    /// <summary>
    /// Can the Equip streng Jewel
    /// </summary>
    /// <param name="equipLv"></param>
    /// <param name="quality"></param>
    /// <param name="boxLv"></param>
    /// <returns></returns>
    public static bool CanStrenEquipJewel(int equipLv, int quality, int boxLv, ref string desc)
    {
        // Mirrors CanStrenEquip against the jewel table: an empty table allows the upgrade, and a
        // missing level refuses it.
        if (jewelRestrictInfo == null || jewelRestrictInfo.Count == 0)
        {
            return true;
        }
        if (!jewelRestrictInfo.ContainsKey(equipLv)) return false;
        StrenLvRestrict strenRestrict = jewelRestrictInfo[equipLv];
        int maxLv = 0;
        // There is no hong case here, so quality hong, like any other unmatched value, leaves
        // maxLv at 0 and is refused.
        switch (quality)
        {
            case (int)EquipQualityType.lv: //绿色
                maxLv = strenRestrict.greenMax;
                break;

            case (int)EquipQualityType.lan: //蓝色
                maxLv = strenRestrict.blueMax;
                break;

            case (int)EquipQualityType.zi: //紫色
                maxLv = strenRestrict.purpleMax;
                break;

            case (int)EquipQualityType.cheng: //橙色
                maxLv = strenRestrict.orangeMax;
                break;
        }

        if (boxLv >= maxLv)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Get Cast Config By Equip
    /// </summary>
    /// <param name="equipID"></param>
    /// <returns></returns>
    public static CastConfigData GetCastConfigByEquip(string equipID)
    {
        // Scans the forging list for the first entry whose MaterialEquip matches. A miss returns
        // null without logging, unlike the output-side lookup below.
        CastConfigDataList vlist = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EQUIP_FORGING) as CastConfigDataList;

        if (vlist != null)
        {
            CastConfigData[] castDatas = vlist.list;

            if (castDatas != null)
            {
                for (int i = 0; i < castDatas.Length; ++i)
                {
                    if (castDatas[i].MaterialEquip == equipID)
                    {
                        return castDatas[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Get Cast Config By OutEquip
    /// </summary>
    /// <param name="outEquipID"></param>
    /// <returns></returns>
    public static CastConfigData GetCastConfigByOutEquip(string outEquipID)
    {
        // The same scan keyed on OutputEquip; a miss logs a warning before returning null.
        CastConfigDataList vlist = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EQUIP_FORGING) as CastConfigDataList;

        if (vlist != null)
        {
            CastConfigData[] castDatas = vlist.list;

            if (castDatas != null)
            {
                for (int i = 0; i < castDatas.Length; ++i)
                {
                    if (castDatas[i].OutputEquip == outEquipID)
                    {
                        return castDatas[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("GameObjectManager::GetEffectBatch Error : OutputEquip = ", outEquipID);
        return null;
    }

    /// <summary>
    /// 根据升星前的ID获取装备升星配置
    /// </summary>
    /// <param name="equipID"></param>
    /// <returns></returns>
    public static RedCastConfigData GetRedCastConfigByEquipID(string equipID)
    {
        // Returns the first star-up entry whose Equip equals equipID, whatever its StarLevel, and
        // logs a warning when none matches.
        RedCastConfigDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_REDEQUIP_STAR) as RedCastConfigDataList;
        if (list != null)
        {
            RedCastConfigData[] dataArray = list.list;
            if (dataArray != null)
            {
                for (int i = 0; i < dataArray.Length; i++)
                {
                    if (dataArray[i].Equip == equipID)
                    {
                        return dataArray[i];
                    }
                }
            }
        }
        LogSystem.LogWarning("EquipStrengthenConfiger::GetRedCastConfigByEquipID Error : equipID = ", equipID);
        return null;
    }
    /// <summary>
    /// 根据升星后的ID和星级获取装备升星配置
    /// </summary>
    /// <param name="outEuquipID"></param>
    /// <param name="starLv">升到几星</param>
    /// <returns></returns>
    public static RedCastConfigData GetRedCastConfigByRedPackage(string outEuquipID, int starLv)
    {
        // Both Equip and StarLevel must match, so passing an id with 3 returns only that id's
        // entry for star level 3. A miss returns null without logging.
        RedCastConfigDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_REDEQUIP_STAR) as RedCastConfigDataList;
        if (list != null)
        {
            RedCastConfigData[] dataArray = list.list;
            if (dataArray != null)
            {
                for (int i = 0; i < dataArray.Length; i++)
                {
                    if (dataArray[i].Equip == outEuquipID && dataArray[i].StarLevel == starLv)
                    {
                        return dataArray[i];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 根据进炼前的ID获取符文洗练配置
    /// </summary>
    /// <param name="equipID"></param>
    /// <returns></returns>
    public static RedChangeSoulConfigData GetRedChangeSoulConfigByEquipID(string equipID)
    {
        // Returns the first change-soul entry whose Equip equals equipID, or logs a warning and
        // returns null.
        RedChangeSoulConfigDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_REDEQUIP_CHANGE_SOUL) as RedChangeSoulConfigDataList;
        if (list != null)
        {
            RedChangeSoulConfigData[] dataArray = list.list;
            if (dataArray != null)
            {
                for (int i = 0; i < dataArray.Length; i++)
                {
                    if (dataArray[i].Equip == equipID)
                    {
                        return dataArray[i];
                    }
                }
            }
        }
        LogSystem.LogWarning("EquipStrengthenConfiger::GetRedChangeSoulConfigByEquipID Error : equipID = ", equipID);
        return null;
    }

    /// <summary>
    /// 根据进炼散件ID获取洗炼属性道具配置
    /// </summary>
    /// <param name="equipID"></param>
    /// <returns></returns>
    public static RedChangeSoulAddData GetRedChangeSoulAddByEquipID(string equipID)
    {
        RedChangeSoulAddData data = null;
        // Reads the dictionary filled by Init, so the result is null until that load has finished
        // and for any id it does not hold.
        redChangeSoulAddDic.TryGetValue(equipID, out data);
        return data;
    }

    /// <summary>
    /// 强化上限
    /// </summary>
    private class StrenLvRestrict
    {
        /// <summary>
        /// This default of 1 is always overwritten by the parsed Level, which itself falls back to
        /// 0.
        /// </summary>
        public int equipLv = 1;
        public int orangeMax;
        public int purpleMax;
        public int blueMax;
        public int greenMax;
        /// <summary>
        /// Set only when filling the strengthen table; the jewel load never writes it.
        /// </summary>
        public int redMax;
    }
    /// <summary>
    /// 装备品质
    /// </summary>
    public enum EquipQualityType : int
    {
        /// <summary>
        /// 绿
        /// </summary>
        lv = 1,
        /// <summary>
        /// 蓝
        /// </summary>
        lan = 2,
        /// <summary>
        /// 紫
        /// </summary>
        zi = 3,
        /// <summary>
        /// 橙
        /// </summary>
        cheng = 4,
        /// <summary>
        /// 红
        /// </summary>
        hong = 6,
    }
    /// <summary>
    /// Holds only the AddItem id, which is also its key in the lookup built by Init.
    /// </summary>
    public class RedChangeSoulAddData
    {
        /// <summary>
        /// 装备ID
        /// </summary>
        public string AddItem;

    }
}
