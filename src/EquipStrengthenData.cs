//------------------------------------------------------
//        文件： EquipStrengthenData.cs (自动生成)
//        日期：17-04-2015 11:33
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/EquipStrengthenData.xls 文件中EquipStrengthenData表。
//-------------------------------------------------------

using System;

[System.Serializable]
public class EquipStrengthenData : IConfigCompare
{
    /// <summary>
    /// This is the key that ConfigCompare reads.
    /// </summary>
    public int toLevel;
    public int reqMoney;
    public int reqMaterial;

    /// <summary>
    /// Rows match when the other is an EquipStrengthenData with the same toLevel. reqMoney and
    /// reqMaterial are ignored, and null or another type returns false.
    /// </summary>
    public bool ConfigCompare(object other)
    {
        EquipStrengthenData vo = other as EquipStrengthenData;
        if (vo == null || vo.toLevel != toLevel)
        {
            return false;
        }
        return true;
    }
}
