/*
 * Mirrors the "cooldown_rec" record as rows of cooldown type, start time and end time in
 * milliseconds. Lookups scan the rows linearly by type and return seconds; an unknown type gives
 * 0.
 */
using UnityEngine;
using ZenvaLor.Interface;

public class SkillCDData
{
    // 冷却时间类型ID，对应skill_define.xml中的cooldown_type的值。
    public int miCooldownType;
    // 技能CD开始时间（单位：毫秒）
    public long mlStartTime;
    // 技能CD结束时间（单位：毫秒）
    public long mlEndTime;

    public float GetSkillCd()
    {
        long time = GameDefine.ServerNowTicks();
        long ltime = mlEndTime - time;
        // Remaining seconds. For example, an end of 15000 with server time 12500 gives 2.5. After
        // expiry the result is negative, so callers test for a value above 0.
        float _cdtime = (float)ltime / 1000;
        return _cdtime;
    }

    public float GetSkillTotalCd()
    {
        // The full duration in seconds, independent of the current time.
        float _totalcdtime = (float)(mlEndTime - mlStartTime) / 1000;
        return _totalcdtime;
    }
}

public class SkillCDRecord : Record<SkillCDData>
{
    public SkillCDRecord() : base("cooldown_rec") { }

    protected override void ReadItemData(int row, SkillCDData item, IGameObj record)
    {
        int col = 0;
        // Columns are read in record order 0, 1, 2, so this order must match the record's layout.
        record.QueryRecordInt(m_recordName, row, col++, ref item.miCooldownType);
        record.QueryRecordInt64(m_recordName, row, col++, ref item.mlStartTime);
        record.QueryRecordInt64(m_recordName, row, col++, ref item.mlEndTime);
    }

    public float GetSkillCd(int iCooldownType)
    {
        SkillCDData item = QuerySkillCDID(iCooldownType);
        if (item == null)
            return 0;
        return item.GetSkillCd();
    }

    public float GetSkillTotalCd(int iCooldownType)
    {
        SkillCDData item = QuerySkillCDID(iCooldownType);
        if (item == null)
            return 0;
        return item.GetSkillTotalCd();
    }

    /// <summary>
    /// Returns the first row with the given type, or null when there are no rows or none matches.
    /// </summary>
    public SkillCDData QuerySkillCDID(int iCooldownType)
    {
        if (m_data == null || m_data.Count == 0)
            return null;
        int count = m_data.Count;
        for (int i = 0; i < count; ++i)
        {
            if (m_data[i].miCooldownType == iCooldownType)
                return m_data[i];
        }

        return null;
    }
}
