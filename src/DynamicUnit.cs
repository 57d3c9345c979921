using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A moving object of the scene (GameScene.CreateDynamicUnit): its place and facing, its model
/// (ins, loaded from res), and its moves, which the scene advances each frame: a straight move, a
/// path around the walk grid's walls, or an eased slide over a given time. Facings passed in are
/// radians; LookAt answers degrees. Objects that are colliders block the grid cells they stand on
/// for the others, unless those others don't compute collision.
/// </summary>
public class DynamicUnit : GameObjectUnit
{
    public delegate void MoveListener(bool bMoving);
    public delegate void PathEndListener();
    public delegate void PathInterruptedListener(Vector3 pos);
    public delegate void PathNextPointListener(Vector3 nextPoint);

    /// <summary>
    /// How EaseMove spends its time: evenly (byTime), or 3 slowing down toward the end, or 4
    /// speeding up then slowing down.
    /// </summary>
    public static class TimeType
    {
        public const int byTime = 1;
    }

    // 寻路最多查找的格子数
    public const int PATH_SEARCH_NODES = 30000;

    // 动态阻挡半径（格）
    const int COLLIDER_RADIUS = 0;
    // 平滑转向的速度（每秒）
    const float TURN_SPEED = 12f;

    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 target;              // 当前移动的目标点
    public Vector3 tryMoveTarget;       // TryMove 的结果
    public float speed = 5f;
    public bool moving;
    bool mIsCollider = true;
    // 阻挡其他对象 (from the moment it is set)
    public bool isCollider
    {
        get { return mIsCollider; }
        set
        {
            mIsCollider = value;
            UpdateCollider();
        }
    }
    public bool dontComputeCollision;   // 不受其他对象阻挡
    public float collisionSize = 0.2f;
    public int[,] grids;                // 自定义阻挡 (SetCustomCollision)
    public bool underwater;
    public bool needSampleHeight = true;
    public int createID;
    public int MoveType;
    public string bornEffectPrePath = string.Empty;

    public Action createInsListener;
    public Action<bool> activeListener;
    public Action destroyInsListener;
    public MoveListener moveListener;
    public PathEndListener pathEndListener;
    public PathInterruptedListener pathInterruptedListener;
    public PathNextPointListener pathNextPointListener;

    GameScene mScene;
    string mRes;
    bool mLoadPending;
    bool mLoadInCall;
    bool mActivePending;
    bool mReleased;

    bool mRotateWhileMoving = true;
    Quaternion mTargetRotation = Quaternion.identity;
    bool mTurning;

    List<Vector3> mPath;
    int mPathIndex;

    bool mEasing;
    Vector3 mEaseFrom;
    Vector3 mEaseTo;
    float mEaseTime;
    float mEaseElapsed;
    int mEaseType;

    float mCullingDistance = -1f;
    bool mShown = true;

    bool mColliderSet;
    Vector3 mColliderPos;
    bool mCustomCollision;
    Vector3 mCustomPos;

    class Link
    {
        public DynamicUnit unit;
        public Vector3 offset;
        public float orient;
    }
    List<Link> mLinks = new List<Link>();

    public DynamicUnit(GameScene scene, int id, string res)
    {
        mScene = scene;
        createID = id;
        mRes = res;
    }

    MapPath Map
    {
        get { return mScene.mapPath; }
    }

    #region 模型

    /// <summary>
    /// Loads the model now, or (not immediately) at the scene's next frame, once the creator has
    /// set the listeners. A model made inside an immediate call doesn't call createInsListener:
    /// the creator handles it.
    /// </summary>
    internal void LoadIns(bool bImmediately)
    {
        if (!bImmediately)
        {
            mLoadPending = true;
            return;
        }
        mLoadInCall = true;
        RequestIns();
        mLoadInCall = false;
    }

    void RequestIns()
    {
        mLoadPending = false;
        if (string.IsNullOrEmpty(mRes))
        {
            // No model to load: the unit gets its empty instance at once.
            OnInsLoaded(null);
            return;
        }
        if (thridPardResourManager != null)
        {
            thridPardResourManager(mRes, OnInsLoaded, null);
        }
        else
        {
            ResourceManager.LoadAsset(mRes, OnInsLoaded, null);
        }
    }

