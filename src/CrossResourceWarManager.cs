/// <summary>
/// 资源战副本管理器
/// </summary>
public class CrossResourceWarManager
{
    #region C-S命令类型定义

    /// <summary>
    /// 客户端与服务端通信消息类型ID
    /// </summary>
    public enum C2S_CrossResourceWar_Msg
    {
        /// <summary>
        /// Sub-types sent under the CLIENT_CUSTOMMSG_EXPLOIT_RES_MEMBER header by QueryMainInfo and
        /// QueryEnterActivity.
        /// </summary>
        CS_SUB_MSG_QUERY_MAIN_INFO = 1, //主进度界面
        CS_SUB_MSG_ENTER_EXPLOIT_WAR = 2, //进入资源战场
		
    }

    /// <summary>
    /// 服务端与客户端通信消息类型ID
    /// </summary>
    public enum S2C_CrossResourceWar_Msg
    {
        /// <summary>
        /// Sub-type read at index 2 of a command-2017 packet in CrossResouceWarListen.
        /// </summary>
        SC_SUB_MSG_QUERY_MAIN_INFO = 1, //主进度界面
    }

    #endregion

    #region C4-C1房间消息
    /// <summary>
    /// Sub-types sent under the CLIENT_CUSTOMMSG_EXPLOIT_RES_ROOM header by the room query methods
    /// below.
    /// </summary>
    public enum C2R_CrossResource3War_RoomMsg
    {
        CR_SUB_MSG_EXPLOIT = 1, //请求战功信息
        CR_SUB_MSG_LOCK_PROFIT = 2, //请求获益
        C2R_SUB_MSG_SWITCH_ROOM = 3, //跳房
        CR_SUB_MSG_LEAVE_ROOM = 4,//离开活动
        CR_SUB_MSG_QUERY_MAP = 5, //小地图信息
        CR_SUB_MSG_LEAVE_NOW = 6, //直接离开活动
    }
    #endregion
    #region S4-R1进度消息

    /// <summary>
    /// Sub-types read at index 2 of a command-2018 packet. The panels also use RC_SUB_MAIN_INFO (6)
    /// and RC_SUB_STAT (3) as the index where they start reading the packet.
    /// </summary>
    public enum R2C_CrossResourceWar_RoomMsg
    {
        RC_SUB_RELIVE_TIME = 1, //推送复活倒计时
        RC_SUB_UPDATE_ARRESTRANK = 2, //推送悬赏玩家排名
        RC_SUB_STAT = 3, //推送战斗结果
        RC_SUB_DROP_ORES = 4,//推送掉落矿石信息
        RC_SUB_QUERY_MAP = 5, //推送小地图信息
        RC_SUB_MAIN_INFO = 6,//推送主进度界面信息
        RC_SUB_UPDATE_LOOTRANK = 7,//推送资源富豪排名信息
        RC_SUB_REFRESH_ROOM_PLAYER = 8,//推送房间的总人数
        RC_SUB_EXPLOIT_TIME = 9,
    }
    #endregion

    #region 活动状态定义
    /// <summary>
    /// The e activity state.
    /// </summary>
    public enum eActivityState
    {
        STATE_CLOSE = 0,	//活动已经关闭	
        STATE_OPEN,			//活动正在开放
    }
    #endregion

    #region 客户端监听服务器发送消息

    //状态锁
    static eActivityState s_eActivityState = eActivityState.STATE_CLOSE;
    /// <summary>
    /// 资源战副本战场消息回调
    /// </summary>
    public static UserDelegate crossResourceWarFightCallBack = new UserDelegate();

    /// <summary>
    /// /推送主进度界面信息
    /// </summary>
    public static UserDelegate crossResourceWarRoomProgressCallBack = new UserDelegate();
    /// <summary>
    /// 推送悬赏榜
    /// </summary>
    public static UserDelegate crossResourceWarRoomArrestRankCallBack = new UserDelegate();
    /// <summary>
    /// 推送富豪榜
    /// </summary>
    public static UserDelegate crossResourceWarRoomLootRankCallBack = new UserDelegate();
    /// <summary>
    /// 推送死亡倒计时
    /// </summary>
    public static UserDelegate crossResourceWarRoomReliveTimeCallBack = new UserDelegate();
    /// <summary>
    /// 推送当前房间人数
    /// </summary>
    public static UserDelegate crossResourceWarRoomPlayerCallBack = new UserDelegate();

