/// <summary>
/// ItemObjectShow.SingleItemShow's flag: 0 shows the stack count.
/// </summary>
public enum IconMaskFlag
{
    None = 0,
}
