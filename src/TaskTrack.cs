/*
 * Turns changes to the task record into three notifications: Init subscribes OnTaskChanged to the
 * record, which keeps only main quests, maps the change to NEW, UPDATE or COMPLETE and hands it to
 * Notify, which calls every callback registered for that mode. Callbacks live in a static per-mode
 * table, so they can be registered before Init, but nothing fires until Init runs.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 主线任务跟踪：监听任务表，主线任务新接、进度变化、完成时通知注册者
/// </summary>
public class TaskTrack
{
    public enum TaskMode
    {
        NEW,
        UPDATE,
        COMPLETE,
    }

    private static Dictionary<TaskMode, List<Action<TaskItemData>>> mCallBacks = new Dictionary<TaskMode, List<Action<TaskItemData>>>();
    private static bool mbInited = false;

    /// <summary>
    /// Registers on the task record once; later calls do nothing.
    /// </summary>
    public static void Init()
    {
        if (mbInited)
        {
            return;
        }
        mbInited = true;
        Instance.Get<TaskRecord>().RegistCallback(OnTaskChanged);
    }

    public static void RegistTaskCallBack(TaskMode mode, Action<TaskItemData> callBack)
    {
        List<Action<TaskItemData>> list;
        if (!mCallBacks.TryGetValue(mode, out list))
        {
            list = new List<Action<TaskItemData>>();
            mCallBacks.Add(mode, list);
        }
        // Null and already registered callbacks are ignored, so registering twice still calls
        // once; the mode's list is created either way.
        if (callBack != null && !list.Contains(callBack))
        {
            list.Add(callBack);
        }
    }

    public static void UnRegistTaskCallBack(TaskMode mode, Action<TaskItemData> callBack)
    {
        List<Action<TaskItemData>> list;
        if (mCallBacks.TryGetValue(mode, out list))
        {
            // Removing a callback that is not registered does nothing.
            list.Remove(callBack);
        }
    }

    /// <summary>
    /// Only main quests are tracked. A finished quest reports COMPLETE, a new row NEW, a changed
    /// row UPDATE.
    /// </summary>
    private static void OnTaskChanged(RecordMode mode, Record<TaskItemData> rec, TaskItemData item, int row)
    {
        if (item == null || (TaskType.Type)TaskManager.GetTaskTypeById(item.taskNo) != TaskType.Type.MAIN)
        {
            return;
        }
        // Finished wins: a row added already finished reports only COMPLETE, never NEW; any other
        // record mode reports nothing.
        if (item.isFinished && (mode == RecordMode.ADD || mode == RecordMode.UPDATE))
        {
            Notify(TaskMode.COMPLETE, item);
        }
        else if (mode == RecordMode.ADD)
        {
            Notify(TaskMode.NEW, item);
        }
        else if (mode == RecordMode.UPDATE)
        {
            Notify(TaskMode.UPDATE, item);
        }
    }

    private static void Notify(TaskMode mode, TaskItemData item)
    {
        List<Action<TaskItemData>> list;
        if (!mCallBacks.TryGetValue(mode, out list))
        {
            return;
        }
        // A copy, so a callback may unregister itself.
        List<Action<TaskItemData>> calls = new List<Action<TaskItemData>>(list);
        for (int i = 0; i < calls.Count; i++)
        {
            calls[i](item);
        }
    }
}
