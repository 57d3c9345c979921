/*
 * Serves soul ring and soul suit data. Init loads Soul_Ringconfig into a static dictionary keyed
 * by soul stage. The suit lookups scan the soul facade list held by ConfigManager by profession,
 * gender, and soul level or class. GetCurrentSuitLv builds on GetRoleSuitList and packs into a
 * SoulSuitQuery both the suit stage reached at a given soul level and the level that first gives
 * each higher stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;

/// <summary>
/// One row of Soul_Ringconfig, stored in mSoulRingDatas under its SoulStage.
/// </summary>
public class SoulRingInfo
{
    public int SoulStage;
    public string NamePrefix;
    public int FrameRate;
}

public class SuitManager
{
    public class SoulSuitQuery
    {
        /// <summary>
        /// Stays 0 when no suit row has a soul level equal to the queried level.
        /// </summary>
        public int curSuitLv;
        public int soulClass;
        /// <summary>
        /// One step of the upgrade path: the stage reached (suitLv), the soul level of the row that
        /// first gives it (lvReq), and that row's base package.
        /// </summary>
        public struct SuitCondition
        {
            public int suitLv;
            public int lvReq;
            public string suitPackage;
        }

        public List<SuitCondition> suitConditionList;

        public SoulSuitQuery()
        {
            suitConditionList = new List<SuitCondition>();
        }
    }
    #region public interface and member variables
  
    /// <summary>
    /// The first row for each stage is kept; later rows with the same stage are logged and dropped.
    /// </summary>
    private static Dictionary<int, SoulRingInfo> mSoulRingDatas = new Dictionary<int, SoulRingInfo>();
    public static void Init(Action completeCallback)
    {
        bool[] loadStatus = new bool[1];
        mSoulRingDatas.Clear();
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "Soul_Ringconfig", false, (VarStore param) =>
        {
            if (param != null)
            {
                TextAsset xmlFile = param[0] as TextAsset;
                if (null != xmlFile)
                {
                    TbXmlNode root = TbXml.Load(xmlFile.bytes).docNode;

                    List<TbXmlNode> SoulInfos = root.GetNodes("Object/Property");

                    if (null != SoulInfos)
                    {
                        int iCount = SoulInfos.Count;
                        for (int i = 0; i < iCount; ++i)
                        {
                            TbXmlNode node = SoulInfos[i];
                            SoulRingInfo info = new SoulRingInfo();
                            info.SoulStage = node.GetIntValue("SoulStage");
                            info.NamePrefix = node.GetStringValue("NamePrefix");
                            info.FrameRate = node.GetIntValue("FrameRate");
                            if (! mSoulRingDatas.ContainsKey(info.SoulStage))
                            {
                                mSoulRingDatas.Add(info.SoulStage, info);
                            }
                            else
                            {
                                LogSystem.LogWarning("Soul_Ringconfig same id:", info.SoulStage);
                            }
                        }
                    }
                    else
                    {
                        LogSystem.LogWarning("SuitManager::Soul_Ringconfig data Error3!!");
                    }
                }
                else
                {
                    LogSystem.LogWarning("SuitManager::Soul_Ringconfig data Error4!!");
                }
                ResourceManager.UnloadAsset(param);
                loadStatus[0] = true;
                UtilTools.OnStringFileLoaded(completeCallback,2,loadStatus);
            }
            else
            {
                LogSystem.LogWarning("SuitManager::Soul_Ringconfig data Error5!!");
            }
        }, null);
    }
    public static SoulRingInfo GetSoulRingInfo(int soulStage)
    {
        if (null != mSoulRingDatas)
        {
            // A stage with no row returns null.
            if (mSoulRingDatas.ContainsKey(soulStage))
            {
                return mSoulRingDatas[soulStage];
            }
        }
        return null;
    }

    public static SoulSuitInfo GetSoulSuitInfo(int profession, int gender, int soulLevel)
    {
        SoulSuitInfoList nameList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SOUL_FACADE) as SoulSuitInfoList;

        if (null != nameList)
        {
            SoulSuitInfo[] infos = nameList.list;
            if (null != infos)
            {
                for (int i = 0; i < infos.Length; ++i)
                {
                    // The first row matching level, profession and gender wins. The warning on a
                    // miss names only the profession.
                    if (infos[i].iSoulLevel == soulLevel && infos[i].iProfession == profession && infos[i].iGender == gender)
                    {
                        return infos[i];
                    }
                }
            }
        }
        LogSystem.LogWarning("SuitManager::GetSoulSuitInfo Error : profession = ", profession);
        return null;
    }
    public static List<SoulSuitInfo> GetRoleSuitList(int profession, int gender, int soulClass)
    {
        SoulSuitInfoList nameList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SOUL_FACADE) as SoulSuitInfoList;
        // Returns a list in every case, empty when nothing matches and otherwise in config order.
        List<SoulSuitInfo> suits = new List<SoulSuitInfo>();
        if (null != nameList)
        {
            SoulSuitInfo[] infos = nameList.list;
            if (null != infos)
            {
                for (int i = 0; i < infos.Length; ++i)
                {
                    if (infos[i].iProfession == profession && infos[i].iGender == gender && infos[i].iSoulClass == soulClass)
                    {
                        suits.Add(infos[i]);
                    }
                }
            }
        }
        return suits;
    }

    public static SoulSuitQuery GetCurrentSuitLv(int profession, int gender, int uniLv, int uniClass)
    {
        SoulSuitQuery query = new SoulSuitQuery();

        // Classes 4 and above are clamped to 3, so suits are looked up for class 3 at most.
        if (uniClass >= 4)
        {
            uniClass = 3;
        }
        List<SoulSuitInfo> suits = GetRoleSuitList(profession, gender, uniClass);

        if (suits == null || suits.Count == 0)
        {
            // An empty suit list returns a query with curSuitLv and soulClass both 0 and no
            // conditions, because soulClass is only set at the end.
            return query;
        }

        int iMax = -1;
        for (int i = 0; i < suits.Count; ++i)
        {
            SoulSuitInfo info = suits[i];
            if (info == null)
                continue;
            // If several rows share uniLv, the last one's stage is kept.
            if (uniLv == info.iSoulLevel)
            {
                query.curSuitLv = info.iSoulStage;
            }
            // Only rows whose stage exceeds every earlier stage add a condition, so the list rises
            // by stage in config order. For example, rows (level 10, stage 1), (20, 2), (15, 1)
            // give conditions for stage 1 at level 10 and stage 2 at level 20. The third row is
            // logged as lower, and a repeated equal stage is skipped without a warning.
            if (iMax < info.iSoulStage)
            {
                iMax = info.iSoulStage;
                SoulSuitQuery.SuitCondition condition;
                condition.lvReq = info.iSoulLevel;
                condition.suitLv = info.iSoulStage;
                condition.suitPackage = info.strBasePackage;

                if (query.suitConditionList == null)
                    query.suitConditionList = new List<SoulSuitQuery.SuitCondition>();

                query.suitConditionList.Add(condition);
            }
            else if (iMax > info.iSoulStage)
            {
                LogSystem.LogWarning("higer lv soul makes lower stage suit");
            }
        }

        // The clamped class is stored, so callers see the class actually queried.
        query.soulClass = uniClass;

        return query;
    }

    #endregion

}
