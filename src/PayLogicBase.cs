/*
 * Base for platform payment logic. It loads VIP gift, recharge rule and shop item tables from one
 * XML string and answers lookups over them by index, id or type. It also handles two server custom
 * messages. Regist hooks messages 1901 and 211 to their handlers, and UnRegist removes the same
 * pair. A dynamic purchase starts in PayActivity, which stores the product strings and sends a
 * request; when message 211 arrives with sub-protocol 3, those stored strings go to PayImmediacy,
 * and any other sub-protocol shows a prompt.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 类名和文件名对应, 一定要对应, 不然加载配置会出现错误
/// </summary>
public abstract class PayLogicBase
{
	// 1-充值流水文件; 4-充值卡领取成功的命令; 6-获取idfa
	protected enum S_C_PAY
	{
		SC_PAY_PAYMENT_SERIAL = 1, //1-充值流水文件
		SC_BUY_CARD_SUCCEED = 4, //4-充值卡领取成功的命令
		/// <summary>
		/// On value 6, OnRecivePayProduct answers with sub-command 8 carrying the channel id, the
		/// idfa and the platform.
		/// </summary>
		SC_PAY_GET_IDFA = 6,
	}

	// id
	protected string mProductID;

	// 商品id
	protected string mPayID;

	// 产品名称
	protected string mProductName;

	// vip礼包信息
	protected List<VipItemInfo> vipGiftInfos = new List<VipItemInfo>();
	// 充值的东东
	protected List<PaymentConfigData> ruleInfos = new List<PaymentConfigData>();
	// 商城的东东. 每个参数意义需要参考shopconf.xml
	protected List<ShopItemInfo> shopItems = new List<ShopItemInfo>();



	/// <summary>
	/// Empty hook for subclasses; the base class fetches no products.
	/// </summary>
	public virtual void GetProducts()
	{

	}

	// 销毁
	public virtual void Destroy()
	{

	}

	/// <summary>
	/// Both handlers read their sub-protocol from position 2 of the received list.
	/// </summary>
	public void Regist()
	{
		CustomSystem.RegistCustomCallback(1901, OnRecivePayProduct);
		CustomSystem.RegistCustomCallback(211, OnReciveAllowPay);
	}

	/// <summary>
	/// Passes the same handler methods as Regist, so the registrations made there are the ones
	/// removed.
	/// </summary>
	public void UnRegist()
	{
		CustomSystem.UnRegistCustomCallback(1901, OnRecivePayProduct);
		CustomSystem.UnRegistCustomCallback(211, OnReciveAllowPay);
	}

    public virtual void InitSdk()
    {
    }

	/// <summary>
	/// Appends to the three lists without clearing them, so loading the same XML twice lists every
	/// entry twice, and the by-id lookups then return the first copy. Each table comes from the
	/// Property nodes under its own section. Integer fields go through UtilTools.IntParse, and all
	/// other fields stay as raw attribute strings.
	/// </summary>
	public virtual void InitData(string xmlStr)
	{
		XMLParser par = new XMLParser();

		XMLNode rootNode = par.Parse(xmlStr);

		//vip礼包信息
		XMLNodeList tempVipProperties = rootNode.GetNodeList("Object>0>Shop_Item_Package>0>Property");
		foreach (XMLNode property in tempVipProperties)
		{
			// VIP entries get an integer ID, which GetVipGiftInfoById compares against a VIP
			// level.
			VipItemInfo newInfo = new VipItemInfo();
			//	0-17
			newInfo.ID = UtilTools.IntParse(property.GetValue("@ID"));
			//	VIP0-17
			newInfo.Name = property.GetValue("@Name");
			//	指向商城道具表中对应的id 
			newInfo.ItemConfigID = property.GetValue("@ItemConfigID");
			//	原价 
			newInfo.OriginalPrice = property.GetValue("@OriginalPrice");
			//	售价
			newInfo.Price = property.GetValue("@Price");
			vipGiftInfos.Add(newInfo);
		}

		//充值的东东
		tempVipProperties = rootNode.GetNodeList("Object>0>Pay_rule>0>Property");
		foreach (XMLNode property in tempVipProperties)
		{
			// Payment IDs stay strings; GetPaymentDataById compares them with ==, which on strings
			// compares contents.
			PaymentConfigData newInfo = new PaymentConfigData();
			//	10000-10005
			newInfo.ID = property.GetValue("@ID");
			//	20块代金券
			newInfo.Name = property.GetValue("@Name");
			//	是否为调试 0-否, 1-是
			newInfo.IsDebug = UtilTools.IntParse(property.GetValue("@IsDebug"));
			//	兑换比例
			newInfo.ExChangeRate = UtilTools.IntParse(property.GetValue("@ExChangeRate"));
			//	充值赠送
			newInfo.Gift = property.GetValue("@Gift");
			//	产品ID
			newInfo.ProductID = property.GetValue("@ProductID");
			//	枚举-充值类型
			newInfo.PayType = UtilTools.IntParse(property.GetValue("@PayType"));
			//	金额
			newInfo.MoneyCost = property.GetValue("@MoneyCost");
			//	显示的价格
			newInfo.ShowPrice = property.GetValue("@ShowPrice");
			//	充值节日赠送
			newInfo.GiftReward = property.GetValue("@GiftReward");
			//	首充奖励
			newInfo.FirstReward = property.GetValue("@FirstReward");
			//	兑换
			newInfo.Exchange = property.GetValue("@Exchange");

			ruleInfos.Add(newInfo);
		}

		//商城的东东
		tempVipProperties = rootNode.GetNodeList("Object>0>Shop_Item>0>Property");
		foreach (XMLNode property in tempVipProperties)
		{
			// Several attributes land in fields with other names: Type goes to ItemType, ItemType
			// to TypeFlag, PriceRule to Rule, GuildRebate to isUnion and SubType to ItemSubType.
			ShopItemInfo newInfo = new ShopItemInfo();
			//	1-2006 Tip序号 需要配同一套
			newInfo.ID = property.GetValue("@ID");
			//	道具名称
			newInfo.Name = property.GetValue("@Name");
			//	SellType  道具类型
			newInfo.ItemType = UtilTools.IntParse(property.GetValue("@Type"));
			//	道具类型
			newInfo.ConfigID = property.GetValue("@ConfigID");
			//	出现在 快捷购买栏
			newInfo.IsRecommend = UtilTools.IntParse(property.GetValue("@IsRecommend"));
			//	价格规则
			newInfo.Rule = property.GetValue("@PriceRule");
			//	道具标签
			newInfo.TypeFlag = UtilTools.IntParse(property.GetValue("@ItemType"));
			//	vip购买次数 有多种key
			newInfo.CanBuyNumVipKey = property.GetValue("@CanBuyNumVipKey");
			//	对应战盟
			newInfo.isUnion = UtilTools.IntParse(property.GetValue("@GuildRebate"));
			//	二级分类
			newInfo.ItemSubType = UtilTools.IntParse(property.GetValue("@SubType"));

			shopItems.Add(newInfo);
		}
	}

	public int GetVipItemCount
	{
		get { return vipGiftInfos == null ? 0 : vipGiftInfos.Count; }
	}

	public VipItemInfo GetVipItemAt(int index)
	{
		// Only indexes 0 to Count-1 return an entry: with 3 entries, index 3 or -1 gives null
		// instead of throwing.
		if (vipGiftInfos.Count > index && index > -1)
			return vipGiftInfos[index];
		return null;
	}

	public int GetShopItemCount
	{
		get { return shopItems == null ? 0 : shopItems.Count; }
	}

	public ShopItemInfo GetShopItemAt(int index)
	{
		if (shopItems.Count > index && index > -1)
			return shopItems[index];
		return null;
	}

	public int GetPaymentCount
	{
		get { return ruleInfos == null ? 0 : ruleInfos.Count; }
	}

	public PaymentConfigData GetPaymentDataAt(int index)
	{
		if (ruleInfos.Count > index && index > -1)
			return ruleInfos[index];
		return null;
	}

	/// <summary>
	/// Linear scan that returns the first matching entry, or null when no entry has that ID.
	/// </summary>
	public PaymentConfigData GetPaymentDataById(string id)
	{
		for (int i = 0; i < ruleInfos.Count; i++)
		{
			PaymentConfigData info = ruleInfos[i];
			if (info.ID == id)
				return info;
		}
		return null;
	}

	public VipItemInfo GetVipGiftInfoById(int vipLevel)
	{
		VipItemInfo data = null;
		for (int i = 0; i < vipGiftInfos.Count; i++)
		{
			data = vipGiftInfos[i];
			if (data.ID == vipLevel)
				return data;
		}

		return null;
	}

	/// <summary>
	/// Always returns a new list, empty when nothing matches, so callers may change it without
	/// touching shopItems.
	/// </summary>
	public List<ShopItemInfo> GetShopItemByType(int type)
	{
		List<ShopItemInfo> datas = new List<ShopItemInfo>();
		for (int i = 0; i < shopItems.Count; i++)
		{
			ShopItemInfo info = shopItems[i];
			if (info != null && info.ItemType == type)
				datas.Add(info);
		}
		return datas;
	}

	public List<PaymentConfigData> GetPaymentDataByPayType(int payType)
	{
		List<PaymentConfigData> datas = new List<PaymentConfigData>();
		for (int i = 0; i < ruleInfos.Count; i++)
		{
			PaymentConfigData info = ruleInfos[i];

			if (info.PayType == payType)
				datas.Add(info);
		}
		return datas;
	}

	// 动态领取
	public virtual void PayActivity(PaySubType payType, int activityId, string ProductID, string pay_Id, string productName, int itemId)
	{
		// Stores the product strings before sending, because OnReciveAllowPay later restarts the
		// purchase from these fields.
		mProductID = ProductID;
		mPayID = pay_Id;
		mProductName = productName;

		// The request carries only the pay type, activity id and item id; the product strings stay
		// on the client.
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_PAY, (int)payType, activityId, itemId);
	}

	// 充值购买
	public virtual void PayImmediacy(string ProductID, string pay_Id, string productName)
	{
		mProductID = ProductID;
		mPayID = pay_Id;
		mProductName = productName;
	}

	protected virtual void OnRecivePayProduct(SysUtils.VarList args)
	{
		// Positions 0 and 1 are skipped. Position 2 holds the sub-protocol, and the index after it
		// is passed on, so OnRecivePayment starts reading at position 3.
		int index = 2;
		int procotol = args.GetInt(index++);

		// Sub-protocol 1 goes to OnRecivePayment, and 6 sends the idfa reply. Value 4 and any
		// other value are ignored here.
		if (procotol == (int)S_C_PAY.SC_PAY_PAYMENT_SERIAL)
		{
			OnRecivePayment(args, index);
		}
		else if (procotol == (int)S_C_PAY.SC_PAY_GET_IDFA)
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PAY, 8, Config.cid, Config.idfa, PlatformInfo.GetCurPlatform());
	}

	/// <summary>
	/// Empty in the base class; overrides receive the list and the index of its first unread entry.
	/// </summary>
	protected virtual void OnRecivePayment(SysUtils.VarList args, int index)
	{

	}

	protected virtual void OnReciveAllowPay(SysUtils.VarList args)
	{
		int offset = 2;
		int procotol = args.GetInt(offset++);
        // Value 3 repeats the purchase with the product strings saved by PayActivity or by an
        // earlier PayImmediacy call.
        if (procotol == 3) // 通知开始动态服务器的领取
		{
			int actId = args.GetInt(offset++);
			PayImmediacy(mProductID, mPayID, mProductName);
		}
		else // 提示现在是禁止动态服务器进行领取资源
		{
			// Opens SystemText only when it is not already shown, so the prompt joins the existing
			// view instead of opening a second one.
			if (!GUIManager.HasView<SystemText>())
				GUIManager.ShowView<SystemText>();

			GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
		}
	}

	protected virtual void OnCallSystemText(IView view, params object[] args)
	{
		// The prompt comes from a pool, so top, content and style are all set on every call.
		PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
		prompt.top = false;
		prompt.content = TextManager.GetUIString("UIpay000031");
		prompt.style = PromptType.Style.OK;
		SystemText viewSystemText = view as SystemText;
		if (viewSystemText != null)
			viewSystemText.AddText(prompt);
	}
}
