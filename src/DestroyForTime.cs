using UnityEngine;

/// <summary>
/// Removes its object time seconds after it is enabled: destroyed when isDestory is set, else
/// handed to the effect destroyer that EffectControl registers (which pools effects).
/// </summary>
public class DestroyForTime : MonoBehaviour
{
    public delegate void DestroyEffectFunc(GameObject o, bool forceDistroy);

    private static DestroyEffectFunc mDestroyEffect;

    public float time = 1f;
    public bool isDestory = false;

    private float mfElapsed;

    public static void SetDestroyEffect(DestroyEffectFunc func)
    {
        mDestroyEffect = func;
    }

    void OnEnable()
    {
        mfElapsed = 0f;
    }

    void Update()
    {
        mfElapsed += Time.deltaTime;
        if (mfElapsed < time)
        {
            return;
        }
        mfElapsed = 0f;
        if (isDestory || mDestroyEffect == null)
        {
            Destroy(gameObject);
        }
        else
        {
            mDestroyEffect(gameObject, true);
        }
    }
}
