/// <summary>
/// Depth bands for IView.uiFlag of pop-up views (IView.AdaptUIDepth): the skill unlock effect is
/// in the effect band (3).
/// </summary>
public class POP_PANEL_FLAG
{
    public const int UNLOCKSKILL_FLAG = 3;
}
