/*
 * Drives a mount detail panel. The constructor binds child widgets under a root object once. Each
 * OnSetCurrent call then fills one of two views: the owned view (current and next stats, plus a
 * level-up or step-up cost slot) when server ride data is given, or the not-owned view
 * (description and how to get it) when that data is null. OnClick puts the upgrade buttons through
 * a cooldown and then either sends a ride command to the server with a sub-code and the mount
 * index, or shows an alert or a link tip. OnDestroy clears every reference, so no other method may
 * run after it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HorseInfoPanel
{
	#region 变量定义
	public GameObject mRoot;
	/// <summary>
	/// Config entry for the mount on show; OnClick reads its default level and step when the player
	/// does not own the mount.
	/// </summary>
	private LocalRideVo curRideVo;
	/// <summary>
	/// Server state for the mount; null means the mount is not owned, which switches nearly every
	/// branch in this class.
	/// </summary>
	private MountsPanel.RemoteRideVo mCurRemoteRideVo;
	private GameObject hasRightPart;
	private GameObject notHasRightPart;
	private GameObject maxLevelSprite;

	private GameObject levelUpPart;
	private GameObject stepUpPart;
	private GameObject levelUpBtn;
	private GameObject level_tenUpBtn;
	private GameObject stepUpBtn;
	private UILabel mlabCurrentLvelInfo;
	private UILabel mlabNextLevelInfo;
	private UILabel levelItemName;
	private UILabel levelItemCount;
	private UILabel stepItemName;
	private UILabel stepItemCount;
	private UILabel stepUpBtnLabel;
	private UILabel nextStepPropLabel;
	private UILabel mlabInfo;
	private UILabel rideGetLabel;
	private UISprite levelQuality;
	private UISprite stepQuality;
	private UITexture stepIcon;
	private UITexture levelIcon;

	/// <summary>
	/// Interval handed to ButtonCoolTimerManager.Click; whenever Click returns false, the press is
	/// ignored.
	/// </summary>
	private float buttonClickInterval = 0.5f;
	#endregion

	#region 外部接口
	/// <summary>
	/// OnStart runs at once, so the root must already hold the child hierarchy that OnStart looks
	/// up by path.
	/// </summary>
	public HorseInfoPanel(GameObject go)
	{
		mRoot = go;
		OnStart();
	}

	/// <summary>
	/// Only drops references and destroys no GameObjects; any later call to OnSetCurrent or OnClick
	/// would dereference null.
	/// </summary>
	public void OnDestroy()
	{
		curRideVo = null;
		mCurRemoteRideVo = null;
		hasRightPart = null;
		notHasRightPart = null;
		maxLevelSprite = null;
		levelUpBtn = null;
		level_tenUpBtn = null;
		stepUpBtn = null;
		mlabCurrentLvelInfo = null;
		mlabNextLevelInfo = null;
		levelItemName = null;
		levelItemCount = null;
		stepItemName = null;
		stepItemCount = null;
		stepUpBtnLabel = null;
		nextStepPropLabel = null;
		mlabInfo = null;
		rideGetLabel = null;
		levelQuality = null;
		stepQuality = null;
		stepIcon = null;
		levelIcon = null;
		levelUpPart = null;
		stepUpPart = null;
		mRoot = null;
	}
	#endregion

	#region 内部接口
	/// <summary>
	/// Every path is relative to mRoot. With a null root this returns early and leaves all widgets
	/// null, so a later OnSetCurrent would throw at maxLevelSprite.
	/// </summary>
	private void OnStart()
	{
		if (mRoot == null)
		{
			LogSystem.LogWarning("HorseInfoPanel's mRoot is null");
			return;
		}
		hasRightPart = IView.GetChild("HasRidePart", mRoot);
		notHasRightPart = IView.GetChild("NotHasRidePart", mRoot);
		maxLevelSprite = IView.GetChild("HasRidePart/MaxLevelSprite", mRoot);

		levelUpPart = IView.GetChild("HasRidePart/LevelUp", mRoot);
		stepUpPart = IView.GetChild("HasRidePart/StepUp", mRoot);
		levelUpBtn = IView.GetChild("HasRidePart/LevelUp/LevelUpBtn", mRoot);
		level_tenUpBtn = IView.GetChild("HasRidePart/LevelUp/TenStepUpBtn", mRoot);
		stepUpBtn = IView.GetChild("HasRidePart/StepUp/StepUpBtn", mRoot);
		// The current-stats label sits outside HasRidePart because both the owned and the
		// not-owned branches of OnSetCurrent write to it.
		mlabCurrentLvelInfo = IView.GetChild<UILabel>("ThisLevelProps/LevelInfo", mRoot);
		mlabNextLevelInfo = IView.GetChild<UILabel>("HasRidePart/NextLevelProps/NextLevelInfo", mRoot);
		levelItemName = IView.GetChild<UILabel>("HasRidePart/LevelUp/Solt/ItemName", mRoot);
		levelItemCount = IView.GetChild<UILabel>("HasRidePart/LevelUp/Solt/stackNumber", mRoot);
		stepItemName = IView.GetChild<UILabel>("HasRidePart/StepUp/Solt/ItemName", mRoot);
		stepItemCount = IView.GetChild<UILabel>("HasRidePart/StepUp/Solt/stackNumber", mRoot);
		stepUpBtnLabel = IView.GetChild<UILabel>("HasRidePart/StepUp/StepUpBtn/Label", mRoot);
		nextStepPropLabel = IView.GetChild<UILabel>("HasRidePart/NextLevelProps/NextLevelProp", mRoot);

		mlabInfo = IView.GetChild<UILabel>("NotHasRidePart/DesPart/InfoLabel", mRoot);
		rideGetLabel = IView.GetChild<UILabel>("NotHasRidePart/HowGet/InfoLabel", mRoot);

		levelQuality = IView.GetChild<UISprite>("HasRidePart/LevelUp/Solt/Quality", mRoot);
		stepQuality = IView.GetChild<UISprite>("HasRidePart/StepUp/Solt/Quality", mRoot);
		levelIcon = IView.GetChild<UITexture>("HasRidePart/LevelUp/Solt/icon", mRoot);
		stepIcon = IView.GetChild<UITexture>("HasRidePart/StepUp/Solt/icon", mRoot);
	}
	#endregion

	#region 服务器数据
	/// <summary>
	/// Same as OnSetCurrent; it also serves as the first fill after construction.
	/// </summary>
	public void Init(LocalRideVo rideVo, MountsPanel.RemoteRideVo remote)
	{
		OnSetCurrent(rideVo, remote);
	}

	/// <summary>
	/// Rebuilds the panel for one mount. First it picks the cost slot (step-up, level-up or max),
	/// then it writes the stats text for whichever view the ownership state selects.
	/// </summary>
	public void OnSetCurrent(LocalRideVo rideVo, MountsPanel.RemoteRideVo remote)
	{
		// ShowMaxLevel may have turned this sprite on for a previously shown mount, so it is reset
		// before deciding again.
		maxLevelSprite.SetActive(false);
		mCurRemoteRideVo = remote;
		curRideVo = rideVo;
		int curFight = 0;
		int rideLevel = 0;
		int rideStep = 0;
		PropPack propPack = new PropPack();

		// Owned mounts use the server's level and step; otherwise the config defaults are
		// previewed.
		if (mCurRemoteRideVo != null)
		{
			rideLevel = mCurRemoteRideVo.level;
			rideStep = mCurRemoteRideVo.stepLevel;
		}
		else
		{
			rideLevel = rideVo.defaultLevel;
			rideStep = rideVo.defaultStep;
		}

		bool canLevelUp = true;
		// The next-level lookup returns null past the top of the table, which leads to
		// ShowMaxLevel. The current-level entry is expected to exist because its limitStep is read
		// directly.
		RideLevelInfo rideLevelInfo = MountManager.GetRideLevelInfoByLevel(rideLevel + 1);
		RideLevelInfo currentRideLevelInfo = MountManager.GetRideLevelInfoByLevel(rideLevel);
		RideStepInfo rideStepInfo = MountManager.GetRideStepInfoByStep(rideStep + 1);
		int limitStep = currentRideLevelInfo.limitStep;

		// The step must reach the current level's limitStep before levelling resumes. Example:
		// level 5 with limitStep 2 and step 1 shows the step-up slot, while step 2 shows the
		// level-up slot.
		if (limitStep > rideStep)
		{
			if (rideStepInfo != null)
			{
				// Clearing canLevelUp makes the next-stats preview further down use step + 1
				// instead of level + 1.
				canLevelUp = false;
				levelUpPart.SetActive(false);
				stepUpPart.SetActive(true);
				int itemHasCount = PackageDataManager.Instance.GetItemCountByItemId(rideStepInfo.consumeItem);
				int needNum = rideStepInfo.needNum;
				stepItemName.text = TextManager.GetNameString(rideStepInfo.consumeItem);
				nextStepPropLabel.text = TextManager.GetUIString("UIMount0023");
				var strCount = UtilTools.StringBuilder(new object[] { itemHasCount, "/", needNum });

				// Red count and the UI210042 button text when short of items, green count and
				// UIMount0009 otherwise; e.g. 3 held of 5 needed gives "3/5" in red.
				if (needNum > itemHasCount)
				{
					stepItemCount.text = LabelTool.RedString(strCount);
					stepUpBtnLabel.text = TextManager.GetUIString("UI210042");
				}
				else
				{
					stepItemCount.text = LabelTool.GreenString(strCount);
					stepUpBtnLabel.text = TextManager.GetUIString("UIMount0009");
				}
				ItemInfo itemInfo = ItemManager.GetItemInfo(rideStepInfo.consumeItem);
				stepQuality.spriteName = "quality" + itemInfo.iColorLevel.ToString();
				string strName = itemInfo.strPhoto;

				// The texture is reloaded only when none is set or its name differs from the
				// item's photo name, which avoids a reload on every refresh.
				bool LoadIcon = false;
				if (stepIcon.mainTexture != null)
				{
					if (!stepIcon.mainTexture.name.Equals(strName))
					{
						LoadIcon = true;
					}
				}
				else
				{
					LoadIcon = true;
				}
				if (LoadIcon)
				{
					UtilTools.SetMainTexture(stepIcon, ResourceDefine.IconItemPath + strName);
				}
			}
			else
			{
				ShowMaxLevel();
			}
		}
		else
		{
			if (rideLevelInfo != null)
			{
				levelUpPart.SetActive(true);
				stepUpPart.SetActive(false);
				canLevelUp = true;
				int itemHasCount = PackageDataManager.Instance.GetItemCountByItemId(rideLevelInfo.consumeItem);
				int needNum = rideLevelInfo.needNum;
				levelItemName.text = TextManager.GetNameString(rideLevelInfo.consumeItem);
				string strCount = UtilTools.StringBuilder(new object[] { itemHasCount, "/", needNum });
				nextStepPropLabel.text = TextManager.GetUIString("UIMount0004");

				// While the cultivation function is locked, both level buttons are hidden and the
				// count label keeps its previous text.
				if (!FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ZuoqiPeiyang))
				{
					SetTwoBtn(false);
				}
				else
				{
					SetTwoBtn(true);
					if (needNum > itemHasCount)
					{
						levelItemCount.text = LabelTool.RedString(strCount);
					}
					else
					{
						levelItemCount.text = LabelTool.GreenString(strCount);
					}
				}

				ItemInfo itemInfo = ItemManager.GetItemInfo(rideLevelInfo.consumeItem);
				levelQuality.spriteName = "quality" + itemInfo.iColorLevel.ToString();
				string strName = itemInfo.strPhoto;
					
				bool LoadIcon = false;
				if (levelIcon.mainTexture != null)
				{
					if (!levelIcon.mainTexture.name.Equals(strName))
					{
						LoadIcon = true;
					}
				}
				else
				{
					LoadIcon = true;
				}
				if (LoadIcon)
				{
					// The texture is set directly and then loaded again asynchronously; the
					// callback swaps the icon in and unloads the load handle only when a Texture
					// came back.
					UtilTools.SetMainTexture(levelIcon, ResourceDefine.IconItemPath + strName);
					ResourceManager.LoadAsset(ResourceDefine.IconItemPath + strName, delegate(VarStore args)
					{
						Texture icon = args[0] as Texture;
						if (icon != null)
						{
							levelIcon.mainTexture = icon;
							ResourceManager.UnloadAsset(args);
						}
					});

				}
			}
			else
			{
				ShowMaxLevel();
			}
		}

		// Each stat becomes one line of "name, spaces, label, value", joined by "\n" with the
		// trailing newline trimmed, so two keys give "A … x\nB … y".
		string str = string.Empty;
		string strNext = string.Empty;
		if (mCurRemoteRideVo != null)
		{
			hasRightPart.SetActive(true);
			notHasRightPart.SetActive(false);

			rideLevel = mCurRemoteRideVo.level;
			rideStep = mCurRemoteRideVo.stepLevel;
			MountManager.GetMountPropPack(rideVo.id, rideLevel, rideStep, ref propPack);
			// Blanks the label before the stat lines are built.
			mlabCurrentLvelInfo.text = str;
			foreach (string key in propPack.Keys)
			{
				str = str + TextManager.GetUIString(key) + "       " + TextManager.GetUIString("UI210026") + propPack.GetPropValue(key) + "\n";
			}
			if (str.Length > 0)
			{
				str = str.Remove(str.Length - 1, 1);
			}
			mlabCurrentLvelInfo.text = str;
			MountManager.GetFightValueByMountInfo(propPack, ref curFight);
			// A fresh pack is used so the current stats do not leak into the next-step preview.
			propPack = new PropPack();
			if (canLevelUp)
			{
				MountManager.GetMountPropPack(rideVo.id, rideLevel + 1, rideStep, ref propPack);
			}
			else
			{
				MountManager.GetMountPropPack(rideVo.id, rideLevel, rideStep + 1, ref propPack);
			}
			// If the lookup leaves the pack null, there is no next tier, so the next label mirrors
			// the current stats and the max-level state is shown.
			if (propPack == null)
			{
				mlabNextLevelInfo.text = mlabCurrentLvelInfo.text;
				ShowMaxLevel();
			}
			else
			{
				foreach (string key in propPack.Keys)
				{
					strNext = strNext + TextManager.GetUIString(key) + "       " + TextManager.GetUIString("UI210026") + propPack.GetPropValue(key) + "\n";
				}
				if (strNext.Length > 0)
				{
					strNext = strNext.Remove(strNext.Length - 1, 1);
				}
				mlabNextLevelInfo.text = strNext;
			}
		}
		else
		{
			// Not-owned view: shows description, how-to-get text and the default stats, and leaves
			// the next-level label untouched.
			hasRightPart.SetActive(false);
			notHasRightPart.SetActive(true);
			mlabInfo.text = TextManager.GetString(rideVo.rideDesc);
			rideGetLabel.text = TextManager.GetString(rideVo.getLinkDes);
			rideLevel = rideVo.defaultLevel;
			rideStep = rideVo.defaultStep;
			MountManager.GetMountPropPack(rideVo.id, rideLevel, rideStep, ref propPack);
			foreach (string key in propPack.Keys)
			{
				str = str + TextManager.GetUIString(key) + "       " + TextManager.GetUIString("UI210026") + propPack.GetPropValue(key) + "\n";
			}
			if (str.Length > 0)
			{
				str = str.Remove(str.Length - 1, 1);
			}
			mlabCurrentLvelInfo.text = str;
			MountManager.GetFightValueByMountInfo(propPack, ref curFight);
		}
	}

	/// <summary>
	/// Hides both cost slots and shows the max marker; the header text uses the level-up string in
	/// either case.
	/// </summary>
	private void ShowMaxLevel()
	{
		nextStepPropLabel.text = TextManager.GetUIString("UIMount0004");
		levelUpPart.SetActive(false);
		stepUpPart.SetActive(false);
		maxLevelSprite.SetActive(true);
	}

	/// <summary>
	/// Toggles the single and ten-times level buttons together.
	/// </summary>
	private void SetTwoBtn(bool bl)
	{
		levelUpBtn.SetActive(bl);
		level_tenUpBtn.SetActive(bl);
	}

	/// <summary>
	/// Button presses pass the cooldown first. A press on an icon's parent (the slot) opens a tip
	/// for the consumed item of the next tier, or of the current tier when no next tier exists.
	/// </summary>
	public void OnClick(GameObject sender)
	{
		if (sender == levelUpBtn)
		{
			if (!Instance.Get<ButtonCoolTimerManager>().Click(levelUpBtn, buttonClickInterval))
			{
				return;
			}
			OnClickLevelUp();
		}
		else if (sender == level_tenUpBtn)
		{
			if (!Instance.Get<ButtonCoolTimerManager>().Click(level_tenUpBtn, buttonClickInterval))
			{
				return;
			}
			OnClickTenLevelUp();
		}
		else if (sender == stepUpBtn)
		{
			if (!Instance.Get<ButtonCoolTimerManager>().Click(stepUpBtn, buttonClickInterval))
			{
				return;
			}
			OnClickStepUp();
		}
		else if (sender == levelIcon.transform.parent.gameObject)
		{
			int rideLevel = 0;
			if (mCurRemoteRideVo != null)
			{
				rideLevel = mCurRemoteRideVo.level;
			}
			else
			{
				rideLevel = curRideVo.defaultLevel;
			}
			RideLevelInfo rideLevelInfo = MountManager.GetRideLevelInfoByLevel(rideLevel + 1);
			if (rideLevelInfo == null)
			{
				rideLevelInfo = MountManager.GetRideLevelInfoByLevel(rideLevel);
			}
			ShowItemInfo(rideLevelInfo.consumeItem);
		}
		else if (sender == stepIcon.transform.parent.gameObject)
		{
			int rideStep = 0;
			if (mCurRemoteRideVo != null)
			{
				rideStep = mCurRemoteRideVo.stepLevel;
			}
			else
			{
				rideStep = curRideVo.defaultStep;
			}
			RideStepInfo rideStepInfo = MountManager.GetRideStepInfoByStep(rideStep + 1);
			if (rideStepInfo == null)
			{
				rideStepInfo = MountManager.GetRideStepInfoByStep(rideStep);
			}
			ShowItemInfo(rideStepInfo.consumeItem);
		}
	}

	/// <summary>
	/// Returns if an item tip is already open, so repeated slot clicks do not stack tips.
	/// </summary>
	private void ShowItemInfo(string itemID)
	{
		if (GUIManager.HasView<ItemTipPanel>())
		{
			return;
		}

		PackItemInfo packInfo = new PackItemInfo();
		ItemInfo itemInfo = ItemManager.GetItemInfo(itemID);
		packInfo.itemId = itemID;
		packInfo.iconPath = ResourceDefine.IconItemPath + itemInfo.strPhoto;
		packInfo.quality = itemInfo.iColorLevel;
		GUIManager.ShowView<ItemTipPanel>(packInfo);
	}

	/// <summary>
	/// Checks run in this order: owned, next level exists, enough items (otherwise a link tip to a
	/// source, or an alert when there is no link), role present, role level at least the next mount
	/// level, then sub-code 3 is sent. Example: mount level 9 with role level 9 gives 9 &lt; 10, so
	/// the alert is shown.
	/// </summary>
	private void OnClickLevelUp()
	{
		if (mCurRemoteRideVo != null)
		{
			RideLevelInfo rideLevelInfo = MountManager.GetRideLevelInfoByLevel(mCurRemoteRideVo.level + 1);
		
			if (rideLevelInfo != null)
			{
				int itemCount = PackageDataManager.Instance.GetItemCountByItemId(rideLevelInfo.consumeItem);
				int needNum = rideLevelInfo.needNum;
				if (needNum > itemCount)
				{
					LinkVo linkInfo = LinkDataManager.GetLinkByTypeAndConfigID(1, rideLevelInfo.consumeItem);

					if (linkInfo == null)
					{
						MountsPanel.Alert(TextManager.GetUIString("UI210110"));
						return;
					}
					LinkTipPanel.Show(linkInfo, levelUpBtn.transform.position, "MountsPanel", true);
				}
				else
				{
					CGameObject roleData = ObjectManager.mRole;
					if (roleData == null) return;

					int roleLevel = roleData.mLevel;

					if (roleLevel < mCurRemoteRideVo.level + 1)
					{
						MountsPanel.Alert(TextManager.GetUIString("UIMount0019"));
						return;
					}

					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, new object[] { 3, mCurRemoteRideVo.index });
				}
			}
			else
			{
				MountsPanel.Alert(TextManager.GetUIString("UIMount0015"));
			}
			
		}
		else
		{
			MountsPanel.Alert(TextManager.GetUIString("UIMount0014"));
		}
		
	}

	/// <summary>
	/// Both stat labels are expected to carry a LabelBlingEffect component.
	/// </summary>
	public void BlingEffect()
	{
		mlabCurrentLvelInfo.GetComponent<LabelBlingEffect>().PlayEffect();
		mlabNextLevelInfo.GetComponent<LabelBlingEffect>().PlayEffect();
	}

	/// <summary>
	/// The checks match OnClickLevelUp, including the item check against one level's cost, but
	/// sub-code 6 is sent.
	/// </summary>
	private void OnClickTenLevelUp()
	{
		if (mCurRemoteRideVo != null)
		{
			RideLevelInfo rideLevelInfo = MountManager.GetRideLevelInfoByLevel(mCurRemoteRideVo.level + 1);
			if (rideLevelInfo != null)
			{
				int itemCount = PackageDataManager.Instance.GetItemCountByItemId(rideLevelInfo.consumeItem);
				int needNum = rideLevelInfo.needNum;

				if (needNum > itemCount)
				{
					LinkVo linkInfo = LinkDataManager.GetLinkByTypeAndConfigID(1, rideLevelInfo.consumeItem);

					if (linkInfo == null)
					{
						MountsPanel.Alert(TextManager.GetUIString("UI210110"));
						return;
					}
					LinkTipPanel.Show(linkInfo, level_tenUpBtn.transform.position, "MountsPanel", true);
				}
				else
				{
					CGameObject roleData = ObjectManager.mRole;
					if (roleData == null) return;

					int roleLevel = roleData.mLevel;

					if (roleLevel < mCurRemoteRideVo.level + 1)
					{
						MountsPanel.Alert(TextManager.GetUIString("UIMount0019"));
						return;
					}
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, new object[] { 6, mCurRemoteRideVo.index });
				}
			}
			else
			{
				MountsPanel.Alert(TextManager.GetUIString("UIMount0015"));
			}
			
		}
		else
		{
			MountsPanel.Alert(TextManager.GetUIString("UIMount0014"));
		}
	}

	/// <summary>
	/// Unlike the level paths, there is no role-level check. A missing next step does nothing at
	/// all, and a shortage shows the link tip without a null-link alert; otherwise sub-code 4 is
	/// sent.
	/// </summary>
	private void OnClickStepUp()
	{
		if (mCurRemoteRideVo != null)
		{
			RideStepInfo rideStepInfo = MountManager.GetRideStepInfoByStep(mCurRemoteRideVo.stepLevel + 1);
			if (rideStepInfo != null)
			{
				int itemCount = PackageDataManager.Instance.GetItemCountByItemId(rideStepInfo.consumeItem);
				int needNum = rideStepInfo.needNum;

				if (needNum > itemCount)
				{
					LinkVo linkInfo = LinkDataManager.GetLinkByTypeAndConfigID(1, rideStepInfo.consumeItem);
					LinkTipPanel.Show(linkInfo, stepUpBtn.transform.position, "MountsPanel", true);
				}
				else
				{
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, new object[] { 4, mCurRemoteRideVo.index });
				}
			}
			
		}
		else
		{
			MountsPanel.Alert(TextManager.GetUIString("UIMount0017"));
		}
	}
	#endregion
}
