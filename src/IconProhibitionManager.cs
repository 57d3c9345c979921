/*
 * Reports whether the current scene is in the legend scene ban list. It checks both the scene's
 * ProtoSceneID property and GameSceneManager.sceneID, and a match on either counts.
 */
using UnityEngine;
using System;

public class IconProhibitionManager  {

    public static bool IsInLimitedScene()
    {
        int sceneId = -1;
        GameSceneManager.mScene.QueryPropInt("ProtoSceneID", ref sceneId);
        int gameSceneId = -1;
        gameSceneId = GameSceneManager.sceneID;
        return IsContainsSceneId(sceneId) || IsContainsSceneId(gameSceneId);
    }

    private static bool IsContainsSceneId(int sceneId)
    {
        // Fetches the ban list on every check. If the list is unavailable, no scene is treated as
        // banned.
        LegendSceneList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_SCENE_BAN) as LegendSceneList;
        if (voList != null)
        {
            LegendScene[] list = voList.list;
            if (list != null)
            {
                for (int i = 0, length = list.Length; i < length; i++)
                {
                    if (list[i].sceneId.Equals(sceneId))
                        return true;
                }
            }
        }
        return false;
    }
}
