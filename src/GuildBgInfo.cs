/*
 * Plain data holders for guild cross-server displays: GuildBgInfo groups the widgets and
 * identifiers of one guild entry, and GuildInfoPrel carries one ranking row.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBgInfo{
	public UISprite BG;
	public UILabel GuildName;
	public List<UISprite> Bglines = new List<UISprite>();
	public List<GameObject> starsList = new List<GameObject>();
	public int iServerId;
	public string strGuildName;
	public UITexture textBoder;
	public UITexture texBadge;
	public UILabel lblServer;
}
public class GuildInfoPrel {
	public GuildInfoPrel(int rank,string name,string win,string loser,string kills,string score,int serverid)
	{
		iRank = rank;
		strName = name;
		iWinCount = win;
		iLoserCount = loser;
		iKills = kills;
		iScore = score;
		iServerId = serverid;
	}
	/// <summary>
	/// Rank-only form leaves the name and the win, loss, kill and score strings null and the server
	/// id 0.
	/// </summary>
	public GuildInfoPrel(int rank)
	{
		iRank = rank;
	}
	public 	int    iRank;

	public 	string strName;

	public 	string iWinCount;

	public 	string iLoserCount;

	public 	string iKills;

	public 	string iScore;

	public int  iServerId;
}
