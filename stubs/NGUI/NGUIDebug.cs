// Stand-in for NGUI's NGUIDebug: here only the log level switch the game sets at start.
public static class NGUIDebug
{
    /// <summary>Log level chosen by the game (0 off, 1 to 3 on).</summary>
    public static int miOpenLog = 0;
}
