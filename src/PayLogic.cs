/*
 * Runs in-game purchases for each platform. Each PayLogicBase subclass starts a purchase in
 * PayImmediacy, gets an order id from a platform SDK or from the game server, and reports it with
 * GameCommand.SendCustom using CLIENT_CUSTOMMSG_PAY. The server's reply comes back through the
 * OnRecivePayment override. That override reads fields from the VarList, looks up the
 * PaymentConfigData by pay id, and then either hands the purchase to the SDK or, on Windows, opens
 * an encrypted recharge URL in the browser. The callbacks read the base's mPayID and mProductName
 * when they fire, not when the request was made. PaymentManager.Platform lazily creates one
 * Android instance and reuses it.
 */
using System;
using System.Collections.Generic;
using LitJson;
using SysUtils;

public class PayLogicForAndroid : PayLogicBase
{
    /// <summary>
    /// The int cast of a member is sent as the order type in the pay message.
    /// </summary>
    enum CHANNEL_TYPE
    {
        ORDER_TYPE_NORMAL = 0,  //普通渠道
        ORDER_TYPE_VIVO = 1,    //vivo
        ORDER_TYPE_XMWAN = 2,   //小米万
        ORDER_TYPE_MEIZU = 3,   //魅族
        ORDER_TYPE_UC = 4,      //UC
        ORDER_TYPE_PAPAU = 5,   //PAPU
    }

    #region jsondata_define

    /// <summary>
    /// LitJson serializes this into the overseas order-creation request, and its public fields
    /// become JSON keys spelled exactly as declared, e.g.
    /// {"productid":"p1","usdPrice":"0.99","loocalPrice":"5","productname":"Gem","imprestSnailCoin":""}.
    /// imprestSnailCoin is never set here, so it always goes out as an empty string.
    /// </summary>
    public class PayJsonInfo
    {
        public string productid;
        public string usdPrice;
        public string loocalPrice;
        public string productname;
        public string imprestSnailCoin = string.Empty;
    }
    #endregion

    public PayLogicForAndroid()
	{

	}

    public override void InitSdk()
    {
        
    }

    public override void InitData(string xmlStr)
    {
        base.InitData(xmlStr);
    }

    /// <summary>
    /// Domestic builds pass the bare ProductID to PaymentCreateNoOrder. Overseas builds instead
    /// pass a PayJsonInfo JSON built from the config entry for pay_Id. In both cases the SDK reply
    /// goes to OnCreateOrderHandler. No request is made when there is no role, or, in overseas
    /// builds, when pay_Id has no config entry.
    /// </summary>
    public override void PayImmediacy(string ProductID, string pay_Id, string productName)
    {
        
        base.PayImmediacy(ProductID, pay_Id, productName);

        CRoleObject roleObject = ObjectManager.mRole;
        if (roleObject != null)
        {
            // accountId and serverId start at -1, and that is what gets sent as the string "-1" if
            // the property query leaves them unchanged.
            int accountId = -1;
            ObjectManager.mRole.mDataObject.QueryPropInt("AccountID", ref accountId);

            int serverId = -1;
            roleObject.mDataObject.QueryPropInt("ServerID", ref serverId);
            if (!Language.IS_Voerseas)
                SnailPluginsUtils.getInstance.PaymentCreateNoOrder(serverId.ToString(), accountId.ToString(), ProductID, OnCreateOrderHandler);
            else
            {
                PayJsonInfo info = new PayJsonInfo();
                // The lookup goes through the shared PaymentManager.Platform instance rather than
                // through this object.
                PaymentConfigData configData = PaymentManager.Platform.GetPaymentDataById(pay_Id);
                if (configData != null)
                {
                    info.productid = configData.ProductID;
                    info.usdPrice = configData.MoneyCost;
                    info.loocalPrice = configData.ShowPrice;
                    info.productname = configData.Name;
                    string temInfo = string.Empty;
                    temInfo = LitJson.JsonMapper.ToJson(info);
                    SnailPluginsUtils.getInstance.PaymentCreateNoOrder(serverId.ToString(), accountId.ToString(), temInfo, OnCreateOrderHandler);//官服东南亚
                }
                else
                    LogSystem.LogError("PayLogicForAndroid::PayImmediacy() cant find pay_Id=", pay_Id);
            }
        }
        else
            LogSystem.LogWarning("PaymentManager::CreateSnailOrder ObjectManager.mRole is null.");
    }

