/// <summary>
/// Sub-commands of CLIENT_CUSTOMMSG_TOOL_BOX that the client sends (the first argument). The
/// bag sends the others as plain numbers: 1 sell, 2 unlock a grid, 6 use, 8 merge, 9 open a box.
/// </summary>
public enum EGameClientToolBox
{
    /// <summary>
    /// 碎化: uniqueId, count and viewid of each item to break up
    /// </summary>
    TOOL_SMASH = 10,
}
