/*
 * Computes an equipment item's battle ability as a weighted sum: each attribute the item yields at
 * the given strengthen level is multiplied by a weight looked up by attribute name in the
 * battle-ability config list, and the total is truncated to an int.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 战力计算器
/// </summary>
public class BattleAbilityCalculator
{
    public static int GetEquipBattleAbility(PackItemInfo info, int strengthenLv = 0)
    {
        BasePackVoList basePackVoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EQU_BATTLE_ABILITY) as BasePackVoList;
        if (basePackVoList != null)
        {
            // Negative strengthen levels are clamped to 0 before the attribute lookup.
            strengthenLv = strengthenLv >= 0 ? strengthenLv : 0;
            if (info == null)
                return 0;

            List<object> retValue = UtilsProp.GetEquipValueById(info, strengthenLv);

            float battleAbility = 0;

            if (retValue != null && retValue.Count > 0)
            {
                for (int i = 0; i < retValue.Count; i++)
                {
                    BasePackInfo packInfo = retValue[i] as BasePackInfo;
                    if (packInfo == null)
                        continue;

                    // Attributes with no weight in the config are skipped; for example, weight
                    // "2.5" and value "10" add 25.
                    string value = GetBasePackValue(packInfo.ValueName);
                    if (!string.IsNullOrEmpty(value))
                    {
                        battleAbility += UtilTools.FloatParse(value, 0) * UtilTools.FloatParse(packInfo.ValueNum, 0);
                    }
                }
            }

            // The cast truncates toward zero, so 99.9 becomes 99.
            return (int)battleAbility;
        }
        return 0;
    }

    /// <summary>
    /// Linear search that returns the first matching entry's value, or an empty string when the
    /// config list is missing or no name matches.
    /// </summary>
    private static string GetBasePackValue(string name)
    {
        BasePackVoList basePackVoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EQU_BATTLE_ABILITY) as BasePackVoList;
        if (basePackVoList != null)
        {
            BasePackInfo[] infos = basePackVoList.list;
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i].ValueName == name)
                {
                    return infos[i].ValueNum;
                }
            }
        }

        return string.Empty;
    }
}