    /// <summary>
    /// Reads the order id from the reply's "data" field. It then chooses an order type by comparing
    /// Config.strChannelUniqueName with fixed channel names; any name that matches none of them
    /// keeps ORDER_TYPE_NORMAL. An empty reply or an empty order id sends nothing.
    /// </summary>
    private void OnCreateOrderHandler(string json)
    {
        if (!String.IsNullOrEmpty(json))
        {
            JsonData jsonData = JsonMapper.ToObject(json);
            string orderid = (string)jsonData["data"];
            if (orderid != string.Empty)
            {
                CHANNEL_TYPE orderType = CHANNEL_TYPE.ORDER_TYPE_NORMAL;
                if (Config.strChannelUniqueName == "android_vivo")
                {
                    orderType = CHANNEL_TYPE.ORDER_TYPE_VIVO;
                }
                else if (Config.strChannelUniqueName == "android_meizu")
                {
                    orderType = CHANNEL_TYPE.ORDER_TYPE_MEIZU;
                }
                else if (Config.strChannelUniqueName == "android_uc" || Config.strChannelUniqueName == "android_wdj")
                {
                    orderType = CHANNEL_TYPE.ORDER_TYPE_UC;
                }
                else if (Config.strChannelUniqueName == "android_papayou")
                {
                    orderType = CHANNEL_TYPE.ORDER_TYPE_PAPAU;
                }
                // This check comes before the overseas one, so this channel's form of the message
                // is used even in overseas builds.
                if (orderType == CHANNEL_TYPE.ORDER_TYPE_MEIZU)
                {
                    // For this channel, data holds '|'-separated fields in the order sign, order
                    // id, supply id; e.g. "s|o|x" gives generalSign "s", orderId "o" and supplyID
                    // "x". An empty field leaves its variable as an empty string.
                    string[] payCode = orderid.Split('|');
                    string generalSign = string.Empty;
                    string orderId = string.Empty;
                    string supplyID = string.Empty;
                    if (!string.IsNullOrEmpty(payCode[0]))
                    {
                        generalSign = payCode[0];
                    }
                    if (!string.IsNullOrEmpty(payCode[1]))
                    {
                        orderId = payCode[1];
                    }
                    if (!string.IsNullOrEmpty(payCode[2]))
                    {
                        supplyID = payCode[2];
                    }
                    // The order id taken from the split is sent, followed by the sign and supply
                    // id as two extra trailing arguments.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PAY, 1, mPayID, orderId, (int)orderType, mProductName, Config.payCallBackURL,generalSign,supplyID);
                }
                else if (Language.IS_Voerseas)
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PAY, 1, mPayID, orderid, (int)orderType, mProductName, Config.payCallBackURL, string.Empty, string.Empty, Config.operatorChannelId);
                else
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PAY, 1, mPayID, orderid, (int)orderType, mProductName, Config.payCallBackURL);

            }
        }
    }

    /// <summary>
    /// Reads fixed positions 3, 4, 6 and 7 of args and ignores index; position 5 is never read. The
    /// SDK call gets quantity 1, ShowPrice parsed as an int amount, the product name twice, and the
    /// order id and kind from the message.
    /// </summary>
    protected override void OnRecivePayment(VarList args, int index)
    {
        string pid = string.Empty;
        pid = args.GetString(3);
        string payId = string.Empty;
        payId = args.GetString(4);
        string loginname = string.Empty;
        loginname = UnityEngine.PlayerPrefs.GetString("UserName", string.Empty);
        string orderId = string.Empty;
        orderId = args.GetString(6);
        string kind = string.Empty;
        kind = args.GetString(7);

        CRoleObject roleObject = ObjectManager.mRole;
        if (roleObject != null)
        {
            int serverId = -1;
            roleObject.mDataObject.QueryPropInt("ServerID", ref serverId);

            string gameuid = string.Empty;
            roleObject.mDataObject.QueryPropString("AccountUID", ref gameuid);

            // ext is derived from the connection's validateString and passed to the SDK unchanged.
            string ext = UtilTools.ResolveToken(ConnectStage.validateString);
            string productid = string.Empty;
            int productAmount = 0;
            string productname = string.Empty;
            PaymentConfigData info = GetPaymentDataById(payId);
            if (info != null)
            {
                productid = info.ProductID;
                productAmount = UtilTools.IntParse(info.ShowPrice, 0);
                productname = info.Name;
                // Replace rewrites every occurrence, e.g. "product_point_6" becomes "money_6"; ids
                // without the substring are left as they are.
                if (Config.channelName == "mz" && productid.Contains("product_point"))
                {
                    productid = productid.Replace("product_point", "money");
                }
                SnailPluginsUtils.getInstance.AnySdkPay(loginname, serverId.ToString(), pid, productid, 1, productAmount, productname, productname, gameuid, string.Empty, Config.payCallBackURL, ext, orderId, kind, null);
            }
            else
                LogSystem.LogWarning("PayLogicForAndroid::OnRecivePayment  info is null");
        }
    }

}

