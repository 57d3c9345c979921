/*
 * Runs the per-button activity countdowns, the Distribute_Car fast function for a king role, the
 * brief enter/leave-fight sprite, the PK gray-screen penalty and a skin-change hook for the main
 * character container. Each countdown timer is named TIMER_ACTIVITY_COUNT_DOWN plus the numeric
 * FunBtnDefine value. The button's FunBtnData keeps that name in strTimer so that stop, resume and
 * destroy can find the timer. The PK count is kept in PlayerPrefs under the role uid;
 * PkLimitGrayFunc raises it and ShowPkGray shows it, with limits parsed from the PkLimitLv config
 * on each call. RegisterDistributeCar registers handler 433 and a repeating timer, and
 * UnRegisteKingDistributeCar undoes them.
 */
using System;
using System.Text;
using UnityEngine;

using ZenvaLor.Interface;

public partial class CharacterContainer : MainViewContainer
{
    /// <summary>
    /// Function按钮类型
    /// </summary>
    public enum FunBtnDefine
    {
        /// <summary>
        /// 无效的按钮
        /// </summary>
        Invalid = -1,
 
        /// <summary>
        /// 限时活动：豪礼返仙玉
        /// </summary>
        XianYuan = 0,
 
        /// <summary>
        /// RiChang
        /// </summary>
        RiChang = 1,
 
        /// <summary>
        /// JiangLi
        /// </summary>
        JiangLi,
 
        /// <summary>
        /// ShiLian
        /// </summary>
        ShiLian,
 
        /// <summary>
        /// ShangCheng
        /// </summary>
        ShangCheng,
 
        /// <summary>
        /// ShoujiBangDing
        /// </summary>
        ShoujiBangDing,

        /// <summary>
        /// 首冲
        /// </summary>
        ShouChong,
 
        /// <summary>
        /// 活动
        /// </summary>
        HuoDong,
 
        /// <summary>
        /// 国战
        /// </summary>
        GuoZhan,
 
        /// <summary>
        /// 国王选举
        /// </summary>
        GuoWangXuanJu,
 
        /// <summary>
        /// 世界Boss
        /// </summary>
        ShiJieBoss,
 
        /// <summary>
        /// 公会
        /// </summary>
        GongHui,
 
        /// <summary>
        /// 国战提示
        /// </summary>
        GuoZhanTiShi,
 
        /// <summary>
        /// 世界Boss提示
        /// </summary>
        ShiJieBossTiShi,
 
        /// <summary>
        /// 公会提示
        /// </summary>
        GongHuiTishi,

        /// <summary>
        /// 七天乐
        /// </summary>
        QiTianLe,
        
        /// <summary>
        /// 限时时装
        /// </summary>
        LimitTimePet,

        /// <summary>
        /// 烟火
        /// </summary>
        FireWork,
        
        /// <summary>
        /// 福利
        /// </summary>
        Benefits,

        /// <summary>
        /// 帮派通缉
        /// </summary>
        GVG,

        /// <summary>
        /// 帮派通缉提示
        /// </summary>
        GVGTIPS,

        /// <summary>
        /// 国家活动
        /// </summary>
        NationalActivity,
        
        /// <summary>
        /// 好评有礼
        /// </summary>
        RewardCharge,

        /// <summary>
        /// 全民邀请
        /// </summary>
        InviteActivity,
        
        /// <summary>
        /// 领地战
        /// </summary>
        ManorWar,
        
        /// <summary>
        /// 领地战战斗提示
        /// </summary>
        ManorWarPrompt,

        /// <summary>
        //扫二维码的功能按钮
        /// </summary>
        ScanQRCode,

        /// <summary>
        ///限购礼包功能按钮
        /// </summary>
        LimitGiftBag,

        /// <summary>
        /// Members from JiangLi on take implicit sequential values, and the numeric value is
        /// appended to TIMER_ACTIVITY_COUNT_DOWN to name a button's timer, so inserting a member
        /// above shifts every later value and timer name.
        /// </summary>
        ActivePoint,

        //! 蜗牛免战符
        SnailFree,

