/*
 * Displays ride data received as fullData. ToView parses it into RemoteRideVoList.
 * RefreshMountData fills the left grid with those rides first and all other local rides after.
 * Selecting a row runs OnSetCurrent, which passes the ride to the train and skill panels, writes
 * stats, fight value and quality hints, and starts an asynchronous load of the 3D model.
 * OnGridChange draws each row and re-runs OnSetCurrent for the selected index. CurrentTabIndex
 * switches the three right-hand sub UIs. OnStart finds every widget, so it must run before the
 * other methods, and OnHide and OnDestroy release the model.
 */
using System.Collections.Generic;
using UnityEngine;
public class ThirdRoleMountContainer : ThirdBase
{
	private const int TOTALCOUNT = 3;
	private UIGrid mGrid;

	private UILabel mQualityOpenFunc;

	private UITexture mGround;

	private GameObject model;

	private GameObject modelParent;

	private UITexture mModelTexture;

	private UISprite mountStepsSprite;

	private UINumLabel fightValueLabel;

	private UISprite sp_LeftArrow;

	private UISprite sp_RightArrow;

	private UILabel mlabPropsLabel;

	private UIGridItem mLastGridItem;

	private UILabel mlabMoveSpeed;

	/// <summary>
	/// -1 means no row is current. Comparing against the grid index means reselecting the same row
	/// does not reload its details.
	/// </summary>
	private int lastSelectedIndex = -1;

	private MountsPanel.RemoteRideVo mCurRemoteRideVo;

	private ThirdRoleHorseTrainPanel mTrainPanel;

	private ThirdRoleHorseSkillPanel mSkillPanel;

	/// <summary>
	/// Parsed remote rides keyed by rideId; the callers treat a ride present here as owned.
	/// </summary>
	private Dictionary<string, MountsPanel.RemoteRideVo> RemoteRideVoList = new Dictionary<string, MountsPanel.RemoteRideVo>();

	private int currenttabindex = -1;

	/// <summary>
	/// These four arrays are indexed by tab, as set up in OnStart: 0 is the info tab, 1 the train
	/// tab, 2 the skill tab.
	/// </summary>
	private UISprite[] mMainTagSprites = new UISprite[3];

	private UILabel[] mMainTagLabels = new UILabel[3];

	private GameObject[] mSubUI = new GameObject[3];

	private GameObject[] mSubButton = new GameObject[3];

	public int CurrentTabIndex
	{
		get
		{
			return currenttabindex;
		}
		set
		{
			// Out-of-range or unchanged values are ignored, so setting the current tab again does
			// not redraw the tabs.
			if (value > -1 && value < 3 && currenttabindex != value)
			{
				currenttabindex = value;
				OnTabChange();
			}
		}
	}

	public ThirdRoleMountContainer(GameObject go)
		: base(go, ThirdRoleViewPanel.SNS_DATA_Em.SNS_DATA_REQUEST_FORM_RANK_LIST_RIDE)
	{
	}

