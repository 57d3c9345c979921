using System;

[Serializable]
public class League_conditionDataVo : IConfigCompare
{
	/// <summary>
	/// 比赛类型 1为联盟对战  2为个人对战
	/// </summary>
	public int Matchtype;
	public int GuildLv;
	public int PlayerLv;
	/// <summary>
	/// 报名花费
	/// </summary>
	public int Cost;
	
	public League_conditionDataVo()
	{
	}
	
	/// <summary>
	/// Keyed by match type, so there is at most one condition row for each type.
	/// </summary>
	public bool ConfigCompare (object obj)
    {
        League_conditionDataVo vo = obj as League_conditionDataVo;
        if (vo != null && vo.Matchtype.Equals(Matchtype))
        {
            return true;
        }
        return false;
	}
	
	/// <summary>
	/// LeagueWar联盟对战
	/// PersonWar 个人对战
	/// </summary>
	public enum MatchType
	{
		LeagueWar = 1,
		/// <summary>
		/// Takes the value 2 implicitly, matching Matchtype 2 for personal battles.
		/// </summary>
		PersonWar,
	}
}