/// <summary>
/// On Windows, PayImmediacy only asks the server for an order (mode 0, pay_Id, 7). The server's
/// reply gives order number, item id and money at positions 3 to 5, and PcRequestRecharge turns
/// these into a browser recharge page.
/// </summary>
public class PayLogicForWindow : PayLogicBase
{
    public PayLogicForWindow()
	{
	}

    public override void InitData(string xmlStr)
    {
        base.InitData(xmlStr);
    }

    public override void PayImmediacy(string ProductID, string pay_Id, string productName)
    {
        base.PayImmediacy(ProductID, pay_Id, productName);

        //PC下单
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PAY, 0, pay_Id, 7);
    }

    protected override void OnRecivePayment(VarList args, int index)
    {
        // The three values are read consecutively starting at position 3.
        int fistIndex = 3;
        string strOrder = args.GetString(fistIndex++);
        string sIndex = args.GetString(fistIndex++);
        string money = args.GetString(fistIndex++);
        PcRequestRecharge(strOrder, sIndex, money);
    }

    //pc充值, 请求充值url,在浏览器打开   strOrder订单号，sIndex 道具id， money:单位是分
    public void PcRequestRecharge(string strOrder, string sIndex, string money)
    {
        // Nothing opens when there is no role or when sIndex has no config entry. An empty
        // Pc_RechargeUrl also stops here, and only that case is logged.
        CRoleObject roleObject = ObjectManager.mRole;
        if (roleObject != null)
        {
            int accountId = -1;
            roleObject.mDataObject.QueryPropInt("AccountID", ref accountId);

            int serverId = -1;
            roleObject.mDataObject.QueryPropInt("ServerID", ref serverId);

            int gameuid = -1;
            roleObject.mDataObject.QueryPropInt("Uid", ref gameuid);

            string userName = UnityEngine.PlayerPrefs.GetString("UserName", string.Empty);

            PaymentConfigData info = GetPaymentDataById(sIndex);

            if (info != null)
            {
                if (!string.IsNullOrEmpty(Config.Pc_RechargeUrl))
                {
                    System.Text.StringBuilder sbRecharge = new System.Text.StringBuilder();
                    System.Text.StringBuilder sbSign = new System.Text.StringBuilder();

                    sbRecharge.Append(Config.Pc_RechargeUrl);
                    // Keys are added in alphabetical order and each starts with '&', so the
                    // plaintext begins with "&account=" when userName is set. An empty value drops
                    // its whole key=value pair, which is why imprestmode never appears.
                    AddpendParam(ref sbSign, "&account=", userName);
                    AddpendParam(ref sbSign, "&backendurl=", Config.Pc_BackendUrl);
                    AddpendParam(ref sbSign, "&clientip=", UnityEngine.Network.player.ipAddress);
                    // Builds a single-quoted object such as {'serverId':12,'terminalType':...}. It
                    // is never empty, so it is always included.
                    AddpendParam(ref sbSign, "&ext=", "{'serverId':" + serverId + ",'terminalType':" + PlatformInfo.GetCurPlatform() + "}");
                    AddpendParam(ref sbSign, "&fontendurl=", Config.Pc_FontendUrl);
                    AddpendParam(ref sbSign, "&gameid=", Config.appid);
                    AddpendParam(ref sbSign, "&merchantid=", Config.Pc_Merchantid);
                    AddpendParam(ref sbSign, "&money=", money);
                    AddpendParam(ref sbSign, "&orderno=", strOrder);
                    AddpendParam(ref sbSign, "&productname=",info.Name);
                    AddpendParam(ref sbSign, "&imprestmode=", string.Empty);
                    //des加密
                    string cryptogram = Encrypt(sbSign.ToString());
                    // Base64 output can contain '+', '/' and '=', which EscapeDataString
                    // percent-encodes. The escaped text is appended directly after Pc_RechargeUrl
                    // with nothing in between.
                    sbRecharge.Append(Uri.EscapeDataString(cryptogram));
                    UnityEngine.Application.OpenURL(sbRecharge.ToString());
                }
                else
                    LogSystem.LogError("Config.Pc_RechargeUrl : ", Config.Pc_RechargeUrl);
            }
        }
    }

    /// <summary>
    /// Appends the key and then the value only when the value is neither null nor empty.
    /// </summary>
    private void AddpendParam(ref System.Text.StringBuilder sign, string key, string value)
    {
        if (!String.IsNullOrEmpty(value))
        {
            sign.Append(key);
            sign.Append(value);
        }
    }

    // key 参数是字符
    public string Encrypt(string pToEncrypt)
    {
        // DES needs an 8-byte key and IV, so Pc_DESCryptoKey and Pc_DESCryptoIV must each encode
        // to exactly 8 UTF-8 bytes, or the assignment throws. The default CBC mode with PKCS7
        // padding rounds the output up to a multiple of 8 bytes; e.g. 20 input bytes become 24.
        using (System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider())
        {
            // 把字符串放到byte数组中
            byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(pToEncrypt);
            //建立加密对象的密钥和偏移量
            des.Key = System.Text.Encoding.UTF8.GetBytes(Config.Pc_DESCryptoKey);
            des.IV = System.Text.Encoding.UTF8.GetBytes(Config.Pc_DESCryptoIV);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, des.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
            {
                //Write  the  byte  array  into  the  crypto  stream
                //(It  will  end  up  in  the  memory  stream)
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the padded last block into ms. Without it, ms.ToArray
                // would be missing the final block.
                cs.FlushFinalBlock();
                cs.Close();
            }
            //Get  the  data  back  from  the  memory  stream,  and  into  a  string
            string str = Convert.ToBase64String(ms.ToArray());
            ms.Close();
            return str;
        }
    }
}


