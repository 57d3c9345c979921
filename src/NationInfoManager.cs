/*
 * Routes the nation official module's server messages to UI subscribers and sends that module's
 * client requests. OnCallBack reads a sub-message id from each incoming VarList and does one of
 * two things. Usually it fires the matching static UserDelegate with the list and the index where
 * its payload starts. Otherwise it handles the message itself: it stores transport state, toggles
 * fast-function entries or starts a repeating system-info broadcast. That broadcast shares the
 * static counters, throttle values and prepared varList with OnTimerPepeat, which re-sends it
 * until the count reaches its total. Clear drops every subscriber, stops the timer and resets that
 * shared state.
 */
using System;

using SysUtils;


public class NationInfoManager
{

    #region 变量
    /// <summary>
    /// Timer name used by every AddTimerRepeat, IsHaveTimer and DestroyTimer call here, so at most
    /// one broadcast timer exists under it at a time.
    /// </summary>
    private const string key = "NationInfoManager";
    /// <summary>
    /// Broadcasts sent so far; OnTimerPepeat compares it with maxCount, and only Clear resets it.
    /// </summary>
    private static int curCount = 0;
    /// <summary>
    /// Total broadcasts wanted; each start_cast message adds its task size, so a second message
    /// extends a running broadcast instead of restarting the count.
    /// </summary>
    private static int maxCount = 0;
    /// <summary>
    /// Minimum gap in real seconds between broadcasts, set from the server's millisecond value,
    /// e.g. 3000 becomes 3.0.
    /// </summary>
    private static float second = 1f;
    /// <summary>
    /// realtimeSinceStartup of the last broadcast; starting at 0 lets the first one go out as soon
    /// as the clock is past `second`.
    /// </summary>
    private static float point = 0;
    /// <summary>
    /// Prepared arguments for ServerCustom.on_system_info, rebuilt on each start_cast and re-sent
    /// unchanged on every broadcast.
    /// </summary>
    private static SysUtils.VarList varList = new SysUtils.VarList();

    #endregion

    #region 回调
    // 申请
    public static UserDelegate NationSelectionApplyCallBack = new UserDelegate();
    // 官位信息
    public static UserDelegate NationOfficialInfoCallBack = new UserDelegate();
    // 自推成功
    public static UserDelegate NationSelectionRegisterCallBack = new UserDelegate();
    // 选举状态
	public static UserDelegate NationSelectionStateCallBack = new UserDelegate();
    //国战奖励
    public static UserDelegate NationGrantStateCallback = new UserDelegate();
	// 自己的信息
	public static UserDelegate NationSelectionSelfInfoCallBack = new UserDelegate();
	// 投票结果
	public static UserDelegate NationSelectionVoteCallBack = new UserDelegate();
    //国运状态
    public static UserDelegate NationTransportStateCallback = new UserDelegate();
    
    //官员通知
    public static UserDelegate NationOfficailNoticeInfoCallBack = new UserDelegate();

    //官员操作记录
    public static UserDelegate NationOperateLogCallBack = new UserDelegate();

    //王座信息
    public static UserDelegate NationKingThroneInfoCallBack = new UserDelegate();
    #endregion

    #region 公共方法
    /// <summary>
    /// Unhooks every subscriber from all callbacks and stops any running broadcast, then zeroes the
    /// counters, the throttle and the prepared arguments so a later start_cast begins a fresh run.
    /// </summary>
    public static void Clear()
    {
        NationSelectionApplyCallBack.ClearCalls();
        NationOfficialInfoCallBack.ClearCalls();
        NationSelectionRegisterCallBack.ClearCalls();
		NationSelectionStateCallBack.ClearCalls();
        NationGrantStateCallback.ClearCalls();
		NationSelectionSelfInfoCallBack.ClearCalls();
		NationSelectionVoteCallBack.ClearCalls();
        NationTransportStateCallback.ClearCalls();
        NationOfficailNoticeInfoCallBack.ClearCalls();
        NationOperateLogCallBack.ClearCalls();
        NationKingThroneInfoCallBack.ClearCalls();

		// DestroyTimer is only called when a timer under this key exists.
		if( TimerManager.IsHaveTimer(key) )
		{
			TimerManager.DestroyTimer(key);
		}

        curCount = 0;
        maxCount = 0;
        second = 0;
        point = 0;
        varList.Clear();
    }

