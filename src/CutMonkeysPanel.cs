/*
 * Runs the monkey-cutting mini game screen. OnShow sends a module message and subscribes to
 * ParabolicFormula.OnCallMonkeys. A server reply handed to CutMonkeys fills per-kind spawn counts
 * and earlier cut totals, draws the score, and starts one repeating timer per kind through
 * RunMonkeys. Each timer tick takes a monkey from that kind's static hide list, or clones the
 * hidden template sprite, and sends it along a random path. A click scores the monkey and returns
 * it to the list, while the OnCallMonkeys event returns it without scoring; OnHide and OnDestroy
 * stop the three timers.
 */
using System.Collections.Generic;
using SysUtils;
using UnityEngine;
/// <summary>
/// 小游戏主界面
/// </summary>
public class CutMonkeysPanel : IView
{
	private UITexture back;
	private UITexture back2;
	/// <summary>
	/// Pools of inactive monkeys per kind, shared by every instance because they are static.
	/// Objects enter through MonkeyEvent or OnClickMonkeyEvent and leave when a timer tick reuses
	/// them.
	/// </summary>
	public static List<GameObject> hideHouzai = new List<GameObject>();
	public static List<GameObject> hideHoubing = new List<GameObject>();
	public static List<GameObject> hideHouwang = new List<GameObject>();
	private GameObject monkey1;
	private GameObject monkey2;
	private GameObject monkey3;
	private UILabel mLabel1;
	private UILabel mLabel2;
	private UILabel mLabel3;
	private UILabel mLabel4;
	private UIButton mCloseButton;
	private UISprite mHouzai;
	private UISprite mHoubing;
	private UISprite mHouwang;
	/// <summary>
	/// Points per cut for kinds 1, 2 and 3, used both for the starting total and for each click.
	/// </summary>
	private int iHhouzaiscore = 1;
	private int iHoubingscore = 2;
	private int iHouwangscore = 5;
	public int iScoretotal = 0;
	/// <summary>
	/// Monkeys still to spawn per kind. Each timer tick lowers one of them by one, and that kind's
	/// timer stops at zero.
	/// </summary>
	public int iHouzaicount = 0;
	public int iHoubingcount = 0;
	public int iHouwangcount = 0;
	/// <summary>
	/// Spawn counts copied from the server reply; the finish panel shows them as the denominators
	/// of its kind counts.
	/// </summary>
	public static int iCount1;
	public static int iCount2;
	public static int iCount3;
	
	protected UITexture UpFlower;
	protected UITexture BottomFlower;
	
	/// <summary>
	/// Cut totals per kind. They start from server keys 4 to 6 and grow with each click.
	/// </summary>
	public int iHouzaitotal;
	public int iHoubingtotal;
	public int iHouwangtotal;
	
	private System.Collections.Generic.Dictionary<int,int> mMonkeysKind = new System.Collections.Generic.Dictionary<int, int>(); 
	public CutMonkeysPanel()
		: base("CutMonkeysPanel")
	{
		isPop = false;
		isHideMainView = true;
		bFullScreenView = true;
	}

    public override void OnStart()
    {
	    UpFlower = GetChild<UITexture>("UpFlower");
	    UtilTools.SetMainTexture(UpFlower,
	                                ResourceDefine.UITexPath + "BackGrounds/shuimobianshang");
	    BottomFlower = GetChild<UITexture>("BottomFlower");
	    UtilTools.SetMainTexture(BottomFlower,
	                                ResourceDefine.UITexPath + "BackGrounds/shuimobianxia");
		mCloseButton = GetChild<UIButton>("close");
		mLabel1 = GetChild<UILabel>("BG/score/label1");
		mLabel2 = GetChild<UILabel>("BG/houzai/label2");
		mLabel3 = GetChild<UILabel>("BG/houbing/label3");
		mLabel4 = GetChild<UILabel>("BG/houwang/label4");
		back = GetChild<UITexture>("back");
		back2 = GetChild<UITexture>("BG/back2");
		mHouzai  = GetChild<UISprite>("houzai");
		mHoubing  = GetChild<UISprite>("houbing");
		mHouwang  = GetChild<UISprite>("houwang");
		// The three sprites are templates only: they stay hidden and are cloned when a pool is
		// empty.
		mHouzai.gameObject.SetActive(false);
		mHoubing.gameObject.SetActive(false);
		mHouwang.gameObject.SetActive(false);
		base.OnStart();
    }

