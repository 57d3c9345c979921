using UnityEngine;

/// <summary>
/// Loads the effect named by strEffectName and puts it on this part of a model, at the part's
/// origin. LoadModelComplete hears of each effect so screens can fit it to the interface.
/// </summary>
public class ModelLoadEffect : MonoBehaviour
{
    public delegate void CallLoadAsset(string strFileName, AssetCallBack callback, VarStore store = null);

    /// <summary>
    /// Set at start (GameEntry); while null, loading falls back to Resources.
    /// </summary>
    public static CallLoadAsset LoadFunc = null;

    /// <summary>
    /// Path of the effect, set on the prefab.
    /// </summary>
    public string strEffectName = string.Empty;

    public System.Action<GameObject> LoadModelComplete;

    private GameObject mEffect;

    void Start()
    {
        if (string.IsNullOrEmpty(strEffectName) || mEffect != null)
        {
            return;
        }
        if (LoadFunc != null)
        {
            LoadFunc(strEffectName, OnEffectLoaded);
        }
        else
        {
            VarStore store = VarStore.CreateVarStore();
            store.PushParams(Resources.Load(strEffectName));
            OnEffectLoaded(store);
        }
    }

    private void OnEffectLoaded(VarStore args)
    {
        Object asset = args[0] as Object;
        args.Collect();
        // The part may be gone by the time the effect arrives.
        if (asset == null || this == null)
        {
            return;
        }
        mEffect = Object.Instantiate(asset) as GameObject;
        if (mEffect == null)
        {
            return;
        }
        Transform trans = mEffect.transform;
        trans.parent = transform;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
        mEffect.layer = gameObject.layer;

        if (LoadModelComplete != null)
        {
            LoadModelComplete(mEffect);
        }
    }
}
