/*
 * Gives the needs for one strengthening level: experience required, a property value, and the
 * currency type and amount spent, all keyed by a string ID.
 */
using System;

//装备强化级数配置
[Serializable]
public class Strength_configDataVo : IConfigCompare
{
    //强化配置表主键,自定义
    public string ID;

    //单级强化需求强化经验值
    public int MaxExp;

    //属性值
    public int InscirptionExp;

    //消耗的货币类型,暂定为0绑定钻石，1非绑定钻石，3绑定铜币
    public string MoneyType;

    //消耗的货币数值
    public int Money;

    public bool ConfigCompare(object obj)
    {
        Strength_configDataVo s = obj as Strength_configDataVo;
        if (s == null)
        {
            return false;
        }
        // Matching is ordinal string equality on ID.
        return this.ID.Equals(s.ID);
    }
}
