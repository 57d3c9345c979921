/// <summary>
/// Result value of the gem answers (slot 3): 1 is success, as the inlay answer has it.
/// </summary>
public enum RESULT_TYPE
{
    SUCCESS = 1,
}
