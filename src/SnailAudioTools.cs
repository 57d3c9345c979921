/*
 * Turns pointer input into press-to-record voice messages and provides string helpers for user
 * extends and sender scene info. getShowClickEvent starts a repeating timer on press, and
 * SendMessage, run by that timer, waits past a short click window before starting a recording. It
 * then tracks vertical drag to toggle the cancel state shown in the voice UI. Both methods share
 * the static fields below, so only one recording can be in progress. The string helpers pack and
 * split '|'-separated user extends and "x,y,z;scene" position strings.
 */
using UnityEngine;
using System.Runtime.InteropServices;



public class SnailAudioTools
{
    /// <summary>
    /// Pointer travel in screen pixels between press and release above which bTurchMove reports a
    /// move.
    /// </summary>
    const float minMoveDistance = 30f;
    /// <summary>
    /// Timer name shared by AddTimerRepeat and DestroyTimer, so starting and stopping refer to the
    /// same repeating timer.
    /// </summary>
    const string controllerkey  = "Controllerkey";
    public static float cancalY = 50f;
    /// <summary>
    /// Seconds a press must last before SendMessage starts recording. Shorter presses stay a click.
    /// </summary>
    const float maxClicktime = 0.2f;

    /// <summary>
    /// Static gesture state shared by bTurchMove, SendMessage and getShowClickEvent across calls.
    /// </summary>
    static Vector3 myTouchPos = Vector3.zero;
    static bool isMove = false;
    static float startTime = 0f;
    static bool isOnClick = false;
    static int roomType = 0;
    static bool isPlay = false;
    static float inputMouse = 0f;
    static bool isOutRane = false;
    public static string GetIntPtrToString(System.IntPtr intPtr)
    {
        return Marshal.PtrToStringAuto(intPtr) ;
    }

    public static string GetStringExtends(string name, string guildName, int vip, int countryTitle, int guildTitle, string photo,int ination)
    {
        LogSystem.LogWarning("  GetStringExtends  >>>>   name = " + name + " , guildName " + guildName + " , vip = " + vip + " ,countryTitle = " + countryTitle + " ,guildTitle = "
            + guildTitle + " ,photo " + photo + " , ination " + ination);
        // Fields are joined with '|' in a fixed order, which GetUseridInfo relies on: index 0
        // name, 2 vip, 6 ination.
        string returnString = name + "|" + guildName + "|" + vip + "|" + countryTitle + "|" + guildTitle + "|" + photo + "|" + ination;
        return returnString;
    }

    /// <summary>
    /// No bounds check, so an index beyond the number of '|' parts throws.
    /// </summary>
    public static string GetUseridInfo(string extends, int index)
    {
        string[] use = extends.Split('|');
        return use[index];
    }


    /// <summary>
    /// Produces the "x,y,z;scene" form that the string overload below and
    /// SnailAudioMessage.SetSendInfo read back: index 0 gives the position, index 1 the scene.
    /// </summary>
    public static string GetRoleSceneInfo(Vector3 pos, int sceneId)
    {
        return pos.x.ToString() + "," + pos.y.ToString() + "," + pos.z.ToString() + ";" + sceneId.ToString();
    }

    public static string GetRoleSceneInfo(string info, int index)
    {
        string[] use = info.Split(';');
        return use[index];
    }

    /// <summary>
    /// A tip appears only when the room of the given type is not created and the type is Country,
    /// World, Faction or Team. Other types are silent.
    /// </summary>
    public static void TileNoAddRoom(int roomtype)
    {
        if (!LanvaVan.Instane.isRoomCreate(roomtype))
        {
            string tip = string.Empty;
            switch ((ChatDataManager.ChatType)roomtype)
            {
                case ChatDataManager.ChatType.Country:
                    tip = TextManager.GetUIString("UIVoice027");
                    break;
                case ChatDataManager.ChatType.World:
                    tip = TextManager.GetUIString("UIVoice026");
                    break;
                case ChatDataManager.ChatType.Faction:
                    tip = TextManager.GetUIString("UIVoice010");
                    break;
                case ChatDataManager.ChatType.Team:
                    tip = TextManager.GetUIString("UIVoice011");
                    break;
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(tip))
            {
                SystemText.ShowNoneSystemText(tip, 1f);
            }
        }
    }

