/*
 * Drives the equipment enhancement window. OnStart finds its tab sprites, equipment slots and
 * sub-panel roots once. Each show then picks a tab, binds the player's Level so tab visibility
 * follows unlocks, and sends a custom facade request whose reply sets the fashion flag. Tabs are
 * kept in a dictionary keyed by their transform, and clicks arrive at OnClick, which routes them
 * to the appearance switch, the role controller, the close flow, a tab change, an appearance
 * request or the active tab executor. Closing or switching tabs can first pass through a
 * confirmation prompt from the soul, refine or cast executors. Hiding and destroying undo the
 * Level binding and the callback registered on show.
 */
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

/// <summary>
/// 强化界面
/// </summary>
public partial class StrengthenPanel : IView
{
    /// <summary>
    /// These ids are public constants, so other code can read them through the class name without
    /// an instance.
    /// </summary>
    public const string refineStroneID = "Item2030001"; //洗练石道具ID
    public const string refineCopperID = "CapitalCopper"; //铜钱
    public const string refineYuanBaoID = "CapitalSilver";      //元宝

    UISprite m_Strengthen;
    UILabel m_Labelstrengthen;

    UISprite m_Gems;  //宝石标签
    UILabel m_Labelgems;

    UISprite m_Soul;  //宝玉标签
    UILabel m_Labelsoul;
    
    UISprite m_Cast;  //铸造
    UILabel m_LabelCast;

    UISprite m_Refine;   //精炼
    UILabel m_LabelRefine;     //精炼名字

    UISprite m_Inscription;  // 铭刻
    UILabel m_LabelInscription; //铭刻名字

    /// <summary>
    /// Filled in OnStart with item1 through item11 in that order, so position 0 holds item1; a
    /// missing child is still added as null, which keeps the positions aligned.
    /// </summary>
    List<Transform> itemSlots = new List<Transform>();
    GameObject mSwitchBtns;
    /// <summary>
    /// These three children of the switch button's Sprite are compared with the click sender in
    /// OnClick to choose which appearance request to send.
    /// </summary>
    GameObject m_normalAppear;  //正常外观
    GameObject m_fashionAppear; //时装外观
    GameObject m_soulAppear;    //铸灵的外观

    //各个tab红点
    UISprite redPoint_strengthen;
    UISprite redPoint_gem;
    UISprite redPoint_cast;


    //界面右侧背景
    UITexture tex_roleBg;

    //阵营相关背景
    private Transform m_BackPad_1;
    private Transform m_BackPad_2;

    //窗口标题
    UILabel m_Title;

    //当下选中的装备格子index
    int iSelectEquipBoxIndex;

    #region 子面板Transform
    Transform m_CharacterPropPanel;
    Transform m_StrengthenInfo;
    Transform m_GemMount;
    Transform m_SoulMount;
    Transform m_CastMount;
    Transform m_RefineMount;
    Transform m_InscriptionMount;

    Transform circleArrow;  //铸灵左侧的箭头

    //铸灵中间的精灵按钮
    Transform m_soulSpriteBtn;

    #endregion

    //本控制器使用频率极高，缓存起来提高效率
    public IGameSceneObj mPlayer;

    /// <summary>
    /// Created lazily on the first show and kept across later shows; it reports a chosen equipment
    /// slot through onClickEquipSlot.
    /// </summary>
    StrengthenRoleController m_rolePanelController;
    /// <summary>
    /// The executor for the active tab. OnClick casts it to SoulMountExecutor, RefineExecutor or
    /// CastExecutor to decide whether closing or switching needs a prompt, and forwards leftover
    /// clicks to it; OnDestroy disposes it.
    /// </summary>
    StrengthenPanel.IStrengthenPanelTab m_panelTabExecutor;
    CastExecutor castExe;
    bool isHide = false;   //判断界面的状态，确定何时隐藏

    UIButton m_closeBtn;

    //是否开启时装
    bool m_bEquipFashion;

    /// <summary>
    /// Only base view flags and the mask size are set here; no child is looked up until OnStart.
    /// </summary>
    public StrengthenPanel() : base("StrengthenPanel")
    {
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
        bAdaptUIZ = true;
        maskSize = new Vector3(1036f, 475f, 0f);
        isBgReceiveEvent = true;
    }

    /// <summary>
    /// Shows or hides each of the five optional tabs from the unlock check alone; the strengthen
    /// tab is never touched here. It also re-reads the current player into mPlayer, and
    /// OnLevelChanged simply calls it again when Level changes.
    /// </summary>
    private void RefBtnEnable()
    {
        int nRoleLevel = 0;
        mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        mPlayer.QueryPropInt("Level", ref nRoleLevel);
        bool bOpen = false;
        bOpen = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.BaoshiXiangqian);
        m_Gems.gameObject.SetActive(bOpen);

