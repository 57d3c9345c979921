using UnityEngine;

public class CrossGuildFightPanel : IView
{
    public CrossGuildFightPanel()
        : base("CrossGuildFightPanel")
    {
        isPop = true;
    }
}
