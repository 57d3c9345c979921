/*
 * Runs the client side of the hostage-taking (hijack) activity. Static request methods send
 * CLIENT_CUSTOMMSG_HOSTAGE_TAKING custom messages whose first argument is a CSHostageTakingMsg
 * code. OnProcessServerMsg reads an SCHostageTakingMsg code from the server's VarList and,
 * depending on it, starts pathfinding to the activity spot, shows a prompt to join another
 * player's help call, or shows a direction arrow. Help calls and help offers are sent only from
 * the callbacks of confirm prompts. Two static fields hold shared state: the activity open flag
 * and the realtime of the last accepted help call, which drives the call-help cooldown.
 */
using UnityEngine;

public class HijackActivity {

	#region Define

	public const int HijackFailTime = 10;
	
	public const string HostageNpcEffect = "HostageNpcEffect";
	
	public const string HijackRoleEffect = "HijackRoleEffect";

	public const string HijackRoleArrow = "E6000601_03";

	public static string HijackIconRes = ResourceDefine.IconItemPath + "399/HijackIcon";

	public static string HijackAssistIconRes = ResourceDefine.IconItemPath + "399/HijackAssistIcon";

	public static string HijackRewardIconRes  = ResourceDefine.IconItemPath + "399/HijackAwardIcon";

	/// <summary>
	/// 客户端传送给服务器的协议
	/// </summary>
	public enum CSHostageTakingMsg
	{
		/// <summary>
		/// These numbers go out as the first message argument; START, ASSIST and AWARD match the 0,
		/// 1, 2 choices in the RequestHijack summary.
		/// </summary>
		CS_HOSTAGE_TAKING_START		= 0,
		CS_HOSTAGE_TAKING_ASSIST		= 1,
		CS_HOSTAGE_TAKING_AWARD		= 2,

		CS_HOSTAGE_TAKING_DAILYACT	= 3,
		CS_HOSTAGE_TAKING_CALLHELP	= 4,
		CS_HOSTAGE_TAKING_GOHELP		= 5,
	}

	/// <summary>
	/// 服务器返回的协议
	/// </summary>
	private enum SCHostageTakingMsg
	{
		/// <summary>
		/// The code is read from index 2 of the server VarList; STARTINFO and ENDINFO have no case
		/// in OnProcessServerMsg, so those messages do nothing here.
		/// </summary>
		SC_HOSTAGE_TAKING_DAILYACT	= 0, // 开启活动
		SC_HOSTAGE_TAKING_CALLHELP	= 1, // 求助
		SC_HOSTAGE_TAKING_TOPOINT	= 2, // 被求助的玩家所在场景的信息
		SC_HOSTAGE_TAKING_STARTINFO  = 3, // 开始通知
		SC_HOSTAGE_TAKING_ENDINFO = 4, // 活动结束通知
	}

	public enum eActivityState
	{
		STATE_CLOSE	= 0,
		STATE_OPEN	= 1,
	}
	
	/// <summary>
	/// The role's integer HijackState property is cast to this enum; CanReceiveMsg treats
	/// STATE_HIJACK and STATE_ASSIST as already taking part.
	/// </summary>
	public enum eHijackState
	{
		STATE_NONE		= 0,
		STATE_HIJACK	= 1,
		STATE_ASSIST	= 2,
		ICON_HIJACK     = 3,
		ICON_HIJACK_ASSIST = 4,
		ICON_AWARD      = 5,
	}
	
	public enum NameState
	{
		NAME_NULL		= 0,
		NAME_TWINKLE	= 1,
	}

	#endregion

	#region API

