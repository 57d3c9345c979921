using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameLoader : MonoBehaviour
{
    protected Queue<LoadInfo> mLoadQueue = new Queue<LoadInfo>();

    void Start()
    {
        StartCoroutine(DownloadFile());
    }

    public void AddLoadTask(string strFilePath, OnFileLoaded onLoaded, OnFileError onError)
    {
        LoadInfo LoadInfo = new LoadInfo();
        LoadInfo.strFileInfo = strFilePath;
        LoadInfo.monLoad = onLoaded;
        LoadInfo.monError = onError;

        mLoadQueue.Enqueue(LoadInfo);
    }

    IEnumerator DownloadFile()
    {
        while (true)
        {
            if (mLoadQueue.Count > 0)
            {
                LoadInfo LoadInfo = mLoadQueue.Dequeue();
                string url = FileUtils.GetDownloadUrl(LoadInfo.strFileInfo);
                WWW www = new WWW(url);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    if (LoadInfo.monError != null)
                    {
                        LoadInfo.monError(www);
                    }
                }
                else
                {
                    if (LoadInfo.monLoad != null)
                    {
                        LoadInfo.monLoad(www);
                    }
                }

                // The WWW is disposed as soon as the callback returns, so a callback must read its
                // data before returning and must not keep a reference to it.
                www.Dispose();
            }

            // At most one task starts per frame, and tasks run in queue order.
            yield return null;
        }
    }

    public delegate void OnFileLoaded(WWW www);

    public delegate void OnFileError(WWW www);

    public class LoadInfo
    {
        public string strFileInfo;
        public OnFileLoaded monLoad;
        public OnFileError monError;
    }
}
