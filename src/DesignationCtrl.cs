/*
 * Drives the designation tab: it fills a grid with every designation from ItemManager, shows the
 * selected entry's picture, texts and put-on button, and shows the role's 3D model, which turns
 * with the mouse. InitPanel runs setup in a fixed order: reread the tipper's data, look up
 * widgets, assemble the model, bind role properties, then fill the grid. A change to the role's
 * Weapon, Wing or Cloth rebuilds the model, and a change to CurTitle rebuilds the list. Button
 * clicks send CLIENT_CUSTOMMSG_TITLE messages whose first argument is a CS_FaBaoMsg code, and
 * ClearAll undoes the bindings, widget references and model.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor.Interface;

public class DesignationCtrl
{
    /// <summary>
    /// Codes sent as the first argument of CLIENT_CUSTOMMSG_TITLE messages from this class; some
    /// messages add a designation id or a type after the code.
    /// </summary>
    public enum CS_FaBaoMsg
    {
        TALISMAN_LEVEL_UP = 1,
        TALISMAN_ORDER_UP = 2,
        TALISMAN_STAR_QUERY = 3,
        TALISMAN_STAR_UP = 4,
        TALISMAN_NIRVANA = 5,
    }

    public enum SC_FaBaoMsg
    {
        SC_SUB_TALISMAN_LEVEL_UP = 1,
        SC_SUB_TALISMAN_ORDER_UP = 2,
        SC_SUB_TALISMAN_STAR_QUERY = 3,
        SC_SUB_TALISMAN_STAR_UP = 4,
        SC_SUB_TALISMAN_NIRVANA_UP = 5,
    }

    /// <summary>
    /// One grid row: the designation id as a string, and whether the role owns it. When available
    /// is false, the icon is grayed and the put-on button is disabled.
    /// </summary>
    public class DesignationInfo
    {
        public string id;
        public bool available;
    }

    /// <summary>
    /// Id of the entry last shown by OnCheckDesignation; OnClickPutOn parses it into the message it
    /// sends.
    /// </summary>
    string m_currentID = string.Empty;

    UIGrid m_designationGrid;
    UITexture m_modelBg;
    UILabel m_designationLb;
    UISprite m_designationPic;
    GameObject m_putOnBtn;
    UILabel m_designationDesLb;
    UILabel m_designationEffectLb;
    UILabel m_designationWayLb;
    UISprite m_selectFrame;
    /// <summary>
    /// True while an asynchronous model assembly is running; AssembleModel ignores calls while it
    /// is set, and OnAssemblerComplete clears it.
    /// </summary>
    bool mbAssembleIng = false;
    /// <summary>
    /// The assembled role model, parented under m_modelBg; destroyed before each reassembly and in
    /// ClearAll.
    /// </summary>
    GameObject model;
    SpinWithMouse mSpinWithMouse;
    UISprite sp_LeftArrow;
    UISprite sp_RightArrow;

    public DesignationCtrl(Transform trans)
    {
        InitPanel(trans);
    }

    public void ClearAll()
    {
        // Unbinds the same four role properties that signMessage binds, so no callback reaches
        // this object after the panel is torn down.
        CGameObject role = ObjectManager.mRole;
        if (role != null)
        {
            BindPropManager.UnBindProp(role, "Weapon", OnComponentUpdate);
            BindPropManager.UnBindProp(role, "Wing", OnComponentUpdate);
            BindPropManager.UnBindProp(role, "Cloth", OnComponentUpdate);
            BindPropManager.UnBindProp(role, "CurTitle", OnUpdateDesignShow);
        }

        if (m_selectFrame != null && m_designationGrid != null)
        {
            // OnSelectItem reparents the select frame under the chosen grid item, so it is moved
            // back under the grid before the reference is dropped.
            m_selectFrame.transform.parent = m_designationGrid.transform;
            m_selectFrame = null;
        }

        m_designationGrid = null;
        m_modelBg = null;
        m_designationLb = null;
        m_designationPic = null;
        m_putOnBtn = null;
        m_designationDesLb = null;
        m_designationEffectLb = null;
        m_designationWayLb = null;
        mSpinWithMouse = null;
        sp_LeftArrow = null;
        sp_RightArrow = null;

        mbAssembleIng = false;
        // Only a finished model is stored in model, so an assembly still in progress at this point
        // is not destroyed here.
        if (model != null)
        {
            AssemblerControl.DestoryAssembleModel(model);
            model = null;
        }
    }

    /// <summary>
    /// Dragging left (negative x) switches the left arrow to the "2" sprite and dragging right
    /// switches the right arrow. A drag with x exactly 0 leaves both arrows as they are.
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

    void OnModelPress(bool isDown)
    {
        // On release both arrows go back to the "1" sprite, undoing the highlight set by
        // OnModelDrag.
        if (!isDown)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
        }
    }
    #region Logic
    /// <summary>
    /// Each lookup returns early when its node or component is missing, so one missing node leaves
    /// every later field null; lookups run in this order: grid, select frame, model background,
    /// picture, label, put-on button, three text labels, arrows.
    /// </summary>
    void findAllObj(Transform trans)
    {
        Transform grid = trans.FindChild("bg1/listView/Grid");
        if (grid == null) { return; }
        m_designationGrid = grid.GetComponent<UIGrid>();
        if (m_designationGrid == null)
        {
            return;
        }
        m_designationGrid.enabled = true;
        // The grid calls OnDesignationDataChange to draw each item from its data and OnSelectItem
        // when an item's selection changes.
        m_designationGrid.BindCustomCallBack(OnDesignationDataChange);
        m_designationGrid.SelectItem = OnSelectItem;
        m_designationGrid.StartCustom();

        Transform selectFrame = trans.FindChild("bg1/listView/Grid/selectframe");
        if (selectFrame == null) { return; }
        m_selectFrame = selectFrame.GetComponent<UISprite>();
        if (m_selectFrame == null) { return; }
        m_selectFrame.gameObject.SetActive(false);

        Transform modelFrame = trans.FindChild("bg2");
        if (modelFrame == null) { return; }
        m_modelBg = modelFrame.GetComponent<UITexture>();
        if (m_modelBg == null) { return; }
        UtilTools.SetMainTexture(m_modelBg, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/ShowRoleBg"));
        // SpinWithMouse on the model background turns the model; its drag and press events drive
        // the arrow sprites.
        mSpinWithMouse = m_modelBg.GetComponent<SpinWithMouse>();
        if (mSpinWithMouse != null)
        {
            mSpinWithMouse.onDrag = OnModelDrag;
            mSpinWithMouse.onPress = OnModelPress;
        }


        Transform designationPic = trans.FindChild("bg2/Sprite");
        if (designationPic == null) { return; }
        m_designationPic = designationPic.GetComponent<UISprite>();
        if (m_designationPic == null) { return; }

        Transform designationLb = trans.FindChild("bg2/Sprite/Label");
        if (designationLb == null) { return; }
        m_designationLb = designationLb.GetComponent<UILabel>();
        if (m_designationLb == null) { return; }

        Transform putOnBtn = trans.FindChild("bg2/PutOn");
        if (putOnBtn == null) { return; }
        m_putOnBtn = putOnBtn.gameObject;
        if (m_putOnBtn == null) { return; }

        Transform desLb = trans.FindChild("bg3/Label");
        if (desLb == null) { return; }
        m_designationDesLb = desLb.GetComponent<UILabel>();
        if (m_designationDesLb == null) { return; }

        Transform effectLb = trans.FindChild("bg4/Label");
        if (effectLb == null) { return; }
        m_designationEffectLb = effectLb.GetComponent<UILabel>();
        if (m_designationEffectLb == null) { return; }

        Transform wayLb = trans.FindChild("bg5/Label");
        if (wayLb == null) { return; }
        m_designationWayLb = wayLb.GetComponent<UILabel>();
        if (m_designationWayLb == null) { return; }

        Transform leftArrow = trans.FindChild("bg2/left");
        if (leftArrow == null) { return; }
        sp_LeftArrow = leftArrow.GetComponent<UISprite>();
        if (sp_LeftArrow == null) { return; }

        Transform rightArrow = trans.FindChild("bg2/right");
        if (rightArrow == null) { return; }
        sp_RightArrow = rightArrow.GetComponent<UISprite>();
        if (sp_RightArrow == null) { return; }
    }

    /// <summary>
    /// The order matters: the tipper's list is reread before loadDesignationData reads it through
    /// GetAllDesignID, and findAllObj must run before AssembleModel, which needs m_modelBg as the
    /// model's parent.
    /// </summary>
    public void InitPanel(Transform trans)
    {
        Instance.Get<DesignationPointTipper>().ReadAllData();
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TITLE, new object[] { (int)DesignationCtrl.CS_FaBaoMsg.TALISMAN_STAR_UP });
        findAllObj(trans);
        AssembleModel();
        signMessage();
        OnRefreshDesign();
    }

    /// <summary>
    /// Rebuilds the grid from current data, then selects and shows the first row; also runs
    /// whenever the role's CurTitle changes.
    /// </summary>
    public void OnRefreshDesign()
    {
        loadDesignationData();
        InitInfo();
    }

    void InitInfo()
    {
        // Row 0 is the worn designation when one is worn, because loadDesignationData puts it
        // first.
        m_designationGrid.SetSelect(0);
        UIGridItem item = m_designationGrid.GetCustomGridItem(0);
        if (item == null) { return; }
        DesignationInfo info = item.oData as DesignationInfo;
        if (info == null) { return; }
        DesignationDataInfo dataInfo = ItemManager.GetDesignationDataByID(info.id);
        if (dataInfo == null)
        {
            return;
        }
        OnCheckDesignation(info);
        RefreshPutOnInfo(dataInfo);
        RefreshInfo(dataInfo);
    }

    /// <summary>
    /// Builds the row order: the worn designation first, then owned ones in ItemManager order, then
    /// unowned (locked) ones. Example: all ids 10, 11, 12, owned 10 and 12, worn 12 gives rows 12
    /// (available), 10 (available), 11 (locked).
    /// </summary>
    void loadDesignationData()
    {
        List<object> vList = new List<object>();
        List<int> designationList = Instance.Get<DesignationPointTipper>().GetAllDesignID();
        CRoleObject role = ObjectManager.mRole;
        // With no role, the method returns before touching the grid, so the grid keeps its old
        // rows.
        if (role == null)
        {
            return;
        }
        int curDesignationID = 0;
        role.mDataObject.QueryPropInt("CurTitle", ref curDesignationID);
        // A CurTitle of 0 means nothing is worn, so no row is added at the top.
        if (curDesignationID != 0)
        {
            //如果当前佩戴称号不为空，将称号放置在最顶端
            DesignationInfo info1 = new DesignationInfo();
            info1.id = curDesignationID.ToString();
            info1.available = true;
            vList.Add(info1);
        }

        List<string> lockList = new List<string>();
        List<string> allDesignMap = ItemManager.GetAllDesignationID();
        if (allDesignMap == null || allDesignMap.Count == 0)
        {
            return;
        }
        if (designationList == null)
        {
            designationList = new List<int>();
        }
        for (int i = 0; i < allDesignMap.Count; i++)
        {
            // Skips the worn id so it is not listed twice after being placed at the top.
            if (allDesignMap[i].Equals(curDesignationID.ToString()))
            {
                continue;
            }
            // Ownership comes from the tipper's keys, which are ints, so each string id from
            // ItemManager is parsed before the lookup.
            if (designationList.Contains(UtilTools.IntParse(allDesignMap[i])))
            {
                DesignationInfo info = new DesignationInfo();
                info.id = allDesignMap[i];
                info.available = true;
                vList.Add(info);
            }
            else
            {
                lockList.Add(allDesignMap[i]);
            }
        }

        for (int j = 0; j < lockList.Count; j++)
        {
            DesignationInfo info = new DesignationInfo();
            info.id = lockList[j];
            info.available = false;
            vList.Add(info);
        }

        // The grid is cleared only when there are rows to show; an empty result leaves the
        // previous rows in place.
        if (vList == null || vList.Count < 1)
        {
            return;
        }
        m_designationGrid.ClearCustomGrid();
        m_designationGrid.AddCustomDataList(vList);
    }

    void signMessage()
    {
        CGameObject role = ObjectManager.mRole;
        if (role != null)
        {
            // The final false argument is passed to BindProp for each of the four bindings;
            // ClearAll removes the same four bindings.
            BindPropManager.BindProp(role, "Weapon", OnComponentUpdate, false);
            BindPropManager.BindProp(role, "Wing", OnComponentUpdate, false);
            BindPropManager.BindProp(role, "Cloth", OnComponentUpdate, false);
            BindPropManager.BindProp(role, "CurTitle", OnUpdateDesignShow, false);
        }
    }

    void OnUpdateDesignShow(IGameSceneObj sceneObj)
    {
        OnRefreshDesign();
    }

    /// <summary>
    /// Only a selection made active moves the select frame onto the item and refreshes the button,
    /// picture and texts. Any other call just shows or hides the frame according to active.
    /// </summary>
    void OnSelectItem(int selectedItem, bool active, bool select)
    {
        if (select)
        {
            if (active == true)
            {
                UIGridItem item = m_designationGrid.GetCustomGridItem(selectedItem);
                if (item == null) { return; }

                m_selectFrame.gameObject.SetActive(true);
                m_selectFrame.transform.parent = item.transform;
                m_selectFrame.transform.localPosition = Vector3.zero;

                DesignationInfo info = item.oData as DesignationInfo;
                if (info == null) { return; }
                DesignationDataInfo dataInfo = ItemManager.GetDesignationDataByID(info.id);
                if (dataInfo == null)
                {
                    return;
                }
                OnCheckDesignation(info);
                RefreshPutOnInfo(dataInfo);
                RefreshInfo(dataInfo);
            }
        }
        else
        {
            m_selectFrame.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Any change to Weapon, Wing or Cloth starts a new assembly; a change that arrives while one
    /// is running is caught by the equipment recheck in OnAssemblerComplete.
    /// </summary>
    void OnComponentUpdate(IGameSceneObj sceneObj)
    {
        AssembleModel();
    }
    #endregion
    #region CallBack

    /// <summary>
    /// Draws one grid item: mScripts[0] must be the icon sprite and mScripts[1] the text label.
    /// Locked entries are tinted gray.
    /// </summary>
    void OnDesignationDataChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null) { return; }
        DesignationInfo info = item.oData as DesignationInfo;
        if (info == null) { return; }
        UISprite icon = item.mScripts[0] as UISprite;
        UILabel titleLabel = item.mScripts[1] as UILabel;
        DesignationDataInfo dataInfo = ItemManager.GetDesignationDataByID(info.id);
        if (dataInfo == null)
        {
            return;
        }
        icon.spriteName = dataInfo.PicName;
        icon.color = info.available?Color.white:Color.gray;
        icon.MakePixelPerfect();
        // Designations with TitleID 302 or 501 get a text and a sliced icon sized to the text: a
        // 100-wide label makes a 160-wide icon. All others show no text and a plain icon.
        if (dataInfo.TitleID.Equals("302"))
        {
            titleLabel.text = TextManager.GetString("UITitle009");
            icon.width = titleLabel.width + 60;
            icon.type = UISprite.Type.Sliced;
        }
        else if (dataInfo.TitleID.Equals("501"))
        {
            titleLabel.text = TextManager.GetString("UITitle010");
            icon.width = titleLabel.width + 60;
            icon.type = UISprite.Type.Sliced;
        }
        else
        {
            titleLabel.text = string.Empty;
            icon.type = UISprite.Type.Simple;
        }
    }

    /// <summary>
    /// Picks the message from the button text set by OnCheckDesignation: the UI80002 text (selected
    /// entry is the worn one) sends TALISMAN_ORDER_UP, and the UITitle006 text sends
    /// TALISMAN_LEVEL_UP, each with the selected id.
    /// </summary>
    public void OnClickPutOn()
    {
        Transform label = m_putOnBtn.transform.FindChild("Label");
        if (label == null) { return; }
        UILabel btnLabel = label.GetComponent<UILabel>();
        if (btnLabel == null) { return; }
        if (btnLabel.text.Equals(TextManager.GetString("UI80002")))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TITLE, new object[] { (int)DesignationCtrl.CS_FaBaoMsg.TALISMAN_ORDER_UP, UtilTools.IntParse(m_currentID) });
        }
        else if (btnLabel.text.Equals(TextManager.GetString("UITitle006")))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TITLE, new object[] { (int)DesignationCtrl.CS_FaBaoMsg.TALISMAN_LEVEL_UP, UtilTools.IntParse(m_currentID) });
        }
    }

    /// <summary>
    /// Pops the given object in: it starts at a tenth of full size, is made active, then is tweened
    /// up to unit scale.
    /// </summary>
    public void OnClickChooseBtn(GameObject obj)
    {
        if (obj == null) { return; }
        obj.transform.localScale = Vector3.one * 0.1f;
        obj.gameObject.SetActive(true);
        TweenerManager.Instance.BeginScale(obj, 0.2f, Vector3.one, "DesignationCtrl", 0f);
    }

    /// <summary>
    /// Sends TALISMAN_STAR_QUERY with the chosen type as the second argument.
    /// </summary>
    public void OnClickChooseChild(int type)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TITLE, new object[] { (int)DesignationCtrl.CS_FaBaoMsg.TALISMAN_STAR_QUERY, type });
    }

    /// <summary>
    /// Records the selected id and sets the put-on button: its text shows whether the entry is the
    /// worn one, and it is enabled only for owned entries.
    /// </summary>
    void OnCheckDesignation(DesignationInfo info)
    {
        // m_currentID is set before the early returns, so it follows the selection even when the
        // button cannot be updated.
        m_currentID = info.id;
        CRoleObject role = ObjectManager.mRole;
        if (role == null) { return; }
        int curDesignationId = 0;
        role.mDataObject.QueryPropInt("CurTitle", ref curDesignationId);
        string curDesignID = curDesignationId.ToString();
        UIButton btn = m_putOnBtn.GetComponent<UIButton>();
        if (btn == null) { return; }
        Transform label = m_putOnBtn.transform.FindChild("Label");
        if (label == null) { return; }

        UILabel btnLabel = label.GetComponent<UILabel>();
        if (btnLabel == null) { return; }

        // Ids are compared as strings, so the int CurTitle is converted first; a CurTitle of 0
        // becomes "0", which no entry is expected to match.
        if (info.id.Equals(curDesignID))
        {
            btnLabel.text = TextManager.GetString("UI80002");
        }
        else
        {
            btnLabel.text = TextManager.GetString("UITitle006");
        }

        if (!info.available)
        {
            btn.isEnabled = false;
        }
        else
        {
            btn.isEnabled = true;
        }
    }

    /// <summary>
    /// Shows the large picture and its caption. For TitleID 302 and 501 the caption includes the
    /// role's MasterName or LoverName, with a fixed text when that name is empty.
    /// </summary>
    void RefreshPutOnInfo(DesignationDataInfo info)
    {
        
        m_designationPic.spriteName = info.PicName;
        m_designationPic.MakePixelPerfect();
        if (info.TitleID.Equals("302"))
        {
            string masterName = string.Empty;
            CRoleObject role = ObjectManager.mRole;
            if (role == null) { return; }
            role.mDataObject.QueryPropStringW("MasterName", ref masterName);
            if (masterName.Equals(string.Empty))
            {
                m_designationLb.text = TextManager.GetString("UITitle009");
            }
            else
            {
                m_designationLb.text = TextManager.GetString("UITitle007", new object[] { masterName });
            }
            // The picture is sliced and widened to the caption width plus 60, the same rule used
            // for grid icons.
            m_designationPic.width = m_designationLb.width + 60;
            m_designationPic.type = UISprite.Type.Sliced;
        }
        else if (info.TitleID.Equals("501"))
        {
            string loverName = string.Empty;
            CRoleObject role = ObjectManager.mRole;
            if (role == null) { return; }
            role.mDataObject.QueryPropStringW("LoverName", ref loverName);
            if (loverName.Equals(string.Empty))
            {
                m_designationLb.text = TextManager.GetString("UITitle010");
            }
            else
            {
                m_designationLb.text = TextManager.GetString("UITitle008", new object[] { loverName });
            }
            m_designationPic.width = m_designationLb.width + 60;
            m_designationPic.type = UISprite.Type.Sliced;

        }
        else
        {
            m_designationLb.text = string.Empty;
            m_designationPic.type = UISprite.Type.Simple;
        }
    }

    void RefreshInfo(DesignationDataInfo info)
    {
        // The three texts are looked up by key from the designation data; the effect text also
        // goes through UILabel.ForceBR before display.
        m_designationDesLb.text = TextManager.GetSysString(info.Description);
        m_designationEffectLb.text = UILabel.ForceBR(TextManager.GetSysString(info.Effect));
        m_designationWayLb.text = TextManager.GetSysString(info.Source);

    }
    #endregion

    #region 模型相关
    /// <summary>
    /// Starts an asynchronous assembly of the role model from its model name and current Weapon,
    /// Wing and Cloth; OnAssemblerComplete receives the result. Calls made while an assembly is
    /// running return at once.
    /// </summary>
    void AssembleModel()
    {
        if (mbAssembleIng) return;
        if (model != null)
        {
            AssemblerControl.DestoryAssembleModel(model);
            model = null;
        }
        mbAssembleIng = true;
        // The equipment ids are stored in assemb so that OnAssemblerComplete can compare them with
        // the role's values once loading ends.
        IGameSceneObj roleObj = ObjectManager.mRole.mDataObject;
        string strModel = ObjectManager.mRole.mstrModel;
        string weaponId = string.Empty;
        string wingId = string.Empty;
        string clothId = string.Empty;
        GetModelRes(roleObj, strModel, ref weaponId, ref wingId, ref clothId);
        AssemblerControl.AssembleRole assemb = new AssemblerControl.AssembleRole();
        assemb.strModel = strModel;
        assemb.weaponId = weaponId;
        assemb.clothId = clothId;
        assemb.wingId =wingId;
        assemb.callFunc = OnAssemblerComplete;
        if(m_modelBg == null)
        {
            return;
        }
        assemb.parent = m_modelBg.transform;
        AssemblerControl.AssembleRoleModel(assemb);
    }

    /// <summary>
    /// Reads the three equipment properties into the ref strings. Returns false without reading
    /// when the data object is null or the model name is empty, leaving the strings empty.
    /// </summary>
    bool GetModelRes(IGameSceneObj dataObj, string strRes, ref string strWeaponModel, ref string strEquiptWing, ref string strEquimtCloth)
    {
        if (dataObj == null || string.IsNullOrEmpty(strRes)) return false;
        dataObj.QueryPropString("Weapon", ref strWeaponModel);
        dataObj.QueryPropString("Wing", ref strEquiptWing);
        dataObj.QueryPropString("Cloth", ref strEquimtCloth);
        return true;
    }

    /// <summary>
    /// Finishes a model load: if equipment changed during the load, it starts again; otherwise it
    /// parents, scales, places, lights and animates the model for display in the UI.
    /// </summary>
    void OnAssemblerComplete(AssemblerControl.AssembleRole assemb)
    {
        // A call for an unfinished assembly returns at once and leaves mbAssembleIng set.
        if (!assemb.isFinished) return;
        model = assemb.fbxObj;
        mbAssembleIng = false;
        //检测装备是否更新
        string weaponId = string.Empty;
        string wingId = string.Empty;
        string clothId = string.Empty;
        IGameSceneObj roleObj = ObjectManager.mRole.mDataObject;
        string strModel = ObjectManager.mRole.mstrModel;
        GetModelRes(roleObj, strModel, ref weaponId, ref wingId, ref clothId);
        // If equipment changed while loading, a fresh assembly is started; mbAssembleIng was
        // already cleared, so AssembleModel runs, destroys this model and rebuilds it.
        if (weaponId != assemb.weaponId ||
            wingId != assemb.wingId ||
            clothId != assemb.clothId)
        {
            AssembleModel();
            return;
        }
        //设置模型节点
        Transform parentNode = assemb.parent;
        Vector3 beforeScale = assemb.fbxObj.transform.localScale;
        float beforeScaleX = beforeScale.x;
        // A near-zero original x scale is replaced with 1, so the later scaleFactor division does
        // not divide by almost nothing.
        if (beforeScaleX < 0.01f) beforeScaleX = 1;
        assemb.fbxObj.transform.parent = parentNode;
        assemb.fbxObj.name = "Role";
        ModelInfo roleinfo = RoleConfigManager.GetModelInfo(assemb.strModel);
        // Scale factor by model: 115 when iSex is 1, otherwise 121, and 120 when no model info is
        // found. For example, an original scale of (1,1,1) with iSex 1 becomes (115,115,115).
        int modelSize = 120;
        if (roleinfo != null)
        {
            if (roleinfo.iSex == 1)
            {
                modelSize = 115;
            }
            else
            {
                modelSize = 121;
            }
        }
        assemb.fbxObj.transform.localScale = beforeScale * modelSize;
        Vector3 pos = Vector3.zero;
        // The model is placed down and toward the camera, and turned 180 degrees about y so it
        // faces front.
        pos.y = -200;
        pos.z = -180;
        Vector3 rot = Vector3.zero;
        rot.y = 180;
        if (mSpinWithMouse != null)
        {
            mSpinWithMouse.target = model.transform;
            mSpinWithMouse.speed = 1;
        }
        UtilTools.ChangeShader(assemb.fbxObj);
        Instance.Get<LightShaderConst>().SetLightConst(2);
        assemb.fbxObj.transform.localRotation = Quaternion.Euler(rot);
        assemb.fbxObj.transform.localPosition = pos;
        AnimationProxy animation = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();
        assemb.fbxObj.AddComponent<ModelIdleLoop>();
        Instance.Get<ActionControl>().DoAction(animation, ActionName.AC_STAND3);
        UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));
        UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);
        // The rotation is applied before this line, so the 180-degree turn makes m00 negative; Abs
        // keeps the factor positive. Example: world x scale 115 over original 1 gives a factor of
        // 115 for the particles.
        float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / beforeScaleX;
        NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);
        ModelLoadEffect[] effects = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
        if (effects != null && effects.Length != 0)
        {
            for (int i = 0; i < effects.Length; ++i)
            {
                // Effects that load later get the same particle scale and render-queue adjustment
                // once their load completes.
                effects[i].LoadModelComplete = (effect) =>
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
    #endregion
}
