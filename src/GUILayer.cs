/// <summary>
/// Depth bands for PromptType.layer (IView.AdaptUIDepth): the system prompt band is 5.
/// </summary>
public class GUILayer
{
    public const int LayerSystemPrompt = 5;
}
