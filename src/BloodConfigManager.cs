/*
 * Loads six XML tables for blood lines and soul stones into static collections, then answers
 * lookups and builds property packs from them. Init clears the blood tables, keeps the completion
 * callback and requests six assets. Each load callback parses its TbXml nodes into one collection,
 * sets its own slot in the shared loadStatus array, and hands the callback, totalNums and the
 * flags to UtilTools.OnStringFileLoaded. The query methods read those collections, vo lists from
 * ConfigManager, and runtime slot data from BloodDataManager and ObjectManager.mRole. Before a
 * table has loaded, its lookups find nothing and return null, -1, 0 or an empty value.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TinyBinaryXml;
using LitJson;

/// <summary>
/// Every member is static, so there is one shared copy of the tables and limits, and callers never
/// create an instance.
/// </summary>
public class BloodConfigManager
{

    /// <summary>
    /// Set by Init and passed on by every load callback; calling Init again before the loads finish
    /// replaces it for all callbacks still pending.
    /// </summary>
    private static System.Action mCompleteCallback;
    /// <summary>
    /// Highest Stars value over every quality row, not per quality; the per-quality maxima are kept
    /// in maxStarLevelDic. Init does not reset this, and it only ever grows.
    /// </summary>
    private static int maxStar = 0;
    /// <summary>
    /// Highest Color value seen in the quality table; together with maxStar it selects the row
    /// GetMaxQualityConfig looks for.
    /// </summary>
    private static int maxQaulity = 0;
    /// <summary>
    /// Highest Level value seen in the strength table, grown row by row in LoadBloodLevelCallback.
    /// </summary>
    private static int maxStrengthLevel = 0;

    public static int MaxStar
    {
        get { return BloodConfigManager.maxStar; }
    }

    public static int TotalStar
    {
        // Counts the rows of the quality table, one per quality and star pair; for example, 3
        // qualities with 5 stars each give 15.
        get { return bloodQualityConfigs.Count; }
    }

    public static int MaxQuality
    {
        get { return BloodConfigManager.maxQaulity; }
    }

    public static int MaxStrengthLevel
    {
        get { return BloodConfigManager.maxStrengthLevel; }
    }

    /// <summary>
    /// Rows are kept in file order, and every lookup returns the first row that matches.
    /// </summary>
    private static List<BloodQualityConfig> bloodQualityConfigs = new List<BloodQualityConfig>();
    /// <summary>
    /// Maps each quality to the highest star seen for it. It is not cleared by Init, so a reload
    /// can only raise these values.
    /// </summary>
    private static Dictionary<int, int> maxStarLevelDic = new Dictionary<int, int>();
    private static List<BloodLevelUp> bloodLevelUps = new List<BloodLevelUp>();
    /// <summary>
    /// Keyed by BloodIndex; when an index repeats in the file, the later row replaces the earlier
    /// one.
    /// </summary>
    private static Dictionary<int, BloodMainConfig> bloodMainConfigs = new Dictionary<int, BloodMainConfig>();
    /// <summary>
    /// Keyed by the ItemConfig id; when an id repeats, the later row wins.
    /// </summary>
    private static Dictionary<string, BloodLevelItemExp> bloodLevelItems = new Dictionary<string, BloodLevelItemExp>();
    /// <summary>
    /// Soul stone item id mapped to a per-level table, so one stone id plus a level selects a
    /// single SoulStoneMainConfig.
    /// </summary>
    private static DictionaryEx<string, DictionaryEx<int, SoulStoneMainConfig>> s_DicExSoulStoneConfig = new DictionaryEx<string, DictionaryEx<int, SoulStoneMainConfig>>();
    /// <summary>
    /// Upgrade item id mapped to its experience and coin cost; when an id repeats, the existing
    /// object is updated in place.
    /// </summary>
    private static DictionaryEx<string, SoulStoneLevelItemConfig> s_DicExSoulStoneLevelItemConfig = new DictionaryEx<string, SoulStoneLevelItemConfig>();
    private static DictionaryEx<string, DictionaryEx<int, SoulStoneSuitConfig>> s_DicExSoulStoneSuitConfig = new DictionaryEx<string, DictionaryEx<int, SoulStoneSuitConfig>>();
    /// <summary>
    /// Only the four blood tables are cleared here. The soul stone tables are refreshed by key in
    /// their own loaders. The callbacks may finish in any order, because each one writes only its
    /// own loadStatus slot.
    /// </summary>
    public static void Init(System.Action completeCallback)
    {
        bloodQualityConfigs.Clear();
        bloodLevelUps.Clear();
        bloodMainConfigs.Clear();
        bloodLevelItems.Clear();

        mCompleteCallback = completeCallback;
        // Slot numbers do not follow the call order: main uses 3, color 0, strength 2, item 4,
        // WSMain 5 and ws_item_exp 1.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "ride_xuemai_main"), false, LoadBloodMainCallback);
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "ride_equip_color"), false, LoadBloodQualityCallback);
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "ride_equip_strength"), false, LoadBloodLevelCallback);
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "ride_equip_item"), false, LoadQualityItemCallback);
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "WSMain"), false, LoadWSMainCallback);
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "ws_item_exp"), false, LoadWSItemExpCallback);
    }
    // 魂石等级升级道具加载回调
    private static void LoadWSItemExpCallback(VarStore args)
    {
        // The asset is taken out of args before args.Collect() is called on the store.
        TextAsset textAsset = args[0] as TextAsset;
        args.Collect();
        // A missing asset still marks slot 1 as done and reports, so this file counts the same as
        // a loaded one and the table keeps its old contents.
        if (textAsset == null)
        {
            LogSystem.LogWarning("BloodConfiger::ws_item_exp data Error1!!");
            loadStatus[1] = true;
            UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
            return;
        }

        TbXmlNode docNode = TbXml.Load(textAsset.bytes).docNode;
        List<TbXmlNode> list = docNode.GetNodes("Object/Property");
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                TbXmlNode node = list[i];
                if (node == null)
                {
                    continue;
                }

                string strItemId = node.GetStringValue("ItemConfigId");
                // AddExp is read as a double and cast to long, which truncates toward zero: 12.9
                // becomes 12, and values beyond the int range are kept.
                long lAddExp =  (long)node.GetDoubleValue("AddExp");
                // Coin is read with 0 as the fallback argument.
                int nUpgradeCost = node.GetIntValue("Coin", 0);
                // The first occurrence creates the entry. Later rows with the same id overwrite
                // its fields in place, so any reference already held elsewhere sees the new
                // values.
                if (s_DicExSoulStoneLevelItemConfig.ContainsKey(strItemId) == false)
                {
                    s_DicExSoulStoneLevelItemConfig.Add(strItemId, new SoulStoneLevelItemConfig(strItemId, lAddExp, nUpgradeCost));
                }
                else
                {
                    s_DicExSoulStoneLevelItemConfig[strItemId].strItemId = strItemId;
                    s_DicExSoulStoneLevelItemConfig[strItemId].lAddExp = lAddExp;
                    s_DicExSoulStoneLevelItemConfig[strItemId].nUpgradeCost = nUpgradeCost;
                }

            }
        }

        // The slot is set only after the table has been filled, so the report below sees this
        // table as complete.
        loadStatus[1] = true;

        // The asset is released once its bytes have been parsed into the dictionary.
        ResourceManager.UnloadAsset(args);
        UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
    }
    // 魂石信息主表加载回调
    private static void LoadWSMainCallback(VarStore args)
    {
        TextAsset textAsset = args[0] as TextAsset;
        args.Collect();
        if (textAsset == null)
        {
            LogSystem.LogWarning("BloodConfiger::WSMain data Error1!!");
            loadStatus[5] = true;
            UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
            return;
        }

        TbXmlNode docNode = TbXml.Load(textAsset.bytes).docNode;
        // Each Stones node is one stone, and its Config children are that stone's levels.
        List<TbXmlNode> list = docNode.GetNodes("Object/Stones");
        if (list != null)
        {
            // These locals are reused for every child; each value is reassigned before it is read.
            int nLevel = 0;
            long lExp = 0;
			string strSkillId = string.Empty;
            string strSkillDes = string.Empty;
			int nSkillLevel = 0;
			string strPropPackageId = string.Empty;
            string strPosList = string.Empty;
            int nStoneType = 0;
            for (int i = 0; i < list.Count; i++)
            {
                TbXmlNode node = list[i];
                if (node == null)
                {
                    continue;
                }

                List<TbXmlNode> listChildren = node.GetNodes("Config");
                // A stone with no Config children adds nothing, so its id gets no entry.
                if (listChildren == null || listChildren.Count == 0)
                {
                    continue;
                }

				string strItemId = node.GetStringValue("ConfigId");
                // PosList and Type belong to the stone but are copied into every level's config;
                // GetSoulStoneIdByType relies on this by reading the type from level 1.
                strPosList = node.GetStringValue("PosList");
                nStoneType = node.GetIntValue("Type", 0);
                // Each stone gets a fresh level table, so levels from different stones never mix.
                DictionaryEx<int, SoulStoneMainConfig> dicExTotalLevelConfig = new DictionaryEx<int, SoulStoneMainConfig>();
                for (int j = 0; j < listChildren.Count; j++)
                {
                    // node is reused for the child, since the stone node is not needed again after
                    // its id, PosList and Type have been read.
                    node = null;
                    node = listChildren[j];
                    if (node == null)
                    {
                        continue;
                    }

                    nLevel = node.GetIntValue("Level", 0);
                    lExp = (long)node.GetDoubleValue("Exp");
                    strSkillId = node.GetStringValue("SKill");
                    strSkillDes = node.GetStringValue("SkillDes");
                    nSkillLevel = node.GetIntValue("SkillLevel", 0);
                    strPropPackageId = node.GetStringValue("PackageId");

                    // When a level repeats within a stone, the first row is kept and later ones
                    // are ignored.
                    if (dicExTotalLevelConfig.ContainsKey(nLevel) == false)
                    {
                        dicExTotalLevelConfig.Add(nLevel, new SoulStoneMainConfig(nLevel, lExp, strSkillId, nSkillLevel, strPropPackageId, strSkillDes, strPosList, nStoneType));
                    }
                }

                // When a stone id repeats, its whole level table is replaced by the later stone's
                // table.
                if (s_DicExSoulStoneConfig.ContainsKey(strItemId) == false)
                {
                    s_DicExSoulStoneConfig.Add(strItemId, dicExTotalLevelConfig);
                }
                else
                {
                    s_DicExSoulStoneConfig[strItemId] = dicExTotalLevelConfig;
                }
            }
        }

        loadStatus[5] = true;

        ResourceManager.UnloadAsset(args);
        UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
    }
    // 魂石套装技能属性表加载回调
    private static void LoadWSSuitSkillCallback(object[] args)
    {
    }
    /// <summary>
    /// Builds one BloodQualityConfig per row, tracking the per-quality star maximum as well as the
    /// global star and quality maxima; it marks slot 0.
    /// </summary>
    private static void LoadBloodQualityCallback(VarStore args)
    {
        TextAsset textAsset = args[0] as TextAsset;
        args.Collect();
		if (textAsset == null)
		{
			LogSystem.LogWarning( "BloodConfiger::ride_equip_color data Error1!!" );
            loadStatus[0] = true;
            UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
            return;
        }

        TbXmlNode docNode = TbXml.Load(textAsset.bytes).docNode;
        List<TbXmlNode> list = docNode.GetNodes("Object/Property");
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				TbXmlNode node = list[i];

				BloodQualityConfig bloodQualityConfig = new BloodQualityConfig();
				bloodQualityConfig.ID = node.GetIntValue("ID", 0);
				bloodQualityConfig.quality = node.GetIntValue("Color", 0);
				bloodQualityConfig.UpExp = node.GetIntValue("UpExp", 0);
				bloodQualityConfig.UpMoney = node.GetIntValue("UpMoney", 0);
				bloodQualityConfig.stars = node.GetIntValue("Stars", 0);
                // Keeps the highest star per quality: rows (Color 2, Stars 1), (2, 3), (2, 2)
                // leave the entry for 2 at 3.
                if (maxStarLevelDic.ContainsKey(bloodQualityConfig.quality))
                {
                    if (bloodQualityConfig.stars > maxStarLevelDic[bloodQualityConfig.quality])
                    {
                        maxStarLevelDic[bloodQualityConfig.quality] = bloodQualityConfig.stars;
                    }
                }
                else
                {
                    maxStarLevelDic.Add(bloodQualityConfig.quality,bloodQualityConfig.stars);
                }
				// ExtraPackage is a comma list with one package id per blood index position.
				// GetQualityExtraPackage picks element bloodIndex - 1, so "p1,p2,p3" with
				// bloodIndex 2 gives "p2".
				string temp =node.GetStringValue("ExtraPackage");
				string[] strs = UtilTools.Split(temp, ',');
				for (int j = 0; j < strs.Length; j++)
				{
					bloodQualityConfig.extraPackage.Add(strs[j]);
				}

				// The star and quality maxima are tracked separately, so the pair (maxQaulity,
				// maxStar) may not exist as a row; GetMaxQualityConfig then returns null.
				if (bloodQualityConfig.stars > maxStar)
				{
					maxStar = bloodQualityConfig.stars;
				}

				if (bloodQualityConfig.quality > maxQaulity)
				{
					maxQaulity = bloodQualityConfig.quality ;
				}

				bloodQualityConfigs.Add (bloodQualityConfig);
			}
		}
		
        loadStatus[0] =true;
        
        ResourceManager.UnloadAsset(args);
        UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
    }

    private static void LoadQualityUpCallback(object[] args)
    {
    }

    /// <summary>
    /// Builds one BloodLevelUp per row with its cost, required item and added packages, and tracks
    /// maxStrengthLevel; it marks slot 2.
    /// </summary>
    private static void LoadBloodLevelCallback(VarStore args)
    {
        TextAsset textAsset = args[0] as TextAsset;
        args.Collect();

        if (textAsset == null)
        {
            LogSystem.LogWarning("BloodConfiger::ride_equip_strength data Error1!!");
            loadStatus[2] = true;
            UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
            return;
        }

        TbXmlNode docNode = TbXml.Load(textAsset.bytes).docNode;
        List<TbXmlNode> list = docNode.GetNodes("Object/Property");

		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				TbXmlNode node = list[i];
	            BloodLevelUp bloodLevelUp = new BloodLevelUp();
	            bloodLevelUp.level = node.GetIntValue("Level", 0);
	            bloodLevelUp.needMoney = node.GetIntValue("NeedMoney", 0);

				// NeedItem has the form id:count, so "1001:5" gives needItemID "1001" and
				// needCount 5. Without a colon, needCount is 0.
				string temp = node.GetStringValue("NeedItem");
				string[] strs = UtilTools.Split(temp, ':');
				bloodLevelUp.needItemID = strs.Length > 0 ? strs[0] : string.Empty;
				bloodLevelUp.needCount = strs.Length > 1 ? UtilTools.IntParse(strs[1]) : 0;
	    
				// AddPackage is a comma list stored in file order.
				string tempAdd = node.GetStringValue("AddPackage");
				string[] temAdds = UtilTools.Split(tempAdd, ',');
				for (int j = 0; j < temAdds.Length; j++)
				{
					bloodLevelUp.addPackage.Add(temAdds[j]);
				}

	            bloodLevelUps.Add(bloodLevelUp);
				if (bloodLevelUp.level > maxStrengthLevel)
				{
					maxStrengthLevel = bloodLevelUp.level;
				}
	    	}
    	}

	    loadStatus[2] = true;

        ResourceManager.UnloadAsset(args);
        UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
	}

	/// <summary>
	/// This field must be declared above loadStatus. Static initializers run in text order, and
	/// loadStatus takes its length from totalNums; declared later, the array would have length 0.
	/// </summary>
	private static int totalNums = 6;
    /// <summary>
    /// One flag per table, indexed 0 to 5 as set by the six load callbacks.
    /// </summary>
    static bool[] loadStatus = new bool[totalNums];
		
    /// <summary>
    /// 读取血脉主表
    /// </summary>
    /// <param name="args"></param>
    private static void LoadBloodMainCallback(VarStore args)
	{
        TextAsset textAsset = args[0] as TextAsset;
        args.Collect();

        if (textAsset == null)
        {
            LogSystem.LogWarning("BloodConfiger::ride_equip_main data Error1!!");
            loadStatus[3] = true;
            UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
            return;
        }

        TbXmlNode docNode = TbXml.Load(textAsset.bytes).docNode;
        List<TbXmlNode> list = docNode.GetNodes("Object/Property");
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				TbXmlNode node = list[i];
				BloodMainConfig bloodMainConfig = new BloodMainConfig();
				bloodMainConfig.index = node.GetIntValue("BloodIndex", 0);
				bloodMainConfig.bloodName = node.GetStringValue("BloodName");
				bloodMainConfig.bloodIcon = node.GetStringValue("Icon");

				// When a BloodIndex repeats, the later row replaces the earlier one.
				if (bloodMainConfigs.ContainsKey(bloodMainConfig.index))
				{
					bloodMainConfigs[bloodMainConfig.index] = bloodMainConfig;
				}
				else
				{
					bloodMainConfigs.Add(bloodMainConfig.index,bloodMainConfig);
				}

			}
		}

	    loadStatus[3] = true;

        ResourceManager.UnloadAsset(args);
	    UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
	}

	/// <summary>
	/// Maps each level-up item id to the experience it adds; it marks slot 4.
	/// </summary>
	private static void LoadQualityItemCallback(VarStore args)
	{
        TextAsset textAsset = args[0] as TextAsset;
        args.Collect();

        if (textAsset == null)
        {
            LogSystem.LogWarning("BloodConfiger::ride_equip_item data Error1!!");
            loadStatus[4] = true;
            UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
            return;
        }

        TbXmlNode docNode = TbXml.Load(textAsset.bytes).docNode;
        List<TbXmlNode> list = docNode.GetNodes("Object/Property");
	    if (list != null)
	    {
		    for (int i = 0; i < list.Count; i++)
		    {
		        TbXmlNode node = list[i];
			    BloodLevelItemExp bloodLevelItemExp = new BloodLevelItemExp();
	
	            // Exp is read as an int here, unlike the soul stone table, which reads experience
	            // as a double and casts it to long.
	            bloodLevelItemExp.itemID = node.GetStringValue("ItemConfig");
	            bloodLevelItemExp.addExp = node.GetIntValue("Exp", 0);

			if (bloodLevelItems.ContainsKey(bloodLevelItemExp.itemID))
			{
				bloodLevelItems[bloodLevelItemExp.itemID] = bloodLevelItemExp;
			}
			else
			{
				bloodLevelItems.Add(bloodLevelItemExp.itemID,bloodLevelItemExp);
			}
		}
    	}
	    loadStatus[4] =true;

        ResourceManager.UnloadAsset(args);
        UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
    }

	public static BloodMainConfig GetMainConfigByIndex(int index)
	{
		if (bloodMainConfigs.ContainsKey(index))
		{
			return bloodMainConfigs[index];
		}
		
		return null;
	}

	/// <summary>
	/// Returns the largest BloodIndex among the main configs, or 0 when none are loaded. Callers
	/// loop over slots 1 to this value, so indices {1, 2, 4} make them visit slot 3 as well.
	/// </summary>
	public static int GetMaxBloodIndex()
	{
		int maxIndex = 0;
		foreach (KeyValuePair<int,BloodMainConfig> kp in bloodMainConfigs)
		{
			if (maxIndex < kp.Value.index)
			{
				maxIndex = kp.Value.index;
			}
		}
		return maxIndex;
	}

    /// <summary>
    /// Linear scan that returns the first row matching both quality and star, or null.
    /// </summary>
    public static BloodQualityConfig GetQualityConfigByQuality(int quality, int star)
    {
        for (int i = 0; i < bloodQualityConfigs.Count; i++)
        {
            if (bloodQualityConfigs[i].quality == quality 
                && bloodQualityConfigs[i].stars == star)
            {
                return bloodQualityConfigs[i];
            }
        }
        return null;
    }

	/// <summary>
	/// 根据ID 获取血脉星级配置
	/// </summary>
	/// <param name="ID"></param>
	/// <returns></returns>
	public static BloodQualityConfig GetQualityConfigByID(int ID)
	{
		for (int i = 0; i < bloodQualityConfigs.Count; i++)
		{
			if (bloodQualityConfigs[i].ID == ID) 
			{
				return bloodQualityConfigs[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the row whose quality and star both equal the global maxima, or null when no single
	/// row has both.
	/// </summary>
	public static BloodQualityConfig GetMaxQualityConfig()
	{
		for (int i = 0; i < bloodQualityConfigs.Count; i++)
		{
			if (bloodQualityConfigs[i].quality == maxQaulity && bloodQualityConfigs[i].stars == maxStar)
			{
				return bloodQualityConfigs[i];
			}
		}
		return null;
	}

    /// <summary>
    /// bloodIndex is 1-based: index 1 reads extraPackage[0]. An index past the end of the list
    /// returns null.
    /// </summary>
    private static PropPack GetQualityExtraPackage(int quality, int star, int bloodIndex)
    {
        BloodQualityConfig config = GetQualityConfigByQuality(quality, star);
        if (config != null )
        {
            if (bloodIndex - 1 < config.extraPackage.Count)
            {
                return PropManager.GetBloodPropPack(config.extraPackage[bloodIndex - 1]);
            }        
        }

        return null;
    }
	
	/// <summary>
	/// Reads the color-star table from ConfigManager rather than from a collection loaded here, and
	/// returns the first entry matching quality, star and strength level.
	/// </summary>
	private static BloodQualityUp GetQualityUp(int quality, int star, int strenLevel){

		BloodQualityUpList vo = ConfigManager.GetVoList (ResourceDefine.XMLPATH_RIDE_EQUIP_COLOR_STAR) as BloodQualityUpList;
		if (vo != null)
		{
			if (vo.list != null)
			{
				for (int i = 0; i < vo.list.Length; i++)
				{
					if (vo.list[i].quality == quality && vo.list[i].star == star && vo.list[i].strengthlv == strenLevel)
					{
						return vo.list[i];	
					}
				}

			}
		}
		return null;
	}
    /// <summary>
    /// As with the extra package, bloodIndex is 1-based into addPackage.
    /// </summary>
    private static PropPack GetQualityUpAddPackage(int quality, int star, int strenLevel,int bloodIndex)
    {
        BloodQualityUp bloodQualityUp = GetQualityUp(quality, star, strenLevel);
        if (bloodQualityUp != null)
        {
            return PropManager.GetBloodPropPack(bloodQualityUp.addPackage[bloodIndex - 1]);
        }

        return null;
    }

    public static BloodLevelUp GetBloodLevelUp(int level, int quality)
    {
        // i holds the row count and j walks the rows; the first row whose level matches is
        // returned, or null if none does.
        for (int i = bloodLevelUps.Count, j = 0; j < i; j++)
        {
            if (bloodLevelUps[j].level == level )
            {
                return bloodLevelUps[j];
            }
        }

        return null;
    }

    public static BloodLevelItemExp GetLevelUpItemExp(string itemID)
    {
		if (bloodLevelItems.ContainsKey(itemID))
		{
			return bloodLevelItems[itemID];
		}
        return null;
    }

    /// <summary>
    /// Returns 0 for a quality that has no rows.
    /// </summary>
    private static int GetMaxStarLevel(int quality)
    {
        if (maxStarLevelDic.ContainsKey(quality))
        {
            return maxStarLevelDic[quality];
        }
        return 0;
    }

	/// <summary>
	/// Maps a quality and star pair to the row's ID, or -1 when no row has that pair; for example,
	/// quality 2 and star 3 stored as ID 12 return 12.
	/// </summary>
	public static int GetRealStar(int quality, int nowStar)
	{
		BloodQualityConfig vo = GetQualityConfigByQuality (quality, nowStar);
		if (vo != null)
		{
			return vo.ID;	
		}
		return -1;
	}

	/// <summary>
	/// 强化背包
	/// </summary>
	/// <param name="quality"></param>
	/// <param name="star"></param>
	/// <param name="strenLevel"></param>
	/// <returns></returns>
	public static PropPack GetBloodStrengthPackage (int quality, int star, int strenLevel, int bloodIndex)
	{

		// The result is a new pack, so the removals made by RemoveNonePack act on this pack rather
		// than on the one PropManager returned.
		PropPack propPack = new PropPack ();
		PropPack up = GetQualityUpAddPackage (quality, star, strenLevel, bloodIndex);
		
		if (up != null) 
		{
			propPack.CombinePack (up);
		}
		RemoveNonePack(propPack);
		return propPack;
	}

	/// <summary>
	/// Merges the star extra package and the strength package for one blood slot into a fresh pack,
	/// then drops entries the hero cannot use. A null bloodInfo returns null, while missing configs
	/// just leave the pack empty.
	/// </summary>
	public static PropPack GetBloodTotalPackage(BloodInfoVo bloodInfo)
	{
		if (bloodInfo == null)
		{
			return null;
		}
		PropPack propPack = new PropPack ();
		PropPack extra = GetQualityExtraPackage (bloodInfo.bloodQuality, bloodInfo.bloodStar, bloodInfo.bloodIndex);
		PropPack up = GetQualityUpAddPackage (bloodInfo.bloodQuality, bloodInfo.bloodStar, bloodInfo.bloodLevel, bloodInfo.bloodIndex);
		
		if (extra != null) 
		{
			propPack.CombinePack (extra);
		}
		
		if (up != null) 
		{
			propPack.CombinePack (up);
		}
        RemoveNonePack(propPack);
		return propPack;
	}

    /// <summary>
    /// 只获取升阶属性
    /// </summary>
    /// <param name="quality"></param>
    /// <param name="star"></param>
    /// <param name="bloodIndex"></param>
    /// <returns></returns>
    public static PropPack GetBloodExtraPackage(int quality, int star, int bloodIndex)
    {
        PropPack propPack = new PropPack();
        PropPack extra = GetQualityExtraPackage(quality, star, bloodIndex);
        if (extra != null)
        {
            propPack.CombinePack(extra);
        }
        RemoveNonePack(propPack);
        return propPack;
    }

    /// <summary>
    /// Removes every key whose value is 0, drops Str unless IsWuliJob(job) is true, and drops Ing
    /// when it is true. With no hero loaded, job 0 is tested.
    /// </summary>
    public static void RemoveNonePack(PropPack totalPack)
    {
        int headJob = 0;
        CRoleObject hero = ObjectManager.mRole;
        if (hero != null)
        {
            headJob = hero.job;
        }
        // Keys are gathered first and removed after the loop, because removing while enumerating
        // Keys would change the collection being walked.
        List<string> toRemoveItem = new List<string>();
		foreach (string key in totalPack.Keys) 
        {
            float value = totalPack.GetPropValue(key);
            if (value == 0)
            {
                toRemoveItem.Add(key);
            }
            if (key.Equals("Str"))
            {
                if (!RoleRefinProInfo.IsWuliJob(headJob))
                {
                    toRemoveItem.Add(key);   
                }
            }
            else if (key.Equals("Ing"))
            {
                if (RoleRefinProInfo.IsWuliJob(headJob))
                {
                    toRemoveItem.Add(key);   
                }
            }
        }
        for (int i = 0; i < toRemoveItem.Count; i++)
        {
            totalPack.Remove(toRemoveItem[i]);  
        }
	}

    /// <summary>
    /// 根据物品ID和等级获取魂石主表相应内容
    /// </summary>
    /// <param name="strStoneId"></param>
    /// <param name="nLevel"></param>
    /// <returns></returns>
    public static SoulStoneMainConfig GetSoulStoneInfo(string strStoneId, int nLevel)
    {
        if (s_DicExSoulStoneConfig == null)
        {
            return null;
        }

        // Both the stone id and the level must exist; otherwise the method returns null.
        if (s_DicExSoulStoneConfig.ContainsKey(strStoneId) && s_DicExSoulStoneConfig[strStoneId].ContainsKey(nLevel))
        {
            return s_DicExSoulStoneConfig[strStoneId][nLevel];
        }

        return null;
    }

    public static SoulStoneLevelItemConfig GetSoulStoneUpgradeItemInfo(string strItemId)
    {
        if (s_DicExSoulStoneLevelItemConfig == null)
        {
            return null;
        }

        if (s_DicExSoulStoneLevelItemConfig.ContainsKey(strItemId))
        {
            return s_DicExSoulStoneLevelItemConfig[strItemId];
        }

        return null;
    }

    /// <summary>
    /// 获取所有魂石套装技能配置信息
    /// </summary>
    /// <returns></returns>
    public static SoulStoneSuitCfg[] GetSoulStoneSuitCfgList()
    {
        // Returns null when ConfigManager has no list for the suit skill path.
        SoulStoneSuitCfgList cfgList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SUIT_SKILL) as SoulStoneSuitCfgList;
        if (cfgList != null)
        {
            return cfgList.list;
        }

        return null;
    }

    /// <summary>
    /// 根据职业、套装ID、魂石等级取魂石套装技能表配置
    /// </summary>
    /// <param name="strSuitId"></param>
    /// <param name="nJob"></param>
    /// <param name="nStoneMinLevel"></param>
    /// <returns></returns>
    public static SoulStoneSuitConfig GetSoulStoneSuitConfig(string strSuitId, int nJob, int nStoneMinLevel)
    {
        SoulStoneSuitCfg[] cfgList = GetSoulStoneSuitCfgList();
        if (cfgList == null || cfgList.Length == 0)
        {
            return null;
        }

        // An exact job match with the requested stone level is returned at once. A job 0 suit with
        // the same id only supplies the fallback, and a later job 0 suit replaces an earlier one.
        SoulStoneSuitCfg suitCfg = null;
        SoulStoneSuitConfig backupCfg = null;
        for (int i = 0; i < cfgList.Length; i++)
        {
            suitCfg = cfgList[i];
            if (suitCfg == null)
            {
                continue;
            }

            if (suitCfg.strSuitId.Equals(strSuitId))
            {
                if (suitCfg.nJob == nJob)
                {
                    for (int j = 0; j < suitCfg.dicExSuit.Count; j++)
                    {
                        if (suitCfg.dicExSuit[j].nStoneLevel == nStoneMinLevel)
                        {
                            return suitCfg.dicExSuit[j];
                        }
                    }
                }
                else if (suitCfg.nJob == 0)
                {
                    // The fallback is read from dicExSuit with nStoneMinLevel as the key.
                    backupCfg = suitCfg.dicExSuit[nStoneMinLevel];
                }
            }
        }

        return backupCfg;
    }

    /// <summary>
    /// 根据魂石类型获取魂石物品ID
    /// </summary>
    /// <param name="strType"></param>
    /// <returns></returns>
    private static string GetSoulStoneIdByType(string strType)
    {
        if (s_DicExSoulStoneConfig == null || s_DicExSoulStoneConfig.Count == 0)
        {
            return string.Empty;
        }
        string strItemId = string.Empty;
        int nCount = s_DicExSoulStoneConfig.Count;
        // The type arrives as text from a split suit id and is compared as an int.
        int nType = UtilTools.IntParse(strType);
        for (int i = 0; i < nCount; i++)
        {
            // Keys are walked by position with GetKey, and the first stone of the requested type
            // wins.
            strItemId = s_DicExSoulStoneConfig.GetKey(i);
            if (string.IsNullOrEmpty(strItemId))
            {
                continue;
            }

            // The type is read from level 1, which relies on every stone having a level 1 entry.
            if (s_DicExSoulStoneConfig[strItemId][1].nStoneType == nType)
            {
                return strItemId;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 获取所有魂石技能信息
    /// </summary>
    /// <param name="dicSuitInfo"></param>
    /// <param name="allEquipSuitIndex"></param>
    /// <returns></returns>
    public static int GetAllSoulStoneSuitInfo(ref DictionaryEx<string, List<SoulStoneSuit.stSuitInfo>> dicSuitInfo, ref int allEquipSuitIndex)
    {
        // Reset first, so every early return reports that no fully equipped suit was found.
        allEquipSuitIndex = -1;
        if (s_DicExSoulStoneSuitConfig == null || ObjectManager.mRole == null || dicSuitInfo == null)
        {
            return 0;
        }

        SoulStoneSuitCfg[] cfgList = GetSoulStoneSuitCfgList();
        if (cfgList == null || cfgList.Length == 0)
        {
            // Without suit configs, the caller's dictionary is returned unchanged, along with its
            // count.
            return dicSuitInfo.Count;
        }

        int nJob = ObjectManager.mRole.job;
        string strItemId = string.Empty;
        SoulStoneSuitCfg suitCfg = null;
        bool bEquip = false;
        int nLevel = 0;
        int nType = 0;
        int count = 0;
        int dSoulStoneType = 0;
        bool hasAllEquipSuit = false;

        for (int i = 0; i < cfgList.Length; i++)
        {
            suitCfg = cfgList[i];

            // Suits for the hero's job and suits marked job 0 are both collected.
            if (suitCfg.nJob == nJob || suitCfg.nJob == 0)
            {
                string[] strSoulStonesType = UtilTools.Split(suitCfg.strSuitId, ',');

                List<SoulStoneSuit.stSuitInfo> listSuitInfo = new List<SoulStoneSuit.stSuitInfo>();
                count = 0;
                // The "all equipped" threshold is one less than the number of split parts: a split
                // into 4 parts needs 3 equipped stones.
                dSoulStoneType = strSoulStonesType.Length - 1;
                hasAllEquipSuit = false;

                for (int j = 0; j < strSoulStonesType.Length; j++)
                {
                    // A type with no matching stone id adds no entry and is not counted.
                    strItemId = GetSoulStoneIdByType(strSoulStonesType[j]);
                    if (string.IsNullOrEmpty(strItemId))
                    {
                        continue;
                    }

                    bEquip = IsEquipSoulStone(strItemId, ref nLevel, ref nType);
                    if (bEquip)
                    {
                        count++;
                    }

                    if (count == dSoulStoneType)
                    {
                        hasAllEquipSuit = true;
                    }

                    listSuitInfo.Add(new SoulStoneSuit.stSuitInfo(strItemId, nType, nLevel, bEquip));
                }

                // A suit id already present is skipped. allEquipSuitIndex is set to the position
                // of the entry just added, so with several full suits it ends on the last one
                // added.
                if (dicSuitInfo.ContainsKey(suitCfg.strSuitId) == false)
                {
                    dicSuitInfo.Add(suitCfg.strSuitId, listSuitInfo);
                    if (hasAllEquipSuit == true)
                    {
                        allEquipSuitIndex = dicSuitInfo.Count-1;
                    }
                }
            }
        }

        // The count includes any entries the caller had already placed in the dictionary.
        return dicSuitInfo.Count;
    }

    /// <summary>
    /// 判断魂石是否已佩戴
    /// </summary>
    /// <param name="strStoneId"></param>
    /// <param name="nLevel"></param>
    /// <param name="nType"></param>
    /// <returns></returns>
    private static bool IsEquipSoulStone(string strStoneId, ref int nLevel, ref int nType)
    {
        // Walks slots 1 to GetMaxBloodIndex and stops at the first slot whose stone id matches;
        // nLevel and nType are written only on a match.
        int nMaxBloodIndex = GetMaxBloodIndex();
        SoulStoneInfoVo stoneInfo = null;
        for (int i = 1; i <= nMaxBloodIndex; i++)
        {
            stoneInfo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(i);
            if (stoneInfo == null)
            {
                continue;
            }

            if (stoneInfo.stoneID == strStoneId)
            {
                nLevel = stoneInfo.stoneLevel;
                nType = stoneInfo.stoneType;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获取魂石总套装技能属性
    /// </summary>
    /// <param name="strSuitId"></param>
    /// <param name="skillLevel"></param>
    /// <param name="curLevelPropPack"></param>
    /// <param name="nextLevelPropPack"></param>
    /// <param name="strSkillDes"></param>
    public static void GetAllSoulStoneSuitSkillProp(ref string strSuitId, ref int skillLevel, ref PropPack curLevelPropPack, ref PropPack nextLevelPropPack, ref string strSkillDes)
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }

        int nMaxBloodIndex = GetMaxBloodIndex();
        SoulStoneInfoVo stoneInfo = null;
        // Both packs are cleared first, so the caller gets null packs whenever no suit config is
        // found.
        curLevelPropPack = null;
        nextLevelPropPack = null;
        int nMinLevel = -1;
        List<int> listType = new List<int>();
        for (int i = 1; i <= nMaxBloodIndex; i++)
        {
            stoneInfo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(i);
            if (stoneInfo == null)
            {
                continue;
            }
            
            if (listType.Count == 0)
            {
                // The first slot with a stone seeds the minimum. Later slots can only lower it.
                nMinLevel = stoneInfo.stoneLevel;
            }
            else
            {
                if (stoneInfo.stoneLevel < nMinLevel)
                {
                    nMinLevel = stoneInfo.stoneLevel;
                }
            }

            listType.Add(stoneInfo.stoneType);
        }
        // With no stones equipped, the method returns and leaves strSuitId, skillLevel and
        // strSkillDes as the caller passed them.
        if (listType.Count == 0)
        {
            return;
        }

        // 按魂石类型排序 避免出现“1,2,3,4”跟“1,2,4,3”情况
        listType.Sort(SortSoulType);
        // Each sorted type is appended with a trailing comma to the caller's strSuitId; types 3,
        // 1, 2 with an empty start give "1,2,3,".
        for (int i = 0; i < listType.Count; i++)
        {
            strSuitId = UtilTools.StringBuilder(strSuitId, listType[i], ",");
        }
        
        // The suit skill level is the lowest stone level: stones at 5, 3 and 7 give 3.
        skillLevel = nMinLevel;
        SoulStoneSuitConfig nextCfg = GetSoulStoneSuitConfig(strSuitId, ObjectManager.mRole.job, nMinLevel);
        if (nextCfg != null)
        {
            // The skill pack key is the skill id, an underscore, then the skill level.
            string strSkillId = UtilTools.StringBuilder(nextCfg.strSkillId, "_", nextCfg.nSkillLevel);
            curLevelPropPack = PropManager.GetSkillDescPropPack(strSkillId);
            strSkillDes = nextCfg.strSkillDes;
        }
    }

    /// <summary>
    /// Ascending integer order, used to sort the types before the suit id is built.
    /// </summary>
    private static int SortSoulType(int t1, int t2)
    {
        return t1.CompareTo(t2);
    }

    /// <summary>
    /// 魂石属性
    /// </summary>
    /// <param name="strItemId"></param>
    /// <param name="nLevel"></param>
    /// <param name="propPack"></param>
    /// <param name="strSkillDes"></param>
    /// <returns></returns>
    public static PropPackType GetSoulStonePropInfo(string strItemId, int nLevel, ref PropPack propPack, ref string strSkillDes)
    {
        // A non-empty property package takes priority over a skill. The caller's pack is created
        // if null and merged into otherwise, so repeated calls accumulate. PROP_INVALID is
        // returned when there is no config or both fields are empty.
        SoulStoneMainConfig cfg = GetSoulStoneInfo(strItemId, nLevel);
        if (cfg != null)
        {
            PropPack tempPropPack = null;
            if (propPack == null)
            {
                propPack = new PropPack();
            }

            if (string.IsNullOrEmpty(cfg.strPropPackageId) == false)
            {
                tempPropPack = PropManager.GetBloodPropPack(cfg.strPropPackageId);
                if (tempPropPack != null)
                {
                    propPack.CombinePack(tempPropPack);
                }
                RemoveNonePack(propPack);
                return PropPackType.PROP_NORMAL;
            }
            else if(string.IsNullOrEmpty(cfg.strSkill) == false)
            {
                string strKillId = UtilTools.StringBuilder(cfg.strSkill, "_", cfg.nSkillLevel);
                tempPropPack = PropManager.GetSkillDescPropPack(strKillId);
                if (tempPropPack != null)
                {
                    propPack.CombinePack(tempPropPack);
                }
                RemoveNonePack(propPack);
                strSkillDes = cfg.strSkillDes;
                return PropPackType.PROP_SKILL;
            }
        }

        return PropPackType.PROP_INVALID;
    }

    /// <summary>
    /// 魂石属性
    /// </summary>
    /// <param name="strItemId"></param>
    /// <param name="nLevel"></param>
    /// <returns></returns>
    public static string GetSoulStonePropStr(string strItemId, int nLevel)
    {
        PropPack propPack = null;
        string strSkillDes = string.Empty;
        string strPropDes = string.Empty;
        // propPack starts as null and stays null when no config is found, which makes the result
        // an empty string.
        PropPackType type = GetSoulStonePropInfo(strItemId, nLevel, ref propPack, ref strSkillDes);
        if (propPack != null)
        {
            if (type == PropPackType.PROP_NORMAL)
            {
                foreach (string prop in propPack.Keys)
                {
                    float value = propPack.GetPropValue(prop);
                    // 副文本：属性名称+属性值
                    strPropDes = UtilTools.StringBuilder(TextManager.GetUIString(prop), "+", value);
                }
            }
            else if (type == PropPackType.PROP_SKILL)
            {
                // For a skill, the localized description is filled with values from the skill's
                // pack.
                strPropDes = BloodTool.GetSkillDes(TextManager.GetString(strSkillDes), propPack);
            }
        }

        return strPropDes;
    }

    /// <summary>
    /// Leaves the label unchanged when either the pack or the label is null; a non-empty prefix is
    /// placed before the description.
    /// </summary>
    public static void SetSkillPropContent(UILabel lblCurProp, PropPack propPack, string strKillDes, string strPrefixInfo = "")
    {
        if (propPack == null)
        {
            return;
        }

        if (lblCurProp == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(strPrefixInfo))
        {
            lblCurProp.text = BloodTool.GetSkillDes(TextManager.GetString(strKillDes), propPack);
        }
        else
        {
            lblCurProp.text = UtilTools.StringBuilder(strPrefixInfo, BloodTool.GetSkillDes(TextManager.GetString(strKillDes), propPack));
        }
    }

    /// <summary>
    /// 获取所有血脉战斗力
    /// </summary>
    /// <returns></returns>
    public static float GetAllBloodPowerValue()
    {
        float powerValue = 0.0f;
        // Sums the per-slot power over slots 1 to GetMaxBloodIndex; slots with no data contribute
        // 0.
        for (int i = GetMaxBloodIndex(), j = 1; j <= i; j++)
        {
            powerValue += GetBloodPowerValue(j);
        }

        return powerValue;
    }

    /// <summary>
    /// 获取指定位置的血脉战斗力
    /// </summary>
    /// <param name="nBloodIndex"></param>
    /// <returns></returns>
    public static float GetBloodPowerValue(int nBloodIndex)
    {
        float powerValue = 0.0f;
        PropPack propPackage = null;

        // 血脉加成
        BloodInfoVo bloodInfo = Instance.Get<BloodDataManager>().GetBloodVoByIntex(nBloodIndex);
        if (bloodInfo != null)
        {
            // The slot's merged pack is already filtered by job, so removed stats add no power.
            propPackage = GetBloodTotalPackage(bloodInfo);
            powerValue = GetPropPackPowerValue(propPackage);
        }

        // 魂石加成 目前暂时没有魂石加成
        SoulStoneInfoVo stoneInfo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(nBloodIndex);
        if (stoneInfo != null)
        {
            propPackage = null;
            powerValue += GetPropPackPowerValue(propPackage);
        }

        return powerValue;
    }

    /// <summary>
    /// 获取属性加成战斗力
    /// </summary>
    /// <param name="propPack"></param>
    /// <returns></returns>
    private static float GetPropPackPowerValue(PropPack propPack)
    {
        float powerValue = 0.0f;
        float rate = 0.0f;

        if (propPack == null)
        {
            return powerValue;
        }

        PropPack propPower = null;
        // Each stat adds its value times the Rate of its battle ability pack: Atk 100 at rate 0.5
        // plus Def 40 at rate 1.2 gives 50 + 48 = 98. Stats with no battle ability pack add
        // nothing.
        foreach (string strKey in propPack.Keys)
        {
            // 取属性值
            float value = propPack.GetPropValue(strKey);

            // 取战斗力比重值
            propPower = PropManager.GetBattleAbilityPropPack(strKey);
            if (propPower == null)
            {
                continue;
            }
            rate = propPower.GetPropValue("Rate");

            // 累加战斗力
            powerValue += rate * value;
        }
        return powerValue;
    }
}
