/// <summary>
/// Sub-commands of CLIENT_CUSTOMMSG_TOOL_BOX (the first argument) that have a name; the bag sends
/// 6 to use one stack. FUNCTOOL_USE2 uses a count of a stack (uniqueId, count, viewid) and is
/// answered on the same header with the result in slot 5.
/// </summary>
public enum TOOLBOX_OPERATETYPE
{
    FUNCTOOL_USE2 = 7,
}
