// Stand-in for NGUI's NGUITools: object helpers (adding a prefab copy under a parent, layers,
// parent lookup), the game's UI sound hook and its particle scaling for models shown in the UI.
using UnityEngine;

public static class NGUITools
{
    public delegate void PlaySoundEvent(UIPlaySound.SoundMode mode);

    static PlaySoundEvent mPlaySound;

    /// <summary>The game's player for UI sounds; UIPlaySound plays through it.</summary>
    public static void SetPlaySoundEvent(PlaySoundEvent ev) { mPlaySound = ev; }

    internal static void PlaySound(UIPlaySound.SoundMode mode)
    {
        if (mPlaySound != null) mPlaySound(mode);
    }

    /// <summary>A copy of prefab under parent, at its origin with unit scale, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? FindInParents<T>(go.transform) : null;
    }

    /// <summary>The first T on t or one of its parents.</summary>
    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
    }

    /// <summary>
    /// Would tell the widgets under go that their parent changed; widgets here look their panel up
    /// on each use, so none needs telling.
    /// </summary>
    public static void MarkParentAsChanged(GameObject go) { }

    /// <summary>
    /// Scales the particle systems under go by scale, so effects on a model shown in the UI keep
    /// their size relative to the model.
    /// </summary>
    public static void AdjustParticlesToUI(GameObject go, float scale)
    {
        if (go == null) return;
        foreach (ParticleSystem ps in go.GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.startSize *= scale;
            ps.startSpeed *= scale;
        }
    }
}
