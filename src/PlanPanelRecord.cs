/*
 * Reads each row of the activity award record into a PlanPanelData, then answers two lookups over
 * the read rows in m_data: one row by its activity and reward, and whether an activity has any
 * reward that can be claimed.
 */
using ZenvaLor.Interface;

/// <summary>
/// 运营活动领奖表 (dynamic_act_award_record)：每行为活动ID、奖励ID、领取状态(GetAwardState)和次数
/// </summary>
public class PlanPanelRecord : Record<PlanPanelRecord.PlanPanelData>
{
    public PlanPanelRecord()
        : base(DataViewRecordNameDefine.GameActiviRecordId, true)
    {
    }

    protected override void ReadItemData(int row, PlanPanelData item, IGameObj record)
    {
        // Columns are read by position: 0 is the activity id, 1 the reward id, 2 the state and 3
        // the count.
        record.QueryRecordInt(m_recordName, row, 0, ref item.id);
        record.QueryRecordInt(m_recordName, row, 1, ref item.award_id);
        record.QueryRecordInt(m_recordName, row, 2, ref item.state);
        record.QueryRecordInt(m_recordName, row, 3, ref item.count);
    }

    /// <summary>
    /// The row of that reward of that activity, or null.
    /// </summary>
    public PlanPanelData QueryMemByName(int id, int award_id)
    {
        // A linear scan, so if two rows share the same pair, the first one wins.
        for (int i = 0; i < m_data.Count; i++)
        {
            if (m_data[i].id == id && m_data[i].award_id == award_id)
            {
                return m_data[i];
            }
        }
        return null;
    }

    /// <summary>
    /// True when a reward of that activity can be claimed.
    /// </summary>
    public bool QueryMemByIdIsRed(int id)
    {
        for (int i = 0; i < m_data.Count; i++)
        {
            // One claimable row of the activity is enough, and rows in other states are passed
            // over.
            if (m_data[i].id == id && m_data[i].state == (int)GetAwardState.ACT_AWARD_STATE_CAN)
            {
                return true;
            }
        }
        return false;
    }

    public class PlanPanelData
    {
        public int id;
        public int award_id;
        public int state;
        public int count;   // 已领取/已购买次数
    }
}