    /// <summary>
    /// Dispatches one server message of this module. Subscribers get an object[2] holding the
    /// VarList and the read index just past the sub-message id, and they parse their own payload
    /// from there. nominate_info and ids not listed in the switch are dropped.
    /// </summary>
    public static void OnCallBack(VarList args)
    {
        // Entries 0 and 1 are skipped. The sub-message id is read at index 2, which leaves iIndex
        // at 3 for the payload.
        int iIndex = 2;
        NationData.SCNationOfficialMsg emMsg = (NationData.SCNationOfficialMsg)args.GetInt(iIndex++);
        switch (emMsg)
        {
            case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_nominate_info: // 自荐消息
               break;
            case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_apply_info: // 申请
                if (NationSelectionApplyCallBack != null)
                {
                    NationSelectionApplyCallBack.ExecuteCalls(new object[2] { args, iIndex});
                }
               break;
			case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_apply_result: // 自推结果
				if (NationSelectionRegisterCallBack != null)
				{
					NationSelectionRegisterCallBack.ExecuteCalls(new object[2] { args, iIndex});
				}
				break;

			case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_appoint_info: // 文武官位
                if (NationOfficialInfoCallBack != null)
                {
                    NationOfficialInfoCallBack.ExecuteCalls(new object[2] { args, iIndex });
                }
               break;
            case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_state_info: // 选举状态
			    if (NationSelectionStateCallBack != null)
                {
                    NationSelectionStateCallBack.ExecuteCalls(new object[2] { args, iIndex});
                }
               break;
            case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_grant_info: // 领取奖励状态
                if (NationGrantStateCallback != null)
                {
                    NationGrantStateCallback.ExecuteCalls(new object[2] { args, iIndex });
                }
                break;
			case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_self_apply_state: // 自己的信息
                if (NationSelectionSelfInfoCallBack != null)
                {
                    NationSelectionSelfInfoCallBack.ExecuteCalls(new object[2] { args, iIndex });
                }
               break;
			case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_vote_result: // 投票结果
                if (NationSelectionVoteCallBack != null)
                {
                    NationSelectionVoteCallBack.ExecuteCalls(new object[2] { args, iIndex });
                }
				break;
            case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_country_fate_info:
                if (NationTransportStateCallback != null)
                {
                    NationTransportStateCallback.ExecuteCalls(new object[2] { args, iIndex });
                }
                // Subscribers got iIndex unchanged; here the two values after it are skipped
                // before an Int64 tick and an int state are read, e.g. a payload starting at 3
                // puts the tick at 5 and the state at 6.
                iIndex += 2;
                long lTimerTick = args.GetInt64(iIndex++);
                int iTransportState = args.GetInt(iIndex++);
                // Stored before the remaining-time check below, so that check runs after the new
                // tick and state are stored.
                NationData.SetTransportState(lTimerTick, iTransportState);
                // The transport fast-function entry is only touched once its function is unlocked;
                // it is given 0 while time remains and -1 otherwise.
                if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.RiChangYunBiao))
                {

                    if (NationData.GetTransportRemainTime() > 0)
                    {
                        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TRANSPORT, 0);
                    }
                    else
                    {
                        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TRANSPORT, -1);
                    }
                }
                break;

		// Handled here rather than by a subscriber. It reads a task count, an interval in
		// milliseconds, a nation id, a position id and a wide-string name, then queues taskSize
		// more broadcasts.
		case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_country_fate_start_cast:
			int taskSize = args.GetInt(iIndex++);
			int alertTime = args.GetInt(iIndex++);
			int nationid = args.GetInt(iIndex++);
			int poistionid = args.GetInt(iIndex++);
			string nname = args.GetWideStr(iIndex++);
			maxCount += taskSize;
			second = alertTime / 1000f;

			// Rebuilt from scratch each time, so a new start_cast replaces the text of a broadcast
			// that is still running.
			varList.Clear();
			varList.AddInt(0);
			varList.AddInt(0);
			varList.AddInt(13);
			varList.AddString("ui_form_nation_official_module_204");
			varList.AddString(NationData.GetNationName(nationid));
			varList.AddString(NationData.GetNationPositionName(poistionid));
			varList.AddWideStr(nname);
			varList.AddString(NationData.GetNationName(nationid));

			// If the timer already runs it just picks up the new arguments and the larger total on
			// its next tick.
			if( !TimerManager.IsHaveTimer(key) )
			{
				TimerManager.AddTimerRepeat(key, 0f, OnTimerPepeat);
			}
			break;

		case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_official_notice:
            if (NationOfficailNoticeInfoCallBack != null)
            {
                NationOfficailNoticeInfoCallBack.ExecuteCalls(new object[2] { args, iIndex });
             }
           break;

        case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_official_opt_log:
		    if (NationOperateLogCallBack != null)
            {
                NationOperateLogCallBack.ExecuteCalls(new object[2] { args, iIndex });
             }
           break;
        case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_jinjian_info:
            if (NationKingThroneInfoCallBack != null)
            {
                NationKingThroneInfoCallBack.ExecuteCalls(new object[2] { args, iIndex });
            }
            break;
		// A payload of 0 gives the king welfare entry -1 and any other value gives it 0, the same
		// pair used for the transport entry.
		case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_jinjian_info_icon:         
              int iopen = args.GetInt(iIndex++);
              if (iopen == 0)
              {
                  FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.KINGWELFARE, -1);
              }
              else
              {
                  FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.KINGWELFARE, 0);
              }
            break;
        }
    }
    /// <summary>
    /// Runs on every timer tick but sends only when more than `second` real seconds have passed
    /// since the last send; e.g. with second 5 and maxCount 3 the message goes out three times
    /// about 5 seconds apart, then the timer removes itself.
    /// </summary>
    static void OnTimerPepeat()
    {
        if (UnityEngine.Time.realtimeSinceStartup - point > second)
        {
            ServerCustom.on_system_info(varList);
            point = UnityEngine.Time.realtimeSinceStartup;
            curCount++;
        }
		// 结束
		if( curCount >= maxCount )
		{
			TimerManager.DestroyTimer(key);
		}
    }
    #endregion

    #region 协议发送
    // 查询申请者
    public static bool QueryNationApplyerInfo()
    {
        // Each request method sends an array whose first element is the module's sub-command code
        // and returns SendCustom's bool unchanged.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 1 });
    }

    // 申请
    public static bool ApplyNaionSelection()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 2 });
    }

    // 投票
    public static bool VoteNationSelectionApplyerByName(string name)
    {
        // The candidate name is converted with WideString.ToWideString before sending, as in the
        // other name-based requests.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new Object[2] { 3, WideString.ToWideString(name) });
    }

    // 请求
    public static bool QueryNationOfficialInfo()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 4 });
    }

    // 任命
    public static bool AppointNationOfficialByName(string name, NationData.ENationOfficialType level)
    {
        // The official level enum is sent as its int value after the wide-string name.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[3] { 5, WideString.ToWideString(name), (int)level });
    }

    // 被免官员请求
    public static bool RecallNationOfficialByName(string name)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new Object[2] { 8, WideString.ToWideString(name)});
    }

    // 女王领取奖励开启
    public static bool OpenKingGrant()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 6 });
    }

    // 选举状态查询
    public static bool QueryNationSelectionState()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 7 });
    }

    // 领奖状态查询
    public static bool QueryNationGrantStata()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 9 });
    }

    // 查询自己的状态
    public static bool QueryNationSelectionSelfInfo()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 10 });
    }

    // 开启国运
    public static bool OpenNationTransport()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 11 });
    }

    // 查询国运状态
    public static bool QueryNatioTransportStata()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 12 });
    }

    //发布国家通知
    public static bool SendOfficialNotice(string content)
    {
        // The notice text goes after sub-command 14 as a wide string; fetching notices uses 13
        // instead.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[2] { 14, WideString.ToWideString(content) });
    }

    //查询国家通知
    public static bool QueryOfficialNotice()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 13 }); 
    }

    //查询官员操作日志
    public static bool QueryOfficialOperateLog()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 15 }); 
    }

    //查询王座信息
    public static bool QueryKingThroneInfo()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 16 }); 
    }

    //查询王座状态
    public static bool QueryKingThroneState()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 17 }); 
    }

    //领取王者福利
    public static bool GetThroneWelfare()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 18 }); 
    }
    #endregion
}
