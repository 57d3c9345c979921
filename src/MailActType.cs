/// <summary>
/// Mail message sub ids (CLIENT_CUSTOMMSG_SYSTEM_MAIL and its answers) of the mail red point, in
/// the mail numbering (MailMsg): the unread count asked and answered, the count after picking all.
/// </summary>
public enum MailActType
{
    GETNEED = MailMsg.MAIL_SUB_MSG_UNREAD_MAIL,     //请求未读数量
    UPDATE = MailMsg.MAIL_SUB_MSG_UNREAD_MAIL,      //未读数量
    GETAWARDS = MailMsg.MAIL_SUB_MSG_PICK_ALL,      //领取全部附件后的数量
}
