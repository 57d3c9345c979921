/*
 * Shows an arrow model under a parent that turns toward a target point or transform, and is
 * visible only while the parent's ground-plane distance to the target lies in a configured band.
 * Start loads the arrow asynchronously, and its callback either builds the child or destroys the
 * host. Update then faces the target each frame, rechecks the distance every few tenths of a
 * second, and destroys the host once mbArrowPrompShow is false with no load pending.
 */
using UnityEngine;

public class DirectArrowPrompt : MonoBehaviour
{
    /// <summary>
    /// The caller must set this true before the load completes; otherwise the callback or Update
    /// destroys the host.
    /// </summary>
    public bool mbArrowPrompShow = false;
    public bool mbArrowPrompLoad = false;

    public Vector3 mTargetPoint = Vector3.zero;
    public Transform mTargetTrans = null;

    public Transform mParentTrans = null;
    public GameObject mTargetChildGo = null;

    private Transform mTrans = null;
    private float mfMinDis = 3f;
    private float mfMaxDis = 30f;

    private float mfDaley = 0.3f;
    private float mfCurDaley =0f;
    /// <summary>
    /// dist is only a fallback: while target is set, Update overwrites mTargetPoint with the
    /// target's position.
    /// </summary>
    public static DirectArrowPrompt DisplayDirArrow(Vector3 dist,Transform target, Transform Parent)
    {
        GameObject go = new GameObject("DirArrowPrompt");
        go.transform.parent = Parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        DirectArrowPrompt prompt = go.AddComponent<DirectArrowPrompt>();
        prompt.mParentTrans = Parent;
        prompt.mTargetPoint = dist;
        prompt.mTargetTrans = target;

        return prompt;
    }

	// Use this for initialization
	void Start () 
    {
        mTrans = transform;
        // Config values replace the 3 and 30 defaults, which also serve as the parse fallbacks.
        mfMinDis = UtilTools.FloatParse(GameConfigManager.GetConfigDataById("MinDisArrowPrompt"), mfMinDis);
        mfMaxDis = UtilTools.FloatParse(GameConfigManager.GetConfigDataById("MaxDisArrowPrompt"), mfMaxDis);

        mbArrowPrompLoad = true;
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.WeaponPath, "arrow"), delegate(SysUtils.VarStore args)
        {
            // With a null asset only this flag is cleared, so Update then either destroys the host
            // or returns every frame with no child.
            mbArrowPrompLoad = false;
            Object asset = args[0] as Object;
            if (asset != null)
            {
                if (mbArrowPrompShow)
                {
                    mTargetChildGo = CacheObjects.Instantiate(asset, Vector3.zero, Quaternion.identity) as GameObject;
                    if (mTargetChildGo != null)
                    {
                        mTargetChildGo.transform.parent = mTrans;
                        mTargetChildGo.transform.localScale = Vector3.one * 2f;
                        mTargetChildGo.transform.localPosition = Vector3.up * 2f;

                        // Runs one pass at once so the arrow faces the target without waiting a
                        // frame.
                        Update();
                    }
                }
                else
                {
                    DelegateProxy.GameDestory(gameObject);
                }
            }
        }, null); 
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (!mbArrowPrompShow)
        {
            // A pending load keeps the host alive so the callback can still run and clean up.
            if (!mbArrowPrompLoad)
            {
                DelegateProxy.GameDestory(gameObject);
            }

            return;
        }

        if (!mbArrowPrompLoad)
        {
            if (mTargetChildGo == null)
            {
                return;
            }
            if (mTargetTrans != null)
            {
                mTargetPoint = mTargetTrans.position;
            }
            if (mTargetChildGo.activeSelf)
            {
                mTrans.rotation = Quaternion.LookRotation(mTargetPoint - mTrans.position);
            }

            // Facing above is updated every frame, but the visibility check below runs at most
            // once per mfDaley (0.3 s).
            if (mfCurDaley > 0.0f)
            {
                mfCurDaley -= Time.deltaTime;

                return;
            }

            mfCurDaley = mfDaley;

            if (mParentTrans != null)
            {
                var fdis = MathUtils.Distance2D(mParentTrans.position.x, mParentTrans.position.z, mTargetPoint.x, mTargetPoint.z);
                // The visible band is [min, max): with the defaults, 2.9 and 30 hide the arrow,
                // while 3 and 29.9 show it.
                if (fdis < mfMinDis || fdis >= mfMaxDis)
                {
                    if (mTargetChildGo.activeSelf)
                    {
                        mTargetChildGo.SetActive(false);
                    }
                }
                else
                {
                    if (!mTargetChildGo.activeSelf)
                    {
                        // Turned before activation so the first visible frame already faces the
                        // target.
                        mTrans.rotation = Quaternion.LookRotation(mTargetPoint - mTrans.position);
                        mTargetChildGo.SetActive(true);
                    }
                }
            }
        }
	}

    void OnDestroy()
    {
        mTargetTrans = null;
        mParentTrans = null;
        mTargetChildGo = null;
        mTrans = null;
    }
}
