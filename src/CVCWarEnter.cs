/*
 * Shows the entry screen for the cross-server war: it loads three background textures, shows the
 * role's remaining tickets and drives one match button through the three CVCPhase states. OnShow
 * resets the one-or-two ticket toggle and requests the activity status. OnClick sends a match
 * request, a cancel-match request or an enter action, depending on mCurPhase. RefreshBtn is public
 * and is the only place the phase changes: it swaps the button sprite, enables or disables the
 * toggle, and starts or hides a countdown kept under MATE_TIME_KEY. When that countdown runs out,
 * the button returns to CVCPhase.None.
 */
using System;

using UnityEngine;


/// <summary>
/// 跨服战进入界面
/// </summary>
public class CVCWarEnter : IView
{
    private GameObject m_btnClose;
    private UIButton m_aloneBtn;
    private GameObject m_btnHelp;
    private UILabel m_lblChances;

    private UITexture m_texBg;

    // 背景材质名
    const string BGTEXTURE = "kuafutuanduijiemianbeijing";
    const string BGTEXTURE_HEADER = "shuimobianshang";
    const string BGTEXTURE_BOTTOM = "shuimobianxia";

    private UIToggle m_ToggleDoubleGame;
    private UITexture shuiMoShang;
    private UITexture shuiMoXia;

    // 匹配个人匹配按钮的当前状态
    public enum CVCPhase
    {
        None = 0,   // 显示个人匹配，点击后发送个人匹配信息
        SIGNUP = 1, // 显示匹配中，点击后发送取消匹配信息
        ENTERING = 2, // 匹配成功，显示点此进入跨服战，点击后进入跨服战
    }

    // 当前按钮阶段
    private CVCPhase mCurPhase = CVCPhase.None;

    // 使用的票数，默认使用1张
    private int m_nTickets = 1;

    /// <summary>
    /// Interval passed to ButtonCoolTimerManager for the match button; OnClick drops a click that
    /// the manager rejects, before any message is sent.
    /// </summary>
    private const float BTN_CLICK_INTERVAL = 0.5f;
    /// <summary>
    /// Key of the match countdown timer: SetBtn starts the timer under it and OnDestroy destroys
    /// it.
    /// </summary>
    private const string MATE_TIME_KEY = "MATE_TIME_KEY";

    public CVCWarEnter() : base("CVCWarEnter")
    {
        bEarlyZ = true;
        Vector3 size = Vector3.zero;
        size.x = 1010.0f;
        size.y = 550.0f;
        maskSize = size;
        isDefault = true;
        isHideMainView = true;
        isShowBlackBg = true;
    }

    public override void OnStart()
    {
        base.OnStart();

        m_aloneBtn = GetChild<UIButton>("UIControl/aloneBtn");
        m_btnClose = GetChild("UIControl/offset/btnClose");
        m_btnHelp = GetChild("UIControl/btnHelp");
        m_lblChances = GetChild<UILabel>("UIControl/lblChances");
        m_texBg = GetChild<UITexture>("UIFrame/sprtBg3/texBg");

        m_ToggleDoubleGame = GetChild<UIToggle>("UIControl/toggleDoubleGame");

        shuiMoShang = GetChild<UITexture>("MoshuiPanel/BackWnd2");
        shuiMoXia = GetChild<UITexture>("MoshuiPanel/BackWnd3");
    }

    public override void OnDestroy()
    {

        m_btnClose = null;
        m_aloneBtn = null;
        m_btnHelp = null;
        m_lblChances = null;
        m_texBg = null;
        m_ToggleDoubleGame = null;
        shuiMoShang = null;
        shuiMoXia = null;

        // Stops the countdown so that OnMatchingCountDown no longer writes to the button label or
        // calls RefreshBtn after the view's references are cleared.
        TimerManager.DestroyTimer(MATE_TIME_KEY);

        base.OnDestroy();
    }

