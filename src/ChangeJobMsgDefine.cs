/// <summary>
/// Subtype codes for the change-race custom message: requests sent by ChangeJobPanel and replies
/// dispatched by ChangeJobHandleServerMsg.
/// </summary>
public class ChangeJobMsgDefine
{
    public enum ChangeJobClientMsgToServer
    {
        CS_CHANGE_RACE_BEGIN_CHANGE = 0,
        CS_CHANGE_RACE_REVERT = 1,
        CS_CHANGE_RACE_STATE = 2,
    }

    public enum ChangeJobServerMsgToClient
    {
        SS_CHANGE_JOB_FINISHTIME = 0,
        SS_CHANGE_JOB_STATE = 1,
        SC_CHANGE_JOB_SUCCUSS = 2,
    }
}
