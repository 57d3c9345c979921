// 存储特殊物品
using ZenvaLor.Interface;

public class SpecialItem
{
	public int id;
    public string itemId;
    public int value;
    public string info;
    public int index;
}

/// <summary>
/// Rows of this record are read into SpecialItem objects; CheckLength is true once at least one row
/// has been loaded.
/// </summary>
class SpecialRecord : Record<SpecialItem>
{
    public SpecialRecord()
        : base("eai_gift_rec", true)
    {
        
    }

    public bool CheckLength
    {
        get { return Data.Count > 0; }
    }

    /// <summary>
    /// Columns are read in a fixed order, 0 to 3: id, itemId, value, then info as a wide string.
    /// </summary>
    protected override void ReadItemData(int row, SpecialItem item, IGameObj record)
    {
        int col = 0;

        record.QueryRecordInt(m_recordName, row, col++, ref item.id);
        record.QueryRecordString(m_recordName, row, col++, ref item.itemId);
        record.QueryRecordInt(m_recordName, row, col++, ref item.value);
        record.QueryRecordStringW(m_recordName, row, col++, ref item.info);
    }
}
