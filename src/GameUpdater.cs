/*
 * Brings local asset bundles up to date with a remote version list, then creates and starts the
 * game entry object. The remote list is fetched through GameLoader, and CompareWithRVL diffs it
 * against the local lists to build a download queue. GameDownLoader fetches that queue, and unzip
 * callbacks from UnZipThreadMgr count finished bytes that Update polls each frame. Once every wait
 * is over, the local list files are rewritten and RunGameGuide hands off to GameEntry. Remote
 * entries and zip records are static and shared with the unzip callbacks, so they are guarded with
 * lock.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using System.IO;

public class GameUpdater : MonoBehaviour 
{
	#region 资源更新
	/// <summary>
	/// Local and remote name of the main version list, used both to fetch the remote list and to
	/// write the local copy under the asset bundle root.
	/// </summary>
	public const string RVL = "ResVersion.xml";
    /// <summary>
    /// Local file holding the records of zip-packed assets, kept separately from the main list and
    /// rewritten on every successful update.
    /// </summary>
    public const string RVL_ZIP = "ResVsersion_Zip.xml";
    private GameLoader mGameLoader;
	/// <summary>
	/// Version strings from the remote list and from the local list; OnUpdateSourceLoaded compares
	/// them to decide whether any update work is needed.
	/// </summary>
	private string mstrRemoteSourceVersion = string.Empty;
	private string mstrRemoteInstallVersion = string.Empty;
	private string mstrRemoteLangVersion = string.Empty;
    private string mstrRemoteZipAssetVersion = string.Empty;
    private string mstrDestSourceVersion = string.Empty;
	private string mstrDestInstallVersion = string.Empty;
	private string mstrDestLangVersion = string.Empty;
    private string mstrDestZipAssetVersion = string.Empty;
    private List<VersionAssetData> mUpdateResList = null;
	/// <summary>
	/// Static so the static OnUnZipAssetCompleted and GetAssetMd5 can reach the remote entries;
	/// OnUpdateSourceLoaded replaces the whole instance on each load.
	/// </summary>
	private static Dictionary<string, VersionAssetData> mRemoteSourceVersions = new Dictionary<string, VersionAssetData>();
	private Dictionary<string, VersionAssetData> mDestSourceVersions = new Dictionary<string, VersionAssetData>();
    /// <summary>
    /// Zip-packed asset records keyed by ID, read from the local zip list and updated from download
    /// and unzip callbacks; every access from those callbacks locks the dictionary itself.
    /// </summary>
    private static Dictionary<string, VersionAssetData> m_DicLoadedZipAssets = new Dictionary<string, VersionAssetData>();
    /// <summary>
    /// Lock object guarding m_TotalSize and m_LoadedSize, which the unzip callback increments and
    /// Update reads every frame.
    /// </summary>
    private static object _SIZE = new object();
    private static int m_TotalSize = 0;
    private static int m_LoadedSize = 0;
	private string mstrLocalVersion = string.Empty;
    private GuideUI muiGuide;
    private GameDownLoader mdownloader;
    /// <summary>
    /// Set once unzipping of downloaded archives is pending; while true, Update keeps polling the
    /// unzip progress.
    /// </summary>
    private bool m_isZipping = false;

	
	/// <summary>
	/// Builds the URL of the remote version list under AbsPath, using VerifySubDir plus the version
	/// usage when verifying and StreamingSubDir otherwise, with a language folder for one-package
	/// builds. It also stores the source root that later downloads and retries read back, so it
	/// must run before any download is queued.
	/// </summary>
	private string GetSourceLoadPath()
	{
		string strFilePath = string.Empty;
		string strRemoteVerUrl = string.Empty;
        if (Config.mbVerifyVersion)
		{
			strFilePath = Config.GetUpdaterConfig("AbsPath", "Value") + "/";
			strFilePath += Config.GetUpdaterConfig("VerifySubDir", "Value");

            strFilePath = strFilePath + "/" + Config.GetVersionUseage();
            Config.SetSourceRootPath(strFilePath);

            if (Language.IsOnePackage)
            {
                strRemoteVerUrl = strFilePath + "/" + Language.LanguageVersion.ToString() + "/" + RVL;
            }
            else
            {
                strRemoteVerUrl = strFilePath + "/" + RVL;
            }
            LogSystem.LogWarning("GetSourceLoadPath : " , strRemoteVerUrl);
            return strRemoteVerUrl;
		}

		strFilePath = Config.GetUpdaterConfig("AbsPath", "Value") + "/";
		strFilePath += Config.GetUpdaterConfig("StreamingSubDir", "Value");

        Config.SetSourceRootPath(strFilePath);

        if (Language.IsOnePackage)
        {
            strRemoteVerUrl = strFilePath + "/" + Language.LanguageVersion.ToString() + "/" + RVL;
        }
        else
        {
            strRemoteVerUrl = strFilePath + "/" + RVL;
        }

        LogSystem.LogWarning("GetSourceLoadPath : " , strRemoteVerUrl);
		return strRemoteVerUrl;
	}
	
	public bool IsVerifyVersion(string strRemoteVersion)
	{
		// Returns true only when both the local and the remote version are non-empty and equal as
		// strings.
		if(string.IsNullOrEmpty(mstrLocalVersion)) { return false;}
		if(string.IsNullOrEmpty(strRemoteVersion)) {  return false;}
		if(strRemoteVersion.Equals(mstrLocalVersion)) { return true;}
		return false;
	}
	
    private void Start()
    {
        // Finds the guide UI in the scene; the later callbacks call muiGuide without a null check,
        // so the scene must contain one.
        muiGuide = UnityEngine.Object.FindObjectOfType<GuideUI>();
        mstrLocalVersion = Config.GetLocalVersion();
       
        mGameLoader = GetComponent<GameLoader>();
        if (mGameLoader == null)
        {
            mGameLoader = gameObject.AddComponent<GameLoader>();
        }
    }

	public void RunUpdaterResource()
	{
		// Entry point of the update flow: it shows a status text and then loads the local lists
		// before the remote one.
		muiGuide.ShowInfo(Config.GetUdpateLangage("CheckUpdate"));
		UpdateRVL();
	}

    private void UpdateRVL()
    {
        string strLocalDestination = Config.GetAssetBundleRootPath() + "/" + RVL;
        string strLocalDestinationZip = Config.GetAssetBundleRootPath() + "/" + RVL_ZIP;
        // Only the dictionary is kept from the zip list; the version strings parsed out of it land
        // in locals and are discarded.
        if (File.Exists(strLocalDestinationZip))
        {
            string strZip = FileUtils.ReadText(strLocalDestinationZip);
            string strZipVersion = string.Empty;
            string strLang = string.Empty;
            string strLangVersion = string.Empty;
            string strZipAsset = string.Empty;
            long lTotalSize = 0;
            m_DicLoadedZipAssets.Clear();
            m_DicLoadedZipAssets = AssetFileUtils.ParserResVersionList(strZip, ref strLang, ref strZipVersion, ref strLangVersion, ref strZipAsset, ref lTotalSize);
        }

        // With a local list, its entries and version strings become the comparison baseline;
        // without one, those strings stay empty, so CompareVersion returns false and a full
        // comparison runs.
        if (File.Exists(strLocalDestination))
        {
            string strText = FileUtils.ReadText(strLocalDestination);
            long lTotalSize = 0;
			mDestSourceVersions.Clear();
			mDestSourceVersions = AssetFileUtils.ParserResVersionList(strText, ref mstrDestSourceVersion, ref mstrDestZipAssetVersion, ref mstrDestInstallVersion, ref mstrDestLangVersion, ref lTotalSize);
            OnUpdateDestLoaded();
        }
        else // 没有这版本文件
        {
            mGameLoader.AddLoadTask(GetSourceLoadPath(), OnUpdateSourceLoaded, OnUpdateSourceError);
        }
    }

    /// <summary>
    /// Second attempt at the remote list; its error handler shows a retry box instead of retrying
    /// again.
    /// </summary>
    public void RunUpdaterResource2()
    {
        mGameLoader.AddLoadTask(GetSourceLoadPath(), OnUpdateSourceLoaded, OnUpdateSourceError2);
    }

    void OnUpdateDestError(WWW www)
    {
        muiGuide.ShowMBox(3, Config.GetUdpateLangage("UpdateDestError"), OnUpdateResourceRetry, () => OnErrorQuit());

        LogSystem.LogWarning("OnUpdateDestError : ", www.url, "  ", www.error);
    }

    void OnUpdateDestLoaded()
    {
		// Requests the remote list; a first failure goes to OnUpdateSourceError, which makes
		// exactly one silent second attempt.
		mGameLoader.AddLoadTask(GetSourceLoadPath(), OnUpdateSourceLoaded, OnUpdateSourceError);
    }
	
    void OnUpdateSourceError(WWW www)
    {
        RunUpdaterResource2();
    }

    void OnUpdateSourceError2(WWW www)
    {
        muiGuide.ShowMBox(3, Config.GetUdpateLangage("UpdateSourceError"), OnUpdateResourceRetry, () => OnErrorQuit());
        LogSystem.LogWarning("OnUpdateSourceError2 : " , www.url , "----" , www.error);
    }

    void OnInstallVerQuit()
    {
        UtilTools.QuitGame();
    }

    /// <summary>
    /// Handles the remote list: parses it into the static map and either skips the update when
    /// nothing is newer, or starts the file-by-file comparison.
    /// </summary>
    void OnUpdateSourceLoaded(WWW www)
	{
		string strText = www.text;
		if(string.IsNullOrEmpty(strText))
		{
            muiGuide.ShowMBox(3, Config.GetUdpateLangage("UpdateSourceError"), OnUpdateResourceRetry, () => OnErrorQuit());
            LogSystem.LogWarning("OnUpdateSourceLoaded : " ,www.url , "----" , www.error);
			return;
		}
		
		mRemoteSourceVersions.Clear();
        long lTotalSize = 0;
		// The ref arguments receive the source version, the zip asset version, the install version
		// and the language version, in that order.
		mRemoteSourceVersions = AssetFileUtils.ParserResVersionList(strText, ref mstrRemoteSourceVersion, ref mstrRemoteZipAssetVersion, ref mstrRemoteInstallVersion, ref mstrRemoteLangVersion, ref lTotalSize);
		
		SnailPluginsUtils.pcPlugins.SaveLoadStartTime();

        // Skips all file checks only when neither the source version nor the zip asset version is
        // higher than the local one and the languages match. For example, remote 1.2.10 against
        // local 1.2.9 is higher, so UpdateNewRes runs.
        if (CompareVersion(mstrRemoteSourceVersion, mstrDestSourceVersion) && CompareVersion(mstrRemoteZipAssetVersion, mstrDestZipAssetVersion) && (mstrRemoteLangVersion == mstrDestLangVersion))
        {
            // Passing false skips rewriting the local lists, since nothing was compared or
            // downloaded.
            OnUpdateCompleted(false);
        }
        else
        {
            StartCoroutine(UpdateNewRes());
        }
	}

    IEnumerator UpdateNewRes()
	{
		// Waits for CompareWithRVL, which may delete outdated files first; an empty queue still
		// rewrites the local lists through OnUpdateCompleted(true).
		yield return StartCoroutine(CompareWithRVL());
        if (mUpdateResList == null || mUpdateResList.Count == 0)
        {
            OnUpdateCompleted(true);
        }
        else
        {
            ShowDownLoadResMBox();
        }
	}
		
	private void ShowDownLoadResMBox()
	{
        float fDownLoadResSize = GetDownLoadResSize();
        // Raises the shown size to a floor of 0.01 so a very small download is not reported as
        // zero.
        if (fDownLoadResSize < 0.01f)
        {
            fDownLoadResSize = 0.01f;
        }
		string strMBoxInfo = string.Format(Config.GetUdpateLangage("promptisdownloadassets"), fDownLoadResSize);
		muiGuide.ShowMBox(2, strMBoxInfo, OnYesDownLoadAssets, OnNoDownLoadAssets, Config.GetUdpateLangage("promptisdownloadassetsTile"));
	}
	
	private void OnYesDownLoadAssets()
	{
		// Adds the downloader component on first use and reuses it on later calls, clearing its
		// previous queue first.
		if(mdownloader == null)
		{
			mdownloader = gameObject.AddComponent<GameDownLoader>();
		}

		if(mdownloader != null)
		{
            mdownloader.Clear();
            mdownloader.version = mstrRemoteSourceVersion;
            muiGuide.SetVersion(mstrRemoteSourceVersion, mstrDestSourceVersion, mstrRemoteLangVersion, mstrDestLangVersion);

            LogSystem.LogWarning("GameUpdater::OnYesDownLoadAssets() Begin DownLoad");
            // Resets the unzip manager and points it at the static unzip callback before any
            // archive can finish downloading.
            UnZipThreadMgr.Clear();
            UnZipThreadMgr.SetUnZipCallback(OnUnZipAssetCompleted);

            // For one-package builds the files sit in a language subfolder under the source root
            // that GetSourceLoadPath stored.
            if (Language.IsOnePackage)
            {
                mdownloader.AddTaskQueue(mUpdateResList, Config.GetSourceRootPath() + "/" + Language.LanguageVersion.ToString(), OnUpdateCompleted, OnUpdateProgress, OnUpdateError, OnLoadUnZipAssetCompleted);
            }
            else
            {
                mdownloader.AddTaskQueue(mUpdateResList, Config.GetSourceRootPath(), OnUpdateCompleted, OnUpdateProgress, OnUpdateError, OnLoadUnZipAssetCompleted);
            }
		}
		else
		{
            muiGuide.ShowMBox(3, Config.GetUdpateLangage("ResDownloadError"), OnUpdateResourceRetry,  OnErrorQuit);
		}
	}
	
	private void OnNoDownLoadAssets()
	{
		UtilTools.QuitGame();
	}
	
	/// <summary>
	/// Without a downloader, the failure came before any download started, so the remote list is
	/// fetched again; otherwise the downloader retries with the same callbacks and base path.
	/// </summary>
	public void OnUpdateResourceRetry()
	{
        if (mdownloader == null)
        {
            RunUpdaterResource2();
            return;
        }
        if (Language.IsOnePackage)
        {
            mdownloader.ReTryDownLoad(Config.GetSourceRootPath() + "/" + Language.LanguageVersion.ToString(), OnUpdateCompleted, OnUpdateProgress, OnUpdateError, OnLoadUnZipAssetCompleted);
        }
        else
        {
            mdownloader.ReTryDownLoad(Config.GetSourceRootPath(), OnUpdateCompleted, OnUpdateProgress, OnUpdateError, OnLoadUnZipAssetCompleted);
        }
	}
	
	private void OnErrorQuit()
	{
		UtilTools.QuitGame();
	}

	private void OnUpdateError(object ob)
	{
        muiGuide.ShowMBox(3, Config.GetUdpateLangage("DownloadFileError") + "[" + Config.GetUdpateLangage("PartDataDownloadError") + "]", OnUpdateResourceRetry, OnErrorQuit);
	}

	private void OnUpdateProgress(int iLoadSize, int iTotalSize)
	{
		muiGuide.ShowProgress(1, iLoadSize, iTotalSize);
	}

    /// <summary>
    /// Called when an archive has finished unzipping: it marks the record FINISH_UNZIP and adds its
    /// Size to m_LoadedSize, which Update compares with m_TotalSize. IDs with no record are
    /// ignored, and the dictionary lock is taken before _SIZE.
    /// </summary>
    public static void OnUnZipAssetCompleted(string strID)
    {
        lock (m_DicLoadedZipAssets)
        {
            if (m_DicLoadedZipAssets.ContainsKey(strID))
            {
                m_DicLoadedZipAssets[strID].zipFileStatus = VersionAssetData.ZipFileStatus.FINISH_UNZIP;
                lock (_SIZE)
                {
                    m_LoadedSize += m_DicLoadedZipAssets[strID].Size;
                }
            }
        } 
    }

    /// <summary>
    /// Called when a zip-packed asset finishes downloading: it marks the asset WAIT_UNZIP, then
    /// refreshes the Md5 and flag of an existing record or adds the downloaded data as a new one.
    /// </summary>
    private void OnLoadUnZipAssetCompleted(VersionAssetData vData)
    {
        lock (m_DicLoadedZipAssets)
        {
            vData.zipFileStatus = VersionAssetData.ZipFileStatus.WAIT_UNZIP;
            if (m_DicLoadedZipAssets.ContainsKey(vData.ID))
            {
                m_DicLoadedZipAssets[vData.ID].Md5 = vData.Md5;
                m_DicLoadedZipAssets[vData.ID].isZipAsset = vData.isZipAsset;
                m_DicLoadedZipAssets[vData.ID].zipFileStatus = VersionAssetData.ZipFileStatus.WAIT_UNZIP;
            }
            else
            {
                m_DicLoadedZipAssets.Add(vData.ID, vData);
            }
        }   
    }
 
	/// <summary>
	/// With bWriteRVL false it only finishes the update. With true, it adopts the remote versions,
	/// then either reports failed downloads or waits for pending unzips before writing the local
	/// lists.
	/// </summary>
	private void OnUpdateCompleted(bool bWriteRVL)
	{
		LogSystem.LogWarning("GameUpdater::OnYesDownLoadAssets() End DownLoad");
		if(bWriteRVL)
		{
            // Failed entries that exist locally are reverted to their local records, so the remote
            // version strings are adopted only when nothing failed; otherwise the old versions are
            // kept and the next run compares again.
            bool bLoadFailure = ExcludingLoadFailureFile();
            if(!bLoadFailure)
            {
			    mstrDestSourceVersion = mstrRemoteSourceVersion;
			    mstrDestLangVersion = mstrRemoteLangVersion;
			    // After this assignment both fields refer to the same dictionary, so any later
			    // Clear on mDestSourceVersions also empties the remote map read by GetAssetMd5.
			    mDestSourceVersions = mRemoteSourceVersions;
                mstrDestZipAssetVersion = mstrRemoteZipAssetVersion;
            }
            else
            {
                mDestSourceVersions = mRemoteSourceVersions;
            }
            mstrDestInstallVersion = mstrRemoteInstallVersion;


            if (bLoadFailure)
            {
                // Retry reruns the whole flow from reading the local lists.
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("RemoteResDownloadFailed"), OnLoadRemoteResRetry, OnQuit);
            }
            else
            {
                lock (m_DicLoadedZipAssets)
                {
                    m_LoadedSize = 0;
                    if (m_DicLoadedZipAssets.Count > 0)
                    {
                        m_TotalSize = 0;
                        // Only archives still in WAIT_UNZIP count toward the total; for example,
                        // two pending archives of 100 and 200 plus one already FINISH_UNZIP give
                        // m_TotalSize 300.
                        List<VersionAssetData> vDataList = new List<VersionAssetData>(m_DicLoadedZipAssets.Values);
                        for (int i = 0; i < vDataList.Count; i++)
                        {
                            VersionAssetData vData = vDataList[i];
                            if (vData.zipFileStatus == VersionAssetData.ZipFileStatus.WAIT_UNZIP)
                            {
                                m_TotalSize += vData.Size;
                            }
                        }

                        if (mdownloader != null)
                        {
                            // Stops the downloader before the wait for unzipping starts.
                            mdownloader.StopTask();
                        }

                        if (m_TotalSize > 0)
                        {
                            lock (_SIZE)
                            {
                                muiGuide.ShowProgress(0, m_LoadedSize, m_TotalSize);
                            }
                            // Hands completion over to Update, which finishes once the unzip
                            // callbacks have added up to m_TotalSize.
                            m_isZipping = true;
                        }
                        else
                        {
                            // Nothing is waiting to unzip, so the lists are written and the update
                            // finishes at once.
                            UnZipThreadMgr.Clear();
                            WriteLocalRVL();
                            mDestSourceVersions.Clear();
                            UpdateComplete();
                        }
                    }
                    else
                    {
                        WriteLocalRVL();
                        mDestSourceVersions.Clear();
                        UpdateComplete();
                    }
                }
            }
		}
		else
		{
			UpdateComplete();
		}
	}

    /// <summary>
    /// While unzipping is pending, this refreshes the progress every frame and finishes the update
    /// once the loaded bytes reach the total. For example, with total 300, callbacks adding 100 and
    /// then 200 reach 300 and end the wait.
    /// </summary>
    void Update()
    {
        if (m_isZipping)
        {
            lock (_SIZE)
            {
                muiGuide.ShowProgress(0, m_LoadedSize, m_TotalSize);
                if (m_LoadedSize >= m_TotalSize)
                {
                    UnZipThreadMgr.Clear();
                    WriteLocalRVL();
                    mDestSourceVersions.Clear();
                    UpdateComplete();
                    m_isZipping = false;
                    LogSystem.LogWarning("GameUpdater::Update UnZip Ok");
                    // Queues removal of the unzipped archive files, using the same dictionary that
                    // was just written to the zip list.
                    UnZipThreadMgr.PushDeleteFileTask(m_DicLoadedZipAssets);
                }
            }
        }
    }

    void UpdateComplete()
    {
        // Records the adopted local source version, which is still the old one if any download
        // failed and was reverted.
        Config.SetResourceVersion(mstrDestSourceVersion);
        SnailPluginsUtils.pcPlugins.U3D_LoadResource(true);
        muiGuide.OnCompleted(1);
        RunGameGuide();
    }
	
	private void OnLoadRemoteResRetry()
	{
		RunUpdaterResource();
	}
	
	private void OnQuit()
	{
		UtilTools.QuitGame();
	}
	
    /// <summary>
    /// down load fail id will add local id
    /// </summary>
    /// <returns>has down load fail file.</returns>
    private bool ExcludingLoadFailureFile()
    {
        // Goes through a copied list of the remote entries, so assigning to the dictionary inside
        // the loop does not touch the collection being enumerated. A failed entry that exists
        // locally gets its local record back and makes the result true. A failed entry with no
        // local record keeps its remote data and does not change the result.
        bool bRet = false;
        if (mRemoteSourceVersions.Count > 0)
        {
            var iDicIter = new List<KeyValuePair<string, VersionAssetData>>(mRemoteSourceVersions).GetEnumerator();
            while (iDicIter.MoveNext())
            {
                string strKey = iDicIter.Current.Key;
                VersionAssetData vData = iDicIter.Current.Value;
                if (vData != null)
                {
                    if (vData.bLoadError)
                    {
                        if (mDestSourceVersions.ContainsKey(strKey))
                        {
                            mRemoteSourceVersions[strKey] = mDestSourceVersions[strKey];
                            bRet = true;
                        }
                    }
                }
            }
        }
        return bRet;
    }

    void RunGameGuide()
    {
        // Releases the comparison data; once the two maps are the same instance, both clears empty
        // that one dictionary.
        if (mUpdateResList != null)
        {
            mUpdateResList.Clear();
        }
        if (mDestSourceVersions != null)
        {
            mDestSourceVersions.Clear();
        }

        if (mRemoteSourceVersions != null)
        {
            mRemoteSourceVersions.Clear();
        }

        SnailPluginsUtils.getInstance.U3DupdateResSuccess();
        if (Config.GetUseCacheWWW())
        {
            // When cached downloads are in use, the cache version is set to the installed local
            // version.
            Config.SetCacheVersion(Config.GetLocalVersion());
        }

        // OnGameRun finds this object again by the name "GameEntry", so the two names must match.
        GameObject entity = new GameObject("GameEntry");
        GameEntry _entry = entity.AddComponent<GameEntry>();
        muiGuide.ShowInfo(Config.GetUdpateLangage("run"));

        // Init calls back into OnGameRun, which starts the game and tears down the updater.
        _entry.Init(OnGameRun);
    }

    void OnGameRun()
    {
        GameObject entity = GameObject.Find("GameEntry");
        GameEntry _entry = entity.GetComponent<GameEntry>();
        if (_entry != null)
        {
            _entry.Run();
        }
        else
        {
            LogSystem.LogWarning("OnGameRun error");
        }

        // Destroys the guide UI and this updater immediately, then unloads assets nothing
        // references any more and forces a collection.
        DestroyImmediate(muiGuide.gameObject);
        DestroyImmediate(gameObject);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void OnGameGuideRetry()
    {
        RunGameGuide();
    }

    void OnGameGuideQuit()
    {
        // Shuts down the plugins and submits end-of-game data before quitting.
        SnailPluginsUtils.pcPlugins.U3D_Exit();
        SnailPluginsUtils.getInstance.DataCollectionGameEndSubmit();
        Application.Quit();
    }

    /// <summary>
    /// Compares the version.
    /// </summary>
    /// <returns><c>true</c> if Source <= Dest , <c>false</c> otherwise.</returns>
    /// <param name="strSourceVersion">String source version.</param>
    /// <param name="strDestVersion">String destination version.</param>
    private bool CompareVersion(string strSourceVersion, string strDestVersion)
    {
        // An empty local version always counts as older, so the update runs; an empty remote
        // version counts as not newer. Both strings are parsed by System.Version, which throws on
        // input such as "1" or "1.a".
        if (string.IsNullOrEmpty(strDestVersion))
        {
            return false;
        }
        else if (string.IsNullOrEmpty(strSourceVersion))
        {
            return true;
        }

        System.Version v1 = new System.Version(strSourceVersion);
        System.Version v2 = new System.Version(strDestVersion);
        return v1 <= v2;
    }

    IEnumerator CompareWithRVL()
	{
		// The first pass walks the local entries and collects files to delete; deleting happens
		// after the loop, because DeleteLowVersionRes removes keys from the dictionary being
		// walked.
		string strAssetPath = Config.GetAssetBundleRootPath();
		
		if (mDestSourceVersions != null && mDestSourceVersions.Count > 0)
		{
			List<string> deleteResList = new List<string>();
			var iterDelete = mDestSourceVersions.GetEnumerator();
			while(iterDelete.MoveNext())
			{
				string strID = iterDelete.Current.Key;
				VersionAssetData vData = iterDelete.Current.Value;
				
				// A local entry missing from the remote list is deleted.
				if (!mRemoteSourceVersions.ContainsKey(strID))
				{
					deleteResList.Add(strID);
				}
				else
				{
					string strFilePath = UtilTools.StringBuilder(strAssetPath,"/" + vData.Path, "/" + vData.ID, ".unity3d");
                    // A zip-packed archive record whose Md5 differs from the loaded zip record is
                    // dropped from the zip records instead of being deleted from disk.
                    if (vData.isZipAsset == "1")
                    {
                        if (m_DicLoadedZipAssets.ContainsKey(vData.ID))
                        {
                            if (vData.Md5 != m_DicLoadedZipAssets[vData.ID].Md5)
                            {
                                m_DicLoadedZipAssets.Remove(vData.ID);
                            }
                        }
                    }
                    else if (File.Exists(strFilePath))
					{
						// A plain bundle on disk whose Md5 no longer matches its local record is
						// deleted, so the second pass finds it missing and queues it again.
						FileStream stream = new FileStream(strFilePath, FileMode.Open);
						if (stream != null)
						{
							if (vData.Md5 != AssetFileUtils.GetMd5(stream))
							{
								deleteResList.Add(strID);
							}
							stream.Close();
						}
					}
				}
			}
			yield return StartCoroutine(DeleteLowVersionRes(deleteResList));
		}
	
		// The second pass walks the remote entries and queues what must be downloaded; a member of
		// a zip pulls in its whole archive entry once, and the Contains checks stop the same
		// archive from being queued twice.
		mUpdateResList = new List<VersionAssetData>();
		
		var iter = mRemoteSourceVersions.GetEnumerator();
        while (iter.MoveNext())
        {
            string strIDstring = iter.Current.Key;
            VersionAssetData vData = iter.Current.Value;
            // Archive entries are never queued directly, only through a member that needs them.
            if (vData.isZipAsset == "1")
            {
                continue;
            }

            if (mDestSourceVersions != null && mDestSourceVersions.ContainsKey(strIDstring))
            {
                if (!string.IsNullOrEmpty(vData.zipAsset))
                {
                    //压缩包下载
                    if (IsNeedUpdateAsset(vData))
                    {
                        // When the remote Md5 differs from the local record, the archive is
                        // queued; when it is the same, the archive is queued only if the bundle
                        // file is missing.
                        if (vData.Md5 != mDestSourceVersions[strIDstring].Md5)
                        {
                            if (mRemoteSourceVersions.ContainsKey(vData.zipAsset))
                            {
                                VersionAssetData zipData = mRemoteSourceVersions[vData.zipAsset];
                                if (!mUpdateResList.Contains(zipData))
                                {
                                    mUpdateResList.Add(zipData);
                                }
                            }
                            else
                            {
                                string strFilePath = UtilTools.StringBuilder(strAssetPath, "/", vData.Path, "/" + vData.ID, ".unity3d");
                                LogSystem.LogWarning("GameUpdater::CompareWithRVL() Error:",strFilePath, " cant find ZipAssetId=" ,vData.zipAsset);
                            }
                        }
                        else
                        {
                            //check file is exist
                            string strFilePath = UtilTools.StringBuilder(strAssetPath, "/" + vData.Path, "/" + vData.ID, ".unity3d");
                            if (!File.Exists(strFilePath))
                            {
                                if (mRemoteSourceVersions.ContainsKey(vData.zipAsset))
                                {
                                    VersionAssetData zipData = mRemoteSourceVersions[vData.zipAsset];
                                    if (!mUpdateResList.Contains(zipData))
                                    {
                                        mUpdateResList.Add(zipData);
                                    }
                                }
                                else
                                {
                                    LogSystem.LogWarning("GameUpdater::CompareWithRVL() Error:", strFilePath, " cant find ZipAssetId=", vData.zipAsset);
                                }
                            }
                        }
                    }
                }
                else
                {
                    //压缩包范围外
                    if (vData.Md5 != mDestSourceVersions[strIDstring].Md5)
                    {
                        // Outside any zip, only the local record is consulted: a changed Md5 or a
                        // missing file queues the bundle, without hashing the file on disk.
                        mUpdateResList.Add(vData);
                    }
                    else
                    {
                        //check file is exist
                        string strFilePath = UtilTools.StringBuilder(strAssetPath, "/" + vData.Path, "/" + vData.ID, ".unity3d");
                        if (!File.Exists(strFilePath))
                        {
                            mUpdateResList.Add(vData);
                        }
                    }
                }
            }
            else if (IsNeedUpdateAsset(vData))
            {
                // A remote entry unknown locally is queued, or its archive is, unless a file
                // already on disk matches its Md5.
                if (string.IsNullOrEmpty(vData.zipAsset))
                {
                    if (!mUpdateResList.Contains(vData))
                    {
                        mUpdateResList.Add(vData);
                    }
                }
                else
                {
                    if (mRemoteSourceVersions.ContainsKey(vData.zipAsset))
                    {
                        VersionAssetData zipData = mRemoteSourceVersions[vData.zipAsset];
                        if (!mUpdateResList.Contains(zipData))
                        {
                            mUpdateResList.Add(zipData);
                        }
                    }
                    else
                    {
                        LogSystem.LogWarning("GameUpdater::CompareWithRVL() Error:", vData.ID, " cant find ZipAsset Id=", vData.zipAsset);
                    }
                }
            }
        }
	}

    /// <summary>
    /// Returns false only when the bundle file exists at root/path/id.unity3d and its Md5 equals
    /// the entry's; a missing file or any mismatch returns true.
    /// </summary>
    bool IsNeedUpdateAsset(VersionAssetData vad)
    {
        string strFilePath = UtilTools.StringBuilder(Config.GetAssetBundleRootPath(), "/", vad.Path, "/" + vad.ID, ".unity3d");
        if (File.Exists(strFilePath))
        {
            using (FileStream stream = new FileStream(strFilePath, FileMode.Open))
            {
                if (stream != null)
                {
                    string filemd5 = AssetFileUtils.GetMd5(stream);
                    if (vad.Md5 == filemd5)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    float GetDownLoadResSize()
    {
	    // Sums Size over the queue and divides by 1024 and then by 1000; for example, sizes
	    // totalling 5,120,000 give 5.0.
	    float fRet = 0.0f;
	    for(int i = 0, len = mUpdateResList.Count; i < len; ++i)
	    {
		    fRet += mUpdateResList[i].Size;
	    }
	    return fRet /1024/1000;
    }

    IEnumerator DeleteLowVersionRes(List<string> list)
    {
        if (list != null && list.Count > 0)
        {
            string strBundlePath = string.Empty;
            string strName = string.Empty;
            int iCount = list.Count;
            for(int i = 0; i < iCount; ++i)
            {
                strName = list[i];
                // Each ID came from the local map in CompareWithRVL, so the lookup finds it; the
                // entry is removed after its file is deleted.
                strBundlePath = GetAssetBundlePath(mDestSourceVersions[strName].ID, mDestSourceVersions[strName].Path);
                DeleteAsset(strBundlePath);
                mDestSourceVersions.Remove(strName);
            }
        }
        yield return null;
    }

    void DeleteAsset(string strPath)
    {
        // A failed delete is logged and the loop continues with the next file.
        try
        {
            if (File.Exists(strPath))
            {
                File.Delete(strPath);
            }
        }catch (Exception e)
		{
			LogSystem.LogError(e.ToString());
		}
    }
	
	// write to RVL
	private void WriteLocalRVL()
	{
		// Returns before writing either file when the map is null. FileMode.Create truncates any
		// existing file, so each write replaces the whole list.
		if(mDestSourceVersions == null) { return; }
        try
        {
            // write RVL ver
            string File_Path = Config.GetAssetBundleRootPath();
            if (!Directory.Exists(File_Path)) 
			{
				Directory.CreateDirectory(File_Path);
			}

            string strLocalDestination = File_Path + "/" + RVL;
            FileStream stream = new FileStream(strLocalDestination, FileMode.Create);
            if (stream != null)
            {
                StreamWriter sw = new StreamWriter(stream);
                if (sw != null)
                {
                    // The header carries the adopted source, zip asset and language versions,
                    // which UpdateRVL reads back on the next start.
                    string strLine = string.Format("<VersionAssets Version=\"{0}\" ZipAssetVersion=\"{1}\" Language=\"{2}\">", mstrDestSourceVersion, mstrDestZipAssetVersion, mstrDestLangVersion);
                    sw.WriteLine(strLine);
                    var iDicIter = mDestSourceVersions.GetEnumerator();
                    while (iDicIter.MoveNext())
                    {
                        VersionAssetData vData = iDicIter.Current.Value;
                        strLine = string.Format("<VersionAsset ID=\"{0}\" Md5=\"{1}\" Path=\"{2}\" Size=\"{3}\" strZipAsset=\"{4}\" isZipAsset=\"{5}\"/>", vData.ID, vData.Md5, vData.Path, vData.Size.ToString(), vData.zipAsset, vData.isZipAsset);
                        sw.WriteLine(strLine);
                    }

                    strLine = string.Format("</VersionAssets>");
                    sw.WriteLine(strLine);

                    sw.Flush();
                    sw.Close();
                }
                stream.Close();
            }

            // write zip rvl
            string strLocalDestinationZip = File_Path + "/" + RVL_ZIP;
            // The zip list records every entry in m_DicLoadedZipAssets, whatever its unzip status.
            using (FileStream streamZip = new FileStream(strLocalDestinationZip, FileMode.Create))
            {
                if (streamZip != null)
                {
                    StreamWriter sw = new StreamWriter(streamZip);
                    if (sw != null)
                    {
                        string strLine = string.Format("<VersionAssets ZipAssetVersion=\"{0}\" Language=\"{1}\">", mstrDestZipAssetVersion, mstrDestLangVersion);
                        sw.WriteLine(strLine);
                        var iDicIter = m_DicLoadedZipAssets.GetEnumerator();
                        while (iDicIter.MoveNext())
                        {
                            VersionAssetData vData = iDicIter.Current.Value;
                            strLine = string.Format("<VersionAsset ID=\"{0}\" Md5=\"{1}\" Path=\"{2}\" Size=\"{3}\" strZipAsset=\"{4}\" isZipAsset=\"{5}\"/>", vData.ID, vData.Md5, vData.Path, vData.Size.ToString(), vData.zipAsset, vData.isZipAsset);
                            sw.WriteLine(strLine);
                        }

                        strLine = string.Format("</VersionAssets>");
                        sw.WriteLine(strLine);

                        sw.Flush();
                        sw.Close();
                    }
                }
            }
        }
        catch (Exception e)
        {
            // The retry button calls OnUpdateResourceRetry, which retries downloading or reloads
            // the remote list instead of only rewriting the files.
            muiGuide.ShowMBox(4, Config.GetUdpateLangage("LocalWriteError"), OnUpdateResourceRetry, OnErrorQuit);
            LogSystem.LogWarning(e.ToString());
        }
	}
	
	private void OnWriteFileRetry()
	{
		WriteLocalRVL();
	}
	
	private void OnWriteFileIngore()
	{

	}
	
	private void OnWriteFileQuit()
	{
		UtilTools.QuitGame();
	}

	// /path/id
	private string GetAssetBundlePath( string id, string path)
	{
		// Produces root/path/id.unity3d, the same layout IsNeedUpdateAsset and CompareWithRVL
		// check.
		string File_Path = Config.GetAssetBundleRootPath();
		File_Path = UtilTools.StringBuilder(File_Path, "/", path, "/", (id + ".unity3d"));
		return File_Path; 
	}
    #endregion

    /// <summary>
    /// Looks up the Md5 of an asset in the static remote map and returns an empty string when the
    /// ID is absent, including after the map has been cleared at the end of an update.
    /// </summary>
    public static string GetAssetMd5(string strID)
    {
        lock (mRemoteSourceVersions)
        {
            if (mRemoteSourceVersions != null)
            {
                if (mRemoteSourceVersions.ContainsKey(strID))
                {
                    return mRemoteSourceVersions[strID].Md5;
                }
            }
        }

        return string.Empty;
    }
}
