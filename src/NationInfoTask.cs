/*
 * Drives a two-section nation-quest panel, with "up" for the player's own-nation quest and "down"
 * for the enemy-nation quest. OnStart caches the widgets. OnShow clears cached rows, registers
 * callbacks with the task record, the nation-task logic and the grant-state source, then requests
 * data. OnHide removes the same callbacks and destroys both countdown timers. Quest rows reach
 * UpdateTaskData, which sorts them by side and redraws. Per-side counters and prices reach
 * OnNationTaskCallBack, are stored in taskUnits and drive the count labels and countdowns. Clicks
 * check MIngot against stored prices, then show an insufficient-funds prompt or a confirmation
 * whose OK handler sends a quest message.
 */
using com.dorlemex.chosen;
using com.dorlemex.chosen.structs;
using SysUtils;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NationInfoTask : NationInfoSubUI
{
	/// <summary>
	/// Per-side counters and prices that OnNationTaskCallBack parses from the server. Each unit is
	/// stored in taskUnits under its own nation field, and RefTaskContent reads key 0 as the own
	/// side and key 1 as the enemy side.
	/// </summary>
	public struct TaskUnit
	{
		public int nation;

		public int useCount;

		public int totalCount;

		public int useRefCount;

		public int totalRefCount;

		public int refCost;

		public MoneyData.CapitalType taskCostType;

		public int taskCost;

		public MoneyData.CapitalType refCostType;

		public int fiveStarRefCost;

		public int useRestoreCutCount;

		public int completeCost;

		/// <summary>
		/// A unit counts as empty when either refresh price is zero or negative, and RefTaskContent
		/// then skips it. For example, refCost 10 with fiveStarRefCost 0 counts as empty.
		/// </summary>
		public bool Null()
		{
			return this.refCost <= 0 || this.fiveStarRefCost <= 0;
		}
	}

	/// <summary>
	/// Explicit numbering starts at 1, so the star refresh type has the value 2.
	/// </summary>
	private enum NationTaskRefType
	{
		NATIONTASK_REFRESH_NOMAL_TYPE = 1,
		NATIONTASK_REFRESH_STAR_TYPE
	}

	private UILabel selfUseRestoreCutCountLbl;

	private UILabel enemyUseRestoreCutCountLbl;

	private UILabel selfNationCompleteLbl;

	private UILabel enemyNationCompleteLbl;

	private UILabel selfTaskName;

	private UILabel enemyTaskName;

	private UILabel selfGrantDesc;

	private UILabel enemyGrantDesc;

	private UILabel selfTaskDesc;

	private UILabel enemyTaskDesc;

	private UIButton selfNationCompleteBtn;

	private UIButton enemyNationCompleteBtn;

	private UIButton selfRefreshBtn;

	private UIButton enemyRefreshBtn;

	private UIButton selfWorkNationTaskBtn;

	private UIButton enemyWorkNationTaskBtn;

	private UIButton selfTaskAddBtn;

	private UIButton enemyTaskAddBtn;

	private UILabel selfTaskCountLbl;

	private UILabel enemyTaskCountLbl;

	/// <summary>
	/// Keyed by side (0 own, 1 enemy). Entries are overwritten but never removed, and neither
	/// OnShow nor OnHide clears the dictionary, so values from an earlier showing stay until the
	/// server sends new ones.
	/// </summary>
	private Dictionary<int, NationInfoTask.TaskUnit> taskUnits = new Dictionary<int, NationInfoTask.TaskUnit>();

	/// <summary>
	/// Four reward slots per side. UpdateTaskItemContent shows at most four awards, and
	/// ShowTaskItemTips uses a slot's index to pick the award from the matching award list.
	/// </summary>
	private Transform[] selfTaskItems = new Transform[4];

	private Transform[] enemyTaskItems = new Transform[4];

	private GameObject up;

	private GameObject down;

	private GameObject enemyPrompt;

	/// <summary>
	/// Own-side quest row, set by UpdateTaskData when the quest's TaskVo has nation 0. It is null
	/// until the task record answers and is reset on every show and hide.
	/// </summary>
	private TaskItemData selfNationTaskData;

	/// <summary>
	/// Enemy-side quest row, set for any TaskVo whose nation is not 0. When it is null, the down
	/// section is hidden and enemyPrompt is shown instead.
	/// </summary>
	private TaskItemData enemyNationTaskData;

	/// <summary>
	/// Award lists kept in step, by index, with the reward slots. Each redraw replaces the whole
	/// list rather than appending to it.
	/// </summary>
	private List<AwardItem> selfTaskAwardItems = new List<AwardItem>();

	private List<AwardItem> enemyTaskAwardItems = new List<AwardItem>();

	private UISprite helpBtn;

	public NationInfoTask(GameObject go) : base(go)
	{
	}

	public override void OnStart()
	{
		base.OnStart();
		// Paths are relative to the sub-UI root. The own side and the enemy side use the same
		// child names under "up" and "down", so each pair of lines binds one widget on each side.
		this.selfTaskName = base.GetChild<UILabel>("up/taskTile");
		this.enemyTaskName = base.GetChild<UILabel>("down/taskTile");
		this.selfTaskDesc = base.GetChild<UILabel>("up/content");
		this.enemyTaskDesc = base.GetChild<UILabel>("down/content");
		this.selfNationCompleteLbl = base.GetChild<UILabel>("up/goContent");
		this.enemyNationCompleteLbl = base.GetChild<UILabel>("down/goContent");
		this.selfTaskCountLbl = base.GetChild<UILabel>("up/powerValue");
		this.enemyTaskCountLbl = base.GetChild<UILabel>("down/powerValue");
		this.selfGrantDesc = base.GetChild<UILabel>("up/grantDesc");
		this.enemyGrantDesc = base.GetChild<UILabel>("down/grantDesc");
		this.selfUseRestoreCutCountLbl = base.GetChild<UILabel>("up/UsecutCount");
		this.enemyUseRestoreCutCountLbl = base.GetChild<UILabel>("down/UsecutCount");
		this.selfNationCompleteBtn = base.GetChild<UIButton>("up/GoBtn");
		this.enemyNationCompleteBtn = base.GetChild<UIButton>("down/GoBtn");
		this.selfRefreshBtn = base.GetChild<UIButton>("up/RefreshBtn");
		this.enemyRefreshBtn = base.GetChild<UIButton>("down/RefreshBtn");
		this.selfTaskAddBtn = base.GetChild<UIButton>("up/AddBtn");
		this.enemyTaskAddBtn = base.GetChild<UIButton>("down/AddBtn");
		this.selfWorkNationTaskBtn = base.GetChild<UIButton>("up/fiveStar");
		this.enemyWorkNationTaskBtn = base.GetChild<UIButton>("down/fiveStar");
		// Children item1 to item4 map to array indices 0 to 3, and this index also selects the
		// award in UpdateTaskItemContent and ShowTaskItemTips.
		this.selfTaskItems[0] = base.GetChild("up/item1").transform;
		this.selfTaskItems[1] = base.GetChild("up/item2").transform;
		this.selfTaskItems[2] = base.GetChild("up/item3").transform;
		this.selfTaskItems[3] = base.GetChild("up/item4").transform;
		this.enemyTaskItems[0] = base.GetChild("down/item1").transform;
		this.enemyTaskItems[1] = base.GetChild("down/item2").transform;
		this.enemyTaskItems[2] = base.GetChild("down/item3").transform;
		this.enemyTaskItems[3] = base.GetChild("down/item4").transform;
		this.up = base.GetChild("up");
		this.down = base.GetChild("down");
		this.enemyPrompt = base.GetChild("Prompt");
		this.helpBtn = base.GetChild<UISprite>("help");
	}

	public override void OnDestroy()
	{
		// Drops every widget reference and empties both award lists, so the widgets are no longer
		// held by this object after it is destroyed.
		base.OnDestroy();
		this.selfUseRestoreCutCountLbl = null;
		this.enemyUseRestoreCutCountLbl = null;
		this.selfNationCompleteLbl = null;
		this.enemyNationCompleteLbl = null;
		this.selfTaskName = null;
		this.enemyTaskName = null;
		this.selfGrantDesc = null;
		this.enemyGrantDesc = null;
		this.selfTaskDesc = null;
		this.enemyTaskDesc = null;
		this.selfNationCompleteBtn = null;
		this.enemyNationCompleteBtn = null;
		this.selfRefreshBtn = null;
		this.enemyRefreshBtn = null;
		this.selfWorkNationTaskBtn = null;
		this.enemyWorkNationTaskBtn = null;
		this.selfTaskAddBtn = null;
		this.enemyTaskAddBtn = null;
		this.selfTaskCountLbl = null;
		this.enemyTaskCountLbl = null;
		for (int i = 0; i < this.selfTaskItems.Length; i++)
		{
			this.selfTaskItems[i] = null;
		}
		for (int j = 0; j < this.enemyTaskItems.Length; j++)
		{
			this.enemyTaskItems[j] = null;
		}
		this.up = null;
		this.down = null;
		this.enemyPrompt = null;
		this.helpBtn = null;
		this.enemyNationTaskData = null;
		if (this.selfTaskAwardItems != null)
		{
			this.selfTaskAwardItems.Clear();
		}
		if (this.enemyTaskAwardItems != null)
		{
			this.enemyTaskAwardItems.Clear();
		}
	}

	public override void OnShow(params object[] args)
	{
		base.OnShow(args);
		// Grant descriptions start hidden. Only OnNationGrantStateCallBack turns them on, when the
		// current time falls inside the grant window.
		if (this.selfGrantDesc != null)
		{
			this.selfGrantDesc.gameObject.SetActive(false);
		}
		if (this.enemyGrantDesc != null)
		{
			this.enemyGrantDesc.gameObject.SetActive(false);
		}
		// Clears rows and awards from a previous showing, so clicks made before fresh data arrives
		// find null rows and do nothing.
		this.selfNationTaskData = null;
		this.enemyNationTaskData = null;
		this.selfTaskAwardItems.Clear();
		this.enemyTaskAwardItems.Clear();
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
		{
			23
		});
		// The callback is registered before QueryData, so rows returned by the query reach
		// UpdateTaskData.
		Instance.Get<TaskRecord>().RegistCallback(new DelegateFunction<TaskItemData>(this.UpdateTaskData));
		Instance.Get<TaskRecord>().QueryData();
		Instance.Get<TaskCustomLogic>().NationTaskCallBack.AppendCalls(new UserDelegate.OnCallBack(this.OnNationTaskCallBack));
		// The grant-state handler is attached before the query for the same reason, so its reply
		// lands in OnNationGrantStateCallBack.
		NationInfoManager.NationGrantStateCallback.AppendCalls(new UserDelegate.OnCallBack(this.OnNationGrantStateCallBack));
		NationInfoManager.QueryNationGrantStata();
	}

	public override bool OnClick(GameObject go)
	{
		// Buttons are checked in order. The two-argument ExecuteTask offers to pay completeCost to
		// finish a running quest, or claims a finished one. The one-argument overload moves the
		// player toward the quest's scene.
		if (go == this.selfNationCompleteBtn.gameObject)
		{
			this.ExecuteTask(this.selfNationTaskData, 0);
			return true;
		}
		if (go == this.enemyNationCompleteBtn.gameObject)
		{
			this.ExecuteTask(this.enemyNationTaskData, 1);
			return true;
		}
		if (go == this.selfTaskDesc.gameObject)
		{
			this.ExecuteTask(this.selfNationTaskData);
			return true;
		}
		if (go == this.enemyTaskDesc.gameObject)
		{
			this.ExecuteTask(this.enemyNationTaskData);
			return true;
		}
		// The refresh buttons go through FiveStarRef, which checks fiveStarRefCost before asking
		// for confirmation.
		if (go == this.selfRefreshBtn.gameObject)
		{
			this.FiveStarRef(TaskItemData.NationTaskType.SELF);
			return true;
		}
		if (go == this.enemyRefreshBtn.gameObject)
		{
			this.FiveStarRef(TaskItemData.NationTaskType.EMENY);
			return true;
		}
		// AddBtn passes the side as an int, because TaskBuy uses it both as the taskUnits key and
		// as the value sent to the server.
		if (go == this.selfTaskAddBtn.gameObject)
		{
			this.TaskBuy(0);
			return true;
		}
		if (go == this.enemyTaskAddBtn.gameObject)
		{
			this.TaskBuy(1);
			return true;
		}
		if (go == this.selfWorkNationTaskBtn.gameObject)
		{
			this.ExecuteTask(this.selfNationTaskData);
			return true;
		}
		if (go == this.enemyWorkNationTaskBtn.gameObject)
		{
			this.ExecuteTask(this.enemyNationTaskData);
			return true;
		}
		if (go == this.helpBtn.gameObject)
		{
			GUIManager.ShowView<HelpPanel>("NationTaskEnterPanel");
			return true;
		}
		// Any other object is tried as a reward slot. A false result means the click was not
		// handled here.
		return this.ShowTaskItemTips(go);
	}

	public override void OnHide()
	{
		// Undoes OnShow. Removal with new delegate instances works because C# delegate equality
		// compares the target and method. Destroying the timers stops their handlers from writing
		// to the labels.
		base.OnHide();
		this.selfNationTaskData = null;
		this.enemyNationTaskData = null;
		this.selfTaskAwardItems.Clear();
		this.enemyTaskAwardItems.Clear();
		Instance.Get<TaskRecord>().UnRegistCallback(new DelegateFunction<TaskItemData>(this.UpdateTaskData));
		Instance.Get<TaskCustomLogic>().NationTaskCallBack.RemoveCalls(new UserDelegate.OnCallBack(this.OnNationTaskCallBack));
		NationInfoManager.NationGrantStateCallback.RemoveCalls(new UserDelegate.OnCallBack(this.OnNationGrantStateCallBack));
		if (TimerManager.IsHaveTimer("NationInfoTask_selfUseRestoreCutCount"))
		{
			TimerManager.DestroyTimer("NationInfoTask_selfUseRestoreCutCount");
		}
		if (TimerManager.IsHaveTimer("NationInfoTask_enemyUseRestoreCutCountLbl"))
		{
			TimerManager.DestroyTimer("NationInfoTask_enemyUseRestoreCutCountLbl");
		}
	}

	/// <summary>
	/// Ignores the change arguments and rescans the whole nation task list on each record event.
	/// Rows without a TaskVo are skipped. If a side has several rows, the last one wins. Slots are
	/// never reset here, so a side keeps its earlier row when no new row matches it.
	/// </summary>
	private void UpdateTaskData(RecordMode mode, Record<TaskItemData> rec, TaskItemData item, int row)
	{
		if (this == null)
		{
			return;
		}
		List<TaskItemData> taskList = Instance.Get<TaskRecord>().GetTaskList(TaskType.Type.NATION);
		if (taskList == null)
		{
			return;
		}
		int count = taskList.Count;
		for (int i = 0; i < count; i++)
		{
			if (taskList[i] != null)
			{
				TaskVo taskById = TaskManager.GetTaskById(taskList[i].taskNo);
				if (taskById != null)
				{
					if (taskById.nation == 0)
					{
						this.selfNationTaskData = taskList[i];
					}
					else
					{
						this.enemyNationTaskData = taskList[i];
					}
				}
			}
		}
		this.UpdateTaskItemContent();
	}

	private void UpdateTaskItemContent()
	{
		// Each side is drawn the same way. A running quest shows the UI16023 text and enables the
		// work button. A finished quest shows UI110003 and disables the button. Any other state
		// leaves both unchanged.
		if (this.selfNationTaskData != null)
		{
			if (this.up != null)
			{
				this.up.SetActive(true);
			}
			TaskVo taskById = TaskManager.GetTaskById(this.selfNationTaskData.taskNo);
			if (taskById != null)
			{
				this.selfTaskName.text = TaskManager.GetString(taskById.Title);
				this.selfTaskDesc.text = Instance.Get<TaskRecord>().GetTaskFormatString(taskById, this.selfNationTaskData);
				if (this.selfNationTaskData.isRuning)
				{
					this.selfNationCompleteLbl.text = TextManager.GetString("UI16023");
					this.selfWorkNationTaskBtn.isEnabled = true;
				}
				else if (this.selfNationTaskData.isFinished)
				{
					this.selfNationCompleteLbl.text = TextManager.GetString("UI110003");
					this.selfWorkNationTaskBtn.isEnabled = false;
				}
				AwardVo awardById = TaskManager.GetAwardById(taskById.AwardID);
				if (awardById != null)
				{
					// Awards beyond the slot count are not shown. With 6 awards, count becomes 4
					// and every slot is filled. With 2 awards, slots 0 and 1 are shown and slots 2
					// and 3 are hidden.
					this.selfTaskAwardItems = UtilTools.AwardVoToList(awardById, true);
					int count = this.selfTaskAwardItems.Count;
					// An empty award list returns from the whole method, so the enemy section is
					// not redrawn in that call.
					if (count <= 0)
					{
						return;
					}
					if (count > this.selfTaskItems.Length)
					{
						count = this.selfTaskItems.Length;
					}
					for (int i = 0; i < this.selfTaskItems.Length; i++)
					{
						if (this.selfTaskItems[i] != null)
						{
							if (i < count)
							{
								if (this.selfTaskAwardItems[i] != null)
								{
									this.selfTaskItems[i].gameObject.SetActive(true);
									PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(this.selfTaskAwardItems[i].itemId, this.selfTaskAwardItems[i].num);
									ItemObjectShow.SingleItemShow(itemInfo, this.selfTaskItems[i], 0, null, false, 0f, 0f);
								}
								else
								{
									this.selfTaskItems[i].gameObject.SetActive(false);
								}
							}
							else
							{
								this.selfTaskItems[i].gameObject.SetActive(false);
							}
						}
					}
				}
			}
		}
		else if (this.up != null)
		{
			this.up.SetActive(false);
		}
		// Enemy side. Unlike the own side, a missing row also switches enemyPrompt on, and a
		// present row switches it off.
		if (this.enemyNationTaskData != null)
		{
			if (this.down != null)
			{
				this.down.SetActive(true);
			}
			if (this.enemyPrompt != null)
			{
				this.enemyPrompt.SetActive(false);
			}
			TaskVo taskById = TaskManager.GetTaskById(this.enemyNationTaskData.taskNo);
			if (taskById != null)
			{
				this.enemyTaskName.text = TaskManager.GetString(taskById.Title);
				this.enemyTaskDesc.text = Instance.Get<TaskRecord>().GetTaskFormatString(taskById, this.enemyNationTaskData);
				if (this.enemyNationTaskData.isRuning)
				{
					this.enemyNationCompleteLbl.text = TextManager.GetString("UI16023");
					this.enemyWorkNationTaskBtn.isEnabled = true;
				}
				else if (this.enemyNationTaskData.isFinished)
				{
					this.enemyNationCompleteLbl.text = TextManager.GetString("UI110003");
					this.enemyWorkNationTaskBtn.isEnabled = false;
				}
				AwardVo awardById = TaskManager.GetAwardById(taskById.AwardID);
				if (awardById != null)
				{
					this.enemyTaskAwardItems = UtilTools.AwardVoToList(awardById, true);
					int count = this.enemyTaskAwardItems.Count;
					// This is the last section, so returning here only leaves the enemy slots as
					// they were.
					if (count <= 0)
					{
						return;
					}
					if (count > this.enemyTaskItems.Length)
					{
						count = this.enemyTaskItems.Length;
					}
					for (int j = 0; j < this.enemyTaskItems.Length; j++)
					{
						if (this.enemyTaskItems[j] != null)
						{
							if (j < count)
							{
								if (this.enemyTaskAwardItems[j] != null)
								{
									this.enemyTaskItems[j].gameObject.SetActive(true);
									PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(this.enemyTaskAwardItems[j].itemId, this.enemyTaskAwardItems[j].num);
									ItemObjectShow.SingleItemShow(itemInfo, this.enemyTaskItems[j], 0, null, false, 0f, 0f);
								}
								else
								{
									this.enemyTaskItems[j].gameObject.SetActive(false);
								}
							}
							else
							{
								this.enemyTaskItems[j].gameObject.SetActive(false);
							}
						}
					}
				}
			}
		}
		else
		{
			if (this.down != null)
			{
				this.down.SetActive(false);
			}
			if (this.enemyPrompt != null)
			{
				this.enemyPrompt.SetActive(true);
			}
		}
	}

	private void ConfirmQuit(PromptType data)
	{
		// OK handler of the insufficient-funds prompts. It ignores its argument and opens
		// NationInfoPanel and then ShopUIPanel.
		GUIManager.ShowView<NationInfoPanel>(new object[0]);
		GUIManager.ShowView<ShopUIPanel>(new object[0]);
	}

	private void CompleteCost(TaskItemData.NationTaskType type)
	{
		// The enum is cast to int for the lookup, so its values must match the 0/1 keys used
		// elsewhere. With no entry for the side, nothing happens. If MIngot is at least
		// completeCost, control passes to ExecuteTask(data, side), which checks the price again.
		NationInfoTask.TaskUnit task;
		long mIngot = Instance.Get<MoneyData>().MIngot;
		if (this.taskUnits.TryGetValue((int)type, out task))
		{
			if (mIngot < task.completeCost)
			{
				string content = string.Empty;
				content = TextManager.GetUIString("UIpay000022");
				PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
				promptType.layer = ViewLayer.GMPromptLayer;
				promptType.title = TextManager.GetUIString("UI50022");
				promptType.content = content;
				promptType.style = PromptType.Style.CANCEL;
				promptType.callback_ok = new PromptType.CallFunction(this.ConfirmQuit);
				// Any open SystemPrompt is destroyed first, so only this prompt is shown.
				if (GUIManager.HasView<SystemPrompt>())
				{
					GUIManager.DestroyView<SystemPrompt>();
				}
				GUIManager.ShowView<SystemPrompt>(promptType);
			}
			else if (type == TaskItemData.NationTaskType.SELF)
			{
				this.ExecuteTask(this.selfNationTaskData, 0);
			}
			else
			{
				this.ExecuteTask(this.enemyNationTaskData, 1);
			}
		}
	}

	private void FiveStarRef(TaskItemData.NationTaskType type)
	{
		// Same check against fiveStarRefCost. With MIngot 40 and a price of 50, the
		// insufficient-funds prompt appears. With MIngot 60, FiveStarRefBuy asks for confirmation.
		NationInfoTask.TaskUnit task;
		long mIngot = Instance.Get<MoneyData>().MIngot;
		if (this.taskUnits.TryGetValue((int)type, out task))
		{
			if (mIngot < task.fiveStarRefCost)
			{
				string content = string.Empty;
				content = TextManager.GetUIString("UIpay000022");
				PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
				promptType.layer = ViewLayer.GMPromptLayer;
				promptType.title = TextManager.GetUIString("UI50022");
				promptType.content = content;
				promptType.style = PromptType.Style.CANCEL;
				promptType.callback_ok = new PromptType.CallFunction(this.ConfirmQuit);
				if (GUIManager.HasView<SystemPrompt>())
				{
					GUIManager.DestroyView<SystemPrompt>();
				}
				GUIManager.ShowView<SystemPrompt>(promptType);
			}
			else if (type == TaskItemData.NationTaskType.SELF)
			{
				this.FiveStarRefBuy(0);
			}
			else
			{
				this.FiveStarRefBuy(1);
			}
		}
	}

	private void ExecuteNationTaskRef(TaskItemData.NationTaskType type)
	{
		NationInfoTask.TaskUnit task;
		// Free refreshes left are totalRefCount minus useRefCount. With 3 total and 3 used, 0 are
		// left, so MIngot must cover refCost. With 3 total and 1 used, the ingot check is skipped.
		// Both paths send 5, the side, the current taskNo (0 when there is no row) and 1.
		if (this.taskUnits.TryGetValue((int)type, out task))
		{
			long mIngot = Instance.Get<MoneyData>().MIngot;
			if (task.totalRefCount - task.useRefCount <= 0)
			{
				if (mIngot < task.refCost)
				{
					string content = string.Empty;
					content = TextManager.GetUIString("UIpay000022");
					PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
					promptType.layer = ViewLayer.GMPromptLayer;
					promptType.title = TextManager.GetUIString("UI50022");
					promptType.content = content;
					promptType.style = PromptType.Style.CANCEL;
					promptType.callback_ok = new PromptType.CallFunction(this.ConfirmQuit);
					if (GUIManager.HasView<SystemPrompt>())
					{
						GUIManager.DestroyView<SystemPrompt>();
					}
					GUIManager.ShowView<SystemPrompt>(promptType);
				}
				else if (type == TaskItemData.NationTaskType.SELF)
				{
					if (this.selfNationTaskData != null)
					{
						GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
						{
							5,
							0,
							this.selfNationTaskData.taskNo,
							1
						});
					}
					else
					{
						GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
						{
							5,
							0,
							0,
							1
						});
					}
				}
				else if (this.enemyNationTaskData != null)
				{
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
					{
						5,
						1,
						this.enemyNationTaskData.taskNo,
						1
					});
				}
				else
				{
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
					{
						5,
						1,
						0,
						1
					});
				}
			}
			else if (type == TaskItemData.NationTaskType.SELF)
			{
				if (this.selfNationTaskData != null)
				{
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
					{
						5,
						0,
						this.selfNationTaskData.taskNo,
						1
					});
				}
				else
				{
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
					{
						5,
						0,
						0,
						1
					});
				}
			}
			else if (this.enemyNationTaskData != null)
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
				{
					5,
					1,
					this.enemyNationTaskData.taskNo,
					1
				});
			}
			else
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
				{
					5,
					1,
					0,
					1
				});
			}
		}
	}

	private void ExecuteTask(TaskItemData data, int nation)
	{
		// A null row does nothing. A running quest needs a taskUnits entry for the side: if MIngot
		// covers completeCost, a confirmation passes taskNo to ReqFinishTask, otherwise the
		// insufficient-funds prompt opens. A finished quest sends 3 with taskNo right away, with
		// no prompt.
		if (data == null)
		{
			return;
		}
		if (data.isRuning)
		{
			NationInfoTask.TaskUnit task;
			if (this.taskUnits.TryGetValue(nation, out task))
			{
				long mIngot = Instance.Get<MoneyData>().MIngot;
				if (mIngot < task.completeCost)
				{
					SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI50022"), TextManager.GetUIString("UIpay000022"), PromptType.Style.CANCEL, new PromptType.CallFunction(this.ConfirmQuit), null, null, null);
				}
				else
				{
					SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI16025", new object[]
					{
						task.completeCost
					}), PromptType.Style.CANCEL, new PromptType.CallFunction(this.ReqFinishTask), data.taskNo, null, null);
				}
			}
		}
		else if (data.isFinished)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
			{
				3,
				data.taskNo
			});
		}
	}

	public void ReqFinishTask(PromptType data)
	{
		// okParam holds the taskNo boxed by ExecuteTask. Negative values are dropped, and the rest
		// are sent with 7.
		if (data != null && data.okParam != null)
		{
			int taskNo = 0;
			taskNo = (int)data.okParam;
			if (taskNo < 0)
			{
				return;
			}
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
			{
				7,
				taskNo
			});
		}
	}

	private void ExecuteTask(TaskItemData data)
	{
		// Acts only on running quests. The target scene id is evaluated from TaskVo.scene, or 0
		// when scene is empty. If it matches the current scene, 18 is sent at once. Otherwise a
		// prompt names the destination and leaves the same send to ReqSwitchScene.
		if (data == null)
		{
			return;
		}
		if (data.isRuning)
		{
			TaskVo taskById = TaskManager.GetTaskById(data.taskNo);
			if (taskById != null)
			{
				int sceneId = 0;
				if (string.IsNullOrEmpty(taskById.scene))
				{
					sceneId = 0;
				}
				else
				{
					sceneId = (int)Expression.Express(taskById.scene);
				}
				if (sceneId == GameSceneManager.sceneID)
				{
					// NationInfoPanel closes only when SendCustom reports success and the panel is
					// open.
					if (GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
					{
						18,
						data.taskNo
					}) && GUIManager.HasView<NationInfoPanel>())
					{
						GUIManager.DestroyView<NationInfoPanel>();
					}
				}
				else
				{
					int nationId = MapConfigManager.QueryNationIdBySceneId(sceneId);
					SceneIDComparisionData sceneIDComparisionData = MapConfigManager.GetSceneIDComparisionData(sceneId);
					string target = string.Empty;
					if (sceneIDComparisionData != null)
					{
						// For a scene with a nation id that is not a mid scene, the text is the
						// nation name plus the region name, green for the player's own nation and
						// red otherwise. Other known scenes show only the region name, and unknown
						// scenes leave the text empty.
						if (nationId != -1 && !MapConfigManager.IsMidScene(sceneId))
						{
							target = UtilTools.StringBuilder(new object[]
							{
								NationData.GetNationName(nationId),
								" •",
								TextManager.GetString(sceneIDComparisionData.regionMapName)
							});
							if (ObjectManager.mRole != null && ObjectManager.mRole.Nation == nationId)
							{
								target = LabelTool.GreenString(target);
							}
							else
							{
								target = LabelTool.RedString(target);
							}
						}
						else
						{
							target = TextManager.GetString(sceneIDComparisionData.regionMapName);
						}
					}
					SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("sys_task_nation_prompt", new object[]
					{
						target
					}), PromptType.Style.CANCEL, new PromptType.CallFunction(this.ReqSwitchScene), data.taskNo, null, null);
				}
			}
		}
	}

	public void ReqSwitchScene(PromptType data)
	{
		// Same send and close as the same-scene branch of ExecuteTask, run once the player
		// confirms. taskNo is unboxed from okParam, and negative values are ignored.
		if (data != null && data.okParam != null)
		{
			int taskNo = 0;
			taskNo = (int)data.okParam;
			if (taskNo < 0)
			{
				return;
			}
			if (GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
			{
				18,
				taskNo
			}) && GUIManager.HasView<NationInfoPanel>())
			{
				GUIManager.DestroyView<NationInfoPanel>();
			}
		}
	}

	private bool ShowTaskItemTips(GameObject go)
	{
		// Matches the clicked object against each side's reward slots and shows the tip for the
		// award at the same index. It returns true on the first match.
		if (this.selfTaskItems != null)
		{
			int selfCount = this.selfTaskItems.Length;
			for (int i = 0; i < selfCount; i++)
			{
				if (this.selfTaskItems[i] != null)
				{
					if (this.selfTaskItems[i].gameObject == go)
					{
						Instance.Get<ShowTip>().ShowItemTip(this.selfTaskAwardItems[i].itemId, this.selfTaskAwardItems[i].num);
						return true;
					}
				}
			}
		}
		if (this.enemyTaskItems != null)
		{
			int enemyCount = this.enemyTaskItems.Length;
			for (int j = 0; j < enemyCount; j++)
			{
				if (this.enemyTaskItems[j] != null)
				{
					if (this.enemyTaskItems[j].gameObject == go)
					{
						Instance.Get<ShowTip>().ShowItemTip(this.enemyTaskAwardItems[j].itemId, this.enemyTaskAwardItems[j].num);
						return true;
					}
				}
			}
		}
		return false;
	}

	private void OnNationGrantStateCallBack(params object[] args)
	{
		// args holds a VarList and a start index. Two leading values are skipped, then the start
		// time and duration are read as 64-bit values. With start 1000, duration 600 and now 1500,
		// the descriptions show. At now 1600 they do not. This handler never hides them.
		if (args == null || args.Length != 2)
		{
			return;
		}
		VarList varList = args[0] as VarList;
		if (varList == null)
		{
			return;
		}
		int index = (int)args[1];
		index++;
		index++;
		long startTime = varList.GetInt64(index++);
		long duration = varList.GetInt64(index++);
		long now = GameDefine.GetUTCTime();
		if (now > startTime && now - startTime < duration)
		{
			if (this.selfGrantDesc != null)
			{
				this.selfGrantDesc.gameObject.SetActive(true);
			}
			if (this.enemyGrantDesc != null)
			{
				this.enemyGrantDesc.gameObject.SetActive(true);
			}
		}
	}

	private void OnNationTaskCallBack(params object[] args)
	{
		// Layout is a count followed by that many records of twelve ints, read in TaskUnit field
		// order, with the two cost types cast to CapitalType. If count is 0 or less, the method
		// returns without touching taskUnits or redrawing.
		if (args == null || args.Length != 2)
		{
			return;
		}
		VarList varList = args[0] as VarList;
		if (varList == null)
		{
			return;
		}
		int index = (int)args[1];
		int count = varList.GetInt(index++);
		if (count <= 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			NationInfoTask.TaskUnit taskUnit;
			taskUnit.nation = varList.GetInt(index++);
			taskUnit.useCount = varList.GetInt(index++);
			taskUnit.totalCount = varList.GetInt(index++);
			taskUnit.useRefCount = varList.GetInt(index++);
			taskUnit.totalRefCount = varList.GetInt(index++);
			taskUnit.refCost = varList.GetInt(index++);
			taskUnit.taskCostType = (MoneyData.CapitalType)varList.GetInt(index++);
			taskUnit.taskCost = varList.GetInt(index++);
			taskUnit.refCostType = (MoneyData.CapitalType)varList.GetInt(index++);
			taskUnit.fiveStarRefCost = varList.GetInt(index++);
			taskUnit.useRestoreCutCount = varList.GetInt(index++);
			taskUnit.completeCost = varList.GetInt(index++);
			// A record replaces the entry for its nation. If a side appears twice, the later
			// record wins.
			this.taskUnits[taskUnit.nation] = taskUnit;
		}
		this.RefTaskContent();
	}

	private void RefTaskContent()
	{
		// Updates side 0 and then side 1, skipping any unit that Null rejects. The remaining count
		// is totalCount minus useCount, so 5 total and 2 used shows 3, underlined.
		if (this.taskUnits == null || this.taskUnits.Count <= 0)
		{
			return;
		}
		NationInfoTask.TaskUnit taskUnit;
		if (this.taskUnits.TryGetValue(0, out taskUnit) && !taskUnit.Null())
		{
			if (this.selfTaskCountLbl != null)
			{
				this.selfTaskCountLbl.text = LabelTool.Underline(TextManager.GetString("ui_nationWar_019", new object[]
				{
					taskUnit.totalCount - taskUnit.useCount
				}));
			}
			// The named timer is recreated from useRestoreCutCount, so repeated server updates
			// restart the countdown instead of stacking timers.
			if (TimerManager.IsHaveTimer("NationInfoTask_selfUseRestoreCutCount"))
			{
				TimerManager.DestroyTimer("NationInfoTask_selfUseRestoreCutCount");
			}
			// Each tick, the handler receives the timer's current count and formats it with
			// ConvertSecsToHours.
			TimerManager.AddTimerCount("NationInfoTask_selfUseRestoreCutCount", taskUnit.useRestoreCutCount, new TimerManager.TimerManagerCountHandlerArgs(this.OnNationInfoTask_selfUseRestoreCutCount), new object[0]);
		}
		if (this.taskUnits.TryGetValue(1, out taskUnit) && !taskUnit.Null())
		{
			if (this.enemyTaskCountLbl != null)
			{
				this.enemyTaskCountLbl.text = LabelTool.Underline(TextManager.GetString("ui_nationWar_019", new object[]
				{
					taskUnit.totalCount - taskUnit.useCount
				}));
			}
			if (TimerManager.IsHaveTimer("NationInfoTask_enemyUseRestoreCutCountLbl"))
			{
				TimerManager.DestroyTimer("NationInfoTask_enemyUseRestoreCutCountLbl");
			}
			TimerManager.AddTimerCount("NationInfoTask_enemyUseRestoreCutCountLbl", taskUnit.useRestoreCutCount, new TimerManager.TimerManagerCountHandlerArgs(this.OnNationInfoTask_enemyUseRestoreCutCountLbl), new object[0]);
		}
	}

	private void OnNationInfoTask_selfUseRestoreCutCount(int count, params object[] args)
	{
		if (this.selfUseRestoreCutCountLbl != null)
		{
			this.selfUseRestoreCutCountLbl.text = GameDefine.ConvertSecsToHours(count);
		}
	}

	private void OnNationInfoTask_enemyUseRestoreCutCountLbl(int count, params object[] args)
	{
		if (this.enemyUseRestoreCutCountLbl != null)
		{
			this.enemyUseRestoreCutCountLbl.text = GameDefine.ConvertSecsToHours(count);
		}
	}

	/// <summary>
	/// side is both the taskUnits key and the value sent to the server, so 0 buys for the own side
	/// and 1 for the enemy side. Nothing happens until the counters have arrived.
	/// </summary>
	private void TaskBuy(int side)
	{
		if (this.taskUnits == null || this.taskUnits.Count <= 0)
		{
			return;
		}
		NationInfoTask.TaskUnit task;
		if (this.taskUnits.TryGetValue(side, out task))
		{
			// The prompt quotes taskCost and boxes side as okParam. No MIngot check runs here,
			// unlike the refresh and completion paths.
			SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("DailyFight_13", new object[]
			{
				task.taskCost
			}), PromptType.Style.CANCEL, new PromptType.CallFunction(this.ReqBuyNationTask), side, null, null);
		}
	}

	public void ReqBuyNationTask(PromptType data)
	{
		// Unboxes the side given by TaskBuy and sends it with 22.
		if (data == null || data.okParam == null)
		{
			return;
		}
		int nation = 0;
		nation = (int)data.okParam;
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
		{
			22,
			nation
		});
	}

	/// <summary>
	/// Shows the fiveStarRefCost price and passes side on to ReqFiveStarRefBuy.
	/// </summary>
	private void FiveStarRefBuy(int side)
	{
		if (this.taskUnits == null || this.taskUnits.Count <= 0)
		{
			return;
		}
		NationInfoTask.TaskUnit task;
		// FiveStarRef reaches this only after MIngot has covered fiveStarRefCost.
		if (this.taskUnits.TryGetValue(side, out task))
		{
			SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI15204", new object[]
			{
				task.fiveStarRefCost
			}), PromptType.Style.CANCEL, new PromptType.CallFunction(this.ReqFiveStarRefBuy), side, null, null);
		}
	}

	/// <summary>
	/// Side 0 refreshes the own-side quest. Any other value refreshes the enemy-side quest.
	/// </summary>
	public void ReqFiveStarRefBuy(PromptType data)
	{
		if (data == null || data.okParam == null)
		{
			return;
		}
		int side = 0;
		side = (int)data.okParam;
		// The message is 5, 4, the side's taskNo and the side. In ExecuteNationTaskRef, the second
		// value is the side and the last value is 1.
		if (side == 0)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
			{
				5,
				4,
				this.selfNationTaskData.taskNo,
				0
			});
		}
		else
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]
			{
				5,
				4,
				this.enemyNationTaskData.taskNo,
				1
			});
		}
	}
}
