/*
 * Pop-up for sending a push message, limited by free and VIP-bought daily uses and a cooldown.
 * Showing it registers the handler for custom message 25 and requests state; hiding unregisters
 * it. A reply with result 2 sets the use counts, the cooldown countdown and the button mode in
 * type. A reply with result 1 makes the panel send the typed text under a nation-dependent title.
 * Sure acts on type: 1 does nothing, 2 opens a purchase prompt, and 3 or 4 try to send at once.
 */
using System;
using UnityEngine;
using SysUtils;
using TinyBinaryXml;

public class PushServicePanel : IView
{
    private const string PushService_CD_KEY = "PushServiceCD";

    UIInput labContent;
    UIButton btnSure;   // 确定
    UIButton btnCancel; //   取消
    UILabel m_labTodayTime;
    UILabel m_labMoneyVaule;
    UILabel m_labTimeCount;

    int iEveryDayVipBuyTimes = 0;  //vip每日可以点击次数
    int iEveryDayFreeTimes = 0;     //普通玩家每日可以点击次数

    int iVIPBuyTimes = 0; //VIP剩余点击次数
    int iHasUsedTimes = 0; //VIP已经点击的次数

    int iHasUsedFreeTimes = 0;//普通玩家已经点击的次数

    long iPushCD = 0;   //最后一次点击时间
    int iCD = 0;        //喊话CD
    /// <summary>
    /// Button mode set by RefTimeNum, from 1 to 4; before the first state reply it is 0, and Sure
    /// does nothing.
    /// </summary>
    Int32 type = 0;
	
	string iMoneyVaule = string.Empty;//vip花费
	
    UIButton btnClose;    // 关闭
    
    private long TotleSeconds = 0;
    /// <summary>
    /// Checked only before opening the purchase prompt; true once no cooldown remains.
    /// </summary>
    private bool IsCanSend = false;

    string m_msgContent = string.Empty;
    string m_msgTitle = string.Empty;
    
    public PushServicePanel()
        : base("PushServicePanel")
    {
        isPop = true;
        isBgReceiveEvent = false;
        isShowBlackBg = true;
    }
    

