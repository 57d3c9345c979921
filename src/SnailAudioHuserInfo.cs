/*
 * Holds the local state of one voice room: the native client handle, the role user, the other
 * users and the received voice messages. Native callbacks feed in through the handler methods.
 * Joins and leaves update the user dictionary, and extends changes update users or the room.
 * Messages are stored by id, forwarded to LanvaVan.Instane, and trimmed to its maxMessageCount.
 * Outgoing changes such as block, kick and extends go to UnitySnailAudioClient through
 * huserClient.
 */
using System;
using System.Collections.Generic;


public class SnailAudioHuserInfo
{
    public SnailAudioHuserInfo(long huserClient, string roleUserid, int roomtype, string roomkey, string roomExtends, bool isRealAudio)
    {
        this.huserClient = huserClient;
        this.roomkey = roomkey;
        this.roomtype = roomtype;
        this.roomExtends = roomExtends;
        // The role user only gets an id here; the constructor never calls init on it, unlike the
        // users added through IntoHuser.
        this.roleUser = new SnailAuidoUser(roleUserid);
        this.isRealAudio = isRealAudio;
    }

    void InitRoomInfo()
    {
        LogSystem.LogWarning("InitRoomInfo 1= +" + roomExtends);

    }

    /// <summary>
    /// The dictionaries are emptied, not replaced, so any reference already obtained from
    /// SnailAuidoUsers or AudioMessages sees the cleared contents.
    /// </summary>
    public void ClearRoomInfo()
    {
        if (this.SnailAuidoUsers != null)
        {
            this.SnailAuidoUsers.Clear();
        }

        if (this.AudioMessages != null)
        {
            this.AudioMessages.Clear();
        }
    }
    #region 房间用户信息
    public bool isRealAudio { get; set; }
    public int roomtype { get; set; }
    public string roomkey { get; set; }
    public long huserClient { get; set; }
    public SnailAuidoUser roleUser { get; set; }


    public string roomExtends { get; set; }

    private Dictionary<string, SnailAuidoUser> snailAuidoUsers = new Dictionary<string, SnailAuidoUser>();
    public Dictionary<string, SnailAuidoUser> SnailAuidoUsers
    {
        get { return snailAuidoUsers; }
        set { snailAuidoUsers = value; }
    }

    /// <summary>
    /// Returns null both for an unknown id and when the dictionary has been set to null.
    /// </summary>
    public SnailAuidoUser GetSnailAuidoUser(string userid)
    {
        if (SnailAuidoUsers != null && SnailAuidoUsers.ContainsKey(userid))
            return SnailAuidoUsers[userid];
        return null;
    }
    #endregion

    #region 房间语音信息
    private Dictionary<uint, SnailAudioMessage> audioMessages = new Dictionary<uint, SnailAudioMessage>();
    public Dictionary<uint, SnailAudioMessage> AudioMessages
    {
        get { return audioMessages; }
        set { audioMessages = value; }
    }
    /// <summary>
    /// Logs every lookup, and also logs again when the id is absent before returning null.
    /// </summary>
    public SnailAudioMessage GetSnailAudioMessage(uint messageId)
    {
        LogSystem.LogWarning("GetSnailAudioMessage = " + messageId.ToString());
        if (AudioMessages.ContainsKey(messageId))
        {
            return AudioMessages[messageId];
        }
        LogSystem.LogWarning("语音不在列表中");
        return null;
    }

    #endregion

    #region 房间用户语音事件相应函数
    /// <summary>
    /// The users array is not used; success only logs the room extends and reports login state 3
    /// for this room type.
    /// </summary>
    public void OnLoginSuccessHandler(string[] users)
    {
        this.InitRoomInfo();
        LanvaVan.Instane.SnailAudioLoginStateHandler(this.roomtype, 3);

    }

    /// <summary>
    /// Reports state 4 when tryLogin is false and state 5 when it is true.
    /// </summary>
    public void OnLoginErrorHander(bool tryLogin)
    {
        if (!tryLogin)
        {

            LanvaVan.Instane.SnailAudioLoginStateHandler(this.roomtype, 4);
        }
        else
        {

            LanvaVan.Instane.SnailAudioLoginStateHandler(this.roomtype, 5);
        }
    }

    /// <summary>
    /// A user is added and initialised with the native handle only on first sight, so a repeated
    /// join for the same id is ignored and the stored object is kept.
    /// </summary>
    public void IntoHuser(string userid)
    {
        if (SnailAuidoUsers != null && !SnailAuidoUsers.ContainsKey(userid))
        {
            SnailAuidoUser newSnailAuidoUser = new SnailAuidoUser(userid);
            newSnailAuidoUser.init(this.huserClient, false);
            SnailAuidoUsers.Add(userid, newSnailAuidoUser);
        }
    }

