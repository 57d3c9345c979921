/*
 * Loads talisman config tables and answers lookups over them. Init clears three static
 * dictionaries and reads maximum values from two lists cached by ConfigManager. It then starts
 * three asset loads; each callback fills one dictionary, marks its slot in loadStatus and calls
 * UtilTools.OnStringFileLoaded with the completion callback. Other tables are fetched on demand
 * through ConfigManager.GetVoList and searched linearly. Most keys are packed integers from
 * GameConfigManager.GenerateKey, so lookups must pass arguments in the same order the loaders
 * used.
 */
using System;
using System.Collections.Generic;
using TinyBinaryXml;

/// <summary>
/// One row of talisman_nirvana. CostItem and CostItemCount are split by GameConfigManager.PropItem
/// from one "id:count" string.
/// </summary>
public class FaBaoUpCloud
{
    public int ID;
    public int Job;
    public int Cloud;
    public string ItemID;

    public string CostItem;
    public int CostItemCount;
    public string NextItemID;
}

/// <summary>
/// One row of talisman_skill, stored under a key packed from Cloud, Order and the hash of EquipID.
/// </summary>
public class FaBaoSkillInfo
{
    public int ID;//IDï¼Œé…ç½®ç”¨
    public int Job;//èŒä¸š
    public string EquipID;//ç¥žå™¨ID
    public int Cloud;//å½“å‰é‡Œç¨‹ç¢‘
    public int Order;
    public string MagicSkillID;//æŠ€èƒ½ID
    public string UIdes;//UIæè¿°
}

/// <summary>
/// One row of the star suit table: a star count and its raw AddPackage string.
/// </summary>
public class FaBaoStarAll
{
    public int StarNum;
    public string strPropNum;
}

public class FaBaoConfigManager
{

    /// <summary>
    /// Keyed by GenerateKey(Cloud, Job).
    /// </summary>
    private static Dictionary<int, FaBaoUpCloud> faBaoUpCloudDic = new Dictionary<int, FaBaoUpCloud>();

    /// <summary>
    /// Keyed by GenerateKey(Cloud, Order, EquipID.GetHashCode()), matching GetFaBaoSkillID and
    /// GetFaBaoSkillInfo.
    /// </summary>
    private static Dictionary<int, FaBaoSkillInfo> fabaoSkillsDic = new Dictionary<int, FaBaoSkillInfo>();

    /// <summary>
    /// Keyed by StarNum.
    /// </summary>
    private static Dictionary<int, FaBaoStarAll> fabaoStarAll = new Dictionary<int, FaBaoStarAll>();

    public static int MaxCloud = 0;

    public static int MaxOrder = 0;

    public static int MaxLevel = 0;

    public static int MaxStarLv = 0;

    public static int MaxHoleNums = 0;

    /// <summary>
    /// Maps each job to the distinct EquipIDs listed for it in talisman_skill. A Contains check
    /// keeps each ID once per job.
    /// </summary>
    public static Dictionary<int, List<string>> CurrentJobEquips = new Dictionary<int, List<string>>();

