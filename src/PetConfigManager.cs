/*
 * Loads five pet rebirth and skill tables from XML into static dictionaries, and answers lookups
 * against those and against table lists held by ConfigManager. Init starts all five asynchronous
 * loads at once; each callback fills its own dictionary and marks its own slot in a shared flag
 * array before reporting to the completion callback. The remaining methods are stateless readers
 * that combine level, star, step and skill table rows into PropPack values through PropManager.
 * The fight-value methods then weight those values by battle-ability rates. The dictionary-backed
 * getters return nothing useful until the matching Init load has run.
 */
using System;
using System.Collections.Generic;
using TinyBinaryXml;
using UnityEngine;

public class PetConfigManager
{
	public static int MAXTREASURECOUNT = 3;
	/// <summary>
	/// Skill point rows keyed by VIPLevel. When two rows share a level, only the first one parsed
	/// is kept.
	/// </summary>
	private static Dictionary<int, SkillPointsInfo> petSkillPointsConfig = new Dictionary<int, SkillPointsInfo>();
	/// <summary>
	/// Jewel ranges keyed by the raw ID string from pet_rebirth_stagequality. That string has the
	/// form "quality_level". A later row with the same ID replaces an earlier one.
	/// </summary>
	private static Dictionary<string, PetJewelInfo> petJewelConfig = new Dictionary<string, PetJewelInfo>();
	/// <summary>
	/// Skill book rows keyed by the integer ID column of pet_rebirth_skillquality. A later row with
	/// the same ID replaces an earlier one.
	/// </summary>
	private static Dictionary<int, SkillBookUseInfo> petSkillBookConfig = new Dictionary<int, SkillBookUseInfo>();
	/// <summary>
	/// A single shared condition object filled from pet_rebirth. Init does not reset it, so if that
	/// file fails to load, values from an earlier load remain.
	/// </summary>
	public static ReLifeCondition mRelifeCondition = new ReLifeCondition();
	/// <summary>
	/// Growth-quality ranges keyed by the ID string of pet_rebirth_quality. Lookups either use the
	/// ID directly or scan every entry for a range that contains a grow value.
	/// </summary>
	private static Dictionary<string, PetGrowupRangeInfo> petGroupRangConfig = new Dictionary<string, PetGrowupRangeInfo>();
	/// <summary>
	/// Number of asynchronous loads started by Init. It sizes the flag array passed to
	/// UtilTools.OnStringFileLoaded, so it must stay equal to the number of loaders and their slot
	/// indices 0 to 4.
	/// </summary>
	private static int totalNums = 5;

