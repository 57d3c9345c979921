/*
 * Gives the needed experience and the wing level limit for each rune level ID; rows match by ID.
 */
using System;
using UnityEngine;

[Serializable]
public class RuneLevelConfig : IConfigCompare
{
    /// <summary>
    /// 符文普通最大等级
    /// </summary>
    [NonSerialized]
    public const int NORMAL_RUNE_MAX_LEVEL = 30;

    public int ID;
    public int needExp;
    public int wingLevelLimit;

    public bool ConfigCompare(object obj)
    {
        RuneLevelConfig config = obj as RuneLevelConfig;
        if (config == null)
        {
            return false;
        }
        else
        {
            return this.ID.Equals(config.ID);
        }
    }
}
