using UnityEngine;

/// <summary>
/// 本地资源包列表 (BundleManager读取)
/// </summary>
public class AssetInfoVoList : ScriptableObject
{
    public AssetInfo[] assetInfos = new AssetInfo[0];
}
