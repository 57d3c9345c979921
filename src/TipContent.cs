/// <summary>
/// Holds an item id and one integer. When built from an AwardItem, equipment takes its quality and
/// other types take num.
/// </summary>
public class TipContent 
{
	public TipContent(string id,int val)
	{
		ItemId = id;
		value = val;
	}

	public TipContent()
	{
		
	}

	public TipContent(AwardItem item)
	{
		if(item.type == AwardItem.AwardType.Equip)
		{
			value = item.quality;
		}else
		{
			value = item.num;
		}
		ItemId = item.itemId;
	}

	public string ItemId;
	public int value;
}
