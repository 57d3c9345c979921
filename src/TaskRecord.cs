/*
 * Mirrors the server's "QuestRecord" table as a list of TaskItemData, one object per row. The
 * on_record_* callbacks keep m_data index-aligned with the server rows, read columns through
 * ReadItemData and forward each change through SendCallFunc. They also register or remove CheckPos
 * entries as tasks start or finish. A single callback set by RegistTaskFinish fires when an update
 * turns a running task finished. Query helpers filter rows by task id, criteria type or task type,
 * and GetTaskFormatString fills a task's description with its progress values.
 */
using System.Collections.Generic;
using System;

public class TaskRecord : Record<TaskItemData>
{
    /// <summary>
    /// When ReadItemData reads this task with status 2, it makes the plugin guide-over call.
    /// </summary>
    public const int guideEndTaskId = 107009;

    /// <summary>
    /// Scratch list of name/count pairs, cleared at the start of each TaskFormatData call.
    /// </summary>
    private List<TaskFomat> ls = new List<TaskFomat>();
    /// <summary>
    /// Holds only one subscriber; registering again replaces the previous one.
    /// </summary>
    private Action<TaskItemData> mCallFunc;

    public TaskRecord()
        : base("QuestRecord", true)
    {
    }

    /// <summary>
    /// Linear scan that returns the first row with a matching taskNo and skips null rows. It
    /// returns null when nothing matches.
    /// </summary>
    public TaskItemData GetTaskById(int id)
    {
        for(int i =0; i < Data.Count; i++)
        {
            TaskItemData data = Data[i];
            if(data != null)
            {
                if(data.taskNo == id)
                {
                    return data;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Keeps the rows whose configured CriteriaType equals type. A row with no TaskVo config is
    /// logged and skipped.
    /// </summary>
    public List<TaskItemData> GetCriteriaTypeTasks(TaskType.SubType type)
    {
        List<TaskItemData> tasks = new List<TaskItemData>();
        for (int i = 0; i < Data.Count; i++)
        {
            TaskItemData data = Data[i];
            TaskVo taskvo = TaskManager.GetTaskById(data.taskNo);
            if( taskvo == null  )
            {
                LogSystem.LogWarning("no task:", data.taskNo.ToString());
                continue;
            }
            if (data != null)
            {
                if ((int)type == taskvo.CriteriaType)
                {
                    tasks.Add(data);
                }
            }
        }

        return tasks;
    }

    public override void Destory()
    {
        mCallFunc = null;
        base.Destory();
    }

    /// <summary>
    /// True when the record holds at least one task of type BATTLE.
    /// </summary>
    public bool IsBattleTasking()
    {
        List<TaskItemData> quests = GetTaskList(TaskType.Type.BATTLE);
        return quests.Count > 0;
    }

    /// <summary>
    /// The task type comes from TaskManager.GetTaskTypeById, not from the row itself.
    /// </summary>
    public List<TaskItemData> GetTaskList(TaskType.Type type)
    {
        List<TaskItemData> tasks = new List<TaskItemData>();

        for (int i = 0; i < Data.Count; i++)
        {
            TaskItemData data = Data[i];
            if (data != null)
            {
                if ((int)type == TaskManager.GetTaskTypeById(data.taskNo))
                {
                    tasks.Add(data);
                }
            }
        }

        return tasks;
    }

    public void RegistTaskFinish(Action<TaskItemData> callFunction)
    {
        mCallFunc = callFunction;
    }

    public void UnRegistTaskFinish()
    {
        mCallFunc = null;
    }

    /// <summary>
    /// 判断一个任务是否完成
    /// </summary>
    /// <param name="taskId"></param>
    public bool CheckFinished(int taskId)
    {
        // An id that is not in the record counts as not finished.
        TaskItemData data = GetTaskById(taskId);

        if (data != null)
        {
            return data.isFinished;
        }

        return false;
    }

    /// <summary>
    /// Also clears CheckPosManager, so position checks do not outlive the rows they came from.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        CheckPosManager.Clear();
    }

    /// <summary>
    /// Reads nRows rows starting at nRow and appends them; they are not inserted at nRow. A row
    /// index at or past the server's row count is logged and skipped. For example, nRow 3, nRows 2
    /// and count 5 read rows 3 and 4.
    /// </summary>
    public override void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        ZenvaLor.Interface.IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        int count = player.GetRecordRows(m_recordName);
        for (int i = 0; i < nRows; i++)
        {
            int currRow = nRow + i;
            if (currRow < count)
            {
                TaskItemData taskdata = new TaskItemData();
                ReadItemData(currRow, taskdata, player);
                m_data.Add(taskdata);
                //更新显示
                SendCallFunc(RecordMode.ADD, this, taskdata, currRow);

                // Only running tasks register a CheckPos when they arrive.
                if (taskdata.isRuning)
                {
                    CheckPosManager.CheckIsAdd(taskdata.taskNo);
                }
            }
            else
            {
                LogSystem.LogWarning("Server Task Data Error : Task Record Row is ", count, " but Current Row is ", currRow);
            }
        }
    }
    /// <summary>
    /// Out-of-range rows are logged and left alone. The REMOVE notice goes out before the CheckPos
    /// is dropped.
    /// </summary>
    public override void on_record_remove_row(string strRecordName, int nRow)
    {
        int count = Instance.Get<Game>().mGameClient.GetCurrentPlayer().GetRecordRows(strRecordName);
        if (nRow >= 0 && nRow <= count && nRow < m_data.Count)
        {
            TaskItemData taskdata = m_data[nRow];
            m_data.RemoveAt(nRow);
            SendCallFunc(RecordMode.REMOVE, this, taskdata, nRow);
            CheckPosManager.CheckIsRemove(taskdata.taskNo);
        }
        else
        {
            LogSystem.LogWarning("Server Task Data Error : Local TaskData Length is ", m_data.Count, "but Current Row is ", nRow);
        }
    }

    /// <summary>
    /// Notifies with null data and row -1, since a clear concerns no single row.
    /// </summary>
    public override void on_record_clear(string strRecordName)
    {
        Clear();
        SendCallFunc(RecordMode.CLEAR, this, null, -1);
    }

    /// <summary>
    /// Re-reads the whole row whatever column changed. The previous isRuning is captured first, so
    /// a change such as status 1 to 2 is seen as running-to-finished: that fires mCallFunc and
    /// drops the CheckPos. Every change then sends UPDATE.
    /// </summary>
    public override void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        ZenvaLor.Interface.IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        int count = player.GetRecordRows(m_recordName);
        if (nRow >= 0 && nRow <= count && nRow < m_data.Count)
        {
            TaskItemData taskdata = m_data[nRow];
            bool wasRuning = taskdata.isRuning;
            ReadItemData(nRow, taskdata, player);
            //更新显示
            if (wasRuning && taskdata.isFinished)
            {
                if (mCallFunc != null)
                {
                    mCallFunc(taskdata);
                }
                CheckPosManager.CheckIsRemove(taskdata.taskNo);
            }
            SendCallFunc(RecordMode.UPDATE, this, m_data[nRow], nRow);
        }
        else
        {
            LogSystem.LogWarning("Server Task Data Error : Local TaskData Length is ", m_data.Count, "but Current Row is ", nRow);
        }
    }

    /// <summary>
    /// Column layout: 0 taskNo, 1 status, 2 curProgress, 3 totalProgress, 4 star, 5 free, 6 isNew,
    /// 8 nation, 10 param. Columns 7 and 9 are skipped by the ++idx lines.
    /// </summary>
    protected override void ReadItemData(int row, TaskItemData data, ZenvaLor.Interface.IGameObj record)
    {
        int idx = 0;
        record.QueryRecordInt(m_recordName, row, idx++, ref data.taskNo);
        record.QueryRecordInt(m_recordName, row, idx++, ref data.status);
        record.QueryRecordString(m_recordName, row, idx++, ref data.curProgress);
        record.QueryRecordString(m_recordName, row, idx++, ref data.totalProgress);
        record.QueryRecordInt(m_recordName, row, idx++, ref data.star);
        record.QueryRecordInt(m_recordName, row, idx++, ref data.free);
        record.QueryRecordInt(m_recordName, row, idx++, ref data.isNew);
        ++idx;
        record.QueryRecordInt(m_recordName, row, idx++, ref data.nation);
        ++idx;
        record.QueryRecordString(m_recordName, row, idx++, ref data.param);

        if (data.taskNo == guideEndTaskId && data.status == 2)
        {
            SnailPluginsUtils.getInstance.AnysdkCallGuideOverFunction();
        }
    }
    /// <summary>
    /// 格式化任务描述
    /// </summary>
    /// <param name="taskvo"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public string GetTaskFormatString(TaskVo taskvo, TaskItemData data)
    {
        // Format type 1 fills placeholders from TaskFormatData, and type 2 puts the raw progress
        // strings into {0} and {1}. Any other type returns the plain description. If string.Format
        // throws, the unformatted text is returned.
        string result = string.Empty;
        int formatType = taskvo.FormatType;
        if (formatType == 1)
        {
            result = TaskManager.GetString(taskvo.SimpleDesc.ToString());
            string[] param = TaskFormatData(data.curProgress, data.totalProgress, data.nation);
            try
            {
                result = string.Format(result, param);
            }
            catch (Exception)
            {
                result = TaskManager.GetString(taskvo.SimpleDesc.ToString());
            }
        }
        else if( formatType == 2 )
        {
            result = TaskManager.GetString(taskvo.SimpleDesc.ToString());
            try
            {
                result = string.Format(result, data.curProgress, data.totalProgress);
            }
            catch (Exception)
            {
                result = TaskManager.GetString(taskvo.SimpleDesc.ToString());
            }
        }
        else
        {
            result = TaskManager.GetString(taskvo.SimpleDesc.ToString());
        }
       
        return result;
    }

    /// <summary>
    /// 处理任务描述格式
    /// </summary>
    /// <param name="cur"></param>
    /// <param name="total"></param>
    /// <returns>数据改为 string数组</returns>
    string[] TaskFormatData(string cur, string total, int nation)
    {
        // Example: cur "a,3;b,1" and total "a,5;b,2" give seven slots: [name(a), "3", "5",
        // name(b), "1", "2", nation]. A total entry with no matching cur name fills nothing, so
        // the nation moves up; if only a matched, it sits at index 3 and the last three slots stay
        // null.
        string[] curs = cur.Split(new char[] { ';' });
        string[] totals = total.Split(new char[] { ';' });
        ls.Clear();

        for (int a = 0; a < curs.Length; a++)
        {
            string temp = curs[a];
            string[] curr = temp.Split(new char[] { ',' });
            // Cur entries that do not split into exactly two parts are dropped.
            if (curr.Length == 2)
            {
                ls.Add(new TaskFomat(curr[0], curr[1]));
            }
        }
        int file = 0;
        string[] result = new string[totals.Length * 3 + 1];

        for (int a = 0; a < totals.Length; a++)
        {
            string temp = totals[a];
            string[] totalArr = temp.Split(new char[] { ',' });

            foreach (TaskFomat fm in ls)
            {
                if (totalArr[0] == fm.name)
                {
                    result[file++] = TextManager.GetNameString(fm.name);
                    result[file++] = fm.num;
                    result[file++] = totalArr[1];
                    break;
                }
            }
        }

        result[file] = NationData.GetNationName(nation);

        return result;
    }

    /// <summary>
    /// 完成任务
    /// </summary>
    public void CommitGuildTask()
    {
        // Submits the task of the CheckPos the player is currently in, together with its NPC id.
        // Nothing is sent when there is none.
        CheckPos node = CheckPosManager.NowEnterCheckPos();
        if (node != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, TASK_CLIENT_SECOND.SUBMIT, node.taskId, node.npcID);
        }
    }
}