        bOpen = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.QiHun);
        m_Soul.gameObject.SetActive(bOpen);

        bOpen = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ZhuangbeiZhuzao);
        m_Cast.gameObject.SetActive(bOpen);

        bOpen = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.Refine);
        m_Refine.gameObject.SetActive(bOpen);
        bOpen = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.Inscription);
        m_Inscription.gameObject.SetActive(bOpen);

    }
    //tags字典
    private Dictionary<Transform, TabObj> m_dicTabs;
    /// <summary>
    /// Caches every tab, label, red dot, slot and sub-panel root from the prefab, registers the
    /// tabs, then applies the unlock check. Lookups use fixed paths, so renaming a prefab child
    /// breaks the matching line.
    /// </summary>
    public override void OnStart()
    {
        // A new dictionary is made on each OnStart, so the ContainsKey guards below only skip a
        // tab whose transform an earlier tab in this same pass already registered.
        m_dicTabs = new Dictionary<Transform, TabObj>();

        mSwitchBtns = GetChild("CharacterProp/SuitSwitchBtn");              //切换装扮（时装）按钮
        m_normalAppear = GetChild("CharacterProp/SuitSwitchBtn/Sprite/normal");     //正常分身外观
        m_fashionAppear = GetChild("CharacterProp/SuitSwitchBtn/Sprite/fashion");   //时装外观
        m_soulAppear = GetChild("CharacterProp/SuitSwitchBtn/Sprite/soul");//铸灵外观


        #region 各标签
        m_Strengthen = GetChild<UISprite>("Tags/Strengthen");//强化按钮
        m_Labelstrengthen = GetChild<UILabel>("Tags/Strengthen/Labelstrengthen");//强化文字
        // Add would throw on a duplicate key, so each tab is registered only if its transform is
        // not yet a key.
        if (!m_dicTabs.ContainsKey(m_Strengthen.transform))
        {
            m_dicTabs.Add(m_Strengthen.transform, new TabObj(m_Strengthen, m_Labelstrengthen, StrengthenPanel.TABNAME.STRENGTHEN));
        }

        m_Gems = GetChild<UISprite>("Tags/Gems");//宝石镶嵌保存标签
        m_Labelgems = GetChild<UILabel>("Tags/Gems/Labelgems");
        if (!m_dicTabs.ContainsKey(m_Gems.transform))
        {
            m_dicTabs.Add(m_Gems.transform, new TabObj(m_Gems, m_Labelgems, StrengthenPanel.TABNAME.GEMMOUNT));
        }

        m_Soul = GetChild<UISprite>("Tags/Soul");//宝玉镶嵌保存标签
        m_Labelsoul = GetChild<UILabel>("Tags/Soul/Labelsoul");
        if (!m_dicTabs.ContainsKey(m_Soul.transform))
        {
            m_dicTabs.Add(m_Soul.transform, new TabObj(m_Soul, m_Labelsoul, StrengthenPanel.TABNAME.SOUL));
        }

         m_Cast = GetChild<UISprite>("Tags/Cast");//铸造标签
         m_LabelCast = GetChild<UILabel>("Tags/Cast/LabelCast");
        if (!m_dicTabs.ContainsKey(m_Cast.transform))
        {
            m_dicTabs.Add(m_Cast.transform, new TabObj(m_Cast, m_LabelCast, StrengthenPanel.TABNAME.CAST));
        }

        m_Refine = GetChild<UISprite>("Tags/Refine");//精炼标签
        m_LabelRefine = GetChild<UILabel>("Tags/Refine/LabelRefine");
        if (!m_dicTabs.ContainsKey(m_Refine.transform))
        {
            m_dicTabs.Add(m_Refine.transform, new TabObj(m_Refine, m_LabelRefine, StrengthenPanel.TABNAME.REFINE));
        }

        m_Inscription = GetChild<UISprite>("Tags/Inscription");//铭刻标签
        m_LabelInscription = GetChild<UILabel>("Tags/Inscription/LabelRefine");
        if (!m_dicTabs.ContainsKey(m_Inscription.transform))
        {
            m_dicTabs.Add(m_Inscription.transform, new TabObj(m_Inscription, m_LabelInscription, StrengthenPanel.TABNAME.INSCRIPTION));
        }
        #endregion

        // Set through the type, so one handler is shared by every TabObj rather than stored per
        // tab; selecting any tab ends up in SetupTabExecutor.
        TabObj.onSelect = this.SetupTabExecutor;

        m_Title = GetChild<UILabel>("UIFrame/Title");//标题
        //右侧背景
        tex_roleBg = GetChild<UITexture>("UIFrame/BackPic/Leftpart");

        #region 红点
        redPoint_strengthen = GetChild<UISprite>("Tags/Strengthen/RedTip");
        redPoint_gem = GetChild<UISprite>("Tags/Gems/RedTip");
        redPoint_cast = GetChild<UISprite>("Tags/Cast/RedTip");
        #endregion

        m_closeBtn = GetChild<UIButton>("UIFrame/CloseButton");
        // A lookup returns null when the child is missing. Only the CharacterProp branch is
        // checked, so without it the slot list, arrow and soul button stay unset.
        m_CharacterPropPanel = m_UIPrefab.transform.FindChild("CharacterProp");
        if (m_CharacterPropPanel != null)
        {
            m_CharacterPropPanel.gameObject.SetActive(true);
            #region 11个装备格子
            // Cleared first so a second OnStart does not append another eleven entries after the
            // first ones.
            itemSlots.Clear();
            Transform item1 = m_CharacterPropPanel.FindChild("item1");
            itemSlots.Add(item1);
            Transform item2 = m_CharacterPropPanel.FindChild("item2");
            itemSlots.Add(item2);
            Transform item3 = m_CharacterPropPanel.FindChild("item3");
            itemSlots.Add(item3);
            Transform item4 = m_CharacterPropPanel.FindChild("item4");
            itemSlots.Add(item4);
            Transform item5 = m_CharacterPropPanel.FindChild("item5");
            itemSlots.Add(item5);
            Transform item6 = m_CharacterPropPanel.FindChild("item6");
            itemSlots.Add(item6);
            Transform item7 = m_CharacterPropPanel.FindChild("item7");
            itemSlots.Add(item7);
            Transform item8 = m_CharacterPropPanel.FindChild("item8");
            itemSlots.Add(item8);
            Transform item9 = m_CharacterPropPanel.FindChild("item9");
            itemSlots.Add(item9);
            Transform item10 = m_CharacterPropPanel.FindChild("item10");
            itemSlots.Add(item10);
            Transform item11 = m_CharacterPropPanel.FindChild("item11");
            itemSlots.Add(item11);
            #endregion

            circleArrow = m_CharacterPropPanel.FindChild("CircleArrow");
            m_soulSpriteBtn = m_CharacterPropPanel.FindChild("SoulSpriteBtn");
        }
        m_StrengthenInfo = m_UIPrefab.transform.FindChild("StrengthenInfo");
        // StrengthenInfo starts hidden; the other sub-panel roots are only cached here, not
        // toggled.
        m_StrengthenInfo.gameObject.SetActive(false);
        m_GemMount = m_UIPrefab.transform.FindChild("GemMount");
        m_SoulMount = m_UIPrefab.transform.FindChild("SoulMount");
        m_CastMount = m_UIPrefab.transform.FindChild("CastMount");
        //添加炼魂面板
        m_RefineMount = m_UIPrefab.transform.FindChild("RefineMount");

        //添加铭刻面板
        m_InscriptionMount = m_UIPrefab.transform.FindChild("InscriptionParent");

        //背景
        m_BackPad_1 = m_UIPrefab.transform.FindChild("UIFrame/BackPic");
        m_BackPad_2 = m_UIPrefab.transform.FindChild("UIFrame/BackPic2");

        // Run once at start so locked tabs are hidden before the first show; each OnShow runs it
        // again with fresh unlock state.
        RefBtnEnable();

    }

    /// <summary>
    /// 获取Refine 的transform
    /// </summary>
    /// <returns></returns>
    public Transform GetRefineTransform()
    {
        return m_RefineMount;
    }

    /// <summary>
    /// 纹理回调
    /// </summary>
    /// <param name="store"></param>
    public override void OnTextureLoaded(VarStore store)
    {
        // The material is read from slot 1 of the store before store.Collect() is called and is
        // held in a local, then applied afterwards. A null material or a missing background
        // texture leaves the current material unchanged.
        Material material = store[1] as Material;
        store.Collect();
        if (material != null && tex_roleBg != null)
        {
            tex_roleBg.material = material;
        }
    }

    /// <summary>
    /// 加载界面
    /// </summary>
    /// <param name="arge"></param>
    public override void OnCreate(object arge)
    {
        // The path embeds the language version: a version whose ToString gives X yields
        // Textures/Interface/X/BackGrounds/ShowRoleBg.
        SetTexture("Textures/Interface/" + Language.LanguageVersion.ToString() + "/BackGrounds/ShowRoleBg");
    }

    private void BindAttribution()
    {
        // Binds only when a role object exists; OnHide removes the same handler from the same
        // Level property.
        CGameObject player = ObjectManager.mRole;
        if (player != null)
            BindPropManager.BindProp(player, "Level", OnLevelChanged, true);
    }

    private void OnLevelChanged(IGameSceneObj sceneObj)
    {
        RefBtnEnable();
    }

    //界面显示时，才将界面内容赋给roleController
	public override void OnShow()
    {

        base.OnShow();
        // -1 marks that no equipment slot is selected, the same value the clamp in OnShow(object)
        // gives for indexes below 1.
        iSelectEquipBoxIndex = -1;
        mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        // The controller is built only once; later shows reuse it with its slot handler already
        // wired.
        if (m_rolePanelController == null)
        {
            m_rolePanelController = new StrengthenRoleController(m_CharacterPropPanel);
            m_rolePanelController.onClickEquipSlot = OnClickEquipmentBox;
        }
        //默认选中强化标签
        SelectTabHandle(m_Strengthen.transform);
        BindAttribution();
        RefBtnEnable();
        InitRedPoint();

        // The callback for id 424 is registered before the facade request is sent, so a reply has
        // a handler. OnEnterFashinonTab only acts on the reply that carries 7 at index 2.
        CustomSystem.RegistCustomCallback(424, OnEnterFashinonTab);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, 7);
    }
    /// <summary>
    /// 需要参数的界面打开
    /// </summary>
    public override void OnShow(object arg)
    {
        base.OnShow();
        // A direct cast: null falls back to the plain OnShow, while an argument of another type
        // throws InvalidCastException.
        PanelOpenParam param = (PanelOpenParam)arg;
        if (param == null)
        {
            OnShow();
            return;
        }

        if (m_rolePanelController == null)
        {
            m_rolePanelController = new StrengthenRoleController(m_CharacterPropPanel);
            m_rolePanelController.onClickEquipSlot = OnClickEquipmentBox;
        }

        //选中其他装备
        iSelectEquipBoxIndex = param.index;
        iSelectEquipBoxIndex = iSelectEquipBoxIndex < 1 ? -1 :
            (iSelectEquipBoxIndex > 11 ? 11 : iSelectEquipBoxIndex);
        // Selects the tab that matches param.tab; a tab value not listed here selects no tab.
        switch (param.tab)
        {
            case TABNAME.STRENGTHEN:
                SelectTabHandle(m_Strengthen.transform);
                break;
            case TABNAME.GEMMOUNT:
                SelectTabHandle(m_Gems.transform);
                break;
            case TABNAME.SOUL:
                SelectTabHandle(m_Soul.transform);
                break;
            case TABNAME.CAST:
                SelectTabHandle(m_Cast.transform);
                break;
             case TABNAME.REFINE:
                SelectTabHandle(m_Refine.transform);
                break;
            case TABNAME.INSCRIPTION:
                SelectTabHandle(m_Inscription.transform);
                break;
        }
        BindAttribution();
        RefBtnEnable();
        InitRedPoint();

        CustomSystem.RegistCustomCallback(424, OnEnterFashinonTab);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, 7);
    }

    /// <summary>
    /// 接收打开查看界面next
    /// </summary>
    /// <param name="args"></param>
    private void OnEnterFashinonTab(SysUtils.VarList args)
    {
        // Only a reply whose index 2 equals 7, the value sent on show, updates the flag. A value
        // of 1 at index 5 sets it true; any other value sets it false.
        if (args.GetInt(2) == 7)
        {
            m_bEquipFashion = args.GetInt(5) == 1;
        }
    }
    /// <summary>
    /// 是否开启时装
    /// </summary>
    public bool checkFashionFlag()
    {
        // Returns false until the first matching reply arrives, since the field starts at its
        // default, and it keeps the last value across shows.
        return m_bEquipFashion;
    }

    /// <summary>
    /// 打开装备面板
    /// </summary>
    public static void CallStrengthenPanel(IView view, params object[] args)
    {
        // Runs on an already open panel through CallViewFunc. It re-runs the OnShow that takes a
        // parameter, then passes param.index unclamped to OnClickEquipmentBox. A view that is not
        // a StrengthenPanel is ignored.
        if (args == null)
        {
            return;
        }

        PanelOpenParam param = args[0] as PanelOpenParam;
        StrengthenPanel parentView = view as StrengthenPanel;

        if (parentView != null)
        {
            parentView.OnShow(param);
            parentView.OnClickEquipmentBox(param.index);
        }
    }


    /// <summary>
    /// 打开系统装备面板--（提供给外界使用：外部调用此接口可以调出该面板）
    /// </summary>
    public static void ShowPanel(PanelOpenParam parm)
    {
        if (parm == null) 
        {
            return;
        }
        // A panel that is not open is shown with parm; an open one is updated in place through
        // CallStrengthenPanel rather than recreated.
        if (GUIManager.HasView<StrengthenPanel>() == false)
        {
            GUIManager.ShowView<StrengthenPanel>(parm);
        }
        else
        {
            GUIManager.CallViewFunc<StrengthenPanel>(CallStrengthenPanel, parm);
        }          
    }

    public override void OnHide()
    {
        base.OnHide();
        // Releases the background material through the cache and unbinds Level so a hidden panel
        // stops reacting to level changes. It also drops the 424 callback that was registered on
        // show.
        if (tex_roleBg != null)
            CacheObjects.PopCache(tex_roleBg.material);
        CGameObject player = ObjectManager.mRole;
        if (player != null)
            BindPropManager.UnBindProp(player, "Level", OnLevelChanged);
        isHide = true;
        CustomSystem.UnRegistCustomCallback(424, OnEnterFashinonTab);
    }

    public override void OnDestroy()
    {

        // Both objects are disposed and set to null. Because OnShow builds the role controller
        // only when it is null, a later show would create a new one.
        if (m_panelTabExecutor != null)
        {
            m_panelTabExecutor.Dispose();
            m_panelTabExecutor = null;
        }

        if (m_rolePanelController != null)
        {
            m_rolePanelController.Dispose();
            m_rolePanelController = null;
        }

        m_Strengthen = null;
        m_Labelstrengthen = null;
        m_Gems = null;
        m_Labelgems = null;
        m_Soul = null;
        m_Labelsoul = null;
        redPoint_strengthen = null;
        redPoint_gem = null;
        redPoint_cast = null;
        tex_roleBg = null;
        m_BackPad_1 = null;
        m_BackPad_2 = null;

        m_Title = null;

        m_CharacterPropPanel = null;
        m_StrengthenInfo = null;
        m_GemMount = null;
        m_SoulMount = null;
        m_CastMount = null;
        m_Refine = null;
        m_InscriptionMount = null;
        m_closeBtn = null;

        m_normalAppear = null;
        m_fashionAppear = null;
        m_soulAppear = null;
        mSwitchBtns = null;
        // m_dicTabs is null if OnStart never ran, hence the check; itemSlots is created with the
        // object, so it can be cleared directly.
        if (m_dicTabs != null)
        {
            m_dicTabs.Clear();
        }
        itemSlots.Clear();

        // Unregistered here too, so a destroy with no hide before it still removes the callback.
        CustomSystem.UnRegistCustomCallback(424, OnEnterFashinonTab);
        base.OnDestroy();
    }

    /// <summary>
    /// 用于铸造的操作的响应函数
    /// </summary>
    /// <param name="data"></param>
    void PromptClickSureBtnCast(PromptType data)
    {
        // When castExe is set, its open flag is cleared and its confirm handler runs with a fresh
        // PromptType. Then the prompt and the whole panel are destroyed and UI sound 2 plays.
        if (castExe != null)
        {
            castExe.isOpen = false;
            PromptType pType = new PromptType();
            castExe.OnSelectSureHandler(pType);

        }
        GUIManager.DestroyView<SystemPrompt>();
        GUIManager.DestroyView<StrengthenPanel>();
        SoundControl.PlayUIAudio(2);
    }

    /// <summary>
    /// Cancel only dismisses the prompt and leaves the panel open with the cast tab as it was.
    /// </summary>
    void PromptClickCancelBtnCast(PromptType data)
    {
        GUIManager.DestroyView<SystemPrompt>();
    }

    /// <summary>
    /// Confirm handler for the refine close prompt: it destroys the prompt, then this panel, and
    /// plays UI sound 2, the sound the other close paths use.
    /// </summary>
    void PromptClickSureBtn(PromptType data)
    {
        GUIManager.DestroyView<SystemPrompt>();
        GUIManager.DestroyView<StrengthenPanel>();
        SoundControl.PlayUIAudio(2);
    }

    /// <summary>
    /// Cancel keeps the panel open and only removes the prompt.
    /// </summary>
    void PromptClickCancalBtn(PromptType data)
    {
        GUIManager.DestroyView<SystemPrompt>();
    }



    /// <summary>
    /// Fills the SystemPrompt opened by the refine close path: a pooled PromptType with title
    /// UI30108, content UI170040, the CANCEL style and the two handlers above. A view that is not a
    /// SystemPrompt gets nothing.
    /// </summary>
    public void OnCallSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt ui = view as SystemPrompt;
        if (ui != null)
        {
            PromptType temp = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            temp.layer = GUILayerManager.LAYER_SYSTEM_PROMPT;
            temp.title = TextManager.GetUIString("UI30108");
            string rString = TextManager.GetUIString("UI170040");
            temp.content = rString;
            temp.style = PromptType.Style.CANCEL;
            temp.callback_ok = PromptClickSureBtn;
            temp.callback_cancel = PromptClickCancalBtn;
            ui.UpdateContent(temp);
        }
    }

    /// <summary>
    /// 铸灵选择的提示
    /// </summary>
    /// <param name="view"></param>
    /// <param name="args"></param>
    public void OnCallSystemPromptCast(IView view, params object[] args)
    {
        // Same layout as OnCallSystemPrompt, but with text UI_ChangeSoulTips and the cast
        // handlers, so confirming also runs castExe's confirm handler before the panel closes.
        SystemPrompt ui = view as SystemPrompt;
        if (ui != null)
        {
            PromptType temp = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            temp.layer = GUILayerManager.LAYER_SYSTEM_PROMPT;
            temp.title = TextManager.GetUIString("UI30108");
            string rString = TextManager.GetUIString("UI_ChangeSoulTips");
            temp.content = rString;
            temp.style = PromptType.Style.CANCEL;
            temp.callback_ok = PromptClickSureBtnCast;
            temp.callback_cancel = PromptClickCancelBtnCast;
            ui.UpdateContent(temp);
        }
    }

    /// <summary>
    /// Queues a non-top OK text with key UI300000 on SystemText; OnClick uses it when the soul tab
    /// is picked while slot 11 is selected.
    /// </summary>
    public void OnCallSystemText(IView view, params object[] args)
    {
        PromptType temp = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        temp.top = false;
        temp.content = TextManager.GetUIString("UI300000");
        temp.style = PromptType.Style.OK;
        SystemText ui = view as SystemText;
        if (ui != null)
        {
            ui.AddText(temp);
        }
    }
    /// <summary>
    /// Same as OnCallSystemText with key UI17012; OnClick uses it for the cast tab in that case.
    /// </summary>
    public void OnCallSystemText1(IView view, params object[] args)
    {
        PromptType temp = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        temp.top = false;
        temp.content = TextManager.GetUIString("UI17012");
        temp.style = PromptType.Style.OK;
        SystemText ui = view as SystemText;
        if (ui != null)
        {
            ui.AddText(temp);
        }
    }

    /// <summary>
    /// The order of checks matters: the appearance switch returns early, the role controller then
    /// sees the click, and only then do the close, tab, appearance and executor branches run.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        // Any click other than the switch button hides the button's Sprite child and resets its
        // scale to one. If that child is missing, the whole click is ignored.
        if (sender != mSwitchBtns)
        {
            Transform sprite = mSwitchBtns.transform.FindChild("Sprite");
            if (sprite == null)
                return;
            if (sprite.gameObject.activeSelf)
            {
                sprite.transform.localScale = Vector3.one;
                sprite.gameObject.SetActive(false);
            }
        }

        //时装按钮
        if (sender == mSwitchBtns)
        {
            // The switch button opens CharacterPanel on page 3, or moves an open one to page 3,
            // and asks it to open its appearance window. It then destroys this panel; the return
            // keeps the rest of OnClick from running after that.
            if (GUIManager.HasView<CharacterPanel>() == false)
                GUIManager.ShowView<CharacterPanel>(3);
            else
            {
                CharacterPanel p = GUIManager.GetView<CharacterPanel>("CharacterPanel");
                if (p != null)
                {
                    p.ShowPageView(3);
                }
            }

            GUIManager.CallViewFunc<CharacterPanel>((view, args) =>
            {
                CharacterPanel p = view as CharacterPanel;
                if (p != null)
                {
                    p.OpenAppearanceWnd();
                }
            });

            GUIManager.DestroyView<StrengthenPanel>();
            return;
        }

        // Every remaining click, tab and close clicks included, is first offered to the role
        // controller with sound 1. On the soul tab, an equipment-box click waits while the
        // four-stage soul panel needs a prompt, until the recast is saved or cancelled; the third
        // callback only closes the prompt.
        if (m_rolePanelController != null)
        {
            if (m_panelTabExecutor is SoulMountExecutor)
            {
                SoulMountExecutor soluMount = m_panelTabExecutor as SoulMountExecutor;
                if (m_rolePanelController.IsEquipBox(sender.transform) && soluMount != null
                    && soluMount.m_FourStageSoulPanel != null && soluMount.m_FourStageSoulPanel.IsNeedShowPrompt())
                {
                    soluMount.m_FourStageSoulPanel.ShowFourStageSoulPrompt(() =>
                    {
                        soluMount.m_FourStageSoulPanel.SaveRecast();
                        SoundControl.PlayUIAudio(1);
                        m_rolePanelController.OnClick(sender, param);
                    }, () =>
                    {
                        soluMount.m_FourStageSoulPanel.OnConfirmCancel();
                        m_rolePanelController.OnClick(sender, param);
                        SoundControl.PlayUIAudio(1);
                    }, () =>
                    {
                        GUIManager.DestroyView<SystemPrompt>();
                    });
                }
                else
                {
                    m_rolePanelController.OnClick(sender, param);
                    SoundControl.PlayUIAudio(1);
                }
            }
            else
            {
                m_rolePanelController.OnClick(sender, param);
                SoundControl.PlayUIAudio(1);
            }

        }

        // Close checks run in order: a pending soul recast prompt, then the refine tab, then the
        // cast tab; otherwise the panel is destroyed directly. Only the first matching case
        // applies.
        if (sender == m_closeBtn.gameObject)
        {
            SoulMountExecutor soluMount = m_panelTabExecutor as SoulMountExecutor;
            if (soluMount != null && soluMount.m_FourStageSoulPanel != null && soluMount.m_FourStageSoulPanel.IsNeedShowPrompt())
            {
                soluMount.m_FourStageSoulPanel.ShowFourStageSoulPrompt(() =>
                {
                    soluMount.m_FourStageSoulPanel.SaveRecast();
                    GUIManager.DestroyView<SystemPrompt>();
                    GUIManager.DestroyView<StrengthenPanel>();
                    SoundControl.PlayUIAudio(2);
                }, () =>
                {
                    soluMount.m_FourStageSoulPanel.OnConfirmCancel();
                    GUIManager.DestroyView<SystemPrompt>();
                    GUIManager.DestroyView<StrengthenPanel>();
                    SoundControl.PlayUIAudio(2);
                }, () =>
                {
                    GUIManager.DestroyView<SystemPrompt>();
                });
            }
            else if (m_dicTabs.ContainsKey(m_Refine.transform) && m_dicTabs[m_Refine.transform].Selected)
            {
                // On the refine tab, auto refining is stopped first. When the last click was the
                // end-refine button, closing goes through the UI170040 prompt; otherwise the panel
                // closes at once.
                RefineExecutor Refin = m_panelTabExecutor as RefineExecutor;
                //关闭界面自动精炼停止转动
                if (Refin.isAuto)
                    Refin.StopAutoRefineExcutor();

                if (Refin.mClickType == RefineClickType.EndRefineBtn)
                {
                    if (GUIManager.HasView<SystemPrompt>() == false)
                        GUIManager.ShowView<SystemPrompt>();
                    GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
                }
                else
                {
                    GUIManager.DestroyView<StrengthenPanel>();
                    SoundControl.PlayUIAudio(2);
                }
            }
            else if (m_dicTabs.ContainsKey(m_Cast.transform) && m_dicTabs[m_Cast.transform].Selected)
            {
                CastExecutor cop = m_panelTabExecutor as CastExecutor;
                if (cop != null)
                {
                    // On the cast tab, a pending change-soul click sends the close through the
                    // UI_ChangeSoulTips prompt; other states close at once.
                    if (cop.changeSoulState == CastExecutor.ChangeSoulState.OnClickChangeSoul)
                    {
                        if (GUIManager.HasView<SystemPrompt>() == false)
                            GUIManager.ShowView<SystemPrompt>();
                        GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPromptCast);
                    }
                    else
                    {
                        GUIManager.DestroyView<StrengthenPanel>();
                        SoundControl.PlayUIAudio(2);
                    }
                }
            }
            else
            {
                GUIManager.DestroyView<StrengthenPanel>();
                SoundControl.PlayUIAudio(2);
            }
        }
        else if (m_dicTabs.ContainsKey(sender.transform))
        {
            // Slot 11 is the highest index the clamp in OnShow(object) allows. With it selected,
            // picking the soul or cast tab moves the selection to the first matching equipment and
            // shows a notice; other tabs keep slot 11.
            if (iSelectEquipBoxIndex == 11)
            {
                if (sender.transform == m_Soul.transform)
                {
                    iSelectEquipBoxIndex = Instance.Get<RoleEquipmentInfo>().GetFirstEquipIndex();
                    if (GUIManager.HasView<SystemText>() == false)
                        GUIManager.ShowView<SystemText>();
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                }
                else if (sender.transform == m_Cast.transform)
                {
                    iSelectEquipBoxIndex = Instance.Get<RoleEquipmentInfo>().GetFirstCastEquipIndex();
                    if (GUIManager.HasView<SystemText>() == false)
                        GUIManager.ShowView<SystemText>();
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
                }
            }
            else
            {
                // Otherwise each tab resets the selection to its own first matching equipment
                // index. Cast and refine have their own lookups; every other tab uses the general
                // first equipment.
                if (sender.transform == m_Cast.transform)
                {
                    iSelectEquipBoxIndex = Instance.Get<RoleEquipmentInfo>().GetFirstCastEquipIndex();
                }
                else if (sender.transform == m_Refine.transform)
                {
                    iSelectEquipBoxIndex = Instance.Get<RoleEquipmentInfo>().GetFirstRefineEquipIndex();
                }
                else iSelectEquipBoxIndex = Instance.Get<RoleEquipmentInfo>().GetFirstEquipIndex();
            }


            // The tab switch with sound 15 also waits behind the four-stage soul prompt when the
            // soul tab needs one; both save and cancel then switch to the clicked tab.
            SoulMountExecutor soluMount = m_panelTabExecutor as SoulMountExecutor;
            if (soluMount != null && soluMount.m_FourStageSoulPanel != null && soluMount.m_FourStageSoulPanel.IsNeedShowPrompt())
            {
                soluMount.m_FourStageSoulPanel.ShowFourStageSoulPrompt(() =>
                {
                    soluMount.m_FourStageSoulPanel.SaveRecast();
                    SelectTabHandle(sender.transform);
                    SoundControl.PlayUIAudio(15);
                }, () =>
                {
                    soluMount.m_FourStageSoulPanel.OnConfirmCancel();
                    SelectTabHandle(sender.transform);
                    SoundControl.PlayUIAudio(15);
                }, () =>
                {
                    GUIManager.DestroyView<SystemPrompt>();
                }
                );
            }
            else
            {
                SelectTabHandle(sender.transform);
                SoundControl.PlayUIAudio(15);
            }
        }
        else if (sender == m_normalAppear)
        {
            // The three appearance buttons send facade command 1 with 0, 2 or 3 respectively.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, 1, 0);

        }
        else if (sender == m_fashionAppear)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, 1, 2);
        }
        else if (sender == m_soulAppear)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, 1, 3);
        }
        else if (m_panelTabExecutor != null)
        {
            // Anything not handled above goes to the active tab executor, after the role
            // controller has already seen it.
            m_panelTabExecutor.OnClick(sender, param);
        }

    }


    /// <summary>
    /// Queues the same UI300000 text as OnCallSystemText, in the non-top OK form.
    /// </summary>
    public void OnCallSystemText2(IView view, params object[] args)
    {
        PromptType temp = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        temp.top = false;
        temp.content = TextManager.GetUIString("UI300000");
        temp.style = PromptType.Style.OK;
        SystemText ui = view as SystemText;
        if (ui != null)
        {
            ui.AddText(temp);
        }
    }
    /// <summary>
    /// Queues the UI170032 text in the same non-top OK form.
    /// </summary>
    public void OnCallSystemText3(IView view, params object[] args)
    {
        PromptType temp = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        temp.top = false;
        temp.content = TextManager.GetUIString("UI170032");
        temp.style = PromptType.Style.OK;
        SystemText ui = view as SystemText;
        if (ui != null)
        {
            ui.AddText(temp);
        }
    }
    /// <summary>
    /// Queues the UI17012 text, like OnCallSystemText1.
    /// </summary>
    public void OnCallSystemText4(IView view, params object[] args)
    {
        PromptType temp = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        temp.top = false;
        temp.content = TextManager.GetUIString("UI17012");
        temp.style = PromptType.Style.OK;
        SystemText ui = view as SystemText;
        if (ui != null)
        {
            ui.AddText(temp);
        }
    }

}
