// Stand-in for NGUI's UIScrollView: moves its content (its own transform, with its panel's clip
// offset moved back, so the clipping rectangle stays put) along its movement axes, and keeps the
// content within the clipping rectangle. UIDragScrollView passes touches to it.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public bool disableDragIfFits = false;
    public OnDragNotification onDragFinished;

    /// <summary>The game's edge events: the content's top (bottom) edge reached the clipping's.</summary>
    public OnDragNotification OnTopEdge;
    public OnDragNotification OnBottomEdge;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    /// <summary>Bounds of the content in the scroll view's space, as they are now.</summary>
    public Bounds latestBounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform); } }

    public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

    public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    bool mPressed;
    bool mDragged;

    /// <summary>A touch is dragging the content.</summary>
    public bool isDragging { get { return mPressed && mDragged; } }

    /// <summary>The clipping rectangle in the scroll view's space: (left, bottom, right, top).</summary>
    Vector4 ClipRect()
    {
        UIPanel p = panel;
        if (p == null) return Vector4.zero;
        Vector4 c = p.finalClipRegion;
        return new Vector4(c.x - c.z * 0.5f, c.y - c.w * 0.5f, c.x + c.z * 0.5f, c.y + c.w * 0.5f);
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p == null) return;
        Vector2 co = p.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        p.clipOffset = co;
    }

    /// <summary>Moves the content so its top left corner meets the clipping's.</summary>
    public void ResetPosition()
    {
        Bounds b = latestBounds;
        Vector4 clip = ClipRect();
        Vector3 offset = Vector3.zero;
        if (canMoveHorizontally) offset.x = clip.x - b.min.x;
        if (canMoveVertically) offset.y = clip.w - b.max.y;
        MoveRelative(offset);
    }

    /// <summary>Keeps the content within the clipping after its size changed.</summary>
    public void UpdatePosition() { RestrictWithinBounds(true); }

    Vector3 ConstrainOffset()
    {
        UIPanel p = panel;
        if (p == null) return Vector3.zero;
        Bounds b = latestBounds;
        Vector3 offset = p.CalculateConstrainOffset(b.min, b.max);
        if (!canMoveHorizontally) offset.x = 0f;
        if (!canMoveVertically) offset.y = 0f;
        return offset;
    }

    /// <summary>Moves the content back within the clipping, at once or with a spring.</summary>
    bool RestrictWithinBounds(bool instant)
    {
        Vector3 offset = ConstrainOffset();
        if (offset.sqrMagnitude <= 0.01f) return false;
        if (instant) MoveRelative(offset);
        else SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
        return true;
    }

    bool Fits()
    {
        Bounds b = latestBounds;
        Vector4 clip = ClipRect();
        bool fitsX = b.size.x <= clip.z - clip.x, fitsY = b.size.y <= clip.w - clip.y;
        if (movement == Movement.Horizontal) return fitsX;
        if (movement == Movement.Vertical) return fitsY;
        return fitsX && fitsY;
    }

    internal void Press(bool pressed)
    {
        mPressed = pressed;
        mDragged = false;
        if (pressed)
        {
            SpringPanel sp = GetComponent<SpringPanel>();
            if (sp != null) sp.enabled = false;
            return;
        }
        RestrictWithinBounds(false);
        if (onDragFinished != null) onDragFinished();
    }

    internal void Drag(Vector2 delta)
    {
        if (disableDragIfFits && Fits()) return;
        mDragged = true;
        Vector3 move = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
        MoveRelative(move);
        Bounds b = latestBounds;
        Vector4 clip = ClipRect();
        if (canMoveVertically && b.max.y <= clip.w + 0.5f && OnTopEdge != null) OnTopEdge();
        if (canMoveVertically && b.min.y >= clip.y - 0.5f && OnBottomEdge != null) OnBottomEdge();
    }
}
