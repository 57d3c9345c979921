using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 国家场景配置 (NationSceneIdDataList): a nation and the scenes of its map.
/// </summary>
[Serializable]
public class NationSceneIdData
{
    /// <summary>
    /// One scene on the nation map: whether the map shows it, its flag and guild name places, and
    /// the scenes one may be carried to from it ("sceneId:price,...").
    /// </summary>
    [Serializable]
    public class Data
    {
        public int sceneId;
        public bool bMapScene;                          // 在国家地图上显示
        public string flagSprite = string.Empty;        // 旗帜
        public Vector3 flagPos;                         // 旗帜位置
        public Vector3 guildNamePos;                    // 帮会名位置
        public string transferScenes = string.Empty;    // 可传送场景:价格

        /// <summary>
        /// True when one may be carried from this scene to the target; the price it costs.
        /// </summary>
        public bool IsTargetSceneValid(int targetSceneId, out int transferPrice)
        {
            Dictionary<string, int> targets = UtilTools.FormatKeyNumberDot(transferScenes);
            return targets.TryGetValue(targetSceneId.ToString(), out transferPrice);
        }
    }

    /// <summary>
    /// A chosen transfer, kept while the player confirms it.
    /// </summary>
    public class TransferParm
    {
        public int targetSceneId;
        public int transferPrice;
    }

    public int nationId;
    public string nationName = string.Empty;
    public List<Data> dataDic = new List<Data>();
}