    void OnInsLoaded(VarStore store)
    {
        UnityEngine.Object asset = store != null ? store[0] as UnityEngine.Object : null;
        if (mReleased || ins != null)
        {
            return;
        }
        GameObject go = asset != null ? UnityEngine.Object.Instantiate(asset) as GameObject : null;
        if (go == null)
        {
            go = new GameObject();
        }
        go.name = UtilTools.StringBuilder(System.IO.Path.GetFileName(mRes), "_", createID);
        ins = go;
        insTrans = go.transform;
        ApplyTransform();
        go.SetActive(mShown);
        mActivePending = true;
        PlayBornEffect();
        if (!mLoadInCall && createInsListener != null)
        {
            createInsListener();
        }
    }

    void PlayBornEffect()
    {
        if (string.IsNullOrEmpty(bornEffectPrePath))
        {
            return;
        }
        Vector3 pos = position;
        ResourceManager.LoadAsset(bornEffectPrePath, (VarStore store) =>
        {
            GameObject prefab = store[0] as GameObject;
            if (prefab != null)
            {
                UnityEngine.Object.Instantiate(prefab, pos, rotation);
            }
            ResourceManager.UnloadAsset(store);
        }, null);
    }

    internal void Release(bool bDestroyIns, bool bImmediately)
    {
        mReleased = true;
        Stop();
        SetCollision(false);
        SetCustomCollision(false);
        mLinks.Clear();
        if (ins != null)
        {
            if (destroyInsListener != null)
            {
                destroyInsListener();
            }
            if (bDestroyIns)
            {
                if (bImmediately)
                {
                    UnityEngine.Object.DestroyImmediate(ins);
                }
                else
                {
                    UnityEngine.Object.Destroy(ins);
                }
            }
            ins = null;
            insTrans = null;
        }
    }

    /// <summary>
    /// Shows the model only within distance of the player's object; 0 or less shows it always.
    /// </summary>
    public void SetCullingDistance(float distance)
    {
        mCullingDistance = distance;
    }

    /// <summary>
    /// This is the player's own object: the centre of culling, not picked by touch.
    /// </summary>
    public void AsMainUint()
    {
        mScene.mMainUnit = this;
    }

    #endregion

    #region 阻挡

    /// <summary>
    /// Makes this object block (or stop blocking) the cells it stands on.
    /// </summary>
    public void SetCollision(bool bCollider)
    {
        isCollider = bCollider;
        UpdateCollider();
    }

    void UpdateCollider()
    {
        bool want = isCollider && !mReleased;
        if (mColliderSet && (!want || mColliderPos != position))
        {
            Map.SetDynamicCollision(mColliderPos, COLLIDER_RADIUS, false);
            mColliderSet = false;
        }
        if (want && !mColliderSet)
        {
            mColliderPos = position;
            Map.SetDynamicCollision(mColliderPos, COLLIDER_RADIUS, true);
            mColliderSet = true;
        }
    }

    /// <summary>
    /// Blocks (or frees) the cells of grids around the object, for a door or a wall it makes.
    /// </summary>
    public void SetCustomCollision(bool bBlock)
    {
        if (mCustomCollision)
        {
            Map.SetDynamicCollision(mCustomPos, grids, false);
            mCustomCollision = false;
        }
        if (bBlock && grids != null && !mReleased)
        {
            mCustomPos = position;
            Map.SetDynamicCollision(mCustomPos, grids, true);
            mCustomCollision = true;
        }
    }

    /// <summary>
    /// The farthest point toward dest a straight walk reaches (with its ground height when
    /// sampleHeight); blocked is true when it falls short.
    /// </summary>
    public Vector3 TryMove(Vector3 dest, out bool blocked, bool sampleHeight)
    {
        SetColliderFree(true);
        Vector3 pos = Map.LineCast(position, dest, !dontComputeCollision, out blocked);
        SetColliderFree(false);
        pos.y = sampleHeight ? mScene.SampleHeight(pos) : dest.y;
        tryMoveTarget = pos;
        return pos;
    }

    public Vector3 TryMove(Vector3 dest)
    {
        bool blocked;
        return TryMove(dest, out blocked, needSampleHeight);
    }

    // The object's own block never stops it.
    void SetColliderFree(bool free)
    {
        if (mColliderSet)
        {
            Map.SetDynamicCollision(mColliderPos, COLLIDER_RADIUS, !free);
        }
    }

    #endregion

