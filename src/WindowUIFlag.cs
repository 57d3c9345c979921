/// <summary>
/// Depth band for IView.uiFlag: countdowns draw in the effect band, 3.
/// </summary>
public class WindowUIFlag
{
    public const int AchieticsCountDownPanel = 3;
}
