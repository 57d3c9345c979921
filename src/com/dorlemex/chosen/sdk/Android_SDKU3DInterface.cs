/*
 * Bridges game code and the Android native layer in both directions. Static methods send a named
 * native call with its arguments through CallRegister, or read a string back through
 * getCallRegister; both delegate to AndroidInterface. CallObjectRegister instead calls the current
 * Unity activity directly. Instance methods named On...Callback take one string and mostly hand it
 * to SnailPluginsUtils.getInstance, either unchanged or after pulling out its data member. Several
 * native events share one handler, and a log upload spans two callbacks: a network-state callback
 * starts the upload and a success callback deletes the log.
 */
using LitJson;
using System;
using UnityEngine;

namespace com.dorlemex.chosen.sdk
{
    /// <summary>
    /// As a MonoBehaviour it can sit on a GameObject and hold the instance callbacks; the static
    /// send helpers work without any instance.
    /// </summary>
    public class Android_SDKU3DInterface : MonoBehaviour
    {
        // 获取Android Java类
        public static AndroidJavaClass androidJavaClass = null;

        /// <summary>
        /// 免费安装市场
        /// </summary>
        public static void InstallFreeStore()
        {
        }

        /// <summary>
        /// 打开链接
        /// </summary>
        /// <param name="url"></param>
        public static void OpenURL(string url)
        {
            //打开浏览器地址
            CallRegister("openBrowser", url);
        }

        /// <summary>
        /// 此方法是将不能安装的和不能允许的两个数组发过来，然后判断本地是否有这些程序的
        /// </summary>
        /// <param name="cantInstalls">不能安装</param>
        /// <param name="cantRuns">不能允许</param>
        public static void StartCheckAcc(string[] cantInstalls, string[] cantRuns)
        {
            // The two arrays are passed as two separate arguments after the method name, the
            // install list first and the run list second.
            CallRegister("StartCheckAcc", cantInstalls, cantRuns);
        }

        /// <summary>
        /// 获得渠道名称
        /// </summary>
        /// <returns></returns>
        public static string GetChannelUniqueName()
        {
            // The native string comes back directly as the return value rather than through one of
            // the callbacks below.
            return getCallRegister("getChannelUniqueName");
        }

        /// <summary>
        /// 获得系统语言
        /// </summary>
        /// <returns></returns>
        public static string getSystemLanguage()
        {
            return getCallRegister("getSystemLanguage");
        }

        /// <summary>
        /// 启动扫描组件
        /// </summary>
        public static void StartQRCode()
        {
            CallRegister("startQrCode");
        }

        /// <summary>
        /// 启动SDK初始化
        /// </summary>
        public static void StartInit(string className, string objName, int screenOrientation, bool isDebug, int isAnysdk)
        {
            // The native init receives objName, screenOrientation, isDebug and isAnysdk, in that
            // order.
            CallRegister("init", objName, screenOrientation, isDebug, isAnysdk);
        }

        /// <summary>
        /// 场景切换
        /// </summary>
        public static void changeScene(string sceneId)
        {
            CallRegister("changeScene", sceneId);
        }

        /// <summary>
        /// 游戏退出
        /// </summary>
        public static void callExitGame()
        {            
            CallRegister("callExitGame");
        }


        /// <summary>
        /// 数据收集 - 应该是为了后台统计(包括：上线、升级、创建数据)
        /// </summary>
        /// <param name="nRoleLevel">角色等级</param>
        /// <param name="strRoleName">角色名称</param>
        /// <param name="strServrID">服务器ID</param>
        /// <param name="strServrName">服务器名称</param>
        public static void collectSubmitLogin(int nRoleLevel, string strRoleName, string strRoleId, string strServrID, string strServrName)
        {
            CallRegister("collectSubmitLogin", nRoleLevel, strRoleName, strRoleId, strServrID, strServrName);
        }

        /// <summary>
        /// Calls the same native method as the five-argument overload, with accountId appended as a
        /// sixth argument.
        /// </summary>
        public static void collectSubmitLogin(int nRoleLevel, string strRoleName, string strRoleId, string strServrID, string strServrName, string accountId)
        {
            CallRegister("collectSubmitLogin", nRoleLevel, strRoleName, strRoleId, strServrID, strServrName, accountId);
        }

