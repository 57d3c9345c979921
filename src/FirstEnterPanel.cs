/*
 * Holds one root GameObject and switches it on in Show and off in Hide, each skipping a null root;
 * Destroy drops the reference without destroying the object.
 */
using UnityEngine;


public class FirstEnterPanel
{
    public GameObject oRoot;
    public FirstEnterPanel(LoginPanel loginPanel, GameObject o)
    {
        this.oRoot = o;
        Init();
    }

    void Init()
    {

    }

    public void Show()
    {
        if (this.oRoot != null)
        {
            this.oRoot.SetActive(true);
        }
    }

    public void Hide()
    {
        if (this.oRoot != null)
        {
            this.oRoot.SetActive(false);
        }
    }

    public void Destroy()
    {
        this.oRoot = null;
    }
}
