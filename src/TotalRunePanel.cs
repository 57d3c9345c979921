/*
 * Builds a pop-up that lists rune configs for the current role's job, grouped into one cloned
 * frame per quality. OnStart builds the lowQuality frame and its items at once and collects the
 * higher-quality configs into otherRuneList. A chain of named zero-delay timers (Delay, then
 * AddOtherRuneItem, then AddEnd) lays out the first frame, adds the remaining frames and items,
 * and repositions the tables. qualityTranDic and runeObjDic are shared by these steps. OnClick
 * uses runeObjDic to open RuneTipsPanel for a clicked item.
 */
using UnityEngine;
using System.Collections.Generic;

public class TotalRunePanel : IView
{
	GameObject baseRuneItem;
	GameObject baseQualityFrame;
	Transform qualityTable;
	GameObject closeBtn;

	/// <summary>
	/// Quality level to its cloned frame, at most one per quality; read to place items, set titles
	/// and lay out tables.
	/// </summary>
	Dictionary<int, Transform> qualityTranDic = new Dictionary<int, Transform>();
	/// <summary>
	/// Each cloned rune item mapped to its info, so OnClick can recognise item clicks; also the set
	/// of clones destroyed in OnDestroy.
	/// </summary>
	Dictionary<GameObject, RuneObjInfo> runeObjDic = new Dictionary<GameObject, RuneObjInfo>();
	/// <summary>
	/// Higher-quality configs matching the job, gathered in OnStart but turned into items only in
	/// AddOtherRuneItem.
	/// </summary>
	List<RuneConfigInfo> otherRuneList = new List<RuneConfigInfo>();

	/// <summary>
	/// With these defaults, quality 3 is built in OnStart and qualities 4 to 6 later.
	/// </summary>
	int lowQuality = 3;
	int highQuality = 6;

	public TotalRunePanel()
		: base("TotalRunePanel")
	{
		isPop = true;
		isDefault = true;
		isBgReceiveEvent = true;
	}

	public override void OnStart()
	{
		baseRuneItem = GetChild("BackFrame/BaseRuneSlot");
		baseRuneItem.SetActive(false);
		baseQualityFrame = GetChild("BackFrame/QualityFrame");
		baseQualityFrame.SetActive(false);
		qualityTable = GetChild("BackFrame/ScrollView/QualityTable").transform;
		closeBtn = GetChild("Close");

		AddQualityFrames(lowQuality);

		List<RuneConfigInfo> runeList = WingConfigManager.GetRuneQualityList(lowQuality);
		CRoleObject roleObj = ObjectManager.mRole;		
		// With no role object, job stays 0, so only configs whose jobLimit is 0 are listed.
		int job = 0;
		if (roleObj != null)
		{
			job = roleObj.job;
		}
		if (runeList != null)
		{
			for (int i = 0; i < runeList.Count; i++)
			{
				if (runeList[i].jobLimit == job)
				{
					// i is the position in the full list, so names of the matching items keep
					// config order even with gaps.
					AddRuneItem(runeList[i], i);
				}
			}
		}
		
		otherRuneList.Clear();
		// With the defaults this reads qualities 4, 5 and 6.
		for (int i = (lowQuality + 1); i <= highQuality; i++)
		{
			List<RuneConfigInfo> runeQualityList = WingConfigManager.GetRuneQualityList(i);
			if (runeQualityList != null)
			{
				for (int j = 0; j < runeQualityList.Count; j++)
				{
					if (runeQualityList[j].jobLimit == job)
					{
						otherRuneList.Add(runeQualityList[j]);
					}
				}
			}
		}

		// Layout is deferred to Delay through a named timer that OnDestroy removes by the same
		// name.
		TimerManager.AddDelayTimer("TotalRuneDelay", 0, Delay);
	}

	public override void OnShow()
	{
		base.OnShow();
	}