    public override void OnShow()
    {
        base.OnShow();
        CustomSystem.RegistCustomCallback(25, OnRefPushResult);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SNS_PUSH_MODULE, 3);
    }

    public override void OnHide()
    {
        base.OnHide();
        CustomSystem.UnRegistCustomCallback(25, OnRefPushResult);
    }
	


    public override void OnStart()
    {
        isGuideDefault = true;
        labContent = GetChild<UIInput>("AccountInput");
        btnSure = GetChild<UIButton>("sure");
        btnCancel = GetChild<UIButton>("cancel");
        btnClose = GetChild<UIButton>("UIFrame/CloseButton");
        m_labTodayTime = GetChild<UILabel>("Label1");
        m_labMoneyVaule = GetChild<UILabel>("Label2");
        m_labTimeCount = GetChild<UILabel>("Label4");

        string tmpdata = GameConfigManager.GetConfigDataById("iEveryDayVipBuyTimes");
        iEveryDayVipBuyTimes = UtilTools.IntParse(tmpdata, 0);

        tmpdata = GameConfigManager.GetConfigDataById("iEveryDayFreeTimes");
        iEveryDayFreeTimes = UtilTools.IntParse(tmpdata, 0);

        tmpdata = GameConfigManager.GetConfigDataById("iPushCD");
        iCD = UtilTools.IntParse(tmpdata, 0);

		iMoneyVaule = GameConfigManager.GetConfigDataById("iMoneyVaule");
    }

    void OnRefPushResult(SysUtils.VarList args)
    {

        // The result code sits at index 2. For code 2 it is followed by VIP bought uses, VIP used
        // uses, free used uses and a 64-bit last push time, in that order.
        int iIndex = 2;
        int result = args.GetInt(iIndex++);
        if (result == 1)
        {
            SendPushMsg();
        }
        else if (result == 2)
        {
            iVIPBuyTimes = args.GetInt(iIndex++);
            iHasUsedTimes = args.GetInt(iIndex++);
            iHasUsedFreeTimes = args.GetInt(iIndex++);
            iPushCD = args.GetInt64(iIndex++);


            if (iPushCD == 0)
            {
                IsCanSend = true;
                m_labTimeCount.gameObject.SetActive(false);
                labContent.gameObject.SetActive(true);
            }
            else
            {

                // Example: iCD 600 with the last push 450 units ago, both in the same time unit,
                // leaves 150; zero or less allows sending at once.
                TotleSeconds = iCD - (GameDefine.GetUTCTime() - iPushCD);
                if (TotleSeconds > 0)
                {
                    m_labTimeCount.gameObject.SetActive(true);
                    labContent.gameObject.SetActive(false);
                    // Each tick passes the count left to OnBeforeFightTime; the input field stays
                    // hidden until that count reaches zero.
                    TimerManager.AddTimerCount(PushService_CD_KEY, TotleSeconds, OnBeforeFightTime);
                }
                else
                {
                    IsCanSend = true;
                    m_labTimeCount.gameObject.SetActive(false);
                    labContent.gameObject.SetActive(true);
                }

            }
            RefTimeNum();
        }
    }

    void OnBeforeFightTime(int count, params object[] args)
    {
        if (m_labTimeCount == null || labContent == null)
        {
            return;
        }
        if (count > 0)
        {
            IsCanSend = false;
            m_labTimeCount.text = GameDefine.ConvertSecsToHours(count);
        }
        else
        {
            IsCanSend = true;
            m_labTimeCount.gameObject.SetActive(false);
            labContent.gameObject.SetActive(true);
        }
        
    }

    void RefTimeNum()
    {
        // Example: daily VIP 3 plus free 2, minus 2 free used and 1 VIP used, shows 2 uses left.
        int hasTimes = iEveryDayVipBuyTimes + iEveryDayFreeTimes - iHasUsedFreeTimes - iHasUsedTimes;

        m_labTodayTime.text = string.Format(TextManager.GetUIString("UI20230"), hasTimes.ToString());

		
        // Mode 1 means free and bought uses are spent and purchases have reached the daily VIP
        // cap. Mode 2 is the same but more can be bought, so the price shows. Mode 3 means free
        // uses remain. Mode 4 means bought uses remain.
        if (iHasUsedFreeTimes >= iEveryDayFreeTimes && iHasUsedTimes >= iVIPBuyTimes && iVIPBuyTimes >= iEveryDayVipBuyTimes)
        {
            type = 1;
            m_labMoneyVaule.text = "无使用次数";
        }
        else if (iHasUsedFreeTimes >= iEveryDayFreeTimes && iHasUsedTimes >= iVIPBuyTimes && iVIPBuyTimes < iEveryDayVipBuyTimes)
        {
            type = 2;
            m_labMoneyVaule.text = string.Format(TextManager.GetUIString("UI20229"), iMoneyVaule);
        }
        else if (iHasUsedFreeTimes < iEveryDayFreeTimes)
        {
            type = 3;
            m_labMoneyVaule.text = TextManager.GetUIString("UI20228");
        }
        else
        {
            type = 4;
            m_labMoneyVaule.text = string.Format(TextManager.GetUIString("UI20229"), iMoneyVaule);
        }
    }

    void SendPushMsg()
    {
        m_msgContent = labContent.value;
        m_msgTitle = string.Empty;
        string msgTitle = string.Empty;
        // Nation 2 takes the UI20224 title format and any other nation UI20223; the role name is
        // inserted next.
        if (ObjectManager.mRole != null)
        {
            if (ObjectManager.mRole.Nation == 2)
            { 
                msgTitle = TextManager.GetUIString("UI20224");
            }
            else
            {
                msgTitle = TextManager.GetUIString("UI20223");
            }
        }

        CRoleObject role = ObjectManager.mRole;
        if (role != null)
        {
            m_msgTitle = string.Format(msgTitle, role.RoleName);
        }
        
        // Sends only if both text and title are non-empty; with no role the title stays empty, and
        // the panel neither sends nor hides.
        if (m_msgContent != string.Empty && m_msgTitle != string.Empty)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SNS_PUSH_MODULE,
                (int)NetStateType.CS_SNS_PUSH_MODULE_king_push_msg,
                WideString.ToWideString(m_msgTitle), WideString.ToWideString(m_msgContent));
            CleanData();
            Hiding();
        }
    }

    void SureCallBack(PromptType data = null)
    {
        // OK handler of the purchase prompt: asks the server to buy one push use.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SNS_PUSH_MODULE, (int)NetStateType.CS_SNS_PUSH_MODULE_vip_buy_push_times, 1);
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == btnSure.gameObject)
        {
            if (type == 1)
            { 
                return;
            }
            else if (type == 2)
            {
                // The purchase prompt opens only while no cooldown is running.
                if (IsCanSend)
                {
                    PromptType data = PoolManager.PopObject<PromptType>((int)GoPrefabPoolList.GoPushSerPromptMessage);
                    data.layer = 5;
                    data.title = TextManager.GetUIString("UI00031");
                    data.content = string.Format(TextManager.GetUIString("UI20233"), iMoneyVaule);
                    data.style = PromptType.Style.OK;
                    data.callback_ok = SureCallBack;
                    GUIManager.ShowView<SystemPrompt>(data);
                }
            }
            else if (type == 3 || type == 4)
            {
                SendPushMsg();
            }
        }
        else if (sender == btnClose.gameObject || sender == btnCancel.gameObject)
        {
            CleanData();
            Hiding();
        }
    }

    void CleanData()
    {
        m_msgContent = string.Empty;
        labContent.value = string.Empty;
        m_msgContent = string.Empty;
    }

    public override void OnDestroy()
    {
        labContent = null;
        btnSure = null;
        btnCancel = null;
        m_labTodayTime = null;
        m_labMoneyVaule = null;
        m_labTimeCount = null;
        btnClose = null;
        base.OnDestroy();
    }
    /// <summary>
    /// 网络处理协议
    /// </summary>
    private enum NetStateType
    {
        /// <summary>
        /// Values sent as the field after the header in CLIENT_CUSTOMMSG_SNS_PUSH_MODULE messages.
        /// </summary>
        CS_SNS_PUSH_MODULE_king_push_msg = 0,
        CS_SNS_PUSH_MODULE_vip_buy_push_times = 1,
        SC_GUIDE_BATTLE_info = 3,
    };
}
