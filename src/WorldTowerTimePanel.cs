/*
 * Drives a tower-mode overlay with a countdown label and a level banner that slides across the
 * screen. The static fields keep countdown and level state when the panel is hidden and shown
 * again. timeLeft starts a TimerManager countdown named "WorldTowerTime" that feeds setLbtime, and
 * destroyTime freezes the current label text into leftTime. OnShow then either restarts the
 * countdown or restores the frozen text. setLevelShow builds the level from digit sprites, tweens
 * the banner to the midpoint of its path, and after a delay tweens it on to EndPos.
 */
using UnityEngine;

public class WorldTowerTimePanel : IView
{
	/// <summary>
	/// Absolute deadline compared against Time.time; it is only read in this class.
	/// </summary>
	public static float end_time = 0f;

	/// <summary>
	/// Last level passed to setLevelShow; OnShow uses it to rewrite the level label.
	/// </summary>
	public static int slevel = 0;

	/// <summary>
	/// Chooses in OnShow between restarting the countdown (true) and showing leftTime (false).
	/// </summary>
	public static bool timeCount = true;

	public static string leftTime = string.Empty;

	private UILabel m_timeleft;

	private UILabel m_level;

	private GameObject timeObj;

	private GameObject bgObj;

	private GameObject m_levelPic;

	/// <summary>
	/// Read from the banner's layout position in OnStart; EndPos lies 1700 units to the right of
	/// it.
	/// </summary>
	private Vector3 StartPos = Vector3.zero;

	private Vector3 EndPos = Vector3.zero;

	public WorldTowerTimePanel() : base("WorldTowerTimePanel")
	{
		base.isGuideDefault = true;
		base.isDefault = true;
	}

	public override void OnStart()
	{
		this.m_timeleft = base.GetChild<UILabel>("TimeLeft/alonetime");
		this.timeObj = base.GetChild("TimeLeft");
		this.bgObj = base.GetChild("back");
		this.m_level = base.GetChild<UILabel>("back/level");
		this.m_levelPic = base.GetChild("level");
		// OnStart must run before setLevelShow, because the tween targets are derived here.
		this.StartPos = this.m_levelPic.transform.localPosition;
		this.EndPos = this.StartPos + new Vector3(1700f, 0f, 0f);
	}

	public void setLbtime(int count, params object[] args)
	{
		// Timer callback: formats the remaining count it receives through
		// GameDefine.ConvertSecsToTime.
		this.m_timeleft.text = GameDefine.ConvertSecsToTime(count);
	}

	public void timeLeft()
	{
		WorldTowerTimePanel.timeCount = true;
		// If the deadline has passed, no timer starts and the label keeps whatever text it had.
		if (WorldTowerTimePanel.end_time > Time.time)
		{
			// Truncates toward zero, e.g. end_time 100.7 and Time.time 40.2 give 60.
			int count = (int)(WorldTowerTimePanel.end_time - Time.time);
			TimerManager.AddTimerCount("WorldTowerTime", count, new TimerManager.TimerManagerCountHandlerArgs(this.setLbtime), new object[0]);
		}
	}

	public void setTimeCountShow(bool show)
	{
		this.timeObj.SetActive(show);
		this.bgObj.SetActive(show);
	}

	public void destroyTime()
	{
		WorldTowerTimePanel.timeCount = false;
		// The text is copied before the timer is destroyed, so a later OnShow can show this frozen
		// value.
		WorldTowerTimePanel.leftTime = this.m_timeleft.text;
		TimerManager.DestroyTimer("WorldTowerTime");
	}

	public void setLevelShow(int level)
	{
		if (!this.m_level.gameObject.activeSelf)
		{
			this.m_level.gameObject.SetActive(true);
		}
		WorldTowerTimePanel.slevel = level;
		this.m_level.text = TextManager.GetString("UIWorldTower013", new object[]
		{
			level
		});
		this.setLevelPic(level);
		// Resetting to StartPos makes every call replay the slide from the left. For example,
		// StartPos x = -850 gives EndPos x = 850 and a midpoint of x = 0.
		this.m_levelPic.transform.localPosition = this.StartPos;
		this.moveAniIn(0.4f, (this.StartPos + this.EndPos) / 2f);
	}