    #region 朝向

    /// <summary>
    /// Turns to face pos at once; answers the facing in degrees.
    /// </summary>
    public float LookAt(Vector3 pos)
    {
        Vector3 dir = pos - position;
        dir.y = 0f;
        if (dir.sqrMagnitude < 0.000001f)
        {
            return rotation.eulerAngles.y;
        }
        float yaw = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
        SetRotation(Quaternion.Euler(0f, yaw, 0f));
        return rotation.eulerAngles.y;
    }

    /// <summary>
    /// Faces the radian orient, at once or turning over the next frames (bSmooth).
    /// </summary>
    public void RotaionY(float orient, bool bSmooth = false)
    {
        Quaternion q = Quaternion.Euler(0f, orient * Mathf.Rad2Deg, 0f);
        if (bSmooth)
        {
            mTargetRotation = q;
            mTurning = true;
        }
        else
        {
            SetRotation(q);
        }
    }

    public void SetRotation(Quaternion q)
    {
        rotation = q;
        mTargetRotation = q;
        mTurning = false;
        ApplyTransform();
    }

    #endregion

    #region 移动

    /// <summary>
    /// Walks straight to dest at speed (units a second), facing the way unless rotate is false;
    /// a wall on the way stops it there.
    /// </summary>
    public void Move(Vector3 dest, float fSpeed, bool rotate = true)
    {
        mPath = null;
        mEasing = false;
        StartMove(dest, fSpeed, rotate);
    }

    /// <summary>
    /// Walks to dest around the walls. pathFindResult of the scene's map says whether a way was
    /// found (the search looks at no more than maxNodes thousand cells); bIgnoreDynamic walks
    /// through other objects. pathNextPointListener hears each turn, pathEndListener the arrival,
    /// pathInterruptedListener a way that became blocked.
    /// </summary>
    public void FindPathMove(Vector3 dest, float fSpeed, bool rotate, int maxNodes, bool bIgnoreDynamic)
    {
        mEasing = false;
        SetColliderFree(true);
        List<Vector3> path = Map.FindPath(position, dest, !bIgnoreDynamic && !dontComputeCollision, maxNodes * 1000);
        SetColliderFree(false);
        if (!Map.pathFindResult || path.Count < 2)
        {
            Stop();
            return;
        }
        mPath = path;
        mPathIndex = 1;
        StartMove(mPath[1], fSpeed, rotate);
    }

    void StartMove(Vector3 dest, float fSpeed, bool rotate)
    {
        target = dest;
        speed = fSpeed > 0f ? fSpeed : speed;
        mRotateWhileMoving = rotate;
        if (rotate)
        {
            FaceTarget();
        }
        if (!moving)
        {
            moving = true;
            if (moveListener != null)
            {
                moveListener(true);
            }
        }
    }

    void FaceTarget()
    {
        Vector3 dir = target - position;
        dir.y = 0f;
        if (dir.sqrMagnitude > 0.000001f)
        {
            mTargetRotation = Quaternion.Euler(0f, Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg, 0f);
            mTurning = true;
        }
    }

    /// <summary>
    /// Stops any move where the object is.
    /// </summary>
    public void Stop()
    {
        mPath = null;
        mEasing = false;
        if (moving)
        {
            moving = false;
            if (moveListener != null)
            {
                moveListener(false);
            }
        }
    }

    /// <summary>
    /// Puts the object at pos facing the radian orient, stopping any move.
    /// </summary>
    public void OnLocation(Vector3 pos, float orient)
    {
        Stop();
        position = pos;
        if (needSampleHeight && mScene != null)
        {
            position.y = mScene.SampleHeight(position);
        }
        rotation = Quaternion.Euler(0f, orient * Mathf.Rad2Deg, 0f);
        mTargetRotation = rotation;
        UpdateCollider();
        ApplyTransform();
    }

    /// <summary>
    /// Slides to dest in time seconds, through anything, as easeType says (TimeType).
    /// </summary>
    public void EaseMove(Vector3 dest, float time, int easeType = TimeType.byTime)
    {
        Stop();
        mEaseFrom = position;
        mEaseTo = dest;
        mEaseTime = Mathf.Max(time, 0.0001f);
        mEaseElapsed = 0f;
        mEaseType = easeType;
        mEasing = true;
    }

