/*
 * Snaps a scroll view so that one grid item sits at the centre of the panel's clip region. Update
 * compares the drag state with the previous frame's. On the frame a drag ends, it picks the active
 * grid child nearest the clip centre and passes it to CenterChild. CenterChild starts a spring on
 * the panel and reports the item through the callback once the spring finishes.
 */
using UnityEngine;

/// <summary>
/// A scroll view that settles with one item of its grid at the centre: CenterChild springs to the
/// given item, and a drag ends by springing to the nearest one. onCenterChildFinished gets the
/// item once it is there.
/// </summary>
public class UISnailScrollView : UIScrollView
{
    public delegate void OnCenterChildFinished(GameObject go);

    public OnCenterChildFinished onCenterChildFinished;

    /// <summary>
    /// Spring strength handed to SpringPanel.Begin for every centring move.
    /// </summary>
    private const float SpringStrength = 8f;

    /// <summary>
    /// Drag state of the previous frame, so Update can catch the true-to-false edge that ends a
    /// drag.
    /// </summary>
    private bool mWasDragging = false;

    void Update()
    {
        bool dragging = isDragging;
        if (mWasDragging && !dragging)
        {
            Transform nearest = FindNearest();
            if (nearest != null)
            {
                CenterChild(nearest);
            }
        }
        mWasDragging = dragging;
    }

    public void CenterChild(Transform child)
    {
        if (child == null || panel == null)
        {
            return;
        }
        Transform panelTrans = panel.transform;
        // The child's panel-space position minus the clip centre is how far the panel must move.
        // For example, a child at x 120 with clip centre x 20 gives an offset of 100, so the
        // panel's local x springs to 100 less than it is now.
        Vector3 offset = panelTrans.InverseTransformPoint(child.position);
        Vector4 clip = panel.finalClipRegion;
        offset.x -= clip.x;
        offset.y -= clip.y;
        offset.z = 0f;
        if (!canMoveHorizontally)
        {
            offset.x = 0f;
        }
        if (!canMoveVertically)
        {
            offset.y = 0f;
        }

        GameObject go = child.gameObject;
        SpringPanel spring = SpringPanel.Begin(panel.gameObject, panelTrans.localPosition - offset, SpringStrength);
        // The item is captured in go, and the null check also covers it being destroyed before the
        // spring finishes.
        spring.onFinished = () =>
        {
            if (onCenterChildFinished != null && go != null)
            {
                onCenterChildFinished(go);
            }
        };
    }

    private Transform FindNearest()
    {
        UIGrid grid = GetComponentInChildren<UIGrid>();
        if (grid == null || panel == null)
        {
            return null;
        }
        Transform gridTrans = grid.transform;
        Transform nearest = null;
        float best = float.MaxValue;
        for (int i = 0; i < gridTrans.childCount; i++)
        {
            Transform child = gridTrans.GetChild(i);
            // Inactive children are skipped, so only active items can be chosen. With none active
            // the result is null and Update does nothing.
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            Vector3 local = panel.transform.InverseTransformPoint(child.position);
            Vector4 clip = panel.finalClipRegion;
            float dx = local.x - clip.x;
            float dy = local.y - clip.y;
            // Squared distance is enough for comparing, and the strict less-than keeps the first
            // child on a tie.
            float distance = dx * dx + dy * dy;
            if (distance < best)
            {
                best = distance;
                nearest = child;
            }
        }
        return nearest;
    }
}
