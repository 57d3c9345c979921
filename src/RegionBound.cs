/*
 * Describes one map region: its ID, sprite names for normal, gray and pressed looks, position,
 * offsets, size and corner points.
 */
using System;
using UnityEngine;

[Serializable]
public class RegionBound : IConfigCompare
{
    public string regionID;

    public string spriteName;

    public string spriteGray;

    public string spritePress;

    /// <summary>
    /// 区域坐标
    /// </summary>
    public Vector2 position;

    /// <summary>
    /// 坐标在视口中的偏移量
    /// </summary>
    public Vector2 offsetPoint;

    public Vector2 offsetLb;

    /// <summary>
    /// 区域尺寸
    /// </summary>
    public Vector2 dimSize;

    /// <summary>
    /// 边界顶点
    /// </summary>
    public Vector2[] cornerPoints;

    public bool ConfigCompare(object obj)
    {
        RegionBound regionbound = obj as RegionBound;
        if (regionbound == null)
        {
            return false;
        }

        // Only regionID decides a match, so two rows with the same ID but different geometry or
        // sprites compare as equal.
        return this.regionID.Equals(regionbound.regionID);
    }
}
