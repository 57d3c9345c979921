using System;

/// <summary>
/// LegendGodTool工具类
/// </summary>
public class LegendGodTool
{

    /// <summary>
    /// Viewport ids for the two deity screens. Other code refers to them by number, so keep these
    /// values fixed.
    /// </summary>
    public const int VIEWPORT_LEGEND_GOD_BOX = 22;//传奇神灵,神选卡界面
    public const int VIEWPORT_LEGEND_GOD_SKILL_BOX = 23;//传奇神灵,神技选择界面

    /// <summary>
    /// Property names queried on game objects. prop_lv is also used to read the player's level in
    /// the upgrade panel.
    /// </summary>
    public const String prop_id = "Config";
    public const String prop_uid = "UniqueID";
    public const String prop_lv = "Level";
    public const String prop_step = "Order";
    public const String prop_Relation = "Privity";
    public const String prop_Ability = "Ability";
    public const String prop_ChooseSkill = "ChooseSkill";
    public const String prop_Work = "Work";
    public const String prop_QuenchingTime = "QuenchingTime";

    /// <summary>
    /// Prefix for matrix description text keys. The full key is this prefix followed by a suffix.
    /// </summary>
    public const String matrixPropDesPrefixStr = "UI_FengShen_MatrixDes_";

    /// <summary>
    /// Display state of a deity model. Values start at 0 and increase in declaration order.
    /// </summary>
    public  enum ModelNowState{
		BeforeAct = 0,   		// 激活前-显示未激活状态.
		BeforeChange_NoCD,  	// 属性前,激活后和非变身状态   黑白色
		BeforeChange_HasCD,    	// 属性变身前,cd状态 
		NowChange,          	// 属性变身后
    }
    
  	/// <summary>
  	/// 传奇神灵消息
  	/// </summary>
  	public enum LegendGodMsg
  	{
  		LEGEND_GOD_ACTIVATE = 1,		//传奇激活
  		LEGEND_GOD_LEVEL_UP = 2,		//传奇升级
  		LEGEND_GOD_ORDER_UP = 3,		//传奇进阶
  		LEGEND_GOD_ADD_PRIVITY = 4,		//传奇增加羁绊
  		LEGEND_GOD_MATRIX_UP = 5,		//传奇矩阵升级  出战状态下升级
  		LEGEND_GOD_MATRIX_DOWN = 6,		//传奇重置矩阵  出战状态下更改神选卡
  		LEGEND_GOD_CHOOSE_SKILL = 7,		//传奇选择战技
  		LEGEND_GOD_SKILL_BOX = 8,		//传奇战斗击打抽取战技
  		LEGEND_GOD_MATRIX_RECORD = 9,	//矩阵记忆
  		LEGEND_GOD_CLEAR_CD = 10,		//传奇清除CD
  		LEGEND_GOD_QUENCHING = 11,		//传奇神灵淬炼
  		LEGEND_GOD_QUENCHING_FEED = 12,	//传奇神灵投喂
  		LEGEND_GOD_QUENCHING_LOOK = 13,	//传奇神灵预览
  		LEGEND_GOD_QUENCHING_SAVE = 14,	//传奇神灵保存
  		LEGEND_GOD_QUENCHING_CUSTOMIZE = 15,  //传奇神灵铸造
  	}

  	/// <summary>
  	/// 提取投喂结果
  	/// </summary>
	public enum LegendGodExtract_FeedResult
	{
		LEGEND_QUENCHING_FEED_SUCCESS = 0,		//成功
		LEGEND_QUENCHING_FEED_FAILED = 1,		//失败
	}

    /// <summary>
    /// 传奇神灵战斗消息
    /// </summary>
    public enum LegendGodFightMsg
    {
        legend_god_fight = 1,				//选择出战神灵
        legned_god_reset = 2,				//一键卸装		
        LEGEND_GOD_EXCHANGE = 3,			//交换神选卡
    }

    /// <summary>
    /// A property name paired with its numeric value.
    /// </summary>
    public class PropInfo
    {
        public string mName;
        public float mValue;
    }
    
};
