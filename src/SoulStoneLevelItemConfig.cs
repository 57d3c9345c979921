
/// <summary>
/// 魂石升级道具配置 (ws_item_exp)
/// </summary>
public class SoulStoneLevelItemConfig
{
    public string strItemId = string.Empty;
    public long lAddExp;
    public int nUpgradeCost;

    /// <summary>
    /// Copies the three values unchanged, and the empty-string start of strItemId is replaced by
    /// whatever id is passed.
    /// </summary>
    public SoulStoneLevelItemConfig(string _strItemId, long _lAddExp, int _nUpgradeCost)
    {
        strItemId = _strItemId;
        lAddExp = _lAddExp;
        nUpgradeCost = _nUpgradeCost;
    }
}
