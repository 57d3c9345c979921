/*
 * Drives a pop-up prompt for one activity entry. OnShow(object) receives an ActivityVo plus counts
 * and picks a handler by the activity id. The handler fills the content and count labels and may
 * ask the server for fresh counts. The confirm and sweep buttons are then laid out according to
 * the static hot-blood-war flag. While shown, the view listens for custom message 431 to refresh
 * counts and for money changes to track owned gold; OnHide removes both listeners and any
 * countdown timer. Clicks are dispatched by comparing the sender against cached widgets, and
 * OnDestroy clears the references and resets the static flag to false.
 */
using UnityEngine;
using System;

public class ActivityPrompt : IView
{
	//--------------------------------------
	#region 常量
	public enum UPDATE_TYPE
	{
		/// <summary>
		/// Tells UpdateLabelNum which ActivityDataManager counter receives the current count; the
		/// numeric values themselves are not used in any arithmetic here.
		/// </summary>
		FIGHT = 1,
		FIRE = 2,
		ESCORT = 3,
	}
	/// <summary>
	/// Serves both as the view name passed to the base constructor and as the lookup name used by
	/// OnClosePanels.
	/// </summary>
	public const string Name = "ActivityPrompt";

    //--------------------------------------
    // 定时器key
    private const string ACTIVITYPROMPTTIMEKEY = "ActivityPromptTimeKey";
	#endregion

	//--------------------------------------
	#region UI变量
	UILabel mcontent;
	UISprite msure;
    UILabel sureLbl;
    UIButton mclose;
    UIButton sweepBtn;
    UILabel goldLbl;
    UISprite goldSp;
    //消耗金币
    long ownGoldNum = 0;
    /// <summary>
    /// Sweep cost read from the "Sweep" config entry. If that entry is empty it stays 0, so the
    /// gold check in OnClick passes whenever owned gold is not negative.
    /// </summary>
    int needGoldNum = 0;
    /// <summary>
    /// Static so it can be set through SetHotBloodWarState before the instance is shown; it is read
    /// during each OnShow(object) and reset to false in OnDestroy.
    /// </summary>
    static bool isHotBloodWar = false;
    //确定按钮初始布局
    Vector3 sureBtnPos = Vector3.zero;
    /// <summary>
    /// Together with sureBtnPos, captured in OnStart from the scene layout so the hot-blood branch
    /// can undo the centred, widened layout applied in the other branch.
    /// </summary>
    int sureBtnWidth = 0;
    #endregion

    //--------------------------------------
    #region 成员变量
    /// <summary>
	/// 当前数量标签
	/// </summary>
	UILabel mlabNum;
	/// <summary>
	/// 倒计时背景
	/// </summary>
	UISprite mTimeBack;
	/// <summary>
	/// 倒计时标签
	/// </summary>
	UILabel mLabelTime;
	/// <summary>
	/// 当前数据
	/// </summary>
	ActivityVo data;


	UIButton mAddBtn;
	UISprite mFinishTimes;
	/// <summary>
	/// Overwritten by both UpdateLabelNum and SpeUpdateLabelNum, so they always hold the last pair
	/// written to the count label by those two methods.
	/// </summary>
	public int curNum;
	public int maxNum;

    //每日活动难度选择界面
    private GameObject dailyDifViewObject;
    private UISprite difViewCloseBtn;

    private GameObject simpleBtn;
    private GameObject normalBtn;
    private GameObject difficultBtn;
	#endregion

	//--------------------------------------
	#region 构造
	public ActivityPrompt() : base(Name)
	{
		uiFlag = UI_TYPE_BIT.UITYPE_EXTEND;
		isPop = false;
		isShowBlackBg = true;
	}

    //---设置确定按钮上文本---
    public string SetSureLbl
    {
        set
        {
            // A value set before OnStart has found the label is silently dropped.
            if (sureLbl != null)
            {
                sureLbl.text = value;
            }
        }
    }

    //---设置状态是否进行热血战场---
    public static bool SetHotBloodWarState
    {
        set
        {
            isHotBloodWar = value;
        }
    }
#endregion

