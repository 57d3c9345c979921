using System;

[Serializable]
/// <summary>
/// 坐骑升星配置表
/// </summary>
public class RideStarInfo : IConfigCompare
{
    public string RideID;
    public int QualityLevel;//品级阶数
	public int StarLevel;//星级
	public string CostItemId;//道具ID
	public int CostItemCount;//升星消耗道具数量
	public string PackageName;//属性pkg

	/// <summary>
	/// RideID, QualityLevel and StarLevel are all compared when matching.
	/// </summary>
	public bool ConfigCompare(object obj)
	{
		var petRideInfo = obj as RideStarInfo;
		if (petRideInfo == null)
		{
			return false;
		}
		else
		{
			return this.RideID.Equals(petRideInfo.RideID)
				&& this.QualityLevel == petRideInfo.QualityLevel
				&& this.StarLevel == petRideInfo.StarLevel;
		}
	}
}
