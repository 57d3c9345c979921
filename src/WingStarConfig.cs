/*
 * Serializable per-star-level row naming two item ids with counts, plus a strengthen limit, a
 * skill level and a model; ConfigCompare matches on starLevel.
 */
using System;

[Serializable]
public class WingStarConfig : IConfigCompare
{
    public int starLevel;

    public string item1ID;

    public int item1Num;

    public string item2ID;

    public int item2Num;

    public int strenLevelLimit;

    public int skillLevel;

    public string model;

    public bool ConfigCompare(object obj)
    {
        WingStarConfig wingStarConfig = obj as WingStarConfig;
        if (wingStarConfig != null && wingStarConfig.starLevel == this.starLevel)
        {
            return true;
        }
        return false;
    }
}
