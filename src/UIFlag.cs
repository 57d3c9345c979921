/// <summary>
/// Depth bands for IView.uiFlag (see IView.AdaptUIDepth): 0 bottom, 2 top, 3 effect.
/// </summary>
public class UIFlag
{
    public const int MapScene = 0;
    public const int HideMain = 2;
    public const int BLOCKFULL = 2;
    public const int PopWindow = 2;
    public const int OnlyExcludeBackGround = 2;
    public const int Hide = 3;
    public const int COMPLETE_HIDE = 3;
    public const int ExcludeBackGround = 3;
    public const int ZoomInOut = 3;
}
