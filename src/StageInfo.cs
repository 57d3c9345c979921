using System;

[Serializable]
public class StageInfo : IConfigCompare
{
    /// <summary>
    /// 阶数
    /// </summary>
    public int id;

    /// <summary>
    /// BOSS形象
    /// </summary>
    public string boss;

    /// <summary>
    /// 属性
    /// </summary>
    public string ablity;

    /// <summary>
    /// 奖励
    /// </summary>
    public string reward;

    /// <summary>
    /// 比例系数
    /// </summary>
    public string scale;

    /// <summary>
    /// Keyed by the integer id; boss, ablity, reward and scale are strings and play no part in
    /// matching.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        StageInfo klsInfo = obj as StageInfo;
        if (klsInfo == null)
        {
            return false;
        }

        return this.id.Equals(klsInfo.id);

    }
}
