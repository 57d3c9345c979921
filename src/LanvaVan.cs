/*
 * Wraps a voice client component (UnitySnailAudioClient) for the game through one lazily created
 * shared instance. It creates that component on a persistent GameObject, logs into voice rooms
 * keyed by an int room type, and indexes each room's SnailAudioHuserInfo in two dictionaries.
 * Voice-message recording and playback share one PlayAudioState value, and new recordings are
 * gated by per-room-type cooldowns and a two-second public cooldown. Client events reach OnEvent,
 * which routes them to the room's info object or to handler methods that forward to the public
 * callback delegates. InitAudio has to run first, and most public methods do nothing while
 * Config.IsUseVoice is false or the client component is missing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class LanvaVan
{
    /// <summary>
    /// InitAudio creates a GameObject with this name and also finds it with GameObject.Find to
    /// decide whether initialization has already happened.
    /// </summary>
    public const string snailAudioObjMessage = "SnailAudio";
    /// <summary>
    /// Set by InitAudio and null before that; most methods return early while it is null.
    /// </summary>
    UnitySnailAudioClient myUnitySnailAudioClient;
    #region 委托声明
    /// <summary>
    /// Outside code assigns these delegates and the handler methods below invoke them.
    /// OnOutAllRooms and OnLogoutGame clear MessageCallBack through PhoneStateCallBack but leave
    /// AudioToTextCallBack, AudioErrorCallBack and AudioSoundCallBack assigned.
    /// </summary>
    public SnailAudioReceiveMessageCallBack MessageCallBack;
    public SnailAudioMessagePlayStateCallBack PlayStateCallBack;
    public SnailAudioMessageLoginStateCallBack LoginStateCallBack;
    public SnailAudioRecordAudioStateCallback RecordStateCallBack;
    public SnailAudioPhoneStateChangeCallBack PhoneStateCallBack;
    public SnailAudioToTextCallBack AudioToTextCallBack;
    public SnailAudioErrorCallBack AudioErrorCallBack;
    public SnailAudioSoundCallBack AudioSoundCallBack;
    #endregion
    /// <summary>
    /// Holds the mode from the previous SetSceneMode call, which is compared with the next mode to
    /// decide whether every room must be left.
    /// </summary>
    SceneMode iMode = SceneMode.Nothing;
    /// <summary>
    /// Maps each room type to its client handle. Together with mSnailAudioRooms it forms a two-way
    /// index that AddSnailHusersInfo and RemoveSnailHuserInfo update together, so each room type
    /// has at most one room.
    /// </summary>
    Dictionary<int, long> mSnailAudioRoonKey = new Dictionary<int, long>();//SnailAudio  房间类型
    /// <summary>
    /// Maps each client handle back to its room info; OnEvent looks up rooms by handle here.
    /// </summary>
    Dictionary<long, SnailAudioHuserInfo> mSnailAudioRooms = new Dictionary<long, SnailAudioHuserInfo>();
    /// <summary>
    /// Shortest and longest recording lengths in seconds that SnailAudioMessageEnd accepts;
    /// InitAudio sets both.
    /// </summary>
    float audioMintime = 1f;
    public float audioMaxtime = 15f;
    /// <summary>
    /// Holds the Time.time value when the current recording started; SnailAudioMessageEnd subtracts
    /// it from the current time to measure the recording length.
    /// </summary>
    private float lockAudioMessageTime;
    /// <summary>
    /// Shared record/playback state. Most code writes it through the PlayAudioState property so the
    /// sound callback fires, but SnailAudioMessageStart writes this field directly when it clears a
    /// stale SEND state.
    /// </summary>
    AudioMessageState playAudioState = AudioMessageState.STOP;
    /// <summary>
    /// Used as a room-type key in the cooldown dictionaries for the lock that starts after a
    /// successful send. The lock only takes effect if SetLimitTime has registered a length for this
    /// key.
    /// </summary>
    public int sendTimeLock = 100010;
  
    private bool isRealOpen = false;
    int mRealAudioTyoe = -1;
    
    #region  防止刷新时间
    /// <summary>
    /// Cooldown length in seconds for each room type, filled by SetLimitTime.
    /// </summary>
    Dictionary<int, float> mTimeLimitRang = new Dictionary<int, float>();
    /// <summary>
    /// Real time (Time.realtimeSinceStartup) at which each room type's cooldown ends, computed by
    /// SetSnailAudioLimitTime as the current time plus the length.
    /// </summary>
    Dictionary<int, float> mTimeLimit = new Dictionary<int, float>();
    /// <summary>
    /// Room type and real time of the last accepted public send, read by GetSendPublicCDVoice.
    /// </summary>
    int mpublicType;
    float mpublicTime;
    #endregion
    public int maxMessageCount = 100;
    private static LanvaVan message = null;
    /// <summary>
    /// Creates the instance on first access; callers that use it share this object's room tables
    /// and state.
    /// </summary>
    public static LanvaVan Instane
    {
        get
        {
            if (null == message)
            {
                message = new LanvaVan();
            }
            return message;
        }
    }
    /// <summary>
    /// When this is false, nearly every public method below returns without doing anything.
    /// </summary>
    public static bool AudioPlatform
    {
        get
        {
            return Config.IsUseVoice;
        }
    }
    public bool AudioToText
    {
        get
        {
            return Config.getAudioToText;
        }
    }
    public int AudioToTextTime
    {
        get
        {
            return Config.VoiceTranslateTimeLimit;
        }
    }
    public int getRoleScene
    {

        get
        {
            return GameSceneManager.sceneID;
        }
    }
    //范围语音
    public Vector3 getRolePosition
    {
        get
        {
            return ObjectManager.mRole.DynamicUnitPosition;
        }
    }

    public float getNearDistance
    {
        get
        {
            // Reads and parses the config text on every access; float.Parse throws if that text is
            // not a number.
            return float.Parse(GameConfigManager.GetConfigDataById("VoiceNearbySearchArea"));
        }
    }
    /// <summary>
    /// When either the old mode or the new mode fails ChatDataManager.IsNotCrossScene, every room
    /// is signed out before the new mode is stored. For example, moving from a cross-scene mode to
    /// a normal one still leaves all rooms, because one side is enough.
    /// </summary>
    public void SetSceneMode(SceneMode mode)
    {
        if (AudioPlatform)
        {
            if (!ChatDataManager.IsNotCrossScene(mode) || !ChatDataManager.IsNotCrossScene(this.iMode))
            {
                LogSystem.LogWarning("场景类型不同退出 所有语音");
                if (!AudioPlatform) return;
                if (mSnailAudioRooms != null && mSnailAudioRooms.Count > 0)
                {
                    // The keys are copied first because SignOutAuidoRoomtype removes entries from
                    // mSnailAudioRoonKey while the loop runs.
                    List<int> inkeylist = new List<int>(mSnailAudioRoonKey.Keys);
                    int count = inkeylist.Count;
                    for (int i = 0; i < count; i++)
                    {
                        SignOutAuidoRoomtype(inkeylist[i]);
                    }
                }
            }
            // The mode is recorded only when voice is enabled.
            this.iMode = mode;
        }
    }
    /// <summary>
    /// 是否创建过 Snail Audio房间
    /// </summary>
    public bool isRoomCreate(int roomType)
    {
        if (mSnailAudioRoonKey != null) return mSnailAudioRoonKey.ContainsKey(roomType);
        return false;
    }
    public int GetAudioRoomCount()
    {
        if (mSnailAudioRoonKey != null) return mSnailAudioRoonKey.Count;
        return 0;
    }
    public bool bShowMainAudioButton
    {
        get
        {
            return true;
        }

    }
    /// <summary>
    /// Returns the room's real-audio flag. If the type has no room, it returns false, and
    /// GetSnailAudioRoomType logs a warning.
    /// </summary>
    public bool bRoomRealSpeak(int roomtype)
    {
        SnailAudioHuserInfo room = GetSnailAudioRoomType(roomtype);
        if (null != room)
        {
            return room.isRealAudio;
        }
        return false;
    }
    #region  AddSnailHusers 信息
    /// <summary>
    /// Adds the room to both maps only when its type is new. A second room of the same type is
    /// dropped with a warning, and the earlier room stays registered.
    /// </summary>
    void AddSnailHusersInfo(SnailAudioHuserInfo huserInfo)
    {
        if (mSnailAudioRoonKey == null) mSnailAudioRoonKey = new Dictionary<int, long>();
        if (mSnailAudioRooms == null) mSnailAudioRooms = new Dictionary<long, SnailAudioHuserInfo>();
        if (!mSnailAudioRoonKey.ContainsKey(huserInfo.roomtype))
        {
            mSnailAudioRoonKey.Add(huserInfo.roomtype, huserInfo.huserClient);
            mSnailAudioRooms.Add(huserInfo.huserClient, huserInfo);
        }
        else
        {
            LogSystem.LogWarning("===AddSnailHusersInfo========连续加入同一个房间语音报错=======");
        }

    }
    /// <summary>
    /// Clears the room's info and removes it from both maps; does nothing if the type is not
    /// registered.
    /// </summary>
    void RemoveSnailHuserInfo(SnailAudioHuserInfo huserInfo)
    {
        if (mSnailAudioRoonKey.ContainsKey(huserInfo.roomtype))
        {
            huserInfo.ClearRoomInfo();
            mSnailAudioRoonKey.Remove(huserInfo.roomtype);
            mSnailAudioRooms.Remove(huserInfo.huserClient);
        }
    }
    /// <summary>
    /// Resolves a room type to its info through the handle map and returns null with a warning when
    /// the type is unknown.
    /// </summary>
    SnailAudioHuserInfo GetSnailAudioRoomType(int roomtype)
    {
        if (mSnailAudioRoonKey != null && mSnailAudioRoonKey.Count > 0 && mSnailAudioRoonKey.ContainsKey(roomtype))
        {
            return GetSnailAudioRoom(mSnailAudioRoonKey[roomtype]);
        }
        LogSystem.LogWarning("No roomtype = " + roomtype + " Snail Audio Room");
        return null;
    }
    SnailAudioHuserInfo GetSnailAudioRoom(long huserCilent)
    {
        if (mSnailAudioRooms != null && mSnailAudioRooms.Count > 0 && mSnailAudioRooms.ContainsKey(huserCilent))
        {
            return mSnailAudioRooms[huserCilent];
        }
        return null;
    }
    #endregion
    /// <summary>
    /// Extra user data sent with every recording start and pushed to the rooms by
    /// SetServerUseridExtend; OnOutAllRooms resets it to empty.
    /// </summary>
    string mRoleExtend { get; set; }
    /// <summary>
    /// The setter always stores the value. It passes the value as an int to AudioSoundCallBack only
    /// when that callback is set, voice is enabled and the client exists.
    /// </summary>
    public AudioMessageState PlayAudioState
    {
        get
        {
            return playAudioState;
        }
        set
        {
            playAudioState = value;
            if (AudioSoundCallBack != null )
            {
                if (!AudioPlatform) return;
                if (myUnitySnailAudioClient == null)
                    return;
                AudioSoundCallBack((int)playAudioState);
            }
        }
    }

    #region callback
    /// <summary>
    /// Creates the client only once. If the named GameObject already exists, this returns false and
    /// the recording durations stay unchanged. The object survives scene loads through
    /// DontDestroyOnLoad until OnLogoutGame destroys it.
    /// </summary>
    public bool InitAudio(float audioMintime = 1, float audioMaxtime = 15)
    {

        if (!AudioPlatform) return false;
        if (GameObject.Find(snailAudioObjMessage) == null)
        {
            LogSystem.LogWarning("UnitySnailAudioClient INIT");
            this.audioMintime = audioMintime;
            this.audioMaxtime = audioMaxtime;
            GameObject snailAudioObjMessageGameobj = new GameObject(snailAudioObjMessage);
            myUnitySnailAudioClient = snailAudioObjMessageGameobj.AddComponent<UnitySnailAudioClient>();
            GameObject.DontDestroyOnLoad(snailAudioObjMessageGameobj);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lengths of zero or less are ignored, so an existing cooldown cannot be removed this way;
    /// later calls overwrite earlier ones. For example, SetLimitTime(2, 10f) gives room type 2 a
    /// ten-second cooldown after each public recording.
    /// </summary>
    public void SetLimitTime(int roomType, float limitTime)
    {
        if (!AudioPlatform) return;
        if (limitTime <= 0) return;
        if (mTimeLimitRang == null) mTimeLimitRang = new Dictionary<int, float>();
        if (mTimeLimitRang.ContainsKey(roomType))
        {
            mTimeLimitRang[roomType] = limitTime;
        }
        else
            mTimeLimitRang.Add(roomType, limitTime);
    }
    /// <summary>
    /// Checks run in a fixed order: empty user, an already created room type (reported as login
    /// state 3), and then a missing or uninitialized client. It then gets a handle and starts the
    /// login. Room info is stored only when that call returns true, and the login outcome arrives
    /// later through OnEvent.
    /// </summary>
    public void CreateSnailAudioRoom(string roleuser, int appid, int roomtype, string roomKey, string roomExtra, bool realAudoFlag)
    {
        if (!AudioPlatform) return;
        if (roleuser == string.Empty)
        {
            LogSystem.LogWarning(" ====CreateSnailAudioRoom roleuser  error =====");
            return;
        }
        if (isRoomCreate(roomtype))
        {
            LogSystem.LogWarning("=========CreateSnailAudioRoom==room=Create=======1+" + roomtype);
            // Reports state 3 to LoginStateCallBack so the caller hears back even though no new
            // login is made.
            SnailAudioLoginStateHandler(roomtype, 3);
            return;
        }
        if (myUnitySnailAudioClient == null)
        {
            LogSystem.LogWarning("=========myUnitySnailAudioClient Init Error=========1+" );
            return;
        }
        if (!myUnitySnailAudioClient.isInitSucc)
        {
            LogSystem.LogWarning("myUnitySnailAudioClient Init Error=========" + myUnitySnailAudioClient.isInitSucc);
            return;
        }
        long tClient = myUnitySnailAudioClient.getHouseClient(roleuser, appid, realAudoFlag);
        // The handle from getHouseClient is the key under which OnEvent will find this room.
        bool isbool = myUnitySnailAudioClient.OnLoginSnailAudio(tClient, roomKey, string.Empty, true);
        if (isbool)
        {
            SnailAudioHuserInfo info = new SnailAudioHuserInfo(tClient, roleuser, roomtype, roomKey, roomExtra, realAudoFlag);
            AddSnailHusersInfo(info);
        }
        else
        {
            LogSystem.LogWarning("CreateSnailAudioRoom Login isbool flase Error=========roomKey = " + roomKey);
        }
    }
    /// <summary>
    /// Unknown room types are ignored.
    /// </summary>
    public void SignOutAuidoRoomtype(int roomtype)
    {
        if (!AudioPlatform) return;
        if (mSnailAudioRoonKey != null && mSnailAudioRoonKey.ContainsKey(roomtype))
        {
            SignOutAudioRoom(mSnailAudioRoonKey[roomtype]);
        }
    }

    /// <summary>
    /// Logs the handle out with the client first, then removes the room from both maps.
    /// </summary>
    void SignOutAudioRoom(long huserCilent)
    {
        if (!AudioPlatform) return;
        SnailAudioHuserInfo huserInfo = GetSnailAudioRoom(huserCilent);
        if (huserInfo != null)
        {
            myUnitySnailAudioClient.OnLogoutSnailAudio(huserCilent);
            RemoveSnailHuserInfo(huserInfo);
        }
    }
    /// <summary>
    /// 所有Snail Audio 退出
    /// </summary>
    public void OnOutAllRooms()
    {
        if (!AudioPlatform) return;
        LogSystem.LogWarning(" ======== LanvaVan   OnOutAllRooms =====>>" + mSnailAudioRooms.Count);
        if (mSnailAudioRooms != null && mSnailAudioRooms.Count > 0)
        {
            // The keys are copied because each sign-out removes an entry from the dictionary being
            // iterated.
            List<int> inkeylist = new List<int>(mSnailAudioRoonKey.Keys);
            int count = inkeylist.Count;
            for (int i = 0; i < count; i++)
            {
                SignOutAuidoRoomtype(inkeylist[i]);
            }
        }
        if (myUnitySnailAudioClient != null)
        {
           
            myUnitySnailAudioClient.OnLogoutSnailAudio();
        }
        else
        {
            LogSystem.LogWarning(" ======== myUnitySnailAudioClient   null     =====>>");
        }
        mRoleExtend = string.Empty;

        MessageCallBack = null;
        PlayStateCallBack = null;
        LoginStateCallBack = null;
        RecordStateCallBack = null;
        PhoneStateCallBack = null;
    }
    /// <summary>
    /// Unlike OnOutAllRooms, this runs even when voice is disabled and does not sign out rooms or
    /// empty the room maps. It clears the cooldown tables and five callbacks, then destroys the
    /// client's GameObject.
    /// </summary>
    public void OnLogoutGame()
    {
        if (null != mTimeLimitRang)
        {
            mTimeLimitRang.Clear();
        }
        if (null != mTimeLimit)
        {
            mTimeLimit.Clear();
        }
        MessageCallBack = null;
        PlayStateCallBack = null;
        LoginStateCallBack = null;
        RecordStateCallBack = null;
        PhoneStateCallBack = null;
        if (myUnitySnailAudioClient != null)
        {
            myUnitySnailAudioClient.OnLogoutGame();
            if (myUnitySnailAudioClient.gameObject != null)
            {
                GameObject.Destroy(myUnitySnailAudioClient.gameObject);
            }
        }
    }

    public void OnSnailAudioPause(bool paused)
    {
        if (!AudioPlatform) return;
        if (myUnitySnailAudioClient != null)
        {
            myUnitySnailAudioClient.OnSnailAudioPause(paused);
        }
    }
    /// <summary>
    /// Turns speaking on for the room's handle. If the room type has no room, the UI800116 text is
    /// shown to the player.
    /// </summary>
    public void SnailAudioStartSpeak(int roomtype)
    {
        if (!AudioPlatform) return;
        if (myUnitySnailAudioClient == null)
            return;
        SnailAudioHuserInfo huserInfo = GetSnailAudioRoomType(roomtype);
        if (huserInfo == null)
        {
            LogSystem.LogWarning(" no roomtype =  " + roomtype + " room");
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UI800116"));
            return;
        }
        bool isbool = myUnitySnailAudioClient.SnailAudioEnableSpeak(huserInfo.huserClient, true);
        if (!isbool)
        {
            LogSystem.LogWarning(" SnailAudioStartSpeak  ERROR  ");
        }
    }
    /// <summary>
    /// Mirrors SnailAudioStartSpeak but passes false to SnailAudioEnableSpeak.
    /// </summary>
    public void SnailAudioEndSpeak(int roomtype)
    {
        if (!AudioPlatform) return;
        if (myUnitySnailAudioClient == null)
            return;
        SnailAudioHuserInfo huserInfo = GetSnailAudioRoomType(roomtype);
        if (huserInfo == null)
        {
            LogSystem.LogWarning(" no roomtype =  " + roomtype + " room");
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UI800116"));
            return;
        }
        bool isbool = myUnitySnailAudioClient.SnailAudioEnableSpeak(huserInfo.huserClient, false);
        if (!isbool)
        {
            LogSystem.LogWarning(" SnailAudioStartSpeak  ERROR  ");
        }
    }

    /// <summary>
    /// Turns playout on for the room's handle, with the same missing-room message as the speak
    /// methods; the client's return value is not checked.
    /// </summary>
    public void SnailAudioStartPlayout(int roomtype)
    {
        if (!AudioPlatform) return;
        if (myUnitySnailAudioClient == null)
            return;
       
        SnailAudioHuserInfo huserInfo = GetSnailAudioRoomType(roomtype);
        if (huserInfo == null)
        {
            LogSystem.LogWarning(" no roomtype =  " + roomtype + " room");
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UI800116"));
            return;
        }
        myUnitySnailAudioClient.SnailAudioEnablePlayout(huserInfo.huserClient, true);
    }
    public void SnailAudioEndPlayout(int roomtype)
    {
        if (!AudioPlatform) return;
        if (myUnitySnailAudioClient == null)
            return;
    
        SnailAudioHuserInfo huserInfo = GetSnailAudioRoomType(roomtype);
        if (huserInfo == null)
        {
            LogSystem.LogWarning(" no roomtype =  " + roomtype + " room");
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UI800116"));
            return;
        }

        myUnitySnailAudioClient.SnailAudioEnablePlayout(huserInfo.huserClient, false);
    }
    /// <summary>
    /// Allows a send when the room type matches the last accepted one or when at least two real
    /// seconds have passed since SetSendPublicCDVoice. For example, after a send in type 1 at t=10,
    /// a type 2 attempt at t=11 is refused, while type 1 at t=11 is allowed. Each allowed check
    /// records the room type.
    /// </summary>
    public bool GetSendPublicCDVoice(int roomType)
    {
        if ( roomType != mpublicType && Time.realtimeSinceStartup - mpublicTime < 2f)
        {
            return false;
        }
        mpublicType = roomType;
        return true;
    }
    /// <summary>
    /// Called after a successful send; starts the two-second window checked by
    /// GetSendPublicCDVoice.
    /// </summary>
    public void SetSendPublicCDVoice()
    {
        mpublicTime = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// 是否冷却中
    /// </summary>
    public bool GetSnailAudioMessageLimitTime(int roomType)
    {
        if (null == mTimeLimit)
        {
            return false;
        }
        if (!mTimeLimit.ContainsKey(roomType))
        {
            return false;
        }

        float time = mTimeLimit[roomType] - Time.realtimeSinceStartup;
        if (time > 0)
        {
            if(time < 1f)
            {
                time = 1f;
            }
            SnailAudioMessageErrorHander(101, (int)time);
            return true;
        }
        return false;
    }
    /// <summary>
    ///  发送限制计时，冷却中无法发送
    /// </summary>
    public void SetSnailAudioLimitTime(int roomType)
    {

        if (mTimeLimitRang == null) return;
        if (mTimeLimitRang.ContainsKey(roomType))
        {
            if (mTimeLimit == null) mTimeLimit = new Dictionary<int, float>();
            if (!mTimeLimit.ContainsKey(roomType))
            {
                mTimeLimit.Add(roomType, Time.realtimeSinceStartup + mTimeLimitRang[roomType]);
            }
            else
                mTimeLimit[roomType] = Time.realtimeSinceStartup + mTimeLimitRang[roomType];

        }
    }
    /// <summary>
    /// Private messages, which have a non-empty touser, skip the room cooldown. Playback in
    /// progress is stopped first, and an active recording refuses the new one. After that the
    /// public two-second check runs, and recording starts only if it passes. On success the state
    /// becomes RECORDING and background music stops.
    /// </summary>
    public bool SnailAudioMessageStart(int roomtype, string touser = "")
    {
        if (!AudioPlatform) return false;
        if (string.IsNullOrEmpty(touser))
        {
            if (GetSnailAudioMessageLimitTime(roomtype))
            {
                return false;
            }
        }
        
            
        // A missing room is reported through SnailAudioTools.TileNoAddRoom instead of a log
        // warning.
        SnailAudioHuserInfo huserInfo = GetSnailAudioRoomType(roomtype);
        if (huserInfo == null)
        {
            SnailAudioTools.TileNoAddRoom(roomtype);
            return false;
        }
        if (PlayAudioState == AudioMessageState.PLAYING)
        {
            SnailAudioMessageStopPlay();
        }
        else if (PlayAudioState == AudioMessageState.RECORDING || playAudioState == AudioMessageState.SEND)
        {
            // A message still in SEND state stops blocking once the sendTimeLock cooldown has
            // ended. The state is then reset directly, so no sound callback fires. While the lock
            // is active, this check also reports error 101.
            if (playAudioState == AudioMessageState.SEND && !GetSnailAudioMessageLimitTime(sendTimeLock))
            {
                playAudioState = AudioMessageState.STOP;
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice016"), 1f);
                return false;
            }
        }

        if (GetSendPublicCDVoice(roomtype) == false)
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice018"), 1f);
            return false;
        }

        // Uses scaled Time.time for the length check, while the cooldowns use real time.
        lockAudioMessageTime = Time.time;
        string messageExtra = string.Empty;
        if (myUnitySnailAudioClient != null)
        {
            bool isbool = myUnitySnailAudioClient.SnailAudioMessageStartRecord(huserInfo.huserClient, mRoleExtend, messageExtra, touser);
            if (isbool)
            {
                PlayAudioState = AudioMessageState.RECORDING;
                DragonAudio.StopBackgroundMusic();
            }
            else
            {
                // On failure the background music is restarted and the UIVoice017 text is shown.
                DragonAudio.RePlayBackgroundMusic();
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice017"), 1f);
            }
            return isbool;
        }
        return false;
    }
    
    /// <summary>
    /// Acts only while recording. With the default limits of 1 and 15 s, a 0.6 s recording reports
    /// record state 1 and a 16 s recording reports state 2. Both are stopped with true, as in the
    /// cancel path. A 5 s recording is stopped with false, moves to SEND and starts both send
    /// cooldowns.
    /// </summary>
    public void SnailAudioMessageEnd(int roomtype, bool bCancel)
    {
        if (!AudioPlatform) return;
        if (myUnitySnailAudioClient == null)
            return;
        if (PlayAudioState != AudioMessageState.RECORDING)
            return;
        if (!bCancel)
        {
            float time = Time.time - lockAudioMessageTime;
            if (time < audioMintime)
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice006"), 1f);
                // SnailAudioRecordMessageHandler also resets PlayAudioState to STOP before
                // notifying RecordStateCallBack.
                SnailAudioRecordMessageHandler(roomtype, 1);
                myUnitySnailAudioClient.SnailAudioMessageStopRecord(true);
            }
            else if (time > audioMaxtime)
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice007"), 1f);
                SnailAudioRecordMessageHandler(roomtype, 2);
                myUnitySnailAudioClient.SnailAudioMessageStopRecord(true);
            }
            else
            {
                bool isbool = myUnitySnailAudioClient.SnailAudioMessageStopRecord(false);
                if (!isbool)
                {
                    // If the stop call fails, the state returns to STOP and no cooldown starts.
                    PlayAudioState = AudioMessageState.STOP;
                }
                else
                {
                    PlayAudioState = AudioMessageState.SEND;
                    // This lock is later checked in SnailAudioMessageStart before a leftover SEND
                    // state is cleared.
                    SetSnailAudioLimitTime(sendTimeLock);
                    SetSendPublicCDVoice();
                }
            }
        }
        else
        {
            // Cancelling reports record state 3 and skips the length checks.
            SnailAudioRecordMessageHandler(roomtype, 3);
            myUnitySnailAudioClient.SnailAudioMessageStopRecord(true);
        }
    }
    /// <summary>
    /// Does nothing while recording or sending. A second call during playback stops it instead, so
    /// the method toggles. PLAYING is set before the client call so the sound callback fires, and
    /// it is reverted to STOP if the call fails. The end of normal playback arrives through
    /// OnEvent.
    /// </summary>
    public void SnailAudioMessageStartPlay(int roomtype, string messageUrl)
    {
        if (!AudioPlatform) return;
        if (myUnitySnailAudioClient == null)
            return;
        SnailAudioHuserInfo huserInfo = GetSnailAudioRoomType(roomtype);
        if (huserInfo == null)
        {
            LogSystem.LogWarning("SnailAudioMessageStartPlay()  huserInfo  is null ");
            // 找不到对应的语音房间
            SnailAudioTools.TileNoAddRoom(roomtype);
            return;
        }
        LogSystem.LogWarning("SnailAudioMessageStartPlay()  PlayAudioState  is : " + PlayAudioState);
        if (PlayAudioState == AudioMessageState.RECORDING || PlayAudioState == AudioMessageState.SEND)
        {
            return;
        }
        if (PlayAudioState == AudioMessageState.PLAYING)
        {
            SnailAudioMessageStopPlay();
            return;
        }
        PlayAudioState = AudioMessageState.PLAYING;
        bool isbool = myUnitySnailAudioClient.SnailAudioMessageStartPlay(huserInfo.huserClient, messageUrl);
        LogSystem.LogWarning("SnailAudioMessageStartPlay()  PlayAudioState  is  isBool: " + isbool);
        if (!isbool)
        {
            PlayAudioState = AudioMessageState.STOP;
        }
    }

    /// <summary>
    /// Does nothing unless something is playing; the state is set to STOP before the client is told
    /// to stop.
    /// </summary>
    public void SnailAudioMessageStopPlay()
    {
        if (!AudioPlatform) return;
        if (myUnitySnailAudioClient == null)
            return;
        if (PlayAudioState != AudioMessageState.PLAYING)
        {
            return;
        }
        PlayAudioState = AudioMessageState.STOP;
        myUnitySnailAudioClient.SnailAudioMessageStopPlay();
    }

    public string GetUseridExtend()
    {
        return mRoleExtend;
    }

    public void SetUseridExtend(string extend)
    {
        mRoleExtend = extend;
    }

    /// <summary>
    /// 修改UserExtend
    /// </summary>
    public void SetServerUseridExtend(string extend)
    {
        if (mRoleExtend != extend)
        {
            mRoleExtend = extend;
            // The count is read before copying the keys, and the loop indexes the copied list.
            int count = mSnailAudioRoonKey.Count;
            if (count > 0)
            {
                List<int> inkeylist = new List<int>(mSnailAudioRoonKey.Keys);
                for (int i = 0; i < count; i++)
                {
                    SnailAudioHuserInfo huserInfo = GetSnailAudioRoomType(inkeylist[i]);
                    if (huserInfo != null)
                    {
                        huserInfo.OnSetUserExtendsChange(mRoleExtend);
                    }

                }
            }
        }
    }

    /// <summary>
    /// 玩家是否在附近
    /// </summary>
    public bool GetRoleNearby(int sceneID, Vector3 pos)
    {
        if (sceneID == getRoleScene && MathUtils.Distance2DLessEqual(pos, getRolePosition, getNearDistance))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 登陆状态
    /// </summary>
    public void SnailAudioLoginStateHandler(int roomtype, int loginState)
    {
        try
        {
            if (LoginStateCallBack != null)
            {
                LoginStateCallBack(roomtype, loginState);
            }
            else
            {
                LogSystem.LogWarning("LoginStateCallBack null");
            }
        }
        catch (Exception ex)
        {
            LogSystem.LogWarning("SnailAudioMessageHandlerex = " + ex);
        }
    }
    /// <summary>
    /// Forwards phone-state changes from OnEvent and catches callback exceptions the same way.
    /// </summary>
    public void SnailAudioPhoneStateChangedHander()
    {
        try
        {
            if (PhoneStateCallBack != null)
            {
                PhoneStateCallBack();
            }
            else
            {
                LogSystem.LogWarning("PhoneStateCallBack null");
            }
        }
        catch (Exception ex)
        {
            LogSystem.LogWarning("SnailAudioMessageHandlerex = " + ex);
        }
    }
    /// <summary>
    /// Forwards a message for the room type to MessageCallBack and logs any exception it throws.
    /// </summary>
    public void SnailAudioMessageHandler(int roomtype, SnailAudioMessage message)
    {
        try
        {
            if (MessageCallBack != null)
            {
                MessageCallBack(roomtype, message);
            }
            else
            {
                LogSystem.LogWarning("MessageCallBack null");
            }
        }
        catch (Exception ex)
        {
            LogSystem.LogWarning("SnailAudioMessageHandlerex = " + ex);
        }
    }

    /// <summary>
    /// Only END changes state: it resets PLAYING to STOP before the callback runs. START, FAILE and
    /// DOWN are forwarded unchanged, and intval carries args[2] from OnEvent for DOWN and 0
    /// otherwise.
    /// </summary>
    public void SnailAudioPlayMessageHandler(int roomtype, PlayState state,int intval = 0)
    {
        try
        {
            if (state == PlayState.END)
            {
                if (PlayAudioState == AudioMessageState.PLAYING)
                {
                    PlayAudioState = AudioMessageState.STOP;
                }
            }
            if (PlayStateCallBack != null)
            {
                PlayStateCallBack(roomtype, state, intval);
            }
            else
            {
                LogSystem.LogWarning("PlayStateCallBack null");
            }
        }
        catch (Exception ex)
        {
            LogSystem.LogWarning("SnailAudioMessageHandlerex = " + ex);
        }
    }
    /// <summary>
    /// Every state resets PlayAudioState to STOP. State 0 also starts the room's cooldown, but only
    /// when UnitySnailAudioClient.touser is empty, so private messages do not trigger it.
    /// Exceptions from the callback are not caught here.
    /// </summary>
    public void SnailAudioRecordMessageHandler(int roomtype, int state)
    {
        if (state == 0)
        {
            if (string.IsNullOrEmpty(UnitySnailAudioClient.touser))
            {
                SetSnailAudioLimitTime(roomtype);
            }
               
        }

        PlayAudioState = AudioMessageState.STOP;
        if (RecordStateCallBack != null)
        {
            RecordStateCallBack(roomtype, state);
        }
        else
        {
            LogSystem.LogWarning("RecordStateCallBack null");
        }

    }
    /// <summary>
    /// Receives error 101 with seconds from the cooldown check and single ints from room error
    /// events, and passes the argument array unchanged to AudioErrorCallBack.
    /// </summary>
    public void SnailAudioMessageErrorHander(params object[] args)
    {
        if (AudioErrorCallBack != null)
        {
            AudioErrorCallBack(args);
        }
    }
    #endregion
    /// <summary>
    /// args[0] must be the event type boxed as int and args[1] the client handle boxed as long, or
    /// the unboxing casts throw. Events for handles with no registered room are logged and dropped.
    /// The meaning of the later elements depends on the event type.
    /// </summary>
    public void OnEvent(object[] args)
    {
        int type = (int)args[0];
        long key = (long)args[1];
        SnailAudioHuserInfo huserInfo = GetSnailAudioRoom(key);
        if (huserInfo == null)
        {
            LogSystem.LogWarning("================》》》》》玩家未登入语音房间 huserInfo = null " + type);
            return;
        }
        LogSystem.LogWarning(" ==== OnEvent ==== " + type + " ,  RoomType = " + huserInfo.roomtype);
        UnitySnailAudioClient.eEvent id = (UnitySnailAudioClient.eEvent)type;
        switch (id)
        {
            case UnitySnailAudioClient.eEvent.event_logined:
                // A null args[2] is passed on as a null array rather than cast.
                if (args[2] != null)
                {
                    huserInfo.OnLoginSuccessHandler((string[])args[2]);
                }
                else
                {
                    huserInfo.OnLoginSuccessHandler(null);
                }
                break;
            case UnitySnailAudioClient.eEvent.event_loginfailed:
                // Login failure reaches LoginStateCallBack as state 4 and a retry as state 5,
                // alongside state 3 from CreateSnailAudioRoom.
                SnailAudioLoginStateHandler(huserInfo.roomtype, 4);
                break;
            case UnitySnailAudioClient.eEvent.event_failed_try:
                SnailAudioLoginStateHandler(huserInfo.roomtype, 5);
                break;
            case UnitySnailAudioClient.eEvent.event_user_logined:
                huserInfo.IntoHuser((string)args[2]);
                break;
            case UnitySnailAudioClient.eEvent.event_user_leave:
                huserInfo.LeaveHuser((string)args[2]);
                break;
            // A kick is handled the same way as a user leaving.
            case UnitySnailAudioClient.eEvent.event_keckoff:
                huserInfo.LeaveHuser((string)args[2]);
                break;
            case UnitySnailAudioClient.eEvent.event_asyn_logined:
                break;
            case UnitySnailAudioClient.eEvent.event_room_closed:
                break;
            case UnitySnailAudioClient.eEvent.event_user_extends_changed:
                huserInfo.OnUserExtendsChangedHander((string)args[2], (string)args[3]);
                break;
            case UnitySnailAudioClient.eEvent.event_user_phone_state_changed:
                SnailAudioPhoneStateChangedHander();
                break;
            case UnitySnailAudioClient.eEvent.event_speaking:
                break;
            case UnitySnailAudioClient.eEvent.evnet_room_created:
                break;
            case UnitySnailAudioClient.eEvent.event_room_extends_changed:
                huserInfo.OnRoomExtendsChangedHander((string)args[2]);
                break;
            // Both record success and record failure pass 0 as the second argument; only the
            // uploading event passes args[2].
            case UnitySnailAudioClient.eEvent.evt_audiomsg_recordsucceed:
                huserInfo.AudioMessageRecordStateHander(type, 0);
                break;
            case UnitySnailAudioClient.eEvent.evt_audiomsg_recordfailed:
                huserInfo.AudioMessageRecordStateHander(type, 0);
                break;
            case UnitySnailAudioClient.eEvent.evt_audiomsg_record_uploading:
                huserInfo.AudioMessageRecordStateHander(type, (int)args[2]);
                break;
            case UnitySnailAudioClient.eEvent.evt_audiomsg_startplay:
                // Play events go to SnailAudioPlayMessageHandler on the shared instance, where a
                // finished playback clears the PLAYING state.
                Instane.SnailAudioPlayMessageHandler(huserInfo.roomtype, PlayState.START, 0);
                break;
            case UnitySnailAudioClient.eEvent.evt_audiomsg_playfailed:
                Instane.SnailAudioPlayMessageHandler(huserInfo.roomtype, PlayState.FAILE, 0);
                break;
            case UnitySnailAudioClient.eEvent.evt_audiomsg_playsucceed:
                Instane.SnailAudioPlayMessageHandler(huserInfo.roomtype, PlayState.END, 0);
                break;
            case UnitySnailAudioClient.eEvent.evt_audiomsg_playdownloading:
                Instane.SnailAudioPlayMessageHandler(huserInfo.roomtype, PlayState.DOWN, (int)args[2]);
                break;
            case UnitySnailAudioClient.eEvent.evt_msg_recv_message:
                // Received messages and messages sent by this user are both passed to the room
                // with false.
                huserInfo.AudioReceiveMessageHandler((SnailAudioMessage)args[2], false);
                break;
            case UnitySnailAudioClient.eEvent.evt_msg_recv_msglist:
                huserInfo.AudioReceiveMessagesHandler((SnailAudioMessage[])args[2]);
                break;
            case UnitySnailAudioClient.eEvent.evt_msg_send_message:
                huserInfo.AudioReceiveMessageHandler((SnailAudioMessage)args[2], false);
                break;
            case UnitySnailAudioClient.eEvent.evt_msg_get_message:
                break;
            case UnitySnailAudioClient.eEvent.evt_msg_stt_result:
                break;
            case UnitySnailAudioClient.eEvent.event_room_error_info:
                // The room error code in args[2] is forwarded as a single int to
                // AudioErrorCallBack.
                SnailAudioMessageErrorHander((int)args[2]);
                break;
            default:
                break;
        }
    }


}
