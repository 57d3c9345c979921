/// <summary>
/// Interface helpers: the depth band kinds for IView.uiFlag (IView.AdaptUIDepth).
/// </summary>
public class GUIUtil
{
    public enum GUILayerKind
    {
        /// <summary>
        /// prompts over the screens (the effect band)
        /// </summary>
        TEACHER = 3,
    }
}
