/*
 * Runs the nation information window. It builds up to five tab pages from child objects, switches
 * pages when a vertical tab is touched, passes clicks to the current page and drives three red-dot
 * markers on the tabs. Opening the window resets every page and marker, selects tab 2 and asks the
 * first nation red-point tipper to refresh its data. The shown page is kept in the static
 * NationInfoSubUI.curentUI, which the tab switch, OnClick and OnHide all read.
 */
using UnityEngine;

public class NationInfoPanel : IView
{
	private SingleSelectionButton singleBtn;

	private UIButton closedBtn;

	/// <summary>
	/// Index of the shown page; it is set to -1 in OnShow so the next tab touch is not skipped as a
	/// repeat.
	/// </summary>
	private int currentIndex;

	private NationInfoSubUI[] subs = new NationInfoSubUI[5];

	private GameObject[] prompts = new GameObject[3];

	/// <summary>
	/// Last red-dot state per tab, stored even when the marker object for that tab is missing.
	/// </summary>
	private bool[] bRedPrompts = new bool[3];

	public NationInfoPanel() : base("NationInfoPanel")
	{
		bBlur = true;
		isEffect = true;
		isHideMainView = true;
		bEarlyZ = true;

		Vector3 blurMaskSize = Vector3.zero;
		blurMaskSize.x = 1020f;
		blurMaskSize.y = 560f;

		maskSize = blurMaskSize;
	}

	public override void OnStart()
	{
		singleBtn = GetChild<SingleSelectionButton>("VerticalTab");
		singleBtn.Init(false, null);
		singleBtn.touchEvent = OnSingleBtnTouch;
		closedBtn = GetChild<UIButton>("back/closeBtn");
		GameObject infoPanel = GetChild("FunctionPanels/InfoPanel");
		if (infoPanel != null)
		{
			subs[0] = new NationInfoInformation(infoPanel);
		}
		GameObject warPanel = GetChild("FunctionPanels/NationWarPanel");
		if (warPanel != null)
		{
			subs[1] = new NationInfoNWar(warPanel);
		}
		GameObject taskPanel = GetChild("FunctionPanels/taskPanel");
		if (taskPanel != null)
		{
			subs[2] = new NationInfoTask(taskPanel);
		}
		GameObject operateLogPanel = GetChild("FunctionPanels/NationOperateLog");
		if (operateLogPanel != null)
		{
			subs[3] = new NationOperateLog(operateLogPanel);
		}
		GameObject crossWarPanel = GetChild("FunctionPanels/CrossWarPanel");
		if (crossWarPanel != null)
		{
			subs[4] = new NationInfoCWar(crossWarPanel);
		}
		// Only tabs 1 to 3 have red-dot markers; a missing marker leaves a null slot, which Init
		// and UpdateNationRedInfo skip.
		GameObject tab1Red = GetChild("VerticalTab/tab1/red");
		if (tab1Red != null)
		{
			prompts[0] = tab1Red;
		}
		GameObject tab2Red = GetChild("VerticalTab/tab2/red");
		if (tab2Red != null)
		{
			prompts[1] = tab2Red;
		}
		GameObject tab3Red = GetChild("VerticalTab/tab3/red");
		if (tab3Red != null)
		{
			prompts[2] = tab3Red;
		}
	}

	public override void OnShow()
	{
		base.OnShow();
		Init();
		// Without this reset, reopening the window would find index 2 already current, and tab 2's
		// page would stay hidden.
		currentIndex = -1;
		singleBtn.Active(2);
		OnSingleBtnTouch(2, null);

		RedTipManager redTipManager = Instance.Get<RedTipManager>();
		// Only the first NationPointTipper in the list is refreshed.
		if (redTipManager.list_Tippers == null || redTipManager.list_Tippers.Count == 0) return;

		for (int i = 0; i < redTipManager.list_Tippers.Count; i++)
		{
			RedPointTipper redPointTipper = redTipManager.list_Tippers[i];
			if (redPointTipper is NationPointTipper)
			{
				(redPointTipper as NationPointTipper).GetNationPointInfo();
				break;
			}
		}
	}

	public override void OnHide()
	{
		base.OnHide();
		// Clearing the static pointer stops a later OnClick from reaching a page that is hidden.
		if (NationInfoSubUI.curentUI != null)
		{
			NationInfoSubUI.curentUI.OnHide();
			NationInfoSubUI.curentUI = null;
		}
	}

	public override void OnDestroy()
	{
		for (int i = 0; i < subs.Length; i++)
		{
			subs[i].OnDestroy();
		}
		subs = null;
		singleBtn = null;
		for (int i = 0; i < prompts.Length; i++)
		{
			prompts[i] = null;
		}
		prompts = null;
		bRedPrompts = null;
		closedBtn = null;
		base.OnDestroy();
	}

	public override void OnClick(GameObject sender, object param)
	{
		if (sender == closedBtn.gameObject)
		{
			Hiding();
		}
		else if (NationInfoSubUI.curentUI != null)
		{
			NationInfoSubUI.curentUI.OnClick(sender);
		}
	}

	private void OnSingleBtnTouch(int index, GameObject go)
	{
		// Touching the active tab again does nothing; otherwise the old page is hidden before the
		// new one is shown.
		if (index == currentIndex)
		{
			return;
		}
		currentIndex = index;
		if (NationInfoSubUI.curentUI != null)
		{
			NationInfoSubUI.curentUI.OnHide();
		}
		NationInfoSubUI.curentUI = subs[currentIndex];
		NationInfoSubUI.curentUI.OnShow();
	}

	private void Init()
	{
		for (int i = 0; i < subs.Length; i++)
		{
			if (subs[i] != null)
			{
				subs[i].OnHide();
			}
		}
		for (int i = 0; i < prompts.Length; i++)
		{
			if (prompts[i] != null)
			{
				prompts[i].SetActive(false);
			}
			bRedPrompts[i] = false;
		}
	}

	public void UpdateNationRedInfo(int index, bool result)
	{
		// Indices outside 0 to 2 are ignored, and SetActive runs only when the marker's state
		// actually changes.
		if (index < 0 || index > 2)
		{
			return;
		}
		bRedPrompts[index] = result;
		if (prompts[index] != null && prompts[index].activeSelf != result)
		{
			prompts[index].SetActive(result);
		}
	}
}
