/*
 * Android stream loader that reads the packaged Combine files through WWW coroutines, first
 * ResVersion.xml and then Combine.xml, both under CombinePath. It then drives the base class's
 * unpack loop one frame at a time. Each frame, AddDownloadQueue stages at most MAXDOWNLOADER
 * entries, OnLoadFile decompresses finished requests into the asset bundle root, and CheckComplete
 * decides on retries or completion. Progress adds the sizes of finished entries to the partial
 * progress of active requests.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// @brief 安卓平台流加载 
/// </summary>
public class StreamAndroidLoader: StreamBaseLoader
{
	public StreamAndroidLoader(): base()
	{

	}

	#region 流资源
	/// <summary>
	/// 开始下载流资源表
	/// </summary>
	protected override void StartDownloadStreamRes()
	{
		StartCoroutine(DownloadStreamRes());
	}
	
	private IEnumerator DownloadStreamRes()
	{
		// The raw bytes are kept in mResBytes, so OnUnZipComplete(true) can later write them as
		// the local version file.
		string strFileName = UtilTools.StringBuilder(CombinePath, RVL);
		WWW www = new WWW(strFileName);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			string version = string.Empty;
			string language = string.Empty;
			string installVer = string.Empty;
			mResBytes = www.bytes;
			EndDownloadStreamRes(www.text);
		}
		else 
		{
			// A missing version list ends the process without writing anything locally.
			OnUnZipComplete(false);
			LogSystem.LogWarning("StreamAndroidLoader::not found in StreamingAssets/Combine/Combine.xml");
		}
	}
	
	/// <summary>
	/// 请求下载流资源
	/// </summary>
	protected override void StartLoadCombineRes()
	{
		StartCoroutine(LoadCombineRes());
	}
	
	private IEnumerator LoadCombineRes()
	{
		string strFileName = UtilTools.StringBuilder(CombinePath, COMBINE);
		WWW www = new WWW(strFileName);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			System.Collections.Generic.List<CombineAsset> list = ParserCombineRes(www.text);
			StartUnZipFile(new System.Collections.Generic.Queue<CombineAsset>(list));
		}
		else 
		{
			OnUnZipComplete(false);
			LogSystem.LogWarning("StreamAndroidLoader::not found in StreamingAssets/Combine/ResVersion.xml");
		}
	}
	
	protected override void StartUnZipFile(System.Collections.Generic.Queue<CombineAsset> list)
	{
		base.StartUnZipFile(list);
		StartCoroutine(RunUnZipFile(list));
	}
	
	protected override void OnUnZipComplete(bool write)
	{
		base.OnUnZipComplete(write);
	}
	
	private IEnumerator RunUnZipFile(System.Collections.Generic.Queue<CombineAsset> queue)
	{
		// The loop ends when mLoadState is cleared, either by OnUnZipComplete or by CheckComplete
		// after too many error rounds; an exception in one frame is logged and the next frame runs
		// again.
		while (this.mLoadState)
		{
			try 
			{
				AddDownloadQueue(queue);
				OnLoadFile();
				CheckComplete(queue);
			}
			catch(System.Exception e)
			{
				LogSystem.LogError("StreamLoader::RunUnZipFile ", e.ToString());
			}
			yield return null;
		}
	}
	
	protected void AddDownloadQueue(System.Collections.Generic.Queue<CombineAsset> queue)
	{
		CombineAsset data = null;
		StreamBaseLoader.DowloadNode moduleDownloader = null;
		// With MAXDOWNLOADER at 1, an entry is staged only when no request is active.
		if (mDownloadingQueue.Count < MAXDOWNLOADER && queue.Count > 0)
		{
			data = queue.Dequeue();
			string directory = string.Empty;
			string fileName = string.Empty;
			GetAssetBundleAssetPath(data.Id, data.Path, ref directory, ref fileName);
			string filePath = UtilTools.StringBuilder(directory, fileName);
			VersionAssetData vdata = GetVersionAsset(AssetFileUtils.GetAssetName(data.Id, data.Path));
			var md5 = AssetFileUtils.GetMd5Exists(filePath);
			// An entry is skipped when the file already on disk has the MD5 listed in the version
			// table, and its size still counts as loaded so progress can reach the total; an entry
			// missing from the table is always extracted, with an empty expected MD5.
			if (vdata == null || vdata.Md5 != md5)
			{
				moduleDownloader = new StreamBaseLoader.DowloadNode();
				moduleDownloader.vaData = data;
				moduleDownloader.vaData.MD5 = vdata != null ? vdata.Md5 : string.Empty;
				string path = GetCombinePath(data.Id, data.Path);
				moduleDownloader.www = new WWW(path);
				mDownloadingQueue.Add(moduleDownloader);
			}
			else
			{
				mLoadedSize += data.Size;
			}
		}
	}
	
	private void OnLoadFile()
	{
		StreamBaseLoader.DowloadNode downloader = null;
		int progressSize = 0;
		for (int i = 0; i < mDownloadingQueue.Count; i++)
		{
			downloader = mDownloadingQueue[i];
			// progressSize adds only the progress made since the previous frame, scaled by the
			// entry size.
			if (!downloader.www.isDone)
			{
				progressSize += downloader.progressSize;
				continue;
			}
			if (string.IsNullOrEmpty(downloader.www.error))
			{
				mLoadedSize += downloader.vaData.Size;
				string directory = Config.GetAssetBundleRootPath() + "/";
				string fileName = string.Empty;
				if (downloader.vaData.Merge)
				{
					// A merged entry packs several files, and their names are taken relative to
					// the asset bundle root.
					DecompressFilesLZMA(directory, downloader.www.bytes);
				}
				else
				{
					GetAssetBundleAssetPath(downloader.vaData.Id, downloader.vaData.Path, ref directory, ref fileName);
					AssetFileUtils.DecompressFileLZMA(directory, fileName, downloader.www.bytes);

					if (downloader.vaData.MD5 != AssetFileUtils.GetMd5(UtilTools.StringBuilder(directory, fileName)))
					{
						LogSystem.LogError("StreamLoader::OnLoadFile GetMd5 Error : : ", downloader.www.url, " failed !");
					}
				}
				// Removing while iterating forward needs the i-- so the element shifted into slot
				// i is not skipped.
				mDownloadingQueue.RemoveAt(i);
				downloader.www.Dispose();
				i--;
			}
			else
			{
				// Failed entries go to mErrorQueue, which CheckComplete replays once the pending
				// and active queues are empty.
				mErrorQueue.Enqueue(downloader.vaData);
				mDownloadingQueue.RemoveAt(i);
				i--;
				LogSystem.LogError("StreamLoader::OnLoadFile Error : ", downloader.www.url);
				downloader.www.Dispose();
			}
		}
		UpdateProgress(progressSize + mLoadedSize, this.mTotalSize);
	}
   #endregion
}
