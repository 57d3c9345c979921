/*
 * Shows the end-of-match screen for a one-on-one fight, plus a small award popup. OnShow decodes a
 * flat VarList into the two fighters' AccountRoleInfo records and a damage split. InitView then
 * fills both sides, picks the draw, win or loss art, and starts named TimerManager timers. These
 * timers step the damage bars and rank scores one unit per tick, run the exit countdown and delay
 * model loading. Score deltas come from each role's award string, so ShowPlayer and ShowEnemy must
 * run before the score and level-flag steps. The exit label stays hidden until the player's score
 * animation ends; clicking it or the countdown reaching zero sends the same leave message.
 */
using System;
using UnityEngine;
using SysUtils;


/// <summary>
/// One fighter's data as decoded by GetInfo, in the exact order the fields are read from the
/// VarList, except nGetScore.
/// </summary>
public class AccountRoleInfo
{
    public string name = string.Empty;

    public int level = 0;

    public string uid = string.Empty;

    public string modelID = string.Empty;

    public string weapon = string.Empty;

    public string cloth = string.Empty;

    /// <summary>
    /// Name, uid and the model, weapon, cloth and wing ids are passed to AssemblerControl by
    /// CreateModel to build the 3D model.
    /// </summary>
    public string wing = string.Empty;

    public int sex = 0;

    public int job = 0;

    public int fightAbility = 0;

    /// <summary>
    /// Compared with the panel's winning camp in ShowResult to decide whether this side won.
    /// </summary>
    public int warCamp = 0;

    public int rankExp = 0;

    /// <summary>
    /// Comma-separated "key:value" pairs; only the "SVSExp" entry is read, by ShowPlayer or
    /// ShowEnemy.
    /// </summary>
    public string strAward = string.Empty;

    /// <summary>
    /// Read as true when the server int is 1; a king uses the fixed level text and never triggers
    /// the level-up popup.
    /// </summary>
    public bool bKing = false;
    /// <summary>
    /// Rank-score change for this match, parsed from strAward; stays 0 when no "SVSExp" entry
    /// exists, which disables that side's score animation.
    /// </summary>
    public int nGetScore = 0;
}

public class OneOnOneAccountPanel : IView
{
    /// <summary>
    /// Camp id of the winner; -1 marks a draw.
    /// </summary>
    private int mWinCamp = 0;

    /// <summary>
    /// Arrives in milliseconds and is turned into whole seconds by SetCountDownTime.
    /// </summary>
    private int mEndTime = 0;

    private int mPlayerCount = 0;

    private bool bIsDouble = false;

    /// <summary>
    /// Target percentages for the two damage bars, always summing to 100, and the values the bar
    /// timers have counted up to so far.
    /// </summary>
    private int iMyDamagePer = 0;
    private int iEnemyDamagePer = 0;
    private int iEnemyDamageTotalAdd = 0;
    private int iMyDamageTotalAdd = 0;
    /// <summary>
    /// Score steps already shown by the score timers; they move toward nGetScore by one per tick,
    /// up or down.
    /// </summary>
    private int nPlayerScore = 0;
    private int nEmenyScore = 0;


    /// <summary>
    /// Replaced by the decoded roles in GetInfo; the enemy keeps this empty default when no other
    /// fighter is sent, which makes ShowEnemy hide the enemy side.
    /// </summary>
    private AccountRoleInfo mPlayer = new AccountRoleInfo();

    private AccountRoleInfo mEnemy = new AccountRoleInfo();

    private UITexture m_SprtMyTeamResult;

    private UILabel m_lblExitTime;

    private UITexture m_SprtPlayerBg;

    private UITexture m_SprtEnemyBg;

    private Transform m_transPlayModelPos;

    private Transform m_transEnemyModelPos;

    private UISprite m_sprPlayerScoreFlag;

    private UISprite m_sprEnemyScoreFlag;

    private GameObject m_Enemy;

    private GameObject m_EnemyDouble;

    private GameObject m_PlayerDouble;

    private UISlider DamagePercentageSlider;

    private UISlider DamageSliderEnemy;

    private UILabel lblMyDamageTotal;

    private UILabel lblEnemyDamageTotal;

    private GameObject m_MyDamagePerShow;

    private UILabel lblEnemyRankexp;

    private UILabel lblPlayerRankexp;

    private UISprite sprPlayerLevel;

