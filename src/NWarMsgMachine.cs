/*
 * Nation-war position poller that starts only when both constructor callbacks are non-null. On
 * start it sends the nation-battle custom message with argument 20, and each Update call advances
 * a counter that sends the same request again once it passes refreshCount.
 */
using UnityEngine;

public class NWarMsgMachine : MapMsgMachine
{
    const int refreshCount = 300;
    bool inited = false;
    int i_timeCounter = 0;

    /// <summary>
    /// 城战信息请求
    /// </summary>
    /// <param name="teamFriendFunc"></param>
    /// <param name="pillarFunc"></param>
    public NWarMsgMachine(CustomSystem.OnCustom teamFriendFunc, CustomSystem.OnCustom pillarFunc)
    {
        inited = false;
        if(teamFriendFunc == null || pillarFunc == null)
        {
            return;
        }
        inited = true;
        OnStart();
    }

    void OnStart()
    {
        RequestFriendPos();
    }

    void RequestForTeamInfo()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_BATTLETEAM_POS);
    }

    public void RequestFriendPos()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, 20);
    }

    public override void Update()
    {
        if(!inited)
        {
            return;
        }
        i_timeCounter++;
        // Strict greater-than: the counter resets on reaching 301, so repeat requests go out every
        // 301 Update calls, not every 300.
        if(i_timeCounter > refreshCount)
        {
            i_timeCounter = 0;
            RequestFriendPos();
        }
    }

    public override void Dispose()
    {
        if(!inited)
        {
            return;
        }
    }

   
}
