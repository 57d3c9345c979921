/*
 * Drives the 1v1 battle HUD. It shows the enemy's portrait, name, level, rank and animated HP bar,
 * the local player's fighting pet and god icons, a round countdown and a damage-share slider.
 * OnStart subscribes to the pet and god data managers' view delegates and caches child widgets,
 * with slot key 1 for the pet and key 2 for the god on each side; OnShow hides the enemy and fills
 * the player's slots. Callers set mEnemyInfo and call ShowAllEnemyInfo, which binds the enemy's HP
 * property and reveals the enemy side through ShowEnemy. OnDestroy undoes the subscriptions,
 * binding and timers.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using SysUtils;
using UnityEngine;

//1v1数据传输
public class OneOnOnePetPosInfo_Self
{
    public UITexture Tex;
    public GameObject mPetNode;

    public OneOnOnePetPosInfo_Self()
    { }
    public OneOnOnePetPosInfo_Self(UITexture Tex, GameObject obj)
    {
        this.Tex = Tex;
        this.mPetNode = obj;
    }
}
/// <summary>
/// Holds the same texture and node pair as OneOnOnePetPosInfo_Self, used for the enemy's two icon
/// slots.
/// </summary>
public class OneOnOnePetPosInfo_Enemy
{
    public UITexture Tex;
    public GameObject mPetNode;

    public OneOnOnePetPosInfo_Enemy()
    { }
    public OneOnOnePetPosInfo_Enemy(UITexture Tex, GameObject obj)
    {
        this.Tex = Tex;
        this.mPetNode = obj;
    }
}
/// <summary>
/// Carries the opponent data that ShowAllEnemyInfo and ShowEnemyPetInfo read; it is set on the
/// panel's public field before those calls.
/// </summary>
public class EnemyInfo
{
    public SysUtils.ObjectID mEnemyObjId;
    /// <summary>
    /// Fed to OneOnOneFightPanelManager.GetLevelIndex to pick the enemy's level text, unless bKing
    /// is set.
    /// </summary>
    public int nScore;
    public string strPetUid;
    public string strGodUid;
    /// <summary>
    /// When true, the enemy's level text uses the fixed "oneononesvslevel16" key instead of one
    /// derived from nScore.
    /// </summary>
    public bool bKing;
}
//1v1数据传输

public class OneOnOneBattlegroundPanel : IView
{
    /// <summary>
    /// Width in pixels of the HP foreground at full HP; OnHpChanged scales it, so 500 of 1000 HP
    /// gives 128.
    /// </summary>
    int width = 256;

    UITexture mEnemyHeadIcon;
    UILabel mEnemyPlayerLevel;
    UILabel mEnemyLevel;
    UILabel mMyLevel;
    UILabel mEnemyPlayerName;
    UILabel mEnemyHP;
    UISprite mEnemyRank;
    UISprite hpEnemyfore;
    TweenWidth hpEnemyAni;
    UISprite hpEnemyAnisp;
    GameObject mEnemyNode;
    GameObject mMyNode;
    GameObject mTimeNode;
    UILabel lblTimeCountDown;

    UISlider DamagePercentageSlider;
    UILabel lblMyDamageTotal;
    UILabel lblEnemyDamageTotal;

    //1v1数据传输
    Dictionary<string, PetInfoVo> petVoDic = new Dictionary<string, PetInfoVo>();
    /// <summary>
    /// Kept null-safe by its initializer, so UpdateGodShow can run even if OnShow finds no god
    /// manager; OnShow and on_view_remove_god replace it with the manager's dictionary.
    /// </summary>
    DictionaryEx<string, LegendGodInfo> GodVoDic = new DictionaryEx<string, LegendGodInfo>();
    /// <summary>
    /// Keys are fixed by OnStart: 1 is the fighting pet and 2 is the active god; the Update*Show
    /// methods index these keys directly.
    /// </summary>
    Dictionary<int, OneOnOnePetPosInfo_Self> mySelfPetPosInfoDic = new Dictionary<int, OneOnOnePetPosInfo_Self>();
    Dictionary<int, OneOnOnePetPosInfo_Enemy> enemyPetPosInfoDic = new Dictionary<int, OneOnOnePetPosInfo_Enemy>();
    /// <summary>
    /// Timer key used both to start the polling in ShowAllEnemyInfo and to stop it once the enemy
    /// object appears or the panel is destroyed.
    /// </summary>
    string waitEnemyObjTimeName = "waitEnemyObjTime";
    /// <summary>
    /// Polling interval in seconds for OnGetEnemyDataAndShow while the enemy scene object is not
    /// yet found.
    /// </summary>
    float waitEnemyTime = 0.5f;
    GameObject m_MyDamagePerShow;

    /// <summary>
    /// Timer keys for the mid-round and opening countdowns; OnDestroy destroys both by these names.
    /// </summary>
    string midTimeName = "midTimeName";
    string begTimeName = "BeginTimeName";

    public EnemyInfo mEnemyInfo;
    //1v1数据传输
    bool isHasCd = false;
    bool isCdOver = false;
    bool isEnemyMsgCome = false;

    /// <summary>
    /// Latch so SetPlayerLevel writes the player's level text only once per panel instance.
    /// </summary>
    bool bGetKing = false;
    /// <summary>
    /// mbHPZero records that HP reached zero; mbFullHP records that HP was at maximum, so the first
    /// drop afterwards triggers OnHPChangeFinish.
    /// </summary>
    bool mbHPZero = false;
    bool mbFullHP = false;
    public OneOnOneBattlegroundPanel()
        : base("OneOnOneBattlegroundPanel")
    {
        // Sets the isDefault flag inherited from IView; the base constructor receives the view
        // name.
        isDefault = true;
    }

    public override void OnStart()
    {
        base.OnStart();
        // Each of the six handlers is appended only when the manager and its delegate exist;
        // OnDestroy removes the same six.
        PetDataManager mmm = Instance.Get<PetDataManager>();
        if (mmm != null)
        {
            if (mmm.onViewAddDelegate != null)
            {
                mmm.onViewAddDelegate.AppendCalls(new UserDelegate.OnCallBack(on_view_add));
            }

            if (mmm.onViewRemoveDelegate != null)
            {
                mmm.onViewRemoveDelegate.AppendCalls(new UserDelegate.OnCallBack(on_view_remove));
            }

            if (mmm.onViewChangeDelegate != null)
            {
                mmm.onViewChangeDelegate.AppendCalls(new UserDelegate.OnCallBack(on_view_object_property_change));
            }
        }

        LegendGodDataManager mgdm = Instance.Get<LegendGodDataManager>();
        if (mgdm != null)
        {
            if (mgdm.onViewAddDelegate != null)
            {
                mgdm.onViewAddDelegate.AppendCalls(new UserDelegate.OnCallBack(on_view_add_god));
            }

            if (mgdm.onViewRemoveDelegate != null)
            {
                mgdm.onViewRemoveDelegate.AppendCalls(new UserDelegate.OnCallBack(on_view_remove_god));
            }

            if (mgdm.onViewChangeDelegate != null)
            {
                mgdm.onViewChangeDelegate.AppendCalls(new UserDelegate.OnCallBack(on_view_object_property_change_god));
            }
        }

        /*1v1数据传输*/
        mEnemyHeadIcon = this.GetChild<UITexture>("Enemy/Head/Head");
        mEnemyPlayerLevel = this.GetChild<UILabel>("Enemy/Head/Level");
        mEnemyPlayerName = this.GetChild<UILabel>("Enemy/Prop/PlayerName");
        mEnemyHP = this.GetChild<UILabel>("Enemy/Prop/Hp/label");
        hpEnemyfore = this.GetChild<UISprite>("Enemy/Prop/Hp/Progress Bar/Foreground");
        hpEnemyAni = this.GetChild<TweenWidth>("Enemy/Prop/Hp/Progress Bar/HPAnimation");
        hpEnemyAnisp = this.GetChild<UISprite>("Enemy/Prop/Hp/Progress Bar/HPAnimation");

        mEnemyRank = this.GetChild<UISprite>("Enemy/Head/RankSprite");

        mEnemyNode = this.GetChild("Enemy");
        mMyNode = this.GetChild("Player");
        mTimeNode = this.GetChild("Time");

        //等级
        mEnemyLevel = this.GetChild<UILabel>("Enemy/Prop/lblLevel");

        //宠物
        UITexture tmpTex = this.GetChild<UITexture>("Player/Pets/petNode1/Pet");
        GameObject tmpObj = this.GetChild("Player/Pets/petNode1");
        // Slot 1 on the player side holds the fighting pet icon shown by UpdatePetShow.
        this.mySelfPetPosInfoDic.Add(1, new OneOnOnePetPosInfo_Self(tmpTex, tmpObj));

        tmpTex = this.GetChild<UITexture>("Player/Pets/petNode2/Pet");
        mMyLevel = this.GetChild<UILabel>("Player/lblLevel");
        tmpObj = this.GetChild("Player/Pets/petNode2");
        // Slot 2 on the player side holds the god icon shown by UpdateGodShow.
        this.mySelfPetPosInfoDic.Add(2, new OneOnOnePetPosInfo_Self(tmpTex, tmpObj));

        tmpTex = this.GetChild<UITexture>("Enemy/Pets/petNode1/Pet");
        tmpObj = this.GetChild("Enemy/Pets/petNode1");
        // Enemy slots mirror the player's: 1 for the pet, 2 for the god, filled by
        // ShowEnemyPetInfo.
        this.enemyPetPosInfoDic.Add(1, new OneOnOnePetPosInfo_Enemy(tmpTex, tmpObj));

        tmpTex = this.GetChild<UITexture>("Enemy/Pets/petNode2/Pet");
        tmpObj = this.GetChild("Enemy/Pets/petNode2");
        this.enemyPetPosInfoDic.Add(2, new OneOnOnePetPosInfo_Enemy(tmpTex, tmpObj));

        lblTimeCountDown = this.GetChild<UILabel>("Time/lblTimeCountDown");
        DamagePercentageSlider = this.GetChild<UISlider>("DamagePercentageSlider");
        lblMyDamageTotal = this.GetChild<UILabel>("DamagePercentageSlider/lblMyDamage");
        lblEnemyDamageTotal = this.GetChild<UILabel>("DamagePercentageSlider/lblEnemyDamage");
        m_MyDamagePerShow = this.GetChild("DamagePercentageSlider/player").gameObject;
        /*1v1数据传输*/

        PlayerMainViewPanel playermainviewPanel = GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");
        // Hides the main view's "LeftTab" container while this panel runs, if that panel and
        // container exist.
        if (playermainviewPanel != null)
        {
            MainViewContainer temp = playermainviewPanel.GetViewContainer("LeftTab");
            if (temp != null)
            {
                temp.Active = false;
            }
        }

    }

    public override void OnShow()
    {
        base.OnShow();
        // The enemy side stays hidden until ShowEnemy's conditions are met.
        SetEnemyShow(false);


        /*1v1数据传输*/
        petVoDic = Instance.Get<PetDataManager>().petVoDic;
        LegendGodDataManager godDataManager = Instance.Get<LegendGodDataManager>();
        if (godDataManager != null)
        {
            GodVoDic = godDataManager.mLegendGodViewInfo;
        }
        UpdatePetShow();
        UpdateGodShow();
        /*1v1数据传输*/
    }

    /// <summary>
    /// The level comes either from the fixed top-level key when bKing is true or from the role's
    /// "SVSExp" through GetLevelIndex. Calls made before mMyLevel exists do not set the latch.
    /// </summary>
    public void SetPlayerLevel(bool bKing)
    {
        if (mMyLevel != null && bGetKing == false)
        {
            bGetKing = true;
            if (bKing)
            {
                mMyLevel.text = TextManager.GetString("oneononesvslevel16");
            }
            else
            {
                int exp = 0;
                ObjectManager.mRole.mDataObject.QueryPropInt("SVSExp", ref exp);
                mMyLevel.text = TextManager.GetString("oneononesvslevel"+OneOnOneFightPanelManager.GetLevelIndex(exp));
            }
        }
    }

    public void SetLbtime(int count)
    {
        // TimerManager calls MidTimer with the remaining count on each tick.
        TimerManager.AddTimerCount(midTimeName, count, MidTimer);
    }

    void MidTimer(int count, params object[] args)
    {
        // Only positive counts are written, so when the count reaches zero the label keeps its
        // last shown time.
        if (count > 0)
        {
            lblTimeCountDown.text = GameDefine.ConvertSecsToTime(count);
        }
    }

    /// <summary>
    /// Starts the opening countdown. Both sides are hidden, and isHasCd makes ShowEnemy wait for
    /// the countdown as well as the enemy data.
    /// </summary>
    public void ListenBegTime(int count)
    {
        isHasCd = true;
        SetMyShow(false);
        SetEnemyShow(false);
        TimerManager.AddTimerCount(begTimeName, count, this.SetBegTime);
    }

    void SetBegTime(int count, params object[] args)
    {
        // At zero or below, the player's HUD returns and the enemy is revealed only if enemy data
        // has already arrived.
        if (count <= 0)
        {
            SetMyShow(true);
            //指示回合已经结束
            isCdOver = true;
            ShowEnemy();
        }
    }

    /// <summary>
    /// With an opening countdown, the enemy appears only after both the countdown and
    /// ShowAllEnemyInfo; without one, ShowAllEnemyInfo alone reveals it. This method is called from
    /// both paths, so whichever comes second shows the enemy.
    /// </summary>
    void ShowEnemy()
    {
        if (isHasCd)
        {
            if (isCdOver && isEnemyMsgCome)
                SetEnemyShow(true);
        }
        else
        {
            if (isEnemyMsgCome)
                SetEnemyShow(true);
        }
    }
    /// <summary>
    /// Toggles the player node, the countdown node and the damage slider together.
    /// </summary>
    void SetMyShow(bool bl)
    {
        mMyNode.SetActive(bl);
        mTimeNode.SetActive(bl);
        DamagePercentageSlider.gameObject.SetActive(bl);
    }

    void SetEnemyShow(bool bl)
    {
        mEnemyNode.SetActive(bl);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Stops any pending enemy polling before unbinding, so OnGetEnemyDataAndShow cannot bind
        // again after teardown.
        TimerManager.DestroyTimer(waitEnemyObjTimeName);
        if (mEnemyInfo != null)
        {
            // The HP binding is removed only if the enemy object can still be found by its id.
            CGameObject enemyObj = ObjectManager.FindObject(mEnemyInfo.mEnemyObjId);
            if (enemyObj != null)
                this.OnEnemyUnBind(enemyObj);
        }
        /***************************************************/
        //1v1数据传输
        PetDataManager mmm = Instance.Get<PetDataManager>();
        if (mmm != null)
        {
            if (mmm.onViewAddDelegate != null)
            {
                // New delegate instances are passed to RemoveCalls; C# delegates with the same
                // target and method compare equal.
                mmm.onViewAddDelegate.RemoveCalls(new UserDelegate.OnCallBack(on_view_add));
            }

            if (mmm.onViewRemoveDelegate != null)
            {
                mmm.onViewRemoveDelegate.RemoveCalls(new UserDelegate.OnCallBack(on_view_remove));
            }

            if (mmm.onViewChangeDelegate != null)
            {
                mmm.onViewChangeDelegate.RemoveCalls(new UserDelegate.OnCallBack(on_view_object_property_change));
            }
        }

        LegendGodDataManager godManager = Instance.Get<LegendGodDataManager>();
        if (godManager != null)
        {
            if (godManager.onViewAddDelegate != null)
            {
                godManager.onViewAddDelegate.RemoveCalls(new UserDelegate.OnCallBack(on_view_add_god));
            }

            if (godManager.onViewRemoveDelegate != null)
            {
                godManager.onViewRemoveDelegate.RemoveCalls(new UserDelegate.OnCallBack(on_view_remove_god));
            }

            if (godManager.onViewChangeDelegate != null)
            {
                godManager.onViewChangeDelegate.RemoveCalls(new UserDelegate.OnCallBack(on_view_object_property_change_god));
            }
        }

        //1v1数据传输
        /***************************************************/

        TimerManager.DestroyTimer(midTimeName);
        TimerManager.DestroyTimer(begTimeName);
        // Widget references are cleared after the timers are destroyed, so no callback runs
        // against this panel through them.
        this.mEnemyHeadIcon = null;
        this.mEnemyPlayerLevel = null;
        this.mEnemyPlayerName = null;
        this.mEnemyLevel = null;
        this.mEnemyHP = null;
        this.mEnemyRank = null;
        this.hpEnemyfore = null;
        this.hpEnemyAni = null;
        this.hpEnemyAnisp = null;
        this.mEnemyNode = null;
        this.mMyNode = null;
        this.mTimeNode = null;
        this.lblTimeCountDown = null;
        this.lblEnemyDamageTotal = null;
        this.m_MyDamagePerShow = null;
        this.lblMyDamageTotal = null;
        this.DamagePercentageSlider = null;
        this.mMyLevel = null;
    }

    public void ShowAllEnemyInfo()
    {
        if (mEnemyInfo != null)
        {
            // Marking the message as arrived comes first, so ShowEnemy can reveal the enemy even
            // when the scene object is not yet available.
            this.isEnemyMsgCome = true;
            CGameObject enemyObj = ObjectManager.FindObject(mEnemyInfo.mEnemyObjId);
            if (enemyObj != null)
            {
                this.OnEnemyBindProp(enemyObj);
                IGameSceneObj fObject = enemyObj.mDataObject;
                this.ShowUnChangeInfo(fObject);
                this.OnHpChanged(fObject);
                this.ShowEnemyPetInfo();
            }
            else
            {
                // The enemy scene object may not exist yet; this polls every waitEnemyTime seconds
                // until OnGetEnemyDataAndShow finds it.
                TimerManager.AddTimerRepeat(waitEnemyObjTimeName, waitEnemyTime, OnGetEnemyDataAndShow);
            }
            // Runs whether or not the object was found, so the enemy node can appear before its
            // data is filled in by the polling timer.
            this.ShowEnemy();
        }
    }

    /// <summary>
    /// Repeats the found-object branch of ShowAllEnemyInfo and stops its own repeating timer once
    /// the enemy object exists.
    /// </summary>
    void OnGetEnemyDataAndShow()
    {
        if (mEnemyInfo != null)
        {
            CGameObject enemyObj = ObjectManager.FindObject(mEnemyInfo.mEnemyObjId);
            if (enemyObj != null)
            {
                this.OnEnemyBindProp(enemyObj);
                IGameSceneObj fObject = enemyObj.mDataObject;
                this.ShowUnChangeInfo(fObject);
                this.OnHpChanged(fObject);
                this.ShowEnemyPetInfo();
                TimerManager.DestroyTimer(waitEnemyObjTimeName);
            }
        }
    }

    /// <summary>
    /// The enemy pet icon uses the head picture at star level 1; the god icon uses the npc id from
    /// the god manager's entry for strGodUid. A slot is hidden when its uid is empty or no god
    /// entry is found.
    /// </summary>
    void ShowEnemyPetInfo()
    {
        if (mEnemyInfo != null)
        {
            if (!string.IsNullOrEmpty(this.mEnemyInfo.strPetUid) && enemyPetPosInfoDic.ContainsKey(1))
            {
                enemyPetPosInfoDic[1].mPetNode.SetActive(true);
                PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(mEnemyInfo.strPetUid, 1);
                UtilTools.SetMainTexture(enemyPetPosInfoDic[1].Tex, ResourceDefine.IconPeteadPath + starInfo.headPic);
            }
            else
            {
                enemyPetPosInfoDic[1].mPetNode.SetActive(false);
            }

            if (!string.IsNullOrEmpty(this.mEnemyInfo.strGodUid) && enemyPetPosInfoDic.ContainsKey(2))
            {
                LegendGodInfo legendInfo = Instance.Get<LegendGodDataManager>().GetLegendGodInfo(this.mEnemyInfo.strGodUid);
                if (legendInfo != null)
                {
                    enemyPetPosInfoDic[2].mPetNode.SetActive(true);
                    UtilTools.SetMainTexture(enemyPetPosInfoDic[2].Tex, ResourceDefine.godSkillIconPath + legendInfo.mNpcId);
                }
                else
                {
                    enemyPetPosInfoDic[2].mPetNode.SetActive(false);
                }
            }
            else
            {
                enemyPetPosInfoDic[2].mPetNode.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the slider with the player's share of total damage. For example, 30 against 70 gives
    /// 0.3, so the labels read "30%" and "70%". Both zero gives an even 0.5 split with both labels
    /// at "0%".
    /// </summary>
    public void ShowDamageTotal(float iMyDamage, float iEnemyDamage)
    {
        if (iMyDamage == 0 && iEnemyDamage == 0)
        {
            DamagePercentageSlider.value = 0.5f;
            lblMyDamageTotal.text = "0%";
            lblEnemyDamageTotal.text = "0%";
            return;
        }

        float per = iMyDamage / (iMyDamage + iEnemyDamage);
        DamagePercentageSlider.value = per;

        // Math.Round rounds halves to even. The enemy label is 100 minus this value, so the two
        // labels always sum to 100.
        int totalValue = (int)Math.Round(per * 100);
        lblMyDamageTotal.text = totalValue + "%";
        // Hides the player's marker on the slider when the share rounds to 0%.
        if (totalValue == 0)
            m_MyDamagePerShow.SetActive(false);
        else
            m_MyDamagePerShow.SetActive(true);

        lblEnemyDamageTotal.text = (100 - totalValue) + "%";
    }

    /// <summary>
    /// arrIdx is zero-based while the slot keys start at 1, so 0 hides the enemy pet slot and 1
    /// hides the god slot.
    /// </summary>
    void SetFalseOnePetIcon(int arrIdx)
    {
        if (enemyPetPosInfoDic.ContainsKey(arrIdx + 1))
        {
            enemyPetPosInfoDic[arrIdx + 1].mPetNode.SetActive(false);
        }
    }

    void OnEnemyBindProp(CGameObject fEnemyObj)
    {
        if (fEnemyObj != null && fEnemyObj.mDataObject != null)
        {
            // Routes later "HP" property changes on the enemy to OnHpChanged; OnEnemyUnBind
            // removes the same callback.
            BindPropManager.BindProp(fEnemyObj, "HP", OnHpChanged, true);
        }
    }
    void OnEnemyUnBind(CGameObject fEnemyObj)
    {
        if (fEnemyObj != null && fEnemyObj.mDataObject != null)
        {
            BindPropManager.UnBindProp(fEnemyObj, "HP", OnHpChanged);
        }
    }

    void ShowUnChangeInfo(IGameSceneObj fIGameSceneObj)
    {
        if (fIGameSceneObj != null)
        {
            string Name = string.Empty;
            int Level = 0;
            int VIPLevel = 0;
            fIGameSceneObj.QueryPropStringW("Name", ref Name);
            fIGameSceneObj.QueryPropInt("Level", ref Level);
            fIGameSceneObj.QueryPropInt("VipLevel", ref VIPLevel);

            string strIcon = string.Empty;
            // The portrait is only changed when the enemy has a "Resource" property that maps to a
            // model entry.
            if (fIGameSceneObj.QueryPropString("Resource", ref strIcon))
            {
                ModelInfo EntityModeInfo = RoleConfigManager.GetModelInfo(strIcon);
                string s = string.Empty;
                if (EntityModeInfo != null)
                {
                    // Two portraits exist per job. Sex 1 takes the odd index and any other value
                    // the even one: job 3 gives touxiang5 or touxiang6.
                    switch (EntityModeInfo.iSex)
                    {
                        case 1:
                            s = ResourceDefine.IconRoleHeadPath + "touxiang" + (EntityModeInfo.iJob * 2 - 1);
                            break;
                        default:
                            s = ResourceDefine.IconRoleHeadPath + "touxiang" + (EntityModeInfo.iJob * 2);
                            break;
                    }

                    UtilTools.SetMainTexture(mEnemyHeadIcon, s);
                }
            }

            mEnemyPlayerLevel.text = Level.ToString();
            mEnemyPlayerName.text = Name;

            int iRankIndex = 0;
            fIGameSceneObj.QueryPropInt("PublicOfficeCurrentLevel", ref iRankIndex);

            if (!mEnemyRank.gameObject.activeSelf)
                mEnemyRank.gameObject.SetActive(true);

            // The rank property is zero-based while sprite names start at 1: level 0 shows
            // "RankIcon1".
            mEnemyRank.spriteName = "RankIcon" + (iRankIndex + 1).ToString();
            // After sizing to the sprite's native pixels, dividing by 0.79 enlarges it, so 79
            // pixels becomes 100.
            mEnemyRank.MakePixelPerfect();
            mEnemyRank.width = (int)(mEnemyRank.width / 0.79f);
            mEnemyRank.height = (int)(mEnemyRank.height / 0.79f);
            // The enemy level text comes from mEnemyInfo rather than the scene object, picking the
            // king key or one derived from nScore.
            if (mEnemyInfo != null && mEnemyLevel != null)
            {
                if (mEnemyInfo.bKing)
                {
                    mEnemyLevel.text = TextManager.GetString("oneononesvslevel16");
                }
                else
                {
                    mEnemyLevel.text = TextManager.GetString("oneononesvslevel" + OneOnOneFightPanelManager.GetLevelIndex(mEnemyInfo.nScore));
                }
            }
        }
    }

    /// <summary>
    /// Called directly when enemy data is first shown and then through the HP property binding. It
    /// updates the label, the foreground width and the trailing animated bar.
    /// </summary>
    void OnHpChanged(IGameSceneObj fIGameSceneObj)
    {
        if (fIGameSceneObj != null)
        {
            long Hp = 0;
            long MaxHp = 0;
            fIGameSceneObj.QueryPropInt64("HP", ref Hp);
            fIGameSceneObj.QueryPropInt64("MaxHP", ref MaxHp);

            if (mEnemyHP != null)
                mEnemyHP.text = Hp.ToString() + " / " + MaxHp.ToString();


            // mbFullHP arms at full HP; the first later update below full calls OnHPChangeFinish
            // once and disarms it.
            if (Hp == MaxHp)
            {
                mbFullHP = true;
            }
            else
            {
                if (mbFullHP)
                {
                    mbFullHP = false;
                    this.OnHPChangeFinish();
                }
            }

            // Clamped to 0..1 so HP above the maximum cannot widen the bar past width.
            float proportion = Mathf.Clamp01((float)Hp / MaxHp);

            if (hpEnemyfore != null)
                hpEnemyfore.width = (int)(proportion * width);
            if (hpEnemyAni != null)
            {
                // Tweens the trailing bar from its current width to the new foreground width, so
                // lost HP shrinks visibly behind the foreground.
                hpEnemyAni.enabled = true;
                hpEnemyAni.from = hpEnemyAnisp.width;
                hpEnemyAni.to = hpEnemyfore.width;
                hpEnemyAni.ignoreTimeScale = false;
            }

            // At zero HP both bars are hidden and mbHPZero is recorded; the tween is shortened to
            // 0.5 seconds with no delay.
            if (Hp <= 0)
            {
                if (hpEnemyfore != null)
                    hpEnemyfore.gameObject.SetActive(false);
                if (hpEnemyAnisp != null)
                    hpEnemyAnisp.gameObject.SetActive(false);

                mbHPZero = true;

                if (hpEnemyAni != null)
                {
                    hpEnemyAni.duration = 0.5f;
                    hpEnemyAni.delay = 0f;
                }
            }
            else
            {
                if (hpEnemyfore != null)
                    hpEnemyfore.gameObject.SetActive(true);
                if (hpEnemyAnisp != null)
                    hpEnemyAnisp.gameObject.SetActive(true);
                if (hpEnemyAni != null)
                {
                    // While alive, the trailing bar waits 0.25 seconds and then takes 1 second to
                    // catch up.
                    hpEnemyAni.duration = 1;
                    hpEnemyAni.delay = 0.25f;
                }
            }
            // Restarts the tween with the from, to, duration and delay just set.
            if (hpEnemyAni != null)
                hpEnemyAni.ResetToBeginning();
        }
    }

    /// <summary>
    /// Runs only from OnHpChanged when HP first drops below full. It clears a recorded zero-HP
    /// state by hiding the trailing bar; otherwise it makes sure the foreground is visible.
    /// </summary>
    private void OnHPChangeFinish()
    {
        if (mbHPZero)
        {
            mbHPZero = false;
            if (hpEnemyAnisp != null) hpEnemyAnisp.gameObject.SetActive(false);
        }
        else
        {
            if (hpEnemyfore != null) hpEnemyfore.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows slot 2 with the icon of a god whose state is NowChange; if several match, the last one
    /// iterated sets the texture. The slot is hidden when the dictionary is empty or nothing
    /// matches.
    /// </summary>
    private void UpdateGodShow()
    {
        if (GodVoDic.Keys.Count == 0)
        {
            mySelfPetPosInfoDic[2].mPetNode.SetActive(false);
            return;
        }

        bool isShow = false;
        mySelfPetPosInfoDic[2].mPetNode.SetActive(true);
        foreach (var item in GodVoDic)
        {
            if (item.Value.GetGodState() == LegendGodTool.ModelNowState.NowChange)
            {
                isShow = true;
                UtilTools.SetMainTexture(mySelfPetPosInfoDic[2].Tex, ResourceDefine.godSkillIconPath + item.Value.mNpcId);
            }
        }

        if (!isShow)
        {
            mySelfPetPosInfoDic[2].mPetNode.SetActive(false);
        }
    }

    /// <summary>
    /// Shows slot 1 with the head picture of a pet whose fightState is 1, using its id and star
    /// level; the last match wins. If the star info lookup returns null the method returns at once,
    /// leaving the slot as it was just set.
    /// </summary>
    void UpdatePetShow()
    {
        if (petVoDic.Keys.Count == 0)
        {
            mySelfPetPosInfoDic[1].mPetNode.SetActive(false);
            return;
        }

        bool isShow = false;
        mySelfPetPosInfoDic[1].mPetNode.SetActive(true);
        foreach (var item in petVoDic)
        {
            if (item.Value.fightState == 1)
            {
                isShow = true;
                PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(item.Value.petID, item.Value.starLevel);
                if (starInfo == null)
                    return;
                UtilTools.SetMainTexture(mySelfPetPosInfoDic[1].Tex, ResourceDefine.IconPeteadPath + starInfo.headPic);
            }
        }

        if (!isShow)
        {
            mySelfPetPosInfoDic[1].mPetNode.SetActive(false);
        }
    }

    #region 宠物监听

    public void on_view_add(params object[] args)
    {
        // Handlers receive the view sort id in args[0] and the view id in args[1]; only PET_ME
        // views are handled here.
        int iSortID = (int)args[0];
        int iViewID = (int)args[1];

        if (iSortID == (int)VIEW_TYPE.PET_ME)
        {
            IGameViewObj scr = Instance.Get<Game>().mGameClient.GetViewObj(iSortID, iViewID);
            if (scr != null)
            {
                String strServerId = string.Empty;
                // The view's "Config" string is the key into both petConfigDic and petVoDic.
                scr.QueryPropString("Config", ref strServerId);

                PetInfoVo tmpData = Instance.Get<PetDataManager>().petConfigDic[strServerId];
                // Adds a new pet or replaces an existing one, so repeated adds for the same key do
                // not collide.
                if (!petVoDic.ContainsKey(strServerId))
                {
                    petVoDic.Add(strServerId, tmpData);
                }
                else
                {
                    petVoDic[strServerId] = tmpData;
                }
                this.UpdatePetShow();
            }
        }
    }

    public void on_view_remove(params object[] args)
    {
        int iSortID = (int)args[0];

        if (iSortID == (int)VIEW_TYPE.PET_ME)
        {
            // Instead of deleting one entry, the removal reloads the whole dictionary from the pet
            // manager and redraws.
            petVoDic = Instance.Get<PetDataManager>().petVoDic;
            this.UpdatePetShow();
        }
    }

    public void on_view_object_property_change(params object[] args)
    {
        int iSortID = (int)args[0];
        int iViewID = (int)args[1];

        if (iSortID == (int)VIEW_TYPE.PET_ME)
        {
            IGameViewObj scr = Instance.Get<Game>().mGameClient.GetViewObj(iSortID, iViewID);
            if (scr != null)
            {
                String strServerId = string.Empty;
                scr.QueryPropString("Config", ref strServerId);

                PetInfoVo tmpData = Instance.Get<PetDataManager>().petConfigDic[strServerId];
                // Only pets already known are replaced; a change for an unknown key is ignored
                // until an add arrives.
                if (petVoDic.ContainsKey(strServerId))
                {
                    petVoDic[strServerId] = tmpData;
                    this.UpdatePetShow();
                }
            }
        }
    }
    #endregion 宠物监听

    #region 神灵监听

    public void on_view_add_god(params object[] args)
    {
        int iSortID = (int)args[0];
        int iViewID = (int)args[1];

        if (iSortID == (int)VIEW_TYPE.LEGEND_GOD)
        {
            IGameViewObj scr = Instance.Get<Game>().mGameClient.GetViewObj(iSortID, iViewID);
            if (scr != null)
            {
                String mServerGodID = string.Empty;
                scr.QueryPropString("Config", ref mServerGodID);
                // Only refreshes the god slot; the dictionary is not changed here, so the new god
                // is drawn only if it is already present in GodVoDic.
                if (this.GodVoDic.ContainsKey(mServerGodID))
                {
                    LegendGodInfo tmpInfo = this.GodVoDic[mServerGodID];
                    this.UpdateGodShow();
                }
            }
        }
    }

    public void on_view_object_property_change_god(params object[] args)
    {
        int iSortID = (int)args[0];
        int iViewID = (int)args[1];

        if (iSortID == (int)VIEW_TYPE.LEGEND_GOD)
        {
            IGameViewObj scr = Instance.Get<Game>().mGameClient.GetViewObj(iSortID, iViewID);
            if (scr != null)
            {
                String mServerGodID = string.Empty;
                scr.QueryPropString("Config", ref mServerGodID);

                // The new god info is taken from the manager's view dictionary, but it is stored
                // only when GodVoDic already holds that key.
                LegendGodInfo tmpGInfo = Instance.Get<LegendGodDataManager>().mLegendGodViewInfo[mServerGodID];
                if (this.GodVoDic.ContainsKey(mServerGodID))
                {
                    this.GodVoDic[mServerGodID] = tmpGInfo;
                    this.UpdateGodShow();
                }
            }
        }
    }

    public void on_view_remove_god(params object[] args)
    {
        int iSortID = (int)args[0];
        int iViewID = (int)args[1];

        if (iSortID == (int)VIEW_TYPE.LEGEND_GOD)
        {
            String tmpServerID = string.Empty;
            DictionaryEx<string, LegendGodInfo> tmpGInfo = Instance.Get<LegendGodDataManager>().mLegendGodViewInfo;
            // Finds the god whose objIndex equals the removed view id; if several match, the last
            // one iterated wins.
            foreach (var item in tmpGInfo)
            {
                if (item.Value.objIndex == iViewID)
                {
                    tmpServerID = item.Value.mGodId;
                }
            }

            if (!string.IsNullOrEmpty(tmpServerID))
            {
                // Removes the entry from the dictionary returned by the god manager, then makes
                // that dictionary the panel's source before redrawing.
                tmpGInfo.Remove(tmpServerID);
            }

            this.GodVoDic = tmpGInfo;
            this.UpdateGodShow();
        }
    }
    #endregion
}
