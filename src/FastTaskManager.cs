/*
 * Drives the main-screen task tracker: one main-task line at the top and a scrollable column of
 * side-task rows below it. The caller builds it on a root object, calls OnStart to look up the
 * child widgets, and then pairs OnShow and OnHide, which subscribe to and unsubscribe from
 * TaskTrack (main-task new, update and complete events), TaskRecord (side-task rows) and
 * TaskCustomLogic (guild info). Main-task events are queued as TaskEffect entries and played one
 * at a time, with timers chaining each entry to the next. Side tasks are kept as TaskItemUnit
 * entries bound by index to reused clones of a template row. OnClick routes taps to the task
 * logic, server messages or prompt views.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * 主界面当前任务
 */ 
public class FastTaskManager {
	
	/// <summary>
	/// Set only when the constructor receives a non-null root; every public entry point and the
	/// register/unregister pair return early while it is false, so a manager built on null does
	/// nothing.
	/// </summary>
	private bool bInit = false;

	protected GameObject root = null;
	/// <summary>
	/// Filled by OnStart from fixed child paths under root. They stay null until then, and
	/// SetTaskContent dereferences mainTaskBack, otherTaskRoot and effectPrompt without checks.
	/// </summary>
	private GameObject mainTaskObj = null;
	private GameObject otherTaskRoot = null;
	private GameObject otherTaskPerfab = null;
	private UITable otherTaskTable = null;
	private UIScrollView otherTaskView = null;
	private UISprite mainTaskBack = null;
	private UISprite taskLogo = null;
	private UILabel mainTaskContent = null;

	/// <summary>
	/// One entry per visible side task. After RefTaskObject, entry i is bound to objects[i], so
	/// both lists line up for the first otherTaskList.Count items.
	/// </summary>
	private List<TaskItemUnit> otherTaskList = new List<TaskItemUnit>();
	/// <summary>
	/// Clones of the template row. They are hidden rather than destroyed when the list shrinks, and
	/// are destroyed only in DestroyOtherTaskObj.
	/// </summary>
	private List<GameObject> objects = new List<GameObject>();
	/// <summary>
	/// Main task shown at the top. It is set when a new/update effect plays and cleared when a
	/// completion drains the queue; OnClick does nothing for the main widget while it is null.
	/// </summary>
	private TaskItemData currentTaskData = null;

	/// <summary>
	/// FIFO queue of main-task events. Element 0 is the one playing and stays in place until its
	/// timer or immediate path removes it.
	/// </summary>
	private List<TaskEffect> taskEffects = new List<TaskEffect>();

	private GameObject effectPrompt = null;

	/// <summary>
	/// Counters AddNewTaskUnit uses to decide how many clones to create; DestroyOtherTaskObj resets
	/// both to zero.
	/// </summary>
	private int taskCount = 0;
	private int objectCount = 0;
		
	public FastTaskManager(GameObject go) {
		root = go;

		if(root == null) {
			return;
		}

		bInit = true;
	}
	/// <summary>
	/// Reads and writes root's own active flag. Setting it also rewrites the side-task labels and
	/// repositions the table without resetting the scroll position.
	/// </summary>
	public bool visible {
		get {
			if(root == null) {
				return false;
			}

			return root.activeSelf;
		}
		set {
			if(root == null) {
				return;
			}

			root.SetActive(value);

			UpdateOtherTaskContent(false);
		}
	}

	~FastTaskManager() {
		root = null;
		mainTaskObj = null;
		otherTaskRoot = null;
		otherTaskPerfab = null;
		otherTaskTable = null;
		otherTaskView = null;
		mainTaskBack = null;
		taskLogo = null;
		mainTaskContent = null;

		effectPrompt = null;

		if(null != objects) {
			objects.Clear();
		}
	}

	/// <summary>
	/// Must run before OnShow, because RegistCallback calls SetTaskContent, which uses these
	/// references.
	/// </summary>
	public void OnStart() {
		if(!bInit) {
			return;
		}

		mainTaskObj = IView.GetChild("task",root);
		otherTaskRoot = IView.GetChild("otherTaskRoot", root);
		otherTaskPerfab = IView.GetChild("otherTaskRoot/taskScrollView/taskTable/taskPerfab", root);
		otherTaskTable = IView.GetChild<UITable>("otherTaskRoot/taskScrollView/taskTable", root);
		otherTaskView = IView.GetChild<UIScrollView>("otherTaskRoot/taskScrollView", root);
		mainTaskBack = IView.GetChild<UISprite>("task", root);
		taskLogo = IView.GetChild<UISprite>("task/taskLogo", root);
		mainTaskContent = IView.GetChild<UILabel>("task/taskContent", root);
		effectPrompt = IView.GetChild("task/effect", root);
	}

