/*
 * Queue pop-up showing the player's position and an estimated wait, refreshed once per second.
 * Each SetInfo call estimates the time left from how fast the position fell since the previous
 * call. SetTimes counts that estimate down and picks the wait text. The first call only records a
 * baseline and shows a fixed message.
 */
using System;
using UnityEngine;

public class QueuePrompt : IView {
    UILabel labContent;

    int miLeftTime = 0;
    bool mbFinishTime = false;

    bool mbFirstRecv = false;
    string mstrTips = string.Empty;
    int miLastPosition = -1;
    /// <summary>
    /// Time of the previous position update; negative until the first one.
    /// </summary>
    float mfLastRecvTime = -1; //-1:first recv

    public QueuePrompt()
        : base("QueuePrompt") {
        isPop = true;
        isBgReceiveEvent = false;
        isShowBlackBg = true;
    }

    public override void OnStart() {
        isGuideDefault = true;
        labContent = GetChild<UILabel>("content");
    }

    public override void OnShow(object arge) {
        int iPosition = (int)arge;
        SetInfo(iPosition);
        base.OnShow();
    }

    public void SetInfo(int iPosition) {
        if (iPosition < 0) iPosition = 0;
        if (mfLastRecvTime < 0) {
            miLastPosition = iPosition;
            mfLastRecvTime = Time.realtimeSinceStartup;
            mbFirstRecv = true;
        } else {
            float fNow = Time.realtimeSinceStartup;
            float fTime = fNow - mfLastRecvTime;
            // Example: the position went from 50 to 40 in 20 s, so 10 were handled and 40
            // remaining take 20*40/10 = 80 s. A fall of 1 or less multiplies the elapsed time by
            // the whole position.
            int iDealed = miLastPosition - iPosition;
            if (iDealed > 1) {
                fTime = fTime * iPosition / iDealed;
            } else {
                fTime = fTime * iPosition;
            }
            miLeftTime = (int)fTime;
            mbFirstRecv = false;
        }

		mstrTips = TextManager.GetString("QueueTips") + "\n";
        mstrTips += TextManager.GetString("QueuePosition", iPosition) + "\n";

		SetTimes();
        // Only one repeating "QueueTime" timer exists; later calls refresh the tips and estimate
        // without adding another.
        if (!TimerManager.IsHaveTimer("QueueTime"))
        {
			TimerManager.AddTimerRepeat("QueueTime", 1, SetTimes);
        }
	}

    public void SetTimes ()
    {
        if (labContent == null)
        {
			if (TimerManager.IsHaveTimer("QueueTime"))
            {
				TimerManager.ClearTimerWithPrefix("QueueTime");
			}
			return;
		}

        string str = string.Empty;
        // Decrementing before formatting means the first display already shows one second less;
        // hours are capped at 6 for the text only.
        miLeftTime--;
        int iMinutes = miLeftTime / 60;
        int iHours = iMinutes / 60;
        if (iHours > 6)
        {
            iHours = 6;
        }

        if (mbFirstRecv)
        {
			if (labContent != null)
            {
				str = TextManager.GetString("QueueTime3");
				labContent.text = mstrTips + str;
            }
        }
        else if (iHours > 0)
        {
            str = TextManager.GetString("QueueTime2", iHours, iMinutes);
        }
        else if (iMinutes > 0)
        {
            str = TextManager.GetString("QueueTime1", iMinutes);
        }
		else
        {
			str = TextManager.GetString("QueueTime0");
			// Under a minute the timer stops and mbFinishTime is set, which blocks the hour and
			// minute texts until OnHide clears it.
			TimerManager.ClearTimerWithPrefix("QueueTime");
			if (labContent != null)
            {
				labContent.text = mstrTips + str;
            }
            mbFinishTime = true;
            return;
        }

        if (!mbFinishTime)
        {
            if (labContent != null)
            {
                labContent.text = mstrTips + str;
            }
        }
    }

    public override void OnHide() {
        TimerManager.ClearTimerWithPrefix("QueueTime");
        base.OnHide();
        // mfLastRecvTime is not reset, so the next show estimates from the last recorded update.
        mbFinishTime = false;
    }

    public override void OnClick(GameObject sender, object param) {
        if (sender.name.StartsWith("cancel")) {
            Hiding();
        }
    }

    public override void OnDestroy() {
        labContent = null;
        base.OnDestroy();
    }
}
