using System;
using UnityEngine;

/// <summary>
/// Runs a monkey of the monkey game along a parabola across the screen. A click on it stops the run
/// and goes to the click handler given to Init (with the monkey's kind); a run that ends unhit is
/// announced through OnCallMonkeys (kind, monkey).
/// </summary>
public class ParabolicFormula : MonoBehaviour
{
    // Height of the arc over the straight line, in pixels.
    const float ArcHeight = 200f;

    public static UserDelegate OnCallMonkeys = new UserDelegate();

    Action<int, GameObject> mOnClick;
    int mFlag;
    Vector3 mStart;
    Vector3 mEnd;
    float mTime;
    float mElapsed;
    bool mMoving;

    public void Init(Action<int, GameObject> onClick, int flag)
    {
        mOnClick = onClick;
        mFlag = flag;
        UIEventListener.Get(gameObject).onClick = OnClickMonkey;
    }

    /// <summary>
    /// From one screen point to another (pixels, y from the top edge) in time seconds; fromRight
    /// turns the monkey to face left.
    /// </summary>
    public void BeginMove(int xBegin, int yBegin, int xEnd, int yEnd, float time, bool fromRight)
    {
        mStart = ScreenToLocal(xBegin, yBegin);
        mEnd = ScreenToLocal(xEnd, yEnd);
        mTime = Mathf.Max(time, 0.01f);
        mElapsed = 0f;
        mMoving = true;
        transform.localPosition = mStart;
        Vector3 scale = transform.localScale;
        scale.x = fromRight ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        transform.localScale = scale;
    }

    static Vector3 ScreenToLocal(int x, int y)
    {
        return new Vector3(x - Screen.width * 0.5f, Screen.height * 0.5f - y, 0f);
    }

    void Update()
    {
        if (!mMoving)
        {
            return;
        }
        mElapsed += Time.deltaTime;
        float t = Mathf.Clamp01(mElapsed / mTime);
        Vector3 pos = Vector3.Lerp(mStart, mEnd, t);
        pos.y += 4f * ArcHeight * t * (1f - t);
        transform.localPosition = pos;
        if (t >= 1f)
        {
            mMoving = false;
            OnCallMonkeys.ExecuteCalls(mFlag, gameObject);
        }
    }

    void OnClickMonkey(GameObject go)
    {
        if (!mMoving)
        {
            return;
        }
        mMoving = false;
        if (mOnClick != null)
        {
            mOnClick(mFlag, gameObject);
        }
    }
}
