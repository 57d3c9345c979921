/*
 * Holds the exchange shop table in a static dictionary keyed by entry ID. PaserItemExchange
 * empties the table, loads binary XML with TbXml, and builds one ItemExchangeInfoData per
 * "Object/Property" node. GetDataInfo and GetItemExchegefoList read from the table, and
 * CleearItemExchegeInfo empties it. EquipGoodInfo is a separate item type carrying shop slot,
 * count, prices, flags and discount.
 */
using System.Collections.Generic;
using TinyBinaryXml;

/// <summary>
/// 兑换商店  逻辑处理类
/// </summary>
public class EquipGoodInfo : Item
{
    public int index; //位置 index
    public int count;
    public int costMelting;
    public int costDiamond;
    public int buyFlag;
    public int showState;
    public float discount;
}

/// <summary>
/// 兑换的管理器
/// </summary>
public class EquipmenetShopPanelDataManager
{
    #region 单元数据结构

    /// <summary>
    /// 单位的信息
    /// </summary>
    public class ItemExchangeInfoData
    {
        public int ID;
        //服务器类型
        public int ChangeType;
        // 消耗物品 txt
        public string CostItem;
        // 需求物品 txt
        public string NeedItem;
        //奖励 
        public string Award;
        //用量
        public int ItemCount;
        // 道具的品质
        public int ItemQuality;
        //描述
        public string Description;
        /// <summary>
        /// 位置
        /// </summary>
        public int Postion;
        /// <summary>
        /// 是否可以兑换
        /// </summary>
        public int IsBuy;
    }
   
    #endregion
    #region 字典数据

    /// <summary>
    /// 字典列表
    /// </summary>
    private static Dictionary<int, ItemExchangeInfoData> itemExchangeInfo = new Dictionary<int, ItemExchangeInfoData>();
    #endregion
    /// <summary>
    /// 清除兑换列表
    /// </summary>
    public static void CleearItemExchegeInfo()
    {
        itemExchangeInfo.Clear();
    }

    /// <summary>
    /// 得到兑换的列表信息
    /// </summary>
    /// <returns></returns>
    public static List<ItemExchangeInfoData> GetItemExchegefoList()
    {
        // Returns a new list over the current values, so callers can change the list without
        // touching the table, though the entries themselves are shared.
        return new List<ItemExchangeInfoData>(itemExchangeInfo.Values);
    }

    /// <summary>
    /// 得到指定id的兑换
    /// </summary>
    /// <param name="index">ID</param>
    public static ItemExchangeInfoData GetDataInfo(int index)
    {
        // Returns null both for an empty table and for an unknown ID.
        if (itemExchangeInfo == null || itemExchangeInfo.Count == 0)
        {
            return null;
        }

        if (itemExchangeInfo.ContainsKey(index))
        {
            return itemExchangeInfo[index];
        }
        return null;
    }

    /// <summary>
    /// 解析一个兑换
    /// </summary>
    /// <param name="strContent"></param>
    public static void PaserItemExchange(byte[] strContent)
    {
        //清除兑换列表
        itemExchangeInfo.Clear();

        TbXmlDocument xmldoc = TbXml.Load(strContent);
        TbXmlNode rootNode = xmldoc.docNode;
        // Each matching node is one entry. Its attributes are read by name, and numeric ones are
        // converted with UtilTools.IntParse.
        List < TbXmlNode > tbNodes = rootNode.GetNodes("Object/Property");

        //个数大于1,证明有除了根节点以外的子节点
        if (tbNodes != null && tbNodes.Count > 1)
        {
            // With one node or none, the table stays empty because it was cleared above.
            for (int i = 0; i < tbNodes.Count; i++)
            {
                TbXmlNode objNode = tbNodes[i];

                ItemExchangeInfoData data = new ItemExchangeInfoData();
                data.ID = UtilTools.IntParse(objNode.GetStringValue("ID"));
                data.ChangeType = UtilTools.IntParse(objNode.GetStringValue("Type"));
                data.CostItem = objNode.GetStringValue("CostItem");
                data.Award = objNode.GetStringValue("Award");
                data.NeedItem = objNode.GetStringValue("NeedItem");
                data.ItemCount = UtilTools.IntParse(objNode.GetStringValue("ItemCount"));
                data.ItemQuality = UtilTools.IntParse(objNode.GetStringValue("ItemQuality"));
                data.Description = objNode.GetStringValue("Description");

                // A later node with the same ID replaces the earlier one.
                if (!itemExchangeInfo.ContainsKey(data.ID))
                {
                    itemExchangeInfo.Add(data.ID, data);
                }
                else
                {
                    itemExchangeInfo[data.ID] = data;
                }
            }
        }
    }
}
