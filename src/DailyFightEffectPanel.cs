/*
 * Overlay for the daily fight and guide scenes that shows three timed effects: a flashing flag
 * warning when a flag is attacked, a battle countdown and a timeout prompt countdown. Server data
 * comes in through DailyFightFlagFlash, SetDailyFightCountdown and GuideNationWarTimeOutPrompt,
 * which drive TimerManager timers and tweens. The timer callbacks read the UI fields that OnStart
 * sets and OnDestroy nulls, so most of them check for null before touching the UI. OnShow hides
 * all three effects until data arrives.
 */
using UnityEngine;
using ZenvaLor.Interface;

public class DailyFightEffectPanel : IView
{
	private GameObject flagFlashObj;
	private UISpriteAnimation flagFlashAnim;
	private UISprite flagFlashLogo;
	private UINumLabel CountdownLbl;

    private GameObject CountDownObj;
    private UINumLabel timeOutPrompt;
    private GameObject timeOutPromptObj;

    /// <summary>
    /// 构造函数
    /// </summary>
    public DailyFightEffectPanel()
        : base("DailyFightEffectPanel")
    {
		isSound = false;
        isDefault = true;
    }

    /// <summary>
    /// 界面启动
    /// </summary>
    public override void OnStart()
    {
		uiFlag = 3;
		CountdownLbl = GetChild<UINumLabel>("Countdown/CountdownNum");
		CountDownObj = GetChild("Countdown");
		flagFlashObj = GetChild("flagFlash");
		flagFlashAnim = GetChild<UISpriteAnimation>("flagFlash/effect");
		flagFlashLogo = GetChild<UISprite>("flagFlash/logo");
		if(flagFlashAnim != null)
		{
			// When the flash animation reports back, OnFlashAnim hides the effect object while the
			// flag logo stays up.
			flagFlashAnim.m_callBack = OnFlashAnim;
		}

        timeOutPromptObj = GetChild("TimeOutPrompt");
        timeOutPrompt = GetChild<UINumLabel>("TimeOutPrompt/prompt");
		
    }
	
