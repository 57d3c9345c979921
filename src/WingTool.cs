/*
 * Static helpers and constants for the wing and rune screens. It defines tab, result and open-type
 * enums and a slot layout with the wing at position 1 and eight rune slots from position 2. The
 * helpers turn prop packs into label text and star sprites, wrap text in NGUI color markup, choose
 * rune-suit thresholds, reorder rune props and open item tips. The methods share no state beyond
 * the mutable public statics such as the sprite names and isWingStrenRunning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;
public class WingTool
{
	public enum SubTabKey
	{
		WingProp,
		WingBreak,
		RuneProp,
		RuneBag,
		WingFlyUp,
		WingChoose,
		WingFlyUpMain
	}

	public enum StrenResult
	{
		/// <summary>
		/// Success values run from 0 and MAX_STREN_RESULT_NUM equals their count, 4.
		/// </summary>
		SR_NONE_RESULT = -1,
		SR_LEVEL_UP_ONE,
		SR_LEVEL_UP_DOUBLE,
		SR_LEVEL_UP_DEC_CONSUME,
		SR_LEVEL_UP_FAILTURE,
		MAX_STREN_RESULT_NUM
	}

	public enum BagEnterType
	{
		DEFAULT,
		EMPTYRUNESLOT
	}

	/// <summary>
	/// Values are explicit, so numeric order is Wing 0, Rune 1, FlyUp 2, Album 3, not declaration
	/// order.
	/// </summary>
	public enum WingTabKey
	{
		Wing,
		FlyUp = 2,
		Rune = 1,
		Album = 3
	}

	/// <summary>
	/// Numbering starts at 1, making OTHERPANEL 6.
	/// </summary>
	public enum OPENTYPE
	{
		PACKPANEL = 1,
		RUNEBAG,
		RUNEPANEL,
		JUSTVIEW,
		RUNESTREN,
		OTHERPANEL,
	}

	public const int NORMAL_RUNE_SUIT_MAX_LEVEL = 7;

	public static readonly int VIEWPORT_WING_BOX = 15;

	public static readonly string WING_SYSTEM_RECORD_NAME = "wing_system_rec";

	public static string STAR_SPRITE_NAME = "shenglixingxing";

	public static string STAR_EMPTY_SPRITE_NAME = "shenglixingxing2";

	public static string TAB_SPRITE_NAME = "yijiyeqianbtn-up";

	public static string TAB_SELECT_SPRITE_NAME = "yijiyeqianbtn-down";

	public static readonly int wingPos = 1;

	/// <summary>
	/// Static initializers run in textual order, so wingPos must stay above this line for the value
	/// to be 2.
	/// </summary>
	public static readonly int runeSlotStartPos = wingPos + 1;

	public static readonly int runeSlotCount = 8;

	public static string WING_MODEL_PROP = "WingModel";

	public static string HIDE_WING_PROP = "HideWing";

	public static string WING_FIGHT_VALUE = "WingBattleAbility";

	public static string EMPTY_SLOT_SPRITE_NAME = "+ 1";

	public static bool isWingStrenRunning = false;

	/// <summary>
	/// Does nothing unless starLevel ≤ list size; with 3 of 5 on seven sprites, 0-2 are filled, 3-4
	/// empty and 5-6 hidden. Hidden sprites are never reactivated here.
	/// </summary>
	public static void ShowStars(int starLevel, int maxLevel, ref List<UISprite> starsList)
	{
		if (starLevel <= starsList.Count)
		{
			for (int i = 0; i < starLevel; i++)
			{
				starsList[i].spriteName = WingTool.STAR_SPRITE_NAME;
			}
			for (int j = starLevel; j < maxLevel; j++)
			{
				starsList[j].spriteName = WingTool.STAR_EMPTY_SPRITE_NAME;
			}
			for (int k = maxLevel; k < starsList.Count; k++)
			{
				starsList[k].gameObject.SetActive(false);
			}
		}
	}

	public static void ShowStars(int starLevel, int maxLevel, ref UISprite[] starsList)
	{
		// Runs only when starLevel is strictly below the array length; it fills the first
		// starLevel sprites and hides all the rest.
		if (starLevel < starsList.Length)
		{
			for (int i = 0; i < starLevel; i++)
			{
				starsList[i].spriteName = WingTool.STAR_SPRITE_NAME;
			}
			for (int j = starLevel; j < starsList.Length; j++)
			{
				starsList[j].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Wraps the string in an NGUI color tag that "[-]" closes; the two helpers below do the same
	/// with other colors.
	/// </summary>
	public static string TurnGlodYellow(string str)
	{
		string result = "[F9BB02]" + str + "[-]";
		return result;
	}

	public static string GetEquipRuneColor(string str)
	{
		string result = "[99FFFF]" + str + "[-]";
		return result;
	}

	public static string GetUnEquipRuneColor(string str)
	{
		string result = "[BABABA]" + str + "[-]";
		return result;
	}

	/// <summary>
	/// Sorts the pack, renders each value in red in key order and fills {0}, {1} and so on of the
	/// format string in that order; a null pack returns an empty string.
	/// </summary>
	public static string GetSkillDes(string uistring, PropPack currentPack)
	{
		string result = string.Empty;
		if (currentPack != null)
		{
			currentPack.Sort();
			int count = currentPack.Keys.Count;
			string[] propValues = new string[count];
			int index = 0;
			using (var enumerator = currentPack.Keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					propValues[index] = LabelTool.RedString(currentPack.GetPropValue(current).ToString());
					index++;
				}
			}
			result = string.Format(uistring, propValues);
		}
		return result;
	}

	public static void PopLinkPanel(string itemID, Vector3 clickPos)
	{
		// Looks up a link of type 1 for the item; without one, no tip appears.
		LinkVo linkByTypeAndConfigID = LinkDataManager.GetLinkByTypeAndConfigID(1, itemID);
		if (linkByTypeAndConfigID == null)
		{
			return;
		}
		LinkTipPanel.Show(linkByTypeAndConfigID, clickPos, "WingPanel", false);
	}

	public static void ShowItemInfo(string itemID)
	{
		// The callback passed here sets bHideModel to false on the ItemTipPanel it receives;
		// ShowView then opens the tip with only id, icon path and quality filled.
		GUIManager.CallCreateViewFunc<ItemTipPanel>(new GUIManager.OnCallView(WingTool.OnCallCreateViewFunc), new object[0]);
		PackItemInfo packItemInfo = new PackItemInfo();
		ItemInfo itemInfo = ItemManager.GetItemInfo(itemID);
		packItemInfo.itemId = itemID;
		packItemInfo.iconPath = ResourceDefine.IconItemPath + itemInfo.strPhoto;
		packItemInfo.quality = itemInfo.iColorLevel;
		GUIManager.ShowView<ItemTipPanel>(packItemInfo);
	}

	private static void OnCallCreateViewFunc(IView pView, params object[] args)
	{
		ItemTipPanel itemTipPanel = pView as ItemTipPanel;
		if (itemTipPanel != null)
		{
			itemTipPanel.bHideModel = false;
		}
	}

	/// <summary>
	/// Fills labels in key order and stops when labels run out; unused trailing labels are hidden,
	/// as are all labels for a null pack.
	/// </summary>
	public static void DisplayProps(PropPack addPack, ref List<UILabel> propList, int colorType = -1)
	{
		int labelIndex = 0;
		if (addPack == null)
		{
			for (int i = labelIndex; i < propList.Count; i++)
			{
				propList[i].gameObject.SetActive(false);
			}
			return;
		}
		foreach (string current in addPack.Keys)
		{
			if (labelIndex >= propList.Count)
			{
				break;
			}
			// Activated before the MinAttackAdd check, so a skipped key leaves the label on until
			// the next key reuses it or the tail loop hides it.
			propList[labelIndex].gameObject.SetActive(true);
			string labelKey = current;
			// MinAttackAdd takes no label, and MaxAttackAdd is named with the "AttackAdd" string,
			// so an attack range shows as one line.
			if (!(labelKey == "MinAttackAdd"))
			{
				if (labelKey == "MaxAttackAdd")
				{
					labelKey = "AttackAdd";
				}
				string valueText = string.Empty;
				if (current.Contains("Rate"))
				{
					int rateValue = UtilTools.IntParse(addPack.GetPropValue(current).ToString(), 0);
					// Rate values are stored in hundredths of a percent and divided as integers:
					// 1550 shows "+15%".
					valueText = "+" + rateValue / 100 + "%";
				}
				else
				{
					valueText = "+" + addPack.GetPropValue(current);
				}
				if (colorType != -1)
				{
					valueText = LabelTool.Quality(valueText, colorType);
				}
				propList[labelIndex].text = TextManager.GetUIString(labelKey) + valueText;
				labelIndex++;
			}
		}
		if (labelIndex < propList.Count)
		{
			for (int j = labelIndex; j < propList.Count; j++)
			{
				propList[j].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Same walk as DisplayProps, but each label gets only the raw "+value" with no name and no
	/// Rate scaling.
	/// </summary>
	public static void DisplayPropValues(PropPack addPack, ref List<UILabel> propList, int colorType = -1)
	{
		int labelIndex = 0;
		if (addPack == null)
		{
			for (int i = labelIndex; i < propList.Count; i++)
			{
				propList[i].gameObject.SetActive(false);
			}
			return;
		}
		foreach (string current in addPack.Keys)
		{
			if (labelIndex >= propList.Count)
			{
				break;
			}
			propList[labelIndex].gameObject.SetActive(true);
			string labelKey = current;
			if (!(labelKey == "MinAttackAdd"))
			{
				if (labelKey == "MaxAttackAdd")
				{
					labelKey = "AttackAdd";
				}
				string valueText = "+" + addPack.GetPropValue(current);
				if (colorType != -1)
				{
					valueText = LabelTool.Quality(valueText, colorType);
				}
				propList[labelIndex].text = valueText;
				labelIndex++;
			}
		}
		if (labelIndex < propList.Count)
		{
			for (int j = labelIndex; j < propList.Count; j++)
			{
				propList[j].gameObject.SetActive(false);
			}
		}
	}

	public static string GetMoneyIcon(int moneyType)
	{
		// Type 1 has its own sprite; 0 and every other value fall back to the same default.
		if (moneyType == 0)
		{
			return "tongqian";
		}
		if (moneyType == 1)
		{
			return "yuanbao";
		}
		return "tongqian";
	}

	public static string GetSuitNameString(int suitType)
	{
		return "Tz" + suitType;
	}

	public static string GetSuitSkillString(string skillDesID)
	{
		return "TZ_" + skillDesID;
	}

	/// <summary>
	/// Thresholds by count: 8 or more gives 2/4/6/8, 6-7 gives 2/4/6, 4-5 gives 2/4, 2-3 gives 2,
	/// and anything lower gives an empty list.
	/// </summary>
	public static List<int> GetSuitActivateNum(int runeNum)
	{
		List<int> thresholds = new List<int>();
		if (runeNum >= 8)
		{
			thresholds.Add(2);
			thresholds.Add(4);
			thresholds.Add(6);
			thresholds.Add(8);
		}
		else if (runeNum > 5)
		{
			thresholds.Add(2);
			thresholds.Add(4);
			thresholds.Add(6);
		}
		else if (runeNum > 3)
		{
			thresholds.Add(2);
			thresholds.Add(4);
		}
		else if (runeNum > 1)
		{
			thresholds.Add(2);
		}
		return thresholds;
	}

	/// <summary>
	/// Replaces the caller's pack with a new one holding the listed keys in a fixed order; keys not
	/// listed are dropped and the original pack is left unchanged.
	/// </summary>
	public static void SortRuneProp(ref PropPack propPack)
	{
		if (propPack == null)
		{
			return;
		}
		Dictionary<string, float> propValues = new Dictionary<string, float>();
		foreach (string current in propPack.Keys)
		{
			propValues.Add(current, propPack.GetPropValue(current));
		}
		propPack = new PropPack();
		if (propValues.ContainsKey("Str"))
		{
			propPack.SetPropValue("Str", propValues["Str"]);
		}
		if (propValues.ContainsKey("Dex"))
		{
			propPack.SetPropValue("Dex", propValues["Dex"]);
		}
		if (propValues.ContainsKey("Ing"))
		{
			propPack.SetPropValue("Ing", propValues["Ing"]);
		}
		if (propValues.ContainsKey("Sta"))
		{
			propPack.SetPropValue("Sta", propValues["Sta"]);
		}
		if (propValues.ContainsKey("HPAdd"))
		{
			propPack.SetPropValue("HPAdd", propValues["HPAdd"]);
		}
		if (propValues.ContainsKey("MinAttackAdd"))
		{
			propPack.SetPropValue("MinAttackAdd", propValues["MinAttackAdd"]);
		}
		if (propValues.ContainsKey("MaxAttackAdd"))
		{
			propPack.SetPropValue("MaxAttackAdd", propValues["MaxAttackAdd"]);
		}
		if (propValues.ContainsKey("DefendAdd"))
		{
			propPack.SetPropValue("DefendAdd", propValues["DefendAdd"]);
		}
		if (propValues.ContainsKey("HitAdd"))
		{
			propPack.SetPropValue("HitAdd", propValues["HitAdd"]);
		}
		if (propValues.ContainsKey("MissAdd"))
		{
			propPack.SetPropValue("MissAdd", propValues["MissAdd"]);
		}
		if (propValues.ContainsKey("CritAdd"))
		{
			propPack.SetPropValue("CritAdd", propValues["CritAdd"]);
		}
		if (propValues.ContainsKey("TougAdd"))
		{
			propPack.SetPropValue("TougAdd", propValues["TougAdd"]);
		}
		if (propValues.ContainsKey("BreakDefend"))
		{
			propPack.SetPropValue("BreakDefend", propValues["BreakDefend"]);
		}
		if (propValues.ContainsKey("HealRate"))
		{
			propPack.SetPropValue("HealRate", propValues["HealRate"]);
		}
		if (propValues.ContainsKey("DecHurtRate"))
		{
			propPack.SetPropValue("DecHurtRate", propValues["DecHurtRate"]);
		}
	}

	public static int GetRumingPropQuality(int nRumingPropId)
	{
		string idText = nRumingPropId.ToString();
		if (!string.IsNullOrEmpty(idText))
		{
			// Quality is the id's last decimal digit: 10235 gives 5.
			return UtilTools.IntParse(idText.Substring(idText.Length - 1), 0);
		}
		return 0;
	}

	/// <summary>
	/// Converts a slot index to a rune position: index 2 gives 0 and index 9 gives 7.
	/// </summary>
	public static int GetRunePosByIndex(int nIndex)
	{
		return nIndex - WingTool.runeSlotStartPos;
	}

	public static bool IsGoldRune(int iQuality)
	{
		return iQuality == 6;
	}

	/// <summary>
	/// Passing false only switches the gradient off and leaves the stored gradient colors as they
	/// were.
	/// </summary>
	public static void SetGoldRuneColor(UILabel lbl, bool applyGradient = true)
	{
		if (applyGradient)
		{
			lbl.gradientTop = Color.red;
			lbl.gradientBottom = Color.yellow;
		}
		lbl.applyGradient = applyGradient;
	}

	public static string GetPropStr(string propName, float fPropValue)
	{
		string text = string.Empty;
		if (propName.Contains("Rate"))
		{
			// Rate values are in hundredths: 1550 shows "+15.5%" and 1500 shows "+15%". The test
			// truncates first, so fractional parts do not force a decimal.
			if ((int)fPropValue % 100 != 0)
			{
				text = TextManager.GetUIString(propName) + "+" + string.Format("{0:N1}", fPropValue / 100f) + "%";
			}
			else
			{
				text = TextManager.GetUIString(propName) + "+" + (int)(fPropValue / 100f) + "%";
			}
		}
		else
		{
			// Non-rate values are truncated, not rounded: 12.7 shows "+12".
			text = TextManager.GetUIString(propName) + "+" + (int)fPropValue;
		}
		return text;
	}
}
