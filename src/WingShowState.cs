
/// <summary>
/// 翅膀显示状态 (HideWing属性值)，0为显示
/// </summary>
public enum WingShowState
{
    Show = 0,
}
