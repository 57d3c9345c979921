// Stand-in for NGUI's UIDragScrollView: passes touches on its object to a scroll view (its own,
// else the nearest one up its parents), and tells the game's drag delegate.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public delegate void DragDelegate(Vector2 delta);

    public UIScrollView scrollView;
    public DragDelegate onDragDelegate;

    UIScrollView Find()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        return scrollView;
    }

    void OnPress(bool pressed)
    {
        UIScrollView sv = Find();
        if (enabled && sv != null) sv.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (!enabled) return;
        UIScrollView sv = Find();
        if (sv != null) sv.Drag(delta);
        if (onDragDelegate != null) onDragDelegate(delta);
    }
}
