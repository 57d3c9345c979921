using UnityEngine;

/// <summary>
/// 军衔排行奖励: the award view that the rank view's award button opens over it.
/// </summary>
public class GuardRankAwardPanel : IView
{
    private UIButton mclose = null;

    public GuardRankAwardPanel() : base("GuardRankAwardPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose != null && sender == mclose.gameObject)
        {
            Hiding();
        }
    }
}
