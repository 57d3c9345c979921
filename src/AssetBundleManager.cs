/*
 * Caches loaded AssetBundles by file name and unloads those left unused for three minutes. Keys
 * and entries live in two parallel lists that share indices, so every add and remove touches both
 * at the same position. Each entry stamps Time.realtimeSinceStartup when created and again on each
 * GetAssetBundle. Each call to TimerCheckClear advances a counter, and every 80th call sweeps out
 * stale entries.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AssetBundleManager
{
    #region BundleµÄbug,ÐÒºÃÓÃÀ´¼ì²é£¬±¨¸æ²é²»µ½bundleµÄbug
    public class Asset
    {
        private const float CLEAR_TIME = 3 * 60;

        private float m_time;

        public AssetBundle bundle;

        public Asset()
        {
            Reset();
        }

        internal void Reset()
        {
            m_time = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// True once more than 180 seconds have passed since the last Reset; e.g. a stamp of 100
        /// expires for any currentTime above 280.
        /// </summary>
        internal bool Check(float currentTime)
        {
            return (currentTime - m_time) > CLEAR_TIME;
        }

        /// <summary>
        /// Unloads with false, so objects already taken from the bundle stay in memory, then drops
        /// the reference.
        /// </summary>
        internal void Destroy()
        {
            Unload(false);
            bundle = null;
        }

        internal void Unload(bool value)
        {
            bundle.Unload(value);
        }
    }

    private static List<string> mKeys = new List<string>();

    private static List<Asset> mValues = new List<Asset>();

    private const int CHECK_TOTAL = 80 ;

    private static int Check_Count = 0;
    /// <summary>
    /// Unlike GetAssetBundle, this lookup leaves the idle timer untouched.
    /// </summary>
    public static Asset GetAssetBundleEditor(string strFileName)
    {
        int index = IndexOf(strFileName);
        if (index > -1)
        {
            Asset value = mValues[index];
            if (value != null)
                return value;
            else
                return null;
        }
        return null;
    }
    public static AssetBundle GetAssetBundle(string strFileName)
    {
        int index = IndexOf(strFileName);
        if (index > -1)
        {
            Asset value = mValues[index];
            // Touching the entry restarts its three-minute idle window.
            value.Reset();
            if (value != null)
                return value.bundle;
            else
                return null;
        }
        return null;
    }


    public static void AddAssetBundle(string strFileName, AssetBundle bundle)
    {
        // A second add under the same name is only logged; the new bundle is not stored.
        if (IndexOf(strFileName) == -1)
        {
            Asset asset = new Asset();
            asset.bundle = bundle;
            Add(strFileName, asset);
        }
        else {
            LogSystem.LogWarning("AssetBundleManager::AddAssetBundle is have same AssetBundle!");
        }
    }

    public static void UnloadAll(bool value)
    {
        // Passes the flag through to every bundle before emptying both lists.
        for (int i = 0; i < mValues.Count; i++)
        {
            Asset asset = mValues[i];
            asset.Unload(value);
        }
        mKeys.Clear();
        mValues.Clear();
    }

    public static void TimerCheckClear() {
        // Counter trace: it starts at 0 and rises by one per call, so the first sweep runs on the
        // 81st call; the reset to 0 followed by the increment leaves 1, so later sweeps run every
        // 80 calls.
        if (Check_Count >= CHECK_TOTAL)
        {
            float currentTime = Time.realtimeSinceStartup;
            //遍历所有元素,检验清理过时bundle
            for (int i = 0; i < mValues.Count; ++i)
            {
                Asset asset = mValues[i];
                if (asset.Check(currentTime))
                {
                    Remove(asset);
                    asset.Destroy();
                    // Removing shifts later entries down, so the index steps back to recheck the
                    // same slot.
                    --i;
                }
            }
            Check_Count = 0;
        }
        ++Check_Count;
    }

    private static int IndexOf(string path)
    {
        return mKeys.IndexOf(path);
    }

    private static void Add(string key, Asset value)
    {
        if (IndexOf(key) == -1)
        {
            mKeys.Add(key);
            mValues.Add(value);
        }
    }

    private static void Remove(string key)
    {
        int index = IndexOf(key);
        if (index > -1)
        {
            mKeys.RemoveAt(index);
            mValues.RemoveAt(index);
        }
    }

    private static void Remove(Asset value)
    {
        int index = mValues.IndexOf(value);
        if (index > -1)
        {
            mKeys.RemoveAt(index);
            mValues.RemoveAt(index);
        }
    }
    #endregion

}