	void Delay()
	{
		UITable qualityUITable = qualityTable.GetComponent<UITable>();
		qualityUITable.Reposition();
		// Relies on the lowQuality frame having been created in OnStart; the indexer throws
		// KeyNotFoundException otherwise.
		UITable itemUITable = qualityTranDic[lowQuality].Find("ItemTable").GetComponent<UITable>();
		itemUITable.onRepositionFinish = OnTableReposition;
		itemUITable.Reposition();
		UILabel title = qualityTranDic[lowQuality].Find("Title").GetComponent<UILabel>();
		title.text = GetTitleString(lowQuality);

		TimerManager.AddDelayTimer("TotalOtherRuneDelay", 0, AddOtherRuneItem);
	}

	/// <summary>
	/// Keeps the frame sprite's width and sets its height to the measured content height plus 8,
	/// e.g. extents.y 120 gives 248.
	/// </summary>
	void OnTableReposition(UITable table)
	{
		if (table.transform.parent == null)
		{ 
			return; 
		}

		Transform tran = table.transform.parent;
		Bounds bd = NGUIMath.CalculateRelativeWidgetBounds(tran);
		UISprite sprite = tran.GetComponent<UISprite>();
		int width = sprite.width;
		int height = (int)(bd.extents.y * 2) + 8;
		sprite.SetDimensions(width, height);
	}

	void RepositionTable()
	{
		foreach (KeyValuePair<int, Transform> kvp in qualityTranDic)
		{
			// Skipped because Delay has already laid out this frame.
			if (kvp.Key == lowQuality)
			{
				continue;
			}
			
			UITable itemTable = kvp.Value.Find("ItemTable").GetComponent<UITable>();
			itemTable.onRepositionFinish = OnTableReposition;
			itemTable.Reposition();
			UILabel title = kvp.Value.Find("Title").GetComponent<UILabel>();
			title.text = GetTitleString(kvp.Key);
		}
		
		// The outer table goes last so frames stack by their updated heights.
		UITable qualityUITable = qualityTable.GetComponent<UITable>();
		qualityUITable.Reposition();
	}

	/// <summary>
	/// Picks a text key by offset from lowQuality, except 6, which is compared literally; any other
	/// value falls back to the first title.
	/// </summary>
	string GetTitleString(int quality)
	{
		if (quality == lowQuality)
		{
			return TextManager.GetUIString("UIWing0062");
		}
		else if (quality == lowQuality + 1)
		{
			return TextManager.GetUIString("UIWing0063");
		}
		else if (quality == lowQuality + 2)
		{
			return  TextManager.GetUIString("UIWing0064");
		}
		else if (quality == 6)
		{
			return TextManager.GetUIString("UIWing0067");
		}
		else
		{
			return TextManager.GetUIString("UIWing0062");
		}
	}

	/// <summary>
	/// Adds frames for every quality above lowQuality, then relayouts the outer table.
	/// </summary>
	void AddQualityFrames()
	{
		for (int i = lowQuality + 1; i <= highQuality; i++)
		{
			AddQualityFrames(i);
		}

		UITable qualityUITable = qualityTable.GetComponent<UITable>();
		qualityUITable.Reposition();
	}

	void AddQualityFrames(int quality)
	{
		List<RuneConfigInfo> runeQualityList = WingConfigManager.GetRuneQualityList(quality);
		// No frame is made for a quality without configs, so AddRuneItem later drops configs of
		// that quality.
		if (runeQualityList == null)
		{
			// 跳过空的列表
			return;
		}

		// Prevents a second frame for the same quality.
		if (qualityTranDic.ContainsKey(quality))
		{ 
			return; 
		}

		GameObject frame = UnityEngine.Object.Instantiate(baseQualityFrame) as GameObject;
		frame.name = quality.ToString();
		frame.SetActive(true);
		Transform frameTran = frame.transform;
		frameTran.parent = qualityTable;
		Vector3 posi = Vector3.zero;
		posi.x = 274;
		frameTran.localPosition = posi;
		frameTran.localScale = Vector3.one;

		if (!qualityTranDic.ContainsKey(quality))
		{
			qualityTranDic.Add(quality, frameTran);
		}
	}

