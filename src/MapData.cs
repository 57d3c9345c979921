/*
 * Holds the static map configuration table and shared helpers for minimap objects. Init fills the
 * table from an XML asset, GetMapData picks a config by scene id and size, and
 * GetMapObjectSpriteName builds an icon name from an object's type, camp and state. Camp tests go
 * through RelaSameCampByRole and Self, which read the current role. Nested types carry per-map
 * config, prompt markers with a display timeout, and update records for buffs and normal NPCs.
 * GetMapData returns only null until Init has completed.
 */
using System;
using System.Collections.Generic;

using TinyBinaryXml;
using UnityEngine;

/// <summary>
/// 自定义的地图数据类
/// </summary>
public class MapData
{
    /// <summary>
    /// 米空区 , 玲珑天界（旧界面解析会出问题，先打补丁）
    /// </summary>
    public const int Border_Qi_Chu = 50;

    /// <summary>
    /// 注释开始ID
    /// </summary>
    public const int CommentStart = 300;

    /// <summary>
    /// 注释结束ID
    /// </summary>
    public const int CommentEnd = 500;

    /// <summary>
    /// Config table keyed by ConfigID, such as "12_big" or "12_small"; filled only by Init.
    /// </summary>
    private static Dictionary<string, MapConfigData> mapConfigDatas = new Dictionary<string, MapConfigData>();

