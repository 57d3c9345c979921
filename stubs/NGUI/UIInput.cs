// Stand-in for NGUI's UIInput: a text field. Its value shows in its label (the default text, in the
// label's own colour, while empty; the value in activeTextColor); setting it runs onChange,
// Submit (the Enter key) runs onSubmit, and being selected or deselected by a touch calls the
// game's select and deselect handlers.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public Color activeTextColor = Color.white;
    /// <summary>Most characters the value keeps; 0: any number.</summary>
    public int characterLimit = 0;

    /// <summary>The game's switch for encoding symbols in the text.</summary>
    public bool mEncoding = false;

    [System.NonSerialized] public List<EventDelegate> onChange = new List<EventDelegate>();
    [System.NonSerialized] public List<EventDelegate> onSubmit = new List<EventDelegate>();

    public System.Action CustomOnSelectEvent;
    public System.Action CustomOnDeselectEvent;

    [SerializeField] string mValue = "";
    [SerializeField] string mDefaultText = "";

    bool mInit;
    Color mDefaultColor = Color.white;

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value ?? ""; UpdateLabel(); }
    }

    /// <summary>The label's colour and text in the layout are the default text's.</summary>
    void Init()
    {
        if (mInit || label == null) return;
        mInit = true;
        mDefaultColor = label.color;
        if (string.IsNullOrEmpty(mDefaultText) && string.IsNullOrEmpty(mValue)) mDefaultText = label.text;
    }

    void Start() { UpdateLabel(); }

    /// <summary>Shows the value, or the default text while it is empty, in the label.</summary>
    public void UpdateLabel()
    {
        Init();
        if (label == null) return;
        bool empty = string.IsNullOrEmpty(mValue);
        label.text = empty ? mDefaultText : mValue;
        label.color = empty ? mDefaultColor : activeTextColor;
    }

    /// <summary>What the Enter key does: runs onSubmit.</summary>
    public void Submit() { EventDelegate.Execute(onSubmit); }

    void OnSelect(bool isSelected)
    {
        if (isSelected) { if (CustomOnSelectEvent != null) CustomOnSelectEvent(); }
        else if (CustomOnDeselectEvent != null) CustomOnDeselectEvent();
    }
}
