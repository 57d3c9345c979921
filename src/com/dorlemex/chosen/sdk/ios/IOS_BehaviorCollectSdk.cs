/*
 * Records game lifecycle events only as LogSystem warnings. U3D_actionInit must run first, because
 * it sets bInit and every other U3D_ method checks that flag. Once initialized, a method writes
 * its arguments when bTraceLog is on; before initialization it writes a "not init" warning
 * instead. Each method wraps its work in try/catch, so an exception from logging is reported
 * through LogSystem.LogError rather than reaching the caller. Both flags belong to the instance,
 * so a second component starts uninitialized.
 */
using System;
using UnityEngine;

namespace com.dorlemex.chosen.sdk.ios
{
	public class IOS_BehaviorCollectSdk : global::UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// False until U3D_actionInit completes its log step. No method shown here clears it, so
		/// initialization is one-way for the life of the component.
		/// </summary>
		private bool bInit;

		/// <summary>
		/// Starts true, so tracing is on until SetLogState(false) is called. It does not suppress
		/// the "not init" warnings.
		/// </summary>
		private bool bTraceLog = true;

		public static com.dorlemex.chosen.sdk.ios.IOS_BehaviorCollectSdk Create(global::UnityEngine.GameObject messageObj)
		{
			return null;
		}

		public void SetLogState(bool logState)
		{
			this.bTraceLog = logState;
		}