	void AddEnd()
	{
		RepositionTable();
	}

	/// <summary>
	/// Second step of the timer chain; AddEnd follows via another named timer.
	/// </summary>
	void AddOtherRuneItem()
	{
		AddQualityFrames();
		for (int i = 0; i < otherRuneList.Count; i++)
		{
			AddRuneItem(otherRuneList[i], i);
		}

		TimerManager.AddDelayTimer("TotalOtherRuneDelay1", 0, AddEnd);
	}

	/// <summary>
	/// Puts a clone into the frame whose key equals the config's iColorLevel, silently skipping
	/// configs without a frame; index is zero-padded, e.g. 7 becomes "007".
	/// </summary>
	void AddRuneItem(RuneConfigInfo runeConfig, int index)
	{
		int runeColor = runeConfig.iColorLevel;
		if (qualityTranDic.ContainsKey(runeColor))
		{
			Transform itemTran = qualityTranDic[runeColor].Find("ItemTable");
			GameObject runeItem = UnityEngine.Object.Instantiate(baseRuneItem) as GameObject;
			runeItem.SetActive(true);
			runeItem.name = string.Format("{0:D3}", index);
			Transform runeItemTran = runeItem.transform;
			runeItemTran.parent = itemTran;
			runeItemTran.localPosition = Vector3.zero;
			runeItemTran.localScale = Vector3.one;
			
			RuneObjInfo objInfo = new RuneObjInfo(runeConfig);
			runeObjDic.Add(runeItem, objInfo);
			ItemObjectShow.SingleItemShow(objInfo, runeItemTran, 0, null, false, 0, 0);
		}
	}

	public override void OnHide()
	{
		base.OnHide();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		// Removes the three timers of the build chain before the fields they use are cleared.
		TimerManager.DestroyTimer("TotalRuneDelay");
		TimerManager.DestroyTimer("TotalOtherRuneDelay");
		TimerManager.DestroyTimer("TotalOtherRuneDelay1");

		baseRuneItem = null;
		baseQualityFrame = null;
		qualityTable = null;
		closeBtn = null;

		foreach (KeyValuePair<GameObject, RuneObjInfo> kvp in runeObjDic)
		{
			// Clones are destroyed, while templates are only unreferenced.
			DestroyUtils.GameDestory(kvp.Key);
		}
		runeObjDic.Clear();

		foreach (KeyValuePair<int, Transform> kvp in qualityTranDic)
		{
			DestroyUtils.GameDestory(kvp.Value.gameObject);
		}
		qualityTranDic.Clear();
	}

	public override void OnClick(GameObject sender, object param)
	{
		if (sender.Equals(closeBtn))
		{ 
			GUIManager.DestroyView<TotalRunePanel>(); 
		}
		else
		{
			// Opens the tips panel if needed, then passes the item's info through CallViewFunc.
			if (runeObjDic.ContainsKey(sender))
			{
				RuneObjInfo runeObjInfo = runeObjDic[sender];
				if (!GUIManager.HasView<RuneTipsPanel>())
				{ 
					GUIManager.ShowView<RuneTipsPanel>(); 
				}
				GUIManager.CallViewFunc<RuneTipsPanel>(OnCallRuneTipsPanel, runeObjInfo);
			}
		}
	}

	public void OnCallRuneTipsPanel(IView view, params object[] args)
	{
		// Expects exactly one argument, the RuneObjInfo.
		if (args == null || args.Length != 1)
		{ 
			return; 
		}

		RuneObjInfo runeObjInfo = (RuneObjInfo)args[0];
		RuneTipsPanel tipsPanel = view as RuneTipsPanel;
		if (tipsPanel != null)
		{
			tipsPanel.InitTipsPanel(runeObjInfo, (int)WingTool.OPENTYPE.JUSTVIEW);
		}
	}
}
