using UnityEngine;

/// <summary>
/// The hit flash of a model: put on the model when it is hurt, it lights its materials (_Flash)
/// for flashTime seconds and then takes itself off, so the next hit can add it again.
/// </summary>
public class ObjectFlash : MonoBehaviour
{
    public float flashTime = 0.15f;

    private float mTime = 0f;
    private Renderer[] mRenderers;

    void Start()
    {
        mRenderers = GetComponentsInChildren<Renderer>();
        SetFlash(1f);
    }

    void Update()
    {
        mTime += Time.deltaTime;
        if (mTime >= flashTime)
        {
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        SetFlash(0f);
    }

    void SetFlash(float value)
    {
        if (mRenderers == null)
        {
            return;
        }
        for (int i = 0; i < mRenderers.Length; i++)
        {
            if (mRenderers[i] != null && mRenderers[i].material != null)
            {
                mRenderers[i].material.SetFloat("_Flash", value);
            }
        }
    }
}
