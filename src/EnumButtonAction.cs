
/// <summary>
/// 物品按钮名 (ItemBtnVo.BtnName与枚举名比较)
/// </summary>
public enum EnumButtonAction
{
    use,
    muse,
    Cast,
    Wing,
}