    private UISprite sprEnemyLevel;

    /// <summary>
    /// Timer names are global TimerManager keys; each is destroyed before being re-added and again
    /// in OnDestroy, so a second show does not stack duplicate timers.
    /// </summary>
    private const string TIMER_ONEONONE_COUNTDOWN = "TimerOneOnOneAccountCountDown";

    private const string TIMER_ONEONONE_MYDAMAGE = "TimerOneOnOneAccountMyDamageTotal";

    private const string TIMER_ONEONONE_ENEMYDAMAGE = "TimerOneOnOneAccountEnemyDamageTotal";

    private const string TIMER_ONEONONE_MYSCORE = "TimerOneOnOneAccountMyScore";

    private const string TIMER_ONEONONE_ENEMYSCORE = "TimerOneOnOneAccountEnemyScore";

    private const string TIMER_ONEONONE_LEVELANI = "TimerOneOnOneLevelAni";

    public OneOnOneAccountPanel()
        : base("OneOnOneAccountPanel")
    {
        isPop = true;
        bAdaptUIZ = true;

        isHideMainView = true;
    }

    public override void OnStart()
    {
        m_SprtMyTeamResult = GetChild<UITexture>("Account/sprtCVCResult");
        m_lblExitTime = GetChild<UILabel>("Account/lblExitTime");

        m_SprtPlayerBg = GetChild<UITexture>("Palyer/BG");
        m_SprtEnemyBg = GetChild<UITexture>("Enemy/BG");

        m_transPlayModelPos = GetChild("Palyer/modelPos").transform;
        m_transEnemyModelPos = GetChild("Enemy/modelPos").transform;

        m_sprPlayerScoreFlag = GetChild<UISprite>("Account/Player/sprScoreFlag");
        m_sprEnemyScoreFlag = GetChild<UISprite>("Account/Enemy/sprScoreFlag");

        m_Enemy = GetChild("Account/Enemy").gameObject;
        m_EnemyDouble = GetChild("Account/Enemy/sprShowDouble").gameObject;
        m_PlayerDouble = GetChild("Account/Player/sprShowDouble").gameObject;

        DamagePercentageSlider = GetChild<UISlider>("DamagePercentageSlider");
        DamageSliderEnemy = GetChild<UISlider>("DamagePercentageSlider/DamageSliderEnemy");
        lblMyDamageTotal = GetChild<UILabel>("DamagePercentageSlider/lblMyDamage");
        lblEnemyDamageTotal = GetChild<UILabel>("DamagePercentageSlider/lblEnemyDamage");
        m_MyDamagePerShow = GetChild("DamagePercentageSlider/player").gameObject;

        lblEnemyRankexp = GetChild<UILabel>("Account/Enemy/CurrentScore");
        lblPlayerRankexp = GetChild<UILabel>("Account/Player/CurrentScore");
        sprPlayerLevel = GetChild<UISprite>("Palyer/sprLevelFlag");
        sprEnemyLevel = GetChild<UISprite>("Enemy/sprLevelFlag");
    }

    /// <summary>
    /// Ignores anything that is not a VarList; the exit label is hidden here and later re-shown by
    /// the score logic.
    /// </summary>
    public override void OnShow(object arge)
    {
        if (arge == null)
        {
            return;
        }

        VarList args = arge as VarList;

        if (args == null)
        {
            return;
        }

        m_lblExitTime.gameObject.SetActive(false);
        GetInfo(args);
        InitView();
    }

