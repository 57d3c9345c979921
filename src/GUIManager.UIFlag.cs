public partial class GUIManager
{
    /// <summary>
    /// Depth band for IView.uiFlag: result screens draw in the effect band, 3.
    /// </summary>
    public class UI_FLAG
    {
        public const int UI_VISIBLE_UNIT = 3;
    }
}
