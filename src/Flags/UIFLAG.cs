/// <summary>
/// Depth bands for IView.uiFlag (see IView.AdaptUIDepth): 1 normal, 2 top, 3 effect.
/// </summary>
public class UIFLAG
{
    public const int FLAG_HIDE_SCENE = 1;
    public const int BACK = 2;
    public const int UIFLAG_VAGUE = 3;
}
