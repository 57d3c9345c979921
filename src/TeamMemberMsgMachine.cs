/*
 * Keeps a caller-supplied callback fed with the map positions of teammates in the player's current
 * scene. Construction needs the callback and the local role's data object, reads the player's
 * name, then sends a team info request, registers OnTeamInfoChanged on the team record and calls
 * it once to push the current state. Each record change builds a flat list of X,Y floats for
 * online teammates in the same scene, excluding the player, and passes it to the callback. Update
 * repeats the request every refreshCount calls, and Dispose unregisters the record callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;

public class TeamMemberMsgMachine : MapMsgMachine
{
    const int refreshCount = 100;
    bool inited = false;
    int i_timeCounter = 0;
    // 队伍信息事件
    TeamMemRecord teamMemRecord = null;
    // 外部调用
    Action<VarList> refreshTeamMemberCallBack;
    /// <summary>
    /// Filled from the role's Name property and compared with each member name so the player's own
    /// entry is skipped.
    /// </summary>
    string playerName = string.Empty;

    /// <summary>
    /// 队员信息请求
    /// </summary>
    /// <param name="showTeamMemFunc"></param>
    public TeamMemberMsgMachine(Action<VarList> showTeamMemFunc)
    {
        inited = false;
        if (showTeamMemFunc == null)
        {
            return;
        }
        // 记录 外部调用
        this.refreshTeamMemberCallBack = showTeamMemFunc;
        teamMemRecord = TeamRecordData;
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            ObjectManager.mRole.mDataObject.QueryPropStringW("Name", ref playerName);
        }
        else
        {
            // Without a role object the flag stays false, so no request is sent, no record
            // callback is registered and Update does nothing, although the callback field was
            // already set.
            return;
        }

        inited = true;
        OnStart();
    }

    void OnStart()
    {
        // 更新队员信息,请求队员位置
        ReqForTeamMemInfo();
        // 加入消息驱动事件
        TeamRecordData.RegistCallback(OnTeamInfoChanged);
        // 初始化 同场景队员信息
        OnTeamInfoChanged(RecordMode.ADD, null, null, 0);
    }

    /// <summary>
    /// 队伍信息更新
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="teamdata"></param>
    /// <param name="item"></param>
    /// <param name="row"></param>
    void OnTeamInfoChanged(RecordMode mode, Record<TeamMemRecord.TeamMemData> teamdata, TeamMemRecord.TeamMemData item, int row)
    {
        // 物件销毁后无法使用
        if(this == null)
        {
            return;
        }
        // A null Data list is treated as an empty team, so the callback still receives an empty
        // list instead of being skipped.
        List<TeamMemRecord.TeamMemData> teamMemData = TeamRecordData.Data;
        if(teamMemData == null)
        {
            teamMemData = new List<TeamMemRecord.TeamMemData>();
        }
        // 从战队信息更新队员XY
        VarList benchmarkNode = VarList.GetVarList();
        for(int i = 0; i < teamMemData.Count; i ++)
        {
            TeamMemRecord.TeamMemData teamMem = teamMemData[i];
            if(teamMem.memName.Equals(playerName))
            {
                continue;
            }
            // 屏蔽不同场景的人,或不在线的人
            if(teamMem.roleSceneId != GameSceneManager.sceneID || teamMem.online == 0)
            {
                continue;
            }
            // Positions go in as pairs, so two qualifying members give four floats: x1, y1, x2,
            // y2.
            benchmarkNode.AddFloat(teamMem.posX);
            benchmarkNode.AddFloat(teamMem.posY);
        }

        // 处理 同场景队员位置传递
        refreshTeamMemberCallBack(benchmarkNode);
        // Collect runs as soon as the callback returns, so the list is only meant to be read
        // during that call.
        benchmarkNode.Collect();
    }

    void ReqForTeamMemInfo()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, 7);
    }

    TeamMemRecord TeamRecordData
    {
        get
        {
            // Fetched from Instance on first use and then cached, and the constructor also stores
            // it in the same field.
            if(teamMemRecord == null)
            {
                teamMemRecord = Instance.Get<TeamMemRecord>();
            }
            return teamMemRecord;
        }
    }

    public override void Update()
    {
        if (!inited)
        {
            return;
        }
        i_timeCounter++;
        // Greater-or-equal: the counter reaches 100 on the hundredth call, so a request goes out
        // every 100 Update calls.
        if (i_timeCounter >= refreshCount)
        {
            i_timeCounter = 0;

            // 更新队员位置数据
            ReqForTeamMemInfo();
        }
    }

    public override void Dispose()
    {
        // 关闭回调
        TeamRecordData.UnRegistCallback(OnTeamInfoChanged);
    }
}
