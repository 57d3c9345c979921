/*
 * Shows the in-run challenge HUD: an elapsed-time clock and the kill counts against their totals.
 * OnShow draws mTime as mm:ss and starts a one-second repeat timer, UpdateDTime, which increments
 * mTime and redraws it. ChallengeListen updates the kill labels from server arguments. The static
 * IsDestroy flag, which ChallengeOverPanel sets before destroying this view, controls whether
 * OnHide stops the clock.
 */
using UnityEngine;
using SysUtils;

public class ChallengePanel : IView
{
	private UIButton mQuit;
	private UILabel mlblTime;//时间
	private UILabel mlblNormal;//杀怪量
	private UILabel mlblBoss;//Boss数
	/// <summary>
	/// Shared with ChallengeOverPanel. When it is false, hiding this view leaves the clock timer
	/// running.
	/// </summary>
	public static bool IsDestroy = true;
	public int mTime = 0;
	int mMaxNormal;//小怪总数
	int mMaxBoss;//Boss总数

	/// <summary>
	/// Static, so the values are shared by all instances; OnDestroy resets them to zero.
	/// </summary>
	static int mKillNormal = 0;
	static int mKillBoss = 0;

	public ChallengePanel(): base ("ChallengePanel")
	{ 
        isGuideDefault = true; 
        isDefault = true;
        mbHideDestroy = false;
	}

	public override void OnStart()
	{
		mQuit = GetChild<UIButton>("quit");
		mlblTime = GetChild<UILabel>("Time/alonetime");
		mlblNormal = GetChild<UILabel>("Normal/Number");
		mlblBoss = GetChild<UILabel>("Boss/Number");
	}

	public override void OnShow()
	{
		base.OnShow();

		int min = mTime / 60;
		string strmin = min.ToString();
		if (min < 10)
		{
			strmin = UtilTools.StringBuilder("0", strmin);
		}
		
		int second = mTime % 60;
		string strSec = second.ToString();
		if (second < 10)
		{
			strSec = UtilTools.StringBuilder("0", strSec);
		}
		mlblTime.text = UtilTools.StringBuilder(strmin, ":", strSec);

		// Each show restarts the count from the current mTime rather than from zero.
		TimerManager.AddTimerRepeat("UpdateDTime", 1, UpdateDTime);
	}

	void UpdateDTime()
	{
		mTime++;
		int min = mTime / 60;
		string strmin = min.ToString();
		if (min < 10)
		{
			strmin = UtilTools.StringBuilder("0", strmin);
		}

		int second = mTime % 60;
		string strSec = second.ToString();
		if (second < 10)
		{
			strSec = UtilTools.StringBuilder("0", strSec);
		}
		mlblTime.text = UtilTools.StringBuilder(strmin, ":", strSec);
	}

	public override void OnClick(GameObject sender, object param)
	{
		if (sender == mQuit.gameObject)
		{
			// Sends the treasure custom message with argument 3.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NEW_TREASURE, 3);
		}
	}
	
	public override void OnHide()
	{
        if (IsDestroy)
		    TimerManager.DestroyTimer("UpdateDTime");
		base.OnHide();
	}

	public override void OnDestroy()
	{
		mQuit = null;
		mlblTime = null;
		mlblNormal = null;
		mlblBoss = null;
		mTime = 0;
		mKillNormal = 0;
		mKillBoss = 0;
		base.OnDestroy();
	}

	public void ChallengeListen(VarList args)
	{
		// Reads four ints from position 3 on: bosses killed, normal kills, boss total and normal
		// total. The labels show them as "kills/total", e.g. "4/10".
		int index = 3;
		mKillBoss = args.GetInt(index++);
		mKillNormal = args.GetInt(index++);
		mMaxBoss = args.GetInt(index++);
		mMaxNormal = args.GetInt(index++);

		mlblNormal.text =UtilTools.StringBuilder(mKillNormal,"/",mMaxNormal);
		mlblBoss.text = UtilTools.StringBuilder(mKillBoss,"/",mMaxBoss);
	}
}
