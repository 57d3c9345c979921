/*
 * Drives the in-battle panel for the manor (guild resource) war. It shows a guild points
 * leaderboard with five ranked rows plus a sixth row for the player's own guild, the player's
 * score with progress toward the next award tier and its reward items, a countdown to the end of
 * today's activity window, and mine and chariot counts. OnShow registers ManorDataManager
 * listeners and role property bindings, and OnHide removes them. Server messages arrive as
 * VarLists whose fields are read in sequence by a running index. Guild entries gather in a static
 * dictionary that is re-sorted and redrawn on every update, and two collapsible sections slide by
 * TweenPosition.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SysUtils;
using ZenvaLor;
using ZenvaLor.Interface;
using Object = UnityEngine.Object;

public class ManorPointPanel : IView
{
    /// <summary>
    /// One leaderboard entry built by ManorPointListen. Nation is the first space-separated word of
    /// the server name looked up from the entry's server id, and it stays null when that lookup
    /// returns an empty string.
    /// </summary>
    public class GuildPoint
    {
        public string Name = null;
        public string Nation = null;

        public int Point = 0;
    }

    public ManorPointPanel()
        : base("ManorPointPanel")
    {
        isGuideDefault = true;
        isDefault = true;
    }

    /// <summary>
    /// Indexes 0 to 4 hold the top mShowRank guilds written by GuildNameCorlor, and index 5 is the
    /// player's own-guild row written by PointSort.
    /// </summary>
    private UILabel[] mlblGuildName = new UILabel[6];
    private UILabel[] mlblGuildPoint = new UILabel[6];

    /// <summary>
    /// Static, so entries outlive this panel and build up across showings. The key comes from
    /// CombineKey(name, nation), so a guild sent again in a later message replaces its earlier
    /// entry instead of being added twice.
    /// </summary>
    public static Dictionary<string, GuildPoint> mGuildPointData = new Dictionary<string,GuildPoint>();

    private UIButton mManorWarBtn;
    private UILabel mlblTime;

    private int mTotalTime;
    /// <summary>
    /// Seconds since midnight of the server day, filled by ShowCountDown from today's activity
    /// schedule and compared against mCurrentTime on the same scale.
    /// </summary>
    private int mStartTime;
    private int mCurrentTime;
    private int mEndTime;
    private const int mShowRank = 5;

    private UIGrid mAwardGrid;
    /// <summary>
    /// Level of the award tier currently shown. UpdatePensonalPoint compares against it, so the
    /// reward grid is rebuilt and animated only when the tier changes.
    /// </summary>
    private int mAwardLevel;
    private UILabel mlblpoint;
    private UISlider mPointSlider;
    private UILabel mLblSlider;
    private UILabel mlblPointLevel;
    private UIButton mConveneBtn;

    private UISprite mShowPesonalBtn;
    private GameObject mPesonalPanel;

    private UISpriteAnimation mEquipEffect;

    private UILabel mineNumLabel;
    private UILabel carNumLabel;

    private GameObject mGuildPanel;
    private UISprite mShowGuildBtn;

    /// <summary>
    /// Serves both as seconds per minute in ShowCountDown and as the resync interval, in ticks, in
    /// UpdateCDTime.
    /// </summary>
    const int CheckTime = 60;
    /// <summary>
    /// Toggle sprite last clicked. EffectMove and OnSiderOnFinished choose the personal or guild
    /// section from it.
    /// </summary>
    private GameObject mChoosedBtn;

    int mCDTime = 0;
    /// <summary>
    /// The two *Hide flags record which way each section was last tweened and pick PlayForward or
    /// PlayReverse. The two effect flags are true while a tween runs, so a second click on that
    /// toggle is ignored until it ends.
    /// </summary>
    private bool isPensonalHide = false;
    private bool isGuildHide = false;
    private bool bPensonalffect = false;
    private bool bGuildEffect = false;

    /// <summary>
    /// True when the player's guild is among the top rows drawn by PointSort. In that case row 5 is
    /// hidden so the guild is not listed twice.
    /// </summary>
    private bool isHave = false;

    /// <summary>
    /// Items of the next award tier. SetEquipOverAni feeds them into the grid one at a time.
    /// </summary>
    List<Item> mAwardList = new List<Item>();

    int mPesonalPoint = 0;
    DateTime mServerTime;

    class Item
    {
        public string ItemId;
        public int Value;
    }

    /// <summary>
    /// Caches child widgets by hierarchy path under the view root. The award grid gets
    /// UpdateChangeItem as its per-cell renderer before StartCustom is called.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();

        mGuildPanel = GetChild("Scroll View/back");
        mShowGuildBtn = GetChild<UISprite>("TitleBack/Sprite");
        mlblGuildName[0] = GetChild<UILabel>("Scroll View/back/Guild0/GuildName");
        mlblGuildName[1] = GetChild<UILabel>("Scroll View/back/Guild1/GuildName");
        mlblGuildName[2] = GetChild<UILabel>("Scroll View/back/Guild2/GuildName");
        mlblGuildName[3] = GetChild<UILabel>("Scroll View/back/Guild3/GuildName");
        mlblGuildName[4] = GetChild<UILabel>("Scroll View/back/Guild4/GuildName");
        mlblGuildName[5] = GetChild<UILabel>("Scroll View/back/Guild5/GuildName");

        mlblGuildPoint[0] = GetChild<UILabel>("Scroll View/back/Guild0/GuildPoint");
        mlblGuildPoint[1] = GetChild<UILabel>("Scroll View/back/Guild1/GuildPoint");
        mlblGuildPoint[2] = GetChild<UILabel>("Scroll View/back/Guild2/GuildPoint");
        mlblGuildPoint[3] = GetChild<UILabel>("Scroll View/back/Guild3/GuildPoint");
        mlblGuildPoint[4] = GetChild<UILabel>("Scroll View/back/Guild4/GuildPoint");
        mlblGuildPoint[5] = GetChild<UILabel>("Scroll View/back/Guild5/GuildPoint");

        mShowPesonalBtn = GetChild<UISprite>("Personal/HideBtn");
        mPesonalPanel = GetChild("Personal");

        mManorWarBtn = GetChild<UIButton>("TitleBack/ManorBtn");
        mlblTime = GetChild<UILabel>("TitleBack/Time");

        mlblpoint = GetChild<UILabel>("Personal/bg/Point");
        mlblPointLevel = GetChild<UILabel>("Personal/bg/Level");
        mPointSlider = GetChild<UISlider>("Personal/JingDu");
        mLblSlider = GetChild<UILabel>("Personal/JingDu/Label");
        mConveneBtn = GetChild<UIButton>("Personal/bg/Convene");
        // Starts hidden; OnShow decides from the role's guild position whether to show it.
        mConveneBtn.gameObject.SetActive(false);

        mEquipEffect = GetChild<UISpriteAnimation>("Personal/box/EquipPanel/grid/effect");
        mAwardGrid = GetChild<UIGrid>("Personal/box/EquipPanel/grid");
        mAwardGrid.BindCustomCallBack(UpdateChangeItem);
        mAwardGrid.StartCustom();

        mineNumLabel = GetChild<UILabel>("Personal/bg/mineNum");
        carNumLabel = GetChild<UILabel>("Personal/bg/carNum");
    }

    /// <summary>
    /// The two ManorDataManager listeners are registered before the null-role return, so OnHide
    /// removes them whether or not a role existed. Everything after that return needs a role.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();

        if (ObjectManager.mRole != null)
        {
            BindPropManager.BindProp(ObjectManager.mRole, CKeyWords.DEAD, OnDead, true);
        }
        ManorDataManager.ManorWarChariotCallBack.AppendCalls(ChariotCallBack);


        ManorDataManager.ManorPointCallBack.AppendCalls(ManorPointListen);

        if (ObjectManager.mRole == null)
        {
            return;
        }

        // Roles whose guild position value is below VICE_MASTER's value get the convene button;
        // every other role has it hidden.
        if (ObjectManager.mRole.miGuildPosition < (int)GuildData.GuildPosition.VICE_MASTER)
        {
            mConveneBtn.gameObject.SetActive(true);
        }
        else
        {
            mConveneBtn.gameObject.SetActive(false);
        }

        // Cleared so values from a previous showing don't stay visible until the score binding
        // redraws them.
        mPointSlider.value = 0;
        mLblSlider.text = string.Empty;

        // The self-score property drives RefreshPensonalPoint, which redraws the score, the slider
        // and the award grid.
        BindPropManager.BindProp(ObjectManager.mRole, CKeyWords.GUILD_RES_BATTLE_SELF_SCORE, RefreshPensonalPoint, true);

        // Asks the server for ore and chariot counts. The reply comes back through ChariotCallBack
        // and is drawn by GetMineNum.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, new object[] { (int)ManorDataManager.ManorMsgType.CHARIOT_INFO, (int)ManorDataManager.ManorWarSendMsg.CS_SUBMSG_CHARIOT_REQUEST_ORE_CHARIOT_NUM });

        // If server time is already synced, the countdown starts now. Otherwise it waits for
        // CorrectionTime, whose handler unregisters itself and then calls ShowCountDown.
        if (GameDefine.SynTimer == true)
        {
            ShowCountDown();
        }
        else
        {
            GameDefine.CorrectionTime.AppendCalls(ServerSynTimerCallBack);
        }
    }

    /// <summary>
    /// The alive value ends the revive countdown, and the dead value starts one with the configured
    /// revive time. Any other DEAD value is ignored.
    /// </summary>
    void OnDead(IGameSceneObj IObj)
    {
        int iValue = 0;
        IObj.QueryPropInt(CKeyWords.DEAD, ref iValue);

        if (iValue == (int)CVCWarDeathInfo.INFO_DEAD_VALUE_ALIVE)
        {
            CVCWarDeathCountDown.EndCountDown();
        }
        else if (iValue == (int)CVCWarDeathInfo.INFO_DEAD_VALUE_DEAD)
        {
            CVCWarDeathCountDown.StartCountDown(CVCWarCfg.GetReviveTime());
        }
    }

    /// <summary>
    /// The manor button opens ManorChoosePanel only if it is not already open. A toggle click
    /// records its sender and starts a slide unless that section's tween is still running.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mManorWarBtn.gameObject)
        {
            if (GUIManager.HasView<ManorChoosePanel>() == false)
            {
                GUIManager.ShowView<ManorChoosePanel>();
            }
        }
        else if (sender == mConveneBtn.gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, new object[] { (int)ManorDataManager.ManorMsgType.CONVENE });
        }
        else if (sender == mShowPesonalBtn.gameObject)
        {
            this.mChoosedBtn = sender;
            if (!this.bPensonalffect)
            {
                this.EffectMove();
            }     
        }
        else if (sender == mShowGuildBtn.gameObject)
        {
            this.mChoosedBtn = sender;
            if (!this.bGuildEffect)
            {
                this.EffectMove();
            }

        }
    }

    /// <summary>
    /// Undoes OnShow: stops the countdown timer, removes both data listeners and both property
    /// bindings, and empties the award list.
    /// </summary>
    public override void OnHide()
    {
        if (TimerManager.IsHaveTimer(TimeID.UPDATE_CD_TIME))
        {
            TimerManager.DestroyTimer(TimeID.UPDATE_CD_TIME);
        }

        ManorDataManager.ManorPointCallBack.RemoveCalls(ManorPointListen);
        ManorDataManager.ManorWarChariotCallBack.RemoveCalls(ChariotCallBack);

        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, CKeyWords.GUILD_RES_BATTLE_SELF_SCORE, RefreshPensonalPoint);
            BindPropManager.UnBindProp(ObjectManager.mRole, CKeyWords.DEAD, OnDead);
        }

        mAwardList.Clear();

        base.OnHide();
    }

    /// <summary>
    /// Destroys the "SetEquipOverAni" timer if one exists, then drops the cached widget references.
    /// </summary>
    public override void OnDestroy()
    {
        if (TimerManager.IsHaveTimer("SetEquipOverAni"))
        {
            TimerManager.DestroyTimer("SetEquipOverAni");
        }

        mlblGuildName[0] = null;
        mlblGuildName[1] = null;
        mlblGuildName[2] = null;
        mlblGuildName[3] = null;
        mlblGuildName[4] = null;
        mlblGuildName[5] = null;

        mlblGuildPoint[0] = null;
        mlblGuildPoint[1] = null;
        mlblGuildPoint[2] = null;
        mlblGuildPoint[3] = null;
        mlblGuildPoint[4] = null;
        mlblGuildPoint[5] = null;

        mManorWarBtn = null;
        mlblTime = null;

        mlblpoint = null;
        mlblPointLevel = null;
        mPointSlider = null;
        mLblSlider = null;
        mConveneBtn = null;

        mAwardGrid = null;
        mEquipEffect = null;

        mCDTime = 0;

        mAwardList = null;

        this.mPesonalPanel = null;
        this.mGuildPanel = null;
        this.mShowGuildBtn = null;
        this.mShowPesonalBtn = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Works out the seconds left in today's ManorWar window. The expression (end - start) -
    /// (current - start) reduces to end - current. A timer is created only when that value is
    /// positive and no countdown timer exists yet. On later calls from UpdateCDTime, only the
    /// stored fields are refreshed.
    /// </summary>
    void ShowCountDown()
    {
        mServerTime = GameDefine.ConvertSecsToDateTime(GameDefine.GetTotleSeconds());

        if (GuildDataManager.activityData == null)
        {
            return;
        }

        GuildActivityData.GuildActivityUnit unit = GuildDataManager.activityData.GetActivityUnit(GuildActivityData.GuildActivityMode.ManorWar);
        if (unit == null)
        {
            return;
        }

        DayOfWeek day = DayOfWeek.Monday;

        // Seconds since midnight. For example, 19:30:15 gives 19 * HOUR_SECONE_NUM + 30 * 60 + 15.
        mCurrentTime = mServerTime.Hour * GameDefine.HOUR_SECONE_NUM + mServerTime.Minute * CheckTime
           + mServerTime.Second;

        day = mServerTime.DayOfWeek;



        GuildActivityData.GuildActivitySubUnit subUnit = unit.GetActivityUnit(day);

        // With no schedule for today, earlier start and end values are kept (zero before any were
        // set). On a first call that makes mCDTime zero or negative, so no timer starts.
        if (subUnit != null)
        {
            mStartTime = subUnit.start;
            mEndTime = subUnit.end;
        }

        mCDTime = (mEndTime - mStartTime) - (mCurrentTime - mStartTime);

        if (mCDTime > 0 && TimerManager.IsHaveTimer(TimeID.UPDATE_CD_TIME) == false)
        {
            TimerManager.AddTimerCount(TimeID.UPDATE_CD_TIME, mCDTime, UpdateCDTime);
        }
    }

    /// <summary>
    /// Reads the score into mPesonalPoint by ref, then redraws through UpdatePensonalPoint.
    /// </summary>
    private void RefreshPensonalPoint(IGameSceneObj sceneObj)
    {
        if (sceneObj == null)
        {
            return;
        }

        sceneObj.QueryPropInt(CKeyWords.GUILD_RES_BATTLE_SELF_SCORE, ref mPesonalPoint);

        UpdatePensonalPoint();
    }

    /// <summary>
    /// Unregisters itself first, so each registration triggers only one ShowCountDown.
    /// </summary>
    void ServerSynTimerCallBack(object[] args)
    {
        GameDefine.CorrectionTime.RemoveCalls(ServerSynTimerCallBack);
        ShowCountDown();
    }

    /// <summary>
    /// Renders one award cell. The item id and value are resolved through ShowTip's GetItemInfo.
    /// The icon is set from the resolved id, the quality sprite name is built from the QUALITY
    /// prefix plus the item's color level, and the stack count shows only when it is above 1. Each
    /// widget is null-checked separately, so a missing child skips only its own part.
    /// </summary>
    void UpdateChangeItem(UIGridItem griditem)
    {
        if (griditem == null || griditem.mScripts == null || griditem.oData == null)
        {
            return;
        }

        UITexture icon = GetChild<UITexture>("icon", griditem.gameObject);
        UISprite Quality = GetChild<UISprite>("Quality", griditem.gameObject);
        UILabel count = GetChild<UILabel>("stackNumber", griditem.gameObject);

        Item item = griditem.oData as Item;
        if (item != null)
        {
           PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(item.ItemId, item.Value);
           if (packItemInfo != null) 
           {
               if (icon != null)
               {
                    string iconPath = UtilsProp.GetItemIconPath(packItemInfo.itemId);
                    if (iconPath != null) 
                    {
                        UtilTools.SetMainTexture(icon, iconPath);
                    }
               }
               if (Quality != null) 
               {
                    ItemInfo itemInfo = UtilsProp.GetItemInfo(packItemInfo.itemId, (int)ITEM_INFO_INDEX.INFO_INDEX_PublicInfo);
                    if (itemInfo != null) 
                    {
                        Quality.spriteName = UtilTools.StringBuilder(CKeyWords.QUALITY, itemInfo.iColorLevel);
                    }
               }
                if (count != null)
                {
                    int countvalue = packItemInfo.stackNumber;
                    if (countvalue > 1)
                    {
                       count.gameObject.SetActive(true);
                       count.text = countvalue.ToString();
                    }
                    else
                    {
                      count.gameObject.SetActive(false);
                    }
                }
           }
        }
    }
 
    /// <summary>
    /// Runs when a slide ends. It turns the matching toggle sprite 180 degrees (personal around y,
    /// guild around z) and clears that section's busy flag. For the guild section it also sets row
    /// 5's visibility, but only when isHave is true; otherwise row 5 keeps what PointSort set.
    /// </summary>
    private void OnSiderOnFinished()
    {
        if (this.mShowPesonalBtn != null && this.mShowGuildBtn != null)
        {
            if (this.mChoosedBtn == this.mShowPesonalBtn.gameObject)
            {
                Vector3 tempVec = this.mShowPesonalBtn.gameObject.transform.localRotation.eulerAngles;
                tempVec.y += 180;
                this.mShowPesonalBtn.gameObject.transform.localRotation = Quaternion.Euler(tempVec);
                this.bPensonalffect = false;
            }
            else 
            {
                Vector3 tempVec = this.mShowGuildBtn.gameObject.transform.localRotation.eulerAngles;
                tempVec.z += 180;
                this.mShowGuildBtn.gameObject.transform.localRotation = Quaternion.Euler(tempVec);
                this.bGuildEffect = false;

                if (isGuildHide)
                {
                    if (isHave)
                    {
                        this.mlblGuildName[5].gameObject.SetActive(true);
                        this.mlblGuildPoint[5].gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (isHave)
                    {
                        this.mlblGuildName[5].gameObject.SetActive(false);
                        this.mlblGuildPoint[5].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks the chosen section busy, plays its TweenPosition forward or in reverse depending on
    /// its hide flag, flips that flag, and registers the finish callback. If the section has no
    /// TweenPosition, it returns before flipping the flag.
    /// </summary>
    public void EffectMove() 
    {
        TweenPosition mTweenPosition = null;
        if (this.mChoosedBtn == this.mShowPesonalBtn.gameObject)
        {
            bPensonalffect = true;
            if (this.mPesonalPanel != null) 
            {
                mTweenPosition = mPesonalPanel.GetComponent<TweenPosition>();
            }

            if (mTweenPosition == null) 
            {
                return;
            }
            if (isPensonalHide)
            {
                mTweenPosition.PlayReverse();
            }
            else
            {
                mTweenPosition.PlayForward();
            }
        }
        else
        {
            bGuildEffect = true;
            if (this.mGuildPanel != null) 
            {
                mTweenPosition = mGuildPanel.GetComponent<TweenPosition>();
            }
            if (mTweenPosition == null)
            {
                return;
            }
            if (isGuildHide)
            {
                mTweenPosition.PlayReverse();
            }
            else
            {
                mTweenPosition.PlayForward();
            }
        }


        // The flag is flipped when the tween starts, so by the time the finish handler runs it
        // already holds the new state.
        if (this.mChoosedBtn == this.mShowPesonalBtn.gameObject)
        {
            isPensonalHide = !isPensonalHide;
        }
        else
        {
            isGuildHide = !isGuildHide;
        }

        // NGUI's SetOnFinished replaces any earlier finish callbacks on that tween, so only one
        // wrapper is attached at a time.
        if (this.mChoosedBtn == this.mShowPesonalBtn.gameObject)
        {
            mTweenPosition.SetOnFinished(OnPesonalSiderFinished);
        }
        else
        {
            mTweenPosition.SetOnFinished(OnGuildSiderFinished);
        }
    }

    /// <summary>
    /// Same as the personal branch of EffectMove, but it does not touch mChoosedBtn;
    /// OnPesonalSiderFinished sets that itself.
    /// </summary>
    public void GuildPointMove() 
    {
         bPensonalffect = true;
         if (this.mPesonalPanel != null) 
         {
             TweenPosition mTweenPosition = mPesonalPanel.GetComponent<TweenPosition>();
             if (mTweenPosition == null)
             {
                 return;
             }

             if (isPensonalHide)
             {
                 mTweenPosition.PlayReverse();
             }
             else
             {
                 mTweenPosition.PlayForward();
             }
             isPensonalHide = !isPensonalHide;
             mTweenPosition.SetOnFinished(OnPesonalSiderFinished);
         }
    }

    /// <summary>
    /// OnSiderOnFinished branches on mChoosedBtn, which may have changed if the other toggle was
    /// clicked during this tween. The wrapper points it at this tween's button for the call and
    /// then restores the previous value.
    /// </summary>
    private void OnPesonalSiderFinished()
    {
        GameObject prevBtn = this.mChoosedBtn;
        this.mChoosedBtn = this.mShowPesonalBtn != null ? this.mShowPesonalBtn.gameObject : null;
        OnSiderOnFinished();
        this.mChoosedBtn = prevBtn;
    }

    private void OnGuildSiderFinished()
    {
        GameObject prevBtn = this.mChoosedBtn;
        this.mChoosedBtn = this.mShowGuildBtn != null ? this.mShowGuildBtn.gameObject : null;
        OnSiderOnFinished();
        this.mChoosedBtn = prevBtn;
    }
    /// <summary>
    /// Timer tick with the remaining seconds in count. Above zero it shows the remaining time and
    /// resyncs every CheckTime ticks (for example at counts 1800, 1740 and so on). At zero or below
    /// it shows the end text and destroys the timer.
    /// </summary>
    void UpdateCDTime(int count, params object[] args)
    {
        if (count > 0)
        {
            mlblTime.text = GameDefine.ConvertSecsToMinute(count);

            if (count % CheckTime == 0)
            {
                if (GameDefine.SynTimer == true)
                {
                    ShowCountDown();
                }
                else
                {
                    GameDefine.CorrectionTime.AppendCalls(ServerSynTimerCallBack);
                }
            }
        }
        else
        {
            mlblTime.text = TextManager.GetUIString(CGuildWarKeyWord.GUILDWAR015_TXT);
            TimerManager.DestroyTimer(TimeID.UPDATE_CD_TIME);
        }
    }

    /// <summary>
    /// True only when the current scene's function type is the string "GuildResWarScene".
    /// </summary>
    public static bool IsManorScene()
    {
        if (GameSceneManager.sceneFuncType == "GuildResWarScene")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fields start at PARAM_TWO in this order: listen type, sub-message, then the payload. Only
    /// the ore/chariot count sub-message is acted on; the other listed sub-messages and the default
    /// fall through with no effect.
    /// </summary>
    void ChariotCallBack(params object[] args)
    {
        int index = (int)ParamType.PARAM_TWO;

        VarList molist = args[0] as VarList;

        if (molist == null)
        {
            return;
        }

        int type = molist.GetInt(index++);

        if (type == (int)ManorDataManager.ManorListenType.CHARIOTINFO)
        {
            ManorDataManager.ManorWarListenMsg listenMsg = (ManorDataManager.ManorWarListenMsg)molist.GetInt(index++);

            switch (listenMsg)
            {
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_QUERY_ORE_CHARIOT_NUM:
                    {
                        GetMineNum(molist, index);
                        break;
                    }
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_QUERY_CHARIOT_INFO:
                    { 
                        break;
                    }
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_BREAK_CHANGE_CHARIOT:
                    {
                        break;
                    }
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_BREAK_CHARIOT_USE_SKILL:
                    {
                        break;
                    }
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_RETURN_CHANGE_TIME:
                    {
                        break;
                    }
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_RETURN_USE_SKILL_TIME:
                    {
                        break;
                    }
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_USE_SKILL_SUCCESS:
                    {
                        break;
                    }
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Reads three ints after the sub-message: current mines, maximum mines, then chariots. The
    /// mine label shows "current/max".
    /// </summary>
    void GetMineNum(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }

        int minenum = args.GetInt(index++);


        int maxmine = args.GetInt(index++);

        int carnum = args.GetInt(index++);

        if (mineNumLabel != null)
        {
            mineNumLabel.text = UtilTools.StringBuilder(minenum.ToString(), "/", maxmine.ToString());
        }

        if (carNumLabel != null)
        {
            carNumLabel.text = carnum.ToString();
        }
    }
    /// <summary>
    /// ManorPointListen uses this key to store entries and PointSort uses it to find the player's
    /// guild, so both sides must build it the same way.
    /// </summary>
    string CombineKey(string strGuildName, string strServerId)
    {
        return UtilTools.StringBuilder(strGuildName,strServerId);
    }
    /// <summary>
    /// Layout from PARAM_TWO: type, entry count, then for each entry a name string, a server id int
    /// and a point int. Each entry is upserted into mGuildPointData, and the leaderboard is redrawn
    /// only if the dictionary has any entries.
    /// </summary>
    void ManorPointListen(params object[] args)
    {
        int index = (int)ParamType.PARAM_TWO;

        VarList molist = args[0] as VarList;

        if (molist == null)
        {
            return;
        }

        int type = molist.GetInt(index++);

        if (type == (int)ManorDataManager.ManorListenType.GUILDPOINT)
        {
            int Count = molist.GetInt(index++);
            for (int i = 0; i < Count; ++i)
            {
                GuildPoint guildpoint = new GuildPoint();
                guildpoint.Name = molist.GetString(index++);

                // Converts the numeric server id to its display name. Only the first
                // space-separated word is kept as the nation.
                string tempString = ServerStateManager.GetServerNameByID(molist.GetInt(index++).ToString());

                if (!string.IsNullOrEmpty(tempString))
                {
                    string[] names = tempString.Split(' ');

                    if (names.Length > 0)
                    {
                        guildpoint.Nation = names[0];
                    }
                }
                
                guildpoint.Point = molist.GetInt(index++);

                string strKey = CombineKey(guildpoint.Name, guildpoint.Nation);

                if (mGuildPointData.ContainsKey(strKey))
                {
                    mGuildPointData[strKey] = guildpoint;
                }
                else 
                {
                    mGuildPointData.Add(strKey, guildpoint);
                }
            }

            if (mGuildPointData.Count > 0)
            {
                PointSort();
            }
        }
    }

    /// <summary>
    /// Finds the bracket where mAwardData[i].Point &lt;= score &lt; mAwardData[i+1].Point and
    /// treats i+1 as the next tier. For example, with tier points 0, 100 and 300 and a score of
    /// 150, i is 1, the slider shows 0.5 and the label reads "150/300". A score at or above the
    /// last tier gives a full slider, the max text and an empty grid. A score below the first tier
    /// matches nothing, so the slider stays as it was.
    /// </summary>
    private void UpdatePensonalPoint()
    {
        mlblpoint.text = mPesonalPoint.ToString();

        if (ManorDataManager.mAwardData != null)
        {
            for (int i = 0; i < ManorDataManager.mAwardData.Count - 1; ++i)
            {
                if (mPesonalPoint >= ManorDataManager.mAwardData[i].Point
                    && mPesonalPoint < ManorDataManager.mAwardData[i + 1].Point)
                {
                    // When the tier changes, the list is rebuilt from the parallel ItemIds and
                    // Values arrays at the same index. The grid is then cleared and refilled
                    // through the animation chain.
                    if (mAwardLevel != ManorDataManager.mAwardData[i + 1].Level)
                    {
                        mAwardList.Clear();

                        mAwardLevel = ManorDataManager.mAwardData[i + 1].Level;

                        for (int j = 0; j < ManorDataManager.mAwardData[i + 1].ItemIds.Length; ++j)
                        {
                            Item item = new Item();
                            item.ItemId = ManorDataManager.mAwardData[i + 1].ItemIds[j];
                            item.Value = UtilTools.IntParse(ManorDataManager.mAwardData[i + 1].Values[j]);
                            mAwardList.Add(item);
                        }
                         mAwardGrid.ClearCustomGrid();
                         PlayerEquipAni();
                    }

                    // Casting to float avoids integer division, which would leave the slider at 0
                    // below the threshold.
                    mPointSlider.value = mPesonalPoint / (float)ManorDataManager.mAwardData[i + 1].Point;
                    mLblSlider.text = UtilTools.StringBuilder(
               mPesonalPoint, "/", ManorDataManager.mAwardData[i + 1].Point);
                    break;
                }
                else if (mPesonalPoint >= ManorDataManager.mAwardData[ManorDataManager.mAwardData.Count - 1].Point)
                {
                    mAwardLevel = ManorDataManager.mAwardData[ManorDataManager.mAwardData.Count - 1].Level;
                    mPointSlider.value = 1;
                    mLblSlider.text = TextManager.GetUIString(CVipKeyWord.WINGVIP0038_TXT);
                    mAwardGrid.ClearCustomGrid();
                }
            }
        }

        mlblPointLevel.text = TextManager.GetString("UIGuildWar011", mAwardLevel);

    }

    /// <summary>
    /// Starts the item chain at index 0, and only when there is at least one item.
    /// </summary>
    void PlayerEquipAni()
    {
        int index = 0;
        if (mAwardList.Count > 0)
        {
            SetEquipOverAni(index, mAwardList);
        }
    }
    /// <summary>
    /// Adds items to the grid recursively. The first two items each play a sound and an effect at x
    /// = index * cellWidth, and the next item is added only from the effect's completion callback.
    /// Later items are added at once in a chain. With four items: item 0 animates, then item 1
    /// animates, then items 2 and 3 appear together.
    /// </summary>
    void SetEquipOverAni(int index, List<Item> list)
    {
        if (index < list.Count)
        {
            if (index < 2)
            {
                SoundControl.PlayUIAudio((int)AudioDefine.MANOR_SOUND_EFFECT);
                mEquipEffect.gameObject.SetActive(true);
                Vector3 pos = Vector3.zero;
                pos.x = index * mAwardGrid.cellWidth;
                mEquipEffect.transform.localPosition = pos;

                Item item = list[index];
                mAwardGrid.AddCustomData(item);
                mAwardGrid.UpdateCustomView();

                mEquipEffect.Replay();

                mEquipEffect.m_callBack = delegate()
                {
                    mEquipEffect.gameObject.SetActive(false);
                    SetEquipOverAni(++index, list);
                };
            }
            else
            {
                Item item = list[index];
                mAwardGrid.AddCustomData(item);
                mAwardGrid.UpdateCustomView();
                SetEquipOverAni(++index, list);
            }

        }
    }
    /// <summary>
    /// Gets the player's nation from the role's server id the same way ManorPointListen does. It
    /// copies the dictionary into a list, sorts it by Point in descending order with pairwise
    /// swaps, colours the top rows, sets isHave, and fills row 5 with the player's guild.
    /// </summary>
    void PointSort()
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }

        int serverid = -1;

        ObjectManager.mRole.mDataObject.QueryPropInt(CKeyWords.SERVER_ID, ref serverid);

        List<GuildPoint> data = new List<GuildPoint>();

        string strNatin = string.Empty;

        string ServerName = ServerStateManager.GetServerNameByID(serverid.ToString());

        string[] names = ServerName.Split(' ');

        if (names.Length > 0)
        {
            strNatin = names[0];
        }

        string strRoleGuild = CombineKey(ObjectManager.mRole.GuildName, strNatin);

        isHave = false;

        foreach (KeyValuePair<string, GuildPoint> param in mGuildPointData)
        {
            data.Add(param.Value);
        }

        for (int i = 0; i < data.Count - 1; i++)
        {
            for (int j = i + 1; j < data.Count; j++)
            {
                if (data[i].Point < data[j].Point)
                {
                    GuildPoint point = new GuildPoint();
                    point = data[i];
                    data[i] = data[j];
                    data[j] = point;
                }
            }
        }

        // Draws min(count, mShowRank) rows, checking each one against the player's guild name and
        // nation to set isHave.
        if (data.Count <= mShowRank)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (isHave == false)
                {
                    if (data[i].Name.Equals(ObjectManager.mRole.GuildName)
                        && data[i].Nation.Equals(strNatin))
                    {
                        isHave = true;
                    }
                }
                int rank = i + 1;
                GuildNameCorlor(data[i], rank);
            }
        }
        else
        {
            for (int i = 0; i < mShowRank; i++)
            {
                if (isHave == false)
                {
                    if (data[i].Name.Equals(ObjectManager.mRole.GuildName)
                        && data[i].Nation.Equals(strNatin))
                    {
                        isHave = true;
                    }
                }
                int rank = i + 1;
                
                GuildNameCorlor(data[i], rank);
            }
        }

        // With no guild, row 5's text and visibility are left unchanged.
        if (string.IsNullOrEmpty(ObjectManager.mRole.GuildName))
        {
            return;
        }

        // The rank comes from the whole sorted list, so a guild in eighth place shows rank 8 in
        // row 5 even though only five rows are ranked.
        for (int j = 0; j < data.Count; j++)
        {
            if (data[j].Name.Equals(ObjectManager.mRole.GuildName)
                      && data[j].Nation.Equals(strNatin))
            {
                int rank = j + 1;
                string strTemp = UtilTools.StringBuilder(rank, CKeyWords.POINT_KEY);
                string strrankName = UtilTools.StringBuilder(strTemp, ObjectManager.mRole.GuildName,
                    CKeyWords.LEFT_PARANTHESIS_KEY, data[j].Nation, CKeyWords.RIGHT_PARANTHESIS_KEY);
                mlblGuildName[5].text = LabelTool.GreenString(strrankName);
            }
        }

        // The point is looked up with the same CombineKey form used at storage; if the key is
        // absent, the point label is emptied.
        if (mGuildPointData.ContainsKey(strRoleGuild))
        {
            mlblGuildPoint[5].text = LabelTool.GreenString(mGuildPointData[strRoleGuild].Point.ToString());
        }
        else 
        {
            mlblGuildPoint[5].text = string.Empty;
        }

        // When isGuildHide is set, row 5 is shown. Otherwise it is shown only if the player's
        // guild is not already in the top rows.
        if (isGuildHide)
        {
            this.mlblGuildName[5].gameObject.SetActive(true);
            this.mlblGuildPoint[5].gameObject.SetActive(true);
        }
        else 
        {
            if (isHave)
            {
                this.mlblGuildName[5].gameObject.SetActive(false);
                this.mlblGuildPoint[5].gameObject.SetActive(false);
            }
            else 
            {
                this.mlblGuildName[5].gameObject.SetActive(true);
                this.mlblGuildPoint[5].gameObject.SetActive(true);
            }
            
        }
    }

    /// <summary>
    /// Builds "rank + POINT_KEY + name + (nation)" and colours ranks matching the FIRST, SECOND and
    /// THIRD_RANK values orange, purple and blue. Entries with an empty name or nation are skipped.
    /// Text is written to row rank - 1 only when that index fits the label array.
    /// </summary>
    void GuildNameCorlor(GuildPoint data, int rank)
    {
        if (data == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(data.Name) || string.IsNullOrEmpty(data.Nation))
        {
            return;
        }

        string labelPoint = string.Empty;

        string strTemp = string.Empty;

        string labelName = string.Empty;

        strTemp = UtilTools.StringBuilder(rank, CKeyWords.POINT_KEY);

        labelPoint = data.Point.ToString();

        labelName = UtilTools.StringBuilder(strTemp, data.Name,
                CKeyWords.LEFT_PARANTHESIS_KEY, data.Nation, CKeyWords.RIGHT_PARANTHESIS_KEY);

        switch (rank)
        {
            case (int)GUILD_POINT_RANK.FIRST_RANK:
                labelName = LabelTool.OrangeString(labelName);
                labelPoint = LabelTool.OrangeString(labelPoint);
                break;
            case (int)GUILD_POINT_RANK.SECOND_RANK:
                labelName = LabelTool.PurpleString(labelName);
                labelPoint = LabelTool.PurpleString(labelPoint);
                break;
            case (int)GUILD_POINT_RANK.THIRD_RANK:
                labelName = LabelTool.BlueString(labelName);
                labelPoint = LabelTool.BlueString(labelPoint);
                break;
            default:
                break;

        }

        if (rank - 1 < mlblGuildName.Length)
        {
            mlblGuildName[rank - 1].text = labelName;
            mlblGuildPoint[rank - 1].text = labelPoint;
        }
    }

}
