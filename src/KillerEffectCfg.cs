/*
 * Loads two XML tables into static lists and looks up an effect's name, scale and vertical offset
 * by scene and effect ID. Init chains two asynchronous loads, starting the scene table only inside
 * the effect table's callback, so completeCallback runs after both are parsed and unloaded.
 * GetKillerEffect searches the scene list first and only then the effect list. The lists are only
 * appended to, never cleared, and lookups take the first match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TinyBinaryXml;

public class KillerEffectCfg
{
    /// <summary>
    /// One row of wanted_config; the scale is kept as the raw string from the file and is not
    /// parsed here.
    /// </summary>
    private struct stKillerEffect
    {
        public int nEffectId;
        public string strEffectName;
        public string strScale;
        public int nOffSetY;

        public stKillerEffect(int effectId = 0, string effectName = "", string scale = "",int offsetY = 0)
        {
            nEffectId = effectId;
            strEffectName = effectName;
            strScale = scale;
            nOffSetY = offsetY;
        }
    }

    /// <summary>
    /// Rows in file order, searched linearly by nEffectId.
    /// </summary>
    static List<stKillerEffect> mListKillerEffect = new List<stKillerEffect>();
    /// <summary>
    /// Scene IDs from every row's SceneList, merged into one flat list with no record of which row
    /// they came from.
    /// </summary>
    static List<int> mListKillerEffectScene = new List<int>();

    public static void Init(Action completeCallback)
    {
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "wanted_config", false, (VarStore args1) =>
        {
            TextAsset config = args1[0] as TextAsset;

            if (null != config)
            {
                TbXmlNode rootNode = TbXml.Load(config.bytes).docNode;

                List<TbXmlNode> objNodes = rootNode.GetNodes("Object/Property");

                int nEffectId = 0;
                string strScale = string.Empty;
                int nOffSetY = 0;

                for (int i = 0; i < objNodes.Count; i++)
                {
                    TbXmlNode objNode = objNodes[i];

                    // A missing ID or OffsetY falls back to 0.
                    nEffectId = objNode.GetIntValue("ID", 0);
                    strScale = objNode.GetStringValue("Scale");
                    string strEffectName = objNode.GetStringValue("WantedEffect");
                    nOffSetY = objNode.GetIntValue("OffsetY", 0);

                    stKillerEffect killerEffect = new stKillerEffect(nEffectId, strEffectName, strScale, nOffSetY);

                    mListKillerEffect.Add(killerEffect);
                }
            }

            // Runs even when config is null, and before the second load starts.
            ResourceManager.UnloadAsset(args1);

            //地图控制表
            ResourceManager.LoadAsset(ResourceDefine.XMLPath + "wanted_scene", false, (VarStore args2) =>
            {
                TextAsset config = args2[0] as TextAsset;

                if (null != config)
                {
                    TbXmlNode rootNode = TbXml.Load(config.bytes).docNode;

                    List<TbXmlNode> objNodes = rootNode.GetNodes("Object/Property");

                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        TbXmlNode objNode = objNodes[i];

                        string strSceneID = objNode.GetStringValue("SceneList");
                        if (string.IsNullOrEmpty(strSceneID))
                        {
                            continue;
                        }

                        // For example, "101,102" adds the two entries 101 and 102.
                        string[] chargeInfo = UtilTools.Split(strSceneID, ',');
                        if (null == chargeInfo)
                        {
                            continue;
                        }

                        int length = chargeInfo.Length;

                        if (length == 0)
                        {
                            continue;
                        }

                        for (int j = 0; j < length; j++)
                        {
                            // A piece that fails to parse is stored as 0, so scene 0 would then
                            // count as listed.
                            mListKillerEffectScene.Add(UtilTools.IntParse(chargeInfo[j], 0));
                        }
                    }
                }

                ResourceManager.UnloadAsset(args2);

                if (null != completeCallback)
                {
                    completeCallback();
                }
            }, null);
        }, null);
    }

    /// <summary>
    /// Results come back only through the ref parameters. They are left untouched when the scene is
    /// not listed or no row has nEffectId, so the caller must preset defaults. For example, scene
    /// 101 listed and effect 5 present fills all three values; scene 7 unlisted changes nothing.
    /// </summary>
    public static void GetKillerEffect(int nSceneId,int nEffectId,ref string strEffectName,ref string strScale,ref int nOffsetY)
    {
        if(null != mListKillerEffect && null != mListKillerEffectScene)
        {
            int length = mListKillerEffectScene.Count;
            int i = 0;
            for (i = 0; i < length; i++)
            {
                if(mListKillerEffectScene[i] == nSceneId)
                {
                    break;
                }
            }

            // i reaches length only when the loop finished without a break, meaning the scene is
            // not listed.
            if(i >= length)
            {
                return;
            }

            length = mListKillerEffect.Count;
            for(i = 0;i < length;i++)
            {
                if(mListKillerEffect[i].nEffectId == nEffectId)
                {
                    strEffectName = mListKillerEffect[i].strEffectName;
                    strScale = mListKillerEffect[i].strScale;
                    nOffsetY = mListKillerEffect[i].nOffSetY;
                    return;
                }
            }
        }
    }
}
