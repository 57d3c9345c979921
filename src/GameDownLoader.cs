/*
 * Downloads a batch of asset bundles from a remote root, running up to three WWW requests at once
 * from one coroutine that loops once per frame. AddTaskQueue hands over the batch. Run then moves
 * items from the task queue into the active list, sums progress, and stores each finished item:
 * plain assets are LZMA-decompressed under the bundle root and checked by MD5, while zip assets
 * are written to disk and passed to the unzip thread. Failed items go into a failed list and are
 * reported once both queues are empty. ReTryDownLoad requeues that list, RetryTask restarts the
 * last failed node, and StopTask ends the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameDownLoader : MonoBehaviour
{
    /// <summary>
    /// Receives bytes counted so far (GetLoadSize) and the batch total summed in AddTaskQueue.
    /// </summary>
    public delegate void OnTaskProgress(int uLoad, int uTotal);

    public delegate void OnTaskError(object oTask);

    /// <summary>
    /// Run passes true when a batch ends with no failures; ReTryDownLoad also passes true once its
    /// retry limit is reached.
    /// </summary>
    public delegate void OnTaskCompleted(bool bWrite);
    public delegate void OnUnZipCompleted(VersionAssetData vData);

    public class DowloadNode
    {
        public VersionAssetData vaData;
        
        public WWW www;

        /// <summary>
        /// Progress value seen at the previous read of progressSize, so each read returns only the
        /// growth since the last one.
        /// </summary>
        float prevProgress;

        public int progressSize
        {
            get
            {
                // Example: Size 1000 with progress going from 0.2 to 0.5 returns 300 once; a
                // second read in the same state returns 0.
                float deltaProgress = www.progress - prevProgress;
                prevProgress = www.progress;
                int progress = (int)(deltaProgress * vaData.Size);
                return progress;
            }
        }
    }
    
    //-------------------------------------------------------------------------
    bool mbQuit = false;

    bool mbError = false;

    /// <summary>
    /// Sizes of items whose bytes have been stored; added in full only when a request completes.
    /// </summary>
    int miLoadingSize = 0;

    int miLoadedSize = 0;

    /// <summary>
    /// Sum of item sizes, added to by AddTaskQueue and zeroed by Clear.
    /// </summary>
    int miTotalSize = 0;

    string mstrResoureRootPath = string.Empty;

    bool mbPause = false;

    /// <summary>
    /// Most recent failed node, kept so RetryTask can restart it.
    /// </summary>
    DowloadNode mErrorNode = null;

    /// <summary>
    /// Pending items, consumed from the front by Run; a non-null value means a batch is assigned
    /// and AddTaskQueue refuses another.
    /// </summary>
    List<VersionAssetData> mTaskQueue = null;

    List<DowloadNode> mDownloadQueue = new List<DowloadNode>();

    /// <summary>
    /// Failed items without duplicates; Clear leaves it intact so ReTryDownLoad can read it after
    /// clearing.
    /// </summary>
    private List<VersionAssetData> mDownLoadFaildDic = new List<VersionAssetData>();

    OnTaskCompleted monTaskCompleted = null;

    OnTaskProgress monTaskProgress = null;

    OnTaskError monTaskError = null;

    OnUnZipCompleted monUnZipCompleted = null;

    /// <summary>
    /// Cap on the active list; Run admits at most one new request per pass.
    /// </summary>
    int miMaxDownloader = 3;
    /// <summary>
    /// Appended to each request URL as the "p" query value.
    /// </summary>
    public string version = string.Empty;
    public void Start()
    {
        StartCoroutine(Run());
    }

    /// <summary>
    /// Resets batch state, but leaves the failed list, the unzip callback and RetryCount as they
    /// are.
    /// </summary>
    public void Clear()
    {
        mbQuit = false;

        mbError = false;

        miLoadingSize = 0;

        miLoadedSize = 0;

		miTotalSize = 0;

        mstrResoureRootPath = string.Empty;

        mbPause = false;

        mErrorNode = null;

        mTaskQueue = null;

        mDownloadQueue.Clear();

        monTaskCompleted = null;

        monTaskProgress = null;

        monTaskError = null;
    }

    /// <summary>
    /// Returns false for a null list or while a batch is already assigned. The list is kept by
    /// reference, and Run empties it. Null entries are skipped when summing sizes.
    /// </summary>
    public bool AddTaskQueue
		( List<VersionAssetData> taskQueue, string strRootPath
		, OnTaskCompleted onTaskCompleted, OnTaskProgress onTaskProgress, OnTaskError onTaskError, OnUnZipCompleted onUnZipCompleted	 )
    {
        if (taskQueue == null)
            return false;

        if (mTaskQueue != null)
            return false;
        
        mTaskQueue = taskQueue;
    
        mstrResoureRootPath = strRootPath;
        monTaskCompleted = onTaskCompleted;

        monTaskProgress = onTaskProgress;

        monTaskError = onTaskError;
        monUnZipCompleted = onUnZipCompleted;
        miLoadedSize = 0;
        for (int i = 0, icount = mTaskQueue.Count; i < icount; i++)
        {
            if (mTaskQueue[i] == null)
                continue;
            miTotalSize += mTaskQueue[i].Size;
        }
        return true;
    }

    public int GetLoadSize()
    {
        return miLoadingSize + miLoadedSize;
    }

    /// <summary>
    /// One pass per frame until mbQuit is set by StopTask, or until the error callback fires at
    /// batch end.
    /// </summary>
    IEnumerator Run()
    {
        while (!mbQuit)
        {
            if (mbPause)
            {
                continue;
            }

            DowloadNode node = null;
            try
            {

                VersionAssetData vaData = null;
                // Only the front task is started, and only while fewer than miMaxDownloader
                // requests are active.
                if (mDownloadQueue.Count < miMaxDownloader)
                {
                    if (mTaskQueue != null && mTaskQueue.Count > 0)
                    {
                        vaData = mTaskQueue[0];
                        mTaskQueue.RemoveAt(0);

                        node = new DowloadNode();
                        node.vaData = vaData;

                        string strRes = GetAssetPath(vaData.ID, vaData.Path);
                        strRes += "?p=" + version;
						node.www = new WWW( strRes );

                        mDownloadQueue.Add(node);
                    }
                }

                // Rebuilt on every pass from progressSize deltas, so it holds this pass's growth
                // across active requests.
                miLoadingSize = 0;

                for (int i = 0; i < mDownloadQueue.Count; i++)
                {
                    node = mDownloadQueue[i];

                    if (!node.www.isDone)
                    {
                        miLoadingSize += node.progressSize;
                        continue;
                    }
                    
                    if (string.IsNullOrEmpty(node.www.error))
                    {
                        // Rejects targets that resolve outside the bundle root; the node is
                        // dropped and the scan stops for this frame.
                        if (!IsAssetWritePathValid(node.vaData))
                        {
                            LogSystem.LogError("GameDownLoader : ", node.www.url, " invalid asset path !");
                            mbError = true;
                            mDownloadQueue.RemoveAt(i);
                            node.www.Dispose();
                            i--;
                            break;
                        }

                        // The string "1" marks a zip asset; any other value takes the decompress
                        // path.
                        if(node.vaData.isZipAsset!="1")
                        {
                            miLoadedSize += node.vaData.Size;

                            string strDirectory = string.Empty;
                            string strFileName = string.Empty;

                            GetAssetBundleAssetPath(node.vaData.ID, node.vaData.Path, out strDirectory, out strFileName);
                            StreamZip.DecompressFileLZMA(strDirectory, strFileName, node.www.bytes);

                            // A mismatch only sets bLoadError on the record; the item is not added
                            // to the failed list.
                            if (AssetFileUtils.GetMd5(strDirectory + strFileName) != node.vaData.Md5)
                            {
                                node.vaData.bLoadError = true;
                                LogSystem.LogError("GameDownLoader : ", node.www.url, " failed !");
                            }

                            mDownloadQueue.RemoveAt(i);
                            node.www.Dispose();
                            i--;
                        }
                        else
                        {
                            // The zip file is written under the bundle root, named by the asset
                            // ID.
                            string strZipPath = AssetFileUtils.StringBuilder( Config.GetAssetBundleRootPath(), "/" , node.vaData.ID);
                            StreamZip.WriteBytes(strZipPath, node.www.bytes, true);
                            miLoadedSize += node.vaData.Size;
                            node.www.Dispose();
                            // The unzip callback runs before the unzip task is queued on
                            // UnZipThreadMgr.
                            if (monUnZipCompleted != null)
                                monUnZipCompleted(node.vaData);
                            mDownloadQueue.RemoveAt(i);
                            i--;
                            Resources.UnloadUnusedAssets();
                            System.GC.Collect();
                            UnZipThreadMgr.AddUnZipTask(node.vaData.ID, Config.GetAssetBundleRootPath(), strZipPath);
                        }
                       
                    }
                    else
                    {
                        // A request error marks failure and stops the scan, so at most one failure
                        // is recorded per frame.
                        mbError = true;
                        mDownloadQueue.RemoveAt(i);
                        node.www.Dispose();
                        i--;
                        break;
                    }
                }

                // After a break, node is the failing one; it becomes mErrorNode and is added to
                // the failed list once.
                if (mbError)
                {
                    mErrorNode = node;

                    if (node.vaData != null)
                        if(!mDownLoadFaildDic.Contains(node.vaData))
                            mDownLoadFaildDic.Add(node.vaData);
                    mbError = false;
                }

                // Cleared so the catch block below does not treat it as an active request.
                node = null;

                if (monTaskProgress != null)
                {
                    monTaskProgress(GetLoadSize(), miTotalSize);
                }

                // At batch end the completion callback fires once and is then nulled, so it does
                // not repeat; with failures, the error callback fires and the loop exits.
                if (mDownloadQueue.Count == 0 && mTaskQueue.Count == 0)
                {
                    if (mDownLoadFaildDic.Count == 0)
                    {
                        if (monTaskCompleted != null)
                        {
                            monTaskCompleted(true);
                            monTaskCompleted = null;
                            monTaskProgress = null;
                        }
                    }
                    else
                    {
                        if(monTaskError!=null)
                        {
                            monTaskError(null);
                            break;
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                LogSystem.LogError(ex.ToString());
                // Only a node already in the active list is removed and recorded as failed.
                if (node != null && mDownloadQueue.Contains(node))
                {
                    mDownloadQueue.Remove(node);
                    node.www.Dispose();
                    mErrorNode = node;
                    if (node.vaData != null && !mDownLoadFaildDic.Contains(node.vaData))
                        mDownLoadFaildDic.Add(node.vaData);
                }
            }

            yield return null;
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        yield return null;
    }

    /// <summary>
    /// Counts ReTryDownLoad calls for this component's lifetime; Clear does not reset it.
    /// </summary>
    int RetryCount = 0;

    /// <summary>
    /// 下载失败重新下载请求
    /// </summary>
    public void ReTryDownLoad(string strRootPath,OnTaskCompleted onTaskCompleted, OnTaskProgress onTaskProgress, OnTaskError onTaskError,OnUnZipCompleted onUnZipCompleted)
    {
        // Example: the first two calls requeue failures, and the third (count 3) reports
        // completion with true instead.
        RetryCount++;
        if(RetryCount>2)
        {
            if (monTaskCompleted != null)
            {
                monTaskCompleted(true);
                monTaskCompleted = null;
                monTaskProgress = null;
            }
            return;
        }
        // Saved because Clear zeroes both and AddTaskQueue would re-sum only the failed items'
        // sizes.
        int  loadedsize = miLoadedSize;
        int totalSize = miTotalSize;
        this.Clear();

        List<VersionAssetData> mList = new List<VersionAssetData>();

        foreach (VersionAssetData data in mDownLoadFaildDic)
        {
            if (data == null) continue;
            LogSystem.LogWarning("Try to DownLoad Faild File : ", GetAssetPath(data.ID, data.Path) );
            mList.Add(data);
        }
        mDownLoadFaildDic.Clear();
        
        AddTaskQueue(mList, strRootPath, onTaskCompleted, onTaskProgress, onTaskError, onUnZipCompleted);
        miLoadedSize = loadedsize;
        this.miTotalSize = totalSize;
        // A fresh Run is started for the requeued items.
        StartCoroutine(Run());
    }

    /// <summary>
    /// Replaces the last failed node's request with a new one, puts the node back in the active
    /// list, and removes it from the failed list.
    /// </summary>
    public void RetryTask()
    {
        if (mErrorNode == null)
            return;

        DowloadNode node = mErrorNode;

        node.www.Dispose();

        node.www = new WWW(GetAssetPath(node.vaData.ID, node.vaData.Path) + "?p=" + version);
        if (!mDownloadQueue.Contains(node))
            mDownloadQueue.Add(node);
        mDownLoadFaildDic.Remove(node.vaData);

        mbPause = false;
        mbError = false;
    }

    public void OnDestroy()
    {
    }

    /// <summary>
    /// Disposes all active requests and sets mbQuit so Run leaves its loop on its next pass.
    /// </summary>
    public void StopTask()
    {
        for (int i = 0; i < mDownloadQueue.Count; i++)
        {
            DowloadNode node = mDownloadQueue[i];
            node.www.Dispose();
        }
        mErrorNode = null;
        mDownloadQueue.Clear();
        mbQuit = true;
    }

    /// <summary>
    /// Resolves the local target to an absolute path and requires it to start with the normalized
    /// bundle root. Any exception during resolution counts as invalid.
    /// </summary>
    bool IsAssetWritePathValid(VersionAssetData vData)
    {
        try
        {
            // The trailing slash stops a sibling such as "root2/x" from matching the root "root".
            string strRoot = System.IO.Path.GetFullPath(Config.GetAssetBundleRootPath() + "/").Replace("\\", "/").TrimEnd('/') + "/";
            string strTarget;
            if (vData.isZipAsset != "1")
            {
                string strDirectory, strFileName;
                GetAssetBundleAssetPath(vData.ID, vData.Path, out strDirectory, out strFileName);
                strTarget = strDirectory + strFileName;
            }
            else
            {
                strTarget = AssetFileUtils.StringBuilder(Config.GetAssetBundleRootPath(), "/", vData.ID);
            }
            string strFull = System.IO.Path.GetFullPath(strTarget).Replace("\\", "/");
            return strFull.StartsWith(strRoot, System.StringComparison.Ordinal);
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Builds the remote URL from the resource root, adding the path segment only when it is
    /// non-empty. Example: root "R", path "ui", id "a" gives "R/ui/a.unity3d".
    /// </summary>
    string GetAssetPath(string id, string path)
    {
        string strAssetPath = string.Empty;
        if (!string.IsNullOrEmpty(path))
        {
            strAssetPath = AssetFileUtils.StringBuilder(mstrResoureRootPath , "/" , path , "/" , id , ".unity3d");
            strAssetPath.ToLower();
            strAssetPath.Replace(" ", string.Empty);
        }
        else
        {
            strAssetPath = AssetFileUtils.StringBuilder(mstrResoureRootPath, "/", id, ".unity3d");
            strAssetPath.ToLower();
            strAssetPath.Replace(" ", string.Empty);
        }

        // Backslashes in the built string become forward slashes.
        strAssetPath = strAssetPath.Replace("\\", "/");
        return strAssetPath;
    }

    /// <summary>
    /// 获取AssetBundle资源路径
    /// </summary>
    void GetAssetBundleAssetPath(string id, string path, out string dicretory, out string fileName)
    {
        // Directory under the local bundle root, ending with a slash, so that directory plus file
        // name forms the full target path.
        dicretory = AssetFileUtils.StringBuilder(Config.GetAssetBundleRootPath() , "/" , path , "/");
        fileName = AssetFileUtils.StringBuilder(id , ".unity3d");
        dicretory.ToLower();
        dicretory.Replace(" ", string.Empty);

        fileName.ToLower();
        fileName.Replace(" ", string.Empty);
    }
}