    public static void Init(Action completeCallback)
    {
        faBaoUpCloudDic.Clear();
        fabaoSkillsDic.Clear();
        fabaoStarAll.Clear();
        // Slot 0 is set by the nirvana load, slot 2 by the skill load and slot 1 by the star pack
        // load. Each callback also sets its slot when its asset is missing, so completion tracking
        // still advances.
        int packageLength = 3;
        bool[] loadStatus = new bool[packageLength];

        // These read synchronously through ConfigManager before the three asynchronous loads
        // start.
        InitFaBaoUpLevel();
        InitFaBaoHoleStarUp();
		ResourceManager.LoadAsset (UtilTools.StringBuilder (ResourceDefine.XMLPath, "talisman_nirvana"), false, (VarStore store) => {
			
			UnityEngine.TextAsset textAsset = store [0] as UnityEngine.TextAsset;
			if (textAsset == null) {
				LogSystem.LogWarning ("EquipStrengthenConfiger::talisman_nirvana data Error1!!");	
				loadStatus [0] = true;
				UtilTools.OnStringFileLoaded (completeCallback, packageLength, loadStatus);
				return;
			}
			TbXmlDoc doc = TbXml.Load (textAsset.bytes);
			
			TbXmlNode xmlnode = doc.docNode;
			List<TbXmlNode> nodes = xmlnode.GetNodes ("Object/Property");
			if (nodes != null) {
				int count = nodes.Count;
				for (int i = 0; i < count; i++) {
					TbXmlNode data = nodes [i];
					FaBaoUpCloud vo = new FaBaoUpCloud ();
					vo.ID = data.GetIntValue ("ID", 0);
					vo.Job = data.GetIntValue ("Job", 0);
					vo.Cloud = data.GetIntValue ("Cloud", 0);
					vo.ItemID = data.GetStringValue ("ItemID");
					
					string costItemText = data.GetStringValue ("CostItem");
					if (!string.IsNullOrEmpty (costItemText)) {
						// With empty text, CostItem stays null and CostItemCount stays 0.
						GameConfigManager.PropItem (costItemText, ref vo.CostItem, ref vo.CostItemCount);
					}
					vo.NextItemID = data.GetStringValue ("NextItemID");
					
					// Example: Cloud 3 and Job 2 give (2 << 16) | 3 = 131075, the same key
					// GetUpCloudInfoByLev builds.
					int key = GameConfigManager.GenerateKey (vo.Cloud, vo.Job);
					// A repeated key keeps the last row.
					if (!faBaoUpCloudDic.ContainsKey (key)) {
						faBaoUpCloudDic.Add (key, vo);
					} else {
						faBaoUpCloudDic [key] = vo;
					}
				}
			}

            loadStatus[0] = true;
            ResourceManager.UnloadAsset(store);
            UtilTools.OnStringFileLoaded(completeCallback, packageLength, loadStatus);
			
		}, null);

		ResourceManager.LoadAsset (UtilTools.StringBuilder (ResourceDefine.XMLPath, "talisman_skill"), false, (VarStore store) => {
			
			UnityEngine.TextAsset textAsset = store [0] as UnityEngine.TextAsset;
			if (textAsset == null) {
				LogSystem.LogWarning ("EquipStrengthenConfiger::talisman_skill data Error1!!");	
				loadStatus [2] = true;
				UtilTools.OnStringFileLoaded (completeCallback, packageLength, loadStatus);
				return;
			}
			TbXmlDoc doc = TbXml.Load (textAsset.bytes);
			
			TbXmlNode xmlnode = doc.docNode;
			List<TbXmlNode> nodes = xmlnode.GetNodes ("Object/Property");
			if (nodes != null) {
				int count = nodes.Count;
				for (int i = 0; i < count; i++) {
					TbXmlNode data = nodes [i];
					FaBaoSkillInfo vo = new FaBaoSkillInfo ();
					vo.ID = data.GetIntValue ("ID", 0);
                    vo.Job = data.GetIntValue("Job", 0);
					vo.EquipID = data.GetStringValue ("Talisman");
					vo.Cloud = data.GetIntValue ("Cloud", 0);
					vo.Order = data.GetIntValue ("Order", 0);
					vo.MagicSkillID = data.GetStringValue ("SkillID");
					vo.UIdes = data.GetStringValue ("UiDes");
                    // The hash is shifted left 16 bits, so only its low 16 bits stay in the key.
                    // Order sits in bits 8 to 15 and Cloud in the low byte.
                    int key = GameConfigManager.GenerateKey(vo.Cloud, vo.Order, vo.EquipID.GetHashCode());
					if (!fabaoSkillsDic.ContainsKey (key)) {
						fabaoSkillsDic.Add (key, vo);
					} else {
						fabaoSkillsDic [key] = vo;
					}

                    if (!CurrentJobEquips.ContainsKey(vo.Job))
                    {
                        List<string> equips = new List<string>();
                        equips.Add(vo.EquipID);
                        CurrentJobEquips.Add(vo.Job, equips);
                    }
                    else
                    {
                        List<string> equips = CurrentJobEquips[vo.Job];
                        if (!equips.Contains(vo.EquipID))
                        {
                            equips.Add(vo.EquipID);
                        }
                    }
				}
			}
			// The skill table owns slot 2, not slot 1.
			loadStatus[2] = true;
			ResourceManager.UnloadAsset(store);
            UtilTools.OnStringFileLoaded(completeCallback, packageLength, loadStatus);
			
		}, null);

		ResourceManager.LoadAsset (UtilTools.StringBuilder (ResourceDefine.XMLPath, "talisman_star_suit_modify_pack"), false, (VarStore store) => {
			
			UnityEngine.TextAsset textAsset = store [0] as UnityEngine.TextAsset;
			if (textAsset == null) {
				LogSystem.LogWarning ("EquipStrengthenConfiger::talisman_star_suit_modify_pack data Error1!!");	
				loadStatus [1] = true;
				UtilTools.OnStringFileLoaded (completeCallback, packageLength, loadStatus);
				return;
			}
			TbXmlDoc doc = TbXml.Load (textAsset.bytes);
			TbXmlNode xmlnode = doc.docNode;
			List<TbXmlNode> nodes = xmlnode.GetNodes ("Object/Property");
			if (nodes != null) {
				int count = nodes.Count;
				for (int i = 0; i < count; i++) {
					TbXmlNode data = nodes [i];
					FaBaoStarAll vo = new FaBaoStarAll ();
					vo.StarNum = data.GetIntValue ("StarNum", 0);
					vo.strPropNum = data.GetStringValue ("AddPackage");
					// A repeated StarNum keeps the last row.
					if (!fabaoStarAll.ContainsKey (vo.StarNum)) {
						fabaoStarAll.Add (vo.StarNum, vo);
					} else {
						fabaoStarAll [vo.StarNum] = vo;
					}
				}
			}
			loadStatus[1] = true;
			ResourceManager.UnloadAsset(store);
			UtilTools.OnStringFileLoaded(completeCallback, packageLength, loadStatus);
			
		}, null);
    }

