/*
 * Downloads bundles through Unity's WWW with at most five transfers in flight. LoadAsset turns a
 * name into a file URL and queues a task: either the persistent asset root with the pre-suffix, or
 * the streaming-assets root with the stream suffix. A request for a URL already waiting has its
 * callback merged into that task. Each Update polls running transfers, invokes finished or failed
 * ones with (www, url) and returns their slot, then starts at most one queued task. Awake must run
 * before any load, since it sets the static roots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class BundleLoader : MonoBehaviour
{ 
	public delegate void LoadCallback(params object[] param);

	public class TaskInfo
	{
		public string mstrBundle;
		/// <summary>
		/// The setter is public but reading is private, so the stored delegate can only be fired
		/// through Invoke.
		/// </summary>
		public LoadCallback mCall { private get; set; }

		public void Clear()
		{
			mCall = null;
			mstrBundle = string.Empty;
		}

		public void Combine(TaskInfo task)
		{
			mCall += task.mCall;
		}

		public void Invoke(params object[] param)
		{
			if (mCall!=null)
			{
				mCall(param);
			}
			// Clearing after the call makes each task fire its callbacks at most once.
			mCall = null;
		}

		/// <summary>
		/// Tasks are equal when their URLs match; Queue.Contains in AddQueue relies on this.
		/// </summary>
		public override bool Equals(object obj)
		{
			var task = obj as TaskInfo;
			if (mstrBundle == task.mstrBundle)
				return true;
			else return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
	const int miMaxLoader = 5;

	public class WWWInfo
	{
		public WWW www;
		public TaskInfo mTaskinfo;
	}
	private string mstrPreSuffix = "File://";
	private string mstrStreamSuffix = "File://";

	private Queue<TaskInfo> mWWWLoadingList = new Queue<TaskInfo>();
	private Queue<WWWInfo> mwwwFreeQueue = new Queue<WWWInfo>();
	private List<WWWInfo> mwwwWorkList = new List<WWWInfo>();


	static string mLocalRootPath = string.Empty;
	static string mStreamingAssetPath = string.Empty;

    /// <summary>
    /// Returns a ready-to-load URL: the persistent file with the pre-suffix if it exists, else the
    /// streaming path with the stream suffix if listed there, else an empty string. E.g. prefix
    /// "ui/" and name "bag" check root + "ui/bag.unity3d".
    /// </summary>
    public static string GetResPath(string strFileName, string strPrefix)
    {
        string strRemote = UtilTools.StringBuilder(strPrefix, strFileName);
        string strLocalAssetPath = UtilTools.StringBuilder(mLocalRootPath, strRemote, ".unity3d");
        if (!File.Exists(strLocalAssetPath))
        {
            strLocalAssetPath = UtilTools.StringBuilder(Config.GetStreamSuffix(), mStreamingAssetPath, strRemote, ".unity3d");
            if (BundleManager.IsFileInStreamAssets(strRemote))
            {
                return strLocalAssetPath;
            }
            strLocalAssetPath = string.Empty;
        }
        else
        {
            strLocalAssetPath = UtilTools.StringBuilder(Config.GetPreSuffix(), strLocalAssetPath);
        }
        return strLocalAssetPath;
    }

	void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
		Instance.Set<BundleLoader>(this, true);
		mstrPreSuffix = Config.GetPreSuffix();
		mstrStreamSuffix = Config.GetStreamSuffix();
        mLocalRootPath = Config.GetAssetBundleRootPath() + "/";//有/的这么短，让你注意下read
        mStreamingAssetPath = Config.GetStreamRootPath() + "/";
	}

	void Start()
	{
		// Fills the pool of five reusable slots; queued tasks cannot start until it holds one.
		for (int i = 0; i < miMaxLoader; i++)
		{
			WWWInfo info = new WWWInfo();
			mwwwFreeQueue.Enqueue(info);
		}
	}

	void Update()
	{
		for (int i = 0; i < mwwwWorkList.Count; i++)
		{
			WWWInfo info = mwwwWorkList[i];
			if (info.www.isDone)
			{
				if (!string.IsNullOrEmpty(info.www.error))
				{
					LogSystem.LogWarning("Bundle[", info.mTaskinfo.mstrBundle, "]error!");
					info.mTaskinfo.Invoke(info.www, info.mTaskinfo.mstrBundle);
					// Only failed transfers are disposed here; on success the WWW is left to the
					// callback, which reads its bundle.
					info.www.Dispose();
				}
				else
				{
					info.mTaskinfo.Invoke(info.www, info.mTaskinfo.mstrBundle);
				}
				mwwwWorkList.Remove(info);
				mwwwFreeQueue.Enqueue(info);
				// Step back because Remove shifted the next entry into this index.
				i--;
			}
			else if (!string.IsNullOrEmpty(info.www.error))
			{
				LogSystem.LogWarning("Bundle[", info.mTaskinfo.mstrBundle, "]failed!");
				info.mTaskinfo.Invoke(info.www, info.mTaskinfo.mstrBundle);
				info.www.Dispose();
				mwwwWorkList.Remove(info);
				mwwwFreeQueue.Enqueue(info);
				i--;
			}
		}

		// At most one new transfer starts per frame, and only while a slot is free.
		if (mWWWLoadingList.Count > 0 && mwwwFreeQueue.Count > 0)
		{
			TaskInfo task = mWWWLoadingList.Dequeue();

			WWWInfo info = mwwwFreeQueue.Dequeue();
			info.mTaskinfo = task;
			if (Config.GetUseCacheWWW())
			{
				info.www = WWW.LoadFromCacheOrDownload(task.mstrBundle, Config.iCacheVersion);
			}
			else
			{
				info.www = new WWW(task.mstrBundle);
			}
			mwwwWorkList.Add(info);
		}
	}

	public void LoadAsset(string strBundle, LoadCallback callback)
	{
		string strLocalAssetPath = UtilTools.StringBuilder(mLocalRootPath, strBundle, ".unity3d");
		if (!File.Exists(strLocalAssetPath))
		{
			if (!BundleManager.IsFileInStreamAssets(strBundle))
			{
				if (callback!=null)
				{
					callback(null, strLocalAssetPath);
				}
				return;
			}

			strLocalAssetPath = UtilTools.StringBuilder(mStreamingAssetPath, strBundle, ".unity3d");
			TaskInfo task = new TaskInfo();
			task.mstrBundle = UtilTools.StringBuilder(mstrStreamSuffix,strLocalAssetPath);
			task.mCall = callback;
			AddQueue(task);
		}
		else
		{
			TaskInfo task = new TaskInfo();
			task.mstrBundle = UtilTools.StringBuilder(mstrPreSuffix, strLocalAssetPath);
			task.mCall = callback;
			AddQueue(task);
		}
	}

	/// <summary>
	/// Duplicates are detected only while the matching task still waits; once it has started, the
	/// same URL is queued again as a separate download.
	/// </summary>
	void AddQueue(TaskInfo tInfo)
	{
		if (!mWWWLoadingList.Contains(tInfo))
		{
			mWWWLoadingList.Enqueue(tInfo);
		}
		else
		{
			foreach(var item in mWWWLoadingList)
			{
				if(item.Equals(tInfo))
				{
					item.Combine(tInfo);
					return;
				}
			}
		}
	}
}
