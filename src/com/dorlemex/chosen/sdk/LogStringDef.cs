namespace com.dorlemex.chosen.sdk
{
	/// <summary>
	/// Log string def.
	/// </summary>
	public class LogStringDef
	{
		/// <summary>
		/// 日志的 begin 标志.
		/// </summary>
		public static string LOG_RECORD_BEGIN_FLAG = ":  Time";
		/// <summary>
		/// 日志的 log 前缀标志.
		/// </summary>
		public static string LOG_RECORD_LOG_STR_FLAG = ":  logString = ";
		/// <summary>
		/// 日志的 stack 前缀标志.
		/// </summary>
		public static string LOG_RECORD_STACK_TRACE_FLAG = ":  stackTrace = ";
	}
}
