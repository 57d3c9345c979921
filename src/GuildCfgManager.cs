/*
 * Loads the guild building XML config asynchronously through ResourceManager and parses it into a
 * nested dictionary keyed by building type, then by level. It then reports completion through
 * UtilTools.OnStringFileLoaded using the shared loadStatus array. Init must run first. Both lookup
 * methods return null until parsing has filled the dictionary, or when the type or level is
 * absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;

/// <summary> 公会建筑的配置文件(支持多语言) </summary>
public class GuildCfgManager {

    public class GuildBuildConfigInfo {
        public int Level = -1;
        public String IconName = string.Empty;
        public String TexturePath = string.Empty;
        public int NeedExp = -1;
        public String GuildAchitectureName = string.Empty;
    }

    static System.Action mCompleteCallback;

    /// <summary>
    /// Overwritten for every Property node, so after loading it holds the MaxLevel of the last type
    /// parsed, not a per-type value.
    /// </summary>
    public static int maxLevel = -1;


    /// <summary>
    /// Number of files this manager loads; loadStatus is sized from it because it is declared
    /// first, giving one slot, index 0, for this file.
    /// </summary>
    static int totalNums = 1;
    static bool[] loadStatus = new bool[totalNums];

    /// <summary> 公会建筑类型 </summary>
    public enum GuildBuildType {
        /// <summary>
        /// Implicit values run from 0 (HALL) to 5 (DEVILDEMONPOOL); lookups cast these to int to
        /// match the XML "Type" key.
        /// </summary>
        HALL,
        MINEHOLE,
        TRADEPLACE,
        FOURSYMBOLSPAVILION,
        LIBRARYSPAVILION,
        DEVILDEMONPOOL,
    }

    /// <summary> 存储公会建筑配置数据<建筑类型， <建筑等级，建筑配置信息>></summary>
    public static Dictionary<int, Dictionary<int, GuildBuildConfigInfo>> guildBuildConfigDataDic = new Dictionary<int, Dictionary<int, GuildBuildConfigInfo>>();

    public static void Init(System.Action completeCallback) {
        // Clearing first means a repeated Init drops entries from a previous load instead of
        // mixing them.
        guildBuildConfigDataDic.Clear();
        mCompleteCallback = completeCallback;
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "guild_building_config", false, LoadGuildBuildConfig);
    }

    static void LoadGuildBuildConfig(VarStore args) {
        TextAsset ta = args[0] as TextAsset;
        // A missing asset still marks slot 0 done and notifies, so the completion path runs with
        // an empty dictionary.
        if (ta == null) {
            LogSystem.LogWarning("GuildBuildConfigManager::guild_building_config data Error!");
            loadStatus[0] = true;
            UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
            return;
        }
        TbXmlDocument xml = TbXml.Load(ta.bytes);
        TbXmlNode targetNode = xml.docNode;
        List<TbXmlNode> nodes = targetNode.GetNodes("Object/Property");
        if (nodes != null) {
            for (int i = 0; i < nodes.Count; i++) {
                Dictionary<int, GuildBuildConfigInfo> buildDic = new Dictionary<int, GuildBuildConfigInfo>();
                TbXmlNode buildTypeNode = nodes[i];
                int buildType = -1;
                buildType = buildTypeNode.GetIntValue("Type");
                maxLevel = buildTypeNode.GetIntValue("MaxLevel");
                List<TbXmlNode> buildNodes = buildTypeNode.GetNodes("Build");
                if (buildNodes != null) {
                    for (int j = 0; j < buildNodes.Count; j++) {
                        GuildBuildConfigInfo data = new GuildBuildConfigInfo();
                        TbXmlNode buildNode = buildNodes[j];
                        data.Level = buildNode.GetIntValue("Level");
                        // IconName is used as a format string: a value such as "icon_{0}" gets
                        // Language.LanguageVersion substituted at {0}.
                        data.IconName = string.Format(buildNode.GetStringValue("IconName"), Language.LanguageVersion);
                        data.TexturePath = buildNode.GetStringValue("TexturePath");
                        data.NeedExp = buildNode.GetIntValue("NeedExp");
                        data.GuildAchitectureName = buildNode.GetStringValue("GuildAchitectureName");

                        //把公会建筑信息,以等级值作为键放进字典里边
                        if (buildDic.ContainsKey(data.Level)) {
                            buildDic[data.Level] = data;
                        } else {
                            buildDic.Add(data.Level, data);
                        }

                    }
                }

                //把不同等级的公会建筑信息集合,以类型作为键放进公会建筑信息字典里
                if (guildBuildConfigDataDic.ContainsKey(buildType)) {
                    guildBuildConfigDataDic[buildType] = buildDic;
                } else {
                    guildBuildConfigDataDic.Add(buildType, buildDic);
                }
            }
        }

        loadStatus[0] = true;
        // The asset is released only after parsing, and the callback is signalled last, so
        // listeners see a filled dictionary.
        ResourceManager.UnloadAsset(args);
        UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
    }

    /// <summary> 获取公会建筑数据 </summary>
    public static GuildBuildConfigInfo GetGuildBuildConfigData(GuildBuildType type, int lv) {
        // For example, (MINEHOLE, 3) looks up type key 1, then level 3, and gives null if either
        // is missing.
        if (guildBuildConfigDataDic.ContainsKey((int)type)) {
            Dictionary<int, GuildBuildConfigInfo> levelDic = guildBuildConfigDataDic[(int)type];
            GuildBuildConfigInfo levelData = null;
            if (levelDic != null && levelDic.TryGetValue(lv, out levelData)) {
                return levelData;
            }
        }
        return null;
    }
    /// <summary> 获取公会建筑数据 </summary>
    public static GuildBuildConfigInfo GetGuildBuildConfigDataByIndex(int index, int lv) {
        // Same lookup as above but takes the raw type key, so values outside the enum simply yield
        // null.
        if (guildBuildConfigDataDic.ContainsKey(index)) {
            Dictionary<int, GuildBuildConfigInfo> levelDic = guildBuildConfigDataDic[index];
            GuildBuildConfigInfo levelData = null;
            if (levelDic != null && levelDic.TryGetValue(lv, out levelData)) {
                return levelData;
            }
        }
        return null;
    }




}
