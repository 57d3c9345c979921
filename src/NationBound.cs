using System;
using UnityEngine;

/// <summary>
/// A nation (or region) of the world map (NationBound table): its sprites, place, size and
/// outline. nationType 0 is neutral, 1 not (WorldMapZoomer.NationTpye).
/// </summary>
[Serializable]
public class NationBound
{
    public string nationID;

    public int nationType;

    public string nationName;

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

    /// <summary>
    /// 区域尺寸
    /// </summary>
    public Vector2 dimSize;

    /// <summary>
    /// 边界顶点
    /// </summary>
    public Vector2[] cornerPoints;
}
