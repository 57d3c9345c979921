/*
 * Popup view that spends a chosen number of strengthening items on the current wing, spins an
 * arrow dial while the server decides the result, then animates the experience bar and refreshes
 * the labels. OnShow registers bag, level, battle-ability and message-613 callbacks, and OnHide
 * removes them. The strengthen button runs StartAutoStrengthenWing, which checks counts, starts
 * the spin and sends the request after a delay; the reply reaches SlowDownArrow, and when the dial
 * stops SlowDownRotate calls DisplayStrenInfo(true), which starts the AddExpEffect bar animation.
 * isRotating defers refreshes and blocks count changes while an attempt runs, and isAuto makes
 * ShowAddExp start the next attempt after each result.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

public class WingStrengthenPanel : IView
{
	private GameObject strengthenBtn;

	private GameObject autoStrenghtBtn;

	/// <summary>
	/// Rotated around its local Z axis by RotateArrow and SlowDownRotate; its final angle shows the
	/// result sector.
	/// </summary>
	private Transform pointer;

	private UILabel wingLevelLabel;

	private UILabel strenItemName;

	private UITexture strenItemIcon;

	private UISprite strenItemQuality;

	private UILabel bagItemCountLabel;

	private UILabel strenItemCount;

	private GameObject closeBtn;

	private GameObject addBtn;

	private GameObject minusBtn;

	private UISlider levelProcessBar;

	private UISprite coverSprite;

	private UILabel expLabel;

	private UILabel expAddLabel0;

	private UILabel expAddLabel1;

	private UILabel expAddLabel2;

	/// <summary>
	/// Latest battle ability read from the role; compared with m_BattleAbility, the previously seen
	/// value, to show the gain.
	/// </summary>
	private int BattleAbility;

	private int m_BattleAbility;

	private List<UILabel> wingPropList;

	/// <summary>
	/// One key is shared by the spin timer and the slow-down timer, so destroying it stops
	/// whichever is running.
	/// </summary>
	private string ARROW_ROTATE_TIMERKEY;

	/// <summary>
	/// -1 while no server result has arrived; otherwise the result, which selects a 90-degree dial
	/// sector. The value 3 is treated as failure and 1 doubles the gain.
	/// </summary>
	private int nowResult;

	private WingInfoVo curWing;

	private float arrowRotateSpeed;

	/// <summary>
	/// Minimum spin time in seconds before a received result is applied.
	/// </summary>
	private float leastRotateTime;

	/// <summary>
	/// Spin time in seconds after which the spin timer is destroyed if no result has come.
	/// </summary>
	private float maxRotateTime;

	private float originRotateSpeed;

	private float slowDownSpeed;

	private bool isRotating;

	private float rotateTime;

	/// <summary>
	/// Set after a result of 3; while true, DisplayStrenInfo and AddExpEffect leave the bar value
	/// unchanged.
	/// </summary>
	private bool isFailure;

	/// <summary>
	/// Items spent per attempt; it starts at 2 and changes only in steps of 2.
	/// </summary>
	private int itemCount;

	/// <summary>
	/// Bag count of the current strengthening item, refreshed by ShowConsumes.
	/// </summary>
	private int itemBagCount;

	/// <summary>
	/// Strengthen level taken when an attempt starts; if it differs from the current level, the
	/// attempt crossed at least one level.
	/// </summary>
	private int tempLevel;

	/// <summary>
	/// Bar fill, between 0 and 1, that AddExpEffect moves the bar toward.
	/// </summary>
	private float targetReachValue;

	private int addExp;

	/// <summary>
	/// Experience left over past the next level's needExp, carried into the following level's fill.
	/// </summary>
	private int deltaExp;

	private bool isAuto;

	private string wingAddExpTimer;

	private string mStrVipRight;

	private VIPRightDataManager mVipRightDataManager;


	public WingStrengthenPanel()
		: base("WingStrengthenPanel")
	{
		wingPropList = new List<UILabel>();
		ARROW_ROTATE_TIMERKEY = "ArrowRotateKey";
		nowResult = -1;
		leastRotateTime = 1.5f;
		maxRotateTime = 6f;
		itemCount = 2;
		wingAddExpTimer = "wingAddExpTimer";
		mStrVipRight = UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.XMLPath,
			"vip_right"
		});
		mVipRightDataManager = new VIPRightDataManager();
		base.bEarlyZ = true;
		base.isPop = true;
		base.bAdaptUIZ = true;
	}
	
	/// <summary>
	/// Reads the config name and text asset from the store before calling Collect, and parses the
	/// asset only when it is the VIP-right config requested in OnCreate.
	/// </summary>
	public override void OnConfigLoaded(VarStore store)
	{
		string configName = store[0] as string;
		TextAsset textAsset = store[1] as TextAsset;
		store.Collect();
		if (textAsset == null)
		{
			return;
		}
		if (configName == mStrVipRight)
		{
			mVipRightDataManager.ParseVIPRightData(textAsset.bytes);
		}
	}
	
	public override void OnCreate(object arge)
	{
		SetConfig(mStrVipRight);
	}
	/// <summary>
	/// Looks up the child widgets by path; only the single strengthen button is visible at first.
	/// </summary>
	public override void OnStart()
	{
		base.OnStart();
		strengthenBtn = GetChild("StrengthenPart/Btns/StrenBtn");
		autoStrenghtBtn = GetChild("StrengthenPart/Btns/AutoStrenBtn");
		autoStrenghtBtn.SetActive(false);
		pointer = GetChild("StrengthenPart/Arrow").transform;
		wingLevelLabel = GetChild<UILabel>("PropPart/LevelPart/WingLevel");
		// The five property labels are added in order, and DisplayStrenInfo fills them from index
		// 0.
		UILabel propLabel = GetChild<UILabel>("PropPart/Props/Prop1/PropLabel");
		wingPropList.Add(propLabel);
		propLabel = GetChild<UILabel>("PropPart/Props/Prop2/PropLabel");
		wingPropList.Add(propLabel);
		propLabel = GetChild<UILabel>("PropPart/Props/Prop3/PropLabel");
		wingPropList.Add(propLabel);
		propLabel = GetChild<UILabel>("PropPart/Props/Prop4/PropLabel");
		wingPropList.Add(propLabel);
		propLabel = GetChild<UILabel>("PropPart/Props/Prop5/PropLabel");
		wingPropList.Add(propLabel);
		strenItemName = GetChild<UILabel>("StrengthenPart/StrenItemSlot/ItemName");
		strenItemIcon = GetChild<UITexture>("StrengthenPart/StrenItemSlot/icon");
		strenItemQuality = GetChild<UISprite>("StrengthenPart/StrenItemSlot/Quality");
		strenItemCount = GetChild<UILabel>("StrengthenPart/stackNumber");
		closeBtn = GetChild("UIFrame/CloseButton");
		addBtn = GetChild("StrengthenPart/stackNumber/Plus");
		minusBtn = GetChild("StrengthenPart/stackNumber/Minus");
		levelProcessBar = GetChild<UISlider>("PropPart/ExpPart/ProgressBar");
		coverSprite = GetChild<UISprite>("PropPart/ExpPart/ProgressBar/Foreground1");
		expLabel = GetChild<UILabel>("PropPart/ExpPart/Exp");
		expAddLabel0 = GetChild<UILabel>("StrengthenPart/ResultLabel0");
		expAddLabel1 = GetChild<UILabel>("StrengthenPart/ResultLabel1");
		expAddLabel2 = GetChild<UILabel>("StrengthenPart/ResultLabel2");
		bagItemCountLabel = GetChild<UILabel>("StrengthenPart/StrenItemSlot/ItemCount");
		// If the config value is missing, the speed falls back to 0 and the arrow never turns,
		// because the speed is only ever multiplied.
		arrowRotateSpeed = UtilTools.FloatParse(GameConfigManager.GetConfigDataById("ArrowRoteSpeed"), 0f);
		// Kept so that each new spin and the 5x speed cap start from the configured speed.
		originRotateSpeed = arrowRotateSpeed;
		UtilTools.InstantiateUIEffectLayer(strengthenBtn.transform.parent, "UI_cbqianghua", Vector3.one * 160f, Vector3.zero, null, -1, 1);
	}
	
	public override void OnShow(object args)
	{
		base.OnShow();
		// The flag is set before curWing is checked, so it stays true until OnHide even when args
		// is not a WingInfoVo.
		WingTool.isWingStrenRunning = true;
		curWing = (args as WingInfoVo);
		if (curWing == null)
		{
			return;
		}
		PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
		WingDataManager wingDataManager = Instance.Get<WingDataManager>();
		if (wingDataManager != null)
		{
			wingDataManager.onStrengthLevelChanged.AppendCalls(OnStrengthLevelChanged);
		}
		CRoleObject mRole = ObjectManager.mRole;
		if (mRole != null)
		{
			BindPropManager.BindProp(mRole, "BattleAbility", OnBattleAbilityChanged, true);
		}
		CustomSystem.RegistCustomCallback(613, OnWingMessageCallback);
		// Passing false places the bar directly at the current fill, with no animation.
		DisplayStrenInfo(false);
	}
	/// <summary>
	/// Only clears auto mode and swaps the buttons back; a spin already in progress keeps running.
	/// </summary>
	private void StopAutoStrengthenWing()
	{
		isAuto = false;
		if (autoStrenghtBtn.activeInHierarchy)
		{
			autoStrenghtBtn.SetActive(false);
		}
		if (!strengthenBtn.activeInHierarchy)
		{
			strengthenBtn.SetActive(true);
		}
	}
	/// <summary>
	/// Called by the strengthen button and, while isAuto is set, by ShowAddExp after each result.
	/// It keeps auto mode only if no spin is running, at least 2 items are selected, the bag holds
	/// itemCount of the next level's item, and the next level is within the wing's maximum.
	/// </summary>
	private void StartAutoStrengthenWing()
	{
		if (!autoStrenghtBtn.activeInHierarchy)
		{
			autoStrenghtBtn.SetActive(true);
		}
		if (strengthenBtn.activeInHierarchy)
		{
			strengthenBtn.SetActive(false);
		}
		isAuto = true;
		if (isRotating)
		{
			StopAutoStrengthenWing();
			return;
		}
		if (itemCount < 2)
		{
			StopAutoStrengthenWing();
			SystemText.ShowNoneSystemText(TextManager.GetUIString("UIWing0056"));
			return;
		}
		// A missing config for the next level means the wing is already at its top level.
		WingStrengthenConfig strenConfigByStrenLevel = WingConfigManager.GetStrenConfigByStrenLevel(Instance.Get<WingDataManager>().wingStrenLevel + 1);
		if (strenConfigByStrenLevel != null)
		{
			int itemCountByItemId = PackageDataManager.Instance.GetItemCountByItemId(strenConfigByStrenLevel.itemID);
			if (itemCountByItemId < itemCount)
			{
				StopAutoStrengthenWing();
				SystemText.ShowNoneSystemText(TextManager.GetString("sys_info_wing_stren_failed2"));
				// Opens a link panel for the missing item at the strengthen button's position.
				WingTool.PopLinkPanel(strenConfigByStrenLevel.itemID, strengthenBtn.transform.position);
				return;
			}
			// strenMaxLevel is evaluated by Expression.Express and truncated to an int.
			int maxStrenLevel = (int)Expression.Express(curWing.strenMaxLevel);
			if (Instance.Get<WingDataManager>().wingStrenLevel + 1 <= maxStrenLevel)
			{
				// The dial starts spinning at once, and tempLevel is taken before the request so a
				// level change can be detected when the result comes back.
				DisplayStrenEffect();
				tempLevel = Instance.Get<WingDataManager>().wingStrenLevel;
				// The request is sent 2 seconds later, so the dial spins before any reply can
				// arrive.
				TimerManager.AddDelayTimer("StartAutoStrengthenWing_Key", 2f, DelaySendMsg);
				return;
			}
			StopAutoStrengthenWing();
			SystemText.ShowNoneSystemText(TextManager.GetString("sys_info_wing_stren_failed1"));
			return;
		}
		else
		{
			StopAutoStrengthenWing();
			SystemText.ShowNoneSystemText(TextManager.GetString("sys_info_wing_stren_failed1"));
		}
	}
	
	private void DelaySendMsg()
	{
		// Sends sub-command 1 with the item count; the reply comes back on message 613 and is read
		// in OnWingMessageCallback.
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[]
		{
			1,
			itemCount
		});
	}
	public override void OnClick(GameObject sender, object param)
	{
		if (sender.Equals(strengthenBtn))
		{
			StartAutoStrengthenWing();
		}
		else if (sender == autoStrenghtBtn)
		{
			StopAutoStrengthenWing();
		}
		else if (sender.Equals(closeBtn))
		{
			GUIManager.DestroyView<WingStrengthenPanel>();
		}
		else if (sender.Equals(addBtn))
		{
			if (isAuto)
			{
				StopAutoStrengthenWing();
			}
			if (isRotating)
			{
				return;
			}
			if (itemCount + 2 > itemBagCount)
			{
				SystemText.ShowNoneSystemText(TextManager.GetUIString("UIWing0055"));
				return;
			}
			int wingStrenItemMax = GetWingStrenItemMax();
			// A cap of -1 or 0 blocks any raise without a message; a positive cap is shown in the
			// refusal text.
			if (itemCount + 2 > wingStrenItemMax)
			{
				if (wingStrenItemMax > 0)
				{
					SystemText.ShowNoneSystemText(TextManager.GetString("UIWing0059", new object[]
					{
						wingStrenItemMax
					}));
				}
				return;
			}
			itemCount += 2;
			ShowAddExp();
		}
		else if (sender.Equals(minusBtn))
		{
			if (isAuto)
			{
				StopAutoStrengthenWing();
			}
			if (isRotating)
			{
				return;
			}
			// The count can never drop below 2, because 2 - 2 = 0 is rejected.
			if (itemCount - 2 <= 0)
			{
				SystemText.ShowNoneSystemText(TextManager.GetUIString("UIWing0056"));
				return;
			}
			itemCount -= 2;
			ShowAddExp();
		}
		else if (sender.Equals(strenItemName.transform.parent.gameObject))
		{
			WingStrengthenConfig strenConfigByStrenLevel = WingConfigManager.GetStrenConfigByStrenLevel(Instance.Get<WingDataManager>().wingStrenLevel + 1);
			if (strenConfigByStrenLevel != null)
			{
				WingTool.ShowItemInfo(strenConfigByStrenLevel.itemID);
			}
		}
	}
	/// <summary>
	/// Undoes everything OnShow registered and destroys both timers, so no spin or bar callback
	/// runs after the panel is hidden.
	/// </summary>
	public override void OnHide()
	{
		base.OnHide();
		WingTool.isWingStrenRunning = false;
		mVipRightDataManager.ClearVIPRightData();
		PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
		CustomSystem.UnRegistCustomCallback(613, OnWingMessageCallback);
		WingDataManager wingDataManager = Instance.Get<WingDataManager>();
		if (wingDataManager != null)
		{
			wingDataManager.onStrengthLevelChanged.RemoveCalls(OnStrengthLevelChanged);
		}
		CRoleObject mRole = ObjectManager.mRole;
		if (mRole != null)
		{
			BindPropManager.UnBindProp(mRole, "BattleAbility", OnBattleAbilityChanged);
		}
		TimerManager.DestroyTimer(ARROW_ROTATE_TIMERKEY);
		TimerManager.DestroyTimer(wingAddExpTimer);
		strengthenBtn = null;
		autoStrenghtBtn = null;
	}
	/// <summary>
	/// When the panel is destroyed, tells an open WingPanel to show its model again.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
		WingPanel view = GUIManager.GetView<WingPanel>("WingPanel");
		if (view != null)
		{
			view.ShowModel();
		}
	}

	
	/// <summary>
	/// Returns the per-attempt item cap for the role's VIP level, or -1 when there is no role, no
	/// VIP right, or the VIP level is past the list. The ValueArray is comma-separated and indexed
	/// by VIP level: "2,4,6" at VIP 1 gives 4, and at VIP 3 gives -1.
	/// </summary>
	private int GetWingStrenItemMax()
	{
		int result = -1;
		CRoleObject mRole = ObjectManager.mRole;
		if (mRole == null)
		{
			return -1;
		}
		VIPRightInfo vIPRightInfoByID = mVipRightDataManager.GetVIPRightInfoByID("wing_strengthen_once_count");
		if (vIPRightInfoByID == null)
		{
			return -1;
		}
		string[] countsByVipLevel = vIPRightInfoByID.ValueArray.Split(new char[]
		{
			","[0]
		});
		int vipLevelCount = countsByVipLevel.Length;
		if (mRole.VipLevel < vipLevelCount)
		{
			result = UtilTools.IntParse(countsByVipLevel[mRole.VipLevel], 0);
		}
		return result;
	}
	/// <summary>
	/// Refreshes the item slot, experience text, bar, level label and property list. At the top
	/// level it falls back to the current level's config. With update true it keeps the preview
	/// computed before the attempt and animates the bar through WingStrengthEffect; with false it
	/// sets the bar directly.
	/// </summary>
	private void DisplayStrenInfo(bool update = false)
	{
		WingStrengthenConfig strenConfigByStrenLevel = WingConfigManager.GetStrenConfigByStrenLevel(Instance.Get<WingDataManager>().wingStrenLevel + 1);
		if (strenConfigByStrenLevel == null)
		{
			strenConfigByStrenLevel = WingConfigManager.GetStrenConfigByStrenLevel(Instance.Get<WingDataManager>().wingStrenLevel);
		}
		ItemInfo itemInfo = ItemManager.GetItemInfo(strenConfigByStrenLevel.itemID);
		strenItemName.text = LabelTool.Quality(TextManager.GetNameString(strenConfigByStrenLevel.itemID), itemInfo.iColorLevel);
		strenItemQuality.spriteName = UtilTools.StringBuilder(new object[]
		{
			"quality",
			itemInfo.iColorLevel.ToString()
		});
		string content = itemInfo.strPhoto;
		// The icon is reloaded only when the texture name differs, so a refresh does not reload
		// the same icon.
		if (strenItemIcon.mainTexture != null)
		{
			if (strenItemIcon.mainTexture.name != content)
			{
				UtilTools.SetMainTexture(strenItemIcon, UtilTools.StringBuilder(new object[]
				{
					ResourceDefine.IconItemPath,
					content
				}));
			}
		}
		else
		{
			UtilTools.SetMainTexture(strenItemIcon, UtilTools.StringBuilder(new object[]
			{
				ResourceDefine.IconItemPath,
				content
			}));
		}
		// Runs before the experience display, so itemBagCount and, when update is false, the
		// preview are current.
		ShowConsumes(update);
		if (update)
		{
			WingStrengthenConfig strenConfigByStrenLevel2 = WingConfigManager.GetStrenConfigByStrenLevel(Instance.Get<WingDataManager>().wingStrenLevel + 1);
			if (strenConfigByStrenLevel2 == null)
			{
				expLabel.text = TextManager.GetUIString("UIWing0038");
				WingStrengthEffect();
			}
			else
			{
				expLabel.text = UtilTools.StringBuilder(new object[]
				{
					Instance.Get<WingDataManager>().wingExp,
					"/",
					strenConfigByStrenLevel2.needExp
				});
				WingStrengthEffect();
			}
		}
		else
		{
			WingStrengthenConfig strenConfigByStrenLevel3 = WingConfigManager.GetStrenConfigByStrenLevel(Instance.Get<WingDataManager>().wingStrenLevel + 1);
			if (strenConfigByStrenLevel3 == null)
			{
				expLabel.text = TextManager.GetUIString("UIWing0038");
				levelProcessBar.value = 1f;
			}
			else
			{
				expLabel.text = UtilTools.StringBuilder(new object[]
				{
					Instance.Get<WingDataManager>().wingExp,
					"/",
					strenConfigByStrenLevel3.needExp
				});
				if (!isFailure)
				{
					// Converting to float avoids integer division; wingExp 30 with needExp 120
					// gives 0.25.
					levelProcessBar.value = Instance.Get<WingDataManager>().wingExp / (float)strenConfigByStrenLevel3.needExp;
				}
			}
			DetailDisplayExp();
		}
		int maxStrenLevel = (int)Expression.Express(curWing.strenMaxLevel);
		wingLevelLabel.text = WingTool.TurnGlodYellow(UtilTools.StringBuilder(new object[]
		{
			Instance.Get<WingDataManager>().wingStrenLevel,
			"/",
			maxStrenLevel
		}));
		PropPack wingAddPackage = WingConfigManager.GetWingAddPackage(curWing);
		if (wingAddPackage != null)
		{
			int i = 0;
			foreach (string key in wingAddPackage.Keys)
			{
				string propName = key;
				// The minimum-attack entry is skipped and the maximum-attack entry is shown as
				// AttackAdd, so the pair takes a single label.
				if (propName.Equals("MinAttackAdd"))
				{
					continue;
				}
				if (propName.Equals("MaxAttackAdd"))
				{
					propName = "AttackAdd";
				}
				string valueText = string.Empty;
				if (key.Contains("Rate"))
				{
					// Rate values are stored times 100 and divided as integers, so 1550 shows as
					// "15%".
					int rateValue = (int)wingAddPackage.GetPropValue(key);
					valueText = UtilTools.StringBuilder(new object[]
					{
						rateValue / 100,
						"%"
					});
				}
				else
				{
					valueText = wingAddPackage.GetPropValue(key).ToString();
				}
				propName = TextManager.GetUIString(propName);
				string propText = TextManager.GetString("UIWing0021", new object[]
				{
					propName,
					WingTool.TurnGlodYellow(valueText)
				});
				wingPropList[i].transform.parent.gameObject.SetActive(true);
				wingPropList[i].text = propText;
				i++;
			}
			// Labels past the number of shown properties are hidden.
			for (int j = i; j < wingPropList.Count; j++)
			{
				wingPropList[j].transform.parent.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Hides the bar foreground at 0, so an empty bar shows no sliver.
	/// </summary>
	private void DetailDisplayExp()
	{
		if (levelProcessBar.value == 0f)
		{
			levelProcessBar.foregroundWidget.gameObject.SetActive(false);
		}
		else
		{
			levelProcessBar.foregroundWidget.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Starts the bar animation after a result. If the level is unchanged, it animates within the
	/// level to targetReachValue, except after a failure (3) or at the top level. If the level
	/// rose, it first fills the old level's bar and then continues into the next level.
	/// </summary>
	private void WingStrengthEffect()
	{
		if (tempLevel == Instance.Get<WingDataManager>().wingStrenLevel)
		{
			if (nowResult == 3)
			{
				return;
			}
			WingStrengthenConfig strenConfigByStrenLevel = WingConfigManager.GetStrenConfigByStrenLevel(Instance.Get<WingDataManager>().wingStrenLevel + 1);
			if (strenConfigByStrenLevel != null)
			{
				TimerManager.AddTimerRepeat(wingAddExpTimer, 0.01f, AddExpEffect, new object[]
				{
					false
				});
				return;
			}
		}
		else
		{
			WingStrengthenConfig strenConfigByStrenLevel2 = WingConfigManager.GetStrenConfigByStrenLevel(tempLevel + 1);
			if (strenConfigByStrenLevel2 != null)
			{
				TimerManager.AddTimerRepeat(wingAddExpTimer, 0.01f, AddExpEffect, new object[]
				{
					true,
					tempLevel + 1
				});
			}
		}
	}
	/// <summary>
	/// Each 0.01-second tick adds 0.02 to the bar, clamped at targetReachValue. When the target is
	/// reached with args[0] true, the level in args[1] is full, and deltaExp against the next
	/// level's needExp gives the next segment. For example, deltaExp 150 with needExp 100 gives
	/// 1.5, so the bar fills again with deltaExp 50; if the following needExp is 200, it then stops
	/// at 0.25.
	/// </summary>
	private void AddExpEffect(object[] args)
	{
		float barValue = levelProcessBar.value;
		barValue += 0.02f;
		if (barValue >= targetReachValue)
		{
			barValue = targetReachValue;
		}
		if (!isFailure)
		{
			levelProcessBar.value = barValue;
		}
		// The tick that reaches the target ends this segment's timer before any follow-up segment
		// is started under the same key.
		if (barValue >= targetReachValue)
		{
			TimerManager.DestroyTimer(wingAddExpTimer);
			bool fillToFull = (bool)args[0];
			if (fillToFull)
			{
				int level = (int)args[1];
				WingStrengthenConfig strenConfigByStrenLevel = WingConfigManager.GetStrenConfigByStrenLevel(level + 1);
				float nextFill = 0f;
				if (strenConfigByStrenLevel != null)
				{
					nextFill = deltaExp / (float)strenConfigByStrenLevel.needExp;
					deltaExp -= strenConfigByStrenLevel.needExp;
				}
				else
				{
					// No further config means the top level is reached, so the bar ends full.
					nextFill = 1f;
				}
				// The bar restarts from empty for the next level's segment.
				levelProcessBar.value = 0f;
				if (nextFill < 1f)
				{
					targetReachValue = nextFill;
					coverSprite.drawRegion = new Vector4(0f, 0f, nextFill, 1f);
					TimerManager.AddTimerRepeat(wingAddExpTimer, 0.01f, AddExpEffect, new object[]
					{
						false
					});
				}
				else if (strenConfigByStrenLevel != null)
				{
					targetReachValue = 1f;
					TimerManager.AddTimerRepeat(wingAddExpTimer, 0.01f, AddExpEffect, new object[]
					{
						true,
						level + 1
					});
				}
				else
				{
					if (!isFailure)
					{
						levelProcessBar.value = nextFill;
					}
					// Last segment: the attempt ends here, battle ability is refreshed because it
					// was ignored during the spin, and ShowAddExp may start the next auto attempt.
					isRotating = false;
					CRoleObject mRole = ObjectManager.mRole;
					if (mRole != null)
					{
						OnBattleAbilityChanged(mRole.mDataObject);
					}
					ShowAddExp();
				}
				// Property labels flash whenever a level boundary is crossed.
				DisplayBlingEffect();
			}
			else
			{
				// The bar stayed within one level, so the attempt ends without a level-up flash.
				isRotating = false;
				CRoleObject mRole2 = ObjectManager.mRole;
				if (mRole2 != null)
				{
					OnBattleAbilityChanged(mRole2.mDataObject);
				}
				ShowAddExp();
			}
		}
		DetailDisplayExp();
	}
	/// <summary>
	/// Computes the predicted gain as per-item addExp times itemCount and shows it on three labels,
	/// with the second label doubled below the top level. It also sets the preview fill and
	/// overflow. For example, wingExp 80, gain 50 and needExp 100 give 130 &gt;= 100, so fill is 1
	/// and deltaExp is 30. It ends by restarting the cycle when auto mode is on.
	/// </summary>
	private void ShowAddExp()
	{
		strenItemCount.text = itemCount.ToString();
		WingStrengthenConfig strenConfigByStrenLevel = WingConfigManager.GetStrenConfigByStrenLevel(Instance.Get<WingDataManager>().wingStrenLevel + 1);
		if (strenConfigByStrenLevel != null)
		{
			addExp = (int)(strenConfigByStrenLevel.addExp * itemCount);
			expAddLabel0.text = TextManager.GetString("UIWing0016", new object[]
			{
				addExp
			});
			expAddLabel1.text = TextManager.GetString("UIWing0017", new object[]
			{
				addExp * 2
			});
			expAddLabel2.text = TextManager.GetString("UIWing0019", new object[]
			{
				addExp
			});
			int totalExp = Instance.Get<WingDataManager>().wingExp + addExp;
			float fill = 0f;
			if (totalExp >= (float)strenConfigByStrenLevel.needExp)
			{
				fill = 1f;
				deltaExp = totalExp - strenConfigByStrenLevel.needExp;
			}
			else
			{
				fill = totalExp / (float)strenConfigByStrenLevel.needExp;
				deltaExp = 0;
			}
			targetReachValue = fill;
			// The cover sprite previews the fill this attempt would reach.
			coverSprite.drawRegion = new Vector4(0f, 0f, fill, 1f);
		}
		else
		{
			// At the top level, the current level's config is used only for the labels; no preview
			// or target is set.
			strenConfigByStrenLevel = WingConfigManager.GetStrenConfigByStrenLevel(Instance.Get<WingDataManager>().wingStrenLevel);
			addExp = (int)(strenConfigByStrenLevel.addExp * itemCount);
			expAddLabel0.text = TextManager.GetString("UIWing0016", new object[]
			{
				addExp
			});
			expAddLabel1.text = TextManager.GetString("UIWing0017", new object[]
			{
				addExp
			});
			expAddLabel2.text = TextManager.GetString("UIWing0019", new object[]
			{
				addExp
			});
		}
		if (isAuto)
		{
			StartAutoStrengthenWing();
		}
	}
	/// <summary>
	/// Only add, remove and change updates refresh the consumable display; other update types are
	/// ignored.
	/// </summary>
	public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
	{
		switch (updataType)
		{
		case UpdataType.ADD:
		case UpdataType.REMOVE:
		case UpdataType.CHANAGE:
			OnPackChange();
			break;
		}
	}
	public void OnPackChange()
	{
		// Skipped during a spin so the preview and target, which the bar animation still needs, do
		// not change mid-attempt.
		if (!isRotating)
		{
			ShowConsumes(false);
		}
	}
	private void ShowConsumes(bool update = false)
	{
		WingStrengthenConfig strenConfigByStrenLevel = WingConfigManager.GetStrenConfigByStrenLevel(Instance.Get<WingDataManager>().wingStrenLevel + 1);
		if (strenConfigByStrenLevel == null)
		{
			strenConfigByStrenLevel = WingConfigManager.GetStrenConfigByStrenLevel(Instance.Get<WingDataManager>().wingStrenLevel);
		}
		itemBagCount = PackageDataManager.Instance.GetItemCountByItemId(strenConfigByStrenLevel.itemID);
		bagItemCountLabel.text = itemBagCount.ToString();
		// With update true, ShowAddExp is not called, so targetReachValue and deltaExp keep the
		// values from before the attempt for WingStrengthEffect.
		if (!update)
		{
			ShowAddExp();
		}
	}
	/// <summary>
	/// Marks an attempt as running, clears any old result and restarts the spin from the configured
	/// speed on a repeating timer with a 0 interval.
	/// </summary>
	private void DisplayStrenEffect()
	{
		isRotating = true;
		rotateTime = 0f;
		nowResult = -1;
		arrowRotateSpeed = originRotateSpeed;
		TimerManager.AddTimerRepeat(ARROW_ROTATE_TIMERKEY, 0f, new TimerManager.TimerManagerHandler(RotateArrow));
	}
	/// <summary>
	/// Each tick speeds the arrow up by 1.265x, up to 5 times the configured speed, and turns it
	/// clockwise (a negative angle about forward). After 1.5 seconds with a known result it hands
	/// over to SlowDownArrow, and after 6 seconds it destroys its own timer.
	/// </summary>
	private void RotateArrow()
	{
		rotateTime += Time.deltaTime;
		if (rotateTime > leastRotateTime && nowResult != -1)
		{
			SlowDownArrow(nowResult);
		}
		else if (rotateTime > maxRotateTime)
		{
			TimerManager.DestroyTimer(ARROW_ROTATE_TIMERKEY);
		}
		arrowRotateSpeed *= 1.265f;
		if (arrowRotateSpeed > originRotateSpeed * 5f)
		{
			arrowRotateSpeed = originRotateSpeed * 5f;
		}
		pointer.Rotate(Vector3.forward, arrowRotateSpeed * Time.deltaTime * -1f, Space.Self);
	}
	/// <summary>
	/// The server reply can arrive before the minimum spin time; the result is then only stored,
	/// and RotateArrow calls this again once the time has passed.
	/// </summary>
	private void SlowDownArrow(int strenResult)
	{
		if (rotateTime < leastRotateTime)
		{
			nowResult = strenResult;
			return;
		}
		nowResult = strenResult;
		TimerManager.DestroyTimer(ARROW_ROTATE_TIMERKEY);
		// Result r picks a stop angle inside its sector, keeping 4 degrees from each edge, and
		// wraps negatives into 0 to 360. For example, r = 2 with a random value of 40 gives -130,
		// which becomes 230.
		float stopAngle = (float)((strenResult - 1) * 90 + UnityEngine.Random.Range(4f, 86f)) * -1f;
		if (stopAngle < 0f)
		{
			stopAngle += 360f;
		}
		// Slow-down starts from the current spin speed, so there is no jump.
		slowDownSpeed = arrowRotateSpeed;
		TimerManager.AddTimerRepeat(ARROW_ROTATE_TIMERKEY, 0f, new TimerManager.TimerManagerHandlerArgs(SlowDownRotate), new object[]
		{
			stopAngle
		});
	}
	/// <summary>
	/// Above 100 degrees per second the speed decays by 15% per tick. Below that, it tracks the
	/// clockwise angle still to go, 450 * remaining / 360, capped at 100. For example, z 300 and
	/// target 230 leave 70 degrees, giving 87.5. The dial stops within 3 degrees of the target.
	/// </summary>
	private void SlowDownRotate(params object[] args)
	{
		// The target angle arrives boxed in args and is read back through its string form.
		float targetAngle = UtilTools.FloatParse(args[0].ToString(), 0f);
		pointer.Rotate(Vector3.forward, slowDownSpeed * Time.deltaTime * -1f, Space.Self);
		float z = pointer.localEulerAngles.z;
		if (slowDownSpeed < 100f)
		{
			float remainingAngle = z - targetAngle;
			if (remainingAngle < 0f)
			{
				remainingAngle += 360f;
			}
			slowDownSpeed = 450f * remainingAngle / 360f;
			if (slowDownSpeed > 100f)
			{
				slowDownSpeed = 100f;
			}
		}
		else
		{
			slowDownSpeed *= 0.85f;
		}
		if (Mathf.Abs(targetAngle - z) < 3f)
		{
			TimerManager.DestroyTimer(ARROW_ROTATE_TIMERKEY);
			// On failure, the bar is frozen by isFailure and isRotating is cleared here, because
			// no bar animation will run to clear it; ShowAddExp then refreshes the preview and may
			// restart auto mode.
			if (nowResult == 3)
			{
				UtilTools.InstantiateUIEffect(m_UIPrefab.transform, "UI_shibai_whx", Vector3.one * 240f, Vector3.zero, 1, null);
				isRotating = false;
				isFailure = true;
				DisplayStrenInfo(true);
				ShowAddExp();
				return;
			}
			else
			{
				isFailure = false;
				// Result 1 doubles the gain. Within one level it doubles the distance still to go,
				// capped at 1: bar 0.4 with target 0.6 gives 0.8. When the level rose, the
				// overflow deltaExp is doubled instead.
				if (nowResult == 1)
				{
					if (tempLevel == Instance.Get<WingDataManager>().wingStrenLevel)
					{
						float barValue = levelProcessBar.value;
						float gain = targetReachValue - barValue;
						gain *= 2f;
						targetReachValue = barValue + gain;
						if (targetReachValue > 1f)
						{
							targetReachValue = 1f;
						}
					}
					else
					{
						deltaExp *= 2;
					}
				}
				UtilTools.InstantiateUIEffect(m_UIPrefab.transform, "UI_shengjichengong", Vector3.one * 240f, Vector3.zero, 1, null);
			}
			// For non-failure results, the bar animation started here clears isRotating when it
			// finishes.
			DisplayStrenInfo(true);
		}
	}
	private bool IsInResultRange(int result, float nowAngles)
	{
		float randomAngle = (float)((result - 1) * 90 + UnityEngine.Random.Range(0f, 90f)) * -1f;
		float sectorEndAngle = ((result - 1) * 90 + 90) * -1f;
		return nowAngles <= sectorEndAngle && nowAngles >= randomAngle;
	}
	/// <summary>
	/// Plays the flash on every property label, including hidden ones; each label must carry a
	/// LabelBlingEffect component.
	/// </summary>
	private void DisplayBlingEffect()
	{
		for (int i = 0; i < wingPropList.Count; i++)
		{
			wingPropList[i].GetComponent<LabelBlingEffect>().PlayEffect();
		}
	}
	public void OnStrengthLevelChanged(params object[] args)
	{
		// Ignored while spinning, because the end of the spin refreshes the panel itself.
		if (!isRotating)
		{
			DisplayStrenInfo(true);
		}
	}
	/// <summary>
	/// Ignored while spinning; AddExpEffect calls it once the bar finishes. The first value seen,
	/// while m_BattleAbility is still 0, is only recorded and no popup is shown.
	/// </summary>
	private void OnBattleAbilityChanged(IGameSceneObj sceneObj)
	{
		if (!isRotating)
		{
			sceneObj.QueryPropInt("BattleAbility", ref BattleAbility);
			if (m_BattleAbility != BattleAbility && m_BattleAbility > 0)
			{
				if (!GUIManager.HasView<SystemText>())
				{
					GUIManager.ShowView<SystemText>();
				}
				GUIManager.CallViewFunc<SystemText>(OnCallSystemText, new object[0]);
			}
			// m_BattleAbility is assigned only after the SystemText call has been made.
			m_BattleAbility = BattleAbility;
		}
	}
	private void OnCallSystemText(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (systemText != null)
		{
			// The gain is the new value minus the old, for example 1120 - 1000 = 120; both
			// branches pass the same arguments.
			int battleAbilityGain = BattleAbility - m_BattleAbility;
			if (battleAbilityGain > 0)
			{
				systemText.AddBattlePointText(m_BattleAbility, battleAbilityGain);
			}
			else
			{
				systemText.AddBattlePointText(m_BattleAbility, battleAbilityGain);
			}
		}
	}
	private void OnWingMessageCallback(SysUtils.VarList args)
	{
		// Index 2 holds the message type; type 1 carries the strengthen result at index 3.
		int msgType = args.GetInt(2);
		if (msgType == 1)
		{
			int strenResult = args.GetInt(3);
			SlowDownArrow(strenResult);
		}
	}
}
