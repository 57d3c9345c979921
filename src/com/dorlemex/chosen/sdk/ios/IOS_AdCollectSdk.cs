/*
 * Ad-event component with a bTraceLog flag that starts true until SetLogState overwrites it.
 * Create returns null, and U3D_adsEvent and Start have empty bodies, so calls through this
 * component produce no output.
 */
using UnityEngine;

namespace com.dorlemex.chosen.sdk.ios
{
	public class IOS_AdCollectSdk : global::UnityEngine.MonoBehaviour
	{
		private bool bTraceLog = true;

		public static com.dorlemex.chosen.sdk.ios.IOS_AdCollectSdk Create(global::UnityEngine.GameObject messageObj)
		{
			return null;
		}

		public void SetLogState(bool logState)
		{
			this.bTraceLog = logState;
		}

		public void U3D_adsEvent(global::com.dorlemex.chosen.sdk.DataCollectType strEventId, string meitiId, string account, int gameId)
		{
		}

		private void Start()
		{
		}
	}
}
