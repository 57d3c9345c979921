/*
 * Holds one rank award row: its rank and level bounds, a title and a nested AwardVo, ordered by
 * ID.
 */
using System;
using com.dorlemex.chosen.structs;

public class RankAwardVo : IComparable
{
	public int ID;

	public int lowerRank;

	public int upperRank;

	public int lowerLevel;

	public int upperLevel;

	public AwardVo awardVo;

	public string title;

	/// <summary>
	/// Orders by ascending ID. An argument that is not a RankAwardVo throws InvalidCastException,
	/// and a null argument throws when ID is read.
	/// </summary>
	public int CompareTo(object obj)
	{
		RankAwardVo rankAwardVo = (RankAwardVo)obj;
		if (rankAwardVo.ID > this.ID)
		{
			return -1;
		}
		if (rankAwardVo.ID < this.ID)
		{
			return 1;
		}
		return 0;
	}
}
