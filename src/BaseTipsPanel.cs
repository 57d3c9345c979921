/// <summary>
/// Base of the item tip screens. TipsPosition is where a tip opens, passed as the open type of
/// EquipmentTipsPanel.InitTipsPanel: Over opens it over the calling screen, only to look at, with
/// no action buttons.
/// </summary>
public class BaseTipsPanel : IView
{
    public enum TipsPosition
    {
        Over = 3,
    }

    public BaseTipsPanel(string prefabId) : base(prefabId)
    {
    }
}
