/*
 * iOS stream loader that reads the packaged files directly with File APIs, so each step finishes
 * within the frame that runs it. It reads ResVersion.xml, keeping its bytes in mResBytes, and then
 * Combine.xml, both from CombinePath. It then runs the loop the base expects: AddDownloadQueue
 * stages one entry whose on-disk MD5 differs, OnLoadFile decompresses it straight from its
 * packaged path, and CheckComplete handles retries and completion.
 */
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// @brief IOS平台流加载 
/// </summary>
public class StreamIOSLoader: StreamBaseLoader
{
	public StreamIOSLoader():base()
	{

	}

	#region 流资源
	/// <summary>
	/// 开始下载流资源表
	/// </summary>
	protected override void StartDownloadStreamRes()
	{
		string path = UtilTools.StringBuilder(CombinePath, RVL);
		// An IOException here is only logged, and the loader then neither completes nor continues.
		try 
		{
			if (File.Exists(path))
			{
				// The bytes are kept so WriteLocalRes can store them once unpacking succeeds.
				mResBytes = File.ReadAllBytes(path);
				string text = System.Text.Encoding.UTF8.GetString(mResBytes);
				EndDownloadStreamRes(text);
			}
			else
			{
				base.OnUnZipComplete(false);
				LogSystem.LogWarning("StreamIOSLoader::not found in StreamingAssets .");
			}
		}
		catch (IOException e)
		{
			LogSystem.LogError("StreamIOSLoader::DownloadFile:", e.ToString());
		}
	}
	
	/// <summary>
	/// 请求下载流资源
	/// </summary>
	protected override void StartLoadCombineRes()
	{
		string path = UtilTools.StringBuilder(CombinePath, COMBINE);
		try 
		{
			if (File.Exists(path))
			{
				string text = File.ReadAllText(path);
				System.Collections.Generic.List<CombineAsset> list = base.ParserCombineRes(text);
				StartUnZipFile(new System.Collections.Generic.Queue<CombineAsset>(list));
			}
			else
			{
				base.OnUnZipComplete(false);
				LogSystem.LogWarning("StreamIOSLoader::not found in StreamingAssets .");
			}
		}
		catch (IOException e)
		{
			LogSystem.LogError("StreamIOSLoader::DownloadFile:", e.ToString());
		}
	}
	
	protected override void StartUnZipFile(System.Collections.Generic.Queue<CombineAsset> list)
	{
		base.StartUnZipFile(list);
		StartCoroutine(RunUnZipFile(list));
	}
	
	private IEnumerator RunUnZipFile(System.Collections.Generic.Queue<CombineAsset> queue)
	{
		while (mLoadState)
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
		if (mDownloadingQueue.Count < MAXDOWNLOADER && queue.Count > 0)
		{
			data = queue.Dequeue();
			string directory = string.Empty;
			string fileName = string.Empty;
			GetAssetBundleAssetPath(data.Id, data.Path, ref directory, ref fileName);
			string filePath = UtilTools.StringBuilder(directory, fileName);
			VersionAssetData vdata = GetVersionAsset(AssetFileUtils.GetAssetName(data.Id, data.Path));
			var md5 = AssetFileUtils.GetMd5Exists(filePath);
			// An entry is staged only when the version table has no entry for it or its MD5
			// differs from the file on disk; otherwise its size counts as loaded at once.
			if (vdata == null || vdata.Md5 != md5)
			{
				string path = GetCombinePath(data.Id, data.Path);
				moduleDownloader = new StreamBaseLoader.DowloadNode();
				moduleDownloader.vaData = data;
				// Stores the packaged file path instead of a request; OnLoadFile treats a missing
				// file at that path as a failure.
				moduleDownloader.path = path;
				moduleDownloader.vaData.MD5 = vdata != null ? vdata.Md5 : string.Empty;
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
			// Because reading is synchronous, an entry either finishes in this pass or moves to
			// mErrorQueue.
			if (File.Exists(downloader.path)) 
			{
				mLoadedSize += downloader.vaData.Size;
				string directory = string.Empty;
				string fileName = string.Empty;
				if (downloader.vaData.Merge)
				{
					using (FileStream fileStream = File.OpenRead(downloader.path))
					{
						GetAssetBundleAssetPath(string.Empty, string.Empty, ref directory, ref fileName);
						// A merged archive unpacks relative to the asset bundle root, with file
						// names taken from the archive.
						DecompressFilesLZMA(AssetFileUtils.StringBuilder(Config.GetAssetBundleRootPath(), "/"), fileStream);
					}
				}
				else
				{
					GetAssetBundleAssetPath(downloader.vaData.Id, downloader.vaData.Path, ref directory, ref fileName);
					AssetFileUtils.DecompressFileLZMA(directory, fileName, downloader.path);
					if (downloader.vaData.MD5 != AssetFileUtils.GetMd5(UtilTools.StringBuilder(directory, fileName)))
					{
						LogSystem.LogError("StreamLoader::OnLoadFile GetMd5 Error : : ", downloader.path, " failed !");
					}
				}
				mDownloadingQueue.RemoveAt(i);
				// Stepping i back keeps the loop from skipping the element shifted into this slot.
				i--;
			}
			else
			{
				// Failed entries wait in mErrorQueue until CheckComplete replays them.
				mErrorQueue.Enqueue(downloader.vaData);
				mDownloadingQueue.RemoveAt(i);
				i--;
				LogSystem.LogError("StreamLoader::OnLoadFile Error : ", downloader.path);
			}
		}
		UpdateProgress(progressSize + mLoadedSize, this.mTotalSize);
	}
	#endregion
}
