/// <summary>
/// 战争武器: the panel of a war weapon skill (the king's translate skill 9100101 opens it with
/// EnumWarWeapons.KingTranslate).
/// </summary>
public class WarWeaponsPanel : IView
{
    public enum EnumWarWeapons
    {
        KingTranslate = 1,  //国王传送
    }

    public WarWeaponsPanel() : base("WarWeaponsPanel")
    {
        isPop = true;
    }
}