/// <summary>
/// Reuses the iPhone logic but skips the SDK initialization and the store product request. Orders
/// are created and paid through the U3D_callAnysdk calls instead of the store calls the base uses.
/// </summary>
public class PayLogicForbPhone : PayLogicForiPhone
{
    public PayLogicForbPhone()
        : base()
    {

    }

    //无需提前初始化sdk,以及获取计价点，无需向苹果请求
    public override void InitSdk()
    {
        
    }
    public override void GetProducts()
    {
       
    }

    public override void PayImmediacy(string ProductID, string pay_Id, string productName)
    {
        base.PayImmediacy(ProductID, pay_Id, productName);
        CRoleObject roleObject = ObjectManager.mRole;
        if (roleObject != null)
        {
            int accountId = -1;
            ObjectManager.mRole.mDataObject.QueryPropInt("AccountID", ref accountId);
            int serverId = -1;
            roleObject.mDataObject.QueryPropInt("ServerID", ref serverId);
            // The reply goes to OnBreakCreateOrderHandler, which sends the returned order id with
            // order type 0.
            iosPay.U3D_callAnysdkToCreateOrder(serverId.ToString(), accountId.ToString(), ProductID, OnBreakCreateOrderHandler);

        }
        else
            LogSystem.LogWarning("PaymentManager::CreateSnailOrder ObjectManager.mRole is null.");
    }

