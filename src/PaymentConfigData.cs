using System;

/// <summary>
/// One recharge item of the pay rules (PayLogicBase, ShopDataManager): its product, price and
/// the rewards that come with it.
/// </summary>
[Serializable]
public class PaymentConfigData
{
    public string ID = string.Empty;            // 10000-10005
    public string Name = string.Empty;          // 名称
    public string ProductID = string.Empty;     // 产品ID
    public int PayType;                         // 充值类型
    public int IsDebug;                         // 是否为调试 0-否, 1-是
    public int ExChangeRate;                    // 兑换比例
    public string MoneyCost = string.Empty;     // 金额
    public string ShowPrice = string.Empty;     // 显示的价格
    public string MoneySymbol = string.Empty;   // 货币符号
    public string IntPrice = string.Empty;      // 整数价格
    public string Gift = string.Empty;          // 充值赠送
    public string GiftReward = string.Empty;    // 充值节日赠送
    public string FirstReward = string.Empty;   // 首充奖励
    public string Exchange = string.Empty;      // 兑换
    public int IsBuy;                           // 已购买 1
}
