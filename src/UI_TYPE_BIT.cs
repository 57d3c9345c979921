/// <summary>
/// IView.uiFlag depth band of extended prompts: the top band, 2.
/// </summary>
public class UI_TYPE_BIT
{
    public const int UITYPE_EXTEND = 2;
}
