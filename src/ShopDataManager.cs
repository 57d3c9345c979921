/*
 * Builds the shop and payment tables from XML text held in Config and connects them to the App
 * Store plugin. Init reads each Object node's Shop_Item_Package, Pay_rule and Shop_Item sections
 * into string dictionaries, then LoadShopPayRule turns the pay rules into PaymentConfigData keyed
 * by ID and, on App Store builds, hands them to the plugin. When the plugin reports store prices,
 * ChangePaymentConfigList writes them into matching entries, sets Is_GetShopList and runs the
 * calls queued in UDelegate. Verification callbacks forward purchase data as custom pay messages.
 */
using ZenvaLor.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopDataManager
{
    //请求商城数据
    public static UserDelegate UDelegate = new UserDelegate();

    //请求商城数据是否正常
    static public bool Is_GetShopList = false;


    //获取VIP User Data列表
    public static List<Dictionary<string, string>> mVipProductList = new List<Dictionary<string, string>>();

    //获取Shop User Data列表
    public static List<Dictionary<string, string>> mShopProductList = new List<Dictionary<string, string>>();

    //获取商品列表
    public static List<Dictionary<string, string>> mPayRuleList = new List<Dictionary<string, string>>();

    /// <summary>
    /// Keyed by the pay rule's ID column; filled by LoadShopPayRule and AddPaymentConfigData, read
    /// by the lookups and price updates below, and emptied by Init.
    /// </summary>
    public static Dictionary<string, PaymentConfigData> paymentConfigDict = new Dictionary<string, PaymentConfigData>();

    //------------------------------------------------------------------------
    public static void Init(Action completeCallback)
    {
        // Queued calls from an earlier load are dropped and every table is emptied, so a second
        // Init does not stack rows; Is_GetShopList is not reset here.
        UDelegate.ClearCalls();
        mVipProductList.Clear();
        mShopProductList.Clear();
        mPayRuleList.Clear();
        paymentConfigDict.Clear();
        string strXMl = Config.mstrShopData;
        

        // Anything before the first '<' is cut off so the parser starts at the root element.
        // IndexOf returns -1 when there is no '<'; then nothing is loaded and the callback still runs.
        int index = strXMl.IndexOf('<');
        if (index < 0)
        {
            LogSystem.LogWarning("EquipStrengthenConfiger::ShopDataManager data Error!!");
            if (completeCallback != null)
            {
                completeCallback();
            }
            return;
        }
        strXMl = strXMl.Substring(index);
        strXMl.Trim();
        //---------------
        XMLParser parser = new XMLParser();
        XMLNode rootNode = parser.Parse(strXMl);

        //大分类---------#####
        XMLNodeList objNodeList = (XMLNodeList)rootNode["Object"];
        // With no Object children nothing is loaded, and the callback still fires as on the
        // success path.
        if (objNodeList == null)
        {
            LogSystem.LogWarning("EquipStrengthenConfiger::ShopDataManager data Error!!");
            if (completeCallback != null)
            {
                completeCallback();
            }
            return;
        }
        //--大分类！！
        for (int i = 0; i < objNodeList.Count; ++i)
        {
            // One Object node can hold all three sections; each is looked up separately on the
            // same node.
            XMLNode pObjectNode = objNodeList[i] as XMLNode;


            //VIP专用----------
            XMLNodeList shopNodeList = pObjectNode.GetNodeList("Shop_Item_Package");
            if (shopNodeList != null)
            {
                for (int j = 0; j < shopNodeList.Count; ++j)
                {
                    XMLNode pShopNode = shopNodeList[j] as XMLNode;
                    XMLNodeList proNodeList = pShopNode.GetNodeList("Property");
                    if (proNodeList != null)
                    {
                        for (int k = 0; k < proNodeList.Count; ++k)
                        {
                            XMLNode pNode = proNodeList[k] as XMLNode;


                            #region
                            // Each Property node becomes one dictionary holding only entries whose
                            // key starts with '@', with the '@' removed and null values skipped;
                            // e.g. @ID="5" and @Name="x" give {ID: "5", Name: "x"}.
                            Dictionary<string, string> pList = new Dictionary<string, string>();

                            foreach (DictionaryEntry p in pNode)
                            {
                                if (p.Value == null)
                                {
                                    continue;
                                }
                                //取消TransData.“@”
                                string key = p.Key as string;
                                if (key[0] != '@')
                                {
                                    continue;
                                }
                                key = key.Substring(1);

                                // A repeated key keeps its last value.
                                if (!pList.ContainsKey(key))
                                {
                                    pList.Add(key, (string)p.Value);
                                }
                                else
                                {
                                    pList[key] = (string)p.Value;
                                }
                            }

                            // Rows are appended in document order across all Object nodes, so list
                            // indexes follow the XML.
                            mVipProductList.Add(pList);
                            #endregion

                        }
                    }
                }
            }

            //-------------------------------------商品表------
            XMLNode payRuleNode = objNodeList[i] as XMLNode;
            XMLNodeList payRuleNodeList = payRuleNode.GetNodeList("Pay_rule");
            if (payRuleNodeList != null)
            {
                for (int j = 0; j < payRuleNodeList.Count; ++j)
                {
                    XMLNode pRuleNode = payRuleNodeList[j] as XMLNode;
                    XMLNodeList proNodeList = pRuleNode.GetNodeList("Property");

                    if (proNodeList != null)
                    {
                        for (int k = 0; k < proNodeList.Count; ++k)
                        {
                            XMLNode pNode = proNodeList[k] as XMLNode;

                            #region
                            // Same '@' filtering as the VIP section; these rows are what
                            // LoadShopPayRule reads.
                            Dictionary<string, string> pList = new Dictionary<string, string>();

                            foreach (DictionaryEntry p in pNode)
                            {
                                if (p.Value == null)
                                {
                                    continue;
                                }
                                //取消TransData.“@”
                                string key = p.Key as string;
                                if (key[0] != '@')
                                {
                                    continue;
                                }
                                key = key.Substring(1);

                                if (!pList.ContainsKey(key))
                                {
                                    pList.Add(key, (string)p.Value);
                                }
                                else
                                {
                                    pList.Add(key, (string)p.Value);
                                }
                            }

                            mPayRuleList.Add(pList);
                            #endregion

                        }
                    }
                }
            }
            //-----------------商店专用--------
            XMLNode shopItemNode = objNodeList[i] as XMLNode;
            XMLNodeList shopItemNodeList = shopItemNode.GetNodeList("Shop_Item");
            if (shopItemNodeList != null)
            {
                for (int j = 0; j < shopItemNodeList.Count; ++j)
                {
                    XMLNode pShopItemNode = shopItemNodeList[j] as XMLNode;
                    XMLNodeList proNodeList = pShopItemNode.GetNodeList("Property");
                    if (proNodeList != null)
                    {
                        for (int k = 0; k < proNodeList.Count; ++k)
                        {
                            XMLNode pNode = proNodeList[k] as XMLNode;
                            #region
                            // Same filtering again; rows go to mShopProductList.
                            Dictionary<string, string> pList = new Dictionary<string, string>();

                            foreach (DictionaryEntry p in pNode)
                            {
                                if (p.Value == null)
                                {
                                    continue;
                                }
                                //取消TransData.“@”
                                string key = p.Key as string;
                                if (key[0] != '@')
                                {
                                    continue;
                                }
                                key = key.Substring(1);

                                if (!pList.ContainsKey(key))
                                {
                                    pList.Add(key, (string)p.Value);
                                }
                                else
                                {
                                    pList[key] = (string)p.Value;
                                }
                            }
                            mShopProductList.Add(pList);
                            #endregion

                        }
                    }
                }
            }
        }

        // Runs only after every section is read, so paymentConfigDict covers all Pay_rule rows.
        LoadShopPayRule();
        if (completeCallback != null)
        {
            completeCallback();
        }
    }
    //------------------------App
    static void LoadShopPayRule()
    {
        // With no pay rules the plugin is not initialised either.
        if (mPayRuleList.Count < 1) return;
        for (int i = 0; i < mPayRuleList.Count; i++)
        {
            PaymentConfigData pcData = new PaymentConfigData();
            Dictionary<string, string> data = mPayRuleList[i];
            if (data.ContainsKey("PayType"))
            {
                // Rows without PayType, or whose value parses below zero, are skipped entirely and
                // never reach paymentConfigDict or the plugin.
                int iPayType = UtilTools.IntParse(data["PayType"]);
                if (iPayType >= 0)
                {
                    pcData.PayType = iPayType;

                    if (data.ContainsKey("ID")) pcData.ID = data["ID"];
                    if (data.ContainsKey("Name")) pcData.Name = data["Name"];
                    if (data.ContainsKey("ProductID")) pcData.ProductID = data["ProductID"];
                    if (data.ContainsKey("MoneyCost")) pcData.MoneyCost = data["MoneyCost"];
                    if (data.ContainsKey("ShowPrice")) pcData.ShowPrice = data["ShowPrice"];
                    if (data.ContainsKey("GiftReward")) pcData.GiftReward = data["GiftReward"];
                    if (data.ContainsKey("FirstReward")) pcData.FirstReward = data["FirstReward"];
                    // Besides PayType, IsDebug is the only column converted to int; the rest stay
                    // strings.
                    if (data.ContainsKey("IsDebug")) pcData.IsDebug = UtilTools.IntParse(data["IsDebug"]);
                    if (data.ContainsKey("Exchange")) pcData.Exchange = data["Exchange"];
                    if (data.ContainsKey("IntPrice")) pcData.IntPrice = data["IntPrice"];

                    // A missing ID column leaves pcData.ID unset, and a repeated ID throws; Init
                    // clears the dictionary before reloading.
                    paymentConfigDict.Add(pcData.ID, pcData);

                }
            }
        }
        // Other builds keep the dictionary for lookups but never call the plugin.
        if (!Config.bAppStore)
        {
            LogSystem.LogWarning("not in AppStore" + Config.channelName);
            return;
        }
        RequestAppData();
    }
    //------App Init
    public static void RequestAppData()
    {
        // The plugin receives a separate list built in the dictionary's enumeration order.
        List<PaymentConfigData> list = new List<PaymentConfigData>();
        foreach (PaymentConfigData data in paymentConfigDict.Values)
        {
            list.Add(data);
        }
        DalradorPluginsUtils.getInstance.InitAppStorePay(list);
    }
    //-------------获取内购ID
    public static string GetAppProduceId(string id)
    {
        // Returns an empty string for an unknown ID or a stored null entry.
        PaymentConfigData pcData = null;
        if (paymentConfigDict.TryGetValue(id, out pcData) && pcData != null)
        {
            return pcData.ProductID;
        }
        return string.Empty;
    }
    public static void InitAppStorePay(string useraccount, string accountid, string username, string serverid, string gameid, string httpurl)
    {
        // accountid goes only into the plugin JSON, not into SavePlayerPrefs.
        Config.SavePlayerPrefs(useraccount, username, serverid, gameid, httpurl);
        // The six values reach the plugin as one JSON object string under these key names.
        LitJson.JsonData itemData = new LitJson.JsonData();
        itemData["useraccount"] = useraccount;
        itemData["accountid"] = accountid;
        itemData["username"] = username;
        itemData["serverid"] = serverid;
        itemData["gameid"] = gameid;
        itemData["httpurl"] = httpurl;
        DalradorPluginsUtils.getInstance.InitAppStoreUserInfo(itemData.ToJson());
    }
    //--初始化充值ID列表
    public static void AddPaymentConfigData(string str, PaymentConfigData data)
    {
        // The first entry for a key wins; later calls with the same key are ignored.
        if (paymentConfigDict != null && !paymentConfigDict.ContainsKey(str))
        {
            paymentConfigDict.Add(str, data);
        }
    }
    //--充值ID列表
    public static PaymentConfigData GetPaymentConfigData(string str)
    {
        // Returns null for an unknown key, so callers must check.
        if (paymentConfigDict != null && paymentConfigDict.ContainsKey(str))
        {

            return paymentConfigDict[str];
        }
        return null;
    }
    public static int GetPaymentConfigCount()
    {
        return paymentConfigDict.Keys.Count;
    }
    public static List<PaymentConfigData> GetPaymentConfigList()
    {
        // Returns a fresh list, so changing it leaves the dictionary alone; the PaymentConfigData
        // objects themselves are shared.
        return new List<PaymentConfigData>(paymentConfigDict.Values);
    }
    public static void ChangePaymentConfigList(List<IAPProductInfo> infoList)
    {
        // The flag is set before the queued calls run, so they see it as true; it is set even when
        // infoList is empty.
        Is_GetShopList = true;
        foreach (IAPProductInfo i in infoList)
        {
            // Each store product updates at most one entry; products with no matching ProductID
            // change nothing.
            SetPaymentConfigCount(i.PId, i.Price, i.PriceSymbol);
        }
        //--执行Calls--getshoplist
        UDelegate.ExecuteCalls();
    }
    //充值验证transation
    public static void OnVerifyTransCallback(string pid, int amount, string transactionData,
            string transactionIdentifier, string account, string rolename, string serverid, string accountid)
    {
        LogSystem.LogWarning("CLIENT_CUSTOMMSG_PAY CS_PAY_CHARGE_APPLE", pid, amount, transactionData, transactionIdentifier, account, rolename, serverid, accountid);
        // With no account only transactionData, transactionIdentifier, pid and
        // Config.mstrMacAddress are sent; otherwise account, the wide-string role name and the
        // numeric server and account IDs follow.
        if (string.IsNullOrEmpty(account))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PAY, 3, transactionData,
                     transactionIdentifier, pid, Config.mstrMacAddress);
        }
        else
        {
            // int.Parse throws when serverid or accountid is null or not an integer string, so
            // both must be numeric whenever account is set.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PAY, 3, transactionData,
                     transactionIdentifier, pid, Config.mstrMacAddress, account, WideString.ToWideString(rolename), int.Parse(serverid), int.Parse(accountid));
        }
    }
    //移除验证证书
    public static void RemoveVerifyReceipt(string receipt)
    {
        DalradorPluginsUtils.getInstance.RemoveVerifyReceipt(receipt);
    }

    /// <summary>
    /// Writes the store price and symbol into the first entry whose ProductID equals pid and stops;
    /// if two entries share a ProductID, only the first in enumeration order is updated.
    /// </summary>
    private static void SetPaymentConfigCount(string pid, string price, string symbol)
    {
        foreach (PaymentConfigData data in paymentConfigDict.Values)
        {
            if (data.ProductID == pid)
            {
                data.ShowPrice = price;
                data.MoneySymbol = symbol;
                LogSystem.LogWarning("=============================" + symbol);
                return;
            }
        }
    }
}
