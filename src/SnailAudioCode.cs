/// <summary>
/// Voice message record events, as SnailAudioHuserInfo.AudioMessageRecordStateHander gets them:
/// the UnitySnailAudioClient.eEvent numbers (recorded, record failed, uploading).
/// </summary>
public enum SnailAudioCode
{
    SAC_SPEECH_RECOGN_RESULT = 21,
    SAC_SPEECH_DATA = 22,
    SAC_SPEECH_DATA_UPLOAD = 23,
}
