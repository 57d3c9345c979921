using System.Collections;
using UnityEngine;

/// <summary>
/// The QR-code activity's award window: the picture at the address the server sends with the
/// show, loaded into the "QRCode" texture; the close button hides the window.
/// </summary>
public class ScanQRGetAwardPanel : IView
{
    GameObject mClose;
    UITexture mQRCode;

    public ScanQRGetAwardPanel()
        : base("ScanQRGetAwardPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mClose = GetChild("close");
        mQRCode = GetChild<UITexture>("QRCode");
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        string url = arge as string;
        if (mQRCode != null && !string.IsNullOrEmpty(url))
        {
            Global.Instance.StartCoroutine(LoadQRCode(url));
        }
    }

    IEnumerator LoadQRCode(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (mQRCode != null && string.IsNullOrEmpty(www.error))
        {
            mQRCode.mainTexture = www.texture;
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose != null && sender == mClose)
        {
            Hiding();
        }
    }
}