    //---------------------------------------  
    #region 接口
    public override void OnStart()
	{
		mcontent = GetChild<UILabel>("content");
		msure = GetChild<UISprite>("sure");
		if (msure != null)
		{
			// Recorded before any layout change; if msure is missing both values stay zero, and
			// the later restore also checks msure, so it is skipped.
			sureBtnPos = msure.transform.localPosition;
			sureBtnWidth = msure.width;
		}
        sureLbl = GetChild<UILabel>("sure/Label");
		mclose = GetChild<UIButton>("close");
        sweepBtn = GetChild<UIButton>("sweepBtn");
        goldLbl = GetChild<UILabel>("goldLbl");
        goldSp = GetChild<UISprite>("goldSp");

		mlabNum = GetChild<UILabel>("Sprite/labNum");
		mLabelTime = GetChild<UILabel>("timeback/labTime");
		mTimeBack = GetChild<UISprite>("timeback");
        mAddBtn = GetChild<UIButton>("Sprite/addbtn");
		mFinishTimes = GetChild<UISprite>("Sprite");

		// These two children are dereferenced without checks here and in OnShow, so they must
		// exist; OnRefreshTimer shows them again on ticks with a positive count.
		mLabelTime.gameObject.SetActive(false);
		mTimeBack.gameObject.SetActive(false);
        dailyDifViewObject = GetChild("DifView");
        // Starts hidden and is hidden again on each show; only OnClickDailyFight with result 0
        // opens it.
        dailyDifViewObject.SetActive(false);
        difViewCloseBtn = GetChild<UISprite>("DifView/closeBtn");
        simpleBtn = GetChild("DifView/button1");

        normalBtn = GetChild("DifView/button2");

        difficultBtn = GetChild("DifView/button3");

    }

    //---判断是否处于热血战场中并进行设置---
    //---注:除了热血战场仅开启了免费进入时段，其他时候均不开启---
    private void JudgeAndHandleHotBloodWar()
    {
        // Hot-blood mode shows the gold cost and sweep button and restores the recorded
        // confirm-button layout; otherwise those widgets are hidden and the confirm button is
        // moved and widened to stand alone.
        if(isHotBloodWar)
        {
            //注册金钱改变回调
            Instance.Get<MoneyData>().RegistCallback(OnGoldDataChanged);
            //获取玩家拥有的金币数
            ownGoldNum = Instance.Get<MoneyData>().GetMoneyValueByType(0);
            //获取服务器扫荡花费金钱数
            GetComsumeGoldNum();
            //显示消耗金币数
            ShowConsumeGoldNum();
            // The three widgets are toggled together only when all of them exist, so one missing
            // widget leaves the other two unchanged.
            if (goldLbl != null && goldSp != null && sweepBtn != null)
            {
                goldLbl.gameObject.SetActive(true);
                goldSp.gameObject.SetActive(true);
                sweepBtn.gameObject.SetActive(true);
            }
            if (msure != null)
            {
                msure.transform.localPosition = sureBtnPos;
                msure.width = sureBtnWidth;
            }
        }
        else
        {
            //设置按钮和文本状态
            SetBtnAndLblHide();
            //设置确定按钮位置
            SetSureBtnPosition();
            //扩大确定按钮
            BroadenSureBtn();
        }
    }

    //--------------------------
    /// <summary>
    /// 设置按钮和文本
    /// </summary>
    private void SetBtnAndLblHide()
    {
        if (goldLbl != null && goldSp != null && sweepBtn != null)
        {
            goldLbl.gameObject.SetActive(false);
            goldSp.gameObject.SetActive(false);
            sweepBtn.gameObject.SetActive(false);
        }
    }


    //--------------------------
    /// <summary>
    /// 设置确认按钮位置
    /// </summary>
    private void SetSureBtnPosition()
    {
        if (msure != null)
        {
            Vector3 vec = Vector3.zero;
            vec.x = 0;
            // Fixed position and width for the single centred button used when sweep is hidden.
            // The hot-blood branch restores the layout recorded in OnStart.
            vec.y = -155;
            msure.transform.localPosition = vec;
        }
    }


    //--------------------------
    /// <summary>
    /// 扩大确定按钮
    /// </summary>
    private void BroadenSureBtn()
    {
        if(msure != null)
        {
            // Fixed width for the standalone confirm button; the hot-blood branch puts back
            // sureBtnWidth instead.
            msure.width = 140;
        }
    }


    //--------------------------
    /// <summary>
    /// 获取服务器配置的消耗金钱数
    /// </summary>
    private void GetComsumeGoldNum()
    {
        string sweepConfig = GameConfigManager.GetConfigDataById("Sweep");
        if (!string.IsNullOrEmpty(sweepConfig))
        {
            // A missing or empty config entry leaves needGoldNum at its previous value.
            needGoldNum = UtilTools.IntParse(sweepConfig);
        }
    }


