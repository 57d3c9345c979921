/*
 * Holds the seven-day activity's static data and handles its messages with the server. Init loads
 * three binary XML tables in a fixed chain: login, then pay, then gift, with each load started
 * from the previous one's callback. The tables fill per-day dictionaries and a per-type day count,
 * which is read from the row whose ID is 0. on_seven_day decodes server sub-messages and forwards
 * them to three UserDelegate lists, and ReceiveAward and GetRoleCreateTime send the matching
 * client requests. The icon flag and the listener lists are static and shared until
 * SevenDayDataInit or UnInit resets them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginAwardManager
{  
    /// <summary>
    /// The underlying values 0 and 1 match the sub-command literals sent by ReceiveAward and
    /// GetRoleCreateTime, so the member order here has to stay in step with them.
    /// </summary>
    public enum Client2Server_Seven
    {
        CS_SEVEN_DAYS_SUBMSG_GET_AWARD,
        CS_SEVEN_DAYS_SUBMSG_GET_ROLE_CREATE_TIME,            
    }

    /// <summary>
    /// The server's int is cast straight to this enum, so each member's position must equal the
    /// number the server sends for it.
    /// </summary>
    public enum Server2Client_Seven
    {
        SC_SEVEN_DAYS_SUBMSG_SHOW,
        SC_SEVEN_DAYS_SUBMSG_ROLE_CREATE_TIME,
        SC_SEVEN_DAYS_SUBMSG_GET_AWARD,
    }

    /// <summary>
    /// Also serves as the int key of ActivityLastDays, is sent as an int by ReceiveAward and is
    /// read back as an int in award replies.
    /// </summary>
    public enum SevenDaysType
    {
        SEVEN_DAYS_TYPE_LOGIN,
        SEVEN_DAYS_TYPE_PAY,
        SEVEN_DAYS_TYPE_GIFT,
    }

    /// <summary>
    /// The containers enable the claim button only for SD_AWARD_STATE_CAN.
    /// </summary>
    public enum AwardState
    {
        SD_AWARD_STATE_UNKOWN,
        SD_AWARD_STATE_CANNOT,
        SD_AWARD_STATE_GOT,
        SD_AWARD_STATE_CAN,
    }

    public class LoginAwardData
    {
        /// <summary>
        /// The day is the table row ID, and itemList is the raw attachment string that
        /// MailPanel.GetAttachmentsInfo later parses.
        /// </summary>
        public int day;
        public string itemList;
    }

    public class RechargeAwardData
    {
        public int day;
        public string itemList;
        /// <summary>
        /// The target amount from the Pay column. RechargeAwardContainer shows it against the
        /// role's TotalPayReal.
        /// </summary>
        public int recharge;
    }

    public class GiftAwardData
    {
        public int day;
        public string itemList;
        public int discount; //折扣后的价格
        public int original; //折扣之前的价格
    }

    // record types in record
    public enum SEVEN_DAYS_AWARD_RECORD_EM
    {
        SEVEN_DAYS_AWARD_COL_TYPE       = 0,
        SEVEN_DAYS_AWARD_COL_ID         = 1,
        SEVEN_DAYS_AWARD_COL_STATE      = 2,
        SEVEN_DAYS_AWARD_COL_TOTAL      = 3,
    }

    public const string SEVEN_DAYS_AWARD_RECORD = "seven_days_award_record";
    
    /// <summary>
    /// Keyed by (int)SevenDaysType. A type whose table has no ID 0 row gets no entry, and
    /// GetLastDaysByType then returns 0.
    /// </summary>
    private static Dictionary<int, int> ActivityLastDays = new Dictionary<int, int>();
    /// <summary>
    /// Keyed by day, that is, the row ID. A repeated ID overwrites the earlier row.
    /// </summary>
    private static Dictionary<int, LoginAwardData> loginAwardList = new Dictionary<int, LoginAwardData>();
    private static Dictionary<int, RechargeAwardData> rechargeAwardList = new Dictionary<int, RechargeAwardData>();
    private static Dictionary<int, GiftAwardData> giftAwardList = new Dictionary<int, GiftAwardData>();

    /// <summary>
    /// Set only when a show sub-message arrives and cleared by SevenDayDataInit.
    /// SetSevenDayIconCallBack passes its current value to each new listener.
    /// </summary>
    private static bool bDisPlaySevenDayIcon = false;
    public static UserDelegate disPlaySevenDayCallBack = new UserDelegate();
    public static UserDelegate roleCreateTimeCallBack = new UserDelegate();
    public static UserDelegate reciveAwardCallBack = new UserDelegate();

    public static void Init(Action completeCallback)
    {
        LoadLoginAward(completeCallback);
    }

    private static void LoadLoginAward(Action completeCallback)
    {
        // If the SevenLogin asset is missing, the chain ends here. The callback still runs once,
        // but the pay and gift tables are not loaded.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "SevenLogin"), false, (VarStore args) =>
        {
            TextAsset textAsset = (args[0] as TextAsset);
            if (textAsset == null)
            {
                LogSystem.LogWarning("EquipStrengthenConfiger::SevenLogin data Error!!");
                if (completeCallback != null)
                {
                    completeCallback();
                }
                return;
            }

            TinyBinaryXml.TbXmlNode root = TinyBinaryXml.TbXml.Load(textAsset.bytes).docNode;
            List<TinyBinaryXml.TbXmlNode> list = root.GetNodes("Object/Property");
            if (list != null)
            {
                foreach (TinyBinaryXml.TbXmlNode node in list)
                {
                    // A row without an ID reads as 0, so it is taken as the activity-length row
                    // rather than as a day.
                    int id = node.GetIntValue("ID", 0);
                    if (id == 0)//记录活动天数
                    {
                        int lastDay = node.GetIntValue("AsideDay",0);
                        ActivityLastDays[(int)SevenDaysType.SEVEN_DAYS_TYPE_LOGIN] = lastDay;
                    }
                    else
                    {
                        LoginAwardData data = new LoginAwardData();
                        data.day = id;
                        data.itemList = node.GetStringValue("ItemList");
                        loginAwardList[data.day] = data;
                    }
                }
            }

            ResourceManager.UnloadAsset(args);
            // The next load starts only after this table is stored, so completeCallback runs after
            // all three tables have been tried.
            LoadRechargeAward(completeCallback);
            return;
        });
    }

    private static void LoadRechargeAward(Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "SevenPay"), false, (VarStore args) =>
        {
            // Unlike the login load, a null result or a missing asset here does not stop the
            // chain, and the gift table is still loaded.
            if (args != null)
            {
                TextAsset textAsset = (args[0] as TextAsset);
                if (textAsset != null)
                {
                    TinyBinaryXml.TbXmlNode root = TinyBinaryXml.TbXml.Load(textAsset.bytes).docNode;
                    List<TinyBinaryXml.TbXmlNode> list = root.GetNodes("Object/Property");
                    if (list != null)
                    {
                        foreach (TinyBinaryXml.TbXmlNode node in list)
                        {
                            int id = node.GetIntValue("ID", 0);
                            if (id == 0)//记录活动天数
                            {
                                int lastDay = node.GetIntValue("AsideDay", 0);
                                ActivityLastDays[(int)SevenDaysType.SEVEN_DAYS_TYPE_PAY] = lastDay;
                            }
                            else
                            {
                                RechargeAwardData data = new RechargeAwardData();
                                data.day = id;
                                data.itemList = node.GetStringValue("ItemList");
                                data.recharge = node.GetIntValue("Pay", 0);
                                rechargeAwardList[data.day] = data;
                            }
                        }
                    }
                }
                ResourceManager.UnloadAsset(args);
            }

            LoadGiftAward(completeCallback);

            return;
        });
    }

    private static void LoadGiftAward(Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "SevenGift"), false, (VarStore args) =>
        {
            if (args != null)
            {
                TextAsset textAsset = (args[0] as TextAsset);
                if (textAsset != null)
                {
                    TinyBinaryXml.TbXmlNode root = TinyBinaryXml.TbXml.Load(textAsset.bytes).docNode;
                    List<TinyBinaryXml.TbXmlNode> list = root.GetNodes("Object/Property");
                    if (list != null)
                    {
                        foreach (TinyBinaryXml.TbXmlNode node in list)
                        {
                            int id = node.GetIntValue("ID", 0);
                            if (id == 0)//记录活动天数
                            {
                                int lastDay = node.GetIntValue("AsideDay", 0);
                                ActivityLastDays[(int)SevenDaysType.SEVEN_DAYS_TYPE_GIFT] = lastDay;
                            }
                            else
                            {
                                GiftAwardData data = new GiftAwardData();
                                data.day = id;
                                data.itemList = node.GetStringValue("ItemList");
                                // The columns map crosswise: OriginalCost fills original and Cost
                                // fills discount.
                                data.original = node.GetIntValue("OriginalCost", 0);
                                data.discount = node.GetIntValue("Cost", 0);
                                giftAwardList[data.day] = data;
                            }
                        }
                    }
                }

                ResourceManager.UnloadAsset(args);
            }
            // Reached whether or not the gift asset loaded, which makes this the normal end point
            // of the chain.
            if (completeCallback != null)
            {
                completeCallback();
            }

            return;
        });
    }

    public static void SetSevenDayIconCallBack(UserDelegate.OnCallBack callback)
    {
        // The new listener is called at once with the current flag before it is added. A listener
        // that registers after the show message has arrived therefore still gets true.
        if (callback != null)
        {
            callback(bDisPlaySevenDayIcon);
            disPlaySevenDayCallBack.AppendCalls(callback);
        }
    }

    public static void SevenDayDataInit()
    {
        // Resets the flag without calling any listener, so registered views keep whatever they
        // last showed until the next show message.
        bDisPlaySevenDayIcon = false;
    }

    public static void UnInit()
    {
        // Clears only the listener lists. The loaded tables, the day counts and the icon flag stay
        // as they are.
        disPlaySevenDayCallBack.ClearCalls();
        roleCreateTimeCallBack.ClearCalls();
        reciveAwardCallBack.ClearCalls();
    }

    /// <summary>
    /// 根据活动类型，得到最后活动天数
    /// </summary>
    public static int GetLastDaysByType(SevenDaysType type)
    {
        int days = 0;
        // TryGetValue leaves days at 0 when the type has no entry.
        ActivityLastDays.TryGetValue((int)type, out days);

        return days;
    }

    /// <summary>
    /// 根据天数获取登录奖励数据
    /// </summary>
    public static LoginAwardData GetLoginDataByDay(int day)
    {
        LoginAwardData data = null;
        // Returns null for a day with no row, so callers must handle null.
        loginAwardList.TryGetValue(day, out data);
        return data;
    }

    /// <summary>
    /// 根据天数获取充值奖励数据
    /// </summary>
    public static RechargeAwardData GetRechargeDataByDay(int day)
    {
        RechargeAwardData data = null;
        rechargeAwardList.TryGetValue(day, out data);
        return data;
    }

    /// <summary>
    /// 根据天数获取礼包数据
    /// </summary>
    public static GiftAwardData GetGiftDataByDay(int day)
    {
        GiftAwardData data = null;
        giftAwardList.TryGetValue(day, out data);
        return data;
    }

    public static void on_seven_day(SysUtils.VarList args)
    {
        // Fields are read by position. The sub-command sits at index 2, and each case reads its
        // own fields after it, advancing index in the order they are written.
        int index = 2;
        Server2Client_Seven cmd = (Server2Client_Seven)args.GetInt(index++);
        switch (cmd)
        {
            case Server2Client_Seven.SC_SEVEN_DAYS_SUBMSG_SHOW://是否显示icon按钮
                {
                    // The flag is stored before listeners run, so later SetSevenDayIconCallBack
                    // calls also get true.
                    bDisPlaySevenDayIcon = true;
                    if (disPlaySevenDayCallBack != null)
                    {
                        disPlaySevenDayCallBack.ExecuteCalls(true);
                    }
                }
                break;
            case Server2Client_Seven.SC_SEVEN_DAYS_SUBMSG_ROLE_CREATE_TIME://角色创建时间
                {
                    long createTime = args.GetInt64(index++);
                    if (roleCreateTimeCallBack != null)
                    {
                        roleCreateTimeCallBack.ExecuteCalls(createTime);
                    }
                }
                break;
            case Server2Client_Seven.SC_SEVEN_DAYS_SUBMSG_GET_AWARD://领取奖励
                {
                    // The reply fields after the sub-command are type, day and then a result code,
                    // all ints. They are passed to the listeners in that order.
                    SevenDaysType type = (SevenDaysType)args.GetInt(index++);
                    int awardDay = args.GetInt(index++);
                    int retCode = args.GetInt(index++);

                    if (reciveAwardCallBack != null)
                    {
                        reciveAwardCallBack.ExecuteCalls(type,awardDay,retCode);
                    }
                }
                break;

            default:
                break;
        }
    }

    public static bool ReceiveAward(SevenDaysType type, int day)
    {
        // The 0 selects the award sub-command and is followed by type and day as ints. The
        // returned bool is SendCustom's result, not the claim outcome. The claim outcome arrives
        // later as an award reply through on_seven_day.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEVEN_DAYS, 0, (Int32)type, day);
    }

    public static bool GetRoleCreateTime()
    {
        // The 1 selects the create-time request. The answer comes back through
        // roleCreateTimeCallBack as a long.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEVEN_DAYS, 1);
    }
}
