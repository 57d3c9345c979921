//------------------------------------------------------
//        文件： CrossresourcewarnpcinfoDataVo.cs (自动生成)
//        日期：17-04-2015 11:33
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/CrossresourcewarnpcinfoData.xls 文件中CrossresourcewarnpcinfoData表。
//-------------------------------------------------------

using System;

[System.Serializable]
public class CrossresourcewarnpcinfoDataVo : IConfigCompare
{
    /// <summary>
    /// This is the key that ConfigCompare reads.
    /// </summary>
    public int ID;    // 序号
    
    public float Range;    // 范围
    
    public string PosID;    // 坐标组ID
    
    /// <summary>
    /// Matches when the other object is a CrossresourcewarnpcinfoDataVo with the same ID. Range and
    /// PosID are not compared, and null or other types give false.
    /// </summary>
    public bool ConfigCompare(object other)
    {
        CrossresourcewarnpcinfoDataVo vo = other as CrossresourcewarnpcinfoDataVo;
        if (vo == null || vo.ID != ID)
        {
            return false;
        }
        return true;
    }
}
