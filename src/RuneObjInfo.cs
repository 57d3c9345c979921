/// <summary>
/// Pack entry for a rune, filled either from a config record or by looking one up by ID and
/// quality. Both paths copy the same fields and derive itemId from strID, and QualityRuneID caches
/// a key made from itemId and quality.
/// </summary>
public class RuneObjInfo : PackItemInfo
{
	public int pos;

	public int battleAbility;

	public int rumingBasePackageId;

	public int viewObjIndex = -1;

	public int rumingQuality;

	private string qualityRuneID = string.Empty;

	public RuneObjInfo()
	{
	}
	
	public RuneObjInfo(RuneConfigInfo runeConfig)
	{
		// itemId is strID without its last character, so strID needs at least one character or
		// Substring throws.
		itemId = runeConfig.strID.Substring(0, runeConfig.strID.Length - 1);
		iconPath = UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.IconItemPath,
			runeConfig.strPhoto
		});
		quality = runeConfig.iColorLevel;
		itemType = "Fuwen";
		addPackage = runeConfig.addPackage;
	}
	
	public RuneObjInfo(string runeID, int quality)
	{
		// When no config matches, every field keeps its default value.
		RuneConfigInfo runeConfigByID = WingConfigManager.GetRuneConfigByID(runeID, quality);
		if (runeConfigByID != null)
		{
			itemId = runeConfigByID.strID.Substring(0, runeConfigByID.strID.Length - 1);
			this.quality = runeConfigByID.iColorLevel;
			itemType = "Fuwen";
			addPackage = runeConfigByID.addPackage;
			iconPath = UtilTools.StringBuilder(new object[]
			{
				ResourceDefine.IconItemPath,
				runeConfigByID.strPhoto
			});
		}
	}
	
	public string QualityRuneID
	{
		get
		{
			// The key is built once, on first read, from itemId followed by quality; later changes
			// to either field do not update it.
			if (string.IsNullOrEmpty(qualityRuneID))
			{
				qualityRuneID = UtilTools.StringBuilder(new object[]
				{
					itemId,
					quality
				});
			}
			return qualityRuneID;
		}
	}
}
