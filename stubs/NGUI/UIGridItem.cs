// The game's grid row (a class of the game built on NGUI, not NGUI's): one row of the game's UIGrid,
// with the row's data and its scripts in the order its layout lists them. It is here, beside
// UIGrid, because UIGrid's own members take it. A touch on the row selects it in its grid and goes to its
// onClick, onPress and onDrag.
using UnityEngine;

public class UIGridItem : MonoBehaviour
{
    public delegate void VoidDelegate(UIGridItem item);
    public delegate void BoolDelegate(UIGridItem item, bool state);
    public delegate void VectorDelegate(UIGridItem item, Vector2 delta);

    /// <summary>The row's widgets and scripts, in the order its layout gives them.</summary>
    public MonoBehaviour[] mScripts;

    /// <summary>The data the row shows.</summary>
    [System.NonSerialized] public object oData;

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    internal UIGrid mGrid;
    internal int mIndex = -1;

    /// <summary>The row's index in its grid's data.</summary>
    public int GetIndex() { return mIndex; }

    void OnClick()
    {
        if (mGrid != null) mGrid.OnItemClick(this);
        if (onClick != null) onClick(this);
    }

    void OnPress(bool state)
    {
        if (onPress != null) onPress(this, state);
    }

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null) onDrag(this, delta);
    }
}
