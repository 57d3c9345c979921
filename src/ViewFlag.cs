/// <summary>
/// Depth band for IView.uiFlag: 5 is the system prompt band, above the game's screens.
/// </summary>
public enum ViewFlag
{
    Fade = 5,
}
