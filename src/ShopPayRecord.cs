/*
 * Wraps the "first_pay_record" record, whose rows carry only a string id; QueryMemByName returns
 * the first row with a given id.
 */
using ZenvaLor.Interface;
using System;
public class ShopPayRecord : Record<ShopPayRecord.ShopPayData>
{
    public ShopPayRecord()
        : base("first_pay_record", true)
    {
        this.QueryData();
    }

    protected override void ReadItemData(int row, ShopPayRecord.ShopPayData item, IGameObj record)
    {
        int num = 0;
        // Only column 0 is read, into id.
        record.QueryRecordString(base.m_recordName, row, num++, ref item.id);
    }

    /// <summary>
    /// Returns null for a null or empty list and also when no entry's id equals name.
    /// </summary>
    public ShopPayRecord.ShopPayData QueryMemByName(string name)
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

    public class ShopPayData
    {
        public string id;
    }
}
