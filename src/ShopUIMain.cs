/*
 * Shows a first-charge reward screen: two background textures, a grid of gift items, a few UI
 * effects and the player's job model wearing a shoulder-mounted wing. OnCreate requests the
 * textures and OnTextureLoaded matches each loaded path to its widget. OnShow fills the grid and
 * starts a chain of async loads: UpdateSelectRoleModel, then the model callback, then AssembleWing
 * one trigger later, then the wing asset callback, then SetModelPosRenderQ, which places both
 * objects from per-job, per-sex config. isDestory is shared by every step of that chain so that
 * late callbacks stop building once the view is destroyed, and OnHide undoes the lighting and
 * releases the textures and model.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ShopUIMain : IView
{
    /// <summary>
    /// Set only by OnDestroy; the async model and wing callbacks read it to decide whether to build
    /// or tear down.
    /// </summary>
    private bool isDestory = false;
    private UITexture m_back;
    private UITexture m_role;
    private UIButton m_btnShop;
    private UIGrid rewardGrid;
    private UIButton m_backbtn;
    /// <summary>
    /// Job number of the player's model; it picks the role texture path, the dialogue model, the
    /// wing id index and the placement config row.
    /// </summary>
    private int tempForJobNo;

    public ShopUIMain()
        : base("ShopUIMain")
    {
        bBlur = true;
        isHideMainView = true;
        uiFlag = UIFlag.ZoomInOut;
        mstrUpFlower = ResourceDefine.UITexPath + "BackGrounds/ShopBG";
        // tempForJobNo is still 0 when the constructor runs, so OnCreate rebuilds this path with
        // the player's job before the texture is requested.
        mstrUpRole = ResourceDefine.UITexPath + "BackGrounds/" + tempForJobNo;

        bEarlyZ = true;
        Vector3 size = Vector3.zero;
        size.x = 830f;
        size.y = 530f;
        // An 830 by 530 mask size.
        this.maskSize = size;
        bAdaptUIZ = true;
        // Starting depth only; SetModelPos replaces it with the config depth once a matching
        // placement row exists.
        MODEL_Z = 700;
    }
    public override void OnTextureLoaded(VarStore store)
    {
        string name = store[0] as string;
        Material material = store[1] as Material;
        // The name and material are read out first, so the store can be returned before they are
        // used.
        store.Collect();
        if (material == null || string.IsNullOrEmpty(name))
        {
            return;
        }
        // Names are compared with the current path strings, so the role texture only matches after
        // OnCreate has rebuilt mstrUpRole with the job.
        if (m_back != null && name.Equals(mstrUpFlower))
        {
            m_back.material = material;
        }
        if (m_role != null && name.Equals(mstrUpRole))
        {
            m_role.material = material;
        }
    }
    /// <summary>
    /// 添加背景贴图
    /// </summary>
    /// <param name="arge"></param>
    public override void OnCreate(object arge)
    {
        tempForJobNo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iJob;
        mstrUpRole = ResourceDefine.UITexPath + "BackGrounds/" + tempForJobNo;
        SetTexture(mstrUpFlower);
        SetTexture(mstrUpRole);
    }

    /// <summary>
    /// 取得引用数据,
    /// 添加事件
    /// </summary>
    public override void OnStart()
    {
        m_back = GetChild<UITexture>("back");
        m_role = GetChild<UITexture>("role");
        m_btnShop = GetChild<UIButton>("FunBtn1");
        rewardGrid = GetChild<UIGrid>("RewardView/Grid");
        rewardGrid.enabled = true;
        rewardGrid.BindCustomCallBack(OnGridRewardChange);
        rewardGrid.SelectItem = OnSelectRewardGridItem;
        rewardGrid.StartCustom();
        mModelParent = GetChild("RoleModel");
        m_backbtn = GetChild<UIButton>("backbtn");
        Transform transf = mModelParent.transform.FindChild("ModelTexture");
        mSpinWithMouse = transf.GetComponent<SpinWithMouse>();
        // tempForJobNo is read again here from the player's model.
        tempForJobNo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iJob;
    }

    public override void OnShow()
    {
        base.OnShow();
        // The grid is filled before the model load starts, so reward items can appear while the
        // model is still loading.
        GetPayRuleInfo();
        // The same two vectors are reused for each effect; every component is reassigned before
        // each call.
        Vector3 scale = Vector3.zero;
        Vector3 position = Vector3.zero;
        scale.x = 0.7f;
        scale.y = 0.7f;
        scale.z = 0.7f;
        position.x = -164;
        position.y = 36;
        position.z = 0;
        UtilTools.InstantiateUIEffect(m_UIPrefab.transform, UI_shouchongstar, scale, position, 1);
        scale.x = 1f;
        scale.y = 1f;
        scale.z = 1f;
        position.x = 213.7f;
        position.y = -52.1f;
        position.z = 0;
        UtilTools.InstantiateUIEffect(m_UIPrefab.transform, UI_youxiaguangyun, scale, position, 2);
        scale.x = 1f;
        scale.y = 1f;
        scale.z = 1f;
        position.x = 184f;
        position.y = 21f;
        position.z = 0;
        UtilTools.InstantiateUIEffect(m_UIPrefab.transform, UI_xing, scale, position, 3);
        scale.x = 1f;
        scale.y = 1f;
        scale.z = 1f;
        position.x = 0;
        position.y = 15f;
        position.z = 0;
        // The fourth effect is created only for the China language version.
        if (Language.LanguageVersion == Language.LanguageType.China)
        {
            UtilTools.InstantiateUIEffect(m_UIPrefab.transform, UI_shouchong_02, scale, position, 4);
        }
        UpdateSelectRoleModel();
    }

    /// <summary>
    /// Runs only the base show: no grid refill, no effects and no model.
    /// </summary>
    public override void OnShow(object arg)
    {
        base.OnShow();
    }

    private void UpdateSelectRoleModel()
    {
        // Any earlier model is destroyed first, so showing the view again does not stack a second
        // model.
        if (m_newRole != null)
        {
            CacheObjects.DestoryObject(m_newRole);
        }
        if (!isDestory)
        {
            int iSex = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iSex;
            // The sex comes from the player's own model, but the job comes from tempForJobNo, and
            // the model is looked up by that job and sex pair.
            ModelInfo modinfo = RoleConfigManager.GetModelInfo(tempForJobNo, iSex);
            if (modinfo != null)
            {
                AssembleFBX(mModelParent, modinfo.strDialogueModelID, modinfo.strHighEffect);
            }
        }
        else
        {
            if (m_newRole != null)
            {
                CacheObjects.DestoryObject(m_newRole);
                m_newRole = null;
            }
            if (m_wingObj != null)
            {
                m_wingObj = null;
            }
        }
    }
    public void AssembleFBX(GameObject root, string strModel, string strEffect)
    {
        string resName = string.Empty;
        resName = ResourceDefine.ObjectPath + strModel;
        // strModel and strEffect go in as trailing arguments and come back as args[0] and args[1]
        // in the completion callback.
        ResourceManager.LoadModel(resName, strModel, OnLoadShopUIMainModeComplete, false, strModel, strEffect);
    }
    private void OnLoadShopUIMainModeComplete(GameObject go, params object[] args)
    {
        // Both pass-through arguments must be present; otherwise the loaded object is ignored.
        if (args != null && args.Length >= 2)
        {
            string modelRes = args[0] as string;
            if (go != null && !string.IsNullOrEmpty(modelRes))
            {
                m_newRole = go;
                m_newRole.name = ChooseRolePanel.FBX;

                // Kept hidden until SetModelPosRenderQ has placed it, so it never shows at an
                // unplaced position.
                GameObjectUtils.SetActive(m_newRole, false);

                string[] strWingshowid = GameConfigManager.GetConfigDataById("ShopUiMain_FaBaoId").Split(',');
                // The wing config must hold exactly five comma-separated ids; with any other count
                // no wing is loaded and the model stays hidden.
                if (strWingshowid.Length != 5)
                {
                    return;
                }
                // Job numbers are one-based: with "a,b,c,d,e" and job 3, index 2 gives "c".
                string id = strWingshowid[tempForJobNo - 1];

                VarStore varStore = VarStore.CreateVarStore();
                varStore.PushParams(id);
                // The id travels in a VarStore that AssembleWing must collect on every path.
                AsyncTrigger.CreateFrameTrigger(1, AssembleWing, varStore);
            }
        }
    }

    public void AssembleWing(VarStore objArgs)
    {
        // The view may have been closed since the trigger was created; the store is still
        // collected before leaving.
        if (!GUIManager.HasView<ShopUIMain>())
        {
            objArgs.Collect();
            return;
        }
        if (objArgs == null || objArgs.GetParamsCount() < 1)
        {
            objArgs.Collect();
            return;
        }

        string id = objArgs[0] as string;
        objArgs.Collect();

        if (!string.IsNullOrEmpty(id))
        {
            if (!isDestory)
            {
                string wingathName = ResourceDefine.WeaponPath + id;
                // Each wing is a fresh instance of the loaded asset, and the loaded asset is
                // unloaded at the end of the callback whether or not it was found.
                ResourceManager.LoadAsset(wingathName, (store)=>
                {
                    GameObject go = store[0] as GameObject;
                    if (go != null)
                    {
                        m_wingObj = UnityEngine.Object.Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
                        if (m_newRole != null && m_wingObj != null)
                        {
                            Slot slot = Slot.Shoulders;
                            // The wing goes on the shoulder slot of the current model, and
                            // placement runs afterwards so SetModelPos can move the wing through
                            // its new parent.
                            AssemblerControl.AttachmentPointObj(slot, m_newRole, m_wingObj);
                        }
                        SetModelPosRenderQ(mModelParent);
                    }
                    else
                    {
                        m_wingObj = null;
                    }
                    ResourceManager.UnloadAsset(store);
                });
            }
            else
            {
                if (m_newRole != null)
                {
                    CacheObjects.DestoryObject(m_newRole);
                    m_newRole = null;
                }
                if (m_wingObj != null)
                {
                    m_wingObj = null;
                }
                // When the view was destroyed, the model is destroyed and the timer named by
                // timeManStr is removed instead of loading the wing.
                TimerManager.DestroyTimer(timeManStr);
            }
        }
    }

    private void SetModelPosRenderQ(GameObject root)
    {
        if(m_newRole == null)
        {
            return;
        }
       
        Vector3 screenPos = Vector3.zero;
        screenPos.x = 0f;
        screenPos.y = 0f;
        // Default parent depth; SetPos overwrites it when a placement row exists for this job and
        // sex.
        screenPos.z = -232f;

        mModelParent.transform.localPosition = screenPos;
        m_newRole.transform.parent = root.transform;

        UtilTools.ChangeShader(m_newRole);
        // The light constant is set to 2 here and reset to -1 in OnHide.
        Instance.Get<LightShaderConst>().SetLightConst(2);
        // The wing's parent transform is positioned and scaled, not the wing itself.
        Transform fWingTrans = m_wingObj.transform.parent;

        ModelInfo info = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
        // Both default to 0 when the player's model info is missing; then no placement row is
        // expected to match and no WeaponHide is added.
        int sex = 0, job = 0;
        if (info != null)
        {
            sex = info.iSex;
            job = info.iJob;
        }
        UtilTools.SetLayer(m_newRole, LayerMask.NameToLayer("UIEffect"));
        UtilTools.SetModelEffectRenderQueneByUI(m_newRole, 5);
        SetPos(fWingTrans, sex);
        // Shown only after layer, render queue and placement are applied.
        GameObjectUtils.SetActive(m_newRole, true);
        // WeaponHide is added only for job 1 with sex 2, and only once per model.
        if (job == 1 && sex == 2 && m_newRole.GetComponent<WeaponHide>() == null)
        {
            m_newRole.AddComponent<WeaponHide>();
        }
        if (mSpinWithMouse != null)
        {
            mSpinWithMouse.target = m_newRole.transform;
            mSpinWithMouse.speed = 1f;
        }
    }
    private void SetObjLocalPos(Transform transf, float x, float y, float z)
    {
        Vector3 screenPos = Vector3.zero;
        screenPos.x = x;
        screenPos.y = y;
        screenPos.z = z;
        transf.localPosition = screenPos;
    }
    private void SetObjLocalRotation(Transform transf, float x, float y, float z)
    {
        transf.localRotation = Quaternion.Euler(x, y, z);
    }
    private void SetObjTransformLocalScale(Transform transf, float x, float y, float z)
    {
        Vector3 screenPos = Vector3.zero;
        screenPos.x = x;
        screenPos.y = y;
        screenPos.z = z;
        transf.localScale = screenPos;
    }
    private void SetModelPos(Transform fWingTrans, ShouchongmodelDataVo posInfo)
    {
        // Applies one config row: parent depth, then role position, Y rotation and uniform scale,
        // then the same three for the wing parent.
        MODEL_Z = posInfo.depthZ;
        SetObjLocalPos(mModelParent.transform, 0, 0, posInfo.parentetZ);
        SetObjLocalPos(m_newRole.transform, posInfo.rolePosX, posInfo.rolePosY, posInfo.rolePosZ);
        SetObjLocalRotation(m_newRole.transform, 0, posInfo.roleRotateY, 0);
        SetObjTransformLocalScale(m_newRole.transform, posInfo.roleScale, posInfo.roleScale, posInfo.roleScale);
        SetObjLocalPos(fWingTrans, posInfo.fabaoPosX, posInfo.fabaoPosY, posInfo.fabaoPosZ);
        SetObjLocalRotation(fWingTrans, 0, posInfo.fabaoRotateY, 0);
        SetObjTransformLocalScale(fWingTrans, posInfo.fabaoScale, posInfo.fabaoScale, posInfo.fabaoScale);
    }
    private void SetPos(Transform wingParenTransform, int roleSex)
    {
        // When no row matches, nothing is moved and the defaults from SetModelPosRenderQ stay.
        ShouchongmodelDataVo modelData = GetShouchongData(tempForJobNo, roleSex);
        if (modelData != null)
        {
            SetModelPos(wingParenTransform, modelData);
        }
    }



    public override void OnHide()
    {
        // Undoes the light constant set in SetModelPosRenderQ.
        Instance.Get<LightShaderConst>().SetLightConst(-1);
        if (m_back != null)
        {
            // Both background materials are handed back to the cache on hide.
            CacheObjects.PopCache(m_back.material);
        }
        if (m_role != null)
        {
            CacheObjects.PopCache(m_role.material);
        }
        if (m_newRole != null)
        {
            CacheObjects.DestoryObject(m_newRole);
            m_newRole = null;
        }
        if (m_wingObj != null)
        {
            m_wingObj = null;
        }
    }

    public override void OnDestroy()
    {
        // Raised first so async model and wing callbacks that are still pending tear down instead
        // of building.
        isDestory = true;
        m_btnShop = null;
        if (rewardGrid != null)
        {
            rewardGrid.ClearCustomGrid();
            rewardGrid = null;
        }
        m_backbtn = null;
        if (mFirstChargeList != null)
        {
            mFirstChargeList.Clear();
            mFirstChargeList = null;
        }
        if (m_back != null)
            m_back.material = null;
    }
    public class FristRechageItem : Item
    {
        /// <summary>
        /// Item id from the gift string; the grid selection uses it with quality to look up tip
        /// info.
        /// </summary>
        public string Id;     //id
        public string ItemNum;
    }
    private string mstrUpFlower = string.Empty;
    private string mstrUpRole = string.Empty;
    private List<object> mFirstChargeList = new List<object>();
    public void OnSelectRewardGridItem(int iSelectIndex, bool active, bool select)
    {
        // Only a selection event with both flags true opens the item panel.
        if (!active || !select)
            return;
        FristRechageItem cell = rewardGrid.GetSelected() as FristRechageItem;
        if (cell != null)
        {
            // For equipment, quality holds the gift string's second value; for other items it
            // holds the config colour level.
            PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(cell.Id, cell.quality);
            if (packItemInfo != null)
            {
                AwardPanel.ClickItem(packItemInfo);
            }
        }
    }
    private void GetPayRuleInfo()
    {
        if (VIPItemDataManager.mVIPItemData.Count <= 0)
        {
            LogSystem.LogWarning("------------------GetPayRuleInfo     vip_item.xml is not load");
            return;
        }
        CRoleObject role = ObjectManager.mRole;
        string vipdatalist = string.Empty;

        mFirstChargeList.Clear();
        string[] strVIPItem;
        // This local shadows the field and is read fresh from the player's model.
        int tempForJobNo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iJob;
        if (role != null)
        {
            PaymentConfigData data = PaymentManager.Platform.GetPaymentDataById("-1");
            if (data != null)
            {
                string strGift = data.Gift;
                // The gift of payment entry "-1" is looked up for this job; an empty result leaves
                // the list empty.
                if (ShopUIPanel.QueryVIPItemDataById(strGift, tempForJobNo) != string.Empty)
                {
                    vipdatalist = ShopUIPanel.QueryVIPItemDataById(strGift, tempForJobNo);
                    // Splitting on both separators flattens the pairs: "A:2,B:3" becomes A, 2, B,
                    // 3, so four entries give two items, and i = 1 reads id "B" and value "3".
                    // With an odd count, the last entry is left out by the integer division.
                    strVIPItem = vipdatalist.Split(',', ':');
                    for (int i = 0; i < strVIPItem.Length / 2; i++)
                    {
                        FristRechageItem itemfristrechag = new FristRechageItem();

                        itemfristrechag.Id = strVIPItem[i * 2];
                        ItemInfo itemDataInConfig = UtilsProp.GetItemInfo(itemfristrechag.Id, 0);
                        if (itemDataInConfig != null)
                        {
                            itemfristrechag.itemId = itemfristrechag.Id;
                            // Ids containing "Equip" use the second value as quality; others use
                            // it as stack count and take quality from config.
                            if (itemfristrechag.Id.Contains("Equip"))
                            {
                                itemfristrechag.quality = UtilTools.IntParse(strVIPItem[i * 2 + 1], -1);
                            }
                            else
                            {
                                itemfristrechag.stackNumber = UtilTools.IntParse(strVIPItem[i * 2 + 1], -1);
                                itemfristrechag.quality = itemDataInConfig.iColorLevel;
                            }

                            itemfristrechag.iconPath = UtilsProp.GetItemIconPath(itemDataInConfig);
                        }
                        // An item is added even when its id is not found in config, with only Id
                        // set.
                        mFirstChargeList.Add(itemfristrechag);
                    }
                }
            }
        }
        // The grid is only rebuilt when at least one item was produced.
        if (mFirstChargeList.Count > 0)
        {
            rewardGrid.ClearCustomGrid();
            rewardGrid.AddCustomDataList(mFirstChargeList);
        }
    }
    public void OnGridRewardChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        FristRechageItem itemfristrechag = item.oData as FristRechageItem;
        // The item is drawn into the cell's GameSlot child; cells without it stay blank.
        Transform go = item.transform.FindChild("GameSlot");
        if (go != null)
        {
            ItemObjectShow.SingleItemShow(itemfristrechag, go);
        }
    }
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_backbtn.gameObject)
        {
            Hiding();
        }
        else if (sender == m_btnShop.gameObject)
        {
            // Opens the shop panel only when it is not already open.
            if (!GUIManager.HasView<ShopUIPanel>())
            {
                GUIManager.ShowView<ShopUIPanel>();
            }
        }
    }
    public static ShouchongmodelDataVo GetShouchongData(int fjob, int fsex)
    {
        // Linear scan returning the first row whose Job and Sex both match, or null when the list
        // or a match is missing.
        ShouchongmodelDataList m_list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_shouchongmodel) as ShouchongmodelDataList;
        if (m_list != null)
        {
            ShouchongmodelDataVo[] temp = m_list.list;
            if (temp != null)
            {
                for (int i = 0; i < temp.Length; i++)
                {
                    if (temp[i].Job == fjob && temp[i].Sex == fsex)
                    {
                        return temp[i];
                    }
                }
            }
        }
        return null;
    }

    private GameObject mModelParent;
    private GameObject m_newRole;
    private GameObject m_wingObj;
    private SpinWithMouse mSpinWithMouse;
    private string UI_shouchongstar = "UI_shouchongstar";
    private string UI_youxiaguangyun = "UI_youxiaguangyun";
    private string UI_xing = "UI_xing";
    private string UI_shouchong_02 = "UI_shouchong_02";
    /// <summary>
    /// Timer name removed by AssembleWing when the view has been destroyed.
    /// </summary>
    string timeManStr = "ShopUIMain_Mode";
}
