/// <summary>
/// The explicit values 0 to 3 map mail deletion results to outcome codes.
/// </summary>
public enum DelectMailErrorCode
{
	DelectFailed = 0,
	DelectSucceed = 1,
	HasAttachments = 2,
	ErrorMail = 3
}