        /// <summary>
        /// 调用Android接口
        /// </summary>
        /// <param name="methods"></param>
        /// <param name="objs"></param>
        public static void CallRegister(string methods, params object[] objs)
        {
            // Every send helper in this file except CallObjectRegister funnels through this line,
            // including the instance method sendFileToServer.
            AndroidInterface.CallRegister(methods,objs);
        }

        /// <summary>
        /// Looks up UnityPlayer.currentActivity and calls the Java method named by methods on it,
        /// passing objs as the argument list and bypassing AndroidInterface.
        /// </summary>
        public static void CallObjectRegister(string methods, params object[] objs)
        {
            try
            {
                // The using block releases the UnityPlayer class reference once the call returns.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    // Any exception from the lookup or the call is caught below and only logged,
                    // so callers get no error back.
                    jo.Call(methods, objs);

                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// 调用Android接口
        /// </summary>
        /// <param name="methods"></param>
        public static string getCallRegister(string methods)
        {
            return AndroidInterface.getCallRegister(methods);
        }

        //------------------------------------------------------------------------------
        // 以下回调
        //------------------------------------------------------------------------------

        /// <summary>
        /// SDK初始化回调
        /// </summary>
        /// <param name="json"></param>
        public void OnonInitFinishedCallback(string json)
        {
            // Expects a JSON object with a data member; only that member's text, not the whole
            // payload, reaches InitFinished.
            JsonData jd = JsonMapper.ToObject(json);
            string data = jd["data"].ToString();
            SnailPluginsUtils.getInstance.InitFinished(data);             
        }

        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// 检查游戏更新回调
        /// </summary>
        /// <param name="channelName"></param>
        public void OncheckUpdateCallback(string channelName)
        {
            // Whatever string arrives, the update-check flag is set to false.
            SnailPluginsUtils.getInstance.SetCheckUpdate(false);
        }

        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// 获取渠道名称
        /// </summary>
        /// <param name="channelName"></param>
        public void OngetChannelNameCallback(string channelName)
        {
            SnailPluginsUtils.getInstance.GetChannelNameCallback(channelName);
        }

        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// 获取版本回调
        /// </summary>
        /// <param name="version"></param>
        public void OngetAppVersionCallback(string version)
        {
            SnailPluginsUtils.getInstance.currentVersionFinished(version);
        }

        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// 获取可用内存
        /// </summary>
        /// <param name="str"></param>
        public void OngetFreeMemorySizeCallback(string str)
        {
            SnailPluginsUtils.getInstance.OngetFreeMemorySizeCallback(str);
        }

        /// <summary>
        /// 获取总内存
        /// </summary>
        /// <param name="str"></param>
        public void OngetAllMemorySizeCallback(string str)
        {
        }

        /// <summary>
        /// 获取CPU数
        /// </summary>
        /// <param name="json"></param>
        public void OngetCpuInfoCallback(string json)
        {
            SnailPluginsUtils.getInstance.OngetCpuInfoCallback(json);
        }


        ////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 创建订单完成后回调
        /// </summary>
        /// <param name="json"></param>
        public void OnonPaymentCreateNoOrderCallbackCallback(string json)
        {
            SnailPluginsUtils.getInstance.onPaymentCreateNoOrderCallback(json);
        }



        /// <summary>
        /// 验证码登录返回
        /// </summary>
        /// <param name="json"></param>
        public void OncommonRegisterCallback(string json)
        {
            // This callback and OncommonRegisterNewCallback both pass the same raw JSON to
            // commonRegisterFinished, so the two native events are handled identically.
            SnailPluginsUtils.getInstance.commonRegisterFinished(json);
        }

        public void OncommonRegisterNewCallback(string json)
        {
            SnailPluginsUtils.getInstance.commonRegisterFinished(json);
        }

        /// <summary>
        /// 手机登录返回
        /// </summary>
        /// <param name="json"></param>
        public void OnmobileRegisterCallback(string json)
        {
            SnailPluginsUtils.getInstance.mobileregisterFinished(json);
        }

        /// <summary>
        /// 账号激活返回
        /// </summary>
        /// <param name="json"></param>
        public void OnaccountActiveCallback(string json)
        {
        }

        /// <summary>
        /// 获得硬件的MacAddress用于计算硬件串号
        /// </summary>
        /// <param name="json"></param>
        public void OngetMacAddressCallback(string json)
        {
            // MAC-address and device-ID results both go to U3DSendMacAddress, so whichever of the
            // two arrives is treated the same way.
            SnailPluginsUtils.getInstance.U3DSendMacAddress(json);
        }

        public void OngetDeviceIDCallback(string json)
        {
            SnailPluginsUtils.getInstance.U3DSendMacAddress(json);
        }

        /// <summary>
        /// 一键注册回调
        /// </summary>
        /// <param name="json"></param>
        public void OnOneKeyRegisterServletCallback(string json)
        {
            // The plain and New one-key register callbacks share onekeyRegisterFinished.
            SnailPluginsUtils.getInstance.onekeyRegisterFinished(json);
        }

        /// <summary>
        /// 一键注册回调
        /// </summary>
        /// <param name="json"></param>
        public void OnOneKeyRegisterServletNewCallback(string json)
        {
            SnailPluginsUtils.getInstance.onekeyRegisterFinished(json);
        }

        /// <summary>
        /// 发送短信验证码回调
        /// </summary>
        /// <param name="json"></param>
        public void OnsendSMSCallback(string json)
        {
            SnailPluginsUtils.getInstance.sendSMSFinished(json);
        }

        public void OncallIsNetworkAvailableCallback(string json)
        {
            SnailPluginsUtils.getInstance.OncallIsNetworkAvailableCallback(json);
        }

        public void OngetDeviceTypeCallback(string json)
        {
            SnailPluginsUtils.getInstance.OngetDeviceTypeCallback(json);
        }

        public void OnWechatCheckCallback(string result)
        {
            // A null or empty result returns early and leaves IsInstallWechat unchanged.
            if(string.IsNullOrEmpty(result))
                return;
            // A non-numeric string makes Convert.ToInt32 throw a FormatException. After parsing,
            // only 1 sets the flag true: "1" gives true, while "0" or "2" gives false.
            int isInstall = Convert.ToInt32(result);
            SnailPluginsUtils.getInstance.IsInstallWechat =(isInstall == 1);
        }


        //分享回调
        public void OnShareCallback(string result)
        {
            // Share results go to the static DelegateProxy.OnShareCallback rather than to the
            // plugins singleton.
            DelegateProxy.OnShareCallback(result);
        }

        public void OnupNetWorkStateSuccessCallback(string result)
        {
            JsonData jd = JsonMapper.ToObject(result);
            // The data member of the JSON result becomes the id that is sent with the upload.
            string id = jd["data"].ToString();
            //压缩之前的日志的 名字
            string fileName = Application.persistentDataPath + "/UnityLog/LogBefore.txt";

            // Uploads the log file under persistentDataPath/UnityLog, passing the fixed "50" as
            // zipSize and Config.errorCollectUrl as the server address.
            sendFileToServer(fileName, id, "50", Config.errorCollectUrl);
        }

        public void sendFileToServer(string fileName ,string id, string zipSize, string serverAddress)
        {
			// fileName, id, zipSize and serverAddress are passed positionally to the native
			// sendFileToServer.
			CallRegister ("sendFileToServer", fileName, id, zipSize, serverAddress);
        }

        public void OnsendFileToServerSuccessCallback(string result)
        {
            // The log is deleted only after the native side reports upload success; the failure
            // callback below leaves it in place.
            SnailPluginsUtils.getInstance.DeleteLog();
        }

        public void OnsendFileToServerFailureCallback(string result)
        {
        }

        public void OnupNetWorkStateNetFailureCallback(string result)
        {
        }

        //FaceBook邀请好友回调
        public void OnfacebookInviteFriendCallback(string result)
        {
            SnailPluginsUtils.getInstance.CallInviteFriendCallBack(result);
        }

        public void OngetBatteryLevelCallback(string result)
        {
            SnailPluginsUtils.getInstance.OngetBatteryLevelCallback(result);
        }

        public void OngetPasteCallback(string result)
        {
            SnailPluginsUtils.getInstance.GetOngetPasteCallback(result);
        }

        public void OngetLifeCycleIDCallback(string result)
        {
            // Logs the raw lifecycle id as a warning before forwarding it.
            LogSystem.LogWarning("=============OngetLifeCycleIDCallback 1===========" + result);
            SnailPluginsUtils.getInstance.GetLifeCycleCatchCallback(result);
        }

        public void OnQrCodeCallback(string result)
        {
            SnailPluginsUtils.getInstance.OnQrCodeCallback(result);
        }
    }
}
