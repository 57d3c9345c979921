/// <summary>
/// PetInfoVo.reLifeLv: 0 not reborn, 1 reborn.
/// </summary>
public enum EPetReLifeType
{
    NoRelife = 0,   //未进行转身
    Relife = 1,     //已转生
}
