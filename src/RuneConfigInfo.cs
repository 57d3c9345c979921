/// <summary>
/// Plain data record extending ItemInfo with public slot, suit, job-limit, experience, cost,
/// sell-price, flag and package fields.
/// </summary>
public class RuneConfigInfo : ItemInfo
{
	public string itemID;

	public int addPackage;

	public int suitType;

	public int pos;

	public int jobLimit;

	public int addExp;

	public int capitalType;

	public int capitalNum;

	public int sellPrice;

	public bool isExp;

	public bool isRunePiece;

	public string decompose;

	public string BaptiseBasePackage;
}
