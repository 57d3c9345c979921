/*
 * One refine range row for a property name, holding a maximum value and three percentages; rows
 * match only by propName, using ordinal string equality.
 */
using System;

[Serializable]
public class RefineRange : IConfigCompare
{
    public string propName;

    public int maxProp;

    public float percent1;
    public float percent2;
    public float percent3;

    public bool ConfigCompare(object obj)
    {
        RefineRange info = obj as RefineRange;
        if (info == null)
        {
            return false;
        }

        return this.propName.Equals(info.propName);
    }
}
