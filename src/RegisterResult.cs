/// <summary>
/// Registration reply; IsSuccessful is true only when msgCode equals 1.
/// </summary>
public class RegisterResult
{
	public int msgCode;
	public string message;
	public string aid;
	public string passport;
	public string passwd;

	public bool IsSuccessful()
	{
		return this.msgCode == 1;
	}
}
