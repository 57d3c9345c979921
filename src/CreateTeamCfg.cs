/*
 * Loads the "teamwork" XML config into a static dictionary keyed by ID and answers string lookups
 * from it. Init loads the asset asynchronously through ResourceManager, turns each Object/Property
 * node into a TeamRewardInfo, unloads the asset and then runs the callback. If data is already
 * present, Init runs the callback at once. Until loading finishes, both getters return empty
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TinyBinaryXml;

public class CreateTeamCfg
{
    /// <summary>
    /// Keyed by each node's ID string. Only the first row for a given ID is kept, and later
    /// duplicates are skipped.
    /// </summary>
    private static Dictionary<string,TeamRewardInfo> m_rewardDatas = new Dictionary<string, TeamRewardInfo>();

    public static void Init(Action completeCallback)
    {

        // An empty dictionary counts as "not loaded", so if the file yields no rows, every call
        // loads it again.
        if (m_rewardDatas.Count == 0)
        {
            ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "teamwork"), false, (_vs) =>
            {
                var asset = _vs[0] as TextAsset;
                // If the asset is missing or isn't a TextAsset, nothing is parsed, but the
                // callback below still runs.
                if (asset != null)
                {
                    TbXml xml = TbXml.Load(asset.bytes);
                    var root = xml.docNode;
                    var values = root.GetNodes("Object/Property");
                    for (int i = 0; i < values.Count; i++)
                    {
                        var node = values[i];
                        TeamRewardInfo rewardInfo = new TeamRewardInfo();
                        var id = node.GetStringValue("ID"); 
                        // Only Name and Time go through TextManager.GetString; all other fields
                        // keep the raw XML value.
                        rewardInfo.Name = TextManager.GetString(node.GetStringValue("Name"));
                        rewardInfo.SceneID = node.GetStringValue("SceneID");
                        rewardInfo.SceneType = node.GetStringValue("SceneType");
                        rewardInfo.Level = node.GetStringValue("Level");
                        rewardInfo.Time = TextManager.GetString(node.GetStringValue("Time"));
                        rewardInfo.Reset = node.GetStringValue("Reset");
                        rewardInfo.Map = node.GetStringValue("Map");
                        rewardInfo.Reward1 = node.GetStringValue("Reward1");
                        rewardInfo.Reward2 = node.GetStringValue("Reward2");
                        rewardInfo.Reward3 = node.GetStringValue("Reward3");
                        if (!m_rewardDatas.ContainsKey(id))
                        {
                            m_rewardDatas.Add(id, rewardInfo);
                        }
                    }

                }
                // The asset is unloaded once parsing is done; the parsed strings stay in the
                // dictionary.
                ResourceManager.UnloadAsset(_vs);
                if (completeCallback != null)
                {
                    completeCallback();
                }
            }, null);
        }
        else
        {
            if (completeCallback != null)
            {
                completeCallback();
            }
        }
    }

    /// <summary>
    /// _level 1, 2 or 3 picks Reward1, Reward2 or Reward3, so a _level of 2 returns Reward2. An
    /// unknown id or any other level gives an empty string.
    /// </summary>
    public static string GetConfigRewardByID(string id, int _level)
    {
        TeamRewardInfo info = null;
        m_rewardDatas.TryGetValue(id, out info);
        if (info == null)
        {
            return string.Empty;
        }
        if (_level == 1)
        {
            return info.Reward1;
        }
        else if (_level == 2) 
        {
            return info.Reward2;
        }
        else if (_level == 3)
        {
            return info.Reward3;

        }
        return string.Empty;
    }

    /// <summary>
    /// type 1–7 maps in order to Name, SceneID, SceneType, Level, Time, Reset and Map. Rewards are
    /// only reachable through GetConfigRewardByID, and any other type gives an empty string.
    /// </summary>
    public static string GetConfigByID(string id, int type)
    {
        TeamRewardInfo info = null;
        m_rewardDatas.TryGetValue(id, out info);
        if (info == null)
        {
            return string.Empty;
        }

        switch (type)
        {
            case 1:
                return info.Name;
            case 2:
                return info.SceneID;
            case 3:
                return info.SceneType;
            case 4:
                return info.Level;
            case 5:
                return info.Time;
            case 6:
                return info.Reset;
            case 7:
                return info.Map;
            default:
                break;
        }
        return string.Empty;
    }

    /// <summary>
    /// One config row, with every value kept as a string.
    /// </summary>
    public class TeamRewardInfo
    {
        public string Name;

        public string SceneID;

        public string SceneType ;

        public string Level ;

        public string Time;

        public string Reset ;

        public string Map ;

        public string Reward1;

        public string Reward2 ;

        public string Reward3;
    }
}
