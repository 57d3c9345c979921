/// <summary>
/// ItemInfo.iItemType values.
/// </summary>
public enum eItemType
{
    TreasurePlotScrap = 326,    //藏宝图(寻宝道具), as TreasuryRewardsCfg looks them up
}
