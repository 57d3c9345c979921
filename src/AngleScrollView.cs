using UnityEngine;

/// <summary>
/// A scroll view of AngleItem cards. When a drag ends, the card nearest the centre becomes the
/// selected one (AngleItem.SelectSecretItem) and onDragFinished gets the spring strength for
/// moving it to the centre.
/// </summary>
public class AngleScrollView : UIScrollView
{
    public delegate void OnDragFinishedStrength(float strength);

    public new OnDragFinishedStrength onDragFinished;

    private const float SpringStrength = 8f;

    private bool mWasDragging = false;

    void Update()
    {
        bool dragging = isDragging;
        if (mWasDragging && !dragging)
        {
            SelectNearest();
            if (onDragFinished != null)
            {
                onDragFinished(SpringStrength);
            }
        }
        mWasDragging = dragging;
    }

    private void SelectNearest()
    {
        AngleItem[] items = GetComponentsInChildren<AngleItem>();
        AngleItem nearest = null;
        float best = float.MaxValue;
        for (int i = 0; i < items.Length; i++)
        {
            float distance = Mathf.Abs(OffsetFromCenter(items[i].transform));
            if (distance < best)
            {
                best = distance;
                nearest = items[i];
            }
        }
        if (nearest != null)
        {
            AngleItem.SelectSecretItem = nearest.secretItem;
        }
    }

    /// <summary>
    /// How far right of the centre of its panel's view the object is, in the panel's units.
    /// </summary>
    public static float OffsetFromCenter(Transform trans)
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(trans.gameObject);
        if (panel == null)
        {
            return 0f;
        }
        Vector3 local = panel.transform.InverseTransformPoint(trans.position);
        return local.x - panel.finalClipRegion.x;
    }
}