    /// <summary>
    /// Values before index 3 are skipped. Layout: win camp, end time, double flag, player count,
    /// then 14 values per player, then my damage and enemy damage. Example: with 2 players the
    /// damage values sit at indexes 35 and 36.
    /// </summary>
    private void GetInfo(VarList args)
    {
        int index = 3;

        mWinCamp = args.GetInt(index++);
        mEndTime = args.GetInt(index++);
        bIsDouble = args.GetInt(index++) == 1;
        mPlayerCount = args.GetInt(index++);


        for (int i = 0; i < mPlayerCount; i++)
        {
            AccountRoleInfo role = new AccountRoleInfo();
            role.name = args.GetString(index++);
            role.uid = args.GetString(index++);
            role.modelID = args.GetString(index++);
            role.weapon = args.GetString(index++);
            role.cloth = args.GetString(index++);
            role.wing = args.GetString(index++);
            role.level = args.GetInt(index++);
            role.sex = args.GetInt(index++);
            role.job = args.GetInt(index++);
            role.fightAbility = args.GetInt(index++);
            role.warCamp = args.GetInt(index++);
            role.rankExp = args.GetInt(index++);
            role.strAward = args.GetString(index++);
            role.bKing = (args.GetInt(index++) == 1) ? true : false;

            // The role whose name matches the local main role becomes mPlayer; any other role
            // becomes mEnemy, so with more than two roles the last non-matching one wins. If there
            // is no main role, neither is replaced.
            CRoleObject mainRole = ObjectManager.mRole;

            if (mainRole != null)
            {
                if (role.name == mainRole.Name)
                {
                    mPlayer = role;
                }
                else
                {
                    mEnemy = role;
                }
            }
        }

        // C# evaluates arguments left to right, so the first int read is the local player's
        // damage.
        SetDamageByServerData(args.GetInt(index++), args.GetInt(index++));
    }

