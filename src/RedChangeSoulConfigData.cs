/*
 * One row mapping an equipment ID to the item and count it consumes; rows match by the integer ID
 * alone and ignore the other fields.
 */
using System;

[Serializable]
public class RedChangeSoulConfigData : IConfigCompare
{
    public int ID;
    public string Equip;
    public string ConsumItem;
    public int ConsumCount;



    public bool ConfigCompare(object obj)
    {
        RedChangeSoulConfigData xinfo = obj as RedChangeSoulConfigData;
        if (xinfo == null)
        {
            return false;
        }

        return this.ID.Equals(xinfo.ID);
    }
}
