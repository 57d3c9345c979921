using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads resources (Resources folder) over frames and hands each one, with its path, to the
/// caller's callback; null when there is none.
/// </summary>
public class ResourceLoadAsync : MonoSingleton<ResourceLoadAsync>
{
    public void Load(string path, Action<string, UnityEngine.Object> callback)
    {
        StartCoroutine(LoadRoutine(path, callback));
    }

    IEnumerator LoadRoutine(string path, Action<string, UnityEngine.Object> callback)
    {
        ResourceRequest request = Resources.LoadAsync(path);
        yield return request;
        if (callback != null)
        {
            callback(path, request.asset);
        }
    }
}
