/*
 * Runs a timed catch game in which items fall from the top of the screen toward a catch point at
 * local y = -280, whose x follows mScrollBar. OnShow sends banquet state 2 and starts a 0.01 s
 * check timer. ReceiveFood then reads the remaining time, score and per-kind drop counts, and
 * starts the countdown and the spawn timers. Each spawned item is tracked as a FoodEvent in
 * mFoodList. OnTimerReceive tests each one against the catch point, and OnHoverEvent scores a
 * caught item, floats its score as digit sprites, sends state 3 with the item's flag and stops
 * tracking it. Flags 1–10 are foods, flag 11 is a single yuanbao dropped at a random moment, and
 * flag 12 is a bomb that lowers the score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;
using URandom = UnityEngine.Random;
using UScreen = UnityEngine.Screen;

public class ReceiveFoodPanel : IView
{
    #region 成员

	/// <summary>
	/// Pairs a falling object with its flag: 1–10 is a food kind, 11 the yuanbao and 12 a bomb.
	/// </summary>
	public class FoodEvent : Item
	{
		public GameObject foodObj;
		public int flag;
	}

	private	const   string  	RECEIVE_CHECK_TIMER              = "OnTimerReceiveCheck";     //检测

	private UILabel 			timeLabel;
	private UILabel 			scoreLabel;
	private UITexture 		    back;
	private UISprite 			food1;
	private UISprite 			mZhadan;
	private UISprite			yuanbao;
	private UIButton 			mCloseButton;
	private int 				scoreTotal;
	
	private GameObject FoodObj1;
	private GameObject ZhadanObj;
	private float speed =0;
	/// <summary>
	/// FOOD_TOTAL_SERVER is the number of count slots read from the server. FOOD_ADDSCROE_TOTAL is
	/// the number of scoring food kinds and also serves as the divisor 10 when splitting scores
	/// into digits.
	/// </summary>
	private const int FOOD_TOTAL_SERVER = 12;
	private const int FOOD_ADDSCROE_TOTAL = 10;
	private UIScrollBar     mScrollBar;
	private Transform       mFoodSubtitle;
	private Transform       mYuanbaoSubtitle;
	private Transform       mZhadanSubtitle;
	private UISprite        mFoodSubtitle1;
	private UISprite        mYuanbaoSubtitle1;
	private UISprite        mYuanbaoSubtitle2;
	private UISprite        mYuanbaoSubtitle3;
	private UISprite        mZhadanSubtitle1;
	private UISprite        mZhadanSubtitle2;
	private GameObject      gZhadanSubtitle;
	private GameObject      gFoodSubtitle;
	private GameObject      gYuanbaoSubtitle;
	protected UITexture UpFlower = null;
	protected UITexture BottomFlower = null;
	/// <summary>
	/// Countdown value at which the yuanbao drops.
	/// </summary>
	private int yuanbaoTime;
	private List<FoodEvent>mFoodList = new List<FoodEvent>();

	/// <summary>
	/// Remaining drops per kind, indexed by flag minus 1. Slots 0–9 are foods and slot 11 is bombs.
	/// </summary>
	private int[] count = new int[FOOD_TOTAL_SERVER];  //food灵食
	#endregion
	
	#region 功能函数

	/// <summary>
	/// 构造函数
	/// </summary>
	public ReceiveFoodPanel() : base("ReceiveFoodPanel") 
	{
        isPop = false;
        isHideMainView = true;
        bFullScreenView = true;
	}
	
	/// <summary>
	/// 启动调用
	/// </summary>
	public override void OnStart()
	{
	    //上水墨纹理
		string path = string.Empty;
		UpFlower = GetChild<UITexture>("UpFlower");
		path = ResourceDefine.UITexPath + "BackGrounds/shuimobianshang";
		UtilTools.SetMainTexture(UpFlower, path);
		//下水墨纹理
		BottomFlower = GetChild<UITexture>("BottomFlower");
		path = ResourceDefine.UITexPath + "BackGrounds/shuimobianxia";
		UtilTools.SetMainTexture(BottomFlower,path);

		mFoodSubtitle = GetChild("FoodSubtitle").transform;
		mFoodSubtitle.gameObject.SetActive(false);
		mYuanbaoSubtitle = GetChild("YuanbaoSubtitle").transform;
		mYuanbaoSubtitle.gameObject.SetActive(false);
		mZhadanSubtitle = GetChild("ZhadanSubtitle").transform;
		mZhadanSubtitle.gameObject.SetActive(false);
		mFoodSubtitle1 = GetChild<UISprite>("FoodSubtitle/Subtitle1");
		mYuanbaoSubtitle1 = GetChild<UISprite>("YuanbaoSubtitle/Subtitle1");
		mYuanbaoSubtitle2 = GetChild<UISprite>("YuanbaoSubtitle/Subtitle2");
		mYuanbaoSubtitle3 = GetChild<UISprite>("YuanbaoSubtitle/Subtitle3");
		mZhadanSubtitle1 = GetChild<UISprite>("ZhadanSubtitle/Subtitle1");
		mZhadanSubtitle2 = GetChild<UISprite>("ZhadanSubtitle/Subtitle2");

		mScrollBar      = GetChild<UIScrollBar>("Grid/Scroll Bar");
		timeLabel       = GetChild<UILabel>("Time/Label");
		scoreLabel      = GetChild<UILabel>("Score/Label");
		back 			= GetChild<UITexture>("Mengban");

		mCloseButton    = GetChild<UIButton>("close");
		food1           = GetChild<UISprite>("Grid/Food");
		// These three sprites are templates that stay hidden. Foods and bombs are spawned as
		// clones of them.
		food1.gameObject.SetActive(false);
		yuanbao         = GetChild<UISprite>("Grid/Yuanbao");
		yuanbao.gameObject.SetActive(false);
		mZhadan         = GetChild<UISprite>("Grid/Zhadan");
		mZhadan.gameObject.SetActive(false);

		base.OnStart();
	}

	/// <summary>
	/// 显示调用
	/// </summary>
	public  override void OnShow()
	{
		// YuanbaoTime must be "begin,end". Any other format returns before the timer starts and
		// before base.OnShow. For example, "30,60" gives Range(30, 61), so the integer is between
		// 30 and 60 inclusive and yuanbaoTime falls between 120 and 150.
		string dataId = GameConfigManager.GetConfigDataById("YuanbaoTime");
		string[] param = dataId.Split(new char[]{','});
		if(param == null || param.Length != 2)
			return;
		int begintime = UtilTools.IntParse(param[0]);
		int endtime = UtilTools.IntParse(param[1]);
		yuanbaoTime = 180 - URandom.Range(begintime, (endtime + 1));
		//食物
		if(back != null)
		{
			string path = ResourceDefine.UITexPath + "BackGrounds/beijing3";
			UtilTools.SetMainTexture(back, path);
		}
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 2);
		if (!TimerManager.IsHaveTimer(RECEIVE_CHECK_TIMER))
		{
            // The check timer is added only once, even if the panel is shown again.
            TimerManager.AddTimerRepeat(RECEIVE_CHECK_TIMER, 0.01f, OnTimerReceive); 
		}

		base.OnShow();
	}

	private void OnTimerReceive()
	{
		// Iterates backwards because both this loop and OnHoverEvent remove the current index
		// during the pass.
		for (int i = mFoodList.Count - 1; i >= 0 ; i--)
		{
			if (mFoodList[i] == null)
				continue;
			if (mFoodList[i].foodObj == null)
				continue;
			Transform tranObj = mFoodList[i].foodObj.transform;
			if (tranObj == null)
				continue;

			// The catch x is 972 * value - 486, which maps scroll value 0–1 to -486 to 486. An
			// item is caught when its squared distance from (x, -280) is at most 3136, which is 56
			// squared. For example, at value 0.5 the catch x is 0, so an item at (30, -250) gives
			// c = 1800 and is caught.
			float a					= Mathf.Abs(972f * mScrollBar.value - 486f - tranObj.localPosition.x);
			float b					= Mathf.Abs(-280f - tranObj.localPosition.y);
			float c					= a*a + b*b;
			
			if(c <= (3136f))
			{
				OnHoverEvent(mFoodList[i].flag, mFoodList[i].foodObj, i);
				
			}
			else if(tranObj.localPosition.y < -290f)
			{
				mFoodList.RemoveAt(i);
			}

		}
	}
	public override void OnHide()
	{
		// Stops the check, countdown and drop timers.
		if (TimerManager.IsHaveTimer(RECEIVE_CHECK_TIMER))
		{
			TimerManager.DestroyTimer(RECEIVE_CHECK_TIMER);
		}
		if(UpFlower != null)
		{
			UpFlower = null;
		}
		//下水墨纹理
		if(BottomFlower != null)
		{
			BottomFlower = null;
		}

		TimerManager.DestroyTimer("DropFood1");
		TimerManager.DestroyTimer("ReceiveTime");
		TimerManager.DestroyTimer("DropZhadan");
		base.OnHide(); 
	}
	
	public override void OnClick(GameObject sender, object param)
	{
		if (sender == mCloseButton.gameObject)
		{
			GUIManager.DestroyView<ReceiveFoodPanel>();
			return;
		}
	}

    public void ReceiveFood(VarList args)
    {
        if (args == null)
        {
            return;
        }
        // Values start at index 3 with the remaining time and the score, followed by 12 pairs in
        // which the first value of each pair is skipped. This means count[0] comes from index 6,
        // count[1] from index 8, and count[11] from index 28.
        int i = 3;
        int receiveTime = args.GetInt(i++);
        scoreTotal = args.GetInt(i++);
        for (int kind = 0; kind < 12; kind++)
        {
            i ++;
            count[kind] = args.GetInt(i++);
        }
    
  		scoreLabel.text = TextManager.GetUIString("UI232004") + scoreTotal.ToString();
		// The count timer calls RefreshTime with the remaining seconds.
		TimerManager.AddTimerCount("ReceiveTime", receiveTime, RefreshTime);
		FoodDrop();
	}
	//根据时间改变落下速度
	void RefreshTime(int count, params object[] args)
	{
		// Fall speed is 400 when 120 or more seconds remain, 500 from 60 to 119 and 600 below 60.
		// It only affects items spawned after the change.
		if(count >= 120)
		{
			speed = 400f;
		}
		else if(count >= 60)
		{
			speed = 500f;
		}
		else
		{
			speed = 600f;
		}

		// At zero the countdown stops and the panel closes itself.
		if (count == 0)
		{
			TimerManager.DestroyTimer("ReceiveTime");
			if(GUIManager.HasView<ReceiveFoodPanel>())
			{
				GUIManager.DestroyView<ReceiveFoodPanel>();
			}
		}
		else
		{
			string showTimeString = GameDefine.ConvertSecsToTime(count); //倒計時
			timeLabel.text = TextManager.GetUIString("UI232005") + showTimeString;
		}

		// Drops the yuanbao when the countdown reaches the value picked in OnShow.
		if(count == yuanbaoTime)
		{
			YuanbaoDrop();
		}
	}
	private void FoodDrop()
	{
		// Spreads the drops evenly over 180 seconds. For example, 36 foods in total give one food
		// every 5 s, and count[11] = 6 gives one bomb every 30 s. The bomb timer is added even
		// when there are no bombs, in which case OnZhadanDelayTimer returns at once.
		int total = 0;
		float foodTimer = 0f;            //食物掉落时间间隔
		float zhadanTimer = 0f;          //炸弹时间间隔

		for(int i = 0; i < FOOD_ADDSCROE_TOTAL; i++)
		{
			total += count[i];
		}
		if(total != 0)
		{
			foodTimer = 180 / (float)total;
		}
		if(count[11] != 0)
		{
			zhadanTimer = 180 / (float)count[11];
		}
		if(total != 0)
			TimerManager.AddTimerRepeat("DropFood1", foodTimer, OnFood1DelayTimer);
		TimerManager.AddTimerRepeat("DropZhadan", zhadanTimer, OnZhadanDelayTimer);
	}
	private void YuanbaoDrop()
	{
		// The yuanbao uses the template object itself rather than a clone.
		yuanbao.gameObject.SetActive(true);
		FoodEvent food = new FoodEvent();
		food.foodObj = yuanbao.gameObject;
		food.flag = 11;
		mFoodList.Add(food);
		FoodDropLine(yuanbao.gameObject, 11); 
	}

	public void OnZhadanDelayTimer()
	{
		if(count[11] == 0)
		{
			return;
		}

		if (mZhadan == null)
			return;

		// Each bomb is a clone of the template, placed at the parent's origin, and one bomb is
		// taken from count[11].
		ZhadanObj 						= UnityEngine.Object.Instantiate(mZhadan.gameObject) as GameObject;
		if (ZhadanObj == null)
			return;
		ZhadanObj.transform.parent 		= mZhadan.transform.parent;
		ZhadanObj.transform.localScale 	= mZhadan.transform.localScale;
		ZhadanObj.transform.localPosition 	= Vector3.zero;
		ZhadanObj.SetActive(true);

		FoodEvent food = new FoodEvent();
		food.foodObj = ZhadanObj;
		food.flag = 12;
		mFoodList.Add(food);
		FoodDropLine(ZhadanObj, 12);
		count[11]--;
	}
	public void OnFood1DelayTimer()
	{
		// Range(1, 11) yields 1–10. If the chosen kind has none left, the loop steps down and
		// wraps from 1 to 10. For example, 3 with count[2] = 0 and count[1] > 0 becomes 2. The
		// loop also stops once all ten kinds are empty.
		int flag = URandom.Range(1, 11);
		while(count[flag - 1] == 0)
		{
			int emptyKinds = 0;
			for(int i = 0; i < FOOD_ADDSCROE_TOTAL; i++)
			{
				if(count[i] == 0)
				{
					emptyKinds++;
				}
			}
			if(emptyKinds == FOOD_ADDSCROE_TOTAL)
			{
				break;
			}
			flag--;
			if(flag == 0)
			{
				flag = FOOD_ADDSCROE_TOTAL;
			}
		}

		if(flag == 11)
		{
			food1.spriteName = "yuanbao";
			food1.width = food1.height = 64;
		}
		else if(flag == 12)
		{
			food1.spriteName = "zhadan";
			food1.width = 104;food1.height = 88;
		}
		else
		{
			// A food's sprite is named by its flag number.
			food1.spriteName = flag.ToString();
            food1.width = 112; food1.height = 86;
		}
		if (food1 == null)
			return;
		FoodObj1 						= UnityEngine.Object.Instantiate(food1.gameObject) as GameObject;
		if (FoodObj1 == null)
			return;
		FoodObj1.transform.parent 		= food1.transform.parent;
		FoodObj1.transform.localScale 	= food1.transform.localScale;
		FoodObj1.transform.localPosition 	= Vector3.zero;
		FoodObj1.SetActive(true);
		
		FoodEvent food = new FoodEvent();
		food.foodObj = FoodObj1;
		food.flag = flag;
		mFoodList.Add(food);
		FoodDropLine(FoodObj1, flag);
		count[flag - 1]--;
	}
	private void FoodDropLine(GameObject food, int flag)
	{
		// Reuses or adds a StraightLineMotion. The start X is random and keeps 120 px from each
		// screen edge. BeginMove receives X and the screen height, the current speed, and X and 0.
		StraightLineMotion motion = food.GetComponent<StraightLineMotion>();
		if (motion == null) 
			motion = food.AddComponent<StraightLineMotion>();	
		int X = URandom.Range(120, (UScreen.width - 120));
		int Y = UScreen.height;
		if (motion != null)
			motion.BeginMove(X, Y, speed, X, 0, true);
	}
	//接灵食
	private void OnHoverEvent(int flag, GameObject sender, int i)
	{
		// The same catch-point x as in OnTimerReceive. It decides where the score digits float.
		float highX1 = 972f * mScrollBar.value - 486f;
		if(flag <= 0 || sender == null)
		{
			return;
		}
		// FoodScore must hold 12 comma-separated scores indexed by flag minus 1. Otherwise the
		// method returns before anything is scored or removed.
		string dataId = GameConfigManager.GetConfigDataById("FoodScore");
		string[] param = dataId.Split(new char[]{','});
		if(param == null || param.Length != 12)
			return;
		if(flag >= 1 && flag <= FOOD_ADDSCROE_TOTAL)
		{
				// A food adds its score, and the digit sprite is named score plus 20, so a score
				// of 5 uses "25".
				scoreTotal += UtilTools.IntParse(param[flag - 1]);
				mFoodSubtitle1.spriteName = (UtilTools.IntParse(param[flag - 1]) + 20).ToString();
				gFoodSubtitle = UnityEngine.Object.Instantiate(mFoodSubtitle.gameObject) as GameObject;
				gFoodSubtitle.transform.parent 		= mFoodSubtitle.transform.parent;
				gFoodSubtitle.transform.localScale 	= mFoodSubtitle.transform.localScale;
				gFoodSubtitle.transform.localPosition 	= Vector3.zero;
				gFoodSubtitle.SetActive(true);
				StraightLineMotion motion = gFoodSubtitle.gameObject.GetComponent<StraightLineMotion>();
				if (motion == null) 
					motion = gFoodSubtitle.gameObject.AddComponent<StraightLineMotion>();	
				
				if (motion != null)
				{
					// The digits start at the catch x plus 600 when the catch x is below 0, plus
					// 480 from 0 to under 320, and plus 360 otherwise.
					if(highX1 < 0f && highX1 >= -320)
					{
						motion.BeginMove(highX1+600f, 100, 300, highX1+600f, 250, false);
					}
					else if(highX1 < -320f)
					{
						motion.BeginMove(highX1+600f, 100, 300, highX1+600f, 250, false);
					}
					else if(highX1 >= 0 && highX1 < 320)
					{
						motion.BeginMove(highX1+480f, 100, 300, highX1+480f, 250, false);
					}
					else
					{
						motion.BeginMove(highX1+360f, 100, 300, highX1+360f, 250, false);
					}
				}
		}
		else if(flag == 11)
		{	
			// The yuanbao score is shown as hundreds, tens and units sprites, each offset by 20,
			// so 125 gives "21", "22" and "25". The hundreds sprite is hidden when that digit is
			// 0.
			if(UtilTools.IntParse(param[flag - 1])/100 != 0)
			{
				mYuanbaoSubtitle1.spriteName = (UtilTools.IntParse(param[flag - 1])/100 + 20).ToString();
			}
			else
			{
				mYuanbaoSubtitle1.gameObject.SetActive(false);
			}

			mYuanbaoSubtitle2.spriteName = ((UtilTools.IntParse(param[flag - 1])/FOOD_ADDSCROE_TOTAL)%FOOD_ADDSCROE_TOTAL + 20).ToString();
			mYuanbaoSubtitle3.spriteName = ((UtilTools.IntParse(param[flag - 1])%FOOD_ADDSCROE_TOTAL) + 20).ToString();
			gYuanbaoSubtitle = UnityEngine.Object.Instantiate(mYuanbaoSubtitle.gameObject) as GameObject;
			gYuanbaoSubtitle.transform.parent 			= mYuanbaoSubtitle.transform.parent;
			gYuanbaoSubtitle.transform.localScale 		= mYuanbaoSubtitle.transform.localScale;
			gYuanbaoSubtitle.transform.localPosition 	= Vector3.zero;
			gYuanbaoSubtitle.SetActive(true);
			StraightLineMotion motion = gYuanbaoSubtitle.gameObject.GetComponent<StraightLineMotion>();
			if (motion == null) 
				motion = gYuanbaoSubtitle.gameObject.AddComponent<StraightLineMotion>();	
			
			if (motion != null)
			{
				if(highX1 < 0f && highX1 >= -320)
				{
					motion.BeginMove(highX1+600f, 100, 300, highX1+600f, 250, false);
				}
				else if(highX1 < -320f)
				{
					motion.BeginMove(highX1+600f, 100, 300, highX1+600f, 250, false);
				}
				else if(highX1 >= 0 && highX1 < 320)
				{
					motion.BeginMove(highX1+480f, 100, 300, highX1+480f, 250, false);
				}
				else
				{
					motion.BeginMove(highX1+360f, 100, 300, highX1+360f, 250, false);
				}
			}
		}
		else
		{
			// A bomb plays an effect at the item's position and subtracts its score, with the
			// total floored at 0. For example, a score of 10 hit by a bomb worth 15 becomes 0, and
			// the tens and units sprites show "21" and "25".
			UtilTools.InstantiateUIEffectLayer(m_UIPrefab.transform, "UI_accept_food", new Vector3(300f, 300f, 300f), new Vector3(sender.transform.localPosition.x, sender.transform.localPosition.y, 0f));
			scoreTotal -= UtilTools.IntParse(param[flag - 1]);
			if(scoreTotal < 0)
			{scoreTotal = 0;}
			if(UtilTools.IntParse(param[flag - 1])/FOOD_ADDSCROE_TOTAL != 0)
			{
				mZhadanSubtitle1.spriteName = (UtilTools.IntParse(param[flag - 1])/FOOD_ADDSCROE_TOTAL + 20).ToString();
			}
			else
			{
				mZhadanSubtitle1.gameObject.SetActive(false);
			}
			mZhadanSubtitle2.spriteName = (UtilTools.IntParse(param[flag - 1])%FOOD_ADDSCROE_TOTAL + 20).ToString();
			gZhadanSubtitle = UnityEngine.Object.Instantiate(mZhadanSubtitle.gameObject) as GameObject;
			gZhadanSubtitle.transform.parent 			= mZhadanSubtitle.transform.parent;
			gZhadanSubtitle.transform.localScale 		= mZhadanSubtitle.transform.localScale;
			gZhadanSubtitle.transform.localPosition 	= Vector3.zero;
			gZhadanSubtitle.SetActive(true);
			StraightLineMotion motion = gZhadanSubtitle.gameObject.GetComponent<StraightLineMotion>();
			if (motion == null) 
				motion = gZhadanSubtitle.gameObject.AddComponent<StraightLineMotion>();	
			
			if (motion != null)
			{
				if(highX1 < 0f && highX1 >= -320)
				{
					motion.BeginMove(highX1+600f, 100, 300, highX1+600f, 250, false);
				}
				else if(highX1 < -320f)
				{
					motion.BeginMove(highX1+600f, 100, 300, highX1+600f, 250, false);
				}
				else if(highX1 >= 0 && highX1 < 320)
				{
					motion.BeginMove(highX1+480f, 100, 300, highX1+480f, 250, false);
				}
				else
				{
					motion.BeginMove(highX1+360f, 100, 300, highX1+360f, 250, false);
				}
			}

		}
		// Every catch is reported to the server as state 3 together with the item's flag.
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 3, flag);
		scoreLabel.text = TextManager.GetUIString("UI232004") + scoreTotal.ToString();

		//食物消失
		if (sender != null)
			sender.gameObject.SetActive(false);

		// Relies on i still being the item's index, which the backward loop in OnTimerReceive
		// guarantees.
		mFoodList.RemoveAt(i);
	}
	#endregion

	#region Object成员

	// 释放资源
	public override void OnDestroy()
	{
		// Drops widget references, empties the tracked list and stops the food and countdown
		// timers.
		UpFlower = null;
		BottomFlower = null;
		mZhadan = null;
		ZhadanObj = null;
		yuanbao = null;
		timeLabel = null;
		scoreLabel = null;
		back = null;
		food1 = null;
		mCloseButton = null;
		FoodObj1 = null;
		mScrollBar = null;
		if (mFoodList != null)
		{
			for(int i = 0; i < mFoodList.Count; i++)
			{
				mFoodList[i] = null;
			}
			mFoodList.Clear();
		}
		mFoodSubtitle = null;
		mYuanbaoSubtitle = null;
		mFoodSubtitle1 = null;
		mYuanbaoSubtitle1 = null;
		mYuanbaoSubtitle2 = null;
		mYuanbaoSubtitle3 = null;
		gFoodSubtitle = null;
		gYuanbaoSubtitle = null;
		mZhadanSubtitle = null;
		mZhadanSubtitle1 = null;
		mZhadanSubtitle2 = null;
		gZhadanSubtitle = null;

		TimerManager.DestroyTimer("DropFood1");
		TimerManager.DestroyTimer("ReceiveTime");
		base.OnDestroy();
	}
	#endregion
}
