/*
 * Pop-up that shows boss rewards by difficulty: a tab grid holds difficulties 1 to the current
 * maximum, and an award grid lists each boss with a nested item grid. When OnShow fills the tabs,
 * drawing the row equal to nDifficulty marks it and fills the award grid. Clicking another tab
 * moves the mark and refills the awards. Each award row binds its inner grid to
 * OnGridItemAwardChange, which draws item icons and opens an item tip on click.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuidBattleAwardPanel : IView
{
	/// <summary>
	/// Chosen difficulty, 1-based; it is not reset on show, so a reopened panel keeps the last
	/// choice.
	/// </summary>
	private int nDifficulty = 1;

	private UIGridItem mSelectDiffItem;
	private UIGrid mGrid_Diff;
	private UIGrid mGrid_Award;
	private GameObject mbtnClose;

	public GuidBattleAwardPanel() : base("GuidBattleAwardPanel")
	{
		this.isPop = true;
	}

	public override void OnStart()
	{
		mGrid_Diff = GetChild<UIGrid>("diff/Grid");
		if (mGrid_Diff != null)
		{
			mGrid_Diff.BindCustomCallBack(OnGridBossDiffChange);
			mGrid_Diff.SelectItem = ClickBossDiffTabItem;
			mGrid_Diff.StartCustom();
		}
		
		mGrid_Award = GetChild<UIGrid>("award/Grid");
		if (mGrid_Award != null)
		{
			mGrid_Award.BindCustomCallBack(OnGridBossAwardChange);
			mGrid_Award.StartCustom();
		}

		mbtnClose = GetChild("UIFrame/CloseButton");
	}

	public override void OnShow()
	{
		base.OnShow ();
		int maxDiff = CrossTeamBossData.GetBossDiff();
		if (mGrid_Diff == null)
			return;

		mGrid_Diff.ClearCustomGrid();
		List<object> diffList = new List<object>();
		// For example, maxDiff 3 gives data 1, 2, 3; zero or less leaves the tabs empty.
		for (int i=1; i<=maxDiff; ++i)
		{
			diffList.Add(i);
		}
		mGrid_Diff.AddCustomDataList(diffList);
	}

	public override void OnHide()
	{
		base.OnHide ();
	}

	public override void OnClick(GameObject sender, object param)
	{
		if (sender.Equals(mbtnClose))
		{
			if (GUIManager.HasView<GuidBattleAwardPanel>())
				GUIManager.DestroyView<GuidBattleAwardPanel>();
		}
	}

	private void OnGridBossDiffChange(UIGridItem item)
	{
		if (item == null || item.mScripts == null || item.mScripts.Length == 0)
			return;

		int diff = (int)(item.oData);
		if (diff < 1)
			return;

		item.gameObject.SetActive(true);
		UILabel diffLabel = item.mScripts[0] as UILabel;
		UISprite selectSpr = item.mScripts[1] as UISprite;
		// The text key is "UIGuildPVE" plus diff + 12, so difficulty 1 looks up "UIGuildPVE13".
		string diffName = UtilTools.StringBuilder(diff + 12);
		diffLabel.text = TextManager.GetString("UIGuildPVE" + diffName);
		// Selection is restored while drawing, so each redraw of the chosen row also refills the
		// awards.
		if (diff == nDifficulty)
		{
			selectSpr.gameObject.SetActive(true);
			mSelectDiffItem = mGrid_Diff.GetItemByData(item.oData);
			ShowDiffAward(nDifficulty);
		}
		else
		{
			selectSpr.gameObject.SetActive(false);
		}
	}

	private void ClickBossDiffTabItem(int selectedItem, bool active, bool select)
	{
		if (!active || !select)
			return;

		if (mSelectDiffItem != null)
		{
			// mScripts[1] is the row's selection sprite, as set up in OnGridBossDiffChange.
			mSelectDiffItem.mScripts[1].gameObject.SetActive(false);
		}

		mSelectDiffItem = mGrid_Diff.GetSelectedGridItem();
		if (mSelectDiffItem == null)
			return;

		mSelectDiffItem.mScripts[1].gameObject.SetActive(true);

		// Turns the zero-based row into a 1-based difficulty, which matches the 1..max data order.
		nDifficulty = selectedItem + 1;
		ShowDiffAward(nDifficulty);
	}

	private void ShowDiffAward(int nDiff)
	{
		if (mGrid_Award == null)
			return;

		mGrid_Award.ClearCustomGrid();
		List<Guild_pve_boss_awardDataVo> argList = CrossTeamBossData.GetBossAwardByDiff(nDiff);
		// The grid is cleared before this check, so a difficulty with no awards shows empty.
		if (argList == null || argList.Count < 1)
			return;

		int count = argList.Count;
		for (int i = 0; i < count; ++i)
		{
			mGrid_Award.AddCustomData(argList[i]);
		}
		mGrid_Award.UpdateCustomView();
	}
	
	private void OnGridBossAwardChange(UIGridItem item)
	{
		if(item == null || item.mScripts == null || item.mScripts.Length == 0)
			return;

		Guild_pve_boss_awardDataVo awardData = (Guild_pve_boss_awardDataVo)(item.oData);
		if (awardData == null)
			return;

		item.gameObject.SetActive(true);
		UILabel bossLabel = item.mScripts[0] as UILabel;
		UIGrid gridItem = item.mScripts[1] as UIGrid;

		bossLabel.text = TextManager.GetString(awardData.BossID);

		if(gridItem != null)
		{
			// Binding happens on each draw of the row, before its items are refilled.
			gridItem.BindCustomCallBack(OnGridItemAwardChange);
			gridItem.StartCustom();
		}
		else
		{
			return;
		}

		gridItem.ClearCustomGrid();
		int count = awardData.mAwardItemlist.Count;
		for(int idx = 0; idx < count; ++idx)
		{
			gridItem.AddCustomData(awardData.mAwardItemlist[idx]);
		}
		
		gridItem.UpdateCustomView();
	}

	private void OnGridItemAwardChange(UIGridItem item)
	{
		if(item == null)
			return;

		Guild_pve_boss_awardDataVo.XmlItem itemData = item.oData as Guild_pve_boss_awardDataVo.XmlItem;
		if (itemData != null)
		{
			PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(itemData.ItemID, itemData.ItemCount);
			ItemObjectShow.SingleItemShow(info, item.transform);
			// The handler captures this row's info and replaces any earlier one; a tip opens only
			// if none is showing.
			UIEventListener.Get(item.transform.gameObject).onClick = (go) =>
			{
				if (!GUIManager.HasView<ItemTipPanel>())
					GUIManager.ShowView<ItemTipPanel>(info);
			};
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy ();
	}

}
