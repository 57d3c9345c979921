/// <summary>
/// IView.uiFlag depth band of the default (map and result) screens: the bottom band, 0.
/// </summary>
public class UIVisibleFlags
{
    public const int DefaultFlags = 0;
}
