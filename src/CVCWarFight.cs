/*
 * Runs the in-battle HUD of the cross-server war: team points, member counts, the battle
 * countdown, each side's NPC dead marker and the player's own score breakdown. OnShow zeroes the
 * team display, requests room data, binds the role's Dead property, registers for the score record
 * and replays rows that already exist. OnDestroy undoes those registrations, stops the countdown
 * and clears the static InstanceCVCWarFight. Each score row holds a type and a score;
 * SetPointsByType routes the score to one label, and the total is recomputed from those labels.
 */
using UnityEngine;
using System.Text;
using ZenvaLor.Interface;

public class CVCWarFight : IView, IDataView, IRecord
{
    /// <summary>
    /// Values are compared with the type column of cvc_score_rec. SetPointsByType handles only
    /// PLAYER (1), NPC (2) and ELITE_NPC (3), so rows of the other types change no label.
    /// </summary>
    public enum CVC_SCORE_TYPE
    {
        CVC_SCORE_MIN,
        CVC_SCORE_PLAYER,     // 1 杀人
        CVC_SCORE_NPC,        // 2 小怪
        CVC_SCORE_ELITE_NPC,  // 3 精英怪
        CVC_SCORE_BOSS,   // 4 boss
        CVC_SCORE_GOD,    // 5 神兽
        CVC_SCORE_MAX,
    }

    /// <summary>
    /// Column indices of cvc_score_rec: column 0 holds a CVC_SCORE_TYPE value and column 1 the
    /// score for that type.
    /// </summary>
    public enum CVC_SCORE_REC_COLS
    {
        CVC_SCORE_COLS_SCORE_TYPE = 0,
        CVC_SCORE_COLS_SCORE = 1,
    }

    private UILabel m_LblRedTeamPoints;
    private UILabel m_LblBlueTeamPoints;
    private UILabel m_LblKillMonsterPoints;
    private UILabel m_LblKillElitePoints;
    private UILabel m_LblKillPlayerPoints;
    private UILabel m_LblMyPoints;
    private UILabel m_LblTimeCountDown;

    private GameObject m_BtnQuit;
    private GameObject m_BtnAskHelp;
    private GameObject m_BtnGroup;
    private GameObject m_BtnAskFriendHelp;
    private GameObject m_BtnAskGuildHelp;
    private GameObject m_SprtRedTeamDead;
    private GameObject m_SprtBlueTeamDead;
    private GameObject m_BtnShowPoints;


    private UILabel m_LblRedMemberCount;
    private UILabel m_LblBlueMemberCount;

    private int m_RoomId;
    private int m_MyTeamId;
    private bool m_IsShowHelpDropDownList;

    private const string TIMER_CVCWAR_COUNTDOWN = "TimerCVCWarCountDown";
    /// <summary>
    /// Fixed second value passed with each team's count to the UICVCWar029 text; no code in this
    /// class changes it.
    /// </summary>
    private int m_nTotalMemberCount = 50;
    /// <summary>
    /// Set at the end of OnShow and cleared in OnDestroy, so it is non-null only while a shown
    /// instance exists.
    /// </summary>
    public static CVCWarFight InstanceCVCWarFight = null;


    private string CVC_SCORE_REC = "cvc_score_rec";

    private const int ASK_HELP_CD = 10;
    public CVCWarFight()
        : base("CVCWarFight")
    {
        isDefault = true;
    }
    /// <summary>
    /// Set to true just before the subtype 6 request in OnClick; no code in this class resets it.
    /// </summary>
    public static bool bIsShowMyTotalPanel = false;
    override public void OnStart()
    {
        base.OnStart();

        m_BtnQuit = GetChild("UIControl/TopRight/btnQuit");
        m_BtnAskHelp = GetChild("UIControl/TopRight/btnAskHelp");
        m_BtnGroup = GetChild("UIControl/TopRight/btnGroup");
        m_BtnAskFriendHelp = GetChild("UIControl/TopRight/btnGroup/btnAskFriendHelp");
        m_BtnAskGuildHelp = GetChild("UIControl/TopRight/btnGroup/btnAskGuildHelp");

        m_SprtRedTeamDead = GetChild("UIControl/Top/redTeamHead/sprtDead");
        m_SprtBlueTeamDead = GetChild("UIControl/Top/blueTeamHead/sprtDead");

        m_LblRedTeamPoints = GetChild<UILabel>("UIControl/Top/lblRedTeamPoints");
        m_LblBlueTeamPoints = GetChild<UILabel>("UIControl/Top/lblBlueTeamPoints");
        m_LblTimeCountDown = GetChild<UILabel>("UIControl/Top/lblTimeCountDown");

        m_LblRedMemberCount = GetChild<UILabel>("UIControl/Top/lblRedMemerCount");
        m_LblBlueMemberCount = GetChild<UILabel>("UIControl/Top/lblBlueMemerCount");

        m_LblKillMonsterPoints = GetChild<UILabel>("UIControl/TopLeft/lblMonsterPoints");
        m_LblKillElitePoints = GetChild<UILabel>("UIControl/TopLeft/lblKillElitePoints");
        m_LblKillPlayerPoints = GetChild<UILabel>("UIControl/TopLeft/lblKillPlayerPoints");
        m_LblMyPoints = GetChild<UILabel>("UIControl/TopLeft/lblMyPoints");
        m_BtnShowPoints = GetChild("UIControl/TopLeft/btnShowPoints"); 

        // Collapses the help button group with zero duration so that it starts hidden.
        // m_IsShowHelpDropDownList becomes false when that tween finishes.
        ShowHelpDropDownList(false, true);
    }


