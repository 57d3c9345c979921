using System;
using UnityEngine;

/// <summary>
/// The screen of the start and the updater: a background, a line of information, a progress bar
/// with its percentage, and a message box whose two buttons call the handlers given with it. The
/// widgets are made under this object on first use; each text shown is also logged.
/// </summary>
public class GuideUI : MonoBehaviour
{
    GameObject mBack;
    UILabel mInfo;
    UISlider mProgress;
    UILabel mRate;
    UILabel mVersion;
    GameObject mEffect;
    GameObject mBox;
    UILabel mBoxTitle;
    UILabel mBoxText;
    GameObject mBoxOk;
    GameObject mBoxCancel;
    Action mOnOk;
    Action mOnCancel;

    public void CreateBackPanel()
    {
        Build();
        mBack.SetActive(true);
    }

    public void ShowInfo(string strInfo)
    {
        Build();
        mInfo.text = strInfo;
        LogSystem.Log("GuideUI ", strInfo);
    }

    /// <summary>
    /// Shows the message box. iType: 1 one button (ok), 2 confirm and cancel, 3 and 4 retry and
    /// quit. A button hides the box, then calls its handler.
    /// </summary>
    public void ShowMBox(int iType, string strText, Action onOk = null, Action onCancel = null, string strTitle = "")
    {
        Build();
        mOnOk = onOk;
        mOnCancel = onCancel;
        mBoxTitle.text = strTitle;
        mBoxText.text = strText;
        mBoxCancel.SetActive(iType != (int)MessageBoxType.MBT_OK);
        mBox.SetActive(true);
        LogSystem.LogWarning("GuideUI box ", iType, " ", strTitle, " ", strText);
    }

    public void ShowMBox(MessageBoxType eType, string strText, Action onOk = null, Action onCancel = null, string strTitle = "")
    {
        ShowMBox((int)eType, strText, onOk, onCancel, strTitle);
    }

    /// <summary>
    /// iType 0 unpacking, 1 downloading: the bar and the percentage of iCur of iTotal.
    /// </summary>
    public void ShowProgress(int iType, int iCur, int iTotal)
    {
        SetRate(iTotal > 0 ? (int)((long)iCur * 100 / iTotal) : 0);
        ShowRate(true);
    }

    public void ShowUnZipProgress(long lCur, long lTotal)
    {
        SetRate(lTotal > 0 ? (int)(lCur * 100 / lTotal) : 0);
        ShowRate(true);
    }

    public void SetUnZipStream()
    {
        SetRate(0);
        ShowRate(true);
    }

    /// <summary>
    /// The step of iType is done: a full bar.
    /// </summary>
    public void OnCompleted(int iType)
    {
        SetRate(100);
    }

    public void SetVersion(string strRemoteVersion, string strLocalVersion, string strRemoteLanguage, string strLocalLanguage)
    {
        Build();
        mVersion.text = strLocalVersion + " -> " + strRemoteVersion;
    }

    public void SetRate(int iRate)
    {
        Build();
        iRate = Mathf.Clamp(iRate, 0, 100);
        mProgress.value = iRate / 100f;
        mRate.text = iRate + "%";
    }

    public void ShowRate(bool bShow)
    {
        Build();
        mProgress.gameObject.SetActive(bShow);
        mRate.gameObject.SetActive(bShow);
    }

    public void ShowEffect(bool bShow)
    {
        Build();
        mEffect.SetActive(bShow);
    }

    void Build()
    {
        if (mInfo != null)
        {
            return;
        }
        mBack = Child(gameObject, "Back");
        mBack.SetActive(false);
        mInfo = Child(gameObject, "Info").AddComponent<UILabel>();
        mProgress = Child(gameObject, "Progress").AddComponent<UISlider>();
        mRate = Child(gameObject, "Rate").AddComponent<UILabel>();
        mVersion = Child(gameObject, "Version").AddComponent<UILabel>();
        mEffect = Child(gameObject, "Effect");
        mEffect.SetActive(false);
        ShowRate(false);

        mBox = Child(gameObject, "MBox");
        mBoxTitle = Child(mBox, "Title").AddComponent<UILabel>();
        mBoxText = Child(mBox, "Text").AddComponent<UILabel>();
        mBoxOk = Child(mBox, "Ok");
        mBoxCancel = Child(mBox, "Cancel");
        UIEventListener.Get(mBoxOk).onClick = OnClickOk;
        UIEventListener.Get(mBoxCancel).onClick = OnClickCancel;
        mBox.SetActive(false);
    }

    void OnClickOk(GameObject go)
    {
        Action call = mOnOk;
        mBox.SetActive(false);
        if (call != null)
        {
            call();
        }
    }

    void OnClickCancel(GameObject go)
    {
        Action call = mOnCancel;
        mBox.SetActive(false);
        if (call != null)
        {
            call();
        }
    }

    static GameObject Child(GameObject parent, string strName)
    {
        GameObject go = new GameObject(strName);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }
}
