/// <summary>
/// Separators of the configuration values.
/// </summary>
public class SysConstType
{
    public const char Comma = ',';
}
