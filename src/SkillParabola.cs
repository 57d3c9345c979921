/*
 * Lifts an object's transform along a vertical arc above the sampled ground height, then lands it
 * and reports completion. While the arc runs, it turns off the dynamic unit's own height sampling
 * and writes the combined height into that unit; on landing it turns sampling back on. miState
 * goes from 1 (ease up toward offsetY) to 2 (accelerating fall) to 0 (finish). If the object, its
 * dynamic unit or the scene is gone, it completes at once without re-enabling sampling.
 */
using UnityEngine;
using System;

public class SkillParabola : MonoBehaviour
{
    public Action<CGameObject> OnComplete;

    public float offsetY =2f;
    public float mfSpeed = 4;
    Transform mTrans;
    float mfTempY;
    float mfStep;
    float mfCurHeight;
    int miState = 1;

    public CGameObject mObj;
    float w;
    void Start ()
    {
        if(!CheckProtect)
        {
            ParabolaComplete();
            return;
        }
        mTrans = transform;

        mObj.mDynamicUnit.needSampleHeight = false;
        mfCurHeight = mTrans.position.y;
        w = 0;
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so OnComplete still runs while this component
    /// exists.
    /// </summary>
    void ParabolaComplete()
    {
        Destroy(this);
        if (OnComplete != null)
        {
            OnComplete(mObj);
        }
    }

    bool CheckProtect
    {
        get { return mObj != null && mObj.mDynamicUnit != null && GameSceneManager.scene != null; }
    }
	void Update ()
    {
        if (!CheckProtect)
        {
            ParabolaComplete();
            return;
        }

        if(miState==0)
        {
            if(mObj!= null && mObj.mDynamicUnit!= null)
            {
                mObj.mDynamicUnit.needSampleHeight = true;
            }
            // There is no return here: the rest of this Update still runs with mfTempY at 0, which
            // places the object on the sampled ground once more.
            ParabolaComplete();
        }

        mfStep = mfSpeed * Time.deltaTime;

        if(miState==1)
        {
            // Each frame closes a fraction (2 × step) of the remaining gap, which gives an
            // ease-out. E.g. offsetY 2, speed 4 and deltaTime 0.02 give step 0.08, so the first
            // frame moves 0 → 0.32. The fall begins once the gap is 1 or less, so the peak is
            // about offsetY - 1 whenever offsetY is above 1.
            mfTempY += (offsetY - mfTempY) * (mfStep * 2f);
            if(offsetY-mfTempY<=1)
            {
                miState=2;
            }
        }
        else if(miState==2)
        {
            // w grows by one step every frame and is subtracted every frame, so the drop speeds up
            // like gravity until the height is clamped at 0.
            w += mfStep;
            mfTempY -= w;
            if (mfTempY <=0)
            {
                mfTempY = 0;
                miState=0;
            }
        }
        if(mObj!=null)
        {
            mfCurHeight = GameSceneManager.scene.SampleHeight(mObj.Position, true);
            mTrans.position = new Vector3(mTrans.position.x, mfCurHeight + mfTempY, mTrans.position.z);
            if (mObj.mDynamicUnit!=null)
            {
                mObj.mDynamicUnit.position.y = mTrans.position.y;
            }
        }
    }
}
