/*
 * Shows the player's state in a cross-server resource activity: ore and position counts, progress
 * against a maximum, an energy tier, remaining activity time, a double-score hint, and two paged
 * rankings. OnShow registers SetMainInfo on the manager's callback and then queries. Each reply is
 * parsed in a fixed field order, tier thresholds are rebuilt from battle ability and config
 * ratios, and the tier is then picked from current progress. The tier index feeds the
 * press-and-hold tooltip, which a repeating timer drives. Tab changes reset the chosen rank data,
 * whose pages fill the grid rows, and OnHide undoes every registration OnShow and the tabs make.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CrossResourceWarFightPanel : IView
{
    public enum ActivityState
    {
        NoStar,     //尚未开始
        inProgress, //正在进行
        End,        //已经结束
    };

    UILabel mlblBuffName;    //能量层
    UILabel mlblSparAmount;     //宝石数量
    UINumLabel mlblCurProgress;     //当前经验值
    UINumLabel mlblCurMaxExploit;    //当前最大经验值
    UILabel mlblSurplusNumber;      //占领情况
    UILabel mlblActivityTime;       //剩余活动时间
    UILabel mlblActivityState;      //当前活动状态 进行中 已结束 未开始

    GameObject mBtnClose;           //关闭按钮

    UIButton helpBtn;
    UIButton ruleBtn;

    //排行榜相关控件
    GameObject mBtnHero;
    GameObject mBtnKiller;
    UIGrid mgridHero;
    UIGrid mgridKiller;
    UILabel mlblMyRank;
    UILabel mlblLootCount;
    UILabel mlblArrestCount;
    RadioButtonGroup mRadioButtonGroup;

    //战斗目标
    enum RankType
    {
        HERORANK = 0,
        KILLERRANK = 1,
    }
    /// <summary>
    /// Created in OnStart and recreated in OnShow when null, because OnHide destroys both rank
    /// objects and nulls them.
    /// </summary>
    HeroRankData mHeroRank;
    public KillerRankData mKillerRank;

    //活动入口按钮
    GameObject mbtnActivityEntry;
    UIButton shopBtn;

    UISprite mSprBuffLevel;
    UISprite mDoubleTip;
    UITexture MidTexture;


    //加成技能详细信息
    GameObject mObjBuffDes;
    UISprite mSprBuffDes;
    UILabel mlblBuffDes;
    UISlider mSliderLoad;

    //经验值写在配置表里的系数,意义不明，策划给的，加进去
    float fRatio1;
    float fRatio2;
    float fRatio3;
    float fRatio4;

    /// <summary>
    /// Both are written by SetMainInfo; nMaxProgress also gates the tooltip in OnPress.
    /// </summary>
    int nCurProgress; //当前经验值
    int nMaxProgress; //最大经验值

    /// <summary>
    /// One-based tier set by SetBuffInfo (list index i means tier i+1). It starts at 0 and is not
    /// reset when progress is zero or below the first threshold, so it keeps its last value then.
    /// </summary>
    int nCurBuffLevel;//当前能量层

    /// <summary>
    /// Position the tooltip was last shown at; Vector3.zero means hidden, and a differing position
    /// is what lets OnPressShowSkillInfo fill the tooltip once per hold.
    /// </summary>
    private Vector3 mLastPosition = Vector3.zero;
    /// <summary>
    /// Ascending progress thresholds, one per buff config entry, rebuilt on every SetMainInfo;
    /// SetBuffInfo, OnPress and SetSkillInfo all index it by tier.
    /// </summary>
    List<int> BuffValueList = new List<int>();

    /// <summary>
    /// Time.time of the press or of the last tooltip check, used for the 0.2 second hold delay.
    /// </summary>
    float mStarttime;

    /// <summary>
    /// Selects which record name OnReciveMySelfRanking accepts; OnChangeButtonGroup overwrites it
    /// on each tab change.
    /// </summary>
    private int curRankType = (int)RankType.KILLERRANK;

    public CrossResourceWarFightPanel()
        :base("CrossResourceWarFightPanel")
    {
        bBlur = true;
        bEarlyZ = true;
        Vector3 vec = Vector3.zero;
        vec.x = 1200f;
        vec.y = 720f;
        vec.z = 0;
        // Mask size of 1200 by 720 with zero depth.
        maskSize = vec;
        isHideMainView = true;
        isPop = true;
    }

    public override void OnStart()
    {
        mlblBuffName = GetChild<UILabel>("ExploitsPanel/controll/level/lbl");
       
        mlblSparAmount = GetChild<UILabel>("MainPanel/Left/lblOreCount");
        
        mlblCurProgress = GetChild<UINumLabel>("ExploitsPanel/controll/lblShowScore");
        
        mlblCurMaxExploit = GetChild<UINumLabel>("ExploitsPanel/controll/lblShowTotalScore");
        
        mlblSurplusNumber = GetChild<UILabel>("MainPanel/Left/lblSurplusNumber");
        
        mlblActivityTime = GetChild<UILabel>("MainPanel/Mid/lblShowEndTime");
        
        mlblActivityState = GetChild<UILabel>("MainPanel/Mid/lblEndTime");
        
        mBtnClose = GetChild("Bg/CloseButton");

        mBtnHero = GetChild("MainPanel/Right/RadioButton/heroBtn");
        mBtnKiller = GetChild("MainPanel/Right/RadioButton/killerBtn");
        mgridHero = GetChild<UIGrid>("MainPanel/Right/PanelHero/Grid");
        // The grid calls OnGridChangeHero for each row it needs to fill; StartCustom follows the
        // binding.
        mgridHero.BindCustomCallBack(OnGridChangeHero);
        mgridHero.StartCustom();
        mgridKiller = GetChild<UIGrid>("MainPanel/Right/PanelKiller/Grid");
        mgridKiller.BindCustomCallBack(OnGridChangeKiller);
        mgridKiller.StartCustom();
        mlblMyRank = GetChild<UILabel>("MainPanel/Right/lblMyScore");
        mRadioButtonGroup = GetChild<RadioButtonGroup>("MainPanel/Right/RadioButton");
        // The handler is assigned before Init is called on the group.
        mRadioButtonGroup.GroupChangeEvent = this.OnChangeButtonGroup;
        mRadioButtonGroup.Init();
        // Each rank data constructor registers its own receiver on global rank callback 5.
        mHeroRank = new HeroRankData(OnReciveDataInfoByHero);
        mKillerRank = new KillerRankData(OnReciveDataInfoByKiller);
        mlblLootCount = GetChild<UILabel>("MainPanel/Left/lblLootCount");
        mlblArrestCount = GetChild<UILabel>("MainPanel/Left/lblArrestCount");

        mbtnActivityEntry = GetChild("MainPanel/Mid/MatchBtn");

        shopBtn = GetChild<UIButton>("MainPanel/Mid/shopBtn");

        mDoubleTip = GetChild<UISprite>("MainPanel/Mid/DoubleScoreTips");

        helpBtn = GetChild<UIButton>("MainPanel/Left/helpBtn");
        ruleBtn = GetChild<UIButton>("MainPanel/Right/ruleBtn");

        mObjBuffDes = GetChild("BuffDes");
        // The buff tooltip stays hidden until a hold on the tier sprite lasts longer than 0.2
        // seconds.
        mObjBuffDes.SetActive(false);
        mSprBuffDes = GetChild<UISprite>("BuffDes/Sprite");
        mlblBuffDes = GetChild<UILabel>("BuffDes/Label");

        MidTexture = GetChild<UITexture>("MainPanel/Mid/MidTexture");
        
        mSliderLoad = GetChild<UISlider>("ExploitsPanel/controll/load");

        mSprBuffLevel = GetChild<UISprite>("ExploitsPanel/controll/level");
    }

    public override void OnShow()
    {
        base.OnShow();

        // Registered before the query so that the reply reaches SetMainInfo; OnHide removes it
        // again.
        CrossResourceWarManager.crossResourceWarFightCallBack.AppendCalls(SetMainInfo);

        CrossResourceWarManager.QueryMainInfo();

        // Needed after a previous OnHide, which destroyed these objects and set them to null.
        if (mHeroRank == null)
            mHeroRank = new HeroRankData(OnReciveDataInfoByHero);
        if (mKillerRank == null)
            mKillerRank = new KillerRankData(OnReciveDataInfoByKiller);

        // Opens on the hero tab each time the panel is shown.
        mRadioButtonGroup.SelectedIndex = 0;

        UtilTools.SetMainTexture(MidTexture, UtilTools.StringBuilder(ResourceDefine.UITexPath, "Activity/crossResourceWar_white"));

        string strBuffRatio = GameConfigManager.GetConfigDataById("CrossResourceWarRatio");
        // Example: "a,b,c,d" gives four parts parsed as fRatio1 to fRatio4 in order, with 0 used
        // for any part that fails to parse.
        string[] StrBuffRatio = strBuffRatio.Split(',');
        if (StrBuffRatio != null && StrBuffRatio.Length == 4)
        {
            fRatio1 = UtilTools.FloatParse(StrBuffRatio[0], 0f);
            fRatio2 = UtilTools.FloatParse(StrBuffRatio[1], 0f);
            fRatio3 = UtilTools.FloatParse(StrBuffRatio[2], 0f);
            fRatio4 = UtilTools.FloatParse(StrBuffRatio[3], 0f);
        }

        // ShowDoubleTip compares the server clock with the configured windows once per show; the
        // tip does not update while the panel stays open.
        if (ShowDoubleTip())
        {
            mDoubleTip.gameObject.SetActive(true);
        }
        else
        {
            mDoubleTip.gameObject.SetActive(false);
        }
        //玩家自己排名信息
        RankManager.SetGlobalRankCallBack(4, OnReciveMySelfRanking);
    }

    /// <summary>
    /// Rebuilds BuffValueList from the player's battle ability and each buff entry's ResourceRatio;
    /// when the manager returns null or no entries, the list is left empty.
    /// </summary>
    private void SetBuffValue(int nBattleAbility)
    {
        Resourcewar_buff_configDataVo[] vos = CrossResourceWarManager.GetBuffList();

        BuffValueList.Clear();

        if (vos != null && vos.Length > 0)
        {
            for (int i = 0; i < vos.Length; i++)
            {
                // Example: ability 10000, ratios 100, 2, 10, 10 and ResourceRatio 5 give
                // 10000/100=100, times 2 = 200, times 5 = 1000, divided by 10 = 100, floored 100,
                // times 10 = 1000. The division by fRatio1 is done in float because fRatio1 is a
                // float.
                float nBuffValue = Mathf.Floor((nBattleAbility / fRatio1 * fRatio2 * vos[i].ResourceRatio) / fRatio3) * fRatio4;
                // The float is turned into its string form and parsed as an int, with 0 used when
                // parsing fails; 1000f becomes 1000.
                BuffValueList.Add(UtilTools.IntParse(nBuffValue.ToString(), 0));
            }
        }
    }

    /// <summary>
    /// Sets the slider fill to current over maximum progress and picks the tier sprite and name
    /// from BuffValueList, writing the tier to nCurBuffLevel.
    /// </summary>
    private void SetBuffInfo(int nCurOreCount, int nCurMaxCount)
    {
        if (nCurOreCount > 0)
        {
            mSliderLoad.foregroundWidget.alpha = 1;
            // Example: 350 of 1000 gives a slider value of 0.35.
            mSliderLoad.value = nCurOreCount / (float)nCurMaxCount;

            // Reads the first threshold, so the list must hold at least one entry whenever
            // progress is positive.
            if (nCurOreCount < BuffValueList[0])
            {
                mSprBuffLevel.spriteName = "1ji1";
                mlblBuffName.text = TextManager.GetString("UI_CrossResourceWar35");
            }
            else
            {
                // Stops at the first threshold not reached, so thresholds are taken to be
                // ascending. Example: thresholds 100, 300, 600 and progress 350 pass i=0 and i=1,
                // giving tier 2, and the return at i=2 ends the method.
                for (int i = 0; i < BuffValueList.Count; i++)
                {
                    if (nCurOreCount >= BuffValueList[i])
                    {
                        mSprBuffLevel.spriteName = UtilTools.StringBuilder(i + 1, "ji");

                        if (i > 0)
                        {
                            // Tiers above the first use key suffix 36+i: tier 2 (i=1) uses 37 and
                            // tier 3 uses 38, while tier 1 uses suffix 35.
                            mlblBuffName.text = TextManager.GetString(UtilTools.StringBuilder("UI_CrossResourceWar", (36 + i)));
                        }
                        else
                        {
                            mlblBuffName.text = TextManager.GetString("UI_CrossResourceWar35");
                        }

                        nCurBuffLevel = (i + 1);
                    }
                    else
                    {
                        // Leaves the whole method, not just the loop, because no higher threshold
                        // can be reached once one is missed.
                        return;
                    }

                }
            }
        }
        else
        {
            // Zero or negative progress hides the slider fill and shows the tier-1 sprite and
            // name.
            mSliderLoad.foregroundWidget.alpha = 0f;
            mSprBuffLevel.spriteName = "1ji1";
            mlblBuffName.text = TextManager.GetString("UI_CrossResourceWar35");
        }
    }

    /// <summary>
    /// Undoes OnShow and the tab setup: the grids are emptied, the rank objects are destroyed
    /// (which unregisters callback 5) and nulled, both callbacks are removed, and the hold timer is
    /// stopped.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        mgridHero.ClearCustomGrid();
        mgridKiller.ClearCustomGrid();

        if (mKillerRank != null)
        {
            mKillerRank.Destroy();
            mKillerRank = null;
        }
        if (mHeroRank != null)
        {
            mHeroRank.Destroy();
            mHeroRank = null;
        }

        RankManager.RemoveGlobalRankCallBack(4, OnReciveMySelfRanking);

        CrossResourceWarManager.crossResourceWarFightCallBack.RemoveCalls(SetMainInfo);

        if (TimerManager.IsHaveTimer("UpDateTimerkey"))
        {
            TimerManager.DestroyTimer("UpDateTimerkey");
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }


    /// <summary>
    /// Only presses on the tier sprite matter, and param carries the down (true) or released
    /// (false) state.
    /// </summary>
    public override void OnPress(UnityEngine.GameObject sender, object param)
    {
        base.OnPress(sender, param);

        if (sender == mSprBuffLevel.gameObject)
        {
            // BuffValueList[nCurBuffLevel] is the threshold of the next tier (index i is tier
            // i+1), so there is no tooltip when there is no next tier. Example: tier 2 reads index
            // 2, the tier-3 threshold.
            if (BuffValueList == null || BuffValueList.Count <= nCurBuffLevel)
            {
                return;
            }

            // Also no tooltip when the next threshold is above the current maximum progress.
            if (BuffValueList[nCurBuffLevel] > nMaxProgress)
            {
                return;
            }


            // Keeps one timer under this key; a release press also replaces the hold timer with
            // one carrying false.
            if (TimerManager.IsHaveTimer("UpDateTimerkey"))
            {
                TimerManager.DestroyTimer("UpDateTimerkey");
            }

            mStarttime = UnityEngine.Time.time;

            bool nisdown = (bool)param;
            // Every 0.1 seconds UpDateTimer gets the down flag and the sprite's local position, in
            // that order.
            TimerManager.AddTimerRepeat("UpDateTimerkey", 0.1f, UpDateTimer, nisdown, mSprBuffLevel.transform.localPosition);

        }
    }

    /// <summary>
    /// Unpacks the arguments in the order AddTimerRepeat passed them.
    /// </summary>
    private void UpDateTimer(object[] args)
    {
        bool isdown = (bool)args[0];
        Vector3 itemPosition = (Vector3)args[1];
        OnPressShowSkillInfo(isdown, itemPosition);
    }

    /// <summary>
    /// While held, checks every tick whether more than 0.2 seconds have passed since mStarttime.
    /// When they have, the tooltip is shown and filled only if the position differs from
    /// mLastPosition, and mStarttime is reset so the check repeats. On release the tooltip is
    /// hidden and mLastPosition is cleared, so the next hold fills it again.
    /// </summary>
    private void OnPressShowSkillInfo(bool isdown, UnityEngine.Vector3 itemPosition)
    {
        if (isdown)
        {
            if (UnityEngine.Time.time - mStarttime > 0.2f)
            {
                if (itemPosition != mLastPosition)
                {
                    mObjBuffDes.transform.localPosition = itemPosition;
                    mObjBuffDes.SetActive(true);

                    SetSkillInfo(nCurBuffLevel);
                    mLastPosition = itemPosition;
                }

                mStarttime = UnityEngine.Time.time;

            }
        }
        else
        {
            mObjBuffDes.SetActive(false);
            mLastPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Looks up the buff id for the tier and formats its text with BuffValueList[nBuffLevel], the
    /// next tier's threshold. The background is then sized to the printed text.
    /// </summary>
    private void SetSkillInfo(int nBuffLevel)
    {
        string strBuffId = string.Empty;
        // Tier 0 shows the tier-1 buff, so GetBuffId never receives 0 here.
        if (nBuffLevel == 0)
        {
            strBuffId = CrossResourceWarManager.GetBuffId(nBuffLevel + 1);
        }
        else
        {
            strBuffId = CrossResourceWarManager.GetBuffId(nBuffLevel);
        }

        if (!string.IsNullOrEmpty(strBuffId))
        {
            // At tier 5 the text takes no threshold argument, and BuffValueList is not read.
            if (nBuffLevel == 5)
            {
                mlblBuffDes.text = TextManager.GetString(strBuffId);
            }
            else
            {
                mlblBuffDes.text = TextManager.GetString(strBuffId, BuffValueList[(nBuffLevel)]);
            }

            NGUIText.CalculatePrintedSize(mlblBuffDes.text);
            UnityEngine.Vector4 vec = mlblBuffDes.drawingDimensions;
            // The background is the label's drawing extent plus 20 wide and 60 high; Abs is used
            // because the drawing dimensions hold signed edge offsets.
            int width = (int)Mathf.Abs(vec.z) + 20;
            int height = (int)Mathf.Abs(vec.y) + 60;

            mSprBuffDes.SetDimensions(width, height);
        }
    }


    public override void OnClick(GameObject sender, object param)
    {
        // The close button calls GUIBackManager.ShowBack before hiding this panel.
        if (sender == mBtnClose)
        {
            GUIBackManager.ShowBack();
            Hiding();
        }
        else if (sender == mbtnActivityEntry)
        {
            CrossResourceWarManager.QueryEnterActivity();
        }
        else if (shopBtn.gameObject == sender)
        {
            // The shop and help panels open only when they are not already shown. The help and
            // rule buttons open the same HelpPanel with a different key, so one blocks the other
            // while it is open.
            if (!GUIManager.HasView<EquipmenetShopPanel>())
            {
                GUIManager.ShowView<EquipmenetShopPanel>(10);
            }
        }
        else if (sender == helpBtn.gameObject)
        {
            if (!GUIManager.HasView<HelpPanel>())
            {
                GUIManager.ShowView<HelpPanel>("CrossResourceWarFightPanel");
            }
        }
        else if (sender == ruleBtn.gameObject)
        {
            if (!GUIManager.HasView<HelpPanel>())
            {
                GUIManager.ShowView<HelpPanel>("CrossResourceWarAwardFightPanel");
            }
        }
    }

    /// <summary>
    /// 记录玩家自己的排行
    /// </summary>
    private void OnReciveMySelfRanking(params object[] args)
    {
        // Reads from index 2: record name, one skipped field, a found flag, and the rank when the
        // flag is 1. Replies for the tab that is not selected are ignored.
        SysUtils.VarList data = args[0] as SysUtils.VarList;
        string score = string.Empty;

        if (data != null)
        {
            int p = 2;

            string recordname = data.GetString(p++);
            switch (curRankType)
            {
                case (int)RankType.HERORANK:
                    {
                        if (mHeroRank.RECORDNAME == recordname)
                        {
                            p++;
                            int isFind = data.GetInt(p++);
                            if (isFind == 1)
                            {
                                int playerrank = data.GetInt(p++);
                                mlblMyRank.text = TextManager.GetString("UIBattlefield042", playerrank);
                                score = playerrank.ToString();
                            }
                            else
                            {
                                // Without a found flag of 1, a fixed text replaces the rank.
                                mlblMyRank.text = TextManager.GetString("UI440002"); ;
                            }
                        }
                        break;
                    }
                case (int)RankType.KILLERRANK:
                    {
                        if (mKillerRank.RECORDNAME == recordname)
                        {
                            p++;
                            int isFind = data.GetInt(p++);
                            if (isFind == 1)
                            {
                                int playerrank = data.GetInt(p++);
                                mlblMyRank.text = TextManager.GetString("UIBattlefield042", playerrank);
                                score = playerrank.ToString();
                            }
                            else
                            {
                                mlblMyRank.text = TextManager.GetString("UI440002"); ;
                            }
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Rows arrive one at a time from the rank data; the grid view is refreshed only when update is
    /// true, which the rank data sets on the last row of each page.
    /// </summary>
    private void OnReciveDataInfoByHero(object item, bool update)
    {
        mgridHero.AddCustomData(item);
        if (update)
            mgridHero.UpdateCustomView();
    }

    private void OnReciveDataInfoByKiller(object item, bool update)
    {
        mgridKiller.AddCustomData(item);
        if (update)
            mgridKiller.UpdateCustomView();
    }

    /// <summary>
    /// Shows the selected tab's grid after clearing it and hides the other grid. It requests the
    /// player's own rank for that record only when a role exists, then Init on the rank data
    /// restarts paging from the first item.
    /// </summary>
    void OnChangeButtonGroup(GameObject button)
    {
        switch (mRadioButtonGroup.SelectedIndex)
        {
            case (int)RankType.HERORANK:
                {
                    if (mgridHero != null)
                    {
                        mgridHero.ClearCustomGrid();
                        mgridHero.gameObject.SetActive(true);
                    }

                    if (mgridKiller != null)
                    {
                        mgridKiller.gameObject.SetActive(false);
                    }
                    curRankType = (int)RankType.HERORANK;
                    if (ObjectManager.mRole != null)
                    {
                        RankManager.GetGlobalRank(mHeroRank.RECORDNAME, ObjectManager.mRole.mstrUid);
                    }
                    mHeroRank.Init();

                    break;
                }
            case (int)RankType.KILLERRANK:
                {
                    if (mgridKiller != null)
                    {
                        mgridKiller.ClearCustomGrid();
                        mgridKiller.gameObject.SetActive(true);
                    }

                    if (mgridHero != null)
                    {
                        mgridHero.gameObject.SetActive(false);
                    }
                    curRankType = (int)RankType.KILLERRANK;
                    if (ObjectManager.mRole != null)
                    {
                        RankManager.GetGlobalRank(mKillerRank.RECORDNAME, ObjectManager.mRole.mstrUid);
                    }
                    mKillerRank.Init();

                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Fills the main info from the manager's reply. SetBuffValue must run before SetBuffInfo
    /// because the tier lookup reads the thresholds built from battle ability.
    /// </summary>
    private void SetMainInfo(params object[] list)
    {
        if (list == null)
        {
            return;
        }

        SysUtils.VarList data = list[0] as SysUtils.VarList;
        if (data == null)
        {
            return;
        }
        // Fields are read strictly in order: ore count, positions, progress, max progress, an
        // int64 total, activity flag, end time, two kill counts, battle ability.
        int p = 3; //message , net key

        int nCurOreNum = data.GetInt(p++);  //当前宝石数量
        int nPositions = data.GetInt(p++);  //总共坑位数
        nCurProgress = data.GetInt(p++);   //当前经验值
        nMaxProgress = data.GetInt(p++);   //最大经验值

        long totalAmount = data.GetInt64(p++);  //掠夺总资源

        int isOnActivity = data.GetInt(p++);
        if (isOnActivity != 1)   //非活动状态
        {
            mlblActivityState.gameObject.SetActive(false);
            mlblActivityTime.gameObject.SetActive(false);
            // The end-time field is present even outside the activity, so it is skipped to keep
            // the later fields aligned.
            p++; //skip
        }
        else //活动状态
        {
            mlblActivityState.gameObject.SetActive(true);
            mlblActivityTime.gameObject.SetActive(true);
            mlblActivityState.text = TextManager.GetString("UI_CrossResourceWar08");
            int endTime = data.GetInt(p++);

            int day = 0;
            int hour = 0;
            int min = 0;
            int second = 0;
            GameDefine.ConvertSecondToDate(endTime, ref day, ref hour, ref min, ref second);
            // Hour, minute and second are each padded to two digits, so 5 becomes "05"; the day
            // part is computed but not shown.
            mlblActivityTime.text = TextManager.GetString("UI_CrossResourceWar09", hour.ToString("00"), min.ToString("00"), second.ToString("00"));
        }

        int killHero = data.GetInt(p++);
        int killKiller = data.GetInt(p++);
        int battleAbility = data.GetInt(p++);

        SetBuffValue(battleAbility);

        mlblSparAmount.text = totalAmount.ToString();
        // Shows free positions against the total: 10 positions with 3 occupied gives 7 and 10.
        mlblSurplusNumber.text = TextManager.GetString("activity_prompt_fire", nPositions - nCurOreNum, nPositions);
        mlblCurProgress.WriteConstomNumText(nCurProgress.ToString(), "zdl", "");
        mlblCurMaxExploit.WriteConstomNumText(nMaxProgress.ToString(), "zdl", "");
        mlblLootCount.text = killHero.ToString();
        mlblArrestCount.text = killKiller.ToString();

        SetBuffInfo(nCurProgress, nMaxProgress);
    }

    /// <summary>
    /// Fills one hero row from its CrossRankInfo. mScripts must hold the rank label, rank sprite,
    /// name label and score label in that order.
    /// </summary>
    private void OnGridChangeHero(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        OneOnOneCrossServerFightRankPanel.CrossRankInfo rank = item.oData as OneOnOneCrossServerFightRankPanel.CrossRankInfo;

        if (rank == null)
        {
            return;
        }

        int i = 0;
        UILabel lblrank = item.mScripts[i++] as UILabel;
        UISprite sprrank = item.mScripts[i++] as UISprite;
        UILabel lblname = item.mScripts[i++] as UILabel;
        UILabel lblscore = item.mScripts[i++] as UILabel;
        if (sprrank != null)
        {
            // Ranks 1 to 3 show a sprite whose name ends in the rank number with the number label
            // hidden, and higher ranks show the number instead.
            if (rank.player_index > 3)
            {
                sprrank.enabled = false;
            }
            else
            {
                sprrank.enabled = true;
                sprrank.spriteName = UtilTools.StringBuilder("paiming", rank.player_index);
            }
        }
        if (lblname != null)
        {
            lblname.text = rank.player_name;
        }
        if (lblrank != null)
        {
            if (rank.player_index > 3)
            {
                lblrank.enabled = true;
                lblrank.text = rank.player_index.ToString();
            }
            else
            {
                lblrank.enabled = false;
            }
        }
        lblscore.text = rank.player_score;

        // Passes the row's grid index and 3 to the hero rank data's CheckRequest, the same call
        // Init makes with totalItem.
        mHeroRank.CheckRequest(item.GetIndex(), 3);
    }

    /// <summary>
    /// Same row layout and rank-display rule as the hero rows, but bound to the killer grid and
    /// killer rank data.
    /// </summary>
    private void OnGridChangeKiller(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        OneOnOneCrossServerFightRankPanel.CrossRankInfo rank = item.oData as OneOnOneCrossServerFightRankPanel.CrossRankInfo;

        if (rank == null)
        {
            return;
        }

        int i = 0;
        UILabel lblrank = item.mScripts[i++] as UILabel;
        UISprite sprrank = item.mScripts[i++] as UISprite;
        UILabel lblname = item.mScripts[i++] as UILabel;
        UILabel lblscore = item.mScripts[i++] as UILabel;
        if (sprrank != null)
        {
            if (rank.player_index > 3)
            {
                sprrank.enabled = false;
            }
            else
            {
                sprrank.enabled = true;
                sprrank.spriteName = UtilTools.StringBuilder("paiming", rank.player_index);
            }
        }
        if (lblname != null)
        {
            lblname.text = rank.player_name;
        }
        if (lblrank != null)
        {
            if (rank.player_index > 3)
            {
                lblrank.enabled = true;

                lblrank.text = rank.player_index.ToString();
            }
            else
            {
                lblrank.enabled = false;
            }
        }

        lblscore.text = rank.player_score;

        mKillerRank.CheckRequest(item.GetIndex(), 3);
    }


    /// <summary>
    /// Returns true when the server time falls inside any configured window. The config is
    /// ";"-separated entries of "HH:MM,HH:MM", and entries that do not split into two parts of two
    /// fields each are skipped.
    /// </summary>
    public bool ShowDoubleTip()
    {
        string strTime = GameConfigManager.GetConfigDataById("CrossResourceWarDoubleTime");

        if (string.IsNullOrEmpty(strTime))
        {
            return false;
        }

        string[] timeInfo = UtilTools.Split(strTime, ';');

        List<TimeInfo> timeList = new List<TimeInfo>();

        for (int i = 0; i < timeInfo.Length; ++i)
        {
            TimeInfo timeInfo_tmp = new TimeInfo();

            string[] timeRange = UtilTools.Split(timeInfo[i], ',');
            if (timeRange.Length != 2)
            {
                continue;
            }

            string[] BeginTime = UtilTools.Split(timeRange[0], ':');

            string[] EndTime = UtilTools.Split(timeRange[1], ':');

            if (BeginTime.Length != 2 || EndTime.Length != 2)
            {
                continue;
            }

            timeInfo_tmp.beginTime_Hour = UtilTools.IntParse(BeginTime[0],0);
            timeInfo_tmp.beginTime_Min = UtilTools.IntParse(BeginTime[1],0);

            timeInfo_tmp.endTime_Hour = UtilTools.IntParse(EndTime[0],0);
            timeInfo_tmp.ensTime_Min = UtilTools.IntParse(EndTime[1],0);

            timeList.Add(timeInfo_tmp);

        }


        long serverTime = GameDefine.GetTotleSeconds();
        DateTime dateTime = GameDefine.ConvertSecsToDateTime(serverTime);

        // Time is packed as hour*100+minute, so 13:05 gives 1305 and compares in order with the
        // window bounds.
        int totalMinute = dateTime.Hour * 100 + dateTime.Minute;

        for (int i = 0; i < timeList.Count; ++i)
        {
            int timebegin = timeList[i].beginTime_Hour * 100 + timeList[i].beginTime_Min;
            int timeEnd = timeList[i].endTime_Hour * 100 + timeList[i].ensTime_Min;

            // Both ends are inclusive. Example: window "12:00,13:30" gives 1200 to 1330, and 1305
            // falls inside it.
            if (timebegin <= totalMinute && timeEnd >= totalMinute)
                return true;
        }

        return false;
    }


    /// <summary>
    /// One parsed window; ensTime_Min holds the end minute.
    /// </summary>
    struct TimeInfo
    {
        public int beginTime_Hour;
        public int beginTime_Min;
        public int endTime_Hour;
        public int ensTime_Min;
    }

    //击杀仙界力量排名
    public class HeroRankData : OneOnOneCrossServerFightRankPanel.RankData
    {
        /// <summary>
        /// Pages of 10 for the hero record. Both rank classes register on callback 5, so each
        /// receives every reply and filters by record name.
        /// </summary>
        public HeroRankData(OneOnOneCrossServerFightRankPanel.RankData.OnReciveRankInfo recivefunc)
            : base("global_player_just_value_rank", recivefunc, 10)
        {
            RankManager.SetGlobalRankCallBack(5, OnRankReceive);
        }

        /// <summary>
        /// Restarts paging at item 1 and asks for data through CheckRequest.
        /// </summary>
        public override void Init()
        {
            base.Init();
            totalItem = 1;
            CheckRequest(totalItem, 3);
        }

        public override void Destroy()
        {
            base.Destroy();
            RankManager.RemoveGlobalRankCallBack(5, OnRankReceive);
        }

        /// <summary>
        /// Pages are keyed by the one-based position of their first item, while the request uses a
        /// zero-based offset. A page is marked only when the request is sent, which stops a second
        /// request for it. Example: totalItem 1 requests offset 0 for 10 items under key 1.
        /// </summary>
        protected override void QueryData()
        {
            if (!pages.ContainsKey(totalItem))
            {
                if (RankManager.GetGlobalRank(RECORDNAME, (totalItem - 1), PAGE_COUNT))
                {
                    pages[totalItem] = true;
                }
            }
        }

        /// <summary>
        /// Replies need at least 7 entries. From index 2 they hold record name, start, end and an
        /// open flag, and the index after that holds the count. The p++ passes that index before
        /// incrementing.
        /// </summary>
        protected void OnRankReceive(params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                SysUtils.VarList data = args[0] as SysUtils.VarList;
                if (data != null && data.GetCount() >= 7)
                {
                    int p = 2;
                    string recordname = data.GetString(p++);
                    if (!recordname.Equals(RECORDNAME))
                        return;

                    int start = data.GetInt(p++);
                    int end = data.GetInt(p++);
                    int isOpen = data.GetInt(p++);
                    if (isOpen == 1)
                    {
                        OnResolveRankData(data, start, end, p++);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a page only when its start matches a requested key. Each entry has three
        /// strings: id, score and info. Indices run from start, so start 1 with 10 entries gives
        /// ranks 1 to 10 and raises totalItem to 11 for the next request.
        /// </summary>
        private void OnResolveRankData(SysUtils.VarList data, int start, int end, int p)
        {
            if (pages.ContainsKey(start))
            {
                if (pages[start])
                {

                    int count = data.GetInt(p++);

                    OneOnOneCrossServerFightRankPanel.CrossRankInfo rank;
                    List<object> ranks = new List<object>();

                    string info = string.Empty;

                    for (var i = 0; i < count; ++i)
                    {
                        rank = new OneOnOneCrossServerFightRankPanel.CrossRankInfo();

                        rank.player_index = start++;
                        rank.player_uniqueId = data.GetString(p++);
                        rank.player_score = data.GetString(p++);
                        info = data.GetString(p++);

                        // Entries with empty info are dropped from the display, but totalItem
                        // still counts them so the next page offset stays correct.
                        if (!string.IsNullOrEmpty(info))
                        {
                            rank.info = info;
                            ranks.Add(rank);
                        }
                        ++totalItem;
                    }

                    // Sorting uses CrossRankInfo's own comparison before rows are handed out, and
                    // the last row carries true.
                    ranks.Sort();  //排序

                    for (int i = 0; i < ranks.Count; ++i)
                    {
                        if (m_onReciveRankInfo != null)
                            m_onReciveRankInfo(ranks[i], (ranks.Count - 1 == i));
                    }
                }
            }
        }
    }

    //击杀友方军团排名
    public class KillerRankData : OneOnOneCrossServerFightRankPanel.RankData
    {
        /// <summary>
        /// Same paging, reply layout and callback 5 sharing as HeroRankData, but for the crime
        /// value record.
        /// </summary>
        public KillerRankData(OneOnOneCrossServerFightRankPanel.RankData.OnReciveRankInfo recivefunc)
            : base("global_player_crime_value_rank", recivefunc, 10)
        {
            RankManager.SetGlobalRankCallBack(5, OnRankReceive);
        }

        /// <summary>
        /// Restarts paging at item 1 and asks for data through CheckRequest.
        /// </summary>
        public override void Init()
        {
            base.Init();
            totalItem = 1;
            CheckRequest(totalItem, 3);
        }

        public override void Destroy()
        {
            base.Destroy();
            RankManager.RemoveGlobalRankCallBack(5, OnRankReceive);
        }

        /// <summary>
        /// Keyed by the one-based first item and requested by zero-based offset. A page is marked
        /// only when the request is sent.
        /// </summary>
        protected override void QueryData()
        {
            if (!pages.ContainsKey(totalItem))
            {
                if (RankManager.GetGlobalRank(RECORDNAME, (totalItem - 1), PAGE_COUNT))
                {
                    pages[totalItem] = true;
                }
            }
        }

        /// <summary>
        /// Ignores replies for other record names, including the hero record that shares callback
        /// 5.
        /// </summary>
        protected void OnRankReceive(params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                SysUtils.VarList data = args[0] as SysUtils.VarList;
                if (data != null && data.GetCount() >= 7)
                {
                    int p = 2;
                    string recordname = data.GetString(p++);
                    if (!recordname.Equals(RECORDNAME))
                        return;

                    int start = data.GetInt(p++);
                    int end = data.GetInt(p++);
                    int isOpen = data.GetInt(p++);
                    if (isOpen == 1)
                    {
                        OnResolveRankData(data, start, end, p++);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts only requested pages. Entries with empty info are skipped but still counted in
        /// totalItem, and rows are sorted before delivery, with the last row flagged for a view
        /// refresh.
        /// </summary>
        private void OnResolveRankData(SysUtils.VarList data, int start, int end, int p)
        {
            if (pages.ContainsKey(start))
            {
                if (pages[start])
                {

                    int count = data.GetInt(p++);

                    OneOnOneCrossServerFightRankPanel.CrossRankInfo rank;
                    List<object> ranks = new List<object>();

                    string info = string.Empty;

                    for (var i = 0; i < count; ++i)
                    {
                        rank = new OneOnOneCrossServerFightRankPanel.CrossRankInfo();

                        rank.player_index = start++;
                        rank.player_uniqueId = data.GetString(p++);
                        rank.player_score = data.GetString(p++);
                        info = data.GetString(p++);

                        if (!string.IsNullOrEmpty(info))
                        {
                            rank.info = info;
                            ranks.Add(rank);
                        }
                        ++totalItem;
                    }

                    ranks.Sort();  //排序

                    for (int i = 0; i < ranks.Count; ++i)
                    {
                        if (m_onReciveRankInfo != null)
                            m_onReciveRankInfo(ranks[i], (ranks.Count - 1 == i));
                    }
                }
            }
        }
    }
}
