using System;
using UnityEngine;

[Serializable]
public class ReLifeInitData : IConfigCompare
{
    public string petId;
    /// <summary>
    /// 旧成长值
    /// </summary>
    public float oldGrowupValue;
    /// <summary>
    /// 重生成长值
    /// </summary>
    public float relife_min_growV;
    /// <summary>
    /// Upper bound, paired with relife_min_growV above.
    /// </summary>
    public float relife_max_growV;
    /// <summary>
    /// 重生初始星级
    /// </summary>
    public int initStepLv;
    /// <summary>
    /// 重生初始阶级
    /// </summary>
    public int initStarLv;
    /// <summary>
    /// 重生初始等级
    /// </summary>
    public int initLv;
    public int needYuanBaoNums;
    /// <summary>
    /// 传奇成长值初始值
    /// </summary>
    public float legend_GrowV;
    /// <summary>
    /// 传奇成长值范围
    /// </summary>
    public float legend_GrowVMin;
    /// <summary>
    /// Pairs with legend_GrowVMin to bound the legend growth value.
    /// </summary>
    public float legend_GrowVMax;
    /// <summary>
    /// 重生顶替技能
    /// </summary>
    public string[] reLifeSkillsId;
    
    /// <summary>
    /// Keyed by petId alone. petId must be set before comparing, because Equals is called on it.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        ReLifeInitData a = obj as ReLifeInitData;
        if (a == null)
        {
            return false;
        }
        else
        {
            return this.petId.Equals(a.petId);
        }
    }
}
