using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Policy;

using UnityEngine;
using LitJson;

// public方法
/// SetMoblieInfo(string type, string info);移动端设备信息 type:设备信息类型:info:设备信息
/// SetURL()
/// AwakeInit()监听Unity端抛出的异常并上报服务器

public class LogCollector : MonoBehaviour
{
	/// <summary>
	/// The LO g_ RECORD_BEGIN_FLAG.
	/// </summary>
	private const string LOG_RECORD_BEGIN_FLAG = ":  Time";

	/// <summary>
	/// The LO g_ RECOR d_ LO g_ ST r_ FLAG.
	/// </summary>
	private const string LOG_RECORD_LOG_STR_FLAG = ":  logString = ";

	/// <summary>
	/// The LO g_ RECOR d_ STAC k_ TRACE_ FLAG.
	/// </summary>
	private const string LOG_RECORD_STACK_TRACE_FLAG = ":  stackTrace = ";

	/// <summary>
	/// The PREFIX.
	/// </summary>
	private string prefix = "log_" ;	

	/// <summary>
	/// The index lead.
	/// </summary>
	private int indexLead ;	

	/// <summary>
	/// The version.
	/// </summary>
	private string version = string.Empty; 

	/// <summary>
	/// The project name.
	/// </summary>
	private string projectName = string.Empty ;

	/// <summary>
	/// The name of the role.
	/// </summary>
	private string roleName = string.Empty;	

	/// <summary>
	/// The GUID.
	/// </summary>
	private string guid = string.Empty;

	/// <summary>
	/// The device.
	/// </summary>
	private string devicever = string.Empty;

	/// <summary>
	/// The OSV.
	/// </summary>
	private string osver = string.Empty;

	/// <summary>
	/// The ptime.
	/// </summary>
	private string ptime = string.Empty;	

	/// <summary>
	/// The fmemory.
	/// </summary>
	private string fmemory = string.Empty;

	/// <summary>
	/// The game identifier.
	/// </summary>
	private string gameId = string.Empty;

	/// <summary>
	/// The type.
	/// </summary>
	private string type = string.Empty;	

	/// <summary>
	/// The lifespan.
	/// </summary>
	private string lifespan = string.Empty;

	/// <summary>
	/// The channel identifier.
	/// </summary>
	private string channelId = string.Empty;

	/// <summary>
	/// The user account.
	/// </summary>
	private string userAccount = string.Empty;

	/// <summary>
	/// The sceneid.
	/// </summary>
	private string sceneid = string.Empty;

	/// <summary>
	/// The sdk version.
	/// </summary>
	private string sdkVersion = string.Empty;	

	/// <summary>
	/// The total memory.
	/// </summary>
	private string totalMemory = string.Empty ;

	/// <summary>
	/// The is root.
	/// </summary>
	private string isRoot = string.Empty;

	/// <summary>
	/// The crash package.
	/// </summary>
	private string crashPackage = string.Empty;	
	
	/// <summary>
	/// Header text written once at the top of each new log file, as "type:info;" pairs.
	/// </summary>
	private StringBuilder moblieInfo = new StringBuilder ();		
	
	/// <summary>
	/// The m_url.
	/// </summary>
	private string m_url;		
	
	/// <summary>
	/// The builder.
	/// </summary>
	private StringBuilder builder = new StringBuilder ();
	
	//记录上一次的错误信息，防止重复写入
	/// <summary>
	/// The lastError.
	/// </summary>
	private string lastError = string.Empty;
	
	/// <summary>
	/// The lastStackTrace.
	/// </summary>
	private string lastStackTrace = string.Empty;
	
	/// <summary>
	/// The DateTime。
	/// </summary>
	private DateTime lastWrite;	
	
	/// <summary>
	/// The MaxCount.
	/// </summary>
	private int maxCount = 10 ;	
	
	/// <summary>
	/// The number of max file.
	/// </summary>
	private int MAX_FILE_SIZE = 50 * 1024 ;	
	
	/// <summary>
	/// The maximum limit number.
	/// </summary>
	private int SERVER_MAX_LIMIT_SIZE = 1024* 1024;	
	
	/// <summary>
	/// The is sending.
	/// </summary>
	private bool isSending = false;
	
	//具体类型描述
	/// <summary>
	/// The type of the modlie.
	/// </summary>
	private string modlieType = string.Empty ;		

