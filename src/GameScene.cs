using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene the player walks in: its walk grid (mapPath) and its moving objects (DynamicUnit),
/// which it moves each frame. new GameScene(true) makes the main scene (GameScene.mainScene, the
/// previous one is destroyed); Read loads its walk grid. root is the object whose behaviour drives
/// the scene's frames and runs the scene loaders' coroutines.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Runs the main scene's frame.
    /// </summary>
    public class Root : MonoBehaviour
    {
        void Update()
        {
            if (mainScene != null)
            {
                mainScene.Update(Time.deltaTime);
            }
        }
    }

    public static GameScene mainScene;

    // 同屏显示的其他玩家上限
    public static int maxDynaUnit = 30;

    static Root sRoot;

    public static MonoBehaviour root
    {
        get
        {
            if (sRoot == null)
            {
                GameObject go = new GameObject("GameScene");
                Object.DontDestroyOnLoad(go);
                sRoot = go.AddComponent<Root>();
            }
            return sRoot;
        }
    }

    public MapPath mapPath = new MapPath();

    // 平均帧率
    public float fps = 30f;

    List<DynamicUnit> mUnits = new List<DynamicUnit>();
    int mCreateID;
    internal DynamicUnit mMainUnit;

    public GameScene(bool bMain)
    {
        if (bMain)
        {
            if (mainScene != null)
            {
                mainScene.Destroy();
            }
            mainScene = this;
            root.enabled = true;
        }
    }

    /// <summary>
    /// Whether moving objects block each other's way (the dynamic collision of mapPath).
    /// </summary>
    public bool enableDynamicGrid
    {
        get { return mapPath.enableDynamic; }
        set { mapPath.enableDynamic = value; }
    }

    public void Read(byte[] bytes)
    {
        mapPath.Read(bytes);
    }

    /// <summary>
    /// A moving object at pos whose model (res) loads in the background. moveType and
    /// cullingDistance as DynamicUnit.MoveType and SetCullingDistance (-1: always shown).
    /// </summary>
    public DynamicUnit CreateDynamicUnit(Vector3 pos, string res, float collisionSize = 0.2f, int moveType = 0, int cullingDistance = -1)
    {
        DynamicUnit unit = NewUnit(pos, res, collisionSize, moveType, cullingDistance);
        unit.LoadIns(false);
        return unit;
    }

    /// <summary>
    /// As CreateDynamicUnit, the model made before this returns when it can be loaded at once.
    /// </summary>
    public DynamicUnit CreateDynamicUnitImmediately(Vector3 pos, string res, float collisionSize = 0.2f, int moveType = 0, int cullingDistance = -1)
    {
        DynamicUnit unit = NewUnit(pos, res, collisionSize, moveType, cullingDistance);
        unit.LoadIns(true);
        return unit;
    }

    DynamicUnit NewUnit(Vector3 pos, string res, float collisionSize, int moveType, int cullingDistance)
    {
        DynamicUnit unit = new DynamicUnit(this, ++mCreateID, res);
        unit.collisionSize = collisionSize;
        unit.MoveType = moveType;
        if (cullingDistance > 0)
        {
            unit.SetCullingDistance(cullingDistance);
        }
        unit.OnLocation(pos, 0f);
        mUnits.Add(unit);
        return unit;
    }

    /// <summary>
    /// Takes the object out of the scene; bDestroyIns destroys its model too (at once with
    /// bImmediately, else at the frame's end).
    /// </summary>
    public void RemoveDynamicUnit(DynamicUnit unit, bool bDestroyIns = true, bool bImmediately = false)
    {
        if (unit == null || !mUnits.Remove(unit))
        {
            return;
        }
        if (mMainUnit == unit)
        {
            mMainUnit = null;
        }
        unit.Release(bDestroyIns, bImmediately);
    }

    /// <summary>
    /// The ground height at pos (the grid's, 0 for a flat scene). bTerrain: the ground itself,
    /// without objects standing on it.
    /// </summary>
    public float SampleHeight(Vector3 pos, bool bTerrain = false)
    {
        return mapPath.SampleHeight(pos);
    }

    /// <summary>
    /// True when an object of that size (radius) can stand at pos.
    /// </summary>
    public bool IsValidForWalk(Vector3 pos, float size)
    {
        return mapPath.IsWalkable(pos, size, false);
    }

    /// <summary>
    /// The path from from to to (see MapPath.FindPath); dynamicMode 1 counts the moving objects' blocks.
    /// </summary>
    public void RequestPaths(Vector3 from, Vector3 to, int dynamicMode, out List<Vector3> path)
    {
        path = mapPath.FindPath(from, to, dynamicMode == 1, DynamicUnit.PATH_SEARCH_NODES);
    }

    /// <summary>
    /// The shown object under the pointer nearest the camera, within maxDistance; null when none.
    /// </summary>
    public DynamicUnit GetTouchDynamicUnit(float maxDistance)
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return null;
        }
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        DynamicUnit best = null;
        float bestDist = maxDistance;
        for (int i = 0; i < mUnits.Count; i++)
        {
            DynamicUnit unit = mUnits[i];
            if (unit.ins == null || !unit.ins.activeInHierarchy || unit == mMainUnit)
            {
                continue;
            }
            Vector3 center = unit.position + Vector3.up;
            float along = Vector3.Dot(center - ray.origin, ray.direction);
            if (along < 0f || along > bestDist)
            {
                continue;
            }
            float off = (ray.origin + ray.direction * along - center).magnitude;
            if (off <= unit.collisionSize + 0.5f)
            {
                best = unit;
                bestDist = along;
            }
        }
        return best;
    }

    void Update(float deltaTime)
    {
        if (deltaTime > 0f)
        {
            fps = Mathf.Lerp(fps, 1f / deltaTime, 0.1f);
        }
        DynamicUnit[] units = mUnits.ToArray();
        for (int i = 0; i < units.Length; i++)
        {
            units[i].Update(deltaTime);
        }
    }

    /// <summary>
    /// Removes every object and their models; the main scene is then none.
    /// </summary>
    public void Destroy()
    {
        DynamicUnit[] units = mUnits.ToArray();
        for (int i = 0; i < units.Length; i++)
        {
            RemoveDynamicUnit(units[i], true, false);
        }
        if (mainScene == this)
        {
            mainScene = null;
        }
    }
}