    //--------------------------
    /// <summary>
    /// 显示消耗的金钱类型和数量
    /// </summary>
    private void ShowConsumeGoldNum()
    {
        if(goldLbl != null)
        {
            goldLbl.text = needGoldNum.ToString();
        }
    }

    //--------------------------
    /// <summary>
    /// 金钱改变回调
    /// </summary>
    private void OnGoldDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
    {
        // CLEAR notifications and null units are ignored, so ownGoldNum keeps its last known
        // value.
        if (mode == RecordMode.CLEAR || unit == null)
            return;

        // Only units flagged 1 update the owned amount used by the sweep check; other money units
        // are ignored.
        if (unit.m_flag == 1)
        {
            ownGoldNum = unit.DataValue;
        }
    }

    /// <summary>
    /// The parameters shadow the curNum and maxNum fields, so those fields are not updated by this
    /// method.
    /// </summary>
    public void UpdateLblNum(int curNum, int maxNum)
    {
        if (mlabNum != null)
        {
            mlabNum.text = TextManager.GetString("activity_prompt_fire", curNum.ToString(), maxNum.ToString());
        }
    }

    public override void OnShow()
    {
        base.OnShow();

        //--为了使 DailyFight_PromptMessage 也不显示计时框和计时文本
        mLabelTime.gameObject.SetActive(false);
        mTimeBack.gameObject.SetActive(false);

        // Reset on every show so a difficulty panel left open does not reappear.
        dailyDifViewObject.SetActive(false);
    }

    /// <summary>
    /// 更新数量标签
    /// </summary>
    public void UpdateLabelNum(int max, int cur, UPDATE_TYPE type)		//UE2144256-服务器活动任务数量显示异常：添加活动任务类型参数用于更新正确的数据
    {
        // Mirrors the current count into the ActivityDataManager counter for the given type before
        // updating the label; the default case stores nothing.
        switch (type)
        {
            case UPDATE_TYPE.FIRE:
                ActivityDataManager.fireCurrTask = cur;
                break;
            case UPDATE_TYPE.ESCORT:
                ActivityDataManager.escortCurrTask = cur;
                break;
            case UPDATE_TYPE.FIGHT:
                ActivityDataManager.dailyCurrFight = cur;
                break;
            default:
                break;

        }
		maxNum = max;
		curNum = cur;
        // The format key comes from the current ActivityVo's limit, so data must already be set by
        // OnShow(object), including for calls from OnReciveActivity. For example, max 10 and cur 3
        // pass "3" then "10" to the format.
        mlabNum.text = TextManager.GetString(data.limit, curNum.ToString(), maxNum.ToString());
    }

	/// <summary>
	/// 更新数量标签
	/// </summary>
    private void SpeUpdateLabelNum(int max, int cur)
	{
        maxNum = max;
        curNum = cur;
        // Uses a fixed format key and, unlike UpdateLabelNum, writes nothing to
        // ActivityDataManager; only ResolveEscort calls it, while transporting.
        mlabNum.text = TextManager.GetString("UI70026", curNum.ToString(), maxNum.ToString());
	}

    /// <summary>
	/// 显示倒计时
	/// </summary>
	public void ShowCountTimer(int time)
	{
		if (time > 0)
		{
			// Zero or negative times start nothing, so the timer widgets stay hidden.
			TimerManager.AddTimerCount(ACTIVITYPROMPTTIMEKEY, time, OnRefreshTimer);
		}
	}
	/// <summary>
	/// 刷新倒计时
	/// </summary>
	private void OnRefreshTimer(int count, params object[] args)
	{
		// While count is positive the widgets show the formatted remaining time; at zero or below
		// both are hidden.
		if(count > 0)
		{
			if( mTimeBack )
			{
				mTimeBack.gameObject.SetActive(true);
			}
			if( mLabelTime )
			{
                mLabelTime.gameObject.SetActive(true);
				mLabelTime.text = TextManager.GetString("UI19010", UtilTools.TimeFormat(count));
			}
		}
        else
		{
			if( mLabelTime != null )
			{
				mLabelTime.gameObject.SetActive(false);
			}
			if( mTimeBack != null )
			{
				mTimeBack.gameObject.SetActive(false);
			}				
		}
	}

