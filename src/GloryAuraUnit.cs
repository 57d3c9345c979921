using System;

/// <summary>
/// 荣耀光环配置 (GloryAuraUnitList): one guild halo, its place in the halo grid (group, row,
/// column), its level, texts, picture and skill cooldown category.
/// </summary>
[Serializable]
public class GloryAuraUnit
{
    public string id = string.Empty;
    public string group = string.Empty;     // 所属光环组
    public string title = string.Empty;     // 组标题
    public int row;
    public int col;                         // 1 左, 2 右
    public int lv;
    public string name = string.Empty;
    public string desc = string.Empty;
    public string path = string.Empty;      // 图片，{0} 为语言版本
    public int miCooldownType;              // 冷却类别，0 无
}
