/// <summary>
/// Slots of a server message: 2 the sub message, 3 the first value after it.
/// </summary>
public enum ParamType
{
    PARAM_TWO = 2,
    PARAM_THR = 3,
}
