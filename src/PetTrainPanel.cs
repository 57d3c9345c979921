/*
 * Runs the training screen for one pet: its level, star, step, attributes, skills and refining,
 * for a pet taken either from PetPanel (show argument 0) or from the WanLing view (argument 1).
 * OnCreate requests the VIP rights file and the background texture, OnStart looks up every widget
 * by hierarchy path, and OnShow picks petVo, registers view, record, custom-message and
 * bound-property callbacks, places the model and fills every section. Later server changes arrive
 * through on_view_object_property_change, the capital record callbacks, the bound properties and
 * OnPetMessageCallback; each writes into petVo or the cached money fields and reruns the matching
 * UpdateAndShow method. Nearly every method branches on petVo.reLifeLv, where zero means the pet
 * has not been reborn. The right side switches between Prop, Skill and Refine through
 * SetSkillInfoActive, using tweens and named delay timers; OnHide removes the registrations and
 * OnDestroy drops widget references and the pack callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;

/// <summary>
/// Built on IView with the prefab name passed to the base constructor; the IDataView and IRecord
/// callbacks below are registered in OnShow and removed in OnHide, so they only reach this panel
/// while it is shown.
/// </summary>
public class PetTrainPanel : IView, IDataView, IRecord
{
    /// <summary>
    /// Tween右侧面板相关
    /// </summary>
    public enum RightShowType
    {
        /// <summary>
        /// Prop keeps trainRightPart in front, Skill slides skillRightPart in, Refine slides the
        /// refinery panel in; SetSkillInfoActive compares the new value with rightShowType to
        /// decide which panel slides back out.
        /// </summary>
        Prop,
        Skill,
        Refine,
    }

    /// <summary>
    /// 宠物视图编号
    /// </summary>
    private const int PET_VIEW_ID = 12;
    /// <summary>
    /// 宠物技能视图编号
    /// </summary>
    private const int PET_SKILL_VIEW_ID = 14;
    /// <summary>
    /// 货币表名
    /// </summary>
    private const string CAPITAL_REC = "capital_rec";
    /// <summary>
    /// 宠物消息回调编号
    /// </summary>
    private const int PET_MESSAGE_CALLBACK = 434;
    /// <summary>
    /// 消耗技能点升级的技能类型
    /// </summary>
    private const int SKILL_TYPE_MASTER_WORK = 2;

    /// <summary>
    /// Name of the countdown timer for the next skill point; AddPointTimer always destroys any
    /// timer of this name before creating a new one, OnSkillPointChanged destroys it once points
    /// reach the VIP cap, and OnDestroy removes it.
    /// </summary>
    private string SKILL_POINT_TIMER = "PetPointTimer";

    /// <summary>
    /// 按钮点击cd
    /// </summary>
    private float buttonClickInterval = 0.5f;

    /// <summary>
    /// 构造函数
    /// </summary>
    public PetTrainPanel() :
        base("PetTrainPanel")
    {
        this.isPop = true;
        this.bAdaptUIZ = true;
        this.isHideMainView = true;
    }

    /// <summary>
    /// 宠物类型精灵
    /// </summary>
    private UISprite petTypeSprite;
    /// <summary>
    /// 宠物颜色等级精灵
    /// </summary>
    private UISprite petStepsSprite;
    /// <summary>
    /// 战斗力标签
    /// </summary>
    private UINumLabel fightValueLabel;
    /// <summary>
    /// 星级精灵的列表
    /// </summary>
    private List<UISprite> starsList = new List<UISprite>();
    /// <summary>
    /// 宠物名字标签
    /// </summary>
    private UILabel petNameLabel;
    /// <summary>
    /// 宠物等级标签
    /// </summary>
    private UINumLabel petLevelLabel;
    /// <summary>
    /// 宠物模型父节点
    /// </summary>
    private GameObject model;
    /// <summary>
    /// 旋转宠物模型的节点
    /// </summary>
    private GameObject modelParent;
    /// <summary>
    /// 模型展示的Texture
    /// </summary>
    private UITexture mModelTexture;
    /// <summary>
    /// 模型操作指示左箭头
    /// </summary>
    private UISprite sp_LeftArrow;
    /// <summary>
    /// 模型操作指示右箭头
    /// </summary>
    private UISprite sp_RightArrow;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private GameObject mbtnClose;

    /// <summary>
    /// 攻击力
    /// </summary>
    private UILabel attackLabel;
    /// <summary>
    /// 命中
    /// </summary>
    private UILabel hitLabel;
    /// <summary>
    /// 暴击
    /// </summary>
    private UILabel critLabel;

    // 攻击力、命中、暴击 name
    private UILabel attackStringLabel;
    /// <summary>
    /// Name labels for hit and crit; BlingEffect flashes them together with their value labels
    /// after a successful upgrade.
    /// </summary>
    private UILabel hitStringLabel;
    private UILabel critStringLabel;

    /// <summary>
    /// 属性名称 str
    /// </summary>
    private UILabel strStringLabel;
    /// <summary>
    /// 属性名称 dex
    /// </summary>
    private UILabel dexStringLabel;
    /// <summary>
    /// 属性名称 sta
    /// </summary>
    private UILabel staStringLabel;
    /// <summary>
    /// 属性名称 int
    /// </summary>
    private UILabel intStringLabel;

    /// <summary>
    /// 属性数值 str
    /// </summary>
    private UILabel strLabel;
    /// <summary>
    /// 属性数值 dex
    /// </summary>

    private UILabel dexLabel;
    /// <summary>
    /// 属性数值 sta
    /// </summary>

    private UILabel staLabel;
    /// <summary>
    /// 属性数值 int
    /// </summary>
    private UILabel intLabel;

    /// <summary>
    /// 附加属性名称1 -  5
    /// </summary>
    private UILabel addStringLabel_1;
    /// <summary>
    /// The five extra attribute name labels are the last five of the nine slots in
    /// addPropStrLabelList, after the four base attribute names.
    /// </summary>
    private UILabel addStringLabel_2;
    private UILabel addStringLabel_3;
    private UILabel addStringLabel_4;
    private UILabel addStringLabel_5;

    /// <summary>
    /// 附加属性数值1 -  5
    /// </summary>
    private UILabel addLabel_1;
    /// <summary>
    /// The five extra attribute value labels are the last five slots of addPropLabelList, matching
    /// the name slots by index.
    /// </summary>
    private UILabel addLabel_2;
    private UILabel addLabel_3;
    private UILabel addLabel_4;
    private UILabel addLabel_5;

    /// <summary>
    /// 等级提升面板的标题
    /// </summary>
    private UILabel levelUpTitle;
    /// <summary>
    /// 等级提升面板的物品图标
    /// </summary>
    private UITexture levelUpItemIcon;
    /// <summary>
    /// 等级提升面板的物品数量
    /// </summary>
    private UILabel levelUpItemCount;
    /// <summary>
    /// 等级提升按钮
    /// </summary>
    private UIButton btnLevelUp;


    /// <summary>
    /// 星级提升面板的标题
    /// </summary>
    private UILabel starUpTitle;
    /// <summary>
    /// 星级提升面板所需物品的图标
    /// </summary>
    private UITexture starUpItemIcon;
    /// <summary>
    /// 星级提升面板所需物品的数量
    /// </summary>
    private UILabel starUpItemCount;
    /// <summary>
    /// 星级提升的第二种宠物碎片图标
    /// </summary>
    private UITexture starUpItemIcon2;
    /// <summary>
    /// 星级提升的第二种宠物碎片数量
    /// </summary>
    private UILabel starUpItemCount2;
    /// <summary>
    /// 星级提升按钮
    /// </summary>
    private UIButton btnStarUp;

    /// <summary>
    /// 阶级提升面板的标题
    /// </summary>
    private UILabel stepUpTitle;
    /// <summary>
    /// 物品的名字
    /// </summary>
    private UILabel stepUpItemName;
    /// <summary>
    /// 阶级提升面板所需物品的图标
    /// </summary>
    private UITexture stepUpItemIcon;
    /// <summary>
    /// 物品的遮罩
    /// </summary>
    private UITexture mMaskTexture;
    /// <summary>
    /// 阶级提升面板所需物品的品质
    /// </summary>
    private UISprite stepUpItemQuality;
    /// <summary>
    /// 阶级提升面板所需物品的数量
    /// </summary>
    private UILabel stepUpItemCount;
    /// <summary>
    /// 阶级提升按钮
    /// </summary>
    private UIButton btnStepUp;

    /// <summary>
    /// 等级提升的顶端提示
    /// </summary>
    private GameObject levelTopTips;
    /// <summary>
    /// 星级提升的顶端提示
    /// </summary>
    private GameObject starTopTips;

    /// <summary>
    /// 训练界面的右侧面板
    /// </summary>
    private GameObject trainRightPart;
    /// <summary>
    /// 技能界面的右侧面板
    /// </summary>
    private GameObject skillRightPart;
    /// <summary>
    /// 可学习技能标题
    /// </summary>
    private UILabel skillTitle;
    /// <summary>
    /// 底部提示，随时间获取PV
    /// </summary>
    private UILabel skillBottomTips;
    /// <summary>
    /// 技能容器，有4个技能
    /// </summary>
    private GameObject skill1Container;
    /// <summary>
    /// The other three skill slots; OnClick maps skill slot n to skill index startIndex + n - 1 for
    /// this row.
    /// </summary>
    private GameObject skill2Container;
    private GameObject skill3Container;
    private GameObject skill4Container;

    // relife
    private GameObject reLife_skill1Container;
    /// <summary>
    /// Six reborn skill slots; clicks map them to startIndex through startIndex + 5, which index
    /// petVo.skillIndexDic once the pet is reborn.
    /// </summary>
    private GameObject reLife_skill2Container;
    private GameObject reLife_skill3Container;
    private GameObject reLife_skill4Container;
    private GameObject reLife_skill5Container;
    private GameObject reLife_skill6Container;

    /// <summary>
    /// 技能容器的列表
    /// </summary>
    private List<PetSkillContainer> skillContainerList = new List<PetSkillContainer>();
    /// <summary>
    /// Holds the same GameObjects as skillContainerList, in the same order, so ShowOldSkillIcon can
    /// toggle them; a slot whose child is missing in the prefab is left out of both lists.
    /// </summary>
    private List<GameObject> objskillContainerList = new List<GameObject>();

    /// <summary>
    /// Reborn counterparts of the two lists above; UpdateAndShowSkillInfo fills
    /// reLife_skillContainerList by position and ShowSelectHalo indexes it with skillIndex -
    /// startIndex.
    /// </summary>
    private List<PetSkillContainer> reLife_skillContainerList = new List<PetSkillContainer>();
    private List<GameObject> reLife_sobjskillContainerList = new List<GameObject>();

    /// <summary>
    /// 选择技能后，右侧技能详细信息的标题
    /// </summary>
    private UILabel skillPointsLabel;
    /// <summary>
    /// 当前选择技能的类型
    /// </summary>
    private UILabel skillTypeLabel;
    /// <summary>
    /// 当前选择技能的名称
    /// </summary>
    private UILabel skillName;
    /// <summary>
    /// 消耗技能的标题
    /// </summary>
    private UILabel skillUpConsumeString;
    /// <summary>
    /// 升级技能消耗的技能点
    /// </summary>
    private UILabel skillUpConsume;
    /// <summary>
    /// 升级所需要
    /// </summary>
    private UILabel moneyLabel;
    /// <summary>
    /// 当前等级技能效果
    /// </summary>
    private UILabel curLvSkillDes;
    /// <summary>
    /// 下一等级技能效果
    /// </summary>
    private UILabel nextLvSkillDes;
    /// <summary>
    /// 技能升级按钮
    /// </summary>
    private GameObject skillUpBtn;
    // ten times skillUp
    private GameObject TenskillUpBtn;
    /// <summary>
    /// 技能升级按钮上的标签
    /// </summary>
    private UILabel skillUpBtnLabel;
    /// <summary>
    /// typeD -- 重生技能的重学按钮
    /// </summary>
    private GameObject reStudyBtn;

    /// <summary>
    /// 当前选择技能按钮
    /// </summary>
    private int curSelectSkill = -1;

    /// <summary>
    /// 技能选择图片的脚本
    /// </summary>
    private SkillSelectFrame skillSelectFrame;

    /// <summary>
    /// 购买技能点的按钮
    /// </summary>
    private GameObject buyPointsBtn;

    /// <summary>
    /// 宠物训练详细信息的背景
    /// </summary>
    private UITexture modelBgTexture;

    /// <summary>
    /// 技能起始索引
    /// </summary>
    private int startIndex = 1;

    /// <summary>
    /// vip对应的技能点
    /// </summary>
    private int skillPoints;
    /// <summary>
    /// 下次技能点所需要的时间（秒）
    /// </summary>
    private int pointGetTimeLeft;
    /// <summary>
    /// 技能点恢复时间（秒）
    /// </summary>
    private int pointGetInterval;
    /// <summary>
    /// 获得的技能点
    /// </summary>
    private int nowGetPoint;
    /// <summary>
    /// 技能点最大值
    /// </summary>
    private int curVipMaxPoint;

    /// <summary>
    /// 添加属性的列表
    /// </summary>
    private List<UILabel> addPropLabelList = new List<UILabel>();
    private List<UILabel> addPropStrLabelList = new List<UILabel>();

    /// <summary>
    /// 显示宠物信息的标识
    /// </summary>
    private bool bl_pet_or_WanLing = true;

    /// <summary>
    /// VIP数据配置文件名称
    /// </summary>
    private string strVipRight = ResourceDefine.XMLPath + "vip_right";
    /// <summary>
    /// VIP数据内容
    /// </summary>
    private VIPRightDataManager mVIPRightDataManager = new VIPRightDataManager();
    /// <summary>
    /// 玩家金钱
    /// </summary>
    private long mMoney;
    /// <summary>
    /// 玩家元宝
    /// </summary>
    private long mYuanBao;
    /// <summary>
    /// 当前技能升级所需金钱
    /// </summary>
    private int currentUpNeed;
    /// <summary>
    /// 升级前星级
    /// </summary>
    private int oldStar;
    // 升级前的红星
    private int oldRedStar;
    /// <summary>
    /// 今日购买技能点次数
    /// </summary>
    private int buyPointTime;

    /// <summary>
    /// 标记首次加上倒计时
    /// </summary>
    private bool newSetTimer = true;

    /// <summary>
    /// 右侧属性信息面板
    /// </summary>
    private UIPanel rightPartPropPanel;

    #region 方面宠物属性相关的变量
    /// <summary>
    /// 攻击力的
    /// </summary>
    private UILabel foreverProp1Label;
    /// <summary>
    /// Value label for the second permanent attribute; UpdateAndShowPropInfo writes the value of
    /// the second key of the permanent pack here.
    /// </summary>
    private UILabel foreverProp2Label;

    /// <summary>
    /// Name labels for the two permanent attributes; their text is looked up as "uiReLife_" plus
    /// the attribute key.
    /// </summary>
    private UILabel foreverProp1StringLabel;
    private UILabel foreverProp2StringLabel;
    #endregion

    /// <summary>
    /// PetPanel
    /// </summary>
    private PetPanel petPanel;
    /// <summary>
    /// 战斗力节点的初始位置
    /// </summary>
    private Vector3 oriFightPos;
    /// <summary>
    /// 昊灵面板
    /// </summary>
    private WanLingPetViewPanel wanLingPanel;

    #region typeD 重生追加部分
    /// <summary>
    /// 品质
    /// </summary>
    private UILabel lbPetQuality;
    /// <summary>
    /// 成长值
    /// </summary>
    private UILabel lbPetGrowUp;

    /// <summary>
    /// 训练进度条
    /// </summary>
    private UISlider mSlider;
    /// <summary>
    /// 训练进度百分比显示
    /// </summary>
    private UILabel mPercent;

    /// <summary>
    /// 标题按钮
    /// </summary>
    private GameObject m_TitleHelpBtn;

    /// <summary>
    /// 炼化按钮
    /// </summary>
    private GameObject m_btn_lianHua;

    /// <summary>
    /// 技能技能- 排除重生技能
    /// </summary>
    private GameObject skillBeforeNode;
    /// <summary>
    /// 重生技能节点
    /// </summary>
    private GameObject skillRelifeNode;

    /// <summary>
    /// 技能类型
    /// </summary>
    private UILabel reLifeSkillTypeLabel;
    /// <summary>
    /// 技能名字
    /// </summary>
    private UILabel reLifeSkillName;
    /// <summary>
    /// 技能消耗文本
    /// </summary>
    private UILabel reLifeSkillUpConsume;
    /// <summary>
    /// 技能消耗数量
    /// </summary>
    private UILabel reLifeSkillBookConsumeSums;
    /// <summary>
    /// 星级
    /// </summary>
    private UILabel reLifeStarLabel;
    /// <summary>
    /// 当前等级技能效果 - reLife
    /// </summary>
    private UILabel reLifeCurLvSkillDes;
    /// <summary>
    /// 下一等级技能效果 - reLfie
    /// </summary>
    private UILabel reLifeNextLvSkillDes;
    #endregion

    #region typeD 重生追加 - 红星（进化星）
    /// <summary>
    /// 红星
    /// </summary>
    private UILabel redCanUpNums;
    /// <summary>
    /// 红星升阶
    /// </summary>
    private UIButton btnRedStarUp;

    /// <summary>
    /// v红星处当前等级状态箭头
    /// </summary>
    private UISprite spRedArrow;
    #endregion    

    /// <summary>
    /// Both requests complete asynchronously: the VIP rights file arrives in OnConfigLoaded and the
    /// background material in OnTextureLoaded.
    /// </summary>
    public override void OnCreate(object arge)
    {
        // The same path string is kept in strVipRight so OnConfigLoaded can recognise which file
        // came back.
        SetConfig(strVipRight);
        SetTexture(ResourceDefine.UITexPath + "BackGrounds/chongwushuxingbeijing");
    }

    /// <summary>
    /// The store carries the file path at slot 0 and the loaded TextAsset at slot 1.
    /// </summary>
    public override void OnConfigLoaded(VarStore store)
    {
        string fileName = store[0] as string;
        TextAsset ta = store[1] as TextAsset;
        // Both values are copied into locals before Collect releases the store, so everything
        // after this works on the locals only.
        store.Collect();

        // When the asset failed to load the VIP data stays unparsed, so later VIP lookups in
        // ShowVipInfo and the skill point purchase have no entries to read.
        if (ta == null)
        {
            return;
        }

        // Only the VIP rights file is parsed here; any other file name is ignored.
        if (fileName.Equals(strVipRight))
        {
            mVIPRightDataManager.ParseVIPRightData(ta.bytes);
        }
    }

    /// <summary>
    /// Every widget is found by path under the prefab, so renaming or moving a node in the prefab
    /// breaks the matching lookup; this method must finish before OnShow, which reads several of
    /// these fields.
    /// </summary>
    public override void OnStart()
    {
        petTypeSprite = GetChild<UISprite>("LeftPart/Up/PetTypeSprite");
        petStepsSprite = GetChild<UISprite>("LeftPart/Up/PetStepsSprite");
        fightValueLabel = GetChild<UINumLabel>("LeftPart/Up/FightValue/FightValueLabel");

        UISprite star = null;
        // The six star sprites are stored in order, so starsList[i] is star i + 1;
        // SetRedArrowShow, ShowRedStar and both star burst effects all index this list by star
        // count.
        star = GetChild<UISprite>("RightPart/Up/StarNode/Stars/Star_0"); starsList.Add(star);
        star = GetChild<UISprite>("RightPart/Up/StarNode/Stars/Star_1"); starsList.Add(star);
        star = GetChild<UISprite>("RightPart/Up/StarNode/Stars/Star_2"); starsList.Add(star);
        star = GetChild<UISprite>("RightPart/Up/StarNode/Stars/Star_3"); starsList.Add(star);
        star = GetChild<UISprite>("RightPart/Up/StarNode/Stars/Star_4"); starsList.Add(star);
        star = GetChild<UISprite>("RightPart/Up/StarNode/Stars/Star_5"); starsList.Add(star);

        petNameLabel = GetChild<UILabel>("LeftPart/Up/PetNameLabel");
        petLevelLabel = GetChild<UINumLabel>("LeftPart/Up/PetLevelLabel");
        modelParent = GetChild("LeftPart/Up/Model").gameObject;
        mModelTexture = GetChild<UITexture>("LeftPart/Up/Model/ModelTexture");
        sp_LeftArrow = GetChild<UISprite>("LeftPart/Up/CircleArrow/LeftArrow");
        sp_RightArrow = GetChild<UISprite>("LeftPart/Up/CircleArrow/RightArrow");
        mbtnClose = GetChild("Statics/ButtonClose");

        attackLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/FightPropNode/AtkPropLabel");
        hitLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/FightPropNode/HitPropLabel");
        critLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/FightPropNode/CritPropLabel");

        attackStringLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/FightPropNode/AtkPropLabel/AtkName");
        hitStringLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/FightPropNode/HitPropLabel/HitName");
        critStringLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/FightPropNode/CritPropLabel/CritName");

        strStringLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/StrPropString");
        dexStringLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/DexPropString");
        staStringLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/StaPropString");
        intStringLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/IntPropString");

        addStringLabel_1 = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/String_1");
        addStringLabel_2 = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/String_2");
        addStringLabel_3 = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/String_3");
        addStringLabel_4 = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/String_4");
        addStringLabel_5 = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/String_5");

        // Nine name slots in a fixed order, four base attributes then five extras;
        // UpdateAndShowPropInfo fills them from slot 0 upward and hides the rest.
        addPropStrLabelList.Add(strStringLabel);
        addPropStrLabelList.Add(dexStringLabel);
        addPropStrLabelList.Add(staStringLabel);
        addPropStrLabelList.Add(intStringLabel);
        addPropStrLabelList.Add(addStringLabel_1);
        addPropStrLabelList.Add(addStringLabel_2);
        addPropStrLabelList.Add(addStringLabel_3);
        addPropStrLabelList.Add(addStringLabel_4);
        addPropStrLabelList.Add(addStringLabel_5);

        strLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/StrPropLabel");
        dexLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/DexPropLabel");
        staLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/StaPropLabel");
        intLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/IntPropLabel");

        addLabel_1 = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/Label_1");
        addLabel_2 = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/Label_2");
        addLabel_3 = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/Label_3");
        addLabel_4 = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/Label_4");
        addLabel_5 = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/AddPropNode/Label_5");

        // Value slots in the same order as addPropStrLabelList, so index i in both lists always
        // describes one attribute line.
        addPropLabelList.Add(strLabel);
        addPropLabelList.Add(dexLabel);
        addPropLabelList.Add(staLabel);
        addPropLabelList.Add(intLabel);
        addPropLabelList.Add(addLabel_1);
        addPropLabelList.Add(addLabel_2);
        addPropLabelList.Add(addLabel_3);
        addPropLabelList.Add(addLabel_4);
        addPropLabelList.Add(addLabel_5);

        // Scroll panel of the right attribute area; for reborn pets UpdateAndShowPropInfo
        // repositions its table and refreshes it after the extra lines change.
        rightPartPropPanel = GetChild<UIPanel>("RightPart/Up/propScoll");

        levelUpTitle = GetChild<UILabel>("LeftPart/Down/LevelUp/Title");
        levelUpItemIcon = GetChild<UITexture>("LeftPart/Down/LevelUp/OperaPart/Solt/icon");
        levelUpItemCount = GetChild<UILabel>("LeftPart/Down/LevelUp/OperaPart/Solt/stackNumber");

        // Level-up and step-up buttons sit in the same node; UpdateAndShowLevelInfo and
        // UpdateAndShowStepInfo keep exactly one of them active depending on whether the pet level
        // has reached the next step's requirement.
        btnLevelUp = GetChild<UIButton>("LeftPart/Up/percentNode/LevelUpBtn");

        stepUpTitle = GetChild<UILabel>("LeftPart/Down/StepUp/Title");
        stepUpItemName = GetChild<UILabel>("LeftPart/Down/StepUp/Solt/ItemName");
        stepUpItemIcon = GetChild<UITexture>("LeftPart/Down/StepUp/Solt/icon");
        mMaskTexture = GetChild<UITexture>("Statics/maskBack");
        stepUpItemQuality = GetChild<UISprite>("LeftPart/Down/StepUp/Solt/Quality");
        stepUpItemCount = GetChild<UILabel>("LeftPart/Down/StepUp/Solt/stackNumber");
        btnStepUp = GetChild<UIButton>("LeftPart/Up/percentNode/StepUpBtn");

        levelTopTips = GetChild("LeftPart/Down/LevelUp/TopSprite");
        starTopTips = GetChild("RightPart/Down/StarUp/TopSprite");
        // Both top tips start hidden.
        levelTopTips.SetActive(false);
        starTopTips.SetActive(false);

        /////////////////////////Right Up Part
        starUpTitle = GetChild<UILabel>("RightPart/Down/StarUp/Title");
        starUpItemIcon = GetChild<UITexture>("RightPart/Down/StarUp/OperaPart/Solt1/icon");
        starUpItemCount = GetChild<UILabel>("RightPart/Down/StarUp/OperaPart/Solt1/stackNumber");
        starUpItemIcon2 = GetChild<UITexture>("RightPart/Down/StarUp/OperaPart/Solt2/icon");
        starUpItemCount2 = GetChild<UILabel>("RightPart/Down/StarUp/OperaPart/Solt2/stackNumber");
        btnStarUp = GetChild<UIButton>("RightPart/Up/StarNode/StarUpBtn");

        // The two right panels SetSkillInfoActive switches between; the training part stays active
        // under the sliding panels until their tween has finished.
        trainRightPart = GetChild("RightPart");
        skillRightPart = GetChild("SkillPart");

        skillTitle = GetChild<UILabel>("LeftPart/Skills/TitleFrame/Title");
        skillBottomTips = GetChild<UILabel>("LeftPart/Skills/BottomTitle");

        // A slot is only wrapped in a PetSkillContainer and added to the lists when its child
        // exists; OnClick still compares the sender with these GameObject fields directly.
        skill1Container = GetChild("LeftPart/Skills/oldSkill/Skill1");
        if (skill1Container)
        {
            PetSkillContainer skill1 = new PetSkillContainer(skill1Container);
            skillContainerList.Add(skill1);
            objskillContainerList.Add(skill1Container);
        }

        skill2Container = GetChild("LeftPart/Skills/oldSkill/Skill2");
        if (skill2Container)
        {
            PetSkillContainer skill2 = new PetSkillContainer(skill2Container);
            skillContainerList.Add(skill2);
            objskillContainerList.Add(skill2Container);
        }

        skill3Container = GetChild("LeftPart/Skills/oldSkill/Skill3");
        if (skill3Container)
        {
            PetSkillContainer skill3 = new PetSkillContainer(skill3Container);
            skillContainerList.Add(skill3);
            objskillContainerList.Add(skill3Container);
        }

        skill4Container = GetChild("LeftPart/Skills/oldSkill/Skill4");
        if (skill4Container)
        {
            PetSkillContainer skill4 = new PetSkillContainer(skill4Container);
            skillContainerList.Add(skill4);
            objskillContainerList.Add(skill4Container);
        }

        // Reborn skill slots live under the newSkill node and are shown instead of the oldSkill
        // slots once the pet is reborn.
        reLife_skill1Container = GetChild("LeftPart/Skills/newSkill/Skill1");
        if (reLife_skill1Container)
        {
            PetSkillContainer relife_Contaienr1 = new PetSkillContainer(reLife_skill1Container);
            reLife_skillContainerList.Add(relife_Contaienr1);
            reLife_sobjskillContainerList.Add(reLife_skill1Container);
        }
        reLife_skill2Container = GetChild("LeftPart/Skills/newSkill/Skill2");
        if (reLife_skill2Container)
        {
            PetSkillContainer relife_Contaienr2 = new PetSkillContainer(reLife_skill2Container);
            reLife_skillContainerList.Add(relife_Contaienr2);
            reLife_sobjskillContainerList.Add(reLife_skill2Container);
        }
        reLife_skill3Container = GetChild("LeftPart/Skills/newSkill/Skill3");
        if (reLife_skill3Container)
        {
            PetSkillContainer relife_Contaienr3 = new PetSkillContainer(reLife_skill3Container);
            reLife_skillContainerList.Add(relife_Contaienr3);
            reLife_sobjskillContainerList.Add(reLife_skill3Container);
        }
        reLife_skill4Container = GetChild("LeftPart/Skills/newSkill/Skill4");
        if (reLife_skill4Container)
        {
            PetSkillContainer relife_Contaienr4 = new PetSkillContainer(reLife_skill4Container);
            reLife_skillContainerList.Add(relife_Contaienr4);
            reLife_sobjskillContainerList.Add(reLife_skill4Container);
        }
        reLife_skill5Container = GetChild("LeftPart/Skills/newSkill/Skill5");
        if (reLife_skill5Container)
        {
            PetSkillContainer relife_Contaienr5 = new PetSkillContainer(reLife_skill5Container);
            reLife_skillContainerList.Add(relife_Contaienr5);
            reLife_sobjskillContainerList.Add(reLife_skill5Container);
        }
        reLife_skill6Container = GetChild("LeftPart/Skills/newSkill/Skill6");
        if (reLife_skill6Container)
        {
            PetSkillContainer relife_Contaienr6 = new PetSkillContainer(reLife_skill6Container);
            reLife_skillContainerList.Add(relife_Contaienr6);
            reLife_sobjskillContainerList.Add(reLife_skill6Container);
        }

        // Labels under SkillPart/before belong to the skill view for pets that are not reborn;
        // ShowRightSkillPart_IsOld hides this whole node for reborn pets.
        skillPointsLabel = GetChild<UILabel>("SkillPart/before/SkillPoints/PointsLabel");
        skillTypeLabel = GetChild<UILabel>("SkillPart/before/SkillInfo/SkillType");
        skillName = GetChild<UILabel>("SkillPart/before/SkillInfo/SkillName");
        skillUpConsume = GetChild<UILabel>("SkillPart/before/SkillInfo/UpConfume");
        skillUpConsumeString = GetChild<UILabel>("SkillPart/before/SkillInfo/UpConfumeString");
        moneyLabel = GetChild<UILabel>("SkillPart/before/SkillInfo/MoneyConfume");
        curLvSkillDes = GetChild<UILabel>("SkillPart/before/SkillDes/Scroll View/Table/SkillDes1");
        nextLvSkillDes = GetChild<UILabel>("SkillPart/before/SkillDes/Scroll View/Table/SkillDes2");
        // The upgrade button sits directly under SkillPart, outside the before and relife nodes,
        // so it stays visible in both modes; ShowSkillUpBtn moves it sideways for reborn pets.
        skillUpBtn = GetChild("SkillPart/SlillUpBtn");
        // The ten-times button is under the before node, so it is only reachable for pets that are
        // not reborn.
        TenskillUpBtn = GetChild("SkillPart/before/TenSlillUpBtn");
        // The restudy button is under the relife node; ShowSkillUpBtn hides it for the first
        // reborn skill.
        reStudyBtn = GetChild("SkillPart/relife/ReStudyBtn");

        skillUpBtnLabel = GetChild<UILabel>("SkillPart/SlillUpBtn/Label");
        buyPointsBtn = GetChild("SkillPart/before/BuSkillPointsBtn");

        modelBgTexture = GetChild<UITexture>("LeftPart/Up/DownFrame");

        #region 红星追加
        // Red star text, its upgrade button and the arrow marking the next star to turn red;
        // SetRedStarLb_Btn and SetRedArrowShow keep them in step with petVo.
        redCanUpNums = GetChild<UILabel>("RightPart/Up/RedStar/growUp");
        btnRedStarUp = GetChild<UIButton>("RightPart/Up/RedStar/RedStarUpBtn");
        spRedArrow = GetChild<UISprite>("RightPart/Up/StarNode/Stars/lvArrow");
        #endregion

        #region RelifeSkill
        // The two alternative skill detail nodes, toggled as a pair by ShowRightSkillPart_IsOld.
        skillBeforeNode = GetChild("SkillPart/before");
        skillRelifeNode = GetChild("SkillPart/relife");

        reLifeSkillTypeLabel = GetChild<UILabel>("SkillPart/relife/SkillInfo/SkillType");
        reLifeSkillName = GetChild<UILabel>("SkillPart/relife/SkillInfo/SkillName");
        reLifeSkillUpConsume = GetChild<UILabel>("SkillPart/relife/SkillInfo/UpConfume");
        reLifeSkillBookConsumeSums = GetChild<UILabel>("SkillPart/relife/SkillInfo/UpConfumeSums");
        reLifeStarLabel = GetChild<UILabel>("SkillPart/relife/SkillInfo/starNeed");
        reLifeCurLvSkillDes = GetChild<UILabel>("SkillPart/relife/SkillDes/Scroll View/Table/SkillDes1");
        reLifeNextLvSkillDes = GetChild<UILabel>("SkillPart/relife/SkillDes/Scroll View/Table/SkillDes2");
        #endregion
        // Click area that appears once a right panel has slid in; clicking it returns the right
        // side to Prop.
        objCloseRightInfo = GetChild("dianJiShouHui");
        #region 重生宠物属性UI
        foreverProp1Label = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/WanLingPropNode/StrValueLabel");
        foreverProp2Label = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/WanLingPropNode/DexValueLabel");
        foreverProp1StringLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/WanLingPropNode/StrLabel");
        foreverProp2StringLabel = GetChild<UILabel>("RightPart/Up/propScoll/PropInfo/WanLingPropNode/DexLabel");
        lbPetQuality = GetChild<UILabel>("RightPart/Up/QualityNode/quality");
        lbPetGrowUp = GetChild<UILabel>("RightPart/Up/GrowUpNode/growUp");
        mSlider = GetChild<UISlider>("LeftPart/Up/percentNode/PowerPercent");
        mPercent = GetChild<UILabel>("LeftPart/Up/percentNode/lbPercent");
        m_TitleHelpBtn = GetChild("LeftPart/help");
        m_btn_lianHua = GetChild("LeftPart/Up/lianHuaBtn");

        // The refinery panel wraps its own GameObject; OnShow passes it the pet only for reborn
        // pets, and OnClick forwards every unmatched sender to it.
        mPetRefineryPanelGo = GetChild("PetRefineryPanel");
        mPetRefineryPanel = new PetRefineryPanel(mPetRefineryPanelGo);
        #endregion
        // The selection frame prefab loads asynchronously; skillSelectFrame and
        // objSkillSelectEffect are only assigned inside this callback.
        ResourceManager.LoadAsset(ResourceDefine.skillSelectFrame, new AssetCallBack((VarStore store) =>
        {
            if (store[0] != null)
            {
                GameObject resObj = UnityEngine.Object.Instantiate(store[0] as GameObject) as GameObject;
                if (resObj != null)
                {
                    // The frame is parented to the panel root with zero offset and unit scale, and
                    // stays hidden until the right side switches to Skill.
                    resObj.transform.parent = this.m_UIPrefab.transform;
                    resObj.transform.localPosition = Vector3.zero;
                    resObj.transform.localScale = Vector3.one;
                    resObj.SetActive(false);
                    skillSelectFrame = resObj.GetComponent<SkillSelectFrame>();
                    objSkillSelectEffect = resObj;
                }
            }

            // The loaded asset is released once the instance exists; the instance stays in the
            // scene under the panel.
            ResourceManager.UnloadAsset(store);
        }));
        // Mask texture behind the step-up material icon.
        UtilTools.SetMainTexture(mMaskTexture, ResourceDefine.UIBGTexPath + "petBackgroundMask");
    }

#region 宠物重生加载Panel
    /// <summary>
    /// 右侧详细面板
    /// </summary>
    private GameObject objCloseRightInfo;
    /// <summary>
    /// OLD选择包围动画层
    /// </summary>
    private GameObject objSkillSelectEffect;
    /// <summary>
    /// 炼化界面
    /// </summary>
    private GameObject mPetRefineryPanelGo;
    /// <summary>
    /// 炼化类
    /// </summary>
    private PetRefineryPanel mPetRefineryPanel;

    /// <summary>
    /// The show argument must be a boxed int: 0 trains the pet currently selected in PetPanel, 1
    /// trains the pet clicked in the WanLing view, and any other value destroys the panel at once.
    /// </summary>
    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // Unboxes directly, so a non-int argument throws here before the range check.
        int type = (int)arge;
        if (type != 0 && type != 1)
        {
            if (GUIManager.HasView<PetTrainPanel>())
                GUIManager.DestroyView<PetTrainPanel>();
            return;
        }

        // This flag chooses the model source, the model-loaded event to subscribe to and the close
        // behaviour in OnClick.
        this.bl_pet_or_WanLing = (type == 0) ? true : false;

        // The fight value node's start position is taken before any text is written, because
        // UpdateAndShowPropInfo centres the node by offsetting from this saved value every time
        // and would otherwise drift.
        this.oriFightPos = fightValueLabel.transform.parent.localPosition;
        // mPlayer can stay null when there is no game client yet; the record callbacks fetch it
        // again when they run.
        if (Instance.Get<Game>().mGameClient != null)
        {
            this.mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        }

        // Each registration here is undone in OnHide, so a matching change must be made there.
        ViewSystem.RegistViewCallback(PET_VIEW_ID, this);
        ViewSystem.RegistViewCallback(PET_SKILL_VIEW_ID, this);
        RecordSystem.RegistRecordCallback(CAPITAL_REC, this);
        CustomSystem.RegistCustomCallback(PET_MESSAGE_CALLBACK, OnPetMessageCallback);
        GUIManager.NormalAddLayer(this);

        // The pack callback is removed in OnDestroy, not in OnHide.
        PackageDataManager.Instance.AddPackDataUpdataCallBack(this.OnPackDataUpdataCallBack);

        // PetPanel is needed in both modes: it supplies LastGetTime and LastPassTime for the skill
        // point countdown and the model helpers used for reborn pets.
        this.petPanel = GUIManager.GetView("PetPanel") as PetPanel;
        if (null == this.petPanel)
        {
            return;
        }

        if (this.bl_pet_or_WanLing)
        {
            this.petVo = this.petPanel.CurOperatePet;
        }
        else
        {
            this.wanLingPanel = GUIManager.GetView("WanLingPetViewPanel") as WanLingPetViewPanel;
            if (null == this.wanLingPanel)
            {
                return;
            }

            // WanLing mode builds a new PetInfoVo from the clicked pet's TempPetInfoVo and trains
            // that instance.
            PetInfoVo petInfo = new PetInfoVo(this.wanLingPanel.CickPetShowClass.TempPetInfoVo);
            this.petVo = petInfo;
        }

        // Without pet data nothing can be shown, so the panel removes itself.
        if (this.petVo == null)
        {
            LogSystem.LogWarning("Pet info is null!");
            if (GUIManager.HasView<PetTrainPanel>())
                GUIManager.DestroyView<PetTrainPanel>();
            return;
        }

        // Models borrowed from another view are watched for reloads so OnModelLoaded can re-parent
        // them; reborn pets in WanLing mode load their own model below and are not subscribed.
        if (this.bl_pet_or_WanLing)
        {
            this.petPanel.onModelLoaded += this.OnModelLoaded;
        }
        else if (this.IsBeforeRelifePet())
        {
            if (null != this.wanLingPanel && null != this.wanLingPanel.CickPetShowClass)
            {
                this.wanLingPanel.CickPetShowClass.onModelLoaded += new WanLingPetViewPanel.PetShowClass.OnModelLoaded(this.OnModelLoaded);
            } 
        }

        // Sets pointGetInterval, nowGetPoint and curVipMaxPoint, which OnSkillPointChanged reads,
        // so it runs before the properties are bound.
        ShowVipInfo();
        CGameObject clientPlayer = ObjectManager.mRole;
        if (clientPlayer != null)
        {
            BindPropManager.BindProp(clientPlayer, "PetSkillPoint", OnSkillPointChanged, true);
            BindPropManager.BindProp(clientPlayer, "buySkillPointBout", OnBuyCountChanged, true);
        }

        // Seeds mMoney and mYuanBao by passing every existing capital row, 0 to rowCount - 1,
        // through the row-added handler.
        int rowCount = mPlayer.GetRecordRows(CAPITAL_REC);
        if (rowCount > 0)
        {
            on_record_add_row(CAPITAL_REC, 0, rowCount);
        }
        // Three model sources: PetPanel's model, the WanLing pet's model for pets not yet reborn,
        // or a freshly loaded model for reborn pets.
        if (bl_pet_or_WanLing)
        {
            this.model = this.petPanel.Model;
        }
        else if (this.IsBeforeRelifePet())
        {
            if (null != this.wanLingPanel)
            {     
                if (null != this.wanLingPanel.CickPetShowClass)
                {
                    this.model = this.wanLingPanel.CickPetShowClass.Model;
                }
                // Hides the WanLing tree model while this panel shows its own; the close button in
                // OnClick makes it visible again.
                this.wanLingPanel.SetTreeModelVisable(false);
            }
        }
        else//reLife模型加载
        {
            // Reborn pets load their model here; OnPetModeComplete receives starInfo and the model
            // name as the extra arguments.
            PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
            // The star level 1 entry supplies the default model name, which SetModelName may
            // replace through the ref argument before loading.
            string defaultPetModle = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, 1).model;
            if (starInfo != null)
            {
                // MODEL_Z is static, so the value written through this ref is shared by every
                // instance of the panel.
                this.petPanel.SetModel_Z(petVo, ref MODEL_Z);
                this.petPanel.SetModelName(petVo, ref defaultPetModle);
                ResourceManager.LoadModel(ResourceDefine.PetModelPath + defaultPetModle, defaultPetModle, OnPetModeComplete, true, starInfo, defaultPetModle);
            }
        }

        // A borrowed model is hidden while it is re-parented under modelParent and placed from the
        // star config, then shown again.
        if (bl_pet_or_WanLing || this.IsBeforeRelifePet())
        {
            if (this.model != null)
            {
                GameObjectUtils.SetActive(this.model, false);

                PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
                Vector3 modelPos = this.model.transform.localPosition;
                Vector3 modelScale = this.model.transform.localScale;

                model.transform.parent = modelParent.transform;                
                if (starInfo != null)
                {
                    if (this.petVo.reLifeLv == 0)
                    { // 洗练前
                        // Before rebirth the depth comes from posZ times -3, so posZ 2 gives
                        // MODEL_Z -6; position and uniform scale come from the inside values.
                        MODEL_Z = starInfo.posZ * -3.0f;
                        modelPos.x = starInfo.insidePosX;
                        modelPos.y = starInfo.insidePosY;
                        modelPos.z = starInfo.insidePosZ;
                        modelScale = Vector3.one * starInfo.insideScale;
                    }else
                    { // 洗练后
                        // After rebirth the red-star position fields are used and the scale comes
                        // from PetPanel.GetModelScaleInfo.
                        MODEL_Z = starInfo.redposZ * -3.0f;
                        modelPos.x = starInfo.redinsidePosX;
                        modelPos.y = starInfo.redinsidePosY;
                        modelPos.z = starInfo.redinsidePosZ;
                        modelScale = this.petPanel.GetModelScaleInfo(petVo);
                    }
                }
                else
                {
                    // Without a star entry the model keeps its position and shrinks to 80 percent,
                    // so a scale of 1.5 becomes 1.2.
                    modelScale *= 0.8f;
                }

                model.transform.localPosition = modelPos;
                model.transform.localScale = modelScale;
                // The NGUI SpinWithMouse on the model texture rotates the model; its drag and
                // press callbacks update the two arrow sprites.
                SpinWithMouse spin = mModelTexture.GetComponent<SpinWithMouse>();
                if (spin != null)
                {
                    spin.target = model.transform;
                    spin.onDrag = OnModelDrag;
                    spin.onPress = OnModelPress;
                }
                GameObjectUtils.SetActive(this.model, true);  
            }          
        }
            
        // Fills name, level, star, step and attribute sections, then the red star widgets, which
        // depend on the star level just drawn.
        ShowPetDetailInfo();
        SetRedStarLb_Btn();
        SetRedArrowShow();
        ShowRedStar(ref petVo,ref starsList);
        SetSkillInfoActive(RightShowType.Prop);

        // The refinery panel only receives the pet when it is reborn; for other pets it is never
        // given data here.
        if (petVo.reLifeLv != 0 && mPetRefineryPanel != null)
        {
            object[] args = new object[] { petVo };
            mPetRefineryPanel.OnShow(args);
        }

        // Plays the UI effect on the refining button at local offset (345, 320, 0) with scale (1,
        // 3, 0).
        Vector3 pos = Vector3.zero;
        pos.x = 345;
        pos.y = 320;
        pos.z = 0;
        Vector3 scale = Vector3.zero;
        scale.x = 1;
        scale.y = 3;
        scale.z = 0;
        UtilTools.InstantiateUIEffectLayer(m_btn_lianHua.transform, "ui_lianhua_01", pos, scale, null,26);
    }

    /// <summary>
    /// 设置右侧的详细面板为属性面板、技能面板或是炼化面板
    /// </summary>
    /// <param name="type"></param>
    public void SetSkillInfoActive(RightShowType type)
    {
        // The previous rightShowType decides which panel slides back out and is only overwritten
        // at the end, after the tween methods have read it.
        switch (type)
        {
            // Going to Prop hides the selection frame and the close area, shows the training part
            // and slides back whichever panel was out; Prop to Prop changes nothing else.
            case RightShowType.Prop:
                objSkillSelectEffect.SetActive(false);
                ShowDianJiShouHuiBtn(false);
                trainRightPart.SetActive(true);
                if (rightShowType == RightShowType.Skill)
                {
                    TweenRightSkillPart(false);
                }else if (rightShowType == RightShowType.Refine)
                {
                    TweenRightRefinePart(false);
                }
                break;
            // Skill shows the skill panel, slides it in and hides the refinery panel immediately,
            // without a tween.
            case RightShowType.Skill:
                skillRightPart.SetActive(true);
                TweenRightSkillPart(true);
                mPetRefineryPanelGo.SetActive(false);
                objSkillSelectEffect.SetActive(true);
                break;
            // Refine hides the skill panel immediately and slides the refinery panel in.
            case RightShowType.Refine:
                skillRightPart.SetActive(false);
                objSkillSelectEffect.SetActive(false);
                mPetRefineryPanelGo.SetActive(true);
                TweenRightRefinePart(true);
                break;
            default:
                break;
        }
        rightShowType = type;
    }

    /// <summary>
    /// Any add, remove or change in a package refreshes the whole detail section, since item counts
    /// drive the level, star and step costs; other update types are ignored.
    /// </summary>
    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        switch (updataType)
        {
            case UpdataType.ADD:
            case UpdataType.REMOVE:
            case UpdataType.CHANAGE:
                OnPackChange();
                break;
        }
    }

    /// <summary>
    /// Reads the new skill point count and decides whether the countdown to the next point
    /// restarts.
    /// </summary>
    private void OnSkillPointChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        int oldPoint = skillPoints;
        // Treating zero as -1 makes the comparison below see an increase even when the new count
        // is also zero, so the very first call always starts the countdown while below the cap.
        if (skillPoints == 0)
        {
            oldPoint = -1;
        }
        this.mPlayer.QueryPropInt("PetSkillPoint", ref this.skillPoints);
        this.UpdateAndShowSkillInfo();
        // Below the cap: a rise restarts the countdown; a drop from at or above the cap starts a
        // full interval, because newSetTimer is cleared first. With cap 20, going from 20 to 15
        // gives a fresh full interval.
        if (this.skillPoints < this.curVipMaxPoint)
        {
            if (oldPoint < skillPoints)
            {
                AddPointTimer();
            } else if (oldPoint >= curVipMaxPoint)
            {                
                newSetTimer = false;
                AddPointTimer();
            }
        }
        else
        {
            // At or above the cap there is no countdown, and the label shows points over the cap,
            // for example 20/20.
            if (TimerManager.IsHaveTimer(SKILL_POINT_TIMER))
            {
                TimerManager.DestroyTimer(SKILL_POINT_TIMER);
            }
            this.skillPointsLabel.text = this.skillPoints + "/" + this.curVipMaxPoint;
        }
        // Costs and button states of the selected skill depend on the point count, so its details
        // are redrawn; -1 means no selection and is skipped.
        ShowCurrentSkillInfo(this.curSelectSkill);        
    }

    /// <summary>
    /// Today's purchase count, compared with the VIP limit in OnBuySkillPoint and
    /// BuySkillPointConfirm.
    /// </summary>
    private void OnBuyCountChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("buySkillPointBout", ref this.buyPointTime);
    }

    /// <summary>
    /// Slot 1 carries the background material; the store is collected before the material is
    /// assigned.
    /// </summary>
    public override void OnTextureLoaded(VarStore store)
    {
        Material backMaterial = store[1] as Material;

        store.Collect();

        if((modelBgTexture != null) && (backMaterial != null))
        {
            modelBgTexture.material = backMaterial;
        }

    }

    /// <summary>
    /// Undoes the OnShow registrations; the pack callback, the skill point timer and the
    /// model-loaded subscriptions are removed in OnDestroy instead.
    /// </summary>
    public override void OnHide()
    {
        if (modelBgTexture != null)
        {
            // Releases the cached background material obtained through OnTextureLoaded.
            CacheObjects.PopCache(modelBgTexture.material);
        }

        // VIP rights data is cleared here, while the config is only requested again in OnCreate.
        this.mVIPRightDataManager.ClearVIPRightData();

        ViewSystem.UnRegistViewCallback(PET_VIEW_ID, this);
        ViewSystem.UnRegistViewCallback(PET_SKILL_VIEW_ID, this);
        RecordSystem.UnRegistRecordCallback(CAPITAL_REC, this);
        CustomSystem.UnRegistCustomCallback(PET_MESSAGE_CALLBACK, OnPetMessageCallback);

        CGameObject clientPlayer = ObjectManager.mRole;
        if (clientPlayer != null)
        {
            BindPropManager.UnBindProp(clientPlayer, "PetSkillPoint", OnSkillPointChanged);
            BindPropManager.UnBindProp(clientPlayer, "buySkillPointBout", OnBuyCountChanged);
        }

        // Stops pending tween delay timers so none of them touches the panel after it hides.
        DestroyTweenTimermanager();
    }

    /// <summary>
    /// Destroys the refinery panel, drops widget references and clears lists, then removes the
    /// remaining callbacks.
    /// </summary>
    public override void OnDestroy()
    {
        if (mPetRefineryPanel != null)
        {
            mPetRefineryPanel.OnDestroy();
        }

        this.petTypeSprite = null;
        this.petStepsSprite = null;
        this.fightValueLabel = null;
        if (null != this.starsList)
        {
            this.starsList.Clear();
        }

        this.petNameLabel = null;
        this.petLevelLabel = null;
        this.modelParent = null;
        this.mModelTexture = null;
        this.sp_LeftArrow = null;
        this.sp_RightArrow = null;
        this.mbtnClose = null;

        this.attackLabel = null;
        this.hitLabel = null;
        this.critLabel = null;

        this.strStringLabel = null;
        this.dexStringLabel = null;
        this.staStringLabel = null;
        this.intStringLabel = null;

        this.strLabel = null;
        this.dexLabel = null;
        this.staLabel = null;
        this.intLabel = null;

        this.levelUpTitle = null;
        this.levelUpItemIcon = null;
        this.levelUpItemCount = null;

        this.starUpTitle = null;
        this.starUpItemIcon = null;
        this.starUpItemCount = null;
        this.starUpItemIcon2 = null;
        this.starUpItemCount2 = null;
        this.btnStarUp = null;

        this.stepUpTitle = null;
        this.stepUpItemName = null;
        this.stepUpItemIcon = null;
        this.stepUpItemQuality = null;
        this.stepUpItemCount = null;
        this.btnStepUp = null;

        this.levelTopTips = null;
        this.starTopTips = null;

        this.trainRightPart = null;
        this.skillRightPart = null;
        this.skillTitle = null;
        this.skillBottomTips = null;
        this.skill1Container = null;
        this.skill2Container = null;
        this.skill3Container = null;
        this.skill4Container = null;
        if (null != this.skillContainerList)
        {
            this.skillContainerList.Clear();
        }

        if (null != this.reLife_skillContainerList)
        {
            this.reLife_skillContainerList.Clear();
        }

        this.skillPointsLabel = null;
        this.skillTypeLabel = null;
        this.skillName = null;
        this.skillUpConsumeString = null;
        this.skillUpConsume = null;
        this.moneyLabel = null;
        this.curLvSkillDes = null;
        this.nextLvSkillDes = null;
        this.skillUpBtn = null;
        this.skillUpBtnLabel = null;
        this.skillSelectFrame = null;
        this.buyPointsBtn = null;
        this.modelBgTexture = null;
        this.addPropLabelList.Clear();
        this.addPropStrLabelList.Clear();

        // The skill point countdown lives in a global timer manager, so it is destroyed here
        // explicitly.
        if (TimerManager.IsHaveTimer(SKILL_POINT_TIMER))
        {
            TimerManager.DestroyTimer(SKILL_POINT_TIMER);
        }
        // Runs the base hide logic as part of teardown.
        base.OnHide();

        PackageDataManager.Instance.RemovePackDataUpdataCallBack(this.OnPackDataUpdataCallBack);
        // Unsubscribes along the same branches OnShow used to subscribe, which relies on petVo
        // still holding the pet's reLifeLv.
        if (this.bl_pet_or_WanLing)
        {
            if (null != this.petPanel && this.petPanel.onModelLoaded != null)
            {
                this.petPanel.onModelLoaded -= this.OnModelLoaded;
            }
        }
        else if (this.IsBeforeRelifePet())
        {
            if (null != this.wanLingPanel)
            {
                if (null != this.wanLingPanel.CickPetShowClass && null != this.wanLingPanel.CickPetShowClass.onModelLoaded)
                {
                    this.wanLingPanel.CickPetShowClass.onModelLoaded -= new WanLingPetViewPanel.PetShowClass.OnModelLoaded(this.OnModelLoaded);
                }
            }
        }

        this.m_TitleHelpBtn = null;
        mPetRefineryPanelGo = null;
        mPetRefineryPanel = null;
    }

    /// <summary>
    /// Called for every package change and redraws the whole detail section.
    /// </summary>
    public void OnPackChange()
    {
        ShowPetDetailInfo();
    }
#endregion

#region IRecord 接口
    /// <summary>
    /// Only property changes on view objects are acted on; the other view and record callbacks are
    /// left empty.
    /// </summary>
    public void on_create_view(int view_id, int capacity)
    {

    }
    public void on_delete_view(int view_id)
    {

    }
    public void on_view_property(int view_id, int count)
    {

    }
    public void on_view_add(int view_id, int obj_index)
    {

    }
    public void on_view_remove(int view_id, int obj_index)
    {

    }
    public void on_view_object_property(int view_id, int obj_index, int count)
    {

    }
    /// <summary>
    /// Handles changes to objects in the pet view and the pet skill view; each branch copies the
    /// new value into petVo before redrawing the parts that depend on it.
    /// </summary>
    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {
        if (view_id == PET_VIEW_ID)
        {
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (viewObj == null)
            {
                return;
            }
            if (petVo == null)
                return;
            // Level affects which of the level or step buttons shows, the step texts and the
            // attributes.
            if (name.Equals("Level"))
            {
                int temp = 0;
                viewObj.QueryPropInt("Level", ref temp);
                petVo.level = temp;
                this.UpdateAndShowLevelInfo();
                this.UpdateAndShowStepInfo();
                this.UpdateAndShowPropInfo();
                mPetRefineryPanel.RefreshRefineryProp(); // lv_Up属性变化
            }
            else if (name.Equals("StarLevel"))
            {
                int temp = 0;
                viewObj.QueryPropInt("StarLevel", ref temp);
                petVo.starLevel = temp;

                this.UpdateAndShowStarInfo();
                SetRedStarLb_Btn();
                SetRedArrowShow();
                ShowRedStar(ref petVo, ref starsList);
                this.UpdateAndShowPropInfo();
                mPetRefineryPanel.RefreshRefineryProp(); // 经验Up属性变化
            }
            else if (name.Equals("StepLevel"))
            {
                int temp = 0;
                viewObj.QueryPropInt("StepLevel", ref temp);
                petVo.stepLevel = temp;

                this.UpdateAndShowLevelInfo();
                this.UpdateAndShowStepInfo();
                this.UpdateAndShowSkillInfo();
                this.UpdateAndShowPropInfo();
                mPetRefineryPanel.RefreshRefineryProp(); // stepUp属性变化
            }
            else if (name.Equals("Growth"))//重生追加
            {
                float temp = 0;
                viewObj.QueryPropFloat("Growth", ref temp);
                petVo.mGroupValue = temp;

                UpdataAndShowPetName();
                this.UpdateAndShowPropInfo();
                mPetRefineryPanel.RefreshGrowUpValueAndProp();
                mPetRefineryPanel.RefineryPlayBlingEffect();
                mPetRefineryPanel.RefreshImmortalSoul();
            }
            else if (name.Equals("RebirthStarLevel"))//typedD 重生追加- 红星
            {
                int temp = 0;
                viewObj.QueryPropInt("RebirthStarLevel", ref temp);
                petVo.reRedStarLv = temp;
                this.oldRedStar = petVo.reRedStarLv-1;
                ShowShineRedStarEffect();
                SetRedStarLb_Btn();
                SetRedArrowShow();
                ShowRedStar(ref petVo,ref starsList);
                this.UpdateAndShowPropInfo();
                mPetRefineryPanel.RefreshRefineryProp(); // 重生追加- 红星属性变化
            }
        }
        else if (view_id.Equals(PET_SKILL_VIEW_ID))//重生追加
        {
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (viewObj == null || petVo == null)
            {
                return;
            }

            string Key = string.Empty;
            viewObj.QueryPropString("Config", ref Key);
            int Value = 0;
            viewObj.QueryPropInt("Level", ref Value);
            if (petVo.skilllDic.ContainsKey(Key))
            {
                petVo.skilllDic[Key] = Value;
            }else {
                petVo.skilllDic.Add(Key, Value);
            }
            UpdateAndShowSkillInfo();
            UpdateAndShowPropInfo();
            ShowCurrentSkillInfo(this.curSelectSkill);
        }
    }
    public void on_record_table(int nRecordCount)
    {

    }
    /// <summary>
    /// Each row of the capital record holds a capital type in column 1 and an Int64 amount in
    /// column 2; rows nRow to nRow + nRows - 1 are read.
    /// </summary>
    public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        if (mPlayer == null)
        {
            mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (mPlayer == null)
            {
                return;
            }
        }
        if (strRecordName ==  CAPITAL_REC)
        {
            for (int i = nRow; i < nRow + nRows; i++)
            {
                int type = -1;
                mPlayer.QueryRecordInt(strRecordName, i, 1, ref type);

                SysUtils.Var recodValue = mPlayer.QueryRecord(CAPITAL_REC, i, 2);
                // Money changes the affordability colour of the skill cost, so the cost label is
                // redrawn; ingots are only stored for the purchase check.
                if (type == (int)RecordSystem.RoleCapitals.Money)
                {
                    mMoney = recodValue.GetInt64();
                    ShowSkillConsume();
                }
                else if (type == (int)RecordSystem.RoleCapitals.Gold_Ingot)
                {
                    mYuanBao = recodValue.GetInt64();
                }
            }
        }
    }
    /// <summary>
    /// The type is read from the removed row, and that capital is reset to zero.
    /// </summary>
    public void on_record_remove_row(string strRecordName, int nRow)
    {
        if (mPlayer == null)
        {
            mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (mPlayer == null)
            {
                return;
            }
        }

        if (strRecordName == CAPITAL_REC)
        {
            int type = -1;
            mPlayer.QueryRecordInt(strRecordName, nRow, 1, ref type);

            if (type == (int)RecordSystem.RoleCapitals.Money)
            {
                mMoney = 0;
                ShowSkillConsume();
            }
            else if (type == (int)RecordSystem.RoleCapitals.Gold_Ingot)
            {
                mYuanBao = 0;
            }
        }
    }
    public void on_record_grid(string strRecordName, int nCount)
    {
    }
    /// <summary>
    /// Any changed cell in a capital row causes the whole row to be read again, whatever nCol is.
    /// </summary>
    public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        if (mPlayer == null)
        {
            mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (mPlayer == null)
            {
                return;
            }
        }

        if (strRecordName == CAPITAL_REC)
        {
            int type = -1;
            mPlayer.QueryRecordInt(strRecordName, nRow, 1, ref type);

            SysUtils.Var recodValue = mPlayer.QueryRecord(CAPITAL_REC, nRow, 2);
            if (type == (int)RecordSystem.RoleCapitals.Money)
            {
                mMoney = recodValue.GetInt64();
                ShowSkillConsume();
            }
            else if (type == (int)RecordSystem.RoleCapitals.Gold_Ingot)
            {
                mYuanBao = recodValue.GetInt64();
            }
        }

    }
    public void on_record_clear(string strRecordName)
    {
    }
#endregion

    #region typeD 洗练用方法

    /// <summary>
    /// Wraps the label's current text in a colour, so the text must already be set before this
    /// runs.
    /// </summary>
    private void SetGrowupColor(int colorLv)
    {
        string growUpText = lbPetGrowUp.text;
        lbPetGrowUp.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)colorLv, growUpText);
    }
    /// <summary>
    /// Pets not yet reborn show the "opens after rebirth" text; reborn pets show growth with the
    /// range it falls in.
    /// </summary>
    private void ShowGrowupValue()
    {
        if (this.petVo.reLifeLv == 0)
        {
            lbPetGrowUp.text = TextManager.GetUIString("uiReLife_zhuanShengHouKaiQi");
            return;
        }
        PetGrowupRangeInfo range = PetConfigManager.GetReLifeRangeInfoByGrowValue(petVo.mGroupValue);
        if (range != null)
        {
            // A next quality id that parses below zero marks the top range, whose maximum is shown
            // truncated to an int, for example 9.5 as 9; an unparsable id becomes 0 and takes the
            // other branch.
            if (UtilTools.IntParse(range.nextQualityId, 0) < 0)
            {
                lbPetGrowUp.text = TextManager.GetString("uiReLife_XianLingChengZhang",petVo.mGroupValue, range.min, (int)range.max);
            }
            else
            {
                lbPetGrowUp.text = TextManager.GetString("uiReLife_XianLingChengZhang", petVo.mGroupValue, range.min, range.max);
            }
            SetGrowupColor(range.colorValue);
        }        
    }

    /// <summary>
    /// Quality text comes from the growth range level; an unparsable level parses to 0 and selects
    /// the key ending in 0.
    /// </summary>
    private void ShowQualityValue()
    {
        if (this.petVo.reLifeLv == 0)
        {
            lbPetQuality.text = TextManager.GetUIString("uiReLife_zhuanShengHouKaiQi");
            return;
        }

        PetGrowupRangeInfo range = PetConfigManager.GetReLifeRangeInfoByGrowValue(petVo.mGroupValue);

        if (range != null)
        {
            int lv = UtilTools.IntParse(range.lv, 0);
            string qualityText = TextManager.GetUIString("uiReLife_quailty_new_" + lv);
            lbPetQuality.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)range.colorValue, qualityText);
        }
    }
    /// <summary>
    /// 技能似乎是否为OLD，主要影响技能GameObject的显示的隐藏
    /// </summary>
    /// <param name="bl"></param>
    private void ShowOldSkillIcon(bool bl)
    {
        // Old and reborn skill grids are always shown opposite to each other.
        for(int  i = 0;i < objskillContainerList.Count;i++)
        {
            objskillContainerList[i].SetActive(bl);
        }

        for (int i = 0; i < reLife_sobjskillContainerList.Count; i++)
        {
            reLife_sobjskillContainerList[i].SetActive(!bl);
        }
    }

    /// <summary>
    /// 训练界面，炼化按钮显示处理
    /// </summary>
    private void ShowLianHuaBtn()
    {
        if (this.petVo.reLifeLv == 0)
        {
            this.m_btn_lianHua.SetActive(false);
        }else
        {
            this.m_btn_lianHua.SetActive(true);
        }
    }

    /// <summary>
    /// 技能界面，10次升级按钮的显示与否
    /// </summary>
    private void ShowTenSkillBtn()
    {
    }

    /// <summary>
    /// 技能界面 - 重生后技能升级按钮位置与重学按钮
    /// </summary>
    /// <param name="skillIdx"></param>
    private void ShowSkillUpBtn(int skillIdx)
    {
        // Only reborn pets move the button: the first reborn skill, at startIndex, cannot be
        // restudied, so the restudy button hides and the upgrade button moves to x -200; other
        // skills put it at x -300 with restudy shown.
        Vector3 btnPos = skillUpBtn.transform.localPosition;
        if (petVo.reLifeLv != 0)
        {
            if (skillIdx == startIndex)
            {
                btnPos.x = skillUpBtnNewX;
                skillUpBtn.transform.localPosition = btnPos;
                reStudyBtn.SetActive(false);
            }
            else
            {
                btnPos.x = skillUpBtnOldX;
                skillUpBtn.transform.localPosition = btnPos;
                reStudyBtn.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 技能界面 - 类型显示的不同
    /// </summary>
    /// <param name="bl"></param>
    private void ShowRightSkillPart_IsOld(bool bl)
    {
        // Detail nodes for old and reborn skills are always toggled opposite to each other.
        this.skillBeforeNode.SetActive(bl);
        this.skillRelifeNode.SetActive(!bl);
    }

    /// <summary>
    /// 选中技能的光圈
    /// </summary>
    private void ShowSelectHalo(int skillIdx, ref List<PetSkillContainer> skillConList)
    {
        // Skill indices start at startIndex, so skill 3 with startIndex 1 uses container 2. Index
        // 0 passes on its own; other indices must lie inside the list.
        int conIndex = skillIdx - startIndex;
        if (conIndex == 0 || skillConList.Count > conIndex)
        {
            UITexture icon = skillConList[conIndex].SkillIcon;
            // The frame is placed on the icon's parent, one depth above the icon, sized from twice
            // the icon's drawn width.
            skillSelectFrame.ShowSkillSelectFrame(icon.transform.parent, icon.depth, icon.drawingDimensions.z * 2f, 6f, 0.5f);
        }
    }

    /// <summary>
    /// 显示重生前技能的当前与下一级效果
    /// </summary>
    private void ShowSkillDesInfo(ref PropPack currentPack, ref PropPack nextPack, ref PetSkillUp curSkillUp, ref PetSkillUp skillUp, ref UILabel curDes, ref UILabel nextDes)
    {
        // With a description pack for the current level, the next-level text comes from the next
        // pack or, when there is none, the maximum-level text; without a current pack both labels
        // get a single space.
        if (currentPack != null)
        {
            string[] curValues = GetSkillDesValues(currentPack);
            if (nextPack != null)
            {
                string[] nextValues = GetSkillDesValues(nextPack);
                nextDes.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210071"), TextManager.GetString(skillUp.skillDes, nextValues));
            }
            else
            {
                nextDes.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210071"), TextManager.GetUIString("UI210080"));
            }
            curDes.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210070"), TextManager.GetString(curSkillUp.skillDes, curValues));
        }
        else
        {
            curDes.text = " ";
            nextDes.text = " ";
        }
        // Label heights change with the new text, so colliders are resized and the table is
        // repositioned.
        RefreshSkillDesLayout(curDes, nextDes);
    }

    /// <summary>
    /// 显示重生后技能的当前与下一级效果
    /// </summary>
    private void ShowReSkillDesInfo(ref PropPack currentPack, ref PropPack nextPack, ref RelifeSkillUpInfo curSkillUp, ref RelifeSkillUpInfo skillUp, ref UILabel curDes, ref UILabel nextDes)
    {
        // Same layout as ShowSkillDesInfo, with reborn skill configs supplying the description
        // keys.
        if (currentPack != null)
        {
            string[] curValues = GetSkillDesValues(currentPack);
            if (nextPack != null)
            {
                string[] nextValues = GetSkillDesValues(nextPack);
                nextDes.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210071"), TextManager.GetString(skillUp.skillDes, nextValues));
            }
            else
            {
                nextDes.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210071"), TextManager.GetUIString("UI210080"));
            }
            curDes.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210070"), TextManager.GetString(curSkillUp.skillDes, curValues));
        }
        else
        {
            curDes.text = " ";
            nextDes.text = " ";
        }
        RefreshSkillDesLayout(curDes, nextDes);
    }

    /// <summary>
    /// 排序后取出技能描述的参数
    /// </summary>
    private string[] GetSkillDesValues(PropPack pack)
    {
        // Values follow the pack's sorted key order and become positional format arguments, so
        // placeholder {0} in a description takes the value of the first sorted key.
        string[] values = new string[pack.Keys.Count];
        int index = 0;
        pack.Sort();
        foreach (string key in pack.Keys)
        {
            values[index] = LabelTool.SkillDesString(pack.GetPropValue(key).ToString());
            index++;
        }
        return values;
    }

    /// <summary>
    /// 按文字高度调整碰撞框并重排
    /// </summary>
    private void RefreshSkillDesLayout(UILabel curDes, UILabel nextDes)
    {
        // Both labels share the parent table, so the table is repositioned once after both
        // colliders fit their text.
        ResizeDesCollider(curDes);
        ResizeDesCollider(nextDes);
        UITable table = curDes.transform.parent.GetComponent<UITable>();
        table.Reposition();
    }

    /// <summary>
    /// Fits the click area to the label: a label 40 high gets a collider 50 high centred at y -20.
    /// </summary>
    private void ResizeDesCollider(UILabel des)
    {
        BoxCollider box = des.GetComponent<BoxCollider>();
        Vector3 size = box.size;
        size.y = des.height + 10;
        box.size = size;
        Vector3 center = box.center;
        center.y = des.height * -0.5f;
        box.center = center;
    }

    /// <summary>
    /// 点击收回按钮的显示
    /// </summary>
    private void ShowDianJiShouHuiBtn(bool bl)
    {
        objCloseRightInfo.SetActive(bl);
    }

    /// <summary>
    /// Delay timer callback that shows the close area once a slide-in has finished.
    /// </summary>
    private void OnShowHuiShou()
    {
        ShowDianJiShouHuiBtn(true);
    }

    private void ShowRightPropInfoFalse()
    {
        trainRightPart.SetActive(false);
    }

    private void ShowRightPropInfoTrue()
    {
        trainRightPart.SetActive(true);
    }

    private void OnHideRefine()
    {
        mPetRefineryPanelGo.SetActive(false);
    }

    /// <summary>
    /// 技能面板缓动
    /// </summary>
    private void TweenRightSkillPart(bool isForWard)
    {
        // isFirstTimeOpen is set again whenever the skill panel is not already showing, so the
        // slide-in plays; while Skill is already shown, picking another skill skips the tween
        // because the flag is cleared at the end.
        if (rightShowType == RightShowType.Prop || rightShowType == RightShowType.Refine)
        {
            isFirstTimeOpen = true;
        }

        Vector3 fromPos = skillRightPart.transform.localPosition;
        Vector3 toPos = fromPos;

        // Slides from x 60.6 to 464.3 over tweenTime; pending timers are cleared first so an
        // earlier hide timer cannot fire, then after tweenTime the close area shows and the
        // refinery and training parts hide.
        if (isForWard && isFirstTimeOpen)
        {
            ShowRightPropInfoTrue();
            fromPos.x = skillRightPartLeftX;
            toPos.x = skillRightPartRightX;
            CTweenPosition tween = TweenerManager.Instance.BeginPosition(skillRightPart, tweenTime, fromPos, string.Empty, 0f);
            tween.from = fromPos;
            tween.to = toPos;
            tween.Play();
            DestroyTweenTimermanager();
            ShowDianJiShouHuiBtn(false);
            TimerManager.AddDelayTimer(mSkillRightInfoHide_1, tweenTime, OnShowHuiShou);
            TimerManager.AddDelayTimer(mSkillRightInfoHide_3, tweenTime, OnHideRefine);
            TimerManager.AddDelayTimer(mSkillRightInfoHide_4, tweenTime, ShowRightPropInfoFalse);
        }

        // Sliding back shows the training part immediately under the panel and hides the skill
        // panel once the tween time has passed.
        if (!isForWard)
        {
            ShowRightPropInfoTrue();
            fromPos.x = skillRightPartRightX;
            toPos.x = skillRightPartLeftX;
            CTweenPosition tween = TweenerManager.Instance.BeginPosition(skillRightPart, tweenTime, fromPos, string.Empty, 0f);
            tween.from = fromPos;
            tween.to = toPos;
            tween.Play();
            DestroyTweenTimermanager();
            TimerManager.AddDelayTimer(mSkillRightInfoHide_2, tweenTime, OnHideRightSkillPart);
        }

        // Clearing the flag makes further forward calls while the panel is out leave its position
        // alone.
        isFirstTimeOpen = false;
    }

    private void OnHideRightSkillPart()
    {
        skillRightPart.SetActive(false);
    }

    private void OnHideRightRefinePart()
    {
        mPetRefineryPanelGo.SetActive(false);
    }

    /// <summary>
    /// 炼化面板缓动
    /// </summary>
    private void TweenRightRefinePart(bool isForWard)
    {
        // Slides the refinery panel between x -175.21 and 262; like the skill panel, the training
        // part hides only after the slide-in ends.
        Vector3 fromPos = mPetRefineryPanelGo.transform.localPosition;
        Vector3 toPos = fromPos;

        if (isForWard)
        {
            ShowRightPropInfoTrue();
            fromPos.x = refineRightPart_LeftX;
            toPos.x = refineRightPart_RightX;
            CTweenPosition tween = TweenerManager.Instance.BeginPosition(mPetRefineryPanelGo, tweenTime, fromPos, string.Empty, 0f);
            tween.from = fromPos;
            tween.to = toPos;
            tween.Play();
            DestroyTweenTimermanager();
            TimerManager.AddDelayTimer(mRefineRightInfoHide_1, tweenTime, OnShowHuiShou);
            TimerManager.AddDelayTimer(mSkillRightInfoHide_5, tweenTime, ShowRightPropInfoFalse);
        }
        else
        {
            ShowRightPropInfoTrue();
            fromPos.x = refineRightPart_RightX;
            toPos.x = refineRightPart_LeftX;
            CTweenPosition tween = TweenerManager.Instance.BeginPosition(mPetRefineryPanelGo, tweenTime, fromPos, string.Empty, 0f);
            tween.from = fromPos;
            tween.to = toPos;
            tween.Play();
            DestroyTweenTimermanager();
            TimerManager.AddDelayTimer(mRefineRightInfoHide_2, tweenTime, OnHideRightRefinePart);
        }
    }

    /// <summary>
    /// 清除所有面板缓动的延时计时器
    /// </summary>
    private void DestroyTweenTimermanager()
    {
        // All seven delay timer names used by both slide methods; any that still exist are
        // destroyed.
        string[] timerNames = new string[]
        {
            mSkillRightInfoHide_2,
            mSkillRightInfoHide_1,
            mSkillRightInfoHide_3,
            mSkillRightInfoHide_4,
            mSkillRightInfoHide_5,
            mRefineRightInfoHide_1,
            mRefineRightInfoHide_2,
        };
        for (int i = 0; i < timerNames.Length; i++)
        {
            if (TimerManager.IsHaveTimer(timerNames[i]))
            {
                TimerManager.DestroyTimer(timerNames[i]);
            }
        }
    }

    /// <summary>
    /// 红星文字与升阶按钮
    /// </summary>
    private void SetRedStarLb_Btn()
    {
        // Pets not yet reborn get placeholder text and no red star button or arrow; reborn pets
        // show their star level in the red star text.
        if (petVo.reLifeLv == 0)
        {
            redCanUpNums.text = TextManager.GetUIString("uiReLife_zhuanShengHouKaiQi");
            btnRedStarUp.gameObject.SetActive(false);
            spRedArrow.gameObject.SetActive(false);
        }
        else
        {
            redCanUpNums.text = TextManager.GetString("uiRelife_dangqianJinglian", petVo.starLevel);
            btnRedStarUp.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 红星当前等级箭头
    /// </summary>
    private void SetRedArrowShow()
    {
        // The arrow hides when the red star level equals the star level; otherwise it moves over
        // starsList[redStarLv], the next star to turn red, so star level 5 with red level 2 puts
        // it over the third star.
        int redStarLv = petVo.reRedStarLv;
        if (redStarLv == petVo.starLevel)
        {
            spRedArrow.gameObject.SetActive(false);
        }
        else
        {
            spRedArrow.gameObject.SetActive(true);
            UISprite redStar = starsList[redStarLv];
            if (redStar != null)
            {
                Vector3 arrowPos = spRedArrow.transform.localPosition;
                arrowPos.x = redStar.transform.localPosition.x;
                spRedArrow.transform.localPosition = arrowPos;
            }
        }
    }

    /// <summary>
    /// 把已点亮的红星换成红星图片
    /// </summary>
    private void ShowRedStar(ref PetInfoVo petInfo, ref List<UISprite> sList)
    {
        // Turns the first reRedStarLv stars red, so a red level of 3 changes indices 0 to 2; other
        // stars keep the sprite PetTool.ShowStars gave them, and levels above the star count
        // change nothing.
        if (petInfo.reLifeLv == 0)
        {
            return;
        }
        int redStarLv = petInfo.reRedStarLv;
        if (redStarLv <= sList.Count)
        {
            for (int i = 0; i < sList.Count; i++)
            {
                if (redStarLv >= i + 1 && sList[i].spriteName != hongxingName)
                {
                    sList[i].spriteName = hongxingName;
                }
            }
        }
    }

    /// <summary>
    /// 左侧技能底部提示
    /// </summary>
    private void ShowLeftDesc(bool isOld, int minute = 0)
    {
        // For old pets the footer shows the minutes per interval and the points gained per
        // interval.
        if (isOld)
        {
            skillBottomTips.text = string.Format(TextManager.GetUIString("UI210064"), minute, nowGetPoint);
        }
        else
        {
            skillBottomTips.text = TextManager.GetUIString("uiRelife_luckCanSuccess");
        }
    }

    /// <summary>
    /// 是否为未重生的宠物
    /// </summary>
    private bool IsBeforeRelifePet()
    {
        // True only when reLifeLv is zero.
        return petVo.reLifeLv == 0;
    }

    /// <summary>
    /// 重生宠物模型加载完成
    /// </summary>
    private void OnPetModeComplete(GameObject go, params object[] args)
    {
        // The extra load arguments arrive as [starInfo, model name]; with either missing or no
        // loaded object the call does nothing.
        if (args == null || args.Length < 2)
        {
            return;
        }
        PetStarUp starInfo = args[0] as PetStarUp;
        string modelName = args[1] as string;
        if (go == null || starInfo == null || string.IsNullOrEmpty(modelName))
        {
            return;
        }

        // A newly loaded model replaces the previous one, which is destroyed first.
        if (model != null)
        {
            DestroyUtils.GameDestory(model);
        }
        model = go;
        model.name = modelName;
        float oriScale = model.transform.localScale.x;
        // The original scale is the divisor for the particle scale factor below, so a near-zero
        // scale falls back to 1.
        if (oriScale < 0.01f)
        {
            oriScale = 1f;
        }
        model.transform.parent = modelParent.transform;
        if (petVo.reLifeLv == 0)
        {
            model.transform.localPosition = new Vector3(starInfo.posX, starInfo.posY, starInfo.posZ);
            model.transform.localScale = Vector3.one * starInfo.scale;
            model.transform.localRotation = Quaternion.Euler(0f, starInfo.rotate, 0f);
        }
        else
        {
            petPanel.SetModelPosInfo_Tr(petVo, model);
        }

        AnimationProxy proxy = model.GetComponent<AnimationProxy>();
        Instance.Get<ActionControl>().DoAction(proxy, ActionName.AC_STAND, string.Empty, null);
        UtilTools.ChangeShader(model);
        Instance.Get<LightShaderConst>().SetLightConst(4);

        // The factor is the model's world x-scale over its original local scale; a world scale of
        // 0.005 with original 0.5 gives 0.01.
        float scaleFactor = Mathf.Abs(model.transform.localToWorldMatrix.m00) / oriScale;
        NGUITools.AdjustParticlesToUI(model, scaleFactor);
        ModelLoadEffect[] loadEffects = model.GetComponentsInChildren<ModelLoadEffect>(true);
        if (loadEffects != null)
        {
            for (int i = 0; i < loadEffects.Length; i++)
            {
                // Effects that finish loading later get the same particle scale and render queue
                // offset 2, one above the model's offset 1.
                loadEffects[i].LoadModelComplete = (GameObject effect) =>
                {
                    if (effect)
                    {
                        NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                        UtilTools.SetModelEffectRenderQueneByUI(effect, 2);
                    }
                };
            }
        }

        UtilTools.SetLayer(model, LayerMask.NameToLayer("UIEffect"));
        UtilTools.SetModelEffectRenderQueneByUI(model, 1);
        GameObjectUtils.SetActive(model, true);

        SpinWithMouse spin = mModelTexture.GetComponent<SpinWithMouse>();
        if (spin != null)
        {
            spin.target = model.transform;
            spin.onDrag = OnModelDrag;
            spin.onPress = OnModelPress;
        }

        // The idle timer is restarted only after the animation config is ready, in
        // OnActionReadyPlay.
        if (TimerManager.IsHaveTimer(PetIdleTimer))
        {
            TimerManager.DestroyTimer(PetIdleTimer);
        }
        proxy.SetConfigLoadedDelegate(OnActionConfigReady);
    }

    /// <summary>
    /// Once the action config is ready, the idle clip plays; when it is ready OnActionReadyPlay
    /// sets up the repeat.
    /// </summary>
    private void OnActionConfigReady(AnimationProxy aProxy)
    {
        Instance.Get<ActionControl>().PlayAnimationClip(aProxy, ActionName.AC_STAND1, string.Empty, -1f, -1f, OnActionReadyPlay);
    }

    /// <summary>
    /// The idle clip plays once per call; the Animation component is disabled and enabled to
    /// restart it, then IdleAction runs now and every idleInterval through the repeat timer.
    /// </summary>
    private void OnActionReadyPlay(string strAnimationName, AnimationProxy aProxy)
    {
        aProxy[ActionName.AC_STAND1].wrapMode = WrapMode.Once;
        aProxy.mAnimation.enabled = false;
        aProxy.mAnimation.enabled = true;
        aProxy.mAnimation.playAutomatically = true;
        IdleAction();
        TimerManager.AddTimerRepeat(PetIdleTimer, idleInterval, IdleAction);
    }

    /// <summary>
    /// 待机动作
    /// </summary>
    private void IdleAction()
    {
        // Plays the idle clip followed by the stand clip, and does nothing when no model exists.
        if (model != null)
        {
            AnimationProxy proxy = model.GetComponent<AnimationProxy>();
            Instance.Get<ActionControl>().DoAction(proxy, ActionName.AC_STAND1, ActionName.AC_STAND, null);
        }
    }
    #endregion

    #region RightPart 右侧
    /// <summary>
    /// 更新并显示宠物的详细信息
    /// </summary>
    private void ShowPetDetailInfo()
    {
        // Name, level, star, step, then attributes; both level and step methods set the same two
        // buttons and the progress bar.
        this.UpdataAndShowPetName();
        this.UpdateAndShowLevelInfo();
        this.UpdateAndShowStarInfo();
        this.UpdateAndShowStepInfo();
        this.UpdateAndShowPropInfo();
    }

    /// <summary>
    /// 更新并且显示宠物名称
    /// </summary>
    private void UpdataAndShowPetName()
    {
        // Pets not yet reborn are coloured by the quality of their activation item; reborn pets
        // get a quality prefix from the growth range, coloured by that range.
        this.petTypeSprite.spriteName = PetTool.GetPetTypeSpriteName(this.petVo.petType);

        ItemInfo itemInfo = ItemManager.GetItemInfo(this.petVo.activeItem);
        if (petVo.reLifeLv == 0)
        {
            this.petNameLabel.text = LabelTool.Quality(TextManager.GetNameString(this.petVo.petName), itemInfo.iColorLevel);
        }else
        {
            PetGrowupRangeInfo range = PetConfigManager.GetReLifeRangeInfoByGrowValue(petVo.mGroupValue);
            if (range != null)
            {
                int lv = UtilTools.IntParse(range.lv, 0);
                string nameText = TextManager.GetUIString("uiReLife_quailty_" + lv);
                nameText = nameText + this.petVo.petName;
                this.petNameLabel.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)range.colorValue, nameText);
            }            
        }        
    }

    /// <summary>
    /// 宠物模型拖拽
    /// </summary>
    /// <param name="delta">大于0 顺时针，小于0 逆时针</param>
    private void OnModelDrag(Vector2 delta)
    {
        // Dragging left presses the left arrow and dragging right the right arrow; a zero x delta
        // keeps the current sprites.
        if (delta.x < 0)
        {
            this.sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_DOWN_NAME;
            this.sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
        }
        else if (delta.x > 0)
        {
            this.sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
            this.sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_DOWN_NAME;
        }
        this.sp_LeftArrow.MakePixelPerfect();
        this.sp_RightArrow.MakePixelPerfect();
    }

    /// <summary>
    /// Releasing the press resets both arrows to their up sprites.
    /// </summary>
    private void OnModelPress(bool isDown)
    {
        if (!isDown)
        {
            this.sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
            this.sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
        }
        this.sp_LeftArrow.MakePixelPerfect();
        this.sp_RightArrow.MakePixelPerfect();
    }

    /// <summary>
    /// 更新并且显示等级信息
    /// </summary>
    private void UpdateAndShowLevelInfo()
    {
        // When the next step exists and the pet level meets its requirement, only the step button
        // shows and the level cost is left as it is; a requirement of 30 at level 30 is step mode.
        this.petLevelLabel.WriteConstomNumText(this.petVo.level.ToString(), "lv");
        PetStepsUp stepInfo = PetConfigManager.GetStepsInfoByIDAndStepsLevel(this.petVo.petID, this.petVo.stepLevel + 1);
        if (stepInfo != null && stepInfo.needPetLevel <= petVo.level)
        {
            this.btnLevelUp.gameObject.SetActive(false);

            this.btnStepUp.gameObject.SetActive(true);
            return;
        }
        else
        {
            this.btnLevelUp.gameObject.SetActive(true);
            this.btnStepUp.gameObject.SetActive(false);
        }

        // No config for the next level leaves the level texts unchanged.
        PetLevelUp levelInfo = PetConfigManager.GetLevelInfoByIDAndLevel(this.petVo.petID, this.petVo.level + 1);
        if (levelInfo != null)
        {
            // Without a next step the title says the highest step is reached; otherwise it names
            // the level the next step needs.
            if (stepInfo == null)
            {
                this.levelUpTitle.text = string.Format(TextManager.GetUIString("UI210055"), TextManager.GetUIString("UI210112"));
            }
            else
            {
                this.levelUpTitle.text = string.Format(TextManager.GetUIString("UI210055"), (string.Format(TextManager.GetUIString("UI210056"), stepInfo.needPetLevel)));
            }
            //升级所需的道具
            int hasCount = PackageDataManager.Instance.GetItemCountByItemId(levelInfo.consumeItem);
            int needCount = levelInfo.consumeItemN;

            // Reborn pets scale the item cost and round up, so 7 items at rate 1.5 become 10.5 and
            // then 11.
            if (petVo.reLifeLv != 0)
            {
                float upReLifeNeedCount = needCount;
                needCount = (int)Math.Ceiling(Convert.ToDouble(upReLifeNeedCount * levelInfo.upRelifeRate));
            }

            // The count reads held over needed, red when short.
            string countStr = UtilTools.StringBuilder(hasCount, "/", needCount);
            if (needCount > hasCount)
            {
                this.levelUpItemCount.text = LabelTool.RedString(countStr);
            }
            else
            {
                this.levelUpItemCount.text = LabelTool.GreenString(countStr);
            }
            //更新百分比值
            ShowPercent(hasCount, needCount);
        }
    }

    /// <summary>
    /// 更新并且显示星级信息
    /// </summary>
    private void UpdateAndShowStarInfo()
    {
        // Stars are drawn first and the red overlay is applied on top.
        PetTool.ShowStars(this.petVo.starLevel, this.petVo.maxStarLevel, ref starsList);
        ShowRedStar(ref petVo,ref starsList);
        //下个星级，所需要的星级物品
        PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(this.petVo.petID, this.petVo.starLevel + 1);
        // At the highest star there is no next-star config and the star texts stay as they were.
        if (starInfo != null)
        {
            int actStart = 0;
            int skillIndex = 0;
            // Finds the first skill from startIndex whose level-1 unlock star is at or above the
            // next star; if skill 2 unlocks at star 4 and the next star is 3, the title shows star
            // 4 and skill 2.
            for (int i = startIndex; i < this.petVo.skillArray.Length; i++)
            {
                PetSkillUp skillUp = PetConfigManager.GetSkillUpInfoByIDAndLevel(this.petVo.skillArray[i], 1);
                if (skillUp.actStarLevel >= starInfo.starLevel)
                {
                    actStart = skillUp.actStarLevel;
                    skillIndex = i;
                    break;
                }
            }
            // Zero means no later skill unlocks by star, so only the base title shows.
            if(actStart != 0)
            {
                this.starUpTitle.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210060"), string.Format(TextManager.GetUIString("UI210061"), actStart, skillIndex));
            }
            else
            {
                this.starUpTitle.text = TextManager.GetUIString("UI210060");
            }
            //类型一
            int hasCount = PackageDataManager.Instance.GetItemCountByItemId(starInfo.consumeItem);
            int needCount = starInfo.consumeItemN;
            string countStr = UtilTools.StringBuilder(hasCount, "/", needCount);
            if (needCount > hasCount)
            {
                this.starUpItemCount.text = LabelTool.RedString(countStr);
            }
            else
            {
                this.starUpItemCount.text = LabelTool.GreenString(countStr);
            }

            //类型二
            hasCount = PackageDataManager.Instance.GetItemCountByItemId(starInfo.consumeItem2);
            needCount = starInfo.consumeItemN2;
            countStr = UtilTools.StringBuilder(hasCount, "/", needCount);
            if (needCount > hasCount)
            {
                this.starUpItemCount2.text = LabelTool.RedString(countStr);
            }
            else
            {
                this.starUpItemCount2.text = LabelTool.GreenString(countStr);
            }
        }
    }

    /// <summary>
    /// 模型加载完成时，调整模型位置、缩放等信息
    /// </summary>
    private void OnModelLoaded()
    {
        // Fetches the model again from its source panel, because the event means that panel
        // replaced it.
        if (this.bl_pet_or_WanLing)
        {
            this.model = this.petPanel.Model;
        }
        else
        {
            this.model = this.wanLingPanel.CickPetShowClass.Model;
        }

        if (this.model != null)
        {
            GameObjectUtils.SetActive(this.model, false);

            PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(this.petVo.petID, this.petVo.starLevel);
            Vector3 modelPos = this.model.transform.localPosition;
            Vector3 modelScale = this.model.transform.localScale;

            model.transform.parent = modelParent.transform;
            // Before rebirth, position and scale come from the inside values; after rebirth only
            // the scale changes and the position is kept.
            if (starInfo != null)
            {
                if (this.petVo.reLifeLv == 0)
                { // 洗练前
                    modelPos.x = starInfo.insidePosX;
                    modelPos.y = starInfo.insidePosY;
                    modelPos.z = starInfo.insidePosZ;
                    modelScale = Vector3.one * starInfo.insideScale;
                }else { // 洗练后
                    modelScale = this.petPanel.GetModelScaleInfo(petVo);
                }
            }
            else
            {
                modelScale *= 0.8f;
            }

            model.transform.localPosition = modelPos;
            model.transform.localScale = modelScale;

            SpinWithMouse spin = mModelTexture.GetComponent<SpinWithMouse>();
            if (spin != null)
            {
                spin.target = model.transform;
                spin.onDrag = OnModelDrag;
                spin.onPress = OnModelPress;
            }

            GameObjectUtils.SetActive(this.model, true);
        }
    }

    /// <summary>
    /// 更新并且显示阶级信息
    /// </summary>
    private void UpdateAndShowStepInfo()
    {
        // Draws the step sprite, then the next step's cost when the pet level is high enough to
        // step up.
        PetStepsUp stepInfo = PetConfigManager.GetStepsInfoByIDAndStepsLevel(this.petVo.petID, this.petVo.stepLevel + 1);
        petStepsSprite.spriteName = PetTool.GetPetStepsSpriteName(this.petVo.stepLevel);
        petStepsSprite.MakePixelPerfect();

        if (stepInfo != null)
        {
            //等级未达到需求，那肯定不是升阶时机
            if (this.petVo.level < stepInfo.needPetLevel)
            {
                this.btnStepUp.gameObject.SetActive(false);
                this.btnLevelUp.gameObject.SetActive(true);
                return;
            }
            else
            {
                this.btnStepUp.gameObject.SetActive(true);
                this.btnLevelUp.gameObject.SetActive(false);
            }
            this.stepUpTitle.text = string.Format(TextManager.GetUIString("UI210058"), (string.Format(TextManager.GetUIString("UI210059"), stepInfo.stepLevel, stepInfo.maxSL)));

            //阶级材料
            int hasCount = PackageDataManager.Instance.GetItemCountByItemId(stepInfo.consumeItem);
            int needCount = stepInfo.consumeItemN;
            // Step mode reuses the shared progress bar for step materials.
            ShowPercent(hasCount, needCount);

            ItemInfo itemInfo = ItemManager.GetItemInfo(stepInfo.consumeItem);
            string photoName = itemInfo.strPhoto;
            stepUpItemQuality.spriteName = "quality" + itemInfo.iColorLevel + "";
            this.stepUpItemName.text = LabelTool.Quality(TextManager.GetNameString(stepInfo.consumeItem), itemInfo.iColorLevel);
            // Skips reloading when the icon texture already has the material's photo name.
            if ((this.stepUpItemIcon.mainTexture != null) && (this.stepUpItemIcon.mainTexture).name == photoName)
            {//材料与前者一致时，不需要再次加载
                return;
            }
            UtilTools.SetMainTexture(this.stepUpItemIcon, ResourceDefine.IconItemPath + photoName);
        }else if(petVo.starLevel + 1 > petVo.maxStarLevel)
        {
            stepUpItemCount.text = "0/0";
        }
    }

    /// <summary>
    /// 更新并且显示属性信息
    /// </summary>
    private void UpdateAndShowPropInfo()
    {
        // Builds every attribute line from the config for petVo and centres the fight value by
        // shifting its node left half the label width from the saved position, so width 120 moves
        // it 60 to the left.
        int fightValue = 0;
        PetConfigManager.GetFightValueByPetInfo(this.petVo, ref fightValue);
        this.fightValueLabel.WriteConstomNumText(fightValue.ToString(), "zdl");
        Vector3 temp = Vector3.zero;
        temp.x = this.fightValueLabel.width / 2;
        this.fightValueLabel.transform.parent.localPosition = oriFightPos - temp;
        PropPack pack = new PropPack();
        PetConfigManager.GetFightPackageByPetInfo(this.petVo, ref pack);
        this.attackLabel.text = UtilTools.StringBuilder(pack.GetPropValue("Attack"));
        this.hitLabel.text = UtilTools.StringBuilder(pack.GetPropValue("Hit"));
        this.critLabel.text = UtilTools.StringBuilder(pack.GetPropValue("Crit"));
        // All nine slots are hidden first; only the lines filled below become visible again.
        for (int i = 0; i < addPropStrLabelList.Count; i++)
        {
            addPropStrLabelList[i].gameObject.SetActive(false);
        }

        for (int j = 0; j < addPropLabelList.Count; j++)
        {
            addPropLabelList[j].gameObject.SetActive(false);
        }

        PropPack fightAddPack = new PropPack();
        PetConfigManager.GetFightAddPackageByPetInfo(this.petVo, ref fightAddPack);
        Dictionary<string, PetInfoTipsPanel.ShowAddDataInfo> showDic = new Dictionary<string, PetInfoTipsPanel.ShowAddDataInfo>();

        int count = 0;

        // At most nine entries are read from the pack; values of a key already present are added
        // together.
        foreach (string key in fightAddPack.Keys)
        {
            if (count >= addPropLabelList.Count)
            {
                break;
            }
            float typeDValue = fightAddPack.GetPropValue(key);
            if (!showDic.ContainsKey(key))
            {
                PetInfoTipsPanel.ShowAddDataInfo info = new PetInfoTipsPanel.ShowAddDataInfo();
                info.dValue = typeDValue;
                info.isRed = false;
                showDic.Add(key, info);
            }
            else
            {
                PetInfoTipsPanel.ShowAddDataInfo info = showDic[key];
                info.dValue = info.dValue + typeDValue;
                showDic[key] = info;
            }
            count++;
        }
        // Reborn pets add the damage bonus and reduction from the red star config for reRedStarLv;
        // if a key already exists from the green lines, its value is added and the line stays
        // green, so 5 plus 3 shows 8 in green.
        if (this.petVo.reLifeLv != 0)//非第一次洗练，追加红星属性
        {
            PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(this.petVo.petID, this.petVo.reRedStarLv);
            if (starInfo != null)
            {
                PropPack redStarProp = new PropPack();
                PetConfigManager.GetRedStarPackageByPackId(starInfo.redmasterWorkRedAP, ref redStarProp);
                object addhurtRate = redStarProp.GetPropValue("AddHurtRate");
                if (addhurtRate != null)
                {
                    if (!showDic.ContainsKey("AddHurtRate"))
                    {
                        PetInfoTipsPanel.ShowAddDataInfo addInfo = new PetInfoTipsPanel.ShowAddDataInfo();
                        addInfo.dValue = UtilTools.FloatParse(addhurtRate.ToString());
                        addInfo.isRed = true;
                        showDic.Add("AddHurtRate", addInfo);
                    }
                    else
                    {
                        PetInfoTipsPanel.ShowAddDataInfo addInfo = showDic["AddHurtRate"];
                        float value = showDic["AddHurtRate"].dValue + UtilTools.FloatParse(addhurtRate.ToString());
                        addInfo.dValue = value;
                        showDic["AddHurtRate"] = addInfo;
                    }
                }
                object DecHurtRate = redStarProp.GetPropValue("DecHurtRate");
                if (DecHurtRate != null)
                {
                    if (!showDic.ContainsKey("DecHurtRate"))
                    {
                        PetInfoTipsPanel.ShowAddDataInfo decInfo = new PetInfoTipsPanel.ShowAddDataInfo();
                        decInfo.dValue = UtilTools.FloatParse(DecHurtRate.ToString());
                        decInfo.isRed = true;
                        showDic.Add("DecHurtRate", decInfo);
                    }
                    else
                    {
                        PetInfoTipsPanel.ShowAddDataInfo decInfo = showDic["DecHurtRate"];
                        float value = showDic["DecHurtRate"].dValue + UtilTools.FloatParse(DecHurtRate.ToString());
                        decInfo.dValue = value;
                        showDic["DecHurtRate"] = decInfo;
                    }
                }
            }            
        }
        int dicCount = 0;

        // Green lines use the "uiRelife_jiacheng_" name key; red lines use the key itself and add
        // a suffix text to the value.
        foreach (KeyValuePair<string, PetInfoTipsPanel.ShowAddDataInfo> keyValue in showDic)
        {
            if (dicCount >= addPropLabelList.Count)
            {
                break;
            }
            addPropStrLabelList[dicCount].gameObject.SetActive(true);
            addPropLabelList[dicCount].gameObject.SetActive(true);
            if (keyValue.Value.isRed == false)
            {
                addPropStrLabelList[dicCount].text = LabelTool.GreenString(TextManager.GetUIString("uiRelife_jiacheng_" + keyValue.Key));
                addPropLabelList[dicCount].text = LabelTool.GreenString(keyValue.Value.dValue.ToString());
            }else
            {// 红星属性
                addPropStrLabelList[dicCount].text = LabelTool.RedString(TextManager.GetUIString(keyValue.Key));
                addPropLabelList[dicCount].text = LabelTool.RedString(keyValue.Value.dValue.ToString() + TextManager.GetUIString("UI210030"));
            }
            dicCount++;
        }

        //重生宠物属性赋值
        ////////////////常驻属性
        PropPack foreverPack = new PropPack();
        PetConfigManager.GetAddPackageByPetInfo(this.petVo, ref foreverPack);
         // Only the first two keys of the permanent pack are shown; a pack with fewer keys leaves
         // the other label unchanged.
         count = 0;

        foreach (string key in foreverPack.Keys)
        {
                    count++;

            if (count == 1)
            { //加成属性都一样，只处理前两个属性
                foreverProp1StringLabel.text = TextManager.GetUIString("uiReLife_" + key);
                foreverProp1Label.text = foreverPack.GetPropValue(key).ToString();
            }
            else if (count == 2)
            {
                foreverProp2StringLabel.text = TextManager.GetUIString("uiReLife_" + key);
                foreverProp2Label.text = foreverPack.GetPropValue(key).ToString();
            }
        }

        // Reborn pets can show more lines, so the table is repositioned and the panel refreshed.
        if (this.petVo.reLifeLv != 0 && rightPartPropPanel != null)
        {
            UITable table = rightPartPropPanel.GetComponentInChildren<UITable>();
            if (table != null)
            {
                table.Reposition();
            }
            rightPartPropPanel.Refresh();
        }
        
        // Growth, quality and the refine button are redrawn with the attributes, since all depend
        // on growth or rebirth.
        ShowGrowupValue();
        ShowQualityValue();
        ShowLianHuaBtn();
    }
    #endregion

    #region leftPart 左页

    /// <summary>
    /// 更新并且显示技能信息
    /// </summary>
    private void UpdateAndShowSkillInfo()
    {
        // The footer's minutes come from the interval in seconds, so 300 seconds gives 5.
        this.skillTitle.text = string.Format(TextManager.GetUIString("UI210063"), this.skillPoints.ToString());
        int minute = pointGetInterval / GameDefine.Number.SECOND_FOR_1_MIN;

        // skilllDic.Count minus one is the number of unlocked skills beyond entry 0; with three
        // entries, slots for skills 1 and 2 are unlocked and the rest locked.
        int index = this.petVo.skilllDic.Count - 1;//新生宠物开启技能数量
        if (petVo.reLifeLv == 0)
        {
            ShowOldSkillIcon(true);
            ShowRightSkillPart_IsOld(true);
            ShowLeftDesc(true, minute);
            for (int i = 0, iMax = this.skillContainerList.Count; i < iMax; i++)
            {
                int skillIndex = startIndex + i;
                bool bl = (index >= skillIndex);//index 标记技能是否开启
                skillContainerList[i].OnShow(petVo, skillIndex, this.skillPoints,bl);
            }
        }else
        {
            ShowOldSkillIcon(false);
            ShowRightSkillPart_IsOld(false);
            ShowLeftDesc(false);

            // Reborn pets skip the first dictionary entry; the k-th entry after it goes to reborn
            // slot k - 1, and entries beyond the slot count are not shown.
            int count = 0;
            foreach (KeyValuePair<string,int> item in petVo.skilllDic)
            {
                if (count >= 1)
                { // 跳过第0个
                    int skillIndex = count - startIndex; // startIndex - 从第一个开始
                    if (skillIndex < reLife_skillContainerList.Count)
                    {
                        reLife_skillContainerList[skillIndex].OnShow(petVo, item.Key);
                    }
                }
                count++;
            }
        }
    }
    /// <summary>
    /// 启动计时器显示剩余时间
    /// </summary>
    private void AddPointTimer()
    {
        // Any running countdown is replaced.
        if (TimerManager.IsHaveTimer(SKILL_POINT_TIMER))
        {
            TimerManager.DestroyTimer(SKILL_POINT_TIMER);
        }
        // The first countdown uses time already passed since the last point: with a 300 second
        // interval, 120 seconds passed leaves 180, and 700 seconds passed leaves 300 minus 700 mod
        // 300, so 200.
        if (newSetTimer)
        {
            long now = GameDefine.GetTotleSeconds();
            this.pointGetTimeLeft = (int)(now - ((this.petPanel.LastGetTime) - this.petPanel.LastPassTime));
            if (pointGetTimeLeft > pointGetInterval)
            {
                pointGetTimeLeft = pointGetInterval - pointGetTimeLeft % pointGetInterval;
            }
            else
            {
                pointGetTimeLeft = pointGetInterval - (pointGetTimeLeft);
            }
            newSetTimer = false;
        }
        else
        {
            // Later countdowns always start from a full interval.
            pointGetTimeLeft = pointGetInterval;
        }
        TimerManager.AddTimerCount(SKILL_POINT_TIMER, pointGetTimeLeft, PointGetTimer);
        // The label is filled at once, without waiting for the timer's first tick.
        PointGetTimer(pointGetTimeLeft);
    }

    /// <summary>
    /// 技能点计时器
    /// </summary>
    private void PointGetTimer(int count, params object[] args)
    {
        // Shows current points, the time left formatted by PetTool and the points per interval.
        string timeLeft = PetTool.ConvertToSeconds(count);
        this.skillPointsLabel.text = string.Format(TextManager.GetUIString("UI210066"), this.skillPoints, timeLeft, this.nowGetPoint);
    }
    #endregion

    #region 程序数据相关数据
    /// <summary>
    /// 宠物的数据信息
    /// </summary>
    private PetInfoVo petVo;
    /// <summary>
    /// 玩家id
    /// </summary>
    public IGameSceneObj mPlayer;

    /// <summary>
    /// 显示vip相关的功能
    /// </summary>
    private void ShowVipInfo()
    {
        // Reads the skill point rule for the role's VIP level and the skill point cap from the VIP
        // rights data.
        CRoleObject localplayer = ObjectManager.mRole;   
        
        SkillPointsInfo skillPointInfo = PetConfigManager.GetSkillPointInfoByVipLevel(localplayer.VipLevel);
        if (skillPointInfo == null)
        {
            LogSystem.LogWarning("no pet info found by this vip level");
            return;
        }
        // The interval is configured in milliseconds; 300000 becomes 300 seconds.
        this.pointGetInterval = skillPointInfo.timeInterval / 1000;
        this.nowGetPoint = skillPointInfo.getPoint;

        VIPRightInfo vipPetSkillPointInfo = mVIPRightDataManager.GetVIPRightInfoByID("pet_skillpoints");
        if (vipPetSkillPointInfo != null)
        {            
            // The right's value is a comma list indexed by VIP level, clamped to the last entry,
            // so "10,15,20" at VIP 5 gives 20.
            string[] rightValues = UtilTools.Split(vipPetSkillPointInfo.ValueArray, ',');
            int vipLevel = localplayer.VipLevel;
            if (rightValues.Length <= vipLevel)
            {               
                vipLevel = rightValues.Length - 1;
            }
            this.curVipMaxPoint = UtilTools.IntParse(rightValues[vipLevel], 0);
        }
        else
        {
            // Without a VIP entry the cap is 0, so any point count counts as at the cap in
            // OnSkillPointChanged.
            this.curVipMaxPoint = 0;
        }

        long now = GameDefine.GetTotleSeconds();
        this.pointGetTimeLeft = (int)(now - ((this.petPanel.LastGetTime) - this.petPanel.LastPassTime));

        // When more than one interval has passed since the last point, pet custom message 6 is
        // sent.
        if (this.pointGetTimeLeft > this.pointGetInterval)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 6);
        }
    }

    /// <summary>
    /// 显示当前选择的技能信息
    /// </summary>
    private void ShowCurrentSkillInfo(int skillIndex)
    { 
        // -1 means no skill is selected.
        if (skillIndex == -1)
        {
            return;
        }

        string skillId = string.Empty;

        //洗练前，按旧技能显示刷新
        if (petVo.reLifeLv == 0)
        {
            if (skillIndex >= this.petVo.skillArray.Length)
            {
                return;
            }
            skillId = petVo.skillArray[skillIndex];
        }
        else//洗练后，按skillIndexdic显示
        {
            if (skillIndex >= petVo.skillIndexDic.Count)
            {
                return;
            }
            skillId = petVo.skillIndexDic[skillIndex];
        }

        if (!this.petVo.skilllDic.ContainsKey(skillId))
        {
            return;
        }

        // The selection only changes once the skill is known in skilllDic, so invalid clicks keep
        // the previous one.
        this.curSelectSkill = skillIndex;

        PetSkillInfo skillInfo = PetConfigManager.GetSkillInfoByID(skillId);
        PetStepsUp petStep = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petVo.petID, petVo.stepLevel);

        if (petVo.reLifeLv == 0)// 重生前技能界面
        {
            PetSkillUp skillUp = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillId, this.petVo.skilllDic[skillId]);
            // Master-work skills cost skill points and get a point-cost heading; other types get a
            // different heading.
            if (skillUp.skillType == SKILL_TYPE_MASTER_WORK)
            {
                this.skillUpConsumeString.text = TextManager.GetUIString("UI210067");
            }
            else
            {
                this.skillUpConsumeString.text = TextManager.GetUIString("UI210081");
            }

            this.skillTypeLabel.text = PetTool.GetPetSkillTypeName_ReLife(skillUp.skillType);
            this.skillName.text = TextManager.GetString(skillInfo.skillName);
        }else
        {// 重生技能界面
            // The reborn name is coloured by the quality of the skill book listed for the current
            // level.
            RelifeSkillUpInfo reLfieSkillUp = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillId, petVo.skilllDic[skillId]);
            if (reLfieSkillUp != null)
            {
                RelifeSkillUpInfo nextRelfieSkillUp = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillInfo.skillID, petVo.skilllDic[skillInfo.skillID]);

                if (nextRelfieSkillUp != null)
                {
                    reLifeSkillTypeLabel.text = PetTool.GetPetSkillTypeName_ReLife(reLfieSkillUp.petType);

                    string name = LabelTool.Quality(TextManager.GetString(skillInfo.skillName), nextRelfieSkillUp.skillBookQuailty);                    
                    reLifeSkillName.text = name;
                }
            }
        }

        // 重生前技能升级按钮
        if (petVo.reLifeLv == 0)
        {
            // Without a next-level config the skill is at its maximum: cost labels show the
            // maximum text and both upgrade buttons stay visible.
            PetSkillUp skillUp = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillId, this.petVo.skilllDic[skillId] + 1);
            if (skillUp == null)
            {
                this.skillUpConsume.text = TextManager.GetUIString("UI210078");
                this.moneyLabel.text = TextManager.GetUIString("UI210078");
                this.buyPointsBtn.SetActive(false);
                skillUpBtn.SetActive(true);
                TenskillUpBtn.SetActive(true);
            }
            else
            {
                if (skillUp.skillType == SKILL_TYPE_MASTER_WORK)
                {
                    this.skillUpConsume.text = skillUp.consumePV.ToString();
                    // Short of points below the step cap, the buy button replaces both upgrade
                    // buttons; at the cap the upgrade buttons stay. With 3 points, a cost of 5,
                    // level 4 and cap 10, the buy button shows.
                    if (this.skillPoints < skillUp.consumePV)
                    {
                        if (this.petVo.skilllDic[skillId] < petStep.maxSL)//判断阶级限制
                        {
                            buyPointsBtn.SetActive(true);
                            TenskillUpBtn.SetActive(false);
                            skillUpBtn.SetActive(false);
                        }
                        else
                        {
                            buyPointsBtn.SetActive(false);
                            TenskillUpBtn.SetActive(true);
                            skillUpBtn.SetActive(true);
                        }
                    }
                    else
                    {
                        buyPointsBtn.SetActive(false);
                        TenskillUpBtn.SetActive(true);
                        skillUpBtn.SetActive(true);
                    }
                }
                else
                {
                    // Non master-work skills show the step they require instead of a point cost.
                    buyPointsBtn.SetActive(false);
                    TenskillUpBtn.SetActive(true);
                    skillUpBtn.SetActive(true);
                    this.skillUpConsume.text = string.Format(TextManager.GetUIString("UI210082"), skillUp.needStepLevel);
                }
                // Stores the money cost so capital changes can recolour it through
                // ShowSkillConsume.
                this.currentUpNeed = skillUp.consumeMN;
                this.ShowSkillConsume();
            }
        }else  
        { // 重生后技能升级按钮
            // Reborn upgrades cost skill books: master-work skills show held over needed books,
            // red when short; other types show a no-book text and hide the count.
            RelifeSkillUpInfo reLfieSkillUp = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillId, petVo.skilllDic[skillId] + 1);
            if (reLfieSkillUp == null)
            {
                this.reLifeSkillUpConsume.text = TextManager.GetUIString("UI210078");
                reLifeSkillBookConsumeSums.gameObject.SetActive(false);
                this.reLifeStarLabel.text = TextManager.GetUIString("UI210078");
            }
            else if(reLfieSkillUp != null)
            {
                reLifeSkillBookConsumeSums.gameObject.SetActive(true);
                // 重生技能升级书籍判断
                string itemId = reLfieSkillUp.reLifeSkillBookId;
                int needCount = reLfieSkillUp.reLifeSkillBookConsume;
                int hasCount = PackageDataManager.Instance.GetItemCountByItemId(itemId);
                int needStarLv = reLfieSkillUp.reLifeStepNeedLv;

                if (reLfieSkillUp.petType == SKILL_TYPE_MASTER_WORK)
                {
                    reLifeSkillUpConsume.text = LabelTool.Quality(TextManager.GetNameString(itemId), reLfieSkillUp.skillBookQuailty);

                    string countStr = UtilTools.StringBuilder(hasCount, "/", needCount);
                    reLifeSkillBookConsumeSums.text = TextManager.GetNameString(itemId);
                    if (needCount > hasCount)
                    {
                        reLifeSkillBookConsumeSums.text = LabelTool.RedString(countStr);
                    }
                    else
                    {
                        reLifeSkillBookConsumeSums.text = LabelTool.GreenString(countStr);
                    }
                }
                else
                {
                    reLifeSkillUpConsume.text = TextManager.GetUIString("uiPetRelife_fuTiJi_NoBook");
                    reLifeSkillBookConsumeSums.text = string.Empty;
                }

                reLifeStarLabel.text = needStarLv.ToString();
            }
        }


        if (petVo.reLifeLv == 0)
        {
            ShowSelectHalo(skillIndex, ref skillContainerList);
        }else
        {
            ShowSelectHalo(skillIndex, ref reLife_skillContainerList);
        }

        // Description packs are keyed as id_level, so level 3 reads id_3 for now and id_4 for the
        // next level.
        string curSkillKey = UtilTools.StringBuilder(skillId, "_", petVo.skilllDic[skillId]);
        string nextSkillKey = UtilTools.StringBuilder(skillId, "_", petVo.skilllDic[skillId] + 1);
        PropPack curProp = PropManager.GetSkillDescPropPack(curSkillKey);
        PropPack nextProp = PropManager.GetSkillDescPropPack(nextSkillKey);

        if (petVo.reLifeLv == 0)
        {
            PetSkillUp curSkillUp = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillId, this.petVo.skilllDic[skillId]);
            PetSkillUp nextSkillUp = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillId, this.petVo.skilllDic[skillId] + 1);
            ShowSkillDesInfo(ref curProp, ref nextProp, ref curSkillUp, ref nextSkillUp, ref curLvSkillDes, ref nextLvSkillDes);
        }else {
            RelifeSkillUpInfo curSkillUp = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillId, this.petVo.skilllDic[skillId]);
            RelifeSkillUpInfo nextSkillUp = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillId, this.petVo.skilllDic[skillId] + 1);
            ShowReSkillDesInfo(ref curProp, ref nextProp, ref curSkillUp, ref nextSkillUp, ref reLifeCurLvSkillDes, ref reLifeNextLvSkillDes);
        }

        // Runs last so the upgrade button position matches the chosen skill.
        ShowSkillUpBtn(skillIndex);
    }

    private void ShowSkillConsume()
    {
        // Short of money shows the cost in red and switches the button text, for example 5000
        // needed with 3000 held shows a red 5000/3000.
        if (this.currentUpNeed > this.mMoney)
        {
            this.moneyLabel.text = UtilTools.StringBuilder(LabelTool.RedString(this.currentUpNeed.ToString()), "/", mMoney);
            this.skillUpBtnLabel.text = TextManager.GetUIString("UI210042");
        }
        else
        {
            this.moneyLabel.text = UtilTools.StringBuilder(LabelTool.GreenString(this.currentUpNeed.ToString()), "/", mMoney);
            this.skillUpBtnLabel.text = TextManager.GetUIString("UI210036");
        }
    }

    /// <summary>
    /// Senders are matched one by one in order; any sender not matched here is passed to the
    /// refinery panel.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == this.mbtnClose)
        {
            // Closing hands control back to the source view, restores the WanLing model and data,
            // stops auto refining, then destroys this panel.
            if (bl_pet_or_WanLing)
            {
                if (petPanel != null)
                {
                    this.petPanel.ShowMainUI();
                }
            }
            else
            {
                if (this.wanLingPanel != null)
                {
                    this.wanLingPanel.SetTreeModelVisable(true);
                    this.wanLingPanel.UpdateInfoFormPetTrainPanel();
                    this.wanLingPanel.CickPetShowClass.ResetModelData();
                }
            }
            if (mPetRefineryPanel != null)
            {
                mPetRefineryPanel.StopAutooRefinery();
            }
            GUIManager.DestroyView<PetTrainPanel>();
        }
        else if (sender == this.levelUpItemIcon.transform.parent.gameObject)//跳转到经验详细界面(最后一级经验特殊处理)
        {
            // At the highest level there is no next-level config, so the current level's item is
            // shown instead.
            PetLevelUp levelup = PetConfigManager.GetLevelInfoByIDAndLevel(this.petVo.petID, this.petVo.level + 1);
            if (levelup == null)
            {
                levelup = PetConfigManager.GetLevelInfoByIDAndLevel(this.petVo.petID, this.petVo.level);
            }
            ShowItemInfo(levelup.consumeItem);
        }
        else if (sender == this.starUpItemIcon.transform.parent.gameObject)//跳转到阶级详细界面
        {
            PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(this.petVo.petID, this.petVo.starLevel + 1);
            if (starInfo == null)
            {
                starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(this.petVo.petID, this.petVo.starLevel);
            }
            ShowItemInfo(starInfo.consumeItem);
        }
        else if (sender == this.starUpItemIcon2.transform.parent.gameObject)//跳转到阶级详细界面类型二
        {
            PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(this.petVo.petID, this.petVo.starLevel + 1);
            if (starInfo == null)
            {
                starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(this.petVo.petID, this.petVo.starLevel);
            }
            ShowItemInfo(starInfo.consumeItem2);
        }
        else if (sender == this.stepUpItemIcon.transform.parent.gameObject)//跳转到星级物品详细界面,有且仅有下一级是满星 如果满星且满级 显示自身最高级
        {
            PetStepsUp stepInfo = PetConfigManager.GetStepsInfoByIDAndStepsLevel(this.petVo.petID, this.petVo.stepLevel + 1);
            if (stepInfo == null)
            {
                stepInfo = PetConfigManager.GetStepsInfoByIDAndStepsLevel(this.petVo.petID, this.petVo.stepLevel);
            }
            ShowItemInfo(stepInfo.consumeItem);
        }
        else if (sender == this.btnLevelUp.gameObject)
        {
            // Each action button has a 0.5 second click cooldown; clicks inside it are ignored.
            if (!Instance.Get<ButtonCoolTimerManager>().Click(btnLevelUp.gameObject, buttonClickInterval))
                return;
            OnClickLevelUp();
        }
        else if (sender == this.btnStarUp.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(btnStarUp.gameObject, buttonClickInterval))
                return;
            OnClickStarUp();
        }
        else if (sender == this.btnStepUp.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(btnStepUp.gameObject, buttonClickInterval))
                return;
            OnClickStepUp();
        }
        else if (sender == skillUpBtn)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(skillUpBtn, buttonClickInterval))
                return;
            OnClickSkillUp();
        }else if (TenskillUpBtn == sender)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(TenskillUpBtn, buttonClickInterval))
                return;
            OnClickSkillUpTen();
        }else if (reStudyBtn == sender)
        { // 重学信息
            if (!Instance.Get<ButtonCoolTimerManager>().Click(reStudyBtn, buttonClickInterval))
                return;
            // Restudy opens the skill book panel with the pet and the selected skill index, once
            // only.
            PetSkillBookPanel.PetSendChangeSkillClass skillBookPanel = new PetSkillBookPanel.PetSendChangeSkillClass();
            skillBookPanel.mPetVo = petVo;
            skillBookPanel.selectIdx = curSelectSkill;
            if (!GUIManager.HasView<PetSkillBookPanel>())
            {
                GUIManager.ShowView<PetSkillBookPanel>(skillBookPanel);
            }
        }
        else if (sender == this.skill1Container)
        {
            // Each slot switches the right side to Skill and selects startIndex plus the slot's
            // offset.
            this.SetSkillInfoActive(RightShowType.Skill);
            ShowCurrentSkillInfo(this.startIndex);
        }
        else if (sender == this.skill2Container)
        {
            this.SetSkillInfoActive(RightShowType.Skill);
            ShowCurrentSkillInfo(this.startIndex + 1);
        }
        else if (sender == this.skill3Container)
        {
            this.SetSkillInfoActive(RightShowType.Skill);
            ShowCurrentSkillInfo(this.startIndex + 2);
        }
        else if (sender == this.skill4Container)
        {
            this.SetSkillInfoActive(RightShowType.Skill);
            ShowCurrentSkillInfo(this.startIndex + 3);
        }
        else if (sender == reLife_skill1Container)
        {
            this.SetSkillInfoActive(RightShowType.Skill);
            ShowCurrentSkillInfo(startIndex);
        }
        else if (sender == reLife_skill2Container)
        {
            this.SetSkillInfoActive(RightShowType.Skill);
            ShowCurrentSkillInfo(startIndex + 1);
        }
        else if (sender == reLife_skill3Container)
        {
            this.SetSkillInfoActive(RightShowType.Skill);
            ShowCurrentSkillInfo(startIndex + 2);
        }
        else if (sender == reLife_skill4Container)
        {
            this.SetSkillInfoActive(RightShowType.Skill);
            ShowCurrentSkillInfo(startIndex + 3);
        }
        else if (sender == reLife_skill5Container)
        {
            this.SetSkillInfoActive(RightShowType.Skill);
            ShowCurrentSkillInfo(startIndex + 4);
        }
        else if (sender == reLife_skill6Container)
        {
            this.SetSkillInfoActive(RightShowType.Skill);
            ShowCurrentSkillInfo(startIndex + 5);
        }
        else if (sender == this.buyPointsBtn)
        {
            this.OnBuySkillPoint();
        }else if (sender == objCloseRightInfo)
        {
            // The close area returns to Prop and stops auto refining.
            this.SetSkillInfoActive(RightShowType.Prop);
            mPetRefineryPanel.StopAutooRefinery();
        }else if (sender == m_TitleHelpBtn)
        {
            GUIManager.ShowView<HelpPanel>("PetReLife");
        }
        else if (sender == m_btn_lianHua)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(m_btn_lianHua, buttonClickInterval))
                return;
            // The refine button toggles between Refine and Prop.
            if (rightShowType != RightShowType.Refine)
            {
                SetSkillInfoActive(RightShowType.Refine);
            }else
            {
                SetSkillInfoActive(RightShowType.Prop);
            }
            mPetRefineryPanel.StopAutooRefinery();
        }
        else if (sender == btnRedStarUp.gameObject)
        {            
            ShowPetUpPanel(PetUpPanel.PetUpType.RedStar);
        }
        else
        {
            mPetRefineryPanel.OnClick(sender);
        } 
    }

    /// <summary>
    /// 升级
    /// </summary>
    private void OnClickLevelUp()
    {
        // Refuses with a message when PetDataManager reports the pet cannot level further.
        if (!PetDataManager.CheckLevelUpLevel(petVo))
        {
            PetTool.Alert(TextManager.GetUIString("UI210045"));
            return;
        }

        ShowPetUpPanel(PetUpPanel.PetUpType.Lv);
    }

    /// <summary>
    /// 升星
    /// </summary>
    private void OnClickStarUp()
    {
        // The star level before upgrading is the index of the star that will light next, so star 2
        // puts the later burst on starsList[2].
        oldStar = petVo.starLevel;
        ShowPetUpPanel(PetUpPanel.PetUpType.Star);
    }

    /// <summary>
    /// 升阶
    /// </summary>
    private void OnClickStepUp()
    {
        // Without a next step config the pet is at the highest step and only a message is shown.
        PetStepsUp stepInfo = PetConfigManager.GetStepsInfoByIDAndStepsLevel(this.petVo.petID, this.petVo.stepLevel + 1);
        if (stepInfo != null)
        {
            ShowPetUpPanel(PetUpPanel.PetUpType.Step);
        }
        else
        {
            //已入最高阶级
            PetTool.Alert(TextManager.GetUIString("UI210047"));
            return;
        }
    }

    /// <summary>
    /// Validates the selected skill's upgrade on the client before sending the request, stopping at
    /// the first failed check with a message or a link.
    /// </summary>
    private void OnClickSkillUp()
    {
        string skillId = string.Empty;

        // 洗练前后ID获取方式处理
        if (petVo.reLifeLv == 0)
        {
            skillId = petVo.skillArray[this.curSelectSkill];
            if (!this.petVo.skilllDic.ContainsKey(skillId))
                return;
        }else
        {
            if (curSelectSkill >= petVo.skillIndexDic.Count)
            {
                return;
            }
            skillId = petVo.skillIndexDic[curSelectSkill];
        }

        if (petVo.reLifeLv == 0)
        {
            // Old pets are checked in order: maximum level, step cap, skill points, money, then
            // required step.
            PetSkillUp skillUp = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillId, this.petVo.skilllDic[skillId] + 1);
            if (skillUp == null)
            {
                PetTool.Alert(TextManager.GetUIString("UI210080"));
                return;
            }
            PetStepsUp petStep = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petVo.petID, petVo.stepLevel);
            //阶级不够
            if ((this.petVo.skilllDic[skillId] + 1) > petStep.maxSL)
            {
                PetTool.Alert(TextManager.GetUIString("UI210075"));
                return;
            }

            if (skillUp.consumePV > this.skillPoints)
            {//这里经验值不做自动计算。
                PetTool.Alert(TextManager.GetUIString("UI210076"));
                return;
            }

            if (skillUp.consumeMN > mMoney)
            {
                PetTool.Alert(TextManager.GetUIString("UI210077"));

                // Short of money opens a link tip for getting copper; without a link configured
                // only a message shows.
                LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(1, "CapitalCopper");
                if (link == null)
                {
                    PetTool.Alert(TextManager.GetUIString("UI210110"));
                    return;

                }
                LinkTipPanel.Show(link, this.skillUpBtn.transform.position, "PetTrainPanel,PetPanel", true);
                return;
            }

            if (skillUp.needStepLevel > petVo.stepLevel)
            {// 满级判断
                PetTool.Alert(string.Format(TextManager.GetUIString("UI210086"), skillUp.needStepLevel));
                return;
            }
        }else
        {
            // Reborn pets are checked for maximum level, then held books for master-work skills,
            // then the required step.
            RelifeSkillUpInfo skillUp = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillId, petVo.skilllDic[skillId] + 1);
            if (skillUp == null)
            {
                PetTool.Alert(TextManager.GetUIString("UI210080"));
                return;
            }else
            {   // 洗练后的升级的特殊处理判断
                string itemId = skillUp.reLifeSkillBookId;
                int needCount = skillUp.reLifeSkillBookConsume;
                int hasCount = PackageDataManager.Instance.GetItemCountByItemId(itemId);
                int needStarLv = skillUp.reLifeStepNeedLv;

                if (skillUp.petType == SKILL_TYPE_MASTER_WORK && needCount > hasCount)
                {
                    LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(1, itemId);
                    if (link == null)
                    {
                        PetTool.Alert(TextManager.GetUIString("UI210110"));
                        return;
                    }
                    LinkTipPanel.Show(link, this.skillUpBtn.transform.position, "PetTrainPanel,PetPanel", true);
                    return;
                }

                if (needStarLv > petVo.stepLevel)
                {
                    //满级判断
                    PetTool.Alert(TextManager.GetUIString("UI210075"));
                    return;
                }
            }
        }

        // Old and reborn upgrades use different message headers; the last argument 0 here is what
        // separates a single upgrade from the ten-times request.
        if (petVo.reLifeLv == 0)
        { // 洗练前使用
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 5, petVo.uniqueID, skillId,0);
        }else
        { // 洗练后
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_REBIRTH, 3, petVo.uniqueID, skillId);
        }
    }

    /// <summary>
    /// Runs the same checks as the old-pet path of OnClickSkillUp, then sends the request with last
    /// argument 1.
    /// </summary>
    private void OnClickSkillUpTen()
    {
        string skillId = string.Empty;
        if (petVo.reLifeLv == 0)
        {
            skillId = petVo.skillArray[this.curSelectSkill];
            if (!this.petVo.skilllDic.ContainsKey(skillId))
                return;
        }else
        {
            if (curSelectSkill >= petVo.skillIndexDic.Count)
            {
                return;
            }
            skillId = petVo.skillIndexDic[curSelectSkill];

        }

        PetSkillUp skillUp = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillId, this.petVo.skilllDic[skillId] + 1);
        if (skillUp == null)
        {
            PetTool.Alert(TextManager.GetUIString("UI210080"));
            return;
        }
        PetStepsUp petStep = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petVo.petID, petVo.stepLevel);
        //阶级不够
        if ((this.petVo.skilllDic[skillId] + 1) > petStep.maxSL)
        {
            PetTool.Alert(TextManager.GetUIString("UI210075"));
            return;
        }

        if (skillUp.consumePV > this.skillPoints)
        {//这里经验值不做自动计算。
            PetTool.Alert(TextManager.GetUIString("UI210076"));
            return;
        }

        if (skillUp.consumeMN > mMoney)
        {
            PetTool.Alert(TextManager.GetUIString("UI210077"));

            LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(1, "CapitalCopper");
            if (link == null)
            {
                PetTool.Alert(TextManager.GetUIString("UI210110"));
                return;

            }
            LinkTipPanel.Show(link, this.skillUpBtn.transform.position, "PetTrainPanel,PetPanel", true);
            return;
        }

        if (skillUp.needStepLevel > petVo.stepLevel)
        {
            //满级判断
            PetTool.Alert(string.Format(TextManager.GetUIString("UI210086"), skillUp.needStepLevel));
            return;
        }

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 5, petVo.uniqueID, skillId, 1);
    }

    /// <summary>
    /// Builds a purchase prompt from the VIP daily limit and the point price for the role's VIP
    /// level.
    /// </summary>
    private void OnBuySkillPoint()
    {
        CRoleObject clientPlayer = ObjectManager.mRole;
        VIPRightInfo vipBuyCountInfo = this.mVIPRightDataManager.GetVIPRightInfoByID("buy_pet_skillpoint_times");
        String buyCount = string.Empty;
        if (vipBuyCountInfo != null)
        {
            string[] rightValues = UtilTools.Split(vipBuyCountInfo.ValueArray, ',');

            // VIP 0 with a first limit of 0 cannot buy at all.
            if (clientPlayer.VipLevel == 0 && UtilTools.IntParse(rightValues[0], 0) == 0)
            {
                PetTool.Alert(TextManager.GetUIString("UI210091"));
                return;
            }

            if (rightValues.Length > clientPlayer.VipLevel)
            {
                buyCount = rightValues[clientPlayer.VipLevel];
            }
            else
            {
                buyCount = rightValues[rightValues.Length - 1];
            }
        }
        else
        {
            LogSystem.Log("vip config Error，not Found Current Vip Level Info");
        }
        SkillPointsInfo skillPointInfo = PetConfigManager.GetSkillPointInfoByVipLevel(clientPlayer.VipLevel);
        if (skillPointInfo != null)
        {
            // Remaining purchases are the limit minus today's count, so a limit of 5 with 2 bought
            // shows 3; commas in the text become line breaks.
            string contentMsg = string.Format(TextManager.GetUIString("UI210089"), skillPointInfo.price, skillPointInfo.buyCount, UtilTools.IntParse(buyCount, 0) - this.buyPointTime, buyCount);
            contentMsg = contentMsg.Replace(',', '\n');
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.style = PromptType.Style.CANCEL;
            prompt.layer = 3;
            prompt.title = string.Empty;
            long currentGold_Ingot = Instance.Get<MoneyData>().MIngot;
            // With enough ingots confirming buys; otherwise the prompt leads to the shop.
            if (currentGold_Ingot >= skillPointInfo.price)
            {//元宝足够，弹出购买元宝提示
                prompt.callback_ok = BuySkillPointConfirm;
            }
            else
            {//元宝不够，确认进入充值界面
                prompt.callback_ok = ConfirmQuit;
                contentMsg = TextManager.GetUIString("UIpay000022");
            }
            prompt.content = contentMsg;
            GUIManager.ShowView<SystemPrompt>(prompt);
        }
        else
        {
            LogSystem.Log("Pet_Skill_Point config error，not found current viplevel info");
        }
    }

    /// <summary>
    /// Checks again on confirm, using mYuanBao from the capital record and today's count.
    /// </summary>
    private void BuySkillPointConfirm(PromptType data)
    {
        CRoleObject clientPlayer = ObjectManager.mRole;
        VIPRightInfo vipBuyCountInfo = this.mVIPRightDataManager.GetVIPRightInfoByID("buy_pet_skillpoint_times");
        int buyCount = 0;
        if (vipBuyCountInfo != null)
        {
            string[] rightValues= UtilTools.Split(vipBuyCountInfo.ValueArray, ',');

            if (rightValues.Length > clientPlayer.VipLevel)
            {
                buyCount = UtilTools.IntParse(rightValues[clientPlayer.VipLevel], 0);
            }
            else
            {
                buyCount = UtilTools.IntParse(rightValues[rightValues.Length - 1], 0);
            }
        }
        else
        {
            LogSystem.Log("vip config errro，not found current viplevel info");
            return;
        }
        SkillPointsInfo skillPointInfo = PetConfigManager.GetSkillPointInfoByVipLevel(clientPlayer.VipLevel);
        if (skillPointInfo != null)
        {
            if (this.mYuanBao < skillPointInfo.price)
            {
                PetTool.Alert(TextManager.GetUIString("Guild002"));
                return;
            }
        }
        // Refuses when one more purchase would pass the limit; a limit of 5 with 5 bought gives 5
        // less than 6.
        if (buyCount < (this.buyPointTime + 1))
        {
            PetTool.Alert(TextManager.GetUIString("UI210106"));
            return;
        }
        // Sends the purchase as pet custom message 11.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 11);
    }

    private void ConfirmQuit(PromptType data)
    {
        // Opens the shop only when it is not already open.
        if (!GUIManager.HasView<ShopUIPanel>())
        {
            GUIManager.ShowView<ShopUIPanel>();
        }
    }

    private void PopLinkPanel(string itemID, Vector3 clickPos)
    {
        // Shows a link tip for the item, or a message when no link is configured.
        LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(1, itemID);
        if (link == null)
        {
            PetTool.Alert(TextManager.GetUIString("UI210110"));
            return;
        }
        LinkTipPanel.Show(link, clickPos, "PetTrainPanel,PetPanel", true);
    }
    /// <summary>
    /// 显示物品信息
    /// </summary>
    /// <param name="itemID"></param>
    private void ShowItemInfo(string itemID)
    {
        // Registers a creation hook before showing, so the item tip panel created next has
        // bHideModel set to false.
        GUIManager.CallCreateViewFunc<ItemTipPanel>(OnCallCreateViewFunc);
        PackItemInfo pii = new PackItemInfo();
        ItemInfo item = ItemManager.GetItemInfo(itemID);

        pii.itemId = itemID;
        pii.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, item.strPhoto);
        pii.quality = item.iColorLevel;
        GUIManager.ShowView<ItemTipPanel>(pii);
    }
    private void OnCallCreateViewFunc(IView pView, params object[] args)
    {
        ItemTipPanel view = pView as ItemTipPanel;
        if (view != null)
        {
            view.bHideModel = false;
        }
    }

    /// <summary>
    /// Pet消息回调方法
    /// </summary>
    private void OnPetMessageCallback(SysUtils.VarList args)
    {
        // The operation code is at index 2; success codes play effects and failure codes show
        // alerts.
        int operType = args.GetInt(2);
        if (operType == 2)
        {//升级
             
        }
        else if (operType == 5)
        {//升级自动学习
            BlingEffect();
        }
        else if (operType == 8)
        {//升星
            // A star upgrade flashes the attributes and bursts at the star index saved in
            // OnClickStarUp.
            BlingEffect();
            ShowShineStarEffect();
        }
        else if (operType == 12)
        {//升阶
            BlingEffect();
        }
        else if (operType == 3)
        {//升星
            PetTool.Alert(TextManager.GetUIString("UI210043"));
        }
        else if (operType == 4)
        {//升级已满级
            PetTool.Alert(TextManager.GetUIString("UI210045"));
        }
        else if (operType == 6)
        {//技能升级
            PetTool.Alert(TextManager.GetUIString("UI210049"));
        }
        else if (operType == 7)
        {//经验不够
            PetTool.Alert(TextManager.GetUIString("UI210050"));
        }
        else if (operType == 9)
        {//技能升级满级
            PetTool.Alert(TextManager.GetUIString("UI210051"));
        }
        else if (operType == 11)
        {//金钱不够
            PetTool.Alert(TextManager.GetUIString("UI210052"));
        }
        else if (operType == 10)
        {//技能点不够
            PetTool.Alert(TextManager.GetUIString("UI210053"));
        }
        else if (operType == 23)
        {
            LogSystem.Log("buy pet skill points fail");
        }
        else if (operType == 24)
        {
            PetTool.Alert(TextManager.GetUIString("UI210107"));
        }
        else if (operType == 16)
        {
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_002);
        }else if (operType == 28)
        { // 洗练
            BlingEffect();
        }else if (operType == 29)
        {
            PetTool.Alert(TextManager.GetUIString("uiPetRelife_redUpFail"));
        }
    }

    /// <summary>
    /// 闪烁动画
    /// </summary>
    private void BlingEffect()
    {
        // Flashes each attribute label that has a LabelBlingEffect; labels without one are
        // skipped.
        LabelBlingEffect blingEffect = attackLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = hitLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = critLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = attackStringLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = hitStringLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = critStringLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = strStringLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = dexStringLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = staStringLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = intStringLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = strLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = dexLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = staLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = intLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = foreverProp1Label.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = foreverProp2Label.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = foreverProp1StringLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }

        blingEffect = foreverProp2StringLabel.GetComponent<LabelBlingEffect>();
        if (blingEffect != null)
        {
            blingEffect.PlayEffect();
        }
    }

    private void ShowShineStarEffect()
    {
        // The burst is parented to starsList[oldStar] and pushed 100 units back on z; when oldStar
        // is outside the list it is created but not parented.
        ResourceManager.LoadAsset(ResourceDefine.UIEffectPath + "chongwu_star_boom_1", delegate(VarStore args)
        {
            UnityEngine.Object effectObject = args[0] as UnityEngine.Object;
            GameObject go = CacheObjects.Instantiate(effectObject) as GameObject;

            if (oldStar < starsList.Count)
            {
                go.transform.parent = starsList[oldStar].transform;
                go.transform.localPosition = Vector3.back * 100;
                AdaptiveRenderQueue arq = go.GetComponent<AdaptiveRenderQueue>();
                if (arq == null)
                {
                    arq = go.AddComponent<AdaptiveRenderQueue>();
                }else {
                    arq.RefreshRenderer ();
                }
            }

            ResourceManager.UnloadAsset(args);
        });
    }

    private void ShowShineRedStarEffect()
    {
        ResourceManager.LoadAsset(ResourceDefine.UIEffectPath + "chongwu_star_boom_1", delegate (VarStore args)
        {
            UnityEngine.Object effectObject = args[0] as UnityEngine.Object;
            GameObject go = CacheObjects.Instantiate(effectObject) as GameObject;

            // Same burst for the red star, which also requires a non-negative index.
            if (oldRedStar >= 0 && oldRedStar < starsList.Count)
            {
                go.transform.parent = starsList[oldRedStar].transform;
                go.transform.localPosition = Vector3.back * 100;
                AdaptiveRenderQueue arq = go.GetComponent<AdaptiveRenderQueue>();
                if (arq == null)
                {
                    arq = go.AddComponent<AdaptiveRenderQueue>();
                }
                else
                {
                    arq.RefreshRenderer();
                }
            }

            ResourceManager.UnloadAsset(args);
        });
    }

    /// <summary>
    /// The effect sits at the model's x and y origin with twice the model's z, so z -5 gives -10,
    /// scaled by 100.
    /// </summary>
    private void PlayLevelUpEffect()
    {
        ResourceManager.LoadAsset(ResourceDefine.UIEffectPath + "pet_down_1", delegate (VarStore args)
        {
            UnityEngine.Object effectObject = args[0] as UnityEngine.Object;
            GameObject go = CacheObjects.Instantiate(effectObject) as GameObject;
            go.transform.parent = modelParent.transform;
            Vector3 modelPos = model.transform.localPosition;
            modelPos.x = 0;
            modelPos.y = 0;
            modelPos.z = modelPos.z * 2;
            go.transform.localPosition = modelPos;
            go.transform.localScale = Vector3.one * 100;
            AdaptiveRenderQueue arq = go.GetComponent<AdaptiveRenderQueue>();
            if (arq == null)
            {
                arq = go.AddComponent<AdaptiveRenderQueue>();
            }
            else
            {
                arq.RefreshRenderer();
            }
            ResourceManager.UnloadAsset(args);
        });
    }

    /// <summary>
    /// Same placement as the level effect with scale 300.
    /// </summary>
    private void PlayStepUpEffect()
    {
        ResourceManager.LoadAsset(ResourceDefine.UIEffectPath + "pet_down_2", delegate (VarStore args)
        {
            UnityEngine.Object effectObject = args[0] as UnityEngine.Object;
            GameObject go = CacheObjects.Instantiate(effectObject) as GameObject;
            go.transform.parent = modelParent.transform;
            Vector3 modelPos = model.transform.localPosition;
            modelPos.x = 0;
            modelPos.y = 0;
            modelPos.z = modelPos.z * 2;
            go.transform.localPosition = modelPos;
            go.transform.localScale = Vector3.one * 300;
            AdaptiveRenderQueue arq = go.GetComponent<AdaptiveRenderQueue>();
            if (arq == null)
            {
                arq = go.AddComponent<AdaptiveRenderQueue>();
            }
            else
            {
                arq.RefreshRenderer();
            }
            ResourceManager.UnloadAsset(args);
        });
    }

    /// <summary>
    /// 显示百分比信息
    /// </summary>
    /// <param name="hasCount"></param>
    /// <param name="needCount"></param>
    private void ShowPercent(int hasCount, int needCount)
    {
        // The bar fills held over needed, so 3 of 4 is 0.75; a zero need shows an empty bar.
        string percentage = UtilTools.StringBuilder(hasCount, "/", needCount);
        mSlider.value = needCount != 0 ? (float)hasCount / needCount : 0f;
        mPercent.text = percentage;
    }

    /// <summary>
    /// 弹出升级窗口Panel
    /// </summary>
    /// <param name="showType"></param>
    private void ShowPetUpPanel(PetUpPanel.PetUpType showType)
    {
        // Opens the upgrade panel only if no instance is open.
        if (!GUIManager.HasView<PetUpPanel>())
        {
            GUIManager.ShowView<PetUpPanel>(showType);
        }
    }
    #endregion

    /// <summary>
    /// 获取当前宠物的Vo
    /// </summary>
    /// <returns></returns>
    public PetInfoVo PetTrainPetVo
    {
        // Exposes the pet being trained so other panels can read it.
        get { return this.petVo; }
    }

    /// <summary>
    /// 模型添加时的Z 
    /// </summary>
    private static float MODEL_Z = -10f;

    /// <summary>
    /// Tween优化面板大小
    /// </summary>
    private float refineRightPart_LeftX = -175.21f;
    /// <summary>
    /// Tween优化面板大小
    /// </summary>
    private float refineRightPart_RightX = 262f;
    /// <summary>
    /// 技能详情按钮坐标
    /// </summary>
    private float skillUpBtnOldX = -300;
    /// <summary>
    /// 技能详情按钮坐标
    /// </summary>
    private float skillUpBtnNewX = -200;
    /// <summary>
    /// 技能详情面板缓动起点X
    /// </summary>
    private float skillRightPartLeftX = 60.6f;
    /// <summary>
    /// 技能详情面板缓动终点X
    /// </summary>
    private float skillRightPartRightX = 464.3f;

    //右侧显示类型
    private RightShowType rightShowType = RightShowType.Prop;

    /// <summary>
    /// 是否是第一次进入这个界面
    /// </summary>
    private bool isFirstTimeOpen = true;

    /// <summary>
    /// Names of the delay timers started by the skill panel slides; DestroyTweenTimermanager clears
    /// them all.
    /// </summary>
    private string mSkillRightInfoHide_1 = "SkillRightInfoHide_1";
    private string mSkillRightInfoHide_2 = "SkillRightInfoHide_2";
    private string mSkillRightInfoHide_3 = "SkillRightInfoHide_3";
    private string mSkillRightInfoHide_4 = "SkillRightInfoHide_4";
    private string mSkillRightInfoHide_5 = "SkillRightInfoHide_5";

    /// <summary>
    /// Delay timer names for the refinery panel slides.
    /// </summary>
    private string mRefineRightInfoHide_1 = "reFineRightInfoHide_1";
    private string mRefineRightInfoHide_2 = "reFineRightInfoHide_2";

    private float tweenTime = .5f;

    /// <summary>
    /// 红星图片名
    /// </summary>
    private string hongxingName = "hongxing";

    #region IdleAction
    /// <summary>
    /// Repeat timer driving IdleAction; OnPetModeComplete destroys it before the idle setup
    /// restarts it.
    /// </summary>
    private string PetIdleTimer = "PetIdleTimer";
    /// <summary>
    /// Interval passed to the idle repeat timer.
    /// </summary>
    private int idleInterval = 10;
    #endregion

}