	public override void OnShow(object arge)
	{
		base.OnShow(arge);
		object[] showArgs = arge as object[];
        dailyDifViewObject.SetActive(false);

        // Three or four arguments mean [ActivityVo, current count, max count] plus an optional
        // escort bool. The casts unbox, so the counts must be boxed ints and the flag a boxed
        // bool, or an InvalidCastException is thrown.
        if (showArgs != null  && (showArgs.Length == 3 || showArgs.Length == 4))	
		{
			data = showArgs[0] as ActivityVo;
			if (data == null)
			{
				Hiding();
				return;
			}
			// Ids 4, 6 and 5 each go to their own handler. Any ActivityVo in this branch,
			// including other ids, still registers the message 431 callback, which OnHide removes.
			if (data.id == 4)
			{
				ResolveFight(data, (int)showArgs[1], (int)showArgs[2]);
			}
			else if (data.id == 6)
			{
				ResolveFire(data, (int)showArgs[1], (int)showArgs[2]);
			}
			else if (data.id == 5)
			{
				if (showArgs.Length == 4) 
				{
					ResolveEscort(data, (int)showArgs[1], (int)showArgs[2], (bool)showArgs[3]);
				}
				else
				{
					ResolveEscort(data, (int)showArgs[1], (int)showArgs[2]);
				}
			}

			//添加数量刷新
			CustomSystem.RegistCustomCallback(431, OnReciveActivity);

		}
		else if ((showArgs != null))
		{
			// For other argument counts the ActivityVo is still read from index 0. Only id 31
			// changes the content text and hides the count sprite, and no count callback is
			// registered in this branch.
			data = showArgs[0] as ActivityVo;
			if (data == null)
			{
				Hiding();
				return;
			}
			if (data.id == 31)
			{
				mcontent.text = UILabel.ForceBR(TextManager.GetUIString("UI_activity_hijack"));
				mFinishTimes.gameObject.SetActive(false);
			}
		}

        //判断处于何种状态并进行页面设置风格改变
        JudgeAndHandleHotBloodWar();
    }

	/// <summary>
	/// 服务器活动任务数量变更通知客户端
	/// </summary>
	private void OnReciveActivity(SysUtils.VarList args)
	{
		// Fields are read from index 2 onward. When the first one is 1, the next three are task
		// type, current count and max count; any other value ignores the message.
		int pos = 2;
		int id = args.GetInt(pos++);
		if (id == 1)
		{
			int class_id = args.GetInt(pos++);		//任务类型
			int number = args.GetInt(pos++);		//当前完成数量
			int maxNumber = args.GetInt(pos++);		//最大完成数量
            // Only task types 6 and 9 are routed, to FIRE and ESCORT respectively; any other type
            // is ignored.
            switch (class_id)
            {
                case 6:
                    UpdateLabelNum(maxNumber, number, UPDATE_TYPE.FIRE);
                    break;
                case 9:
                    UpdateLabelNum(maxNumber, number, UPDATE_TYPE.ESCORT);
                    break;
                default:
                    break;
            }
		}
	}

	/// <summary>
	/// 功能解析
	/// </summary>
	private void ResolveFight(ActivityVo data, int min, int max)
	{
        // Here min is the current count and max the limit, reordered into UpdateLabelNum's (max,
        // cur) parameters.
        UpdateLabelNum(max, min, UPDATE_TYPE.FIGHT);
        mcontent.text = TextManager.GetString(data.prompt);
        mAddBtn.gameObject.SetActive(true);

        // The countdown is considered only when a next-fight stamp has been set.
        if (DailyFightData.nextDailyFightStamp > 0)
        {
            UpdateDailyFightStamp();
        }
	}

