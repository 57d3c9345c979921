// Stand-in for NGUI's SpringPosition: springs an object to a target local position over the
// frames and calls onFinished (with itself, in the game's version) on arrival.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished(SpringPosition sp);

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    /// <summary>The game's data for its onFinished handler.</summary>
    public object obj;

    void Update()
    {
        Transform t = transform;
        Vector3 after = Vector3.Lerp(t.localPosition, target, NGUIMath.SpringFactor(strength, Time.unscaledDeltaTime));
        bool done = (target - after).sqrMagnitude < 0.01f;
        t.localPosition = done ? target : after;
        if (!done) return;
        enabled = false;
        if (onFinished != null) onFinished(this);
    }

    /// <summary>Starts go's spring (added if it has none) toward pos; onFinished is cleared.</summary>
    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
