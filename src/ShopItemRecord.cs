/*
 * Wraps the "shop_buy_item_record" record: ReadItemData fills each ShopItemData from a row's id,
 * itemCount and itemTotal columns, and QueryMemByName looks up a row by its id.
 */
using ZenvaLor.Interface;
using System;
public class ShopItemRecord : Record<ShopItemRecord.ShopItemData>
{
    public ShopItemRecord()
        : base("shop_buy_item_record", true)
    {
        this.QueryData();
    }

    protected override void ReadItemData(int row, ShopItemRecord.ShopItemData item, IGameObj record)
    {
        // column advances after each read, so the three queries take columns 0, 1 and 2.
        int column = 0;
        record.QueryRecordString(base.m_recordName, row, column++, ref item.id);
        record.QueryRecordInt(base.m_recordName, row, column++, ref item.itemCount);
        record.QueryRecordInt(base.m_recordName, row, column++, ref item.itemTotal);
    }

    /// <summary>
    /// Linear scan over m_data that returns the first entry whose id equals name, or null when the
    /// list is null, empty or has no match.
    /// </summary>
    public ShopItemRecord.ShopItemData QueryMemByName(string name)
    {
        if (this.m_data == null || this.m_data.Count == 0)
        {
            return null;
        }
        for (int i = 0; i < this.m_data.Count; i++)
        {
            if (this.m_data[i].id.Equals(name))
            {
                return this.m_data[i];
            }
        }
        return null;
    }

    public class ShopItemData
    {
        public string id;

        public int itemCount;

        public int itemTotal;
    }
}