    /// <summary>
    /// 底层调用sdk生成好订单id并返回
    /// </summary>
    /// <param name="json"> "orderid": "12341234"</param>
    private void OnBreakCreateOrderHandler(string json)
    {
        if (!String.IsNullOrEmpty(json))
        {
            JsonData jsonData = JsonMapper.ToObject(json);
            // ToString on the JSON value means a numeric orderid is accepted as well as a string
            // one.
            string orderid = jsonData["orderid"].ToString();
            if (orderid != string.Empty)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PAY, 1, mPayID, orderid, 0, mProductName, Config.payCallBackURL);
            }
        }
    }


    /// <summary>
    /// 调用支付
    /// </summary>
    protected override void OnRecivePayment(VarList args, int index)
    {
        // Reads consecutively from index: pid, payId, one skipped slot, orderId, kind. For
        // example, index 3 gives pid at 3, payId at 4, skips 5, and reads orderId at 6 and kind at
        // 7.
        string pid = string.Empty;
        pid = args.GetString(index++);
        string payId = string.Empty;
        payId = args.GetString(index++);
        string loginname = string.Empty;

        loginname = UnityEngine.PlayerPrefs.GetString("UserName", string.Empty);
        index++;//orderid;//底层创建一个新的

        string orderId = string.Empty;
        orderId = args.GetString(index++);

        string kind = string.Empty;
        kind = args.GetString(index++);

        CRoleObject roleObject = ObjectManager.mRole;
        if (roleObject != null)
        {
            int serverId = -1;
            roleObject.mDataObject.QueryPropInt("ServerID", ref serverId);

            int accountId = -1;
            roleObject.mDataObject.QueryPropInt("AccountID", ref accountId);

            string gameuid = string.Empty;
            roleObject.mDataObject.QueryPropString("AccountUID", ref gameuid);


            string productid = string.Empty;
            PaymentConfigData info = GetPaymentDataById(payId);
            if (info != null)
            {
                productid = info.ProductID;

                // pid is passed both as the third and the last argument. ShowPrice stays the
                // configured value here because GetProducts is empty, so no store prices replace
                // it.
                iosPay.U3D_callAnysdkToPayForProduct(accountId.ToString(), serverId.ToString(), pid, productid, 1, info.ShowPrice, info.Name, info.Name, Config.payCallBackURL, string.Empty, pid);
            }
            else
                LogSystem.LogWarning("PayLogicForiPhone::OnRecivePayment info is null.");
        }

    }
}

/// <summary>
/// InitSdk registers Config.AgentId with the store payment layer. GetProducts requests prices for
/// every configured ProductID and writes them into ruleInfos. PayImmediacy creates an order whose
/// id OnCreateOrderHandler forwards to the server, and OnRecivePayment then asks the store to pay
/// for the product.
/// </summary>
public class PayLogicForiPhone : PayLogicBase
{
    /// <summary>
    /// Set only by GetProductsHandler. Until that handler runs, every GetProducts call sends
    /// another request.
    /// </summary>
    bool isGetProductFinished = false;

    protected com.dorlemex.chosen.sdk.ios.IOS_PaySdk iosPay
    {
        get { return null; }
    }

    public PayLogicForiPhone()
    {

    }
    public override void InitSdk()
    {
        LogSystem.LogWarning("-----------InitSdk------1---Config.AgentId:" + Config.AgentId);
        iosPay.U3D_callInitAppStorePayment(Config.AgentId);
    }

    public override void InitData(string xmlStr)
    {
        base.InitData(xmlStr);
    }


    public override void GetProducts()
    {
        if (!isGetProductFinished)
        {
            iosPay.U3D_requstProductsListFromAppStore(GetProductsPids(), GetProductsHandler);
        }
    }

    private void GetProductsHandler(string json)
    {
        JsonData lstJsonData = JsonMapper.ToObject(json);

        // A reply that is not an array changes no prices but still marks the fetch as done, so no
        // further request is made.
        if (lstJsonData.IsArray)
        {
            // i holds the item count and j walks from 0 up to it.
            for (int i = lstJsonData.Count, j = 0; j < i; j++)
            {

                string pid = (string)lstJsonData[j]["ProductId"];
                string price = (string)lstJsonData[j]["Price"];

                UpdateRuleInfoPrice(pid, price);
            }
        }
        isGetProductFinished = true;
    }

