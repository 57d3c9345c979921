//------------------------------------------------------
//        文件： ArmyLifeInfo.cs (自动生成)
//        日期：17-04-2015 11:32
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/ArmyLifeInfo.xls 文件中ArmyLifeInfo表。
//-------------------------------------------------------

using System;

/// <summary>
/// Each row is keyed by officeLv, and the three tracks each pair a total level with a condition and
/// a property name and value stored as text.
/// </summary>
[System.Serializable]
public class ArmyLifeInfo : IConfigCompare
{
    /// <summary>
    /// 官衔品阶
    /// </summary>
    public int officeLv = 0;
    /// <summary>
    /// 养卫总等级
    /// </summary>
    public int yangWeiTotalLevel = 0;
    /// <summary>
    /// 完成条件
    /// </summary>
    public string yangWeiTaskCondition;
    /// <summary>
    /// 对应加成属性键
    /// </summary>
    public string yangWeiPropName;
    /// <summary>
    /// 对应加成属性值
    /// </summary>
    public string yangWeiPropAddValue;
    /// <summary>
    /// 元著总等级
    /// </summary>
    public int yuanZhuTotalLevel = 0;
    /// <summary>
    /// 完成条件
    /// </summary>
    public string yuanZhuTaskCondition;
    /// <summary>
    /// 对应加成属性键
    /// </summary>
    public string yuanZhuPropName;
    /// <summary>
    /// 对应加成属性值
    /// </summary>
    public string yuanZhuPropAddValue;
    /// <summary>
    /// 催锋总等级
    /// </summary>
    public int liangGuanTotalLevel = 0;
    /// <summary>
    /// 完成条件
    /// </summary>
    public string liangGuanTaskCondition;
    /// <summary>
    /// 对应加成属性键
    /// </summary>
    public string liangGuanPropName;
    /// <summary>
    /// 对应加成属性值
    /// </summary>
    public string liangGuanPropAddValue;
    
    /// <summary>
    /// Compares officeLv only, so rows with the same rank match even when their track values
    /// differ. Null or another type returns false.
    /// </summary>
    public bool ConfigCompare(object other)
    {
        ArmyLifeInfo vo = other as ArmyLifeInfo;
        if (vo==null || vo.officeLv!=officeLv)
        {
            return false;
        }
        return true;
    }
}
