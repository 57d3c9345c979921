/*
 * One suit row tying profession, gender, and soul level, stage and class to weapon and cloth
 * assets and a base package.
 */
using System;

/// <summary>
/// Equipsuit 表
/// </summary>
[Serializable]
public class SoulSuitInfo : IConfigCompare
{
    public string Id;
    public int iProfession;
    public int iGender;
    public int iSoulLevel;
    public int iSoulStage;
    public int iSoulClass;
    public string strWeapon;
    public string strCloth;
    public string strBasePackage;

    public bool ConfigCompare(object obj)
    {
        SoulSuitInfo info = obj as SoulSuitInfo;
        if (info == null) { return false; }
        // Rows match by Id alone, using ordinal string equality.
        return this.Id.Equals(info.Id);
    }
}
