/*
 * Runs the character-creation screen. OnStart reads config values and finds the child widgets.
 * OnShow resets the login and connect flags and preselects job 5. Each job choice clears the sex,
 * county and job state, updates sprites and labels, and asks for a random name. It then loads two
 * models asynchronously (sex 1 and sex 2). Both load callbacks funnel into AssembleElementsNan,
 * which waits for the pair before building the UI model view. Picking a sex replays appear
 * animations, moves the camera animator and schedules sound and voice timers. The confirm button
 * runs a chain of checks before sending slot, name, job, sex and county to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SysUtils;
using TinyBinaryXml;

/// <summary>
/// An IView panel that overrides the OnStart, OnShow, OnHide, OnClick and OnDestroy hooks. Its
/// selection state lives in the miSelect fields, strRoleName, the two role objects and muMInfoNan.
/// </summary>
public class CreateRolePanel : IView
{
    /// <summary>
    /// Used as a timer name, so the logout timer is only added when no timer with this name already
    /// exists.
    /// </summary>
    public const string StrAnySdkLogout = "StrAnySdkLogout";
    public const string KeyLastNameStr = "LastNameStr";
    /// <summary>
    /// Filled in OnStart by splitting a comma-separated config value. GetAppearSoundTime reads the
    /// entry at index (job-1)*2+(sex-1).
    /// </summary>
    private string[] Appear_Sound;
    /// <summary>
    /// The voice counterpart of Appear_Sound, filled the same way in OnStart and read by
    /// GetAppearVoiceTime.
    /// </summary>
    private string[] Appear_Voice;
    private Vector3 mVCenterPos1;
    private Vector3 mVCenterPos2;
    private Vector3 mVCenterPos3;
    private Vector3 mVCenterPos4;
    /// <summary>
    /// Records which model the last sex choice brought forward. CleanRoleStauts clears both flags,
    /// and OnSelectSexNan/OnSelectSexNv read them to decide which proxy gets OnConfigReady1 and
    /// which gets OnConfigReady3.
    /// </summary>
    private bool isNanModelFront = false;
    private bool isNvModelFront = false;
    /// <summary>
    /// Holds the job of the last role-button selection. OnClick returns early when the same role
    /// button is pressed again, so the models are not reloaded for an unchanged job.
    /// </summary>
    private int mCurrentTag = 0;
    /// <summary>
    /// Read only by GetRotatePos, where it selects between alternative offsets for jobs 1, 3 and 4.
    /// </summary>
    private bool clickSexBtn;

    /// <summary>
    /// Passes the view name to the base. Effect and sound flags are turned off, and the panel is
    /// marked to close when the scene changes.
    /// </summary>
    public CreateRolePanel()
        : base("CreateRolePanel")
    {
        this.isEffect = false;
        this.isSound = false;
        this.bClosedOnSenceChange = true;
    }

    public static string FBX = "FBX";
    /// <summary>
    /// These names are assigned to the two loaded role objects in their load callbacks. ChooseMod
    /// matches a model name against them to select a sex.
    /// </summary>
    public static string FBXNan = "FBXNan";
    public static string FBXNv = "FBXNv";
    public static string WEAPON = "WEAPON";
    /// <summary>
    /// Fallback offsets returned by GetRotatePos when none of its job and sex special cases apply.
    /// </summary>
    private Vector3 RotatePos1 = new Vector3(0.21f, 0.47f, 10.3f);
    private Vector3 RotatePos2 = new Vector3(0.1f, -0.21f, 10.11f);
    private Vector3 RotatePos3 = new Vector3(-0.1f, 0.47f, 10.84f);
    private Vector3 RotatePos4 = new Vector3(-0.1f, 0.47f, 10.84f);
    /// <summary>
    /// Each job's pair of positions is passed to CreateUIModel7 in AssembleElementsNan. The first
    /// of the pair goes with the Nan model and the second with the Nv model.
    /// </summary>
    private Vector3 BaHuangNan = new Vector3(-3.2f, 106.8f, -3.03f);
    private Vector3 BaHuangNv = new Vector3(1.17f, 106.459f, -9.03f);
    private Vector3 YiYianNan = new Vector3(-3.49f, 107.39f, -1.23f);
    private Vector3 YiYianNv = new Vector3(1.43f, 106.29f, -8.26f);
    private Vector3 TaiQingNan = new Vector3(-3.92f, 106.78f, -2.92f);
    private Vector3 TaiQingNv = new Vector3(1.08f, 106.351f, -8.66f);
    private Vector3 LingYuNan = new Vector3(-4.54f, 107.46f, -0.61f);
    private Vector3 LingYuNv = new Vector3(-0.42f, 107.17f, -6.2f);
	private Vector3 LongXiNan = new Vector3(-0.53f, 106.33f, -8.139f);

    /// <summary>
    /// Sound keys returned by GetPlayerSound. The plain key is used for sex 1 and the _1 key for
    /// sex 2.
    /// </summary>
    public string CREATESHOW_BAHUANG = "createshow_bahuang";
    public string CREATESHOW_BAHUANG_1 = "createshow_bahuang_1";
    public string CREATESHOW_YIJIAN = "createshow_yijian";
    public string CREATESHOW_YIJIAN_1 = "createshow_yijian_1";
    public string CREATESHOW_TAIQING = "createshow_taiqing";
    public string CREATESHOW_TAIQING_1 = "createshow_taiqing_1";
    public string CREATESHOW_LINGYU = "createshow_lingyu";
    public string CREATESHOW_LINGYU_1 = "createshow_lingyu_1";

    /// <summary>
    /// Voice keys returned by GetPlayerVoice. The _M keys are used for sex 1, the _F keys for sex
    /// 2, and the job 5 key for either sex.
    /// </summary>
    public string PLAYERTALK_01_M = "Playertalk_01_m";
    public string PLAYERTALK_01_F = "Playertalk_01_f";
    public string PLAYERTALK_02_M = "Playertalk_02_m";
    public string PLAYERTALK_02_F = "Playertalk_02_f";
    public string PLAYERTALK_03_M = "Playertalk_03_m";
    public string PLAYERTALK_03_F = "Playertalk_03_f";
    public string PLAYERTALK_04_M = "Playertalk_04_m";
    public string PLAYERTALK_04_F = "Playertalk_04_f";
	public string PLAYERTALK_05_F = "Playertalk_05_m";

    /// <summary>
    /// Derived in OnSetCreatRoleInfo as job*2-1, so job 3 gives 5 and job 5 gives 9. The confirm
    /// handler rejects it when it is below 0 or above RoleConfigManager.GetModelMax().
    /// </summary>
    private int miSelectModel = -1;
    /// <summary>
    /// These stay -1 until chosen; CleanRoleStauts puts all three back to -1 on every job change.
    /// The confirm checks treat a county of 0 or less as not chosen.
    /// </summary>
    private int miSelectJob = -1;
    private int miSelectSex = -1;
    private int miSelectCounty = -1;

    /// <summary>
    /// OnStart overwrites this with the config value, so the initial 7 only applies before OnStart
    /// has run.
    /// </summary>
    private int mMaxInputLength = 7;
    /// <summary>
    /// The name that gets sent on confirm. It is kept in sync by NameInputChange, NameSubmit and
    /// the random-name callbacks, and truncated to mMaxInputLength by each of them.
    /// </summary>
    private string strRoleName = string.Empty;
    /// <summary>
    /// Static, so it is shared by every instance and survives the panel being destroyed. RandomName
    /// fills it once from the name XML and reuses it afterwards.
    /// </summary>
    private static List<NameXMLData> mNameXMLDataList = new List<NameXMLData>();
    private GameObject mPanChooseRole;//选择角色界面
    private GameObject mPanGreateRole;//捏脸界面
    private UISprite mSex1;
    private UISprite mSex2;
    private UISprite mRole1;
    private UISprite mRole2;
    private UISprite mRole3;
    private UISprite mRole4;
	private UISprite mRole5;
    private UIButton mBtnGotoChoosePanle;
    private UISprite mCounty1;
    private UISprite mCounty2;
    private UISprite mCounty3;
    private UIButton mRandomReward;
    private UILabel m_lblRoleTitle;
    private UILabel m_lblRoleIntroduce;
    private UIButton mSureCreate;

    private UISprite mGotoCreate;
    private UISprite mGotoChoose;

    private UIInput mInputName;
    private UIButton mRandName;

    /// <summary>
    /// Set to the Model3d child. Both loaded models, not only the Nan one, are parented under it in
    /// AssembleElementsNan.
    /// </summary>
    private GameObject mModelParentNan;//南捏脸模型
    private GameObject mModelParentNv;//女捏脸模型

    private UISprite mPicJob;
    private UISprite mPicCounty;

    /// <summary>
    /// Given to muMInfoNan.vp as its top-left and bottom-right corners after the UI model is
    /// created.
    /// </summary>
    private Transform topLeftNan; //南Model的左上
    private Transform bottomRightNan;//南Model的右下


    private GameObject m_RoleNan;//南界面对象
    private GameObject m_RoleNv;//女界面对象

    /// <summary>
    /// Created by CreateUIModel7 in AssembleElementsNan. LoadModelNan, OnHide and OnDestroy release
    /// it through DestroryUIModel.
    /// </summary>
    private ModelUIManager.UIModelInfo muMInfoNan;

    /// <summary>
    /// Found by its instance name in OnStart. ChooseCamera plays camera clips on its Animator, and
    /// skips that step when the object or the Animator is absent.
    /// </summary>
    private GameObject CreateUIObj;
    /// <summary>
    /// Captured after assembly. The sex-selection handlers swap their config-loaded delegates to
    /// choose which appear animation each model plays.
    /// </summary>
    private AnimationProxy aAnimalProxyNan;
    private AnimationProxy aAnimalProxyNv;
    private Animation aAnimalProxyCamera;
    /// <summary>
    /// Found as CameraMain in OnStart. OnShow disables its Camera, a successful create re-enables
    /// it, and the appear sound and voice are played on this object.
    /// </summary>
    private GameObject oCamera;

    #region delegate
    /// <summary>
    /// Receives the generated name. It may run immediately, or later once the name XML has loaded.
    /// </summary>
    public delegate void RandomCallBack(string strNewName);
    #endregion
    #region override
    /// <summary>
    /// Must run before any appear timing lookups, because they index the arrays filled here. After
    /// this, the choose panel is visible, the create panel is hidden, and the model root stays
    /// inactive until AssembleElementsNan activates it.
    /// </summary>
    public override void OnStart()
    {
        string configString = GameConfigManager.GetConfigDataById("Appear_Sound");
        Appear_Sound = configString.Split(',');
        configString = GameConfigManager.GetConfigDataById("Appear_Voice");
        Appear_Voice = configString.Split(',');
        mMaxInputLength = UtilTools.IntParse(GameConfigManager.GetConfigDataById("MaxCreateNameLegth"), 0);

        mPanChooseRole = GetChild("ChooseRole");
        mSex1 = GetChild<UISprite>("ChooseRole/sex/Sex1");
        mSex2 = GetChild<UISprite>("ChooseRole/sex/Sex2");
        mBtnGotoChoosePanle = GetChild<UIButton>("ChooseRole/ChooseCancelReturn");
        mRole1 = GetChild<UISprite>("ChooseRole/FunBtn/Role1");
        mRole2 = GetChild<UISprite>("ChooseRole/FunBtn/Role2");
        mRole3 = GetChild<UISprite>("ChooseRole/FunBtn/Role3");
        mRole4 = GetChild<UISprite>("ChooseRole/FunBtn/Role4");
		mRole5 = GetChild<UISprite>("ChooseRole/FunBtn/Role5");
        m_lblRoleTitle = GetChild<UILabel>("ChooseRole/LabelTitle");
        m_lblRoleIntroduce = GetChild<UILabel>("ChooseRole/LabelIntroduce");
        mPicJob = GetChild<UISprite>("ChooseRole/back2");
        mPicCounty = GetChild<UISprite>("BG/back1");

        mPanGreateRole = GetChild("CreatRole");
        mCounty1 = GetChild<UISprite>("CreatRole/LeftPart/County1");
        mCounty2 = GetChild<UISprite>("CreatRole/LeftPart/County2");
        mCounty3 = GetChild<UISprite>("CreatRole/LeftPart/County3");
        mRandomReward = GetChild<UIButton>("CreatRole/LeftPart/Gift");
        mSureCreate = GetChild<UIButton>("CreatRole/RightPart/SureCreate");

        mGotoCreate = GetChild<UISprite>("ChooseRole/ReturnPanel/EnterGreatRole");
        // Hidden until a sex is chosen; OnChooseSexModel shows it again for sex 1 or 2.
        mGotoCreate.gameObject.SetActive(false);
        mGotoChoose = GetChild<UISprite>("CreatRole/LeftPart/CancelReturn");
        mInputName = GetChild<UIInput>("CreatRole/NamePanel/NameInput");
        // These two handlers keep strRoleName in step with the input field. OnDestroy clears both
        // lists.
        mInputName.onChange.Add(new EventDelegate(NameInputChange));
        mInputName.onSubmit.Add(new EventDelegate(NameSubmit));
        mInputName.defaultText = string.Empty;
        //此功能暂停
        mRandName = GetChild<UIButton>("CreatRole/NamePanel/RandName");
        // The button is hidden, but OnClick still handles it. OnSetCreatRoleInfo also fills in a
        // random name on every job change regardless.
        mRandName.gameObject.SetActive(false);

        topLeftNan = GetChild("Model3d/Top").transform;
        bottomRightNan = GetChild("Model3d/Bottom").transform;
        mModelParentNan = GetChild("Model3d");
        // Both lookups go by object name. Later code checks these references for null before using
        // them.
        oCamera = GameObject.Find("CameraMain");
        CreateUIObj = GameObject.Find("CreateUI(Clone)");
        mPanChooseRole.SetActive(true);
        mPanGreateRole.SetActive(false);
        mModelParentNan.SetActive(false);
    }
    //显示主角的载体
    private void UpdateModelInfo()
    {
        ModelInfo roleNan = RoleConfigManager.GetModelInfo(miSelectJob, 1);
        ModelInfo roleNv = RoleConfigManager.GetModelInfo(miSelectJob, 2);
        if (roleNan != null && roleNv != null)
        {
            LoadModelNan(roleNan.strHighModelID, roleNv.strHighModelID);
        }
    }
    //=========南=========
    private void LoadModelNan(string strHighModel1, string strHighModel2)
    {
        if (m_RoleNan != null)
            CacheObjects.DestoryObject(m_RoleNan);
        if (m_RoleNv != null)
            CacheObjects.DestoryObject(m_RoleNv);
        if (muMInfoNan != null)
        {
            ModelUIManager.DestroryUIModel(muMInfoNan);
            mModelParentNan.SetActive(false);
        }

        // Clearing both references before the loads start makes AssembleElementsNan wait for both
        // new callbacks. Otherwise the first arrival could pair with a model from the previous
        // job.
        m_RoleNan = null;
        m_RoleNv = null;
        AssembleNanFBX(mModelParentNan, strHighModel1);
        AssembleNvFBX(mModelParentNan, strHighModel2);
    }
    //以异步方式加载模型
    //南
    public void AssembleNanFBX(GameObject root, string strHighModel)
    {
        DelSpinWithMouse();

        string strPath = string.Empty;
        strPath = ResourceDefine.ObjectPath + strHighModel;
        // The load callback reads args[0] as the root object and args[1] as the model id, so the
        // order of this array must match.
        ResourceManager.LoadModel(strPath, strHighModel, OnLoadCreateNanRoleModeComplete, false, new object[2] { root, strHighModel });
    }
    //女
    public void AssembleNvFBX(GameObject root, string strHighModel)
    {

        DelSpinWithMouse();

        string strPath = string.Empty;
        strPath = ResourceDefine.ObjectPath + strHighModel;
        ResourceManager.LoadModel(strPath, strHighModel, OnLoadCreateNvRoleModeComplete, false, new object[2] { root, strHighModel });
    }
    //南
    private void OnLoadCreateNanRoleModeComplete(GameObject go, params object[] args)
    {
        if (args != null && args.Length >= 2)
        {
            GameObject rootObj = args[0] as GameObject;
            string strHighModel = args[1] as string;
            if (go != null && rootObj != null && !string.IsNullOrEmpty(strHighModel))
            {
                m_RoleNan = go;
                m_RoleNan.name = FBXNan;
                GameObjectUtils.SetActive(m_RoleNan, true);
                AssembleElementsNan(rootObj, strHighModel,string.Empty);
            }
        }
    }
    //女
    private void OnLoadCreateNvRoleModeComplete(GameObject go, params object[] args)
    {
        if (args != null && args.Length >= 2)
        {
            GameObject rootObj = args[0] as GameObject;
            string strHighModel = args[1] as string;
            if (go != null && rootObj != null && !string.IsNullOrEmpty(strHighModel))
            {
                m_RoleNv = go;
                m_RoleNv.name = FBXNv;
                GameObjectUtils.SetActive(m_RoleNv, true);
                // An empty string goes in the first id slot. AssembleElementsNan does not read
                // either id parameter.
                AssembleElementsNan(rootObj, string.Empty, strHighModel);
            }
        }
    }
    //南
    private void AssembleElementsNan(GameObject root, string strHighModel1, string strHighModel2)
    {
        if (m_RoleNan == null || m_RoleNv == null)
            return;
        // The loads finish asynchronously, so the panel may already be gone by now. This stops
        // assembly in that case.
        if (!GUIManager.HasView<CreateRolePanel>())
            return;

        // At low image quality, the first child under each model's Shoulders attachment point is
        // destroyed before display.
        if (SystemSetting.ImageQuality == GameQuality.LOW)
        {
            Transform tWing = GetWingTransform(m_RoleNan, Slot.Shoulders);
            if (tWing != null)
                DelegateProxy.GameDestory(tWing.gameObject);

            Transform tWing2 = GetWingTransform(m_RoleNv, Slot.Shoulders);
            if (tWing2 != null)
                DelegateProxy.GameDestory(tWing2.gameObject);
        }
        // Both models get the same local setup under the Model3d root: turned 180 degrees about Y,
        // placed at the origin and scaled to 20.
        m_RoleNan.transform.parent = mModelParentNan.transform;
        m_RoleNan.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        m_RoleNan.transform.localPosition = Vector3.zero;
        m_RoleNan.transform.localScale = 20f * Vector3.one;

        m_RoleNv.transform.parent = mModelParentNan.transform;
        m_RoleNv.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        m_RoleNv.transform.localPosition = Vector3.zero;
        m_RoleNv.transform.localScale = 20f * Vector3.one;

        // 创建角色UI
        if (miSelectJob == 1)
        {
            muMInfoNan = ModelUIManager.CreateUIModel7(miSelectJob, m_RoleNan, m_RoleNv, BaHuangNan, BaHuangNv, -167f);
        }
        else if (miSelectJob == 2)
        {
            muMInfoNan = ModelUIManager.CreateUIModel7(miSelectJob, m_RoleNan, m_RoleNv, YiYianNan, YiYianNv, -167f);
        }
        else if (miSelectJob == 3)
        {
            muMInfoNan = ModelUIManager.CreateUIModel7(miSelectJob, m_RoleNan, m_RoleNv, TaiQingNan, TaiQingNv, -167f);
        }
        else if (miSelectJob == 4)
        {
            muMInfoNan = ModelUIManager.CreateUIModel7(miSelectJob, m_RoleNan, m_RoleNv, LingYuNan, LingYuNv, -167f);
        }
		else if (miSelectJob == 5)
		{
			muMInfoNan = ModelUIManager.CreateUIModel7(miSelectJob, m_RoleNan, m_RoleNv, LongXiNan, LongXiNan, -151.7f);
		}
        mModelParentNan.SetActive(true);

        // Lighting is applied to the newly created view. The viewport corners come from the
        // Model3d Top and Bottom children, and the source camera is the current GUI camera.
        ModelUIManager.SetLight(muMInfoNan, true, 0.43f, 0.0f, 8.8f, -3.5f);
        muMInfoNan.vp.topLeft = topLeftNan;
        muMInfoNan.vp.bottomRight = bottomRightNan;
        muMInfoNan.vp.sourceCamera = GUIManager.GetCurrentCamera();
		
		GameObjectUtils.SetActive(m_RoleNan, true);
		GameObjectUtils.SetActive(m_RoleNv, true);

        aAnimalProxyNan = m_RoleNan.GetComponent<AnimationProxy>();
        aAnimalProxyNv = m_RoleNv.GetComponent<AnimationProxy>();
        // NameToLayer returns a layer index, so it is shifted into a bit mask for cullingMask.
        int iCullingMask = 1 << LayerMask.NameToLayer("UIModel");
        // For example, if UIModel were layer 9 the mask would be 512. The view's camera would then
        // render only objects on that layer.
        muMInfoNan.camera.cullingMask = iCullingMask;
        // Both models start with OnConfigReady1, which plays the first appear clip followed by the
        // first stand clip.
        if (aAnimalProxyNan != null)
        {
            aAnimalProxyNan.SetConfigLoadedDelegate(OnConfigReady1);
            m_RoleNan.SetActive(true);
        }
        if (aAnimalProxyNv != null)
        {
            aAnimalProxyNv.SetConfigLoadedDelegate(OnConfigReady1);
            m_RoleNv.SetActive(true);
        }
        // A model without a BoxCollider gets one centred at (0,1,0). The job-specific centres
        // below are applied afterwards, whether or not a collider already existed.
        BoxCollider boxCollider = m_RoleNan.GetComponent<BoxCollider>();
        BoxCollider boxColliderNv = m_RoleNv.GetComponent<BoxCollider>();
        Vector3 center = Vector3.zero;
        center.x = 0f;
        center.y = 1f;
        center.z = 0f;
        if (boxCollider == null)
        {
            m_RoleNan.AddComponent<BoxCollider>();
            m_RoleNan.GetComponent<BoxCollider>().center = center;
        }
        if (boxColliderNv == null)
        {
            m_RoleNv.AddComponent<BoxCollider>();
            m_RoleNv.GetComponent<BoxCollider>().center = center;
        }
		if(miSelectJob == 5)
		{
			m_RoleNv.GetComponent<BoxCollider>().center = new Vector3(-1.5f, 1.0f, 0f);
		}
        else if (miSelectJob == 4)
        {
            m_RoleNan.GetComponent<BoxCollider>().center = new Vector3(-1.25f, 0.6f, 1.5f);
        }
		// For job 5 the Nan model is deactivated, so only the Nv model is shown. This matches
		// OnChooseJobModel hiding the sex 1 button for that job.
		if (miSelectJob == 5 && m_RoleNan != null)
        {
            m_RoleNan.SetActive(false);
        }
    }
    #endregion

    private void CloundCloseMusic()
    {
        SoundControl.PlayUIAudio(26);
    }

    private void CloundOpenMusic()
    {
        SoundControl.PlayUIAudio(25);
    }

    #region override
    /// <summary>
    /// Disables the main camera, resets the login stage and marks the connection as logged in. It
    /// also removes the net-block timer, leaves audio rooms when that platform is active, and
    /// registers the logout callback under ANYSDK. After recording a data point it preselects job
    /// 5.
    /// </summary>
    public override void OnShow()
    {
        SetCameraMainEnable(false);
        LoginStage.ResetEnterGame();

        ConnectStage.mbLoginSuccess = true;
        ConnectStage.mbTryingConnect = false;

        if (TimerManager.IsHaveTimer("OnNetBlockTimer"))
        {
            TimerManager.DestroyTimer("OnNetBlockTimer");
        }
        if (LanvaVan.AudioPlatform)
        {
            LanvaVan.Instane.OnOutAllRooms();
        }

        if (Config.bANYSDK)
        {
            SnailPluginsUtils.getInstance.SetAnySdkLogoutCallBack(Instance.Get<Game>().AnySdkLogOut);
        }

        // 数据打点
        SnailPluginsUtils.getInstance.DataCollectionStartCreateRole();
		// Leaves a job and its models ready on first display. It also sets mCurrentTag to 5, so an
		// immediate click on mRole5 is ignored.
		SelectRole5();
    }

    /// <summary>
    /// Releases the Nan model and the UI model view, but only when a view was created. It then
    /// removes the CreateRole and CreateRolePanel timers.
    /// </summary>
    public override void OnHide()
    {
        // 移除UI模型
        if (muMInfoNan != null)
        {
            if (m_RoleNan != null)
            {
                CacheObjects.DestoryObject(m_RoleNan);
                m_RoleNan = null;
            }
            ModelUIManager.DestroryUIModel(muMInfoNan);
            mModelParentNan.SetActive(false);
        }

        TimerManager.DestroyTimer("CreateRole");
        TimerManager.DestroyTimer("CreateRolePanel");
    }
    #endregion

    /// <summary>
    /// Updates the job picture, derives miSelectModel, and requests a random name that differs from
    /// the current input. Because the name XML may still be loading, the callback that writes the
    /// input can run after this method returns. For example, job 5 gives miSelectModel 9.
    /// </summary>
    private void OnSetCreatRoleInfo()
    {
        onSelectRole();
        miSelectModel = miSelectJob * 2 - 1;

        RandomName(miSelectSex, mInputName.value, (string strNewName) =>
        {
            if (mInputName != null)
            {
                mInputName.value = strNewName;
                strRoleName = mInputName.value;
            }
        });
    }

//选择角色的同时更新选择界面
    public void onSelectRole()
    {
        if (miSelectJob == 1)
        {
            mPicJob.spriteName = "bahuang";
        }
        else if (miSelectJob == 2)
        {
            mPicJob.spriteName = "yijian";
        }
        else if (miSelectJob == 3)
        {
            mPicJob.spriteName = "taiqing";
        }
        else if (miSelectJob == 4)
        {
            mPicJob.spriteName = "lingyu";
        }
		else if (miSelectJob == 5)
		{
			mPicJob.spriteName = "longxi";
		}

		mPicJob.MakePixelPerfect();
    }

    /// <summary>
    /// Resets both sex sprites to their unselected names, then highlights the chosen one and shows
    /// the enter-create button. Any other value hides that button; CleanRoleStauts uses 3 for this.
    /// miSelectSex takes the value as given.
    /// </summary>
    private void OnChooseSexModel(int sexType)
    {
        miSelectSex = sexType;
        mSex1.spriteName = "nan1";
        mSex2.spriteName = "nv1";
        if (sexType == 1)
        {
            mSex1.spriteName = "nan";
            mGotoCreate.gameObject.SetActive(true);
        }
        else if (sexType == 2)
        {
            mSex2.spriteName = "nv";
            mGotoCreate.gameObject.SetActive(true);
        }
        else
        {
            mGotoCreate.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A value of 1 or 2 highlights the first or second county, and any other value highlights the
    /// third. miSelectCounty stores the raw value, so 3 passes the confirm handler's
    /// greater-than-zero check.
    /// </summary>
    private void OnChooseCountyModel(int CountryType)
    {
        if (CountryType == 1)
        {
            mCounty1.spriteName = "qin2";
            mCounty2.spriteName = "chu1";
            mCounty3.spriteName = "tianminsuogui-up";
        }
        else if (CountryType == 2)
        {
            mCounty1.spriteName = "qin1";
            mCounty2.spriteName = "chu2";
            mCounty3.spriteName = "tianminsuogui-up";
        }
        else
        {
            mCounty1.spriteName = "qin1";
            mCounty2.spriteName = "chu1";
            mCounty3.spriteName = "tianminsuogui-down";
        }
        miSelectCounty = CountryType;
    }

    /// <summary>
    /// A value of 1 sets the background for the choose panel and 2 for the create panel. Other
    /// values change nothing.
    /// </summary>
    private void OnChoosePanelModel(int type)
    {
        if (type == 1)
        {
            mPicCounty.spriteName = "zhiyejieshao";
        }
        else if (type == 2)
        {
            mPicCounty.spriteName = "guojiaxuanzhebiaoti";
        }
    }


    /// <summary>
    /// Gives the selected job's button its "2" sprite and every other button its "1" sprite. The
    /// sex 1 button is hidden only for job 5. miSelectJob is written last, and callers rely on it
    /// being set before OnSetCreatRoleInfo and UpdateModelInfo run.
    /// </summary>
    private void OnChooseJobModel(int JobType)
    {
        if (JobType == 1)
        {
            mRole1.spriteName = "bahuang2";
            mRole2.spriteName = "yijian1";
            mRole3.spriteName = "taiqing1";
            mRole4.spriteName = "lingyu1";
			mRole5.spriteName = "longxi1";
            mSex1.gameObject.SetActive(true);
        }
        else if (JobType == 2)
        {
            mRole1.spriteName = "bahuang1";
            mRole2.spriteName = "yiijan2";
            mRole3.spriteName = "taiqing1";
            mRole4.spriteName = "lingyu1";
			mRole5.spriteName = "longxi1";
            mSex1.gameObject.SetActive(true);
        }
        else if (JobType == 3)
        {
            mRole1.spriteName = "bahuang1";
            mRole2.spriteName = "yijian1";
            mRole3.spriteName = "taiqing2";
            mRole4.spriteName = "lingyu1";
			mRole5.spriteName = "longxi1";
            mSex1.gameObject.SetActive(true);
        }
        else if (JobType == 4)
        {
            mRole1.spriteName = "bahuang1";
            mRole2.spriteName = "yijian1";
            mRole3.spriteName = "taiqing1";
            mRole4.spriteName = "lingyu2";
			mRole5.spriteName = "longxi1";
            mSex1.gameObject.SetActive(true);
        }
		else if (JobType == 5)
		{
			mRole1.spriteName = "bahuang1";
			mRole2.spriteName = "yijian1";
			mRole3.spriteName = "taiqing1";
			mRole4.spriteName = "lingyu1";
			mRole5.spriteName = "longxi2";
			mSex1.gameObject.SetActive(false);
		}
        // The title and introduction text always come from the sex 2 entry of the job. When that
        // entry is missing, the labels keep their previous text.
        ModelInfo modelInfo = RoleConfigManager.GetModelInfo(JobType, 2);
        if (modelInfo != null)
        {
            m_lblRoleTitle.text = TextManager.GetUIString(modelInfo.strRoleTitle);
            m_lblRoleIntroduce.text = TextManager.GetUIString(modelInfo.strRoleIntroduce);
        }
        mRole1.MakePixelPerfect();
        mRole2.MakePixelPerfect();
        mRole3.MakePixelPerfect();
        mRole4.MakePixelPerfect();
		mRole5.MakePixelPerfect();
        miSelectJob = JobType;
    }
    /// <summary>
    /// Plays APPEAR1 then AC_STAND1 on the given proxy, with OnActionReadyPlay1 as the callback. It
    /// does nothing if no ActionControl instance is available.
    /// </summary>
    private void OnConfigReady1(AnimationProxy aProxy)
    {
        ActionControl action = Instance.Get<ActionControl>();
        if (action != null)
        {
            action.PlayAnimationClip(aProxy, ActionName.APPEAR1, ActionName.AC_STAND1, -1.0f, -1.0f, OnActionReadyPlay1);
        }

    }

    /// <summary>
    /// Set true only by the mRole1 click. The other role clicks and OnConfigReady3 clear it, and
    /// OnActionReadyPlay1 spawns its two effects only while it is true.
    /// </summary>
    private bool isBaHuang;
    /// <summary>
    /// Registered on the model a sex choice brings forward. It plays APPEAR2 then AC_STAND2, and
    /// its callback loads the job and sex effect.
    /// </summary>
    private void OnConfigReady3(AnimationProxy aProxy)
    {
        isBaHuang = false;
        ActionControl action = Instance.Get<ActionControl>();
        if (action != null)
        {
            action.PlayAnimationClip(aProxy, ActionName.APPEAR2, ActionName.AC_STAND2, -1.0f, -1.0f, OnActionReadyPlay3);
        }
    }

    //以条件获取出场时间
    public float GetAppearSoundTime(int job, int sex)
    {
        int index = ((job - 1) * 2) + (sex - 1);
        string strSound = string.Empty;
        if (index < Appear_Sound.Length && index >= 0)
        {
            strSound = Appear_Sound[index];
        }
        else if (Appear_Sound.Length > 0)
        {
            strSound = Appear_Sound[0];
        }
        return UtilTools.FloatParse(strSound, 0);
    }

    /// <summary>
    /// Uses the same index rule and fallback as GetAppearSoundTime, applied to Appear_Voice.
    /// </summary>
    public float GetAppearVoiceTime(int job, int sex)
    {
        int index = ((job - 1) * 2) + (sex - 1);
        string strVoice = string.Empty;
        if (index < Appear_Voice.Length && index >= 0)
        {
            strVoice = Appear_Voice[index];
        }
        else if (Appear_Voice.Length > 0)
        {
            strVoice = Appear_Voice[0];
        }
        return UtilTools.FloatParse(strVoice, 0);
    }

    /// <summary>
    /// Returns a per-job offset. Jobs 1, 3 and 4 branch on clickSexBtn and then miSelectSex; job 2
    /// uses its special offset only for sex 1 with clickSexBtn false. For example, job 2, sex 1 and
    /// clickSexBtn false give (0.14,-0.14,9.9). Job 5 and any other value return Vector3.one.
    /// </summary>
    private Vector3 GetRotatePos(int job)
    {
        if (job == 1)
        {
            if (clickSexBtn)
            {
                if (miSelectSex == 1)
                {
                    Vector3 mRolePos = Vector3.zero;
                    mRolePos.x = 0.194f;
                    mRolePos.y = -0.14f;
                    mRolePos.z = 10.336f;
                    return mRolePos;
                }
                else if (miSelectSex == 2)
                {
                    Vector3 mRolePos = Vector3.zero;
                    mRolePos.x = -0.011f;
                    mRolePos.y = -0.137f;
                    mRolePos.z = 10.434f;
                    return mRolePos;
                }
            }
            return RotatePos1;
        }
        else if (job == 2)
        {
            if (miSelectSex == 1 && !clickSexBtn)
            {
                Vector3 mRolePos = Vector3.zero;
                mRolePos.x = 0.14f;
                mRolePos.y = -0.14f;
                mRolePos.z = 9.9f;
                return mRolePos;
            }
            return RotatePos2;
        }
        else if (job == 3)
        {
            if (clickSexBtn)
            {
                if (miSelectSex == 2)
                {
                    Vector3 mRolePos = Vector3.zero;
                    mRolePos.x = 0.03f;
                    mRolePos.y = -1.03f;
                    mRolePos.z = 10.87f;
                    return mRolePos;
                }
            }
            else
            {
                if (miSelectSex == 2)
                {
                    Vector3 mRolePos = Vector3.zero;
                    mRolePos.x = 0.121f;
                    mRolePos.y = 0.243f;
                    mRolePos.z = 10.74f;
                    return mRolePos;
                }
            }
            return RotatePos3;
        }
        else if (job == 4)
        {
            if (clickSexBtn)
            {
                if (miSelectSex == 2)
                {
                    Vector3 mRolePos = Vector3.zero;
                    mRolePos.x = 0.03f;
                    mRolePos.y = -1.03f;
                    mRolePos.z = 10.87f;
                    return mRolePos;
                }
            }
            else
            {
                if (miSelectSex == 2)
                {
                    Vector3 mRolePos = Vector3.zero;
                    mRolePos.x = -0.045f;
                    mRolePos.y = 0.3f;
                    mRolePos.z = 10.9f;
                    return mRolePos;
                }
            }
            return RotatePos4;
        }
        return Vector3.one;
    }



    /// <summary>
    /// Schedules PlaySound and PlayVoice under fixed timer names. The delays are looked up for the
    /// current job and sex when this method is called.
    /// </summary>
    public void OnActionMoveDelay()
    {
        float t = GetAppearSoundTime(miSelectJob, miSelectSex);
        TimerManager.AddDelayTimer("PlaySound", t, PlaySound);
        float t1 = GetAppearVoiceTime(miSelectJob, miSelectSex);
        TimerManager.AddDelayTimer("PlayVoiceTime", t1, PlayVoice);
    }
    /// <summary>
    /// Matches job and sex pairs for jobs 1 to 4. Job 5 returns its key for any sex, and every
    /// other combination returns an empty string.
    /// </summary>
    private String GetPlayerVoice(int selectJob, int selectSex)
    {
        String playerVoice=string.Empty;
        if (selectJob == 1 && selectSex == 1)
        {
            playerVoice = PLAYERTALK_01_M;
        }
        else if (selectJob == 1 && selectSex == 2)
        {
            playerVoice = PLAYERTALK_01_F;
        }
        else if (selectJob == 2 && selectSex == 1)
        {
            playerVoice = PLAYERTALK_02_M;
        }
        else if (selectJob == 2 && selectSex == 2)
        {
            playerVoice = PLAYERTALK_02_F;
        }
        else if (selectJob == 3 && selectSex == 1)
        {
            playerVoice = PLAYERTALK_03_M;
        }
        else if (selectJob == 3 && selectSex == 2)
        {
            playerVoice = PLAYERTALK_03_F;
        }
        else if (selectJob == 4 && selectSex == 1)
        {
            playerVoice = PLAYERTALK_04_M;
        }
        else if (selectJob == 4 && selectSex == 2)
        {
            playerVoice = PLAYERTALK_04_F;
        }
		else if (selectJob == 5)
		{
			playerVoice = PLAYERTALK_05_F;
		}
        return playerVoice;
    }

    /// <summary>
    /// Only jobs 1 to 4 with sex 1 or 2 are mapped. Job 5 and every other case return an empty
    /// string.
    /// </summary>
    private String GetPlayerSound(int selectJob, int selectSex)
    {
        String playerSound=string.Empty;
        if (selectJob == 1 && selectSex == 1)
        {
            playerSound = CREATESHOW_BAHUANG;
        }
        else if (selectJob == 1 && selectSex == 2)
        {
            playerSound = CREATESHOW_BAHUANG_1;
        }
        else if (selectJob == 2 && selectSex == 1)
        {
            playerSound = CREATESHOW_YIJIAN;
        }
        else if (selectJob == 2 && selectSex == 2)
        {
            playerSound = CREATESHOW_YIJIAN_1;
        }
        else if (selectJob == 3 && selectSex == 1)
        {
            playerSound = CREATESHOW_TAIQING;
        }
        else if (selectJob == 3 && selectSex == 2)
        {
            playerSound = CREATESHOW_TAIQING_1;
        }
        else if (selectJob == 4 && selectSex == 1)
        {
            playerSound = CREATESHOW_LINGYU;
        }
        else if (selectJob == 4 && selectSex == 2)
        {
            playerSound = CREATESHOW_LINGYU_1;
        }
        return playerSound;
    }

    /// <summary>
    /// Runs when its timer fires and recomputes the key from the job and sex selected at that
    /// moment. If the selection changed during the delay, the newer selection's sound plays. It
    /// needs both a SoundControl instance and the camera object.
    /// </summary>
    private void PlaySound()
    {
        SoundControl sound = Instance.Get<SoundControl>();
        if (sound != null && oCamera != null)
        {

            string soundKey = GetPlayerSound(miSelectJob, miSelectSex);
            sound.StopObjectAudio(oCamera.gameObject, GetPlayerSound(miSelectJob, miSelectSex));
            sound.StopObjectAudio(oCamera.gameObject, GetPlayerSound(miSelectJob, miSelectSex));
            sound.PlayObjectAudio(oCamera.gameObject, soundKey);
        }
    }
    /// <summary>
    /// The voice counterpart of PlaySound. It uses GetPlayerVoice for the key and plays on the same
    /// camera object.
    /// </summary>
    private void PlayVoice()
    {
        SoundControl sound = Instance.Get<SoundControl>();
        if (sound != null && oCamera != null)
        {
            string soundKey = GetPlayerVoice(miSelectJob, miSelectSex);
            sound.StopObjectAudio(oCamera.gameObject, GetPlayerVoice(miSelectJob, miSelectSex));
            sound.StopObjectAudio(oCamera.gameObject, GetPlayerVoice(miSelectJob, miSelectSex));
            sound.PlayObjectAudio(oCamera.gameObject, soundKey);
        }
    }
    /// <summary>
    /// Searches all AttachmentPoints, including inactive ones, for the given slot. The first point
    /// that has a child wins, and that child's AnimationProxy is returned. When nothing matches, it
    /// returns null.
    /// </summary>
    private AnimationProxy GetWingAnimationProxy(GameObject o, Slot eSlot)
    {
        AttachmentPoint[] aPoints = o.GetComponentsInChildren<AttachmentPoint>(true);
        if (aPoints != null)
        {
            for (int i = 0, max = aPoints.Length; i < max; i++)
            {
                AttachmentPoint aPoint = aPoints[i];
                if (aPoint != null && aPoint.slot == eSlot && aPoint.transform.childCount > 0)
                {
                    Transform child = aPoint.transform.GetChild(0);
                    if (child != null)
                    {
                        return child.GetComponent<AnimationProxy>();
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same search as GetWingAnimationProxy but returns the first child's transform. The
    /// low-quality branch of AssembleElementsNan uses it to find the object to destroy.
    /// </summary>
    private Transform GetWingTransform(GameObject o, Slot eSlot)
    {
        AttachmentPoint[] aPoints = o.GetComponentsInChildren<AttachmentPoint>(true);
        if (aPoints != null)
        {
            for (int i = 0, max = aPoints.Length; i < max; i++)
            {
                AttachmentPoint aPoint = aPoints[i];
                if (aPoint != null && aPoint.slot == eSlot && aPoint.transform.childCount > 0)
                {
                    return aPoint.transform.GetChild(0);
                }
            }
        }
        return null;
    }

    //拖拉模型功能禁止，以免把模型拖过头，看不到模型。
    //挂在Model上的脚本： SpinWithMouse   
    private void DelSpinWithMouse()
    {
        // Called once by each Assemble method, so it runs twice per reload. It removes whichever
        // spin components are present on Model3d.
        if (mModelParentNan == null)
            return;

        SpinWithMouseEx yt = mModelParentNan.GetComponent<SpinWithMouseEx>();
        SpinWithMouse yt1 = mModelParentNan.GetComponent<SpinWithMouse>();

        if (yt1 != null)
        {
            DestroyUtils.GameDestory(yt1);
        }
        if (yt != null)
        {
            DestroyUtils.GameDestory(yt);
        }
    }

    /// <summary>
    /// Handed to CallViewFunc&lt;LoginPanel&gt; when returning to login. It destroys any
    /// ChooseRolePanel and then this panel.
    /// </summary>
    public void OnCallLoginPanel1(IView view, params object[] args)
    {
        if (GUIManager.HasView<ChooseRolePanel>())
            GUIManager.DestroyView<ChooseRolePanel>();

        GUIManager.DestroyView<CreateRolePanel>();
    }

    /// <summary>
    /// Passing 3 clears the sex highlight and hides the enter-create button. The flags and
    /// selections are then reset, so ChooseCamera falls through to its default clip. The county
    /// sprites keep their last state even though miSelectCounty becomes -1.
    /// </summary>
    private void CleanRoleStauts()
    {
        OnChooseSexModel(3);

        isNanModelFront = false;
        isNvModelFront = false;

        miSelectCounty = -1;
        miSelectJob = -1;
        miSelectSex = -1;

        ChooseCamera();
    }

    /// <summary>
    /// The order matters. The reset clears miSelectJob, OnChooseJobModel then sets it, and only
    /// after that can OnSetCreatRoleInfo and UpdateModelInfo use the new job.
    /// </summary>
    private void SelectRole5()
    {
        CleanRoleStauts();
        OnChooseJobModel(5);

        OnSetCreatRoleInfo();

        UpdateModelInfo();

        mCurrentTag = 5;
    }
    #region implement UIEventListener
    /// <summary>
    /// Dispatches on which widget was clicked, and the first matching branch handles the click. The
    /// role buttons share one sequence: return early if the job is unchanged, set isBaHuang, then
    /// reset, choose the job, fill the name, load the models and record mCurrentTag.
    /// </summary>
    public override void OnClick(GameObject sender, System.Object param)
    {
        if (sender == mRole1.gameObject)
        {
            if (mCurrentTag == 1)
                return;

            // Set before the models reload, so the appear callbacks for job 1 see the flag when
            // they fire.
            isBaHuang = true;

            CleanRoleStauts();
            OnChooseJobModel(1);

            OnSetCreatRoleInfo();

            UpdateModelInfo();

            mCurrentTag = 1;
        }
        else if (sender == mRole2.gameObject)
        {
            if (mCurrentTag == 2)
                return;

            isBaHuang = false;

            CleanRoleStauts();
            OnChooseJobModel(2);

            OnSetCreatRoleInfo();

            UpdateModelInfo();

            mCurrentTag = 2;
        }
        else if (sender == mRole3.gameObject)
        {
            if (mCurrentTag == 3)
                return;

            isBaHuang = false;

            CleanRoleStauts();
            OnChooseJobModel(3);

            OnSetCreatRoleInfo();

            UpdateModelInfo();

            mCurrentTag = 3;
        }
        else if (sender == mRole4.gameObject)
        {
            if (mCurrentTag == 4)
                return;

            isBaHuang = false;

            CleanRoleStauts();
            OnChooseJobModel(4);

            OnSetCreatRoleInfo();

            UpdateModelInfo();

            mCurrentTag = 4;
        }
        else if (sender == mRole5.gameObject)
        {
            if (mCurrentTag == 5)
                return;

            isBaHuang = false;

            SelectRole5();
        }
        else if (sender == mCounty1.gameObject)
        {
            OnChooseCountyModel(1);
        }
        else if (sender == mCounty2.gameObject)
        {

            OnChooseCountyModel(2);

        }
        else if (sender == mCounty3.gameObject)
        {

            OnChooseCountyModel(3);

        }
        else if (sender == mRandomReward.gameObject)
        {
            GUIManager.ShowView<AwardPrompt>();
        }
        else if (sender == mRandName.gameObject)
        {
            // Generates a name that differs from the current input and writes it to both the field
            // and strRoleName.
            RandomName(miSelectSex, mInputName.value, (string strNewName) =>
            {
                if (mInputName != null)
                {
                    mInputName.value = strNewName;
                    strRoleName = mInputName.value;
                }
            });
        }
        else if (sender == mBtnGotoChoosePanle.gameObject)
        {
            // With no existing roles, the network and game world are reinitialised and the login
            // panel is shown. Otherwise a fresh ChooseRolePanel replaces this panel. When
            // mGameRecv is null, the click does nothing.
            if (Instance.Get<Game>().mGameRecv != null)
            {
                int roleCount = Instance.Get<Game>().mGameRecv.GetRoleCount();
                if (roleCount == 0)
                {
                    ConnectStage.mbLoginSuccess = false;
                    ConnectStage.mbNeedReConnect = false;
                    ConnectStage.mbTryingConnect = false;
                    TimerManager.DestroyTimer("OnNetBlockTimer");
                    ConnectStage.mbEnterGame = false;
                    WorldStage.mbReConnected = false;

                    Instance.Get<Game>().UnInitNetWork();
                    Instance.Get<Game>().InitNetWork();
                    Instance.Get<Game>().InitGameWord();

                    LoginStage.OnDestroyExplain();
                    GUIManager.ShowView<LoginPanel>();
                    // OnCallLoginPanel1 runs through the login panel and destroys this panel along
                    // with any ChooseRolePanel.
                    GUIManager.CallViewFunc<LoginPanel>(OnCallLoginPanel1);
                    if (Config.bANYSDK)
                    {
                        // The name check stops repeated clicks from adding a second logout timer.
                        // AnySdkLogout is called after 0.5.
                        if(!TimerManager.IsHaveTimer(StrAnySdkLogout))
                            TimerManager.AddTimer(StrAnySdkLogout, 0.5f, AnySdkLogout);
                    }
                }
                else
                {
                    // Any existing ChooseRolePanel is destroyed first, so ShowView builds a new
                    // one.
                    if (GUIManager.HasView<ChooseRolePanel>())
                    {
                        GUIManager.DestroyView<ChooseRolePanel>();
                    }

                    GUIManager.ShowView<ChooseRolePanel>();
                    GUIManager.DestroyView<CreateRolePanel>();
                }
            }
        }
        else if (sender == mGotoCreate.gameObject)
        {
            // Entering the create panel preselects the third county, swaps the two sub-panels and
            // switches the background sprite.
            OnChooseCountyModel(3);
            mPanChooseRole.SetActive(false);
            mPanGreateRole.SetActive(true);
            OnChoosePanelModel(2);
        }
        else if (sender == mGotoChoose.gameObject)
        {
            mPanChooseRole.SetActive(true);
            mPanGreateRole.SetActive(false);
            OnChoosePanelModel(1);
        }
        else if (sender == mSureCreate.gameObject)
        {
            // The checks run in order: county, empty name, truncation, model index, free slot,
            // filtered words, cooldown, then the send. miSelectCounty is -1 after any job change
            // until a county is chosen or the create panel is entered again.
            if (miSelectCounty <= 0)
            {
                PromptType promptInfo = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                promptInfo.layer = 3;
                promptInfo.title = TextManager.GetUIString("UI00031");
                promptInfo.content = TextManager.GetString("ErrorCode21104");
                promptInfo.style = PromptType.Style.OK;
                promptInfo.callback_ok = OnPromptTypeOk;
                GUIManager.ShowView<SystemPrompt>(promptInfo);
                return;
            }

            // strRoleName is only updated by the change, submit and random-name handlers.
            // NameInputChange also stores an empty input, so a fully erased name is empty here.
            if (strRoleName.Length == 0)
            {
                PromptType promptInfo = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                promptInfo.layer = 3;
                promptInfo.title = TextManager.GetUIString("UI00031");
                promptInfo.content = TextManager.GetString("sys_create_failure_1");
                promptInfo.style = PromptType.Style.OK;
                promptInfo.callback_ok = OnPromptTypeOk;
                GUIManager.ShowView<SystemPrompt>(promptInfo);
                return;
            }

            // For example, with a limit of 7, a 9-character name is cut to its first 7 characters.
            if (strRoleName.Length > mMaxInputLength)
            {
                strRoleName = strRoleName.Substring(0, mMaxInputLength);
            }
            // With job 5, miSelectModel is 9, so this passes only if GetModelMax() returns at
            // least 9.
            if (miSelectModel < 0 || miSelectModel > RoleConfigManager.GetModelMax())
            {
                PromptType promptInfo = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                promptInfo.layer = 3;
                promptInfo.title = TextManager.GetUIString("UI00031");
                promptInfo.content = TextManager.GetString("ErrorCode21104");
                promptInfo.style = PromptType.Style.OK;
                promptInfo.callback_ok = OnPromptTypeOk;
                GUIManager.ShowView<SystemPrompt>(promptInfo);
                return;
            }
            int place = Instance.Get<Game>().mGameRecv.GetRoleCount();
            // A count of 4 means every slot is taken, and the click returns without a prompt.
            if (place == 4)
            {
                return;
            }

            //检测场景物件状态
            int[] placeState = new int[place];
            for (int i = 0; i < place; i++)
            {
                placeState[i] = Instance.Get<Game>().mGameRecv.GetRoleIndex(i);
            }
            int emptyIndex = -1;
            //检测空物件--从0开始
            for (int i = 0; i < 4; i++)
            {
                bool found = false;
                for (int j = 0; j < place; j++)
                {
                    if (i == placeState[j])
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                {
                    emptyIndex = i;
                    break;
                }
            }

            // emptyIndex stays -1 only when every slot from 0 to 3 appears among the existing
            // roles.
            if (emptyIndex < 0)
            {
                return;
            }


            if (FilterManager.IsContainFilterWords(strRoleName))
            {
                PromptType promptInfo = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                promptInfo.layer = 3;
                promptInfo.title = TextManager.GetUIString("UI00031");
                promptInfo.content = TextManager.GetString("ErrorCode21109");
                promptInfo.style = PromptType.Style.OK;
                promptInfo.callback_ok = OnPromptTypeOk;
                GUIManager.ShowView<SystemPrompt>(promptInfo);
                return;
            }
            //冷却时间

            if (!Instance.Get<ButtonCoolTimerManager>().Click(mSureCreate.gameObject, 15))
            {
                return;
            }
            // The server request carries, in this order, the slot, the name as a wide string, the
            // job, the sex and the county.
            VarList varList = VarList.GetVarList();
            varList.AddInt(emptyIndex);
            varList.AddWideStr(strRoleName);
            varList.AddInt(miSelectJob);
            varList.AddInt(miSelectSex);
            varList.AddInt(miSelectCounty);

            SnailPluginsUtils.pcPlugins.SaveCreateRoleTime();
            // On a failed send, the plugin is told with false, varList is returned, and an error
            // prompt appears. On success, varList is also returned and the main camera re-enabled.
            // The name is then stored for auto-selection, the role marked as new, and the escaped
            // name saved.
            if (!Instance.Get<Game>().mGameSender.CreateRole(ref varList))
            {
                SnailPluginsUtils.pcPlugins.U3D_CreateRole(strRoleName, false);
                varList.Collect();
                PromptType promptInfo = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                promptInfo.layer = 3;
                promptInfo.title = TextManager.GetUIString("UI00031");
                promptInfo.content = TextManager.GetString("ErrorCode20118");
                promptInfo.style = PromptType.Style.OK;
                promptInfo.callback_ok = OnPromptTypeOk;
                GUIManager.ShowView<SystemPrompt>(promptInfo);
            }
            else
            {
                SetCameraMainEnable(true);
                Config.curreRoleName = strRoleName;
                Config.isFirstLogin = false;
                Config.isServerReconnect = false;
                varList.Collect();
                // 数据打点
                SnailPluginsUtils.getInstance.DataCollectionStartCreateRole();

                LoginStage.mstrAutoChooseName = strRoleName;
                LoginStage.isNewCreateRole = true;
                // 创建角色成功
                SnailPluginsUtils.getInstance.SetCreateRoleState();
                string encode = WWW.EscapeURL(strRoleName);
                PlayerPrefs.SetString("LastRole", encode);
            }
        }
        else if (sender == mSex1.gameObject)
        {
            OnSelectSexNan();
        }
        else if (sender == mSex2.gameObject)
        {
            OnSelectSexNv();
        }
    }
    #endregion
    /// <summary>
    /// An empty input clears strRoleName. The input field itself is not trimmed here,
    /// only the stored name.
    /// </summary>
    private void NameInputChange()
    {
        // For example, with a limit of 7 and 10 typed characters, strRoleName keeps the first 7
        // while the field still shows all 10. An erased field stores an empty name.
        if (mInputName != null)
        {
            strRoleName = mInputName.value;
            if (mInputName.value.Length > mMaxInputLength)
            {
                strRoleName = mInputName.value.Substring(0, mMaxInputLength);
            }
        }
    }

    /// <summary>
    /// Unlike the change handler, this ignores an empty value. It truncates both the stored name
    /// and the field itself.
    /// </summary>
    private void NameSubmit()
    {
        if (!string.IsNullOrEmpty(mInputName.value))
        {
            strRoleName = mInputName.value;
            if (mInputName.value.Length > mMaxInputLength)
            {
                strRoleName = mInputName.value.Substring(0, mMaxInputLength);
                mInputName.value = strRoleName;
            }
        }
    }

    //创建人物时，碰撞体会接受碰撞信号，创建人物结束后禁用碰撞体
    public void SetCameraMainEnable(bool enable)
    {
        // Turns the CameraMain Camera on or off. Nothing happens when CameraMain was not found.
        if (oCamera != null)
        {
            Camera c = oCamera.GetComponent<Camera>();
            oCamera.camera.enabled = enable;
        }

    }

    /// <summary>
    /// Plays the camera clip for the current job and sex. Job 5 has a clip only for sex 2. Every
    /// other combination, including the -1 state after CleanRoleStauts, plays login_camera_0.
    /// </summary>
    private void ChooseCamera()
    {

        if (CreateUIObj != null)
        {
            Animator ani = CreateUIObj.GetComponent<Animator>();
            if (ani != null)
            {
                if (miSelectJob == 1 && miSelectSex == 1)
                {
                    ani.Play(ActionName.Camera_BaHuangNan);
                }
                else if (miSelectJob == 1 && miSelectSex == 2)
                {
                    ani.Play(ActionName.Camera_BaHuangNv);
                }
                else if (miSelectJob == 2 && miSelectSex == 1)
                {
                    ani.Play(ActionName.Camera_YiJianNan);
                }
                else if (miSelectJob == 2 && miSelectSex == 2)
                {
                    ani.Play(ActionName.Camera_YiJianNv);
                }
                else if (miSelectJob == 3 && miSelectSex == 1)
                {
                    ani.Play(ActionName.Camera_TaiQingNan);
                }
                else if (miSelectJob == 3 && miSelectSex == 2)
                {
                    ani.Play(ActionName.Camera_TaiQingNv);
                }
                else if (miSelectJob == 4 && miSelectSex == 1)
                {
                    ani.Play(ActionName.Camera_LingYuNan);
                }
                else if (miSelectJob == 4 && miSelectSex == 2)
                {
                    ani.Play(ActionName.Camera_LingYuN);
                }
				else if (miSelectJob == 5 && miSelectSex == 2)
				{
					ani.Play(ActionName.Camera_LongXi);
				}
                else
                {
                    ani.Play("login_camera_0");
                }
            }
        }
    }

    /// <summary>
    /// Maps a model's object name, as set in the load callbacks, to the matching sex selection. Any
    /// other name is ignored.
    /// </summary>
    public void ChooseMod(string mod)
    {
        if (mod == FBXNan)
        {
            OnSelectSexNan();
        }
        else if (mod == FBXNv)
        {
            OnSelectSexNv();
        }
    }
    /// <summary>
    /// Does nothing if sex 1 is already selected. Otherwise the Nv model, if it was in front, goes
    /// back to OnConfigReady1, and the Nan model, if not already in front, gets OnConfigReady3. The
    /// front flags are updated, then the camera clip and delayed audio follow the new sex.
    /// </summary>
    private void OnSelectSexNan()
    {
        if (miSelectSex != 1)
        {
            OnChooseSexModel(1);

            if (isNvModelFront)
            {
                if (aAnimalProxyNv != null)
                {
                    aAnimalProxyNv.SetConfigLoadedDelegate(OnConfigReady1);
                    m_RoleNv.SetActive(true);
                }

            }
            if (!isNanModelFront)
            {
                if (aAnimalProxyNan != null)
                {
                    aAnimalProxyNan.SetConfigLoadedDelegate(OnConfigReady3);
                    m_RoleNan.SetActive(true);
                }

            }

            isNanModelFront = true;
            isNvModelFront = false;
            ChooseCamera();
            OnActionMoveDelay();
        }
    }

    /// <summary>
    /// The mirror of OnSelectSexNan for sex 2. It swaps the two models' roles, sets isNvModelFront,
    /// and plays the matching camera clip and delayed audio.
    /// </summary>
    private void OnSelectSexNv()
    {
        if (miSelectSex != 2)
        {

            OnChooseSexModel(2);

            if (isNanModelFront)
            {
                if (aAnimalProxyNan != null)
                {
                    aAnimalProxyNan.SetConfigLoadedDelegate(OnConfigReady1);
                    m_RoleNan.SetActive(true);
                }
            }
            if (!isNvModelFront)
            {
                if (aAnimalProxyNv != null)
                {
                    aAnimalProxyNv.SetConfigLoadedDelegate(OnConfigReady3);
                    m_RoleNv.SetActive(true);
                }

            }
            isNanModelFront = false;
            isNvModelFront = true;

            ChooseCamera();
            OnActionMoveDelay();
        }
    }
    /// <summary>
    /// Runs from the StrAnySdkLogout timer and asks the plugin to log out. AnySdkLoginOut is passed
    /// as the result handler.
    /// </summary>
    private void AnySdkLogout()
    {
        SnailPluginsUtils.getInstance.AnySdkLogout(AnySdkLoginOut);
    }

    private void AnySdkLoginOut(string ret,string msg)
    {

    }
    /// <summary>
    /// Loads the two job 1 effects only while isBaHuang is true. The action name and proxy
    /// arguments are not used.
    /// </summary>
    private void OnActionReadyPlay1(string strActionName, AnimationProxy aProxy)
    {
        if (isBaHuang)
        {
            LoadEeffect("EMRD111010_1");
            LoadEeffect("EMRD121010_1");
        }
    }
    private void OnActionReadyPlay3(string strActionName, AnimationProxy aProxy)
    {
        OnActionNormal();
    }
    /// <summary>
    /// Needs a UI model view to exist. It picks the effect id by job and sex; job 5 uses one id for
    /// either sex. For a job outside 1 to 5, an empty string is still passed to LoadEeffect.
    /// </summary>
    private void OnActionNormal()
    {
        if (muMInfoNan != null)
        {
            
            string strLastSpec = string.Empty;
            if (miSelectJob == 1)
            {
                if (miSelectSex == 1)
                {
                    strLastSpec = "EMRD111010";
                }
                else
                {
                    strLastSpec = "EMRD121010";
                }
            }
            else if (miSelectJob == 2)
            {
                if (miSelectSex == 1)
                {
                    strLastSpec = "EMRD112010";
                }
                else
                {
                    strLastSpec = "EMRD122010";
                }
            }
            else if (miSelectJob == 3)
            {
                if (miSelectSex == 1)
                {
                    strLastSpec = "EMRD213010";
                }
                else
                {
                    strLastSpec = "EMRD223012";
                }
            }
            else if (miSelectJob == 4)
            {
                if (miSelectSex == 1)
                {
                    strLastSpec = "EMRD11401_appear";
                }
                else
                {
                    strLastSpec = "EMRD12401_appear";
                }
            }
			else if (miSelectJob == 5)
			{
				strLastSpec = "EMRD22501_1";
			}
			LoadEeffect(strLastSpec);
        }
    }
    /// <summary>
    /// Loads the effect prefab by path, instantiates it and attaches it through AttachModel2 before
    /// resetting its local transform. The reset comes after attaching because local values are
    /// relative to the new parent. The asset arguments are unloaded whether or not anything was
    /// instantiated.
    /// </summary>
    private void LoadEeffect(string effect)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder("Prefabs/Effect/Model/", effect), (VarStore args) =>
        {
            UnityEngine.Object obj = args[0] as UnityEngine.Object;
            if (obj != null)
            {
                GameObject go = CacheObjects.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
                if (go != null)
                {
                    go.name = effect;
                    if (miSelectSex == 1)
                    {
                        ModelUIManager.AttachModel2(go);
                    }
                    else
                    {
                        ModelUIManager.AttachModel2(go);
                    }

                    go.transform.localPosition = new Vector3(0f, 0f, 0f);

                    go.transform.localRotation = Quaternion.identity;

                    go.transform.localScale = new Vector3(1f, 1f, 1f);

                    UtilTools.ResetEffect(go);
                }
            }
            ResourceManager.UnloadAsset(args);
        });
    }
    /// <summary>
    /// The OK callback for every prompt this panel shows. It closes the SystemPrompt view.
    /// </summary>
    private void OnPromptTypeOk(PromptType data = null)
    {
        GUIManager.DestroyView<SystemPrompt>();
    }

    /// <summary>
    /// On first use, it loads the name XML and builds one entry per Name/Item node, with each Text
    /// looked up through TextManager and split on commas. It then generates a name and calls back.
    /// Later calls use the cached list and call back synchronously. If the asset fails to load, the
    /// callback never runs.
    /// </summary>
    public static void RandomName(int iSex, string strName, RandomCallBack onCallBack)
    {
        if (mNameXMLDataList.Count == 0)
        {
            TextAsset asset = null;
            ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "RandomName"), false, (VarStore args) =>
            {
                asset = args[0] as TextAsset;

                if (asset != null)
                {
                    // Clearing first keeps the list from doubling when two calls overlap and both
                    // start a load before either finishes.
                    mNameXMLDataList.Clear();
                    //读取数据
                    TbXmlNode docNode = TbXml.Load(asset.bytes).docNode;

                    List<TbXmlNode> XMLNameList = docNode.GetNodes("Name/Item");
                    for (int i = 0; i < XMLNameList.Count; ++i)
                    {
                        TbXmlNode nameNode = XMLNameList[i];

                        NameXMLData xmlData = new NameXMLData();

                        xmlData.strType = nameNode.GetStringValue("Type");
                        string strNames = TextManager.GetString(nameNode.GetStringValue("Text"));
                        xmlData.strNames = strNames.Split(',');
                        mNameXMLDataList.Add(xmlData);
                    }

                    string strNewName = RandomName(iSex, strName);
                    if (onCallBack != null)
                    {
                        onCallBack(strNewName);
                    }
                }
                ResourceManager.UnloadAsset(args);
            });
        }
        else
        {
            string strNewName = RandomName(iSex, strName);
            if (onCallBack != null)
            {
                onCallBack(strNewName);
            }
        }
    }

    /// <summary>
    /// Builds the name from entry 0, then an optional middle part from entry 3 for sex 1 or entry 4
    /// otherwise, then a last part from entry 1 for sex 1 or entry 2 otherwise. It retries until
    /// the result differs from strName. Entries are picked by their position in XML order, and
    /// strType is not consulted.
    /// </summary>
    public static string RandomName(int iSex, string strName)
    {
        string strNewName = string.Empty;
        do
        {
            NameXMLData data = mNameXMLDataList[0];
            int iRandom = UnityEngine.Random.Range(0, data.strNames.Length);
            strNewName = data.strNames[iRandom];

            if (iSex == 1)
            {
                data = mNameXMLDataList[1];
            }
            else
            {
                data = mNameXMLDataList[2];
            }
            iRandom = UnityEngine.Random.Range(0, data.strNames.Length);
            string strFrontName = data.strNames[iRandom];

            // The integer Range excludes its upper bound, so this yields 0 to 100. The middle part
            // is added for values above 1, which is 99 of the 101 outcomes.
            int iSpaceOut = UnityEngine.Random.Range(0, 101);
            if (iSpaceOut > 1)
            {
                if (iSex == 1)
                {
                    data = mNameXMLDataList[3];
                }
                else
                {
                    data = mNameXMLDataList[4];
                }
                iRandom = UnityEngine.Random.Range(0, data.strNames.Length);
                string strMiddleName = data.strNames[iRandom];

                strNewName = strNewName + strMiddleName;
            }
            strNewName = strNewName + strFrontName;
        }
        while (strNewName == strName); //如果随机出相同的则重新随机

        return strNewName;
    }

    /// <summary>
    /// Releases both models and the UI model view, and clears the input's handler lists so the
    /// widget keeps no delegates to this panel. It then drops the cached references before calling
    /// the base.
    /// </summary>
    public override void OnDestroy()
    {
        if (m_RoleNv != null)
        {
            CacheObjects.DestoryObject(m_RoleNv);
        }
        if (m_RoleNan != null)
        {
            CacheObjects.DestoryObject(m_RoleNan);
        }
        if (muMInfoNan != null)
        {
            ModelUIManager.DestroryUIModel(muMInfoNan);
            mModelParentNan.SetActive(false);
        }
        mBtnGotoChoosePanle = null;
        mSureCreate = null;
        mRole1 = null;
        mRole2 = null;
        mRole3 = null;
        mRole4 = null;
        mRole5 = null;
        mCounty1 = null;
        mCounty2 = null;
        mCounty3 = null;
        mRandomReward = null;
        mSex1 = null;
        mSex2 = null;
        if (mInputName != null)
        {
            mInputName.onChange.Clear();
            mInputName.onSubmit.Clear();
        }
        mInputName = null;
        mRandName = null;
        mModelParentNan = null;

        topLeftNan = null;
        bottomRightNan = null;
        m_RoleNan = null;
        m_RoleNv = null;
        muMInfoNan = null;
        oCamera = null;
        CreateUIObj = null;
        base.OnDestroy();
    }
    #region CreateRoles

    /// <summary>
    /// One item from the name XML. It holds the item's Type string and the comma-separated name
    /// parts taken from its looked-up text.
    /// </summary>
    public class NameXMLData
    {
        public string strType;
        public string[] strNames;
    }

    #endregion
}
