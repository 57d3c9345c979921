using System;
using UnityEngine;

/// <summary>
/// Types lines into the label it sits on, charsPerSecond letters a second. A mouse press while a
/// line is typing shows it whole; with waitClick a whole line stays until a press moves on to the
/// next one (else the next one starts at once). After the last line onFinished runs.
/// </summary>
public class TypeWriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;

    UILabel mLabel;
    string[] mLines;
    Action mOnFinished;
    bool mWaitClick;
    int mLineIndex;
    float mShown;
    bool mTyping;

    public void Init(string[] lines, Action onFinished, bool waitClick)
    {
        mLabel = GetComponent<UILabel>();
        mLines = lines;
        mOnFinished = onFinished;
        mWaitClick = waitClick;
        mLineIndex = 0;
        StartLine();
    }

    void StartLine()
    {
        mShown = 0f;
        mTyping = true;
        SetText(0);
    }

    void SetText(int count)
    {
        if (mLabel == null)
        {
            return;
        }
        string line = mLines[mLineIndex] ?? string.Empty;
        mLabel.text = UILabel.ForceBR(line.Substring(0, Mathf.Min(count, line.Length)));
    }

    void Update()
    {
        if (mLines == null || mLineIndex >= mLines.Length)
        {
            return;
        }
        int length = (mLines[mLineIndex] ?? string.Empty).Length;
        bool pressed = Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1);
        if (mTyping)
        {
            mShown += charsPerSecond * Time.deltaTime;
            if (pressed || mShown >= length)
            {
                mTyping = false;
                SetText(length);
                if (mWaitClick)
                {
                    return;
                }
            }
            else
            {
                SetText((int)mShown);
                return;
            }
        }
        else if (!pressed)
        {
            return;
        }
        mLineIndex++;
        if (mLineIndex < mLines.Length)
        {
            StartLine();
        }
        else if (mOnFinished != null)
        {
            Action onFinished = mOnFinished;
            mOnFinished = null;
            onFinished();
        }
    }
}
