/*
 * Drives a popup in which the player feeds spare soul items into the soul held in one box slot,
 * chosen by the slot index passed to OnShow. FreshMainUI reads that slot's soul and devour count,
 * draws the current and next soul, and shows a progress bar whose preview part grows with the
 * souls picked. Souls can be picked by hand on the scrolling select grid (FreshSoulsView, then
 * ClickSoulItem), filled in by AutoChooseSouls, or chosen for the one-item auto-devour dialog
 * (ShowInfo, then SureDevourBtn). Each send posts the picked units, grouped by uniqueId, as a
 * custom message. The equipment-change event then plays the absorb animation through OnDevour and
 * two timers before the view refreshes.
 */
using ZenvaLor.Interface;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainDevourPanel : IView
{
	/// <summary>
	/// Caps how many units can be picked at once and equals the number of pick slots built in
	/// OnStart.
	/// </summary>
	private const int maxSoulNumber = 6;

	/// <summary>
	/// One entry per single unit: a stack of 3 yields three entries sharing a uniqueId, so the list
	/// length is the unit count.
	/// </summary>
	public List<PackItemInfo> mSelectedSouls = new List<PackItemInfo>();

	/// <summary>
	/// Units of the one item id used by the auto-devour dialog, filled by AutoChooseSoul2610000
	/// without any cap.
	/// </summary>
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

	/// <summary>
	/// Item id of the soul in the box slot, reloaded by FreshMainUI and DevourValidCheck.
	/// </summary>
	private string soulId;

	/// <summary>
	/// Box slot index from OnShow; -1 makes OnShow hide the view at once.
	/// </summary>
	private int soulPos = -1;

	/// <summary>
	/// Count already devoured in the current step, capped at aExp by FreshMainUI.
	/// </summary>
	private int cExp;

	/// <summary>
	/// Preview value the bar would reach with the current picks, always capped at aExp.
	/// </summary>
	private int nExp;

	/// <summary>
	/// Amount the current step needs (iUpAmount); the denominator of both bar widths.
	/// </summary>
	private int aExp;

	private List<GameObject> mSoulsDisplay = new List<GameObject>();

	/// <summary>
	/// Data rows for the select grid: picked units first, then the unpicked ones.
	/// </summary>
	private List<object> mSoulsList = new List<object>();

	/// <summary>
	/// Set once FreshMainUI finds no next soul; the pick methods then do nothing.
	/// </summary>
	private bool isMax;

	/// <summary>
	/// Effect copies made by OnDevour, destroyed by OnOnDevourTimer after the tween.
	/// </summary>
	private List<GameObject> mEffects = new List<GameObject>();

	/// <summary>
	/// Opens as a popup that hides the main view and puts a dark backdrop behind it.
	/// </summary>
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
		// The child named EquipView serves as the auto-devour dialog and starts hidden until the
		// auto-devour button opens it.
		this.mAutoDevourPanel = this.GetChild("EquipView");
		this.mAutoDevourPanel.SetActive(false);
		this.mAutoDevourCountCost = this.GetChild<UILabel>("EquipView/LabelItemName");
		this.mAutoDevourMoneyCost = this.GetChild<UILabel>("EquipView/cost");
		this.mSecondBtn = this.GetChild<UIButton>("EquipView/closeBtn");
		this.mStartAutoDevour = this.GetChild<UIButton>("DevourPanel/StartAutofilterBtn");
		this.mSureAutoDevourBtn = this.GetChild<UIButton>("EquipView/SureAutofilterBtn");
		this.mSoulBox = this.GetChild<UIGridItem>("EquipView/mainSlotItem");
		// The effect loads asynchronously, so mEffect can still be null during early refreshes;
		// every use of it checks for null first.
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
			// Unloads the loaded asset in both branches once the copy is made, or when nothing was
			// loaded.
			ResourceManager.UnloadAsset(args);
		}, null);
		// Builds the six pick slots in order (selectSlotItem1 to selectSlotItem6);
		// ShowSelectedSouls and OnDevour index them by the same position as mSelectedSouls.
		for (int i = 0; i < maxSoulNumber; i++)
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
		// The grid calls UpdateSoulItem to draw each row from its data and ClickSoulItem when a
		// row is picked.
		this.mGrid.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.UpdateSoulItem));
		this.mGrid.SelectItem = new UIGrid.OnSelectEvent(this.ClickSoulItem);
	}

	public override void OnShow(object arge)
	{
		base.OnShow();
		// The argument must be a boxed int; anything else throws on the cast.
		this.soulPos = (int)arge;
		if (this.soulPos == -1)
		{
			this.Hiding();
			return;
		}
		// OnDevour runs when the equipment info raises its change event after a devour message is
		// answered; OnHide removes it again.
		Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment += new RoleEquipmentInfo.OnChangeEquipment(this.OnDevour);
		this.FreshMainUI();
	}

	public override void OnHide()
	{
		base.OnHide();
		// Removal with a fresh delegate still works because C# delegate equality compares target
		// and method.
		Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment -= new RoleEquipmentInfo.OnChangeEquipment(this.OnDevour);
	}

	/// <summary>
	/// Callback for GUIManager.CallViewFunc; it only acts when given exactly one argument, the text
	/// to show as an OK prompt.
	/// </summary>
	public void OnCallSystemText(IView view, params object[] args)
	{
		if (args == null || args.Length != 1)
		{
			return;
		}
		// The prompt object comes from a pool rather than being created new.
		PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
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
			// Closing destroys the whole view instead of hiding it, so OnDestroy runs.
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
			// Nothing picked: shows a prompt instead of sending an empty list.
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
			// Groups units by uniqueId: picks of A, A, B become the pairs (A,2) and (B,1), written
			// as a string then an int per pair.
			Dictionary<string, int> stackCounts = new Dictionary<string, int>();
			for (int i = 0; i < this.mSelectedSouls.Count; i++)
			{
				if (stackCounts.ContainsKey(this.mSelectedSouls[i].uniqueId))
				{
					stackCounts[this.mSelectedSouls[i].uniqueId]++;
				}
				else
				{
					stackCounts[this.mSelectedSouls[i].uniqueId] = 1;
				}
			}
			foreach (KeyValuePair<string, int> pair in stackCounts)
			{
				varList.AddString(pair.Key);
				varList.AddInt(pair.Value);
			}
			// The leading 3 and the slot index go ahead of the list; OnDevour reacts when the
			// equipment change comes back.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SOUL_INLAY, new object[]
			{
				3,
				this.soulPos,
				varList
			});
			// Collect runs only after SendCustom has taken the list.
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
			// Devour stays disabled until at least one unit is picked.
			this.mbtnDevour.isEnabled = ((this.mSelectedSouls.Count > 0) ? true : false);
		}
	}

	public void ClosePanel()
	{
		this.mAutoDevourPanel.SetActive(false);
	}

	public void FreshMainUI()
	{
		// Reloads the slot's soul every time, so the screen follows server changes after a devour.
		this.soulId = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos);
		SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(this.soulId);
		string strUpItem = soulItemInfo.strUpItem;
		this.ShowGridItem(this.mCurrentSoul, this.soulId);
		// An empty or "0" next-item id marks the last step: the screen switches to the maxed
		// layout and isMax blocks all picking.
		if (string.IsNullOrEmpty(strUpItem) || strUpItem == "0")
		{
			this.MaxSoulUI();
			this.isMax = true;
			return;
		}
		this.ShowGridItem(this.mNextSoul, strUpItem);
		this.aExp = soulItemInfo.iUpAmount;
		this.cExp = Instance.Get<RoleEquipmentInfo>().GetSoulDevourCountByIndex(this.soulPos);
		// Both values are capped at aExp. For example, aExp 10, cExp 4 and 3 units picked give
		// nExp 7, a current bar of 4/10*606 = 242 and a preview bar of 424, where 606 is the full
		// bar width.
		this.cExp = ((this.cExp > this.aExp) ? this.aExp : this.cExp);
		this.nExp = this.cExp + this.mSelectedSouls.Count;
		this.nExp = ((this.nExp > this.aExp) ? this.aExp : this.nExp);
		this.mlblEXP.text = UtilTools.StringBuilder(new object[]
		{
			this.cExp.ToString(),
			" / ",
			this.aExp.ToString()
		});
		this.mCurrentEXP.width = (int)(cExp / (float)this.aExp * 606f);
		this.mNextEXP.width = (int)(nExp / (float)this.aExp * 606f);
		// The effect marks the preview bar's right end, 5 units higher, and is hidden when there
		// is no preview gain.
		if (this.mEffect != null)
		{
			if (this.cExp == this.nExp)
			{
				this.mEffect.SetActive(false);
			}
			else
			{
				this.mEffect.SetActive(true);
				Vector3 effectOffset = Vector3.zero;
				effectOffset.x = mNextEXP.width;
				effectOffset.y = 5f;
				effectOffset.z = 0f;
				this.mEffect.transform.localPosition = this.mNextEXP.transform.localPosition + effectOffset;
			}
		}
		// ShowSelectedSouls then works nExp out again from each soul's iSoulPoint, replacing the
		// unit count used above.
		this.ShowSelectedSouls();
		this.mbtnDevour.isEnabled = ((this.mSelectedSouls.Count == 0) ? false : true);
	}

	private void MaxSoulUI()
	{
		this.mArrow.gameObject.SetActive(false);
		this.mNextSoul.gameObject.SetActive(false);
		// Shows nExp over itself because no further target exists here, and fills both bars to the
		// full 606.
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

	/// <summary>
	/// Fills a grid item with a soul's icon (quality 5, stack 1), its name in mScripts[0], and in
	/// mScripts[1] its first base property name followed by "+value", for example a ValueNum of 50
	/// gives "+50".
	/// </summary>
	private void ShowGridItem(UIGridItem item, string id)
	{
		string itemIconPath = UtilsProp.GetItemIconPath(id);
		Item iconItem = new Item();
		iconItem.itemId = id;
		iconItem.iconPath = itemIconPath;
		iconItem.quality = 5;
		iconItem.stackNumber = 1;
		string nameString = TextManager.GetNameString(id);
		string propName = string.Empty;
		string propValue = string.Empty;
		List<object> soulBaseProperty = UtilsProp.GetSoulBaseProperty(id);
		if (soulBaseProperty != null && soulBaseProperty.Count > 0)
		{
			BasePackInfo basePackInfo = soulBaseProperty[0] as BasePackInfo;
			propName = TextManager.GetUIString(basePackInfo.ValueName);
			propValue = UtilTools.StringBuilder(new object[]
			{
				"+",
				basePackInfo.ValueNum
			});
		}
		Transform iconTransform = item.transform.FindChild("Icon");
		if (iconTransform != null)
		{
			ItemObjectShow.SingleItemShow(iconItem, iconTransform, 0, null, false, 0f, 0f);
		}
		UILabel nameLabel = item.mScripts[0] as UILabel;
		if (nameLabel != null)
		{
			nameLabel.text = nameString;
		}
		UILabel propLabel = item.mScripts[1] as UILabel;
		if (propLabel != null)
		{
			propLabel.text = UtilTools.StringBuilder(new object[]
			{
				propName,
				propValue
			});
		}
	}

	/// <summary>
	/// Collects every unit of the single item id "Soul2610000" for the auto-devour dialog, one
	/// entry per unit of each stack.
	/// </summary>
	private void AutoChooseSoul2610000()
	{
		if (this.isMax)
		{
			return;
		}
		Dictionary<string, PackItemInfo> souls = new Dictionary<string, PackItemInfo>();
		Dictionary<string, PackItemInfo> certainKindOfItems = PackageDataManager.Instance.GetCertainKindOfItems("Soul");
		if (certainKindOfItems == null)
		{
			return;
		}
		foreach (string key in certainKindOfItems.Keys)
		{
			string itemId = certainKindOfItems[key].itemId;
			// Only the item id is matched; the class filter used by the other pick methods is not
			// applied here.
			if (itemId == "Soul2610000")
			{
				SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(itemId);
				if (soulItemInfo != null)
				{
					if (!souls.ContainsKey(key))
					{
						souls.Add(key, certainKindOfItems[key]);
					}
				}
			}
		}
		// Cleared only after the bag scan, so an early return on missing role or step data leaves
		// the list empty.
		this.mSelectedSoul2610000.Clear();
		if (ObjectManager.mRole == null)
		{
			return;
		}
		int mLevel = ObjectManager.mRole.mLevel;
		SoulItemInfo stepInfo = ItemManager.GetSoulItemInfo(Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos));
		if (stepInfo == null)
		{
			return;
		}
		int soulDevourCountByIndex = Instance.Get<RoleEquipmentInfo>().GetSoulDevourCountByIndex(this.soulPos);
		int upLevel = stepInfo.iUpLevel;
		int allowedCount = 0;
		// Walks the upgrade chain while the role's level reaches each step's iUpLevel, adding each
		// step's iUpAmount.
		while (mLevel >= upLevel)
		{
			allowedCount += stepInfo.iUpAmount;
			string strUpItem = stepInfo.strUpItem;
			if (strUpItem == null || strUpItem == string.Empty)
			{
				break;
			}
			stepInfo = ItemManager.GetSoulItemInfo(strUpItem);
			if (stepInfo == null)
			{
				return;
			}
			upLevel = stepInfo.iUpLevel;
		}
		allowedCount -= soulDevourCountByIndex;
		foreach (PackItemInfo soul in souls.Values)
		{
			for (int i = 0; i < soul.stackNumber; i++)
			{
				PackItemInfo packItemInfo = new PackItemInfo();
				packItemInfo.uniqueId = soul.uniqueId;
				packItemInfo.itemId = soul.itemId;
				packItemInfo.iconPath = soul.iconPath;
				packItemInfo.quality = soul.quality;
				packItemInfo.stackNumber = 1;
				this.mSelectedSoul2610000.Add(packItemInfo);
			}
		}
	}

	/// <summary>
	/// Fills the auto-devour dialog: how many units are held against how many the step still needs,
	/// and the gold for finishing it.
	/// </summary>
	private void ShowInfo()
	{
		this.ShowGridItem(this.mSoulBox, "Soul2610000");
		this.AutoChooseSoul2610000();
		// Units still needed to fill the current step. For example, aExp 10 and cExp 4 give 6.
		int neededCount = this.aExp - this.cExp;
		if (this.mSelectedSoul2610000.Count < neededCount)
		{
			// A count below the need is wrapped in a colour tag, closed by "[-]".
			this.mAutoDevourCountCost.text = UtilTools.StringBuilder(new object[]
			{
				"[FF0000]",
				this.mSelectedSoul2610000.Count.ToString(),
				"[-]",
				"/",
				neededCount.ToString()
			});
		}
		else
		{
			this.mAutoDevourCountCost.text = UtilTools.StringBuilder(new object[]
			{
				this.mSelectedSoul2610000.Count.ToString(),
				"/",
				neededCount.ToString()
			});
		}
		if (this.mSelectedSoul2610000.Count < neededCount)
		{
			// Confirm is enabled only when enough units are held to fill the step.
			this.mSureAutoDevourBtn.isEnabled = false;
		}
		else
		{
			this.mSureAutoDevourBtn.isEnabled = true;
		}
		long goldCost = 0L;
		int count = this.mSelectedSoul2610000.Count;
		// No gold is shown while the units fall short; otherwise computeGoldCost prices exactly
		// the needed amount.
		if (count < neededCount)
		{
			goldCost = 0L;
		}
		else
		{
			goldCost = this.computeGoldCost(neededCount);
		}
		long mGold = Instance.Get<MoneyData>().MGold;
		if (mGold >= goldCost)
		{
			this.mAutoDevourMoneyCost.text = UtilTools.StringBuilder(new object[]
			{
				mGold.ToString(),
				"/",
				goldCost.ToString()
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
				goldCost.ToString()
			});
		}
	}

	/// <summary>
	/// Sends the auto-devour request using the same grouping by uniqueId as the Devour button.
	/// </summary>
	private void SureDevourBtn()
	{
		if (!this.DevourValidCheck())
		{
			return;
		}
		SysUtils.VarList varList = SysUtils.VarList.GetVarList();
		Dictionary<string, int> stackCounts = new Dictionary<string, int>();
		stackCounts.Clear();
		int sendCount = 0;
		int count = this.mSelectedSoul2610000.Count;
		// Sends min(units held, units needed): holding 9 when 6 are needed sends the first 6
		// entries of mSelectedSoul2610000.
		int neededCount = this.aExp - this.cExp;
		if (count < neededCount)
		{
			sendCount = count;
		}
		else
		{
			sendCount = neededCount;
		}
		if (sendCount > 0)
		{
			for (int i = 0; i < sendCount; i++)
			{
				if (stackCounts.ContainsKey(this.mSelectedSoul2610000[i].uniqueId))
				{
					stackCounts[this.mSelectedSoul2610000[i].uniqueId]++;
				}
				else
				{
					stackCounts[this.mSelectedSoul2610000[i].uniqueId] = 1;
				}
			}
			foreach (KeyValuePair<string, int> pair in stackCounts)
			{
				varList.AddString(pair.Key);
				varList.AddInt(pair.Value);
			}
			// The leading 6 and the slot index go ahead of the grouped list.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SOUL_INLAY, new object[]
			{
				6,
				this.soulPos,
				varList
			});
		}
	}

	/// <summary>
	/// Fills mSelectedSouls with class-1 souls from the bag, up to both the level limit and
	/// maxSoulNumber, then shows them.
	/// </summary>
	private void AutoChooseSouls()
	{
		if (this.isMax)
		{
			return;
		}
		Dictionary<string, PackItemInfo> souls = new Dictionary<string, PackItemInfo>();
		Dictionary<string, PackItemInfo> certainKindOfItems = PackageDataManager.Instance.GetCertainKindOfItems("Soul");
		if (certainKindOfItems == null)
		{
			return;
		}
		foreach (string key in certainKindOfItems.Keys)
		{
			SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(certainKindOfItems[key].itemId);
			if (soulItemInfo != null)
			{
				// Only souls with iSoulClass 1 can be fed.
				if (soulItemInfo.iSoulClass == 1)
				{
					if (!souls.ContainsKey(key))
					{
						souls.Add(key, certainKindOfItems[key]);
					}
				}
			}
		}
		if (souls.Count == 0)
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
		SoulItemInfo stepInfo = ItemManager.GetSoulItemInfo(Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos));
		if (stepInfo == null)
		{
			return;
		}
		int soulDevourCountByIndex = Instance.Get<RoleEquipmentInfo>().GetSoulDevourCountByIndex(this.soulPos);
		int upLevel = stepInfo.iUpLevel;
		int allowedCount = 0;
		// The limit sums iUpAmount over every step the role's level reaches. For example, at level
		// 30 a step with iUpLevel 20 and iUpAmount 10, whose next step needs level 40, gives 10;
		// minus 4 already devoured leaves 6.
		while (mLevel >= upLevel)
		{
			allowedCount += stepInfo.iUpAmount;
			string strUpItem = stepInfo.strUpItem;
			if (strUpItem == null || strUpItem == string.Empty)
			{
				break;
			}
			stepInfo = ItemManager.GetSoulItemInfo(strUpItem);
			if (stepInfo == null)
			{
				return;
			}
			upLevel = stepInfo.iUpLevel;
		}
		allowedCount -= soulDevourCountByIndex;
		// Replaces any earlier picks instead of adding to them.
		this.mSelectedSouls.Clear();
		foreach (PackItemInfo soul in souls.Values)
		{
			// Checked before each stack and again before each unit, so the fill stops mid-stack
			// once either limit is reached.
			if (this.mSelectedSouls.Count >= allowedCount || this.mSelectedSouls.Count >= maxSoulNumber)
			{
				break;
			}
			for (int i = 0; i < soul.stackNumber; i++)
			{
				PackItemInfo packItemInfo = new PackItemInfo();
				packItemInfo.uniqueId = soul.uniqueId;
				packItemInfo.itemId = soul.itemId;
				packItemInfo.iconPath = soul.iconPath;
				packItemInfo.quality = soul.quality;
				packItemInfo.stackNumber = 1;
				if (this.mSelectedSouls.Count >= allowedCount || this.mSelectedSouls.Count >= maxSoulNumber)
				{
					break;
				}
				this.mSelectedSouls.Add(packItemInfo);
			}
		}
		this.ShowSelectedSouls();
		// Enables Devour even when the limit allowed nothing to be picked.
		this.mbtnDevour.isEnabled = true;
	}

	/// <summary>
	/// Adds one iUpLevelCost for each step that _num units fully complete. For example, with a step
	/// iUpAmount of 10 and 4 already devoured, the first step needs 6: _num 6 pays that step's cost
	/// and leaves 0, which does not finish a next step of 8, so only one cost is paid.
	/// </summary>
	private long computeGoldCost(int _num)
	{
		SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos));
		if (soulItemInfo == null)
		{
			return 0L;
		}
		int soulDevourCountByIndex = Instance.Get<RoleEquipmentInfo>().GetSoulDevourCountByIndex(this.soulPos);
		int stepNeed = soulItemInfo.iUpAmount - soulDevourCountByIndex;
		long goldCost = 0L;
		while (_num >= stepNeed)
		{
			goldCost += soulItemInfo.iUpLevelCost;
			_num -= stepNeed;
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
			// After the first step the full iUpAmount is needed, since the devour count only
			// applies to the current step.
			stepNeed = soulItemInfo.iUpAmount;
		}
		return goldCost;
	}

	private void ShowSelectedSouls()
	{
		// Gold is charged only for the steps the picks would complete; picks that finish no step
		// cost 0.
		long goldCost = this.computeGoldCost(this.mSelectedSouls.Count);
		long mGold = Instance.Get<MoneyData>().MGold;
		// Shows held gold over the cost, with a colour tag around the held gold when it is short.
		if (mGold >= goldCost)
		{
			this.mCostLb.text = UtilTools.StringBuilder(new object[]
			{
				mGold.ToString(),
				"/",
				goldCost.ToString()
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
				goldCost.ToString()
			});
		}
		for (int i = 0; i < maxSoulNumber; i++)
		{
			// Slots beyond the pick count are drawn empty.
			int slotType = (i < this.mSelectedSouls.Count) ? 1 : 0;
			if (slotType == 1)
			{
				this.ShowSingleSoul(this.mSoulsDisplay[i].transform, slotType, this.mSelectedSouls[i]);
			}
			else
			{
				this.ShowSingleSoul(this.mSoulsDisplay[i].transform, slotType, null);
			}
		}
		// The preview adds each picked soul's iSoulPoint rather than counting units. For example,
		// cExp 4 plus two souls worth 3 each gives 10, capped at aExp.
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
		this.mNextEXP.width = (int)(nExp / (float)this.aExp * 606f);
		if (this.mEffect != null)
		{
			if (this.cExp == this.nExp)
			{
				this.mEffect.SetActive(false);
			}
			else
			{
				this.mEffect.SetActive(true);
				Vector3 effectOffset = Vector3.zero;
				effectOffset.x = mNextEXP.width;
				effectOffset.y = 5f;
				effectOffset.z = 0f;
				this.mEffect.transform.localPosition = this.mNextEXP.transform.localPosition + effectOffset;
			}
		}
	}

	/// <summary>
	/// Draws a pick slot: type 1 shows the given unit, any other type clears the slot, drops the
	/// icon material and sets the quality sprite name to "+ 1".
	/// </summary>
	private void ShowSingleSoul(Transform trans, int type, PackItemInfo info = null)
	{
		UITexture iconTexture = trans.FindChild("icon").gameObject.GetComponent<UITexture>();
		UISprite qualitySprite = trans.FindChild("Quality").gameObject.GetComponent<UISprite>();
		if (iconTexture == null || qualitySprite == null)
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
			iconTexture.material = null;
			qualitySprite.spriteName = "+ 1";
		}
	}

	private void OnDevour(int index)
	{
		// Saves the preview and target before the delayed refresh changes them; the timer compares
		// them to see whether the picks had filled the bar.
		int oldExp = this.nExp;
		int oldMaxExp = this.aExp;
		if (null == this.mEffect)
		{
			return;
		}
		// Each picked unit gets its own effect copy, starting at its slot and flying over one
		// second to the preview bar's right end.
		for (int i = 0; i < this.mSelectedSouls.Count; i++)
		{
			GameObject effectCopy = CacheObjects.Instantiate(this.mEffect) as GameObject;
			if (effectCopy != null)
			{
				effectCopy.transform.parent = UIprefab.transform;
				effectCopy.transform.localPosition = this.mSoulsDisplay[i].transform.localPosition;
				effectCopy.transform.localScale = Vector3.one;
				effectCopy.SetActive(true);
				this.mEffects.Add(effectCopy);
				Vector3 barOffset = Vector3.zero;
				barOffset.x = mNextEXP.width;
				barOffset.y = 0f;
				barOffset.z = 0f;
				Vector3 endpos = this.mNextEXP.transform.localPosition + barOffset;
				TweenerManager.Instance.BeginPosition(effectCopy, 1f, endpos, string.Empty, 0f);
			}
		}
		// The current bar grows to the preview width over the same second.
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
		// The view may have been destroyed during the one-second delay, so nothing is touched if
		// it is gone.
		if (!GUIManager.HasView<MainDevourPanel>())
		{
			return;
		}
		int oldExp = (int)args[0];
		int oldMaxExp = (int)args[1];
		for (int i = 0; i < this.mEffects.Count; i++)
		{
			if (this.mEffects[i] != null)
			{
				UnityEngine.Object.Destroy(this.mEffects[i]);
			}
		}
		this.mEffects.Clear();
		// Clearing picks before FreshMainUI makes the refreshed preview equal the new current
		// value.
		this.mSelectedSouls.Clear();
		this.FreshMainUI();
		// When the preview had reached the step's target, the sprite animation plays once and the
		// Effect timer hides it one second later.
		if (oldExp == oldMaxExp)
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

	/// <summary>
	/// Opens the select grid: picked units at the top marked selected, then every other class-1
	/// unit the bag holds.
	/// </summary>
	private void FreshSoulsView()
	{
		if (this.isMax)
		{
			return;
		}
		Dictionary<string, PackItemInfo> souls = new Dictionary<string, PackItemInfo>();
		Dictionary<string, PackItemInfo> certainKindOfItems = PackageDataManager.Instance.GetCertainKindOfItems("Soul");
		if (certainKindOfItems == null)
		{
			return;
		}
		foreach (string key in certainKindOfItems.Keys)
		{
			SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(certainKindOfItems[key].itemId);
			if (soulItemInfo != null)
			{
				if (soulItemInfo.iSoulClass == 1)
				{
					if (!souls.ContainsKey(key))
					{
						souls.Add(key, certainKindOfItems[key]);
					}
				}
			}
		}
		if (souls == null || souls.Count == 0)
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
		List<PackItemInfo> units = new List<PackItemInfo>();
		foreach (PackItemInfo soul in souls.Values)
		{
			for (int i = 0; i < soul.stackNumber; i++)
			{
				PackItemInfo packItemInfo = new PackItemInfo();
				packItemInfo.uniqueId = soul.uniqueId;
				packItemInfo.itemId = soul.itemId;
				packItemInfo.iconPath = soul.iconPath;
				packItemInfo.quality = soul.quality;
				packItemInfo.stackNumber = 1;
				units.Add(packItemInfo);
			}
		}
		// Removes one unit per picked entry with the same uniqueId, so a stack of 3 with 2 picked
		// leaves 1 unpicked row.
		for (int i = 0; i < this.mSelectedSouls.Count; i++)
		{
			for (int j = 0; j < units.Count; j++)
			{
				if (this.mSelectedSouls[i].uniqueId == units[j].uniqueId)
				{
					units.RemoveAt(j);
					break;
				}
			}
		}
		List<object> unpicked = new List<object>();
		foreach (PackItemInfo unit in units)
		{
			unit.isSelected = false;
			unpicked.Add(unit);
		}
		List<object> unpickedRows = new List<object>();
		for (int i = 0; i < this.mSelectedSouls.Count + unpicked.Count; i++)
		{
			if (i < this.mSelectedSouls.Count)
			{
				// The grid rows for picked souls are the very objects held in mSelectedSouls,
				// which lets ClickSoulItem remove them by reference.
				this.mSelectedSouls[i].isSelected = true;
				this.mSoulsList.Add(this.mSelectedSouls[i]);
			}
			else
			{
				unpickedRows.Add(unpicked[i - this.mSelectedSouls.Count]);
			}
		}
		for (int i = 0; i < unpickedRows.Count; i++)
		{
			this.mSoulsList.Add(unpickedRows[i]);
		}
		this.mDevourUI.SetActive(false);
		this.mSelectUI.SetActive(true);
		this.mGrid.enabled = true;
		this.mGrid.StartCustom();
		// Resets the scroll panel's position and clip offset so the list opens at its top.
		this.mPanel.transform.localPosition = Vector3.zero;
		this.mPanel.clipOffset = Vector2.zero;
		this.mGrid.ClearCustomGrid();
		this.mGrid.AddCustomDataList(this.mSoulsList);
	}

	private void UpdateSoulItem(UIGridItem item)
	{
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		PackItemInfo packItemInfo = item.oData as PackItemInfo;
		this.ShowGridItem(item, packItemInfo.itemId);
		// mScripts[2] is the selected mark, shown to match isSelected.
		UISprite selectedMark = item.mScripts[2] as UISprite;
		if (selectedMark != null)
		{
			selectedMark.gameObject.SetActive(packItemInfo.isSelected);
		}
	}

	/// <summary>
	/// Toggles the clicked row in or out of the picks; a new pick is refused, with its flag reset,
	/// once the level limit or maxSoulNumber is reached.
	/// </summary>
	private void ClickSoulItem(int select, bool active, bool selected)
	{
		if (!active || !selected)
		{
			return;
		}
		if (ObjectManager.mRole == null)
		{
			return;
		}
		int mLevel = ObjectManager.mRole.mLevel;
		SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos));
		if (soulItemInfo == null)
		{
			return;
		}
		int soulDevourCountByIndex = Instance.Get<RoleEquipmentInfo>().GetSoulDevourCountByIndex(this.soulPos);
		int upLevel = soulItemInfo.iUpLevel;
		int allowedCount = 0;
		while (mLevel >= upLevel)
		{
			allowedCount += soulItemInfo.iUpAmount;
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
			upLevel = soulItemInfo.iUpLevel;
		}
		allowedCount -= soulDevourCountByIndex;
		// Flips the flag on the grid's data object itself, then redraws only that row.
		PackItemInfo packItemInfo = this.mGrid.GetSelected() as PackItemInfo;
		packItemInfo.isSelected = !packItemInfo.isSelected;
		if (packItemInfo.isSelected)
		{
			if (this.mSelectedSouls.Count >= allowedCount || this.mSelectedSouls.Count >= maxSoulNumber)
			{
				packItemInfo.isSelected = false;
				return;
			}
			this.mSelectedSouls.Add(packItemInfo);
		}
		else
		{
			this.mSelectedSouls.Remove(packItemInfo);
		}
		this.mGrid.UpdateCustomData(packItemInfo);
	}

	/// <summary>
	/// Returns false with a prompt when the soul has no next step or the player's level is below
	/// the step's iUpLevel; only then can picking or sending go on.
	/// </summary>
	private bool DevourValidCheck()
	{
		this.soulId = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.soulPos);
		SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(this.soulId);
		// level stays 1 if the level property can't be read.
		IGameSceneObj currentPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		int level = 1;
		currentPlayer.QueryPropInt("Level", ref level);
		// The maxed check comes first, so a maxed soul shows the same text key whatever the level.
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
		if (level < soulItemInfo.iUpLevel)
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
	/// Drops the widget references and clears the lists; mSelectedSoul2610000 and a few other
	/// fields are left as they are.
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