	/// <summary>
	/// Fired for RC_SUB_EXPLOIT_TIME pushes; Clear empties it along with the others.
	/// </summary>
	public static UserDelegate crossResourceWarRoomExploitTimeCallBack = new UserDelegate();
    /// <summary>
    /// 清理
    /// </summary>
    public static void Clear()
    {
		// Removes the subscribers from all seven static callbacks; any panel still shown
		// afterwards receives no pushes until it subscribes again.
		if(crossResourceWarFightCallBack != null)
		{
			crossResourceWarFightCallBack.ClearCalls();
		}
		if(crossResourceWarRoomProgressCallBack != null)
		{
			crossResourceWarRoomProgressCallBack.ClearCalls();
		}
		if(crossResourceWarRoomArrestRankCallBack != null)
		{
			crossResourceWarRoomArrestRankCallBack.ClearCalls();
		}
		if(crossResourceWarRoomLootRankCallBack != null)
		{
			crossResourceWarRoomLootRankCallBack.ClearCalls();
		}
		if(crossResourceWarRoomReliveTimeCallBack != null)
		{
			crossResourceWarRoomReliveTimeCallBack.ClearCalls();
		}
		if(crossResourceWarRoomPlayerCallBack != null)
		{
			crossResourceWarRoomPlayerCallBack.ClearCalls();
		}
		if(crossResourceWarRoomExploitTimeCallBack != null)
		{
			crossResourceWarRoomExploitTimeCallBack.ClearCalls();
		}
    }

    /// <summary>
    /// 资源战副本消息响应
    /// </summary>
	/// <param name="args"></param> 
    public static void CrossResouceWarListen(SysUtils.VarList args)
    {
        // Index 1 holds the command id and index 2 the sub-type, so payload data starts at index
        // 3; index 0 is not read here.
        int nPos = 1;
        int nCmd = args.GetInt(nPos++);
        int nRequestType = 0;
        // Command 2017 is decoded with the S2C sub-types and 2018 with the room push sub-types;
        // any other command, or a sub-type not listed in the switch, is ignored.
        if (nCmd == 2017)
        {
            nRequestType = args.GetInt(nPos++);
            switch ((S2C_CrossResourceWar_Msg)nRequestType)
            {
                case S2C_CrossResourceWar_Msg.SC_SUB_MSG_QUERY_MAIN_INFO:
                    OnCrossResourceWarFight(args);
                    break;
            }
        }
        else if (nCmd == 2018)//收到服务器的推包
        {
            nRequestType = args.GetInt(nPos++);
            switch ((R2C_CrossResourceWar_RoomMsg)nRequestType)
            {
                case R2C_CrossResourceWar_RoomMsg.RC_SUB_RELIVE_TIME:
                    OnCrossResourceWarRoomReliveTime(args);
                    break;
                case R2C_CrossResourceWar_RoomMsg.RC_SUB_UPDATE_LOOTRANK:
                    OnCrossResourceWarRoomLootRank(args);
                    break;
                // The battle result opens the result panel directly rather than firing a callback.
                case R2C_CrossResourceWar_RoomMsg.RC_SUB_STAT:
                    OnCrossResourceWarRoomStat(args);
                    break;
                // Dropped-ore pushes are recognised but trigger nothing.
                case R2C_CrossResourceWar_RoomMsg.RC_SUB_DROP_ORES:
                    break;
                case R2C_CrossResourceWar_RoomMsg.RC_SUB_MAIN_INFO://主进度界面的信息
                    OnCrossResourceWarRoomProgress(args);
                    break;
                case R2C_CrossResourceWar_RoomMsg.RC_SUB_UPDATE_ARRESTRANK:
                    OnCrossResourceWarRoomArrsetRank(args);
                    break;
                case R2C_CrossResourceWar_RoomMsg.RC_SUB_REFRESH_ROOM_PLAYER:
                    OnCrossResourceWarRoomPlayer(args);
                    break;

				case R2C_CrossResourceWar_RoomMsg.RC_SUB_EXPLOIT_TIME:
                    OnCrossResourceWarRoomExploitTime(args);
                    break;
            }
        }
    }