	/// <summary>
	/// 发送玩家传输过来的选择按钮
	/// 0--抓捕
	/// 1--支援
	/// 2--奖励
	/// </summary>
	public static void RequestHijack()
	{
		// Nothing is sent when there is no local role, so a call made before the role exists is
		// dropped without notice.
		if (ObjectManager.mRole != null)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_HOSTAGE_TAKING, 
			                       new object[]{(int)HijackActivity.CSHostageTakingMsg.CS_HOSTAGE_TAKING_START});	
		}
	}
	
	public static void RequestHijackAssist()
	{
		if (ObjectManager.mRole != null)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_HOSTAGE_TAKING, 
			                       new object[]{(int)HijackActivity.CSHostageTakingMsg.CS_HOSTAGE_TAKING_ASSIST});	
		}
	}

	public static void RequestHijackAward()
	{
		if (ObjectManager.mRole != null)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_HOSTAGE_TAKING, 
			                       new object[]{(int)HijackActivity.CSHostageTakingMsg.CS_HOSTAGE_TAKING_AWARD});	
		}
	}
	
	/// <summary>
	/// 玩家请求 求助
	/// </summary>
	public static void CallHijackHelp()
	{
        if (ObjectManager.mRole != null)
        {
            // The CALLHELP message is sent from ConfirmEnter, which the prompt calls on confirm;
            // no OK parameter is attached.
            SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UIHijack003"), PromptType.Style.CANCEL, ConfirmEnter, null);
        }
	}

    /// <summary>
    /// Unlike the other senders, this callback does not recheck ObjectManager.mRole before sending.
    /// </summary>
    private static void ConfirmEnter(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_HOSTAGE_TAKING,
                                   new object[] { (int)HijackActivity.CSHostageTakingMsg.CS_HOSTAGE_TAKING_CALLHELP });
    }
	public static void GiveHijackHelp()
	{
	}

	//	判断两角色是不是敌人
	public static bool IsHijackEnemy(CGameObject attackObject,CGameObject attackedObject)
	{
		// If either object or its data object is missing, the pair counts as not enemies.
		if(attackObject == null || attackObject.mDataObject == null ||
		   attackedObject == null || attackedObject.mDataObject == null)
		{
			return false;
		}
		// Players of the same nation are never enemies here, whatever their PK modes.
		if(attackObject.Nation == attackedObject.Nation)
			return false;
		
		int pkState = 0;
		int hitPkState = 0;
		attackObject.mDataObject.QueryPropInt("PK",ref pkState);
		attackedObject.mDataObject.QueryPropInt("PK",ref hitPkState);
		
		PKMode atkMod = (PKMode)pkState;
		PKMode hitMod = (PKMode)hitPkState;
		// Only a HIJACK and DEFEND pairing, in either order, is hostile; HIJACK against HIJACK
		// returns false.
		if((atkMod == PKMode.HIJACK && hitMod == PKMode.DEFEND) ||
		   (atkMod == PKMode.DEFEND && hitMod == PKMode.HIJACK))
		{
			return true;
		}
		return false;
	}

    public static bool CanSwitchHijackState(string strSceneId)
    {
        // The config holds a comma-separated list of scene ids, matched by exact string equality
        // with no trimming; with "101,102", "102" matches but "10" and " 102" do not.
        string strData = GameConfigManager.GetConfigDataById("HijackState_Switch_Scene");
        if (string.IsNullOrEmpty(strData))
        {
            // If the config entry is missing or empty, no scene allows switching.
            return false;
        }
        string[] arrScene = strData.Split(new char[]{','});
        for (int i = 0, len = arrScene.Length; i < len; i++)
        {
            if (arrScene[i].Equals(strSceneId))
            {
                return true;
            }
        }
        return false;
    }
	#endregion
	#region 服务器消息处理
	
	/// <summary>
	/// 处理服务器发送过来的消息
	/// </summary>
	/// <param name="args">Arguments.</param>
	public static void OnProcessServerMsg(SysUtils.VarList args)
	{
		// Indexes 0 and 1 are skipped. The sub-message code is at index 2 and its payload starts
		// at index 3.
		int nOffset = 2;
		int type = 0;
		type = args.GetInt(nOffset ++);
		
		SCHostageTakingMsg msgType = (SCHostageTakingMsg)type;
		switch(msgType)
		{
		case SCHostageTakingMsg.SC_HOSTAGE_TAKING_DAILYACT:
			{

				// ParseTakingDailyActArgs reads fixed indexes 3 and 4 itself instead of using
				// nOffset.
				ParseTakingDailyActArgs(args);
				break;
			}
		case SCHostageTakingMsg.SC_HOSTAGE_TAKING_CALLHELP:
			{
				string helpDropUID = args.GetString(nOffset++);
				
				if (ObjectManager.mRole == null)
				{
					return;
				}
				
				// When the caller uid is the local role's own uid, only the cooldown display is
				// refreshed and no prompt is shown.
				if (helpDropUID.Equals(ObjectManager.mRole.mstrUid))
				{
					SetHijackCallHelpCD();
					return;
				}
				if (!CanReceiveMsg())
				{
					return;
				}
				
				// After the uid, the payload holds the caller's name and then the destination map
				// id.
				string helpDropName = args.GetString(nOffset++);
				
				int dstmapID = args.GetInt(nOffset++);
				
				string strRegionName = string.Empty;
				
				SceneIDComparisionData scenedata = MapConfigManager.GetSceneIDComparisionData(dstmapID);
				
				// A map id with no comparison data produces no prompt.
				if(scenedata != null)
				{
					int nNationId = MapConfigManager.QueryNationIdBySceneId(dstmapID);
					string sceneName = NationData.GetNationName(nNationId);
					// The region text is the scene's nation name followed by the localized region
					// map name.
					strRegionName = UtilTools.StringBuilder(sceneName, TextManager.GetString(scenedata.regionMapName));
					
					// helpDropUID is passed as the OK parameter so that ConfirmGiveHijackHelp can
					// send it back with GOHELP.
					SystemPrompt.ShowMsgBox(TextManager.GetUIString("UIHijack001"), TextManager.GetString("UIHijack002",helpDropName,strRegionName), PromptType.Style.CANCEL, ConfirmGiveHijackHelp, helpDropUID);
				}
				
				break;
			}
		case SCHostageTakingMsg.SC_HOSTAGE_TAKING_TOPOINT:
			{
				// The server sends only x and z; DisplayArrow keeps the role's current height.
				float x = args.GetFloat(nOffset++);
				float z = args.GetFloat(nOffset++);
				DisplayArrow(x, z);
				break;
			}
		}
	}

	private static void ParseTakingDailyActArgs(SysUtils.VarList args)
	{
		Vector3 stargetpos = Vector3.zero;
		// x and z are read straight from indexes 3 and 4, which follow the sub-type at index 2.
		stargetpos.x = args.GetFloat(3);
		stargetpos.z = args.GetFloat(4);
		
		if (ObjectManager.mRole == null)
		{
			return;
		}

		// Any open activity views are destroyed before auto-pathing starts.
		if (GUIManager.HasView<ActivityPanel>())
		{
			GUIManager.DestroyView<ActivityPanel>();
		}
		
		if (GUIManager.HasView<ActivityPrompt>())
		{
			GUIManager.DestroyView<ActivityPrompt>();
		}
		
		if (GUIManager.HasView<ActivitySubPanel>())
		{
			GUIManager.DestroyView<ActivitySubPanel>();
		}
        
        // The destination scene id comes from the nation. Nation 1 gives |1-2|*50+2 = 52, nation 2
        // gives 2, and nation 3 gives 52.
        string normalDesti = (Mathf.Abs(ObjectManager.mRole.Nation - 2) * 50 + 2).ToString();
		FindRoadTool.FindPath(normalDesti, stargetpos, 5f, null);
	}

	
	/// <summary>
	/// 能否接收求助广播
	/// </summary>
	/// <returns><c>true</c>, if receive msg was caned, <c>false</c> otherwise.</returns>
	private static bool CanReceiveMsg()
	{
		// In scene ids above 500, help broadcasts are refused.
		if(GameSceneManager.sceneID > 500)
		{
			return false;
		}
		
		// The XinShouBaohu function must be unlocked before prompts are accepted.
		if(!FunctionUnLockDataManager.CheckOpenFunction(FunctionType.XinShouBaohu))
		{
			return false;
		}
		
		// ObjectManager.mRole is dereferenced here without a null check; OnProcessServerMsg checks
		// it before calling this method.
		if (ObjectManager.mRole.mDataObject == null)
		{
			return false;
		}
		
		int nOldState = 0;
		HijackActivity.eHijackState eOldState = HijackActivity.eHijackState.STATE_NONE;
		ObjectManager.mRole.mDataObject.QueryPropInt("HijackState", ref nOldState);
		eOldState = (HijackActivity.eHijackState)nOldState;
		// Players who are already hijacking or assisting get no new help prompts.
		if (eOldState == HijackActivity.eHijackState.STATE_HIJACK ||
		    eOldState == HijackActivity.eHijackState.STATE_ASSIST)
		{
			return false;
		}
		return true;
	}
	
	private static void ConfirmGiveHijackHelp(PromptType data)
	{
		// okParam carries the caller uid that was attached when the prompt was shown.
		string helpDropUID = data.okParam.ToString();
		if (ObjectManager.mRole != null)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_HOSTAGE_TAKING, 
			                       new object[]{(int)HijackActivity.CSHostageTakingMsg.CS_HOSTAGE_TAKING_GOHELP,helpDropUID});	
		}
	}

	/// <summary>
	/// Checking has a side effect. Once the cooldown has passed, the method returns false and
	/// restarts the cooldown from now, so a false result counts as a use. Otherwise nLeftTime gets
	/// the truncated seconds left; with a CD of 60 and 12.7 s elapsed it gets 47.
	/// </summary>
	public static bool IsHaveCallHelpCD(ref int nLeftTime)
	{
		int CoolDownTime = GetHijackCallHelpCD();
		if(Time.realtimeSinceStartup - m_fLastTimeCallHelp >= CoolDownTime)
		{
			m_fLastTimeCallHelp = Time.realtimeSinceStartup;
			return false;
		}
		else
		{
            nLeftTime = (int)(CoolDownTime - (Time.realtimeSinceStartup - m_fLastTimeCallHelp));
			return true;
		}
	}

    public static void ResetCallHelpCD()
    {
        // Moving the last call back by one full cooldown makes the next check pass, because
        // realtimeSinceStartup minus (-CD) is at least CD.
        m_fLastTimeCallHelp = -GetHijackCallHelpCD();
    }

	public static int GetHijackCallHelpCD()
	{
		string configStr = GameConfigManager.GetConfigDataById("HijackCallHelpCD");
		// With a CD of 0, the elapsed-time check in IsHaveCallHelpCD passes on every call.
		return UtilTools.IntParse(configStr, 0);
	}

    public static void SetHijackCallHelpCD()
    {
        // Only the running main view's cooldown display is updated; nothing happens if that panel
        // or its FunctionPromptUnit container is missing.
        PlayerMainViewPanel panel = GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");
        if (panel != null)
        {
            FunctionPromptContainer viewC = panel.GetViewContainer("FunctionPromptUnit") as FunctionPromptContainer;
            if (viewC != null)
            {
                viewC.SetHijackCallHelpCD();
            }
        }
    }

    public static void ShowCallHelpBtn()
    {
        // Showing and hiding both reset the cooldown, so the first IsHaveCallHelpCD check after
        // either one passes.
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.HIJACK_HELP, 0);
        ResetCallHelpCD();
    }

    public static void HideCallHelpBtn()
    {
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.HIJACK_HELP, -1);
        ResetCallHelpCD();
    }

	public static void ReqGotoHijackPosition()
	{
		// No role check is made here; the server's DAILYACT reply is handled by
		// ParseTakingDailyActArgs.
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_HOSTAGE_TAKING, new object[]{ 
			(int)HijackActivity.CSHostageTakingMsg.CS_HOSTAGE_TAKING_DAILYACT});
	}

    public static void ReqJoinHijackActivity()
    {
        ActivityVo vo = new ActivityVo();
        // The newly constructed vo is replaced by the lookup for id 31. Any existing prompt is
        // destroyed so that ShowView opens a fresh one with this activity.
        vo = ActivityManager.GetActivityById(31);
        if (GUIManager.HasView<ActivityPrompt>())
        {
            GUIManager.DestroyView<ActivityPrompt>();
        }
        object[] param = new object[] { vo };
        GUIManager.ShowView<ActivityPrompt>(param);
    }
	
	public static void DisplayArrow(float x , float z)
	{
		if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
		{
			int nOldState = 0;
			ObjectManager.mRole.mDataObject.QueryPropInt("HijackState", ref nOldState);
			HijackActivity.eHijackState eOldState = (HijackActivity.eHijackState)nOldState;
			if (eOldState == HijackActivity.eHijackState.STATE_HIJACK)
			{
				//目标点
				Vector3 pos = ObjectManager.mRole.Position;
				// Starting from the role's position keeps its y, so only the horizontal target
				// changes.
				pos.x = x;
				pos.z = z;

				//持续5秒
				ObjectManager.mRole.DisplayArrow(pos, 1, 5);
			}
			else
			{
				// Any state other than STATE_HIJACK, including STATE_ASSIST, hides the arrow
				// instead.
				HideArrow();
			}
		}
		else
		{
			HideArrow();
		}
	}
	
	public static void HideArrow()
	{
		if (ObjectManager.mRole != null)
		{
			ObjectManager.mRole.HideArrowPrompt();
		}
	}

	public static void SetHijackActivtityState(int nState)
	{
		// The int is cast with no range check, and only 1 counts as open in IsHijackActivityOpen.
		s_eActivityState = (eActivityState)nState;
	}

	public static bool IsHijackActivityOpen()
	{
		return s_eActivityState == eActivityState.STATE_OPEN;
	}
	#endregion

	#region MemberVariable
	
	private static eActivityState		s_eActivityState = eActivityState.STATE_CLOSE;

	/// <summary>
	/// Holds the realtime seconds of the last accepted help call. Because it starts at 0, before
	/// any reset the first check passes only once CD seconds have passed since startup.
	/// </summary>
	private static float m_fLastTimeCallHelp = 0;

	#endregion
}