	//进入小游戏界面
    public override void OnShow()
    {
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FIRE_MODULE,4);
		if(back != null)
		{
			UtilTools.SetMainTexture(back, ResourceDefine.UITexPath + "BackGrounds/beijing1");
		}
		if(back2 != null)
		{
			UtilTools.SetMainTexture(back2, ResourceDefine.UITexPath + "BackGrounds/beijing2");
		}
		// Subscribed here and removed in OnHide and OnDestroy, so returned monkeys reach this
		// panel only while it is shown.
		ParabolicFormula.OnCallMonkeys.AppendCalls(this.OnCallMonkeys);
		
        base.OnShow();
    }

	//离开游戏界面
    public override void OnHide()
    {
		ParabolicFormula.OnCallMonkeys.RemoveCalls(this.OnCallMonkeys);	
		// These names must match the ones used in RunMonkeys and in the tick handlers.
		TimerManager.DestroyTimer("MonkeysCut1");
		TimerManager.DestroyTimer("MonkeysCut2");
		TimerManager.DestroyTimer("MonkeysCut3");
		
        base.OnHide();
    }
	
	public override void OnClick(UnityEngine.GameObject sender, object param)
    {
		if(sender == mCloseButton.gameObject)
		{
			SoundControl.PlayUIAudio(1);
			GUIManager.DestroyView<CutMonkeysPanel>();
			return;
		}
    }
 	
	public void CutMonkeys(VarList args)
	{
		if(args == null)
		{
			return;
		}
		// Entries from position 3 on are read as kind/count pairs; a repeated kind keeps its last
		// count.
		int index =3;
		
		/// <summary>
		/// 先清除原来的数据
		/// </summary>
		if(mMonkeysKind != null)
		{
			mMonkeysKind.Clear();
		}
		
		while(index < args.GetCount())
		{
			int monkeyKind = args.GetInt(index++);
			int monkeyCount = args.GetInt(index++);
			if(!mMonkeysKind.ContainsKey(monkeyKind))
			{
				mMonkeysKind.Add(monkeyKind,monkeyCount);
			}
			else
			{
				mMonkeysKind[monkeyKind] = monkeyCount;
			}
		}
		ItemShow();
	}
	
	/// <summary>猴子跑的路线 </summary>
	private void MonkeysRunRoad(UnityEngine.GameObject monkey,int monkeyType)
	{
	    // The target lies in the middle half of the screen. On a 1280x720 screen x is drawn from
	    // 320 to 959 and y from 180 to 539, because the integer Random.Range excludes its upper
	    // bound.
	    int wide = Screen.width/4;
	    int height = Screen.height/4;
		int xPos = Random.Range(wide, Screen.width - wide);
		int yPos = Random.Range(height, Screen.height - height);		
				
		
		// A pooled monkey keeps its path component, and Init runs again each time with this
		// panel's click callback and the kind.
		ParabolicFormula para = monkey.GetComponent<ParabolicFormula>();
		if(para == null)
		{
			para = monkey.AddComponent<ParabolicFormula>();
		}
		if(para != null)
		{
			para.Init(OnClickMonkeyEvent,monkeyType);
		}
		
		// Two coin flips choose the start. State 0 starts at x 0 with y from 0 to 199, or at y 0
		// with x from 0 to 239. State 1 starts at x equal to the screen width, or at y 0 with x
		// from 1040 up to the screen width, and passes true as the last BeginMove argument.
		int state = Random.Range(0,2);
		if(state == 0)
		{
			int xBegin;
			int yBegin;
			int _state = Random.Range(0,2);
			if(_state == 0)
			{
				xBegin = 0;
				yBegin = Random.Range(0,200);
			}
			else
			{
				xBegin = Random.Range(0,240);
				yBegin = 0;
			}
			
			if(para != null)
			{
				para.BeginMove(xBegin,yBegin,xPos,yPos,1f,false);
			}
		}
		else
		{
			int xBegin;
			int yBegin;
			int _state = Random.Range(0,2);
			if(_state == 0)
			{
				xBegin = Screen.width;
				yBegin = Random.Range(0,200);
			}
			else
			{
				xBegin = Random.Range(1040,Screen.width);
				yBegin = 0;
			}
			
			if(para != null)
			{
				para.BeginMove(xBegin,yBegin,xPos,yPos,1f,true);
			}
			
		}			
	}
	
	void OnMonkeysDelayTimer1()
	{
		if(mHouzai.gameObject == null)
		{
			return ;
		}
		// The oldest pooled monkey is reused first. Only when the pool is empty is the template
		// cloned under the same parent with the same scale, and either way the monkey restarts at
		// local position zero.
		int count = hideHouzai.Count;
		if(count > 0)
		{
			monkey1 = hideHouzai[0];
			hideHouzai.RemoveAt(0);
			monkey1.transform.localPosition = Vector3.zero;
			monkey1.SetActive(true);
		}
		else
		{
			monkey1 = UnityEngine.Object.Instantiate(mHouzai.gameObject) as GameObject;
			if(monkey1 == null)
			{
				return ;
			}
			monkey1.transform.parent = mHouzai.transform.parent;
			monkey1.transform.localScale = mHouzai.transform.localScale;
			monkey1.transform.localPosition = Vector3.zero;
			monkey1.SetActive(true);
		}
		MonkeysRunRoad(monkey1,1);
		// Example: with 10 to spawn the timer fires ten times, and the tenth tick brings the count
		// to 0 and destroys the timer.
		iHouzaicount--;
		if(iHouzaicount <= 0)
		{
			TimerManager.DestroyTimer("MonkeysCut1");
		}
	}
	
	/// <summary>
	/// Same steps as OnMonkeysDelayTimer1, for kind 2 and its pool.
	/// </summary>
	void OnMonkeysDelayTimer2()
	{
		if(mHoubing.gameObject == null)
		{
			return ;
		}
		int count = hideHoubing.Count;
		if(count > 0)
		{
			monkey2 = hideHoubing[0];
			hideHoubing.RemoveAt(0);
			monkey2.transform.localPosition = Vector3.zero;
			monkey2.SetActive(true);
		}
		else
		{
			monkey2 = UnityEngine.Object.Instantiate(mHoubing.gameObject) as GameObject;
			if(monkey2 == null)
			{
				return ;
			}
			monkey2.transform.parent = mHoubing.transform.parent;
			monkey2.transform.localScale = mHoubing.transform.localScale;
			monkey2.transform.localPosition = Vector3.zero;
			monkey2.SetActive(true);
		}
		MonkeysRunRoad(monkey2,2);
		iHoubingcount--;
		if(iHoubingcount <= 0)
		{
			TimerManager.DestroyTimer("MonkeysCut2");
		}
	}
	
	/// <summary>
	/// Same steps as OnMonkeysDelayTimer1, for kind 3 and its pool.
	/// </summary>
	void OnMonkeysDelayTimer3()
	{
		if(mHouwang.gameObject == null)
		{
			return ;
		}
		int count = hideHouwang.Count;
		if(count > 0)
		{
			monkey3 = hideHouwang[0];
			hideHouwang.RemoveAt(0);
			monkey3.transform.localPosition = Vector3.zero;
			monkey3.SetActive(true);
		}
		else
		{
			monkey3 = UnityEngine.Object.Instantiate(mHouwang.gameObject) as GameObject;
			if(monkey3 == null)
			{
				return ;
			}
			monkey3.transform.parent = mHouwang.transform.parent;
			monkey3.transform.localScale = mHouwang.transform.localScale;
			monkey3.transform.localPosition = Vector3.zero;
			monkey3.SetActive(true);
		}
		MonkeysRunRoad(monkey3,3);
		iHouwangcount--;
		if(iHouwangcount <= 0)
		{
			TimerManager.DestroyTimer("MonkeysCut3");
		}
	}
	
	/// <summary>开始猴子的跑图 </summary>
	private void RunMonkeys()
	{		
		// Each kind's interval spreads its spawns over the configured game time. Example: a game
		// time of 30 with 10 kind-1 monkeys makes MonkeysCut1 repeat with interval 3.
		float gameTime = UtilTools.FloatParse(GameConfigManager.GetConfigDataById("CutMonkeyGameTime"));
		float Time1 = gameTime/iHouzaicount;
		float Time2 = gameTime/iHoubingcount;
		float Time3 = gameTime/iHouwangcount;

		TimerManager.AddTimerRepeat("MonkeysCut1",Time1,OnMonkeysDelayTimer1);
		TimerManager.AddTimerRepeat("MonkeysCut2",Time2,OnMonkeysDelayTimer2);
		TimerManager.AddTimerRepeat("MonkeysCut3",Time3,OnMonkeysDelayTimer3);
	}
	
	private void ItemShow()
	{
		
		// Keys 1 to 3 are spawn counts, also copied to the static fields read by the finish panel;
		// keys 4 to 6 are totals already cut. A missing key keeps the earlier value.
		if(mMonkeysKind.ContainsKey(1))
		{
			iHouzaicount = mMonkeysKind[1];
			iCount1 = mMonkeysKind[1];
		}
		if(mMonkeysKind.ContainsKey(2))
		{
			iHoubingcount = mMonkeysKind[2];
			iCount2 = mMonkeysKind[2];
		}
		if(mMonkeysKind.ContainsKey(3))
		{
			iHouwangcount = mMonkeysKind[3];
			iCount3 = mMonkeysKind[3];
		}
		if(mMonkeysKind.ContainsKey(4))
		{
			iHouzaitotal = mMonkeysKind[4];
		}
		if(mMonkeysKind.ContainsKey(5))
		{
			iHoubingtotal = mMonkeysKind[5];
		}
		if(mMonkeysKind.ContainsKey(6))
		{
			iHouwangtotal = mMonkeysKind[6];
		}
		
		// Example: totals 3, 2 and 1 give 3*1 + 2*2 + 1*5 = 12.
		iScoretotal =  iHouzaitotal*iHhouzaiscore + iHoubingtotal*iHoubingscore+iHouwangtotal*iHouwangscore;
		
		mLabel1.text = iScoretotal.ToString();
		mLabel2.text = iHouzaitotal.ToString();
		mLabel3.text = iHoubingtotal.ToString();
		mLabel4.text = iHouwangtotal.ToString();
		
		// Spawning starts only after the counts are set, since RunMonkeys divides the game time by
		// them.
		RunMonkeys();
	}
	
	private void OnCallMonkeys(params object[] args)
	{
		// Expects exactly two arguments: the kind as a boxed int and the monkey GameObject. Kinds
		// other than 1 to 3 are ignored.
		if(args == null || args.Length != 2)
		{
			return;
		}
		if((int)args[0] == 1)
		{
			MonkeyEvent(1,(GameObject)args[1]);
		}
		else if((int)args[0] == 2)
		{
			MonkeyEvent(2,(GameObject)args[1]);
		}
		else if((int)args[0] == 3)
		{
			MonkeyEvent(3,(GameObject)args[1]);
		}
	}
	
	/// <summary>
	/// Returns a monkey to its kind's pool and hides it, without changing totals or score.
	/// </summary>
	private void MonkeyEvent(int monkeyType,GameObject go)
	{
		if(monkeyType <= 0 || go == null)
		{
			return ;
		}
		
		//后仔
		if(monkeyType == 1)
		{
			hideHouzai.Add(go);
		}
		//后兵
		else if(monkeyType == 2)
		{
			hideHoubing.Add(go);
		}
		//后王
		else if(monkeyType == 3)
		{
			hideHouwang.Add(go);
		}
		
		if (go != null) 
		{
			go.gameObject.SetActive(false);
		}
		
	}

	/// <summary>猴子的回调 </summary>
	private void OnClickMonkeyEvent(int monkeyType,GameObject go)
	{
		// For a clicked monkey, pools and hides it as MonkeyEvent does, then plays the kind's
		// sound. It also reports the kind with module message 5, shows a hit effect at the
		// monkey's local position, and adds the kind's points to the running score.
		if(monkeyType <= 0 || go == null)
		{
			return ;
		}
		
		//后仔
		if(monkeyType == 1)
		{
			hideHouzai.Add(go);
			SoundControl.PlayUIAudio(139);
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FIRE_MODULE,5,1);
			UtilTools.InstantiateUIEffectLayer(m_UIPrefab.transform,"UI_huadong_1",new Vector3(300f,300f,300f),new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,0f),null);
			iHouzaitotal++;
			
			iScoretotal = iScoretotal + iHhouzaiscore;
			mLabel2.text = iHouzaitotal.ToString();
			mLabel1.text = iScoretotal.ToString();
		}
		//后兵
		else if(monkeyType == 2)
		{
			hideHoubing.Add(go);
			SoundControl.PlayUIAudio(140);
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FIRE_MODULE,5,2);
			UtilTools.InstantiateUIEffectLayer(m_UIPrefab.transform,"UI_huadong_2",new Vector3(300f,300f,300f),new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,0f),null);
			iHoubingtotal++;
			iScoretotal = iScoretotal + iHoubingscore;
			mLabel3.text = iHoubingtotal.ToString();
			mLabel1.text = iScoretotal.ToString();
		}
		//后王
		else if(monkeyType == 3)
		{
			hideHouwang.Add(go);
			SoundControl.PlayUIAudio(141);
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FIRE_MODULE,5,3);
			UtilTools.InstantiateUIEffectLayer(m_UIPrefab.transform,"UI_huadong",new Vector3(300f,300f,300f),new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,0f),null);
			iHouwangtotal++;
			iScoretotal = iScoretotal + iHouwangscore;
			mLabel4.text = iHouwangtotal.ToString();
			mLabel1.text = iScoretotal.ToString();
		}
		
		if (go != null) 
		{
			go.gameObject.SetActive(false);
		}
		
	}
	
    public override void OnDestroy()
    {
		ParabolicFormula.OnCallMonkeys.RemoveCalls(this.OnCallMonkeys);	
    	UpFlower = null;
		BottomFlower = null;
		
		TimerManager.DestroyTimer("MonkeysCut1");
		TimerManager.DestroyTimer("MonkeysCut2");
		TimerManager.DestroyTimer("MonkeysCut3");
		monkey1 = null;
		monkey2 = null;
		monkey3 = null;
		
		mLabel1= null;
		mLabel2= null;
		mLabel3= null;
		mLabel4= null;
		back= null;
		back2= null;
		
		mHouzai= null;
		mHoubing= null;
		mHouwang= null;
		
		mCloseButton = null;
		
		if(mMonkeysKind != null)
		{
			mMonkeysKind.Clear();
		}
		
		// The pools are static, so they are emptied here; otherwise the next panel would reuse
		// objects from this one.
		if(hideHouzai != null)
		{
			for(int i= 0; i < hideHouzai.Count; i++)
			{
				hideHouzai[i] = null;
			}
			hideHouzai.Clear();
		}
		
		if(hideHoubing != null)
		{
			for(int i= 0; i < hideHoubing.Count; i++)
			{
				hideHoubing[i] = null;
			}
			hideHoubing.Clear();
		}
		
    	if(hideHouwang != null)
    	{
    		for(int i= 0; i < hideHouwang.Count; i++)
    		{
    			hideHouwang[i] = null;
    		}
    		hideHouwang.Clear();
    	}
        base.OnDestroy();
    }
}
