/*
 * Exposes device queries such as memory, disk, battery, network, language, volume and identifiers
 * to Unity code. In this form each getter returns a fixed default of 0, 0f, false or string.Empty.
 * While bTraceLog is true, each getter logs the value it is about to return and each setter logs
 * its argument, both through LogSystem.LogWarning. A getter that catches an exception logs it as
 * an error and returns the same default, so a caller cannot tell a failure from a real zero or
 * empty result. U3D_IsiPhoneXDevice builds on U3D_getDeviceName.
 */
using System;
using UnityEngine;

namespace com.dorlemex.chosen.sdk.ios
{
	public class IOS_SystemInfoSdk : MonoBehaviour
	{
		/// <summary>
		/// Model identifiers that U3D_IsiPhoneXDevice matches with ordinal, case-sensitive string
		/// equality.
		/// </summary>
		private const string IPHONEX_NAME1 = "iPhone10,3";
		private const string IPHONEX_NAME2 = "iPhone10,6";
        /// <summary>
        /// Trace switch: true until SetLogState changes it.
        /// </summary>
        private bool    bTraceLog=true;

        void Start()
        {
		}
		
		/// <summary>
		/// Returns null for any GameObject, so callers have to handle a null instance.
		/// </summary>
		public static IOS_SystemInfoSdk Create( GameObject messageObj )
		{
            return null;
		}

		/// <summary>
		/// Sets the log state.
		/// </summary>
		/// <param name="logState">If set to <c>true</c> log state.</param>
	    public void SetLogState(bool logState)
        {
			// Takes effect for the next call of any method here.
			bTraceLog=logState;
		}
		//获取可用内存 2013.7.19
		public long U3D_getAvailableMemorySize()
		{
			// The value logged and the value returned are the same local, so the trace shows
			// exactly what the caller receives.
			try {
				long size = 0;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_SystemInfoSdk::U3D_getAvailableMemorySize size = ", size );
				}
				return size;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_SystemInfoSdk::U3D_getAvailableMemorySize : ", e.ToString ());
			}
			// Reached only when the try block throws; the fallback 0 equals the normal result.
			return 0;
		}
		