    /// <summary>
    /// On press this only records the position and returns the previous isMove value. On release,
    /// moving 40 pixels away returns true and 20 pixels returns false.
    /// </summary>
    public static bool bTurchMove(bool bPress)
    {
        if (bPress)
            myTouchPos = Input.mousePosition;
        else
            isMove = Vector3.Distance(myTouchPos, Input.mousePosition) > SnailAudioTools.minMoveDistance ? true : false;

        LogSystem.LogWarning("Vector3.Distance(myTouchPos, Input.mousePosition) = " + Vector3.Distance(myTouchPos, Input.mousePosition)
            + " isMove = " + isMove);

        return isMove;
    }

    /// <summary>
    /// Runs on every tick of the repeating timer, adding frame time. The first tick past 0.2
    /// seconds starts recording once and stores the pointer height as a baseline.
    /// </summary>
    static void SendMessage()
    {
        startTime += Time.deltaTime;

        if (startTime > SnailAudioTools.maxClicktime)
        {
            if (!isPlay)
            {
                bool result = LanvaVan.Instane.SnailAudioMessageStart(roomType, string.Empty);
                inputMouse = Input.mousePosition.y;
                isOutRane = false;
                isPlay = true;
                CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMShowSnailVoiceUI, new object[] { true, ChatItem.voiceStateName_003 });
            }
            else
            {
                // Dragging more than 50 pixels above the baseline switches the UI to the cancel
                // state, and returning switches it back. Events fire only when the state flips.
                float dragDistance = Input.mousePosition.y - inputMouse;
                if(dragDistance > 50f && !isOutRane)
                {
                    isOutRane = true;
                    CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMShowSnailVoiceUI, new object[] { true, ChatItem.voiceStateName_004 });
                }
                else if (dragDistance <= 50f && isOutRane)
                {
                    isOutRane = false;
                    CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMShowSnailVoiceUI, new object[] { true, ChatItem.voiceStateName_003 });
                }
            }
            isOnClick = false;
        }
        else
        {
            // While still inside the click window the press counts as a click.
            isOnClick = true;
        }
    }

    /// <summary>
    /// Private chat always returns true and does nothing else. Otherwise any recording in progress
    /// is ended first, passing whether the pointer was in the cancel area, and its timer is
    /// destroyed.
    /// </summary>
    public static bool getShowClickEvent(bool isbpress,  bool bpress, int rType = (int)ChatDataManager.ChatType.Private, bool bCancel = false)
    {
        if(rType == (int) ChatDataManager.ChatType.Private)
        {
            return true;
        }

        if (isPlay)
        {
            LogSystem.LogWarning("SendMessage = stop");

            CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMShowSnailVoiceUI, new object[] { false, string.Empty });
            LanvaVan.Instane.SnailAudioMessageEnd(roomType, isOutRane);
            TimerManager.DestroyTimer(controllerkey);
            isPlay = false;
        }

        if (isbpress)
        {
            if(bpress)
            {
                startTime = 0;
                roomType = rType;
                // A press resets the timer clock and remembers the room type used by the recording
                // that SendMessage later starts.
                TimerManager.AddTimerRepeat(controllerkey, 0, SendMessage);
                return true;
            }
            else
            {
                // On release inside the click window the timer is destroyed before any recording
                // starts. Release always returns true.
                if (isOnClick)
                {
                    TimerManager.DestroyTimer(controllerkey);
                    return true;
                }
                return true;
            }

        }

        return isOnClick;
    }


}
