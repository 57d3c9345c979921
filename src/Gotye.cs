using System;

using UnityEngine;
using SimpleJSON;

public class Gotye :  MonoBehaviour
{
    private int miCurrentTryJoinChannel = 0;
    private int miTotalTryJoinChannel = 5;
    private static Gotye _Instance;
    public UserDelegate mChannelChange = new UserDelegate();
    public UserDelegate mTalkIngChange = new UserDelegate();
    public bool bInited = false;
    public bool bInChannel
    {
        get
        {
            return mbInChannel;
        }
        set
        {
            mbInChannel = value;
            mChannelChange.ExecuteCalls();
        }
    }
    private bool mbInChannel = false;

    private bool bCanTalk = false;
    public bool bReceiveMsg = true;

    public bool bTalkIng
    {
        get
        {
            return mbTalkIng;
        }
        set
        {
            mbTalkIng = value;
            mTalkIngChange.ExecuteCalls();
        } 
    }

    private bool mbTalkIng = false;

    private bool m_reciveServerInfo = false;
    public bool recived
    {
        get
        {
            return m_reciveServerInfo;
        }
    }


    private string mstrAppkey = string.Empty;
    private string mstrUserUid = string.Empty;
    private string mstrNickname = string.Empty;
    private string mstrPassword = string.Empty;
    private string mstrChannelInfo = string.Empty;
    private string mstrChannelPassword = string.Empty;

    public GotyeChannelType meChannelType
    {
        get;
        set;
    }

    public float mfDeviceVoice = -1.0f;

    public bool bOpenGotye = true;
    public bool mbAutoSpeek = false;
    private void Awake()
    {
        _Instance = this;

        bOpenGotye = CanOpenGotye();
        // 语音聊天配置
        string strRepeatNum = GameConfigManager.GetConfigDataById("GotyeTryRepeatNum");
        miTotalTryJoinChannel = UtilTools.IntParse(strRepeatNum);
        LogSystem.LogWarning("Gotye Try Repeat Num:", miTotalTryJoinChannel, "  Gotey ", bOpenGotye);
    }


