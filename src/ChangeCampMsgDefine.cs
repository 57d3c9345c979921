/// <summary>
/// Message-type codes for nation changes, sent as ints: client requests to query conditions, start
/// a change or answer a lover, and the server's matching replies.
/// </summary>
public class ChangeCampMsgDefine
{
	public enum ChangeCampClientMsgToServer : int
	{
		CS_CHANGE_NATION_CONDITION_STATE = 0, //查询阵营转换条件。
		CS_CHANGE_NATION_BEGIN_CHANGE = 1, //开始阵营转换。
		CS_CHANGE_NATION_RESPOND_LOVER_CHANGE = 2, //回复恋人转阵营请求。
	}

	public enum ChangeCampServerMsgToClient : int
	{
		SC_CHANGE_NATION_CONDITION_STATE = 0, //返回阵营转换条件。
		SC_CHANGE_NATION_REQUEST_WITH_LOVER = 1, //返回恋人转阵营请求。
		SC_CHANGE_NATION_RETURN_RESULT = 2, //返回阵营转换结果。
	}
}
