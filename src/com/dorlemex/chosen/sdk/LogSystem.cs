// The callers name LogSystem both plainly and as com.dorlemex.chosen.sdk.LogSystem; this one
// line lets the plain name reach the same class (and Singleton<> beside it) from every file.
global using com.dorlemex.chosen.sdk;

using System;
using System.IO;
using System.Text;

namespace com.dorlemex.chosen.sdk
{
    /// <summary>
    /// The game's log: each call joins its arguments into one line, hands it to Unity's log and,
    /// once Init has named a file, appends it there too.
    /// </summary>
    public class LogSystem
    {
        /// <summary>
        /// The log file given to Init; empty until then.
        /// </summary>
        public static string LogFilePath = string.Empty;

        static StreamWriter mWriter;
        static bool mbUnityLog = true;
        static long mlMaxBytes;
        static readonly object mLock = new object();

        /// <summary>
        /// strPath: the log file, started afresh. bWriteFile: write lines to it. bUnityLog: pass
        /// lines to Unity's log. iMaxSizeKB: when the file grows past this size it starts over.
        /// </summary>
        public static void Init(string strPath, bool bWriteFile, bool bUnityLog, int iMaxSizeKB)
        {
            lock (mLock)
            {
                LogFilePath = strPath;
                mbUnityLog = bUnityLog;
                mlMaxBytes = (long)iMaxSizeKB * 1024;
                CloseFile();
                if (bWriteFile && !string.IsNullOrEmpty(strPath))
                {
                    string dir = Path.GetDirectoryName(strPath);
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    mWriter = new StreamWriter(new FileStream(strPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite), Encoding.UTF8);
                    mWriter.AutoFlush = true;
                }
            }
        }

        public static void Log(params object[] args)
        {
            string str = Join(args);
            if (mbUnityLog)
            {
                UnityEngine.Debug.Log(str);
            }
            WriteFile("[Log] ", str);
        }

        public static void LogWarning(params object[] args)
        {
            string str = Join(args);
            if (mbUnityLog)
            {
                UnityEngine.Debug.LogWarning(str);
            }
            WriteFile("[Warning] ", str);
        }

        public static void LogError(params object[] args)
        {
            string str = Join(args);
            if (mbUnityLog)
            {
                UnityEngine.Debug.LogError(str);
            }
            WriteFile("[Error] ", str);
        }

        /// <summary>
        /// Logs the arguments as an error, followed by the exception when there is one.
        /// </summary>
        public static void LogException(Exception e, params object[] args)
        {
            string str = Join(args);
            if (e != null)
            {
                str = str.Length > 0 ? str + "\n" + e.ToString() : e.ToString();
            }
            LogError(str);
        }

        /// <summary>
        /// The arguments are joined as they are, with no separator; null shows as "null".
        /// </summary>
        static string Join(object[] args)
        {
            if (args == null)
            {
                return "null";
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < args.Length; i++)
            {
                sb.Append(args[i] == null ? "null" : args[i].ToString());
            }
            return sb.ToString();
        }

        static void WriteFile(string strLevel, string str)
        {
            lock (mLock)
            {
                if (mWriter == null)
                {
                    return;
                }
                try
                {
                    if (mlMaxBytes > 0 && mWriter.BaseStream.Length > mlMaxBytes)
                    {
                        mWriter.BaseStream.SetLength(0);
                    }
                    mWriter.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + strLevel + str);
                }
                catch (IOException)
                {
                    CloseFile();
                }
            }
        }

        static void CloseFile()
        {
            if (mWriter != null)
            {
                try { mWriter.Dispose(); } catch (IOException) { }
                mWriter = null;
            }
        }
    }
}
