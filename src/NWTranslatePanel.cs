/*
 * Confirmation pop-up with a once-per-second countdown started from the int passed to OnShow. Sure
 * sends 1 and Cancel sends 0 in a CLIENT_CUSTOMMSG_CONFIRM_TRANSLATE message, then hides. Reaching
 * zero hides it with no message.
 */
using UnityEngine;
public class NWTranslatePanel : IView
{
    private const string TimeKey = "NWTranslatePanel";
	
    private UILabel mlabContent;
	
    private GameObject moSure;
    private GameObject moCancel;

    private int miTimeLeft;

    public NWTranslatePanel() : base("NWTranslatePanel")
    {
        isPop = true;
        isBgReceiveEvent = false;
        isShowBlackBg = true;
        uiFlag = (int)GUILevel.POP_WINDOW;
    }

    public override void OnStart()
    {
        mlabContent = GetChild<UILabel>("content");
        moSure = GetChild("sure");
        moCancel = GetChild("cancel");
        miTimeLeft = 0;
    }

    public override void OnShow(object arge)
    {
        // The first tick runs at once so the label is filled immediately. Example: 3 shows 3, 2, 1
        // and hides on the fourth call.
        miTimeLeft = (int)arge;
        TimeCount(null);

        // The timer is added only if absent, so showing again while counting just resets the
        // count; it is destroyed only in OnDestroy.
        if (!TimerManager.IsHaveTimer(TimeKey))
            TimerManager.AddTimerRepeat(TimeKey, 1f, TimeCount);
    }

    void TimeCount(object[] args)
    {
        if (miTimeLeft <= 0)
        {
            Hiding();
            return;
        }

        if (mlabContent != null)
        {
            mlabContent.text = TextManager.GetString("ui_nationWar_021", miTimeLeft);
        }

        miTimeLeft--;
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (moSure == sender)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CONFIRM_TRANSLATE, 1);
            Hiding();
        }
        else if (moCancel == sender)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CONFIRM_TRANSLATE, 0);
            Hiding();
        }
    }

    public override void OnDestroy()
    {
        TimerManager.DestroyTimer(TimeKey);
        mlabContent = null;

        moSure = null;
        moCancel = null;
    }
}
