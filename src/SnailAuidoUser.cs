/// <summary>
/// Wraps one voice-room user id with its native handle and extends string. init looks up the handle
/// and reads extends from the native client. For the role user it also reads the speak and block
/// flags and, when the local extend from LanvaVan differs, writes it back to the native user.
/// </summary>
public class SnailAuidoUser
{
    public SnailAuidoUser(string userid)
    {
        this.userid = userid;
    }

    public void init(long huserClient, bool role = false)
    {
        this.huser = UnitySnailAudioClient.snail_audio_get_user_by_id(huserClient, this.userid);
        this.extend = SnailAudioTools.GetIntPtrToString(UnitySnailAudioClient.snail_user_get_extends(this.huser));
        if (role)
        {
            this.daisableSpeak = UnitySnailAudioClient.snail_user_get_IsDisableSpeak(this.huser);
            this.blocked = UnitySnailAudioClient.snail_user_get_IsBlocked(this.huser);
            string uesridExtend = LanvaVan.Instane.GetUseridExtend();
            if (uesridExtend != extend)
            {
                extend = uesridExtend;
                UnitySnailAudioClient.snail_audio_set_extends(huserClient, userid, extend);
            }
        }
    }

    public long huser { get; set; }

    public string userid { get; set; }

    public string extend { get; set; }

    public bool daisableSpeak { get; set; }

    public bool blocked { get; set; }
}
