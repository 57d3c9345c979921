/*
 * Holds rows of the "capital_rec" record as MoenyDataInfo entries; the constructor passes the
 * record name to the base Record and then calls QueryData.
 */
using ZenvaLor.Interface;
public class MoneyDataRecord : Record<MoneyDataRecord.MoenyDataInfo>
{
    public MoneyDataRecord()
        : base("capital_rec", true)
    {
        this.QueryData();
    }

    protected override void ReadItemData(int row, MoneyDataRecord.MoenyDataInfo item, IGameObj record)
    {
    }

    public class MoenyDataInfo
    {
        public string id;

        public string itemType;

        public long itemNum;
    }
}
