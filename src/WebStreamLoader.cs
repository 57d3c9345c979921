using System.Collections;
using UnityEngine;

/// <summary>
/// Reads text from addresses (the updater's files, web queries) on coroutines; each request
/// answers its callback once, with the status and the text. It registers itself as the shared
/// loader when added; once destroyed it is no longer found.
/// </summary>
public class WebStreamLoader : MonoBehaviour
{
    public delegate void OnWebReqCallBack(string strUrl, WebLoadStatus eLoadStatus, string strContent);
    public delegate void OnResponseCallBack(string strContent, WebLoadStatus eLoadStatus);

    /// <summary>
    /// A request not answered in this many seconds ends with WLS_TIMEOUT.
    /// </summary>
    const float TIMEOUT = 30f;

    void Awake()
    {
        Instance.Set<WebStreamLoader>(this, true);
    }

    /// <summary>
    /// Reads the text at strUrl (a path as FileUtils.GetDownloadUrl takes it).
    /// </summary>
    public void ReadStream(string strUrl, OnWebReqCallBack callback)
    {
        StartCoroutine(Read(strUrl, null, (string strContent, WebLoadStatus eStatus) =>
        {
            if (callback != null)
            {
                callback(strUrl, eStatus, strContent);
            }
        }));
    }

    /// <summary>
    /// Posts the bytes to strUrl and reads the answer.
    /// </summary>
    public void ReadStream(string strUrl, byte[] postData, OnResponseCallBack callback)
    {
        StartCoroutine(Read(strUrl, postData, callback));
    }

    IEnumerator Read(string strUrl, byte[] postData, OnResponseCallBack callback)
    {
        string url = FileUtils.GetDownloadUrl(strUrl);
        WWW www = postData != null ? new WWW(url, postData) : new WWW(url);
        float fStart = Time.realtimeSinceStartup;
        while (!www.isDone && Time.realtimeSinceStartup - fStart < TIMEOUT)
        {
            yield return null;
        }

        WebLoadStatus eStatus;
        string strContent = string.Empty;
        if (!www.isDone)
        {
            eStatus = WebLoadStatus.WLS_TIMEOUT;
        }
        else if (!string.IsNullOrEmpty(www.error))
        {
            eStatus = WebLoadStatus.WLS_FAILED;
            LogSystem.LogWarning("WebStreamLoader ", url, " : ", www.error);
        }
        else
        {
            eStatus = WebLoadStatus.WLS_SUCCESS;
            strContent = www.text;
        }
        www.Dispose();

        if (callback != null)
        {
            callback(strContent, eStatus);
        }
    }
}
