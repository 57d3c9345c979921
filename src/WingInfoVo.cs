/// <summary>
/// Wing config record extended with activation and level state; the constructor copies the base
/// config fields and marks the wing not activated.
/// </summary>
public class WingInfoVo : WingConfigInfo
{
	public bool isActivated;

	public int starLevel;

	public int strenLevel;

	/// <summary>
	/// starLevel and strenLevel are not set here and stay 0.
	/// </summary>
	public WingInfoVo(WingConfigInfo baseInfo)
	{
		configID = baseInfo.configID;
		wingName = baseInfo.wingName;
		patchID = baseInfo.patchID;
		patckNum = baseInfo.patckNum;
		defaultStar = baseInfo.defaultStar;
		maxStarLevel = baseInfo.maxStarLevel;
		strenMaxLevel = baseInfo.strenMaxLevel;
		model = baseInfo.model;
		JobLimit = baseInfo.JobLimit;
		SkillID = baseInfo.SkillID;
		skillDesID = baseInfo.skillDesID;
		isActivated = false;
	}
}
