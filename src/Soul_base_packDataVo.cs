/*
 * Maps an ID and an equipment position to a base skill package and an add package.
 */
using System;
using UnityEngine;

//SoulBasePack.cs 对应equipbasepack.csv
[Serializable]
public class Soul_base_packDataVo : IConfigCompare
{
    public string ID;
    public int EquipPos;
    public string BaseSkillPackage;
    public string AddPackage;

    public bool ConfigCompare(object other)
    {
        Soul_base_packDataVo t = other as Soul_base_packDataVo;
        // The string != operator compares values, so equal IDs match even as separate instances,
        // and two null IDs also match.
        if (t == null ||
            t.ID != this.ID)
        {
            return false;
        }
        return true;
    }
}