    float Ease(float t)
    {
        switch (mEaseType)
        {
            case 3:
                return 1f - (1f - t) * (1f - t);
            case 4:
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            default:
                return t;
        }
    }

    /// <summary>
    /// Carries other along: it stands at offset (in this object's facing) and faces this object's
    /// way turned by the radian orient, until RemoveLinkDynamic.
    /// </summary>
    public void SetDynamicLink(Vector3 offset, float orient, DynamicUnit other)
    {
        if (other == null || other == this)
        {
            return;
        }
        RemoveLinkDynamic(other);
        Link link = new Link();
        link.unit = other;
        link.offset = offset;
        link.orient = orient;
        mLinks.Add(link);
        UpdateLinks();
    }

    public void RemoveLinkDynamic(DynamicUnit other)
    {
        mLinks.RemoveAll(l => l.unit == other);
    }

    #endregion

    #region 帧

    internal void Update(float deltaTime)
    {
        if (mLoadPending)
        {
            RequestIns();
        }
        // A new instance is shown (activeListener(true)) on the frame it stands, once the creator
        // has set the listeners; later changes come from the culling.
        if (mActivePending && ins != null)
        {
            mActivePending = false;
            if (mShown && activeListener != null)
            {
                activeListener(true);
            }
        }
        if (mEasing)
        {
            mEaseElapsed += deltaTime;
            float t = Mathf.Clamp01(mEaseElapsed / mEaseTime);
            position = Vector3.Lerp(mEaseFrom, mEaseTo, Ease(t));
            if (t >= 1f)
            {
                mEasing = false;
            }
        }
        else if (moving)
        {
            Advance(speed * deltaTime);
        }
        if (mTurning)
        {
            rotation = Quaternion.Lerp(rotation, mTargetRotation, TURN_SPEED * deltaTime);
            if (rotation == mTargetRotation)
            {
                rotation = mTargetRotation;
                mTurning = false;
            }
        }
        if (needSampleHeight)
        {
            position.y = mScene.SampleHeight(position);
        }
        UpdateCollider();
        UpdateCulling();
        ApplyTransform();
        UpdateLinks();
    }

    void Advance(float step)
    {
        Vector3 dir = target - position;
        dir.y = 0f;
        float dist = dir.magnitude;
        if (dist <= step)
        {
            position = new Vector3(target.x, position.y, target.z);
            if (mPath != null && mPathIndex + 1 < mPath.Count)
            {
                mPathIndex++;
                target = mPath[mPathIndex];
                if (mRotateWhileMoving)
                {
                    FaceTarget();
                }
                if (pathNextPointListener != null)
                {
                    pathNextPointListener(target);
                }
                return;
            }
            bool wasPath = mPath != null;
            Stop();
            if (wasPath && pathEndListener != null)
            {
                pathEndListener();
            }
            return;
        }
        Vector3 next = position + dir * (step / dist);
        bool blocked;
        SetColliderFree(true);
        Vector3 reach = Map.LineCast(position, next, !dontComputeCollision, out blocked);
        SetColliderFree(false);
        position = new Vector3(reach.x, position.y, reach.z);
        if (blocked)
        {
            bool wasPath = mPath != null;
            Stop();
            if (wasPath && pathInterruptedListener != null)
            {
                pathInterruptedListener(position);
            }
        }
    }

    void UpdateCulling()
    {
        bool show = true;
        DynamicUnit main = mScene.mMainUnit;
        if (mCullingDistance > 0f && main != null && main != this)
        {
            show = (main.position - position).magnitude <= mCullingDistance;
        }
        if (show != mShown)
        {
            mShown = show;
            if (ins != null)
            {
                ins.SetActive(show);
            }
            if (activeListener != null)
            {
                activeListener(show);
            }
        }
    }

    void ApplyTransform()
    {
        if (insTrans != null)
        {
            insTrans.position = position;
            insTrans.rotation = rotation;
        }
    }

    void UpdateLinks()
    {
        for (int i = 0; i < mLinks.Count; i++)
        {
            Link link = mLinks[i];
            link.unit.Stop();
            link.unit.position = position + rotation * link.offset;
            link.unit.rotation = rotation * Quaternion.Euler(0f, link.orient * Mathf.Rad2Deg, 0f);
            link.unit.mTargetRotation = link.unit.rotation;
            link.unit.ApplyTransform();
        }
    }

    #endregion
}
