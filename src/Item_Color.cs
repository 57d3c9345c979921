/// <summary>
/// Item qualities (PackItemInfo.quality): 1 green, 2 blue, 3 purple, 4 orange, as the equipment
/// fuse filter numbers them.
/// </summary>
public enum Item_Color
{
    ORANGE = 4,
}
