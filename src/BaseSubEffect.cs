/*
 * Runs one pooled effect object per sub-effect, from pool or asset load through placement to its
 * return to the pool. It also gives the virtual hooks that subclasses override to place, turn,
 * hit-test and report the effect. InitLoadResource picks the pool key from the sub type. It then
 * either reuses a pooled object at once or loads the asset asynchronously. Both paths end in
 * InitSet, which tints, scales and places the object and then calls InitPosInBigCycle. LeaveSecene
 * returns the object to the pool and turns away any load still pending.
 */
using UnityEngine;

public class BaseSubEffect
{
    protected GameObject mSubEffectObj;
    protected PreskilleffectDataVo mEffectInfo;
    /// <summary>
    /// Stays 1 until InitSet replaces it with the effect data's radius.
    /// </summary>
    protected float mRealCollideSize = 1;
    /// <summary>
    /// Start point relative to the role at init time; CycleRegionEffect adds it back to the moving
    /// role position.
    /// </summary>
    protected Vector3 mInitSubPos = Vector3.zero;
    public Vector3 mOldOffsetVec3 = Vector3.zero;

    /// <summary>
    /// Pool key. It starts as the circle key and is left unchanged for sub types other than circle
    /// or arrow.
    /// </summary>
    int mPoolKeyName = 1022;

    /// <summary>
    /// Advanced on each leave so a load that completes afterwards can tell it is no longer wanted.
    /// </summary>
    int mLoadId = 0;

    public BaseSubEffect()
    {

    }

    public void InitLoadResource(PreskilleffectDataVo fInfo, Vector3 fInitPos)
    {
        if (fInfo != null)
        {
            SetPoolKeyName((PreSubSkillType)fInfo.mPreSubType);
            LoadResource(fInfo, fInitPos);
        }
    }

    public virtual void Update(Vector3 fOffsetVec3)
    {
        mOldOffsetVec3 = fOffsetVec3;
    }

    public void SetColor(bool isInCancal)
    {
        if (mSubEffectObj != null)
        {
            MeshRenderer tMesh = mSubEffectObj.GetComponentInChildren<MeshRenderer>();
            if (tMesh != null)
            {
                Material mMaterial = tMesh.material;
                if (mMaterial)
                {
                    if (!isInCancal)
                    {
                        // White is the normal tint; red is used when isInCancal is true.
                        mMaterial.SetColor("_TintColor", MRolePreEffect.RoleBaseEffectContorl.RoleInstance.mWhite);
                    }
                    else
                    {
                        mMaterial.SetColor("_TintColor", MRolePreEffect.RoleBaseEffectContorl.RoleInstance.mRedColor);
                    }
                }
            }
        }
    }

    public void LeaveSecene()
    {
        mLoadId++;
        SetObjActive(false);
        if (mSubEffectObj != null)
        {
            // The object goes back under the current pool key and the reference is cleared. Later
            // calls then do nothing until a new load.
            PoolManager.PushPrefab(mPoolKeyName, mSubEffectObj);
            mSubEffectObj = null;
        }
    }

    public virtual bool IsInSubRegion(Vector2 fPointVec2, Vector3 fOffsetVec3)
    {
        return false;
    }

    public virtual Vector3 GetPos(Vector3 fOffsetVec3)
    {
        return Vector3.zero;
    }

    public virtual void SetPos(Vector3 fOffsetVec3)
    {

    }
    protected virtual void InitPosInBigCycle(Vector3 fPos)
    {

    }
    protected virtual void SetRotate(Vector3 fOffsetVec2)
    {

    }

    void SetPoolKeyName(PreSubSkillType fSubType)
    {
        switch (fSubType)
        {
            case PreSubSkillType.CycleAreaType:
                mPoolKeyName = 1022;
                break;
            case PreSubSkillType.ArrowType:
                mPoolKeyName = 1021;
                break;
            default:
                break;
        }
    }

    void InitSet(PreskilleffectDataVo fInfo, Vector3 fInitPos)
    {
        mEffectInfo = fInfo;
        // Activated before tinting and scaling so the reused or new object is visible while it is
        // set up.
        GameObjectUtils.SetActive(mSubEffectObj, true);
        SetColor(false);
        mRealCollideSize = fInfo.mPreRadius;
        SetScale(fInfo.mPreScale);
        InitSubEffect();
        // Taken after the base placement so it holds the exact start point relative to the role.
        // InitPosInBigCycle runs last so a subclass can replace the placement made by
        // InitSubEffect.
        mInitSubPos = fInitPos - ObjectManager.mRole.Position;
        InitPosInBigCycle(fInitPos);
    }

    void LoadResource(PreskilleffectDataVo fInfo, Vector3 fInitPos)
    {
        mSubEffectObj = PoolManager.PopPrefab(mPoolKeyName);
        if (mSubEffectObj != null)
        {
            // A pooled object is detached from any parent before it is reused.
            mSubEffectObj.transform.parent = null;
            InitSet(fInfo, fInitPos);
        }
        else
        {
            // Captured now and compared in the callback; LeaveSecene changes mLoadId in the
            // meantime.
            int tLoadId = mLoadId;
            ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIEffectPath, fInfo.mResourcePath), false, (VarStore args) =>
            {
                GameObject tempObj = args[0] as GameObject;
                args.Collect();
                if (tempObj != null)
                {
                    GameObject tObj = CacheObjects.Instantiate(tempObj) as GameObject;
                    // The new instance is registered with the pool under this key whether or not
                    // this effect then adopts it.
                    PoolManager.CreatePrefabPools(mPoolKeyName, tObj, true);
                    if (tLoadId == mLoadId)
                    {
                        mSubEffectObj = tObj;
                        InitSet(fInfo, fInitPos);
                    }
                    else if (tObj != null)
                    {
                        // For a stale load the instance is hidden and kept in the pool for the
                        // next request.
                        tObj.SetActive(false);
                        PoolManager.PushPrefab(mPoolKeyName, tObj);
                    }
                }

                // The loaded asset is released in every case, even when the result is not a
                // GameObject.
                ResourceManager.UnloadAsset(args);
            });
        }

    }

    void InitSubEffect()
    {
        SetObjActive(true);
        InitSubEffectPos();
    }

    void SetObjActive(bool fisShow)
    {
        if (mSubEffectObj != null)
        {
            mSubEffectObj.SetActive(fisShow);
        }
    }

    void InitSubEffectPos()
    {
        if (mEffectInfo != null)
        {
            Vector3 fInitPosVec3 = Vector3.zero;
            fInitPosVec3.x = mEffectInfo.mOffsetX;
            fInitPosVec3.y = mEffectInfo.mOffsetY;
            fInitPosVec3.z = mEffectInfo.mOffsetZ;
            mSubEffectObj.transform.position = ObjectManager.mRole.Position + fInitPosVec3;
        }

    }

    void SetScale(float fScale)
    {
        if (mSubEffectObj != null)
        {
            mSubEffectObj.transform.localScale = fScale * Vector3.one;
        }
    }
}
