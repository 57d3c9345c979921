/// <summary>
/// Depth bands for PromptType.layer (IView.AdaptUIDepth): ALWAYS is the top prompt band (5).
/// </summary>
public enum MsgLayer
{
    ALWAYS = 5,
}
