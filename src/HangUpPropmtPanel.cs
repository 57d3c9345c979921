/// <summary>
/// 挂机中: the prompt shown while the role fights on its own (RightFunctionContainer shows it when
/// hang-up starts and destroys it when it ends).
/// </summary>
public class HangUpPropmtPanel : IView
{
    public HangUpPropmtPanel() : base("HangUpPropmtPanel")
    {
        isSound = false;
        // An overlay over the main screen: it hides no window (the auto seeking notice shows beside it).
        isDefault = true;
    }
}
