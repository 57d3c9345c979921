//------------------------------------------------------
//        文件： CrossserverfightstatueDataVo.cs (自动生成)
//        日期：17-04-2015 11:33
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/CrossserverfightstatueData.xls 文件中CrossserverfightstatueData表。
//-------------------------------------------------------

using System;

[System.Serializable]
public class CrossserverfightstatueDataVo : IConfigCompare
{
    /// <summary>
    /// This is the only field that ConfigCompare reads.
    /// </summary>
    public int ID;    // 序号
    
    public string Modle;    // 数量
    
    public float Offset;    // 位置偏移
    
    public string Tile;    // 题头
    
    public string Pos1;    //第一名坐标（x,z）
    
    public string Pos2;    //第二名坐标（x,z）

    /// <summary>
    /// Matches another CrossserverfightstatueDataVo with an equal ID. Modle, Offset, Tile and both
    /// position strings are ignored, and null or another type returns false.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        CrossserverfightstatueDataVo vo = obj as CrossserverfightstatueDataVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
    }
}
