/*
 * Tweens its own transform to a uniform target scale through TweenerManager and then removes this
 * component. Play starts the tween. Playing reports whether it is still running. Finish is the
 * tween callback: it clears the flag and destroys the component. If the target scale is already
 * reached, Play destroys the component without starting a tween.
 */
using UnityEngine;
public class ScaleBuffEffect : MonoBehaviour
{
    CTweenScale ts;
    Transform mTrans;
    bool bPlaying = false;
    public bool Playing
    {
        get
        {
            return bPlaying;
        }
    }

    void Awake()
    {
        mTrans = transform;
    }

    public void Play(float _time,float _scale)
    {
        if (mTrans == null)
        {
            mTrans = transform;
        }
        if (mTrans == null)
        {
            return;
        }

        // Only the x component is compared, so a non-uniform scale whose x already matches counts
        // as reached.
        float zoom = mTrans.localScale.x;
        if (MathUtils.FloatEquals(zoom, _scale))
        {
            GameObject.Destroy(this);
            return;
        }

        bPlaying = true;
        ts = TweenerManager.Instance.BeginScale(mTrans.gameObject, _time, Vector3.one * _scale);
        ts.method = CTweener.Method.EaseInOut;
        ts.callback=Finish;
    }

    void Finish()
    {
        bPlaying = false;
        GameObject.Destroy(this);
    }

    void OnDestroy()
    {
        mTrans = null; 
    }
}
