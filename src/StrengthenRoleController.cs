using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

public class StrengthenRoleController : IDisposable, IDataView
{
	private const int mViewID = 1;

	private const string str_modelKey = "StrengthenRoleController";

	public static bool g_IsEnable = false;

	public bool g_showType;

	private bool g_equipNew;

	private StrengthenPanel.TABNAME currentTab;

	private Transform m_MainTransform;

	private RoleEquipmentDisplay m_roleEquipmentDisplay;

	private Transform mSwitchBtn;

	private CharacterSuitSwitch mCharacterSuitSwitch;

	private SoulEffectControl m_soulEffectControl;

	private StrenLvNumControl m_strenLvNumControl;

	private Transform m_selectFrame;

	private Dictionary<Transform, int> m_dicEquipBoxes;

	private Dictionary<int, UISprite[]> m_dicEquipGemSprites;

	private Dictionary<int, Transform> m_dicGemSpritesParent;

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

	public List<string> soulStr = new List<string>();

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

	private GameObject moFBX;

	private Transform m_soulTipbg;

	private Transform m_soulTippic;

	private Transform m_soulTip;

	private Transform m_soulTipActive;

	private Transform m_soulSpriteBtn;

	private Transform m_soulDescriptionPanel;

	private List<AssemblerControl.AssembleRole> assembleList = new List<AssemblerControl.AssembleRole>();