    /// <summary>
    /// Both zero gives an even 50/50 split instead of dividing by zero. Otherwise the player's
    /// share is rounded to a whole percent and the enemy gets the rest, e.g. 300 vs 100 gives 0.75,
    /// so 75 and 25. Math.Round rounds midpoints to the nearest even integer.
    /// </summary>
    private void SetDamageByServerData(float iMyDamage, float iEnemyDamage)
    {
        if (0 == iMyDamage && 0 == iEnemyDamage)
        {
            iMyDamagePer = 50;
            iEnemyDamagePer = 50;
        }
        else
        {
            float iMyDamagepercentage = iMyDamage / (float)(iMyDamage + iEnemyDamage);
            iMyDamagePer = (int)System.Math.Round((double)(iMyDamagepercentage * 100));
            iEnemyDamagePer = 100 - iMyDamagePer;
            // The player dealt no damage, so the player's percentage marker is hidden.
            if (100 == iEnemyDamagePer)
            {
                m_MyDamagePerShow.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs every 0.01 s: raises the shown percentage by one per tick until it reaches the target.
    /// Later ticks keep rewriting the final value until the timer is destroyed.
    /// </summary>
    void ShowMyDamageTotal(params object[] args)
    {
        if (iMyDamageTotalAdd >= iMyDamagePer)
        {
            lblMyDamageTotal.text = iMyDamagePer + "%";
            DamagePercentageSlider.value = iMyDamagePer * 0.01f;
            return;
        }
        iMyDamageTotalAdd++;
        lblMyDamageTotal.text = iMyDamageTotalAdd + "%";
        DamagePercentageSlider.value = iMyDamageTotalAdd * 0.01f;
    }

    /// <summary>
    /// Same stepping as ShowMyDamageTotal, for the enemy slider and label.
    /// </summary>
    void ShowEnemyDamageTotal(params object[] args)
    {
        if (iEnemyDamageTotalAdd >= iEnemyDamagePer)
        {
            lblEnemyDamageTotal.text = iEnemyDamagePer + "%";
            DamageSliderEnemy.value = iEnemyDamagePer * 0.01f;
            return;
        }
        iEnemyDamageTotalAdd++;
        lblEnemyDamageTotal.text = iEnemyDamageTotalAdd + "%";
        DamageSliderEnemy.value = iEnemyDamageTotalAdd * 0.01f;
    }

    /// <summary>
    /// Integer division truncates, e.g. 10500 ms becomes 10 s. The label shows that value at once,
    /// then the count timer updates it.
    /// </summary>
    public void SetCountDownTime()
    {
        mEndTime = mEndTime / 1000;
        if (m_lblExitTime != null)
        {
            m_lblExitTime.text = TextManager.GetString("UICVCWar019", mEndTime);
        }
        if (TimerManager.IsHaveTimer(TIMER_ONEONONE_COUNTDOWN))
        {
            TimerManager.DestroyTimer(TIMER_ONEONONE_COUNTDOWN);
        }

        TimerManager.AddTimerCount(TIMER_ONEONONE_COUNTDOWN, mEndTime, OnTimerCountDown);
    }

    /// <summary>
    /// When the count reaches zero the same leave message as clicking the exit label is sent, and
    /// only while the label still exists.
    /// </summary>
    private void OnTimerCountDown(int count, params object[] args)
    {
        if (m_lblExitTime != null)
        {
            m_lblExitTime.text = TextManager.GetString("UICVCWar019", count);
            if (count == 0)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_WAR_ROOM, 1);
            }
        }
    }

    /// <summary>
    /// Order matters: ShowPlayer and ShowEnemy fill nGetScore, which ShowScore, ShowLevelFlag and
    /// ShowResult's later timers rely on. The damage percentages were already set by GetInfo.
    /// mPlayer is null only after OnDestroy.
    /// </summary>
    private void InitView()
    {
        if (mPlayer == null)
        {
            return;
        }
        ShowPlayer();
        ShowEnemy();
        ShowResult();
        ShowScore();
        ShowLevelFlag();
        SetCountDownTime();
        SetDamageTotal();
    }

    /// <summary>
    /// For each side, compares the rank level index before and after adding this match's score. A
    /// drop shows the flag with the "hongjiantou" sprite, a rise shows it with its existing sprite,
    /// and no change hides it.
    /// </summary>
    private void ShowLevelFlag()
    {
        int playerlevelindex = OneOnOneFightPanelManager.GetLevelIndex(mPlayer.rankExp);
        int playerlevelindexafter = OneOnOneFightPanelManager.GetLevelIndex(mPlayer.rankExp + mPlayer.nGetScore);
        if (playerlevelindex > playerlevelindexafter)
        {
            sprPlayerLevel.gameObject.SetActive(true);
            sprPlayerLevel.spriteName = "hongjiantou";
        }
        else if (playerlevelindex < playerlevelindexafter)
        {
            sprPlayerLevel.gameObject.SetActive(true);
        }
        else
        {
            sprPlayerLevel.gameObject.SetActive(false);
        }

        playerlevelindex = OneOnOneFightPanelManager.GetLevelIndex(mEnemy.rankExp);
        playerlevelindexafter = OneOnOneFightPanelManager.GetLevelIndex(mEnemy.rankExp + mEnemy.nGetScore);
        if (playerlevelindex > playerlevelindexafter)
        {
            sprEnemyLevel.gameObject.SetActive(true);
            sprEnemyLevel.spriteName = "hongjiantou";
        }
        else if (playerlevelindex < playerlevelindexafter)
        {
            sprEnemyLevel.gameObject.SetActive(true);
        }
        else
        {
            sprEnemyLevel.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// A zero player delta shows the exit label immediately, because no score animation will reveal
    /// it. The enemy animation never affects the exit label.
    /// </summary>
    private void ShowScore()
    {
        if (mPlayer.nGetScore != 0)
        {
            if (TimerManager.IsHaveTimer(TIMER_ONEONONE_MYSCORE))
            {
                TimerManager.DestroyTimer(TIMER_ONEONONE_MYSCORE);
            }
            TimerManager.AddTimerRepeat(TIMER_ONEONONE_MYSCORE, 0.1f, ShowMyScorel);
        }
        else
        {
            m_lblExitTime.gameObject.SetActive(true);
        }

        if (mEnemy.nGetScore != 0)
        {
            if (TimerManager.IsHaveTimer(TIMER_ONEONONE_ENEMYSCORE))
            {
                TimerManager.DestroyTimer(TIMER_ONEONONE_ENEMYSCORE);
            }
            TimerManager.AddTimerRepeat(TIMER_ONEONONE_ENEMYSCORE, 0.1f, ShowEnemyScore);
        }
    }

    /// <summary>
    /// Runs every 0.1 s. For a gain it counts up; on the last step it either schedules the level-up
    /// popup after 4 s (level index rose and not king) or shows the exit label. For a loss it
    /// counts down and shows the exit label on each step. Once the target is reached neither branch
    /// runs.
    /// </summary>
    private void ShowMyScorel(params object[] args)
    {
        if (mPlayer.nGetScore > 0 && nPlayerScore < mPlayer.nGetScore)
        {
            nPlayerScore++;
            lblPlayerRankexp.text = (mPlayer.rankExp + nPlayerScore).ToString();
            if (nPlayerScore == mPlayer.nGetScore)
            {
                int playerlevelindex = OneOnOneFightPanelManager.GetLevelIndex(mPlayer.rankExp);
                int playerlevelindexafter = OneOnOneFightPanelManager.GetLevelIndex(mPlayer.rankExp + mPlayer.nGetScore);
                if (playerlevelindexafter > playerlevelindex && !mPlayer.bKing)
                {
                    if (TimerManager.IsHaveTimer(TIMER_ONEONONE_LEVELANI))
                    {
                        TimerManager.DestroyTimer(TIMER_ONEONONE_LEVELANI);
                    }
                    TimerManager.AddDelayTimer(TIMER_ONEONONE_LEVELANI, 4.0f, ShowLevelAni);
                }
                else
                {
                    m_lblExitTime.gameObject.SetActive(true);
                }
            }
        }
        else if (mPlayer.nGetScore < 0 && nPlayerScore > mPlayer.nGetScore)
        {
            nPlayerScore--;
            int showscore = mPlayer.rankExp + nPlayerScore;
            // Displayed score never goes below 10. E.g. rankExp 15 with -8 shows 14, 13, 12, 11,
            // then 10 for the remaining steps, though the true value is 7.
            if (showscore > 10)
            {
                lblPlayerRankexp.text = showscore.ToString();
            }
            else
            {
                lblPlayerRankexp.text = 10.ToString();
            }
            m_lblExitTime.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the upgrade view with the new rank score unless one is already open, then reveals the
    /// exit label.
    /// </summary>
    private void ShowLevelAni(params object[] args)
    {
        if (!GUIManager.HasView<oneonone_Upgrade>())
        {
            GUIManager.ShowView<oneonone_Upgrade>(mPlayer.rankExp + mPlayer.nGetScore);
        }
        m_lblExitTime.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same counting and floor of 10 as ShowMyScorel, without the exit label or level-up handling.
    /// </summary>
    private void ShowEnemyScore(params object[] args)
    {
        if (mEnemy.nGetScore > 0 && nEmenyScore < mEnemy.nGetScore)
        {
            nEmenyScore++;
            lblEnemyRankexp.text = (mEnemy.rankExp + nEmenyScore).ToString();
        }
        else if (mEnemy.nGetScore < 0 && nEmenyScore > mEnemy.nGetScore)
        {
            nEmenyScore--;
            int lastscore = mEnemy.rankExp + nEmenyScore;
            if (lastscore > 10)
            {
                lblEnemyRankexp.text = lastscore.ToString();
            }
            else
            {
                lblEnemyRankexp.text = 10.ToString();
            }
        }
    }

    /// <summary>
    /// A side at 0% gets no timer, so its slider and label keep whatever they held before.
    /// </summary>
    private void SetDamageTotal()
    {
        if (iMyDamagePer > 0)
        {
            if (TimerManager.IsHaveTimer(TIMER_ONEONONE_MYDAMAGE))
            {
                TimerManager.DestroyTimer(TIMER_ONEONONE_MYDAMAGE);
            }
            TimerManager.AddTimerRepeat(TIMER_ONEONONE_MYDAMAGE, 0.01f, ShowMyDamageTotal);
        }
        if (iEnemyDamagePer > 0)
        {
            if (TimerManager.IsHaveTimer(TIMER_ONEONONE_ENEMYDAMAGE))
            {
                TimerManager.DestroyTimer(TIMER_ONEONONE_ENEMYDAMAGE);
            }
            TimerManager.AddTimerRepeat(TIMER_ONEONONE_ENEMYDAMAGE, 0.01f, ShowEnemyDamageTotal);
        }
    }

    /// <summary>
    /// The double marker stays visible only on the winner's side and only when bIsDouble is set;
    /// both are hidden otherwise. The loser's score flag gets the "hongjiantou" sprite; on a draw
    /// neither flag changes.
    /// </summary>
    private void ShowResult()
    {
        if (mWinCamp == -1)
        {
            UtilTools.SetMainTexture(m_SprtMyTeamResult, UtilTools.StringBuilder(ResourceDefine.SecretTextures, "pingjun"));
            m_SprtEnemyBg.color = Color.grey;
            m_SprtPlayerBg.color = Color.grey;
        }
        else if (mWinCamp == mPlayer.warCamp)
        {
            if (bIsDouble)
            {
                m_EnemyDouble.SetActive(false);
            }
            else
            {
                m_EnemyDouble.SetActive(false);
                m_PlayerDouble.SetActive(false);
            }

            // Win effect on the UI layer, scaled by 350 and offset 175 units down under the result
            // texture.
            UtilTools.InstantiateUIEffectLayer(m_SprtMyTeamResult.transform, "UI_shengli_whx", Vector3.one * 350f, new Vector3(0, -175, 0), null, LayerMask.NameToLayer("UI"), 1);
            m_SprtEnemyBg.color = Color.white;
            m_SprtPlayerBg.color = Color.white;
            m_sprEnemyScoreFlag.spriteName = "hongjiantou";
        }
        else
        {
            if (bIsDouble)
            {
                m_PlayerDouble.SetActive(false);
            }
            else
            {
                m_EnemyDouble.SetActive(false);
                m_PlayerDouble.SetActive(false);
            }
            UtilTools.SetMainTexture(m_SprtMyTeamResult, UtilTools.StringBuilder(ResourceDefine.SecretTextures, "shibai"));
            m_SprtEnemyBg.color = Color.grey;
            m_SprtPlayerBg.color = Color.grey;
            m_sprPlayerScoreFlag.spriteName = "hongjiantou";
        }
    }

    private void ShowPlayer()
    {
        // Labels are looked up by path on each call rather than cached in OnStart.
        UILabel name = GetChild<UILabel>("Palyer/nameValue");

        UILabel lev = GetChild<UILabel>("Palyer/Level");
        UILabel levValue = GetChild<UILabel>("Palyer/levValue");

        UILabel playerName = GetChild<UILabel>("Account/Player/Name");
        UILabel addGold = GetChild<UILabel>("Account/Player/AddScore");

        name.text = mPlayer.name;

        levValue.text = mPlayer.level.ToString();

        UtilTools.SetMainTexture(m_SprtPlayerBg, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "oneononeresultground"));

        playerName.text = mPlayer.name;

        lblPlayerRankexp.text = mPlayer.rankExp.ToString();

        // E.g. "SVSExp:-12,Gold:100" sets nGetScore to -12 and shows 12, since the label shows the
        // magnitude; entries without a ':' are skipped, and an unparsable value falls back to 0.
        string[] awards = UtilTools.Split(mPlayer.strAward, ',');

        for (int i = 0; i < awards.Length; i++)
        {
            string[] award = UtilTools.Split(awards[i], ':');

            if (award.Length < 2)
            {
                continue;
            }

            if (award[0] == "SVSExp")
            {
                mPlayer.nGetScore = UtilTools.IntParse(award[1], 0);
                addGold.text = Mathf.Abs(UtilTools.IntParse(award[1], 0)).ToString();
            }
        }

        if (mPlayer.bKing)
        {
            lev.text = TextManager.GetString("oneononesvslevel16");
        }
        else
        {
            // The level text key is "oneononesvslevel" followed by the level index the score
            // reaches after this match.
            lev.text = TextManager.GetString(UtilTools.StringBuilder("oneononesvslevel", OneOnOneFightPanelManager.GetLevelIndex(mPlayer.rankExp + mPlayer.nGetScore)));
        }

        // The model is built on a timer with zero delay. The enemy's uses 0.05 s, and the delay is
        // also folded into the timer name, so the two loads are scheduled under different names.
        TimerManager.AddTimer(UtilTools.StringBuilder("DelayCreateModels_", 0f), 0f, SpearateLoadModels, mPlayer, m_transPlayModelPos);
    }

    private void ShowEnemy()
    {

        // The enemy side is hidden when no opponent was decoded, e.g. when only the local player
        // was sent.
        if (mEnemy == null || string.IsNullOrEmpty(mEnemy.name))
        {
            m_Enemy.SetActive(false);
            return;
        }
        UILabel name = GetChild<UILabel>("Enemy/nameValue");

        UILabel lev = GetChild<UILabel>("Enemy/Level");
        UILabel levValue = GetChild<UILabel>("Enemy/levValue");

        UILabel playerName = GetChild<UILabel>("Account/Enemy/Name");
        UILabel addGold = GetChild<UILabel>("Account/Enemy/AddScore");

        UtilTools.SetMainTexture(m_SprtEnemyBg, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "oneononeresultground"));

        name.text = mEnemy.name;

        levValue.text = mEnemy.level.ToString();

        playerName.text = mEnemy.name;

        lblEnemyRankexp.text = mEnemy.rankExp.ToString();

        string[] awards = UtilTools.Split(mEnemy.strAward, ',');

        for (int i = 0; i < awards.Length; i++)
        {
            string[] award = UtilTools.Split(awards[i], ':');

            if (award.Length < 2)
            {
                continue;
            }

            if (award[0] == "SVSExp")
            {
                mEnemy.nGetScore = UtilTools.IntParse(award[1], 0);
                addGold.text = Mathf.Abs(UtilTools.IntParse(award[1], 0)).ToString();
            }
        }

        if (mEnemy.bKing)
        {
            lev.text = TextManager.GetString("oneononesvslevel16");
        }
        else
        {
            lev.text = TextManager.GetString(UtilTools.StringBuilder("oneononesvslevel", OneOnOneFightPanelManager.GetLevelIndex(mEnemy.rankExp + mEnemy.nGetScore)));
        }

        TimerManager.AddTimer(UtilTools.StringBuilder("DelayCreateModels_", 0.05f), 0.05f, SpearateLoadModels, mEnemy, m_transEnemyModelPos);
    }

    /// <summary>
    /// Expects exactly the role and the anchor transform passed by the timer. It clears models
    /// already under the anchor before assembling a new one, so reshowing the panel does not pile
    /// up models.
    /// </summary>
    private void SpearateLoadModels(params object[] args)
    {
        if (args != null && args.Length == 2)
        {
            AccountRoleInfo role = args[0] as AccountRoleInfo;
            Transform parent = args[1] as Transform;

            int realCnt = parent.childCount;

            for (int i = 0; i < realCnt; i++)
            {
                GameObject objectAssemble = parent.GetChild(i).gameObject;

                AssemblerControl.DestoryAssembleModel(objectAssemble);
            }

            CreateModel(role, parent);
        }
    }

    /// <summary>
    /// The weapon model id depends on both the body model and the weapon id. Assembly finishes
    /// asynchronously in OnAssemblerComplete.
    /// </summary>
    private void CreateModel(AccountRoleInfo role, Transform parent)
    {
        string weapon = AssemblerControl.GetWeaponModel(role.modelID, role.weapon);

        AssemblerControl.AssembleRoleModel(
            new AssemblerControl.AssembleRole()
            {
                weaponId = weapon,
                clothId = role.cloth,
                strModel = role.modelID,
                wingId = role.wing,
                callFunc = OnAssemblerComplete,
                parent = parent,
                uid = role.uid
            }
        );
    }

    /// <summary>
    /// Ignores null or unfinished assemblies. Otherwise it parents the model under the anchor,
    /// scales it by 100 for UI space, pushes it 180 units along -Z and turns it half a turn about
    /// Y. It then moves it to the UIEffect layer and plays the stand animation.
    /// </summary>
    private void OnAssemblerComplete(AssemblerControl.AssembleRole assemb)
    {
        if (assemb == null)
        {
            return;
        }

        if (!assemb.isFinished)
        {
            return;
        }

        string uid = assemb.uid;

        Transform parent = assemb.parent;

        Vector3 tmpScale = assemb.fbxObj.transform.localScale;
        float tmpScaleX = tmpScale.x;
        // The original X scale is a divisor below; a near-zero value falls back to 1.
        if (tmpScaleX < 0.01f)
        {
            tmpScaleX = 1.0f;
        }

        assemb.fbxObj.transform.parent = parent;
        assemb.fbxObj.name = UtilTools.StringBuilder("FBX-", uid);
        assemb.fbxObj.transform.localScale = tmpScale * 100f;

        Vector3 localPos = Vector3.zero;
        localPos.z = -180;
        Vector3 localRotation = Vector3.zero;
        localRotation.y = 180;

        assemb.fbxObj.transform.localRotation = Quaternion.Euler(localRotation);
        assemb.fbxObj.transform.localPosition = localPos;
        UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));
        UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);

        // The ratio between the model's final world X scale and its own original scale, used to
        // resize particles. Abs is needed because the half turn about Y flips the sign of m00.
        // E.g. original 1, world scale 0.25 gives 0.25.
        float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / tmpScaleX;

        NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);

        ModelLoadEffect[] modelLoadEffect = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);

