/*
 * Polls the gamepad each frame in Update and turns a press of X, Y or A into one StickButtonCode.
 * A held L1 or R1 selects the shifted code, and every registered listener is then called with it.
 * A single instance lives on its own GameObject that is kept across scene loads. GetInstance
 * creates it on first use, and OnDestroy clears the static slot so the next call builds a new one.
 * The mouse status is only stored here and has no effect on dispatch.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 手柄控制: reads the gamepad buttons each frame and tells the listeners (RoleControl) which
/// button or shoulder combination went down. Made at the start (GameEntry) and kept for the game.
/// </summary>
public class JoyStickControlor : MonoBehaviour
{
    public enum UIMouseStatus
    {
        MouseNone = 0,
        MouseActive = 1,    //摇杆在界面上当鼠标用
    }

    public enum StickButtonCode
    {
        X,
        Y,
        A_DOWN,
        L1_X,
        L1_Y,
        R1_X,
        R1_Y,
        L1_A,
        R1_A,
    }

    public delegate void StickInput(StickButtonCode code);

    public KeyCode KeyCode_A = KeyCode.JoystickButton0;
    public KeyCode KeyCode_X = KeyCode.JoystickButton2;
    public KeyCode KeyCode_Y = KeyCode.JoystickButton3;
    public KeyCode KeyCode_L1 = KeyCode.JoystickButton4;
    public KeyCode KeyCode_R1 = KeyCode.JoystickButton5;

    private UIMouseStatus mMouseStatus = UIMouseStatus.MouseNone;
    private List<StickInput> mListeners = new List<StickInput>();

    private static JoyStickControlor mInstance;

    public static JoyStickControlor GetInstance()
    {
        if (mInstance == null)
        {
            GameObject go = new GameObject("JoyStickControlor");
            DontDestroyOnLoad(go);
            mInstance = go.AddComponent<JoyStickControlor>();
        }
        return mInstance;
    }

    public UIMouseStatus MoustStatus
    {
        get
        {
            return mMouseStatus;
        }
        set
        {
            mMouseStatus = value;
        }
    }

    public void Init()
    {
        mMouseStatus = UIMouseStatus.MouseNone;
        // Enabling the component again makes Update poll again if it had been disabled.
        enabled = true;
    }

    public void AddListener(StickInput callback)
    {
        // A null callback is ignored, and a callback already in the list is not added twice, so a
        // single RemoveListener call takes it out.
        if (callback != null && !mListeners.Contains(callback))
        {
            mListeners.Add(callback);
        }
    }

    public void RemoveListener(StickInput callback)
    {
        // Removing a callback that was never added does nothing.
        mListeners.Remove(callback);
    }

    public bool GetKeyUp(KeyCode key)
    {
        return Input.GetKeyUp(key);
    }

    void Update()
    {
        // L1 and R1 are shift buttons: held, they turn X, Y and A into other commands.
        bool l1 = Input.GetKey(KeyCode_L1);
        bool r1 = Input.GetKey(KeyCode_R1);
        if (Input.GetKeyDown(KeyCode_X))
        {
            // L1 is checked first, so when both shoulders are held, X gives L1_X rather than R1_X.
            Dispatch(l1 ? StickButtonCode.L1_X : (r1 ? StickButtonCode.R1_X : StickButtonCode.X));
        }
        if (Input.GetKeyDown(KeyCode_Y))
        {
            Dispatch(l1 ? StickButtonCode.L1_Y : (r1 ? StickButtonCode.R1_Y : StickButtonCode.Y));
        }
        if (Input.GetKeyDown(KeyCode_A))
        {
            Dispatch(l1 ? StickButtonCode.L1_A : (r1 ? StickButtonCode.R1_A : StickButtonCode.A_DOWN));
        }
    }

    void Dispatch(StickButtonCode code)
    {
        // The loop runs over a copy, so a listener that adds or removes listeners during the call
        // does not break it. Such changes take effect from the next press.
        StickInput[] listeners = mListeners.ToArray();
        for (int i = 0; i < listeners.Length; i++)
        {
            listeners[i](code);
        }
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }
}
