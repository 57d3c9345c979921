/*
 * Serializable cost row giving a capital type and amount for an index and lv; ConfigCompare
 * matches on index alone and ignores lv.
 */
using System;

[Serializable]
public class XinFaUpGradeInfo : IConfigCompare
{
    public int index;

    public int lv;

    public int capitalType;

    public int capitalAmount;

    public bool ConfigCompare(object obj)
    {
        XinFaUpGradeInfo xinFaUpGradeInfo = obj as XinFaUpGradeInfo;
        if (xinFaUpGradeInfo != null && xinFaUpGradeInfo.index == this.index)
        {
            return true;
        }
        return false;
    }
}