    /// <summary>
    /// Loads asynchronously and turns each Property node into a MapConfigData; a later node with
    /// the same id and size replaces an earlier one. The asset is unloaded and completeCallback
    /// runs whether or not parsing succeeded.
    /// </summary>
    public static void Init(Action completeCallback)
    {
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "CrossMapConfig", false, (VarStore args) =>
        {
            TextAsset asset = args[0] as TextAsset;
            if (asset != null)
            {
                TbXmlNode root = TbXml.Load(asset.bytes).docNode;
                List<TbXmlNode> nodes = root.GetNodes("Object/Property");
                if (nodes != null)
                {
                    int count = nodes.Count;
                    for (int i = 0; i < count; i++)
                    {
                        TbXmlNode item = nodes[i];
                        MapConfigData configData = new MapConfigData();
                        configData.id = item.GetIntValue("ID", 0);
                        configData.big = item.GetIntValue("Big", 0) == 1;
                        configData.name = item.GetStringValue("Name");
                        // Path holds a format placeholder that is filled with the current language
                        // version.
                        configData.path = string.Format(item.GetStringValue("Path"), Language.LanguageVersion.ToString());
                        configData.x_Scale = item.GetFloatValue("X_Scale", 0);
                        configData.y_Scale = item.GetFloatValue("Y_Scale", 0);
                        configData.x_Offest = item.GetFloatValue("X_Offest", 0);
                        configData.y_Offest = item.GetFloatValue("Y_Offest", 0);
                        configData.angle = item.GetFloatValue("Angle", 0);
                        MapData.mapConfigDatas[configData.ConfigID] = configData;
                    }
                }
                else
                {
                    LogSystem.LogWarning("Xml node error , not found Property Node in GloryAuraConfig!");
                }
            }
            else
            {
                LogSystem.LogWarning("Config error , not found GloryAuraConfig!");
            }
            ResourceManager.UnloadAsset(args);
            if (completeCallback != null)
                completeCallback();
        }, null);
    }

    /// <summary>
    /// 得到地图数据
    /// </summary>
    public static MapConfigData GetMapData(int id, bool big = false)
    {
        MapConfigData md = null;
        // Ids of 1024 or more are replaced by the current scene's ProtoSceneID, and that value, if
        // at most CommentStart, is reduced modulo Border_Qi_Chu. For example, id 2000 with
        // ProtoSceneID 123 gives 23 and the key "23_small", while ProtoSceneID 350 stays 350. Ids
        // below 1024 are used as given.
        if (id >= 1024 && GameSceneManager.mScene != null)
        {
            GameSceneManager.mScene.QueryPropInt("ProtoSceneID", ref id);
            if (id <= CommentStart)
            {
                //玲珑天界
                id = id % Border_Qi_Chu;
            }
        }
        string key = id + (big ? "_big" : "_small");
        MapData.mapConfigDatas.TryGetValue(key, out md);
        // Null when Init has not run or the key is absent.
        return md;
    }

    /// <summary>
    /// Builds names from a base plus "_same" or "_diff" (own camp or not) and "_small" or "_big",
    /// where a missing or non-big config counts as small. A living enemy turret on a big map gives
    /// "fulltower_diff_big", and a dead one "poortower_big". Null data and types outside the
    /// switch, such as BATMAN, keep the default "player_same_small".
    /// </summary>
    public static string GetMapObjectSpriteName(MapObjectData data)
    {
        string spName = "player_same_small";
        if (data != null)
        {
            MapData.GVGObjTypes type = data.Type;
            string same_diff = MapData.RelaSameCampByRole(data.GetCamp()) ? "_same" : "_diff";
            string big_small = string.Empty;
            if (data.Config == null || !data.Config.big)
                big_small = "_small";
            else
                big_small = "_big";
            switch (type)
            {
                case MapData.GVGObjTypes.GVG_OBJ_TYPE_PLAYER:
                    {
                        // The player's own icon ignores camp.
                        if (MapData.Self(data.ObjectID))
                            spName = "self" + big_small;
                        else
                            spName = "player" + same_diff + big_small;
                    }
                    break;
                case MapData.GVGObjTypes.GVG_OBJ_TYPE_TURRET:
                    {
                        spName = data.Dead ? "poortower" + big_small : "fulltower" + same_diff + big_small;
                    }
                    break;
                case MapData.GVGObjTypes.GVG_OBJ_TYPE_CRYSTAL:
                    {
                        spName = data.Dead ? "poortower" + big_small : "fulltower" + same_diff + big_small;
                    }
                    break;
                case MapData.GVGObjTypes.GVG_OBJ_TYPE_BASELAND:
                    {
                        spName = data.Dead ? "poorbase" + same_diff + big_small : "fullbase" + same_diff + big_small;
                    }
                    break;
                case MapData.GVGObjTypes.GVG_OBJ_TYPE_REVIVE:
                    {
                        // Revive names take only the camp suffix; the boss, normal NPC and small
                        // dragon names below are fixed.
                        spName = "revive" + same_diff;
                    }
                    break;
                case MapData.GVGObjTypes.GVG_OBJ_TYPE_BOSS:
                    {
                        spName = "boss";
                    }
                    break;
                case MapData.GVGObjTypes.GVG_OBJ_TYPE_NORMALNPC:
                    {
                        spName = "kulou";
                    }
                    break;
                case MapData.GVGObjTypes.GVG_OBJ_TYPE_SMALLDRAGON:
                    {
                        spName = "bossLong";
                    }
                    break;
                case MapData.GVGObjTypes.GVG_OBJ_TYPE_CALLSMALLDRAGON:
                    {
                        spName = "xiaolong" + same_diff;
                    }
                    break;
                case MapData.GVGObjTypes.GVG_OBJ_TYPE_BUFF:
                    {
                        // Buff icons come from NPCManager by BuffID; an entry that is not a
                        // MapBufferData keeps the default name.
                        MapBufferData bufferData = data as MapBufferData;
                        if (bufferData != null)
                            spName = NPCManager.GetMapIcon(bufferData.BuffID);
                    }
                    break;
            }
        }
        return spName;
    }

    /// <summary>
    /// True only when a role exists and its uid equals the given non-empty ID.
    /// </summary>
    public static bool Self(string uid)
    {
        if (string.IsNullOrEmpty(uid))
            return false;
        if (ObjectManager.mRole == null)
            return false;
        return ObjectManager.mRole.mstrUid.Equals(uid);
    }

    /// <summary>
    /// While a league war is being watched, camp is lowered by one before the comparison, so camp 2
    /// is compared as 1. Returns false when there is no role.
    /// </summary>
    public static bool RelaSameCampByRole(int camp)
    {
        if (ObjectManager.mRole == null)
            return false;
        if (GuildCrossManager.IsLeagueWarWatch)
            camp -= 1;
        return ObjectManager.mRole.mCamp == camp;
    }

    /// <summary>
    /// Per-map, per-size display settings read from the XML config.
    /// </summary>
    public class MapConfigData
    {
        public int id;
        public bool big;
        public string name;
        public string path;
        public float x_Scale;
        public float y_Scale;
        public float x_Offest;
        public float y_Offest;
        public float angle;

        public MapConfigData()
        { }

        /// <summary>
        /// Same id-plus-suffix format that GetMapData builds; id 7 with big set gives "7_big".
        /// </summary>
        public string ConfigID
        {
            get
            {
                return this.id + (this.big ? "_big" : "_small");
            }
        }
    }

    /// <summary>
    /// One pooled on-map marker. Show places it and restarts its timeout, and Hide deactivates it
    /// only after last_timer seconds of real time have passed since the last Show. The two Equals
    /// overloads let CrossMap match it by prompt type or by object ID.
    /// </summary>
    public class MapPromptObject
    {
        private GameObject obj;
        private float show_timer;
        private float last_timer;
        private string objectID;
        private GVGPromptObjType type;
        private GameObject parent;

        /// <summary>
        /// Reused on every Show: x goes to local x and the map z goes to local y.
        /// </summary>
        private Vector3 position = Vector3.zero;

        public MapPromptObject(GameObject go, float last, string objectID, GVGPromptObjType type, GameObject _parent)
        {
            this.obj = go;
            this.last_timer = last;
            this.type = type;
            this.objectID = objectID;
            this.parent = _parent;
            if (this.obj != null)
                this.obj.SetActive(false);
        }

        public void Show(float x, float z, string objectID)
        {
            // A marker still inside its timeout is neither moved nor reactivated, so a repeated
            // Show only extends how long it stays up.
            if (Time.realtimeSinceStartup > (this.show_timer + this.last_timer) && this.obj != null)
            {
                // Setting transform.parent keeps world scale, so the local scale is saved and
                // restored to keep the template's size under the new parent.
                Vector3 scale = this.obj.transform.localScale;
                if (this.parent != null)
                    this.obj.transform.parent = this.parent.transform;
                this.position.x = x;
                this.position.y = z;
                this.obj.transform.localPosition = position;
                this.obj.transform.localScale = scale;
                if (!this.obj.activeSelf)
                    this.obj.SetActive(true);
            }
            // Always runs, so the marker now belongs to this object and its timeout restarts.
            this.objectID = objectID;
            this.show_timer = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Returns true when the marker has no object or has timed out; CrossMap then moves it to
        /// the hidden pool.
        /// </summary>
        public bool Hide()
        {
            if (this.obj == null)
                return true;

            if (Time.realtimeSinceStartup > (this.show_timer + this.last_timer))
            {
                if (this.obj.activeSelf)
                    this.obj.SetActive(false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overloads, not overrides of object.Equals: a GVGPromptObjType argument compares the
        /// type, and a string argument compares the object ID.
        /// </summary>
        public bool Equals(GVGPromptObjType _type)
        {
            return this.type == _type;
        }

        public bool Equals(string _objectID)
        {
            return this.objectID == _objectID;
        }

        public void Dispose()
        {
            if (this.obj != null)
            {
                DestroyUtils.GameDestory(this.obj);
                this.obj = null;
            }
            this.parent = null;
        }
    }

    /// <summary>
    /// Update record for a normal NPC; the constructor presets type to NORMALNPC so that CrossMap
    /// builds a MapNormalNpcData for it.
    /// </summary>
    public class NormalNpcData
    {
        public GVGObjTypes type;
        /// <summary>
        /// 物体ID
        /// </summary>
        public string objectID;
        /// <summary>
        /// 配置
        /// </summary>
        public string config;

        public int dead;
        /// <summary>
        /// When this is positive and the NPC is dead, MapNormalNpcData shows this many timer ticks
        /// as a countdown.
        /// </summary>
        public int countDown;
        /// <summary>
        /// X坐标
        /// </summary>
        public float x;
        /// <summary>
        /// 高度Z
        /// </summary>
        public float z;

        public NormalNpcData()
        {
            type = MapData.GVGObjTypes.GVG_OBJ_TYPE_NORMALNPC;
        }

        /// <summary>
        /// Copies only the state fields dead, countDown, x and z; type, objectID and config keep
        /// their values. A null argument is ignored.
        /// </summary>
        public void Copy(NormalNpcData data)
        {
            if (data == null)
                return;
            this.dead = data.dead;
            this.countDown = data.countDown;
            this.x = data.x;
            this.z = data.z;
        }
    }

    /// <summary>
    /// Buff counterpart of NormalNpcData, with the type preset to BUFF.
    /// </summary>
    public class BufferData
    {
        public MapData.GVGObjTypes type;
        /// <summary>
        /// 物体ID
        /// </summary>
        public string objectID;
        /// <summary>
        /// 配置
        /// </summary>
        public string config;

        public int dead;
        public int countDown;
        /// <summary>
        /// X坐标
        /// </summary>
        public float x;
        /// <summary>
        /// 高度Z
        /// </summary>
        public float z;

        public BufferData()
        {
            type = MapData.GVGObjTypes.GVG_OBJ_TYPE_BUFF;
        }

        /// <summary>
        /// Same partial copy as NormalNpcData.Copy: identity and config are not touched.
        /// </summary>
        public void Copy(BufferData data)
        {
            if (data == null)
                return;
            this.dead = data.dead;
            this.countDown = data.countDown;
            this.x = data.x;
            this.z = data.z;
        }
    }

    /// <summary>
    /// Object kinds. CrossMap gives BUFF and NORMALNPC their own entry classes and discards BOSS
    /// and SMALLDRAGON when they are first reported dead.
    /// </summary>
    public enum GVGObjTypes
    {
        GVG_OBJ_TYPE_PLAYER = 1,
        GVG_OBJ_TYPE_TURRET = 2,
        GVG_OBJ_TYPE_BASELAND = 3,
        GVG_OBJ_TYPE_REVIVE = 4,
        GVG_OBJ_TYPE_BOSS = 5,
        GVG_OBJ_TYPE_BUFF = 6,
        GVG_OBJ_TYPE_BATMAN = 7,

        GVG_OBJ_TYPE_NORMALNPC = 8, //小怪

        GVG_OBJ_TYPE_CRYSTAL = 9, //水晶
        GVG_OBJ_TYPE_SMALLDRAGON = 10, //小龙
        GVG_OBJ_TYPE_CALLSMALLDRAGON = 11, //召唤水晶
    }

    public enum GVGPromptObjType
    {
        ATTACK = 1,//想要攻击的物体
        DEFENSE = 2,//我方阵营的建筑或者npc可以防守
    }
}
