using System;

/// <summary>
/// One star of a magic weapon hole (the star level table): keyNo is hole * 100 + star; the item and
/// count a star up costs, and the protect item and count that keep the star on failure.
/// </summary>
[Serializable]
public class FaBaoHoleStarUpInfo
{
    public int keyNo;                                   // 孔*100+星级
    public string mUpItemId = string.Empty;             // 升星道具
    public int mUpItemNeedNums;                         // 升星道具数量
    public string mProtectItemId = string.Empty;        // 保护道具
    public int mProtectNeedNums;                        // 保护道具数量
}
