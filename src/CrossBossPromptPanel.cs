using UnityEngine;

/// <summary>
/// The notice that the battle's boss is born: a click on its close button hides it.
/// </summary>
public class CrossBossPromptPanel : IView
{
    GameObject mClose;

    public CrossBossPromptPanel()
        : base("CrossBossPromptPanel")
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
