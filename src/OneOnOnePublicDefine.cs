/// <summary>
/// 1v1 (SVS) definitions: the member requests (CLIENT_CUSTOMMSG_SVS_WAR_MEMBER) in the 1v1 message
/// numbering (OneOnOneFightPanelManager.C2S_OneOnOne_Msg).
/// </summary>
public class OneOnOnePublicDefine
{
    public enum CUSTOM_OPERATOR_TYPE
    {
        SIGNUP = OneOnOneFightPanelManager.C2S_OneOnOne_Msg.SVS_CLIENT_APPLY_ALONE,                 //报名匹配
        CANCEL = OneOnOneFightPanelManager.C2S_OneOnOne_Msg.SVS_CLIENT_APPLY_CANCEL,                //取消匹配
        GETALLPETNPC = OneOnOneFightPanelManager.C2S_OneOnOne_Msg.SVS_CLIENT_REQUEST_LAST_CHOOSE_PET, //携带的宠物
    }
}
