using System;

[Serializable]
public class StandardInfo : IConfigCompare
{
    /// <summary>
    /// 属性ID
    /// </summary>
    public string ablityId;

    /// <summary>
    /// 各阶标准属性值
    /// </summary>
    public string level;

    /// <summary>
    /// 各阶标准属性值半仙
    /// </summary>
    public string value;

    /// <summary>
    /// 各阶标准属性值飞升
    /// </summary>
    public string valueB;

    /// <summary>
    /// Matches on ablityId, which must be set; level, value and valueB play no part.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        StandardInfo slInfo = obj as StandardInfo;
        if (slInfo == null)
        {
            return false;
        }

        return this.ablityId.Equals(slInfo.ablityId);

    }
}