    public override void OnShow()
    {
        // 背景设置
        if (m_texBg != null)
        {
            UtilTools.SetMainTexture(m_texBg, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, BGTEXTURE));
        }
        if (shuiMoShang != null)
        {
            UtilTools.SetMainTexture(shuiMoShang, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, BGTEXTURE_HEADER));
        }

        if (shuiMoXia != null)
        {
            UtilTools.SetMainTexture(shuiMoXia, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, BGTEXTURE_BOTTOM));
        }



        // 剩余次数
        int iLeftChances = GetLeftChances();
        if (m_lblChances != null)
        {
            m_lblChances.text = TextManager.GetString("UICVCWar007", iLeftChances);
        }

        // The toggle and m_nTickets are reset on every show, so a single ticket is sent until
        // the toggle is clicked again.
        m_ToggleDoubleGame.value = false;
        m_nTickets = 1;
        // Two tickets need at least two remaining chances, so with 0 or 1 the toggle is disabled
        // and the view stays on one ticket. With 2 or more the toggle is enabled but still starts
        // unchecked.
        if (iLeftChances < 2)
        {
            m_ToggleDoubleGame.enabled = false;
        }
        else
        {
            m_ToggleDoubleGame.enabled = true;
        }
        // 跨服活动开启状态
        CVCWarManager.ReqActivityStatus();
    }

    // 得到剩余票数
    private int GetLeftChances()
    {
        int iLeftChances = 0;
        // Stays 0 when the role or its data object is missing, so callers treat that case as
        // having no tickets left.
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            ObjectManager.mRole.mDataObject.QueryPropInt("CVC_SurplusTicket", ref iLeftChances);
        }
        return iLeftChances;
    }

    override public void OnClick(GameObject sender, object param)
    {
        if (sender == m_aloneBtn.gameObject)
        {
            // The ticket check runs before the cooldown check, so a player without tickets gets
            // the tip on every click and ButtonCoolTimerManager.Click is not reached.
            if (GetLeftChances() <= 0)
            {
                SystemText.ShowMsgTips(TextManager.GetString("UICVCWar030"), PromptType.Style.OK);
                return;
            }
            if (!Instance.Get<ButtonCoolTimerManager>().Click(m_aloneBtn.gameObject, BTN_CLICK_INTERVAL))
            {
                return;
            }
            // A click only sends a request and leaves mCurPhase as it is; the phase changes only
            // when RefreshBtn is called. Subtype 2 carries m_nTickets (1 or 2), and subtype 3
            // carries no extra value.
            if (mCurPhase == CVCPhase.None)
            {
                // 发送匹配消息
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CVC_WAR_MEMBER, 2, m_nTickets);
            }
            else if(mCurPhase == CVCPhase.SIGNUP)
            {
                // 取消匹配
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CVC_WAR_MEMBER, 3);
            }
            else if(mCurPhase == CVCPhase.ENTERING)
            {
                // 进入跨服战
                CrossServerFightManager.OnSureCrossServer(null);
            }
        }
        else if (sender == m_btnClose)
        {
            GUIBackManager.ShowBack();
            Hiding();
        }
        else if (sender == m_ToggleDoubleGame.gameObject)
        {
            if (mCurPhase == CVCPhase.None)
            {
                // The count is read again here because RefreshBtn(None) enables the toggle without
                // checking chances. With fewer than two tickets the click returns and m_nTickets
                // keeps its current value.
                int iLeftChances = GetLeftChances();
                if (iLeftChances < 2)
                {
                    return;
                }
                if (m_ToggleDoubleGame.value)
                {
                    m_nTickets = 2;
                }
                else
                {
                    m_nTickets = 1;
                }
            }
            else
            {
                // While matching or entering, the ticket choice cannot change: m_nTickets is left
                // as it is and a text is shown instead.
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UICVCWar044"));
            }
            
        }
        else if (sender == m_btnHelp)
        {
            GUIManager.ShowView<HelpPanel>("CVCWarHelp");
        }

        base.OnClick(sender, param);
    }
    
    private void Close()
    {
        GUIManager.DestroyView<CVCWarEnter>();
    }

    private void ConfirmEnter(PromptType data)
    {
        CVCWarManager.ReqEnterCVCWar(m_nTickets);
    }

    /// <summary>
    /// Only CVCPhase.None enables the toggle, which matches OnClick rejecting ticket changes in
    /// other phases. A time of 0 hides the countdown label, a positive time starts a countdown of
    /// that many units, and a negative time changes only the sprite.
    /// </summary>
    public void RefreshBtn(CVCPhase state, int time)
    {
        mCurPhase = state;
        if (mCurPhase == CVCPhase.SIGNUP) // 设置为匹配中
        {
            SetBtn(time, "pipeizhong");
            m_ToggleDoubleGame.enabled = false;
        }
        else if (mCurPhase == CVCPhase.None) // 设置为个人匹配
        {
            SetBtn(time, "gerenpipei");
            m_ToggleDoubleGame.enabled = true;
        }
        else if (mCurPhase == CVCPhase.ENTERING) // 设置为进入跨服战
        {
            SetBtn(time, "jinru");
            m_ToggleDoubleGame.enabled = false;
        }
    }

    private void SetBtn(int time, string spriteName)
    {
        UISprite sprite = GetChild<UISprite>("Icon", m_aloneBtn.gameObject);
        UILabel timeLabel = GetChild<UILabel>("labTime", m_aloneBtn.gameObject);
        if (sprite != null)
        {
            sprite.spriteName = spriteName;
        }
        if (time == 0) // 隐藏计时器
        {
            if (timeLabel != null)
            {
                timeLabel.gameObject.SetActive(false);
            }
        }
        else if (time > 0) // 决定是否显示计时器
        {
            if (timeLabel != null)
            {
                timeLabel.gameObject.SetActive(true);
            }

            // 启动倒计时
            TimerManager.AddTimerCount(MATE_TIME_KEY, time, OnMatchingCountDown, timeLabel);
        }
    }

    // 倒计时回调
    private void OnMatchingCountDown(int count, params object[] args)
    {
        // Adds the count as seconds to DateTime's zero value and prints only minutes and seconds,
        // so 125 shows as 02:05 and any hour part is not printed. At zero or below, the button
        // goes back to individual matching with no timer.
        if (count > 0)
        {
            UILabel label = args[0] as UILabel;
            DateTime time = new DateTime().AddSeconds(count);
            label.text = TextManager.GetString("UIBattlefield007", UtilTools.StringBuilder(time.Minute.ToString("00"), ":", time.Second.ToString("00")));
        }
        else
        {
            RefreshBtn(CVCPhase.None, 0);
        }
    }
}