	/// <summary>
	/// Gets the path.
	/// </summary>
	/// <value>The path.</value>
	public string path {
		// This getter also sets modlieType and type as a side effect, so reading path changes the
		// values sent in the upload.
		get {
			if (Config.bWin || Config.bMac || Config.bEditor) {
				modlieType = "Unity : Editr";			
				this.type = "Unity";			
				return Application.dataPath + "/../UnityLog";		
			}else if (Config.bIPhone && !Config.bEditor) {
				modlieType = "Unity : Iphone";
				this.type = "ios";	
				return Application.persistentDataPath + "/UnityLog";
			}else if (Config.bAndroid && !Config.bEditor) {
				modlieType = "Unity : Android";
				this.type = "android";	
				return Application.persistentDataPath + "/UnityLog";
			}else{
				// Unknown platform gives a single space, so file paths become relative to " ".
				return " ";
			}
		}	
	}
	
	/// <summary>
	/// Sets the movie info.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="info">Info.</param>
	public void SetMoblieInfo (string type, string info)
	{
		// Appends and never clears; AwakeInit clears the buffer first so repeated calls don't pile
		// up.
		moblieInfo.Append (type + ":");
		moblieInfo.Append (info + ";");			
	}
	
	/// <summary>
	/// Sets the URL.
	/// </summary>
	/// <param name="url">URL.</param>
	public void SetURL (string surl)
	{
		InitURL (surl);	
	}
	
