using System;

/// <summary>
/// 地图属性 (MapPropertyList): how a map picture lies over its scene (offset, scale to scene
/// units) and how far the map screens may zoom it.
/// </summary>
[Serializable]
public class MapProperty
{
    public string mapId = string.Empty;
    public string mapName = string.Empty;
    public float offsetX;           // 地图原点在场景中的偏移
    public float offsetY;
    public float scaleToReal = 1f;  // 地图像素到场景单位
    public int viewSize = 100;      // 小地图显示大小
    public float oriScale = 1f;     // 初始缩放
    public float minScale = 0.5f;
    public float maxScale = 2f;
}
