/*
 * Pairs each native account or payment request with a stored handler. A do... method saves the
 * caller's handler in a field and then sends the native call, and the matching On...Finished
 * callback later invokes whatever handler that field holds. Each field keeps only the latest
 * handler, so a second request made before the reply replaces the first. A null handler turns the
 * callback into a no-op.
 */
using UnityEngine;
using LitJson;

namespace com.dorlemex.chosen.sdk
{
    public class AnySDKUtil : MonoBehaviour
    {
        /// <summary>
        /// 登录回调
        /// </summary>
        private SnailPluginsUtils.AnyInitSdkHandler loginHandler;

        /// <summary>
        /// 退出回调
        /// </summary>
        private SnailPluginsUtils.AnyInitSdkHandler logoutHandler;

        /// <summary>
        /// 支付回调
        /// </summary>
        private SnailPluginsUtils.AnyInitSdkHandler payHandler;

        /// <summary>
        /// 支付创建订单回调
        /// </summary>
        private SnailPluginsUtils.AnyInitSdkHandler PaymentCreateNoOrder;

        /// <summary>
        /// 切换账号回调
        /// </summary>
        public SnailPluginsUtils.AnyInitSdkHandler switchAccountHandler;

        public void doSdklogout(SnailPluginsUtils.AnyInitSdkHandler handler)
        {
            // The handler is stored before the native call is sent, so it is already in place when
            // the logout reply is handled.
            logoutHandler = handler;
            Android_SDKU3DInterface.CallRegister("logout");
        }

        /// <summary>
        /// Replaces the logout handler without sending logout; the next OnonLogoutFinishedCallback
        /// uses it.
        /// </summary>
        public void setSdkLogoutCallBack(SnailPluginsUtils.AnyInitSdkHandler handler)
        {
            logoutHandler = handler;
        }

        public void dosdkCallCreateRoleFunction(string roleName, string RoleID, string serverName, string servrID)
        {

            Android_SDKU3DInterface.CallRegister("callCreateRoleFunction", roleName, RoleID, serverName, servrID);
        }

        public void dosdkCallRoleLevelUpFunction(int level, string useraccount, string servrID, string roleName)
        {
            // The native call receives level, Config.serverName and servrID, in that order.
            Android_SDKU3DInterface.CallRegister("callRoleLevelUpFunction", level, Config.serverName, servrID);
        }

        public void doSdkPay(string account, string serverid, string serial, string productid, int amount, int price, string productName, string desc, string userId, string fontURL, string backURL, string token, string channelOrder, string signature, SnailPluginsUtils.AnyInitSdkHandler handler)
        {
            payHandler = handler;
            // The native pay method receives twelve values, serial through signature, in parameter
            // order.
            Android_SDKU3DInterface.CallRegister("pay", serial, productid, amount, price, productName, desc, userId, fontURL, backURL, token, channelOrder, signature);

        }

        public void doSdkPaymentCreateNoOrder(string serverid, string accountID, string _extra, SnailPluginsUtils.AnyInitSdkHandler handler)
        {
            PaymentCreateNoOrder = handler;
            // Config.gameId is placed first, so native createOrder sees gameId, serverid,
            // accountID and _extra.
            Android_SDKU3DInterface.CallRegister("createOrder", Config.gameId, serverid, accountID, _extra);
        }

        public void doSdkHas(SnailPluginsUtils.AnyInitSdkHandler handler)
        {
            Android_SDKU3DInterface.CallRegister("hasSwitchAccount");
        }

        public void dosdkSwitchAccount(SnailPluginsUtils.AnyInitSdkHandler handler)
        {
            switchAccountHandler = handler;
            Android_SDKU3DInterface.CallRegister("switchAccount");
        }

        public void doSdkLogin(SnailPluginsUtils.AnyInitSdkHandler handler)
        {
            loginHandler = handler;
            Android_SDKU3DInterface.CallRegister("login");
        }

        /// <summary>
        /// 登录回调
        /// </summary>
        /// <param name="args"></param>
        public void OnonLoginFinishedCallback(string args)
        {
            if (loginHandler != null)
            {
                loginHandler(args);
            }
        }

        /// <summary>
        /// 退出游戏回调
        /// </summary>
        /// <param name="args"></param>
        public void OnonLogoutFinishedCallback(string args)
        {
            if (logoutHandler != null)
            {
                logoutHandler(args);
            }
        }

        /// <summary>
        /// 切换账号回调
        /// </summary>
        /// <param name="args"></param>
        public void OnonSwitchAccountFinishedCallback(string args)
        {
            // GameReBack, when set, runs first on every switch reply, even when no
            // switchAccountHandler is stored.
            if(SnailPluginsUtils.GameReBack!=null)
                SnailPluginsUtils.GameReBack();
            if (switchAccountHandler != null)
            {
                switchAccountHandler(args);
            }
            else
            {
                LogSystem.LogWarning("switchAccountHandler = null");
            }
        }

        /// <summary>
        /// 账号中心跳转成功
        /// </summary>
        /// <param name="args"></param>
        public void OnonUserCenterSwitchAccountFinishedCallback(string args)
        {

        }
    }
}
