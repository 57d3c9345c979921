/// <summary>
/// Payment callback codes valued 0 to 6 by position, so member order matters.
/// </summary>
public enum PayShopCallBack
{
	SC_PAY_RESPOND_ORDER,
	SC_PAY_PAYMENT_SERIAL,
	SC_PAY_TENCENT_BALANCE,
	SC_PAY_FRIST_BUY,
	SC_BUY_CARD_SUCCEED,
	SC_PAY_CAN_PAY_ITEM,
	SC_PAY_GET_IDFA
}
