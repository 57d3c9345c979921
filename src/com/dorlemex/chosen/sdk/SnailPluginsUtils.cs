/*
 * Implements the platform SDK calls for the PC. Each request that takes a handler stores it in a
 * field, then at once calls its own matching callback method with a fixed or locally read answer,
 * so the handler runs before the request returns. Calls that have no answer go to Report, which
 * writes their name and some arguments to the log. Launch, resource load, create-role time and
 * frame rate reach pcPlugins, while copy, quit and memory cleanup use Unity APIs directly. The
 * single instance comes lazily from getInstance, and its handler fields persist until the next
 * request of the same kind replaces them.
 */
using System;
using UnityEngine;
using com.dorlemex.chosen.sdk.win;

namespace com.dorlemex.chosen.sdk
{
    /// <summary>
    /// The game's wrapper of the platform SDK. On this machine the platform is the PC: pcPlugins
    /// is its bridge, and the SDK's own services are plain stand-ins answered here: device and
    /// channel queries answer from the PC, sign-in accepts the account typed on the login screen,
    /// payment answers unpaid, push, share and data reports are logged and go nowhere. The native
    /// callbacks (from the Android and iOS bridges) hand their results to the handler the matching
    /// request stored.
    /// </summary>
    public class SnailPluginsUtils
    {
        /// <summary>
        /// These delegates fix each callback's signature: AnyInitSdkHandler takes one string and
        /// serves most requests, while the battery level is answered through
        /// GetAllMemorySizeHandler.
        /// </summary>
        public delegate void AnyInitSdkHandler(string args);
        public delegate void GetAllMemorySizeHandler(string value);
        public delegate void CheckUpdateHandler(bool bUpdate);
        /// <summary>
        /// Login answers carry four strings; AnySdkLogin fills the first two and leaves the session
        /// and login string empty.
        /// </summary>
        public delegate void AnySdkLoginHandler(string result, string uin, string sessionid, string loginString);
        public delegate void AnySdkLogoutHandler(string ret, string msg);

        /// <summary>
        /// Hooks of the game: share reward, phone bind reward, phone bound, account switched.
        /// </summary>
        public static Action GameWeChatReward;
        public static Action GamePhoneReward;
        public static Action GamePhoneBind;
        public static Action GameReBack;

        public static PcPlugins pcPlugins = new PcPlugins();

        static SnailPluginsUtils mInstance;

        /// <summary>
        /// Creates the instance on the first read and returns that same object on every later read.
        /// </summary>
        public static SnailPluginsUtils getInstance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new SnailPluginsUtils();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Set by the Wechat check; the PC has no Wechat.
        /// </summary>
        public bool IsInstallWechat;

        /// <summary>
        /// Each handler field holds the callback of the last request of its kind. The matching
        /// callback method reads it, so a later request replaces the earlier handler, and a null
        /// field makes the callback do nothing.
        /// </summary>
        AnyInitSdkHandler mInitHandler;
        AnyInitSdkHandler mChannelNameHandler;
        AnyInitSdkHandler mChannelUniqueNameHandler;
        AnyInitSdkHandler mChannelAdressIdHandler;
        AnyInitSdkHandler mVersionHandler;
        AnyInitSdkHandler mDeviceTypeHandler;
        AnyInitSdkHandler mAllMemoryHandler;
        AnyInitSdkHandler mDeviceTokenHandler;
        AnyInitSdkHandler mQrCodeHandler;
        AnyInitSdkHandler mStartRecordingHandler;
        AnyInitSdkHandler mStopRecordingHandler;
        AnyInitSdkHandler mInviteFriendHandler;
        AnyInitSdkHandler mCreateOrderHandler;
        GetAllMemorySizeHandler mBatteryHandler;
        CheckUpdateHandler mCheckUpdateHandler;
        AnySdkLogoutHandler mLogoutHandler;