	public override void OnStart()
	{
		modelParent = GetChild("MainPart/Model");
		mModelTexture = GetChild<UITexture>("MainPart/ModelTexture");
		mQualityOpenFunc = GetChild<UILabel>("LeftPart/qualityopenfunc");
		mGround = GetChild<UITexture>("Background");
		if (mGround != null)
		{
			UtilTools.SetMainTexture(mGround, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/petBackground"));
		}
		mSubUI[0] = GetChild("RightPart/SubUI/HorseInfoPanel");
		mSubButton[0] = GetChild("RightPart/Tabs/TabInfo");
		mMainTagSprites[0] = GetChild<UISprite>("RightPart/Tabs/TabInfo");
		mMainTagLabels[0] = GetChild<UILabel>("RightPart/Tabs/TabInfo/Label");
		mSubUI[1] = GetChild("RightPart/SubUI/TrainPanel");
		mSubButton[1] = GetChild("RightPart/Tabs/TabTrain");
		mMainTagSprites[1] = GetChild<UISprite>("RightPart/Tabs/TabTrain");
		mMainTagLabels[1] = GetChild<UILabel>("RightPart/Tabs/TabTrain/Label");
		mSubUI[2] = GetChild("RightPart/SubUI/SkillPanel");
		mSubButton[2] = GetChild("RightPart/Tabs/TabSkill");
		mMainTagSprites[2] = GetChild<UISprite>("RightPart/Tabs/TabSkill");
		mMainTagLabels[2] = GetChild<UILabel>("RightPart/Tabs/TabSkill/Label");
		mountStepsSprite = GetChild<UISprite>("LeftPart/MountStepsSprite");
		fightValueLabel = GetChild<UINumLabel>("LeftPart/FightValue/FightValueLabel");
		sp_LeftArrow = GetChild<UISprite>("MainPart/CircleArrow/LeftArrow");
		sp_RightArrow = GetChild<UISprite>("MainPart/CircleArrow/RightArrow");
		mlabMoveSpeed = GetChild<UILabel>("MainPart/MoveSpeed");
		mlabPropsLabel = GetChild<UILabel>("RightPart/SubUI/HorseInfoPanel/PropsLabel");
		mGrid = GetChild<UIGrid>("LeftPart/Tab/UIGrid");
		mGrid.enabled = true;
		mGrid.BindCustomCallBack(OnGridChange);
		mGrid.SelectItem = OnGridSelected;
		mGrid.StartCustom();
		// The train and skill panels wrap their sub UIs. The info tab has no panel object;
		// OnSetCurrent fills it directly.
		mTrainPanel = new ThirdRoleHorseTrainPanel(mSubUI[1]);
		mSkillPanel = new ThirdRoleHorseSkillPanel(mSubUI[2]);
		base.Active = false;
	}

	private void OnTabChange()
	{
		ShowPackTag(CurrentTabIndex);
	}

	private void ShowPackTag(int tag)
	{
		for (int i = 0; i < mMainTagSprites.Length; i++)
		{
			if (i == tag)
			{
				mMainTagSprites[tag].spriteName = "yijiyeqianbtn-down";
				mMainTagLabels[tag].color = Color.white;
				mSubUI[tag].SetActive(true);
				continue;
			}
			mMainTagSprites[i].spriteName = "yijiyeqianbtn-up";
			// Color components 105, 144, 166 and 255 are divided by 255 into Unity's 0 to 1 range.
			mMainTagLabels[i].color = new Vector4(105f, 144f, 166f, 255f) / 255f;
			mSubUI[i].SetActive(false);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		mQualityOpenFunc = null;
		mGrid = null;
		if (mGround != null)
		{
			mGround.material = null;
			mGround = null;
		}
		if (mTrainPanel != null)
		{
			mTrainPanel.OnDestroy();
			mTrainPanel = null;
		}
		if (mSkillPanel != null)
		{
			mSkillPanel.OnDestroy();
			mSkillPanel = null;
		}
		modelParent = null;
		mModelTexture = null;
		mountStepsSprite = null;
		fightValueLabel = null;
		sp_LeftArrow = null;
		sp_RightArrow = null;
		mlabPropsLabel = null;
		if (model != null)
		{
			DestroyUtils.GameDestory(model);
			model = null;
		}
		mLastGridItem = null;
		mCurRemoteRideVo = null;
		if (RemoteRideVoList != null)
		{
			RemoteRideVoList.Clear();
			RemoteRideVoList = null;
		}
	}

	public override void OnHide()
	{
		// This parameterless call is paired with the SetLightConst(4) applied when a model
		// finishes loading.
		Instance.Get<LightShaderConst>().SetLightConst();
		base.Active = false;
		if (model != null)
		{
			DestroyUtils.GameDestory(model);
			model = null;
		}
		if (mGrid != null)
		{
			mGrid.ClearCustomGrid();
		}
	}

	protected override void ToView()
	{
		if (fullData != null)
		{
			// Parsing starts at index 7. The value at 7 decides whether each record carries an
			// activation field: one is read only when it equals 13, otherwise rideActived is 1.
			// Each record holds rideId, two skipped fields, level, step, one skipped field, the
			// optional activation, quality, star, surface index, battle, active skill and passive
			// skill, so 12 or 13 fields.
			int i = 7;
			int @int = fullData.GetInt(i++);
			int count = fullData.GetCount();
			while (i < count)
			{
				MountsPanel.RemoteRideVo remoteRideVo = new MountsPanel.RemoteRideVo();
				remoteRideVo.rideId = fullData.GetString(i++);
				i += 2;
				remoteRideVo.level = fullData.GetInt(i++);
				remoteRideVo.stepLevel = fullData.GetInt(i++);
				i++;
				remoteRideVo.rideActived = ((@int == 13) ? fullData.GetInt(i++) : 1);
				remoteRideVo.qualityLevel = fullData.GetInt(i++);
				remoteRideVo.starLvel = fullData.GetInt(i++);
				remoteRideVo.SurfaceIndex = fullData.GetInt(i++);
				remoteRideVo.RideBattle = fullData.GetInt(i++);
				remoteRideVo.ActiveSkill = fullData.GetString(i++);
				remoteRideVo.PassiveSkill = fullData.GetString(i++);
				// Records with an empty id are dropped, and a repeated id keeps the last record
				// read.
				if (!string.IsNullOrEmpty(remoteRideVo.rideId))
				{
					RemoteRideVoList[remoteRideVo.rideId] = remoteRideVo;
				}
			}
			// Reset so that the row selected next counts as new and its details are reloaded.
			lastSelectedIndex = -1;
			RefreshMountData(true);
			mGrid.SetSelect(0);
			mGrid.UpdateCustomView();
		}
	}

	/// <summary>
	/// Acts only when active and selected are both true. It moves the mScripts[3] highlight from
	/// the previous item to the new one and plays the ride's UI sound. Only when the index changed
	/// does it return to the info tab and reload the details.
	/// </summary>
	private void OnGridSelected(int iSelect, bool active, bool selected)
	{
		if (active && selected)
		{
			if (mLastGridItem != null)
			{
				mLastGridItem.mScripts[3].gameObject.SetActive(false);
			}
			mLastGridItem = mGrid.GetSelectedGridItem();
			if (!(mLastGridItem == null))
			{
				LocalRideVo localRideVo = mGrid.GetSelected() as LocalRideVo;
				mLastGridItem = mGrid.GetSelectedGridItem();
				UISprite highlight = mLastGridItem.mScripts[3] as UISprite;
				highlight.gameObject.SetActive(true);
				SoundControl.PlayUIAudio(localRideVo.uiMusicIndex);
				int index = mLastGridItem.GetIndex();
				if (index != lastSelectedIndex)
				{
					lastSelectedIndex = index;
					CurrentTabIndex = 0;
					OnSetCurrent(localRideVo);
				}
			}
		}
	}

	/// <summary>
	/// Binds one row. mScripts holds: 0 name, 1 icon, 2 state, 3 selection mark, 4 quality frame, 5
	/// level number, 7 quality text; index 6 is not read here.
	/// </summary>
	private void OnGridChange(UIGridItem item)
	{
		if (!(item == null))
		{
			UILabel nameLabel = item.mScripts[0] as UILabel;
			UITexture iconTexture = item.mScripts[1] as UITexture;
			UISprite stateSprite = item.mScripts[2] as UISprite;
			UISprite selectedSprite = item.mScripts[3] as UISprite;
			UISprite qualitySprite = item.mScripts[4] as UISprite;
			UINumLabel levelLabel = item.mScripts[5] as UINumLabel;
			UILabel qualityLabel = item.mScripts[7] as UILabel;
			LocalRideVo localRideVo = item.oData as LocalRideVo;
			MountsPanel.RemoteRideVo noRemoteRideById = GetNoRemoteRideById(localRideVo.id);
			// Rebinding the selected row also refreshes the detail view, so it follows data
			// updates.
			if (item.GetIndex() == lastSelectedIndex)
			{
				OnSetCurrent(localRideVo);
			}
			nameLabel.text = LabelTool.Quality(TextManager.GetNameString(localRideVo.name), localRideVo.ColorLevel);
			// A row has three states: owned and activated, owned but not activated, or not owned.
			// Not-owned rows hide the level block and clear the quality text.
			if (noRemoteRideById != null)
			{
				if (noRemoteRideById.actived)
				{
					stateSprite.spriteName = "horsestate2";
				}
				else
				{
					stateSprite.spriteName = "horsestate1";
				}
				levelLabel.transform.parent.gameObject.SetActive(true);
				levelLabel.WriteConstomNumText(noRemoteRideById.level.ToString(), "lv");
				qualityLabel.text = TextManager.GetString("UIMount0059", UtilTools.StringBuilder("ui_DataNums_", noRemoteRideById.qualityLevel));
			}
			else
			{
				stateSprite.spriteName = "horsestate0";
				levelLabel.transform.parent.gameObject.SetActive(false);
				qualityLabel.text = string.Empty;
			}
			selectedSprite.gameObject.SetActive(item.oData == mGrid.GetSelected());
			qualitySprite.spriteName = UtilTools.StringBuilder("quality", localRideVo.ColorLevel);
			string path = UtilTools.StringBuilder(ResourceDefine.IconItemPath, localRideVo.photo);
			UtilTools.SetMainTexture(iconTexture, path);
		}
	}

	/// <summary>
	/// Returns true only for the three tab buttons, leaving other clicks to the caller.
	/// </summary>
	public override bool OnClick(GameObject go)
	{
		if (go == mSubButton[0])
		{
			CurrentTabIndex = 0;
			return true;
		}
		if (go == mSubButton[1])
		{
			CurrentTabIndex = 1;
			return true;
		}
		if (go == mSubButton[2])
		{
			CurrentTabIndex = 2;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Looks up remote data for the ride, which is null when none was parsed. It passes that data
	/// to the sub panels, then fills the info widgets and the model.
	/// </summary>
	private void OnSetCurrent(LocalRideVo rideVo)
	{
		mCurRemoteRideVo = GetNoRemoteRideById(rideVo.id);
		// Index 0 is skipped because this method writes the info tab below. A panel cleared by
		// OnDestroy is created again here.
		for (int i = 0; i < 3; i++)
		{
			if (i == 0)
			{
				continue;
			}
			if (i == 1)
			{
				if (mTrainPanel == null)
				{
					mTrainPanel = new ThirdRoleHorseTrainPanel(mSubUI[1]);
				}
				mTrainPanel.OnSetCurrent(rideVo, mCurRemoteRideVo);
			}
			else if (i == 2)
			{
				if (mSkillPanel == null)
				{
					mSkillPanel = new ThirdRoleHorseSkillPanel(mSubUI[2]);
				}
				mSkillPanel.OnSetCurrent(rideVo, mCurRemoteRideVo);
			}
		}
		int FightValue = 0;
		int mountLevel = 0;
		int mountStep = 0;
		PropPack PropPack = null;
		// Owned rides use their remote level and step; others use local defaults. Both branches
		// build one line per attribute (name, spacing, formatted value), remove the trailing
		// newline, and compute the fight value from the same pack.
		if (mCurRemoteRideVo != null)
		{
			mountLevel = mCurRemoteRideVo.level;
			mountStep = mCurRemoteRideVo.stepLevel;
			MountManager.GetMountPropPack(rideVo.id, mountLevel, mountStep, ref PropPack);
			string propsText = string.Empty;
			foreach (string key in PropPack.Keys)
			{
				propsText = propsText + TextManager.GetUIString(key) + "     " + UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), PropPack.GetPropValue(key)) + "\n";
			}
			if (propsText.Length > 0)
			{
				propsText = propsText.Remove(propsText.Length - 1, 1);
			}
			mlabPropsLabel.text = propsText;
			MountManager.GetFightValueByMountInfo(PropPack, ref FightValue);
		}
		else
		{
			mountLevel = rideVo.defaultLevel;
			mountStep = rideVo.defaultStep;
			MountManager.GetMountPropPack(rideVo.id, mountLevel, mountStep, ref PropPack);
			string propsText = string.Empty;
			foreach (string key in PropPack.Keys)
			{
				propsText = propsText + TextManager.GetUIString(key) + "     " + UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), PropPack.GetPropValue(key)) + "\n";
			}
			if (propsText.Length > 0)
			{
				propsText = propsText.Remove(propsText.Length - 1, 1);
			}
			mlabPropsLabel.text = propsText;
			MountManager.GetFightValueByMountInfo(PropPack, ref FightValue);
		}
		mountStepsSprite.spriteName = PetTool.GetPetStepsSpriteName(mountStep);
		mountStepsSprite.MakePixelPerfect();
		fightValueLabel.WriteConstomNumText(FightValue.ToString(), "zdl");
		RideMaxInfo rideMaxQualityLevel = MountManager.GetRideMaxQualityLevel(rideVo.id);
		string qualityHint = string.Empty;
		// The quality hint joins up to three parts with "-": the level returned for flag 0, the
		// level for flag 1, then the maximum quality. A part is skipped when its level is 0. For
		// example, 2, 4 and 6 produce all three parts.
		int rideQualityLevel = MountManager.GetRideQualityLevel(rideVo.id, rideMaxQualityLevel.MaxQulityLevel, 0);
		if (rideQualityLevel > 0)
		{
			qualityHint = qualityHint + TextManager.GetString("UIMount0053", UtilTools.StringBuilder("ui_DataNums_", rideQualityLevel)) + "-";
		}
		int rideQualityLevel2 = MountManager.GetRideQualityLevel(rideVo.id, rideMaxQualityLevel.MaxQulityLevel, 1);
		if (rideQualityLevel2 > 0)
		{
			qualityHint = qualityHint + TextManager.GetString("UIMount0054", UtilTools.StringBuilder("ui_DataNums_", rideQualityLevel2)) + "-";
		}
		if (rideMaxQualityLevel.MaxQulityLevel > 0)
		{
			qualityHint += TextManager.GetString("UIMount0055", UtilTools.StringBuilder("ui_DataNums_", rideMaxQualityLevel.MaxQulityLevel));
		}
		mQualityOpenFunc.text = qualityHint;
		mlabMoveSpeed.text = string.Format(TextManager.GetUIString("UIMount0008"), rideVo.speedAdd);
		// Rides without remote data use skin 0. A SurfaceIndex past the last model is clamped; for
		// example, 3 with two models becomes 1.
		int skinIndex = 0;
		if (mCurRemoteRideVo != null)
		{
			skinIndex = mCurRemoteRideVo.SurfaceIndex;
		}
		if (skinIndex > rideVo.model.Count - 1)
		{
			skinIndex = rideVo.model.Count - 1;
		}
		// The model is reloaded only when none exists or the shown model's name differs. The load
		// callback renames the model to this string so this check matches next time. The ride and
		// skin index travel as callback arguments.
		if (!(model != null) || !(model.name == rideVo.model[skinIndex]))
		{
			if (model != null)
			{
				DestroyUtils.GameDestory(model);
			}
			ResourceManager.LoadModel(UtilTools.StringBuilder(ResourceDefine.OtherPath, rideVo.model[skinIndex]), rideVo.model[skinIndex], OnLoadThirdRoleMountComplete, true, rideVo, skinIndex);
		}
	}

