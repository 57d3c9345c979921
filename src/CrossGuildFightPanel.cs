/// <summary>
/// The fight view of the cross-server guild battle scene, shown on entering it (not while watching).
/// </summary>
public class CrossGuildFightPanel : IView
{
    public CrossGuildFightPanel()
        : base("CrossGuildFightPanel")
    {
        isDefault = true;
    }
}
