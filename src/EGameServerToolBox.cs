/// <summary>
/// Sub-commands of the server's tool box answer (custom message 605, slot 2), numbered as the
/// client's EGameClientToolBox requests they answer.
/// </summary>
public enum EGameServerToolBox
{
    /// <summary>
    /// 碎化成功
    /// </summary>
    TOOL_SMASH = 10,
}
