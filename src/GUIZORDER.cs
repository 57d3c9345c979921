/// <summary>
/// Depth bands for PromptType.layer and IView.uiFlag (IView.AdaptUIDepth): 2 is the top band.
/// </summary>
public class GUIZORDER
{
    public const int LAYER2 = 2;
}
