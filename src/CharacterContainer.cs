/*
 * Drives the main HUD's red notification dots and its activity (function) buttons. InitRedInfo
 * collects the dot objects into redObjs, keyed by RedType, and reds holds the last flag stored for
 * each type. While the role is in the scene, MainViewRedPointManager pushes changes through
 * RedPointCallBack into SetRedInfo, which shows or hides one dot and then recomputes the role
 * icon's combined dot. Activity buttons are described by FunBtnData built from MenuCfg; their
 * stored visibility drives ResetActivityBtnPos for top-level buttons and
 * ResetActivityBtnChildrenPos for grouped ones. The grouped panel slides in and out with a tween,
 * and mIsShowChildren changes only when that tween finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenvaLor.Interface;

public partial class CharacterContainer : MainViewContainer
{
    /// <summary>
    /// Only the first 12 entries of reds, by position, feed the role icon's combined dot, and
    /// GetCharacterRedValue returns false while reds holds fewer entries than this.
    /// </summary>
    private const int CharacterRedLen = 12;

    private const string strSnailFree = "SnailFree";
    //蜗牛儿逃亡标记

    private GameObject roleRed;

    private long mEndTime;

    /// <summary>
    /// Last red flag stored per type. InitDicEx fills keys 0 up to the RedType count minus one, and
    /// SetRedInfo updates only keys already present.
    /// </summary>
    private DictionaryEx<int, bool> reds = new DictionaryEx<int, bool>();

    /// <summary>
    /// Dot objects keyed by the int value of RedType. A type with no entry here is forced to false
    /// in reds by SetRedInfo.
    /// </summary>
    private DictionaryEx<int, GameObject> redObjs = new DictionaryEx<int, GameObject>();

    private GameObject mainFunctionObj;

    private GameObject defaultFunctionObj;

    private GameObject activeFuntionObj;

    private GameObject activeFunctionRoot;

    /// <summary>
    /// Resting local position that InitFunction and SetSkillFunc give mainFunctionObj.
    /// </summary>
    private Vector3 FunctionDefaultV3 = new Vector3(615f, 200f);

    private Vector3 FunctionDisPlayV3 = new Vector3(615f, -100f);

    private List<FunctionButtonObject> functionButtons = new List<FunctionButtonObject>();

    /// <summary>
    /// Scene objects for each activity button. GetActivityBtn returns the sprite from here, so
    /// every red-dot lookup through GetActivityBtnPoint depends on this being filled.
    /// </summary>
    private DictionaryEx<FunBtnDefine, stFunBtnObj> mDicFunBtn = new DictionaryEx<FunBtnDefine, stFunBtnObj>();

    /// <summary>
    /// Per-button settings from MenuCfg. isVisible here decides where the layout methods place each
    /// button and whether they show it.
    /// </summary>
    private DictionaryEx<FunBtnDefine, FunBtnData> mDicFunBtnData = new DictionaryEx<FunBtnDefine, FunBtnData>();

    /// <summary>
    /// Maps activity buttons to function types. Filled once at the end of CreateActivityBtnTable.
    /// </summary>
    private DictionaryEx<FunBtnDefine, FunctionType> mDicBtnTypeMap = new DictionaryEx<FunBtnDefine, FunctionType>();

    private Vector3 mianFunctionUnitStartPos = new Vector3(-370f, 50f);

    private int m_w = 90;

    private int m_h = 90;

    private int maxCountByMain = 9;

    private int fireworksLevel = 20;

    /// <summary>
    /// Passed to OpenOrCloseActivityFunctionObj whenever a button toggle or HideActivityBtns needs
    /// a relayout.
    /// </summary>
    private bool bPop = true;

    private const int DYNAMIC_ACTIVITY_START_INDEX = 4;

    /// <summary>
    /// Number of visible top-level buttons on the first row. ResetActivityBtnPos moves the next
    /// button to a second row.
    /// </summary>
    private const int FirstRowColBtnCount = 4;

    /// <summary>
    /// Number of grouped child buttons per row in ResetActivityBtnChildrenPos.
    /// </summary>
    private const int ChildColBtnCount = 3;

    private string TIMER_ACTIVITY_COUNT_DOWN = "CharacterActivity_";

    //-----动态分配按钮位置 end-----

    private const int CheckServerTime = 60;

    private const float divisor = 86400f;

    private string mTime_battery_Ping = "Time_battery_Ping_Morgan";

    private string mTime_battery_PingForBattery = "Time_battery_Ping_Morgan_just_for_battery";


    //roleInfo
    public static CharacterContainer.SetFunBtnState myDelegate;
    public IGameSceneObj mPlayer;
    public UILabel nameLabel;
    public UISprite headPhoto;
    public UILabel hpLabel;
    public UISprite hpfore;
    public TweenWidth hpAni;
    public UISprite hpAnisp;
    public UnityEngine.GameObject mGuardNode;
    public UILabel hpGuardLabel;
    public UISprite hpGuardfore;
    private int Level = 1;
    private int width = 249;
    private int guardHpWidth = 255;

    public UILabel levelLabel;
    public UINumLabel attackLabel;
    private UISprite mRankSprite;
    public UISprite fightUp;
    public UINumLabel vipLevel;
    private GameObject GloryObject;
    //对应具体图标的Sprite
    private UINumLabel GloryLevelLbl;
    //对应的排名的label

    public UISprite msprPk;// pk状态
    private string bufPrefix = "BufHead_";
    //gameBuff
    private UILabel mBuffIntroduction;
    private UILabel mBuffMenuClick;
    private bool m_IsShowDropDownList;
    private GameObject m_DropDownList;
    private UISprite m_DropDownBG;
    private GameObject m_BtnPeace;
    private GameObject m_BtnFree;
    private GameObject m_BtnProtector;
    //pkButton

    /////////Tips///////////////
    private bool firstEnterGame = true;
    private List<ActiviStateList> giftBagList = new List<ActiviStateList>();
    //开服限时礼包

    //UI_rankPrompt
    private Dictionary<int, int> mActiviRewardDic = new Dictionary<int, int>();
    //判断活动面板信息是否获取

    // Buffer button
    private UIGrid bufferGrid;

    int len = -1;

    private GameObject pop;

    private bool bTweenEffect;

    /// <summary>
    /// Set true by OnFinishedMoveOut and false by OnFinishedMoveIn, so during a tween it still
    /// holds the state from before the tween. IsNeedHideChildBtnPanel returns false while it is
    /// false.
    /// </summary>
    public bool mIsShowChildren = false;
    private GameObject UI_xingxing_0827;
    private GameObject UI_LimitPet;
    private GameObject UI_LimitRechage;

    //男皇、女后职位变更预告--开始
    private GameObject mChangeJobParent;
    private UILabel mChangeJobTimeCountDown;
    private long endTimes = -1;
    private static long changJobTime = 0;
    private static float changJobOldTime = 0;
    private static float changJobNewTime = 0;

    //领地之战副本倒计时开始
    private UILabel manorWarCountDownTimeLbl;
    private static int remainManorWarTime = 0;
    public static bool isClickManorWarPrompt = false;
    public static bool isShowManorWarBtn = false;
    private static float oldTime = 0;
    private static float newTime = 0;
    //领地之战副本倒计时结束


    private GameObject mLeftBottomTab;
    private UILabel mlbTime;
    private UILabel mlbPing;
    private string timerFpsData = "mTime_FPS_Data";
    private string timerFpsGather = "mTime_FPS_Gather";
    private string strSplitChar1 = "00";
    private string strSplitChar2 = ":";
    private string strSplitChar3 = "Ping:";
    private string strSplitChar4 = "ms";

    private const int mGreenPingTopLimit = 200;
    private const int mYellowPingTopLimit = 1000;



    private int mSpBatteryWidth;
    public UISprite mSPbattery;
    private string mTimeForKingChooseChangeCarTips = "TimeForKingDistributeCar";
    private float mRefreshDistributeCarTime = 300;
    public UISprite SPfore;
    public TweenWidth SPAni;
    public UISprite SPAnisp;
    private UISprite mInFightSp;
    //SP 开始
    private const float mRefreshBatteryTime = 300;
    private float showFightTipsTime = 2;
    private string inFightName = "roleInFight";
    private string outFightName = "roleOutFight";
    private int SPwidth = 1200;
    //SP 结束


    //额外添加
    private long hp = 0;
    private long maxHp = 0;
    private long guardhp = 0;
    private long guardmaxHp = 0;

    //Vip
    private int VipLevel = 0;
    //battleABility
    private int BattleAbility;


    //-----小按钮合并 start-----
    private GameObject mChildBtnPanel;
    /// <summary>
    /// Background of the grouped button panel. Its height is resized to fit the child rows, and its
    /// TweenPosition slides the group.
    /// </summary>
    private UISprite mBtnGroup;
    //-----小按钮合并 end-----
    private GameObject m_BtnBenefits;

    //收集功能等级状态开始
    private GameObject lvBack;
    private GameObject fightLogo;
    private GameObject vipBack;
    //收集功能等级状态结束

    private int count;

    private int m_BattleAbility = 0;

    //MainScene
    public const string mKillValueName = "killValue";
    public const string mKillValueState = "killState";
    private static PromptType.CallFunction ui;

    private int mGameActiveType = 0; //关联的玩法
    private int mSecondID = 0;

    bool mbHPZero = false;
    bool mbFullHP = false;

    bool mbGuardHPZero = false;
    bool mbGuardFullHP = false;

    bool mbSPZero = false;
    bool mbFullSP = false;



    private UILabel fpsLabel;
    private UILabel spLabel;
    private UILabel mNwLabel;
    private UILabel bossLabel;
    private UILabel gvgLabel;




    //PK
    //鼠标点击改变PK状态间隔
    private float m_fLastTimePKChange = 0f;
    private const int PKChangeTimeCD = 10;

    private SceneMode mode;
    private GameObject leaderObj;



    public CharacterContainer(GameObject go)
        : base(go, true, true, true)
    { }

    #region UpdateRedRepoint

    private static bool isFirstTimes = true;
    /// <summary>
    /// Looks up each dot under the tab and function-button hierarchy and registers only those
    /// found. A missing node leaves its type unregistered, and SetRedInfo then stores false for it.
    /// </summary>
    private void InitRedInfo()
    {
        roleRed = GetChild("Icon/role/RedPoint");

        GameObject friendPoint = GetChild("tab/TabControlPanel/Btn/Friend/point");
        if (friendPoint != null)
        {
            redObjs[(int)RedType.Friend] = friendPoint;
        }

        GameObject gangPoint = GetChild("tab/TabControlPanel/Btn/Guid/point");
        if (gangPoint != null)
        {
            redObjs[(int)RedType.Gang] = gangPoint;
        }

        GameObject CountryPoint = GetChild("tab/TabControlPanel/Btn/Nation/point");
        if (CountryPoint != null)
        {
            redObjs[(int)RedType.NationWar] = CountryPoint;
        }

        GameObject postPoint = GetChild("tab/TabControlPanel/Btn/Post/point");
        if (postPoint != null)
        {
            redObjs[(int)RedType.JobAppoint] = postPoint;
        }
        GameObject rolePoint = GetChild("tab/TabControlPanel/Btn/Role/point");
        if (rolePoint != null)
        {
            redObjs[(int)RedType.Role] = rolePoint;
        }
        GameObject skillpoint = GetChild("tab/TabControlPanel/Btn/Spell/point");
        if (skillpoint != null)
        {
            redObjs[(int)RedType.Skill] = skillpoint;
        }
        GameObject task = GetChild("tab/TabControlPanel/Btn/Task/point");
        if (task != null)
        {
            redObjs[(int)RedType.Task] = task;
        }
        GameObject pet = GetChild("tab/TabControlPanel/Btn/Pet/point");
        if (pet != null)
        {
            redObjs[(int)RedType.Pet] = pet;
        }
        GameObject mounts = GetChild("tab/TabControlPanel/Btn/Mount/point");
        if (mounts != null)
        {
            redObjs[(int)RedType.Mounts] = mounts;
        }
        GameObject strengthenpoint = GetChild("tab/TabControlPanel/Btn/Strengthen/point");
        if (strengthenpoint != null)
        {
            redObjs[(int)RedType.Strengthen] = strengthenpoint;
        }
        GameObject forgepoint = GetChild("tab/TabControlPanel/Btn/Forge/point");
        if (forgepoint != null)
        {
            redObjs[(int)RedType.Forge] = forgepoint;
        }
        GameObject HuoDongPoint = GetChild("Enable/FunctionBtn/view/Btn/ActivityButton/point");
        if (HuoDongPoint != null)
        {
            redObjs[(int)RedType.HuoDong] = HuoDongPoint;
        }
        // Dots for activity buttons come from the button sprites in mDicFunBtn, so they are found
        // only if those buttons are already registered when this runs.
        GameObject QianDaoPoint = GetActivityBtnPoint(FunBtnDefine.JiangLi);
        if (QianDaoPoint != null)
        {
            redObjs[(int)RedType.QianDao] = QianDaoPoint;
        }
        GameObject ShopBtnPoint = GetChild("Enable/FunctionBtn/view/Btn/ShopButton/point");
        if (ShopBtnPoint != null)
        {
            redObjs[(int)RedType.Shop] = ShopBtnPoint;
        }
        GameObject DailyPoint = GetChild("Enable/FunctionBtn/view/Btn/DailyButton/point");
        if (DailyPoint != null)
        {
            redObjs[(int)RedType.Daily] = DailyPoint;
        }
        GameObject achievePoint = GetChild("tab/TabControlPanel/Btn/Achievement/point");
        if (achievePoint != null)
        {
            redObjs[(int)RedType.Achievement] = achievePoint;
        }
        // The QianDao, EquipmentShop, Bonus and CharacterFirstCharge dots are the points on the
        // JiangLi, HuoDong, QiTianLe and RewardCharge buttons. These are the same four points that
        // GetBenefitsBtnRedStatus combines.
        GameObject ShopItemBtnPoint = GetActivityBtnPoint(FunBtnDefine.HuoDong);
        if (ShopItemBtnPoint != null)
        {
            redObjs[(int)RedType.EquipmentShop] = ShopItemBtnPoint;
        }
        GameObject ShopItemPoint = GetChild("Enable/FunctionBtn/view/Btn/ShopItemButton/point");
        if (ShopItemPoint != null)
        {
            redObjs[(int)RedType.ShopItem] = ShopItemPoint;
        }
        GameObject BonusPoint = GetActivityBtnPoint(FunBtnDefine.QiTianLe);
        if (BonusPoint != null)
        {
            redObjs[(int)RedType.Bonus] = BonusPoint;
        }
        GameObject BenefitsPoint = GetChild("Enable/FunctionBtn/view/Btn/BenefitsButton/point");
        if (BenefitsPoint != null)
        {
            redObjs[(int)RedType.Benefits] = BenefitsPoint;
        }
        GameObject wingpoint = GetChild("tab/TabControlPanel/Btn/Wing/point");
        if (wingpoint != null)
        {
            redObjs[(int)RedType.Wing] = wingpoint;
        }
        GameObject firstChargePoint = GetActivityBtnPoint(FunBtnDefine.RewardCharge);
        if (firstChargePoint != null)
        {
            redObjs[(int)RedType.CharacterFirstCharge] = firstChargePoint;
        }
        GameObject LimitPetPoint = GetChild("Enable/FunctionBtn/view/Btn/LimitTimePet/point");
        if (LimitPetPoint != null)
        {
            redObjs[(int)RedType.LimitPet] = LimitPetPoint;
        }
        GameObject LimitGiftBagPoint = GetActivityBtnPoint(FunBtnDefine.LimitGiftBag);
        if (LimitGiftBagPoint != null)
        {
            redObjs[(int)RedType.LimitGiftBag] = LimitGiftBagPoint;
        }
        GameObject activePointPoint = GetActivityBtnPoint(FunBtnDefine.ActivePoint);
        if (activePointPoint != null)
        {
            redObjs[(int)RedType.ActivePoint] = activePointPoint;
        }
        GameObject changePoint = GetChild("tab/TabControlPanel/Btn/Change/point");
        if (changePoint != null)
        {
            redObjs[(int)RedType.Change] = changePoint;
        }
        GameObject serverGiftPoint = GetActivityBtnPoint(FunBtnDefine.ServerGift);
        if (changePoint != null)
        {
            redObjs[(int)RedType.ServerGift] = serverGiftPoint;
        }
        // Resets every red flag to false after registration, so stale values from an earlier
        // session do not stay set.
        InitDicEx();
    }

    /// <summary>
    /// Applies a flag only for keys already in reds. If the dot object exists and has a parent, the
    /// flag is written to the object and to reds. If the object has no parent, or no dot is
    /// registered for the key, false is stored. If a registered object is null, reds is left
    /// unchanged. In every case the role icon dot is then recomputed.
    /// </summary>
    private void SetRedInfo(int keys, bool result)
    {
        if (reds.ContainsKey(keys))
        {
            if (redObjs.ContainsKey(keys))
            {
                if (redObjs[keys] != null)
                {
                    if (redObjs[keys].transform.parent != null)
                    {

                        // A true Benefits flag is replaced by the combined state of the four
                        // sub-button dots, so Benefits lights only when one of them is really
                        // showing. A false flag is kept as false.
                        if (keys == (int)RedType.Benefits && result)
                        {
                            result = GetBenefitsBtnRedStatus();
                        }

                        // The object is activated only when its state differs, which avoids
                        // redundant SetActive calls.
                        if (redObjs[keys].activeSelf != result)
                        {
                            redObjs[keys].SetActive(result);
                        }
                        reds[keys] = result;
                    }
                    else
                    {
                        reds[keys] = false;
                    }
                }
            }
            else
            {
                reds[keys] = false;
            }
        }

        if (roleRed != null)
        {
            roleRed.SetActive(GetCharacterRedValue());
        }
    }

    /// <summary>
    /// 获取“福利”按钮的红点状态
    /// <summary>
    private bool GetBenefitsBtnRedStatus()
    {
        // Each clause needs the button to be marked visible in FunBtnData and its point to be
        // active. For example, if QiTianLe is visible with its point on, the result is true even
        // when the other three are off.
        if ((GetActivityBtnStatus(FunBtnDefine.JiangLi) && GetActivityBtnPoint(FunBtnDefine.JiangLi).activeSelf)
        || (GetActivityBtnStatus(FunBtnDefine.QiTianLe) && GetActivityBtnPoint(FunBtnDefine.QiTianLe).activeSelf)
        || (GetActivityBtnStatus(FunBtnDefine.RewardCharge) && GetActivityBtnPoint(FunBtnDefine.RewardCharge).activeSelf)
        || (GetActivityBtnStatus(FunBtnDefine.HuoDong) && GetActivityBtnPoint(FunBtnDefine.HuoDong).activeSelf))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 刷新左侧主界面上的“福利”按钮的红点状态
    /// <summary>
    private void SetBenefitsBtnRedStatus()
    {
        // Writes straight to the Benefits entry, so the Benefits dot must have been registered by
        // InitRedInfo.
        bool status = GetBenefitsBtnRedStatus();
        redObjs[(int)RedType.Benefits].SetActive(status);
    }

    /// <summary>
    /// Returns false when reds has fewer than CharacterRedLen entries. Otherwise it ORs the stored
    /// flags of the first 12 keys by position. A key counts only when its dot exists and that dot's
    /// parent object is active, so dots on hidden buttons add nothing.
    /// </summary>
    public bool GetCharacterRedValue()
    {
        bool result = false;
        if (reds == null) return result;
        int key = reds.Count;
        if (key <= 0) return result;
        if (key < CharacterRedLen)
        {
            return result;
        }
        bool isShowRed = false;
        for (int i = 0; i < CharacterRedLen; i++)
        {
            if (redObjs.ContainsKey(reds.GetKey(i)) && redObjs[reds.GetKey(i)] != null)
            {
                if (redObjs[reds.GetKey(i)].transform.parent != null)
                {
                    if (redObjs[reds.GetKey(i)].transform.parent.gameObject.activeSelf)
                    {
                        isShowRed = isShowRed || reds[reds.GetKey(i)];
                    }
                    else
                    {
                        isShowRed = isShowRed || result;
                    }
                }
                else
                {
                    isShowRed = isShowRed || result;
                }
            }
        }
        return isShowRed;
    }

    /// <summary>
    /// Hides every registered dot and the role dot, then clears all flags. OnRoleEnterRedToDo calls
    /// this before it reapplies the current state.
    /// </summary>
    private void RedPointInit()
    {
        if (redObjs != null)
        {
            int redCount = redObjs.Count;
            for (int i = 0; i < redCount; i++)
            {
                if (redObjs[redObjs.GetKey(i)] != null)
                {
                    if (redObjs[redObjs.GetKey(i)].activeSelf)
                    {
                        redObjs[redObjs.GetKey(i)].SetActive(false);
                    }
                }
            }
        }

        if (roleRed != null)
        {
            roleRed.SetActive(false);
        }

        InitDicEx();
    }

    private void InitDicEx()
    {
        if (reds == null)
        {
            reds = new DictionaryEx<int, bool>();
        }

        // Keys are written as 0 up to count minus one, so this covers RedType only as far as its
        // int values fall in that range.
        int redTypeCount = System.Enum.GetValues(typeof(RedType)).Length;
        for (int i = 0; i < redTypeCount; i++)
        {
            reds[i] = false;
        }
    }

    /// <summary>
    /// Clears the dots, subscribes for later changes, then reads the manager's current value for
    /// each type so the HUD matches without waiting for a callback.
    /// </summary>
    private void OnRoleEnterRedToDo()
    {
        RedPointInit();
        MainViewRedPointManager.RedPointRegist(RedPointCallBack);
        int redTypeCount = System.Enum.GetValues(typeof(RedType)).Length;
        for (int i = 0; i < redTypeCount; i++)
        {
            this.SetRedInfo(i, MainViewRedPointManager.GetRedPoint(i));
        }
    }

    /// <summary>
    /// Must pair with the registration in OnRoleEnterRedToDo so the callback does not keep updating
    /// this container after the scene exits.
    /// </summary>
    private void OnSceneExitRedToDo()
    {
        MainViewRedPointManager.RedPointUnRegist(RedPointCallBack);
    }

    /// <summary>
    /// Expects exactly two arguments, a boxed int type and a boxed bool value. Null or any other
    /// count is ignored. Arguments of other boxed types would throw on unboxing.
    /// </summary>
    private void RedPointCallBack(params object[] args)
    {
        if (args == null) return;
        if (args.Length != 2) return;
        int type = (int)args[0];
        bool value = (bool)args[1];
        SetRedInfo(type, value);
    }
    #endregion

    /// <summary>
    /// 活动按钮合并
    /// <summary>
    #region Activity Buttons

    /// <summary>
    /// 创建活动按钮查找表
    /// <summary>
    private void CreateActivityBtnTable()
    {
        // A null MenuCfg list gives zero entries, which leaves mDicFunBtnData empty. A later entry
        // with the same btn overwrites an earlier one, and each entry stores its list index i.
        int iLen = MenuCfg.mListFunBtn == null ? 0 : MenuCfg.mListFunBtn.Count;
        for (int i = 0; i < iLen; i++)
        {
            mDicFunBtnData[MenuCfg.mListFunBtn[i].btn] = new FunBtnData(
            i, MenuCfg.mListFunBtn[i].btn, MenuCfg.mListFunBtn[i].isVisible,
            MenuCfg.mListFunBtn[i].checkUnlock, MenuCfg.mListFunBtn[i].parent,
            MenuCfg.mListFunBtn[i].checkOpen);
            // Passes false for isResetBtnPos so filling the table triggers no relayout per button.
            // This still starts or destroys each button's countdown timer according to its
            // configured visibility.
            ShowActivityBtn(MenuCfg.mListFunBtn[i].btn, MenuCfg.mListFunBtn[i].isVisible, false);
        }

        mDicBtnTypeMap[FunBtnDefine.XianYuan] = FunctionType.XianYuan;
        mDicBtnTypeMap[FunBtnDefine.RiChang] = FunctionType.RiChang;
        mDicBtnTypeMap[FunBtnDefine.JiangLi] = FunctionType.QianDao;
        mDicBtnTypeMap[FunBtnDefine.ShangCheng] = FunctionType.ShangDian;
        mDicBtnTypeMap[FunBtnDefine.ShoujiBangDing] = FunctionType.ShoujiBangDing;
        mDicBtnTypeMap[FunBtnDefine.ShouChong] = FunctionType.ShouChong;
        mDicBtnTypeMap[FunBtnDefine.HuoDong] = FunctionType.HongdongGongneng;
        mDicBtnTypeMap[FunBtnDefine.QiTianLe] = FunctionType.QitianLe;
        mDicBtnTypeMap[FunBtnDefine.LimitTimePet] = FunctionType.LimitTimePet;
        mDicBtnTypeMap[FunBtnDefine.RewardCharge] = FunctionType.RewardCharge;
    }

    /// <summary>
    /// 设置亲友界面按钮的可见性
    /// <summary>
    private void SetActivityBtnStatus(FunBtnDefine btnDef, bool isVisible)
    {
        // Stores visibility only. The sprite is not toggled here, so the change appears only after
        // a layout pass such as ResetActivityBtnPos.
        FunBtnData funBtnData = null;
        if (mDicFunBtnData.TryGetValue(btnDef, out funBtnData) && funBtnData != null)
        {
            funBtnData.isVisible = isVisible;
            // These buttons feed the Benefits group. Becoming visible can turn the Benefits dot
            // on, so it is refreshed. Becoming hidden does not refresh it.
            if (btnDef == FunBtnDefine.JiangLi || btnDef == FunBtnDefine.QiTianLe || btnDef == FunBtnDefine.HuoDong || btnDef == FunBtnDefine.InviteActivity || btnDef == FunBtnDefine.ScanQRCode || btnDef == FunBtnDefine.LimitGiftBag || btnDef == FunBtnDefine.ActivePoint || btnDef == FunBtnDefine.RewardCharge)
            {
                if (isVisible)
                {
                    SetBenefitsBtnRedStatus();
                }
            }
        }
    }

    private void SetActivityPromptType(FunBtnDefine btnDef, ActivePromptEm eActivePrompt)
    {
        FunBtnData faData = GetActivityBtnData(btnDef);
        if (faData != null)
        {
            faData.eActiveType = eActivePrompt;
        }
    }

    /// <summary>
    /// 获取亲友界面按钮的可见性
    /// <summary>
    private bool GetActivityBtnStatus(FunBtnDefine btnDef)
    {
        FunBtnData funBtnData = null;
        if (mDicFunBtnData.TryGetValue(btnDef, out funBtnData) && funBtnData != null)
        {
            return funBtnData.isVisible;
        }
        return false;
    }

    /// <summary>
    /// Returns null when the map is null, the button is absent, or its entry reports IsNull.
    /// </summary>
    private UISprite GetActivityBtn(FunBtnDefine btnDef)
    {
        stFunBtnObj btnObj;
        if (mDicFunBtn != null && mDicFunBtn.TryGetValue(btnDef, out btnObj))
        {
            if (!btnObj.IsNull())
            {
                return btnObj.sprtBtn;
            }
            return null;
        }

        return null;
    }

    private UILabel GetActivityCountDownLabel(FunBtnDefine btnDef)
    {
        stFunBtnObj btnObj;
        if (mDicFunBtn != null && mDicFunBtn.TryGetValue(btnDef, out btnObj))
        {
            return btnObj.lblCountDown;
        }
        return null;
    }

    public FunBtnData GetActivityBtnData(FunBtnDefine btnDef)
    {
        FunBtnData funBtnData = null;
        if (mDicFunBtnData != null && mDicFunBtnData.TryGetValue(btnDef, out funBtnData))
        {
            return funBtnData;
        }
        return null;
    }

    /// <summary>
    /// The dot is the child named "point" directly under the button sprite. It returns null when
    /// either the button or that child is missing.
    /// </summary>
    private GameObject GetActivityBtnPoint(FunBtnDefine btnDef)
    {
        UISprite sprite = GetActivityBtn(btnDef);
        if (sprite != null)
        {
            Transform pointTrs = sprite.transform.FindChild("point");
            if (pointTrs != null)
            {
                return pointTrs.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// The sprite is toggled, and a relayout is requested, only when its active state actually
    /// changes and isResetBtnPos is true. The countdown timer is started on show or destroyed on
    /// hide even when the state was already correct.
    /// </summary>
    private void ShowActivityBtn(FunBtnDefine btnDef, bool isShow = true, bool isResetBtnPos = true)
    {
        UISprite sprite = GetActivityBtn(btnDef);
        if ((sprite != null) && (sprite.gameObject.activeSelf != isShow))
        {
            sprite.gameObject.SetActive(isShow);
            if (isResetBtnPos)
            {
                OpenOrCloseActivityFunctionObj(bPop);
            }
        }
        if (isShow)
        {
            StartActivityTimer(btnDef);
        }
        else
        {
            DestroyActivityCountDown(btnDef);
        }
    }

    /// <summary>
    /// 重置活动按钮位置
    /// <summary>
    private void ResetActivityBtnPos()
    {
        // Lays out visible top-level buttons (parent == Invalid) from right to left, starting at
        // the origin. With widths of 90, the first four sit at x 0, -90, -180 and -270. The fifth
        // starts a new row at (0, -h), where h is the first visible button's height. Because
        // colNum becomes 2 after that, every later button continues leftward on the second row
        // without wrapping again.
        UISprite sprite = null;
        int colNum = 1;
        int totalParentBtns = 0;
        Vector3 startPoint = Vector3.zero;
        int totaleHeight = 0;
        int totaleWidth = 0;
        int count = mDicFunBtnData.Count;
        FunBtnData data = null;

        for (int i = 0; i < count; i++)
        {
            data = mDicFunBtnData[mDicFunBtnData.GetKey(i)];
            if (data == null)
            {
                continue;
            }
            sprite = GetActivityBtn(data.btn);
            // Child buttons and buttons with no sprite are skipped entirely, so their active state
            // is not touched here.
            if (sprite == null || data.parent != FunBtnDefine.Invalid)
            {
                continue;
            }
            if (data.isVisible)
            {
                totalParentBtns++;
                if (totalParentBtns == 1)
                {
                    totaleHeight = sprite.height;
                    totaleWidth = sprite.width;
                }
                else if (colNum == 1)
                {
                    if (totalParentBtns > FirstRowColBtnCount)
                    {
                        colNum++;
                        startPoint.x = 0;
                        startPoint.y -= totaleHeight;
                        totaleWidth += sprite.width;
                    }
                }

                sprite.gameObject.transform.localPosition = startPoint;
                startPoint.x -= sprite.width;
                if (!sprite.gameObject.activeSelf)
                {
                    sprite.gameObject.SetActive(true);
                }
            }
            else
            {
                if (sprite.gameObject.activeSelf)
                {
                    sprite.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 隐藏所有活动按钮位置
    /// <summary>
    private void HideActivityBtns()
    {
        if (mDicFunBtn == null)
        {
            return;
        }
        int count = mDicFunBtn.Count;
        for (int i = 0; i < count; i++)
        {
            // Passes false for isResetBtnPos, so hiding every button causes one relayout at the
            // end instead of one per button.
            ShowActivityBtn(mDicFunBtn.GetKey(i), false, false);
        }
        OpenOrCloseActivityFunctionObj(bPop);
    }

    /// <summary>
    /// An Invalid parent returns at once. Otherwise every visible button whose parent is not
    /// Invalid is placed, left to right, in rows of ChildColBtnCount starting at (5, -5). Each
    /// row's y is -5 minus the summed heights of the first buttons of the earlier rows. With 80 by
    /// 80 buttons, buttons one to three sit at x 5, 85 and 165 with y -5, and the fourth sits at
    /// (5, -85).
    /// </summary>
    private void ResetActivityBtnChildrenPos(FunBtnDefine parent)
    {
        if (parent == FunBtnDefine.Invalid)
        {
            return;
        }

        UISprite sprite = null;

        int totalChildrenBtns = 0;
        Vector3 startPoint = Vector3.zero;
        Vector3 orignStartPoint = Vector3.zero;
        orignStartPoint.y = -5;
        orignStartPoint.x = 5;
        startPoint.y = -5;
        startPoint.x = 5;
        int totaleHeight = 0;
        int count = mDicFunBtnData.Count;
        FunBtnData data = null;

        UISprite orignSprite = null;

        for (int i = 0; i < count; i++)
        {
            data = mDicFunBtnData[mDicFunBtnData.GetKey(i)];
            if (data == null || data.parent == FunBtnDefine.Invalid)
            {
                continue;
            }
            sprite = GetActivityBtn(data.btn);
            if (sprite == null)
            {
                continue;
            }

            if (data.isVisible)
            {
                totalChildrenBtns++;
                if (totalChildrenBtns % ChildColBtnCount == 1)
                {
                    startPoint.x = 5;
                    startPoint.y = orignStartPoint.y - totaleHeight;

                    totaleHeight += sprite.height;
                    if (totalChildrenBtns == 1)
                    {
                        orignSprite = sprite;
                    }
                }

                sprite.gameObject.transform.localPosition = startPoint;
                startPoint.x += sprite.width;

                if (!sprite.gameObject.activeSelf)
                {
                    sprite.gameObject.SetActive(true);
                }
            }
            else
            {
                if (sprite.gameObject.activeSelf)
                {
                    sprite.gameObject.SetActive(false);
                }
            }
        }

        // The background is set to the summed row heights plus 20 when its height differs from
        // that sum. The panel clip region is then widened by 35 and heightened by 150 beyond the
        // background.
        UISprite uiSprite = mBtnGroup.GetComponent<UISprite>();
        if (uiSprite != null)
        {
            if (uiSprite.height != totaleHeight)
            {
                uiSprite.height = totaleHeight + 20;
            }
            mChildBtnPanel.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, uiSprite.width + 35, uiSprite.height + 150);
        }
        // A lone child is moved to x equal to half its width and y -10, instead of the row start
        // at (5, -5).
        if (totalChildrenBtns == 1 && orignSprite != null)
        {
            orignStartPoint.x = orignSprite.width / 2;
            orignStartPoint.y = orignStartPoint.y - 5;
            orignSprite.gameObject.transform.localPosition = orignStartPoint;
        }
    }

    /// <summary>
    /// Showing needs a non-null, visible parent button. The panel is placed under it at the
    /// parent's y minus 1.5 times its height minus 25, using integer division. For a height of 90
    /// that is 160 below the parent. In both directions the child layout is recomputed afterward,
    /// and a hide with the default Invalid parent skips that step.
    /// </summary>
    public void ShowChildBtnPanel(bool bShow = true, FunBtnDefine parent = FunBtnDefine.Invalid, bool bReverseImmediately = false)
    {
        if (bShow)
        {
            UISprite parentBtn = null;
            parentBtn = GetActivityBtn(parent);
            if (parentBtn == null || !parentBtn.isVisible)
            {
                return;
            }
            Vector3 v3ChildPanelPostion = parentBtn.gameObject.transform.localPosition;
            v3ChildPanelPostion.y = v3ChildPanelPostion.y - parentBtn.height - parentBtn.height / 2 - 25;
            mChildBtnPanel.gameObject.transform.localPosition = v3ChildPanelPostion;
            if (mBtnGroup != null)
            {
                ChildMoveOut(mBtnGroup.gameObject);
            }
        }
        else
        {
            if (mBtnGroup != null)
            {
                ChildMoveIn(mBtnGroup.gameObject, bReverseImmediately);
            }
        }
        ResetActivityBtnChildrenPos(parent);
    }

    /// <summary>
    /// Returns true only when the group is currently shown, obj has a parent, obj is not the
    /// Benefits button receiving OnSelect, and obj is not a direct child of the group. The OnSelect
    /// exception keeps the button that opens the group from closing it.
    /// </summary>
    public bool IsNeedHideChildBtnPanel(GameObject obj, string strFunName, object param)
    {
        if (obj == null || obj.transform == null || obj.transform.parent == null)
        {
            return false;
        }
        if (mBtnGroup == null || !mIsShowChildren)
        {
            return false;
        }
        if (strFunName.Equals("OnSelect"))
        {
            UISprite benefitBtn = GetActivityBtn(FunBtnDefine.Benefits);
            if (benefitBtn != null && benefitBtn.gameObject == obj)
            {
                return false;
            }
        }
        if (obj.transform.parent == mBtnGroup.gameObject.transform)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Plays the group's TweenPosition forward over one second. mIsShowChildren becomes true only
    /// when the tween finishes.
    /// </summary>
    public void ChildMoveOut(GameObject obj)
    {
        if (obj != null)
        {
            TweenPosition pos = obj.GetComponent<TweenPosition>();
            pos.steeperCurves = true;
            pos.method = UITweener.Method.EaseInOut;
            pos.duration = 1f;
            pos.PlayForward();
            pos.SetOnFinished(OnFinishedMoveOut);
        }
    }

    /// <summary>
    /// Plays the same tween in reverse. A zero duration makes the hide immediate, and the flag is
    /// cleared in the finish callback.
    /// </summary>
    public void ChildMoveIn(GameObject obj, bool bReverseImmediately = false)
    {
        if (obj != null)
        {
            TweenPosition pos = obj.GetComponent<TweenPosition>();
            pos.steeperCurves = true;
            pos.method = UITweener.Method.EaseInOut;
            if (bReverseImmediately)
            {
                pos.duration = 0f;
            }
            else
            {
                pos.duration = 1f;
            }
            pos.PlayReverse();
            pos.SetOnFinished(OnFinishedMoveIn);
        }
    }

    private void OnFinishedMoveOut()
    {
        mIsShowChildren = true;
    }

    private void OnFinishedMoveIn()
    {
        mIsShowChildren = false;
    }

    /// <summary>
    /// Clears and nulls both button maps. The lookups that check for null then return null or
    /// false, so this belongs at teardown only.
    /// </summary>
    private void DestroyActivityBtns()
    {
        mDicFunBtn.Clear();
        mDicFunBtnData.Clear();
        mDicFunBtn = null;
        mDicFunBtnData = null;
    }
    #endregion

    /// <summary>
    /// Puts the main function object back at its resting position, shows the default functions,
    /// cancels the fade-in timer and resets flag. Only with force does it also open or close the
    /// activity function object according to active.
    /// </summary>
    private void InitFunction(bool force = false, bool active = true)
    {
        if (mainFunctionObj != null)
        {
            mainFunctionObj.transform.localPosition = FunctionDefaultV3;
        }

        DefaultFunctionDisPlay(true);

        TimerManager.DestroyTimer("OnFadeMainFunctionIn");
        flag = 0;

        if (force)
        {
            OpenOrCloseActivityFunctionObj(active);
        }
    }

    /// <summary>
    /// Performs the same reset as InitFunction but never touches the activity function object.
    /// </summary>
    private void SetSkillFunc()
    {
        if (mainFunctionObj != null)
        {
            mainFunctionObj.transform.localPosition = FunctionDefaultV3;
        }

        DefaultFunctionDisPlay(true);

        TimerManager.DestroyTimer("OnFadeMainFunctionIn");
        flag = 0;
    }

    /// <summary>
    /// Reset to 0 together with destroying the "OnFadeMainFunctionIn" timer in InitFunction and
    /// SetSkillFunc.
    /// </summary>
    private int flag;

    private static float mfBatterPer = 1f;

    /// <summary>
    /// Callback that receives the opened view. It acts only when the view is a DailyFightPanel, and
    /// any other view is ignored.
    /// </summary>
    void OnCallDailyFightPanel(IView view, params object[] args)
    {
        DailyFightPanel panel = view as DailyFightPanel;
        if (panel != null)
        {
            panel.HideOrOpenDailyFightView(true);
        }
    }

    /// <summary>
    /// Callback that acts only when the view is a TowerDefensePanel, opening its top view.
    /// </summary>
    private void OnCallTowerDefensePanel(IView view, params object[] args)
    {
        TowerDefensePanel panel = view as TowerDefensePanel;
        if (panel != null)
        {
            panel.HideOrOpenTowerTopView(true);
        }
    }




    private long SP = 0;
    private long maxSP = 0;
    private long temSP = 0;
}
