using ZenvaLor.Interface;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainDevourPanel : IView
{
	private const int maxSoulNumber = 6;

	public List<PackItemInfo> mSelectedSouls = new List<PackItemInfo>();

	public List<PackItemInfo> mSelectedSoul2610000 = new List<PackItemInfo>();

	private UIButton mbtnClose;

	private GameObject mDevourUI;

	private UIGridItem mCurrentSoul;

	private UIGridItem mNextSoul;

	private UIGridItem mSoulBox;

	private UISprite mArrow;

	private UISprite mCurrentEXP;

	private UISprite mNextEXP;

	private UILabel mlblEXP;

	private UIButton mbtnAutoChoose;

	private UIButton mStartAutoDevour;

	private UIButton mbtnDevour;

	private UISpriteAnimation mAnimation;

	private GameObject mEffect;

	private GameObject mAutoDevourPanel;

	private UIButton mSureAutoDevourBtn;

	private UILabel mAutoDevourMoneyCost;

	private UILabel mAutoDevourCountCost;

	private UIButton mSecondBtn;

	private GameObject mStackNum;

	private UILabel mCostLb;

	private GameObject mSelectUI;

	private UIButton mbtnConfirm;

	private UIPanel mPanel;

	private UIGrid mGrid;

	private string soulId;

	private int soulPos = -1;

	private int cExp;

	private int nExp;

	private int aExp;

	private List<GameObject> mSoulsDisplay = new List<GameObject>();

	private List<object> mSoulsList = new List<object>();

	private bool isMax;

	private List<GameObject> mEffects = new List<GameObject>();

	public MainDevourPanel() : base("MainDevourPanel")
	{
		base.isPop = true;
		base.isHideMainView = true;
		base.isShowBlackBg = true;
	}

	public override void OnStart()
	{
		this.mbtnClose = this.GetChild<UIButton>("UIFrame/closeBtn");
		this.mDevourUI = this.GetChild("DevourPanel");
		this.mCurrentSoul = this.GetChild<UIGridItem>("DevourPanel/Slots/mainSlotItem");
		this.mNextSoul = this.GetChild<UIGridItem>("DevourPanel/Slots/mainSlotItem2");
		this.mArrow = this.GetChild<UISprite>("DevourPanel/arrow");
		this.mCurrentEXP = this.GetChild<UISprite>("DevourPanel/ExpBar/curExpBar");
		this.mNextEXP = this.GetChild<UISprite>("DevourPanel/ExpBar/nextExpBar");
		this.mlblEXP = this.GetChild<UILabel>("DevourPanel/ExpBar/LabelExp");
		this.mbtnAutoChoose = this.GetChild<UIButton>("DevourPanel/filterBtn");
		this.mbtnDevour = this.GetChild<UIButton>("DevourPanel/devourBtn");
		this.mAnimation = this.GetChild<UISpriteAnimation>("DevourPanel/ani");
		this.mCostLb = this.GetChild<UILabel>("DevourPanel/cost");
		this.mStackNum = this.GetChild("EquipView/GameSlot/stackNum");
		this.mAutoDevourPanel = this.GetChild("EquipView");
		this.mAutoDevourPanel.SetActive(false);
		this.mAutoDevourCountCost = this.GetChild<UILabel>("EquipView/LabelItemName");
		this.mAutoDevourMoneyCost = this.GetChild<UILabel>("EquipView/cost");
		this.mSecondBtn = this.GetChild<UIButton>("EquipView/closeBtn");
		this.mStartAutoDevour = this.GetChild<UIButton>("DevourPanel/StartAutofilterBtn");
		this.mSureAutoDevourBtn = this.GetChild<UIButton>("EquipView/SureAutofilterBtn");
		this.mSoulBox = this.GetChild<UIGridItem>("EquipView/mainSlotItem");
		// The effect loads asynchronously, so it may still be null. Every use checks for null
		// first.
		ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.UIPath,
			"SoulEffect"
		}), delegate(VarStore args)
		{
			if (args[0] != null)
			{
				this.mEffect = (UnityEngine.Object.Instantiate(args[0] as UnityEngine.Object) as GameObject);
				if (this.mEffect != null)
				{
					this.mEffect.transform.parent = this.mDevourUI.transform;
					this.mEffect.transform.localPosition = Vector3.zero;
					this.mEffect.transform.localScale = Vector3.one;
					this.mEffect.SetActive(false);
				}
			}
			ResourceManager.UnloadAsset(args);
		}, null);
		for (int i = 0; i < 6; i++)
		{
			this.mSoulsDisplay.Add(this.GetChild(UtilTools.StringBuilder(new object[]
			{
				"DevourPanel/Slots/selectSlotItem",
				i + 1
			})));
		}
		this.mSelectUI = this.GetChild("SoulSelect");
		this.mbtnConfirm = this.GetChild<UIButton>("SoulSelect/confirmBtn");
		this.mPanel = this.GetChild<UIPanel>("SoulSelect/SoulSelectPanel");
		this.mGrid = this.GetChild<UIGrid>("SoulSelect/SoulSelectPanel/Grid");
		this.mGrid.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.UpdateSoulItem));
		this.mGrid.SelectItem = new UIGrid.OnSelectEvent(this.ClickSoulItem);
	}

	public override void OnShow(object arge)
	{
		base.OnShow();
		// -1 means no slot was given, so the panel hides itself without subscribing to equipment
		// changes.
		this.soulPos = (int)arge;
		if (this.soulPos == -1)
		{
			this.Hiding();
			return;
		}
		// Subscribed on show and removed in OnHide, so OnDevour only runs while the panel is
		// visible.
		Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment += new RoleEquipmentInfo.OnChangeEquipment(this.OnDevour);
		this.FreshMainUI();
	}

	public override void OnHide()
	{
		base.OnHide();
		Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment -= new RoleEquipmentInfo.OnChangeEquipment(this.OnDevour);
	}

	public void OnCallSystemText(IView view, params object[] args)
	{
		// Shows exactly one message string as an OK prompt. Any other argument count is ignored.
		if (args == null || args.Length != 1)
		{
			return;
		}
		PromptType promptType = PoolManager.PopObject<PromptType>(2020);
		promptType.top = false;
		promptType.content = (args[0] as string);
		promptType.style = PromptType.Style.OK;
		SystemText systemText = view as SystemText;
		if (systemText != null)
		{
			systemText.AddText(promptType);
		}
	}

	public override void OnClick(GameObject sender, object param)
	{
		if (sender == this.mbtnClose.gameObject)
		{
			GUIManager.DestroyView<MainDevourPanel>();
		}
		else if (sender == this.mbtnAutoChoose.gameObject)
		{
			if (this.DevourValidCheck())
			{
				this.AutoChooseSouls();
			}
		}
		else if (sender == this.mSecondBtn.gameObject)
		{
			this.mAutoDevourPanel.SetActive(false);
		}
		else if (sender == this.mStartAutoDevour.gameObject)
		{
			this.ShowInfo();
			this.mAutoDevourPanel.SetActive(true);
		}
		else if (sender == this.mSureAutoDevourBtn.gameObject)
		{
			this.SureDevourBtn();
		}
		else if (sender == this.mbtnDevour.gameObject)
		{
			if (!this.DevourValidCheck())
			{
				return;
			}
			if (this.mSelectedSouls.Count == 0)
			{
				if (!GUIManager.HasView<SystemText>())
				{
					GUIManager.ShowView<SystemText>();
				}
				GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(this.OnCallSystemText), new object[]
				{
					TextManager.GetUIString("UI600069")
				});
				return;
			}
			SysUtils.VarList varList = SysUtils.VarList.GetVarList();
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			// The server takes one uniqueId plus a count per stack. Picked units from the same
			// stack are therefore merged into a single pair.
			for (int i = 0; i < this.mSelectedSouls.Count; i++)
			{
				if (dictionary.ContainsKey(this.mSelectedSouls[i].uniqueId))
				{
					dictionary[this.mSelectedSouls[i].uniqueId]++;
				}
				else
				{
					dictionary[this.mSelectedSouls[i].uniqueId] = 1;
				}
			}
			foreach (KeyValuePair<string, int> current in dictionary)
			{
				varList.AddString(current.Key);
				varList.AddInt(current.Value);
			}
			// Mode 3 sends the hand-picked or auto-picked souls, and mode 6 in SureDevourBtn sends
			// the bulk feed of one item. The slot index goes with each request.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SOUL_INLAY, new object[]
			{
				3,
				this.soulPos,
				varList
			});
			varList.Collect();
		}
		else if (this.mSoulsDisplay.Contains(sender))
		{
			if (this.DevourValidCheck())
			{
				this.FreshSoulsView();
			}
		}
		else if (sender == this.mbtnConfirm.gameObject)
		{
			this.mSelectUI.SetActive(false);
			this.mDevourUI.SetActive(true);
			this.ShowSelectedSouls();
			this.mbtnDevour.isEnabled = ((this.mSelectedSouls.Count > 0) ? true : false);
		}
	}

	public void ClosePanel()
	{
		this.mAutoDevourPanel.SetActive(false);
	}

	public void FreshMainUI()
	{
		this.soulId = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos);
		SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(this.soulId);
		string strUpItem = soulItemInfo.strUpItem;
		this.ShowGridItem(this.mCurrentSoul, this.soulId);
		// An empty upgrade target or "0" means the soul is at its last step. The screen switches
		// to the maxed view and auto-picking is blocked by isMax.
		if (string.IsNullOrEmpty(strUpItem) || strUpItem == "0")
		{
			this.MaxSoulUI();
			this.isMax = true;
			return;
		}
		this.ShowGridItem(this.mNextSoul, strUpItem);
		this.aExp = soulItemInfo.iUpAmount;
		this.cExp = Instance.Get<RoleEquipmentInfo>().GetSoulDevourCountByIndex(this.soulPos);
		// Both values are clamped to the step size, so the bars never pass their full width of
		// 606.
		this.cExp = ((this.cExp > this.aExp) ? this.aExp : this.cExp);
		this.nExp = this.cExp + this.mSelectedSouls.Count;
		this.nExp = ((this.nExp > this.aExp) ? this.aExp : this.nExp);
		this.mlblEXP.text = UtilTools.StringBuilder(new object[]
		{
			this.cExp.ToString(),
			" / ",
			this.aExp.ToString()
		});
		// 606 is the full bar width in pixels. For example, 3 of 10 gives a width of 181.
		this.mCurrentEXP.width = (int)((float)this.cExp / (float)this.aExp * 606f);
		this.mNextEXP.width = (int)((float)this.nExp / (float)this.aExp * 606f);
		if (this.mEffect != null)
		{
			if (this.cExp == this.nExp)
			{
				this.mEffect.SetActive(false);
			}
			else
			{
				this.mEffect.SetActive(true);
				Vector3 vector = Vector3.zero;
				vector.x = (float)this.mNextEXP.width;
				vector.y = 5f;
				vector.z = 0f;
				// Places the effect at the right end of the preview bar, 5 units up.
				this.mEffect.transform.localPosition = this.mNextEXP.transform.localPosition + vector;
			}
		}
		this.ShowSelectedSouls();
		this.mbtnDevour.isEnabled = ((this.mSelectedSouls.Count == 0) ? false : true);
	}

	private void MaxSoulUI()
	{
		this.mArrow.gameObject.SetActive(false);
		this.mNextSoul.gameObject.SetActive(false);
		this.mlblEXP.text = UtilTools.StringBuilder(new object[]
		{
			this.nExp,
			" / ",
			this.nExp
		});
		this.mCurrentEXP.width = 606;
		this.mNextEXP.width = 606;
		if (this.mEffect != null)
		{
			this.mEffect.SetActive(false);
		}
		for (int i = 0; i < this.mSoulsDisplay.Count; i++)
		{
			this.ShowSingleSoul(this.mSoulsDisplay[i].transform, 0, null);
		}
		this.mbtnAutoChoose.isEnabled = false;
		this.mbtnDevour.isEnabled = false;
	}

	private void ShowGridItem(UIGridItem item, string id)
	{
		string itemIconPath = UtilsProp.GetItemIconPath(id);
		Item item2 = new Item();
		item2.itemId = id;
		item2.iconPath = itemIconPath;
		item2.quality = 5;
		item2.stackNumber = 1;
		string nameString = TextManager.GetNameString(id);
		string text = string.Empty;
		string text2 = string.Empty;
		List<object> soulBaseProperty = UtilsProp.GetSoulBaseProperty(id);
		if (soulBaseProperty != null && soulBaseProperty.Count > 0)
		{
			BasePackInfo basePackInfo = soulBaseProperty[0] as BasePackInfo;
			text = TextManager.GetUIString(basePackInfo.ValueName);
			text2 = UtilTools.StringBuilder(new object[]
			{
				"+",
				basePackInfo.ValueNum
			});
		}
		Transform transform = item.transform.FindChild("Icon");
		if (transform != null)
		{
			ItemObjectShow.SingleItemShow(item2, transform, 0, null, false, 0f, 0f);
		}
		UILabel uILabel = item.mScripts[0] as UILabel;
		if (uILabel != null)
		{
			uILabel.text = nameString;
		}
		UILabel uILabel2 = item.mScripts[1] as UILabel;
		if (uILabel2 != null)
		{
			uILabel2.text = UtilTools.StringBuilder(new object[]
			{
				text,
				text2
			});
		}
	}

	/// <summary>
	/// Collects every owned unit of the bulk-feed soul, one entry per stack unit, into
	/// mSelectedSoul2610000. Returns early when the soul is maxed or data is missing.
	/// </summary>
	private void AutoChooseSoul2610000()
	{
		if (this.isMax)
		{
			return;
		}
		Dictionary<string, PackItemInfo> dictionary = new Dictionary<string, PackItemInfo>();
		Dictionary<string, PackItemInfo> certainKindOfItems = PackageDataManager.Instance.GetCertainKindOfItems("Soul");
		if (certainKindOfItems == null)
		{
			return;
		}
		foreach (string current in certainKindOfItems.Keys)
		{
			string itemId = certainKindOfItems[current].itemId;
			if (itemId == "Soul2610000")
			{
				SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(itemId);
				if (soulItemInfo != null)
				{
					if (!dictionary.ContainsKey(current))
					{
						dictionary.Add(current, certainKindOfItems[current]);
					}
				}
			}
		}
		this.mSelectedSoul2610000.Clear();
		if (ObjectManager.mRole == null)
		{
			return;
		}
		int mLevel = ObjectManager.mRole.mLevel;
		string boxSoulByIndex = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos);
		SoulItemInfo soulItemInfo2 = ItemManager.GetSoulItemInfo(boxSoulByIndex);
		if (soulItemInfo2 == null)
		{
			return;
		}
		int soulDevourCountByIndex = Instance.Get<RoleEquipmentInfo>().GetSoulDevourCountByIndex(this.soulPos);
		int num = soulItemInfo2.iUpLevel;
		int num2 = 0;
		while (mLevel >= num)
		{
			num2 += soulItemInfo2.iUpAmount;
			string strUpItem = soulItemInfo2.strUpItem;
			if (strUpItem == null || strUpItem == string.Empty)
			{
				break;
			}
			soulItemInfo2 = ItemManager.GetSoulItemInfo(strUpItem);
			if (soulItemInfo2 == null)
			{
				return;
			}
			num = soulItemInfo2.iUpLevel;
		}
		num2 -= soulDevourCountByIndex;
		foreach (PackItemInfo current2 in dictionary.Values)
		{
			for (int i = 0; i < current2.stackNumber; i++)
			{
				PackItemInfo packItemInfo = new PackItemInfo();
				packItemInfo.uniqueId = current2.uniqueId;
				packItemInfo.itemId = current2.itemId;
				packItemInfo.iconPath = current2.iconPath;
				packItemInfo.quality = current2.quality;
				packItemInfo.stackNumber = 1;
				this.mSelectedSoul2610000.Add(packItemInfo);
			}
		}
	}

	private void ShowInfo()
	{
		this.ShowGridItem(this.mSoulBox, "Soul2610000");
		this.AutoChooseSoul2610000();
		// The bulk feed is sized to finish the current step exactly. The count turns red and the
		// confirm button is disabled until enough units are owned.
		int num = this.aExp - this.cExp;
		if (this.mSelectedSoul2610000.Count < num)
		{
			this.mAutoDevourCountCost.text = UtilTools.StringBuilder(new object[]
			{
				"[FF0000]",
				this.mSelectedSoul2610000.Count.ToString(),
				"[-]",
				"/",
				num.ToString()
			});
		}
		else
		{
			this.mAutoDevourCountCost.text = UtilTools.StringBuilder(new object[]
			{
				this.mSelectedSoul2610000.Count.ToString(),
				"/",
				num.ToString()
			});
		}
		if (this.mSelectedSoul2610000.Count < num)
		{
			this.mSureAutoDevourBtn.isEnabled = false;
		}
		else
		{
			this.mSureAutoDevourBtn.isEnabled = true;
		}
		long num2 = 0L;
		int count = this.mSelectedSoul2610000.Count;
		// No cost is shown while the count is short, because the feed can't be confirmed then.
		if (count < num)
		{
			num2 = 0L;
		}
		else
		{
			num2 = this.computeGoldCost(num);
		}
		long mGold = Instance.Get<MoneyData>().MGold;
		if (mGold >= num2)
		{
			this.mAutoDevourMoneyCost.text = UtilTools.StringBuilder(new object[]
			{
				mGold.ToString(),
				"/",
				num2.ToString()
			});
		}
		else
		{
			this.mAutoDevourMoneyCost.text = UtilTools.StringBuilder(new object[]
			{
				"[FF0000]",
				mGold.ToString(),
				"[-]",
				"/",
				num2.ToString()
			});
		}
	}

	private void SureDevourBtn()
	{
		if (!this.DevourValidCheck())
		{
			return;
		}
		SysUtils.VarList varList = SysUtils.VarList.GetVarList();
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		dictionary.Clear();
		int num = 0;
		int count = this.mSelectedSoul2610000.Count;
		// The bulk feed never sends more units than are missing for the current step (aExp -
		// cExp). If fewer units are owned, it sends them all.
		int num2 = this.aExp - this.cExp;
		if (count < num2)
		{
			num = count;
		}
		else
		{
			num = num2;
		}
		// Nothing is sent when no units are owned or the step is already full.
		if (num > 0)
		{
			for (int i = 0; i < num; i++)
			{
				if (dictionary.ContainsKey(this.mSelectedSoul2610000[i].uniqueId))
				{
					dictionary[this.mSelectedSoul2610000[i].uniqueId]++;
				}
				else
				{
					dictionary[this.mSelectedSoul2610000[i].uniqueId] = 1;
				}
			}
			foreach (KeyValuePair<string, int> current in dictionary)
			{
				varList.AddString(current.Key);
				varList.AddInt(current.Value);
			}
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SOUL_INLAY, new object[]
			{
				6,
				this.soulPos,
				varList
			});
		}
	}

	private void AutoChooseSouls()
	{
		if (this.isMax)
		{
			return;
		}
		Dictionary<string, PackItemInfo> dictionary = new Dictionary<string, PackItemInfo>();
		Dictionary<string, PackItemInfo> certainKindOfItems = PackageDataManager.Instance.GetCertainKindOfItems("Soul");
		if (certainKindOfItems == null)
		{
			return;
		}
		foreach (string current in certainKindOfItems.Keys)
		{
			string itemId = certainKindOfItems[current].itemId;
			SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(itemId);
			if (soulItemInfo != null)
			{
				if (soulItemInfo.iSoulClass == 1)
				{
					if (!dictionary.ContainsKey(current))
					{
						dictionary.Add(current, certainKindOfItems[current]);
					}
				}
			}
		}
		if (dictionary.Count == 0)
		{
			if (!GUIManager.HasView<SystemText>())
			{
				GUIManager.ShowView<SystemText>();
			}
			GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(this.OnCallSystemText), new object[]
			{
				TextManager.GetUIString("UI600067")
			});
			return;
		}
		if (ObjectManager.mRole == null)
		{
			return;
		}
		int mLevel = ObjectManager.mRole.mLevel;
		string boxSoulByIndex = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos);
		SoulItemInfo soulItemInfo2 = ItemManager.GetSoulItemInfo(boxSoulByIndex);
		if (soulItemInfo2 == null)
		{
			return;
		}
		int soulDevourCountByIndex = Instance.Get<RoleEquipmentInfo>().GetSoulDevourCountByIndex(this.soulPos);
		int num = soulItemInfo2.iUpLevel;
		int num2 = 0;
		while (mLevel >= num)
		{
			num2 += soulItemInfo2.iUpAmount;
			string strUpItem = soulItemInfo2.strUpItem;
			if (strUpItem == null || strUpItem == string.Empty)
			{
				break;
			}
			soulItemInfo2 = ItemManager.GetSoulItemInfo(strUpItem);
			if (soulItemInfo2 == null)
			{
				return;
			}
			num = soulItemInfo2.iUpLevel;
		}
		num2 -= soulDevourCountByIndex;
		this.mSelectedSouls.Clear();
		foreach (PackItemInfo current2 in dictionary.Values)
		{
			// The same limit is checked before each stack and before each unit, so filling stops
			// mid-stack once the level-allowed remainder or six slots is reached.
			if (this.mSelectedSouls.Count >= num2 || this.mSelectedSouls.Count >= 6)
			{
				break;
			}
			for (int i = 0; i < current2.stackNumber; i++)
			{
				PackItemInfo packItemInfo = new PackItemInfo();
				packItemInfo.uniqueId = current2.uniqueId;
				packItemInfo.itemId = current2.itemId;
				packItemInfo.iconPath = current2.iconPath;
				packItemInfo.quality = current2.quality;
				packItemInfo.stackNumber = 1;
				if (this.mSelectedSouls.Count >= num2 || this.mSelectedSouls.Count >= 6)
				{
					break;
				}
				this.mSelectedSouls.Add(packItemInfo);
			}
		}
		this.ShowSelectedSouls();
		// The button is enabled even when nothing could be added, for example when the remaining
		// allowance is zero or less.
		this.mbtnDevour.isEnabled = true;
	}

	/// <summary>
	/// Returns the gold charged for feeding _num items: the sum of iUpLevelCost over each upgrade
	/// step those items fully complete. A partial step adds nothing, and 0 items costs 0. Returns 0
	/// if the equipped soul or any later step has no data.
	/// </summary>
	private long computeGoldCost(int _num)
	{
		string boxSoulByIndex = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos);
		SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(boxSoulByIndex);
		if (soulItemInfo == null)
		{
			return 0L;
		}
		int soulDevourCountByIndex = Instance.Get<RoleEquipmentInfo>().GetSoulDevourCountByIndex(this.soulPos);
		// Only the current step is partly filled, so the first threshold subtracts the progress
		// already made. Every later step starts from zero and needs its full iUpAmount.
		int num = soulItemInfo.iUpAmount - soulDevourCountByIndex;
		long num2 = 0L;
		// Each pass completes one upgrade step: it adds that step's gold cost and spends the items
		// still missing for it. For example, with a need of 10, 4 already devoured and 20 items,
		// the first step costs 6 items, leaving 14. The next step needs its full iUpAmount, and
		// the loop stops once the remaining items can't complete a step.
		while (_num >= num)
		{
			num2 += (long)soulItemInfo.iUpLevelCost;
			_num -= num;
			string strUpItem = soulItemInfo.strUpItem;
			if (strUpItem == null || strUpItem == string.Empty)
			{
				break;
			}
			soulItemInfo = ItemManager.GetSoulItemInfo(strUpItem);
			if (soulItemInfo == null)
			{
				return 0L;
			}
			num = soulItemInfo.iUpAmount;
		}
		return num2;
	}

	private void ShowSelectedSouls()
	{
		long num = this.computeGoldCost(this.mSelectedSouls.Count);
		long mGold = Instance.Get<MoneyData>().MGold;
		if (mGold >= num)
		{
			this.mCostLb.text = UtilTools.StringBuilder(new object[]
			{
				mGold.ToString(),
				"/",
				num.ToString()
			});
		}
		else
		{
			this.mCostLb.text = UtilTools.StringBuilder(new object[]
			{
				"[FF0000]",
				mGold.ToString(),
				"[-]",
				"/",
				num.ToString()
			});
		}
		for (int i = 0; i < 6; i++)
		{
			int num2 = (i < this.mSelectedSouls.Count) ? 1 : 0;
			if (num2 == 1)
			{
				this.ShowSingleSoul(this.mSoulsDisplay[i].transform, num2, this.mSelectedSouls[i]);
			}
			else
			{
				this.ShowSingleSoul(this.mSoulsDisplay[i].transform, num2, null);
			}
		}
		// The preview adds each picked soul's iSoulPoint, then clamps to aExp. Souls with no data
		// only log a warning and add nothing.
		this.nExp = this.cExp;
		for (int j = 0; j < this.mSelectedSouls.Count; j++)
		{
			SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(this.mSelectedSouls[j].itemId);
			if (soulItemInfo != null)
			{
				this.nExp += soulItemInfo.iSoulPoint;
			}
			else
			{
				LogSystem.LogWarning(new object[]
				{
					"can not get soulInfo itemId:" + this.mSelectedSouls[j].itemId
				});
			}
		}
		this.nExp = ((this.nExp > this.aExp) ? this.aExp : this.nExp);
		this.mNextEXP.width = (int)((float)this.nExp / (float)this.aExp * 606f);
		if (this.mEffect != null)
		{
			if (this.cExp == this.nExp)
			{
				this.mEffect.SetActive(false);
			}
			else
			{
				this.mEffect.SetActive(true);
				Vector3 vector = Vector3.zero;
				vector.x = (float)this.mNextEXP.width;
				vector.y = 5f;
				vector.z = 0f;
				this.mEffect.transform.localPosition = this.mNextEXP.transform.localPosition + vector;
			}
		}
	}

	/// <summary>
	/// type 1 draws the given item. Any other value clears the slot to an empty "+ 1" frame.
	/// </summary>
	private void ShowSingleSoul(Transform trans, int type, PackItemInfo info = null)
	{
		GameObject gameObject = trans.FindChild("icon").gameObject;
		UITexture component = gameObject.GetComponent<UITexture>();
		GameObject gameObject2 = trans.FindChild("Quality").gameObject;
		UISprite component2 = gameObject2.GetComponent<UISprite>();
		if (component == null || component2 == null)
		{
			return;
		}
		if (type == 1)
		{
			ItemObjectShow.SingleItemShow(info, trans, 0, null, false, 0f, 0f);
		}
		else
		{
			ItemObjectShow.SingleItemShow(null, trans, 0, null, false, 0f, 0f);
			component.material = null;
			component2.spriteName = "+ 1";
		}
	}

	private void OnDevour(int index)
	{
		// The values are captured before the refresh. If the preview was already full (nExp equal
		// to aExp), the timer plays the upgrade animation after the refresh.
		int oldExp = this.nExp;
		int oldMaxExp = this.aExp;
		if (null == this.mEffect)
		{
			return;
		}
		// One effect copy flies from each picked slot to the end of the preview bar. After one
		// second the timer destroys the copies, matching the tween length.
		for (int i = 0; i < this.mSelectedSouls.Count; i++)
		{
			GameObject gameObject = CacheObjects.Instantiate(this.mEffect) as GameObject;
			if (gameObject != null)
			{
				gameObject.transform.parent = UIprefab.transform;
				gameObject.transform.localPosition = this.mSoulsDisplay[i].transform.localPosition;
				gameObject.transform.localScale = Vector3.one;
				gameObject.SetActive(true);
				this.mEffects.Add(gameObject);
				Vector3 vector = Vector3.zero;
				vector.x = (float)this.mNextEXP.width;
				vector.y = 0f;
				vector.z = 0f;
				Vector3 endpos = this.mNextEXP.transform.localPosition + vector;
				TweenerManager.Instance.BeginPosition(gameObject, 1f, endpos, string.Empty, 0f);
			}
		}
		// Grows the current bar to the preview width over the same one second, before FreshMainUI
		// redraws it from server data.
		TweenerManager.Instance.BeginWidth(this.mCurrentEXP.gameObject, 1f, this.mNextEXP.width, string.Empty, 0f);
		TimerManager.AddDelayTimer("TW", 1f, new TimerManager.TimerManagerHandlerArgs(this.OnOnDevourTimer), new object[]
		{
			oldExp,
			oldMaxExp
		});
	}

	private void OnOnDevourTimer(params object[] args)
	{
		if (args == null || args.Length < 2)
		{
			return;
		}
		// The timer can fire after the panel has closed, so it returns early instead of touching
		// views that are gone.
		if (!GUIManager.HasView<MainDevourPanel>())
		{
			return;
		}
		int num = (int)args[0];
		int num2 = (int)args[1];
		for (int i = 0; i < this.mEffects.Count; i++)
		{
			if (this.mEffects[i] != null)
			{
				UnityEngine.Object.Destroy(this.mEffects[i]);
			}
		}
		this.mEffects.Clear();
		// The selection is cleared before FreshMainUI, so the refreshed preview starts from the
		// new devoured count with nothing picked.
		this.mSelectedSouls.Clear();
		this.FreshMainUI();
		if (num == num2)
		{
			this.mAnimation.gameObject.SetActive(true);
			this.mAnimation.Reset(1);
			TimerManager.AddDelayTimer("Effect", 1f, new TimerManager.TimerManagerHandler(this.OnEffectTimer));
		}
	}

	private void OnEffectTimer()
	{
		if (this.mAnimation != null)
		{
			this.mAnimation.gameObject.SetActive(false);
		}
	}

	private void FreshSoulsView()
	{
		if (this.isMax)
		{
			return;
		}
		Dictionary<string, PackItemInfo> dictionary = new Dictionary<string, PackItemInfo>();
		Dictionary<string, PackItemInfo> certainKindOfItems = PackageDataManager.Instance.GetCertainKindOfItems("Soul");
		if (certainKindOfItems == null)
		{
			return;
		}
		foreach (string current in certainKindOfItems.Keys)
		{
			string itemId = certainKindOfItems[current].itemId;
			SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(itemId);
			if (soulItemInfo != null)
			{
				if (soulItemInfo.iSoulClass == 1)
				{
					if (!dictionary.ContainsKey(current))
					{
						dictionary.Add(current, certainKindOfItems[current]);
					}
				}
			}
		}
		if (dictionary == null || dictionary.Count == 0)
		{
			if (!GUIManager.HasView<SystemText>())
			{
				GUIManager.ShowView<SystemText>();
			}
			GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(this.OnCallSystemText), new object[]
			{
				TextManager.GetUIString("UI600067")
			});
			return;
		}
		this.mSoulsList.Clear();
		List<PackItemInfo> list = new List<PackItemInfo>();
		foreach (PackItemInfo current2 in dictionary.Values)
		{
			// Expands each stack into one entry per unit, so single units can be picked from a
			// stack.
			for (int i = 0; i < current2.stackNumber; i++)
			{
				PackItemInfo packItemInfo = new PackItemInfo();
				packItemInfo.uniqueId = current2.uniqueId;
				packItemInfo.itemId = current2.itemId;
				packItemInfo.iconPath = current2.iconPath;
				packItemInfo.quality = current2.quality;
				packItemInfo.stackNumber = 1;
				list.Add(packItemInfo);
			}
		}
		// For each picked soul, removes one matching copy from the expanded stacks. A stack with
		// several picked units loses only that many copies.
		for (int i = 0; i < this.mSelectedSouls.Count; i++)
		{
			for (int j = 0; j < list.Count; j++)
			{
				if (this.mSelectedSouls[i].uniqueId == list[j].uniqueId)
				{
					list.RemoveAt(j);
					break;
				}
			}
		}
		List<object> list2 = new List<object>();
		foreach (PackItemInfo current3 in list)
		{
			current3.isSelected = false;
			list2.Add(current3);
		}
		List<object> list3 = new List<object>();
		// Picked souls come first and are flagged selected, followed by the remaining unpicked
		// copies, so the grid shows the current selection at the top.
		for (int i = 0; i < this.mSelectedSouls.Count + list2.Count; i++)
		{
			if (i < this.mSelectedSouls.Count)
			{
				this.mSelectedSouls[i].isSelected = true;
				this.mSoulsList.Add(this.mSelectedSouls[i]);
			}
			else
			{
				list3.Add(list2[i - this.mSelectedSouls.Count]);
			}
		}
		for (int i = 0; i < list3.Count; i++)
		{
			this.mSoulsList.Add(list3[i]);
		}
		this.mDevourUI.SetActive(false);
		this.mSelectUI.SetActive(true);
		this.mGrid.enabled = true;
		this.mGrid.StartCustom();
		this.mPanel.transform.localPosition = Vector3.zero;
		this.mPanel.clipOffset = Vector2.zero;
		this.mGrid.ClearCustomGrid();
		this.mGrid.AddCustomDataList(this.mSoulsList);
	}

	private void UpdateSoulItem(UIGridItem item)
	{
		// Rows with no bound data are skipped. The third script shows the selected mark.
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		PackItemInfo packItemInfo = item.oData as PackItemInfo;
		this.ShowGridItem(item, packItemInfo.itemId);
		UISprite uISprite = item.mScripts[2] as UISprite;
		if (uISprite != null)
		{
			uISprite.gameObject.SetActive(packItemInfo.isSelected);
		}
	}

	private void ClickSoulItem(int select, bool active, bool selected)
	{
		// Only activating selections are handled, so deselect events from the grid are ignored.
		if (!active || !selected)
		{
			return;
		}
		if (ObjectManager.mRole == null)
		{
			return;
		}
		int mLevel = ObjectManager.mRole.mLevel;
		string boxSoulByIndex = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos);
		SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(boxSoulByIndex);
		if (soulItemInfo == null)
		{
			return;
		}
		int soulDevourCountByIndex = Instance.Get<RoleEquipmentInfo>().GetSoulDevourCountByIndex(this.soulPos);
		int num = soulItemInfo.iUpLevel;
		int num2 = 0;
		// Adds up the experience of every upgrade step the role's level allows, starting from the
		// equipped soul. For example, with level 30, step A (iUpLevel 20, amount 10) and step B
		// (iUpLevel 40), only A counts, so the total is 10. Devoured progress is subtracted after
		// the loop to give how many more items may be picked.
		while (mLevel >= num)
		{
			num2 += soulItemInfo.iUpAmount;
			string strUpItem = soulItemInfo.strUpItem;
			if (strUpItem == null || strUpItem == string.Empty)
			{
				break;
			}
			soulItemInfo = ItemManager.GetSoulItemInfo(strUpItem);
			if (soulItemInfo == null)
			{
				return;
			}
			num = soulItemInfo.iUpLevel;
		}
		num2 -= soulDevourCountByIndex;
		// Toggles first, then undoes the toggle if the pick would pass the level-allowed remainder
		// or the six visible slots, so a rejected pick stays unselected.
		PackItemInfo packItemInfo = this.mGrid.GetSelected() as PackItemInfo;
		packItemInfo.isSelected = !packItemInfo.isSelected;
		if (packItemInfo.isSelected)
		{
			if (this.mSelectedSouls.Count >= num2 || this.mSelectedSouls.Count >= 6)
			{
				packItemInfo.isSelected = false;
				return;
			}
			this.mSelectedSouls.Add(packItemInfo);
		}
		else
		{
			// Removes by reference. The grid entries for already picked souls are the same objects
			// held in mSelectedSouls, because FreshSoulsView puts those objects into mSoulsList.
			this.mSelectedSouls.Remove(packItemInfo);
		}
		this.mGrid.UpdateCustomData(packItemInfo);
	}

	private bool DevourValidCheck()
	{
		this.soulId = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos);
		SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(this.soulId);
		// num stays 1 if the level property can't be read.
		IGameSceneObj currentPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		int num = 1;
		currentPlayer.QueryPropInt("Level", ref num);
		// A maxed soul and a role below iUpLevel both reject the action with a prompt. The check
		// returns true only when neither applies.
		if (string.IsNullOrEmpty(soulItemInfo.strUpItem) || soulItemInfo.strUpItem.Equals("0"))
		{
			if (!GUIManager.HasView<SystemText>())
			{
				GUIManager.ShowView<SystemText>();
			}
			GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(this.OnCallSystemText), new object[]
			{
				string.Format(TextManager.GetUIString("UI600077"), soulItemInfo.iUpLevel.ToString())
			});
			return false;
		}
		if (num < soulItemInfo.iUpLevel)
		{
			if (!GUIManager.HasView<SystemText>())
			{
				GUIManager.ShowView<SystemText>();
			}
			GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(this.OnCallSystemText), new object[]
			{
				string.Format(TextManager.GetUIString("UI600080"), soulItemInfo.iUpLevel.ToString())
			});
			return false;
		}
		return true;
	}

	/// <summary>
	/// Drops references and clears the lists so the destroyed view holds no objects.
	/// </summary>
	public override void OnDestroy()
	{
		this.mbtnClose = null;
		this.mDevourUI = null;
		this.mCurrentSoul = null;
		this.mNextSoul = null;
		this.mArrow = null;
		this.mCurrentEXP = null;
		this.mNextEXP = null;
		this.mlblEXP = null;
		this.mbtnAutoChoose = null;
		this.mStartAutoDevour = null;
		this.mbtnDevour = null;
		this.mAnimation = null;
		this.mEffect = null;
		this.mCostLb = null;
		this.mSureAutoDevourBtn = null;
		this.mAutoDevourMoneyCost = null;
		this.mAutoDevourCountCost = null;
		if (this.mSoulsDisplay != null)
		{
			this.mSoulsDisplay.Clear();
		}
		this.mSelectUI = null;
		this.mbtnConfirm = null;
		this.mPanel = null;
		this.mGrid = null;
		if (this.mSelectedSouls != null)
		{
			this.mSelectedSouls.Clear();
			this.mSelectedSouls = null;
		}
		if (this.mSoulsList != null)
		{
			this.mSoulsList.Clear();
			this.mSoulsList = null;
		}
		if (this.mEffects != null)
		{
			this.mEffects.Clear();
			this.mEffects = null;
		}
		base.OnDestroy();
	}
}
