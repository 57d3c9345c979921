/*
 * Serves item-related configuration to the client. Init reads the ItemBox XML into a static map of
 * box capacities. The other static methods answer lookups by scanning tables that ConfigManager
 * already holds: item, equipment, jewel, soul, title, fashion, merge and button tables. Most
 * lookups return the first matching row, or null or an empty string when the table is missing or
 * nothing matches, and several of them log a warning. Equipment icon paths are built from a
 * three-digit class limit and the current role's job, and the predicates at the end build on these
 * lookups.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using TinyBinaryXml;

/// <summary>
/// 物品数据管理
/// </summary>
public class ItemManager
{
    // What CreateTeamPanel opens for a team item (TeamOrSignal.type): 1 the call for help, 2 a team.
    public enum OpenPanelType
    {
        OPEN_SIGN = 1,
        OPEN_TEAM = 2,
    }

    //物品基础信息
    static private Dictionary<string, ItemInfo> mItemDatas = new Dictionary<string, ItemInfo>();
    //物品脚本触发信息
    static private Dictionary<string, List<string>> mItemScriptData = new Dictionary<string, List<string>>();

    /// <summary>
    /// Box capacity per ItemBox row ID, taken from the row's MaxUse attribute; it is filled only by
    /// Init and emptied at the start of each Init.
    /// </summary>
    static private Dictionary<string, int> mBoxOccupy = new Dictionary<string, int>();

    // 初始化配置表数据
    static public void Init(Action completeCallback)
    {
        // Both maps are cleared so a repeated Init starts empty; mBoxOccupy is refilled only
        // inside the load callback below.
        mItemDatas.Clear();
        mBoxOccupy.Clear();

        // One file is expected, and its done flag lives in a one-element array so the lambda can
        // set it and the completion check can read it.
        int xmlNum = 1;
        bool[] loadStatus = { false };
        
        // 宝箱包裹容量
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "ItemBox"), false,
            (args) =>
            {
                TextAsset textAsset = args[0] as TextAsset;
                if (textAsset != null)
                {
                    TbXmlNode xmlDoc = TbXml.Load(textAsset.bytes).docNode;
                    List<TbXmlNode> xmlNodes = xmlDoc.GetNodes("Object/Property");

                    if (xmlNodes != null)
                    {
                        for (int i = 0, max = xmlNodes.Count; i < max; ++i)
                        {
                            TbXmlNode node = xmlNodes[i];

                            string key = node.GetStringValue("ID");
                            int val = node.GetIntValue("MaxUse", 0);

                            // Rows are keyed by their ID string, and a later row with the same ID
                            // overwrites the earlier value: two rows "A" with MaxUse 3 and then 5
                            // leave A mapped to 5.
                            if (!mBoxOccupy.ContainsKey(key))
                            {
                                mBoxOccupy.Add(key, val);
                            }
                            else
                            {
                                mBoxOccupy[key] = val;
                            }
                        }
                    }
                    else
                    {
                        LogSystem.LogWarning("Xml node error , not found Property Node in ItemBox!");
                    }
                }
                else
                {
                    LogSystem.LogWarning("Config error , not found ItemBox!");
                }

                // The flag is set on every path, including a missing asset or missing Property
                // nodes, so the file counts as loaded once the callback runs.
                loadStatus[0] = true;

                // The asset is released after parsing; only the extracted strings and ints stay in
                // mBoxOccupy.
                ResourceManager.UnloadAsset(args);

                UtilTools.OnStringFileLoaded(completeCallback, xmlNum, loadStatus);
            }, null);
    }

    // 装备图标路径
    static public string GetEquipPhotoPath(EquipItemInfo info)
    {
        if ( info == null )
        {
            return null;
        }

        // Weapon and Wing icons sit directly under the equipment icon folder, with no job
        // subfolder.
        if ( info.strEquipType.Equals("Weapon") )
        {
            return UtilTools.StringBuilder(ResourceDefine.IconEquipPath, info.strPhoto);
        }
        else if(info.strEquipType.Equals("Wing"))
        {
            return UtilTools.StringBuilder(ResourceDefine.IconEquipPath, info.strPhoto);
        }

        // The class limit is split into its hundreds, tens and units digits, and each digit is
        // compared with the role's job below. For 213 the three results are 2, 1 and 3; for 30
        // they are 0, 3 and 0.
        int cacleResult1 = info.iClasslimit / 100;
        int cacleResult2 = (info.iClasslimit - cacleResult1 * 100) / 10;
        int cacleResult3 = (info.iClasslimit - cacleResult1 * 100 - cacleResult2 * 10) % 10;
        int myJob = 0;
        // If there is a current role and its job equals any of the three digits, that job's folder
        // is used. For example, limit 213 with job 1 gives IconEquipPath + "1/" + photo.
        if (ObjectManager.mRole != null)
        {
            myJob = ObjectManager.mRole.job;
            if (myJob == cacleResult1 || myJob == cacleResult2 || myJob == cacleResult3)
            {
                return UtilTools.StringBuilder(ResourceDefine.IconEquipPath, myJob, "/", info.strPhoto);
            }
        }

        // Without a role or a matching job, the first nonzero digit from the hundreds place down
        // picks the folder. Limit 30 with role job 1 falls through to the tens digit and gives
        // "3/". When the first two digits are zero, the units digit is used even if it is zero
        // too.
        if (cacleResult1 > 0)
        {
            return UtilTools.StringBuilder(ResourceDefine.IconEquipPath, cacleResult1, "/", info.strPhoto);
        }
        else if (cacleResult2 > 0)
        {
            return UtilTools.StringBuilder(ResourceDefine.IconEquipPath, cacleResult2, "/", info.strPhoto);
        }
        else
        {
            return UtilTools.StringBuilder(ResourceDefine.IconEquipPath, cacleResult3, "/", info.strPhoto);
        }
    }

    // 获取职业字符
    static public int GetIndexByJob(int job, int classlimit)
    {
        // Returns the 1-based position, counted from the left of the decimal text, of the first
        // digit equal to job, or -1 when no digit matches. Leading zeros are not part of the text,
        // so limit 23 with job 2 gives 1, whereas GetEquipPhotoPath reads 23 as hundreds 0, tens
        // 2, units 3.
        string str = classlimit.ToString();

        for (int i = 0, max = str.Length; i < max; ++i)
        {
            int index = str[i] - '0';
            if (index == job)
            {
                return i + 1;
            }
        }

        return -1;
    }

    // 获取对应物品按钮显示的文字
    static public string GetItemBtnName(string typeId)
    {
        // Scans the item button table for the first row whose ItemType equals typeId. A missing
        // table or no match logs a warning and yields an empty string, never null.
        ItemBtnList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_ITEMBTN) as ItemBtnList;
        if (vo != null)
        {
            ItemBtnVo[] btnVos = vo.list;
            if (btnVos != null)
            {
                for (int i = 0; i < btnVos.Length; ++i)
                {
                    if (btnVos[i].ItemType == typeId)
                    {
                        return btnVos[i].BtnName;
                    }
                }
            }
        }
        

        LogSystem.LogWarning("ItemManager::GetItemBtnName Error : typeId = ", typeId);

        return string.Empty;
    }

    // 获取可用于合成的所有碎片信息
    static public MergeItemInfo GetMergeInfo(string id)
    {
        // Returns the first merge entry whose ID matches; it returns null with a warning when the
        // table is missing or nothing matches.
        MergeItemInfoList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PARTITEMCLIENT) as MergeItemInfoList;
        if (vo != null)
        {
            MergeItemInfo[] mergeInfos = vo.list;
            if (mergeInfos != null)
            {
                for (int i = 0; i < mergeInfos.Length; ++i)
                {
                    if (mergeInfos[i].ID == id)
                    {
                        return mergeInfos[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("ItemManager::GetMergeInfo Error : id = ", id);

        return null;
    }

    // 获取物品信息
    static public ItemInfo GetItemInfo(string strID)
    {
        // Reads the same item client table as GetItemScriptInfo, not mItemDatas, and returns the
        // first row whose strID matches as an ItemInfo, or null with a warning on a miss.
        // GetCuiLianVal, and through it IsCuiQuItem, rely on this lookup.
        ItemclientDataList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_ITEMCLIENT_SCRIPTINFO) as ItemclientDataList;
        if (vo != null)
        {
            ItemclientDataVo[] itemInfos = vo.list;
            if (itemInfos != null)
            {
                for (int i = 0, max = itemInfos.Length; i < max; ++i)
                {
                    if (itemInfos[i].strID.Equals(strID))
                    {
                        return itemInfos[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("ItemManager::GetItemInfo Error : id = ", strID);

        return null;
    }

    // 获取脚本触发的物品信息
    static public List<string> GetItemScriptInfo(string script)
    {
        // Collects the IDs of every row whose strScript equals script, in table order.
        List<string> itemIds = new List<string>();

        ItemclientDataList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_ITEMCLIENT_SCRIPTINFO) as ItemclientDataList;
        if (vo != null)
        {
            ItemclientDataVo[] itemInfos = vo.list;
            if (itemInfos != null)
            {
                for (int i = 0, max = itemInfos.Length; i < max; ++i)
                {
                    if (itemInfos[i].strScript.Equals(script))
                    {
                        itemIds.Add(itemInfos[i].strID);
                    }
                }

                // With the table loaded, a script that no row uses gives an empty list. Null, with
                // a warning, comes back only when the table or its list is missing.
                return itemIds;
            }
        }

        LogSystem.LogWarning("ItemManager::GetItemScriptInfo Error : id = ", script);

        return null;
    }

    // 装备信息
    static public EquipItemInfo GetEquipItemInfo(string strID)
    {
        // Unlike most lookups here, a miss returns null without a warning, so IsFaBao can be asked
        // about ids that are not equipment without logging anything.
        EquipclientDataList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EQUIP_CLIENT) as EquipclientDataList;
        if (vo != null)
        {
            EquipItemInfo[] equipInfos = vo.list;
            if (equipInfos != null)
            {
                for (int i = 0, max = equipInfos.Length; i < max; ++i)
                {
                    if (equipInfos[i].strID.Equals(strID))
                    {
                        return equipInfos[i];
                    }
                }
            }
        }

        return null;
    }

    // 宝珠信息
    static public JewelItemInfo GetJewelItemInfo(string strID)
    {
        // A miss returns null without a warning.
        JewelList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_JEWEL) as JewelList;
        if (vo != null)
        {
            JewelItemInfo[] jewelInfos = vo.list;
            if (jewelInfos != null)
            {
                for (int i = 0, max = jewelInfos.Length; i < max; ++i)
                {
                    if (jewelInfos[i].strID == strID)
                    {
                        return jewelInfos[i];
                    }
                }
            }
        }

        return null;
    }

    // 元魂信息
    static public SoulItemInfo GetSoulItemInfo(string strID)
    {
        SoulItemInfoList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SOUL) as SoulItemInfoList;
        if (vo != null)
        {
            SoulItemInfo[] soulInfos = vo.list;
            if (soulInfos != null)
            {
                for (int i = 0, max = soulInfos.Length; i < max; ++i)
                {
                    if (soulInfos[i].strID == strID)
                    {
                        return soulInfos[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("ItemManager::GetSoulItemInfo Error : strID = ", strID);

        return null;
    }

    // 称号id
    static public List<string> GetAllDesignationID()
    {
        // Returns every title ID in table order; a missing table gives an empty list, never null.
        List<string> titleIds = new List<string>();
        DesignationDataInfoList info = ConfigManager.GetVoList(ResourceDefine.XMLPATH_DESIGNATION) as DesignationDataInfoList;
        if (info != null)
        {
            DesignationDataInfo[] infoArray = info.list;
            if (infoArray != null)
            {
                for (int i = 0; i < infoArray.Length; i++)
                {
                    titleIds.Add(infoArray[i].TitleID);
                }
            }
        }
        return titleIds;
    }
    // 根据ID获得称号数据
    static public DesignationDataInfo GetDesignationDataByID(string strID)
    {
        DesignationDataInfoList info = ConfigManager.GetVoList(ResourceDefine.XMLPATH_DESIGNATION) as DesignationDataInfoList;
        if (info != null)
        {
            DesignationDataInfo[] infoArray = info.list;
            if (infoArray != null)
            {
                for (int i = 0; i < infoArray.Length; ++i)
                {
                    if (infoArray[i].TitleID == strID)
                    {
                        return infoArray[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("ItemManager::GetDesignationDataByID Error : strID = ", strID);

        return null;
    }

    //返回所有的时装数据
    static public FashionInfo[] GetAllFashionData()
    {
        // Returns the fashion table's array as ConfigManager holds it, or null when the table
        // isn't loaded; the array itself may also be null.
        FashionInfoList info = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FASHION) as FashionInfoList;
        if (info != null)
        {
            return info.list;
        }
        return null;
    }
    //通过ID取时装数据
    static public FashionInfo GetFashionDataByID(string strID)
    {
        FashionInfoList info = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FASHION) as FashionInfoList;
        if (info != null)
        {
            FashionInfo[] infoArray = info.list;
            if (infoArray != null)
            {
                for (int i = 0; i < infoArray.Length; ++i)
                {
                    if (infoArray[i].ID == strID)
                    {
                        return infoArray[i];
                    }
                }
            }
        }
        LogSystem.LogWarning("ItemManager::GetFashionDataByID Error : id = ", strID);

        return null;
    }

    //返回是否为法宝
    static public bool IsFaBao(string strID)
    {
        // True only for an equipment row whose type is "Wing", the same type that gets a flat icon
        // path in GetEquipPhotoPath; ids with no equipment row give false.
        EquipItemInfo info = GetEquipItemInfo(strID);
        if (info != null && info.strEquipType.Equals("Wing"))
        {
            return true;
        }
        return false;
    }

    //返回是否红装
    static public bool IsRedEquip(Item info)
    {
        if (info == null) return false;
        // Only PackItemInfo carries redPackage, so any other kind of Item is never red; a
        // redPackage of 0 or below also means not red.
        PackItemInfo packItem = info as PackItemInfo;
        if (packItem == null) return false;
        return packItem.redPackage > 0;
    }

    //获取淬炼的数值
    static public int GetCuiLianVal(string fItemId)
    {
        // Uses the item's mCuiLianPrice as the tempering value. An unknown id, or a price of 0 or
        // below, gives 0, and an unknown id also logs GetItemInfo's warning.
        ItemInfo info = GetItemInfo(fItemId);
        if (info != null && info.mCuiLianPrice > 0)
        {
            return info.mCuiLianPrice;
        }
        return 0;
    }

    //是否是可淬炼材料
    static public bool IsCuiQuItem(string fItemId)
    {
        // True exactly when GetCuiLianVal is positive, since it returns either a positive price or
        // 0.
        if (GetCuiLianVal(fItemId) != 0)
        {
            return true;
        }
        return false;
    }
}