    /// <summary>
    /// The role user is never removed, so a leave event for the local player keeps its entry.
    /// </summary>
    public void LeaveHuser(string userId)
    {
        if (userId == this.roleUser.userid)
            return;
        if (SnailAuidoUsers != null && SnailAuidoUsers.ContainsKey(userId))
        {
            SnailAuidoUsers.Remove(userId);
        }
    }

    public void AudioBlockUser(string userid, bool block)
    {
        bool result = UnitySnailAudioClient.snail_audio_block_user(this.huserClient, userid, block);
    }

    /// <summary>
    /// When the native kick call returns false for another user, that user is still dropped from
    /// the local dictionary; a true result leaves the dictionary unchanged.
    /// </summary>
    public bool AudioKickOff(string userid)
    {
        bool result = UnitySnailAudioClient.snail_audio_kick_off(this.huserClient, userid);
        if (!result && userid != this.roleUser.userid)
            this.LeaveHuser(userid);
        return result;
    }

    /// <summary>
    /// The local copy is updated before the native call, so roleUser.extend holds the new value
    /// whatever the call does.
    /// </summary>
    public void OnSetUserExtendsChange(string extends)
    {

        this.roleUser.extend = extends;
        UnitySnailAudioClient.snail_audio_set_extends(this.huserClient, this.roleUser.userid, extends);
    }

    public void OnUserExtendsChangedHander(string userid, string extend)
    {
        SnailAuidoUser saUser = GetSnailAuidoUser(userid);
        if (saUser != null)
        {
            saUser.extend = extend;
        }
    }

    /// <summary>
    /// Only sends the change to the native client; roomExtends is updated later by
    /// OnRoomExtendsChangedHander.
    /// </summary>
    public void OnRoomExtendsChanged(string extends)
    {
        UnitySnailAudioClient.snail_audio_set_room_extends(this.huserClient,extends);
    }

    public void OnRoomExtendsChangedHander(string roomExtends)
    {
        this.roomExtends = roomExtends;
    }
    #endregion

    #region 房间语音消息响应函数
    /// <summary>
    /// Removes the surplus over maxMessageCount by taking keys in dictionary enumeration order. For
    /// example, 52 stored messages with a maximum of 50 give delNumber 2, and the first two keys in
    /// that order are removed.
    /// </summary>
    private void SetSnailVoiceNumber()
    {
        int delNumber = AudioMessages.Count - LanvaVan.Instane.maxMessageCount;
        if (delNumber <= 0)
            return;
        List<uint> delList = new List<uint>(AudioMessages.Keys);
        for (int i = 0; i < delNumber; i++)
        {
            AudioMessages.Remove(delList[i]);
        }
    }

    /// <summary>
    /// A duplicate message id is only logged. A new message is stored, forwarded to the handler,
    /// and the store trimmed afterwards, so the handler always sees the new message even if
    /// trimming then removes it.
    /// </summary>
    private void AddAudioMessage(SnailAudioMessage message)
    {
        if (!AudioMessages.ContainsKey(message.messageID))
        {
            AudioMessages.Add(message.messageID, message);
            LanvaVan.Instane.SnailAudioMessageHandler(this.roomtype, message);

            SetSnailVoiceNumber();
        }
        else
        {

            LogSystem.LogWarning("AddAudioMessage +++++>> message.messageID = " + message.messageID);
        }
    }

    /// <summary>
    /// roleMessage is true only when the sender id equals the role user's id. bfirstRead defaults
    /// to false for single live messages.
    /// </summary>
    public void AudioReceiveMessageHandler(SnailAudioMessage message,bool bfirstRead = false)
    {

        message.bfirstRead = bfirstRead;

        if (message.sendMessageUserID == this.roleUser.userid)
        {
            message.roleMessage = true;
        }
        else
        {
            message.roleMessage = false;
        }

        AddAudioMessage(message);

    }

    /// <summary>
    /// Messages delivered in a batch are all flagged with bfirstRead true. An empty array does
    /// nothing.
    /// </summary>
    public void AudioReceiveMessagesHandler(SnailAudioMessage[] messages)
    {

        int messageNumber = messages.Length;
        if (messageNumber > 0)
        {
            for (int i = 0; i < messageNumber; i++)
            {
                AudioReceiveMessageHandler(messages[i], true);
            }
        }
    }

