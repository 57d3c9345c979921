/*
 * Bridges the game to a native platform SDK for login, logout, account switching, order creation,
 * payment and role reporting. Each request method stores its handler delegate in a field, then
 * sends a named command through Android_SDKU3DInterface.CallRegister. The native side answers
 * later through the matching On...Callback method, which passes the result string to the stored
 * handler. Each field holds one handler, so a new request replaces the previous one and only the
 * latest caller receives the next result. The DllImport declarations expose the same operations as
 * statically linked native entry points.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using AnyInitSdkHandler = com.dorlemex.chosen.sdk.SnailPluginsUtils.AnyInitSdkHandler;

public class AnySDKUtil : MonoBehaviour
{

    AnyInitSdkHandler initHandler;
    /// <summary>
    /// Holds the handler for login results; OnonLoginFinishedCallback reads it, and each doSdkLogin
    /// call replaces it.
    /// </summary>
    AnyInitSdkHandler loginHandler;
    /// <summary>
    /// Both doSdklogout and setSdkLogoutCallBack write this field, so whichever ran last receives
    /// the logout result.
    /// </summary>
    AnyInitSdkHandler logoutHandler;
    /// <summary>
    /// Set by dosdkSwitchAccount; without it an account switch's result is only logged.
    /// </summary>
    public AnyInitSdkHandler switchAccountHandler;
    AnyInitSdkHandler payHandler;
    /// <summary>
    /// Receives the result of the "createOrder" command through
    /// OnonPaymentCreateNoOrderCallbackCallback.
    /// </summary>
    AnyInitSdkHandler PaymentCreateNoOrder;
    string goMessageName;

    #region 登录渠道初始化接口
    /// <summary>
    /// "__Internal" binds to native code linked into the player itself rather than to a separate
    /// library file.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "U3DCallInitFunction")]
    public static extern void U3DCallInitFunction(string gameName, string appid, string appkey, string gameid, string pid, string chanelid, bool isDebug);
    #endregion

    #region 登录功能
    [DllImport("__Internal", EntryPoint = "U3DCallLoginFunction")]
    public static extern void U3DCallLoginFunction(string serverid);

    /// <summary>
    /// The handler is stored before the command is sent, so a result that comes back quickly still
    /// finds it.
    /// </summary>
    public void doSdkLogin(AnyInitSdkHandler handler)
    {
        loginHandler = handler;
        Android_SDKU3DInterface.CallRegister("login");
    }

    #endregion

    #region 退出功能
    [DllImport("__Internal", EntryPoint = "U3DCallLoginOutFunction")]
    public static extern void U3DCallLoginOutFunction(int flag);

    public void doSdklogout(AnyInitSdkHandler handler)
    {
        logoutHandler = handler;
        Android_SDKU3DInterface.CallRegister("logout");
    }

    /// <summary>
    /// Registers a logout handler without sending a logout command, so a logout the native side
    /// starts on its own still reaches the game.
    /// </summary>
    public void setSdkLogoutCallBack(AnyInitSdkHandler handler)
    {
        logoutHandler = handler;
    }

    #endregion

    #region 切换账号功能

    /// <summary>
    /// The result comes back through OnonSwitchAccountFinishedCallback, which also runs
    /// SnailPluginsUtils.GameReBack.
    /// </summary>
    public void dosdkSwitchAccount(AnyInitSdkHandler handler)
    {
        switchAccountHandler = handler;
        Android_SDKU3DInterface.CallRegister("switchAccount");
    }
    #endregion

    #region 创建订单并获取订单号
    [DllImport("__Internal", EntryPoint = "U3DCallCreateOrderNoFunction")]
    public static extern void U3DCallCreateOrderNoFunction(string serverid, string accountID, string _extra);


    /// <summary>
    /// Config.gameId goes first, ahead of the caller's serverid, accountID and _extra, so the
    /// native side receives four values and not three.
    /// </summary>
    public void doSdkPaymentCreateNoOrder(string serverid, string accountID, string _extra, AnyInitSdkHandler handler)
    {
        LogSystem.Log("=========doSdkPaymentCreateNoOrder==========");
        PaymentCreateNoOrder = handler;
        LogSystem.Log("gameId===" + Config.gameId);
        LogSystem.Log("accountID===" + accountID);
        LogSystem.Log("serverid===" + serverid);
        LogSystem.Log("_extra===" + _extra);
        Android_SDKU3DInterface.CallRegister("createOrder", Config.gameId, serverid, accountID, _extra);
    }

    #endregion

    #region 支付

    [DllImport("__Internal", EntryPoint = "U3DCallPayFunction")]
    public static extern void U3DCallPayFunction(string account, string serverid, string serial, string productid, int _amount, string _price, string _pname, string _desc, string _backUrl, string _fontUrl, string _extra);


    /// <summary>
    /// Only serial through signature are sent with the "pay" command, in parameter order, with
    /// amount and price as ints; the result reaches payHandler through OnonPayCallbackCallback.
    /// </summary>
    public void doSdkPay(string account, string serverid, string serial, string productid, int amount, int price, string productName, string desc, string userId, string fontURL, string backURL, string token, string channelOrder, string signature, AnyInitSdkHandler handler)
    {
        account = account == string.Empty ? string.Empty : account;
        serverid = serverid == string.Empty ? string.Empty : serverid;
        serial = serial == string.Empty ? string.Empty : serial;
        productid = productid == string.Empty ? string.Empty : productid;
        productName = productName == string.Empty ? string.Empty : productName;
        desc = desc == string.Empty ? string.Empty : desc;
        userId = userId == string.Empty ? string.Empty : userId;
        fontURL = fontURL == string.Empty ? string.Empty : fontURL;
        backURL = backURL == string.Empty ? string.Empty : backURL;
        token = token == string.Empty ? string.Empty : token;
        channelOrder = channelOrder == string.Empty ? string.Empty : channelOrder;
        signature = signature == string.Empty ? string.Empty : signature;

        // Set before CallRegister so that the pay callback can find the handler.
        payHandler = handler;
        Android_SDKU3DInterface.CallRegister("pay", serial, productid, amount, price, productName, desc, userId, fontURL, backURL, token, channelOrder, signature);
        LogSystem.Log("------------------doSdkPay2 = ");
    }
    #endregion


    #region 是否有切换账户功能

    /// <summary>
    /// Sends the "hasSwitchAccount" query to the native side.
    /// </summary>
    public void doSdkHas(AnyInitSdkHandler handler)
    {
        Android_SDKU3DInterface.CallRegister("hasSwitchAccount");
    }
    #endregion

    #region 创建角色加载上报
    /// <summary>
    /// 角色上报的接口
    /// </summary>
    [DllImport("__Internal", EntryPoint = "U3DCallRoleLevelUpFunction")]
    public static extern void U3DCallRoleLevelUpFunction(int _level, string _roleName, string _roleId, string _zoneId, string _zoneName, int _flag);



    public void dosdkCallCreateRoleFunction(string roleName, string RoleID, string serverName, string servrID)
    {
        // Sends role name, role id, server name and server id, in that order.
        Android_SDKU3DInterface.CallRegister("callCreateRoleFunction", roleName, RoleID, serverName, servrID);
    }

    /// <summary>
    /// 角色升级上报接口
    /// </summary>
    public void dosdkCallRoleLevelUpFunction(int level, string useraccount, string servrID, string roleName)
    {
        Android_SDKU3DInterface.CallRegister("callRoleLevelUpFunction", level, roleName, servrID);
    }

    #endregion



    #region C#调用java代码后的回调函数
    /// <summary>
    /// Each callback checks for null, so a result with no registered handler is dropped without an
    /// error.
    /// </summary>
    public void OnonInitFinishedCallback(string args)
    {
        if (initHandler != null)
        {
            initHandler(args);
        }
    }
    public void OnonLoginFinishedCallback(string args)
    {
        if (loginHandler != null)
        {
            loginHandler(args);
        }
    }
    public void OnonLogoutFinishedCallback(string args)
    {
        if (logoutHandler != null)
        {
            logoutHandler(args);
        }
    }
    public void OnonSwitchAccountFinishedCallback(string args)
    {
        // GameReBack runs first, whether or not a switch handler is registered, so game-side reset
        // logic runs on every account switch.
        if (SnailPluginsUtils.GameReBack != null)
        {
            SnailPluginsUtils.GameReBack();
        }

        if (switchAccountHandler != null)
        {
            switchAccountHandler(args);
        }
        else
        {
            // With no handler the switch result is only logged; GameReBack has already run by this
            // point.
            LogSystem.LogError("switchAccountHandler = null");
        }
    }

    public void OnonUserCenterSwitchAccountFinishedCallback(string args)
    {
    }

    /// <summary>
    /// Delivers the order-creation result string to the handler that doSdkPaymentCreateNoOrder
    /// stored.
    /// </summary>
    public void OnonPaymentCreateNoOrderCallbackCallback(string args)
    {
        if (PaymentCreateNoOrder != null)
        {
            PaymentCreateNoOrder(args);
        }
    }

    public void OnonPayCallbackCallback(string args)
    {
        if (payHandler != null)
        {
            payHandler(args);
        }
    }
    #endregion
}
