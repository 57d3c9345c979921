/*
 * Static access to achievement data. Init builds a file path under persistentDataPath, starts the
 * platform game-center plugin and then calls ReadData. Lookups work two ways: Container and
 * GetLocalAchievementData read the achievement config list by id, while GetCacheAchievementData
 * scans the in-memory CacheDataList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameCenterData
{
    private const string GAMECENTERFIGHTKEY = "com.dorlemex.tzyd.rank";

    /// <summary>
    /// Stays null until Init runs.
    /// </summary>
    private static string path = null;

    static private List<AchievementData> CacheDataList = new List<AchievementData>();

    private static int CacheMaxFight = 0;

    public static void Init()
    {
        path = Application.persistentDataPath + "/GameCenterData.ini";

        //成就表
        SnailPluginsUtils.getInstance.U3DInitGameCenter();
        ReadData();
    }

    static public void Init(Action completeCallback)
    {

    }

    static private void ReadData()
    {
    }

    static public void WriteRankFight(int fight)
    {

    }

    static public void WriteAchievement(AchievementData data)
    {

    }

    static public void WriteAchievementList(List<AchievementData> list)
    { 

    }

    static public bool Container(string id)
    {
        // Returns false when the config list or its dictionary is not available, the same as for
        // an unknown id.
        AchievementDataList achievementList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GAMECENTERACHIEVEMENTDATA) as AchievementDataList;
        if(achievementList != null)
        {
            Dictionary<string, AchievementData> dic = achievementList.GetDictionary();
            if (dic != null)
            {
                return dic.ContainsKey(id);
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// 获取本地文件对应的成就数据
    /// </summary>
    static public AchievementData GetLocalAchievementData(string id)
    {
        // Returns the instance held by the config dictionary itself, so callers that change its
        // fields change the shared config entry. A missing id logs a warning and returns null.
        AchievementDataList achievementList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GAMECENTERACHIEVEMENTDATA) as AchievementDataList;
        if (achievementList != null)
        {
            Dictionary<string, AchievementData> dic = achievementList.GetDictionary();
            if (dic != null && dic.ContainsKey(id))
            {
                return dic[id];
            }
        }

        LogSystem.LogWarning("GameCenterData::GetLocalAchievementData Error : id = ", id);
        return null;
    }

    static public AchievementData GetCacheAchievementData(string id)
    {
        // A null or empty id returns null without scanning.
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        AchievementData data = null;
        if (CacheDataList != null)
        {
            // Linear scan that returns the first entry with a matching id and skips null entries.
            // It returns null when nothing matches.
            for (int i = 0, len = CacheDataList.Count; i < len; i++)
            {
                if (CacheDataList[i] != null && CacheDataList[i].id == id)
                {
                    data = CacheDataList[i];
                    break;
                }
            }
        }
        return data;
    }
}
