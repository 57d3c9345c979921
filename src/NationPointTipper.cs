/*
 * Combines several country-related prompts into one country red dot. bRedPrompts holds one flag
 * per function UI slot. Task-record changes set the nation-task slot when any nation task is
 * finished, and nation-war award messages set the nation-war slot. After each change
 * UpdateRedPrompt ORs all slots into ShowRed, whose switch updates the main-view dot and pushes
 * every slot to the nation info panel when it is open.
 */
using System;
using System.Collections.Generic;

public class NationPointTipper : RedPointTipper
{
    /// <summary>
    /// Sized to EFUNCTION_UI_MAX so every EFUNCTION_UI value below the max indexes a slot; all
    /// slots start false.
    /// </summary>
    private bool[] bRedPrompts = new bool[(int) FunctionUI_Manager.EFUNCTION_UI.EFUNCTION_UI_MAX];
    public NationPointTipper()
    {
    }

    public void Initialize()
    {
        mRedPointSwitch = ShowRedPointHandle;

        OnInit();
    }

    void OnInit()
    {
        Instance.Get<TaskRecord>().RegistCallback(UpdateTaskData);
        Instance.Get<TaskRecord>().QueryData();
        NWMessageHandle.NationWarAwardCallBack.AppendCalls(NationWarAwardCallBack);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, (int)NationEnum.NATIONPRAISE_MAIN_INFO);
    }

    public void GetNationPointInfo()
    {
        if (GUIManager.GetViewRuning<NationInfoPanel>("NationInfoPanel") != null)
        {
            NationInfoPanel nationInfoPanel = GUIManager.GetView<NationInfoPanel>("NationInfoPanel");
            // Sends every slot, not only the changed one, so the panel mirrors the whole array.
            for (int i = 0; i < (int)FunctionUI_Manager.EFUNCTION_UI.EFUNCTION_UI_MAX; i++)
            {
                nationInfoPanel.UpdateNationRedInfo(i, bRedPrompts[i]);
            }
        }
    }

    void ShowRedPointHandle(bool active)
    {
        MainViewRedPointManager.SetRedValue(MainViewRedPointType.Country, active);
        this.GetNationPointInfo();
    }

    public override void OnClean()
    {
        Instance.Get<TaskRecord>().UnRegistCallback(UpdateTaskData);
        NWMessageHandle.NationWarAwardCallBack.RemoveCalls(NationWarAwardCallBack);
        // Clearing the slots here does not touch ShowRed, so the dot keeps its last value until a
        // new update arrives.
        for (int i = 0; i < (int) FunctionUI_Manager.EFUNCTION_UI.EFUNCTION_UI_MAX; i++)
        {
            bRedPrompts[i] = false;
        }
    }

    void UpdateTaskData(RecordMode mode, Record<TaskItemData> rec, TaskItemData item, int row)
    {
        if (this == null)
        {
            return;
        }

        if (item == null)
        {
            return;
        }

        // Only changes to nation tasks are handled. The whole nation task list is then rescanned,
        // so a change to one task can clear a flag that another task set.
        TaskType.Type type = (TaskType.Type)TaskManager.GetTaskTypeById(item.taskNo);
        if (type != TaskType.Type.NATION)
        {
            return;
        }
        List<TaskItemData> tasks = Instance.Get<TaskRecord>().GetTaskList(TaskType.Type.NATION);
        if (tasks == null)
        {
            bRedPrompts[(int)FunctionUI_Manager.EFUNCTION_UI.EFUNCTION_UI_NATION_TASK] = false;
            this.UpdateRedPrompt();
            return;
        }
        int count = tasks.Count;
        // The first finished task sets the slot and returns; a null list or no finished task
        // clears it.
        for (int i = 0; i < count; ++i)
        {
            if (tasks[i] != null && tasks[i].isFinished)
            {
                bRedPrompts[(int)FunctionUI_Manager.EFUNCTION_UI.EFUNCTION_UI_NATION_TASK] = true;
                this.UpdateRedPrompt();
                return;
            }
        }
        bRedPrompts[(int)FunctionUI_Manager.EFUNCTION_UI.EFUNCTION_UI_NATION_TASK] = false;
        this.UpdateRedPrompt();
    }

    void NationWarAwardCallBack(params object[] args)
    {
        // Expects exactly two arguments: the message list and the read position within it.
        if (args == null || 2 != args.Length)
        {
            return;
        }
        SysUtils.VarList vl = args[0] as SysUtils.VarList;
        Int32 index = (int)args[1];
        if (vl == null)
        {
            return;
        }

        // index is a local copy, so advancing it does not change the position stored in args.
        int type = vl.GetInt(index++);

        if (type == 0)//退出领取提示
        {
            bRedPrompts[(int)FunctionUI_Manager.EFUNCTION_UI.EFUNCTION_UI_NATION_WAR] = false;
        }
        else if(type == 1)
        {
            bRedPrompts[(int)FunctionUI_Manager.EFUNCTION_UI.EFUNCTION_UI_NATION_WAR] = true;
        }
        else
        {
            bRedPrompts[(int)FunctionUI_Manager.EFUNCTION_UI.EFUNCTION_UI_NATION_WAR] = false;
        }
        this.UpdateRedPrompt();
    }

    void UpdateRedPrompt()
    {
        bool bTmpRed = false;
        for (int i = 0; i < (int)FunctionUI_Manager.EFUNCTION_UI.EFUNCTION_UI_MAX; i++)
        {
            // Slots [false, true, false] give true.
            bTmpRed = bTmpRed || bRedPrompts[i];
        }
        this.ShowRed = bTmpRed;
    }
}
