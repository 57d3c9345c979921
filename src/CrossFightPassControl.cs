/*
 * Loads pass and obstacle tables from binary XML, then raises or lowers the obstacles of one pass
 * at runtime. Init fills two id-keyed tables. OpenCollisition resolves a pass id to its obstacle
 * records, starts an asynchronous effect load for each, and at once creates a dynamic unit
 * carrying that obstacle's map-collision grid. Each opened pass is kept in CreatUnitDic as a
 * UCreatUnit holding the spawned effects and units. CloseCollisition and Destroy hand those units
 * to Clear, which turns bOpen off so that late load callbacks do nothing.
 */
using System;
using System.Collections.Generic;
using TinyBinaryXml;
using UnityEngine;

public class CrossFightPassControl
{

    /// <summary>
    /// Runtime state of one opened pass; EffectList and DynamicList run parallel to obstacles,
    /// index for index.
    /// </summary>
    public class UCreatUnit  
    {
    public GameObject[] EffectList;
    public DynamicUnit[] DynamicList;
    public CrossFightPassData curData;
    /// <summary>
    /// Set true on open and false in Clear; pending load callbacks check it before spawning.
    /// </summary>
    public bool bOpen;
    public List<ObstaclesData> obstacles = new List<ObstaclesData>();

    }

    /// <summary>
    /// One pass row: Obstacles holds the obstacle ids taken from the comma-separated Pass
    /// attribute.
    /// </summary>
    public class CrossFightPassData {
        public string id;
        public List<string> Obstacles = new List<string>();

    }

    /// <summary>
    /// One obstacle row: a visual effect placed on the terrain, plus a map-collision id used for
    /// its blocking grid.
    /// </summary>
    public class ObstaclesData {
        public string id;
        public Vector3 effectPos;
        public float effectYRot;
        public float effectXScale;
        public string effectPath;
        public int mapCollisionId;
    }


    Dictionary<string, CrossFightPassData> crossFightPassDataList = new Dictionary<string, CrossFightPassData>();
    Dictionary<string, ObstaclesData> obstaclesDataList = new Dictionary<string, ObstaclesData>();
    /// <summary>
    /// Opened passes keyed by pass id; an id present here makes OpenCollisition return early.
    /// </summary>
    Dictionary<string, UCreatUnit> CreatUnitDic = new Dictionary<string, UCreatUnit>();
    

    /// <summary>
    /// Drops both data tables and releases the spawned effects and dynamic units of every opened
    /// pass through Clear.
    /// </summary>
    public void Destroy() {
        crossFightPassDataList.Clear();
        crossFightPassDataList = null;

        obstaclesDataList.Clear();
        obstaclesDataList = null;

        foreach (KeyValuePair<string, UCreatUnit> item in this.CreatUnitDic)
        {
            Clear(item.Value);
        }
 
    }

    /// <summary>
    /// Only obstaclesDataList is emptied first; pass rows overwrite existing ones by id, so a
    /// repeated ID keeps the last row read.
    /// </summary>
    public void Init(byte[] bytes) {
        obstaclesDataList.Clear();

        TbXmlDoc doc = TbXml.Load(bytes);
        TbXmlNode root = doc.docNode;
        List<TbXmlNode> crossFightPassNodes = root.GetNodes("Object/CrossFightPassData");
        if (crossFightPassNodes != null) {
            for (int i = 0; i < crossFightPassNodes.Count; i++) {
                TbXmlNode xmlNode = crossFightPassNodes[i];

                CrossFightPassData crossFightPassData = new CrossFightPassData();

                crossFightPassData.id = xmlNode.GetStringValue("ID");
                // Example: Pass "3,7" gives Obstacles ["3","7"]; when GetStringValue returns null,
                // the empty list from the field initializer stays.
                string passStr = xmlNode.GetStringValue("Pass");
                   if (passStr != null)                 {
                        string[] passSplit = passStr.Split(',');
                    if (passSplit != null)                        {
                                crossFightPassData.Obstacles = new List<string>(passSplit);
                        }
                    }

                crossFightPassDataList[crossFightPassData.id] = crossFightPassData;
            }
        }

        List<TbXmlNode> obstaclesNodes = root.GetNodes("Object/ObstaclesData");
        if (obstaclesNodes != null) {
            for (int i = 0; i < obstaclesNodes.Count; i++) {
                TbXmlNode xmlNode = obstaclesNodes[i];

                ObstaclesData obstaclesData = new ObstaclesData();
                obstaclesData.id = xmlNode.GetStringValue("ID");
                obstaclesData.effectPath = xmlNode.GetStringValue("EffectPath");
                // The y of this parsed position is later replaced by the sampled terrain height
                // when the effect spawns.
                obstaclesData.effectPos = UtilTools.ParseVector3(xmlNode.GetStringValue("EffectPos"));
                obstaclesData.effectYRot = xmlNode.GetFloatValue("EffectRot", 0);
                obstaclesData.effectXScale = xmlNode.GetFloatValue("EffectXScale", 0);
                obstaclesData.mapCollisionId = xmlNode.GetIntValue("MapCollision");

                obstaclesDataList[obstaclesData.id] = obstaclesData;
            }
        }

    }

    public CrossFightPassData GetCrossFightPassData(string id) {
        CrossFightPassData value = null;
        crossFightPassDataList.TryGetValue(id, out value);
        return value;
    }