	/// <summary>
	/// Awakes the init.
	/// </summary>
	/// <returns>The init.</returns>
	/// <param name="version">Version.</param>
	/// <param name="projectName">Project name.</param>
	/// <param name="roleName">Role name.</param>
	/// <param name="guid">Unique identifier globe.</param>
	/// <param name="devicever">Devicever.</param>
	/// <param name="osver">Osver.</param>
	/// <param name="ptime">Ptime.</param>
	/// <param name="fmemory">Fmemory.</param>
	/// <param name="gameId">Game identifier.</param>
	/// <param name="lifespan">Lifespan.</param>
	/// <param name="sceneid">Sceneid.</param>
	/// <param name="userAccount">User account.</param>
	/// <param name="channelId">Channel identifier.</param>
	/// <param name="sdkVersion">Sdk version.</param>
	/// <param name="totalMemory">Total memory.</param>
	/// <param name="isRoot">Is root.</param>
	/// <param name="crashPackage">Crash package.</param>
	public void AwakeInit(string version, string projectName, string roleName, string guid, string devicever,
		string osver, string ptime, string fmemory,string gameId, string lifespan, string sceneid, string userAccount,
		string channelId, string sdkVersion, string totalMemory, string isRoot, string crashPackage )
	{
		// In the editor or on Windows the version comes from local config, and the argument is
		// ignored.
		if (Config.bEditor || Config.bWin) {
			this.version = Config.GetLocalVersion();
		} else {
			this.version = version;
		}
		this.projectName = projectName;
		this.roleName = roleName;
		this.guid = guid;
		this.devicever = devicever;
		this.osver = osver;
		this.ptime = ptime;
		this.fmemory = fmemory;
		this.gameId = gameId;
		this.lifespan = lifespan;
		this.sceneid = sceneid;
		this.userAccount = userAccount;
		this.channelId = channelId;
		this.sdkVersion = sdkVersion;
		this.totalMemory = totalMemory;
		this.isRoot = isRoot;
		this.crashPackage = crashPackage;

		// Clears the buffer before rebuilding it; SetSystemInfo runs before modlieType is set just
		// below, so the header gets the previous modlieType value.
		moblieInfo.Remove(0, moblieInfo.Length);
		SetSystemInfo();

		if (Config.bEditor || Config.bWin || Config.bMac) {
			modlieType = "Unity : Editr";			
		}else if (Config.bIPhone && !Config.bEditor) {
			modlieType = "Unity : Iphone";
		}else if (Config.bAndroid && !Config.bEditor) {
			modlieType = "Unity : Andriod";
		}
		// Allocated before FileLead, which fills one slot per file index from 0 to maxCount-1.
		mfileInfo = new string[maxCount];
		// FileLead runs only once for each instance because of the m_isCheckError guard.
		FileLead();		
	}
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable ()
	{
		// Only one log callback is held at a time; registering here replaces any earlier one.
		Application.RegisterLogCallback ( new Application.LogCallback (HandleLog));
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable ()
	{
		Application.RegisterLogCallback(null);
	}
	
	/// <summary>
	/// Sets the system info.
	/// </summary>
	void SetSystemInfo ()
	{
		SetMoblieInfo ("OperatingSystem ", SystemInfo.operatingSystem.ToString ());
		SetMoblieInfo ("processorType", SystemInfo.processorType.ToString ());
		SetMoblieInfo ("processorCount", SystemInfo.processorCount.ToString ());
		SetMoblieInfo ("systemMemorySize", SystemInfo.systemMemorySize.ToString ());
		SetMoblieInfo ("graphicsMemorySize", SystemInfo.graphicsMemorySize.ToString ());
		SetMoblieInfo ("graphicsDeviceName", SystemInfo.graphicsDeviceName.ToString ());
		SetMoblieInfo ("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor.ToString ());
		SetMoblieInfo ("graphicsDeviceID", SystemInfo.graphicsDeviceID.ToString ());
		SetMoblieInfo ("graphicsDeviceVendorID", SystemInfo.graphicsDeviceVendorID.ToString ());
		SetMoblieInfo ("graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion.ToString ());
		SetMoblieInfo ("graphicsShaderLevel", SystemInfo.graphicsShaderLevel.ToString ());
		SetMoblieInfo ("supportsShadows", SystemInfo.supportsShadows.ToString ());
		SetMoblieInfo ("supportsRenderTextures ", SystemInfo.supportsRenderTextures.ToString ());
		SetMoblieInfo ("supportsImageEffects", SystemInfo.supportsImageEffects.ToString ());
		// "/n" is literal text, not a newline.
		SetMoblieInfo ("/n modlieType", modlieType);
	}
	
	/// <summary>
	/// The m_is check error.
	/// </summary>
	bool m_isCheckError = false;
	
	/// <summary>
	/// The m_file info.
	/// </summary>
	string[] mfileInfo;
	
	/// <summary>
	/// Files the lead.
	/// </summary>
	void FileLead ()
	{	
		// One-shot guard: later AwakeInit calls skip the scan and upload.
		if (m_isCheckError) {
			return;
		}
		
		m_isCheckError = true;
		indexLead = -1;
		long len = 0;
		
		for (int i = 0; i < maxCount; i++) {
			if (!Directory.Exists (path)) {
				Directory.CreateDirectory (path);			
			}
			FileInfo temp = new FileInfo (FilePath (i));
			// Only non-empty files no larger than 1 MB count; the newest of them becomes the file
			// that is written to.
			if (temp.Exists && temp.Length <= SERVER_MAX_LIMIT_SIZE && temp.Length > 0) {
				mfileInfo [i] = FilePath (i);	
				if (lastWrite < temp.LastWriteTime) {
					lastWrite = temp.LastWriteTime;
					indexLead = i; 
					len = temp.Length ;
					
				}
			} else if(temp.Exists && (temp.Length > SERVER_MAX_LIMIT_SIZE || temp.Length <= 0)){
				// Empty or oversized files are deleted and leave their slot null, not empty.
				File.Delete(FilePath (i));
			} else {
				mfileInfo[i] = string.Empty ;		
			}		
		}

		// 没有找到可用的 log 文件
		if (-1 == indexLead) {
			indexLead = 0;
		}

		// 上报之前的 log 文件
		if (len > 0 && len < SERVER_MAX_LIMIT_SIZE) {
			isWIFI ();
			len = 0;
		}			

		// 文件超过 50k 上报
		if (len >= MAX_FILE_SIZE) {			
			isWIFI ();
		}

	}
	
	/// <summary>
	/// Gets the name of the file.
	/// </summary>
	/// <returns>The file name.</returns>
	/// <param name="count">Count.</param>
	private string getFileName (int count)
	{
		// For example, count 3 gives "log_3.txt".
		return prefix + count + ".txt" ;	
	}
	
	/// <summary>
	/// Sends the logs or moves on to the next log file.
	/// </summary>
	/// <param name="isBool">If set to <c>true</c> send.</param>
	private void isNetwork (bool isBool)
	{
		// With isBool true the files are uploaded and writing moves to a slot that holds no file.
		if (isBool) {
			LogSendServer ();
			for (int i = 0; i < maxCount; i++) {
				if (string.IsNullOrEmpty (mfileInfo [i]) && !File.Exists (FilePath (i))) {
					indexLead = i;
					break;
				}
			}
		} else {
			mfileInfo[indexLead] = FilePath (indexLead) ; 
			indexLead = indexLead == (maxCount - 1) ? 0 : indexLead ++;
			indexLead = maxCount == 9 ? 0 : indexLead + 1;
			FileInfo temp = new FileInfo (mfileInfo[indexLead]);
			if (temp.Exists) {
				File.Delete (mfileInfo[indexLead]);			
			}					
		}
	}
	
	/// <summary>
	/// Handles the log.
	/// </summary>
	private void HandleLog(string logString, string stackTrace, LogType type )
	{	
		// Only errors and exceptions are recorded; warnings and plain logs are ignored.
		if (type == LogType.Exception || type == LogType.Error)
		{
			// Skips an entry whose message matches the last one and whose stack trace matches: the
			// first 50 characters, ignoring case, when both traces are longer than 50, otherwise
			// the whole trace.
			if (!string.IsNullOrEmpty(lastError) && lastError.Equals(logString) && 
				!string.IsNullOrEmpty(lastStackTrace) && !string.IsNullOrEmpty(stackTrace))
			{
				if (lastStackTrace.Length > 50 && stackTrace.Length > 50 )
				{
					if (String.Compare(lastStackTrace, 0, stackTrace, 0, 50, true)== 0)
					{
						return;
					}		
				}
				else if (lastStackTrace.Equals(stackTrace))
				{
					return;
				}
			}
			
			// Stored before writing, so the next duplicate is dropped even if this write fails.
			lastError = logString;
			lastStackTrace = stackTrace;
	
			builder.Remove(0,builder.Length);
			builder.Append("\n");
			builder.Append (type.ToString());
			builder.Append (LOG_RECORD_BEGIN_FLAG);
			builder.Append (System.DateTime.Now);
			builder.Append(",\n");
			builder.Append(modlieType);
			builder.Append(",\n");
			builder.Append (LOG_RECORD_LOG_STR_FLAG);
			builder.Append (logString);
			builder.Append(",\n");
			builder.Append (LOG_RECORD_STACK_TRACE_FLAG);
			builder.Append (stackTrace);	
			WriteErrorText (builder.ToString());
		}
	}
	
	/// <summary>
	/// Writes the error text.
	/// </summary>
	/// <param name="outPut">The file text.</param>
	private void WriteErrorText (string outPut)
	{
		try {
			string fileName = FilePath (indexLead);				
			// FileMode.Append creates the file if it is missing; the constructor throws rather
			// than returning null.
			FileStream file = new FileStream (fileName, FileMode.Append);

			if (file == null) {
				LogSystem.LogWarning ("file == null");
				return;			
			}
		
			// A new (empty) file begins with the device header, so each file stands alone on
			// upload.
			string fileText = file.Length == 0 ? moblieInfo.ToString () + "\n" + outPut : outPut;
			byte[] byteText = System.Text.Encoding.UTF8.GetBytes (fileText);

			if (string.IsNullOrEmpty (mfileInfo [indexLead])) {
				mfileInfo [indexLead] = FilePath (indexLead);		
			}
			
			file.Write (byteText, 0, byteText.Length);			
			long fileLength = file.Length;		
			file.Close ();
		
			// A file that reaches 1 MB is deleted without being uploaded.
			if (fileLength >= SERVER_MAX_LIMIT_SIZE) {
				fileLength = 0;
				File.Delete (fileName);			
			}
			
			// At 50 KB (51200 bytes) or more an upload of all the files starts.
			if (fileLength >= MAX_FILE_SIZE) {
				isWIFI ();
			}	
		} catch (Exception e) {
			LogSystem.LogError ("LogCollector::WriteErrorText ", e.ToString ());
		}
	}
	
	/// <summary>
	/// Gets the name of the file.
	/// </summary>
	/// <returns>The file name.</returns>
	private string FilePath (int index)
	{
		string filePath = path + "/" + getFileName (index);
		// These string calls return new strings that are discarded, so the path is used as built.
		filePath.ToLower();
		filePath.Replace(" ", string.Empty);
		return filePath ;
	}
	
	/// <summary>
	/// Sends the logs.
	/// </summary>
	private void isWIFI ()
	{
		isNetwork (true);
	}
	
	//发送数据给服务器
	/// <summary>
	/// Logs the send server.
	/// </summary>
	private void LogSendServer ()
	{
		for (int i = 0; i < maxCount; i++) {
			// Slots left null by FileLead pass this check and reach File.Exists with null, which
			// returns false.
			if (mfileInfo[i] != string.Empty && File.Exists (mfileInfo[i]) ) {
				SendRequest (i);		
			}						
		}
	}
	
	/// <summary>
	/// Inits the U.
	/// </summary>
	/// <param name="url">URL.</param>
	private void InitURL (string url)
	{
		// A null or empty URL keeps the previous one; with no URL set, SendRequest builds the form
		// but sends nothing.
		if (!string.IsNullOrEmpty(url)) {
			m_url = url;		
		}
	}
	
	/// <summary>
	/// Ms the file text.
	/// </summary>
	/// <returns>The file text.</returns>
	/// <param name="index">Index.</param>
	byte[] mFileText (int index)
	{
		if (mfileInfo != null && index < mfileInfo.Length) {
			string fileName = mfileInfo [index] ;
			if (!string.IsNullOrEmpty (fileName)) {
				// Reads the whole file; files are capped at 1 MB before this point.
				return File.ReadAllBytes (fileName);
			}								
		}
		return null;
	}
	/// <summary>
	/// Sets the join string length.
	/// </summary>
	/// <returns>The join string length.</returns>
	/// <param name="fStr">F string.</param>
	string SetJoinStrLength (string fStr)
	{
		// Every metadata field is cut to 16 characters; for example, a 20-character GUID keeps
		// only its first 16.
		int fMax = 16;		
		if (!string.IsNullOrEmpty (fStr) && fStr.Length > fMax) {
			fStr = fStr.Substring (0, fMax);		
		}
		return fStr;		
	}
	
	/// <summary>
	/// Sends the request.
	/// </summary>
	/// <param name="index">Index.</param>
	void SendRequest (int index)
	{			
		// 编辑器不做上传
		if (Config.bEditor) {
			return ;
		}
	
		WWWForm form	= new WWWForm ();		
		JsonData jsonData = new JsonData ();	
		jsonData ["version"] = SetJoinStrLength (version);
		jsonData ["projectName"] = SetJoinStrLength (projectName);
		jsonData ["roleName"] = SetJoinStrLength (roleName);
		jsonData ["guid"] = SetJoinStrLength (guid);
		jsonData ["device"] = SetJoinStrLength (devicever);
		jsonData ["osver"] = SetJoinStrLength (osver);
		jsonData ["ptime"] = SetJoinStrLength (ptime);
		jsonData ["fmemory"] = SetJoinStrLength (fmemory);
		jsonData ["gameId"] = SetJoinStrLength (gameId);
		jsonData ["type"] = SetJoinStrLength (type);
		jsonData ["lifespan"] = SetJoinStrLength (lifespan);
		jsonData ["sceneid"] = SetJoinStrLength (sceneid);
		jsonData ["userAccount"] = SetJoinStrLength (userAccount);
		jsonData ["channelId"] = SetJoinStrLength (channelId);
		jsonData ["sdkVersion"] = SetJoinStrLength (sdkVersion);
		jsonData ["totalMemory"] = SetJoinStrLength (totalMemory);
		jsonData ["isRoot"] = SetJoinStrLength (isRoot);
		jsonData ["crashPackage"] = SetJoinStrLength (crashPackage);
		form.AddField ("params", jsonData.ToJson());		
		// The file part is compressed by ByteUtils.compress before upload.
		form.AddBinaryData("file", ByteUtils.compress (mFileText(index)), "Log.zip", "UTF-8" );			
		if (!string.IsNullOrEmpty (m_url)) {	
			StartCoroutine (SendRequest (m_url, form, index));
		}				
	}
	
	/// <summary>
	/// Sends the request.
	/// </summary>
	/// <returns>The request.</returns>
	/// <param name="url">URL.</param>
	/// <param name="form">Form.</param>
	/// <param name="index">Index.</param>
	IEnumerator SendRequest (string url, WWWForm form, int index)
	{
		// While a send is in flight, further requests are dropped rather than queued, so in one
		// loop only the first file is uploaded.
		if (!isSending) {
			isSending = true;
			WWW www = new WWW(url, form);
			yield return www;
			isSending = false;
			// The local file is deleted only after a successful response; on failure it stays for
			// a later retry.
			if (string.IsNullOrEmpty(www.error)) {				
				if (mfileInfo != null || index < mfileInfo.Length) {
					string fileInfo = mfileInfo [index] ;
					if (!string.IsNullOrEmpty(fileInfo)) {
						File.Delete (fileInfo);					
					}							
					mfileInfo [index] = string.Empty;							
				}
				yield return true;
			} else {
				LogSystem.LogWarning ("@@@@LogCollector--->WWW  send Error : ", www.error);
			}
		}
	}
}
