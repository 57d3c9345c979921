/// <summary>
/// Depth bands for IView.uiFlag (see IView.AdaptUIDepth): 1 normal, 3 effect.
/// </summary>
public enum EUIFlag
{
    UI_None = 1,
    EUIF_DelayDestroy = 3,
}
