/*
 * Runs the full-screen pet screen: a left grid lists every configured pet, and the middle area
 * shows the selected pet's 3D model, stars, fight value and action buttons. OnShow fills petVoDic
 * with config pets, then overwrites them by petID with owned pets, sorts it, feeds the grid and
 * selects the first row. Selecting a row goes through ShowCurSelectPet or NewShowCurSelectPet to
 * UpdataShowPet_MidInfo, which loads the model asynchronously; OnPetModeComplete then places it
 * and starts the idle animation timer. PetDataManager view events and custom message 434 update
 * petVoDic and redraw the grid while the panel is shown; a one-second timer counts down rest
 * cooldowns. OnHide detaches those listeners and clears the data, and OnDestroy stops the timers
 * and drops every widget reference.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor.Interface;
using SysUtils;

/// <summary>
/// Keeps the widgets looked up in OnStart, the merged pet dictionary, the selected pet and the
/// loaded model; the IView lifecycle overrides below drive all of it.
/// </summary>
public class PetPanel : IView
{
    /// <summary>
    /// Parameterless, void-returning delegate type, used only for onModelLoaded.
    /// </summary>
    public delegate void aa();

    private GameObject mChangeModeBtn;
	private GameObject m_TitleHelpBtn;
    

    /// <summary>
    /// Hidden in OnStart; SetReLifeBtnActive shows it and its label only when the selected pet
    /// reports it can reLife and Config.functionBtn_PetReincarnated is set.
    /// </summary>
    private GameObject reLifeBtn;
    private UILabel reLifeLb;

    /// <summary>
    /// Hidden in OnStart; SetWanLingBtn shows it for activated pets, and clicking it opens
    /// WanLingPetViewPanel with the pet's petID.
    /// </summary>
    private UIButton m_btn_wanLing;
    /// <summary>
    /// Value and caption labels for the growth value; ShowGrowupValue fills them only for pets
    /// whose reLifeLv is non-zero.
    /// </summary>
    private UILabel m_lb_growupValue;
    private UILabel m_lb_growupValue_string;


    /// <summary>
    /// Root "Main" node. It is hidden while the train or change-model panel is open, and ShowMainUI
    /// or ShowRelifeMainUI shows it again.
    /// </summary>
    private GameObject mainUIObj;

    public GameObject MainUIObj
    {
        get { return this.mainUIObj; }
    }

    private UISprite petTypeSprite;
    private UISprite petStepsSprite;
    private UINumLabel fightValueLabel;
    private UILabel activateConsumeLabel;
    private GameObject activateBtn;
    private UISprite activateBtnSprite;
    private GameObject trainPetBtn;
    private GameObject goFightBtn;
    private UISprite goFightBtnSprite;
    /// <summary>
    /// Model currently shown. Its name is set to the model name it was loaded under, so later loads
    /// compare names and skip reloading the same model.
    /// </summary>
    private GameObject model;
    public GameObject Model
    {
        get { return this.model; }
    }
    private GameObject modelParent;
    /// <summary>
    /// Texture that carries the SpinWithMouse component; each newly loaded model becomes its spin
    /// target.
    /// </summary>
    private UITexture mModelTexture;
    private UITexture shuiMoShang;
    private UITexture shuiMoXia;
    private Transform rightPart;
    private PetInfoTipsPanel petInfoPanel;
    private UISprite sp_LeftArrow;
    private UISprite sp_RightArrow;
    public const int leftPetStarLv = 1;
    public const int midPetStarLv = 4;
    /// <summary>
    /// Key of the repeating idle-animation timer. It is destroyed before each new model is wired up
    /// and again in OnDestroy.
    /// </summary>
    private string PetIdleTimer = "PetIdleTimer";
    /// <summary>
    /// Six star sprites, Star_0 to Star_5 in that order; ShowRedStar treats index i as star i+1.
    /// </summary>
    private List<UISprite> starsList = new List<UISprite>();

    private UITexture background;

    private GameObject mbtnClose;

    /// <summary>
    /// Grid item whose selection marker (mScripts[3]) is switched on; the marker is switched off
    /// here before the next item is marked.
    /// </summary>
    private UIGridItem mSelectItem;

    private UIGrid petGrid;

    /// <summary>
    /// Index of the row the middle area was last drawn for, -1 for none. The full refresh methods
    /// reset it to -1 so the next selection is never skipped as a repeat.
    /// </summary>
    private int lastSelectedIndex = -1;
    /// <summary>
    /// Seconds between idle actions once the model's animation is ready.
    /// </summary>
    private int idleInterval = 10;

    private PetInfoVo curOperatePet;
    public PetInfoVo CurOperatePet
    {
        get { return this.curOperatePet; }
    }
    /// <summary>
    /// Pets shown in the grid, keyed by petID. Config entries go in first and owned pets replace
    /// them under the same key. OnHide clears it and OnDestroy sets it to null.
    /// </summary>
    private Dictionary<string, PetInfoVo> petVoDic = new Dictionary<string, PetInfoVo>();
    /// <summary>
    /// petIDs whose rest cooldown WorkCDTimer is counting down. The Contains check in the item
    /// binder keeps each petID in it at most once.
    /// </summary>
    private List<string> timerList = new List<string>();

    /// <summary>
    /// Set by message result 17: lastPassTime is the server's value and lastGetTime is the local
    /// second count when it arrived, so a reader can add the time elapsed since.
    /// </summary>
    private long lastGetTime = 0;
    private long lastPassTime = 0;
    public long LastGetTime
    {
        get { return this.lastGetTime; }
    }
    public long LastPassTime
    {
        get { return this.lastPassTime; }
    }
    /// <summary>
    /// Local position of the fight-value node, captured in OnShow; every recentering offsets from
    /// it, so repeated redraws do not drift.
    /// </summary>
    private Vector3 oriFightPos;
    /// <summary>
    /// Invoked at the end of a successful OnPetModeComplete, after the model is placed and wired.
    /// </summary>
    public aa onModelLoaded;

    /// <summary>
    /// Starts true, and remove and property-change events set it again. While true, the selection
    /// methods redraw the middle area even when the same row index is chosen.
    /// </summary>
    private bool petChanged = true;
    /// <summary>
    /// Full-screen view with a 1280x720 mask that hides the main view; MODEL_Z starts at 700 and is
    /// replaced per pet before each model load.
    /// </summary>
    public PetPanel()
        : base("PetPanel")
    {
        bEarlyZ = true;
        Vector3 pos = Vector3.zero;
        pos.x = 1280f;
        pos.y = 720f;
        maskSize = pos;

        bAdaptUIZ = true;
        MODEL_Z = 700f;
        bFullScreenView = true;
        isHideMainView = true;
    }

	
    /// <summary>
    /// Resolves every widget by child path. The grid callbacks are bound here, before OnShow pushes
    /// data into it.
    /// </summary>
    public override void OnStart()
    {
        mainUIObj = GetChild("Main");
        petTypeSprite = GetChild<UISprite>("Main/MainPart/PetTypeSprite");
        petStepsSprite = GetChild<UISprite>("Main/MainPart/PetStepsSprite");
        fightValueLabel = GetChild<UINumLabel>("Main/MainPart/FightValue/FightValueLabel");
        activateConsumeLabel = GetChild<UILabel>("Main/MainPart/ActivateConsume");
        activateBtn = GetChild("Main/MainPart/ActivateBtn").gameObject;
        activateBtnSprite = GetChild<UISprite>("Main/MainPart/ActivateBtn/BtnSprite");
        trainPetBtn = GetChild("Main/MainPart/TrainBtn").gameObject;
        sp_LeftArrow = GetChild<UISprite>("Main/MainPart/CircleArrow/LeftArrow");
        sp_RightArrow = GetChild<UISprite>("Main/MainPart/CircleArrow/RightArrow");
        background = GetChild<UITexture>("Background");
        mbtnClose = GetChild("Main/CloseButton");
        modelParent = GetChild("Main/MainPart/Model").gameObject;
        mModelTexture = GetChild<UITexture>("Main/MainPart/Model/ModelTexture");
        goFightBtn = GetChild("Main/MainPart/GoFight");
        goFightBtnSprite = GetChild<UISprite>("Main/MainPart/GoFight/Sprite");

        // The star sprites are added in index order because PetTool.ShowStars and ShowRedStar
        // address them by position.
        UISprite sprite = GetChild<UISprite>("Main/MainPart/Stars/Star_0");
        starsList.Add(sprite);
        sprite = GetChild<UISprite>("Main/MainPart/Stars/Star_1");
        starsList.Add(sprite);
        sprite = GetChild<UISprite>("Main/MainPart/Stars/Star_2");
        starsList.Add(sprite);
        sprite = GetChild<UISprite>("Main/MainPart/Stars/Star_3");
        starsList.Add(sprite);
        sprite = GetChild<UISprite>("Main/MainPart/Stars/Star_4");
        starsList.Add(sprite);
        sprite = GetChild<UISprite>("Main/MainPart/Stars/Star_5");
        starsList.Add(sprite);

        rightPart = GetChild("Main/RightPart").transform;
        
        GameObject petInfoTipObj = GetChild("Main/RightPart/PetInfoTipsPanel");
        petInfoPanel = new PetInfoTipsPanel(petInfoTipObj);

        // The overload UpdatePetGrid(UIGridItem) is the per-row binder; ClickPetTabItem handles
        // selection.
        petGrid = GetChild<UIGrid>("Main/LeftPart/Tab/UIGrid");
        petGrid.BindCustomCallBack(UpdatePetGrid);
        petGrid.SelectItem = ClickPetTabItem;
        petGrid.StartCustom();

        // Two decorative textures loaded by path from ResourceDefine.UITexPath.
        shuiMoShang = GetChild<UITexture>("MoshuiPanel/BackWnd2");
        UtilTools.SetMainTexture(shuiMoShang,UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianshang"));

        shuiMoXia = GetChild<UITexture>("MoshuiPanel/BackWnd3");
        UtilTools.SetMainTexture(shuiMoXia, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianxia"));

		m_TitleHelpBtn = GetChild("Main/MainPart/help");

        // Optional nodes are null-checked and hidden so that a prefab without them still opens.
        reLifeBtn = GetChild("Main/MainPart/ReLifeBtn");
        if (reLifeBtn != null)
        {
            reLifeBtn.SetActive(false);
        }

        reLifeLb = GetChild<UILabel>("Main/MainPart/ReLifeLb");
        if (reLifeLb != null)
        {
            reLifeLb.gameObject.SetActive(false);
        }
        
        m_btn_wanLing = GetChild<UIButton>("Main/LeftPart/WanLingBtn");
        if(m_btn_wanLing != null)
        {
            m_btn_wanLing.gameObject.SetActive(false);
        }
        m_lb_growupValue = GetChild<UILabel>("Main/MainPart/GrowUpValueNode/value");
         m_lb_growupValue_string = GetChild<UILabel>("Main/MainPart/GrowUpValueNode/name");

        mChangeModeBtn = GetChild("Main/MainPart/ModelChange");

    }

    /// <summary>
    /// Order matters: listeners and the 434 callback are attached before the request is sent, and
    /// petVoDic must be built and sorted before the grid is filled and row 0 selected.
    /// </summary>
    public override void OnShow()
    {
        // Captured before any redraw moves the node, since UpdataShowPet_MidInfo and
        // RefreshFightValue position it relative to this value.
        oriFightPos = fightValueLabel.transform.parent.localPosition;
        PetDataManager mPetData = Instance.Get<PetDataManager>();
        if (mPetData != null)
        {
            if (mPetData.onViewAddDelegate != null)
            {
                mPetData.onViewAddDelegate.AppendCalls(on_view_add);
            }
            if (mPetData.onViewRemoveDelegate != null)
            {
                mPetData.onViewRemoveDelegate.AppendCalls(on_view_remove);
            }
            if (mPetData.onViewChangeDelegate != null)
            {
                mPetData.onViewChangeDelegate.AppendCalls(on_view_object_property_change);
            }
        }
        // Server replies for pets arrive as custom message 434 and are handled by
        // OnPetMessageCallback; OnHide unregisters it.
        CustomSystem.RegistCustomCallback(434, OnPetMessageCallback);
        GUIManager.NormalAddLayer(this);
        // Sends the pet custom message with sub-code 6.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 6);
        // Config pets first, then owned pets, so CheckPetVo's overwrite leaves the owned record
        // for any petID present in both.
        GetPetConfigData();
        GetPetViewData();
        SortPetData();
        UpdatePetGrid();
        petGrid.SetSelect(0);
        // Repeating one-second tick that drives the cooldown countdown; it is destroyed only in
        // OnDestroy.
        TimerManager.AddTimerRepeat("PetWorkCD", 1.0f, WorkCDTimer);
    }

    /// <summary>
    /// Receives the background material requested in OnCreate from slot 1 of the store, releases
    /// the store, and applies the material only when both it and the widget exist.
    /// </summary>
    public override void OnTextureLoaded(VarStore store)
    {
        Material mat = store[1] as Material;
        store.Collect();

        if(background != null && mat != null)
        {
            background.material = mat;
        }
    }

    /// <summary>
    /// Requests the background texture; the result arrives in OnTextureLoaded.
    /// </summary>
    public override void OnCreate(object arge)
    {
        SetTexture(UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/petBackground"));
    }

    /// <summary>
    /// Resets the light constants that OnPetModeComplete set for the pet model, releases the
    /// background material, detaches the three view listeners and the 434 callback, and empties
    /// petVoDic so the next OnShow rebuilds it.
    /// </summary>
    public override void OnHide()
    {
        Instance.Get<LightShaderConst>().SetLightConst(LightConstDefine.Normal);
        if(background != null)
        {
            CacheObjects.PopCache(background.material);
        }
        PetDataManager mPetData = Instance.Get<PetDataManager>();
        if (mPetData != null)
        {
            if (mPetData.onViewAddDelegate != null)
            {
                mPetData.onViewAddDelegate.RemoveCalls(on_view_add);
            }
            if (mPetData.onViewRemoveDelegate != null)
            {
                mPetData.onViewRemoveDelegate.RemoveCalls(on_view_remove);
            }
            if (mPetData.onViewChangeDelegate != null)
            {
                mPetData.onViewChangeDelegate.RemoveCalls(on_view_object_property_change);
            }
        }
        CustomSystem.UnRegistCustomCallback(434, OnPetMessageCallback);
        petVoDic.Clear();
    }

    /// <summary>
    /// Stops both timers, destroys the model, clears the grid and lists, and nulls every reference;
    /// the panel is unusable after this.
    /// </summary>
    public override void OnDestroy()
    {
        if(timerList != null)
        {
            timerList.Clear();
        }
        curOperatePet = null;
        if (TimerManager.IsHaveTimer("PetWorkCD"))
        {
            TimerManager.DestroyTimer("PetWorkCD");
        }
        if (petVoDic != null)
        {
            petVoDic.Clear();
        }
        if (TimerManager.IsHaveTimer(PetIdleTimer))
        {
            TimerManager.DestroyTimer(PetIdleTimer);
        }
        if (model != null)
        {
            DestroyUtils.GameDestory(model);
        }
        if (petGrid != null)
        {
            petGrid.ClearCustomGrid();
        }
        
        petInfoPanel = null;
        mainUIObj = null;
        petTypeSprite = null;
        petStepsSprite = null;
        fightValueLabel = null;
        activateConsumeLabel = null;
        if(starsList != null)
        {
            starsList.Clear();
        }
        activateBtnSprite = null;
        trainPetBtn = null;
        goFightBtn = null;
        goFightBtnSprite = null;
        model = null;
        modelParent = null;
        mModelTexture = null;
        rightPart = null;
        petInfoPanel = null;
        sp_LeftArrow = null;
        sp_RightArrow = null;
        background = null;
        mbtnClose = null;
        petGrid = null;
        petVoDic = null;
        shuiMoShang = null;
        shuiMoXia = null;

        reLifeLb = null;
        reLifeBtn = null;
        m_btn_wanLing = null;

        m_lb_growupValue = null;
        m_lb_growupValue_string = null;
        mChangeModeBtn = null;
    }

    /// <summary>
    /// Passed by ref so PetDataManager can reorder or replace the dictionary; the grid rows follow
    /// its enumeration order afterwards.
    /// </summary>
    private void SortPetData()
    {
        PetDataManager.SortPetShowOrder(ref petVoDic);
    }

    /// <summary>
    /// Appends every pet to the grid's data and redraws once; OnShow uses it for the first fill.
    /// </summary>
    private void UpdatePetGrid()
    {
        foreach (KeyValuePair<string, PetInfoVo> pair in petVoDic)
        {
            petGrid.AddCustomData(pair.Value);
        }
        petGrid.UpdateCustomView();
    }

    /// <summary>
    /// Rebuilds all rows in sorted order and reselects the previously selected data object, if
    /// there was one.
    /// </summary>
    private void RefreshPetGridAll()
    {
        object selectedObj = petGrid.GetSelected();
        List<object> petVoList = new List<object>();

        SortPetData();
        foreach (KeyValuePair<string, PetInfoVo> pair in petVoDic)
        {
            petVoList.Add(pair.Value);
        }
        lastSelectedIndex = -1;
        petGrid.UpdateCustomDataListAll(petVoList);
        if (selectedObj != null)
        {
            petGrid.SetSelect(selectedObj);
        }
    }



	/// <summary>
	/// Like RefreshPetGridAll, but the selection is restored from curOperatePet by
	/// NewShowCurSelectPet instead of from the grid's selected object.
	/// </summary>
	private void New_RefreshPetGridAll()
	{
		List<object> petVoList = new List<object>();
		
		SortPetData();
		foreach (KeyValuePair<string, PetInfoVo> pair in petVoDic)
		{
			petVoList.Add(pair.Value);
		}
		// Resetting to -1 stops NewShowCurSelectPet from skipping the redraw as a repeat of the
		// same index.
		lastSelectedIndex = -1;
		petGrid.UpdateCustomDataListAll(petVoList);
		NewShowCurSelectPet();
	}

    /// <summary>
    /// Press and drag flags for grid rows, so that the drag sound plays once per press.
    /// </summary>
    private bool gridItemPressState = false;
    private bool isDragingItem = false;
    /// <summary>
    /// Binds one grid row. mScripts slots: 0 name, 1 head texture, 2 state sprite, 3 selection
    /// marker, 4 red point, 5 level, 6 frame sprite, 7-12 stars, 13 cooldown label. The row stops
    /// early when its star config is missing.
    /// </summary>
    private void UpdatePetGrid(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        item.onDrag = OnGridItemDrag;
        item.onPress = OnGridItemPress;

        PetInfoVo petVo = item.oData as PetInfoVo;
        UILabel nameLabel = item.mScripts[0] as UILabel;
        UITexture headTexture = item.mScripts[1] as UITexture;
        UISprite fightStateSprite = item.mScripts[2] as UISprite;
        UINumLabel levelLabel = item.mScripts[5] as UINumLabel;
        UISprite itemColorSprite = item.mScripts[6] as UISprite;
        ItemInfo itemInfo = ItemManager.GetItemInfo(petVo.activeItem);
        SetPetbackIcon(ref petVo, ref itemInfo, ref itemColorSprite);        
        PetStarUp starCfgItem = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
        if (starCfgItem == null)
        {
            LogSystem.Log("Pet Config Error,Not Found", petVo.starLevel, "Star Pet");
            return;
        }
        // The head texture is reloaded only when none is set or its name differs from the config's
        // headPic, so per-second redraws do not reload it.
        bool needReload = false;
        if (headTexture.mainTexture == null)
        {
            needReload = true;
        }
        else
        {
            if (!headTexture.mainTexture.name.Equals(starCfgItem.headPic))
            {
                needReload = true;
            }
        }
        if (needReload)
        {
            UtilTools.SetMainTexture(headTexture, UtilTools.StringBuilder(ResourceDefine.IconPeteadPath_ReLife, starCfgItem.headPic));
        }

        // The selection marker is turned off on every redraw; the selection methods turn it back
        // on for the chosen row.
        item.mScripts[3].gameObject.SetActive(false);
        CheckRedPoint(item);
        List<UISprite> starsSpriteList = new List<UISprite>();
        starsSpriteList.Add(item.mScripts[7] as UISprite);
        starsSpriteList.Add(item.mScripts[8] as UISprite);
        starsSpriteList.Add(item.mScripts[9] as UISprite);
        starsSpriteList.Add(item.mScripts[10] as UISprite);
        starsSpriteList.Add(item.mScripts[11] as UISprite);
        starsSpriteList.Add(item.mScripts[12] as UISprite);
        PetTool.ShowStars(petVo.starLevel, petVo.maxStarLevel, ref starsSpriteList);

        ShowRedStar(ref petVo, ref starsSpriteList);


        UILabel cdLabel = item.mScripts[13] as UILabel;
        // Cleared on each redraw; only the cooldown branch below writes time into it.
        cdLabel.text = " ";

        SetPetName(ref petVo, ref itemInfo, ref nameLabel);
        fightStateSprite.gameObject.SetActive(false);
        if (petVo.isActivated)//已激活
        {
            headTexture.color = Color.white;
            levelLabel.transform.parent.gameObject.SetActive(true);
            levelLabel.WriteConstomNumText(petVo.level.ToString(), "lv", string.Empty);
            // States 1 to 4 show their own state sprite; any other state falls through to the
            // cooldown check.
            if (petVo.fightState == 1 || petVo.fightState == 2 || petVo.fightState == 3 || petVo.fightState == 4)//休息 战斗 探宝状态
            {
                fightStateSprite.gameObject.SetActive(true);
                fightStateSprite.spriteName = PetTool.GetPetFightStateSprite_ReLife(petVo.fightState);
            }
            else
            {
                long curTimeInSeconds = GameDefine.GetTotleSeconds();
                // Cooldown lasts while now < lastRestTime + deadCD. Example: lastRestTime 1000,
                // deadCD 150, now 1100 leaves 50 seconds; a clock reading of 900 would give 250,
                // which is clamped to 150.
                if (curTimeInSeconds < petVo.lastRestTime + petVo.deadCD)//冷却时间中
                {
                    // The remaining time is computed from the clock only when the pet is not yet
                    // counting; after that WorkCDTimer decrements cdRemainSeconds and this branch
                    // just displays it.
                    if (!timerList.Contains(petVo.petID))
                    {
                        long remainSeconds = petVo.lastRestTime + petVo.deadCD - curTimeInSeconds;
                        if (remainSeconds > petVo.deadCD)
                        {
                            remainSeconds = petVo.deadCD;
                        }
                        petVo.cdRemainSeconds = remainSeconds;
                        timerList.Add(petVo.petID);
                        cdLabel.text = LabelTool.RedString(PetTool.ConvertToSeconds((int)petVo.cdRemainSeconds));
                    }
                    else
                    {
                        cdLabel.text = LabelTool.RedString(PetTool.ConvertToSeconds((int)petVo.cdRemainSeconds));
                    }
                    fightStateSprite.gameObject.SetActive(true);
                    // State sprite 5 marks cooling, 0 ready and -1 not activated.
                    fightStateSprite.spriteName = PetTool.GetPetFightStateSprite_ReLife(5);
                }
                else
                {
                    petVo.cdRemainSeconds = 0;
                    fightStateSprite.gameObject.SetActive(true);
                    fightStateSprite.spriteName = PetTool.GetPetFightStateSprite_ReLife(0);
                }
            }
        }
        else
        {
            headTexture.color = Color.black;
            fightStateSprite.gameObject.SetActive(true);
            fightStateSprite.spriteName = PetTool.GetPetFightStateSprite_ReLife(-1);
            levelLabel.transform.parent.gameObject.SetActive(false);
        }
        // Redrawing the row of the last selected index also redraws the middle area, so the
        // countdown and state there stay in step with the grid.
        if (item.GetIndex() == lastSelectedIndex)
        {
            NewShowCurSelectPet();
        }  
      
    }

    /// <summary>
    /// A new press clears the drag flag so the next drag plays the sound again.
    /// </summary>
    private void OnGridItemPress(UIGridItem item ,bool state)
    {
        gridItemPressState = state;
        if (gridItemPressState)
        {
            isDragingItem = false;
        }
    }

    /// <summary>
    /// The sound plays on the first drag event of a press; later drag events of the same press are
    /// ignored.
    /// </summary>
    private void OnGridItemDrag(UIGridItem item, Vector2 delta)
    {
        if (gridItemPressState && !isDragingItem)
        {
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_006);
            isDragingItem = true;
        }
    }

    /// <summary>
    /// Walks timerList backwards so RemoveAt does not skip entries. Each tick subtracts one second,
    /// drops a pet when it reaches 0, and pushes the pet back to the grid, which calls the row
    /// binder. Example: cdRemainSeconds 1 becomes 0, the entry is removed, and the redraw checks
    /// the clock again.
    /// </summary>
    private void WorkCDTimer()
    {
        for (int i = timerList.Count - 1; i >= 0; i--)
        {
            // The pet is looked up by ID in petVoDic. If that pet has been removed from the
            // dictionary while still counting down, its entry is dropped from timerList.
            PetInfoVo petVo;
            if (!petVoDic.TryGetValue(timerList[i], out petVo))
            {
                timerList.RemoveAt(i);
                continue;
            }
            petVo.cdRemainSeconds = petVo.cdRemainSeconds - 1;
            if (petVo.cdRemainSeconds <= 0)
            {
                timerList.RemoveAt(i);
            }
            petGrid.UpdateCustomData(petVo);
        }
       
        
    }

    /// <summary>
    /// Shows the row's red point when PetDataManager.CheckCanOperated allows an operation on the
    /// pet.
    /// </summary>
    private void CheckRedPoint(UIGridItem item)
    {
        PetInfoVo petVo = item.oData as PetInfoVo;
        UISprite redPoint = item.mScripts[4] as UISprite;
        bool showRedPoint = PetDataManager.CheckCanOperated(petVo);
        redPoint.gameObject.SetActive(showRedPoint);
    }

    /// <summary>
    /// Only an active, selected click acts. The pet's sound plays after ShowCurSelectPet, because
    /// that call sets curOperatePet.
    /// </summary>
    private void ClickPetTabItem(int selectedItem,bool active,bool select)
    {
        if (!active || !select)
        {
            return;
        }
        ShowCurSelectPet(selectedItem);
        SoundControl.PlayUIAudio(curOperatePet.uiMusic);
    }

    /// <summary>
    /// Moves the marker to the grid's selected row and sets curOperatePet before the repeat check.
    /// A new index or a pending change sends sub-code 4 with the pet's uniqueID, if it has one,
    /// then redraws the row and the middle area.
    /// </summary>
    private void ShowCurSelectPet(int selectedItem)
    {
        if (mSelectItem != null)
        {
            mSelectItem.mScripts[3].gameObject.SetActive(false);
        }
        mSelectItem = petGrid.GetSelectedGridItem();
        if (mSelectItem == null)
        {
            return;
        }
        mSelectItem.mScripts[3].gameObject.SetActive(true);
        PetInfoVo petVo = petGrid.GetSelected() as PetInfoVo;
        this.curOperatePet = petVo;

        int index = mSelectItem.GetIndex();
        if (index == lastSelectedIndex && !petChanged)
        {
            return;
        }

        lastSelectedIndex = index;
        petChanged = false;
        if (curOperatePet != null && !string.IsNullOrEmpty(curOperatePet.uniqueID))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 4, curOperatePet.uniqueID);
        }
        UpdateShowPetVoInfo();
    }

    /// <summary>
    /// Finds the row by curOperatePet rather than by grid selection. If the pet is not among the
    /// rows shown now, only the middle area is redrawn and no marker is lit.
    /// </summary>
    private void NewShowCurSelectPet()
    {
        if (mSelectItem != null)
        {
            mSelectItem.mScripts[3].gameObject.SetActive(false);
        }
		if(petGrid.IsContainNowShow(curOperatePet))
		{

			mSelectItem = petGrid.GetItemByData(curOperatePet);
			if (mSelectItem == null)
			{
				return;
			}
			mSelectItem.mScripts[3].gameObject.SetActive(true);
			
			int index = mSelectItem.GetIndex();

			if (index == lastSelectedIndex && !petChanged)
			{
				return;
			}

			lastSelectedIndex = index;
			petChanged = false;
			if (curOperatePet != null && !string.IsNullOrEmpty(curOperatePet.uniqueID))
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 4, curOperatePet.uniqueID);
			}
			UpdataShowPet_MidInfo();
		}
		else
		{
			UpdataShowPet_MidInfo();
		}

    }

    /// <summary>
    /// Rewrites only the selected row's name and level from curOperatePet, without rebinding the
    /// whole row.
    /// </summary>
    private void UpdataShowPet_GridInfo()
    {

        UIGridItem tmpItem = petGrid.GetSelectedGridItem();
        if (tmpItem == null)
        {
            return;
        }
        UILabel nameLabel = tmpItem.mScripts[0] as UILabel;
        UINumLabel levelLabel = tmpItem.mScripts[5] as UINumLabel;
        ItemInfo itemInfo = ItemManager.GetItemInfo(curOperatePet.activeItem);
        SetPetName(ref curOperatePet, ref itemInfo, ref nameLabel);
        if (curOperatePet.isActivated)
        {
            levelLabel.transform.parent.gameObject.SetActive(true);
            levelLabel.WriteConstomNumText(curOperatePet.level.ToString(), "lv", string.Empty);
        }
        else
        {
            levelLabel.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the middle area for curOperatePet. The model name defaults to the star-1 model; when
    /// config for the current star exists, a pet with reLifeLv 0 takes that star's model and any
    /// other takes SetModelName's choice. The load is skipped when that model is already shown.
    /// </summary>
    private void UpdataShowPet_MidInfo()
    {
        petTypeSprite.spriteName = PetTool.GetPetTypeSpriteName(curOperatePet.petType);
        petTypeSprite.MakePixelPerfect();
        petStepsSprite.spriteName = PetTool.GetPetStepsSpriteName(curOperatePet.stepLevel);
        petStepsSprite.MakePixelPerfect();
        PetTool.ShowStars(curOperatePet.starLevel, curOperatePet.maxStarLevel, ref starsList);
        ShowRedStar(ref curOperatePet, ref starsList);

        PetStarUp starCfgItem = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, curOperatePet.starLevel);
        string modelName = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, 1).model;
        if (starCfgItem != null)
        {
            if (curOperatePet.reLifeLv == 0)
            {
                modelName = starCfgItem.model;
            }
            else
            {
                SetModelName(curOperatePet, ref modelName);
            }

        }

        SetWanLingBtn();

        // Activated pets show fight value and the train and fight buttons; other pets show the
        // activation cost and button.
        if (curOperatePet.isActivated)
        {
            fightValueLabel.transform.parent.gameObject.SetActive(true);
            activateConsumeLabel.gameObject.SetActive(false);
            int fightValue = 0;
            PetConfigManager.GetFightValueByPetInfo(curOperatePet, ref fightValue);
            fightValueLabel.WriteConstomNumText(fightValue.ToString(), "zdl", string.Empty);
            // Shifts the node left by half the label width to center it. Example: a width of 120
            // puts the node at oriFightPos.x - 60.
            Vector3 tmpPos = Vector3.zero;
            tmpPos.x = fightValueLabel.width / 2;
            fightValueLabel.transform.parent.localPosition = oriFightPos - tmpPos;
            activateBtn.SetActive(false);
            trainPetBtn.SetActive(true);
            goFightBtn.SetActive(true);
            // Button sprite by state: rest, then fight/explore/patrol for recall, otherwise
            // clear-cooldown while cdRemainSeconds > 0 or fight when ready.
            if (curOperatePet.fightState == PetInfoVo.FIGHT_STATE.REST)
            {
                goFightBtnSprite.spriteName = PetTool.SPRITENAME_XIUXI;
            }
            else if (curOperatePet.fightState == PetInfoVo.FIGHT_STATE.FIGHT || curOperatePet.fightState == PetInfoVo.FIGHT_STATE.EXPLORE || curOperatePet.fightState == PetInfoVo.FIGHT_STATE.PATROL)
            {
                goFightBtnSprite.spriteName = PetTool.SPRITENAME_ZHAOHUI;
            }
            else
            {
                if (curOperatePet.cdRemainSeconds > 0)
                {
                    goFightBtnSprite.spriteName = PetTool.SPRITENAME_CHONGZHI;
                }
                else
                {
                    goFightBtnSprite.spriteName = PetTool.SPRITENAME_CHUZHAN;
                }
            }
            goFightBtnSprite.MakePixelPerfect();
            ShowPetInfoTips();
        }
        else
        {
            petInfoPanel.Active = false;
            fightValueLabel.transform.parent.gameObject.SetActive(false);
            activateConsumeLabel.gameObject.SetActive(true);
            activateBtn.SetActive(true);
            trainPetBtn.SetActive(false);
            goFightBtn.SetActive(false);
            // A VIP requirement replaces the item cost. The text is green only when the role's VIP
            // level is above the requirement; an equal level takes the red branch.
            if (curOperatePet.activeVipLevel > 0)
            {
				CRoleObject role = ObjectManager.mRole;
				int vipLev = role.VipLevel;
				if (vipLev > curOperatePet.activeVipLevel)
				{
					activateConsumeLabel.text = LabelTool.GreenString(UtilTools.StringBuilder(TextManager.GetUIString("UI210005"), curOperatePet.activeVipLevel));
				}
				else
				{
					activateConsumeLabel.text = LabelTool.RedString(UtilTools.StringBuilder(TextManager.GetUIString("UI210005"), curOperatePet.activeVipLevel));
				}
            }
            else
            {
                // Shows "name(count/need)" and sets canActivated, which OnClickActivatePetBtn
                // reads. Example: 3 owned of 5 needed gives red text, canActivated false and the
                // QIANWANG button sprite.
                int count = PackageDataManager.Instance.GetItemCountByItemId(curOperatePet.activeItem);
                int needCount = curOperatePet.activeNum;
                string itemName = TextManager.GetNameString(curOperatePet.activeItem);
                string conStr = UtilTools.StringBuilder(itemName, "(", count, "/", needCount, ")");
                if (needCount > count)
                {
                    activateConsumeLabel.text = LabelTool.RedString(conStr);
                    curOperatePet.canActivated = false;
                    activateBtnSprite.spriteName = PetTool.SPRITENAME_QIANWANG;
                }
                else
                {
                    activateConsumeLabel.text = LabelTool.GreenString(conStr);
                    curOperatePet.canActivated = true;
                    activateBtnSprite.spriteName = PetTool.SPRITENAME_JIHUO;
                }
                activateBtnSprite.MakePixelPerfect();
            }
        }
        // Runs after the fight-button setup above, because it hides and repositions that button
        // again.
        SetReLifeBtnActive(curOperatePet.IsCanReLife());
        ShowGrowupValue();
        if (model != null && model.name == modelName)
        {
            return;
        }
        if (curOperatePet.reLifeLv == 0)
        {
            // The model Z is three times the config posZ with the sign flipped, e.g. posZ 2 gives
            // MODEL_Z -6. When no config is found, the star-level-1 entry is used instead.
            if (starCfgItem == null)
            {
                starCfgItem = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, 1);
            }
            MODEL_Z = starCfgItem.posZ * -3;           
        }
        else
        {
            // For reLife pets MODEL_Z comes from SetModel_Z; an mModelType it does not match
            // leaves the previous MODEL_Z.
            SetModel_Z(curOperatePet, ref MODEL_Z);
        }
        // The config and model name travel as extra args and come back as args[0] and args[1] in
        // OnPetModeComplete.
        ResourceManager.LoadModel(UtilTools.StringBuilder(ResourceDefine.PetModelPath, modelName), modelName, OnPetModeComplete, true, starCfgItem, modelName);
    }

    /// <summary>
    /// Row first, then middle area, both from curOperatePet.
    /// </summary>
    private void UpdateShowPetVoInfo()
    {
        UpdataShowPet_GridInfo();
        UpdataShowPet_MidInfo();
    }

    /// <summary>
    /// Acts only when both extra args and the object arrive. It replaces the old model, positions
    /// the new one from config or SetModelPosInfo, starts the stand action, switches shader, light
    /// and layer, scales particles, hooks spin and arrows, and waits for the animation config
    /// before idling.
    /// </summary>
    private void OnPetModeComplete(GameObject go, params object[] args)
    {
        if (args != null && args.Length >= 2)
        {
            PetStarUp starCfg = args[0] as PetStarUp;
            string modelNameKey = args[1] as string;
            if (go != null & starCfg != null && !string.IsNullOrEmpty(modelNameKey))
            {
                if (model != null)
                {
                    DestroyUtils.GameDestory(model);
                }
                model = go;
                model.name = modelNameKey;
                // Scale read before reparenting; values under 0.01 count as 1 so the ratio below
                // cannot blow up.
                float orginalScale = model.transform.localScale.x;
                if (orginalScale < 0.01f)
                {
                    orginalScale = 1.0f;
                }
                model.transform.parent = modelParent.transform;
                if (curOperatePet.reLifeLv == 0)
                {
                    Vector3 tmpPos = Vector3.zero;
                    tmpPos.x = starCfg.posX;
                    tmpPos.y = starCfg.posY;
                    tmpPos.z = starCfg.posZ;
                    model.transform.localPosition = tmpPos;
                    model.transform.localScale = Vector3.one * starCfg.scale;
                    model.transform.localRotation = Quaternion.Euler(0, starCfg.rotate, 0);
                }
                else
                {
                    SetModelPosInfo(curOperatePet, model);
                }

                AnimationProxy animarionPoxy = model.GetComponent<AnimationProxy>();
                Instance.Get<ActionControl>().DoAction(animarionPoxy, ActionName.AC_STAND);
                UtilTools.ChangeShader(model);
                Instance.Get<LightShaderConst>().SetLightConst(LightConstDefine.PetModel);
                // Ratio of world x scale to the prefab's own scale. Example: prefab scale 2 and a
                // world matrix m00 of 0.5 give a particle factor of 0.25.
                float scaleFactor = Mathf.Abs(model.transform.localToWorldMatrix.m00) / orginalScale;
                NGUITools.AdjustParticlesToUI(model, scaleFactor);
                ModelLoadEffect[] effectScripts = model.GetComponentsInChildren<ModelLoadEffect>(true);
                if (effectScripts != null && effectScripts.Length > 0)
                {
                    for (int i = 0; i < effectScripts.Length; i++)
                    {
                        // Effects that load later get the same captured factor and render-queue
                        // offset 2, one above the model's offset 1.
                        effectScripts[i].LoadModelComplete = delegate(GameObject effect)
                        {
                            if (effect)
                            {
                                NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                                UtilTools.SetModelEffectRenderQueneByUI(effect, 2);
                            }
                        };
                    }
                }
                UtilTools.SetLayer(model, LayerMask.NameToLayer("UIEffect"));
                UtilTools.SetModelEffectRenderQueneByUI(model, 1);
                SpinWithMouse spinWithMouse = mModelTexture.GetComponent<SpinWithMouse>();
                if (spinWithMouse != null)
                {
                    spinWithMouse.target = model.transform;
                    spinWithMouse.onDrag = OnModelDrag;
                    spinWithMouse.onPress = OnModelPress;
                }
                // Stops the previous model's idle timer; OnActionReadyPlay starts a new one for
                // this model.
                if (TimerManager.IsHaveTimer(PetIdleTimer))
                {
                    TimerManager.DestroyTimer(PetIdleTimer);
                }
                AnimationProxy proxy = model.GetComponent<AnimationProxy>();
                proxy.SetConfigLoadedDelegate(OnActionConfigReady);
                if (onModelLoaded != null)
                {
                    onModelLoaded();
                }
            }
        }
    }

    /// <summary>
    /// Activates the model once its action config is ready, then plays the second stand clip and
    /// continues in OnActionReadyPlay.
    /// </summary>
    private void OnActionConfigReady(AnimationProxy aProxy)
    {
        if (model != null)
        {
            GameObjectUtils.SetActive(model, true);
        }
        Instance.Get<ActionControl>().PlayAnimationClip(aProxy, ActionName.AC_STAND1, string.Empty, -1f, -1f, OnActionReadyPlay);
    }

    /// <summary>
    /// Sets that clip to play once and toggles the Animation component off and on before enabling
    /// auto-play. It then runs one idle action at once and repeats it every idleInterval seconds.
    /// </summary>
    private void OnActionReadyPlay(string strAnimationName, AnimationProxy aProxy)
    {
        aProxy[ActionName.AC_STAND1].wrapMode = WrapMode.Once;
        aProxy.mAnimation.enabled = false;
        aProxy.mAnimation.enabled = true;
        aProxy.mAnimation.playAutomatically = true;
        IdleAction();
        TimerManager.AddTimerRepeat(PetIdleTimer, idleInterval, IdleAction);
    }

    /// <summary>
    /// Plays the second stand clip, then the normal stand, on the current model; it does nothing
    /// when no model is loaded.
    /// </summary>
    private void IdleAction()
    {
        if (model != null)
        {
            AnimationProxy animarionPoxy = model.GetComponent<AnimationProxy>();
            Instance.Get<ActionControl>().DoAction(animarionPoxy, ActionName.AC_STAND1, ActionName.AC_STAND, null);
        }
    }

    /// <summary>
    /// When canActivated is set, sends sub-code 0 with the petID. Otherwise it looks up a type-1
    /// link for the activation item and shows a link tip at the button, or an alert when no link
    /// exists.
    /// </summary>
    private void OnClickActivatePetBtn()
    {
        if (curOperatePet == null)
        {
            return;
        }
        if (curOperatePet != null)
        {
            if (curOperatePet.canActivated)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 0, curOperatePet.petID);
            }
            else
            {
                LinkVo curLink = LinkDataManager.GetLinkByTypeAndConfigID(1, curOperatePet.activeItem);
                if (curLink == null)
                {
                    PetTool.Alert(TextManager.GetUIString("UI210110"));
                    return;
                }
                LinkTipPanel.Show(curLink, this.activateBtn.transform.position, "PetPanel", true);
            }
        }
    }

    /// <summary>
    /// Turns off Z adaptation and hides the main node while PetTrainPanel is open; ShowMainUI turns
    /// both back.
    /// </summary>
    private void OnClickTrainPetBtn()
    {
        bAdaptUIZ = false;
        if (!GUIManager.HasView<PetTrainPanel>())
        {
            int param = 0;
            GUIManager.ShowView<PetTrainPanel>(param);
        }
        mainUIObj.SetActive(false);
    }

    /// <summary>
    /// Dispatches by sender identity; any sender not matched here goes to petInfoPanel.OnClick.
    /// Most branches also close the skill tips.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnClose)
        {
            GUIManager.DestroyView<PetPanel>();
        }
        else if (sender == activateBtn.gameObject)
        {
            OnClickActivatePetBtn();
        }
        else if (sender == trainPetBtn.gameObject)
        {
            OnClickTrainPetBtn();
            petInfoPanel.SetSkillTipsDisable();

        }
        else if (sender == goFightBtn)
        {
            // Cost is proportional to the remaining fraction of the cooldown, rounded up and
            // clamped to 1..clearDCD. Example: 30 of 150 seconds left with clearDCD 100 gives 20.
            if (curOperatePet.cdRemainSeconds > 0)
            {
                int cost = Mathf.CeilToInt(curOperatePet.cdRemainSeconds / (float)curOperatePet.deadCD * curOperatePet.clearDCD);//5.355=1071/150*750
                if (cost > curOperatePet.clearDCD)
                {
                    cost = curOperatePet.clearDCD;
                }

                if (cost < 1)
                {
                    cost = 1;
                }

                string strContent = string.Format(TextManager.GetUIString("UI210104"), cost);
                PromptType promptType = PoolManager.PopObject<PromptType>((int)PoolObjHandle.Type.GUI_PRMOPTTYPE);
                promptType.style = PromptType.Style.CANCEL;
                promptType.layer = 3;
                promptType.title = "";
                promptType.content = strContent;
                promptType.callback_ok = ConfirmClearCD;
                // The pet travels with the prompt so the confirm acts on it even if the selection
                // changes meanwhile.
                promptType.okParam = curOperatePet;
                GUIManager.ShowView<SystemPrompt>(promptType);
            }
            else
            {
                PetFightOperate();
            }
            petInfoPanel.SetSkillTipsDisable();
            
        }
        else if (sender == m_btn_wanLing.gameObject)
        {
            if (curOperatePet != null)
            {
                if (curOperatePet.isActivated)
                {
                    if (!GUIManager.HasView<WanLingPetViewPanel>())
                    {
                        GUIManager.ShowView<WanLingPetViewPanel>(curOperatePet.petID);
                        SetModelActive(false);
                    }
                }
            }

            petInfoPanel.SetSkillTipsDisable();
        }
        else if (sender == reLifeBtn)
        {
            if (!GUIManager.HasView<PetRelifePanel>())
            {
                GUIManager.ShowView<PetRelifePanel>();
                SetModelActive(false);
            }

            petInfoPanel.SetSkillTipsDisable();
        }
		else if(sender == m_TitleHelpBtn){
			GUIManager.ShowView<HelpPanel>("PetReLife");
            petInfoPanel.SetSkillTipsDisable();
		}
        else if (sender == mChangeModeBtn)
        {
            if (!GUIManager.HasView<PetChangeModelPanel>())
            {
                GUIManager.ShowView<PetChangeModelPanel>(curOperatePet);
                mainUIObj.SetActive(false);
            }
        }
        else
        {
            petInfoPanel.OnClick(sender);
        }

    }

    /// <summary>
    /// Checks the clock again when confirmed: if the cooldown has already ended it alerts and sends
    /// nothing, otherwise it sends sub-code 10 with the uniqueID.
    /// </summary>
    private void ConfirmClearCD(PromptType data)
    {
        PetInfoVo petVo = data.okParam as PetInfoVo;
        if (petVo != null)
        {
            long curTimeInSeconds = GameDefine.GetTotleSeconds();
            if (curTimeInSeconds >= petVo.lastRestTime + petVo.deadCD)
            {
                PetTool.Alert(TextManager.GetUIString("UI210108"));
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 10, petVo.uniqueID);
        }
    }

    /// <summary>
    /// Idle pets are sent out with sub-code 7; OperateType is 3 when another pet is already out and
    /// 1 otherwise. Active pets get a recall prompt; any other state gets a rest prompt showing
    /// deadCD in whole minutes, so 150 seconds shows 2.
    /// </summary>
    private void PetFightOperate()
    {
        if (curOperatePet.fightState == PetInfoVo.FIGHT_STATE.NONE)//出征
        {
            if (Instance.Get<PetDataManager>().onFightPetVo != null)
            {
                Instance.Get<PetDataManager>().OperateType = 3;
            }
            else
            {
                Instance.Get<PetDataManager>().OperateType = 1;
            }

            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 7, curOperatePet.uniqueID);
        }
        else if (curOperatePet.fightState == PetInfoVo.FIGHT_STATE.FIGHT || curOperatePet.fightState == PetInfoVo.FIGHT_STATE.EXPLORE || curOperatePet.fightState == PetInfoVo.FIGHT_STATE.PATROL  )//召回
        {
            SystemPrompt.ShowMsgBox("", TextManager.GetUIString("UIPExplore031"), PromptType.Style.CANCEL, ConfirmTakeback);
        }
        else//休息
        {
			string strContent = string.Format (TextManager.GetUIString("UI210105"), curOperatePet.deadCD / 60);
			PromptType promptType = PoolManager.PopObject<PromptType>((int)PoolObjHandle.Type.GUI_PRMOPTTYPE);
			promptType.style = PromptType.Style.CANCEL;
			promptType.layer = 3;
			promptType.title = "";
			promptType.content = strContent;
			promptType.callback_ok = RestPetConfirm;
			GUIManager.ShowView<SystemPrompt>(promptType);
        }
    }

    /// <summary>
    /// Uses curOperatePet at confirm time, not at prompt time.
    /// </summary>
    private void RestPetConfirm(PromptType data)
    {
        Instance.Get<PetDataManager>().OperateType = 2;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 8, curOperatePet.uniqueID);
    }

    /// <summary>
    /// Recall goes through the treasure-hunt header with sub-code 4, the uniqueID and 0.
    /// </summary>
    private void ConfirmTakeback(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, 4, curOperatePet.uniqueID, 0);
    }

    

    /// <summary>
    /// Restores Z adaptation and the main node, then toggles the model for a frame. The model's
    /// parent, scale and position are set again from config, or from SetModelPosInfo for reLife
    /// pets, and the info tips are reopened.
    /// </summary>
    public void ShowMainUI()
    {
        bAdaptUIZ = true;
        if (mainUIObj == null)
        {
            return;
        }
        mainUIObj.SetActive(true);
        RefreshModel();
        if (curOperatePet.reLifeLv == 0)
        {
            if (model != null)//打开界面判断动作资源是否加载进来
            {
                AnimationProxy animarionPoxy = model.GetComponent<AnimationProxy>();
                Instance.Get<ActionControl>().DoAction(animarionPoxy, ActionName.AC_STAND1, ActionName.AC_STAND, null);
                if (curOperatePet != null)
                {
                    PetStarUp starCfg = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, curOperatePet.starLevel);
                    if (starCfg != null)
                    {
                        Vector3 tmpPos = model.transform.localPosition;
                        model.transform.parent = modelParent.transform;
                        model.transform.localScale = Vector3.one * starCfg.scale;
                        tmpPos.x = starCfg.posX;
                        tmpPos.y = starCfg.posY;
                        tmpPos.z = starCfg.posZ;
                        model.transform.localPosition = tmpPos;
                    }
                }
            }
        }
        else
        {
            if (model != null)
            {
                AnimationProxy animarionPoxy = model.GetComponent<AnimationProxy>();
                Instance.Get<ActionControl>().DoAction(animarionPoxy, ActionName.AC_STAND1, ActionName.AC_STAND, null);
                model.transform.parent = modelParent.transform;
                SetModelPosInfo(curOperatePet, model);
            }
        }
        ShowPetInfoTips();
    }

    /// <summary>
    /// Same fight-value display and centering as UpdataShowPet_MidInfo, without the rest of the
    /// middle area.
    /// </summary>
    private void RefreshFightValue()
    {
        if (curOperatePet == null)
        {
            return;
        }
        if (curOperatePet.isActivated)
        {
            int fightValue = 0;
            PetConfigManager.GetFightValueByPetInfo(curOperatePet, ref fightValue);
            fightValueLabel.transform.parent.gameObject.SetActive(true);
            fightValueLabel.WriteConstomNumText(fightValue.ToString(), "zdl", string.Empty);
            Vector3 tmpPos = Vector3.zero;
            tmpPos.x = fightValueLabel.width / 2;
            fightValueLabel.transform.parent.localPosition = oriFightPos - tmpPos;
        }
        else
        {
            fightValueLabel.transform.parent.gameObject.SetActive(false);
        }
    }

    private void OnPetMessageCallback(VarList args)
    {
        // The result code is read from argument index 2; codes not listed here, and codes 13 and
        // 20, produce no change.
        int result = args.GetInt(2);
        if (result == 1)
        {
            bAdaptUIZ = false;
            // Opens PetActivatePanel only if it is not already shown.
            if (!GUIManager.HasView<PetActivatePanel>())
            {
                GUIManager.ShowView<PetActivatePanel>(null);
            }
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_001);
        }
        else if (result == 0)
        {
            if (curOperatePet != null)
            {
                string itemName = TextManager.GetNameString(curOperatePet.activeItem);
                PetTool.Alert(string.Format(TextManager.GetUIString("UI210027"), itemName));
            }
        }
        else if (result == 17)//卡牌天赋服务器发来的剩余时间
        {
            lastPassTime = args.GetInt64(3);
            lastGetTime = GameDefine.GetTotleSeconds();
        }
        else if (result == 18)//卡牌转移失败，灵魂特性冲突
        {
            PetTool.Alert(TextManager.GetUIString("UI210084"));
        }
        else if (result == 19)//卡牌转移失败，必要灵魂特性相同
        {
            PetTool.Alert(TextManager.GetUIString("UI210083"));
        }
        else if (result == 13)//炫耀
        {

        }
        else if (result == 14)//洗练成功
        {
            PetTool.Alert(TextManager.GetUIString("UI210077"));
        }
        else if (result == 15)//洗练失败
        {
            PetTool.Alert(TextManager.GetUIString("UI210076"));
        }
        else if (result == 22)
        {
            PetTool.Alert(TextManager.GetUIString("UI210102"));
        }
        else if (result == 21)
        {
            PetTool.Alert(TextManager.GetUIString("UI210103"));
        }
        else if (result == 20)
        {
        }
    }

    /// <summary>
    /// Merges every configured pet into petVoDic through CheckPetVo.
    /// </summary>
    private void GetPetConfigData()
    {
        foreach (KeyValuePair<string, PetInfoVo> pair in Instance.Get<PetDataManager>().petConfigDic)
        {
            PetInfoVo configVo = pair.Value;
            CheckPetVo(configVo);
        }
    }

    /// <summary>
    /// Drag direction presses the matching arrow sprite and releases the other; a zero x delta
    /// leaves both names unchanged but still resizes them.
    /// </summary>
    private void OnModelDrag(Vector2 delta)
    {
        if (delta.x < 0)
        {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_DOWN_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
        }
        else if (delta.x > 0)
        {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_DOWN_NAME;
        }
        sp_LeftArrow.MakePixelPerfect();
        sp_RightArrow.MakePixelPerfect();
    }

    /// <summary>
    /// Releasing the press sets both arrows back to their up sprite.
    /// </summary>
    private void OnModelPress(bool isDown)
    {
        if (!isDown)
        {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
        }
        sp_LeftArrow.MakePixelPerfect();
        sp_RightArrow.MakePixelPerfect();
    }

    /// <summary>
    /// Merges every owned pet into petVoDic, replacing config entries with the same petID.
    /// </summary>
    private void GetPetViewData()
    {
        PetDataManager mPetData = Instance.Get<PetDataManager>();
        if (mPetData != null)
        {
            foreach (KeyValuePair<string, PetInfoVo> pair in mPetData.petVoDic)
            {
                CheckPetVo(pair.Value);
            }
        }
    }

    /// <summary>
    /// Adds or replaces by petID, so the last record written for an ID wins.
    /// </summary>
    private void CheckPetVo(PetInfoVo petVo)
    {
        if (!petVoDic.ContainsKey(petVo.petID))
        {
            petVoDic.Add(petVo.petID, petVo);
        }
        else
        {
            petVoDic[petVo.petID] = petVo;
        }
    }

    /// <summary>
    /// Returns a new empty PetInfoVo when the ID is absent; that object is not stored, so edits to
    /// it do not reach petVoDic unless CheckPetVo later adds it.
    /// </summary>
    private PetInfoVo GetPetVoByPetID(string petID)
    {
        if (petVoDic.ContainsKey(petID))
        {
            return petVoDic[petID];
        }
        return new PetInfoVo();
    }

    /// <summary>
    /// Removing an absent petID does nothing.
    /// </summary>
    private void DeletePetVo(string petID)
    {
        if (petVoDic.ContainsKey(petID))
        {
            petVoDic.Remove(petID);
        }
    }
    /// <summary>
    /// args[0] is the object type and args[1] its id. For a pet, the Config string must already be
    /// a petVoDic key because the indexer is used; the pet is activated and the grid rebuilt. For a
    /// skill, the owning pet is found through the skill package object with id 1.
    /// </summary>
    public void on_view_add(params object[] args)
    {
        int iType = (int)args[0];
        int iId = (int)args[1];
        if (iType == (int)ZenvaLor.GameObjectType.GAMEOBJECT_TYPE_PET)
        {
            IGameViewObj mViewObj = Instance.Get<Game>().mGameClient.GetViewObj(iType, iId);
            if (mViewObj != null)
            {
                // 配置表ID
                string strConfig = string.Empty;
                mViewObj.QueryPropString("Config", ref strConfig);
                PetInfoVo petVo = petVoDic[strConfig];
                petVo.Activate();
            }
            New_RefreshPetGridAll();
        }
        else if (iType.Equals((int)ZenvaLor.GameObjectType.GAMEOBJECT_TYPE_SKILL))
        {
            IGameViewObj mViewObj = Instance.Get<Game>().mGameClient.GetViewObj(iType, iId);
            if (mViewObj != null && curOperatePet != null)
            {
                string skillConfig = string.Empty;
                mViewObj.QueryPropString("Config", ref skillConfig);
                int skillLv = 0;
                mViewObj.QueryPropInt("Level", ref skillLv);
                IGameViewObj skillPackage = Instance.Get<Game>().mGameClient.GetViewObj(iType, 1);
                if (skillPackage != null)
                {
                    string skillPkgConfig = string.Empty;
                    skillPackage.QueryPropString("Config", ref skillPkgConfig);
                    string skillSubjectPet = Instance.Get<PetDataManager>().GetSkillBelongPet(skillPkgConfig);
                    if (!string.IsNullOrEmpty(skillSubjectPet))
                    {
                        if (curOperatePet.petID.Equals(skillSubjectPet))
                        {
                            if (curOperatePet.skilllDic.ContainsKey(skillConfig))
                            {
                                curOperatePet.skilllDic[skillConfig] = skillLv;
                            }
                            else
                            {
                                curOperatePet.skilllDic.Add(skillConfig, skillLv);
                                // New skills get the next index, so indices run 0..n-1 in arrival
                                // order. Example: a pet with two skills gets index 2 for the
                                // third.
                                int skillIndex = curOperatePet.skillIndexDic.Count;
                                curOperatePet.skillIndexDic.Add(skillIndex, skillConfig);
                            }
                        }
                        else
                        {
                            PetInfoVo petVo = GetPetVoByPetID(skillSubjectPet);
                            if (petVo.skilllDic.ContainsKey(skillConfig))
                            {
                                petVo.skilllDic[skillConfig] = skillLv;
                            }
                            else
                            {
                                petVo.skilllDic.Add(skillConfig, skillLv);
                                int skillIndex = petVo.skillIndexDic.Count;
                                petVo.skillIndexDic.Add(skillIndex, skillConfig);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the pet from petVoDic and marks the data changed; the grid is not rebuilt here.
    /// </summary>
    public void on_view_remove(params object[] args)
    {
        petChanged = true;
        int iType = (int)args[0];
        int iId = (int)args[1];
        if (iType.Equals((int)ZenvaLor.GameObjectType.GAMEOBJECT_TYPE_PET))
        {
            IGameViewObj mViewObj = Instance.Get<Game>().mGameClient.GetViewObj(iType, iId);
            if (mViewObj != null)
            {
                // 配置表ID
                string strConfig = string.Empty;
                mViewObj.QueryPropString("Config", ref strConfig);
                DeletePetVo(strConfig);
            }
        }
    }

    /// <summary>
    /// Copies the object's properties into the matching record and stores it. A RebirthType change
    /// writes reLifeLv to curOperatePet, the selected pet, and value 1 switches to the reLife view;
    /// any other key rebuilds the grid. Skill changes also refresh the tips when they belong to the
    /// selected pet.
    /// </summary>
    public void on_view_object_property_change(params object[] args)
    {
        petChanged = true;
        int iType = (int)args[0];
        int iId = (int)args[1];
        string strKey = args[2].ToString();
        if (iType.Equals((int)ZenvaLor.GameObjectType.GAMEOBJECT_TYPE_PET))
        {
            IGameViewObj mViewObj = Instance.Get<Game>().mGameClient.GetViewObj(iType, iId);
            if (mViewObj != null)
            {
                string strConfig = string.Empty;
                mViewObj.QueryPropString("Config", ref strConfig);
                PetInfoVo petVo = GetPetVoByPetID(strConfig);
                PetInfoVo.Clone(mViewObj, ref petVo);

                CheckPetVo(petVo);
                if (strKey.Equals("RebirthType"))
                {
                    int RebirthType = 0;
                    mViewObj.QueryPropInt("RebirthType", ref RebirthType);
                    curOperatePet.reLifeLv = RebirthType;
                    if (curOperatePet.reLifeLv == 1)
                    {
                        ShowRelifeMainUI();
                    }
                }
				else
				{
                   New_RefreshPetGridAll();
				}
            }
        }
        else if (iType.Equals((int)ZenvaLor.GameObjectType.GAMEOBJECT_TYPE_SKILL))
        {
            IGameViewObj mViewObj = Instance.Get<Game>().mGameClient.GetViewObj(iType, iId);
            if (mViewObj != null && curOperatePet != null)
            {
                string skillConfig = string.Empty;
                mViewObj.QueryPropString("Config", ref skillConfig);
                int skillLv = 0;
                mViewObj.QueryPropInt("Level", ref skillLv);
                IGameViewObj skillPackage = Instance.Get<Game>().mGameClient.GetViewObj(iType, 1);
                if (skillPackage != null)
                {
                    string skillPkgConfig = string.Empty;
                    skillPackage.QueryPropString("Config", ref skillPkgConfig);
                    string skillSubjectPet = Instance.Get<PetDataManager>().GetSkillBelongPet(skillPkgConfig);
                    if (!string.IsNullOrEmpty(skillSubjectPet))
                    {
                        if (curOperatePet.petID.Equals(skillSubjectPet))
                        {
                            if (curOperatePet.skilllDic.ContainsKey(skillConfig))
                            {
                                curOperatePet.skilllDic[skillConfig] = skillLv;
                            }
                            else
                            {
                                curOperatePet.skilllDic.Add(skillConfig, skillLv);
                                int skillIndex = curOperatePet.skillIndexDic.Count;
                                curOperatePet.skillIndexDic.Add(skillIndex, skillConfig);
                            }
                            ShowPetInfoTips();
                        }
                        else
                        {
                            PetInfoVo petVo = GetPetVoByPetID(skillSubjectPet);
                            if (petVo.skilllDic.ContainsKey(skillConfig))
                            {
                                petVo.skilllDic[skillConfig] = skillLv;
                            }
                            else
                            {
                                petVo.skilllDic.Add(skillConfig, skillLv);
                                int skillIndex = petVo.skillIndexDic.Count;
                                petVo.skillIndexDic.Add(skillIndex, skillConfig);
                            }
                        }
                    }
                }
            }
        }
    }



    /// <summary>
    /// Replays the right panel's slide-in tween from its start, then refreshes the info tips and
    /// the fight value.
    /// </summary>
    private void ShowPetInfoTips()
    {
        TweenPosition tmpTweenPos = rightPart.GetComponent<TweenPosition>();
        tmpTweenPos.ResetToBeginning();
        tmpTweenPos.PlayForward();
        if (petInfoPanel != null)
        {
            petInfoPanel.Active = true;

            petInfoPanel.RefreshInfo();
        }
        RefreshFightValue();
    }

    /// <summary>
    /// Fight-button layout: y -265, x -137 when the reLife button is shown, and 120 for reLife
    /// pets. btnZ and one_Fight_X stay 0 unless assigned.
    /// </summary>
    private float btnY = -265;
    private float two_Fight_X = -137;
    private float btnZ;
    private float one_Fight_X;
    private float relife_Fightbtn_X = 120f;

    /// <summary>
    /// Hides the fight and change-model buttons, then shows them again only for activated pets. The
    /// fight button's x is 0 or -137 depending on bl, and 120 when reLifeLv is non-zero. The reLife
    /// button also needs Config.functionBtn_PetReincarnated.
    /// </summary>
    private void SetReLifeBtnActive(bool bl)
    {

        goFightBtn.SetActive(false);
        mChangeModeBtn.SetActive(false);
        Vector3 tepPos = Vector3.zero;
        tepPos.y = btnY;
        tepPos.z = btnZ;
        if (!bl)
        {            
            tepPos.x = one_Fight_X;
        }
        else
        {
            tepPos.x = two_Fight_X;
        }

        if (curOperatePet.isActivated)
        {
            goFightBtn.SetActive(true);
            if (curOperatePet.reLifeLv == 0)
            {
                //什么也不做
            }
            else
            {
                tepPos.x = relife_Fightbtn_X;
                mChangeModeBtn.SetActive(true);
            }

            goFightBtn.transform.localPosition = tepPos;
        }

        if (bl && !Config.functionBtn_PetReincarnated)
        {
            bl = false;
        }
        reLifeBtn.SetActive(bl);
        reLifeLb.gameObject.SetActive(bl);
    }

    /// <summary>
    /// With no selected pet the button keeps its current state.
    /// </summary>
    private void SetWanLingBtn()
    {
        if(curOperatePet != null)
        {
            if(curOperatePet.isActivated)
            {
                m_btn_wanLing.gameObject.SetActive(true);
            }
            else
            {
                m_btn_wanLing.gameObject.SetActive(false);
            }
        }
    }

    
    //=============成长值显示===========================
    private void SetGrowupShow(bool bl)
    {
        // Shows or hides the value and caption together.
        m_lb_growupValue.gameObject.SetActive(bl);
        m_lb_growupValue_string.gameObject.SetActive(bl);
    }

    private void ClearGrowup()
    {
        m_lb_growupValue.text = string.Empty;
        m_lb_growupValue_string.text = string.Empty;
    }

    private void SetGrowupColor(int colorLv)
    {
        // Wraps the text already in the labels, so it has to run after the text is set, as
        // ShowGrowupValue does.
        m_lb_growupValue.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)colorLv, m_lb_growupValue.text);

        m_lb_growupValue_string.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)colorLv, m_lb_growupValue_string.text);
    }

    /// <summary>
    /// Hidden for reLifeLv 0. Otherwise the range for mGroupValue supplies text and color; when
    /// nextQualityId parses below zero the maximum is shown as an int. With no range found, the
    /// labels keep their previous state.
    /// </summary>
    private void ShowGrowupValue()
    {
        if(curOperatePet.reLifeLv == 0)
        {
            SetGrowupShow(false);
        }
        else
        {
            PetGrowupRangeInfo tempInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(curOperatePet.mGroupValue);//查询对对应的宠物资质
            if(tempInfo != null)
            {
                SetGrowupShow(true);
                if(UtilTools.IntParse(tempInfo.nextQualityId,0) < 0)
                {
                    m_lb_growupValue.text = TextManager.GetString("uiReLife_XianLingChengZhang",curOperatePet.mGroupValue,tempInfo.min,(int)tempInfo.max);
                }
                else
                {
                    m_lb_growupValue.text = TextManager.GetString("uiReLife_XianLingChengZhang", curOperatePet.mGroupValue, tempInfo.min, tempInfo.max);
                }
                m_lb_growupValue_string.text = TextManager.GetUIString("uiReLife_growUpName");
                SetGrowupColor(tempInfo.colorValue);
               
            }
        }
    }
    //精灵正常转生阶段
    private void SetPetbackIcon(ref PetInfoVo petVo, ref ItemInfo itemInfo, ref UISprite quality)
    {
        // Non-reLife pets take the frame suffix from the item color level; reLife pets use the
        // range level minus 1, so lv 3 gives index 2. A level below 1 leaves the sprite unchanged.
        if(petVo.reLifeLv == 0)
        {
            quality.spriteName = UtilTools.StringBuilder("touxiangdi", itemInfo.iColorLevel);
        }
        else
        {
            PetGrowupRangeInfo tempInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(petVo.mGroupValue);
            if(tempInfo != null)
            {
                int lv = UtilTools.IntParse(tempInfo.lv);
                int index = lv - 1;
                if(index >= 0)
                {
                    quality.spriteName = UtilTools.StringBuilder("touxiangdi", index);
                }
            }
            
        }
    }

    /// <summary>
    /// Non-reLife pets get the localized name colored by item quality. ReLife pets get a
    /// level-based prefix from the UI string table followed by the raw petName, colored by the
    /// range's colorValue; with no range found the label is left unchanged.
    /// </summary>
    private void SetPetName(ref PetInfoVo petVo, ref ItemInfo itemInfo, ref UILabel petNameLabel)
    {
        if(petVo.reLifeLv == 0)
        {
            petNameLabel.text = LabelTool.Quality(TextManager.GetNameString(petVo.petName), itemInfo.iColorLevel);
        }
        else
        {
            PetGrowupRangeInfo tempInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(petVo.mGroupValue);
            if(tempInfo != null)
            {
                int lv = UtilTools.IntParse(tempInfo.lv);
                string petNameText = TextManager.GetUIString(UtilTools.StringBuilder("uiReLife_quailty_", lv));

                petNameText = UtilTools.StringBuilder(petNameText, petVo.petName);
                petNameLabel.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)tempInfo.colorValue, petNameText);
            }
            
            
        }
    }

    private string hongxingName = "hongxing";
    /// <summary>
    /// For reLife pets, switches the first reRedStarLv sprites to the red star name, on top of what
    /// ShowStars drew. Example: 2 changes sprites 0 and 1; a count above the list size changes
    /// none.
    /// </summary>
    private void ShowRedStar(ref PetInfoVo petVo, ref List<UISprite> sList)
    {
        if(petVo.reLifeLv != 0)
        {
            int redStarLv = petVo.reRedStarLv ;
            if (redStarLv <= sList.Count)
            {
                for (int i = 0; i < sList.Count; i++)
                {
                    if (redStarLv >= i + 1 )
                    {
                       
                        if(sList[i].spriteName != hongxingName)
                        sList[i].spriteName = hongxingName;
                    }
                }
            }
        }
    }
    //显示转生宠物信息

    public void ShowRelifeMainUI()
    {
        // Shows the main node, and when a model is already loaded under a different name, loads
        // the red model with MODEL_Z = redposZ * -3. It then refreshes the tips and rebuilds the
        // grid.
        bAdaptUIZ = true;
        if (mainUIObj == null)
        {
            return;
        }
        mainUIObj.SetActive(true);
        if (model != null)
        {
            PetStarUp starCfg = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, curOperatePet.starLevel);

            if (starCfg != null)
            {
                string modelName = starCfg.redmodel;
                if(model != null && model.name == modelName)
                {
                    return;
                }
                MODEL_Z = starCfg.redposZ * -3;
                ResourceManager.LoadModel(UtilTools.StringBuilder(ResourceDefine.PetModelPath, modelName), modelName, OnPetModeComplete, true, starCfg, modelName);
                
                //在OnPetModeComplete 完成设置model的尺寸
            }
        }
        ShowPetInfoTips();

		New_RefreshPetGridAll();
    }

    //显示精灵魔块
    public void SetModelActive(bool bl)
    {
        // Shows or hides the loaded model while another panel covers it.
        model.SetActive(bl);
    }

    /// <summary>
    /// Hides the model now and shows it again one frame later through the frame trigger.
    /// </summary>
    public void RefreshModel()
    {
        model.SetActive(false);
        AsyncTrigger.CreateFrameTrigger(1, SetModelShow, null);
    }

    private void SetModelShow(VarStore args)
    {
        model.SetActive(true);
    }

    #region 精灵转生阶段

    /// <summary>
    /// High uses the current star's redposZ; Mid and Normal use the config at the star level equal
    /// to the enum's int value and its posZ. The value is times -3 in each case. An unmatched type
    /// or missing config leaves fModeZ unchanged.
    /// </summary>
    public void SetModel_Z(PetInfoVo fPetInfo,ref float fModeZ)
    {
        if(fPetInfo != null)
        {
            switch(fPetInfo.mModelType)
            {
                case PetInfoVo.ModeChageType.High:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fPetInfo.petID, fPetInfo.starLevel);
                        if (curPetStarUp != null)
                        {
                            fModeZ = curPetStarUp.redposZ * -3;
                        }
                        break;
                    }
                    
                case PetInfoVo.ModeChageType.Mid:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fPetInfo.petID, (int)PetInfoVo.ModeChageType.Mid);
                        if (curPetStarUp != null)
                        {
                            fModeZ = curPetStarUp.posZ * -3;
                        }
                        break;
                    }
                    
                case PetInfoVo.ModeChageType.Normal:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fPetInfo.petID, (int)PetInfoVo.ModeChageType.Normal);
                        if (curPetStarUp != null)
                        {
                            fModeZ = curPetStarUp.posZ * -3;
                        }
                        break;
                    }
                    
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Same mapping as SetModel_Z: High takes redmodel, Mid and Normal take model; with no match
    /// the name is unchanged.
    /// </summary>
    public void SetModelName(PetInfoVo fPetInfo, ref string fModelName)
    {
        if (fPetInfo != null)
        {
            switch (fPetInfo.mModelType)
            {
                case PetInfoVo.ModeChageType.High:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fPetInfo.petID, fPetInfo.starLevel);
                        if (curPetStarUp != null)
                        {
                            fModelName = curPetStarUp.redmodel;
                        }
                        break;
                    }

                case PetInfoVo.ModeChageType.Mid:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fPetInfo.petID, (int)PetInfoVo.ModeChageType.Mid);
                        if (curPetStarUp != null)
                        {
                            fModelName = curPetStarUp.model;
                        }
                        break;
                    }

                case PetInfoVo.ModeChageType.Normal:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fPetInfo.petID, (int)PetInfoVo.ModeChageType.Normal);
                        if (curPetStarUp != null)
                        {
                            fModelName = curPetStarUp.model;
                        }
                        break;
                    }

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Scale for the given model type: redinsideScale for High, insideScale otherwise. Vector3.one
    /// is returned for a null pet, an unmatched type or missing config.
    /// </summary>
    public Vector3 GetModelScaleInfo(PetInfoVo fpetInfo)
    {
        if(fpetInfo != null)
        {
            switch(fpetInfo.mModelType)
            {
                case PetInfoVo.ModeChageType.High:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, fpetInfo.starLevel);
                        if(curPetStarUp != null)
                        {
                            return Vector3.one * curPetStarUp.redinsideScale;
                        }
                        break;
                    }
                case PetInfoVo.ModeChageType.Mid:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, (int)PetInfoVo.ModeChageType.Mid);
                        if (curPetStarUp != null)
                        {
                            return Vector3.one * curPetStarUp.insideScale;
                        }
                        break;
                    }
                case PetInfoVo.ModeChageType.Normal:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, (int)PetInfoVo.ModeChageType.Normal);
                        if (curPetStarUp != null)
                        {
                            return Vector3.one * curPetStarUp.insideScale;
                        }
                        break;
                    }
                default:
                    break;
            }
            return Vector3.one;
        }
        return Vector3.one;
    }

    /// <summary>
    /// Position for the given model type from the red or normal fields; the fallback is
    /// Vector3.one, not zero.
    /// </summary>
    public Vector3 GetModelPosInfo(PetInfoVo fpetInfo)
    {
        if(fpetInfo != null)
        {
            switch (fpetInfo.mModelType)
            {
                case PetInfoVo.ModeChageType.High:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, fpetInfo.starLevel);
                        if (curPetStarUp != null)
                        {
                            Vector3 tmpPos = Vector3.zero;
                            tmpPos.x = curPetStarUp.redposX;
                            tmpPos.y = curPetStarUp.redposY;
                            tmpPos.z = curPetStarUp.redposZ;
                            return tmpPos;
                        }
                        break;
                    }
                case PetInfoVo.ModeChageType.Mid:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, (int)PetInfoVo.ModeChageType.Mid);
                        if (curPetStarUp != null)
                        {
                            Vector3 tmpPos = Vector3.zero;
                            tmpPos.x = curPetStarUp.posX;
                            tmpPos.y = curPetStarUp.posY;
                            tmpPos.z = curPetStarUp.posZ;
                            return tmpPos;
                        }
                        break;
                    }
                case PetInfoVo.ModeChageType.Normal:
                    {
                        Vector3 tmpPos = Vector3.zero;
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, (int)PetInfoVo.ModeChageType.Normal);
                        if (curPetStarUp != null)
                        {
                            tmpPos.x = curPetStarUp.posX;
                            tmpPos.y = curPetStarUp.posY;
                            tmpPos.z = curPetStarUp.posZ;
                            return tmpPos;
                        }
                        break;
                    }
                default:
                    break;
            }
            return Vector3.one;
        }
        return Vector3.one;
    }

    /// <summary>
    /// All three components of the position are overwritten, so only the scale, position and
    /// rotation from config remain. High uses the red fields, and Mid and Normal use the
    /// fixed-level config.
    /// </summary>
    public void SetModelPosInfo(PetInfoVo fpetInfo, GameObject fModel)
    {
        if(fpetInfo != null && fModel != null)
        {            
            switch (fpetInfo.mModelType)
            {
                case PetInfoVo.ModeChageType.High:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, fpetInfo.starLevel);
                        if (curPetStarUp != null)
                        {
                            Vector3 tmpPos = fModel.transform.localPosition;
                            fModel.transform.localScale = Vector3.one * curPetStarUp.redscale;
                            tmpPos.x = curPetStarUp.redposX;
                            tmpPos.y = curPetStarUp.redposY;
                            tmpPos.z = curPetStarUp.redposZ;                          
                            fModel.transform.localPosition = tmpPos;
                            fModel.transform.localRotation = Quaternion.Euler(0, curPetStarUp.redrotate, 0);
                        }
                        break;
                    }
                case PetInfoVo.ModeChageType.Mid:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, (int)PetInfoVo.ModeChageType.Mid);
                        if (curPetStarUp != null)
                        {
                            Vector3 tmpPos = fModel.transform.localPosition;
                            fModel.transform.localScale = Vector3.one * curPetStarUp.scale;
                            tmpPos.x = curPetStarUp.posX;
                            tmpPos.y = curPetStarUp.posY;
                            tmpPos.z = curPetStarUp.posZ;
                            fModel.transform.localPosition = tmpPos;
                            fModel.transform.localRotation = Quaternion.Euler(0, curPetStarUp.rotate, 0);
                        }
                        break;
                    }
                case PetInfoVo.ModeChageType.Normal:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, (int)PetInfoVo.ModeChageType.Normal);
                        if (curPetStarUp != null)
                        {
                            Vector3 tmpPos = fModel.transform.localPosition;
                            fModel.transform.localScale = Vector3.one * curPetStarUp.scale;
                            tmpPos.x = curPetStarUp.posX;
                            tmpPos.y = curPetStarUp.posY;
                            tmpPos.z = curPetStarUp.posZ;
                            fModel.transform.localPosition = tmpPos;
                            fModel.transform.localRotation = Quaternion.Euler(0, curPetStarUp.rotate, 0);
                        }
                        break;
                    }                    
                default:
                    break;
            }
        }
    }

    //训练界面模型设置
    public void SetModelPosInfo_Tr(PetInfoVo fpetInfo, GameObject fModel)
    {
        // Same as SetModelPosInfo, but scales by the inside scale fields instead of the normal
        // scale.
        if (fpetInfo != null && fModel != null)
        {
            switch (fpetInfo.mModelType)
            {
                case PetInfoVo.ModeChageType.High:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, fpetInfo.starLevel);
                        if (curPetStarUp != null)
                        {
                            Vector3 tmpPos = fModel.transform.localPosition;
                            fModel.transform.localScale = Vector3.one * curPetStarUp.redinsideScale;
                            tmpPos.x = curPetStarUp.redposX;
                            tmpPos.y = curPetStarUp.redposY;
                            tmpPos.z = curPetStarUp.redposZ;
                            fModel.transform.localPosition = tmpPos;
                            fModel.transform.localRotation = Quaternion.Euler(0, curPetStarUp.redrotate, 0);
                        }
                        break;
                    }
                case PetInfoVo.ModeChageType.Mid:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, (int)PetInfoVo.ModeChageType.Mid);
                        if (curPetStarUp != null)
                        {
                            Vector3 tmpPos = fModel.transform.localPosition;
                            fModel.transform.localScale = Vector3.one * curPetStarUp.insideScale;
                            tmpPos.x = curPetStarUp.posX;
                            tmpPos.y = curPetStarUp.posY;
                            tmpPos.z = curPetStarUp.posZ;
                            fModel.transform.localPosition = tmpPos;
                            fModel.transform.localRotation = Quaternion.Euler(0, curPetStarUp.rotate, 0);
                        }
                        break;
                    }
                case PetInfoVo.ModeChageType.Normal:
                    {
                        PetStarUp curPetStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(fpetInfo.petID, (int)PetInfoVo.ModeChageType.Normal);
                        if (curPetStarUp != null)
                        {
                            Vector3 tmpPos = fModel.transform.localPosition;
                            fModel.transform.localScale = Vector3.one * curPetStarUp.insideScale;
                            tmpPos.x = curPetStarUp.posX;
                            tmpPos.y = curPetStarUp.posY;
                            tmpPos.z = curPetStarUp.posZ;
                            fModel.transform.localPosition = tmpPos;
                            fModel.transform.localRotation = Quaternion.Euler(0, curPetStarUp.rotate, 0);
                        }
                        break;
                    }                    
                default:
                    break;
            }
        }
    }

    #endregion

}
