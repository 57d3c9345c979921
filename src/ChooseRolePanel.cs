/*
 * Runs the role-selection screen. On each show it reads the account's roles from the game receiver
 * and parses each role's "Key,Value;Key,Value" parameter string into a RoleInfo. It sorts them by
 * creation time, fills the grid, and preselects a role. Selecting a row remembers that role's
 * name, loads its high model, wraps it in a UI model view placed by job and sex, attaches mouse
 * spin, and plays appear animations and effects. The chosen name is saved URL-escaped in
 * PlayerPrefs after a successful enter and is matched again on the next show. OnStart must run
 * before OnShow, because it binds the buttons, grid, anchors and camera that later calls use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ZenvaLor.Interface;

/// <summary>
/// 选择角色界面
/// </summary>
public class ChooseRolePanel : IView
{
    //按钮
    public UIButton mbtnChooseRole;
    /// <summary>
    /// Four create buttons. UpdateRoleInfo shows all of them, then hides one per kept role, so with
    /// four or more roles none stays visible. OnDestroy clears exactly four slots.
    /// </summary>
    public UIButton[] mbtnCreateRole = new UIButton[4];
    public UIButton mbtnReturnLogin;

    //服务器角色列表
    public const string StrAnySdkLogout = "StrAnySdkLogout";
    public UIGrid mRoleGrid;
    /// <summary>
    /// Index into the sorted mRoleList of the role whose model is shown, or -1 for none. OnHide
    /// resets it to -1 so the first selection after the next show loads a model again.
    /// </summary>
    private int miSelectRoleIndex = -1;

    /// <summary>
    /// Filled by UpdateRoleInfo from the role's parameter string. RoleSex stays text ("1" or "2"):
    /// the grid row compares it as a string, and the model code parses it.
    /// </summary>
    public class RoleInfo
    {
        public int Index;
        public string RoleName;
        public string RolePhoto;
        public string RoleModel;
        public string RoleWeapon;
        public string RoleSex;
        public int iRoleLevel;
        public int RoleWork;

        /// <summary>
        /// CreateRoleTime orders the list and stays 0 when the field is absent. iLastLoginTime
        /// picks a default role in OnShow when no saved name matches.
        /// </summary>
        public int CreateRoleTime;
        public int iLastLoginTime;
        public int bindPlatform;
    }

    //缓存上次选中的角色名称
    public const string KeyLastRole = "LastRole";

    /// <summary>
    /// Name of the selected role. It is what the enter button sends to LoginStage.ChooseRole, and
    /// what SetCookieInfo stores.
    /// </summary>
    public string mstrLastRoleName = string.Empty;

    /// <summary>
    /// Reads the stored name with a default of "None" and unescapes it. If no role has that name,
    /// OnShow falls back to last-login time and then to the first role.
    /// </summary>
    private void GetCookieInfo()
    {
        string pwd_strRoleName = PlayerPrefs.GetString(KeyLastRole, "None");
        mstrLastRoleName = WWW.UnEscapeURL(pwd_strRoleName);
    }

    /// <summary>
    /// Escaping lets names with non-ASCII characters be stored as a plain string. It is only called
    /// after ChooseRole succeeds.
    /// </summary>
    private void SetCookieInfo()
    {
        string pwd_strRoleName = WWW.EscapeURL(mstrLastRoleName); ;
        PlayerPrefs.SetString(KeyLastRole, pwd_strRoleName);
    }
    //当前角色的3Dmodel
    public GameObject mModelParent;
    public GameObject mShowModel;
    /// <summary>
    /// Current role model. It is replaced on every selection and destroyed in UpdateSelectRoleModel
    /// and OnHide.
    /// </summary>
    private GameObject m_Role;
    private GameObject m_Weapon;
    private GameObject mEffect;
    /// <summary>
    /// miSex and miJob are cached from the selected role. The later load and animation callbacks
    /// (ChooseCamera2, AssembleElements, OnActionNormal) pick per-combination assets from them
    /// without rereading the list.
    /// </summary>
    private int miSex = 0;
    private int miJob = 0;

    public static string FBX = "FBX";
    public static string WEAPON = "WEAPON";

    //当前角色数据
    public List<object> mRoleList = new List<object>();

    /// <summary>
    /// Cleared when a create button is pressed and set true again in OnStart and OnShow. The enter
    /// button does nothing while it is false.
    /// </summary>
    private bool isCanEnter;

    //点击进入游戏
    private float mListClickEnterRole = 0f;

    //2d模型展示
    ModelUIManager.UIModelInfo mUModelInfo = null;

    /// <summary>
    /// Spin pivots handed to SpinWithMouseEx. GetRotatePos picks them in the same job and sex order
    /// as the show positions below.
    /// </summary>
    private Vector3 RotatePos1 = new Vector3(-2.296f, 106.8f, -13.258f);
    private Vector3 RotatePos2 = new Vector3(-2.385f, 106.459f, -13.482f);
    private Vector3 RotatePos3 = new Vector3(-2.22f, 107.39f, -13.106f);
    private Vector3 RotatePos4 = new Vector3(-2.112f, 106.29f, -13.15f);
    private Vector3 RotatePos5 = new Vector3(-2.184f, 106.78f, -13.151f);
    private Vector3 RotatePos6 = new Vector3(-2.13f, 106.351f, -13.076f);
    private Vector3 RotatePos7 = new Vector3(-2.31f, 107.46f, -13.22f);
    private Vector3 RotatePos8 = new Vector3(-2.12f, 107.17f, -12.963f);
    private Vector3 RotatePos9 = new Vector3(-2.316f, 106.33f, -13.275f);

    /// <summary>
    /// Model positions handed to CreateUIModel2. Entries 1–8 cover jobs 1–4, with sex 1 on odd
    /// entries and sex 2 on even ones; entry 9 is job 5 of any sex.
    /// </summary>
    private Vector3 ShowRolePos1 = new Vector3(-3.2f, 106.8f, -3.03f);
    private Vector3 ShowRolePos2 = new Vector3(1.17f, 106.459f, -9.03f);
    private Vector3 ShowRolePos3 = new Vector3(-3.49f, 107.39f, -1.23f);
    private Vector3 ShowRolePos4 = new Vector3(1.43f, 106.29f, -8.26f);
    private Vector3 ShowRolePos5 = new Vector3(-3.92f, 106.78f, -2.92f);
    private Vector3 ShowRolePos6 = new Vector3(1.18f, 106.351f, -8.66f);
    private Vector3 ShowRolePos7 = new Vector3(-4.54f, 107.46f, -0.61f);
    private Vector3 ShowRolePos8 = new Vector3(-0.42f, 107.17f, -6.2f);
    private Vector3 ShowRolePos9 = new Vector3(-0.53f, 106.33f, -8.139f);

    /// <summary>
    /// Passes the view name to IView and sets its display flags. No children are looked up here;
    /// that waits for OnStart.
    /// </summary>
    public ChooseRolePanel() : base("ChooseRolePanel")
    {
        isEffect = false;
        isDefault = true;
        isSound = false;
        bClosedOnSenceChange = true;
    }

    #region UGUI回调
	
    /// <summary>
    /// Row fill callback bound in OnStart. The mScripts slots are 0 name label, 1 job label, 2 head
    /// icon sprite and 3 level label. Rows lacking scripts or data are left as they are.
    /// </summary>
    public void OnRoleUpdateDataRow(UIGridItem item )
    {
        if ( item==null || item.mScripts == null || item.oData == null )
        {
            return;
        }

        RoleInfo pwd_role = item.oData as RoleInfo;
        UILabel pwd_roleName = item.mScripts[0] as UILabel;       
        pwd_roleName.text = pwd_role.RoleName;

        UILabel pwd_roleJob = item.mScripts[1] as UILabel;
        // The localization key is the "UILogin_job" prefix built with the job number, so each job
        // has its own text key.
        string pwd_jobText = UtilTools.StringBuilder("UILogin_job", pwd_role.RoleWork.ToString());
        pwd_roleJob.text = TextManager.GetUIString(pwd_jobText);

        UISprite pwd_roleIcon = item.mScripts[2] as UISprite;

        // Icon index: sex "1" gets 2*job-1, anything else gets 2*job. For example, job 3 male
        // gives touxiang_job5 and job 3 female gives touxiang_job6.
        if (pwd_role.RoleSex == "1")
        {
            pwd_roleIcon.spriteName = UtilTools.StringBuilder("touxiang_job", (pwd_role.RoleWork * 2 - 1).ToString());
        }
        else
        {
            pwd_roleIcon.spriteName = UtilTools.StringBuilder("touxiang_job", (pwd_role.RoleWork * 2).ToString());
        }

        UILabel pwd_roleLevel = item.mScripts[3] as UILabel;
        // The level text is built from the localized "UIMount0002" string together with the level
        // number.
        pwd_roleLevel.text = UtilTools.StringBuilder(TextManager.GetUIString("UIMount0002"), pwd_role.iRoleLevel.ToString());
    }

    /// <summary>
    /// Grid selection callback. It swaps the highlight sprite of the grid's selected item
    /// (renwukuang1 when active). If the grid has nothing selected yet, it selects the given index
    /// instead. The model is reloaded only when the call is both select and active.
    /// </summary>
    public void OnSelectGridItem(int iSelectIndex, bool active, bool select)
    {
        Transform selectedItem = mRoleGrid.GetSelectedItem();
        if (selectedItem != null)
        {
            UISprite background = selectedItem.transform.Find("back").GetComponent<UISprite>();
            background.spriteName = active ? "renwukuang1" : "renwukuang";
        }
        else
        {
            mRoleGrid.SetSelect(iSelectIndex);
        }

        if (select && active)
        {
            // Reselecting the row already shown returns early, so the model is not loaded twice.
            if (miSelectRoleIndex == iSelectIndex)
            {
                return;
            }

            miSelectRoleIndex = iSelectIndex;
            RoleInfo roleInfo = mRoleGrid.GetSelected() as RoleInfo;
            if (roleInfo == null)
            {
                return;
            }
            // Selecting a row changes which role the enter button uses and which name is saved on
            // success.
            mstrLastRoleName = roleInfo.RoleName;
            UpdateSelectRoleModel();
        }
    }


    #endregion

    #region camera_control

    /// <summary>
    /// Plays the camera clip on the "CreateUI(Clone)" Animator that matches miJob and miSex. Job 5
    /// has only a sex-2 clip, so job 5 with sex 1, or any unlisted pair, plays nothing.
    /// AssembleElements calls this only for selections after the first.
    /// </summary>
    private void ChooseCamera2()
    {
        GameObject camerObj = GameObject.Find("CreateUI(Clone)");
        if (camerObj != null)
        {
            Animator cameraAni = camerObj.GetComponent<Animator>();
            if (cameraAni != null)
            {
                if (miJob == 1 && miSex == 1)
                {
                    cameraAni.Play(ActionName.Camera_BaHuangNan);
                }
                else if (miJob == 1 && miSex == 2)
                {
                    cameraAni.Play(ActionName.Camera_BaHuangNv);
                }
                else if (miJob == 2 && miSex == 1)
                {
                    cameraAni.Play(ActionName.Camera_YiJianNan);
                }
                else if (miJob == 2 && miSex == 2)
                {
                    cameraAni.Play(ActionName.Camera_YiJianNv);
                }
                else if (miJob == 3 && miSex == 1)
                {
                    cameraAni.Play(ActionName.Camera_TaiQingNan);
                }
                else if (miJob == 3 && miSex == 2)
                {
                    cameraAni.Play(ActionName.Camera_TaiQingNv);
                }
                else if (miJob == 4 && miSex == 1)
                {
                    cameraAni.Play(ActionName.Camera_LingYuNan);
                }
                else if (miJob == 4 && miSex == 2)
                {
                    cameraAni.Play(ActionName.Camera_LingYuN);
                }
                else if (miJob == 5 && miSex == 2)
                {
                    cameraAni.Play(ActionName.Camera_LongXi);
                }
            }
        }
    }

    #endregion
    /// <summary>
    /// Binds children by path. OnShow, UpdateRoleInfo and OnClick all use these fields, so this
    /// must run first. The grid gets its row callback and selection callback before StartCustom.
    /// </summary>
    public override void  OnStart()
    {
        mbtnChooseRole = this.GetChild<UIButton>("RightPanel/EnterGame");
        mbtnCreateRole[0] = this.GetChild<UIButton>("LeftPanel/AddCreate/AddBtn0");
        mbtnCreateRole[1] = this.GetChild<UIButton>("LeftPanel/AddCreate/AddBtn1");
        mbtnCreateRole[2] = this.GetChild<UIButton>("LeftPanel/AddCreate/AddBtn2");
        mbtnCreateRole[3] = this.GetChild<UIButton>("LeftPanel/AddCreate/AddBtn3");
        mbtnReturnLogin = this.GetChild<UIButton>("LeftPanel/ReturnLogin");

        mRoleGrid = this.GetChild<UIGrid>("LeftPanel/RoleView/Grid");
        mRoleGrid.enabled = true;
        mRoleGrid.BindCustomCallBack(OnRoleUpdateDataRow);
        mRoleGrid.SelectItem = OnSelectGridItem;
        mRoleGrid.StartCustom();

        mModelParent = this.GetChild("Model3d");
        // These two anchors bound the viewport of the UI model built in AssembleElements.
        topLeft = this.GetChild("Model3d/Top").transform;
        bottomRight = this.GetChild("Model3d/Bottom").transform;
        // Found by name; if it is missing, SetCameraMainEnable does nothing.
        oCamera = GameObject.Find("CameraMain");
        isCanEnter = true;
    }

    /// <summary>
    /// Loads a material asynchronously. tex is checked again in the callback because the texture
    /// can be gone by the time the load finishes. The asset handle is unloaded whether or not it
    /// was applied.
    /// </summary>
    private void SetUITex(UITexture tex, string path)
    {
        if (tex != null)
        {
            ResourceManager.LoadAsset(path, (VarStore args) =>
                {
                    if (args[0] != null)
                    {
                        if (tex != null)
                        {
                            tex.material = args[0] as Material;
                        }
                    }
                    ResourceManager.UnloadAsset(args);
                }
            );
        }
    }

    /// <summary>
    /// Starts the model chain: CleanModel hides the old model, the old model and UI wrapper are
    /// destroyed, sex and job are cached, and the ModelInfo is looked up. AssembleFBX then loads,
    /// OnLoadModelComplete runs, and AssembleElements finishes. An index outside the list does
    /// nothing.
    /// </summary>
    private void UpdateSelectRoleModel()
    {
        if (miSelectRoleIndex < 0 || miSelectRoleIndex >= mRoleList.Count)
        {
            return;
        }

        CleanModel();

        if (m_Role != null)
        {
            CacheObjects.DestoryObject(m_Role);
        }

        if (mUModelInfo != null)
        {
            ModelUIManager.DestroryUIModel(mUModelInfo);
        }

        RoleInfo roleInfo = mRoleList[miSelectRoleIndex] as RoleInfo;

        if (roleInfo.RoleName.Length == 4)
        {
            roleInfo.RoleName.Insert(3, "0");
        }

        // Sex text that does not parse becomes 0 here, and RoleConfigManager is asked for job plus
        // that value.
        int sex = UtilTools.IntParse(roleInfo.RoleSex, 0);
        miSex = sex;
        miJob = roleInfo.RoleWork;

        ModelInfo model = RoleConfigManager.GetModelInfo(roleInfo.RoleWork, sex);
        if (model != null)
        {
            AssembleFBX(mModelParent, model.strHighModelID, model.strHighEffect);
        }
    }

    /// <summary>
    /// Builds the path from ResourceDefine.ObjectPath and the model id. Root and id go in an args
    /// array whose order (0 root, 1 id) must match what OnLoadModelComplete reads.
    /// </summary>
    public void AssembleFBX(GameObject root, string strModel, string strEffect)
    {
        string pwd_strModelPath = string.Empty;
        pwd_strModelPath = ResourceDefine.ObjectPath + strModel;

        ResourceManager.LoadModel(pwd_strModelPath, strModel, OnLoadModelComplete, false, new object[] { root, strModel });
    }

    /// <summary>
    /// Ignores a null model or a short args array. The very first model (isFirstChoose false)
    /// starts inactive and is switched on by OnActionReadyPlay1 once its stand clip plays; later
    /// models start active. AssembleElements flips isFirstChoose.
    /// </summary>
    private void OnLoadModelComplete(GameObject oModel, object[] args)
    {
        if (oModel != null && args != null && args.Length >= 2)
        {
            GameObject root = args[0] as GameObject;
            string pwd_strEquipID = (string)args[1];
            m_Role = oModel;
            m_Role.name = FBX;
            if (!isFirstChoose)
            {
                GameObjectUtils.SetActive(m_Role, false);
            }
            else
            {
                GameObjectUtils.SetActive(m_Role, true);
            }

            AssembleElements(root, pwd_strEquipID);
        }
    }

    /// <summary>
    /// Loads the weapon prefab under ResourceDefine.WeaponPath, resets its local transform, names
    /// it WEAPON and reruns AssembleElements. The load handle is unloaded afterwards either way.
    /// </summary>
    public void AssembleWeapon(GameObject root, string strWeaponModel, string strEquipId)
    {
        strWeaponModel = ResourceDefine.WeaponPath + strWeaponModel;      
        ResourceManager.LoadAsset(strWeaponModel, (VarStore args) =>
        {          
            UnityEngine.Object newItem = args[0] as UnityEngine.Object;
            if (newItem != null)
            {
                m_Weapon = newItem as GameObject;
                m_Weapon.transform.localPosition = Vector3.zero;
                m_Weapon.transform.localRotation = Quaternion.identity;

                if (m_Weapon != null)
                {
                    m_Weapon.name = ChooseRolePanel.WEAPON;
                    AssembleElements(root, strEquipId);
                }
            }
            ResourceManager.UnloadAsset(args);        
        });
    }

    /// <summary>
    /// Maps an equip id to the sex- and job-specific model name, using ItemManager's job index 1–3.
    /// An unknown equip id, a sex other than 1 or 2, or an index outside 1–3 returns the equip id
    /// unchanged.
    /// </summary>
    private static string GetModelID(int iSex, int iJob, string equipID)
    {
        EquipItemInfo equipInfo = ItemManager.GetEquipItemInfo(equipID);
        if (equipInfo != null)
        {
            int iJobIndex = ItemManager.GetIndexByJob(iJob, equipInfo.iClasslimit);
            if (iSex == 1)
            {
                if (iJobIndex == 1)
                {
                    return equipInfo.strOriMaleModel1;
                }
                else if (iJobIndex == 2)
                {
                    return equipInfo.strOriMaleModel2;
                }
                else if (iJobIndex == 3)
                {
                    return equipInfo.strOriMaleModel3;
                }
            }
            else if (iSex == 2)
            {
                if (iJobIndex == 1)
                {
                    return equipInfo.strOriFemaleModel1;
                }
                else if (iJobIndex == 2)
                {
                    return equipInfo.strOriFemaleModel2;
                }
                else if (iJobIndex == 3)
                {
                    return equipInfo.strOriFemaleModel3;
                }
            }
        }

        return equipID;
    }

    /// <summary>
    /// Depth-first and recursive, so every descendant gets the layer. The UI model camera culls
    /// everything outside the UIModel layer, so the whole subtree must carry it to be drawn.
    /// </summary>
    private void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        if (go.transform.childCount > 0)
        {
            int iChildCount = go.transform.childCount;
            for (int i = 0; i < iChildCount; i++)
            {
                SetLayer(go.transform.GetChild(i).gameObject, layer);
            }
        }
    }

    /// <summary>
    /// Parents the loaded effect under root with an identity local transform and puts the whole
    /// subtree on the UIModel layer.
    /// </summary>
    public void AssemebleEffect(GameObject root, string strModelEffect)
    {
        string strEffectPath = ResourceDefine.EffectsModelPath + strModelEffect;
        ResourceManager.LoadAsset(strEffectPath, (VarStore args) =>
        {
            UnityEngine.Object newItem = args[0] as UnityEngine.Object;
            if (newItem != null)
            {
                mEffect = newItem as GameObject;

                mEffect.transform.parent = root.transform;
                mEffect.transform.localPosition = Vector3.zero;
                mEffect.transform.localRotation = Quaternion.identity;
                mEffect.transform.localScale = Vector3.one;

                SetLayer(mEffect, LayerMask.NameToLayer("UIModel"));
            }
        }
        );
    }

    /// <summary>
    /// Parents m_Role under root, turns it 180° on Y, and scales it 20×. It then rebuilds the UI
    /// model at the job/sex show position with a light X of -151.7 for job 5 and -167 otherwise,
    /// attaches spin, picks the animation delegate and handles the wing.
    /// </summary>
    private void AssembleElements(GameObject root, string strEquipID)
    {

        if (m_Role == null)
        {
            return;
        }

        m_Role.transform.parent = root.transform;
        m_Role.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        m_Role.transform.localPosition = Vector3.zero;
        m_Role.transform.localScale = 20f * Vector3.one;
        if (mUModelInfo != null)
        {
            ModelUIManager.DestroryUIModel(mUModelInfo);
        }

        Vector3 pos = GetRoleShowPos();
        float lightX = 0f;
        if (miJob == 5)
        {
            lightX = -151.7f;
        }
        else
        {
            lightX = -167f;
        }
        // Example: job 2 with sex 2 gives ShowRolePos4 (1.43, 106.29, -8.26) and lightX -167.
        mUModelInfo = ModelUIManager.CreateUIModel2(m_Role, lightX, pos.x, pos.y, pos.z);
        mUModelInfo.vp.topLeft = topLeft;
        mUModelInfo.vp.bottomRight = bottomRight;
        mUModelInfo.vp.sourceCamera = GUIManager.GetCurrentCamera();
        // Only the UIModel layer is drawn. For example, if that layer's index were 8, the mask
        // would be 1 << 8 = 256.
        mUModelInfo.camera.cullingMask = 1 << LayerMask.NameToLayer("UIModel");
       
        AddSpinWithMouse();

        // The first model of this panel's life plays the stand clip via OnActionConfigReady1.
        // Later models play the camera clip and the APPEAR2 then AC_STAND2 chain. isFirstChoose is
        // not reset in OnHide.
        aAnimalProxy = m_Role.GetComponent<AnimationProxy>();
        if (aAnimalProxy != null)
        {
            if (!isFirstChoose)
            {
                aAnimalProxy.SetConfigLoadedDelegate(OnActionConfigReady1);
                isFirstChoose = true;
            }
            else
            {
                ChooseCamera2();
                aAnimalProxy.SetConfigLoadedDelegate(OnActionConfigReady2);
            }
            m_Role.SetActive(true);//不知道的bug这个有时候会失效，因此强制设置true。。
        }
        OnFadeRoleOut();
    }

    /// <summary>
    /// Switches the outgoing model's config callback to OnActionConfigReady3 and hides it before it
    /// is destroyed.
    /// </summary>
    private void CleanModel()
    {
        if (m_Role != null)
        {
            aAnimalProxy = m_Role.GetComponent<AnimationProxy>();
            if (aAnimalProxy != null)
            {
                aAnimalProxy.SetConfigLoadedDelegate(OnActionConfigReady3);
            }
            GameObjectUtils.SetActive(m_Role, false);
        }
    }

    /// <summary>
    /// Sex is read with int.Parse, so non-numeric text throws a FormatException. Job 5 matches with
    /// any sex, and any other unlisted pair (for example sex 0) falls back to ShowRolePos1.
    /// </summary>
    private Vector3 GetRoleShowPos()
    {
        RoleInfo roleInfo = mRoleList[miSelectRoleIndex] as RoleInfo;

        if (roleInfo == null)
        {
            return Vector3.zero;
        }
        int iSex = int.Parse(roleInfo.RoleSex);
        if (roleInfo.RoleWork == 1 && iSex == 1)
        {
            return ShowRolePos1;
        }

        if (roleInfo.RoleWork == 1 && iSex == 2)
        {
            return ShowRolePos2;
        }

        if (roleInfo.RoleWork == 2 && iSex == 1)
        {
            return ShowRolePos3;
        }

        if (roleInfo.RoleWork == 2 && iSex == 2)
        {
            return ShowRolePos4;
        }

        if (roleInfo.RoleWork == 3 && iSex == 1)
        {
            return ShowRolePos5;
        }

        if (roleInfo.RoleWork == 3 && iSex == 2)
        {
            return ShowRolePos6;
        }

        if (roleInfo.RoleWork == 4 && iSex == 1)
        {
            return ShowRolePos7;
        }

        if (roleInfo.RoleWork == 4 && iSex == 2)
        {
            return ShowRolePos8;
        }
        if (roleInfo.RoleWork == 5)
        {
            return ShowRolePos9;
        }
        return ShowRolePos1;
    }

    /// <summary>
    /// Attaches a SpinWithMouseEx on mModelParent that rotates the UI model's object around the
    /// pivot from GetRotatePos. It does nothing when there is no UI model or model object.
    /// </summary>
    private void AddSpinWithMouse()
    {
        //------------------旋转View-----------------------------
        if (mUModelInfo == null || mUModelInfo.oModel == null)
        {
            return;
        }
        RoleInfo roleInfo = mRoleList[miSelectRoleIndex] as RoleInfo;
        SpinWithMouseEx pSpin = mModelParent.GetComponent<SpinWithMouseEx>();
        SpinWithMouse pSpinLock = mModelParent.GetComponent<SpinWithMouse>();

        pSpin = null;
        pSpinLock = null;

        if (pSpin != null)
        {
            DestroyUtils.GameDestory(pSpin);
        }
        if (pSpin == null)
        {
            pSpin = mModelParent.gameObject.AddComponent<SpinWithMouseEx>();
        }

        if (pSpin != null)
        {
            pSpin.target = mUModelInfo.oModel.transform;
            pSpin.RotatePos = GetRotatePos();
        }
    }

    /// <summary>
    /// Same job and sex order as GetRoleShowPos. A null role gives Vector3.zero and an unlisted
    /// pair gives Vector3.one.
    /// </summary>
    private Vector3 GetRotatePos()
    {
        RoleInfo roleInfo = mRoleList[miSelectRoleIndex] as RoleInfo;

        if (roleInfo == null)
        {
            return Vector3.zero;
        }

        int iSex = int.Parse(roleInfo.RoleSex);
        if (roleInfo.RoleWork == 1 && iSex == 1)
        {
            return RotatePos1;
        }

        if (roleInfo.RoleWork == 1 && iSex == 2)
        {
            return RotatePos2;
        }

        if (roleInfo.RoleWork == 2 && iSex == 1)
        {
            return RotatePos3;
        }

        if (roleInfo.RoleWork == 2 && iSex == 2)
        {
            return RotatePos4;
        }

        if (roleInfo.RoleWork == 3 && iSex == 1)
        {
            return RotatePos5;
        }

        if (roleInfo.RoleWork == 3 && iSex == 2)
        {
            return RotatePos6;
        }

        if (roleInfo.RoleWork == 4 && iSex == 1)
        {
            return RotatePos7;
        }

        if (roleInfo.RoleWork == 4 && iSex == 2)
        {
            return RotatePos8;
        }

        if (roleInfo.RoleWork == 5)
        {
            return RotatePos9;
        }

        return Vector3.one;
    }

    /// <summary>
    /// Item types 101–104 fall through to RightHand. Any other type is logged and returns None, as
    /// does null info.
    /// </summary>
    public static Slot GetWeaponSlot(EquipItemInfo eIInfo)
    {
        if (eIInfo != null)
        {
            switch (eIInfo.iItemType)
            {
                case 101://弓

                case 102://法杖

                case 103://剑

                case 104://双剑

                    return Slot.RightHand;
                default:
                    LogSystem.Log(eIInfo.iItemType, "no define type");
                    break;
            }
        }

        return Slot.None;
    }

    /// <summary>
    /// Rebuilds mRoleList from the game receiver and leaves everything untouched if there is none.
    /// Enter and return buttons are shown only when the server count is non-zero, and that count
    /// includes deleted roles. The list is sorted only at the end, so which create buttons are
    /// hidden depends only on how many roles were kept.
    /// </summary>
    public void UpdateRoleInfo()
    {
        IGameReceiver data = Instance.Get<Game>().mGameRecv;
        if (data == null)
        {
            return;
        }

        mRoleList.Clear();

        int roleCount = data.GetRoleCount();
        bool chooseBtn = (roleCount == 0) ? false : true;

        mbtnChooseRole.gameObject.SetActive(chooseBtn);
        mbtnReturnLogin.gameObject.SetActive(chooseBtn);

        for (int i = 0; i < mbtnCreateRole.Length; ++i)
        {
            mbtnCreateRole[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < roleCount; ++i)
        {
            RoleInfo pwd_role = new RoleInfo();

            // Deleted roles are neither listed nor allowed to hide a create button.
            int nDeleted = data.GetRoleDeleted(i);
            if (nDeleted != 0)
            {
                continue;
            }

            // 当再次登陆的时候相同的玩家会有重复的索引，所以需要动态获取
            pwd_role.Index = data.GetRoleIndex(i);
            pwd_role.RoleName = data.GetRoleName(i);

            //解析字段
            string strParams = data.GetRolePara(i);
            // Example: "Sex,2;Job,3;Level,45" gives RoleSex "2", RoleWork 3 and iRoleLevel 45.
            // Keys are matched exactly and case-sensitively, unknown keys are ignored, and a
            // repeated key keeps its last value.
            string[] pParams = strParams.Split(';');
            for (int nParamIndex = 0; nParamIndex < pParams.Length; ++nParamIndex)
            {
                string[] pSubParams = pParams[nParamIndex].Split(',');

                if (pSubParams.Length > 0)
                {
                    if (pSubParams[0] == "Sex")
                    {
                        pwd_role.RoleSex = pSubParams[1];
                    }

                    if (pSubParams[0] == "Level")
                    {
                        // Level parses leniently (0 on bad text). Job, both times and OsType use
                        // int.Parse, which throws a FormatException on non-numeric text.
                        pwd_role.iRoleLevel = UtilTools.IntParse(pSubParams[1], 0);
                    }

                    if (pSubParams[0] == "Job")
                    {
                        pwd_role.RoleWork = int.Parse(pSubParams[1]);
                    }

                    if (pSubParams[0] == "Cloth")
                    {
                        pwd_role.RoleModel = pSubParams[1];
                    }

                    if (pSubParams[0] == "Weapon")
                    {
                        pwd_role.RoleWeapon = pSubParams[1];
                    }

                    // The time fields are parsed only when their value text is non-empty, so an
                    // empty value leaves 0, which the sort places first.
                    if (pSubParams[0] == "RoleCreateTime" && pSubParams[1].Length > 0 && pSubParams[0] != string.Empty)
                    {
                        pwd_role.CreateRoleTime = int.Parse(pSubParams[1]);
                    }
                    if (pSubParams[0] == "RoleLoginTime" && pSubParams[1].Length > 0 && pSubParams[0] != string.Empty)
                    {
                        pwd_role.iLastLoginTime = int.Parse(pSubParams[1]);
                    }
                    if (pSubParams[0].Equals("OsType"))
                    {
                        if (!string.IsNullOrEmpty(pSubParams[1]))
                        {
                            pwd_role.bindPlatform = int.Parse(pSubParams[1]);
                        }
                    }
                }
            }

            mRoleList.Add(pwd_role);
            // Each role that is kept hides one create button, taken in the order roles are kept.
            if (mRoleList.Count <= mbtnCreateRole.Length)
            {
                mbtnCreateRole[mRoleList.Count - 1].gameObject.SetActive(false);
            }
        }
        // List.Sort is not stable, so roles with equal creation times may change relative order.
        mRoleList.Sort(IsShowRoleCreate);
    }

    /// <summary>
    /// Comparer for mRoleList.Sort: roles are ordered by ascending creation time. Roles whose time
    /// is zero (field missing) are placed before the others.
    /// </summary>
    private int IsShowRoleCreate(object x, object y)
    {
        // Example: creation times 500, 0 and 300 sort to 0, 300, 500.
        RoleInfo xd = (RoleInfo)x;
        RoleInfo yd = (RoleInfo)y;

        if ((xd.CreateRoleTime != 0) && (yd.CreateRoleTime != 0))
        {
            if (xd.CreateRoleTime > yd.CreateRoleTime)
            {
                return 1;
            }
            else if (xd.CreateRoleTime < yd.CreateRoleTime)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            if (xd.CreateRoleTime == yd.CreateRoleTime)
            {
                return 0;
            }
            // Reached when exactly one time is zero; that role sorts first.
            return (xd.CreateRoleTime == 0) ? -1 : 1;
        }
    }

    /// <summary>
    /// Replaces all grid rows with the current mRoleList, so UpdateRoleInfo must run first for
    /// fresh data.
    /// </summary>
    public void UpdateRoleView()
    {
        mRoleGrid.ClearCustomGrid();
        mRoleGrid.AddCustomDataList(mRoleList);
    }

    /// <summary>
    /// Turns the main camera off, marks login as done, rebuilds the role list, reads the saved
    /// name, fills the grid, then picks a role. The priority is: a saved-name match (the last one
    /// wins if names repeat), then the highest positive iLastLoginTime, then the first role.
    /// </summary>
    public override void OnShow()
    {
        SetCameraMainEnable(false);
        ConnectStage.mbLoginSuccess = true;
        ConnectStage.mbTryingConnect = false;
        LoginStage.ResetEnterGame();

        TimerManager.DestroyTimer("OnNetBlockTimer");

        if (Config.bANYSDK)
        {
           SnailPluginsUtils.getInstance.SetAnySdkLogoutCallBack(Instance.Get<Game>().AnySdkLogOut);
        }       

        base.OnShow();

        if (Camera.main != null)
        {
            Instance.Get<SoundControl>().PlayObjectAudio(Camera.main.gameObject, "denglu");
        }

        UpdateRoleInfo();

        // Starts from the current index, which is -1 after OnHide. If nothing else matches, a kept
        // index survives a show that had no hide in between.
        int iSelectIndex = miSelectRoleIndex;
        GetCookieInfo();
        
        UpdateRoleView();

        for (int i = 0; i < mRoleList.Count;++i )
        {
            RoleInfo roleInfo = mRoleList[i] as RoleInfo;
            if(roleInfo.RoleName == mstrLastRoleName)
            {
                iSelectIndex = i;
            }
        }

        // Example: login times 100, 0 and 250 select index 2. If every time is 0, the index stays
        // -1.
        if (iSelectIndex < 0)
        {
            int iLastLogin = 0;
            for (int i = 0; i < mRoleList.Count; ++i)
            {
                RoleInfo roleInfo = mRoleList[i] as RoleInfo;
                if (roleInfo != null && iLastLogin < roleInfo.iLastLoginTime)
                {
                    iLastLogin = roleInfo.iLastLoginTime;
                    iSelectIndex = i;
                }
            }
        }

        // Taking the first role also overwrites the remembered name, so the enter button uses it.
        if (iSelectIndex < 0 && mRoleList.Count > 0)
        {
            iSelectIndex = 0;
            mstrLastRoleName = (mRoleList[0] as RoleInfo).RoleName; 
        }

        // The grid is told to select only when the wanted index differs from the one whose model
        // is shown. With no roles the index stays -1 and equals the reset value, so nothing is
        // selected.
        if (miSelectRoleIndex != iSelectIndex)
        {
            mRoleGrid.SetSelect(iSelectIndex);
        }

        isCanEnter = true;
        ChooseCamera();

        if (LanvaVan.AudioPlatform)
        {
            LanvaVan.Instane.OnOutAllRooms();
        }
 
        ChatContainer.ClearHistoryInfoCache();
    }

    #region camera_control
    /// <summary>
    /// Plays the default login camera clip on the "CreateUI(Clone)" Animator each time the panel is
    /// shown.
    /// </summary>
    private void ChooseCamera()
    {
        GameObject camerObj = GameObject.Find("CreateUI(Clone)");
        if (camerObj != null)
        {
            Animator cameraAni = camerObj.GetComponent<Animator>();
            if (cameraAni != null)
            {
                cameraAni.Play("login_camera_1");
            }
        }
    }
    #endregion

    /// <summary>
    /// False until the first model passes through AssembleElements. It decides whether a new model
    /// starts hidden and which animation callback it gets.
    /// </summary>
    private bool isFirstChoose = false;
    private Transform topLeft;
    private Transform bottomRight;

    /// <summary>
    /// Handles the wing under the Shoulders attachment point. On low image quality the wing object
    /// is destroyed; otherwise its AnimationProxy is told to play AC_STAND2.
    /// </summary>
    public void OnFadeRoleOut()
    {   
        if (m_Role != null)
        {
            if(SystemSetting.ImageQuality == GameQuality.LOW)
            {
                Transform wing = GetWingTransform(m_Role, Slot.Shoulders);
                if (wing != null)
                {
                    DelegateProxy.GameDestory(wing.gameObject);
                }           
            }
            else
            {
                AnimationProxy wing = GetWingAnimationProxy(m_Role, Slot.Shoulders);
                Instance.Get< ActionControl>().DoAction(wing, ActionName.AC_STAND2, string.Empty, null);          
            }
        }
    }
    private AnimationProxy aAnimalProxy; 

    /// <summary>
    /// First model: plays AC_STAND2, and OnActionReadyPlay1 activates the model only once that clip
    /// is ready.
    /// </summary>
    private void OnActionConfigReady1(AnimationProxy aProxy)
    {
        Instance.Get<ActionControl>().PlayAnimationClip(aProxy, ActionName.AC_STAND2, string.Empty, -1f, -1f, OnActionReadyPlay1);
    }

    /// <summary>
    /// Later models: plays APPEAR2 followed by AC_STAND2, then OnActionReadyPlay3 loads the job
    /// effect.
    /// </summary>
    private void OnActionConfigReady2(AnimationProxy aProxy)
    {
        Instance.Get<ActionControl>().PlayAnimationClip(aProxy, ActionName.APPEAR2, ActionName.AC_STAND2, -1f, -1f, OnActionReadyPlay3);
    }
    /// <summary>
    /// Used for the model being cleaned: APPEAR1 followed by AC_STAND1, with no completion
    /// callback.
    /// </summary>
    private void OnActionConfigReady3(AnimationProxy aProxy)
    {
        Instance.Get<ActionControl>().PlayAnimationClip(aProxy, ActionName.APPEAR1, ActionName.AC_STAND1, -1f, -1f, null);
    }
    private void OnActionReadyPlay1(string strActionName, AnimationProxy aProxy)
    {
        GameObjectUtils.SetActive(m_Role, true);
    }
    private void OnActionReadyPlay3(string strActionName, AnimationProxy aProxy)
    {
        OnActionNormal();
    }
    /// <summary>
    /// Picks the effect name from miJob and miSex; any sex other than 1 takes the second branch.
    /// Example: job 3 with sex 1 gives "EMRD213010". A job outside 1–5 leaves the name empty, and
    /// it is still passed to the loader.
    /// </summary>
    private void OnActionNormal()
    {
        if (mUModelInfo != null)
        {
            string strEffect = string.Empty;
            if (miJob == 1)
            {
                if (miSex == 1)
                {
                    strEffect = "EMRD111010";
                }
                else
                {
                    strEffect = "EMRD121010";
                }
            }
            else if (miJob == 2)
            {
                if (miSex == 1)
                {
                    strEffect = "EMRD112010";
                }
                else
                {
                    strEffect = "EMRD122010";
                }
            }
            else if (miJob == 3)
            {
                if (miSex == 1)
                {
                    strEffect = "EMRD213010";
                }
                else
                {
                    strEffect = "EMRD223012";
                }
            }
            else if (miJob == 4)
            {
                if (miSex == 1)
                {
                    strEffect = "EMRD11401_appear";
                }
                else
                {
                    strEffect = "EMRD12401_appear";
                }
            }
            else if (miJob == 5)
            {
                strEffect = "EMRD22501_1";
            }
            LoadEeffect(strEffect);
        }
    }

    /// <summary>
    /// Instantiates the effect from "Prefabs/Effect/Model/" plus the name and attaches it to the UI
    /// model. Its local transform is reset after attaching, so it sits at the attach point's
    /// origin. The load handle is unloaded either way.
    /// </summary>
    private void LoadEeffect(string effect)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder("Prefabs/Effect/Model/", effect), (VarStore args) =>
        {
            UnityEngine.Object prefab = args[0] as UnityEngine.Object;
            if (prefab != null)
            {
                GameObject go = CacheObjects.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                if (go != null)
                {
                    go.name = effect;
                    ModelUIManager.AttachModel2(go);

                    go.transform.localPosition = new Vector3(0, 0, 0);
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = new Vector3(1, 1, 1);

                    UtilTools.ResetEffect(go);
                }
            }

            ResourceManager.UnloadAsset(args);
        }
        );
    }

    /// <summary>
    /// Searches inactive children too. It takes the first attachment point in that slot with at
    /// least one child and returns that child's AnimationProxy, or null if none is found.
    /// </summary>
    private AnimationProxy GetWingAnimationProxy(GameObject o, Slot eSlot)
    {
        AttachmentPoint[] aps = o.GetComponentsInChildren<AttachmentPoint>(true);

        if (aps != null)
        {
            for (int j = 0, count = aps.Length; j < count; j++)
            {
                AttachmentPoint attachmentPoint = aps[j];
                if (attachmentPoint != null && attachmentPoint.slot == eSlot && attachmentPoint.transform.childCount > 0)
                {
                    Transform child = attachmentPoint.transform.GetChild(0);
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
    /// Same search as GetWingAnimationProxy, but returns the first child transform itself.
    /// </summary>
    private Transform GetWingTransform(GameObject o, Slot eSlot)
    {
        AttachmentPoint[] aps = o.GetComponentsInChildren<AttachmentPoint>(true);
        if (aps != null)
        {
            for (int j = 0, count = aps.Length; j < count; j++)
            {
                AttachmentPoint attachmentPoint = aps[j];
                if (attachmentPoint != null && attachmentPoint.slot == eSlot && attachmentPoint.transform.childCount > 0)
                {
                    return attachmentPoint.transform.GetChild(0);
                }
            }
        }
        return null;
    }

    #region HideDestroy

    /// <summary>
    /// Resetting the index makes the next show's selection reload a model. The role object is
    /// destroyed only when a UI model exists, and the UI wrapper is destroyed with it.
    /// </summary>
    public override void OnHide()
    {
        miSelectRoleIndex = -1;
        if (mUModelInfo != null)
        {
            if (m_Role != null)
            {
                CacheObjects.DestoryObject(m_Role);
                m_Role = null;
                m_Weapon = null;
            }
            ModelUIManager.DestroryUIModel(mUModelInfo);
        }
    }

    /// <summary>
    /// Drops references to UI and model objects. The loop count of four matches the size of the
    /// create-button array.
    /// </summary>
    public override void OnDestroy()
    {
        mbtnChooseRole = null;
        mbtnReturnLogin = null;
        mRoleGrid = null;
        if (mRoleList != null)
        {
            mRoleList.Clear();
        }
        mModelParent = null;
        mShowModel = null;
        m_Role = null;
        m_Weapon = null;
        mEffect = null;

        for (int i = 0; i < 4; ++i)
        {
            mbtnCreateRole[i] = null;
        }
        mbtnCreateRole = null;

        mUModelInfo = null;
        topLeft = null;
        bottomRight = null;
    }

    #endregion
	
    #region click_event

    private GameObject mModelParentObj;
    private CreateUI CreateRoleSence;
    private GameObject oCamera; 
    //判断是否可以点击进入
    private bool isClickEnable()
    {
        // Accepts a click only when at least 3 seconds have passed since the last accepted one,
        // and records the time only on acceptance. Example: last accepted 10.0, a click at 12.5 is
        // rejected and one at 13.0 is accepted. The timestamp is shared, so a create click blocks
        // an enter click for 3 seconds.
        bool isEnter = false;
        if (Time.realtimeSinceStartup - mListClickEnterRole >= 3)
        {
            isEnter = true;
            mListClickEnterRole = Time.realtimeSinceStartup;
        }
        return isEnter;
    }

    #region UGUI_Callback

    /// <summary>
    /// Dispatches by sender between the enter button, the four create buttons and the
    /// return-to-login button.
    /// </summary>
    public override void OnClick(GameObject sender, System.Object param)
    {

        if (sender == mbtnChooseRole.gameObject)
        {
            if (isCanEnter)
            {
                if (!isClickEnable())
                {
                    return;
                }
                // Index 0 or -1 uses the first listed role's name; any other index keeps the name
                // set by selection. This reads mRoleList[0], so it expects at least one role.
                if (miSelectRoleIndex <= 0)
                {
                    mstrLastRoleName = (mRoleList[0] as RoleInfo).RoleName;
                }
                string enterGameRole = this.mstrLastRoleName;

                // On refusal, shows the ErrorCode21129 prompt, whose OK only closes it; nothing is
                // saved.
                if (!LoginStage.ChooseRole(enterGameRole))
                {
                    PromptType pwd_prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                    pwd_prompt.layer = 5;
                    pwd_prompt.title = TextManager.GetUIString("UI50022");
                    pwd_prompt.content = TextManager.GetString("ErrorCode21129");
                    pwd_prompt.style = PromptType.Style.OK;
                    pwd_prompt.callback_ok = OnPromptTypeOk;
                    GUIManager.ShowView<SystemPrompt>(pwd_prompt);
                    return;
                }
                // After a successful choice, the main camera is turned back on, first-login and
                // reconnect flags are cleared, and the role name is stored and saved.
                SetCameraMainEnable(true);
                Config.isFirstLogin = false;
                Config.isServerReconnect = false;
                ConnectStage.mstrRoleName = enterGameRole;
                SetCookieInfo();
            }
        }
        else if (sender == mbtnCreateRole[0].gameObject
            || sender == mbtnCreateRole[1].gameObject
            || sender == mbtnCreateRole[2].gameObject
            || sender == mbtnCreateRole[3].gameObject)
        {
            // Cleared before the throttle check, so even a rejected create click blocks entering
            // until the next OnShow.
            isCanEnter = false;
            if (!isClickEnable())
            {
                return;
            }
            // More than four kept roles shows the ErrorCode21105 prompt instead of opening the
            // create panel.
            if (mRoleList.Count > 4)
            {
                PromptType pwd_prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                pwd_prompt.layer = 5;
                pwd_prompt.title = TextManager.GetUIString("UI50022");
                pwd_prompt.content = TextManager.GetString("ErrorCode21105");
                pwd_prompt.style = PromptType.Style.OK;
                pwd_prompt.callback_ok = OnPromptTypeOk;
                GUIManager.ShowView<SystemPrompt>(pwd_prompt);
                return;
            }
            
            // Clears earlier fade timers by prefix, then after 0.01 s hides the model and opens
            // the create panel.
            TimerManager.ClearTimerWithPrefix("ChooseFadeModelEffect");
            TimerManager.AddTimer("ChooseFadeModelEffect", 0.01f, OnFadeModelEffect);
            TimerManager.AddDelayTimer("CreateRoleClick", 0.01f, OnCreateRoleClick);
        }
        else if (sender == mbtnReturnLogin.gameObject)//返回登陆
        {
            if (!isClickEnable())
            {
                return;
            }
            // Resets connection flags, restarts networking and game state, shows the login panel,
            // then has it destroy the create panel and this panel. With the SDK enabled, a logout
            // runs after 0.5 s, unless that timer already exists.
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
            GUIManager.CallViewFunc<LoginPanel>(OnCallDestroy);
            if (Config.bANYSDK)
            {
                if (!TimerManager.IsHaveTimer(StrAnySdkLogout))
                {
                    TimerManager.AddTimer(StrAnySdkLogout, 0.5f, AnySdkLogout);
                }
            }           
        }
    }

    /// <summary>
    /// Toggles the Camera on the "CameraMain" object: off while this panel shows, on after a
    /// successful enter.
    /// </summary>
    public void SetCameraMainEnable(bool enable)
    {
        if (oCamera != null)
        {
            Camera _oCamera = oCamera.GetComponent<Camera>();
            oCamera.camera.enabled = enable;
        }
    }

    /// <summary>
    /// Opens the create panel only if it is not already open, then asks it to run OnCallHide, which
    /// hides this panel.
    /// </summary>
    public  void OnCreateRoleClick()
    {
        if ( !GUIManager.HasView<CreateRolePanel>() )
        {
            GUIManager.ShowView<CreateRolePanel>();
            GUIManager.CallViewFunc< CreateRolePanel >(OnCallHide); 
        }
    }

    /// <summary>
    /// The create panel, if present, is destroyed before this panel.
    /// </summary>
    private void OnCallDestroy(IView view, params object[] args)
    {
        if (GUIManager.HasView<CreateRolePanel>())
        {
            GUIManager.DestroyView<CreateRolePanel>();
        }
        GUIManager.DestroyView<ChooseRolePanel>();
    }

    /// <summary>
    /// Timer callback; the plugin's logout result goes to Game.AnySdkLogOut through AnySdkLoginOut.
    /// </summary>
    void AnySdkLogout()
    {
        SnailPluginsUtils.getInstance.AnySdkLogout(AnySdkLoginOut);
    }
    void AnySdkLoginOut(string ret, string msg)
    {
       Instance.Get<Game>().AnySdkLogOut(ret, msg); 
    }
	
    #endregion
    /// <summary>
    /// OK handler shared by both error prompts; it only closes the system prompt.
    /// </summary>
    private void OnPromptTypeOk(PromptType data = null)
    {
        GUIManager.DestroyView<SystemPrompt>();
    }

    #endregion

    #region fade


    /// <summary>
    /// Hides the current model just before the create panel opens.
    /// </summary>
    public void OnFadeModelEffect()
    {
        
        if ( m_Role != null)
        {
            GameObjectUtils.SetActive( m_Role, false);
        }
    }

    #endregion
    /// <summary>
    /// Runs inside the create panel's CallViewFunc so this panel hides once that one is shown.
    /// </summary>
    private void OnCallHide(IView view, params object[] args)
    {
        Hiding();
    }

    #region 删除角色
    /// <summary>
    /// okParam must hold the role GUID as a string. The prompt is closed before the delete request
    /// is sent, and the role list here is not rebuilt.
    /// </summary>
    private void OnPromptDeleteRole(PromptType data = null)
    {
        string strPlayerGUID = (string)data.okParam;
        GUIManager.DestroyView<SystemPrompt>();

        Instance.Get<Game>().mGameSender.DeleteRole(strPlayerGUID);
    }

    /// <summary>
    /// Cancel only closes the prompt, and no request is sent.
    /// </summary>
    private void OnPromptCancle(PromptType data = null)
    {
        GUIManager.DestroyView<SystemPrompt>();
    }
    #endregion
}
