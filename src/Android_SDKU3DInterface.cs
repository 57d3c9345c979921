/*
 * Bridges Unity and an Android SDK layer through JNI, in both directions. Calls go outward through
 * static methods: CallRegister and getCallRegister call static methods by name on one fixed Java
 * class, and CallObjectRegister calls an instance method on Unity's current activity. Each outward
 * call creates and disposes its own Java class handle, and any exception is logged, not rethrown.
 * Results come back as string messages to the instance methods named On...Callback on the scene
 * object carrying this component. Each one passes its payload to the SnailPluginsUtils singleton
 * or to DelegateProxy, and the log upload spans several callbacks.
 */
using System;
using UnityEngine;

public class Android_SDKU3DInterface : MonoBehaviour
{
    //===========================================
    //初始化时调用
    //===========================================

    // 获取Android的activity
    public static AndroidJavaClass androidJavaClass = null;

    public static void InstallFreeStore()
    {}

    /// <summary>
    /// 打开url地址
    /// </summary>
    /// <param name="url">url</param>
    public static void OpenURL(string url)
    {
        // The Java method is named openBrowser, not OpenURL, so the name string is what must match
        // the Java side.
        CallRegister("openBrowser", url);
    }

    /// <summary>
    /// 开始进行帐号校验
    /// </summary>
    /// <param name="cantInstalls"></param>
    /// <param name="cantRuns"></param>
    public static void StartCheckAcc(string[] cantInstalls, string[] cantRuns) {
        CallRegister("StartCheckAcc", cantInstalls, cantRuns);
    }

    /// <summary>
    /// 渠道唯一码
    /// </summary>
    /// <returns></returns>
    public static string GetChannelUniqueName(){
        // Returns null instead of throwing when the Java class or method cannot be reached, so
        // callers must handle a null channel name.
        return getCallRegister("getChannelUniqueName");
    }

