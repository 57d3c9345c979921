/*
 * Popup that shows and edits the automatic decompose setting through two toggles, one for the main
 * character and one for the assistant. OnShow takes the current setting as a boxed int, clears
 * both toggles, applies the setting, and listens on custom callback 624 for the server's reply.
 * That reply can overwrite the shown state at any time while the panel is visible. The OK button
 * turns the two toggle flags into one FriendState value and sends it; Cancel always sends NONE.
 * Both buttons then close the panel, and OnHide removes the callback.
 */
using UnityEngine;

public class InscriptionAutoDecomposePanel : IView
{
    private static readonly string NAME = "InscriptionAutoDecomposePanel";

    private UIToggle mainToggle;
    private UIToggle assistantToggle;
    private UIButton sureBtn;
    private UIButton cancelBtn;

    /// <summary>
    /// These flags, not the widgets, decide what OK sends. ShowMainToggleState and
    /// ShowAssistantToggleState keep them in step with the widgets.
    /// </summary>
    private bool isClickMainToggle = false;
    private bool isClickAssistantToggle = false;
    /// <summary>
    /// -1 means no setting is known yet, and HandelUIToggleState ignores it. Any other value is a
    /// FriendState cast to int, from OnShow or from the server reply.
    /// </summary>
    private int autoDecompose = -1;

    public InscriptionAutoDecomposePanel() : base(NAME)
    {
        this.isPop = true;
        this.isSound = false;
        this.isShowBlackBg = true;
        this.isBgReceiveEvent = true;
    }


    public override void OnStart()
    {
        // The child paths must match the panel's hierarchy. OnClick finds the clicked control by
        // comparing the sender with these four objects.
        mainToggle = GetChild<UIToggle>("AutoDecomposeDesc/Toggle1");
        assistantToggle = GetChild<UIToggle>("AutoDecomposeDesc/Toggle2");
        sureBtn = GetChild<UIButton>("AutoDecomposeDesc/SureBtn");
        cancelBtn = GetChild<UIButton>("AutoDecomposeDesc/CancelBtn");
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // With a null argument the method returns before the callback is registered, so the
        // toggles keep their earlier state and server replies are not handled.
        if (arge == null)
            return;

        // The unboxing cast needs a boxed int; any other boxed type throws InvalidCastException.
        autoDecompose = (int)arge;
        // Registered on every show and removed in OnHide, so the server reply is handled only
        // while the panel is visible.
        CustomSystem.RegistCustomCallback(624, RegistCallBackAndSynData);

        // Both toggles are cleared first. A value outside the four handled cases then leaves both
        // off, not whatever was shown last time.
        InitToggleState();
        HandelUIToggleState();
    }

    private void RegistCallBackAndSynData(SysUtils.VarList args)
    {
        // The message number is read at position 2, and the payload starts right after it at
        // position 3. Positions 0 and 1 are not read here.
        int index = 2;
        InscriptionMsgDefine.InscriptionServerMsgToClient msgNum = (InscriptionMsgDefine.InscriptionServerMsgToClient)args.GetInt(index++);
        // Only the setup info reply is handled; every other inscription message number is ignored.
        switch (msgNum)
        {
            case InscriptionMsgDefine.InscriptionServerMsgToClient.S2C_INSCRIPTION_MSG_REQUEST_SETUP_INFO:
                {
                    GetAutoDecomposeState(args, index);
                    return;
                }
        }
    }

    private void GetAutoDecomposeState(SysUtils.VarList args, int index)
    {
        // The server value replaces the one passed to OnShow. For example, a reply of OPEN_MAIN
        // leaves main on and assistant off, including both flags.
        autoDecompose = args.GetInt(index++);
        HandelUIToggleState();
    }

    private void HandelUIToggleState()
    {
        // Before any value has arrived, nothing changes. Values other than the four FriendState
        // cases also fall through the switch and leave the toggles untouched.
        if (autoDecompose.Equals(-1))
            return;

        switch (autoDecompose)
        {
            case (int)FriendState.NONE:
                ShowMainToggleState(false);
                ShowAssistantToggleState(false);
                break;
            case (int)FriendState.OPEN_MAIN:
                ShowMainToggleState(true);
                ShowAssistantToggleState(false);
                break;
            case (int)FriendState.OPEN_ASSISTANT:
                ShowMainToggleState(false);
                ShowAssistantToggleState(true);
                break; 
            case (int)FriendState.OPEN_BOTH:
                ShowMainToggleState(true);
                ShowAssistantToggleState(true);
                break;
        }
    }

