/// <summary>
/// Attachment pickup results in order: 0 failed, 1 succeeded, 2 invalid mail.
/// </summary>
public enum GetAttachmentErrorCode
{
	GetFailed,
	GetSucceed,
	ErrorMail
}
