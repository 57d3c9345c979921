using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The walk grid of a scene (GameScene.mapPath): which cells can be walked, the ground height of
/// each, and the cells that moving objects block for now (dynamic collision). Without grid data the
/// scene is open and flat: every place can be walked, at height 0. Paths are searched with A* over
/// the cells, eight ways.
/// </summary>
public class MapPath
{
    int mWidth;
    int mHeight;
    float mCellSize = 1f;
    Vector3 mOrigin = Vector3.zero;
    byte[] mWalk;
    float[] mHeights;
    Dictionary<int, int> mDynamic = new Dictionary<int, int>();

    // 动态阻挡是否生效
    public bool enableDynamic = true;

    // 上一次寻路是否成功
    public bool pathFindResult = true;

    public bool HasGrid
    {
        get { return mWalk != null; }
    }

    /// <summary>
    /// Grid data, little-endian: int columns, int rows, float cell size, float origin x, float
    /// origin z, then a byte a cell (0 blocked), row by row from the origin; then, if present, a
    /// float height a cell.
    /// </summary>
    public void Read(byte[] bytes)
    {
        mWalk = null;
        mHeights = null;
        mDynamic.Clear();
        if (bytes == null || bytes.Length < 20)
        {
            return;
        }
        using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
        {
            int width = reader.ReadInt32();
            int height = reader.ReadInt32();
            float cellSize = reader.ReadSingle();
            float x = reader.ReadSingle();
            float z = reader.ReadSingle();
            int count = width * height;
            if (width <= 0 || height <= 0 || cellSize <= 0f || bytes.Length < 20 + count)
            {
                LogSystem.LogWarning("MapPath::Read bad grid ", width, "x", height);
                return;
            }
            mWidth = width;
            mHeight = height;
            mCellSize = cellSize;
            mOrigin = new Vector3(x, 0f, z);
            mWalk = reader.ReadBytes(count);
            if (bytes.Length >= 20 + count * 5)
            {
                mHeights = new float[count];
                for (int i = 0; i < count; i++)
                {
                    mHeights[i] = reader.ReadSingle();
                }
            }
        }
    }

    int CellX(Vector3 pos) { return Mathf.FloorToInt((pos.x - mOrigin.x) / mCellSize); }
    int CellZ(Vector3 pos) { return Mathf.FloorToInt((pos.z - mOrigin.z) / mCellSize); }
    bool Inside(int x, int z) { return x >= 0 && z >= 0 && x < mWidth && z < mHeight; }

    Vector3 CellCenter(int x, int z)
    {
        return new Vector3(mOrigin.x + (x + 0.5f) * mCellSize, 0f, mOrigin.z + (z + 0.5f) * mCellSize);
    }

    bool CellFree(int x, int z, bool bDynamic)
    {
        if (!HasGrid)
        {
            return !(bDynamic && enableDynamic && mDynamic.ContainsKey(x * 100000 + z));
        }
        if (!Inside(x, z) || mWalk[z * mWidth + x] == 0)
        {
            return false;
        }
        return !(bDynamic && enableDynamic && mDynamic.ContainsKey(z * mWidth + x));
    }

    int Key(int x, int z)
    {
        return HasGrid ? z * mWidth + x : x * 100000 + z;
    }

    /// <summary>
    /// Blocks (or frees) the cells within radius cells of pos for moving objects. Blocks of
    /// several objects on one cell are counted.
    /// </summary>
    public void SetDynamicCollision(Vector3 pos, int radius, bool block)
    {
        int cx = CellX(pos);
        int cz = CellZ(pos);
        for (int x = cx - radius; x <= cx + radius; x++)
        {
            for (int z = cz - radius; z <= cz + radius; z++)
            {
                SetDynamicCell(x, z, block);
            }
        }
    }

    /// <summary>
    /// Blocks (or frees) the cells of a mask centred on pos: mask[row, col] not 0 blocks the
    /// cell row - rows / 2 along z and col - cols / 2 along x from pos.
    /// </summary>
    public void SetDynamicCollision(Vector3 pos, int[,] mask, bool block)
    {
        if (mask == null)
        {
            return;
        }
        int cx = CellX(pos) - mask.GetLength(1) / 2;
        int cz = CellZ(pos) - mask.GetLength(0) / 2;
        for (int row = 0; row < mask.GetLength(0); row++)
        {
            for (int col = 0; col < mask.GetLength(1); col++)
            {
                if (mask[row, col] != 0)
                {
                    SetDynamicCell(cx + col, cz + row, block);
                }
            }
        }
    }

    void SetDynamicCell(int x, int z, bool block)
    {
        if (HasGrid && !Inside(x, z))
        {
            return;
        }
        int key = Key(x, z);
        int count;
        mDynamic.TryGetValue(key, out count);
        count += block ? 1 : -1;
        if (count > 0)
        {
            mDynamic[key] = count;
        }
        else
        {
            mDynamic.Remove(key);
        }
    }

