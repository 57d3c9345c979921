
/// <summary>
/// GM客服子消息 (CLIENT_CUSTOMMSG_GMCC_MSG)
/// </summary>
public enum GMCC_SubmitKey
{
    REQ_CLIENT_GMCC_MSG_SUBMIT,
}
