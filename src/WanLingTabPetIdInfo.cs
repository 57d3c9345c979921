/*
 * Serializable record grouping up to three pet ids with step and star level bounds, their package
 * ids and award data; ConfigCompare matches on the id string only.
 */
using System;

[Serializable]
public class WanLingTabPetIdInfo : IConfigCompare
{
    /// <summary>
    /// Every string field here starts as string.Empty rather than null.
    /// </summary>
    public string id = string.Empty;

    public string petId_1 = string.Empty;

    public string petId_2 = string.Empty;

    public string petId_3 = string.Empty;

    public int groupType;

    public int stepMinLv;

    public int stepMaxLv;

    public string stepPackageId = string.Empty;

    public int starMinLv;

    public int starMaxLv;

    public string starPackageId = string.Empty;

    public int starUpAwardLv;

    public string awardArr = string.Empty;

    public bool RebirthType;

    public bool ConfigCompare(object obj)
    {
        WanLingTabPetIdInfo wanLingTabPetIdInfo = obj as WanLingTabPetIdInfo;
        if (wanLingTabPetIdInfo != null && wanLingTabPetIdInfo.id == this.id)
        {
            return true;
        }
        return false;
    }
}
