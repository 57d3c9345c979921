/// <summary>
/// Which WanLing view a pet request is for: before (0) or after (1) rebirth, as PetInfoVo.reLifeLv.
/// </summary>
public enum PositionType
{
    NORMAL = 0,     //未转生
    TRANSFER = 1,   //转生
}
