/*
 * Three rank panels for a cross-server resource war screen: mining, looting and damage. Each one
 * wraps a root GameObject. OnStart finds the child widgets and hooks the grid's per-row callback.
 * OnShow subscribes to a manager callback, and for the first two panels also binds player
 * properties. OnHide and OnDestroy undo these. Incoming server messages arrive as a
 * SysUtils.VarList that is read from index 3 in a fixed order. The rows become data objects that
 * the grid passes back through OnGridChange, which fills labels tinted by rank. The local player's
 * own line comes from role properties, or for the damage panel from a "rank-hurt" string in the
 * same message.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

//采矿
public class CrossResourceArrestRankPanel
{
    /// <summary>
    /// Every widget lookup in OnStart is relative to this object, and OnHide deactivates it.
    /// </summary>
    private GameObject Root;

    private UILabel mylblScore;

    private UIGrid mrankgrid;

    private HurtRanInfo mRoleHurtRanInfo = new HurtRanInfo();

    public CrossResourceArrestRankPanel(GameObject go)
    {
        Root = go;
    }

    /// <summary>
    /// Must run before OnShow, because the bound property callback writes to mylblScore without a
    /// null check.
    /// </summary>
    public void OnStart()
    {
        mylblScore =
            IView.GetChild<UILabel>(
                "myInfo/mScore",
                Root);

        mrankgrid =
            IView.GetChild<UIGrid>(
                "UIScrollView/UIGrid",
                Root);
        // The callback is bound before StartCustom, so every row the grid creates is filled by
        // OnGridChange.
        mrankgrid.BindCustomCallBack(OnGridChange);
        mrankgrid.StartCustom();
    }

    public void OnShow()
    {
        // This subscription survives OnHide and is removed only in OnDestroy, so the grid keeps
        // receiving updates while hidden.
        CrossResourceWarManager.crossResourceWarRoomArrestRankCallBack.AppendCalls(SetRankInfo);

        if (ObjectManager.mRole != null)
        {
            // SetMyRankInfo runs whenever the role's "JustValue" property changes, keeping the
            // player's own mining score current.
            BindPropManager.BindProp(ObjectManager.mRole, "JustValue", SetMyRankInfo, true);
        }
    }

    //采集积分
    void SetMyRankInfo(IGameSceneObj sceneObj)
    {
        // The sceneObj argument is ignored and the value is reread from the role's data object,
        // starting from 0.
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            int ironValue = 0;
            ObjectManager.mRole.mDataObject.QueryPropInt("JustValue", ref ironValue);
            mylblScore.text = TextManager.GetString("UI_CrossResourceWar17",ironValue);
        }
    }

    /// <summary>
    /// Message layout: slot 3 holds the row count, then each row takes three slots (name, ore
    /// count, score). With a count of 2, rows occupy slots 4–6 and 7–9.
    /// </summary>
    private void SetRankInfo(params object[] list)
    {
        if (mrankgrid == null)
        {
            return;
        }
       
        if (list == null)
            return;
        var mev = list[0] as SysUtils.VarList;
        if (mev == null)
            return;

        int index = 3;
        int nRankCount = mev.GetInt(index++);

        // The old rows are cleared first, so the grid shows only the latest message and never
        // accumulates duplicates.
        mrankgrid.ClearCustomData();

        for (int i = 0; i < nRankCount; i++)
        {
            ArrestRankInfo arrestRank = new ArrestRankInfo();
            // Rank comes from the row's position, not from the message, so the server's order
            // decides it: the first row is rank 1.
            arrestRank.nRankID = i + 1;
            arrestRank.strName = mev.GetWideStr(index++);
            arrestRank.nOreCount = mev.GetInt(index++);
            arrestRank.nScore = mev.GetInt(index++);
            mrankgrid.AddCustomData(arrestRank);
        }
        // The view is refreshed once, after all rows have been added.
        mrankgrid.UpdateCustomView();
    }

    /// <summary>
    /// The item's mScripts are read as four labels in this order: rank, name, ore count, score.
    /// </summary>
    private void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        ArrestRankInfo mRank = (ArrestRankInfo)item.oData;

        if (mRank == null)
        {
            return;
        }

        var RankIdLabel = item.mScripts[0] as UILabel;
        // Every cell of a row gets the same rank colour, so a whole top-four row is tinted.
        RankIdLabel.text = SetRankColor(mRank.nRankID, mRank.nRankID.ToString());

        var NameLabel = item.mScripts[1] as UILabel;
        NameLabel.text = SetRankColor(mRank.nRankID, mRank.strName);

        var ValueLabel = item.mScripts[2] as UILabel;
        ValueLabel.text = SetRankColor(mRank.nRankID, mRank.nOreCount.ToString());

        var ScoreLabel = item.mScripts[3] as UILabel;
        ScoreLabel.text = SetRankColor(mRank.nRankID, mRank.nScore.ToString());
    }

    /// <summary>
    /// Ranks 1–4 map to red, yellow, purple and blue; anything else, including 0 or 5, is white.
    /// For example, rank 2 with "Bob" returns YellowString("Bob").
    /// </summary>
    private string SetRankColor(int rank, string vaule)
    {
        if (rank > 0 && rank < 5)
        {
            switch (rank)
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

    public void OnHide()
    {
        // Hiding deactivates the root and drops the property binding but keeps the rank
        // subscription.
        Root.SetActive(false);
        if (ObjectManager.mRole != null)
        {
            //移除绑定属性
            BindPropManager.UnBindProp(ObjectManager.mRole, "JustValue", SetMyRankInfo);
        }
    }

    public void OnDestroy()
    {
        // Both subscriptions are released here; if the role is already null, the property binding
        // is not removed.
        CrossResourceWarManager.crossResourceWarRoomArrestRankCallBack.RemoveCalls(SetRankInfo);
        if (ObjectManager.mRole != null)
        {
            //移除绑定属性
            BindPropManager.UnBindProp(ObjectManager.mRole, "JustValue", SetMyRankInfo);
        }
    }
}


/// <summary>
/// Row data for the mining grid; nRankID is the 1-based position in the message.
/// </summary>
public class ArrestRankInfo
{
    public int nRankID;
    public string strName;
    public int nOreCount;
    public int nScore;
}

//抢夺
public class CrossResourceLootRankPanel
{
    private GameObject Root;

    private UILabel mylblScore;

    /// <summary>
    /// Shows the player's "AmuckLevel" value, filled by SetLevel.
    /// </summary>
    private UILabel mylblLevel;

    private UIGrid mrankgrid;

    private HurtRanInfo mRoleHurtRanInfo = new HurtRanInfo();

    public CrossResourceLootRankPanel(GameObject go)
    {
        Root = go;
    }

    public void OnStart()
    {
        mylblScore =
            IView.GetChild<UILabel>(
                "myInfo/mScore",
                Root);

        mylblLevel =
            IView.GetChild<UILabel>(
                "myInfo/mLevel",
                Root);

        mrankgrid =
            IView.GetChild<UIGrid>(
                "UIScrollView/UIGrid",
                Root);
        mrankgrid.BindCustomCallBack(OnGridChange);
        mrankgrid.StartCustom();
    }

    public void OnShow()
    {
        // As in the mining panel, this subscription is removed only in OnDestroy, not in OnHide.
        CrossResourceWarManager.crossResourceWarRoomLootRankCallBack.AppendCalls(SetRankInfo);

        if (ObjectManager.mRole != null)
        {
            //绑定属性
            BindPropManager.BindProp(ObjectManager.mRole, "CrimeValue", SetLootScore, true);
            // Two properties are bound separately, so the score label and the level label refresh
            // independently.
            BindPropManager.BindProp(ObjectManager.mRole, "AmuckLevel", SetLevel, true);
        }
    }

    void SetLootScore(IGameSceneObj sceneObj)
    {
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            int nCrimetyValue = 0;
            ObjectManager.mRole.mDataObject.QueryPropInt("CrimeValue", ref nCrimetyValue);
            // Displays the role's "CrimeValue" through the UI_CrossResourceWar18 text entry; the
            // value starts at 0 before the query.
            mylblScore.text = TextManager.GetString("UI_CrossResourceWar18", nCrimetyValue);
        }
    }

    void SetLevel(IGameSceneObj sceneObj)
    {
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            int nAmuckLevel = 0;
            ObjectManager.mRole.mDataObject.QueryPropInt("AmuckLevel", ref nAmuckLevel);
            // The level value is formatted with UI_CrossResourceWar34 into the second header
            // label.
            mylblLevel.text = TextManager.GetString("UI_CrossResourceWar34", nAmuckLevel);
        }
    }

    /// <summary>
    /// Uses the same layout as the mining panel: count at slot 3, then name, ore count and score
    /// per row, with rank taken from position.
    /// </summary>
    private void SetRankInfo(params object[] list)
    {
        if (mrankgrid == null)
        {
            return;
        }

        if (list == null)
            return;
        var mev = list[0] as SysUtils.VarList;
        if (mev == null)
            return;

        int index = 3;

        int nRankCount = mev.GetInt(index++);

        mrankgrid.ClearCustomData();

        for (int i = 0; i < nRankCount; i++)
        {
            LootRankInfo mLootRank = new LootRankInfo();
            mLootRank.nRankID = i + 1;
            mLootRank.strName = mev.GetWideStr(index++);

            mLootRank.nOreCount = mev.GetInt(index++);

            mLootRank.nScore = mev.GetInt(index++);

            mrankgrid.AddCustomData(mLootRank);
        }
        mrankgrid.UpdateCustomView();
    }

    private void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        // Rows here must be LootRankInfo; the direct cast throws if the grid holds any other type.
        LootRankInfo mRank = (LootRankInfo)item.oData;

        if (mRank == null)
        {
            return;
        }

        var RankIDLabel = item.mScripts[0] as UILabel;
        RankIDLabel.text = SetRankColor(mRank.nRankID, mRank.nRankID.ToString());

        var NameLabel = item.mScripts[1] as UILabel;
        NameLabel.text = SetRankColor(mRank.nRankID, mRank.strName);

        var ValueLabel = item.mScripts[2] as UILabel;
        ValueLabel.text = SetRankColor(mRank.nRankID, mRank.nOreCount.ToString());

        var ScoreLabel = item.mScripts[3] as UILabel;
        ScoreLabel.text = SetRankColor(mRank.nRankID, mRank.nScore.ToString());
    }


    private string SetRankColor(int rank, string vaule)
    {
        if (rank > 0 && rank < 5)
        {
            switch (rank)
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

    public void OnHide()
    {
        // Both property bindings are released, but the rank callback stays registered until
        // OnDestroy.
        Root.SetActive(false);
        //移除绑定属性
        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "CrimeValue", SetLootScore);
            BindPropManager.UnBindProp(ObjectManager.mRole, "AmuckLevel", SetLevel);

        }
    }

    public void OnDestroy()
    {
        CrossResourceWarManager.crossResourceWarRoomLootRankCallBack.RemoveCalls(SetRankInfo);
        //移除绑定属性
        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "CrimeValue", SetLootScore);
            BindPropManager.UnBindProp(ObjectManager.mRole, "AmuckLevel", SetLevel);
        }
    }

}

/// <summary>
/// Same shape as ArrestRankInfo; it is kept as a separate type so each grid casts to its own row
/// class.
/// </summary>
public class LootRankInfo
{
    public int nRankID;
    public string strName;
    public int nOreCount;
    public int nScore;
}




/// <summary>
/// Damage ranking panel. Unlike the other two, it binds no role properties, and OnHide does not
/// deactivate the root.
/// </summary>
public class CrossResourceWarRankPanel
{
    private GameObject Root;

    private UILabel mylblScore;

    private UILabel mylblLevel;

    private UILabel mylblValue;

    private UISprite mySpr;

    private UIGrid mrankgrid;

    /// <summary>
    /// A single reused object holding the local player's rank, name and damage; every message
    /// overwrites it.
    /// </summary>
    private HurtRanInfo mRoleHurtRanInfo = new HurtRanInfo();

    public CrossResourceWarRankPanel(GameObject go)
    {
        Root = go;
    }

    public void OnStart()
    {
        mylblScore =
            IView.GetChild<UILabel>(
                "myInfo/mScore",
                Root);

        mylblLevel =
            IView.GetChild<UILabel>(
                "myInfo/mLevel",
                Root);

        mylblValue =
            IView.GetChild<UILabel>(
                "myInfo/mValue",
                Root);

        mySpr =
            IView.GetChild<UISprite>(
                "myInfo/mbtnSpr",
                Root);

        mrankgrid =
            IView.GetChild<UIGrid>(
                "UIScrollView/UIGrid",
                Root);
        mrankgrid.BindCustomCallBack(OnGridChange);
        mrankgrid.StartCustom();
    }

    /// <summary>
    /// Showing only registers for damage-rank messages; rows appear after the first message
    /// arrives.
    /// </summary>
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

        // A row has three labels; the third shows damage followed by its percentage, as in
        // "500(25%)".
        HurtRanInfo mRank = (HurtRanInfo)item.oData;

        if (mRank == null)
        {
            return;
        }

        var RankIDLabel = (UILabel)item.mScripts[0];
        RankIDLabel.text = SetRankColor(mRank.mRank, mRank.mRank.ToString());

        var NameLabel = (UILabel)item.mScripts[1];
        NameLabel.text = SetRankColor(mRank.mRank, mRank.mPlayerName);


        var ValueLabel = (UILabel)item.mScripts[2];
        // mRate is whatever the HurtRanInfo built from totalHurt holds; this method only formats
        // it.
        ValueLabel.text = SetRankColor(mRank.mRank, UtilTools.StringBuilder(mRank.GetCurrentHurt(), "(", mRank.mRate, "%", ")"));
    }

    private string SetRankColor(int rank, string vaule)
    {
        if (rank > 0 && rank < 5)
        {
            switch (rank)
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
    /// Message layout: slot 3 is the player's "rank-hurt" string, slot 4 the total damage (int64),
    /// slot 5 the row count, then each row has rank, name and damage. With a count of 2, rows
    /// occupy slots 6–8 and 9–11.
    /// </summary>
    public void OnServerMsgCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }

        SysUtils.VarList mev = args[0] as SysUtils.VarList;
        if (mev == null)
        {
            return;
        }

        int index = 3;
        string name = mev.GetWideStr(index++);
        long totalHurt = mev.GetInt64(index++);

        // The player's header is updated before the rows are read, using the same totalHurt that
        // every row receives.
        SetRoleHurtInfo(name, totalHurt);

        int rankCount = mev.GetInt(index++);

        List<object> oData = new List<object>();

        string n = string.Empty;
        int r = 0;
        long h = 0;

        for (int i = 0; i < rankCount; i++)
        {
            // Unlike the other panels, rank is read from the message rather than taken from the
            // row's position.
            r = mev.GetInt(index++);
            n = mev.GetWideStr(index++);
            h = mev.GetInt64(index++);
            HurtRanInfo hurtRanInfo = new HurtRanInfo(r, n, h, totalHurt);

            oData.Add(hurtRanInfo);
        }

        // The whole list replaces the grid contents in one call.
        mrankgrid.ClearCustomData();
        mrankgrid.AddCustomDataList(oData);
    }

    /// <summary>
    /// Parses a string such as "3-12500" into rank 3 and damage 12500. Input that is empty, or that
    /// does not split into exactly two parts, returns without changing the header.
    /// </summary>
    private void SetRoleHurtInfo(string args, long totalhurt)
    {
        if (string.IsNullOrEmpty(args))
        {
            return;
        }
        string[] rankInfo = args.Trim().Split('-');
        if (rankInfo == null || rankInfo.Length != 2)
        {
            return;
        }

        int rank = -1;
        long hurt = -1;

        // TryParse writes 0 on failure, so an unparsable part ends up as 0 rather than the initial
        // -1.
        int.TryParse(rankInfo[0], out rank);
        long.TryParse(rankInfo[1], out hurt);

        // The name comes from the current role, not from the message, and mRole is used here
        // without a null check.
        mRoleHurtRanInfo.mPlayerName = ObjectManager.mRole.Name;

        // Negative parsed values are clamped to 0 so the header never shows a negative rank or
        // damage.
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
        // Called only after all four fields are assigned, so anything it derives uses this
        // message's values.
        mRoleHurtRanInfo.SetHurt();
        SetRoleHurtInfo();
    }

    /// <summary>
    /// The header labels are reused: the score label shows the rank, the level label the name, and
    /// the value label "damage(rate%)", all in green.
    /// </summary>
    private void SetRoleHurtInfo()
    {
        mylblScore.text = LabelTool.GreenString(mRoleHurtRanInfo.mRank.ToString());
        mylblLevel.text = LabelTool.GreenString(mRoleHurtRanInfo.mPlayerName);
        mylblValue.text = LabelTool.GreenString(UtilTools.StringBuilder(mRoleHurtRanInfo.GetCurrentHurt(), "(", mRoleHurtRanInfo.mRate, "%", ")"));
    }

    /// <summary>
    /// Hiding only unregisters; OnShow registers again, so the callback is never added twice across
    /// a show/hide cycle.
    /// </summary>
    public void OnHide()
    {
        OnUnRegisterMsg();
    }

    public void OnDestroy()
    {
        OnUnRegisterMsg();
    }
}
