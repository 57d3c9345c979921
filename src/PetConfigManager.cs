using System;
using System.Collections.Generic;
using TinyBinaryXml;
using UnityEngine;

/// <summary>
/// Static cache for pet tables: five tables are loaded here by Init, and the rest are read on each
/// call through ConfigManager. Every lookup reads shared static state, so Init must finish before
/// these tables are used.
/// </summary>
public class PetConfigManager
{
	public static int MAXTREASURECOUNT = 3;
	private static Dictionary<int, SkillPointsInfo> petSkillPointsConfig = new Dictionary<int, SkillPointsInfo>();
	private static Dictionary<string, PetJewelInfo> petJewelConfig = new Dictionary<string, PetJewelInfo>();
	private static Dictionary<int, SkillBookUseInfo> petSkillBookConfig = new Dictionary<int, SkillBookUseInfo>();
	public static ReLifeCondition mRelifeCondition = new ReLifeCondition();
	private static Dictionary<string, PetGrowupRangeInfo> petGroupRangConfig = new Dictionary<string, PetGrowupRangeInfo>();
	/// <summary>
	/// Number of loads started by Init. It sizes the completion flags, and each load owns one slot,
	/// 0 to 4.
	/// </summary>
	private static int totalNums = 5;

	/// <summary>
	/// Starts five asynchronous loads and calls completeCallback once OnStringFileLoaded sees all
	/// flags set. A load whose asset is missing still sets its flag, so the callback fires even
	/// when tables are left empty.
	/// </summary>
	public static void Init(Action completeCallback)
	{
		// Slots are not taken in call order: skill points use 0, skill books 1, jewels 2, quality
		// tiers 3 and rebirth conditions 4. Keep each index unique, or the callback fires early or
		// never.
		bool[] array = new bool[PetConfigManager.totalNums];
		// The tables are cleared before loading, so a second Init leaves them empty until its
		// loads return.
		PetConfigManager.petSkillPointsConfig.Clear();
		PetConfigManager.petGroupRangConfig.Clear();
		PetConfigManager.petJewelConfig.Clear();
		PetConfigManager.petSkillBookConfig.Clear();
		ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.XMLPath,
			"Pet_Skill_Point"
		}), false, delegate(VarStore args)
		{
			TextAsset textAsset = args[0] as TextAsset;
			if (textAsset == null)
			{
				// The slot is marked done even on failure, so one missing file cannot block the
				// callback.
				array[0] = true;
				UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, array);
				LogSystem.LogWarning(new object[]
				{
					"EquipStrengthenConfiger::Pet_Skill_Point data Error1!!"
				});
				return;
			}
			TbXmlNode tbXmlNode = TbXml.Load(textAsset.bytes).docNode;
			List<TbXmlNode> nodes = tbXmlNode.GetNodes("Object/Property");
			if (nodes != null)
			{
				for (int i = 0; i < nodes.Count; i++)
				{
					TbXmlNode tbXmlNode2 = nodes[i];
					SkillPointsInfo skillPointsInfo = new SkillPointsInfo();
					skillPointsInfo.vipLevel = tbXmlNode2.GetIntValue("VIPLevel", 0);
					skillPointsInfo.timeInterval = tbXmlNode2.GetIntValue("TimeInterval", 0);
					skillPointsInfo.getPoint = tbXmlNode2.GetIntValue("Point", 0);
					skillPointsInfo.buyCount = tbXmlNode2.GetIntValue("BuyCount", 0);
					skillPointsInfo.price = tbXmlNode2.GetIntValue("Price", 0);
					// If VIP levels repeat, the first row is kept. The other tables in this method
					// keep the last row instead.
					if (!PetConfigManager.petSkillPointsConfig.ContainsKey(skillPointsInfo.vipLevel))
					{
						PetConfigManager.petSkillPointsConfig.Add(skillPointsInfo.vipLevel, skillPointsInfo);
					}
				}
			}
			// Set the flag before unloading and signalling, so the completion check counts this
			// table.
			array[0] = true;
			ResourceManager.UnloadAsset(args);
			UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, array);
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
				array[4] = true;
				UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, array);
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
					TbXmlNode tbXmlNode2 = nodes[i];
					// Every row overwrites the same single condition, so only the last row in the
					// file takes effect.
					PetConfigManager.mRelifeCondition.lv = tbXmlNode2.GetIntValue("Level", 0);
					PetConfigManager.mRelifeCondition.starLv = tbXmlNode2.GetIntValue("StarLevel", 0);
					PetConfigManager.mRelifeCondition.stepLv = tbXmlNode2.GetIntValue("StepLevel", 0);
				}
			}
			array[4] = true;
			ResourceManager.UnloadAsset(args);
			UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, array);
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
				array[2] = true;
				UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, array);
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
					TbXmlNode tbXmlNode2 = nodes[i];
					PetJewelInfo petJewelInfo = new PetJewelInfo();
					string stringValue = tbXmlNode2.GetStringValue("ID");
					// IDs take the form quality_level, for example "3_2", which gives quality 3
					// and jewel level 2. Rows that do not split into exactly two parts are skipped
					// and never stored.
					string[] array2 = UtilTools.Split(stringValue, '_');
					if (array2.Length == 2)
					{
						petJewelInfo.quailty = UtilTools.IntParse(array2[0], 0);
						petJewelInfo.jewelLv = UtilTools.IntParse(array2[1], 0);
						petJewelInfo.min = tbXmlNode2.GetFloatValue("Min", 0f);
						petJewelInfo.max = tbXmlNode2.GetFloatValue("Max", 0f);
						// A repeated ID replaces the earlier row, so the last one wins.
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
			array[2] = true;
			ResourceManager.UnloadAsset(args);
			UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, array);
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
				array[1] = true;
				UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, array);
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
					TbXmlNode tbXmlNode2 = nodes[i];
					SkillBookUseInfo skillBookUseInfo = new SkillBookUseInfo();
					skillBookUseInfo.level = tbXmlNode2.GetIntValue("ID", 0);
					skillBookUseInfo.initSuccess = tbXmlNode2.GetFloatValue("Rate", 0f);
					skillBookUseInfo.itemId = tbXmlNode2.GetStringValue("CanUseItem");
					skillBookUseInfo.oneAddPercent = tbXmlNode2.GetFloatValue("AddRate", 0f);
					skillBookUseInfo.addMaxTimes = tbXmlNode2.GetIntValue("MaxNum", 0);
					// The table is keyed by the ID column read as an int. A repeated key keeps the
					// last row.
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
			array[1] = true;
			ResourceManager.UnloadAsset(args);
			UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, array);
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
				array[3] = true;
				UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, array);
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
					TbXmlNode tbXmlNode2 = nodes[i];
					PetGrowupRangeInfo petGrowupRangeInfo = new PetGrowupRangeInfo();
					petGrowupRangeInfo.lv = tbXmlNode2.GetStringValue("ID");
					petGrowupRangeInfo.min = tbXmlNode2.GetFloatValue("QuailtyMin", 0f);
					petGrowupRangeInfo.max = tbXmlNode2.GetFloatValue("QuailtyMax", 0f);
					petGrowupRangeInfo.juLingLvId = tbXmlNode2.GetStringValue("ConsumItem");
					petGrowupRangeInfo.juLingLvSum = tbXmlNode2.GetIntValue("ConsumNum", 0);
					petGrowupRangeInfo.xianHunSum = tbXmlNode2.GetIntValue("GradeNum", 0);
					petGrowupRangeInfo.colorValue = tbXmlNode2.GetIntValue("Color", 0);
					petGrowupRangeInfo.nextQualityId = tbXmlNode2.GetStringValue("NextQualityID");
					// Keyed by the quality ID string. A repeated ID keeps the last row.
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
			array[3] = true;
			ResourceManager.UnloadAsset(args);
			UtilTools.OnStringFileLoaded(completeCallback, PetConfigManager.totalNums, array);
		}, null);
	}

	/// <summary>
	/// Linear scan for the first row that matches both pet and level. Returns null and logs a
	/// warning when there is none. The star and step lookups below work the same way.
	/// </summary>
	public static PetLevelUp GetLevelInfoByIDAndLevel(string petID, int level)
	{
		PetLevelUpList petLevelUpList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_LEVEL) as PetLevelUpList;
		if (petLevelUpList != null)
		{
			PetLevelUp[] list = petLevelUpList.list;
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].petID == petID && list[i].level == level)
					{
						return list[i];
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

	public static PetStarUp GetStarInfoByIDAndStarLevel(string petID, int starLevel)
	{
		PetStarUpList petStarUpList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_STAR) as PetStarUpList;
		if (petStarUpList != null)
		{
			PetStarUp[] list = petStarUpList.list;
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].petID == petID && list[i].starLevel == starLevel)
					{
						return list[i];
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

	public static PetStepsUp GetStepsInfoByIDAndStepsLevel(string petID, int stepsLevel)
	{
		PetStepsUpList petStepsUpList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_ORDER) as PetStepsUpList;
		if (petStepsUpList != null)
		{
			PetStepsUp[] list = petStepsUpList.list;
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].petID == petID && list[i].stepLevel == stepsLevel)
					{
						return list[i];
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

	/// <summary>
	/// Always returns null, so level adds nothing to the HPAdd and other Add sums.
	/// </summary>
	public static PropPack GetLevelAddPackage(PetInfoVo petVo)
	{
		return null;
	}

	/// <summary>
	/// Looks up the star row for the pet's current star level. Rebirth level does not change which
	/// row is used here.
	/// </summary>
	public static PropPack GetStarAddPackage(PetInfoVo petVo)
	{
		int num = petVo.starLevel;
		if (petVo.reLifeLv != 0)
		{
		}
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, num);
		if (starInfoByIDAndStarLevel != null)
		{
			return PropManager.GetPetRolePropPack(starInfoByIDAndStarLevel.masterAP);
		}
		return null;
	}

	/// <summary>
	/// A reborn pet uses its rebirth step level whenever that is at least its current step level.
	/// For example, step 4 with rebirth step 6 reads row 6, and step 7 with rebirth step 6 reads
	/// row 7.
	/// </summary>
	public static PropPack GetStepsAddPackage(PetInfoVo petVo)
	{
		int num = petVo.stepLevel;
		if (petVo.reLifeLv != 0 && petVo.reBirthStepLv >= petVo.stepLevel)
		{
			num = petVo.reBirthStepLv;
		}
		PetStepsUp stepsInfoByIDAndStepsLevel = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petVo.petID, num);
		if (stepsInfoByIDAndStepsLevel != null)
		{
			return PropManager.GetPetRolePropPack(stepsInfoByIDAndStepsLevel.masterAP);
		}
		return null;
	}

	public static PropPack GetLevelFightAddPackage(PetInfoVo petVo)
	{
		PetLevelUp levelInfoByIDAndLevel = PetConfigManager.GetLevelInfoByIDAndLevel(petVo.petID, petVo.level);
		if (levelInfoByIDAndLevel != null)
		{
			return PropManager.GetPetRolePropPack(levelInfoByIDAndLevel.addPackage);
		}
		return null;
	}

	public static PropPack GetStepsFightAddPackage(PetInfoVo petVo)
	{
		PetStepsUp stepsInfoByIDAndStepsLevel = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petVo.petID, petVo.stepLevel);
		if (stepsInfoByIDAndStepsLevel != null)
		{
			return PropManager.GetPetRolePropPack(stepsInfoByIDAndStepsLevel.fightPackage);
		}
		return null;
	}

	public static PropPack GetLevelFightPackage(PetInfoVo petVo)
	{
		PetLevelUp levelInfoByIDAndLevel = PetConfigManager.GetLevelInfoByIDAndLevel(petVo.petID, petVo.level);
		if (levelInfoByIDAndLevel != null)
		{
			return PropManager.GetPetPetPropPack(levelInfoByIDAndLevel.thisAP);
		}
		return null;
	}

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
	/// Adds the level, star and step Add bonuses per stat and writes only sums that are not zero. A
	/// stat whose total is zero keeps whatever proPack already held, and GetForeverFightValue
	/// relies on such keys being absent.
	/// </summary>
	public static void GetAddPackageByPetInfo(PetInfoVo petVo, ref PropPack proPack)
	{
		PropPack levelAddPackage = PetConfigManager.GetLevelAddPackage(petVo);
		PropPack starAddPackage = PetConfigManager.GetStarAddPackage(petVo);
		PropPack stepsAddPackage = PetConfigManager.GetStepsAddPackage(petVo);
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		if (levelAddPackage != null)
		{
			num = levelAddPackage.GetPropValue("HPAdd");
			num2 = levelAddPackage.GetPropValue("AttackAdd");
			num3 = levelAddPackage.GetPropValue("DefendAdd");
			num4 = levelAddPackage.GetPropValue("HitAdd");
			num5 = levelAddPackage.GetPropValue("MissAdd");
			num6 = levelAddPackage.GetPropValue("CritAdd");
			num7 = levelAddPackage.GetPropValue("TougAdd");
		}
		float num8 = 0f;
		float num9 = 0f;
		float num10 = 0f;
		float num11 = 0f;
		float num12 = 0f;
		float num13 = 0f;
		float num14 = 0f;
		if (starAddPackage != null)
		{
			num8 = starAddPackage.GetPropValue("HPAdd");
			num9 = starAddPackage.GetPropValue("AttackAdd");
			num10 = starAddPackage.GetPropValue("DefendAdd");
			num11 = starAddPackage.GetPropValue("HitAdd");
			num12 = starAddPackage.GetPropValue("MissAdd");
			num13 = starAddPackage.GetPropValue("CritAdd");
			num14 = starAddPackage.GetPropValue("TougAdd");
		}
		float num15 = 0f;
		float num16 = 0f;
		float num17 = 0f;
		float num18 = 0f;
		float num19 = 0f;
		float num20 = 0f;
		float num21 = 0f;
		if (stepsAddPackage != null)
		{
			num15 = stepsAddPackage.GetPropValue("HPAdd");
			num16 = stepsAddPackage.GetPropValue("AttackAdd");
			num17 = stepsAddPackage.GetPropValue("DefendAdd");
			num18 = stepsAddPackage.GetPropValue("HitAdd");
			num19 = stepsAddPackage.GetPropValue("MissAdd");
			num20 = stepsAddPackage.GetPropValue("CritAdd");
			num21 = stepsAddPackage.GetPropValue("TougAdd");
		}
		float num22 = num + num8 + num15;
		if (num22 != 0f)
		{
			proPack.SetPropValue("HPAdd", num22);
		}
		num22 = num2 + num9 + num16;
		if (num22 != 0f)
		{
			proPack.SetPropValue("AttackAdd", num22);
		}
		num22 = num3 + num10 + num17;
		if (num22 != 0f)
		{
			proPack.SetPropValue("DefendAdd", num22);
		}
		num22 = num4 + num11 + num18;
		if (num22 != 0f)
		{
			proPack.SetPropValue("HitAdd", num22);
		}
		num22 = num5 + num12 + num19;
		if (num22 != 0f)
		{
			proPack.SetPropValue("MissAdd", num22);
		}
		num22 = num6 + num13 + num20;
		if (num22 != 0f)
		{
			proPack.SetPropValue("CritAdd", num22);
		}
		num22 = num7 + num14 + num21;
		if (num22 != 0f)
		{
			proPack.SetPropValue("TougAdd", num22);
		}
	}

	/// <summary>
	/// Attribute bonus for a given job: level value times the star ratio, rounded down, plus the
	/// step value. Nothing is written when the star row is missing.
	/// </summary>
	public static void GetFightAddPackageByPetInfo(int job, PetInfoVo petVo, ref PropPack proPack)
	{
		PropPack levelFightAddPackage = PetConfigManager.GetLevelFightAddPackage(petVo);
		PropPack stepsFightAddPackage = PetConfigManager.GetStepsFightAddPackage(petVo);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		if (starInfoByIDAndStarLevel != null)
		{
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			int num5 = 0;
			if (levelFightAddPackage != null)
			{
				// Values are turned to text and parsed as int, so any fraction in the table is
				// dropped. A value that fails to parse becomes 0.
				num = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Str").ToString(), 0);
				num2 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Ing").ToString(), 0);
				num3 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Dex").ToString(), 0);
				num4 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Sta").ToString(), 0);
				num5 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
			}
			int num6 = 0;
			int num7 = 0;
			int num8 = 0;
			int num9 = 0;
			int num10 = 0;
			if (stepsFightAddPackage != null)
			{
				num6 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Str").ToString(), 0);
				num7 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Ing").ToString(), 0);
				num8 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Dex").ToString(), 0);
				num9 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Sta").ToString(), 0);
				num10 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
			}
			float num11 = 0f;
			// Reborn pets add the rebirth bonus for their group value to the star ratio.
			if (petVo.reLifeLv == 0)
			{
				num11 = starInfoByIDAndStarLevel.starAddRadio;
			}
			else
			{
				num11 = starInfoByIDAndStarLevel.starAddRadio + PetTool.PetRelife_JiaCheng(petVo.mGroupValue);
			}
			int num12 = 0;
			// Physical jobs get Str and all others get Ing. Only one of the two is written.
			if (RoleRefinProInfo.IsWuliJob(job))
			{
				// Only the level part is scaled. For example, level Str 100 with ratio 1.5 and
				// step Str 20 gives floor(150) + 20 = 170.
				num12 = Mathf.FloorToInt((float)num * num11) + num6;
				proPack.SetPropValue("Str", num12);
			}
			else
			{
				num12 = Mathf.FloorToInt((float)num2 * num11) + num7;
				proPack.SetPropValue("Ing", num12);
			}
			num12 = Mathf.FloorToInt((float)num3 * num11) + num8;
			proPack.SetPropValue("Dex", num12);
			num12 = Mathf.FloorToInt((float)num4 * num11) + num9;
			proPack.SetPropValue("Sta", num12);
			num12 = Mathf.FloorToInt((float)num5 * num11) + num10;
			proPack.SetPropValue("HPAdd", num12);
		}
	}

	/// <summary>
	/// Same formula as the overload above, but the job comes from the current player role. The star
	/// row must exist here: a missing row throws, and with no player role neither Str nor Ing is
	/// written.
	/// </summary>
	public static void GetFightAddPackageByPetInfo(PetInfoVo petVo, ref PropPack proPack)
	{
		PropPack levelFightAddPackage = PetConfigManager.GetLevelFightAddPackage(petVo);
		PropPack stepsFightAddPackage = PetConfigManager.GetStepsFightAddPackage(petVo);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		if (levelFightAddPackage != null)
		{
			num = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Str").ToString(), 0);
			num2 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Ing").ToString(), 0);
			num3 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Dex").ToString(), 0);
			num4 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Sta").ToString(), 0);
			num5 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
		}
		int num6 = 0;
		int num7 = 0;
		int num8 = 0;
		int num9 = 0;
		int num10 = 0;
		if (stepsFightAddPackage != null)
		{
			num6 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Str").ToString(), 0);
			num7 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Ing").ToString(), 0);
			num8 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Dex").ToString(), 0);
			num9 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Sta").ToString(), 0);
			num10 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
		}
		float num11 = 0f;
		if (petVo.reLifeLv == 0)
		{
			num11 = starInfoByIDAndStarLevel.starAddRadio;
		}
		else
		{
			num11 = starInfoByIDAndStarLevel.starAddRadio + PetTool.PetRelife_JiaCheng(petVo.mGroupValue);
		}
		int num12 = 0;
		CRoleObject mRole = ObjectManager.mRole;
		if (mRole != null)
		{
			if (RoleRefinProInfo.IsWuliJob(mRole.job))
			{
				num12 = Mathf.FloorToInt((float)num * num11) + num6;
				proPack.SetPropValue("Str", num12);
			}
			else
			{
				num12 = Mathf.FloorToInt((float)num2 * num11) + num7;
				proPack.SetPropValue("Ing", num12);
			}
		}
		num12 = Mathf.FloorToInt((float)num3 * num11) + num8;
		proPack.SetPropValue("Dex", num12);
		num12 = Mathf.FloorToInt((float)num4 * num11) + num9;
		proPack.SetPropValue("Sta", num12);
		num12 = Mathf.FloorToInt((float)num5 * num11) + num10;
		proPack.SetPropValue("HPAdd", num12);
	}

	/// <summary>
	/// Always includes the rebirth bonus whatever reLifeLv is, so the UI can show values as after
	/// rebirth.
	/// </summary>
	public static void GetFightAddPackageByPetInfo_relifeUI(PetInfoVo petVo, ref PropPack proPack)
	{
		PropPack levelFightAddPackage = PetConfigManager.GetLevelFightAddPackage(petVo);
		PropPack stepsFightAddPackage = PetConfigManager.GetStepsFightAddPackage(petVo);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		if (levelFightAddPackage != null)
		{
			num = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Str").ToString(), 0);
			num2 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Ing").ToString(), 0);
			num3 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Dex").ToString(), 0);
			num4 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("Sta").ToString(), 0);
			num5 = UtilTools.IntParse(levelFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
		}
		int num6 = 0;
		int num7 = 0;
		int num8 = 0;
		int num9 = 0;
		int num10 = 0;
		if (stepsFightAddPackage != null)
		{
			num6 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Str").ToString(), 0);
			num7 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Ing").ToString(), 0);
			num8 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Dex").ToString(), 0);
			num9 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("Sta").ToString(), 0);
			num10 = UtilTools.IntParse(stepsFightAddPackage.GetPropValue("HPAdd").ToString(), 0);
		}
		float num11 = starInfoByIDAndStarLevel.starAddRadio + PetTool.PetRelife_JiaCheng(petVo.mGroupValue);
		int num12 = 0;
		CRoleObject mRole = ObjectManager.mRole;
		if (mRole != null)
		{
			if (RoleRefinProInfo.IsWuliJob(mRole.job))
			{
				num12 = Mathf.FloorToInt((float)num * num11) + num6;
				proPack.SetPropValue("Str", num12);
			}
			else
			{
				num12 = Mathf.FloorToInt((float)num2 * num11) + num7;
				proPack.SetPropValue("Ing", num12);
			}
		}
		num12 = Mathf.FloorToInt((float)num3 * num11) + num8;
		proPack.SetPropValue("Dex", num12);
		num12 = Mathf.FloorToInt((float)num4 * num11) + num9;
		proPack.SetPropValue("Sta", num12);
		num12 = Mathf.FloorToInt((float)num5 * num11) + num10;
		proPack.SetPropValue("HPAdd", num12);
	}

	/// <summary>
	/// Uses the star ratio alone, without the rebirth bonus, and keeps float results with no
	/// rounding down. Its totals can therefore differ slightly from the other variants.
	/// </summary>
	public static void GetFightAddPackageByPetInfo_NoWithRelife(PetInfoVo petVo, ref PropPack proPack)
	{
		PropPack levelFightAddPackage = PetConfigManager.GetLevelFightAddPackage(petVo);
		PropPack stepsFightAddPackage = PetConfigManager.GetStepsFightAddPackage(petVo);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		if (levelFightAddPackage != null)
		{
			num = levelFightAddPackage.GetPropValue("Str");
			num2 = levelFightAddPackage.GetPropValue("Ing");
			num3 = levelFightAddPackage.GetPropValue("Dex");
			num4 = levelFightAddPackage.GetPropValue("Sta");
			num5 = levelFightAddPackage.GetPropValue("HPAdd");
		}
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		float num10 = 0f;
		if (stepsFightAddPackage != null)
		{
			num6 = stepsFightAddPackage.GetPropValue("Str");
			num7 = stepsFightAddPackage.GetPropValue("Ing");
			num8 = stepsFightAddPackage.GetPropValue("Dex");
			num9 = stepsFightAddPackage.GetPropValue("Sta");
			num10 = stepsFightAddPackage.GetPropValue("HPAdd");
		}
		float num11 = starInfoByIDAndStarLevel.starAddRadio;
		float num12 = 0f;
		CRoleObject mRole = ObjectManager.mRole;
		if (mRole != null)
		{
			if (RoleRefinProInfo.IsWuliJob(mRole.job))
			{
				num12 = num * num11 + num6;
				proPack.SetPropValue("Str", num12);
			}
			else
			{
				num12 = num2 * num11 + num7;
				proPack.SetPropValue("Ing", num12);
			}
		}
		num12 = num3 * num11 + num8;
		proPack.SetPropValue("Dex", num12);
		num12 = num4 * num11 + num9;
		proPack.SetPropValue("Sta", num12);
		num12 = num5 * num11 + num10;
		proPack.SetPropValue("HPAdd", num12);
	}

	/// <summary>
	/// Collects the raw parts of Attack, Crit and Hit. Level and step values come from their
	/// packages, and skill values are summed from passive skill grades. The ref outputs are added
	/// to, so callers must start them at 0.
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
		// Skills with useTarget 1 are skipped, as are those of type 1 (petType 1 for reborn pets).
		// Only the other passives add fight stats.
		if (petVo.skilllDic.Count > 0)
		{
			// A pet that has not been reborn reads the normal skill-up table, and a reborn pet
			// reads the rebirth skill table. The return after the first loop keeps the second loop
			// from running too.
			if (petVo.reLifeLv == 0)
			{
				using (Dictionary<string, int>.Enumerator enumerator = petVo.skilllDic.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, int> keyValuePair = enumerator.Current;
						PetSkillUp skillUpInfoByIDAndLevel = PetConfigManager.GetSkillUpInfoByIDAndLevel(keyValuePair.Key, keyValuePair.Value);
						if (skillUpInfoByIDAndLevel != null)
						{
							if (skillUpInfoByIDAndLevel.useTarget != 1)
							{
								if (skillUpInfoByIDAndLevel.skillType != 1)
								{
									int num = UtilTools.IntParse(keyValuePair.Key, 0);
									// The passive grade key is skill ID times 1000 plus level. For
									// example, skill "205" at level 3 gives 205003. This assumes
									// levels stay below 1000.
									int num2 = num * 1000 + keyValuePair.Value;
									PassiveSkillGradeInfo passSkillUpInfoBySkillID = SkillData.GetPassSkillUpInfoBySkillID(num2);
									if (passSkillUpInfoBySkillID != null)
									{
										string propList = passSkillUpInfoBySkillID.propList;
										// propList holds entries split by ';', each with three
										// fields split by ','. The middle field is the stat name
										// and the last is the amount, for example
										// "x,MinAttack,12". Entries without three fields are
										// logged and skipped, and stat names other than the three
										// below are ignored.
										string[] array = UtilTools.Split(propList, ';');
										if (array.Length > 0)
										{
											for (int i = 0; i < array.Length; i++)
											{
												string[] array2 = UtilTools.Split(array[i], ',');
												if (array2.Length != 3)
												{
													LogSystem.LogWarning(new object[]
													{
														"PassiveSkillGradeInfo error,prop length != 3"
													});
												}
												else
												{
													string text = array2[1];
													if (text.Equals("MinAttack"))
													{
														atkSkill += UtilTools.FloatParse(array2[2], 0f);
													}
													else if (text.Equals("Crit"))
													{
														critSkill += UtilTools.FloatParse(array2[2], 0f);
													}
													else if (text.Equals("Hit"))
													{
														hitSkill += UtilTools.FloatParse(array2[2], 0f);
													}
												}
											}
										}
									}
								}
							}
						}
					}
					return;
				}
			}
			foreach (KeyValuePair<string, int> current in petVo.skilllDic)
			{
				RelifeSkillUpInfo relifeSkillUpInfoBySkillId = PetConfigManager.GetRelifeSkillUpInfoBySkillId(current.Key, current.Value);
				if (relifeSkillUpInfoBySkillId != null)
				{
					if (relifeSkillUpInfoBySkillId.useTarget != 1)
					{
						if (relifeSkillUpInfoBySkillId.petType != 1)
						{
							int num3 = UtilTools.IntParse(current.Key, 0);
							int num4 = num3 * 1000 + current.Value;
							PassiveSkillGradeInfo passSkillUpInfoBySkillID2 = SkillData.GetPassSkillUpInfoBySkillID(num4);
							if (passSkillUpInfoBySkillID2 != null)
							{
								string propList2 = passSkillUpInfoBySkillID2.propList;
								string[] array3 = UtilTools.Split(propList2, ';');
								if (array3.Length > 0)
								{
									for (int j = 0; j < array3.Length; j++)
									{
										string[] array4 = UtilTools.Split(array3[j], ',');
										if (array4.Length != 3)
										{
											LogSystem.LogWarning(new object[]
											{
												"PassiveSkillGradeInfo error,prop length != 3"
											});
										}
										else
										{
											string text2 = array4[1];
											if (text2.Equals("MinAttack"))
											{
												atkSkill += UtilTools.FloatParse(array4[2], 0f);
											}
											else if (text2.Equals("Crit"))
											{
												critSkill += UtilTools.FloatParse(array4[2], 0f);
											}
											else if (text2.Equals("Hit"))
											{
												hitSkill += UtilTools.FloatParse(array4[2], 0f);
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
	/// Final fight stats. Only the level part is scaled by the star fight ratio and rounded down.
	/// The step and skill parts are added unchanged. For example, level attack 80 with ratio 1.25,
	/// step 10 and skill 5 gives 100 + 10 + 5 = 115. The star row must exist.
	/// </summary>
	public static void GetFightPackageByPetInfo(PetInfoVo petVo, ref PropPack proPack)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		PetConfigManager.GetFightPackagePara(ref petVo, ref proPack, ref num, ref num2, ref num3, ref num4, ref num5, ref num6, ref num7, ref num8, ref num9);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		float num10 = 0f;
		if (petVo.reLifeLv == 0)
		{
			num10 = starInfoByIDAndStarLevel.starFightRadio;
		}
		else
		{
			// Reborn pets add the rebirth fight bonus for their group value to the ratio.
			num10 = starInfoByIDAndStarLevel.starFightRadio + PetTool.PetRelife_ZhanDou(petVo.mGroupValue);
		}
		float num11 = (float)Mathf.FloorToInt(num * num10) + num4 + num7;
		proPack.SetPropValue("Attack", num11);
		num11 = (float)Mathf.FloorToInt(num2 * num10) + num5 + num8;
		proPack.SetPropValue("Crit", num11);
		num11 = (float)Mathf.FloorToInt(num3 * num10) + num6 + num9;
		proPack.SetPropValue("Hit", num11);
	}

	/// <summary>
	/// Always includes the rebirth fight bonus, whatever reLifeLv is.
	/// </summary>
	public static void GetFightPackageByPetInfo_RelifeUi(PetInfoVo petVo, ref PropPack proPack)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		PetConfigManager.GetFightPackagePara(ref petVo, ref proPack, ref num, ref num2, ref num3, ref num4, ref num5, ref num6, ref num7, ref num8, ref num9);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		float num10 = 0f;
		// This first value is replaced by the next line.
		num10 = starInfoByIDAndStarLevel.starFightRadio;
		num10 = starInfoByIDAndStarLevel.starFightRadio + PetTool.PetRelife_ZhanDou(petVo.mGroupValue);
		float num11 = (float)Mathf.FloorToInt(num * num10) + num4 + num7;
		proPack.SetPropValue("Attack", num11);
		num11 = (float)Mathf.FloorToInt(num2 * num10) + num5 + num8;
		proPack.SetPropValue("Crit", num11);
		num11 = (float)Mathf.FloorToInt(num3 * num10) + num6 + num9;
		proPack.SetPropValue("Hit", num11);
	}

	/// <summary>
	/// Uses the star fight ratio alone, without any rebirth bonus. It writes the same three keys,
	/// in a different order.
	/// </summary>
	public static void GetFightPackageByPetInfo_NotWith_Relife(PetInfoVo petVo, ref PropPack proPack)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		PetConfigManager.GetFightPackagePara(ref petVo, ref proPack, ref num, ref num2, ref num3, ref num4, ref num5, ref num6, ref num7, ref num8, ref num9);
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
		float num10 = (float)Mathf.FloorToInt(num * starInfoByIDAndStarLevel.starFightRadio) + num4 + num7;
		proPack.SetPropValue("Attack", num10);
		num10 = (float)Mathf.FloorToInt(num3 * starInfoByIDAndStarLevel.starFightRadio) + num6 + num9;
		proPack.SetPropValue("Hit", num10);
		num10 = (float)Mathf.FloorToInt(num2 * starInfoByIDAndStarLevel.starFightRadio) + num5 + num8;
		proPack.SetPropValue("Crit", num10);
	}

	/// <summary>
	/// Combat power is the sum of each stat times its rate from the battle ability table, rounded
	/// down. Attack counts twice, weighted once by the MinAttack rate and once by the MaxAttack
	/// rate.
	/// </summary>
	public static void GetFightValueByPetInfo(PetInfoVo petVo, ref int fightValue)
	{
		fightValue = 0;
		float num = 0f;
		PropPack propPack = new PropPack();
		PetConfigManager.GetFightPackageByPetInfo(petVo, ref propPack);
		if (propPack != null)
		{
			PropPack battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("MinAttack");
			float propValue = battleAbilityPropPack.GetPropValue("Rate");
			float propValue2 = propPack.GetPropValue("Attack");
			num += propValue * propValue2;
			battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("MaxAttack");
			propValue = battleAbilityPropPack.GetPropValue("Rate");
			propValue2 = propPack.GetPropValue("Attack");
			num += propValue * propValue2;
			battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("Hit");
			propValue = battleAbilityPropPack.GetPropValue("Rate");
			propValue2 = propPack.GetPropValue("Hit");
			num += propValue * propValue2;
			battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("Crit");
			propValue = battleAbilityPropPack.GetPropValue("Rate");
			propValue2 = propPack.GetPropValue("Crit");
			num += propValue * propValue2;
		}
		fightValue = Mathf.FloorToInt(num);
	}

	/// <summary>
	/// Combat power from the Add bonuses. Only keys that GetAddPackageByPetInfo actually wrote are
	/// counted, and it never writes zero sums.
	/// </summary>
	public static int GetForeverFightValue(PetInfoVo petVo)
	{
		float num = 0f;
		PropPack propPack = new PropPack();
		PetConfigManager.GetAddPackageByPetInfo(petVo, ref propPack);
		if (propPack != null)
		{
			PropPack battleAbilityPropPack = null;
			float num2 = 0f;
			float num3 = 0f;
			List<string> keys = propPack.Keys;
			if (keys.Contains("HPAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("HPAdd");
				num2 = battleAbilityPropPack.GetPropValue("Rate");
				num3 = propPack.GetPropValue("HPAdd");
				num += num2 * num3;
			}
			if (keys.Contains("AttackAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("AttackAdd");
				num2 = battleAbilityPropPack.GetPropValue("Rate");
				num3 = propPack.GetPropValue("AttackAdd");
				num += num2 * num3;
			}
			if (keys.Contains("DefendAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("DefendAdd");
				num2 = battleAbilityPropPack.GetPropValue("Rate");
				num3 = propPack.GetPropValue("DefendAdd");
				num += num2 * num3;
			}
			if (keys.Contains("HitAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("HitAdd");
				num2 = battleAbilityPropPack.GetPropValue("Rate");
				num3 = propPack.GetPropValue("HitAdd");
				num += num2 * num3;
			}
			if (keys.Contains("MissAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("MissAdd");
				num2 = battleAbilityPropPack.GetPropValue("Rate");
				num3 = propPack.GetPropValue("MissAdd");
				num += num2 * num3;
			}
			if (keys.Contains("CritAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("CritAdd");
				num2 = battleAbilityPropPack.GetPropValue("Rate");
				num3 = propPack.GetPropValue("CritAdd");
				num += num2 * num3;
			}
			if (keys.Contains("TougAdd"))
			{
				battleAbilityPropPack = PropManager.GetBattleAbilityPropPack("TougAdd");
				num2 = battleAbilityPropPack.GetPropValue("Rate");
				num3 = propPack.GetPropValue("TougAdd");
				num += num2 * num3;
			}
		}
		return Mathf.FloorToInt(num);
	}

	public static PetSkillInfo GetSkillInfoByID(string skillID)
	{
		PetSkillInfoList petSkillInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PETSKILLINFO) as PetSkillInfoList;
		if (petSkillInfoList != null)
		{
			PetSkillInfo[] list = petSkillInfoList.list;
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].skillID == skillID)
					{
						return list[i];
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

	public static PetSkillUp GetSkillUpInfoByIDAndLevel(string skillID, int skillLevel)
	{
		PetSkillUpList petSkillUpList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_SKILL) as PetSkillUpList;
		if (petSkillUpList != null)
		{
			PetSkillUp[] list = petSkillUpList.list;
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].skillID == skillID && list[i].skillLevel == skillLevel)
					{
						return list[i];
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null for a VIP level with no row, and before the skill-point table has loaded.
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
	/// Returns the first pet whose NPC ID matches, or an empty string when none does.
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

	public static string GetPetNameById(string id)
	{
		PetBaseInfo petBaseInfoById = PetConfigManager.GetPetBaseInfoById(id);
		if (petBaseInfoById != null)
		{
			return TextManager.GetNameString(petBaseInfoById.petName);
		}
		return string.Empty;
	}

	public static PetBaseInfo[] GetPetBaseList()
	{
		PetBaseInfoList petBaseInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_MAIN) as PetBaseInfoList;
		if (petBaseInfoList != null)
		{
			return petBaseInfoList.list;
		}
		return null;
	}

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
	/// Returns the group type of the first row with the same rebirth flag that lists the pet in any
	/// of its three slots. Returns -1 when nothing matches or the table is missing.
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
	/// Reads the damage rates from the package and divides them by the RedAddRate setting. For
	/// example, 50 with a rate of 100 gives 0.5. A missing or zero setting returns before anything
	/// is written, which also avoids dividing by zero. A zero result is not written.
	/// </summary>
	public static void GetRedStarPackageByPackId(string redmasterWorkRedAP, ref PropPack proPack)
	{
		PropPack petRolePropPack = PropManager.GetPetRolePropPack(redmasterWorkRedAP);
		if (petRolePropPack == null)
		{
			return;
		}
		float num = 0f;
		float num2 = 0f;
		num = petRolePropPack.GetPropValue("AddHurtRate");
		num2 = petRolePropPack.GetPropValue("DecHurtRate");
		string configDataById = GameConfigManager.GetConfigDataById("RedAddRate");
		if (string.IsNullOrEmpty(configDataById))
		{
			return;
		}
		float num3 = UtilTools.FloatParse(configDataById, 0f);
		if (object.Equals(num3, 0f))
		{
			return;
		}
		num /= num3;
		num2 /= num3;
		if (!object.Equals(num, 0f))
		{
			proPack.SetPropValue("AddHurtRate", num);
		}
		if (!object.Equals(num2, 0f))
		{
			proPack.SetPropValue("DecHurtRate", num2);
		}
	}

	/// <summary>
	/// Copies the group package's stats into proPack, writing only values that are not zero so
	/// existing entries are not cleared.
	/// </summary>
	public static void GetWanLingPackageByPackId(string packId, ref PropPack proPack)
	{
		PropPack wanLingPropPack = PropManager.GetWanLingPropPack(packId);
		if (wanLingPropPack == null)
		{
			return;
		}
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		float num10 = 0f;
		float num11 = 0f;
		float num12 = 0f;
		float num13 = 0f;
		float num14 = 0f;
		num = wanLingPropPack.GetPropValue("Str");
		num2 = wanLingPropPack.GetPropValue("Ing");
		num3 = wanLingPropPack.GetPropValue("Dex");
		num4 = wanLingPropPack.GetPropValue("Sta");
		num5 = wanLingPropPack.GetPropValue("HPAdd");
		num6 = wanLingPropPack.GetPropValue("AttackAdd");
		num7 = wanLingPropPack.GetPropValue("DefendAdd");
		num8 = wanLingPropPack.GetPropValue("HitAdd");
		num9 = wanLingPropPack.GetPropValue("MissAdd");
		num10 = wanLingPropPack.GetPropValue("CritAdd");
		num11 = wanLingPropPack.GetPropValue("TougAdd");
		num12 = wanLingPropPack.GetPropValue("BreakDefend");
		num13 = wanLingPropPack.GetPropValue("ExtraCritDamageRate");
		num14 = wanLingPropPack.GetPropValue("DecCritDamageRate");
		if (num != 0f)
		{
			proPack.SetPropValue("Str", num);
		}
		if (num2 != 0f)
		{
			proPack.SetPropValue("Ing", num2);
		}
		if (num3 != 0f)
		{
			proPack.SetPropValue("Dex", num3);
		}
		if (num4 != 0f)
		{
			proPack.SetPropValue("Sta", num4);
		}
		if (num5 != 0f)
		{
			proPack.SetPropValue("HPAdd", num5);
		}
		if (num6 != 0f)
		{
			proPack.SetPropValue("AttackAdd", num6);
		}
		if (num7 != 0f)
		{
			proPack.SetPropValue("DefendAdd", num7);
		}
		if (num8 != 0f)
		{
			proPack.SetPropValue("HitAdd", num8);
		}
		if (num9 != 0f)
		{
			proPack.SetPropValue("MissAdd", num9);
		}
		if (num10 != 0f)
		{
			proPack.SetPropValue("CritAdd", num10);
		}
		if (num11 != 0f)
		{
			proPack.SetPropValue("TougAdd", num11);
		}
		if (num12 != 0f)
		{
			proPack.SetPropValue("BreakDefend", num12);
		}
		if (num13 != 0f)
		{
			proPack.SetPropValue("ExtraCritDamageRate", num13);
		}
		if (num14 != 0f)
		{
			proPack.SetPropValue("DecCritDamageRate", num14);
		}
	}

	/// <summary>
	/// Step ranges include the minimum and exclude the maximum. With min 5 and max 10, levels 5
	/// through 9 match. The first matching row wins, and an empty string means none.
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
	/// The star range has the same bounds: the minimum is included and the maximum is not.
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
	/// Needs an exact match on the award star level, not a range.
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
	/// Returns the first pet whose activation item matches, or an empty string when none does.
	/// </summary>
	public static string GetPetIdByPetItemId(string itemID)
	{
		PetBaseInfoList petBaseInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_MAIN) as PetBaseInfoList;
		if (petBaseInfoList != null)
		{
			PetBaseInfo[] list = petBaseInfoList.list;
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].activeItem.Equals(itemID))
					{
						return list[i].petID;
					}
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Finds the tier where min &lt;= value &lt; max. Tiers are scanned in dictionary order and the
	/// first match wins, so the ranges should not overlap. Returns null for a value outside every
	/// range or before loading.
	/// </summary>
	public static PetGrowupRangeInfo GetReLifeRangeInfoByGrowValue(float growUpValue)
	{
		foreach (KeyValuePair<string, PetGrowupRangeInfo> current in PetConfigManager.petGroupRangConfig)
		{
			if (growUpValue >= current.Value.min && growUpValue < current.Value.max)
			{
				return current.Value;
			}
		}
		return null;
	}

	public static List<object> GetPetRelifeAllQuality()
	{
		List<object> list = new List<object>();
		foreach (KeyValuePair<string, PetGrowupRangeInfo> current in PetConfigManager.petGroupRangConfig)
		{
			list.Add(current.Value);
		}
		return list;
	}

	public static PetGrowupRangeInfo GetPetGrowupRangeInfoByID(string id)
	{
		if (PetConfigManager.petGroupRangConfig.ContainsKey(id))
		{
			return PetConfigManager.petGroupRangConfig[id];
		}
		return null;
	}

	public static int GetPetColorByQuailty(string quality)
	{
		if (PetConfigManager.petGroupRangConfig.ContainsKey(quality))
		{
			return PetConfigManager.petGroupRangConfig[quality].colorValue;
		}
		return -1;
	}

	/// <summary>
	/// True only when the value falls in a tier whose next quality ID is "-1". A value outside
	/// every tier gives false.
	/// </summary>
	public static bool GetNextColorByGrowup(float growUp)
	{
		PetGrowupRangeInfo reLifeRangeInfoByGrowValue = PetConfigManager.GetReLifeRangeInfoByGrowValue(growUp);
		return reLifeRangeInfoByGrowValue != null && reLifeRangeInfoByGrowValue.nextQualityId == "-1";
	}

	/// <summary>
	/// Same half-open range search as the quality tiers, over the jewel table.
	/// </summary>
	public static PetJewelInfo GetReLifeJewelInfoByGrowValue(float growUpValue)
	{
		foreach (KeyValuePair<string, PetJewelInfo> current in PetConfigManager.petJewelConfig)
		{
			if (growUpValue >= current.Value.min && growUpValue < current.Value.max)
			{
				return current.Value;
			}
		}
		return null;
	}

	public static SkillBookUseInfo GetSkillBookInfoByLevel(int colorLevel)
	{
		SkillBookUseInfo result = null;
		if (PetConfigManager.petSkillBookConfig.ContainsKey(colorLevel))
		{
			result = PetConfigManager.petSkillBookConfig[colorLevel];
		}
		return result;
	}

	public static string GetSkillIdByItemId(string itemId)
	{
		SkillBookList skillBookList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_RELIFE_SKILLBOOKWITHSKILLID) as SkillBookList;
		if (skillBookList != null)
		{
			SkillBookVo[] list = skillBookList.list;
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].bookId == itemId)
					{
						return list[i].skillId;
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

	public static ReLifeInitData GetRelifeInitInfo(string petId)
	{
		ReLifeInitDataList reLifeInitDataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_REBIRTH_MAIN) as ReLifeInitDataList;
		if (reLifeInitDataList != null)
		{
			ReLifeInitData[] list = reLifeInitDataList.list;
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].petId == petId)
					{
						return list[i];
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

	public static RelifeSkillUpInfo GetRelifeSkillUpInfoBySkillId(string skillId, int skillLevel)
	{
		RelifeSkillUpInfoList relifeSkillUpInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_REBIRTH_SKILL) as RelifeSkillUpInfoList;
		if (relifeSkillUpInfoList != null)
		{
			RelifeSkillUpInfo[] list = relifeSkillUpInfoList.list;
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].skillId == skillId && list[i].skillLv == skillLevel)
					{
						return list[i];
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
	/// The key is the pet ID followed directly by the index, with no separator. For example, "1001"
	/// and 2 give "10012".
	/// </summary>
	public static void CreateChangeModelKey(string fPetId, int fIdx, ref string fKey)
	{
		fKey = UtilTools.StringBuilder(new object[]
		{
			fPetId,
			fIdx
		});
	}

	public static PetChangeModelInfo GetPetChangeModelInfoByKey(string key)
	{
		PetChangeModelInfoList petChangeModelInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PET_REBIRTH_SURFACE) as PetChangeModelInfoList;
		if (petChangeModelInfoList != null)
		{
			PetChangeModelInfo[] list = petChangeModelInfoList.list;
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].tKey == key)
					{
						return list[i];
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
	/// Returns -1 when there is no appearance row for this pet and index.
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
	/// Returns 0 when there is no row, so callers must not treat 0 as a real scale.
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
	/// Returns an empty string when there is no row.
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
