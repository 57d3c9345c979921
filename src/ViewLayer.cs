/// <summary>
/// Depth bands for PromptType.layer (IView.AdaptUIDepth): the GM prompt sits in the system prompt band (5).
/// </summary>
public class ViewLayer
{
    public const int GMPromptLayer = 5;
}