        ServerGift,//! 限时服务器礼包
    }
    #region 活动按钮倒计时
    /// <summary>
    /// Called as callback(btnDef, seconds): once with the full time when a countdown starts, then
    /// on each tick with the timer's count; ActivityCountDownPrompt has the matching form.
    /// </summary>
    private delegate void UpdateCallback(params object[] args);
    /// <summary>
    /// Calls the callback at once so the label is filled before the first tick. It then destroys
    /// any timer already under the button's name, so only one runs per button, and stores that name
    /// in FunBtnData. A non-positive time starts nothing and leaves a running timer alone.
    /// </summary>
    private void StartActivityCountDown(int nLeftTime, FunBtnDefine btnDef, UpdateCallback callback, bool isNeedCheckServerTime)
    {
        if (nLeftTime <= 0) { return; }
        if (callback != null)
            callback(btnDef, nLeftTime);

        FunBtnData btnData = GetActivityBtnData(btnDef);
        if (btnData != null)
        {
            // A stored name means a timer may still be running; an empty name is built once and
            // then reused.
            if (!string.IsNullOrEmpty(btnData.strTimer))
            {
                if (TimerManager.IsHaveTimer(btnData.strTimer))
                    TimerManager.DestroyTimer(btnData.strTimer);
            }
            else
                btnData.strTimer = UtilTools.StringBuilder(TIMER_ACTIVITY_COUNT_DOWN, ((int)btnDef).ToString());
        }

        // Without a data entry the timer name is built from the button id, the same way
        // DestroyActivityCountDown builds it, and any running timer under it is destroyed first.
        string strTimer = btnData != null ? btnData.strTimer : UtilTools.StringBuilder(TIMER_ACTIVITY_COUNT_DOWN, ((int)btnDef).ToString());
        if (btnData == null && TimerManager.IsHaveTimer(strTimer))
            TimerManager.DestroyTimer(strTimer);
        // The four trailing arguments are read back by position in OnActivityTimerUpdate, which
        // ignores calls with fewer than four, so their order must stay as it is.
        TimerManager.AddTimerCount(strTimer, nLeftTime, 
            OnActivityTimerUpdate, btnDef, callback, nLeftTime, isNeedCheckServerTime);
    }

    /// <summary>
    /// Builds the name from the button id instead of reading strTimer, so it works without a data
    /// entry; clearing strTimer afterwards keeps ResumeAllActivityCountDown from restarting this
    /// button.
    /// </summary>
    void DestroyActivityCountDown(FunBtnDefine btnDef)
    {
        string timeName = UtilTools.StringBuilder(TIMER_ACTIVITY_COUNT_DOWN, ((int)btnDef).ToString());
        if (TimerManager.IsHaveTimer(timeName)) {TimerManager.DestroyTimer(timeName);}
        
        FunBtnData btnData = GetActivityBtnData(btnDef);
        if (btnData != null)
            btnData.strTimer = string.Empty;
    }

    /// <summary>
    /// Destroys running timers but keeps each strTimer, which ResumeAllActivityCountDown later
    /// checks to decide what to restart.
    /// </summary>
    void StopAllActivityCountDown()
    {
        int count = mDicFunBtn.Count;
        FunBtnData tempData = null;
        for (int i = 0; i < count; i++)
        {
            // Entries are visited by position through GetKey, then looked up by key through
            // GetActivityBtnData.
            tempData = GetActivityBtnData(mDicFunBtn.GetKey(i));
            if (tempData == null) continue;
            if (!string.IsNullOrEmpty(tempData.strTimer) && TimerManager.IsHaveTimer(tempData.strTimer))
            {
                TimerManager.DestroyTimer(tempData.strTimer);
            }
        }
    }

    /// <summary>
    /// Restarts through StartActivityTimer only buttons that are visible and still hold a timer
    /// name, that is, ones stopped by StopAllActivityCountDown rather than cleared by
    /// DestroyActivityCountDown.
    /// </summary>
    void ResumeAllActivityCountDown()
    {
        int count = mDicFunBtn.Count;
        FunBtnData tempData = null;
        for (int i = 0; i < count; i++)
        {
            tempData = GetActivityBtnData(mDicFunBtn.GetKey(i));
            if (tempData == null) continue;
            if (tempData.isVisible && !string.IsNullOrEmpty(tempData.strTimer))
            {
                StartActivityTimer(mDicFunBtn.GetKey(i));
            }
        }
    }