    /// <summary>
    /// 获取系统语言
    /// </summary>
    /// <returns></returns>
    public static string getSystemLanguage() {

        return getCallRegister("getSystemLanguage");
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="className">类名</param>
    /// <param name="objName">Unity Object的名字</param>
    /// <param name="screenOrientation">屏幕方向</param>
	/// <param name="isDebug">是否是Debug</param>
    /// <param name="isAnysdk">是否是Android且使用anysdk</param>
    public static void StartInit(string className, string objName, int screenOrientation, bool isDebug,int isAnysdk)
    {
        // className is not forwarded. Java init receives objName, screenOrientation, isDebug and
        // isAnysdk in that order. JNI picks the method by name and by these argument types, so
        // reordering them or changing a type (for example bool to int) breaks the lookup, and the
        // error is only logged.
        CallRegister("init", objName, screenOrientation, isDebug, isAnysdk);
    }

    public static void changeScene(string sceneId)
    {
        CallRegister("changeScene", sceneId);
    }

    public static void callExitGame()
    {
        // With no extra arguments, params supplies an empty array, so the Java method is looked up
        // as taking no parameters.
        CallRegister("callExitGame");
    }

    public static void collectSubmitLogin(int nRoleLevel, string strRoleName, string strRoleId, string strServrID, string strServrName, string accountId)
    {
        CallRegister("collectSubmitLogin", nRoleLevel, strRoleName, strRoleId, strServrID, strServrName, accountId);
    }

    /// <summary>
    /// 值为静态方法
    /// </summary>
    /// <param name="methods">方法名</param>
    /// <param name="objs">object数组类</param>
    public static void CallRegister(string methods, params object[] objs)
    {
        try
        {
            // A fresh class handle is created per call and released by using. A missing class or
            // method, or mismatched arguments, raise an exception that is caught and logged below,
            // so the caller never learns the call failed.
            using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.renveno.anysdk.MainActivity"))
            {
                androidJavaClass.CallStatic(methods, objs);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// 值为Activity下的一个静态方法
    /// </summary>
    /// <param name="methods">方法名</param>
    /// <param name="objs">object数组类</param>
    public static void CallObjectRegister(string methods, params object[] objs)
    {
        try
        {
            using (AndroidJavaClass nativeCall = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // The activity is read from UnityPlayer.currentActivity on every call. The named
                // method must therefore be an instance method on that activity, not a static one
                // on the SDK class.
                AndroidJavaObject att = nativeCall.GetStatic<AndroidJavaObject>("currentActivity");

                att.Call(methods, objs);
            }
        }
        catch (System.Exception e) {
            Debug.LogException(e);
        }
    }

    public static string getCallRegister(string methods)
    {
        try
        {
            using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.renveno.anysdk.MainActivity"))
            {
                // No arguments are passed, so only parameterless Java methods that return a string
                // can be reached through this helper. Any exception falls through to return null.
                return androidJavaClass.CallStatic<string>(methods);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
        return null;
    }

    //============================================
    //SDK初始化回调
    public void OnonInitFinishedCallback(string json)
    {
        // The payload must be a JSON object with a "data" member, and that member's string form is
        // what InitFinished receives.
        LitJson.JsonData jsonObject = LitJson.JsonMapper.ToObject(json);
        string data = jsonObject["data"].ToString();
        SnailPluginsUtils.getInstance.InitFinished(data);
    }

    //============================================
    //SDK自动检查自动更新完成时调用
    public void OncheckUpdateCallback(string channelName)
    {
        // The channelName argument is ignored: completion only clears the check-update state by
        // passing false.
        SnailPluginsUtils.getInstance.SetCheckUpdate(false);
    }

    //### callback function

    /// <summary>
    /// 获取渠道名完成回调,#渠道sdk
    /// </summary>
    /// <param name="channelName"></param>
    public void OngetChannelNameCallback(string channelName)
    {
        SnailPluginsUtils.getInstance.GetChannelNameCallback(channelName);
    }

    /// <summary>
    /// 获取版本号完成回调,#渠道sdk
    /// </summary>
    /// <param name="version"></param>
    public void OngetAppVersionCallback(string version)
    {
        SnailPluginsUtils.getInstance.currentVersionFinished(version);
    }

    public void OngetFreeMemorySizeCallback(string str)
    {
        SnailPluginsUtils.getInstance.OngetFreeMemorySizeCallback(str);
    }

    public void OngetAllMemorySizeCallback(string str)
    {
        SnailPluginsUtils.getInstance.OngetAllMemorySizeCallback(str);
    }

    public void OngetCpuInfoCallback(string json)
    {
        SnailPluginsUtils.getInstance.OngetCpuInfoCallback(json);
    }

    /// <summary>
    /// 获取快速注册完成回调,预研已有sdk
    /// </summary>
    /// <param name="json"></param>
    public void OncommonRegisterCallback(string json) {
        SnailPluginsUtils.getInstance.commonRegisterFinished(json);
    }
    
    /// <summary>
    /// 获取快速注册完成回调,预研已有sdk
    /// </summary>
    /// <param name="json"></param>
    public void OncommonRegisterNewCallback(string json) {
        // Routes to the same handler as OncommonRegisterCallback, so both Java messages are
        // handled identically.
        SnailPluginsUtils.getInstance.commonRegisterFinished(json);
    }

    public void OnmobileRegisterCallback(string json){
        SnailPluginsUtils.getInstance.mobileregisterFinished(json);
    }

    public void OnaccountActiveCallback(string json) { }

    public void OngetMacAddressCallback(string json)
    {
        SnailPluginsUtils.getInstance.U3DSendMacAddress(json);
    }

    public void OngetDeviceIDCallback(string json) 
    {
        // The device ID payload goes to the same handler as the MAC address in
        // OngetMacAddressCallback.
        SnailPluginsUtils.getInstance.U3DSendMacAddress(json);
    }

    /// <summary>
    /// 获取一键注册完成回调,预研已有sdk
    /// </summary>
    /// <param name="json"></param>
    public void OnOneKeyRegisterServletCallback(string json) {
        SnailPluginsUtils.getInstance.onekeyRegisterFinished(json);
    }
    
    /// <summary>
    /// 获取一键注册完成回调,预研已有sdk
    /// </summary>
    /// <param name="json"></param>
    public void OnOneKeyRegisterServletNewCallback(string json) {
        SnailPluginsUtils.getInstance.onekeyRegisterFinished(json);
    }

    /// <summary>
    /// 获取短信验证码完成回调,预研已有sdk
    /// </summary>
    /// <param name="json"></param>
    public void OnsendSMSCallback(string json)
    {
        SnailPluginsUtils.getInstance.sendSMSFinished(json);
    }

    /// <summary>
    /// 检查网络
    /// </summary>
    public void OncallIsNetworkAvailableCallback(string json)
    {
        SnailPluginsUtils.getInstance.OncallIsNetworkAvailableCallback(json);
    }

    /// <summary>
    /// 检查设备
    /// </summary>
    public void OngetDeviceTypeCallback(string json)
    {
        SnailPluginsUtils.getInstance.OngetDeviceTypeCallback(json);
    }

    /// <summary>
    /// 支付回调
    /// </summary>
    /// <param name="args">支付结束状态id</param>
    public void OnonPayCallbackCallback(string args)
    {
        // The single status string is passed as both arguments of onPayCallback.
        SnailPluginsUtils.getInstance.onPayCallback(args, args);
    }

    /// <summary>
    /// 检查是否安装微信
    /// </summary>
    /// <param name="result">1为已安装</param>
    public void OnWechatCheckCallback(string result)
    {
        // A null or empty result returns early, leaving IsInstallWechat at its previous value.
        if (string.IsNullOrEmpty(result)) return;
        // Convert.ToInt32 throws FormatException for non-numeric text. "1" sets the flag to true,
        // and any other number, such as "0", sets it to false.
        int rs = Convert.ToInt32(result);
        SnailPluginsUtils.getInstance.IsInstallWechat = rs == 1;
    }

    public void OnShareCallback(string result)
    {
        DelegateProxy.OnShareCallback(result);
    }


    /// <summary>
    /// 上传文件到服务器成功
    /// </summary>
    /// <param name="result"></param>
    public void OnupNetWorkStateSuccessCallback(string result)
    {
        LitJson.JsonData jsonObject = LitJson.JsonMapper.ToObject(result);
        // The "data" member of the JSON payload becomes the id sent with the upload.
        string id = jsonObject["data"].ToString();
        string fileName = Application.persistentDataPath + "/UnityLog/LogBefore.txt";

        // Uploads the fixed log file under persistentDataPath, e.g.
        // <persistentDataPath>/UnityLog/LogBefore.txt, with zip size "50" passed as a string, to
        // Config.errorLogUrl. OnsendFileToServerSuccessCallback handles completion by deleting the
        // log.
        this.sendFileToServer(fileName, id, "50", Config.errorLogUrl);
    }

    public  void sendFileToServer(string fileName, string id, string zipSize, string serverAddress)
    {
        // The four values reach the Java static method as strings in this order; changing the
        // order or a type breaks the JNI lookup.
        CallRegister("sendFileToServer", fileName, id, zipSize, serverAddress);
    }

    /// <summary>
    /// 发送错误日志到后台
    /// </summary>
    /// <param name="result"></param>
    public void OnsendFileToServerSuccessCallback(string result)
    {
        // The result text is ignored, and any success report triggers DeleteLog.
        SnailPluginsUtils.getInstance.DeleteLog();
    }

    /// <summary>
    /// 发送错误日志到后台失败
    /// </summary>
    /// <param name="result"></param>
    public void OnsendFileToServerFailureCallback(string result)
    {

    }

    /// <summary>
    /// 上传文件到服务器失败
    /// </summary>
    /// <param name="result"></param>
    public void OnupNetWorkStateNetFailureCallback(string result)
    {

    }

    public void OnfacebookInviteFriendCallback(string result)
    {
        SnailPluginsUtils.getInstance.CallInviteFriendCallBack(result);
    }

    //获取电量
    public void OngetBatteryLevelCallback(string result)
    {
        SnailPluginsUtils.getInstance.OngetBatteryLevelCallback(result);
    }

    public void OngetPasteCallback(string result)
    {
        SnailPluginsUtils.getInstance.GetOngetPasteCallback(result);
    }
}
