/*
 * Counts the number shown on a UINumLabel from one integer to another over a set duration. It
 * writes the integer part each frame and snaps to the end value when the time runs out. Begin
 * reuses or adds the component on the label's object and restarts it through Reset. The finish
 * action runs once each time a count completes.
 */
using UnityEngine;
using System;

public class TweenNumLabel : MonoBehaviour {

    private float  startNum;												// 开始数
    private float  endNum;													// 结束数
    private float  duration;													// 持续时间
    private float curNum;                                                  // 当前数
    private float deltaFactor;
    private float timeCount;
    bool bActive = false;
    UINumLabel m_label;
    string style;

    Action onFinished;
    public int Value
    {
        get
        {
            // The cast truncates toward zero, e.g. 2.9 shows as 2 and -2.9 as -2.
            return (int)curNum;
        }
    }
    public string Style
    {
        set
        {
            style = value;
        }
    }
    public static TweenNumLabel Begin(UINumLabel lb, int from, int to, float duration, string style = "c")
    {
        if (lb == null)
        {
            return null;
        }
        TweenNumLabel twLabel = lb.gameObject.GetComponent<TweenNumLabel>();
        if (twLabel == null)
        {
            twLabel = lb.gameObject.AddComponent<TweenNumLabel>();
            // Style is set only when the component is first added; a reused one keeps its earlier
            // style.
            twLabel.Style = style;
        }
        twLabel.Reset(from, to, duration, lb);
        return twLabel;
    }

    public  void Reset(int from, int to, float duration, UINumLabel lb)
    {
        // A zero or negative duration sets the value without writing to the label, storing the
        // label or running the finish action.
        if (duration <= 0f)
        {
            curNum = to;
            bActive = false;
        }
        else
        {
            startNum = from;
            endNum = to;
            this.duration = duration;
            // The increment per frame is fixed from the frame time at Reset, so the displayed
            // progress follows the frame count while timeCount decides when to stop. E.g. 0 to 100
            // over 2 s at deltaTime 0.02 adds 1 per frame.
            deltaFactor = ((this.endNum - startNum) / this.duration) * Time.deltaTime;
            curNum = startNum;
            timeCount = 0;
            m_label = lb;
            bActive = true;
        }
    }

    void Update()
    {
        if (!bActive)
        {
            return;
        }
        curNum += deltaFactor;
        timeCount += Time.deltaTime;

        SetNumText();
        // The small tolerance lets the count finish when the summed deltaTime ends up just short
        // of duration through float rounding.
        if (timeCount > this.duration - 0.00001f)
        {
            curNum = endNum;
            bActive = false;
            SetNumText();
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    void SetNumText()
    {
        m_label.WriteConstomNumText(Value.ToString(), style);
    }

    public void SetOnFinished(Action ac)
    {
        onFinished = ac;
    }
}
