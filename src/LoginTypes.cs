/// <summary>
/// How GameEntry.ReRun starts the game again: RETRUN logs in again with the stored server and
/// account, COMPLETE goes back to the login screen. Both are above 0, which means a first start.
/// </summary>
public enum LoginTypes
{
    LOGIN_GET_ACCESS_CODE_RETRUN = 1,
    LOGIN_GET_ACCESS_CODE_COMPLETE = 2,
}
