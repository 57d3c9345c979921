using UnityEngine;

/// <summary>
/// The seven-day (开服七天) activity window of the main screen's button; its close button hides it.
/// </summary>
public class SevenDayPanel : IView
{
    GameObject mClose;

    public SevenDayPanel()
        : base("SevenDayPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mClose = GetChild("close");
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose != null && sender == mClose)
        {
            Hiding();
        }
    }
}
