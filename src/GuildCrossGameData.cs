/*
 * Holds client-side state for the cross-server guild battle: registration and match summaries, a
 * roster split into groups, and flags that stop prompts from repeating. One instance is created on
 * first request and shared. The group list starts empty. It must be built by ClearGroupData and
 * padded by AddEmptyMember. After that, members can be looked up, moved between groups or removed,
 * and each change keeps every group's member count and average battle value in step. The remaining
 * methods send the two GVG battle requests, open the guild cross panel, or show system prompts by
 * filling pooled PromptType objects in view callbacks.
 */
using System;
using System.Collections.Generic;
using System.Text;
//帮派跨服战数据类

public class GuildCrossGameData
{
    // 单例对象
    private static GuildCrossGameData instance;
    
    //报名帮派赛信息
    public GuildMatchData guildMatchData;
    
    //帮派战成员信息
    public GuildMemberData guildMemberData;
    
    public CrossLeagueMatchData crossleagueData;
    
    public CrossLeagueAllMemberData crossallmemberData;
    
    /// <summary>
    /// Participating groups sit at indices 0 to N-1, where N is cross const 2, and the watch group
    /// sits at index N. With N = 4 the watch group is index 4 and Count is 5.
    /// </summary>
    public List<GroupData> groupList = new List<GroupData>();
    
    /// <summary>
    /// Refers to one of the entries in groupList rather than a copy. ClearGroupData resets it to
    /// null, and AdjustGroupMember points it at the new group when the local role is moved.
    /// </summary>
    public GroupData mGroupData;// 记录在哪个小组
    
    public bool dataInited = false;
    
    public string lockPeopleName = string.Empty;
    
    /// <summary>
    /// Static, so unlike the instance fields it keeps its value through ClearInstance.
    /// </summary>
    public static bool saveGroupAlerted = false;
    
    public bool promoted = false;

    private int mateResult = -1;//成功not0失败0

    private bool isrefrsh = false;
    
    /// <summary>
    /// Creates the empty data objects but not the groups; groupList stays empty until
    /// ClearGroupData runs.
    /// </summary>
    GuildCrossGameData()
    {
    	guildMatchData = new GuildMatchData();
    	guildMemberData = new GuildMemberData();
    	crossleagueData = new CrossLeagueMatchData();
    	crossallmemberData = new CrossLeagueAllMemberData();
    }
    
    public static GuildCrossGameData Instance()
    {
    	// Created on first call with no locking. After ClearInstance the next call builds a new
    	// object, so promoted, isrefrsh and mateResult start over.
    	if(instance == null)
    	{
    		instance = new GuildCrossGameData();
    	}
    	return instance;
    }
    
     public static void ClearInstance()
    {
    	instance = null;
    }
    
    /// <summary>
    /// Appends rather than replaces, so callers clear groupList first, as ClearGroupData does. At
    /// least one participating group is needed, because groupList[0] is read after the loop.
    /// </summary>
    private void InitGroupData()
    {
    	int CrossMatchGroup = GuildCrossData.GetGuildCrossConst(2);//获取分组数目
    	for(int i = 0; i < CrossMatchGroup; i++)
    	{
    		GroupData grpData = new GroupData();
    		grpData.openStatus = false;
    		grpData.groupType = 0;
    		grpData.groupIndex = i;
    		groupList.Add(grpData);
    	}
    	groupList[0].openStatus = true; //第一小组默认全开
    	GroupData watchGroup = new GroupData();
    	watchGroup.openStatus = false;
    	watchGroup.groupType = 1;
    	watchGroup.groupIndex = CrossMatchGroup;
    	groupList.Add(watchGroup); //观战
    }
    
    /// <summary>
    /// The list is emptied before InitGroupData appends to it; without that, a second call would
    /// double the groups.
    /// </summary>
    public void ClearGroupData()
    {
    	dataInited = false;
    	groupList.Clear();
    	mGroupData = null;
    	InitGroupData();
    }
    
