/*
 * Serializable level row holding experience and strLevelRewar; ConfigCompare matches on level
 * alone and returns false for null or another type.
 */
using System;

[Serializable]
public class SvslevelDataVo : IConfigCompare
{
    public int level;

    public int experience;

    public string strLevelRewar;

    public bool ConfigCompare(object obj)
    {
        SvslevelDataVo svslevelDataVo = obj as SvslevelDataVo;

        if (svslevelDataVo == null)
        {
            return false;
        }

        return level.Equals(svslevelDataVo.level);
    }
}
