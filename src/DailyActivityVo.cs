using System;

/// <summary>
/// 日常活动配置 (DailyActivity)：一类活动的排序、开放时间、等级、奖励和活跃度
/// </summary>
[Serializable]
public class DailyActivityVo
{
    public int type;
    public string title;
    public string iconpath;
    /// <summary>
    /// 1、2、3为排序分组
    /// </summary>
    public int indexkind;
    public int index;
    /// <summary>
    /// 1为限时活动
    /// </summary>
    public int activitykind;
    /// <summary>
    /// 开放等级，-1为不限
    /// </summary>
    public int level;
    public string time;
    public string limitactivityweek;
    public string awardthing;
    /// <summary>
    /// 每完成一次的活跃度
    /// </summary>
    public int activevalue;
    /// <summary>
    /// 总次数
    /// </summary>
    public int valueTotal;
    /// <summary>
    /// 1为关闭入口
    /// </summary>
    public int isCloseEnterance;
}
