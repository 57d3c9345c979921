/*
 * Shows the master's tasks next to up to three pupil slots. OnStart caches the child widgets.
 * OnShow refreshes the task area, binds the role's MasterAprtcState property, registers with
 * TaskRecord, subscribes to four TeacherAndPupilRela events and requests the pupil info; OnHide
 * undoes each of these. Server replies rebuild pupilDatas, and slot i of pupilContainers shows
 * pupilDatas[i], so both lists share one index. Clicks are tried first on award icons, then on the
 * task buttons, then on each pupil slot.
 */
using System;
using System.Collections.Generic;
using SysUtils;
using UnityEngine;

// 任务推广
public class TeacherContainer : SubUIObject
{
    /// <summary>
    /// normal holds the task details and error holds the no-task state; the methods below keep
    /// exactly one of them active.
    /// </summary>
    GameObject normal;
    /// <summary>
    /// Shown when there is no task, when its config is missing, or when MasterAprtcState is not 1.
    /// </summary>
    GameObject error;

    // 任务提示栏
    UILabel taskTitle;
    UILabel taskContent;
    UIButton helpBtn;
    UIButton giveUpBtn;
    UIButton taskGoBtn;
    // 脚本任务相关 
    TaskItemData taskData;
    // 是否已经共享任务。师傅已经领取了完成才会共享给徒弟
    bool bSync;
    // 任务提示信息
    List<Transform> taskTrans = new List<Transform>();
    /// <summary>
    /// ShowTaskItemTips reads this at the same index as taskTrans, so entry i must describe the
    /// icon at taskTrans[i].
    /// </summary>
    List<AwardItem> taskAwards = new List<AwardItem>();

    // 徒弟信息容器
    List<TeacherAndPupilRela.PupilData> pupilDatas = new List<TeacherAndPupilRela.PupilData>();
    /// <summary>
    /// Slot i shows pupilDatas[i]; slots with no matching data are shown with null.
    /// </summary>
    List<PupilUnitContainer> pupilContainers = new List<PupilUnitContainer>();

    /// <summary>
    /// All widget lookups wait for OnStart.
    /// </summary>
    public TeacherContainer ( GameObject go ) : base(go) { }

    public override void OnStart ()
    {
        //徒弟任务
        normal = GetChild("task/normal");
        error = GetChild("task/error");
        taskTitle = this.GetChild<UILabel>("task/normal/taskTile");
        taskContent = this.GetChild<UILabel>("task/normal/content");
        helpBtn = this.GetChild<UIButton>("task/helpBtn");
        giveUpBtn = this.GetChild<UIButton>("task/normal/giveupBtn");
        taskGoBtn = this.GetChild<UIButton>("task/normal/goBtn");
        // The award icons start hidden. A missing child is skipped, so after it the list indexes
        // no longer match the item numbers.
        GameObject taskItem = GetChild("task/normal/item1");
        if ( taskItem != null ) {
            taskTrans.Add(taskItem.transform);
            taskItem.SetActive(false);
        }
        taskItem = GetChild("task/normal/item2");
        if ( taskItem != null ) {
            taskTrans.Add(taskItem.transform);
            taskItem.SetActive(false);
        }
        taskItem = GetChild("task/normal/item3");
        if ( taskItem != null ) {
            taskTrans.Add(taskItem.transform);
            taskItem.SetActive(false);
        }
        taskItem = GetChild("task/normal/item4");
        if ( taskItem != null ) {
            taskTrans.Add(taskItem.transform);
            taskItem.SetActive(false);
        }

        // 徒弟UI
        taskItem = GetChild("Item1");
        if ( taskItem != null ) {
            pupilContainers.Add(new PupilUnitContainer(taskItem));
        }

        taskItem = GetChild("Item2");
        if ( taskItem != null ) {
            pupilContainers.Add(new PupilUnitContainer(taskItem));
        }

        taskItem = GetChild("Item3");
        if ( taskItem != null ) {
            pupilContainers.Add(new PupilUnitContainer(taskItem));
        }
    }

    public override void OnDestroy ()
    {
        // Drops widget references and lets each pupil slot release its own resources.
        normal = error = null;
        taskTitle = taskContent = null;
        helpBtn = giveUpBtn = taskGoBtn = null;
        if ( taskTrans != null ) {
            taskTrans.Clear();
            taskTrans = null;
        }

        if ( pupilContainers != null ) {
            for ( int i = 0, max = pupilContainers.Count; i < max; ++i ) {
                if ( pupilContainers[i] != null ) {
                    pupilContainers[i].OnDestroy();
                }
            }
            pupilContainers.Clear();
            pupilContainers = null;
        }
    }

