
/// <summary>
/// 组队面板的打开方式 (TeamOrSignal.type)：2为组队副本，1为发起协力
/// </summary>
public class ETeamOper
{
    public const int TeamOper = 2;
}
