/*
 * Drives the character side of a strengthening panel. It finds eleven equipment slot nodes under
 * the given panel transform, builds per-slot lookups for gem icons, soul rings and level labels,
 * and hands these to helper display controls. A 3D role model is built asynchronously from the
 * player's weapon, wing and cloth ids and placed under a Model node, with arrow sprites that
 * follow a SpinWithMouse drag. OnSelectStrenTab switches the overlays and stores currentTab; on
 * the soul tab the model is instead rebuilt from preset appearance lists read from configuration.
 * Dispose undoes the property bindings and the equipment event and destroys the model, and the
 * finalizer unregisters the view callback.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

/// <summary>
/// Besides IDisposable, it implements IDataView, whose on_* callbacks arrive for view id 1 after
/// the constructor registers with ViewSystem.
/// </summary>
public class StrengthenRoleController : IDisposable, IDataView
{
	/// <summary>
	/// Holds the same value as the literal 1 that the constructor, the finalizer and on_view_add
	/// use for the view id.
	/// </summary>
	private const int mViewID = 1;

	/// <summary>
	/// Holds the same text as the key string that OnClick and Dispose pass to SoulDescriptionTip
	/// and ModelDisplayAssembler.
	/// </summary>
	private const string str_modelKey = "StrengthenRoleController";

	public static bool g_IsEnable = false;

	/// <summary>
	/// True when the weapon id of the last model request is in soulStr. AssembleModel and setAppear
	/// set it, and UpdateDefualtView reads it.
	/// </summary>
	public bool g_showType;

	/// <summary>
	/// on_view_add sets this while the soul tab is current, and UpdateDefualtView clears it. A
	/// rebind after a view add can therefore re-apply the soul appearance once instead of showing
	/// the plain model.
	/// </summary>
	private bool g_equipNew;

	/// <summary>
	/// OnSelectStrenTab writes this only after all its display calls. UpdateDefualtView and
	/// on_view_add read it.
	/// </summary>
	private StrengthenPanel.TABNAME currentTab;

	private Transform m_MainTransform;

	private RoleEquipmentDisplay m_roleEquipmentDisplay;

	private Transform mSwitchBtn;

	private CharacterSuitSwitch mCharacterSuitSwitch;

	private SoulEffectControl m_soulEffectControl;

	private StrenLvNumControl m_strenLvNumControl;

	private Transform m_selectFrame;

	/// <summary>
	/// Maps each slot transform to its 1-based slot number, 1 to 11. Lookups by number scan the
	/// values, because the dictionary is keyed by transform.
	/// </summary>
	private Dictionary<Transform, int> m_dicEquipBoxes;

	/// <summary>
	/// Maps a slot number to five sprites taken from the children gem1 to gem5, stored at positions
	/// 0 to 4. A position stays null when its child or sprite is missing.
	/// </summary>
	private Dictionary<int, UISprite[]> m_dicEquipGemSprites;

	/// <summary>
	/// Maps a slot number to its gemIcon node, so a whole row of gem sprites can be shown or hidden
	/// at once.
	/// </summary>
	private Dictionary<int, Transform> m_dicGemSpritesParent;

	/// <summary>
	/// Maps a slot number to the sprite on soulIcon/soul. Only InitSoulsprites fills it.
	/// </summary>
	private Dictionary<int, UISprite> m_dicEquipSoulSprites;

	private Dictionary<int, Transform> m_dicSoulSpritesParent;

	public StrengthenRoleController.OnClickEquipSlot onClickEquipSlot;

	private UILabel m_playerName;

	private UINumLabel m_labelLevel;

	private UINumLabel m_labelBattlePoint;

	private UISprite m_RankSprite;

	private UISprite m_spJob;

	private UISprite m_spCountryTag;

	private UILabel m_functionTipLabel;

	/// <summary>
	/// Weapon ids taken from the four BestEquip lists. The constructor fills it only if all four
	/// lists parse to exactly ten entries.
	/// </summary>
	public List<string> soulStr = new List<string>();

	/// <summary>
	/// Ten ids from the BestEquip1 setting, read in pairs per job: index (job-1)*2 is the weapon
	/// and the next index is the cloth. JobAppear2 to JobAppear4 follow the same layout.
	/// </summary>
	private List<string> JobAppear1 = new List<string>();

	private List<string> JobAppear2 = new List<string>();

	private List<string> JobAppear3 = new List<string>();

	private List<string> JobAppear4 = new List<string>();

	private IGameSceneObj mPlayer;

	private bool gemActive;

	private bool soulActive;

	private Transform mModelParent;

	private UISprite sp_LeftArrow;

	private UISprite sp_RightArrow;

	private SpinWithMouse mSpinWithMouse;

	/// <summary>
	/// The model currently shown. Each new request destroys it and clears it, and an assembly
	/// callback sets it again.
	/// </summary>
	private GameObject moFBX;

	private Transform m_soulTipbg;

	private Transform m_soulTippic;

	private Transform m_soulTip;

	private Transform m_soulTipActive;

	private Transform m_soulSpriteBtn;

	private Transform m_soulDescriptionPanel;

	/// <summary>
	/// Pending assembly requests. DiscardOldAssemle keeps at most the newest one.
	/// </summary>
	private List<AssemblerControl.AssembleRole> assembleList = new List<AssemblerControl.AssembleRole>();

	/// <summary>
	/// Reads the current player from the game client on first use and caches it in mPlayer. Members
	/// that test MPlayer and then use mPlayer rely on this property filling the field.
	/// </summary>
	private IGameSceneObj MPlayer
	{
		get
		{
			if (this.mPlayer == null)
			{
				this.mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
			}
			return this.mPlayer;
		}
	}

	/// <summary>
	/// The order of calls matters here. InitEquipBoxes must run before InitGemsprites,
	/// InitSoulEffect and InitStrenLvNum, which log and return when the slot map is null. When
	/// rolePanel is null, every field keeps its default.
	/// </summary>
	public StrengthenRoleController(Transform rolePanel)
	{
		if (rolePanel == null)
		{
			LogSystem.Log(new object[]
			{
				"rolePanel is null"
			});
			return;
		}
		this.m_MainTransform = rolePanel;
		this.mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		this.SetPlayerName();
		this.SetPlayerLevel();
		this.SetCountryTag();
		this.SetPlayerBattlePoint();
		this.SetRankName();
		this.SetJobSprite();
		this.InitEquipBoxes();
		this.InitGemsprites();
		this.InitSoulEffect();
		this.InitStrenLvNum();
		this.InitModel();
		this.BindAttribution();
		// The select frame starts hidden. ActiveSelectFrame and SetSelectFramePos show and move
		// it.
		this.m_selectFrame = this.m_MainTransform.FindChild("SelectFrame");
		if (this.m_selectFrame != null)
		{
			this.m_selectFrame.gameObject.SetActive(false);
		}
		this.m_soulTip = this.m_MainTransform.FindChild("Tip");
		this.m_soulTipbg = this.m_MainTransform.FindChild("Tip/Tipbg");
		this.m_soulTippic = this.m_MainTransform.FindChild("Tip/Tippic");
		this.m_soulTipActive = this.m_MainTransform.FindChild("Tip/TipActive");
		// The four Tip nodes are expected under the panel and start hidden. setAppear and the tab
		// handlers toggle them together.
		this.m_soulTip.gameObject.SetActive(false);
		this.m_soulTipbg.gameObject.SetActive(false);
		this.m_soulTippic.gameObject.SetActive(false);
		this.m_soulTipActive.gameObject.SetActive(false);
		this.m_soulSpriteBtn = this.m_MainTransform.FindChild("SoulSpriteBtn");
		this.m_soulDescriptionPanel = this.m_MainTransform.FindChild("SoulDescriptionPanel");
		Transform functionTip = this.m_MainTransform.FindChild("FunctionTipLabel");
		if (functionTip != null)
		{
			this.m_functionTipLabel = functionTip.GetComponent<UILabel>();
		}
		this.mSwitchBtn = this.m_MainTransform.FindChild("SuitSwitchBtn");
		if (this.mSwitchBtn != null)
		{
			this.SetSuitBtn(this.mSwitchBtn);
		}
		// Dispose removes this subscription with an equal delegate; C# delegates compare by target
		// and method.
		Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment += new RoleEquipmentInfo.OnChangeEquipment(this.RefreshTipsOnDataChange);
		ViewSystem.RegistViewCallback(1, this);
		// Each BestEquip setting must split on commas into exactly ten ids, which is five jobs
		// times a weapon and cloth pair.
		string[] bestEquip1 = GameConfigManager.GetConfigDataById("BestEquip1").Split(new char[]
		{
			','
		});
		// Each check returns from the constructor. If one list fails, the lists after it and
		// soulStr stay empty, and setAppear then stops at its count check.
		if (bestEquip1 == null || bestEquip1.Length != 10)
		{
			return;
		}
		string[] bestEquip1Ids = bestEquip1;
		for (int i = 0; i < bestEquip1Ids.Length; i++)
		{
			string equipId = bestEquip1Ids[i];
			this.JobAppear1.Add(equipId);
		}
		string[] bestEquip2 = GameConfigManager.GetConfigDataById("BestEquip2").Split(new char[]
		{
			','
		});
		if (bestEquip2 == null || bestEquip2.Length != 10)
		{
			return;
		}
		string[] bestEquip2Ids = bestEquip2;
		for (int j = 0; j < bestEquip2Ids.Length; j++)
		{
			string equipId = bestEquip2Ids[j];
			this.JobAppear2.Add(equipId);
		}
		string[] bestEquip3 = GameConfigManager.GetConfigDataById("BestEquip3").Split(new char[]
		{
			','
		});
		if (bestEquip3 == null || bestEquip3.Length != 10)
		{
			return;
		}
		string[] bestEquip3Ids = bestEquip3;
		for (int k = 0; k < bestEquip3Ids.Length; k++)
		{
			string equipId = bestEquip3Ids[k];
			this.JobAppear3.Add(equipId);
		}
		string[] bestEquip4 = GameConfigManager.GetConfigDataById("BestEquip4").Split(new char[]
		{
			','
		});
		if (bestEquip4 == null || bestEquip4.Length != 10)
		{
			return;
		}
		string[] bestEquip4Ids = bestEquip4;
		for (int l = 0; l < bestEquip4Ids.Length; l++)
		{
			string equipId = bestEquip4Ids[l];
			this.JobAppear4.Add(equipId);
		}
		// Under setAppear's pairing, entries 0, 2 and 4 of each list are the weapon ids for jobs 1
		// to 3. soulStr therefore ends up with twelve ids.
		this.soulStr.Add(bestEquip1[0]);
		this.soulStr.Add(bestEquip1[2]);
		this.soulStr.Add(bestEquip1[4]);
		this.soulStr.Add(bestEquip2[0]);
		this.soulStr.Add(bestEquip2[2]);
		this.soulStr.Add(bestEquip2[4]);
		this.soulStr.Add(bestEquip3[0]);
		this.soulStr.Add(bestEquip3[2]);
		this.soulStr.Add(bestEquip3[4]);
		this.soulStr.Add(bestEquip4[0]);
		this.soulStr.Add(bestEquip4[2]);
		this.soulStr.Add(bestEquip4[4]);
	}

	/// <summary>
	/// Looks up the children item1 to item11 and numbers them 1 to 11. The ContainsKey guard keeps
	/// the first number when two lookups yield the same transform.
	/// </summary>
	private void InitEquipBoxes()
	{
		this.m_dicEquipBoxes = new Dictionary<Transform, int>();
		Transform slot1 = this.m_MainTransform.FindChild("item1");
		if (slot1 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item1 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(slot1))
		{
			this.m_dicEquipBoxes.Add(slot1, 1);
		}
		Transform slot2 = this.m_MainTransform.FindChild("item2");
		if (slot2 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item2 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(slot2))
		{
			this.m_dicEquipBoxes.Add(slot2, 2);
		}
		Transform slot3 = this.m_MainTransform.FindChild("item3");
		if (slot3 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item3 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(slot3))
		{
			this.m_dicEquipBoxes.Add(slot3, 3);
		}
		Transform slot4 = this.m_MainTransform.FindChild("item4");
		if (slot4 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item4 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(slot4))
		{
			this.m_dicEquipBoxes.Add(slot4, 4);
		}
		Transform slot5 = this.m_MainTransform.FindChild("item5");
		if (slot5 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item5 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(slot5))
		{
			this.m_dicEquipBoxes.Add(slot5, 5);
		}
		Transform slot6 = this.m_MainTransform.FindChild("item6");
		if (slot6 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item6 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(slot6))
		{
			this.m_dicEquipBoxes.Add(slot6, 6);
		}
		Transform slot7 = this.m_MainTransform.FindChild("item7");
		if (slot7 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item7 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(slot7))
		{
			this.m_dicEquipBoxes.Add(slot7, 7);
		}
		Transform slot8 = this.m_MainTransform.FindChild("item8");
		if (slot8 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item8 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(slot8))
		{
			this.m_dicEquipBoxes.Add(slot8, 8);
		}
		Transform slot9 = this.m_MainTransform.FindChild("item9");
		if (slot9 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item9 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(slot9))
		{
			this.m_dicEquipBoxes.Add(slot9, 9);
		}
		Transform slot10 = this.m_MainTransform.FindChild("item10");
		if (slot10 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item10 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(slot10))
		{
			this.m_dicEquipBoxes.Add(slot10, 10);
		}
		Transform slot11 = this.m_MainTransform.FindChild("item11");
		if (slot11 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item11 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(slot11))
		{
			this.m_dicEquipBoxes.Add(slot11, 11);
		}
		// RoleEquipmentDisplay receives the map only after all eleven slots have been added.
		this.m_roleEquipmentDisplay = new RoleEquipmentDisplay(this.m_dicEquipBoxes);
	}

	/// <summary>
	/// For each slot that has a gemIcon child, collects up to five gem sprites. When two slots
	/// share a number, the first one is kept and the second is logged.
	/// </summary>
	private void InitGemsprites()
	{
		if (this.m_dicEquipBoxes == null)
		{
			LogSystem.Log(new object[]
			{
				"pls init EquipBoxed first"
			});
			return;
		}
		this.m_dicEquipGemSprites = new Dictionary<int, UISprite[]>();
		this.m_dicGemSpritesParent = new Dictionary<int, Transform>();
		foreach (Transform slot in this.m_dicEquipBoxes.Keys)
		{
			Transform gemIcon = slot.FindChild("gemIcon");
			if (gemIcon == null)
			{
				LogSystem.Log(new object[]
				{
					"gemIcon not found,parent:",
					slot.name
				});
			}
			else
			{
				// Each slot holds a fixed five gem sprites. UpdateGemTipByIndex never shows more
				// than this array length.
				int gemCount = 5;
				UISprite[] gemSprites = new UISprite[gemCount];
				for (int i = 1; i <= gemCount; i++)
				{
					Transform gem = gemIcon.FindChild(UtilTools.StringBuilder(new object[]
					{
						"gem",
						i.ToString()
					}));
					if (gem == null)
					{
						LogSystem.Log(new object[]
						{
							slot.name,
							":gem",
							i.ToString(),
							" gameObject not found"
						});
					}
					else
					{
						UISprite gemSprite = gem.GetComponent<UISprite>();
						if (gemSprite == null)
						{
							LogSystem.Log(new object[]
							{
								slot.name,
								":gem",
								i.ToString(),
								" UISprite com not found"
							});
						}
						else
						{
							// The loop counts from 1 to match the child names gem1 to gem5, so the
							// array position is i - 1.
							gemSprites[i - 1] = gemSprite;
						}
					}
				}
				int slotIndex = this.m_dicEquipBoxes[slot];
				if (!this.m_dicGemSpritesParent.ContainsKey(slotIndex))
				{
					this.m_dicGemSpritesParent.Add(slotIndex, gemIcon);
				}
				else
				{
					LogSystem.Log(new object[]
					{
						"m_dicGemSpritesParent's index: ",
						slotIndex,
						" is duplicated"
					});
				}
				if (!this.m_dicEquipGemSprites.ContainsKey(slotIndex))
				{
					this.m_dicEquipGemSprites.Add(slotIndex, gemSprites);
				}
				else
				{
					LogSystem.Log(new object[]
					{
						"m_dicEquipGemSprites' index: ",
						slotIndex,
						" is duplicated"
					});
				}
			}
		}
	}

	/// <summary>
	/// Follows the same pattern as InitGemsprites for the soulIcon/soul sprite. A slot is added
	/// only when both nodes and the UISprite exist.
	/// </summary>
	private void InitSoulsprites()
	{
		if (this.m_dicEquipBoxes == null)
		{
			LogSystem.Log(new object[]
			{
				"pls init EquipBoxed first"
			});
			return;
		}
		this.m_dicEquipSoulSprites = new Dictionary<int, UISprite>();
		this.m_dicSoulSpritesParent = new Dictionary<int, Transform>();
		foreach (Transform slot in this.m_dicEquipBoxes.Keys)
		{
			Transform soulIcon = slot.FindChild("soulIcon");
			if (soulIcon == null)
			{
				LogSystem.Log(new object[]
				{
					"soulIcon not found,parent:",
					slot.name
				});
			}
			else
			{
				Transform soul = soulIcon.FindChild("soul");
				if (soul == null)
				{
					LogSystem.Log(new object[]
					{
						slot.name,
						":soul gameObject not found"
					});
				}
				else
				{
					UISprite soulSprite = soul.GetComponent<UISprite>();
					if (soulSprite == null)
					{
						LogSystem.Log(new object[]
						{
							slot.name,
							":soul UISprite com not found"
						});
					}
					else
					{
						int slotIndex = this.m_dicEquipBoxes[slot];
						if (!this.m_dicSoulSpritesParent.ContainsKey(slotIndex))
						{
							this.m_dicSoulSpritesParent.Add(slotIndex, soulIcon);
						}
						else
						{
							LogSystem.Log(new object[]
							{
								"m_dicSoulSpritesParent's index: ",
								slotIndex,
								" is duplicated"
							});
						}
						if (!this.m_dicEquipSoulSprites.ContainsKey(slotIndex))
						{
							this.m_dicEquipSoulSprites.Add(slotIndex, soulSprite);
						}
						else
						{
							LogSystem.Log(new object[]
							{
								"m_dicEquipSoulSprites' index: ",
								slotIndex,
								" is duplicated"
							});
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Slots without an Effect/SoulRing child are left out of the ring map passed to
	/// SoulEffectControl.
	/// </summary>
	private void InitSoulEffect()
	{
		if (this.m_dicEquipBoxes == null)
		{
			LogSystem.Log(new object[]
			{
				"pls init EquipBoxed first"
			});
			return;
		}
		Dictionary<int, GameObject> soulRings = new Dictionary<int, GameObject>();
		foreach (Transform slot in this.m_dicEquipBoxes.Keys)
		{
			Transform soulRing = slot.FindChild("Effect/SoulRing");
			if (soulRing != null && !soulRings.ContainsKey(this.m_dicEquipBoxes[slot]))
			{
				soulRings.Add(this.m_dicEquipBoxes[slot], soulRing.gameObject);
			}
		}
		this.m_soulEffectControl = new SoulEffectControl(soulRings, false);
	}

	/// <summary>
	/// Collects the StrLv/Label label of each slot under its slot number. StrenLvNumControl also
	/// receives the full slot map.
	/// </summary>
	private void InitStrenLvNum()
	{
		if (this.m_dicEquipBoxes == null)
		{
			LogSystem.Log(new object[]
			{
				"pls init EquipBoxed first"
			});
			return;
		}
		Dictionary<int, UILabel> levelLabels = new Dictionary<int, UILabel>();
		foreach (Transform slot in this.m_dicEquipBoxes.Keys)
		{
			Transform levelLabelTransform = slot.FindChild("StrLv/Label");
			if (levelLabelTransform != null && !levelLabels.ContainsKey(this.m_dicEquipBoxes[slot]))
			{
				// Activates the StrLv node itself so that the label can show once
				// StrenLvNumControl writes to it.
				levelLabelTransform.parent.gameObject.SetActive(true);
				UILabel levelLabel = levelLabelTransform.GetComponent<UILabel>();
				levelLabels.Add(this.m_dicEquipBoxes[slot], levelLabel);
			}
		}
		this.m_strenLvNumControl = new StrenLvNumControl(levelLabels, this.m_dicEquipBoxes, true, true);
	}

	/// <summary>
	/// Returns false instead of throwing when the target is null or the slot map was never built.
	/// </summary>
	public bool IsEquipBox(Transform target)
	{
		return target != null && this.m_dicEquipBoxes != null && this.m_dicEquipBoxes.ContainsKey(target);
	}

	/// <summary>
	/// Moves the select frame onto a slot's local position and plays the tips sound. Returns false
	/// for a transform that is not a slot.
	/// </summary>
	public bool SetSelectFramePos(Transform target)
	{
		if (target != null && this.m_dicEquipBoxes.ContainsKey(target))
		{
			this.m_selectFrame.localPosition = target.localPosition;
			SoundControl.PlayUIAudio(UIPlaySound.SoundMode.TipsEject);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Scans for the first slot whose number equals index. For example, index 3 finds item3, while
	/// index 0 or 12 matches nothing and returns false without moving the frame.
	/// </summary>
	public bool SetSelectFramePos(int index)
	{
		using (Dictionary<Transform, int>.Enumerator enumerator = this.m_dicEquipBoxes.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<Transform, int> slotEntry = enumerator.Current;
				if (slotEntry.Value == index)
				{
					Transform slot = slotEntry.Key;
					this.m_selectFrame.localPosition = slot.localPosition;
					SoundControl.PlayUIAudio(UIPlaySound.SoundMode.TipsEject);
					return true;
				}
			}
		}
		return false;
	}

	public void ActiveSelectFrame(bool active)
	{
		if (this.m_selectFrame != null)
		{
			this.m_selectFrame.gameObject.SetActive(active);
			return;
		}
		LogSystem.Log(new object[]
		{
			"selectFrame not assigned"
		});
	}

	/// <summary>
	/// Returns -1 for a transform that is not a registered slot; real slot numbers start at 1.
	/// </summary>
	public int GetEquipBoxIndex(Transform key)
	{
		if (this.m_dicEquipBoxes.ContainsKey(key))
		{
			return this.m_dicEquipBoxes[key];
		}
		return -1;
	}

	/// <summary>
	/// Returns null when no slot carries the number, for example 0 or 12.
	/// </summary>
	public Transform GetEquipBoxTrans(int index)
	{
		using (Dictionary<Transform, int>.KeyCollection.Enumerator enumerator = this.m_dicEquipBoxes.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Transform slot = enumerator.Current;
				if (this.m_dicEquipBoxes[slot] == index)
				{
					return slot;
				}
			}
		}
		return null;
	}

	private void ClearSuitBtn()
	{
		if (this.mCharacterSuitSwitch != null)
		{
			this.mCharacterSuitSwitch.Dispose();
			this.mCharacterSuitSwitch = null;
		}
	}

	/// <summary>
	/// Disposes any earlier CharacterSuitSwitch before creating one for the new button.
	/// </summary>
	private void SetSuitBtn(Transform btn)
	{
		this.ClearSuitBtn();
		this.mCharacterSuitSwitch = new CharacterSuitSwitch(btn);
	}

	/// <summary>
	/// Any exception while looking up the model nodes is caught and logged, so the constructor goes
	/// on to BindAttribution and the rest.
	/// </summary>
	private void InitModel()
	{
		try
		{
			this.mModelParent = this.m_MainTransform.FindChild("Model");
			this.sp_LeftArrow = this.m_MainTransform.FindChild("CircleArrow/LeftButton").GetComponent<UISprite>();
			this.sp_RightArrow = this.m_MainTransform.FindChild("CircleArrow/RightButton").GetComponent<UISprite>();
			if (this.mModelParent != null)
			{
				// The ModelTexture node under Model carries the drag component. Its drag and press
				// events drive the arrow sprites.
				this.mSpinWithMouse = this.mModelParent.transform.FindChild("ModelTexture").GetComponent<SpinWithMouse>();
				if (this.mSpinWithMouse != null)
				{
					this.mSpinWithMouse.onDrag = new SpinWithMouse.OnDragHandle(this.OnModelDrag);
					this.mSpinWithMouse.onPress = new SpinWithMouse.OnPressHandle(this.OnModelPress);
				}
				this.AssembleModel();
			}
			else
			{
				LogSystem.Log(new object[]
				{
					"no model root to display"
				});
			}
		}
		catch (Exception ex)
		{
			LogSystem.LogError(new object[]
			{
				"strengthenrolecontroller initmodel ",
				ex.ToString()
			});
		}
	}

	/// <summary>
	/// Runs when the bound Weapon, Wing or Cloth property changes. Outside the soul tab, or when
	/// the current weapon is not a soul weapon, it rebuilds the normal model. On the soul tab after
	/// a view add, it re-applies the soul appearance and disables the suit switch button.
	/// </summary>
	private void UpdateDefualtView(IGameSceneObj sceneObj)
	{
		if (this.currentTab != StrengthenPanel.TABNAME.SOUL)
		{
			this.AssembleModel();
		}
		else if (this.g_showType)
		{
			if (this.g_equipNew)
			{
				this.setSoulShow();
				if (this.mSwitchBtn.GetComponent<UIButton>() == null)
				{
					return;
				}
				this.mSwitchBtn.GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				this.m_soulTip.gameObject.SetActive(false);
				this.m_soulTipbg.gameObject.SetActive(false);
				this.m_soulTippic.gameObject.SetActive(false);
				this.m_soulTipActive.gameObject.SetActive(false);
				this.AssembleModel();
			}
		}
		else
		{
			this.AssembleModel();
		}
		// Clearing the flag here means that a later property change without a new view add
		// rebuilds the normal model.
		this.g_equipNew = false;
	}

	/// <summary>
	/// Requests an asynchronous build of the role from its equipped weapon, wing and cloth ids.
	/// OnAssemblerComplete places the result later.
	/// </summary>
	private void AssembleModel()
	{
		if (ObjectManager.mRole == null)
		{
			return;
		}
		if (this.moFBX != null)
		{
			// The old model is destroyed before the new request, so the panel is empty until the
			// callback arrives.
			DestroyUtils.GameDestory(this.moFBX);
			this.moFBX = null;
		}
		IGameSceneObj mDataObject = ObjectManager.mRole.mDataObject;
		string mstrModel = ObjectManager.mRole.mstrModel;
		string weaponId = string.Empty;
		string wingId = string.Empty;
		string clothId = string.Empty;
		this.GetModelRes(mDataObject, mstrModel, ref weaponId, ref wingId, ref clothId);
		AssemblerControl.AssembleRole assembleRole = new AssemblerControl.AssembleRole();
		// Discards any earlier requests still in flight and tracks only this one.
		this.DiscardOldAssemle(assembleRole);
		assembleRole.strModel = mstrModel;
		assembleRole.weaponId = weaponId;
		assembleRole.clothId = clothId;
		assembleRole.wingId = wingId;
		assembleRole.callFunc = new Action<AssemblerControl.AssembleRole>(this.OnAssemblerComplete);
		assembleRole.parent = this.mModelParent.transform;
		// Records whether the equipped weapon is one of the preset soul weapons, which
		// UpdateDefualtView uses later.
		if (this.soulStr.Contains(assembleRole.weaponId))
		{
			this.g_showType = true;
		}
		else
		{
			this.g_showType = false;
		}
		AssemblerControl.AssembleRoleModel(assembleRole);
	}

	/// <summary>
	/// Reads the Weapon, Wing and Cloth ids into the ref strings. Returns false and leaves them
	/// unchanged when there is no data object or model name.
	/// </summary>
	private bool GetModelRes(IGameSceneObj dataObj, string strRes, ref string strWeaponModel, ref string strEquiptWing, ref string strEquimtCloth)
	{
		if (dataObj == null || string.IsNullOrEmpty(strRes))
		{
			return false;
		}
		dataObj.QueryPropString("Weapon", ref strWeaponModel);
		dataObj.QueryPropString("Wing", ref strEquiptWing);
		dataObj.QueryPropString("Cloth", ref strEquimtCloth);
		return true;
	}

	/// <summary>
	/// Places a finished normal model. If the equipment changed while it was loading, it starts a
	/// new build instead.
	/// </summary>
	private void OnAssemblerComplete(AssemblerControl.AssembleRole assemb)
	{
		if (!assemb.isFinished)
		{
			return;
		}
		// moFBX is set before the equipment check, so the AssembleModel call below destroys this
		// outdated instance.
		this.moFBX = assemb.fbxObj;
		string weaponId = string.Empty;
		string wingId = string.Empty;
		string clothId = string.Empty;
		IGameSceneObj mDataObject = ObjectManager.mRole.mDataObject;
		string mstrModel = ObjectManager.mRole.mstrModel;
		this.GetModelRes(mDataObject, mstrModel, ref weaponId, ref wingId, ref clothId);
		// Compares the ids read now with those the request was built from. Any difference means
		// the equipment changed while the model loaded.
		if (weaponId != assemb.weaponId || wingId != assemb.wingId || clothId != assemb.clothId)
		{
			this.AssembleModel();
			return;
		}
		Transform parent = assemb.parent;
		Vector3 localScale = assemb.fbxObj.transform.localScale;
		float originalScaleX = localScale.x;
		// Guards the later division, which would blow up the particle scale if the original x
		// scale were near zero.
		if (originalScaleX < 0.01f)
		{
			originalScaleX = 1f;
		}
		assemb.fbxObj.transform.parent = parent;
		assemb.fbxObj.name = "Role";
		ModelInfo modelInfo = RoleConfigManager.GetModelInfo(assemb.strModel);
		// The multiplier is 120 without model info, 115 when iSex is 1, and 121 otherwise. For
		// example, a local scale of 1 with iSex 1 becomes 115.
		int scaleMultiplier = 120;
		if (modelInfo != null)
		{
			if (modelInfo.iSex == 1)
			{
				scaleMultiplier = 115;
			}
			else
			{
				scaleMultiplier = 121;
			}
		}
		assemb.fbxObj.transform.localScale = localScale * scaleMultiplier;
		Vector3 modelPosition = Vector3.zero;
		modelPosition.z = -180f;
		modelPosition.y = -166f;
		Vector3 modelRotation = Vector3.zero;
		modelRotation.y = 180f;
		if (this.mSpinWithMouse != null)
		{
			this.mSpinWithMouse.target = this.moFBX.transform;
			this.mSpinWithMouse.speed = 1f;
		}
		UtilTools.ChangeShader(assemb.fbxObj);
		Instance.Get<LightShaderConst>().SetLightConst(2);
		assemb.fbxObj.transform.localRotation = Quaternion.Euler(modelRotation);
		assemb.fbxObj.transform.localPosition = modelPosition;
		AnimationProxy animationProxy = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();
		Instance.Get<ActionControl>().DoAction(animationProxy, ActionName.AC_STAND3, string.Empty, null);
		assemb.fbxObj.AddComponent<ModelIdleLoop>();
		UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));
		UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);
		// The 180 degree rotation about Y makes m00 negative, hence the Abs. With an original x
		// scale of 1, a multiplier of 121 and a parent world scale of 0.01, the factor is about
		// 1.21.
		float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / originalScaleX;
		NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);
		ModelLoadEffect[] componentsInChildren = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
		if (componentsInChildren != null && componentsInChildren.Length > 0)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				// Effects that finish loading after this point receive the same particle scaling
				// and render queue as the model.
				componentsInChildren[i].LoadModelComplete = delegate(GameObject effect)
				{
					if (effect)
					{
						NGUITools.AdjustParticlesToUI(effect, scaleFactor);
						UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
					}
				};
			}
		}
		GameObjectUtils.SetActive(assemb.fbxObj, true);
	}

	/// <summary>
	/// Places a model requested by setAppear in the same way as OnAssemblerComplete, but without
	/// comparing against the equipped ids. The soul appearance deliberately uses preset weapon and
	/// cloth ids.
	/// </summary>
	private void OnAssemblerCompleteSoul(AssemblerControl.AssembleRole assemb)
	{
		if (!assemb.isFinished)
		{
			return;
		}
		this.moFBX = assemb.fbxObj;
		string weaponId = string.Empty;
		string wingId = string.Empty;
		string clothId = string.Empty;
		IGameSceneObj mDataObject = ObjectManager.mRole.mDataObject;
		string mstrModel = ObjectManager.mRole.mstrModel;
		this.GetModelRes(mDataObject, mstrModel, ref weaponId, ref wingId, ref clothId);
		Transform parent = assemb.parent;
		Vector3 localScale = assemb.fbxObj.transform.localScale;
		float originalScaleX = localScale.x;
		if (originalScaleX < 0.01f)
		{
			originalScaleX = 1f;
		}
		assemb.fbxObj.transform.parent = parent;
		assemb.fbxObj.name = "Role";
		ModelInfo modelInfo = RoleConfigManager.GetModelInfo(assemb.strModel);
		int scaleMultiplier = 120;
		if (modelInfo != null)
		{
			if (modelInfo.iSex == 1)
			{
				scaleMultiplier = 115;
			}
			else
			{
				scaleMultiplier = 121;
			}
		}
		assemb.fbxObj.transform.localScale = localScale * scaleMultiplier;
		Vector3 modelPosition = Vector3.zero;
		modelPosition.z = -180f;
		modelPosition.y = -166f;
		Vector3 modelRotation = Vector3.zero;
		modelRotation.y = 180f;
		if (this.mSpinWithMouse != null)
		{
			this.mSpinWithMouse.target = this.moFBX.transform;
			this.mSpinWithMouse.speed = 1f;
		}
		UtilTools.ChangeShader(assemb.fbxObj);
		Instance.Get<LightShaderConst>().SetLightConst(2);
		assemb.fbxObj.transform.localRotation = Quaternion.Euler(modelRotation);
		assemb.fbxObj.transform.localPosition = modelPosition;
		AnimationProxy animationProxy = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();
		Instance.Get<ActionControl>().DoAction(animationProxy, ActionName.AC_STAND3, string.Empty, null);
		assemb.fbxObj.AddComponent<ModelIdleLoop>();
		UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));
		UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);
		float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / originalScaleX;
		NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);
		ModelLoadEffect[] componentsInChildren = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
		if (componentsInChildren != null && componentsInChildren.Length > 0)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].LoadModelComplete = delegate(GameObject effect)
				{
					if (effect)
					{
						NGUITools.AdjustParticlesToUI(effect, scaleFactor);
						UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
					}
				};
			}
		}
		GameObjectUtils.SetActive(assemb.fbxObj, true);
	}

	/// <summary>
	/// A leftward drag (negative x) gives the left arrow the sprite ending in 2 and the right arrow
	/// the one ending in 1. A rightward drag does the reverse, and a drag with zero x changes
	/// nothing.
	/// </summary>
	private void OnModelDrag(Vector2 delta)
	{
		if (delta.x < 0f)
		{
			this.sp_LeftArrow.spriteName = "renwuxuanzhuanzuo2";
			this.sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
		}
		else if (delta.x > 0f)
		{
			this.sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
			this.sp_RightArrow.spriteName = "renwuxuanzhuanzuo2";
		}
	}

	/// <summary>
	/// Releasing the press resets both arrows to the sprite ending in 1.
	/// </summary>
	private void OnModelPress(bool isDown)
	{
		if (!isDown)
		{
			this.sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
			this.sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
		}
	}

	/// <summary>
	/// Writes the player's Name property into Title/playerName. If the node is missing, it logs and
	/// skips the label.
	/// </summary>
	private void SetPlayerName()
	{
		Transform nameNode = this.m_MainTransform.FindChild("Title/playerName");
		if (nameNode != null)
		{
			this.m_playerName = nameNode.GetComponent<UILabel>();
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"name setting error"
			});
			return;
		}
		string playerName = string.Empty;
		if (this.MPlayer != null)
		{
			this.mPlayer.QueryPropStringW("Name", ref playerName);
			this.m_playerName.text = playerName;
		}
	}

	private void SetPlayerLevel()
	{
		Transform levelNode = this.m_MainTransform.FindChild("Title/playerLV");
		if (levelNode != null)
		{
			this.m_labelLevel = levelNode.GetComponent<UINumLabel>();
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"Lv setting error"
			});
			return;
		}
		// OnLevelChanged writes the label whenever the bound Level property of the role changes.
		BindPropManager.BindProp(ObjectManager.mRole, "Level", new BindCallBackDelelage(this.OnLevelChanged), true);
	}

	/// <summary>
	/// Reads Level from the cached player rather than from the callback argument, and writes it
	/// with the lv prefix.
	/// </summary>
	private void OnLevelChanged(IGameSceneObj sceneObj)
	{
		int level = 1;
		if (this.MPlayer != null)
		{
			this.mPlayer.QueryPropInt("Level", ref level);
			this.m_labelLevel.WriteConstomNumText(level.ToString(), "lv", string.Empty);
		}
	}

	private void SetPlayerBattlePoint()
	{
		Transform battlePointNode = this.m_MainTransform.FindChild("BattlePointBack/battlePoint");
		if (battlePointNode != null)
		{
			this.m_labelBattlePoint = battlePointNode.GetComponent<UINumLabel>();
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"battlePoint setting error"
			});
			return;
		}
		BindPropManager.BindProp(ObjectManager.mRole, "BattleAbility", new BindCallBackDelelage(this.OnBattleAbilityChanged), true);
	}

	/// <summary>
	/// Reads BattleAbility from the cached player and writes it with the zdl prefix.
	/// </summary>
	private void OnBattleAbilityChanged(IGameSceneObj sceneObj)
	{
		int battleAbility = 0;
		if (this.MPlayer != null)
		{
			this.mPlayer.QueryPropInt("BattleAbility", ref battleAbility);
			this.m_labelBattlePoint.WriteConstomNumText(battleAbility.ToString(), "zdl", string.Empty);
		}
	}

	private void SetRankName()
	{
		Transform rankNode = this.m_MainTransform.FindChild("RankSprite");
		if (rankNode != null)
		{
			this.m_RankSprite = rankNode.GetComponent<UISprite>();
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"m_RankName setting error"
			});
			return;
		}
		BindPropManager.BindProp(ObjectManager.mRole, "PublicOfficeCurrentLevel", new BindCallBackDelelage(this.OnRankChanged), true);
	}

	/// <summary>
	/// The sprite name is RankIcon followed by the office level plus one, so level 0 shows
	/// RankIcon1. After MakePixelPerfect, the size is enlarged by dividing by 0.79; for example, a
	/// width of 79 becomes 100.
	/// </summary>
	private void OnRankChanged(IGameSceneObj sceneObj)
	{
		int officeLevel = 0;
		sceneObj.QueryPropInt("PublicOfficeCurrentLevel", ref officeLevel);
		if (!this.m_RankSprite.gameObject.activeSelf)
		{
			this.m_RankSprite.gameObject.SetActive(true);
		}
		this.m_RankSprite.spriteName = UtilTools.StringBuilder(new object[]
		{
			"RankIcon",
			officeLevel + 1
		});
		this.m_RankSprite.MakePixelPerfect();
		this.m_RankSprite.width = (int)(m_RankSprite.width / 0.79f);
		this.m_RankSprite.height = (int)(m_RankSprite.height / 0.79f);
	}

	/// <summary>
	/// The sprite name is Nation followed by the Nation property value. The tag is shown only when
	/// a player exists.
	/// </summary>
	private void SetCountryTag()
	{
		Transform countryTagNode = this.m_MainTransform.FindChild("Title/countyTag");
		if (countryTagNode != null)
		{
			this.m_spCountryTag = countryTagNode.GetComponent<UISprite>();
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"m_spCountryTag setting error"
			});
			return;
		}
		int nation = 0;
		if (this.MPlayer != null)
		{
			this.mPlayer.QueryPropInt("Nation", ref nation);
			this.m_spCountryTag.spriteName = UtilTools.StringBuilder(new object[]
			{
				"Nation",
				nation.ToString()
			});
			this.m_spCountryTag.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The sprite name is Class followed by the iJob value from the role's model info.
	/// </summary>
	private void SetJobSprite()
	{
		Transform jobNode = this.m_MainTransform.FindChild("Class/Value");
		if (jobNode != null)
		{
			this.m_spJob = jobNode.GetComponent<UISprite>();
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"m_spJob setting error"
			});
			return;
		}
		ModelInfo modelInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
		this.m_spJob.spriteName = UtilTools.StringBuilder(new object[]
		{
			"Class",
			modelInfo.iJob.ToString()
		});
		this.m_spJob.gameObject.SetActive(true);
		this.m_spJob.MakePixelPerfect();
	}

	/// <summary>
	/// Only the strengthen, gem and soul tabs set the text. Any other tab, such as CAST, leaves the
	/// previous text in place.
	/// </summary>
	private void SetFunctionTipLabel(StrengthenPanel.TABNAME type)
	{
		switch (type)
		{
		case StrengthenPanel.TABNAME.STRENGTHEN:
			this.m_functionTipLabel.text = TextManager.GetUIString("UI60009");
			break;
		case StrengthenPanel.TABNAME.GEMMOUNT:
			this.m_functionTipLabel.text = TextManager.GetUIString("UI600021");
			break;
		case StrengthenPanel.TABNAME.SOUL:
			this.m_functionTipLabel.text = TextManager.GetUIString("UI600057");
			break;
		}
	}

	/// <summary>
	/// Applies a tab switch: it updates the gem overlays, hides the select frame, shows the panel,
	/// switches soul effects and level labels, and sets the hint text. currentTab is stored last.
	/// </summary>
	public void OnSelectStrenTab(StrengthenPanel.TABNAME type)
	{
		this.DisplaySmallSpriteTips(type);
		this.ActiveSelectFrame(false);
		this.DisplayPanel(true);
		this.DisplaySoulEffect(type);
		this.DisplayStrenLv(type);
		this.SetFunctionTipLabel(type);
		this.currentTab = type;
	}

	/// <summary>
	/// Leaving the soul tab stops and hides the ring effects, rebuilds the equipped model, hides
	/// the tip nodes and re-enables the suit switch. Entering it shows the rings, disables the
	/// switch and applies the soul appearance, but only when the switch node carries a UIButton.
	/// </summary>
	public void DisplaySoulEffect(StrengthenPanel.TABNAME type)
	{
		if (type != StrengthenPanel.TABNAME.SOUL)
		{
			this.m_soulEffectControl.CanUpdate = false;
			this.m_soulEffectControl.Hide();
			this.AssembleModel();
			this.m_soulTip.gameObject.SetActive(false);
			this.m_soulTipbg.gameObject.SetActive(false);
			this.m_soulTippic.gameObject.SetActive(false);
			this.m_soulTipActive.gameObject.SetActive(false);
			if (this.mSwitchBtn.GetComponent<UIButton>() == null)
			{
				return;
			}
			this.mSwitchBtn.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			this.m_soulEffectControl.CanUpdate = true;
			this.m_soulEffectControl.Show();
			if (this.mSwitchBtn.GetComponent<UIButton>() == null)
			{
				return;
			}
			this.mSwitchBtn.GetComponent<UIButton>().isEnabled = false;
			this.setSoulShow();
		}
	}

	/// <summary>
	/// Looks up the suit that matches the role's job, sex and unified soul level and class, then
	/// rebuilds the model through setAppear. It stops silently when any lookup yields null.
	/// </summary>
	private void setSoulShow()
	{
		RoleEquipmentInfo roleEquipmentInfo = Instance.Get<RoleEquipmentInfo>();
		if (roleEquipmentInfo == null)
		{
			return;
		}
		if (ObjectManager.mRole == null)
		{
			return;
		}
		int unifiedSoulLevel = roleEquipmentInfo.UnifiedSoulLevel;
		int unifiedSoulClass = roleEquipmentInfo.UnifiedSoulClass;
		ModelInfo modelInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
		if (modelInfo == null)
		{
			LogSystem.Log(new object[]
			{
				"can not get job sex info"
			});
			return;
		}
		int iJob = modelInfo.iJob;
		int iSex = modelInfo.iSex;
		SuitManager.SoulSuitQuery currentSuitLv = SuitManager.GetCurrentSuitLv(iJob, iSex, unifiedSoulLevel, unifiedSoulClass);
		if (currentSuitLv == null)
		{
			return;
		}
		// A unified class of 4 is passed through directly. Any other class uses the soulClass from
		// the suit query.
		if (unifiedSoulClass == 4)
		{
			this.setAppear(unifiedSoulClass, iJob);
		}
		else
		{
			this.setAppear(currentSuitLv.soulClass, iJob);
		}
	}

	/// <summary>
	/// Sets the tip picture for levels 0 to 2. Any other value leaves the current sprite in place.
	/// </summary>
	private void SetSoulRun(int _level)
	{
		if (_level == 0)
		{
			this.m_soulTippic.GetComponent<UISprite>().spriteName = "yijie";
		}
		else if (_level == 1)
		{
			this.m_soulTippic.GetComponent<UISprite>().spriteName = "erjie";
		}
		else if (_level == 2)
		{
			this.m_soulTippic.GetComponent<UISprite>().spriteName = "sanjie";
		}
	}

	/// <summary>
	/// Builds the preset soul appearance for an appearance level and a job from 1 to 5. Levels 0 to
	/// 2 also show the tip with SetSoulRun, while levels 3 and 4 hide it.
	/// </summary>
	public void setAppear(int _level, int _job)
	{
		if (this.moFBX != null)
		{
			DestroyUtils.GameDestory(this.moFBX);
			this.moFBX = null;
		}
		if (ObjectManager.mRole == null)
		{
			return;
		}
		IGameSceneObj mDataObject = ObjectManager.mRole.mDataObject;
		if (mDataObject == null)
		{
			return;
		}
		string weaponId = string.Empty;
		string clothId = string.Empty;
		// Jobs outside 1 to 5 would index past ten entries. The method also returns when the first
		// two lists did not load; this happens after the old model has already been destroyed.
		if (_job > 5 || _job < 1 || this.JobAppear1.Count != 10 || this.JobAppear2.Count != 10)
		{
			return;
		}
		if (_level == 0)
		{
			// For example, job 3 at level 0 takes its weapon from JobAppear1[4] and its cloth from
			// JobAppear1[5].
			weaponId = this.JobAppear1[(_job - 1) * 2];
			clothId = this.JobAppear1[(_job - 1) * 2 + 1];
			this.m_soulTip.gameObject.SetActive(true);
			this.m_soulTipbg.gameObject.SetActive(true);
			this.m_soulTippic.gameObject.SetActive(true);
			this.m_soulTipActive.gameObject.SetActive(true);
			this.SetSoulRun(_level);
		}
		else if (_level == 1)
		{
			weaponId = this.JobAppear2[(_job - 1) * 2];
			clothId = this.JobAppear2[(_job - 1) * 2 + 1];
			this.m_soulTip.gameObject.SetActive(true);
			this.m_soulTipbg.gameObject.SetActive(true);
			this.m_soulTippic.gameObject.SetActive(true);
			this.m_soulTipActive.gameObject.SetActive(true);
			this.SetSoulRun(_level);
		}
		else if (_level == 2)
		{
			weaponId = this.JobAppear3[(_job - 1) * 2];
			clothId = this.JobAppear3[(_job - 1) * 2 + 1];
			this.m_soulTip.gameObject.SetActive(true);
			this.m_soulTipbg.gameObject.SetActive(true);
			this.m_soulTippic.gameObject.SetActive(true);
			this.m_soulTipActive.gameObject.SetActive(true);
			this.SetSoulRun(_level);
		}
		else if (_level == 3)
		{
			weaponId = this.JobAppear3[(_job - 1) * 2];
			clothId = this.JobAppear3[(_job - 1) * 2 + 1];
			this.m_soulTip.gameObject.SetActive(false);
			this.m_soulTipbg.gameObject.SetActive(false);
			this.m_soulTippic.gameObject.SetActive(false);
			this.m_soulTipActive.gameObject.SetActive(false);
		}
		else if (_level == 4)
		{
			weaponId = this.JobAppear4[(_job - 1) * 2];
			clothId = this.JobAppear4[(_job - 1) * 2 + 1];
			this.m_soulTip.gameObject.SetActive(false);
			this.m_soulTipbg.gameObject.SetActive(false);
			this.m_soulTippic.gameObject.SetActive(false);
			this.m_soulTipActive.gameObject.SetActive(false);
		}
		// The wing is the one actually equipped; only the weapon and cloth come from the preset
		// lists.
		string wingId = string.Empty;
		mDataObject.QueryPropString("Wing", ref wingId);
		AssemblerControl.AssembleRole assembleRole = new AssemblerControl.AssembleRole();
		this.DiscardOldAssemle(assembleRole);
		assembleRole.strModel = ObjectManager.mRole.mstrModel;
		assembleRole.weaponId = weaponId;
		assembleRole.clothId = clothId;
		assembleRole.wingId = wingId;
		assembleRole.callFunc = new Action<AssemblerControl.AssembleRole>(this.OnAssemblerCompleteSoul);
		assembleRole.parent = this.mModelParent.transform;
		if (this.soulStr.Contains(assembleRole.weaponId))
		{
			this.g_showType = true;
		}
		else
		{
			this.g_showType = false;
		}
		AssemblerControl.AssembleRoleModel(assembleRole);
	}

	/// <summary>
	/// Sets the StrenLvNumControl flags per tab. The gem tab hides the labels, the soul tab shows
	/// them with StrenOrSoul set, and the strengthen and cast tabs show them with IsStrenPlane true
	/// and false respectively.
	/// </summary>
	public void DisplayStrenLv(StrengthenPanel.TABNAME type)
	{
		if (type == StrengthenPanel.TABNAME.GEMMOUNT)
		{
			this.m_strenLvNumControl.IsStrenPlane = true;
			this.m_strenLvNumControl.StrenOrSoul = false;
			this.m_strenLvNumControl.CanUpdate = false;
			this.m_strenLvNumControl.Hide();
		}
		else if (type == StrengthenPanel.TABNAME.SOUL)
		{
			this.m_strenLvNumControl.IsStrenPlane = true;
			this.m_strenLvNumControl.StrenOrSoul = true;
			this.m_strenLvNumControl.CanUpdate = true;
			this.m_strenLvNumControl.Show(this.m_dicEquipBoxes);
		}
		else if (type == StrengthenPanel.TABNAME.STRENGTHEN)
		{
			this.m_strenLvNumControl.IsStrenPlane = true;
			this.m_strenLvNumControl.StrenOrSoul = false;
			this.m_strenLvNumControl.CanUpdate = true;
			this.m_strenLvNumControl.Show(this.m_dicEquipBoxes);
		}
		else if (type == StrengthenPanel.TABNAME.CAST)
		{
			this.m_strenLvNumControl.IsStrenPlane = false;
			this.m_strenLvNumControl.StrenOrSoul = false;
			this.m_strenLvNumControl.CanUpdate = true;
			this.m_strenLvNumControl.Show(this.m_dicEquipBoxes);
		}
	}

	/// <summary>
	/// Only the gem tab turns the gem rows on. RefreshGemTips then applies the flag, while
	/// soulActive is only stored here.
	/// </summary>
	public void DisplaySmallSpriteTips(StrengthenPanel.TABNAME type)
	{
		switch (type)
		{
		case StrengthenPanel.TABNAME.STRENGTHEN:
			this.gemActive = false;
			this.soulActive = false;
			break;
		case StrengthenPanel.TABNAME.GEMMOUNT:
			this.gemActive = true;
			this.soulActive = false;
			break;
		case StrengthenPanel.TABNAME.SOUL:
			this.gemActive = false;
			this.soulActive = true;
			break;
		default:
			this.gemActive = false;
			this.soulActive = false;
			break;
		}
		this.RefreshGemTips();
	}

	/// <summary>
	/// Shows or hides every gemIcon row. When the rows are shown, each row is redrawn from the
	/// current equipment data.
	/// </summary>
	private void RefreshGemTips()
	{
		foreach (KeyValuePair<int, Transform> gemRow in this.m_dicGemSpritesParent)
		{
			gemRow.Value.gameObject.SetActive(this.gemActive);
			if (this.gemActive)
			{
				if (this.m_dicEquipGemSprites.ContainsKey(gemRow.Key))
				{
					this.UpdateGemTipByIndex(gemRow.Key);
				}
				else
				{
					LogSystem.Log(new object[]
					{
						"dicEquipGemSprites does not contain the index: ",
						gemRow.Key,
						" in dicGemSpritesParent,please check the data initialization"
					});
				}
			}
		}
	}

	/// <summary>
	/// Follows the same pattern as RefreshGemTips, driven by soulActive and the soul sprite maps.
	/// </summary>
	private void RefreshSoulTips()
	{
		foreach (KeyValuePair<int, Transform> soulRow in this.m_dicSoulSpritesParent)
		{
			soulRow.Value.gameObject.SetActive(this.soulActive);
			if (this.soulActive)
			{
				if (this.m_dicEquipSoulSprites.ContainsKey(soulRow.Key))
				{
					this.UpdateSoulTipByIndex(soulRow.Key);
				}
				else
				{
					LogSystem.Log(new object[]
					{
						"dicEquipSoulSprites does not contain the index: ",
						soulRow.Key,
						" in dicSoulSpritesParent,please check the data initialization"
					});
				}
			}
		}
	}

	/// <summary>
	/// Maps the jewel item type to a sprite name. Types 241 to 247 map to bskong sprites and 248 to
	/// 252 to lingxing1 to lingxing5.
	/// </summary>
	private string GetGemSpriteNameByGemId(string gemId)
	{
		int jewelType = 0;
		JewelItemInfo jewelItemInfo = ItemManager.GetJewelItemInfo(gemId);
		if (jewelItemInfo != null)
		{
			jewelType = jewelItemInfo.iItemType;
		}
		string result = string.Empty;
		switch (jewelType)
		{
		case 241:
			result = "bskonglan";
			break;
		case 242:
			result = "bskongzi";
			break;
		case 243:
			result = "bskongshenhong";
			break;
		case 244:
			result = "bskongcheng";
			break;
		case 245:
			result = "bskonghong";
			break;
		case 246:
			result = "bskonghuang";
			break;
		case 247:
			result = "bskonglv";
			break;
		case 248:
			result = "lingxing1";
			break;
		case 249:
			result = "lingxing2";
			break;
		case 250:
			result = "lingxing3";
			break;
		case 251:
			result = "lingxing4";
			break;
		case 252:
			result = "lingxing5";
			break;
		// Unknown types fall back to the same sprite as type 245. A gem with no item info has type
		// 0 and also falls back here.
		default:
			result = "bskonghong";
			break;
		}
		return result;
	}

	/// <summary>
	/// Redraws the gem sprites of one slot from its gem id list. An empty slot hides its whole row.
	/// </summary>
	private void UpdateGemTipByIndex(int index)
	{
		if (Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(index) == null)
		{
			if (this.m_dicGemSpritesParent.ContainsKey(index))
			{
				this.m_dicGemSpritesParent[index].gameObject.SetActive(false);
			}
			return;
		}
		List<string> boxGemList = Instance.Get<RoleEquipmentInfo>().GetBoxGemList(index);
		if (boxGemList != null)
		{
			if (this.m_dicEquipGemSprites.ContainsKey(index))
			{
				UISprite[] gemSprites = this.m_dicEquipGemSprites[index];
				for (int i = 0; i < gemSprites.Length; i++)
				{
					// All five sprites are hidden first, so gems that were removed do not stay
					// visible.
					gemSprites[i].gameObject.SetActive(false);
				}
				int shownCount = 0;
				// The loop covers every entry except the last and skips empty ids. Each gem found
				// takes the next free sprite, up to five.
				for (int j = 0; j < boxGemList.Count - 1; j++)
				{
					if (!(boxGemList[j] == string.Empty) && shownCount < gemSprites.Length)
					{
						gemSprites[shownCount].gameObject.SetActive(true);
						gemSprites[shownCount].spriteName = this.GetGemSpriteNameByGemId(boxGemList[j]);
						// With the setting at 0, each gem is 16 pixels and is placed at x = 30 -
						// 18n, that is 30, 12, -6 and -24. Otherwise the spacing is 15, starting
						// at x = 15 when entry 4 is filled and at 30 when it is not.
						if (Config.IsSpecialGemOpen == "0")
						{
							gemSprites[shownCount].transform.localPosition = new Vector3(30 - 18 * shownCount, -34f, 0f);
							gemSprites[shownCount].width = gemSprites[shownCount].height = 16;
						}
						else if (boxGemList[4] != string.Empty)
						{
							gemSprites[shownCount].transform.localPosition = new Vector3(15 - 15 * shownCount, -34f, 0f);
						}
						else
						{
							gemSprites[shownCount].transform.localPosition = new Vector3(30 - 15 * shownCount, -34f, 0f);
						}
						shownCount++;
					}
				}
				// A filled entry 4 takes the next free sprite and is placed at x = 30.
				if (boxGemList[4] != string.Empty && shownCount < gemSprites.Length)
				{
					gemSprites[shownCount].gameObject.SetActive(true);
					gemSprites[shownCount].spriteName = this.GetGemSpriteNameByGemId(boxGemList[4]);
					gemSprites[shownCount].transform.localPosition = new Vector3(30f, -34f, 0f);
					shownCount++;
				}
			}
			else
			{
				LogSystem.Log(new object[]
				{
					"dicEquipGemSprites does not have the index: ",
					index
				});
			}
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"can not get box gem ids"
			});
		}
	}

	/// <summary>
	/// Shows the soul sprite of a slot only when the slot's soul id is not empty.
	/// </summary>
	private void UpdateSoulTipByIndex(int index)
	{
		string boxSoulByIndex = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(index);
		if (this.m_dicEquipSoulSprites.ContainsKey(index))
		{
			if (boxSoulByIndex == string.Empty)
			{
				this.m_dicEquipSoulSprites[index].gameObject.SetActive(false);
			}
			else
			{
				this.m_dicEquipSoulSprites[index].gameObject.SetActive(true);
			}
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"dicEquipSoulSprites does not have the index: ",
				index
			});
		}
	}

	/// <summary>
	/// Called by the equipment change event with the slot number. Only the gem sprites of that slot
	/// are redrawn.
	/// </summary>
	private void RefreshTipsOnDataChange(int index)
	{
		this.UpdateGemTipByIndex(index);
	}

	public void DisplayPanel(bool visible)
	{
		this.m_MainTransform.gameObject.SetActive(visible);
	}

	/// <summary>
	/// A click on a slot is reported as handled even when nobody subscribes to onClickEquipSlot.
	/// The soul button opens the description and hides the model under this key, and a click on the
	/// description panel closes it. Any other sender returns false.
	/// </summary>
	public bool OnClick(GameObject sender, object param)
	{
		if (this.IsEquipBox(sender.transform))
		{
			if (this.onClickEquipSlot != null)
			{
				this.onClickEquipSlot(sender.transform);
			}
			return true;
		}
		if (sender == this.m_soulSpriteBtn.gameObject)
		{
			SoulDescriptionTip.ShowSoulDescription(this.m_soulDescriptionPanel, "StrengthenRoleController");
			ModelDisplayAssembler.ShowModel("StrengthenRoleController", false);
			return true;
		}
		if (sender == this.m_soulDescriptionPanel.gameObject)
		{
			SoulDescriptionTip.Close("StrengthenRoleController");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unregisters the view callback and drops the references. The slot and sprite dictionaries are
	/// cleared in place.
	/// </summary>
	~StrengthenRoleController()
	{
		ViewSystem.UnRegistViewCallback(1, this);
		this.m_MainTransform = null;
		this.mSwitchBtn = null;
		this.m_selectFrame = null;
		if (this.m_dicEquipBoxes != null)
		{
			this.m_dicEquipBoxes.Clear();
		}
		if (this.m_dicEquipGemSprites != null)
		{
			this.m_dicEquipGemSprites.Clear();
		}
		if (this.m_dicGemSpritesParent != null)
		{
			this.m_dicGemSpritesParent.Clear();
		}
		if (this.m_dicEquipSoulSprites != null)
		{
			this.m_dicEquipSoulSprites.Clear();
		}
		if (this.m_dicSoulSpritesParent != null)
		{
			this.m_dicSoulSpritesParent.Clear();
		}
		this.m_playerName = null;
		this.m_labelLevel = null;
		this.m_labelBattlePoint = null;
		this.m_RankSprite = null;
		this.m_spJob = null;
		this.m_spCountryTag = null;
		this.m_functionTipLabel = null;
		this.mModelParent = null;
		this.sp_LeftArrow = null;
		this.sp_RightArrow = null;
		this.moFBX = null;
		this.m_soulSpriteBtn = null;
		this.m_soulDescriptionPanel = null;
	}

	/// <summary>
	/// Must be called to release what the constructor set up. It resets the light constant,
	/// discards pending builds, disposes the helper controls, unsubscribes and unbinds, destroys
	/// the model and hides the panel.
	/// </summary>
	public void Dispose()
	{
		// Assembly callbacks set the light constant to 2; -1 is passed here on teardown.
		Instance.Get<LightShaderConst>().SetLightConst(-1);
		this.DiscardOldAssemle(null);
		this.m_roleEquipmentDisplay.Dispose();
		this.m_soulEffectControl.Dispose();
		this.m_strenLvNumControl.Dispose();
		this.ClearSuitBtn();
		Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment -= new RoleEquipmentInfo.OnChangeEquipment(this.RefreshTipsOnDataChange);
		if (this.moFBX != null)
		{
			AssemblerControl.DestoryAssembleModel(this.moFBX);
			this.moFBX = null;
		}
		BindPropManager.UnBindProp(ObjectManager.mRole, "BattleAbility", new BindCallBackDelelage(this.OnBattleAbilityChanged));
		BindPropManager.UnBindProp(ObjectManager.mRole, "Level", new BindCallBackDelelage(this.OnLevelChanged));
		BindPropManager.UnBindProp(ObjectManager.mRole, "PublicOfficeCurrentLevel", new BindCallBackDelelage(this.OnRankChanged));
		this.UnBindAttribution();
		SoulDescriptionTip.Clean("StrengthenRoleController");
		this.m_MainTransform.gameObject.SetActive(false);
	}

	/// <summary>
	/// The model is rebuilt through UpdateDefualtView whenever Weapon, Wing or Cloth changes. Only
	/// the Cloth binding passes true.
	/// </summary>
	private void BindAttribution()
	{
		CGameObject mRole = ObjectManager.mRole;
		if (mRole != null)
		{
			BindPropManager.BindProp(mRole, "Weapon", new BindCallBackDelelage(this.UpdateDefualtView), false);
			BindPropManager.BindProp(mRole, "Wing", new BindCallBackDelelage(this.UpdateDefualtView), false);
			BindPropManager.BindProp(mRole, "Cloth", new BindCallBackDelelage(this.UpdateDefualtView), true);
		}
	}

	private void UnBindAttribution()
	{
		CGameObject mRole = ObjectManager.mRole;
		if (mRole != null)
		{
			BindPropManager.UnBindProp(mRole, "Weapon", new BindCallBackDelelage(this.UpdateDefualtView));
			BindPropManager.UnBindProp(mRole, "Wing", new BindCallBackDelelage(this.UpdateDefualtView));
			BindPropManager.UnBindProp(mRole, "Cloth", new BindCallBackDelelage(this.UpdateDefualtView));
		}
	}

	/// <summary>
	/// Calls DiscardAssemble on every tracked request and then tracks only the new one. Dispose
	/// passes null, which only discards.
	/// </summary>
	private void DiscardOldAssemle(AssemblerControl.AssembleRole assem)
	{
		for (int i = 0; i < this.assembleList.Count; i++)
		{
			this.assembleList[i].DiscardAssemble();
		}
		this.assembleList.Clear();
		if (assem != null)
		{
			this.assembleList.Add(assem);
		}
	}

	public void on_create_view(int view_id, int capacity)
	{
	}

	public void on_delete_view(int view_id)
	{
	}

	public void on_view_property(int view_id, int count)
	{
	}

	/// <summary>
	/// Only additions to view 1 while the soul tab is current matter. They flag g_equipNew for the
	/// next UpdateDefualtView.
	/// </summary>
	public void on_view_add(int view_id, int obj_index)
	{
		if (view_id == 1 && this.currentTab == StrengthenPanel.TABNAME.SOUL)
		{
			this.g_equipNew = true;
		}
	}

	public void on_view_remove(int view_id, int obj_index)
	{
	}

	public void on_view_object_property(int view_id, int obj_index, int count)
	{
	}

	public void on_view_object_property_change(int view_id, int obj_index, string name)
	{
	}

	/// <summary>
	/// Receives the slot transform that was clicked.
	/// </summary>
	public delegate void OnClickEquipSlot(Transform trans);
}