	/// <summary>
	/// Clears the four dictionaries and starts five asset loads whose callbacks run in whatever
	/// order the loads finish. Each callback owns a fixed slot in the flag array: 0 for
	/// Pet_Skill_Point, 1 for pet_rebirth_skillquality, 2 for pet_rebirth_stagequality, 3 for
	/// pet_rebirth_quality and 4 for pet_rebirth. These slots do not follow call order. Every
	/// callback sets its slot and then hands completeCallback, totalNums and the array to
	/// UtilTools.OnStringFileLoaded.
	/// </summary>
	public static void Init(Action completeCallback)
	{
		// One array is captured by all five lambdas, so completion is tracked across callbacks
		// that may arrive in any order.
		bool[] loaded = new bool[PetConfigManager.totalNums];
		// Clearing first stops a repeated Init from mixing stale rows with new ones.
		// mRelifeCondition is not cleared here.
		PetConfigManager.petSkillPointsConfig.Clear();
		PetConfigManager.petGroupRangConfig.Clear();
		PetConfigManager.petJewelConfig.Clear();
		PetConfigManager.petSkillBookConfig.Clear();
		// The asset path is built from ResourceDefine.XMLPath followed by the table name.
		ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.XMLPath,
			"Pet_Skill_Point"
		}), false, delegate(VarStore args)
		{
			TextAsset textAsset = args[0] as TextAsset;
			// A missing asset still marks its slot and reports, so the other loads are not left
			// waiting on it; nothing is parsed and nothing is unloaded.
			if (textAsset == null)
			{
				loaded[0] = true;
				UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, loaded);
				LogSystem.LogWarning(new object[]
				{
					"EquipStrengthenConfiger::Pet_Skill_Point data Error1!!"
				});
				return;
			}
			TbXmlNode tbXmlNode = TbXml.Load(textAsset.bytes).docNode;
			// Each Object/Property node is one table row. A null result leaves the dictionary
			// empty, but the slot is still marked below.
			List<TbXmlNode> nodes = tbXmlNode.GetNodes("Object/Property");
			if (nodes != null)
			{
				for (int i = 0; i < nodes.Count; i++)
				{
					TbXmlNode pointNode = nodes[i];
					SkillPointsInfo skillPointsInfo = new SkillPointsInfo();
					skillPointsInfo.vipLevel = pointNode.GetIntValue("VIPLevel", 0);
					skillPointsInfo.timeInterval = pointNode.GetIntValue("TimeInterval", 0);
					skillPointsInfo.getPoint = pointNode.GetIntValue("Point", 0);
					skillPointsInfo.buyCount = pointNode.GetIntValue("BuyCount", 0);
					skillPointsInfo.price = pointNode.GetIntValue("Price", 0);
					// Unlike the other three tables, a duplicate VIP level here is ignored rather
					// than replacing the earlier row.
					if (!PetConfigManager.petSkillPointsConfig.ContainsKey(skillPointsInfo.vipLevel))
					{
						PetConfigManager.petSkillPointsConfig.Add(skillPointsInfo.vipLevel, skillPointsInfo);
					}
				}
			}
			// The asset is released only after every row has been copied into plain objects, and
			// the slot is marked before reporting.
			loaded[0] = true;
			ResourceManager.UnloadAsset(args);
			UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, loaded);
		}, null);
		ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.XMLPath,
			"pet_rebirth"
		}), false, delegate(VarStore args)
		{
			TextAsset textAsset = args[0] as TextAsset;
			if (textAsset == null)
			{
				// Slot 4 belongs to this load even though it is the second call.
				loaded[4] = true;
				UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, loaded);
				LogSystem.LogWarning(new object[]
				{
					"pet_rebirth data Error1!!"
				});
				return;
			}
			TbXmlNode tbXmlNode = TbXml.Load(textAsset.bytes).docNode;
			List<TbXmlNode> nodes = tbXmlNode.GetNodes("Object/Property");
			if (nodes != null)
			{
				for (int i = 0; i < nodes.Count; i++)
				{
					TbXmlNode relifeNode = nodes[i];
					// Every row writes the same three fields, so when the file has several rows
					// the last one wins.
					PetConfigManager.mRelifeCondition.lv = relifeNode.GetIntValue("Level", 0);
					PetConfigManager.mRelifeCondition.starLv = relifeNode.GetIntValue("StarLevel", 0);
					PetConfigManager.mRelifeCondition.stepLv = relifeNode.GetIntValue("StepLevel", 0);
				}
			}
			loaded[4] = true;
			ResourceManager.UnloadAsset(args);
			UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, loaded);
		}, null);
		ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.XMLPath,
			"pet_rebirth_stagequality"
		}), false, delegate(VarStore args)
		{
			TextAsset textAsset = args[0] as TextAsset;
			if (textAsset == null)
			{
				loaded[2] = true;
				UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, loaded);
				LogSystem.LogWarning(new object[]
				{
					"pet_relife_jewel data Error1!!"
				});
				return;
			}
			TbXmlNode tbXmlNode = TbXml.Load(textAsset.bytes).docNode;
			List<TbXmlNode> nodes = tbXmlNode.GetNodes("Object/Property");
			if (nodes != null)
			{
				for (int i = 0; i < nodes.Count; i++)
				{
					TbXmlNode jewelNode = nodes[i];
					PetJewelInfo petJewelInfo = new PetJewelInfo();
					string stringValue = jewelNode.GetStringValue("ID");
					// An ID such as "3_2" splits into quality 3 and jewel level 2. Unparsable
					// parts fall back to 0 through UtilTools.IntParse.
					string[] idParts = UtilTools.Split(stringValue, '_');
					// Rows whose ID does not split into exactly two parts are skipped entirely.
					if (idParts.Length == 2)
					{
						petJewelInfo.quailty = UtilTools.IntParse(idParts[0], 0);
						petJewelInfo.jewelLv = UtilTools.IntParse(idParts[1], 0);
						petJewelInfo.min = jewelNode.GetFloatValue("Min", 0f);
						petJewelInfo.max = jewelNode.GetFloatValue("Max", 0f);
						// The key is the unsplit ID string, so "3_2" is stored under "3_2".
						if (!PetConfigManager.petJewelConfig.ContainsKey(stringValue))
						{
							PetConfigManager.petJewelConfig.Add(stringValue, petJewelInfo);
						}
						else
						{
							PetConfigManager.petJewelConfig[stringValue] = petJewelInfo;
						}
					}
				}
			}
			loaded[2] = true;
			ResourceManager.UnloadAsset(args);
			UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, loaded);
		}, null);
		ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.XMLPath,
			"pet_rebirth_skillquality"
		}), false, delegate(VarStore args)
		{
			TextAsset textAsset = args[0] as TextAsset;
			if (textAsset == null)
			{
				loaded[1] = true;
				UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, loaded);
				LogSystem.LogWarning(new object[]
				{
					"pet_relife_skillbook data Error1!!"
				});
				return;
			}
			TbXmlNode tbXmlNode = TbXml.Load(textAsset.bytes).docNode;
			List<TbXmlNode> nodes = tbXmlNode.GetNodes("Object/Property");
			if (nodes != null)
			{
				for (int i = 0; i < nodes.Count; i++)
				{
					TbXmlNode bookNode = nodes[i];
					SkillBookUseInfo skillBookUseInfo = new SkillBookUseInfo();
					// The ID column becomes the integer key that GetSkillBookInfoByLevel later
					// matches exactly.
					skillBookUseInfo.level = bookNode.GetIntValue("ID", 0);
					skillBookUseInfo.initSuccess = bookNode.GetFloatValue("Rate", 0f);
					skillBookUseInfo.itemId = bookNode.GetStringValue("CanUseItem");
					skillBookUseInfo.oneAddPercent = bookNode.GetFloatValue("AddRate", 0f);
					skillBookUseInfo.addMaxTimes = bookNode.GetIntValue("MaxNum", 0);
					if (!PetConfigManager.petSkillBookConfig.ContainsKey(skillBookUseInfo.level))
					{
						PetConfigManager.petSkillBookConfig.Add(skillBookUseInfo.level, skillBookUseInfo);
					}
					else
					{
						PetConfigManager.petSkillBookConfig[skillBookUseInfo.level] = skillBookUseInfo;
					}
				}
			}
			loaded[1] = true;
			ResourceManager.UnloadAsset(args);
			UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, loaded);
		}, null);
		ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.XMLPath,
			"pet_rebirth_quality"
		}), false, delegate(VarStore args)
		{
			TextAsset textAsset = args[0] as TextAsset;
			if (textAsset == null)
			{
				loaded[3] = true;
				UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, loaded);
				LogSystem.LogWarning(new object[]
				{
					"pet_relife_quality data Error1!!"
				});
				return;
			}
			TbXmlNode tbXmlNode = TbXml.Load(textAsset.bytes).docNode;
			List<TbXmlNode> nodes = tbXmlNode.GetNodes("Object/Property");
			if (nodes != null)
			{
				for (int i = 0; i < nodes.Count; i++)
				{
					TbXmlNode rangeNode = nodes[i];
					PetGrowupRangeInfo petGrowupRangeInfo = new PetGrowupRangeInfo();
					// The ID string is stored both in lv and as the dictionary key, so
					// GetPetGrowupRangeInfoByID and GetPetColorByQuailty take this same text.
					petGrowupRangeInfo.lv = rangeNode.GetStringValue("ID");
					petGrowupRangeInfo.min = rangeNode.GetFloatValue("QuailtyMin", 0f);
					petGrowupRangeInfo.max = rangeNode.GetFloatValue("QuailtyMax", 0f);
					petGrowupRangeInfo.juLingLvId = rangeNode.GetStringValue("ConsumItem");
					petGrowupRangeInfo.juLingLvSum = rangeNode.GetIntValue("ConsumNum", 0);
					petGrowupRangeInfo.xianHunSum = rangeNode.GetIntValue("GradeNum", 0);
					petGrowupRangeInfo.colorValue = rangeNode.GetIntValue("Color", 0);
					petGrowupRangeInfo.nextQualityId = rangeNode.GetStringValue("NextQualityID");
					if (!PetConfigManager.petGroupRangConfig.ContainsKey(petGrowupRangeInfo.lv))
					{
						PetConfigManager.petGroupRangConfig.Add(petGrowupRangeInfo.lv, petGrowupRangeInfo);
					}
					else
					{
						PetConfigManager.petGroupRangConfig[petGrowupRangeInfo.lv] = petGrowupRangeInfo;
					}
				}
			}
			loaded[3] = true;
			ResourceManager.UnloadAsset(args);
			UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, loaded);
		}, null);
	}

	/// <summary>
	/// Scans the level table linearly and returns the first row matching both pet ID and level. A
	/// warning is logged and null returned when the list, its array or a matching row is absent.
	/// </summary>
	public static PetLevelUp GetLevelInfoByIDAndLevel(string petID, int level)
	{
		PetLevelUpList petLevelUpList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_LEVEL) as PetLevelUpList;
		if (petLevelUpList != null)
		{
			PetLevelUp[] levelUps = petLevelUpList.list;
			if (levelUps != null)
			{
				for (int i = 0; i < levelUps.Length; i++)
				{
					if (levelUps[i].petID == petID && levelUps[i].level == level)
					{
						return levelUps[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"PetConfigManager::GetLevelInfoByIDAndLevel Error : petID = ",
			petID
		});
		return null;
	}

	/// <summary>
	/// Same linear first-match scan over the star table, keyed by pet ID and star level; null plus
	/// a warning when nothing matches.
	/// </summary>
	public static PetStarUp GetStarInfoByIDAndStarLevel(string petID, int starLevel)
	{
		PetStarUpList petStarUpList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_STAR) as PetStarUpList;
		if (petStarUpList != null)
		{
			PetStarUp[] starUps = petStarUpList.list;
			if (starUps != null)
			{
				for (int i = 0; i < starUps.Length; i++)
				{
					if (starUps[i].petID == petID && starUps[i].starLevel == starLevel)
					{
						return starUps[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"PetConfigManager::GetStarInfoByIDAndStarLevel Error : petID = ",
			petID
		});
		return null;
	}

	/// <summary>
	/// Same linear first-match scan over the order table, keyed by pet ID and step level; null plus
	/// a warning when nothing matches.
	/// </summary>
	public static PetStepsUp GetStepsInfoByIDAndStepsLevel(string petID, int stepsLevel)
	{
		PetStepsUpList petStepsUpList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_ORDER) as PetStepsUpList;
		if (petStepsUpList != null)
		{
			PetStepsUp[] stepsUps = petStepsUpList.list;
			if (stepsUps != null)
			{
				for (int i = 0; i < stepsUps.Length; i++)
				{
					if (stepsUps[i].petID == petID && stepsUps[i].stepLevel == stepsLevel)
					{
						return stepsUps[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"PetConfigManager::GetStepsInfoByIDAndStepsLevel Error : petID = ",
			petID
		});
		return null;
	}

	public static PropPack GetLevelAddPackage(PetInfoVo petVo)
	{
		return null;
	}

	/// <summary>
	/// Looks up the star row for the pet's current star level and turns its masterAP id into a
	/// role-side PropPack. Returns null when the row is missing.
	/// </summary>
	public static PropPack GetStarAddPackage(PetInfoVo petVo)
	{
		int starLevel = petVo.starLevel;
		if (petVo.reLifeLv != 0)
		{
		}
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, starLevel);
		if (starInfoByIDAndStarLevel != null)
		{
			return PropManager.GetPetRolePropPack(starInfoByIDAndStarLevel.masterAP);
		}
		return null;
	}

	/// <summary>
	/// Returns the role-side PropPack from the step row's masterAP, or null when no step row
	/// matches.
	/// </summary>
	public static PropPack GetStepsAddPackage(PetInfoVo petVo)
	{
		int stepLevel = petVo.stepLevel;
		// A reborn pet uses the larger of the two step levels. With reLifeLv 1, stepLevel 5 and
		// reBirthStepLv 7, row 7 is used; with reBirthStepLv 3, row 5 is kept. When reLifeLv is 0,
		// stepLevel is always used.
		if (petVo.reLifeLv != 0 && petVo.reBirthStepLv >= petVo.stepLevel)
		{
			stepLevel = petVo.reBirthStepLv;
		}
		PetStepsUp stepsInfoByIDAndStepsLevel = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petVo.petID, stepLevel);
		if (stepsInfoByIDAndStepsLevel != null)
		{
			return PropManager.GetPetRolePropPack(stepsInfoByIDAndStepsLevel.masterAP);
		}
		return null;
	}

	/// <summary>
	/// Role-side PropPack from the level row's addPackage id; null when the level row is missing.
	/// </summary>
	public static PropPack GetLevelFightAddPackage(PetInfoVo petVo)
	{
		PetLevelUp levelInfoByIDAndLevel = PetConfigManager.GetLevelInfoByIDAndLevel(petVo.petID, petVo.level);
		if (levelInfoByIDAndLevel != null)
		{
			return PropManager.GetPetRolePropPack(levelInfoByIDAndLevel.addPackage);
		}
		return null;
	}

	/// <summary>
	/// Role-side PropPack from the step row's fightPackage id. This always uses the plain
	/// stepLevel, without the rebirth substitution.
	/// </summary>
	public static PropPack GetStepsFightAddPackage(PetInfoVo petVo)
	{
		PetStepsUp stepsInfoByIDAndStepsLevel = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petVo.petID, petVo.stepLevel);
		if (stepsInfoByIDAndStepsLevel != null)
		{
			return PropManager.GetPetRolePropPack(stepsInfoByIDAndStepsLevel.fightPackage);
		}
		return null;
	}

	/// <summary>
	/// Pet-side PropPack, via GetPetPetPropPack, from the level row's thisAP id.
	/// GetFightPackagePara reads attack, crit and hit from it.
	/// </summary>
	public static PropPack GetLevelFightPackage(PetInfoVo petVo)
	{
		PetLevelUp levelInfoByIDAndLevel = PetConfigManager.GetLevelInfoByIDAndLevel(petVo.petID, petVo.level);
		if (levelInfoByIDAndLevel != null)
		{
			return PropManager.GetPetPetPropPack(levelInfoByIDAndLevel.thisAP);
		}
		return null;
	}

	/// <summary>
	/// Pet-side PropPack from the step row's thisAP id, keyed by the plain stepLevel.
	/// </summary>
	public static PropPack GetStepsFightPackage(PetInfoVo petVo)
	{
		PetStepsUp stepsInfoByIDAndStepsLevel = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petVo.petID, petVo.stepLevel);
		if (stepsInfoByIDAndStepsLevel != null)
		{
			return PropManager.GetPetPetPropPack(stepsInfoByIDAndStepsLevel.thisAP);
		}
		return null;
	}

	/// <summary>
	/// Sums the seven "...Add" properties from the level, star and step add packages into proPack.
	/// A missing package contributes zero to every sum.
	/// </summary>
	public static void GetAddPackageByPetInfo(PetInfoVo petVo, ref PropPack proPack)
	{
		PropPack levelAddPackage = PetConfigManager.GetLevelAddPackage(petVo);
		PropPack starAddPackage = PetConfigManager.GetStarAddPackage(petVo);
		PropPack stepsAddPackage = PetConfigManager.GetStepsAddPackage(petVo);
		float levelHpAdd = 0f;
		float levelAttackAdd = 0f;
		float levelDefendAdd = 0f;
		float levelHitAdd = 0f;
		float levelMissAdd = 0f;
		float levelCritAdd = 0f;
		float levelTougAdd = 0f;
		if (levelAddPackage != null)
		{
			levelHpAdd = levelAddPackage.GetPropValue("HPAdd");
			levelAttackAdd = levelAddPackage.GetPropValue("AttackAdd");
			levelDefendAdd = levelAddPackage.GetPropValue("DefendAdd");
			levelHitAdd = levelAddPackage.GetPropValue("HitAdd");
			levelMissAdd = levelAddPackage.GetPropValue("MissAdd");
			levelCritAdd = levelAddPackage.GetPropValue("CritAdd");
			levelTougAdd = levelAddPackage.GetPropValue("TougAdd");
		}
		float starHpAdd = 0f;
		float starAttackAdd = 0f;
		float starDefendAdd = 0f;
		float starHitAdd = 0f;
		float starMissAdd = 0f;
		float starCritAdd = 0f;
		float starTougAdd = 0f;
		if (starAddPackage != null)
		{
			starHpAdd = starAddPackage.GetPropValue("HPAdd");
			starAttackAdd = starAddPackage.GetPropValue("AttackAdd");
			starDefendAdd = starAddPackage.GetPropValue("DefendAdd");
			starHitAdd = starAddPackage.GetPropValue("HitAdd");
			starMissAdd = starAddPackage.GetPropValue("MissAdd");
			starCritAdd = starAddPackage.GetPropValue("CritAdd");
			starTougAdd = starAddPackage.GetPropValue("TougAdd");
		}
		float stepsHpAdd = 0f;
		float stepsAttackAdd = 0f;
		float stepsDefendAdd = 0f;
		float stepsHitAdd = 0f;
		float stepsMissAdd = 0f;
		float stepsCritAdd = 0f;
		float stepsTougAdd = 0f;
		if (stepsAddPackage != null)
		{
			stepsHpAdd = stepsAddPackage.GetPropValue("HPAdd");
			stepsAttackAdd = stepsAddPackage.GetPropValue("AttackAdd");
			stepsDefendAdd = stepsAddPackage.GetPropValue("DefendAdd");
			stepsHitAdd = stepsAddPackage.GetPropValue("HitAdd");
			stepsMissAdd = stepsAddPackage.GetPropValue("MissAdd");
			stepsCritAdd = stepsAddPackage.GetPropValue("CritAdd");
			stepsTougAdd = stepsAddPackage.GetPropValue("TougAdd");
		}
		// A total is written only when it is non-zero. Keys that sum to zero are therefore absent
		// from proPack, which GetForeverFightValue relies on through its Keys checks.
		float totalAdd = levelHpAdd + starHpAdd + stepsHpAdd;
		if (totalAdd != 0f)
		{
			proPack.SetPropValue("HPAdd", totalAdd);
		}
		totalAdd = levelAttackAdd + starAttackAdd + stepsAttackAdd;
		if (totalAdd != 0f)
		{
			proPack.SetPropValue("AttackAdd", totalAdd);
		}
		totalAdd = levelDefendAdd + starDefendAdd + stepsDefendAdd;
		if (totalAdd != 0f)
		{
			proPack.SetPropValue("DefendAdd", totalAdd);
		}
		totalAdd = levelHitAdd + starHitAdd + stepsHitAdd;
		if (totalAdd != 0f)
		{
			proPack.SetPropValue("HitAdd", totalAdd);
		}
		totalAdd = levelMissAdd + starMissAdd + stepsMissAdd;
		if (totalAdd != 0f)
		{
			proPack.SetPropValue("MissAdd", totalAdd);
		}
		totalAdd = levelCritAdd + starCritAdd + stepsCritAdd;
		if (totalAdd != 0f)
		{
			proPack.SetPropValue("CritAdd", totalAdd);
		}
		totalAdd = levelTougAdd + starTougAdd + stepsTougAdd;
		if (totalAdd != 0f)
		{
			proPack.SetPropValue("TougAdd", totalAdd);
		}
	}

	/// <summary>
	/// Builds the attribute part of proPack from the level and step fight-add packages. Only the
	/// level values are scaled by the star row's ratio; step values are added unscaled. The job
	/// argument picks whether Str or Ing is written. If no star row matches, proPack is left
	/// unchanged.
	/// </summary>
	public static void GetFightAddPackageByPetInfo(int job, PetInfoVo petVo, ref PropPack proPack)
	{
		PropPack levelFightAddPackage = PetConfigManager.GetLevelFightAddPackage(petVo);
		PropPack stepsFightAddPackage = PetConfigManager.GetStepsFightAddPackage(petVo);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		if (starInfoByIDAndStarLevel != null)
		{
			int levelStr = 0;
			int levelIng = 0;
			int levelDex = 0;
			int levelSta = 0;
			int levelHpAdd = 0;
			if (levelFightAddPackage != null)
			{
				// GetPropValue returns a float here; it is turned into text and read back with
				// UtilTools.IntParse, with 0 as the fallback.
				levelStr = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Str").ToString(), 0);
				levelIng = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Ing").ToString(), 0);
				levelDex = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Dex").ToString(), 0);
				levelSta = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Sta").ToString(), 0);
				levelHpAdd = UtilTools.IntParse(levelFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
			}
			int stepsStr = 0;
			int stepsIng = 0;
			int stepsDex = 0;
			int stepsSta = 0;
			int stepsHpAdd = 0;
			if (stepsFightAddPackage != null)
			{
				stepsStr = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Str").ToString(), 0);
				stepsIng = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Ing").ToString(), 0);
				stepsDex = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Dex").ToString(), 0);
				stepsSta = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Sta").ToString(), 0);
				stepsHpAdd = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
			}
			float starAddRatio = 0f;
			// Pets with reLifeLv 0 use starAddRadio alone; reborn pets add
			// PetTool.PetRelife_JiaCheng of mGroupValue on top.
			if (petVo.reLifeLv == 0)
			{
				starAddRatio = starInfoByIDAndStarLevel.starAddRadio;
			}
			else
			{
				starAddRatio = starInfoByIDAndStarLevel.starAddRadio + PetTool.PetRelife_JiaCheng(petVo.mGroupValue);
			}
			int propValue = 0;
			if (RoleRefinProInfo.IsWuliJob(job))
			{
				// Example: levelStr 100, ratio 1.25 and stepsStr 30 give FloorToInt(125) + 30 =
				// 155. The floor applies only to the scaled level part.
				propValue = Mathf.FloorToInt(levelStr * starAddRatio) + stepsStr;
				proPack.SetPropValue("Str", propValue);
			}
			else
			{
				propValue = Mathf.FloorToInt(levelIng * starAddRatio) + stepsIng;
				proPack.SetPropValue("Ing", propValue);
			}
			// Dex, Sta and HPAdd are written for every job, even when the result is 0.
			propValue = Mathf.FloorToInt(levelDex * starAddRatio) + stepsDex;
			proPack.SetPropValue("Dex", propValue);
			propValue = Mathf.FloorToInt(levelSta * starAddRatio) + stepsSta;
			proPack.SetPropValue("Sta", propValue);
			propValue = Mathf.FloorToInt(levelHpAdd * starAddRatio) + stepsHpAdd;
			proPack.SetPropValue("HPAdd", propValue);
		}
	}

	/// <summary>
	/// Same calculation as the job overload, but the job comes from ObjectManager.mRole. The star
	/// row's starAddRadio is read without a null check, so the pet's star level must have a row in
	/// the star table.
	/// </summary>
	public static void GetFightAddPackageByPetInfo(PetInfoVo petVo, ref PropPack proPack)
	{
		PropPack levelFightAddPackage = PetConfigManager.GetLevelFightAddPackage(petVo);
		PropPack stepsFightAddPackage = PetConfigManager.GetStepsFightAddPackage(petVo);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		int levelStr = 0;
		int levelIng = 0;
		int levelDex = 0;
		int levelSta = 0;
		int levelHpAdd = 0;
		if (levelFightAddPackage != null)
		{
			levelStr = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Str").ToString(), 0);
			levelIng = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Ing").ToString(), 0);
			levelDex = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Dex").ToString(), 0);
			levelSta = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Sta").ToString(), 0);
			levelHpAdd = UtilTools.IntParse(levelFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
		}
		int stepsStr = 0;
		int stepsIng = 0;
		int stepsDex = 0;
		int stepsSta = 0;
		int stepsHpAdd = 0;
		if (stepsFightAddPackage != null)
		{
			stepsStr = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Str").ToString(), 0);
			stepsIng = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Ing").ToString(), 0);
			stepsDex = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Dex").ToString(), 0);
			stepsSta = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Sta").ToString(), 0);
			stepsHpAdd = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
		}
		float starAddRatio = 0f;
		if (petVo.reLifeLv == 0)
		{
			starAddRatio = starInfoByIDAndStarLevel.starAddRadio;
		}
		else
		{
			starAddRatio = starInfoByIDAndStarLevel.starAddRadio + PetTool.PetRelife_JiaCheng(petVo.mGroupValue);
		}
		int propValue = 0;
		// When there is no current role, neither Str nor Ing is written, but Dex, Sta and HPAdd
		// still are.
		CRoleObject mRole = ObjectManager.mRole;
		if (mRole != null)
		{
			if (RoleRefinProInfo.IsWuliJob(mRole.job))
			{
				propValue = Mathf.FloorToInt(levelStr * starAddRatio) + stepsStr;
				proPack.SetPropValue("Str", propValue);
			}
			else
			{
				propValue = Mathf.FloorToInt(levelIng * starAddRatio) + stepsIng;
				proPack.SetPropValue("Ing", propValue);
			}
		}
		propValue = Mathf.FloorToInt(levelDex * starAddRatio) + stepsDex;
		proPack.SetPropValue("Dex", propValue);
		propValue = Mathf.FloorToInt(levelSta * starAddRatio) + stepsSta;
		proPack.SetPropValue("Sta", propValue);
		propValue = Mathf.FloorToInt(levelHpAdd * starAddRatio) + stepsHpAdd;
		proPack.SetPropValue("HPAdd", propValue);
	}

	/// <summary>
	/// Same attribute calculation as the overload above, except that the rebirth bonus is applied
	/// whatever the pet's reLifeLv is.
	/// </summary>
	public static void GetFightAddPackageByPetInfo_relifeUI(PetInfoVo petVo, ref PropPack proPack)
	{
		PropPack levelFightAddPackage = PetConfigManager.GetLevelFightAddPackage(petVo);
		PropPack stepsFightAddPackage = PetConfigManager.GetStepsFightAddPackage(petVo);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		int levelStr = 0;
		int levelIng = 0;
		int levelDex = 0;
		int levelSta = 0;
		int levelHpAdd = 0;
		if (levelFightAddPackage != null)
		{
			levelStr = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Str").ToString(), 0);
			levelIng = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Ing").ToString(), 0);
			levelDex = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Dex").ToString(), 0);
			levelSta = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Sta").ToString(), 0);
			levelHpAdd = UtilTools.IntParse(levelFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
		}
		int stepsStr = 0;
		int stepsIng = 0;
		int stepsDex = 0;
		int stepsSta = 0;
		int stepsHpAdd = 0;
		if (stepsFightAddPackage != null)
		{
			stepsStr = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Str").ToString(), 0);
			stepsIng = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Ing").ToString(), 0);
			stepsDex = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Dex").ToString(), 0);
			stepsSta = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Sta").ToString(), 0);
			stepsHpAdd = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
		}
		// PetRelife_JiaCheng of mGroupValue is always added, even for a pet with reLifeLv 0.
		float starAddRatio = starInfoByIDAndStarLevel.starAddRadio + PetTool.PetRelife_JiaCheng(petVo.mGroupValue);
		int propValue = 0;
		CRoleObject mRole = ObjectManager.mRole;
		if (mRole != null)
		{
			if (RoleRefinProInfo.IsWuliJob(mRole.job))
			{
				propValue = Mathf.FloorToInt(levelStr * starAddRatio) + stepsStr;
				proPack.SetPropValue("Str", propValue);
			}
			else
			{
				propValue = Mathf.FloorToInt(levelIng * starAddRatio) + stepsIng;
				proPack.SetPropValue("Ing", propValue);
			}
		}
		propValue = Mathf.FloorToInt(levelDex * starAddRatio) + stepsDex;
		proPack.SetPropValue("Dex", propValue);
		propValue = Mathf.FloorToInt(levelSta * starAddRatio) + stepsSta;
		proPack.SetPropValue("Sta", propValue);
		propValue = Mathf.FloorToInt(levelHpAdd * starAddRatio) + stepsHpAdd;
		proPack.SetPropValue("HPAdd", propValue);
	}

	/// <summary>
	/// Variant that uses the star ratio without any rebirth bonus and keeps float results. Nothing
	/// is floored or integer-parsed here.
	/// </summary>
	public static void GetFightAddPackageByPetInfo_NoWithRelife(PetInfoVo petVo, ref PropPack proPack)
	{
		PropPack levelFightAddPackage = PetConfigManager.GetLevelFightAddPackage(petVo);
		PropPack stepsFightAddPackage = PetConfigManager.GetStepsFightAddPackage(petVo);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		float levelStr = 0f;
		float levelIng = 0f;
		float levelDex = 0f;
		float levelSta = 0f;
		float levelHpAdd = 0f;
		if (levelFightAddPackage != null)
		{
			levelStr = levelFightAddPackage.GetPropValue("Str");
			levelIng = levelFightAddPackage.GetPropValue("Ing");
			levelDex = levelFightAddPackage.GetPropValue("Dex");
			levelSta = levelFightAddPackage.GetPropValue("Sta");
			levelHpAdd = levelFightAddPackage.GetPropValue("HPAdd");
		}
		float stepsStr = 0f;
		float stepsIng = 0f;
		float stepsDex = 0f;
		float stepsSta = 0f;
		float stepsHpAdd = 0f;
		if (stepsFightAddPackage != null)
		{
			stepsStr = stepsFightAddPackage.GetPropValue("Str");
			stepsIng = stepsFightAddPackage.GetPropValue("Ing");
			stepsDex = stepsFightAddPackage.GetPropValue("Dex");
			stepsSta = stepsFightAddPackage.GetPropValue("Sta");
			stepsHpAdd = stepsFightAddPackage.GetPropValue("HPAdd");
		}
		// Example: levelDex 37, ratio 1.15 and stepsDex 4 give about 46.55 here, where the integer
		// variants would write 42 + 4 = 46.
		float starAddRatio = starInfoByIDAndStarLevel.starAddRadio;
		float propValue = 0f;
		CRoleObject mRole = ObjectManager.mRole;
		if (mRole != null)
		{
			if (RoleRefinProInfo.IsWuliJob(mRole.job))
			{
				propValue = levelStr * starAddRatio + stepsStr;
				proPack.SetPropValue("Str", propValue);
			}
			else
			{
				propValue = levelIng * starAddRatio + stepsIng;
				proPack.SetPropValue("Ing", propValue);
			}
		}
		propValue = levelDex * starAddRatio + stepsDex;
		proPack.SetPropValue("Dex", propValue);
		propValue = levelSta * starAddRatio + stepsSta;
		proPack.SetPropValue("Sta", propValue);
		propValue = levelHpAdd * starAddRatio + stepsHpAdd;
		proPack.SetPropValue("HPAdd", propValue);
	}

	/// <summary>
	/// Fills nine accumulators shared by the three fight-package methods. Attack, crit and hit come
	/// from the level and step thisAP packages, and skill bonuses are summed from passive skill
	/// grades. Level and step values are assigned only when their package exists. Skill values are
	/// added with +=, so callers must start every accumulator at 0.
	/// </summary>
	private static void GetFightPackagePara(ref PetInfoVo petVo, ref PropPack proPack, ref float atkLevel, ref float critLevel, ref float hitLevel, ref float atkStep, ref float critStep, ref float hitStep, ref float atkSkill, ref float critSkill, ref float hitSkill)
	{
		PropPack levelFightPackage = PetConfigManager.GetLevelFightPackage(petVo);
		PropPack stepsFightPackage = PetConfigManager.GetStepsFightPackage(petVo);
		if (levelFightPackage != null)
		{
			atkLevel = levelFightPackage.GetPropValue("MinAttack");
			critLevel = levelFightPackage.GetPropValue("Crit");
			hitLevel = levelFightPackage.GetPropValue("Hit");
		}
		if (stepsFightPackage != null)
		{
			atkStep = stepsFightPackage.GetPropValue("MinAttack");
			critStep = stepsFightPackage.GetPropValue("Crit");
			hitStep = stepsFightPackage.GetPropValue("Hit");
		}
		// A pet with no skills leaves the three skill accumulators as the caller set them.
		if (petVo.skilllDic.Count > 0)
		{
			// Pets with reLifeLv 0 read the PetSkillUp table; reborn pets fall through to the
			// rebirth skill table loop below.
			if (petVo.reLifeLv == 0)
			{
				using (Dictionary<string, int>.Enumerator enumerator = petVo.skilllDic.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, int> skill = enumerator.Current;
						PetSkillUp skillUpInfoByIDAndLevel = PetConfigManager.GetSkillUpInfoByIDAndLevel(skill.Key, skill.Value);
						if (skillUpInfoByIDAndLevel != null)
						{
							// Skills whose useTarget is 1, or whose skillType is 1, add nothing to
							// these three values.
							if (skillUpInfoByIDAndLevel.useTarget != 1)
							{
								if (skillUpInfoByIDAndLevel.skillType != 1)
								{
									int skillId = UtilTools.IntParse(skill.Key, 0);
									// The passive grade id packs skill id and level together.
									// Skill "105" at level 3 gives 105 * 1000 + 3 = 105003, which
									// assumes levels stay below 1000.
									int skillGradeId = skillId * 1000 + skill.Value;
									PassiveSkillGradeInfo passSkillUpInfoBySkillID = SkillData.GetPassSkillUpInfoBySkillID(skillGradeId);
									if (passSkillUpInfoBySkillID != null)
									{
										string propList = passSkillUpInfoBySkillID.propList;
										// propList holds entries separated by ';'. Each entry has
										// three comma-separated parts: the second is the property
										// name and the third is its value.
										string[] props = UtilTools.Split(propList, ';');
										if (props.Length > 0)
										{
											for (int i = 0; i < props.Length; i++)
											{
												string[] propParts = UtilTools.Split(props[i], ',');
												// Entries without exactly three parts are logged and
												// skipped; the other entries still count.
												if (propParts.Length != 3)
												{
													LogSystem.LogWarning(new object[]
													{
														"PassiveSkillGradeInfo error,prop length != 3"
													});
												}
												else
												{
													// Only MinAttack, Crit and Hit are summed. Any other
													// property name in the list is ignored.
													string propName = propParts[1];
													if (propName.Equals("MinAttack"))
													{
														atkSkill += UtilTools.FloatParse(propParts[2], 0f);
													}
													else if (propName.Equals("Crit"))
													{
														critSkill += UtilTools.FloatParse(propParts[2], 0f);
													}
													else if (propName.Equals("Hit"))
													{
														hitSkill += UtilTools.FloatParse(propParts[2], 0f);
													}
												}
											}
										}
									}
								}
							}
						}
					}
					// Leaving here after the first loop stops the rebirth loop from also running
					// for pets with reLifeLv 0.
					return;
				}
			}
			// Rebirth branch: the same grade-id and propList handling, but rows come from
			// GetRelifeSkillUpInfoBySkillId, which logs a warning for every skill it cannot find.
			foreach (KeyValuePair<string, int> skill in petVo.skilllDic)
			{
				RelifeSkillUpInfo relifeSkillUpInfoBySkillId = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skill.Key, skill.Value);
				if (relifeSkillUpInfoBySkillId != null)
				{
					if (relifeSkillUpInfoBySkillId.useTarget != 1)
					{
						// The rebirth table filters on petType rather than skillType.
						if (relifeSkillUpInfoBySkillId.petType != 1)
						{
							int relifeSkillId = UtilTools.IntParse(skill.Key, 0);
							int relifeSkillGradeId = relifeSkillId * 1000 + skill.Value;
							PassiveSkillGradeInfo passSkillUpInfo = SkillData.GetPassSkillUpInfoBySkillID(relifeSkillGradeId);
							if (passSkillUpInfo != null)
							{
								string skillPropList = passSkillUpInfo.propList;
								string[] skillProps = UtilTools.Split(skillPropList, ';');
								if (skillProps.Length > 0)
								{
									for (int j = 0; j < skillProps.Length; j++)
									{
										string[] skillPropParts = UtilTools.Split(skillProps[j], ',');
										if (skillPropParts.Length != 3)
										{
											LogSystem.LogWarning(new object[]
											{
												"PassiveSkillGradeInfo error,prop length != 3"
											});
										}
										else
										{
											string skillPropName = skillPropParts[1];
											if (skillPropName.Equals("MinAttack"))
											{
												atkSkill += UtilTools.FloatParse(skillPropParts[2], 0f);
											}
											else if (skillPropName.Equals("Crit"))
											{
												critSkill += UtilTools.FloatParse(skillPropParts[2], 0f);
											}
											else if (skillPropName.Equals("Hit"))
											{
												hitSkill += UtilTools.FloatParse(skillPropParts[2], 0f);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes Attack, Crit and Hit into proPack from the accumulators filled by
	/// GetFightPackagePara. Only the level part is scaled by the star fight ratio and floored; step
	/// and skill parts are added as they are. A star row must exist for the pet's star level.
	/// </summary>
	public static void GetFightPackageByPetInfo(PetInfoVo petVo, ref PropPack proPack)
	{
		float atkLevel = 0f;
		float critLevel = 0f;
		float hitLevel = 0f;
		float atkStep = 0f;
		float critStep = 0f;
		float hitStep = 0f;
		float atkSkill = 0f;
		float critSkill = 0f;
		float hitSkill = 0f;
		PetConfigManager.GetFightPackagePara(ref petVo, ref proPack, ref atkLevel, ref critLevel, ref hitLevel, ref atkStep, ref critStep, ref hitStep, ref atkSkill, ref critSkill, ref hitSkill);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		float starFightRatio = 0f;
		// Reborn pets add PetTool.PetRelife_ZhanDou of mGroupValue to starFightRadio; pets with
		// reLifeLv 0 use starFightRadio alone.
		if (petVo.reLifeLv == 0)
		{
			starFightRatio = starInfoByIDAndStarLevel.starFightRadio;
		}
		else
		{
			starFightRatio = starInfoByIDAndStarLevel.starFightRadio + PetTool.PetRelife_ZhanDou(petVo.mGroupValue);
		}
		// The MinAttack values feed the Attack key. Example: atkLevel 200, ratio 1.5, atkStep 50
		// and atkSkill 12 give 300 + 50 + 12 = 362.
		float fightProp = Mathf.FloorToInt(atkLevel * starFightRatio) + atkStep + atkSkill;
		proPack.SetPropValue("Attack", fightProp);
		fightProp = Mathf.FloorToInt(critLevel * starFightRatio) + critStep + critSkill;
		proPack.SetPropValue("Crit", fightProp);
		fightProp = Mathf.FloorToInt(hitLevel * starFightRatio) + hitStep + hitSkill;
		proPack.SetPropValue("Hit", fightProp);
	}

	/// <summary>
	/// Same as GetFightPackageByPetInfo, except that the rebirth fight bonus is added for every pet
	/// regardless of reLifeLv.
	/// </summary>
	public static void GetFightPackageByPetInfo_RelifeUi(PetInfoVo petVo, ref PropPack proPack)
	{
		float atkLevel = 0f;
		float critLevel = 0f;
		float hitLevel = 0f;
		float atkStep = 0f;
		float critStep = 0f;
		float hitStep = 0f;
		float atkSkill = 0f;
		float critSkill = 0f;
		float hitSkill = 0f;
		PetConfigManager.GetFightPackagePara(ref petVo, ref proPack, ref atkLevel, ref critLevel, ref hitLevel, ref atkStep, ref critStep, ref hitStep, ref atkSkill, ref critSkill, ref hitSkill);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		float starFightRatio = 0f;
		starFightRatio = starInfoByIDAndStarLevel.starFightRadio;
		starFightRatio = starInfoByIDAndStarLevel.starFightRadio + PetTool.PetRelife_ZhanDou(petVo.mGroupValue);
		float fightProp = Mathf.FloorToInt(atkLevel * starFightRatio) + atkStep + atkSkill;
		proPack.SetPropValue("Attack", fightProp);
		fightProp = Mathf.FloorToInt(critLevel * starFightRatio) + critStep + critSkill;
		proPack.SetPropValue("Crit", fightProp);
		fightProp = Mathf.FloorToInt(hitLevel * starFightRatio) + hitStep + hitSkill;
		proPack.SetPropValue("Hit", fightProp);
	}

	/// <summary>
	/// Same as GetFightPackageByPetInfo, but it never adds the rebirth bonus, even for a reborn
	/// pet. It writes Hit before Crit; each key is independent, so the order does not change the
	/// result.
	/// </summary>
	public static void GetFightPackageByPetInfo_NotWith_Relife(PetInfoVo petVo, ref PropPack proPack)
	{
		float atkLevel = 0f;
		float critLevel = 0f;
		float hitLevel = 0f;
		float atkStep = 0f;
		float critStep = 0f;
		float hitStep = 0f;
		float atkSkill = 0f;
		float critSkill = 0f;
		float hitSkill = 0f;
		PetConfigManager.GetFightPackagePara(ref petVo, ref proPack, ref atkLevel, ref critLevel, ref hitLevel, ref atkStep, ref critStep, ref hitStep, ref atkSkill, ref critSkill, ref hitSkill);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		float fightProp = Mathf.FloorToInt(atkLevel * starInfoByIDAndStarLevel.starFightRadio) + atkStep + atkSkill;
		proPack.SetPropValue("Attack", fightProp);
		fightProp = Mathf.FloorToInt(hitLevel * starInfoByIDAndStarLevel.starFightRadio) + hitStep + hitSkill;
		proPack.SetPropValue("Hit", fightProp);
		fightProp = Mathf.FloorToInt(critLevel * starInfoByIDAndStarLevel.starFightRadio) + critStep + critSkill;
		proPack.SetPropValue("Crit", fightProp);
	}

	/// <summary>
	/// Scores a pet by building a fresh fight package and weighting each value by the Rate from its
	/// battle-ability pack. The result is floored into fightValue, which is reset to 0 first.
	/// </summary>
	public static void GetFightValueByPetInfo(PetInfoVo petVo, ref int fightValue)
	{
		fightValue = 0;
		float fightSum = 0f;
		PropPack propPack = new PropPack();
		PetConfigManager.GetFightPackageByPetInfo(petVo, ref propPack);
		if (propPack != null)
		{
			PropPack battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("MinAttack");
			float propValue = battleAbilityPropPack.GetPropValue("Rate");
			// Attack is counted twice, once with the MinAttack rate and once with the MaxAttack
			// rate, because the package holds only one Attack value.
			float propPackValue = propPack.GetPropValue("Attack");
			fightSum += propValue * propPackValue;
			battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("MaxAttack");
			propValue = battleAbilityPropPack.GetPropValue("Rate");
			propPackValue = propPack.GetPropValue("Attack");
			fightSum += propValue * propPackValue;
			battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("Hit");
			propValue = battleAbilityPropPack.GetPropValue("Rate");
			propPackValue = propPack.GetPropValue("Hit");
			fightSum += propValue * propPackValue;
			battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("Crit");
			propValue = battleAbilityPropPack.GetPropValue("Rate");
			propPackValue = propPack.GetPropValue("Crit");
			fightSum += propValue * propPackValue;
		}
		// Example: Attack 300 with both attack rates 0.5, Hit 40 at rate 2 and Crit 10 at rate 3
		// gives 150 + 150 + 80 + 30 = 410.
		fightValue = Mathf.FloorToInt(fightSum);
	}

	/// <summary>
	/// Scores the permanent add bonuses from GetAddPackageByPetInfo, summing rate times value for
	/// each "...Add" key and flooring the total.
	/// </summary>
	public static int GetForeverFightValue(PetInfoVo petVo)
	{
		float fightSum = 0f;
		PropPack propPack = new PropPack();
		PetConfigManager.GetAddPackageByPetInfo(petVo, ref propPack);
		if (propPack != null)
		{
			PropPack battleAbilityPropPack = null;
			float rate = 0f;
			float propPackValue = 0f;
			List<string> keys = propPack.Keys;
			// Only keys actually present are weighted. Because zero totals are never written, a
			// stat with no bonus does not trigger a battle-ability lookup.
			if (keys.Contains("HPAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("HPAdd");
				rate = battleAbilityPropPack.GetPropValue("Rate");
				propPackValue = propPack.GetPropValue("HPAdd");
				fightSum += rate * propPackValue;
			}
			if (keys.Contains("AttackAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("AttackAdd");
				rate = battleAbilityPropPack.GetPropValue("Rate");
				propPackValue = propPack.GetPropValue("AttackAdd");
				fightSum += rate * propPackValue;
			}
			if (keys.Contains("DefendAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("DefendAdd");
				rate = battleAbilityPropPack.GetPropValue("Rate");
				propPackValue = propPack.GetPropValue("DefendAdd");
				fightSum += rate * propPackValue;
			}
			if (keys.Contains("HitAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("HitAdd");
				rate = battleAbilityPropPack.GetPropValue("Rate");
				propPackValue = propPack.GetPropValue("HitAdd");
				fightSum += rate * propPackValue;
			}
			if (keys.Contains("MissAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("MissAdd");
				rate = battleAbilityPropPack.GetPropValue("Rate");
				propPackValue = propPack.GetPropValue("MissAdd");
				fightSum += rate * propPackValue;
			}
			if (keys.Contains("CritAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("CritAdd");
				rate = battleAbilityPropPack.GetPropValue("Rate");
				propPackValue = propPack.GetPropValue("CritAdd");
				fightSum += rate * propPackValue;
			}
			if (keys.Contains("TougAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("TougAdd");
				rate = battleAbilityPropPack.GetPropValue("Rate");
				propPackValue = propPack.GetPropValue("TougAdd");
				fightSum += rate * propPackValue;
			}
		}
		return Mathf.FloorToInt(fightSum);
	}

	/// <summary>
	/// Linear first-match scan of the pet skill info table by skill ID; null plus a warning when
	/// nothing matches.
	/// </summary>
	public static PetSkillInfo GetSkillInfoByID(string skillID)
	{
		PetSkillInfoList petSkillInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PETSKILLINFO) as PetSkillInfoList;
		if (petSkillInfoList != null)
		{
			PetSkillInfo[] skillInfos = petSkillInfoList.list;
			if (skillInfos != null)
			{
				for (int i = 0; i < skillInfos.Length; i++)
				{
					if (skillInfos[i].skillID == skillID)
					{
						return skillInfos[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"PetConfigManager::GetSkillInfoByID Error : skillID = ",
			skillID
		});
		return null;
	}

	/// <summary>
	/// First row matching both skill ID and level. Unlike the other lookups it returns null without
	/// logging, so GetFightPackagePara passes over unknown skills quietly.
	/// </summary>
	public static PetSkillUp GetSkillUpInfoByIDAndLevel(string skillID, int skillLevel)
	{
		PetSkillUpList petSkillUpList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_SKILL) as PetSkillUpList;
		if (petSkillUpList != null)
		{
			PetSkillUp[] skillUps = petSkillUpList.list;
			if (skillUps != null)
			{
				for (int i = 0; i < skillUps.Length; i++)
				{
					if (skillUps[i].skillID == skillID && skillUps[i].skillLevel == skillLevel)
					{
						return skillUps[i];
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Exact VIP level key from the Pet_Skill_Point load; null before Init finishes or for levels
	/// that are not in the table.
	/// </summary>
	public static SkillPointsInfo GetSkillPointInfoByVipLevel(int vipLevel)
	{
		if (PetConfigManager.petSkillPointsConfig.ContainsKey(vipLevel))
		{
			return PetConfigManager.petSkillPointsConfig[vipLevel];
		}
		return null;
	}

	/// <summary>
	/// Returns the petID of the first base row whose npcID equals npcID, or string.Empty when none
	/// does.
	/// </summary>
	public static string GetPetIDByNpcID(string npcID)
	{
		PetBaseInfo[] petBaseList = PetConfigManager.GetPetBaseList();
		if (petBaseList != null)
		{
			for (int i = 0; i < petBaseList.Length; i++)
			{
				if (petBaseList[i].npcID.Equals(npcID))
				{
					return petBaseList[i].petID;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Resolves the row's petName through TextManager.GetNameString; string.Empty when the pet ID
	/// is unknown.
	/// </summary>
	public static string GetPetNameById(string id)
	{
		PetBaseInfo petBaseInfoById = PetConfigManager.GetPetBaseInfoById(id);
		if (petBaseInfoById != null)
		{
			return TextManager.GetNameString(petBaseInfoById.petName);
		}
		return string.Empty;
	}

	/// <summary>
	/// Raw array from the pet main table, or null when that list is not available.
	/// </summary>
	public static PetBaseInfo[] GetPetBaseList()
	{
		PetBaseInfoList petBaseInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_MAIN) as PetBaseInfoList;
		if (petBaseInfoList != null)
		{
			return petBaseInfoList.list;
		}
		return null;
	}

	/// <summary>
	/// First base row with a matching petID; null plus a warning otherwise.
	/// </summary>
	public static PetBaseInfo GetPetBaseInfoById(string id)
	{
		PetBaseInfo[] petBaseList = PetConfigManager.GetPetBaseList();
		if (petBaseList != null)
		{
			for (int i = 0; i < petBaseList.Length; i++)
			{
				if (petBaseList[i].petID == id)
				{
					return petBaseList[i];
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"PetConfigManager::GetEffectBatch Error : petID = ",
			id
		});
		return null;
	}

	/// <summary>
	/// Shared accessor for the group table used by every WanLing lookup below; null when that list
	/// is not available.
	/// </summary>
	private static WanLingTabPetIdInfo[] GetWanLingTabPetIdInfoList()
	{
		WanLingTabPetIdInfoList wanLingTabPetIdInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_GROUP) as WanLingTabPetIdInfoList;
		if (wanLingTabPetIdInfoList != null)
		{
			return wanLingTabPetIdInfoList.list;
		}
		return null;
	}

	/// <summary>
	/// Returns the groupType of the first row with a matching RebirthType that names petId in any
	/// of its three pet slots. Returns -1 when the table is missing or no row matches.
	/// </summary>
	public static int GetWanLingIndexByPetId(string petId, bool bReLife)
	{
		WanLingTabPetIdInfo[] wanLingTabPetIdInfoList = PetConfigManager.GetWanLingTabPetIdInfoList();
		if (wanLingTabPetIdInfoList == null)
		{
			return -1;
		}
		for (int i = 0; i < wanLingTabPetIdInfoList.Length; i++)
		{
			if (bReLife == wanLingTabPetIdInfoList[i].RebirthType)
			{
				if (string.Equals(wanLingTabPetIdInfoList[i].petId_1, petId) || string.Equals(wanLingTabPetIdInfoList[i].petId_2, petId) || string.Equals(wanLingTabPetIdInfoList[i].petId_3, petId))
				{
					return wanLingTabPetIdInfoList[i].groupType;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// First row matching both groupType and RebirthType; null when the table is missing or nothing
	/// matches.
	/// </summary>
	public static WanLingTabPetIdInfo GetWanLingIdInfoByIndex(int groupType, bool bReLife)
	{
		WanLingTabPetIdInfo[] wanLingTabPetIdInfoList = PetConfigManager.GetWanLingTabPetIdInfoList();
		if (wanLingTabPetIdInfoList == null)
		{
			return null;
		}
		for (int i = 0; i < wanLingTabPetIdInfoList.Length; i++)
		{
			if (bReLife == wanLingTabPetIdInfoList[i].RebirthType && wanLingTabPetIdInfoList[i].groupType == groupType)
			{
				return wanLingTabPetIdInfoList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Reads AddHurtRate and DecHurtRate from a role-side pack and divides both by the numeric game
	/// config entry "RedAddRate" before writing them. It returns without writing anything when the
	/// pack, the config text or a non-zero rate is missing; the zero check keeps the division away
	/// from 0.
	/// </summary>
	public static void GetRedStarPackageByPackId(string redmasterWorkRedAP, ref PropPack proPack)
	{
		PropPack petRolePropPack = PropManager.GetPetRolePropPack(redmasterWorkRedAP);
		if (petRolePropPack == null)
		{
			return;
		}
		float addHurtRate = 0f;
		float decHurtRate = 0f;
		addHurtRate = petRolePropPack.GetPropValue("AddHurtRate");
		decHurtRate = petRolePropPack.GetPropValue("DecHurtRate");
		string configDataById = GameConfigManager.GetConfigDataById("RedAddRate");
		if (string.IsNullOrEmpty(configDataById))
		{
			return;
		}
		float redAddRate = UtilTools.FloatParse(configDataById, 0f);
		if (object.Equals(redAddRate, 0f))
		{
			return;
		}
		// Example: AddHurtRate 500 with RedAddRate 10000 becomes 0.05. Quotients equal to 0 are
		// not written.
		addHurtRate /= redAddRate;
		decHurtRate /= redAddRate;
		if (!object.Equals(addHurtRate, 0f))
		{
			proPack.SetPropValue("AddHurtRate", addHurtRate);
		}
		if (!object.Equals(decHurtRate, 0f))
		{
			proPack.SetPropValue("DecHurtRate", decHurtRate);
		}
	}

	/// <summary>
	/// Copies fourteen properties from a WanLing pack into proPack. Only non-zero values are
	/// written, so existing proPack entries for zero-valued keys are left alone.
	/// </summary>
	public static void GetWanLingPackageByPackId(string packId, ref PropPack proPack)
	{
		PropPack wanLingPropPack = PropManager.GetWanLingPropPack(packId);
		if (wanLingPropPack == null)
		{
			return;
		}
		float wanLingStr = 0f;
		float wanLingIng = 0f;
		float wanLingDex = 0f;
		float wanLingSta = 0f;
		float wanLingHpAdd = 0f;
		float wanLingAttackAdd = 0f;
		float wanLingDefendAdd = 0f;
		float wanLingHitAdd = 0f;
		float wanLingMissAdd = 0f;
		float wanLingCritAdd = 0f;
		float wanLingTougAdd = 0f;
		float wanLingBreakDefend = 0f;
		float wanLingExtraCritDamageRate = 0f;
		float wanLingDecCritDamageRate = 0f;
		wanLingStr = wanLingPropPack.GetPropValue("Str");
		wanLingIng = wanLingPropPack.GetPropValue("Ing");
		wanLingDex = wanLingPropPack.GetPropValue("Dex");
		wanLingSta = wanLingPropPack.GetPropValue("Sta");
		wanLingHpAdd = wanLingPropPack.GetPropValue("HPAdd");
		wanLingAttackAdd = wanLingPropPack.GetPropValue("AttackAdd");
		wanLingDefendAdd = wanLingPropPack.GetPropValue("DefendAdd");
		wanLingHitAdd = wanLingPropPack.GetPropValue("HitAdd");
		wanLingMissAdd = wanLingPropPack.GetPropValue("MissAdd");
		wanLingCritAdd = wanLingPropPack.GetPropValue("CritAdd");
		wanLingTougAdd = wanLingPropPack.GetPropValue("TougAdd");
		wanLingBreakDefend = wanLingPropPack.GetPropValue("BreakDefend");
		wanLingExtraCritDamageRate = wanLingPropPack.GetPropValue("ExtraCritDamageRate");
		wanLingDecCritDamageRate = wanLingPropPack.GetPropValue("DecCritDamageRate");
		if (wanLingStr != 0f)
		{
			proPack.SetPropValue("Str", wanLingStr);
		}
		if (wanLingIng != 0f)
		{
			proPack.SetPropValue("Ing", wanLingIng);
		}
		if (wanLingDex != 0f)
		{
			proPack.SetPropValue("Dex", wanLingDex);
		}
		if (wanLingSta != 0f)
		{
			proPack.SetPropValue("Sta", wanLingSta);
		}
		if (wanLingHpAdd != 0f)
		{
			proPack.SetPropValue("HPAdd", wanLingHpAdd);
		}
		if (wanLingAttackAdd != 0f)
		{
			proPack.SetPropValue("AttackAdd", wanLingAttackAdd);
		}
		if (wanLingDefendAdd != 0f)
		{
			proPack.SetPropValue("DefendAdd", wanLingDefendAdd);
		}
		if (wanLingHitAdd != 0f)
		{
			proPack.SetPropValue("HitAdd", wanLingHitAdd);
		}
		if (wanLingMissAdd != 0f)
		{
			proPack.SetPropValue("MissAdd", wanLingMissAdd);
		}
		if (wanLingCritAdd != 0f)
		{
			proPack.SetPropValue("CritAdd", wanLingCritAdd);
		}
		if (wanLingTougAdd != 0f)
		{
			proPack.SetPropValue("TougAdd", wanLingTougAdd);
		}
		if (wanLingBreakDefend != 0f)
		{
			proPack.SetPropValue("BreakDefend", wanLingBreakDefend);
		}
		if (wanLingExtraCritDamageRate != 0f)
		{
			proPack.SetPropValue("ExtraCritDamageRate", wanLingExtraCritDamageRate);
		}
		if (wanLingDecCritDamageRate != 0f)
		{
			proPack.SetPropValue("DecCritDamageRate", wanLingDecCritDamageRate);
		}
	}

	/// <summary>
	/// Returns stepPackageId from the first row with matching RebirthType and groupType whose range
	/// contains iLv. The range is half-open: with stepMinLv 10 and stepMaxLv 20, iLv 10 matches and
	/// iLv 20 does not. Returns string.Empty when nothing matches.
	/// </summary>
	public static string GetWanLing_step_PackId_By_Index_and_Lv(int idx, int iLv, bool bReLife)
	{
		WanLingTabPetIdInfo[] wanLingTabPetIdInfoList = PetConfigManager.GetWanLingTabPetIdInfoList();
		if (wanLingTabPetIdInfoList == null)
		{
			return string.Empty;
		}
		for (int i = 0; i < wanLingTabPetIdInfoList.Length; i++)
		{
			if (bReLife == wanLingTabPetIdInfoList[i].RebirthType && wanLingTabPetIdInfoList[i].groupType == idx && wanLingTabPetIdInfoList[i].stepMinLv <= iLv && wanLingTabPetIdInfoList[i].stepMaxLv > iLv)
			{
				return wanLingTabPetIdInfoList[i].stepPackageId;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Same half-open match as the step version, but against starMinLv and starMaxLv, returning
	/// starPackageId.
	/// </summary>
	public static string GetWanLing_star_PackId_By_Index_and_Lv(int idx, int iLv, bool bReLife)
	{
		WanLingTabPetIdInfo[] wanLingTabPetIdInfoList = PetConfigManager.GetWanLingTabPetIdInfoList();
		if (wanLingTabPetIdInfoList == null)
		{
			return string.Empty;
		}
		for (int i = 0; i < wanLingTabPetIdInfoList.Length; i++)
		{
			if (bReLife == wanLingTabPetIdInfoList[i].RebirthType && wanLingTabPetIdInfoList[i].groupType == idx && wanLingTabPetIdInfoList[i].starMinLv <= iLv && wanLingTabPetIdInfoList[i].starMaxLv > iLv)
			{
				return wanLingTabPetIdInfoList[i].starPackageId;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Needs an exact starUpAwardLv match rather than a range, and returns that row's awardArr, or
	/// string.Empty when nothing matches.
	/// </summary>
	public static string GetWanLingGiftByTagIdexAndStars(int idx, int iLv, bool bReLife)
	{
		WanLingTabPetIdInfo[] wanLingTabPetIdInfoList = PetConfigManager.GetWanLingTabPetIdInfoList();
		if (wanLingTabPetIdInfoList == null)
		{
			return string.Empty;
		}
		for (int i = 0; i < wanLingTabPetIdInfoList.Length; i++)
		{
			if (bReLife == wanLingTabPetIdInfoList[i].RebirthType && wanLingTabPetIdInfoList[i].groupType == idx && wanLingTabPetIdInfoList[i].starUpAwardLv == iLv)
			{
				return wanLingTabPetIdInfoList[i].awardArr;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Finds the pet whose activeItem equals itemID; string.Empty when none does or when the table
	/// is missing.
	/// </summary>
	public static string GetPetIdByPetItemId(string itemID)
	{
		PetBaseInfoList petBaseInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_MAIN) as PetBaseInfoList;
		if (petBaseInfoList != null)
		{
			PetBaseInfo[] baseInfos = petBaseInfoList.list;
			if (baseInfos != null)
			{
				for (int i = 0; i < baseInfos.Length; i++)
				{
					if (baseInfos[i].activeItem.Equals(itemID))
					{
						return baseInfos[i].petID;
					}
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the first range, in dictionary enumeration order, with min &lt;= growUpValue &lt;
	/// max. With min 1.0 and max 1.5, a value of 1.2 matches and 1.5 does not. Returns null before
	/// Init finishes or when no range contains the value.
	/// </summary>
	public static PetGrowupRangeInfo GetReLifeRangeInfoByGrowValue(float growUpValue)
	{
		foreach (KeyValuePair<string, PetGrowupRangeInfo> range in PetConfigManager.petGroupRangConfig)
		{
			if (growUpValue >= range.Value.min && growUpValue < range.Value.max)
			{
				return range.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns every loaded range, boxed as object, in dictionary enumeration order. The list is
	/// empty before Init finishes.
	/// </summary>
	public static List<object> GetPetRelifeAllQuality()
	{
		List<object> qualities = new List<object>();
		foreach (KeyValuePair<string, PetGrowupRangeInfo> range in PetConfigManager.petGroupRangConfig)
		{
			qualities.Add(range.Value);
		}
		return qualities;
	}

	/// <summary>
	/// Exact ID lookup in the ranges from pet_rebirth_quality; null for unknown IDs.
	/// </summary>
	public static PetGrowupRangeInfo GetPetGrowupRangeInfoByID(string id)
	{
		if (PetConfigManager.petGroupRangConfig.ContainsKey(id))
		{
			return PetConfigManager.petGroupRangConfig[id];
		}
		return null;
	}

	/// <summary>
	/// colorValue of the range with this ID, or -1 when the ID is unknown.
	/// </summary>
	public static int GetPetColorByQuailty(string quality)
	{
		if (PetConfigManager.petGroupRangConfig.ContainsKey(quality))
		{
			return PetConfigManager.petGroupRangConfig[quality].colorValue;
		}
		return -1;
	}

	/// <summary>
	/// True only when the grow value falls inside a range and that range's nextQualityId is the
	/// text "-1"; false when no range matches.
	/// </summary>
	public static bool GetNextColorByGrowup(float growUp)
	{
		PetGrowupRangeInfo reLifeRangeInfoByGrowValue = PetConfigManager.GetReLifeRangeInfoByGrowValue(growUp);
		return reLifeRangeInfoByGrowValue != null && reLifeRangeInfoByGrowValue.nextQualityId == "-1";
	}

	/// <summary>
	/// Same half-open, first-match range search as GetReLifeRangeInfoByGrowValue, over the jewel
	/// ranges.
	/// </summary>
	public static PetJewelInfo GetReLifeJewelInfoByGrowValue(float growUpValue)
	{
		foreach (KeyValuePair<string, PetJewelInfo> jewel in PetConfigManager.petJewelConfig)
		{
			if (growUpValue >= jewel.Value.min && growUpValue < jewel.Value.max)
			{
				return jewel.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Exact match on the integer ID column of pet_rebirth_skillquality; null when absent.
	/// </summary>
	public static SkillBookUseInfo GetSkillBookInfoByLevel(int colorLevel)
	{
		SkillBookUseInfo result = null;
		if (PetConfigManager.petSkillBookConfig.ContainsKey(colorLevel))
		{
			result = PetConfigManager.petSkillBookConfig[colorLevel];
		}
		return result;
	}

	/// <summary>
	/// Maps a skill book item to its skill ID through a linear first-match scan; string.Empty plus
	/// a warning when nothing matches.
	/// </summary>
	public static string GetSkillIdByItemId(string itemId)
	{
		SkillBookList skillBookList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_RELIFE_SKILLBOOKWITHSKILLID) as SkillBookList;
		if (skillBookList != null)
		{
			SkillBookVo[] skillBooks = skillBookList.list;
			if (skillBooks != null)
			{
				for (int i = 0; i < skillBooks.Length; i++)
				{
					if (skillBooks[i].bookId == itemId)
					{
						return skillBooks[i].skillId;
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"PetConfigManager::GetSkillIdByItemId Error : itemId = ",
			itemId
		});
		return string.Empty;
	}

	/// <summary>
	/// First rebirth main-table row for the pet ID; null plus a warning when none matches.
	/// </summary>
	public static ReLifeInitData GetRelifeInitInfo(string petId)
	{
		ReLifeInitDataList reLifeInitDataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_REBIRTH_MAIN) as ReLifeInitDataList;
		if (reLifeInitDataList != null)
		{
			ReLifeInitData[] initDatas = reLifeInitDataList.list;
			if (initDatas != null)
			{
				for (int i = 0; i < initDatas.Length; i++)
				{
					if (initDatas[i].petId == petId)
					{
						return initDatas[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"PetConfigManager::GetRelifeInitInfo Error : petId = ",
			petId
		});
		return null;
	}

	/// <summary>
	/// First rebirth skill row matching both skill ID and level; null plus a warning when none
	/// matches.
	/// </summary>
	public static RelifeSkillUpInfo GetRelifeSkillUpInfoBySkillId(string skillId, int skillLevel)
	{
		RelifeSkillUpInfoList relifeSkillUpInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_REBIRTH_SKILL) as RelifeSkillUpInfoList;
		if (relifeSkillUpInfoList != null)
		{
			RelifeSkillUpInfo[] skillUpInfos = relifeSkillUpInfoList.list;
			if (skillUpInfos != null)
			{
				for (int i = 0; i < skillUpInfos.Length; i++)
				{
					if (skillUpInfos[i].skillId == skillId && skillUpInfos[i].skillLv == skillLevel)
					{
						return skillUpInfos[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"PetConfigManager::GetRelifeSkillUpInfoBySkillId Error : id = ",
			skillId
		});
		return null;
	}

	/// <summary>
	/// Builds the key used to match tKey in the rebirth surface table, made by
	/// UtilTools.StringBuilder from fPetId followed by fIdx.
	/// </summary>
	public static void CreateChangeModelKey(string fPetId, int fIdx, ref string fKey)
	{
		fKey = UtilTools.StringBuilder(new object[]
		{
			fPetId,
			fIdx
		});
	}

	/// <summary>
	/// Linear first-match scan of the rebirth surface table by tKey; null plus a warning when
	/// nothing matches.
	/// </summary>
	public static PetChangeModelInfo GetPetChangeModelInfoByKey(string key)
	{
		PetChangeModelInfoList petChangeModelInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_REBIRTH_SURFACE) as PetChangeModelInfoList;
		if (petChangeModelInfoList != null)
		{
			PetChangeModelInfo[] changeModelInfos = petChangeModelInfoList.list;
			if (changeModelInfos != null)
			{
				for (int i = 0; i < changeModelInfos.Length; i++)
				{
					if (changeModelInfos[i].tKey == key)
					{
						return changeModelInfos[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"PetConfigManager::GetPetChangeModelInfoByKey Error : key = ",
			key
		});
		return null;
	}

	/// <summary>
	/// Returns mNeedConsum for the pet and index, or -1 when the key is empty or no row matches.
	/// </summary>
	public static int GetChangeModelConsume(string fPetId, int fIdx)
	{
		string key = string.Empty;
		PetConfigManager.CreateChangeModelKey(fPetId, fIdx, ref key);
		if (!string.IsNullOrEmpty(key))
		{
			PetChangeModelInfo petChangeModelInfoByKey = PetConfigManager.GetPetChangeModelInfoByKey(key);
			if (petChangeModelInfoByKey != null)
			{
				return petChangeModelInfoByKey.mNeedConsum;
			}
			return -1;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Returns mModelScale for the pet and index, or 0 when the key is empty or no row matches.
	/// </summary>
	public static float GetChangeModelScale(string fPetId, int fIdx)
	{
		string key = string.Empty;
		PetConfigManager.CreateChangeModelKey(fPetId, fIdx, ref key);
		if (!string.IsNullOrEmpty(key))
		{
			PetChangeModelInfo petChangeModelInfoByKey = PetConfigManager.GetPetChangeModelInfoByKey(key);
			if (petChangeModelInfoByKey != null)
			{
				return petChangeModelInfoByKey.mModelScale;
			}
			return 0f;
		}
		else
		{
			return 0f;
		}
	}

	/// <summary>
	/// Returns mPosOffset as stored text, or string.Empty when the key is empty or no row matches.
	/// </summary>
	public static string GetChangeModelOffset(string fPetId, int fIdx)
	{
		string key = string.Empty;
		PetConfigManager.CreateChangeModelKey(fPetId, fIdx, ref key);
		if (!string.IsNullOrEmpty(key))
		{
			PetChangeModelInfo petChangeModelInfoByKey = PetConfigManager.GetPetChangeModelInfoByKey(key);
			if (petChangeModelInfoByKey != null)
			{
				return petChangeModelInfoByKey.mPosOffset;
			}
			return string.Empty;
		}
		else
		{
			return string.Empty;
		}
	}
}
