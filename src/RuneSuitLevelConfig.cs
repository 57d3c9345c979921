/*
 * Defines one rune suit level by a min and max level range and a suit number list string; rows
 * match by suitLevel.
 */
using System;
using UnityEngine;

[Serializable]
public class RuneSuitLevelConfig : IConfigCompare
{
    public int suitLevel;
    public int minLevel;
    public int maxLevel;
    public string suitNumList;

    public bool ConfigCompare(object obj)
    {
        RuneSuitLevelConfig config = obj as RuneSuitLevelConfig;
        if (config == null)
        {
            return false;
        }
        else
        {
            return this.suitLevel.Equals(config.suitLevel);
        }
    }
}
