/// <summary>
/// 铭文子消息 (CLIENT_CUSTOMMSG_INSCRIPTION): the lock is InscriptionMsgDefine's
/// C2S_INSCIPTION_MSG_LOCK, 1 (添加和取消魂体加锁).
/// </summary>
public enum COUSTOMINSCRIPTION
{
    cis_locked = 1,
}
