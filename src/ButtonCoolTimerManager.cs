/*
 * Keeps short click cooldowns for game objects and UI buttons, so the same one cannot be clicked
 * again until its time has passed. Init registers Update with TimerManager as a repeating timer.
 * Click adds an entry unless one for the same object already exists, and for a UIButton it also
 * disables the button. Each Update first drops the entries flagged on the previous pass, then
 * flags those that have now expired, so an entry leaves its list one tick after expiry. Times use
 * realtimeSinceStartup, so the time scale does not affect them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonCoolTimerManager
{
    public class GameObjectData
    {
        /// <summary>
        /// Real time of the click; the cooldown ends once realtimeSinceStartup reaches clickPoint +
        /// coolTimer.
        /// </summary>
        private float clickPoint;
        private float coolTimer;
        private GameObject button;
        /// <summary>
        /// Remaining seconds, refreshed only by Update while the cooldown runs; after expiry it
        /// keeps its last value.
        /// </summary>
        private float lefttime;

        public GameObjectData(GameObject go, float cool)
        {
            clickPoint = Time.realtimeSinceStartup;
            button = go;
            coolTimer = cool;
        }

        ~GameObjectData()
        {
            button = null;
        }

        public bool Equals(GameObject go)
        {
            // Unity's overloaded comparison makes a destroyed object equal to null, so a cleared
            // or destroyed button matches nothing.
            if (button == null)
            {
                return false;
            }
            return go == button;
        }

        public float GetLeftTime()
        {
            return lefttime;
        }

        public bool Update()
        {
            // A missing or destroyed object counts as expired, so its entry gets removed.
            if (button == null)
            {
                return true;
            }
            if (Time.realtimeSinceStartup - clickPoint >= coolTimer)
            {
                return true;
            }
            // Example: with a cool time of 2, a click at 10.0 and a check at 10.5, this leaves
            // 1.5.
            lefttime = coolTimer + clickPoint - Time.realtimeSinceStartup;
            return false;
        }

        /// <summary>
        /// Setting 0 makes the next Update report expiry, ending the cooldown early.
        /// </summary>
        public void SetCoolTimer(float newTimer = 0f)
        {
            coolTimer = newTimer;
        }
    }

    public class ButtonData
    {
        private float clickPoint;
        private float coolTimer;
        private UIButton button;

        public ButtonData(UIButton go, float cool)
        {
            clickPoint = Time.realtimeSinceStartup;
            button = go;
            coolTimer = cool;
        }

        ~ButtonData()
        {
            button = null;
        }

        public bool Equals(UIButton go)
        {
            if (button == null)
            {
                return false;
            }
            return go == button;
        }

        public bool Update()
        {
            if (button == null)
            {
                return true;
            }
            if (Time.realtimeSinceStartup - clickPoint >= coolTimer)
            {
                // Re-enables the button only on normal expiry; a destroyed button is just dropped.
                button.isEnabled = true;
                return true;
            }

            return false;
        }

        public void SetCoolTimer(float newTimer = 0f)
        {
            coolTimer = newTimer;
        }
    }

    /// <summary>
    /// Entries flagged as expired on one pass, removed at the start of the next.
    /// </summary>
    List<GameObjectData> goList = new List<GameObjectData>();
    List<GameObjectData> removeGoList = new List<GameObjectData>();
    List<ButtonData> buttonList = new List<ButtonData>();
    List<ButtonData> removeButtonList = new List<ButtonData>();

    public void Init()
    {
        // Registered under a fixed name, which Clear uses to destroy the same timer.
        TimerManager.AddTimerRepeat("ButtonCoolTimerManager", 0, Update);
    }

    public void Clear()
    {
        goList.Clear();
        removeGoList.Clear();
        buttonList.Clear();
        removeButtonList.Clear();
        // Unlike ClearAllCoolTimer, this also stops the repeating timer, so Init must be called
        // again to resume.
        TimerManager.DestroyTimer("ButtonCoolTimerManager");
    }

    public bool Click(GameObject go, float cool)
    {
        if (go == null)
        {
            return false;
        }
        int Count = goList.Count;
        // Shortcut for an empty list, with the same result as the loop below.
        if (Count <= 0)
        {
            goList.Add(new GameObjectData(go, cool));
            return true;
        }

        for (int i = 0; i < Count; i++)
        {
            // Returns false while the object is still listed, including the tick after expiry
            // before its removal.
            if (goList[i] != null && goList[i].Equals(go))
            {
                return false;
            }
        }

        goList.Add(new GameObjectData(go, cool));
        return true;
    }

    /// <summary>
    /// Returns 0 for null or unknown objects; otherwise it returns the last remaining time computed
    /// by Update.
    /// </summary>
    public float GetLeftTime(GameObject go)
    {
        if (go == null)
        {
            return 0f;
        }

        int Count = goList.Count;
        for (int i = 0; i < Count; i++)
        {
            if (goList[i] != null && goList[i].Equals(go))
            {
                return goList[i].GetLeftTime();
            }
        }

        return 0f;
    }

    public bool Click(UIButton button, float cool)
    {
        if (button == null)
        {
            return false;
        }
        int Count = buttonList.Count;
        if (Count <= 0)
        {
            // The button is disabled immediately; ButtonData.Update re-enables it after cool
            // seconds.
            button.isEnabled = false;
            buttonList.Add(new ButtonData(button, cool));
            return true;
        }

        for (int i = 0; i < Count; i++)
        {
            if (buttonList[i] != null && buttonList[i].Equals(button))
            {
                return false;
            }
        }

        button.isEnabled = false;
        buttonList.Add(new ButtonData(button, cool));
        return true;
    }

    void Update()
    {
        //移除无效的GO
        int removeCount = removeGoList.Count;
        if (removeCount > 0)
        {
            for (int i = 0; i < removeCount; i++)
            {
                goList.Remove(removeGoList[i]);
            }
            removeGoList.Clear();
        }

        int Count = goList.Count;
        if (Count > 0)
        {
            for (int i = 0; i < Count; i++)
            {
                // Entries are only flagged here and removed on the next tick, so the list is not
                // changed while it is being looped over.
                if (goList[i].Update())
                {
                    removeGoList.Add(goList[i]);
                }
            }
        }

        int buttonRemoveCount = removeButtonList.Count;
        if (buttonRemoveCount > 0)
        {
            for (int i = 0; i < buttonRemoveCount; i++)
            {
                buttonList.Remove(removeButtonList[i]);
            }
            removeButtonList.Clear();
        }

        int buttonCount = buttonList.Count;
        if (buttonCount > 0)
        {
            for (int i = 0; i < buttonCount; i++)
            {
                if (buttonList[i].Update())
                {
                    removeButtonList.Add(buttonList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Zeroes the cooldown so the next Update expires it. This covers GameObject entries only, not
    /// UIButton entries.
    /// </summary>
    public void RemoveButtonCD(GameObject btnGameObject)
    {
        int listCount = goList.Count;
        for (int i = 0; i < listCount; i++)
        {
            if (goList[i] != null && goList[i].Equals(btnGameObject))
            {
                goList[i].SetCoolTimer(0f);
                break;
            }
        }
    }

    public void ClearAllCoolTimer()
    {
        // Drops every entry without stopping the timer or re-enabling buttons that Click disabled.
        goList.Clear();
        removeGoList.Clear();
        buttonList.Clear();
        removeButtonList.Clear();
    }
}
