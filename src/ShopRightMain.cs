/*
 * Runs the VIP reward panel. OnCreate requests the background and job texture and the vip_rule and
 * vip_right configs, and OnStart binds the widgets and the reward grid. OnShow spawns three UI
 * effects, reads the exchange rate, binds the VipLevel and TotalPay callbacks and starts loading
 * the character model. Each property change redraws the next level's rewards, cost and right
 * labels. The model is built in async steps: model load, a one-frame trigger, AssembleWing, the
 * wing asset load, then SetModelPosRenderQ. The isDestory flag set in OnDestroy turns the later
 * steps into teardown.
 */
using SysUtils;
using System;
using System.Collections.Generic;
using UnityEngine;
public class ShopRightMain : IView
{
    /// <summary>
    /// Row data for the reward grid: Id holds the config id taken from the gift string, and bEffect
    /// switches on the row's SoulEffect child in SetEffect.
    /// </summary>
    public class FristRechageItem : Item
    {
        public string Id;

        public string ItemNum;

        public bool bEffect;
    }

    /// <summary>
    /// Set only in OnDestroy; UpdateSelectRoleModel and AssembleWing check it so that they tear the
    /// model down instead of loading a new one.
    /// </summary>
    private bool isDestory;

    /// <summary>
    /// Texture paths that OnTextureLoaded compares against to decide which widget gets the loaded
    /// material.
    /// </summary>
    private string mstrUpFlower = string.Empty;

    private string mstrUpRole = string.Empty;

    private UITexture m_back;

    private UITexture m_role;

    private UIButton m_btnShop;

    private UIGrid m_VipLiBaoGrid;

    private UIButton m_backbtn;

    private List<object> mFirstChargeList = new List<object>();

    private UILabel m_labMoneyCost;

    private UINumLabel m_labvaule;

    /// <summary>
    /// The role's job; it picks the role texture, the model to load, the fabao id (at index job -
    /// 1) and the shouchong layout data.
    /// </summary>
    private int tempForJobNo;

    private string UI_shouchongstar = "UI_shouchongstar";

    private string UI_youxiaguangyun = "UI_youxiaguangyun";

    private string UI_xing = "UI_xing";

    private GameObject mModelParent;

    private GameObject m_newRole;

    private GameObject m_wingObj;

    private SpinWithMouse mSpinWithMouse;

    /// <summary>
    /// Name of the timer that AssembleWing's teardown branch destroys.
    /// </summary>
    private string timeManStr = "ShopRightMain_Mode";

    /// <summary>
    /// The three right labels; RefBooldSkillInfoAndVipRightInfo hides them all and then shows one
    /// per comma-separated right.
    /// </summary>
    private UILabel[] mItem = new UILabel[3];

    /// <summary>
    /// Latest TotalPay value, stored by OnRoleTotalPayChanged.
    /// </summary>
    private int tempTotalNum;

    /// <summary>
    /// Latest VipLevel value; the display works on this level plus one.
    /// </summary>
    private int m_vipRightIndex;

    private string strVipRule = string.Concat(new object[]
	{
		ResourceDefine.XMLPath, 
		"vip_rule"
	});

    private string strVipRight = string.Concat(new object[]
	{
		ResourceDefine.XMLPath, 
		"vip_right"
	});

    private VIPRightDataManager mVIPRightDataManager = new VIPRightDataManager();

    private List<object> m_VipLiBaoList = new List<object>();

    /// <summary>
    /// Multiplier taken from payment config "-2" in GetPayRuleInfo; it stays 1 when that config is
    /// missing.
    /// </summary>
    private int ExChangeRate = 1;

