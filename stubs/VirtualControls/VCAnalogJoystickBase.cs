// Stand-in for the Virtual Controls kit's analog joystick. A press on the left half of the screen
// puts the stick down where it lands; dragging from there sets AxisX and AxisY (-1 to 1, a full
// deflection at rangeMax pixels); letting go returns them to 0. A touch on the joystick's own
// object (UICamera's OnPress and OnDrag) works the same way. Joysticks are found by name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class VCAnalogJoystickBase : MonoBehaviour
{
    // Name the game finds this joystick by, set on the joystick object.
    public string vcName;
    // The object showing the stick's base.
    public GameObject basePart;
    // Drag distance in pixels for a full deflection.
    public float rangeMax = 100f;

    // Called when a press on the left half of the screen takes the stick.
    public static Action mOnTouchleft;

    private static Dictionary<string, VCAnalogJoystickBase> instances = new Dictionary<string, VCAnalogJoystickBase>();

    private bool pressed;
    private Vector3 pressPosition;
    private bool touched;
    private Vector2 touchDrag;

    public float AxisX { get; private set; }
    public float AxisY { get; private set; }

    /// <summary>
    /// Direction of the stick in degrees, atan2(AxisY, AxisX) shifted by 180 into 0 to 360.
    /// </summary>
    public float AngleDegrees
    {
        get { return Mathf.Atan2(AxisY, AxisX) * Mathf.Rad2Deg + 180f; }
    }

    /// <summary>
    /// The joystick of that name, or null when none is loaded.
    /// </summary>
    public static VCAnalogJoystickBase GetInstance(string name)
    {
        VCAnalogJoystickBase joystick;
        if (name != null && instances.TryGetValue(name, out joystick))
        {
            return joystick;
        }
        return null;
    }

    private void Awake()
    {
        if (!string.IsNullOrEmpty(vcName))
        {
            instances[vcName] = this;
        }
    }

    private void OnDestroy()
    {
        VCAnalogJoystickBase joystick;
        if (!string.IsNullOrEmpty(vcName) && instances.TryGetValue(vcName, out joystick) && joystick == this)
        {
            instances.Remove(vcName);
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && Input.mousePosition.x < Screen.width * 0.5f)
        {
            pressed = true;
            pressPosition = Input.mousePosition;
            if (mOnTouchleft != null)
            {
                mOnTouchleft();
            }
        }
        if (pressed && Input.GetMouseButton(0))
        {
            Vector3 drag = (Input.mousePosition - pressPosition) / Mathf.Max(rangeMax, 1f);
            float length = Mathf.Sqrt(drag.x * drag.x + drag.y * drag.y);
            if (length > 1f)
            {
                drag /= length;
            }
            AxisX = drag.x;
            AxisY = drag.y;
        }
        else if (!touched)
        {
            pressed = false;
            AxisX = 0f;
            AxisY = 0f;
        }
    }

    private void OnPress(bool isPressed)
    {
        touched = isPressed;
        touchDrag = Vector2.zero;
        if (!isPressed)
        {
            AxisX = 0f;
            AxisY = 0f;
        }
    }

    private void OnDrag(Vector2 delta)
    {
        touchDrag += delta;
        Vector2 drag = touchDrag / Mathf.Max(rangeMax, 1f);
        if (drag.magnitude > 1f)
        {
            drag.Normalize();
        }
        AxisX = drag.x;
        AxisY = drag.y;
    }
}