/// <summary>
/// One row of the quest record, filled in column order by TaskRecord.ReadItemData.
/// </summary>
public class TaskItemData
{
    public int taskNo;
    public int status;
    public string curProgress;
    public string totalProgress;
    public int isNew;
    public string param;
    public int star;
    public int free;
    public int nation;

    /// <summary>
    /// 任务正在进行
    /// </summary>
    public bool isRuning
    {
        get
        {
            // Status values 1, 3 and 5 count as running. Any value outside both this set and the
            // finished set, such as 0, is neither.
            return status == 1 || status == 3 || status == 5;
        }
    }

    /// <summary>
    /// 任务已经完成
    /// </summary>
    public bool isFinished
    {
        get
        {
            // Status values 2 and 4 count as finished.
            return status == 2 || status == 4;
        }
    }

    /// <summary>
    /// New 为已经接取过了
    /// </summary>
    public bool New
    {
        get
        {
            // True only when isNew is 0.
            return isNew == 0;
        }
    }

    /// <summary>
    /// 战场类型
    /// </summary>
    public enum NationTaskType
    {
        SELF = 0,
        EMENY = 1
    }

}

/// <summary>
/// A name/count pair parsed from one curProgress entry in TaskRecord.TaskFormatData.
/// </summary>
class TaskFomat
{
    public string name;
    public string num;

    public TaskFomat(string name, string num)
    {
        this.name = name;
        this.num = num;
    }
}