    /// <summary>
    /// Example: hole 2 with 5 stars gives 205. Keys stay distinct only while the star count is
    /// below 100.
    /// </summary>
    public static int GetStarUpKey(int fHoleIdx, int fStarNums)
    {
        return fHoleIdx*100 + fStarNums;
    }

    /// <summary>
    /// èŽ·å¾—æ˜Ÿçº§æå‡é…ç½®è¡¨
    /// </summary>
    public static FaBaoHoleStarUpInfo GetUpStarInfo(int fKey)
    {
        // Scans the cached list for keyNo. A miss, or a list that is not loaded, logs a warning
        // and returns null.
        FaBaoHoleStarUpInfoList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_TALISMAN_STAR_LEVEL) as FaBaoHoleStarUpInfoList;
        if (voList != null)
        {
            FaBaoHoleStarUpInfo[] list = voList.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].keyNo == fKey)
                    {
                        return list[i];
                    }
                }
            }
        }
        LogSystem.LogWarning("FaBaoConfigManager::GetUpStarInfo Error ");
        return null;
    }
    
    /*************************ç­‰çº§ãƒ»æ˜Ÿçº§ãƒ»ç‚¹ä¿¡æŽ¥å£************************/
    private static void InitFaBaoUpLevel()
    {
        // If the list cannot be obtained, MaxOrder, MaxLevel and MaxCloud keep their earlier
        // values.
        FaBaoUpLevelInfoList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_TALISMAN_LEVEL) as FaBaoUpLevelInfoList;
        if (voList != null)
        {
            MaxOrder = voList.MaxOrder;
            MaxLevel = voList.MaxLevel;
            MaxCloud = voList.MaxCloud;
        }
    }

    private static void InitFaBaoHoleStarUp()
    {
        FaBaoHoleStarUpInfoList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_TALISMAN_STAR_LEVEL) as FaBaoHoleStarUpInfoList;
        if (voList != null)
        {
            MaxStarLv = voList.MaxStarLv;
            MaxHoleNums = voList.MaxHoleNums;
        }
    }

    /// <summary>
    /// èŽ·å¾—ç­‰çº§å‡çº§å±žæ€§ä¿¡æ¯
    /// </summary>
	/// <returns>The equip up.</returns>
	/// <param name="Level">Level.</param>
	public static FaBaoUpLevelInfo GetUpLevelInfoByLevel(int Cloud,int Order,int Level)
    {
        FaBaoUpLevelInfoList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_TALISMAN_LEVEL) as FaBaoUpLevelInfoList;
        if (voList != null)
        {
            // InitDictionary runs on every lookup, before GetFaBaoUpLevelInfo reads by the packed
            // Cloud, Order and Level key.
            voList.InitDictionary();
            int key = GameConfigManager.GenerateKey(Cloud,Order, Level);
            return voList.GetFaBaoUpLevelInfo(key);
        }
        LogSystem.LogWarning("FaBaoConfigManager::GetUpLevelInfoByLevel Error ");
        return null;
    }

    /// <summary>
    /// èŽ·å¾—ç­‰çº§å‡çº§åŒ…å±žæ€§ä¿¡æ¯
    /// </summary>
    /// <param name="Cloud">Cloud.</param>
    /// <param name="level">Level.</param>
    public static int GetGetLevlPackgeIDByLevel(int Cloud, int Order, int Level, int Job)
    {
        int PackageID = -1;
        FaBaoLevelPackgeInfoList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_TALISMAN_LEVEL_MODIFY_PACK) as FaBaoLevelPackgeInfoList;
        if (voList != null)
        {
            FaBaoLevelPackgeInfo[] list = voList.list;
            if (list != null)
            {
                // Finds rows with the packed Cloud, Order and Level key, then the package entry
                // whose id equals Job. Without a match it logs a warning and returns -1.
                int key = GameConfigManager.GenerateKey(Cloud, Order, Level);

                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].key == key)
                    {
                        for (int j = 0; j < list[i].Packges.Count; j++)
                        {
                            if (list[i].Packges[j].id == Job)
                            {
                                return list[i].Packges[j].PackageID;
                            }
                        }
                    }
                }
            }
        }

        LogSystem.LogWarning("FaBaoConfigManager::GetGetLevlPackgeIDByLevel Error : Job = ", Job);
        return PackageID;
    }

    public static FaBaoUpCloud GetUpCloudInfoByLev(int Cloud, int Job)
    {
        // Uses the same (Job << 16) | Cloud packing as the nirvana loader.
        int key = GameConfigManager.GenerateKey(Cloud, Job);
        if (faBaoUpCloudDic.ContainsKey (key))
        {
            return faBaoUpCloudDic[key];
        }
        else
            return null;
    }

    /// <summary>
    /// èŽ·å¾—æ³•å®æ˜Ÿçº§åŒ…ID
    /// </summary>
    public static int GetStarPackgeIDByStar(int index,int star, int Job)
    {
        int PackageID = -1;
        FaBaoStarPackgeInfoList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_TALISMAN_STAR_MODIFY_PACK) as FaBaoStarPackgeInfoList;
        if (voList != null)
        {
            FaBaoStarPackgeInfo[] list = voList.list;
            if (list != null)
            {
                // Packs as (star << 16) | index, then matches the package entry whose id equals
                // Job. Without a match it returns -1.
                int key = GameConfigManager.GenerateKey(index, star);

                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].key == key)
                    {
                        for (int j = 0; j < list[i].Packges.Count; j++)
                        {
                            if (list[i].Packges[j].id == Job)
                            {
                                return list[i].Packges[j].PackageID;
                            }
                        }
                    }
                }
            }
        }
        LogSystem.LogWarning("FaBaoConfigManager::GetStarPackgeIDByStar Error : Job = ", Job);
        return PackageID;
    }

    public static string GetFaBaoSkillID(string equipid, int cloud, int order)
    {
        string fabaoskillid = string.Empty;
        // Returns an empty string when no skill row has this equip, cloud and order.
        int key = GameConfigManager.GenerateKey(cloud, order, equipid.GetHashCode());
        if (fabaoSkillsDic.ContainsKey(key))
        {
            fabaoskillid = fabaoSkillsDic[key].MagicSkillID;
        }
        return fabaoskillid;
    }

    public static FaBaoSkillInfo GetFaBaoSkillInfo(string equipid, int cloud, int order)
    {
        FaBaoSkillInfo info = null;
        int key = GameConfigManager.GenerateKey(cloud, order, equipid.GetHashCode());
        if (fabaoSkillsDic.ContainsKey(key))
        {
            info = fabaoSkillsDic[key];
        }
        return info;
    }

    /// <summary>
    /// Returns null when StarNum is below 1. Otherwise it collects entries in enumeration order
    /// until the first one with a larger StarNum, which ends the scan. Example: with stored 1, 2,
    /// 3, 4 and StarNum 3, the result is 1, 2, 3.
    /// </summary>
    public static List<FaBaoStarAll> GetFaBaoStarAll(int StarNum)
    {
        if (StarNum < 1)
            return null;

        List<FaBaoStarAll> fabaoStarList = new List<FaBaoStarAll>();

        foreach (FaBaoStarAll info in fabaoStarAll.Values)
        {
            if (info.StarNum <= StarNum)
            {
                fabaoStarList.Add(info);
            }
            else
            {
                return fabaoStarList;
            }
        }
        return fabaoStarList;
    }
}
