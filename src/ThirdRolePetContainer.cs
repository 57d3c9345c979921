/*
 * Shows a third party's pets in a role view panel: a tab grid of every configured pet, plus a
 * detail area with type, steps, stars, fight value, growth value, skill tips and a rotatable 3D
 * model of the selected pet. OnShow first fills petVoDic with one fresh PetInfoVo per configured
 * pet. ToView then overlays the received data onto the matching entries, sorts them and rebuilds
 * the grid. Grid selection sets curOperatePet and lastSelectedIndex, which drive the detail area
 * and the asynchronous model load. The load callback positions the model, starts its stand
 * animation and a repeating idle timer, which OnHide and OnDestroy tear down.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThirdRolePetContainer : ThirdBase
{

    //*********************************Pet Info********************************//
    private UISprite petTypeSprite = null;
    private UISprite petStepsSprite = null;
    private UINumLabel fightValueLabel = null;
    /// <summary>
    /// Six star sprites, filled in OnStart in order Star_0 to Star_5; PetTool.ShowStars and
    /// ShowRedStar address them by position.
    /// </summary>
    private List<UISprite> starsList = new List<UISprite>();
    /// <summary>
    /// The currently displayed pet model. Its name is set to the model name so UpdateShowPetVoInfo
    /// can skip reloading the same model.
    /// </summary>
    private GameObject model = null;
    private GameObject modelParent = null;
    private UITexture mModelTexture = null;
    private ThirdPetSkillTipsContainer skillTips;
    private UISprite sp_LeftArrow;
    private UISprite sp_RightArrow;
    private UITexture background = null;
    private UILabel m_lb_growupValue = null;
    private UILabel m_lb_growupValue_string = null;
    /// <summary>
    /// Grid index whose details are on screen; -1 means none, so the next selection always
    /// refreshes the detail area.
    /// </summary>
    private int lastSelectedIndex = -1;

    //**********************************Pet Tab***********************************//
    private UIGridItem lastSelectedItem;
    private UIGrid petGrid;
    private PetInfoVo curOperatePet;

    /// <summary>
    /// Key under which the idle-animation repeat timer is registered with TimerManager; OnHide and
    /// OnDestroy check and destroy by this key.
    /// </summary>
    string PetIdleTimer = "PetIdleTimer";
    int idleInterval = 10;

    /// <summary>
    /// Original local position of the fight value label's parent, captured once so each
    /// re-centering starts from the same point instead of accumulating offsets.
    /// </summary>
    Vector3 oriFightPos;

    /// <summary>
    /// Pets keyed by petID: built from config on show, updated from received data in ToView, and
    /// enumerated in order to fill the grid.
    /// </summary>
    private Dictionary<string, PetInfoVo> petVoDic = new Dictionary<string, PetInfoVo>();
    private List<string> timerList = new List<string>();
    /// <summary>
    /// Sprite name ShowRedStar writes onto star sprites for pets with a nonzero reLifeLv.
    /// </summary>
    private string hongxingName = "hongxing";
    public ThirdRolePetContainer(GameObject go):base(go, ThirdRoleViewPanel.SNS_DATA_Em.SNS_DATA_REQUEST_FORM_RANK_LIST_PET)
    {

    }
    public override void OnStart()
    {
        // Looks up all widgets once by hierarchy path; later methods use these fields without
        // re-querying.
        petTypeSprite = GetChild<UISprite>("Main/LeftPart/PetTypeSprite");
        petStepsSprite = GetChild<UISprite>("Main/LeftPart/PetStepsSprite");
        fightValueLabel = GetChild<UINumLabel>("Main/MainPart/FightValue/FightValueLabel");
        if (fightValueLabel != null)
        {
            // The label is later shifted relative to its parent's starting position, so that
            // position is saved before any change.
            oriFightPos = fightValueLabel.transform.parent.localPosition;
        }
        sp_LeftArrow = GetChild<UISprite>("Main/MainPart/CircleArrow/LeftArrow");
        sp_RightArrow = GetChild<UISprite>("Main/MainPart/CircleArrow/RightArrow");
        background = GetChild<UITexture>("Background");
        if (background != null)
        {
            UtilTools.SetMainTexture(background,
                                    UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/petBackground"));
        }
        modelParent = GetChild("Main/MainPart/Model").gameObject;
        mModelTexture = GetChild<UITexture>("Main/MainPart/Model/ModelTexture");
        UISprite s = GetChild<UISprite>("Main/LeftPart/Stars/Star_0");
        starsList.Add(s);
        s = GetChild<UISprite>("Main/LeftPart/Stars/Star_1");
        starsList.Add(s);
        s = GetChild<UISprite>("Main/LeftPart/Stars/Star_2");
        starsList.Add(s);
        s = GetChild<UISprite>("Main/LeftPart/Stars/Star_3");
        starsList.Add(s);
        s = GetChild<UISprite>("Main/LeftPart/Stars/Star_4");
        starsList.Add(s);
        s = GetChild<UISprite>("Main/LeftPart/Stars/Star_5");
        starsList.Add(s);

        m_lb_growupValue = GetChild<UILabel>("Main/GrowUpValueNode/value");
        m_lb_growupValue_string = GetChild<UILabel>("Main/GrowUpValueNode/name");
        // The grid draws each item through the UpdatePetGrid callback and reports clicks to
        // ClickPetTabItem; StartCustom comes after both are bound.
        petGrid = GetChild<UIGrid>("Main/LeftPart/Tab/UIGrid");
        petGrid.BindCustomCallBack(UpdatePetGrid);
        petGrid.SelectItem = ClickPetTabItem;
        petGrid.StartCustom();

        // The panel stays hidden until it is shown.
        Active = false;

        GameObject skillGo = GetChild("Main/RightPart");
        if (skillGo!=null)
        {
            skillTips = new ThirdPetSkillTipsContainer(skillGo);
        }
    }
    public override void OnDestroy()
    {
        // Releases collections, the loaded model, grid items and skill tips, then destroys the
        // idle timer so IdleAction stops firing once the container is gone.
        if(petVoDic != null)
        {
            petVoDic.Clear();
            petVoDic = null;
        }
        if(timerList != null)
        {
            timerList.Clear();
            timerList = null;
        }
        if(model != null)
        {
            DestroyUtils.GameDestory(model);
            model = null;
        }
        if(petGrid != null)
        {
            petGrid.ClearCustomGrid();
            petGrid = null;
        }
        if (skillTips != null)
        {
            skillTips.OnDestroy();
        }

        petTypeSprite = null;
        petStepsSprite = null;
        fightValueLabel = null;
        if (starsList != null)
        {
            starsList.Clear();
        }
        modelParent = null;
        mModelTexture = null;
        sp_LeftArrow = null;
        sp_RightArrow = null;
        if (background)
        {
            background.material = null;
            background = null;
        }
        lastSelectedItem = null;
        curOperatePet = null;
        if (TimerManager.IsHaveTimer(PetIdleTimer))
        {
            TimerManager.DestroyTimer(PetIdleTimer);
        }
    }
    public override void OnShow(params object[] args)
    {
        // Rebuilds petVoDic from config before the base show. CheckPetVo replaces existing
        // entries, so data from a previous show is reset to config defaults until ToView fills it
        // again.
        GetPetConfigData();

        base.OnShow(args);
    }

    public override void OnHide()
    {
		// Reverts the light setting that OnLoadThirdRolePetComplete sets to 4 while a model is on
		// display.
		Instance.Get<LightShaderConst>().SetLightConst(-1);
        // The timer is destroyed before the model so the repeating IdleAction does not act on a
        // model being removed.
        if (TimerManager.IsHaveTimer(PetIdleTimer))
        {
            TimerManager.DestroyTimer(PetIdleTimer);
        }
        if (model != null)
        {
            DestroyUtils.GameDestory(model);
            model = null;
        }
        if (skillTips!=null)
        {
            skillTips.OnHide();
        }
        if(petGrid != null)
        {
            petGrid.ClearCustomGrid();
        }

        Active = false;
    }
    /// <summary>
    /// Parses the received data: the first 8 values are skipped, then each pet is a record of 14
    /// values (ID plus 13 fields). For example, a count of 36 holds two records, at indices 8 and
    /// 22.
    /// </summary>
    protected override void ToView()
    {
        if(fullData == null)
        {
            return;
        }
        int start = 8;
        int len = fullData.GetCount();
        while(start < len)
        {
            string petID = fullData.GetString(start++);
            PetInfoVo petInfoVo = null;
            // A record whose ID is empty or not among the configured pets still uses 14 slots, so
            // its remaining 13 values are skipped to stay aligned with the next record.
            if (!string.IsNullOrEmpty(petID) && petVoDic.TryGetValue(petID, out petInfoVo))
            {
                // Marks the pet as owned so the grid and detail area show it as activated rather
                // than locked.
                petInfoVo.Activate();

                petInfoVo.level = fullData.GetInt(start++);
                petInfoVo.starLevel = fullData.GetInt(start++);
                petInfoVo.stepLevel = fullData.GetInt(start++);
                petInfoVo.fightState = fullData.GetInt(start++);
                petInfoVo.reLifeLv = fullData.GetInt(start++);
                petInfoVo.mGroupValue = fullData.GetFloat(start++);
                petInfoVo.mPetQuailty = fullData.GetInt(start++);
                petInfoVo.mPetStageQuality = fullData.GetInt(start++);
                petInfoVo.reBirthLv = fullData.GetInt(start++);
                petInfoVo.reRedStarLv = fullData.GetInt(start++);
                petInfoVo.reBirthStepLv = fullData.GetInt(start++);
                petInfoVo.mModelType = (PetInfoVo.ModeChageType)fullData.GetInt(start++);

                // The 14th value is the skill string, parsed into the pet's skill dictionaries.
                ParsePetSkill(petInfoVo, fullData.GetString(start++));
            }
            else
            {
                start += 13;
            }
        }
        // Resetting to -1 makes the next selection reload the detail area and model, even if index
        // 0 was selected before.
        lastSelectedIndex = -1;
        SortPetData();
        UpdatePetGrid();
        petGrid.SetSelect(0);
    }
    /// <summary>
    /// Parses skills in the form "id:value,id:value". For example, "101:3,102:5" sets skilllDic to
    /// {"101":3, "102":5} and adds skillIndexDic entries 0→"101" and 1→"102".
    /// </summary>
    void ParsePetSkill(PetInfoVo vo, string str)
    {
        if (vo == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(str))
        {
            return;
        }

        try
        {
            string[] strSkill = str.Split(',');
            if (strSkill == null)
            {
                return;
            }

            int l = strSkill.Length;
            if (l > 0)
            {
                for (int i = 0; i < l; i++)
                {
                    string[] skillInfo = strSkill[i].Split(':');

                    //proto buffer 错误会导致 Pet skill 信息错误，需要添加容错机制
                    if (skillInfo == null || skillInfo.Length != 2)
                    {
                        continue;
                    }

                    // A repeated skill ID overwrites its value but keeps its original index, so
                    // skillIndexDic stays a dense 0..n-1 sequence of distinct IDs.
                    if (vo.skilllDic.ContainsKey(skillInfo[0]))
                    {
                        vo.skilllDic[skillInfo[0]] = UtilTools.IntParse(skillInfo[1]);
                    }
                    else
                    {
                        vo.skilllDic.Add(skillInfo[0], UtilTools.IntParse(skillInfo[1]));
                        // The new index is the current count, which appends the skill after those
                        // already parsed.
                        int count = vo.skillIndexDic.Count;
                        vo.skillIndexDic.Add(count, skillInfo[0]);                        
                    }
                }
            }
        }
        catch
        {
            LogSystem.LogWarning("ThirdRolePetContainer.ParsePetSkill   Error-->", str);
            return;
        }
    }
    void SortPetData()
    {
        // Passed by ref, so the manager may replace the dictionary; the grid order then follows
        // the enumeration order of the result.
        PetDataManager.SortPetShowOrder(ref petVoDic);
    }

    /// <summary>
    /// Rebuilds the whole grid from petVoDic in enumeration order, so grid indices match that order
    /// after SortPetData.
    /// </summary>
    void UpdatePetGrid()
    {
        petGrid.ClearCustomGrid();
        foreach(KeyValuePair<string, PetInfoVo> kvPetInfoVo in petVoDic)
        {
            petGrid.AddCustomData(kvPetInfoVo.Value);
        }
        petGrid.UpdateCustomView();
    }

    /// <summary>
    /// Copies the pet data held by PetDataManager into petVoDic, replacing entries that share a
    /// petID.
    /// </summary>
    void GetPetViewData()
    {
        PetDataManager pdm = Instance.Get<PetDataManager>();
        if (pdm != null)
        {
            foreach (KeyValuePair<string, PetInfoVo> kvPetVo in pdm.petVoDic)
            {
                CheckPetVo(kvPetVo.Value);
            }
        }
    }
    void GetPetConfigData()
    {
        // A null list leaves petVoDic as it is. Otherwise each configured pet gets a new PetInfoVo
        // built from its base info.
        PetBaseInfo[] petBaseArr = PetConfigManager.GetPetBaseList();
        if (petBaseArr == null)
        {
            return;
        }
        for (int i = 0; i < petBaseArr.Length; ++i)
        {
            PetInfoVo petVo = new PetInfoVo(petBaseArr[i]);
            CheckPetVo(petVo);
        }
    }

    /// <summary>
    /// Inserts or replaces by petID, so the last PetInfoVo supplied for an ID wins.
    /// </summary>
    void CheckPetVo(PetInfoVo petVo)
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
    /// Draws one grid item. mScripts slots are 0 name, 1 head texture, 2 fight-state sprite, 3
    /// selection highlight, 5 level, 6 quality frame, and 7 to 12 the six stars.
    /// </summary>
    void UpdatePetGrid(UIGridItem item)
    {
        if (item == null ||
            item.mScripts == null ||
            item.oData == null)
        {
            return;
        }
        PetInfoVo petVo = item.oData as PetInfoVo;

        UILabel petNameLabel = item.mScripts[0] as UILabel;
        UITexture petTexture = item.mScripts[1] as UITexture;
        UISprite petFightState = item.mScripts[2] as UISprite;
        UINumLabel petLevel = item.mScripts[5] as UINumLabel;
        UISprite petQuality = item.mScripts[6] as UISprite;

        ItemInfo itemInfo = ItemManager.GetItemInfo(petVo.activeItem);
        SetPetbackIcon(ref petVo, ref itemInfo, ref petQuality);

        PetStarUp psu = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
        // Without the star config for the pet's current star level, the item is left without head
        // texture, stars, name or level, and a warning is logged.
        if (psu == null)
        {
            LogSystem.LogWarning("Pet Config Error,Not Found", petVo.starLevel, "Star Pet");
            return;
        }

        bool loadTexture = false;

        // The head texture is reloaded only when it is missing or its name differs from the
        // configured headPic, which avoids a reload on every grid refresh.
        if (petTexture.mainTexture == null)
        {
            loadTexture = true;
        }
        else
        {
            if (!petTexture.mainTexture.name.Equals(psu.headPic))
            {
                loadTexture = true;
            }
        }
        if (loadTexture)
        {
            UtilTools.SetMainTexture(petTexture,
                                    UtilTools.StringBuilder(ResourceDefine.IconPeteadPath, psu.headPic));
        }
        (item.mScripts[3] as UISprite).gameObject.SetActive(false);
        List<UISprite> spriteList = new List<UISprite>();
        spriteList.Add(item.mScripts[7] as UISprite);
        spriteList.Add(item.mScripts[8] as UISprite);
        spriteList.Add(item.mScripts[9] as UISprite);
        spriteList.Add(item.mScripts[10] as UISprite);
        spriteList.Add(item.mScripts[11] as UISprite);
        spriteList.Add(item.mScripts[12] as UISprite);
        PetTool.ShowStars(petVo.starLevel, petVo.maxStarLevel, ref spriteList);
        // Runs after ShowStars so red stars override the normal star sprites on the first slots.
        ShowRedStar(ref petVo, ref spriteList);
        petFightState.gameObject.SetActive(false);

        SetPetName(ref petVo, ref itemInfo,ref petNameLabel);
        if (petVo.isActivated)
        {
            petTexture.color = Color.white;

            petLevel.transform.parent.gameObject.SetActive(true);
            petLevel.WriteConstomNumText(petVo.level.ToString(), "lv", string.Empty);

            if (petVo.fightState == 1)
            {
                petFightState.gameObject.SetActive(true);
                petFightState.spriteName = PetTool.GetPetFightStateSprite(petVo.fightState);
            }
            else
            {
                petFightState.gameObject.SetActive(false);
            }            
        }
        else
        {
            // Locked pets are drawn as a black silhouette, with the fight-state sprite for state
            // -1 and no level.
            petTexture.color = Color.black;

            petFightState.gameObject.SetActive(true);
            petFightState.spriteName = PetTool.GetPetFightStateSprite(-1);

            petLevel.transform.parent.gameObject.SetActive(false);
        }

        // Redrawing the selected item reapplies its highlight and selection state; the details
        // reload only if the selection changed.
        if (item.GetIndex() == lastSelectedIndex)
        {
            ShowCurSelectPet(lastSelectedIndex);
        }
    }

    /// <summary>
    /// Acts only when the item is both active and selected. The sound comes from curOperatePet,
    /// which ShowCurSelectPet has just set.
    /// </summary>
    void ClickPetTabItem(int selectedItem, bool active, bool select)
    {
        if (!active || !select)
            return;
        ShowCurSelectPet(selectedItem);
        SoundControl.PlayUIAudio(curOperatePet.uiMusic);
    }

    /// <summary>
    /// Moves the highlight from the previous item to the grid's selected item and records its pet
    /// as curOperatePet. The detail area and model are refreshed only when the selected index
    /// differs from lastSelectedIndex.
    /// </summary>
    void ShowCurSelectPet(int selectedItem)
    {
        if (lastSelectedItem != null)
        {
            (lastSelectedItem.mScripts[3] as UISprite).gameObject.SetActive(false);
        }
        lastSelectedItem = petGrid.GetSelectedGridItem();
        if (lastSelectedItem == null)
            return;
        (lastSelectedItem.mScripts[3] as UISprite).gameObject.SetActive(true);

        PetInfoVo petVo = petGrid.GetSelected() as PetInfoVo;
        curOperatePet = petVo;
        int index = lastSelectedItem.GetIndex();
        if (index == lastSelectedIndex)
        {
            return;
        }
        lastSelectedIndex = index;

        UpdateShowPetVoInfo();
    }

    /// <summary>
    /// Fills the detail area for curOperatePet. It also rewrites the selected grid item's name and
    /// level, so the two stay in sync.
    /// </summary>
    void UpdateShowPetVoInfo()
    {
        UIGridItem itemGrid = petGrid.GetSelectedGridItem();
        if (itemGrid == null)
        {
            return;
        }
        UILabel petNameLabel = itemGrid.mScripts[0] as UILabel;
        UINumLabel petLevel = itemGrid.mScripts[5] as UINumLabel;

        petTypeSprite.spriteName = PetTool.GetPetTypeSpriteName(curOperatePet.petType);
        petTypeSprite.MakePixelPerfect();

        petStepsSprite.spriteName = PetTool.GetPetStepsSpriteName(curOperatePet.stepLevel);
        petStepsSprite.MakePixelPerfect();

        PetTool.ShowStars(curOperatePet.starLevel, curOperatePet.maxStarLevel, ref starsList);
        ShowRedStar(ref curOperatePet, ref starsList);

        PetStarUp psu = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, curOperatePet.starLevel);
        // The star-1 model is the default name. It is kept when the current star's config is
        // missing; otherwise reLifeLv 0 uses that config's model and a nonzero reLifeLv picks by
        // mModelType.
        PetStarUp psuAni = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, 1);
        string modelName = psuAni.model;
        if (psu != null)
        {
            if (curOperatePet.reLifeLv == 0) 
            {
                modelName = psu.model;
            }
            else
            {
                SetModelName(curOperatePet, ref modelName);
            }
        }
        ItemInfo itemInfo = ItemManager.GetItemInfo(curOperatePet.activeItem);
        SetPetName(ref curOperatePet, ref itemInfo, ref petNameLabel);
        if (curOperatePet.isActivated)
        {
            petLevel.transform.parent.gameObject.SetActive(true);
            petLevel.WriteConstomNumText(curOperatePet.level.ToString(), "lv", string.Empty);

            fightValueLabel.transform.parent.gameObject.SetActive(true);
            int fightValue = 0;
            PetConfigManager.GetFightValueByPetInfo(curOperatePet, ref fightValue);

            fightValueLabel.WriteConstomNumText(fightValue.ToString(), "zdl", string.Empty);
            Vector3 temp = Vector3.zero;
            // Re-centers the fight value on its original spot by shifting it left by half the
            // label width; for example, a width of 120 moves the parent 60 units left of
            // oriFightPos.
            temp.x = fightValueLabel.width / 2;
            fightValueLabel.transform.parent.localPosition = oriFightPos - temp;

            if (skillTips!=null)
            {
                skillTips.OnShow(curOperatePet, Job);
            }
        }
        else
        {
            fightValueLabel.transform.parent.gameObject.SetActive(false);
            if (skillTips!=null)
            {
                // Skill tips appear only for owned pets; locked pets hide them and the fight
                // value.
                skillTips.OnHide();
            }
        }

        ShowGrowupValue();
        // A model with the same name is already on display, so the load is skipped and the current
        // pose and animation keep running.
        if (model != null && model.name == modelName)
        {
            return;
        }
        // psu and modelName go to the callback as args[0] and args[1]. If psu is null,
        // OnLoadThirdRolePetComplete returns without displaying the loaded object.
        ResourceManager.LoadModel(
                                UtilTools.StringBuilder(ResourceDefine.PetModelPath, modelName),
                                modelName,
                                OnLoadThirdRolePetComplete,
                                true, psu, modelName);
    }
    /// <summary>
    /// Installs a loaded model: replaces the previous one, parents it under modelParent, applies
    /// the configured position, scale and rotation, sets up animation, shaders, particles, layer
    /// and drag rotation, and waits for the action config before starting idle animations.
    /// </summary>
    void OnLoadThirdRolePetComplete(GameObject go, params System.Object[] args)
    {
        if (args == null || args.Length < 2)
            return;
        PetStarUp psu = args[0] as PetStarUp;
        string modelName = args[1] as string;
        if (go == null || psu == null || string.IsNullOrEmpty(modelName))
            return;

        if (model != null)
        {
            DestroyUtils.GameDestory(model);
        }
        model = go;
        model.name = modelName;

        // The prefab's own x scale is read before reparenting and rescaling. Values below 0.01
        // become 1 so the later division cannot blow up.
        float unityScaleX = model.transform.localScale.x;
        if (unityScaleX < 0.01f)
        {
            unityScaleX = 1f;
        }

        model.transform.parent = modelParent.transform;


        // reLifeLv 0 uses the plain pos, scale and rotate fields of the current star config;
        // otherwise SetModelPosInfo picks values by mModelType.
        if(curOperatePet.reLifeLv  == 0)
        {
            Vector3 pos = Vector3.zero;
            pos.x = psu.posX;
            pos.y = psu.posY;
            pos.z = psu.posZ;
            model.transform.localPosition = pos;
            model.transform.localScale = Vector3.one * psu.scale * psu.modelScale;
            model.transform.localRotation = Quaternion.Euler(0f, psu.rotate, 0f);
        }else
        {
            SetModelPosInfo(curOperatePet, model);
        }

        AnimationProxy ani = model.GetComponent<AnimationProxy>();
        Instance.Get<ActionControl>().DoAction(ani, ActionName.AC_STAND, string.Empty);
            
        UtilTools.ChangeShader(model);

        Instance.Get<LightShaderConst>().SetLightConst(4);
        // Ratio of the model's final world x scale (taken from the absolute m00 term) to its
        // prefab scale, used to resize particle systems to the UI.
        float scaleFactor = Mathf.Abs(model.transform.localToWorldMatrix.m00) / unityScaleX;
        NGUITools.AdjustParticlesToUI(model, scaleFactor);
        // Effects that finish loading later get the same particle scaling and render queue through
        // their LoadModelComplete callback, since they are not present yet.
        ModelLoadEffect[] effectLoad = model.GetComponentsInChildren<ModelLoadEffect>(true);
        if(effectLoad != null && effectLoad.Length > 0)
        {
            for(int i = 0; i < effectLoad.Length; i++)
            {
                effectLoad[i].LoadModelComplete = (effect) => 
                {
                    if(effect)
                    {
                        NGUITools.AdjustParticlesToUI(effect, scaleFactor);
						UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                    }
                };
            }
        }

        // The model goes on the UIEffect layer with a UI-based render queue so it draws within the
        // panel.
        UtilTools.SetLayer(model, LayerMask.NameToLayer("UIEffect"));
		UtilTools.SetModelEffectRenderQueneByUI(model, 1);
        model.SetActive(true);

        // Dragging the model texture rotates the model, and the drag and press handlers update the
        // arrow sprites.
        SpinWithMouse spin = mModelTexture.GetComponent<SpinWithMouse>();
        if (spin != null)
        {
            spin.target = model.transform;
            spin.onDrag = OnModelDrag;
            spin.onPress = OnModelPress;
        }

        AnimationProxy ani1 = model.GetComponent<AnimationProxy>();
        // Idle animations wait until the animation config has loaded; OnActionConfigReady then
        // plays AC_STAND1.
        ani1.SetConfigLoadedDelegate(OnActionConfigReady);
    }
    void OnActionConfigReady(AnimationProxy ani)
    {
        Instance.Get<ActionControl>().PlayAnimationClip(ani, ActionName.AC_STAND1, string.Empty,
            -1, -1,OnActionReadyPlay);
    }

    /// <summary>
    /// Sets AC_STAND1 to play once, restarts the Animation component, then plays the idle action at
    /// once and every idleInterval through the PetIdleTimer repeat timer.
    /// </summary>
    void OnActionReadyPlay(string strAnimationName, AnimationProxy aProxy)
    {
        aProxy[ActionName.AC_STAND1].wrapMode = WrapMode.Once;

        aProxy.mAnimation.enabled = false;
        aProxy.mAnimation.enabled = true;

        aProxy.mAnimation.playAutomatically = true;
        IdleAction();
        TimerManager.AddTimerRepeat(PetIdleTimer, idleInterval, IdleAction);
    }

    /// <summary>
    /// Plays AC_STAND1 followed by AC_STAND. It returns when the model is gone, since the timer may
    /// still fire.
    /// </summary>
    void IdleAction()
    {
        if (model == null)
            return;
        AnimationProxy ani = model.GetComponent<AnimationProxy>();
        Instance.Get<ActionControl>().DoAction(ani, ActionName.AC_STAND1, ActionName.AC_STAND);
    }



    /// <summary>
    /// Highlights the arrow for the drag direction; a drag with zero x leaves both sprites
    /// unchanged.
    /// </summary>
    void OnModelDrag(Vector2 delta)
    {
        if (delta.x < 0)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo2";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
        }
        else if (delta.x > 0)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo2";
        }
    }

    /// <summary>
    /// On release, both arrows return to the same sprite.
    /// </summary>
    void OnModelPress(bool isDown)
    {
        if (isDown == false)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
        }
    }
    void ShowPetInfoTips()
    {
    }

    void SetGrowupShow(bool bl)
    {
        m_lb_growupValue.gameObject.SetActive(bl);
        m_lb_growupValue_string.gameObject.SetActive(bl);
    }
    /// <summary>
    /// Wraps the labels' current text with the color for colorLv, so it must run after the text has
    /// been set for this pet.
    /// </summary>
    void SetGrowupColor(int colorLv)
    {
        string tempStr1 = m_lb_growupValue.text;
        m_lb_growupValue.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)colorLv,tempStr1);

        string tempStr2 = m_lb_growupValue_string.text;
        m_lb_growupValue_string.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)colorLv,tempStr2);
    }
    /// <summary>
    /// Shows the growth value only for pets with a nonzero reLifeLv. Both labels are filled from
    /// the growth range that mGroupValue falls into, then colored. A null range leaves the labels
    /// visible with their previous text.
    /// </summary>
    void ShowGrowupValue()
    {
        if (curOperatePet.reLifeLv == 0)
        {
            SetGrowupShow(false);
        }else
        {
            SetGrowupShow(true);
            PetGrowupRangeInfo temp = PetConfigManager.GetReLifeRangeInfoByGrowValue(curOperatePet.mGroupValue);
            if (temp != null)
            {
                // When nextQualityId parses below zero, the range maximum is shown as an int,
                // which truncates any fraction.
                if(UtilTools.IntParse(temp.nextQualityId) < 0)
                {
                    m_lb_growupValue.text = TextManager.GetString("uiReLife_XianLingChengZhang", curOperatePet.mGroupValue, temp.min, (int)temp.max);
                }
                else
                {
                    m_lb_growupValue.text = TextManager.GetString("uiReLife_XianLingChengZhang", curOperatePet.mGroupValue, temp.min, temp.max);
                }
                m_lb_growupValue_string.text = TextManager.GetUIString("uiReLife_growUpName");
                SetGrowupColor(temp.colorValue);
            }
        }
    }

    /// <summary>
    /// reLifeLv 0 uses "quality" plus the item's color level. Otherwise it uses the growth range lv
    /// minus one; for example, lv "3" gives "quality2". A result below 0 or a null range leaves the
    /// sprite unchanged.
    /// </summary>
    void SetPetbackIcon(ref PetInfoVo petVo, ref ItemInfo itemInfo, ref UISprite quality)
    {
        if (petVo.reLifeLv == 0)
        {
            quality.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel.ToString());
        }else
        {
            PetGrowupRangeInfo temp = PetConfigManager.GetReLifeRangeInfoByGrowValue(petVo.mGroupValue);
            if (temp != null)
            {
                int tempLv = UtilTools.IntParse(temp.lv) - 1; 
                if (tempLv >= 0)
                {
                    quality.spriteName = UtilTools.StringBuilder("quality", tempLv);
                }
            }
        }
    }
    /// <summary>
    /// reLifeLv 0 colors the name by the item's color level. Otherwise it prefixes the UI text for
    /// "uiReLife_quailty_" plus the range lv and colors it by the range colorValue. A null range
    /// leaves the label unchanged.
    /// </summary>
    void SetPetName(ref PetInfoVo petVo, ref ItemInfo itemInfo, ref UILabel petNameLabel)
    {
        if (petVo.reLifeLv == 0)
        {
            petNameLabel.text = LabelTool.Quality(TextManager.GetNameString(petVo.petName), itemInfo.iColorLevel);
        }else
        {
            PetGrowupRangeInfo temp = PetConfigManager.GetReLifeRangeInfoByGrowValue(petVo.mGroupValue);
            if (temp != null)
            {
                int tempQuility =UtilTools.IntParse(temp.lv);
                string strQuality = TextManager.GetUIString(UtilTools.StringBuilder("uiReLife_quailty_", tempQuility));
                string strPetName = TextManager.GetNameString(petVo.petName);
                strQuality = UtilTools.StringBuilder(strQuality, strPetName);
                petNameLabel.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)temp.colorValue, strQuality);
            }
        }

    }
    /// <summary>
    /// For pets with a nonzero reLifeLv, turns the first reRedStarLv sprites into red stars. For
    /// example, 3 with six sprites changes indices 0 to 2. A count above the list size changes
    /// nothing.
    /// </summary>
    void ShowRedStar(ref PetInfoVo petVo, ref List<UISprite> sList)
    {
        if (petVo.reLifeLv != 0)
        {
            int redStarLv = petVo.reRedStarLv;
            if (redStarLv <= sList.Count)
            {
                for (int i = 0; i < sList.Count; i++)
                {
                    if (redStarLv >= (i + 1))
                    {
                        if (sList[i].spriteName != hongxingName)
                        {
                            sList[i].spriteName = hongxingName;    
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes redposZ times -3 from the star config chosen by mModelType: High uses the current
    /// star, Mid star 4, Normal star 1. For example, redposZ 0.5 gives -1.5. The switch reads
    /// fPetInfo's type, but the lookup uses curOperatePet's ID and star level. Other types or a
    /// missing config leave fModeZ unchanged.
    /// </summary>
    public void SetModel_Z(PetInfoVo fPetInfo,ref float fModeZ)
    {
        if (fPetInfo != null)
        {
            switch (fPetInfo.mModelType)
            {
                case PetInfoVo.ModeChageType.High:
                {
                    PetStarUp psu = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, curOperatePet.starLevel);
                    if (psu != null)
                    {
                        fModeZ = psu.redposZ * -3f;
                    }
                    break;
                }
                case PetInfoVo.ModeChageType.Mid:
                {
                    PetStarUp psu = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, 4);
                    if (psu != null)
                    {
                        fModeZ = psu.redposZ * -3f;
                    }
                    break;
                }
                case PetInfoVo.ModeChageType.Normal:
                {
                    PetStarUp psu = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, 1);
                    if (psu != null)
                    {
                        fModeZ = psu.redposZ * -3f;
                    }
                    break;
                }
                default:
                break;
            }
        }
    }
    /// <summary>
    /// Chooses the model for a pet with a nonzero reLifeLv: High uses redmodel at the current star,
    /// Mid the model at star 4, Normal the model at star 1. Other types or a missing config keep
    /// the name passed in, which is the star-1 default from UpdateShowPetVoInfo.
    /// </summary>
    public void SetModelName(PetInfoVo fPetInfo,ref string fModelName)
    {
        if (fPetInfo != null)
        {
            switch (fPetInfo.mModelType)
            {
                case PetInfoVo.ModeChageType.High:
                {
                    PetStarUp psu = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, curOperatePet.starLevel);
                    if (psu != null)
                    {
                        fModelName = psu.redmodel;
                    }
                    break;
                }
                case PetInfoVo.ModeChageType.Mid:
                {
                     PetStarUp psu = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, 4);
                     if (psu != null)
                     {
                         fModelName = psu.model;
                     }
                    break;
                }
                case PetInfoVo.ModeChageType.Normal:
                {
                     PetStarUp psu = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, 1);
                     if (psu != null)
                     {
                         fModelName = psu.model;
                     }
                    break;
                }
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Applies the transform matching SetModelName's choice: High uses the red position, scale and
    /// rotation of the current star, and Mid and Normal use the plain values of stars 4 and 1. It
    /// writes to the model field; its only caller passes that same field. Config lookups use
    /// curOperatePet.
    /// </summary>
    public void SetModelPosInfo(PetInfoVo fpetInfo, GameObject fModel)
    {
        if (fpetInfo != null && fModel != null)
        {
            switch (fpetInfo.mModelType)
            {
                case PetInfoVo.ModeChageType.High:
                    {
                        PetStarUp psu = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, curOperatePet.starLevel);
                        if (psu != null)
                        {
                            Vector3 pos = Vector3.zero;
                            pos.x = psu.redposX;
                            pos.y = psu.redposY;
                            pos.z = psu.redposZ;
                            model.transform.localPosition = pos;
                            model.transform.localScale = Vector3.one * psu.redscale * psu.redmodelScale;
                            model.transform.localRotation = Quaternion.Euler(0f, psu.redrotate, 0f);
                        }
                        break;
                    }
                case PetInfoVo.ModeChageType.Mid:
                    {
                        PetStarUp psu = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, 4);
                        if (psu != null)
                        {
                            Vector3 pos = Vector3.zero;
                            pos.x = psu.posX;
                            pos.y = psu.posY;
                            pos.z = psu.posZ;
                            model.transform.localPosition = pos;
                            model.transform.localScale = Vector3.one * psu.scale * psu.modelScale;
                            model.transform.localRotation = Quaternion.Euler(0f, psu.rotate, 0f);
                        }
                        break;
                    }
                case PetInfoVo.ModeChageType.Normal:
                    {
                        PetStarUp psu = PetConfigManager.GetStarInfoByIDAndStarLevel(curOperatePet.petID, 1);
                        if (psu != null)
                        {
                            Vector3 pos = Vector3.zero;
                            pos.x = psu.posX;
                            pos.y = psu.posY;
                            pos.z = psu.posZ;
                            model.transform.localPosition = pos;
                            model.transform.localScale = Vector3.one * psu.scale * psu.modelScale;
                            model.transform.localRotation = Quaternion.Euler(0f, psu.rotate, 0f);
                        }
                        break;
                    }
                default:
                break;
            }

        }
    }
}
