/// <summary>
/// Definitions of the equipment casting (天鼎): the item qualities it works on.
/// </summary>
public class TianDingDefine
{
    //PackItemInfo.quality
    public enum FunctionColor
    {
        eYellow = 4,    //黄(铸造)
        eRed = 6,       //红
    }
}
