/*
 * Copies asset bundles shipped in the streaming Combine folder into the asset bundle root, either
 * on first run or when the packaged version is newer. Start finds the GuideUI and calls
 * StartDownloadStreamRes, which subclasses implement to read ResVersion.xml and pass its text to
 * EndDownloadStreamRes. That method parses the packaged version table, compares it with the
 * installed ResVersion.xml, and either calls StartLoadCombineRes or finishes. Subclasses then
 * parse Combine.xml, run their per-frame loop over the shared queues and sizes, and call
 * CheckComplete, which replays failed entries for up to mMaxErrorNum rounds. OnUnZipComplete ends
 * every path by clearing state and making sure an "Updater" object with an Updater component
 * exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// @brief 流文件加载器
/// </summary>
public class StreamBaseLoader : MonoBehaviour
{
	#region 属性定义
	/// <summary>
	/// Holds one in-flight entry: the combine item, plus either a file path (used by the file-based
	/// loader) or a WWW request (used by the WWW-based loader).
	/// </summary>
	protected class DowloadNode
	{
		public CombineAsset vaData;
		public string path;
		public UnityEngine.WWW www;
		private float prevProgress;

		public DowloadNode()
		{
			
		}
		
		public int progressSize
		{
			get
			{
				// Returns only the bytes gained since the last read: progress going from 0.2 to
				// 0.5 on a 1000-byte entry yields 300, and reading again with no change yields 0.
				float progress = this.www.progress - prevProgress;
				prevProgress = this.www.progress;
				return (int)(progress * this.vaData.Size);
			}
		}
	};

	protected const int MAXDOWNLOADER = 1;
	protected const string RVL = "ResVersion.xml";
	protected const string COMBINE = "Combine.xml";
	
	/// <summary>
	/// the guide ui.欢迎界面
	/// </summary>
	protected GuideUI muiGuide;
	protected string bundleVersion = string.Empty;
	protected string bundleLanguage = string.Empty;
	protected string bundleInstallVer = string.Empty;
	
	protected string combineVersion = string.Empty;
	protected string combineLanguage = string.Empty;
	protected string combineInstallVer = string.Empty;
	
	/// <summary>
	/// 记录流文件版本
	/// </summary>
	protected Dictionary<string, VersionAssetData> ResVersions;
	
	protected List<DowloadNode> mDownloadingQueue = new List<DowloadNode>();
	protected Queue<CombineAsset> mErrorQueue = new Queue<CombineAsset>();
	private string strZipAssetVersion = string.Empty;
	/// <summary>
	/// Sizes of finished or skipped entries; mTotalSize comes from the parsed version table and is
	/// the progress denominator.
	/// </summary>
	protected long mLoadedSize;
	protected long mTotalSize;
	/// <summary>
	/// Clearing this stops the subclass coroutine loops on their next frame.
	/// </summary>
	protected bool mLoadState = true;
	protected byte[] mResBytes;
	/// <summary>
	/// Counts the retry rounds over mErrorQueue already started; OnStart resets it to zero.
	/// </summary>
	protected  long mCurErrorNum;
	protected  long mMaxErrorNum = 3;
	
	protected string CombinePath
	{
		get
		{
			// Built as suffix + stream root + "/Combine/", and RVL or COMBINE is appended for the
			// two list files.
			return UtilTools.StringBuilder(Config.GetStreamSuffix(), Config.GetStreamRootPath(), "/Combine/");
		}
	}
	#endregion	
	#region 接口定义
	/// <summary>
	/// 开始
	/// </summary>
	void Start() 
	{
		muiGuide = GameObject.FindObjectOfType<GuideUI>();
		OnStart();
	}
	
	protected virtual void OnStart()
	{
		mCurErrorNum = 0;
		StartDownloadStreamRes();
	}
	
	/// <summary>
	/// 开始下载流资源表
	/// </summary>
	protected virtual void StartDownloadStreamRes()
	{
		
	}
	
	/// <summary>
	/// 流资源表下载完成
	/// </summary>
	protected virtual void StartLoadCombineRes()
	{
		
	}
	
	protected void Destroy()
	{
		if (null != ResVersions)
		{
			ResVersions.Clear();
		}
		mDownloadingQueue.Clear();
		mErrorQueue.Clear();
		mResBytes = null;
	}
	
	#region 流资源
	/// <summary>
	/// 流资源表下载完成
	/// </summary>
	protected virtual void EndDownloadStreamRes(string text)
	{
		// The packaged table fills ResVersions, combineVersion and mTotalSize; the installed file
		// only supplies bundleVersion.
		this.ResVersions = AssetFileUtils.ParserResVersionList(text, ref combineVersion, ref strZipAssetVersion, ref combineLanguage, ref combineInstallVer, ref mTotalSize);
		//ResVersion.xml
		string path = UtilTools.StringBuilder(Config.GetAssetBundleRootPath(), "/", RVL);
		// With no installed version file nothing has been unpacked yet, so extraction always
		// starts.
		if (File.Exists(path)) 
		{
			try 
			{
				string line = FileUtils.ReadText(path);
				GetResVersionInfo(line, ref bundleVersion, ref bundleLanguage, ref bundleInstallVer);
			}
			catch(IOException e)
			{
				LogSystem.LogWarning("StreamBaseLoader::EndDownloadStreamRes : ", e.ToString());
			}
			// Extraction runs only when the packaged version is strictly newer; if reading failed,
			// bundleVersion stays empty and CompareVersion returns true whenever combineVersion is
			// set.
			if (CompareVersion(bundleVersion, combineVersion))
			{
				StartLoadCombineRes();
			}
			else
			{
				this.OnUnZipComplete(false);
			}
		}
		else
		{
			StartLoadCombineRes();
		}
	}
	
	protected virtual void StartUnZipFile(Queue<CombineAsset> list)
	{
		this.muiGuide.SetUnZipStream();
	}
	
	protected virtual void CheckComplete(Queue<CombineAsset> queue)
	{
		// Completion is decided only when nothing is pending or active.
		if (queue.Count == 0 && mDownloadingQueue.Count == 0)
		{
			if (mErrorQueue.Count > 0)
			{
				// Example: with mMaxErrorNum 3, up to three replays run; after that the loop stops
				// and a failure box appears, and its confirm action completes anyway and writes
				// the version file.
				if (this.mCurErrorNum < this.mMaxErrorNum)
				{
					this.mCurErrorNum++;
					StartUnZipFile(mErrorQueue);
				}
				else
				{
					this.mLoadState = false;
					this.muiGuide.OnCompleted(0);
					this.muiGuide.ShowMBox(1, Config.GetUdpateLangage("UnZipFileFailed"),delegate {
						this.OnUnZipComplete(true);
					}, delegate
						                       {
						
					}
						);
				}
			}
			else
			{
				this.OnUnZipComplete(true);
			}
		}
	}
	
	protected virtual void OnUnZipComplete(bool write)
	{
		this.muiGuide.OnCompleted(0);
		// Only a successful finish writes the packaged ResVersion.xml locally, so the next start's
		// version comparison skips extraction.
		if (write)
		{
			WriteLocalRes(mResBytes);
		}
		mLoadState = false;
		Destroy();
		// An existing "Updater" object is reused and the component is added only when it is
		// missing, so finishing again creates no duplicate.
		GameObject go = GameObject.Find("Updater");   
		if (go == null)   
		{     
			go = new GameObject("Updater");   
		}
		Updater updater = go.GetComponent<Updater>();
		if (updater == null) 
		{
			go.AddComponent<Updater>();
		}
	}
	
	protected void UpdateProgress(long cur, long total)
	{
		this.muiGuide.ShowUnZipProgress(cur, total);
	}
	
	protected void WriteLocalRes(byte[] bytes)
	{
		try 
		{
			// Null or empty bytes write nothing, which leaves any installed version file in place.
			if (bytes != null && bytes.Length > 0)
			{
				string directory = Config.GetAssetBundleRootPath();
				if (!Directory.Exists(directory)) 
				{
					Directory.CreateDirectory(directory);
				}
				string filePath = UtilTools.StringBuilder(directory, "/", RVL);
				if (File.Exists(filePath)) 
				{
					File.Delete(filePath);
				}
				File.WriteAllBytes(filePath, bytes);
			}
		}
		catch(IOException e)
		{
			LogSystem.LogError("StreamLoader::DownloadFile:", e.ToString());
		}
	}
	
	protected void GetAssetBundleAssetPath(string id, string path, ref string dicretory, ref string fileName)
	{
		// For example, id "ui" and path "bundles" give "<root>/bundles/" and "ui.unity3d".
		dicretory = AssetFileUtils.StringBuilder(Config.GetAssetBundleRootPath(), "/", path, "/");
		fileName = AssetFileUtils.StringBuilder(id, ".unity3d");
		dicretory.ToLower();
		dicretory.Replace(" ", string.Empty);
		fileName.ToLower();
		fileName.Replace(" ", string.Empty);
	}
	
	protected string GetCombinePath(string id, string path)
	{
		string combinePath = AssetFileUtils.StringBuilder(CombinePath, path, "/", id, ".unity3d");
		combinePath.ToLower();
		combinePath.Replace(" ", string.Empty);
		return combinePath;
	}
	
	protected void GetResVersionInfo(string xmlString, ref string version, ref string language, ref string installVer)
	{
		// An empty string is only logged; parsing still runs, and a null root returns early.
		if (string.IsNullOrEmpty(xmlString))
		{
			LogSystem.LogWarning("ParserResVersionList error");
		}
		
		XMLParser parser = new XMLParser();
		XMLNode rootNode = parser.Parse(xmlString);
		if (null == rootNode)
		{
			LogSystem.LogWarning("ParserResVersionList Parser Content error");
			return;
		}	
		// Reads the attributes of the first VersionAssets node; when that node is missing, the ref
		// arguments keep their previous values.
		XMLNode childNode = rootNode.GetNode("VersionAssets>0");
		if (null != childNode)
		{
			version = childNode.GetValue("@Version"); 
			installVer = childNode.GetValue("@InstallVersion");
			language = childNode.GetValue("@Language");
		}
	}
	
	protected System.Collections.Generic.List<CombineAsset> ParserCombineRes(string xmlString)
	{
		System.Collections.Generic.List<CombineAsset> list = new System.Collections.Generic.List<CombineAsset>();
		if (string.IsNullOrEmpty(xmlString))
		{
			LogSystem.LogWarning("ParserCombineRes error");
			return list;
		}
		
		XMLParser parser = new XMLParser();
		XMLNode rootNode = parser.Parse(xmlString);
		if (null == rootNode)
		{
			LogSystem.LogWarning("ParserCombineRes Parser Content error");
			return list;
		}	
		XMLNodeList vas = rootNode.GetNodeList("Combine>0>Item");
		if (null != vas)
		{
			for (int i = 0; i < vas.Count; i++)
			{
				XMLNode xn = vas[i] as XMLNode;
				CombineAsset res = new CombineAsset(); 
				res.Id = xn.GetValue("@ID");
				// Missing Merge or Size attributes default to false and 0.
				res.Merge = AssetFileUtils.BoolParse(xn.GetValue("@Merge"), false);
				res.Path = xn.GetValue("@Path");
				res.Size = AssetFileUtils.IntParse( xn.GetValue("@Size"), 0);
				if (!list.Contains(res))
				{
					list.Add(res);
				}
			}
		}
		return list;
	}
	
	public VersionAssetData GetVersionAsset(string path)
	{
		VersionAssetData asset = null;
		// ResVersions must already be filled by EndDownloadStreamRes; a missing key returns null.
		if (ResVersions.TryGetValue(path, out asset))
		{
			return asset;
		}
		return null;
	}
	
	protected bool CompareVersion(string bundleVersion, string streamVersion)
	{
		if (string.IsNullOrEmpty(streamVersion))
		{
			return false;
		}
		if (string.IsNullOrEmpty(bundleVersion))
		{
			return true;
		}
		// Parts compare numerically, so "1.0.2" against "1.0.10" gives 2 < 10 and returns true; a
		// string that is not a version makes System.Version throw.
		System.Version bVer = new System.Version(bundleVersion);
		System.Version sVer = new System.Version(streamVersion);
		return bVer < sVer;
	}
	
	protected void DecompressFilesLZMA(string directory, System.IO.Stream input)
	{
		try
		{
			using (BinaryReader reader = new BinaryReader(input))
			{
				// Each record is a length-prefixed name, a 32-bit byte count and that many
				// compressed bytes, repeated until the stream ends.
				while (reader.BaseStream.Position < reader.BaseStream.Length)
				{
					int count;
					string filename = reader.ReadString();
					count = reader.ReadInt32();
					byte[] byteData = reader.ReadBytes(count);
					using (MemoryStream stream = new MemoryStream(byteData))
					{
						AssetFileUtils.CreateDirectory(directory + filename);
						// CreateNew throws an IOException when the file already exists; the catch
						// logs it, and no further records are processed.
						using (FileStream fileStream = new FileStream(directory + filename, FileMode.CreateNew))
						{
                            StreamZip.Unzip(stream, fileStream);
							fileStream.Flush();
							fileStream.Close();

							// The file name minus its last extension is the version table key used
							// to check the unpacked file's MD5.
							VersionAssetData asset = GetVersionAsset(filename.Remove(filename.LastIndexOf(".")));
							if (asset == null || asset.Md5 != AssetFileUtils.GetMd5(directory + filename))
							{
								LogSystem.LogError("StreamLoader::DecompressFilesLZMA Error : : ", filename, " failed !");
							}
						}
					}
				}
			}
			input.Dispose();
			input.Close();
		}
		catch(IOException e)
		{
			LogSystem.LogError("DecompressFilesLZMA : ", e.ToString());
		}
	}
	
	protected void DecompressFilesLZMA(string directory, byte[] bytes)
	{
		using (MemoryStream inStream = new MemoryStream(bytes))
		{
			DecompressFilesLZMA(directory, inStream);
		}
	}
	#endregion
	#endregion
}
