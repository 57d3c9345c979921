/*
 * Moves a projectile toward a target object or a fixed point, then fires its completion callbacks
 * and hands itself to the effect system. Start lifts the start point by OffsetY, applies
 * mOffsetPos in local space, picks the destination and fixes the per-frame step. The destination
 * is the target's lifted position, a given point, or a point mfAttackDistance ahead. Update
 * re-aims at a live target and advances one step. On arrival it runs Complete, then
 * CompleteWithParams, clears them through OnCached, and, if AutoDestory is set, detaches,
 * deactivates and destroys the object through EffectControl. Reset and ReStart let an instance be
 * reused.
 */
using System;
using UnityEngine;

public class Bullet : MonoBehaviour
{
	private static float mTaiQingAngleDistance = 0f;
    public static float TaiQingAngleDistance
    {
        get
        {
            // 0 doubles as "not loaded", so the config value is read once. If it parses to 0, it
            // is read again on every access.
            if (mTaiQingAngleDistance == 0)
            {
                string strDist = GameConfigManager.GetConfigDataById("RemoteMultiDist");
                mTaiQingAngleDistance = UtilTools.FloatParse(strDist);
            }
            return mTaiQingAngleDistance;
        }
    }
	//info
	public System.Action Complete;
	public System.Action<CGameObject> CompleteWithParams;
	public Vector3 mOffsetPos = new Vector3();
	public bool bSetOffsetY = true;
	public Vector3 mTarVec = Vector3.zero;
	public CGameObject mTarget = null;

	private Transform mTrans = null;

	public bool TargetIsObj = true;
	public float Speed = 35;
	public float mfAttackDistance = 10;
	public bool AutoDestory = true;

	public const float OffsetY = 1.8f;

    public static Vector3 GetNoTargetDist(Transform trans, float distance)
    {
        if (trans == null)
        {
            return Vector3.zero;
        }
        // Builds a local point OffsetY up and distance forward and converts it to world space, so
        // the transform's rotation and scale both apply.
        Vector3 targetPos = Vector3.zero;
        targetPos.x = 0f;
        targetPos.y = OffsetY;
        targetPos.z = distance;
        return trans.TransformPoint(targetPos);
    }

    public static Vector3 GetNoTargetDist(Quaternion rotation, Vector3 pos, Vector3 dir)
    {
        // Rotates the direction by rotation and offsets it from pos.
        return pos + (rotation * dir);
    }

    private bool inited = false;
    private float mfStep = 0;
	void Start () 
	{
		mTrans = transform;
		if(bSetOffsetY)
		{
			Vector3 pos = Vector3.zero;
			pos.x = mTrans.position.x;
			pos.y = mTrans.position.y + OffsetY;
			pos.z = mTrans.position.z;
			mTrans.position = pos;
		}
		// mOffsetPos is applied in the local space of the already-lifted transform.
		mTrans.position = mTrans.TransformPoint(mOffsetPos);
		if(TargetIsObj)
		{
            if (mTarget == null)
			{
                // A zero mTarVec counts as unset and is replaced by a point mfAttackDistance
                // ahead. When TargetIsObj is false, mTarVec is used exactly as given.
                if (mTarVec.Equals(Vector3.zero))
				{
                    mTarVec = GetNoTargetDist(mTrans, mfAttackDistance);
				}
			}
			else
			{
                Vector3 targetPos = Vector3.zero;
                targetPos.x = mTarget.Position.x;
                targetPos.y = mTarget.Position.y + OffsetY;
                targetPos.z = mTarget.Position.z;
                mTarVec = targetPos;				
			}
		}
		
        // The step length is computed once from the frame time at Start and then used unchanged
        // every frame. At Speed 35 and a 0.02 s frame, it is 0.7 units.
        mfStep = Time.deltaTime * Speed;
		mTrans.rotation = Quaternion.LookRotation(mTarVec - mTrans.position);

        inited = true;
	}
	
    void Update()
    {
        if (mTrans == null)
        {
            DelegateProxy.GameDestory(this);
            return;
        }
        // A live target is tracked again every frame, so the bullet homes in; without one, it
        // flies straight at mTarVec.
        if (mTarget != null)
        {
            Vector3 targetPos = Vector3.zero;
            targetPos.x = mTarget.Position.x;
            targetPos.y = mTarget.Position.y + OffsetY;
            targetPos.z = mTarget.Position.z;
            mTarVec = targetPos;

            mTrans.rotation = Quaternion.LookRotation(mTarVec - mTrans.position);
        }
        mTrans.Translate(Vector3.forward * mfStep);
        // The arrival tolerance is one step plus 0.5 units, measured in 2D by MathUtils. On
        // arrival the bullet snaps onto mTarVec instead of overshooting.
        if (MathUtils.Distance2DLessEqual(mTrans.position, mTarVec, mfStep + 0.5f)) //移动步骤大于距离，则可以认为距离为0 
        {
            mTrans.position = mTarVec;

            if (Complete != null)
            {
                // Each callback is cleared whether it succeeds or throws. On an exception, the
                // component is destroyed and the error logged, and the next callback still runs.
                try
                {
                    Complete();
                    Complete = null;
                }
                catch (Exception e)
                {
                    Complete = null;
                    DelegateProxy.GameDestory(this);
                    LogSystem.LogError("Complete  Error::", e.ToString());
                }
            }
            if (CompleteWithParams != null)
            {
                try
                {
                    CompleteWithParams(mTarget);
                    CompleteWithParams = null;
                }
                catch (Exception e)
                {
                    CompleteWithParams = null;
                    DelegateProxy.GameDestory(this);
                    LogSystem.LogError("CompleteWithParams  Error::", e.ToString());
                }
            }

            // OnCached clears both callbacks and the target even when AutoDestory is false, so
            // later arrivals run no callbacks.
            OnCached();
            if (AutoDestory)
            {
                base.gameObject.transform.parent = null;
                base.gameObject.SetActive(false);
                EffectControl.DestroyEffect(base.gameObject, true);
            }
        }
    }
	
    void OnCached()
    {
        Complete = null;
        CompleteWithParams = null;
        mTarget = null;
    }

    public void Reset()
    {
        // Restores the field defaults but leaves mOffsetPos, Complete and CompleteWithParams
        // unchanged.
        bSetOffsetY = true;
        mTarVec = Vector3.zero;
        TargetIsObj = true;
        Speed = 35;
        mfAttackDistance = 10;
        AutoDestory = true;
        mTarget = null;
    }

    public void ReStart()
    {
    	// Reruns Start only after Start has run once; before that, Unity runs Start itself.
    	if (inited)
    	{
    		Start();
    	}
    }
}
