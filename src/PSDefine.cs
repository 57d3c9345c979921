/// <summary>
/// Partner shop definitions: the kinds of its executors (IUiExecutor.TYPEFLAG), numbered after
/// PartnerExecutor's slot kinds (1 to 4).
/// </summary>
public class PSDefine
{
    public enum UITYPE
    {
        SHOP = 5,
        TEAM = 6,
    }
}
