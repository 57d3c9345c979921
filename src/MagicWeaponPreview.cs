/*
 * Shows a popup that previews every equipment key listed for the current role's job, at the
 * configured maximum order and level, as one card per key. OnShow reads the job's key list,
 * resolves a skill id and model id for each key, and clones the ParentPart template under
 * Controller, spacing the cards 268 units apart. Each clone is wrapped by the nested DataManager,
 * which looks up its widgets once and then fills name, stage, level, model, skill icon, skill text
 * and both property blocks. The view keeps parallel lists of skill icons and descriptions so
 * OnClick can reveal only the description of the icon pressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicWeaponPreview : IView
{

    /// <summary>
    /// 魔兵预览（预览模型，技能，属性）
    /// </summary>

    const string NAME = "MagicWeaponPreview";

    #region 组件

    /// <summary>
    /// Receives every cloned card as a child, so the cards are positioned in its local space.
    /// </summary>
    private GameObject root;         //魔兵模型根节点
    /// <summary>
    /// Template that is cloned once per equipment key; it is never filled itself.
    /// </summary>
    private GameObject parent;       //魔兵模型父节点

    private UIButton closeBtn;

    #endregion

    #region 数据

    /// <summary>
    /// Rebuilt from scratch on every GetData call; position i is passed on as the 1-based slot i +
    /// 1.
    /// </summary>
    private List<string> propKeyList = new List<string>();  //魔兵propkey列表

    /// <summary>
    /// Filled in step with lblList inside InstantiateParentPart, so the same index names one card's
    /// icon and its description.
    /// </summary>
    private List<Transform> slots = new List<Transform>();   //魔兵技能icon列表
    private List<Transform> lblList = new List<Transform>(); //魔兵技能说明列表

    /// <summary>
    /// One entry per created card, walked in OnDestroy so each can drop its widget references.
    /// </summary>
    private List<DataManager> dataList = new List<DataManager>();  //数据管理列表

    #endregion

    /// <summary>
    /// Only sets the display flags inherited from IView; child lookups wait until OnStart.
    /// </summary>
    public MagicWeaponPreview()
        : base(NAME)
    {
        this.bBlur = true;
        this.isHideMainView = true;
        this.bEarlyZ = true;
        this.isPop = true;
        this.bAdaptUIZ = true;
    }

    public override void OnStart()
    {

        // Paths are relative to this view's own object, unlike the DataManager lookups, which pass
        // the card clone.
        this.closeBtn = GetChild<UIButton>("Bg/CloseBtn");

        this.root = GetChild("Controller");
        this.parent = GetChild("Controller/ParentPart");
    }

    public override void OnShow()
    {
        // The base call runs first, and cards are only built when a role exists; with no role the
        // view shows nothing beyond its static parts.
        base.OnShow();

        #region 角色信息检测

        if (null == ObjectManager.mRole)
            return;

        #endregion

        GetData();
    }

    //获取数据
    private void GetData()
    {
        // Without this clear, a second GetData would append the job's keys again and repeat the
        // 1-based slot numbers.
        propKeyList.Clear();

        int propCount = FaBaoConfigManager.CurrentJobEquips[ObjectManager.mRole.job].Count;
        for (int i = 0; i < propCount; i++)
        {
            propKeyList.Add(FaBaoConfigManager.CurrentJobEquips[ObjectManager.mRole.job][i]);
        }

        // Keys whose skill id comes back empty are skipped, but the loop index still advances, so
        // the remaining cards keep their slot numbers and positions.
        if (propKeyList.Count > 0)
        {
            for (int i = 0; i < propKeyList.Count; i++)
            {
                string faBaoSkillId = FaBaoConfigManager.GetFaBaoSkillID(propKeyList[i], i + 1,
                    FaBaoConfigManager.MaxOrder);
                if (!string.IsNullOrEmpty(faBaoSkillId))
                {
                    // An empty model string ends the whole method, not just this key, so no later
                    // cards are built.
                    string wingID = ObjectManager.mRole.mstrModel;
                    if (string.IsNullOrEmpty(wingID))
                        return;

                    string magicModelId = AssemblerControl.GetWingModel(wingID, propKeyList[i]);
                    // The equipment key goes in as the equipID argument and the skill id as the
                    // propKey argument, matching how DataManager uses them.
                    InstantiateParentPart(parent, magicModelId, propKeyList[i], faBaoSkillId,i);                   
                }
            }
        }
    }

    //实例父节点
    private void InstantiateParentPart(GameObject go, string magicModelId,string equipID,string propKey,int index)
    {
        if (go == null)
            return;

        // Each card is a fresh copy of the template, so the template object itself is never
        // changed.
        GameObject parent = Object.Instantiate(go) as GameObject;
        if (parent != null)
        {
            parent.transform.parent = root.transform;
            // Cards sit side by side: index 0 lands at x = -268, index 1 at 0, and index 2 at 268.
            parent.transform.localPosition = new Vector3(-268 + index*268, 0, 0);
            parent.transform.localScale = Vector3.one;
            parent.SetActive(true);

            DataManager dataManager = new DataManager(parent);
            if (dataManager != null)
            {
                // Icon and description are added together here, which keeps slots and lblList the
                // same length and in the same order.
                dataList.Add(dataManager);
                slots.Add(dataManager.skillTex.transform);    //魔兵技能按钮
                lblList.Add(dataManager.skillDes.transform);  //魔兵技能说明

                // Runs after the lists are filled, so the icon is already clickable even while the
                // model and background are still loading.
                dataManager.OnShowData(magicModelId, equipID, propKey, index);
            }
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Closing only destroys the view when GUIManager still reports it, so a repeated click
        // does nothing.
        if (sender == closeBtn.gameObject)
        {
            if (GUIManager.HasView<MagicWeaponPreview>())
                GUIManager.DestroyView<MagicWeaponPreview>();            
        }
        else if (slots.Contains(sender.transform))
        {
            // Every description is hidden first, so at most one stays visible after the click.
            for (int i = 0; i < lblList.Count; i++)
            {
                lblList[i].gameObject.SetActive(false);
            }
            // The icon's position in slots is the card index, which picks the matching description
            // in lblList.
            int index = slots.IndexOf(sender.transform);
            if (index != -1)
            {
                //重新选择
                lblList[index].gameObject.SetActive(true);
            }            
        }
        else
        {
            // A click on anything other than the close button or a skill icon hides all
            // descriptions.
            for (int i = 0; i < lblList.Count; i++)
            {
                lblList[i].gameObject.SetActive(false);
            }
        }
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnDestroy()
    {
        // The view's own references are cleared before each card's DataManager is told to release
        // its widgets.
        this.closeBtn = null;
        this.root = null;
        this.parent = null;

        //销毁资源
        for(int i=0;i<dataList.Count;i++)
        {
            dataList[i].OnDestroy();
        }

        base.OnDestroy();        
    }

    #region 数据管理
    /// <summary>
    /// Wraps one card clone; it finds the widgets once in Init, fills them in OnShowData, and nulls
    /// them in OnDestroy.
    /// </summary>
    class DataManager
    {
        GameObject m_prefab;

        Material mat;

        UITexture bgTex;
        UILabel magicName;
        UISprite stage;
        UINumLabel maxLv;
        
        GameObject modelParent;

        public UITexture skillTex;
        public UILabel skillDes;

        /// <summary>
        /// Fixed at four base-property labels and six added-property labels, matching the child
        /// paths looked up in Init.
        /// </summary>
        UILabel[] baseProp = new UILabel[4];
        List<UILabel> basePropList = new List<UILabel>(); 
        UILabel[] addProp = new UILabel[6];
        List<UILabel> addPropList = new List<UILabel>(); 

        public DataManager(GameObject go)
        {
            m_prefab = go;

            Init();
        }

        void Init()
        {
            // Every lookup is relative to the card clone, so each DataManager only touches its own
            // card.
            bgTex = MagicWeaponPreview.GetChild<UITexture>("BgTexture", m_prefab);
            magicName = MagicWeaponPreview.GetChild<UILabel>("Name", m_prefab);
            stage = MagicWeaponPreview.GetChild<UISprite>("Stage", m_prefab);
            maxLv = MagicWeaponPreview.GetChild<UINumLabel>("MaxLevel", m_prefab);
            modelParent = MagicWeaponPreview.GetChild("model", m_prefab);            
            skillTex = MagicWeaponPreview.GetChild<UITexture>("SkillInfoBtn", m_prefab);
            skillDes = MagicWeaponPreview.GetChild<UILabel>("MagicSkillDes", m_prefab);
            for (int i = 0; i < 4; i++)
            {
                // Looks up BasePropTitle/PropLabel0 through PropLabel3, numbered from zero.
                baseProp[i] = MagicWeaponPreview.GetChild<UILabel>("BasePropTitle/PropLabel" + i, m_prefab);
                basePropList.Add(baseProp[i]);
            }
            for (int j = 0; j < 6; j++)
            {
                // Looks up AddPropTitle/1_PropLabel through 6_PropLabel, numbered from one.
                addProp[j] = MagicWeaponPreview.GetChild<UILabel>("AddPropTitle/" + (j + 1) + "_PropLabel", m_prefab);
                addPropList.Add(addProp[j]);
            }
        }

        public void OnShowData(string magicModelId,string equipID,string propKey,int index)
        {
            // The model and background load asynchronously, so the text fields are usually filled
            // before the model appears.
            OnShowTitle(equipID);
            OnShowModel(magicModelId);
            OnShowSkillDes(equipID, propKey,index);
            OnShowBaseProp(equipID);
            OnShowAddProp(index);
        }

        //魔兵名称 等级 段位
        void OnShowTitle(string equipID)
        {
            if(magicName != null)
            {
                magicName.text = TextManager.GetNameString(equipID);
            }
            if(stage!=null)
            {
                // The sprite name is built from the maximum order, for example order 5 gives
                // "5_step".
                stage.spriteName = FaBaoConfigManager.MaxOrder + "_step";
            }
            if (maxLv != null)
            {
                // The displayed level is MaxLevel + 1, the same value passed as the level in
                // OnShowAddProp.
                maxLv.WriteConstomNumText((FaBaoConfigManager.MaxLevel + 1).ToString(), "lv", string.Empty);
            }
        }

        //模型
        void OnShowModel(string magicModelId)
        {
            if(bgTex!=null)
            {
                // The background material is assigned once it loads, and the loaded asset is
                // handed back to ResourceManager right after.
                ResourceManager.LoadAsset(ResourceDefine.UITexPath + "BackGrounds/baguatu", delegate(VarStore args)
                {
                    mat = args[0] as Material;
                    if (mat != null)
                    {
                        // Checked again inside the callback because OnDestroy may have cleared the
                        // reference before loading finished.
                        if (bgTex != null)
                            bgTex.material = mat;
                    }
                    ResourceManager.UnloadAsset(args);
                }, null);
            }

            if(modelParent!=null)
            {
                LoadMagicWeapon(modelParent, magicModelId);
            }
        }
        
        //技能
        void OnShowSkillDes(string equipID,string propKey,int index)
        {            
            //技能图标
            if(skillTex!=null)
            {
                // The first nine characters of the skill id select the wing skill entry that
                // supplies the icon path.
                string key = propKey.Substring(0, 9);
                SkillData.WingSkill skillData = SkillData.GetWingSkill(key);
                if (skillData != null)
                {
                    UtilTools.SetMainTexture(skillTex, ResourceDefine.WingSkillIconPath + skillData.path);
                }
            }

            //技能说明
            if (skillDes != null)
            {
                if (!string.IsNullOrEmpty(propKey))
                {
                    PropPack currentPack = PropManager.GetSkillDescPropPack(propKey);
                    if (currentPack != null)
                    {
                        // The description template is chosen by equipment key, 1-based slot, and
                        // maximum order, and is then filled by ShowSkillDes.
                        string attrDescription = FaBaoConfigManager.GetFaBaoSkillInfo(equipID, index + 1,
                            FaBaoConfigManager.MaxOrder).UIdes;

                        if (skillDes != null)
                        {
                            skillDes.text = ShowSkillDes(TextManager.GetUIString(attrDescription), currentPack,
                                index + 1, FaBaoConfigManager.MaxOrder);
                                // Each description starts hidden and is only shown through OnClick
                                // when its icon is pressed.
                                skillDes.gameObject.SetActive(false);
                        }
                    } 
                }
            }
        }

        //基础属性
        void OnShowBaseProp(string equipID)
        {
            if (basePropList.Count > 0)
            {
                OnShowBasePropValue(equipID, basePropList);
            }
        }
        //附加属性
        void OnShowAddProp(int index)
        {            
            if (addPropList.Count > 0)
            {
                // Added properties come from the package for this slot, at maximum order, at level
                // MaxLevel + 1, and for the role's job.
                OnShowMagicPropValue(index + 1, FaBaoConfigManager.MaxOrder, FaBaoConfigManager.MaxLevel + 1,
                    ObjectManager.mRole.job, addPropList);
            }
        }

        //显示模型
        void LoadMagicWeapon(GameObject modelParent, string modelID)
        {
            string filePath = UtilTools.StringBuilder(ResourceDefine.WeaponPath, modelID);

            if (!string.IsNullOrEmpty(filePath))
            {
                ResourceManager.LoadAsset(filePath, delegate(VarStore args)
                {
                    GameObject model = args[0] as GameObject;
                    if (null != model)
                    {
                        GameObject go = DelegateProxy.Instantiate(model, Vector3.zero, Quaternion.identity) as GameObject;
                        if (null != go)
                        {
                            // The model holder's height depends on the job: 155 for Jianling, 80
                            // for Zhanl, and 115 for every other job.
                            if(ObjectManager.mRole.job==(int)JobTable.Jianling)
                            {
                                modelParent.transform.localPosition = new Vector3(0, 155, -180);
                            }
                            else if(ObjectManager.mRole.job==(int)JobTable.Zhanl)
                            {
                                modelParent.transform.localPosition = new Vector3(0, 80, -180);
                            }
                            else
                            {
                                modelParent.transform.localPosition = new Vector3(0, 115, -180);
                            }
                            // Since the scale is reset to one just before it is read, the divisor
                            // below works out to 1; the guard under 0.01 still keeps a zero scale
                            // from dividing.
                            modelParent.transform.localScale = Vector3.one;

                            //取底图的scale
                            Vector3 parentScale = modelParent.transform.localScale;
                            float fBgSebdMagnification = parentScale.x;
                            if (fBgSebdMagnification < 0.01f)
                                fBgSebdMagnification = 1;

                            go.transform.parent = modelParent.transform;
                            go.transform.localPosition = Vector3.zero;
                            // The instance is scaled by 80 in every axis inside the holder so it
                            // reads at UI size.
                            go.transform.localScale = new Vector3(80,80,80);

                            // Layer and render queue are set on the holder, so they also reach the
                            // newly attached model.
                            UtilTools.SetLayer(modelParent, LayerMask.NameToLayer("UIEffect"));

                            UtilTools.SetModelEffectRenderQueneByUI(modelParent, 1);

                            //同步ui上面的特效缩放；

                            //可能后加载
                            //上面的特效的缩放因子；
                            float sendMagnification = Mathf.Abs(modelParent.transform.localToWorldMatrix.m00) / fBgSebdMagnification;
                            // Effects found here are also handled when they finish loading later,
                            // through LoadModelComplete.
                            ModelLoadEffect[] loadEffectsList = modelParent.GetComponentsInChildren<ModelLoadEffect>(true);
                            NGUITools.AdjustParticlesToUI(modelParent, sendMagnification);

                            if (loadEffectsList != null && loadEffectsList.Length > 0)
                            {
                                for (int i = 0; i < loadEffectsList.Length; i++)
                                {
                                    // Each callback captures the same sendMagnification, so
                                    // late-loading effects get the same particle scale and render
                                    // queue as those already present.
                                    loadEffectsList[i].LoadModelComplete = delegate(GameObject effect)
                                    {
                                        if (effect)
                                        {
                                            NGUITools.AdjustParticlesToUI(effect, sendMagnification);
                                            UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                                        }
                                    };
                                }
                            }

                            GameObjectUtils.SetActive(modelParent, true);
                        }
                    }

                    // The loaded asset is handed back whether or not instantiation succeeded.
                    ResourceManager.UnloadAsset(args);
                }, null);
            }
        }

        //技能描述
        string ShowSkillDes(string uistring, PropPack currentPack, int cloud, int order)
        {
            string skillDes = string.Empty;
            if (currentPack != null && currentPack.Keys != null)
            {
                // The format arguments are slot, order, then one red value per key in the pack's
                // key order; with three keys, {0} through {4} are filled.
                int canshu = 2 + currentPack.Keys.Count; //动态计算参数个数

                string[] strNumber = new string[canshu];

                int j = 0;
                strNumber[j++] = cloud.ToString();
                strNumber[j++] = order.ToString();
                foreach (string propType in currentPack.Keys)
                {
                    strNumber[j] = LabelTool.RedString(currentPack.GetPropValue(propType).ToString());
                    j++;
                }
                // When the pack or its keys are null, an empty string is returned and the label is
                // left blank.
                skillDes = string.Format(uistring, strNumber);
            }
            return skillDes;
        }

        //基础属性
        void OnShowBasePropValue(string weaponId,List<UILabel> baseList)
        {
            // Base properties come from the equipment key under the MAGIC tab type; entry i writes
            // to label i.
            List<object> propList = UtilsProp.GetEquipBaseProperty(weaponId, (int)TabType.MAGIC);
            if (propList != null && propList.Count > 0)
            {
                for (int i = 0; i < propList.Count; i++)
                {
                    BasePackInfo data = propList[i] as BasePackInfo;
                    if(data!=null)
                    {
                        string propString1 = TextManager.GetUIString(data.ValueName);
                        string propString2 = UtilTools.StringBuilder(" ", data.ValueNum);
                        // The label reads as the localized property name, a space, and then the
                        // value.
                        baseList[i].text = UtilTools.StringBuilder(propString1, propString2);
                    }                    
                }
            }
        }
        //附加属性
        void OnShowMagicPropValue(int cloud, int stageLv, int lv, int job,List<UILabel> addList)
        {
            // The level package id is chosen from slot, stage, level and job, and then turned into
            // its string key for the pack lookup.
            int propID = FaBaoConfigManager.GetGetLevlPackgeIDByLevel(cloud, stageLv, lv, job);

            PropPack prop = PropManager.GetFaBaoPropPack(propID.ToString());
            if (prop != null)
            {
                List<object> propList = GetProps(prop);

                if(propList.Count>0)
                {
                    for(int i=0;i<propList.Count;i++)
                    {
                        BasePackInfo data = propList[i] as BasePackInfo;
                        if(data!=null)
                        {
                            // The name is wrapped in an NGUI color tag, and the value after it is
                            // colored green, with a localized prefix.
                            string propString1 = UtilTools.StringBuilder("[FEBE00]", TextManager.GetUIString(data.ValueName), "[-]");
                            string propString2 = LabelTool.GreenString(UtilTools.StringBuilder("  ", TextManager.GetString("UI210026"), data.ValueNum));
                            addList[i].text = UtilTools.StringBuilder(propString1, propString2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only keys with a value above zero become entries, so zero or negative properties leave
        /// their labels untouched.
        /// </summary>
        List<object> GetProps(PropPack package)
        {
            List<object> propList = new List<object>();
            float propValue = 0;
            foreach (string key in package.Keys)
            {
                propValue = package.GetPropValue(key);
                if (propValue > 0)
                {
                    BasePackInfo info = new BasePackInfo();
                    info.ValueName = key;
                    info.ValueNum = propValue.ToString();
                    propList.Add(info);
                }
            }
            return propList;
        }

        /// <summary>
        /// Only references are cleared here; the card object itself is not destroyed by this
        /// method.
        /// </summary>
        public void OnDestroy()
        {
            m_prefab = null;
            mat = null;
            bgTex = null;
            magicName = null;
            stage = null;
            maxLv = null;
            modelParent = null;
            skillTex = null;
            skillDes = null;
        }
    }

    #endregion
}
