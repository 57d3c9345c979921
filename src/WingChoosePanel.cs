/*
 * Drives the tab for choosing a wing and previewing it, built on a prefab whose child controls are
 * found by path in OnStart, which runs from the constructor. Refresh resets the selection, gates
 * the fly-up button by a configured star level, loads the wing config list once, rebuilds the
 * appearance grid, and one frame later selects the currently worn wing or the middle entry. A grid
 * selection runs through OnSelectGridWingItem, which centres the scroll view and updates the
 * background, skill icons and model animation. When scrolling stops on an item, that item is
 * selected in the grid. OnClick sends button clicks on to the fly-up request, the parent tab
 * switch, or the property window. Dispose destroys the wing models and empties the cached list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// 选择翅膀的界面
/// </summary>
public class WingChoosePanel : IWingPanelTab
{
    #region 属性
    /// <summary>
    /// Root of the tab; every control is looked up relative to it, and OnClick ignores all input
    /// while it is null or inactive.
    /// </summary>
    private UnityEngine.GameObject m_prefab;

    #region egret控件
    private UnityEngine.GameObject m_ObjWingWnd;            // 选翅膀的界面
    private UnityEngine.GameObject m_ObjPropWnd;            // 翅膀属性界面
    private UnityEngine.GameObject m_ObjResetTip;           // 重置翅膀提示
    private UnityEngine.GameObject m_ObjSelectItem;         // 图标选中
    private GameObject m_ObjBack;
    private UnityEngine.GameObject m_BtnClosePropWnd;       // 关闭翅膀属性界面
    private UnityEngine.GameObject m_BtnProp;               // 查看翅膀属性
    private UnityEngine.GameObject m_SkillParent;           // 技能父节点

    private UIGrid m_gridWingAppearance;// 翅膀外形grid
    private UIGrid m_GridFlyUpProp;     // 翅膀祭祖属性列表
    private UIGrid m_GridYuYinProp;     // 翅膀御印列表

    private UISnailScrollView m_UISnailView;// 翅膀外形滚动区域
    private UIButton m_BtnFlyUp;        // 飞升按钮
    private UIButton m_BtnGoBack;       // 返回上一级菜单

    private UILabel m_LblConsume;
    private UILabel m_LblFlyUpDesc;

    private UITexture m_TexWingBg;      // 翅膀背景图

    private UISprite m_SprtIngot;       // 元宝icon
    #endregion

    /// <summary>
    /// Set by OnSelectGridWingItem and cleared by Refresh. It is compared by reference, so only the
    /// same config object counts as the same wing. The fly-up button, property button and skill
    /// descriptions all read it.
    /// </summary>
    private WingflyupDataVo m_SelectWingData;                                       // 选中的翅膀配置数据
    /// <summary>
    /// Set only by Refresh from the star-level check. OnSelectGridWingItem may re-enable the
    /// button, but ChooseWing still runs only when this is true.
    /// </summary>
    private bool m_CanChooseWing;                                                   // 能否选择翅膀
    private Vector3 m_vecSkillDescStartPos = Vector3.zero;                                 // 技能描述的初始化坐标
    /// <summary>
    /// Filled once by GetWingCfgData and emptied by Dispose. Its order gives the grid indices used
    /// by Refresh and SelectGridWingAppearance.
    /// </summary>
    private List<WingflyupDataVo> m_ListWingCfgData = new List<WingflyupDataVo>();   // 缓存翅膀的配置数据
    private WingFlyUpExecutor m_objParent;                                          //父级
    private WingFlyUpDataMgr m_WingFlyUpDataMgr = null;
    /// <summary>
    /// Looks the manager up through Instance.Get on first access and keeps it for later calls.
    /// </summary>
    private WingFlyUpDataMgr InstWingflyDataMgr
    {
        get
        {
            if (m_WingFlyUpDataMgr != null)
            {
                return m_WingFlyUpDataMgr;
            }
            m_WingFlyUpDataMgr = Instance.Get<WingFlyUpDataMgr>();
            return m_WingFlyUpDataMgr;
        }
    }
    /// <summary>
    /// Holds the controls of one skill slot. The array below stores these structs, and OnStart
    /// assigns fields through m_ArrySkilPic[i] directly, which changes the element in place.
    /// </summary>
    private struct SkillPic
    {
        public UISprite sprtPic;    // 技能图标
        public UISprite sprtBg;     // 技能背景图
        public UILabel lblDesc;     // 技能描述
        public UISprite spDescBg;   // 技能描述背景图

        private SkillPic(UISprite pic, UISprite bg, UILabel lbl, UISprite descBg)
        {
            sprtPic = pic; sprtBg = bg; lblDesc = lbl; spDescBg = descBg;
        }
    };

    /// <summary>
    /// SKILL_COUNT is a const declared further down; a const can be used before its declaration, so
    /// the array always has four slots.
    /// </summary>
    private SkillPic[] m_ArrySkilPic = new SkillPic[SKILL_COUNT];   // 技能数组

    private const string BACKGROUND_XIAN = "feisheng_beijing_xian";    // 背景图
    private const string BACKGROUND_MO = "feisheng_beijing_mo";
    private const string BACKGROUND_REN = "feisheng_beijing_xian";
    #endregion
    #region 行为
    /// <summary>
    /// OnStart runs at once, so the prefab passed in must already hold the UIControl hierarchy.
    /// </summary>
    public WingChoosePanel(GameObject propTrans, WingFlyUpExecutor parent)
    {
        m_prefab = propTrans;
        m_objParent = parent;
        OnStart();
    }

    private const int SKILL_COUNT = 4;
    #region 初始化
    private void OnStart()
    {
        //// egret结构
        m_ObjWingWnd = IView.GetChild("UIControl/WingWnd", m_prefab);
        m_BtnFlyUp = IView.GetChild<UIButton>("UIControl/WingWnd/btnFlyUp", m_prefab);
        m_BtnGoBack = IView.GetChild<UIButton>("UIControl/WingWnd/btnGoBack", m_prefab);
        m_ObjBack = IView.GetChild("UIFrame/back0", m_prefab);

        // Hidden until Refresh finds an active wing record.
        m_BtnGoBack.gameObject.SetActive(false);

        m_ObjSelectItem = IView.GetChild("UIControl/WingWnd/selectItem", m_prefab);
        m_ObjSelectItem.SetActive(false);

        m_ObjResetTip = IView.GetChild("UIControl/WingWnd/ResetTip", m_prefab);
        m_LblConsume = IView.GetChild<UILabel>("UIControl/WingWnd/ResetTip/lblConsume", m_prefab);
        m_LblFlyUpDesc = IView.GetChild<UILabel>("UIControl/WingWnd/ResetTip/lblFlyUpDesc", m_prefab);
        m_SprtIngot = IView.GetChild<UISprite>("UIControl/WingWnd/ResetTip/icon", m_prefab);

        m_gridWingAppearance = IView.GetChild<UIGrid>("UIControl/WingWnd/ScrollView/UIGrid", m_prefab);
        m_UISnailView = IView.GetChild<UISnailScrollView>("UIControl/WingWnd/ScrollView", m_prefab);
        // The custom callback draws each grid item, SelectItem reacts to selection, and the scroll
        // view reports when it has centred a child. The scroll hook is wired only when the grid
        // exists.
        if (m_gridWingAppearance != null)
        {
            m_gridWingAppearance.BindCustomCallBack(OnGridWingChange);
            m_gridWingAppearance.StartCustom();
            m_gridWingAppearance.SelectItem = OnSelectGridWingItem;
            if (m_UISnailView != null)
            {
                m_UISnailView.onCenterChildFinished = OnCenterOnChildEnd;
            }
        }

        m_SelectWingData = null;

        m_ObjPropWnd = IView.GetChild("UIControl/PropWnd", m_prefab);
        m_BtnClosePropWnd = IView.GetChild("UIControl/PropWnd/btnClose", m_prefab);
        m_GridFlyUpProp = IView.GetChild<UIGrid>("UIControl/PropWnd/ScrollViewFlyUpProp/UIGrid", m_prefab);
        if (m_GridFlyUpProp != null)
        {
            m_GridFlyUpProp.BindCustomCallBack(OnGridFlyUpPropChange);
            m_GridFlyUpProp.StartCustom();
        }
        m_GridYuYinProp = IView.GetChild<UIGrid>("UIControl/PropWnd/ScrollViewYuYinProp/UIGrid", m_prefab);
        if (m_GridYuYinProp != null)
        {
            m_GridYuYinProp.BindCustomCallBack(OnGridFlyUpPropChange);
            m_GridYuYinProp.StartCustom();
        }

        m_TexWingBg = IView.GetChild<UITexture>("UIControl/WingWnd/wingData/wingBg", m_prefab);

        m_BtnProp = IView.GetChild("UIControl/WingWnd/wingData/btnProp", m_prefab);

        m_SkillParent = IView.GetChild("UIControl/WingWnd/wingData/skill", m_prefab);
        // Skill slots are children named "0" to "3". OnClickSkillItem parses the clicked object's
        // name back into this index.
        for (int i = 0; i < SKILL_COUNT; ++i)
        {
            GameObject objSkill = IView.GetChild(UtilTools.StringBuilder("UIControl/WingWnd/wingData/skill/", i), m_prefab);
            UIEventListener.Get(objSkill).onClick = OnClickSkillItem;
            m_ArrySkilPic[i].sprtPic = IView.GetChild<UISprite>(UtilTools.StringBuilder("UIControl/WingWnd/wingData/skill/", i, "/pic"), m_prefab);
            m_ArrySkilPic[i].sprtBg = IView.GetChild<UISprite>(UtilTools.StringBuilder("UIControl/WingWnd/wingData/skill/", i, "/bg"), m_prefab);
            m_ArrySkilPic[i].lblDesc = IView.GetChild<UILabel>(UtilTools.StringBuilder("UIControl/WingWnd/wingData/skill/", i, "/desc"), m_prefab);
            m_ArrySkilPic[i].spDescBg = IView.GetChild<UISprite>(UtilTools.StringBuilder("UIControl/WingWnd/wingData/skill/", i, "/descBg"), m_prefab);
        }
    }
    /// <summary>
    /// After scrolling centres an item that holds wing config data, selects that item in the grid,
    /// so the selection follows the scroll position.
    /// </summary>
    private void OnCenterOnChildEnd(GameObject gameObject)
    {
        if (gameObject != null)
        {
            UIGridItem uiGridItem = gameObject.GetComponent<UIGridItem>();
            if (uiGridItem != null)
            {
                WingflyupDataVo wingflyupDataVo = uiGridItem.oData as WingflyupDataVo;
                if (wingflyupDataVo != null)
                {
                    m_gridWingAppearance.SetSelect(uiGridItem.GetIndex());
                }
            }
        }
    }
    #endregion
    #region 事件
    public void OnClick(GameObject sender, object param)
    {
        // The whole tab ignores clicks while its prefab is missing or hidden.
        if (m_prefab == null || !m_prefab.activeInHierarchy)
        {
            return;
        }

        if (sender == m_BtnFlyUp.gameObject)
        {
            // Needs both the star-level gate from Refresh and a current selection.
            if (m_CanChooseWing && m_SelectWingData != null)
            {
                ChooseWing(m_SelectWingData.WingType);
            }
        }
        else if (sender == m_BtnGoBack.gameObject)
        {
            if (m_objParent != null)
            {
                m_objParent.RefreshSubTab(WingTool.SubTabKey.WingFlyUpMain);
            }
        }
        else if (sender == m_ObjBack)
        {
        }
        else if (sender == m_BtnClosePropWnd)
        {
            // Closing the property window brings the choose window back.
            ShowWingWnd(true);
            ShowPropWnd(false);
        }
        else if (sender == m_BtnProp)
        {
            if (m_SelectWingData != null)
            {
                ShowPropWnd(true, m_SelectWingData.WingType);
            }
        }
        else if (!sender.transform.IsChildOf(m_SkillParent.transform))
        {
            HideSkillDesc();
        }
    }
    /// <summary>
    /// 刷新翅膀捏象的界面
    /// </summary>
    /// <param name="item"></param>
    private void OnGridWingChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        // Item layout: mScripts[0] is the wing name sprite, mScripts[1] the "in use" label, and a
        // child named "model" holds the 3D wing.
        WingflyupDataVo cfgData = item.oData as WingflyupDataVo;
        if (item.mScripts != null && item.mScripts.Length > 0)
        {
            UISprite sprtWingBg = (item.mScripts[0] as UISprite);
            UILabel lblUsing = (item.mScripts[1] as UILabel);
            Transform tran3D = item.transform.FindChild("model");

            // Shows the "in use" label only on the wing that is currently worn.
            if (cfgData.WingType == (int)WingFlyUpDataMgr.GetCurFightWingType())
            {
                lblUsing.gameObject.SetActive(true);
            }
            else
            {
                lblUsing.gameObject.SetActive(false);
            }

            if (sprtWingBg != null)
            {
                sprtWingBg.spriteName = WingFlyUpDataMgr.GetWingName(cfgData.WingType);
            }

            if (tran3D != null)
            {
                // Every drawn item also sets the shared background texture, so the last item drawn
                // sets the picture until SetWingBg runs on selection.
                string texName = InstWingflyDataMgr.GetWingBg(cfgData.WingType);

                UtilTools.SetMainTexture(m_TexWingBg, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, texName));// 加载翅膀的背景图

                string assetName = string.Empty; // 模型的名字
                string animationName = string.Empty;    // 动画的名称
                string materialName = string.Empty; // 材质名

                // Fills the asset, animation and material names through ref. AssemWingModel then
                // builds the model under the item's "model" child and calls
                // OnLoadWingModelComplete.
                WingFlyUpDataMgr.GetWingModel(cfgData.WingType, ref assetName, ref animationName, ref materialName);
                WingFlyUpDataMgr.AssemWingModel(assetName, tran3D, animationName, materialName,
                    OnLoadWingModelComplete,
                    true);
            }
        }
    }

    void OnLoadWingModelComplete(params object[] args)
    {
        // args[0] is expected to be the loaded model. It plays "idle" through its AnimationProxy,
        // and missing or non-GameObject args are ignored.
        if (args == null || args.Length < 1)
        {
            return;
        }

        GameObject go = args[0] as GameObject;
        if (go != null)
        {
            Instance.Get<ActionControl>().DoAction(go.GetComponent<AnimationProxy>(), "idle");
        }
    }

    /// <summary>
    /// 翅膀祭祖属性的grid change
    /// </summary>
    /// <param name="item"></param>
    private void OnGridFlyUpPropChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        // Shows the property name and "+" followed by the sum of base and added values, formatted
        // by GetPropValueStr using the rate flag. For example, base 100 and add 20 are formatted
        // as 120.
        if (item.mScripts != null && item.mScripts.Length > 0)
        {
            WingFlyUpPropInfo FlyUpPropInfo = item.oData as WingFlyUpPropInfo;
            UILabel name = (item.mScripts[0] as UILabel);
            UILabel add = (item.mScripts[1] as UILabel);
            name.text = FlyUpPropInfo.strPropName;
            add.text = UtilTools.StringBuilder("+", WingFlyUpDataMgr.GetPropValueStr(FlyUpPropInfo.fBaseValue + FlyUpPropInfo.fAddValue, FlyUpPropInfo.bIsRate));
        }
    }

    /// <summary>
    /// 翅膀御印属性的grid change
    /// </summary>
    private void OnGridYuYinPropChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        // Uses the same layout and formatting as OnGridFlyUpPropChange: name label first, then "+"
        // and the formatted base plus added value.
        if (item.mScripts != null && item.mScripts.Length > 0)
        {
            WingFlyUpPropInfo YuYinPropInfo = item.oData as WingFlyUpPropInfo;
            UILabel name = (item.mScripts[0] as UILabel);
            UILabel add = (item.mScripts[1] as UILabel);
            name.text = YuYinPropInfo.strPropName;
            add.text = UtilTools.StringBuilder("+", WingFlyUpDataMgr.GetPropValueStr(YuYinPropInfo.fBaseValue + YuYinPropInfo.fAddValue, YuYinPropInfo.bIsRate));

        }
    }

    /// <summary>
    /// 选中某个翅膀外形设置其品质、属性值
    /// </summary>
    /// <param name="iSelectIndex"></param>
    /// <param name="active"></param>
    /// <param name="select"></param>
    private void OnSelectGridWingItem(int iSelectIndex, bool active, bool select)
    {
        // Acts only on the event that makes an item both active and selected. Deselect events
        // return at once.
        if (!active || !select)
        {
            return;
        }

        UnityEngine.Transform tran = m_gridWingAppearance.GetSelectedItem();
        // Centring happens before the same-wing check, so clicking the current wing still
        // re-centres it.
        m_UISnailView.CenterChild(tran);
        WingflyupDataVo selectWingData = m_gridWingAppearance.GetSelected() as WingflyupDataVo;
        // Selecting the same config object again skips reloading the background, skills and
        // animation.
        if (m_SelectWingData == selectWingData)
        {
            //相同类型的翅膀不移动
            return;
        }
        m_SelectWingData = selectWingData;

        //选中当前穿着的类型 飞升按钮disable
        WingType curFightWing = WingFlyUpDataMgr.GetCurFightWingType();
        // If no wing is worn, the button keeps the state Refresh gave it. Otherwise it is disabled
        // only for the worn wing.
        if (curFightWing != WingType.WingType_None)
        {
            if (curFightWing == (WingType)m_SelectWingData.WingType)
            {
                m_BtnFlyUp.GetComponent<UIButton>().isEnabled = false;
            }
            else
            {
                m_BtnFlyUp.GetComponent<UIButton>().isEnabled = true;
            }
        }
        SetWingBg(selectWingData);//设置翅膀背景图
        SetSkillPic(selectWingData);//设置技能ICON及描述                
        ChangeWingAnimation();
    }

    /// <summary>
    /// 更改翅膀的动作
    /// </summary>
    private void ChangeWingAnimation()
    {
        // Walks the cached list and finds each wing's grid transform through mDataToTrans. Only
        // the selected wing is changed: if "show" is already playing it is rewound, otherwise
        // "show" plays and then "idle".
        UnityEngine.Transform tran = null;
        WingflyupDataVo wingCfgData = null;
        for (int i = 0; i < m_ListWingCfgData.Count; i++)
        {
            wingCfgData = m_ListWingCfgData[i];
            if (m_gridWingAppearance.mDataToTrans.ContainsKey(wingCfgData))
            {
                tran = m_gridWingAppearance.mDataToTrans[wingCfgData];
                if (tran != null)
                {
                    AnimationProxy proxy = tran.GetComponentInChildren<AnimationProxy>();//这里要么是本体，要么是子物体。GetComponent会报错，改用GetComponentInChildren
                    if (wingCfgData == m_SelectWingData)
                    {
                        if (proxy.animation.IsPlaying("show"))
                        {
                            proxy.animation.Rewind();
                        }
                        else
                        {
                            Instance.Get<ActionControl>().DoAction(proxy, "show", "idle");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 选择翅膀
    /// </summary>
    /// <param name="nWingType"></param>
    private void ChooseWing(int nWingType)
    {
        // Sends the wing-system custom message with the selected wing type as the second value.
        // The first value is 11 when an active wing record exists and 5 when none does.
        WingFlyUpDataMgr.WingIdKeyInfo activeIdKeyInfo = InstWingflyDataMgr.GetActiveWingData();
        if (activeIdKeyInfo != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[2] { 11, nWingType });
        }
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[2] { 5, nWingType });
        }
    }

    //----刷新接口
    /// <summary>
    /// 选择翅膀的UI
    /// </summary>
    /// <param name="wingInfoVo"></param>
    public void Refresh(WingInfoVo wingInfoVo)
    {
        // Clearing the selection first means the next grid selection counts as a change, even on
        // the same wing, and reloads its visuals.
        m_SelectWingData = null;
        if (m_prefab != null && !m_prefab.activeInHierarchy)
        {
            m_prefab.gameObject.SetActive(true);
        }

        //设置界面状态
        ShowWingWnd(true);
        ShowPropWnd(false);

        //x:阶别的配置表限制等级
        int nStarLevelLimit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("WingFlyUp_Star_Limit"), 0);
        if (wingInfoVo.starLevel >= nStarLevelLimit)
        {
            m_BtnFlyUp.isEnabled = true;
            m_CanChooseWing = true;
        }
        else
        {
            m_BtnFlyUp.isEnabled = false;
            m_CanChooseWing = false;
            m_LblConsume.text = TextManager.GetUIString("UIWingFlyUp05");
        }
        GetWingCfgData();

        WingFlyUpDataMgr.WingIdKeyInfo activeIdKeyInfo = InstWingflyDataMgr.GetActiveWingData();
        if (activeIdKeyInfo != null)
        {
            m_BtnGoBack.gameObject.SetActive(true);
            m_ObjResetTip.gameObject.SetActive(true);
            // Only the part after ':' is shown as the cost. Without a ':' the tip labels keep
            // their earlier state.
            string strReset = GameConfigManager.GetConfigDataById("WingFlyUp_ItemConsume");//strReset 格式： 4165:4
            string[] itemReset = strReset.Split(':');//[4165][4]
            if (itemReset != null && itemReset.Length > 1)
            {
                m_LblConsume.text = itemReset[1];

                m_LblConsume.gameObject.SetActive(true);
                m_SprtIngot.gameObject.SetActive(true);
                m_LblFlyUpDesc.gameObject.SetActive(true);
            }

        }
        else
        {
            // Without an active wing the consume label stays visible, so it can keep the
            // star-limit message set above. The ingot icon and fly-up text are hidden.
            m_BtnGoBack.gameObject.SetActive(false);
            m_LblConsume.gameObject.SetActive(true);
            m_LblFlyUpDesc.gameObject.SetActive(false);
            m_SprtIngot.gameObject.SetActive(false);
        }

        // Rebuilds the grid in list order. If several entries matched the worn type, the last
        // match wins; -1 means none matched.
        m_gridWingAppearance.ClearCustomData();
        int curWingType = (int)WingFlyUpDataMgr.GetCurFightWingType();
        int iselectedIndex = -1;
        for (int i = 0; i < m_ListWingCfgData.Count; i++)
        {
            m_gridWingAppearance.AddCustomData(m_ListWingCfgData[i]);
            if (curWingType == m_ListWingCfgData[i].WingType)
            {
                iselectedIndex = i;
            }
        }
        m_gridWingAppearance.UpdateCustomView();
        VarStore parm = VarStore.CreateVarStore();
        parm.PushParams(iselectedIndex);
        // The selection is applied on the next frame through AsyncTrigger, after UpdateCustomView
        // has run.
        AsyncTrigger.CreateFrameTrigger(1, SelectGridWingAppearance, parm);
    }

    public void SelectGridWingAppearance(VarStore args)
    {
        if (args == null ||
            args.GetParamsCount() < 1)
        {
            return;
        }
        // Index -1 falls back to the middle entry. With 5 wings that is 5 / 2 = 2, with 4 wings
        // also 2, and with an empty list 0.
        int selectedIndex = (int)args.GetParams(0);
        if (selectedIndex > -1)
        {
            m_gridWingAppearance.SetSelect(selectedIndex);
        }
        else
        {
            int defaultSelectedIndex = m_ListWingCfgData.Count / 2;
            m_gridWingAppearance.SetSelect(defaultSelectedIndex);
        }
    }
    #endregion
    #region 界面显示相关
    /// <summary>
    /// 显示或隐藏翅膀选择界面
    /// </summary>
    /// <param name="bShow"></param>
    private void ShowWingWnd(bool bShow)
    {
        // Calls SetActive only when the state actually changes.
        if (bShow)
        {
            if (!m_ObjWingWnd.activeInHierarchy)
            {
                m_ObjWingWnd.SetActive(true);
            }
        }
        else
        {
            if (m_ObjWingWnd.activeInHierarchy)
            {
                m_ObjWingWnd.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示或隐藏属性界面
    /// </summary>
    /// <param name="bShow"></param>
    /// <param name="nWingType"></param>
    private void ShowPropWnd(bool bShow, int nWingType = 0)
    {
        // Opening the window fills both grids for nWingType. The upgrade info comes from
        // GetWingidUpgradeInfo(nWingType, 4, 9).
        if (bShow)
        {
            if (!m_ObjPropWnd.activeInHierarchy)
            {
                m_ObjPropWnd.SetActive(true);
            }
            // 设置祭祖属性值
            int i = 0;
            m_GridFlyUpProp.ClearCustomGrid();
            WingidupgradeinfoDataVo WingidupgradeinfoDataVo = WingFlyUpDataMgr.GetWingidUpgradeInfo(nWingType, 4, 9);
            WingFlyUpPropInfo info = null;
            if (WingidupgradeinfoDataVo != null)
            {
                // BasePackID and ExPackID are comma lists paired by position, and pairing stops at
                // the shorter list. For example, "a,b,c" with "x,y" gives two rows. The second
                // GetPackValue call overwrites the name and rate flag from the first.
                string[] basePackID = UtilTools.Split(WingidupgradeinfoDataVo.BasePackID, ',');
                string[] exPackID = UtilTools.Split(WingidupgradeinfoDataVo.ExPackID, ',');
                for (; i < basePackID.Length && i < exPackID.Length; i++)
                {
                    info = new WingFlyUpPropInfo();
                    WingFlyUpDataMgr.GetPackValue(basePackID[i], ref info.strPropName, ref info.fBaseValue, ref info.bIsRate);
                    WingFlyUpDataMgr.GetPackValue(exPackID[i], ref info.strPropName, ref info.fAddValue, ref info.bIsRate);
                    m_GridFlyUpProp.AddCustomData(info);
                }
                m_GridFlyUpProp.UpdateCustomView();
            }
            //翅膀御印属性
            m_GridYuYinProp.ClearCustomGrid();
            // Reads stamp keys 1 to 4 for the wing. Missing keys are skipped, so the grid can show
            // fewer than four rows.
            int keyCount = 4;
            WingidstampactiveDataVo WingidstampactiveDataVo = null;
            for (i = 1; i <= keyCount; i++)
            {
                WingidstampactiveDataVo = WingFlyUpDataMgr.GetWingidstampactiveDataByWingType(nWingType, i);
                info = new WingFlyUpPropInfo();
                if (WingidstampactiveDataVo != null)
                {
                    WingFlyUpDataMgr.GetPackValue(WingidstampactiveDataVo.PackageId, ref info.strPropName, ref info.fBaseValue, ref info.bIsRate);
                    m_GridYuYinProp.AddCustomData(info);
                }
            }
            m_GridYuYinProp.UpdateCustomView();
        }
        else
        {
            if (m_ObjPropWnd.activeInHierarchy)
            {
                m_ObjPropWnd.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 从表中获取数据
    /// </summary>
    void GetWingCfgData()
    {
        // Loads only while the cache is empty. After Dispose clears it, the next Refresh reloads
        // it.
        if (m_ListWingCfgData.Count == 0)
        {
            WingFlyUpDataMgr.GetAllWingFlyUpData(ref m_ListWingCfgData);
        }
    }

    //---隐藏当前界面 对应view的close
    public void JustHide()
    {
        // Hides the prefab without releasing anything; Refresh shows it again.
        if (m_prefab != null && m_prefab.gameObject.activeInHierarchy)
        {
            m_prefab.SetActive(false);
        }
    }

    //--释放资源
    public void Dispose()
    {
        // 删除3d模型
        if (m_gridWingAppearance != null)
        {
            // For each grid data item that has a transform, destroys the wing model under its
            // "model" child. It then clears the config cache and drops the background texture
            // reference.
            List<object> datasource = m_gridWingAppearance.mDataSource;
            Dictionary<object, UnityEngine.Transform> datatotran = m_gridWingAppearance.mDataToTrans;
            for (int i = 0; i < datasource.Count; i++)
            {
                if (datatotran.ContainsKey(datasource[i]))
                {
                    Transform obj = datatotran[datasource[i]].GetComponent<UIGridItem>().transform.FindChild("model");
                    if (obj != null)
                    {
                        WingFlyUpDataMgr.DestroyChildObj(obj, true);
                    }
                }
            }
        }
        m_ListWingCfgData.Clear();

        m_TexWingBg = null;
    }

    private void SetWingData()
    {

    }
    #endregion
    #region 技能描述相关
    /// <summary>
    /// 点击技能icon显示描述
    /// </summary>
    /// <param name="gameobj"></param>
    private void OnClickSkillItem(GameObject gameobj)
    {
        // The clicked object's name is its slot index. Clicking an open description closes it,
        // clicking a closed one fills it from the selected wing's SkillDesc and opens it, and
        // every other slot's description is closed.
        string name = gameobj.name;
        int itemidx = UtilTools.IntParse(name);
        UILabel uilbl = null;
        UISprite spDescBg = null;
        for (int i = 0; i < m_ArrySkilPic.Length; i++)
        {
            uilbl = m_ArrySkilPic[i].lblDesc;
            spDescBg = m_ArrySkilPic[i].spDescBg;
            if (i == itemidx)
            {
                if (uilbl.gameObject.activeInHierarchy)
                {
                    uilbl.gameObject.SetActive(false);
                    spDescBg.gameObject.SetActive(false);
                }
                else
                {
                    // Uses the selected wing's SkillDesc at the slot index as the description
                    // text.
                    uilbl.text = TextManager.GetStringForceBR(m_SelectWingData.SkillDesc[itemidx]);
                    uilbl.gameObject.SetActive(true);
                    spDescBg.gameObject.SetActive(true);
                }
            }
            else
            {
                uilbl.gameObject.SetActive(false);
                spDescBg.gameObject.SetActive(false);
            }
        }
    }

    private void HideSkillDesc()
    {
        // Hides each slot's label and background, calling SetActive only on objects that are
        // currently visible.
        for (int i = 0; i < m_ArrySkilPic.Length; i++)
        {
            if (m_ArrySkilPic[i].lblDesc.gameObject.activeInHierarchy)
            {
                m_ArrySkilPic[i].lblDesc.gameObject.SetActive(false);
            }
            if (m_ArrySkilPic[i].spDescBg.gameObject.activeInHierarchy)
            {
                m_ArrySkilPic[i].spDescBg.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设置翅膀的背景图
    /// </summary>
    /// <param name="cfgData"></param>
    private void SetWingBg(WingflyupDataVo cfgData)
    {
        string texName = InstWingflyDataMgr.GetWingBg(cfgData.WingType);
        // Alpha is set to 0.1 both before and after the texture load. The TweenerManager alpha
        // tween then brings the new background in from that low value.
        m_TexWingBg.alpha = 0.1f;
        UtilTools.SetMainTexture(m_TexWingBg, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, texName));
        m_TexWingBg.alpha = 0.1f;
        TweenerManager.Instance.BeginAlpha(m_TexWingBg.gameObject, 2, 1, string.Empty);
    }

    /// <summary>
    /// 设置技能的Icon和描述
    /// </summary>
    private void SetSkillPic(WingflyupDataVo cfgData)
    {
        // Stops at whichever is smaller, the wing's skill count or the four slots. Icons are set
        // by 1-based slot number, and every slot gets the same background from the wing type.
        for (int i = 0; i < cfgData.SkillDesc.Count && i < m_ArrySkilPic.Length; i++)
        {
            WingFlyUpDataMgr.SetSkillIcon(i + 1, m_ArrySkilPic[i].sprtPic);
            //技能背景
            m_ArrySkilPic[i].sprtBg.spriteName = WingFlyUpDataMgr.GetSkillBg(cfgData.WingType).strSkillBg;
        }
        // Descriptions from the previous wing are closed so stale text is never shown.
        HideSkillDesc();// 隐藏所有技能描述
    }
    #endregion

    //--对应该界面的classKey
    public WingTool.WingTabKey GetTabType
    {
        get
        {
            // The tab key and subtab key the parent executor uses to identify this panel.
            return WingTool.WingTabKey.FlyUp;
        }
    }

    public WingTool.SubTabKey GetSubTabType
    {
        get
        {
            return WingTool.SubTabKey.WingChoose;
        }
    }
    #endregion
}
