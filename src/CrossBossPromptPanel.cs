using UnityEngine;

public class CrossBossPromptPanel : IView
{
    public CrossBossPromptPanel()
        : base("CrossBossPromptPanel")
    {
        isPop = true;
    }
}
