/// <summary>
/// Marks a string argument of a request as wide text, so GameCommand sends it as such rather than
/// as a plain string; the server reads names and other player-typed text that way.
/// </summary>
public class WideString
{
    private readonly string mValue;

    public WideString(string value)
    {
        mValue = value ?? string.Empty;
    }

    public static WideString ToWideString(string value)
    {
        return new WideString(value);
    }

    public override string ToString()
    {
        return mValue;
    }
}
