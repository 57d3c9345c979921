/*
 * Base class for a UI part that sits inside a larger view and wraps one GameObject. The
 * constructor stores that object and then calls the virtual OnStart, so a subclass override runs
 * before the subclass constructor body but can already use GetChild. The transform, position and
 * active-state accessors read through the wrapped object and fall back to null, zero or false when
 * it is missing. The lifecycle hooks are empty, for subclasses to override.
 */
using UnityEngine;


public class SubUIObject
{
    protected GameObject root = null;

    public SubUIObject(UnityEngine.GameObject go)
    {
        root = go;
        OnStart();
    }

    ~SubUIObject()
    {
        root = null;
    }
    public Transform transform
    {
        get
        {
            if (null == root)
                return null;
            return root.transform;
        }
    }
    public Vector3 localPosition
    {
        get
        {
            if (null == root)
                return Vector3.zero;
            return root.transform.localPosition;
        }
    }
    public Vector3 position
    {
        get
        {
            if (null == root)
                return Vector3.zero;
            return root.transform.position;
        }
    }
    public bool Active
    {
        get
        {
            if (null == root)
                return false;
            return root.activeSelf;
            
        }
        set
        {
            if (null != root)
            {
                // SetActive is called only when the state actually changes.
                if(root.activeSelf != value)
                    root.SetActive(value);
            }
        }
    }
    public virtual void OnStart()
    {

    }
    public virtual void OnShow(params object[] args)
    {

    }
    public virtual void OnUpdate(params object[] args)
    {

    }
    public virtual bool OnClick(GameObject go)
    {
        return false;
    }
    public virtual void OnSelected()
    {

    }
    public virtual void OnSelected(GameObject go, object param)
    {

    }
    public virtual void OnUnSelected()
    {

    }
    public virtual void OnHide()
    {

    }
    public virtual void OnDestroy()
    {

    }

    /// <summary>
    /// Tries FindChild first, then logs a warning and retries with Find, and logs again if the
    /// component is missing; it returns null in both failure cases. Needs a non-null root.
    /// </summary>
    protected T GetChild<T>(string name) where T : MonoBehaviour
    {
        T child = null;
        {
            Transform tmp = root.transform.FindChild(name);

            if (null == tmp)
            {
                LogSystem.LogWarning(root.transform.name," is not child of ",name);

                tmp = root.transform.Find(name);
                if (null == tmp)
                    return null;
            }
            child = tmp.GetComponent<T>();
        }
        if (null == child)
        {
            LogSystem.LogWarning(name," is not has component ");
        }

        return child;
    }

    /// <summary>
    /// Unlike the generic overload, this one has no Find fallback: a miss logs a warning and
    /// returns null.
    /// </summary>
    protected GameObject GetChild(string name)
    {
        {
            Transform child = root.transform.FindChild(name);

            if (null == child)
            {
                LogSystem.LogWarning(root.transform.name,"is not find child of ",name);

                return null;

            }
            return child.gameObject;
        }
    }

    // A child of another object (the container's parts), found as IView finds it.
    protected GameObject GetChild(string name, GameObject go)
    {
        return IView.GetChild(name, go);
    }
}
