/// <summary>
/// Inscription requests of the strengthen panel (CLIENT_CUSTOMMSG_INSCRIPTION), in the inscription
/// message numbering (InscriptionMsgDefine.InscriptionClientMsgToServer).
/// </summary>
public enum IINSCRIPTIONMSG
{
    INSCRIPTION_GET_FLAG = InscriptionMsgDefine.InscriptionClientMsgToServer.C2S_INSCIPTION_MSG_UPDATE,         //取消新标记
    INSCRIPTION_OPENSUIT = InscriptionMsgDefine.InscriptionClientMsgToServer.C2S_INSCIPTION_MSG_OPEN_PLAYER_SUIT, //开启套装
    INSCRIPTION_TIP = InscriptionMsgDefine.InscriptionClientMsgToServer.C2S_INSCIPTION_MSG_USE_PLAYER_SUIT,     //切换套装
}
