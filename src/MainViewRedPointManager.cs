/*
 * Keeps a table of on/off red-dot values keyed by RedType numbers, fed by server push messages and
 * by local calls, and tells registered listeners each time a value is written. Init seeds the keys
 * to false and hooks the OnRequestNotify message. ServerRedPushCallBack then translates each push
 * from a ServerRedType number to a RedType key and writes it through SetRedValue. Some dots are
 * ORed from several inputs: the reward dot from the sign-in, award and reward flags, and
 * COIN_WHITE_SHOP from the seven-day, activity, reward and pay-activity values, so each input
 * change recomputes the combined dot. Clear unhooks the message and drops listeners but leaves the
 * stored values until the next Init.
 */
using System;
using SysUtils;
using UnityEngine;

public partial class MainViewRedPointManager
{
// 后端使用基数
    private enum ServerRedType
    {
        /// <summary>
        /// Message numbers read from argument 2 of a push; ServerRedPushCallBack maps each one to a
        /// RedType key rather than using it as a key directly.
        /// </summary>
        NEW_NOTIFY_GUILD = 0,               //公会红点
        NEW_NOTIFY_BATTLE_ACTIVITY = 1,     //战况活动红点
        NEW_NOTIFY_DAILY_ACTIVITY = 2,      //每日活动红点
        NEW_NOTIFY_TREASURE = 3,            //宝箱活动
        NEW_NOTIFY_ACHIEVEMENT = 4,         //成就红点
        NEW_NOTIFY_MONTHSIGN = 5,           //签到红点
        NEW_NOTIFY_ACTIVITY = 7,            //更多活动红点
        NEW_NOTIFY_CHIP_COMBINE = 8,        //碎片红点
        NEW_NOTIFY_SHOP = 9,				//商城红点
        NEW_NOTIFY_SEVEN_DAYS = 10,			//七日活动红点
        NEW_NOTIFY_CHAT = 11,				//聊天红点
        NEW_NOTIFY_AWARD = 12,				//奖励红点
        NEW_NOTIFY_PAY_ACTIVITY = 13,       //充值活动
        NEW_NOTIFY_TREASURE_CHALLENGE = 14, //Boss挑战进度
        NEW_NOTIFY_LIMIT_PET = 15,          //幻兽图鉴限时升星
        NEW_NOTIFY_PAY_RUSH_ACTIVITY = 16,  //冲级活动
        NEW_NOTIFY_ACTIVE_VALUE = 17,       //7日活跃值
        NEW_NOTIFY_WHOLE_SEVER_GIFT = 18,   //全服狂欢
    }

    /// <summary>
    /// Inputs that are ORed into combined dots: sign-in, award and reward feed the reward dot
    /// through RefRewardRedPoint, and grow and active feed RefGaemActiveRedPoint.
    /// </summary>
    private static bool isSignInFlag = false;
    private static bool isGameFlag = false;
    private static bool isRewardFlag = false;
    private static bool isGrowFlag = false;
    private static bool isActiveFlag = false;
    /// <summary>
    /// Last known values of the four inputs of COIN_WHITE_SHOP, passed to Ref3BtnRed; InitDicEx
    /// does not reset them.
    /// </summary>
    private static bool tempReward = false;
    private static bool tempActive = false;
    private static bool temp7Day = false;
    private static bool tempRewardChaege = false;

    #region public API
    /// <summary>
    /// Red-dot value per RedType key; SetRedValue ignores a key that is absent here, and
    /// GetRedPoint reads it as false.
    /// </summary>
    private static DictionaryEx<int, bool> reds = new DictionaryEx<int, bool>();
    private static UserDelegate RedPointChangeCallBack = new UserDelegate();

    /// <summary>
    /// Seeds keys 0 to N-1 with false, N being the number of RedType members, and clears the input
    /// flags; the dictionary is created again if reds is null.
    /// </summary>
    private static void InitDicEx()
    {
        if (null == reds)
        {
            reds = new DictionaryEx<int, bool>();
        }
        int length = Enum.GetValues(typeof(RedType)).Length;
        for (int i = 0; i < length; i++)
        {
            reds[i] = false;
        }
        isSignInFlag = false;
        isRewardFlag = false;
        isGrowFlag = false;
        isActiveFlag = false;
        isGameFlag = false;
    }


