/*
 * Loads the vip_item XML table asynchronously into a static dictionary of reward entries keyed by
 * their string ID. Init clears the dictionary and asks ResourceManager for the asset. The load
 * callback parses every Object/Property node, keeps the first entry of each ID, releases the asset
 * and then calls completeCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;

/// <summary>
/// The VIP rewards of the table vip_item, by ID; read at the start (GameEntry).
/// </summary>
public class VIPItemDataManager
{
    public static Dictionary<string, VIPItemRewardInfo> mVIPItemData = new Dictionary<string, VIPItemRewardInfo>();

    public static void Init(Action completeCallback)
    {
        // Cleared both here and in the callback, so an earlier load's entries are gone while
        // loading and again when filling starts.
        mVIPItemData.Clear();
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "vip_item", false, (VarStore args) =>
        {
            TextAsset xmlFile = args[0] as TextAsset;
            if (null != xmlFile)
            {
                mVIPItemData.Clear();
                TbXmlNode root = TbXml.Load(xmlFile.bytes).docNode;
                List<TbXmlNode> nodes = root.GetNodes("Object/Property");
                if (null != nodes)
                {
                    for (int i = 0; i < nodes.Count; ++i)
                    {
                        TbXmlNode node = nodes[i];
                        VIPItemRewardInfo info = new VIPItemRewardInfo();
                        info.ID = node.GetStringValue("ID");
                        info.Job1 = node.GetStringValue("Job1");
                        info.Job2 = node.GetStringValue("Job2");
                        info.Job3 = node.GetStringValue("Job3");
                        info.Job4 = node.GetStringValue("Job4");
                        info.Job5 = node.GetStringValue("Job5");
                        info.right = node.GetStringValue("right");
                        info.price = node.GetStringValue("price");
                        info.effect = node.GetStringValue("effect");
                        // A repeated ID keeps the first row read; later rows with that ID are only
                        // logged.
                        if (!mVIPItemData.ContainsKey(info.ID))
                            mVIPItemData.Add(info.ID, info);
                        else
                            LogSystem.LogWarning("vip_item same id:", info.ID);
                    }
                }
                else
                    LogSystem.LogWarning("VIPItemDataManager::vip_item data Error1!!");
            }
            else
                LogSystem.LogWarning("VIPItemDataManager::vip_item data Error2!!");
            // The asset is released on every path, after all fields have been copied out as
            // strings, and before the completion callback runs.
            ResourceManager.UnloadAsset(args);

            // As RoleConfigManager: the start goes on even when the file is missing.
            if (completeCallback != null)
                completeCallback();
        }, null);
    }
}
