/*
 * Looks up world tower stage data and stage rewards by id in config lists read through
 * ConfigManager; Init has nothing to load and only calls its callback.
 */
using UnityEngine;
using System;

public class WorldTowerCfg 
{
    public WorldTowerCfg() {}

    public static void Init(Action completeCallback)
    {
		if (completeCallback != null)
		{
			completeCallback();
		}
    }

    /// <summary>
    /// Searches the XMLPATH_WORLDTOWER list in order and returns the first entry with the id; it
    /// logs a warning and returns null when there is no match or no list.
    /// </summary>
    public static StageInfo GetStageDataByID(int ID)
    {
        StageInfoList infoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_WORLDTOWER) as StageInfoList;
        if (infoList != null && infoList.list != null)
        {
            for (int i = 0; i < infoList.list.Length; i++)
            {
                if (infoList.list[i].id == ID)
                {
                    return infoList.list[i];
                }
            }
        }
        LogSystem.LogWarning("WorldTowerCfg::GetStageDataByID Error : id = ", ID);
        return null;
    }

    /// <summary>
    /// Runs the same search on the XMLPATH_WORLDTOWERAUTO list and returns strAward, or an empty
    /// string with a warning.
    /// </summary>
    public static string GetStageRewardByID(int ID)
    {
        StageAwardList awardList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_WORLDTOWERAUTO) as StageAwardList;
        if (awardList != null)
        {
            if (awardList.list != null)
            {
                for (int i = 0; i < awardList.list.Length; i++)
                {
                    if (awardList.list[i].id == ID)
                    {
                        return awardList.list[i].strAward;
                    }
                }
            }
        }
        LogSystem.LogWarning("WorldTowerCfg::GetStageRewardByID Error : id = ", ID);
        return string.Empty;
    }
}
