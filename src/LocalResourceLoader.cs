/*
 * Loads resources by path through ResourceLoadAsync, puts each loaded object into CacheObjects and
 * passes it on in a VarStore. Paths under the model or model-effect folders are queued in a static
 * list, with repeat requests for a queued path merged into one entry. A loader component's Update
 * then issues one queued load per frame. Other paths are loaded at once, so an active instance is
 * needed only for the queued kind.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Receives a VarStore holding the loaded object first and the file name second.
/// </summary>
public delegate void AssetCallBack(VarStore args);

/// <summary>
/// 通过配置文件获取本机文件,只用于StreamingAssets/0文件夹下面数据包
/// </summary>

public class LocalResourceLoader : MonoBehaviour
{
    /// <summary>
    /// A pending queued load: one path and every callback waiting for it.
    /// </summary>
    private struct LocalResourceInfo
    {
        public string resourcePath;
        public List<AssetCallBack> callBacks;

        public void Dispose()
        {
            resourcePath = string.Empty;
            callBacks.Clear();
        }
    }

    /// <summary>
    /// Static queue shared by every instance; OnDestroy on any instance empties it, dropping
    /// pending callbacks.
    /// </summary>
    private static List<LocalResourceInfo> localResourceList = new List<LocalResourceInfo>();

    private void Update()
    {
        if (localResourceList.Count > 0)
        {
            //只能每帧加载一个
            LocalResourceInfo lTemp = localResourceList[0];
            // Only the head entry is started per frame; it is removed after its load has been
            // issued.
            LoadAsset(lTemp);
            localResourceList.RemoveAt(0);
        }
    }

    private void OnDestroy()
    {
        localResourceList.Clear();
    }

    private static void LoadAsset(LocalResourceInfo tempInfo)
    {
        // After the load, each non-null callback gets its own new VarStore, and the callback list
        // is then cleared.
        ResourceLoadAsync.Instance.Load(tempInfo.resourcePath, (filename, o) =>
        {
            if (o != null)
            {
                CacheObjects.PushCache(filename, o);
            }

            if (tempInfo.callBacks != null)
            {
                for (int i = 0; i < tempInfo.callBacks.Count; ++i)
                {
                    if (tempInfo.callBacks[i] != null)
                    {
                        VarStore args = VarStore.CreateVarStore();
                        args.PushParams(o);
                        args.PushParams(filename);
                        tempInfo.callBacks[i](args);
                    }
                }

                tempInfo.Dispose();
            }
        });
    }

    //---------ResourceMgr--------
    private static void LoadAsset(string resourcepath, AssetCallBack callback)
    {
        // Unqueued path: the load starts immediately and the result goes to a single callback.
        ResourceLoadAsync.Instance.Load(resourcepath, (filename, o) =>
        {
            if (o != null)
            {
                CacheObjects.PushCache(filename, o);
            }

            if (callback != null)
            {
                VarStore args = VarStore.CreateVarStore();
                args.PushParams(o);
                args.PushParams(filename);

                callback(args);
            }
        });
    }

    //---------ResourceMgr--------



    //--------帮助函数-----------

    /// <summary>
    /// 检查数据包是否存在于某个文件夹中
    /// </summary>
    /// <param name="pResourcePath"></param>
    /// <returns></returns>
    private static int Contains(string pResourcePath)
    {
        // Linear search over pending entries; returns the index of the first matching path, or -1.
        for (int i = 0; i < localResourceList.Count; ++i)
        {
            if (localResourceList[i].resourcePath.Equals(pResourcePath))
            {
                return i;
            }
        }

        return -1;
    }
    //--------帮助函数-----------

    //---------ResourceMgr--------

    public static void Load(string resourcepath, AssetCallBack callback)
    {
        // An empty path or a null callback is rejected with a warning and nothing is loaded.
        if (string.IsNullOrEmpty(resourcepath) || callback==null)
        {
            LogSystem.LogWarning("Resource load info is not enough!");
            return;
        }
        // Only paths containing the model or model-effect folder are queued; everything else loads
        // immediately.
        if (!resourcepath.Contains(ResourceDefine.ModelPath) && !resourcepath.Contains(ResourceDefine.ModelEffectPath))
        {
            LoadAsset(resourcepath, callback);
        }
        else
        { 
            LocalResourceInfo info;
            // Only entries still pending are merged; a path requested again after its entry has
            // been dequeued gets a new entry.
            int i = Contains(resourcepath);
            if (i == -1)
            {
                info.resourcePath = resourcepath;
                info.callBacks = new List<AssetCallBack>();
                info.callBacks.Add(callback);
                localResourceList.Add(info);
            }
            else
            {
                // The struct is read as a copy whose list reference is shared with the stored
                // entry; writing the copy back keeps the stored entry in step.
                info = localResourceList[i];
                info.callBacks.Add(callback);
                localResourceList[i] = info;
            }
        }
    }
    //---------ResourceMgr--------
}
