//------------------------------------------------------
//        文件： CastConfigData.cs (自动生成)
//        日期：17-04-2015 11:32
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/CastConfigData.xls 文件中CastConfigData表。
//-------------------------------------------------------

using System;

[System.Serializable]
public class CastConfigData : IConfigCompare
{
    public int ID;
    
    /// <summary>
    /// This is the single column that ConfigCompare matches on.
    /// </summary>
    public string MaterialEquip;
    
    public int MaterialColor;
    
    public string OutputEquip;
    
    public int OutputColor;
    
    public string Accessory;
    
    public int AccessoryCount;
    
    public int SmeltPoint;
    
    public string Capital;
    
    public int CapitalAmount;
    
    public int luckyRate;
    
    /// <summary>
    /// Matches only on MaterialEquip, using string Equals called on the other row's value, so that
    /// value must be non-null. Null or non-CastConfigData input returns false, and every other
    /// column is ignored.
    /// </summary>
    public bool ConfigCompare(object other)
    {
        CastConfigData vo = other as CastConfigData;
        if (vo==null || !vo.MaterialEquip.Equals(MaterialEquip))
        {
            return false;
        }
        return true;
    }
}
