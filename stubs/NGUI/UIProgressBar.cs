// Stand-in for NGUI's UIProgressBar: a value from 0 to 1 shown by its foreground widget (the
// filled share of a filled sprite, else the drawn share of the widget's width). A change runs
// onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    public UIWidget foregroundWidget;

    [System.NonSerialized] public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>Called when a drag on a slider ends.</summary>
    public OnDragFinished onDragFinished;

    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            ForceUpdate();
            EventDelegate.Execute(onChange);
        }
    }

    void Start() { ForceUpdate(); }

    void ForceUpdate()
    {
        if (foregroundWidget == null) return;
        UISprite sp = foregroundWidget as UISprite;
        if (sp != null && sp.type == UISprite.Type.Filled) sp.fillAmount = mValue;
        else foregroundWidget.drawRegion = new Vector4(0f, 0f, mValue, 1f);
    }
}