	private void setLevelPic(int level)
	{
		// "ceng" sits at x = 72 unless the level has three digits, which moves it to 118. Levels
		// at or below 0, or above MAXLEVEL, change only this position.
		UISprite cengSprite = this.m_levelPic.transform.FindChild("ceng").GetComponent<UISprite>();
		if (cengSprite != null)
		{
			cengSprite.transform.localPosition = new Vector3(72f, 0f, 0f);
		}
		// One digit: level 7 sets num1 to "_7" at x = 0 and hides num2 and num3. A missing num1 or
		// num2 returns early and leaves the later children untouched.
		if (level > 0 && level < 10)
		{
			Transform firstDigit = this.m_levelPic.transform.FindChild("num1");
			if (firstDigit == null)
			{
				return;
			}
			if (!firstDigit.gameObject.activeSelf)
			{
				firstDigit.gameObject.SetActive(true);
			}
			UISprite firstDigitSprite = firstDigit.GetComponent<UISprite>();
			if (firstDigitSprite == null)
			{
				return;
			}
			firstDigitSprite.spriteName = UtilTools.StringBuilder(new object[]
			{
				"_",
				level.ToString()
			});
			firstDigit.transform.localPosition = new Vector3(0f, 0f, 0f);
			Transform secondDigit = this.m_levelPic.transform.FindChild("num2");
			if (secondDigit == null)
			{
				return;
			}
			if (secondDigit.gameObject.activeSelf)
			{
				secondDigit.gameObject.SetActive(false);
			}
			Transform thirdDigit = this.m_levelPic.transform.FindChild("num3");
			if (thirdDigit != null)
			{
				thirdDigit.gameObject.SetActive(false);
			}
		}
		else if (level > 9 && level < 100)
		{
			Transform firstDigit = this.m_levelPic.transform.FindChild("num1");
			if (firstDigit == null)
			{
				return;
			}
			if (!firstDigit.gameObject.activeSelf)
			{
				firstDigit.gameObject.SetActive(true);
			}
			UISprite firstDigitSprite = firstDigit.GetComponent<UISprite>();
			if (firstDigitSprite == null)
			{
				return;
			}
			firstDigitSprite.spriteName = UtilTools.StringBuilder(new object[]
			{
				"_",
				(level / 10).ToString()
			});
			firstDigit.transform.localPosition = new Vector3(-20f, 0f, 0f);
			Transform secondDigit = this.m_levelPic.transform.FindChild("num2");
			if (secondDigit == null)
			{
				return;
			}
			if (!secondDigit.gameObject.activeSelf)
			{
				secondDigit.gameObject.SetActive(true);
			}
			UISprite secondDigitSprite = secondDigit.GetComponent<UISprite>();
			if (secondDigitSprite == null)
			{
				return;
			}
			secondDigitSprite.spriteName = UtilTools.StringBuilder(new object[]
			{
				"_",
				(level % 10).ToString()
			});
			secondDigit.transform.localPosition = new Vector3(20f, 0f, 0f);
			Transform thirdDigit = this.m_levelPic.transform.FindChild("num3");
			if (thirdDigit != null)
			{
				thirdDigit.gameObject.SetActive(false);
			}
		}
		else if (level > 99 && level <= WorldTowerPanel.MAXLEVEL)
		{
			if (cengSprite != null)
			{
				cengSprite.transform.localPosition = new Vector3(118f, 0f, 0f);
			}
			Transform firstDigit = this.m_levelPic.transform.FindChild("num1");
			if (firstDigit != null)
			{
				if (!firstDigit.gameObject.activeSelf)
				{
					firstDigit.gameObject.SetActive(true);
				}
				UISprite firstDigitSprite = firstDigit.GetComponent<UISprite>();
				if (firstDigitSprite != null)
				{
					firstDigitSprite.spriteName = UtilTools.StringBuilder(new object[]
					{
						"_",
						(level / 100).ToString()
					});
					firstDigit.localPosition = new Vector3(-20f, 0f, 0f);
				}
			}
			Transform secondDigit = this.m_levelPic.transform.FindChild("num2");
			if (secondDigit != null)
			{
				if (!secondDigit.gameObject.activeSelf)
				{
					secondDigit.gameObject.SetActive(true);
				}
				UISprite secondDigitSprite = secondDigit.GetComponent<UISprite>();
				if (secondDigitSprite != null)
				{
					secondDigitSprite.spriteName = UtilTools.StringBuilder(new object[]
					{
						"_",
						(level / 10 % 10).ToString()
					});
					secondDigit.localPosition = new Vector3(20f, 0f, 0f);
				}
			}
			Transform thirdDigit = this.m_levelPic.transform.FindChild("num3");
			if (thirdDigit != null)
			{
				if (!thirdDigit.gameObject.activeSelf)
				{
					thirdDigit.gameObject.SetActive(true);
				}
				UISprite thirdDigitSprite = thirdDigit.GetComponent<UISprite>();
				if (thirdDigitSprite != null)
				{
					thirdDigitSprite.spriteName = UtilTools.StringBuilder(new object[]
					{
						"_",
						(level % 10).ToString()
					});
					thirdDigit.localPosition = new Vector3(64f, 0f, 0f);
				}
			}
		}
	}

