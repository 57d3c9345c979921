/*
 * Loads red-equipment refine settings asynchronously. InitRedData stores the callback and requests
 * the XML asset. OnCompleteRedConfigXml parses it with TinyBinaryXml into s_RedInfo, then calls
 * the callback even when the asset or its nodes are missing.
 */
using System;
using TinyBinaryXml;
using UnityEngine;

public class RedCfgManager
{
    public delegate void OnCall();
    /// <summary>
    /// 红装精炼配置。
    /// </summary>
    public static RedInfo s_RedInfo = null;

    private static Action m_completeCallback = null;

    /// <summary>
    /// 初始化红装精炼配置。
    /// </summary>
    public static void InitRedData(Action completeCallback)
    {
        // A single static slot: a second call before loading finishes replaces the first callback.
        m_completeCallback = completeCallback;
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "redequip_common_config"), false, OnCompleteRedConfigXml);
    }

    private static void OnCompleteRedConfigXml(VarStore args)
    {
        TextAsset bin = args[0] as TextAsset;
        if (bin != null)
        {
            TbXmlNode node = TbXml.Load(bin.bytes).docNode;
            var properyNodeList = node.GetNodes("Object/Property");
            if (properyNodeList != null)
            {
                var listCount = properyNodeList.Count;
                for (var i = 0; i < listCount; ++i)
                {
                    var properyNode = properyNodeList[i];
                    // Each Property node creates a new RedInfo, so with several nodes the last one
                    // wins; with none, s_RedInfo keeps its earlier value. Missing int attributes
                    // read as 0.
                    s_RedInfo = new RedInfo();
                    s_RedInfo.AddItem = properyNode.GetStringValue("AddItem"); //红装升阶使用的材料。
                    s_RedInfo.MinLevel = properyNode.GetIntValue("MinLevel", 0);//装备最低等级。
                    s_RedInfo.FullStar = properyNode.GetIntValue("FullStar", 0);//满星级数。
                    s_RedInfo.StageMax = properyNode.GetIntValue("StageMax", 0);//满阶数。
                }
            }
        }
        if (m_completeCallback != null)
            m_completeCallback();
    }

    public class RedInfo
    {
        /// <summary>
        /// 红装升阶使用的材料。
        /// </summary>
        public string AddItem = string.Empty;

        /// <summary>
        /// 装备最低等级。
        /// </summary>
        public int MinLevel = 0;

        /// <summary>
        /// 满星级数。
        /// </summary>
        public int FullStar = 0;

        /// <summary>
        /// 满阶数。
        /// </summary>
        public int StageMax = 0;
    }
}