    public static void Init()
    {
        // Dropping old listeners first keeps a repeated Init from carrying over callbacks
        // registered in an earlier session.
        RedPointChangeCallBack.ClearCalls();
        CustomSystem.RegistCustomCallback((int)CustomSystem.enCustomMessage.OnRequestNotify, ServerRedPushCallBack);
        InitDicEx();
    }

    public static void Clear()
    {
        CustomSystem.UnRegistCustomCallback((int)CustomSystem.enCustomMessage.OnRequestNotify, ServerRedPushCallBack);
        RedPointChangeCallBack.ClearCalls();
    }

    /// <summary>
    /// Stores a value and notifies listeners with (key, value), handling two keys specially. For
    /// REFRESH_NOTIFY_REWARD with spe true, result is only one input: it becomes isRewardFlag, and
    /// RefRewardRedPoint calls back in without spe to store the combined value. For
    /// REFRESH_NOTIFY_CHARACTER, result is ignored and SetRedCharacter computes the value. Unseeded
    /// keys change nothing and notify nobody.
    /// </summary>
    public static void SetRedValue(int keys, bool result, bool spe = false)
    {
        if (reds.ContainsKey(keys))
        {
            if (keys == (int)RedType.REFRESH_NOTIFY_REWARD && spe)
            {
                isRewardFlag = result;
                RefRewardRedPoint();
            }
            else if (keys == (int)RedType.REFRESH_NOTIFY_CHARACTER)
            {
                bool ret = SetRedCharacter();
                reds[keys] = ret;
                if (null != RedPointChangeCallBack)
                {
                    RedPointChangeCallBack.ExecuteCalls(keys, ret);
                }
            }
            else
            {
                reds[keys] = result;
                if (null != RedPointChangeCallBack)
                {
                    RedPointChangeCallBack.ExecuteCalls(keys, result);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the role property PublicOfficeEveryDayAward reads "0". Otherwise it
    /// returns true when any RankPointTipper or ClothPointTipper shows red, and failing that it
    /// uses DesignationPointTipper.CheckNewDesign. No role gives false, and a null or empty tipper
    /// list also returns false before the designation check is reached.
    /// </summary>
    static bool SetRedCharacter()
    {
        CRoleObject role = ObjectManager.mRole;
        if (null == role)
        {
            return false;
        }
        string strDay = string.Empty;
        role.mDataObject.QueryPropString("PublicOfficeEveryDayAward", ref strDay);
        if (strDay.Equals("0"))
        {
            return true;
        }
        RedTipManager mRedMgr = Instance.Get<RedTipManager>();
        if (null == mRedMgr.list_Tippers || mRedMgr.list_Tippers.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < mRedMgr.list_Tippers.Count; i++)
        {
            RedPointTipper tip = mRedMgr.list_Tippers[i];
            if (tip is RankPointTipper || tip is ClothPointTipper)
            {
                if (tip.ShowRed)
                {
                    return true;
                }
            }
        }
        DesignationPointTipper designationPoint = Instance.Get<DesignationPointTipper>();
        return designationPoint.CheckNewDesign();
    }

    // 注册红点状态改变通知
    public static void RedPointRegist(UserDelegate.OnCallBack callback)
    {
        if (null != RedPointChangeCallBack)
        {
            RedPointChangeCallBack.AppendCalls(callback);
        }
    }

    public static void RedPointUnRegist(UserDelegate.OnCallBack callback)
    {
        if (null != RedPointChangeCallBack)
        {
            RedPointChangeCallBack.RemoveCalls(callback);
        }
    }

    public static bool GetRedPoint(int keys)
    {
        if (reds.ContainsKey(keys))
        {
            return reds[keys];
        }
        return false;
    }
    #endregion

    //收到后端红点推送
    static void ServerRedPushCallBack(SysUtils.VarList args)
    {
        // Argument 2 holds the ServerRedType number and argument 3 the state. Any non-zero state
        // counts as on, except for chat, where only exactly 1 does.
        int nMsgKey = args.GetInt(2);
        if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_GUILD)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            SetRedValue((int)RedType.REFRESH_NOTIFY_GUILD, ret);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_BATTLE_ACTIVITY)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            SetRedValue((int)RedType.REFRESH_NOTIFY_BATTLE_ACTIVITY, ret);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_DAILY_ACTIVITY)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            SetRedValue((int)RedType.REFRESH_NOTIFY_DAILY_ACTIVITY, ret);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_TREASURE_CHALLENGE)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            SetRedValue((int)RedType.REFRESH_NOTIFY_TREASURE_CHALLENGE, ret);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_ACHIEVEMENT)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            SetRedValue((int)RedType.REFRESH_NOTIFY_ACHIEVEMENT, ret);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_MONTHSIGN)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            // Sign-in and award pushes have no key of their own; they only feed the combined
            // reward dot.
            isSignInFlag = ret;
            RefRewardRedPoint();
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_AWARD)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            isGameFlag = ret;
            RefRewardRedPoint();
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_ACTIVITY)
        {
            // The activity push sets its own dot and is also one input of COIN_WHITE_SHOP. A push
            // of 1 while the other three inputs are false turns COIN_WHITE_SHOP on. A later push
            // of 0 turns it off only if the seven-day, reward and pay-activity inputs are all
            // false.
            bool ret = args.GetInt(3) == 0 ? false : true;
            isActiveFlag = ret;
            SetRedValue((int)RedType.REFRESH_NOTIFY_ACTIVITY, ret);
            tempActive = ret;
            Ref3BtnRed(temp7Day, tempActive, tempReward, tempRewardChaege);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_SHOP)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            SetRedValue((int)RedType.REFRESH_NOTIFY_SHOP, ret);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_SEVEN_DAYS)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            SetRedValue((int)RedType.REFRESH_NOTIFY_SEVEN_DAYS, ret);
            temp7Day = ret;
            Ref3BtnRed(temp7Day, tempActive, tempReward, tempRewardChaege);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_CHAT)
        {
            bool ret = args.GetInt(3) == 1 ? true : false;
            SetRedValue((int)RedType.REFRESH_NOTIFY_CHAT, ret);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_PAY_ACTIVITY)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            SetRedValue((int)RedType.REFRESH_NOTIFY_PAY_ACTIVITY, ret);
            tempRewardChaege = ret;
            Ref3BtnRed(temp7Day, tempActive, tempReward, tempRewardChaege);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_LIMIT_PET)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            SetRedValue((int)RedType.REFRESH_NOTIFY_LIMIT_PET, ret);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_PAY_RUSH_ACTIVITY)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            SetRedValue((int)RedType.REFRESH_NOTIFY_PAY_RUSH_ACTIVITY, ret);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_ACTIVE_VALUE)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            SetRedValue((int)RedType.REFRESH_NOTIFY_ACTIVE_VALUE, ret);
        }
        else if (nMsgKey == (int)ServerRedType.NEW_NOTIFY_WHOLE_SEVER_GIFT)
        {
            bool ret = args.GetInt(3) == 0 ? false : true;
            // The whole-server gift push is stored under REFRESH_NOTIFY_SCORE_GIFT.
            SetRedValue((int)RedType.REFRESH_NOTIFY_SCORE_GIFT, ret);
        }
    }

    /// <summary>
    /// ORs the four inputs into COIN_WHITE_SHOP; SetRedValue notifies listeners on every call, even
    /// when the value is unchanged.
    /// </summary>
    private static void Ref3BtnRed(bool temp7Day, bool tempActive, bool tempReward, bool tempRewardChaege)
    {
        if (temp7Day == false && tempActive == false && tempReward == false && tempRewardChaege == false)
        {
            SetRedValue((int)RedType.REFRESH_NOTIFY_COIN_WHITE_SHOP, false);
        }
        else
        {
            SetRedValue((int)RedType.REFRESH_NOTIFY_COIN_WHITE_SHOP, true);
        }
    }

    /// <summary>
    /// Keeps the OR of the three reward inputs in tempReward and then refreshes COIN_WHITE_SHOP, so
    /// one reward change updates both dots.
    /// </summary>
    static void RefRewardRedPoint()
    {
        if (!isRewardFlag && !isSignInFlag && !isGameFlag)
        {
            SetRedValue((int)RedType.REFRESH_NOTIFY_REWARD, false);
            tempReward = false;
        }
        else
        {
            SetRedValue((int)RedType.REFRESH_NOTIFY_REWARD, true);
            tempReward = true;
        }
        Ref3BtnRed(temp7Day, tempActive, tempReward, tempRewardChaege);
    }

    /// <summary>
    /// ORs isGrowFlag and isActiveFlag into the activity dot.
    /// </summary>
    static void RefGaemActiveRedPoint()
    {
        if (!isGrowFlag && !isActiveFlag)
        {
            SetRedValue((int)RedType.REFRESH_NOTIFY_ACTIVITY, false);
        }
        else
        {
            SetRedValue((int)RedType.REFRESH_NOTIFY_ACTIVITY, true);
        }
    }
}
