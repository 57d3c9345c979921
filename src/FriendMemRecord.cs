/*
 * Holds the rows of "friend_rec" as FriendMemData; it has the same nine-column layout as the apply
 * record, except that the last column is online status instead of apply type.
 */
using ZenvaLor.Interface;

public class FriendMemRecord : Record<FriendMemRecord.FriendMemData>
{
    #region 结构体

    public class FriendMemData
    {
        public string uid;
        public string name;
        public int level;
        public int nation;
        public int job;
        public int sex;
        public int battleAbility;
        public string guildName;
        public int online;//在线掉线状态1在线，0不在线
    }

    #endregion

    /// <summary>
    /// QueryData runs in the constructor, so rows are loaded on creation.
    /// </summary>
    public FriendMemRecord()
        : base("friend_rec", true)
	{
        QueryData();
    }

    protected override void ReadItemData(int row, FriendMemData item, IGameObj record)
    {
        // Columns are read in field order through j; online is the ninth column, at index 8.
        int j = 0;
        record.QueryRecordString(m_recordName, row, j++, ref item.uid);
        record.QueryRecordStringW(m_recordName, row, j++, ref item.name);
        record.QueryRecordInt(m_recordName, row, j++, ref item.level);
        record.QueryRecordInt(m_recordName, row, j++, ref item.nation);
        record.QueryRecordInt(m_recordName, row, j++, ref item.job);
        record.QueryRecordInt(m_recordName, row, j++, ref item.sex);
        record.QueryRecordInt(m_recordName, row, j++, ref item.battleAbility);
        record.QueryRecordStringW(m_recordName, row, j++, ref item.guildName);
        record.QueryRecordInt(m_recordName, row, j++, ref item.online);
    }
}
