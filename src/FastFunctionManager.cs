/*
 * Keeps a static table of quick-function states keyed by FunctionType and notifies subscribers
 * whenever a state is set. A state is -1 for hidden, 0 for shown, or an absolute deadline in
 * seconds for a timed function, which GetFunctionActive turns back into time left. Init clears
 * both the table and every subscriber.
 */
using UnityEngine;
using System;

public class FastFunctionManager
{
    // What SetFunctionOpenOrClose keeps for a function: -1 hidden, 0 shown (a positive value is a
    // count-down in seconds).
    public enum FunctionState
    {
        NULL = -1,
        OPEN = 0,
    }

    public enum FunctionType
    {     
        COMPENSATION = 0,//补偿功能 活动 装备。。。
        TEAM,//组队功能
        HELP, //求助信号
        LEADER,//我要帮派老大
        IMPEACH,//我要岚王
        DINNER,//盛会
        GUILD, //帮派战
        TRANSPORT,//运镖
        GIFT,//七天礼包
        KINGWELFARE,//国王福利
        CROSSFIGHT_APPLY,//跨服3v3报名
        CROSSFIGHT_ENTER,//跨服3v3进入
        TEAM_TREASURY_SEEKING,//招募队员
        BLACKSTORE,//黑市商店
        GUILDHELP,//帮派求助
        FIRWWORKS,//烟花
        NATIONALACTIVITY,//国家日常活动
        HELPFRIENDS,//宾客求助
        TEACHERLIST,//师傅列表
        PUPILLIST,//弟子列表
        TEACHER_PUPIL_TASK,//师徒任务
        Distribute_Car,//护送
        HIJACK_HELP,//打劫救援小车
        ManorWar,//庄园战
        CVCMate,//阵营战组队 找队友
        CVCEnter,//阵营战进入
        MapMatch,//自由经验赛
        MapMatchEnter,//勇者之塔buff
        OneOnOneMatch,//1v1匹配
        OneOnOneEnter,//1v1进入
        CrossServerMatch,//跨服匹配(自由)
        CrossServerEnter,//跨服进入
        BossComing,//神魔入侵来袭
        LeagueWarApply,//军团战——报名
        LeagueWarReady,//军团战——备战
        LeagueWarMatch,//军团战——战斗中 
        CrossServerFightReady,//跨服3v3称号赛
        CrossServerFightMatch,//跨服1v2匹配中，视为战斗中
    }

    /// <summary>
    /// Key is the FunctionType as an int; value is the stored state or deadline.
    /// </summary>
    private static DictionaryEx<int, long> FunctionList = new DictionaryEx<int, long>();    //存储数据
    private static UserDelegate functionPromptCallBack = new UserDelegate();

    public static void Init()
    {
        functionPromptCallBack.ClearCalls();
        FunctionList.Clear();
    }

    /// <summary>
    /// 接口提示回调
    /// </summary>
    public static void AddFunctionPromptCallback(UserDelegate.OnCallBack callback)
    {
        if (callback != null)
        {
            int count = FunctionList.Count;
            for (int i = 0; i < count; i++)//先从缓存中取值
            {
                // A new subscriber first receives every stored state, so it does not miss
                // functions set before it subscribed. This replay passes the key as an int, while
                // later notifications pass the FunctionType.
                callback(FunctionList.GetKey(i), FunctionList[FunctionList.GetKey(i)]);
            }
            if (functionPromptCallBack == null)
            {
                functionPromptCallBack = new UserDelegate();
            }
            functionPromptCallBack.AppendCalls(callback);
        }
    }

    /// <summary>
    /// 移除接口提示回调
    /// </summary>
    public static void RemoveFunctionPromptCallback(UserDelegate.OnCallBack callback)
    {
        if (callback != null && functionPromptCallBack != null)
        {
            functionPromptCallBack.RemoveCalls(callback);
        }
    }

    public static void SetFunctionOpenOrClose(FunctionType type, int result = 0)
    {
        int seqid = (int)type;
        #region 计时功能
        if (result > 0)
        {
            TimeSpan t = new TimeSpan(DateTime.Now.Ticks);
            // A timed value is stored as a deadline: result 30 at time T stores T + 30, counted in
            // whole seconds of DateTime.Now ticks.
            FunctionList[seqid] = result + (long)t.TotalSeconds;
        }
            #endregion
        else
        {   
            FunctionList[seqid] = result;
        }
        if (functionPromptCallBack != null)
        {
            functionPromptCallBack.ExecuteCalls(type, FunctionList[seqid]);
        }
    }

    /// <summary>
    /// 查询某一个功能是否开启
    /// </summary>
    public static bool GetFunctionActive(FunctionType type)
    {
        int seqid = (int)type;
        long n = -1;
        if (FunctionList.TryGetValue(seqid, out n))
        {
            #region 计时功能
            // Remaining seconds: at T + 10 the entry above gives 20 and counts as active. At T +
            // 30 it gives 0, which is mapped to -1, and later values are negative, so an expired
            // entry reads as inactive. A stored 0 stays active, -1 stays inactive, and an unknown
            // type returns false.
            if (n > 0)
            {
                TimeSpan t = new TimeSpan(DateTime.Now.Ticks);
                n -= (long)t.TotalSeconds;
                if (n == 0)
                {
                    n = -1;
                }
            }
            #endregion
        }
        else
        {
            return false;
        }
        return n >= 0;
    }
}
