using System;
using UnityEngine;

/// <summary>
/// Moves its object from sunrise to sunset in mfTime seconds along an arc that rises mfOffsetY
/// above the straight line at its middle, then calls OnComplete. Reset starts a flight.
/// </summary>
public class Parabola : MonoBehaviour
{
    public Vector3 sunrise;
    public Vector3 sunset;
    public float mfOffsetY;
    public float mfTime = 1f;
    /// <summary>
    /// What the flight carries (the drop's pickup data), for the caller's use.
    /// </summary>
    public object mObj;
    public iTween.EaseType mEaseType = iTween.EaseType.linear;
    public Action<Parabola> OnComplete;

    private float mfElapsed;
    private bool mbFlying;

    public void Reset()
    {
        mfElapsed = 0f;
        mbFlying = true;
        transform.position = sunrise;
    }

    void Update()
    {
        if (!mbFlying)
        {
            return;
        }
        mfElapsed += Time.deltaTime;
        float t = mfTime > 0f ? Mathf.Clamp01(mfElapsed / mfTime) : 1f;
        if (mEaseType == iTween.EaseType.easeOutSine)
        {
            t = Mathf.Sin(t * Mathf.PI * 0.5f);
        }
        // 4t(1-t) is 0 at both ends and 1 in the middle.
        Vector3 pos = Vector3.Lerp(sunrise, sunset, t);
        pos.y += mfOffsetY * 4f * t * (1f - t);
        transform.position = pos;
        if (mfElapsed >= mfTime)
        {
            mbFlying = false;
            if (OnComplete != null)
            {
                OnComplete(this);
            }
        }
    }
}
