/// <summary>
/// Plain record holding a gem id, its upgrade id, amount and money.
/// </summary>
public class GemUpInfo
{
	public string gemId;

	public string upGemId;

	public int upAmount;

	public int upMoney;

	public int iGemType;
}
