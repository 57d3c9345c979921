/*
 * Shows one day's login, top-up and gift awards of the seven-day activity through three
 * containers, each given its state read from the role's award record. OnShow subscribes to
 * LoginAwardManager's two callbacks, draws the last shown day at once, then asks for the role
 * creation time, and the answer moves the view to the current day. Day tabs redraw another day,
 * and an award reply redraws the same one.
 */
using UnityEngine;

/// <summary>
/// The seven-day (开服七天) activity window of the main screen's button: the chosen day's login
/// award, top-up award and discounted gift (LoginAwardManager's tables) in their containers, each
/// in its state from the role's seven_days_award_record. It opens on the day the role is at since
/// its creation (asked of the server); the day tabs choose another day, its close button hides it.
/// </summary>
public class SevenDayPanel : IView
{
    const int DAYS = 7;

    GameObject mClose;
    GameObject[] mDays = new GameObject[DAYS];
    UILabel mLastDays;
    LoginAwardContainer mLogin;
    RechargeAwardContainer mRecharge;
    GiftAwardContainer mGift;
    /// <summary>
    /// The 1-based day shown last. OnShow and award replies redraw this day, so a reopened panel
    /// starts on it until the creation time arrives.
    /// </summary>
    int mDay = 1;

    public SevenDayPanel()
        : base("SevenDayPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mClose = GetChild("close");
        for (int i = 0; i < DAYS; i++)
        {
            mDays[i] = GetChild("Days/" + (i + 1));
        }
        mLastDays = GetChild<UILabel>("LastDays");
        mLogin = new LoginAwardContainer(GetChild("Login"));
        mRecharge = new RechargeAwardContainer(GetChild("Recharge"));
        mGift = new GiftAwardContainer(GetChild("Gift"));
    }

    public override void OnShow()
    {
        base.OnShow();
        LoginAwardManager.roleCreateTimeCallBack.AppendCalls(OnRoleCreateTime);
        LoginAwardManager.reciveAwardCallBack.AppendCalls(OnReciveAward);
        // Draws a day before the creation time arrives, so the containers are filled while the
        // request is pending.
        ShowDay(mDay);
        LoginAwardManager.GetRoleCreateTime();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose != null && sender == mClose)
        {
            Hiding();
            return;
        }
        for (int i = 0; i < DAYS; i++)
        {
            if (sender == mDays[i])
            {
                ShowDay(i + 1);
                return;
            }
        }
        // Each container reports whether the click was its own. The gift container is asked only
        // when neither the login nor the top-up container took it.
        if (!mLogin.OnClick(sender) && !mRecharge.OnClick(sender))
        {
            mGift.OnClick(sender);
        }
    }

    public override void OnDestroy()
    {
        LoginAwardManager.roleCreateTimeCallBack.RemoveCalls(OnRoleCreateTime);
        LoginAwardManager.reciveAwardCallBack.RemoveCalls(OnReciveAward);
        mLogin.OnDestroy();
        mRecharge.OnDestroy();
        mGift.OnDestroy();
        base.OnDestroy();
    }

    //角色创建时间(秒): 今天是活动的第几天, 登录奖励还剩几天
    void OnRoleCreateTime(params object[] args)
    {
        // Whole days between args[0] and GetTotleSeconds, plus one. Example: 100000 seconds gives
        // 100000 / 86400 = 1, so today is day 2.
        int today = (int)((GameDefine.GetTotleSeconds() - (long)args[0]) / 86400) + 1;
        int lastDays = LoginAwardManager.GetLastDaysByType(LoginAwardManager.SevenDaysType.SEVEN_DAYS_TYPE_LOGIN);
        // Remaining login days, floored at 0. With 7 configured days, day 2 shows 6 and day 9
        // shows 7 - 9 + 1 = -1, so 0.
        mLastDays.text = Mathf.Max(lastDays - today + 1, 0).ToString();
        // After day 7 the view stays on day 7, and a result below 1 shows day 1.
        ShowDay(Mathf.Clamp(today, 1, DAYS));
    }

    //领奖结果: 记录已由服务器更新, 重新显示当天
    void OnReciveAward(params object[] args)
    {
        ShowDay(mDay);
    }

    void ShowDay(int day)
    {
        mDay = day;
        mLogin.OnShow(GetState(LoginAwardManager.SevenDaysType.SEVEN_DAYS_TYPE_LOGIN, day), LoginAwardManager.GetLoginDataByDay(day));
        mRecharge.OnShow(GetState(LoginAwardManager.SevenDaysType.SEVEN_DAYS_TYPE_PAY, day), LoginAwardManager.GetRechargeDataByDay(day));
        // The gift container takes its state as an int, unlike the other two.
        mGift.OnShow((int)GetState(LoginAwardManager.SevenDaysType.SEVEN_DAYS_TYPE_GIFT, day), LoginAwardManager.GetGiftDataByDay(day));
    }

    //记录中这一类这一天的状态, 没有则不可领
    LoginAwardManager.AwardState GetState(LoginAwardManager.SevenDaysType type, int day)
    {
        // With no loaded role, every award reads as not claimable.
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
        {
            return LoginAwardManager.AwardState.SD_AWARD_STATE_CANNOT;
        }
        ZenvaLor.Interface.IGameObj player = ObjectManager.mRole.mDataObject;
        string rec = LoginAwardManager.SEVEN_DAYS_AWARD_RECORD;
        // Linear scan in which the first row matching both type and day decides the state, and
        // later duplicates are ignored.
        int rows = player.GetRecordRows(rec);
        for (int i = 0; i < rows; i++)
        {
            int recType = -1, recDay = 0, state = 0;
            player.QueryRecordInt(rec, i, (int)LoginAwardManager.SEVEN_DAYS_AWARD_RECORD_EM.SEVEN_DAYS_AWARD_COL_TYPE, ref recType);
            player.QueryRecordInt(rec, i, (int)LoginAwardManager.SEVEN_DAYS_AWARD_RECORD_EM.SEVEN_DAYS_AWARD_COL_ID, ref recDay);
            player.QueryRecordInt(rec, i, (int)LoginAwardManager.SEVEN_DAYS_AWARD_RECORD_EM.SEVEN_DAYS_AWARD_COL_STATE, ref state);
            if (recType == (int)type && recDay == day)
            {
                return (LoginAwardManager.AwardState)state;
            }
        }
        return LoginAwardManager.AwardState.SD_AWARD_STATE_CANNOT;
    }
}
