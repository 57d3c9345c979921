/*
 * Reacts to arena messages from custom message 1801 and shows the match countdown window. Type 6
 * replaces any countdown panel with a new one for the given time. Type 7 closes that panel, shows
 * the window and starts a timer that updates the time label. Type 8 hides the window and opens a
 * fresh result panel with a copy of the message. The callback is registered in OnCreate and
 * removed in OnDestroy, and the timer is destroyed on hide.
 */
using UnityEngine;
using SysUtils;
public class AthieticsWindowPanel : IView
{
    UIButton mquit;
    UILabel mtime;
    GameObject moffset;

    /// <summary>
    /// Timer key shared by the timer started for type 7 and its removal in OnHide.
    /// </summary>
    const string ACHIETICS_START_KEY = "AchieticsStartKey";

    public AthieticsWindowPanel()
        : base("AthieticsWindowPanel")
    {
        isDefault = true;
    }

    public override void OnStart()
    {
        mquit = GetChild<UIButton>("offset/quit");
        mtime = GetChild<UILabel>("offset/time");
        moffset = GetChild("offset");
        // The window stays hidden until a type 7 message arrives.
        moffset.SetActive(false);
    }

    public override void OnCreate(object arge)
    {
        base.OnCreate(arge);
        CustomSystem.RegistCustomCallback(1801, OnAthleticsRecive);
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    public override void OnHide()
    {
        base.OnHide();
        TimerManager.DestroyTimer(ACHIETICS_START_KEY);
    }

    void OnAthleticsRecive(VarList args)
    {
        // The message type is at position 2, and its time value, when there is one, is at 3.
        int usedIndex = 2;
        int type = args.GetInt(usedIndex++);
        if (type == 6)
        {
            int time = args.GetInt(usedIndex++);
            if (GUIManager.HasView<AthieticsCountDownPanel>())
            {
                GUIManager.DestroyView<AthieticsCountDownPanel>();
            }
                GUIManager.ShowView<AthieticsCountDownPanel>(time);
        }

        else if (type == 7)        
        {            
            if (GUIManager.HasView<AthieticsCountDownPanel>())
            {
                GUIManager.DestroyView<AthieticsCountDownPanel>();
            }
            moffset.SetActive(true);
            int time = args.GetInt(usedIndex++);
            TimerManager.AddTimerCount(ACHIETICS_START_KEY, time, OnStartFightTime);
        }

        else if (type == 8)
        {
            moffset.SetActive(false);            
            if (GUIManager.HasView<AthieticsResultPanel>())
            {
                GUIManager.DestroyView<AthieticsResultPanel>();
            }
            // The result panel gets a copy of args and reads it by position starting at 3.
            VarList getArgs = VarList.GetVarList();
            getArgs.Copy(args);
            GUIManager.ShowView<AthieticsResultPanel>(getArgs);
        }   
       
            
    }


    private void OnStartFightTime(int count, params object[] args)
    {
        // Negative counts leave the label unchanged.
        if (count >= 0)
        {        
          mtime.text = UtilTools.TimeFormat(count);
        }

    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mquit.gameObject == sender)
        {
            // The quit button sends the arena custom message with value 9.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ARENA_MSG, 9);
        }     
      
    }

    public override void OnDestroy()
    {
        CustomSystem.UnRegistCustomCallback(1801, OnAthleticsRecive); 
        mquit = null;
        mtime = null;
        moffset = null;
        base.OnDestroy();
    }


}
