/// <summary>
/// Depth bands for IView.uiFlag and PromptType.layer (see IView.AdaptUIDepth).
/// </summary>
public class GUILayerManager
{
    public const int LAYER_EFFECT_SHOW = 3;
    public const int LAYER_SYSTEM_PROMPT = 5;
}