        if (modelLoadEffect != null && modelLoadEffect.Length > 0)
        {
            for (int i = 0; i < modelLoadEffect.Length; ++i)
            {
                // Effects that finish loading later get the same particle scaling and render queue
                // as the model.
                Action<GameObject> onComplete = delegate(GameObject effect)
                {
                    if (effect)
                    {
                        NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                        UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                    }
                };

                modelLoadEffect[i].LoadModelComplete = onComplete;
            }
        }

        assemb.fbxObj.SetActive(true);

        AnimationProxy anim = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();

        ModelIdleLoop loop = assemb.fbxObj.AddComponent<ModelIdleLoop>();

        UtilTools.ChangeShader(assemb.fbxObj);

        Instance.Get<ActionControl>().DoAction(anim, ActionName.AC_STAND3, string.Empty, null);
    }

    /// <summary>
    /// Clicking the exit label leaves at once with the same message the countdown sends at zero.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_lblExitTime.gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_WAR_ROOM, 1);
        }
    }

    /// <summary>
    /// All six named timers are removed so no callback touches the nulled widgets afterwards.
    /// </summary>
    public override void OnDestroy()
    {
        m_transPlayModelPos = null;

        m_transEnemyModelPos = null;

        m_SprtMyTeamResult = null;

        m_lblExitTime = null;

        mPlayer = null;

        mEnemy = null;

        mWinCamp = 0;

        mEndTime = 0;

        mPlayerCount = 0;

        m_SprtPlayerBg = null;

        m_SprtEnemyBg = null;

        m_sprPlayerScoreFlag = null;

        m_sprEnemyScoreFlag = null;

        m_Enemy = null;

        m_EnemyDouble = null;

        m_PlayerDouble = null;

        lblEnemyDamageTotal = null;
        lblMyDamageTotal = null;
        DamagePercentageSlider = null;
        DamageSliderEnemy = null;
        lblEnemyRankexp = null;
        lblPlayerRankexp = null;
        sprPlayerLevel = null;
        sprEnemyLevel = null;

        if (TimerManager.IsHaveTimer(TIMER_ONEONONE_COUNTDOWN))
        {
            TimerManager.DestroyTimer(TIMER_ONEONONE_COUNTDOWN);
        }
        if (TimerManager.IsHaveTimer(TIMER_ONEONONE_ENEMYDAMAGE))
        {
            TimerManager.DestroyTimer(TIMER_ONEONONE_ENEMYDAMAGE);
        }
        if (TimerManager.IsHaveTimer(TIMER_ONEONONE_MYDAMAGE))
        {
            TimerManager.DestroyTimer(TIMER_ONEONONE_MYDAMAGE);
        }
        if (TimerManager.IsHaveTimer(TIMER_ONEONONE_MYSCORE))
        {
            TimerManager.DestroyTimer(TIMER_ONEONONE_MYSCORE);
        }
        if (TimerManager.IsHaveTimer(TIMER_ONEONONE_ENEMYSCORE))
        {
            TimerManager.DestroyTimer(TIMER_ONEONONE_ENEMYSCORE);
        }
        if (TimerManager.IsHaveTimer(TIMER_ONEONONE_LEVELANI))
        {
            TimerManager.DestroyTimer(TIMER_ONEONONE_LEVELANI);
        }

        base.OnDestroy();
    }
}


