using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 场景ID对照 (SceneIDComparisionDataList): the server's scene id against the client's region
/// (map picture, name), with the map's special points and the scene's pick-up distance.
/// </summary>
[Serializable]
public class SceneIDComparisionData
{
    /// <summary>
    /// A marked place on the region map (a door, an npc).
    /// </summary>
    [Serializable]
    public class SpecialPoint
    {
        public string spriteName = string.Empty;
        public string targetPosName = string.Empty;
        public string entryLv = string.Empty;   // 进入等级（文字ID）
        public int lbSize = 20;                 // 文字大小
        public int anchor;                      // 文字在图标上方 0、下方 1
        public Vector3 pos;
    }

    public int serverRegionId;                      // 服务器场景ID
    public string regionId = string.Empty;          // 客户端区域ID（地图、配置）
    public string regionMapName = string.Empty;     // 区域名
    public float rotation;                          // 世界地图上的旋转
    public int pickupDistance;                      // 拾取距离，0 用默认
    public List<SpecialPoint> listSpecialPoints = new List<SpecialPoint>();
}
