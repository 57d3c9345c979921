
/// <summary>
/// 弹出提示类界面的层级 (IView.uiFlag：2为顶层)
/// </summary>
public enum UIFlags
{
    UIFlag_Tips = 2,
    UIFlag_Gotye = 2,
}
