/// <summary>
/// Parts of an IView.uiFlag depth band; the two show/hide parts together make the effect band, 3.
/// </summary>
public class GUIFlag
{
    public const int SHOW_HIDE_LOBBYPANEL = 1;
    public const int SHOW_HIDE_ENTRIES_PANEL = 2;
    public const int SHOW_MODEL_HIDE_UNDER = 3;
}
