/// <summary>
/// Depth bands for IView.uiFlag (see IView.AdaptUIDepth).
/// </summary>
public enum GUILevel
{
    BOTTOM_WINDOW = 0,
    POP_WINDOW = 2,
    TOP_WINDOW = 3,
}
