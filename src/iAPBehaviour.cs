/*
 * Bridges App Store purchases between the game and native iOS code. InitIAPBehaviour passes the
 * callback name to U3DAppStorePayInit and then collects the product IDs from the payment config.
 * Native replies arrive as delimited strings. Message_ProductsInfo parses product records and
 * hands them to DelegateProxy.OnSetPayCallback. Message_VerifyTransaction parses a purchase and
 * passes it to DelegateProxy.OnVerifyTransCallback. Message_SaveIAPinfo combines stored player
 * prefs with the purchase and sends the comma-joined line to U3D_SaveIAPModeltoFile.
 * TransactionInfo is a plain holder for one purchase's fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.Runtime.InteropServices;//DLLImport

public class IAPBehaviour : MonoBehaviour {
	
	[DllImport ("__Internal")]
	public static extern void U3D_SaveIAPModeltoFile(string iapInfo);
	
	[DllImport ("__Internal")]
	public static extern void U3DAppStorePayInit (string gameName);

	[DllImport ("__Internal")]
	public static extern void U3D_getProductsInfo(string pids);

	[DllImport ("__Internal")]
	public static extern void U3D_PurchasedTransaction(string pid);

	[DllImport ("__Internal")]
	public static extern void U3D_InitAppStoreUserInfo(string userInfo);
	
	[DllImport ("__Internal")]
	public static extern void U3D_RemoveVerifyReceipt(string receipt);

	public void InitIAPBehaviour(string callBack, List<PaymentConfigData> list)
	{
        U3DAppStorePayInit(callBack);

        List<string> pids = new List<string>();
        foreach(var pc in list)
        {
            pids.Add(pc.ProductID);
        }
        GetProductsInfo(pids);
	}

    public void U3DPurchasedTransaction(string pid)
    {
    }

    void GetProductsInfo(List<string> pids)
    {
        // IDs are joined with ';' and the trailing separator is removed, so ["a","b"] yields
        // "a;b". An empty list leaves the builder empty.
        StringBuilder sb = new StringBuilder();
        foreach (string pid in pids)
        {
            sb.Append(pid);
            sb.Append(';');
        }
        if (sb.Length > 0)
        {
            sb.Remove(sb.Length-1, 1);
        }
    }
	
	public void InitAppStoreUserInfo(string userInfo)
	{
	}
	
	
	public void RemoveVerifyReceipt(string receipt)
	{
	}

	
	public void Message_ProductsInfo(string pInfos)
	{
		// Records are split on '#' and fields on '&'. Empty entries are dropped, so an empty field
		// shifts every later field one position to the left.
		string[] temp = pInfos.Split(new char[]{'#'},StringSplitOptions.RemoveEmptyEntries);
		List<IAPProductInfo> list = new List<IAPProductInfo>();
		foreach(string infos in temp)
		{
			string[] ss = infos.Split(new char[]{'&'},StringSplitOptions.RemoveEmptyEntries);
			// Records with fewer than six fields are skipped silently. The constructor takes the
			// fields in the order 1st, 3rd, 4th, 2nd, 5th, 6th.
			if(ss.Length >= 6)
			{
				list.Add(new IAPProductInfo(ss[0], ss[2], ss[3], ss[1], ss[4], ss[5]));
			}
		}
		DelegateProxy.OnSetPayCallback(list);
	}

	void Message_Req_Error(string error)
	{
	}
	
	void Message_VerifyTransaction(string rawStr)
	{
		// Fields are separated by the literal "[divi]". The first two are parsed as integers, and
		// int.Parse throws on non-numeric text.
		string[] TransInfo = rawStr.Split (new string[]{"[divi]"}, StringSplitOptions.RemoveEmptyEntries);
		int amount = int.Parse (TransInfo [0]);
		int num = int.Parse (TransInfo [1]);
		string pid = TransInfo [2];
		string transactionData = TransInfo [3];
		string transactionIdentifier = TransInfo [4];
		string temp1 = string.Empty;
		string temp2 = string.Empty;
		string temp3 = string.Empty;
		string temp4 = string.Empty;
		// With exactly five fields, the four extra values stay empty strings.
		if (TransInfo.Length > 5 && TransInfo.Length <= 9) 
		{
			temp1 = TransInfo [5];
			temp2 = TransInfo [6];
			temp3 = TransInfo [7];
			temp4 = TransInfo [8];
		}

		// One trailing newline is stripped from the transaction data, so "abc\n" becomes "abc".
		if (transactionData.Length > 0 && transactionData [transactionData.Length - 1] == '\n') {
			transactionData = transactionData.Substring (0, transactionData.Length - 1);
			num--;
		}
		DelegateProxy.OnVerifyTransCallback (pid, amount, transactionData, transactionIdentifier, temp1, temp2, temp3, temp4);
	}
	
	void Message_SaveIAPinfo(string rawStr)
	{
		string[] TransInfo = rawStr.Split (new string[]{"[divi]"}, StringSplitOptions.RemoveEmptyEntries);
		int amount = int.Parse (TransInfo [0]);
		string pid = TransInfo [1];
		string transactionData = TransInfo [2];
		string transactionIdentifier = TransInfo [3];
		string userName = string.Empty, servicename = string.Empty, serverid = string.Empty, passwd = string.Empty, playerName = string.Empty;
		// Values are filled by reference in the order user, password, server id, service name,
		// player. The join below puts service name before server id.
		Config.GetPlayerPrefs (ref userName, ref passwd, ref serverid, ref servicename, ref playerName);
		string iapInfo = GetIapInfo (userName, passwd, servicename, serverid, transactionIdentifier, pid, amount.ToString (), transactionData, playerName);
		U3D_SaveIAPModeltoFile (iapInfo);
	}
	
	void OnfacebookInviteFriendCallback(string result)
	{
		SnailPluginsUtils.getInstance.CallInviteFriendCallBack(result);
	}
	
	void OnSnailFbSharePicResponseNotification(string result)
	{
	}

	string GetIapInfo(params string[] args)
	{
		string info = string.Empty;
		// Joins the arguments with commas and leaves no trailing comma, so ("u","p","5") gives
		// "u,p,5". Calling it with no arguments gives an empty string.
		for (int i = 0; i < args.Length; i++) {
			if (i == args.Length - 1) 
			{
				info += args[i];
			}
			else
			{
				info += args[i] + ",";
			}
		}
		return info;
	}

	void HandleVerifyTransaction(string pid, int amount, string transactionData, string transactionIdentifier)
	{
	}
}
	
public class TransactionInfo {
	public string pid;
	public int amount;
	public float price;
	public string transactionData;
	public string longString;
	public string transactionIdentifier;
	public TransactionInfo(string _pid, int _amount, float _price, string _transactionData, string _longString, string _transactionIdentifier){
		this.pid = _pid;
		this.amount = _amount;
		this.price = _price;
		this.transactionData = _transactionData;
		this.longString = _longString;
		this.transactionIdentifier = _transactionIdentifier;
	}
}
