using System;

/// <summary>
/// A collision shape of the map collision table: the grids an object blocks, as a list of
/// numbers (UtilTools.ParseInts).
/// </summary>
[Serializable]
public class MapCollisionData
{
    public int id;

    public string MapCollision;
}
