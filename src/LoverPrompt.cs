/*
 * Lets the player choose one of three wedding types for the player's own role and a chosen team
 * member, asks for confirmation, and then sends the request. OnStart caches the child widgets and
 * preselects the low option. OnShow fills the two name labels from the target, and OnClick routes
 * each button. The chosen type is held in mWeddingType: OnHideMenu sets it, and OnClickSureHandler
 * and the confirmation callback read it.
 */
using System.Text;
using UnityEngine;

public class LoverPrompt : IView
{
    /// <summary>
    /// Declaration order sets the int sent in OnSelectSureHandler: LOW is 0, ADEVANCED is 1 and
    /// FASTER is 2, so reordering these members changes the request.
    /// </summary>
    private enum WeddingType
    {
        LOW,
        ADEVANCED,
        FASTER,
    }

    private WeddingType mWeddingType;

    private GameObject mCloseButton;

    private UILabel mladyName;

    private UILabel mmaleName;

    private GameObject msure;

    /// <summary>
    /// Set by OnShow and not cleared in OnHide, because the confirmation callback reads its name
    /// after the panel has already hidden.
    /// </summary>
    private TeamItemData mTarget;

    private GameObject mSelectedButton;

    private UILabel mLabSpecification;
    private CheckButton mBtnAdvanced;
    private CheckButton mBtnLow;
    private CheckButton mBtnFaster;

    private TweenScale mShowChild;

    public LoverPrompt()
        : base("LoverPrompt") { }

    public override void OnStart()
    {
        msure = GetChild("sure");
        mCloseButton = GetChild("CloseButton");
        mladyName = GetChild<UILabel>("ladyName");
        mmaleName = GetChild<UILabel>("maleName");
        mSelectedButton = GetChild("SelectedButton");
        mLabSpecification = GetChild<UILabel>("SelectedButton/Label");
        mBtnAdvanced = GetChild<CheckButton>("child/btns/Advanced");
        mBtnLow = GetChild<CheckButton>("child/btns/Low");
        mBtnFaster = GetChild<CheckButton>("child/btns/Faster");
        mShowChild = GetChild<TweenScale>("child");
        // Selects the low option before any click, so mWeddingType, the selector text and the
        // button states start out consistent; the reverse tween keeps the option list collapsed.
        OnHideMenu(mBtnLow);
    }

    public override void OnShow(object arge)
    {
        base.OnShow();
        mTarget = arge as TeamItemData;
        if (ObjectManager.mRole != null && mTarget != null)
        {
            // A sex value of 1 puts the target in the male label and the player's role in the lady
            // label, and 2 swaps them; any other value leaves both labels as they were.
            if (mTarget.sex == 1)
            {
                mmaleName.text = mTarget.name;
                mladyName.text = ObjectManager.mRole.Name;
            }
            else if (mTarget.sex == 2)
            {
                mmaleName.text = ObjectManager.mRole.Name;
                mladyName.text = mTarget.name;
            }
        }
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == msure)
        {
            OnClickSureHandler();
        }
        else if (sender == mCloseButton)
        {
            Hiding();
        }
        else if (sender == mSelectedButton)
        {
            OnShowMenu();
        }
        else if (sender == mBtnAdvanced.gameObject)
        {
            OnHideMenu(mBtnAdvanced);
        }
        else if (sender == mBtnLow.gameObject)
        {
            OnHideMenu(mBtnLow);
        }
        else if (sender == mBtnFaster.gameObject)
        {
            OnHideMenu(mBtnFaster);
        }
    }

    void OnShowMenu()
    {
        mShowChild.PlayForward();
    }

    /// <summary>
    /// Copies the clicked option's child Label text onto the selector, collapses the list and
    /// stores the type. The chosen button is left pressed and disabled so the current choice can't
    /// be clicked again, while the other two are returned to normal and enabled.
    /// </summary>
    void OnHideMenu(CheckButton button)
    {
        UILabel lb = GetChild<UILabel>("Label", button.gameObject);
        mLabSpecification.text = lb.text;
        mShowChild.PlayReverse();
        if (button == mBtnAdvanced)
        {
            mWeddingType = WeddingType.ADEVANCED;
            mBtnAdvanced.SetButtonState(UIButtonColor.State.Pressed);
            mBtnAdvanced.isEnabled = false;

            mBtnLow.SetButtonState(UIButtonColor.State.Normal);
            mBtnLow.isEnabled = true;

            mBtnFaster.SetButtonState(UIButtonColor.State.Normal);
            mBtnFaster.isEnabled = true;
        }
        else if (button == mBtnLow)
        {
            mWeddingType = WeddingType.LOW;
            mBtnAdvanced.SetButtonState(UIButtonColor.State.Normal);
            mBtnAdvanced.isEnabled = true;

            mBtnFaster.SetButtonState(UIButtonColor.State.Normal);
            mBtnFaster.isEnabled = true;

            mBtnLow.SetButtonState(UIButtonColor.State.Pressed);
            mBtnLow.isEnabled = false;
        }
        else if (button == mBtnFaster)
        {
            mWeddingType = WeddingType.FASTER;

            mBtnAdvanced.SetButtonState(UIButtonColor.State.Normal);
            mBtnAdvanced.isEnabled = true;

            mBtnLow.SetButtonState(UIButtonColor.State.Normal);
            mBtnLow.isEnabled = true;

            mBtnFaster.SetButtonState(UIButtonColor.State.Pressed);
            mBtnFaster.isEnabled = false;
        }
    }

    void OnClickSureHandler()
    {
        // With no target nothing happens, and the panel stays open.
        if (mTarget != null)
        {
            if (mWeddingType == WeddingType.ADEVANCED)
            {
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI340098"), PromptType.Style.CANCEL, OnSelectSureHandler, null, null, null);
            }
            else if (mWeddingType == WeddingType.LOW)
            {
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI340099"), PromptType.Style.CANCEL, OnSelectSureHandler, null, null, null);
            }
            else if (mWeddingType == WeddingType.FASTER)
            {
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI340123"), PromptType.Style.CANCEL, OnSelectSureHandler, null, null, null);
            }
            // Hides right after opening the message box, whose text differs for each wedding type;
            // the request is sent later by OnSelectSureHandler, and only if the player confirms.
            Hiding();
        }
    }

    void OnSelectSureHandler(PromptType data)
    {
        // Subcommand 0 carries the target's name and the type as an int; for example, after
        // choosing FASTER the last argument is 2.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOVER, 0, WideString.ToWideString(mTarget.name), (int)mWeddingType);
    }
}
