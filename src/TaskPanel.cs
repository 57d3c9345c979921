/*
 * Shows the player's task list as collapsible sections (main, national-day activity, activity and
 * branch) and shows the selected task's text and reward icons. OnStart caches child widgets and
 * hooks each section tween's finish callback. OnShow subscribes UpdateGrid to TaskRecord and asks
 * it for data. Updates are batched through a short named timer into InitTaskData, which rebuilds
 * the menu items in a fixed section order. Clicking an item runs OnMenuItemClick, which tracks
 * mSelectedItem and fills the detail area through SetCurrTaskInfo. gameItems maps each built item
 * to its task data and is shared by the click, go and move handlers. OnHide destroys the built
 * objects and unsubscribes both record callbacks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.dorlemex.chosen.structs;
using UnityEngine;
public class TaskPanel : IView {
	
	// UI 组件
	// 关闭按钮
	private UIButton mBtnClose;
    
    /// <summary>
    /// 主线
    /// </summary>
    private GameObject mMain;

    /// <summary>
    /// 主线 Tween
    /// </summary>
    private TweenScale mMainTween;

    /// <summary>
    /// 主线 mainItemObj
    /// </summary>
    private GameObject mainItemObj = null;

    /// <summary>
    /// Apply record fetched once in OnStart. Its change callback copies Data into taskList and
    /// writes the remaining-count label.
    /// </summary>
    private TaskApplyRecord taskInfo;

    private GameObject mNationActivity;
    private TweenScale mNationActivityTween;

    private UILabel remainderTimes;

    private UIButton refreshBtn;

    private UIButton goBtn;

    private UIButton finishBtn;

    /// <summary>
    /// The single NATIONAL_DAY menu item. OnClick compares against it to show the refresh, go and
    /// finish buttons.
    /// </summary>
    private GameObject itemObj = null;

    /// <summary>
    /// Set true when itemObj is clicked. Set false on a main-item click or when the first apply
    /// record's ExecMaxCount is 0. InitNationActivityTaskData auto-selects itemObj only while this
    /// is true.
    /// </summary>
    private bool isShow;

    /// <summary>
    /// Rebuilt from taskInfo.Data on every show and every change; only element 0's ExecMaxCount is
    /// ever read.
    /// </summary>
    private List<TaskInfo> taskList = new List<TaskInfo>();

	/// <summary>
	/// 转向按钮
	/// </summary>
	private UIButton moveBtn;

	private UILabel title;

	private UILabel taskTitle;

	private UILabel info;

	// 设置NGUI中的颜色（248,222,15）
    private Color defaultColor = new Color(248f / 255, 222f / 255, 15f / 255);

    /// <summary>
    /// 活动
    /// </summary>
    private GameObject mActivity;

    /// <summary>
    /// 活动 Tween
    /// </summary>
    private TweenScale mActivityTween;
    
	/// <summary>
    /// 支线
    /// </summary>
    private GameObject mBranch;

    /// <summary>
    /// 支线 Tween
    /// </summary>
    private TweenScale mBranchTween;

	/// <summary>
    /// 本国
    /// </summary>
    private GameObject mSelfNation;

    /// <summary>
    /// 本国 Tween
    /// </summary>
    private TweenScale mSelfNationTween;

    /// <summary>
    /// 敌国
    /// </summary>
    private GameObject mEnemyNation;

    /// <summary>
    /// 敌国 Tween
    /// </summary>
    private TweenScale mEnemyNationTween;
    
    /// <summary>
    /// 任务Item
    /// </summary>
    private GameObject mItem;

	// 任务按钮列表
	private Dictionary<GameObject, TaskItemData> gameItems;

	// 装备按钮对应的奖励
	private Dictionary<GameObject, AwardItem> equipawards;
	/// <summary>
	/// Pool of reward slots. Slots are cloned only when the index exceeds the pool, hidden between
	/// selections, and destroyed in OnHide.
	/// </summary>
	private List<GameObject> equips;

	// 当前选中的物品按钮
	private GameObject mSelectedItem;
				
	public const string Name = "TaskPanel";

	public TaskPanel() : base(Name) {
		bBlur = true;
		isEffect = true;
		isHideMainView = true;
		bEarlyZ = true;
		isPop = true;
		// The mask size is built as 1030 by 570 on x and y, with z left at 0.
		Vector3 m = Vector3.zero;
		m.x = 1030;
		m.y = 570;
		maskSize = m;
	}

	public override void OnDestroy() {
		// 销毁组件对象
		mBtnClose = null;
        mMain = null;
        mMainTween = null;
        mNationActivity = null;
        mNationActivityTween = null;
        remainderTimes = null;
        refreshBtn = null;
        goBtn = null;
        finishBtn = null;
        
		moveBtn = null;
		title = null;
		taskTitle = null;
		info = null;
        
        mActivity = null;
        mActivityTween = null;
        mBranch = null;
        mBranchTween = null;
        
        mItem = null;
        gameItems = null;
        equipawards = null;
		// equips is cleared rather than nulled, and only if OnStart ever created it.
		if (equips != null) {
			equips.Clear();
		}
		mSelectedItem = null;

		base.OnDestroy();
	}

	/// <summary>
	/// Must run before OnShow or OnHide, because both use gameItems, equips and equipawards, which
	/// are created only here.
	/// </summary>
	public override void OnStart() { // 开场动画

		// 初始化数据集合
		gameItems = new Dictionary<GameObject, TaskItemData>();
		equipawards = new Dictionary<GameObject, AwardItem>();
        equips = new List<GameObject>();
		// Hidden template. GetEquipItem clones it under the same parent and activates each clone.
		GameObject item = this.GetChild("main/boxs/equipItem");
		item.SetActive(false);

		// 获取对象
		mBtnClose = this.GetChild<UIButton>("close");
        mItem = this.GetChild("item");
        mMain = this.GetChild("SubPanel/Table/Main");
        GameObject dw = this.GetChild("SubPanel/Table/Main/tween");
        mMainTween = dw.GetComponent<TweenScale>();
        mMainTween.SetOnFinished(new EventDelegate(SetOnFinishedMain));
		moveBtn = this.GetChild<UIButton>("main/move");
		title = this.GetChild<UILabel>("main/title");
		taskTitle = this.GetChild<UILabel>("main/taskTitle");
		info = this.GetChild<UILabel>("main/info");

        // Subscribes once at start. OnHide unsubscribes this callback.
        this.taskInfo = Instance.Get<TaskApplyRecord>();
        if (this.taskInfo != null)
        {
            this.taskInfo.RegistCallback(OnInfoChanged);
        }
        this.mNationActivity = this.GetChild("SubPanel/Table/NationActivity");
        dw = this.GetChild("SubPanel/Table/NationActivity/tween");
        this.mNationActivityTween = dw.GetComponent<TweenScale>();
        if (this.mNationActivityTween != null)
        {
            this.mNationActivityTween.SetOnFinished(SetOnFinishedNationActivity);
        }
        this.remainderTimes = this.GetChild<UILabel>("main/label");
        this.refreshBtn = this.GetChild<UIButton>("main/RefreshBtn");
        this.goBtn = this.GetChild<UIButton>("main/GoBtn");
        this.finishBtn = this.GetChild<UIButton>("main/FinishBtn");

        mActivity = this.GetChild("SubPanel/Table/Activity");
        dw = this.GetChild("SubPanel/Table/Activity/tween");
        mActivityTween = dw.GetComponent<TweenScale>();
		mActivityTween.SetOnFinished (SetOnFinishedActivity);

        mBranch = this.GetChild("SubPanel/Table/Branch");
        dw = this.GetChild("SubPanel/Table/Branch/tween");
        mBranchTween = dw.GetComponent<TweenScale>();
        mBranchTween.SetOnFinished(new EventDelegate(SetOnFinishedBranch));
				
        mSelfNation = this.GetChild("SubPanel/Table/SelfNation");
		// Both nation sections start hidden. Their tweens are still wired so the title sprite
		// follows their expand state.
		mSelfNation.SetActive(false);
		dw = this.GetChild("SubPanel/Table/SelfNation/tween");
        mSelfNationTween = dw.GetComponent<TweenScale>();
		mSelfNationTween.SetOnFinished (new EventDelegate (SetOnFinishedSelfNation));

		mEnemyNation = this.GetChild("SubPanel/Table/EnemyNation");
		mEnemyNation.SetActive(false);
		dw = this.GetChild("SubPanel/Table/EnemyNation/tween");
        mEnemyNationTween = dw.GetComponent<TweenScale>();
		mEnemyNationTween.SetOnFinished (new EventDelegate (SetOnFinishedEnemyNation));
	}

    /// <summary>
    /// Pass true to show the count label, refresh, go and finish buttons and hide the move button;
    /// pass false for the reverse. Each widget is null-checked independently.
    /// </summary>
    private void SetActivityBtnState(bool isShow)
    {
        if (this.moveBtn != null)
        {
            this.moveBtn.gameObject.SetActive(!isShow);
        }
        if (this.remainderTimes != null)
        {
            this.remainderTimes.gameObject.SetActive(isShow);
        }
        if (this.refreshBtn != null)
        {
            this.refreshBtn.gameObject.SetActive(isShow);
        }
        if (this.goBtn != null)
        {
            this.goBtn.gameObject.SetActive(isShow);
        }
        if (this.finishBtn != null)
        {
            this.finishBtn.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// After the tween ends, a scale other than Vector3.one selects the up sprite and exactly one
    /// selects the down sprite. Unity's Vector3 inequality uses a small tolerance.
    /// </summary>
    private void SetOnFinishedNationActivity()
    {
        UISprite spirte = IView.GetChild<UISprite>("title", this.mNationActivity);
        this.SetMenuItemState(spirte, this.mNationActivityTween.value != Vector3.one);
    }

    private void SetOnFinishedMain()
    {
        UISprite spirte = IView.GetChild<UISprite>("title", this.mMain);
        this.SetMenuItemState(spirte, this.mMainTween.value != Vector3.one);
    }

    private void SetOnFinishedActivity()
    {
        UISprite spirte = IView.GetChild<UISprite>("title", this.mActivity);
        this.SetMenuItemState(spirte, this.mActivityTween.value != Vector3.one);
    }
    
    private void SetOnFinishedBranch()
    {
        UISprite spirte = IView.GetChild<UISprite>("title", this.mBranch);
        this.SetMenuItemState(spirte, this.mBranchTween.value != Vector3.one);
    }
    
    private void SetOnFinishedSelfNation()
    {
        UISprite spirte = IView.GetChild<UISprite>("title", this.mSelfNation);
        this.SetMenuItemState(spirte, this.mSelfNationTween.value != Vector3.one);
    }
    
    private void SetOnFinishedEnemyNation()
    {
        UISprite spirte = IView.GetChild<UISprite>("title", this.mEnemyNation);
        this.SetMenuItemState(spirte, this.mEnemyNationTween.value != Vector3.one);
    }

    /// <summary>
    /// Maps true to "zuobianyeqian-up" and false to "zuobianyeqian-down". A null sprite is silently
    /// ignored in both branches.
    /// </summary>
    private void SetMenuItemState(UISprite sprite, bool state)
    {
        if (state)
        {
            if (sprite != null)
            {
                sprite.spriteName = "zuobianyeqian-up";
            }
        }
        else
        {
            if (sprite != null)
            {
                sprite.spriteName = "zuobianyeqian-down";
            }
        }
    }

	public override void OnShow() { // 打开界面
        base.OnShow();
		// Registering before QueryData ensures records delivered in response, even synchronously,
		// reach UpdateGrid.
		Instance.Get<TaskRecord>().RegistCallback(UpdateGrid);
		Instance.Get<TaskRecord>().QueryData();

        this.InitTaskApplyRecordData();
	}

    private void InitTaskApplyRecordData()
    {
        this.taskList.Clear();

        if (this.taskInfo != null)
        {
            // A first record with ExecMaxCount 0 hides the activity buttons and returns early,
            // leaving taskList empty. Empty Data skips the loop and leaves the label untouched.
            if (this.taskInfo.Data.Count > 0 && this.taskInfo.Data[0].ExecMaxCount == 0)
            {
                this.isShow = false;
                this.SetActivityBtnState(false);
                return;
            }

            for (int i = 0; i < this.taskInfo.Data.Count; i++)
            {
                this.taskList.Add(this.taskInfo.Data[i]);
            }
            if (this.taskList.Count > 0 && this.remainderTimes != null)
            {
                // The "ui_nationWar_019" text is formatted with the first record's ExecMaxCount,
                // then underlined. For example, 3 is substituted into that string.
                this.remainderTimes.text = LabelTool.Underline(TextManager.GetString("ui_nationWar_019", this.taskList[0].ExecMaxCount));
            }
        }
    }

    #region 界面类型

    /// <summary>
    /// GetItemObject maps these to TaskType values. NATION_SELF and NATION_ENEMY both map to
    /// NATION, and NONE falls to MAIN through the default case.
    /// </summary>
    public enum SelectType
    {
        NONE,
        MAIN,
        ACTIVITY,
        BRANCH,
        NATION_SELF,
        NATION_ENEMY,
        BATTLE,
        GUILD,
        NATIONAL_DAY//普通任务：圆周年活动
    }

    // 界面类型
    private SelectType m_CurShowType = SelectType.NONE;

    /// <summary>
    /// The argument is unboxed as int, so a null argument throws. The type is stored after OnShow,
    /// which is fine because InitTaskData runs later from the delay timer and reads it there.
    /// </summary>
    public override void OnShow(object arge)
    {
        this.OnShow();
        this.m_CurShowType = (SelectType)((int)arge);
    }

    #endregion

	public override void OnHide() { // 关闭界面
        base.OnHide();

		// Destroys the built menu items and reward slots, then clears all three collections so the
		// next show starts empty.
		foreach (KeyValuePair<GameObject, TaskItemData> pair in gameItems) {
			DestroyUtils.GameDestory(pair.Key);
		}

		foreach (GameObject go in equips) {
			DestroyUtils.GameDestory(go);
		}

		gameItems.Clear();
        equips.Clear();
		equipawards.Clear();
		// Cancels any pending InitTaskData so it cannot run against the cleared collections after
		// hiding.
		TimerManager.DestroyTimer(Name);

		Instance.Get<TaskRecord>().UnRegistCallback(UpdateGrid);

        if (this.taskInfo != null)
        {
            this.taskInfo.UnRegistCallback(OnInfoChanged);
        }
	}

	public override void OnClick(GameObject sender, System.Object param) {

        if (sender == mBtnClose.gameObject)
        { //关闭按钮
            this.OnClickCloseHandler();
        }
        else if (sender == this.mainItemObj) // 主线任务
        {
            if (this.mainItemObj != null)
            {
                this.isShow = false;
                this.SetActivityBtnState(false);
                this.OnMenuItemClick(this.mainItemObj);
            }
        }
        else if (sender == this.itemObj) // 活动任务
        {
            if (this.itemObj != null)
            {
                this.isShow = true;
                this.SetActivityBtnState(true);
                this.OnMenuItemClick(this.itemObj);
            }
        }
        else if (sender == this.refreshBtn.gameObject)
        { //刷新
            // The comparison is strict, so an ingot balance equal to the cost passes. For example,
            // 50 against 100 opens the shop prompt, while 100 against 100 opens the confirm prompt
            // that sends the refresh command.
            if (Instance.Get<MoneyData>().MIngot < TaskCfgManager.taskInfo.RefreshStarCost)
            {
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UIpay000022"), PromptType.Style.CANCEL, ConfirmCostIngot, null, null, null);
            }
            else
            {
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI15204", TaskCfgManager.taskInfo.RefreshStarCost), PromptType.Style.CANCEL, ReqFiveStarRefBuy, null, null, null);
            }
        }
        else if (sender == this.goBtn.gameObject)
        { //前往
            // Needs a non-null mSelectedItem, because Dictionary.ContainsKey throws on a null key.
            if (this.gameItems.ContainsKey(this.mSelectedItem))
            {
                TaskItemData item = this.gameItems[this.mSelectedItem];
                if (item != null)
                {
                    this.ImmediatelyGo(item);
                }
            }
        }
        else if (sender == this.finishBtn.gameObject)
        { //立即完成
            // Same pattern as refresh, using nCompleteCost. Confirming sends command 2 through
            // ReqFinishTask.
            if (Instance.Get<MoneyData>().MIngot < TaskCfgManager.taskInfo.nCompleteCost)
            {
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UIpay000022"), PromptType.Style.CANCEL, ConfirmCostIngot, null, null, null);
            }
            else
            {
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI16025", TaskCfgManager.taskInfo.nCompleteCost), PromptType.Style.CANCEL, ReqFinishTask, null, null, null);
            }
        }
	}

    /// <summary>
    /// The prompt's confirm action, used when ingots are short. It opens this panel and then the
    /// shop view.
    /// </summary>
    private void ConfirmCostIngot(PromptType data)
    {
        GUIManager.ShowView<TaskPanel>();
        GUIManager.ShowView<ShopUIPanel>();
    }

    /// <summary>
    /// Acts only on running tasks that TaskManager knows. An empty scene string counts as scene 0;
    /// otherwise the string is evaluated as an expression and cast to int. In the current scene it
    /// sends quest message 18 at once; elsewhere it asks first and passes taskNo to ReqSwitchScene.
    /// </summary>
    private void ImmediatelyGo(TaskItemData data)
    {
        if (data == null)
        {
            return;
        }
        if (data.isRuning)
        {
            TaskVo task = TaskManager.GetTaskById(data.taskNo);
            if (task != null)
            {
                int sceneID = 0;
                if (string.IsNullOrEmpty(task.scene))
                {
                    sceneID = 0;
                }
                else
                {
                    sceneID = (int)Expression.Express(task.scene);
                }
                if (sceneID == GameSceneManager.sceneID)
                {
                    bool send_result = GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, 18, data.taskNo);
                    if (send_result)
                    {
                        // NationInfoPanel is closed only when the send succeeds.
                        if (GUIManager.HasView<NationInfoPanel>())
                        {
                            GUIManager.DestroyView<NationInfoPanel>();
                        }
                    }
                }
                else
                {
                    int nationId = MapConfigManager.QueryNationIdBySceneId(sceneID);
                    SceneIDComparisionData sceneData = MapConfigManager.GetSceneIDComparisionData(sceneID);
                    string sceneName = string.Empty;
                    if (sceneData != null)
                    {
                        // A nation-owned non-mid scene is shown as nation name plus " •" plus
                        // region name. It is green when the player's nation matches and red
                        // otherwise. Any other scene shows only the region name, and an unknown
                        // scene leaves the name empty.
                        if (nationId != -1 && !MapConfigManager.IsMidScene(sceneID))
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
                    SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("sys_task_nation_prompt", sceneName), PromptType.Style.CANCEL, ReqSwitchScene, data.taskNo, null, null);
                }
            }
        }
    }

    /// <summary>
    /// okParam carries the boxed taskNo from ImmediatelyGo. Negative ids are dropped. A successful
    /// send closes this panel.
    /// </summary>
    private void ReqSwitchScene(PromptType data)
    {
        if (data != null && data.okParam != null)
        {
            int taskId = 0;
            taskId = (int)data.okParam;
            if (taskId < 0)
            {
                return;
            }
            bool send_result = GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, 18, taskId);
            if (send_result)
            {
                if (GUIManager.HasView<TaskPanel>())
                {
                    GUIManager.DestroyView<TaskPanel>();
                }
            }
        }
    }

    /// <summary>
    /// Values 1 and 2 match the literal arguments sent by ReqFiveStarRefBuy and ReqFinishTask.
    /// </summary>
    public enum TaskPanelCS
    {
        COMMAND_QUEST_FESTIVAL_CLIENT_FIVE_STAR = 1,//客户端请求5星任务刷新操作
        COMMAND_QUEST_FESTIVAL_CLIENT_COMPLETE_NOW = 2//客户端请求立即完成任务操作
    }

    private void ReqFiveStarRefBuy(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.COMMAND_FESTIVAL_TASK, 1);
    }

    private void ReqFinishTask(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.COMMAND_FESTIVAL_TASK, 2);
    }

	/// <summary>
	/// Any number of record changes within 0.05 seconds collapse into one InitTaskData, because a
	/// timer under Name is added only when none exists.
	/// </summary>
	private void UpdateGrid(RecordMode mode, Record<TaskItemData> rec, TaskItemData item, int row) {

		if (this == null) {
			return;
		}
        
		if(!TimerManager.IsHaveTimer(Name))
		{
			TimerManager.AddDelayTimer(Name, 0.05f, InitTaskData);

		}
	}

    /// <summary>
    /// Ignores its arguments and re-reads taskInfo.Data with the same rules as
    /// InitTaskApplyRecordData.
    /// </summary>
    private void OnInfoChanged(RecordMode mode, Record<TaskInfo> joinData, TaskInfo info, int row)
    {
        if (this == null)
        {
            return;
        }

        this.taskList.Clear();
        
        if (this.taskInfo != null)
        {
            if (this.taskInfo.Data.Count > 0 && this.taskInfo.Data[0].ExecMaxCount == 0)
            {
                this.isShow = false;
                this.SetActivityBtnState(false);
                return;
            }

            for (int i = 0; i < this.taskInfo.Data.Count; i++)
            {
                this.taskList.Add(this.taskInfo.Data[i]);
            }
            
            if (this.taskList.Count > 0 && this.remainderTimes != null)
            {
                this.remainderTimes.text = LabelTool.Underline(TextManager.GetString("ui_nationWar_019", this.taskList[0].ExecMaxCount));
            }
        }
    }

	/// <summary>
	/// Later sections can replace an earlier selection. With type NONE and both MAIN and ACTIVITY
	/// tasks present, main selects its item and activity then selects its own first item. If the
	/// national-day item was selected first, the type becomes NATIONAL_DAY, so activity selects
	/// only when nothing is selected.
	/// </summary>
	private void InitTaskData() {
        if (this.gameItems.Count > 0)
        {
            foreach (KeyValuePair<GameObject, TaskItemData> pair in this.gameItems)
            {
                DestroyUtils.GameDestory(pair.Key);
            }
            this.gameItems.Clear();
        }
		// 先暂时写死4个任务类型
		// 1 初始化主线任务数据
		this.InitMainTaskData();

        // 2 初始化国战活动任务数据
        this.InitNationActivityTaskData();

		// 3 初始化活动任务数据
		this.InitActivityTaskData();
				
		// 4 初始化支线任务数据
        this.InitBranchTaskData();
        // 没有任务
        if (this.mSelectedItem == null)
        {
            this.SetNotHaveTaskInfo();
        }

        // Resetting to NONE means the requested section steers only the first rebuild after
        // OnShow(arge).
        this.m_CurShowType = SelectType.NONE;

		// 更新菜单
        var table = this.GetChild<UITable>("SubPanel/Table");
        // Sections were toggled on or off, so the table relays them out on its next update.
        table.repositionNow = true;
	}

	/// <summary>
	/// Builds one item per ACTIVITY task, each 66 units below the previous one. The first item is
	/// selected for type NONE or ACTIVITY, or when nothing is selected yet.
	/// </summary>
	private void InitActivityTaskData() {
		// 检查固定任务类型
		List<TaskItemData> taskList = Instance.Get<TaskRecord>().GetTaskList(TaskType.Type.ACTIVITY);
		GameObject firstItem = null;
		if (taskList.Count > 0) {
			mActivity.gameObject.SetActive(true);
			for (int i = 0; i < taskList.Count; i++) {
				// 生成序列按钮
				if(i == 0)
				{
					firstItem = GetTaskItemObject (mActivityTween.gameObject, taskList [i], i);
				}
				else
				{
					GetTaskItemObject (mActivityTween.gameObject, taskList [i], i);
				}
			}

			// 显示当前任务
			if (m_CurShowType == SelectType.NONE || m_CurShowType == SelectType.ACTIVITY || mSelectedItem == null) {
				if (firstItem != null) {
					OnMenuItemClick (firstItem);
				}
			}
		} else {
			mActivity.gameObject.SetActive(false);
		}
	}

	private void InitMainTaskData() {

		// 检查固定任务类型
		List<TaskItemData> taskList = Instance.Get<TaskRecord>().GetTaskList(TaskType.Type.MAIN);
		if (taskList.Count > 0) {
			mMain.gameObject.SetActive(true);

			// Only the first MAIN task gets an item. It is kept in mainItemObj so OnClick can
			// recognise it.
			mainItemObj = GetTaskItemObject(mMainTween.gameObject, taskList[0], 0);

			// 显示当前任务
			if (m_CurShowType == SelectType.NONE || m_CurShowType == SelectType.MAIN) {
				this.OnMenuItemClick(mainItemObj);
			}
		}
		else
		{
			mMain.gameObject.SetActive(false);
		}
	}

    private void InitNationActivityTaskData()
    {
        // 检查固定任务类型
        List<TaskItemData> taskList = Instance.Get<TaskRecord>().GetTaskList(TaskType.Type.NATIONAL_DAY);
        if (taskList.Count > 0)
        {
            this.mNationActivity.gameObject.SetActive(true);
            itemObj = GetTaskItemObject(this.mNationActivityTween.gameObject, taskList[0], 0);
            // Auto-selects only while isShow is true, that is, after the user last clicked this
            // item and no zero-count record reset it.
            if(itemObj != null && isShow)
            {
                OnMenuItemClick(itemObj);
                m_CurShowType = SelectType.NATIONAL_DAY;
            }
        }
        else
        {
            this.mNationActivity.gameObject.SetActive(false);
        }
    }

    private void InitBranchTaskData()
    {
        // 检查固定任务类型
        List<TaskItemData> taskList = Instance.Get<TaskRecord>().GetTaskList(TaskType.Type.BRANCH);
        GameObject firstItem = null;
        if (taskList.Count > 0)
        {
            this.mBranch.gameObject.SetActive(true);
            for (int i = 0; i < taskList.Count; i++)
            {
                if (i == 0)
                {
                    firstItem = GetTaskItemObject(this.mBranchTween.gameObject, taskList[i], i);
                }
                else
                {
                    GetTaskItemObject(this.mBranchTween.gameObject, taskList[i], i);
                }
            }            
            // Branch selects its first item only when BRANCH was requested or no earlier section
            // selected anything.
            if (m_CurShowType == SelectType.BRANCH || this.mSelectedItem == null)
            {
                if (firstItem != null)
                {
                    OnMenuItemClick(firstItem);
                }
            }
        }
        else
        {
            this.mBranch.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Finds the built item whose taskNo equals the first task of the mapped type. For NATION, a
    /// nation of 0 matches NATION_SELF and 1 matches NATION_ENEMY. It returns null when the list is
    /// empty or no item matches.
    /// </summary>
    private GameObject GetItemObject(SelectType type) // 获得生产的任务子项
    {
        TaskType.Type taskType;
        switch (type)
        {
            case SelectType.BRANCH:
                taskType = TaskType.Type.BRANCH;
                break;
            case SelectType.ACTIVITY:
                taskType = TaskType.Type.ACTIVITY;
                break;
            case SelectType.BATTLE:
                taskType = TaskType.Type.BATTLE;
                break;
            case SelectType.GUILD:
                taskType = TaskType.Type.GUILD;
                break;
            case SelectType.MAIN:
                taskType = TaskType.Type.MAIN;
                break;
            case SelectType.NATION_ENEMY:
                taskType = TaskType.Type.NATION;
                break;
            case SelectType.NATION_SELF:
                taskType = TaskType.Type.NATION;
                break;
            case SelectType.NATIONAL_DAY:
                taskType = TaskType.Type.NATIONAL_DAY;
                break;
            default:
                taskType = TaskType.Type.MAIN;
                break;
        }
        List<TaskItemData> taskList = Instance.Get<TaskRecord>().GetTaskList(taskType);
        if (taskList.Count > 0)
        {
            foreach (KeyValuePair<GameObject, TaskItemData> pair in this.gameItems)
            {
                if (taskType == TaskType.Type.NATION)
                {
                    if (pair.Value.taskNo == taskList[0].taskNo)
                    {
                        if (type == SelectType.NATION_SELF)
                        {
                            if (pair.Value.nation == 0)
                            {
                                return pair.Key;
                            }
                        }
                        else if (type == SelectType.NATION_ENEMY)
                        {
                            if (pair.Value.nation == 1)
                            {
                                return pair.Key;
                            }
                        }
                    }
                }
                else
                {
                    if (pair.Value.taskNo == taskList[0].taskNo)
                    {
                        return pair.Key;
                    }
                }
            }
        }
        return null;
    }

	private GameObject GetTaskItemObject(GameObject parent, TaskItemData data, int index) {
		// Clones the item template under the section tween and places it at y = index × -66, so
		// index 2 sits at -132.
		GameObject go = NGUITools.AddChild(parent, this.mItem);
		go.SetActive(true);
		Vector3 pos = Vector3.zero;
		pos.y = index * -66;
		go.transform.localPosition = pos;

		UIButton button = IView.GetChild<UIButton>("button", go);
        // A disabled button marks an unselected item; OnMenuItemClick enables only the selected
        // one.
        button.isEnabled = false;
		UILabel label = IView.GetChild<UILabel>("label", go);
		TaskVo task = TaskManager.GetTaskById(data.taskNo);
		// 设置Label
		if(task != null)
		{
			string title = TaskManager.GetString(task.Title);
			// Star characters are stripped from the menu label only; taskTitle in the detail area
			// keeps the full title.
			title = title.Replace("★", string.Empty);
			label.text = title;
		}
		gameItems.Add(go, data);
		// Any click on the item goes straight to OnMenuItemClick, which ignores repeated clicks on
		// the current item.
		UIEventListener.Get(go).onClick = OnMenuItemClick;

		return go;
	}

	// 菜单转换
	private void OnMenuItemClick(GameObject go) {
		// 如果相同就不处理
		if (go == mSelectedItem) { return; }				
		
		// 否则切换
		if (mSelectedItem != null) {
			// Re-disables the old selection's button before enabling the new one, keeping exactly
			// one highlighted.
			UIButton button = IView.GetChild<UIButton>("button", mSelectedItem);
            button.isEnabled = false;
		}
				
		// 更新显示
		UIButton btnMenu = IView.GetChild<UIButton>("button", go);
		btnMenu.isEnabled = true;
		mSelectedItem = go;
		// The indexer throws for objects not built by GetTaskItemObject, so only registered menu
		// items may be passed here.
		SetCurrTaskInfo(gameItems[mSelectedItem]);		
	}

    // 没有任务时的处理
    private void SetNotHaveTaskInfo()
    {
        // Runs when a rebuild leaves nothing selected. It hides the move button and shows the
        // "UI340013" text in the info label.
        UIButton btnMove = this.GetChild<UIButton>("main/move");
        UILabel lbl = this.GetChild<UILabel>("main/info");

        btnMove.gameObject.SetActive(false);
        lbl.text = TextManager.GetString("UI340013");
    }

	private void SetCurrTaskInfo(TaskItemData data) {

		TaskVo taskInfo = TaskManager.GetTaskById(data.taskNo);
		if (taskInfo == null) {
			return;
		}

		// Types 1 to 4 and 10 pick a header text. Any other type leaves the previous header in
		// place.
		switch (taskInfo.Type) {
			case 1:
				title.text = TextManager.GetString("UI19028");
				break;
			case 2:
				title.text = TextManager.GetString("UI19029");
				break;
			case 3:
				title.text = TextManager.GetString("UI19030");
				break;
			case 4:
				title.text = TextManager.GetString("UI15100");
				break;
            case 10:
                title.text = TextManager.GetString("Uijieri");
                break;
			default:
				break;
		}

		taskTitle.text = TaskManager.GetString(taskInfo.Title);
        // Types 4 and 10 take a formatted string from TaskRecord and a white title. All other
        // types use the static Desc and defaultColor.
        if (taskInfo.Type == 4)
        {
            info.text = Instance.Get<TaskRecord>().GetTaskFormatString(taskInfo, data);
            this.taskTitle.color = UnityEngine.Color.white;
        }
        else if (taskInfo.Type == 10)
        {
            info.text = Instance.Get<TaskRecord>().GetTaskFormatString(taskInfo, data);
            this.taskTitle.color = UnityEngine.Color.white;
        }
        else
        {
            info.text = TaskManager.GetString(taskInfo.Desc);
            this.taskTitle.color = this.defaultColor;
        }
		// Plain assignment replaces the earlier handler, so repeated selections do not stack click
		// callbacks.
		UIEventListener.Get(moveBtn.gameObject).onClick = OnClickMoveTask;
        UIEventListener.Get(info.gameObject).onClick = OnClickMoveTask;

        // 奖励物品信息
		com.dorlemex.chosen.structs.AwardVo vo = TaskManager.GetAwardById(taskInfo.AwardID);
		// Reward slots are refreshed only when an award record exists. Otherwise the slots from
		// the previous selection stay as they were.
		if (vo != null) {
			SetMainEquips(UtilTools.AwardVoToList(vo, true));
		}
	}

	/// <summary>
	/// Type 10 tasks reuse ImmediatelyGo's scene check. Other types pull a link value out of
	/// SimpleDesc and start the task through TaskLogic.
	/// </summary>
	private void OnClickMoveTask(GameObject go) {

		if (gameItems.ContainsKey(mSelectedItem)) {
			TaskItemData data = gameItems[mSelectedItem];
			if (data != null) {
				TaskVo task = TaskManager.GetTaskById(data.taskNo);
				if (task != null) {
                    if (task.Type == 10)
                    {
                        this.ImmediatelyGo(data);
                    }
                    else
                    {
                        string linkValue = UtilTools.GetUrlValue(TaskManager.GetString(task.SimpleDesc));
                        Instance.Get<TaskLogic>().StartTask(linkValue, data.taskNo);
                    }
				}
			}
		}
	}

	private void SetMainEquips(List<AwardItem> list) {
        this.ResetEquipItems();
		// At most five rewards are shown. For seven awards, slots 0 to 4 are used and the rest are
		// dropped.
		for (int i = 0; i < list.Count && i < 5; i++) {
			GameObject go = GetEquipItem(i);
			equipawards[go] = list[i];
			SetTextureData(go, list[i]);
		}


	}

    private void ResetEquipItems()
    {
        for (int i = 0; i < equips.Count; i++)
        {
            equips[i].SetActive(false);
        }
    }

	/// <summary>
	/// Index 0 sits at x = 0 and index 4 at x = 520, with 130 units between slots. The tip handler
	/// is attached only once, when a slot is first cloned.
	/// </summary>
	private GameObject GetEquipItem(int index)
	{
		GameObject item;
		int offset = 130;
		// 创建物品
		if (index >= equips.Count) {
			GameObject equipItem = this.GetChild("main/boxs/equipItem");
			item = UnityEngine.Object.Instantiate(equipItem.gameObject) as GameObject;
			item.transform.parent = equipItem.transform.parent;
			UIEventListener.Get(item).onClick = OnShowTip;
			equips.Add(item);
		}
		else
		{
			item = equips[index];
		}

		item.SetActive(true);
		item.transform.localRotation = Quaternion.identity;
		item.transform.localScale = Vector3.one;
		Vector3 position = Vector3.zero;
		position.x = offset * index;
		item.transform.localPosition = position;
		return item;
	}

	private void OnShowTip(GameObject go) { // 设置Tip
		// Relies on SetMainEquips storing an entry for every slot it activates; a slot with no
		// entry would throw here.
		AwardItem data = equipawards[go];
		Instance.Get<ShowTip>().ShowItemTip(data.itemId, data.quality);
	}

	// 刷新装备图片及数量
	private void SetTextureData(GameObject item, AwardItem data) {
		PackItemInfo pif = null;
		// isValue rewards and Item rewards look up by num, and Equip rewards by quality. Any other
		// type passes a null info to SingleItemShow.
		if (data.isValue) {
			pif = Instance.Get<ShowTip>().GetItemInfo(data.itemId, data.num);
		}
		else {
			if (data.type == AwardItem.AwardType.Equip) {
				pif = Instance.Get<ShowTip>().GetItemInfo(data.itemId, data.quality);
			} else if (data.type == AwardItem.AwardType.Item) {
				pif = Instance.Get<ShowTip>().GetItemInfo(data.itemId, data.num);
			}
		}

		if (item.transform != null) {
			ItemObjectShow.SingleItemShow(pif, item.transform, 0, null, false, 0f, 0f);
		}
	}

	private void OnClickCloseHandler() { // 关闭处理
		// Closes the panel through the base view's Hiding; cleanup then happens in OnHide.
		Hiding();
    }
}
