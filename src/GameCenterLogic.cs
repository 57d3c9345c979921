/*
 * Builds lists of achievements to submit. An achievement pulls in its chain of predecessors, each
 * one filled from the config data.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCenterLogic
{
    static bool bFirst = false;

    static public void QueryAllAchievementData()
    {

    }

    static public void OnCompleteAchievement(string id)
    {

    }

    /// <summary>
    /// 成就数据从服务器返回
    /// </summary>
    static public void OnAchievementRecive(SysUtils.VarList args)
    {
        

    }

    /// <summary>
    /// 找寻需要提交的数据
    /// </summary>
    static private void FindBeforeAchievement(AchievementData data, ref List<AchievementData> list)
    {
        if (data == null)
        {
            return;
        }

        // Only ids present in the config are added. An unknown id ends the walk with nothing
        // added.
        if (GameCenterData.Container(data.id))
        {
            AchievementData temp = GameCenterData.GetLocalAchievementData(data.id);
            // Only the first achievement keeps the progress passed in by the caller.
            temp.curProgress = data.curProgress;
            list.Add(temp);

            if (string.IsNullOrEmpty(temp.before))
            {
                return;
            }

            if (GameCenterData.Container(temp.before))
            {
                AchievementData tempBefore = GameCenterData.GetLocalAchievementData(temp.before);
                if (tempBefore != null)
                {
                    // Each predecessor is set to full progress before the recursion. For example,
                    // A (before B, B before nothing) yields [A with the caller's progress, B with
                    // curProgress = totalProgress].
                    tempBefore.curProgress = tempBefore.totalProgress;
                    FindBeforeAchievement(tempBefore, ref list);
                }
            }
        }
    }

}
