/*
 * Keeps named time-scale contributions and recomputes Unity's Time.timeScale after each add or
 * remove. Adding a key that already exists replaces its value.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TimeUtil
{
    private static Dictionary<string, float> scaleDic = new Dictionary<string, float>();
    public static void AddTimeScale(string key, float scale)
    {        
        if (scaleDic.ContainsKey(key))
        {
            scaleDic.Remove(key);
        }

        scaleDic.Add(key,scale);
        ReScaleTime();
    }

    public static void RemoveTimeScale(string key)
    {
        if (scaleDic.ContainsKey(key))
        {
            scaleDic.Remove(key);
        }

        ReScaleTime();
    }



    /// <summary>
    /// Contributions are summed. A negative sum is mapped into (0, 1), e.g. -0.5 gives |1/(-1.5)| ≈
    /// 0.67. A sum at or very near zero, including the case of no entries, resets to normal speed
    /// 1.
    /// </summary>
    private static void ReScaleTime()
    {
        float factor = 0;
        foreach (float scale in scaleDic.Values)
        {
            factor += scale;
        }

        //此情况为反弹，1。5 -0.5
        if (factor < 0)
        {
            factor = Mathf.Abs(1 / (factor - 1));
        }

        if (factor <= 0.00001)
        {
            factor = 1;
        }

        Time.timeScale = factor;
    }
}
