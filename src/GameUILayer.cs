/// <summary>
/// Depth bands for PromptType.layer (IView.AdaptUIDepth): the system prompt band is 5.
/// </summary>
public class GameUILayer
{
    public const int GUILayerSystemPrompt = 5;
}
