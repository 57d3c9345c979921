/// <summary>
/// The function buttons that carry a red point (NationPointTipper keeps one flag for each).
/// </summary>
public class FunctionUI_Manager
{
    public enum EFUNCTION_UI
    {
        EFUNCTION_UI_NATION_TASK = 0,   //国家任务
        EFUNCTION_UI_NATION_WAR = 1,    //国战
        EFUNCTION_UI_MAX = 2,
    }
}
