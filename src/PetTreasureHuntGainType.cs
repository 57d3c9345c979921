
/// <summary>
/// 灵兽寻宝奖励的获得方式
/// </summary>
public enum PetTreasureHuntGainType
{
    PTHG_BASE_AWARD,
    CLAIM,
    CALLBACK,
}
