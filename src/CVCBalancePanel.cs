/// <summary>
/// The score board of the CVC war scene, shown on entering it beside the fight view.
/// </summary>
public class CVCBalancePanel : IView
{
    public CVCBalancePanel()
        : base("CVCBalancePanel")
    {
        isDefault = true;
    }
}
