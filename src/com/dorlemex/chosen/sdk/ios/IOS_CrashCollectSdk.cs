/*
 * Crash-reporting component whose methods write their arguments to LogSystem as warnings while
 * bTraceLog is set, which it is by default. Unlike the behavior collector, there is no
 * initialization flag. U3D_crashSetSceneId and the upload methods therefore log even when called
 * before U3D_crashInitExceptionCatcher. Every method catches exceptions from logging and reports
 * them through LogSystem.LogError.
 */
using System;
using UnityEngine;

namespace com.dorlemex.chosen.sdk.ios
{
	public class IOS_CrashCollectSdk : global::UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Starts true. SetLogState replaces it, and a value of false silences everything here
		/// except the exception logging.
		/// </summary>
		private bool bTraceLog = true;

		public static com.dorlemex.chosen.sdk.ios.IOS_CrashCollectSdk Create(global::UnityEngine.GameObject messageObj)
		{
			return null;
		}

		public void SetLogState(bool logState)
		{
			this.bTraceLog = logState;
		}

		/// <summary>
		/// All ten values, including account, roleName and enableSubmitPhoneNumber, go into one
		/// warning line when tracing. Nothing is validated, so null strings are passed straight to
		/// the log call.
		/// </summary>
		public void U3D_crashInitExceptionCatcher(string errorUrl, string uploadFileUrl, string nativeErrorUrl, string gameId, string channelName, string roleName, string account, string channelID, bool enableSubmitPhoneNumber, string gameFilePath)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_CrashCollectSdk::U3D_crashInitExceptionCatcher errorUrl = ",
						errorUrl,
						" uploadFileUrl = ",
						uploadFileUrl,
						" nativeErrorUrl = ",
						nativeErrorUrl,
						" gameId = ",
						gameId,
						" channelName = ",
						channelName,
						" roleName = ",
						roleName,
						" account = ",
						account,
						" channelID = ",
						channelID,
						" enableSubmitPhoneNumber = ",
						enableSubmitPhoneNumber,
						" gameFilePath = ",
						gameFilePath
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_CrashCollectSdk::U3D_crashInitExceptionCatcher : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Each call logs the given scene id; nothing is remembered between calls.
		/// </summary>
		public void U3D_crashSetSceneId(string sceneid)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_CrashCollectSdk::U3D_crashSetSceneId sceneid = ",
						sceneid
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_CrashCollectSdk::U3D_crashSetSceneId : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Takes no input and only writes a fixed line when tracing.
		/// </summary>
		public void U3D_crashTestIOS()
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_CrashCollectSdk::U3D_crashTestIOS"
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_CrashCollectSdk::U3D_crashTestIOS : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// url and parmess are logged together. The log text begins with U3D_sendUpdateInfo rather
		/// than the class name, so log searches by class name will not match it.
		/// </summary>
		public void U3D_sendUpdateInfo(string url, string parmess)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"U3D_sendUpdateInfo::U3D_sendUpdateInfo url = ",
						url,
						" parmess = ",
						parmess
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_CrashCollectSdk::U3D_sendUpdateInfo : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// url and parmess are logged as given when tracing, with no check on either.
		/// </summary>
		public void U3D_sendkartunToServer(string url, string parmess)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_CrashCollectSdk::U3D_sendkartunToServer url = ",
						url,
						" parmess = ",
						parmess
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_CrashCollectSdk::U3D_sendkartunToServer : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// type is logged as an int with no range check.
		/// </summary>
		public void U3D_uploadLogFile(string address, string fileName, string sid, int type)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_CrashCollectSdk::U3D_uploadLogFile address = ",
						address,
						" fileName = ",
						fileName,
						" sid = ",
						sid,
						" type = ",
						type
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_CrashCollectSdk::U3D_uploadLogFile : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// zipSize is logged alongside the same four values as U3D_uploadLogFile; no size limit is
		/// enforced here.
		/// </summary>
		public void U3D_uploadLogFileByZip(string address, string fileName, string sid, int zipSize, int type)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_CrashCollectSdk::U3D_crashInitExceptionCatcher address = ",
						address,
						" fileName = ",
						fileName,
						" sid = ",
						sid,
						" zipSize = ",
						zipSize,
						" type = ",
						type
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_CrashCollectSdk::U3D_crashInitExceptionCatcher : ",
					ex.ToString()
				});
			}
		}

		private void Start()
		{
		}
	}
}
