/*
 * Draws a text label above a model by borrowing a label from the running PlayerHeadPanel and
 * showing the given content. The model transform given as parent supplies the 3D position that the
 * head follows. The label is returned to the panel through DestroyText when Destroy runs.
 */
using UnityEngine;

public class ModelHead : BaseHead
{
    public UILabel mlblContent = null;
    public Transform mTransParent = null;

    //构造
    public ModelHead(string strUid, Transform parent, string strHeadContent, Vector3 offset)
        : base(strUid)
    {
        mTransParent = parent;

        // If the panel is not running, no label is borrowed. The head then has no gameObject, and
        // the content calls do nothing.
        PlayerHeadPanel inst = GUIManager.GetViewRuning<PlayerHeadPanel>("PlayerHeadPanel");
        if(inst != null)
            mlblContent = inst.GetText();

        if (mlblContent != null)
        {
            gameObject = mlblContent.gameObject;
            gameObject.SetActive(true);
            mlblContent.text = strHeadContent;
        }
    }

    public void SetModelHead(Transform parent, string strHeadContent)
    {
        // The parent is updated even when no label was borrowed.
        mTransParent = parent;
        if (mlblContent != null)
        {
            gameObject.SetActive(true);
            mlblContent.text = strHeadContent;
        }
    }

    public override bool active
    {
        get
        {
            if (gameObject != null)
            {
                return gameObject.activeSelf;
            }
            return false;
        }
        set
        {
            gameObject.SetActive(value);
        }
    }

    public override Vector3 postion2D
    {
        get
        {
            return gameObject.transform.position;
        }
        set
        {
            gameObject.transform.position = value;
        }
    }

    public override Vector3 postion3D
    {
        get
        {
            // The 3D position is the parent's position. It is zero when either the parent or the
            // label object is missing.
            if (mTransParent != null && gameObject != null)
            {
                return mTransParent.position;
            }
            return Vector3.zero;
        }
        set
        {
            base.postion3D = value;
        }
    }

    public override void Destroy()
    {
        // The label is returned to the panel before base.Destroy runs.
        PlayerHeadPanel inst = GUIManager.GetViewRuning<PlayerHeadPanel>("PlayerHeadPanel");
        if (inst != null)
            inst.DestroyText(mlblContent);
        base.Destroy();
    }
}
