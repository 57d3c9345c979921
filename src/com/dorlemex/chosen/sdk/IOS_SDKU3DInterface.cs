/*
 * Routes string messages arriving on this component to the SnailPluginsUtils singleton, and also
 * supplies a generic Singleton<T> holder. Most handlers pass their argument unchanged to a method
 * on SnailPluginsUtils.getInstance. A few parse the argument first, ignore it, or invoke static
 * reward delegates on SnailPluginsUtils instead. Each forwarder reads getInstance on every call,
 * so the handlers keep no state of their own.
 */
namespace com.dorlemex.chosen.sdk
{
	/// <summary>
	/// Each handler takes at most one string, the single-argument form that Unity's SendMessage
	/// delivers. Several handler names differ from their targets: autoRegisterFinished reaches
	/// onekeyRegisterFinished, and SetPhoneInfo reaches OncallIsNetworkAvailableCallback.
	/// </summary>
	public class IOS_SDKU3DInterface : UnityEngine.MonoBehaviour
	{
		public void commonRegisterFinished(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.commonRegisterFinished(str);
		}

		public void mobileregisterFinished(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.mobileregisterFinished(str);
		}

		public void sendSMSFinished(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.sendSMSFinished(str);
		}

		public void activeAccountFinished(string str)
		{
		}

		public void checkAccountFinished(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.checkAccountFinished(str);
		}

		public void autoRegisterFinished(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.onekeyRegisterFinished(str);
		}

		public void registerSuccessed(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.registerSuccessed(str);
		}

		public void userCancelUpdateFinished(string str)
		{
		}

		public void registerPushServerFinished(string str)
		{
		}

		/// <summary>
		/// This parameterless overload and the string overload at the end of the class both end in
		/// the same ForceClearMemoryInterface call, whichever one is invoked.
		/// </summary>
		public void OnReceiveMemoryWarning()
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.ForceClearMemoryInterface();
		}

		public void exception(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.OnUncaughtExceptionCallbackCallback(str);
		}

		public void exceptionSendEnd(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.OnComponentCallbacksCallbackCallback(str);
		}

		/// <summary>
		/// Shares its target with exceptionSendEnd, so both messages reach
		/// OnComponentCallbacksCallbackCallback with their raw string.
		/// </summary>
		public void memeryWarning(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.OnComponentCallbacksCallbackCallback(str);
		}

		public void currentVersionFinished(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.currentVersionFinished(str);
		}

		public void OnGetChannelUniqueNameCallback(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.OnGetChannelUniqueNameCallback(str);
		}

		public void OnGetChannelAdressIdCallback(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.OnGetChannelAdressIdCallback(str);
		}

		public void OnGetChannelAnySDKCallback(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.OnGetChannelAnySDKCallback(str);
		}

		public void SetPhoneInfo(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.OncallIsNetworkAvailableCallback(str);
		}

		public void SetChannelName(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.GetChannelNameCallback(str);
		}

		public void haveUpdate(string str)
		{
			// The payload is ignored; only the choice between haveUpdate and noUpdate decides the
			// flag passed to SetCheckUpdate.
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.SetCheckUpdate(true);
		}

		public void noUpdate(string str)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.SetCheckUpdate(false);
		}

		public void OnWechatCheckCallback(string result)
		{
			// Null or empty input returns early and leaves IsInstallWechat at its previous value.
			if (string.IsNullOrEmpty(result))
			{
				return;
			}
			// Convert.ToInt32 throws FormatException on non-numeric text such as "yes", and
			// nothing here catches it. "1" sets IsInstallWechat true; "0", "2" or any other number
			// sets it false.
			int installState = System.Convert.ToInt32(result);
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.IsInstallWechat = (installState == 1);
		}

		public void OnShareCallback(string result)
		{
			// Logged before validation, so empty results also appear in the log.
			com.dorlemex.chosen.sdk.LogSystem.LogWarning(new object[]
			{
				"IOS_SDKU3DInterface::OnShareCallback",
				result
			});
			if (string.IsNullOrEmpty(result))
			{
				return;
			}
			int shareResult = System.Convert.ToInt32(result);
			// Only a result of 0 pays the reward: "0" reaches the delegate, while "1" or "-1"
			// returns here.
			if (shareResult != 0)
			{
				return;
			}
			// The static delegate may be unset; the null check avoids a NullReferenceException
			// when no reward handler is registered.
			if (com.dorlemex.chosen.sdk.SnailPluginsUtils.GameWeChatReward != null)
			{
				com.dorlemex.chosen.sdk.SnailPluginsUtils.GameWeChatReward();
			}
		}

		/// <summary>
		/// The result string is not read; any call made while the delegate is set triggers the
		/// phone reward.
		/// </summary>
		private void OnBindMobileSuccess(string result)
		{
			if (com.dorlemex.chosen.sdk.SnailPluginsUtils.GamePhoneReward != null)
			{
				com.dorlemex.chosen.sdk.SnailPluginsUtils.GamePhoneReward();
			}
		}

		private void OnPhoneIsBindNotification(string result)
		{
			if (com.dorlemex.chosen.sdk.SnailPluginsUtils.GamePhoneBind != null)
			{
				com.dorlemex.chosen.sdk.SnailPluginsUtils.GamePhoneBind();
			}
		}

		public void LoadAchieveMentsFinished(string result)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.LoadAchieveMentsFinished(result);
		}

		public void OnStartRecordingCallback(string result)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.OnStartRecordingCallback(result);
		}

		public void OnStopRecordingCallback(string result)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.OnStopRecordingCallback(result);
		}

		public void OnReceiveMemoryWarning(string result)
		{
			com.dorlemex.chosen.sdk.SnailPluginsUtils.getInstance.ForceClearMemoryInterface();
		}
	}
	/// <summary>
	/// Holds one instance per closed type T, created by the static constructor before the first
	/// read of Instance. Instance has no setter, but subclasses can assign the protected field.
	/// </summary>
	public class Singleton<T> where T : new()
	{
		protected static T instance;

		public static T Instance
		{
			get
			{
				return com.dorlemex.chosen.sdk.Singleton<T>.instance;
			}
		}

		protected Singleton()
		{
		}

		static Singleton()
		{
			T t = default(T);
			// default(T) is null for reference types, so a class T gets a new object from
			// Activator.CreateInstance. A struct T such as int keeps its default value of 0.
			com.dorlemex.chosen.sdk.Singleton<T>.instance = ((t == null) ? System.Activator.CreateInstance<T>() : default(T));
		}
	}
}
