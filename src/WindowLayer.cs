/// <summary>
/// Scene is the main view's panel position for play in the scene (PlayerMainViewPanel.SetPanelPos:
/// the portrait); WINDOW_LAYER_LOCK_3 is the effect depth band for prompts (PromptType.layer).
/// </summary>
public class WindowLayer
{
    public const int Scene = 0;
    public const int WINDOW_LAYER_LOCK_3 = 3;
}