    /// <summary>
    /// Background music is replayed for every state before the switch. A recognition result reports
    /// record state 0, speech data reports 3, and the upload and other codes report nothing.
    /// </summary>
    public void AudioMessageRecordStateHander(int state, int Speed = 0)
    {
        DragonAudio.RePlayBackgroundMusic();
        switch ((SnailAudioCode)state)
        {
            case SnailAudioCode.SAC_SPEECH_RECOGN_RESULT:
                LanvaVan.Instane.SnailAudioRecordMessageHandler(this.roomtype, 0);
                break;
            case SnailAudioCode.SAC_SPEECH_DATA:
                LanvaVan.Instane.SnailAudioRecordMessageHandler(this.roomtype, 3);
                break;
            case SnailAudioCode.SAC_SPEECH_DATA_UPLOAD:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unknown ids are ignored. For a known message the incoming text is word-filtered, marked as
    /// converted, and the same stored object is sent to the message handler again.
    /// </summary>
    public void SnailAudioMessageToHander(uint messageId, string text)
    {
        if (AudioMessages.ContainsKey(messageId))
        {
            SnailAudioMessage currMessage = AudioMessages[messageId];
            currMessage.bAudioToText = true;
            text = FilterManager.FilterWords(text);
			currMessage.text = text;

            LanvaVan.Instane.SnailAudioMessageHandler(this.roomtype, currMessage);
        }
    }

    private void OnEventErrorCode(int eErrorCode)
    {
        LogSystem.LogWarning((UnitySnailAudioClient.eErrCode)eErrorCode);
    }

    private void OnUserLoginError(string error = "")
    {

        LogSystem.LogWarning("=====" + error + "======+" + this.roomtype);
    }
    #endregion


}


/// <summary>
/// The extends string may carry extra fields after '#': text at index 1 and, with three or more
/// parts, sender position and scene at index 2.
/// </summary>
public class SnailAudioMessage
{
    public SnailAudioMessage(uint messageID,string msgUserid, string msgExtend,int messageType,ulong msgSendTime, int msgSpanTime, string msgURL)
    {
        LogSystem.LogWarning("SnailAudioMessage  error== >>index = messageID = " + messageID.ToString() + " , msgUserid = " + msgUserid
            + " , msgExtend = " + msgExtend + " ,messageType = " + messageType.ToString() + "msgSendTime = " + msgSendTime.ToString() + " ,msgURL =  " + msgURL);
        this.messageID = messageID;
        this.sendMessageUserID = msgUserid;
        this.messageExtend = msgExtend;
        // Splitting happens before the '@' check, so only the first part is searched for a
        // recipient. For example, "ext@u2#hi#1,2,3;5" gives messageExtend "ext", recipient "u2",
        // text "hi", and scene info "1,2,3;5".
        if (this.messageExtend.Contains("#"))
        {
            string[] infos = this.messageExtend.Split('#');
            if (infos.Length == 2)
            {
                this.messageExtend = infos[0];
                this.text = infos[1];
            }
            else
            {
                this.messageExtend = infos[0];
                this.text = infos[1];
                SetSendInfo( infos[2] );
            }
        }
        
        // With '@' the message is private and the part after it is the recipient id. Any parts
        // after a second '@' are ignored.
        if (this.messageExtend.Contains("@"))
        {
            string[] names = this.messageExtend.Split('@');
            this.touserMessageUserID = names[1];
            this.messageExtend = names[0];
            this.bPrivateinfo = true;
        }
        else
        {
            this.touserMessageUserID = string.Empty;
            this.bPrivateinfo = false;

        }

        this.messageType = messageType;
        this.messageTime = msgSendTime;
        this.messageContent = msgURL;
        this.messageTimeSpan = msgSpanTime;

        // Text counts as converted only when it is non-empty and differs from
        // UnitySnailAudioClient.codeText, and only then is it word-filtered.
        if (string.IsNullOrEmpty(this.text) || this.text.Equals(UnitySnailAudioClient.codeText))
        {
            bAudioToText = false;
        }
        else
        {
            bAudioToText = true;
            this.text = FilterManager.FilterWords(this.text);
        }

        bfirstRead = false;
    }

    public int huserMessage { get; set; }

    public uint messageID { get; set; }

    public string sendMessageUserID { get; set; }

    public string touserMessageUserID { get; set; }

    public string messageExtend { get; set; }

    public ulong messageTime { get; set; }

    public int messageType { get; set; }

    public string messageContent { get; set; }

    public int messageContentLength { get; set; }

    public int messageTimeSpan { get; set; }

    public bool roleMessage { get; set; }

    /// <summary>
    /// 是否已读
    /// </summary>
    public bool bfirstRead { get; set; }

    public bool bPrivateinfo { get; set; }

    public bool bAudioToText { get; set; }

    public string text { get; set; }
    public int roomType { get; set; }
    public UnityEngine.Vector3 senderPos { get; set; }
    public int senderScene { get; set; }

    /// <summary>
    /// The info must hold at least one ';'. The part before it is parsed as the position, and the
    /// scene is set only if the part after it parses as an int.
    /// </summary>
    private void SetSendInfo( string info )
    { 
        if (string.IsNullOrEmpty(info) || info.Split(';').Length < 2)
            return;
        senderPos = UtilTools.ParseVector3(SnailAudioTools.GetRoleSceneInfo(info, 0)); ;
        int scene;
        if (int.TryParse(SnailAudioTools.GetRoleSceneInfo(info, 1), out scene))
            senderScene = scene;
    }

}
