/// <summary>
/// Depth bands for PromptType.layer (IView.AdaptUIDepth): a notice is a system prompt (5).
/// </summary>
public class PromptLayer
{
    public const int LAYER_NOTICE = 5;
}
