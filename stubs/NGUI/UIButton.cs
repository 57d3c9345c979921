// Stand-in for NGUI's UIButton: a clickable button. A click runs its onClick delegates while it
// is enabled; its state sets the target's colour (UIButtonColor) and sprite.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    [System.NonSerialized] public List<EventDelegate> onClick = new List<EventDelegate>();

    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    [SerializeField] string mNormalSprite;
    [SerializeField] bool mIsEnabled = true;

    /// <summary>The sprite shown in the normal state: the target sprite's own when not set.</summary>
    public string normalSprite
    {
        get { InitSprite(); return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            if (mState == State.Normal) SetState(State.Normal, true);
        }
    }

    /// <summary>Whether the button can be touched; turning it off disables its collider.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled || !mIsEnabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            mIsEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }

    UISprite TargetSprite()
    {
        Init();
        return tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
    }

    void InitSprite()
    {
        if (!string.IsNullOrEmpty(mNormalSprite)) return;
        UISprite sp = TargetSprite();
        if (sp != null) mNormalSprite = sp.spriteName;
    }

    protected override void OnPress(bool isPressed)
    {
        if (isEnabled) base.OnPress(isPressed);
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }

    public override void SetState(State state, bool instant)
    {
        InitSprite();
        base.SetState(state, instant);
        UISprite sp = TargetSprite();
        if (sp == null) return;
        string name = mNormalSprite;
        if (state == State.Hover && !string.IsNullOrEmpty(hoverSprite)) name = hoverSprite;
        else if (state == State.Pressed && !string.IsNullOrEmpty(pressedSprite)) name = pressedSprite;
        else if (state == State.Disabled && !string.IsNullOrEmpty(disabledSprite)) name = disabledSprite;
        if (!string.IsNullOrEmpty(name)) sp.spriteName = name;
    }
}
