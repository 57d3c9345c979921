/*
 * Base page of the nation window. Showing it activates its root and starts a repeating timer;
 * hiding it stops the timer and deactivates the root. While the page is shown, ClickButton
 * disables a button and greys its label, and the timer re-enables it three real-time seconds after
 * its last click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NationInfoSubUI : SubUIObject
{
	public class CoolButton
	{
		public UIButton button;

		public float click;

		public CoolButton(UIButton btn, float time)
		{
			button = btn;
			click = time;
		}
	}

	public static NationInfoSubUI curentUI;

	private Dictionary<UIButton, CoolButton> coolBtns = new Dictionary<UIButton, CoolButton>();

	private List<UIButton> DestroyBtn = new List<UIButton>();

	/// <summary>
	/// Starts true, so the first OnHide really deactivates the page; OnShow acts only when the flag
	/// is false.
	/// </summary>
	protected bool bOpen = true;

	public bool Open
	{
		get
		{
			return bOpen;
		}
	}

	public NationInfoSubUI(GameObject go) : base(go)
	{
	}

	public override void OnDestroy()
	{
		if (coolBtns != null)
		{
			coolBtns.Clear();
		}
		if (DestroyBtn != null)
		{
			DestroyBtn.Clear();
		}
	}

	public override void OnShow(params object[] args)
	{
		if (!bOpen)
		{
			TimerManager.AddTimerRepeat("NationInfoSubUI", 0f, UpdateCoolButton);
			root.SetActive(true);
			coolBtns.Clear();
			DestroyBtn.Clear();
			bOpen = true;
		}
	}

	public override void OnHide()
	{
		if (!bOpen)
		{
			return;
		}
		// Buttons still cooling down are re-enabled and whitened, so hiding the page mid-cooldown
		// never leaves them disabled.
		TimerManager.DestroyTimer("NationInfoSubUI");
		if (coolBtns != null && coolBtns.Count > 0)
		{
			foreach (UIButton button in coolBtns.Keys)
			{
				if (button == null)
				{
					continue;
				}
				if (coolBtns[button] == null)
				{
					continue;
				}
				if (coolBtns[button].button != null)
				{
					coolBtns[button].button.isEnabled = true;
				}
				UILabel label = button.GetComponentInChildren<UILabel>();
				if (label != null)
				{
					label.color = Color.white;
				}
			}
			coolBtns.Clear();
		}
		DestroyBtn.Clear();
		bOpen = false;
		root.SetActive(false);
	}

	private void UpdateCoolButton()
	{
		// Expired buttons are removed on the next tick, because the key loop below cannot change
		// the dictionary it is enumerating. Example: a button clicked at 10.0 s is re-enabled on
		// the first tick at or after 13.0 s.
		if (DestroyBtn.Count > 0)
		{
			foreach (UIButton button in DestroyBtn)
			{
				coolBtns.Remove(button);
			}
			DestroyBtn.Clear();
		}
		if (coolBtns.Count <= 0)
		{
			return;
		}
		foreach (UIButton button in coolBtns.Keys)
		{
			if (coolBtns[button] != null && Time.realtimeSinceStartup - coolBtns[button].click >= 3f)
			{
				coolBtns[button].button.isEnabled = true;
				UILabel label = button.GetComponentInChildren<UILabel>();
				if (label != null)
				{
					label.color = Color.white;
				}
				DestroyBtn.Add(button);
			}
		}
	}

	public void ClickButton(UIButton btn)
	{
		// A repeat click restarts the three-second wait.
		if (coolBtns.ContainsKey(btn))
		{
			coolBtns[btn].click = Time.realtimeSinceStartup;
		}
		else
		{
			coolBtns[btn] = new CoolButton(btn, Time.realtimeSinceStartup);
		}
		UILabel label = btn.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.color = Color.grey;
		}
		btn.isEnabled = false;
	}
}