    override public void OnDestroy()
    {
        m_BtnQuit = null;
        m_BtnAskHelp = null;
        m_BtnAskFriendHelp = null;
        m_BtnAskGuildHelp = null;
        m_LblBlueTeamPoints = null;
        m_LblTimeCountDown = null;

        m_LblRedMemberCount = null;
        m_LblBlueMemberCount = null;

        m_SprtRedTeamDead = null;
        m_SprtBlueTeamDead = null;

        m_LblKillMonsterPoints = null;
        m_LblKillElitePoints = null;
        m_LblKillPlayerPoints = null;
        m_LblMyPoints = null;
        TimerManager.DestroyTimer(TIMER_CVCWAR_COUNTDOWN);

        if (ObjectManager.mRole != null)
        {
            // Unregisters only when a role exists, which is the same condition under which OnShow
            // registered.
            RecordSystem.UnRegistRecordCallback(CVC_SCORE_REC, this);
            BindPropManager.UnBindProp(ObjectManager.mRole, "Dead", OnDead);
        }
        InstanceCVCWarFight = null;
        base.OnDestroy();
    }

    override public void OnShow()
    {
        base.OnShow();

        // Resets team points, counts and NPC markers before the room data request goes out.
        InitData();

        ReqFightData();

        if (!GUIManager.HasView<CrossChatMainPanel>())
        {
            GUIManager.ShowView<CrossChatMainPanel>();
        }

        if (ObjectManager.mRole != null)
        {
            BindPropManager.BindProp(ObjectManager.mRole, "Dead", OnDead, true);
            RecordSystem.RegistRecordCallback(CVC_SCORE_REC, this);
            // Rows added before the callback was registered raise no event, so they are replayed
            // through on_record_add_row here to fill the labels now.
            QueryRecordData();           
        }
        InstanceCVCWarFight = this;
    }

    private void QueryRecordData()
    {
        IGameObj gobj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (null == gobj)
        {
            return;
        }
        int nRecordCount = gobj.GetRecordRows(CVC_SCORE_REC);
        if(nRecordCount > 0)
        {
            for (int i = 0; i < nRecordCount; i++)
            {
                on_record_add_row(CVC_SCORE_REC, i, nRecordCount);
            } 
        }
    }

    #region IDataView
    ///创建属性表格
    public void on_create_view(int view_id, int capacity)
    {

    }

    ///删除属性表格
    public void on_delete_view(int view_id)
    {

    }

    ///修改属性表格个数
    public void on_view_property(int view_id, int count)
    {

    }

    ///增加对象行
    public void on_view_add(int view_id, int obj_index)
    {

    }

    ///删除对象行
    public void on_view_remove(int view_id, int obj_index)
    {

    }

    ///修改对象某字段
    public void on_view_object_property(int view_id, int obj_index, int count)
    {

    }

    ///修改对象某字段
    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {

    }
    public void on_record_table(int nRecordCount)
    {

    }

