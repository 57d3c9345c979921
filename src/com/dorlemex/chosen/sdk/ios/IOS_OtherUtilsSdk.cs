/*
 * Exposes U3D_ entry points that take URLs, keys, ids and strings and only write them to LogSystem
 * as warnings. The methods that return a string start from string.Empty, log it when bTraceLog is
 * on, and return it. Their catch blocks also fall back to string.Empty, so callers receive an
 * empty, non-null string on both the normal path and the exception path. U3D_showWebPage is the
 * one method that logs without checking bTraceLog.
 */
using System;
using UnityEngine;

namespace com.dorlemex.chosen.sdk.ios
{
	public class IOS_OtherUtilsSdk : global::UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Starts true. SetLogState overwrites it, and U3D_showWebPage ignores it.
		/// </summary>
		private bool bTraceLog = true;

		public static com.dorlemex.chosen.sdk.ios.IOS_OtherUtilsSdk Create(global::UnityEngine.GameObject messageObj)
		{
			return null;
		}

		public void SetLogState(bool logState)
		{
			this.bTraceLog = logState;
		}

		/// <summary>
		/// url is logged verbatim; no request is made and nothing is returned.
		/// </summary>
		public void U3D_checkNewVersion(string url)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_checkNewVersion url = ",
						url
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_actionLogin : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// appid is logged as given when tracing.
		/// </summary>
		public void U3D_gotoRater(string appid)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_gotoRater appid = ",
						appid
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_gotoRater : ",
					ex.ToString()
				});
			}
		}

		public void U3D_showADWeb(string url)
		{
		}

		/// <summary>
		/// Logs the url when tracing; empty or null urls are not rejected here.
		/// </summary>
		public void U3D_showADFromURL(string url)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_showADFromURL url = ",
						url
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_showADWeb : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Logs the url in the same way as U3D_showADFromURL, under its own label.
		/// </summary>
		public void U3D_openBrowser(string url)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_openBrowser url = ",
						url
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_openBrowser : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Logs all six arguments even when bTraceLog is false, because no trace check wraps this
		/// call. The two percentage doubles are not range checked.
		/// </summary>
		public void U3D_showWebPage(string url, int gravity, int offsetX, int offsetY, double widthPercent, double heightPercent)
		{
			try
			{
				com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_showWebPage url = ",
					url,
					" gravity = ",
					gravity,
					" offsetX = ",
					offsetX,
					" offsetY = ",
					offsetY,
					" widthPercent = ",
					widthPercent,
					" heightPercent = ",
					heightPercent
				});
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_showWebPage : ",
					ex.ToString()
				});
			}
		}

		public string U3D_getChannelName()
		{
			try
			{
				// Starts as string.Empty and is never changed, so the traced line always shows an
				// empty value.
				string text = string.Empty;
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_getChannelName value = ",
						text
					});
				}
				return text;
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_getChannelName : ",
					ex.ToString()
				});
			}
			// Reached only after an exception, and gives the same empty result as the normal path.
			return string.Empty;
		}

		public string U3D_getChannelAddress()
		{
			try
			{
				// Same pattern as U3D_getChannelName: the empty text is logged and then returned.
				string text = string.Empty;
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_getChannelAddress value = ",
						text
					});
				}
				return text;
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_getChannelAddress : ",
					ex.ToString()
				});
			}
			return string.Empty;
		}

		public string U3D_getChannelAnySDK()
		{
			try
			{
				// Same getter pattern: the empty text is both the logged value and the result.
				string text = string.Empty;
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_getChannelAnySDK value = ",
						text
					});
				}
				return text;
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_getChannelAnySDK : ",
					ex.ToString()
				});
			}
			return string.Empty;
		}

		public string U3D_getAppBundleIdentifier()
		{
			try
			{
				// Returns string.Empty on both paths, like the other getters.
				string text = string.Empty;
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_getAppBundleIdentifier value = ",
						text
					});
				}
				return text;
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_getAppBundleIdentifier : ",
					ex.ToString()
				});
			}
			return string.Empty;
		}

		/// <summary>
		/// Takes no input; writes a fixed line when tracing.
		/// </summary>
		public void U3D_u3dShowUserCenterView()
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_u3dShowUserCenterView"
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_u3dShowUserCenterView : ",
					ex.ToString()
				});
			}
		}

		public string U3D_pullPastPadString()
		{
			try
			{
				// The returned text is string.Empty and does not depend on any earlier
				// U3D_putPastPadString value.
				string text = string.Empty;
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_pullPastPadString value = ",
						text
					});
				}
				return text;
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_pullPastPadString : ",
					ex.ToString()
				});
			}
			return string.Empty;
		}

		/// <summary>
		/// value is logged but not kept, so a later U3D_pullPastPadString still returns
		/// string.Empty.
		/// </summary>
		public void U3D_putPastPadString(string value)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_putPastPadString value = ",
						value
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_putPastPadString : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// key, value and isUpdate are logged together. Nothing is stored, so U3D_getDataFromDevice
		/// with the same key returns string.Empty.
		/// </summary>
		public void U3D_saveDataToDevice(string key, string value, bool isUpdate)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_saveDataToDevice key = ",
						key,
						" value = ",
						value,
						" isUpdate = ",
						isUpdate
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_saveDataToDevice : ",
					ex.ToString()
				});
			}
		}

		public string U3D_getDataFromDevice(string key)
		{
			try
			{
				// The key is logged beside the empty value; the result does not vary with the key.
				string text = string.Empty;
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_getDataFromDevice key = ",
						key,
						" value = ",
						text
					});
				}
				return text;
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_getDataFromDevice : ",
					ex.ToString()
				});
			}
			return string.Empty;
		}

		/// <summary>
		/// gameId and serverId arrive as strings and are logged without parsing.
		/// </summary>
		public void U3D_u3dShowFloatMenu(string gameId, string serverId)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_u3dShowFloatMenu gameId = ",
						gameId,
						" serverId = ",
						serverId
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_u3dShowFloatMenu : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// Takes no input. It matches U3D_u3dShowFloatMenu only in name, since neither method keeps
		/// any menu state.
		/// </summary>
		public void U3D_u3dHideFloatMenu()
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_u3dHideFloatMenu"
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_u3dHideFloatMenu : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// phone is logged verbatim when tracing; no format check applies.
		/// </summary>
		public void U3D_callToCustomService(string phone)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_callToCustomService phone = ",
						phone
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_callToCustomService : ",
					ex.ToString()
				});
			}
		}

		public string U3D_getChannelShortVersion()
		{
			try
			{
				// Follows the getter pattern, so the version text is string.Empty.
				string text = string.Empty;
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_OtherUtilsSdk::U3D_getChannelShortVersion value = ",
						text
					});
				}
				return text;
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_OtherUtilsSdk::U3D_getChannelShortVersion : ",
					ex.ToString()
				});
			}
			return string.Empty;
		}

		private void Start()
		{
		}
	}
}
