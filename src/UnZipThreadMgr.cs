/*
 * Runs unzip jobs on two background threads that share one task queue. AddUnZipTask fills a
 * UnZipData, reusing one from a recycle cache when it can, queues it, and starts the workers on
 * first use. Each worker polls the queue, unzips through StreamZip.MultiAssetsUnzip, calls the
 * completion callback with the job's ID on its own thread, and returns the object to the cache.
 * StopUnZipTask makes the workers exit at their next check; Clear also empties both queues and
 * drops the callback. A separate one-shot thread deletes the files listed in a version dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class UnZipThreadMgr
{
    /// <param name="strID">UNZIP线程读到的ID</param>
    /// <param name="strDir">UNZIP的文件夹根目录</param>
    /// <param name="path">UNZIP文件的路径</param>
    public static void AddUnZipTask(string strID, string strDir, string path)
    {
        UnZipData cData = null;
        // The cache lock and the task-queue lock are taken one after the other, never nested.
        lock (m_QCache)
        {
            if (m_QCache.Count > 0)
            {
                cData = m_QCache.Dequeue();
            }
        }

        lock (m_QUnZipTask)
        {
            if (cData == null)
            {
                cData = new UnZipData();
            }

            cData.strID = strID;
            cData.strDir = strDir;
            cData.strFilePath = path;

            m_QUnZipTask.Enqueue(cData);
        }

        // After StopUnZipTask alone, s_Initialize stays true, so new tasks are queued but the
        // workers are not restarted until Clear resets the flag.
        if (!s_Initialize)
        {
            Initialize();
        }
    }

    public class UnZipData
    {
        public string strID = string.Empty;
        public string strDir = string.Empty;
        public string strFilePath = string.Empty;
    }

    public static UnZipData PopUnZipTask()
    {
        lock (m_QUnZipTask)
        {
            if (m_QUnZipTask.Count > 0)
            {
                return m_QUnZipTask.Dequeue();
            }
        }
        return null;
    }

    public static void FinishUnZipTask(UnZipData _data)
    {
        lock (m_QCache)
        {
            m_QCache.Enqueue(_data);
        }
    }

    public static void ThreadUnZip()
    {
        // Nothing waits between polls: with an empty queue the loop goes straight back to the
        // running check.
        while (true)
        {
            lock (OBJ_VAL_LOCK)
            {
                if (!s_Running)
                {
                    s_Worker1Alive = false;
                    break;
                }
            }

            UnZipData cData = PopUnZipTask();
            if (cData != null)
            {
                StreamZip.MultiAssetsUnzip(cData.strFilePath, cData.strDir );
                // The callback runs on this worker thread, not Unity's main thread. Jobs from the
                // two workers can finish in any order.
                if (m_pfOnUnZipComplete != null)
                {
                    m_pfOnUnZipComplete(cData.strID);
                }
                // The object goes back to the cache for reuse, and its fields are overwritten by
                // the next AddUnZipTask.
                FinishUnZipTask(cData);
            }
        }
    }

    /// <summary>
    /// 删除文件Zip，并不删除文件夹
    /// </summary>
    /// <param name="dic"></param>
    public static void PushDeleteFileTask(Dictionary<string, VersionAssetData> dic)
    {
        // Each call starts a new thread. The dictionary is kept in a static field and locked for
        // the whole deletion, so other code that locks it waits until deletion finishes.
        m_DicLoadedZipAssets = dic;
        Thread t = new Thread(ThreadDeleteFile);
        t.Start();
    }

    static void ThreadDeleteFile()
    {
        lock (m_DicLoadedZipAssets)
        {
            List<VersionAssetData> lsData = new List<VersionAssetData>(m_DicLoadedZipAssets.Values);

            for (int i = 0; i < lsData.Count; i++)
            {
                VersionAssetData cData = lsData[i];
                // Each file path is built from the asset bundle root, the entry's Path and its ID.
                string path = AssetFileUtils.StringBuilder(Config.GetAssetBundleRootPath(), "/" + cData.Path, "/" + cData.ID);
                StreamZip.DeleteFile(path);
            }
        }
    }

    /// <summary>
    /// Same loop as ThreadUnZip, except that on exit it clears s_Worker2Alive. The separate flags
    /// let Initialize start only the worker that has exited.
    /// </summary>
    public static void ThreadUnZip2()
    {
        while (true)
        {
            lock (OBJ_VAL_LOCK)
            {
                if (!s_Running)
                {
                    s_Worker2Alive = false;
                    break;
                }
            }

            UnZipData cData = PopUnZipTask();
            if (cData != null)
            {
                StreamZip.MultiAssetsUnzip(cData.strFilePath, cData.strDir);
                if (m_pfOnUnZipComplete != null)
                {
                    m_pfOnUnZipComplete(cData.strID);
                }
                FinishUnZipTask(cData);
            }
        }
    }

    public delegate void OnUnZipComplete(string strID);

    public static void SetUnZipCallback(OnUnZipComplete callback)
    {
        m_pfOnUnZipComplete = callback;
    }

    static void Initialize()
    {
        // A worker that has not yet seen a stop keeps running once s_Running is set back to true,
        // because its alive flag is still set and no second copy is started.
        lock (OBJ_VAL_LOCK)
        {
            s_Initialize = true;
            s_Running = true;
            if (!s_Worker1Alive)
            {
                s_Worker1Alive = true;
                Thread t = new Thread(ThreadUnZip);
                t.Start();
            }

            if (!s_Worker2Alive)
            {
                s_Worker2Alive = true;
                Thread t2 = new Thread(ThreadUnZip2);
                t2.Start();
            }
        }
    }

    public static void StopUnZipTask()
    {
        lock (OBJ_VAL_LOCK)
        {
            s_Running = false;
        }
    }

    public static void Clear()
    {
        StopUnZipTask();
        lock (m_QCache)
        {
            m_QCache.Clear();
        }
        lock (m_QUnZipTask)
        {
            m_QUnZipTask.Clear();
        }

        // Clearing s_Initialize lets the next AddUnZipTask start the workers again. A job still in
        // progress may find the callback already null and skip it.
        s_Initialize = false;
        m_pfOnUnZipComplete = null;
    }
    public static object OBJ_IO_LOCK = new object();

    static object OBJ_VAL_LOCK = new object();

    /// <summary>
    /// s_Running and both worker alive flags are read and written only while OBJ_VAL_LOCK is held.
    /// </summary>
    static bool s_Running = false;

    static bool s_Worker1Alive = false;

    static bool s_Worker2Alive = false;

    static OnUnZipComplete m_pfOnUnZipComplete;

    static bool s_Initialize = false;

    static Queue<UnZipData> m_QUnZipTask = new Queue<UnZipData>();

    /// <summary>
    /// Holds recycled UnZipData objects; it grows by one for every finished job that has not yet
    /// been reused.
    /// </summary>
    static Queue<UnZipData> m_QCache = new Queue<UnZipData>();

    static Dictionary<string, VersionAssetData> m_DicLoadedZipAssets = null;
}
