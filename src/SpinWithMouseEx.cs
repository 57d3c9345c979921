/*
 * Turns a target, or this object when no target is set, about the vertical axis through RotatePos
 * in response to UI drag events, and passes drag and press events on to optional delegates. Only
 * horizontal drag counts: each unit of delta.x turns by -0.5 × speed degrees.
 */
using UnityEngine;

public class SpinWithMouseEx : MonoBehaviour
{
    public delegate void OnDragHandle(Vector2 delta);
    public delegate void OnPressHandle(bool isDown);

	public Transform target;
	public float speed = 1f;
    public Vector3 RotatePos;
    Transform mTrans;
    public OnDragHandle onDrag;
    public OnPressHandle onPress;
	void Start ()
	{
        mTrans = transform;
	}

	void OnDrag (Vector2 delta)
	{
        // Cancels the click notification for the current touch, so a drag does not also count as a
        // click.
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		if (target != null) 
        {
            target.RotateAround(RotatePos, Vector3.up, -0.5f * delta.x * speed); 
            // onDrag only fires when a target is set; rotating this object itself raises no
            // callback.
            if (onDrag != null)
            {
                onDrag(delta);
            }
		}
		else
        {
            mTrans.RotateAround(RotatePos, Vector3.up, -0.5f * delta.x * speed);
        }
	}

    void OnPress(bool isDown)
    {
        if (onPress != null)
        {
            onPress(isDown);
        }
    }

    void OnDestroy()
    {
        target = null;
        mTrans = null;
    }
}
