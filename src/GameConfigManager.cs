/*
 * Provides shared config helpers: string-keyed value lookup in the game config list, packing small
 * integers into one int key, and splitting "id:count" strings. Init does nothing and never calls
 * its callback.
 */
using UnityEngine;
using System;

public class GameConfigManager {

    public static void Init(Action completeCallback)
	{
	}

    public static string GetConfigDataById(string id)
    {
        // Searches linearly for the first entry with this key. A miss logs a warning and returns
        // an empty string.
        GameConfigList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GAMECONFIG) as GameConfigList;
        if (voList != null)
        {
            GameConfigVo[] list = voList.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].key == id)
                        return list[i].strValue;
                }
            }
        }

        LogSystem.LogWarning("GameConfigManager::GetConfigDataById Error : id = ", id);
        return string.Empty;
    }

    public static int GenerateKey(int parameter1, int parameter2, int parameter3)
    {
        // Example: (3, 2, 1) gives (1 << 16) | (2 << 8) | 3 = 66051. Keys stay distinct only while
        // the first two values fit in 8 bits.
        return (parameter3 << 16) | (parameter2 << 8) | parameter1;
    }

    public static int GenerateKey(int parameter1, int parameter2)
    {
        // Example: (3, 2) gives 131075. Keys stay distinct only while parameter1 fits in 16 bits.
        return (parameter2 << 16) | parameter1;
    }

    /// <summary>
    /// ½âÎö×°±¸ÊôÐÔ×Ö·û´®,×°±¸ÊôÐÔÀàÐÍ:ÊôÐÔÖµ
    /// </summary>
    public static void PropItem(string propvaule, ref string itemid, ref int itemcount)
    {
        if (!string.IsNullOrEmpty(propvaule))
        {
            // Empty input, or a split that does not give exactly two parts, leaves itemid and
            // itemcount unchanged.
            string[] propArray = propvaule.Split(':');
            if (propArray.Length != 2)
            {
                LogSystem.LogWarning("propvaule can't split :" + propvaule);
                return;
            }
            itemid = propArray[0];
            itemcount = UtilTools.IntParse(propArray[1], 0);
        }
    }
}