    public override void OnShow ( params object[] args )
    {
        // With fewer than two arguments the panel stays inactive and nothing is subscribed, even
        // though the arguments are not read otherwise.
        if ( args == null || args.Length < 2 ) {
            return;
        }

        Active = true;
        // Before any task data arrives, taskData is null, so this shows the error state.
        RefTaskContent();
        // 是否是脚本任务同步
        BindPropManager.BindProp(ObjectManager.mRole, "MasterAprtcState", SyncTaskState, true);

        // The callback is registered before QueryData so the records that come back reach
        // UpdateTaskData.
        Instance.Get<TaskRecord>().RegistCallback(UpdateTaskData);
        Instance.Get<TaskRecord>().QueryData();

        // 师徒列表
        TeacherAndPupilRela.OnTeacherPupilInfoCallBack.AppendCalls(OnPupilInfoCallBack);
        TeacherAndPupilRela.OnRemoveTeacherPupilRelaCallBack.AppendCalls(OnRemoveTeacherPupilRela);
        TeacherAndPupilRela.OnReleaseTaskCallBack.AppendCalls(OnReleaseTask);
        TeacherAndPupilRela.OnTeacherGiveUpTaskSucessCallBack.AppendCalls(OnGiveUpTaskSucess);
        TeacherAndPupilRela.QueryTeacherPupilInfo();        // 请求师傅信息
    }

    public override void OnHide ()
    {
        if ( taskAwards != null ) {
            taskAwards.Clear();
        }

        // Each binding and subscription made in OnShow is reversed here; otherwise the handlers
        // would keep running against a hidden panel.
        BindPropManager.UnBindProp(ObjectManager.mRole, "MasterAprtcState", SyncTaskState);
        Instance.Get<TaskRecord>().UnRegistCallback(UpdateTaskData);

        TeacherAndPupilRela.OnTeacherPupilInfoCallBack.RemoveCalls(OnPupilInfoCallBack);
        TeacherAndPupilRela.OnRemoveTeacherPupilRelaCallBack.RemoveCalls(OnRemoveTeacherPupilRela);
        TeacherAndPupilRela.OnReleaseTaskCallBack.RemoveCalls(OnReleaseTask);
        TeacherAndPupilRela.OnTeacherGiveUpTaskSucessCallBack.RemoveCalls(OnGiveUpTaskSucess);
        Active = false;
        if ( pupilContainers != null ) {
            for ( int i = 0, max = pupilContainers.Count; i < max; ++i ) {
                if ( pupilContainers[i] != null ) {
                    pupilContainers[i].OnHide();
                }
            }
        }
    }

    #region 点击处理部分

