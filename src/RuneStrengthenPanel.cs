using UnityEngine;

/// <summary>
/// 符文强化详情: opened from the rune tips with the rune's place (PackItemInfo.index).
/// </summary>
public class RuneStrengthenPanel : IView
{
    private UIButton mclose = null;
    private int mRuneIndex = -1;

    public RuneStrengthenPanel() : base("RuneStrengthenPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
    }

    public override void OnShow(object args)
    {
        mRuneIndex = args is int ? (int)args : -1;
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose != null && sender == mclose.gameObject)
        {
            Hiding();
        }
    }
}
