/*
 * Login-side component that declares callback delegate types and writes each login, account and
 * role request to LogSystem. Unlike the other components shown, bTraceLog starts false, so every
 * method stays silent until SetLogState(true) is called. The U3D_ methods wrap their logging in
 * try/catch and report failures with LogError; the callback methods log without that guard.
 */
using System;
using UnityEngine;

namespace com.dorlemex.chosen.sdk.ios
{
	public class IOS_LoginSdk : global::UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Every argument is a string, so numeric results arrive as text and must be parsed by the
		/// handler.
		/// </summary>
		public delegate void LoginSuccessHandler(string ret, string uin, string sessionid, string loginString);

		public delegate void LoginOutSuccessHandler(string ret, string msg);

		private com.dorlemex.chosen.sdk.ios.IOS_LoginSdk.LoginSuccessHandler onLoginSuccessHandler;

		private com.dorlemex.chosen.sdk.ios.IOS_LoginSdk.LoginOutSuccessHandler onLoginOutSuccessHandler;

		/// <summary>
		/// SetLogState is its only writer, so the value holds for this component until that method
		/// is called again.
		/// </summary>
		private bool bTraceLog;

		public static com.dorlemex.chosen.sdk.ios.IOS_LoginSdk Create(global::UnityEngine.GameObject messageObj)
		{
			return null;
		}

		public void SetLogState(bool logState)
		{
			this.bTraceLog = logState;
		}

		/// <summary>
		/// json is written as it is when tracing, with no parsing. This callback has no try/catch,
		/// so an exception from LogWarning reaches the caller.
		/// </summary>
		public void onAnySdkInitFinishedCallBack(string json)
		{
			if (this.bTraceLog)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
				{
					"SnailAnySdk::onAnySdkInitFinishedCallBack json = ",
					json
				});
			}
		}

		public void onLoginFinishedCallBack(string json)
		{
		}

		/// <summary>
		/// Same unguarded pattern as onAnySdkInitFinishedCallBack: it logs the json only when
		/// tracing.
		/// </summary>
		public void onLoginCancelCallBacK(string json)
		{
			if (this.bTraceLog)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
				{
					"SnailAnySdk::onLoginCancelCallBacK json = ",
					json
				});
			}
		}

		public void onLoginOutCallBack(string json)
		{
		}

		/// <summary>
		/// gameName is logged as given; an empty name is not rejected.
		/// </summary>
		public void U3D_initAnysdk(string gameName)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"SnailAnySdk::U3D_initAnysdk gameName = ",
						gameName
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"SnailAnySdk U3D_initAnysdk : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Every argument is logged except appKey, which is replaced by a fixed "***" so the key
		/// itself does not reach the log.
		/// </summary>
		public void U3D_callInitFunction(string appId, string appKey, string gameId, string pId, string channelId, bool isDebuge)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"SnailAnySdk::U3D_callInitFunction appId = ",
						appId,
						" appKey = ",
						"***",
						" gameId = ",
						gameId,
						" pId = ",
						pId,
						" channelId = ",
						channelId,
						" isDebuge = ",
						isDebuge
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"SnailAnySdk U3D_callInitFunction : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Logs serverId alone when tracing.
		/// </summary>
		public void U3D_callAnysdkChangeAccountFunction(string serverId, com.dorlemex.chosen.sdk.ios.IOS_LoginSdk.LoginSuccessHandler loginCallback)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"SnailAnySdk::U3D_callAnysdkChangeAccountFunction serverId = ",
						serverId
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"SnailAnySdk U3D_callAnysdkChangeAccountFunction : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Same shape as the change-account call: serverId goes to the log under this method's own
		/// label.
		/// </summary>
		public void U3D_callAnysdkLoginFunction(string serverId, com.dorlemex.chosen.sdk.ios.IOS_LoginSdk.LoginSuccessHandler loginCallback)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"SnailAnySdk::U3D_callAnysdkLoginFunction serverId = ",
						serverId
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"SnailAnySdk U3D_callAnysdkLoginFunction : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// flag is an int written as given; no value is treated specially here.
		/// </summary>
		public void U3D_callAnysdkLoginOutFunction(int flag)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"SnailAnySdk::U3D_callAnysdkLoginOutFunction flag = ",
						flag
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"SnailAnySdk U3D_callAnysdkLoginOutFunction : ",
					ex.ToString()
				});
			}
		}

		public void U3D_setAnySdkLogoutCallBack(com.dorlemex.chosen.sdk.ios.IOS_LoginSdk.LoginOutSuccessHandler loginOutCallFunction)
		{
		}

		/// <summary>
		/// name is logged verbatim when tracing.
		/// </summary>
		public void U3D_u3dSetGameRoleName(string name)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"SnailAnySdk::U3D_u3dSetGameRoleName name = ",
						name
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"SnailAnySdk U3D_u3dSetGameRoleName : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// The three strings are joined into one warning line; downloadurl is not checked for
		/// format.
		/// </summary>
		public void U3D_u3dSetRecommendMessage(string gameName, string serverName, string downloadurl)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"SnailAnySdk::U3D_u3dSetRecommendMessage gameName = ",
						gameName,
						" serverName = ",
						serverName,
						" downloadurl = ",
						downloadurl
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"SnailAnySdk U3D_u3dSetRecommendMessage : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// AccountId is written to the log unmasked when tracing, unlike appKey in
		/// U3D_callInitFunction.
		/// </summary>
		public void U3D_u3dSetAid(string AccountId)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"SnailAnySdk::U3D_u3dSetAid AccountId = ",
						AccountId
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"SnailAnySdk U3D_u3dSetAid : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Takes no input; when tracing, it writes one fixed line.
		/// </summary>
		public void U3D_u3dShowCentificationView()
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"SnailAnySdk::U3D_u3dShowCentificationView"
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"SnailAnySdk U3D_u3dShowCentificationView : ",
					ex.ToString()
				});
			}
		}

		private void Start()
		{
		}
	}
}
