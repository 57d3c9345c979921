/*
 * Base for guild sub-pages that live on their own GameObject, tracking whether a page has been
 * opened and whether it is currently visible. A static reference holds the one page shown at a
 * time, and showing a page hides the previously current one. Closing reports whether the page had
 * been open, so subclasses can skip their cleanup otherwise. The lookup helpers fetch child
 * objects by path and log when one is missing.
 */
using UnityEngine;

public class GuildContainer : MonoBehaviour
{
    public static GuildContainer currentContainer;

    protected bool open = false;
    protected bool show = false;

    public bool Open
    {
        get { return open; }
    }

    public bool Show
    {
        get { return show; }
    }

    /// <summary>
    /// Unity calls Awake once when the object is created, so subclasses do their one-time setup in
    /// OnStart.
    /// </summary>
    void Awake()
    {
        OnStart();
    }

    public virtual void OnStart()
    {

    }

    public virtual void OnShow()
    {
        if (currentContainer != null && currentContainer != this)
        {
            currentContainer.OnHide();
        }
        currentContainer = this;
        show = true;
        open = true;
        gameObject.SetActive(true);
    }

    public virtual void OnUpdate(params object[] args)
    {

    }

    public virtual void OnHide()
    {
        gameObject.SetActive(false);
        show = false;
    }

    public virtual void OnClick(GameObject go)
    {

    }

    public virtual bool OnClosed()
    {
        gameObject.SetActive(false);
        // Returns true only on the first close after an open, so a repeated close does not repeat
        // the subclass cleanup.
        if (open == true)
        {
            open = false;
            return true;    
        }
        return false;
    }

    protected T GetChild<T>(string name) where T : MonoBehaviour
    {
        Transform child = transform.FindChild(name);
        if (child == null)
        {
            child = transform.Find(name);
            if (child == null)
            {
                LogSystem.Log(name," is not child of ",transform.name );
                return null;
            }
        }
        T childScripts = child.GetComponent<T>();
        if (childScripts == null)
        {
            LogSystem.Log(name, " is not has component ");
        }
        return childScripts;
    }

    protected GameObject GetChild(string name)
    {
        Transform child = transform.FindChild(name);
        if (child == null)
        {
            child = transform.Find(name);
            if (child == null)
            {
                LogSystem.Log(transform.name, "is not find child of ",name);
                return null;
            }
        }
        return child.gameObject;
    }
}
