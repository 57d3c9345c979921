/*
 * Runs the wing advancement panel. It binds the UI children of a prefab and shows one of three
 * wings with its model, background and battle value. It switches between a fly-up tab, a YuYin tab
 * and a XiLian tab, and each tab refreshes its grids and consume-item slots from WingFlyUpDataMgr
 * data. Clicks in OnClick send numbered custom wing-system commands through GameCommand, and
 * server replies come back through the handlers that RegisterMsg registers on the
 * WingFlyUpExecutor. Auto XiLian and auto activation are loops driven by m_CurYuYinStatus and
 * named one-second timers that each successful reply re-arms; SwitchTab, the cancel and back
 * buttons, and JustHide end them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using SysUtils;
using UnityEngine;

/// <summary>
/// 翅膀进阶主类
/// </summary>
public class WingFlyUpMain : IWingPanelTab
{
    #region 常量定义
    /// <summary>
    /// Sizes the per-wing arrays and bounds the wing type loop in RefreshFlyUpPropData, which walks
    /// types 1 to 3. Button names btn0 to btn2 map to wing types 1 to 3 in OnClickWingBtn and
    /// ShowWingBtn.
    /// </summary>
    private const int WING_TYPE_NUM = 3; // 总的翅膀数量(暂时3个)

    /// <summary>
    /// ShowWnd puts these sprite names on the normalSprite of the two tab buttons, so the active
    /// tab gets the pressed sprite and the other the normal one.
    /// </summary>
    private const string TAB_NORMAL_SPRITE = "yijiyeqianbtn-up";
    private const string TAB_PRESS_SPRITE = "yijiyeqianbtn-down";

    /// <summary>
    /// SetTotalPropAfterXiLian picks one of these when the previewed total is above or below the
    /// current total; when the two are equal the arrow is hidden instead.
    /// </summary>
    private const string ARROW_UP_SPRITE = "lvjiantou";
    private const string ARROW_DOWN_SPRITE = "hongjiantou";

    /// <summary>
    /// ShowFightTips puts these on m_SprtFightStatus: the first when the selected wing is the fight
    /// wing, the second when it is an activated wing that is not fighting.
    /// </summary>
    private const string FIGHT_STATUS_ZHAN = "zhan";
    private const string FIGHT_STATUS_XIU = "xiu";
    /// <summary>
    /// Each auto loop has its own timer key, so TimerManager.IsHaveTimer and DestroyTimer can
    /// cancel one loop by name without touching the other.
    /// </summary>
    private const string TIMER_DELAY_AUTO_XILIAN = "WingFlyUpMain.AutoXiLian";
    private const string TIMER_DELAY_AUTO_ACTIVE = "WingFlyUpMain.AutoActive";

    /// <summary>
    /// Scale for summed progress ratios. Each property's progress is in 0..1, and the sum is
    /// multiplied by this and truncated to int for the title labels, e.g. 0.5 + 0.75 = 1.25, shown
    /// as 1250.
    /// </summary>
    private const int WEIGHT_VALUE = 1000;
    #endregion

    #region 自动化脚本需要的UI控件
    /// <summary>
    /// Root of every child lookup in this class; its activeInHierarchy gates OnClick and the server
    /// reply handlers, which return early while it is hidden.
    /// </summary>
    private GameObject m_prefab;

    private UIGrid m_gridFlyUpProp = null;              // 进阶属性grid
    private UIGrid m_gridYuYinProp = null;              // 御印属性(当前属性)grid
    private UIGrid m_gridBeforeXiLian = null;           // 洗练前属性grid
    private UIGrid m_gridAfterXiLian = null;            // 洗练后属性预览grid

    private UITexture m_texWingBg;                      // 背景图

    /// <summary>
    /// Config row of the selected wing. SwitchWing overwrites it, possibly with null when no row
    /// matches, and most refresh paths return early or skip work while it is null.
    /// </summary>
    private WingflyupDataVo m_SelectWingData = null;    // 选择的翅膀类型数据
    /// <summary>
    /// Per-wing objects tweened in ShowWingBtn, indexed by the number in the button name (0 to 2),
    /// not by display order.
    /// </summary>
    private GameObject[] m_ArryTPObject = new GameObject[WING_TYPE_NUM];
    private GameObject[] m_ArryWingBtn = new GameObject[WING_TYPE_NUM];
    /// <summary>
    /// Wing buttons in display order. ShowWingBtn moves the selected button to index 0 and
    /// repositions every button from m_vWingBtnPos by its list index.
    /// </summary>
    private List<GameObject> m_ListWingBtn = new List<GameObject>();

    private int[] m_ArryWingBtnPosIndex = new int[WING_TYPE_NUM];

    private UINumLabel m_NLblBattleValue;                // 战斗力
    private GameObject m_ObjBattleValue;
    private GameObject m_ObjModelParent;

    private GameObject m_BtnUpLevelTab;                  // 进阶tab
    private GameObject m_BtnYuYinTab;                    // 御印tab

    private GameObject m_BtnUpProp = null;               // 进阶属性
    private GameObject m_BtnUpgrade = null;              // 升级
    private GameObject m_BtnUpStage = null;              // 升阶
    private GameObject m_BtnCanActiveWing = null ;       // 可激活翅膀
    private GameObject m_BtnReset = null;                // 更换翅膀

    private GameObject m_ObjSelectItem = null;           // 选中框

    private GameObject m_BtnActive = null;               // 激活技能

    private GameObject m_BtnGoBack;                      // 返回
    private GameObject m_BtnXiLian;                      // 洗练
    private GameObject m_BtnXiLianAgain;                 // 再洗练
    private GameObject m_BtnAutoXiLian;                  // 自动洗练
    private GameObject m_BtnCancelAutoXiLian;            // 停止洗练

    private GameObject m_ObjFight;                       // 出战提示Parent
    private UILabel m_LblFight;                          // "出战/侍战"
    private UISprite m_SprtFightStatus;                  // 是否在出战/侍战状态
    private GameObject m_BtnFight;                       // 是否改变出战状态btn(父物体默认隐藏)

    /// <summary>
    /// Tween targets for m_ArryTPObject: the selected wing's object moves to m_vTPBtnTo and the
    /// others to m_vTPBtnFrom, each over one second.
    /// </summary>
    private Vector3 m_vTPBtnFrom = new Vector3(-300f, 0f, 0f);
    private Vector3 m_vTPBtnTo = new Vector3(40f, 0f, 0f);
    /// <summary>
    /// Slot positions captured from the prefab in OnStart; slot i receives whichever button sits at
    /// list index i after ShowWingBtn reorders the list.
    /// </summary>
    private Vector3[] m_vWingBtnPos = new Vector3[WING_TYPE_NUM];

    /// <summary>
    /// Start points of the model fly-in, indexed by where the selected button sat in m_ListWingBtn
    /// before ShowWingBtn moved it to the front.
    /// </summary>
    private Vector3[] m_vWingFlyPos = new Vector3[WING_TYPE_NUM];  // 翅膀飞进来的起始坐标
    private Vector3 m_vWingFlyCenterPos = new Vector3(-165f, -50f, -400f);             // 翅膀飞到中间的坐标
    private Vector3 m_vWingPos = new Vector3(-165f, 20f, -400f);

    private UILabel m_LblResetTip;                       // 进阶不清零提示
    private UILabel m_LblGetWingTip;                     // 获取翅膀提示"赶紧去获取翅膀吧！"
    private UILabel m_LblGetSkillTip;                    // 获取翅膀技能提示"赶紧去获得御印之力吧！"
    private UILabel m_LblFlyUpTitle;                     // 几阶几层
    private UILabel m_LblYuYinTitle;                     // 御印属性总加成
    private UILabel m_LblBeforeXiLianTitle;              // 洗练Title(洗练前左边)
    private UILabel m_LblAfterXiLianTitle;               // 洗练Title(洗练后右边)

    private UISprite m_SprtArrowUp;                      // 箭头(洗练后属性预览 value1 > value2 向上的箭头)
    private UISprite m_SprtMaxLvl;                       // 进阶属性达到最高阶的提示

    /// <summary>
    /// Total shown on the left XiLian title. SetTotalPropBeforeXiLian stores it so that
    /// SetTotalPropAfterXiLian can colour the preview and choose the arrow by comparing against it.
    /// </summary>
    private int m_nYuYinTotalPropValue;                  // 御印属性总加成

    private GameObject m_ObjSkillInfo;                   // 技能图标父物体
    private GameObject m_ObjSkillBgEffectParent;         // 技能背景特效物体父物体
    /// <summary>
    /// Skill icon roots found as skill1 to skill4. ShowSkillIcon maps property index n to element n
    /// - 1 of this list.
    /// </summary>
    private List<GameObject> m_ListSkillItem = new List<GameObject>();

    /// <summary>
    /// Reused WingFlyUpPropInfo objects for the YuYin grid. RefreshYuYinPropData recreates them
    /// only when the stamp count changes and otherwise overwrites their fields in place on each
    /// refresh.
    /// </summary>
    private List<object> m_ListYuYinPropItem = new List<object>();                  // 御印属性项(当前)
    /// <summary>
    /// Snapshot of the current properties keyed by nPropIndex. RefreshDataBeforeXiLian writes it
    /// and RefreshPropDataAfterXiLian reads it; any index in a reply that is missing here is
    /// dropped from the preview.
    /// </summary>
    private DictionaryEx<int, WingFlyUpPropInfo> m_DicExBeforeXiLianData = new DictionaryEx<int, WingFlyUpPropInfo>(); // 洗练前属性项
    #endregion

    #region Class
    /// <summary>
    /// Item消耗数据类
    /// </summary>
    public class ItemConsume
    {
        public GameObject objItem;
        public UILabel lblCount;
        public UITexture tex;
        public UISprite sprtQuality;
        /// <summary>
        /// Fly-up state the slot belongs to. RefreshFlyUpItemConsume shows only the slots whose
        /// status equals the requested one and hides the rest.
        /// </summary>
        public FlyUpStatus status = FlyUpStatus.NONE;
        /// <summary>
        /// Item ID and required count. YuYin and XiLian slots get them from game config, and fly-up
        /// slots get them from property data or from a server reply.
        /// </summary>
        public string strItemId;
        public int nItemCount;
    }
    #endregion

    #region Enum

    /// <summary>
    /// 进阶状态
    /// </summary>
    public enum FlyUpStatus : byte
    {
        NONE,
        UpLevel,
        UpStage,
        UpProp,
        /// <summary>
        /// Set only in RefreshFlyUpPropData, when the selected wing's status is NONE and
        /// nFullLvlCount is positive; it makes RefreshFlyUpBtnStatus show the activate-wing button.
        /// </summary>
        CanActive,
        /// <summary>
        /// GetWingFluUpStatus returns this when no property is open. RefreshFlyUpPropData turns it
        /// into NONE and hides the stage and level title.
        /// </summary>
        NoActive,
        FULL,
    }

    /// <summary>
    /// tab类别
    /// </summary>
    private enum TabType : byte
    {
        None,
        FlyUp,      // 进阶
        YuYin,      // 御印
        XiLian,     // 洗练
    }

    /// <summary>
    /// 御印状态
    /// </summary>
    public enum YuYinStatus : byte
    {
        NONE,           // 未激活
        ACTIVE,         // 激活
        /// <summary>
        /// The AUTO_ states keep their loops alive: RefreshActiveData and
        /// RefreshPropDataAfterXiLian re-arm the delay timer only while m_CurYuYinStatus holds the
        /// matching value.
        /// </summary>
        AUTO_ACTIVE,    // 自动激活
        XILIAN,         // 洗练
        AUTO_XILIAN,    // 自动洗练
        FULL,           // 属性满了
    }

    /// <summary>
    /// 枚举 - 客户端服务端返回结果状态
    /// </summary>
    private enum eResult : byte
    {
        /// <summary>
        /// Cast from the result int in server replies, so 0 is failure and 1 is success.
        /// </summary>
        OPERATOR_FAIL,          // 操作失败
        OPERATOR_SUCCESS,       // 操作成功
    }
    #endregion

    #region 成员变量
    /// <summary>
    /// Tab root windows keyed by TabType. ShowWnd activates the entry whose key matches the tab and
    /// deactivates all the others.
    /// </summary>
    private DictionaryEx<TabType, GameObject> m_DicExWnd = new DictionaryEx<TabType, GameObject>();
    /// <summary>
    /// Four fly-up consume slots built in InitFlyUpWnd: slot 0 holds the UpProp item and slots 1 to
    /// 3 hold the UpLevel items.
    /// </summary>
    private List<ItemConsume> m_ListFlyUpItemConsume = new List<ItemConsume>();
    private ItemConsume m_ObjActiveConsumeData = new ItemConsume();         // 激活消耗道具数据
    /// <summary>
    /// One XiLian item is shown in two places: slot 1 on the YuYin window and slot 2 on the XiLian
    /// window. InitXiLianWnd copies the ID and count from slot 1, and CanXiLian checks slot 2.
    /// </summary>
    private ItemConsume m_ObjXiLianConsumeData_1 = new ItemConsume();       // 洗练消耗1道具数据(在"御印之力"面板)
    private ItemConsume m_ObjXiLianConsumeData_2 = new ItemConsume();       // 洗练消耗2道具数据(在"洗练"面板)

    private List<WingflyupDataVo> m_ListWingCfgData = new List<WingflyupDataVo>();
    /// <summary>
    /// Set by RefreshYuYinBtnStatus and reset to NONE by StopAutoActive, StopAutoXiLian and
    /// JustHide. RefreshYuYinPropData reads it to keep AUTO_XILIAN across a refresh.
    /// </summary>
    private YuYinStatus m_CurYuYinStatus = YuYinStatus.NONE;
    /// <summary>
    /// Status of the selected wing from the last RefreshFlyUpPropData. RefreshFlyUpItemConsumeArgs
    /// redraws the slots only when this is UpLevel or UpStage.
    /// </summary>
    private FlyUpStatus m_CurFlyUpStatus = FlyUpStatus.NONE;

    private TabType m_CurTabType = TabType.None;            // 当前标签页

    /// <summary>
    /// Per wing type: the model's action ID recorded on the first model load, and the idle clip
    /// loaded from it. Dispose releases the cached clips.
    /// </summary>
    private DictionaryEx<int, string> m_DicWingShowAnimInfoPath = new DictionaryEx<int, string>();
    private DictionaryEx<int, AnimationClip> m_DicWingShowAnimInfo = new DictionaryEx<int,AnimationClip>();
    /// <summary>
    /// RefreshYuYinPropData sets this when every stamp's progress truncates to 1; while it is true,
    /// ReqXiLian shows a tip instead of sending.
    /// </summary>
    private bool m_IsYuYinPropFull = false;                 // 御印属性满没满
    private WingFlyUpExecutor m_objWingFlyUpExecutor = null;  //一阶翅膀主界面
    private WingFlyUpDataMgr m_WingDataMgr = null;
    #endregion 成员变量

    /// <summary>
    /// All control binding and message registration happen here through OnStart; Dispose is the
    /// counterpart that unregisters the handlers.
    /// </summary>
    public WingFlyUpMain(GameObject propTrans,WingFlyUpExecutor parent)
    {
        m_prefab = propTrans;
        m_objWingFlyUpExecutor = parent;
        OnStart();
    }



    #region 属性
    // datamanager
    private WingFlyUpDataMgr InstWingflyDataMgr
    {
        get
        {
            // Fetched from Instance on first use and cached, so later reads skip the lookup.
            if (m_WingDataMgr == null)
            {
                m_WingDataMgr = Instance.Get<WingFlyUpDataMgr>();
            }
            return m_WingDataMgr;
        }
    }
    #endregion

    #region 消息注册
    /// <summary>
    /// 消息注册
    /// </summary>
    private void RegisterMsg()
    {
        // 洗练结果
        if (m_objWingFlyUpExecutor != null)
        {
            // Each handler added here has a matching UnRegisterServerMsg call in UnRegisterMsg.
            // Keep the two lists in step so that Dispose removes every handler it added.
            m_objWingFlyUpExecutor.RegisterServerMsg(WingS2CMessage.WING_S2C_WINGID_STAMP_BAPTISE_SUCCESS, RefreshPropDataAfterXiLian);
            m_objWingFlyUpExecutor.RegisterServerMsg(WingS2CMessage.WING_S2C_ACTIVE_STAMP, RefreshActiveData);
            m_objWingFlyUpExecutor.RegisterServerMsg(WingS2CMessage.WING_S2C_WINGID_REQUEST_UP_ITEMS, RefreshFlyUpItemConsumeArgs);
            m_objWingFlyUpExecutor.RegisterServerMsg(WingS2CMessage.WING_S2C_REQUEST_CUR_USE_WINGID, SetCurFightWing);
            m_objWingFlyUpExecutor.RegisterServerMsg(WingS2CMessage.WING_S2C_UPGRADE_UP_STAGE, RefreshUpgradeData);
            m_objWingFlyUpExecutor.RegisterServerMsg(WingS2CMessage.WING_S2C_REQUEST_WINGID_COMAT, RefreshBattleData);
        }
    }

    /// <summary>
    /// 消息注销
    /// </summary>
    private void UnRegisterMsg()
    {
        if (m_objWingFlyUpExecutor != null)
        {
            m_objWingFlyUpExecutor.UnRegisterServerMsg(WingS2CMessage.WING_S2C_WINGID_STAMP_BAPTISE_SUCCESS, RefreshPropDataAfterXiLian);
            m_objWingFlyUpExecutor.UnRegisterServerMsg(WingS2CMessage.WING_S2C_ACTIVE_STAMP, RefreshActiveData);
            m_objWingFlyUpExecutor.UnRegisterServerMsg(WingS2CMessage.WING_S2C_WINGID_REQUEST_UP_ITEMS, RefreshFlyUpItemConsumeArgs);
            m_objWingFlyUpExecutor.UnRegisterServerMsg(WingS2CMessage.WING_S2C_REQUEST_CUR_USE_WINGID, SetCurFightWing);
            m_objWingFlyUpExecutor.UnRegisterServerMsg(WingS2CMessage.WING_S2C_UPGRADE_UP_STAGE, RefreshUpgradeData);
            m_objWingFlyUpExecutor.UnRegisterServerMsg(WingS2CMessage.WING_S2C_REQUEST_WINGID_COMAT, RefreshBattleData);
        }
    }
    #endregion

    ///////////////////////
    // UIGrid
    /// <summary>
    /// UI初始化
    /// </summary>
    private void OnStart()
    {
        // Order matters below: InitXiLianWnd copies data parsed in InitYuYinWnd, and messages are
        // registered last, once every control a handler touches has been bound.
        m_texWingBg = IView.GetChild<UITexture>("UIControl/bg", m_prefab);
        m_ObjModelParent = IView.GetChild("UIControl/model", m_prefab);
        m_ObjSelectItem = IView.GetChild("UIControl/selectItem", m_prefab);
        m_ObjSelectItem.SetActive(false);

        m_BtnUpLevelTab = IView.GetChild("UIControl/btnUpLevelTab", m_prefab);
        m_BtnYuYinTab = IView.GetChild("UIControl/btnYuYinTab", m_prefab);
        m_ObjFight = IView.GetChild("UIControl/fight", m_prefab);
        m_LblFight = IView.GetChild<UILabel>("UIControl/fight/Label", m_prefab);
        m_BtnFight = IView.GetChild("UIControl/fight/btnFight", m_prefab);
        // Hidden at start; OnClick still handles its click by opening a confirm box for changing
        // the fight wing.
        m_BtnFight.SetActive(false);
        m_SprtFightStatus = IView.GetChild<UISprite>("UIControl/fight/zi", m_prefab);

        m_ListWingBtn.Clear();
        GameObject wingBtn = null;
        for (int i = 0; i < WING_TYPE_NUM; i++)
        {
            // Button i is named btn followed by i, so GetIndexByName can recover i later. The list
            // starts in name order, and each button's starting position becomes slot i.
            m_ArryTPObject[i] = IView.GetChild("UIControl/wing/panel1/hide" + i, m_prefab);
            wingBtn = IView.GetChild("UIControl/wing/panel2/btn" + i, m_prefab);
            UIEventListener.Get(wingBtn).onClick = OnClickWingBtn;
            m_vWingBtnPos[i] = wingBtn.transform.localPosition;
            m_ListWingBtn.Add(wingBtn);
            m_ArryWingBtnPosIndex[i] = i;
        }
        // Fly-in start points: slot 0 comes from above the centre point and slots 1 and 2 from
        // below it, at the same x and z as m_vWingFlyCenterPos.
        m_vWingFlyPos[0] = new Vector3(-165f, 150f, -400);
        m_vWingFlyPos[1] = new Vector3(-165f, -150f, -400);
        m_vWingFlyPos[2] = new Vector3(-165f, -150f, -400);

        m_LblGetWingTip = IView.GetChild<UILabel>("UIControl/lblGetWingTip", m_prefab);
        m_LblGetWingTip.text = TextManager.GetStringForceBR("UIWingFlyUp29");

        m_ObjBattleValue = IView.GetChild("UIControl/battleValue", m_prefab);
        m_NLblBattleValue = IView.GetChild<UINumLabel>("UIControl/battleValue/lblBattleValue", m_prefab);

        GameObject objt = null;
        objt = IView.GetChild("UIControl/FlyUpWnd", m_prefab);
        // Stored under their TabType so that ShowWnd and SwitchTab can toggle the windows by key.
        m_DicExWnd.Add(TabType.FlyUp, objt);
        objt = IView.GetChild("UIControl/YuYinWnd", m_prefab);
        m_DicExWnd.Add(TabType.YuYin, objt);
        objt = IView.GetChild("UIControl/XiLianWnd", m_prefab);
        m_DicExWnd.Add(TabType.XiLian, objt);

        InitFlyUpWnd();
        InitYuYinWnd();
        InitXiLianWnd();

        RegisterMsg();
    }

    /// <summary>
    /// Click翅膀Btn
    /// </summary>
    private void OnClickWingBtn(GameObject gameobj)
    {
        if (gameobj != null)
        {
            // A button named btn2 gives index 2 and wing type 3; a name that fails to parse gives
            // index 0 and wing type 1.
            int index = GetIndexByName(gameobj, "btn");
            WingType eType = (WingType)(index + 1);  // 1, 2, 3
            SwitchWing(eType);
        }
    }

    /// <summary>
    /// 进阶
    /// </summary>
    private void InitFlyUpWnd()
    {
        m_BtnUpProp = IView.GetChild("UIControl/FlyUpWnd/btnUpProp", m_prefab);     // 激活
        m_BtnReset = IView.GetChild("UIControl/FlyUpWnd/btnReset", m_prefab);    // 跳转到翅膀选择界面	


        m_BtnUpgrade = IView.GetChild("UIControl/FlyUpWnd/btnUpgrade", m_prefab);
        m_BtnUpStage = IView.GetChild("UIControl/FlyUpWnd/btnUpStage", m_prefab);

        m_BtnCanActiveWing = IView.GetChild("UIControl/FlyUpWnd/btnCanActive", m_prefab);
        m_LblFlyUpTitle = IView.GetChild<UILabel>("UIControl/FlyUpWnd/lblTitle", m_prefab);

        m_LblResetTip = IView.GetChild<UILabel>("UIControl/FlyUpWnd/ConsumeItem/lblResetDesc", m_prefab);
        m_SprtMaxLvl = IView.GetChild<UISprite>("UIControl/FlyUpWnd/ConsumeItem/maxLvl", m_prefab);
        m_SprtMaxLvl.gameObject.SetActive(false);

        m_ListFlyUpItemConsume.Clear();
        // Slot 0 becomes the UpProp slot and slots 1 to 3 the UpLevel slots;
        // RefreshFlyUpItemConsumeArgs fills the UpLevel slots in this order.
        for (int i = 0; i < 4; ++i)
        {
            ItemConsume data = new ItemConsume();

            data.objItem = IView.GetChild("UIControl/FlyUpWnd/ConsumeItem/item" + i, m_prefab);
            UIEventListener.Get(data.objItem).onClick = OnClickToolItem;

            data.lblCount = IView.GetChild<UILabel>("UIControl/FlyUpWnd/ConsumeItem/item" + i + "/lblConsume", m_prefab);
            data.tex = IView.GetChild<UITexture>("UIControl/FlyUpWnd/ConsumeItem/item" + i + "/icon", m_prefab);
            data.sprtQuality = IView.GetChild<UISprite>("UIControl/FlyUpWnd/ConsumeItem/item" + i + "/Quality", m_prefab);
            if (i == 0)
            {
                data.status = FlyUpStatus.UpProp;
            }
            else
            {
                data.status = FlyUpStatus.UpLevel;
            }
            m_ListFlyUpItemConsume.Add(data);
        }

        m_gridFlyUpProp = IView.GetChild<UIGrid>("UIControl/FlyUpWnd/ScrollViewProp/UIGrid", m_prefab);
        if (m_gridFlyUpProp != null)
        {
            // The bound callback draws each grid item from its oData, which holds a
            // WingFlyUpPropInfo added by RefreshFlyUpPropData.
            m_gridFlyUpProp.BindCustomCallBack(OnGridFlyUpPropChange);
            m_gridFlyUpProp.StartCustom();
        }
    }

    /// <summary>
    /// 御印
    /// </summary>
    private void InitYuYinWnd()
    {
        m_ObjSkillInfo = IView.GetChild("UIControl/YuYinWnd/SkillInfo", m_prefab);
        m_LblGetSkillTip = IView.GetChild<UILabel>("UIControl/YuYinWnd/SkillInfo/lblGetSkillTip", m_prefab);
        m_LblGetSkillTip.text = TextManager.GetStringForceBR("UIWingFlyUp30");

        m_BtnActive = IView.GetChild("UIControl/YuYinWnd/SkillInfo/btnActive", m_prefab);
        UtilTools.InstantiateUIEffectLayer(m_BtnActive.transform, "UI_cbqianghua", 160 * Vector3.one, Vector3.zero, null, -1,1);

        m_ObjActiveConsumeData.lblCount = IView.GetChild<UILabel>("UIControl/YuYinWnd/SkillInfo/btnActive/label", m_prefab);
        m_ObjActiveConsumeData.tex = IView.GetChild<UITexture>("UIControl/YuYinWnd/SkillInfo/btnActive/pic", m_prefab);

        // The config value is split on ':' into item ID then count. With fewer than two parts the
        // activation slot keeps its empty ID and zero count, and CanActive then compares against
        // zero.
        string strXiLianItemConfig = GameConfigManager.GetConfigDataById("WingFlyUp_YuYin_ItemConsume");
        string[] strArry = UtilTools.Split(strXiLianItemConfig, ':');
        if (strArry != null && strArry.Length > 1)
        {
            m_ObjActiveConsumeData.strItemId = strArry[0];
            m_ObjActiveConsumeData.nItemCount = UtilTools.IntParse(strArry[1], 0);
            m_ObjActiveConsumeData.lblCount.text = m_ObjActiveConsumeData.nItemCount.ToString();
            UtilTools.SetItemTexture(m_ObjActiveConsumeData.tex, m_ObjActiveConsumeData.strItemId);
        }

        m_ObjSkillBgEffectParent = IView.GetChild("UIControl/YuYinWnd/SkillInfo/effect", m_prefab);

        // The guard stops a second call from appending duplicates. Lookups that return null are
        // skipped, so the list can hold fewer than four entries.
        if (m_ListSkillItem.Count == 0)
        {
            GameObject skillItem = null;
            for (int i = 1; i <= 4; i++)
            {
                skillItem = IView.GetChild("UIControl/YuYinWnd/SkillInfo/skill" + i, m_prefab);
                if (skillItem != null)
                {
                    m_ListSkillItem.Add(skillItem);
                }
            }
        }

        m_LblYuYinTitle = IView.GetChild<UILabel>("UIControl/YuYinWnd/lblTitle", m_prefab);
        m_BtnXiLian = IView.GetChild("UIControl/YuYinWnd/btnXiLian", m_prefab);

        m_ObjXiLianConsumeData_1.objItem = IView.GetChild("UIControl/YuYinWnd/ConsumeItem", m_prefab);
        UIEventListener.Get(m_ObjXiLianConsumeData_1.objItem).onClick = OnClickToolItem;
        m_ObjXiLianConsumeData_1.lblCount = IView.GetChild<UILabel>("UIControl/YuYinWnd/ConsumeItem/lblConsume", m_prefab);
        m_ObjXiLianConsumeData_1.tex = IView.GetChild<UITexture>("UIControl/YuYinWnd/ConsumeItem/icon", m_prefab);
        m_ObjXiLianConsumeData_1.sprtQuality = IView.GetChild<UISprite>("UIControl/YuYinWnd/ConsumeItem/Quality", m_prefab);

        // Same ID-and-count format as the activation config. The count label is not written here;
        // UpdateConsumeItemInfo writes it later as owned / required.
        string strXiLianItemConfig_1 = GameConfigManager.GetConfigDataById("WingFlyUp_XiLian_ItemConsume");
        string[] strArry_1 = UtilTools.Split(strXiLianItemConfig_1, ':');
        if (strArry_1 != null && strArry_1.Length > 1)
        {
            m_ObjXiLianConsumeData_1.strItemId = strArry_1[0];
            m_ObjXiLianConsumeData_1.nItemCount = UtilTools.IntParse(strArry_1[1], 0);
            UtilTools.SetItemTexture(m_ObjXiLianConsumeData_1.tex, m_ObjXiLianConsumeData_1.strItemId);
        }

        m_gridYuYinProp = IView.GetChild<UIGrid>("UIControl/YuYinWnd/ScrollViewProp/UIGrid", m_prefab);
        if (m_gridYuYinProp != null)
        {
            m_gridYuYinProp.BindCustomCallBack(OnGridYuYinPropChange);
            m_gridYuYinProp.StartCustom();
        }
    }

    /// <summary>
    /// 洗练
    /// </summary>
    private void InitXiLianWnd()
    {
        m_BtnGoBack = IView.GetChild("UIControl/XiLianWnd/btnGoback", m_prefab);
        m_BtnXiLianAgain = IView.GetChild("UIControl/XiLianWnd/btnXiLian", m_prefab);
        m_BtnAutoXiLian = IView.GetChild("UIControl/XiLianWnd/btnAutoXiLian", m_prefab);
        m_BtnCancelAutoXiLian = IView.GetChild("UIControl/XiLianWnd/btnCancelAutoXiLian", m_prefab);

        m_LblBeforeXiLianTitle = IView.GetChild<UILabel>("UIControl/XiLianWnd/lblLeftTitle", m_prefab);
        m_LblAfterXiLianTitle = IView.GetChild<UILabel>("UIControl/XiLianWnd/lblRightTitle", m_prefab);

        m_SprtArrowUp = IView.GetChild<UISprite>("UIControl/XiLianWnd/arrowUp", m_prefab);        // 箭头

        m_ObjXiLianConsumeData_2.objItem = IView.GetChild("UIControl/XiLianWnd/ConsumeItem", m_prefab);
        UIEventListener.Get(m_ObjXiLianConsumeData_2.objItem).onClick = OnClickToolItem;
        m_ObjXiLianConsumeData_2.tex = IView.GetChild<UITexture>("UIControl/XiLianWnd/ConsumeItem/icon", m_prefab);
        m_ObjXiLianConsumeData_2.lblCount = IView.GetChild<UILabel>("UIControl/XiLianWnd/ConsumeItem/lblConsume", m_prefab);
        m_ObjXiLianConsumeData_2.sprtQuality = IView.GetChild<UISprite>("UIControl/XiLianWnd/ConsumeItem/Quality", m_prefab);

        // Copies the XiLian item parsed in InitYuYinWnd, so InitYuYinWnd must run before this
        // method.
        m_ObjXiLianConsumeData_2.nItemCount = m_ObjXiLianConsumeData_1.nItemCount;
        m_ObjXiLianConsumeData_2.strItemId = m_ObjXiLianConsumeData_1.strItemId;
        UtilTools.SetItemTexture(m_ObjXiLianConsumeData_2.tex, m_ObjXiLianConsumeData_2.strItemId);

        m_gridBeforeXiLian = IView.GetChild<UIGrid>("UIControl/XiLianWnd/ScrollViewProp1/UIGrid", m_prefab);
        if (m_gridBeforeXiLian != null)
        {
            m_gridBeforeXiLian.BindCustomCallBack(OnGridBeforeXiLianPropChange);
            m_gridBeforeXiLian.StartCustom();
        }

        m_gridAfterXiLian = IView.GetChild<UIGrid>("UIControl/XiLianWnd/ScrollViewProp2/UIGrid", m_prefab);
        if (m_gridAfterXiLian != null)
        {
            m_gridAfterXiLian.BindCustomCallBack(OnGridAfterXiLianPropChange);
            m_gridAfterXiLian.StartCustom();
        }
    }

    ///////////////////////

    /// <summary>
    /// 点击道具
    /// </summary>
    private void OnClickToolItem(GameObject obj)
    {
        // Matches the clicked object against the two XiLian slots first, then the fly-up slots.
        // When nothing matches, the ID stays empty and the tip panel is still requested with it.
        string itemID = string.Empty;
        if (obj == m_ObjXiLianConsumeData_1.objItem)
        {
            itemID = m_ObjXiLianConsumeData_1.strItemId;
        }
        else if (obj == m_ObjXiLianConsumeData_2.objItem)
        {
            itemID = m_ObjXiLianConsumeData_2.strItemId;
        }
        else
        {
            for (int i = 0; i < m_ListFlyUpItemConsume.Count; i++)
            {
                if (obj == m_ListFlyUpItemConsume[i].objItem)
                {
                    itemID = m_ListFlyUpItemConsume[i].strItemId;
                    break;
                }
            }
        }
        PackItemInfo packInfo = Instance.Get<ShowTip>().GetItemInfo(itemID, 1);
        GUIManager.ShowView<ItemTipPanel>(packInfo);
    }

    /// <summary>
    /// 当前点击的进阶技能
    /// </summary>
    private void OnClickSkillItem(GameObject obj)
    {
        Transform childLbl = null;
        Transform childBg = null;
        // Toggles the clicked skill's description and background and hides every other skill's.
        // Since OnClick calls this for every sender, any other click closes all open descriptions.
        for (int i = 0; i < m_ListSkillItem.Count; i++)
        {
            if (obj == m_ListSkillItem[i])
            {
                childLbl = m_ListSkillItem[i].transform.FindChild("lblDesc");
                childBg = m_ListSkillItem[i].transform.FindChild("descBg");
                if (childLbl != null)
                {
                    if (!childLbl.gameObject.activeInHierarchy)
                    {
                        childLbl.gameObject.SetActive(true);
                        childBg.gameObject.SetActive(true);
                    }
                    else
                    {
                        childLbl.gameObject.SetActive(false);
                        childBg.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                m_ListSkillItem[i].transform.FindChild("lblDesc").gameObject.SetActive(false);
                m_ListSkillItem[i].transform.FindChild("descBg").gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// 根据类型获取翅膀的包配置数据
    /// </summary>
    private WingflyupDataVo GetWingCfgDataByType(WingType eWingType)
    {
        // Linear search for the first config row whose WingType matches; returns null when none
        // does.
        for (int i = 0; i < m_ListWingCfgData.Count; i++)
        {
            if (m_ListWingCfgData[i].WingType == (int)eWingType)
            {
                return m_ListWingCfgData[i];
            }
        }
        return null;
    }

    #region 开启战翅，按住左右键切换翅膀
    /// <summary>
    /// 切换翅膀
    /// </summary>
    public void SwitchWing(WingType eWingType)
    {
        // A type with no config row leaves the selection null and stops here. Every step after
        // this line can therefore rely on m_SelectWingData being set.
        m_SelectWingData = GetWingCfgDataByType(eWingType);
        if (m_SelectWingData == null)
        {
            return;
        }
        
        ShowWingBtn(eWingType);                // 显示按钮动画

        if (m_SelectWingData != null)   // 更新背景图
        {
            SetBg(InstWingflyDataMgr.GetWingBg(m_SelectWingData.WingType));
        }

        // Re-enters the current tab so its panels redraw for the new wing; through SwitchTab this
        // also stops any running auto loop.
        SwitchTab(m_CurTabType);
        // The battle value is written only when a registered reply calls UpdateBattleValue. The
        // model loads asynchronously and finishes in OnLoadWingModelComplete.
        ReqBattleValue(eWingType);
        ChangeWingModel();
    }
    #endregion

    /// <summary>
    /// 请求战斗力
    /// </summary>
    private void ReqBattleValue(WingType eWingType)
    {
        // Sends command 15 with the wing type on the wing-system custom channel.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[] { 
            15,
            (int)eWingType});
    }

    /// <summary>
    /// 显示翅膀按钮
    /// </summary>
    private void ShowWingBtn(WingType eCurWingType)
    {
        // Example: list [btn0, btn1, btn2] and type 3 give nWingIndex 2, found at list index 2, so
        // nIndex is 2. The list becomes [btn2, btn0, btn1], and the model starts at
        // m_vWingFlyPos[2].
        int nCurWingType = 0;
        int nWingIndex = (int)eCurWingType - 1;  // 1，2，3 -> 0，1，2
        int nIndex = 0;
        for (int nBtnIndex = 0; nBtnIndex < m_ListWingBtn.Count; nBtnIndex++)
        {
            GameObject wingBtn = m_ListWingBtn[nBtnIndex];
            nCurWingType = GetIndexByName(wingBtn, "btn");
            if (nCurWingType == nWingIndex)
            {
                nIndex = nBtnIndex;          // m_ArryTPObject， m_ArryWingBtn对应的下标

                m_ListWingBtn.RemoveAt(nBtnIndex);
                m_ListWingBtn.Insert(0, wingBtn);
                break;
            }
        }

        for (int i = 0; i < m_ListWingBtn.Count; i++)
        {
            GameObject temp = m_ListWingBtn[i];
            nCurWingType = GetIndexByName(temp, "btn");

            // Positions come from the slot order, not from the button name, so the selected button
            // always lands in slot 0.
            temp.transform.localPosition = m_vWingBtnPos[i];

            if (nCurWingType == nWingIndex)
            {
                // The object is indexed by the button's name number, which lines up with
                // m_ArryTPObject's hide0 to hide2 order.
                TweenerManager.Instance.BeginPosition(m_ArryTPObject[nCurWingType], 1f, m_vTPBtnTo);
            }
            else
            {
                TweenerManager.Instance.BeginPosition(m_ArryTPObject[nCurWingType], 1f, m_vTPBtnFrom);
            }
        }

        // 模型动画
        m_ObjModelParent.transform.localPosition = m_vWingFlyPos[nIndex];
        // Moves the model from the fly-in start point to the centre over one second.
        TweenerManager.Instance.BeginPosition(m_ObjModelParent, 1f, m_vWingFlyCenterPos);
    }

    /// <summary>
    /// 根据name名称来获取其对应索引(如btn0对应0， btn1对应1， btn2对应2)
    /// </summary>
    private int GetIndexByName(GameObject gameobj, string strPrefix)
    {
        // Takes the text after the prefix and parses it. For btn2, IndexOf gives 0, plus the
        // prefix length 3 gives start 3, which leaves the text 2; IntParse gets 0 as its fallback.
        string strTemp = gameobj.name.Substring((gameobj.name.IndexOf(strPrefix) + strPrefix.Length));
        return UtilTools.IntParse(strTemp, 0);
    }

    /// <summary>
    /// 显示出战提示
    /// </summary>
    private void ShowFightTips(bool bShow)
    {
        // Does nothing without a selected wing or a fight root. bShow false only hides the root,
        // while true rebuilds the label and the status sprite.
        if (m_SelectWingData != null && m_ObjFight != null)
        {
            if (bShow)
            {
                WingType eCurWingType = (WingType)m_SelectWingData.WingType;
                WingType eUseWingType = WingFlyUpDataMgr.GetCurFightWingType();
                if (!m_ObjFight.activeInHierarchy)
                {
                    m_ObjFight.SetActive(true);
                }

                m_SprtFightStatus.gameObject.SetActive(true);

                // Compares the selected wing with the fight wing stored in WingFlyUpDataMgr; a
                // match shows the first label and the zhan sprite.
                if (eCurWingType == eUseWingType)
                {
                    m_LblFight.text = TextManager.GetUIString("UIWingFlyUp23");
                    m_SprtFightStatus.gameObject.SetActive(true);

                    m_SprtFightStatus.spriteName = FIGHT_STATUS_ZHAN;
                }
                else
                {
                    m_LblFight.text = TextManager.GetUIString("UIWingFlyUp24");

                    if (InstWingflyDataMgr.IsActive((int)eCurWingType)) // 激活了才会有侍战字符
                    {
                        m_SprtFightStatus.gameObject.SetActive(true);
                        m_SprtFightStatus.spriteName = FIGHT_STATUS_XIU;
                    }
                    else
                    {
                        m_SprtFightStatus.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (m_ObjFight.activeInHierarchy)
                {
                    m_ObjFight.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 显示战斗力
    /// </summary>
    private void ShowBattleValue(bool bShow)
    {
        if (bShow)
        {
            if (!m_ObjBattleValue.activeInHierarchy)
            {
                m_ObjBattleValue.SetActive(true);
            }
        }
        else
        {
            if (m_ObjBattleValue.activeInHierarchy)
            {
                m_ObjBattleValue.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示获取翅膀提示
    /// </summary>
    private void ShowGetWingTip(bool bShow)
    {
        if (bShow)
        {
            if (!m_LblGetWingTip.gameObject.activeInHierarchy)
            {
                m_LblGetWingTip.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_LblGetWingTip.gameObject.activeInHierarchy)
            {
                m_LblGetWingTip.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 更新战力
    /// </summary>
    private void UpdateBattleValue(int nValue = 0)
    {
        // nValue defaults to 0, and the number label writes it through its custom text method.
        m_NLblBattleValue.WriteConstomNumText(nValue.ToString(), "zdl", string.Empty);
    }

    #region 当前属性、洗练属性、洗练后属性 更新func
    /// <summary>
    /// 进阶的属性grid数据更新回调
    /// </summary>
    private void OnGridFlyUpPropChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        // An active property shows base plus add after its name, the max on the right, and white
        // bars. A locked property is greyed and shows the stage-open text for its nCurStage.
        WingFlyUpPropInfo data = item.oData as WingFlyUpPropInfo;

        if (data != null)
        {
            if (data.isActive)
            {
                if (item.mScripts != null && item.mScripts.Length > 0)
                {
                    UILabel lblPropAttr = item.mScripts[0] as UILabel;
                    UILabel lblPropValue = item.mScripts[1] as UILabel;
                    // Example: base 10 and add 5 give the name followed by " +" and the formatted
                    // 15; bIsRate decides the format of both values.
                    lblPropAttr.text = data.strPropName + " +" + WingFlyUpDataMgr.GetPropValueStr(data.fBaseValue + data.fAddValue, data.bIsRate);
                    lblPropValue.text = WingFlyUpDataMgr.GetPropValueStr(data.fMaxValue, data.bIsRate);
                }

                Transform childTrans = item.transform.FindChild("Progress");
                if (childTrans != null)
                {
                    UISlider slider = childTrans.GetComponent<UISlider>();
                    slider.value = data.fCurProgress;

                    UISprite sprt = childTrans.FindChild("Sprite").GetComponent<UISprite>();
                    UISprite bg = childTrans.FindChild("Bg").GetComponent<UISprite>();
                    sprt.color = Color.white;
                    bg.color = Color.white;
                }
            }
            else
            {
                if (item.mScripts != null && item.mScripts.Length > 0)
                {
                    UILabel lblPropAttr = item.mScripts[0] as UILabel;
                    UILabel lblPropValue = item.mScripts[1] as UILabel;

                    // The text key is built from nCurStage, so a UIWingFlyUpOpen string must exist
                    // for every stage number that can reach this line.
                    lblPropAttr.text = LabelTool.GreyString(data.strPropName + "  " + " (" + TextManager.GetUIString("UIWingFlyUpOpen" + data.nCurStage) + ")");
                    lblPropValue.text = LabelTool.GreyString(WingFlyUpDataMgr.GetPropValueStr(data.fMaxValue, data.bIsRate));
                }
                Transform childTrans = item.transform.FindChild("Progress");
                if (childTrans != null)
                {
                    UISlider slider = childTrans.GetComponent<UISlider>();
                    slider.value = data.fCurProgress;

                    UISprite sprt = childTrans.FindChild("Sprite").GetComponent<UISprite>();
                    UISprite bg = childTrans.FindChild("Bg").GetComponent<UISprite>();
                    sprt.color = Color.grey;
                    bg.color = Color.grey;
                }
            }
        }
    }

    /// <summary>
    /// 御印属性，当前属性
    /// </summary>
    private void OnGridYuYinPropChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        WingFlyUpPropInfo data = item.oData as WingFlyUpPropInfo;
        if (data != null)
        {
            if (item.mScripts != null && item.mScripts.Length > 0)
            {
                UILabel lblPropAttr = item.mScripts[0] as UILabel;
                UILabel lblPropValue = item.mScripts[1] as UILabel;

                lblPropAttr.text = data.strPropName;
                // Shows the current added value over the max, e.g. 30/100. The slider uses
                // fCurProgress, which RefreshYuYinPropData sets as a 0..1 ratio.
                lblPropValue.text = WingFlyUpDataMgr.GetPropValueStr(data.fAddValue, data.bIsRate) + "/" +
                                          WingFlyUpDataMgr.GetPropValueStr(data.fMaxValue, data.bIsRate);
            }

            Transform childTrans = item.transform.FindChild("Progress");
            if (childTrans != null)
            {
                UISlider slider = childTrans.GetComponent<UISlider>();
                slider.value = data.fCurProgress;
            }
        }
    }

    /// <summary>
    /// 洗练前，洗练属性属性grid数据更新回调
    /// </summary>
    private void OnGridBeforeXiLianPropChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        WingFlyUpPropInfo data = item.oData as WingFlyUpPropInfo;
        if (data != null)
        {
            if (item.mScripts != null && item.mScripts.Length > 0)
            {
                UILabel lblPropAttr = item.mScripts[0] as UILabel;
                UILabel lblPropValue = item.mScripts[1] as UILabel;

                lblPropAttr.text = data.strPropName;
                // Shows the base value captured before XiLian over the max; fBaseValue is progress
                // times max, set in RefreshDataBeforeXiLian.
                lblPropValue.text = WingFlyUpDataMgr.GetPropValueStr(data.fBaseValue, data.bIsRate) + "/" +
                                          WingFlyUpDataMgr.GetPropValueStr(data.fMaxValue, data.bIsRate);
            }

            Transform childTrans = item.transform.FindChild("Progress");
            if (childTrans != null)
            {
                UISlider slider = childTrans.GetComponent<UISlider>();
                slider.value = data.fCurProgress;
            }
        }
    }

    /// <summary>
    /// 洗练后，洗练属性属性grid数据更新回调
    /// </summary>
    private void OnGridAfterXiLianPropChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        WingFlyUpPropInfo data = item.oData as WingFlyUpPropInfo;
        if (data != null && item.mScripts != null && item.mScripts.Length > 0)
        {
            UILabel lblPropAttr = item.mScripts[0] as UILabel;
            UILabel lblPropValue = item.mScripts[1] as UILabel;

            lblPropAttr.text = data.strPropName;

            // The displayed value is the sum truncated to int and clamped at 0. Example: base 50
            // plus add 10 with max 100 shows a green 60 over 100; base 33.3 plus add 0.5 shows 33.
            float fValue = (int)(data.fBaseValue + data.fAddValue);
            fValue = fValue > 0 ? fValue : 0;
            string strValue1 = WingFlyUpDataMgr.GetPropValueStr(fValue, data.bIsRate);
            string strValue2 = WingFlyUpDataMgr.GetPropValueStr(data.fMaxValue, data.bIsRate);
            // The colour follows the sign of fAddValue only: green when positive, red when
            // negative, plain when zero.
            if (data.fAddValue > 0)
            {
                lblPropValue.text = LabelTool.GreenString(strValue1) + "/" + strValue2;
            }
            else if (data.fAddValue < 0)
            {
                lblPropValue.text = LabelTool.RedString(strValue1) + "/" + strValue2;
            }
            else
            {
                lblPropValue.text = strValue1 + "/" + strValue2;
            }

            Transform childTrans = item.transform.FindChild("Progress");
            if (childTrans != null)
            {
                UISlider slider = childTrans.GetComponent<UISlider>();

                // The progress is recomputed from the truncated value, so 60 over 100 gives 0.6.
                // With fMaxValue 0 the float division yields Infinity or NaN rather than throwing.
                data.fCurProgress = fValue / data.fMaxValue;
                slider.value = data.fCurProgress;
            }
        }
    }
    #endregion

    /// <summary>
    /// Shows the prefab, loads the wing config once, then reselects the wing, which redraws
    /// whatever tab was current. Finally it forces the fly-up tab, so that tab is drawn again at
    /// the end.
    /// </summary>
    public void Refresh(WingInfoVo wingInfoVo)
    {
        if (m_prefab != null && !m_prefab.activeInHierarchy)
        {
            m_prefab.gameObject.SetActive(true);
        }
        GetWingCfgData();
        RefreshWingData();

        // DefaultTips
        SwitchTab(TabType.FlyUp);
    }

    /// <summary>
    /// 刷新当前翅膀数据
    /// </summary>
    public void RefreshWingData()
    {
        // Keeps the current selection across refreshes. With no selection, or type 0, it falls
        // back to the fight wing type held by WingFlyUpDataMgr.
        if (m_SelectWingData != null && m_SelectWingData.WingType != 0)
        {
            SwitchWing((WingType)m_SelectWingData.WingType);
        }
        else
        {
            SwitchWing(WingFlyUpDataMgr.GetCurFightWingType());
        }
    }

    // 刷新当前的出战翅膀
    public void RefreshCurFightWingType(int nWingType)
    {
        // Shows the fight tips when a wing is selected and hides them otherwise; ShowFightTips
        // reads the fight wing type from WingFlyUpDataMgr itself.
        WingType eType = (WingType)nWingType;
        if (m_SelectWingData != null)
        {
            ShowFightTips(true);
        }
        else
        {
            ShowFightTips(false);
        }
    }

    /// <summary>
    /// Ascending order by nPropIndex, used to sort property rows before they are read.
    /// </summary>
    private int ComparePropIndex(WingFlyUpDataMgr.WingIdValueInfo lh, WingFlyUpDataMgr.WingIdValueInfo rh)
    {
        return lh.nPropIndex.CompareTo(rh.nPropIndex);
    }

    /// <summary>
    /// 获取进阶状态
    /// </summary>
    private FlyUpStatus GetWingFluUpStatus(int iType, List<WingFlyUpPropInfo> listItemData)
    {
        // Returns NONE when the wing has no key info or no property rows. Otherwise it builds a
        // WingFlyUpPropInfo per row, appending to listItemData when one is given, and derives the
        // status from the counters below.
        WingFlyUpDataMgr.WingIdKeyInfo wingKeyInfo = InstWingflyDataMgr.GetWingDataByWingType(iType);
        if (wingKeyInfo == null)
        {
            return FlyUpStatus.NONE;
        }

        List<WingFlyUpDataMgr.WingIdValueInfo> wingValueInfo = InstWingflyDataMgr.GetWingPropDataByWingKey(wingKeyInfo.nWingKey);
        if (wingValueInfo == null || wingValueInfo.Count == 0)
        {
            return FlyUpStatus.NONE;
        }

        // After sorting, element 0 is the lowest property index, and its stage plus one seeds
        // nCurStage.
        wingValueInfo.Sort(ComparePropIndex);

        WingFlyUpDataMgr.WingIdValueInfo wingValue = null;
        int isOpenCount = 0;     // 开启的总的属性个数
        int openLvlNineCount = 0;       // 开启的所有属性 为 9 的个数
        int openStageFourCount = 0;     // 开启的所有属性 为 4 的个数
        int fullValueCount = 0; //开启的所有属性 达到满值

        int nCurStage = wingValueInfo[0].nStage + 1; // 当前阶
        for (int i = 0; i < wingValueInfo.Count; i++)
        {
            wingValue = wingValueInfo[i];
            if (wingValue != null)
            {
                // nCurStage is passed by ref, so the call can change it and the changed value
                // carries into the next row; rows that return null are skipped and counted
                // nowhere.
                WingFlyUpPropInfo itemData = WingFlyUpDataMgr.GetFlyUpPackageValue(iType, wingValue.nStage, wingValue.nLvl, wingValue.nPropIndex, wingValue.nProgress, ref nCurStage);
                if (itemData == null)
                {
                    continue;
                }

                // Only this counter checks isActive. The full, level-9 and stage-4 counters below
                // also count inactive rows, and each rule compares its counter with isOpenCount.
                if (itemData.isActive)  // 开启的属性总和
                {
                    isOpenCount++;
                }

                if (listItemData != null)
                {
                    listItemData.Add(itemData);
                }

                if (itemData.fCurProgress >= 1)  // 达到每条属性的上限为满
                {
                    fullValueCount++;
                }

                if (wingValue.nLvl >= 9)  // 已开启的属性要达到每一阶的第9层
                {
                    openLvlNineCount++;
                }

                if (wingValue.nStage >= 4)  // 已开启的属性要达到最高阶
                {
                    openStageFourCount++;
                }
            }
        }

        // Rules for an activated wing: every counter at least isOpenCount gives FULL; level and
        // full without stage gives UpStage; full alone gives UpLevel; otherwise UpProp. An
        // unactivated key gives NONE, and no open property gives NoActive.
        FlyUpStatus eStatus = FlyUpStatus.NONE;
        if (isOpenCount > 0)
        {
            if (wingKeyInfo.nIsActive == 0)
            {
                eStatus = FlyUpStatus.NONE;
            }
            else
            {
                // Example: 3 open properties, all at progress 1 and level 9, but only two at stage
                // 4, give UpStage. If one of them were still below progress 1, the result would be
                // UpProp.
                if (openStageFourCount >= isOpenCount && openLvlNineCount >= isOpenCount && fullValueCount >= isOpenCount)
                {
                    eStatus = FlyUpStatus.FULL;
                }
                else if (openLvlNineCount >= isOpenCount && fullValueCount >= isOpenCount)
                {
                    eStatus = FlyUpStatus.UpStage;
                }
                else if (fullValueCount >= isOpenCount)
                {
                    eStatus = FlyUpStatus.UpLevel;
                }
                else
                {
                    eStatus = FlyUpStatus.UpProp;
                }
            }
        }
        else
        {
            eStatus = FlyUpStatus.NoActive;
        }
        return eStatus;
    }

    #region 更新各种属性数据
    public void RefreshFlyUpPropData()
    {
        // The grid is cleared before the selection check, so with no selected wing it stays empty.
        m_gridFlyUpProp.ClearCustomData();
        if (m_SelectWingData == null)
        {
            return;
        }

        FlyUpStatus eStatus = FlyUpStatus.NONE;
        int nCurStage = 0;
        int nCurLvl = 0;
        string strConsumeItemId = string.Empty;
        int nConsumeItemCount = 0;
        string strIcon = string.Empty;

        List<WingFlyUpPropInfo> listItemData = new List<WingFlyUpPropInfo>();

        m_CurFlyUpStatus = FlyUpStatus.NONE;
        int nFullLvlCount = 0;                  //  计算满级翅膀个数
        // Only the selected wing fills listItemData. Other wing types are evaluated without a
        // list, and their result in eStatus feeds nFullLvlCount.
        for (int iType = 1; iType <= WING_TYPE_NUM; iType++)
        {
            if (iType == m_SelectWingData.WingType)
            {
                m_CurFlyUpStatus = GetWingFluUpStatus(iType, listItemData);
            }
            else
            {
                eStatus = GetWingFluUpStatus(iType, null);
            }
            if (eStatus == FlyUpStatus.FULL)
            {
                nFullLvlCount++;
            }
        }

        // Item消耗
        if (listItemData.Count > 0)
        {
            // The consume item, stage and level all come from the first property row, the lowest
            // index after the sort.
            strConsumeItemId = listItemData[0].strConsumeItemId;
            nConsumeItemCount = listItemData[0].nConsumeItemCount;
            nCurStage = listItemData[0].nCurStage;
            nCurLvl = listItemData[0].nCurLvl;
        }

        // An unactivated wing: status becomes NONE, the title is hidden, every consume slot is
        // hidden, and no action button shows.
        if (m_CurFlyUpStatus == FlyUpStatus.NoActive)
        {
            m_CurFlyUpStatus = FlyUpStatus.NONE;  // 翅膀未激活时，属性默认值颜色改为灰色
            ShowFlyUpLevel(false);

            RefreshFlyUpItemConsume(false, FlyUpStatus.NONE);
            RefreshFlyUpBtnStatus(FlyUpStatus.NONE);
        }
        else
        {
            if (m_CurFlyUpStatus == FlyUpStatus.NONE)
            {
                // The selected wing is NONE while nFullLvlCount is positive, so the activate-wing
                // button is offered instead of the fly-up buttons.
                if (nFullLvlCount > 0)
                {
                    RefreshFlyUpItemConsume(false, FlyUpStatus.CanActive);
                    m_CurFlyUpStatus = FlyUpStatus.CanActive;  // 当前所有属性都为FULL状态，发消息请求客户端显示."可激活"翅膀按钮
                }
                else
                {
                    RefreshFlyUpItemConsume(false, m_CurFlyUpStatus);
                }
            }
            else
            {
                if (m_CurFlyUpStatus == FlyUpStatus.FULL)
                {
                    RefreshFlyUpItemConsume(false, m_CurFlyUpStatus);
                }
                else
                {
                    if (m_CurFlyUpStatus == FlyUpStatus.UpStage)
                    {
                        // UpStage and UpLevel ask the server for their item list. The slots are
                        // drawn when RefreshFlyUpItemConsumeArgs receives it and calls back with
                        // false.
                        RefreshFlyUpItemConsume(true, FlyUpStatus.UpStage);
                    }
                    else if (m_CurFlyUpStatus == FlyUpStatus.UpLevel)
                    {
                        RefreshFlyUpItemConsume(true, FlyUpStatus.UpLevel);
                    }
                    else if (m_CurFlyUpStatus == FlyUpStatus.UpProp)
                    {
                        // UpProp copies the first property's consume item into slot 0 before
                        // drawing, so the UpProp slot always matches the current property data.
                        for (int i = 0; i < m_ListFlyUpItemConsume.Count; i++)
                        {
                            if (m_ListFlyUpItemConsume[i].status == FlyUpStatus.UpProp)
                            {
                                m_ListFlyUpItemConsume[i].strItemId = strConsumeItemId;
                                m_ListFlyUpItemConsume[i].nItemCount = nConsumeItemCount;
                                break;
                            }
                        }
                        RefreshFlyUpItemConsume(false, FlyUpStatus.UpProp);
                    }
                }
            }
            RefreshFlyUpBtnStatus(m_CurFlyUpStatus);
            ShowFlyUpLevel(true, nCurStage, nCurLvl);
        }
        // The grid is filled after the status work, so on every branch it shows all rows of the
        // selected wing.
        for (int i = 0; i < listItemData.Count; i++)
        {
            m_gridFlyUpProp.AddCustomData(listItemData[i]);
        }
        m_gridFlyUpProp.UpdateCustomView();
    }
    #endregion

    #region 更新翅膀模型
    private void ChangeWingModel()
    {
        // Loads the model for the selected wing's first property stage and level. Without key info
        // or property rows it shows the stage 4, level 9 model instead, the same top values
        // GetWingFluUpStatus tests.
        WingidupgradeinfoDataVo data = null;
        string strName = string.Empty;
        string strBattleAction = string.Empty;
        string strShowAction = string.Empty;
        // GetWingModel fills strShowAction, which AssemWingModel receives together with
        // OnLoadWingModelComplete as its completion callback.
        WingFlyUpDataMgr.GetWingModel(m_SelectWingData.WingType, ref strName, ref strBattleAction, ref strShowAction);
        WingFlyUpDataMgr.WingIdKeyInfo wingKeyInfo = InstWingflyDataMgr.GetWingDataByWingType(m_SelectWingData.WingType);
        if (wingKeyInfo == null)
        {
            data = WingFlyUpDataMgr.GetWingidUpgradeInfo(m_SelectWingData.WingType, 4, 9);
            if (data != null)
            {
                WingFlyUpDataMgr.AssemWingModel(data.WingModel, m_ObjModelParent.transform, data.Scale, strShowAction, OnLoadWingModelComplete, false);
            }
            return;
        }

        List<WingFlyUpDataMgr.WingIdValueInfo> wingValueInfo = InstWingflyDataMgr.GetWingPropDataByWingKey(wingKeyInfo.nWingKey);
        if (wingValueInfo == null || wingValueInfo.Count == 0)
        {
            data = WingFlyUpDataMgr.GetWingidUpgradeInfo(m_SelectWingData.WingType, 4, 9);
            if (data != null)
            {
                WingFlyUpDataMgr.AssemWingModel(data.WingModel, m_ObjModelParent.transform, data.Scale, strShowAction, OnLoadWingModelComplete, false);
            }
            return;
        }
        data = WingFlyUpDataMgr.GetWingidUpgradeInfo(m_SelectWingData.WingType, wingValueInfo[0].nStage, wingValueInfo[0].nLvl);
        if (data != null)
        {
            WingFlyUpDataMgr.AssemWingModel(data.WingModel, m_ObjModelParent.transform, data.Scale, strShowAction, OnLoadWingModelComplete, false);
        }
    }

    /// <summary>
    /// 加载翅膀模型回调
    /// </summary>
    private void OnLoadWingModelComplete(object[] args)
    {
        if (args.Length < 0)
        {
            return;
        }
        // args[0] is read as the loaded model. The first load per wing type records the proxy's
        // modelAcionID, then the proxy is cleared and a frame trigger plays the idle clip one
        // frame later.
        GameObject wingObj = args[0] as GameObject;
        if (wingObj != null)
        {
            // 模型动画
            AnimationProxy info = wingObj.GetComponent<AnimationProxy>();
            if (info != null)
            {
                if (!m_DicWingShowAnimInfoPath.ContainsKey(m_SelectWingData.WingType))
                {
                    m_DicWingShowAnimInfoPath.Add(m_SelectWingData.WingType, info.modelAcionID);
                }
                info.Clear();

                // Pushes the wing type then the model; PlayWingShowAnimitionTrigger reads them
                // back by position 0 and 1.
                VarStore varStore = VarStore.CreateVarStore();
                varStore.PushParams(m_SelectWingData.WingType);
                varStore.PushParams(wingObj);
                AsyncTrigger.CreateFrameTrigger(1, PlayWingShowAnimitionTrigger, varStore);
            }
        }
    }

    /// <summary>
    /// 翅膀展示待机动画
    /// </summary>
    public void PlayWingShowAnimitionTrigger(VarStore args)
    {
        // The indexer on m_DicWingShowAnimInfoPath needs the entry that OnLoadWingModelComplete
        // records before scheduling this trigger.
        int iWingType = (int)args.GetParams(0);
        GameObject wingObj = args.GetParams(1) as GameObject;
        if (wingObj != null)
        {
            PlayWingShowAnimition(iWingType,wingObj.GetComponent<Animation>(), m_DicWingShowAnimInfoPath[iWingType]);
        }
    }

    private void PlayWingShowAnimition(int iWingType,Animation anim, string strAniCfgName)
    {
        // A cached clip plays at once. Otherwise the animation info is loaded from the
        // Config/AnimationInfos path, its first entry named idle is loaded, cached and played.
        if (m_DicWingShowAnimInfo.ContainsKey(iWingType))
        {
            AnimationClip animShowClip = m_DicWingShowAnimInfo[iWingType];
            if (animShowClip != null && anim != null)
            {
                PlayShowAnimClip(anim, animShowClip);
            }
        }
        else
        {
            string strPath = DelegateProxy.StringBuilder("Config/AnimationInfos/", GetShowAction(strAniCfgName));
            DelegateProxy.LoadAsset(strPath, delegate(VarStore args)
            {
                AnimationProxyInfo infoProxy = args[0] as AnimationProxyInfo;
                args.Collect();
                if (infoProxy != null)
                {
                    AnimationProxy.AnimationInfo[] animationInfos = infoProxy.mAnimations;
                    if (animationInfos != null)
                    {
                        for (int i = 0; i < animationInfos.Length; i++)
                        {
                            if (animationInfos[i].strName == "idle")
                            {
                                DelegateProxy.LoadAsset(animationInfos[i].strPath, delegate(VarStore args2)
                                {
                                    AnimationClip clip = args2[0] as AnimationClip;
                                    args.Collect();
                                    if (clip != null)
                                    {
                                        // Caching the clip under the wing type lets later model
                                        // loads of the same wing skip both asset loads.
                                        m_DicWingShowAnimInfo.Add(iWingType, clip);
                                        PlayShowAnimClip(anim, clip);
                                    }
                                }, true);
                                break;
                            }
                        }
                    }
                }
            }, false);
        }
    }

    private void PlayShowAnimClip(Animation anim, AnimationClip animShowClip)
    {
        if (anim != null)
        {
            // Stops the current animation and reuses an existing clip named idle, adding the
            // loaded one under that name only when none exists; then it plays it.
            anim.Stop();
            anim.clip = anim.GetClip("idle");
            if (anim.clip == null)
            {
                anim.AddClip(animShowClip, "idle");
            }
            anim.Play("idle");
        }
    }

    /// <summary>
    /// 获取翅膀展示动作
    /// </summary>
    private string GetShowAction(string strActionId)
    {
        // Returns empty for a null or empty ID and for IDs without the Action_wing9 prefix.
        // Otherwise it drops the last two characters and appends 01_1, e.g. Action_wing9_ab
        // becomes Action_wing9_01_1.
        string strShowAction = string.Empty;
        if (string.IsNullOrEmpty(strActionId))
        {
            return strShowAction;
        }

        if (strActionId.StartsWith("Action_wing9"))
        {
            strShowAction = strActionId.Remove((strActionId.Length - 2));
            strShowAction = strShowAction + "01_1";
        }
        return strShowAction;
    }
    #endregion

    #region 更新御印之力的数据
    public void RefreshYuYinPropData()
    {
        // Without a selection or stamp data, the grid is cleared and neither the buttons nor the
        // title are touched.
        if (m_SelectWingData == null)
        {
            m_gridYuYinProp.ClearCustomGrid();
            return;
        }

        YuYinStatus eCurYuyInStatus = YuYinStatus.NONE;

        List<WingFlyUpDataMgr.WingIdStampInfo> wingIdStampInfo = InstWingflyDataMgr.GetWingIdStampDataByWingType(m_SelectWingData.WingType);
        if (wingIdStampInfo == null)
        {
            m_gridYuYinProp.ClearCustomGrid();
            return;
        }
        // The item list is rebuilt only when the stamp count differs; otherwise the existing
        // objects are overwritten, and the grid is refreshed from the whole list below.
        if (m_ListYuYinPropItem.Count != wingIdStampInfo.Count)
        {
            m_ListYuYinPropItem.Clear();
            m_gridYuYinProp.ClearCustomGrid();
            for (int i = 0; i < wingIdStampInfo.Count; i++)
            {
                m_ListYuYinPropItem.Add(new WingFlyUpPropInfo());
            }
        }

        int childCount = 0;
        float fCurTotalProgress = 0;
        WingFlyUpDataMgr.WingIdStampInfo idStampData = null;
        int nFullValueCount = 0;
        for (int i = 0; i < wingIdStampInfo.Count; i++)
        {
            idStampData = wingIdStampInfo[i];
            // An active stamp (nIsActive 1) lights its skill icon and any other value greys it;
            // childCount tallies the active ones.
            if (idStampData.nIsActive == 1)
            {
                childCount++;
                ShowSkillIcon(true, true, idStampData.nPropIndex);
            }
            else
            {
                ShowSkillIcon(true, false, idStampData.nPropIndex);
            }

            WingidstampactiveDataVo stampActiveConfig = WingFlyUpDataMgr.GetWingidstampactiveData(idStampData.nWingKey, idStampData.nPropIndex);
            if (stampActiveConfig == null)
            {
                continue;
            }

            WingFlyUpPropInfo itemData = (WingFlyUpPropInfo)m_ListYuYinPropItem[i];
            if (itemData == null)
            {
                continue;
            }

            WingFlyUpDataMgr.GetPackValue(stampActiveConfig.PackageId, ref itemData.strPropName, ref itemData.fMaxValue, ref itemData.bIsRate);

            // Example: nCurProgress 150 with MaxProgress 200 gives 0.75, so the added value is
            // 0.75 times fMaxValue.
            itemData.fCurProgress = idStampData.nCurProgress / (float)stampActiveConfig.MaxProgress;
            // The int cast counts a property as full only when its ratio is at least 1 and below
            // 2; 0.99 truncates to 0.
            if ((int)itemData.fCurProgress == 1)
            {
                nFullValueCount++;
            }
            itemData.fAddValue = (itemData.fCurProgress * itemData.fMaxValue);
            fCurTotalProgress += itemData.fCurProgress;
        }

        m_gridYuYinProp.UpdateCustomDataListAll(m_ListYuYinPropItem);

        // Also true with zero stamps, since 0 >= 0, which makes ReqXiLian refuse.
        if (nFullValueCount >= wingIdStampInfo.Count)
        {
            m_IsYuYinPropFull = true;
        }
        else
        {
            m_IsYuYinPropFull = false;
        }

        WingFlyUpDataMgr.WingIdKeyInfo wingInfo = InstWingflyDataMgr.GetWingDataByWingType(m_SelectWingData.WingType);
        if (wingInfo != null)
        {
            if (wingInfo.nIsActive == 0)        // 未激活
            {
                eCurYuyInStatus = YuYinStatus.NONE;
            }
            else if(wingInfo.nIsActive == 1)
            {
                // Keeps AUTO_XILIAN when it is already running, so a refresh does not switch the
                // buttons back to manual XiLian.
                if (m_CurYuYinStatus == YuYinStatus.AUTO_XILIAN)
                {
                    eCurYuyInStatus = YuYinStatus.AUTO_XILIAN;
                }
                else
                {
                    eCurYuyInStatus = YuYinStatus.XILIAN;
                }
            }
        }

        // Example: ratios 0.5, 0.25, 1 and 0 sum to 1.75, so the title shows 1750.
        fCurTotalProgress *= WEIGHT_VALUE;

        SetYuYinTitleText((int)fCurTotalProgress);
        RefreshYuYinBtnStatus(eCurYuyInStatus);
        UpdateYuYinItemCount(eCurYuyInStatus);
    }

    private void SetYuYinTitleText(int nPropValue)
    {
        m_LblYuYinTitle.text = TextManager.GetString("UIWingFlyUp16", nPropValue);
    }

    /// <summary>
    /// 显示技能图标
    /// </summary>
    /// <param name="bShowParent">显示父技能图标</param>
    /// <param name="bShowChild">显示该子技能图标</param>
    /// <param name="nIndex">激活技能属性 IndexKey</param>
    private void ShowSkillIcon(bool bShowParent, bool bShowChild = false, int nIndex = 0)
    {
        // bShowParent false hides the skill root and returns. Otherwise the root is shown, the
        // wing's background effect is ensured, and the icon at nIndex is drawn lit or grey.
        WingFlyUpSkillBg skillBg = null;
        if (bShowParent)
        {
            if (!m_ObjSkillInfo.gameObject.activeInHierarchy)
            {
                m_ObjSkillInfo.gameObject.SetActive(true);
            }

            skillBg = WingFlyUpDataMgr.GetSkillBg(m_SelectWingData.WingType);
            // The effect is rebuilt only when no child with the configured name exists, so
            // switching wings replaces it while re-showing the same wing keeps it.
            if (skillBg != null && m_ObjSkillBgEffectParent.transform.FindChild(skillBg.strYuYinBgEffect) == null)
            {
                WingFlyUpDataMgr.DestroyChildObj(m_ObjSkillBgEffectParent.transform, true);

                UtilTools.InstantiateUIEffect(m_ObjSkillBgEffectParent.transform, skillBg.strYuYinBgEffect, Vector3.one, Vector3.zero, 1);
            }
        }
        else
        {
            if (m_ObjSkillInfo.gameObject.activeInHierarchy)
            {
                m_ObjSkillInfo.gameObject.SetActive(false);
            }
            return;
        }
        // Property indexes outside 1 to the list count are ignored, because element nIndex - 1 is
        // read below.
        if (nIndex < 1 || nIndex > m_ListSkillItem.Count) // [1,4]
        {
            return;
        }
        Transform parent = m_ListSkillItem[nIndex - 1].transform;
        UISprite sprtSkill = parent.FindChild("pic").GetComponent<UISprite>();
        UISprite sprtSkillBg = parent.FindChild("skillBg").GetComponent<UISprite>();
        UILabel lblDesc = parent.FindChild("lblDesc").GetComponent<UILabel>();
        UISprite sprt_lblDescBg = parent.FindChild("descBg").GetComponent<UISprite>();
        Transform trans_Effect = parent.FindChild("effect");
        string strPicPath = string.Empty;
        string strDesc = string.Empty;
        WingFlyUpDataMgr.GetSkillInfo(m_SelectWingData.WingType, nIndex, ref strPicPath, ref strDesc);

        // Each redraw rewrites and hides the description, so an open description closes whenever
        // the icons refresh.
        if (lblDesc != null)
        {
            lblDesc.text = TextManager.GetStringForceBR(strDesc);
            lblDesc.gameObject.SetActive(false);
            sprt_lblDescBg.gameObject.SetActive(false);
        }
        WingFlyUpDataMgr.SetSkillIcon(nIndex, sprtSkill);
        sprtSkillBg.spriteName = WingFlyUpDataMgr.GetSkillBg(m_SelectWingData.WingType).strSkillBg;
        // A lit icon gets white colours and an active effect that is rebuilt on a name change; a
        // grey icon gets grey colours and a hidden effect.
        if (bShowChild)
        {
            if (sprtSkillBg.color != Color.white)
            {
                sprtSkillBg.color = Color.white;
            }

            if (sprtSkill.color != Color.white)
            {
                sprtSkill.color = Color.white;
            }

            if (trans_Effect.FindChild(skillBg.strSkillBgEffect) == null)
            {
                WingFlyUpDataMgr.DestroyChildObj(trans_Effect, true);
                UtilTools.InstantiateUIEffect(trans_Effect, skillBg.strSkillBgEffect, Vector3.one, Vector3.zero, 1);
            }

            if (!trans_Effect.gameObject.activeInHierarchy)
            {
                trans_Effect.gameObject.SetActive(true);
            }
        }
        else
        {
            if (sprtSkill.color != Color.grey)
            {
                sprtSkill.color = Color.grey;
            }

            if (sprtSkillBg.color != Color.grey)
            {
                sprtSkillBg.color = Color.grey;
            }

            if (trans_Effect.gameObject.activeInHierarchy)
            {
                trans_Effect.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 洗练,左边当前属性
    /// </summary>
    public void RefreshDataBeforeXiLian()
    {
        // Must run before a XiLian request, because the reply handler reads the snapshot stored
        // here and compares against the total set here.
        if (m_SelectWingData == null)
        {
            return;
        }

        // 洗练前
        m_DicExBeforeXiLianData.Clear();
        m_gridBeforeXiLian.ClearCustomData();

        float fTotalValue = 0f;             // 总属性值
        List<WingFlyUpDataMgr.WingIdStampInfo> wingIdStampInfo = InstWingflyDataMgr.GetWingIdStampDataByWingType(m_SelectWingData.WingType);
        if (wingIdStampInfo != null)
        {
            WingFlyUpDataMgr.WingIdStampInfo idStampData = null;
            for (int i = 0; i < wingIdStampInfo.Count; i++)
            {
                idStampData = wingIdStampInfo[i];

                WingidstampactiveDataVo stampActiveConfig = WingFlyUpDataMgr.GetWingidstampactiveData(idStampData.nWingKey, idStampData.nPropIndex);
                if (stampActiveConfig == null)
                {
                    continue;
                }
                WingFlyUpPropInfo itemData = new WingFlyUpPropInfo();
                WingFlyUpDataMgr.GetPackValue(stampActiveConfig.PackageId, ref itemData.strPropName, ref itemData.fMaxValue, ref itemData.bIsRate);
                itemData.fCurProgress = idStampData.nCurProgress / (float)stampActiveConfig.MaxProgress;
                // The base value is progress times max, and fMaxProgress is kept so the reply
                // handler can turn raw progress values into property values.
                itemData.fBaseValue = itemData.fCurProgress * itemData.fMaxValue;
                itemData.fMaxProgress = stampActiveConfig.MaxProgress;
                m_DicExBeforeXiLianData.Add(idStampData.nPropIndex, itemData);
                m_gridBeforeXiLian.AddCustomData(itemData);

                fTotalValue += itemData.fCurProgress;
            }
            m_gridBeforeXiLian.UpdateCustomView();

            fTotalValue *= WEIGHT_VALUE;

            // SetTotalPropBeforeXiLian also stores this total for the after-XiLian comparison.
            SetTotalPropBeforeXiLian((int)fTotalValue);
        }
    }

    /// <summary>
    /// 设置 洗练前的左边当前洗练属性
    /// </summary>
    private void SetTotalPropBeforeXiLian(int nTotalProp)
    {
        m_LblBeforeXiLianTitle.text = TextManager.GetString("UIWingFlyUp16", nTotalProp);
        m_nYuYinTotalPropValue = nTotalProp;
    }

    /// <summary>
    /// 设置 右边的洗练后预览属性
    /// </summary>
    private void SetTotalPropAfterXiLian(int nTotalProp)
    {
        // Negative totals are clamped to 0. Example: left 1250, right 1300 gives green with the up
        // arrow; 1200 gives red with the down arrow; 1250 hides the arrow.
        nTotalProp = nTotalProp > 0 ? nTotalProp : 0;
        if (nTotalProp > m_nYuYinTotalPropValue)        // value1 < value2, 绿色，向上箭头 右边[值2] > 左边[值1]
        {
            m_LblAfterXiLianTitle.text = TextManager.GetString("UIWingFlyUp16", LabelTool.GreenString(nTotalProp.ToString()));
            m_SprtArrowUp.spriteName = ARROW_UP_SPRITE;
            m_SprtArrowUp.gameObject.SetActive(true);
        }
        else if (nTotalProp < m_nYuYinTotalPropValue)   // value1 > value2, 红色，向下箭头 右边[值2] > 左边[值1]
        {
            m_LblAfterXiLianTitle.text = TextManager.GetString("UIWingFlyUp16", LabelTool.RedString(nTotalProp.ToString()));
            m_SprtArrowUp.spriteName = ARROW_DOWN_SPRITE;
            m_SprtArrowUp.gameObject.SetActive(true);
        }
        else
        {
            m_LblAfterXiLianTitle.text = TextManager.GetString("UIWingFlyUp16", nTotalProp);
            m_SprtArrowUp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 更新战力
    /// </summary>
    public void RefreshBattleData(VarList args)
    {
        if (!m_prefab.activeInHierarchy)   // view的不可见情况
        {
            return;
        }

        // The payload starts at index 3: result, then battle value. Only the battle value is used.
        int nIndex = 3;
        int nResult = 0;
        int nBattleValue = 0;

        nResult = args.GetInt(nIndex++);
        nBattleValue = args.GetInt(nIndex++);

        UpdateBattleValue(nBattleValue);
    }

    /// <summary>
    /// 更新战力 - 进阶
    /// </summary>
    public void RefreshUpgradeData(VarList args)
    {
        if (!m_prefab.activeInHierarchy)   // view的不可见情况
        {
            return;
        }

        // The payload starts at index 3: result, wing type, then battle value, in a different
        // order from the activation and XiLian replies.
        int nIndex = 3;
        int nResult = 0;
        int nWingType = 0;
        int nBattleValue = 0;

        nResult = args.GetInt(nIndex++);
        nWingType = args.GetInt(nIndex++);
        nBattleValue = args.GetInt(nIndex++);

        UpdateBattleValue(nBattleValue);
    }

    /// <summary>
    /// 激活属性技能
    /// </summary>
    public void RefreshActiveData(VarList args)
    {
        if (!m_prefab.activeInHierarchy)    // view的不可见情况
        {
            return;
        }

        // The payload starts at index 3: wing type, result, then battle value.
        int nIndex = 3;
        int nWingType = args.GetInt(nIndex++);
        int nResult = args.GetInt(nIndex++);
        int nBattleValue = args.GetInt(nIndex++);

        UpdateBattleValue(nBattleValue);

        // auto
        if (m_CurYuYinStatus == YuYinStatus.AUTO_ACTIVE)
        {
            // Auto activation continues only while the status is AUTO_ACTIVE. On success with
            // enough items it re-arms a one-second timer that calls ReqActive; with too few items
            // it shows a tip and switches to ACTIVE, which ends the loop.
            if ((eResult)nResult == eResult.OPERATOR_SUCCESS)
            {
                if (!CanActive())
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild053"), PromptType.Style.OK);
                    RefreshYuYinBtnStatus(YuYinStatus.ACTIVE, true);
                    return;
                }
                
                TimerManager.AddDelayTimer(TIMER_DELAY_AUTO_ACTIVE, 1f, OnTimerDelayAutoActive);
            }
            else
            {
                // On failure the pending timer is removed, and the status is set back to
                // AUTO_ACTIVE.
                if (TimerManager.IsHaveTimer(TIMER_DELAY_AUTO_ACTIVE))
                {
                    TimerManager.DestroyTimer(TIMER_DELAY_AUTO_ACTIVE);
                }
                RefreshYuYinBtnStatus(YuYinStatus.AUTO_ACTIVE, true);
            }
        }
    }

    /// <summary>
    /// 洗练回调
    /// </summary>
    public void RefreshPropDataAfterXiLian(VarList args)
    {
        if (!m_prefab.activeInHierarchy)    // view的不可见情况
        {
            return;
        }

        // Switching here runs StopAutoXiLian, which resets m_CurYuYinStatus to NONE, so the auto
        // branch below continues only when the XiLian tab was already showing.
        if (m_CurTabType != TabType.XiLian)
        {
            SwitchTab(TabType.XiLian);
        }

        int nIndex = 3;
        int nWingType = args.GetInt(nIndex++);
        int nResult = args.GetInt(nIndex++);
        int nBattleValue = args.GetInt(nIndex++);

        UpdateBattleValue(nBattleValue);

        // A failed XiLian removes any pending auto timer and leaves the preview grid untouched.
        if ((eResult)nResult == eResult.OPERATOR_FAIL)           // 洗练失败
        {
            if (TimerManager.IsHaveTimer(TIMER_DELAY_AUTO_XILIAN))
            {
                TimerManager.DestroyTimer(TIMER_DELAY_AUTO_XILIAN);
            }
            RefreshYuYinBtnStatus(YuYinStatus.AUTO_XILIAN, true);     // 洗练失败隐藏， 洗练后Button
        }
        else
        {
            m_gridAfterXiLian.ClearCustomData();
            float fTotalValue = 0f;     // 洗练后总值
            // After the three header ints, the payload is pairs of property index and raw
            // progress, read until the list ends.
            while (nIndex < args.GetCount())
            {
                int nIndexKey = args.GetInt(nIndex++);   // 索引值
                int nValue = args.GetInt(nIndex++);      // 进度条value
                if (m_DicExBeforeXiLianData.ContainsKey(nIndexKey))
                {
                    WingFlyUpPropInfo itemData = new WingFlyUpPropInfo();
                    itemData.strPropName = m_DicExBeforeXiLianData[nIndexKey].strPropName;
                    itemData.fBaseValue = m_DicExBeforeXiLianData[nIndexKey].fBaseValue;
                    itemData.bIsRate = m_DicExBeforeXiLianData[nIndexKey].bIsRate;
                    itemData.fMaxValue = m_DicExBeforeXiLianData[nIndexKey].fMaxValue;
                    // Raw progress is converted to a value. Example: raw 20 with fMaxProgress 200
                    // and max 100 gives add 10; with base 50 the total gains (10 + 50) / 100 =
                    // 0.6.
                    itemData.fAddValue = nValue / m_DicExBeforeXiLianData[nIndexKey].fMaxProgress * itemData.fMaxValue;
                    itemData.fMaxProgress = m_DicExBeforeXiLianData[nIndexKey].fMaxProgress;
                    m_gridAfterXiLian.AddCustomData(itemData);

                    fTotalValue += (itemData.fAddValue + itemData.fBaseValue) / itemData.fMaxValue;
                }
            }

            m_gridAfterXiLian.UpdateCustomView();

            fTotalValue *= WEIGHT_VALUE;

            SetTotalPropAfterXiLian((int)fTotalValue);

            UpdateYuYinItemCount(YuYinStatus.XILIAN);   // 当前"御印之力"面板洗练的消耗物品

            // Auto XiLian re-arms only after a success with enough items in the bag; otherwise it
            // shows a tip and drops back to manual XILIAN.
            if (m_CurYuYinStatus == YuYinStatus.AUTO_XILIAN && (eResult)nResult == eResult.OPERATOR_SUCCESS)
            {
                if (!CanXiLian())
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild053"), PromptType.Style.OK);
                    RefreshYuYinBtnStatus(YuYinStatus.XILIAN, true);
                    return;
                }
                TimerManager.AddDelayTimer(TIMER_DELAY_AUTO_XILIAN, 1f, OnTimerDelayAutoXiLian);
            }
        }
    }

    /// <summary>
    /// 定时器回调 -自动洗练
    /// </summary>
    private void OnTimerDelayAutoXiLian()
    {
        // Captures the current values as the new before side, then requests again; the next reply
        // decides whether the loop continues.
        RefreshDataBeforeXiLian();
        ReqXiLian();
    }

    /// <summary>
    /// 定时器回调 -自动激活
    /// </summary>
    private void OnTimerDelayAutoActive()
    {
        // Sends the next activation request; RefreshActiveData decides whether the loop continues.
        ReqActive();
    }
    #endregion

    #region 进阶Item消耗
    /// <summary>
    /// 返回要消耗的道具列表
    /// </summary>
    public void RefreshFlyUpItemConsumeArgs(VarList args)
    {
        // The payload starts at index 3: wing type, status, then an item string of ID and count
        // pairs separated by commas.
        int nIndex = 3;
        int nWingType = args.GetInt(nIndex++);           // 翅膀类型
        int nStatus = args.GetInt(nIndex++);            // 操作结果状态
        string strItemIdArgs = args.GetString(nIndex++); // 参数

        if (string.IsNullOrEmpty(strItemIdArgs))
        {
            return;
        }

        // Splitting on both separators makes IDs and counts alternate, e.g. a:2,b:5 becomes [a, 2,
        // b, 5].
        string[] strArgs = strItemIdArgs.Split(new[] { ',', ':' }); // 拆分道具ID以及使用数量
        int count = 0;
        nIndex = 0;
        while (nIndex < strArgs.Length)
        {
            string strItemId = strArgs[nIndex++];
            string strItemCount = strArgs[nIndex++];

            // count persists across pairs, so each pair fills the next UpLevel slot. Slot 0 is
            // UpProp, so a:2 goes to slot 1 and b:5 to slot 2; pairs beyond the last slot are
            // dropped.
            for (; count < m_ListFlyUpItemConsume.Count; ++count)
            {
                if (m_ListFlyUpItemConsume[count].status == FlyUpStatus.UpLevel)
                {
                    m_ListFlyUpItemConsume[count].strItemId = strItemId;
                    m_ListFlyUpItemConsume[count].nItemCount = UtilTools.IntParse(strItemCount, 0);
                    count++;
                    break;
                }
            }
        }

        // Redraws only when the current status uses the UpLevel slots; UpStage is drawn with those
        // same slots.
        if (m_CurFlyUpStatus == FlyUpStatus.UpLevel || m_CurFlyUpStatus == FlyUpStatus.UpStage)
        {
            RefreshFlyUpItemConsume(false, m_CurFlyUpStatus);
        }
    }

    /// <summary>
    /// 更新进阶按钮状态
    /// </summary>
    private void RefreshFlyUpBtnStatus(FlyUpStatus status)
    {
        // All four buttons are hidden first, then at most one is shown, so NONE, FULL and NoActive
        // leave them all hidden.
        m_BtnUpProp.SetActive(false);
        m_BtnUpgrade.SetActive(false);
        m_BtnUpStage.SetActive(false);
        m_BtnCanActiveWing.SetActive(false);

        if (status == FlyUpStatus.UpProp)
        {
            m_BtnUpProp.SetActive(true);
        }
        else if (status == FlyUpStatus.UpLevel)
        {
            m_BtnUpgrade.SetActive(true);
        }
        else if (status == FlyUpStatus.UpStage)
        {
            m_BtnUpStage.SetActive(true);
        }
        else if (status == FlyUpStatus.CanActive)
        {
            m_BtnCanActiveWing.SetActive(true);
        }
    }

    /// <summary>
    /// 更新御印按钮状态
    /// </summary>
    private void RefreshYuYinBtnStatus(YuYinStatus eStatus, bool bUpdate = false)
    {
        // NONE hides the XiLian item and the XiLian and activate buttons. Any other status shows
        // them; XILIAN also shows auto and hides cancel, and AUTO_XILIAN swaps the two.
        if (eStatus == YuYinStatus.NONE)
        {
            if (m_ObjXiLianConsumeData_1.objItem.activeInHierarchy)
            {
                m_ObjXiLianConsumeData_1.objItem.SetActive(false);
            }
            m_BtnXiLian.SetActive(false);
            m_BtnActive.SetActive(false);
        }
        else
        {
            if (!m_ObjXiLianConsumeData_1.objItem.activeInHierarchy)
            {
                m_ObjXiLianConsumeData_1.objItem.SetActive(true);
            }
            if (!m_BtnXiLian.activeInHierarchy)
            {
                m_BtnXiLian.SetActive(true);
            }
            if (!m_BtnActive.activeInHierarchy)
            {
                m_BtnActive.SetActive(true);
            }

            if (eStatus == YuYinStatus.XILIAN)
            {
                if (!m_BtnAutoXiLian.activeInHierarchy)
                {
                    m_BtnAutoXiLian.SetActive(true);
                }
                m_BtnCancelAutoXiLian.SetActive(false);
            }
            else if (eStatus == YuYinStatus.AUTO_XILIAN)
            {
                m_BtnAutoXiLian.SetActive(false);
                // The auto button was just deactivated, so this check passes and the cancel button
                // is shown.
                if (!m_BtnAutoXiLian.activeInHierarchy)
                {
                    m_BtnCancelAutoXiLian.SetActive(true);
                }
            }
        }
        // Storing the status here is what starts or ends the auto loops, since the reply handlers
        // read it before re-arming.
        m_CurYuYinStatus = eStatus;
    }

    /// <summary>
    /// 更新进阶道具消耗
    /// </summary>
    private void RefreshFlyUpItemConsume(bool reqServerItemConsume, FlyUpStatus status = FlyUpStatus.NONE)
    {
        if (reqServerItemConsume)
        {
            // Sends command 12 with the wing type and status; the slots are drawn later from the
            // reply in RefreshFlyUpItemConsumeArgs.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[] { 12, 
                                                                                                         m_SelectWingData.WingType,
                                                                                                         (int)status});
        }
        else
        {
            ItemConsume data = null;
            // The max-level sprite and reset tip are hidden first, and each status below turns on
            // only what it needs.
            m_SprtMaxLvl.gameObject.SetActive(false);
            m_LblResetTip.gameObject.SetActive(false);

            // 切换情况
            //  1.一阶 -> 二阶
            //  2.二阶 -> 三阶
            //  3.三阶 -> 四阶
            //  4.每层进度达到上限 -> 升级
            //  5.达到所有属性的每层上限[后面都没有了] -> 升阶/直接可激活翅膀
            //  6.每一层对应的属性为满值的，发消息给服务端，判断是否达到上限
            if (status == FlyUpStatus.UpProp)
            {

            }
            else if (status == FlyUpStatus.UpLevel)
            {
                m_LblResetTip.gameObject.SetActive(true);
                m_LblResetTip.text = TextManager.GetUIString("UIWingFlyUp21");
            }
            else if (status == FlyUpStatus.UpStage)
            {
                m_LblResetTip.gameObject.SetActive(true);
                m_LblResetTip.text = TextManager.GetUIString("UIWingFlyUp09");
            }
            else if (status == FlyUpStatus.FULL)
            {
                // FULL hides every consume slot and shows the max-level sprite instead.
                for (int i = 0; i < m_ListFlyUpItemConsume.Count; i++)
                {
                    data = m_ListFlyUpItemConsume[i];
                    if (data != null)
                    {
                        data.objItem.SetActive(false);
                    }
                }
                m_SprtMaxLvl.gameObject.SetActive(true);
                return;
            }

            string strItemId = string.Empty;
            // UpStage shares the UpLevel slots. For NONE or CanActive, no slot's status matches,
            // so every slot is hidden.
            if (status == FlyUpStatus.UpStage)
            {
                status = FlyUpStatus.UpLevel;
            }

            for (int i = 0; i < m_ListFlyUpItemConsume.Count; i++)
            {
                data = m_ListFlyUpItemConsume[i];
                if (data != null)
                {
                    if (data.status == status)
                    {
                        strItemId = data.strItemId;
                        if (string.IsNullOrEmpty(strItemId))
                        {
                            data.objItem.gameObject.SetActive(false);
                        }
                        else
                        {
                            // Owned count over required count, with the owned number red when it
                            // is short, e.g. owning 3 of 5 shows a red 3 followed by /5. A slot
                            // with an empty ID is hidden.
                            int nItemCount = PackageDataManager.Instance.GetItemCountByItemId(strItemId);
                            if (nItemCount < m_ListFlyUpItemConsume[i].nItemCount)
                            {
                                data.lblCount.text = LabelTool.RedString(nItemCount.ToString()) + "/" + m_ListFlyUpItemConsume[i].nItemCount;
                            }
                            else
                            {
                                data.lblCount.text = nItemCount + "/" + m_ListFlyUpItemConsume[i].nItemCount;
                            }

                            UtilTools.SetItemTexture(data.tex, strItemId);
                            // The quality sprite name is quality followed by the item's quality
                            // from ShowTip.
                            data.sprtQuality.spriteName = "quality" + Instance.Get<ShowTip>().GetItemInfo(strItemId, 1).quality;

                            data.objItem.SetActive(true);
                        }
                    }
                    else
                    {
                        data.objItem.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获取
    /// </summary>
    private ItemConsume GetFlyUpItemConsume()
    {
        // Returns the first UpProp slot. If none has that status, it returns the last entry it
        // examined, or null when the list is empty.
        ItemConsume itemConsume = null;
        for (int i = 0; i < m_ListFlyUpItemConsume.Count; i++)
        {
            itemConsume = m_ListFlyUpItemConsume[i];
            if (itemConsume != null && itemConsume.status == FlyUpStatus.UpProp)
            {
                return itemConsume;
            }
        }
        return itemConsume;
    }
    #endregion

    /// <summary>
    /// 判断材料是否足够
    /// </summary>
    private bool CanFlyUp()
    {
        ItemConsume itemConsume = GetFlyUpItemConsume();
        if (itemConsume != null)
        {
            // With too few items it shows a link tip at the button when a source link exists; it
            // returns false either way, and OnClick then shows the shortage message.
            if (itemConsume.nItemCount > PackageDataManager.Instance.GetItemCountByItemId(itemConsume.strItemId))
            {
                LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(1, itemConsume.strItemId);
                if (link == null)
				{
					return false;
				}
				LinkTipPanel.Show(link, m_BtnUpProp.transform.position, "WingPanel", true);
				return false;
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// 显示进阶几阶几层标题
    /// </summary>
    private void ShowFlyUpLevel(bool isShow, int nStage = 0, int nLvl = 0)
    {
        if (isShow)
        {
             // The title key is chosen by stage and formatted with the level, so a
             // UIWingFlyUpStage string must exist for each stage value passed in.
             m_LblFlyUpTitle.text = "" + TextManager.GetString("UIWingFlyUpStage" + nStage, nLvl);
            if (!m_LblFlyUpTitle.gameObject.activeInHierarchy)
            {
                m_LblFlyUpTitle.gameObject.SetActive(true);
            }
        }
        else
        {
            m_LblFlyUpTitle.gameObject.SetActive(false);
        }
    }

    private void SetBg(string strBgName)
    {
        // The background file name comes from WingFlyUpDataMgr.GetWingBg and is joined to the
        // shared UI background path.
        UtilTools.SetMainTexture(m_texWingBg, ResourceDefine.UIBGTexPath + strBgName);
    }

    /// <summary>
    /// 设置当前的使用翅膀类型
    /// </summary>
    private void SetCurFightWing(VarList args)
    {
        // The payload starts at index 3 with the new fight wing type. It is stored in
        // WingFlyUpDataMgr before SwitchWing, so ShowFightTips reads the new value.
        int nIndex = 3;
        int nWingType = args.GetInt(nIndex++);
        WingFlyUpDataMgr.SetCurFightWingType(nWingType);
        SwitchWing((WingType)nWingType);
    }

    #region 处理操作逻辑
    // 点击事件
    public void OnClick(GameObject sender, object param)
    {
        // Ignores clicks while the prefab is missing or hidden. Each button is matched by
        // reference, and OnClickSkillItem runs for every sender at the end.
        if (m_prefab == null || !m_prefab.activeInHierarchy)
        {
            return;
        }
        if (sender == m_BtnUpLevelTab)
        {
            SwitchTab(TabType.FlyUp);
        }
        else if (sender == m_BtnYuYinTab)
        {
            SwitchTab(TabType.YuYin);
        }
        else if (sender == m_BtnGoBack)
        {
            // Leaving the XiLian window stops auto XiLian before returning to the YuYin tab.
            StopAutoXiLian();
            SwitchTab(TabType.YuYin);
        }
        else if (sender == m_BtnReset)
        {
            if (m_objWingFlyUpExecutor != null)
            {
                m_objWingFlyUpExecutor.RefreshSubTab(WingTool.SubTabKey.WingChoose);
            }
        }
        else if (sender == m_BtnUpProp)    // 进阶属性
        {
            // The UpProp slot's item is checked first; only then is command 6 sent with the
            // selected wing type.
            if (!CanFlyUp())
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild053"), PromptType.Style.OK);
                return;
            }

            if (m_SelectWingData != null)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[] { 6, m_SelectWingData.WingType });
            }
        }
        else if (sender == m_BtnUpgrade) // 升层
        {
            if (m_SelectWingData != null)
            {
                // Level-up, stage-up and wing activation send commands 7, 8 and 19 with the wing
                // type, without an item check on the client.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[] { 7, m_SelectWingData.WingType });
            }
        }
        else if (sender == m_BtnUpStage) // 升阶
        {
            if (m_SelectWingData != null)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[] { 8, m_SelectWingData.WingType });
            }
        }
        else if (sender == m_BtnCanActiveWing) // 是否可以激活翅膀
        {
            if (m_SelectWingData != null)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[] { 19, m_SelectWingData.WingType });
            }
        }
        else if (sender == m_BtnActive) // 激活
        {
            if (!CanActive())
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild053"), PromptType.Style.OK);
                return;
            }

            // Sends command 9, then sets status ACTIVE, so RefreshActiveData does not start the
            // auto loop.
            ReqActive();
            RefreshYuYinBtnStatus(YuYinStatus.ACTIVE, true);
        }
        else if (sender == m_BtnXiLian)     // 洗练
        {
            if (!CanXiLian())
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild053"), PromptType.Style.OK);
                return;
            }

            // The snapshot is taken before the request, so the reply preview compares against the
            // values from the moment of the click.
            RefreshDataBeforeXiLian();
            ReqXiLian();
            RefreshYuYinBtnStatus(YuYinStatus.XILIAN, true);
        }
        else if (sender == m_BtnXiLianAgain) // 再洗练
        {
            if (!CanXiLian())
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild053"), PromptType.Style.OK);
                return;
            }
            RefreshDataBeforeXiLian();
            ReqXiLian();
            RefreshYuYinBtnStatus(YuYinStatus.XILIAN, true);
        }
        else if (sender == m_BtnAutoXiLian) // 自动洗练
        {
            if (!CanXiLian())
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild053"), PromptType.Style.OK);
                return;
            }
            // Setting AUTO_XILIAN after the request makes the reply handler re-arm the timer; the
            // before-snapshot already stored is reused for this first reply.
            ReqXiLian();
            RefreshYuYinBtnStatus(YuYinStatus.AUTO_XILIAN, true);
        }
        else if (sender == m_BtnCancelAutoXiLian)   // 停止自动洗练
        {
            // Removes the pending timer and returns to manual XILIAN buttons.
            StopAutoXiLian();
            RefreshYuYinBtnStatus(YuYinStatus.XILIAN, true);
        }
        else if (sender == m_BtnFight)
        {
            // Asks for confirmation; OnConfirmChangeFightWing sends the change request.
            SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("UIWingFlyUp22"), PromptType.Style.CANCEL, OnConfirmChangeFightWing);
        }

        OnClickSkillItem(sender);
    }

    /// <summary>
    /// 判断激活所消耗的旗帜是否在背包中足够，不足，则跳转至旗帜获取途径
    /// </summary>
    private bool CanActive()
    {
        // Compares bag count with the activation cost. When short, it shows a link tip at the
        // panel when a link exists, and returns false either way.
        int nCurCountHadInPack = PackageDataManager.Instance.GetItemCountByItemId(m_ObjActiveConsumeData.strItemId);
        if (nCurCountHadInPack < m_ObjActiveConsumeData.nItemCount)
        {
            LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(1, m_ObjActiveConsumeData.strItemId);
            if (link == null)
			{
				return false;
			}
			LinkTipPanel.Show(link, m_prefab.transform.position, "WingPanel", true);

            return false;
        }
        return true;
    }

    /// <summary>
    /// 判断洗练所消耗的旗帜是否在背包中足够，不足，则跳转至旗帜获取途径
    /// </summary>
    private bool CanXiLian()
    {
        int nCurCountHadInPack = PackageDataManager.Instance.GetItemCountByItemId(m_ObjXiLianConsumeData_2.strItemId);
        if (nCurCountHadInPack < m_ObjXiLianConsumeData_2.nItemCount)
        {
            LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(1, m_ObjXiLianConsumeData_2.strItemId);
            if (link == null)
			{
				return false;
			}

            // The tip is anchored at the XiLian button on the YuYin tab and at the again button on
            // the XiLian tab; on other tabs no tip is shown.
            if (m_CurTabType == TabType.YuYin)
            {
                LinkTipPanel.Show(link, m_BtnXiLian.transform.position, "WingPanel", true);
            }
            else if (m_CurTabType == TabType.XiLian)
            {
                LinkTipPanel.Show(link, m_BtnXiLianAgain.transform.position, "WingPanel", true);
            }

            return false;
        }
        return true;
    }

    /// <summary>
    /// 回调确认修改出站翅膀
    /// </summary>
    private void OnConfirmChangeFightWing(PromptType prompt)
    {
        if (m_SelectWingData != null)
        {
            // Sends command 14 with the selected wing type whenever a wing is selected.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[] { 14, 
                                                                                       m_SelectWingData.WingType });
        }
    }

    /// <summary>
    /// 激活属性
    /// </summary>
    private void ReqActive()
    {
        if (m_SelectWingData != null)
        {
            // Sends command 9 with the selected wing type; it is used by the activate button and
            // the auto-activation timer.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[] { 9, 
                                                                                       m_SelectWingData.WingType });
        }
    }

    /// <summary>
    /// 洗练请求
    /// </summary>
    private void ReqXiLian()
    {
        // Blocks the request with a tip once every stamp counted as full in the last
        // RefreshYuYinPropData; the auto loop then simply receives no further reply.
        if (m_IsYuYinPropFull)
        {
            SystemText.ShowMsgTips(TextManager.GetString("sys_info_wingid_tips_6"), PromptType.Style.OK);
            return;
        }

        if (m_SelectWingData != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, new object[] { 10, 
                                                                                       m_SelectWingData.WingType});
        }
    }
    #endregion

    #region 更新翅膀Panel
    // 切换标签页
    private void SwitchTab(TabType tab)
    {
        // ShowWnd runs before the stops, so any status set during its refresh is reset to NONE by
        // StopAutoActive and StopAutoXiLian afterwards.
        m_CurTabType = tab;
        ShowWnd(tab);
        StopAutoActive();
        StopAutoXiLian();
    }

    private void UpdateYuYinItemCount(YuYinStatus eStatus)
    {
        // Updates the slot on the visible tab only; on the fly-up tab nothing is written.
        if (m_CurTabType == TabType.YuYin)
        {
            UpdateConsumeItemInfo(m_ObjXiLianConsumeData_1);
        }
        else if (m_CurTabType == TabType.XiLian)
        {
            UpdateConsumeItemInfo(m_ObjXiLianConsumeData_2);
        }
    }

    private void UpdateConsumeItemInfo(ItemConsume stItemConsume)
    {
        // Example: owning 1 of 2 shows a red 1 followed by " / 2"; owning 2 or more shows plain
        // text.
        int nCurCountHadInPack = PackageDataManager.Instance.GetItemCountByItemId(stItemConsume.strItemId);
        if (nCurCountHadInPack >= stItemConsume.nItemCount)
        {
            stItemConsume.lblCount.text = nCurCountHadInPack + " / " + stItemConsume.nItemCount;
        }
        else
        {
            stItemConsume.lblCount.text = LabelTool.RedString(nCurCountHadInPack.ToString()) + " / " + stItemConsume.nItemCount;
        }

        if (stItemConsume.sprtQuality != null)
        {
            stItemConsume.sprtQuality.spriteName = "quality" + ItemManager.GetItemInfo(stItemConsume.strItemId).iColorLevel;
        }
    }

    private void ShowWnd(TabType tab)
    {
        GameObject wnd = null;
        // Walks the window keys through mList and activates only the window for the given tab.
        for (int i = 0; i < m_DicExWnd.Count; i++)
        {
            wnd = m_DicExWnd[m_DicExWnd.mList[i]];
            if (m_DicExWnd.mList[i] == tab)
            {
                if (!wnd.activeInHierarchy)
                {
                    wnd.SetActive(true);
                }
            }
            else
            {
                if (wnd.activeInHierarchy)
                {
                    wnd.SetActive(false);
                }
            }
        }

        if (tab == TabType.FlyUp)
        {
            m_BtnUpLevelTab.GetComponent<UIButton>().normalSprite = TAB_PRESS_SPRITE;
            m_BtnYuYinTab.GetComponent<UIButton>().normalSprite = TAB_NORMAL_SPRITE;

            ShowFightTips(true);

            // The battle value shows only for an activated selected wing; otherwise the get-wing
            // tip shows instead.
            if (m_SelectWingData != null && InstWingflyDataMgr.IsActive(m_SelectWingData.WingType))
            {
                ShowGetWingTip(false);
                ShowBattleValue(true);
            }
            else
            {
                ShowGetWingTip(true);
                ShowBattleValue(false);
            }
            RefreshFlyUpPropData();
        }
        else if (tab == TabType.YuYin)
        {
            m_BtnUpLevelTab.GetComponent<UIButton>().normalSprite = TAB_NORMAL_SPRITE;
            m_BtnYuYinTab.GetComponent<UIButton>().normalSprite = TAB_PRESS_SPRITE;

            ShowFightTips(false);
            ShowBattleValue(false);
            ShowGetWingTip(false);

            RefreshYuYinPropData();
        }
        else if (tab == TabType.XiLian)
        {
            ShowFightTips(false);
            ShowBattleValue(false);
            ShowGetWingTip(false);
        }
    }
    #endregion

    #region 隐藏、显示View
    /// <summary>
    /// 停止主Panel
    /// </summary>
    public void JustHide()
    {
        // Hides the prefab, stops both timers, and resets both statuses so that the next Refresh
        // starts clean.
        if (m_prefab != null && m_prefab.gameObject.activeInHierarchy)
        {
            m_prefab.SetActive(false);
        }

        StopAutoActive();
        StopAutoXiLian();
        m_CurYuYinStatus = YuYinStatus.NONE;
        m_CurFlyUpStatus = FlyUpStatus.NONE;
    }

    private void StopAutoActive()
    {
        // Either stop resets m_CurYuYinStatus to NONE, so calling one also ends the other auto
        // mode's continuation.
        if (TimerManager.IsHaveTimer(TIMER_DELAY_AUTO_ACTIVE))
        {
            TimerManager.DestroyTimer(TIMER_DELAY_AUTO_ACTIVE);
        }
        m_CurYuYinStatus = YuYinStatus.NONE;
    }

    private void StopAutoXiLian()
    {
        if (TimerManager.IsHaveTimer(TIMER_DELAY_AUTO_XILIAN))
        {
            TimerManager.DestroyTimer(TIMER_DELAY_AUTO_XILIAN);
        }
        m_CurYuYinStatus = YuYinStatus.NONE;
    }

    /// <summary>
    /// 翅膀主Pane 关闭和显示操作
    /// </summary>
    public void Dispose()
    {
        // Hides the panel and unregisters the replies first, then releases cached clips, destroys
        // the model, effect children and skill effects, and drops the references.
        JustHide();
        UnRegisterMsg();

        for (int i = 0; i < m_DicWingShowAnimInfo.Count; i++)
        {
            AnimationClip clip = m_DicWingShowAnimInfo[m_DicWingShowAnimInfo.mList[i]];
            if (clip != null)
            {
                // Each cached clip is handed back to DelegateProxy before the dictionary is
                // cleared.
                DelegateProxy.PopCache(clip);
                clip = null;
            }
        }
        m_DicWingShowAnimInfo.Clear();

        if (m_ObjModelParent != null)
        {
            WingFlyUpDataMgr.DestroyChildObj(m_ObjModelParent.transform, false);
            m_ObjModelParent = null;
        }
        m_ListWingCfgData.Clear();

        if (m_ObjSkillBgEffectParent != null)
        {
            WingFlyUpDataMgr.DestroyChildObj(m_ObjSkillBgEffectParent.transform, true);
            m_ObjSkillBgEffectParent = null;
        }

        if (m_ListSkillItem != null)
        {
            for (int i = 0; i < m_ListSkillItem.Count; i++)
            {
                // Destroys each skill's effect children, then nulls the list entry while keeping
                // the list length.
                WingFlyUpDataMgr.DestroyChildObj(m_ListSkillItem[i].transform.FindChild("effect"), true);
                m_ListSkillItem[i] = null;
            }
        }

        m_texWingBg = null;

        m_ListYuYinPropItem.Clear();
    }

    /// <summary>
    /// 获取翅膀进阶tab类型
    /// </summary>
    public WingTool.WingTabKey GetTabType
    {
        // A fixed value, so this panel always reports the fly-up tab and the WingFlyUpMain
        // sub-tab.
        get { return WingTool.WingTabKey.FlyUp; }
    }

    /// <summary>
    /// 获取翅膀子tab类型
    /// </summary>
    public WingTool.SubTabKey GetSubTabType
    {
        get { return WingTool.SubTabKey.WingFlyUpMain; }
    }
    #endregion

    #region 使用协议加载翅膀数据相关信息--方式一
    /// <summary>
    /// 当捕获到有翅膀需要动态加载数据时
    /// </summary>
    private void GetWingCfgData()
    {
        // Loads the wing config rows only while the list is empty, so repeated Refresh calls reuse
        // them until Dispose clears it.
        if (m_ListWingCfgData.Count == 0)
        {
            WingFlyUpDataMgr.GetAllWingFlyUpData(ref m_ListWingCfgData);
        }
    }
    #endregion

    private void GMTest(string strGM)
    {
    }
}
