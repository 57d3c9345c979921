// Stand-in for NGUI's UICenterOnChild: on the content of a scroll view, springs the scroll view so
// a child sits at the centre of the clipping; after a drag it centres the nearest child.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;

    GameObject mCenteredObject;

    /// <summary>The child centred last.</summary>
    public GameObject centeredObject { get { return mCenteredObject; } }

    void Start()
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv != null) sv.onDragFinished += Recenter;
    }

    /// <summary>Centres the active child nearest to the clipping's centre.</summary>
    void Recenter()
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv == null || sv.panel == null) return;
        Vector4 clip = sv.panel.finalClipRegion;
        Vector3 center = sv.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f));
        Transform best = null;
        float bestDist = float.MaxValue;
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (!child.gameObject.activeInHierarchy) continue;
            float d = (child.position - center).sqrMagnitude;
            if (d < bestDist) { bestDist = d; best = child; }
        }
        if (best != null) CenterOn(best);
    }

    public void CenterOn(Transform target)
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (target == null || sv == null || sv.panel == null) return;
        Transform pt = sv.transform;
        Vector4 clip = sv.panel.finalClipRegion;
        Vector3 offset = pt.InverseTransformPoint(target.position) - new Vector3(clip.x, clip.y, 0f);
        if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
        if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
        offset.z = 0f;
        mCenteredObject = target.gameObject;
        SpringPanel.Begin(sv.gameObject, pt.localPosition - offset, springStrength).onFinished = onFinished;
    }
}
