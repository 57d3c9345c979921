/// <summary>
/// Mail flags and sub-message codes; MailHasAttachment uses None=0 and Has=1.
/// </summary>
public enum MailHasAttachment
{
	None = 0,
	Has
}
/// <summary>
/// The sub-message codes run 1 to 8, so 0 matches no member.
/// </summary>
public enum MailMsg
{
	MAIL_SUB_MSG_UNREAD_MAIL = 1,
	MAIL_SUB_MSG_RETRIEVE,
	MAIL_SUB_MSG_DELETE,
	MAIL_SUB_MSG_DELETE_ALL,
	MAIL_SUB_MSG_PICK,
	MAIL_SUB_MSG_PICK_ALL,
	MAIL_SUB_MSG_READ,
	MAIL_SUB_MSG_NEW_MAIL
}
/// <summary>
/// NotRead=0 is the default, as is NotRecieved in the next enum.
/// </summary>
public enum MailReadState
{
	NotRead,
	HasRead
}
public enum MailRecievedState
{
	NotRecieved,
	HasRecieved
}
