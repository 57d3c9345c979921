/*
 * Drives one sub-panel that shows the player's mentor card and two task rows, the "task/up" row
 * held in pupilTask and the "task/down" row held in teacherTask. OnStart caches child widgets by
 * path. OnShow either shows the "error" page (relation MAY_GRADUATION) or registers callbacks for
 * task records, point/cost replies and role properties and sends the matching requests; in both
 * cases it registers the mentor-info callbacks and queries the relation. OnHide removes every
 * registration again. The callbacks fill the shared fields (tasks, costs, bSync, teacher) and
 * redraw the rows, and OnClick reads those same fields to send task, purchase, chat, team or
 * relation-removal requests, usually after a confirmation prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using com.dorlemex.chosen.structs;

public class PupilContainer : SubUIObject
{
    #region 变量
    /// <summary>
    /// 缺省界面
    /// </summary>
    private GameObject error;

    /// <summary>
    /// 师徒任务界面
    /// </summary>
    private GameObject normal;

    /// <summary>
    /// 师傅描述
    /// </summary>
    private UILabel teacherTaskErrorDescObj = null;

    /// <summary>
    /// 师傅信息
    /// </summary>
    private UIGridItem teacherItem = null;

    /// <summary>
    /// 联系师傅按钮
    /// </summary>
    private UIButton contactBtn = null;

    //------------------------------------------------
    /// <summary>
    /// 徒弟任务栏
    /// </summary>
    private UIGridItem pupilTaskObj = null;

    /// <summary>
    /// 徒弟任务栏(缺省)
    /// </summary>
    private GameObject upErrorObj = null;

    /// <summary>
    /// 徒弟累计玩耍时间
    /// </summary>
    private UILabel pupilTaskLastLbl = null;

    /// <summary>
    /// 一键申请按钮
    /// </summary>
    private UIButton pupilTaskSyncBtn = null;

    /// <summary>
    /// 徒弟任务跳转按钮
    /// </summary>
    private UIButton pupilTaskGoBtn = null;

    /// <summary>
    /// 徒弟任务完成按钮
    /// </summary>
    private UIButton pupilTaskCompleteBtn = null;

    /// <summary>
    /// 徒弟任务奖励组件transform列表
    /// 同时做过滤使用
    /// </summary>
    private List<Transform> pupilTaskTrans = new List<Transform>();

    /// <summary>
    /// Awards of the current pupilTask, parallel to pupilTaskTrans by index: slot i shows and tips
    /// award i. It is replaced by RefPupilTaskContent and emptied by OnHide.
    /// </summary>
    private List<AwardItem> pupilTaskAwards = new List<AwardItem>();
    //-------------------------------------------

    /// <summary>
    /// 师傅任务栏
    /// </summary>
    private UIGridItem teacherTaskObj = null;

    /// <summary>
    /// 师傅任务栏(缺省)
    /// </summary>
    private GameObject downErrorObj = null;

    /// <summary>
    /// 师傅任务累计间隔时间
    /// </summary>
    private UILabel teacherTaskLastLbl = null;

    /// <summary>
    /// 完成五星按钮
    /// </summary>
    private UIButton teacherTaskFiveStarBtn = null;

    /// <summary>
    /// 师傅任务跳转按钮
    /// </summary>
    private UIButton teacherTaskGoBtn = null;

    /// <summary>
    /// 师傅任务完成按钮
    /// </summary>
    private UIButton teacherTaskCompleteBtn = null;

    /// <summary>
    /// 师傅任务奖励组件transform列表
    /// 同时做过滤使用
    /// </summary>
    private List<Transform> teacherTaskTrans = new List<Transform>();

    /// <summary>
    /// Awards of the current teacherTask, index-aligned with teacherTaskTrans in the same way as
    /// the pupil list.
    /// </summary>
    private List<AwardItem> teacherTaskAwards = new List<AwardItem>();

    //---------------------------------------

    /// <summary>
    /// 帮助按钮
    /// </summary>
    private UIButton pupilHelpBtn = null;

    /// <summary>
    /// 五星任务花费指引
    /// </summary>
    private UILabel taskStarLbl = null;

    /// <summary>
    /// Clickable content areas of the two rows; OnClick compares the clicked object against them
    /// directly, so they act as shortcut buttons for going to or finishing a task.
    /// </summary>
    private GameObject pupilTaskDescObj;
    private GameObject teacherTaskDescObj;

    /// <summary>
    /// 师徒关系
    /// </summary>
    private TeacherPupilEm rela = TeacherPupilEm.NONE;

    /// <summary>
    /// 师傅角色基础信息
    /// </summary>
    private TeacherAndPupilRela.PersonData teacher;

    /// <summary>
    /// 同步状态
    /// </summary>
    private bool bSync = false;

    /// <summary>
    /// 师傅任务
    /// </summary>
    private TaskItemData teacherTask;

    /// <summary>
    /// 徒弟任务
    /// </summary>
    private TaskItemData pupilTask;

    /// <summary>
    /// 完成任务的花费
    /// </summary>
    private int teacherCompleteCost;

    /// <summary>
    /// 完成任务的花费
    /// </summary>
    private int pupilCompleteCost;

    //师傅完成五星的花费
    private int teacherFiveStarCost;

    #endregion

    #region 构造函数
    public PupilContainer(GameObject go)
        : base(go)
    {
    }
    #endregion

    #region 资源管理
    /// <summary>
    /// Looks up every widget by path under the panel root, where "task/up" is the pupil row and
    /// "task/down" the teacher row. Missing children leave their fields null, and the refresh code
    /// checks each one before use.
    /// </summary>
    public override void OnStart()
    {
        error = GetChild("error");
        normal = GetChild("task");

        //teacher
        teacherItem = GetChild<UIGridItem>("Item");
        contactBtn = GetChild<UIButton>("Item/contact");

        //teacherTask
        teacherTaskErrorDescObj = GetChild<UILabel>("task/down/error/Label");

        //徒弟任务
        pupilTaskObj = GetChild<UIGridItem>("task/up/normal");
        upErrorObj = GetChild("task/up/error");
        pupilTaskLastLbl = GetChild<UILabel>("task/up/normal/powerValue");
        pupilTaskSyncBtn = GetChild<UIButton>("task/up/normal/applyBtn");
        pupilTaskGoBtn = GetChild<UIButton>("task/up/normal/goBtn");
        pupilTaskCompleteBtn = GetChild<UIButton>("task/up/normal/completeBtn");

        pupilHelpBtn = GetChild<UIButton>("task/up/helpBtn");
        // Reward slots are added only when found and in item1..item4 order, so a slot's position
        // in the list, not its name, decides which award index it shows; if item2 is absent, item3
        // becomes index 1.
        GameObject item1 = GetChild("task/up/normal/item1");
        if (item1 != null)
        {
            pupilTaskTrans.Add(item1.transform);
        }

        GameObject item2 = GetChild("task/up/normal/item2");
        if (item2 != null)
        {
            pupilTaskTrans.Add(item2.transform);
        }

        GameObject item3 = GetChild("task/up/normal/item3");
        if (item3 != null)
        {
            pupilTaskTrans.Add(item3.transform);
        }

        GameObject item4 = GetChild("task/up/normal/item4");
        if (item4 != null)
        {
            pupilTaskTrans.Add(item4.transform);
        }

        //师傅任务
        teacherTaskObj = GetChild<UIGridItem>("task/down/normal");
        downErrorObj = GetChild("task/down/error");
        teacherTaskLastLbl = GetChild<UILabel>("task/down/normal/powerValue");
        teacherTaskFiveStarBtn = GetChild<UIButton>("task/down/normal/starBtn");
        teacherTaskGoBtn = GetChild<UIButton>("task/down/normal/goBtn");
        teacherTaskCompleteBtn = GetChild<UIButton>("task/down/normal/completeBtn");
        taskStarLbl = GetChild<UILabel>("task/down/star");

        // Same slot collection for the teacher row; the list can end up with zero to four entries.
        GameObject item1_1 = GetChild("task/down/normal/item1");
        if (item1_1 != null)
        {
            teacherTaskTrans.Add(item1_1.transform);
        }

        GameObject item2_1 = GetChild("task/down/normal/item2");
        if (item2_1 != null)
        {
            teacherTaskTrans.Add(item2_1.transform);
        }

        GameObject item3_1 = GetChild("task/down/normal/item3");
        if (item3_1 != null)
        {
            teacherTaskTrans.Add(item3_1.transform);
        }

        GameObject item4_1 = GetChild("task/down/normal/item4");
        if (item4_1 != null)
        {
            teacherTaskTrans.Add(item4_1.transform);
        }

        //description
        pupilTaskDescObj = GetChild("task/up/normal/content");
        teacherTaskDescObj = GetChild("task/down/normal/content");
    }

    /// <summary>
    /// Drops all cached widget references; the slot lists are cleared and set to null, which is why
    /// ShowTaskItemTips null-checks them.
    /// </summary>
    public override void OnDestroy()
    {
        error = null;
        normal = null;
        teacherItem = null;
        contactBtn = null;
        pupilTaskObj = null;
        upErrorObj = null;
        pupilTaskLastLbl = null;
        pupilTaskSyncBtn = null;
        pupilTaskGoBtn = null;
        pupilTaskCompleteBtn = null;

        if (pupilTaskTrans != null)
        {
            pupilTaskTrans.Clear();
            pupilTaskTrans = null;
        }

        teacherTaskObj = null;
        downErrorObj = null;
        teacherTaskLastLbl = null;
        teacherTaskFiveStarBtn = null;
        teacherTaskGoBtn = null;
        teacherTaskCompleteBtn = null;

        if (teacherTaskTrans != null)
        {
            teacherTaskTrans.Clear();
            teacherTaskTrans = null;
        }

        pupilHelpBtn = null;
        taskStarLbl = null;
        pupilTaskDescObj = null;
        teacherTaskDescObj = null;
        teacherTaskErrorDescObj = null;
    }
    #endregion

    #region 界面打开\关闭
    /// <summary>
    /// Expects args[0] to be the relation enum; at least two arguments are required, though only
    /// the first is read here.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        if (args == null || args.Length < 2) { return; }

        Active = true;

        rela = (TeacherPupilEm)args[0];

        // On MAY_GRADUATION only the error page is shown and no task callbacks, requests or
        // property bindings are set up, so the task rows stay as they were.
        if (rela == TeacherPupilEm.MAY_GRADUATION)
        {
            if (error != null)
            { error.SetActive(true); }

            if (normal != null)
            { normal.SetActive(false); }
        }
        else
        {
            if (error != null)
            { error.SetActive(false); }

            if (normal != null)
            { normal.SetActive(true); }

            // Redraws both rows from whatever pupilTask and teacherTask currently hold, before any
            // new data is asked for; later callbacks redraw them again.
            RefPupilTaskContent();
            RefTeacherTaskContent();

            //帮徒弟申请任务
            Instance.Get<TaskRecord>().RegistCallback(UpdateTaskData);
            Instance.Get<TaskRecord>().QueryData();

            //请求按钮点数，帮徒弟申请任务信息
            Instance.Get<TaskCustomLogic>().TaskInfoCallBack.AppendCalls(OnTaskInfoCallBack);
            // Two point/cost requests, one per task type. Their replies both reach
            // OnTaskInfoCallBack, which tells them apart by the parameter count at the start of
            // the list, not by the type sent here.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, (int)UISystemMsgEm.TASK_5, (int)TaskType.Type.QUEST_TYPE_APPRENTICE);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, (int)UISystemMsgEm.TASK_5, (int)TaskType.Type.QUEST_TYPE_MASTER);

            //帐号状态，扣去五星，及师傅点赞的上限数，在人物状态中。
            BindPropManager.BindProp(ObjectManager.mRole, "MasterAprtcState", SyncTaskState, true);
            // MasterAprtcState drives bSync and the apply button, and MasterAprtcStar fills
            // taskStarLbl; both handlers re-read the property from the role object.
            BindPropManager.BindProp(ObjectManager.mRole, "MasterAprtcStar", SyncTaskStar, true);
        }
       
        //师傅，查询师徒关系
        TeacherAndPupilRela.OnTeacherPupilInfoCallBack.AppendCalls(OnTeacherInfoCallBack);
        // Registered in both branches of the relation check, so the mentor card and the removal
        // reaction work on the graduation page too.
        TeacherAndPupilRela.OnRemoveTeacherPupilRelaCallBack.AppendCalls(OnRemoveTeacherPupilRela);        
        TeacherAndPupilRela.QueryTeacherPupilInfo();
    }

    /// <summary>
    /// Undoes every registration made in OnShow so no handler of this panel runs while it is
    /// hidden.
    /// </summary>
    public override void OnHide()
    {
        Active = false;

        TeacherAndPupilRela.OnTeacherPupilInfoCallBack.RemoveCalls(OnTeacherInfoCallBack);
        TeacherAndPupilRela.OnRemoveTeacherPupilRelaCallBack.RemoveCalls(OnRemoveTeacherPupilRela);
        Instance.Get<TaskRecord>().UnRegistCallback(UpdateTaskData);
        Instance.Get<TaskCustomLogic>().TaskInfoCallBack.RemoveCalls(OnTaskInfoCallBack);
        BindPropManager.UnBindProp(ObjectManager.mRole, "MasterAprtcState", SyncTaskState);
        BindPropManager.UnBindProp(ObjectManager.mRole, "MasterAprtcStar", SyncTaskStar);

        // Emptying the award lists makes ShowTaskItemTips find no award for a slot index until the
        // next refresh fills them again.
        if (pupilTaskAwards != null)
        {
            pupilTaskAwards.Clear();
        }

        if (teacherTaskAwards != null)
        {
            teacherTaskAwards.Clear();
        }
    }
    #endregion

    #region 事件响应
    /// <summary>
    /// Returns true when the click belongs to this panel. The checks run in order, so reward slots
    /// are tested before the later task buttons and description areas.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        if (go == contactBtn.gameObject)
        {
            // Nothing happens until OnTeacherInfoCallBack has filled teacher, but the click is
            // still consumed.
            if (teacher != null)
            {
                PopRoleTips();
            }

            return true;
        }
        else if (go == pupilTaskSyncBtn.gameObject)
        {
            if (pupilTask != null)
            {
                // Asks for the pupil task to be applied, using the task number from the current
                // record.
                TeacherAndPupilRela.QueryApplyTask(pupilTask.taskNo);
            }

            return true;
        }
        else if (go == teacherTaskFiveStarBtn.gameObject)
        {
            if (teacherTask != null)
            {
                BuyFiveStar();
            }

            return true;
        }
        else if (ShowTaskItemTips(go)) { return true; }
        else if (go == teacherTaskGoBtn.gameObject)
        {
            // The teacher row's go button has no bSync check, unlike the pupil row below.
            ExecuteTask(teacherTask);
            return true;
        }
        else if (go == teacherTaskCompleteBtn.gameObject)
        {
            // Uses the completion price reported by the count-7 reply in OnTaskInfoCallBack; it
            // stays 0 until that reply, and ExecuteTask then does nothing for a running task.
            ExecuteTask(teacherTask, teacherCompleteCost);
            return true;
        }
        else if (go == pupilTaskGoBtn.gameObject)
        {
            // The pupil task can only be started after MasterAprtcState has reported 1; otherwise
            // a hint text is shown instead.
            if (!bSync)
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI340111"));
                return true;
            }

            ExecuteTask(pupilTask);
            return true;
        }
        else if (go == pupilTaskCompleteBtn.gameObject)
        {
            // Cost -1 means a running pupil task cannot be bought out; only a finished one sends
            // REQ_FINISH.
            ExecuteTask(pupilTask, -1);
            return true;
        }
        else if (go == pupilHelpBtn.gameObject)
        {
            GUIManager.ShowView<HelpPanel>("PupilTaskHelp");
            return true;
        }
        else if (go == pupilTaskDescObj)
        {
            // Finished tasks are handed in, running ones are started (for the pupil row only after
            // sync), matching what the two buttons do.
            if (pupilTask != null)
            {
                if (pupilTask.isFinished)
                {
                    ExecuteTask(pupilTask, -1);
                }
                else if (!bSync)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UI340111"));
                }
                else
                {
                    ExecuteTask(pupilTask);
                }
            }

            return true;
        }
        else if (go == teacherTaskDescObj)
        {
            if (teacherTask != null)
            {
                if (teacherTask.isFinished)
                {
                    ExecuteTask(teacherTask, -1);
                }
                else
                {
                    ExecuteTask(teacherTask);
                }
            }

            return true;
        }
        return false;
    }

    //弹出奖励物品Tip
    private bool ShowTaskItemTips(GameObject go)
    {
        // Compares the clicked object with each reward slot, pupil row first. A matching slot
        // always returns true, even when no award exists at that index, so the click is consumed
        // without showing a tip.
        if (pupilTaskTrans != null)
        {
            for (int i = 0, count = pupilTaskTrans.Count; i < count; i++)
            {
                if (pupilTaskTrans[i] != null && pupilTaskTrans[i].gameObject == go)
                {
                    // Slot i shows award i, so the same index picks the item id and count for the
                    // tip.
                    if (i < pupilTaskAwards.Count)
                    {
                        Instance.Get<ShowTip>().ShowItemTip(pupilTaskAwards[i].itemId, pupilTaskAwards[i].num);
                    }
                    return true;
                }
            }
        }

        if (teacherTaskTrans != null)
        {
            for (int i = 0, count = teacherTaskTrans.Count; i < count; i++)
            {
                if (teacherTaskTrans[i] != null && teacherTaskTrans[i].gameObject == go)
                {
                    if (i < teacherTaskAwards.Count)
                    {
                        Instance.Get<ShowTip>().ShowItemTip(teacherTaskAwards[i].itemId, teacherTaskAwards[i].num);
                    }
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 同步师徒任务申请状态
    /// </summary>
    /// <param name="sceneObj"></param>
    private void SyncTaskState(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        // Any value other than 1, including a missing property left at 0, counts as not synced and
        // re-enables the apply button.
        if (sceneObj == null) { return; }
        int state = 0;
        sceneObj.QueryPropInt("MasterAprtcState", ref state);
        bSync = state == 1;

        if (pupilTaskSyncBtn != null)
        {
            pupilTaskSyncBtn.isEnabled = !bSync;
        }
    }

    /// <summary>
    /// Writes the raw MasterAprtcStar number into taskStarLbl.
    /// </summary>
    private void SyncTaskStar(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        if (sceneObj == null) { return; }
        int star = 0;
        sceneObj.QueryPropInt("MasterAprtcStar", ref star);

        if (taskStarLbl != null)
        {
            taskStarLbl.text = star.ToString();
        }
    }

    /// <summary>
    /// Handles the complete buttons. A running task with a positive cost asks for confirmation or
    /// sends the player to the shop; a finished task is handed in with REQ_FINISH whatever the
    /// cost; other states do nothing.
    /// </summary>
    private void ExecuteTask(TaskItemData data, int cost)
    {
        if (data == null) { return; }

        if (data.isRuning)
        {
            if (cost > 0)
            {
                // Example: cost 50 with 30 ingots shows the shortfall prompt whose OK opens the
                // shop; with 80 ingots a confirmation prompt carries the task number to
                // ReqFinishTask.
                if (Instance.Get<MoneyData>().MIngot < cost)
                {
                    SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI50022"), TextManager.GetUIString("UIpay000022")
                            , PromptType.Style.CANCEL, ConfirmQuit, null, null, null);
                }
                else
                {
                    SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI16025", cost)
                       , PromptType.Style.CANCEL, ReqFinishTask, data.taskNo, null, null);
                }
            }
        }
        else if (data.isFinished)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, (int)TaskSystemMsgEm.REQ_FINISH, data.taskNo);
        }
    }

    /// <summary>
    /// 确认花元宝完成师徒任务
    /// </summary>
    /// <param name="data"></param>
    private void ReqFinishTask(PromptType data)
    {
        // Runs when the paid-finish prompt is confirmed: okParam holds the task number boxed as an
        // int, and negative numbers are ignored.
        if (data != null && data.okParam != null)
        {
            int taskId = 0;
            taskId = (int)data.okParam;

            if (taskId < 0)
            {
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, (int)TaskSystemMsgEm.REQ_FINISH_RELA_TASK, taskId);
        }
    }

    /// <summary>
    /// Handles go actions, only for running tasks. If the task's scene matches the current scene,
    /// EXCUTE_TASK is sent at once; otherwise the player first confirms a prompt naming the target
    /// scene, and ReqSwitchScene sends the same message.
    /// </summary>
    private void ExecuteTask(TaskItemData data)
    {
        if (data == null) { return; }

        if (data.isRuning)
        {
            TaskVo taskVo = TaskManager.GetTaskById(data.taskNo);

            if (taskVo != null)
            {
                int scen = 0;

                // An empty scene field means scene 0; any other value is evaluated as an
                // expression and cast to an int scene id.
                if (string.IsNullOrEmpty(taskVo.scene))
                {
                    scen = 0;
                }
                else
                {
                    scen = (int)Expression.Express(taskVo.scene);
                }
                
                if (scen == GameSceneManager.sceneID)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, (int)TaskSystemMsgEm.EXCUTE_TASK, data.taskNo);
                }
                else
                {
                    //获取国家
                    int nationId = MapConfigManager.QueryNationIdBySceneId(scen);
                    // If no scene data is found, the prompt is shown with an empty scene name.
                    SceneIDComparisionData sceneData = MapConfigManager.GetSceneIDComparisionData(scen);

                    //场景名
                    string sceneName = string.Empty;

                    if (sceneData != null)
                    {
                        // Scenes with a nation that are not middle scenes get a "nation • region"
                        // name, green when the role belongs to that nation and red otherwise; the
                        // rest use only the region name.
                        if (nationId != -1 && !MapConfigManager.IsMidScene(scen))
                        {
                            sceneName = UtilTools.StringBuilder(NationData.GetNationName(nationId), " •", TextManager.GetString(sceneData.regionMapName));

                            if (ObjectManager.mRole != null && ObjectManager.mRole.Nation == nationId)
                            {
                                sceneName = LabelTool.GreenString(sceneName);
                            }
                            else
                            {
                                sceneName = LabelTool.RedString(sceneName);
                            }
                        }
                        else
                        {
                            sceneName = TextManager.GetString(sceneData.regionMapName);
                        }
                    }

                    SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("sys_task_nation_prompt", sceneName)
                            , PromptType.Style.CANCEL, ReqSwitchScene, data.taskNo, null, null);
                }
            }
        }
    }

    /// <summary>
    /// 请求切换场景
    /// </summary>
    /// <param name="data"></param>
    public void ReqSwitchScene(PromptType data)
    {
        // Confirmation handler for the scene-change prompt; it unboxes the task number and skips
        // negative values, like ReqFinishTask.
        if (data != null && data.okParam != null)
        {
            int taskId = 0;
            taskId = (int)data.okParam;

            if (taskId < 0)
            {
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, (int)TaskSystemMsgEm.EXCUTE_TASK, taskId);
        }
    }

    //请求买五星
    private void BuyFiveStar()
    {
        // teacherFiveStarCost stays 0 until the count-7 reply arrives, and the comparison is
        // inclusive, so a player holding exactly the cost gets the confirmation prompt.
        if (Instance.Get<MoneyData>().MIngot >= teacherFiveStarCost)
        {
            SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI15204", teacherFiveStarCost)
                        , PromptType.Style.CANCEL, ReqFiveStarRefBuy, null, null, null);
        }
        else
        {
            string content = string.Empty;
            content = TextManager.GetUIString("UIpay000022");

            // The shortfall prompt is built from a pooled object on a lock layer; any open
            // SystemPrompt is destroyed first so only this one remains.
            PromptType data = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
            data.layer = WindowLayer.WINDOW_LAYER_LOCK_3;
            data.title = TextManager.GetUIString("UI50022");
            data.content = content;
            data.style = PromptType.Style.CANCEL;
            data.callback_ok = ConfirmQuit;

            if (GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.DestroyView<SystemPrompt>();
            }

            GUIManager.ShowView<SystemPrompt>(data);
        }
    }

    /// <summary>
    /// Ignores the prompt data and only opens the shop.
    /// </summary>
    private void ConfirmQuit(PromptType data)
    {
        GUIManager.ShowView<ShopUIPanel>();
    }

    //确认买五星
    public void ReqFiveStarRefBuy(PromptType data)
    {
        // Reads teacherTask when the player confirms, not when the button was clicked, so a record
        // change in between decides which task number is sent.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, (int)UISystemMsgEm.TEACHER_TASK_5, (int)TaskType.Type.QUEST_TYPE_APPRENTICE, teacherTask.taskNo);
    }

    //弹出师傅操作
    private void PopRoleTips()
    {
        // Every button carries the teacher object as its callback payload; the handlers below cast
        // it back and return on any other type.
        List<SystemBtnItem> list = new List<SystemBtnItem>();
        list.Add(new SystemBtnItem(TextManager.GetUIString("UI20154"), OnShowInfoClick, teacher));
        list.Add(new SystemBtnItem(TextManager.GetUIString("UI10049"), OnChatClick, teacher));
        list.Add(new SystemBtnItem(TextManager.GetUIString("UI10052"), OnTeamClick, teacher));

        // The fourth button depends on the relation from OnShow: graduation when MAY_GRADUATION,
        // otherwise the option to leave the mentor.
        if (rela == TeacherPupilEm.MAY_GRADUATION)
        {
            list.Add(new SystemBtnItem(TextManager.GetUIString("UI340068"), OnGraduationClick, teacher));
        }
        else
        {
            list.Add(new SystemBtnItem(TextManager.GetUIString("UI340067"), OnRenegadeClick, teacher));
        }

        Information info = new Information(teacher.name, teacher.nation
                    , teacher.lv, teacher.guildName, teacher.sex, teacher.job, false);

        // The button list view is opened only if absent, then filled through CallViewFunc, which
        // hands list and info to ReqPopRoleTips as args[0] and args[1].
        if (!GUIManager.HasView<SystemBtnList>())
        {
            GUIManager.ShowView<SystemBtnList>();
        }

        GUIManager.CallViewFunc<SystemBtnList>(ReqPopRoleTips, list, info);
    }

    //弹出师傅TIP
    private void ReqPopRoleTips(IView pView, params object[] args)
    {
        // Fills the button list only when the view is a SystemBtnList and both arguments are
        // present and non-null.
        SystemBtnList list = pView as SystemBtnList;

        if (list != null && args.Length > 1)
        {
            List<SystemBtnItem> selfData = null;
            Information info = null;

            selfData = (List<SystemBtnItem>)args[0];
            info = (Information)args[1];

            if (selfData != null && info != null)
            {
                list.SetButtonList(selfData);
                list.ShowInfo(info);
            }
        }
    }

    //查看对方信息
    private void OnShowInfoClick(object data = null)
    {
        // Opens the other role's view by the mentor's name and job.
        TeacherAndPupilRela.PersonData personData = data as TeacherAndPupilRela.PersonData;
        if (personData == null) { return; }

        ThirdRoleViewPanel.LookOthers(personData.name, personData.job);
    }

    //组队
    private void OnTeamClick(object data = null)
    {
        TeacherAndPupilRela.PersonData personData = data as TeacherAndPupilRela.PersonData;
        if (personData == null) { return; }

        // Sends a team invite addressed by name, converted to a wide string.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST, (int)GameSystemMsgEmRequest.REQUST_TEAM_INVITE, WideString.ToWideString(personData.name));
    }

    /// <summary>
    /// 聊天
    /// </summary>
    private void OnChatClick(object data = null)
    {
        TeacherAndPupilRela.PersonData personData = data as TeacherAndPupilRela.PersonData;
        if (personData == null) { return; }

        // Opens chat on the whisper tab if it is not open, then sets the whisper target through
        // ReqSetWhisperName.
        if (!GUIManager.HasView<ChatPanel>())
        {
            GUIManager.ShowView<ChatPanel>(ChatPanel.TabType.Whisper);
        }

        GUIManager.CallViewFunc<ChatPanel>(ReqSetWhisperName, personData.name);
    }

    private void ReqSetWhisperName(IView pView, params object[] args)
    {
        // args[0] is the name passed from OnChatClick.
        ChatPanel panel = pView as ChatPanel;

        if (panel != null && args.Length > 0)
        {
            string whisperName = string.Empty;
            whisperName = (string)args[0];

            panel.SetWhisperName(whisperName);
        }
    }

    //解除师徒关系
    private void OnRenegadeClick(object data = null)
    {
        // The teacher object travels as okParam so ConfirmRenegade can read its uid after the
        // prompt closes.
        if (data == null) { return; }

        string content = string.Empty;
        content = TextManager.GetUIString("UI340103");

        PromptType promptData = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
        promptData.layer = WindowLayer.WINDOW_LAYER_LOCK_3;
        promptData.title = TextManager.GetUIString("UI50022");
        promptData.content = content;
        promptData.style = PromptType.Style.CANCEL;
        promptData.okParam = data;
        promptData.callback_ok = ConfirmRenegade;

        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }

        GUIManager.ShowView<SystemPrompt>(promptData);
    }

    //确认解除师徒关系
    private void ConfirmRenegade(PromptType data)
    {
        if (data == null) { return; }

        // Sends removal by the mentor's uid; the reply arrives in OnRemoveTeacherPupilRela.
        TeacherAndPupilRela.PersonData personData = data.okParam as TeacherAndPupilRela.PersonData;
        if (personData == null) { return; }

        TeacherAndPupilRela.QueryRemoveRela(personData.uid);
    }

    //出师
    private void OnGraduationClick(object data = null)
    {
        if (data == null) { return; }

        string content = string.Empty;
        content = TextManager.GetUIString("UI340104");

        PromptType promptData = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
        promptData.layer = WindowLayer.WINDOW_LAYER_LOCK_3;
        promptData.title = TextManager.GetUIString("UI50022");
        promptData.content = content;
        promptData.style = PromptType.Style.CANCEL;
        promptData.okParam = data;
        // Graduation confirms into ConfirmRenegade as well, so both choices send the same removal
        // request and differ only in prompt text.
        promptData.callback_ok = ConfirmRenegade;

        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }

        GUIManager.ShowView<SystemPrompt>(promptData);
    }

    /// <summary>
    /// 师徒任务点数信息回调，刷新点数显示及任务栏状态，并记录师傅任务五星与完成的花费
    /// </summary>
    /// <param name="args"></param>
    private void OnTaskInfoCallBack(params object[] args)
    {
        // args[0] is the reply list and args[1] the index of the first value this handler reads.
        if (args == null) { return; }

        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null) { return; }

        int index = (int)args[1];

        // The first value is a parameter count that selects the layout: 8 for the pupil row, 7 for
        // the teacher row; other counts change nothing.
        int callParamCount = vars.GetInt(index++);

        if (callParamCount == 8)
        {
            // With points at or below 0 the pupil row is swapped for its error object; otherwise
            // the row is shown, and a later RefPupilTaskContent can hide it again if no task
            // exists.
            int pointNum = vars.GetInt(index++);
            
            if (pupilTaskLastLbl != null)
            {
                pupilTaskLastLbl.text = LabelTool.Underline(TextManager.GetString("ui_nationWar_019", pointNum));
            }

            //点数为0时隐藏徒弟任务栏
            if (pointNum <= 0)
            {
                if (pupilTaskObj != null)
                {
                    pupilTaskObj.gameObject.SetActive(false);
                }

                if (upErrorObj != null)
                {
                    upErrorObj.SetActive(true);
                }
            }
            else
            {
                if (pupilTaskObj != null)
                {
                    pupilTaskObj.gameObject.SetActive(true);
                }

                if (upErrorObj != null)
                {
                    upErrorObj.SetActive(false);
                }
            }
        }
        else if (callParamCount == 7)
        {
            // The teacher row is hidden with message UI340065 when points are at or below 0,
            // hidden with UI340064 when points remain but no teacher task is held, and shown
            // otherwise.
            int pointNum = vars.GetInt(index++);

            if (teacherTaskLastLbl != null)
            {
                teacherTaskLastLbl.text = LabelTool.Underline(TextManager.GetString("ui_nationWar_019", pointNum));
            }

            if (pointNum <= 0)
            {
                if (teacherTaskErrorDescObj != null)
                {
                    teacherTaskErrorDescObj.text = TextManager.GetUIString("UI340065");
                }

                if (teacherTaskObj != null)
                {
                    teacherTaskObj.gameObject.SetActive(false);
                }

                if (downErrorObj != null)
                {
                    downErrorObj.SetActive(true);
                }
            }
            else if (teacherTask == null)
            {
                if (teacherTaskErrorDescObj != null)
                {
                    teacherTaskErrorDescObj.text = TextManager.GetUIString("UI340064");
                }

                if (teacherTaskObj != null)
                {
                    teacherTaskObj.gameObject.SetActive(false);
                }

                if (downErrorObj != null)
                {
                    downErrorObj.SetActive(true);
                }
            }
            else
            {
                if (teacherTaskObj != null)
                {
                    teacherTaskObj.gameObject.SetActive(true);
                }

                if (downErrorObj != null)
                {
                    downErrorObj.SetActive(false);
                }
            }

            // One value after the points is skipped; the next two are the five-star price and the
            // completion price. Layout: count, points, skipped, five-star cost, completion cost.
            index++;
            teacherFiveStarCost = vars.GetInt(index++);
            teacherCompleteCost = vars.GetInt(index++);
        }
    }

    /// <summary>
    /// 任务记录变更时，更新师徒任务并刷新任务栏
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="rec"></param>
    /// <param name="item"></param>
    /// <param name="row"></param>
    private void UpdateTaskData(RecordMode mode, Record<TaskItemData> rec, TaskItemData item, int row)
    {
        if (this == null) { return; }
        // Records without a row item are ignored.
        if (rec == null || item == null) { return; }

        // Record items of type QUEST_TYPE_MASTER go to pupilTask and QUEST_TYPE_APPRENTICE to
        // teacherTask; other types are ignored. A REMOVE clears the field, any other mode stores
        // the item.
        TaskType.Type type = (TaskType.Type)TaskManager.GetTaskTypeById(item.taskNo);

        if (type == TaskType.Type.QUEST_TYPE_MASTER)
        {
            if (mode == RecordMode.REMOVE)
            {
                pupilTask = null;
            }
            else
            {
                pupilTask = item;
            }

            RefPupilTaskContent();
        }
        else if (type == TaskType.Type.QUEST_TYPE_APPRENTICE)
        {
            if (mode == RecordMode.REMOVE)
            {
                teacherTask = null;
            }
            else
            {
                teacherTask = item;
            }

            RefTeacherTaskContent();
        }
    }

    /// <summary>
    /// Shows the error object when there is no pupil task or no config for it; otherwise fills
    /// title, description, button states and reward slots.
    /// </summary>
    private void RefPupilTaskContent()
    {
        if (pupilTask == null)
        {
            if (pupilTaskObj != null)
            { pupilTaskObj.gameObject.SetActive(false); }

            if (upErrorObj != null)
            { upErrorObj.SetActive(true); }
        }
        else
        {
            TaskVo taskVo = TaskManager.GetTaskById(pupilTask.taskNo);

            if (taskVo == null)
            {
                if (pupilTaskObj != null)
                { pupilTaskObj.gameObject.SetActive(false); }

                if (upErrorObj != null)
                { upErrorObj.SetActive(true); }
            }
            else
            {
                if (upErrorObj != null)
                { upErrorObj.SetActive(false); }

                if (pupilTaskObj != null)
                {
                    pupilTaskObj.gameObject.SetActive(true);
                }

                if (pupilTaskObj != null)
                {
                    pupilTaskObj.gameObject.SetActive(true);

                    // mScripts[0] is the title label and mScripts[1] the description label of the
                    // row.
                    UILabel titleLbl = pupilTaskObj.mScripts[0] as UILabel;
                    UILabel descLbl = pupilTaskObj.mScripts[1] as UILabel;

                    if (titleLbl != null)
                    {
                        titleLbl.text = TaskManager.GetString(taskVo.Title);
                    }

                    if (descLbl != null)
                    {
                        descLbl.text = Instance.Get<TaskRecord>().GetTaskFormatString(taskVo, pupilTask);
                    }

                    // Running enables go and disables complete, finished does the reverse; any
                    // other state leaves both buttons as they were.
                    if (pupilTask.isRuning)
                    {
                        if (pupilTaskCompleteBtn != null)
                        {
                            pupilTaskCompleteBtn.isEnabled = false;
                        }

                        if (pupilTaskGoBtn != null)
                        {
                            pupilTaskGoBtn.isEnabled = true;
                        }
                    }
                    else if (pupilTask.isFinished)
                    {
                        if (pupilTaskCompleteBtn != null)
                        {
                            pupilTaskCompleteBtn.isEnabled = true;
                        }

                        if (pupilTaskGoBtn != null)
                        {
                            pupilTaskGoBtn.isEnabled = false;
                        }
                    }

                    // When the award config is missing, the previous award list and slots are
                    // kept.
                    AwardVo awards = TaskManager.GetAwardById(taskVo.AwardID);
                    if (awards != null)
                    {
                        pupilTaskAwards = UtilTools.AwardVoToList(awards, true);

                        int count = pupilTaskAwards.Count;

                        // An empty award list returns early without touching the slots, so slots
                        // from an earlier task stay visible.
                        if (count <= 0) { return; }

                        // Example: with 3 awards and 4 slots, slots 0 to 2 are filled and slot 3
                        // is hidden; with 6 awards, count is capped at 4 and awards 4 and 5 are
                        // not shown.
                        if (count > pupilTaskTrans.Count)
                        {
                            count = pupilTaskTrans.Count;
                        }

                        for (int i = 0; i < pupilTaskTrans.Count; i++)
                        {
                            if (pupilTaskTrans[i] != null)
                            {
                                if (i < count)
                                {
                                    if (pupilTaskAwards[i] != null)
                                    {
                                        pupilTaskTrans[i].gameObject.SetActive(true);

                                        PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(pupilTaskAwards[i].itemId, pupilTaskAwards[i].num);

                                        ItemObjectShow.SingleItemShow(info, pupilTaskTrans[i], (int)IconMaskFlag.None);
                                    }
                                    else
                                    {
                                        pupilTaskTrans[i].gameObject.SetActive(false);
                                    }
                                }
                                else
                                {
                                    pupilTaskTrans[i].gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Teacher-row twin of RefPupilTaskContent. It also resets the error text to UI340064 when
    /// there is no task or config, and uses a third script as the button label.
    /// </summary>
    private void RefTeacherTaskContent()
    {
        if (teacherTask == null)
        {
            if (teacherTaskErrorDescObj != null)
            {
                teacherTaskErrorDescObj.text = TextManager.GetUIString("UI340064");
            }
            
            if (teacherTaskObj != null)
            { teacherTaskObj.gameObject.SetActive(false); }

            if (downErrorObj != null)
            { downErrorObj.SetActive(true); }
        }
        else
        {
            TaskVo taskVo = TaskManager.GetTaskById(teacherTask.taskNo);

            if (taskVo == null)
            {
                if (teacherTaskErrorDescObj != null)
                {
                    teacherTaskErrorDescObj.text = TextManager.GetUIString("UI340064");
                }

                if (teacherTaskObj != null)
                { teacherTaskObj.gameObject.SetActive(false); }

                if (downErrorObj != null)
                { downErrorObj.SetActive(true); }
            }
            else
            {
                if (downErrorObj != null)
                { downErrorObj.SetActive(false); }

                if (teacherTaskObj != null)
                {
                    teacherTaskObj.gameObject.SetActive(true);
                }

                if (teacherTaskObj != null)
                {
                    teacherTaskObj.gameObject.SetActive(true);

                    UILabel nameLbl = teacherTaskObj.mScripts[0] as UILabel;
                    UILabel descLbl = teacherTaskObj.mScripts[1] as UILabel;
                    // mScripts[2] is the label whose text switches between UI16023 for a running
                    // task and UI110003 for a finished one; only the go button is enabled or
                    // disabled here.
                    UILabel btnLbl = teacherTaskObj.mScripts[2] as UILabel;

                    if (nameLbl != null)
                    {
                        nameLbl.text = TaskManager.GetString(taskVo.Title);
                    }

                    if (descLbl != null)
                    {
                        descLbl.text = Instance.Get<TaskRecord>().GetTaskFormatString(taskVo, teacherTask);
                    }

                    if (teacherTask.isRuning)
                    {
                        if (btnLbl != null)
                        {
                            btnLbl.text = TextManager.GetString("UI16023");
                        }

                        if (teacherTaskGoBtn != null)
                        {
                            teacherTaskGoBtn.isEnabled = true;
                        }
                    }
                    else if (teacherTask.isFinished)
                    {
                        if (btnLbl != null)
                        {
                            btnLbl.text = TextManager.GetString("UI110003");
                        }

                        if (teacherTaskGoBtn != null)
                        {
                            teacherTaskGoBtn.isEnabled = false;
                        }
                    }

                    // Same award filling as the pupil row, with the same early return on an empty
                    // list and the same cap at the slot count.
                    AwardVo awards = TaskManager.GetAwardById(taskVo.AwardID);
                    if (awards != null)
                    {
                        teacherTaskAwards = UtilTools.AwardVoToList(awards, true);

                        int count = teacherTaskAwards.Count;

                        if (count <= 0) { return; }

                        if (count > teacherTaskTrans.Count)
                        {
                            count = teacherTaskTrans.Count;
                        }

                        for (int i = 0; i < teacherTaskTrans.Count; i++)
                        {
                            if (teacherTaskTrans[i] != null)
                            {
                                if (i < count)
                                {
                                    if (teacherTaskAwards[i] != null)
                                    {
                                        teacherTaskTrans[i].gameObject.SetActive(true);

                                        PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(teacherTaskAwards[i].itemId, teacherTaskAwards[i].num);

                                        ItemObjectShow.SingleItemShow(info, teacherTaskTrans[i], (int)IconMaskFlag.None);
                                    }
                                    else
                                    {
                                        teacherTaskTrans[i].gameObject.SetActive(false);
                                    }
                                }
                                else
                                {
                                    teacherTaskTrans[i].gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 查询师傅状态
    /// </summary>
    /// <param name="args"></param>
    private void OnTeacherInfoCallBack(params object[] args)
    {
        // Needs exactly the reply list and start index.
        if (args == null || args.Length != 2) { return; }

        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null) { return; }

        int index = (int)args[1];

        // Nine values are read in fixed order. teacher is set before the card checks, so the
        // contact button works even when the card cannot be drawn.
        teacher = new TeacherAndPupilRela.PersonData();
        teacher.uid = vars.GetString(index++);
        teacher.name = vars.GetWideStr(index++);
        teacher.lv = vars.GetInt(index++);
        teacher.nation = vars.GetInt(index++);
        teacher.job = vars.GetInt(index++);
        teacher.sex = vars.GetInt(index++);
        teacher.fight = vars.GetInt(index++);
        teacher.guildName = vars.GetString(index++);
        teacher.offline = vars.GetInt64(index++);

        if (teacherItem == null) { return; }

        // The card must have exactly six scripts: icon, name, level, job, power and activity
        // label.
        if (teacherItem.mScripts == null || teacherItem.mScripts.Length != 6) { return; }

        UISprite icon = teacherItem.mScripts[0] as UISprite;
        UILabel nameLbl = teacherItem.mScripts[1] as UILabel;
        UILabel levelLbl = teacherItem.mScripts[2] as UILabel;
        UILabel jobLbl = teacherItem.mScripts[3] as UILabel;
        UILabel powerLbl = teacherItem.mScripts[4] as UILabel;
        UILabel activeLbl = teacherItem.mScripts[5] as UILabel;

        if (icon != null)
        {
            // The icon sprite name is the "touxiang_job" prefix joined with the model icon for the
            // mentor's job and sex.
            ModelInfo model = RoleConfigManager.GetModelInfo(teacher.job, teacher.sex);

            if (model != null)
            {
                icon.spriteName = UtilTools.StringBuilder("touxiang_job", model.strIcon);
            }
        }

        if (nameLbl != null)
        {
            nameLbl.text = teacher.name;
        }

        if (levelLbl != null)
        {
            levelLbl.text = UtilTools.StringBuilder("Lv.", teacher.lv);
        }

        if (jobLbl != null)
        {
            jobLbl.text = TextManager.GetString(UtilTools.StringBuilder("Job", teacher.job));
        }

        if (powerLbl != null)
        {
            powerLbl.text = teacher.fight.ToString();
        }

        if (activeLbl != null)
        {
            // An offline value of 0 means online: blue online text and a white icon.
            if (teacher.offline == 0)
            {
                activeLbl.text = LabelTool.BlueString(TextManager.GetUIString("UI20355"));

                if (icon != null)
                {
                    icon.color = Color.white;
                }
            }
            else
            {
                // Whole hours since logout by integer division; with 3,600 seconds per hour, 9,000
                // offline seconds give 2, shown as a blue "2" followed by UI20357, while 1,800
                // seconds give 0 and show UI20358.
                long offlineSeconds = GameDefine.GetUTCTime() - teacher.offline;
                long lastOnlineHour = (offlineSeconds) / GameDefine.Number.SECOND_FOR_1_HOUR;

                // A logout time at or after the current time is shown as online.
                if (offlineSeconds > 0)
                {
                    if (lastOnlineHour > 0)
                    {
                        activeLbl.text = UtilTools.StringBuilder(LabelTool.BlueString(lastOnlineHour.ToString()), TextManager.GetUIString("UI20357"));
                    }
                    else
                    {
                        activeLbl.text = LabelTool.BlueString(TextManager.GetUIString("UI20358"));
                    }

                    if (icon != null)
                    {
                        icon.color = Color.grey;
                    }
                }
                else
                {
                    activeLbl.text = LabelTool.BlueString(TextManager.GetUIString("UI20355"));

                    if (icon != null)
                    {
                        icon.color = Color.white;
                    }
                }
            }
        }
    }

    //解除师徒关系
    private void OnRemoveTeacherPupilRela(params object[] args)
    {
        if (args == null || args.Length != 2) { return; }

        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null) { return; }

        int index = (int)args[1];

        // Skips the first value after the start index and reads the relation type from the next.
        index++;
        int relaType = vars.GetInt(index++);

        if (ObjectManager.mRole != null)
        {
            // Opens the friends panel on the view that matches the role's level and the reported
            // relation type; without a role nothing opens.
            FriendsPanel.OpenTeacherAndPupilView(TeacherAndPupilRela.GetTeacherPupilRela(ObjectManager.mRole.mLevel, relaType));
        }
    }
    #endregion
}