	/// <summary>
	/// This and the forwarders below pass the whole VarList unchanged, so subscribers read it with
	/// the same indexes used in CrossResouceWarListen.
	/// </summary>
	private static void OnCrossResourceWarRoomExploitTime(SysUtils.VarList args)
	{
		if (crossResourceWarRoomExploitTimeCallBack != null)
		{
			crossResourceWarRoomExploitTimeCallBack.ExecuteCalls(args);
		}
	}

    /// <summary>
    /// 服务器推送房间人数
    /// </summary>
    /// <param name="args"></param>
    private static void OnCrossResourceWarRoomPlayer(SysUtils.VarList args)
    {
        if (crossResourceWarRoomPlayerCallBack != null)
        {
            // The main panel's SetRoomPlayerCount, subscribed while it is shown, reads the player
            // count at index 3.
            crossResourceWarRoomPlayerCallBack.ExecuteCalls(args);
        }
    }

    /// <summary>
    /// 服务器推送复活倒计时
    /// </summary>
    /// <param name="args"></param>
    private static void OnCrossResourceWarRoomReliveTime(SysUtils.VarList args)
    {
        if (crossResourceWarRoomReliveTimeCallBack != null)
        {
			// The main panel's OnResolveTimeState reads the remaining relive time at index 3 of
			// this packet.
			crossResourceWarRoomReliveTimeCallBack.ExecuteCalls(args);
        }
    }

    /// <summary>
    /// 服务器推送战斗结算界面
    /// </summary>
    /// <param name="args"></param>
    private static void OnCrossResourceWarRoomStat(SysUtils.VarList args)
    {
        // A result push that arrives while the result panel is already open is dropped, so the
        // first result stays on screen.
        if (!GUIManager.HasView<CrossResourceWarOverPanel>())
        {
			// The full packet goes to CrossResourceWarOverPanel, whose SetInfos starts reading at
			// index 3.
			GUIManager.ShowView<CrossResourceWarOverPanel>(args);
        }
    }

    /// <summary>
    /// 服务器推送悬赏榜
    /// </summary>
    /// <param name="args"></param>
    private static void OnCrossResourceWarRoomArrsetRank(SysUtils.VarList args)
    {
        if (crossResourceWarRoomArrestRankCallBack != null)
        {
            crossResourceWarRoomArrestRankCallBack.ExecuteCalls(args);
        }
    }

    /// <summary>
    /// 服务器推送富豪榜
    /// </summary>
    /// <param name="args"></param>
    private static void OnCrossResourceWarRoomLootRank(SysUtils.VarList args)
    {
        if (crossResourceWarRoomLootRankCallBack != null)
        {
            crossResourceWarRoomLootRankCallBack.ExecuteCalls(args);
        }
    }

    /// <summary>
    /// 服务器推送主进度界面
    /// </summary>
    /// <param name="args"></param>
    private static void OnCrossResourceWarRoomProgress(SysUtils.VarList args)
    {
        if (crossResourceWarRoomProgressCallBack != null)
        {
            // The main panel's SetMainInfo is subscribed here while it is shown, and it starts
            // reading at index 6.
            crossResourceWarRoomProgressCallBack.ExecuteCalls(args);
        }
    }
    /// <summary>
    /// 资源战副本消息回调
    /// </summary>
    /// <param name="args"></param>
    private static void OnCrossResourceWarFight(SysUtils.VarList args)
    {
        if (crossResourceWarFightCallBack != null)
        {
            crossResourceWarFightCallBack.ExecuteCalls(args);
        }
    }
    #endregion
    #region 客户端发送信息给服务器

