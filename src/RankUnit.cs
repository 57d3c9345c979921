/*
 * Holds one rank tier row: level, name, promotion costs, display assets, and built-in hp, defense
 * and attack values kept as strings.
 */
using System;
using UnityEngine;

[Serializable]
public class RankUnit : IConfigCompare
{
    public int lv;//等阶
    public string name;//等阶名称
    public int contrib;//晋升消耗功勋
    public int itemCount;//晋升消耗
    public string icon;//图标
    public string back;//背部模型
    public string offect;//特效
    public string hp;//内置属性hp
    public string defense;//内置属性defence
    public string attack;//内置属性grade

    public bool ConfigCompare(object obj)
    {
        var unit = obj as RankUnit;
        if (unit == null)
        {
            return false;
        }

        // Tiers match by lv alone, so two rows with the same level count as one entry.
        return this.lv.Equals(unit.lv);
    }
}
