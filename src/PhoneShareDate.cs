/// <summary>
/// One row of the phone binding award table.
/// </summary>
public class PhoneShareDate
{
    public string ID;
    public string Award;
}
