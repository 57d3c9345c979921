/*
 * Wraps a native voice library for a Unity scene: Android start-up, pooled client handles, room
 * login, recording, playback, speech-to-text, and turning native callbacks into game events.
 * Real-time call clients and voice-message clients sit in two pools. Each pool pairs a list of
 * every created handle with a list of handles handed out. Every client registers OnEvent as its
 * callback with its own handle as userdata, and Update pumps every handle each frame. Sending a
 * recording is spread over several calls that share static fields: start stores the target and
 * extras, stop turns the start time into a duration, and the record-succeeded callback builds and
 * sends the message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Unity component whose Start runs the platform initialisation. Its Update must keep running for
/// as long as clients exist, because that is where every client handle is pumped.
/// </summary>
public class UnitySnailAudioClient:MonoBehaviour 
{
	//语音初始化是否成功的判断
	public bool isInitSucc;
	/// <summary>
	/// Module identifiers. Only the explicit first value is fixed; module_NGUIDebug follows it as
	/// 2.
	/// </summary>
	public enum eModuleID
	{
		module_audio = 1,
		module_NGUIDebug,
	}

	/// <summary>
	/// Region passed to snail_audio_init_audio_client. OnInitAndroid always passes VER_CHINA, which
	/// is also the parameter's default.
	/// </summary>
	public enum eRegion
	{
		VER_CHINA,
		VER_ASIA,
		VER_UROPE,
		VER_AMERICA,
	};

	/// <summary>
	/// Room kinds with explicit values 1 and 2.
	/// </summary>
	public enum eRoomType
	{
		room_temp = 1,
		room_stable = 2,
	};

	/// <summary>
	/// Error codes received as the intval argument of OnEvent. OnEvent treats only ec_succeed (0)
	/// as success. Implicit members count up from the previous one, so ec_autho is 6 and
	/// ec_room_not_exist is 7.
	/// </summary>
	public enum eErrCode
	{
		ec_succeed,
		ec_connectfailed,
		ec_config_error,
		ec_request_timeout,
		ec_version_support = 5,
		ec_autho,
		ec_room_not_exist,
		ec_audiomsg_not_enough_space = 8,
		ec_audiomsg_record_time_too_short = 9,
		ec_audiomsg_file_open_failed = 10,
		ec_audiomsg_connect_ftp_failed = 11,
		ec_audiomsg_download_file_notfound = 12,
		ec_audiomsg_download_url_not_supported = 13,
		ec_audiomsg_stt_failed = 14,
		ec_audiomsg_stt_op_cancel = 15,
		ec_audiomsg_task_busy = 16,
		ec_user_not_find = 17,
		ec_network_pool = 50,
		ec_undefined = 100,
	};

	/// <summary>
	/// OnEvent casts the native event number straight to this enum, so each value here is what
	/// selects a switch case. Members without a value count on from the one above. For example,
	/// evt_msg_send_message is 31 and evnet_net_watch is 61. The voice-message group restarts at
	/// 21, so it sits numerically between the room events and event_speaking.
	/// </summary>
	public enum eEvent
	{
		event_logined = 1,
		event_loginfailed,
		event_failed_try,
		event_user_logined = 5,
		event_user_leave,
		event_keckoff = 8,
		event_disable_speaking,
		event_asyn_logined,
		event_room_closed,
		event_user_extends_changed,
		event_user_phone_state_changed,
		event_speaking = 50,
		evnet_room_created = 60,
		evnet_net_watch,


		event_ext_from = 1000,
		event_room_extends_changed = 1020,
		/// <summary>
		/// Not raised by a callback in the shown code. OnEvent dispatches it itself when sending a
		/// message fails with ec_user_not_find.
		/// </summary>
		event_room_error_info = 10101,//root.gameRoom.RoomErrorInfo


		// 留声机
		evt_audiomsg_recordsucceed = 21,
		evt_audiomsg_recordfailed,
		evt_audiomsg_record_uploading,	
		evt_audiomsg_startplay,
		evt_audiomsg_playfailed,
		evt_audiomsg_playsucceed,
		evt_audiomsg_playdownloading,
		evt_msg_recv_message,
		/// <summary>
		/// Explicit 30 leaves 29 unused after evt_msg_recv_message, which is 28.
		/// </summary>
		evt_msg_recv_msglist = 30,
		evt_msg_send_message,
		evt_msg_get_message,
		evt_msg_stt_result,	
	};

	/// <summary>
	/// Message kinds reported by snail_audio_audiomsg_get_msg_msgtype. OnAudioToTextHander sends
	/// recordings with the literal type 2, which is msg_audio here.
	/// </summary>
	public enum eMsgType
	{
		msg_text = 1,
		msg_audio,
		msg_binary , 
		msg_cmd = 10,
	};

	#region Interface

	/// <summary>
	/// Native entry points all use the ThisCall convention. Client, user, message and list handles
	/// travel as Int64. Functions returning IntPtr hand back native strings, which the code decodes
	/// with SnailAudioTools.GetIntPtrToString.
	/// </summary>
	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern IntPtr snail_user_get_userid(Int64 huser);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	public static extern IntPtr snail_user_get_extends(Int64 huser);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	public static extern bool snail_user_get_IsDisableSpeak(Int64 huser);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	public static extern bool snail_user_get_IsBlocked(Int64 huser);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern uint snail_audio_audiomsg_get_msg_id(Int64 hmsg);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern IntPtr snail_audio_audiomsg_get_msg_from_user_id(Int64 hmsg);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern IntPtr snail_audio_audiomsg_get_msg_extends(Int64 hmsg);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern ulong snail_audio_audiomsg_get_msg_time(Int64 hmsg);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern int snail_audio_audiomsg_get_msg_msgtype(Int64 hmsg);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern IntPtr snail_audio_audiomsg_get_msg_content(Int64 hmsg);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern int snail_audio_audiomsg_get_msg_content_length(Int64 hmsg);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern int snail_audio_audiomsg_msglist_get_size(Int64 hmsg_list);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern Int64 snail_audio_audiomsg_msglist_get_msg(Int64 hmsg_list, int index);


	/************************************* extern c call *************************************/
	[UnmanagedFunctionPointerAttribute(CallingConvention.ThisCall)]
	public delegate void LPCEventCallbackFun(int evt, int intval, Int64 val, Int64 userdata);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_set_event_callback(Int64 hclient, [MarshalAsAttribute(UnmanagedType.FunctionPtr)] LPCEventCallbackFun cb, IntPtr userdata);

	[DllImport("snail_real_audio_client", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_start(Int64 hclient, int appid, string userid, string user_extends);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_stop(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_create_room(Int64 hclient, bool btemproom, uint nlifetime, uint nrefusernum);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_login(Int64 hclient, uint roomid, bool bNotifyUser);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_login2(Int64 hclient, string roomkey, string session, bool bNotifyUser);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_logout(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern int snail_audio_user_count(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern Int64 snail_audio_get_user(Int64 hclient, int index);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	public static extern Int64 snail_audio_get_user_by_id(Int64 hclient, string userid);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	public static extern bool snail_audio_set_extends(Int64 hclient, string userid, string user_extends);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	public static extern bool snail_audio_set_room_extends(Int64 hclient, string extends);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	public static extern IntPtr snail_audio_get_room_extends(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_audiomsg_set_phone_status(Int64 hclient, bool bflag);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_audiomsg_get_phone_state(Int64 hclient, string userid);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_audiomsg_set_speakerphone_on(Int64 hclient, bool on);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_audiomsg_get_speakerphone_on(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	public static extern bool snail_audio_audiomsg_set_playout_volume(Int64 hclient, uint nvolume);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern int snail_audio_audiomsg_get_playout_volume(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	public static extern bool snail_audio_kick_off(Int64 hclient, string userid);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_disable_speaking(Int64 hclient, string userid, bool bDisable);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_enable_speak(Int64 hclient, bool bEnable);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_is_enable_speak(Int64 hclient);


	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_enable_playout(Int64 hclient, bool bEnable);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_is_enable_playout(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_pause_real_audio(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_resume_real_audio(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	public static extern bool snail_audio_block_user(Int64 hclient, string userid, bool block);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_audiomsg_start_record(Int64 hclient, bool bSenderSideToText);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_audiomsg_stop_record(Int64 hclient, bool bCancel);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_audiomsg_start_play(Int64 hclient, string content);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_audiomsg_stop_play(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern int snail_audio_get_msg_time_span(Int64 hclient, string content);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_local_file_is_exist(Int64 hclient, string content);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_send_message(Int64 hclient, int msgtype, string data, int len, string extends, string touser);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_get_messages(Int64 hclient, uint msgid, int msgcount, string touser);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_release(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_main_thread_call(Int64 hclient, IntPtr id);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern Int64 snail_audio_get_inner(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern int snail_audio_audiomsg_get_logined_status(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_audiomsg_is_recording_audiomsg(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_audiomsg_is_playing_audiomsg(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_audiomsg_start_stt(Int64 hclient, string msgurl);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_audiomsg_cancel_stt(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_audiomsg_is_stt(Int64 hclient);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern IntPtr snail_audio_audiomsg_get_speech_text(Int64 hclient, string msgurl);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern bool snail_audio_init_android(IntPtr PtrJavaContext);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_init_audio_client(string wkfolder, eRegion region = eRegion.VER_CHINA);

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_clean_audio_client();

	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	private static extern void snail_audio_set_audiomsg_locale(string locale);

	/// <summary>
	/// Creates a client and returns its handle as an int. NewHouseClient widens it to Int64 before
	/// storing it in a pool.
	/// </summary>
	[DllImport("snail_real_audio_client", CallingConvention = CallingConvention.ThisCall)]
	public static extern int create_audio_client(bool bEnableRealAudio, bool bTesterFlag);
	#endregion

	#region 测试数据
	/// <summary>
	/// When true, login uses snail_audio_login with a fixed numeric room instead of roomkey and
	/// session, and new clients start with app id 0.
	/// </summary>
	public static bool myTestAudio = false;
	/// <summary>
	/// Sent in place of recognised speech text whenever text conversion is off, the recording is
	/// too long, or speech-to-text reports failure.
	/// </summary>
	public static string codeText = "9!9*";
	/// <summary>
	/// Working folder for the native client, filled from Application.persistentDataPath during
	/// Android initialisation.
	/// </summary>
	private static string strpath = string.Empty;
	#endregion 

	#region 变量
	/// <summary>
	/// Client most recently used for recording, playback or enabling speech. Later stop-record and
	/// stop-play calls act on it, whichever caller set it last.
	/// </summary>
	static Int64 tempHuserClient = 0;
	/// <summary>
	/// Client running the current speech-to-text job. Zero means none is tracked.
	/// </summary>
	static Int64 toTextHuserClient = 0;
	/// <summary>
	/// Recipient stored when recording starts. OnAudioToTextHander reads it to build the extends
	/// string and as the send target.
	/// </summary>
	public static string touser = string.Empty;
	static string sendExtend = string.Empty;
	static string sendRoleInfo = string.Empty;
	/// <summary>
	/// Client, message URL and URL length captured when a recording succeeds. OnAudioToTextHander
	/// then sends using these values.
	/// </summary>
	static Int64 tempUserdata = 0;
	static string tempMessageURL = string.Empty;
	static int tempNlen = 0;
	/// <summary>
	/// Holds Time.time when recording starts. SnailAudioMessageStopRecord turns it into the elapsed
	/// recording length, and AudioToText compares that length to a limit.
	/// </summary>
	static float tempSendTime = 0;
	/// <summary>
	/// Local counter that numbers every SnailAudioMessage built by GetSnailAudioMessage.
	/// </summary>
	static uint tempmessageID = 0;
	/// <summary>
	/// Kept in a field so the managed delegate stays reachable while native code holds its function
	/// pointer. A delegate with no managed reference can be collected by the garbage collector.
	/// </summary>
	private LPCEventCallbackFun mEventCallback;
	/// <summary>
	/// The two pools below have the same shape. The first list holds every created handle and the
	/// second the handles currently handed out. A handle is free when it is in the first list but
	/// not the second.
	/// </summary>
	private List<Int64> mRealHouseClient = new List<Int64>();//语音通话
	private List<Int64> mUseRealHousClient = new List<Int64> ();//已用通话

	private List<Int64> mHouseClient = new List<Int64>();//语音留言
	private List<Int64> mUseHousClient = new List<Int64>();//已用留言

	/// <summary>
	/// Values compared with snail_audio_audiomsg_get_logined_status. Only LSLogout lets
	/// getHouseClient hand a client out.
	/// </summary>
	enum LoginedStatus
	{
		LSLogout = 0,
		LSLogined = 1,
		LSLogining = 2,
	}
	#endregion

	#region 初始化，卸载
	/// <summary>
	/// Chooses initialisation from the Config platform flags. On other platforms nothing is
	/// initialised and isInitSucc stays false.
	/// </summary>
	void Start()
	{
		if (Config.bAndroid)
		{
			OnInitAndroid();
		}
		else if (Config.bIPhone)
		{
			OnInitIOS();
		}
	}

	/// <summary>
	/// Order matters here. The activity's raw JNI object is given to snail_audio_init_android
	/// before the client library is initialised with the working folder. The whole block runs only
	/// while isInitSucc is false.
	/// </summary>
	void OnInitAndroid()
	{
		if (!isInitSucc)
		{
			strpath = Application.persistentDataPath;
			//register event listener
			CEventSystem.GetInstance().AddEvent(ClientEventType.IMGotyeEventStart, LanvaVan.Instane.OnEvent);

			AndroidJavaObject joLoadSo = new AndroidJavaObject("com.snail.unity.UnityLoadSo");
			AndroidJavaClass jcUPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject joActivity = jcUPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			IntPtr PtrJavaContext = joActivity.GetRawObject();
			bool is_ok = snail_audio_init_android(PtrJavaContext);


			snail_audio_init_audio_client(strpath, eRegion.VER_CHINA);

			isInitSucc = true;
		}
		LogSystem.LogWarning ("=======OnInitAndroid========end + isInitSucc = " + isInitSucc);
	}

	void OnInitIOS()
	{

	}

	#endregion

	#region 进入，退出 conference

	/*语音
	* return : true，成功
	*			 false，失败
	*/
	public bool OnLoginSnailAudio(Int64 huserClient, string roomkey, string session = "", bool bNotifyUser = true)
	{
		// Test mode ignores roomkey and session and joins a fixed numeric room.
		if (myTestAudio)
		{
			return snail_audio_login(huserClient, 52, bNotifyUser);
		}

		LogSystem.LogWarning (" li ming OnLoginSnailAudio = " + huserClient + " ," + roomkey + " , " + bNotifyUser);
		// Returns the native call's result directly. It reports whether the login request was
		// accepted; the outcome arrives later as a login event in OnEvent.
		return snail_audio_login2(huserClient, roomkey, session, bNotifyUser);
	}

	/*语音
	*/
	public bool OnLogoutSnailAudio()
	{
		// Stops and releases every created client in both pools, whether handed out or free. Then
		// all four lists are cleared, so the next getHouseClient creates fresh clients.
		if (mRealHouseClient != null)
		{
			int houseClientCount = mRealHouseClient.Count;
			if (houseClientCount>0)
			{
				for (int i=0; i<houseClientCount; i++) {
					Int64 hClient = mRealHouseClient[i];
					snail_audio_stop(hClient);
					snail_audio_release(hClient);
				}
			}
		}
        // 解散留声机
        if (mHouseClient != null)
        {
			int houseClientCount = mHouseClient.Count;
			if (houseClientCount>0)
			{
				for (int i=0; i<houseClientCount; i++) {
					Int64 hClient = mHouseClient[i];
					snail_audio_stop(hClient);
					snail_audio_release(hClient);
				}
			}
       }

		mRealHouseClient.Clear ();
		mHouseClient.Clear ();
		mUseRealHousClient.Clear ();
		mUseHousClient.Clear ();

		return true;
	}
	
	/// <summary>
	/// Tears down the native client library and clears isInitSucc, so a later OnInitAndroid runs
	/// the full set-up again.
	/// </summary>
	public void OnLogoutGame()
	{
		snail_audio_clean_audio_client ();
		isInitSucc = false;
	}

	/// <summary>
	/// Logs one client out and returns it to its pool by removing it from the in-use lists. The
	/// handle stays in the created list, so getHouseClient can reuse it without creating another.
	/// </summary>
	public void OnLogoutSnailAudio(Int64 hClient)
	{
		snail_audio_logout(hClient);
		if (mUseHousClient.Contains (hClient)) {
			mUseHousClient.Remove(hClient);
		}

		if (mUseRealHousClient.Contains (hClient)) {
			mUseRealHousClient.Remove(hClient);
		}
	}

	/// <summary>
	/// Takes a client from the chosen pool and accepts it only if its native status is logged out.
	/// A client that is logged in or logging in stays marked as in use, and the method calls itself
	/// to take the next one. For example, if A is still logging in, A is kept aside and B, or a
	/// newly created client, is returned.
	/// </summary>
	public Int64 getHouseClient(string userid,int appid,bool realAudoFlag)
	{
		if(realAudoFlag)
		{
			Int64 returnClient = GetRealHouseCilent (userid,appid);
			
			int statue = snail_audio_audiomsg_get_logined_status (returnClient);
			
			if (statue == (int)LoginedStatus.LSLogout) {
				return returnClient;
			} else {
				return getHouseClient (userid,appid,realAudoFlag);
			}
		}
		else
		{
			Int64 returnClient = GetHouseClient (userid,appid);
			
			int statue = snail_audio_audiomsg_get_logined_status (returnClient);
			
			if (statue == (int)LoginedStatus.LSLogout) {
				return returnClient;
			} else {
				return getHouseClient (userid,appid,realAudoFlag);
			}
		}
	}

	/// <summary>
	/// Returns the first created handle not yet in use when the created list outnumbers the in-use
	/// list. Example: created [A,B,C], in use [A,C] gives B. If the counts are equal, a new client
	/// is created and added to both lists. If the scan finds nothing free, 0 is returned.
	/// </summary>
	private Int64 GetRealHouseCilent(string userid,int appid)
	{
		if (mRealHouseClient == null) {
			mRealHouseClient = new List<Int64>();
		}

		if (mUseRealHousClient == null) {
			mUseRealHousClient = new List<Int64>();
		}

		int houseClientCount = mRealHouseClient.Count;
		int useHouseClientCount = mUseRealHousClient.Count;

		if (houseClientCount > useHouseClientCount) {
			for(int i=0;i<houseClientCount;i++)
			{
				Int64 houseClient = mRealHouseClient[i];
				if(!mUseRealHousClient.Contains(houseClient))
				{
					mUseRealHousClient.Add(houseClient);
					return houseClient;
				}
			}

			return 0;
		} else {
			Int64 houseClient = NewHouseClient(userid,appid,true);
			mUseRealHousClient.Add(houseClient);
			mRealHouseClient.Add(houseClient);

			return houseClient;
		}
	}

    /// <summary>
    /// Return voive house client list
    /// </summary>
    /// <returns></returns>
    public List<Int64> GetHousClientIdList()
    {
        // Returns the voice-message pool list itself, so changes made by callers affect the pool.
        return mHouseClient;
    }

	/// <summary>
	/// Same pool logic as GetRealHouseCilent, for voice-message clients. Creating a new client also
	/// calls SoundControl.SetSpeakVoiceValue.
	/// </summary>
	private Int64 GetHouseClient(string userid,int appid)
	{
		if (mHouseClient == null) {
			mHouseClient = new List<Int64>();
		}

		if (mUseHousClient == null) {
			mUseHousClient = new List<Int64>();
		}

		int houseClientCount = mHouseClient.Count;
		int useHouseClientCount = mUseHousClient.Count;

		if (houseClientCount > useHouseClientCount) {
			for(int i=0;i<houseClientCount;i++)
			{
				Int64 houseClient = mHouseClient[i];
				if(!mUseHousClient.Contains(houseClient))
				{
					mUseHousClient.Add(houseClient);
					LogSystem.LogError("GetHouseClient 111 hClient:"+houseClient+"  userid:"+userid+"  appid:"+appid);
					return houseClient;
				}
			}

			return 0;
		} else {
			Int64 houseClient = NewHouseClient(userid,appid,false);
			mUseHousClient.Add(houseClient);
			mHouseClient.Add(houseClient);
			LogSystem.LogError("GetHouseClient 222:"+houseClient+"  userid:"+userid+"  appid:"+appid);

			Instance.Get<SoundControl>().SetSpeakVoiceValue();
			return houseClient;
		}
	}

	/// <summary>
	/// Creates a client, registers OnEvent with the client's own handle as userdata, then starts it
	/// for the user. Because of the userdata, OnEvent can treat its userdata argument as the client
	/// handle. The callback is registered before snail_audio_start so that it is already in place
	/// when the client starts.
	/// </summary>
	private Int64 NewHouseClient(string userid,int appid,bool realAudoFlag)
	{
		Int64 houseClient = create_audio_client(realAudoFlag,false);
		// One delegate instance is shared by every client, so there is only one object to keep
		// alive.
		mEventCallback = mEventCallback ?? new LPCEventCallbackFun(OnEvent);
		snail_audio_set_event_callback(houseClient, mEventCallback, (IntPtr)houseClient);
		if (myTestAudio)
		{
			snail_audio_start(houseClient, 0, userid, string.Empty);
		}
		else
		{
			//			更新id时，创立新client
			snail_audio_start(houseClient, appid, userid, string.Empty);
		}

		return houseClient;
	}
    #endregion

    #region Snail Audio Method
    /// <summary>
    /// Runs every frame and calls snail_audio_main_thread_call on each created client in both
    /// pools, free or in use.
    /// </summary>
    void Update()
	{
		// 通话
		if (mRealHouseClient != null)
		{
			int houseClientCount = mRealHouseClient.Count;
			if (houseClientCount>0)
			{
				for (int i=0; i<houseClientCount; i++) {
					Int64 hClient = mRealHouseClient[i];
					snail_audio_main_thread_call(hClient, IntPtr.Zero);
				}
			}
		}
        // 留声机
        if (mHouseClient != null)
        {
			int houseClientCount = mHouseClient.Count;
			if (houseClientCount>0)
			{
				for (int i=0; i<houseClientCount; i++) {
					Int64 hClient = mHouseClient[i];
					snail_audio_main_thread_call(hClient, IntPtr.Zero);
				}
			}
        }
	}

	/// <summary>
	/// Pauses real-time audio on every created client when paused is true, and resumes it on all of
	/// them otherwise. Both pools are included.
	/// </summary>
	public void OnSnailAudioPause(bool paused)
	{
		if (paused)
		{
			// 通话
			if (mRealHouseClient != null)
			{
				int houseClientCount = mRealHouseClient.Count;
				if (houseClientCount > 0)
				{
					for (int i=0; i<houseClientCount; i++) {
						Int64 hClient = mRealHouseClient[i];
						snail_audio_pause_real_audio(hClient);
					}
				}
			}
			// 留声机
			if (mHouseClient != null)
			{
				int houseClientCount = mHouseClient.Count;
				if (houseClientCount > 0)
				{
					for (int i=0; i<houseClientCount; i++) {
						Int64 hClient = mHouseClient[i];
						snail_audio_pause_real_audio(hClient);
					}
				}
			}
		}
		else
		{
			// 通话
			if (mRealHouseClient != null)
			{
				int houseClientCount = mRealHouseClient.Count;
				if (houseClientCount > 0)
				{
					for (int i=0; i<houseClientCount; i++) {
						Int64 hClient = mRealHouseClient[i];
						snail_audio_resume_real_audio(hClient);
					}
				}
			}
			// 留声机
			if (mHouseClient != null)
			{
				int houseClientCount = mHouseClient.Count;
				if (houseClientCount > 0)
				{
					for (int i=0; i<houseClientCount; i++) {
						Int64 hClient = mHouseClient[i];
						snail_audio_resume_real_audio(hClient);
					}
				}
			}
		}
	}

	//Audio ToText
	public bool SnailAudioMessageStartRecord(Int64 huserClient, string sendExtend, string roleInfo = "", string touser = "")
	{
		// 判断录制状态
		if (snail_audio_audiomsg_is_recording_audiomsg(huserClient))
		{
			LogSystem.LogWarning("=======RecordIng======");
			SnailAudioMessageStopRecord(true);
			return false;
		}
		tempHuserClient = huserClient;
		if(tempHuserClient != 0)
		{
			// Stores the recipient, extends and role info now, because they are only used later
			// when the record-succeeded callback sends the message.
			SetSendInfoTouser(sendExtend, roleInfo, touser);
			tempSendTime = Time.time;
			LogSystem.LogWarning("=======play Record======");
			LogSystem.LogWarning("=======huserClient=====:" + huserClient + "    " + LanvaVan.Instane.AudioToText);
			// The text-conversion flag from LanvaVan is passed as the sender-side speech-to-text
			// option.
			return snail_audio_audiomsg_start_record(huserClient, LanvaVan.Instane.AudioToText);
		}
		return false;
	}

	public bool SnailAudioMessageStopRecord(bool bCancel)
	{
		if (tempHuserClient != 0)
		{
			// Turns the stored start time into a duration. Example: started at 10.0 and stopped at
			// 14.5 leaves 4.5, which AudioToText later compares with the time limit.
			tempSendTime = Time.time - tempSendTime;
			return snail_audio_audiomsg_stop_record(tempHuserClient, bCancel);
		}
		return false;
	}

    public bool SnailAudioMessageStartPlay(Int64 huserClient, string content)
    {
		LogSystem.LogWarning("SnailAudioMessageStartPlay() huserClient: "+huserClient + "   content:"+content);
		// Overwrites the shared client even when the handle is 0, so a later
		// SnailAudioMessageStopPlay does nothing in that case.
		tempHuserClient = huserClient;
		if (tempHuserClient != 0)
		{
			return snail_audio_audiomsg_start_play(huserClient, content);
		}
		return false;
    }

    public void SnailAudioMessageStopPlay()
    {
		if (tempHuserClient != 0)
		{
			snail_audio_audiomsg_stop_play(tempHuserClient);
		}
    }

	/// <summary>
	/// Reports false without a native call when no speech-to-text client is tracked.
	/// </summary>
	public bool SnailAudioToTextIng()
    {
		if (toTextHuserClient == 0) {
			return false;
		}
		return snail_audio_audiomsg_is_stt(toTextHuserClient);
    }

	/// <summary>
	/// Remembers the client so SnailAudioToTextIng and SnailAudioStopToText can act on the same
	/// job. The messageId argument is not passed on.
	/// </summary>
	public bool SnailAudioStartToText(Int64 huserClient, string messageURL, uint messageId)
    {
		if (huserClient == 0)
        {
            return false;
        }
		toTextHuserClient = huserClient;
		return snail_audio_audiomsg_start_stt(huserClient, messageURL);
    }

	/// <summary>
	/// Cancels the tracked job and clears the handle, so SnailAudioToTextIng returns false
	/// afterwards.
	/// </summary>
	public void SnailAudioStopToText()
    {
		if (toTextHuserClient != 0)
		{
			snail_audio_audiomsg_cancel_stt(toTextHuserClient);
			toTextHuserClient = 0;
		}
    }

	public bool SnailAudioEnableSpeak(Int64 huserClient ,bool bEnable)
	{
		tempHuserClient = huserClient;
		if(tempHuserClient == 0)
		{
			return false;
		}
		// Enabling is always applied. Disabling is applied only while the client currently allows
		// speaking. Otherwise speaking is forced off and false is returned.
		bool canSpeak = bEnable || snail_audio_is_enable_speak(huserClient);
		if (canSpeak) {
			snail_audio_enable_speak(huserClient, bEnable);
		} else {
			snail_audio_enable_speak(huserClient, false);
			LogSystem.LogWarning("=====不可以讲话==================");
			return canSpeak;
		}


		return canSpeak;
	}

	public void SnailAudioEnablePlayout(Int64 huserClient ,bool bEnable)
	{
		// This acts on the client passed in huserClient.
		if(huserClient == 0)
		{
			return;
		}
		snail_audio_enable_playout(huserClient, bEnable);
	}

	/// <summary>
	/// Turns off both speaking and playout for one client. The int argument widens to the Int64
	/// handle the native calls expect.
	/// </summary>
	public void SnailAudioRealClose(int huserClient)
	{
		snail_audio_enable_speak(huserClient,false);
		snail_audio_enable_playout(huserClient, false);
	}

	#endregion

	#region midd
	/// <summary>
	/// Central native callback. Most cases forward only when intval is ec_succeed and otherwise log
	/// the error code. recordfailed, playfailed and playdownloading forward whatever the code.
	/// Login failure events reach OnLoginHandler in both branches. Every dispatch uses
	/// ClientEventType.IMGotyeEventStart with the event number and the client handle from userdata.
	/// </summary>
	private void OnEvent(int evt, int intval, Int64 val, Int64 userdata)
	{
		LogSystem.LogWarning ("=========OnEvent=========="+ evt + " = evt , intval = "+intval+ " , val = " +val + " , userdata = "+userdata);
		eEvent onEvent = (eEvent)evt;
		switch (onEvent)
        {
		case eEvent.event_logined:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					OnLoginHandler(evt, val, userdata);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.event_loginfailed:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					OnLoginHandler(evt, val, userdata);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
					OnLoginHandler(evt, val, userdata);
				}
			}
			break;
		case eEvent.event_failed_try:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					OnLoginHandler(evt, val, userdata);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
					OnLoginHandler(evt, val, userdata);
				}
			}
			break;
		case eEvent.event_user_logined:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					OnUserHandler(evt, val, userdata);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.event_user_leave:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					OnUserHandler(evt, val, userdata);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.event_keckoff:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					OnUserHandler(evt, val, userdata);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.event_asyn_logined:
			{
			}
			break;
		case eEvent.event_room_closed:
			{
			}
			break;
		case eEvent.event_user_extends_changed:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					// Here val points at a user id string. The id is used to find that user on the
					// client and read the user's current extends, which are forwarded with it.
					string userid = SnailAudioTools.GetIntPtrToString((IntPtr)val);
					Int64 house = snail_audio_get_user_by_id(userdata, userid);
					string user_extends = SnailAudioTools.GetIntPtrToString(snail_user_get_extends(house));
					CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, userid, user_extends);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.event_user_phone_state_changed:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.event_speaking:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, 0.5f);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.evnet_room_created:
			{
			}
			break;
		case eEvent.event_room_extends_changed:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					string extends = SnailAudioTools.GetIntPtrToString(snail_audio_get_room_extends(userdata));
					CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, extends);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.evt_audiomsg_recordsucceed:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					OnAudioHander(evt, val, userdata);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.evt_audiomsg_recordfailed:
			{
                OnAudioHander(evt, val, userdata);
			}
			break;
		case eEvent.evt_audiomsg_record_uploading:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, intval);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.evt_audiomsg_startplay:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					// The playback cases tag their dispatches with distinct integers: 0 for start,
					// 1 for failed, 2 for succeeded and 3 for downloading, which also carries
					// intval.
					CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, 0);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.evt_audiomsg_playfailed:
			{
				CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, 1);
			}
			break;
		case eEvent.evt_audiomsg_playsucceed:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, 2);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.evt_audiomsg_playdownloading:
			{
				CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, 3, intval);
			}
		break;
		case eEvent.evt_msg_recv_message:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					OnMessageHander(evt, val, userdata);
				}
				else
				{
					LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
				}
			}
			break;
		case eEvent.evt_msg_recv_msglist:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
                    OnListMessagesHander(evt, val, userdata);
				}
			}
			break;
		case eEvent.evt_msg_send_message:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					OnMessageHander(evt, val, userdata);
				}
				else
				{
                    // A missing recipient is reported as event_room_error_info carrying the error
                    // code, instead of only being logged.
                    if(intval == (int)eErrCode.ec_user_not_find)
                    {
                        CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, (int)eEvent.event_room_error_info, userdata, intval);
                    }
                    else
                    {
                        LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
                    }
                    
				}
			}
			break;
		case eEvent.evt_msg_get_message:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata);
				}
				else
				{
					SetLogError(onEvent, intval);
				}
			}
			break;
		
		case eEvent.evt_msg_stt_result:
			{
				if (intval == (int)eErrCode.ec_succeed)
				{
					// val points at the recognised text, decoded with Marshal.PtrToStringAuto
					// instead of the helper used elsewhere.
					IntPtr retPtr = (IntPtr)val;
					string text = System.Runtime.InteropServices.Marshal.PtrToStringAuto(retPtr);

					CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, text);
				}
				else
				{
					// On failure codeText is delivered in place of the text.
					CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, codeText);
				}

			}
			break;
		default:
			break;

		}
	}

	/// <summary>
	/// A successful login dispatches nothing. The two failure events are dispatched with the fixed
	/// tags 4 and 5 so listeners can tell them apart.
	/// </summary>
	private void OnLoginHandler(int evt,Int64 val,Int64 userdata)
	{
		if (evt == (int)eEvent.event_logined)
		{

		}
		else if (evt == (int)eEvent.event_loginfailed)
		{
			CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, 4);
		}
		else if (evt == (int)eEvent.event_failed_try)
		{
			CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, 5);
		}
	}

	/// <summary>
	/// For user join, leave and kick-off events, val points at the affected user's id. The id is
	/// forwarded as a string.
	/// </summary>
	private void OnUserHandler(int evt,Int64 val,Int64 userdata)
	{
		string userid = SnailAudioTools.GetIntPtrToString((IntPtr)val);
		CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, userid);
	}

	//发送期间，玩家正常的操作，都适用于此方法。
	private void SetSendInfoTouser(string extend ,string roleInfo, string str = "")
	{
		touser = str;

		sendExtend = extend;
		sendRoleInfo = roleInfo;
	}

	/// <summary>
	/// On a successful recording, val points at the uploaded message URL. It is stored with its
	/// character length and the client handle before conversion and sending. Other events here,
	/// such as a record failure, are only forwarded.
	/// </summary>
	private void OnAudioHander(int evt,Int64 val,Int64 userdata)
	{
		if (evt == (int)eEvent.evt_audiomsg_recordsucceed)
		{
			tempMessageURL = SnailAudioTools.GetIntPtrToString((IntPtr)val);
			tempNlen = tempMessageURL.Length;
			tempUserdata = userdata;
			AudioToText();
		}
		else
		{
			CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata);
		}
		
	}

	/// <summary>
	/// Real text is fetched only when conversion is on and the recorded duration is at or below
	/// AudioToTextTime. Example: a limit of 10 with a 4.5-second recording fetches text, while 12
	/// seconds sends codeText. tempSendTime is reset to 0 only on the fetched path.
	/// </summary>
	private void AudioToText()
    {
		if (LanvaVan.Instane.AudioToText)
        {
			if (tempSendTime <= LanvaVan.Instane.AudioToTextTime )
			{
				tempSendTime = 0;
				IntPtr retPtr = snail_audio_audiomsg_get_speech_text(tempUserdata, tempMessageURL);
				OnAudioToTextHander(SnailAudioTools.GetIntPtrToString(retPtr));
			}
			else
			{
				OnAudioToTextHander(codeText);
			}
        }
        else
        {
			OnAudioToTextHander(codeText);
        }
    }

	/// <summary>
	/// Builds the extends string as sendExtend, then "@" and touser when a recipient is set, then
	/// "#" and the text, then "#" and the role info when present. Example: "E", "u1", "hi", "R"
	/// gives "E@u1#hi#R", and with no recipient or role info gives "E#hi". The record-succeeded
	/// event is dispatched even if sending fails.
	/// </summary>
	private void OnAudioToTextHander(string text, bool isSucc = false)
	{
		//非转文字，转换失败，超时

		//extend@touser#text_text#info_info   有touser 时； 无id ，有id
		
		//touser 也可以不发
		
		//extend#text_text#info_info          无touser时；无id，有id
		//extend#@touser#text_text#info_info 
		string tempExtend = string.Empty;
		if (touser != string.Empty)
		{
			tempExtend = sendExtend + "@" + touser + "#" + text;
		}
		else
		{
			tempExtend = sendExtend + "#" + text;
		}

		if (!string.IsNullOrEmpty (sendRoleInfo)) {
			tempExtend = tempExtend  + "#" + sendRoleInfo;;
		}

		// The literal 2 is the msg_audio type. The data sent is the uploaded URL, not audio bytes.
		bool bok = snail_audio_send_message(tempUserdata, 2, tempMessageURL, tempNlen, tempExtend, touser);
		if (!bok)
		{
			LogSystem.LogWarning("====SnailVoiceError = OnAudioHander error tempExtend = " + tempExtend);
		}

		CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, (int)eEvent.evt_audiomsg_recordsucceed, tempUserdata);
	}

	/// <summary>
	/// Turns the message handle in val into a SnailAudioMessage and dispatches it. Both received
	/// messages and send confirmations go through here.
	/// </summary>
	private void OnMessageHander(int evt,Int64 val,Int64 userdata)
	{
		SnailAudioMessage sam = GetSnailAudioMessage(val, userdata);
		CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMGotyeEventStart, evt, userdata, sam);
	}

	private void OnListMessagesHander(int evt, Int64 val, Int64 userdata)
    {
		//暂不处理
    }

	//		生成留声消息对象
	private SnailAudioMessage GetSnailAudioMessage(Int64 val,Int64 userdata)
	{
		tempmessageID++;
		Int64 hMsg = val;

		uint messageId = snail_audio_audiomsg_get_msg_id(hMsg);
		string fromUser = SnailAudioTools.GetIntPtrToString(snail_audio_audiomsg_get_msg_from_user_id(hMsg));
		string extends = SnailAudioTools.GetIntPtrToString(snail_audio_audiomsg_get_msg_extends(hMsg));
		int type = snail_audio_audiomsg_get_msg_msgtype(hMsg);
		UInt64 time = snail_audio_audiomsg_get_msg_time(hMsg);
		int time_span = 0;
		string content = SnailAudioTools.GetIntPtrToString(snail_audio_audiomsg_get_msg_content(hMsg));

		if (type == (int)eMsgType.msg_audio)
		{
			time_span = snail_audio_get_msg_time_span(userdata, content);
		}
		
        int content_length = snail_audio_audiomsg_get_msg_content_length(hMsg);

		SnailAudioMessage sam = new SnailAudioMessage(tempmessageID, fromUser, extends, type, time, time_span, content);

		return sam;
	}
	#endregion

	#region Others

	/// <summary>
	/// Logs a failed event with its name and error code, in the same form as the other error
	/// branches in OnEvent.
	/// </summary>
	void SetLogError(eEvent onEvent,int intval)
	{
		LogSystem.LogWarning();
		LogSystem.LogWarning("====SnailVoiceError =" + onEvent.ToString() + " ,eErrCode = " + (eErrCode)intval);
	}
	#endregion 
}
