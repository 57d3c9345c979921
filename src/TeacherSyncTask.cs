/*
 * Lists the entrusted tasks waiting for the pupil and lets them accept one at a time. OnShow binds
 * the grid, registers the list and reply handlers and requests the list, and OnPupilSynchTaskList
 * fills desc with uid and name pairs for the grid. Clicking a row sends an accept request and sets
 * bClick, which blocks further clicks until either handler clears it. OnAgreeTask removes the
 * answered row, or closes the panel on refusal, failure or an empty list. OnHide unregisters both
 * handlers and empties desc.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 收到师傅同步的托付任务
/// </summary>
public class TeacherSyncTask : IView
{
    /// <summary>
    /// One list row: the task uid sent when accepting and the name shown in the row text.
    /// </summary>
    public class TaskPromptUnit
    {
        public string uid;
        public string name;
    }
    private UISprite mclosedBtn;
    private UIGrid mUIGrid;
    /// <summary>
    /// Set by a click and cleared by both server handlers, so any click before the reply is
    /// ignored.
    /// </summary>
    private bool  bClick = false;     //同时领一个
    //投递数据
    private List<object> desc = new List<object>();

    public TeacherSyncTask()
        : base("TeacherSyncTask")
    {
        this.isEffect = true;
        this.bEarlyZ = true;
        this.isPop = true;
        Vector3 size = Vector3.zero;
        size.x = 520;
        size.y = 300;
        this.maskSize = size;
    }

    public override void OnStart()
    {
        this.mclosedBtn = GetChild<UISprite>("closedBtn");
        this.mUIGrid = GetChild<UIGrid>("ScrollView/UIGrid");
    }
    public override void OnDestroy()
    {
        this.mclosedBtn = null;
        if (mUIGrid != null)
        {
            mUIGrid.ClearCustomGrid(); 
            mUIGrid = null;
        }
        if (desc != null)
        {
            desc = null;
        }
    }
    public override void OnShow( )
    {
        BindGrid();
        TeacherAndPupilRela.OnSynchTaskListOrPrompyCallBack.AppendCalls(OnPupilSynchTaskList);       
        TeacherAndPupilRela.OnTeacherAgreeTaskCallBack.AppendCalls(OnAgreeTask);
        // Handlers are registered before the query so its reply is caught; OnHide removes them.
        TeacherAndPupilRela.QueryTaskApplyList();
    }

    public override void OnHide()
    {
        TeacherAndPupilRela.OnSynchTaskListOrPrompyCallBack.RemoveCalls(OnPupilSynchTaskList);
        TeacherAndPupilRela.OnTeacherAgreeTaskCallBack.RemoveCalls(OnAgreeTask);
        if (desc != null)
        {
            // Emptying desc on hide leaves no old rows for GetPrompt to match after the next show.
            desc.Clear();
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == this.mclosedBtn.gameObject)
        {
            this.Hiding();
        }
    }

    void BindGrid()
    {
        if (mUIGrid != null)
        {
            mUIGrid.BindCustomCallBack(OnUpdateDataRow);
            mUIGrid.fnonClickSubItem = OnClickSubItem;
            mUIGrid.StartCustom();
        }
    }
    void OnUpdateDataRow(UIGridItem item)
    {
        //列表创建执行回调
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        TaskPromptUnit bean = item.oData as TaskPromptUnit;
        UILabel name = item.mScripts[0] as UILabel;
        if (name != null&&bean != null)
        {
            // The row text is the UI340109 string with the name as its argument.
            name.text = TextManager.GetString("UI340109", bean.name);
        }
    }

    void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        if (oItem == null || oItem.oData == null)
        {
            return;
        }
        // While a request is pending every click is dropped, whichever row it is on.
        if (bClick)
        {
            return;
        }
        TaskPromptUnit itemData = oItem.oData as TaskPromptUnit;
        if (itemData == null)
        {
            return;
        }
        // Any sub-item of a row triggers the accept; which sub-item was hit is not checked.
        TeacherAndPupilRela.AgreeTaskApply(itemData.uid);
        bClick = true;
    }

    /// <summary>
    /// Linear search of desc by uid; a null or empty uid, or no match, gives null.
    /// </summary>
    TaskPromptUnit GetPrompt(string uid)
    {
        if (string.IsNullOrEmpty(uid))
        {
            return null;
        }
        for (int i = 0; i < desc.Count; i++)
        {
            TaskPromptUnit sub = desc[i] as TaskPromptUnit;
            if(sub == null)
                continue;
            if (sub.uid.Equals(uid))
                return sub;
        }

        return null;
    }
    void OnPupilSynchTaskList(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList bean = args[0] as SysUtils.VarList;
        if (bean == null)
        {
            return;
        }
        int nPos = (int)args[1];
        // args[1] is where this message starts in the VarList; a zero count returns before desc is
        // cleared, leaving the current rows.
        int nNum = bean.GetInt(nPos++);
        if (nNum == 0)
        {
            return;
        }
        int nAll = bean.GetCount();
        desc.Clear();
        // Each entry is a uid then a name, read until the list's end. Example: a payload at 5 with
        // 10 values puts the count at 5 and entries at 6 to 7 and 8 to 9.
        while (nPos < nAll)
        {
            TaskPromptUnit item = new TaskPromptUnit();
            item.uid = bean.GetString(nPos++);
            item.name = bean.GetWideStr(nPos++);            
            desc.Add(item);
        }
        //添加进来
        bClick = false;
        if (mUIGrid != null)
        {
            mUIGrid.AddCustomDataList(desc);
        }
    }
    void OnAgreeTask(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList bean = args[0] as SysUtils.VarList;
        if (bean == null)
        {
            return;
        }
        int nPos = (int)args[1];
        int result = bean.GetInt(nPos++);
        // Any reply frees the click lock, whatever its result.
        bClick = false;
        if (result == 0)
        {
            int refuse = bean.GetInt(nPos++);
            string uid = bean.GetString(nPos++);
            //拒绝删除指定的
            if (refuse == 1)
            {
                // A refuse value of 1 closes the whole panel after calling SetFunctionOpenOrClose
                // for TEACHER_PUPIL_TASK.
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEACHER_PUPIL_TASK);
                this.Hiding();
            }
            else
            {
                // Otherwise only the answered row is removed; if no row has that uid nothing is
                // removed, but the empty check below still runs.
                TaskPromptUnit info = GetPrompt(uid);
                if (info != null)
                {
                    if (mUIGrid != null)
                    {
                        mUIGrid.DeleteCustomData(info);
                    }
                }
                if (desc != null)
                {
                    desc.Remove(info);                           
                    // With two rows, accepting the first leaves one and the panel stays; accepting
                    // the second leaves none and the panel hides.
                    if (desc.Count <= 0)
                    {
                        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEACHER_PUPIL_TASK);
                        this.Hiding();
                    }
                }
            }            
        }
        else
        {
            // A nonzero result closes the panel the same way a refusal does.
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEACHER_PUPIL_TASK);
            this.Hiding();
        }
    }
    
}