        /// <summary>
        /// Joins the arguments with spaces and writes "null" for null ones. For example,
        /// Report("ShowNotice", url) with a null url logs "ShowNotice null" under the
        /// SnailPluginsUtils tag.
        /// </summary>
        static void Report(params object[] args)
        {
            LogSystem.Log("SnailPluginsUtils ", string.Join(" ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())));
        }

        /// <summary>
        /// Null-checking invoker shared by all single-string answers; with no handler stored, the
        /// answer is dropped.
        /// </summary>
        static void Call(AnyInitSdkHandler handler, string value)
        {
            if (handler != null)
            {
                handler(value);
            }
        }

        #region start
        /// <summary>
        /// Starts the SDK; the PC one is ready at once and answers "0".
        /// </summary>
        public void AwakeInit(AnyInitSdkHandler handler)
        {
            // The handler is stored before InitFinished runs, so it receives its answer during
            // this call.
            mInitHandler = handler;
            InitFinished("0");
        }

        /// <summary>
        /// Forwards data to the handler stored by AwakeInit; before any AwakeInit call it does
        /// nothing.
        /// </summary>
        public void InitFinished(string data)
        {
            Call(mInitHandler, data);
        }

        public void InitSDK()
        {
            Report("InitSDK");
        }

        public void InitLoginLog()
        {
            // Starting the login log reports the launch to pcPlugins.
            pcPlugins.U3D_Launch();
        }

        public void U3DsetSDKLan(int iLanguage)
        {
            Report("U3DsetSDKLan", iLanguage);
        }

        public void U3DSetDebugModel(bool bDebug)
        {
            Report("U3DSetDebugModel", bDebug);
        }

        public void U3DInitRegisterServerAddress(string strUrl)
        {
            Report("U3DInitRegisterServerAddress", strUrl);
        }

        public void AnySdkInit()
        {
            Report("AnySdkInit");
        }

        public void AnySDKIOSInit(string appid, string appkey, string gameId, string pid, string channelId, bool bDebug)
        {
            // Only appid, gameId and channelId reach the log; appkey, pid and the debug flag are
            // dropped.
            Report("AnySDKIOSInit", appid, gameId, channelId);
        }

        public void U3DInitGameCenter()
        {
            Report("U3DInitGameCenter");
        }

        /// <summary>
        /// The PC build has no update channel of its own: the check always answers "no update".
        /// </summary>
        public void SetCheckUpdate(CheckUpdateHandler handler)
        {
            // Only stores the handler; it runs when SetCheckUpdate(bool) or U3DCheckUpdate
            // answers.
            mCheckUpdateHandler = handler;
        }

        /// <summary>
        /// This overload delivers the answer: true or false goes to the stored handler, and nothing
        /// happens when there is none.
        /// </summary>
        public void SetCheckUpdate(bool bUpdate)
        {
            if (mCheckUpdateHandler != null)
            {
                mCheckUpdateHandler(bUpdate);
            }
        }

        public void U3DCheckUpdate(string strUrl, string strDownloadUrl)
        {
            Report("U3DCheckUpdate", strUrl);
            // Answers false at once, so a stored handler learns of no update before this method
            // returns.
            SetCheckUpdate(false);
        }

        public void U3DCheckUpdate(CheckUpdateHandler handler, string strUrl, string strDownloadUrl)
        {
            // The handler must be stored before the check answers, or the false answer would be
            // dropped.
            SetCheckUpdate(handler);
            U3DCheckUpdate(strUrl, strDownloadUrl);
        }

        public void U3DupdateResSuccess()
        {
            Report("U3DupdateResSuccess");
        }

        public void ResourceLoaded(bool bSucc)
        {
            // The load result goes to pcPlugins, while U3DCollectLoadResource only logs the same
            // flag.
            pcPlugins.U3D_LoadResource(bSucc);
        }

        public void RestartGame()
        {
            Report("RestartGame");
            // Application.Quit ends the player; it does not start it again, and in the Unity
            // editor it has no effect.
            Application.Quit();
        }
        #endregion

        #region device and channel
        /// <summary>
        /// The PC has no channel bundle id; the empty answer makes the game use its default.
        /// </summary>
        public void GetChannelName(AnyInitSdkHandler handler)
        {
            mChannelNameHandler = handler;
            GetChannelNameCallback(string.Empty);
        }

        public void GetChannelNameCallback(string channelName)
        {
            Call(mChannelNameHandler, channelName);
        }

        public void GetChannelUniqueName(AnyInitSdkHandler handler)
        {
            mChannelUniqueNameHandler = handler;
            // The unique channel name is the fixed string "pc".
            OnGetChannelUniqueNameCallback("pc");
        }

        public void OnGetChannelUniqueNameCallback(string str)
        {
            Call(mChannelUniqueNameHandler, str);
        }

        public void U3DgetChannelAdressId(AnyInitSdkHandler handler)
        {
            mChannelAdressIdHandler = handler;
            // The PC has no channel address, so the handler gets an empty string.
            OnGetChannelAdressIdCallback(string.Empty);
        }

        public void OnGetChannelAdressIdCallback(string str)
        {
            Call(mChannelAdressIdHandler, str);
        }

        public void OnGetChannelAnySDKCallback(string str)
        {
            Report("OnGetChannelAnySDKCallback", str);
        }

        /// <summary>
        /// The installed version is the one of the package (Local/Config/Version).
        /// </summary>
        public void U3DGetCurrentVersion(AnyInitSdkHandler handler)
        {
            mVersionHandler = handler;
            // The version string comes from Config.GetLocalVersion and is passed on unchanged.
            currentVersionFinished(Config.GetLocalVersion());
        }

        public void currentVersionFinished(string version)
        {
            Call(mVersionHandler, version);
        }

        public void getDeviceType(AnyInitSdkHandler handler)
        {
            mDeviceTypeHandler = handler;
            // The handler receives Unity's device model string as it is.
            OngetDeviceTypeCallback(SystemInfo.deviceModel);
        }

        public void OngetDeviceTypeCallback(string json)
        {
            Call(mDeviceTypeHandler, json);
        }

        /// <summary>
        /// Answers the memory in megabytes.
        /// </summary>
        public void U3DGetAllMemorySize(AnyInitSdkHandler handler)
        {
            mAllMemoryHandler = handler;
            // Unlike most requests, this one calls the handler directly instead of through a
            // callback method; a systemMemorySize of 16384 reaches it as the string "16384".
            Call(mAllMemoryHandler, SystemInfo.systemMemorySize.ToString());
        }

        public void OngetFreeMemorySizeCallback(string str)
        {
            Report("OngetFreeMemorySizeCallback", str);
        }

        public void OngetCpuInfoCallback(string json)
        {
            Report("OngetCpuInfoCallback", json);
        }

        public void GetBatteryLevel(GetAllMemorySizeHandler handler)
        {
            mBatteryHandler = handler;
            // The PC always reports a full battery as "100".
            OngetBatteryLevelCallback("100");
        }

        public void OngetBatteryLevelCallback(string result)
        {
            if (mBatteryHandler != null)
            {
                mBatteryHandler(result);
            }
        }

        public void OncallIsNetworkAvailableCallback(string json)
        {
            Report("OncallIsNetworkAvailableCallback", json);
        }

        /// <summary>
        /// The device token of the PC is its unique identifier.
        /// </summary>
        public void U3DGetDeviceToken(AnyInitSdkHandler handler = null)
        {
            // A null handler keeps the one from an earlier call, so U3DGetDeviceToken() repeats
            // the answer to the last handler given; if no handler was ever given, nothing runs.
            if (handler != null)
            {
                mDeviceTokenHandler = handler;
            }
            Call(mDeviceTokenHandler, SystemInfo.deviceUniqueIdentifier);
        }

        public void U3DSendMacAddress(string json)
        {
            Report("U3DSendMacAddress", json);
        }

        /// <summary>
        /// No Google account on the PC.
        /// </summary>
        public void U3DGetGoogleId(AnyInitSdkHandler handler)
        {
            // Nothing is stored; the handler gets the empty answer directly.
            Call(handler, string.Empty);
        }

        public void U3DGetCID()
        {
            Report("U3DGetCID");
        }

        public void U3DGetIDFA()
        {
            Report("U3DGetIDFA");
        }

        public void U3DSetCopy(string text)
        {
            // Writes the text to the system clipboard through Unity's GUIUtility.
            GUIUtility.systemCopyBuffer = text;
        }

        public void GetOngetPasteCallback(string result)
        {
            Report("GetOngetPasteCallback", result);
        }

        public void ForceClearMemoryInterface()
        {
            // Unloads assets that nothing references, then forces a full garbage collection;
            // UnloadUnusedAssets runs asynchronously, so GC.Collect may run before it finishes.
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
        #endregion

        #region account
        /// <summary>
        /// Sign-in accepts the account typed on the login screen: it answers "2" (signed in) with
        /// that account and no session.
        /// </summary>
        public void AnySdkLogin(AnySdkLoginHandler handler)
        {
            // Reads the account saved under LoginPanel.KeyUserName in PlayerPrefs. When none is
            // saved the account is empty, yet the answer is still "2".
            string account = PlayerPrefs.GetString(LoginPanel.KeyUserName, string.Empty);
            if (handler != null)
            {
                handler("2", account, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Stores the logout handler without calling it; a later AnySdkLogout replaces it with its
        /// own handler.
        /// </summary>
        public void SetAnySdkLogoutCallBack(AnySdkLogoutHandler handler)
        {
            mLogoutHandler = handler;
        }

        public void AnySdkLogout(AnySdkLogoutHandler handler)
        {
            // The given handler overwrites any set by SetAnySdkLogoutCallBack, even when it is
            // null, which leaves no logout handler; otherwise it is answered "0" with an empty
            // message.
            mLogoutHandler = handler;
            if (mLogoutHandler != null)
            {
                mLogoutHandler("0", string.Empty);
            }
        }

        /// <summary>
        /// The PC SDK has no account centre of its own, so the game's own way back to login runs.
        /// </summary>
        public void AnySdkHas(Action goBackLogin)
        {
            if (goBackLogin != null)
            {
                // Runs the game's action synchronously inside this call.
                goBackLogin();
            }
        }

        public void U3DshowUserCenter()
        {
            Report("U3DshowUserCenter");
        }

        public void U3DStartCheckAcc(string[] acc1, string[] acc2)
        {
            Report("U3DStartCheckAcc");
        }

        public void U3DStartQRCode(AnyInitSdkHandler handler)
        {
            // The handler is kept but not called here; it runs only when OnQrCodeCallback is
            // invoked.
            mQrCodeHandler = handler;
            Report("U3DStartQRCode");
        }

        public void OnQrCodeCallback(string result)
        {
            Call(mQrCodeHandler, result);
        }

        public void commonRegisterFinished(string json)
        {
            Report("commonRegisterFinished", json);
        }

        public void mobileregisterFinished(string json)
        {
            Report("mobileregisterFinished", json);
        }

        public void sendSMSFinished(string json)
        {
            Report("sendSMSFinished", json);
        }

        public void checkAccountFinished(string json)
        {
            Report("checkAccountFinished", json);
        }

        public void onekeyRegisterFinished(string json)
        {
            Report("onekeyRegisterFinished", json);
        }

        public void registerSuccessed(string json)
        {
            Report("registerSuccessed", json);
        }
        #endregion

        #region payment
        /// <summary>
        /// Payment answers unpaid: no order is created (an empty answer).
        /// </summary>
        public void PaymentCreateNoOrder(string serverId, string accountId, string productId, AnyInitSdkHandler handler)
        {
            // The handler is stored before the answer is sent, so it receives the empty string
            // during this call.
            mCreateOrderHandler = handler;
            Report("PaymentCreateNoOrder", serverId, accountId, productId, "unpaid");
            onPaymentCreateNoOrderCallback(string.Empty);
        }

        public void onPaymentCreateNoOrderCallback(string json)
        {
            Call(mCreateOrderHandler, json);
        }

        /// <summary>
        /// Payment answers unpaid: "0" to the handler, when there is one.
        /// </summary>
        public void AnySdkPay(string account, string serverId, string pid, string productId, int count, int price, string productName,
            string desc, string userId, string fontUrl, string backUrl, string ext, string orderId, string kind, AnyInitSdkHandler handler)
        {
            // Only account, productId and price are logged; every other argument, including
            // orderId, is ignored.
            Report("AnySdkPay", account, productId, price, "unpaid");
            Call(handler, "0");
        }
        #endregion

        #region share, notify, record
        public void U3DRegisterWeChat(string appId)
        {
            Report("U3DRegisterWeChat", appId);
        }

        public void U3DWeChatCheck()
        {
            IsInstallWechat = false;
        }

        public void U3DWeChatShare(string title, string content, string image, string url)
        {
            Report("U3DWeChatShare", title, url);
        }

        public void U3DWeChatShareWebImage(string url, int scene)
        {
            Report("U3DWeChatShareWebImage", url, scene);
        }

        public void ShareFaceBookLevel(string title, string content, string imageUrl, string contentUrl)
        {
            Report("ShareFaceBookLevel", title, contentUrl);
        }

        public void ShareVK(string title, string content, string imageUrl, string contentUrl)
        {
            Report("ShareVK", title, contentUrl);
        }

        /// <summary>
        /// No Facebook on the PC: the invitation answers "0" (not sent).
        /// </summary>
        public void FacebookInviteFriend(string apkUrl, string imageUrl, AnyInitSdkHandler handler)
        {
            mInviteFriendHandler = handler;
            CallInviteFriendCallBack("0");
        }

        public void CallInviteFriendCallBack(string result)
        {
            Call(mInviteFriendHandler, result);
        }

        public void U3DGotoRater(string appStoreId)
        {
            Report("U3DGotoRater", appStoreId);
        }

        public void ShowNotice(string url, int width, int height, float x, float y)
        {
            Report("ShowNotice", url);
        }

        public void ShoWebPage(string url, float x, float y, float width, float height)
        {
            Report("ShoWebPage", url);
        }

        public void ShowADFromURL()
        {
            Report("ShowADFromURL");
        }

        /// <summary>
        /// The push stand-in keeps nothing: the service is logged and sends nothing.
        /// </summary>
        public void U3DStartPushService(string key, string ip, string port)
        {
            // The key is left out of the log; only ip and port are written.
            Report("U3DStartPushService", ip, port);
        }

        public void U3DStartANotfi(string title, string content)
        {
            Report("U3DStartANotfi", title);
        }

        public void U3DNotifySpecialTime(string title, string dateTime, string content, int type, int day, int hour, int minute)
        {
            Report("U3DNotifySpecialTime", title, dateTime);
        }

        /// <summary>
        /// The PC cannot record the screen.
        /// </summary>
        public bool U3DIsSupportReplay()
        {
            // Callers can check this before recording; the recording calls below still answer "0"
            // if they are made anyway.
            return false;
        }

        public void U3DStartRecording(AnyInitSdkHandler handler)
        {
            mStartRecordingHandler = handler;
            // Answers "0" at once through the matching callback, so the stored handler runs during
            // this call, and U3DStopRecording does the same.
            OnStartRecordingCallback("0");
        }

        public void OnStartRecordingCallback(string result)
        {
            Call(mStartRecordingHandler, result);
        }

        public void U3DStopRecording(AnyInitSdkHandler handler)
        {
            mStopRecordingHandler = handler;
            OnStopRecordingCallback("0");
        }

        public void OnStopRecordingCallback(string result)
        {
            Call(mStopRecordingHandler, result);
        }

        public void U3DDisplayRecordingContent()
        {
            Report("U3DDisplayRecordingContent");
        }

        public void LoadAchieveMentsFinished(string result)
        {
            Report("LoadAchieveMentsFinished", result);
        }
        #endregion

        #region data reports
        public void U3DCustomEvent(string type, string channelId, string account, string gameId, string resolution)
        {
            Report("U3DCustomEvent", type, channelId, account, gameId, resolution);
        }

        /// <summary>
        /// The enum overload logs the DataCollectType through ToString, which gives its member
        /// name, or the number for an undefined value.
        /// </summary>
        public void U3DCustomEvent(DataCollectType type, string channelId, string account, string gameId, string resolution)
        {
            Report("U3DCustomEvent", type, channelId, account, gameId, resolution);
        }

        public void DataCollectionInit()
        {
            Report("DataCollectionInit");
        }

        public void DataCollectionInit(int serverId, string serverName, string userName, string roleName, string account)
        {
            Report("DataCollectionInit", serverId, serverName, userName, roleName);
        }

        public void U3DDataCollectionInit(int gameId, int serverId, string serverIp, string account, string roleName, string channelId, bool bDebug)
        {
            Report("U3DDataCollectionInit", gameId, serverId, serverIp, account, roleName, channelId);
        }

        public void DataCollectionStartResource()
        {
            Report("DataCollectionStartResource");
        }

        public void DataCollectionStartCreateRole()
        {
            // The create-role start time goes to pcPlugins, while DataCollectionCreateRole only
            // logs.
            pcPlugins.SaveCreateRoleTime();
        }

        public void DataCollectionCreateRole()
        {
            Report("DataCollectionCreateRole");
        }

        public void SetCreateRoleState()
        {
            Report("SetCreateRoleState");
        }

        public void DataCollectionRemove()
        {
            Report("DataCollectionRemove");
        }

        public void DataCollectionGameEndSubmit()
        {
            Report("DataCollectionGameEndSubmit");
        }

        public void U3DCollectLogin(int intervalTime)
        {
            Report("U3DCollectLogin", intervalTime);
        }

        public void U3DCollectCreateRole(int intervalTime)
        {
            Report("U3DCollectCreateRole", intervalTime);
        }

        public void U3DCollectOffLine(int intervalTime)
        {
            Report("U3DCollectOffLine", intervalTime);
        }

        public void U3DCollectLoadResource(bool bSucc)
        {
            Report("U3DCollectLoadResource", bSucc);
        }

        public void U3DLoginOut(int type, int intervalTime)
        {
            Report("U3DLoginOut", type, intervalTime);
        }

        public void U3DGameStart(string channelId, string roleName, string gameId, string resolution)
        {
            Report("U3DGameStart", channelId, roleName, gameId);
        }

        public void collectSubmitLogin(int level, string roleName, string roleId, string serverId, string serverName, string accountId)
        {
            Report("collectSubmitLogin", level, roleName, serverId, serverName);
        }

        public void collectSubmitLogin(int level, string roleName, string roleId, string serverId, string json)
        {
            Report("collectSubmitLogin", level, roleName, serverId, json);
        }

        public void AnysdkCallRoleLevelUpFunction(int level, string accountId, string serverId, string roleName)
        {
            Report("AnysdkCallRoleLevelUpFunction", level, roleName);
        }

        public void AnysdkCallRoleVIPLevelUpFunction(string vipLevel, string serverId, string roleName)
        {
            Report("AnysdkCallRoleVIPLevelUpFunction", vipLevel, roleName);
        }

        public void AnysdkCallGuideOverFunction()
        {
            Report("AnysdkCallGuideOverFunction");
        }

        public void FrameRateCollect(string address, int fps)
        {
            // Only fps reaches pcPlugins; address is ignored.
            pcPlugins.U3D_Frame(fps);
        }

        public void LogCollectorInit(string roleName, string sceneId, string userName, bool bPhoneOpen, bool bEnableCatcher)
        {
            Report("LogCollectorInit", roleName, sceneId, userName);
        }

        public void U3DinitLifeCycleCatch()
        {
            Report("U3DinitLifeCycleCatch");
        }

        public void GetLifeCycleCatchCallback(string result)
        {
            Report("GetLifeCycleCatchCallback", result);
        }

        public void DeleteLog()
        {
            Report("DeleteLog");
        }

        public void OnUncaughtExceptionCallbackCallback(string str)
        {
            // The uncaught exception text is logged as an error, the one report here that is not
            // an ordinary log entry.
            LogSystem.LogError("UncaughtException ", str);
        }

        public void OnComponentCallbacksCallbackCallback(string str)
        {
            Report("OnComponentCallbacksCallbackCallback", str);
        }
        #endregion
    }
}
