/*
 * Runs a three-step request chain whose replies arrive on custom callback 205. The list reply
 * yields the charge activity id, which is used to ask for its details, and the details reply
 * triggers the reward list request. Replies for other ids are dropped. Reward rows are redrawn
 * whenever the award record changes, each reading its claim state by activity id and reward id.
 * OnStart must run before OnShow, because OnShow uses the record that OnStart fetches.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The charge reward (首充型, CHARGE_REWARD_TYPE) window of the main screen's button: it asks for
/// the running charge activity (custom 107, as the main screen and CommonRewardPlanPanel do), shows
/// its name, time left and rewards (condition, progress, items), each claimable as the role's
/// dynamic_act_award_record says; its charge button opens the shop, its close button hides it.
/// </summary>
public class RewardChargePanel : IView
{
    GameObject mClose;
    GameObject mRecharge;
    UILabel mName;
    UILabel mTime;
    UIGrid mGrid;
    /// <summary>
    /// Zero until a list reply names the charge activity; detail and reward replies must carry this
    /// id to be used.
    /// </summary>
    int mActiviID;
    PlanPanelRecord mRecord;

    public RewardChargePanel()
        : base("RewardChargePanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mClose = GetChild("close");
        mRecharge = GetChild("Recharge");
        mName = GetChild<UILabel>("Name");
        mTime = GetChild<UILabel>("Time");
        mGrid = GetChild<UIGrid>("Grid");
        mGrid.BindCustomCallBack(OnUpdateDataRow);
        mGrid.fnonClickSubItem = OnClickSubItem;
        mGrid.StartCustom();
        mRecord = Instance.Get<PlanPanelRecord>();
    }

    public override void OnShow()
    {
        base.OnShow();
        mRecord.RegistCallback(OnPlanChanged);
        CustomSystem.RegistCustomCallback(205, RespondActivityListen);
        // Subtype 0 is the list request; the reply handler treats type 0 as the activity list.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 0, (int)PlanDataManager.ActBaseType.CHARGE_REWARD_TYPE);
    }

    public override void OnDestroy()
    {
        mRecord.UnRegistCallback(OnPlanChanged);
        CustomSystem.UnRegistCustomCallback(205, RespondActivityListen);
        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose != null && sender == mClose)
        {
            Hiding();
        }
        else if (sender == mRecharge && !GUIManager.HasView<ShopUIPanel>())
        {
            GUIManager.ShowView<ShopUIPanel>();
        }
    }

    //0 活动列表, 1 活动详情, 2 奖励列表
    void RespondActivityListen(SysUtils.VarList args)
    {
        int p = 2;
        int type = args.GetInt(p++);
        if (type == 0)
        {
            // Reads the activity type and then a count. Only a charge type with a count above 0
            // continues, and only the first id after the count is used.
            if (args.GetInt(p++) == (int)PlanDataManager.ActBaseType.CHARGE_REWARD_TYPE && args.GetInt(p++) > 0)
            {
                mActiviID = args.GetInt(p);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 1, mActiviID);
            }
        }
        else if (type == 1 && args.GetInt(p) == mActiviID)
        {
            // id, 类型, 游戏类型, 类型, 自动, 状态, 名字, 描述, 开始和结束的年月日时分
            mName.text = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetString(p + 6));
            // The 13 slots cover the 8 header fields and the 5 start fields, so p lands on the end
            // year.
            p += 13;
            // The end time is year, month, day, hour and minute, with seconds 0.
            System.DateTime end = new System.DateTime(args.GetInt(p), args.GetInt(p + 1), args.GetInt(p + 2), args.GetInt(p + 3), args.GetInt(p + 4), 0);
            // The end is taken as local time, converted to UTC and turned into whole seconds since
            // the Unix epoch. An end 2 hours away gives a difference of 7200.
            long endTime = (end.ToUniversalTime().Ticks - (new System.DateTime(1970, 1, 1)).Ticks) / 10000000;
            // The difference is negative when the activity has already ended, and it goes to
            // ConvertSecsToHours as is.
            mTime.text = GameDefine.ConvertSecsToHours(endTime - GameDefine.GetUTCTime());
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 2, mActiviID);
        }
        else if (type == 2 && args.GetInt(p++) == mActiviID)
        {
            int rowCount = args.GetInt(p++);
            List<object> rewards = new List<object>();
            for (int i = 0; i < rowCount; i++)
            {
                ActiviRewardInfo info = new ActiviRewardInfo();
                info.Id = args.GetInt(p++);
                info.Name = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetString(p++));
                info.LockNum = args.GetInt(p++);
                info.LockTotal = args.GetInt(p++);
                info.ItemId = args.GetString(p++);
                info.ValueId = args.GetString(p++);
                rewards.Add(info);
            }
            mGrid.UpdateCustomDataList(rewards);
        }
    }

    //领奖状态变了: 重画奖励
    void OnPlanChanged(RecordMode mode, Record<PlanPanelRecord.PlanPanelData> record, PlanPanelRecord.PlanPanelData item, int row)
    {
        // Redraws with the current data only; OnUpdateDataRow rereads every row's claim state.
        mGrid.UpdateCustomView();
    }

    //mScripts: 条件, 进度, 物品表, 领取按钮, 按钮文字
    void OnUpdateDataRow(UIGridItem item)
    {
        ActiviRewardInfo data = item.oData as ActiviRewardInfo;
        if (data == null || item.mScripts == null)
        {
            return;
        }
        PlanPanelRecord.PlanPanelData state = mRecord.QueryMemByName(mActiviID, data.Id);
        // A reward with no record row gets state 0.
        data.IsPick = state != null ? state.state : 0;
        ((UILabel)item.mScripts[0]).text = data.Name;
        ((UILabel)item.mScripts[1]).text = data.LockNum + "/" + data.LockTotal;
        List<object> items = new List<object>();
        // Splitting on both comma and colon turns a:2,b:3 into the pairs a 2 and b 3. An odd
        // trailing piece is dropped by the halving.
        string[] reward = data.ItemId.Split(new char[] { ',', ':' });
        for (int i = 0; i < reward.Length / 2; i++)
        {
            items.Add(Instance.Get<ShowTip>().GetItemInfo(reward[i * 2], UtilTools.IntParse(reward[i * 2 + 1])));
        }
        // The nested grid is bound, started and filled again on each row update.
        UIGrid grid = (UIGrid)item.mScripts[2];
        grid.BindCustomCallBack(OnUpdateItemRow);
        grid.StartCustom();
        grid.UpdateCustomDataList(items);
        ((UIButton)item.mScripts[3]).isEnabled = data.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CAN;
        ((UILabel)item.mScripts[4]).text = TextManager.GetUIString(data.IsPick == (int)GetAwardState.ACT_AWARD_STATE_GOT ? "UI110004" : "UI110003");
    }

    void OnUpdateItemRow(UIGridItem item)
    {
        ItemObjectShow.SingleItemShow(item.oData as Item, item.transform);
    }

    void OnClickSubItem(UIGridItem item, GameObject subItem)
    {
        ActiviRewardInfo data = item.oData as ActiviRewardInfo;
        if (data != null && subItem.name == "Button")
        {
            // Subtype 3 asks to claim reward data.Id. The row redraws through OnPlanChanged once
            // the award record changes.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 3, mActiviID, data.Id); //领取
        }
    }
}
