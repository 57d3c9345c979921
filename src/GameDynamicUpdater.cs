/*
 * Checks and downloads game resources. It reads a version list from the persistent data folder,
 * keeps entries whose LimitVer is within a limit and whose path stays under the root, then drops
 * those whose cached file already matches its MD5. Control moves through loader callbacks in
 * order: RunUpdater loads the list, OnUpdateDestLoaded filters it, RunUpdaterResource loads a
 * remote config, and OnConfigFileLoaded hands the remaining entries to the downloader. Each error
 * or finish path ends in UpdateOver with a QuitCode. RunUpdater relies on Start having already set
 * mGameLoader.
 */
using UnityEngine; 
using System; 
using System.Collections; 
using System.Collections.Generic; 
using System.Security.Cryptography;
using System.IO  ; 

public class GameDynamicUpdater : MonoBehaviour { 


	/// <summary>
	/// Reasons passed to UpdateOver; QC_NONE is used both when nothing needs downloading and when a
	/// download completes.
	/// </summary>
	private enum QuitCode { 
		QC_NONE,
		QC_NORVL,
		QC_RVLLOADERR ,
		QC_CONFIGLOADERR,
		QC_CONFIGINFOERR,
		QC_DOWNFILEERR,
	}; 
   
	/// <summary>
	/// Name of the version list file, looked up under the asset bundle root path.
	/// </summary>
	public const string RVL = "ResVersion.xml";
	//资源加载器
	private GameLoader mGameLoader = null;
	//下载队列
	private List<VersionAssetData> mUpdateResList  =null; 
	//下载器。
	private GameDownLoader mdownloader = null;
	private int miHaveDownSize = 0 ;
	/// <summary>
	/// Upper bound set by RunUpdater; an entry qualifies only when its LimitVer is less than or
	/// equal to this.
	/// </summary>
	private int miDownVer = 0 ;
	 
	public string mstrSourceVersion = string.Empty;
	public Dictionary<string , VersionAssetData> mSourceVersions = new Dictionary<string,VersionAssetData>() ;  
	 
	public string mstrDestInstallVersion = string.Empty;
	public string mstrDestVersion = string.Empty;
	public Dictionary<string , VersionAssetData> mDestVersions = new Dictionary<string,VersionAssetData>();     

	 
	    
	private string mstrLocalVersion = string.Empty;

	
	/// <summary>
	/// The region runs on every platform, so the jar prefix and the "!/assets" stream path replace
	/// the earlier values before they reach Config.
	/// </summary>
	void SetRootPath() {
		//目标映射相对路径。
		string PersonalRootPath;
		string StreamRootPath;
		string PrefixPath = "File://";
		string StreamSuffix = "File://";
		PersonalRootPath = Application.persistentDataPath;
		StreamRootPath = Application.dataPath + "/StreamingAssets";
		#region Android平台路径处理
		StreamSuffix = "jar:File://";
		StreamRootPath = Application.dataPath + "!/assets";
		PersonalRootPath = Application.persistentDataPath;
		#endregion
		 
		 
		Config.SetStreamSuffix(StreamSuffix);
		Config.SetAssetBundleRootPath(PersonalRootPath);
		Config.SetStreamRootPath(StreamRootPath);  
		 
		Asset.prefix = PrefixPath;   
		Asset.rootPath = PersonalRootPath; 
		Asset.suffix = ".unity3d"; 
	}
	string GetLocalVersion() {
		return mstrLocalVersion ;
	}

	/// <summary>
	/// If the text asset is missing or empty, mstrLocalVersion keeps its previous value; the asset
	/// is unloaded once its text is copied.
	/// </summary>
	private void SetLocalVersion(){
		//读取本地
		TextAsset res = Resources.Load("Resources/Local/Config/Version") as TextAsset;
		if (res != null) { 
			if (!string.IsNullOrEmpty(res.text)) {
				mstrLocalVersion = res.text; 
			}
			Resources.UnloadAsset(res);
		}
	}
	
	//----------------验证本地版本与远程版本是否相同，相同则无需更新
	private bool IsVerifyVersion(string strRemoteVersion) {
		// An empty version on either side counts as a mismatch, so an unknown local version never
		// skips an update; local "1.2" and remote "1.2" give true.
		if (string.IsNullOrEmpty(mstrLocalVersion)) {
			return false;
		} 
		if (string.IsNullOrEmpty(strRemoteVersion)) {
			return false;
		}  
		if (strRemoteVersion.Equals(mstrLocalVersion)) {
			return true;
		} 
		return false ;
	}   
 
