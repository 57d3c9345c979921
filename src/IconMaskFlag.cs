/// <summary>
/// Marks drawn over an item icon (ItemObjectShow.SingleItemShow flag): None is the plain icon.
/// </summary>
public enum IconMaskFlag
{
    None = 0,
}
