/// <summary>
/// The flying wings (WingflyupDataVo.WingType): 0 none, then 1 to 3 in the order of the wing buttons.
/// </summary>
public enum WingType
{
    WingType_None = 0,
    WING_IMMORTAL_WING = 1,
}
