/*
 * Fetches a text config from a URL through WebStreamLoader, retrying failed reads, and can also
 * cache the text on disk under an MD5 check. The five-argument Load first tries the local copy:
 * the cached bytes are stored reversed, so they are reversed back, decoded as UTF-8 and hashed,
 * and a match hands the cached text straight to the callback. On a miss, or with the two-argument
 * Load, OnLoadConfigFile starts a request, and OnConfigLoadCallback either retries, shows a
 * retry-or-quit box, or saves and forwards the content.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class LoadUnNecessaryConfig
{
    private string m_errorText { get; set; }
    private string m_showText { get; set; }
    private GuideUI m_guideUI { get; set; }
    private string m_path { get; set; }
    /// <summary>
    /// Counts failed reads in a row; it is reset to zero before the dialog, so a retry chosen by
    /// the user gets a fresh MAXCOUNT attempts.
    /// </summary>
    private int m_errorCount { get; set; }
    private bool m_exists { get; set; }

    private WebStreamLoader.OnWebReqCallBack m_OnCallBack;
    private string m_localFile { get; set; }
    private string m_localPath { get; set; }
    private string m_localMd5 { get; set; }
    /// <summary>
    /// This is plain concatenation, so m_localPath must end with a separator for the file to land
    /// inside that directory.
    /// </summary>
    private string m_localFilePath { get { return m_localPath + m_localFile; } }
    /// <summary>
    /// Number of automatic retries after a failure; with the default of 3, up to four requests run
    /// before the dialog appears.
    /// </summary>
    private int MAXCOUNT;
    public LoadUnNecessaryConfig(GuideUI guideUI, string showText, string errorText, int repeatCount = 3)
    {
        m_guideUI = guideUI;
        m_showText = showText;
        m_errorText = errorText;
        MAXCOUNT = repeatCount;
        m_errorCount = 0;
    }

    public virtual void Load(string path, WebStreamLoader.OnWebReqCallBack onCallBack)
    {
        m_path = path;
        m_OnCallBack = onCallBack;
        m_exists = false;
        OnLoadConfigFile();
    }

    public virtual void Load(string path, string localPath, string localFile,string md5, WebStreamLoader.OnWebReqCallBack onCallBack)
    {
        m_path = path;
        m_OnCallBack = onCallBack;
        m_localPath = localPath;
        m_localFile = localFile;
        m_localMd5 = md5;
        m_exists = true;
        m_guideUI.ShowInfo(m_showText);
        string text = string.Empty;
        // text is filled only when the hashes match; on a miss it stays empty and the file is
        // fetched remotely.
        if (CompareMd5(m_localMd5, m_localFilePath, ref text))
        {
            if (m_OnCallBack != null)
            {
                m_OnCallBack(path, WebLoadStatus.WLS_SUCCESS, text);
            }
        }
        else
        {
            OnLoadConfigFile();
        }
    }

    private bool CompareMd5(string remoteMd5, string path, ref string text)
    {
        try
        {
            if (File.Exists(path))
            {
				byte[] bytes = File.ReadAllBytes(path);
				// OnSaveConfigFile writes cached files byte-reversed, so reversing them again
				// restores the UTF-8 bytes before hashing.
				System.Array.Reverse(bytes);
				string content = System.Text.Encoding.UTF8.GetString(bytes);
				string localMd5 = GetStringMd5(content);
                if (remoteMd5 == localMd5)
                {
                    text = content;
                    return true;
                }
            }
        }
        catch
        {
            return false;
        }
        return false;
    }

    private void OnLoadConfigFile()
    {
        // With a null or empty path nothing is requested and the callback never runs.
        if (!string.IsNullOrEmpty(m_path))
        {
            Instance.Get<WebStreamLoader>().ReadStream(m_path, OnConfigLoadCallback);
        }
    }

    private void OnConfigLoadCallback(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            // Example: with MAXCOUNT 3, failures one to three each trigger another request, and
            // the fourth failure reaches the dialog branch.
            if (m_errorCount < MAXCOUNT)
            {
                m_errorCount++;
                OnLoadConfigFile();
            }
            else
            {
	            // Without a guide UI the chain stops after the last retry and the callback is not
	            // called.
	            if(m_guideUI != null)
	            {
		            m_errorCount = 0;
	                m_guideUI.ShowMBox(3, m_errorText, OnLoadConfigFile, OnLoadDataQuit);
	            }
            }
        }
        else
        {
            // Saving runs before the callback, so a later Load finds the cached copy; the callback
            // still gets the content when the hash check refuses to save it.
            OnSaveConfigFile(strContent);
            if(m_OnCallBack != null)
            {
                m_OnCallBack(strUrl, eLoadStatus, strContent);
            }
        }
    }

    private void OnSaveConfigFile(string text)
    {
        try
        {
            // Nothing is cached unless a local path has been set by the five-argument Load.
            if (!string.IsNullOrEmpty(m_localPath))
            {
                if (!Directory.Exists(m_localPath))
                {
                    Directory.CreateDirectory(m_localPath);
                }
                string localMd5 = GetStringMd5(text);
                // Only content whose hash equals the expected MD5 is written; a mismatch shows an
                // error box instead.
                if (localMd5 == m_localMd5)
                {
                    LogSystem.LogWarning("LoadUnNecessaryConfig::OnSaveConfigFile ", m_localFilePath, " ", localMd5);
					byte[] str = System.Text.Encoding.UTF8.GetBytes(text);
					System.Array.Reverse(str);
					File.WriteAllBytes(m_localFilePath, str);
                }
                else
                {
                    LogSystem.LogWarning("LoadUnNecessaryConfig::OnSaveConfigFile Error ", m_localFilePath, " ", localMd5);
	                m_guideUI.ShowMBox(1, Config.GetUdpateLangage("PartDataDownloadError"));
                }
            }
        }
        catch(IOException)
        {
            LogSystem.LogError("LoadUnNecessaryConfig::OnSaveConfigFile ", m_localFilePath);
        }
    }

    private void OnLoadDataQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex digits, two per byte; for example,
    /// byte 10 becomes "0a".
    /// </summary>
    public string GetStringMd5(string strValue)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] asData = Encoding.UTF8.GetBytes(strValue);
            byte[] data = md5.ComputeHash(asData);
            string strResult = string.Empty;
            for (int i = 0; i < data.Length; i++)
            {
                strResult = UtilTools.StringBuilder(strResult, data[i].ToString("x2"));
            }
            return strResult;
        }
    }
}
