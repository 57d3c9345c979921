/*
 * Drill-arena map message handler whose only state is a started flag. The constructor sets the
 * flag and runs the empty start hook only when both callbacks are non-null. Update returns at once
 * while the flag is clear, and it has no other work.
 */
using System;
using UnityEngine;
using SysUtils;

/// <summary>
/// 演武场信息更新
/// </summary>
public class DrillBattleMsgMachine : MapMsgMachine
{ 
    bool inited = false;
    /// <summary>
    /// 演武场信息请求
    /// </summary>
    /// <param name="teamFriendFunc"></param>
    /// <param name="pillarFunc"></param>
    public DrillBattleMsgMachine(Action<VarList> teamFriendFunc, Action<VarList> pillarFunc)
    {
        inited = false;
        if (teamFriendFunc == null || pillarFunc == null)
        {
            return;
        }
        inited = true;
        OnStart();
    }

    void OnStart()
    {
    }

    void RequestFriendPos()
    {
        // 更新队员信息,请求队员位置
        DailyFightManager.RequestDailyFightMemberInfo();
    }

    public override void Update()
    {
        if (!inited)
        {
            return;
        }
        
    }

    public override void Dispose()
    {
        
    }
}
