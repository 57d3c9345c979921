/// <summary>
/// Holds the integer subtype codes for quest messages. The first group goes from client to server:
/// TaskLogic and TaskRecord pass TASK_SWITCH_SCENE, TASK_SCENE, TASK_COMPLETE, SUBMIT and
/// CLIENT_QUEST_SUB_TRANSFORM_REQ as the second argument of GameCommand.SendCustom under
/// CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG. The second group names codes that come back from the
/// server.
/// </summary>
class TASK_CLIENT_SECOND
{
    /*领取任务*/
    public const int ACCEPT = 1;
    /*更新查看者信息*/
    public const int UPDATE = 2;
    /*递交任务*/
    public const int SUBMIT = 3;
    /*任务重新计数型任务*/
    public const int RESETSTAR = 4;
    /*重新刷新*/
    public const int REFRESH = 5;
    public const int CLIENT_QUEST_SUB_BUY_ACTIVITY = 6;
    /*完成任务*/
    public const int COMPLETETASK = 7;
    public const int TASK_COMPLETE = 13;//对话完成一步;
    public const int TASK_GATHER = 14; //通知开始采集
    public const int TASK_USEITEM = 15; // 通知使用道具
    public const int CLIENT_QUEST_SUB_REPEAT_COUNTDOWN = 16; // 通知重制计数赏金任务
    public const int TASK_SCENE = 17;// 进入场景
    public const int TASK_SWITCH_SCENE = 18;// 切换场景
    public const int TASK_CG_COMPLETE = 20; // CG完成
    public const int CLIENT_QUEST_SUB_AUTO_WALK = 21;//客户端通知开始寻路
    /// <summary>
    /// Numbered 19, between TASK_SWITCH_SCENE and TASK_CG_COMPLETE, although it is declared after
    /// both.
    /// </summary>
    public const int TASK_MOVED = 19;
    public const int CLIENT_QUEST_SUB_PAY_EXECOUNT = 22;//Cient->Server, 任务报恩跑环
    public const int CLIENT_QUEST_SUB_NATIONTASK_INFO_REQ = 23;//Cient->Server,战场任务信息请求
    public const int CLIENT_QUEST_SUB_DETAIL_INFO_REQ = 24;//Cient->Server,战场任务信息请求任务的详细信息
    public const int CLIENT_QUEST_SUB_TRANSFORM_REQ = 25;//变身

    //接收服务器部分
    /*更新任务列表*/
    public const int TASK_RECIVE_SIDE = 11;
    /*更新任务后的显示*/
    public const int TASK_RECIVE_TRAILS = 12;
    /// <summary>
    /// Receive codes reuse the values of send codes (2 is both UPDATE and TASK_RECIVE_PLAY), so a
    /// value only has meaning together with its direction.
    /// </summary>
    public const int TASK_RECIVE_PLAY = 2; //寻点任务
    public const int TASK_RECIVE_CG = 3; // 执行CG播放
    public const int TASK_RECIVE_AUTO = 4;
    public const int TASK_RECIVE_ARROW = 5; // 执行箭头
    //重置计数赏金任务
    public const int SERVER_QUEST_SUB_REPEAT_COUNTDOWN = 6;
    public const int TASK_RECIVE_ARROW_END = 7;
    public const int SERVER_QUEST_SUB_NATION_INFO = 8;
    //服务端在完成对话的时候常出现一些对话，这些对话由后端随即控制进行
    public const int SERVER_QUEST_SUB_SHOW_TALK = 9;
    public const int SERVER_QUEST_SUB_DETAIL_INFO = 10;
}