	public void OnFlashAnim()
	{
		if(flagFlashAnim != null)
		{
			flagFlashAnim.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 界面显示
	/// </summary>
	public override void OnShow()
	{
		base.OnShow ();
		CountDownObj.SetActive(false);
		flagFlashObj.SetActive(false);
        timeOutPromptObj.SetActive(false);
	}
	
	/// <summary>
	/// 界面隐藏
	/// </summary>
	public override void OnHide()
	{
		base.OnHide ();
	}

	/// <summary>
	/// 销毁
	/// </summary>
	public override void OnDestroy()
	{
		flagFlashObj = null;
		flagFlashAnim = null;
		flagFlashLogo = null;
		CountdownLbl = null;
		CountDownObj = null;
        timeOutPromptObj = null;
        timeOutPrompt = null;
		base.OnDestroy ();
	}
	
	/// <summary>
	/// Reads the warning type from the VarList at index. Only type 1 then reads a flag id, and
	/// nothing happens outside a daily fight scene.
	/// </summary>
	public void DailyFightFlagFlash(SysUtils.VarList arge, int index)
	{
		if (DailyFightData.BInDailyFightScene())
		{
			int warningId = arge.GetInt(index++);	//被攻击类型
			if (warningId == 1)
			{
				int flagId = arge.GetInt(index++);	//被攻击的旗帜ID
				if (flagFlashObj==null || flagFlashAnim==null || flagFlashLogo==null)
					return;
				
				flagFlashObj.SetActive(true);
				flagFlashAnim.gameObject.SetActive(true);;
				flagFlashLogo.gameObject.SetActive(true);
				// Flag ids 2 to 5 each select a logo sprite. Any other id hides the flash and
				// returns before any tween or timer starts.
				switch(flagId)
				{
				case 2:
					flagFlashLogo.spriteName = "zhongluwaiqi";
					break;
				case 3:
					flagFlashLogo.spriteName = "zuoluzhanqi";
					break;
				case 4:
					flagFlashLogo.spriteName = "youluzhanqi";
					break;
				case 5:
					flagFlashLogo.spriteName = "zhongluneiqi";
					break;
				default:
					flagFlashObj.SetActive(false);
					return;
				}
				// The logo scales from zero to full size and fades in over 0.5 seconds.
				CTweenScale cScare = TweenerManager.Instance.BeginScale(flagFlashLogo.gameObject, 0.5f, Vector3.one, string.Empty, 0);
				cScare.from = Vector3.zero;
				cScare.to = Vector3.one;
				
				CTweenAlpha cAlpha = TweenerManager.Instance.BeginAlpha(flagFlashLogo.gameObject, 0.5f, 1, string.Empty, 0);
				cAlpha.from = 0;
				cAlpha.to = 1;	
				
				// Two-stage sequence: after 2 seconds OnFirstStageOver fades the logo out and
				// schedules OnSecondStageOver 2 seconds later, which hides it, so the flag stays
				// visible for about 4 seconds.
				TimerManager.AddDelayTimer("OnFirstStageOver", 2, OnFirstStageOver);

				if(flagFlashAnim != null)
				{
					flagFlashAnim.Reset(1);
				}
			}
		}
	}
	
	
	private void OnFirstStageOver()
	{
		// The panel may have been destroyed while the timer was pending, and OnDestroy nulls these
		// fields.
		if (flagFlashLogo == null)
			return;
		
		TimerManager.AddDelayTimer("OnSecondStageOver", 2, OnSecondStageOver);
		
		CTweenAlpha cAlpha = TweenerManager.Instance.BeginAlpha(flagFlashLogo.gameObject, 2, 0, string.Empty, 0);
		cAlpha.from = 1;
		cAlpha.to = 0;	
	}
	
	private void OnSecondStageOver()
	{
		if (flagFlashObj != null)
		{
			flagFlashObj.SetActive(false);
		}
		
		if (flagFlashLogo != null)
		{
			flagFlashLogo.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// A time of 0 or less hides the countdown. A positive time starts a counting timer only inside
	/// a daily fight scene and hides the countdown elsewhere.
	/// </summary>
	public void SetDailyFightCountdown(int time)
	{
		if (time <= 0)
		{
			if (CountDownObj != null && CountDownObj.activeSelf)
			{
				CountDownObj.SetActive(false);
			}
		}
		else
		{
			if (DailyFightData.BInDailyFightScene())
			{	
				if (!CountDownObj.activeSelf)
					CountDownObj.SetActive(true);
					
				TimerManager.AddTimerCount("SetDailyFightCountdown", time, OnSetDailyFightCountdown, null);
			}
			else
			{
				if (CountDownObj != null && CountDownObj.activeSelf)
				{
					CountDownObj.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Called on each tick with the remaining count. The label shows it while it is above 0, and at
	/// 0 the countdown object is hidden.
	/// </summary>
	void OnSetDailyFightCountdown(int count, params object[] args)
	{
		if (CountdownLbl == null || CountDownObj == null)
			return;
		
		if (count > 0 )
		{
			CountdownLbl.WriteConstomNumText(count.ToString(), "}", string.Empty);
		}
		else
		{
			if (CountDownObj != null && CountDownObj.activeSelf)
			{
				CountDownObj.SetActive(false);
			}
		}
	}

    /// <summary>
    /// 新手国战超时提示
    /// </summary>
    public void GuideNationWarTimeOutPrompt(long stamp)
    {
        // Remaining time is the target stamp minus the current UTC time, for example stamp 1000
        // and now 970 gives 30. A stamp already passed shows nothing.
        long lTime = stamp - GameDefine.GetUTCTime();
        if (lTime > 0)
        {
            //显示Prompt           
            timeOutPromptObj.SetActive(true);          
            if (timeOutPrompt != null)
            {
                //开启倒计时
                timeOutPrompt.WriteConstomNumText(lTime.ToString(), "}", string.Empty);
                // Any running countdown with this name is removed first, so repeated calls restart
                // a single timer.
                if (TimerManager.IsHaveTimer("GuideNationWarTimeOutPromptCountDown"))
                {
                    TimerManager.DestroyTimer("GuideNationWarTimeOutPromptCountDown");
                }
                TimerManager.AddTimerCount("GuideNationWarTimeOutPromptCountDown", lTime, GuideNationWarTimeOutPromptCountDown);
                
            }
        }
    }

    /// <summary>
    /// 国战超时提示倒计时
    /// </summary>
    void GuideNationWarTimeOutPromptCountDown(int count, params object[] args)
    {
        if (timeOutPrompt != null)
        {
            timeOutPrompt.WriteConstomNumText(count.ToString(), "}", string.Empty);
        }
    }

}
