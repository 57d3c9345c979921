/*
 * Shows a reward-plan popup that either lists the rewards of one server-driven activity or, for
 * panel indexes 3 and 4, shows a fixed share gift and a share button. OnShow subscribes to custom
 * message 205 and asks the server for the activity list; each reply subtype triggers the next
 * request: list, then state info (which sets mActiviID, mGameActiveType and m_StatusName), then
 * rewards. The reward reply fills the grid, whose per-row callback draws item slots and a claim or
 * share button from each reward's IsPick state. Claim results and record changes re-read those
 * states through RefData, which also drives the grid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CommonRewardPlanPanel1 : IView
{
	/// <summary>
	/// Values run 0 to 3 in declaration order.
	/// </summary>
	public enum GetAwardState
	{
		ACT_AWARD_STATE_UNKOWN,
		ACT_AWARD_STATE_CANNOT,
		ACT_AWARD_STATE_GOT,
		ACT_AWARD_STATE_CAN
	}

	private UISprite mCloseBtn;

	private UILabel mBuyBtnLabel;

	private string m_StatusName = string.Empty;

	/// <summary>
	/// Scratch list reused by RefSpNormalItem and each grid row draw; every user clears it first,
	/// so rows never share leftovers.
	/// </summary>
	private List<object> mTempReward = new List<object>();

	private PlanPanelRecord planRecord;

	private Dictionary<int, object> mActiviStateList = new Dictionary<int, object>();

	private List<object> mActiviStateDatas = new List<object>();

	private Dictionary<int, object> mActiviRewardList = new Dictionary<int, object>();

	private List<object> mActiviRewardDatas = new List<object>();

	private List<object> mActiviRewardDatas1 = new List<object>();

	private List<object> mActiviRewardDatas2 = new List<object>();

	private List<object> mActiviRewardDatas3 = new List<object>();

	/// <summary>
	/// Never reassigned in this class, so the `mActiviType == 1` checks always pass.
	/// </summary>
	private int mActiviType = 1;

	private UIGrid mNormalView;

	private GameObject m_pan1;

	private GameObject m_pan2;

	/// <summary>
	/// Name labels for the six gift slots of the share view, indexed like "GameSlot0" to
	/// "GameSlot5".
	/// </summary>
	private UILabel[] mItem = new UILabel[6];

	private UIButton btnShare;

	/// <summary>
	/// Panel index set by OpnePanel; it chooses the share view (3 or 4) and filters rewards whose
	/// LockNum equals it.
	/// </summary>
	private int m_index;

	/// <summary>
	/// Activity id taken from the list reply and used in later requests and record lookups.
	/// </summary>
	private int mActiviID;

	/// <summary>
	/// Activity type from the state-info reply; 29 hides reward slots and 32 enables share-or-claim
	/// buttons and record-driven refresh.
	/// </summary>
	private int mGameActiveType;

	public CommonRewardPlanPanel1()
		: base("CommonRewardPlanPanel1")
	{
		// Window settings go to the base view; the mask is sized 1010 by 570.
		uiFlag = 3;
		bBlur = true;
		isPop = true;
		isHideMainView = true;
		bEarlyZ = true;
		Vector3 maskSize = Vector3.zero;
		maskSize.x = 1010f;
		maskSize.y = 570f;
		base.maskSize = maskSize;
	}

	public override void OnCreate(object arge)
	{
		// The background texture path contains the language version, so each language build loads
		// its own image.
		SetTexture(UtilTools.StringBuilder("Textures/Interface/", Language.LanguageVersion.ToString(), "/BackGrounds/", "yiyuanlibaobeijing"));
	}

	public override void OnStart()
	{
		mCloseBtn = GetChild<UISprite>("UIFrame/CloseButton");
		mNormalView = GetChild<UIGrid>("ActiviStatePanel/ActiviStateType1/Panel/Grid");
		mNormalView.enabled = true;
		// Both grid callbacks must be bound before StartCustom so each row is drawn and its
		// sub-items route clicks here.
		mNormalView.BindCustomCallBack(delegate(UIGridItem item)
		{
			UpdateActiviNormalItem(item);
		});
		mNormalView.fnonClickSubItem = delegate(UIGridItem item, GameObject subItem)
		{
			ClickActiviNormalItem(item, subItem);
		};
		mNormalView.StartCustom();
		m_pan1 = GetChild("ActiviStatePanel");
		m_pan2 = GetChild("Item");
		btnShare = GetChild<UIButton>("Item/BuyBtn");
		btnShare.gameObject.SetActive(false);
		mItem[0] = GetChild<UILabel>("Item/Title0");
		mItem[1] = GetChild<UILabel>("Item/Title1");
		mItem[2] = GetChild<UILabel>("Item/Title2");
		mItem[3] = GetChild<UILabel>("Item/Title3");
		mItem[4] = GetChild<UILabel>("Item/Title4");
		mItem[5] = GetChild<UILabel>("Item/Title5");
	}

	/// <summary>
	/// Index 3 or 4 shows the static share view with config gifts and the share button; any other
	/// index shows the activity list.
	/// </summary>
	public void OpnePanel(int index)
	{
		m_index = index;
		if (m_index == 4 || m_index == 3)
		{
			m_pan1.SetActive(false);
			m_pan2.SetActive(true);
			btnShare.gameObject.SetActive(true);
			RefSpNormalItem();
		}
		else
		{
			m_pan1.SetActive(true);
			m_pan2.SetActive(false);
			btnShare.gameObject.SetActive(false);
		}
	}

	public override void OnShow()
	{
		base.OnShow();
		itemRecord.RegistCallback(OnPlanChanged);
		CustomSystem.RegistCustomCallback(205, RespondActivityListen);
		// Subtype 0 starts the request chain answered in RespondActivityListen.
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 0, 4);
	}

	public override void OnHide()
	{
		base.OnHide();
		mActiviID = 0;
		itemRecord.UnRegistCallback(OnPlanChanged);
		m_index = 0;
		// Unregistering here pairs with OnShow, so a hidden panel gets no more replies or record
		// callbacks.
		CustomSystem.UnRegistCustomCallback(205, RespondActivityListen);
		mActiviStateList.Clear();
		mActiviRewardDatas.Clear();
		mActiviRewardDatas1.Clear();
		mActiviRewardDatas2.Clear();
		mActiviRewardDatas3.Clear();
		mActiviStateDatas.Clear();
		mActiviRewardList.Clear();
		mNormalView = null;
	}

	public override void OnDestroy()
	{
		mCloseBtn = null;
		mActiviID = 0;
		m_index = 0;
		if (mActiviStateList != null)
		{
			mActiviStateList.Clear();
		}
		if (mActiviRewardList != null)
		{
			mActiviRewardList.Clear();
		}
		if (mActiviStateDatas != null)
		{
			mActiviStateDatas.Clear();
		}
		if (mActiviRewardDatas != null)
		{
			mActiviRewardDatas.Clear();
		}
		if (mActiviRewardDatas1 != null)
		{
			mActiviRewardDatas1.Clear();
		}
		if (mActiviRewardDatas2 != null)
		{
			mActiviRewardDatas2.Clear();
		}
		if (mActiviRewardDatas3 != null)
		{
			mActiviRewardDatas3.Clear();
		}
		base.OnDestroy();
	}

	public override void OnClick(GameObject sender, object param)
	{
		if (sender == mCloseBtn.gameObject)
		{
			GUIManager.DestroyView<CommonRewardPlanPanel1>();
		}
		else if (sender == btnShare.gameObject)
		{
			// The share message carries m_index, which here is 3 or 4 because the button is only
			// shown in that view.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACEBOOK_SHARE, 1, m_index);
			SnailPluginsUtils.getInstance.ShareFaceBookLevel(Config.FaceBook_Share_strTitle, Config.FaceBook_Share_strContent, Config.FaceBook_Share_imageUrl, Config.FaceBook_Share_contentUrl);
			GUIManager.DestroyView<CommonRewardPlanPanel1>();
		}
	}

	private void ClickItem(GameObject sender)
	{
	}

	public void ClickActiviStateBtnItem()
	{
		// Subtype 1 asks for state info of mActiviID; ShowActiviStateInfo handles the reply.
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 1, mActiviID);
	}

	/// <summary>
	/// Draws one item into a row's "Icon" child and colors label script 3 by quality: 0 to 5 get
	/// their own color, anything else white.
	/// </summary>
	public static void ShowItems(PackItemInfo info, UIGridItem item)
	{
		Transform icon = item.transform.FindChild("Icon");
		if (!(icon == null))
		{
			ItemObjectShow.SingleItemShow(info, icon, 0, null, false, 0f, 0f);
			UILabel nameLabel = item.mScripts[3] as UILabel;
			if (nameLabel != null)
			{
				switch (info.quality)
				{
				case 0:
					nameLabel.color = Color.white;
					break;
				case 1:
					nameLabel.color = new Color(0.42f, 0.84f, 0f);
					break;
				case 2:
					nameLabel.color = new Color(0.067f, 0.533f, 1f);
					break;
				case 3:
					nameLabel.color = new Color(0.5f, 0f, 0.5f);
					break;
				case 4:
					nameLabel.color = new Color(1f, 0.38f, 0f);
					break;
				case 5:
					nameLabel.color = new Color(1f, 0.75f, 0f);
					break;
				default:
					nameLabel.color = Color.white;
					break;
				}
				nameLabel.text = TextManager.GetNameString(info.itemId);
			}
		}
	}

	/// <summary>
	/// Gift config strings hold id and number pairs split on ',' or ':'; "A:2,B:5" gives tokens
	/// [A,2,B,5], so two items. An odd trailing token is ignored, and an id without item info is
	/// still added with only its Id.
	/// </summary>
	private void RefSpNormalItem()
	{
		mTempReward.Clear();
		string[] giftTokens;
		if (m_index == 4)
		{
			giftTokens = Config.share_Gift_1.Split(',', ':');
		}
		else if (m_index == 3)
		{
			giftTokens = Config.share_Gift_2.Split(',', ':');
		}
		else
		{
			giftTokens = Config.share_Gift_2.Split(',', ':');
		}
		for (int i = 0; i < giftTokens.Length / 2; i++)
		{
			ActiviRewardItem rewardItem = new ActiviRewardItem();
			rewardItem.Id = giftTokens[i * 2];
			ItemInfo itemInfo = UtilsProp.GetItemInfo(rewardItem.Id);
			if (itemInfo != null)
			{
				rewardItem.itemId = rewardItem.Id;
				// For equipment ids the number is the quality; for other items it is the stack
				// count and quality comes from the item's color level.
				if (rewardItem.Id.Contains("Equip"))
				{
					rewardItem.quality = UtilTools.IntParse(giftTokens[i * 2 + 1]);
				}
				else
				{
					rewardItem.stackNumber = UtilTools.IntParse(giftTokens[i * 2 + 1]);
					rewardItem.quality = itemInfo.iColorLevel;
				}
				rewardItem.iconPath = UtilsProp.GetItemIconPath(itemInfo);
			}
			mTempReward.Add(rewardItem);
		}
		if (mTempReward.Count <= 0)
		{
			return;
		}
		// Six slots are filled in order; slots past the gift count are hidden with their labels.
		for (int j = 0; j < 6; j++)
		{
			Transform slot = m_pan2.transform.FindChild("GameSlot" + j);
			if (slot != null)
			{
				if (j < mTempReward.Count)
				{
					ActiviRewardItem activiRewardItem = mTempReward[j] as ActiviRewardItem;
					if (activiRewardItem != null)
					{
						ItemObjectShow.SingleItemShow(activiRewardItem, slot, 0, null, false, 0f, 0f);
						mItem[j].text = TextManager.GetNameString(activiRewardItem.Id);
						slot.gameObject.SetActive(true);
						mItem[j].gameObject.SetActive(true);
					}
					else
					{
						slot.gameObject.SetActive(false);
						mItem[j].gameObject.SetActive(false);
					}
				}
				else
				{
					slot.gameObject.SetActive(false);
					mItem[j].gameObject.SetActive(false);
				}
			}
			else
			{
				slot.gameObject.SetActive(false);
				mItem[j].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Row layout by script index: 0 to 5 slot labels, 6 button, 7 title, 8 button label, 9
	/// description. The reward's ItemId string is parsed like the config gifts before the slots are
	/// drawn.
	/// </summary>
	private void UpdateActiviNormalItem(UIGridItem item)
	{
		if (!(item == null) && item.mScripts != null && item.oData != null)
		{
			ActiviRewardInfo activiRewardInfo = item.oData as ActiviRewardInfo;
			mTempReward.Clear();
			if (activiRewardInfo.ItemId != string.Empty)
			{
				string[] itemTokens = activiRewardInfo.ItemId.Split(',', ':');
				for (int i = 0; i < itemTokens.Length / 2; i++)
				{
					ActiviRewardItem activiRewardItem = new ActiviRewardItem();
					activiRewardItem.Id = itemTokens[i * 2];
					ItemInfo itemInfo = UtilsProp.GetItemInfo(activiRewardItem.Id);
					if (itemInfo != null)
					{
						activiRewardItem.itemId = activiRewardItem.Id;
						if (activiRewardItem.Id.Contains("Equip"))
						{
							activiRewardItem.quality = UtilTools.IntParse(itemTokens[i * 2 + 1]);
						}
						else
						{
							activiRewardItem.stackNumber = UtilTools.IntParse(itemTokens[i * 2 + 1]);
							activiRewardItem.quality = itemInfo.iColorLevel;
						}
						activiRewardItem.iconPath = UtilsProp.GetItemIconPath(itemInfo);
					}
					mTempReward.Add(activiRewardItem);
				}
			}
			if (mTempReward.Count > 0)
			{
				// Type 29 hides all six slots even when rewards exist.
				if (mGameActiveType == 29)
				{
					for (int j = 0; j < 6; j++)
					{
						Transform slot = item.transform.FindChild("GameSlot" + j);
						UILabel slotLabel = item.mScripts[j] as UILabel;
						if (slot != null)
						{
							slot.gameObject.SetActive(false);
							slotLabel.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					for (int k = 0; k < 6; k++)
					{
						Transform slot = item.transform.FindChild("GameSlot" + k);
						UILabel slotLabel = item.mScripts[k] as UILabel;
						if (slot != null)
						{
							if (k < mTempReward.Count)
							{
								ActiviRewardItem slotReward = mTempReward[k] as ActiviRewardItem;
								if (slotReward != null)
								{
									ItemObjectShow.SingleItemShow(slotReward, slot, 0, null, false, 0f, 0f);
									slotLabel.text = TextManager.GetNameString(slotReward.Id);
								}
								slot.gameObject.SetActive(true);
								slotLabel.gameObject.SetActive(true);
							}
							else
							{
								slot.gameObject.SetActive(false);
								slotLabel.gameObject.SetActive(false);
							}
						}
						else
						{
							slot.gameObject.SetActive(false);
							slotLabel.gameObject.SetActive(false);
						}
					}
				}
			}
			UIButton buyButton = item.mScripts[6] as UIButton;
			UILabel buyLabel = item.mScripts[8] as UILabel;
			UILabel titleLabel = item.mScripts[7] as UILabel;
			UILabel descLabel = item.mScripts[9] as UILabel;
			int isPick = activiRewardInfo.IsPick;
			// For type 32, state 3 and state 1 both enable the button with different captions, and
			// state 2 disables it. Other states change nothing, so a reused row keeps its old
			// texts.
			if (mGameActiveType == 32)
			{
				if (isPick == 3)
				{
					buyButton.isEnabled = true;
					buyLabel.text = TextManager.GetUIString("UI110003");
					// The title gets the status name from the state-info reply appended in yellow
					// parentheses, when one was sent.
					if (m_StatusName != string.Empty)
					{
						titleLabel.text = activiRewardInfo.Name + LabelTool.YellowString("(" + m_StatusName + ")");
					}
					else
					{
						titleLabel.text = activiRewardInfo.Name;
					}
				}
				else if (isPick == 1)
				{
					buyButton.isEnabled = true;
					buyLabel.text = TextManager.GetUIString("UIFB008");
					if (m_StatusName != string.Empty)
					{
						titleLabel.text = activiRewardInfo.Name + LabelTool.YellowString("(" + m_StatusName + ")");
					}
					else
					{
						titleLabel.text = activiRewardInfo.Name;
					}
				}
				else if (isPick == 2)
				{
					buyButton.isEnabled = false;
					buyLabel.text = TextManager.GetUIString("UI110004");
					titleLabel.text = activiRewardInfo.Name;
				}
			}
			else
			{
				// For other types only state 3 enables the button; states 1 and 2 only set
				// captions.
				descLabel.text = string.Empty;
				if (isPick == 3)
				{
					buyButton.isEnabled = true;
					buyLabel.text = TextManager.GetUIString("UI110003");
					if (m_StatusName != string.Empty)
					{
						titleLabel.text = activiRewardInfo.Name + LabelTool.YellowString("(" + m_StatusName + ")");
					}
					else
					{
						titleLabel.text = activiRewardInfo.Name;
					}
				}
				else
				{
					buyButton.isEnabled = false;
					if (isPick == 1)
					{
						buyLabel.text = TextManager.GetUIString("UI110003");
						if (m_StatusName != string.Empty)
						{
							titleLabel.text = activiRewardInfo.Name + LabelTool.YellowString("(" + m_StatusName + ")");
						}
						else
						{
							titleLabel.text = activiRewardInfo.Name;
						}
					}
					else if (isPick == 2)
					{
						buyLabel.text = TextManager.GetUIString("UI110004");
						titleLabel.text = activiRewardInfo.Name;
					}
				}
			}
		}
	}

	/// <summary>
	/// The button sends a claim (subtype 3 with activity and reward ids). For type 32 with state 1
	/// it shares and closes the panel instead; the Russia language build uses a different share
	/// call.
	/// </summary>
	public void ClickActiviNormalItem(UIGridItem item, GameObject subItem)
	{
		ActiviRewardInfo activiRewardInfo = item.oData as ActiviRewardInfo;
		int isPick = activiRewardInfo.IsPick;
		if (subItem.name == "BuyBtn")
		{
			if (activiRewardInfo == null)
			{
				return;
			}
			if (mGameActiveType == 32)
			{
				if (isPick == 3)
				{
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 3, mActiviID, activiRewardInfo.Id);
				}
				else if (isPick == 1)
				{
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACEBOOK_SHARE, 1, m_index);
					if (Language.LanguageVersion == Language.LanguageType.Russia)
					{
						SnailPluginsUtils.getInstance.ShareVK(Config.VK_Share_strTitle, Config.VK_Share_strContent, Config.VK_Share_imageUrl, Config.VK_Share_contentUrl);
					}
					else
					{
						SnailPluginsUtils.getInstance.ShareFaceBookLevel(Config.FaceBook_Share_strTitle, Config.FaceBook_Share_strContent, Config.FaceBook_Share_imageUrl, Config.FaceBook_Share_contentUrl);
					}
					GUIManager.DestroyView<CommonRewardPlanPanel1>();
				}
			}
			else
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 3, mActiviID, activiRewardInfo.Id);
			}
		}
		else
		{
			if (!subItem.name.StartsWith("GameSlot"))
			{
				return;
			}
			// "GameSlot" is 8 characters, so "GameSlot2" becomes 2; a failed parse gives 0.
			int slotIndex = UtilTools.IntParse(subItem.name.Remove(0, 8), 0);
			if (!(activiRewardInfo.ItemId != string.Empty))
			{
				return;
			}
			string[] itemTokens = activiRewardInfo.ItemId.Split(',', ':');
			// Items are rebuilt in the same order as drawn, and the loop stops at the clicked slot
			// to open its tip through AwardPanel.
			for (int i = 0; i < itemTokens.Length / 2; i++)
			{
				ActiviRewardItem activiRewardItem = new ActiviRewardItem();
				activiRewardItem.Id = itemTokens[i * 2];
				ItemInfo itemInfo = UtilsProp.GetItemInfo(activiRewardItem.Id);
				if (itemInfo != null)
				{
					activiRewardItem.itemId = activiRewardItem.Id;
					if (activiRewardItem.Id.Contains("Equip"))
					{
						activiRewardItem.quality = UtilTools.IntParse(itemTokens[i * 2 + 1]);
					}
					else
					{
						activiRewardItem.stackNumber = UtilTools.IntParse(itemTokens[i * 2 + 1]);
						activiRewardItem.quality = itemInfo.iColorLevel;
					}
					activiRewardItem.iconPath = UtilsProp.GetItemIconPath(itemInfo);
				}
				if (slotIndex == i)
				{
					PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(activiRewardItem.itemId, activiRewardItem.quality);
					if (packItemInfo != null)
					{
						AwardPanel.ClickItem(packItemInfo);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Fields 0 and 1 are skipped; field 2 is the subtype, and each handler reads from index 3.
	/// </summary>
	private void RespondActivityListen(SysUtils.VarList args)
	{
		int p = 2;
		int subType = args.GetInt(p++);
		if (subType == 0)
		{
			ShowActiviStateList(p, args);
		}
		else if (subType == 1)
		{
			ShowActiviStateInfo(p, args);
		}
		else if (subType == 2)
		{
			ShowActiviRewardInfo(p, args);
		}
		else if (subType == 3)
		{
			ShowActiviRewardResult(p, args);
		}
	}

	private void ShowActiviRewardResult(int p, SysUtils.VarList args)
	{
		// Two fields after the subtype are skipped before the result; only result 1 refreshes the
		// states.
		p++;
		p++;
		int result = args.GetInt(p++);
		if (result == 1)
		{
			if (mActiviType == 1)
			{
				RefData();
			}
		}
	}

	/// <summary>
	/// Ascending order by reward Id, used by List.Sort; equal ids compare as 0.
	/// </summary>
	private int IsShowRankList(object x, object y)
	{
		ActiviRewardInfo rewardX = (ActiviRewardInfo)x;
		ActiviRewardInfo rewardY = (ActiviRewardInfo)y;
		if (rewardX.Id < rewardY.Id)
		{
			return -1;
		}
		if (rewardX.Id > rewardY.Id)
		{
			return 1;
		}
		return 0;
	}

	private void ShowActiviStateList(int p, SysUtils.VarList args)
	{
		// Starting at p + 2 skips two fields: with p = 3, the id is read from index 5.
		int index = p + 1;
		index++;
		mActiviStateDatas.Clear();
		mActiviStateList.Clear();
		ActiviStateList activiStateList = new ActiviStateList();
		activiStateList.Id = args.GetInt(index++);
		// Only these five language builds run the name through ResolveMoreLanguage; the others
		// show the raw string.
		if (Language.LanguageVersion == Language.LanguageType.NorthAmerica || Language.LanguageVersion == Language.LanguageType.Russia || Language.LanguageVersion == Language.LanguageType.China || Language.LanguageVersion == Language.LanguageType.Thailand || Language.LanguageVersion == Language.LanguageType.Indonesia)
		{
			activiStateList.Name = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetWideStr(index++));
		}
		else
		{
			activiStateList.Name = args.GetWideStr(index++);
		}
		activiStateList.icon = PlanDataManager.GetActiveIcon((PlanDataManager.ActBaseType)args.GetInt(index++));
		activiStateList.ActiviType = args.GetInt(index++);
		// The built entry is not stored; only its id is kept, and it feeds the state-info request.
		mActiviID = activiStateList.Id;
		ClickActiviStateBtnItem();
	}

	private void ShowActiviStateInfo(int p, SysUtils.VarList args)
	{
		ActiviStateInfo activiStateInfo = new ActiviStateInfo();
		activiStateInfo.Id = args.GetInt(p++);
		activiStateInfo.activeType = (PlanDataManager.ActBaseType)args.GetInt(p++);
		// The type field sets mGameActiveType, which changes how rows draw and how buttons react.
		mGameActiveType = args.GetInt(p++);
		activiStateInfo.Type = mGameActiveType;
		// One field after the type is skipped.
		p++;
		activiStateInfo.IsAuto = args.GetInt(p++);
		activiStateInfo.Status = args.GetInt(p++);
		if (Language.LanguageVersion == Language.LanguageType.NorthAmerica || Language.LanguageVersion == Language.LanguageType.Russia || Language.LanguageVersion == Language.LanguageType.China || Language.LanguageVersion == Language.LanguageType.Thailand || Language.LanguageVersion == Language.LanguageType.Indonesia)
		{
			activiStateInfo.Name = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetString(p++));
			activiStateInfo.Counter = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetString(p++));
		}
		else
		{
			activiStateInfo.Name = args.GetString(p++);
			activiStateInfo.Counter = args.GetString(p++);
		}
		activiStateInfo.StartYear = args.GetInt(p++);
		activiStateInfo.StarMonth = args.GetInt(p++);
		activiStateInfo.StartDay = args.GetInt(p++);
		activiStateInfo.StarHour = args.GetInt(p++);
		activiStateInfo.StarMins = args.GetInt(p++);
		activiStateInfo.EndYear = args.GetInt(p++);
		activiStateInfo.EndMonth = args.GetInt(p++);
		activiStateInfo.EndDay = args.GetInt(p++);
		activiStateInfo.EndHour = args.GetInt(p++);
		activiStateInfo.EndMins = args.GetInt(p++);
		m_StatusName = string.Empty;
		// Wide string appended to titles of claimable and shareable rows; the request below then
		// asks for rewards.
		m_StatusName = args.GetWideStr(p++);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 2, mActiviID);
	}

	private void ActiveCountDwonPrompt(int count, params object[] args)
	{
		if (args == null)
		{
			return;
		}
		ActiviStateInfo activiStateInfo = args[0] as ActiviStateInfo;
		if (activiStateInfo == null)
		{
			return;
		}
	}

	/// <summary>
	/// Refreshes only for type 32, whose buttons depend on share state held in the record.
	/// </summary>
	private void OnPlanChanged(RecordMode mode, Record<PlanPanelRecord.PlanPanelData> teamData, PlanPanelRecord.PlanPanelData item, int row)
	{
		if (this != null && mGameActiveType == 32)
		{
			RefData();
		}
	}

	/// <summary>
	/// Minutes from local time to the end date, truncated toward zero: end 10:30 with now 10:00
	/// gives 30, and a past end gives a negative value. Invalid date fields make the DateTime
	/// constructor throw.
	/// </summary>
	private int CalculateCountDown(ActiviStateInfo info)
	{
		DateTime localDataTime = GameDefine.GetLocalDataTime();
		DateTime dateTime = new DateTime(info.EndYear, info.EndMonth, info.EndDay, info.EndHour, info.EndMins, 0);
		TimeSpan timeSpan = new TimeSpan(dateTime.Ticks - localDataTime.Ticks);
		return (int)timeSpan.TotalMinutes;
	}

	/// <summary>
	/// Re-reads each reward's state from the record and rebuilds the row order: state 3, then state
	/// 1, then the rest, each by Id. The bucket lists here hold state 3 in mActiviRewardDatas3 and
	/// the rest in mActiviRewardDatas1, the reverse of ShowActiviRewardInfo; the final order is the
	/// same.
	/// </summary>
	private void RefData()
	{
		int count = mActiviRewardDatas.Count;
		mActiviRewardDatas1.Clear();
		mActiviRewardDatas2.Clear();
		mActiviRewardDatas3.Clear();
		if (count <= 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			ActiviRewardInfo activiRewardInfo = mActiviRewardDatas[i] as ActiviRewardInfo;
			if (activiRewardInfo != null)
			{
				// A reward with no record entry counts as state 0 and goes last.
				if (itemRecord.QueryMemByName(mActiviID, activiRewardInfo.Id) != null)
				{
					activiRewardInfo.IsPick = itemRecord.QueryMemByName(mActiviID, activiRewardInfo.Id).state;
				}
				else
				{
					activiRewardInfo.IsPick = 0;
				}
				if (activiRewardInfo.IsPick == 3)
				{
					mActiviRewardDatas3.Add(activiRewardInfo);
				}
				else if (activiRewardInfo.IsPick == 1)
				{
					mActiviRewardDatas2.Add(activiRewardInfo);
				}
				else
				{
					mActiviRewardDatas1.Add(activiRewardInfo);
				}
			}
		}
		mActiviRewardDatas3.Sort(IsShowRankList);
		mActiviRewardDatas2.Sort(IsShowRankList);
		mActiviRewardDatas1.Sort(IsShowRankList);
		List<object> rows = new List<object>();
		rows.Clear();
		int claimableCount = mActiviRewardDatas3.Count;
		int stateOneCount = mActiviRewardDatas2.Count;
		int otherCount = mActiviRewardDatas1.Count;
		if (claimableCount > 0)
		{
			for (int j = 0; j < claimableCount; j++)
			{
				ActiviRewardInfo activiRewardInfo = mActiviRewardDatas3[j] as ActiviRewardInfo;
				if (activiRewardInfo != null)
				{
					rows.Add(activiRewardInfo);
				}
			}
		}
		if (stateOneCount > 0)
		{
			for (int k = 0; k < stateOneCount; k++)
			{
				ActiviRewardInfo activiRewardInfo = mActiviRewardDatas2[k] as ActiviRewardInfo;
				if (activiRewardInfo != null)
				{
					rows.Add(activiRewardInfo);
				}
			}
		}
		if (otherCount > 0)
		{
			for (int l = 0; l < otherCount; l++)
			{
				ActiviRewardInfo activiRewardInfo = mActiviRewardDatas1[l] as ActiviRewardInfo;
				if (activiRewardInfo != null)
				{
					rows.Add(activiRewardInfo);
				}
			}
		}
		// The grid is replaced only when there are rows; an empty result leaves it as it was.
		// mActiviRewardDatas keeps its old order.
		if (rows.Count > 0)
		{
			mNormalView.ClearCustomGrid();
			mNormalView.AddCustomDataList(rows);
		}
	}

	private void ShowActiviRewardInfo(int p, SysUtils.VarList args)
	{
		int activiId = args.GetInt(p++);
		// Replies for another activity are ignored, so a late answer cannot overwrite the current
		// list.
		if (mActiviID != activiId)
		{
			return;
		}
		int rewardCount = args.GetInt(p++);
		mActiviRewardList.Clear();
		for (int i = 0; i < rewardCount; i++)
		{
			ActiviRewardInfo activiRewardInfo = new ActiviRewardInfo();
			activiRewardInfo.Id = args.GetInt(p++);
			if (itemRecord.QueryMemByName(activiId, activiRewardInfo.Id) != null)
			{
				activiRewardInfo.IsPick = itemRecord.QueryMemByName(activiId, activiRewardInfo.Id).state;
			}
			else
			{
				activiRewardInfo.IsPick = 0;
			}
			if (Language.LanguageVersion == Language.LanguageType.NorthAmerica || Language.LanguageVersion == Language.LanguageType.Russia || Language.LanguageVersion == Language.LanguageType.China || Language.LanguageVersion == Language.LanguageType.Thailand || Language.LanguageVersion == Language.LanguageType.Indonesia)
			{
				activiRewardInfo.Name = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetString(p++));
			}
			else
			{
				activiRewardInfo.Name = args.GetString(p++);
			}
			// LockNum must equal m_index for the reward to be kept; a repeated Id replaces the
			// earlier entry.
			int lockNum = args.GetInt(p++);
			activiRewardInfo.LockNum = lockNum;
			activiRewardInfo.LockTotal = args.GetInt(p++);
			activiRewardInfo.ItemId = args.GetString(p++);
			activiRewardInfo.ValueId = args.GetString(p++);
			if (lockNum == m_index)
			{
				if (!mActiviRewardList.ContainsKey(activiRewardInfo.Id))
				{
					mActiviRewardList.Add(activiRewardInfo.Id, activiRewardInfo);
				}
				else
				{
					mActiviRewardList[activiRewardInfo.Id] = activiRewardInfo;
				}
			}
		}
		mActiviRewardDatas.Clear();
		mActiviRewardDatas1.Clear();
		mActiviRewardDatas2.Clear();
		mActiviRewardDatas3.Clear();
		// Order: state 3 first, then state 1, then the rest, each by Id. Rewards 9 (state 3), 1
		// (state 0) and 4 (state 1) come out as 9, 4, 1.
		foreach (ActiviRewardInfo value in mActiviRewardList.Values)
		{
			if (value.IsPick == 3)
			{
				mActiviRewardDatas1.Add(value);
			}
			else if (value.IsPick == 1)
			{
				mActiviRewardDatas2.Add(value);
			}
			else
			{
				mActiviRewardDatas3.Add(value);
			}
		}
		mActiviRewardDatas1.Sort(IsShowRankList);
		mActiviRewardDatas2.Sort(IsShowRankList);
		mActiviRewardDatas3.Sort(IsShowRankList);
		int claimableCount = mActiviRewardDatas1.Count;
		int stateOneCount = mActiviRewardDatas2.Count;
		int otherCount = mActiviRewardDatas3.Count;
		if (claimableCount > 0)
		{
			for (int j = 0; j < claimableCount; j++)
			{
				ActiviRewardInfo activiRewardInfo = mActiviRewardDatas1[j] as ActiviRewardInfo;
				if (activiRewardInfo != null)
				{
					mActiviRewardDatas.Add(activiRewardInfo);
				}
			}
		}
		if (stateOneCount > 0)
		{
			for (int k = 0; k < stateOneCount; k++)
			{
				ActiviRewardInfo activiRewardInfo = mActiviRewardDatas2[k] as ActiviRewardInfo;
				if (activiRewardInfo != null)
				{
					mActiviRewardDatas.Add(activiRewardInfo);
				}
			}
		}
		if (otherCount > 0)
		{
			for (int l = 0; l < otherCount; l++)
			{
				ActiviRewardInfo activiRewardInfo = mActiviRewardDatas3[l] as ActiviRewardInfo;
				if (activiRewardInfo != null)
				{
					mActiviRewardDatas.Add(activiRewardInfo);
				}
			}
		}
		// The null check covers replies that arrive after OnHide dropped the grid reference.
		if (mActiviType == 1 && mNormalView != null)
		{
			mNormalView.ClearCustomGrid();
			mNormalView.AddCustomDataList(mActiviRewardDatas);
		}
	}

	/// <summary>
	/// Fetches the plan record on first use and caches it for the panel's lifetime.
	/// </summary>
	private PlanPanelRecord itemRecord
	{
		get
		{
			if (planRecord == null)
			{
				planRecord = Instance.Get<PlanPanelRecord>();
			}
			return planRecord;
		}
	}

	/// <summary>
	/// Shows this panel again together with the shop panel; the prompt argument is not read.
	/// </summary>
	private void ConfirmQuit(PromptType data)
	{
		GUIManager.ShowView<CommonRewardPlanPanel1>();
		GUIManager.ShowView<ShopUIPanel>();
	}
}
