/*
 * Loads the default key bindings from an XML asset into static tables: one list each for the move,
 * skill and menu groups, plus a dictionary keyed by Id. Init clears all four and loads the asset
 * asynchronously, then runs completeCallback once parsing ends. GetKeyData returns KeyCode.None
 * for every key until that load has filled the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;

public class KeyDataManager
{
    public static List<System.Object> mMoveKeyList = new List<System.Object>();
    public static List<System.Object> mSkillKeyList = new List<System.Object>();
    public static List<System.Object> mMenuKeyList = new List<System.Object>();

    public static Dictionary<int, KeyData> mKeysData = new Dictionary<int, KeyData>();

    public static void Init(Action completeCallback)
    {
        mKeysData.Clear();
        mMoveKeyList.Clear();
        mSkillKeyList.Clear();
        mMenuKeyList.Clear();

        string path = ResourceDefine.XMLPath + "DefaultKeySeting";
        // The asset is unloaded and completeCallback is invoked even when the result isn't a
        // TextAsset, so callers are still released, just with empty tables.
        ResourceManager.LoadAsset(path, false, delegate(VarStore args)
        {
            TextAsset textAsset = args[0] as TextAsset;
            if (textAsset != null)
            {
                TbXmlNode node = TbXml.Load(textAsset.bytes).docNode;
                List<TbXmlNode> mPropertyNodes = node.GetNodes("Object/Propertys");
                if (mPropertyNodes != null)
                {
                    foreach (var pt in mPropertyNodes)
                    {
                        // Each Propertys node names its group once, and every Property under it
                        // goes to that group's list.
                        string KeyType = pt.GetStringValue("KeyType");
                        List<TbXmlNode> mNodes = pt.GetNodes("Property");
                        if (mNodes == null)
                            continue;
                        foreach (var item in mNodes)
                        {
                            KeyData keyData = new KeyData();
                            keyData.Id = item.GetIntValue("Id");
                            keyData.KeyName = TextManager.GetUIString(item.GetStringValue("Name"));
                            // Key values in the XML are stored as the integer of Unity's KeyCode
                            // enum.
                            keyData.Key = (KeyCode)item.GetIntValue("Key");
                            if (KeyType.Equals("MoveKey"))
                            {
                                if (!mMoveKeyList.Contains(keyData))
                                    mMoveKeyList.Add(keyData);
                            }
                            else if (KeyType.Equals("SkillKey"))
                            {
                                if (!mSkillKeyList.Contains(keyData))
                                    mSkillKeyList.Add(keyData);
                            }
                            else
                            {
                                // Any KeyType text other than MoveKey or SkillKey lands in the
                                // menu list.
                                if (!mMenuKeyList.Contains(keyData))
                                    mMenuKeyList.Add(keyData);
                            }

                            // A repeated Id overwrites the earlier dictionary entry, while both
                            // entries stay in their group lists. For example, two nodes with Id 5
                            // leave the second in mKeysData.
                            if (mKeysData.ContainsKey(keyData.Id))
                            {
                                mKeysData[keyData.Id] = keyData;
                            }
                            else
                            {
                                mKeysData.Add(keyData.Id, keyData);
                            }
                        }
                    }
                }
            }
            ResourceManager.UnloadAsset(args);

            if (completeCallback != null)
                completeCallback();
        }, null);
    }

    public static KeyCode GetKeyData(KeyType keyId)
    {
        KeyData keyData = null;
        if (mKeysData == null)
            return KeyCode.None;
        // The enum's integer value is used as the Id; an absent or null entry gives KeyCode.None.
        if (mKeysData.TryGetValue((int)keyId, out keyData))
        {
            if (keyData == null)
            {
                return KeyCode.None;
            }

            return keyData.Key;
        }
        return KeyCode.None;
    }
}

/// <summary>
/// A single binding made of the Id from the XML, a localized display name and the key.
/// </summary>
public class KeyData
{
    public int Id;
    public string KeyName;
    public KeyCode Key;
}
