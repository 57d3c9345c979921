/*
 * Keeps the rows of the "facebook_award_rec" table as FaceBookItemData objects, reading each row's
 * type and status columns in that order, and finds a row by its type value.
 */
using ZenvaLor.Interface;

public class FaceBookItemRecord : Record<FaceBookItemRecord.FaceBookItemData>
{
    #region 结构体

    public class FaceBookItemData
    {
        public int type;
        public int status;//0显示领取，1显示分享，2分享过了
    }

    #endregion

    public FaceBookItemRecord()
        : base("facebook_award_rec", true)
	{

    }

    protected override void ReadItemData(int row, FaceBookItemData item, IGameObj record)
    {
        int j = 0;
        record.QueryRecordInt(m_recordName, row, j++, ref item.type);
        record.QueryRecordInt(m_recordName, row, j++, ref item.status);
    }

    /// <summary>
    /// Scans in order and returns the first row whose type equals index, not the row at that
    /// position; returns null when the list is null, empty or has no match.
    /// </summary>
    public FaceBookItemData QueryMemByName(int index)
    {
        if (m_data == null || m_data.Count == 0)
        {
            return null;
        }

        for (int t = 0; t < m_data.Count; t++)
        {
            if (m_data[t].type == index)
            {
                return m_data[t];
            }
        }
        
        return null;
    }
}
