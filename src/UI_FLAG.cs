/// <summary>
/// Parts of an IView.uiFlag depth band; together they make the effect band, 3.
/// </summary>
public class UI_FLAG
{
    public const int PUSH_UI = 1;
    public const int INVISIBLE_OTHER = 2;
}