    public bool CanOpenGotye()
    {
        string processorType = SystemInfo.processorType;
        string noSupportCpu = GameConfigManager.GetConfigDataById("GotyeNoSupportCPU");
        string[] cpus = noSupportCpu.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < cpus.Length; i++)
        {
            if (processorType.IndexOf(cpus[i]) != -1)
            {
                return false;
            }
        }
        return true;
    }

	public static Gotye CreateGotye()
    {
        GameObject gotyeObt = GameObject.Find("Gotye");
        Gotye gotye = null;
        if (gotyeObt == null)
        {
            gotyeObt = new GameObject();
            gotye = gotyeObt.AddComponent<Gotye>();
            gotyeObt.AddComponent<GotyeTransfer>();
            gotyeObt.name = "Gotye";
        }
        else
        {
            gotye = gotyeObt.GetComponent<Gotye>();
        }
        return gotye;
    }

    public static Gotye getInstance
    {
        get
        {
            if (_Instance == null)
                CreateGotye();
            return _Instance;
        }
    }

    public void GotyeRequestInfo()
    {
        if (!bOpenGotye)
        {
            return;
        }
        SceneMode sceneMode = NationData.GetSceneMode();
        LogSystem.LogWarning("GotyeRequestInfo::" + sceneMode);
        // 判断是否有资格进入语音
        if (sceneMode == SceneMode.NationWarFight && !NationData.NationWarEndOrClose())
        {
            if (meChannelType != GotyeChannelType.NationWar && !bInited)
            {
                InitInfo();
                this.meChannelType = GotyeChannelType.NationWar;
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_VOICE_MESSAGE, 0, (int)this.meChannelType);
                LogSystem.LogWarning("GotyeRequestInfo:: nationWar");
            }
        }
        else if (sceneMode == SceneMode.GuildTowerDenfese)
        {
            if (meChannelType != GotyeChannelType.Guild && !bInited)
            {
                InitInfo();
                this.meChannelType = GotyeChannelType.Guild;
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_VOICE_MESSAGE, 0, (int)this.meChannelType);
                LogSystem.LogWarning("GotyeRequestInfo:: guild");
            }
        }
    }

    private void InitInfo()
    {
        mstrAppkey = string.Empty;
        mstrUserUid = string.Empty;
        mstrNickname = string.Empty;
        mstrPassword = string.Empty;
        mstrChannelInfo = string.Empty;
        mstrChannelPassword = string.Empty;
    }

    private void GotyeSpeakChange(params object[] args)
    {
        if (bInChannel == false)
        {
            return;
        }
        // 不语音
        if (SystemSetting.Speak != bReceiveMsg)
        {
            bReceiveMsg = SystemSetting.Speak;
            if (bReceiveMsg)
            {
                // 取消静音
                VoiceChannel.VoiceChannelPlugin.Restore();
            }
            else
            {
                // 设置静音
                VoiceChannel.VoiceChannelPlugin.Mute();
            }
        }
    }

    #region  外部接口
    public void GotyeReciveInfo()
    {
        m_reciveServerInfo = true;
    }

    public void GotyeInit(string strApplyId)
    {
        miCurrentTryJoinChannel = 0;
        mstrAppkey = strApplyId;
        LogSystem.LogWarning("AppKey:" + strApplyId);
        if (bInited)
        {
            if (bInChannel)
                VoiceChannel.VoiceChannelPlugin.ExitChannel();
            VoiceChannel.VoiceChannelPlugin.Exit();
        }
        bInited = true;
        try
        {
            bCanTalk = false;
            VoiceChannel.VoiceChannelPlugin.SetDebugLog(false);
            VoiceChannel.VoiceChannelPlugin.Init(strApplyId);
            VoiceChannel.VoiceChannelPlugin.AddCallback(name);
        }
        catch (Exception ex)
        {
            LogSystem.Log("GotyeInit::", ex.ToString());
        }

        SystemSetting.speakCallback.AppendCalls(GotyeSpeakChange);

    }


    public void GotyeExit()
    {
        try
        {
            ChangeAudioSourceStatus(false);
            bCanTalk = false;
            if (bInited)
            {
                LogSystem.LogWarning("GotyeExit");
                if (bInChannel)
                    VoiceChannel.VoiceChannelPlugin.ExitChannel();
                LogSystem.LogWarning("VoiceChannelPlugin exit begin");
                VoiceChannel.VoiceChannelPlugin.Exit();
                LogSystem.LogWarning("VoiceChannelPlugin exit end");
                SystemSetting.speakCallback.RemoveCalls(GotyeSpeakChange);
                VoiceChannel.VoiceChannelPlugin.RemoveCallback(name);
                LogSystem.LogWarning("VoiceChannelPlugin exit end");
                bInited = false;
            }
            meChannelType = GotyeChannelType.NONE;

            bReceiveMsg = true;
            bTalkIng = false;
            bInChannel = false;
            m_reciveServerInfo = false;
        }
        catch (Exception ex)
        {
            LogSystem.LogError(ex.ToString());
        }
    }

    public void GotyeLogin(string strUserID, string strNickname, string strPassword)
    {
        LogSystem.LogWarning("GotyeLogin:" + strUserID + " " + strNickname);
        mstrUserUid = strUserID;
        mstrNickname = strNickname;
        mstrPassword = strPassword;
        try
        {
            VoiceChannel.VoiceChannelPlugin.SetLoginInfo(mstrUserUid, mstrNickname, mstrPassword);
        }
        catch (Exception ex)
        {
            LogSystem.Log("GotyeLogin::", ex.ToString());
        }
    }
    public void GotyeJoinChannel(string strChannelInfo, string strChannelPassword)
    {
#if UNITY_ANDROID

        if (Application.platform == RuntimePlatform.Android)
        {
            mfDeviceVoice = SnailPluginsUtils.getInstance.U3dGetDeviceVoiceValue();
        }

#endif


        mstrChannelInfo = strChannelInfo;
        mstrChannelPassword = strChannelPassword;
        LogSystem.LogWarning("GotyeJoinChannel:" + strChannelInfo);
        try
        {
            VoiceChannel.VoiceChannelPlugin.JoinChannel(strChannelInfo, strChannelPassword);
        }
        catch (Exception ex)
        {
            LogSystem.Log("GotyeJoinChannel::", ex.ToString());
        }
    }

    public void ChangeAudioSourceStatus(bool bMute)
    {
        UnityEngine.Object[] arrayAudioClips = GameObject.FindObjectsOfType(typeof(AudioSource));
        if(arrayAudioClips !=null)
        {
            for (int i = 0; i < arrayAudioClips.Length; ++i )
            {
                AudioSource audioSource = arrayAudioClips[i] as AudioSource;
                if (audioSource != null)
                {
                    audioSource.mute = bMute;
                }
            }
        }
    }

    public void GotyeStartTalking()
    {
        LogSystem.LogWarning("GotyeStartTalking");
        ChangeAudioSourceStatus(true);
        try
        {
            if (!bInChannel)
            {
                LogSystem.LogWarning("GotyeStartTalking not in Channel");

                Gotye gotye = Gotye.getInstance;
                if (gotye != null)
                {
                    string strAppkey = gotye.mstrAppkey;
                    string strUserUid = gotye.mstrUserUid;
                    string strChannelInfo = gotye.mstrChannelInfo;

                    gotye.GotyeInit(strAppkey);
                    gotye.GotyeLogin(strUserUid, strUserUid, string.Empty);
                    gotye.GotyeJoinChannel(strChannelInfo, string.Empty);
                }
            }
            bCanTalk = true;
            VoiceChannel.VoiceChannelPlugin.StartTalking();
        }
        catch (Exception ex)
        {
            LogSystem.Log("GotyeStartTalking::", ex.ToString());
        }
    }

    public void GotyeStopTalk()
    {
        if (mbAutoSpeek)
        {
            mbAutoSpeek = false;
        }
        ChangeAudioSourceStatus(false);
        bCanTalk = false;
        LogSystem.LogWarning("GotyeStopTalk");
        try
        {
            VoiceChannel.VoiceChannelPlugin.StopTalking();
        }
        catch (Exception ex)
        {
            LogSystem.Log("GotyeStopTalk::", ex.ToString());
        }
    }

    #endregion

    public void onExit(string param)
    {
        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onExit", param);
        }
    }
        
    public void onJoinChannel(string param)
    {
        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onJoinChannel", param);
        }       
    }

    private void SetDeviceVoice()
    {
#if UNITY_ANDROID

        if (Application.platform == RuntimePlatform.Android)
        {
            float value = SnailPluginsUtils.getInstance.U3dGetDeviceVoiceValue();
            if (mfDeviceVoice != value)
            {
                SnailPluginsUtils.getInstance.U3dSetDeviceVoiceValue(mfDeviceVoice);
            }
        }

#endif
    }

    public void onGetChannelMember(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onGetChannelMember", param);
        }
    }

    public void onGetUserNickname(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onGetUserNickname", param);
        }
    }
    public void onExitChannel(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onExitChannel", param);
        }
    }
    public void onChannelRemoved(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onChannelRemoved", param);
        }
    }
    public void onRemoveChannelMember(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onRemoveChannelMember", param);
        }
    }
    public void onSilencedStateChanged(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onSilencedStateChanged", param);
        }
    }
    public void onMuteStateChanged(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onMuteStateChanged", param);
        }
    }

    public void onStartTalking(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onStartTalking", param);
        }
    }

    public void onStopTalking(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onStopTalking", param);
        }
    }





    public void notifyChannelMemberTypes(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("notifyChannelMemberTypes", param);
        }
    }
    public void notifyChannelTalkMode(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("notifyChannelTalkMode", param);
        }
    }

    public void onGetChannelDetail(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onGetChannelDetail", param);
        }
    }

    public void onError(string param)
    {

        GotyeTransfer gotyetransfer = Instance.Get<GotyeTransfer>();
        if (gotyetransfer != null)
        {
            gotyetransfer.TransferEvent("onError", param);
        }
    }


    #region 事件处理
    public void on_gotye_Exit(string param)
    {
        if (mbAutoSpeek)
        {
            mbAutoSpeek = false;
        }
        LogSystem.LogWarning("onExit: " + param);
        JSONNode jsonNode = JSONNode.Parse(param);
        if (jsonNode == null)
        {
            return;
        }
        bool bSucc = false;
        if (bool.TryParse(jsonNode["success"], out bSucc) && bSucc)
        {
            bInChannel = false;
            SetDeviceVoice();

        }
    }

    public void on_gotye_JoinChannel(string param)
    {
        LogSystem.LogWarning("onJoinChannel: " + param);
        JSONNode jsonNode = JSONNode.Parse(param);
        if (jsonNode == null)
        {
            return;
        }

        bool bSucc = false;
        if (bool.TryParse(jsonNode["success"], out bSucc) && bSucc)
        {
            LogSystem.LogWarning("join Channel Success ");
            bInChannel = true;
            GotyeSpeakChange(SystemSetting.Speak);
            SetDeviceVoice();
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_VOICE_MESSAGE, 1);
            if (mbAutoSpeek)
            {
                mbAutoSpeek = false;
                GotyeStartTalking();
            }
        }
        else
        {
            LogSystem.LogWarning("join Channel failed ", miCurrentTryJoinChannel, "  ", miTotalTryJoinChannel);
            if (miCurrentTryJoinChannel < miTotalTryJoinChannel)
            {
                miCurrentTryJoinChannel++;
                GotyeJoinChannel(mstrChannelInfo, mstrChannelPassword);
            }
        }
    }

    public void on_gotye_GetChannelMember(string param)
    {
        LogSystem.LogWarning("onGetChannelMember: " + param);
    }

    public void on_gotye_GetUserNickname(string param)
    {
        LogSystem.LogWarning("onGetUserNickname: " + param);
    }

    public void on_gotye_ExitChannel(string param)
    {
        if (mbAutoSpeek)
        {
            mbAutoSpeek = false;
        }
        LogSystem.LogWarning("onExitChannel: " + param);
        JSONNode jsonNode = JSONNode.Parse(param);
        if (jsonNode == null)
        {
            return;
        }
        bool bSucc = false;
        if (bool.TryParse(jsonNode["success"], out bSucc) && bSucc)
        {
            bInChannel = false;
        }
    }

    public void on_gotye_ChannelRemoved(string param)
    {
        LogSystem.LogWarning("onChannelRemoved: " + param);
    }

    public void on_gotye_RemoveChannelMember(string param)
    {
        LogSystem.LogWarning("onRemoveChannelMember: " + param);
    }

    public void on_gotye_SilencedStateChanged(string param)
    {
        LogSystem.LogWarning("onSilencedStateChanged: " + param);
    }
    public void on_gotye_MuteStateChanged(string param)
    {
        LogSystem.LogWarning("onMuteStateChanged: " + param);
        JSONNode jsonNode = JSONNode.Parse(param);
        if (jsonNode == null)
        {
            return;
        }
        bool muted = false;
        if (bool.TryParse(jsonNode["muted"], out muted))
        {
            if (muted == bReceiveMsg)
            {
                bReceiveMsg = !muted;
                SystemSetting.Speak = bReceiveMsg;
            }
        }
    }

    public void on_gotye_StartTalking( string param)
    {
        LogSystem.LogWarning("onStartTalking: " + param);
        JSONNode jsonNode = JSONNode.Parse(param);
        if (jsonNode != null)
        {
            string userId = jsonNode["userId"];

            LogSystem.LogWarning( userId + " " + mstrUserUid + " " + (userId == mstrUserUid));
            if (userId == mstrUserUid)
            {
                if (bCanTalk)
                {
                    bTalkIng = true;
                }
                else
                {
                    GotyeStopTalk();
                }
            }
        } 
    }

    public void on_gotye_StopTalking(string param)
    {
        if (mbAutoSpeek)
        {
            mbAutoSpeek = false;
        }
        LogSystem.LogWarning("onStopTalking: " + param);
        JSONNode jsonNode = JSONNode.Parse(param);
        if (jsonNode != null)
        {
            string userId = jsonNode["userId"];
            LogSystem.LogWarning(userId + " " + mstrUserUid + " " + (userId == mstrUserUid));
            if (userId == mstrUserUid)
            {
                bTalkIng = false;
            }
        }
    }

    public void on_gotye_notifyChannelMemberTypes(string param)
    {
        LogSystem.LogWarning("notifyChannelMemberTypes: " + param);
    }

    public void on_gotye_notifyChannelTalkMode(string param)
    {
        LogSystem.LogWarning("notifyChannelTalkMode: " + param);
    }

    public void on_gotye_GetChannelDetail(string param)
    {
        LogSystem.LogWarning("onGetChannelDetail: " + param);
    }

    public void on_gotye_Error(string param)
    {
        if (mbAutoSpeek)
        {
            mbAutoSpeek = false;
        }
        if (!string.IsNullOrEmpty(param))
        {
            JSONNode jsonNode = JSONNode.Parse(param);
            if (jsonNode != null)
            {
                string exception = jsonNode["exception"];

                if (!string.IsNullOrEmpty(exception))
                {
                    ErrorType errorType = (ErrorType)(int.Parse(exception));

                    LogSystem.LogWarning("onError: " + errorType);
                } 
                else 
                {
                    LogSystem.LogWarning("onError: " + param);
                }
            }
            else 
            {
                LogSystem.LogWarning("onError: " + param);
            }
        }
    }
    #endregion
}
