/*
 * Maps each kind of property pack to its config path, looks up one pack by key, and turns packs
 * into display rows or prunes them. Each public method taking strPropKey forwards to GetPropPack
 * with a fixed ResourceDefine path, apart from GetEquipModifyMapPropPack, which forwards to
 * GetModifyPropPack for CastModifyConfigData. Both helpers fetch the list through ConfigManager
 * and call InitDictionary before each keyed lookup. They return null with a warning when the path
 * gives no list of the expected type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One display row built by GetPackValue.
/// </summary>
public class PropPackValue
{
	/// <summary>
	/// Display name taken from TextManager.GetString for the pack key, not the key itself.
	/// </summary>
	public string strPropName = string.Empty;

	public float fPropValue;

	/// <summary>
	/// True when the source key contains "Rate"; the match is case-sensitive.
	/// </summary>
	public bool isRate;
}

public class PropManager
{
	public static void Init(Action complete = null)
	{
	}

	public static PropPack GetRidePack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_RIDE_ATTRIBUTE_PACK, strPropKey);
	}

	public static PropPack GetJewelBasePropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_JEWELBASEPACK, strPropKey);
	}

	public static PropPack GetSoulBasePropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_SOULBASEPACK, strPropKey);
	}

	public static PropPack GetEquipBasePropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_EQUIPBASEPACK, strPropKey);
	}

	public static PropPack GetRedEquipBasePropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_REDEQUIP_STAR_PACK, strPropKey);
	}

	public static PropPack GetEquipAddPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_EQUIPADDPACK, strPropKey);
	}

	public static PropPack GetEquipModifyPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_EQUIPMODIFYPACK, strPropKey);
	}

	public static CastModifyConfigData GetEquipModifyMapPropPack(string strPropKey)
	{
		return PropManager.GetModifyPropPack(ResourceDefine.XMLPATH_EQUIP_MODIFYMAP_REC, strPropKey);
	}

	public static PropPack GetEquipStrengthenPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_EQUIPSTRENGTHENPACK, strPropKey);
	}

	public static PropPack GetSkillDescPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_SKILLDESCPACK, strPropKey);
	}

	public static PropPack GetPetRolePropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_PET_ADD_PACKAGE, strPropKey);
	}

	public static PropPack GetPetPetPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_PET_FIGHT_PACKAGE, strPropKey);
	}

	public static PropPack GetBattleAbilityPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_ROLE_BATTLE_ABILITY, strPropKey);
	}

	public static PropPack GetWingPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_WING_PROPTERY_PACK, strPropKey);
	}

	public static PropPack GetRunePropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_FUWEN_PROPTERY_PACK, strPropKey);
	}

	public static PropPack GetInscriptionPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_INSCRIPTION_PROPTERY_PACK, strPropKey);
	}

	public static PropPack GetFashionPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_FASHION_BASE_PACK, strPropKey);
	}

	public static PropPack GetFashionPhantomPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_FASHION_PHANTOM_PACK, strPropKey);
	}

	public static PropPack GetWanLingPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_PETGROUP_PACKAGE, strPropKey);
	}

	public static PropPack GetBloodPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_XUEMAI_PACK, strPropKey);
	}

	public static PropPack GetLegendPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_LEGEND_SHOW_PROP_BASE_PACK, strPropKey);
	}

	public static PropPack GetLegendExtractPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_LEGEND_GOD_QUENCHING_BASE_PACK, strPropKey);
	}

	public static PropPack GetFaBaoPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_TALISMAN_PACK, strPropKey);
	}

	public static PropPack GetRideStarPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_RIDE_STAR_PACK, strPropKey);
	}

	/// <summary>
	/// When the path gives no PropPackList, a warning naming strPropKey is logged and null is
	/// returned. Otherwise the result of GetPropPackByKey is returned as is.
	/// </summary>
	private static PropPack GetPropPack(string path, string strPropKey)
	{
		PropPackList propPackList = ConfigManager.GetVoList(path) as PropPackList;
		if (propPackList != null)
		{
			propPackList.InitDictionary();
			return propPackList.GetPropPackByKey(strPropKey);
		}
		LogSystem.LogWarning(new object[]
		{
			"PropManager::GetPropPack Error : strPropKey = ",
			strPropKey
		});
		return null;
	}

	/// <summary>
	/// Same steps as GetPropPack, but for CastModifyConfigDataList, and it logs the same warning
	/// text.
	/// </summary>
	private static CastModifyConfigData GetModifyPropPack(string path, string strPropKey)
	{
		CastModifyConfigDataList castModifyConfigDataList = ConfigManager.GetVoList(path) as CastModifyConfigDataList;
		if (castModifyConfigDataList != null)
		{
			castModifyConfigDataList.InitDictionary();
			return castModifyConfigDataList.GetPropPackByKey(strPropKey);
		}
		LogSystem.LogWarning(new object[]
		{
			"PropManager::GetPropPack Error : strPropKey = ",
			strPropKey
		});
		return null;
	}

	public static PropPack GetLegendGodLvPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_LEGEND_GOD_PACK, strPropKey);
	}

	public static PropPack GetWingFlyUpPropPack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_WING_FLY_UP_immortal_devil_pack, strPropKey);
	}

	public static PropPack GetSoulAdd_base_pack(string strPropKey)
	{
		return PropManager.GetPropPack(ResourceDefine.XMLPATH_SoulAdd_base_pack, strPropKey);
	}

	/// <summary>
	/// Returns null for a null pack and an empty list for a pack whose values are all zero. Keys
	/// keep their pack order, for example Atk = 100 and CritRate = 0.05 give two rows, with only
	/// the second marked as a rate.
	/// </summary>
	public static List<PropPackValue> GetPackValue(PropPack pack)
	{
		if (pack == null)
		{
			return null;
		}
		List<PropPackValue> packValues = new List<PropPackValue>();
		for (int i = 0; i < pack.Keys.Count; i++)
		{
			float propValue = pack.GetPropValue(pack.Keys[i]);
			// 1.401298E-45f is float.Epsilon, the smallest positive float, so this keeps every
			// non-zero value, negative ones included.
			if (Mathf.Abs(propValue) >= 1.401298E-45f)
			{
				PropPackValue propPackValue = new PropPackValue();
				string propKey = pack.Keys[i];
				propPackValue.isRate = propKey.Contains("Rate");
				propPackValue.fPropValue = propValue;
				propPackValue.strPropName = TextManager.GetString(propKey);
				packValues.Add(propPackValue);
			}
		}
		return packValues;
	}

	/// <summary>
	/// Removes zero-valued keys from totalPack in place, which must not be null. Of "Str" and
	/// "Ing", it keeps "Str" only for a job that IsWuliJob accepts and "Ing" only for one it
	/// rejects.
	/// </summary>
	public static void RemoveNonePack(PropPack totalPack)
	{
		// With no current role, job 0 is what IsWuliJob is asked about.
		int roleJob = 0;
		CRoleObject mRole = ObjectManager.mRole;
		if (mRole != null)
		{
			roleJob = mRole.job;
		}
		List<string> removeKeys = new List<string>();
		foreach (string key in totalPack.Keys)
		{
			float propValue = totalPack.GetPropValue(key);
			if (propValue == 0f)
			{
				removeKeys.Add(key);
			}
			if ("Str".Equals(key))
			{
				if (!RoleRefinProInfo.IsWuliJob(roleJob))
				{
					removeKeys.Add(key);
				}
			}
			else if ("Ing".Equals(key) && RoleRefinProInfo.IsWuliJob(roleJob))
			{
				removeKeys.Add(key);
			}
		}
		// Keys are removed only after the loop, so Keys is not changed while it is being
		// enumerated.
		for (int i = 0; i < removeKeys.Count; i++)
		{
			totalPack.Remove(removeKeys[i]);
		}
	}
}
