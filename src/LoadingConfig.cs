/*
 * Holds the loading-screen configuration read from an XML asset. Init parses scene ranges into
 * MapUnit entries and effect settings into EffectUnit entries, and keeps both in static
 * collections. GetEffectConfig maps a scene ID to a config ID through the first matching range,
 * then looks up that ID's effect. Lookups find nothing until Init's load callback has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;

public class LoadingConfig
{
    public class MapUnit
    {
        public int start;
        public int end;
        public List<int> configIDs;

        #region 配置解析函数
        /// <summary>
        /// 解析
        /// </summary>
        public List<int> ToArray(string content)
        {
            // Returns null for a null or empty string. Otherwise each comma-separated piece is
            // parsed by UtilTools.IntParse, so "3,5,7" gives [3, 5, 7]. A non-empty string always
            // yields at least one element.
            if (!string.IsNullOrEmpty(content))
            {
                string[] contents = content.Split(',');
                if (contents != null)
                {
                    int length = contents.Length;
                    if (length > 0)
                    {
                        List<int> ss = new List<int>();
                        for (int i = 0; i < length; i++)
                        {
                            ss.Add(UtilTools.IntParse(contents[i]));
                        }
                        return ss;
                    }
                }
            }

            return null;
        }
        #endregion
        private bool Contains(int sceneID)
        {
            // Both bounds are inclusive: with start 100 and end 199, scenes 100 and 199 both
            // match.
            return sceneID >= start && sceneID <= end;
        }

        public int GetConfig(int sceneID)
        {
            if (Contains(sceneID))
            {
                // A range without a Config list maps to config ID 1.
                if (configIDs == null)
                {
                    return 1;
                }
                int length = configIDs.Count;
                // Random.Range with int arguments excludes the upper bound, so index runs from 0
                // to Count-1. For configIDs [3, 5] each call returns 3 or 5, and repeated calls
                // for the same scene can differ.
                int index = UnityEngine.Random.Range(0, length);
                return configIDs[index];
            }

            // -1 means no match; GetEffectConfig treats any value above -1 as a hit.
            return -1;
        }
    }

    public class EffectUnit
    {
        public int id;
        public Vector3 position;
        public int scale;
        public string effect;
        public string texture;
    }

    private static List<MapUnit> maps = new List<MapUnit>();
    private static Dictionary<int, EffectUnit> effects = new Dictionary<int, EffectUnit>();

    public static void Init(Action callback)
    {
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "LoadingConfig", false,
        delegate(VarStore args)
        {
            TextAsset loadingsText = (TextAsset)args[0];
            TbXmlNode root = TbXml.Load(loadingsText.bytes).docNode;
            // A document without a root still fires the callback and leaves earlier maps and
            // effects in place.
            if (root == null)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            var mapsNode = root.GetNodes("Object/Scene");
            var effectsNode = root.GetNodes("Object/EffectConfig");
            if (mapsNode != null)
            {
                // Each collection is cleared only when its node list exists, so a file lacking one
                // section keeps the previous entries for it.
                maps.Clear();
                foreach (TbXmlNode child in mapsNode)
                {
                    MapUnit unit = new MapUnit();
                    unit.start = child.GetIntValue("Start");
                    unit.end = child.GetIntValue("End");
                    unit.configIDs = unit.ToArray(child.GetStringValue("Config"));

                    maps.Add(unit);
                }
            }

            if (effectsNode != null)
            {
                effects.Clear();
                foreach (TbXmlNode child in effectsNode)
                {
                    EffectUnit unit = new EffectUnit();
                    unit.id = child.GetIntValue("ID");                  
                    unit.position = UtilTools.ParseVector3(child.GetStringValue("Position"));
                    unit.scale = child.GetIntValue("Scale");
                    unit.effect = child.GetStringValue("Effect");
                    unit.texture = child.GetStringValue("Texture");
                    // Dictionary.Add throws on a repeated ID, which would end this callback before
                    // the asset is unloaded and the callback fires.
                    effects.Add(unit.id, unit);
                }
            }

            ResourceManager.UnloadAsset(args);
            if (callback != null)
            {
                callback();
            }
        });
    }



    public static EffectUnit GetEffectConfig(int sceneID)
    {
        if (maps == null)
        {
            return null;
        }

        int length = maps.Count;
        for (int i = 0; i < length; i++)
        {
            // Maps are scanned in file order and the first range containing the scene decides. If
            // that ID has no effect entry, the result is null and later ranges are not tried.
            int id = maps[i].GetConfig(sceneID);
            if (id > -1)
            {
                if (effects == null)
                {
                    return null;
                }
                EffectUnit eff = null;
                effects.TryGetValue(id, out eff);
                return eff;
            }
        }

        return null;
    }
}