		//获取系统内存 2013.7.19
		public long U3D_getTotalMemorySize()
		{	
			// Same shape as U3D_getAvailableMemorySize: log the local size, then return it.
			try {
				long size = 0;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_SystemInfoSdk::U3D_getTotalMemorySize size = ", size );
				}
				return size;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_SystemInfoSdk::U3D_getTotalMemorySize : ", e.ToString ());
			}
			return 0;
		}
		
		//获取可用的磁盘空间
		public float U3D_getFreeDiskSize()
		{
			// Disk sizes are returned as float, unlike the long memory sizes above.
			try {
				float size = 0;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_SystemInfoSdk::U3D_getFreeDiskSize size = ", size );
				}
				return size;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_SystemInfoSdk::U3D_getFreeDiskSize : ", e.ToString ());
			}
			return 0;
		}
		
		//获取系统磁盘空间
		public float U3D_getTotalDiskSize()
		{
			try {
				float size = 0;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_SystemInfoSdk::U3D_getTotalDiskSize size = ", size );
				}
				return size;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_SystemInfoSdk::U3D_getTotalDiskSize : ", e.ToString ());
			}
			return 0;
		}
		
		//获取电池电量
		public int U3D_getBatteryLevel()
		{
			// Battery level is an int; the default 0 is returned both normally and after an
			// exception.
			try {
				int size = 0;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_SystemInfoSdk::U3D_getBatteryLevel size = ", size );
				}
				return size;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_SystemInfoSdk::U3D_getBatteryLevel : ", e.ToString ());
			}
			return 0;
		}
		
		//获取设备名
		public string U3D_getDeviceName()
		{
			// The result of this getter also drives U3D_IsiPhoneXDevice below.
			try {
				string name=string.Empty;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_SystemInfoSdk::U3D_getDeviceName name = ", name );
				}
				return name;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_SystemInfoSdk::U3D_getDeviceName : ", e.ToString ());
			}
			return string.Empty;
		}
		
		//获取网络类型
		public string U3D_getNetworkType()
		{
			// Network type is returned as a string, logged before returning.
			try {
				string type=string.Empty;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_SystemInfoSdk::U3D_getNetworkType type = ", type );
				}
				return type;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_SystemInfoSdk::U3D_getNetworkType : ", e.ToString ());
			}
			return string.Empty;
		}
		
		//获取运营商
		public string U3D_getProviderName()
		{
			try {
				string name=string.Empty;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_SystemInfoSdk::U3D_getProviderName name = ", name );
				}
				return name;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_SystemInfoSdk::U3D_getProviderName : ", e.ToString ());
			}	
			return string.Empty;
		}
		
		//判断是否root
		public bool U3D_isRoot()
		{
			// The local is named size but holds the bool result.
			try {
				bool size = false;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_SystemInfoSdk::U3D_isRoot size = ", size);
				}
				return size;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_SystemInfoSdk::U3D_isRoot : ", e.ToString ());
			}
			return false;
		}
		
		//获取用户设置
		public int U3D_u3dGetCurSDKLanguage()
		{
			// The language is an int code, and 0 comes back both normally and on failure.
			try {
				int lan = 0;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_SystemInfoSdk::U3D_u3dGetCurSDKLanguage value = ", lan);
				}
				return (lan);
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_SystemInfoSdk::U3D_u3dGetCurSDKLanguage : ", e.ToString ());
			}
			return 0;
		}
		
		//设置用户设置
		public void U3D_u3dSetCurSDKLanguage(int lan)
		{
			// Setter with no return value; the only effect is the trace of lan.
			try {
				if (bTraceLog)
				{
					// Log text here carries the IOS_OtherUtilsSdk prefix, so search logs for that
					// name rather than this class.
					LogSystem.LogWarning("IOS_OtherUtilsSdk::U3D_u3dSetCurSDKLanguage lan = ", lan);
				}
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_OtherUtilsSdk::U3D_u3dSetCurSDKLanguage : ", e.ToString ());
			}
		}
		
		//获取设备声音大小
		public float U3D_getDeviceVoiceValue()
		{
			try {
				float value = 0f;
				if (bTraceLog)
				{
					// The trace names U3D_getDataFromDevice, not this method; look for that text
					// when reading logs.
					LogSystem.LogWarning("IOS_OtherUtilsSdk::U3D_getDataFromDevice value = ", value);
				}
				return value;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_OtherUtilsSdk::U3D_getDataFromDevice : ", e.ToString ());
			}
			return 0f;
		}
		
		//设置(静音)
		public void U3D_setDeviceVoiceValue(float value)
		{
			// Logs the requested volume value when tracing is on; nothing else is done with it.
			try {
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_OtherUtilsSdk::U3D_setDeviceVoiceValue value = ", value);
				}
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_OtherUtilsSdk::U3D_setDeviceVoiceValue : ", e.ToString ());
			}
		}
		
		//获取设备Cid
		public string U3D_getDeviceCID()
		{
			// Both the CID and IDFA getters return string.Empty on success and on failure alike.
			try {
				string value = string.Empty;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_OtherUtilsSdk::U3D_getDeviceCID value = ", value);
				}
				return value;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_OtherUtilsSdk::U3D_getDeviceCID : ", e.ToString ());
			}
			return string.Empty;
		}
		
		//获取广告码
		public string U3D_getDeviceIDFA()
		{
			try {
				string value = string.Empty;
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_OtherUtilsSdk::U3D_getDeviceIDFA value = ", value);
				}
				return value;
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_OtherUtilsSdk::U3D_getDeviceIDFA : ", e.ToString ());
			}
			return string.Empty;
		}
#region 丰版本能力
		/// <summary>
		/// True only when U3D_getDeviceName returns one of the two IPHONEX_NAME values exactly, and
		/// otherwise false. With tracing on, the call also writes that getter's warning.
		/// </summary>
		public bool U3D_IsiPhoneXDevice()
                {
                        string deviceName = U3D_getDeviceName();
                        if(deviceName == IPHONEX_NAME1 || deviceName == IPHONEX_NAME2)
                        {
                                return true;
                        }
                        return false;
                }
#endregion
	}
}
