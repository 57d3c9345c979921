/*
 * Tracks map points tied to tasks and runs a callback whenever the player's role moves into or out
 * of range of one. Task events call CheckIsAdd or CheckIsRemove. These build CheckPos entries
 * either from data in a task's description or from guild-task NPC positions, and store them in one
 * static list. CheckHadTimer then starts a single repeating 0.5-second timer. Its handler compares
 * the role's 2D distance with each entry in the current scene and runs the entry's callback only
 * when the inside/outside state changes. The use-item and gather callbacks show or hide a use
 * button on the main view panel and send a quest message when it is pressed; the guild callback
 * opens a dialogue. Non-guild entries are dropped once their task is finished, and an empty list
 * makes Clear stop the timer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class CheckPosManager  
{
    /// <summary>
    /// Matches the signature of OnUsePropsSure and OnGatherFinished, which are handed to the main
    /// panel's TaskUseItem as the press handler.
    /// </summary>
    public delegate void TaskUseItemFunc(TaskItemData taskvo, string itemId, int min, int max);
    private const string CHECKPOSTIMEKEY = "CheckPosTimeKey";

    /// <summary>
    /// Shared by every static method here and by the timer handler; it is never locked, so it is
    /// only touched on one thread.
    /// </summary>
    static List<CheckPos> list = new List<CheckPos>();
    /// <summary>
    /// 教头任务检测
    /// </summary>
    public static void CheckIsAdd(int taskId)
    {
        TaskVo taskvo = TaskManager.GetTaskById(taskId);
        if (taskvo != null)
        {
            // CriteriaType values 6 and 26 take the use-item path and 10 takes the gather path;
            // any other value adds nothing.
            if (taskvo.CriteriaType == 6 || taskvo.CriteriaType == 26)
            {
                OnUseItemAddChecks(taskvo);
                CheckHadTimer();
            }
            else if (taskvo.CriteriaType == 10)
            {
                OnGatherAddChecks(taskvo);
                CheckHadTimer();
            }
        }
    }

    /// <summary>
    /// 任务检测
    /// </summary>
    public static void CheckIsRemove(int taskId)
    {
        // A guild entry carries taskId 0 until OnReachTargetPos copies a task number into it, so
        // only after that can it be found here. Removing a guild entry rebuilds guild checks so
        // that guild NPCs missing from the list get entries again.
        CheckPos check = GetCheckPos(taskId);
        if (check != null)
        {
            Remove(check);
            if (check.type == TaskType.Type.GUILD)
            {
                CheckIsAdd(TaskType.Type.GUILD);
            }
        }
    }

    public static void CheckIsAdd(TaskType.Type taskType)
    {
        if (taskType == TaskType.Type.GUILD)
        {
            GuildTaskVo[] taskList = TaskManager.GetGuildTaskList();
            for (int i = 0; i < taskList.Length; i++)
            {
                // Guild entries are keyed by NPC id, so an NPC already present is skipped. The
                // timer check follows each new entry.
                if (!ContainsNpc(taskList[i].npcID))
                {
                    OnAddGuildCheck(taskList[i]);
                    CheckHadTimer();
                }
            }
        }
    }

    public static void RemoveCheck(TaskType.Type taskType)
    {
        if (list.Count < 1)
        {
            return;
        }
        if (taskType == TaskType.Type.GUILD)
        {
            GuildTaskVo[] taskList = TaskManager.GetGuildTaskList();
            for (int i = 0; i < taskList.Length; i++)
            {
                // RemoveNpc drops only the first entry for each NPC id.
                RemoveNpc(taskList[i].npcID);
            }
        }
    }

    static void OnAddGuildCheck(GuildTaskVo guildVo)
    {
        string stationId = string.Empty;
        // The station scene follows the player's nation: 1 uses qiStationId, 2 uses chuStationId,
        // and any other value leaves it empty. Guild points are therefore tested only while the
        // current scene id equals that string.
        if (GameSceneManager.iNation == 1)
        {
            stationId = GameSceneManager.qiStationId.ToString();
        }
        else if (GameSceneManager.iNation == 2)
        {
            stationId = GameSceneManager.chuStationId.ToString();
        }
        Vector3 pos = UtilTools.ParseVector3(guildVo.npcPos);
        // The CheckPos constructor may call OnReachTargetPos at once if the role is already in the
        // station scene, before Add stores the entry.
        CheckPos check = new CheckPos(TaskType.Type.GUILD, pos, stationId, guildVo.npcID, OnReachTargetPos);
        Add(check);
    }

    /// <summary>
    /// 增加使用物品任务的判断点
    /// </summary>
    /// <param name="task"></param>
    static void OnUseItemAddChecks(TaskVo task)
    {
        if (!Contains(task.ID))
        {
            // The point data is taken by UtilTools.GetUrlValue from the text TaskManager.GetString
            // returns for SimpleDesc. An empty result adds no entry.
            string vlaue = UtilTools.GetUrlValue(TaskManager.GetString(task.SimpleDesc));
            if (string.IsNullOrEmpty(vlaue)) 
                return;

            //id,pos(x,y,z),itemid
            string[] values = vlaue.Split(',');
            // Values with fewer than five comma-separated fields are ignored, and fields after the
            // fifth are unused. For example, "1003,10.5,0,-20,item01" gives scene "1003", position
            // (10.5, 0, -20) and item "item01".
            if (values.Length >= 5)
            {
                Vector3 pos = Vector3.zero;
                // The scene field goes through Expression.Express and is formatted with "F0" (no
                // decimals), so it can be compared with the string form of the current sceneID.
                string scene = Expression.Express(values[0]).ToString("F0");
                pos.x = UtilTools.FloatParse(values[1]);
                pos.y = UtilTools.FloatParse(values[2]);
                pos.z = UtilTools.FloatParse(values[3]);
                string itemId = values[4];
                // An entry is created only for the scene the player is in now; a point in another
                // scene gets none until CheckIsAdd runs again.
                if (scene == GameSceneManager.sceneID.ToString())
                {
                    // objects holds [itemId, taskId], and OnTimerUseCheck reads it back by
                    // position. The constructor already measures the distance and calls
                    // OnTimerUseCheck once, so the button can appear before Add runs.
                    CheckPos check = new CheckPos((TaskType.SubType)task.CriteriaType, task.ID, pos, scene, OnTimerUseCheck, 5, new object[] { itemId, task.ID });
                    Add(check);
                }
            }
        }
    }

    /// <summary>
    /// 清掉任务检测
    /// </summary>
    public static void Clear()
    {
        // Empties the list, stops the shared timer and hides the use button. OnTimerHandler calls
        // this when the list runs empty, so the timer only lives while entries exist.
        list.Clear();
        TimerManager.DestroyTimer(CHECKPOSTIMEKEY);
        PlayerMainViewPanel mainPanel = GUIManager.GetViewRuning("PlayerMainViewPanel") as PlayerMainViewPanel;
        if (mainPanel != null)
        {
            mainPanel.SetTaskUseItemVisible(false);
        }
    }

    /// <summary>
    /// 是否存在 任务ID
    /// </summary>
    /// <param name="taskId"></param>
    /// <returns></returns>
    public static bool Contains(int taskId)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (taskId == list[i].taskId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否存在 任务类型
    /// </summary>
    /// <param name="taskType"></param>
    /// <returns></returns>
    public static bool Contains(TaskType.Type taskType)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (taskType == list[i].type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否存在 NPCid
    /// </summary>
    /// <param name="npcID"></param>
    /// <returns></returns>
    public static bool ContainsNpc(string npcID)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            // Only guild entries carry an NPC id. Use-item and gather entries leave npcID null, so
            // they never match here.
            if (npcID.Equals(list[i].npcID))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 移除 NPCid
    /// </summary>
    /// <param name="npcID"></param>
    public static void RemoveNpc(string npcID)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (npcID.Equals(list[i].npcID))
            {
                // The loop breaks after the first removal, so at most one entry goes per call.
                list.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// 获取检测位置
    /// </summary>
    /// <param name="taskId"></param>
    /// <returns></returns>
    public static CheckPos GetCheckPos(int taskId)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (taskId == list[i].taskId)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 获取检测位置
    /// </summary>
    /// <param name="taskType"></param>
    /// <returns></returns>
    public static CheckPos GetCheckPos(TaskType.Type taskType)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (taskType == list[i].type)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 增加任务检测
    /// </summary>
    /// <param name="pos"></param>
    public static void Add(CheckPos pos)
    {
        // Duplicates are rejected by taskId alone. Guild entries start at taskId 0, so while one
        // guild entry still has 0, a second guild entry is refused.
        if (GetCheckPos(pos.taskId) != null)
        {
            return;
        }
        list.Add(pos);
    }

    /// <summary>
    /// 检查是否需要增加定时器，如果没有则增加定时器
    /// </summary>
    public static void CheckHadTimer()
    {
        // The fixed key makes repeated calls harmless while the timer runs. Add never starts the
        // timer itself, so each addition must be followed by this call.
        if (list.Count > 0 && !TimerManager.IsHaveTimer(CHECKPOSTIMEKEY))
        {
            TimerManager.AddTimerRepeat(CHECKPOSTIMEKEY, 0.5f, OnTimerHandler);
        }
    }

    /// <summary>
    /// 移除任务检测
    /// </summary>
    public static void Remove(int taskId)
    {
        CheckPos check = GetCheckPos(taskId);
        if (check != null)
        {
            list.Remove(check);
        }
    }

    /// <summary>
    /// 移除任务检测
    /// </summary>
    public static void Remove(CheckPos pos)
    {
        if (list.Contains(pos))
        {
            list.Remove(pos);
        }
    }

    static void OnTimerHandler()
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }
        Vector3 rolepos = ObjectManager.mRole.Position;
        string scene = GameSceneManager.sceneID.ToString();
        // Finished entries are collected first and removed after the loop, so that index-based
        // iteration over list does not skip elements.
        List<CheckPos> remove = new List<CheckPos>();
        for (int i = 0; i < list.Count; ++i)
        {
            CheckPos check = list[i];
            // Guild entries are kept even when their task reports finished; they leave only
            // through RemoveCheck, RemoveNpc, CheckIsRemove or Clear.
            if (Instance.Get<TaskRecord>().CheckFinished(check.taskId) && check.type != TaskType.Type.GUILD)
            {
                remove.Add(check);
            }
            else if (scene == check.sceneId)
            {
                //在同一场景
                if (MathUtils.Distance2DLessEqual(rolepos, check.targetPos, check.distance))
                {
                    if (!check.isEnter)
                    {
                        // An entry with no callback never changes isEnter. Entries in other scenes
                        // keep their last state.
                        if (check.callFunction != null)
                        {
                            check.isEnter = true;
                            check.callFunction(check);
                        }
                    }
                }
                else
                {
                    if (check.isEnter)
                    {
                        if (check.callFunction != null)
                        {
                            check.isEnter = false;
                            check.callFunction(check);
                        }
                    }
                }
            }
        }

        for (int i = 0; i < remove.Count; ++i)
        {
            Remove(remove[i]);
        }
        if (list.Count == 0)
        {
            Clear();
        }
    }
    /// <summary>
    /// Unpacks objects[0] as the item id and objects[1] as a boxed int task id, in the order
    /// OnUseItemAddChecks built them. Type 6 labels the button with the text for a fixed key; other
    /// types use the item's name.
    /// </summary>
    static void OnTimerUseCheck(CheckPos check)
    {
        PlayerMainViewPanel mainPanel = GUIManager.GetViewRuning("PlayerMainViewPanel") as PlayerMainViewPanel;
        if (check.isEnter)
        {
            if (mainPanel != null)
            {
                string itemId = check.objects[0] as string;
                int taskId = (int)check.objects[1];
                var taskvo = TaskManager.GetTaskById(taskId);
                if (taskvo.CriteriaType == 6)
                {
                    string desc = TextManager.GetString("UI280027");
                    mainPanel.TaskUseItem(itemId, OnUsePropsSure, taskId, desc);    
                }
                else
                {
                    string name = TextManager.GetNameString(itemId);
                    mainPanel.TaskUseItem(itemId, OnUsePropsSure, taskId, name);
                }
            }
        }
        else
        {
            // Leaving the radius calls SetTempHorseState(true) on the role and hides the use
            // button.
            if (ObjectManager.mRole != null)
            {
                ObjectManager.mRole.SetTempHorseState(true);
            }
            if (mainPanel != null)
            {
                mainPanel.SetTaskUseItemVisible(false);
            }
        }
    }

    /// <summary>
    /// 使用物品
    /// </summary>
    static void OnUsePropsSure(TaskItemData taskvo, string itemId, int min, int max)
    {
        if (ObjectManager.mRole != null)
        {
            // Sends quest message 15 with both the item id and the task number.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, 15, itemId, taskvo.taskNo);
            // For example, min 1 and max 3 gives 1 < 2, so the button is shown again through
            // OnTimerUseCheck. min 2 and max 3 gives 2 < 2, which is false, so the role's
            // SetTempHorseState(true) runs instead.
            if (min < max - 1)
            {
                CheckPos check = GetCheckPos(taskvo.taskNo);
                if (check != null)
                {
                    OnTimerUseCheck(check);
                }
            }
            else
            {
                ObjectManager.mRole.SetTempHorseState(true);
            }
        }
    }

    static void OnGatherAddChecks(TaskVo task)
    {
        if (!Contains(task.ID))
        {
            string vlaue = UtilTools.GetUrlValue(TaskManager.GetString(task.SimpleDesc));
            if (string.IsNullOrEmpty(vlaue))
                return;

            //id,pos(x,y,z),itemid
            string[] values = vlaue.Split(',');
            if (values.Length >= 5)
            {
                Vector3 pos = Vector3.zero;
                string scene = Expression.Express(values[0]).ToString("F0");
                pos.x = UtilTools.FloatParse(values[1]);
                pos.y = UtilTools.FloatParse(values[2]);
                pos.z = UtilTools.FloatParse(values[3]);
                string itemId = values[4];
                if (scene == GameSceneManager.sceneID.ToString())
                {
                    // Parsing matches OnUseItemAddChecks; only the callback differs, so a gather
                    // point drives OnTimerGather.
                    CheckPos check = new CheckPos((TaskType.SubType)task.CriteriaType, task.ID, pos, scene, OnTimerGather, 5, new object[] { itemId, task.ID });
                    Add(check);
                }
            }
        }
    }
    static void OnTimerGather(CheckPos check)
    {
        PlayerMainViewPanel mainPanel = GUIManager.GetViewRuning("PlayerMainViewPanel") as PlayerMainViewPanel;
        if (check.isEnter)
        {
            if (mainPanel != null)
            {
                string itemId = check.objects[0] as string;
                int taskId = (int)check.objects[1];
                // Gather buttons get an empty label, unlike use-item buttons.
                mainPanel.TaskUseItem(itemId, OnGatherFinished, taskId, string.Empty);
            }
        }
        else
        {
            if (ObjectManager.mRole != null)
            {
                ObjectManager.mRole.SetTempHorseState(true);
            }
            if (mainPanel != null)
            {
                mainPanel.SetTaskUseItemVisible(false);
            }
        }
    }

    static void OnGatherFinished(TaskItemData taskvo, string itemId, int min, int max)
    {
        if (taskvo == null)
        {
            return;
        }
        // Message 14 carries only the item id, not the task number.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, 14, itemId);

        // Same threshold as OnUsePropsSure.
        if (min < max - 1)
        {
            CheckPos check = GetCheckPos(taskvo.taskNo);
            if (check != null)
            {
                OnTimerGather(check);
            }
        }
        else
        {
            if (ObjectManager.mRole != null)
            {
                ObjectManager.mRole.SetTempHorseState(true);
            }
        }

    }

    static void OnReachTargetPos(CheckPos check)
    {
        if (check.isEnter && check.type == TaskType.Type.GUILD)
        {
            // This local list hides the static field of the same name. Only the first guild task
            // in TaskRecord's list is used.
            List<TaskItemData> list = Instance.Get<TaskRecord>().GetTaskList(TaskType.Type.GUILD);
            if (list.Count > 0)
            {
                TaskItemData itemdata = list[0];
                // Copying the task number into a guild entry that still has taskId 0 lets
                // CheckIsRemove find it later by that number.
                if (check.taskId == 0)
                    check.taskId = itemdata.taskNo;
                if (itemdata.status == 1)
                {
                    //可以提交了
                    return;
                }
                if (TaskManager.IsGuildTalkTask(itemdata.taskNo.ToString()))
                {
                    //已经对话过了的
                    return;
                }
                TaskDialogue dialogue = TaskManager.GetDialogue("gdtalk001");
                if (dialogue != null)
                {
                    Dialogue dialogueinfo = Dialogue.getInstance();
                    dialogueinfo.talkId = "gdtalk001";
                    // Confirming the dialogue calls TaskRecord.CommitGuildTask.
                    dialogueinfo.callFunction = Instance.Get<TaskRecord>().CommitGuildTask;
                    GUIManager.ShowView<TaskDialoguePanel>(dialogueinfo);
                }
            }
        }
    }

    /// <summary>
    /// 现在是否进去 检测位置
    /// </summary>
    /// <returns></returns>
    public static CheckPos NowEnterCheckPos()
    {
        // Returns the earliest-added entry whose role is inside, or null when none is.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].isEnter)
            {
                return list[i];
            }
        }
        return null;
    }
}

/// <summary>
/// 新手事件类型
/// </summary>
public class CheckPos
{
    public delegate void OnCheckPosFunction(CheckPos pos);

    /// <summary>
    /// Set only by the guild constructor; entries made by the task constructor keep the enum
    /// default.
    /// </summary>
    public TaskType.Type type;
    public TaskType.SubType taskType;
    /// <summary>
    /// Stays 0 for guild entries until OnReachTargetPos assigns the guild task number.
    /// </summary>
    public int taskId = 0;
    public string sceneId;
    /// <summary>
    /// 在检测方法回调当前位置时
    /// </summary>
    public OnCheckPosFunction callFunction;
    /// <summary>
    /// 参数
    /// </summary>
    public object[] objects;
    /// <summary>
    /// NPC ID
    /// </summary>
    public string npcID;
    /// <summary>
    /// 是否已经进入此检查点的距离内
    /// </summary>
    public bool isEnter = false;
    /// <summary>
    /// 检测距离
    /// </summary>
    public float distance = 5;
    public Vector3 targetPos = Vector3.zero;

    /// <summary>
    /// 增加检测点
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="func"></param>
    /// <param name="dis"></param>
    /// <param name="objects"></param>
    public CheckPos(TaskType.SubType type, int taskId, Vector3 pos, string sceneId, OnCheckPosFunction func, float dis = 5, object[] objects = null)
    {
        this.taskId = taskId;
        this.distance = dis;
        this.sceneId = sceneId;
        this.objects = objects;
        this.targetPos = pos;
        this.taskType = type;
        this.callFunction = func;
        // When a role exists and is already in this scene, isEnter starts from the current
        // distance and the callback runs once at once, even if the role is outside. With no role,
        // or in another scene, no callback runs and isEnter is false.
        if (ObjectManager.mRole != null)
        {
            Vector3 rolepos = ObjectManager.mRole.Position;
            if (sceneId == GameSceneManager.sceneID.ToString())
            {
                this.isEnter = MathUtils.Distance2DLessEqual(rolepos, pos, distance);
                if (this.callFunction != null)
                {
                    this.callFunction(this);
                }
            }
            else
            {
                this.isEnter = false;
            }
        }
    }

    /// <summary>
    /// 增加检测点
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="func"></param>
    /// <param name="dis"></param>
    /// <param name="objects"></param>
    public CheckPos(TaskType.Type ptype, Vector3 pos, string psceneID, string pNpcID, OnCheckPosFunction func, float dis = 5, object[] objects = null)
    {
        this.distance = dis;
        this.sceneId = psceneID;
        this.objects = objects;
        this.npcID = pNpcID;
        this.targetPos = pos;
        this.type = ptype;
        this.callFunction = func;
        // Makes the same initial check as the task constructor, so a guild callback can fire
        // during construction.
        if (ObjectManager.mRole != null)
        {
            Vector3 rolepos = ObjectManager.mRole.Position;
            if (sceneId == GameSceneManager.sceneID.ToString())
            {
                this.isEnter = MathUtils.Distance2DLessEqual(rolepos, pos, distance);
                if (this.callFunction != null)
                {
                    this.callFunction(this);
                }
            }
            else
            {
                this.isEnter = false;
            }
        }
    }
}
