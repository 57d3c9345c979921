using UnityEngine;

/// <summary>
/// Full-screen countdown before a fight or an event: the seconds left in big art digits (label
/// Num), an optional caption (label Content) above them, one tick a second; it hides itself at
/// zero and then calls the data's onEnd.
/// </summary>
public class CountDownPanel : IView
{
    public class CountDownData
    {
        public int iSecond;
        /// <summary>
        /// A tick sound each second.
        /// </summary>
        public bool bSound;
        /// <summary>
        /// Which glyph set of the art font draws the digits: "CD", then "CD1", "CD2", ...
        /// </summary>
        public int secondTypeTable;
        public string strContent;
        public System.Action onEnd;

        public static CountDownData GetData(int iSecond, bool bSound = true, int secondTypeTable = 0, string strContent = "", System.Action onEnd = null)
        {
            CountDownData data = new CountDownData();
            data.iSecond = iSecond;
            data.bSound = bSound;
            data.secondTypeTable = secondTypeTable;
            data.strContent = strContent;
            data.onEnd = onEnd;
            return data;
        }
    }

    private const string TimerName = "CountDownPanel";

    private UINumLabel mNum;
    private UILabel mContent;
    private CountDownData mData;

    public CountDownPanel() : base("CountDownPanel")
    {
        isPop = true;
        isSound = false;
        uiFlag = 3;
    }

    public override void OnStart()
    {
        mNum = GetChild<UINumLabel>("Num");
        mContent = GetChild<UILabel>("Content");
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        UpdateContent(arge as CountDownData);
    }

    /// <summary>
    /// Starts the count again from the data given.
    /// </summary>
    public void UpdateContent(CountDownData data)
    {
        mData = data;
        if (mData == null || mData.iSecond <= 0)
        {
            OnCount(0);
            return;
        }
        if (mContent != null)
        {
            bool hasContent = !string.IsNullOrEmpty(mData.strContent);
            mContent.gameObject.SetActive(hasContent);
            mContent.text = hasContent ? mData.strContent : string.Empty;
        }
        ShowSecond(mData.iSecond);
        TimerManager.AddTimerCount(TimerName, mData.iSecond, OnCount);
    }

    private void OnCount(int count, params object[] args)
    {
        if (count > 0)
        {
            ShowSecond(count);
            return;
        }
        System.Action onEnd = mData != null ? mData.onEnd : null;
        mData = null;
        Hiding();
        if (onEnd != null)
        {
            onEnd();
        }
    }

    private void ShowSecond(int second)
    {
        if (mNum != null)
        {
            string style = mData.secondTypeTable > 0 ? "CD" + mData.secondTypeTable : "CD";
            mNum.WriteConstomNumText(second.ToString(), style, string.Empty);
        }
        if (mData.bSound)
        {
            SoundControl.PlayUIAudio(52);
        }
    }

    public override void OnHide()
    {
        TimerManager.DestroyTimer(TimerName);
    }

    public override void OnDestroy()
    {
        TimerManager.DestroyTimer(TimerName);
        mNum = null;
        mContent = null;
        mData = null;
        base.OnDestroy();
    }
}
