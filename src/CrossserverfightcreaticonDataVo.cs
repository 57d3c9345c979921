//------------------------------------------------------
//        文件： CrossserverfightcreaticonDataVo.cs (自动生成)
//        日期：17-04-2015 11:33
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/CrossserverfightcreaticonData.xls 文件中CrossserverfightcreaticonData表。
//-------------------------------------------------------

using System;

[System.Serializable]
public class CrossserverfightcreaticonDataVo : IConfigCompare
{
    /// <summary>
    /// This is the key that ConfigCompare reads.
    /// </summary>
    public int ID;    // 序号
    
    public int Type;    // 创建类型
    
    public string IconPath;    // icon路径
    
    /// <summary>
    /// Returns false for null or another type. Otherwise it compares the integer IDs and ignores
    /// Type and IconPath, so two rows with equal IDs count as the same row.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        CrossserverfightcreaticonDataVo vo = obj as CrossserverfightcreaticonDataVo;
        if (vo == null)
        {
            return false;
        }
        return ID.Equals(vo.ID);
    }
}