    /// <summary>
    /// The loop runs up to N inclusive, so the watch group is padded too. Groups are only topped
    /// up: with cross const 4 = 5 and a group holding 3 members, two empty slots are added, and a
    /// group already holding 5 or more is left alone.
    /// </summary>
    public void AddEmptyMember()
    {
    	int CrossMatchGroup = GuildCrossData.GetGuildCrossConst(2);//获取分组数目
    	int CrossMatchGroup2 = GuildCrossData.GetGuildCrossConst(4);//获取小组成员个数
    	for(int i = 0; i < CrossMatchGroup + 1; i ++)
    	{
    		GroupData groupData = groupList[i];
    		for(int j = groupData.memberList.Count; j < CrossMatchGroup2; j++)
    		{
    			GroupMemberData memberData = new GroupMemberData();
    			memberData.isEmpty = true;
    			groupData.memberList.Add(memberData);
    		}
    	}
    }
    /// <summary>
    /// 检测组员列表里第一个空的member
    /// </summary>
    /// <param name="groupIndex">分组序号</param>
    /// <returns></returns>
    public GroupMemberData GetFirstEmptyMember(int groupIndex)
    {
    	// Only the upper bound is checked; any index past the last group returns null.
    	if(groupList.Count <= groupIndex)
    	{
    		return null;
    	}
    	List<GroupMemberData> memberList = groupList[groupIndex].memberList;
    	// AdjustGroupMember and ExitMatch move freed slots to the end of the list, so this
    	// normally returns the slot just after the filled ones.
    	for(int i = 0; i < memberList.Count; i++)
    	{
    		if(memberList[i].isEmpty)
    		{
    			return memberList[i];
    		}
    	}
    	return null;
    }
    /// <summary>
    /// 获取玩家所在的组别
    /// </summary>
    /// <param name="playerName"></param>
    /// <returns></returns>
    public GroupData GetGroupData(string playerName)
    {
    	for(int i = 0; i < groupList.Count; i++)
    	{
    		List<GroupMemberData> memberList = groupList[i].memberList;
    		for(int j = 0; j < memberList.Count; j++)
    		{
    			// Empty slots are skipped. A cleared slot keeps its old playerName, so it must not
    			// match the group the player left.
    			if(!memberList[j].isEmpty && playerName.Equals(memberList[j].playerName))
    			{
    				return groupList[i];
    		    }
    	    }
        }
        return null;
    }
    
    /// <summary>
    /// Returns the filled slot with this name in one group, or null when the index is past the end
    /// or no filled slot matches.
    /// </summary>
    public GroupMemberData GetMemberByPlayerName(int groupIndex, string playerName)
    {
    	if(groupList.Count <= groupIndex)
    	{
    		return null;
    	}
    	List<GroupMemberData> memberList = groupList[groupIndex].memberList;
    	for(int i = 0; i < memberList.Count; i++)
    	{
    		if(!memberList[i].isEmpty && memberList[i].playerName.Equals(playerName))
    		{
    			return memberList[i];
    		}
    	}
    	return null;
    }
    /// <summary>
    /// 把组员信息先克隆后赋值到空位上
    /// </summary>
    /// <param name="playerName"></param>
    /// <param name="sourceGroup"></param>
    /// <param name="targetGroup"></param>
    public void AdjustGroupMember(string playerName, int sourceGroup, int targetGroup)
    {
    	// Nothing changes unless the player is found in the source group and the target group has
    	// an empty slot.
    	GroupMemberData sourceGroupMemberData = GetMemberByPlayerName(sourceGroup, playerName);
    	if(sourceGroupMemberData == null)
    	{
    		return;
    	}
    	GroupMemberData targetGroupMemberData = GetFirstEmptyMember(targetGroup);
    	if(targetGroupMemberData == null)
    	{
    		return;
    	}
    	// The target slot object is reused and overwritten, including isEmpty, which becomes false
    	// because the source slot was filled.
    	targetGroupMemberData.Clone(sourceGroupMemberData);
    	sourceGroupMemberData.isEmpty = true;
    	List<GroupMemberData> sourceMemberList = groupList[sourceGroup].memberList;
    	// Removing and re-adding the freed object puts it behind the remaining members, so filled
    	// slots stay ahead of empty ones for GetFirstEmptyMember.
    	sourceMemberList.Remove(sourceGroupMemberData);
    	sourceMemberList.Add(sourceGroupMemberData);
    	groupList[sourceGroup].memberCount--;
    	groupList[sourceGroup].MinusBattleValue(sourceGroupMemberData.battleValue);
    	// The count is raised before AddBattleValue because that method divides by memberCount.
    	// Example: a target with 1 member and total 800 gains a 900 player, giving 2 members,
    	// total 1700, average 850. A source with 3 members and total 3000 drops to 2 members and
    	// 2100, average 1050.
    	groupList[targetGroup].memberCount++;
    	groupList[targetGroup].AddBattleValue(sourceGroupMemberData.battleValue);
    	
    	string targetName = string.Empty;
    	if(ObjectManager.mRole != null)
    	{
    		targetName = ObjectManager.mRole.Name;
    	}
    	// The recorded group follows the move only when the moved player is the local role.
    	if(targetName.Equals(playerName))
    	{
    		Instance().mGroupData = groupList[targetGroup];
        }
    }
    