    public override bool OnClick ( GameObject go )
    {
        // Award icons are checked first, and a hit shows an item tip and consumes the click.
        if ( ShowTaskItemTips(go) ) {
            return true;
        }

        if ( go == giveUpBtn.gameObject ) { // 放弃任务
            GiveUpTask();
            return true;
        } else if ( go == taskGoBtn.gameObject ) { // 前往任务
            ExecuteTask(taskData);
            return true;
        } else if ( go == helpBtn.gameObject ) {
            GUIManager.ShowView<HelpPanel>("TeacherTaskHelp");
            return true;
        } else if ( go == taskContent.gameObject ) {
            if ( taskData != null ) {
                ExecuteTask(taskData);
            }
        } else {
            // Any other object is offered to each pupil slot in turn, and the first slot that
            // handles it ends the search.
            if ( pupilContainers != null ) {
                for ( int i = 0, max = pupilContainers.Count; i < max; ++i ) {
                    if ( pupilContainers[i] != null ) {
                        if ( pupilContainers[i].OnClick(go) ) {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 放弃任务
    /// </summary>
    void GiveUpTask ()
    {
        // Does nothing without a current task. Otherwise it asks for confirmation before sending
        // the give-up request.
        if ( taskData != null ) {
            string content = string.Empty;
            content = TextManager.GetUIString("UI340113");

            // The prompt comes from a pool. Any open SystemPrompt is destroyed first so that only
            // this confirmation is shown.
            PromptType prompt = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
            prompt.layer = GameUILayer.GUILayerSystemPrompt;
            prompt.title = TextManager.GetUIString("UI50022");
            prompt.content = content;
            prompt.style = PromptType.Style.CANCEL;
            // The task travels with the prompt as okParam, so ConfirmGiveUpTask acts on the task
            // shown when the button was pressed.
            prompt.okParam = taskData;
            prompt.callback_ok = new PromptType.CallFunction(ConfirmGiveUpTask);
            if ( GUIManager.HasView<SystemPrompt>() ) {
                GUIManager.DestroyView<SystemPrompt>();
            }
            GUIManager.ShowView<SystemPrompt>(prompt);
        }
    }

    // 确认放弃
    void ConfirmGiveUpTask ( PromptType data )
    {
        if ( data == null ) {
            return;
        }

        TaskItemData id = data.okParam as TaskItemData;
        if ( id == null ) {
            return;
        }

        // The server answers through OnGiveUpTaskSucess.
        TeacherAndPupilRela.QueryGiveUpTask(id.taskNo);
    }

    /// <summary>
    /// 完成任务
    /// </summary>
    /// <param name="data"></param>
    void CompleteTask ( TaskItemData data )
    {
        if ( data == null ) {
            return;
        }

        // Sends the completion request only for a finished task; other states are ignored.
        if ( data.isFinished ) {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { (int)CSQuestMessage.CS_QUEST_OP_COMPLETE, data.taskNo });
        }
    }

    /// <summary>
    /// 执行任务
    /// </summary>
    /// <param name="data"></param>
    void ExecuteTask ( TaskItemData data )
    {
        if ( data == null ) {
            return;
        }

        // Only a running task can be executed; finished or other states do nothing.
        if ( data.isRuning ) {
            // 执行脚本
            TaskVo taskVo = TaskManager.GetTaskById(data.taskNo);
            if ( taskVo == null ) {
                return;
            }

            int scene = 0;
            // An empty scene expression means scene 0. Otherwise the expression is evaluated and
            // truncated to int.
            if ( string.IsNullOrEmpty(taskVo.scene) ) {
                scene = 0;
            } else {
                scene = (int)Expression.Express(taskVo.scene);
            }

            // In the task's own scene, the click command is sent straight away. Elsewhere, a
            // prompt names the target scene first.
            if ( scene == GameSceneManager.sceneID ) {
                // 立即执行脚本
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { (int)CSQuestMessage.CS_QUEST_OP_CLICK, data.taskNo });
            } else {
                int nationId = MapConfigManager.QueryNationIdBySceneId(scene);
                SceneIDComparisionData sceneData = MapConfigManager.GetSceneIDComparisionData(scene);
                string strName = string.Empty;
                if ( sceneData != null ) {
                    // A scene with a known nation that is not a middle scene is labelled nation
                    // plus region: green if the role belongs to that nation, red otherwise. Other
                    // scenes show the plain region name, and an unknown scene leaves the name
                    // empty.
                    if ( nationId != -1 && !MapConfigManager.IsMidScene(scene) ) {
                        strName = UtilTools.StringBuilder(NationData.GetNationName(nationId), " •", TextManager.GetString(sceneData.regionMapName));
                        if ( ObjectManager.mRole != null && ObjectManager.mRole.Nation == nationId ) {
                            strName = LabelTool.GreenString(strName);
                        } else {
                            strName = LabelTool.RedString(strName);
                        }
                    } else {
                        strName = TextManager.GetString(sceneData.regionMapName);
                    }
                }

                // The confirm callback receives data.taskNo as its okParam.
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"),
                                        TextManager.GetString("sys_task_nation_prompt", strName),
                                        PromptType.Style.CANCEL,
                                        ReqSwitchScene, data.taskNo);

            }
        }
    }

    public void ReqSwitchScene ( PromptType data )
    {
        // The unboxed okParam is the task number that ExecuteTask supplied. It is sent as the
        // click target, as in the same-scene branch, and negative values are dropped.
        if ( data != null && data.okParam != null ) {
            int scene = 0;
            scene = (int)data.okParam;
            if ( scene < 0 ) {
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { (int)CSQuestMessage.CS_QUEST_OP_CLICK, scene });
        }
    }

    /// <summary>
    /// 显示任务提示
    /// </summary>
    /// <returns></returns>
    bool ShowTaskItemTips ( GameObject go )
    {
        if ( taskTrans != null ) {
            for ( int i = 0, max = taskTrans.Count; i < max; ++i ) {
                if ( taskTrans[i] != null && taskTrans[i].gameObject == go ) {
                    // Assumes taskAwards has an entry at every index that taskTrans has.
                    Instance.Get<ShowTip>().ShowItemTip(taskAwards[i].itemId, taskAwards[i].num);
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region CallBack

    /// <summary>
    /// 脚本任务同步
    /// </summary>
    /// <param name="sceneObj"></param>
    void SyncTaskState ( ZenvaLor.Interface.IGameSceneObj sceneObj )
    {
        if ( sceneObj == null ) {
            return;
        }

        int syncState = 0;
        sceneObj.QueryPropInt("MasterAprtcState", ref syncState);
        // Only state 1 counts as synced; every other value shows the error state.
        bSync = (syncState == 1);
        if ( bSync ) {
            // With a task already loaded, only visibility changes. Without one, RefTaskContent
            // decides, and it shows error while taskData is null.
            if ( taskData != null ) {
                if ( normal != null ) {
                    normal.SetActive(true);
                }
                if ( error != null ) {
                    error.SetActive(false);
                }
            } else {
                RefTaskContent();
            }
        } else {
            if ( normal != null ) {
                normal.SetActive(false);
            }
            if ( error != null ) {
                error.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 更新任务数据数据
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="rec"></param>
    /// <param name="item"></param>
    /// <param name="row"></param>
    void UpdateTaskData ( RecordMode mode, Record<TaskItemData> rec, TaskItemData item, int row )
    {
        // Rejects a missing record or item, then tracks only master-type tasks, ignoring every
        // other task type.
        if ( this == null ) {
            return;
        }

        if ( rec == null || item == null ) {
            return;
        }
        TaskType.Type taskType = (TaskType.Type)TaskManager.GetTaskTypeById(item.taskNo);
        if ( taskType == TaskType.Type.QUEST_TYPE_MASTER ) {
            // A REMOVE clears the current task; an add or update makes this item the current task.
            if ( mode == RecordMode.REMOVE ) {
                taskData = null;
            } else {
                taskData = item;
            }
            RefTaskContent();
        }
    }

    /// <summary>
    /// 刷新任务显示
    /// </summary>
    void RefTaskContent ()
    {
        // Error is shown when there is no task or when its TaskVo lookup fails. Otherwise the
        // title and formatted content are filled in.
        if ( taskData == null ) {
            if ( normal != null ) {
                normal.gameObject.SetActive(false);
            }
            if ( error != null ) {
                error.SetActive(true);
            }
        } else {
            TaskVo taskVo = TaskManager.GetTaskById(taskData.taskNo);
            if ( taskVo == null ) {
                if ( normal != null ) {
                    normal.gameObject.SetActive(false);
                }
                if ( error != null ) {
                    error.SetActive(true);
                }
                return;
            }
            if ( error != null ) {
                error.SetActive(false);
            }
            if ( normal != null ) {
                normal.gameObject.SetActive(true);
            }
            if ( taskTitle != null ) {
                taskTitle.text = TaskManager.GetString(taskVo.Title);
            }
            if ( taskContent != null ) {
                taskContent.text = Instance.Get<TaskRecord>().GetTaskFormatString(taskVo, taskData);
            }
            // The go button is enabled while the task runs and disabled once it is finished. Any
            // other state keeps its previous setting.
            if ( taskData.isRuning ) {
                if ( taskGoBtn != null ) {
                    taskGoBtn.isEnabled = true;
                }
            } else if ( taskData.isFinished ) {
                if ( taskGoBtn != null ) {
                    taskGoBtn.isEnabled = false;
                }
            }
        }
    }

    #region 徒弟 CallBack

    /// <summary>
    /// 请求师傅信息返回
    /// </summary>
    /// <param name="args"></param>
    void OnPupilInfoCallBack ( params object[] args )
    {
        // Expects exactly the { VarList, startIndex } pair that OnReceive passes.
        if ( args == null || args.Length != 2 ) {
            return;
        }

        VarList varlist = args[0] as VarList;
        if ( varlist == null ) {
            return;
        }

        int startIndex = (int)args[1];

        // Each pupil takes 12 fields, and records are read until the list ends. For example,
        // starting at 3, two pupils use indexes 3 to 26 and the loop stops at 27.
        int length = varlist.GetCount();
        // Cleared first, so each reply replaces the whole list rather than adding to it.
        pupilDatas.Clear();
        while ( startIndex < length ) {
            TeacherAndPupilRela.PupilData data = new TeacherAndPupilRela.PupilData();
            data.uid = varlist.GetString(startIndex++);
            data.name = varlist.GetWideStr(startIndex++);
            data.lv = varlist.GetInt(startIndex++);
            data.nation = varlist.GetInt(startIndex++);
            data.job = varlist.GetInt(startIndex++);
            data.sex = varlist.GetInt(startIndex++);
            data.fight = varlist.GetInt(startIndex++);
            data.guildName = varlist.GetString(startIndex++);
            data.offline = varlist.GetInt64(startIndex++);
            data.release = varlist.GetInt(startIndex++);
            // The eleventh field is skipped, not stored.
            startIndex++;
            data.bSync = varlist.GetInt(startIndex++);
            pupilDatas.Add(data);
        }

        if ( pupilContainers == null ) {
            return;
        }

        // Slots past the pupil count are shown with null, and pupils past the slot count are not
        // displayed.
        int viewCount = pupilContainers.Count;
        int relaCount = pupilDatas.Count;
        for ( int i = 0; i < viewCount; ++i ) {
            if ( i < relaCount ) {
                pupilContainers[i].OnShow(pupilDatas[i]);
            } else {
                pupilContainers[i].OnShow(null);
            }
        }
    }

    /// <summary>
    /// 移除徒弟或师傅关系
    /// </summary>
    void OnRemoveTeacherPupilRela ( params object[] args )
    {
        if ( args == null || args.Length != 2 ) {
            return;
        }

        VarList varlist = args[0] as VarList;
        if ( varlist == null ) {
            return;
        }

        int startIndex = (int)args[1];

        // The reply carries the uid that was removed and the role's new relation code.
        string uid = varlist.GetString(startIndex++);
        int apprtc = varlist.GetInt(startIndex++);

        int count = pupilDatas.Count;
        for ( int i = 0; i < count; ++i ) {
            // Removes only the first pupil with that uid, then stops.
            if ( pupilDatas[i] != null && pupilDatas[i].uid == uid ) {
                pupilDatas.RemoveAt(i);
                break;
            }
        }
        count = pupilDatas.Count;

        // With no pupils left, the friends panel opens on the page for the role's new relation,
        // classified from its level and the returned code.
        if ( count <= 0 ) {
            if ( ObjectManager.mRole != null ) {
                // 到「师徒招募」页签
                FriendsPanel.OpenTeacherAndPupilView(TeacherAndPupilRela.GetTeacherPupilRela(ObjectManager.mRole.mLevel, apprtc));
            }
        } else {
            // Otherwise all slots are redrawn, because removal shifts every later pupil down by
            // one index.
            int maxCount = pupilContainers.Count;
            for ( int i = 0; i < maxCount; ++i ) {
                if ( i < count ) {
                    pupilContainers[i].OnShow(pupilDatas[i]);
                } else {
                    pupilContainers[i].OnShow(null);
                }
            }
        }
    }

    /// <summary>
    /// 发布返回
    /// </summary>
    /// <param name="args"></param>
    void OnReleaseTask ( params object[] args )
    {
        if ( args == null || args.Length != 2 ) {
            return;
        }

        VarList varlist = args[0] as VarList;
        if ( varlist == null ) {
            return;
        }

        int startIndex = (int)args[1];

        int result = varlist.GetInt(startIndex++);
        // Only result 1 is handled; other results leave the data and the views unchanged.
        if ( result == 1 ) {
            // 成功
            string uid = varlist.GetString(startIndex++);

            int maxCount = pupilContainers.Count;
            int length = pupilDatas.Count;
            for ( int i = 0; i < length; ++i ) {
                if ( pupilDatas[i] != null && pupilDatas[i].uid == uid ) {
                    // Marks the pupil as having a released task and redraws that pupil's slot if
                    // it has one.
                    pupilDatas[i].release = 1;

                    // 刷新
                    if ( i < maxCount ) {
                        pupilContainers[i].OnShow(pupilDatas[i]);
                    }
                    break;
                }
            }

            // Closes the release dialog after a successful release.
            if ( GUIManager.HasView<TeacherReleaseTask>() ) {
                GUIManager.DestroyView<TeacherReleaseTask>();
            }
        }
    }

    /// <summary>
    /// 弃任务
    /// </summary>
    /// <param name="args"></param>
    void OnGiveUpTaskSucess ( params object[] args )
    {
        if ( args == null || args.Length != 2 ) {
            return;
        }

        VarList varlist = args[0] as VarList;
        if ( varlist == null ) {
            return;
        }

        int startIndex = (int)args[1];

        int result = varlist.GetInt(startIndex++);
        // Only result 1 is handled; other results change nothing.
        if ( result == 1 ) { // 放弃成功
            string uid = varlist.GetString(startIndex++);

            int maxCount = pupilContainers.Count;
            int length = pupilDatas.Count;
            for ( int i = 0; i < length; ++i ) {
                if ( pupilDatas[i] != null && pupilDatas[i].uid == uid ) {
                    // Sets the pupil's bSync flag to 1 and redraws its slot if the index is within
                    // the slots.
                    pupilDatas[i].bSync = 1;

                    // 刷新
                    if ( i < maxCount ) {
                        pupilContainers[i].OnShow(pupilDatas[i]);
                    }
                    break;
                }
            }
        }
    }

    #endregion

    #endregion

}