    public ShopRightMain()
        : base("ShopRightMain")
    {
        this.bBlur = true;
        this.isHideMainView = true;
        this.uiFlag = 3;
        this.mstrUpFlower = UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.UITexPath, 
			"BackGrounds/ShopBG2"
		});
        // tempForJobNo is still 0 here, so OnCreate builds this path again with the player's job
        // before the texture is requested.
        this.mstrUpRole = UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.UITexPath, 
			"BackGrounds/" + this.tempForJobNo.ToString()
		});
        this.bEarlyZ = true;
        Vector3 size = Vector3.zero;
        size.x = 830f;
        size.y = 530f;
        this.maskSize = size;
        this.bAdaptUIZ = true;
        this.MODEL_Z = 700f;
        this.isPop = true;
    }

    /// <summary>
    /// store[0] holds the requested path and store[1] the material. The material goes to whichever
    /// widget's path matches, and that widget must already be set by OnStart, otherwise the
    /// material is not applied.
    /// </summary>
    public override void OnTextureLoaded(VarStore store)
    {
        string texturePath = store[0] as string;
        Material material = store[1] as Material;
        store.Collect();
        if (material == null || string.IsNullOrEmpty(texturePath))
        {
            return;
        }
        if (this.m_back != null && texturePath.Equals(this.mstrUpFlower))
        {
            this.m_back.material = material;
        }
        if (this.m_role != null && texturePath.Equals(this.mstrUpRole))
        {
            this.m_role.material = material;
        }
    }

    public override void OnCreate(object arge)
    {
        // ObjectManager.mRole and its model info are dereferenced without checks, so both must
        // exist when the view is created.
        this.tempForJobNo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iJob;
        this.mstrUpRole = UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.UITexPath, 
			"BackGrounds/" + this.tempForJobNo.ToString()
		});
        // All four requests are async; their results come back through OnTextureLoaded and
        // OnConfigLoaded, matched by path.
        base.SetTexture(this.mstrUpFlower);
        base.SetTexture(this.mstrUpRole);
        base.SetConfig(this.strVipRule);
        base.SetConfig(this.strVipRight);
    }

    public override void OnStart()
    {
        this.m_back = base.GetChild<UITexture>("back");
        this.m_role = base.GetChild<UITexture>("role");
        this.m_btnShop = base.GetChild<UIButton>("FunBtn1");
        this.m_labMoneyCost = base.GetChild<UILabel>("moneyCost");
        this.m_labvaule = base.GetChild<UINumLabel>("price");
        this.m_VipLiBaoGrid = base.GetChild<UIGrid>("RewardView/Grid");
        this.m_VipLiBaoGrid.enabled = true;
        this.m_VipLiBaoGrid.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.OnGridRewardChange));
        this.m_VipLiBaoGrid.SelectItem = new UIGrid.OnSelectEvent(this.OnSelectRewardGridItem);
        this.m_VipLiBaoGrid.StartCustom();
        this.mModelParent = base.GetChild("RoleModel");
        this.m_backbtn = base.GetChild<UIButton>("backbtn");
        this.mItem[0] = base.GetChild<UILabel>("GameObject/Label0");
        this.mItem[1] = base.GetChild<UILabel>("GameObject/Label1");
        this.mItem[2] = base.GetChild<UILabel>("GameObject/Label2");
        // The SpinWithMouse on the ModelTexture child later gets the loaded role as its target in
        // SetModelPosRenderQ.
        Transform modelTexture = this.mModelParent.transform.FindChild("ModelTexture");
        this.mSpinWithMouse = modelTexture.GetComponent<SpinWithMouse>();
        this.tempForJobNo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iJob;
    }

    public override void OnShow()
    {
        base.OnShow();
        Vector3 effectScale = Vector3.zero;
        Vector3 effectPos = Vector3.zero;
        effectScale.x = 0.7f;
        effectScale.y = 0.7f;
        effectScale.z = 0.7f;
        effectPos.x = -164f;
        effectPos.y = 36f;
        effectPos.z = 0f;
        Transform parent = base.m_UIPrefab.transform;
        // All three effects are parented to the prefab root, each at its own scale and local
        // offset.
        UtilTools.InstantiateUIEffect(parent, this.UI_shouchongstar, effectScale, effectPos, 1, null);
        effectScale.x = 1f;
        effectScale.y = 1f;
        effectScale.z = 1f;
        effectPos.x = 213.7f;
        effectPos.y = -52.1f;
        effectPos.z = 0f;
        parent = base.m_UIPrefab.transform;
        UtilTools.InstantiateUIEffect(parent, this.UI_youxiaguangyun, effectScale, effectPos, 2, null);
        effectScale.x = 1f;
        effectScale.y = 1f;
        effectScale.z = 1f;
        effectPos.x = 184f;
        effectPos.y = 21f;
        effectPos.z = 0f;
        parent = base.m_UIPrefab.transform;
        UtilTools.InstantiateUIEffect(parent, this.UI_xing, effectScale, effectPos, 3, null);
        effectScale.x = 1f;
        effectScale.y = 1f;
        effectScale.z = 1f;
        effectPos.x = 0f;
        effectPos.y = 15f;
        effectPos.z = 0f;
        // Reading the exchange rate before OnRoleEnter binds the properties means ExChangeRate is
        // set before any property callback computes the ingot cost.
        this.GetPayRuleInfo();
        this.OnRoleEnter();
        this.UpdateSelectRoleModel();
    }

    /// <summary>
    /// This overload only runs the base show, with no effects, property bindings or model load.
    /// </summary>
    public override void OnShow(object arg)
    {
        base.OnShow();
    }

    /// <summary>
    /// Destroys any earlier model, then loads the model for tempForJobNo paired with the role's own
    /// sex; when the view is destroyed, it only clears the role and wing references.
    /// </summary>
    private void UpdateSelectRoleModel()
    {
        if (this.m_newRole != null)
        {
            CacheObjects.DestoryObject(this.m_newRole);
        }
        if (!this.isDestory)
        {
            int iSex = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iSex;
            ModelInfo modelInfo = RoleConfigManager.GetModelInfo(this.tempForJobNo, iSex);
            if (modelInfo != null)
            {
                this.AssembleFBX(this.mModelParent, modelInfo.strDialogueModelID, modelInfo.strHighEffect);
            }
        }
        else
        {
            if (this.m_newRole != null)
            {
                CacheObjects.DestoryObject(this.m_newRole);
                this.m_newRole = null;
            }
            if (this.m_wingObj != null)
            {
                this.m_wingObj = null;
            }
        }
    }

    public void AssembleFBX(GameObject root, string strModel, string strEffect)
    {
        string resPath = string.Empty;
        resPath = ResourceDefine.ObjectPath + strModel;
        // The object array travels to OnLoadShopRightMainModeComplete as args, which needs at
        // least two entries and reads the model name from the first.
        ResourceManager.LoadModel(resPath, strModel, new ResourceManager.ModelCallBackArgs(this.OnLoadShopRightMainModeComplete), false, new object[]
		{
			strModel,
			strEffect
		});
    }

    private void OnLoadShopRightMainModeComplete(GameObject go, params object[] args)
    {
        if (args == null || args.Length < 2)
        {
            return;
        }
        string modelName = args[0] as string;
        if (go == null || string.IsNullOrEmpty(modelName))
        {
            return;
        }
        // The model is kept inactive until SetModelPosRenderQ has positioned it.
        this.m_newRole = go;
        this.m_newRole.name = ChooseRolePanel.FBX;
        GameObjectUtils.SetActive(this.m_newRole, false);
        string configDataById = GameConfigManager.GetConfigDataById("ShopUiMain_FaBaoId");
        // The config is a comma-separated list of exactly five fabao ids, one per job 1 to 5; job
        // 3 takes index 2. Any other count stops here, and the model stays inactive.
        string[] faBaoIds = configDataById.Split(new char[]
		{
			','
		});
        if (faBaoIds.Length != 5)
        {
            return;
        }
        string faBaoId = faBaoIds[this.tempForJobNo - 1];
        VarStore varStore = VarStore.CreateVarStore();
        varStore.PushParams(faBaoId);
        // The wing load is deferred by one frame, and the fabao id is carried in a VarStore.
        AsyncTrigger.CreateFrameTrigger(1, new AsyncTrigger.OnTrigger(this.AssembleWing), varStore);
    }

    public void AssembleWing(VarStore objArgs)
    {
        // The view may have closed during that frame, in which case nothing is loaded.
        if (!GUIManager.HasView<ShopRightMain>())
        {
            return;
        }
        if (objArgs == null || objArgs.GetParamsCount() < 1)
        {
            objArgs.Collect();
            return;
        }
        string faBaoId = objArgs[0] as string;
        objArgs.Collect();
        if (string.IsNullOrEmpty(faBaoId))
        {
            return;
        }
        if (!this.isDestory)
        {
            string resPath = UtilTools.StringBuilder(new object[]
			{
				ResourceDefine.WeaponPath, 
				faBaoId
			});
            // The async callback instantiates the wing, attaches it to the role's Shoulders slot
            // and then lays out both models; the asset store is unloaded afterwards in either
            // case.
            ResourceManager.LoadAsset(resPath, delegate(VarStore store)
            {
                GameObject wingPrefab = store[0] as GameObject;
                if (wingPrefab != null)
                {
                    this.m_wingObj = CacheObjects.Instantiate(wingPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                    if (this.m_newRole != null && this.m_wingObj != null)
                    {
                        Slot po = Slot.Shoulders;
                        AssemblerControl.AttachmentPointObj(po, this.m_newRole, this.m_wingObj);
                    }
                    this.SetModelPosRenderQ(this.mModelParent);
                }
                else
                {
                    this.m_wingObj = null;
                }
                ResourceManager.UnloadAsset(store);
            }, null);
        }
        else
        {
            // Teardown branch for a destroyed view: the role is destroyed, the wing reference is
            // dropped and the named timer is removed.
            if (this.m_newRole != null)
            {
                CacheObjects.DestoryObject(this.m_newRole);
                this.m_newRole = null;
            }
            if (this.m_wingObj != null)
            {
                this.m_wingObj = null;
            }
            TimerManager.DestroyTimer(this.timeManStr);
        }
    }

    /// <summary>
    /// Moves the parent to z -232, reparents the role under root, swaps its shader, sets light
    /// const 2 (OnHide resets it to -1), puts the role on the UIEffect layer with a UI render
    /// queue, applies the job/sex layout and only then activates it.
    /// </summary>
    private void SetModelPosRenderQ(GameObject root)
    {
        if (this.m_newRole == null)
        {
            return;
        }
        Vector3 modelPos = Vector3.zero;
        modelPos.x = 0f;
        // 0 times 10 is 0, so y stays 0.
        modelPos.y = 0f * 10f;
        modelPos.z = -232f;
        this.mModelParent.transform.localPosition = modelPos;
        this.m_newRole.transform.parent = root.transform;
        UtilTools.ChangeShader(this.m_newRole);
        Instance.Get<LightShaderConst>().SetLightConst(2);
        // The wing's parent transform is the one that SetPos positions, rotates and scales as the
        // fabao.
        Transform parent = this.m_wingObj.transform.parent;
        ModelInfo modelInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
        int roleSex = 0;
        int roleJob = 0;
        if (modelInfo != null)
        {
            roleSex = modelInfo.iSex;
            roleJob = modelInfo.iJob;
        }
        UtilTools.SetLayer(this.m_newRole, LayerMask.NameToLayer("UIEffect"));
        UtilTools.SetModelEffectRenderQueneByUI(this.m_newRole, 5);
        this.SetPos(parent, roleSex);
        GameObjectUtils.SetActive(this.m_newRole, true);
        // WeaponHide is added only for job 1 with sex 2, and only when the model doesn't already
        // have one.
        if (roleJob == 1 && roleSex == 2 && this.m_newRole.GetComponent<WeaponHide>() == null)
        {
            this.m_newRole.AddComponent<WeaponHide>();
        }
        if (this.mSpinWithMouse != null)
        {
            this.mSpinWithMouse.target = this.m_newRole.transform;
            this.mSpinWithMouse.speed = 1f;
        }
    }

    private void SetObjLocalPos(Transform transf, float x, float y, float z)
    {
        Vector3 localPos = Vector3.zero;
        localPos.x = x;
        localPos.y = y;
        localPos.z = z;
        transf.localPosition = localPos;
    }

    private void SetObjLocalRotation(Transform transf, float x, float y, float z)
    {
        transf.localRotation = Quaternion.Euler(x, y, z);
    }

    private void SetObjTransformLocalScale(Transform transf, float x, float y, float z)
    {
        Vector3 localScale = Vector3.zero;
        localScale.x = x;
        localScale.y = y;
        localScale.z = z;
        transf.localScale = localScale;
    }

    /// <summary>
    /// Applies one layout record: depthZ becomes MODEL_Z, parentetZ sets the parent's z, and the
    /// role and the fabao each get a position, a y rotation and a uniform scale.
    /// </summary>
    private void SetModelPos(Transform fWingTrans, ShouchongmodelDataVo posInfo)
    {
        this.MODEL_Z = posInfo.depthZ;
        this.SetObjLocalPos(this.mModelParent.transform, 0f, 0f, posInfo.parentetZ);
        this.SetObjLocalPos(this.m_newRole.transform, posInfo.rolePosX, posInfo.rolePosY, posInfo.rolePosZ);
        this.SetObjLocalRotation(this.m_newRole.transform, 0f, posInfo.roleRotateY, 0f);
        this.SetObjTransformLocalScale(this.m_newRole.transform, posInfo.roleScale, posInfo.roleScale, posInfo.roleScale);
        this.SetObjLocalPos(fWingTrans, posInfo.fabaoPosX, posInfo.fabaoPosY, posInfo.fabaoPosZ);
        this.SetObjLocalRotation(fWingTrans, 0f, posInfo.fabaoRotateY, 0f);
        this.SetObjTransformLocalScale(fWingTrans, posInfo.fabaoScale, posInfo.fabaoScale, posInfo.fabaoScale);
    }

    private void SetPos(Transform wingParenTransform, int roleSex)
    {
        // Layout data is looked up per job and sex; when there is none, the transforms keep
        // whatever values they already had.
        ShouchongmodelDataVo shouchongData = ShopUIMain.GetShouchongData(this.tempForJobNo, roleSex);
        if (shouchongData != null)
        {
            this.SetModelPos(wingParenTransform, shouchongData);
        }
    }

    /// <summary>
    /// Restores the light const, releases both texture materials from the cache, destroys the role
    /// model and drops the wing reference.
    /// </summary>
    public override void OnHide()
    {
        Instance.Get<LightShaderConst>().SetLightConst(-1);
        if (this.m_back != null)
        {
            CacheObjects.PopCache(this.m_back.material);
        }
        if (this.m_role != null)
        {
            CacheObjects.PopCache(this.m_role.material);
        }
        if (this.m_newRole != null)
        {
            CacheObjects.DestoryObject(this.m_newRole);
            this.m_newRole = null;
        }
        if (this.m_wingObj != null)
        {
            this.m_wingObj = null;
        }
    }

    /// <summary>
    /// isDestory is set first so that a later AssembleWing or UpdateSelectRoleModel call tears the
    /// model down instead of loading it.
    /// </summary>
    public override void OnDestroy()
    {
        this.isDestory = true;
        this.m_btnShop = null;
        if (this.m_VipLiBaoGrid != null)
        {
            this.m_VipLiBaoGrid.ClearCustomGrid();
            this.m_VipLiBaoGrid = null;
        }
        this.m_backbtn = null;
        if (this.mFirstChargeList != null)
        {
            this.mFirstChargeList.Clear();
            this.mFirstChargeList = null;
        }
        if (this.m_back != null)
        {
            this.m_back.material = null;
        }
    }

    public void OnSelectRewardGridItem(int iSelectIndex, bool active, bool select)
    {
        if (!active || !select)
        {
            return;
        }
        // The tip uses the row's quality as the second argument: for Equip and Fuwen ids that
        // field holds the config amount, and for others it holds the item's colour level.
        ShopRightMain.FristRechageItem fristRechageItem = this.m_VipLiBaoGrid.GetSelected() as ShopRightMain.FristRechageItem;
        if (fristRechageItem != null)
        {
            PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(fristRechageItem.Id, fristRechageItem.quality);
            if (itemInfo != null)
            {
                AwardPanel.ClickItem(itemInfo);
            }
        }
    }

    public void OnRoleEnter()
    {
        if (ObjectManager.mRole != null)
        {
            // Both callbacks end in RefPayRuleInfo; OnSceneExit unbinds them using new delegates
            // for the same methods, which compare equal to the bound ones.
            BindPropManager.BindProp(ObjectManager.mRole, "VipLevel", new BindCallBackDelelage(this.OnRoleVIVLvChanged), true);
            BindPropManager.BindProp(ObjectManager.mRole, "TotalPay", new BindCallBackDelelage(this.OnRoleTotalPayChanged), true);
        }
    }

    public void OnSceneExit()
    {
        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "VipLevel", new BindCallBackDelelage(this.OnRoleVIVLvChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "TotalPay", new BindCallBackDelelage(this.OnRoleTotalPayChanged));
        }
    }

    private void OnRoleVIVLvChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        int vipLevel = 0;
        sceneObj.QueryPropInt("VipLevel", ref vipLevel);
        this.m_vipRightIndex = vipLevel;
        this.RefPayRuleInfo();
    }

    private void OnRoleTotalPayChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        int totalPay = 0;
        sceneObj.QueryPropInt("TotalPay", ref totalPay);
        this.tempTotalNum = totalPay;
        this.RefPayRuleInfo();
    }

    /// <summary>
    /// store[0] is the requested path and selects the parser; a null asset is ignored.
    /// </summary>
    public override void OnConfigLoaded(VarStore store)
    {
        string configPath = store[0] as string;
        TextAsset textAsset = store[1] as TextAsset;
        store.Collect();
        if (textAsset == null)
        {
            return;
        }
        if (configPath.Equals(this.strVipRule))
        {
            VIPRuleDataManager.ParseVIPRule(textAsset.bytes);
        }
        else if (configPath.Equals(this.strVipRight))
        {
            this.mVIPRightDataManager.ParseVIPRightData(textAsset.bytes);
        }
    }

    /// <summary>
    /// Does nothing until vip_rule has been parsed; after that, either property change redraws
    /// using the latest stored level and total pay.
    /// </summary>
    private void RefPayRuleInfo()
    {
        int count = VIPRuleDataManager.mVIPRuleData.Count;
        if (count <= 0)
        {
            return;
        }
        this.RefBooldSkillInfoAndVipRightInfo(this.m_vipRightIndex);
    }

    private void RefBooldSkillInfoAndVipRightInfo(int vipLevel)
    {
        if (VIPRuleDataManager.mVIPRuleData.Count < 1)
        {
            LogSystem.LogWarning(new object[]
			{
				"RefBooldSkillInfoAndVipRightInfo xml is null"
			});
            return;
        }
        // The panel shows the next level: current level 3 displays level 4, and a current level of
        // 12 or more returns before the grid or labels change.
        vipLevel++;
        if (vipLevel > 12)
        {
            return;
        }
        string vipItemId = string.Empty;
        string skillJob = string.Empty;
        this.m_VipLiBaoList.Clear();
        VipItemInfo vipGiftInfoById = PaymentManager.Platform.GetVipGiftInfoById(vipLevel);
        if (vipGiftInfoById != null)
        {
            vipItemId = vipGiftInfoById.ItemConfigID;
            ModelInfo modelInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
            // The job-specific reward string must be non-empty; otherwise the list stays empty and
            // vipItemId still drives the right labels below.
            if (modelInfo != null && ShopUIPanel.QueryVIPItemDataById(vipItemId, modelInfo.iJob) != string.Empty)
            {
                skillJob = ShopUIPanel.QueryVIPItemDataById(vipItemId, modelInfo.iJob);
                string skillId = ShopUIPanel.QueryVIPItemEffectById(vipItemId);
                // The string alternates id and amount, split on ',' and ':'; for "idA:2,idB:5" the
                // parts are idA, 2, idB, 5, giving two rows. A trailing odd token is dropped by
                // Length / 2.
                string[] itemPairs = skillJob.Split(new char[]
				{
					',',
					':'
				});
                for (int i = 0; i < itemPairs.Length / 2; i++)
                {
                    ShopRightMain.FristRechageItem item = new ShopRightMain.FristRechageItem();
                    item.Id = itemPairs[i * 2];
                    int amount = UtilTools.IntParse(itemPairs[i * 2 + 1], -1);
                    ItemInfo itemInfo = UtilsProp.GetItemInfo(item.Id, amount);
                    // A row whose ItemInfo lookup fails is still added, carrying only its Id.
                    if (itemInfo != null)
                    {
                        item.itemId = item.Id;
                        // The match is a substring test, so any skillId text containing the id
                        // turns the effect on.
                        if (!string.IsNullOrEmpty(skillId) && skillId.Contains(item.Id))
                        {
                            item.bEffect = true;
                        }
                        // Equip rows store the amount as quality; Fuwen rows do the same and
                        // always show the effect; other rows store the amount as stack size and
                        // use the item's colour level.
                        if (item.Id.Contains("Equip"))
                        {
                            item.quality = amount;
                        }
                        else if (item.Id.Contains("Fuwen"))
                        {
                            item.quality = amount;
                            item.itemId = item.Id;
                            item.bEffect = true;
                        }
                        else
                        {
                            item.stackNumber = amount;
                            item.quality = itemInfo.iColorLevel;
                        }
                        item.iconPath = UtilsProp.GetItemIconPath(itemInfo);
                    }
                    this.m_VipLiBaoList.Add(item);
                }
            }
        }
        // An empty list leaves the previous rows in the grid untouched.
        if (this.m_VipLiBaoList.Count > 0)
        {
            this.m_VipLiBaoGrid.ClearCustomGrid();
            this.m_VipLiBaoGrid.AddCustomDataList(this.m_VipLiBaoList);
        }
        int key = vipLevel;
        int unlockPay = 0;
        // UnlockPay comes from the next level's rule and stays 0 when that level has no entry.
        if (VIPRuleDataManager.mVIPRuleData.ContainsKey(key))
        {
            VIPRuleInfo vIPRuleInfo = VIPRuleDataManager.mVIPRuleData[key];
            if (vIPRuleInfo != null)
            {
                unlockPay = vIPRuleInfo.UnlockPay;
            }
        }
        // Cost is rate × (UnlockPay − TotalPay): with rate 10, unlock 600 and total 450, that
        // gives 6000 − 4500 = 1500. The result goes negative once TotalPay passes UnlockPay.
        int paidIngots = this.ExChangeRate * this.tempTotalNum;
        int unlockIngots = this.ExChangeRate * unlockPay;
        int ingotsToPay = unlockIngots - paidIngots;
        this.m_labMoneyCost.text = ingotsToPay.ToString();
        // vipItemId stays empty when there was no gift info for the level.
        if (VIPItemDataManager.mVIPItemData.ContainsKey(vipItemId))
        {
            VIPItemRewardInfo vIPItemRewardInfo = VIPItemDataManager.mVIPItemData[vipItemId];
            if (vIPItemRewardInfo != null)
            {
                if (vIPItemRewardInfo.right != string.Empty)
                {
                    string[] rights = vIPItemRewardInfo.right.Split(new char[]
					{
						','
					});
                    int rightCount = rights.Length;
                    if (rightCount > 0)
                    {
                        // All three labels are hidden, then the first rightCount are filled in:
                        // rights "a,b" show labels 0 and 1 and hide label 2. An empty right string
                        // leaves the labels as they were.
                        for (int j = 0; j < 3; j++)
                        {
                            this.mItem[j].gameObject.SetActive(false);
                        }
                        for (int k = 0; k < rightCount; k++)
                        {
                            this.mItem[k].text = TextManager.GetString(rights[k]);
                            this.mItem[k].gameObject.SetActive(true);
                        }
                    }
                }
                if (vIPItemRewardInfo.price != string.Empty)
                {
                    this.m_labvaule.WriteConstomNumText(vIPItemRewardInfo.price, "zdl", string.Empty);
                }
            }
        }
    }

    private void GetPayRuleInfo()
    {
        // A missing config keeps the previous ExChangeRate, which is 1 at first.
        PaymentConfigData paymentDataById = PaymentManager.Platform.GetPaymentDataById("-2");
        if (paymentDataById != null)
        {
            this.ExChangeRate = paymentDataById.ExChangeRate;
        }
    }

    /// <summary>
    /// Draws the row item into its GameSlot child, then switches SoulEffect according to bEffect.
    /// </summary>
    public void OnGridRewardChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        ShopRightMain.FristRechageItem fristRechageItem = item.oData as ShopRightMain.FristRechageItem;
        Transform gameSlot = item.transform.FindChild("GameSlot");
        if (gameSlot != null)
        {
            ItemObjectShow.SingleItemShow(fristRechageItem, gameSlot, 0, null, false, 0f, 0f);
        }
        this.SetEffect(item.transform, fristRechageItem.bEffect);
    }

    private void SetEffect(Transform slot, bool bShow)
    {
        Transform soulEffect = slot.FindChild("SoulEffect");
        if (soulEffect == null)
        {
            return;
        }
        // SetActive is called only when the state actually changes.
        if (soulEffect.gameObject.activeSelf != bShow)
        {
            soulEffect.gameObject.SetActive(bShow);
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == this.m_backbtn.gameObject)
        {
            this.Hiding();
            SceneMode mode = GameSceneManager.mode;
            // Outside the listed scene modes and team cross-server play, closing registers reply
            // handler 205 and sends the dynamic activity request with arguments 0 and 6.
            if (mode != SceneMode.CrossFight && mode != SceneMode.CrossGuild && mode != SceneMode.CVCWar && GameSceneManager.mode != SceneMode.MapMath && GameSceneManager.mode != SceneMode.TeamWork && !CrossServerMatchManager.bIsTeamCrossServer)
            {
                CustomSystem.RegistCustomCallback(205, new CustomSystem.OnCustom(ShopRightMain.OnRegistCallBack));
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, new object[]
				{
					0,
					6
				});
            }
        }
        else if (sender == this.m_btnShop.gameObject)
        {
            // Opens the shop panel only if it isn't already showing.
            if (!GUIManager.HasView<ShopUIPanel>())
            {
                GUIManager.ShowView<ShopUIPanel>();
            }
        }
    }

    public static void OnRegistCallBack(VarList args)
    {
        // The reply reads index 2 as a result code (0 means success) and index 3 as the activity
        // id (6 is the one sent); that read leaves index at 3, so after index++ the count is
        // read from index 4.
        int index = 2;
        int result = args.GetInt(index++);
        if (result == 0)
        {
            int activityId = args.GetInt(3);
            if (activityId == 6)
            {
                index++;
                int count = args.GetInt(index++);
                // The gift bag panel opens only for a positive count and only if it isn't already
                // showing.
                if (count > 0 && !GUIManager.HasView<LimitGiftBagPanel>())
                {
                    GUIManager.ShowView<LimitGiftBagPanel>();
                }
            }
        }
    }
}
