/*
 * Shows the newest chat messages (at most MAXCOUNT, which is 2) in a small fading strip on the
 * main view, and also runs a hold-to-talk voice button with a room-choice submenu and per-room
 * auto-play checkboxes. Incoming messages pass through AddAllChatInfoToChatItem, which gates them
 * by scene, by a shown Speaker line and by a short time throttle. AddChatInfo then keeps a
 * two-entry queue, records the message in a static history and binds each entry to a pooled
 * MainChatItem before stacking the rows and shifting the grid. OnShow replays the static history
 * through frame-delayed triggers. Voice input runs OnPress → repeating timer → OnPressVoice →
 * OnSpeechPress, with OnDrag switching the cancel state and OnClick handling short taps.
 */
using ZenvaLor.Interface;
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;


public class ChatContainer : MainViewContainer
{
    private const string GotyeYuYing = "yuyin-up";
    private const string GotyeYuYingZhong = "yuyinzhong-up";
    /// <summary>
    /// Bounds three things at once: the number of item clones made in OnStart, the live queue in
    /// AddChatInfo and the static history. With 2, the third message pushes out the oldest.
    /// </summary>
    private const int MAXCOUNT = 2;
    private const int MAXHORNINFOCOUNT = 2;

    private UIScrollView mScrollView;
    private ChatGrid mgrid;
    private UISprite m_picAnimation;
    private GameObject chatBtn;
    private GameObject redpoint;
    private TweenAlpha tween;
    /// <summary>
    /// Kept parallel to mMainChatData: item i always displays data entry i, so the newest message
    /// lands in the last active item.
    /// </summary>
    private List<MainChatItem> mMainChatItem = new List<MainChatItem>();
    private List<ChatInfo> mMainChatData = new List<ChatInfo>();
    private GameObject m_blackbg;
    private UISprite mHornBgAnimationParent;
    private UISprite mHornBgAnimation;

    /// <summary>
    /// Minimum gap in seconds between accepted messages, measured with Time.realtimeSinceStartup
    /// against mLastTime. A message arriving sooner is dropped, not queued.
    /// </summary>
    private float DELAYTIME = 0.1f;
    /// <summary>
    /// Vertical gap added under each active item's label height when AddChatInfo stacks the rows.
    /// </summary>
    private int offsetJG = 30;
    /// <summary>
    /// Stack height threshold. Above it, AddChatInfo raises the grid by the excess so the newest
    /// row stays in view.
    /// </summary>
    private int maxHeight = 100;

    public ChatContainer( GameObject go )
        : base(go, true, true, true)
    {
    }

    /// <summary>
    /// Static, so it outlives any single container. A container built later can replay the last
    /// messages in OnShow. AddHistroyInfoToCache trims it to MAXCOUNT and ClearHistoryInfoCache
    /// empties it.
    /// </summary>
    private static List<ChatInfo> s_ListHistoryInfo = new List<ChatInfo>();//静态保存聊天信息。

    /// <summary>
    /// Tears down in this order: destroys the cloned item objects, drops UI references, unregisters
    /// the voice-login listener and stops the press timer, then calls the base teardown.
    /// </summary>
    public override void OnDestroy()
    {
        for (int i = 0; i < mMainChatItem.Count; ++i)
            UnityEngine.Object.Destroy(mMainChatItem[i].gameObject);

        mMainChatItem.Clear();
        // After this, the null check in AddAllChatInfoToChatItem makes any later incoming message
        // return early instead of touching destroyed items.
        mMainChatItem = null;

        mScrollView = null;
        mgrid = null;
        m_picAnimation = null;
        chatBtn = null;
        tween = null;

        msprGotye = null;
        mTeamRoom = null;
        mWorldRoom = null;
        mCountryRoom = null;
        mFactionRoom = null;
        mRecordVoiceIng = null;

        // Must pass the same handler that OnStart registered, or the event system keeps calling
        // into this destroyed container.
        CEventSystem.GetInstance().RemoveEvent((int)ClientEventType.IMSnailVoiceLogin, SetSnailMainAudio);

        // The repeating press timer would otherwise keep invoking OnPressVoice after the view is
        // gone.
        if (TimerManager.IsHaveTimer(pressRepeatName))
        {
            TimerManager.DestroyTimer(pressRepeatName);

        }
        base.OnDestroy();
    }

    /// <summary>
    /// Builds the item pool and grid, caches child widgets, hooks voice events and room clicks, and
    /// fills the auto-play button map. It ends by deciding visibility for cross-server and
    /// one-on-one scenes.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();

        // The template row gets MainChatItem before it is registered with PoolManager and cloned,
        // so every clone carries the component and its Awake lookups.
        GameObject go = GetChild("ScrollView/Grid/ChatItem");
        go.AddComponent<MainChatItem>();
        PoolManager.CreatePrefabPools(1011, go, true);

        this.mScrollView = this.GetChild<UIScrollView>("ScrollView");
        GameObject goGrid = GetChild("ScrollView/Grid");
        // The grid is vertical, unsorted and hides inactive children. AddChatInfo still sets each
        // row's localPosition itself, so these cell sizes do not decide the final layout there.
        mgrid = goGrid.AddComponent<ChatGrid>();
        mgrid.arrangement = ChatGrid.Arrangement.Vertical;
        mgrid.cellWidth = 200;
        mgrid.cellHeight = 75;
        mgrid.animateSmoothly = false;
        mgrid.sorted = false;
        mgrid.hideInactive = true;

        // Creates MAXCOUNT hidden clones under the grid. A clone without MainChatItem is not
        // added, so the list can hold fewer than MAXCOUNT, which is why AddChatInfo guards its
        // indexes against mMainChatItem.Count.
        for ( int i = 0; i < MAXCOUNT; ++i )
        {
            GameObject newGo = CacheObjects.Instantiate(go.gameObject) as GameObject;
            if( newGo != null )
            {
                newGo.gameObject.SetActive( false );
                newGo.gameObject.transform.parent = mgrid.transform;
                newGo.gameObject.transform.localScale = Vector3.one;
                newGo.gameObject.transform.localPosition = Vector3.zero;
                MainChatItem chatItem = newGo.transform.GetComponent<MainChatItem>();
                if( chatItem != null )
                    mMainChatItem.Add( chatItem );
            }
        }

        // The alpha tween on the scroll view fades the strip in when a message arrives and out
        // when OnChatContainerTimer or OnDestroyHornMsg reverses it.
        this.tween = this.GetChild<TweenAlpha>("ScrollView");
        this.m_blackbg = GetChild("blackbg");
        mHornBgAnimation = this.GetChild<UISprite>("HornMsgAnimationBg");
        mHornBgAnimation.gameObject.SetActive(false);

        this.m_picAnimation = this.GetChild<UISprite>("Background");
        this.chatBtn = GetChild("chatbutton");
        this.redpoint = GetChild("redpoint");
        // Takes the current red-point state once. Later changes arrive through
        // OnRegistGuildItemRedPoint after OnRoleEnter registers it.
        this.redpoint.SetActive(MainViewRedPointManager.GetRedPoint((int)RedType.ChatGuildItem));

        this.msprGotye = this.GetChild<UISprite>("BtnGotye");
        this.spRoomAudio = this.GetChild<UISprite>("BtnGotye/ShowRoomType");
        this.mChildSnailAudio = this.GetChild("ChildSnailAudio");
        this.mBtnSnailAudio = this.GetChild<UISprite>("ChildSnailAudio/RoomBtnGroup");
        this.mWorldRoom = this.GetChild<UISprite>("ChildSnailAudio/RoomBtnGroup/WorldRoom");
        this.mCountryRoom = this.GetChild<UISprite>("ChildSnailAudio/RoomBtnGroup/CountryRoom");
        this.mFactionRoom = this.GetChild<UISprite>("ChildSnailAudio/RoomBtnGroup/FactionRoom");
        this.mTeamRoom = this.GetChild<UISprite>("ChildSnailAudio/RoomBtnGroup/TeamRoom");
        this.mRecordVoiceIng = GetChild("voiceBg");

