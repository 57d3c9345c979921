/*
 * Holds the rows of "friend_apply_rec" as FriendApplyMemData, filled column by column in field
 * order and queried once at construction.
 */
using ZenvaLor.Interface;

public class FriendApplyRecord : Record<FriendApplyRecord.FriendApplyMemData>
{
    #region 结构体

    public class FriendApplyMemData
    {
        public string uid;
        public string name;
        public int level;
        public int nation;
        public int job;
        public int sex;
        public int battleAbility;
        public string guildName;
        public int applyType;//申请管理类型 0好友，1帮会
    }

    // applyType values: 0 a friend request, 1 the other kind (the tipper's enemy flag, tab 1).
    public class ApplyMemType
    {
        public const int Friend = 0;
        public const int Enemy = 1;
    }

    #endregion

    /// <summary>
    /// QueryData runs in the constructor, so rows are loaded as soon as the record exists.
    /// </summary>
    public FriendApplyRecord()
        : base("friend_apply_rec", true)
	{
        QueryData();
    }

    protected override void ReadItemData(int row, FriendApplyMemData item, IGameObj record)
    {
        int j = 0;
        // Column index j follows field order, so a new column must be read at its matching
        // position; uid uses QueryRecordString, while the name fields use QueryRecordStringW.
        record.QueryRecordString(m_recordName, row, j++, ref item.uid);
        record.QueryRecordStringW(m_recordName, row, j++, ref item.name);
        record.QueryRecordInt(m_recordName, row, j++, ref item.level);
        record.QueryRecordInt(m_recordName, row, j++, ref item.nation);
        record.QueryRecordInt(m_recordName, row, j++, ref item.job);
        record.QueryRecordInt(m_recordName, row, j++, ref item.sex);
        record.QueryRecordInt(m_recordName, row, j++, ref item.battleAbility);
        record.QueryRecordStringW(m_recordName, row, j++, ref item.guildName);
        record.QueryRecordInt(m_recordName, row, j++, ref item.applyType);//申请管理类型 0好友，1帮会
    }
}
