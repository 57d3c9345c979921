/*
 * Runs the wing star-up tab: it lists each star's added property and skill, shows the materials
 * and strengthen level needed for the next star, and sends the star-up request. The constructor
 * binds widgets under the given root. Refresh stores the wing, grows the row list through
 * AddStarProp and then fills rows and the consume part in DisplayWingInfo. OnClick checks both
 * materials, then the strengthen level, before sending the command; clicks on a material slot show
 * that item's info. Dispose destroys the cloned rows and drops widget references.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 翅膀突破模块
/// </summary>
public class WingBreachExecutor : IWingPanelTab
{
	/// <summary>
	/// Root of the tab; every widget is looked up under it and it is shown or hidden as a whole.
	/// </summary>
	private GameObject m_prefab;
	private UILabel wingLevelLabel;
	private UILabel breakItem1Name;
	private UITexture breakItem1Icon;
	private UISprite breakItem1Quality;
	private UILabel breakItem1Count;
	private UILabel breakItem2Name;
	private UITexture breakItem2Icon;
	private UISprite breakItem2Quality;
	private UILabel breakItem2Count;
	private GameObject breakBtn;
	private GameObject breakConsumePart;
	private GameObject maxStarPart;

	private GameObject basePropObj;
	private UITable starPropTable;

	/// <summary>
	/// Wing being shown, replaced on each Refresh; every star config lookup goes through it.
	/// </summary>
	private WingInfoVo curWingVo = null;
	/// <summary>
	/// Cloned star rows where index i holds star i+1; the list only grows, and surplus rows are
	/// hidden rather than destroyed.
	/// </summary>
	private List<GameObject> starPropList = new List<GameObject>();

	public WingBreachExecutor(GameObject propTrans, WingInfoVo wingInfoVo)
	{
		// A null root is only logged; assignment and lookups still go ahead.
		if (propTrans == null)
		{
			LogSystem.LogWarning("Cast transform is null,please check StrengthenPanel prefab!");
		}

		m_prefab = propTrans;
		curWingVo = wingInfoVo;

		// Widgets are bound once; Refresh must run before the tab shows any wing data.
		OnStart();
	}

	private void OnStart()
	{
		wingLevelLabel = IView.GetChild<UILabel>("Consumes/LevelLimit", m_prefab);
		breakItem1Name = IView.GetChild<UILabel>("Consumes/StarSlot1/ItemName", m_prefab);
		breakItem1Icon = IView.GetChild<UITexture>("Consumes/StarSlot1/icon", m_prefab);
		breakItem1Quality = IView.GetChild<UISprite>("Consumes/StarSlot1/Quality", m_prefab);
		breakItem1Count = IView.GetChild<UILabel>("Consumes/StarSlot1/stackNumber", m_prefab);
		breakItem2Name = IView.GetChild<UILabel>("Consumes/StarSlot2/ItemName", m_prefab);
		breakItem2Icon = IView.GetChild<UITexture>("Consumes/StarSlot2/icon", m_prefab);
		breakItem2Quality = IView.GetChild<UISprite>("Consumes/StarSlot2/Quality", m_prefab);
		breakItem2Count = IView.GetChild<UILabel>("Consumes/StarSlot2/stackNumber", m_prefab);
		breakBtn = IView.GetChild("Consumes/SlillUpBtn", m_prefab);
		breakConsumePart = IView.GetChild("Consumes", m_prefab);
		maxStarPart = IView.GetChild("ReatchMaxStar", m_prefab);

		basePropObj = IView.GetChild("StarPropPart/BaseProp", m_prefab);
		basePropObj.SetActive(false);
		starPropTable = IView.GetChild<UITable>("StarPropPart/ScrollView/StarProps", m_prefab);
	}

	#region IWingPanelTab成员

	public void OnClick(GameObject sender, object param)
	{
		if (sender.Equals(breakBtn))
		{
			// Every branch looks up the next star's config; a null config makes the click do
			// nothing.
			WingStarConfig starConfig = WingConfigManager.GetStarConfigByStarLevel(curWingVo, curWingVo.starLevel + 1);
			if (starConfig != null)
			{
				// Material shortfall is checked first; item1's link wins when both are short, so
				// only one link panel pops.
				if (!WingDataManager.CheckStarUpConsume1(curWingVo) || !WingDataManager.CheckStarUpConsume2(curWingVo))
				{
					SystemText.ShowNoneSystemText(TextManager.GetString("sys_info_wing_penet_failed1"));
					if (!WingDataManager.CheckStarUpConsume1(curWingVo))
					{
						WingTool.PopLinkPanel(starConfig.item1ID, breakBtn.transform.position);
					}
					else if (!WingDataManager.CheckStarUpConsume2(curWingVo))
					{
						WingTool.PopLinkPanel(starConfig.item2ID, breakBtn.transform.position);
					}
				}
				else
				if (starConfig.strenLevelLimit > Instance.Get<WingDataManager>().wingStrenLevel)
				{
					SystemText.ShowNoneSystemText(TextManager.GetString("sys_info_wing_penet_failed2"));
				}
				else
				{
					// No local state changes here; the display updates only through a later
					// Refresh.
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, (int)WingSystemType.PENET_STAR, curWingVo.configID);					
				}
			}
		}
		else if (sender.Equals(breakItem1Name.transform.parent.gameObject))
		{
			WingStarConfig starConfig = WingConfigManager.GetStarConfigByStarLevel(curWingVo, curWingVo.starLevel + 1);
			if (starConfig != null)
			{
				WingTool.ShowItemInfo(starConfig.item1ID);
			}
		}
		else if (sender.Equals(breakItem2Name.transform.parent.gameObject))
		{
			WingStarConfig starConfig = WingConfigManager.GetStarConfigByStarLevel(curWingVo, curWingVo.starLevel + 1);
			if (starConfig != null)
			{
				WingTool.ShowItemInfo(starConfig.item2ID);
			}
		}
	}

	public void Refresh(WingInfoVo wingInfoVo)
	{
		curWingVo = wingInfoVo;
		// Rows must exist before DisplayWingInfo writes into them.
		AddStarProp();
		DisplayWingInfo();
	}

	public WingTool.WingTabKey GetTabType
	{
		get
		{ 
			return WingTool.WingTabKey.Wing; 
		}
	}

	public WingTool.SubTabKey GetSubTabType
	{
		get 
		{ 
			return WingTool.SubTabKey.WingBreak; 
		}
	}

	public void Dispose()
	{
		for (int i = 0; i < starPropList.Count; i++)
		{
			DestroyUtils.GameDestory(starPropList[i]);
			starPropList[i] = null;
		}
		starPropList.Clear();

		wingLevelLabel = null;
		breakItem1Name = null;
		breakItem1Icon = null;
		breakItem1Quality = null;
		breakItem1Count = null;
		breakItem2Name = null;
		breakItem2Icon = null;
		breakItem2Quality = null;
		breakItem2Count = null;
		breakBtn = null;
		breakConsumePart = null;
		maxStarPart = null;
	}

	public void JustHide()
	{
		m_prefab.SetActive(false);
	}

	#endregion

	private void AddStarProp()
	{
		// With maxStarLevel 5 and 3 rows, rows "03" and "04" are added; with 7 rows, rows 5 and 6
		// are hidden. Rows within range are not reactivated here; DisplayWingInfo sets each row's
		// state.
		if (starPropList.Count < curWingVo.maxStarLevel)
		{
			int existingCount = starPropList.Count;
			for (int i = existingCount; i < curWingVo.maxStarLevel; i++)
			{
				GameObject propObj =  UnityEngine.Object.Instantiate(basePropObj) as GameObject;
				propObj.SetActive(true);
				propObj.name = string.Format("{0:D2}", i);
				propObj.transform.parent = starPropTable.transform;
				propObj.transform.localScale = Vector3.one;
				propObj.transform.localPosition = Vector3.zero;
				starPropList.Add(propObj);
			}	
		}
		else
		{
			for (int i = curWingVo.maxStarLevel; i < starPropList.Count; i++)
			{
				starPropList[i].SetActive(false);
			}
		}
	}

	private void DisplayWingInfo()
	{
		m_prefab.SetActive(true);

		WingStarConfig starConfig = null;
		// Star i uses row i-1; the break covers a list shorter than maxStarLevel.
		for (int i = 1; i <= curWingVo.maxStarLevel; i++)
		{
			if (i > starPropList.Count)
			{ 
				break; 
			}

			UILabel propLabel = starPropList[i - 1].GetComponent<UILabel>();
			UILabel starLevelLabel = starPropList[i - 1].transform.Find("StarLevel").GetComponent<UILabel>();
			starLevelLabel.text = i.ToString();
			// Cleared so a row without a new property shows only its skill line or nothing.
			propLabel.text = string.Empty;

			PropPack starPack = WingConfigManager.GetWingStarPackage(curWingVo, i);
			if (starPack != null)
			{
				float curValue = 0;
				string showKey = string.Empty;
				// The previous star's pack (star 0 for the first) is used to show only the
				// property new at this star.
				PropPack perPack = WingConfigManager.GetWingStarPackage(curWingVo, i - 1);
				// Takes the first positive key missing from the previous pack, or the first
				// positive key when there is none; e.g. star 2 {Atk:10, Hp:50} after star 1
				// {Atk:10} shows Hp +50. curValue keeps the last value read even when no key is
				// chosen, so later checks also test showKey.
				foreach (string key in starPack.Keys)
				{
					curValue = starPack.GetPropValue(key);
					if (curValue > 0)
					{
						if (perPack != null)
						{
							if (!perPack.Keys.Contains(key))
							{
								showKey = key;
								break;
							}
						}
						else
						{
							showKey = key;
							break;
						}
					}
				}

				if (curValue > 0 && !string.IsNullOrEmpty(showKey))
				{
					starPropList[i - 1].gameObject.SetActive(true);
					string propName = TextManager.GetUIString(showKey);
					string val = string.Empty;
					// Rate values are divided by 100 before the percent sign, so 250 shows
					// "+2.5%".
					if (showKey.Contains("Rate"))
					{
						val = UtilTools.StringBuilder("+", (curValue / 100f).ToString(), "%");
					}
					else
					{
						val = UtilTools.StringBuilder("+", curValue.ToString());
					}
					
					// Stars above the current level get the UIWing0011 suffix; reached stars get
					// UIWing0051.
					if (curWingVo.starLevel < i)
					{
						propName = UtilTools.StringBuilder(propName, WingTool.TurnGlodYellow(val), TextManager.GetUIString("UIWing0011"));
					}
					else
					{
						propName = UtilTools.StringBuilder(propName, WingTool.TurnGlodYellow(val), TextManager.GetUIString("UIWing0051"));
					}
					propLabel.text = propName;
				}
				
				// 显示技能 begin
				starConfig = WingConfigManager.GetStarConfigByStarLevel(curWingVo, i);
				// A skill line is added only when the skill level differs from the previous star's
				// or there is no previous config.
				WingStarConfig beforeConfig = WingConfigManager.GetStarConfigByStarLevel(curWingVo, i - 1);
				if (starConfig != null)
				{
					bool isDiffSkill = false;
					if (beforeConfig != null)
					{
						if (starConfig.skillLevel != beforeConfig.skillLevel)
						{
							isDiffSkill = true;
						}
					}
					else
					{
						isDiffSkill = true;
					}

					if (isDiffSkill)
					{
						string skillKey = UtilTools.StringBuilder(curWingVo.SkillID, "_", starConfig.skillLevel);
						PropPack skillPack = PropManager.GetSkillDescPropPack(skillKey);
						if (skillPack == null)
						{
							// Leaves the row with whatever property text and active state were set
							// above.
							continue;
						}
						string skillStr = WingTool.GetSkillDes(TextManager.GetString(curWingVo.skillDesID), skillPack);
						if (curWingVo.starLevel < i)
						{
							skillStr = UtilTools.StringBuilder(skillStr, TextManager.GetUIString("UIWing0011"));
						}
						else
						{
							skillStr = UtilTools.StringBuilder(skillStr, TextManager.GetUIString("UIWing0051"));
						}

						// Property and skill text are joined by a newline when both exist.
						string curStr = propLabel.text.Trim();
						if (curValue > 0 && !string.IsNullOrEmpty(showKey))
						{
							curStr = UtilTools.StringBuilder(curStr, "\n");
						}
						if (!string.IsNullOrEmpty(curStr))
						{
							curStr = UtilTools.StringBuilder(curStr, skillStr);
						}
						else
						{
							curStr = skillStr;
						}

						propLabel.text = curStr;
						starPropList[i - 1].gameObject.SetActive(true);
					}
				}

				// 显示技能 end
			}
			else
			{
				// Stars without a pack have their row hidden.
				starPropList[i - 1].gameObject.SetActive(false);
			}
		}

		// Relayout after rows were shown or hidden.
		starPropTable.Reposition();

		int nextStarLevel = curWingVo.starLevel + 1;
		starConfig = WingConfigManager.GetStarConfigByStarLevel(curWingVo, nextStarLevel);
		// The consume part shows only while a next star exists; at max star, the max-star part
		// replaces it.
		if (nextStarLevel <= curWingVo.maxStarLevel)
		{
			breakConsumePart.SetActive(true);
			maxStarPart.SetActive(false);

			// The required strengthen level turns red when the current level is below it.
			if (Instance.Get<WingDataManager>().wingStrenLevel < starConfig.strenLevelLimit)
			{
				wingLevelLabel.text = LabelTool.RedString(starConfig.strenLevelLimit.ToString());
			}
			else
			{
				wingLevelLabel.text = starConfig.strenLevelLimit.ToString();
			}

			// 材料1
			ItemInfo itemInfo = ItemManager.GetItemInfo(starConfig.item1ID);
			breakItem1Name.text = LabelTool.Quality(TextManager.GetNameString(starConfig.item1ID), itemInfo.iColorLevel);
			breakItem1Quality.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel.ToString());
			string photoPath = itemInfo.strPhoto;
			int item1Count = PackageDataManager.Instance.GetItemCountByItemId(starConfig.item1ID);
			// Shown as have/need, with have in red when short, e.g. 3/5 with 3 red.
			if (item1Count >= starConfig.item1Num)
			{
				breakItem1Count.text = UtilTools.StringBuilder(item1Count, "/", starConfig.item1Num);
			}
			else
			{
				breakItem1Count.text = UtilTools.StringBuilder(LabelTool.RedString(item1Count.ToString()), "/", starConfig.item1Num);
			}
			// The icon is loaded when none is set or when the current texture's name differs from
			// the item's photo name.
			if (breakItem1Icon.mainTexture != null)
			{
				if (breakItem1Icon.mainTexture.name != photoPath) 
				{
					UtilTools.SetMainTexture(breakItem1Icon, UtilTools.StringBuilder(ResourceDefine.IconItemPath, photoPath));
				}
			}
			else
			{
				UtilTools.SetMainTexture(breakItem1Icon, UtilTools.StringBuilder(ResourceDefine.IconItemPath, photoPath));
			}

			// 材料2
			itemInfo = ItemManager.GetItemInfo(starConfig.item2ID);
			breakItem2Name.text = LabelTool.Quality(TextManager.GetNameString(starConfig.item2ID), itemInfo.iColorLevel);
			breakItem2Quality.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel.ToString());
			photoPath = itemInfo.strPhoto;
			int item2Count = PackageDataManager.Instance.GetItemCountByItemId(starConfig.item2ID);
			if (item2Count >= starConfig.item2Num)
			{
				breakItem2Count.text = UtilTools.StringBuilder(item2Count, "/", starConfig.item2Num);
			}
			else
			{
				breakItem2Count.text = UtilTools.StringBuilder(LabelTool.RedString(item2Count.ToString()), "/", starConfig.item2Num);
			}
			if (breakItem2Icon.mainTexture != null)
			{
				if (breakItem2Icon.mainTexture.name != photoPath) 
				{
					UtilTools.SetMainTexture(breakItem2Icon, UtilTools.StringBuilder(ResourceDefine.IconItemPath, photoPath));
				}
			}
			else
			{
				UtilTools.SetMainTexture(breakItem2Icon, UtilTools.StringBuilder(ResourceDefine.IconItemPath, photoPath));
			}

			// When a second material is required its slot is shown and slot 1 moves to x -130;
			// otherwise slot 2 is hidden and slot 1 moves to x -60.
			if (starConfig.item2Num > 0)
			{
				breakItem2Name.transform.parent.gameObject.SetActive(true);
				Transform item1Slot = breakItem1Name.transform.parent;
				Vector3 pos = item1Slot.localPosition;
				pos.x = -130;
				item1Slot.localPosition = pos;
			}
			else
			{
				breakItem2Name.transform.parent.gameObject.SetActive(false);
				Transform item1Slot = breakItem1Name.transform.parent;
				Vector3 pos = item1Slot.localPosition;
				pos.x = -60;
				item1Slot.localPosition = pos;
			}
		}
		else
		{
			breakConsumePart.SetActive(false);
			maxStarPart.SetActive(true);
		}
	}
}
