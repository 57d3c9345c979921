/*
 * Keeps share-reward configuration in a static dictionary keyed by entry ID. ParseWeChatData
 * rebuilds the table from a binary XML document. For each Object/Property node it reads the ID and
 * award string, plus a localized title, content and description, into a WeChatInfo. Init clears
 * the table and loads the share_award asset through ResourceManager, then unloads it and runs the
 * callback. Init does not parse anything itself, so the table is filled only when a caller passes
 * the bytes to ParseWeChatData.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TinyBinaryXml;
using UnityEngine;
using LibLoader;

public class WeChatDataManager
{
    public static Dictionary<string, object> mWeChatData = new Dictionary<string, object>();

    public static void ClearWeChatData()
    {
        mWeChatData.Clear();
    }

    public static void ParseWeChatData(byte[] strContent)
    {
        // Clearing first makes each parse a full replacement rather than a merge with earlier
        // data.
        mWeChatData.Clear();

        TbXmlNode root = TbXml.Load(strContent).docNode;

        List<TbXmlNode> wechats = root.GetNodes("Object/Property");
        if (wechats != null)
        {
            for (int i = 0; i < wechats.Count; i++)
            {
                TbXmlNode node = wechats[i];

                WeChatInfo info = new WeChatInfo();
                info.ID = node.GetStringValue("ID");
                info.Award = node.GetStringValue("Award");
                info.Title = TextManager.GetString(node.GetStringValue("Title"));
                info.Content = TextManager.GetString(node.GetStringValue("Content"));
                // The description is read from the lowercase "desc" attribute, unlike the
                // capitalised keys above.
                info.Desc = TextManager.GetString(node.GetStringValue("desc"));
                // If two nodes share an ID, the later one overwrites the earlier, so the last
                // entry in document order wins.
                if (!mWeChatData.ContainsKey(info.ID))
                {
                    mWeChatData.Add(info.ID, info);
                }
                else
                {
                    mWeChatData[info.ID] = info;
                }
            }
        }
    }

    public static void Init(Action completeCallback)
    {
        mWeChatData.Clear();
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "share_award"), (VarStore args) =>
        {
            // The callback runs only when the load produced a result; on a null result it is never
            // called.
            if (args != null)
            {
                ResourceManager.UnloadAsset(args);
                if (completeCallback != null)
                    completeCallback();
            }
        });
    }
}

public class WeChatInfo
{
    public string ID;
    public string Award;
    public string Title;
    public string Content;
    public string Desc;
}
