/*
 * Connects the game's chat system to the LanvaVan voice platform, and every entry point except the
 * toggles returns early when LanvaVan.AudioPlatform is off. InitAudio loads the saved auto-play
 * flags for each chat type, starts the platform, sets its send limits and hooks RegisterAudio to
 * role creation. RegisterAudio packs the role's details into an extend string and installs the
 * four platform callbacks. Incoming voice messages are unpacked, filtered, possibly auto-played
 * and added to chat history, while play-state callbacks drive chat item animations and pause or
 * resume background music through the shared skillVoice_AudioControl flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonAudio
{
    /// <summary>
    /// Sub-message ids sent as the first element of CLIENT_CUSTOMMSG_VOICE; the implicit values run
    /// 0 to 5, so ReportJoinChannelStatus goes out as 5.
    /// </summary>
    private enum eSnailVoiceSubMsg_C2S
    {
        eSnailVoiceSubMsg_C2S_NULL,
        eSnailVoiceSubMsg_C2S_JoinChannel,
        eSnailVoiceSubMsg_C2S_LeaveChannel,
        eSnailVoiceSubMsg_C2S_LeaveAllChannel,
        eSnailVoiceSubMsg_C2S_RequestUID,
        eSnailVoiceSubMsg_C2S_ReportJoinChannelStatus
    }

    /// <summary>
    /// Implicit values 0 to 5 are compared with the raw int state passed to LoginVoiceRoomState, so
    /// Logined is 3 and LoginFailed is 4.
    /// </summary>
    public enum eVoiceLoginStatus
    {
        eVoiceLoginStatus_NotExist,
        eVoiceLoginStatus_NotLogin,
        eVoiceLoginStatus_Logining,
        eVoiceLoginStatus_Logined,
        eVoiceLoginStatus_LoginFailed,
        eVoiceLoginStatus_LoginFailedTry
    }

    public static int roleMainRoomType = 0;//主room

    /// <summary>
    /// Read fresh from the role's Name property on each access and used as the platform user id
    /// when creating a room.
    /// </summary>
    public static string roleuserid
    {
        get
        {
            return CHelper.QueryPropertyWideString(ObjectManager.mRole, "Name");
        }
    }

    public static int roleAppId
    {
        get
        {
            return Config.mSnailVoiceAppId;
        }
    }

    /// <summary>
    /// False while voice playback has paused the music; RePlayBackgroundMusic acts only when it is
    /// false, so END and FAILE together resume the music only once.
    /// </summary>
    public static bool skillVoice_AudioControl = true;

    /// <summary>
    /// Chat type ids with auto-play on, kept in memory and mirrored to PlayerPrefs by SetAutoplay.
    /// </summary>
    private static List<int> bAutoplay = new List<int>();
    //是否保存到PlayPrefs

    private static string AutoPlaySnail = "AUTOSNAILAUDIO";

    /// <summary>
    /// The key is the prefix plus the ChatType member name, or the plain number if the value has no
    /// named member; a missing key reads as 0, meaning off.
    /// </summary>
    static bool GetAutoSnailAudio(int type)
    {
        string prefKey = AutoPlaySnail + ((ChatDataManager.ChatType)type).ToString();
        if (PlayerPrefs.GetInt(prefKey, 0) == 1)
            return true;
        return false;
    }

    static void SetAutoSnailAudio(int type, bool isOpen)
    {
        int openValue = isOpen == true ? 1 : 0;
        string prefKey = AutoPlaySnail + ((ChatDataManager.ChatType)type).ToString();
        PlayerPrefs.SetInt(prefKey, openValue);
    }

    /// <summary>
    /// Scans chat types 0 through 10 inclusive, so a flag saved for a higher type is never loaded.
    /// </summary>
    static void initAutoSnailAudio()
    {
        for (int i = 0; i <= 10; i++)
        {
            if (GetAutoSnailAudio(i))
            {
                bAutoplay.Add(i);
            }

        }
    }

    /// <summary>
    /// PlayerPrefs are written only when the in-memory state actually changes, so repeating the
    /// same call does nothing.
    /// </summary>
    public static void SetAutoplay(int type, bool bAuto)
    {
        if (bAuto)
        {
            if (!bAutoplay.Contains(type))
            {
                bAutoplay.Add(type);
                SetAutoSnailAudio(type, true);
            }


        }
        else
        {
            if (bAutoplay.Contains(type))
            {
                bAutoplay.Remove(type);
                SetAutoSnailAudio(type, false);
            }

        }
    }

    public static bool bAytoPlay(int type)
    {
        if ((bAutoplay != null) && bAutoplay.Contains(type))
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Saved auto-play flags are loaded before the platform starts; if LanvaVan's InitAudio returns
    /// false, no limits are set and RegisterAudio is never hooked, so no callbacks get installed.
    /// </summary>
    public static void InitAudio(object[] args)
    {
        LogSystem.LogError("DragonAudio InitAudio 11111");

        if (LanvaVan.AudioPlatform == false)
            return;


        initAutoSnailAudio();

        LogSystem.LogError("DragonAudio InitAudio 22222");
        if (LanvaVan.Instane.InitAudio(1.0f, 15f))
        {
            LogSystem.LogError("DragonAudio InitAudio 333");

            // Room types 2 and 1 get their send limits from config, and the sendTimeLock type gets
            // 0.
            LanvaVan.Instane.SetLimitTime(2, Config.VoiceWorldTimeLimit);
            LanvaVan.Instane.SetLimitTime(1, Config.VoiceCountryTimeLimit);
            LanvaVan.Instane.SetLimitTime(LanvaVan.Instane.sendTimeLock, 0f);
            LogSystem.LogError("DragonAudio InitAudio 444");
            LogSystem.LogWarning("InitAudio");
            // Types 5 and 4 are forced on and saved on every init, overriding any earlier choice
            // to turn them off.
            SetAutoplay(5, true);
            SetAutoplay(4, true);

            //首次登陆角色才加载
            CEventSystem.GetInstance().AddEvent(ClientEventType.RoleObject_Add, RegisterAudio);

        }

    }

    /// <summary>
    /// Packs name, guild, VIP level, country title, guild title, head resource and nation in that
    /// order; SnailAudioReceiveMessageCallBack reads them back by index 0 to 6, so both sides must
    /// keep the same order.
    /// </summary>
    public static void SetRoleExtenInfo(ref String roleExtend)
    {
        String roleName = CHelper.QueryPropertyWideString(ObjectManager.mRole, "Name");
        String roleGuild = CHelper.QueryRoleGuildName();
        int roleVIPLevel = CHelper.QueryPropertyInt(ObjectManager.mRole, "VipLevel", 0);
        int countryTitle = (int)ObjectManager.mRole.mOfficial;
        LogSystem.LogWarning("RegisterAudio countryTitle 0:" + countryTitle);
        int guildTitle = ObjectManager.mRole.miGuildPosition;

        String headReSource = CHelper.QueryPropertyString(ObjectManager.mRole, "Resource");
        int roleNation = 0;
        //是否跨服场景
        if (ChatDataManager.IsNotCrossScene())
        {
            roleNation = CHelper.QueryRoleNation();
            LogSystem.LogWarning("RegisterAudio ination 1:" + roleNation + " Rolename:" + ObjectManager.mRole.Name);
        }
        else
        {
            roleNation = CHelper.QueryPropertyInt(ObjectManager.mRole, "Camp", 0);
            LogSystem.LogWarning("RegisterAudio ination 2:" + roleNation + "Rolename:" + ObjectManager.mRole.Name);
        }
        roleExtend =
        SnailAudioTools.GetStringExtends(roleName, roleGuild, roleVIPLevel, countryTitle,
                                            guildTitle, headReSource, roleNation);
    }

    /// <summary>
    /// Runs on RoleObject_Add, so the extend string reflects the role's data at that moment; it
    /// resets the play state to STOP before installing the callbacks.
    /// </summary>
    public static void RegisterAudio(object[] args)
    {

        if (LanvaVan.AudioPlatform == false)
            return;
        LogSystem.LogWarning("RegisterAudio");


        string roleExtend = string.Empty;
        SetRoleExtenInfo(ref roleExtend);
        LanvaVan.Instane.PlayAudioState = AudioMessageState.STOP;
        LanvaVan.Instane.SetUseridExtend(roleExtend);

        LanvaVan.Instane.MessageCallBack = SnailAudioReceiveMessageCallBack;

        LanvaVan.Instane.PlayStateCallBack = SnailAudioSendMessageState;

        LanvaVan.Instane.LoginStateCallBack = LoginVoiceRoomState;

        LanvaVan.Instane.AudioErrorCallBack = SnailAudioErrorMessageCallBack;

    }


    public static void LoginVoiceRoom(int roomType, string roomKey, string roomExtra, bool realAudoFlag)
    {
        if (LanvaVan.AudioPlatform == false)
            return;

        LogSystem.LogWarning("LoginVoiceRoom  roleuserid" + roleuserid + "  roleAppId:" + roleAppId
            + " roomType:" + roomType + " roomKey:" + roomKey + " roomExtra:" + roomExtra + " realAudoFlag:" + realAudoFlag);

        // With an empty role name no room is created.
        if (roleuserid == string.Empty || roleuserid == string.Empty)
        {
            LogSystem.LogWarning("SnailAudio  userid null");
            return;
        }
        LanvaVan.Instane.CreateSnailAudioRoom(roleuserid, roleAppId, roomType, roomKey, roomExtra, realAudoFlag);
    }

    public static void LogoutVoiceRoom(int roomType)
    {
        if (LanvaVan.AudioPlatform == false)
            return;

        LogSystem.LogWarning("  LogoutVoiceRoom   == " + (roomType));
        LanvaVan.Instane.SignOutAuidoRoomtype(roomType);
    }

    /// <summary>
    /// A failed login signs out of that room type and reports failure only when the main audio
    /// button is hidden; Logined reports success. Every state, including intermediate ones, is sent
    /// to the server as [5, roomtype, state].
    /// </summary>
    public static void LoginVoiceRoomState(int roomtype, int state)
    {

        if (state == (int)eVoiceLoginStatus.eVoiceLoginStatus_LoginFailed)
        {
            LanvaVan.Instane.SignOutAuidoRoomtype(roomtype);

            if (!LanvaVan.Instane.bShowMainAudioButton)
                CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMSnailVoiceLogin, false);
        }
        else if (state == (int)eVoiceLoginStatus.eVoiceLoginStatus_Logined)
        {
            CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMSnailVoiceLogin, true);
        }

        LogSystem.LogWarning("Login Voice Room State = state" + state + ",roomtype = " + roomtype);

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_VOICE, new object[] { (int)eSnailVoiceSubMsg_C2S.eSnailVoiceSubMsg_C2S_ReportJoinChannelStatus, roomtype, state });
    }

    public static void AutoPlayVoice(bool isSelfMsg, bool isHadRead, int chatType, string msgContent)
    {
        // Plays only unread messages from other players whose chat type has auto-play on.
        if (isSelfMsg == false && isHadRead == false && bAytoPlay(chatType))
        {
            LanvaVan.Instane.SnailAudioMessageStartPlay(chatType, msgContent);
        }

    }

    /// <summary>
    /// Messages with an empty extend string are dropped. Numeric fields go through Int32.Parse, so
    /// a non-numeric field throws here.
    /// </summary>
    public static void SnailAudioReceiveMessageCallBack(int roomtype, SnailAudioMessage message)
    {
        if (string.IsNullOrEmpty(message.messageExtend))
        {
            LogSystem.LogWarning("message.messageExtend = " + message.messageExtend);
            return;
        }
        String roleName = SnailAudioTools.GetUseridInfo(message.messageExtend, 0);
        String roleGuild = SnailAudioTools.GetUseridInfo(message.messageExtend, 1);
        int roleVIPLevel = System.Int32.Parse(SnailAudioTools.GetUseridInfo(message.messageExtend, 2));
        int countryTitle = System.Int32.Parse(SnailAudioTools.GetUseridInfo(message.messageExtend, 3));
        int guildTitle = System.Int32.Parse(SnailAudioTools.GetUseridInfo(message.messageExtend, 4));
        String headResource = SnailAudioTools.GetUseridInfo(message.messageExtend, 5);
        // Milliseconds to seconds; for example, 1500 becomes 1 because the long cast drops the
        // fraction.
        long timeStamp = (long)(message.messageTime / 1000);
        int roleNation = System.Int32.Parse(SnailAudioTools.GetUseridInfo(message.messageExtend, 6));
        int ctype = roomtype;
        // Private messages are filed under chat type 0 whatever room they came from.
        if (message.bPrivateinfo)
        {
            ctype = 0;
        }
        if (!BlackNameInfo.IsBlackFriend(roleName))
        {
            bool isSelfMsg = roleName == ObjectManager.mRole.Name;

            // && binds tighter than ||, so the Camp comparison applies only to type 9; the
            // sender's own messages pass for any type.
            if (isSelfMsg ||
                ctype == 0 ||
                ctype == 1 ||
                ctype == 2 ||
                ctype == 4 ||
                ctype == 5 ||
                ctype == 8 ||
                ctype == 10 ||
                ctype == 9 && roleNation == CHelper.QueryPropertyInt(ObjectManager.mRole, "Camp", 0))
            {
                AutoPlayVoice(isSelfMsg, message.bfirstRead, ctype, message.messageContent);
                ChatDataManager.AddSpeechInfos((ChatDataManager.ChatType)ctype, ChatDataManager.MessageType.AudioMessage, roleName, message.text,
                                                roleGuild, roleVIPLevel, countryTitle, guildTitle, headResource, timeStamp, roleNation, message.touserMessageUserID,
                                                message.messageContent, message.messageTimeSpan, message.bAudioToText, message.bfirstRead);
            }


        }


    }

    /// <summary>
    /// START animates the clicked item and pauses the music, END stops the playing item's animation
    /// and resumes the music, and FAILE only resumes it.
    /// </summary>
    public static void SnailAudioSendMessageState(int roomtype, PlayState state, int intval)
    {

        string str = ((ChatDataManager.ChatType)roomtype).ToString() + " Audio  Play" + state.ToString() + "  , speed = " + intval.ToString();

        LogSystem.LogError("SnailAudioSendMessageState():" + str);

        ChatItem clickvoiceitem = null;
        ChatItem voiceplayitem = null;

        var chatpanel = GUIManager.GetViewRuning<ChatPanel>("ChatPanel");
        if (chatpanel != null)
        {
            clickvoiceitem = chatpanel.GetClickVoiceItem();
            voiceplayitem = chatpanel.GetVoicePlayItem();
        }

        // Assigned after ChatPanel, so when both panels are running, the cross panel's items are
        // used.
        var crosschatpanel = GUIManager.GetViewRuning<CrossChatPanel>("CrossChatPanel");
        if (crosschatpanel != null)
        {
            clickvoiceitem = crosschatpanel.GetClickVoiceItem();
            voiceplayitem = crosschatpanel.GetVoicePlayItem();
        }

        switch (state)
        {
            case PlayState.END:
                if (voiceplayitem != null)
                {
                    voiceplayitem.VoiceSpAnimStop();
                }

                RePlayBackgroundMusic();

                break;
            case PlayState.START:
                if (clickvoiceitem != null)
                {
                    clickvoiceitem.VoiceSpAnimPlay();
                }

                StopBackgroundMusic();
                break;
            case PlayState.FAILE:
                RePlayBackgroundMusic();
                break;
            default:
                break;
        }
    }

    //用于语音播放之后恢复游戏音乐的播放
    public static void RePlayBackgroundMusic()
    {
        // Resets the flag even when the music setting is off, so the next StopBackgroundMusic
        // starts from a consistent state.
        LogSystem.LogWarning("RePlayBackgroundMusic");
        if (!skillVoice_AudioControl)
        {
            skillVoice_AudioControl = true;
            if (SystemSetting.Music)
            {
                GameSceneManager.PlayBgSound(false);
            }

        }
    }

    //用于语音播放之前关闭游戏音乐的播放
    public static void StopBackgroundMusic()
    {
        LogSystem.LogWarning("StopBackgroundMusic");
        // Cleared whatever the music setting is, so a later END or FAILE always restores it.
        skillVoice_AudioControl = false;
        if (SystemSetting.Music)
        {
            Instance.Get<SoundControl>().StopMusicBack();
        }
    }

    public static void SnailAudioErrorMessageCallBack(object[] args)
    {
        // Only codes 17 and 101 show text; all other codes are ignored.
        int err = (int)args[0];
        if (err == 17)
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice012"));
        }
        else if (err == 101)
        {
            // args[1] must be a boxed int, or the unboxing cast throws.
            float limitTime = (int)args[1];
            SystemText.ShowNoneSystemText(string.Format(TextManager.GetSysString("sys_chat_to_frequently"), limitTime));
        }
    }

    public static void SnailAudioRecordStateCallBack(int roomtype, int state)
    {
        // Any nonzero state shows the UIVoice015 text with the extra argument 1f.
        if (state != 0)
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice015"), 1f);
        }
    }

    public static bool bOnPress()
    {
        // Returns false on every call.
        return false;
    }

}
