/*
 * Local-notification component whose three U3D_ methods write their arguments to LogSystem as
 * warnings while bTraceLog is on, which it is from construction. Exceptions raised while logging
 * are caught and reported with LogError, so an exception from LogWarning does not reach the
 * caller.
 */
using System;
using UnityEngine;

namespace com.dorlemex.chosen.sdk.ios
{
	public class IOS_NotificationSdk : global::UnityEngine.MonoBehaviour
	{
		private bool bTraceLog = true;

		public static com.dorlemex.chosen.sdk.ios.IOS_NotificationSdk Create(global::UnityEngine.GameObject messageObj)
		{
			return null;
		}

		public void SetLogState(bool logState)
		{
			this.bTraceLog = logState;
		}

		/// <summary>
		/// title and message are logged together as given; empty strings are not rejected.
		/// </summary>
		public void U3D_setNotification(string title, string message)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_NotificationSdk::U3D_setNotification title = ",
						title,
						" message = ",
						message
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_NotificationSdk::U3D_setNotification : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// triggerHour and triggerMinute are logged as given with no range check, so values such as
		/// 25 or -1 pass through unchanged.
		/// </summary>
		public void U3D_notifyEverydayAt(int triggerHour, int triggerMinute)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_NotificationSdk::U3D_notifyEverydayAt triggerHour = ",
						triggerHour,
						" triggerMinute = ",
						triggerMinute
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_NotificationSdk::U3D_notifyEverydayAt : ",
					ex.ToString()
				});
			}
		}

		/// <summary>
		/// The numbering of triggerDayOfWeek is not checked here; the hour and minute are handled
		/// as in U3D_notifyEverydayAt.
		/// </summary>
		public void U3D_notifyWeeklyAt(int triggerDayOfWeek, int triggerHour, int triggerMinute)
		{
			try
			{
				if (this.bTraceLog)
				{
					com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
					{
						"IOS_NotificationSdk::U3D_notifyWeeklyAt triggerDayOfWeek = ",
						triggerDayOfWeek,
						" triggerHour = ",
						triggerHour,
						" triggerMinute = ",
						triggerMinute
					});
				}
			}
			catch (global::System.Exception ex)
			{
				com.dorlemex.chosen.sdk.LogSystem.LogError(new object[]
				{
					"IOS_NotificationSdk::U3D_notifyWeeklyAt : ",
					ex.ToString()
				});
			}
		}

		private void Start()
		{
		}
	}
}
