/*
 * Estimates network latency as half the gap between a stored millisecond stamp and the current
 * clock, then smooths the result over the last three samples, all through one lazily created
 * shared instance. Setting M_S_ReceiveTime starts the calculation, but only while the game is
 * playing, the state is Normal, calculation is enabled and the stamp is newer than the
 * back-to-foreground stamp.
 */
using System;
using UnityEngine;

internal class PingInfoManager
{
    public float m_C_RefreshTime = 1f;
    private bool isEnableed = true;
    private string delayStr = "PingInfoManagerDelay";

    private static PingInfoManager instance;

    public PingInfoManager()
    {
    }

    public static PingInfoManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PingInfoManager();
            }
            return instance;
        }
    }

    public PingInfoManager.PingState mState;

    public enum PingState
    {
        Normal,
        Back,
        Back_To_Normal
    }

    private float m_C_To_S_SendTime = 0f;

    private float m_S_receiveTime;

    /// <summary>
    /// 该客户端以前接受服务器回复时，一共过了几次。
    /// </summary>
    private int mDelayTimes = 0;

    private float old_1_ping = 0f;

    private float old_2_ping = 0f;

    private float mPing = 0f;

    /// <summary>
    /// 切回前台时间戳，一定要在第一秒的0.0001秒后再开始计算，防止后台回到前台后，程序在非常短的时间内反复计算。。插了n多测试日志看出来的。
    /// </summary>
    private long mBackToNormalTime = 0;

    private long lastSendTime = 0;

    public float MPing
    {
        get
        {
            return mPing;
        }
    }

    /// <summary>
    /// Setting the reply time computes a new ping at once when ping calculation is allowed. In that
    /// case it also cancels the delay timer and zeroes the delay count.
    /// </summary>
    public float M_S_ReceiveTime
    {
        set
        {
            m_S_receiveTime = value;
            if (IsCalculatePing())
            {
                ResetPing();
            }
        }
    }

    private void SetBegin()
    {
        // mDelayTimes counts waits since the last computed ping; ResetPing sets it back to zero.
        mDelayTimes++;
    }

    private bool IsCalculatePing()
    {
        if (Application.isPlaying && mState == PingInfoManager.PingState.Normal && mBackToNormalTime < m_S_receiveTime && isEnableed)
        {
            return true;
        }
        return false;
    }

    public void SetReceiveTime_ForFirstEneter()
    {
        // Milliseconds from DateTime ticks (10,000 ticks per millisecond), masked to their low 28
        // bits; this is the same clock base that ResetPing uses.
        mBackToNormalTime = DateTime.Now.Ticks / 10000L & 0xFFFFFFFL;
    }

    public void DisablePingCalculate()
    {
        isEnableed = false;
    }

    public void EnablePingCalculate()
    {
        isEnableed = true;
    }

    private void ResetPing()
    {
        TimerManager.DestroyTimer(delayStr);
        mDelayTimes = 0;
        long MillisTime = DateTime.Now.Ticks / 10000L & 0xFFFFFFFL;
        // Half the round trip: a current clock of 5000 and a stored stamp of 4800 give 100.
        float tem = (float)(MillisTime - m_S_receiveTime) * 0.5f;
        SetPingValue(tem);
    }

    /// <summary>
    /// Uses the raw sample until both earlier samples are non-zero, then averages all three. For
    /// example, samples 100, 120 and 90 give 100, then 120, then (100 + 120 + 90) / 3 ≈ 103.3.
    /// </summary>
    private void SetPingValue(float vl)
    {
        if (old_1_ping.Equals(0f) || old_2_ping.Equals(0f))
        {
            mPing = vl;
        }
        else
        {
            mPing = (old_1_ping + old_2_ping + vl) / 3f;
        }

        old_1_ping = old_2_ping;
        old_2_ping = vl;
    }
}