    /// <summary>
    /// Joins the non-empty ProductIDs from ruleInfos with ';' through UtilTools.StringBuilder, then
    /// removes the last character of a non-empty result. With no ids it returns an empty string.
    /// </summary>
    private string GetProductsPids()
    {
        string pids = string.Empty;
        PaymentConfigData item;
        int len = ruleInfos.Count;
        for (int i = 0; i < len; i++)
        {
            item = ruleInfos[i];
            if (!string.IsNullOrEmpty(item.ProductID))
            {
                pids = UtilTools.StringBuilder(pids, item.ProductID, ';');
            }
        }

        if (!string.IsNullOrEmpty(pids))
        {
            pids = pids.Remove(pids.Length - 1);
        }


        return pids;
    }
    /// <summary>
    /// Only the first config entry whose ProductID equals pid gets the store price string. Later
    /// duplicates keep their old price, and a pid with no match is ignored.
    /// </summary>
    private void UpdateRuleInfoPrice(string pid, string price)
    {
        PaymentConfigData item;
        int len = ruleInfos.Count;
        for (int i = 0; i < len; i++)
        {
            item = ruleInfos[i];
            if (item.ProductID == pid)
            {
                item.ShowPrice = price;
                break;
            }
        }
    }

    public override void PayImmediacy(string ProductID, string pay_Id, string productName)
    {
        base.PayImmediacy(ProductID, pay_Id, productName);
        CRoleObject roleObject = ObjectManager.mRole;
        if (roleObject != null)
        {
            int accountId = -1;
            ObjectManager.mRole.mDataObject.QueryPropInt("AccountID", ref accountId);
            int serverId = -1;
            roleObject.mDataObject.QueryPropInt("ServerID", ref serverId);

            // The second argument is always an empty string.
            iosPay.U3D_requestToCreateSnailOrder(accountId.ToString(), string.Empty, serverId.ToString(), ProductID, OnCreateOrderHandler);

        }
        else
            LogSystem.LogWarning("PaymentManager::CreateSnailOrder ObjectManager.mRole is null.");
    }

    /// <summary>
    /// 底层调用sdk生成好订单id并返回
    /// </summary>
    /// <param name="json"> "orderid": "12341234"</param>
    private void OnCreateOrderHandler(string json)
    {
        if (!String.IsNullOrEmpty(json))
        {
            JsonData jsonData = JsonMapper.ToObject(json);
            string orderid = jsonData["orderid"].ToString();
            if (orderid != string.Empty)
            {
                // Sent with order type 0, with no channel-specific fields.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PAY, 1, mPayID, orderid, 0, mProductName, Config.payCallBackURL);
            }
        }
    }

    /// <summary>
    /// 调用支付
    /// </summary>
    protected override void OnRecivePayment(VarList args, int index)
    {
        string pid = string.Empty;
        pid = args.GetString(index++);
        string payId = string.Empty;
        payId = args.GetString(index++); ;
        string loginname = string.Empty;

        loginname = UnityEngine.PlayerPrefs.GetString("UserName", string.Empty);
        index++;//orderid;//底层创建一个新的

        string orderId = string.Empty;
        orderId = args.GetString(index++);

        string kind = string.Empty;
        kind = args.GetString(index++);

        CRoleObject roleObject = ObjectManager.mRole;
        if (roleObject != null)
        {
            int serverId = -1;
            roleObject.mDataObject.QueryPropInt("ServerID", ref serverId);

            int accountId = -1;
            roleObject.mDataObject.QueryPropInt("AccountID", ref accountId);

            string productid = string.Empty;
            PaymentConfigData info = GetPaymentDataById(payId);
            if (info != null)
            {
                productid = info.ProductID;

                // The result goes to OnPayCompleteHander, which only logs the json.
                iosPay.U3D_requestToPayForProduct(productid, serverId.ToString(), pid, accountId.ToString(), string.Empty, OnPayCompleteHander);
            }
            else
                LogSystem.LogWarning("PayLogicForiPhone::OnRecivePayment info is null.");
        }

    }

    private void OnPayCompleteHander(string json)
    {
        //支付成功不必做操作
        LogSystem.LogWarning("PayLogicForiPhone::OnPayCompleteHander  json = ", json);
    }
}

/// <summary>
/// Holds the single payment logic instance that the game uses.
/// </summary>
public class PaymentManager
{
    private static PayLogicBase mInstace = null;

    public static PayLogicBase Platform
    {
        get
        {
            // The first access creates the Android logic, and every later access returns that same
            // object whatever the platform.
            if (mInstace == null)
            {
                mInstace = new PayLogicForAndroid();
            }
            return mInstace;

        }
    }
}
