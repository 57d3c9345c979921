using ZenvaLor.Interface;

/// <summary>
/// 组队表 (team_rec)：每行为一个队员
/// </summary>
public class TeamMemRecord : Record<TeamMemRecord.TeamMemData>
{
    public TeamMemRecord()
        : base(DataViewRecordNameDefine.TeamRecordId, true)
    {
        QueryData();
    }

    protected override void ReadItemData(int row, TeamMemData item, IGameObj record)
    {
        // 0 uid, 1 name, 2 level, 3 country, 4 job, 5 sex, 6 battle ability, 8 duty (1 leader),
        // 9 scene, 10 x, 11 z, 18 online (0 offline): the columns TeamMember reads, and the place
        // of the teammate.
        record.QueryRecordString(m_recordName, row, 0, ref item.uid);
        record.QueryRecordStringW(m_recordName, row, 1, ref item.memName);
        record.QueryRecordInt(m_recordName, row, 2, ref item.level);
        record.QueryRecordInt(m_recordName, row, 3, ref item.country);
        record.QueryRecordInt(m_recordName, row, 4, ref item.job);
        record.QueryRecordInt(m_recordName, row, 5, ref item.sex);
        record.QueryRecordInt(m_recordName, row, 8, ref item.teamDuty);
        record.QueryRecordInt(m_recordName, row, 9, ref item.roleSceneId);
        record.QueryRecordFloat(m_recordName, row, 10, ref item.posX);
        record.QueryRecordFloat(m_recordName, row, 11, ref item.posY);
        record.QueryRecordInt(m_recordName, row, 18, ref item.online);
    }

    /// <summary>
    /// The member of that name, or null.
    /// </summary>
    public TeamMemData QueryMemByName(string name)
    {
        for (int i = 0; i < m_data.Count; i++)
        {
            if (m_data[i].memName == name)
            {
                return m_data[i];
            }
        }
        return null;
    }

    public class TeamMemData
    {
        public string uid = string.Empty;
        public string memName = string.Empty;
        public int level;
        public int country;
        public int job;
        public int sex;
        public int teamDuty;        // 1 队长
        public int roleSceneId;     // 所在场景
        public float posX;          // 所在位置
        public float posY;
        public int online = 1;      // 0 离线
    }
}