    public ObstaclesData GetObstaclesData(string id) {
        ObstaclesData value = null;
        obstaclesDataList.TryGetValue(id, out value);
        return value;
    }

    /// <summary>
    /// Does nothing for null, empty or already-opened ids, or for ids with no pass row.
    /// </summary>
    public void OpenCollisition(string id)
    {
        if (string.IsNullOrEmpty(id)) return;

        if (CreatUnitDic.ContainsKey(id)) return;


        CrossFightPassData curData =  GetCrossFightPassData(id);

        if (curData != null){

            // The unit is registered before any asset loads, so a second call for the same id
            // during loading returns early.
            UCreatUnit UData = new UCreatUnit();
            if (!CreatUnitDic.ContainsKey(id)){
                CreatUnitDic.Add(id, UData);
            }

            int Leng = curData.Obstacles.Count;

            // Obstacle ids with no ObstaclesData row are skipped: Pass "3,7,9" with no row for 9
            // yields two obstacles, and the arrays below are sized 2.
            if (Leng > 0){

                UData.obstacles.Clear();
                for (int i = 0; i < Leng;i++)  {

                   ObstaclesData obstacles =   GetObstaclesData(curData.Obstacles[i]);
                    if (obstacles != null) {
                        UData.obstacles.Add(obstacles);
                    }
                }
            }

            UData.bOpen = true;

            Leng = UData.obstacles.Count;
            UData.EffectList = new UnityEngine.GameObject[Leng];
            UData.DynamicList = new DynamicUnit[Leng];
            for (int i = 0; i <Leng;i++)
            {
                // Copied per iteration so each load callback writes its own slot.
                int index = i;
                ResourceManager.LoadAsset(UData.obstacles[index].effectPath, delegate(VarStore args)
                {
                    GameObject objBody = args[0] as GameObject;
                    args.Collect();
                    // Spawns only if the pass is still open and the slot is empty; after Clear,
                    // bOpen is false and EffectList is null, so an asset that arrives late is
                    // dropped.
                    if (objBody != null && UData.bOpen && UData.EffectList != null && UData.EffectList[index] == null)
                    {
                        GameObject obj = UnityEngine.Object.Instantiate(objBody, Vector3.zero,
                            Quaternion.identity) as GameObject;
                            // Only x comes from data; y and z stay 1.
                            Vector3 s = Vector3.zero;
                            s.x = UData.obstacles[index].effectXScale;
                            s.y = 1;
                            s.z = 1;

                        // Tags the instance name with its collision id, e.g. the suffix "[12]" for
                        // mapCollisionId 12.
                        obj.transform.name = obj.transform.name + "[" + UData.obstacles[index].mapCollisionId + "]";

                        obj.transform.localScale = s;
                        obj.transform.rotation = Quaternion.Euler(0, UData.obstacles[index].effectYRot, 0);
                        // Writes the sampled height into the shared ObstaclesData record, so the
                        // stored position keeps it afterwards.
                        UData.obstacles[index].effectPos.y = GameScene.mainScene.SampleHeight(UData.obstacles[index].effectPos);
                        obj.transform.position = UData.obstacles[index].effectPos;

                        UData.EffectList[index] = obj;

                    }
                }, null);

                  
                 // Created synchronously, unlike the effect, at effectPos as it stands when this
                 // loop runs.
                 DynamicUnit u =    GameSceneManager.scene.CreateDynamicUnit(UData.obstacles[i].effectPos, ResourceDefine.OtherPath + "RoleRoot", 0.2f);
                 MapCollisionData info = MapCollisionManager.GetMapCollisionInfo(UData.obstacles[i].mapCollisionId);
                 // Without collision info the unit gets no grids; otherwise the MapCollision
                 // string is parsed into ints.
                 if (info == null)
                 {                 
                     u.grids = null;
                 }
                 else
                 {                     
                     u.grids = UtilTools.ParseInts(info.MapCollision);
                 }
                 UData.DynamicList[i] = u;
                  u.SetCustomCollision(true);

            }
            

        }

    }

    public void CloseCollisition(string id)
    {
        // Unknown ids are ignored; a known one has its effects and units released through Clear.
        if (CreatUnitDic == null) return;

        if (CreatUnitDic.ContainsKey(id))
        {
            Clear(CreatUnitDic[id]);
        }        
    }

    public void Clear(UCreatUnit Udata)
    {
        // Cleared first so asynchronous load callbacks from OpenCollisition stop spawning.
        Udata.bOpen = false;

        int Length = 0;
        if (Udata.EffectList != null)
        {
            Length = Udata.EffectList.Length;
            for (int i = 0; i < Length; i++)
            {
                if (Udata.EffectList[i] != null)
                {
                    DestroyUtils.GameDestory(Udata.EffectList[i]);
                    Udata.EffectList[i] = null;
                }
            }
            Udata.EffectList = null;
        }

        // Dynamic units are released only while a scene exists; each loses custom collision before
        // removal.
        if (Udata.DynamicList != null && GameSceneManager.scene != null)
        {
            Length = Udata.DynamicList.Length;
            for (int i = 0; i < Length; i++)
            {
                if (Udata.DynamicList[i] != null)
                {
                    Udata.DynamicList[i].SetCustomCollision(false);
                    GameSceneManager.scene.RemoveDynamicUnit(Udata.DynamicList[i]);
                    Udata.DynamicList[i] = null;
                }
            }
            Udata.DynamicList = null;
        }

    }


}
