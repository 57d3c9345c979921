/*
 * Drives the local player's role on the client. When the role is added it registers handlers that
 * copy server-synced properties into fields or react to them, starts many game managers and
 * analytics plugins, and routes movement callbacks through MoveState. Readiness has two gates:
 * CreateState sets bRoleResReady once the visual resource exists, and CheckClientIsReady runs
 * OnRoleReady when that flag and the scene-loaded flag are both set, skipping it once mRoleReady
 * is true. After that it resumes any pending cross-map path. Safe-area circles are kept per object
 * id and checked against the role position on each move to switch the scene's dynamic grid. Static
 * and task callbacks handle officer-worship messages and place a guidance arrow, and the removal
 * overrides undo these registrations.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor;
using ZenvaLor.Interface;



public class CRoleObject : CGameObject
{

	private const string WORSHIP_KEY = "worship_key";
	/// <summary>
	/// Serves as the worship completion delay in seconds, and OnHorse also uses it as the camera
	/// zoom duration.
	/// </summary>
	private const float fWORSHIP_TIME = 1.5f;
	/// <summary>
	/// GetFootSoundId joins actor, zone and this suffix with underscores, so an unmounted role in
	/// water gives "role_water_foot".
	/// </summary>
	private const string FOOT = "foot";
	private const string ROLE = "role";
	private const string WATER = "water";
	/// <summary>
	/// GetFootSoundId returns this in place of a composed id while the local role has a task
	/// resource set.
	/// </summary>
	private const string NOSOUND = "NoSound";
	/// <summary>
	/// GetRelationship reads this record. Columns 0 and 1 hold nation values and column 2 holds the
	/// relation code.
	/// </summary>
	public	const string BattleDeclareWar = "nation_battle_declare_war_rec";

	/// <summary>
	/// Mirrors the "LastObject" property and is reset to ObjectID.zero when the server reports no
	/// target.
	/// </summary>
	public SysUtils.ObjectID   mstrSelectIdent		= SysUtils.ObjectID.zero;
		
	/// <summary>
	/// Added to the visual object in CreateState and nulled in OnRemoveObject, so every use is
	/// null-checked.
	/// </summary>
	public	RoleControl			mRoleControl;
	public	AudioSource			mAudioSource;
	private string				mRoleName		= string.Empty;
	private string				mGuildName		= string.Empty;

	public bool 				mbInNationWar;
	
	public static int			mStayTime;
	private int					mContinueKillNum;
	public long					mDailyFightLastTime;
	private int					mDailyFightContinueKillNum; 
	public int					mBossKill;
	public string 				mCurHateTarget 	= string.Empty;
	private int					outLine;
	
	/// <summary>
	/// Passed only on the final leg of an AutoCrossMap path, and cleared when the role is removed.
	/// </summary>
	public static System.Action mAutoCompleteBackFun;

	private int					mTitle;
	private int 				mVipLevel;


	public int miFacebookInviteCntAll = 0;
	public int miFacebookInviteShow = 0;
	public int SkillPoint;
	public int SVSSkillPoint;
	private bool				mRoleReady;
	public bool bCanPk { get; private set; }
	public bool mbCantAttackNpc = true; 	//自动战斗，停止技能后 是否能攻击Npc(40级以后关闭此功能)
	public int miNationVoicePer;
	public int miGuildVoicePer;
	public int job = 0;
	public int sex = 0;
	public CGameObject mPet;
	
	public bool					isFirstInGame
	{
		get
		{
			return true;
		}
	}

	private FastEquip			fastQquip = new FastEquip();

	private int					guideStep;
	private int					guideIndex;
	private string				guide = string.Empty;
	/// <summary>
	/// OnRoleReady sets this from realtimeSinceStartup. The guide-step handler compares against it
	/// to delay guides that arrive within one second.
	/// </summary>
	private float				roleReady_timer = 0f;

	/// <summary>
	/// Holds the last movement flag MoveState saw, so footstep audio changes only when the flag
	/// changes.
	/// </summary>
	private bool mbCurRoleMoveState = false;
	/// <summary>
	/// True while a guide-scene model assembly is pending. It stops OnActive from starting a second
	/// one, and OnAssemblerComplete or OnRemoveObjectBefore clears it.
	/// </summary>
	private bool mbAssembIng;

	public static int UpperArrowGuidelines = 20;//上仙令请求获得奖励等级界限20
    #region 膜拜相关
	/// <summary>
	/// Handles officer-worship replies from the server. Arguments are read from index 2 on: first
	/// the reply code, then, for START only, the id of the worshipping object. The handler returns
	/// at once when there is no local role.
	/// </summary>
	public static void OnOfficerWorship(SysUtils.VarList args)
	{
        CRoleObject role = ObjectManager.mRole;
		if (role == null)
		{
			return;
		}

		int index = 2;
		int option = args.GetInt(index++);
		switch ((OFFICER_WORSHIP_RETURN_CLIENT_MSG)option)
		{
            
            // FAR and MISTIMING only show a localized notice and change no state.
            case OFFICER_WORSHIP_RETURN_CLIENT_MSG.OFFICER_WORSHIP_RETURN_FAR:
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("UI350006"));
                }
                break;
            case OFFICER_WORSHIP_RETURN_CLIENT_MSG.OFFICER_WORSHIP_RETURN_MISTIMING:
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("UI350007"));
                }
                break;
            case OFFICER_WORSHIP_RETURN_CLIENT_MSG.OFFICER_WORSHIP_RETURN_START:
				{
                    // The worshipper can be any object the ObjectManager knows, not just the local
                    // role.
                    SysUtils.ObjectID id = args.GetObject(index++);
					CGameObject worshipRole = ObjectManager.FindObject(id);
					if (worshipRole != null)
					{
						// Only role objects get the worship flag, a forced dismount and the
						// completion timer. Other objects only play the effect.
						bool isRole = worshipRole is CRoleObject;
						if (isRole)
						{
							worshipRole.mbWorship = true;
							worshipRole.DownHorse();
							// After fWORSHIP_TIME seconds, WorshipComplete sends the worship
							// custom message with argument 2.
							TimerManager.AddTimer(WORSHIP_KEY, fWORSHIP_TIME, WorshipComplete);
						}

						Instance.Get<PlayEffectContorl>().PlayEffect("canbai", worshipRole,null,isRole);
						
						Vector3 lookDirce;
						// Looks up the current scene id in the "CanWorshipScenes" config. If the
						// scene has an entry, the worshipper is turned to face its configured
						// point.
						if (UtilTools.GetWorship (GameSceneManager.sceneID.ToString(), GameConfigManager.GetConfigDataById("CanWorshipScenes"),out lookDirce)) {
								if(worshipRole.mDynamicUnit != null)
									worshipRole.mDynamicUnit.LookAt(lookDirce);
						}
					}
				}
				break;
		case OFFICER_WORSHIP_RETURN_CLIENT_MSG.OFFICER_WORSHIP_RETURN_COMPLETE:
				{
					// Clears the flag on the local role, whichever object started worshipping.
					role.mbWorship = false;
					SystemText.ShowNoneSystemText(TextManager.GetString("UI350008"));
				}
				break;
		case OFFICER_WORSHIP_RETURN_CLIENT_MSG.OFFICER_WORSHIP_RETURN_FAIL:
				{
					//结束膜拜返回客户端信息-官员膜拜失败
					SystemText.ShowNoneSystemText(TextManager.GetString("UI350009"));
				}
				break;
		case OFFICER_WORSHIP_RETURN_CLIENT_MSG.OFFICER_WORSHIP_RETURN_REPEAT:
				{
					//官员膜拜未权限返回客户端信息
				}
				break;
		case OFFICER_WORSHIP_RETURN_CLIENT_MSG.OFFICER_WORSHIP_RETURN_FOREIGN:
				{
				}
				break;
		case OFFICER_WORSHIP_RETURN_CLIENT_MSG.OFFICER_WORSHIP_RETURN_OUT:
				{
				}
				break;
		case OFFICER_WORSHIP_RETURN_CLIENT_MSG.OFFICER_WORSHIP_RETURN_MISS:
				{
					//官员膜拜设置时候问题返回客户端信息面数限制提示
					SystemText.ShowNoneSystemText(TextManager.GetString("UI350011"));
				}
				break;
		case OFFICER_WORSHIP_RETURN_CLIENT_MSG.OFFICER_WORSHIP_RETURN_WALK:
			{
				Vector3 wolshipPos;
				// Finds the configured worship position for this scene, ends hang-up mode, and
				// auto-paths there with a stop distance of 5. Nothing happens if the scene has no
				// entry.
				if (UtilTools.GetWorship(GameSceneManager.sceneID.ToString(), GameConfigManager.GetConfigDataById("WorshipPos"), out wolshipPos))
				{
					HangUpManager.CloseHangup();
                    ObjectManager.mRole.mRoleControl.AutoFindCrossSencePath(GameSceneManager.sceneID.ToString(), wolshipPos, 5f, null);
				}
			}
			break;
		default:
				break;
		}
	}

	private static void WorshipComplete()
	{
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_OFFICER_WORSHIP,2);
	}

    #endregion
	#region ================prop
	public int OutLine
	{
		get { return outLine;}
	}


    public int Title
	{ get {return mTitle; } }
	
	public int VipLevel
	{ get {return mVipLevel; } }
	
	public string RoleName
	{ get { return mRoleName; }}
	public string GuildName
	{ get { return mGuildName;} }

	public bool IsRoleReady
	{
		get {return mRoleReady;}
	}
	/// <summary>
	/// Only CreateState(true) sets this, and it is one of the two conditions CheckClientIsReady
	/// waits for.
	/// </summary>
	public bool bRoleResReady {get;private set;}
	
	/// <summary>
	/// 换肤属性值， 如果为 0 表示没有开启， 其他情况均表示开启
	/// </summary>
	/// <value>换肤属性</value>
	public int ChangeSkin
	{
		get { return mChangeSkin; }
	}
	
	/// <summary>
	/// 公会等级属性
	/// </summary>
	/// <value>公会等级</value>
	public int GuildLevel
	{
		get { return mGuildLevel; }
	}
	
	#endregion

	#region 安全区

	/// <summary>
	/// Maps the owning object id to a circle. The circle's pos.y is compared with world z, because
	/// the test is done on the ground plane.
	/// </summary>
	private DictionaryEx<SysUtils.ObjectID, Cricle2D> mSafeArea = new DictionaryEx<SysUtils.ObjectID, Cricle2D>(SysUtils.ObjectID.objectIDComparer);
	/// <summary>
	/// Adds a circle or replaces an existing one, then re-checks the current position at once so
	/// the dynamic grid reflects the new area.
	/// </summary>
	public void AddSafeArea(SysUtils.ObjectID strIdent, Cricle2D c2d)
	{
		if (mSafeArea.ContainsKey(strIdent))
		{
			mSafeArea[strIdent] = c2d;
		}
		else
		{
			mSafeArea.Add(strIdent, c2d);
		}
		bool bOpen = GetSceneEnabledDGrid();
		SetSceneEnabledDGrid(bOpen);
	}

	/// <summary>
	/// Removal does not re-evaluate the grid. The next OnMoving or AddSafeArea call updates it.
	/// </summary>
	public bool RemoveSafeArea(SysUtils.ObjectID strIdent)
	{
		if (mSafeArea.ContainsKey(strIdent))
		{
			mSafeArea.Remove(strIdent);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Scans every circle in order and stops at the first hit. For example, a circle at (10,20)
	/// with radius 5 and a position of (13, y, 24) are exactly 5 apart, and the check is
	/// less-or-equal, so this returns true.
	/// </summary>
	public bool TestInSafeArea(Vector3 pos)
	{
		for (int i = 0; i < mSafeArea.Count; ++i)
		{
			Cricle2D c2d = mSafeArea[mSafeArea.GetKey(i)];
			if (MathUtils.Distance2DLessEqual(pos.x, pos.z, c2d.pos.x, c2d.pos.y, c2d.radius))
			{
				return true;
			}
		}
		return false;
	}

	#endregion	
	/// <summary>
	/// Forwards the message and arguments as-is and returns true whatever the send does.
	/// </summary>
	public bool ChaneEquipment(CustomHeader imsg, params object[] objects)
	{
		GameCommand.SendCustom(imsg, objects);
		return true;
	}
	/// <summary>
	/// Shared path list consumed by AutoCrossMap. GetPath removes its first entry as the role
	/// advances.
	/// </summary>
	public static List<CrossMapControl.CrossPathInfo> cListPathInfo { get; set; }
	/// <summary>
	/// The ObjectManager registration and base setup happen before the property handlers are
	/// registered. The remaining initialization sits in one try block, so an exception logs an
	/// error and skips the rest of that block.
	/// </summary>
	public override void on_add_object()
	{

		fastQquip.GetRef();
		ObjectManager.CreateRole(this);

		if (Config.bANYSDK)
		{
			SnailPluginsUtils.getInstance.SetAnySdkLogoutCallBack(Instance.Get<Game>().AnySdkLogOut);
		}
		base.on_add_object();
		RegistPropChange("FacebookInviteCntAll", on_FaceBook_LastObject_change, true);
		RegistPropChange("LastObject", on_prop_LastObject_change, true);//检查目标
		RegistPropChange("Camp", on_prop_Camp_change2, true);
		RegistPropChange("CantAttackNpc", on_prop_CantAttackNpc_change, true);
		RegistPropChange("Dead", on_prop_Dead_change2, true);
		RegistPropChange("CurHateTarget", on_prop_CurHateTarget_change, true);
		RegistPropChange("ContinueKillNum", on_prop_ContinueKillNum_change, false);
		RegistPropChange("AIBattleContinueKill", on_prop_AIBattleContinueKill_change, false);
		RegistPropChange("BossKillCnt", on_prop_BossKillCnt_change);
		RegistPropChange("AIBattleLastTime", on_prop_AIBattleLastTime_change);
		RegistPropChange("VipLevel", on_prop_VipLevel_change);
		RegistPropChange("Name", on_prop_Name_change2, true);
		RegistPropChange("GuildName", on_prop_GuildName_change2, true);
		RegistPropChange("OutLine", on_prop_OutLine_change, true);
		RegistPropChange("Nation", on_prop_Nation_change2, true);
		RegistPropChange("CanDrink", on_prop_CanDrink_change, true);	//可喝药
		RegistPropChange("NationVoicePer", on_prop_NationVoicePer_change, true);	//国家频道发言难度概率
		RegistPropChange("GuildVoicePer", on_prop_GuildVoicePer_change, true);	//联盟频道发言难度概率
		RegistPropChange("MoveSpeed", on_prop_MoveSpeed_change2, true);
		RegistPropChange("SkillPoint", on_prop_SkillPoint_change);
		RegistPropChange("SVSSkillPoint", on_prop_SVSSkillPoint_change);
		RegistPropChange("GuideStep", on_prop_GuideStep_change);
		RegistPropChange("Resource", on_prop_Resource_change2);
		RegistPropChange("ChangeSkin",on_prop_ChangeSkin_change);		//换肤属性
		RegistPropChange("GuildLevel", on_prop_GuildLevel_change);	//联盟等级属性
		RegistPropChange("Account", on_prop_Account_change);

		RegistPropChange("CantUseHPBottle", on_prop_CantUseHPBottle_change);

		try
		{
			mSafeArea.Clear();
			if (mDynamicUnit != null)
			{
				// Sends movement start and stop transitions to MoveState, which drives footsteps
				// and breaks gathering or vehicle change.
				mDynamicUnit.moveListener = MoveState;
				mDynamicUnit.AsMainUint();
				// Collision computation is switched off in scenes that GameSceneManager does not
				// mark as collide scenes.
				mDynamicUnit.dontComputeCollision = !GameSceneManager.IsCollideScene();
			}

			Instance.Get<PlayerHeadControl>().InitPanel();
			SkillData.InitData();
			HangUpManager.Init();
			Instance.Get<SkillManager>().ResourceLoad();
			
			Instance.Get<FastEquip>().Init();
			Instance.Get<ButtonCoolTimerManager>().Init();
			GuildDataManager.Init();

			// mSafeArea was just cleared, so TestInSafeArea returns false here and the scene's
			// dynamic grid ends up enabled.
			SetSceneEnabledDGrid(GetSceneEnabledDGrid());
			MainViewRedPointManager.Init();
            FightOrderData.Init();
            ActiveFunctionPrompt.Init();
            TeacherAndPupilRela.Init();
			GameDefine.Init();
			CallNationalActivity.Init();
			

			string strName	= string.Empty;
			// The name is read as a wide string and passed to ConnectStage and to the plugin start
			// and log-collector calls below.
			mDataObject.QueryPropStringW("Name", ref strName);

			ConnectStage.mstrRoleName = strName;

			SnailPluginsUtils.getInstance.U3DGameStart(Config.channelId, strName, Config.gameId, Config.ScreenResolution);
			SnailPluginsUtils.pcPlugins.U3D_OnStart(Config.channelId, strName, UtilTools.IntParse(Config.gameId));

			// 开启日志服务
		 	string strCurServerName = UnityEngine.PlayerPrefs.GetString("LastServer", "None");
			string strCurrServer = string.Empty;
			string strUserName = string.Empty;        
			    
        	 strCurrServer = WWW.UnEscapeURL(strCurServerName);
			    
        	 strUserName = UnityEngine.PlayerPrefs.GetString("UserName");

			// Phone error logging is turned off for the Taiwan language build before the log
			// collector reads the flag.
			if (Language.LanguageVersion == Language.LanguageType.Taiwan)
			{
				Config.ErrorLogPhoneOpen = false;
			}

            SnailPluginsUtils.getInstance.U3DinitLifeCycleCatch();
            SnailPluginsUtils.getInstance.LogCollectorInit(strName, GameSceneManager.sceneID.ToString(), strUserName, Config.ErrorLogPhoneOpen, Config.mbEnableCatcher);

            int fps = 0;
            // The reported frame rate is 0 when no main scene exists yet.
            if (GameScene.mainScene != null)
            {
                fps = (int)GameScene.mainScene.fps;
            }
		    SnailPluginsUtils.getInstance.FrameRateCollect(Config.FrameAddress, fps);
			// Stays -1 when the "ServerID" property is missing. That value then goes into the menu
			// setup and data collection.
			int serverIndex = -1;

			mDataObject.QueryPropInt("ServerID", ref serverIndex);

			string strAccount = string.Empty;
			mDataObject.QueryPropString("Account", ref strAccount);

			Config.InitMenuShow(serverIndex.ToString());
			// 数据统计初始化操作
			SnailPluginsUtils.getInstance.DataCollectionInit(serverIndex, strCurrServer, strUserName, strName, strAccount);
			SnailPluginsUtils.getInstance.DataCollectionCreateRole();

			CreateTeamPanel.tMember = new TeamMember(CreateTeamPanel.TeamChanger, 4);

			// The RoleObject_Add event is dispatched only when the audio-platform flag is set.
			if (LanvaVan.AudioPlatform)
			{
				LogSystem.LogWarning("jdoe ClientEventType.RoleObject_Add");
				CEventSystem.GetInstance().DispatchEvent(ClientEventType.RoleObject_Add);
			}
		}
		catch (System.Exception e)
		{
			LogSystem.LogError("CRoleObject->on_add_object", e.ToString());
		}
	}

	// 符文祭祀左侧
	private void OnCallCrossResourceWarMainPanel(IView view, params object[] args)
	{
		if (view == null)
		{
			return;
		}
		CrossResourceWarMainPanel panel = view as CrossResourceWarMainPanel;
		if (panel != null)
		{
			panel.OnShow();
			if (panel.mArrestRankPanel != null)
			{
				panel.mArrestRankPanel.OnShow();
			}
			
			if (panel.mProgressPanel != null)
			{
				panel.mProgressPanel.OnShow();
			}
			
			if (panel.mLootRankPanel != null)
			{
				panel.mLootRankPanel.OnShow();
			}
		}
	}

	/// <summary>
	/// Runs the role-enter logic on an existing main view panel without rebuilding it.
	/// </summary>
	private void OnCallPlayerMainViewPanel(IView view, params object[] args)
	{
		if (view == null)
		{
			return;
		}
		PlayerMainViewPanel panel = view as PlayerMainViewPanel;
		if (panel != null)
		{
			panel.OnRoleEnter();
		}
	}

	/// <summary>
	/// The work is split into separate try blocks, so an exception in one group skips only that
	/// group. mRoleReady is set in the first block, after ClientReady.
	/// </summary>
	private void OnRoleReady()
	{
		try
		{
			HideArrowPrompt();
			PingInfoManager.Instance.EnablePingCalculate();

            // In the world boss scene an arrow points to the boss spawn point. Like the other
            // arrows here it uses a minimum distance of 5.
            if (WorldBossManager.BInWorldBossScene())
                DisplayArrow(WorldBossManager.worldBossBronPoint, 1, 5f);

			roleReady_timer = Time.realtimeSinceStartup;
			
			GameCommand.ClientReady();
			PlayFootSound();
			mRoleReady = true;

			RedTipManager redTipManager = Instance.Get<RedTipManager>();
			if(redTipManager!=null)
			{
				redTipManager.Initialize();
			}
			Instance.Get<DesignationPointTipper>().Init();

            // After a server reconnect the continue-on-ready message is sent once, and then the
            // flag is cleared.
            if (Config.isServerReconnect)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CONTINUE_ON_READY);
                Config.isServerReconnect = false;
            }

            //进入 facebook 统计点
            if (!Config.isFirstLogin)
            {
                Config.isFirstLogin = true;
                int serverIndex = -1;
                mDataObject.QueryPropInt("ServerID", ref serverIndex);

                string strRoleName = string.Empty;
                mDataObject.QueryPropStringW("Name", ref strRoleName);

                int accountID = -1;
                 mDataObject.QueryPropInt("AccountID", ref accountID);   
                string strCurServerName = PlayerPrefs.GetString("LastServer", "None");
                string strCurrServer = string.Empty;
                strCurrServer = WWW.UnEscapeURL(strCurServerName);


                string strSnailId   = string.Empty;
                string uid          = string.Empty;

                int iRoleId         = 0;
                // The id is the "Uid" property if it is non-empty, otherwise "RoleId" as text. If
                // neither can be read it stays empty.
                if (mDataObject.QueryPropString("Uid", ref uid) && !string.IsNullOrEmpty(uid))
                {
                    strSnailId = uid;
                }
                else if (mDataObject.QueryPropInt("RoleId", ref iRoleId))
                {
                    strSnailId = iRoleId.ToString();
                }

                long createTime = 0;
                mDataObject.QueryPropInt64("RoleCreateTime", ref createTime);

                // The report is sent only under the SDK flag. The overseas build passes the
                // account id, two channel names get a JSON blob, and all other channels pass the
                // server name.
                if (Config.bANYSDK)
                {
                    if(Language.IS_Voerseas)
                    {
                        SnailPluginsUtils.getInstance.collectSubmitLogin(mLevel, strRoleName, strSnailId, serverIndex.ToString(), strCurrServer, accountID.ToString());
                    }
                    else if (Config.strChannelUniqueName == "android_uc" || Config.strChannelUniqueName == "android_wdj")
                    {
                        // The JSON carries the server name and the role creation time in place of
                        // the plain server string.
                        LitJson.JsonData jd = new LitJson.JsonData();
                        jd["ServerName"] = strCurrServer;
                        jd["RoleCreateTime"] = createTime;
                        SnailPluginsUtils.getInstance.collectSubmitLogin(mLevel, strRoleName, strSnailId, serverIndex.ToString(), jd.ToJson());
                    }
                    else
                    {
                        SnailPluginsUtils.getInstance.collectSubmitLogin(mLevel, strRoleName, strSnailId, serverIndex.ToString(), strCurrServer);

                    }
				}
            }

            Instance.Get<Game>().SendTotalUdpTime();
        }
		catch (System.Exception except)
		{
			LogSystem.LogError("OnRoleReady", except.ToString());
		}
		
		try
		{
			if (Config.bAppStore)
			{
				int accountID = -1;
				string strName = string.Empty;
				mDataObject.QueryPropInt("AccountID", ref accountID);
				mDataObject.QueryPropStringW("Name", ref strName);
			}

			Instance.Get<PlayerMainViewPanel>().IsCrossWar = NationData.BInNationWarFightScene();

			GameDefine.GetServerTime(true);//获取服务器时间

			//控制自己最多只能看到多少控制面板 注意:   改变此处，需要注意 大脚产生 目标数据 的大小  GameScene.mainScene.targetCnt ！！！！！！！！！！！
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SET_VISUAL_PLAYERS, SystemSetting.ScreenCount);
			// Keeps the client's cap on dynamic units equal to the visible-player count just
			// requested from the server.
			GameScene.maxDynaUnit = SystemSetting.ScreenCount;

			//玩家角色所处国家阵营，（0 无归属 1 A国联盟 2 B国联盟）
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, 9);
			// Subscribes to nation-war state changes and calls the handler once now so
			// mbInNationWar starts correct. OnRemoveObjectBefore removes the subscription.
			NWMessageHandle.NwStateChange.AppendCalls(NwStatChenage);
			NwStatChenage();
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WORLD_BOSS_ACTIVE, 2);

			//查询国王是否出生


			NationInfoManager.QueryKingThroneState();
			// 成就系统查询
			GameCenterLogic.QueryAllAchievementData();
		}
		catch (System.Exception expt)
		{
			LogSystem.LogError("ActivityPanel Error!!!!!!", expt.ToString());
		}
		
		try
		{
			// An existing main view panel only re-runs its role-enter logic. Otherwise the panel
			// is created.
			if (GUIManager.HasView<PlayerMainViewPanel>())
			{
				GUIManager.CallViewFunc<PlayerMainViewPanel>(OnCallPlayerMainViewPanel);
			}
			else
			{
				GUIManager.ShowView<PlayerMainViewPanel>();
			}

			// 符文祭祀
			if (CrossResourceWarManager.IsCrossResourceWarScene())
			{
				if (GUIManager.HasView<CrossResourceWarMainPanel>())
				{
					GUIManager.CallViewFunc<CrossResourceWarMainPanel>(OnCallCrossResourceWarMainPanel);
				}
				else
				{
					GUIManager.ShowView<CrossResourceWarMainPanel>();
				}
			}

			// These task callbacks drive the guidance arrow. OnRemoveObjectBefore unregisters
			// both.
			TaskTrack.Init();
			TaskTrack.RegistTaskCallBack(TaskTrack.TaskMode.NEW, SetNewTaskArrow);
			TaskTrack.RegistTaskCallBack(TaskTrack.TaskMode.COMPLETE, SetCompleteTaskArrow);
		}
		catch (System.Exception expt)
		{
			LogSystem.LogError("OnRoleReady", expt.ToString());
		}
		
		try
		{
			if (GUIManager.HasView<ActivityPanel>())
			{
				GUIManager.DestroyView<ActivityPanel>();
			}
		}
		catch (System.Exception expt)
		{
			LogSystem.LogError("ActivityPanel Error!!!!!!", expt.ToString());
		}

		
		// The battle task panel is always rebuilt fresh during a battle task and destroyed when
		// there is none.
		if (Instance.Get<TaskRecord>().IsBattleTasking())
		{
			if (GUIManager.HasView<TaskBattlePanel>())
			{
				GUIManager.DestroyView<TaskBattlePanel>();
			}
			GUIManager.ShowView<TaskBattlePanel>();
		}
		else
		{
			if (GUIManager.HasView<TaskBattlePanel>())
			{
				GUIManager.DestroyView<TaskBattlePanel>();
			}
		}
		
		try
		{
			//播放场景的进入背景音
			GameSceneManager.PlayBgSound(false);
			
			Instance.Get<BufferManager>().AddListener();
			ItemPickUp.AddListener();
			Instance.Get<SkillControl>().AddEventListener();
			
			if (mDataObject != null)
			{
				mDataObject.QueryPropString("CurHateTarget", ref mCurHateTarget);	
			}
			
			//玩家角色所处国家阵营，（0 无归属 1 A国联盟 2 B国联盟）
			
			if (Nation != GameSceneManager.miNation && GameSceneManager.sceneID < 300)
			{
				GUIManager.ShowView<EnterEnemyPanel>();
			}
			
			//pk场景
			else if (GameSceneManager.miNation == 1)
			{
				if (GameSceneManager.sceneID == 7)
				{
					GUIManager.ShowView<EnterPKPanel>();
				}
				
				else if (GameSceneManager.sceneID >= 24 && GameSceneManager.sceneID <= 28)
				{
					GUIManager.ShowView<EnterPKPanel>();
				}
			}
			
			else if (GameSceneManager.miNation == 2)
			{
				if (GameSceneManager.sceneID == 57)
				{
					GUIManager.ShowView<EnterPKPanel>();
				}
				
				else if (GameSceneManager.sceneID >= 74 && GameSceneManager.sceneID <= 78)
				{
					GUIManager.ShowView<EnterPKPanel>();
				}
			}
			
			// The guild position check is registered only in station scenes and removed everywhere
			// else.
			if (GameSceneManager.bStationScene)
			{
				CheckPosManager.CheckIsAdd(TaskType.Type.GUILD);
			}
			else
			{
				CheckPosManager.RemoveCheck(TaskType.Type.GUILD);
			}
			
			// Reopens the world tower panel with argument 1 if the leave flag was left set and the
			// panel is not already open.
			if (WorldTowerPanel.m_sLeaveTempFlag && !GUIManager.HasView<WorldTowerPanel>())
			{		
				GUIManager.ShowView<WorldTowerPanel>(1);
			}
		}
		catch (System.Exception expt)
		{
			LogSystem.LogError(expt.ToString());
		}
		
		
		// OnRemoveObjectBefore sets this back to false.
		ConnectStage.mbEnterGame = true;
		if (Camera.main != null)
		{
			// Recalculates camera distance for the new role and turns off motion blur on the main
			// camera if present.
			FirstPersonCameraControl fpc = Camera.main.GetComponent<FirstPersonCameraControl>();
			if (fpc != null) {
                fpc.CalDistance();
			}
			
			MotionBlur mb = Camera.main.GetComponent<MotionBlur>();
			if (mb != null)
			{
				mb.enabled = false;
			}
		}

		
		string strLastServerName = PlayerPrefs.GetString("LastServer", "None");
		string strLastServer = string.Empty;
		strLastServer = WWW.UnEscapeURL(strLastServerName);

		// A fixed push type name is used when none was configured.
		if (Config.pushPhoneTypeName == string.Empty)
		{
			Config.pushPhoneTypeName = "com.dorlemex.chosen";
		}

        // The push token message is sent only on Android and iOS, and only when a device address
        // is known. The server name goes as a wide string.
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {
                string tMacName = Config.mstrMacAddress;
                if (tMacName != string.Empty)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOKEN, "android", tMacName, WideString.ToWideString(strLastServer), Config.pushPhoneTypeName);
                }
            }
            catch (System.Exception expt)
            {
                LogSystem.LogError(expt.ToString());
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            try
            {
                string tMacName = Config.mstrMacAddress;
                if (tMacName != string.Empty)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOKEN, "ios", tMacName, WideString.ToWideString(strLastServer), Config.pushPhoneTypeName);
                }
            }
            catch (System.Exception expt)
            {
                LogSystem.LogError(expt.ToString());
            }
        }


		SystemWaitPanel.End();

		LogSystem.LogWarning("End OnRoleReady");
	}

	/// <summary>
	/// Delay-timer callback from the guide-step handler. Arguments arrive as step then index, the
	/// order they were passed to AddDelayTimer.
	/// </summary>
	private void OnGuideWaitTime(params object[] args)
	{
		int step = (int)args[0];
		int index = (int)args[1];
		
		GuideManager.Play(step, index);
	}

    /// <summary>
    /// With more than one entry, returns the destination of entry 1 and removes entry 0 from the
    /// shared list. A list [A,B,C] yields B's destination and becomes [B,C]. Otherwise the current
    /// position is returned.
    /// </summary>
    private Vector3 GetPath(List<CrossMapControl.CrossPathInfo> ListPathInfo)
    {
        if (ListPathInfo.Count > 1)
        {
			CrossMapControl.CrossPathInfo tData1 = ListPathInfo[1];
			Vector3 vDestPos = tData1.vDestPos;
			cListPathInfo.RemoveAt(0);
            return vDestPos;
        }
        else
        {
            return Position;
        }
    }

	#region 任务寻路图标显示控制

	/// <summary>
	/// Activity scenes show no arrow. An escort task in the current scene takes priority and
	/// CriteriaTypeTasks draws its arrow, and a null item hides the arrow.
	/// </summary>
	private void SetNewTaskArrow(TaskItemData item)
	{
		if(bInActivityScene())
		{
			return;
		}

		TaskRecord taskRecord = Instance.Get<TaskRecord>();
		if(taskRecord == null)
		{
			return;
		}

		if(CriteriaTypeTasks(taskRecord))
		{
			return;
		}
		
		if(item == null)
		{
			HideArrowPrompt();
			return;
		}

		TaskVo task = TaskManager.GetTaskById(item.taskNo);
		if(task == null)
		{
			return;
		}

		Vector3 dist = Vector3.zero;
		string strScene = string.Empty;

		// A target in the current scene gets the arrow directly. For another scene the cross-map
		// path is computed and the arrow points at entry 1, the first waypoint.
		if(GetDistPos(task, ref strScene,ref dist))
		{
			string iCurScene = GameSceneManager.sceneID.ToString();
			if(iCurScene == strScene)
			{
				DisplayArrow(dist, 1, 5.0f);
			}
			else
			{
				// Without a cross-map control the arrow is left as it was.
				if(mCrossMapControl!= null)
				{
					mCrossMapControl.SetRolePos(this.Position);
					mCrossMapControl.OnEnterScene(iCurScene);
					List<CrossMapControl.CrossPathInfo> pathVecList;

					bool foundPath = mCrossMapControl.FindCrossPath(strScene, dist, out pathVecList);
					if(foundPath && pathVecList != null && pathVecList.Count > 1)
					{
						CrossMapControl.CrossPathInfo odata = pathVecList[1];
						
						if(odata != null)
						{
							DisplayArrow(odata.vDestPos, 1, 5.0f);
						}

					}
					else
					{
						HideArrowPrompt();
					}

				}
			}
		}
	}

	/// <summary>
	/// Any completed task hides the arrow, whatever the item.
	/// </summary>
	public void SetCompleteTaskArrow(TaskItemData item)
	{
		HideArrowPrompt();
	}

	/// <summary>
	/// Looks for an escort task in the current scene. The description's URL value must split into
	/// exactly four fields: scene expression, x, y, z. For example, "12,100.5,3,-40" in scene 12
	/// puts the arrow at (100.5,3,-40) and returns true.
	/// </summary>
	private bool CriteriaTypeTasks(TaskRecord taskRecord)
	{
		if(taskRecord == null)
		{
			return false;
		}

		List<TaskItemData> criteriaList = taskRecord.GetCriteriaTypeTasks(TaskType.SubType.CRITERIA_TYPE_ESCORT);
		if(criteriaList == null)
		{
			return false;
		}

		for(int i = 0; i < criteriaList.Count; i++)
		{
			if(criteriaList[i] == null)
			{
				continue;
			}

			TaskVo task = TaskManager.GetTaskById(criteriaList[i].taskNo);
			if(task == null)
			{
				continue;
			}

			string strDesc = TaskManager.GetString(task.SimpleDesc);
			string strPos = UtilTools.GetUrlValue(strDesc);

			string[] strArray = strPos.Split(',');
			if(strArray.Length == 4)
			{
				int tSceneId = UtilTools.IntParse(Expression.Express(strArray[0]).ToString("F0"));
				if(tSceneId == GameSceneManager.sceneID)
				{
					Vector3 pos = Vector3.zero;
					pos.x = UtilTools.FloatParse(strArray[1]);
					pos.y = UtilTools.FloatParse(strArray[2]);
					pos.z = UtilTools.FloatParse(strArray[3]);
					DisplayArrow(pos, 1, 5.0f);
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 在特殊的活动副本取消寻路显示
	/// </summary>
	private bool bInActivityScene()
	{
		return DailyFightData.BInDailyFightScene() || NationData.BInNationWarFightScene() || SecretManager.CheckIsSecretScene() || WorldBossManager.BInWorldBossScene();
	}

	/// <summary>
	/// Criteria types 1, 3, 6, 8, 9, 10, 12 and 14 take their target from the task description.
	/// Types 2, 4, 5, 7, 11 and any other value return false, which means no arrow.
	/// </summary>
	private bool GetDistPos(TaskVo task, ref string strScene, ref Vector3 dist)
	{
		string strDesc = UtilTools.GetUrlValue(TaskManager.GetString(task.SimpleDesc));
		switch(task.CriteriaType)
		{
			case 1:
				{
					//对话NPC
					if(ResolveStr(strDesc, ref strScene, ref dist))
					{
						return true;
					}
				}
				break;
			case 2:
				{
					//护送
				}
				break;
			case 3:
				{
					//采集

					if(ResolveStr(strDesc, ref strScene, ref dist))
					{
						return true;
					}
				}
				break;
			case 4:
				{
					//护送
				}
				break;
			case 5:
				{
					//跑环
				}
				break;
			case 6:
				{
					//战斗任务
					if(ResolveStr(strDesc, ref strScene, ref dist))
					{
						return true;
					}
				}
				break;
			case 7:
				{
					//前置任务
				}
				break;
			case 8:
				{
					if(ResolveStr(strDesc, ref strScene, ref dist))
					{
						return true;
					}
				}
				break;
			case 9:
				{
					if(ResolveStr(strDesc, ref strScene, ref dist))
					{
						return true;
					}
				}
				break;
			case 10:
				{
					if(ResolveStr(strDesc, ref strScene, ref dist))
					{
						return true;
					}
				}
				break;
			case 11:
				{
					//点击道具
				}
				break;
			case 12:
				{
					//任务获取道具
					if(ResolveStr(strDesc, ref strScene, ref dist))
					{
						return true;
					}
				}
				break;
			case 14:
				{
					//获得经验值
					if(ResolveStr(strDesc, ref strScene, ref dist))
					{
						return true;
					}
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// Needs at least four comma-separated fields, and any extra fields are ignored. The scene
	/// field is evaluated as an expression and formatted with no decimals, so it compares equal to
	/// a scene id as text.
	/// </summary>
	private bool ResolveStr(string url, ref string strScene, ref Vector3 dist)
	{
		if(string.IsNullOrEmpty(url))
		{
			return false;
		}

		string[] strArray = url.Split(',');

		if(strArray == null)
		{
			return false;
		}
		
		if(strArray.Length >= 4)
		{
			strScene = Expression.Express(strArray[0]).ToString("F0");
			dist.x = UtilTools.FloatParse(strArray[1]);
			dist.y = UtilTools.FloatParse(strArray[2]);
			dist.z = UtilTools.FloatParse(strArray[3]);
			return true;
		}
		return false;
	}


	#endregion

	/// <summary>
	/// Computed as skill start time plus effect duration minus now, and it goes negative once the
	/// effect has run out. A skill started at 100 with PlayTime 2, read at 101.5, gives 0.5.
	/// </summary>
	public float RestOfSkillTime
	{
		get
		{
			if (mPlayEffectInfo == null)
			{
				return 0f;
			}
			return mSkillCurPlayTime + mPlayEffectInfo.PlayTime - Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// The joystick controls the role whenever no skill plays, or while a skill allows joystick
	/// control.
	/// </summary>
	public bool RoleJoyControl
	{
		get
		{
			return mJoyControl || !IsPlaySkill;
		}
	}

	/// <summary>
	/// Movement is blocked only while a skill that blocks it is playing.
	/// </summary>
	public bool JoyCantMove
	{
		get
		{
			return mJoyCantmove && IsPlaySkill;
		}
	}

	public bool RoleJoyCantRotate
	{
		get
		{
			return JoyCantRotate && IsPlaySkill;
		}
	}

	/// <summary>
	/// Does nothing until CreateState has added the RoleControl.
	/// </summary>
	public void DisplayArrow(Vector3 dist, int type, float fminArrowDistance = 5f)
	{
		if(mRoleControl != null)
		{
			mRoleControl.DisplayArrow(dist, type, fminArrowDistance);
		}
	}
	
	public void HideArrowPrompt()
	{
		if(mRoleControl != null)
		{
			mRoleControl.HideArrowPrompt();
		}
	}

	/// <summary>
	/// Only effects marked as breakable are interrupted.
	/// </summary>
	public void BreakPrevEffect()
	{
		if (mPlayEffectInfo != null && mPlayEffectInfo.BeBreak)
		{
			BreakEffect();
		}
	}

	/// <summary>
	/// Called from CreateState and returns early once the role is ready. Before OnRoleReady it
	/// frees unused assets and runs a GC, but only if the loading panel is still up.
	/// </summary>
	public void CheckClientIsReady()
	{
		LogSystem.LogWarning(ToString(), "Begin  CheckClientIsReady", "  bRoleResReady:",
			bRoleResReady, "  GameSceneManager.mbSceneLoaded:", GameSceneManager.mbSceneLoaded);

		if (mRoleReady)
		{	
			return;
		}

		if (bRoleResReady && GameSceneManager.mbSceneLoaded)
		{
			if (GUIManager.HasView<LoadingPanel>())
			{
				CacheObjects.miDestroyCount = 0;
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
				GUIManager.DestroyView<LoadingPanel>();
			}
			try
			{
				OnRoleReady();
				// The reconnect flag is cleared only if OnRoleReady did not throw, while
				// AutoCrossMap below runs either way.
				WorldStage.mbReConnected = false;
			}
			catch (System.Exception except)
			{
				LogSystem.LogError("CheckClientIsReady", except.ToString());
			}
			AutoCrossMap();
		}
	}

	/// <summary>
	/// Replaces any RoleControl already on the visual object, then adds an AudioSource, binds the
	/// camera and weather, and checks readiness. The base call runs for both flag values.
	/// </summary>
	protected override void CreateState(bool flag)
	{
		if (flag)
		{
			bRoleResReady = true;
			if (mVisualTrans != null && mVisualTrans.gameObject != null)
			{
				RoleControl rc = mVisualTrans.gameObject.GetComponent<RoleControl>();
				if (rc != null)
				{
					DelegateProxy.GameDestory(rc);
				}
				mRoleControl = mVisualTrans.gameObject.AddComponent<RoleControl>();
				mRoleControl.bInsertObj = GameSceneManager.IsCollideScene();
				mAudioSource = mVisualTrans.gameObject.AddComponent<AudioSource>();
			}

			if (Camera.main != null)
			{
				SceneCameraControl.init(Camera.main.gameObject.GetComponent<FirstPersonCameraControl>().ScrollMouseByDelta,
					mVisualTrans);
			}

			//加载角色脚本
			LoopWeather.SetTarget(mVisualTrans);

			CheckClientIsReady();
		}
		base.CreateState(flag);
	}
	
	/// <summary>
	/// Lets FindRoadTool fill the shared path first. With more than two entries the role walks to
	/// the next waypoint with no callback. With exactly two it walks the final leg with
	/// mAutoCompleteBackFun. With fewer it does nothing.
	/// </summary>
	private void AutoCrossMap()
	{
		if (mRoleControl == null)
			return;

        FindRoadTool.TryCrossFindRoad();
		if (cListPathInfo == null)
			return;

        if (cListPathInfo.Count > 2)
        {
            Vector3 vDestPos = GetPath(cListPathInfo);
            mRoleControl.AutoFindPath(vDestPos);
        }
        else
        {
            //添加移动寻路结束回调
            if (cListPathInfo.Count == 2)
            {
                Vector3 vDestPos = GetPath(cListPathInfo);
                mRoleControl.AutoFindPath(vDestPos, mAutoCompleteBackFun, false);
            }
        }

	}

	public override void OnObjectProperty()
	{
		base.OnObjectProperty();
	}
	
	/// <summary>
	/// Zooms the camera out to 0.5 over fWORSHIP_TIME seconds after mounting, then updates
	/// footsteps for the mounted state.
	/// </summary>
	public override void OnHorse()
	{
		base.OnHorse();

		if (Camera.main == null)
		{
			return;
		}

		FirstPersonCameraControl fpc = Camera.main.GetComponent<FirstPersonCameraControl>();
		if (fpc == null)
		{
			return;
		}

		fpc.ZoomOutCamera(0.5f, fWORSHIP_TIME); 
		PlayFootSound();
	}

	/// <summary>
	/// Footsteps play only while the unit moves and no skill plays. Every other case stops them on
	/// the role's own AudioSource.
	/// </summary>
	public void PlayFootSound()
	{
		if (mSoundControl == null)
		{
			return;
		}

		if (mDynamicUnit != null && mDynamicUnit.moving && !IsPlaySkill)
		{
			mSoundControl.PlayObjectFootAudio(mAudioSource, GetFootSoundId());
		}
		else
		{
			mSoundControl.StopObjectFootAudio(mAudioSource);	
		}
	}

	/// <summary>
	/// When the speed changes, the current auto path is restarted toward the same target with the
	/// same callback so the new speed applies. The find-road tool gets the new speed too while
	/// server position sync is on.
	/// </summary>
	void RecalculateSpeed()
	{
		if (null != mRoleControl && mRoleControl.mbAutoMove)
		{
			mRoleControl.AutoFindPath(mRoleControl.mbAutoTargetPos,mRoleControl.mAutoCompleteBackFun,true);
		}
        if (FindRoadTool.isSynServerPos)
        {
            FindRoadTool.UpdateRoleSpeed();
        }
	}

	public void BreakAutoMove()
	{
		if (null != mRoleControl && mRoleControl.mbAutoMove)
		{
			mRoleControl.BreakAutoMove();
		}
	}

	/// <summary>
	/// The zone comes from the scene type, and being underwater overrides it with "water". The
	/// actor is "role" unless the role is mounted and the mount has ride data, in which case the
	/// ride type is used.
	/// </summary>
	private string GetFootSoundId()
	{
		string strZone = GameSceneManager.strSceneType;
		if (mDynamicUnit != null && mDynamicUnit.underwater)
		{
			strZone = WATER;
		}
		string strActor = ROLE;
		if (mHorse != null)
		{
			LocalRideVo rideData = MountManager.GetLocalRideById(mstrAssembleHorse);
			if (rideData != null)
			{
				strActor = rideData.strType;
			}
		}

		//任务animator状态下设置静音
		if (ObjectManager.mRole != null && !string.IsNullOrEmpty(ObjectManager.mRole.mstrTaskResource))
		{
			return NOSOUND;
		}

		return UtilTools.StringBuilder(strActor, "_", strZone, "_", FOOT);
	}

	/// <summary>
	/// Snaps the camera zoom to 0.5 with zero duration before dismounting, then updates footsteps.
	/// </summary>
	public override void DownHorse()
	{
		if ( Camera.main == null )
		{
			return;
		}

		FirstPersonCameraControl fpc = Camera.main.GetComponent<FirstPersonCameraControl>();
		if (fpc != null)
		{
			fpc.ZoomOutCamera(0.5f, 0);
		}

		base.DownHorse();
		PlayFootSound();
	}
	
	/// <summary>
	/// Besides stopping, it cancels any auto path and reports the stop position to the server.
	/// </summary>
	public override void StopMove()
	{
		base.StopMove();
        BreakAutoMove();
		if (mRoleControl != null)
		{
			mRoleControl.SendStopPosToServer();
		}
	}

	public void BeDamage()
	{
	}
	
	/// <summary>
	/// Any non-empty skill id dismounts the role unless mounted combat is open, and casting always
	/// interrupts gathering.
	/// </summary>
	public void CaseSkill(string id)
	{
		if (!isOpenHorseFight() && !string.IsNullOrEmpty(id))
		{
			DownHorse();
		}
		
		//打断采集动作时间
		if (TaskEffectContainer.IsGethering)
			BreakCaiJi(false);
	}

	/// <summary>
	/// The role counts as in a nation war only in the nation-war fight scene mode while the war has
	/// started. The background music is refreshed afterward.
	/// </summary>
	private void NwStatChenage(params object[] args)
	{
		SceneMode e = NationData.GetSceneMode();
		mbInNationWar = e == SceneMode.NationWarFight && NationData.NationWarStart();
		GameSceneManager.PlayBgSound(true);
		//战争武器的界面 
		WarWeaponsData.SendMsgRequestWarInfo();
	}


	/// <summary>
	/// Assembly runs only when activated in a guide scene. The guide model is built at most once at
	/// a time, and never when an FBX already exists.
	/// </summary>
	protected override void OnActive(bool flag)
	{
		base.OnActive(flag);
		if (GameSceneManager.bGuideScene && flag)
		{
			if(mbAssembIng)
			{
				return;
			}
			if (mFBX) 
				return;
			
			mDataObject.QueryPropString ("Resource", ref mstrModel);
			SpeGuideData data = SpeGuideData.GetSpeGuideData(mstrModel);
			if (data != null)
			{
				AssemblerControl.AssembleRoleModel(new AssemblerControl.AssembleRole(){
					strModel = mstrModel,
					weaponId = data.weapon,
					clothId = data.cloth,
					wingId = data.wing,
					callFunc = OnAssemblerComplete,
					parent = mDynamicUnit.ins.transform
				});
				mbAssembIng = true;
			}
		}
		
	}

	/// <summary>
	/// Unfinished results are ignored and leave mbAssembIng set. A finished model is parented to
	/// the visual transform at its origin and hidden while watching a league war.
	/// </summary>
	private void OnAssemblerComplete(AssemblerControl.AssembleRole aRole)
	{
		if(!aRole.isFinished)
		{
			return;
		}

		OnPreAssemble();

		mFBX = aRole.fbxObj;
		if (mFBX != null)
			mFBX.name = AssemblerControl.FBX;
		
		moWeapon = aRole.weaponObj;
		moWing = aRole.wingObj;
		
		if (mFBX != null)
		{
			mFBX.transform.parent = mVisualTrans;
			mFBX.transform.localPosition = Vector3.zero;
			mFBX.transform.localRotation = Quaternion.identity;
			GameObjectUtils.SetActive(mFBX, RealShowRole());
		}
		OnFBX();
		OnAssembleReady();
		mbAssembIng = false;
	}

    private bool RealShowRole()
    {
        if (GuildCrossManager.IsLeagueWarWatch)
        {
            return false;
        }
        return true;
    }
	/// <summary>
	/// Shows the level-up display on the head panel and plays the effect named by "LevelUpEff".
	/// </summary>
	protected override void Upgrade()
	{
		if (mPlayerHead != null)
		{
			mPlayerHead.DisplayUpgrade(this);
		}
		string strEffect = GameConfigManager.GetConfigDataById("LevelUpEff");
		if (mPlayEffect != null)
		{
			mPlayEffect.PlayEffect(strEffect, this, null, true);
		}
	}
	
	/// <summary>
	/// Undoes the listeners and callbacks registered in on_add_object and OnRoleReady before base
	/// teardown.
	/// </summary>
	public override void OnRemoveObjectBefore(bool bImmediatelyDelete = false)
	{
		mbAssembIng = false;
		if (mRoleControl != null)
			mRoleControl.HideArrowPrompt();

		LoopWeather.SetTarget(null);
		ItemPickUp.RemoveListener();
		Instance.Get<SkillControl>().RemoveEventListener();
		NWMessageHandle.NwStateChange.RemoveCalls(NwStatChenage);
		TaskTrack.UnRegistTaskCallBack(TaskTrack.TaskMode.NEW, SetNewTaskArrow);
		TaskTrack.UnRegistTaskCallBack(TaskTrack.TaskMode.COMPLETE, SetCompleteTaskArrow);
		ConnectStage.mbEnterGame = false;
		base.OnRemoveObjectBefore(bImmediatelyDelete);
	}

	/// <summary>
	/// mSafeArea is null after this, so the safe-area methods must not be called on a removed role.
	/// </summary>
	public override void OnRemoveObject()
	{
		base.OnRemoveObject();
		fastQquip = null;
		mRoleControl = null;
		mAudioSource = null;
		mAutoCompleteBackFun = null;
        if (mSafeArea != null)
        {
            mSafeArea.Clear();
        }
        mSafeArea = null;
	}

	public override void StopAudio()
	{
		base.StopAudio();
		
		Instance.Get<SoundControl>().StopObjectFootAudio(mAudioSource);
	}
	
	/// <summary>
	/// Footsteps update only on a change of state. Gathering and vehicle change are interrupted
	/// with the new flag, and the role pre-effect follows the role unless it is hidden.
	/// </summary>
	protected override void MoveState(bool flag)
	{
		base.MoveState(flag);

		if(flag != mbCurRoleMoveState)
		{
			mbCurRoleMoveState = flag;
			PlayFootSound();
		}

		if (TaskEffectContainer.IsGethering)
			BreakCaiJi(flag);
		
		if (TaskEffectContainer.IsChangeCar)
		{
			PlayerMainViewPanel panel = GUIManager.GetViewRuning("PlayerMainViewPanel") as PlayerMainViewPanel;
			if (panel != null)
				panel.BreakChangeCar(flag);
		}

		if (MRolePreEffect.RoleBaseEffectContorl.RoleInstance.SHOWSTATE != MRolePreEffect.RoleBaseEffectContorl.RoleSkillEffectState.Hide)
		{
			MRolePreEffect.RoleBaseEffectContorl.RoleInstance.SetPosByRoleMove();
		}
	}
	/// <summary>
	/// Nothing happens, not even the effect break, unless the main view panel is running.
	/// </summary>
	public void BreakCaiJi(bool value)
	{
		PlayerMainViewPanel panel = GUIManager.GetViewRuning("PlayerMainViewPanel") as PlayerMainViewPanel;
		if (panel != null)
		{
			BreakEffect();
			panel.BreakCaiTime(value);
		}
	}

	/// <summary>
	/// Copies the server destination. Mode 257 eases the unit toward it. Safe areas are then
	/// re-checked: inside one, the dynamic grid is off and RoleControl.bInsertObj is true, and
	/// outside both are reversed.
	/// </summary>
	public override void OnMoving()
	{
		if (mDataObject == null)
			return;
		
		int mode = mDataObject.GetMode();
		mDestPos.x = mDataObject.GetDestX();
		mDestPos.y = mDataObject.GetDestY();
		mDestPos.z = mDataObject.GetDestZZ();
		
		if (mode == 257)
		{
			if (mDynamicUnit != null)
				mDynamicUnit.EaseMove(mDestPos, 0.15f, 3);
		}
		bool bSafeArea = GetSceneEnabledDGrid();
		SetSceneEnabledDGrid(bSafeArea);
		if (mRoleControl != null)
		{
			mRoleControl.bInsertObj = bSafeArea;
		}
        
	}


	public override void OnLocation()
	{
		if (mDataObject == null)
			return;
		base.OnLocation();	
	}
	
	public override void PlaySkill(string strSkillName, CGameObject target = null, Vector3 pos = default(Vector3), bool bSprint = false, float skillRotateY = 0f)
	{
	}
	
	/// <summary>
	/// No data object gives NONE, and an equal non-zero nation gives friend. Otherwise the
	/// declare-war rows are scanned, and a missing record or no matching row gives enemy. With own
	/// nation 1, row (1,2,3) and otherNation 2, the result is relation value 3.
	/// </summary>
	public NationData.NationRela GetRelationship(int otherNation)
	{
		IGameSceneObj iObj = mDataObject;
		if (iObj == null) 
		{
			return NationData.NationRela.NONE;
		}

		if (otherNation != 0 && Nation == otherNation)
		{
			return NationData.NationRela.NATION_BATTLE_FRIEND;
		}

		if (!iObj.FindRecord(BattleDeclareWar))
		{
			return NationData.NationRela.NATION_BATTLE_ENEMY;
		}

		int iRows = iObj.GetRecordRows(BattleDeclareWar);
		int iNationSelf = -1;
		int iNationOther = -1;
		int iRela = -1;
		for (int i = 0; i < iRows; i++)
		{
			iObj.QueryRecordInt(BattleDeclareWar, i, 0, ref iNationSelf);
			iObj.QueryRecordInt(BattleDeclareWar, i, 1, ref iNationOther);

			if (iNationSelf == Nation || iNationSelf == iNationOther)
			{
				if (otherNation == iNationOther || otherNation == iNationSelf)
				{
					iObj.QueryRecordInt(BattleDeclareWar, i, 2, ref iRela);
					return(NationData.NationRela)iRela;
				}
			}
		}
		return NationData.NationRela.NATION_BATTLE_ENEMY;
	}

    /// <summary>
    /// Resolves the relation through the camp manager for the current scene, not through the
    /// declare-war record.
    /// </summary>
    public NationData.NationRela GetRelationShip(CGameObject cObj)
    {
        return CampManager.GetNationRelaByScene(this, cObj);
    }

	/// <summary>
	/// CItemObjectEx
	/// 安全区
	/// </summary>
	public bool CheckSafeArea(Vector3 pos)
	{
		for (int i = 0; i < mSafeArea.Count; ++i)
		{
			Cricle2D c2d = mSafeArea[mSafeArea.GetKey(i)];
			if (MathUtils.Distance2DLessEqual(pos.x, pos.z, c2d.pos.x, c2d.pos.y, c2d.radius))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// CItemObjectEx
	/// 禁止/开启动态格子
	/// </summary>
	public void SetSceneEnabledDGrid(bool bValue)
	{
		if (GameSceneManager.scene != null && GameSceneManager.scene.enableDynamicGrid == bValue)
		{
			GameSceneManager.scene.enableDynamicGrid = !bValue;
		}
	}

	public bool GetSceneEnabledDGrid()
	{
		return TestInSafeArea(Position);
	}
	
	/// <summary>
	/// 野外安全区判断，在安全区内不允许pk
	/// </summary>
	/// <returns>是否是野外pk安全区</returns>
	public bool bInSafeArea()
	{
		if (GameSceneManager.mScene == null)
		{
			return false;
		}

		int iLockTarget = -1;
		GameSceneManager.mScene.QueryPropInt("AttackType", ref iLockTarget);

		if (iLockTarget == 1)//安全区不允许锁定
		{
			return true;
		}

		return false;
	}


	#region on_prop_change
	/// <summary>
	/// A null object id from the server clears the selection to zero before CustomSelection is
	/// updated.
	/// </summary>
	public void on_prop_LastObject_change(string strPropName)
	{

		SysUtils.ObjectID tLastObject = SysUtils.ObjectID.zero;
		mDataObject.QueryPropObject("LastObject", ref tLastObject);
		mstrSelectIdent		= SysUtils.ObjectID.zero;
		if (!tLastObject.IsNull())
		{
			mstrSelectIdent = tLastObject;
		}
        CustomSelection.SetSelection(mstrSelectIdent);
	}

	public void on_prop_Camp_change2(string strPropName)
	{		
		mDataObject.QueryPropInt("Camp", ref mCamp);
	}

	public void on_prop_CantAttackNpc_change(string strPropName)
	{
		int tCantAttackNpc = 0;
		mDataObject.QueryPropInt("CantAttackNpc", ref tCantAttackNpc);
		// The field becomes true when the property is 0 and false for any other value.
		mbCantAttackNpc = (tCantAttackNpc == 0);
	}

	/// <summary>
	/// Reads mDead, which this handler does not query. Death disables collision, stops movement,
	/// plays the model's death sound, ends the skill and clears find-road state. Any other value
	/// restores main-unit collision.
	/// </summary>
	public void on_prop_Dead_change2(string strPropName)
	{
		if (mDead == 1)
		{			
			if (mDynamicUnit != null)
			{
				mDynamicUnit.isCollider = false;
				StopMove();
			}

			if (mVisualTrans != null)
			{
				string dieResources = CPlayerObject.GetDieStr(mstrModel);
				SoundControl ct = Instance.Get<SoundControl>();
				if (ct != null)
				{
					ct.PlayObjectAudio(mVisualTrans.gameObject, dieResources);
				}
			}
			SkillProcessControl skc = Instance.Get<SkillProcessControl>();
			if (null != skc)
				skc.EndSkill();
            FindRoadTool.Clear();
		}
		else
		{
			if (mDynamicUnit != null)
			{
				mDynamicUnit.AsMainUint();

				mDynamicUnit.dontComputeCollision = !GameSceneManager.IsCollideScene();

			}
		}
	}

	public void on_FaceBook_LastObject_change(string strPropName)
	{
		mDataObject.QueryPropInt ("FacebookInviteCntAll", ref miFacebookInviteCntAll);
	}


	public void on_prop_CurHateTarget_change(string strPropName)
	{
		mDataObject.QueryPropString("CurHateTarget", ref mCurHateTarget);
	}
	
	/// <summary>
	/// A non-zero streak shows its count on the shared streak panel with argument 120, and zero
	/// hides it. The daily-fight streak handler below uses the same panel.
	/// </summary>
	public void on_prop_ContinueKillNum_change(string strPropName)
	{
		mDataObject.QueryPropInt("ContinueKillNum", ref mContinueKillNum);
        if (mContinueKillNum != 0)
        {
            NWLianZPanel.Begin(mContinueKillNum.ToString(), 120);
        }
        else
        {
            NWLianZPanel.Hide();
        }
	}
    public void on_prop_AIBattleContinueKill_change(string strPropName)
    {
        mDataObject.QueryPropInt("AIBattleContinueKill", ref mDailyFightContinueKillNum);
        if (mDailyFightContinueKillNum != 0)
        {
            NWLianZPanel.Begin(mDailyFightContinueKillNum.ToString(), 120);
        }
        else
        {
            NWLianZPanel.Hide();
        }
    }
	
	public void on_prop_BossKillCnt_change(string strPropName)
	{
		mDataObject.QueryPropInt("BossKillCnt", ref mBossKill);
	}

    public void on_prop_AIBattleLastTime_change(string strPropName)
    {
        mDataObject.QueryPropInt64("AIBattleLastTime", ref mDailyFightLastTime);
    }
	
	public void on_prop_VipLevel_change(string strPropName)
	{
		mDataObject.QueryPropInt("VipLevel", ref mVipLevel);
	}
	
	
	public void on_prop_Name_change2(string strPropName)
	{
		mDataObject.QueryPropStringW("Name", ref mRoleName);
		BlackNameInfo.setInit(mRoleName);
	}
	public void on_prop_GuildName_change2(string strPropName)
	{	
		mDataObject.QueryPropStringW("GuildName", ref mGuildName);
	}
	
	public void on_prop_OutLine_change(string strPropName)
	{
		mDataObject.QueryPropInt("OutLine", ref outLine);
	}
	
	/// <summary>
	/// Recomputed only when "Nation" changes. PK is allowed only when the role's nation matches the
	/// scene nation in a PK scene.
	/// </summary>
	public void on_prop_Nation_change2(string strPropName)
	{
		bCanPk = Nation == GameSceneManager.iNation && GameSceneManager.bInPKScene;
	}
	
	/// <summary>
	/// 可喝药 CanDrink change
	/// </summary>
	/// <param name="strPropName">String property name.</param>		
	public int mbNotDrink = 0;
	public int miCanDrink;
	public void on_prop_CanDrink_change(string strPropName)
	{
		mDataObject.QueryPropInt("CanDrink", ref miCanDrink);
	}
	
	
	/// <summary>
	/// 国家频道发言概率设置
	/// </summary>
	public void on_prop_NationVoicePer_change(string strPropName)
	{
		mDataObject.QueryPropInt("NationVoicePer", ref miNationVoicePer);
	}
	
	/// <summary>
	/// 联盟频道发言概率设置
	/// </summary>
	public void on_prop_GuildVoicePer_change(string strPropName)
	{
		mDataObject.QueryPropInt("GuildVoicePer", ref miGuildVoicePer);
	}
	

	
	public void on_prop_MoveSpeed_change2(string strPropName)
	{
		RecalculateSpeed();
	}
	
	public void on_prop_SkillPoint_change(string strPropName)
	{
		mDataObject.QueryPropInt("SkillPoint", ref SkillPoint);
	}
	public void on_prop_SVSSkillPoint_change(string strPropName)
	{
		mDataObject.QueryPropInt("SVSSkillPoint", ref SVSSkillPoint);
	}

	/// <summary>
	/// The value has the form "step,index". A value of 0,0 is stored without playing, and a repeat
	/// of the stored pair is ignored. A new pair that arrives within one second of role ready, such
	/// as "3,1" at 0.4 s, plays after a one-second delay.
	/// </summary>
	public void on_prop_GuideStep_change(string strPropName)
	{
		if (mDataObject.QueryPropString("GuideStep", ref guide) && !string.IsNullOrEmpty(guide))
		{//Guile StepId 1,2
			string[] strArray = guide.Split(',');
			if (strArray != null && strArray.Length == 2)
			{
				int step = UtilTools.IntParse(strArray[0]);
				int index = UtilTools.IntParse(strArray[1]);
				
				if (step == 0 && index == 0)
				{
					guideStep = step;
					guideIndex = index;
				}
				else if (guideStep != step || guideIndex != index)
				{
					guideStep = step;
					guideIndex = index;
					if (Time.realtimeSinceStartup - roleReady_timer < 1f)
					{//大致在进入游戏两秒内则延迟1秒 保证先加载完成脚本 再执行(目的虽达到)
						TimerManager.AddDelayTimer("GuideWaitTime", 1f, OnGuideWaitTime, guideStep, guideIndex);
					}
					else
					{
						GuideManager.Play(guideStep, guideIndex);
					}
				}
			}
		}
	}
	

	/// <summary>
	/// job and sex keep their previous values when the model has no info entry.
	/// </summary>
	public void on_prop_Resource_change2(string strPropName)
	{
		string strModelName = string.Empty;
		mDataObject.QueryPropString("Resource", ref strModelName);
		ModelInfo tModelInfo = RoleConfigManager.GetModelInfo(strModelName);
		if (null != tModelInfo)
		{
			job = tModelInfo.iJob;
			sex = tModelInfo.iSex;
		}
	}
	
	/// <summary>
	/// 换肤属性change接口
	/// </summary>
	/// <param name="strPropName">String property name.</param>
	private int mChangeSkin;
	/// <summary>
	/// Zero rebuilds the model outside guide scenes and does nothing in them. Any other value
	/// deletes the current model, plays the transform effect and rebuilds it.
	/// </summary>
	public void on_prop_ChangeSkin_change(string strPropName)
	{
		mDataObject.QueryPropInt("ChangeSkin",ref mChangeSkin);
		
		if (mChangeSkin == 0 && !GameSceneManager.bGuideScene)
		{
			if (mDynamicUnit != null && mDataObject != null)
			{
				AssemblerControl.Assemble(mDynamicUnit.ins, this, mDataObject);
			}
		}
		
		else if(mChangeSkin != 0)
		{
			DeleteObjModel ();
			Instance.Get<PlayEffectContorl>().PlayEffect("bianshen", this, null, true);

			if (mDynamicUnit != null && mDataObject != null)
			{
				AssemblerControl.Assemble(mDynamicUnit.ins, this, mDataObject);
			}
		}
	}
	
	/// <summary>
	/// 公会等级
	/// </summary>
	/// <param name="strPropName">String property name.</param>
	private int mGuildLevel;
	public void on_prop_GuildLevel_change(string strPropName)
	{
		mDataObject.QueryPropInt("GuildLevel",ref mGuildLevel);
	}
	
	/// <summary>
	/// 登陆账号帐号名
	/// </summary>
	/// <param name="strPropName">String property name.</param>
	public void on_prop_Account_change(string strPropName)
	{			
		string strAccount = string.Empty;
		mDataObject.QueryPropString("Account",ref strAccount);
		
		if(!string.IsNullOrEmpty(strAccount))
		{
			ConnectStage.mSnailAccount = strAccount;
		}
	}
	
	#endregion

	/// <summary>
	/// 不能喝血药
	/// </summary>
	public void on_prop_CantUseHPBottle_change(string strPropName)
	{			
		mDataObject.QueryPropInt("CantUseHPBottle" , ref mCantUseHPBottle);
	}
	
	private int mCantUseHPBottle;
	/// <summary>
	/// Only the value 1 blocks HP bottles; any other value allows them.
	/// </summary>
	public bool CantUseHPBottle
	{
		get { return mCantUseHPBottle == 1; }
	}
}
