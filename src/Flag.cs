/// <summary>
/// Depth bands for IView.uiFlag (see IView.AdaptUIDepth): 2 top, 3 effect.
/// </summary>
public enum Flag
{
    IgnoreHideOuterView = 2,
    IgnoreFunctionOrder = 3,
}
