/*
 * Finds a scene's camera settings by string ID with a linear scan of the scene config list held by
 * ConfigManager. The first match wins, and a miss logs a warning and returns null.
 */
using System;
using UnityEngine;
using TinyBinaryXml;

public class SceneConfigManager
{
    public static void Init(Action completeCallback)
    {
    }

    public static SceneConfigInfo GetCameraInfo(string strID)
    {
        SceneConfigInfoList nameList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SCENECONFIG) as SceneConfigInfoList;
        if (null != nameList && null != nameList.list)
        {
            foreach (SceneConfigInfo info in nameList.list)
            {
                if (info.strID == strID)
                    return info;
            }
        }
        LogSystem.LogWarning("SceneConfigManager::GetCameraInfo Error : strID = ", strID);
        return null;
    }
}
