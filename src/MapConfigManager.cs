/*
 * Answers map questions from the nation-scene, scene comparison and bound tables: which scene data
 * and nation belong to a scene id, whether a scene is neutral, and which region or comparison row
 * applies. Scene ids of 1024 and up are line-split copies. For those, the two parameterless
 * queries read the scene's ProtoSceneID, fold values of 300 or less modulo 50, and pass the result
 * to their integer overloads. Neutral scenes, ids 300 to 499, resolve to the current role's
 * nation. Lookups return the first match, or null or -1 when none matches.
 */
using System;

using UnityEngine;
using TinyBinaryXml;

public class MapConfigManager
{
    static public void Init(Action completeCallback)
    {
    }

    //获取国家id配置数据
    static public NationSceneIdData GetNationSceneIdData(int nationId)
    {
        // Returns the first row with this nationId, or null with a warning.
        NationSceneIdDataList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_NATIONSCENE) as NationSceneIdDataList;
        if (vo != null)
        {
            NationSceneIdData[] array = vo.list;
            if (array != null)
            {
                for (int i = 0; i < array.Length; ++i)
                {
                    if (array[i].nationId == nationId)
                    {
                        return array[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("MapConfigManager::GetNationSceneIdData Error : nationId = ", nationId);

        return null;
    }
    //获取场景id配置数据
    static public NationSceneIdData.Data GetSceneDataById(int sceneId)
    {
        // Searches every nation's scene list in turn and returns the first entry with this scene
        // id, so if two nations list the same scene, the earlier nation's entry wins.
        NationSceneIdDataList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_NATIONSCENE) as NationSceneIdDataList;
        if (vo != null)
        {
            NationSceneIdData[] array = vo.list;
            if (array != null)
            {
                for (int i = 0; i < array.Length; ++i)
                {
                    if (array[i].dataDic != null)
                    {
                        for (int j = 0; j < array[i].dataDic.Count; ++j)
                        {
                            if (sceneId == array[i].dataDic[j].sceneId)
                            {
                                return array[i].dataDic[j];
                            }
                        }
                    }
                }
            }
        }
        
        LogSystem.LogWarning("MapConfigManager::GetSceneDataById Error : sceneId = ", sceneId);

        return null;
    }

    // 是否为中立场景
    static public bool IsMidScene(int sceneId)
    {
        // The neutral range is 300 to 499 inclusive: 300 and 499 are neutral, while 299 and 500
        // are not.
        if (300 <= sceneId && sceneId < 500)
        {
            return true;
        }

        return false;
    }
    public static int QueryNationIdBySceneId(int sceneId)
    {
        int nationId=-1;

        // Neutral scenes take the current role's nation, so this path needs ObjectManager.mRole to
        // be set.
        if (IsMidScene(sceneId))
        {
            nationId = ObjectManager.mRole.Nation;
        }
        else
        {
            NationSceneIdDataList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_NATIONSCENE) as NationSceneIdDataList;
            if (vo != null)
            {
                NationSceneIdData[] array = vo.list;
                if (array != null)
                {
                    // Otherwise the nation whose scene list contains the id is returned; -1 means
                    // no nation lists it.
                    for (int i = 0; i < array.Length; ++i)
                    {
                        if (array[i].dataDic != null)
                        {
                            for (int j = 0; j < array[i].dataDic.Count; ++j)
                            {
                                if (sceneId == array[i].dataDic[j].sceneId)
                                {
                                    return array[i].nationId;
                                }
                            }
                        }
                    }
                }
            }
        }

        return nationId;
    }

    public static int QueryNationIdBySceneId()
    {
        int nationId = -1;

        if (IsMidScene(GameSceneManager.sceneID))
        {
            nationId = ObjectManager.mRole.Nation;
        }
        else
        {
            if (GameSceneManager.sceneID >= 1024)//场景分线
            {
                //在国战高级服下 玩家处于非战场地图时，根据sceneID的取值来判断玩家所在的国家会出现误判。需要根据protoSceneID()取值，来判断玩家所在的国家。
                int mapSceneId = -1;
                GameSceneManager.mScene.QueryPropInt("ProtoSceneID", ref mapSceneId);
                // Proto ids up to 300 are reduced modulo 50, so 123 becomes 23 and 50 becomes 0;
                // ids above 300, such as a neutral 350, pass through unchanged.
                if (mapSceneId <= 300)
                {
                    mapSceneId = mapSceneId % 50;
                }
                nationId = QueryNationIdBySceneId(mapSceneId);
            }
            else
            {
                nationId=QueryNationIdBySceneId(GameSceneManager.sceneID);
            }
        }

        return nationId;
    }

    // 获取场景对照数据
    static public SceneIDComparisionData GetSceneIDComparisionData(int sceneId)
    {
        SceneIDComparisionDataList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SCENEIDCOMPARISION) as SceneIDComparisionDataList;
        if (vo != null)
        {
            SceneIDComparisionData[] array = vo.list;
            if (array != null)
            {
                for (int i = 0; i < array.Length; ++i)
                {
                    // The row is matched on serverRegionId, so the scene id passed in is compared
                    // with that column.
                    if (array[i].serverRegionId == sceneId)
                    {
                        return array[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("MapConfigManager::GetSceneIDComparisionData Error : serverRegionId = ", sceneId);

        return null;
    }

    static public NationBound[] GetNationBoundDatas()
    {
        NationBoundList nList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_NATIONBOUND) as NationBoundList;
        return nList.list;
    }

    static public RegionBound[] GetRegionBoundDatas()
    {
        RegionBoundList rList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_REGIONBOUND) as RegionBoundList;
        // Returns the stored region bound array, or null when the table isn't loaded.
        if (rList != null)
        {
            RegionBound[] rBounds = rList.list;
            return rBounds;
        }
        return null;
    }
    static public RegionBound GetRegionBoundDataByRegionID(string regionID)
    {
        RegionBoundList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_REGIONBOUND) as RegionBoundList;
        if (vo != null)
        {
            RegionBound[] array = vo.list;
            if (array != null)
            {
                for (int i = 0; i < array.Length; ++i)
                {
                    // Returns the first region whose regionID equals the argument, or null with a
                    // warning.
                    if (array[i].regionID == regionID)
                    {
                        return array[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("MapConfigManager::GetRegionBoundDataByRegionID Error : regionID = ", regionID);

        return null;
    }



    // 获取场景对照数据
    static public SceneIDComparisionData GetSceneIDComparisionData()
    {
        // Uses the same ProtoSceneID folding as the parameterless QueryNationIdBySceneId, but the
        // folded id selects a scene comparison row, so a ProtoSceneID of 123 looks up 23.
        if (GameSceneManager.sceneID >= 1024)
        {
            int mapSceneId = -1;
            GameSceneManager.mScene.QueryPropInt("ProtoSceneID", ref mapSceneId);
            if (mapSceneId <= 300)
            {
                mapSceneId = mapSceneId % 50;
            }
            return GetSceneIDComparisionData(mapSceneId);
        }
        else
        {
            return GetSceneIDComparisionData(GameSceneManager.sceneID);
        }
    }
}