    /// <summary>
    /// Tick handler added by StartActivityCountDown; args are button, callback, starting time and
    /// server-check flag, in that order.
    /// </summary>
    void OnActivityTimerUpdate(int count, params object[] args)
    {
        if (args.Length > 3)
        {
            FunBtnDefine btnDef = (FunBtnDefine)((int)args[0]);
            UpdateCallback callback = (UpdateCallback)args[1];
            int totalNum = (int)args[2];
            bool isNeedCheckServerTime = (bool)args[3];

            // The callback receives the timer's count as the time to display.
            if (callback != null)
                callback(btnDef, count);

            // Difference between the starting time and the current count; a start of 600 and a
            // count of 420 give 180, and every tick where this is at least CheckServerTime calls
            // StartActivityTimer when the flag is set.
            int leftTime = totalNum - count;
            if (isNeedCheckServerTime && leftTime >= CheckServerTime)
            {
                StartActivityTimer(btnDef);
            }
        }
    }

    /// <summary>
    /// UpdateCallback for countdown labels: args[0] is the button and args[1] the seconds; a null
    /// or shorter array is ignored.
    /// </summary>
    void ActivityCountDownPrompt(params object[] args)
    {
        if (args == null || args.Length < 2)
            return;

        FunBtnDefine btnDef = (FunBtnDefine)((int)args[0]);
        int leftTime = (int)args[1];

        UILabel countDownLbl = GetActivityCountDownLabel(btnDef);
        if (countDownLbl != null)
        {
            // Values above 1 are formatted as hours; 1 or less, including 0 or negative, shows the
            // localized UI340017 text.
            string leftTimeText = leftTime > 1
                ? GameDefine.ConvertSecsToHours(leftTime)
                : TextManager.GetUIString("UI340017");
            countDownLbl.text = leftTimeText;
        }
    }
    #endregion
    #region 分配铁皮车
    /// <summary>
    /// Handler for custom message 433: only messages whose int at index 2 is 17 are acted on, and
    /// the int at index 3 sets Distribute_Car to 0 when it is 1 and to -1 otherwise.
    /// </summary>
    private void OnShowDistributeCarTips(SysUtils.VarList args)
    {
        if (args.GetInt(2) == 17)
        {
            if (args.GetInt(3) == 1)
            {
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.Distribute_Car, 0);
            }
            else
            {
            
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.Distribute_Car, -1);
            }
        }
    }

    /// <summary>
    /// Acts only when the role is king: the function starts at -1 until a 433 message sets it, the
    /// handler is registered before request 23 is sent so the reply is caught, and a repeating
    /// timer re-asks through AskForCarTips.
    /// </summary>
    private void RegisterDistributeCar()
    {
        if (ObjectManager.mRole != null && ObjectManager.mRole.mOfficial == NationData.ENationOfficialType.NATION_OFFICIAL_king)
        {
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.Distribute_Car, -1);
            CustomSystem.RegistCustomCallback(433, OnShowDistributeCarTips);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, 23);
            TimerManager.AddTimerRepeat(mTimeForKingChooseChangeCarTips, mRefreshDistributeCarTime, AskForCarTips);
        }      
    }

    /// <summary>
    /// Sends request 23 only at the start of the hour in the askForDistributTime config. The window
    /// lasts four refresh periods, each divided by 60 and truncated. With mRefreshDistributeCarTime
    /// 300, distributeTitle is 5, so requests go out from minute 0 through 20. A missing config
    /// entry stops the check.
    /// </summary>
    private void AskForCarTips()
    {
        string data = GameConfigManager.GetConfigDataById("askForDistributTime");
        if (string.IsNullOrEmpty(data))
            return;

        int Chooseabletime = UtilTools.IntParse(data);
        int distributeTitle = (int)(mRefreshDistributeCarTime / 60f);
        long timeSec = GameDefine.GetTotleSeconds();
        DateTime curTime = GameDefine.ConvertSecsToDateTime(timeSec);
        int hour = curTime.Hour;
        int minute = curTime.Minute;
        if (hour == Chooseabletime && minute >= 0 && minute <= distributeTitle * 4)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, 23);
        }
    }
    /// <summary>
    /// The handler is removed only if the role is still king, while the repeating timer is
    /// destroyed in every case.
    /// </summary>
    private void UnRegisteKingDistributeCar()
    {
        if (ObjectManager.mRole != null && ObjectManager.mRole.mOfficial == NationData.ENationOfficialType.NATION_OFFICIAL_king)
        {
            CustomSystem.UnRegistCustomCallback(433, OnShowDistributeCarTips);
        }
        if (TimerManager.IsHaveTimer(mTimeForKingChooseChangeCarTips))
        {
            TimerManager.DestroyTimer(mTimeForKingChooseChangeCarTips);
        }
    }
    
    #endregion
    /// <summary>
    /// Pairs a button sprite with its countdown label; == and != compare both references, and
    /// IsNull is true only when both are null.
    /// </summary>
    private struct stFunBtnObj
    {
        public UISprite sprtBtn ;
        public UILabel lblCountDown ;

        public stFunBtnObj(UISprite tmpSprt = null, UILabel tmpLbl = null)
        {
            sprtBtn = tmpSprt;
            lblCountDown = tmpLbl;
        }

        public bool IsNull()
        {
            return sprtBtn == null && lblCountDown == null ;
        }

        /// <summary>
        /// Equals and GetHashCode keep default struct behaviour, separate from the operators below.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(stFunBtnObj lhs, stFunBtnObj rhs)
        {
            if (lhs.sprtBtn == rhs.sprtBtn && lhs.lblCountDown == rhs.lblCountDown)
            {
                return true;
            }
            return false;
        }

        public static bool operator !=(stFunBtnObj lhs, stFunBtnObj rhs)
        {
            if (lhs.sprtBtn != rhs.sprtBtn || lhs.lblCountDown != rhs.lblCountDown)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Shows the fight sprite for showFightTipsTime, then OnDisShowFightSp hides it. A change that
    /// arrives while the sprite is active in the hierarchy is ignored. State 1 selects the entering
    /// sprite and any other value the leaving one.
    /// </summary>
    private void OnFightStateChanged(IGameSceneObj sceneObj)
    {
        if (!mInFightSp.gameObject.activeInHierarchy)
        {
            int fightsate = 0;
            sceneObj.QueryPropInt("FightState", ref fightsate);
            mInFightSp.gameObject.SetActive(true);
            if (fightsate == 1)  
            {
                mInFightSp.spriteName = "jinruzhandou";
                // Restarting the delay timer keeps at most one pending hide timer per state.
                if (TimerManager.IsHaveTimer(inFightName))
                {
                    TimerManager.DestroyTimer(inFightName);
                }
                TimerManager.AddDelayTimer(inFightName, showFightTipsTime, OnDisShowFightSp);
            }
            else
            {
                mInFightSp.spriteName = "likaizhandou";
                if (TimerManager.IsHaveTimer(outFightName))
                {
                    TimerManager.DestroyTimer(outFightName);
                }
                TimerManager.AddDelayTimer(outFightName, showFightTipsTime, OnDisShowFightSp);
            }
        }
    }

    private void OnDisShowFightSp()
    {
        if (mInFightSp != null)
        {
            mInFightSp.gameObject.SetActive(false);
        }
    }

    public delegate void SetFunBtnState(bool isShow);

    #region pk值管理

    /// <summary>
    /// The int at index 2 is added to mSaveLv, and only a role level above that sum raises the
    /// stored count by mUnitKillValue before ShowPkGray runs. With config 30,1,5,60, level 50 and a
    /// value of 10, 50 &gt; 40 so the count rises by 1.
    /// </summary>
    void PkLimitGrayFunc(SysUtils.VarList args)
    {
        if (args == null || ObjectManager.mRole == null) return;

        int killValue = args.GetInt(2);
        CRoleObject masterInfo = ObjectManager.mRole;
        int selfLv = masterInfo.mLevel;
        var limitInfo = new PkLimitInfo();

        GetPkLimitCfgDate(limitInfo);
        if (limitInfo == null) return;

        if (selfLv > limitInfo.mSaveLv + killValue)
        {
            string uid = masterInfo.mstrUid;
            // The count is kept per role in PlayerPrefs under uid plus mKillValueName, and GetInt
            // yields 0 before the first write.
            string pkValueMarkStr = UtilTools.StringBuilder(uid, mKillValueName);
            int pkValueFromPrefs = PlayerPrefs.GetInt(pkValueMarkStr);
            pkValueFromPrefs += limitInfo.mUnitKillValue;
            PlayerPrefs.SetInt(pkValueMarkStr, pkValueFromPrefs);
            ShowPkGray();
        }
    }
    /// <summary>
    /// 获取pk限制等级和秒限制
    /// </summary>
    /// <param name="fLimitInfo"></param>
    void GetPkLimitCfgDate(PkLimitInfo fLimitInfo)
    {
        // PkLimitLv must hold exactly four comma-separated numbers in PkLimitDefine order:
        // protection level, increment, maximum and seconds per unit, for example 30,1,5,60.
        string dataStr = GameConfigManager.GetConfigDataById("PkLimitLv");
        string[] dataStrArr = UtilTools.Split(dataStr, ',');
        if (dataStrArr.Length == 4)
        {
            fLimitInfo.mSaveLv = UtilTools.IntParse(dataStrArr[0]);
            fLimitInfo.mUnitKillValue = UtilTools.IntParse(dataStrArr[1]);
            fLimitInfo.mMaxKillValue = UtilTools.IntParse(dataStrArr[2]);
            fLimitInfo.mUnitSecond = UtilTools.IntParse(dataStrArr[3]);
        }
        else
        {
            fLimitInfo = null;
            return;
        }
    }

    /// <summary>
    /// Updates an open gray-screen panel with the count times mUnitSecond. Once the count reaches
    /// mMaxKillValue, it also stores 1 under uid plus mKillValueState and opens the panel if
    /// needed. A count of 5 with mUnitSecond 60 passes 300; if the panel was already open at the
    /// maximum, it is updated twice with the same value.
    /// </summary>
    void ShowPkGray()
    {
        if (ObjectManager.mRole == null) return;
        string uid = ObjectManager.mRole.mstrUid;
        if (string.IsNullOrEmpty(uid)) return;

        string pkValueMarkStr = UtilTools.StringBuilder(uid, mKillValueName);
        int pkValueFromPrefs = PlayerPrefs.GetInt(pkValueMarkStr);

        PkLimitInfo limitInfo = new PkLimitInfo();
        GetPkLimitCfgDate(limitInfo);
        if (limitInfo == null) return;

        if (GUIManager.HasView<PkLimitGrayScreenPanel>())
        {
            GUIManager.CallViewFunc<PkLimitGrayScreenPanel>(OnShowPkLimit, pkValueFromPrefs * limitInfo.mUnitSecond);
        }
        if (pkValueFromPrefs >= limitInfo.mMaxKillValue)
        {
            string pkValueMaxMarkStr = UtilTools.StringBuilder(uid, mKillValueState);
            PlayerPrefs.SetInt(pkValueMaxMarkStr, 1);
            if (!GUIManager.HasView<PkLimitGrayScreenPanel>())
            {
                GUIManager.ShowView<PkLimitGrayScreenPanel>();
            }
            GUIManager.CallViewFunc<PkLimitGrayScreenPanel>(OnShowPkLimit, pkValueFromPrefs * limitInfo.mUnitSecond);
        }
    }

    /// <summary>
    /// 构造pk信息
    /// </summary>
    public class PkLimitInfo
    {
        public int mSaveLv; //pk保护等级
        public int mUnitKillValue; //增长的pk值
        /// <summary>
        /// Fields that GetPkLimitCfgDate does not set stay 0, except this one, which keeps 10000.
        /// </summary>
        public int mMaxKillValue = 10000;   // 最大pk值
        public int mUnitSecond; //单位时间
    }

    /// <summary>
    /// Positions of the values in config PkLimitLv, and their count.
    /// </summary>
    public enum PkLimitDefine
    {
        PKLIMIT_DEFINE_SAVELV,
        PKLIMIT_DEFINE_UNITKILLVALUE,
        PKLIMIT_DEFINE_MAXKILLVALUE,
        PKLIMIT_DEFINE_UNITSECOND,
        PKLIMIT_DEFINE_MAX,
    }

    /// <summary>
    /// 显示pk限制界面
    /// </summary>
    /// <param name="view"></param>
    /// <param name="args"></param>
    void OnShowPkLimit(IView view, params object[] args)
    {
        // The panel is fetched again by name rather than through view, its timer is cleared before
        // the new value is set, and args[0] is the count already multiplied by mUnitSecond in
        // ShowPkGray.
        if (view == null)
            return;
        if (args != null && args.Length >= 1)
        {
            PkLimitGrayScreenPanel pkLimitView =
                GUIManager.GetView<PkLimitGrayScreenPanel>("PkLimitGrayScreenPanel");
            if (pkLimitView != null)
            {
                pkLimitView.SetTimerMangerNull();
                int pkValueFromPrefs = (int)args[0];
                pkLimitView.SetTimeValue(pkValueFromPrefs);
            }
        }

    }
    #endregion

    #region 主角变身

    /// <summary>
    /// Any non-zero ChangeSkin value re-runs SetSkillFunc; a value of 0 does nothing here.
    /// </summary>
    public void OnChangeSkinProp(IGameSceneObj sceneObj)
    {
        int skinState = 0;
        sceneObj.QueryPropInt("ChangeSkin", ref skinState);
        if (skinState != 0)
        {
            SetSkillFunc();
        }

    }
    #endregion
}
