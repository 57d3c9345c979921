// Stand-in for NGUI's UITable: lays its children out in rows of `columns` cells (0: one row), each
// cell as wide as its column's widest child and as high as its row's highest, with padding around
// every cell, when Reposition runs.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public delegate void OnReposition();
    public delegate void OnRepositionFinish(UITable table);

    public int columns = 0;
    public Vector2 padding = Vector2.zero;
    /// <summary>Order the children by name instead of by their order under the table.</summary>
    public bool sorted = false;
    /// <summary>Inactive children take no cell.</summary>
    public bool hideInactive = true;
    /// <summary>Set to lay the children out again on the next frame.</summary>
    public bool repositionNow = false;
    public OnReposition onReposition;
    /// <summary>The game's callback after a layout, given the table.</summary>
    public OnRepositionFinish onRepositionFinish;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        var children = new List<Transform>();
        Transform me = transform;
        for (int i = 0; i < me.childCount; ++i)
        {
            Transform t = me.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) children.Add(t);
        }
        if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        int cols = columns > 0 ? columns : Mathf.Max(children.Count, 1);
        int rows = (children.Count + cols - 1) / cols;
        var bounds = new Bounds[children.Count];
        var colWidth = new float[cols];
        var rowHeight = new float[Mathf.Max(rows, 1)];
        for (int i = 0; i < children.Count; ++i)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(children[i]);
            Vector3 s = children[i].localScale;
            b = new Bounds(Vector3.Scale(b.center, s), Vector3.Scale(b.size, s));
            bounds[i] = b;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y);
        }
        for (int i = 0; i < children.Count; ++i)
        {
            int c = i % cols, r = i / cols;
            float left = padding.x, top = -padding.y;
            for (int k = 0; k < c; ++k) left += colWidth[k] + padding.x * 2f;
            for (int k = 0; k < r; ++k) top -= rowHeight[k] + padding.y * 2f;
            Transform t = children[i];
            t.localPosition = new Vector3(left - bounds[i].min.x, top - bounds[i].max.y, t.localPosition.z);
        }
        if (onReposition != null) onReposition();
        if (onRepositionFinish != null) onRepositionFinish(this);
    }
}
