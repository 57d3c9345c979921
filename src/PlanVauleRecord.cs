/*
 * Reads each row of the activity count record into an id and count pair, from columns 0 and 1.
 * QueryMemById finds a row by activity id with a linear scan.
 */
using ZenvaLor.Interface;

/// <summary>
/// 运营活动计数表 (dynamic_act_unlock_count_record)：每行为活动ID和计数
/// </summary>
public class PlanVauleRecord : Record<PlanVauleRecord.PlanVauleData>
{
    public PlanVauleRecord()
        : base(DataViewRecordNameDefine.GameActiviVauleRecordId, true)
    {
    }

    protected override void ReadItemData(int row, PlanVauleData item, IGameObj record)
    {
        record.QueryRecordInt(m_recordName, row, 0, ref item.id);
        record.QueryRecordInt(m_recordName, row, 1, ref item.count);
    }

    /// <summary>
    /// The row of that activity id, or null.
    /// </summary>
    public PlanVauleData QueryMemById(int id)
    {
        if (m_data == null)
        {
            // Null until any data has been read. With duplicate ids, the first row wins.
            return null;
        }
        for (int i = 0; i < m_data.Count; i++)
        {
            if (m_data[i].id == id)
            {
                return m_data[i];
            }
        }
        return null;
    }

    public class PlanVauleData
    {
        public int id;
        public int count;
    }
}
