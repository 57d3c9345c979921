
/// <summary>
/// 灵兽寻宝
/// </summary>
public class PetTreasureHunt
{
    /// <summary>
    /// 灵兽寻宝子消息 (CLIENT_CUSTOMMSG_PET_TREASURE_HUNT)；查看寻宝与PetExploreDetail发的8相同
    /// </summary>
    public enum PETModType
    {
        TREASURE_TOBUHUI = 8,
    }
}
