/*
 * Gives the item, copper and yuanBaoConsumeNum costs for one refine count; rows are keyed and
 * matched by the times value alone.
 */
using System;

[Serializable]
public class RefineTimesConsume : IConfigCompare
{
    public int times;
    public int itemConsumeNum;
    public int copperConsumeNum;
    public int yuanBaoConsumeNum;

    public bool ConfigCompare(object obj)
    {
        RefineTimesConsume info = obj as RefineTimesConsume;

        if (info == null)
        {
            return false;
        }

        return this.times.Equals(info.times);
    }
}
