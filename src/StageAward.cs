/*
 * Maps a stage number id to its award, kept as a single string; rows with the same id compare as
 * the same entry.
 */
using System;

[Serializable]
public class StageAward : IConfigCompare
{
    /// <summary>
    /// 阶数
    /// </summary>
    public int id;

    /// <summary>
    /// 属性
    /// </summary>
    public string strAward;

    public bool ConfigCompare(object obj)
    {
        StageAward klsInfo = obj as StageAward;
        if (klsInfo == null)
        {
            return false;
        }

        return this.id.Equals(klsInfo.id);

    }
}
