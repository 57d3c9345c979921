/*
 * Unity components that wait for one player action during a guide step and then run a single
 * callback. The base class stores the callback and an optional timeout. After SetCallBack gets a
 * non-negative timer, OnUpdate counts frame time and fires the callback itself when the time runs
 * out. Subclasses fire it on their own trigger (reaching a position, a click, a press or release,
 * a drop, a joystick direction) or from OnDestroy. Most clear callBack after firing, so the
 * OnDestroy that follows the deferred destroy does not run it a second time.
 */
using UnityEngine;
using System;

public class BeginnerGuideEventAttach : MonoBehaviour
{
    protected Action callBack = null;
    protected bool bAuto = false;
    private float autoTimer = 0;
    float delay_timer = 0f;


    /// <summary>
    /// A negative timer turns the timeout off. Any other value starts the count from zero, so
    /// calling again restarts it.
    /// </summary>
    public void SetCallBack(Action back,float timer )
    {
        callBack = back;

        if (timer < 0)
            bAuto = false;
        else
        {
            bAuto = true;
            autoTimer = timer;
            delay_timer = 0;
        }

    }
    /// <summary>
    /// Subclass Update methods call this once per frame. b chooses whether the timeout removes only
    /// this component (true) or its whole GameObject (false). Example: with autoTimer 15 at 60
    /// frames per second, the callback fires after about 900 frames.
    /// </summary>
    protected virtual void OnUpdate( bool b = true  )
    {
        if (bAuto == false)
            return;

        delay_timer += Time.deltaTime;
        if (delay_timer >= autoTimer && callBack != null)
        {
            delay_timer = 0;
            callBack();

            if (b == true)
                GameObject.Destroy(this);
            else
                GameObject.Destroy(this.gameObject);
            // Destroy takes effect at the end of the frame, so this null is already in place when
            // OnDestroy later checks callBack.
            callBack = null;

        }
    }
    protected virtual void OnDestroy()
    {
        if (callBack != null)
        {
            callBack = null;
        }
    }
}
public class Guide3DMoveEvent : BeginnerGuideEventAttach
{
    private CRoleObject role;
    private float distance = 2.0f;

    private bool error = false;

    private void Awake()
    {
        error = false;
        role = ObjectManager.mRole;
        if (role == null)
        {
            error = true;
            return;
        }
        
    }

    public void SetDistance(float dis)
    {
        distance = dis;
    }

    private void Update()
    {
       
        // Passing false makes a timeout remove the whole marker object rather than only this
        // component.
        OnUpdate(false);

        // error is left set, so OnDestroy still fires any stored callback when this object goes
        // away.
        if (error == true)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
        
        // When the role is lost, the callback is cleared first so that destroying the object does
        // not report arrival. Coming within distance on the 2D plane only destroys the object and
        // leaves the callback to OnDestroy.
        if (role == null)
        {
            callBack = null;
            GameObject.Destroy(this.gameObject);
        }
        else
        { 
              if ( MathUtils.Distance2DLessEqual(transform.position, role.Position, distance))
              {
                  GameObject.Destroy(this.gameObject);
              }
        }
    }

    

    /// <summary>
    /// Arrival is reported here, so the callback also runs if the object is destroyed for any other
    /// reason while callBack is still set.
    /// </summary>
    protected override void OnDestroy()
    {
        if (callBack != null)
            callBack();
        
        base.OnDestroy();
    }
}
public class GuideNpcDeadEvent : BeginnerGuideEventAttach
{

    /// <summary>
    /// Fires when this component is destroyed, unless the timeout has already run and cleared
    /// callBack.
    /// </summary>
    protected override void OnDestroy()
    {
        if (callBack != null)
            callBack();

        base.OnDestroy();
    }
}

public class ButtonClickEvent : BeginnerGuideEventAttach
{
    private void Update()
    {
        OnUpdate();
    }
    private void OnClick()
    {
        if (callBack != null)
        {
            callBack();
            callBack = null;
            GameObject.Destroy(this);
        }
    }
   
