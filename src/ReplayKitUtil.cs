/*
 * Wraps a native screen-recording plugin in a small static state machine. StartRecording moves
 * NULL or END to START, and the plugin's reply then sets RECORDING on success or NULL on failure.
 * StopRecording moves RECORDING to STOP, and its reply sets END, marking a recording as made, or
 * NULL. Each request stores the caller's OnCall and invokes it with the parsed result. SceneEnter
 * drops both callbacks and stops a running recording when the scene differs from the one recording
 * started in.
 */
using UnityEngine;

public class ReplayKitUtil
{

    public delegate void OnCall(bool result);

    /// <summary>
    /// Set once a stop succeeds and never cleared in this class.
    /// </summary>
    static bool bRecorded = false;

    static OnCall startRecordingCallBack = null;
    static OnCall stopRecordingCallBack = null;
	/// <summary>
	/// Scene captured when recording starts, for SceneEnter to compare against.
	/// </summary>
	static int recordSceneID = 0;
    enum RecordType
    {
        NULL = 0,
        START = 1,
        RECORDING = 2,
        STOP = 3,
        END = 4,
    }
    static RecordType type = RecordType.NULL;

    /// <summary>
    /// 是否支持录屏
    /// </summary>
    public static bool isSupportReplay()
    {
        return SnailPluginsUtils.getInstance.U3DIsSupportReplay();
    }

	/// <summary>
	/// 设置录屏功能开关状态
	/// </summary>
	/// <param name="result">value为true 开启功能 其他关闭功能</param>
	public static void SetReplayKitFunction(bool result)
    {
        if (!isSupportReplay())
        {
            return;
        }
        PlayerPrefs.SetInt("ReplayKitFunction", result ? 1 : 0);
    }

    public static bool OpenReplayKit
    {
        get 
        {
            if (!isSupportReplay())
            {
                return false;
            }
            // With the default of 1, the feature counts as on until SetReplayKitFunction stores 0.
            return PlayerPrefs.GetInt("ReplayKitFunction", 1) == 1;
        }
    }

    /// <summary>
    /// 正在录屏
    /// </summary>
    public static bool Recording
    {
        get
        {
            return type == RecordType.RECORDING;
        }
    }

    /// <summary>
    /// 是否视频已经录制过
    /// </summary>
    /// <returns>
    /// true : 已经录制过
    /// false : 还未录制
    /// </returns>
    public static bool Recorded
    {
        get
        {
            return bRecorded;
        }
    }

    /// <summary>
    /// 开始录屏
    /// </summary>
    public static void StartRecording(OnCall callback)
    {
        if (!isSupportReplay())
        {
            return;
        }

        if (!OpenReplayKit)
        {
            return;
        }

        // Requests made during START, RECORDING or STOP are ignored, and their callback is never
        // called.
        if (type == RecordType.NULL || type == RecordType.END)
        {
            type = RecordType.START;
            startRecordingCallBack = callback;
			recordSceneID = GameSceneManager.sceneID;
			SnailPluginsUtils.getInstance.U3DStartRecording(OnStartRecordingCallBack);
        }
    }

    /// <summary>
    /// 停止录屏
    /// </summary>
    public static void StopRecording(OnCall callback)
    {
        if (type == RecordType.RECORDING)
        {
            type = RecordType.STOP;
            stopRecordingCallBack = callback;
            // The stored callback is called only when the plugin replies through
            // OnStopRecordingCallBack.
            SnailPluginsUtils.getInstance.U3DStopRecording(OnStopRecordingCallBack);
        }
    }

    /// <summary>
    /// 显示录屏内容
    /// </summary>
    public static void DisplayRecording()
    {
        if (!isSupportReplay())
        {
            return;
        }
        SnailPluginsUtils.getInstance.U3DDisplayRecordingContent();
    }

	/// <summary>
	/// 场景进入，用于判断是否切换场景停止录屏
	/// </summary>
	/// <param name="sceneID">场景ID</param>
	public static void SceneEnter(int sceneID)
	{
		if (!isSupportReplay())
		{
			return;
		}
		startRecordingCallBack = null;
		stopRecordingCallBack = null;
		// The callbacks were cleared first, so a stop caused by a scene change updates type but
		// notifies no caller.
		if (recordSceneID != sceneID && type == RecordType.RECORDING)
        {
            type = RecordType.STOP;
            SnailPluginsUtils.getInstance.U3DStopRecording(OnStopRecordingCallBack);
        }
	}

    static void OnStartRecordingCallBack(string result)
    {
        // The plugin replies with a string. A failure returns type to NULL, which lets
        // StartRecording be called again.
        bool temp = UtilTools.BoolParse(result,false);
        if (temp)
        {
            type = RecordType.RECORDING;
        }
        else
        {
            type = RecordType.NULL;
        }
        if (startRecordingCallBack != null)
        {
            startRecordingCallBack(temp);
        }
    }

    static void OnStopRecordingCallBack(string result)
    {
        bool temp = UtilTools.BoolParse(result,false);
        if (temp)
        {
            type = RecordType.END;
            bRecorded = true;
        }
        else
        {
            // A failed stop also lands in NULL rather than RECORDING, so Recording reads false
            // afterwards.
            type = RecordType.NULL;
        }
        if (stopRecordingCallBack != null)
        {
            stopRecordingCallBack(temp);
        }
    }
}
