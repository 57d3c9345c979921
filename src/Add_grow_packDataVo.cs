//------------------------------------------------------
//        文件： Add_grow_packDataVo.cs (自动生成)
//        日期：17-04-2015 11:32
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/Add_grow_packData.xls 文件中Add_grow_packData表。
//-------------------------------------------------------

using System;

/// <summary>
/// Rows match when the other object is an Add_grow_packDataVo with the same BasePack. ID, AddPack
/// and RareMarker are not compared, so two growth packs sharing a base pack count as the same row.
/// </summary>
[System.Serializable]
public class Add_grow_packDataVo : IConfigCompare
{
    public string ID;    // 属性成长包ID
    
    public int BasePack;    // 成长包对应的基础包ID
    
    public int AddPack;    // 成长包对应的强化包ID
    
    public int RareMarker;    // 成长包是否为稀有稀有标记
    
    public bool ConfigCompare(object other)
    {
        Add_grow_packDataVo vo = other as Add_grow_packDataVo;
        if(vo==null || !vo.BasePack.Equals(BasePack))
        {
            return false;
        }
        return true;
    }
}
