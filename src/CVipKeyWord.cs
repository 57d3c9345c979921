/// <summary>
/// Text keys of the VIP and wing texts (TextManager.GetUIString).
/// </summary>
public class CVipKeyWord
{
    public const string WINGVIP0038_TXT = "WINGVIP0038";
}
