/*
 * Loads the hiring table from binary XML into a map from level to the required trade level and the
 * item IDs that can be posted. Init replaces the whole map on each call, and GetTradePlaceInfoByLv
 * reads it.
 */
using System.Collections.Generic;

/// <summary>
/// 帮会商行雇佣表 (guild_building_trade_config)：每级一行，解锁的商行等级和可发布的道具
/// </summary>
public class GuildTradeCfgManager
{
    public class TradePlaceData
    {
        /// <summary>
        /// 需要的商行等级
        /// </summary>
        public int UnLock;
        public List<string> itemIdList = new List<string>();
    }

    /// <summary>
    /// Keyed by Level; a repeated level keeps the last row.
    /// </summary>
    public Dictionary<int, TradePlaceData> tradePlaceConfigDic = new Dictionary<int, TradePlaceData>();

    public void Init(byte[] bytes)
    {
        tradePlaceConfigDic.Clear();
        // When no Object/Property nodes are found, the map stays empty after the clear above.
        List<TinyBinaryXml.TbXmlNode> nodes = TinyBinaryXml.TbXml.Load(bytes).docNode.GetNodes("Object/Property");
        if (nodes == null)
        {
            return;
        }
        for (int i = 0; i < nodes.Count; i++)
        {
            TradePlaceData data = new TradePlaceData();
            data.UnLock = nodes[i].GetIntValue("UnLock", 0);
            // Any empty entries from the split are dropped, so an empty ItemID gives an empty
            // list.
            string[] items = UtilTools.Split(nodes[i].GetStringValue("ItemID"), ',');
            for (int j = 0; j < items.Length; j++)
            {
                if (!string.IsNullOrEmpty(items[j]))
                {
                    data.itemIdList.Add(items[j]);
                }
            }
            // A row without Level is stored under level 0.
            tradePlaceConfigDic[nodes[i].GetIntValue("Level", 0)] = data;
        }
    }

    /// <summary>
    /// Returns null for a level that has no row.
    /// </summary>
    public TradePlaceData GetTradePlaceInfoByLv(int lv)
    {
        TradePlaceData data;
        tradePlaceConfigDic.TryGetValue(lv, out data);
        return data;
    }
}
