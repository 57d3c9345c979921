/*
 * Keeps the lookups for equipment refining (洗炼). Init loads two XML tables into static
 * dictionaries: the physical-job property rows keyed by string ID, and the range factors keyed by
 * integer ID. Every other lookup scans a list that ConfigManager already holds for a given path.
 * Both asynchronous loads share one status array and report to the same completion callback, so
 * the dictionaries are only complete once both asset callbacks have run. Lookups that miss return
 * null or an empty string, and most of them log a warning. GetRangeColorStr builds on
 * GetRefineRangeByPropName to colour a value by its share of the configured maximum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;

// 洗炼数据信息的管理器 (数据在初始化的时候， 被分类)
public class RefineDataManager
{
    // 物理
    private static Dictionary<string, RoleRefinProInfo> mWuliDic = new Dictionary<string, RoleRefinProInfo>();

    // 随机范围系数
    private static Dictionary<int, RefineRangeFactor> mRangeFactorDic = new Dictionary<int, RefineRangeFactor>();

    #region init data
    public static void Init(Action completeCallback)
    {
        // Clearing first means a repeated Init drops the old rows. Until the asset callbacks run,
        // both dictionaries stay empty and dictionary lookups return null.
        mWuliDic.Clear();
        mRangeFactorDic.Clear();
        int loadFileCounts = 2;
        // One flag per file, captured by both callbacks. Each callback sets its own slot before
        // calling OnStringFileLoaded, so whichever callback runs second sees both flags set, no
        // matter which file finishes first.
        bool[] loadStatus = new bool[loadFileCounts];


        ResourceManager.LoadAsset(
            ResourceDefine.XMLPath + "equip_baptise_wuli_propname_config",
            false,
            (VarStore args) =>
            {
                TextAsset xmlFile = args[0] as TextAsset;
                if (null != xmlFile)
                {
                    TbXmlNode root = TbXml.Load(xmlFile.bytes).docNode;
                    List<TbXmlNode> proNameInfos = root.GetNodes("Object/Property");
                    if (null != proNameInfos)
                    {
                        int iCount = proNameInfos.Count;
                        for (int i = 0; i < iCount; ++i)
                        {
                            TbXmlNode node = proNameInfos[i];
                            RoleRefinProInfo info = new RoleRefinProInfo();
                            info.mEquProID = node.GetStringValue("ID");
                            info.mPro[0] = node.GetStringValue("One");
                            info.mPro[1] = node.GetStringValue("Two");
                            info.mPro[2] = node.GetStringValue("Three");
                            info.mPro[3] = node.GetStringValue("Four");

                            if (!mWuliDic.ContainsKey(info.mEquProID))
                                mWuliDic.Add(info.mEquProID, info);
                            else
                                mWuliDic[info.mEquProID] = info;
                        }
                    }
                    else
                        LogSystem.LogWarning("Xml node error , not found Property Node in equip_baptise_wuli_propname_config!");
                }
                else
                    LogSystem.LogWarning("Config error , not found equip_baptise_wuli_propname_config!");

                // The flag is set even when the asset or its Property nodes are missing. A bad
                // file therefore still counts as loaded, and only the warning records the problem.
                loadStatus[0] = true;
                ResourceManager.UnloadAsset(args);
                UtilTools.OnStringFileLoaded(completeCallback, loadFileCounts, loadStatus);
            },
            null);


        ResourceManager.LoadAsset(
            ResourceDefine.XMLPath + "equip_baptise_range_minmaxparam",
            false,
            (VarStore args) =>
            {
                TextAsset xmlFile = args[0] as TextAsset;
                if (null != xmlFile)
                {
                    TbXmlNode root = TbXml.Load(xmlFile.bytes).docNode;
                    List<TbXmlNode> proNameInfos = root.GetNodes("Object/Property");
                    if (null != proNameInfos)
                    {
                        int iCount = proNameInfos.Count;
                        for (int i = 0; i < iCount; ++i)
                        {
                            TbXmlNode node = proNameInfos[i];
                            RefineRangeFactor info = new RefineRangeFactor();
                            info.type = node.GetIntValue("ID");
                            info.min = node.GetFloatValue("MinRate");
                            info.max = node.GetFloatValue("MaxRate");

                            if (!mRangeFactorDic.ContainsKey(info.type))
                                mRangeFactorDic.Add(info.type, info);
                            else
                                mRangeFactorDic[info.type] = info;
                        }
                    }
                    else
                        LogSystem.LogWarning("Xml node error , not found Property Node in equip_baptise_range_minmaxparam!");
                }
                else
                    LogSystem.LogWarning("Config error , not found equip_baptise_range_minmaxparam!");

                loadStatus[1] = true;
                ResourceManager.UnloadAsset(args);
                UtilTools.OnStringFileLoaded(completeCallback, loadFileCounts, loadStatus);
            },
            null);
    }

    // 根据 index 和 职业类型 查询 一条 属性规则条目 数据
    public static RoleRefinProInfo GetItemInfoByJob(string index, int jobType)
    {
        // Non-physical jobs are found by a linear ID scan of the list ConfigManager holds for
        // XMLPATH_EQUIP_BAPTISE_FASHU_PROPNAME_CONFIG. Physical jobs use mWuliDic from Init. Both
        // branches return null on a miss, but only the non-physical branch logs a warning.
        if (!RoleRefinProInfo.IsWuliJob(jobType))
        {
            RoleRefinProInfoList wulInfoLists = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EQUIP_BAPTISE_FASHU_PROPNAME_CONFIG) as RoleRefinProInfoList;
            {
                if (null != wulInfoLists && null != wulInfoLists.list)
                {
                    foreach (RoleRefinProInfo info in wulInfoLists.list)
                    {
                        if ((info.mEquProID == index) && !RoleRefinProInfo.IsWuliJob(jobType))
                            return info;
                    }
                }
            }
            LogSystem.LogWarning("RefineDataManager::GetItemInfoByJob Error : index = ", index);
            return null;
        }
        else
        {
            RoleRefinProInfo info = null;
            if (mWuliDic.TryGetValue(index, out info))
                return info;
            else
                return null;
        }
    }

    // 根据打造等级 和 手-装备种类的索引 查询 一条 装备分类 数据
    public static string GetRefineIDInfo(string strengthLv, int index)
    {
        // strengthLv is compared as a string with mStrengthID, and the first matching row wins.
        // index is 1-based, so index 1 reads mPos[0], and it must lie between 1 and the length of
        // mPos or the array access throws. A miss returns string.Empty after a warning.
        RefineIDInfoList idList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EQUIP_BAPTISE_EQUIPINDEX_STRENGLEVEL_CONFIG) as RefineIDInfoList;
        if (null != idList && null != idList.list)
        {
            foreach (RefineIDInfo info in idList.list)
            {
                if (info.mStrengthID == strengthLv)
                {
                    return info.mPos[index - 1];
                }
            }
        }
        LogSystem.LogWarning("RefineDataManager::GetRefineIDInfo Error : strengthLv = ", strengthLv);
        return string.Empty;
    }

    // 根据 “equip_baptise_growth_range_config” 表的 mRefineID 查询 一条 属性波动范围 数据
    public static RefineRangeInfo GetRefineRangeInfo(string refineID)
    {
        // Linear scan where the first matching mRefineID wins. Returns null with a warning when
        // the list is absent or has no match.
        RefineRangeInfoList rangeInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EQUIP_BAPTISE_GROWTH_RANGE_CONFIG) as RefineRangeInfoList;
        if (null != rangeInfoList && null != rangeInfoList.list)
        {
            foreach (RefineRangeInfo info in rangeInfoList.list)
            {
                if (info.mRefineID == refineID)
                    return info;
            }
        }
        LogSystem.LogWarning("RefineDataManager::GetRefineRangeInfo Error : refineID = ", refineID);
        return null;
    }

    // 根据次数 查询 一条 极品洗炼消耗配置
    public static RefineTimesConsume GetRefineTimesConsume(int time)
    {
        // Reads the extreme (至尊/极品) consume table. GetRefineTimesConsumeSenior runs the same scan
        // over the senior table, and GetConusmeByTime chooses between the two.
        RefineTimesConsumeList consumeInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EQUIP_EXTREME_BAPTISE_ADD_CONSUME_CONFIG) as RefineTimesConsumeList;
        if (null != consumeInfoList && null != consumeInfoList.list)
        {
            foreach (RefineTimesConsume info in consumeInfoList.list)
            {
                if (info.times == time)
                    return info;
            }
        }
        LogSystem.LogWarning("RefineDataManager::GetRefineTimesConsume Error : time = ", time);
        return null;
    }

    // 根据次数 查询 一条 高级洗炼消耗配置
    public static RefineTimesConsume GetRefineTimesConsumeSenior(int time)
    {
        RefineTimesConsumeList consumeInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EQUIP_SENIOR_BAPTISE_ADD_CONSUME_CONFIG) as RefineTimesConsumeList;
        if (null != consumeInfoList && null != consumeInfoList.list)
        {
            foreach (RefineTimesConsume info in consumeInfoList.list)
            {
                if (info.times == time)
                    return info;
            }
        }
        LogSystem.LogWarning("RefineDataManager::GetRefineTimesConsumeSenior Error : time = ", time);
        return null;
    }

    /// <summary>
    /// GaoJi maps to the senior table and ZhiZun to the extreme one. Any other refine type logs a
    /// warning and returns null, and a miss in either table also returns null.
    /// </summary>
    public static RefineTimesConsume GetConusmeByTime(StrengthenPanel.ChooseRefineType refineType, int times)
    {
        RefineTimesConsume refin = null;
        switch(refineType)
        {
            //高级
            case StrengthenPanel.ChooseRefineType.GaoJi:
                return GetRefineTimesConsumeSenior(times);
              
            //至尊 极品
            case StrengthenPanel.ChooseRefineType.ZhiZun:
                return GetRefineTimesConsume(times);

            default:
                LogSystem.LogWarning("not find refineType ! RefineDataManager.cs  GetConusmeByTime ");
                break;
        }
        return refin;
    }

    // 属性千分比配置表
    public static RefineRange GetRefineRangeByPropName(string propName)
    {
        RefineRangeList propInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_XMLPathRange) as RefineRangeList;
        if (null != propInfoList && null != propInfoList.list)
        {
            foreach (RefineRange info in propInfoList.list)
            {
                if (info.propName == propName)
                    return info;
            }
        }
        LogSystem.LogWarning("RefineDataManager::GetRefineRangeByPropName Error : propName = ", propName);
        return null;
    }

    public static string GetRangeColorStr(string propName, int propValue, string propUIStr)
    {
        RefineRange range = GetRefineRangeByPropName(propName);
        string uiStr = string.Empty;
        if (range != null)
        {
            // percent is propValue as a share of maxProp, times 100. For example, maxProp 200 and
            // propValue 90 give 45; with percent1 40 and percent2 70, it fails the first test and
            // lands on purple. The chain expects percent1 ≤ percent2 ≤ percent3, and anything at
            // or above percent3 is red. Because the division is in float, a zero maxProp with a
            // non-negative value gives infinity or NaN, fails every test and ends on red.
            float percent = (propValue / (float)range.maxProp) * 100;
            if (percent < range.percent1)
                uiStr = LabelTool.BlueString(propUIStr);
            else if (percent < range.percent2)
                uiStr = LabelTool.PurpleString(propUIStr);
            else if (percent < range.percent3)
                uiStr = LabelTool.OrangeString(propUIStr);
            else
                uiStr = LabelTool.RedString(propUIStr);
        }
        else
            uiStr = LabelTool.BlueString(propUIStr);
        return uiStr;
    }
    #endregion

}
