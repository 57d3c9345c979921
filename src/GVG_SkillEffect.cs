using UnityEngine;

/// <summary>
/// The guild-battle skill effect an object shows (its GVG_SkillEffect property): the effect number,
/// the loaded effect and the state of its load. A value held in a field of CGameObject.
/// </summary>
public struct GVG_SkillEffect
{
    public int effectFlag;
    public GameObject GVG_SkillEffectObject;
    // A load is in flight.
    public bool bLoadEffect;
    // Removed while loading: the load callback destroys it.
    public bool bDestroy;

    /// <summary>
    /// No effect object is shown.
    /// </summary>
    public bool Null
    {
        get { return GVG_SkillEffectObject == null; }
    }

    public bool Equals(int effect)
    {
        return effectFlag == effect;
    }
}
