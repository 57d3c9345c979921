/*
 * A pop-up wait panel showing one localized label, set when the view starts; SpecialItemsPrompt
 * shows it while a gift request is pending and destroys it afterwards.
 */
using UnityEngine;

public class SpecialItemsWaitPanel : IView
{
    private UILabel mLabel;

    public SpecialItemsWaitPanel()
        : base("SpecialItemsWaitPanel")
    {
        isEffect = false;
        isPop = true;
        isSound = false;
        uiFlag = 4;
    }

    public override void OnStart()
    {
        mLabel = GetChild<UILabel>("waitAnima/Label");
        mLabel.text = TextManager.GetUIString("UI350010");
    }

    public override void OnDestroy()
    {
        mLabel = null;

        base.OnDestroy();
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    public override void OnHide()
    {
        base.OnHide();
    }
}
