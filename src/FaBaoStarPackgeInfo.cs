/*
 * Holds one star-level attribute package row keyed by an int, and matches rows by that key.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 法宝星级属性包：key为GameConfigManager.GenerateKey(孔位, 星级)，每个职业一个属性包
/// </summary>
[Serializable]
public class FaBaoStarPackgeInfo : IConfigCompare
{
    public int key;
    public List<Package> Packges = new List<Package>();

    /// <summary>
    /// Rows are equal only by key; the Packges lists are not compared.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        FaBaoStarPackgeInfo vo = obj as FaBaoStarPackgeInfo;
        return vo != null && vo.key.Equals(key);
    }
}
