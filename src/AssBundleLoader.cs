/*
 * Resolves a bundle name to an AssetBundle and hands it to a callback. If a ".unity3d" file exists
 * under the asset root, it is opened synchronously from disk. Failing that, a bundle listed in
 * streaming assets is fetched through the BundleLoader download queue; otherwise the callback gets
 * null at once. The second callback argument is the full file path on the disk paths but the bare
 * name on the download path.
 */
using UnityEngine;
using System.IO;
public class AssBundleLoader : MonoBehaviour
{
    static string mLocalRootPath = Config.GetAssetBundleRootPath();

    public static void LoadAsset(string strBundle, BundleLoader.LoadCallback callback)
    {
        string strLocalAssetPath = UtilTools.StringBuilder(mLocalRootPath, "/", strBundle, ".unity3d");
        if (!File.Exists(strLocalAssetPath))
        {
            if (!BundleManager.IsFileInStreamAssets(strBundle))
            {
                callback(null, strLocalAssetPath);
                return;
            }
            LoadAssetBundleWWW(strBundle, callback);
        }
        else
        {
            LoadAssetBundleFile(strLocalAssetPath, callback);
        }
    }

    /// <summary>
    /// Always goes through BundleLoader, even when a local file exists, so the result arrives on a
    /// later frame unless the bundle is found nowhere.
    /// </summary>
    public static void LoadAssetAsync(string strBundle, BundleLoader.LoadCallback callback)
    {
        LoadAssetBundleWWW(strBundle, callback);
    }

    private static void LoadAssetBundleWWW(string strBundle, BundleLoader.LoadCallback callback)
    {
        Instance.Get<BundleLoader>().LoadAsset(strBundle, (object[] para) =>
        {
            if (para != null)
            {
                WWW www = para[0] as WWW;
                // When para is non-null but the download failed or has no bundle, the callback
                // gets null.
                if (www != null && string.IsNullOrEmpty(www.error) && www.assetBundle != null)
                {
                    callback(www.assetBundle, strBundle);
                }
                else
                {
                    callback(null, strBundle);
                }
            }
            else
            {
                callback(null, strBundle);
            }
        });
    }

    private static void LoadAssetBundleFile(string strBundle, BundleLoader.LoadCallback callback)
    {
        // Synchronous load; a null bundle is only logged and is still passed on to the callback.
        AssetBundle bundle = AssetBundle.CreateFromFile(strBundle);
        if (bundle == null)
        {
            LogSystem.LogWarning("AssBundleLoader::LoadAssetBundleFile is null ", strBundle);
        }
        if (callback != null)
        {
            callback(bundle, strBundle);
        }
    }
}
