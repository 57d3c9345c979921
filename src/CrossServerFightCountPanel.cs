/*
 * Shows a pulsing countdown number driven by a TimerManager count timer under one key. OnShow
 * starts the timer from a ServerInfo, or hides the panel when none is given. Each tick replays
 * three scale tweens and shows count minus one. A count of zero or less hides the panel, and
 * OnHide then destroys the timer.
 */
using System;
using UnityEngine;

public class CrossServerFightCountPanel : IView
{
    protected const String TIMERKEY = "CrossServerFightCountPanelTimerKey";

    private const String NAME = "CrossServerFightCountPanel";

    protected TweenScale meffect;
    protected TweenScale mLabeleffect;
    protected TweenScale mBackeffect;

    protected UILabel mLabel;

    private int nowCount;

    public CrossServerFightCountPanel() : base(NAME)
    {
        isDefault = true;
    }

    public override void OnStart()
    {
        meffect = GetChild<TweenScale>("effect");
        mLabeleffect = GetChild<TweenScale>("effect/Label");
        mBackeffect = GetChild<TweenScale>("effect/back");
        mLabel = GetChild<UILabel>("effect/Label");
    }

    public override void OnShow(System.Object args)
    {
        base.OnShow();
        ServerInfo sInfo = args as ServerInfo;

        if (sInfo != null)
        {
            UpdateTime(sInfo);
        }
        else
        {
            Hiding();
        }
    }

    public void UpdateTime(ServerInfo info) {
        // Skips restarting when the requested start, time + 1, equals the count last ticked.
        if (info != null && (info.time + 1) != nowCount) {
            TimerManager.AddTimerCount(TIMERKEY, info.time + 1, OnCountDownTimer);
        }
    }

    private void RequestRemoteCountTimer(int count)
    {
        // Only a panel whose prefab id equals this class's NAME sends, and only on counts
        // divisible by 5.
        if (m_PrefabId == NAME && count %5 == 0)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ROOM_PLAY, 0);
        }            
    }

    protected virtual void OnCountDownTimer(int count, params object[] args)
    {
        nowCount = count;
        if (count > 0)
        {
            RequestRemoteCountTimer(count);

            // Example: count 6 shows "5".
            mLabel.text = (count - 1).ToString();
            meffect.ResetToBeginning();
            meffect.PlayForward();
            mBackeffect.ResetToBeginning();
            mBackeffect.PlayForward();
            mLabeleffect.ResetToBeginning();
            mLabeleffect.PlayForward();
        }
        else
        {
            Hiding();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        TimerManager.DestroyTimer(TIMERKEY);
    }

    public class ServerInfo
    {
        public long time;
    }

}
