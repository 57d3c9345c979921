/*
 * Serializable strengthen-level row with the needed experience, an item id and a float addExp; two
 * rows match when strenLevel is equal.
 */
using System;

[Serializable]
public class WingStrengthenConfig : IConfigCompare
{
    public int strenLevel;

    public int needExp;

    public string itemID;

    public float addExp;

    public bool ConfigCompare(object obj)
    {
        WingStrengthenConfig wingStrengthenConfig = obj as WingStrengthenConfig;
        if (wingStrengthenConfig != null && wingStrengthenConfig.strenLevel == this.strenLevel)
        {
            return true;
        }
        return false;
    }
}
