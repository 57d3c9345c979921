/// <summary>
/// Keys of the UI string table (Language/&lt;language&gt;/UIString) that the item tip uses.
/// </summary>
public class UIString
{
    public const string qp70001 = "qp70001";
    public const string qp70002 = "qp70002";
    public const string qp70003 = "qp70003";
    public const string qp70004 = "qp70004";
    public const string qp70005 = "qp70005";
    public const string qp70006 = "qp70006";
    public const string qp70007 = "qp70007";
    public const string qp70008 = "qp70008";
    public const string qp311005 = "qp311005";
}
