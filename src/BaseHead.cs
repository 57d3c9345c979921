using UnityEngine;

/// <summary>
/// A label that follows a scene point over the UI, kept by HeadManager under its uid. The derived
/// heads set gameObject to the label they show.
/// </summary>
public class BaseHead
{
    public string uid;
    public GameObject gameObject = null;

    private Vector3 mPostion3D = Vector3.zero;

    public BaseHead(string strUid)
    {
        uid = strUid;
    }

    public virtual bool active
    {
        get
        {
            return gameObject != null && gameObject.activeSelf;
        }
        set
        {
            if (gameObject != null)
                gameObject.SetActive(value);
        }
    }

    //界面上的位置
    public virtual Vector3 postion2D
    {
        get
        {
            return gameObject != null ? gameObject.transform.position : Vector3.zero;
        }
        set
        {
            if (gameObject != null)
                gameObject.transform.position = value;
        }
    }

    //跟随的场景位置
    public virtual Vector3 postion3D
    {
        get
        {
            return mPostion3D;
        }
        set
        {
            mPostion3D = value;
        }
    }

    public virtual void Destroy()
    {
        gameObject = null;
    }
}