	private void moveAniIn(float time, Vector3 endPos)
	{
		CTweenPosition cTweenPosition = TweenerManager.Instance.BeginPosition(this.m_levelPic.gameObject, time, endPos, "WorldTowerTimePanel", 0f);
		// Fires when the inward tween ends and schedules the outward half.
		cTweenPosition.callback = new EventDelegate.Callback(this.SetOnFinishedTimer);
	}

	private void SetOnFinishedTimer()
	{
		// The named delay timer lets OnHide and OnDestroy cancel the pending outward slide.
		TimerManager.AddDelayTimer("LevelmoveAni", 1.2f, new TimerManager.TimerManagerHandlerArgs(this.moveAniOut), new object[]
		{
			0.4f,
			this.EndPos
		});
	}

	private void moveAniOut(params object[] args)
	{
		// The casts depend on the argument order packed in SetOnFinishedTimer: duration first,
		// then target.
		float time = (float)args[0];
		Vector3 endPos = (Vector3)args[1];
		TweenerManager.Instance.BeginPosition(this.m_levelPic.gameObject, time, endPos, "WorldTowerTimePanel", 0f);
	}

	public override void OnShow()
	{
		base.OnShow();
		// A panel hidden while counting leaves timeCount true, so the countdown is rebuilt from
		// end_time instead of resuming an old timer.
		if (WorldTowerTimePanel.timeCount)
		{
			this.timeLeft();
		}
		else
		{
			this.m_timeleft.text = WorldTowerTimePanel.leftTime;
		}
		this.m_level.text = TextManager.GetString("UIWorldTower013", new object[]
		{
			WorldTowerTimePanel.slevel
		});
	}

	public override void OnHide()
	{
		base.OnHide();
		// This does not set timeCount to false, so the next OnShow restarts the countdown.
		TimerManager.DestroyTimer("WorldTowerTime");
		TimerManager.DestroyTimer("LevelmoveAni");
	}

	public override void OnClick(GameObject sender, object param)
	{
	}

	public static bool IsWorldTowerScene()
	{
		int sceneID = GameSceneManager.sceneID;
		SecretItemVo dataBySceneId = SecretManager.GetDataBySceneId(sceneID);
		// True only when secret data exists for the current scene and its type equals 8.
		return dataBySceneId != null && dataBySceneId.type == 8;
	}

	public override void OnDestroy()
	{
		TimerManager.DestroyTimer("WorldTowerTime");
		TimerManager.DestroyTimer("LevelmoveAni");
		this.m_level = null;
		this.m_timeleft = null;
		this.m_levelPic = null;
		this.timeObj = null;
		this.bgObj = null;
		base.OnDestroy();
	}
}
