/*
 * Loads the red packet type table from an XML asset into a static dictionary keyed by type, and
 * serves lookups from it. Init loads the asset asynchronously. Its callback parses every
 * Object/Property node into a RedPackData and then invokes completeCallback. GetRedPackData
 * returns null until that load has filled the dictionary.
 */
using UnityEngine;
using SysUtils;
using System.Collections.Generic;

public class RedPackConfiger
{
    public class RedPackData
    {
        public int type;
        public int numMin;
        public int numMax;
        public int sysNum;
        public int unitPrice;
        public int addPopularValue;
        public int minPackValue;
        public int maxPackValue;
        public string desc;
    }

    private static Dictionary<int, RedPackData> redPacksInfo = new Dictionary<int, RedPackData>();

    public static void Init(System.Action completeCallback)
    {
        // If the asset is missing, the warning is logged and completeCallback still runs, so
        // callers continue with whatever the dictionary already holds.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "red_packet_type"), false, delegate(VarStore param)
        {
            TextAsset RedPackTypeTable = param[0] as TextAsset;
            if (RedPackTypeTable == null)
            {
                LogSystem.LogWarning("EquipStrengthenConfiger::red_packet_type data Error!!");
                if (completeCallback != null)
                {
                    completeCallback();
                }
                return;
            }
            // Entries from an earlier load are discarded, so a reload leaves only the types in the
            // new table.
            redPacksInfo.Clear();
            TinyBinaryXml.TbXmlNode rootNode = TinyBinaryXml.TbXml.Load(RedPackTypeTable.bytes).docNode;
            List<TinyBinaryXml.TbXmlNode> nodes = rootNode.GetNodes("Object/Property");
            for (int i = 0; i < nodes.Count; ++i)
            {
				TinyBinaryXml.TbXmlNode node = nodes[i];
                RedPackData data = new RedPackData();
                data.type = node.GetIntValue("Type", 0);
                data.numMin = node.GetIntValue("NumMin", 0);
                data.numMax = node.GetIntValue("NumMax", 0);
                data.sysNum = node.GetIntValue("SysNum", 0);
                // The XML attribute names differ from the field names: CostSilver fills unitPrice,
                // and AddMin and AddMax fill the pack value range.
                data.unitPrice = node.GetIntValue("CostSilver", 0);
                data.addPopularValue = node.GetIntValue("AddPopularValue", 0);
                data.minPackValue = node.GetIntValue("AddMin", 0);
                data.maxPackValue = node.GetIntValue("AddMax", 0);
                data.desc = node.GetStringValue("desc");
                // When a type appears twice, the later node replaces the earlier one.
                if (!redPacksInfo.ContainsKey(data.type))
                {
                    redPacksInfo.Add(data.type, data);
                }
                else
                {
                    redPacksInfo[data.type] = data;
                }
            }
            // completeCallback runs before the asset is unloaded, and the dictionary is already
            // filled by then.
            if (completeCallback != null)
            {
                completeCallback();
            }
            ResourceManager.UnloadAsset(param);
        }, null);
    }

    public static RedPackData GetRedPackData(int type)
    {
        // An empty dictionary or an unknown type both return null, so callers must check the
        // result.
        if (redPacksInfo == null || redPacksInfo.Count == 0)
        {
            return null;
        }
        if (redPacksInfo.ContainsKey(type))
        {
            return redPacksInfo[type];
        }
        return null;
    }
}
