/*
 * Links a clickable object to the VirtualKeyControl component on the GameControl object. Awake
 * finds the component, Start registers this binding with it by message, and clicks on
 * PressAndClick bindings send the configured key code as a key press.
 */
using UnityEngine;
using ZenvaLor.Interface;

public class CustomKeyBinding : MonoBehaviour
{
    public enum Action
    {
        PressAndClick,
        Select,
    }

    public Action action;
    public CustomKeyCode keyCode = CustomKeyCode.None;
    Component VirtualKeycontrol = null;

    void Awake()
    {
        GameObject gameControlObject = GameObject.Find("GameControl");
        if (gameControlObject != null)
        {
            VirtualKeycontrol = gameControlObject.GetComponent("VirtualKeyControl");
        }
    }

    void Start()
    {
        if (VirtualKeycontrol != null)
        {
            VirtualKeycontrol.gameObject.SendMessage("OnKeyBinding", this);
        }
    }

    /// <summary>
    /// Does nothing if no GameControl object was found at Awake.
    /// </summary>
    void OnClick()
    {
        if (action == Action.PressAndClick && VirtualKeycontrol != null)
        {
            VirtualKeycontrol.gameObject.SendMessage("OnKeyDown", keyCode);
        }
    }
}