		/// <summary>
		/// Only the first call takes effect. Later calls skip the whole block, so a changed url or
		/// gameId in a second call is neither logged nor stored.
		/// </summary>
		public void U3D_actionInit(string url, int gameId, string channelId, string address)
		{
			try
			{
				if (!this.bInit)
				{
					if (this.bTraceLog)
					{
						com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
						{
							"IOS_BehaviorCollectSdk::U3D_actionInit url = ",
							url,
							" gameId = ",
							gameId,
							" channelId = ",
							channelId,
							" address = ",
							address
						});
					}
					// Set after the log write, so if LogWarning throws, the flag stays false and
					// the next U3D_actionInit call tries again.
					this.bInit = true;
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_BehaviorCollectSdk::U3D_actionInit : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Requires a prior U3D_actionInit. Before that it logs only a fixed warning and drops
		/// account, serverId and the other values.
		/// </summary>
		public void U3D_actionLogin(string account, string roleName, int serverId, string serverIp, bool isSuccess, int actTime)
		{
			try
			{
				if (this.bInit)
				{
					if (this.bTraceLog)
					{
						com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
						{
							"IOS_BehaviorCollectSdk::U3D_actionLogin account = ",
							account,
							" roleName = ",
							roleName,
							" serverId = ",
							serverId,
							" serverIp = ",
							serverIp,
							" isSuccess = ",
							isSuccess,
							" actTime = ",
							actTime
						});
					}
				}
				else
				{
					// Written regardless of bTraceLog, so a missing init stays visible even with
					// tracing off.
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_BehaviorCollectSdk::U3D_actionLogin not init."
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_BehaviorCollectSdk::U3D_actionLogin : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Uses the same gate as U3D_actionLogin: roleName, actTime and isSuccess are written only
		/// when the component is initialized and tracing is on.
		/// </summary>
		public void U3D_actionCreateRole(string roleName, int actTime, bool isSuccess)
		{
			try
			{
				if (this.bInit)
				{
					if (this.bTraceLog)
					{
						com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
						{
							"IOS_BehaviorCollectSdk::U3D_actionCreateRole roleName = ",
							roleName,
							" actTime = ",
							actTime,
							" isSuccess = ",
							isSuccess
						});
					}
				}
				else
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_BehaviorCollectSdk::U3D_actionCreateRole not init."
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_BehaviorCollectSdk::U3D_actionCreateRole : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// isSuccess and actTime are logged as given, with no range check on actTime.
		/// </summary>
		public void U3D_actionLoadResource(bool isSuccess, int actTime)
		{
			try
			{
				if (this.bInit)
				{
					if (this.bTraceLog)
					{
						com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
						{
							"IOS_BehaviorCollectSdk::U3D_actionLoadResource isSuccess = ",
							isSuccess,
							" actTime = ",
							actTime
						});
					}
				}
				else
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_BehaviorCollectSdk::U3D_actionLoadResource not init."
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_BehaviorCollectSdk::U3D_actionLoadResource : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// putTime is passed through unchanged, so a zero or negative value is logged as it is.
		/// </summary>
		public void U3D_actionExit(int putTime)
		{
			try
			{
				if (this.bInit)
				{
					if (this.bTraceLog)
					{
						com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
						{
							"IOS_BehaviorCollectSdk::U3D_actionExit putTime = ",
							putTime
						});
					}
				}
				else
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_BehaviorCollectSdk::U3D_actionLoadResource not init."
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_BehaviorCollectSdk::U3D_actionExit : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Follows U3D_actionExit, with the same putTime handling and the same init gate.
		/// </summary>
		public void U3D_actionOffLine(int putTime)
		{
			try
			{
				if (this.bInit)
				{
					if (this.bTraceLog)
					{
						com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
						{
							"IOS_BehaviorCollectSdk::U3D_actionOffLine putTime = ",
							putTime
						});
					}
				}
				else
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_BehaviorCollectSdk::U3D_actionOffLine not init."
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_BehaviorCollectSdk::U3D_actionOffLine : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Carries no data; when initialized and tracing, it writes a single fixed line.
		/// </summary>
		public void U3D_enterGame()
		{
			try
			{
				if (this.bInit)
				{
					if (this.bTraceLog)
					{
						com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
						{
							"IOS_BehaviorCollectSdk::U3D_enterGame"
						});
					}
				}
				else
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_BehaviorCollectSdk::U3D_actionOffLine not init."
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_BehaviorCollectSdk::U3D_enterGame : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// frame is logged as given, and each call writes one warning while tracing is on.
		/// </summary>
		public void U3D_sendDeviceFrame(int frame)
		{
			try
			{
				if (this.bInit)
				{
					if (this.bTraceLog)
					{
						com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
						{
							"IOS_BehaviorCollectSdk::U3D_sendDeviceFrame frame = ",
							frame
						});
					}
				}
				else
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_BehaviorCollectSdk::U3D_actionOffLine not init."
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_BehaviorCollectSdk::U3D_sendDeviceFrame : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// content may be null or empty; it goes into the object array without any check here.
		/// </summary>
		public void U3D_actionEvent(int eventId, string content)
		{
			try
			{
				if (this.bInit)
				{
					if (this.bTraceLog)
					{
						com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
						{
							"IOS_BehaviorCollectSdk::U3D_actionEvent eventId = ",
							eventId,
							" content = ",
							content
						});
					}
				}
				else
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_BehaviorCollectSdk::U3D_actionEvent not init."
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_BehaviorCollectSdk::U3D_actionEvent : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Takes no arguments and follows the same init gate and trace flag as the other methods.
		/// </summary>
		public void U3D_updateResSuccess()
		{
			try
			{
				if (this.bInit)
				{
					if (this.bTraceLog)
					{
						com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
						{
							"IOS_BehaviorCollectSdk::U3D_updateResSuccess"
						});
					}
				}
				else
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_BehaviorCollectSdk::U3D_updateResSuccess not init."
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_BehaviorCollectSdk::U3D_updateResSuccess : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Its log text reads engineStart without the U3D_ prefix, which matters when searching
		/// logs for this call.
		/// </summary>
		public void U3D_engineStart()
		{
			try
			{
				if (this.bInit)
				{
					if (this.bTraceLog)
					{
						com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
						{
							"IOS_BehaviorCollectSdk::engineStart"
						});
					}
				}
				else
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_BehaviorCollectSdk::engineStart not init."
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_BehaviorCollectSdk::engineStart : ",
					ex.ToString()
				});
			}
		}

		private void Start()
		{
		}
	}
}