    public void OpenGroup(int totalGroupCount)
    {
    	// The bound excludes the last index, so the watch group is never opened here. With 4
    	// participating groups plus the watch group, a value of 4 opens groups 0 to 3 and a value
    	// of 5 is rejected with a warning.
    	if(totalGroupCount >= groupList.Count)
    	{
    		LogSystem.LogWarning("Out of range!--->", totalGroupCount, ">" , groupList.Count);
    		return;
    	}
    	for(int i = 0; i < totalGroupCount; i++)
    	{
    		groupList[i].openStatus = true;
    	}
    }
    
    /// <summary>
    /// Frees the slot but adds the player to no other group and leaves mGroupData unchanged.
    /// </summary>
    public void ExitMatch(string playerName, int sourceGroup)
    {
    	GroupMemberData memberData = GetMemberByPlayerName(sourceGroup, playerName);
    	if(memberData == null)
    	{
    		return;
    	}
    	// As in AdjustGroupMember, the slot is freed and moved to the end, and memberCount and
    	// the group's battle total are reduced.
    	memberData.isEmpty = true;
    	groupList[sourceGroup].memberCount--;
    	groupList[sourceGroup].MinusBattleValue(memberData.battleValue);
     	List<GroupMemberData> grpMemberList = groupList[sourceGroup].memberList;
    	grpMemberList.Remove(memberData);
    	grpMemberList.Add(memberData);
    }

