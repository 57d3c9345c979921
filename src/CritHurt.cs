/*
 * Animates a critical-hit popup: it pops out to a random point right and up, springs to a second
 * random point left and higher, then drifts down toward a third point. Begin adds or reuses the
 * component, records its current local position as the origin and starts the sequence. StartFn
 * resets the timers and launches position, alpha and scale tweens. The first position tween's
 * callback starts the spring, and the spring's end sets Second so that Update begins the drift.
 * Update finishes through onFinished, or destroys the object when there is none, after about 1.1
 * seconds or when the drift timer runs out.
 */
using UnityEngine;

public class CritHurt : MonoBehaviour
{
    public float m_timer = 1f;
    Vector3 target;

    public delegate void OnFinished(CritHurt spring);
    public OnFinished onFinished;

    private float mfDesotryTime = 1.1f;
    Transform mTrans; 
    bool Second;

    Vector3 FirstTarget;
    Vector3 SecondTarget;
    Vector3 ThiryTarget;

    UIRect mRect;

    private void Awake()
    {
        mTrans = transform;
        mRect = GetComponent<UIRect>();
    }

    static public CritHurt Begin(GameObject go, OnFinished onFinish)
    {
        CritHurt dmg = go.GetComponent<CritHurt>();
        if (dmg == null) dmg = go.AddComponent<CritHurt>();

        // The origin is read on every Begin, so a reused component starts from wherever the object
        // currently sits.
        dmg.target = dmg.transform.localPosition;
        dmg.onFinished = onFinish;
        dmg.StartFn();
        return dmg;
    }

    private void StartFn()
    {
        if (mTrans == null)
        {
            // Without a transform, the popup finishes at once.
            if (onFinished != null)
            {
                onFinished(this); 
                onFinished = null;
            }
            return;
        }

        Second = false;
        m_timer = 1f;
        mfDesotryTime = 1.1f;
        mTrans.localPosition = target;
        Vector3 pos = Vector3.zero;
        // The first stop lies right of and above the origin by 70 and 20 units plus random
        // whole-number amounts.
        pos.x = target.x + 70f + Random.Range(90,0);
        pos.y = target.y + 20f + Random.Range(0, 50);
        pos.z = 0;
        FirstTarget = pos;

        // The integer Range excludes its upper bound, so the second stop is 51 to 100 units left
        // and 70 to 119 up.
        pos.x = target.x + Random.Range(-100, -50);
        pos.y = target.y + 70f + Random.Range(0,50);
        pos.z = 0;
        SecondTarget = pos;

        pos.x = SecondTarget.x;
        // The third stop shares the second stop's x and lies below it.
        pos.y = SecondTarget.y - Random.Range(100,50);
        pos.z = 0;
        ThiryTarget = pos;

        CTweenPosition cTweenPos = TweenerManager.Instance.BeginPosition(gameObject, 0.08f, FirstTarget);
        cTweenPos.callback = TweenFinished1;

        // A fade from 0 to 1 over 0.2 s and growth from zero to half size over 0.1 s run alongside
        // the 0.08 s move.
        mRect.alpha = 0.0f;
        TweenerManager.Instance.BeginAlpha(gameObject, 0.2f, 1f);

        mTrans.localScale = Vector3.zero;
        TweenerManager.Instance.BeginScale(gameObject, 0.1f, Vector3.one/2);
    }

    private void TweenFinished1()
    {
        if (mTrans == null && onFinished!=null) { onFinished(this); return; }

        // Springs toward the second stop with strength 40, while scale restarts at half size and
        // grows to full over 0.08 s.
        SpringPosition spPos=SpringPosition.Begin(gameObject, SecondTarget, 40f);
        spPos.onFinished =TweenFinished2;

        mTrans.localScale = new Vector3(0.5f, 0.5f, 0f);
        TweenerManager.Instance.BeginScale(gameObject, 0.08f, Vector3.one);
    }
    private void TweenFinished2( SpringPosition sp)
    {
        Second = true;
    }

    void Update()
    {
        // The lifetime counter runs from the first frame in every phase, so the popup ends at 1.1
        // s even in mid-animation.
        mfDesotryTime -= Time.deltaTime;
        if (mfDesotryTime <= 0)
        {
            if (gameObject != null)
            {
                if (onFinished != null)
                {
                    onFinished(this);
                }
                else
                    DelegateProxy.GameDestory(gameObject); 
            }
            else
                DelegateProxy.GameDestory(gameObject);
            return;
        }

        if (!Second)
            return;

        if (mTrans == null && onFinished != null)
        {
            onFinished(this);
            return;
        }

        m_timer -= Time.deltaTime;
        if (m_timer <= 0)
        {
            // Ends the drift phase by resetting Second and m_timer before finishing.
            Second = false;
            m_timer = 1f;
            if (onFinished != null)
            {
                onFinished(this);
            }
            else if (gameObject != null)
            {
                DelegateProxy.GameDestory(gameObject);
            }
            return;
        }

        // Lerp with a factor of deltaTime eases toward the third stop, covering about that
        // fraction of the remaining distance each frame, e.g. 1.6% at 60 fps.
        mTrans.localPosition = Vector3.Lerp(mTrans.localPosition, ThiryTarget, 1f*Time.deltaTime);
    }

    void OnDestroy()
    {
        // Clearing mTrans lets later tween callbacks and Update see that the popup is gone.
        mTrans = null;
    }
}
