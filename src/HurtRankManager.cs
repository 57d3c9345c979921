/*
 * Shows the damage ranking for the current scene. HurtRankManager receives the server message,
 * checks the subtype at index 2, and forwards the unchanged arguments to each subscriber of
 * OnHurtRankInfoChangeCallBack. HurtRankPanel subscribes in OnShow and unsubscribes in OnHide and
 * OnDestroy. It parses the local player's entry and the ranking list, then refills a UIGrid whose
 * item callback draws each HurtRanInfo in a color based on its rank. OnStart must run before any
 * message arrives, because the labels and grid are bound there. IViewComparer orders views by
 * Depth, with null views first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class HurtRankManager {

	#region 事件列表
	public static UserDelegate OnHurtRankInfoChangeCallBack = new UserDelegate();


	#endregion

	public static void Clear()
	{
		// ClearCalls drops every subscriber, including any panel that is still registered.
		if(OnHurtRankInfoChangeCallBack != null)
		{
			OnHurtRankInfoChangeCallBack.ClearCalls();
		}
	}

	public static void OnServerMsgCallBack(params object[] args)
	{
		if(args == null)
			return;
		// Only args[0] is read here, as a VarList, but subscribers receive the whole args array.
		SysUtils.VarList vary = (args[0] as SysUtils.VarList);
		if (vary == null)
			return;
		
		int nOffset = 2;
		int subtype = vary.GetInt(nOffset++);

		// Any other subtype is ignored.
		if(subtype == (int)S2C_HURTRANk_MSG.S2C_GROUP_HELPER_HARM_NOTICE)
		{
			//当前场景内的伤害排名

			if(OnHurtRankInfoChangeCallBack != null)
			{
				// Subscribers parse the same VarList again, starting at index 3.
				OnHurtRankInfoChangeCallBack.ExecuteCalls(args);
			}
		}
	}

	enum S2C_HURTRANk_MSG
	{
		S2C_GROUP_HELPER_HARM_NOTICE		= 0,
	}
}

public class HurtRanInfo
{
	public int mRank;

	public string mPlayerName;

	public long mHurt;
	public long mTotalHurt;

	/// <summary>
	/// Holds the percentage share of mTotalHurt, truncated to one decimal place.
	/// </summary>
	public float mRate;

	public HurtRanInfo()
	{
		mRank = 0;
		mPlayerName = string.Empty;
		mHurt = 0;
        mTotalHurt = 0;
		mRate = 0.0f;
	}
	public HurtRanInfo(int rank, string name, long hurt,long maxhurt)
	{
		mRank = rank;
		mPlayerName = name;
		mHurt = hurt;
        mTotalHurt = maxhurt;
        SetHurt();
	}
	
	public string GetCurrentHurt()
	{
		// Damage above 10,000 is scaled to ten-thousands (UI230113), or to hundred-millions
		// (UI230114) above 100,000,000, and truncated to one decimal. For example, 123,456 becomes
		// 12.3456, then 123, then 12.3 plus the unit; exactly 10,000 is printed unchanged.
		if(mHurt > 10000)
		{
			float hurt = 0.0f;
			string unit = string.Empty;
			if(mHurt > 100000000)
			{
				hurt = mHurt * 1.0f / 100000000;
				unit = "UI230114";
			}
			else
			{
				hurt = mHurt * 1.0f / 10000;
				unit = "UI230113";
			}
			hurt *= 10;
			return UtilTools.StringBuilder(((int)hurt) *1.0f /10, TextManager.GetUIString(unit));
		}
		else
		{
			return mHurt.ToString();

		}

	}

	public void SetHurt()
	{
		// A total of zero or less gives a rate of 0 instead of a division. For example, 1234 of
		// 5000 gives 0.2468, then 246.8, then 246, then 24.6.
		float rate = mTotalHurt > 0 ?mHurt * 1.0f / mTotalHurt * 1.0f : 0.0f;
		rate *= 1000;
		mRate = (int)rate *1.0f / 10;
	}
}

public class HurtRankPanel
{
    #region MemberVariables
    private GameObject Root;

    private UILabel myRankPoslab;

    private UILabel myRankNamelab;

    private UILabel myHurtlab;

    private UIGrid mrankgrid;

    /// <summary>
    /// Holds the local player's own entry, which is reused and overwritten by each message.
    /// </summary>
    private HurtRanInfo mRoleHurtRanInfo = new HurtRanInfo();

    #endregion

    #region Interface
    public HurtRankPanel(GameObject go)
    {
        Root = go;
    }
    public void OnStart()
    {
        myRankPoslab = IView.GetChild<UILabel>("myRank/mRank", Root);
        myRankNamelab = IView.GetChild<UILabel>("myRank/mName", Root);
        myHurtlab = IView.GetChild<UILabel>("myRank/mHurt", Root);

        mrankgrid = IView.GetChild<UIGrid>("UIScrollView/UIGrid", Root);
        // Each grid item is drawn by OnGridChange from its oData.
        mrankgrid.BindCustomCallBack(OnGridChange);

        mrankgrid.StartCustom();
    }

    public void OnShow()
    {
        OnRegisterMsg();
    }

    private void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        HurtRanInfo rankInfo = item.oData as HurtRanInfo;
        if (rankInfo == null)
        {
            return;
        }
        // Each item needs three labels in mScripts, in this order: rank, name and damage text.
        UILabel lab = item.mScripts[0] as UILabel;
        lab.text = SetRankColor(rankInfo.mRank, rankInfo.mRank.ToString());

        lab = item.mScripts[1] as UILabel;
        lab.text = SetRankColor(rankInfo.mRank, rankInfo.mPlayerName);

        lab = item.mScripts[2] as UILabel;
        lab.text = SetRankColor(rankInfo.mRank, UtilTools.StringBuilder(rankInfo.GetCurrentHurt(), "(", rankInfo.mRate, "%", ")"));
    }

    private string SetRankColor(int rank,string vaule)
    {
        // Ranks 1 to 4 get their own colors; every other rank, including 0, is white.
        if (rank > 0 && rank < 5)
        {
			switch (rank)
			{
				case 1:
					{
						return LabelTool.RedString(vaule);
					}
				case 2:
					{
						return LabelTool.YellowString(vaule);
					}
				case 3:
					{
						return LabelTool.PurpleString(vaule);
					}
				case 4:
					{
						return LabelTool.BlueString(vaule);
					}
			}
        }
        return LabelTool.WhiteString(vaule);
    }

    #region MessageHandler
    private void OnRegisterMsg()
    {
        HurtRankManager.OnHurtRankInfoChangeCallBack.AppendCalls(OnServerMsgCallBack);
    }

    private void OnUnRegisterMsg()
    {
        HurtRankManager.OnHurtRankInfoChangeCallBack.RemoveCalls(OnServerMsgCallBack);
    }

    public void OnServerMsgCallBack(params object[] args)
    {
        if (args == null)
        {
			return;
        }

		SysUtils.VarList vary = (args[0] as SysUtils.VarList);
		if (vary == null)
			return;
		
		// The payload starts at index 3: the own "rank-hurt" string, then the total damage used as
		// the denominator for every percentage, then a count followed by rank, name and damage for
		// each entry.
		int nOffset = 3;
		string selfRankInfo = vary.GetWideStr(nOffset++);

		long lHurt = vary.GetInt64(nOffset++);
        SetRoleHurtInfo(selfRankInfo, lHurt);

        int rankCount = vary.GetInt(nOffset++);
        List<object> lisInfo = new List<object>();
        string pname = string.Empty;
        int rank = 0;
        long hurt = 0;
        for(int i = 0; i < rankCount;i++)
        {
            rank = vary.GetInt(nOffset++);
            pname = vary.GetWideStr(nOffset++);
            hurt = vary.GetInt64(nOffset++);

            HurtRanInfo info = new HurtRanInfo(rank,pname,hurt,lHurt);
            lisInfo.Add(info);
        }

        // The grid's data is replaced, not merged.
        mrankgrid.ClearCustomData();
        mrankgrid.AddCustomDataList(lisInfo);
    }

    private void SetRoleHurtInfo(string args, long totalhurt)
    {
        if(string.IsNullOrEmpty(args))
        {
            return;
        }

        // The expected form is "rank-hurt", such as "3-15000". Any other number of pieces leaves
        // the own-entry display unchanged.
        string[] infoargs = args.Trim().Split('-');
        if(infoargs == null || infoargs.Length != 2)
        {
            return;
        }
        int rank =-1;
        long hurt = -1;
        // A failed TryParse yields 0, and negative values are clamped to 0 below.
        int.TryParse(infoargs[0], out rank);
        long.TryParse(infoargs[1], out hurt);

        mRoleHurtRanInfo.mPlayerName = ObjectManager.mRole.Name;
        if (rank < 0)
        {
            rank = 0;
        }
        if (hurt < 0)
        {
            hurt = 0;
        }
        mRoleHurtRanInfo.mRank = rank;
        mRoleHurtRanInfo.mHurt = hurt;
        mRoleHurtRanInfo.mTotalHurt = totalhurt;
        mRoleHurtRanInfo.SetHurt();
        SetRoleHurtInfo();
    }

    private void SetRoleHurtInfo()
    {
        // The player's own line is green whatever the rank.
        myRankPoslab.text = LabelTool.GreenString(mRoleHurtRanInfo.mRank.ToString());
        myRankNamelab.text = LabelTool.GreenString(mRoleHurtRanInfo.mPlayerName);

        myHurtlab.text = LabelTool.GreenString(UtilTools.StringBuilder(mRoleHurtRanInfo.GetCurrentHurt(), "(", mRoleHurtRanInfo.mRate, "%", ")"));
    }
    #endregion

    public void OnHide()
    {
        // Hiding and destroying both unregister, so a hidden panel stops receiving updates until
        // OnShow runs again.
        OnUnRegisterMsg();
    }

    public void OnDestroy()
    {
        OnUnRegisterMsg();
    }
    #endregion
}

public class IViewComparer<T> : IComparer<T> where T:IView
{
    public int Compare(T x, T y)
    {
        // Null sorts before any view, and non-null views sort by ascending Depth.
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (y == null)
            {
                return 1;
            }
            else
            {
                return x.Depth.CompareTo(y.Depth);
            }
        }
    }
}