    /// <summary>
    /// True when an object of that size (radius) can stand at pos.
    /// </summary>
    public bool IsWalkable(Vector3 pos, float size, bool bDynamic)
    {
        int r = Mathf.Max(0, Mathf.FloorToInt(size / mCellSize));
        int cx = CellX(pos);
        int cz = CellZ(pos);
        for (int x = cx - r; x <= cx + r; x++)
        {
            for (int z = cz - r; z <= cz + r; z++)
            {
                if (!CellFree(x, z, bDynamic))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public float SampleHeight(Vector3 pos)
    {
        if (mHeights == null)
        {
            return 0f;
        }
        int x = Mathf.Clamp(CellX(pos), 0, mWidth - 1);
        int z = Mathf.Clamp(CellZ(pos), 0, mHeight - 1);
        return mHeights[z * mWidth + x];
    }

    /// <summary>
    /// The farthest point toward to that a straight walk from from reaches; blocked is true when it
    /// falls short.
    /// </summary>
    public Vector3 LineCast(Vector3 from, Vector3 to, bool bDynamic, out bool blocked)
    {
        blocked = false;
        Vector3 dir = to - from;
        dir.y = 0f;
        float dist = dir.magnitude;
        if (dist < 0.0001f)
        {
            return to;
        }
        float step = mCellSize * 0.5f;
        Vector3 last = from;
        for (float d = step; ; d += step)
        {
            bool end = d >= dist;
            Vector3 p = end ? to : from + dir * (d / dist);
            // The start cell never blocks, so an object can always walk out of where it stands.
            if (CellX(p) != CellX(from) || CellZ(p) != CellZ(from))
            {
                if (!CellFree(CellX(p), CellZ(p), bDynamic))
                {
                    blocked = true;
                    return last;
                }
            }
            last = p;
            if (end)
            {
                return to;
            }
        }
    }

    /// <summary>
    /// A path from from to to, from as first point and to as last, straight legs merged; a straight
    /// line when the scene has no grid. pathFindResult is false, and the path empty, when to can't
    /// be reached or the search looks at more than maxNodes cells.
    /// </summary>
    public List<Vector3> FindPath(Vector3 from, Vector3 to, bool bDynamic, int maxNodes)
    {
        List<Vector3> path = new List<Vector3>();
        bool blocked;
        LineCast(from, to, bDynamic, out blocked);
        if (!blocked)
        {
            path.Add(from);
            path.Add(to);
            pathFindResult = true;
            return path;
        }
        int sx = CellX(from), sz = CellZ(from);
        int ex = CellX(to), ez = CellZ(to);
        pathFindResult = false;
        if (!HasGrid || !CellFree(ex, ez, bDynamic))
        {
            return path;
        }
        Dictionary<int, int> parent = new Dictionary<int, int>();
        Dictionary<int, float> cost = new Dictionary<int, float>();
        SortedSet<Tuple<float, int>> open = new SortedSet<Tuple<float, int>>();
        int start = Key(sx, sz), goal = Key(ex, ez);
        cost[start] = 0f;
        parent[start] = start;
        open.Add(Tuple.Create(0f, start));
        int visited = 0;
        while (open.Count > 0 && visited++ < maxNodes)
        {
            Tuple<float, int> cur = open.Min;
            open.Remove(cur);
            int key = cur.Item2;
            if (key == goal)
            {
                pathFindResult = true;
                break;
            }
            int cx = key % mWidth, cz = key / mWidth;
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dz = -1; dz <= 1; dz++)
                {
                    int nx = cx + dx, nz = cz + dz;
                    if ((dx == 0 && dz == 0) || !CellFree(nx, nz, bDynamic))
                    {
                        continue;
                    }
                    // No corner cutting past a blocked cell.
                    if (dx != 0 && dz != 0 && (!CellFree(cx + dx, cz, bDynamic) || !CellFree(cx, cz + dz, bDynamic)))
                    {
                        continue;
                    }
                    int next = Key(nx, nz);
                    float c = cost[key] + (dx != 0 && dz != 0 ? 1.4142f : 1f);
                    float old;
                    if (cost.TryGetValue(next, out old) && old <= c)
                    {
                        continue;
                    }
                    if (cost.ContainsKey(next))
                    {
                        open.Remove(Tuple.Create(old + Heuristic(nx, nz, ex, ez), next));
                    }
                    cost[next] = c;
                    parent[next] = key;
                    open.Add(Tuple.Create(c + Heuristic(nx, nz, ex, ez), next));
                }
            }
        }
        if (!pathFindResult)
        {
            return path;
        }
        List<Vector3> cells = new List<Vector3>();
        for (int key = goal; key != start; key = parent[key])
        {
            cells.Add(CellCenter(key % mWidth, key / mWidth));
        }
        cells.Reverse();
        path.Add(from);
        // Keeps a cell only when the path can't go straight past it.
        for (int i = 0; i < cells.Count - 1; i++)
        {
            LineCast(path[path.Count - 1], cells[i + 1], bDynamic, out blocked);
            if (blocked)
            {
                path.Add(cells[i]);
            }
        }
        path.Add(to);
        return path;
    }

    static float Heuristic(int x, int z, int ex, int ez)
    {
        int dx = Math.Abs(x - ex), dz = Math.Abs(z - ez);
        return Math.Max(dx, dz) + 0.4142f * Math.Min(dx, dz);
    }
}
