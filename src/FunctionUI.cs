/// <summary>
/// Depth bands for IView.uiFlag of the function screens (IView.AdaptUIDepth): the bag's pops
/// are in the top band (2).
/// </summary>
public class FunctionUI
{
    public const int Bag = 2;
}
