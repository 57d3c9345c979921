/*
 * Builds display rows for the soul skill packages of one equip position, using config tables read
 * through ConfigManager and skill and property lookups in SkillData and PropManager.
 * GetSkillPackInfo finds the position's base record and makes one stSkillData per base skill
 * package id. It then makes one more combined row whose min and max values come from two different
 * extra pack entries. Each table lookup is a linear scan that returns the first match or null, and
 * job matching is a substring test against the role's job string. GetIdAndLvl parses the
 * "id:value" strings that every reader here relies on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FourStageSoulDataMgr
{
	/// <summary>
	/// One display row: either a base skill pack (Xinfa id plus level bonus) or a combined extra
	/// pack whose Min and Max fields, Level and MaxLevel, come from two separate extra pack
	/// entries.
	/// </summary>
	public class stSkillData
	{
		public int ID;
		public string Job = string.Empty;
		public int PkgId;
		public string XinfaId = string.Empty;
		public int XinfaAddLvl;
		public string SkillPicName = string.Empty;
		public string SkillName = string.Empty;
		public string PropPackageId = string.Empty;
		public string MaxPropPackageId = string.Empty;
		public string PropName = string.Empty;
		public string PassiveSkillId = string.Empty;
		public string MaxPassiveSkillId = string.Empty;
		public float AddValue;
		public float AddMinValue;
		public float AddMaxValue;
		public bool IsEquiped;
		public string PropImg = string.Empty;
		public string SkillDesc = string.Empty;
		public bool IsRate;
		public int BattleAbility;
		public int Level;
		public int MaxLevel;

		public stSkillData Clone()
		{
			return new stSkillData
			{
				ID = ID,
				Job = Job,
				PkgId = PkgId,
				XinfaId = XinfaId,
				XinfaAddLvl = XinfaAddLvl,
				SkillPicName = SkillPicName,
				SkillName = SkillName,
				PropPackageId = PropPackageId,
				MaxPropPackageId = MaxPropPackageId,
				PropName = PropName,
				PassiveSkillId = PassiveSkillId,
				AddValue = AddValue,
				AddMinValue = AddMinValue,
				AddMaxValue = AddMaxValue,
				IsEquiped = IsEquiped,
				PropImg = PropImg,
				SkillDesc = SkillDesc,
				BattleAbility = BattleAbility,
				Level = Level,
				MaxLevel = MaxLevel
			};
		}
	}

	/// <summary>
	/// Returns null when the table is not loaded or when no record has this EquipPos.
	/// </summary>
	public static Soul_base_packDataVo GetSoulBasePackData(int nEquipPos)
	{
		Soul_base_packDataList soul_base_packDataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SOUL_BASE_PACK) as Soul_base_packDataList;
		if (soul_base_packDataList != null)
		{
			for (int i = 0; i < soul_base_packDataList.list.Length; i++)
			{
				if (soul_base_packDataList.list[i].EquipPos == nEquipPos)
				{
					return soul_base_packDataList.list[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// A record matches only if PkgId is equal and its Job string contains strJob as a substring.
	/// So a strJob of "1" also matches a Job of "12", and an empty strJob matches every Job.
	/// </summary>
	public static Soulskill_base_packDataVo GetSoulSkillBasePack(int nPackId, string strJob)
	{
		Soulskill_base_packDataList soulskill_base_packDataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SOULSKILL_BASE_PACK) as Soulskill_base_packDataList;
		if (soulskill_base_packDataList != null)
		{
			for (int i = 0; i < soulskill_base_packDataList.list.Length; i++)
			{
				if (soulskill_base_packDataList.list[i].Job.Contains(strJob) && soulskill_base_packDataList.list[i].PkgId == nPackId)
				{
					return soulskill_base_packDataList.list[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Works the same way as GetSoulSkillBasePack, but over the extra pack table.
	/// </summary>
	public static Soulextra_base_packDataVo GetSoulSkillExtraPack(int nPackId, string strJob)
	{
		Soulextra_base_packDataList soulextra_base_packDataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SOULEXTRA_BASE_PACK) as Soulextra_base_packDataList;
		if (soulextra_base_packDataList != null)
		{
			for (int i = 0; i < soulextra_base_packDataList.list.Length; i++)
			{
				if (soulextra_base_packDataList.list[i].Job.Contains(strJob) && soulextra_base_packDataList.list[i].PkgId == nPackId)
				{
					return soulextra_base_packDataList.list[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Scans every extra pack for the current role's job and returns true at the first one whose
	/// PassiveSkill or SVSPassiveSkill id equals the given id. The parsed level is discarded.
	/// </summary>
	public static bool IsPassiveSkillAffectedByFourStageSoul(string strPassiveSkillId)
	{
		string strJob = ObjectManager.mRole.job.ToString();
		Soulextra_base_packDataList soulextra_base_packDataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SOULEXTRA_BASE_PACK) as Soulextra_base_packDataList;
		if (soulextra_base_packDataList != null)
		{
			float skillLevel = 0f;
			for (int i = 0; i < soulextra_base_packDataList.list.Length; i++)
			{
				Soulextra_base_packDataVo soulextra_base_packDataVo = soulextra_base_packDataList.list[i];
				if (soulextra_base_packDataVo != null)
				{
					// Entries with an empty PassiveSkill are skipped entirely, so their
					// SVSPassiveSkill is never checked.
					if (soulextra_base_packDataVo.Job.Contains(strJob) && !string.IsNullOrEmpty(soulextra_base_packDataVo.PassiveSkill))
					{
						string passiveSkillId = string.Empty;
						// ":"[0] is the char ':', the separator GetIdAndLvl expects.
						GetIdAndLvl(soulextra_base_packDataVo.PassiveSkill, ref passiveSkillId, ref skillLevel, ":"[0]);
						if (passiveSkillId == strPassiveSkillId)
						{
							return true;
						}
						string svsPassiveSkillId = string.Empty;
						GetIdAndLvl(soulextra_base_packDataVo.SVSPassiveSkill, ref svsPassiveSkillId, ref skillLevel, ":"[0]);
						if (svsPassiveSkillId == strPassiveSkillId)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns an empty list when the position has no base record. Base skill rows come first, then
	/// at most one combined extra row.
	/// </summary>
	public static List<stSkillData> GetSkillPackInfo(int nEquipPos)
	{
		List<stSkillData> skillList = new List<stSkillData>();
		Soul_base_packDataVo soulBasePackData = GetSoulBasePackData(nEquipPos);
		string strJob = ObjectManager.mRole.job.ToString();
		if (soulBasePackData != null)
		{
			stSkillData stSkillData = null;
			if (!string.IsNullOrEmpty(soulBasePackData.BaseSkillPackage))
			{
				// Splitting on both ',' and ';' yields alternating id and value tokens.
				string[] packParts = soulBasePackData.BaseSkillPackage.Split(",;".ToCharArray());
				if (packParts != null)
				{
					string packId = string.Empty;
					for (int i = 0; i < packParts.Length; i++)
					{
						// This i++ and the loop's own i++ together advance by two, so only
						// even-index tokens are read as ids. For example, "101,1;102,1" becomes
						// ["101","1","102","1"], and ids 101 and 102 are looked up.
						packId = packParts[i++];
						// An unparseable id becomes 0 and is looked up as pack 0.
						Soulskill_base_packDataVo soulSkillBasePack = GetSoulSkillBasePack(UtilTools.IntParse(packId, 0), strJob);
						if (soulSkillBasePack != null)
						{
							stSkillData = new stSkillData();
							stSkillData.ID = soulSkillBasePack.ID;
							stSkillData.PkgId = soulSkillBasePack.PkgId;
							stSkillData.BattleAbility = soulSkillBasePack.BattleAbility;
							float xinfaLevel = 0f;
							// Skill holds "xinfaId:level". The level is truncated to int for
							// XinfaAddLvl.
							GetIdAndLvl(soulSkillBasePack.Skill, ref stSkillData.XinfaId, ref xinfaLevel, ":"[0]);
							stSkillData.XinfaAddLvl = (int)xinfaLevel;
							// If the Xinfa or skill lookup fails, the row is still added, with an
							// empty name and sprite.
							SkillData.XinfaInfo xinfaInfo = SkillData.GetXinfaInfo(stSkillData.XinfaId);
							if (xinfaInfo != null)
							{
								SkillData.SkillInfo skillInfo = SkillData.GetSkillInfo(xinfaInfo.skillID);
								if (skillInfo != null)
								{
									stSkillData.SkillName = skillInfo._name;
									stSkillData.SkillPicName = skillInfo._spriteName;
								}
							}
							skillList.Add(stSkillData);
						}
					}
				}
			}
			if (!string.IsNullOrEmpty(soulBasePackData.AddPackage))
			{
				// Index 0 is never used. The second entry supplies the min side and the last entry
				// the max side. With "a;b;c", min comes from b and max from c. With "a;b", both
				// sides come from b.
				string[] addPackages = soulBasePackData.AddPackage.Split(";".ToCharArray());
				if (addPackages != null && addPackages.Length >= 2)
				{
					string minEntry = addPackages[1];
					string maxEntry = addPackages[addPackages.Length - 1];
					// Only the first comma field, the pack id, is read from each entry.
					string[] minParts = minEntry.Split(",".ToCharArray());
					string[] maxParts = maxEntry.Split(",".ToCharArray());
					// One combined row is always added from here, even when both lookups return
					// null and every field keeps its default.
					stSkillData = new stSkillData();
					Soulextra_base_packDataVo minExtraPack = GetSoulSkillExtraPack(UtilTools.IntParse(minParts[0], 0), strJob);
					Soulextra_base_packDataVo maxExtraPack = GetSoulSkillExtraPack(UtilTools.IntParse(maxParts[0], 0), strJob);
					if (minExtraPack != null)
					{
						stSkillData.ID = minExtraPack.ID;
						stSkillData.PkgId = minExtraPack.PkgId;
						stSkillData.BattleAbility = minExtraPack.BattleAbility;
						stSkillData.Level = minExtraPack.Level;
						if (!string.IsNullOrEmpty(minExtraPack.PassiveSkill))
						{
							// PassiveSkill "id:value" fills PassiveSkillId and AddMinValue. A
							// passive skill takes priority over PropPackage.
							GetIdAndLvl(minExtraPack.PassiveSkill, ref stSkillData.PassiveSkillId, ref stSkillData.AddMinValue, ":"[0]);
							SkillData.PassiveSkill passivitySkill = SkillData.GetPassivitySkill(UtilTools.IntParse(stSkillData.PassiveSkillId, 0));
							if (passivitySkill != null)
							{
								stSkillData.SkillName = passivitySkill.name;
								stSkillData.SkillPicName = passivitySkill.spriteName;
								stSkillData.SkillDesc = minExtraPack.Desc;
							}
						}
						else if (!string.IsNullOrEmpty(minExtraPack.PropPackage))
						{
							List<PropPackValue> minPackValues = PropManager.GetPackValue(PropManager.GetSoulAdd_base_pack(minExtraPack.PropPackage));
							if (minPackValues != null && minPackValues.Count > 0)
							{
								stSkillData.PropPackageId = minExtraPack.PropPackage;
								stSkillData.PropName = minPackValues[0].strPropName;
								stSkillData.IsRate = minPackValues[0].isRate;
								// Truncated to a whole number before it is stored, so 150.7
								// becomes 150. AddMaxValue below keeps the fraction.
								stSkillData.AddMinValue = (int)minPackValues[0].fPropValue;
								stSkillData.PropImg = minExtraPack.PropImg;
							}
						}
					}
					if (maxExtraPack != null)
					{
						if (!string.IsNullOrEmpty(maxExtraPack.PassiveSkill))
						{
							GetIdAndLvl(maxExtraPack.PassiveSkill, ref stSkillData.MaxPassiveSkillId, ref stSkillData.AddMaxValue, ":"[0]);
						}
						else if (!string.IsNullOrEmpty(maxExtraPack.PropPackage))
						{
							List<PropPackValue> maxPackValues = PropManager.GetPackValue(PropManager.GetSoulAdd_base_pack(maxExtraPack.PropPackage));
							if (maxPackValues != null && maxPackValues.Count > 0)
							{
								// MaxPropPackageId and PropImg are read from the second extra pack.
								stSkillData.MaxPropPackageId = maxExtraPack.PropPackage;
								// PropName and IsRate from the min pack are also replaced when the
								// max pack has a property package.
								stSkillData.PropName = maxPackValues[0].strPropName;
								stSkillData.AddMaxValue = maxPackValues[0].fPropValue;
								stSkillData.IsRate = maxPackValues[0].isRate;
								stSkillData.PropImg = maxExtraPack.PropImg;
							}
						}
						// MaxLevel is set whenever the max pack exists, whichever branch ran.
						stSkillData.MaxLevel = maxExtraPack.Level;
					}
					skillList.Add(stSkillData);
				}
			}
		}
		return skillList;
	}

	/// <summary>
	/// A rate is treated as hundredths of a percent. 250 gives "2.5%" through the one-decimal
	/// format, and 300 gives "3%". The divisibility test uses the truncated value, but the decimal
	/// form divides the original float. Non-rate values are truncated to an integer.
	/// </summary>
	private static string GetPropValueStr(float fPropValue, bool isRate)
	{
		int wholeValue = (int)fPropValue;
		if (isRate)
		{
			if (wholeValue % 100 != 0)
			{
				return UtilTools.StringBuilder(string.Format("{0:N1}", fPropValue / 100f), "%");
			}
			return UtilTools.StringBuilder(wholeValue / 100, "%");
		}
		return wholeValue.ToString();
	}

	/// <summary>
	/// Splits on separator and takes the first two parts; "5001:3" gives "5001" and 3, and any
	/// further parts are ignored. On a null or empty string, or fewer than two parts, both outputs
	/// are reset to empty and 0 and the method returns false.
	/// </summary>
	private static bool GetIdAndLvl(string str, ref string strId, ref float fValue, char separator)
	{
		if (!string.IsNullOrEmpty(str))
		{
			string[] parts = UtilTools.Split(str, separator);
			if (parts != null && parts.Length >= 2)
			{
				strId = parts[0];
				fValue = UtilTools.FloatParse(parts[1], 0f);
				return true;
			}
		}
		strId = string.Empty;
		fValue = 0f;
		return false;
	}

	/// <summary>
	/// Checks the base table first and falls back to the extra table only when no base record
	/// matches, which is the only case that sets isExtraPack. Returns true once the referenced
	/// skill, passive skill or property resolves.
	/// </summary>
	public static bool IsEquipedPack(int nPackId, string strJob, ref bool isExtraPack, ref float fAddMinValue, ref int iBattleAbility, ref int iLevel)
	{
		Soulskill_base_packDataVo soulSkillBasePack = GetSoulSkillBasePack(nPackId, strJob);
		isExtraPack = false;
		if (soulSkillBasePack != null)
		{
			string xinfaId = string.Empty;
			// For a base pack, fAddMinValue receives the Xinfa level from Skill. iLevel is left
			// untouched on this path.
			GetIdAndLvl(soulSkillBasePack.Skill, ref xinfaId, ref fAddMinValue, ":"[0]);
			iBattleAbility = soulSkillBasePack.BattleAbility;
			SkillData.XinfaInfo xinfaInfo = SkillData.GetXinfaInfo(xinfaId);
			if (xinfaInfo != null)
			{
				SkillData.SkillInfo skillInfo = SkillData.GetSkillInfo(xinfaInfo.skillID);
				if (skillInfo != null)
				{
					return true;
				}
			}
		}
		else
		{
			isExtraPack = true;
			Soulextra_base_packDataVo soulSkillExtraPack = GetSoulSkillExtraPack(nPackId, strJob);
			if (soulSkillExtraPack != null)
			{
				// These outputs stay written even if the method later returns false.
				iBattleAbility = soulSkillExtraPack.BattleAbility;
				iLevel = soulSkillExtraPack.Level;
				if (!string.IsNullOrEmpty(soulSkillExtraPack.PassiveSkill))
				{
					string passiveSkillId = string.Empty;
					GetIdAndLvl(soulSkillExtraPack.PassiveSkill, ref passiveSkillId, ref fAddMinValue, ":"[0]);
					SkillData.PassiveSkill passivitySkill = SkillData.GetPassivitySkill(UtilTools.IntParse(passiveSkillId, 0));
					if (passivitySkill != null)
					{
						return true;
					}
				}
				else if (!string.IsNullOrEmpty(soulSkillExtraPack.PropPackage))
				{
					List<PropPackValue> packValue = PropManager.GetPackValue(PropManager.GetSoulAdd_base_pack(soulSkillExtraPack.PropPackage));
					if (packValue != null && packValue.Count > 0)
					{
						// Truncated to a whole number, the same as AddMinValue in
						// GetSkillPackInfo.
						fAddMinValue = (int)packValue[0].fPropValue;
						return true;
					}
				}
			}
		}
		// Reached on every failed path, so callers see 0 whenever the result is false.
		fAddMinValue = 0f;
		return false;
	}
}