	// Use this for initialization
	void Start () {
		//设置根目录 
		SetRootPath();
		//读取本地配置中的版本
		SetLocalVersion();
        
		//加载器。
		mGameLoader = gameObject.GetComponent<GameLoader>();
		// Reuses a GameLoader already on the object instead of adding a second one.
		if (mGameLoader == null) {
			mGameLoader = gameObject.AddComponent <GameLoader>();
		}       
 	}
    
   
	//开始执行版本控制。
	void RunUpdater(int iLimitVer) {
		miDownVer = iLimitVer;
		string strPath = Config.GetAssetBundleRootPath() + "/" + RVL;
		// File.Exists checks the plain path, but the loader is given it with Config.GetPreSuffix()
		// prepended; without the file the run ends with QC_NORVL.
		if (File.Exists(strPath)) { 
			string strPath1 = Config.GetPreSuffix() + strPath;
			mGameLoader.AddLoadTask(strPath1, OnUpdateDestLoaded, OnUpdateDestError); 
		} else {
			UpdateOver(QuitCode.QC_NORVL);
		}  
	}       

	//更新结束
	void UpdateOver(QuitCode eErrorCode) { 
	}
    
	void OnUpdateDestError(WWW www) { 
		UpdateOver(QuitCode.QC_RVLLOADERR);
	}

	void OnUpdateDestLoaded(WWW www) { 
		if (string.IsNullOrEmpty(www.text)) {
			UpdateOver(QuitCode.QC_RVLLOADERR);
			return;
		}
		// The ref arguments receive the list's Version and InstallVersion attributes when present.
		mDestVersions.Clear();
		//转换本地资源 
		mDestVersions = ParserResVersionList(www.text, ref mstrDestVersion, ref mstrDestInstallVersion);
		mUpdateResList = new List<VersionAssetData>();
		string strStreamRootPath = Config.GetAssetBundleRootPath();
		//查询比钮。
		foreach (string ID in mDestVersions.Keys) {
			VersionAssetData destVData = mDestVersions[ID];
			// Entries with a LimitVer above miDownVer, or whose Path and ID resolve outside the
			// root (such as Path "../x"), are left out of the queue.
			if (destVData.LimitVer <= miDownVer && IsInsideRoot(strStreamRootPath, strStreamRootPath + "/" + destVData.Path + "/" + destVData.ID)) {
				mUpdateResList.Add(destVData);
			}
		}

		//查询本地缓存区
		foreach (VersionAssetData info in mUpdateResList.ToArray()) {
			string path = strStreamRootPath + "/" + info.Path + "/" + info.ID;
			if (File.Exists(path)) {
				FileStream stream = new FileStream(path, FileMode.Open);
				if (stream != null) {
					byte[] byte_Length = new byte[stream.Length];
					// A short read leaves the entry queued.
					if (byte_Length.Length == stream.Read(byte_Length, 0, byte_Length.Length)) {
						string strMd5 = GetMd5(byte_Length);
						if (info.Md5 == strMd5) {
							miHaveDownSize += info.Size;
							mUpdateResList.Remove(info);
						}
					} 
					stream.Close();
				}
			}
		}

		// When every candidate is already cached, no config is fetched.
		if (mUpdateResList.Count == 0) {
			UpdateOver(QuitCode.QC_NONE);
			return;
		}
		RunUpdaterResource();
	}
	void RunUpdaterResource() {
		//强制更新的准则
		Config.GameAddress address = Config.GetUpdaterAddress();
		string configPath = string.Empty;
		// With no updater address, the path is only the relative "/Config/Config_Android.xml".
		if (address != null) {
			configPath = address.strDomainAddress;
		}
		configPath += "/Config/Config_Android.xml"; 
		mGameLoader.AddLoadTask (configPath, OnConfigFileLoaded, OnConfigFileError); 
	}

	void OnConfigFileError(WWW www) { 
		UpdateOver(QuitCode.QC_CONFIGLOADERR);
	}

	void OnConfigFileLoaded(WWW www) {
		if (string.IsNullOrEmpty(www.text)) {
			UpdateOver(QuitCode.QC_CONFIGINFOERR);
			return;
		}
		//更新配置文件。
		Config.SetUpdateGuideInfo (www.text);
		// Convert.ToBoolean gives false for null and throws on text other than true or false.
		Config.mbMd5 = Convert.ToBoolean(Config.GetUpdaterConfig("ActionResourceUpdata", "MD5"));
		// The source root for downloads is AbsPath plus VerifySubDir or StreamingSubDir, depending
		// on mbVerifyVersion.
		if (Config.mbVerifyVersion) {
			string verVerPath = Config.GetUpdaterConfig("AbsPath", "Value") + "/";
			verVerPath += Config.GetUpdaterConfig("VerifySubDir", "Value");	
			Config.SetSourceRootPath(verVerPath);
		} else {
			string StreamVerPath = Config.GetUpdaterConfig("AbsPath", "Value") + "/";
			StreamVerPath += Config.GetUpdaterConfig("StreamingSubDir", "Value");
			Config.SetSourceRootPath(StreamVerPath);
		}
        
		if (mdownloader == null) {
			mdownloader = gameObject.AddComponent<GameDownLoader>();
		}
		if (mdownloader != null) {
			// The downloader is cleared before it receives the filtered queue, the source root and
			// the callbacks.
			mdownloader.Clear();
			mdownloader.AddTaskQueue (mUpdateResList, Config.GetSourceRootPath(), OnUpdateCompleted, OnUpdateProgress, OnUpdateError, null);
		}
	} 

