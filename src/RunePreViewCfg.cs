/*
 * Loads rune reward preview rows from the RunePreView XML asset into a static cache and filters
 * them by job. On the first call, Init parses the ID, Job and Reward strings of each
 * Object/Property node and reports completion through UtilTools.OnStringFileLoaded. Later calls
 * find the cache filled and report completion without loading again. GetAllRewardDataByJob reads
 * only that cache, so it returns data only after a load has finished.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using TinyBinaryXml;

public class RunePreViewCfg
{
    public RunePreViewCfg() 
	{ 
	}

    public class RuneRewardXmlInfo
    {
        public string id;
        public string job;
        public string reward;
    }

    /// <summary>
    /// This list is shared by every caller and filled once. No code here removes entries from it.
    /// </summary>
    private static List<RuneRewardXmlInfo> mRunePreViewDatas = new List<RuneRewardXmlInfo>();

    public static void Init(Action completeCallback)
    {
        // Single-slot completion flag. It is set true on every path before the callback helper
        // runs, including the missing-asset path, so the caller is notified even when nothing was
        // parsed.
        bool[] loadStatus = new bool[1];
        if (mRunePreViewDatas.Count == 0)
        {
            ResourceManager.LoadAsset(ResourceDefine.XMLPath + "RunePreView", false, delegate(VarStore args)
            {
                TextAsset ta = args[0] as TextAsset;
                if (ta == null)
                {
                    LogSystem.LogWarning("EquipStrengthenConfiger::OutsideBoss data Error!!");
                    loadStatus[0] = true;
                    UtilTools.OnStringFileLoaded(completeCallback, loadStatus.Length, loadStatus);
                    return;
                }
                TbXmlDoc doc = TbXml.Load(ta.bytes);
                TbXmlNode root = doc.docNode;
                List<TbXmlNode> allObjectNode = root.GetNodes("Object/Property");
                for (int i = 0; i < allObjectNode.Count; i++)
                {
                    TbXmlNode propertyNode = allObjectNode[i];
                    RuneRewardXmlInfo info = new RuneRewardXmlInfo();
                    info.id = propertyNode.GetStringValue("ID");
                    info.job = propertyNode.GetStringValue("Job");
                    info.reward = propertyNode.GetStringValue("Reward");
                    // RuneRewardXmlInfo does not override Equals, so this compares references.
                    // Each freshly built row is therefore added, even when its fields repeat an
                    // earlier row.
                    if (!mRunePreViewDatas.Contains(info))
                    {
                        mRunePreViewDatas.Add(info);
                    }
                }
                ResourceManager.UnloadAsset(args);
                loadStatus[0] = true;
                UtilTools.OnStringFileLoaded(completeCallback, loadStatus.Length, loadStatus);
            }, null);
        }
        else
        {
            loadStatus[0] = true;
            UtilTools.OnStringFileLoaded(completeCallback, loadStatus.Length, loadStatus);
        }
    }

    /// <summary>
    /// Returns null when the cache is empty and an empty list when rows exist but none match. The
    /// job is matched as text: job 2 selects only rows whose Job field is exactly "2".
    /// </summary>
    public static List<RuneRewardXmlInfo> GetAllRewardDataByJob(int job)
    {
        if (mRunePreViewDatas != null && mRunePreViewDatas.Count > 0)
        {
            List<RuneRewardXmlInfo> list = new List<RuneRewardXmlInfo>();
            list.Clear();
            for (int i = 0; i < mRunePreViewDatas.Count; i++)
            {
                if (mRunePreViewDatas[i].job.Equals(job.ToString()))
                {
                    list.Add(mRunePreViewDatas[i]);
                }
            }
            return list;
        }
        return null;
    }
}