    /// <summary>
    /// With a timeout set, this only clears the callback. Without one, removing the button still
    /// completes the step by firing the callback.
    /// </summary>
    protected override void OnDestroy()
    {
        if (bAuto == true)
            base.OnDestroy();
        else
        {
            if (callBack != null)
            {
                callBack();
                callBack = null;
            }
        }
    }
}
public class ButtonClickOrPressEvent : BeginnerGuideEventAttach
{
    private void Update()
    {
        OnUpdate();
    }
    private void OnClick()
    {
        if (callBack != null)
        {
            callBack();
            callBack = null;
            GameObject.Destroy(this);
        }
    }
    /// <summary>
    /// Fires on press-down (isPressed true), so the step can complete before any click arrives.
    /// </summary>
    private void OnPress(bool isPressed)
    {
        if (isPressed == true && callBack != null)
        {
            callBack();
            callBack = null;
            GameObject.Destroy(this);
        }
    }
    protected override void OnDestroy()
    {
        if (bAuto == true)
            base.OnDestroy();
        else
        {
            if (callBack != null)
            {
                callBack();
                callBack = null;
            }
        }
    }
}

public class ObjectDragEvent : BeginnerGuideEventAttach
{
    private void Update()
    {
        OnUpdate();
    }
    /// <summary>
    /// Fires on a drop. This class has no OnDestroy override, so losing the component without a
    /// drop never runs the callback.
    /// </summary>
    private void OnDrop() 
    {
        if (callBack != null)
        {
            callBack();
            GameObject.Destroy(this);
        }
    }
}
public class ButtonPressEvent : BeginnerGuideEventAttach
{
    private void Update()
    {
        OnUpdate();
    }
    /// <summary>
    /// Fires on release (result false), not on press-down.
    /// </summary>
    private void OnPress(bool result)
    {
        if (result == false && callBack != null)
        {
            callBack();
            callBack = null;
            GameObject.Destroy(this);
        }
    }
    protected override void OnDestroy()
    {
        if (bAuto == true)
            base.OnDestroy();
        else
        {
            if (callBack != null)
            {
                callBack();
                callBack = null;
            }
        }
    }
}

public class VCJoystickDragEvent : BeginnerGuideEventAttach
{
    public enum DragDirection
    {
        NULL,
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    VCAnalogJoystickBase joy;
    private DragDirection m_drag;
    bool drag = false;

    private void Awake()
    {
        // Looks in the children first. When nothing is found there, Update fetches the instance
        // named "stick" on each frame joy is still null.
        joy = this.gameObject.GetComponentInChildren<VCAnalogJoystickBase>();
    }

    public void SetDragDirection(DragDirection direction)
    {
        m_drag = direction;
        drag = true;
    }

    private void Update()
    {
        // Until SetDragDirection sets drag, only the timeout is checked.
        OnUpdate();
        if (drag == false)
            return;

        if (joy == null)
            joy = VCAnalogJoystickBase.GetInstance("stick");


        // Each direction is tested against the sign of its axis, and NULL accepts any non-zero
        // axis. Example: AxisX 0.4 with RIGHT matches the second test. AxisX 0.4 with UP fails
        // every direction test, and the last test only passes for NULL, so nothing fires.
        bool result = false;
        if (joy.AxisX < 0 && m_drag == DragDirection.LEFT)
        {
            result = true;
        }
        else if (joy.AxisX > 0 && m_drag == DragDirection.RIGHT)
        {
            result = true;
        }
        else if (joy.AxisY < 0 && m_drag == DragDirection.DOWN)
        {
            result = true;
        }
        else if (joy.AxisY > 0 && m_drag == DragDirection.UP)
        {
            result = true;
        }
        else if (joy.AxisY != 0 || joy.AxisX != 0)
        {
            if (m_drag == DragDirection.NULL)
                result = true;
        }
        if (result && callBack != null)
        {
            callBack();
            GameObject.Destroy(this);
            callBack = null;
            drag = false;
        }
    }
}
