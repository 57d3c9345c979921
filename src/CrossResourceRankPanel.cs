/*
 * Shows a cross-server damage ranking, with the player's own rank, name and damage in green and a
 * scrolling grid of entries colored by place. OnStart must run before any message arrives, because
 * it resolves the labels and the grid and hooks the grid's row renderer. OnShow and OnHide add and
 * remove the server handler. Each message is parsed into HurtRanInfo rows that replace the grid's
 * data, while the player's own row is kept in one reused HurtRanInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class CrossResourceRankPanel
{
    private GameObject Root;
    private UILabel mylblScore;
    private UILabel mylblLevel;
    private UILabel mylblValue;
    private UISprite mySpr;

    private UIGrid mrankgrid;

    private HurtRanInfo mRoleHurtRanInfo = new HurtRanInfo();
    public CrossResourceRankPanel(GameObject go)
    {
        Root = go;
    }

    public void OnStart()
    {
        mylblScore = IView.GetChild<UILabel>("myInfo/mScore", Root);
        mylblLevel = IView.GetChild<UILabel>("myInfo/mLevel", Root);
        mylblValue = IView.GetChild<UILabel>("myInfo/mValue", Root);
        mySpr = IView.GetChild<UISprite>("myInfo/mbtnSpr", Root);

        mrankgrid = IView.GetChild<UIGrid>("UIScrollView/UIGrid", Root);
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
            return;

        HurtRanInfo info = (HurtRanInfo)item.oData;
        if (info == null)
            return;

        // mScripts must hold the rank, name and value labels at indices 0, 1 and 2, and each
        // column goes through SetRankColor so a whole row shares one color.
        UILabel Score = (UILabel)item.mScripts[0];
        Score.text = SetRankColor(info.mRank, info.mRank.ToString());

        UILabel lblName = (UILabel)item.mScripts[1];
        lblName.text = SetRankColor(info.mRank, info.mPlayerName);

        UILabel lblValue = (UILabel)item.mScripts[2];
        lblValue.text = SetRankColor(info.mRank, info.GetCurrentHurt() + "(" + info.mRate + "%" + ")");

    }

    private string SetRankColor(int rank, string vaule)
    {
        // Places 1 to 4 get red, yellow, purple and blue, while 0, negatives and anything from 5
        // upward fall through to white.
        if (rank > 0 && rank < 5)
        { 
            switch(rank)
            {
                case 1:
                    return LabelTool.RedString(vaule);
                case 2:
                    return LabelTool.YellowString(vaule);
                case 3:
                    return LabelTool.PurpleString(vaule);
                case 4:
                    return LabelTool.BlueString(vaule);
            }
        }
        return LabelTool.WhiteString(vaule);
    }

    private void OnRegisterMsg()
    {
        HurtRankManager.OnHurtRankInfoChangeCallBack.AppendCalls(OnServerMsgCallBack);
    }

    private void OnUnRegisterMsg()
    {
        HurtRankManager.OnHurtRankInfoChangeCallBack.RemoveCalls(OnServerMsgCallBack);
    }

    /// <summary>
    /// Fields are read by position from index 3: the player's own rank-damage string, total damage
    /// as Int64, the entry count, then rank, name and damage for each entry.
    /// </summary>
    public void OnServerMsgCallBack(params object[] args)
    {
        if (args == null)
            return;

        SysUtils.VarList vl = args[0] as SysUtils.VarList;
        if (vl == null)
            return;

        int index = 3;
        string rolerankinfo = vl.GetWideStr(index++);   //1-300     排名-伤害值
        long totalhurt = vl.GetInt64(index++);
        SetRoleHurtInfo(rolerankinfo, totalhurt);
        int leng = vl.GetInt(index++);

        List<object> rankdatalist = new List<object>();
        string playername = string.Empty;
        int rank = 0;
        long hurtvalue = 0;
        for (int i = 0; i < leng; i++)
        {
            rank = vl.GetInt(index++);
            playername = vl.GetWideStr(index++);
            hurtvalue = vl.GetInt64(index++);
            HurtRanInfo info = new HurtRanInfo(rank, playername, hurtvalue, totalhurt);
            rankdatalist.Add(info);
        }
        // Clearing first makes each message replace the ranking instead of appending to it.
        mrankgrid.ClearCustomData();
        mrankgrid.AddCustomDataList(rankdatalist);
    }

    private void SetRoleHurtInfo(string args, long totalhurt)
    {
        if (string.IsNullOrEmpty(args))
            return;

        // The string needs exactly two parts, e.g. "12-3400" gives rank 12 and damage 3400; a
        // second dash, as in a negative number, gives three parts and the update is dropped.
        string[] sResult = args.Trim().Split(new char[] { '-' });
        if (sResult == null || sResult.Length != 2)
            return;

        int nRank = -1;
        long nHurt = -1L;
        // TryParse writes 0 on failure, so an unparsable part shows as 0 rather than the -1 start
        // value.
        int.TryParse(sResult[0], out nRank);
        long.TryParse(sResult[1], out nHurt);

        //role的name可能会发生变化
        mRoleHurtRanInfo.mPlayerName = ObjectManager.mRole.Name;
        if (nRank < 0)
        {
            nRank = 0;
        }
        if (nHurt < 0)
        {
            nHurt = 0L;
        }
        mRoleHurtRanInfo.mRank = nRank;
        mRoleHurtRanInfo.mHurt = nHurt;
        mRoleHurtRanInfo.mTotalHurt = totalhurt;
        mRoleHurtRanInfo.SetHurt();
        SetRoleHurtInfo();
    }

    private void SetRoleHurtInfo()
    {
        mylblScore.text = LabelTool.GreenString(mRoleHurtRanInfo.mRank.ToString());
        mylblLevel.text = LabelTool.GreenString(mRoleHurtRanInfo.mPlayerName);
        mylblValue.text = LabelTool.GreenString(mRoleHurtRanInfo.GetCurrentHurt() + "(" + mRoleHurtRanInfo.mRate + "%" + ")");
    }

    public void OnHide()
    {
        // Only the handler is removed; the grid keeps its last rows.
        OnUnRegisterMsg();
    }

    public void OnDestroy()
    {
        OnUnRegisterMsg();
    }
 
}
