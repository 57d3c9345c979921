/*
 * Drives a soul-stone upgrade tab: it shows the stone attached to the current blood slot, lists
 * wraith stones and chips from the pack as candidate consumables, and keeps up to ten picks in a
 * fixed slot list. It previews the experience those picks would add and sends the upgrade request.
 * Refresh stores the blood info that ReqStrengthen, RefreshConsumeInfo and SetExpProgress read,
 * then renders the attached stone and rebuilds the candidate grid. Tapping a grid entry toggles a
 * slot through SelectPackItemInfo, which recomputes the experience bar each time; the strengthen
 * button then packs every selected slot into one custom message.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoulStoneUpgrade : IBloodPanelTab {

	/// <summary>
	/// Size of the slot pool; once this many slots are selected, GetFreePackItemIndex returns -1
	/// and further picks are ignored.
	/// </summary>
	private const int ITEM_COSUMED_MAX = 10;

	private GameObject m_prefab;
	
	private GameObject m_PanelPackItemSelect;
	private GameObject m_Select;
	private GameObject m_DesProp;
	private UIGrid m_GridPackItemInfo;
	private GameObject m_BtnStrength;
	private GameObject m_ObjSoulStone;
	private GameObject m_ItemSoulStone;
	private UILabel m_LblTitle;
	private GameObject m_ObjNoAttachedSoulStone;
	private GameObject m_ObjNoUpgradeSoulStone;
	private GameObject m_ObjBg;
	private UISlider m_Progress;

	/// <summary>
	/// Fixed pool of selection slots, filled with ITEM_COSUMED_MAX blank entries in InitComponent;
	/// entries are overwritten in place rather than added or removed, so the count stays ten until
	/// Dispose clears it.
	/// </summary>
	private List<PackItemInfo> m_ListPackItem = new List<PackItemInfo>();
	private List<GameObject> m_ListPropLabel = new List<GameObject>();

	/// <summary>
	/// Blank item record used wherever an empty icon must be drawn.
	/// </summary>
	private PackItemInfo m_FreePackItemInfo = new PackItemInfo();
	private BloodInfoVo mBloodInfoVo;

	/// <summary>
	/// A null prefab is logged and still stored; InitComponent then returns at once, so no child is
	/// looked up.
	/// </summary>
	public SoulStoneUpgrade(GameObject propTrans) {
		if(propTrans == null) {
			LogSystem.Log("SoulStoneUpgrade transform is null,please check BloodPanel prefab!");
		}

		m_prefab = propTrans;
		OnStart();
	}

	public BloodTool.TabKey GetTabType {
		get { return BloodTool.TabKey.SoulStoneUpGradeTab; }
	}

	public bool IsShow {
		// Uses activeInHierarchy, so this is false when a parent is hidden, whereas OnClick checks
		// only activeSelf.
		get { return m_prefab.activeInHierarchy; }
	}

	private void OnStart() {
		InitComponent();
	}

	private void InitComponent() {
		if(m_prefab == null)
			return;

		m_BtnStrength = IView.GetChild("SoulStone/BtnStrength", m_prefab);
		m_ObjSoulStone = IView.GetChild("SoulStone", m_prefab);
		m_ItemSoulStone = IView.GetChild("SoulStone/Icon", m_prefab);
		m_LblTitle = IView.GetChild<UILabel>("SoulStone/name", m_prefab);
		m_Progress = IView.GetChild<UISlider>("SoulStone/Progress", m_prefab);

		m_DesProp = IView.GetChild("SoulStone/PropPart", m_prefab);

		// Six property rows, Prop1 to Prop6; SetStrengthPropContent can show at most six
		// properties.
		for (int i = 0; i < 6; i++)
		{
			m_ListPropLabel.Add(IView.GetChild("SoulStone/PropPart/Prop" + (i + 1), m_prefab));
		}

		m_ObjBg = IView.GetChild("UIFrame/Bg", m_prefab);
		m_ObjNoAttachedSoulStone = IView.GetChild("Tips/LblNoAttachedSoulStone", m_prefab);
		m_ObjNoUpgradeSoulStone = IView.GetChild("Tips/LblNoUpgradeStone", m_prefab);

		// Pre-creates the slots so SelectPackItemInfo can copy fields into an existing index.
		for (int i = 0; i < ITEM_COSUMED_MAX; i++)
		{
			m_ListPackItem.Add(new PackItemInfo());
		}

		m_PanelPackItemSelect = IView.GetChild("PanelSelect", m_prefab);		
		// The grid is found under PanelSelect, not directly under the prefab.
		m_GridPackItemInfo = IView.GetChild<UIGrid>("ScrollViewPackItem/Grid", m_PanelPackItemSelect);
		if (m_GridPackItemInfo != null)
		{
			m_GridPackItemInfo.enabled = true;
			// Each grid entry is drawn by OnPackItemGridChange, and taps go to
			// OnSelectPackGridItem.
			m_GridPackItemInfo.BindCustomCallBack(OnPackItemGridChange);
			m_GridPackItemInfo.SelectItem = OnSelectPackGridItem;
			m_GridPackItemInfo.StartCustom();
		}
	}

	public void Dispose() {
		m_GridPackItemInfo = null;
		m_LblTitle = null;
		m_ObjNoAttachedSoulStone = null;
		m_ObjNoUpgradeSoulStone = null;
		m_BtnStrength = null;
		m_ListPackItem.Clear();
		m_ListPropLabel.Clear();
		m_PanelPackItemSelect = null;
		m_DesProp = null;
	}

	public void JustHide()
	{
		m_prefab.SetActive(false);
	}

	/// <summary>
	/// Clicks are ignored while the prefab itself is inactive; the strengthen button sends the
	/// request and the background closes the tab.
	/// </summary>
	public void OnClick(GameObject sender, object param) {
		if(m_prefab == null || !m_prefab.activeSelf)
			return;

		if(sender == m_BtnStrength) {
			ReqStrengthen();
		} else if(sender == m_ObjBg) {
			JustHide();
		}
	}

	private void ReqStrengthen() {
		// With no stone attached to this blood index a tip is shown and nothing is sent.
		SoulStoneInfoVo soulStoneInfoVo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(mBloodInfoVo.bloodIndex);
		if(soulStoneInfoVo == null) {
			SystemText.ShowMsgTips(TextManager.GetString("UIBlood0034"), PromptType.Style.OK);
			return;
		}

		int nLength = m_ListPackItem.Count;
		PackItemInfo packItemInfo = null;
		// Sized for the worst case: two header values plus three values (index, viewid,
		// stackNumber) per slot, 32 for ten slots. With three selected slots paramIndex ends at 2
		// + 9 = 11.
		object[] param = new object[(nLength * 3) + 2];
		int paramIndex = 0;
		int nSelectConsumedNum = 0;
		param[paramIndex++] = (int)WraithStoneOpt.UpgradeStone;
		param[paramIndex++] = mBloodInfoVo.bloodIndex;
		for (int i = 0; i < nLength; i++) {
			packItemInfo = m_ListPackItem[i];
			// A slot counts only if it has an item id and is still selected; deselected slots keep
			// their old data.
			if (string.IsNullOrEmpty(packItemInfo.itemId))
				continue;
			if(!packItemInfo.isSelected)
				continue;

			param[paramIndex++] = packItemInfo.index;
			param[paramIndex++] = packItemInfo.viewid;
			param[paramIndex++] = packItemInfo.stackNumber;
			nSelectConsumedNum++;
		}

		// With nothing selected the player gets a tip plus either an alert or a link tip anchored
		// at the button.
		if(nSelectConsumedNum <= 0) {
			SystemText.ShowMsgTips(TextManager.GetUIString("UIBlood0058"), PromptType.Style.OK);

			LinkVo linkVo = LinkDataManager.GetLinkByTypeAndConfigID(1, "Item5010013");
			if(linkVo == null)
				PetTool.Alert(TextManager.GetUIString("UI210110"));
			else
				LinkTipPanel.Show(linkVo, m_BtnStrength.transform.position, "MountsPanel,MountsBloodPanel", true);

			return;
		}

		// Copies only the filled prefix, so the message length matches the number of selected
		// slots.
		object[] sendParam = new object[paramIndex];
		for (int i = 0; i < paramIndex; i++) {
			sendParam[i] = param[i];
		}

		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WRAITHSTONE_MODULE, sendParam);
	}

	/// <summary>
	/// Both tip labels start visible; RefreshAttachedInfo hides the no-stone tip when a stone
	/// exists, and RefreshPackItemGrid hides the no-material tip when candidates exist. The blood
	/// info must be stored before those calls since they read it.
	/// </summary>
	public void Refresh(BloodInfoVo bloodInfoVo) {
		m_prefab.SetActive(true);
		mBloodInfoVo = bloodInfoVo;
		m_ObjNoAttachedSoulStone.SetActive(true);
		m_ObjNoUpgradeSoulStone.SetActive(true);

		RefreshAttachedInfo();
		RefreshPanelInfo();
	}

	/// <summary>
	/// Draws one consumed slot: a slot with no item or a deselected one shows the blank icon with
	/// the "+ 1" sprite on its Quality child; otherwise the item's tip info is shown, falling back
	/// to the blank icon.
	/// </summary>
	private void OnGridConsumedItemChange(UIGridItem item) {
		if(item == null || item.mScripts == null || item.mScripts.Length == 0)
			return;

		PackItemInfo packItemInfo = item.oData as PackItemInfo;
		if(packItemInfo == null) return;

		item.gameObject.SetActive(true);

		if(string.IsNullOrEmpty(packItemInfo.itemId) || !packItemInfo.isSelected) {
			ItemObjectShow.SingleItemShow(m_FreePackItemInfo, item.transform, (int)EquipShow.NONE);

			Transform background = item.transform.FindChild("Quality");
			if(background != null) {
				UISprite backgroundSprite = background.GetComponent<UISprite>();
				if(backgroundSprite != null) {
					backgroundSprite.spriteName = "+ 1";
				}
			}
		} else {
			PackItemInfo showInfo = Instance.Get<ShowTip>().GetItemInfo(packItemInfo.itemId, packItemInfo.stackNumber);
			if(showInfo != null) {
				ItemObjectShow.SingleItemShow(showInfo, item.transform, (int)EquipShow.NONE);
			} else {
				ItemObjectShow.SingleItemShow(m_FreePackItemInfo, item.transform, (int)EquipShow.NONE);
			}
		}
	}

	private void OnSelectGridConsumedItem(int iSelectIndex, bool active, bool select) {
		if(!active || !select)
			return;

		ShowSelectPanel(true);
	}

	/// <summary>
	/// Sums the experience of every selected slot, adds the attached stone's current experience and
	/// shows it against the current level's lExp. Example: stone at 30, two selected chips worth 50
	/// each, lExp 200 gives 130/200 and a bar value of 0.65. With no stone, no current config or no
	/// next level, the bar shows 0/0.
	/// </summary>
	private void RefreshConsumeInfo() {
		//计算消耗总经验
		int nLength = m_ListPackItem.Count;
		long exp = 0;
		for (int i = 0; i < nLength; i++) {
			PackItemInfo packItemInfo = m_ListPackItem[i];
			if(packItemInfo == null)
				continue;
			if(string.IsNullOrEmpty(packItemInfo.itemId) || !packItemInfo.isSelected)
				continue;
			exp += GetItemAddExp(packItemInfo);
		}

		SoulStoneInfoVo soulStoneInfoVo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(mBloodInfoVo.bloodIndex);
		if(soulStoneInfoVo != null) {
			exp += soulStoneInfoVo.stoneExp;
			SoulStoneMainConfig curMainConfig = BloodConfigManager.GetSoulStoneInfo(soulStoneInfoVo.stoneID, soulStoneInfoVo.stoneLevel);
			SoulStoneMainConfig nextMainConfig = BloodConfigManager.GetSoulStoneInfo(soulStoneInfoVo.stoneID, soulStoneInfoVo.stoneLevel + 1);
			if(nextMainConfig != null) {
				if(curMainConfig != null) {
					SetExpProgress(exp, curMainConfig.lExp);
				} else {
					SetExpProgress(0, 0);
				}
			} else {
				SetExpProgress(0, 0);
			}
		} else {
			SetExpProgress(0, 0);
		}
	}

	/// <summary>
	/// Wraith stones use the pack stone's own addExp when positive and the level-item config's
	/// lAddExp otherwise; chips always use the config; any other type adds 0. The value is counted
	/// once per slot; stackNumber is not multiplied in.
	/// </summary>
	private long GetItemAddExp(PackItemInfo packItemInfo) {
		long addExp = 0;
		if(packItemInfo.itemType == "Wraithstone") {
			SoulStoneInfoVo soulStoneInfoVo = Instance.Get<BloodDataManager>().GetSoulStoneInfoInPack(packItemInfo.itemId, packItemInfo.index);
			if(soulStoneInfoVo != null) {
				if(soulStoneInfoVo.addExp > 0) {
					addExp = soulStoneInfoVo.addExp;
				} else {
					SoulStoneLevelItemConfig itemConfig = BloodConfigManager.GetSoulStoneUpgradeItemInfo(packItemInfo.itemId);
					if(itemConfig != null) {
						addExp = itemConfig.lAddExp;
					}
				}
			}
		} else if(packItemInfo.itemType == "WraithstoneChip") {
			SoulStoneLevelItemConfig itemConfig = BloodConfigManager.GetSoulStoneUpgradeItemInfo(packItemInfo.itemId);
			if(itemConfig != null) {
				addExp = itemConfig.lAddExp;
			}
		}

		return addExp;
	}

	/// <summary>
	/// True rebuilds the candidate grid; false only clears it.
	/// </summary>
	private void ShowSelectPanel(bool bShow) {
		if(bShow) {
			RefreshPackItemGrid();
		} else {
			m_GridPackItemInfo.ClearCustomGrid();
		}
	}

	/// <summary>
	/// Every slot is marked unselected first, so reopening the grid starts with no picks while slot
	/// data stays for reuse by ContainPackItemInfo.
	/// </summary>
	private void RefreshPackItemGrid() {
		int nLength = m_ListPackItem.Count;
		for(int i = 0; i < nLength; i++) {
			if(m_ListPackItem[i] == null)
				continue;
			m_ListPackItem[i].isSelected = false;
		}

		if (m_GridPackItemInfo == null) 
			return;

		m_GridPackItemInfo.ClearCustomGrid ();

		DictionaryEx<string, PackItemInfo> stonedictionary = PackageDataManager.Instance.GetCertainKindOfItems("Wraithstone");
		DictionaryEx<string, PackItemInfo> chipdictionary = PackageDataManager.Instance.GetCertainKindOfItems("WraithstoneChip");

		PackItemInfo packItemInfo1 = null;

		// Each chip unit becomes its own grid entry with stackNumber 1 and itemCode set to its
		// position in the stack, so a stack of three gives entries with itemCode 0, 1 and 2 that
		// can be picked separately.
		if(chipdictionary != null)
		{
			//计算碎片数量
			int scount = chipdictionary.Count;
			for (int i = 0; i < scount; i++) {
				packItemInfo1 = chipdictionary[chipdictionary.GetKey(i)];

				for(int j = 0; j < packItemInfo1.stackNumber; j++)
				{
					m_GridPackItemInfo.AddCustomData (ClonePackItemInfo(packItemInfo1,1,j));
				}
			}     
			if(scount>0)
			{
				m_ObjNoUpgradeSoulStone.SetActive(false);
			}
		}


		// Stones are not expanded: one entry per stone with stackNumber 1 and itemCode 0.
		if(stonedictionary != null)
		{
			int count = stonedictionary.Count;
			for (int i = 0; i < stonedictionary.Count; i++) {
				packItemInfo1 = stonedictionary[stonedictionary.GetKey(i)];
				m_GridPackItemInfo.AddCustomData (ClonePackItemInfo(packItemInfo1,1,0));
			}

			if(count > 0)
			{
				m_ObjNoUpgradeSoulStone.SetActive(false);
			}
		}

		// The view is updated once, after all data has been added.
		m_GridPackItemInfo.UpdateCustomView ();
	}

	/// <summary>
	/// Render callback for a candidate entry; mScripts is read in the order name label, property
	/// label, selection sprite. The marker follows the matching slot's isSelected flag.
	/// </summary>
	private void OnPackItemGridChange(UIGridItem item) {
		if(item == null || item.mScripts == null || item.mScripts.Length == 0)
			return;

		PackItemInfo packItemInfo = item.oData as PackItemInfo;
		if(packItemInfo == null) return;

		UILabel lblName = item.mScripts[0] as UILabel;
		UILabel lblProp = item.mScripts[1] as UILabel;
		UISprite spriteSelect = item.mScripts[2] as UISprite;

		if(IsSelectPackItem(packItemInfo)) {
			spriteSelect.gameObject.SetActive(true);
		} else {
			spriteSelect.gameObject.SetActive(false);
		}

		SoulStoneInfoVo soulStoneInfo = Instance.Get<BloodDataManager>().GetSoulStoneInfoInPack(packItemInfo.itemId, packItemInfo.index);
		if(lblName != null) {
			// The stone lookup by id and pack index decides the name: a nonzero level gives the
			// stone name for wraith stones or a quality-coloured text for other types; otherwise
			// the plain item name is used.
			if(soulStoneInfo != null) {
				if(soulStoneInfo.stoneLevel != 0) {
					if(packItemInfo.itemType == "Wraithstone") {
						lblName.text = BloodTool.GetSoulStoneName(packItemInfo.itemId, soulStoneInfo.stoneLevel, soulStoneInfo.stoneType);
					}
					else {
						lblName.text = LabelTool.Quality(TextManager.GetUIString(packItemInfo.itemId), packItemInfo.quality);
					}
				} else {
					lblName.text= TextManager.GetNameString(packItemInfo.itemId);
				}
			} else {
				lblName.text= TextManager.GetNameString(packItemInfo.itemId);
			}
		}

		// The property label is touched only when the pack stone info exists; normal properties
		// are listed inline and skill properties go through BloodConfigManager.
		if(lblProp != null && soulStoneInfo != null) {
			PropPack propPack = null;
			string strSkillName = string.Empty;
			PropPackType type = BloodConfigManager.GetSoulStonePropInfo(soulStoneInfo.stoneID, soulStoneInfo.stoneLevel, ref propPack, ref strSkillName);
			if(propPack != null) {
				if(type == PropPackType.PROP_NORMAL) {
					SetPackItemPropContent(lblProp, propPack);
					lblProp.gameObject.SetActive(true);
				} else if(type == PropPackType.PROP_SKILL) {
					BloodConfigManager.SetSkillPropContent(lblProp, propPack, strSkillName, string.Empty);
					lblProp.gameObject.SetActive(true);
				}
			} else {
				lblProp.gameObject.SetActive(false);
			}
		}

		Transform transIcon = item.transform.FindChild("Icon");
		if(transIcon != null) {
			if(string.IsNullOrEmpty(packItemInfo.itemId)) {
				ItemObjectShow.SingleItemShow(m_FreePackItemInfo, transIcon, (int)EquipShow.NONE);
			} else {
				PackItemInfo showInfo = Instance.Get<ShowTip>().GetItemInfo(packItemInfo.itemId, packItemInfo.stackNumber);
				ItemObjectShow.SingleItemShow(showInfo, transIcon, (int)EquipShow.NONE);
			}
		}

		item.gameObject.SetActive(true);
	}

	/// <summary>
	/// Toggles a pick. A visible marker deselects the matching slot, keeping its data. Otherwise
	/// the matching slot is reused, or else the first free one is taken; when all ten slots are
	/// selected nothing changes. Matching uses viewid, index, itemId and itemCode, so separate chip
	/// units from one stack stay distinct.
	/// </summary>
	private void OnSelectPackGridItem(int iSelectIndex, bool active, bool select) {
		if(!active || !select)
			return;

		PackItemInfo packItemInfo = m_GridPackItemInfo.GetSelected() as PackItemInfo;
		Transform transItem = m_GridPackItemInfo.GetCustomTransItem(iSelectIndex);
		if(transItem != null) {
			Transform transSelect = transItem.FindChild("Select");
			if(transSelect != null) {
				if(transSelect.gameObject.activeSelf) {
					int index = ContainPackItemInfo(packItemInfo);
					if(index > -1) {
						SelectPackItemInfo(index, packItemInfo, false);
					}
					transSelect.gameObject.SetActive(false);
				} else {
					int index = ContainPackItemInfo(packItemInfo);
					if(index > -1) {
						SelectPackItemInfo(index, packItemInfo, true);
						transSelect.gameObject.SetActive(true);
					} else {
						int freeIndex = GetFreePackItemIndex();
						if(freeIndex > -1) {
							SelectPackItemInfo(freeIndex, packItemInfo, true);
							transSelect.gameObject.SetActive(true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides the stone panel first and shows it only when this blood index has an attached stone;
	/// otherwise the blank icon and the no-stone tip are shown.
	/// </summary>
	private void RefreshAttachedInfo() {
		if(mBloodInfoVo == null) return;

		m_ObjSoulStone.SetActive(false);
		SoulStoneInfoVo soulStoneInfoVo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(mBloodInfoVo.bloodIndex);
		if (soulStoneInfoVo == null)
		{
			m_ObjNoAttachedSoulStone.SetActive(true);
			ItemObjectShow.SingleItemShow (m_FreePackItemInfo, m_ItemSoulStone.transform, (int)EquipShow.NONE);
			return;
		}

		m_ObjNoAttachedSoulStone.SetActive(false);
		m_ObjSoulStone.SetActive(true);

		PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(soulStoneInfoVo.stoneID, 1);
		if(m_ItemSoulStone != null) {
			if(packItemInfo != null) {
				ItemObjectShow.SingleItemShow(packItemInfo, m_ItemSoulStone.transform, (int)EquipShow.NONE);
			} else {
				ItemObjectShow.SingleItemShow (m_FreePackItemInfo, m_ItemSoulStone.transform, (int)EquipShow.NONE);
			}
		}

		SetAttributeText(soulStoneInfoVo);
	}

	/// <summary>
	/// The bar shows stoneExp against the current level's lExp only when a next level exists, so a
	/// stone at its top level shows 0/0. Title and property rows are filled only for normal
	/// property packs; for skill packs the description stays hidden and the title is left
	/// unchanged.
	/// </summary>
	private void SetAttributeText(SoulStoneInfoVo soulStoneInfo) {
		m_DesProp.SetActive(false);
		SoulStoneMainConfig curMainConfig = BloodConfigManager.GetSoulStoneInfo(soulStoneInfo.stoneID, soulStoneInfo.stoneLevel);
		SoulStoneMainConfig nextMainConfig = BloodConfigManager.GetSoulStoneInfo(soulStoneInfo.stoneID, soulStoneInfo.stoneLevel + 1);
		if (curMainConfig != null) {
			if(nextMainConfig != null) {
				SetExpProgress(soulStoneInfo.stoneExp, curMainConfig.lExp);
			} else {
				SetExpProgress(0, 0);
			}

			PropPack curPropPack = null;
			PropPack nextPropPack = null;
			string curSkillName = string.Empty;
			string nextSkillName = string.Empty;
			PropPackType curPropPackType = BloodConfigManager.GetSoulStonePropInfo(soulStoneInfo.stoneID, soulStoneInfo.stoneLevel, ref curPropPack, ref curSkillName);
			PropPackType nextPropPackType = BloodConfigManager.GetSoulStonePropInfo(soulStoneInfo.stoneID, soulStoneInfo.stoneLevel + 1, ref nextPropPack, ref nextSkillName);
			if(curPropPack != null && curPropPackType == PropPackType.PROP_NORMAL) {
				if(m_LblTitle != null) {
					m_LblTitle.text = BloodTool.GetSoulStoneName(soulStoneInfo.stoneID, soulStoneInfo.stoneLevel, soulStoneInfo.stoneType);
				}
				m_DesProp.SetActive(true);
				SetStrengthPropContent(curPropPack, nextPropPack);
			}
		}
	}

	private void RefreshPanelInfo() {
		ShowSelectPanel(true);
	}

	/// <summary>
	/// Hides all rows, then fills one row per key in key order; keys past the sixth row are
	/// skipped. Each row shows the current value and the next level's value for the same key, and
	/// the arrow is hidden when there is no next level.
	/// </summary>
	private void SetStrengthPropContent(PropPack propPack, PropPack nextPack) {
		if(m_ListPropLabel == null)
			return;
		int labelCount = m_ListPropLabel.Count;
		int index = 0;
		while(index < labelCount) {
			m_ListPropLabel[index].SetActive(false);
			index++;
		}

		index = 0;
		foreach(string key in propPack.Keys) {
			if(index < labelCount && m_ListPropLabel[index] != null) {
				UILabel lblCurProp = m_ListPropLabel[index].transform.FindChild("CurProp").GetComponent<UILabel>();
				UILabel lblNextProp = m_ListPropLabel[index].transform.FindChild("NextProp").GetComponent<UILabel>();
				UISprite sprArrow = m_ListPropLabel[index].transform.FindChild("SprtArrow").GetComponent<UISprite>();
				if(lblCurProp != null) {
					lblCurProp.text = TextManager.GetUIString(key) + propPack.GetPropValue(key).ToString();
					if (nextPack != null) {
						lblNextProp.text = "+" + nextPack.GetPropValue(key);
						if(sprArrow != null)
							sprArrow.gameObject.SetActive(true);
					} else {
						lblNextProp.text = string.Empty;
						if(sprArrow != null)
							sprArrow.gameObject.SetActive(false);
					}
				}

				m_ListPropLabel[index].SetActive(true);
				index++;
			}
		}
	}

	/// <summary>
	/// Builds "[name+value]" for each key, skipping values that UtilTools.IntParse reads as 0 from
	/// their string, with 0 as the default.
	/// </summary>
	private void SetPackItemPropContent(UILabel lblCurProp, PropPack propInfo) {

		string strProp = string.Empty;
		float nValue = 0.0f;
		foreach (string key in propInfo.Keys) {
			nValue = propInfo.GetPropValue(key);
			
			if (UtilTools.IntParse(nValue.ToString(), 0) == 0)
				continue;
			
			strProp += "[" + TextManager.GetUIString(key) + "+" + nValue.ToString() + "]";
		}
		
		lblCurProp.text = strProp;
	}

	/// <summary>
	/// Returns the config's upgrade cost, or 0 when the item has no level-item config.
	/// </summary>
	private int GetSoulStoneUpgradeConsumed(string strItemId) {
		SoulStoneLevelItemConfig config = BloodConfigManager.GetSoulStoneUpgradeItemInfo(strItemId);
		if (config != null) {
			return config.nUpgradeCost;
		}

		return 0;
	}

	/// <summary>
	/// Copies the candidate's fields into slot nIndex and sets its flag; an index past the pool
	/// skips the copy, but the experience preview is recomputed either way.
	/// </summary>
	private void SelectPackItemInfo(int nIndex, PackItemInfo packItemInfo, bool bSelect=false) {
		int nLength = m_ListPackItem.Count;
		if (nIndex < nLength) {
			m_ListPackItem[nIndex].itemId = packItemInfo.itemId;
			m_ListPackItem[nIndex].index = packItemInfo.index;
			m_ListPackItem[nIndex].iconPath = packItemInfo.iconPath;
			m_ListPackItem[nIndex].quality = packItemInfo.quality;
			m_ListPackItem[nIndex].viewid = packItemInfo.viewid;
			m_ListPackItem[nIndex].itemType = packItemInfo.itemType;
			m_ListPackItem[nIndex].stackNumber = packItemInfo.stackNumber;
			m_ListPackItem[nIndex].itemCode = packItemInfo.itemCode;
			m_ListPackItem[nIndex].isSelected = bSelect;
		}

		RefreshConsumeInfo();
	}

	/// <summary>
	/// Builds a new record from the source with the given stack count and itemCode, so grid entries
	/// do not share objects with the package data.
	/// </summary>
	private PackItemInfo ClonePackItemInfo(PackItemInfo packItemInfo, int nNumber, int nIndex)
	{
		return new PackItemInfo()
		{
			itemId = packItemInfo.itemId,
			index= packItemInfo.index,
			iconPath = packItemInfo.iconPath,
			quality = packItemInfo.quality,
			viewid = packItemInfo.viewid,
			itemType = packItemInfo.itemType,
			stackNumber = nNumber,
			itemCode = nIndex
		};
	}

	/// <summary>
	/// A slot is free if it has no item id or is deselected, so deselected slots get overwritten;
	/// -1 means all ten are selected.
	/// </summary>
	private int GetFreePackItemIndex() {
		int nLength = m_ListPackItem.Count;
		for (int i = 0; i < nLength; i++) {
			if (string.IsNullOrEmpty(m_ListPackItem[i].itemId) || !m_ListPackItem[i].isSelected)
				return i;
		}

		return -1;
	}
	
	/// <summary>
	/// Resets a slot to empty strings and -1 markers; itemType and stackNumber are left as they
	/// were.
	/// </summary>
	private void ClearPackItemInfo(PackItemInfo packItemInfo) {
		packItemInfo.itemId = string.Empty;
		packItemInfo.index = -1;
		packItemInfo.iconPath = string.Empty;
		packItemInfo.quality = -1;
		packItemInfo.viewid = -1;
		packItemInfo.isSelected = false;
		packItemInfo.itemCode = -1;
	}

	/// <summary>
	/// Returns the first slot matching the four identity fields whether or not it is selected, so
	/// picking an item again reuses its old slot.
	/// </summary>
	private int ContainPackItemInfo(PackItemInfo packItemInfo) {
		int nLength = m_ListPackItem.Count;
		for (int i = 0; i < nLength; i++) {
			if (packItemInfo.viewid == m_ListPackItem[i].viewid &&
			    packItemInfo.index == m_ListPackItem[i].index &&
			    packItemInfo.itemId.Equals(m_ListPackItem[i].itemId) &&
			    packItemInfo.itemCode ==  m_ListPackItem[i].itemCode) {
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Uses the same four-field match and returns that slot's flag; with no match the entry counts
	/// as unselected.
	/// </summary>
	private bool IsSelectPackItem(PackItemInfo packItemInfo) {
		int nLength = m_ListPackItem.Count;
		for (int i = 0; i < nLength; i++) {
			if (packItemInfo.viewid == m_ListPackItem[i].viewid &&
			    packItemInfo.index == m_ListPackItem[i].index &&
			    packItemInfo.itemId.Equals(m_ListPackItem[i].itemId) &&
			    packItemInfo.itemCode ==  m_ListPackItem[i].itemCode) {
				return m_ListPackItem[i].isSelected;
			}
		}
		return false;
	}

	/// <summary>
	/// A zero length or missing blood info shows 0/0 with the bar at 0, which also keeps the
	/// division below from dividing by zero.
	/// </summary>
	private void SetExpProgress(float fCurProgress, float fLength) {
		Transform trans = m_Progress.transform.FindChild("Label");
		UILabel lblLab = trans.GetComponent<UILabel>();
		if(mBloodInfoVo == null || MathUtils.FloatZero(fLength)) {
			m_Progress.value = 0;
			lblLab.text = "0/0";
			return;
		}

		m_Progress.value = fCurProgress / fLength;
		lblLab.text = fCurProgress + "/" + fLength;
	}
}
