// Stand-in for NGUI's UISlider: a progress bar that a touch drags. A horizontal drag changes the
// value by the dragged share of the foreground's width; letting go calls onDragFinished.
using UnityEngine;

public class UISlider : UIProgressBar
{
    /// <summary>The game's switch: a disabled slider ignores touches.</summary>
    public bool Enable = true;

    void OnDrag(Vector2 delta)
    {
        if (!Enable || foregroundWidget == null || foregroundWidget.width <= 0) return;
        value += delta.x / foregroundWidget.width;
    }

    void OnPress(bool isPressed)
    {
        if (!Enable || isPressed) return;
        if (onDragFinished != null) onDragFinished();
    }
}
