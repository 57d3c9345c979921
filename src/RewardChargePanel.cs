using UnityEngine;

/// <summary>
/// The first-charge reward window of the main screen's button; its close button hides it.
/// </summary>
public class RewardChargePanel : IView
{
    GameObject mClose;

    public RewardChargePanel()
        : base("RewardChargePanel")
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