	/// <summary>
	/// Shows the root, sends a quest message with the arguments 24 and 6, then subscribes to the
	/// task sources.
	/// </summary>
	public void OnShow() {
		if(!bInit) {
			return;
		}

		visible = true;

		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] {
			24,
			6
		});

		RegistCallback();
	}

	public void OnHide() {
		if(!bInit) {
			return;
		}

		// Hiding also destroys every side-task clone through UnRegistCallback, so the list is
		// rebuilt from TaskRecord.QueryData on the next show.
		visible = false;
		UnRegistCallback();
	}

	/// <summary>
	/// Invoked through GUIManager.CallViewFunc with the SystemText view; adds a pooled, non-top
	/// prompt built from the "xuanyan2" string.
	/// </summary>
	public void OnCallSystemText(IView view,params object[] args)
	{
		SystemText system = view as SystemText;
		if (system != null) {
			PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			prompt.top = false;
			prompt.content = TextManager.GetString ("xuanyan2");
			prompt.style = PromptType.Style.NONE;
			system.AddText (prompt);
		}
	}

	/// <summary>
	/// Returns true when the click belongs to this tracker: the main-task widget, or a side-task
	/// row when the player role exists. Otherwise it returns false so the caller can handle the
	/// click.
	/// </summary>
	public bool OnClick(GameObject go) {

		if(!bInit) {
			return false;
		}

		if(go == mainTaskObj) {
			if(currentTaskData == null) {
				return true;
			}
			
			// Inside a nation-war or normal fight scene the main task is not started; a system
			// text is shown instead, and the click still counts as handled.
			if (NationData.BInNationWarFightScene () || DailyFightData.BInNormalFightScene ()) {
				if(!GUIManager.HasView<SystemText>()) {
					GUIManager.ShowView<SystemText>();
				}
				GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
				return true;
			}

			// The start URL is taken from the task's simple description and passed to TaskLogic
			// together with the task number.
			TaskVo data = TaskManager.GetTaskById(currentTaskData.taskNo);
			if(data != null) {
				string url = UtilTools.GetUrlValue(TaskManager.GetString(data.SimpleDesc));

				Instance.Get<TaskLogic>().StartTask(url, currentTaskData.taskNo);
			}
			return true;
		}

		// Finds the unit whose row object was clicked, then branches on the configured type of its
		// task.
		for(int i = 0; i < otherTaskList.Count; i++) {
			if(go == otherTaskList[i].obj) {
				TaskItemData data = otherTaskList[i].data;

				if(data != null) {
					if (null != ObjectManager.mRole) {
						// Nation tasks: an unfinished one resolves its scene expression (an empty
						// expression means scene 0). The same scene sends quest message 18 with
						// the task number; a different scene asks to travel first. A finished one
						// opens NationInfoPanel.
						TaskType.Type tType = (TaskType.Type)TaskManager.GetTaskTypeById (data.taskNo);
						if (tType == TaskType.Type.NATION || tType == TaskType.Type.NATIONAL_DAY) {
							if (!data.isFinished) {
								TaskVo task = TaskManager.GetTaskById (data.taskNo);
								if (task != null) {
									int scene = 0;
									if (string.IsNullOrEmpty (task.scene)) {
										scene = 0;
									} else {
										scene = (int)Expression.Express (task.scene);
									}
									if (scene == GameSceneManager.sceneID) {
										GameCommand.SendCustom (CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object [] {
							                    18,
							                    data.taskNo
						                    });
									} else {
										if (!GUIManager.HasView<SystemPrompt> ()) {
											GUIManager.ShowView<SystemPrompt> ();
										}
										GUIManager.CallViewFunc<SystemPrompt> (OnCallChangeScene, scene, data);
									}
								}
							} else {
								if (!GUIManager.HasView<NationInfoPanel> ()) {
									GUIManager.ShowView<NationInfoPanel> ();
								}
							}
						}else if(tType == TaskType.Type.QUEST_TYPE_COUPLE)
						{
							// Couple tasks: finished opens LoversPanel, unfinished lets TaskLogic
							// check the scene before starting.
							if(data.isFinished)
							{
								if(!GUIManager.HasView<LoversPanel>()){
									GUIManager.ShowView<LoversPanel>();
								}
							}
							else{
								Instance.Get<TaskLogic>().StartTaskBeforeCheckScene(data.taskNo);
							}
						}
						else if (tType == TaskType.Type.GUILD) {
							// Guild tasks: a finished one outside the station scene offers to
							// enter the station. Inside it, the player is routed to the guild
							// check position, or a text is shown when none is configured. An
							// unfinished one goes through ExecuteTask.
							if (data.isFinished) {
								if (!GameSceneManager.bStationScene) {
									if (!GUIManager.HasView<SystemPrompt> ()) {
										GUIManager.ShowView<SystemPrompt> ();
									}
									GUIManager.CallViewFunc<SystemPrompt> (OnCallTaskVo, data);
								} else {
									CheckPos cPos = CheckPosManager.GetCheckPos (tType);
									if (cPos != null) {
										// 寻路显示
										FindRoadTool.FindPath (GameSceneManager.sceneID.ToString (), cPos.targetPos);
									} else {
										if (!GUIManager.HasView<SystemText> ()) {
											GUIManager.ShowView<SystemText> ();
										}
										GUIManager.CallViewFunc<SystemText> (OnCallSystemText1);
									}
								}
							} else {
								ExecuteTask (data);
							}
						}else if(tType == TaskType.Type.QUEST_TYPE_MASTER){
							if(data.isFinished)
							{
								FriendsPanel.OpenTeacherAndPupilView(TeacherPupilEm.NULL);
							}
							else
							{
								// An unfinished master task runs only when the role has bSyncTask;
								// otherwise a text is shown and the teacher/pupil view opens.
								if(ObjectManager.mRole != null && ObjectManager.mRole.bSyncTask)
								{
									ExecuteOtherTask(data);
								}
								else{
									SystemText.ShowNoneSystemText(TextManager.GetUIString("UI340111"));
									FriendsPanel.OpenTeacherAndPupilView(TeacherPupilEm.NULL);
								}

							}
						}else if(tType == TaskType.Type.QUEST_TYPE_APPRENTICE){
							if(data.isFinished)
							{
								FriendsPanel.OpenTeacherAndPupilView(TeacherPupilEm.NULL);
							}
							else
							{
								ExecuteOtherTask(data);
							}

						}
						else{
							// Any other type starts the same way as the main task.
							TaskVo _data = TaskManager.GetTaskById(data.taskNo);
							if(_data != null) {
								string url = UtilTools.GetUrlValue(TaskManager.GetString(_data.SimpleDesc));
								
								Instance.Get<TaskLogic>().StartTask(url, data.taskNo);
							}
						}
						
						// Reached whenever the role exists, whichever branch ran. With no role,
						// the loop continues and the method ends up returning false.
						return true;
					}
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Acts only on running tasks. The same scene sends quest message 18 directly; another scene
	/// opens the travel prompt via OnCallGuildTask. Unlike ExecuteTask, it never closes
	/// NationInfoPanel.
	/// </summary>
	private void ExecuteOtherTask(TaskItemData data)
	{
		if(data.isRuning) {
			
			TaskVo task = TaskManager.GetTaskById(data.taskNo);
			if(task != null) {
				int scene = 0;
				if(string.IsNullOrEmpty(task.scene)) {
					scene = 0;
				}else {
					scene = (int)Expression.Express(task.scene);
				} 
				if(scene == GameSceneManager.sceneID) {
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] {
						18,
						data.taskNo
					});
				}else {
					if(!GUIManager.HasView<SystemPrompt>()) {
						GUIManager.ShowView<SystemPrompt>();
					}					
					GUIManager.CallViewFunc<SystemPrompt>(OnCallGuildTask, scene, data);
				}
			}		
		}
	}

	/// <summary>
	/// Expects exactly one argument, the TaskItemData. Fills a cancel-style prompt whose OK button
	/// calls OnCallEnter with that item as okParam.
	/// </summary>
	private void OnCallTaskVo(IView view, params object[] args) {
		if (args == null || args.Length != 1) {
			return;
		}

		TaskItemData pTaskItem = args[0] as TaskItemData;
		if (pTaskItem == null) {
			return;
		}

		SystemPrompt prompt = view as SystemPrompt;
		if(prompt != null) {
			PromptType content = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			content.layer = 3;
			content.title = TextManager.GetUIString("UI30108");
			content.content = TextManager.GetUIString("UI20416");
			content.style = PromptType.Style.CANCEL;
			content.callback_ok = OnCallEnter;
			content.okParam = pTaskItem;
			prompt.UpdateContent(content);
		}
	}

	/// <summary>
	/// Ignores the prompt contents and only enters the guild station.
	/// </summary>
	private void OnCallEnter(PromptType content) {
		GuildDataManager.EnterGuildStation ();
	}

	/// <summary>
	/// Expects exactly (sceneID, task). Outside a middle scene, a scene that maps to a nation is
	/// labelled as nation name plus region, coloured green for the role's own nation and red
	/// otherwise. Other scenes show the region only. The label stays empty when the scene has no
	/// comparison data.
	/// </summary>
	private void OnCallChangeScene(IView view, params object[] args) {
		if(args == null || args.Length != 2) {
			return;
		}

		// Unboxes directly, so a non-int first argument throws InvalidCastException.
		int sceneID = (int)args[0];
		TaskItemData task = args[1] as TaskItemData;

		if(task == null) {
			return;
		}

		SystemPrompt prompt = view as SystemPrompt;
		if(prompt != null) {
			int nationid = MapConfigManager.QueryNationIdBySceneId(sceneID);
			SceneIDComparisionData sData = MapConfigManager.GetSceneIDComparisionData(sceneID);
			string pointArea = string.Empty;

			if(sData != null) {
				if(nationid != -1 && !MapConfigManager.IsMidScene(sceneID)) {
					pointArea = UtilTools.StringBuilder(NationData.GetNationName(nationid), " •", TextManager.GetString(sData.regionMapName));
			
					if(ObjectManager.mRole != null && ObjectManager.mRole.Nation == nationid) {
						pointArea = LabelTool.GreenString(pointArea);
					}else {
						pointArea = LabelTool.RedString(pointArea);
					}

				}else {
					pointArea = TextManager.GetString(sData.regionMapName);
				}
			}

			PromptType content = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			content.layer = 3;
			content.title = TextManager.GetUIString("UI30108");
			content.content = TextManager.GetString("sys_task_nation_prompt", pointArea);
			content.style = PromptType.Style.CANCEL;
			content.callback_ok = OnConfirmChangeScene;
			content.okParam = task;

			prompt.UpdateContent(content);
		}
	}

	/// <summary>
	/// Confirming the travel prompt sends the same quest message 18 as the same-scene branch,
	/// without closing any panel.
	/// </summary>
	private void OnConfirmChangeScene(PromptType content) {
		TaskItemData task = content.okParam as TaskItemData;
		if(task == null) {
			return;
		}

		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object [] {
	                    18,
	                    task.taskNo
                    });
	}

	/// <summary>
	/// Pops its prompt from the pool by the numeric type 2020 and makes sure the SystemText view
	/// exists before adding an OK-style text to it.
	/// </summary>
	public void OnCallSystemText1(IView view,params object[] args)
	{
		PromptType prompt = PoolManager.PopObject<PromptType> (2020);
		prompt.top = false;
		prompt.title = TextManager.GetUIString ("UI50022");
		prompt.content = TextManager.GetUIString ("UI20413");
		prompt.style = PromptType.Style.OK;
		if(!GUIManager.HasView<SystemText>()) {
			GUIManager.ShowView<SystemText>();
		}
		SystemText system = view as SystemText;
		if (system != null) {
			system.AddText (prompt);
		}
	}

	/**
	 * other task
	 */ 
	private void ExecuteTask(TaskItemData data) {
		// Only running tasks do anything. When the same-scene send reports success, an open
		// NationInfoPanel is destroyed.
		if(data == null) {
			return;
		}

		if(data.isRuning) {
				
			TaskVo task = TaskManager.GetTaskById(data.taskNo);
			if(task != null) {
				int scene = 0;
				if(string.IsNullOrEmpty(task.scene)) {
					scene = 0;
				}else {
					scene = (int)Expression.Express(task.scene);
				} 

				if(scene == GameSceneManager.sceneID) {
					if(GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] {
						                                          18,
						                                          data.taskNo
					                                          })) {
						if(GUIManager.HasView<NationInfoPanel>()) {
							GUIManager.DestroyView<NationInfoPanel>();
						}

					}
				}else {
					if(!GUIManager.HasView<SystemPrompt>()) {
						GUIManager.ShowView<SystemPrompt>();
					}
					
					GUIManager.CallViewFunc<SystemPrompt>(OnCallGuildTask, scene, data);
				}
			}		
		}
	}

	/// <summary>
	/// Builds the same travel prompt as OnCallChangeScene, but OK goes to OnCallLeave, which also
	/// closes NationInfoPanel on success.
	/// </summary>
	private void OnCallGuildTask(IView view, params object[] args) {
		if(args == null || args.Length != 2) {
			return;
		}

		int sceneID = (int)args[0];
		TaskItemData task = args[1] as TaskItemData;

		if(task == null) {
			return;
		}

		SystemPrompt prompt = view as SystemPrompt;
		if(prompt != null) {
			int nationid = MapConfigManager.QueryNationIdBySceneId(sceneID);
			SceneIDComparisionData sData = MapConfigManager.GetSceneIDComparisionData(sceneID);
			string pointArea = string.Empty;

			if(sData != null) {
				if(nationid != -1 && !MapConfigManager.IsMidScene(sceneID)) {
					pointArea = UtilTools.StringBuilder(NationData.GetNationName(nationid), " •", TextManager.GetString(sData.regionMapName));
					
					if(ObjectManager.mRole != null && ObjectManager.mRole.Nation == nationid) {
						pointArea = LabelTool.GreenString(pointArea);
					}else {
						pointArea = LabelTool.RedString(pointArea);
					}
					
				}else {
					pointArea = TextManager.GetString(sData.regionMapName);
				}
			}
			
			PromptType content = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			content.layer = 3;
			content.title = TextManager.GetUIString("UI30108");
			content.content = TextManager.GetString("sys_task_nation_prompt", pointArea);
			content.style = PromptType.Style.CANCEL;
			content.okParam = task;
			content.callback_ok = OnCallLeave;

			prompt.UpdateContent(content);
		}
	}

	/// <summary>
	/// Sends quest message 18 for the task in okParam and, if the send succeeds, destroys an open
	/// NationInfoPanel.
	/// </summary>
	private void OnCallLeave(PromptType prompt) {
		TaskItemData task = prompt.okParam as TaskItemData;
		if(task == null) {
			return;
		}

		if(GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] {
                    								  18,
                    								  task.taskNo
                    							  })) {
			if(GUIManager.HasView<NationInfoPanel>()) {
				GUIManager.DestroyView<NationInfoPanel>();
			}
		}
	}

	/// <summary>
	/// Public refresh of the side-task labels and table layout that keeps the scroll position.
	/// </summary>
	public void RefContent() {
		UpdateOtherTaskContent(false);
	}

	/// <summary>
	/// Static, so it is shared by every instance. OnGuildTaskCallBack sets it, and while it is
	/// below 1, UpdateTaskData ignores guild rows.
	/// </summary>
	private static int guildTaskRemainTime = 0;

	private void RegistCallback() {
		if(!bInit) {
			return;
		}

		// Unsubscribing first keeps repeated OnShow calls from registering each handler twice, and
		// it also clears old rows.
		UnRegistCallback();

		if(null != taskLogo) {
			taskLogo.gameObject.SetActive(false);
		}

		// An empty string collapses the main-task area and hides its effect until a main-task
		// event arrives.
		SetTaskContent(mainTaskContent, string.Empty);

		// The template row stays hidden; only its clones are shown.
		if(null != otherTaskPerfab) {
			otherTaskPerfab.SetActive(false);
		}

		TaskTrack.RegistTaskCallBack(TaskTrack.TaskMode.NEW, OnNewMainTask);
		TaskTrack.RegistTaskCallBack(TaskTrack.TaskMode.UPDATE, OnUpdateMainTask);
		TaskTrack.RegistTaskCallBack(TaskTrack.TaskMode.COMPLETE, OnCompleteMainTask);

		// TaskRecord row changes arrive in UpdateTaskData; QueryData right after makes the record
		// report the current rows.
		Instance.Get<TaskRecord>().RegistCallback(UpdateTaskData);

		//打开面板立刻查询一次所有的任务ID
		Instance.Get<TaskRecord>().QueryData();

		Instance.Get<TaskCustomLogic>().TaskInfoCallBack.AppendCalls(OnGuildTaskCallBack);
	}

	private void UnRegistCallback() {
		if(!bInit) {
			return;
		}

		// Clones are destroyed before the handlers are removed; RegistCallback relies on this to
		// start with an empty list.
		DestroyOtherTaskObj();

		Instance.Get<TaskRecord>().UnRegistCallback(UpdateTaskData);

		TaskTrack.UnRegistTaskCallBack(TaskTrack.TaskMode.NEW, OnNewMainTask);
		TaskTrack.UnRegistTaskCallBack(TaskTrack.TaskMode.UPDATE, OnUpdateMainTask);
		TaskTrack.UnRegistTaskCallBack(TaskTrack.TaskMode.COMPLETE, OnCompleteMainTask);

		Instance.Get<TaskCustomLogic>().TaskInfoCallBack.RemoveCalls(OnGuildTaskCallBack);
	}

	/// <summary>
	/// An empty string collapses the main area: the background gets height 0 and is hidden, the
	/// side-task root moves up to the background's position, and the effect is hidden. Otherwise
	/// the background is sized from the label. For example, a label height of 40 gives a background
	/// of 48, moves the side root down by 48, and sets the effect scale to 330 by 316.8.
	/// </summary>
	private void SetTaskContent(UILabel taskContent, string strTaskInfo) {
		if(null == taskContent) {
			return;
		}

		if(string.IsNullOrEmpty(strTaskInfo)) {
			taskContent.gameObject.SetActive(false);
			mainTaskBack.height = 0;
			mainTaskBack.gameObject.SetActive(false);
			otherTaskRoot.transform.localPosition = mainTaskBack.transform.localPosition;
			effectPrompt.SetActive(false);
		}else  {
			taskContent.alpha = 1.0f;
			taskContent.gameObject.SetActive(true);
			mainTaskBack.gameObject.SetActive(true);
			effectPrompt.SetActive(true);
			taskContent.text = strTaskInfo;

			mainTaskBack.height = mainTaskContent.height + 8;

			Vector3 adjustOtherTask = Vector3.zero;
			adjustOtherTask.x = 0.0f;
			adjustOtherTask.y = mainTaskBack.height;
			adjustOtherTask.z = 0.0f;

			otherTaskRoot.transform.localPosition = mainTaskBack.transform.localPosition - adjustOtherTask;

			Vector3 scale = Vector3.zero;
			scale.x = 330.0f;
			scale.y = 6.6f * mainTaskBack.height;
			scale.z = 1.0f;
			effectPrompt.transform.localScale = scale;
		}
	}

	/// <summary>
	/// Destroys each non-null clone, then empties both lists and zeroes both counters.
	/// </summary>
	private void DestroyOtherTaskObj() {
		if(objects.Count > 0) {
			for(int i = objects.Count,j = 0; j < i; j++) {
				if(objects[j] != null) {
					GameObject.Destroy(objects[j]);
				}
			}
		}
		objects.Clear();
		otherTaskList.Clear();

		taskCount = 0;
		objectCount = 0;
	}

	/// <summary>
	/// Returns the index of the first nation-type row whose configured nation matches, or -1. This
	/// keeps at most one row per nation.
	/// </summary>
	private int Contains(int nation) {
		int iCount = otherTaskList.Count;

		if(iCount <= 0) {
			return -1;
		}

		for(int i = 0; i < iCount; i++) {
			if(otherTaskList[i] != null) {
				if(TaskManager.GetTaskTypeById(otherTaskList[i].data.taskNo) == (int)TaskType.Type.NATION) {
					TaskVo data = TaskManager.GetTaskById(otherTaskList[i].data.taskNo);
					if(data != null) {
						if(data.nation == nation) {
							return i;
						}
					}
					
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// Matches on task number; returns -1 for null data or an empty list.
	/// </summary>
	private int Contains(TaskItemData data) {
		if(data == null) {
			return -1;
		}

		int iCount = otherTaskList.Count;

		if(iCount <= 0) {
			return -1;
		}
		
		for(int i = 0; i < iCount; i++) {
			if(otherTaskList[i] != null) {
				if(otherTaskList[i].data.taskNo == data.taskNo) {
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the index of the first row whose task has this type, or -1. This is how non-nation
	/// types are limited to one row each.
	/// </summary>
	private int Contains(TaskType.Type type) {
		int iCount = otherTaskList.Count;

		if(iCount <= 0) {
			return -1;
		}
		
		for(int i = 0; i < iCount; i++) {
			if(otherTaskList[i] != null) {
				int taskType = TaskManager.GetTaskTypeById(otherTaskList[i].data.taskNo);
				if((int)type == taskType) {
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Clones the template under the same parent (the table) with unit scale and zero local
	/// position, so the table's Reposition lays it out.
	/// </summary>
	private GameObject CreateTaskObj() {
		GameObject go = GameObject.Instantiate(otherTaskPerfab) as GameObject;
		go.transform.parent = otherTaskPerfab.transform.parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		go.SetActive(true);
		return go;
	}

	private void AddNewTaskUnit(TaskItemData data) {
		// Makes sure there is a spare clone beyond the current task count. For example, with
		// taskCount 2 and objectCount 2, a third clone named "3" is created.
		if(taskCount > objectCount) {
			int sptCount = taskCount - objectCount + 1;
			for(int i = 0; i < sptCount; i++) {
				GameObject go = CreateTaskObj();
				objects.Add(go);
				objectCount++;
				go.name = objectCount.ToString();
			}
			objectCount += sptCount;
		}else if(taskCount == objectCount) {
			GameObject go = CreateTaskObj();
			objects.Add(go);
			objectCount++;
			go.name = objectCount.ToString();
		}

		if(objects.Count <= 0) {
			return;
		}

		if(!objects[0].activeSelf) {
			objects[0].SetActive(true);
		}

		
		// The new unit goes to the front. RefTaskObject then rebinds every unit to the clone at
		// its index, so the newest task shows in the first row.
		otherTaskList.Insert(0, new TaskItemUnit(data, objects[0]));
		taskCount++;
		RefTaskObject();
	}

	/// <summary>
	/// Out-of-range indexes are ignored. After removal, later units move up one clone each and the
	/// surplus clone is hidden.
	/// </summary>
	private void RemoveAtTaskUnit(int index) {
		if(index < 0 || index >= otherTaskList.Count) {
			return;
		}

		otherTaskList.RemoveAt(index);
		taskCount --;
		RefTaskObject();
	}

	/// <summary>
	/// Does nothing if there are fewer clones than units. Otherwise it activates and binds the
	/// clones below the unit count and deactivates the rest.
	/// </summary>
	private void RefTaskObject() {
		int taskBase = otherTaskList.Count;
		int objectBase = objects.Count;

		if(objectBase < taskBase) {
			return;
		}

		for(int x = 0; x < objectBase; x++) {
			if(objects[x] != null) {
				if(x < taskBase) {
					if(!objects[x].activeSelf) {
						objects[x].SetActive(true);
					}
					otherTaskList[x].Reset(objects[x]);
				}else {
					if(objects[x].activeSelf) {
						objects[x].SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Plays the head of the queue after first showing its formatted text. A completion with an end
	/// effect animates the logo in and fades the text over 0.4 s, then removes the head after 0.6
	/// s. A completion without one removes it at once and clears the main task when the queue
	/// empties. A new/update entry sets currentTaskData and uses the start effect the same way.
	/// </summary>
	private void PlayTaskEffect() {
		if(null == taskEffects || taskEffects.Count == 0) {
			return;
		}

		TaskEffect effect = taskEffects[0];
		if(effect == null || effect.mData == null) {
			return;
		}

		TaskVo task = TaskManager.GetTaskById(effect.mData.taskNo);
		if(task == null) {
			LogSystem.LogWarning(" PlayTaskEffect Task Error : id = ");
			return ;
		}

		SetTaskContent(mainTaskContent, Instance.Get<TaskRecord>().GetTaskFormatString(task, effect.mData));

		if(effect.mFlag == 0) { 
			if(task.bEndEffect) {
				if(null != taskLogo) {
					taskLogo.gameObject.SetActive(true);
					taskLogo.spriteName = "renwuwancheng";

					CTweenScale cScale = TweenerManager.Instance.BeginScale(taskLogo.gameObject, 0.4f, Vector3.one);
					cScale.from = Vector3.zero;
					cScale.to = Vector3.one;

					CTweenAlpha cAlpha = TweenerManager.Instance.BeginAlpha(mainTaskContent.gameObject, 0.4f, 0.0f);
					cAlpha.from = 1.0f;
					cAlpha.to = 0.0f;
				}


				TimerManager.AddTimer("PlayTaskEffect2", 0.6f, OnPlayTaskEffect2);				
			}else {
				taskEffects.RemoveAt(0);

				if(taskEffects.Count <= 0) {
					currentTaskData = null;
					SetTaskContent(mainTaskContent, string.Empty);
				}else {
					PlayTaskEffect();
				}
			}
		}else {
			currentTaskData = effect.mData;
			
			if(task.bStartEffect) {
				if(null != taskLogo) {
					taskLogo.gameObject.SetActive(true);
					taskLogo.spriteName = "renwugengxin";

					CTweenScale cScale = TweenerManager.Instance.BeginScale(taskLogo.gameObject, 0.4f, Vector3.one);
					cScale.from = Vector3.zero;
					cScale.to = Vector3.one;
					
					CTweenAlpha cAlpha = TweenerManager.Instance.BeginAlpha(mainTaskContent.gameObject, 0.4f, 1.0f);
					cAlpha.from = 0.0f;
					cAlpha.to = 1.0f;
				}

				TimerManager.AddTimer("PlayTaskEffect", 0.6f, OnPlayTaskEffect, task, effect);
			}else {
				taskEffects.RemoveAt(0);

				if(taskEffects.Count > 0) {
					PlayTaskEffect();
				}else {
					SetTaskContent(mainTaskContent, Instance.Get<TaskRecord>().GetTaskFormatString(task, effect.mData));
				}
			}
		}
	}

	/// <summary>
	/// End-effect timer: hides the logo and pops the head. An empty queue clears the main task;
	/// otherwise the next entry plays.
	/// </summary>
	private void OnPlayTaskEffect2() {
		taskLogo.gameObject.SetActive(false);

		taskEffects.RemoveAt(0);

		if(taskEffects.Count <= 0) {
			currentTaskData = null;
			SetTaskContent(mainTaskContent, string.Empty);
		}else {
			PlayTaskEffect();
		}
	}

	/// <summary>
	/// Start-effect timer, passed the task and entry. It pops the head and, when nothing else is
	/// queued, re-applies this task's text.
	/// </summary>
	private void OnPlayTaskEffect(params object[] args) {
		TaskVo task = args[0] as TaskVo;
		TaskEffect effect = args[1] as TaskEffect;

		if(null != taskLogo) {
			taskLogo.gameObject.SetActive(false);
		}

		taskEffects.RemoveAt(0);

		if(taskEffects.Count > 0) {
			PlayTaskEffect();
		}else {
			if(null != mainTaskContent) {
				SetTaskContent(mainTaskContent, Instance.Get<TaskRecord>().GetTaskFormatString(task, effect.mData));
			}		
		}
	}
	
	/// <summary>
	/// When idle, a task that is already shown is ignored and a new one plays at once. While an
	/// effect is playing, the event is appended and played later.
	/// </summary>
	private void OnNewMainTask(TaskItemData data) {
		if(data == null) {
			return;
		}

		if(null == taskEffects) {
			taskEffects = new List<TaskEffect>();
		}

		int count = taskEffects.Count;

		if(count <= 0) {
			if(currentTaskData != null && currentTaskData.taskNo == data.taskNo) {
				return;
			}

			taskEffects.Add(new TaskEffect(1, data));
			PlayTaskEffect();
		}else {
			TaskEffect effect = new TaskEffect(1, data);
			taskEffects.Add(effect);			
		}		
	}
	
	/// <summary>
	/// When idle with no main task, the update is treated as new. With the same task, the data and
	/// text are replaced without an effect. A different task is ignored. While busy, the update
	/// overwrites the data of the first queued new/update entry, which may be the one playing.
	/// </summary>
	private void OnUpdateMainTask(TaskItemData data) {
		if(data == null) {
			return;
		}

		if(null == taskEffects) {
			taskEffects = new List<TaskEffect>();
		}

		int count = taskEffects.Count;

		if(count <= 0) {
			if(currentTaskData == null) {
				OnNewMainTask(data);					
			}else {
				if(currentTaskData.taskNo == data.taskNo) {
					currentTaskData = data;
					TaskVo task = TaskManager.GetTaskById(currentTaskData.taskNo);
					if(task == null) {
						LogSystem.LogWarning("Task Error : id = ",currentTaskData.taskNo);
						return;
					}
					SetTaskContent(mainTaskContent, Instance.Get<TaskRecord>().GetTaskFormatString(task, currentTaskData));
				}
			}
		}else {
			for(int i = 0; i < count; i++) {
				if(taskEffects[i] != null) {
					if(taskEffects[i].mFlag == 1) {
						taskEffects[i].mData = data;
						break;
					}
				}
			}	
		}			
	}
	
	/// <summary>
	/// When idle, a completion is queued only for the task currently shown; while busy, it is
	/// always appended.
	/// </summary>
	private void OnCompleteMainTask(TaskItemData data) {
		if(data == null) {
			return;
		}

		if(null == taskEffects) {
			taskEffects = new List<TaskEffect>();
		}

		int count = taskEffects.Count;

		if(count <= 0) {
			if(currentTaskData != null && currentTaskData.taskNo == data.taskNo) {
				TaskEffect effect = new TaskEffect(0, data);
				taskEffects.Add(effect);			
				PlayTaskEffect();
			}
		}else {
			TaskEffect effect = new TaskEffect(0, data);
			taskEffects.Add(effect);
		}
	}

	/// <summary>
	/// One queued main-task event: mFlag 1 for new or update, 0 for completion.
	/// </summary>
	private class TaskEffect {
		public TaskItemData mData = null;
		public int mFlag = 0;

		public TaskEffect(int flag) : this(flag, null) {
			
		}

		public TaskEffect(int flag, TaskItemData data) {
			mFlag = flag;
			mData = data;
		}
	}

	/// <summary>
	/// args[0] is a VarList and args[1] the index to start reading from. Key 6 carries the
	/// remaining guild time. Below 1, the guild row is removed; otherwise TaskRecord is queried
	/// again so guild rows now pass UpdateTaskData's filter.
	/// </summary>
	private void OnGuildTaskCallBack(params object[] args) {
		if (args == null) {
			return;
		}
		SysUtils.VarList varList = args [0] as SysUtils.VarList;
		if (varList == null) {
			return;
		}
		int varCount = (int)args [1];
		int k = varList.GetInt (varCount++);
		if (k == 6) {
			guildTaskRemainTime = varList.GetInt (varCount++);
			if (guildTaskRemainTime < 1) {
				int updateState = 0;
				int index = Contains (TaskType.Type.GUILD);
				if (index >= 0) {
					RemoveAtTaskUnit (index);
					updateState = 2;
				}
				if (updateState > 0) {
					UpdateOtherTaskContent (updateState == 1);    
				}
			} else {
				Instance.Get<TaskRecord> ().QueryData ();   
			}
		}
	}

	/// <summary>
	/// Main, none and battle tasks are never listed, and guild tasks are skipped while the guild
	/// time is below 1. Nation tasks are keyed by configured nation and every other type by task
	/// type. ADD and UPDATE both replace an existing key's data or add a new top row; REMOVE drops
	/// an existing one. A state of 1 (added) also resets the scroll.
	/// </summary>
	private void UpdateTaskData(RecordMode mode, Record<TaskItemData> rec, TaskItemData item, int row) {
		if(this == null) {
			return;
		}

		if(item == null) {
			return;
		}

		TaskType.Type type = (TaskType.Type)TaskManager.GetTaskTypeById(item.taskNo);
		if(type == TaskType.Type.MAIN || type == TaskType.Type.NONE || type == TaskType.Type.BATTLE || 
			(type == TaskType.Type.GUILD && guildTaskRemainTime < 1)) {
			return;
		}

		int updateState = 0;
		if(type == TaskType.Type.NATION) {
			TaskVo task = TaskManager.GetTaskById(item.taskNo);
			if(task == null) {
				return;
			}
			int index = Contains(task.nation);
			if(mode == RecordMode.ADD) {
				if(index < 0) {
					AddNewTaskUnit(item);
					updateState = 1;
				}else {
					otherTaskList[index].data = item;
					updateState = 2;
				}
			}else if(mode == RecordMode.UPDATE) {
				if(index >= 0) {
					otherTaskList[index].data = item;
					updateState = 2;
				}else {
					AddNewTaskUnit(item);
					updateState = 1;
				}
			}else if(mode == RecordMode.REMOVE) {
				if(index >= 0) {
					RemoveAtTaskUnit(index);
					updateState = 2;
				}
			}
		}else {
			int index = Contains(type);
			
			if(mode == RecordMode.ADD) {
				if(index < 0) {
					AddNewTaskUnit(item);
					updateState = 1;
				}else {
					otherTaskList[index].data = item;
					updateState = 2;
				}
			}else if(mode == RecordMode.UPDATE) {
				if(index >= 0) {
					otherTaskList[index].data = item;
					updateState = 2;
				}else {
					AddNewTaskUnit(item);
					updateState = 1;
				}
			}else if(mode == RecordMode.REMOVE) {
				if(index >= 0) {
					RemoveAtTaskUnit(index);
					updateState = 2;
				}
			}

		}
		if(updateState > 0) {
			UpdateOtherTaskContent(updateState == 1);
		}
	}

	/// <summary>
	/// Rewrites each row from TaskRecord's format string and appends the UI15106 text for finished
	/// tasks. Each row background is sized to its label height plus 8, then the table is
	/// repositioned.
	/// </summary>
	private void UpdateOtherTaskContent(bool update) {
		for(int i = otherTaskList.Count,j = 0; j < i; j++) {
			if(otherTaskList[j] != null && otherTaskList[j].content != null) {
				TaskVo task = TaskManager.GetTaskById(otherTaskList[j].data.taskNo);
				if(task != null) {
					otherTaskList[j].content.text = Instance.Get<TaskRecord>().GetTaskFormatString(task, otherTaskList[j].data);

					if(otherTaskList[j].data.isFinished) {
						otherTaskList[j].content.text = UtilTools.StringBuilder(otherTaskList[j].content.text, TextManager.GetUIString("UI15106"));
					}

					if(null != otherTaskList[j].back) {
						otherTaskList[j].back.height = otherTaskList[j].content.height + 8;
					}
				}
			}
		}

		if(update && otherTaskView != null) {
			otherTaskView.ResetPosition();
		}

		if(otherTaskTable != null) {
			otherTaskTable.Reposition();
		}
	}
	
	/// <summary>
	/// Pairs task data with a row object and caches that object's UISprite and "content" label.
	/// Reset rebinds to another object but keeps the data. A null object leaves these null, and
	/// UpdateOtherTaskContent skips units without a label.
	/// </summary>
	public class TaskItemUnit {
		public TaskItemData data = null;
		public GameObject obj = null;
		public UISprite back = null;
		public UILabel content = null;

		public TaskItemUnit(TaskItemData data, GameObject go) {
			this.data = data;

			if(go == null) {
				return;
			}

			obj = go;
			back = go.GetComponent<UISprite>();
			content = IView.GetChild<UILabel>("content", go);
		}

		public void Reset(GameObject go) {
			if(go == null) {
				return;
			}

			obj = go;
			back = go.GetComponent<UISprite>();
			content = IView.GetChild<UILabel>("content", go);
		}
	}
}
