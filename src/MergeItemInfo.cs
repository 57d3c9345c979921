/*
 * Holds one merge rule: amount of item ID plus capitalCopper copper make one targetItemId.
 */
using System;

/// <summary>
/// 道具合成配置 (PartItemClient)：ID个本道具合成一个目标道具，花费铜币
/// </summary>
[Serializable]
public class MergeItemInfo
{
    public string ID = string.Empty;
    public int amount;
    public int capitalCopper;
    public string targetItemId = string.Empty;
    public int targetItemQuality;
}
