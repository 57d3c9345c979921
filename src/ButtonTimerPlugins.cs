///需要加载 TimerManager

public class ButtonTimerPlugins
{
    /// <summary>
    /// True while clicks are allowed; SrtatTimer sets it false for m_time seconds.
    /// </summary>
    private bool TimerClick = true;
    private float m_time = 1f;
    private static ButtonTimerPlugins instance;
    public static ButtonTimerPlugins getInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new ButtonTimerPlugins();
            }
            return instance;
        }
    }

    public bool GetButtonTimeType()
    {
        return TimerClick;
    }

    /// <summary>
    /// Allows clicks again without touching any pending timer.
    /// </summary>
    public void AwakeInit()
    {
        TimerClick = true;
    }

    public void SrtatTimer()
    {
        TimerClick = false;
        // After m_time seconds, TimerManager calls RefTimeType, which allows clicks again and
        // destroys the named timer.
        TimerManager.AddDelayTimer("ButtonTimerPlugins", m_time, RefTimeType);
    }

    public void RefTimeType()
    {
        TimerClick = true;
        TimerManager.DestroyTimer("ButtonTimerPlugins");
    }
}
