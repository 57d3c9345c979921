/*
 * Shows a countdown panel whose time label a one-second repeating timer refreshes, with two
 * description labels beside it. Callers set the seconds and texts with SetCountDownInfo, then call
 * StartCountDown after OnStart has found the labels. Each tick redraws the time and then
 * decrements the count. Once the count drops below zero, the timer is destroyed and the view
 * hides. The quit button runs whatever callback SetQuitFunc stored.
 */
using UnityEngine;
using System;

public class ActivityCountDown : IView {

	/// <summary>
	/// The repeating timer is added and destroyed under this name, which is how StopCountDown
	/// reaches it.
	/// </summary>
	private const string ACTIVITY_COUNTDOWN_TIMER = "ActivityCountDownTimer";
	
	private UILabel mlblLeftTimeDes = null;
	private UILabel mlblLeftTime = null;
	private UILabel mlblActivityDes = null;
	private UIButton mbtnQuit = null;
	/// <summary>
	/// These texts are static, so every instance shares them and any StopCountDown clears them.
	/// </summary>
	private static string mstrActivityDes = string.Empty;
	private static string mstrLeftTimeDes = string.Empty;

	private int miLeftTime = 0;

	private Action mCallbackQuit;

	public ActivityCountDown() : base("ActivityCountDown") {
		isDefault = true;
		uiFlag = 0;
	}
	
	private void Clear()
	{
		StopCountDown();
		mlblActivityDes = null;
		mlblLeftTime = null;
		mlblLeftTimeDes = null;
		mbtnQuit = null;
	}
	
	public override void OnStart()
	{
		mlblActivityDes = GetChild<UILabel>("offset/lblActivityDes");
		mlblLeftTime = GetChild<UILabel>("offset/lblLeftTime");
		mlblLeftTimeDes = GetChild<UILabel>("offset/lblLeftTimeDes");
		mbtnQuit = GetChild<UIButton>("offset/btnQuit");

		base.OnStart();
	}
	
	public override void OnShow()
	{
		base.OnShow();
	}
	
	public override void OnDestroy()
	{
		Clear();
		base.OnDestroy();
	}
	
	public override void OnClick( GameObject sender,  object param )
	{
		if ( sender == mbtnQuit.gameObject )
		{
			if ( mCallbackQuit != null )
			{
				mCallbackQuit();
			}
		}
		base.OnClick(sender,param);
	}

	public void SetCountDownInfo( int nCountDownTime, string strLeftTimeDes = "", string strActivityDes = "" )
	{
		this.miLeftTime = nCountDownTime;
		mstrLeftTimeDes = strLeftTimeDes;
		mstrActivityDes = strActivityDes;
	}

	public void StartCountDown()
	{
		// With no seconds set, nothing is shown and no timer starts.
		if ( miLeftTime <= 0 )
		{
			return;
		}

		// The labels stay null until OnStart has run, so texts set earlier are only written if the
		// view has started.
		if ( mlblLeftTimeDes != null )
		{
			mlblLeftTimeDes.text = mstrLeftTimeDes;
		}
		if ( mlblActivityDes != null )
		{
			mlblActivityDes.text = mstrActivityDes;
		}

		TimerManager.AddTimerRepeat(ACTIVITY_COUNTDOWN_TIMER, 1.0f, OnTimerEvent);
	}

	public void SetLeftTime( int nLeftTime )
	{
		miLeftTime = nLeftTime;
	}

	public void StopCountDown()
	{
		TimerManager.DestroyTimer(ACTIVITY_COUNTDOWN_TIMER);
		mstrLeftTimeDes = string.Empty;
		mstrActivityDes = string.Empty;
		miLeftTime = 0;
	}

	private void OnTimerEvent()
	{
		if ( mlblActivityDes == null || mlblLeftTime == null )
		{
			return;
		}
		if ( miLeftTime >= 0 )
		{
			DateTime cTimeTmp, cTime;
			cTime = new DateTime();

			// Adding the seconds to DateTime's zero value splits them into hours, minutes and
			// seconds; for example, 3725 gives 01:02:05.
			cTimeTmp = cTime.AddSeconds( miLeftTime );
			// Above one minute the white text key is used; 60 seconds or fewer switch to the red
			// key.
			if ( miLeftTime > 60 )
			{
				mlblLeftTime.text = TextManager.GetString("secret_panel_time_white", 
				                                          cTimeTmp.Hour.ToString("00"),
				                                          cTimeTmp.Minute.ToString("00"),
				                                          cTimeTmp.Second.ToString("00"));
			}
			else
			{
				mlblLeftTime.text = TextManager.GetString("secret_panel_time_red", 
				                                          cTimeTmp.Hour.ToString("00"),
				                                          cTimeTmp.Minute.ToString("00"),
				                                          cTimeTmp.Second.ToString("00"));
			}
			
		}
		else
		{
			// This branch is reached on the tick after 0 is shown; for example, a start of 3 shows
			// 3, 2, 1 and 0, then stops and hides on the fifth tick.
			StopCountDown();
			Hiding();
		}
		miLeftTime--;
	}

	public void SetQuitFunc( Action callback )
	{
		mCallbackQuit = callback;
	}
}