/// <summary>
/// Popup that shows a localized text, whose key is passed to OnShow, and closes on either of its
/// two buttons.
/// </summary>
public class OneOnOneAwardResPanel : IView
{
    UIButton mbtnClose;
    UIButton mbtnSure;
    UILabel mlblContent;

    public OneOnOneAwardResPanel()
        : base("OneOnOneAwardResPanel")
    {
        bBlur = true;
        bEarlyZ = true;
        isHideMainView = true;
        isPop = true;
    }

    public override void OnStart()
    {
        mbtnClose = GetChild<UIButton>("close");
        mbtnSure = GetChild<UIButton>("sure");
        mlblContent = GetChild<UILabel>("back3/Label");
        GUIManager.NormalAddLayer(this);
    }

    /// <summary>
    /// The argument is used as a TextManager key; it is cast with 'as', so a non-string argument
    /// becomes null.
    /// </summary>
    public override void OnShow(object arge)
    {
       string award = arge as string;
        mlblContent.text = UILabel.ForceBR(TextManager.GetString(award));
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnClose.gameObject || sender == mbtnSure.gameObject)
        {
            GUIManager.DestroyView<OneOnOneAwardResPanel>();
        }
    } 

    public override void OnDestroy()
    {
        mbtnClose = null;
        mbtnSure = null;
        base.OnDestroy();
    }
}