	/// <summary>
	/// 功能解析
	/// </summary>
	private void ResolveFire(ActivityVo data, int min, int max)
	{
        UpdateLabelNum(max, min, UPDATE_TYPE.FIRE);
        mcontent.text = TextManager.GetString(data.prompt);
		// Without a role, the add button is not activated and no quest request is sent, but the
		// labels are already filled.
		if(null == ObjectManager.mRole)
		{
			return;
		}

		mAddBtn.gameObject.SetActive(true);

		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, 16, 6);
	}

	/// <summary>
	/// 功能解析
	/// </summary>
	private void ResolveEscort(ActivityVo data, int min, int max, bool bTransporting = false)
	{
		mcontent.text = TextManager.GetString(data.prompt);

		// While transporting, the label uses the fixed format and the add button is hidden;
		// otherwise the label is updated normally and the add button is shown.
		if( bTransporting )
        {
			SpeUpdateLabelNum(max, min);
            mAddBtn.gameObject.SetActive(false);
        }
		else
        {
			UpdateLabelNum(max, min, UPDATE_TYPE.ESCORT);
         	mAddBtn.gameObject.SetActive(true);  

        }
		if(null == ObjectManager.mRole)
		{
			return;
		}

		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, 16, 9);
	}

	public override void OnHide()
	{
		base.OnHide();

        // The timer is destroyed only if one exists under the shared key.
        if (TimerManager.IsHaveTimer(ACTIVITYPROMPTTIMEKEY))
        {
            TimerManager.DestroyTimer(ACTIVITYPROMPTTIMEKEY);
        }

        //取消数量刷新
        CustomSystem.UnRegistCustomCallback(431, OnReciveActivity);

        //取消注册钱财变化回调
        Instance.Get<MoneyData>().UnRegistCallback(OnGoldDataChanged);
	}

	public override void OnClick(GameObject sender, object param)
	{
		// The sender is compared with each cached widget in order and the first match handles the
		// click; the confirm branch reads data.id, so data must be set.
		if (msure.gameObject == sender)
		{
			if(data.id == 6)
			{
				// Fire and escort both require a role before requesting the task; the daily fight
				// branch has no such check.
				if(null == ObjectManager.mRole)
				{
					return;
				}
				OnPromptFire();
			}
			else if(data.id == 5)
			{
				if(null == ObjectManager.mRole)
				{
					return;
				}
				OnPromptEscort();
			}
			else if (data.id == 4)	//日常活动
			{
                OnClickDailyFight();
			}
			else if (data.id == 31)	//押镖
			{
				HijackActivity.ReqGotoHijackPosition();
				// After requesting movement, this prompt destroys itself if it is still
				// registered.
				if(GUIManager.HasView<ActivityPrompt>())
				{
					GUIManager.DestroyView<ActivityPrompt>();
				}
			}
				 
		}
        else if (sweepBtn.gameObject.Equals(sender))
        {
            //判断金币是否足够
            if(needGoldNum > ownGoldNum)
            {
                //金钱不足
                SystemText.ShowMsgTips(TextManager.GetUIString("UI110021"));
            }
            else
            {
                //发送一键扫荡协议
                DailyFightManager.RequestSweep();
            }
        }
        else if (mclose.gameObject == sender)
        {
            // ShowBack runs before Hiding so the previous view is restored as this one closes.
            GUIBackManager.ShowBack();
            Hiding();
        }
        else if (mAddBtn.gameObject == sender)
        {
            OnSendAddNum();
        }
        else if (difViewCloseBtn.gameObject == sender)
        {
            if (dailyDifViewObject != null)
            {
                dailyDifViewObject.SetActive(false);
            }
        }
        else if (sender == simpleBtn.gameObject)
        {
            // Each difficulty button stores its level in DailyFightData before entering the scene;
            // the prompt itself is not closed here.
            DailyFightData.dailyFightDif = 1;
            DailyFightManager.EnterDailyFightSence(1);
        }
        else if (sender == normalBtn.gameObject)
        {
            DailyFightData.dailyFightDif = 2;
            DailyFightManager.EnterDailyFightSence(2);
        }
        else if (sender == difficultBtn.gameObject)
        {
            DailyFightData.dailyFightDif = 3;
            DailyFightManager.EnterDailyFightSence(3);
        }
    }

	void OnSendAddNum()
	{
		// The add-count request depends on the activity id; any other id sends nothing.
		if(data.id == 6)
		{  
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, 6, 5);
		}
		else if(data.id == 5)
		{   
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, 6, 6);
		}
		else if(data.id == 4)
        {
            DailyFightManager.ReQuestAddFightTimers();
        }
	}

	public void OnPromptFire()
	{
       // After requesting the task, OnClosePanels destroys this prompt along with the related
       // panels.
       Instance.Get<TaskCustomLogic>().RequestActivityTask(6);
	   OnClosePanels();
	}

	void OnPromptEscort()
	{
        Instance.Get<TaskCustomLogic>().RequestActivityTask(9);
        OnClosePanels();
	}
	void OnPromptNumber()
	{
		// Ensures SystemText exists before its function is called, so the message has a view to go
		// to.
		if(!GUIManager.HasView<SystemText>())
		{
            GUIManager.ShowView<SystemText>();
		}
        GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("activity_prompt_num"));
	}

    //每日活动相关
	//统计当前可进行每日活动的时间
    public void UpdateDailyFightStamp()
    {
        uint currUTCTimeStamp = GameDefine.GetUTCTime();
        // Remaining seconds are the next stamp minus the current UTC time; a stamp of 1000 at time
        // 940 gives 60 and starts a 60-second countdown. A result of zero or less hides the
        // widgets and destroys the timer.
        int countDownTime = (int)(DailyFightData.nextDailyFightStamp - currUTCTimeStamp);
        if (countDownTime > 0)
        {
            ShowCountTimer(countDownTime);
        }
        else
        {
            mLabelTime.gameObject.SetActive(false);
            mTimeBack.gameObject.SetActive(false);
            TimerManager.DestroyTimer(ACTIVITYPROMPTTIMEKEY);
        }
        
    }

    private void OnCallSystemText(IView view, params object[] args)
    {
        // Exactly one argument, the message text, is expected; anything else shows nothing.
        if (args == null || args.Length != 1)
        {
            return;
        }
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            // The prompt data object comes from the pool and is filled completely before being
            // handed to the SystemText view.
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
            data.top = false;
            data.title = TextManager.GetUIString("UI30108");
            data.content = (string)args[0];
            data.style = PromptType.Style.FAILED;
            systemText.AddText(data);
        }
    }



    private void OnCallSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt prompt = (view as SystemPrompt);
        if (prompt != null)
        {
            // The message shows the maximum buy count and the cost of buying one. Confirming
            // closes the panels first and then buys one count.
            int cost = DailyFightData.GetBuyDailyFightCost(1);
            int maxBuyDay = DailyFightData.GetBuyDailyFightMaxLastCount();
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
            data.layer = 3;
            data.title = TextManager.GetUIString("UI30108");
            data.content = TextManager.GetString("DailyFight_8", maxBuyDay, cost);
            data.style = PromptType.Style.CANCEL;
            data.callback_ok = delegate(PromptType prompt_data)
            {
                OnClosePanels();
                DailyFightManager.BuyDailyFightCount(1);
            };
            prompt.UpdateContent(data);
        }
    }

    private void OnClickDailyFight()
    {
        // A result of 0 opens difficulty selection and 1 shows a cannot-complete message; any
        // other value offers to buy more counts.
        int result = DailyFightData.GetResultDailyFight();

        if (result == 0)
        {
            //选择难度
            if (dailyDifViewObject != null)
            {
                dailyDifViewObject.SetActive(true);
            }
        }
        else if (result == 1)
        {
            //提示今日无法完成该活动
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("DailyFight_9"));
        }
        else
        {
            //提示功能任务是否购买
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }
            GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
        }
    }


	/// <summary>
	/// 关闭各个界面
	/// </summary>
	private void OnClosePanels()
	{
        //关闭活动界面
		if (GUIManager.GetView<ActivityPanel>("ActivityPanel") != null)
		{
			// Each panel is destroyed only if found by name, so calling this with none open does
			// nothing; the list includes this prompt itself.
			GUIManager.DestroyView<ActivityPanel>();
		}
        //关闭活动提示界面
		if (GUIManager.GetView<ActivityPrompt>(ActivityPrompt.Name) != null)
		{
			GUIManager.DestroyView<ActivityPrompt>();
		}
        //关闭日常活动界面
		if (GUIManager.GetView<ActivePanel>("ActivePanel") != null)
		{
			GUIManager.DestroyView<ActivePanel>();
		}
        //关闭人物界面
		if (GUIManager.GetView<CharacterPanel>("CharacterPanel") != null)
		{
			GUIManager.DestroyView<CharacterPanel>();
		}
        //关闭征战生涯界面
		if (GUIManager.GetView<ArmyLifePanel>("ArmyLifePanel") != null)
		{
			GUIManager.DestroyView<ArmyLifePanel>();
		}
	}
    #endregion

    //---------------------------------------  
    #region Override
	public override void OnDestroy()
	{
		// References are cleared so the destroyed widgets are not held after the view is gone.
		mcontent = null;
		msure = null;
        sureLbl = null;
		mclose = null;
		mlabNum = null;
		mTimeBack = null;
		mLabelTime = null;
		data = null;
		mAddBtn = null;
        dailyDifViewObject = null;
        difViewCloseBtn = null;
        simpleBtn = null;
        normalBtn = null;
        difficultBtn = null;
        sweepBtn = null;
        goldLbl = null;
        goldSp = null;

        //将是否处于热血战场状态置为false
        SetHotBloodWarState = false;
        // The static flag has just been reset, so the next prompt uses the standalone confirm
        // layout unless SetHotBloodWarState is set to true again first.
        base.OnDestroy();
	}
	#endregion
}
