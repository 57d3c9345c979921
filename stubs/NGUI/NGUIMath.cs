// Stand-in for NGUI's NGUIMath: widget bounds relative to a transform, plus the pivot and spring
// helpers the other stand-in classes share.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>Bounds of the active widgets under t, in t's local space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform t)
    {
        return CalculateRelativeWidgetBounds(t, t, false);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        return CalculateRelativeWidgetBounds(relativeTo, content, false);
    }

    /// <summary>
    /// Bounds of the widgets under content (inactive and disabled ones too when considerInactive),
    /// in relativeTo's local space; zero bounds when there is none.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
        bool found = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            if (!considerInactive && !w.enabled) continue;
            Vector4 d = w.drawingDimensions;
            Transform wt = w.transform;
            for (int i = 0; i < 4; ++i)
            {
                Vector3 corner = new Vector3(i < 2 ? d.x : d.z, (i & 1) == 0 ? d.y : d.w, 0f);
                Vector3 p = relativeTo.InverseTransformPoint(wt.TransformPoint(corner));
                if (!found) { min = max = p; found = true; }
                else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
            }
        }
        if (!found) return new Bounds(Vector3.zero, Vector3.zero);
        return new Bounds((min + max) * 0.5f, max - min);
    }

    /// <summary>The game's variant used for window roots; same measure as the three-argument form.</summary>
    public static Bounds CalculateRelativeWidgetBounds2(Transform relativeTo, Transform content, bool considerInactive)
    {
        return CalculateRelativeWidgetBounds(relativeTo, content, considerInactive);
    }

    /// <summary>Where the pivot lies in the widget's rectangle: (0,0) bottom left, (1,1) top right.</summary>
    internal static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    /// <summary>The share of the way a spring of this strength covers in deltaTime.</summary>
    internal static float SpringFactor(float strength, float deltaTime)
    {
        return 1f - Mathf.Exp(-strength * deltaTime);
    }
}
