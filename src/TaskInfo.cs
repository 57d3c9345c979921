/*
 * Reads a row of the configuration record into a TaskInfo, taking its maximum execution count from
 * the first column.
 */
using System;

public class TaskInfo
{
    public Int32 ExecMaxCount;         //最大执行次数
}


public class TaskApplyRecord : Record<TaskInfo>
{
    public TaskApplyRecord()
        : base("QuestFestivalConfigRecord", true)
    {
        QueryData();
    }

    protected override void ReadItemData(int row, TaskInfo info, ZenvaLor.Interface.IGameObj record)
    {
        Int32 i = 0;
        // Column index starts at 0; i++ advances it for any later columns.
        record.QueryRecordInt(m_recordName, row, i++, ref info.ExecMaxCount);
    }
}
