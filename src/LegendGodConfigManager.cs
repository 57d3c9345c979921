/*
 * Reads legend god configuration. InitData caches two comma-separated lists of property names from
 * the game config for the percent-key checks. The other static methods scan ConfigManager tables
 * for base info, client info, level and step upgrades, and the matrix. GetGodBaseCfgInfo fills a
 * caller's dictionary with one LegendGodInfo per god, and SetDicLvInit only touches entries
 * already in a dictionary, so it has effect only after that filling. Lookups return the first
 * matching row and null or 0 on a miss; the maximum-level checks rescan their whole table on each
 * call.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using TinyBinaryXml;

public class LegendGodConfigManager
{
    /// <summary>
    /// Holds property names read from LegendGod_PercentPropName and LegendGod_StepPercentPropName.
    /// Both lists stay empty until InitData runs, so the key checks return false before then.
    /// </summary>
    private static List<String> mPercentPropList = new List<String>();
    private static List<String> mStepPercentPropList = new List<String>();
    public static void InitData()
    {
        string percentPropInfo = GameConfigManager.GetConfigDataById("LegendGod_PercentPropName");
        // Each list is cleared only when its config string is non-empty, so a missing or empty
        // value keeps whatever an earlier InitData stored; each piece of the split string becomes
        // one entry, in order.
        if (!string.IsNullOrEmpty(percentPropInfo))
        {
            string[] percentPropInfoArr = UtilTools.Split(percentPropInfo, ',');
            mPercentPropList.Clear();
            for (int i = 0; i < percentPropInfoArr.Length; i++)
            {
                mPercentPropList.Add(percentPropInfoArr[i]);
            }
        }

        string stepPercentPropInfo = GameConfigManager.GetConfigDataById("LegendGod_StepPercentPropName");
        if (!string.IsNullOrEmpty(stepPercentPropInfo))
        {
            string[] stepPercentPropInfoArr = UtilTools.Split(stepPercentPropInfo, ',');
            mStepPercentPropList.Clear();
            for (int i = 0; i < stepPercentPropInfoArr.Length; i++)
            {
                mStepPercentPropList.Add(stepPercentPropInfoArr[i]);
            }
        }
    }

    /// <summary>
    /// 是否包含百分比属性的Key
    /// </summary>
    /// <param name="nameKey"></param>
    /// <returns></returns>
    public static bool IsContainsPercentKey(string nameKey)
    {
        // Matching is an exact Contains on the stored list, so a name must equal a config entry
        // character for character.
        if (mPercentPropList.Contains(nameKey)) return true;
        return false;
    }
    public static bool IsContainsStepPercentKey(string nameKey)
    {
        if (mStepPercentPropList.Contains(nameKey)) return true;
        return false;
    }

    public static void GetGodBaseCfgInfo(DictionaryEx<string, LegendGodInfo> fDic)
    {
        // A null dictionary is ignored and nothing is added.
        if (fDic == null) return;
        LegendGodBaseInfoList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGENDGODBASEINFO) as LegendGodBaseInfoList;
        if (vo != null)
        {
            LegendGodBaseInfoClass[] array = vo.list;
            for (int i = 0; i < array.Length; ++i)
            {
                LegendGodInfo godInfo = new LegendGodInfo(array[i]);
                // Keys come from mGodId, and an existing key is left alone, so the first row for a
                // god wins and entries already in the dictionary are not replaced.
                if (!fDic.ContainsKey(array[i].mGodId))
                {
                    fDic.Add(array[i].mGodId, godInfo);
                }
            }
        }
    }
    
    public static int GetGodQualityByNpcId(string godNpcId)
    {
        // The first row whose mNpcId equals godNpcId gives the quality. 0 is returned both when
        // the table is missing and when no row matches.
        LegendGodBaseInfoList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGENDGODBASEINFO) as LegendGodBaseInfoList;
        if (vo != null)
        {
            LegendGodBaseInfoClass[] array = vo.list;
            for (int i = 0; i < array.Length; ++i)
            {
                if (array[i].mNpcId == godNpcId)
                {
                    return array[i].mQuality;
                }
            }

            return 0;
        }
        return 0;
    }

    public static LegendGodClientInfoClass GetGodClientInfo(string godId)
    {
        LegendGodClientInfoList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGENDGODCLIENTINFO) as LegendGodClientInfoList;
        if (vo != null)
        {
            LegendGodClientInfoClass[] array = vo.list;
            for (int i = 0; i < array.Length; ++i)
            {
                if (array[i].mGodId == godId)
                {
                    return array[i];
                }
            }

            return null;
        }
        return null;
    }

    public static void SetDicLvInit(DictionaryEx<string, LegendGodInfo> fDic)
    {
        if (fDic == null) return;
        foreach (KeyValuePair<string, LegendGodInfo> item in fDic)
        {
            // Gods without a client info row keep their current mLv, mStepLv and mRelateLv.
            // LegendGodInfo is a class here, since its fields are set through item.Value, so the
            // changes land on the dictionary's own objects.
            LegendGodClientInfoClass fClient = GetGodClientInfo(item.Key);
            if (fClient != null)
            {
                item.Value.mLv = fClient.mInitLv;
                item.Value.mStepLv = fClient.mInitStepLv;
                item.Value.mRelateLv = fClient.mInitRelation;
            }
        }
    }

    public static LegendGodLvClass GetGodLevelUpInfo(string godId,int lv)
    {
        LegendGodLvList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_GOD_LEVEL) as LegendGodLvList;
        if (vo != null)
        {
            LegendGodLvClass[] array = vo.list;
            for (int i = 0; i < array.Length; ++i)
            {
                // A row matches only on both god id and level, so each god has its own level rows;
                // null comes back when the pair is absent.
                if (array[i].mGodId == godId && array[i].mLv == lv)
                {
                    return array[i];
                }
            }

            return null;
        }
        return null;
    }

    public static LegendGodStepClass GetGodStepUpInfo(string godId, int stepLv)
    {
        LegendGodStepClassList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_GOD_ORDER) as LegendGodStepClassList;
        if (vo != null)
        {
            LegendGodStepClass[] array = vo.list;
            for (int i = 0; i < array.Length; ++i)
            {
                // Step rows use the same pairing: god id plus step level.
                if (array[i].mGodId == godId && array[i].mStepLv == stepLv)
                {
                    return array[i];
                }
            }

            return null;
        }
        return null;
    }

    /// <summary>
    /// 获取最大进阶等级
    /// </summary>
    /// <returns></returns>
    public static int GetMaxStepLv()
    {
        // The maximum is taken across every god's rows, not per god. It stays 0 when the table is
        // missing or holds no positive step level.
        int maxStepLv = 0;
        LegendGodStepClassList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_GOD_ORDER) as LegendGodStepClassList;
        if (vo != null)
        {
            LegendGodStepClass[] array = vo.list;
            for (int i = 0; i < array.Length; ++i)
            {
                if(maxStepLv < array[i].mStepLv)
                {
                    maxStepLv = array[i].mStepLv;
                }
            }
        }
        return maxStepLv;
    }

    /// <summary>
    /// 获取最大等级
    /// </summary>
    /// <returns></returns>
    public static int GetMaxLevel()
    {
        // Likewise takes the highest mLv across all gods, 0 by default.
        int maxLv = 0;
        LegendGodLvList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_GOD_LEVEL) as LegendGodLvList;
        if (vo != null)
        {
            LegendGodLvClass[] array = vo.list;
            for (int i = 0; i < array.Length; ++i)
            {
                if (maxLv < array[i].mLv)
                {
                    maxLv = array[i].mLv;
                }
            }
        }
        return maxLv;
    }

    public static bool IsMaxStepLv(int myStepLv)
    {
        // A step level at or above the table maximum counts as maxed: with a maximum of 10, 9
        // gives false and 10 or 11 give true. If the table is missing the maximum is 0, so any
        // non-negative step level is reported as maxed.
        if (myStepLv < LegendGodConfigManager.GetMaxStepLv())
        {
            return false;
        }
        return true;
    }

    public static bool IsMaxLevel(int myLevel)
    {
        if (myLevel < LegendGodConfigManager.GetMaxLevel())
        {
            return false;
        }
        return true;
    }

    public static int GetLockLevel(int blockIndex)
    {
        legend_god_matrix_lockList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_GOD_MATRIX_LOCK) as legend_god_matrix_lockList;
        if (vo != null)
        {
            legend_god_matrix_lockClass[] array = vo.list;
            for (int i = 0; i < array.Length; ++i)
            {
                // Returns the level required for the matrix block with this index; 0 when no row
                // has it or the table is missing.
                if (array[i].mMatrixIndex == blockIndex)
                {
                    return array[i].mLevel;
                }
            }

            return 0;
        }
        return 0;
    }

    public static legend_god_matrix_godClass[] GetMatrixGodList()
    {
        legend_god_matrix_godList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_GOD_MATRIX_GOD) as legend_god_matrix_godList;
        if (vo != null)
        {
            // Returns the stored array of matrix god rows, or null when the table isn't loaded.
            return vo.list;
        }
        return null;
    }

    /// <summary>
    /// 某一阶配置
    /// </summary>
    /// <param name="myStepLv"></param>
    /// <returns></returns>
    public static legend_god_matrix_orderClass GetMatrixStepInfoByStep(int myStepLv)
    {
        legend_god_matrix_orderList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_GOD_MATRIX_ORDER) as legend_god_matrix_orderList;
        if (vo != null)
        {
            legend_god_matrix_orderClass[] array = vo.list;
            for (int i = 0; i < array.Length; ++i)
            {
                // Rows are matched on mOrder against the step level; the first match wins.
                if (array[i].mOrder == myStepLv)
                {
                    return array[i];
                }
            }

            return null;
        }
        return null;
    }
}
