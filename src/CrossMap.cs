/*
 * Keeps the icons of one minimap's objects, and their attack or defense prompt markers, in step
 * with position and state updates. Each Update overload looks up an entry by object ID in
 * mapObjectDatas. On first sight it creates a plain, buff or normal-NPC entry and calls Init on
 * it. Otherwise it calls the entry's Update and, when that returns false, disposes the entry and
 * drops it. ShowPrompt puts a prompt marker at a stored entry's coordinates, taking it from a pool
 * of hidden markers or cloning the attack or defense template. A one-second repeating timer
 * registered under key moves expired markers back to that pool, and Dispose stops the timer and
 * destroys every entry and marker.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CrossMap
{
    /// <summary>
    /// Timer key: the constructor registers the prompt-collect timer under it, and Dispose stops
    /// the timer with the same value.
    /// </summary>
    private string key;
    /// <summary>
    /// Live map entries keyed by object ID; GetClickObjectID and Dispose walk it by index through
    /// GetKey.
    /// </summary>
    private DictionaryEx<string, MapObjectData> mapObjectDatas = new DictionaryEx<string, MapObjectData>();
    private MapData.MapConfigData mapConfig;

    /// <summary>
    /// Markers currently in use; the collect timer scans this list and moves each one whose Hide
    /// reports expiry into mapPromptObjects4Hide.
    /// </summary>
    private List<MapData.MapPromptObject> mapPromptObjects4Show = new List<MapData.MapPromptObject>();
    /// <summary>
    /// Pool of expired markers; GetMapPromptObject reuses the first one of the requested prompt
    /// type before cloning a template.
    /// </summary>
    private List<MapData.MapPromptObject> mapPromptObjects4Hide = new List<MapData.MapPromptObject>();

    /// <summary>
    /// When false, ShowPrompt returns at once; the short constructor leaves it false.
    /// </summary>
    private bool SupportPrompt;

    private GameObject objectRoot;       //物体父节点

    private UILabel lbl_Photo;          //泡泡文本

    private UISprite mapObject_Photo;     //地图中的物体

    /// <summary>
    /// Seconds a marker stays up after its last Show; passed to every MapPromptObject as
    /// last_timer.
    /// </summary>
    private float promptLast;

    /// <summary>
    /// Template cloned for ATTACK prompts.
    /// </summary>
    private GameObject attackPromptObject;

    /// <summary>
    /// Template cloned for DEFENSE prompts.
    /// </summary>
    private GameObject defensePromptObject;

    /// <summary>
    /// Icon-only form: prompts off, no templates and no label, so buff and NPC entries get no
    /// countdown label.
    /// </summary>
    public CrossMap(string _key, MapData.MapConfigData _data, UISprite _sp) :
        this(_key, _data, _sp, false, 0, null, null)
    { }

    public CrossMap(string _key, MapData.MapConfigData _data, UISprite _sp, bool _support, float _promptLast, GameObject atk, GameObject def) :
        this(_key, _data, _sp, _support, _promptLast, atk, def, null)
    { }

    public CrossMap(string _key, MapData.MapConfigData _data, UISprite _sp, bool _support, float _promptLast, GameObject atk, GameObject def, UILabel _lbl_Photo)
    {
        this.key = _key;
        this.mapConfig = _data;
        this.mapObject_Photo = _sp;
        this.SupportPrompt = _support;
        this.promptLast = _promptLast;
        this.attackPromptObject = atk;
        this.defensePromptObject = def;
        this.lbl_Photo = _lbl_Photo;

        // The template sprite must have a parent; that parent becomes the root under which prompt
        // markers are placed.
        this.objectRoot = _sp.transform.parent.gameObject;

        // Calls MapPromptObjectCollect once per second until Dispose destroys the timer under the
        // same key.
        TimerManager.AddTimerRepeat(this.key, 1.0f, MapPromptObjectCollect);
    }

    /// <summary>
    /// Walks backwards so that RemoveAt(i) does not shift entries not yet visited; null entries
    /// stay in the shown list.
    /// </summary>
    private void MapPromptObjectCollect()
    {
        int count = this.mapPromptObjects4Show.Count;
        if (count > 0)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                if (this.mapPromptObjects4Show[i] != null && this.mapPromptObjects4Show[i].Hide())
                {
                    this.mapPromptObjects4Hide.Add(this.mapPromptObjects4Show[i]);
                    this.mapPromptObjects4Show.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Returns the stored entry for objectID, or a new, unstored one chosen by type (buff, normal
    /// NPC, or the base class) with result set to true; the caller must store it. A null or empty
    /// ID returns null and leaves result untouched.
    /// </summary>
    private MapObjectData GetMapObjectData(string objectID, MapData.GVGObjTypes type, ref bool result)
    {
        if (string.IsNullOrEmpty(objectID))
            return null;
        MapObjectData data = null;
        this.mapObjectDatas.TryGetValue(objectID, out data);
        if (data == null)
        {
            if (type == MapData.GVGObjTypes.GVG_OBJ_TYPE_BUFF)
            {
                data = new MapBufferData(this.mapConfig, this.mapObject_Photo);
            }
            else if (type == MapData.GVGObjTypes.GVG_OBJ_TYPE_NORMALNPC)
            {
                data = new MapNormalNpcData(this.mapConfig, this.mapObject_Photo);
            }
            else
            {
                data = new MapObjectData(this.mapConfig, this.mapObject_Photo);
            }
            result = true;
        }
        else
            result = false;
        return data;
    }

    /// <summary>
    /// Reusing from the hidden pool comes first and skips the per-object check. Otherwise a fresh
    /// clone is made only if no shown marker already carries objectID, so a second request for a
    /// shown object returns null. Any marker returned is added to the shown list.
    /// </summary>
    private MapData.MapPromptObject GetMapPromptObject(MapData.GVGPromptObjType type, string objectID)
    {
        MapData.MapPromptObject promptObject = null;

        int count = this.mapPromptObjects4Hide.Count;
        int index = -1;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                // Matches by prompt type only, so a pooled marker may last have belonged to
                // another object; Show rewrites its objectID.
                if (this.mapPromptObjects4Hide[i] != null && this.mapPromptObjects4Hide[i].Equals(type))
                {
                    promptObject = this.mapPromptObjects4Hide[i];
                    index = i;
                    break;
                }
            }
        }

        if (index < 0)
        {
            bool isshow = false;
            count = this.mapPromptObjects4Show.Count;
            for (int i = 0; i < count; i++)
            {
                if (this.mapPromptObjects4Show[i] != null && this.mapPromptObjects4Show[i].Equals(objectID))
                {
                    isshow = true;
                    break;
                }
            }

            if (!isshow)
            {
                // The clone starts inactive because the MapPromptObject constructor hides it.
                if (type == MapData.GVGPromptObjType.ATTACK)
                    promptObject = new MapData.MapPromptObject(UnityEngine.Object.Instantiate(this.attackPromptObject) as GameObject, this.promptLast, objectID, type, this.objectRoot);
                else
                    promptObject = new MapData.MapPromptObject(UnityEngine.Object.Instantiate(this.defensePromptObject) as GameObject, this.promptLast, objectID, type, this.objectRoot);
            }
        }
        else
            this.mapPromptObjects4Hide.RemoveAt(index);

        if (promptObject != null)
            this.mapPromptObjects4Show.Add(promptObject);
        return promptObject;
    }

    public void ShowPrompt(string objectID)
    {
        // Nothing happens when prompts are off or when the ID was never stored through an Update
        // overload.
        if (!this.SupportPrompt)
            return;
        if (this.mapObjectDatas.ContainsKey(objectID))
        {
            MapObjectData data = this.mapObjectDatas[objectID];
            if (data != null)
            {
                // Defaults to ATTACK; an object in the player's own camp, as RelaSameCampByRole
                // decides, gets DEFENSE.
                MapData.GVGPromptObjType type = MapData.GVGPromptObjType.ATTACK;
                if (MapData.RelaSameCampByRole(data.GetCamp()))
                    type = MapData.GVGPromptObjType.DEFENSE;
                MapData.MapPromptObject promptObject = this.GetMapPromptObject(type, objectID);
                // Null when a marker for this object is already showing and no pooled one of this
                // type is free.
                if (promptObject != null)
                    promptObject.Show(data.X, data.Z, objectID);
            }
        }
    }

    /// <summary>
    /// Generic update for objects reported by type, position, camp and a dead flag where 1 means
    /// dead.
    /// </summary>
    public void Update(string objectID, MapData.GVGObjTypes type, float x, float z, int camp, int dead)
    {
        bool result = false;
        MapObjectData data = this.GetMapObjectData(objectID, type, ref result);
        if (data != null)
        {
            if (result)
            {
                // A boss or small dragon that is already dead when first reported is disposed
                // without being stored, so it never appears.
                if (dead == 1)
                {
                    if (type == MapData.GVGObjTypes.GVG_OBJ_TYPE_BOSS ||
                        type == MapData.GVGObjTypes.GVG_OBJ_TYPE_SMALLDRAGON)
                    {
                        data.Dispose();
                        return;
                    }
                }
                // First sight: store the new entry, then initialise it with the reported state.
                this.mapObjectDatas[objectID] = data;
                data.Init(x, z, camp, dead, objectID, type);
            }
            else
            {
                // A false result from the entry's Update means it leaves the map, so its display
                // is disposed and the key dropped.
                if (!data.Update(x, z, camp, dead))
                {
                    data.Dispose();
                    this.mapObjectDatas.Remove(objectID);
                }
            }
        }
    }

    /// <summary>
    /// Buff variant. A stored entry that is not a MapBufferData, such as an ID first reported
    /// through another overload, is left untouched.
    /// </summary>
    public void Update(MapData.BufferData data)
    {
        if (data == null)
            return;
        bool result = false;
        MapObjectData _data = this.GetMapObjectData(data.objectID, data.type, ref result);
        if (_data == null)
            return;
        MapBufferData mapBufferData = _data as MapBufferData;
        if (mapBufferData == null)
            return;
        if (result)
        {
            this.mapObjectDatas[data.objectID] = mapBufferData;
            // The shared lbl_Photo is the source the entry clones for its countdown label.
            mapBufferData.Init(this.lbl_Photo, data);
        }
        else
        {
            if (!mapBufferData.Update(data))
            {
                mapBufferData.Dispose();
                this.mapObjectDatas.Remove(mapBufferData.ObjectID);
            }
        }
    }

    /// <summary>
    /// Same flow as the buff overload but for MapNormalNpcData entries; a stored entry of another
    /// class is ignored.
    /// </summary>
    public void Update(MapData.NormalNpcData data)
    {
        if (data == null)
            return;
        bool result = false;
        MapObjectData _data = this.GetMapObjectData(data.objectID, data.type, ref result);
        if (_data == null)
            return;
        MapNormalNpcData mapBufferData = _data as MapNormalNpcData;
        if (mapBufferData == null)
            return;
        if (result)
        {
            this.mapObjectDatas[data.objectID] = mapBufferData;
            mapBufferData.Init(this.lbl_Photo, data);
        }
        else
        {
            if (!mapBufferData.Update(data))
            {
                mapBufferData.Dispose();
                this.mapObjectDatas.Remove(mapBufferData.ObjectID);
            }
        }
    }

    /// <summary>
    /// Linear scan that compares each entry with the clicked GameObject through the entry's Equals;
    /// returns string.Empty when nothing matches.
    /// </summary>
    public string GetClickObjectID(GameObject go)
    {
        int count = this.mapObjectDatas.Count;
        for (int i = 0; i < count; i++)
        {
            if (this.mapObjectDatas[this.mapObjectDatas.GetKey(i)] != null && this.mapObjectDatas[this.mapObjectDatas.GetKey(i)].Equals(go))
                return this.mapObjectDatas[this.mapObjectDatas.GetKey(i)].ObjectID;
        }
        return string.Empty;
    }

    /// <summary>
    /// Stops the timer first, because the lists are nulled below and MapPromptObjectCollect reads
    /// them without null checks. After this call every collection is null, so the instance must not
    /// be updated or queried again.
    /// </summary>
    public void Dispose()
    {
        TimerManager.DestroyTimer(this.key);

        this.mapConfig = null;

        this.objectRoot = null;
        this.mapObject_Photo = null;
        this.lbl_Photo = null;

        this.attackPromptObject = null;
        this.defensePromptObject = null;

        int count = 0;
        if (this.mapObjectDatas != null)
        {
            count = this.mapObjectDatas.Count;
            for (int i = 0; i < count; i++)
            {
                // Each non-null entry, then each shown and each pooled marker, is disposed before
                // its collection is cleared and released.
                if (this.mapObjectDatas[this.mapObjectDatas.GetKey(i)] != null)
                    this.mapObjectDatas[this.mapObjectDatas.GetKey(i)].Dispose();
            }
            this.mapObjectDatas.Clear();
            this.mapObjectDatas = null;
        }
        if (this.mapPromptObjects4Show != null)
        {
            count = this.mapPromptObjects4Show.Count;
            for (int i = 0; i < count; i++)
            {
                if (this.mapPromptObjects4Show[i] != null)
                    this.mapPromptObjects4Show[i].Dispose();
            }
            this.mapPromptObjects4Show.Clear();
            this.mapPromptObjects4Show = null;
        }
        if (this.mapPromptObjects4Hide != null)
        {
            count = this.mapPromptObjects4Hide.Count;
            for (int i = 0; i < count; i++)
            {
                if (this.mapPromptObjects4Hide[i] != null)
                    this.mapPromptObjects4Hide[i].Dispose();
            }
            this.mapPromptObjects4Hide.Clear();
            this.mapPromptObjects4Hide = null;
        }
    }
}
