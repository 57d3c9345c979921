/*
 * Drives the target frame for whatever object the player has selected, filling either a
 * player-style panel or an NPC panel. onSelectionChange unbinds the previous target, lays out the
 * chosen panel and subscribes handlers to the target's properties, such as HP, shield, linked HP
 * and current skill. Those handlers redraw the bars and labels as values change. For guild team
 * bosses it also follows the "buff_list_rec" record: rows become pooled BufferVo entries, each
 * with a per-buff countdown timer, drawn through a custom grid. Hiding, entering a role, leaving a
 * scene or destroying the view all unbind the target and clear the selection.
 */
using ZenvaLor.Interface;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ThirdPlayerContainer : MainViewContainer
    , IRecord
{
    /// <summary>
    /// Combined with a buff's config id to name that buff's countdown timer, so each config has at
    /// most one countdown running.
    /// </summary>
    private string bufPrefix = "NpcBufHead_";
    /// <summary>
    /// Name of the record on the selected object whose rows hold the buffs: column 1 is the config
    /// id, column 2 the add time and column 3 the lifetime.
    /// </summary>
    const string GUILD_BOSS_BUFFER_RECORD = "buff_list_rec";
    /// <summary>
    /// The two timer names are fixed strings, so starting a new skill-name display replaces any
    /// running one instead of stacking a second.
    /// </summary>
    const string TIMER_DELAY_DESTROY_SKILLNAME = "ThirdPlayerContainer.DelaySkillName";
    const string TIMER_REPEAT_UPDATE_SKILLNAME = "ThirdPlayerContainer.RepeatSkillName";
    /// <summary>
    /// Pool id under which BufferVo objects are popped and pushed back; every entry removed from
    /// objBufferList is returned here.
    /// </summary>
    const int GUILD_BOSS_BUFFER_POOL = 2030;

    /// <summary>
    /// Role panel widgets, used for players and for "BattleNpc" targets; filled by path lookup in
    /// OnStart.
    /// </summary>
    public GameObject pan_Friend;
    public UILabel roleHpLabel;
    public UILabel roleLevel;
    public UILabel roleNameLabel;
    public UISprite roleHpfore;
    public UISprite roleHpAnisp;
    public TweenWidth roleHpAni;
    public UITexture head;

    /// <summary>
    /// NPC panel widgets; the Foreground sprite shows the current HP and Foreground2 is the
    /// trailing bar that TweenWidth animates down to it.
    /// </summary>
    public GameObject pan_NPC;
    public UILabel npcHpLabel;
    UILabel npcHpPercent;
    public UILabel npcLevel;
    public UILabel npcNameLabel;
    public UILabel npcSkillName;
    public UILabel m_LblCurSkillName;
    public UISprite npcHpfore;
    public UISprite npcHpAnisp;
    public TweenWidth npcHpAni;

    /// <summary>
    /// Widgets for the linked second HP bar, shown only while the target's ShowLinkHP property is
    /// non-zero.
    /// </summary>
    GameObject geminiObj;
    UILabel geminiNameLabel;
    UILabel geminiNpcHpLabel;
    UISprite geminiNpcHpfore;

    public GameObject mGuardNode;
    public UILabel hpGuardLabel;
    public UISprite hpGuardfore;
    public UISprite npcLevelBG;

    public UIButton mBtnAddFriend;
    public UIButton mBtnPrivateChat;
    /// <summary>
    /// Full pixel width of the HP and linked-HP bars; each bar's width is its HP fraction times
    /// this value.
    /// </summary>
    int width = 191;
    /// <summary>
    /// Full pixel width of the shield bar.
    /// </summary>
    int guardWidth = 220;
    /// <summary>
    /// Values last read from the target. OnHPChanged forces maxHp to 1 when hp reads 0.
    /// </summary>
    long hp;
    long maxHp;
    long guardhp;
    long guardmaxHp;
    long geminiHp;
    long geminiMaxHp;
    /// <summary>
    /// Set to 1 when the role panel is in use and to 0 when the NPC panel is in use; the HP
    /// handlers pick which bar to draw from it.
    /// </summary>
    int m_isNpc;
    /// <summary>
    /// Target whose properties are currently bound; UnBindProp reads it, so it must still hold the
    /// old target when unbinding.
    /// </summary>
    public CGameObject mCurSelectObj;

    /// <summary>
    /// One entry per distinct buff config, in the order rows were added; on_record_remove_row
    /// treats record row numbers as indexes into this list.
    /// </summary>
    public List<BufferVo> objBufferList = new List<BufferVo>();
    UIGrid bufferGrid;

    /// <summary>
    /// Clickable area that toggles the buff introduction panel, and the label that briefly shows a
    /// newly added buff's name.
    /// </summary>
    GameObject mBuffMenuClick;
    UILabel mBuffIntroduction;

    //npchp血条是否归零，用于hp变为0的时候只显示灰色hp，规避红绿交错显示的问题
    bool mbHPZero = false;


    public ThirdPlayerContainer(GameObject go) :
        base(go, false, true, true)
    { }

    /// <summary>
    /// Detaches the tween-finish callbacks before dropping the widget references, then cancels the
    /// skill-name timers.
    /// </summary>
    public override void OnDestroy()
    {
        EventDelegate.Remove(roleHpAni.onFinished, OnHPChangeFinish);
        EventDelegate.Remove(npcHpAni.onFinished, OnHPChangeFinish);
        pan_Friend = null;
        roleHpLabel = null;
        roleLevel = null;
        roleNameLabel = null;
        roleHpfore = null;
        roleHpAnisp = null;
        roleHpAni = null;
        npcHpfore = null;
        npcHpAnisp = null;
        npcHpAni = null;
        head = null;
        pan_NPC = null;
        npcHpLabel = null;
        npcLevel = null;
        npcNameLabel = null;
        npcSkillName = null;
        m_LblCurSkillName = null;
        npcHpfore = null;
        npcLevelBG = null;
        mBtnAddFriend = null;
        mBtnPrivateChat = null;

        mGuardNode = null;
        hpGuardLabel = null;
        hpGuardfore = null;

        geminiObj = null;
        geminiNameLabel = null;
        geminiNpcHpLabel = null;
        geminiNpcHpfore = null;
        mBuffMenuClick = null;
        mBuffIntroduction = null;

        // Both skill-name timers call back into m_LblCurSkillName; cancelling them stops a fade
        // from touching the label after teardown.
        ClearSkillNameTimer();

        base.OnDestroy();
    }

    /// <summary>
    /// Resolves every widget by its child path, hooks the HP tweens' finish event and prepares the
    /// buff grid. It must run before any selection handler, since those use these fields without
    /// null checks.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();

        head = GetChild<UITexture>("Role/Head");
        roleNameLabel = GetChild<UILabel>("Role/Name");
        roleHpLabel = GetChild<UILabel>("Role/hp/HP");
        roleLevel = GetChild<UILabel>("Role/Level");
        roleHpfore = GetChild<UISprite>("Role/hp/Progress Bar/Foreground");
        roleHpAnisp = GetChild<UISprite>("Role/hp/Progress Bar/Foreground2");
        roleHpAni = GetChild<TweenWidth>("Role/hp/Progress Bar/Foreground2");
        // The role and NPC tweens share OnHPChangeFinish, which adjusts both panels' sprites
        // whichever tween finished.
        EventDelegate.Add(roleHpAni.onFinished, OnHPChangeFinish);

        npcNameLabel = GetChild<UILabel>("Npc/Name");
        npcSkillName = GetChild<UILabel>("Npc/SkillName");
        m_LblCurSkillName = GetChild<UILabel>("Npc/CurSkillName");

        // Both skill labels start hidden by alpha 0; ShowNpc* only changes alpha, so the labels
        // stay active.
        ShowNpcSkillName(false, string.Empty);
        ShowNpcCurSkillName(false, string.Empty);

        npcHpLabel = GetChild<UILabel>("Npc/hp/HP");
        npcHpPercent = GetChild<UILabel>("Npc/hp/HPPercent");
        npcLevel = GetChild<UILabel>("Npc/Level");
        npcHpfore = GetChild<UISprite>("Npc/hp/Progress Bar/Foreground");
        npcHpAnisp = GetChild<UISprite>("Npc/hp/Progress Bar/Foreground2");
        npcHpAni = GetChild<TweenWidth>("Npc/hp/Progress Bar/Foreground2");
        EventDelegate.Add(npcHpAni.onFinished, OnHPChangeFinish);


        mGuardNode = GetChild("Role/guardhp");
        hpGuardLabel = GetChild<UILabel>("Role/guardhp/HP");
        hpGuardfore = GetChild<UISprite>("Role/guardhp/Progress Bar/Foreground");
        npcLevelBG = GetChild<UISprite>("Npc/NPCBg1");

        pan_Friend = GetChild("Role");
        pan_NPC = GetChild("Npc");

        geminiObj = GetChild("Npc/GeminiNpc");
        geminiNameLabel = GetChild<UILabel>("Npc/GeminiNpc/GeminiName");
        geminiNpcHpLabel = GetChild<UILabel>("Npc/GeminiNpc/GeminiHp/HP");
        geminiNpcHpfore = GetChild<UISprite>("Npc/GeminiNpc/GeminiHp/Progress Bar/Foreground");

        bufferGrid = GetChild<UIGrid>("Npc/Buffers/UIGrid");
        // The grid calls OnGridChange for each item it draws; StartCustom puts it into custom-data
        // mode, which AddCustomData and UpdateCustomData rely on.
        bufferGrid.BindCustomCallBack(OnGridChange);
        bufferGrid.StartCustom();

        mBuffMenuClick = GetChild("Npc/BuffMenuClick");
        mBuffIntroduction = GetChild<UILabel>("Npc/BuffIntroduction");
        // The introduction label starts hidden; OnBufferAdd checks its active state to decide
        // between showing a buff name at once or after a delay.
        mBuffIntroduction.gameObject.SetActive(false);
    }

    #region View事件响应
    /// <summary>
    /// Clicks on the buff menu area toggle BuffIntroductionPanel and return true; clicks on
    /// anything else return false.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        // The panel opens only when BufferManager's own roleBufferList is non-empty. An already
        // open panel is closed instead.
        if (go == mBuffMenuClick)
        {
            //判断是否已存在面板 
            if(!GUIManager.HasView<BuffIntroductionPanel>())
            {
                //判断Buff数量
                if(Instance.Get<BufferManager>().roleBufferList.Count > 0)
                    GUIManager.ShowView<BuffIntroductionPanel>(BuffIntroductionPanel.IntroductionSource.ThirdPlayer);
            }
            else if (GUIManager.HasView<BuffIntroductionPanel>())
            {
                GUIManager.DestroyView<BuffIntroductionPanel>();
            }

            return true;
        }
        else
            return false;
    }

    #endregion

    #region 隐藏
    /// <summary>
    /// Entering a role while the frame is visible hides it and drops the binding to the old target.
    /// If the frame is not visible, nothing changes.
    /// </summary>
    public override void OnRoleEnter()
    {
        base.OnRoleEnter();
        if (Active)
        {
            this.Active = false;

            this.UnBindProp();
            mCurSelectObj = null;
        }
    }

    /// <summary>
    /// Same teardown as OnRoleEnter, run when the scene is left.
    /// </summary>
    public override void OnSceneExit()
    {
        base.OnSceneExit();

        if (Active)
        {
            this.Active = false;
            this.UnBindProp();

            mCurSelectObj = null;
        }
    }

     /// <summary>
     /// Removes the tween hooks that OnStart added, restores all four bars to full width, then
     /// unbinds and clears the target.
     /// </summary>
     public override void OnHide()
    {
        EventDelegate.Remove(roleHpAni.onFinished, OnHPChangeFinish);
        EventDelegate.Remove(npcHpAni.onFinished, OnHPChangeFinish);

        // Resetting the trailing bars to 191 means the next target's first HP tween starts from a
        // full bar, since each tween's "from" is the trailing sprite's current width.
        npcHpfore.width = 191;
        npcHpAnisp.width = 191;
        roleHpfore.width = 191;
        roleHpAnisp.width = 191;

        this.Active = false;
        this.UnBindProp();
        mCurSelectObj = null;

        base.OnHide();
    }
    #endregion

    #region 初始化
    /// <summary>
    /// Hides both panels so the caller can show just one, marks the frame active and positions both
    /// panels. Cross-server fight scenes use an offset of (-90, -110); all other scenes use (-30,
    /// -53.4).
    /// </summary>
    void Init()
    {
        pan_Friend.SetActive(false);
        pan_NPC.SetActive(false);
        this.Active = true;
        Vector3 localPosition = Vector3.zero;
        if(CrossServerFightManager.IsCheckCrossFightScene())
        {
            localPosition.x = -90f;
            localPosition.y = -110f;
            pan_Friend.transform.localPosition = localPosition;
            pan_NPC.transform.localPosition = localPosition;
        }
        else
        {
            localPosition.x = -30f;
            localPosition.y = -53.4f;
            pan_Friend.transform.localPosition = localPosition;
            pan_NPC.transform.localPosition = localPosition;
        }
       
    }
    #endregion

    #region 绑定属性

    /// <summary>
    /// Writes the level to both level labels; it does not matter which panel is showing. A null
    /// object hides the whole frame. If the query fails, the label shows the default of 1.
    /// </summary>
    void OnLevelChanged(IGameSceneObj sceneObj)
    {
        if (sceneObj == null)
        {
            OnHide();
            return;
        }

        int level = 1;
        sceneObj.QueryPropInt("Level", ref level);

        if (roleLevel != null)
            roleLevel.text = "" + level;
        if (npcLevel != null)
            npcLevel.text = "" + level;
    }
    /// <summary>
    /// Handles both ShieldHP and MaxShieldHP. Any positive shield swaps the role HP text for the
    /// shield bar and text.
    /// </summary>
    void OnGuardHPChanged(IGameSceneObj sceneObj)
    {
        if (sceneObj == null || hpGuardLabel == null || hpGuardfore == null)
        {
            OnHide();
            return;
        }

        sceneObj.QueryPropInt64("ShieldHP", ref guardhp);
        sceneObj.QueryPropInt64("MaxShieldHP", ref guardmaxHp);

        // Either value at zero or below counts as no shield, so the shield node is hidden and the
        // plain HP label comes back.
        if (guardhp <= 0 || guardmaxHp <= 0)
        {
            SetGuardHpShow(false);
            SetRoleHpLbShow(true);
        }
        else
        {
            SetGuardHpShow(true);
            SetRoleHpLbShow(false);
            // For example, 300 shield out of 1200 gives 0.25, so the bar is 0.25 × 220 = 55 pixels
            // wide.
            float progress = Mathf.Clamp01((float)guardhp / guardmaxHp);
            hpGuardfore.width = (int)(progress * guardWidth);
            hpGuardLabel.text = UtilTools.StringBuilder(guardhp, "/", guardmaxHp);
            if (guardhp <= 0)
            {
                hpGuardfore.gameObject.SetActive(false);
            }
            else
            {
                hpGuardfore.gameObject.SetActive(true);
            }
            
        }
    }


    /// <summary>
    /// Shows the name of the target's current non-Normal skill for 3 seconds, then fades it out. An
    /// empty ShowCurSkill value leaves the label as it is.
    /// </summary>
    void OnSkillChanged(IGameSceneObj sceneObj)
    {
        // The query result is null-checked below through string.IsNullOrEmpty.
        string strSkill = string.Empty;
        sceneObj.QueryPropString("ShowCurSkill" ,ref strSkill);

        if (string.IsNullOrEmpty(strSkill) == false)
        {
            var skillInfo = Instance.Get<SkillControl>().GetSkillInfo(strSkill);
            if(skillInfo != null && skillInfo.Type != SkillType.Normal)
            {
                ShowNpcCurSkillName(true, TextManager.GetNameString(strSkill));
                // Clearing both timers first makes a second skill restart the full 3-second
                // display instead of being cut short by an earlier fade.
                ClearSkillNameTimer();
                // After the delay, TimerDelayDestroySkillNameText starts the repeating fade timer.
                TimerManager.AddDelayTimer(TIMER_DELAY_DESTROY_SKILLNAME, 3f, this.TimerDelayDestroySkillNameText);
            }
            else
            {
                ShowNpcCurSkillName(false, string.Empty);
            }
        }
    }

    /// <summary>
    /// Destroys whichever of the delay and fade timers exist; it is safe to call when neither is
    /// running.
    /// </summary>
    void ClearSkillNameTimer()
    {
        if(TimerManager.IsHaveTimer(TIMER_DELAY_DESTROY_SKILLNAME))
        {
            TimerManager.DestroyTimer(TIMER_DELAY_DESTROY_SKILLNAME);
        }

        if (TimerManager.IsHaveTimer(TIMER_REPEAT_UPDATE_SKILLNAME))
        {
            TimerManager.DestroyTimer(TIMER_REPEAT_UPDATE_SKILLNAME);
        }
    }

    /// <summary>
    /// Hiding sets alpha to 0 rather than deactivating, so the label keeps its text and its active
    /// state. Showing re-activates the label only if it was inactive in the hierarchy.
    /// </summary>
    void ShowNpcCurSkillName(bool bShow, string strText = "")
    {
        if (bShow)
        {
            if(m_LblCurSkillName.gameObject.activeInHierarchy == false)
            {
                m_LblCurSkillName.gameObject.SetActive(true);
            }

            m_LblCurSkillName.alpha = 1f;
            m_LblCurSkillName.text = strText;
        }
        else
        {
            m_LblCurSkillName.alpha = 0f;
        }
    }

    /// <summary>
    /// Same alpha-based show and hide as ShowNpcCurSkillName, but for the NPC's skill-list label.
    /// </summary>
    void ShowNpcSkillName(bool bShow, string strText = "")
    {
        if (bShow)
        {
            if (npcSkillName.gameObject.activeInHierarchy == false)
            {
                npcSkillName.gameObject.SetActive(true);
            }

            npcSkillName.alpha = 1f;
            npcSkillName.text = strText;
        }
        else
        {
            npcSkillName.alpha = 0f;
        }
    }

    /// <summary>
    /// Starts the fade with a zero-interval repeat timer. Each tick, TimerUpdateSkillNameTextAlpha
    /// lowers the alpha a little.
    /// </summary>
    void TimerDelayDestroySkillNameText()
    {
        TimerManager.AddTimerRepeat(TIMER_REPEAT_UPDATE_SKILLNAME, 0f, this.TimerUpdateSkillNameTextAlpha);
    }

    /// <summary>
    /// Each tick subtracts 0.02 from the alpha. Starting from 1, the label reaches 0 after 50
    /// ticks, and the timer then destroys itself.
    /// </summary>
    void TimerUpdateSkillNameTextAlpha()
    {
        var curAlpha = m_LblCurSkillName.alpha;
        curAlpha -= 0.02f;

        if(curAlpha > 0f)
        {
            m_LblCurSkillName.alpha = curAlpha;
        }
        else
        {
            m_LblCurSkillName.alpha = 0f;
            TimerManager.DestroyTimer(TIMER_REPEAT_UPDATE_SKILLNAME);
        }
    }

    /// <summary>
    /// Recomputes the HP bar, text and trailing-bar tween for whichever panel m_isNpc selects. A
    /// target at exactly 0 HP hides the whole frame.
    /// </summary>
    void OnHPChanged(IGameSceneObj sceneObj)
    {
        if (sceneObj == null || roleHpLabel == null || npcHpLabel == null || npcHpfore == null || npcHpfore == null)
        {
            OnHide();
            return;
        }

        sceneObj.QueryPropInt64("HP", ref hp);
        sceneObj.QueryPropInt64("MaxHP", ref maxHp);

        // Zero HP blanks the active panel's text, hides its bars and calls OnHide. That unbinds
        // every property and clears the selection, so no further updates arrive for this target.
        if (hp == 0)
        {
            this.maxHp = 1;
            this.hp = 0;
            if (m_isNpc == 0)
            {
                npcHpLabel.text = string.Empty;
                npcHpPercent.text = string.Empty;
                npcHpAnisp.width = 191;
                npcHpAnisp.gameObject.SetActive(false);
                npcHpfore.gameObject.SetActive(false);
            }
            else
            {
                roleHpLabel.text = string.Empty;
                roleHpAnisp.width = 191;
                roleHpAnisp.gameObject.SetActive(false);
                roleHpfore.gameObject.SetActive(false);
            }
            OnHide();
        }
        else
        {
            // For example, 500 of 1000 HP gives 0.5, so the foreground becomes (int)(0.5 × 191) =
            // 95 pixels. The trailing bar then tweens from its old width down to 95.
            float progress = Mathf.Clamp01((float)hp / maxHp);
            if (m_isNpc == 0)
            {
                npcHpfore.width = (int)(progress * width);
                this.npcHpAni.enabled = true;
                // The tween starts from the trailing sprite's current width, so consecutive hits
                // animate on from wherever the previous tween left it.
                this.npcHpAni.from = npcHpAnisp.width;
                this.npcHpAni.to = npcHpfore.width;
                this.npcHpAni.ignoreTimeScale = false;
            }
            else
            {
                roleHpfore.width = (int)(progress * width);
                this.roleHpAni.enabled = true;
                this.roleHpAni.from = roleHpAnisp.width;
                this.roleHpAni.to = roleHpfore.width;
                this.roleHpAni.ignoreTimeScale = false;
            }
            // NPC text passes both values through ConvertNumber; role text shows raw numbers. With
            // 500/1000 the percent label reads (int)(0.5 × 100) = 50%.
            if (m_isNpc == 0)
            {
                npcHpLabel.text = UtilTools.StringBuilder(ConvertNumber(hp), " / ", ConvertNumber(maxHp));
                npcHpPercent.text = UtilTools.StringBuilder((int)((hp / (float)maxHp) * 100), "%");
                // Only negative HP reaches this branch, because exactly 0 returned earlier. It
                // sets mbHPZero so OnHPChangeFinish hides the trailing bars, and plays a shorter
                // tween with no delay.
                if (hp <= 0)
                {
                    npcHpfore.gameObject.SetActive(false);
                    mbHPZero = true;
                    npcHpAni.duration = 0.5f;
                    npcHpAni.delay = 0;
                }
                else
                {
                    npcHpfore.gameObject.SetActive(true);
                    npcHpAnisp.gameObject.SetActive(true);
                    npcHpAni.duration = 1f;
                    npcHpAni.delay = 0.25f;
                }
                // Restarting the tween from the beginning makes it play with the from, to,
                // duration and delay just set.
                this.npcHpAni.ResetToBeginning();
            }
            else
            {
                roleHpLabel.text = UtilTools.StringBuilder(hp, "/", maxHp);
                if (hp <= 0)
                {
                    roleHpfore.gameObject.SetActive(false);
                    mbHPZero = true;
                    roleHpAni.duration = 0.5f;
                    roleHpAni.delay = 0;
                }
                else
                {
                    roleHpfore.gameObject.SetActive(true);
                    roleHpAnisp.gameObject.SetActive(true);
                    roleHpAni.duration = 1f;
                    roleHpAni.delay = 0.25f;
                }
                this.roleHpAni.ResetToBeginning();
            }
        }
    }

    /// <summary>
    /// 数值取值方式
    /// </summary>
    string ConvertNumber(long value)
    {
        // Values of one million and above are shown as value / 10000, with integer division,
        // followed by the localized "UI230113" text. For example, 2,345,678 becomes "234" plus
        // that text. Smaller values are printed in full.
        long limitValue = 1000000;
        if (value >= limitValue)
        {
            return UtilTools.StringBuilder((value / 10000).ToString() + TextManager.GetUIString("UI230113"));
        }
        else
        {
            return value.ToString();
        }
    }

    /// <summary>
    /// Updates the linked HP bar, but only on the NPC panel and only while ShowLinkHP is non-zero.
    /// Zero linked HP hides the linked text.
    /// </summary>
    void OnGeminiHPChanged(IGameSceneObj sceneObj)
    {
        // The linked bar exists only inside the NPC panel, so role-panel targets are ignored.
        if (m_isNpc != 0) return;
        int linkHP = 0;
        sceneObj.QueryPropInt("ShowLinkHP", ref linkHP);
        if (linkHP == 0) return;

        if (sceneObj == null || geminiNpcHpfore == null || geminiNpcHpLabel == null)
        {
            OnHide();
            return;
        }
        sceneObj.QueryPropInt64("LinkHP", ref geminiHp);
        sceneObj.QueryPropInt64("LinkMaxHP", ref geminiMaxHp);
        if (geminiHp == 0)
        {
            this.geminiMaxHp = 1;
            this.geminiHp = 0;
            geminiNpcHpLabel.text = string.Empty;
            geminiNpcHpLabel.gameObject.SetActive(false);
        }
        else
        {
            // For example, 250 of 1000 linked HP gives 0.25 × 191 = 47 pixels.
            float progress2 = Mathf.Clamp01((float)geminiHp / geminiMaxHp);
            geminiNpcHpfore.width = (int)(progress2 * width);
            geminiNpcHpLabel.text = UtilTools.StringBuilder(ConvertNumber(geminiHp), "/", ConvertNumber(geminiMaxHp));
            geminiNpcHpLabel.gameObject.SetActive(true);
            // Whether the linked foreground is visible depends on the main hp field, the value
            // last read by OnHPChanged.
            if (hp <= 0)
            {
                geminiNpcHpfore.gameObject.SetActive(false);
            }
            else
            {
                geminiNpcHpfore.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Shows or hides the whole linked block as ShowLinkHP changes. When shown, it titles the block
    /// with the localized LinkConfig name in the same [FF2F1E] colour tag as NPC names.
    /// </summary>
    void OnGeminiShowLinkHPChanged(IGameSceneObj sceneObj)
    {
        if (m_isNpc != 0) return;
        if (geminiObj == null) return;
        int val = 0;
        sceneObj.QueryPropInt("ShowLinkHP", ref val);
        if (val == 0)
        {
            geminiObj.SetActive(false);
            return;
        }
        else
        {
            //显示副形态名字
            geminiObj.SetActive(true);
            string linkConifg = string.Empty;
            // The name comes from mCurSelectObj rather than from the sceneObj passed in.
            mCurSelectObj.mDataObject.QueryPropString("LinkConfig", ref linkConifg);

            linkConifg = TextManager.GetNameString(linkConifg);

            geminiNameLabel.text = UtilTools.StringBuilder("[FF2F1E]", linkConifg, "[-]");
        }
    }

    /// <summary>
    /// Has no body; it is bound and unbound with the other properties, and OnHPChanged already
    /// reads MaxHP.
    /// </summary>
    void OnMaxHPChanged(IGameSceneObj sceneObj)
    { }
    /// <summary>
    /// Called when either HP tween finishes. After a drop to zero or below it hides both trailing
    /// bars once and resets the flag.
    /// </summary>
    void OnHPChangeFinish()
    {
        if (mbHPZero)
        {
            mbHPZero = false;
            roleHpAnisp.gameObject.SetActive(false); 
            npcHpAnisp.gameObject.SetActive(false);
        }
        else
        {
            roleHpfore.gameObject.SetActive(true);
            npcHpAnisp.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Selection callback that rebinds the frame to a new target. Certain scene modes return before
    /// anything is touched, leaving the current target and its bindings in place.
    /// </summary>
    public void onSelectionChange(CGameObject selectobj, CGameObject oldselectobj)
    {
        SceneMode sceneMode = NationData.GetSceneMode();
        // Cross-server team work is excluded only when bIsTeamCrossServer is set; local team work
        // still updates the frame.
        if (sceneMode == SceneMode.GuildTowerDenfese ||
            sceneMode == SceneMode.CVCWar ||
            sceneMode == SceneMode.MapMath ||
            sceneMode == SceneMode.OneOnOne ||
            (sceneMode == SceneMode.TeamWork && CrossServerMatchManager.bIsTeamCrossServer)
            )
            return;
        // Unbinding must happen before mCurSelectObj is overwritten, because UnBindProp and
        // UnBindBufferTable work on the old target.
        if (mCurSelectObj != null)
        {
            this.UnBindProp();
        }

        // A null selection stops after unbinding; the panels keep whatever state they had.
        this.mCurSelectObj = selectobj;
        if (mCurSelectObj != null)
        {
            this.Init();
            string name = string.Empty;
            int level = 1;
            //补充，如果是NPC的话，这里姓名处会显示为npc的姓名，NPC的姓名获取方式不同
            CNpcObject npc = mCurSelectObj as CNpcObject;
            // NPC objects that carry mNpcInfo take this branch. Only the other branch binds Level,
            // so these targets' level labels are set once and not updated live.
            if (npc != null && npc.mNpcInfo != null)
            {
                // "BattleNpc" targets are drawn like players: role panel, head portrait, plain
                // name, and m_isNpc set to 1.
                if (npc.mNpcInfo.strScript == "BattleNpc")
                {
                    //战场龙珠NPC特殊处理
                    pan_Friend.SetActive(true);
                    pan_NPC.SetActive(false);
                    mCurSelectObj.mDataObject.QueryPropStringW("Name", ref name);
                    mCurSelectObj.mDataObject.QueryPropInt("Level", ref level);
                    if (roleLevel != null)
                        roleLevel.text = "" + level;

                    string Resource = string.Empty;
                    if (mCurSelectObj.mDataObject.QueryPropString("Resource", ref Resource))
                    {
                        ModelInfo data = RoleConfigManager.GetModelInfo(Resource);
                        string path = string.Empty;
                        if (data != null)
                        {
                            // The portrait index comes from job and sex: job 3 gives touxiang5
                            // when iSex is 1 and touxiang6 otherwise.
                            if (data.iSex == 1)
                            {
                                path = ResourceDefine.IconRoleHeadPath + UtilTools.StringBuilder("touxiang", (data.iJob * 2 - 1).ToString());
                            }
                            else
                            {
                                path = ResourceDefine.IconRoleHeadPath + UtilTools.StringBuilder("touxiang", (data.iJob * 2).ToString());
                            }

                            UtilTools.SetMainTexture(head, path);
                        }
                    }

                    roleNameLabel.text = name;
                    m_isNpc = 1;
                }
                else
                {
                    // Only "GuildTeamBoss" NPCs subscribe to the buff record, so every other
                    // target shows an empty buff grid.
                    if (npc.mNpcInfo.strScript == "GuildTeamBoss")
                    {
                        BindBufferTable();
                    }

                    string titleName = string.Empty;
                    mCurSelectObj.mDataObject.QueryPropStringW("Name", ref titleName);//有称号npc的姓名是玩家名字
                    mCurSelectObj.mDataObject.QueryPropInt("Level", ref level);
                    if (npcLevel != null)
                        npcLevel.text = "" + level;
                    // An empty Name property means a plain NPC, named through its localized
                    // Config. A non-empty Name is a titled NPC, which shows that name and clears
                    // the head texture's material.
                    if (string.IsNullOrEmpty(titleName))
                    {
                        mCurSelectObj.mDataObject.QueryPropString("Config", ref name);
                        name = TextManager.GetNameString(name);
                        pan_Friend.SetActive(false);
                        pan_NPC.SetActive(true);
                        string strSkill = string.Empty;
                        strSkill = npc.mstrSkillName;
                        var iNpcType = npc.mNpcInfo.iNpcType;
                        // NPC type 2 gets the "jingying" level background and higher types get
                        // "boss"; both list their skills. Types below 2 hide the skill label and
                        // keep the current background.
                        if(iNpcType >= 2)
                        {
                            ShowNpcSkillName(false, string.Empty);
                            if(iNpcType == 2)
                            {
                                npcLevelBG.spriteName = "jingying";
                            }
                            else
                            {
                                npcLevelBG.spriteName = "boss";
                            }

                            // mstrSkillName is comma separated and empty entries are skipped. For
                            // example, "a,,b" becomes the localized a, then b, each followed by a
                            // space.
                            if(strSkill.Length > 0)
                            {
                                string[] arr = strSkill.Split(',');
                                int Lenth = arr.Length;
                                string skillNames = string.Empty;
                                for (int i = 0; i < Lenth; i++)
                                {
                                    if (arr[i] != string.Empty)
                                        skillNames = UtilTools.StringBuilder(skillNames, TextManager.GetNameString(arr[i]), " ");
                                }
                                ShowNpcSkillName(true, skillNames);
                            }
                            else
                            {
                                ShowNpcSkillName(false, string.Empty);
                            }
                        }
                        else
                        {
                            ShowNpcSkillName(false, string.Empty);
                        }

                        npcNameLabel.text = UtilTools.StringBuilder("[FF2F1E]", name, "[-]");
                    }
                    else
                    {
                        pan_Friend.SetActive(false);
                        pan_NPC.SetActive(true);
                        head.material = null;
                        npcNameLabel.text = UtilTools.StringBuilder("[FF2F1E]", titleName, "[-]");
                    }
                    m_isNpc = 0;
                }
            }
            else
            {
                // Objects without NPC info subscribe to Level here. UnBindProp always unbinds
                // Level, so it stays paired with this call.
                BindPropManager.BindProp(mCurSelectObj, "Level", OnLevelChanged);
                // Only player and NPC types are handled; any other type keeps the panels hidden by
                // Init but still gets the HP bindings below.
                switch (mCurSelectObj.miType)
                {
                    case CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER:
                        pan_Friend.SetActive(true);
                        pan_NPC.SetActive(false);
                        mCurSelectObj.mDataObject.QueryPropStringW("Name", ref name);
                        mCurSelectObj.mDataObject.QueryPropInt("Level", ref level);
                        if (roleLevel != null)
                            roleLevel.text = "" + level;
                        string Resource = string.Empty;
                        if (mCurSelectObj.mDataObject.QueryPropString("Resource", ref Resource))
                        {
                            ModelInfo n = RoleConfigManager.GetModelInfo(Resource);
                            string path = string.Empty;
                            if (n != null)
                            {
                                if (n.iSex == 1)
                                {
                                    path = ResourceDefine.IconRoleHeadPath + UtilTools.StringBuilder("touxiang", (n.iJob * 2 - 1).ToString());
                                }
                                else
                                {
                                    path = ResourceDefine.IconRoleHeadPath + UtilTools.StringBuilder("touxiang", (n.iJob * 2).ToString());
                                }

                                UtilTools.SetMainTexture(head, path);
                            }
                        }

                        roleNameLabel.text = name;
                        m_isNpc = 1;
                        break;
                    // Same plain or titled NPC split as above, except no skill names are shown and
                    // the level background is chosen from iType.
                    case CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC:
                        {
                            string titleName = string.Empty;
                            mCurSelectObj.mDataObject.QueryPropStringW("Name", ref titleName);
                            mCurSelectObj.mDataObject.QueryPropInt("Level", ref level);
                            if (npcLevel != null)
                                npcLevel.text = "" + level;
                            if (string.IsNullOrEmpty(titleName))
                            {
                                mCurSelectObj.mDataObject.QueryPropString("Config", ref name);
                                name = TextManager.GetNameString(name);
                                pan_Friend.SetActive(false);
                                pan_NPC.SetActive(true);
                                string strSkill = string.Empty;
                                if (strSkill == string.Empty)
                                {
                                    ShowNpcSkillName(false, string.Empty);
                                }

                                int iType = 0;

                                if(npc != null && npc.mNpcInfo != null)
                                {
                                    iType = npc.mNpcInfo.iNpcType;
                                }
                                else
                                {
                                    LogSystem.LogWarning("npc info data error!: mCurSelectObj" + "mstrModel: " + mCurSelectObj.mstrModel + " mstrIdent:" + mCurSelectObj.mstrIdent + " serverID:" + mCurSelectObj.serverID);
                                }

                                if (iType == 2)
                                {
                                    npcLevelBG.spriteName = "jinying";
                                }
                                else if (iType > 2)
                                {
                                    npcLevelBG.spriteName = "boss";
                                }

                                npcNameLabel.text = UtilTools.StringBuilder("[FF2F1E]", name, "[-]");
                            }
                            else
                            {
                                head.material = null;
                                npcNameLabel.text = UtilTools.StringBuilder("[FF2F1E]", titleName, "[-]");
                            }
                            m_isNpc = 0;
                        }                      
                        break;
                }
            }
            // These bindings apply to every target that got past the checks above; UnBindProp
            // removes the same set.
            BindPropManager.BindProp(mCurSelectObj, "HP", OnHPChanged);
            BindPropManager.BindProp(mCurSelectObj, "MaxHP", OnMaxHPChanged);
            BindPropManager.BindProp(mCurSelectObj, "LinkHP", OnGeminiHPChanged);
            BindPropManager.BindProp(mCurSelectObj, "ShowLinkHP", OnGeminiShowLinkHPChanged);
            // Both shield properties feed OnGuardHPChanged, so a change in either redraws the
            // shield from fresh reads of both.
            BindPropManager.BindProp(mCurSelectObj, "ShieldHP", OnGuardHPChanged);
            BindPropManager.BindProp(mCurSelectObj, "MaxShieldHP", OnGuardHPChanged);
            BindPropManager.BindProp(mCurSelectObj, "ShowCurSkill", OnSkillChanged);
        }
    }

    /// <summary>
    /// Toggles the shield node together with its label and bar.
    /// </summary>
    void SetGuardHpShow(bool bl)
    {

        mGuardNode.SetActive(bl);
        hpGuardLabel.gameObject.SetActive(bl);
        hpGuardfore.gameObject.SetActive(bl);
    }

    void SetRoleHpLbShow(bool bl)
    {
        roleHpLabel.gameObject.SetActive(bl);
    }

    /// <summary>
    /// Removes every property handler from the current target and clears its buff state. It is
    /// called with the old target still in mCurSelectObj.
    /// </summary>
    private void UnBindProp()
    {
        BindPropManager.UnBindProp(mCurSelectObj, "HP", OnHPChanged);
        BindPropManager.UnBindProp(mCurSelectObj, "MaxHP", OnMaxHPChanged);
        BindPropManager.UnBindProp(mCurSelectObj, "Level", OnLevelChanged);
        BindPropManager.UnBindProp(mCurSelectObj, "ShieldHP", OnGuardHPChanged);
        BindPropManager.UnBindProp(mCurSelectObj, "MaxShieldHP", OnGuardHPChanged);
        BindPropManager.UnBindProp(mCurSelectObj, "LinkHP", OnGeminiHPChanged);
        BindPropManager.UnBindProp(mCurSelectObj, "ShowLinkHP", OnGeminiShowLinkHPChanged);
        BindPropManager.UnBindProp(mCurSelectObj, "ShowCurSkill", OnSkillChanged);
        // UnBindBufferTable returns early for targets with no ident, so this is safe for targets
        // that never bound the buff record.
        this.UnBindBufferTable();
    }

    #region Buffers
    /// <summary>
    /// Subscribes this view to the target's buff record, then replays each existing row one at a
    /// time so buffs already active on the boss appear at once.
    /// </summary>
    void BindBufferTable()
    {
        if (mCurSelectObj == null)
        { return; }

        if (mCurSelectObj.mstrIdent.IsNull())
        { return; }

        // Registering before reading the current rows avoids missing rows added between the two
        // steps.
        RecordSystem.RegistObjRecordCallback(mCurSelectObj.mstrIdent, GUILD_BOSS_BUFFER_RECORD, this);

        IGameSceneObj sceneobj = Instance.Get<Game>().mGameClient.GetSceneObj(mCurSelectObj.mstrIdent);
        int records = sceneobj.GetRecordRows(GUILD_BOSS_BUFFER_RECORD);

        // Each row is sent as a one-row add so the same path handles both existing and newly added
        // buffs.
        for (int i = 0; i < records; ++i)
        {
            on_record_add_row(GUILD_BOSS_BUFFER_RECORD, i, 1);
        }
    }

    /// <summary>
    /// Draws one buff grid item: the countdown text in mScripts[0] and the icon in mScripts[1].
    /// OverTime buffs whose time has run out are removed here.
    /// </summary>
    void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;

        BufferVo vo = item.oData as BufferVo;
        if (vo == null || vo.BufferData == null)
            return;

        // These casts assume the item template holds a UILabel first and a UISprite second.
        UILabel life = (item.mScripts[0] as UILabel);
        UISprite content = (item.mScripts[1] as UISprite);

        // Only OverTime buffs show a countdown; other types show only the icon.
        if (vo.BufferData.bufferType == (int)BufferType.OverTime)
        {
            if (vo.remianTime <= 0)
            {
                OnBufferRemove(vo);
                return;
            }

            life.text = ChangeBufferLife(vo.remianTime);
        }

        content.spriteName = vo.BufferData.mstrIcon;

        //开启渐显
        //开启条件 BUFF 3秒时
        //关闭 BUFF>3
        
        if (vo.remianTime == 3)
        {
            // At exactly 3 seconds left, both alpha tweens restart from full opacity and play
            // forward. Below 3 they keep running; above 3 they are reset to full and disabled.
            TweenAlpha labelTween = life.GetComponent<TweenAlpha>();
            labelTween.ResetToBeginning();
            labelTween.value = 1;
            labelTween.PlayForward();
            
            TweenAlpha contentTween = content.GetComponent<TweenAlpha>();
            contentTween.ResetToBeginning();
            contentTween.value = 1;
            contentTween.PlayForward();
        }
        else if (vo.remianTime > 3)
        {
            // Above 3 seconds, a tween that was started earlier, for example before a refresh
            // extended the buff, is stopped at full opacity.
            TweenAlpha labelTween = life.GetComponent<TweenAlpha>();
            if(labelTween.enabled)
            {
                labelTween.ResetToBeginning();
                labelTween.value = 1;
                labelTween.enabled = false;
            }
            

            TweenAlpha contentTween = content.GetComponent<TweenAlpha>();
            if(contentTween.enabled)
            {
                contentTween.ResetToBeginning();
                contentTween.value = 1;
                contentTween.enabled = false;
            }
            
        }
    }

    /// <summary>
    /// Picks the largest unit that fits and uses integer division, so anything from 1 to just under
    /// 2 of a unit shows as "1". Values under a minute show raw seconds with "s".
    /// </summary>
    string ChangeBufferLife(int bufferLife)
    {
        string lifeText = string.Empty;
        // 小于60秒以秒显示
        if (bufferLife < GameDefine.Number.SECOND_FOR_1_MIN)
        {
            lifeText = UtilTools.StringBuilder(bufferLife, "s");
        }
        // 小于60分钟以分显示
        else if (bufferLife < GameDefine.Number.SECOND_FOR_1_HOUR)
        {
            lifeText = UtilTools.StringBuilder(bufferLife / GameDefine.Number.SECOND_FOR_1_MIN, "m");
        }
        // 小于24小时以小时显示
        else if (bufferLife < GameDefine.Number.SECOND_FOR_1_DAY)
        {
            lifeText = UtilTools.StringBuilder(bufferLife / GameDefine.Number.SECOND_FOR_1_HOUR, "h");
        }
        // 大于24小时以天显示
        else
        {
            lifeText = UtilTools.StringBuilder(bufferLife / GameDefine.Number.SECOND_FOR_1_DAY, "d");
        }

        return lifeText;
    }

    /// <summary>
    /// Shows a new buff's name briefly, then starts its countdown and adds it to the grid.
    /// </summary>
    void OnBufferAdd(params object[] args)
    {
        // The vo is passed as a single argument, so it arrives as args[0].
        BufferVo vo = (BufferVo)args[0];
        if (vo == null || vo.BufferData == null)
            return;

        //如果当前buff简介界面打开，则延时1s显示，否则直接显示2s
        if(!mBuffIntroduction.gameObject.activeSelf)
            TimerManager.AddTimerCount("ThirdBuffRestTime", 2f, BuffIntroductionDisappear, vo.BufferData.mstrConfig);
        else
            TimerManager.AddDelayTimer("ThirdBuffIntroductionAppear", 1f, BuffIntroductionAppear, vo.BufferData.mstrConfig);

        // Only OverTime buffs get a countdown timer; other buffs are added to the grid without
        // one.
        if (vo.BufferData.bufferType == (int)BufferType.OverTime)
        {
            long CurrentTime = GameDefine.ServerNowTicks(vo.mlAddTime);
            // Times are in milliseconds and the result is in whole seconds. For example, added at
            // 10000 with a 30000 lifetime, and now 25000, gives (10000+30000-25000)/1000 = 15. The
            // division happens before the cast to int.
            vo.remianTime = (int)((vo.mlAddTime + vo.miLifeTime - CurrentTime) / 1000);

            if(vo.remianTime <= 0)
            {
                return;
            }

            // Remaining time is capped at the buff's lifetime, following the comment below.
            if(vo.remianTime > vo.miLifeTime)
            {
                vo.remianTime = vo.miLifeTime;
            }
            //buff持续时间，伤害包没返回伤害时，此时的剩余时间可能比最大时间要大
            string timer_name = UtilTools.StringBuilder(bufPrefix, vo.BufferData.mstrConfig);

            // Replacing any existing timer of the same name keeps one countdown per buff config.
            if (TimerManager.IsHaveTimer(timer_name))
            {
                TimerManager.DestroyTimer(timer_name);
            }

            // A count timer starting at the remaining seconds; each tick calls BufferTimer with
            // the current count.
            TimerManager.AddTimerCount(timer_name, vo.remianTime, BufferTimer, vo);
        }

        if (bufferGrid != null)
        {
            bufferGrid.AddCustomData(vo);
            bufferGrid.UpdateCustomView();
        }
    }

    //增加Buff界面简介
    private void BuffIntroductionAppear(params object[] args)
    {
        // Runs after the 1-second delay that OnBufferAdd uses when a name is already showing, and
        // starts the same 2-count display timer.
        if (args == null || args.Length != 1)
            return;
        TimerManager.AddTimerCount("ThirdBuffRestTime", 2f, BuffIntroductionDisappear, (string)args[0]);
    }

    /// <summary>
    /// count = 0 BUFF简介淡出
    /// count = 1 BUFF简介显示
    /// </summary>
    /// <param name="count"></param>
    /// <param name="args"></param>
    private void BuffIntroductionDisappear(int count, params object[] args)
    {
        if (args == null || args.Length != 1)
            return;
        // A count of 0 destroys the display timer and hides the label. Any other count shows the
        // label with the buff's localized name.
        if(count == 0)
        {
            TimerManager.DestroyTimer("ThirdBuffRestTime");
            if(mBuffIntroduction != null)
                mBuffIntroduction.gameObject.SetActive(false);
        }
        else
        {
            if (mBuffIntroduction != null)
            {
                mBuffIntroduction.gameObject.SetActive(true);
                mBuffIntroduction.text = TextManager.GetNameString((string)args[0]);
            }
        }
    }

    /// <summary>
    /// Count-timer tick for one buff: it stores the count as the remaining seconds, redraws the
    /// grid item, and removes the buff once the count reaches 0.
    /// </summary>
    void BufferTimer(int count, params object[] args)
    {
        BufferVo vo = (BufferVo)args[0];
        // Writing the count back into vo keeps OnGridChange's 3-second fade checks in step with
        // the timer.
        vo.remianTime = count;

        if (count <= 0)
        {
            OnBufferRemove(vo);
        }
        else
        {
            bufferGrid.UpdateCustomData(vo);
        }
    }

    /// <summary>
    /// Re-syncs an existing buff after its row changes: it recomputes the remaining seconds,
    /// restarts the countdown and redraws the grid item. A buff that has already expired is removed
    /// instead.
    /// </summary>
    void OnBufferChange(params object[] args)
    {
        BufferVo vo = (BufferVo)args[0];
        if (vo == null || vo.BufferData == null)
            return;

        if (vo.BufferData.bufferType == (int)BufferType.OverTime)
        {
            long CurrentTime = GameDefine.ServerNowTicks(vo.mlAddTime);
            // Same millisecond-to-second calculation as OnBufferAdd, but without capping at the
            // lifetime.
            vo.remianTime = (int)((vo.mlAddTime + vo.miLifeTime - CurrentTime) / 1000);

            if (vo.remianTime <= 0)
            {
                OnBufferRemove(vo);
                return;
            }

            string timer_name = UtilTools.StringBuilder(bufPrefix, vo.BufferData.mstrConfig);

            if (TimerManager.IsHaveTimer(timer_name))
            {
                TimerManager.DestroyTimer(timer_name);
            }

            TimerManager.AddTimerCount(timer_name, vo.remianTime, BufferTimer, vo);
        }

        if (bufferGrid != null)
        {
            bufferGrid.UpdateCustomData(vo);
        }
    }

    /// <summary>
    /// Removes the buff from the grid and stops its countdown. It leaves objBufferList and the pool
    /// to the caller, which must remove and push the entry itself.
    /// </summary>
    void OnBufferRemove(params object[] args)
    {
        BufferVo vo = (BufferVo)args[0];
        if (vo == null || vo.BufferData == null)
            return;

        if (bufferGrid != null)
        {
            bufferGrid.DeleteCustomData(vo);
        }

        // Only OverTime buffs own a timer, so other buff types have nothing more to stop.
        if (vo.BufferData.bufferType == (int)BufferType.OverTime)
        {
            string timer_name = UtilTools.StringBuilder(bufPrefix, vo.BufferData.mstrConfig);

            if (TimerManager.IsHaveTimer(timer_name))
            {
                TimerManager.DestroyTimer(timer_name);
            }
        }
    }

    /// <summary>
    /// Reverses BindBufferTable: it stops listening to the record, removes every buff from the grid
    /// and timers, returns each vo to the pool and empties the list.
    /// </summary>
    void UnBindBufferTable()
    {
        if (mCurSelectObj == null)
        { return; }

        if (mCurSelectObj.mstrIdent.IsNull())
        { return; }

        RecordSystem.UnRegistObjRecordCallback(mCurSelectObj.mstrIdent, GUILD_BOSS_BUFFER_RECORD, this);
        // Each vo is removed from the display before it is pushed, because OnBufferRemove reads
        // its BufferData to find the timer name.
        for (int i = 0; i < objBufferList.Count; i++)
        {
            OnBufferRemove(objBufferList[i]);
            PoolManager.PushObject<BufferVo>(GUILD_BOSS_BUFFER_POOL, objBufferList[i]);
        }
        objBufferList.Clear();
        bufferGrid.ClearCustomGrid();
    }

    /// <summary>
    /// Linear search by config id, matching entries that have BufferData. It is used to keep one
    /// entry per config.
    /// </summary>
    bool IsBufferExits(string config)
    {
        for (int index = 0; index < objBufferList.Count; index++)
        {
            BufferVo buffer = objBufferList[index];
            if (buffer != null && buffer.BufferData != null && buffer.BufferData.mstrConfig == config)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first entry with the given config id, or null; the add path calls it only after
    /// IsBufferExits has found a match.
    /// </summary>
    BufferVo GetBufferVoByID(string config)
    {
        for(int index = 0; index<objBufferList.Count; index++)
        {
            BufferVo buffer = objBufferList[index];
            if (buffer != null && buffer.BufferData != null && buffer.BufferData.mstrConfig == config)
            {
                return buffer;
            }
        }
        return null;
    }

    /// <summary>
    /// Table-level record events are not used; only row and cell events change the buff list.
    /// </summary>
    public void on_record_table(int nRecordCount)
    { }

    /// <summary>
    /// For each added row, reads the config id. An unknown config gets a pooled vo filled from
    /// columns 2 and 3 and is announced with OnBufferAdd. A config already listed only triggers
    /// OnBufferChange.
    /// </summary>
    public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        IGameSceneObj sceneobj = Instance.Get<Game>().mGameClient.GetSceneObj(mCurSelectObj.mstrIdent);
        for (int i = nRow; i < (nRow + nRows); ++i)
        {
            int j = 1;
            string bufferConfig = string.Empty;

            // j starts at 1 and is incremented after each read, so the config, add time and
            // lifetime come from columns 1, 2 and 3 in that order.
            sceneobj.QueryRecordString(GUILD_BOSS_BUFFER_RECORD, i, (j++), ref bufferConfig);

            if (!string.IsNullOrEmpty(bufferConfig))
            {
                BufferData bufferData = BufferManager.GetBufferById(bufferConfig);

                if (bufferData != null)
                {
                    BufferVo vo = null;
                    // Duplicate rows for one config collapse into the existing entry, whose stored
                    // times are not re-read on this path.
                    if (!IsBufferExits(bufferConfig))
                    {
                        vo = PoolManager.PopObject<BufferVo>(GUILD_BOSS_BUFFER_POOL);

                        // The popped vo is filled in place through ref on its fields before it is
                        // added to the list.
                        sceneobj.QueryRecordInt64(GUILD_BOSS_BUFFER_RECORD, i, (j++), ref vo.mlAddTime);
                        sceneobj.QueryRecordInt(GUILD_BOSS_BUFFER_RECORD, i, (j++), ref vo.miLifeTime);

                        vo.BufferData = bufferData;

                        objBufferList.Add(vo);

                        OnBufferAdd(vo);
                    }
                    else
                    {
                        vo = GetBufferVoByID(bufferConfig);
                        OnBufferChange(vo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the entry at the same index as the removed record row. If the record no longer
    /// exists on the object, the whole list is dropped instead.
    /// </summary>
    public void on_record_remove_row(string strRecordName, int nRow)
    {
        IGameSceneObj sceneobj = Instance.Get<Game>().mGameClient.GetSceneObj(mCurSelectObj.mstrIdent);
        // When the record is gone, the list is only cleared; no grid or timer clean-up runs on
        // this path.
        if (sceneobj.FindRecord(strRecordName) == false)
        {
            objBufferList.Clear();
            return;
        }

        // Out-of-range row numbers are ignored, so a removal for a row that was never listed does
        // nothing.
        if((nRow<objBufferList.Count)&&(nRow>=0))
        {
            OnBufferRemove(objBufferList[nRow]);
            PoolManager.PushObject<BufferVo>(GUILD_BOSS_BUFFER_POOL, objBufferList[nRow]);
            objBufferList.RemoveAt(nRow);
        }
    }

    public void on_record_grid(string strRecordName, int nCount)
    {
    }

    /// <summary>
    /// A changed cell causes its whole row to be re-read. The new times are copied into the
    /// existing vo and its countdown is restarted; configs not yet listed are ignored here.
    /// </summary>
    public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        IGameSceneObj sceneobj = Instance.Get<Game>().mGameClient.GetSceneObj(mCurSelectObj.mstrIdent);
        int j = 1;
        string bufferConfig = string.Empty;

        // The row is re-read from column 1 whichever column nCol named.
        sceneobj.QueryRecordString(GUILD_BOSS_BUFFER_RECORD, nRow, (j++), ref bufferConfig);

        if (!string.IsNullOrEmpty(bufferConfig))
        {
            BufferData bufferData = BufferManager.GetBufferById(bufferConfig);
            if(bufferData != null)
            {
                BufferVo vo = null;

                // Only known configs are updated; new buffs enter only through on_record_add_row.
                if (IsBufferExits(bufferConfig))
                {
                    vo = GetBufferVoByID(bufferConfig);

                    sceneobj.QueryRecordInt64(GUILD_BOSS_BUFFER_RECORD, nRow, (j++), ref vo.mlAddTime);
                    sceneobj.QueryRecordInt(GUILD_BOSS_BUFFER_RECORD, nRow, (j++), ref vo.miLifeTime);

                    vo.BufferData = bufferData;

                    OnBufferChange(vo);
                }
            }
        }
    }

    /// <summary>
    /// Removes every grid item and countdown timer, then returns every vo to the pool.
    /// </summary>
    public void on_record_clear(string strRecordName)
    {
        // Each vo is removed from the grid and timers before it goes back to the pool, because
        // OnBufferRemove still reads its fields.
        for (int i = 0; i < objBufferList.Count; i++)
        {
            OnBufferRemove(objBufferList[i]);
            PoolManager.PushObject<BufferVo>(GUILD_BOSS_BUFFER_POOL, objBufferList[i]);
        }
        objBufferList.Clear();
    }

    #endregion

    #endregion
}
