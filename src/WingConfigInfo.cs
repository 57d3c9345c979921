/*
 * Serializable wing definition with names, patch item, star limits, model, job limit and skill
 * ids; ConfigCompare matches another WingConfigInfo by configID string equality and returns false
 * for null or other types.
 */
using System;

[Serializable]
public class WingConfigInfo : IConfigCompare
{
    public string configID;

    public string wingName;

    public string patchID;

    public string patckNum;

    public int defaultStar;

    public int maxStarLevel;

    public string strenMaxLevel;

    public string model;

    public int JobLimit;

    public string SkillID;

    public string skillDesID;

    public bool ConfigCompare(object obj)
    {
        WingConfigInfo wingConfigInfo = obj as WingConfigInfo;

        if (wingConfigInfo != null && wingConfigInfo.configID == this.configID)
        {
            return true;
        }
        return false;
    }
}
