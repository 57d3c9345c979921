/// <summary>
/// Holds one row of a guild record (a wide string, a name and a button-state int) and four
/// Record&lt;GiftData&gt; readers that differ only in record name. Each constructor calls QueryData
/// at once, and ReadItemData reads columns 0, 1 and 2 into dataStr, name and btnType. The join and
/// receive readers also define BtnType enums naming the values stored in btnType.
/// </summary>
public class GiftData
{
    public string dataStr;
    public string name;
    public int btnType;
}

class JoinGiftApplyRecord : Record<GiftData>
{
    public JoinGiftApplyRecord() : base("guild_join_record_rec", true)
    {
        QueryData();
    }

    protected override void ReadItemData(int row, GiftData item, ZenvaLor.Interface.IGameObj record)
    {
        // index++ steps through the columns in order, so reordering these calls changes which
        // column fills which field.
        int index = 0;
        record.QueryRecordStringW(m_recordName, row, index++, ref item.dataStr);
        record.QueryRecordString(m_recordName, row, index++, ref item.name);
        record.QueryRecordInt(m_recordName, row, index++, ref item.btnType);
    }

    public enum BtnType
    {
        hasBtn = 0,
        hadSend = 1,
        hadWelcome = 2,
    }
}

class ReceiveGiftApplyRecord : Record<GiftData>
{
    public ReceiveGiftApplyRecord() : base("guild_receive_record_rec", true)
    {
        QueryData();
    }

    protected override void ReadItemData(int row, GiftData item, ZenvaLor.Interface.IGameObj record)
    {
        int index = 0;
        record.QueryRecordStringW(m_recordName, row, index++, ref item.dataStr);
        record.QueryRecordString(m_recordName, row, index++, ref item.name);
        record.QueryRecordInt(m_recordName, row, index++, ref item.btnType);
    }

    public enum BtnType
    {
        receiveBtn = 0,
        hadReceive = 1,
        hadSend = 2,
        hadThank = 3,
        twoBtn = 4,
    }
}

class SendGiftApplyRecord : Record<GiftData>
{
    public SendGiftApplyRecord() : base("guild_send_record_rec", true)
    {
        QueryData();
    }

    protected override void ReadItemData(int row, GiftData item, ZenvaLor.Interface.IGameObj record)
    {
        int index = 0;
        record.QueryRecordStringW(m_recordName, row, index++, ref item.dataStr);
        record.QueryRecordString(m_recordName, row, index++, ref item.name);
        record.QueryRecordInt(m_recordName, row, index++, ref item.btnType);
    }
}

class OtherGiftApplyRecord : Record<GiftData>
{
    public OtherGiftApplyRecord() : base("guild_others_record_rec", true)
    {
        QueryData();
    }

    protected override void ReadItemData(int row, GiftData item, ZenvaLor.Interface.IGameObj record)
    {
        int index = 0;
        record.QueryRecordStringW(m_recordName, row, index++, ref item.dataStr);
        record.QueryRecordString(m_recordName, row, index++, ref item.name);
        record.QueryRecordInt(m_recordName, row, index++, ref item.btnType);
    }
}