    public void RequestMainInfo()
    {
        // Reads the static instance rather than this, so Instance() must have been called first.
        // Nothing here sets dataInited, so while it stays false every call sends both requests
        // again.
        if(!instance.dataInited)
        {
            CRoleObject role = ObjectManager.mRole;
            if (role == null)
                return;

            if (string.IsNullOrEmpty(role.GuildName))
                return;

            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GVG_BATTLE, new object[] { 1 });
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GVG_BATTLE, new object[] { 2 });
        }
    }
    
    public void OpenPropmot()
    {
        if(!instance.promoted)
        {
            CRoleObject role = ObjectManager.mRole;
            if (role == null)
                return;
            
            if (string.IsNullOrEmpty(role.GuildName))
                return;
            
            // promoted is set before the view check. A btnstate of 3 or 4 is therefore handled
            // once per instance, even when the panel is already open and no prompt appears.
            if(crossleagueData.btnstate == 3 || crossleagueData.btnstate == 4)
            {
                instance.promoted = true;
                if(!GUIManager.HasView<GuildCrossPanel>())
                {
                    if(!GUIManager.HasView<SystemPrompt>())
                        GUIManager.ShowView<SystemPrompt>();
                    GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
                }
            }
        }
    }

    /// <summary>
    /// View callback for OpenPropmot: shows a pooled prompt with the cancel style whose OK button
    /// opens the guild cross panel.
    /// </summary>
    public void OnCallSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt lview = view as SystemPrompt;
        if (lview != null)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.layer = 3;
            data.title = TextManager.GetUIString("UI30108");
            data.content = TextManager.GetUIString("UIGVG_Star_001");
            data.style = PromptType.Style.CANCEL;
            data.callback_ok = OpenGuildCrossPanel;
            lview.UpdateContent(data);
        }
    }

    private void OpenGuildCrossPanel(PromptType data)
    {
        if (!GUIManager.HasView<GuildCrossPanel>())
        {
            GUIManager.ShowView<GuildCrossPanel>();
        }
    }
    /// <summary>
    /// Acts only when the panel is not yet open: it opens the panel and then asks it to switch to
    /// the Grouping tab.
    /// </summary>
    public void OpenGuildAllocate()
    {
        if (!GUIManager.HasView<GuildCrossPanel>())
        {
            GUIManager.ShowView<GuildCrossPanel>();
            GUIManager.CallViewFunc<GuildCrossPanel>(OpenGuildAllocate, GuildCrossPanel.GuildCrossTabKey.Grouping);
        }
    }
    public void RefreshGuildAllocate()
    {
        if(GUIManager.HasView<GuildCrossPanel>())
        {
            // The shown code only ever sets isrefrsh to true, so the tab switch happens at most
            // once per instance.
            if (!isrefrsh)
            {
                GUIManager.CallViewFunc<GuildCrossPanel>(OpenGuildAllocate, GuildCrossPanel.GuildCrossTabKey.Grouping);
                isrefrsh = true;
            }
        }
    }
    void OpenGuildAllocate(IView view, params object[] args)
    {
        GuildCrossPanel lview = view as GuildCrossPanel;
        // args[0] is the boxed tab enum; it is unboxed as int and then cast back to the enum.
        GuildCrossPanel.GuildCrossTabKey lkey = (GuildCrossPanel.GuildCrossTabKey)(int)args[0];
        // The tab is clicked only if it is not already selected.
        if (lview != null && lview.GetTabIndex() != (int)lkey)
        {
            lview.OnClickTab((int)lkey);
        }
    }
    public void SetMateStatus()
    {
        // Moves mateResult from -1 to 0 once the member's enrollment status is nonzero; the shown
        // code never sets it back.
        if (instance.guildMemberData!=null && instance.guildMemberData.enrollmentStatus != 0)
        {
            instance.mateResult = 0;//报名中0
        }
    }

    public void OnCallSystemPrompt1(IView view, params object[] args)
    {
        SystemPrompt lview = view as SystemPrompt;
        if (lview != null)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.layer = 3;
            data.title = TextManager.GetUIString("UI30108");
            data.content = TextManager.GetUIString("UIGVG_Star_003");
            data.style = PromptType.Style.OK;
            lview.UpdateContent(data);
        }
    }
    public void PrompotMateResult()
    {
        // The prompt needs all of these: enrollment status 4, mateResult not 0 (so SetMateStatus
        // suppresses it), the local role in a participating group, and that group holding fewer
        // members than cross const 7.
        if (instance.guildMemberData.enrollmentStatus == 4)
        {
            if (instance.mateResult != 0)
            {
                int CrossGroupCount = GuildCrossData.GetGuildCrossConst(7);
                if (instance.mGroupData != null && instance.mGroupData.groupType != 1 && instance.mGroupData.memberCount < CrossGroupCount)
                {
                    if (!GUIManager.HasView<SystemPrompt>())
                    {
                        GUIManager.ShowView<SystemPrompt>();
                    }
                    GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt1);
                }
            }
        }
    }
    //打bye奖励
    public void PrompotByeReward(int banggong,int jifen)
    {
        // The prompt text has three lines: the header, the jifen line and the banggong line. It is
        // passed as args[0] to OnCallSystemPrompt2.
        string header = TextManager.GetUIString("UICrossMatch084");
        string pointsLine = UtilTools.StringBuilder(TextManager.GetUIString("UICrossMatch085"), jifen);
        string contributionLine = UtilTools.StringBuilder(TextManager.GetUIString("UICrossMatch086"), banggong);
        string prompt = UtilTools.StringBuilder(header, "\n",pointsLine,"\n",contributionLine);
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }
        GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt2,prompt);
    }
    public void OnCallSystemPrompt2(IView view, params object[] args)
    {
        SystemPrompt lview = view as SystemPrompt;
        if (lview != null)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.layer = 3;
            data.title = TextManager.GetUIString("UI30108");
            // args[0] is the finished text built in PrompotByeReward.
            data.content = args[0].ToString();
            data.style = PromptType.Style.OK;
            lview.UpdateContent(data);
        }
    }
    
    public class GuildMatchData
    {
        public string guildName;// 所在帮派
        public int rank;// 排名
        public int totalMatchCount;// 比赛总场数
        public int totalWinCount;// 胜场
        public int totalFailCount;// 负场
        public int totalDrawCount;// 平场
        public int totalIntegration;// 总积分
        public int ownIntegration;// 排名积分
    }
    
    public class GuildMemberData
    {
        public int thisWeekCount;// 本周剩余助威次数
        public int assistCount;// 总助威次数
        public int enrollmentStatus;// 报名帮派赛成员对阵状态
        public long remainSeconds;// 交换排名结算结束的秒数
        public long saveTime;// 记录欢呼时间
    }
    
    
    /// <summary>
    /// Match schedule and state; time is a countdown backed by the named timer "TimeInner", so only
    /// one such countdown runs at a time.
    /// </summary>
    public class CrossLeagueMatchData
    {
        private int _time;
        public int time
        {
            get
            {
                return _time;
            }
            set
            {
                // Only a changed value has any effect. A positive value replaces the "TimeInner"
                // timer with one counting from that value; zero or a negative value is stored but
                // destroys no timer.
                if(value != _time)
                {
                    _time = value;
                    if(_time>0)
                    {
                        TimerManager.DestroyTimer("TimeInner");
                        TimerManager.AddTimerCount("TimeInner", _time, PeriodTimerCount);
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes the backing field directly, so timer ticks update time without going through the
        /// setter and restarting the timer.
        /// </summary>
        void PeriodTimerCount(int count, params object[] args)
        {
            _time = count;
        }
        public int btnstate; //button访问状态
        public int btstepstate;//BO5分步状态 0
        public int wheel = 1;//轮次赛(1:首轮赛2:听轮赛16:16进8赛4:4进2赛2:决赛)
        public int bestscore;//积分
        public int nextmacth;//下一场比赛倒记时
        public bool bEnd;
        public List<string> matchtimes = new List<string>(); //比赛时间列表
        
    }
    
    public class CrossLeagueAllMemberData
    {
        public int PreCount;
        public int JoinCount;
        public List<MemberData> PreMemberData = new List<MemberData>();
        public List<MemberData> JoinMemberData = new List<MemberData>();
    }
    
    public class MemberData
    {
        public string playername;
        public int job;
        public int sex;
        public int level;
        public int battle;
        public bool isemepty;
    }
    
    public class GroupMemberData
    {
        public bool isEmpty;// 该位置是否为空
        public string playerName;// 玩家名称
        public int sex;// 性别
        public int guildPos;// 职位
        public int playerLevel;// 等级
        public int playerJob;// 职业
        public int battleValue;// 战斗力
        public int assistType;//助威状态
        
        /// <summary>
        /// Copies every field, isEmpty included, onto this existing object.
        /// </summary>
        public void Clone(GroupMemberData otherMemberData)
        {
        	this.isEmpty = otherMemberData.isEmpty;
        	this.playerName = otherMemberData.playerName;
        	this.sex = otherMemberData.sex;
        	this.guildPos = otherMemberData.guildPos;
        	this.playerLevel = otherMemberData.playerLevel;
        	this.playerJob = otherMemberData.playerJob;
        	this.battleValue = otherMemberData.battleValue;
            this.assistType = otherMemberData.assistType;
        }
    }
    
    public class GroupData
    {
        public int groupType;// 小组类型 0:参赛小组 1:观赛小组
        public int groupIndex;// 组序号
        public bool openStatus;// 开放状态
        public int avaBattle;// 平均战力
        public int memberCount;// 小组成员数量
        /// <summary>
        /// Running sum kept so the average can be recomputed after each change.
        /// </summary>
        private int totalBattleValue;
        
        public List<GroupMemberData> memberList = new List<GroupMemberData>();// 成员列表
        
        /// <summary>
        /// Integer division truncates: a total of 1000 over 3 members gives 333. memberCount must
        /// already include the new member; at 0 the division throws DivideByZeroException.
        /// </summary>
        public void AddBattleValue(int battleValue)
        {
        	totalBattleValue += battleValue;
        	avaBattle = totalBattleValue / memberCount;
        }
        
        /// <summary>
        /// The total is clamped at 0, and an empty group gets average 0 instead of a division by
        /// zero.
        /// </summary>
        public void MinusBattleValue(int battleValue)
        {
        	totalBattleValue -= battleValue;
        	if(totalBattleValue < 0)
        	{
        		totalBattleValue = 0;
        	}
        	if(memberCount > 0)
        	{
        		avaBattle = totalBattleValue / memberCount;
        	}else
        	{
        		avaBattle = 0;
        	}
        }
    }
    
}
