// Stand-in for NGUI's SpinWithMouse (with the game's drag and press delegates): a horizontal drag
// on its object turns the target (or the object itself) about its up axis, half a degree a pixel
// times speed. A drag makes no click.
using UnityEngine;

public class SpinWithMouse : MonoBehaviour
{
    public delegate void OnDragHandle(Vector2 delta);
    public delegate void OnPressHandle(bool isDown);

    public Transform target;
    public float speed = 1f;
    public OnDragHandle onDrag;
    public OnPressHandle onPress;

    void OnDrag(Vector2 delta)
    {
        if (UICamera.currentTouch != null) UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
        Transform t = target != null ? target : transform;
        t.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * t.localRotation;
        if (onDrag != null) onDrag(delta);
    }

    void OnPress(bool isDown)
    {
        if (onPress != null) onPress(isDown);
    }
}