	void OnUpdateError(object ob) {
		UpdateOver(QuitCode.QC_DOWNFILEERR);
	}

	void OnUpdateProgress(int iLoadSize, int iTotalSize) { 
	}
 
	void OnUpdateCompleted(bool bWriteRVL) { 
		UpdateOver(QuitCode.QC_NONE); 
	} 

	/// <summary>
	/// Both paths are normalised and compared ordinally against a root with exactly one trailing
	/// separator, so "/data/rootX/a" does not match the root "/data/root"; any exception from
	/// GetFullPath gives false.
	/// </summary>
	private bool IsInsideRoot(string root, string path) {
		try {
			string fullRoot = Path.GetFullPath(root + "/").TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(fullRoot, StringComparison.Ordinal);
		} catch (Exception) {
			return false;
		}
	}

	/// <summary>
	/// Each hash byte is appended as uppercase hex without zero padding, so 0x0A becomes "A" and
	/// 0xFF becomes "FF"; the result is compared directly with the Md5 attribute.
	/// </summary>
	string GetMd5(byte[] bytes) {
		MD5 mac = MD5.Create(); 
		byte[] bytesMd5 = mac.ComputeHash(bytes);
		string md5 = string.Empty;
		for (int i = 0; i < bytesMd5.Length; i++) {
			md5 += bytesMd5[i].ToString("X");
		}
		return md5;
	}
    
	Dictionary<string , VersionAssetData> ParserResVersionList(string xmlString, ref string version, ref string strInstallVer) {
		// Text before the first '<' is cut off; with no '<', IndexOf returns -1 and Substring
		// throws.
		int nIndex = xmlString.IndexOf('<');
		xmlString = xmlString.Substring(nIndex);
		xmlString.Trim(); 

		Dictionary<string , VersionAssetData> resVersions = new Dictionary<string,VersionAssetData>();
        
		XMLParser xp = new XMLParser();
		XMLNode xmlNode = xp.Parse(xmlString); 
		XMLNodeList resList = (XMLNodeList)xmlNode["VersionAssets"];  
		if (resList != null) {
			for (int j = 0; j < resList.Count; j++) {
				XMLNode resNode = resList[j] as XMLNode;
				foreach (DictionaryEntry def in resNode) {
					if (def.Value == null) {
						continue;
					}
					string key = def.Key as string;
					// A later VersionAssets node overwrites the version strings set by an earlier
					// one.
					if (key == "@Version") {
						version = (string)def.Value;
					} else if (key == "@InstallVersion") {
						strInstallVer = (string)def.Value;
					} 
				}
				XMLNodeList resAssetList = resNode.GetNodeList("VersionAsset");
				if (resAssetList != null) {
					for (int i = 0; i < resAssetList.Count; i++) {
						XMLNode xmlAsset = resAssetList[i] as XMLNode;
						VersionAssetData resData = new VersionAssetData();
						foreach (DictionaryEntry de in xmlAsset) {
							if (de.Value == null) {
								continue;
							}
							string key = de.Key as string; 
							// Only keys beginning with '@' are read as attributes.
							if (key [0] != '@') {
								continue;
							}
							if (key == "@ID") {		
								resData.ID = (string)de.Value;
							} else if (key == "@Md5") {
								resData.Md5 = (string)de.Value;		  
							} else if (key == "@Path") {
								resData.Path = (string)de.Value;		
							} else if (key == "@Size") { 
								// Convert.ToInt32 throws on non-numeric text; missing attributes
								// keep whatever VersionAssetData sets by default.
								resData.Size = Convert.ToInt32((string)de.Value);		 
							} else if (key == "@IsHighSpeedSave") {
								// Only the exact text "True" sets this flag.
								resData.IsHighSpeedSave = de.Value.Equals("True") ? true : false;
							} else if (key == "@LimitVer") {
								resData.LimitVer = Convert.ToInt32((string)de.Value);
							} 
						} 
						string strAssetName = GetAssetName(resData.ID, resData.Path);
						// When keys repeat, the first entry wins.
						if (!resVersions.ContainsKey(strAssetName)) {
							resVersions.Add(strAssetName, resData);     
						}
					}
				} 
			}
		}
		return resVersions;
	}

	/// <summary>
	/// Joins Path and ID with no separator, so Path "ui" and ID "main" give "uimain".
	/// </summary>
	string GetAssetName(string id, string path) {
		string strAssetName = path + id;
		strAssetName.ToLower();
		strAssetName.Replace(" ", string.Empty);
		return strAssetName;
	}
}
