/*
 * A settings panel view that loads its widgets once in OnStart, then on each OnShow binds audio,
 * heartbeat and image-quality toggles, volume and player-count sliders, SystemSetting change
 * callbacks, custom message 22 and the UDP open/closed events; OnHide unbinds each of them and
 * OnDestroy drops the widget references. OnStart decides which buttons in the scrolling button
 * panel are visible from Config flags and the current player's properties, and SortBtns later
 * counts the visible ones to decide whether that panel scrolls. OnClick sends each button press to
 * its action by comparing the sender with each stored button. A key-binding part fills three grids
 * from KeyDataManager lists, tracks the selected grid item, and stores key codes in PlayerPrefs;
 * closing the panel reloads those stored codes so unsaved edits are dropped.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

using ZenvaLor;
using ZenvaLor.Interface;
using SysUtils;

//uSequencer

/// <summary>
/// 系统 设置界面
/// </summary>
public class SystemSettingPanel : IView
{

    /// <summary>
    /// Static, so it is shared by every instance; true while the key-setting panel is shown in
    /// place of the system panel. The switch button flips it and OnHide resets it, so the next
    /// opening starts on the system panel.
    /// </summary>
    public static bool bIsSetKeyPanel = false;
    // 系统设置界面
    private UIButton m_closedBtn;            // 关闭按钮

    private UIToggle m_musicToggle;           // 音乐toggle
    /// <summary>
    /// Its text is parsed back as a number from 0 to 100 in onDragFinishedMus, so the stored music
    /// volume comes from this label rather than from the slider value.
    /// </summary>
    private UILabel m_musicPer;              // 音乐百分比
    private UISlider m_musicSlider;          // 音乐滑动

    /// <summary>
    /// Pressing it flips SystemSetting.PreSkillOpen; the sprite below is the checkmark that
    /// SetPreSkillSp shows or hides to match.
    /// </summary>
    private UIButton mOpenPreSkillBtn;     // 预施法
    private UISprite mOpenPreSkillSprite;

    private UIToggle m_soundToggle;           // 音效toggle
    /// <summary>
    /// Parsed in onDragFinishedSou and divided by 100 to give the stored sound volume.
    /// </summary>
    private UILabel m_soundPer;              // 音效百分比
    private UISlider m_soundSlider;          // 音效滑动

    private UIToggle m_voiceToggle;           // 声音toggle
    /// <summary>
    /// Parsed in onDragFinishedSpeak and divided by 100 to give the stored speech volume.
    /// </summary>
    private UILabel m_voicePer;              // 声音百分比
    private UISlider m_voiceSlider;          // 声音滑动

    private UIToggle m_PingToggle;            // 心跳

    private UIButton m_UdpSpeedBtn;           // 加速开关

    /// <summary>
    /// Enabled exactly when SocketRevMsgHandle.UdpSpeedUpState is true; refreshed on show and by
    /// the UDP open/closed events.
    /// </summary>
    private UISprite m_UdpSpeedSprite;        // 加速开关图标

    /// <summary>
    /// The four toggles map to GameQuality.HIGH, MIDDLE, LOW and MIN; OnStart clears all four and
    /// SetToggleDelegate turns on the one matching the stored quality.
    /// </summary>
    private UIToggle m_imageHighToggle;       // 极高画质
    private UIToggle m_imageMiddleToggle;     // 高画质
    private UIToggle m_imageLowToggle;        // 中画质
    private UIToggle m_imageSuperLowToggle;   // 低画质

    /// <summary>
    /// Its text is parsed as an integer in onDragFinishedSce to set SystemSetting.ScreenCount.
    /// </summary>
    private UILabel m_screenCount;            // 玩家显示上线
    /// <summary>
    /// Its value is ScreenCount divided by 50, so a count of 25 shows as 0.5.
    /// </summary>
    private UISlider m_screenSlider;          //  玩家显示上线 滑动条

    private UIButton m_roleBtn;               // 角色返回
    private UIButton m_stuckBtn;              // 卡死
    private UIButton m_helpBtn;               // 帮助
    private UIButton m_giftBtn;               // 兑换码
    private UIButton m_noticeBtn;             // 公告
    private UIButton m_swichaccountBtn;       // 切换按钮

    private UIButton m_btnGameInfo;           // 游戏资料网站宣传

    /// <summary>
    /// Hidden on each show; its close button hides it again and OpenGiftWindwon shows it.
    /// </summary>
    private GameObject giftWindwon;
    private UIButton giftClosedBtn;
    private UIButton giftBtn;
    private UIInput giftInput;

    private UIButton weChatBtn;
    private UIButton playerInfoBtn;
    private UIButton mSwitchBtn;
    private UIButton mQRCodeBtn;

    private UIButton mSaveBtn;
    private UIButton mDefaultBtn;

    private UIGrid mMoveGird;
    private UIGrid mSkillGrid;
    private UIGrid mMenuGrid;

    private GameObject mSysSeting;//系统设置
    private GameObject mKeySeting;//快捷键设置
    /// <summary>
    /// Key code of the grid item clicked most recently, copied in ItemOnClick.
    /// </summary>
    private KeyCode mLastSet;
    private KeyCode mCurrentKey;
    private bool bIsSetKey;

    /// <summary>
    /// Kept so ItemOnClick can return the previously selected item to its unselected look before
    /// highlighting the new one.
    /// </summary>
    private UIGridItem mLastItem;//上一次点击

    /// <summary>
    /// Enabled by SortBtns only when more than eight listed buttons are active.
    /// </summary>
    private UIScrollView mobjSlider;

    // 数据信息
    // -------------------------------------------------------------------
    IGameSceneObj mPlayer;                           // 玩家对象
    /// <summary>
    /// Backing field of CanStuck; OnStart sets it directly, so no cooldown timer starts there.
    /// </summary>
    bool canStuck;                                   // 是否可以卡死

    /// <summary>
    /// Buttons of the scrolling panel, filled once in OnStart and used only to count active buttons
    /// in SortBtns.
    /// </summary>
    private List<UIButton> ListBtns = new List<UIButton>();

    /// <summary>
    /// Passes the view's name to the base class, sets the base view flags and a 940 by 540 mask
    /// size.
    /// </summary>
    public SystemSettingPanel()
        : base("SystemSettingPanel")
    {
        bBlur = true;
        bEarlyZ = true;
        isEffect = true;
        isHideMainView = true;
        Vector3 size = Vector3.zero;
        size.x = 940;
        size.y = 540;
        maskSize = size;
    }

    /// <summary>
    /// Setting false starts a cooldown that TimeUpDate ends by setting it back to true; setting
    /// true only stores the value, so no second timer starts.
    /// </summary>
    public bool CanStuck
    {
        get { return canStuck; }
        set
        {
            canStuck = value;
            if (!canStuck)
            {
                // The timer is named "CanStuck" so OnHide can destroy it by that name.
                // stuck_cool_timer starts at -1, and no shown code assigns it, so the length used
                // is 600.
                TimerManager.AddTimerCount("CanStuck", stuck_cool_timer < 0 ? 600 : stuck_cool_timer, TimeUpDate);
            }
        }
    }

    #region 生命周期相关
    /// <summary>
    /// Runs once to resolve every widget by its path under the prefab and to set which buttons are
    /// visible. Visibility changes made after a button is added to ListBtns still count, because
    /// SortBtns checks activeSelf later, on each show.
    /// </summary>
    public override void OnStart()
    {
        m_closedBtn = GetChild<UIButton>("closedBtn");
        // 系统设置界面
        m_musicToggle = GetChild<UIToggle>("SystemOBJ/MusicToggle");  // 音乐toggle
        m_musicPer = GetChild<UILabel>("SystemOBJ/musicCount");      // 音乐百分比
        m_musicSlider = GetChild<UISlider>("SystemOBJ/MusicSilder");  // 音乐滑动

        m_soundToggle = GetChild<UIToggle>("SystemOBJ/SoundToggle");  // 音效toggle
        m_soundPer = GetChild<UILabel>("SystemOBJ/SoundCount");      // 音效百分比
        m_soundSlider = GetChild<UISlider>("SystemOBJ/SoundSilder");  // 音效滑动

        m_voiceToggle = GetChild<UIToggle>("SystemOBJ/talkToggle");    // 声音toggle
        m_voicePer = GetChild<UILabel>("SystemOBJ/VoiceCount");       // 声音百分比
        m_voiceSlider = GetChild<UISlider>("SystemOBJ/VoiceSilder");   // 声音滑动

        // Ping开关
        m_PingToggle = GetChild<UIToggle>("SystemOBJ/PingToggle");     // 心跳

        // 加速开关
        m_UdpSpeedBtn = GetChild<UIButton>("SystemOBJ/UDPToggle");  

        // 配置了连接地址以后 隐藏UDP按键
        if( !string.IsNullOrEmpty(Config.strAdressId) ){             
            // The UDP speed-up button is hidden whenever Config.strAdressId is non-empty.
            m_UdpSpeedBtn.gameObject.SetActive(false);
        }

        m_UdpSpeedSprite = GetChild<UISprite>("SystemOBJ/UDPToggle/Checkmark");

        // 画质切换按钮
        m_imageHighToggle = GetChild<UIToggle>("SystemOBJ/ImageHighToggle");
        m_imageMiddleToggle = GetChild<UIToggle>("SystemOBJ/ImageMiddleToggle");
        m_imageLowToggle = GetChild<UIToggle>("SystemOBJ/ImageLowToggle");
        m_imageSuperLowToggle = GetChild<UIToggle>("SystemOBJ/ImageSuperLowToggle");

        // 玩家显示上线
        m_screenCount = GetChild<UILabel>("SystemOBJ/ScreenCount");
        m_screenSlider = GetChild<UISlider>("SystemOBJ/ScreenSilder");

        mobjSlider = GetChild<UIScrollView>("BtnPanel");
        // 角色返回
        m_roleBtn = GetChild<UIButton>("BtnPanel/ScrollView/RoleBtn");
        // Each button is added only when it was found, so ListBtns holds only existing buttons.
        if( ListBtns != null && m_roleBtn != null ){
            ListBtns.Add(m_roleBtn);
        }
        // 卡死
        m_stuckBtn = GetChild<UIButton>("BtnPanel/ScrollView/StuckBtn");
        if( ListBtns != null && m_stuckBtn != null){
            ListBtns.Add(m_stuckBtn);
        }
        // 帮助
        m_helpBtn = GetChild<UIButton>("BtnPanel/ScrollView/HelpBtn");
        if( ListBtns != null && m_helpBtn != null){
            ListBtns.Add(m_helpBtn);
        }
        // 兑换码
        m_giftBtn = GetChild<UIButton>("BtnPanel/ScrollView/GiftBtn");
        if( ListBtns != null && m_giftBtn != null){
            ListBtns.Add(m_giftBtn);
        }
        // 公告
        m_noticeBtn = GetChild<UIButton>("BtnPanel/ScrollView/NoticeBtn");
        if( ListBtns != null && m_noticeBtn != null){
            ListBtns.Add(m_noticeBtn);
        }

        m_btnGameInfo = GetChild<UIButton>("BtnPanel/ScrollView/BtnGameInfo");
        if( m_btnGameInfo != null ){
            ListBtns.Add(m_btnGameInfo);
        }

        weChatBtn = GetChild<UIButton>("BtnPanel/ScrollView/WeChatBtn");
        if( ListBtns != null && weChatBtn != null){
            ListBtns.Add(weChatBtn);
        }

        playerInfoBtn = GetChild<UIButton>("BtnPanel/ScrollView/PlayerInfoBtn");
        if( ListBtns != null && playerInfoBtn != null){
            ListBtns.Add(playerInfoBtn);
        } 

        mQRCodeBtn = GetChild<UIButton>("BtnPanel/ScrollView/QRCodeBtn");
        if( ListBtns != null && mQRCodeBtn != null){
            ListBtns.Add(mQRCodeBtn);
        } 

        // 切换账号
        m_swichaccountBtn = GetChild<UIButton>("BtnPanel/ScrollView/SwichAccountBtn");
        if (ListBtns != null && m_swichaccountBtn != null)
        {
            ListBtns.Add(m_swichaccountBtn);
        } 

        // 设置
        mSwitchBtn = GetChild<UIButton>("BtnPanel/ScrollView/Switch");
        if( ListBtns != null && mSwitchBtn != null){
            ListBtns.Add(mSwitchBtn);
        } 
        // Hidden right after being listed; while inactive it does not count toward the SortBtns
        // total.
        mSwitchBtn.gameObject.SetActive(false);

        // The QR scan button is visible only when Config.IsScanCodeOpen is true.
        mQRCodeBtn.gameObject.SetActive(Config.IsScanCodeOpen);

        mSaveBtn = GetChild<UIButton>("KeySetingPanel/SaveBtn");
        mDefaultBtn = GetChild<UIButton>("KeySetingPanel/DefaultBtn");

        // The panel always opens on the system settings, with the key-setting panel hidden.
        mSysSeting = GetChild("SystemOBJ");
        mSysSeting.SetActive(true);
        mKeySeting = GetChild("KeySetingPanel");
        mKeySeting.SetActive(false);

        mMoveGird = GetChild<UIGrid>("KeySetingPanel/MoveBg/Scroll View/Grid");
        // Each grid draws its items with UpdateItem and reports clicks to ItemOnClick; the grids
        // get their data only when ShowKeyValue adds it.
        mMoveGird.BindCustomCallBack(UpdateItem);
        mMoveGird.fnonClickSubItem = ItemOnClick;
        mMoveGird.StartCustom();

        mSkillGrid = GetChild<UIGrid>("KeySetingPanel/SkillBg/Scroll View/Grid");
        mSkillGrid.BindCustomCallBack(UpdateItem);
        mSkillGrid.fnonClickSubItem = ItemOnClick;
        mSkillGrid.StartCustom();

        mMenuGrid = GetChild<UIGrid>("KeySetingPanel/MenuBg/Scroll View/Grid");
        mMenuGrid.BindCustomCallBack(UpdateItem);
        mMenuGrid.fnonClickSubItem = ItemOnClick;
        mMenuGrid.StartCustom();

        // The player-info button is visible only when Config.bAppStore is true.
        if( !Config.bAppStore )
        {
            playerInfoBtn.gameObject.SetActive(false);
        }
        else
        {
            playerInfoBtn.gameObject.SetActive(true);
        }

        m_btnGameInfo.gameObject.SetActive(false);
        m_helpBtn.gameObject.SetActive(false);

        if (m_swichaccountBtn != null)
        {
            m_swichaccountBtn.gameObject.SetActive(Config.bCanSwithAccount);
        }
        
        // 后台读取
        int iInt = 2;
        int iCdkey = 2;
        mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if( mPlayer != null){
            mPlayer.QueryPropInt("ShareWeiXin", ref iInt);
            mPlayer.QueryPropInt("CDKey", ref iCdkey);
        }

        // 兑换码系统
        if(Config.functionBtn_CDKey){
            // The gift button is visible only when Config.functionBtn_CDKey is on and the player's
            // CDKey property is 0.
            if (iCdkey == 0)
            {
                m_giftBtn.gameObject.SetActive( true );
            }
            else
            {
                m_giftBtn.gameObject.SetActive( false );
            }            
        }
        else{
            m_giftBtn.gameObject.SetActive(false);
        }

        // 微信分享按钮
        if(iInt == 0){
            weChatBtn.gameObject.SetActive(false);
        }
        else{
            weChatBtn.gameObject.SetActive(false);
        }

        giftWindwon = m_UIPrefab.transform.FindChild("SystemOBJ/ExchangeWindown").gameObject;
        giftClosedBtn   = GetChild<UIButton>("SystemOBJ/ExchangeWindown/closedBtn3");
        giftBtn         = GetChild<UIButton>("SystemOBJ/ExchangeWindown/Exchangebtn");
        giftInput       = GetChild<UIInput>("SystemOBJ/ExchangeWindown/Input");

        // 是否可以卡死
        canStuck = true;

        // Every quality toggle starts off; SetToggleDelegate in OnShow turns on the one matching
        // SystemSetting.ImageQuality.
        m_imageHighToggle.value = false;
        m_imageMiddleToggle.value = false;
        m_imageLowToggle.value = false;
        m_imageSuperLowToggle.value = false;

        mOpenPreSkillBtn = GetChild<UIButton>("SystemOBJ/preskillNode/openPreSkill");
        mOpenPreSkillSprite = GetChild<UISprite>("SystemOBJ/preskillNode/openPreSkill/Checkmark");
        // Brings the checkmark in line with the stored pre-skill setting before the panel is first
        // shown.
        SetPreSkillSp();
    }

    /**
     * 预施法
     * */
    private void SetPreSkillSp()
    {
        // Shows the checkmark when SystemSetting.PreSkillOpen is true and hides it when false;
        // called at start and after each press of the pre-skill button.
        if(SystemSetting.PreSkillOpen)
        {
            mOpenPreSkillSprite.gameObject.SetActive(true);
        }
        else
        {
            mOpenPreSkillSprite.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Binds every handler again on each show; OnHide removes the same set, so handlers do not pile
    /// up when the panel is shown several times.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();

        if (m_PingToggle != null) {
            m_PingToggle.gameObject.SetActive(true);
        }

        SetToggleDelegate();// 设置界面toggle
        SetSilderDelegate();// 设置界面silder
        AddSystemEventCallBack();
        
        if (giftWindwon != null){
            giftWindwon.SetActive(false);
        }

        // 卡死
        CustomSystem.RegistCustomCallback(22, on_stuck_callback);

        // 加速开关
        CEventSystem.GetInstance().AddEvent(ClientEventType.UdpOpen, UdpOpenCallback);
        CEventSystem.GetInstance().AddEvent(ClientEventType.UdpClosed, UdpClosedCallback);

        // Runs last, after every visibility decision, so the count reflects the buttons actually
        // shown.
        SortBtns();
    }

    /// <summary>
    /// 对当前按钮列表进行排序
    /// </summary>
    private void SortBtns(){
        // Despite the name, nothing is reordered: it counts the listed buttons whose activeSelf is
        // true and enables scrolling only when there are more than eight. For example, nine active
        // buttons make the panel scroll, while eight leave it fixed.
        if( ListBtns == null || ListBtns.Count <=0 ){
            return;
        }

        int iNum = 0;
        for (int i = 0; i < ListBtns.Count; i++)
        {
            if( ListBtns[i].gameObject.activeSelf ){
                iNum++;
            }
        }
        if( iNum > 8 ){
            mobjSlider.enabled = true;
        }
        else{
            mobjSlider.enabled = false;
        }
    }

    /// <summary>
    /// Undoes what OnShow registered and empties the three key grids.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();

        bIsSetKeyPanel = false;
        mMenuGrid.ClearCustomGrid();
        mMoveGird.ClearCustomGrid();
        mSkillGrid.ClearCustomGrid();

        mPlayer = null;
        RemoveSystemEventCallBack();
        RemoveToggleDelegate();// 移除设置界面 toggle
        RemoveSilderDelegate();//移除silder
        // Destroying the timer here means TimeUpDate is not called while the panel is hidden.
        TimerManager.DestroyTimer("CanStuck");
        // 卡死
        CustomSystem.UnRegistCustomCallback(22, on_stuck_callback);

        // 加速开关
        CEventSystem.GetInstance().RemoveEvent((int)ClientEventType.UdpOpen, UdpOpenCallback);
        CEventSystem.GetInstance().RemoveEvent((int)ClientEventType.UdpClosed, UdpClosedCallback);
    }

    /// <summary>
    /// 加速开关开
    /// </summary>
    /// <param name="args"></param>
    private void UdpOpenCallback(params object[] args)
    {
        // Reads the actual UDP state instead of assuming it is now on, so the checkmark always
        // matches SocketRevMsgHandle.
        m_UdpSpeedSprite.enabled = SocketRevMsgHandle.UdpSpeedUpState;
    }

    /// <summary>
    /// 加速开关关
    /// </summary>
    /// <param name="args"></param>
    private void UdpClosedCallback(params object[] args)
    {
        // Same as UdpOpenCallback: the checkmark follows the current state rather than the event
        // type.
        m_UdpSpeedSprite.enabled = SocketRevMsgHandle.UdpSpeedUpState;
    }

    /// <summary>
    /// Compares the sender with each stored button in turn; the first match decides the action.
    /// </summary>
    public override void OnClick(GameObject sender, System.Object param)
    {
        /****UI界面关闭****/
        if (sender == m_closedBtn.gameObject)
        {
            // With no key data the method returns here and the panel stays open.
            if (KeyDataManager.mKeysData == null)
            {
                return;
            }

            // Restores each key from PlayerPrefs under the dictionary key's string, the same name
            // SaveSeting writes. Entries never saved keep their current code, so unsaved edits
            // made since the last save are dropped on close.
            List<int> KeysList = new List<int>(KeyDataManager.mKeysData.Keys);
            for (int index = 0; index < KeysList.Count; ++index)
            {
                if (KeyDataManager.mKeysData.ContainsKey(KeysList[index]))
                {

                    if (PlayerPrefs.HasKey(KeysList[index].ToString()) && KeyDataManager.mKeysData[KeysList[index]] != null)
                    {
                        KeyDataManager.mKeysData[KeysList[index]].Key = (KeyCode)(PlayerPrefs.GetInt(KeysList[index].ToString())); ;
                    }
                }
            }

            Hiding();
            
        } // 卡死 （回复角色良好状态）
        else if (sender == m_stuckBtn.gameObject)
        {
            // Sends the escape-lock request; the button is disabled only later, when
            // on_stuck_callback receives a custom message 22 reporting use.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ESCAPE_LOCK);
        } // 帮助
        else if (sender == m_helpBtn.gameObject)
        {
            // Sends the fixed command text as a wide string with the GMCC custom header.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GMCC_MSG, 0, WideString.ToWideString("#EXTE#regard"));
        }  // 兑换码
        else if (sender == m_giftBtn.gameObject)
        {
            
            GUIManager.ShowView<SelectLanguagePanel>();
        }   // 公告
        else if (sender == m_noticeBtn.gameObject)
        {
            LoginStage.GoBackLogin();
        }
        else if (sender == playerInfoBtn.gameObject)
        {
            SnailPluginsUtils.getInstance.U3DshowUserCenter();
        }
        else if (sender == giftClosedBtn.gameObject)
        {
            giftWindwon.SetActive(false);
        } // 角色返回
        else if (sender == m_roleBtn.gameObject)
        {
            Instance.Get<Game>().ReChooseRole();
        }   
        // 加速
        else if (sender == m_UdpSpeedBtn.gameObject)
        {
            // Chooses open or close from the current state; the checkmark is not changed here but
            // by the UdpOpen and UdpClosed event callbacks.
            if (!SocketRevMsgHandle.UdpSpeedUpState)
            {
                
                Instance.Get<Game>().UdpOpen();
            }
            else
            {
                Instance.Get<Game>().UdpClose();
            }
        }  // 系统设置与快捷键设置切换
        else if (sender == mSwitchBtn.gameObject)  
        {
            // Flips the shared flag and shows exactly one of the two panels to match it.
            bIsSetKeyPanel = !bIsSetKeyPanel;

            if (!bIsSetKeyPanel)
            {
                mSysSeting.SetActive(true);
                mKeySeting.SetActive(false);
            }
            else
            {
                mSysSeting.SetActive(false);
                mKeySeting.SetActive(true);
            }
        }
        else if (sender == mSaveBtn.gameObject)
        {
            // Persists the key codes before destroying the view, so the reload on the close path
            // is not needed here.
            SaveSeting();
            GUIManager.DestroyView<SystemSettingPanel>();

        }
        else if (sender == mDefaultBtn.gameObject)
        {
            // KeyDataManager.Init receives ShowKeyValue as its callback; SaveSeting then writes
            // whatever mKeysData holds to PlayerPrefs.
            KeyDataManager.Init(ShowKeyValue);
            SaveSeting();
        }// 切换账号
        else if(sender == m_swichaccountBtn.gameObject)
        {
            SwichAccount();
        }
        else if (sender == mQRCodeBtn.gameObject)
        {
            ShowQRCode();
        }
        else if (sender == mOpenPreSkillBtn.gameObject)
        {
            // Flips the stored pre-skill flag and refreshes the checkmark right away.
            if(SystemSetting.PreSkillOpen)
            {
                SystemSetting.PreSkillOpen = false;
                SetPreSkillSp();
            }
            else
            {
                SystemSetting.PreSkillOpen = true;
                SetPreSkillSp();
            }
        } // 游戏资料网站宣传
        else if( sender == m_btnGameInfo.gameObject){
            VisitGameInfoWebSite();
        }
    }
     
    /// <summary>
    /// 访问游戏资料网站
    /// </summary>
    void VisitGameInfoWebSite(){
        // Does nothing unless both Config.GameInfoURL and Config.GameInfoRect are non-empty and
        // the rect has at least four '|'-separated fields. Each of the first four fields is parsed
        // as a float with 0 as fallback and passed after the URL; extra fields are ignored. For
        // example "10|20|300|400" passes 10, 20, 300 and 400, and "10|x|300|400" passes 10, 0, 300
        // and 400.
        LogSystem.LogWarning("SystemSettingPanel::VisitGameInfoWebSite()");
        if( !string.IsNullOrEmpty(Config.GameInfoURL) 
            && !string.IsNullOrEmpty(Config.GameInfoRect) ){
            LogSystem.LogWarning("SystemSettingPanel::VisitGameInfoWebSite() GameInfoURL != null");
            string[] szList = Config.GameInfoRect.Split('|');
            if( szList.Length >=4){
                LogSystem.LogWarning("SystemSettingPanel::VisitGameInfoWebSite() ShoWebPage()");
                SnailPluginsUtils.getInstance.ShoWebPage( 
                    Config.GameInfoURL,
                    UtilTools.FloatParse(szList[0],0)
                    ,UtilTools.FloatParse(szList[1],0)
                    ,UtilTools.FloatParse(szList[2],0)
                    ,UtilTools.FloatParse(szList[3],0)
                );
            }
        }
    }

    /// <summary>
    /// Starts the QR scanner with OnQrCodeResult as its result callback.
    /// </summary>
    public void ShowQRCode()
    {
        SnailPluginsUtils.getInstance.U3DStartQRCode(OnQrCodeResult);
    }

    /// <summary>
    /// Forwards the scanned string unchanged in a QR_LOGIN custom message.
    /// </summary>
    private void OnQrCodeResult(string value)
    {
        LogSystem.LogWarning("OnQrCodeResult : ", value);

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QR_LOGIN, value);
    }

    /// <summary>
    /// Passes Game.AnySdkGoBackLogin to AnySdkHas as its callback.
    /// </summary>
    public void SwichAccount()
    {
        LogSystem.Log("SwichAccount");
        SnailPluginsUtils.getInstance.AnySdkHas(Instance.Get<Game>().AnySdkGoBackLogin);
    }

    /// <summary>
    /// Drops widget and player references so the view holds nothing after destruction; ListBtns
    /// becomes null, which SortBtns checks before use.
    /// </summary>
    public override void OnDestroy()
    {
        mPlayer = null;

        // 系统设置界面
        m_closedBtn = null;

        // 系统设置界面
        m_musicToggle = null;      // 音乐toggle
        m_musicPer = null;         // 音乐百分比
        m_musicSlider = null;      // 音乐滑动

        m_soundToggle = null;      // 音效toggle
        m_soundPer = null;         // 音效百分比
        m_soundSlider = null;      // 音效滑动

        m_voiceToggle = null;      // 声音toggle

        m_PingToggle = null;       // 心跳开关

        m_imageHighToggle = null;       // 极高画质
        m_imageMiddleToggle = null;     // 高画质
        m_imageLowToggle = null;        // 中画质
        m_imageSuperLowToggle = null;   // 低画质

        m_screenCount = null;      // 屏幕上限
        m_screenSlider = null;     // 屏幕上限滑动条

        m_roleBtn = null;          // 角色
        m_stuckBtn = null;         // 卡死
        m_helpBtn = null;          // 帮助
        m_giftBtn = null;          // 兑换
        giftWindwon = null;        // 兑换界面
        giftClosedBtn = null;      // 兑换界面关闭按钮
        giftBtn = null;            // 兑换按钮
        giftInput = null;          // 兑换码输入框
        weChatBtn = null;          // 微信分享
        m_noticeBtn = null;        // 公告

        mSwitchBtn = null;

        mSaveBtn = null;
        mDefaultBtn = null;

        mMoveGird = null;
        mSkillGrid = null;
        mMenuGrid = null;

        mSysSeting = null;
        mKeySeting = null;

        mLastItem = null;

        if (ListBtns != null && ListBtns.Count > 0)
        {
            ListBtns.Clear();
        }
        ListBtns = null;

        base.OnDestroy();
    }

    #endregion

    #region  设置界面相关数据
    /// <summary>
    /// For each audio toggle, first writes the stored on/off state into the toggle, then adds an
    /// onChange handler that writes the toggle back to SystemSetting and puts the stored volume on
    /// the slider when on, or sets it to 0 and disables it when off. The same slider setup then
    /// runs once outside the handler for the opening state. These handlers are added on every show,
    /// so RemoveToggleDelegate must clear them on hide.
    /// </summary>
    void SetToggleDelegate()
    {
        //(1)音乐 开关
        if (m_musicToggle != null)
        {
            m_musicToggle.value = SystemSetting.Music;
            m_musicToggle.onChange.Add(new EventDelegate(delegate()
            {
                SystemSetting.Music = m_musicToggle.value;

                if (SystemSetting.Music)
                {
                    m_musicSlider.Enable = true;
                    m_musicSlider.value = SystemSetting.MusicVoice;
                }
                else
                {
                    m_musicSlider.Enable = true;
                    m_musicSlider.value = 0.0f;
                    m_musicSlider.Enable = false;
                }
            }));
        }
        //设置进入时音乐音量
        if (SystemSetting.Music)
        {
            m_musicSlider.Enable = true;        
            m_musicSlider.value = SystemSetting.MusicVoice;
        }
        else
        {
            m_musicSlider.Enable = true;
            m_musicSlider.value = 0.0f;
            m_musicSlider.Enable = false;
        }


        //(2)音效 开关
        if (m_soundToggle != null)
        {
            m_soundToggle.value = SystemSetting.Sound;
            m_soundToggle.onChange.Add(new EventDelegate(delegate()
            {
                SystemSetting.Sound = m_soundToggle.value;
        
                if (SystemSetting.Sound)
                {
                    m_soundSlider.Enable = true;		
                    m_soundSlider.value = SystemSetting.SoundVoice;
                }
                else
                {
                    m_soundSlider.Enable = true;
                    m_soundSlider.value = 0.0f;
                    m_soundSlider.Enable = false;
                }
            }));
        }
        //设置进入时声音
        if (SystemSetting.Sound)
        {
            m_soundSlider.Enable = true;
            m_soundSlider.value = SystemSetting.SoundVoice;
            
        }
        else
        {
            m_soundSlider.Enable = true;
            m_soundSlider.value = 0.0f;
            m_soundSlider.Enable = false;
        }

        //(3)声音 开关
        if (m_voiceToggle != null)
        {
            m_voiceToggle.value = SystemSetting.Speak;
            m_voiceToggle.onChange.Add(new EventDelegate(delegate()
            {
                SystemSetting.Speak = m_voiceToggle.value;

                if (SystemSetting.Speak)
                {
                    m_voiceSlider.Enable = true;                  
                    m_voiceSlider.value = SystemSetting.SpeakVoice;
                }
                else
                {
                    m_voiceSlider.Enable = true;                    
                    m_voiceSlider.value = 0.0f;
                    m_voiceSlider.Enable = false;
                }
            }));
        }
        //设置进入时声音
        if (SystemSetting.Speak)
        {
            m_voiceSlider.Enable = true;
            m_voiceSlider.value = SystemSetting.SpeakVoice;
            
        }
        else
        {
            m_voiceSlider.Enable = true;
            m_voiceSlider.value = 0.0f;
            m_voiceSlider.Enable = false;
        }

        // (4) ping 系统
        if (m_PingToggle != null)
        {
            // Writes SystemSetting.BPing_battery_time into the heartbeat toggle and adds a handler
            // that copies later changes back.
            m_PingToggle.value = SystemSetting.BPing_battery_time;
            m_PingToggle.onChange.Add(new EventDelegate(delegate()
            {
                SystemSetting.BPing_battery_time = m_PingToggle.value;
            }));
        }

        // 加速开关按钮
        if (m_UdpSpeedBtn != null && m_UdpSpeedSprite != null)
        {
            m_UdpSpeedSprite.enabled = SocketRevMsgHandle.UdpSpeedUpState;
        }

        // 画质切换按钮
        // 极低画质切换
        if (m_imageSuperLowToggle != null)
        {
            // The handler acts only when its toggle turns on and ignores it turning off. It sets
            // the quality, then reads ScreenCount again and maps it to the slider, e.g. 40 gives
            // 0.8.
            m_imageSuperLowToggle.value = SystemSetting.ImageQuality == GameQuality.MIN;
            m_imageSuperLowToggle.onChange.Add(new EventDelegate(delegate()
            {
                if (m_imageSuperLowToggle.value)
                {
                    SystemSetting.ImageQuality = GameQuality.MIN;
                    m_screenSlider.value = SystemSetting.ScreenCount / 50.0f;
                }
            }));
        }
        // 低画质切换
        if (m_imageLowToggle != null)
        {
            m_imageLowToggle.value = SystemSetting.ImageQuality == GameQuality.LOW;
            m_imageLowToggle.onChange.Add(new EventDelegate(delegate()
            {
               
                if (m_imageLowToggle.value)
                {
                    SystemSetting.ImageQuality = GameQuality.LOW;
                    m_screenSlider.value = SystemSetting.ScreenCount / 50.0f;
                }
            }));
        }
        // 中画质切换
        if (m_imageMiddleToggle != null)
        {
            m_imageMiddleToggle.value = SystemSetting.ImageQuality == GameQuality.MIDDLE;
            m_imageMiddleToggle.onChange.Add(new EventDelegate(delegate()
            {
              
                if (m_imageMiddleToggle.value)
                {
                    SystemSetting.ImageQuality = GameQuality.MIDDLE;
                    m_screenSlider.value = SystemSetting.ScreenCount / 50.0f;
                }
            }));
        }
        // 极高画质切换
        if (m_imageHighToggle != null)
        {
            m_imageHighToggle.value = SystemSetting.ImageQuality == GameQuality.HIGH; 
            m_imageHighToggle.onChange.Add(new EventDelegate(delegate()
            {
                if (m_imageHighToggle.value)
                {
                    SystemSetting.ImageQuality = GameQuality.HIGH;
                    m_screenSlider.value = SystemSetting.ScreenCount / 50.0f;
                }
            }));
        }

    }
    /// <summary>
    /// Clear removes every onChange entry on each toggle, not only those added in
    /// SetToggleDelegate.
    /// </summary>
    void RemoveToggleDelegate()
    {

        //音乐开关
        if (m_musicToggle != null)
        {
            m_musicToggle.onChange.Clear();          
        }

        if (m_soundToggle != null)
        {
            m_soundToggle.onChange.Clear();
        }

        if (m_voiceToggle != null)
        {
            m_voiceToggle.onChange.Clear();
        }

        if ( m_PingToggle != null )
        {
            m_PingToggle.onChange.Clear();
        }

        if (m_imageSuperLowToggle != null)
        {
            m_imageSuperLowToggle.onChange.Clear();
        }

        if (m_imageLowToggle != null)
        {
            m_imageLowToggle.onChange.Clear();
        }

        if (m_imageMiddleToggle != null)
        {
            m_imageMiddleToggle.onChange.Clear();
        }

        if (m_imageHighToggle != null)
        {
            m_imageHighToggle.onChange.Clear();
        }

    }


    /// <summary>
    /// Starts each slider at its stored value and sets onDragFinished, replacing any earlier
    /// handler. The player-count slider maps the count through division by 50, so a count of 30
    /// gives 0.6.
    /// </summary>
    void SetSilderDelegate()
    {
        // 音乐  音效 声音滑动条
        // 音乐滑动条
        if (m_musicSlider != null)
        {
            m_musicSlider.value = SystemSetting.MusicVoice;
            m_musicSlider.onDragFinished = onDragFinishedMus;
        }
        

        // 音效滑动条
        if (m_soundSlider != null)
        {
            m_soundSlider.value = SystemSetting.SoundVoice;
            m_soundSlider.onDragFinished = onDragFinishedSou;
        }

        // 声音滑动条
        if (m_voiceSlider != null)
        {
            m_voiceSlider.value = SystemSetting.SpeakVoice;
            m_voiceSlider.onDragFinished = onDragFinishedSpeak;
        }

        //人物数量滑动条
        if (m_screenSlider != null)
        {
            m_screenSlider.value = SystemSetting.ScreenCount / 50.0f;
            m_screenSlider.onDragFinished = onDragFinishedSce;
        }

    }

    /// <summary>
    /// Takes the volume from the percentage label, not the slider: "75" stores 0.75, and text that
    /// does not parse stores 0.
    /// </summary>
    void onDragFinishedMus()
    {
        float curVol = UtilTools.FloatParse(m_musicPer.text, 0);
        SystemSetting.MusicVoice = curVol / 100f;
    }

    /// <summary>
    /// Same conversion as onDragFinishedMus for the sound volume: label text divided by 100, 0 if
    /// unparsable.
    /// </summary>
    void onDragFinishedSou()
    {
        float curVol = UtilTools.FloatParse(m_soundPer.text, 0);
        SystemSetting.SoundVoice = curVol / 100f;
    }

    /// <summary>
    /// Same conversion for the speech volume: label text divided by 100, 0 if unparsable.
    /// </summary>
    void onDragFinishedSpeak()
    {
        float curVol = UtilTools.FloatParse(m_voicePer.text, 0);
        SystemSetting.SpeakVoice = curVol / 100f;
    }

    /// <summary>
    /// Parses the label as an integer; text that does not parse sets the count to 10.
    /// </summary>
    void onDragFinishedSce()
    {
        SystemSetting.ScreenCount = UtilTools.IntParse(m_screenCount.text, 10);
    }

    /// <summary>
    /// Sets onDragFinished to null on the music, sound and player-count sliders.
    /// </summary>
    void RemoveSilderDelegate()
    {
        if (m_musicSlider != null)
        {
            m_musicSlider.onDragFinished = null;
        }
        if (m_soundSlider != null)
        {
            m_soundSlider.onDragFinished = null;
        }            

        if (m_screenSlider != null)
        {
            m_screenSlider.onDragFinished = null;
        }            
    }

    /// <summary>
    /// Registered on each show and removed by RemoveSystemEventCallBack on hide, so every change is
    /// delivered once.
    /// </summary>
    void AddSystemEventCallBack()
    {
        SystemSetting.musicCallback.AppendCalls(on_music_event);
        SystemSetting.musicVoiceCallback.AppendCalls(on_musicVoice_event);
        SystemSetting.soundCallback.AppendCalls(on_sound_event);
        SystemSetting.soundVoiceCallback.AppendCalls(on_soundVoice_event);
        SystemSetting.screenCountCallback.AppendCalls(on_screencount_event);
    }

    void RemoveSystemEventCallBack()
    {
        SystemSetting.musicCallback.RemoveCalls(on_music_event);
        SystemSetting.musicVoiceCallback.RemoveCalls(on_musicVoice_event);
        SystemSetting.soundCallback.RemoveCalls(on_sound_event);
        SystemSetting.soundVoiceCallback.RemoveCalls(on_soundVoice_event);
        SystemSetting.screenCountCallback.RemoveCalls(on_screencount_event);
    }

    /// <summary>
    /// Expects exactly one boolean argument and ignores calls with any other count. Off sets the
    /// music slider to 0 and disables it; on enables it and restores the stored volume.
    /// </summary>
    void on_music_event(params object[] args)
    {
        if (args == null || args.Length != 1)
            return;

        bool on = (bool)args[0];

        if (!on)
        {
            m_musicSlider.value = 0f;
            m_musicSlider.Enable = false;
        }
        else
        {
            m_musicSlider.Enable = true;
            m_musicSlider.value = SystemSetting.MusicVoice;           
        }
    }

    /// <summary>
    /// Returns when music is off or the argument count is not one; nothing else happens after these
    /// checks.
    /// </summary>
    void on_musicVoice_event(params object[] args)
    {
        if (!SystemSetting.Music)
            return;
        if (args == null || args.Length != 1)
            return;
    }

    /// <summary>
    /// Mirrors on_music_event for the sound slider and SystemSetting.SoundVoice.
    /// </summary>
    void on_sound_event(params object[] args)
    {
        if (args == null || args.Length != 1)
            return;

        bool on = (bool)args[0];
        if (!on)
        {
            m_soundSlider.value = 0f;
            m_soundSlider.Enable = false;
        }
        else
        {
            m_soundSlider.Enable = true;
            m_soundSlider.value = SystemSetting.SoundVoice;       

        }
    }

    void on_soundVoice_event(params object[] args)
    {
    }

    /// <summary>
    /// Expects a single int: sends it to the server as the visible player count and also sets
    /// GameScene.maxDynaUnit locally.
    /// </summary>
    void on_screencount_event(params object[] args)
    {
        if (args == null || args.Length != 1)
            return;

        int count = (int)args[0];
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SET_VISUAL_PLAYERS, count);
        GameScene.maxDynaUnit = count;
    }

    //卡死回调函数
    private float stuck_cool_timer = -1;
    

    /// <summary>
    /// Timer callback receiving the remaining count; once it reaches zero or below, it sets
    /// CanStuck back to true and turns the stuck button and its collider on again, so clicks reach
    /// the button.
    /// </summary>
    private void TimeUpDate(int count, params object[] args)
    {
        if (count <= 0)
        {
            CanStuck = true;
            if (m_stuckBtn != null)
            {
                m_stuckBtn.enabled = true;
                m_stuckBtn.GetComponent<Collider>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Reads the int at index 2 of the message; a value of 1 starts the cooldown through CanStuck
    /// and disables both the button and its collider, so it cannot be clicked until TimeUpDate runs
    /// out.
    /// </summary>
    void on_stuck_callback(VarList args)
    {
        int index = 2;
        bool isUse = (args.GetInt(index++) == 1);
        if (isUse)
        {
            CanStuck = false;
            m_stuckBtn.enabled = false;
            m_stuckBtn.GetComponent<Collider>().enabled = false;
        }
    }

    #endregion

    #region 角色卡死 和 帮助

    /// <summary>
    /// Called with the SystemText view; takes a PromptType from the pool, fills it with the
    /// "Setting001" text in the FAILED style with top set to false, and adds it to that view. A
    /// null or different view is ignored.
    /// </summary>
    void OnCallSystemTextOpenHelpWindown(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        SystemText panel = view as SystemText;
        if (panel != null)
        {
            PromptType promt = PoolManager.PopObject<PromptType>(PromptEvent.SystemEvent);
            promt.top = false;//显示位置
            promt.content = TextManager.GetString("Setting001");
            promt.style = PromptType.Style.FAILED;
            panel.AddText(promt);
        }
    }

    /// <summary>
    /// 打开帮助弹窗
    /// </summary>
    void OpenHelpWindwon()
    {
        // Shows SystemText first when it is not open, so the call below always finds a view to act
        // on.
        if (GUIManager.HasView<SystemText>() == false)
        {
            GUIManager.ShowView<SystemText>();
        }

        GUIManager.CallViewFunc<SystemText>(OnCallSystemTextOpenHelpWindown);
    }

    #endregion

    #region 打开兑换码 和 公告窗口

    /// <summary>
    /// Shows the exchange window and clears the input's default text each time it opens.
    /// </summary>
    void OpenGiftWindwon()
    {
        if (giftWindwon != null)
        {
            giftWindwon.SetActive(true);
            if (giftInput != null)
            {
                giftInput.defaultText = string.Empty;
            }
        }
    }

    void OpenNoticeWindow()
    {
        // Opens the notice panel only when it is not already shown, so repeated calls do not stack
        // views.
        if (GUIManager.HasView<GameNoticPanel>() == false)
        {
            GUIManager.ShowView<GameNoticPanel>();
        }
    }

    #endregion

    #region 设置界面
    /// <summary>
    /// Clears all three grids before adding the move, skill and menu key lists, so repeated calls
    /// replace the items rather than append them.
    /// </summary>
    void ShowKeyValue()
    {
        mMoveGird.ClearCustomGrid();
        mSkillGrid.ClearCustomGrid();
        mMenuGrid.ClearCustomGrid();
        mMoveGird.AddCustomDataList(KeyDataManager.mMoveKeyList);
        mSkillGrid.AddCustomDataList(KeyDataManager.mSkillKeyList);
        mMenuGrid.AddCustomDataList(KeyDataManager.mMenuKeyList);
    }
    //格子更新
    void UpdateItem(UIGridItem item)
    {
        // Item scripts are used by slot: 0 background sprite, 1 key label, 2 action-name label, 3
        // selection sprite. A key of None shows an empty label; any other key shows the UI string
        // looked up by the KeyCode's enum name, such as "W" for KeyCode.W. Every redraw resets the
        // item to its unselected look.
        if (item == null)
            return;
        KeyData KeyData = item.oData as KeyData;
        if (KeyData == null)
            return;

        UISprite BgSprite = item.mScripts[0] as UISprite;//背景图
        UILabel KeyCodeTip = item.mScripts[1] as UILabel;//按键
        UILabel KeyNameTip = item.mScripts[2] as UILabel;//动作名称
        UISprite SelectSprite = item.mScripts[3] as UISprite;//点击状态

        if (KeyCodeTip != null)
        {
            if (KeyData.Key == KeyCode.None)
            {
                KeyCodeTip.text = string.Empty;
            }
            else
            {
                KeyCodeTip.text = TextManager.GetUIString(KeyData.Key.ToString());
            }
        }

        if (KeyNameTip != null)
        {
            KeyNameTip.text = KeyData.KeyName;
        }
        if (BgSprite != null)
        {
            BgSprite.gameObject.SetActive(true);
        }
        if (SelectSprite != null)
        {
            SelectSprite.gameObject.SetActive(false);
        }
    }
    //按钮选取
    void ItemOnClick(UIGridItem item, GameObject subItem)
    {
        // Restores the previous item's background and hides its selection sprite before anything
        // else, so at most one item looks selected. The new item then shows its selection sprite
        // in place of its background and is remembered for the next click.
        bIsSetKey = true;
        if (mLastItem != null)
        {
            UISprite BgSprite = mLastItem.mScripts[0] as UISprite;
            UISprite selectSprite = mLastItem.mScripts[3] as UISprite;
            if (BgSprite != null)
            {
                BgSprite.gameObject.SetActive(true);
            }
            if (selectSprite != null)
            {
                selectSprite.gameObject.SetActive(false);
            }
        }

        if (item == null)
        {
            return;
        }

        KeyData temp = item.oData as KeyData;
        if (temp == null)
            return;

        mLastSet = temp.Key;

        UISprite bg = item.mScripts[0] as UISprite;
        UISprite select = item.mScripts[3] as UISprite;
        if (bg != null)
        {
            bg.gameObject.SetActive(false);
        }
        if (select != null)
        {
            select.gameObject.SetActive(true);
        }


        mLastItem = item;
    }

    /// <summary>
    /// Writes each non-null entry's key code as an int under its dictionary key as a string; for
    /// example, entry 3 bound to Space is stored under "3". The close button reads back the same
    /// names.
    /// </summary>
    void SaveSeting()
    {
        if (KeyDataManager.mKeysData == null)
            return;

        foreach (KeyValuePair<int, KeyData> keyon in KeyDataManager.mKeysData)
        {
            if (keyon.Value != null)
            {
                PlayerPrefs.SetInt(keyon.Key.ToString(), (int)(keyon.Value.Key));
            }
            PlayerPrefs.Save();
        }
    }

    #endregion

}