    /// <summary>
    /// Reads both columns of row nRow and updates the label for that type; nRows is not used.
    /// </summary>
    public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        IGameObj gobj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (null == gobj)
        {
            return;
        }
        int iType = 0;
        int iScore = 0;
        gobj.QueryRecordInt(strRecordName, nRow, (int)CVC_SCORE_REC_COLS.CVC_SCORE_COLS_SCORE_TYPE, ref iType);
        gobj.QueryRecordInt(strRecordName, nRow, (int)CVC_SCORE_REC_COLS.CVC_SCORE_COLS_SCORE, ref iScore);
        SetPointsByType(iType, iScore);
    }

    /// <summary>
    /// Removing a row changes no label, so the last score shown for that type stays.
    /// </summary>
    public void on_record_remove_row(string strRecordName, int nRow)
    {

    }

    public void on_record_grid(string strRecordName, int nCount)
    {

    }
    /// <summary>
    /// A change to either column re-reads both columns, because the type is needed to pick the
    /// label; nCol is not used. For example, a row with type 2 and score 40 sets the monster label
    /// to 40.
    /// </summary>
    public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        IGameObj gobj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (null == gobj)
        {
            return;
        }
        int iType = 0;
        int iScore = 0;
        gobj.QueryRecordInt(strRecordName, nRow, (int)CVC_SCORE_REC_COLS.CVC_SCORE_COLS_SCORE_TYPE, ref iType);
        gobj.QueryRecordInt(strRecordName, nRow, (int)CVC_SCORE_REC_COLS.CVC_SCORE_COLS_SCORE, ref iScore);
        SetPointsByType(iType, iScore);
    }
    /// <summary>
    /// Clearing the record leaves every label at its last value.
    /// </summary>
    public void on_record_clear(string strRecordName)
    {

    }

    #endregion

    private void SetPointsByType(int iType, int iScore)
    {
        switch (iType)
        {
            case (int)CVC_SCORE_TYPE.CVC_SCORE_PLAYER:
                SetMyScorePanleData(m_LblKillPlayerPoints, iScore);
                break;
            case (int)CVC_SCORE_TYPE.CVC_SCORE_NPC:
                SetMyScorePanleData(m_LblKillMonsterPoints, iScore);
                break;
            case (int)CVC_SCORE_TYPE.CVC_SCORE_ELITE_NPC:
                SetMyScorePanleData(m_LblKillElitePoints, iScore);
                break;
        }
    }



    private void ReqFightData()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CVC_WAR_ROOM, 1);
    }

    /// <summary>
    /// A Dead value of 1 starts the revive countdown with the configured time, 0 ends it, and any
    /// other value does nothing.
    /// </summary>
    private void OnDead(IGameSceneObj IObj)
    {
        int dead = 0;
        IObj.QueryPropInt("Dead", ref dead);
        if (dead == 0)
        {
            CVCWarDeathCountDown.EndCountDown();
        }
        else if (dead == 1)
        {
            CVCWarDeathCountDown.StartCountDown(CVCWarCfg.GetReviveTime());
        }

    }
    private void InitData()
    {

        // nLeftTime 0 still passes SetTeamData's check of >= 0, so a countdown is started with
        // zero.
        SetTeamData(0, 0, 0, 0, 0, 0, 0, 0);

        SetTeamPoints(0, 0);

    }
    #region Click
    override public void OnClick(GameObject sender, object param)
    {
        if (sender == m_BtnQuit)
        {
            // The quit request is sent only from OnConfrimQuit, after the player confirms the
            // message box.
            SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetString("UICVCWar020"), PromptType.Style.CANCEL, OnConfrimQuit, null, null, null); ;
        }
        else if (sender == m_BtnAskHelp)
        {
            if (m_BtnGroup != null)
            {
                // The open state flips only when the tween finishes, so a second click during the
                // animation reads the old state and plays the same direction again.
                ShowHelpDropDownList(!m_IsShowHelpDropDownList);
            }
        }
        else if (sender == m_BtnAskFriendHelp)
        {
            // Both help buttons take their cooldown length from CVCWarCfg. A rejected click shows
            // a tip and returns before base.OnClick.
            if (!Instance.Get<ButtonCoolTimerManager>().Click(m_BtnAskFriendHelp, CVCWarCfg.GetHelpCD()))
            {
                SystemText.ShowMsgTips(TextManager.GetString("UI110033"), PromptType.Style.OK);
                return;
            }
            AskHelp(1);            
        }
        else if (sender == m_BtnAskGuildHelp)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(m_BtnAskGuildHelp, CVCWarCfg.GetHelpCD()))
            {
                SystemText.ShowMsgTips(TextManager.GetString("UI110033"), PromptType.Style.OK);
                return;
            }
            AskHelp(2);
        }
        else if (sender == m_BtnShowPoints)
        {
            // The branch returns without calling base.OnClick.
            bIsShowMyTotalPanel = true;
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CVC_WAR_ROOM, 6);
            return;
        }
        base.OnClick(sender, param);
    }
    /// <summary>
    /// Plays the group's TweenScale forward to show and in reverse to hide, easing over 0.5
    /// seconds, or over 0 when bReverseImmediately is set; the finish callback records the new
    /// state. Without a TweenScale nothing moves and the flag keeps its value.
    /// </summary>
    private void ShowHelpDropDownList(bool bShow, bool bReverseImmediately = false)
    {
        TweenScale tween = m_BtnGroup.GetComponent<TweenScale>();
        if (tween != null)
        {
            tween.method = UITweener.Method.EaseInOut;
            if (bReverseImmediately)
            {
                tween.duration = 0;
            }
            else
            {
                tween.duration = 0.5f;
            }

            if (bShow)
            {
                tween.SetOnFinished(PopOutFinished);
                tween.PlayForward();
            }
            else
            {
                tween.SetOnFinished(PopInFinished);
                tween.PlayReverse();
            }
        }
    }
    private void PopInFinished()
    {
        m_IsShowHelpDropDownList = false;
    }
    private void PopOutFinished()
    {
        m_IsShowHelpDropDownList = true;
    }

    private void OnConfrimQuit(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CVC_WAR_ROOM, 2);
    }

    private void Close()
    {
        GUIManager.DestroyView<CVCWarFight>();
    }

    /// <summary>
    /// 设置团队基本信息
    /// </summary>
    /// <param name="nLeftTime">剩余时间，单位为秒</param>
    /// <param name="nRedMemberCount">红方成员数量</param>
    /// <param name="nBlueMemberCount">蓝方成员数量</param>
    public void SetTeamData(int nLeftTime, int nRedMemberCount, int nBlueMemberCount, int nRedTeamPoints, int nBlueTeamPoints, int nRedNpcState, int nBlueNpcState, int nRoomId)
    {
        ChangeRedNpcHeadByState(nRedNpcState);
        ChangeBlueNpcHeadByState(nBlueNpcState);
        SetTeamPoints(nRedTeamPoints, nBlueTeamPoints);
        SetRedTeamMemberCount(nRedMemberCount);
        SetBlueTeamMemberCount(nBlueMemberCount);
        // The room id is kept so that AskHelp can put it into the help message.
        m_RoomId = nRoomId;
        // A negative nLeftTime starts no countdown, so a caller can update the rest of the display
        // without touching the timer. A value of 0 or more is passed as the count to
        // TIMER_CVCWAR_COUNTDOWN.
        if (nLeftTime >= 0)
        {
            TimerManager.AddTimerCount(TIMER_CVCWAR_COUNTDOWN, nLeftTime, OnActivityTimerUpdate);
        }

    }
    /// <summary>
    /// 设置积分面板
    /// </summary>
    /// <param name="myLable">积分标签</param>
    /// <param name="iScore">积分</param>
    public void SetMyScorePanleData(UILabel myLable, int iScore)
    {
        if (myLable != null)
        {
            myLable.text = iScore.ToString();
        }
        if (m_LblMyPoints != null)
        {
            // The total is rebuilt from the three labels' current text, each parsed with fallback
            // 0, so it follows whatever was last shown. For example, labels of 10, 5 and 3 give
            // 18.
            m_LblMyPoints.text = (UtilTools.IntParse(m_LblKillMonsterPoints.text, 0) + UtilTools.IntParse(m_LblKillElitePoints.text, 0) + UtilTools.IntParse(m_LblKillPlayerPoints.text, 0)).ToString();
        }
    }
    /// <summary>
    /// 设置两个团队积分
    /// </summary>
    /// <param name="nRedTeamPoints">红方积分</param>
    /// <param name="nBlueTeamPoints">蓝方积分</param>
    public void SetTeamPoints(int nRedTeamPoints, int nBlueTeamPoints)
    {
        if (m_LblRedTeamPoints != null)
        {
            m_LblRedTeamPoints.text = nRedTeamPoints.ToString();
        }
        if (m_LblBlueTeamPoints != null)
        {
            m_LblBlueTeamPoints.text = nBlueTeamPoints.ToString();
        }
    }

    /// <summary>
    /// 设置红方阵营积分
    /// </summary>
    /// <param name="nPoints">积分</param>
    public void SetRedTeamPoints(int nPoints)
    {
        if (m_LblRedTeamPoints != null)
        {
            m_LblRedTeamPoints.text = nPoints.ToString();
        }
    }

    /// <summary>
    /// 设置蓝方阵营积分
    /// </summary>
    /// <param name="nPoints">积分</param>
    public void SetBlueTeamPoints(int nPoints)
    {
        if (m_LblBlueTeamPoints != null)
        {
            m_LblBlueTeamPoints.text = nPoints.ToString();
        }
    }

    /// <summary>
    /// 设置红方阵营人数
    /// </summary>
    /// <param name="nCount">人数</param>
    public void SetRedTeamMemberCount(int nCount)
    {
        if (m_LblRedMemberCount != null)
        {
            // Shows the count together with m_nTotalMemberCount; for example, 12 members is
            // formatted with 12 and 50.
            m_LblRedMemberCount.text = TextManager.GetString("UICVCWar029", nCount, m_nTotalMemberCount);
        }
    }

    /// <summary>
    /// 设置蓝方阵营人数
    /// </summary>
    /// <param name="nCount">人数</param>
    public void SetBlueTeamMemberCount(int nCount)
    {
        if (m_LblBlueMemberCount != null)
        {
            m_LblBlueMemberCount.text = TextManager.GetString("UICVCWar029", nCount, m_nTotalMemberCount);
        }
    }

    private void OnActivityTimerUpdate(int count, params object[] args)
    {
        if (m_LblTimeCountDown == null)
        {
            return;
        }
        // Runs on each timer tick with the remaining count; the label check skips updates after
        // OnDestroy has cleared the label.
        m_LblTimeCountDown.text = GameDefine.ConvertSecsToMinute(count);
    }

    public void ChangeRedNpcHeadByState(int nState)
    {
        // The int is cast to CVC_NPC_STATE: NONE and OK hide the dead marker, DEAD shows it, and
        // any other value leaves the marker as it is.
        CVCWarManager.CVC_NPC_STATE cnstate = (CVCWarManager.CVC_NPC_STATE)nState;
        switch (cnstate)
        {
            case CVCWarManager.CVC_NPC_STATE.CVC_NPC_STATE_NONE:
                m_SprtRedTeamDead.SetActive(false);
                break;
            case CVCWarManager.CVC_NPC_STATE.CVC_NPC_STATE_OK:
                m_SprtRedTeamDead.SetActive(false);
                break;
            case CVCWarManager.CVC_NPC_STATE.CVC_NPC_STATE_DEAD:
                m_SprtRedTeamDead.SetActive(true);
                break;
        }
 
    }

    public void ChangeBlueNpcHeadByState(int nState)
    {
        // Uses the same mapping as ChangeRedNpcHeadByState, applied to the blue side's marker.
        CVCWarManager.CVC_NPC_STATE cnstate = (CVCWarManager.CVC_NPC_STATE)nState;
        switch (cnstate)
        {
            case CVCWarManager.CVC_NPC_STATE.CVC_NPC_STATE_NONE:
                m_SprtBlueTeamDead.SetActive(false);
                break;
            case CVCWarManager.CVC_NPC_STATE.CVC_NPC_STATE_OK:
                m_SprtBlueTeamDead.SetActive(false);
                break;
            case CVCWarManager.CVC_NPC_STATE.CVC_NPC_STATE_DEAD:
                m_SprtBlueTeamDead.SetActive(true);
                break;
        }

    }
    #endregion
    private void AskHelp(int nHelpType)
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }
        CRoleObject roleObj = ObjectManager.mRole;
        if (roleObj == null)
        {
            return;
        }

        if (roleObj.mDataObject != null)
        {
            // Camp is read into m_MyTeamId on every request; without a data object the previous
            // value is reused.
            roleObj.mDataObject.QueryPropInt("Camp", ref m_MyTeamId);
        }

        string strTitle = TextManager.GetString("UICVCWar022");
        // Joins team, room and role uid with '#', so camp 1 in room 205 gives 1#205# followed by
        // the uid. The result is wrapped in a CVCWar UrlData with quality 3 and sent as a wide
        // string under room subtype 3, along with the help type (1 for friends, 2 for guild).
        string strData = UtilTools.StringBuilder(m_MyTeamId, '#', m_RoomId, '#', roleObj.mstrUid);
        UrlData urlData = new UrlData(UrlData.UrlType.CVCWar, strTitle, strData);
        urlData.quality = 3;
        string strUrl = urlData.ToString();
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CVC_WAR_ROOM, 3, nHelpType, WideString.ToWideString(strUrl));
        SystemText.ShowMsgTips(TextManager.GetString("UICVCWar028"), PromptType.Style.OK);
    }
}
