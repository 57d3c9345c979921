/*
 * Shows a pet side by side in its current state and in the state it would have after the rebirth
 * request that this panel sends. The middle block compares fight and bonus props, and two rows of
 * skill icons open tooltips when clicked. OnStart caches the widgets and builds one PetShowClass
 * per side plus a PropShowClass per prop row. OnShow reads PetPanel's CurOperatePet, fills both
 * sides and the icons, then builds mInitPetVo, which the prop rows and the cost label read, so
 * SetInitPetVo has to run before them. Switching between the Init and Legend views spins the
 * middle node, and a delay timer redraws the right side and the props when the spin ends. The
 * rebirth button compares the configured cost with the MoneyData balance and opens either a
 * confirm prompt that sends the rebirth message or a prompt that leads to the shop.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetRelifePanel : IView {
    #region Base

    /// <summary>
    /// Only sets base-class view flags and the model depth. No child widget is looked up here;
    /// every lookup happens in OnStart.
    /// </summary>
    public PetRelifePanel() : base("PetRelifePanel") {
        this.isHideMainView = true;
        this.bAdaptUIZ = true;
        this.MODEL_Z = 700.0f;
        this.isPop = true;
    }

    /// <summary>
    /// Resolves widgets by hierarchy path once and keeps them in fields and lists. List order
    /// matters: index i holds slot skill_(i+1), Attack_(i+1) or Add_(i+1), and OnClick, ShowIcons
    /// and the prop methods address rows by that index.
    /// </summary>
    public override void OnStart() {
        //获取按钮
        this.reLifeBtn = this.GetChild<UIButton>("reLifeBtn");
        //获取传奇 与 初始 属性分类按钮
        this.objLegend = this.GetChild("chaunqiBtn");
        this.objInit = this.GetChild("initBtn");
        //获取一层过渡按钮
        this.objBlackBack = this.GetChild("blackBack");
        //获取屏蔽旋转节点
        this.objMidRotate=this.GetChild("rotateNode");
        //获取战斗属性属于文本
        this.lbFightTitle = this.GetChild<UILabel>("rotateNode/FightProp/title/lbName");
        //获取增加属性属于文本
        this.lbAddTitle = this.GetChild<UILabel>("rotateNode/AddProp/Title/lbName");
        //获取关闭按钮
        this.closeBtn = this.GetChild<UIButton>("CloseButton");
        //获取左右技能显示
        UITexture leftSkill1 = this.GetChild<UITexture>("LeftSkils/skill_1");
        UITexture leftSkill2 = this.GetChild<UITexture>("LeftSkils/skill_2");
        UITexture leftSkill3 = this.GetChild<UITexture>("LeftSkils/skill_3");
        UITexture leftSkill4 = this.GetChild<UITexture>("LeftSkils/skill_4");

        // The left row has four slots. ShowIcons fills slot i-1 from skillArray[i], so skillArray
        // entries past index 4 get no icon.
        this.leftSkillIconList.Add(leftSkill1);
        this.leftSkillIconList.Add(leftSkill2);
        this.leftSkillIconList.Add(leftSkill3);
        this.leftSkillIconList.Add(leftSkill4);

        UITexture rightSkill1 = this.GetChild<UITexture>("RightSkils/skill_1");
        UITexture rightSkill2 = this.GetChild<UITexture>("RightSkils/skill_2");
        UITexture rightSkill3 = this.GetChild<UITexture>("RightSkils/skill_3");
        UITexture rightSkill4 = this.GetChild<UITexture>("RightSkils/skill_4");
        UITexture rightSkill5 = this.GetChild<UITexture>("RightSkils/skill_5");
        UITexture rightSkill6 = this.GetChild<UITexture>("RightSkils/skill_6");

        // The right row has six slots, filled from reLifeSkillsId[1] to reLifeSkillsId[6] in the
        // same shifted way.
        this.rightSkillIconList.Add(rightSkill1);
        this.rightSkillIconList.Add(rightSkill2);
        this.rightSkillIconList.Add(rightSkill3);
        this.rightSkillIconList.Add(rightSkill4);
        this.rightSkillIconList.Add(rightSkill5);
        this.rightSkillIconList.Add(rightSkill6);

        //战斗属性相关
        GameObject tempFight_1 = this.GetChild("rotateNode/FightProp/Attack_1");
        GameObject tempFight_2 = this.GetChild("rotateNode/FightProp/Attack_2");
        GameObject tempFight_3 = this.GetChild("rotateNode/FightProp/Attack_3");

        //增加属性相关
        GameObject tempAdd_1 = this.GetChild("rotateNode/AddProp/Add_1");
        GameObject tempAdd_2 = this.GetChild("rotateNode/AddProp/Add_2");
        GameObject tempAdd_3 = this.GetChild("rotateNode/AddProp/Add_3");
        GameObject tempAdd_4 = this.GetChild("rotateNode/AddProp/Add_4"); 
        
        GameObject tempObjLeft = this.GetChild("LeftModelNode");
        GameObject tempObjRight = this.GetChild("RightModelNode");

        // The two tooltip labels and their back sprites are reused for every icon. Only one
        // tooltip per row exists, and OnClick toggles its active state.
        this.lbNeedYuanbao = GetChild<UILabel>("lbRelife");
        this.oldLbTip = GetChild<UILabel>("LeftSkils/lbLeftIconTips");
        this.oldBackSp = GetChild<UISprite>("LeftSkils/lbLeftIconTips/back");
        this.newLbTip = GetChild<UILabel>("RightSkils/lbNewIconTips");
        this.newBackSp = GetChild<UISprite>("RightSkils/lbNewIconTips/back");

        // The three fight rows receive attack, hit and crit in that order. ShowFightPropInfo only
        // writes them when this list holds exactly three entries.
        PropShowClass fightProp1 = new PropShowClass(tempFight_1);
        this.fightPropList.Add(fightProp1);
        PropShowClass fightProp2 = new PropShowClass(tempFight_2);
        this.fightPropList.Add(fightProp2);
        PropShowClass fightProp3 = new PropShowClass(tempFight_3);
        this.fightPropList.Add(fightProp3);

        // There are four bonus rows. ShowAddPropInfo stops after filling the fourth, even if the
        // bonus pack has more keys.
        PropShowClass addProp1 = new PropShowClass(tempAdd_1);
        this.addPropList.Add(addProp1);
        PropShowClass addProp2 = new PropShowClass(tempAdd_2);
        this.addPropList.Add(addProp2);
        PropShowClass addProp3 = new PropShowClass(tempAdd_3);
        this.addPropList.Add(addProp3);
        PropShowClass addProp4 = new PropShowClass(tempAdd_4);
        this.addPropList.Add(addProp4);
        // Each side gets its own helper. The showType decides whether it shows the live pet's
        // numbers and normal model, or the fixed rebirth numbers and the redmodel.
        this.petShowLeft = new PetShowClass(tempObjLeft, LeftOrRightType.Left);
        this.petShowRight = new PetShowClass(tempObjRight, LeftOrRightType.Right);
    }

    /// <summary>
    /// The order below matters: petPanel must be set before anything reads it, and SetInitPetVo
    /// must run before the prop rows and ShowYuanBao, because those read mInitPetVo.
    /// </summary>
    public override void OnShow() {
        base.OnShow();

        //载入数据
        this.petPanel = GUIManager.GetView("PetPanel") as PetPanel;

        //显示 模型 基础信息 左侧
        this.ShowIcons();
        // Both sides read petPanel.CurOperatePet. The field is passed by ref, but ShowInfo only
        // reads it and never reassigns it.
        this.petShowLeft.ShowInfo(ref this.petPanel);
        //显示 模型 基础信息 右侧
        this.petShowRight.ShowInfo(ref this.petPanel);

        //设置初始传回的宝宝消息
        this.SetInitPetVo(RelifeViewType.Init);

        //显示中间 属性 信息 (战斗 属性)
        this.ShowFightPropInfo();

        //显示中间 属性 信息 (加成 属性)
        this.ShowAddPropInfo();

        // Reads mInitPetVo's petID and activeItem, so it relies on the SetInitPetVo call above.
        this.ShowYuanBao();
    }

    /// <summary>
    /// Leaves the rotation timer and both model idle timers running. They are released only in
    /// OnDestroy.
    /// </summary>
    public override void OnHide() {
        base.OnHide();
    }

    #endregion

    #region IView接口

    /// <summary>
    /// Dispatches on which cached object was clicked. The rebirth, Init, Legend and backdrop
    /// branches first close any open tooltip; the icon branches manage the tooltips themselves.
    /// </summary>
    public override void OnClick(GameObject sender, object param) {
        if (sender == this.closeBtn.gameObject) {
            this.OnDestroyPanel();
        } else if (sender == this.reLifeBtn.gameObject) {
            //重生按钮点击
            this.SetSkillTipsDisable();
            // Tooltips close first, then the cost check picks either the confirm prompt or the
            // not-enough prompt.
            this.OnClickUseYuanBao();
        } else if (sender == this.objLegend) {
            this.SetSkillTipsDisable();
            // OnRotateMidInfo sets isRotating and OnDelayShowMidInfo clears it after rotateTime. A
            // view click during the one-second spin is therefore dropped instead of restarting the
            // tween and timer.
            if (!this.isRotating) {
                //显示属性 （传奇相关）
                this.OnRotateMidInfo(RelifeViewType.Legend);
            }
        } else if (sender == this.objInit) {
            this.SetSkillTipsDisable();
            if (!this.isRotating) {
                //显示属性 (初始相关)
                this.OnRotateMidInfo(RelifeViewType.Init);
            }
        } else if (sender == this.objBlackBack) {
            // The dark backdrop only closes tooltips, so clicking outside an icon dismisses an
            // open tip.
            this.SetSkillTipsDisable();
        } else {
            //这里是处理两个图标的
            for (int i = 0; i < leftSkillIconList.Count; i++) {
                // A left icon acts as a toggle. The right tip is closed if it is open; then the
                // left tip closes if it is open, otherwise SkillInfo opens it for this slot.
                // Example: clicking slot 2 with nothing open calls SkillInfo(true, ..., 2, ...),
                // which reads skillArray[3].
                if (sender == leftSkillIconList[i].gameObject) {
                    {
                        if (this.newLbTip.gameObject.activeSelf) {
                            this.newLbTip.gameObject.SetActive(false);
                        }
                        if (this.oldLbTip.gameObject.activeSelf) {
                            this.oldLbTip.gameObject.SetActive(false);
                        } else {
                            this.SkillInfo(true, ref this.mInitPetVo, i, ref sender);
                        }

                        // Returning here skips the right-row scan once the sender is found.
                        return;
                    }
                }
            }
            // Mirrors the left row, but opens the right tip. SkillInfo then reads
            // reLifeSkillsId[i+1] and uses mInitPetVo only for the pet's own skill levels.
            for (int i = 0; i < rightSkillIconList.Count; i++) {
                if (sender == rightSkillIconList[i].gameObject) {
                    {
                        if (this.oldLbTip.gameObject.activeSelf) {
                            this.oldLbTip.gameObject.SetActive(false);
                        }
                        if (this.newLbTip.gameObject.activeSelf) {
                            this.newLbTip.gameObject.SetActive(false);
                        }
                        else {
                            // Passes false so SkillInfo takes the rebirth-skill path and places
                            // the tip on the icon's left.
                            this.SkillInfo(false, ref this.mInitPetVo, i, ref sender);
                        }
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called by the close button and after the rebirth request is sent. It switches PetPanel's
    /// model back on with SetModelActive(true), then destroys this view if GUIManager still holds
    /// it.
    /// </summary>
    private void OnDestroyPanel() {
        if (this.petPanel != null) {
            this.petPanel.SetModelActive(true);
        }

        // The HasView check keeps DestroyView from running when the view is already gone.
        if (GUIManager.HasView<PetRelifePanel>()) {
            GUIManager.DestroyView<PetRelifePanel>();
        }
    }

    /// <summary>
    /// Tears down both sides, which stops their idle timers, and drops the widget references.
    /// </summary>
    public override void OnDestroy() {
        if (this.petShowRight != null) {
            this.petShowRight.OnDestroy();
            this.petShowRight = null;
        }
        if (this.petShowLeft != null) {
            this.petShowLeft.OnDestroy();
            this.petShowLeft = null;
        }

        this.lbFightTitle = null;
        this.lbAddTitle = null;
        this.objLegend = null;
        this.objInit = null;
        this.reLifeBtn = null;
        this.closeBtn = null;
        this.lbNeedYuanbao = null;

        // Killing the pending rotation timer matters: OnDelayShowMidInfo calls petShowRight, which
        // is null after the lines above.
        this.DestroyTimer();

        this.oldLbTip = null;
        this.oldBackSp = null;
        this.newLbTip = null;
        this.newBackSp = null;
        this.objLegend = null;
        this.objInit = null;
        this.objBlackBack = null;
        this.objMidRotate = null;
    }

    #endregion

    #region UIDialog

    private UILabel lbFightTitle;
    private UILabel lbAddTitle;

    private GameObject objLegend;
    private GameObject objInit;
    private GameObject objBlackBack;
    private GameObject objMidRotate;

    private UIButton reLifeBtn;
    private UIButton closeBtn;

    private UILabel lbNeedYuanbao;

    private UILabel oldLbTip;
    private UISprite oldBackSp;

    private UILabel newLbTip;
    private UISprite newBackSp;

    /// <summary>
    /// Icon slot i shows the skill at array index i+1. Index 0 of skillArray and reLifeSkillsId
    /// never gets a slot.
    /// </summary>
    private List<UITexture> leftSkillIconList = new List<UITexture>();
    private List<UITexture> rightSkillIconList = new List<UITexture>();
    /// <summary>
    /// A single helper builds the label lists and positions both tooltips.
    /// </summary>
    private ShowPetIconTips iconTips = new ShowPetIconTips();

    private PetShowClass petShowLeft;
    private PetShowClass petShowRight;

    /// <summary>
    /// A copy of the current pet whose level, step, star and growth values are overwritten for the
    /// selected view. The prop packs, the cost lookup and the left-side skill levels read this
    /// copy, not the live pet.
    /// </summary>
    private PetInfoVo mInitPetVo;
    /// <summary>
    /// Fetched from GUIManager in OnShow; the panel reads CurOperatePet from it throughout.
    /// </summary>
    private PetPanel petPanel;

    private List<PropShowClass> fightPropList = new List<PropShowClass>(); //战斗属性
    private List<PropShowClass> addPropList = new List<PropShowClass>();   //加成属性

    /// <summary>
    /// Guards against overlapping spins. Each view click starts a one-second tween and a matching
    /// delay timer.
    /// </summary>
    private bool isRotating;   //是否正在旋转
    /// <summary>
    /// There is one timer key, so scheduling a new rotation first destroys the pending one and only
    /// the latest view request gets applied.
    /// </summary>
    private string timerRotateName = "timerotateName";
    /// <summary>
    /// Used both as the tween duration and as the delay before redrawing, so the content swaps as
    /// the node completes its turn.
    /// </summary>
    private float rotateTime = 1.0f;
    /// <summary>
    /// Set by ShowIcons. SkillInfo's right-row path reads it and opens nothing while it is null.
    /// </summary>
    private ReLifeInitData mRelifeInitInfo;

    #endregion

    #region  右侧 宝宝 模型信息显示处理

    /// <summary>
    /// Drives one side of the comparison: the title, type icon, level, stars, name and growth
    /// labels, plus a 3D model that loads asynchronously. DiffInfo supplies the per-side values.
    /// </summary>
    internal class PetShowClass {
        /// <summary>
        /// Computes what a side shows. The left side copies the pet's current level and star and
        /// hides growth through the leftGrowup marker. The right side fixes level at 1 and builds
        /// its name and growth text from ReLifeInitData according to viewType.
        /// </summary>
        public class DiffInfo {
            public string reLifeType;       //左右侧类型-文本显示 
            public int petLv; //等级
            public int starNums;            //星级
            public string growUpNums;       //成长
            public string growUpNumsString; //成长名
            public string petName;          //名字文本
            public Vector3 modelPos = Vector3.zero; //模型坐标
            public float modelScale = 1.0f;         //模型缩放
            public float mRotate;
            /// <summary>
            /// It is never set before the constructor runs, so it holds the enum default, Init (the
            /// first member). The right side's first name and growth text are therefore the Init
            /// values.
            /// </summary>
            public RelifeViewType viewType; //用于区分  左右侧显示文本
            /// <summary>
            /// If petInfo is null or has no rebirth config, nothing is assigned. The fields keep
            /// their defaults: null texts, zero position, scale 1 and rotation 0.
            /// </summary>
            public DiffInfo(LeftOrRightType showType, PetInfoVo petInfo) {
                if (petInfo != null) {
                    ReLifeInitData initInfo = PetConfigManager.GetRelifeInitInfo(petInfo.petID);
                    if (initInfo != null) {
                        switch (showType) {
                            case LeftOrRightType.Left:
                                this.reLifeType = TextManager.GetUIString("uiReLife_before");
                                this.petLv = petInfo.level;
                                this.starNums = petInfo.starLevel;
                                // This is the "-1" marker. ShowGrowUp hides both growth labels
                                // when it sees it.
                                this.growUpNums = leftGrowup;
                                this.DiffShowPetName(petInfo.activeItem, ref petInfo, LeftOrRightType.Left);
                                this.SetPosScaleData(LeftOrRightType.Left, ref petInfo);
                                break;
                            case LeftOrRightType.Right:
                                this.reLifeType = TextManager.GetUIString("uiReLife_end");
                                // Only the constructor fixes the right side's level at 1.
                                // ChangeRightPetShow shows the pet's current level in the Legend
                                // view.
                                this.petLv = 1;
                                this.starNums = petInfo.starLevel;
                                // Runs while viewType is still Init, so the initial right-side
                                // growth comes from relife_min_growV.
                                this.SetRightPartGrowupValue(ref petInfo);
                                this.DiffShowPetName(petInfo.activeItem, ref petInfo, LeftOrRightType.Right);
                                this.SetPosScaleData(LeftOrRightType.Right, ref petInfo);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            public void SetViewType(RelifeViewType type) {
                this.viewType = type;
            }

            //设置右侧 显示属性 （成长 区域 分两个 一个 仙之路 一个 传奇）
            public void SetRightPartGrowupValue(ref PetInfoVo petInfo) {
                // Reset first, so a config or range miss leaves an empty label rather than the
                // previous view's text.
                this.growUpNums = string.Empty;
                if (petInfo != null) {
                    ReLifeInitData initInfo = PetConfigManager.GetRelifeInitInfo(petInfo.petID);
                    if (initInfo != null) {
                        // Both branches share one format key with three arguments. Init passes
                        // (min, min, max); for example relife_min_growV 50 and relife_max_growV 80
                        // give (50, 50, 80). Legend passes legend_GrowV with its own min and max.
                        if (this.viewType == RelifeViewType.Init) {
                            PetGrowupRangeInfo growupInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(
                                initInfo.relife_min_growV);
                            if (growupInfo != null) {
                                this.growUpNums = TextManager.GetString("uiReLife_XianLingChengZhang", new object[]{
                                    initInfo.relife_min_growV, initInfo.relife_min_growV, initInfo.relife_max_growV
                                });
                                this.SetGrowupColor(ref this.growUpNums, growupInfo.colorValue);
                            }
                        } else {
                            PetGrowupRangeInfo tempGrowupInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(
                                initInfo.legend_GrowV);
                            if (tempGrowupInfo != null) {
                                this.growUpNums =
                                    TextManager.GetString("uiReLife_XianLingChengZhang",
                                        new object[] {
                                            initInfo.legend_GrowV, initInfo.legend_GrowVMin,
                                            initInfo.legend_GrowVMax
                                        });
                                this.SetGrowupColor(ref this.growUpNums, tempGrowupInfo.colorValue);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Applies the same colour level to the growth value (through the ref) and to the
            /// caption text stored in growUpNumsString. The int is cast directly to
            /// PetReLifeColorType.
            /// </summary>
            private void SetGrowupColor(ref string strPetGrowUp, int colorLv) {
                strPetGrowUp = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType) colorLv, strPetGrowUp);
                this.growUpNumsString = TextManager.GetUIString("uiReLife_growUpName");
                this.growUpNumsString = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType) colorLv, this.growUpNumsString);
            }

            /// <summary>
            /// The left name is coloured by the iColorLevel of the pet's activeItem. The right name
            /// comes from the growth range found for the view's growth value, which gives both the
            /// colour and the prefix text.
            /// </summary>
            public void DiffShowPetName(string activeItem, ref PetInfoVo petVo, LeftOrRightType type) {
                if (type == LeftOrRightType.Left) {
                    ItemInfo itemInfo = ItemManager.GetItemInfo(activeItem);
                    if (itemInfo != null) {
                        this.petName = LabelTool.Quality(TextManager.GetNameString(petVo.petName), itemInfo.iColorLevel);
                    }
                } else {
                    //右侧获取 名字 借用 成长表
                    ReLifeInitData initInfo = PetConfigManager.GetRelifeInitInfo(petVo.petID);
                    if (initInfo != null) {
                        if (this.viewType == RelifeViewType.Init) {
                            PetGrowupRangeInfo growupInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(
                                initInfo.relife_min_growV);
                            if (growupInfo != null) {
                                // The range's lv string is parsed and appended to the key. For
                                // example, lv "3" looks up the UI string "uiReLife_quailty_3".
                                int tempBaseNum = UtilTools.IntParse(growupInfo.lv);
                                //隐藏ui文本 这样写是为了  阻止 lua层去 替换
                                string quaString = TextManager.GetUIString(UtilTools.StringBuilder("uiReLife_quailty_",
                                    tempBaseNum));
                                // The raw petName is appended here. The left side instead passes
                                // the name through TextManager.GetNameString.
                                quaString = UtilTools.StringBuilder(quaString, petVo.petName);
                                this.petName =
                                    LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)growupInfo.colorValue,
                                        quaString);
                            }
                        } else {
                            PetGrowupRangeInfo growupInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(
                                initInfo.legend_GrowV);
                            if (growupInfo != null) {

                                int tempBaseNum = UtilTools.IntParse(growupInfo.lv);
                                string quaString = TextManager.GetUIString(UtilTools.StringBuilder("uiReLife_quailty_",
                                    tempBaseNum));
                                quaString = UtilTools.StringBuilder(quaString, petVo.petName);
                                this.petName =
                                    LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)growupInfo.colorValue,
                                        quaString);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Placement comes from the PetStarUp row for this pet and star level, with separate
            /// left and right columns. Without a row, SetPos never runs and the DiffInfo defaults
            /// apply.
            /// </summary>
            private void SetPosScaleData(LeftOrRightType type, ref PetInfoVo petInfo) {
                PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petInfo.petID, petInfo.starLevel);
                if (starInfo != null) {
                    if (type == LeftOrRightType.Left) {
                        this.SetPos(starInfo.leftposX, starInfo.leftposY, starInfo.leftposZ, starInfo.leftscale, starInfo.leftrotate);
                    } else {
                        this.SetPos(starInfo.rightPosX, starInfo.rightPosY, starInfo.rightPosZ, starInfo.rightScale, starInfo.rightrotate);
                    }
                }
            }

            /// <summary>
            /// The rotate value becomes a Y-axis Euler angle in degrees in SetModelTransform.
            /// </summary>
            private void SetPos(float posX, float posY, float posZ, float scale, float rotate) {
                modelPos.x = posX;
                modelPos.y = posY;
                modelPos.z = posZ;
                modelScale = scale;
                mRotate = rotate;
            }
        }

        public delegate void OnModelLoaded();

        /// <summary>
        /// Marker value that DiffInfo gives the left side and ShowGrowUp compares against.
        /// </summary>
        private const string leftGrowup = "-1";

        private GameObject go_father_node; //自己的父节点

        private UISprite spPetType;     //宝宝类型 图标

        // 名字
        private UILabel m_lb_petName;

        // 等级
        private UINumLabel m_lb_PetLv;

        //标题
        private UILabel mlbTitle;

        //成长表
        private UILabel mlbGrowUp;

        //成长字
        private UILabel mlbGrowUpString;

        // 星级
        private List<UISprite> m_starsList = new List<UISprite>();
        private GameObject model;
        private GameObject modelParent;
        /// <summary>
        /// The base name for this side's repeat timer. ShowInfo appends showType, so the left and
        /// right timers use different keys.
        /// </summary>
        private string PetIdleTimer = "PetIdleTimer";
        /// <summary>
        /// Repeat interval handed to TimerManager.AddTimerRepeat for the idle animation.
        /// </summary>
        private int idleInterval = 10;

        private LeftOrRightType showType; //用于区分 左右侧类型
        public OnModelLoaded onModelLoaded;
        /// <summary>
        /// Created in ShowInfo. ChangeRightPetShow and SetModelTransform dereference it, so
        /// ShowInfo must have run first.
        /// </summary>
        private DiffInfo mDiffInfo; //显示区分 直接 数据填充

        /// <summary>
        /// A null root leaves every widget field null and skips OnStart.
        /// </summary>
        public PetShowClass(GameObject go, LeftOrRightType infoType) {
            if (go == null) {
                return;
            }
            this.go_father_node = go;
            this.showType = infoType;

            this.OnStart();
        }
        public GameObject Model {
            get {
                return this.model;
            }
        }

        /// <summary>
        /// Looks up paths relative to this side's root. The six star sprites must all exist,
        /// otherwise ShowStars draws nothing.
        /// </summary>
        private void OnStart() {
            this.spPetType = GetChild<UISprite>("petType", this.go_father_node);
            this.m_lb_PetLv = GetChild<UINumLabel>("PetLevelLabel", this.go_father_node);
            this.m_lb_petName = GetChild<UILabel>("petName", this.go_father_node);
            this.mlbTitle = GetChild<UILabel>("lbTitle", this.go_father_node);
            this.mlbGrowUp = GetChild<UILabel>("growUp", this.go_father_node);
            this.mlbGrowUpString = GetChild<UILabel>("growUpString", this.go_father_node);
            UISprite tempStars_0 = GetChild<UISprite>("Stars/Star_0", this.go_father_node);
            this.m_starsList.Add(tempStars_0);
            UISprite tempStars_1 = GetChild<UISprite>("Stars/Star_1", this.go_father_node);
            this.m_starsList.Add(tempStars_1);
            UISprite tempStars_2 = GetChild<UISprite>("Stars/Star_2", this.go_father_node);
            this.m_starsList.Add(tempStars_2);
            UISprite tempStars_3 = GetChild<UISprite>("Stars/Star_3", this.go_father_node);
            this.m_starsList.Add(tempStars_3);
            UISprite tempStars_4 = GetChild<UISprite>("Stars/Star_4", this.go_father_node);
            this.m_starsList.Add(tempStars_4);
            UISprite tempStars_5 = GetChild<UISprite>("Stars/Star_5", this.go_father_node);
            this.m_starsList.Add(tempStars_5);
            // The loaded model is parented under this node, and SetModelAble toggles it.
            this.modelParent = GetChild("Model", this.go_father_node).gameObject;
        }

        /// <summary>
        /// Returns early without a panel or a current pet. Otherwise it builds DiffInfo, fills the
        /// labels, and starts the model load, which finishes later in OnLoadLimitPetModeComplete.
        /// </summary>
        public void ShowInfo(ref PetPanel petPanel) {
            if (petPanel == null) {
                return;
            }
            if (petPanel.CurOperatePet == null) {
                return;
            }
            this.mDiffInfo = new DiffInfo(this.showType, petPanel.CurOperatePet);
            //数据显示确定
            this.PetIdleTimer = UtilTools.StringBuilder(this.PetIdleTimer, this.showType);
            this.ShowTitle(this.mDiffInfo.reLifeType);
            //宝宝类型图标
            this.ShowPetType(petPanel.CurOperatePet.petType);
            // 等级
            this.ShowPetLv(this.mDiffInfo.petLv); 
            //宝宝星级
            this.ShowStars(this.mDiffInfo.starNums,petPanel.CurOperatePet.maxStarLevel);
            //宝宝名字
            this.ShowPetName(this.mDiffInfo.petName);
            //成长
            this.ShowGrowUp(this.mDiffInfo.growUpNums,this.mDiffInfo.growUpNumsString);
            //宝宝模型
            this.LoadPetModel(petPanel.CurOperatePet.petID, this.mDiffInfo.starNums, ref petPanel);
        }

        /// <summary>
        /// Redraws only the right side's level, name and growth for a view; the model is not
        /// reloaded. Any missing pet or config leaves the labels as they were.
        /// </summary>
        public void ChangeRightPetShow(ref PetPanel petPanel, RelifeViewType viewType) {
            if (petPanel != null) {
                PetInfoVo vo = petPanel.CurOperatePet;
                    if (vo != null) {
                        ReLifeInitData initData =
                            PetConfigManager.GetRelifeInitInfo(vo.petID);
                        if (initData != null) {
                            switch (viewType) {
                                    case RelifeViewType.Init:
                                    {
                                        // In the Init view the level shown is mDiffInfo.petLv,
                                        // which is 1 for the right side.
                                        this.ShowPetLv(this.mDiffInfo.petLv);
                                        // viewType must be set before the next two calls, because
                                        // both branch on it to choose the Init or Legend growth
                                        // value.
                                        this.mDiffInfo.SetViewType(RelifeViewType.Init);
                                        this.mDiffInfo.DiffShowPetName(vo.activeItem, ref vo, LeftOrRightType.Right);
                                        this.mDiffInfo.SetRightPartGrowupValue(ref vo);
                                        this.ShowPetName(this.mDiffInfo.petName);
                                        this.ShowGrowUp(this.mDiffInfo.growUpNums,this.mDiffInfo.growUpNumsString);
                                        break;
                                    }
                                case RelifeViewType.Legend:
                                {
                                        // The Legend view shows the pet's current level instead of
                                        // 1.
                                        this.ShowPetLv(vo.level);
                                        this.mDiffInfo.SetViewType(RelifeViewType.Legend);
                                        this.mDiffInfo.DiffShowPetName(vo.activeItem, ref vo, LeftOrRightType.Right);
                                        this.mDiffInfo.SetRightPartGrowupValue(ref vo);
                                        this.ShowPetName(this.mDiffInfo.petName);
                                        this.ShowGrowUp(this.mDiffInfo.growUpNums, this.mDiffInfo.growUpNumsString);
                                        break;
                                    }
                                default:
                                        break;
                            }
                        }
                    }   
            }
        }

        private void ShowTitle(string str) {
            this.mlbTitle.text = str;
        }

        // 显示星级
        public void ShowStars(int startLv,int maxLv) {
            // If any star slot is missing, the method returns without calling PetTool.ShowStars.
            for (int i = 0; i < this.m_starsList.Count; i++) {
                if (this.m_starsList[i] == null) {
                    return;
                }
            }
            // PetTool decides which of the six sprites represent startLv out of maxLv.
            PetTool.ShowStars(startLv, maxLv, ref this.m_starsList);
        }

        //显示宝宝类型图标
        public void ShowPetType(int iPetType) {
            this.spPetType.spriteName = PetTool.GetPetTypeSprite(iPetType);
        }

        //显示宝宝名字
        public void ShowPetName(string petName) {
            this.m_lb_petName.text = petName;
        }

        //显示等级
        public void ShowPetLv(int lv) {
            // The localized prefix and the number are joined, then written as a number label with
            // "lv" passed as the first extra argument.
            this.m_lb_PetLv.WriteConstomNumText(UtilTools.StringBuilder(TextManager.GetUIString("UIMount0002")
                , lv), "lv", string.Empty);
        }

        //显示成长
        private void ShowGrowUp(string growUp, string growUpName) {
            // Only the left side's DiffInfo carries the marker. The right side gets either
            // formatted text or an empty string, which still shows the labels.
            if (growUp == leftGrowup) {
                this.mlbGrowUp.gameObject.SetActive(false);
                this.mlbGrowUpString.gameObject.SetActive(false);
            }
            else {
                this.mlbGrowUp.gameObject.SetActive(true);
                this.mlbGrowUp.text = growUp;
                this.mlbGrowUpString.gameObject.SetActive(true);
                this.mlbGrowUpString.text = growUpName;
            }
        }

        // 隐藏
        public void OnHide() {
        }

        /// <summary>
        /// Stops this side's idle timer and drops the widget references and the model reference.
        /// </summary>
        public void OnDestroy() {
            if (TimerManager.IsHaveTimer(PetIdleTimer)) {
                TimerManager.DestroyTimer(PetIdleTimer);
            }
            this.go_father_node = null;

            this.spPetType = null;

            this.m_lb_petName = null;

            this.m_lb_PetLv = null;
            if (this.m_starsList != null) {
                for (int i = 0; i < this.m_starsList.Count; i++) {
                    this.m_starsList[i] = null;
                }
                this.m_starsList.Clear();
                this.m_starsList = null;
            }
            this.model = null;
            this.modelParent = null;
        }

        /// <summary>
        /// Hides or shows the model's parent node. It does nothing before OnStart has set
        /// modelParent.
        /// </summary>
        public void SetModelAble(bool bl) {
            if (this.modelParent == null) {
                return;
            }
            this.modelParent.SetActive(bl);
        }

        /// <summary>
        /// The left side uses starInfo.model and the right uses starInfo.redmodel. Missing ids or
        /// config only log a warning.
        /// </summary>
        private void LoadPetModel(string petId, int starLv, ref PetPanel petpanel) {
            if (string.IsNullOrEmpty(petId)) {
                LogSystem.LogWarning("can not receve server petID !!!");
                return;
            }
            PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petId, starLv);
            if (starInfo == null) {
                LogSystem.LogWarning("can not find  info !!!");
                return;
            }

            string modelName = string.Empty;
            // The star level comes from DiffInfo, which equals the pet's current star on both
            // sides.
            if (this.showType == LeftOrRightType.Left) {
                modelName = starInfo.model;
            } else {
                modelName = starInfo.redmodel;
            }

            // When the requested model is already shown (for example "X" loaded and "X" requested
            // again), no load is started.
            if (this.model != null && this.model.name == modelName) {
                return;
            }

            // The args array order (starInfo, then modelName) must match how
            // OnLoadLimitPetModeComplete unpacks args[0] and args[1].
            ResourceManager.LoadModel(UtilTools.StringBuilder(ResourceDefine.PetModelPath, modelName), modelName,
                OnLoadLimitPetModeComplete, true,
                new object[] {starInfo, modelName});
        }

        /// <summary>
        /// The load callback: it replaces any previous model, places it, puts it in the stand pose,
        /// applies shader, light and effect-layer settings, and then waits for the action config
        /// before starting the idle loop.
        /// </summary>
        private void OnLoadLimitPetModeComplete(GameObject go, params object[] args) {
            if (args != null && args.Length >= 2) {
                PetStarUp starInfo = args[0] as PetStarUp;
                string modelName = args[1] as string;

                if (go != null & starInfo != null && !string.IsNullOrEmpty(modelName)) {
                    // A previous model is destroyed before the new one takes its place, so only
                    // one model stays under modelParent.
                    if (this.model != null) {
                        //如果已经加载了模型.直接销毁UI层的模型
                        DestroyUtils.GameDestory(this.model);
                    }
                    this.model = go;
                    this.model.name = modelName;
                    // Placement reads mDiffInfo, which ShowInfo set before starting the load.
                    this.SetModelTransform(ref starInfo);
                    AnimationProxy tempAnimation = this.model.GetComponent<AnimationProxy>();
                    Instance.Get<ActionControl>().DoAction(tempAnimation, ActionName.AC_STAND);

                    UtilTools.ChangeShader(this.model);
                    //设置灯光
                    Instance.Get<LightShaderConst>().SetLightConst(4);

                    this.SetEffectLayer();

                    // Cancels an idle timer left from an earlier model. OnActionReadyPlay starts a
                    // fresh one once the new model's action config is ready.
                    if (TimerManager.IsHaveTimer(this.PetIdleTimer)) {
                        TimerManager.DestroyTimer(this.PetIdleTimer);
                    }

                    AnimationProxy animator = this.model.GetComponent<AnimationProxy>();
                    // The idle loop starts from this delegate, not right away, because
                    // OnActionConfigReady plays AC_STAND1 through the proxy.
                    animator.SetConfigLoadedDelegate(this.OnActionConfigReady);

                    if (onModelLoaded != null) {
                        onModelLoaded();
                    }
                }
            }
        }

        /// <summary>
        /// Plays AC_STAND1 once the config has loaded, then continues in OnActionReadyPlay.
        /// </summary>
        private void OnActionConfigReady(AnimationProxy aProxy) {
            Instance.Get<ActionControl>().PlayAnimationClip(aProxy, ActionName.AC_STAND1, string.Empty, -1, -1,
                this.OnActionReadyPlay);
        }

        /// <summary>
        /// Makes AC_STAND1 play once, toggles the Animation component off and on, runs one idle
        /// action at once and then repeats it every idleInterval.
        /// </summary>
        private void OnActionReadyPlay(string strAnimationName, AnimationProxy aProxy) {
            aProxy[ActionName.AC_STAND1].wrapMode = WrapMode.Once;
            aProxy.mAnimation.enabled = false;
            aProxy.mAnimation.enabled = true;
            aProxy.mAnimation.playAutomatically = true;
            this.IdleAction();
            TimerManager.AddTimerRepeat(this.PetIdleTimer, this.idleInterval, this.IdleAction);
        }

        /// <summary>
        /// Scales particle effects to UI space and moves the model to the UIEffect layer, including
        /// effects attached later by ModelLoadEffect.
        /// </summary>
        private void SetEffectLayer()
        {
            float oriScale = this.model.transform.localScale.x;
            // Local scales below 0.01 fall back to 1, which avoids dividing by a near-zero scale.
            if (oriScale < 0.01f)
            {
                oriScale = 1f;
            }
            // The world matrix m00 divided by the local scale gives the scale contributed by the
            // parents. For example, with no rotation, a local scale of 2 and a world m00 of 0.005
            // give a factor of 0.0025.
            var scaleFactor = Mathf.Abs(this.model.transform.localToWorldMatrix.m00) / oriScale;
            NGUITools.AdjustParticlesToUI(this.model, scaleFactor);
            ModelLoadEffect[] ls = this.model.GetComponentsInChildren<ModelLoadEffect>(true);
            if (ls != null && ls.Length > 0)
            {
                for (int i = 0; i < ls.Length; ++i)
                {
                    // Effects that finish loading after the model reuse the same captured
                    // scaleFactor and render queue through this callback; null effects are
                    // ignored.
                    ls[i].LoadModelComplete = effect =>
                    {
                        if (effect)
                        {
                            NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                            UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                        }
                    };
                }
            }
            // The layer and render queue are set on the whole model after the callbacks are
            // registered, then the model is activated.
            UtilTools.SetLayer(this.model, LayerMask.NameToLayer("UIEffect"));
            UtilTools.SetModelEffectRenderQueneByUI(this.model, 1);
            GameObjectUtils.SetActive(this.model, true);
        }

        /// <summary>
        /// Does nothing once the model is gone. Otherwise it asks ActionControl for AC_STAND1 with
        /// AC_STAND as the second action.
        /// </summary>
        private void IdleAction() {
            if (this.model != null) {
                AnimationProxy tempAnimation = this.model.GetComponent<AnimationProxy>();
                Instance.Get<ActionControl>().DoAction(tempAnimation, ActionName.AC_STAND1, ActionName.AC_STAND);
                
            }
        }

        /// <summary>
        /// Parents the model under modelParent, then applies DiffInfo's local position, uniform
        /// scale and Y rotation.
        /// </summary>
        private void SetModelTransform(ref PetStarUp starUp) {
            this.model.transform.parent = this.modelParent.transform;
            Vector3 pos = Vector3.zero;
            pos.x = this.mDiffInfo.modelPos.x;
            pos.y = this.mDiffInfo.modelPos.y;
            pos.z = this.mDiffInfo.modelPos.z;
            this.model.transform.localPosition = pos;
            this.model.transform.localScale = Vector3.one*this.mDiffInfo.modelScale;
            // For example, modelScale 1.5 and mRotate 180 give a local scale of (1.5, 1.5, 1.5)
            // and a half turn about Y.
            this.model.transform.localRotation = Quaternion.Euler(0, this.mDiffInfo.mRotate, 0);
        }
    }

    #endregion

    #region  左右侧显示切换

    /// <summary>
    /// Left selects the live pet's numbers, the normal model and item-quality naming. Right selects
    /// the rebirth numbers, the redmodel and range-based naming.
    /// </summary>
    public enum LeftOrRightType {
        Left = 0,
        Right = 1,
    }

    #endregion

    #region 显示 战斗属性 加成属性 属性显示

    //战斗属性 显示
    private void ShowFightPropInfo() {
        // Builds two fight packs from mInitPetVo: one from GetFightPackageByPetInfo_RelifeUi and
        // one from GetFightPackageByPetInfo_NotWith_Relife. Each row shows the second pack's value
        // and the difference between the two.
        PropPack tempPropPack = new PropPack();
        PetConfigManager.GetFightPackageByPetInfo_RelifeUi(this.mInitPetVo, ref tempPropPack);
        // The ref call can replace the pack, so null is checked again. On any miss the rows keep
        // their previous text.
        if (tempPropPack == null) {
            return;
        }

        object tempAttackValue = tempPropPack.GetPropValue("Attack"); //攻击
        object tempHitValue = tempPropPack.GetPropValue("Hit");       //命中
        object tempCrit = tempPropPack.GetPropValue("Crit");          //暴击
        // All three values must exist; otherwise nothing is written.
        if (tempAttackValue == null || tempHitValue == null || tempCrit == null) {
            return;
        }
        //原来的属性
        PropPack oldPropPack = new PropPack();
        // The comparison pack is filled from the same mInitPetVo, so both packs reflect the
        // selected view.
        PetConfigManager.GetFightPackageByPetInfo_NotWith_Relife(this.mInitPetVo, ref oldPropPack);
        if (oldPropPack == null) {
            return;
        }
        object oldAttackValue = oldPropPack.GetPropValue("Attack");
        object oldHitValue = oldPropPack.GetPropValue("Hit");
        object oldCrit = oldPropPack.GetPropValue("Crit");
        if (oldAttackValue == null || oldHitValue == null || oldCrit == null) {
            return;
        }

        List<PropInfo> tempList = new List<PropInfo>();
        PropInfo info;
        //攻击
        info = new PropInfo();
        this.SetFigthInfo("UI210010", tempAttackValue, oldAttackValue, ref info);
        tempList.Add(info);
        //命中
        info = new PropInfo();
        this.SetFigthInfo("UI210011", tempHitValue, oldHitValue, ref info);
        tempList.Add(info);
        //暴击
        info = new PropInfo();
        this.SetFigthInfo("UI210012", tempCrit, oldCrit, ref info);
        tempList.Add(info);
        // Rows are only written when there is exactly one row per built entry, three here.
        if (this.fightPropList.Count == tempList.Count) {
            for (int i = 0; i < this.fightPropList.Count; i++) {
                PropInfo tempInfo = tempList[i];
                this.fightPropList[i].ShowInfo(tempInfo.propName, tempInfo.propValue, tempInfo.propAddValue);
            }
        }
    }

    /// <summary>
    /// propValue holds the comparison-pack value, and propAddValue is the UI210026 text followed by
    /// the integer difference.
    /// </summary>
    private void SetFigthInfo(string name_uiString, object objectValue, object oldValue, ref PropInfo propInfo) {
        propInfo.propName = TextManager.GetUIString(name_uiString);
        propInfo.propValue = oldValue.ToString();
        int newValue = UtilTools.IntParse(objectValue.ToString());
        int oldValueNum = UtilTools.IntParse(oldValue.ToString());
        // Example: a new value of 1200 and an old value of 1000 give a delta of 200. A drop gives
        // a negative delta.
        int delta = newValue - oldValueNum;
        propInfo.propAddValue = UtilTools.StringBuilder(TextManager.GetUIString("UI210026"),
            delta);
    }

    //显示 加成属性
    private void ShowAddPropInfo() {
        // Walks the bonus pack's keys in order. Each key is used both as the UI string id for the
        // row name and as the lookup into the comparison pack.
        PropPack temPropPack = new PropPack();
        PetConfigManager.GetFightAddPackageByPetInfo_relifeUI(mInitPetVo, ref temPropPack);

        PropPack oldPropPack = new PropPack();
        PetConfigManager.GetFightAddPackageByPetInfo_NoWithRelife(this.mInitPetVo, ref oldPropPack);

        int i = 0;
        // Filling stops at four rows; extra keys are ignored.
        foreach (string key in temPropPack.Keys) {
            if (i >= this.addPropList.Count) {
                break;
            }
            string propText = TextManager.GetUIString(key);
            string newValueText = temPropPack.GetPropValue(key).ToString();
            object oldValue = oldPropPack.GetPropValue(key);
            int newValue = UtilTools.IntParse(newValueText);
            // The comparison value parses with a fallback of 0, so a non-numeric old value counts
            // as zero in the delta.
            int oldValueNum = UtilTools.IntParse(oldValue.ToString(), 0);
            int delta = newValue - oldValueNum;
            string tempAddStr = UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), delta);
            this.addPropList[i].ShowInfo(propText, oldValue.ToString(), tempAddStr);
            i++;
        }
    }

    //加成属性 or 战斗属性
    internal class PropShowClass {
        /// <summary>
        /// The three labels are found under the row root in OnStart.
        /// </summary>
        private GameObject rootNode;
        private UILabel lbName;
        private UILabel lbPropValue;
        private UILabel lbAddValue;

        /// <summary>
        /// A null root leaves every label null and skips OnStart.
        /// </summary>
        public PropShowClass(GameObject go) {
            if (go == null) {
                return;
            }
            this.rootNode = go;
            this.OnStart();
        }

        public void OnStart() {
            this.lbName = GetChild<UILabel>("propName", this.rootNode);
            this.lbPropValue = GetChild<UILabel>("propValue", this.rootNode);
            this.lbAddValue = GetChild<UILabel>("propAdd", this.rootNode);
        }

        public void ShowInfo(string name, string propValue, string addValue) {
            this.lbName.text = name;
            this.lbPropValue.text = propValue;
            this.lbAddValue.text = addValue;
        }
    }

    /// <summary>
    /// PropInfo is a struct, so SetFigthInfo takes it by ref to fill the caller's copy before the
    /// copy goes into the list.
    /// </summary>
    private struct PropInfo {
        public string propName;
        public string propValue;
        public string propAddValue;
    }

    #endregion

    /// <summary>
    /// Runs when the rotation delay ends. objs[0] is the viewType handed to AddDelayTimer. Each
    /// branch swaps the toggle button, sets the titles, redraws the right side, rebuilds mInitPetVo
    /// and then redraws both prop blocks.
    /// </summary>
    private void OnDelayShowMidInfo(params object[] objs)
    {
        if (objs != null)
        {
            // The boxed enum is unboxed as int, then cast back to RelifeViewType.
            RelifeViewType viewType = (RelifeViewType)(int)objs[0];
            if (viewType == RelifeViewType.Init)
            {
                this.SetShow_Init_Legend(false);
                this.ShowMidTitle(true, ref this.petPanel);
                this.petShowRight.ChangeRightPetShow(ref this.petPanel, RelifeViewType.Init);
                this.SetInitPetVo(RelifeViewType.Init);
                this.ShowFightPropInfo();
                this.ShowAddPropInfo();
            }
            else
            {
                this.SetShow_Init_Legend(true);
                this.ShowMidTitle(false, ref this.petPanel);
                this.petShowRight.ChangeRightPetShow(ref this.petPanel, RelifeViewType.Legend);
                this.SetInitPetVo(RelifeViewType.Legend);
                this.ShowFightPropInfo();
                this.ShowAddPropInfo();
            }
            // Clearing the flag only here re-enables the Init and Legend clicks once the redraw is
            // done.
            this.isRotating = false;
        }
    }
    /// <summary>
    /// Starts a full 0 to 360 degree spin over rotateTime, then schedules OnDelayShowMidInfo with
    /// the same delay.
    /// </summary>
    private void OnRotateMidInfo(RelifeViewType viewType)
    {
        Quaternion tempRotation = Quaternion.Euler(0, 360, 0);
        CTweenRotation tempCTween = TweenerManager.Instance.BeginRotation(this.objMidRotate, rotateTime,
            tempRotation);

        // Setting from and to before Play makes each spin start at 0 degrees.
        tempCTween.from = new Vector3(0,0,0);
        tempCTween.to=new Vector3(0,360,0);
        tempCTween.Play();
        this.isRotating = true;

        // Any pending redraw is cancelled so only the latest view request fires.
        this.DestroyTimer();
        TimerManager.AddDelayTimer(this.timerRotateName, this.rotateTime, this.OnDelayShowMidInfo,viewType);
    }

    /// <summary>
    /// Destroys the rotation timer only if TimerManager still has it.
    /// </summary>
    private void DestroyTimer()
    {
        if (TimerManager.IsHaveTimer(this.timerRotateName))
        {
            TimerManager.DestroyTimer(this.timerRotateName);
        }
    }

    /// <summary>
    /// The Init view uses fixed titles. The Legend view formats the pet's current level into both
    /// titles, so a level 45 pet fills 45 into each.
    /// </summary>
    private void ShowMidTitle(bool showInit, ref PetPanel petPanel) {
        if (petPanel != null) {
            PetInfoVo petInfo = petPanel.CurOperatePet;
            if (petInfo != null) {
                if (showInit) {
                    this.lbFightTitle.text = TextManager.GetUIString("uiReLife_init_FightProp");
                    this.lbAddTitle.text = TextManager.GetUIString("uiReLife_init_AddProp");
                } else {
                    // Read from the live pet, not from mInitPetVo.
                    int baseNum = petInfo.level;
                    this.lbFightTitle.text = TextManager.GetString("uiReLife_lv_FightProp",
                        new object[] { baseNum });
                    this.lbAddTitle.text = TextManager.GetString("uiReLife_lv_AddProp",
                        new object[] { baseNum });
                }
            }
        }
    }

    //显示 按钮
    private void SetShow_Init_Legend(bool showInit) {
        // Exactly one of the two buttons is active. Passing true shows the Init button and hides
        // the Legend button.
        this.objInit.SetActive(showInit);
        this.objLegend.SetActive(!showInit);
    }

    //左钮点击之后显示的宝宝信息文本获取
    private void SetInitPetVo(RelifeViewType type) {
        // Copies the live pet with PetInfoVo's copy constructor, then overwrites it for the view.
        // Init takes the configured initial level, step, star and minimum growth. Legend keeps the
        // pet's level, step and star and takes legend_GrowV. Without config the copy stays
        // unchanged.
        if (this.petPanel != null) {
            PetInfoVo petVo = this.petPanel.CurOperatePet;
            // A fresh copy on every call means switching views never alters the live
            // CurOperatePet.
            this.mInitPetVo = new PetInfoVo(petVo);
            ReLifeInitData initInfo = PetConfigManager.GetRelifeInitInfo(petVo.petID);
            if (initInfo != null) {
                switch (type) {
                    case RelifeViewType.Init:
                        this.mInitPetVo.level = initInfo.initLv;
                        this.mInitPetVo.stepLevel = initInfo.initStepLv;
                        this.mInitPetVo.starLevel = initInfo.initStarLv;
                        this.mInitPetVo.mGroupValue = initInfo.relife_min_growV;
                        break;
                    case RelifeViewType.Legend:
                        this.mInitPetVo.level = petVo.level;
                        this.mInitPetVo.stepLevel = petVo.stepLevel;
                        this.mInitPetVo.starLevel = petVo.starLevel;
                        this.mInitPetVo.mGroupValue = initInfo.legend_GrowV;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    #region 技能图标显示

    /// <summary>
    /// Init is the first member, so it is the default value. DiffInfo's constructor relies on that.
    /// </summary>
    public enum RelifeViewType {
        Init,
        Legend,
    }

    /// <summary>
    /// Fills the left row from the pet's skillArray and the right row from its rebirth config, both
    /// starting at array index 1.
    /// </summary>
    private void ShowIcons() {
        if (this.petPanel != null) {
            PetInfoVo vo = this.petPanel.CurOperatePet;
            if (vo != null) {
                //old
                int i = 1;
                string[] tempArr = vo.skillArray;
                // Only left icons are tinted: a slot is white when the pet has learned more than i
                // skills, otherwise grey.
                for (; i < tempArr.Length; i++) {
                    //传入技能ID 取表
                    PetSkillInfo info = PetConfigManager.GetSkillInfoByID(vo.skillArray[i]);
                    // A missing skill config ends the method here, which also leaves the right row
                    // unfilled.
                    if (info == null) {
                        return;
                    }
                    bool active = false;
                    // Example: with 3 learned skills, lastLearnedIndex is 2, so i = 1 and 2 are
                    // white and i = 3 is grey.
                    int lastLearnedIndex = vo.skilllDic.Count - 1;
                    if (lastLearnedIndex >= i) {
                        active = true;
                    }
                    // i starts at 1, so slot i-1 is in range whenever i is at most the slot count.
                    if (i <= this.leftSkillIconList.Count) {
                        UtilTools.SetMainTexture(this.leftSkillIconList[i - 1],
                            UtilTools.StringBuilder(ResourceDefine.PetSkillIconPath, info.icon));
                        // The colour is set only for entries that have an icon slot.
                        if (active) {
                            this.leftSkillIconList[i - 1].color = ColorDefine.White;
                        }
                        else {
                            this.leftSkillIconList[i - 1].color = ColorDefine.Grey;
                        }
                    }
                }
                //new
                this.mRelifeInitInfo = PetConfigManager.GetRelifeInitInfo(vo.petID);
                // This assignment also feeds SkillInfo's right path. Right icons get textures
                // only, with no tint.
                if (this.mRelifeInitInfo != null) {
                    for (i = 1; i < this.mRelifeInitInfo.reLifeSkillsId.Length; i++) {
                        PetSkillInfo info = PetConfigManager.GetSkillInfoByID(this.mRelifeInitInfo.reLifeSkillsId[i]);
                        if (info == null) {
                            return;
                        }
                        // Entries past the six slots are skipped.
                        if (i <= this.rightSkillIconList.Count) {
                            UtilTools.SetMainTexture(this.rightSkillIconList[i - 1],
                                UtilTools.StringBuilder(ResourceDefine.PetSkillIconPath, info.icon));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one tooltip. The left path reads petVo.skillArray[skillIndex + 1]. A learned skill
    /// shows type, name, level and a filled description; an unlearned one shows its name and a red
    /// unlock line. The right path reads reLifeSkillsId with a level chosen below.
    /// </summary>
    private void SkillInfo(bool isOld, ref PetInfoVo petVo, int skillIndex, ref GameObject obj) {
        // The -1 guard is separate from the bounds checks below.
        if (skillIndex == -1) {
            return;
        }

        List<ShowPetIconTips.LbInfo> labelInfos = new List<ShowPetIconTips.LbInfo>();
        string nameText = string.Empty;
        string levelText = string.Empty;
        string descCaption = TextManager.GetUIString("UI210069");
        string descText = string.Empty;

        if (isOld) {
            // Bounds check for the shifted index. With skillArray length 4, skillIndex 3 reads
            // index 4, which is out of range, so the method returns.
            if (skillIndex + 1 >= petVo.skillArray.Length) {
                return;
            }
            string skillId = petVo.skillArray[skillIndex + 1];
            PetSkillInfo skillInfo = PetConfigManager.GetSkillInfoByID(skillId);
            // skilllDic maps skill id to learned level, and membership decides the learned or
            // unlearned layout.
            if (petVo.skilllDic.ContainsKey(skillId)) {
                PetSkillUp skillUpInfo =
                    PetConfigManager.GetSkillUpInfoByIDAndLevel(skillId, petVo.skilllDic[skillId]);
                string typeName = PetTool.GetPetSkillTypeName_ReLife(skillUpInfo.skillType);
                string skillName = TextManager.GetString(skillInfo.skillName);
                nameText = UtilTools.StringBuilder(typeName, skillName);
                iconTips.AddLabelInfo(ref labelInfos, nameText, ShowPetIconTips.LbColorType.yellow);
                levelText = TextManager.GetString("uiReLife_SkillLv", new object[] { petVo.skilllDic[skillId] });
                iconTips.AddLabelInfo(ref labelInfos, levelText, ShowPetIconTips.LbColorType.yellow);
                iconTips.AddLabelInfo(ref labelInfos, descCaption, ShowPetIconTips.LbColorType.yellow);

                // The description pack key is the skill id, an underscore and the level. For
                // example, level 2 gives "<skillId>_2".
                string tempChaStr = UtilTools.StringBuilder(skillId, "_", petVo.skilllDic[skillId]);
                PropPack skillInfo_pack = PropManager.GetSkillDescPropPack(tempChaStr);
                descText = this.ShowSkillDes(TextManager.GetString(skillUpInfo.skillDes), skillInfo_pack);
                iconTips.AddLabelInfo(ref labelInfos, descText, ShowPetIconTips.LbColorType.white);
                // The old tip is anchored on the clicked icon and opens to its right.
                iconTips.SetLbShow(ref obj, ref this.oldLbTip, ref this.oldBackSp, ref labelInfos, 300, 20, 20,
                    ShowPetIconTips.ShowDirection.Right, 10);
            } else {
                // The unlock line uses the level 1 row for actStarLevel.
                PetSkillUp skillUpInfo = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillId, 1);
                nameText = TextManager.GetString(skillInfo.skillName);
                iconTips.AddLabelInfo(ref labelInfos, nameText, ShowPetIconTips.LbColorType.yellow);
                descText =
                    LabelTool.RedString(string.Format(TextManager.GetUIString("UI210029"),
                        skillUpInfo.actStarLevel));
                iconTips.AddLabelInfo(ref labelInfos, descText, ShowPetIconTips.LbColorType.red);
                iconTips.SetLbShow(ref obj, ref this.oldLbTip, ref this.oldBackSp, ref labelInfos, 300, 20, 20,
                    ShowPetIconTips.ShowDirection.Right, 10);
            }
        } else {
            if (this.mRelifeInitInfo != null) {
                if (skillIndex + 1 >= this.mRelifeInitInfo.reLifeSkillsId.Length) {
                    return;
                }
                string skillId = this.mRelifeInitInfo.reLifeSkillsId[skillIndex + 1];
                RelifeSkillUpInfo skillUpInfo = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillId, 1);
                int skillLv = 1;
                // Only rebirth skills whose row has petType 1 take the pet's learned level and
                // reload their data for it. All others show level 1.
                if (skillUpInfo.petType == 1) {
                    if (petVo.skilllDic.ContainsKey(skillId)) {
                        skillLv = petVo.skilllDic[skillId];
                        skillUpInfo = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillId, skillLv);
                    }
                }
                else {
                    skillLv = 1;
                }
                PetSkillInfo skillInfo = PetConfigManager.GetSkillInfoByID(skillId);
                string typeName = PetTool.GetPetSkillTypeName_ReLife(skillUpInfo.petType);
                string skillName = TextManager.GetString(skillInfo.skillName);
                nameText = UtilTools.StringBuilder(typeName, skillName);
                iconTips.AddLabelInfo(ref labelInfos, nameText, ShowPetIconTips.LbColorType.yellow);
                levelText = TextManager.GetString("uiReLife_SkillLv", new object[] { skillLv });
                iconTips.AddLabelInfo(ref labelInfos, levelText, ShowPetIconTips.LbColorType.yellow);
                iconTips.AddLabelInfo(ref labelInfos, descCaption, ShowPetIconTips.LbColorType.yellow);

                // Uses the same id_level key scheme as the left path, with the chosen level.
                string tempChaStr = UtilTools.StringBuilder(skillId, "_", skillLv);
                PropPack skillInfo_pack = PropManager.GetSkillDescPropPack(tempChaStr);
                descText = this.ShowSkillDes(TextManager.GetString(skillUpInfo.skillDes), skillInfo_pack);
                iconTips.AddLabelInfo(ref labelInfos, descText, ShowPetIconTips.LbColorType.white);
                // The new tip opens to the icon's left, mirroring the left row.
                iconTips.SetLbShow(ref obj, ref this.newLbTip, ref this.newBackSp, ref labelInfos, 300, 20, 20,
                    ShowPetIconTips.ShowDirection.Left, 10);
            }
        }
    }

    /// <summary>
    /// Fills the description template. The pack is sorted, then each value, in key order, is
    /// wrapped red and passed as {0}, {1} and so on. A null pack or null Keys returns an empty
    /// string.
    /// </summary>
    private string ShowSkillDes(string uistring, PropPack currentPack) {
        string finalStr = string.Empty;

        if (currentPack != null) {
            if (currentPack.Keys != null) {
                // Sorting fixes key order, so each value lands on the placeholder index the
                // template expects.
                currentPack.Sort();
                int len = currentPack.Keys.Count;
                string[] tempArr = new string[len];
                int index = 0;
                foreach (string key in currentPack.Keys) {
                    tempArr[index] = LabelTool.RedString(currentPack.GetPropValue(key).ToString());
                    index++;
                }
                // Example: sorted values 30 and 5 put a red "30" into {0} and a red "5" into {1}.
                finalStr = string.Format(uistring, tempArr);
            }
        }
        return finalStr;
    }

    #endregion
    
    #region UIPanel确定点击

    public void SetSkillTipsDisable() {
        // After OnDestroy both labels are null and the method does nothing.
        if (this.oldLbTip != null && this.newLbTip != null) {
            if (this.oldLbTip.gameObject.activeSelf) {
                this.oldLbTip.gameObject.SetActive(false);
            }
            if (this.newLbTip.gameObject.activeSelf) {
                this.newLbTip.gameObject.SetActive(false);
            }
        }
    }

    #endregion

    #region  金钱相关

    /// <summary>
    /// Reads the cost from the config for mInitPetVo's pet and compares it with the MIngot balance.
    /// A balance equal to the cost counts as enough, so cost 100 and balance 100 open the confirm
    /// prompt.
    /// </summary>
    private void OnClickUseYuanBao() {
        if (this.mInitPetVo != null) {
            ReLifeInitData initInfo = PetConfigManager.GetRelifeInitInfo(this.mInitPetVo.petID);
            if (initInfo != null) {
                long tempYuanbao = Instance.Get<MoneyData>().MIngot;
                // The int cost is widened to long for the comparison.
                if (initInfo.needYuanBaoNums <= tempYuanbao) {
                    this.TipConsumeYuanBao(initInfo.needYuanBaoNums);
                }
                else {
                    this.ShowNeedBuy();
                }
            }   
        }
    }

    /// <summary>
    /// Formats the cost into the prompt text and shows a pooled PromptType. Confirming calls
    /// BuyConfirm.
    /// </summary>
    private void TipConsumeYuanBao(int useYuanBao) {
        string tempStr = string.Format(TextManager.GetUIString("uiRelife_useYuanBao"), useYuanBao);
        // The prompt data comes from PoolManager.
        PromptType tempData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        tempData.style = PromptType.Style.CANCEL;
        tempData.layer = 3;
        tempData.title = string.Empty;
        tempData.callback_ok = this.BuyConfirm;
        tempData.content = tempStr;
        GUIManager.ShowView<SystemPrompt>(tempData);
    }

    /// <summary>
    /// Sends the rebirth message with the live pet's uniqueID, not the mInitPetVo copy, then closes
    /// the panel without waiting for a reply.
    /// </summary>
    private void BuyConfirm(PromptType data) {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_REBIRTH, 0, this.petPanel.CurOperatePet.uniqueID);
        this.OnDestroyPanel();
    }

    /// <summary>
    /// Shown when the balance is below the cost. Confirming opens ShopUIPanel.
    /// </summary>
    private void ShowNeedBuy()
    {
        string tips = string.Empty;
        tips = TextManager.GetUIString("UIpay000022");
        PromptType tempData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        tempData.layer = 3;
        tempData.title = TextManager.GetUIString("UI50022");
        tempData.content = tips;
        tempData.style = PromptType.Style.CANCEL;
        tempData.callback_ok = (PromptType data) =>
        {
            GUIManager.ShowView<ShopUIPanel>();
        };
        // Any SystemPrompt already open is destroyed first, so this prompt replaces it.
        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }
        GUIManager.ShowView<SystemPrompt>(tempData);
    }

    /// <summary>
    /// Writes the cost line with the pet's name coloured by its activeItem quality, the same way as
    /// the left-side name.
    /// </summary>
    private void ShowYuanBao() {
        string otherStr = string.Empty;
        ReLifeInitData initInfo = PetConfigManager.GetRelifeInitInfo(this.mInitPetVo.petID);
        if (initInfo != null) {
            ItemInfo itemInfo = ItemManager.GetItemInfo(this.mInitPetVo.activeItem);
            // Without item config, or with an empty coloured name, the label keeps its current
            // text.
            if (itemInfo != null) {
                otherStr = LabelTool.Quality(TextManager.GetNameString(this.mInitPetVo.petName), itemInfo.iColorLevel);
                //宝宝名字
                if (!string.IsNullOrEmpty(otherStr)) {
                    this.lbNeedYuanbao.text = TextManager.GetString("uiRelife_useYuanBao01",
                        new object[] {otherStr, initInfo.needYuanBaoNums});
                }
            }
        }
    }

    #endregion
}
