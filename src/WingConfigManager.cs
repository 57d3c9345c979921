/*
 * Loads rune settings from one binary XML asset into static lookup tables and answers wing and
 * rune queries from them and from config lists fetched through ConfigManager. Init must finish
 * before the rune ID, suit and quality lookups return anything, since it clears the tables, parses
 * each Property node into a RuneConfigInfo and indexes it by ID, by suit type and by the quality
 * digit at the end of its ID. Wing lookups scan the main, strengthen and star lists on every call,
 * matching composite keys built from the numeric wing ID and a level. Wing and rune property packs
 * come from PropManager under similar numeric keys, with rune packs merging a base and a random
 * part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WingConfigManager
{
	/// <summary>
	/// Rune settings by full ID, trailing quality digit included; filled only by Init.
	/// </summary>
	private static Dictionary<string, RuneConfigInfo> runeConfigDic = new Dictionary<string, RuneConfigInfo>();

	private static Dictionary<int, List<RuneSuitConfig>> runeSuitConfigs = new Dictionary<int, List<RuneSuitConfig>>();

	/// <summary>
	/// Rune IDs per suit type, in file order.
	/// </summary>
	private static Dictionary<int, List<string>> suitRuneConfigs = new Dictionary<int, List<string>>();

	/// <summary>
	/// Rune settings per quality digit, in file order.
	/// </summary>
	private static Dictionary<int, List<RuneConfigInfo>> runeQualityConfigs = new Dictionary<int, List<RuneConfigInfo>>();

	public static void Init(Action completeCallback)
	{
		WingConfigManager.runeConfigDic.Clear();
		WingConfigManager.runeSuitConfigs.Clear();
		WingConfigManager.suitRuneConfigs.Clear();
		WingConfigManager.runeQualityConfigs.Clear();
		// One asset is loaded, so one status flag; OnStringFileLoaded is given the count and flags
		// together with completeCallback.
		int totalRecordNum = 1;
		bool[] loadStatus = new bool[totalRecordNum];
		ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.XMLPath,
			"FuwenMain"
		}), false, delegate(VarStore args)
		{
			TextAsset textAsset = args[0] as TextAsset;
			if (textAsset == null)
			{
				// When the asset is missing the flag is still set and completion is still
				// reported, leaving every table empty because they were cleared above.
				LogSystem.LogWarning(new object[]
				{
					"WingConfigManager::FuwenMain data Error1!!"
				});
				loadStatus[0] = true;
				UtilTools.OnStringFileLoaded(completeCallback, totalRecordNum, loadStatus);
			}
			else
			{
				TinyBinaryXml.TbXmlNode docNode = TinyBinaryXml.TbXml.Load(textAsset.bytes).docNode;
				List<TinyBinaryXml.TbXmlNode> nodes = docNode.GetNodes("Object/Property");
				if (nodes != null)
				{
					for (int i = 0; i < nodes.Count; i++)
					{
						TinyBinaryXml.TbXmlNode tbXmlNode = nodes[i];
						RuneConfigInfo runeConfigInfo = new RuneConfigInfo();
						runeConfigInfo.addPackage = tbXmlNode.GetIntValue("BasePackage", 0);
						runeConfigInfo.strID = tbXmlNode.GetStringValue("ID");
						runeConfigInfo.suitType = tbXmlNode.GetIntValue("SoulType", 0);
						runeConfigInfo.pos = tbXmlNode.GetIntValue("EquipType", 0);
						runeConfigInfo.jobLimit = tbXmlNode.GetIntValue("JobLimit", 0);
						runeConfigInfo.addExp = tbXmlNode.GetIntValue("AddExp", 0);
						runeConfigInfo.capitalType = tbXmlNode.GetIntValue("CapitalType", 0);
						runeConfigInfo.capitalNum = tbXmlNode.GetIntValue("CapitalNum", 0);
						runeConfigInfo.sellPrice = tbXmlNode.GetIntValue("SellPrice", 0);
						runeConfigInfo.strPhoto = tbXmlNode.GetStringValue("Icon");
						// The last character of the ID is parsed as the quality and the rest
						// becomes the item ID, so "ABC3" gives quality 3 and item "ABC"; IntParse
						// is given 0 as its fallback.
						runeConfigInfo.iColorLevel = UtilTools.IntParse(runeConfigInfo.strID.Substring(runeConfigInfo.strID.Length - 1, 1), 0);
						runeConfigInfo.itemID = runeConfigInfo.strID.Substring(0, runeConfigInfo.strID.Length - 1);
						// Only the exact string "1" marks a rune as exp material or as a piece.
						runeConfigInfo.isExp = ((!tbXmlNode.GetStringValue("IsExp").Equals("1")) ? false : true);
						runeConfigInfo.isRunePiece = ((tbXmlNode.GetStringValue("IsRunePiece") != "1") ? false : true);
						runeConfigInfo.decompose = tbXmlNode.GetStringValue("Decompose");
						runeConfigInfo.BaptiseBasePackage = tbXmlNode.GetStringValue("BaptiseBasePackage");
						// A repeated ID replaces the earlier entry here, but is still appended
						// again to the suit and quality lists below.
						if (!WingConfigManager.runeConfigDic.ContainsKey(runeConfigInfo.strID))
						{
							WingConfigManager.runeConfigDic.Add(runeConfigInfo.strID, runeConfigInfo);
						}
						else
						{
							WingConfigManager.runeConfigDic[runeConfigInfo.strID] = runeConfigInfo;
						}
						if (WingConfigManager.suitRuneConfigs.ContainsKey(runeConfigInfo.suitType))
						{
							if (WingConfigManager.suitRuneConfigs[runeConfigInfo.suitType] != null)
							{
								WingConfigManager.suitRuneConfigs[runeConfigInfo.suitType].Add(runeConfigInfo.strID);
							}
						}
						else
						{
							List<string> runeIds = new List<string>();
							runeIds.Add(runeConfigInfo.strID);
							WingConfigManager.suitRuneConfigs.Add(runeConfigInfo.suitType, runeIds);
						}
						if (WingConfigManager.runeQualityConfigs.ContainsKey(runeConfigInfo.iColorLevel))
						{
							if (WingConfigManager.runeQualityConfigs[runeConfigInfo.iColorLevel] != null)
							{
								WingConfigManager.runeQualityConfigs[runeConfigInfo.iColorLevel].Add(runeConfigInfo);
							}
						}
						else
						{
							List<RuneConfigInfo> qualityRunes = new List<RuneConfigInfo>();
							qualityRunes.Add(runeConfigInfo);
							WingConfigManager.runeQualityConfigs.Add(runeConfigInfo.iColorLevel, qualityRunes);
						}
					}
				}
				// The flag is set and the asset unloaded only after every node has been indexed.
				loadStatus[0] = true;
				ResourceManager.UnloadAsset(args);
				UtilTools.OnStringFileLoaded(completeCallback, totalRecordNum, loadStatus);
			}
		}, null);
	}

	/// <summary>
	/// Linear scan for the first main wing config with this ID; logs and returns null when nothing
	/// matches or the list is unavailable.
	/// </summary>
	public static WingConfigInfo GetWingConfigByID(string wingConfigID)
	{
		WingConfigInfoList wingConfigInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_WINGMAIN) as WingConfigInfoList;
		if (wingConfigInfoList != null)
		{
			WingConfigInfo[] configs = wingConfigInfoList.list;
			if (configs != null)
			{
				for (int i = 0; i < configs.Length; i++)
				{
					if (configs[i].configID == wingConfigID)
					{
						return configs[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"WingConfigManager::GetWingConfigByID Error : wingConfigID = ",
			wingConfigID
		});
		return null;
	}

	/// <summary>
	/// Returns the first config at the level; the warning is logged only when the list itself is
	/// missing, not when no level matches.
	/// </summary>
	public static WingStrengthenConfig GetStrenConfigByStrenLevel(int strenLevel)
	{
		WingStrengthenConfigList wingStrengthenConfigList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_WINGSTRENGTHEN) as WingStrengthenConfigList;
		if (wingStrengthenConfigList != null)
		{
			WingStrengthenConfig[] configs = wingStrengthenConfigList.list;
			if (configs != null)
			{
				for (int i = 0; i < configs.Length; i++)
				{
					if (configs[i].strenLevel == strenLevel)
					{
						return configs[i];
					}
				}
			}
		}
		else
		{
			LogSystem.LogWarning(new object[]
			{
				"WingConfigManager::GetStrenConfigByStrenLevel asset Error :  = ",
				strenLevel
			});
			return null;
		}
		return null;
	}

	public static WingStarConfig GetStarConfigByStarLevel(WingInfoVo wingVo, int starLevel)
	{
		int wingId = UtilTools.IntParse(wingVo.configID, 0);
		// Star configs are keyed by wing ID times 100 plus star level, so wing "12" at star 3
		// looks up 1203; keys stay distinct only for star levels 0 to 99.
		int starKey = wingId * 100 + starLevel;
		WingStarConfigList wingStarConfigList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_WINGPENETRATION) as WingStarConfigList;
		if (wingStarConfigList != null)
		{
			WingStarConfig[] configs = wingStarConfigList.list;
			if (configs != null)
			{
				for (int i = 0; i < configs.Length; i++)
				{
					if (configs[i].starLevel == starKey)
					{
						return configs[i];
					}
				}
			}
		}
		else
		{
			LogSystem.LogWarning(new object[]
			{
				"WingConfigManager::GetStarConfigByStarLevel asset Error :  = ",
				starKey
			});
			return null;
		}
		return null;
	}

	public static WingConfigInfo GetDefaultWing()
	{
		// Without a role there is no job, so no default wing.
		CRoleObject mRole = ObjectManager.mRole;
		if (mRole == null)
		{
			return null;
		}
		return WingConfigManager.GetDefaultWingByJob(mRole.job);
	}

	public static WingConfigInfo GetDefaultWingByRes(string res)
	{
		if (string.IsNullOrEmpty(res))
		{
			return null;
		}
		ModelInfo modelInfo = RoleConfigManager.GetModelInfo(res);
		if (modelInfo == null)
		{
			return null;
		}
		return WingConfigManager.GetDefaultWingByJob(modelInfo.iJob);
	}

	/// <summary>
	/// The first wing config whose JobLimit equals the job wins, so list order decides between
	/// several matches.
	/// </summary>
	public static WingConfigInfo GetDefaultWingByJob(int iJob)
	{
		WingConfigInfoList wingConfigInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_WINGMAIN) as WingConfigInfoList;
		if (wingConfigInfoList != null)
		{
			WingConfigInfo[] configs = wingConfigInfoList.list;
			if (configs != null)
			{
				for (int i = 0; i < configs.Length; i++)
				{
					if (configs[i].JobLimit == iJob)
					{
						return configs[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"WingConfigManager::GetWingConfigByID Error : iJob = ",
			iJob
		});
		return null;
	}

	/// <summary>
	/// The model name is the configured model with the sex of the res model (RoleInfo) appended.
	/// </summary>
	public static string GetDefaultWingModelByRes(string res)
	{
		WingConfigInfo defaultWingByRes = WingConfigManager.GetDefaultWingByRes(res);
		if (defaultWingByRes != null)
		{
			// GetModelInfo(res) is non-null here, because GetDefaultWingByRes returned null
			// otherwise.
			return UtilTools.StringBuilder(new object[]
			{
				defaultWingByRes.model,
				RoleConfigManager.GetModelInfo(res).iSex.ToString()
			});
		}
		return string.Empty;
	}

	/// <summary>
	/// Same naming for the player's own role: the model followed by the role's sex.
	/// </summary>
	public static string GetDefaultWingModel()
	{
		WingConfigInfo defaultWing = WingConfigManager.GetDefaultWing();
		if (defaultWing != null)
		{
			return UtilTools.StringBuilder(new object[]
			{
				defaultWing.model,
				ObjectManager.mRole.sex.ToString()
			});
		}
		return string.Empty;
	}

	/// <summary>
	/// The star-level model takes priority and the base wing model is the fallback; an empty string
	/// means neither was found.
	/// </summary>
	public static string GetWingModel(WingInfoVo wingInfo)
	{
		WingStarConfig starConfigByStarLevel = WingConfigManager.GetStarConfigByStarLevel(wingInfo, wingInfo.starLevel);
		if (starConfigByStarLevel != null)
		{
			return UtilTools.StringBuilder(new object[]
			{
				starConfigByStarLevel.model,
				ObjectManager.mRole.sex.ToString()
			});
		}
		WingConfigInfo wingConfigByID = WingConfigManager.GetWingConfigByID(wingInfo.configID);
		if (wingConfigByID != null)
		{
			return UtilTools.StringBuilder(new object[]
			{
				wingConfigByID.model,
				ObjectManager.mRole.sex.ToString()
			});
		}
		return string.Empty;
	}

	/// <summary>
	/// Same key as GetStarConfigByStarLevel, built from the ID string; when the star list itself is
	/// missing it returns empty without trying the base wing model.
	/// </summary>
	public static string GetWingModelByStar(string configID, int nStar)
	{
		int wingId = UtilTools.IntParse(configID, 0);
		int starKey = wingId * 100 + nStar;
		WingStarConfigList wingStarConfigList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_WINGPENETRATION) as WingStarConfigList;
		WingStarConfig wingStarConfig = null;
		if (wingStarConfigList != null)
		{
			WingStarConfig[] configs = wingStarConfigList.list;
			if (configs != null)
			{
				for (int i = 0; i < configs.Length; i++)
				{
					if (configs[i].starLevel == starKey)
					{
						wingStarConfig = configs[i];
						break;
					}
				}
			}
		}
		else
		{
			LogSystem.LogWarning(new object[]
			{
				"WingConfigManager::GetStarConfigByStarLevel asset Error :  = ",
				starKey
			});
			return string.Empty;
		}
		if (wingStarConfig != null)
		{
			return UtilTools.StringBuilder(new object[]
			{
				wingStarConfig.model,
				ObjectManager.mRole.sex.ToString()
			});
		}
		WingConfigInfo wingConfigByID = WingConfigManager.GetWingConfigByID(configID);
		if (wingConfigByID != null)
		{
			return UtilTools.StringBuilder(new object[]
			{
				wingConfigByID.model,
				ObjectManager.mRole.sex.ToString()
			});
		}
		return string.Empty;
	}

	public static RuneConfigInfo GetRuneConfigByID(string runeConfigID)
	{
		if (WingConfigManager.runeConfigDic.ContainsKey(runeConfigID))
		{
			return WingConfigManager.runeConfigDic[runeConfigID];
		}
		return null;
	}

	public static RuneConfigInfo GetRuneConfigByID(string runeConfigID, int quality)
	{
		// The quality is appended first, so "ABC" with 3 tries "ABC3", then falls back to the bare
		// ID.
		string qualityId = UtilTools.StringBuilder(new object[]
		{
			runeConfigID,
			quality
		});
		if (WingConfigManager.runeConfigDic.ContainsKey(qualityId))
		{
			return WingConfigManager.runeConfigDic[qualityId];
		}
		if (WingConfigManager.runeConfigDic.ContainsKey(runeConfigID))
		{
			return WingConfigManager.runeConfigDic[runeConfigID];
		}
		return null;
	}

	/// <summary>
	/// Copies the keys and returns the first rune with a baptise package whose job and slot
	/// position match; dictionary enumeration order decides among several.
	/// </summary>
	public static RuneConfigInfo GetGoldRuneInfo(int index, int nJob)
	{
		List<string> keys = new List<string>(WingConfigManager.runeConfigDic.Keys);
		for (int i = 0; i < keys.Count; i++)
		{
			RuneConfigInfo runeConfigInfo = WingConfigManager.runeConfigDic[keys[i]];
			if (runeConfigInfo != null && !string.IsNullOrEmpty(runeConfigInfo.BaptiseBasePackage) && runeConfigInfo.jobLimit == nJob && runeConfigInfo.pos == index)
			{
				return runeConfigInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the stored list itself, so a caller that changes it changes the index.
	/// </summary>
	public static List<RuneConfigInfo> GetRuneQualityList(int quality)
	{
		if (WingConfigManager.runeQualityConfigs.ContainsKey(quality))
		{
			return WingConfigManager.runeQualityConfigs[quality];
		}
		return null;
	}

	public static RuneLevelConfig GetRuneLevelConfigByID(int strenLevel, int iRuneQuality)
	{
		// Levels above 30 are answered only for quality 6; any other quality gets null without
		// reading the list. The match itself uses only the level.
		if (iRuneQuality != 6 && strenLevel > 30)
		{
			return null;
		}
		RuneLevelConfigList runeLevelConfigList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FUWENLEVEL) as RuneLevelConfigList;
		if (runeLevelConfigList != null)
		{
			RuneLevelConfig[] configs = runeLevelConfigList.list;
			if (configs != null)
			{
				for (int i = 0; i < configs.Length; i++)
				{
					if (configs[i].ID == strenLevel)
					{
						return configs[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"WingConfigManager::GetRuneLevelConfigByID Error : id = ",
			strenLevel
		});
		return null;
	}

	/// <summary>
	/// Type, level and count must all match; the warning reports only the suit type.
	/// </summary>
	public static FuwensoulDataVo GetRuneSuitListByTypeAndLevel(int suitType, int activeLevel, int suitNum)
	{
		FuwensoulDataList fuwensoulDataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FUWENSOUL) as FuwensoulDataList;
		if (fuwensoulDataList != null)
		{
			FuwensoulDataVo[] suits = fuwensoulDataList.list;
			if (suits != null)
			{
				for (int i = 0; i < suits.Length; i++)
				{
					if (suits[i].suitType == suitType && suits[i].suitLevel == activeLevel && suits[i].suitNum == suitNum)
					{
						return suits[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"WingConfigManager::GetRuneSuitListByTypeAndLevel Error : id = ",
			suitType
		});
		return null;
	}

	/// <summary>
	/// Returns the first config in the suit type's list with the given piece count.
	/// </summary>
	public static RuneSuitConfig GetRuneSuitByTypeAndNum(int suitType, int suitNum)
	{
		if (WingConfigManager.runeSuitConfigs.ContainsKey(suitType))
		{
			List<RuneSuitConfig> suitConfigs = WingConfigManager.runeSuitConfigs[suitType];
			for (int i = 0; i < suitConfigs.Count; i++)
			{
				if (suitConfigs[i].suitNum == suitNum)
				{
					return suitConfigs[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the stored list itself, in file order, or null for an unknown suit type.
	/// </summary>
	public static List<string> GetRuneListBySuitType(int suitType)
	{
		if (WingConfigManager.suitRuneConfigs.ContainsKey(suitType))
		{
			return WingConfigManager.suitRuneConfigs[suitType];
		}
		return null;
	}

	/// <summary>
	/// Suit types whose localized names coincide give one entry, from the first type met in key
	/// order; its quality is that of the suit's first rune ID.
	/// </summary>
	public static List<object> GetSuitInfoList()
	{
		List<object> suitInfos = new List<object>();
		List<int> suitTypes = new List<int>(WingConfigManager.suitRuneConfigs.Keys);
		List<string> suitNames = new List<string>();
		for (int i = 0; i < suitTypes.Count; i++)
		{
			string suitNameString = WingTool.GetSuitNameString(suitTypes[i]);
			string nameString = TextManager.GetNameString(suitNameString);
			if (!suitNames.Contains(nameString))
			{
				suitNames.Add(nameString);
				SuitInfo suitInfo = new SuitInfo();
				suitInfo.Name = nameString;
				List<string> runeIds = new List<string>();
				WingConfigManager.suitRuneConfigs.TryGetValue(suitTypes[i], out runeIds);
				if (runeIds.Count != 0)
				{
					suitInfo.Quality = WingConfigManager.runeConfigDic[runeIds[0]].iColorLevel;
				}
				suitInfo.SuitType = suitTypes[i];
				suitInfos.Add(suitInfo);
			}
		}
		return suitInfos;
	}

	/// <summary>
	/// Walks the rune slots, setting iSuitLvl to the lowest rumingQuality; an empty slot sets it to
	/// 0 and later slots can only lower it. Packs of quality 6 and above are combined into
	/// suitPack, which is created only when a pack exists and is not reset first, so a passed-in
	/// pack is added to.
	/// </summary>
	public static void GetRuneRumingSuitProp(ref PropPack suitPack, ref int iSuitLvl)
	{
		int slotPos = 0;
		PropPack propPack = null;
		for (int i = 0; i < WingTool.runeSlotCount; i++)
		{
			slotPos = i + WingTool.runeSlotStartPos;
			RuneObjInfo runeObjInfoByIndex = Instance.Get<WingDataManager>().GetRuneObjInfoByIndex(slotPos);
			if (runeObjInfoByIndex == null)
			{
				iSuitLvl = 0;
			}
			else
			{
				if (i == 0)
				{
					iSuitLvl = runeObjInfoByIndex.rumingQuality;
				}
				if (runeObjInfoByIndex.rumingQuality < iSuitLvl)
				{
					iSuitLvl = runeObjInfoByIndex.rumingQuality;
				}
				if (runeObjInfoByIndex.quality >= 6)
				{
					propPack = PropManager.GetRunePropPack(runeObjInfoByIndex.rumingBasePackageId.ToString());
					if (propPack != null)
					{
						if (suitPack == null)
						{
							suitPack = new PropPack();
						}
						suitPack.CombinePack(propPack);
					}
				}
			}
		}
	}

	/// <summary>
	/// Orders by quality descending, then suit type and slot ascending; a rune without config
	/// compares equal to everything.
	/// </summary>
	public static int SortRuneBag(PackItemInfo vo1, PackItemInfo vo2)
	{
		RuneConfigInfo config1 = WingConfigManager.GetRuneConfigByID(vo1.itemId, vo1.quality);
		RuneConfigInfo config2 = WingConfigManager.GetRuneConfigByID(vo2.itemId, vo2.quality);
		int result = 0;
		if (config1 == null || config2 == null)
		{
			LogSystem.LogWarning(new object[]
			{
				"Fuwen not config",
				vo1.itemId,
				"  ",
				vo2.itemId
			});
			return result;
		}
		if (config1.iColorLevel != config2.iColorLevel)
		{
			result = config2.iColorLevel.CompareTo(config1.iColorLevel);
		}
		else if (config1.suitType != config2.suitType)
		{
			result = config1.suitType.CompareTo(config2.suitType);
		}
		else
		{
			result = config1.pos.CompareTo(config2.pos);
		}
		return result;
	}

	/// <summary>
	/// Orders by quality ascending, then slot, then suit type, the reverse quality order of
	/// SortRuneBag.
	/// </summary>
	public static int SortRuneSelectBag(PackItemInfo vo1, PackItemInfo vo2)
	{
		RuneConfigInfo config1 = WingConfigManager.GetRuneConfigByID(vo1.itemId, vo1.quality);
		RuneConfigInfo config2 = WingConfigManager.GetRuneConfigByID(vo2.itemId, vo2.quality);
		int result = 0;
		if (config1 == null || config2 == null)
		{
			LogSystem.LogWarning(new object[]
			{
				"Fuwen not config",
				vo1.itemId,
				"  ",
				vo2.itemId
			});
			return result;
		}
		if (config1.iColorLevel != config2.iColorLevel)
		{
			result = config1.iColorLevel.CompareTo(config2.iColorLevel);
		}
		else if (config1.pos != config2.pos)
		{
			result = config1.pos.CompareTo(config2.pos);
		}
		else
		{
			result = config1.suitType.CompareTo(config2.suitType);
		}
		return result;
	}

	public static RuneSuitLevelConfig GetSuitLevelConfig(int runeLevel, int nRuneQuality)
	{
		// Above level 7 only gold runes get a config; others get null without a lookup.
		if (runeLevel > 7 && !WingTool.IsGoldRune(nRuneQuality))
		{
			return null;
		}
		RuneSuitLevelConfigList runeSuitLevelConfigList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FUWENSOULLEVEL) as RuneSuitLevelConfigList;
		if (runeSuitLevelConfigList != null)
		{
			RuneSuitLevelConfig[] configs = runeSuitLevelConfigList.list;
			if (configs != null)
			{
				for (int i = 0; i < configs.Length; i++)
				{
					if (configs[i].suitLevel == runeLevel)
					{
						return configs[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"WingConfigManager::GetSuitLevelConfig Error : suitLevel = ",
			runeLevel
		});
		return null;
	}

	/// <summary>
	/// Returns the suit level of the first config whose min to max range contains the level, so
	/// with a range of 1 to 10, level 5 gets that config's level; 0 when none does.
	/// </summary>
	public static int GetSuitLevel(int runeLevel)
	{
		RuneSuitLevelConfigList runeSuitLevelConfigList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FUWENSOULLEVEL) as RuneSuitLevelConfigList;
		if (runeSuitLevelConfigList != null)
		{
			RuneSuitLevelConfig[] configs = runeSuitLevelConfigList.list;
			if (configs != null)
			{
				for (int i = 0; i < configs.Length; i++)
				{
					if (configs[i].minLevel <= runeLevel && configs[i].maxLevel >= runeLevel)
					{
						return configs[i].suitLevel;
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// With levels 5, 2, 9, 7 and activeNum 3 the sorted list is 2, 5, 7, 9 and index 1 gives 5,
	/// the lowest of the three highest. The caller's list is sorted in place.
	/// </summary>
	public static int GetActivateSuitLevel(List<int> runeLevels, int activeNum)
	{
		if (activeNum > runeLevels.Count)
		{
			return 1;
		}
		runeLevels.Sort();
		int suitLevel = runeLevels[runeLevels.Count - activeNum];
		return WingConfigManager.GetSuitLevel(suitLevel);
	}

	public static PropPack GetWingAddPackage(WingInfoVo wingVo)
	{
		// Uses the strengthen level kept by WingDataManager.
		return WingConfigManager.GetWingAddPackage(wingVo, Instance.Get<WingDataManager>().wingStrenLevel);
	}

	public static PropPack GetWingAddPackage(WingInfoVo wingVo, int strLevel)
	{
		// Key is wing ID times 10000 plus level, so wing "12" at level 5 reads "120005"; level 0
		// is treated as 1.
		int wingId = UtilTools.IntParse(wingVo.configID, 0);
		if (strLevel == 0)
		{
			strLevel = 1;
		}
		return PropManager.GetWingPropPack((wingId * 10000 + strLevel).ToString());
	}

	public static PropPack GetWingStarPackage(WingInfoVo wingVo, int starLevel)
	{
		// Star packs sit 1000 above the strengthen keys, so wing 12 at star 3 reads "121003"; the
		// two ranges stay apart while strengthen levels are below 1000.
		if (starLevel <= 0)
		{
			return null;
		}
		int wingId = UtilTools.IntParse(wingVo.configID, 0);
		return PropManager.GetWingPropPack((wingId * 10000 + 1000 + starLevel).ToString());
	}

	public static void GetWingFightValue(WingInfoVo wingVo, ref int fightValue)
	{
		// Always reports 0, whatever the wing.
		fightValue = 0;
	}

	public static PropPack GetRuneBasePackage(int runeStrenLevel, int basePackage)
	{
		// A package of 0 means none; otherwise the level is added, so 5000 at level 7 reads
		// "5007".
		if (basePackage == 0)
		{
			return null;
		}
		return PropManager.GetRunePropPack((basePackage + runeStrenLevel).ToString());
	}

	public static PropPack GetRuneRandomPackage(int runeStrenLevel, int randomPackage)
	{
		if (randomPackage == 0)
		{
			return null;
		}
		return PropManager.GetRunePropPack((randomPackage + runeStrenLevel).ToString());
	}

	/// <summary>
	/// Fetches the base and random packs at this level; when both exist, random values are written
	/// first and base values after them, and when only one exists it is returned as fetched,
	/// without a copy.
	/// </summary>
	public static PropPack GetRuneTotalPackage(int runeStrenLevel, RuneObjInfo objInfo)
	{
		PropPack runeBasePackage = WingConfigManager.GetRuneBasePackage(runeStrenLevel, objInfo.addPackage);
		PropPack runeRandomPackage = WingConfigManager.GetRuneRandomPackage(runeStrenLevel, UtilTools.IntParse(objInfo.modifyPackage, 0));
		// A non-gold rune above level 30 with no pack at its level falls back to level 30, so
		// level 35 on base 5000 tries "5035" and then "5030".
		if (runeBasePackage == null && runeStrenLevel > 30 && !WingTool.IsGoldRune(objInfo.quality))
		{
			runeBasePackage = WingConfigManager.GetRuneBasePackage(30, objInfo.addPackage);
		}
		if (runeRandomPackage == null && runeStrenLevel > 30 && !WingTool.IsGoldRune(objInfo.quality))
		{
			runeRandomPackage = WingConfigManager.GetRuneRandomPackage(30, UtilTools.IntParse(objInfo.modifyPackage, 0));
		}
		if (runeBasePackage != null && runeRandomPackage != null)
		{
			PropPack propPack = new PropPack();
			float propValue = 0f;
			foreach (string randomKey in runeRandomPackage.Keys)
			{
				propValue = runeRandomPackage.GetPropValue(randomKey);
				propPack.SetPropValue(randomKey, propValue);
				if (runeBasePackage.Contains(randomKey))
				{
					propPack.CombinePack(runeBasePackage);
				}
			}
			foreach (string baseKey in runeBasePackage.Keys)
			{
				propValue = runeBasePackage.GetPropValue(baseKey);
				propPack.SetPropValue(baseKey, propValue);
			}
			return propPack;
		}
		if (runeBasePackage != null)
		{
			return runeBasePackage;
		}
		if (runeRandomPackage != null)
		{
			return runeRandomPackage;
		}
		return null;
	}

	/// <summary>
	/// Same as the RuneObjInfo overload, reading the packages and quality from a bag item.
	/// </summary>
	public static PropPack GetRuneTotalPackage(int runeStrenLevel, PackItemInfo objInfo)
	{
		PropPack runeBasePackage = WingConfigManager.GetRuneBasePackage(runeStrenLevel, objInfo.addPackage);
		PropPack runeRandomPackage = WingConfigManager.GetRuneRandomPackage(runeStrenLevel, UtilTools.IntParse(objInfo.modifyPackage, 0));
		if (runeBasePackage == null && runeStrenLevel > 30 && !WingTool.IsGoldRune(objInfo.quality))
		{
			runeBasePackage = WingConfigManager.GetRuneBasePackage(30, objInfo.addPackage);
		}
		if (runeRandomPackage == null && runeStrenLevel > 30 && !WingTool.IsGoldRune(objInfo.quality))
		{
			runeRandomPackage = WingConfigManager.GetRuneRandomPackage(30, UtilTools.IntParse(objInfo.modifyPackage, 0));
		}
		if (runeBasePackage != null && runeRandomPackage != null)
		{
			PropPack propPack = new PropPack();
			float propValue = 0f;
			foreach (string randomKey in runeRandomPackage.Keys)
			{
				propValue = runeRandomPackage.GetPropValue(randomKey);
				propPack.SetPropValue(randomKey, propValue);
				if (runeBasePackage.Contains(randomKey))
				{
					propPack.CombinePack(runeBasePackage);
				}
			}
			foreach (string baseKey in runeBasePackage.Keys)
			{
				propValue = runeBasePackage.GetPropValue(baseKey);
				propPack.SetPropValue(baseKey, propValue);
			}
			return propPack;
		}
		if (runeBasePackage != null)
		{
			return runeBasePackage;
		}
		if (runeRandomPackage != null)
		{
			return runeRandomPackage;
		}
		return null;
	}

	/// <summary>
	/// Has no level-30 fallback; when both packs exist every key goes through AddPropValue into a
	/// new pack, random keys first and base keys after.
	/// </summary>
	public static PropPack GetRuneTotalPackageNoCombine(int runeStrenLevel, int basePackage, int randomPackage)
	{
		PropPack runeBasePackage = WingConfigManager.GetRuneBasePackage(runeStrenLevel, basePackage);
		PropPack runeRandomPackage = WingConfigManager.GetRuneRandomPackage(runeStrenLevel, randomPackage);
		if (runeBasePackage != null && runeRandomPackage != null)
		{
			PropPack propPack = new PropPack();
			float propValue = 0f;
			for (int i = 0; i < runeRandomPackage.Keys.Count; i++)
			{
				propValue = runeRandomPackage.GetPropValue(runeRandomPackage.Keys[i]);
				propPack.AddPropValue(runeRandomPackage.Keys[i], propValue);
			}
			for (int j = 0; j < runeBasePackage.Keys.Count; j++)
			{
				propValue = runeBasePackage.GetPropValue(runeBasePackage.Keys[j]);
				propPack.AddPropValue(runeBasePackage.Keys[j], propValue);
			}
			return propPack;
		}
		if (runeBasePackage != null)
		{
			return runeBasePackage;
		}
		if (runeRandomPackage != null)
		{
			return runeRandomPackage;
		}
		return null;
	}

	/// <summary>
	/// Bag-item version with the same level-30 fallback as GetRuneTotalPackage, but keys go through
	/// AddPropValue as in the overload above.
	/// </summary>
	public static PropPack GetRuneTotalPackageNoCombine(int runeStrenLevel, PackItemInfo objInfo)
	{
		PropPack runeBasePackage = WingConfigManager.GetRuneBasePackage(runeStrenLevel, objInfo.addPackage);
		PropPack runeRandomPackage = WingConfigManager.GetRuneRandomPackage(runeStrenLevel, UtilTools.IntParse(objInfo.modifyPackage, 0));
		if (runeBasePackage == null && runeStrenLevel > 30 && !WingTool.IsGoldRune(objInfo.quality))
		{
			runeBasePackage = WingConfigManager.GetRuneBasePackage(30, objInfo.addPackage);
		}
		if (runeRandomPackage == null && runeStrenLevel > 30 && !WingTool.IsGoldRune(objInfo.quality))
		{
			runeRandomPackage = WingConfigManager.GetRuneRandomPackage(30, UtilTools.IntParse(objInfo.modifyPackage, 0));
		}
		if (runeBasePackage != null && runeRandomPackage != null)
		{
			PropPack propPack = new PropPack();
			float propValue = 0f;
			for (int i = 0; i < runeRandomPackage.Keys.Count; i++)
			{
				propValue = runeRandomPackage.GetPropValue(runeRandomPackage.Keys[i]);
				propPack.AddPropValue(runeRandomPackage.Keys[i], propValue);
			}
			for (int j = 0; j < runeBasePackage.Keys.Count; j++)
			{
				propValue = runeBasePackage.GetPropValue(runeBasePackage.Keys[j]);
				propPack.AddPropValue(runeBasePackage.Keys[j], propValue);
			}
			return propPack;
		}
		if (runeBasePackage != null)
		{
			return runeBasePackage;
		}
		if (runeRandomPackage != null)
		{
			return runeRandomPackage;
		}
		return null;
	}
}
