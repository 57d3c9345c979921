/*
 * Wraps a sub-UI object as a main-view container whose active state starts equal to its default
 * flag, and exposes the default, enter and exit flags as read-only properties. The role-enter,
 * scene-exit, press and drag hooks are empty virtuals for derived containers to override.
 */
using UnityEngine;

public class MainViewContainer : SubUIObject
{
    protected bool isDefault = false;
    protected bool enterUpdate = false;
    protected bool exitUpdate = false;

    public MainViewContainer(GameObject go, bool bDefault = false, bool enter = false, bool exit = false)
        : base(go)
    {
		isDefault = bDefault;
        enterUpdate = enter;
        exitUpdate = exit;

        // A non-default container starts inactive and a default one active, so only default
        // containers are visible at creation.
        if (!isDefault)
        {
            Active = false;
        }
        else
        {
            Active = true;
        }
    }

    public bool Default
    {
        get { return isDefault; }
    }

    public bool Enter
    {
        get { return enterUpdate; }
    }

    public bool Exit
    {
        get { return exitUpdate; }
    }

    public virtual void OnRoleEnter()
    {
    }

    public virtual void OnSceneExit()
    {
    }

    public virtual void OnPress(GameObject go, bool bPress)
    {
    }
    public virtual void On3DPress(GameObject go, bool bPress)
    {
    }
    public virtual void OnDragStart(GameObject go)
    {
    }
    public virtual void OnDrag(GameObject go, object param)
    {
    }
    public virtual void OnDragEnd(GameObject go)
    {
    }
    public virtual void OnDragOver(GameObject go)
    {
    }
    public virtual void OnDragOut(GameObject go)
    {
    }    
}
