/// <summary>
/// IView.uiFlag depth bands (see IView.AdaptUIDepth): tips in the top band, 2; the voice-chat
/// notice in a band of its own above it, 4.
/// </summary>
public enum UIFlags
{
    UIFlag_Tips = 2,
    UIFlag_Gotye = 4,
}
