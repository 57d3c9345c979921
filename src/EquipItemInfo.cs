using System;

/// <summary>
/// Equipment row built on ItemInfo. Every string field starts as an empty string, not null, so
/// reading one is safe until the loader overwrites it. The model ids come in fixed male and female
/// sets of three. The package strings hold bonuses for base enhancement, added enhancement and
/// refining.
/// </summary>
[Serializable]
public class EquipItemInfo : ItemInfo
{
    /// <summary>
    /// 职业限制
    /// </summary>
    public int iClasslimit = 0;
    /// <summary>
    /// 装备类型(headCover 头盔,clothes皮衣 ,belt腰带 ,ring戒指 ,neckLace 项链 ,bracelet手镯系 ,Shoes 鞋子系) 
    /// </summary>
    public string strEquipType = String.Empty;
    /// <summary>
    /// 原始的男资源穿戴模型id1
    /// </summary>
    public string strOriMaleModel1 = string.Empty;
    /// <summary>
    /// 原始的男资源穿戴模型id2
    /// </summary>
    public string strOriMaleModel2 = string.Empty;
    /// <summary>
    /// 原始的男资源穿戴模型id3
    /// </summary>
    public string strOriMaleModel3 = string.Empty;
    /// <summary>
    ///  原始的女资源穿戴模型id1
    /// </summary>
    public string strOriFemaleModel1 = string.Empty;
    /// <summary>
    /// 原始的女资源穿戴模型id2
    /// </summary>
    public string strOriFemaleModel2 = string.Empty;
    /// <summary>
    /// 原始的女资源穿戴模型id3
    /// </summary>
    public string strOriFemaleModel3 = string.Empty;
    /// <summary>
    /// 基础属性强化之后属性加成
    /// </summary>
    public string strBasePackage = String.Empty;
    /// <summary>
    /// 附加属性强化之后属性加成
    /// </summary>
    public string strAddPackage = String.Empty;
    /// <summary>
    /// 炼器阶层而得到的属性加成
    /// </summary>
    public string strStrPackage = String.Empty;
    /// <summary>
    /// 装备类型系数修改
    /// </summary>
    public string strModifyLevel = String.Empty;

    public EquipItemInfo()
    {
        
    }

   
}
