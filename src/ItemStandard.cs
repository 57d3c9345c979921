/// <summary>
/// Item qualities (PackItemInfo.quality): 3 purple, 4 orange.
/// </summary>
public class ItemStandard
{
    public enum Color
    {
        Purple = 3,
        Orange = 4,
    }
}
