
/// <summary>
/// 界面返回键的处理方式 (IView.isCanCloseDirect)；CloseDirect为默认，直接关闭
/// </summary>
public enum BackBtnType
{
    CloseDirect,
    DoNoting,
    SecretBack,
}
