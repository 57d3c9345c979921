/*
 * One cast config row linking an equipment ID and star level to a package, a consumed item and its
 * count, and a currency with its amount.
 */
using System;

[Serializable]
public class RedCastConfigData : IConfigCompare
{
    public int ID;
    public string Equip;
    public int StarLevel;
    public int RedPackage;
    public string ConsumItem;
    public int ConsumCount;
    public string Capital;
    public int CapitalAmount;


    public bool ConfigCompare(object obj)
    {
        RedCastConfigData castconfigdata = obj as RedCastConfigData;
        if (castconfigdata == null)
        {
            return false;
        }

        // Rows match only by the integer ID.
        return this.ID.Equals(castconfigdata.ID);
    }
}
