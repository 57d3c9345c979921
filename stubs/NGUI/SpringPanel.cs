// Stand-in for NGUI's SpringPanel: springs a panel (a scroll view) to a target local position over
// the frames, moving the clip offset back so the clipping stays put; calls onFinished on arrival.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    void Update()
    {
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = Vector3.Lerp(before, target, NGUIMath.SpringFactor(strength, Time.unscaledDeltaTime));
        bool done = (target - after).sqrMagnitude < 0.01f;
        if (done) after = target;
        t.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector2 co = panel.clipOffset;
            co.x -= after.x - before.x;
            co.y -= after.y - before.y;
            panel.clipOffset = co;
        }
        if (!done) return;
        enabled = false;
        if (onFinished != null) onFinished();
    }

    /// <summary>Starts go's spring (added if it has none) toward pos; onFinished is cleared.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
