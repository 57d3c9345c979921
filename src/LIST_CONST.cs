/// <summary>
/// How UtilTools.IntParse reads a number from a configuration string.
/// </summary>
public class LIST_CONST
{
    public enum IntParseType
    {
        // The value may have decimals: it is rounded to the nearest int.
        Round,
    }
}