	/// <summary>
	/// Resolves the current player lazily, in case it was not available when the constructor ran.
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
		// InitGemsprites, InitSoulEffect and InitStrenLvNum read m_dicEquipBoxes, so
		// InitEquipBoxes must run before them. Each of them logs and returns without setting up if
		// the dictionary is null.
		this.InitEquipBoxes();
		this.InitGemsprites();
		this.InitSoulEffect();
		this.InitStrenLvNum();
		this.InitModel();
		this.BindAttribution();
		this.m_selectFrame = this.m_MainTransform.FindChild("SelectFrame");
		if (this.m_selectFrame != null)
		{
			this.m_selectFrame.gameObject.SetActive(false);
		}
		this.m_soulTip = this.m_MainTransform.FindChild("Tip");
		this.m_soulTipbg = this.m_MainTransform.FindChild("Tip/Tipbg");
		this.m_soulTippic = this.m_MainTransform.FindChild("Tip/Tippic");
		this.m_soulTipActive = this.m_MainTransform.FindChild("Tip/TipActive");
		this.m_soulTip.gameObject.SetActive(false);
		this.m_soulTipbg.gameObject.SetActive(false);
		this.m_soulTippic.gameObject.SetActive(false);
		this.m_soulTipActive.gameObject.SetActive(false);
		this.m_soulSpriteBtn = this.m_MainTransform.FindChild("SoulSpriteBtn");
		this.m_soulDescriptionPanel = this.m_MainTransform.FindChild("SoulDescriptionPanel");
		Transform transform = this.m_MainTransform.FindChild("FunctionTipLabel");
		if (transform != null)
		{
			this.m_functionTipLabel = transform.GetComponent<UILabel>();
		}
		this.mSwitchBtn = this.m_MainTransform.FindChild("SuitSwitchBtn");
		if (this.mSwitchBtn != null)
		{
			this.SetSuitBtn(this.mSwitchBtn);
		}
		Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment += new RoleEquipmentInfo.OnChangeEquipment(this.RefreshTipsOnDataChange);
		ViewSystem.RegistViewCallback(1, this);
		// Each "BestEquipN" config entry must split into exactly ten comma-separated ids: a
		// weapon/cloth pair for each of jobs 1..5, with the weapon at (job - 1) * 2 and the cloth
		// at (job - 1) * 2 + 1. If any tier fails the check, the constructor returns at that
		// point, so that tier, every later tier and soulStr stay empty.
		string[] array = GameConfigManager.GetConfigDataById("BestEquip1").Split(new char[]
		{
			','
		});
		if (array == null || array.Length != 10)
		{
			return;
		}
		string[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			string item = array2[i];
			this.JobAppear1.Add(item);
		}
		string[] array3 = GameConfigManager.GetConfigDataById("BestEquip2").Split(new char[]
		{
			','
		});
		if (array3 == null || array3.Length != 10)
		{
			return;
		}
		string[] array4 = array3;
		for (int j = 0; j < array4.Length; j++)
		{
			string item2 = array4[j];
			this.JobAppear2.Add(item2);
		}
		string[] array5 = GameConfigManager.GetConfigDataById("BestEquip3").Split(new char[]
		{
			','
		});
		if (array5 == null || array5.Length != 10)
		{
			return;
		}
		string[] array6 = array5;
		for (int k = 0; k < array6.Length; k++)
		{
			string item3 = array6[k];
			this.JobAppear3.Add(item3);
		}
		string[] array7 = GameConfigManager.GetConfigDataById("BestEquip4").Split(new char[]
		{
			','
		});
		if (array7 == null || array7.Length != 10)
		{
			return;
		}
		string[] array8 = array7;
		for (int l = 0; l < array8.Length; l++)
		{
			string item4 = array8[l];
			this.JobAppear4.Add(item4);
		}
		// soulStr collects entries 0, 2 and 4 of every tier, which are the weapon ids for jobs 1,
		// 2 and 3. AssembleModel and setAppear set g_showType when the assembled weapon is one of
		// these preview weapons.
		this.soulStr.Add(array[0]);
		this.soulStr.Add(array[2]);
		this.soulStr.Add(array[4]);
		this.soulStr.Add(array3[0]);
		this.soulStr.Add(array3[2]);
		this.soulStr.Add(array3[4]);
		this.soulStr.Add(array5[0]);
		this.soulStr.Add(array5[2]);
		this.soulStr.Add(array5[4]);
		this.soulStr.Add(array7[0]);
		this.soulStr.Add(array7[2]);
		this.soulStr.Add(array7[4]);
	}

	/// <summary>
	/// Registers slots item1..item11 as equipment indices 1..11. Every later lookup (gems, soul
	/// ring, upgrade level, selection frame) is keyed by these indices.
	/// </summary>
	private void InitEquipBoxes()
	{
		this.m_dicEquipBoxes = new Dictionary<Transform, int>();
		Transform transform = this.m_MainTransform.FindChild("item1");
		if (transform == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item1 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(transform))
		{
			this.m_dicEquipBoxes.Add(transform, 1);
		}
		Transform transform2 = this.m_MainTransform.FindChild("item2");
		if (transform2 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item2 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(transform2))
		{
			this.m_dicEquipBoxes.Add(transform2, 2);
		}
		Transform transform3 = this.m_MainTransform.FindChild("item3");
		if (transform3 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item3 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(transform3))
		{
			this.m_dicEquipBoxes.Add(transform3, 3);
		}
		Transform transform4 = this.m_MainTransform.FindChild("item4");
		if (transform4 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item4 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(transform4))
		{
			this.m_dicEquipBoxes.Add(transform4, 4);
		}
		Transform transform5 = this.m_MainTransform.FindChild("item5");
		if (transform5 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item5 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(transform5))
		{
			this.m_dicEquipBoxes.Add(transform5, 5);
		}
		Transform transform6 = this.m_MainTransform.FindChild("item6");
		if (transform6 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item6 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(transform6))
		{
			this.m_dicEquipBoxes.Add(transform6, 6);
		}
		Transform transform7 = this.m_MainTransform.FindChild("item7");
		if (transform7 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item7 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(transform7))
		{
			this.m_dicEquipBoxes.Add(transform7, 7);
		}
		Transform transform8 = this.m_MainTransform.FindChild("item8");
		if (transform8 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item8 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(transform8))
		{
			this.m_dicEquipBoxes.Add(transform8, 8);
		}
		Transform transform9 = this.m_MainTransform.FindChild("item9");
		if (transform9 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item9 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(transform9))
		{
			this.m_dicEquipBoxes.Add(transform9, 9);
		}
		Transform transform10 = this.m_MainTransform.FindChild("item10");
		if (transform10 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item10 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(transform10))
		{
			this.m_dicEquipBoxes.Add(transform10, 10);
		}
		Transform transform11 = this.m_MainTransform.FindChild("item11");
		if (transform11 == null)
		{
			LogSystem.Log(new object[]
			{
				"equip slot:item11 not found"
			});
		}
		if (!this.m_dicEquipBoxes.ContainsKey(transform11))
		{
			this.m_dicEquipBoxes.Add(transform11, 11);
		}
		this.m_roleEquipmentDisplay = new RoleEquipmentDisplay(this.m_dicEquipBoxes);
	}

	/// <summary>
	/// Each slot's "gemIcon" child is expected to hold gem1..gem5. A missing gem leaves a null
	/// entry in the five-element array, and slots without "gemIcon" get no entry at all.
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
		foreach (Transform current in this.m_dicEquipBoxes.Keys)
		{
			Transform transform = current.FindChild("gemIcon");
			if (transform == null)
			{
				LogSystem.Log(new object[]
				{
					"gemIcon not found,parent:",
					current.name
				});
			}
			else
			{
				int num = 5;
				UISprite[] array = new UISprite[num];
				for (int i = 1; i <= num; i++)
				{
					Transform transform2 = transform.FindChild(UtilTools.StringBuilder(new object[]
					{
						"gem",
						i.ToString()
					}));
					if (transform2 == null)
					{
						LogSystem.Log(new object[]
						{
							current.name,
							":gem",
							i.ToString(),
							" gameObject not found"
						});
					}
					else
					{
						UISprite component = transform2.GetComponent<UISprite>();
						if (component == null)
						{
							LogSystem.Log(new object[]
							{
								current.name,
								":gem",
								i.ToString(),
								" UISprite com not found"
							});
						}
						else
						{
							array[i - 1] = component;
						}
					}
				}
				int num2 = this.m_dicEquipBoxes[current];
				if (!this.m_dicGemSpritesParent.ContainsKey(num2))
				{
					this.m_dicGemSpritesParent.Add(num2, transform);
				}
				else
				{
					LogSystem.Log(new object[]
					{
						"m_dicGemSpritesParent's index: ",
						num2,
						" is duplicated"
					});
				}
				if (!this.m_dicEquipGemSprites.ContainsKey(num2))
				{
					this.m_dicEquipGemSprites.Add(num2, array);
				}
				else
				{
					LogSystem.Log(new object[]
					{
						"m_dicEquipGemSprites' index: ",
						num2,
						" is duplicated"
					});
				}
			}
		}
	}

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
		foreach (Transform current in this.m_dicEquipBoxes.Keys)
		{
			Transform transform = current.FindChild("soulIcon");
			if (transform == null)
			{
				LogSystem.Log(new object[]
				{
					"soulIcon not found,parent:",
					current.name
				});
			}
			else
			{
				Transform transform2 = transform.FindChild("soul");
				if (transform2 == null)
				{
					LogSystem.Log(new object[]
					{
						current.name,
						":soul gameObject not found"
					});
				}
				else
				{
					UISprite component = transform2.GetComponent<UISprite>();
					if (component == null)
					{
						LogSystem.Log(new object[]
						{
							current.name,
							":soul UISprite com not found"
						});
					}
					else
					{
						int num = this.m_dicEquipBoxes[current];
						if (!this.m_dicSoulSpritesParent.ContainsKey(num))
						{
							this.m_dicSoulSpritesParent.Add(num, transform);
						}
						else
						{
							LogSystem.Log(new object[]
							{
								"m_dicSoulSpritesParent's index: ",
								num,
								" is duplicated"
							});
						}
						if (!this.m_dicEquipSoulSprites.ContainsKey(num))
						{
							this.m_dicEquipSoulSprites.Add(num, component);
						}
						else
						{
							LogSystem.Log(new object[]
							{
								"m_dicEquipSoulSprites' index: ",
								num,
								" is duplicated"
							});
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Slots without an "Effect/SoulRing" child are left out, so SoulEffectControl only drives the
	/// slots that have a ring.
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
		Dictionary<int, GameObject> dictionary = new Dictionary<int, GameObject>();
		foreach (Transform current in this.m_dicEquipBoxes.Keys)
		{
			Transform transform = current.FindChild("Effect/SoulRing");
			if (transform != null && !dictionary.ContainsKey(this.m_dicEquipBoxes[current]))
			{
				dictionary.Add(this.m_dicEquipBoxes[current], transform.gameObject);
			}
		}
		this.m_soulEffectControl = new SoulEffectControl(dictionary, false);
	}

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
		Dictionary<int, UILabel> dictionary = new Dictionary<int, UILabel>();
		foreach (Transform current in this.m_dicEquipBoxes.Keys)
		{
			Transform transform = current.FindChild("StrLv/Label");
			if (transform != null && !dictionary.ContainsKey(this.m_dicEquipBoxes[current]))
			{
				// The StrLv container is activated here. StrenLvNumControl then shows or hides it
				// per tab through Show and Hide.
				transform.parent.gameObject.SetActive(true);
				UILabel component = transform.GetComponent<UILabel>();
				dictionary.Add(this.m_dicEquipBoxes[current], component);
			}
		}
		this.m_strenLvNumControl = new StrenLvNumControl(dictionary, this.m_dicEquipBoxes, true, true);
	}

	public bool IsEquipBox(Transform target)
	{
		return target != null && this.m_dicEquipBoxes != null && this.m_dicEquipBoxes.ContainsKey(target);
	}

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
	/// Linear search by slot index; returns false and leaves the frame in place when no slot has
	/// that index.
	/// </summary>
	public bool SetSelectFramePos(int index)
	{
		using (Dictionary<Transform, int>.Enumerator enumerator = this.m_dicEquipBoxes.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<Transform, int> current = enumerator.Current;
				if (current.Value == index)
				{
					Transform key = current.Key;
					this.m_selectFrame.localPosition = key.localPosition;
					SoundControl.PlayUIAudio(UIPlaySound.SoundMode.TipsEject);
					return true;
				}
			}
		}
		return false;
	}

	public void ActiveSelectFrame(bool flag)
	{
		if (this.m_selectFrame != null)
		{
			this.m_selectFrame.gameObject.SetActive(flag);
			return;
		}
		LogSystem.Log(new object[]
		{
			"selectFrame not assigned"
		});
	}

	/// <summary>
	/// Returns -1 for a transform that is not a registered slot.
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
	/// Returns null when no slot carries the index.
	/// </summary>
	public Transform GetEquipBoxTrans(int index)
	{
		using (Dictionary<Transform, int>.KeyCollection.Enumerator enumerator = this.m_dicEquipBoxes.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Transform current = enumerator.Current;
				if (this.m_dicEquipBoxes[current] == index)
				{
					return current;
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

	private void SetSuitBtn(Transform btn)
	{
		this.ClearSuitBtn();
		this.mCharacterSuitSwitch = new CharacterSuitSwitch(btn);
	}

	private void InitModel()
	{
		try
		{
			this.mModelParent = this.m_MainTransform.FindChild("Model");
			this.sp_LeftArrow = this.m_MainTransform.FindChild("CircleArrow/LeftButton").GetComponent<UISprite>();
			this.sp_RightArrow = this.m_MainTransform.FindChild("CircleArrow/RightButton").GetComponent<UISprite>();
			if (this.mModelParent != null)
			{
				Transform transform = this.mModelParent.transform.FindChild("ModelTexture");
				this.mSpinWithMouse = transform.GetComponent<SpinWithMouse>();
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
	/// Bound to the Weapon, Wing and Cloth properties. Off the soul tab, or when no preview weapon
	/// is shown, this re-assembles the real equipment. On the soul tab with a preview showing, only
	/// a new view item flagged by on_view_add re-runs the preview; any other change hides the soul
	/// tips and shows the real gear.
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
		// The flag is consumed by every property change, so a single on_view_add triggers at most
		// one preview refresh.
		this.g_equipNew = false;
	}

	/// <summary>
	/// Rebuilds the 3D model from the player's current weapon, wing and cloth. Any previous model
	/// is destroyed first, and g_showType records whether the assembled weapon is a soul preview
	/// weapon.
	/// </summary>
	private void AssembleModel()
	{
		if (ObjectManager.mRole == null)
		{
			return;
		}
		if (this.moFBX != null)
		{
			DestroyUtils.GameDestory(this.moFBX);
			this.moFBX = null;
		}
		IGameSceneObj mDataObject = ObjectManager.mRole.mDataObject;
		string mstrModel = ObjectManager.mRole.mstrModel;
		string text = string.Empty;
		string text2 = string.Empty;
		string text3 = string.Empty;
		this.GetModelRes(mDataObject, mstrModel, ref text, ref text2, ref text3);
		AssemblerControl.AssembleRole assembleRole = new AssemblerControl.AssembleRole();
		this.DiscardOldAssemle(assembleRole);
		assembleRole.strModel = mstrModel;
		assembleRole.weaponId = text;
		assembleRole.clothId = text3;
		assembleRole.wingId = text2;
		assembleRole.callFunc = new Action<AssemblerControl.AssembleRole>(this.OnAssemblerComplete);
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
	/// Returns false without touching the ref strings when there is no data object or no model
	/// name, so callers keep their empty defaults.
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

	private void OnAssemblerComplete(AssemblerControl.AssembleRole assemb)
	{
		if (!assemb.isFinished)
		{
			return;
		}
		this.moFBX = assemb.fbxObj;
		string value = string.Empty;
		string value2 = string.Empty;
		string value3 = string.Empty;
		IGameSceneObj mDataObject = ObjectManager.mRole.mDataObject;
		string mstrModel = ObjectManager.mRole.mstrModel;
		this.GetModelRes(mDataObject, mstrModel, ref value, ref value2, ref value3);
		// The equipped weapon, wing or cloth may have changed while this assembly was loading. In
		// that case the finished model is stale, so a new assembly is started for the current gear
		// and this one is not placed.
		if (value != assemb.weaponId || value2 != assemb.wingId || value3 != assemb.clothId)
		{
			this.AssembleModel();
			return;
		}
		Transform parent = assemb.parent;
		Vector3 localScale = assemb.fbxObj.transform.localScale;
		float num = localScale.x;
		// A near-zero x scale is replaced with 1, so the scaleFactor division below never divides
		// by zero.
		if (num < 0.01f)
		{
			num = 1f;
		}
		assemb.fbxObj.transform.parent = parent;
		assemb.fbxObj.name = "Role";
		ModelInfo modelInfo = RoleConfigManager.GetModelInfo(assemb.strModel);
		// The scale multiplier is 115 when iSex is 1, 121 otherwise, and 120 when the model has no
		// config entry. For example, a source localScale.x of 0.01 becomes 1.2 under the default
		// 120.
		int num2 = 120;
		if (modelInfo != null)
		{
			if (modelInfo.iSex == 1)
			{
				num2 = 115;
			}
			else
			{
				num2 = 121;
			}
		}
		assemb.fbxObj.transform.localScale = localScale * (float)num2;
		Vector3 zero = Vector3.zero;
		zero.z = -180f;
		zero.y = -166f;
		Vector3 zero2 = Vector3.zero;
		zero2.y = 180f;
		if (this.mSpinWithMouse != null)
		{
			this.mSpinWithMouse.target = this.moFBX.transform;
			this.mSpinWithMouse.speed = 1f;
		}
		UtilTools.ChangeShader(assemb.fbxObj);
		// The light constant is set to 2 while the model is shown; Dispose restores it with -1.
		Instance.Get<LightShaderConst>().SetLightConst(2);
		assemb.fbxObj.transform.localRotation = Quaternion.Euler(zero2);
		assemb.fbxObj.transform.localPosition = zero;
		AnimationProxy component = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();
		Instance.Get<ActionControl>().DoAction(component, ActionName.AC_STAND3, string.Empty, null);
		assemb.fbxObj.AddComponent<ModelIdleLoop>();
		UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));
		UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);
		// Particle systems are rescaled by the ratio of the model's final world x-scale to its
		// original local x-scale. This keeps effects proportional after the model is parented
		// under the UI and multiplied above.
		float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / num;
		NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);
		ModelLoadEffect[] componentsInChildren = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
		if (componentsInChildren != null && componentsInChildren.Length > 0)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				// Effects that finish loading after the model receive the same particle scale and
				// render queue through this callback. Each callback captures this call's
				// scaleFactor.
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
	/// Completion handler for the soul-tab preview. Unlike OnAssemblerComplete, it does not compare
	/// the result with the equipped gear, because the preview deliberately shows best-tier pieces
	/// the player may not wear.
	/// </summary>
	private void OnAssemblerCompleteSoul(AssemblerControl.AssembleRole assemb)
	{
		if (!assemb.isFinished)
		{
			return;
		}
		this.moFBX = assemb.fbxObj;
		string value = string.Empty;
		string value2 = string.Empty;
		string value3 = string.Empty;
		IGameSceneObj mDataObject = ObjectManager.mRole.mDataObject;
		string mstrModel = ObjectManager.mRole.mstrModel;
		this.GetModelRes(mDataObject, mstrModel, ref value, ref value2, ref value3);
		Transform parent = assemb.parent;
		Vector3 localScale = assemb.fbxObj.transform.localScale;
		float num = localScale.x;
		if (num < 0.01f)
		{
			num = 1f;
		}
		assemb.fbxObj.transform.parent = parent;
		assemb.fbxObj.name = "Role";
		ModelInfo modelInfo = RoleConfigManager.GetModelInfo(assemb.strModel);
		int num2 = 120;
		if (modelInfo != null)
		{
			if (modelInfo.iSex == 1)
			{
				num2 = 115;
			}
			else
			{
				num2 = 121;
			}
		}
		assemb.fbxObj.transform.localScale = localScale * (float)num2;
		Vector3 zero = Vector3.zero;
		zero.z = -180f;
		zero.y = -166f;
		Vector3 zero2 = Vector3.zero;
		zero2.y = 180f;
		if (this.mSpinWithMouse != null)
		{
			this.mSpinWithMouse.target = this.moFBX.transform;
			this.mSpinWithMouse.speed = 1f;
		}
		UtilTools.ChangeShader(assemb.fbxObj);
		Instance.Get<LightShaderConst>().SetLightConst(2);
		assemb.fbxObj.transform.localRotation = Quaternion.Euler(zero2);
		assemb.fbxObj.transform.localPosition = zero;
		AnimationProxy component = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();
		Instance.Get<ActionControl>().DoAction(component, ActionName.AC_STAND3, string.Empty, null);
		assemb.fbxObj.AddComponent<ModelIdleLoop>();
		UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));
		UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);
		float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / num;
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
	/// The arrow pointing in the drag direction is highlighted. A zero x delta leaves both arrows
	/// as they are.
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
	/// Releasing the press resets both arrows to the idle sprite.
	/// </summary>
	private void OnModelPress(bool isDown)
	{
		if (!isDown)
		{
			this.sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
			this.sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
		}
	}

	private void SetPlayerName()
	{
		Transform transform = this.m_MainTransform.FindChild("Title/playerName");
		if (transform != null)
		{
			this.m_playerName = transform.GetComponent<UILabel>();
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"name setting error"
			});
			return;
		}
		string text = string.Empty;
		if (this.MPlayer != null)
		{
			this.mPlayer.QueryPropStringW("Name", ref text);
			this.m_playerName.text = text;
		}
	}

	private void SetPlayerLevel()
	{
		Transform transform = this.m_MainTransform.FindChild("Title/playerLV");
		if (transform != null)
		{
			this.m_labelLevel = transform.GetComponent<UINumLabel>();
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"Lv setting error"
			});
			return;
		}
		// Level changes update the label through OnLevelChanged until Dispose unbinds it.
		BindPropManager.BindProp(ObjectManager.mRole, "Level", new BindCallBackDelelage(this.OnLevelChanged), true);
	}

	private void OnLevelChanged(IGameSceneObj sceneObj)
	{
		int num = 1;
		if (this.MPlayer != null)
		{
			this.mPlayer.QueryPropInt("Level", ref num);
			this.m_labelLevel.WriteConstomNumText(num.ToString(), "lv", string.Empty);
		}
	}

	private void SetPlayerBattlePoint()
	{
		Transform transform = this.m_MainTransform.FindChild("BattlePointBack/battlePoint");
		if (transform != null)
		{
			this.m_labelBattlePoint = transform.GetComponent<UINumLabel>();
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

	private void OnBattleAbilityChanged(IGameSceneObj sceneObj)
	{
		int num = 0;
		if (this.MPlayer != null)
		{
			this.mPlayer.QueryPropInt("BattleAbility", ref num);
			this.m_labelBattlePoint.WriteConstomNumText(num.ToString(), "zdl", string.Empty);
		}
	}

	private void SetRankName()
	{
		Transform transform = this.m_MainTransform.FindChild("RankSprite");
		if (transform != null)
		{
			this.m_RankSprite = transform.GetComponent<UISprite>();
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

	private void OnRankChanged(IGameSceneObj sceneObj)
	{
		int num = 0;
		sceneObj.QueryPropInt("PublicOfficeCurrentLevel", ref num);
		if (!this.m_RankSprite.gameObject.activeSelf)
		{
			this.m_RankSprite.gameObject.SetActive(true);
		}
		// Sprite names are 1-based, so office level 0 uses "RankIcon1".
		this.m_RankSprite.spriteName = UtilTools.StringBuilder(new object[]
		{
			"RankIcon",
			num + 1
		});
		this.m_RankSprite.MakePixelPerfect();
		// After pixel-perfect sizing, the sprite is enlarged by 1 / 0.79, about 27 %. For example,
		// a 38 px width becomes 48 after truncation.
		this.m_RankSprite.width = (int)((float)this.m_RankSprite.width / 0.79f);
		this.m_RankSprite.height = (int)((float)this.m_RankSprite.height / 0.79f);
	}

	private void SetCountryTag()
	{
		Transform transform = this.m_MainTransform.FindChild("Title/countyTag");
		if (transform != null)
		{
			this.m_spCountryTag = transform.GetComponent<UISprite>();
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"m_spCountryTag setting error"
			});
			return;
		}
		// The nation sprite is "Nation" followed by the raw value, so nation 0 uses "Nation0".
		int num = 0;
		if (this.MPlayer != null)
		{
			this.mPlayer.QueryPropInt("Nation", ref num);
			this.m_spCountryTag.spriteName = UtilTools.StringBuilder(new object[]
			{
				"Nation",
				num.ToString()
			});
			this.m_spCountryTag.gameObject.SetActive(true);
		}
	}

	private void SetJobSprite()
	{
		Transform transform = this.m_MainTransform.FindChild("Class/Value");
		if (transform != null)
		{
			this.m_spJob = transform.GetComponent<UISprite>();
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
	/// Tabs not listed here leave the previous tip text in place.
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
	/// Tab switch. The gem tips and soul effect are refreshed before currentTab is updated, and
	/// DisplaySoulEffect reads the previous model state while rebuilding it.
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
	/// Leaving the soul tab restores the real equipment model and re-enables the suit switch. On
	/// the soul tab the switch is disabled and the preview is shown. If the switch has no UIButton,
	/// setSoulShow is not reached.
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
		// At unified soul class 4, that class is used directly; otherwise the suit query decides
		// which tier to preview.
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
	/// Maps tiers 0..2 to their tip sprite. Other values leave the current sprite unchanged.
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
	/// Shows the best-equipment model for a soul tier and job. Tiers 0..2 show the tip with its
	/// tier sprite. Tier 3 reuses the tier-3 appearance without the tip, and tier 4 uses JobAppear4
	/// without the tip. Any other tier leaves the weapon and cloth ids empty.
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
		string empty = string.Empty;
		string empty2 = string.Empty;
		// The job must lie in 1..5, so the highest index read is (5 - 1) * 2 + 1 = 9, the last of
		// the ten entries. Only the first two tiers are length-checked here; the constructor
		// leaves later tiers empty when an earlier config entry fails its check.
		if (_job > 5 || _job < 1 || this.JobAppear1.Count != 10 || this.JobAppear2.Count != 10)
		{
			return;
		}
		if (_level == 0)
		{
			empty = this.JobAppear1[(_job - 1) * 2];
			empty2 = this.JobAppear1[(_job - 1) * 2 + 1];
			this.m_soulTip.gameObject.SetActive(true);
			this.m_soulTipbg.gameObject.SetActive(true);
			this.m_soulTippic.gameObject.SetActive(true);
			this.m_soulTipActive.gameObject.SetActive(true);
			this.SetSoulRun(_level);
		}
		else if (_level == 1)
		{
			empty = this.JobAppear2[(_job - 1) * 2];
			empty2 = this.JobAppear2[(_job - 1) * 2 + 1];
			this.m_soulTip.gameObject.SetActive(true);
			this.m_soulTipbg.gameObject.SetActive(true);
			this.m_soulTippic.gameObject.SetActive(true);
			this.m_soulTipActive.gameObject.SetActive(true);
			this.SetSoulRun(_level);
		}
		else if (_level == 2)
		{
			empty = this.JobAppear3[(_job - 1) * 2];
			empty2 = this.JobAppear3[(_job - 1) * 2 + 1];
			this.m_soulTip.gameObject.SetActive(true);
			this.m_soulTipbg.gameObject.SetActive(true);
			this.m_soulTippic.gameObject.SetActive(true);
			this.m_soulTipActive.gameObject.SetActive(true);
			this.SetSoulRun(_level);
		}
		else if (_level == 3)
		{
			empty = this.JobAppear3[(_job - 1) * 2];
			empty2 = this.JobAppear3[(_job - 1) * 2 + 1];
			this.m_soulTip.gameObject.SetActive(false);
			this.m_soulTipbg.gameObject.SetActive(false);
			this.m_soulTippic.gameObject.SetActive(false);
			this.m_soulTipActive.gameObject.SetActive(false);
		}
		else if (_level == 4)
		{
			empty = this.JobAppear4[(_job - 1) * 2];
			empty2 = this.JobAppear4[(_job - 1) * 2 + 1];
			this.m_soulTip.gameObject.SetActive(false);
			this.m_soulTipbg.gameObject.SetActive(false);
			this.m_soulTippic.gameObject.SetActive(false);
			this.m_soulTipActive.gameObject.SetActive(false);
		}
		// The preview keeps the player's actual wing; only the weapon and cloth are replaced.
		string empty3 = string.Empty;
		mDataObject.QueryPropString("Wing", ref empty3);
		AssemblerControl.AssembleRole assembleRole = new AssemblerControl.AssembleRole();
		this.DiscardOldAssemle(assembleRole);
		assembleRole.strModel = ObjectManager.mRole.mstrModel;
		assembleRole.weaponId = empty;
		assembleRole.clothId = empty2;
		assembleRole.wingId = empty3;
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
	/// CAST is the only tab that clears IsStrenPlane. GEMMOUNT hides the numbers entirely, and SOUL
	/// switches the control to soul levels through StrenOrSoul.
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
	/// Only the GEMMOUNT tab shows gem markers. Every other tab hides every gem row through
	/// RefreshGemTips.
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
	/// Rows are toggled by gemActive; contents are refilled only while the rows are visible.
	/// </summary>
	private void RefreshGemTips()
	{
		foreach (KeyValuePair<int, Transform> current in this.m_dicGemSpritesParent)
		{
			current.Value.gameObject.SetActive(this.gemActive);
			if (this.gemActive)
			{
				if (this.m_dicEquipGemSprites.ContainsKey(current.Key))
				{
					this.UpdateGemTipByIndex(current.Key);
				}
				else
				{
					LogSystem.Log(new object[]
					{
						"dicEquipGemSprites does not contain the index: ",
						current.Key,
						" in dicGemSpritesParent,please check the data initialization"
					});
				}
			}
		}
	}

	private void RefreshSoulTips()
	{
		foreach (KeyValuePair<int, Transform> current in this.m_dicSoulSpritesParent)
		{
			current.Value.gameObject.SetActive(this.soulActive);
			if (this.soulActive)
			{
				if (this.m_dicEquipSoulSprites.ContainsKey(current.Key))
				{
					this.UpdateSoulTipByIndex(current.Key);
				}
				else
				{
					LogSystem.Log(new object[]
					{
						"dicEquipSoulSprites does not contain the index: ",
						current.Key,
						" in dicSoulSpritesParent,please check the data initialization"
					});
				}
			}
		}
	}

	/// <summary>
	/// Maps a jewel item type (241..252) to its socket sprite. Unknown types, and ids with no jewel
	/// info (type stays 0), fall back to "bskonghong".
	/// </summary>
	private string GetGemSpriteNameByGemId(string gemId)
	{
		int num = 0;
		JewelItemInfo jewelItemInfo = ItemManager.GetJewelItemInfo(gemId);
		if (jewelItemInfo != null)
		{
			num = jewelItemInfo.iItemType;
		}
		string result = string.Empty;
		switch (num)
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
		default:
			result = "bskonghong";
			break;
		}
		return result;
	}

	/// <summary>
	/// Lays out the gem markers for one slot. Entries before the last are regular sockets and are
	/// packed left to right, skipping empty ids. Index 4 is drawn separately at x = 30, so the list
	/// must hold at least five entries.
	/// </summary>
	private void UpdateGemTipByIndex(int index)
	{
		// An empty slot hides its whole gem row.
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
				UISprite[] array = this.m_dicEquipGemSprites[index];
				// Every marker is hidden first, so markers for gems that were removed do not
				// linger.
				for (int i = 0; i < array.Length; i++)
				{
					array[i].gameObject.SetActive(false);
				}
				int num = 0;
				for (int j = 0; j < boxGemList.Count - 1; j++)
				{
					if (!(boxGemList[j] == string.Empty) && num < array.Length)
					{
						array[num].gameObject.SetActive(true);
						array[num].spriteName = this.GetGemSpriteNameByGemId(boxGemList[j]);
						if (Config.IsSpecialGemOpen == "0")
						{
							// With special gems off, markers are 16 px and step 18 px leftward
							// from x = 30: 30, 12, -6, -24.
							array[num].transform.localPosition = new Vector3((float)(30 - 18 * num), -34f, 0f);
							array[num].width = array[num].height = 16;
						}
						else if (boxGemList[4] != string.Empty)
						{
							// When a special gem is present, regular markers shift to 15, 0, -15,
							// -30, freeing x = 30 for the special gem placed after the loop.
							// Without one, they sit at 30, 15, 0, -15.
							array[num].transform.localPosition = new Vector3((float)(15 - 15 * num), -34f, 0f);
						}
						else
						{
							array[num].transform.localPosition = new Vector3((float)(30 - 15 * num), -34f, 0f);
						}
						num++;
					}
				}
				if (boxGemList[4] != string.Empty && num < array.Length)
				{
					array[num].gameObject.SetActive(true);
					array[num].spriteName = this.GetGemSpriteNameByGemId(boxGemList[4]);
					array[num].transform.localPosition = new Vector3(30f, -34f, 0f);
					num++;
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

	private void UpdateSoulTipByIndex(int index)
	{
		// A slot's soul marker is shown only when the slot has a non-empty soul id.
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
	/// Called on equipment changes so the gem row of the changed slot is rebuilt.
	/// </summary>
	private void RefreshTipsOnDataChange(int index)
	{
		this.UpdateGemTipByIndex(index);
	}

	public void DisplayPanel(bool flag)
	{
		this.m_MainTransform.gameObject.SetActive(flag);
	}

	/// <summary>
	/// Equipment slots are checked first and forwarded to onClickEquipSlot. The soul button opens
	/// the description under this controller's key and hides the model shown under the same key,
	/// and a click on the open panel closes it.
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
	/// The view callback registered in the constructor is released only here, not in Dispose.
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
	/// Reverses the constructor's setup: the light constant, pending assembly, child controllers,
	/// equipment-change event, displayed model and property bindings, then hides the panel.
	/// </summary>
	public void Dispose()
	{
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
	/// The model follows the Weapon, Wing and Cloth properties, all handled by UpdateDefualtView.
	/// UnBindAttribution must mirror these three bindings.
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
	/// Only one assembly is tracked at a time. Starting a new one discards every pending request,
	/// so a late completion of an older request cannot overwrite the newer model. Passing null, as
	/// Dispose does, just discards.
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
	/// View 1 is the id registered in the constructor (mViewID). An item added while the soul tab
	/// is current marks the next equipment property change as a preview refresh.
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

	public delegate void OnClickEquipSlot(Transform trans);
}