    /// <summary>
    /// Member queries use the MEMBER header and room queries use the ROOM header; each one sends
    /// only the sub-type number.
    /// </summary>
    public static void QueryMainInfo()
    {   
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EXPLOIT_RES_MEMBER, (int)C2S_CrossResourceWar_Msg.CS_SUB_MSG_QUERY_MAIN_INFO);
    }

    public static void QueryEnterActivity()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EXPLOIT_RES_MEMBER, (int)C2S_CrossResourceWar_Msg.CS_SUB_MSG_ENTER_EXPLOIT_WAR);
    }

    /// <summary>
    /// 战功消息请求
    /// </summary>
    public static void QueryExploit()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EXPLOIT_RES_ROOM, (int)C2R_CrossResource3War_RoomMsg.CR_SUB_MSG_EXPLOIT);
    }

    /// <summary>
    /// 获益消息请求
    /// </summary>
    public static void QueryProfit()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EXPLOIT_RES_ROOM, (int)C2R_CrossResource3War_RoomMsg.CR_SUB_MSG_LOCK_PROFIT);
    }

    /// <summary>
    /// 跳房请求
    /// </summary>
    public static void QuerySwitchRoom()
    {
        // Sent when the room switch is confirmed in the main panel.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EXPLOIT_RES_ROOM, (int)C2R_CrossResource3War_RoomMsg.C2R_SUB_MSG_SWITCH_ROOM);
    }

    /// <summary>
    /// 离开活动
    /// </summary>
    public static void QueryLeaveRoom()
    {
        // Sent when quitting is confirmed in the main panel; the result panel's close button sends
        // QueryLeaveRoomNow instead.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EXPLOIT_RES_ROOM, (int)C2R_CrossResource3War_RoomMsg.CR_SUB_MSG_LEAVE_ROOM);
    }

    /// <summary>
    /// 小地图信息
    /// </summary>
    public static void QueryMap()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EXPLOIT_RES_ROOM, (int)C2R_CrossResource3War_RoomMsg.CR_SUB_MSG_QUERY_MAP);
    }

    /// <summary>
    /// 直接离开活动
    /// </summary>
    public static void QueryLeaveRoomNow()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EXPLOIT_RES_ROOM, (int)C2R_CrossResource3War_RoomMsg.CR_SUB_MSG_LEAVE_NOW);
    }
    #endregion

    #region 获取配置文件信息
    public static Resourcewar_buff_configDataVo[] GetBuffList()
    {
        // The as cast yields null when the config is missing or of another type, and null is then
        // returned.
        Resourcewar_buff_configDataList nVoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CROSSREOURCEWAR_BUFFCONFIG) as Resourcewar_buff_configDataList;
        if (nVoList != null)
        {
            return nVoList.list;
        }
        return null;
    }

    /// <summary>
    /// Scans the buff config for the first entry whose ID matches and returns its BuffID; a missing
    /// config, a missing list or no match returns string.Empty.
    /// </summary>
    public static string GetBuffId(int buffId)
    {
        Resourcewar_buff_configDataList nVoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CROSSREOURCEWAR_BUFFCONFIG) as Resourcewar_buff_configDataList;
        if (nVoList != null)
        {
            Resourcewar_buff_configDataVo[] nlist = nVoList.list;
            if (nlist != null)
            {
                for (int i = 0; i < nlist.Length; i++)
                {
                    if (nlist[i].ID == buffId)
                    {
                        return nlist[i].BuffID;
                    }
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Same first-match scan over the NPC config; it returns null when nothing matches, and the
    /// main panel's FindNpc then stops without moving.
    /// </summary>
    public static CrossresourcewarnpcinfoDataVo GetNpcInfo(int id)
    {
        CrossresourcewarnpcinfoDataList nVoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CROSSREOURCEWAR_NPCINFO) as CrossresourcewarnpcinfoDataList;
        if (nVoList != null)
        {
            CrossresourcewarnpcinfoDataVo[] nlist = nVoList.list;
            if (nlist != null)
            {
                for (int i = 0; i < nlist.Length; i++)
                {
                    if (nlist[i].ID == id)
                    {
                        return nlist[i];
                    }
                }
            }
        }
        return null;
    }

	/// <summary>
	/// 设置活动时间状态
	/// </summary>
	public static void SetActivtityState (int nState)
	{
		// Any int is stored through the cast; IsActivityOpen returns true only when the stored
		// value is 1, STATE_OPEN.
		s_eActivityState = (eActivityState)nState;
	}

	public static bool IsCrossResourceWarScene()
	{
		// Both scene checks compare the current scene's function type with a fixed string, so at
		// most one of them is true at a time.
		return GameSceneManager.sceneFuncType == "ExploitWarScene";
	}

	public static bool IsCrossSecretScene()
	{
		return GameSceneManager.sceneFuncType == "CSSWarScene";
	}
	
	public static bool IsActivityOpen ()
	{
		return s_eActivityState == eActivityState.STATE_OPEN;
	}
    #endregion
}