        //监听事件
        CEventSystem.GetInstance().AddEvent(ClientEventType.IMSnailVoiceLogin,SetSnailMainAudio);
        // Shows the voice button only when the audio object allows it, and highlights the current
        // room, which is World unless myChatType was changed.
        if (LanvaVan.Instane.bShowMainAudioButton)
        {
            SetGoActive(msprGotye, true);
            ShowButtonUI(this.myChatType);
        }
        else
        {
            SetGoActive(msprGotye, false);
        }
        // The listener is added before the dispatch. The dispatch carries false and an empty state
        // code, so the recording tip starts hidden through ShowRecordingUI.
        CEventSystem.GetInstance().AddEvent(ClientEventType.IMShowSnailVoiceUI, ShowRecordingUI);
        CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMShowSnailVoiceUI, false, string.Empty);
        // Collapses the room submenu with a zero-duration reverse tween, so it starts closed
        // without a visible slide.
        ShowChildRoomType(false, true);
        // All four room sprites share one handler, and OnClickRoom tells them apart by comparing
        // the clicked object.
        UIEventListener.Get(mWorldRoom.gameObject).onClick = OnClickRoom;
        UIEventListener.Get(mCountryRoom.gameObject).onClick = OnClickRoom;
        UIEventListener.Get(mFactionRoom.gameObject).onClick = OnClickRoom;
        UIEventListener.Get(mTeamRoom.gameObject).onClick = OnClickRoom;
        // Maps each room's Background child to its chat type. IsClickAutoBtn and the checkbox code
        // look buttons up here. It is cleared first so the four Add calls start from an empty map.
        mAutoVoiceBtnDic.Clear();
        GameObject btnWord = GetChild("ChildSnailAudio/RoomBtnGroup/WorldRoom/Background");
        mAutoVoiceBtnDic.Add(btnWord, ChatDataManager.ChatType.World);
        btnWord = GetChild("ChildSnailAudio/RoomBtnGroup/CountryRoom/Background");
        mAutoVoiceBtnDic.Add(btnWord, ChatDataManager.ChatType.Country);
        btnWord = GetChild("ChildSnailAudio/RoomBtnGroup/FactionRoom/Background");
        mAutoVoiceBtnDic.Add(btnWord, ChatDataManager.ChatType.Faction);
        btnWord = GetChild("ChildSnailAudio/RoomBtnGroup/TeamRoom/Background");
        mAutoVoiceBtnDic.Add(btnWord, ChatDataManager.ChatType.Team);
        // In cross-server or one-on-one scenes, the strip stays visible only during a cross war.
        // Otherwise it is deactivated.
        if(GameSceneManager.IsCrossScene() || NationData.GetSceneMode() == SceneMode.OneOnOne)
        {
            if (!ActiveFunctionPrompt.bIsCrossWar)
            {
                Active = false;
                return;
            }
            else
            {
                Active = true;
            }
            
        }
    }

    /// <summary>
    /// Public entry for new messages. Each gate below returns without showing anything: a cross
    /// scene outside a cross war, torn-down state, a Speaker line on screen, or a message within
    /// DELAYTIME of the last one.
    /// </summary>
    public void AddAllChatInfoToChatItem(ChatInfo chatInfo)
    {
        if( GameSceneManager.IsCrossScene() )
        {
            if (ActiveFunctionPrompt.bIsCrossWar)
            {
                Active = true;
            }
            else
            {
                Active = false;
                return;
            }
        }
        // These are the references OnDestroy clears, so a message arriving after teardown stops
        // here.
        if( this.mMainChatItem == null || chatInfo == null || this.mMainChatData == null || this.m_blackbg == null )
        {
            return;
        }

        try
        {
            // While any item shows a Speaker message, every type except AllServerHorn is ignored.
            // That includes a new Speaker message. For example, with items [Speaker, World], an
            // incoming World message returns here and only an AllServerHorn message gets through.
            // The return inside the try leaves the method and skips AddChatInfo.
            if (chatInfo.type != ChatDataManager.ChatType.AllServerHorn)
            {
                if (this.mMainChatItem != null && this.mMainChatItem.Count > 0)
                {
                    for (int iLoop = 0; iLoop < this.mMainChatItem.Count; iLoop++)
                    {
                        MainChatItem chatItem = this.mMainChatItem[iLoop].GetComponent<MainChatItem>();
                        if (chatItem != null && chatItem.Data != null && chatItem.Data.type == ChatDataManager.ChatType.Speaker)
                        {
                            return;
                        }
                    }
                }
            }
        }
        catch ( Exception ex )
        {
            // An exception in the scan is only logged, and the message then goes on to the
            // throttle check as if no Speaker was shown.
            LogSystem.LogError("AddChildInfo:  " + ex.ToString());
        }
        // Throttle example: with mLastTime 10.00, a message at 10.05 gives 0.05, which is not
        // above 0.1, so it is dropped. One at 10.15 is shown.
        if ( Time.realtimeSinceStartup - this.mLastTime > DELAYTIME )
        {
            AddChatInfo(chatInfo);
        }
    }


    /// <summary>
    /// Shows one message. It fades the strip in, pushes the message into the fixed-size queue,
    /// rebinds every item, then stacks the active rows top-down and offsets the grid. isShowHistory
    /// marks replays from AddHistoryInfo.
    /// </summary>
    private void AddChatInfo(ChatInfo chatInfo , bool isShowHistory = false )
    {
        this.mScrollView.gameObject.SetActive(true);
        // Clears any Reset callback left by an earlier fade-out, so it does not fire when this
        // forward fade finishes.
        this.tween.onFinished.Clear();
        this.tween.PlayForward();

        // FIFO of MAXCOUNT entries. With two entries held, the oldest is removed before the new
        // one is added.
        if( this.mMainChatData.Count >= MAXCOUNT )
        {
            this.mMainChatData.RemoveAt(0);
        }

        // Replayed messages skip the cache. Re-adding them would duplicate or reorder the history
        // they came from.
        if(!isShowHistory)
        {
            AddHistroyInfoToCache(chatInfo);
        }

        mMainChatData.Add(chatInfo);
        m_blackbg.SetActive(true);
        // Setting Data makes MainChatItem rebuild its text, sizes and collider, so the label
        // heights read in the layout loop below are current.
        for (int i = 0; i < mMainChatData.Count; ++i)
        {
            if (i >= mMainChatItem.Count)
                continue;
            mMainChatItem[i].gameObject.SetActive(true);
            mMainChatItem[i].Data = mMainChatData[i];
        }

        // Hides items with no data. For example, with one message, item 1 is turned off and takes
        // no height.
        for (int i = mMainChatData.Count; i < MAXCOUNT; ++i)
        {
            if (i >= mMainChatItem.Count)
                continue;
            mMainChatItem[i].gameObject.SetActive(false);
        }

        // Stacking example: two active rows with label heights 40 and 60 give row 0 at y 0 and row
        // 1 at y -70 (40 + 30), for a total height of 160. Since 160 is at least 100, the grid y
        // becomes 69 + 60 = 129. A single 40-high row gives 70, so the grid stays at 69.
        int height = 0;

        Vector3 pos = Vector3.zero;

        for( int i = 0; i < mMainChatItem.Count; i++ )
        {
            MainChatItem chatItem = mMainChatItem[i];
            if( chatItem == null )
            {
                continue;
            }

            Transform trans = chatItem.transform;

            SymbolLabel label = chatItem.m_label;
            if( label == null )
            {
                continue;
            }

            // Inactive rows are skipped, so they add no height and keep their old position.
            if( !NGUITools.GetActive(trans.gameObject) )
            {
                continue;    
            }

            // Keeps each row's own depth and only changes x and y.
            float z = trans.localPosition.z;

            pos.x = 0;
            pos.y = -height;
            pos.z = z;

            Vector3 posJG = pos;

            height += label.height + offsetJG;
            trans.localPosition = posJG;
        }

        if( height < maxHeight )
        {
            pos.y = 69;
        }
        else
        {
            pos.y = 69 + ( height - maxHeight );
        }

        pos.x = 0;
        this.mgrid.transform.localPosition = pos;

        // Replays also update the timestamp, so a live message within DELAYTIME of a replayed one
        // is dropped by the throttle.
        this.mLastTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Shows the horn background and restarts its sprite animation. It does nothing if the
    /// background was never found.
    /// </summary>
    private void PlayHornBgAnimation()
    {
        if (this.mHornBgAnimation != null)
        {
            mHornBgAnimation.gameObject.SetActive(true);
            mHornBgAnimation.GetComponent<UISpriteAnimation>().Reset(1);
        }
    }

    /// <summary>
    /// Ends a horn message. It hides the horn background and fades the strip out, with Reset
    /// installed to clear the callback when the fade completes. OnHide stops the timer named after
    /// this step.
    /// </summary>
    private void OnDestroyHornMsg()
    {
        if (GameSceneManager.IsCrossScene())
        {
            Active = false;
            return;
        }
        if (this.tween == null)
        {
            return;
        }

        if (this.mHornBgAnimation != null)
        {
            mHornBgAnimation.gameObject.SetActive(false);
            this.tween.PlayReverse();
            this.tween.SetOnFinished(new EventDelegate(this.Reset));
        }
    }

    /// <summary>
    /// Fades the strip out. Reset is set as the finish callback, and the next AddChatInfo clears it
    /// again before fading in.
    /// </summary>
    private void OnChatContainerTimer()
    {
        if (GameSceneManager.IsCrossScene())
        {
            Active = false;
            return;
        }
        if( this.tween == null )
        {
            return;
        }

        this.tween.PlayReverse();
        this.tween.SetOnFinished(new EventDelegate(this.Reset));

    }

    /// <summary>
    /// Repositions the grid at once when it is ready. Otherwise it retries once 0.05 s later
    /// through a named delay timer that carries value along.
    /// </summary>
    private void SetBarValue(float value)
    {
        if (GameSceneManager.IsCrossScene())
        {
            if (ActiveFunctionPrompt.bIsCrossWar)
            {
                Active = true;
            }
            else
            {
                Active = false;
                return;
            }
        }
        if (mgrid.InitDone == false)
        {
            TimerManager.AddDelayTimer("DelayTimerChatGridContainer", (0.05f), OnDelayTimerChatGridContainer, value);
        }
        else
        {
            mgrid.Reposition();
        }
    }
    
    /// <summary>
    /// Repositions the grid only when args holds at least two elements. Fewer arguments return
    /// without touching the grid.
    /// </summary>
    private void OnDelayTimerChatGridContainer(params object[] args)
    {
        if (GameSceneManager.IsCrossScene())
        {
            if (ActiveFunctionPrompt.bIsCrossWar)
            {
                Active = true;
            }
            else
            {
                Active = false;
                return;
            }
        }
        if (args == null || args.Length <= 1)
            return;

        if (mgrid != null)
        {
            mgrid.Reposition();
        }
    }

    /// <summary>
    /// Used as the tween's finish callback. Clearing onFinished removes the callback itself, so it
    /// runs once per fade-out. OnHide also calls it directly.
    /// </summary>
    private void Reset()
    {
        if (GameSceneManager.IsCrossScene())
        {
            if (ActiveFunctionPrompt.bIsCrossWar)
            {
                Active = true;
            }
            else
            {
                Active = false;
                return;
            }
        }
        this.tween.onFinished.Clear();
    }

  
    /// <summary>
    /// OnRoleEnter runs first, so the scene gates and the hiding of the scroll view happen before
    /// the history replay fades it back in.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        base.OnShow(args);
        OnRoleEnter();
        AddHistoryInfo();
    }
      
    /// <summary>
    /// Schedules each cached message on a frame trigger (i + 1) * 5 frames later: entry 0 after 5
    /// frames, entry 1 after 10. This keeps their order and spacing, and the replays bypass the
    /// throttle.
    /// </summary>
    private void AddHistoryInfo()
    {
        if (s_ListHistoryInfo.Count > 0)
        {
            for (int i = 0; i < s_ListHistoryInfo.Count; ++i)
            {
                VarStore varStore = VarStore.CreateVarStore();
                varStore.PushParams(s_ListHistoryInfo[i]);
                AsyncTrigger trigger = AsyncTrigger.CreateFrameTrigger((i + 1) * 5, AddChatInfoTrigger, varStore);
            }
        }
    }

    /// <summary>
    /// Trigger callback for the replay. It reads the ChatInfo from the first parameter, shows it
    /// without re-caching, and then calls Collect on the store.
    /// </summary>
    public void AddChatInfoTrigger(VarStore args)
    {
        if( args == null || args.GetParamsCount() < 1 )
        {
            return;
        }
        this.AddChatInfo( (ChatInfo)args.GetParams(0), true );
        args.Collect();
    }

    /// <summary>
    /// Channel changes only re-run the scene check, which can hide the container but never shows
    /// it.
    /// </summary>
    private void GotyeChannelChange(params object[] args)
    {
        CheckGotyeActive();
    }

    private void GotyeTalkIng(params object[] args)
    {
        if (null == args)
            return;
    }

    /// <summary>
    /// Raises the role's property-change notification and re-checks visibility. With no role
    /// present, it only logs a warning.
    /// </summary>
    private void NationVoicePerChange(IGameSceneObj ISceneObj)
    {
        if (ObjectManager.mRole != null)
        {
            ObjectManager.mRole.OnObjectPropertyChange("NationVoicePer");
            CheckGotyeActive();
        }
        else
        {
            LogSystem.LogWarning("NationVoicePerChange:mRole is Null");
        }
    }

    /// <summary>
    /// Same flow as NationVoicePerChange, but for the guild permission property.
    /// </summary>
    private void GuildVoicePerChange(IGameSceneObj ISceneObj)
    {
        if (ObjectManager.mRole != null)
        {
            ObjectManager.mRole.OnObjectPropertyChange("GuildVoicePer");
            CheckGotyeActive();
        }
        else
        {
            LogSystem.LogWarning("GuildVoicePerChange:mRole is Null");
        }

    }

    #region

    /// <summary>
    /// Calls SetActive only when the state differs. A null component is ignored.
    /// </summary>
    private void SetGoActive( Component mono, bool active )
    {
        if( mono != null && mono.gameObject != null && mono.gameObject.activeSelf != active )
        {
            mono.gameObject.SetActive( active );
        }
    }

    private void SetSpriteName( UISprite spr, string name )
    {
        if( spr != null )
        {
            spr.spriteName = name;
        }
    }

    #endregion

    /// <summary>
    /// Decides where chat is shown on entering a scene. One-on-one hides it. A cross scene before
    /// the cross war ends, or a team cross-server match in TeamWork mode, hides it and opens
    /// CrossChatMainPanel instead. &amp;&amp; binds tighter than ||, so the two conditions are
    /// separate alternatives. Otherwise the strip is shown empty, with flash and scroll view off.
    /// </summary>
    public override void OnRoleEnter()
    {
        base.OnRoleEnter();
        if (NationData.GetSceneMode() == SceneMode.OneOnOne)
        {
            Active = false;
            return;
        }
        if (GameSceneManager.IsCrossScene() && !CVCWarManager.bIsCVCEnd
            || (CrossServerMatchManager.bIsTeamCrossServer && NationData.GetSceneMode() == SceneMode.TeamWork))
        {
            Active = false;
            if (GUIManager.HasView<CrossChatMainPanel>() == false)
            {
                GUIManager.ShowView<CrossChatMainPanel>();
            }
            return;
        }
        else
        {
            if (Active == false)
                Active = true;
        }

        m_picAnimation.gameObject.SetActive(false);
        mScrollView.gameObject.SetActive(false);
        // Registers for red-point changes. OnSceneExit unregisters it, except on cross scenes,
        // where it returns before that step.
        MainViewRedPointManager.RedPointRegist(OnRegistGuildItemRedPoint);
        // Plain assignment replaces whatever delegate the static joystick field held. OnSceneExit
        // removes this handler with -=.
        VCAnalogJoystickBase.mOnTouchleft = OnTouchLeftConter;
    }


    /// <summary>
    /// Touching the left stick area collapses the room submenu once it has fully opened.
    /// </summary>
    private void OnTouchLeftConter()
    {
        if (VCAnalogJoystickBase.mOnTouchleft != null && mIsShowChildren)
        {
            ShowChildRoomType(false);
        }
    }

    /// <summary>
    /// Cross scenes destroy the cross chat panel and stop there. Elsewhere it undoes what
    /// OnRoleEnter registered. OnHide also calls this.
    /// </summary>
    public override void OnSceneExit()
    {
        base.OnSceneExit();
        if (GameSceneManager.IsCrossScene())
        {
            Active = false;
            if (GUIManager.HasView<CrossChatMainPanel>() == true)
            {
                GUIManager.DestroyView<CrossChatMainPanel>();
            }
            return;
        }

        MainViewRedPointManager.RedPointUnRegist(OnRegistGuildItemRedPoint);
        if (VCAnalogJoystickBase.mOnTouchleft != null)
        {
            VCAnalogJoystickBase.mOnTouchleft -= OnTouchLeftConter;
        }
    }

    /// <summary>
    /// Expects exactly [RedType, bool]. Any other length is ignored, and only the ChatGuildItem key
    /// toggles this red point.
    /// </summary>
    private void OnRegistGuildItemRedPoint(params object[] args)
    {
        if (GameSceneManager.IsCrossScene())
        {
            Active = false;
            return;
        }
        if (null == args || 2 != args.Length)
        {
            return;
        }

        RedType key = (RedType)args[0];
        bool bShow = (bool)args[1];
        if (key == RedType.ChatGuildItem)
        {
            this.redpoint.SetActive(bShow);
        }
    }

    /// <summary>
    /// Only ever hides the container, in cross or one-on-one scenes. It has no path that shows it
    /// again.
    /// </summary>
    private void CheckGotyeActive()
    {
        if (GameSceneManager.IsCrossScene() || NationData.GetSceneMode() == SceneMode.OneOnOne)
        {
            Active = false;
            return;
        }
    }

    /// <summary>
    /// The flash sprite doubles as the pending-whisper marker. OnCallChat reads its active state
    /// before ShowChatPanel turns it off.
    /// </summary>
    public void SetFlashEnable( bool isShow )
    {
        if (GameSceneManager.IsCrossScene())
        {
            Active = false;
            return;
        }
        this.m_picAnimation.gameObject.SetActive( isShow );
    }

    /// <summary>
    /// Opens the full chat panel except in CrossGuild, CrossFight and ManorWar modes. If
    /// CallViewFunc runs OnCallChat at once, the callback still sees the flash state, because
    /// SetFlashEnable(false) comes afterward.
    /// </summary>
    private void ShowChatPanel()
    {

       if( GameSceneManager.mode == SceneMode.CrossGuild  || GameSceneManager.mode == SceneMode.CrossFight || GameSceneManager.mode == SceneMode.ManorWar )
        {
            return;
        }
        if( !GUIManager.HasView<ChatPanel>() )
        {
            GUIManager.ShowView<ChatPanel>();
        }
        GUIManager.CallViewFunc<ChatPanel>(OnCallChat);

        SetFlashEnable(false);
    }

    /// <summary>
    /// Passes the flash state to the panel's whisper icon only when ChatDataManager has no new
    /// whisper flag set.
    /// </summary>
    private void OnCallChat(IView view, params object[] args)
    {
        ChatPanel panel = view as ChatPanel;
        if (panel == null)
            return;

        if (!ChatDataManager.isHaveNewWhissperInfo)
            panel.SetWhisperIcon(this.m_picAnimation.gameObject.activeSelf);
    }

    #region MonoBehaviour 事件
    /// <summary>
    /// 监听按下
    /// </summary>
    /// <param name="objs">0，按下的游戏对象</param>
    private void OnPressVoice(params object[] objs)
    {
        // Hold detection, run on each tick of the repeat timer started in OnPress. startTime adds
        // up elapsed frame time. Below defindTime (0.2 s), mClickState stays true, so a release
        // counts as a tap. Past it, the timer is destroyed and, if still pressed, recording
        // starts, while mClickState goes false so OnClick will not toggle the submenu. At 60 fps,
        // about 13 ticks pass before recording begins.
        startTime += Time.deltaTime;

        if (objs != null)
        {
            if (startTime > defindTime)
            {
                if(TimerManager.IsHaveTimer(pressRepeatName))
                {
                    TimerManager.DestroyTimer(pressRepeatName);
                }
                if (mIsPress)
                {
                    // The pressed object is the timer parameter passed in OnPress. Recording
                    // starts only for the voice button and only while the submenu is closed.
                    GameObject goObj = objs[0] as GameObject;
                    if (msprGotye != null && goObj != null && goObj == msprGotye.gameObject && !getFightScene() && !mIsShowChildren)
                    {
                        OnSpeechPress(goObj, true);
                    }
                    mClickState = false;
                }
            }
            else
            {
                mClickState = true;
            }
        }
    }

    /// <summary>
    /// Every press or release resets mIsPress and startTime. A press on the voice button starts the
    /// hold timer if an audio platform exists, and otherwise shows a message and stops. Any other
    /// event stops the timer. After the cross-scene gate, a press elsewhere collapses the submenu,
    /// releasing the voice button ends recording, and pressing the black background opens the chat
    /// panel.
    /// </summary>
    public override void OnPress(GameObject go, bool bPress)
    {
        mIsPress = bPress;
        startTime = 0;
        if (bPress && msprGotye != null && go == msprGotye.gameObject)
        {
            if (LanvaVan.AudioPlatform)
            {
                if (TimerManager.IsHaveTimer(pressRepeatName))
                {
                    TimerManager.DestroyTimer(pressRepeatName);
                }
                // Interval 0 makes OnPressVoice repeat on the timer's shortest step, with the
                // pressed object as its argument.
                TimerManager.AddTimerRepeat(pressRepeatName, 0, OnPressVoice, go);
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice019"));
                return;
            }
        }
        else
        {
            if (TimerManager.IsHaveTimer(pressRepeatName))
            {
                TimerManager.DestroyTimer(pressRepeatName);
            }
        }

        if (GameSceneManager.IsCrossScene())
        {
            Active = false;
            return;
        }

        // Auto-play buttons sit inside the submenu and are excluded, so toggling them does not
        // close it.
        if (msprGotye != null && go != msprGotye.gameObject && !IsClickAutoBtn(go) && mIsShowChildren)
        {
            ShowChildRoomType(false);
        }

        // Release path: OnSpeechPress with false hides the tip and ends the recording, passing
        // isOutRane as the cancel flag.
        if (msprGotye != null && go == msprGotye.gameObject  && !bPress)
        {
            if (LanvaVan.AudioPlatform)
            {
                if (!getFightScene())
                {
                    OnSpeechPress(go, false);
                }
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice019"));
                return;
            }
        }
        
        if ( this.m_blackbg != null && go == this.m_blackbg.gameObject )
        {
            ShowChatPanel();
        }
    }

    /// <summary>
    /// Returns false without acting while ButtonCoolTimerManager reports the object still cooling
    /// down for defindTime. The chat button opens the panel. A short tap on the voice button
    /// toggles the room submenu. A room Background toggles its auto-play flag. True is returned
    /// only for the first two.
    /// </summary>
    public override bool OnClick( GameObject go )
    {
        if (!Instance.Get<ButtonCoolTimerManager>().Click(go,defindTime))
            return false;
        if (go != msprGotye.gameObject && !IsClickAutoBtn(go) && mIsShowChildren)
        {
            ShowChildRoomType(false);
        }

        if ( go == this.chatBtn )
        {
            ShowChatPanel();

            return true;
        }
        // mClickState is true only when the button was released before the hold threshold, so a
        // quick tap opens or closes rooms and a long hold records instead.
        if (mClickState && msprGotye != null && go == msprGotye.gameObject)
        {
            if (LanvaVan.AudioPlatform)
            {
                if (ChatDataManager.SayVoiceCondition(myChatType) && !getFightScene())
                {
                    if (!mIsShowChildren)
                    {
                        ShowChildRoomType(true);
                    }
                    else
                    {
                        ShowChildRoomType(false);
                    }
                }
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice019"));
            }
            // A tap also stops the hold timer, in case OnPressVoice has not destroyed it yet.
            if (TimerManager.IsHaveTimer(pressRepeatName))
            {
                TimerManager.DestroyTimer(pressRepeatName);
            }
            
            return true;
        }
        if (IsClickAutoBtn(go))
        {
            OnClickAudioAute(go);
        }
        return false;
    }

    /// <summary>
    /// While recording, the vertical drag deltas add up in inputMouse. Crossing
    /// SnailAudioTools.cancalY flips isOutRane and swaps the recording tip between the 003 and 004
    /// states. The flag checks mean each crossing updates the tip only once, and the final
    /// isOutRane is sent with the end-of-recording call.
    /// </summary>
    public override void OnDrag(GameObject sender, object param)
    {
        if (sender == msprGotye.gameObject)
        {
            if (LanvaVan.Instane.PlayAudioState == AudioMessageState.RECORDING)
            {
                inputMouse += ((Vector2)param).y;
                if (inputMouse <= SnailAudioTools.cancalY && isOutRane == true)
                {
                    isOutRane = false;
                    ShowRecordingUI(new object[] { true, ChatItem.voiceStateName_003 });
                }
                else if (inputMouse > SnailAudioTools.cancalY && isOutRane == false)
                {
                    isOutRane = true;
                    ShowRecordingUI(new object[] { true, ChatItem.voiceStateName_004 });
                }
            }
        }
    }

    /// <summary>
    /// Hiding runs the scene-exit teardown, clears the tween callback and stops both named fade
    /// timers, so neither fires while hidden.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        OnSceneExit();
        this.Reset();

        TimerManager.DestroyTimer("DestroyHornMsg");

        TimerManager.DestroyTimer("ChatContainerTimer");
    }

    #endregion
    #region  子菜单,快捷菜单

    /// <summary>
    /// Set only when the open tween finishes, so during the 1 s slide mIsShowChildren is still
    /// false and taps still treat the submenu as closed.
    /// </summary>
    private void OnFinishedMoveOut()
    {
        mIsShowChildren = true;
    }

    private void OnFinishedMoveIn()
    {
        mIsShowChildren = false;
    }

    /// <summary>
    /// Opening requires the voice button to be visible. It also refreshes every auto-play checkmark
    /// from stored settings. Closing can skip the animation with bReverseImmediately.
    /// </summary>
    public void ShowChildRoomType(bool bShow = true, bool bReverseImmediately = false)
    {
        if (bShow)
        {
            if (msprGotye == null || !msprGotye.isVisible)
            {
                return;
            }
            if (mBtnSnailAudio != null)
            {
                ChildMoveOut(mBtnSnailAudio.gameObject);
                ShowAllAudioAute();
            }
        }
        else
        {
            if (mBtnSnailAudio != null)
            {
                ChildMoveIn(mBtnSnailAudio.gameObject, bReverseImmediately);
            }
        }
    }

    /// <summary>
    /// Slides the submenu out over 1 s with eased curves. This needs a TweenPosition on obj, and
    /// OnFinishedMoveOut marks it open when the slide ends.
    /// </summary>
    public void ChildMoveOut(GameObject obj)
    {
        if (obj != null)
        {
            TweenPosition twp = obj.GetComponent<TweenPosition>();
            twp.steeperCurves = true;
            twp.method = UITweener.Method.EaseInOut;
            twp.duration = 1f;

            twp.PlayForward();
            twp.SetOnFinished(OnFinishedMoveOut);
        }
    }

    /// <summary>
    /// A duration of 0 makes the reverse snap closed. Either way, OnFinishedMoveIn clears the open
    /// flag at the end.
    /// </summary>
    public void ChildMoveIn(GameObject obj, bool bReverseImmediately = false)
    {
        if (obj != null)
        {
            TweenPosition twp = obj.GetComponent<TweenPosition>();
            twp.steeperCurves = true;
            twp.method = UITweener.Method.EaseInOut;
            if (bReverseImmediately)
            {
                twp.duration = 0f;
            }
            else
            {
                twp.duration = 1f;
            }
            twp.PlayReverse();
            twp.SetOnFinished(OnFinishedMoveIn);
        }
    }
    #endregion


    #region 点击事件

    /// <summary>
    /// Starts or ends a voice message on the current room. Complex maps to the World channel. The
    /// recording tip is shown only if the start call reports success. On release the tip is hidden
    /// and the end call gets isOutRane, the drag-out cancel state. Exceptions here are caught and
    /// discarded.
    /// </summary>
    private void OnSpeechPress(GameObject go, bool isPressed)
    {
        try
        {
            if (isPressed && go == msprGotye.gameObject)
            {
                if (LanvaVan.AudioPlatform)
                {
                    if (ChatDataManager.SayVoiceCondition(myChatType))
                    {
                        // Resets the drag state so each recording starts inside the send area.
                        inputMouse = 0;
                        isOutRane = false;
                        bool bRet = false;
                        if (myChatType == ChatDataManager.ChatType.Complex)
                        {
                            bRet = LanvaVan.Instane.SnailAudioMessageStart((int)SnailAudioChannelType.Wolrd, string.Empty);
                            ShowRecrdIng(bRet, ChatItem.voiceStateName_003);
                        }
                        else
                        {
                            bRet = LanvaVan.Instane.SnailAudioMessageStart((int)myChatType, string.Empty);
                            ShowRecrdIng(bRet, ChatItem.voiceStateName_003);
                        }
                    }
                }
                else
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice019"));
                }
            }
            else if (LanvaVan.AudioPlatform && go == msprGotye.gameObject)
            {
                ShowRecrdIng(false, string.Empty);
                if ((myChatType == 0) || myChatType == ChatDataManager.ChatType.Complex)
                {
                    LanvaVan.Instane.SnailAudioMessageEnd((int)SnailAudioChannelType.Wolrd, isOutRane);
                }
                else
                {
                    LanvaVan.Instane.SnailAudioMessageEnd((int)myChatType, isOutRane);
                }
            }
            // Both paths stop the hold timer, so OnPressVoice does not start a second recording.
            if(TimerManager.IsHaveTimer(pressRepeatName))
            {
                 TimerManager.DestroyTimer(pressRepeatName);
            }
        }
        catch(Exception)
        {

        }
    }

    #endregion

    #region  子菜单界面

    /// <summary>
    /// Current voice room, World by default. It decides the recording channel, the
    /// SayVoiceCondition check and which room button is highlighted.
    /// </summary>
    private ChatDataManager.ChatType myChatType = ChatDataManager.ChatType.World;
    private UISprite msprGotye;
    private UISprite spRoomAudio;
    private GameObject mChildSnailAudio = null;
    private UISprite mBtnSnailAudio = null;
    /// <summary>
    /// True only between the end of the open slide and the start of a close. OnTouchLeftConter,
    /// OnPress and OnClick read it.
    /// </summary>
    private bool mIsShowChildren = false;

    private UISprite mWorldRoom;
    private UISprite mCountryRoom;
    private UISprite mFactionRoom;
    private UISprite mTeamRoom;

    private GameObject mRecordVoiceIng;
    /// <summary>
    /// Accumulated vertical drag since the recording started, compared with SnailAudioTools.cancalY
    /// in OnDrag.
    /// </summary>
    private float inputMouse = 0f;
    /// <summary>
    /// True while the drag is past the cancel threshold. It is passed to SnailAudioMessageEnd on
    /// release.
    /// </summary>
    private bool isOutRane = false;


    /// <summary>
    /// Serves both as the hold time in seconds before recording starts and as the click cooldown
    /// passed to ButtonCoolTimerManager.
    /// </summary>
    private float defindTime = 0.2f;
    /// <summary>
    /// Time of the last shown message, read by the DELAYTIME throttle.
    /// </summary>
    private float mLastTime = 0;

    private float startTime = 0;

    /// <summary>
    /// Shared key for the single hold timer, so each create or destroy call targets the same timer.
    /// </summary>
    private string pressRepeatName = "pressRepeatName";

    private bool mClickState = false;
    /// <summary>
    /// Latest press state from OnPress. OnPressVoice checks it so a release before the threshold
    /// does not start recording.
    /// </summary>
    private bool mIsPress= true;

    /// <summary>
    /// Stores the room, then for the four known types sets the room icon on the voice button and
    /// closes the submenu. Any other type is only stored.
    /// </summary>
    private void SetRoomType(ChatDataManager.ChatType type = ChatDataManager.ChatType.World)
    {
        myChatType = type;
        if (!getFightScene())
        {
            if (myChatType == ChatDataManager.ChatType.World)
            {
                spRoomAudio.spriteName = "yuyin_shijie";
                if (mBtnSnailAudio != null)
                {
                    ChildMoveIn(mBtnSnailAudio.gameObject);
                }
            }
            else if (myChatType == ChatDataManager.ChatType.Country)
            {
                spRoomAudio.spriteName = "yuyin_guojia";
                if (mBtnSnailAudio != null)
                {
                    ChildMoveIn(mBtnSnailAudio.gameObject);
                }
            }
            else if (myChatType == ChatDataManager.ChatType.Faction)
            {
                spRoomAudio.spriteName = "yuyin_banghui";
                if (mBtnSnailAudio != null)
                {
                    ChildMoveIn(mBtnSnailAudio.gameObject);
                }
            }
            else if (myChatType == ChatDataManager.ChatType.Team)
            {
                spRoomAudio.spriteName = "yuyin_duiwu";
                if (mBtnSnailAudio != null)
                {
                    ChildMoveIn(mBtnSnailAudio.gameObject);
                }
            }
        }
        else
        {
            spRoomAudio.name = TextManager.GetUIString("UI10276");
        }

    }

    /// <summary>
    /// args[0] decides whether the voice button is shown. When shown, the stored room's icon and
    /// highlight are applied again.
    /// </summary>
    private void SetSnailMainAudio(object[] args)
    {
        bool bClosed = (bool)args[0];
        SetGoActive(msprGotye, bClosed);
        if (bClosed)
        {
            SetRoomType(this.myChatType);
            ShowButtonUI(this.myChatType);
        }
    }

    /// <summary>
    /// Each room first needs the audio side to report its room as created, using its own room id.
    /// Faction also needs a guild name and Team needs at least one team member. On success the room
    /// becomes current and is highlighted, and otherwise a message explains why.
    /// </summary>
    private void OnClickRoom(GameObject go)
    {
        if (mWorldRoom != null && go == mWorldRoom.gameObject)
        {
            if (LanvaVan.Instane.isRoomCreate(2))
            {
                SetRoomType(ChatDataManager.ChatType.World);
                ShowButtonUI(ChatDataManager.ChatType.World);
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice008"), 1);
            }
        }
        else if (mCountryRoom != null && go == mCountryRoom.gameObject)
        {
            if (LanvaVan.Instane.isRoomCreate(1))
            {
                SetRoomType(ChatDataManager.ChatType.Country);
                ShowButtonUI(ChatDataManager.ChatType.Country);
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice009"), 1);
            }
        }
        else if (mFactionRoom != null && go == mFactionRoom.gameObject)
        {
            if (!string.IsNullOrEmpty(ObjectManager.mRole.mstrGuildName))
            {
                if (LanvaVan.Instane.isRoomCreate(4))
                {
                    SetRoomType(ChatDataManager.ChatType.Faction);
                    ShowButtonUI(ChatDataManager.ChatType.Faction);
                }
                else
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice010"), 1);
                }
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice025"));
            }
        }
        else if (mTeamRoom != null && go == mTeamRoom.gameObject)
        {
            if (Instance.Get<TeamMemRecord>().Data.Count != 0)
            {
                if (LanvaVan.Instane.isRoomCreate(5))
                {
                    SetRoomType(ChatDataManager.ChatType.Team);
                    ShowButtonUI(ChatDataManager.ChatType.Team);
                }
                else
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice011"), 1);
                }
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice024"));
            }
        }
    }

    /// <summary>
    /// Gives exactly one of the four room buttons the selected sprite and the rest the default one.
    /// Any other type leaves all four unchanged.
    /// </summary>
    private void ShowButtonUI(ChatDataManager.ChatType type = ChatDataManager.ChatType.World)
    {
        if (type == ChatDataManager.ChatType.World)
        {
            mCountryRoom.spriteName = "xiaoxietiaodi";
            mWorldRoom.spriteName = "xuanzhong(1)";
            mTeamRoom.spriteName = "xiaoxietiaodi";
            mFactionRoom.spriteName = "xiaoxietiaodi";
        }
        else if(type == ChatDataManager.ChatType.Country)
        {
            mCountryRoom.spriteName = "xuanzhong(1)";
            mWorldRoom.spriteName = "xiaoxietiaodi";
            mTeamRoom.spriteName = "xiaoxietiaodi";
            mFactionRoom.spriteName = "xiaoxietiaodi";
        }
        else if (type == ChatDataManager.ChatType.Faction)
        {
            mCountryRoom.spriteName = "xiaoxietiaodi";
            mWorldRoom.spriteName = "xiaoxietiaodi";
            mTeamRoom.spriteName = "xiaoxietiaodi";
            mFactionRoom.spriteName = "xuanzhong(1)";
        }
        else if (type == ChatDataManager.ChatType.Team)
        {
            mCountryRoom.spriteName = "xiaoxietiaodi";
            mWorldRoom.spriteName = "xiaoxietiaodi";
            mTeamRoom.spriteName = "xuanzhong(1)";
            mFactionRoom.spriteName = "xiaoxietiaodi";
        }
    }

    /// <summary>
    /// Event form of the recording tip: args[0] is the show flag and args[1] the state code. It
    /// does nothing without args or without the recording tip object.
    /// </summary>
    public void ShowRecordingUI(object[] args)
    {
        if (args != null && args.Length > 0)
        {
            bool isShow = (bool)args[0];
            if (mRecordVoiceIng == null)
            {
                return;
            }
            string stateCode = (string)args[1];
            ShowRecrdIng(isShow, stateCode);
        }

    }

    /// <summary>
    /// Passes the tip object, state code and current room to ChatItem.SetVoiceTip, which does the
    /// drawing.
    /// </summary>
    private void ShowRecrdIng(bool isShow, string code)
    {    
        ChatItem.SetVoiceTip(isShow, mRecordVoiceIng, code, "ChatContainer", myChatType);
    }

    #endregion

    #region 工具
    private bool getFightScene()
    {
        SceneMode nE_SceneMode = NationData.GetSceneMode();

        return false;
    }
    #endregion

    #region 底部图标自动设置语音

    /// <summary>
    /// Keys are each room's Background object. The matching Checkmark is a sibling under the same
    /// parent.
    /// </summary>
    private DictionaryEx<GameObject, ChatDataManager.ChatType> mAutoVoiceBtnDic = new DictionaryEx<GameObject, ChatDataManager.ChatType>();
    private bool IsClickAutoBtn(GameObject obj)
    {
        return mAutoVoiceBtnDic.ContainsKey(obj);
    }

    /// <summary>
    /// Reads the room's current auto-play flag, inverts it, and applies the new value to both the
    /// checkmark and the stored setting, so the two stay in step.
    /// </summary>
    private void OnClickAudioAute(GameObject obj)
    {
        ChatDataManager.ChatType btnType;
        if (mAutoVoiceBtnDic.TryGetValue(obj, out btnType))
        {
            bool bVoiceAuteIsShow = DragonAudio.bAytoPlay((int)btnType);
            SetAutoAudioUi(obj, !bVoiceAuteIsShow);
            SetAutoAudioState(!bVoiceAuteIsShow, btnType);
        }
    }

    /// <summary>
    /// Walks the map by index through the DictionaryEx key and value accessors and shows each
    /// checkmark from the stored auto-play flag.
    /// </summary>
    private void ShowAllAudioAute()
    {
        for (int key = 0; key < mAutoVoiceBtnDic.Count; key++)
        {
            GameObject btn = mAutoVoiceBtnDic.GetKey(key);
            ChatDataManager.ChatType fType = mAutoVoiceBtnDic.GetValue(key);
            bool bVoiceAuteIsShow = DragonAudio.bAytoPlay((int)fType);
            SetAutoAudioUi(btn, bVoiceAuteIsShow);
        }
    }

    /// <summary>
    /// Finds the Checkmark under the button's parent and sets it. It does nothing when either is
    /// missing.
    /// </summary>
    private void SetAutoAudioUi(GameObject obj,bool nowIsShow)
    {
        if (null != obj && null != obj.transform.parent)
        {
            Transform parent = obj.transform.parent;
            if (null != parent && null != parent.FindChild("Checkmark"))
            {
                parent.FindChild("Checkmark").gameObject.SetActive(nowIsShow);
            }
        }
    }

    /// <summary>
    /// Stores the setting by the chat type's integer value, the same key bAytoPlay reads.
    /// </summary>
    private void SetAutoAudioState(bool nowIsShow,ChatDataManager.ChatType fType)
    {
         DragonAudio.SetAutoplay( (int)fType, nowIsShow);     
    }



    #endregion

    /// <summary>
    /// Same MAXCOUNT FIFO as the live queue. With two cached, the oldest is removed before the new
    /// one is added.
    /// </summary>
    private static void AddHistroyInfoToCache(ChatInfo info)
    {
        if (s_ListHistoryInfo.Count >= MAXCOUNT)
        {
            s_ListHistoryInfo.RemoveAt(0);
        }
        s_ListHistoryInfo.Add(info);
    }

    /// <summary>
    /// After this, the next OnShow has nothing to replay.
    /// </summary>
    public static void ClearHistoryInfoCache()
    {
        s_ListHistoryInfo.Clear();
    }

    /// <summary>
    /// One chat row. Setting Data fills the name, icon, king and VIP markers and width-trimmed
    /// text, then resizes the background and click collider and lines up the header widgets.
    /// </summary>
    public class MainChatItem : ChatItemBase
    {
        /// <summary>
        /// 信息类型枚举，根据信息类型读取不同的颜色值。
        /// 
        /// 比如配表里默认一段文字包含多少个不同颜色，当后台传来玩家名字颜色数据时，我们会知道这是第几个颜色数据，然后赋值
        /// </summary>
        public enum InfoType
        {
            Text = 0,
            Name = 1,
            Face = 2,
        }

        [HideInInspector]
        public string infoColor;
        public SymbolLabel m_label;
        private UILabel m_labelName;
        public UISprite m_icon;
        private UISprite m_voice;
        private UISprite m_vip;
        private UISprite m_king;
        private ChatInfo m_chatInfo;
        private UISprite m_back;

        private GameObject voiceItem;
        private UISprite voiceSprite;
        private UILabel timeSpanLabel;
        private int defaultWidth;
        private BoxCollider bxcollider;
        /// <summary>
        /// Width budget, in the glyph-width units of NGUIText, for GetEndOfLineThatFits.
        /// </summary>
        private int textMaxSize = 800;
        /// <summary>
        /// Data may be set before Unity has called Awake, for example on a clone that has not been
        /// activated yet. This flag makes the setter run the child lookups itself first.
        /// </summary>
        private bool isInit = false;

        /// <summary>
        /// Invoked after label clicks open ChatPanel. It stays null unless a caller assigns it.
        /// </summary>
        public Action callFunction;

        /// <summary>
        /// Looks up the row's child widgets by name and records the voice sprite's starting width.
        /// It then hooks the voice icon and text label clicks.
        /// </summary>
        private void Awake()
        {
            isInit = true;
            this.m_label = IView.GetChild<SymbolLabel>("Label", this.gameObject.transform.gameObject);
            this.m_icon = IView.GetChild<UISprite>("Icon", this.gameObject.transform.gameObject);
            this.m_voice = IView.GetChild<UISprite>("Voice", this.gameObject.transform.gameObject);
            this.m_vip = IView.GetChild<UISprite>("Vip", this.gameObject.transform.gameObject);
            this.m_king = IView.GetChild<UISprite>("King", this.gameObject.transform.gameObject);
            this.m_labelName = IView.GetChild<UILabel>("LabelName", this.gameObject.transform.gameObject);
            this.m_back = IView.GetChild<UISprite>("back", this.gameObject.transform.gameObject);
            this.voiceItem = IView.GetChild("VoiceItem", this.gameObject.transform.gameObject);
            this.voiceSprite = IView.GetChild<UISprite>("VoiceItem", this.gameObject);
            this.timeSpanLabel = IView.GetChild<UILabel>("VoiceItem/TimeLabel", this.gameObject);

            if (this.voiceSprite != null)
            {
                this.defaultWidth = voiceSprite.width;
            }

            this.bxcollider = this.transform.GetComponent<BoxCollider>();
            UIEventListener.Get(this.m_voice.gameObject).onClick = OnAudioClick;
            UIEventListener.Get(this.m_label.gameObject).onClick = OnShowChatPanel;
        }

        /// <summary>
        /// Opens ChatPanel only if it is not already open, then runs the optional callback.
        /// </summary>
        private void OnShowChatPanel(GameObject go)
        {
            if(!GUIManager.HasView<ChatPanel>())
            {
                GUIManager.ShowView<ChatPanel>();
            }
            if(callFunction != null)
            {
                callFunction();
            }
        }

        /// <summary>
        /// Links in the message text win over links in the name label. If neither has a link at
        /// pos, the result is empty.
        /// </summary>
        public string GetUrlAtPosition(Vector3 pos)
        {
            string url = string.Empty;

            if (this.m_label != null)
            {
                url = this.m_label.labelText.GetUrlAtPosition(pos);
                if (string.IsNullOrEmpty(url) == false)
                {
                    return url;
                }
            }
            if (this.m_labelName != null)
            {
                url = this.m_labelName.GetUrlAtPosition(pos);
                if (string.IsNullOrEmpty(url) == false)
                {
                    return url;
                }
            }

            return url;
        }

        /// <summary>
        /// Finds the plain name under pos: the text between the last ']' before the tapped
        /// character and the next '['. Example: with name text "[c]Bob[-]" and the tap on 'o'
        /// (index 4), ']' is at 2, the next '[' is at 6, and the result is "Bob". An empty string
        /// means no match or a tap past the text.
        /// </summary>
        public string GetNameAtPosition(Vector3 pos)
        {
            if (this.m_label != null)
            {
                int charIndex = this.m_labelName.GetCharacterIndexAtPosition(pos);
                string nameText = this.m_labelName.text;

                if (charIndex != -1 && charIndex < nameText.Length)
                {
                    int dd = nameText.LastIndexOf("]", charIndex);
                    if (dd != -1)
                    {
                        dd++;
                        int gg = nameText.IndexOf("[", dd);
                        if (gg != -1)
                        {
                            int dgg = nameText.IndexOf("[/url]", gg);
                            // Returns only when no closing url tag comes before the tapped
                            // character.
                            if (dgg == -1 || dgg >= charIndex)
                            {
                                return nameText.Substring(dd, (gg - dd));
                            }
                        }
                    }
                }
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Rebinds the row. The setter configures NGUIText with this label's font so the glyph
        /// widths in GetEndOfLineThatFits match the real label. Speaker messages get a horn-style
        /// header. Other types get icon, king, VIP and name. The background, collider and positions
        /// then follow the new label size.
        /// </summary>
        public override ChatInfo Data
        {
            get
            {
                return this.m_chatInfo;
            }
            set
            {
                if (!this.isInit)
                    Awake();
                this.m_chatInfo = value;

                if ( this.m_label != null && this.m_label.labelText != null )
                {
                    // NGUIText is shared static state, so the font settings are applied here,
                    // right before Prepare and the glyph-width calls that depend on them.
                    NGUIText.bitmapFont = null;
                    NGUIText.fontSize = this.m_label.labelText.fontSize;
                    NGUIText.pixelDensity = 1f;
                    NGUIText.fontScale = 1f;
                    NGUIText.dynamicFont = this.m_label.labelText.trueTypeFont;
                    NGUIText.maxLines = m_label.maxLine;
                    NGUIText.Update();
                    NGUIText.Prepare(this.m_chatInfo.realText);
                    // Speaker rows hide the icon, king and VIP markers, show the voice sprite, and
                    // build the name from a template filled with the sender and nation text.
                    if (m_chatInfo.type == ChatDataManager.ChatType.Speaker)
                    {
                        if (m_icon != null)
                        {
                            m_icon.gameObject.SetActive(false);
                        }
                        if (m_king != null)
                        {
                            m_king.gameObject.SetActive( false );
                        }
                        if (m_vip != null)
                        {
                            m_vip.gameObject.SetActive(false);
                        }
                        CheckHornAudio();
                        m_labelName.text = TextManager.GetString("sys_chat_world_horn", m_chatInfo.name, string.Empty, ChatDataManager.playerNationStr);
                        m_label.text = GetEndOfLineThatFits(m_chatInfo.text, textMaxSize, m_chatInfo);
                        m_label.gameObject.SetActive(true);
                        voiceItem.SetActive(false);
                    }
                    else
                    {
                        m_label.gameObject.SetActive(true);
                        m_back.gameObject.SetActive(true);
                        voiceItem.SetActive(false);    
                        SetKing( value );
                        this.SetVip( value );
                        m_voice.gameObject.SetActive(false);
                        this.m_labelName.text = this.m_chatInfo.realName;
                        m_icon.gameObject.SetActive(true);
                        m_icon.spriteName = ChatDataManager.GetItemTypeSpriteName(m_chatInfo.type);
                        // Normal and audio messages are trimmed the same way. Any other message
                        // type leaves the label text from the previous data.
                        if (m_chatInfo.messageType == ChatDataManager.MessageType.NormalMessage)
                        {
                            m_label.text = GetEndOfLineThatFits(m_chatInfo.realText, textMaxSize, m_chatInfo);
                            
                        }
                        else if (m_chatInfo.messageType == ChatDataManager.MessageType.AudioMessage)
                        {
                            m_label.text = GetEndOfLineThatFits(m_chatInfo.realText, textMaxSize, m_chatInfo);
                        }
                    }

                    // The background matches the label width. A label taller than 50 is matched
                    // exactly, and a shorter one gets 55 extra. For example, a 40-high label gets
                    // a 95-high background and a 60-high label gets 60.
                    m_back.width = m_label.width;
                    if (m_label.height > 50)
                    {
                        m_back.height = m_label.height;
                    }
                    else
                    {
                        m_back.height = m_label.height + 55;
                    }

                    if ( this.bxcollider != null )
                    {
                        // The collider is fitted to the bounds of all widgets under the row, with
                        // zero depth, so the whole row is clickable after a size change.
                        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds( base.transform );
                        this.bxcollider.center = bounds.center;
                        Vector3 sizeVec = Vector3.zero;
                        sizeVec.x = bounds.size.x;
                        sizeVec.y = bounds.size.y;
                        sizeVec.z = 0;
                        this.bxcollider.size = sizeVec;
                    }


                    // The returned end position is not used here.
                    ResetPostion();
                }
            }
        }

        /// <summary>
        /// Removes url tags, then walks the text. NGUI markup symbols are copied whole at no width
        /// cost, and each other character costs its glyph width. Speaker text stops once the budget
        /// drops below 0, with no ellipsis. Other text stops below 50 and gets "...". Text that
        /// fits comes back whole, and empty input gives null. Example with 800 and 20-wide glyphs:
        /// normal text keeps 37 glyphs plus "...", and Speaker text keeps 40.
        /// </summary>
        private string GetEndOfLineThatFits(string text, float width, ChatInfo chatInfo)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            string result = OnRemoveUrlText(text);
            int ch = 0;
            int prevCh = 0;
            float remaining = width;
            StringBuilder stringBuilder = new StringBuilder();
            int i = 0;
            int length = result.Length;
            while (i < length)
            {
                ch = result[i];
                if (ch == '[')
                {
                    int sub = 0;
                    bool bold = false;
                    bool italic = false;
                    bool underline = false;
                    bool strike = false;
                    int symbolEnd = i;
                    // When a recognised symbol starts here, it is copied and the index jumps past
                    // it. An unrecognised '[' is measured as an ordinary character.
                    if (NGUIText.ParseSymbol(result, ref symbolEnd, null, false, ref sub, ref bold, ref italic, ref underline, ref strike))
                    {
                        string symbol = result.Substring(i, symbolEnd - i);
                        stringBuilder.Append(symbol);
                        i = symbolEnd;
                        continue;
                    }
                }
                if (chatInfo.type == ChatDataManager.ChatType.Speaker)
                {
                    float glyphWidth = NGUIText.GetGlyphWidth(ch, prevCh);
                    remaining -= glyphWidth;
                    if (remaining < 0f)
                    {
                        // The cut can fall inside markup, so RemoveSymble trims the trailing
                        // fragment before returning.
                        string fitted = RemoveSymble(stringBuilder.ToString());
                        return fitted;
                    }
                    stringBuilder.Append(result[i]);
                }
                else
                {
                    float glyphWidth = NGUIText.GetGlyphWidth(ch, prevCh);
                    remaining -= glyphWidth;
                    if (remaining < 50f)
                    {
                        string fitted = RemoveSymble(stringBuilder.ToString());
                        return "" + fitted + "...";
                    }
                    stringBuilder.Append(result[i]);
                }
                i++;
            }
            return result;
        }

        /// <summary>
        /// Recursively drops a trailing fragment: a '{' within the last 3 characters or a '['
        /// within the last 7. Example: "Hello[ff0" has '[' at 5 with length 9, and 9 - 5 = 4 &lt;
        /// 8, so it becomes "Hello". Short complete tags at the end such as "[-]" go too. A bracket
        /// at index 0 is kept.
        /// </summary>
        public string RemoveSymble( string value )
        {
            int index = value.LastIndexOf("{");
            if( index > 0 && value.Length - index < 4 && !string.IsNullOrEmpty(value) && index < value.Length)
            {
                value = value.Remove(index);
                value = RemoveSymble( value );
            }
            index = value.LastIndexOf("[");
            if (index > 0 && value.Length - index < 8 && !string.IsNullOrEmpty(value) && index < value.Length)
            {
                value = value.Remove(index);
                value = RemoveSymble(value);
            }
            return value;
        }

        /// <summary>
        /// 移除Url
        /// </summary>
        /// <param name="text">移除的值</param>
        private string OnRemoveUrlText(string text)
        {
            // Removes the first "[url=...]" opener and the first "[/url]" left after that, then
            // recurses until no opener remains. Example: "a[url=1]b[/url]c" becomes "abc". If no
            // closing tag exists, the Remove call throws, and the exception is logged and this
            // step's input is returned with its opener still present.
            int index = text.IndexOf("[url=");

            try
            {
                if (index > -1)
                {
                    int stratIndex = text.IndexOf("]", index);
                    if (stratIndex > -1)
                    {
                        string startString = text.Remove(index, stratIndex - index + 1);
                        int startIndex = startString.IndexOf("[/url]");

                        return OnRemoveUrlText(startString.Remove(startIndex, 6));
                    }
                }

            }
            catch (Exception ex)
            {
                LogSystem.Log("MainChatPanel.OnRemoveUrlText", ex.ToString());
            }

            return text;
        }

        #region 王者
        /// <summary>
        /// 设置王者
        /// </summary>
        private void SetKing( ChatInfo value)
        {
            // Shows the king marker only for king senders. ResetPostion reads its active state to
            // shift the name.
            if( value.isKing )
            {
                m_king.gameObject.SetActive( true );
            }
            else
            {
                m_king.gameObject.SetActive( false );
            }
        }
        #endregion
        #region VIP

        /// <summary>
        /// VIP 0 hides the marker. Any other level is written as a number into the LabVip child
        /// with the "vip" style.
        /// </summary>
        private void SetVip( ChatInfo info )
        {
            if( info.vip == 0 )
            {
                this.m_vip.gameObject.SetActive( false );
                return;
            }

            this.m_vip.gameObject.SetActive( true );

            UINumLabel lab = IView.GetChild<UINumLabel>("LabVip", this.m_vip.gameObject);
            lab.WriteConstomNumText( info.vip.ToString(), "vip", String.Empty );
        }

        /// <summary>
        /// Lays out the header left to right. The name starts at x 80, or 130 when the king marker
        /// shows, and the VIP marker goes right after the name width. Example: king shown and name
        /// width 100 put the name at 130 and VIP at 230, and 280 is returned.
        /// </summary>
        private Vector3 ResetPostion()
        {
            Vector3 localPosition_Data = Vector3.zero;
            localPosition_Data.x = 80;
            localPosition_Data.y = 0;
            localPosition_Data.z = 0;

            Vector3 tempPos = localPosition_Data;

            if( this.m_king.gameObject.activeSelf  )
            {
                tempPos.x += 50;    
            }

            m_labelName.transform.localPosition = tempPos;

            tempPos.x += m_labelName.width;

            // 如果有vip信息
            if( this.m_vip.gameObject.activeSelf )
            {
                localPosition_Data.x = tempPos.x;
                localPosition_Data.y = 0;
                localPosition_Data.z = 0;
                m_vip.transform.localPosition = localPosition_Data;
                tempPos.x += 50;
            }

            return tempPos;
        }
        #endregion
       
        /// <summary>
        /// The voice sprite is shown only for Speaker messages.
        /// </summary>
        private void CheckHornAudio()
        {
            if (m_chatInfo.type == ChatDataManager.ChatType.Speaker)
            {
                m_voice.gameObject.SetActive(true);
            }
            else
            {
                m_voice.gameObject.SetActive(false);
            }
        }

        private Vector3 GetAudioPostion()
        {
            Vector3 localposition_Audio = Vector3.zero;
            return localposition_Audio;
        }

        private void OnAudioClick(GameObject go)
        {
            
        }


    }
}