    /// <summary>
    /// 初始化toggle状态
    /// </summary>
    private void InitToggleState()
    {
        ShowMainToggleState(false);
        ShowAssistantToggleState(false);
    }

    /// <summary>
    /// The sent value comes from the click flags, not from the toggle widgets. The flags follow
    /// every shown toggle state, including the state loaded from the server.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender.Equals(sureBtn.gameObject))
        {
            // The four flag combinations map one to one onto FriendState values: both set gives
            // OPEN_BOTH, main only gives OPEN_MAIN, assistant only gives OPEN_ASSISTANT, and
            // neither gives NONE.
            if (this.isClickMainToggle && this.isClickAssistantToggle)
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION,
                    new object[] { (int)InscriptionMsgDefine.InscriptionClientMsgToServer.C2S_INSCIPTION_MSG_SETUP_AUTO_DECOMPOSE, (int)FriendState.OPEN_BOTH });
            else if (this.isClickMainToggle && !this.isClickAssistantToggle)
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION,
                    new object[] { (int)InscriptionMsgDefine.InscriptionClientMsgToServer.C2S_INSCIPTION_MSG_SETUP_AUTO_DECOMPOSE, (int)FriendState.OPEN_MAIN });
            else if (!this.isClickMainToggle && isClickAssistantToggle)
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION,
                    new object[] { (int)InscriptionMsgDefine.InscriptionClientMsgToServer.C2S_INSCIPTION_MSG_SETUP_AUTO_DECOMPOSE, (int)FriendState.OPEN_ASSISTANT });
            else 
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION,
                    new object[] { (int)InscriptionMsgDefine.InscriptionClientMsgToServer.C2S_INSCIPTION_MSG_SETUP_AUTO_DECOMPOSE, (int)FriendState.NONE });

            // The panel closes itself only after the choice has been sent.
            if (GUIManager.HasView<InscriptionAutoDecomposePanel>())
                GUIManager.DestroyView<InscriptionAutoDecomposePanel>();

        }
        else if (sender.Equals(cancelBtn.gameObject))
        {
            // Cancel sends NONE whatever the toggles show, so cancelling switches automatic
            // decompose off, not merely closing the panel.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION,
                    new object[] { (int)InscriptionMsgDefine.InscriptionClientMsgToServer.C2S_INSCIPTION_MSG_SETUP_AUTO_DECOMPOSE, (int)FriendState.NONE });
            if (GUIManager.HasView<InscriptionAutoDecomposePanel>())
                GUIManager.DestroyView<InscriptionAutoDecomposePanel>();
        }
        else if (sender.Equals(mainToggle.gameObject))
        {
            // The flag is flipped first and then pushed to the widget, so flag and widget end up
            // equal. For example, main off becomes main on, and OK then sends at least OPEN_MAIN.
            isClickMainToggle = !isClickMainToggle;
            ShowMainToggleState(isClickMainToggle);
        }
        else if (sender.Equals(assistantToggle.gameObject))
        {
            isClickAssistantToggle = !isClickAssistantToggle;
            ShowAssistantToggleState(isClickAssistantToggle);
        }
    }

    /// <summary>
    /// 显示主角toggle 状态
    /// </summary>
    private void ShowMainToggleState(bool isShow)
    {
        // The flag is always updated, even while the widget reference is null before OnStart or
        // after OnDestroy.
        isClickMainToggle = isShow;
        if (mainToggle != null)
            mainToggle.value = isShow;
    }

    /// <summary>
    /// 显示副将toggle状态
    /// </summary>
    private void ShowAssistantToggleState(bool isShow)
    {
        isClickAssistantToggle = isShow;
        if (assistantToggle != null)
            assistantToggle.value = isShow;
    }

    public override void OnHide()
    {
        // Pairs with the registration in OnShow. Removing the callback here stops late server
        // replies from touching a hidden panel.
        CustomSystem.UnRegistCustomCallback(624, RegistCallBackAndSynData);
        base.OnHide();
    }

    public override void OnDestroy()
    {
        // The references are dropped so the destroyed widgets are no longer held by this view.
        mainToggle = null;
        assistantToggle = null;
        sureBtn = null;
        cancelBtn = null;

        base.OnDestroy();
    }
}
