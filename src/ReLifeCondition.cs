/// <summary>
/// 转生条件类
/// </summary>
public class ReLifeCondition
{
    /// <summary>
    /// Level, star and stage thresholds; all are 0 until set.
    /// </summary>
    public int lv = 0;//等级
    public int starLv = 0;//星级
    public int stepLv = 0;//阶级

    public ReLifeCondition()
    {

    }
}
