// Stand-in for NGUI's UIGrid as NGUI has it (the game renamed it NGUIGrid and changed its own
// UIGrid): lays its children out in cells of cellWidth x cellHeight, maxPerLine to a line (0: one
// line), rows going down and columns right, when Reposition runs.
using System.Collections.Generic;
using UnityEngine;

public class NGUIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Order the children by name instead of by their order under the grid.</summary>
    public bool sorted = false;
    /// <summary>Inactive children take no cell.</summary>
    public bool hideInactive = true;
    /// <summary>Set to lay the children out again on the next frame.</summary>
    public bool repositionNow = false;
    public OnReposition onReposition;

    protected virtual void Start() { Reposition(); }

    protected virtual void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>Puts t into the cell of the given number.</summary>
    protected void Place(Transform t, int cell)
    {
        int line = maxPerLine > 0 ? cell / maxPerLine : 0;
        int pos = maxPerLine > 0 ? cell % maxPerLine : cell;
        float z = t.localPosition.z;
        t.localPosition = arrangement == Arrangement.Horizontal
            ? new Vector3(cellWidth * pos, -cellHeight * line, z)
            : new Vector3(cellWidth * line, -cellHeight * pos, z);
    }

    public virtual void Reposition()
    {
        var children = new List<Transform>();
        Transform me = transform;
        for (int i = 0; i < me.childCount; ++i)
        {
            Transform t = me.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) children.Add(t);
        }
        if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < children.Count; ++i) Place(children[i], i);
        if (onReposition != null) onReposition();
    }
}
