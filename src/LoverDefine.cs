using UnityEngine;

public class LoverDefine {


    #region 婚礼类型
    
    /// <summary>
    /// The values match the types argument that OnReciveHoldWedding takes from the server and
    /// echoes back.
    /// </summary>
    public enum WeddingType
    {
        WEDDING_TYPE_NORMAL    = 0,      //普通婚礼
        WEDDING_TYPE_TOP_GRADE = 1,      //高级婚礼
    }
    #endregion
    //婚礼阶段
    public enum WeddingStage
    {
        WEDDING_STAGE_NONE    = 0,      //没婚礼
        WEDDING_STAGE_READY   = 1,      //准备中
        WEDDING_STAGE_PARADE  = 2,      //游行中
        WEDDING_STAGE_RITE    = 3,      //仪式中
    }


        

    /// <summary>
    /// 提升类型 (0:拒绝提升，1:同意提升)
    /// </summary>
    public enum UpgradeType
    {
        Refuse = 0,
        Agree  = 1,
    }
    
    /// <summary>
    /// 客户端消息枚举类别
    /// </summary>
    public enum LoverClinetMsg
    {
        CS_LOVER_HOLD_WEDDING_REQUEST 	= 0,	//申请举办婚礼请求 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：CS_LOVER_HOLD_WEDDING_REQUEST
        CS_LOVER_HOLD_WEDDING_RESPOND 	= 1,	//申请举办婚礼回应 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：CS_LOVER_HOLD_WEDDING_RESPOND
        CS_LOVER_BREAK_LOVER 			= 2,	//分手 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：CS_LOVER_BREAK_LOVER
        CS_LOVER_UP_LOVER_LEVEL_REQUEST = 3,	//提升亲密度等级请求（女方发起申请） 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：CS_LOVER_UP_LOVER_LEVEL_REQUEST
        CS_LOVER_UP_LOVER_LEVEL_RESPOND = 4,	//提升亲密度等级回复（男方操作） 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：CS_LOVER_UP_LOVER_LEVEL_RESPOND
        CS_LOVER_USE_LOVER_BUFF         = 5,	//使用Buff 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：CS_LOVER_USE_LOVER_BUFF
        CS_LOVER_TRANS_LOVER	= 6, 			//传送去对方身边 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：CS_LOVER_TRANS_LOVER
        CS_LOVER_SEND_RED_BAG_TO_LOVER	=7,		//给另一半发红包 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：CS_LOVER_SEND_RED_BAG_TO_LOVER
        CS_LOVER_PLAYER_INFO   = 9,     //超链接查看情侣信息
        
    }
    
    /// <summary>
    /// 服务器消息枚举类别
    /// </summary>
    public enum LoverServerMsg
    {
        SC_LOVER_HOLD_WEDDING			   = 0,//对男方举办婚礼 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：SC_LOVER_HOLD_WEDDING
        SC_LOVER_BREAK_LOVER_RESULT        = 1,//告诉AI系统玩家分手 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：SC_LOVER_BREAK_LOVER_RESULT
        SC_LOVER_UP_LOVER_LEVEL            = 3,//提升亲密度到下一级 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：SC_LOVER_UP_LOVER_LEVEL
        SC_LOVER_UP_LOVER_LEVEL_RESLUT     = 4,//提升亲密度到下一结果 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：SC_LOVER_UP_LOVER_LEVEL_RESLUT
        SC_LOVER_USE_LOVER_BUFF_RESULT 	   = 5,//使用Buff结果 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：SC_LOVER_USE_LOVER_BUFF_RESULT
        SC_LOVER_TRANS_LOVER_RESULT 	   = 6,//传送去对方身边 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：SC_LOVER_TRANS_LOVER_RESULT
        SC_LOVER_WEDDING_STAGE             = 7,//婚礼广播 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：SC_LOVER_WEDDING_STAGE
        SC_LOVER_PLAY_WEDDING_CG           = 9,//扔CG动画 消息类别：CLIENT_CUSTOMMSG_LOVER，子分类：SC_LOVER_PLAY_WEDDING_CG
        SC_LOVER_PLAYER_INFO               = 10,//超链接
    }
    
    /// <summary>
    /// 情侣事件类别 (0-婚恋任务产生的事件，1-婚恋彩蛋产生的事件)
    /// </summary>
    public enum LoverEventType
    {
    	LOVER_EVENT_TYPE_TASK = 0,	// 婚恋任务产生的事件
    	LOVER_EVENT_TYPE_GIFT = 1,	// 婚恋彩蛋产生的事件
    	
    }
    //---------------公用-----------
	public enum AgreeOrRefuse
	{
        Refuse = 0,
		Agree = 1,
	}
    //--------------end---------------

    /// <summary>
    /// 情侣消息名称
    /// </summary>
    public const string LOVER_NAME = "LoverName";

    //情侣亲密度
    public const string LOVER_VALUE = "LoverValue";

    //情侣亲密度BUFF时间
    public const string LOVER_BUFF_TIME = "LoverBuffTime";

    //情侣等级
    public const string LOVER_LEVEL = "LoverLevel";

    //情侣传送次数
    public const string LOVER_TRANS_TIMES = "LoverTransTimes";
}