	/// <summary>
	/// args[0] is the ride and args[1] the skin index, as passed to LoadModel in OnSetCurrent.
	/// Nothing changes if the loaded object or the ride is missing.
	/// </summary>
	private void OnLoadThirdRoleMountComplete(GameObject go, params object[] args)
	{
		if (args == null || args.Length < 1)
		{
			return;
		}
		LocalRideVo localRideVo = args[0] as LocalRideVo;
		int skinIndex = (int)args[1];
		if (!(go != null) || localRideVo == null)
		{
			return;
		}
		float posX = localRideVo.posX;
		float posY = localRideVo.posY;
		float posZ = localRideVo.posZ;
		float rotate = localRideVo.rotate;
		// Any other model still held is destroyed, so only the new one stays under modelParent.
		if (model != null && model != go)
		{
			DestroyUtils.GameDestory(model);
		}
		model = go;
		model.name = localRideVo.model[skinIndex];
		// This is the prefab's own x scale. Values under 0.01 count as 1, which keeps the division
		// below away from near-zero.
		float x = model.transform.localScale.x;
		if (x < 0.01f)
		{
			x = 1f;
		}
		model.transform.parent = modelParent.transform;
		Vector3 localPosition = Vector3.zero;
		localPosition.x = posX;
		localPosition.y = posY;
		localPosition.z = posZ;
		model.transform.localPosition = localPosition;
		model.transform.localScale = Vector3.one * localRideVo.scale * localRideVo.modelScale;
		model.transform.localRotation = Quaternion.Euler(0f, rotate, 0f);
		AnimationProxy animationProxy = model.GetComponent<AnimationProxy>();
		Instance.Get<ActionControl>().DoAction(animationProxy, ActionName.AC_RIDER_IDLE, string.Empty);
		UtilTools.ChangeShader(model);
		Instance.Get<LightShaderConst>().SetLightConst(4);
		// This is the ratio of the resulting world x scale to the prefab scale, used to size
		// particles to match. For example, world 0.5 with prefab scale 1 gives 0.5.
		float scaleFactor = Mathf.Abs(model.transform.localToWorldMatrix.m00) / x;
		NGUITools.AdjustParticlesToUI(model, scaleFactor);
		ModelLoadEffect[] componentsInChildren = model.GetComponentsInChildren<ModelLoadEffect>(true);
		if (componentsInChildren != null && componentsInChildren.Length != 0)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				// Effects that finish loading later get the same particle scaling and render queue
				// through this callback.
				componentsInChildren[i].LoadModelComplete = delegate(GameObject effect)
				{
					if ((bool)effect)
					{
						NGUITools.AdjustParticlesToUI(effect, scaleFactor);
						UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
					}
				};
			}
		}
		UtilTools.SetLayer(model, LayerMask.NameToLayer("UIEffect"));
		UtilTools.SetModelEffectRenderQueneByUI(model, 1);
		model.SetActive(true);
		// Dragging on the model texture rotates the loaded model and drives the arrow sprites.
		SpinWithMouse spin = mModelTexture.GetComponent<SpinWithMouse>();
		if (spin != null)
		{
			spin.target = model.transform;
			spin.onDrag = OnModelDrag;
			spin.onPress = OnModelPress;
		}
	}

	/// <summary>
	/// Highlights the arrow for the drag direction; a zero x delta leaves both arrows unchanged.
	/// </summary>
	private void OnModelDrag(Vector2 delta)
	{
		if (delta.x < 0f)
		{
			sp_LeftArrow.spriteName = "renwuxuanzhuanzuo2";
			sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
		}
		else if (delta.x > 0f)
		{
			sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
			sp_RightArrow.spriteName = "renwuxuanzhuanzuo2";
		}
	}

	private void OnModelPress(bool isDown)
	{
		// On release, both arrows return to the unhighlighted sprite.
		if (!isDown)
		{
			sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
			sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
		}
	}

	/// <summary>
	/// Rides found in RemoteRideVoList are sorted with MountsPanel.SortCompare and come first; the
	/// other local rides follow in MountManager's order. Owned entries are mapped back to local
	/// rides by id, so every grid item is a LocalRideVo.
	/// </summary>
	public void RefreshMountData(bool init = false)
	{
		object selected = mGrid.GetSelected();
		List<MountsPanel.RemoteRideVo> ownedRides = new List<MountsPanel.RemoteRideVo>();
		List<LocalRideVo> unownedRides = new List<LocalRideVo>();
		LocalRideVo[] localRides = MountManager.GetLocalRides();
		foreach (LocalRideVo localRideVo in localRides)
		{
			MountsPanel.RemoteRideVo noRemoteRideById = GetNoRemoteRideById(localRideVo.id);
			if (noRemoteRideById != null)
			{
				ownedRides.Add(noRemoteRideById);
			}
			else
			{
				unownedRides.Add(localRideVo);
			}
		}
		ownedRides.Sort(MountsPanel.SortCompare);
		List<object> gridData = new List<object>();
		for (int j = 0; j < ownedRides.Count; j++)
		{
			gridData.Add(MountManager.GetLocalRideById(ownedRides[j].rideId));
		}
		for (int k = 0; k < unownedRides.Count; k++)
		{
			gridData.Add(unownedRides[k]);
		}
		// On init the grid is cleared and all rows re-added before the list update. Otherwise the
		// selection captured at the start is restored after the update.
		if (init)
		{
			mGrid.ClearCustomGrid();
			for (int l = 0; l < gridData.Count; l++)
			{
				mGrid.AddCustomData(gridData[l]);
			}
		}
		mGrid.UpdateCustomDataList(gridData);
		if (selected != null && !init)
		{
			mGrid.SetSelect(selected);
		}
	}

	/// <summary>
	/// Returns null for a ride absent from the parsed data, which callers treat as not owned.
	/// </summary>
	private MountsPanel.RemoteRideVo GetNoRemoteRideById(string id)
	{
		MountsPanel.RemoteRideVo remoteRide = null;
		RemoteRideVoList.TryGetValue(id, out remoteRide);
		return remoteRide;
	}
}
