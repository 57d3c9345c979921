/*
 * Loads the summoning-ritual table from an XML asset into a static list and serves lookups by
 * scene id and item id. Init clears the list and loads asynchronously, so rows exist only after
 * its callback runs; lookups made earlier find nothing. Each lookup is a linear scan that returns
 * the first matching row in file order, or null.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 召唤仪式配置
/// </summary>
public class CallBossCfg
{
    public static bool isLoadOver = false;
    
    public delegate void CallBack(object[] args);
    private static List<CallBossInfo> mListCallBossInfo = new List<CallBossInfo>();

    public static void Init(System.Action completeCallback)
    {
        Clear();
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "CallBoss_Info"), false, delegate(VarStore store)
        {
            TextAsset loader = store[0] as TextAsset;
            if (loader != null)
            {
                TinyBinaryXml.TbXmlNode rootNode = TinyBinaryXml.TbXml.Load(loader.bytes).docNode;

                List<TinyBinaryXml.TbXmlNode> sceneConfigNode = rootNode.GetNodes("Object/Property");
                for (int i = 0; i < sceneConfigNode.Count; i++)
                {
                    TinyBinaryXml.TbXmlNode node = sceneConfigNode[i];
                    CallBossInfo info = new CallBossInfo();
                    string id = node.GetStringValue("SceneID");
                    // Rows without a SceneID or a PosID are skipped. PosID is read as three
                    // comma-separated floats in x, y, z order, e.g. "10,0,25.5" gives (10, 0,
                    // 25.5).
                    if (string.IsNullOrEmpty(id)) continue;
                    info.strSceneId = id;
                    info.strItemId = node.GetStringValue("CallItemID");
                    string posId = node.GetStringValue("PosID");
                    if (string.IsNullOrEmpty(posId)) continue;
                    string[] strPos = posId.Split(new char[] { ',' });
                    info.targetPos.x = UtilTools.FloatParse(strPos[0]);
                    info.targetPos.y = UtilTools.FloatParse(strPos[1]);
                    info.targetPos.z = UtilTools.FloatParse(strPos[2]);
                    string strRange = node.GetStringValue("Range");
                    info.fRange = UtilTools.FloatParse(strRange);
                    if(!mListCallBossInfo.Contains(info))
                        mListCallBossInfo.Add(info);
                }

            }
            // The asset is unloaded and the callback invoked even when the text asset is missing,
            // so the caller is still notified, with an empty list.
            ResourceManager.UnloadAsset(store);
            if (completeCallback != null)
                completeCallback();
        }, null);
    }

    /// <summary>
    /// Both the scene id and the item id must equal the row's values.
    /// </summary>
    public static CallBossInfo GetConfigBySceneId(string strSceneId,string strItemId = "")
    {
        for (int i = 0; i < mListCallBossInfo.Count; i++)
        {
            CallBossInfo info = mListCallBossInfo[i];
            if (null != info && info.strSceneId.Equals(strSceneId) && info.strItemId.Equals(strItemId))
                return info;
        }
        return null;
    }
    /// <summary>
    /// Matches on the item id alone, so the first row using that item wins whatever its scene.
    /// </summary>
    public static CallBossInfo GetConfigByItemId(string strItemId)
    {
        for (int i = 0; i < mListCallBossInfo.Count; i++)
        {
            CallBossInfo info = mListCallBossInfo[i];
            if (null != info && info.strItemId.Equals(strItemId))
                return info;
        }
        return null;
    }
    public static void Clear()
    {
        mListCallBossInfo.Clear();
    }
}
