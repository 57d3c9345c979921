/*
 * Reads the "sub_prop_pack_rec" record table into InscriptionData rows of an id and a level. Data
 * is loaded once in the constructor through QueryData.
 */
using ZenvaLor.Interface;
using UnityEngine;

public class InscriptionRecord : Record<InscriptionRecord.InscriptionData>
{
    public InscriptionRecord()
        : base("sub_prop_pack_rec", true)
    {
        this.QueryData();
    }

    protected override void ReadItemData(int row, InscriptionRecord.InscriptionData item, IGameObj record)
    {
        // Column 0 fills id and column 1 fills lv, so this order must follow the record's column
        // layout.
        int index = 0;
        record.QueryRecordInt(this.m_recordName, row, index++, ref item.id);
        record.QueryRecordInt(this.m_recordName, row, index++, ref item.lv);
    }

    public class InscriptionData
    {
        public int id;
        public int lv;
    }
}
