/*
 * Shows a small cross-server battle map with the fight's timer, kill counts, watcher count and
 * turret HP bars, and keeps a shared store of map objects built from server messages. OnStart
 * finds the child widgets and creates the two prompt effects. OnShow builds a new CrossMap,
 * subscribes every handler and then asks GuildCrossManager for the full state. OnHide undoes each
 * step of OnShow in the same pattern. CrossMapObjectData's static handlers unpack server VarLists
 * into one cached object per key and pass each object to every subscriber. The view is one of
 * those subscribers and forwards objects to CrossMap.Update.
 */
using UnityEngine;
using System;
using SysUtils;
using System.Collections.Generic;
using ZenvaLor.Interface;
using System.Text;

public class CrossMapContainers:SubUIObject
{
    UILabel last_time;
    UILabel team_kill;
    UILabel team_killed;
    UILabel person_kill;
    UILabel person_killed;
    UITexture map_tex;
    UISprite mapObject_Proto;
    GameObject attackPromptObject;
    GameObject defensePromptObject;
    GameObject mapObject_root;
    UILabel m_lblWatchCount;

    /// <summary>
    /// The two turret sliders and their labels show each side's total turret HP.
    /// OnTurretTotalHPCallBack decides which server camp goes on which slider.
    /// </summary>
    UISlider mSlider_BlueTurretTotalHP;
    UISlider mSlider_RedTurretTotalHP;
    UILabel mlbl_BlueTurretTotalHP;
    UILabel mlbl_RedTurretTotalHP;

    /// <summary>
    /// map exists only between OnShow and OnHide. A new CrossMap is built on each show and disposed
    /// on hide, so any handler that touches it checks for null first.
    /// </summary>
    MapData.MapConfigData mapConfig;
    CrossMap map;
    /// <summary>
    /// Reset in OnShow so the last-minute prompt in RefreshCountDown fires at most once per
    /// showing.
    /// </summary>
    bool bPromptCountDown = false;
    /// <summary>
    /// The effect names are loaded in OnStart. effectLastTime is the duration handed to CrossMap
    /// along with the two prompt objects.
    /// </summary>
    string attackEffectName = "UI_battle_fight";
    string defenseEffectName = "UI_battle_defense";
    float effectLastTime = 3f;

    public CrossMapContainers(GameObject go):base(go)
    { }

    public override void OnStart()
    {
        // Every widget path sits under the child "offest". A renamed child leaves its field null,
        // and most handlers test for null before writing.
        last_time = GetChild<UILabel>("offest/time");
        team_kill = GetChild<UILabel>("offest/team_kill");
        team_killed = GetChild<UILabel>("offest/team_killed");
        person_kill = GetChild<UILabel>("offest/person_kill");
        person_killed = GetChild<UILabel>("offest/person_killed");
        map_tex = GetChild<UITexture>("offest/map");
        mapObject_Proto = GetChild<UISprite>("offest/data/clone");
        mapObject_root = GetChild("offest/data");
        m_lblWatchCount = GetChild<UILabel>("offest/lblWatchCount");

        mSlider_BlueTurretTotalHP = GetChild<UISlider>("offest/TurretTotalHP/Blue");
        mSlider_RedTurretTotalHP = GetChild<UISlider>("offest/TurretTotalHP/Red");
        mlbl_BlueTurretTotalHP = GetChild<UILabel>("offest/TurretTotalHP/Blue/hp");
        mlbl_RedTurretTotalHP = GetChild<UILabel>("offest/TurretTotalHP/Red/hp");

        // Both prompt effects are parented under the data root at scale 60 on the UI layer. The
        // fields are set only inside the callbacks, which also hide the effects at once so they
        // stay invisible until CrossMap shows them.
        UtilTools.InstantiateUIEffectLayer(mapObject_root.transform, attackEffectName, Vector3.one * 60, Vector3.zero,
            (obj) =>
            {
                attackPromptObject = obj;
                if (attackPromptObject != null)
                {
                    attackPromptObject.SetActive(false);
                }
            }, LayerMask.NameToLayer("UI"));
        UtilTools.InstantiateUIEffectLayer(mapObject_root.transform, defenseEffectName, Vector3.one * 60, Vector3.zero, (obj) =>
        {
            defensePromptObject = obj;
            if (defensePromptObject != null)
            {
                defensePromptObject.SetActive(false);
            }
        }, LayerMask.NameToLayer("UI"));        
    }

    /// <summary>
    /// Clears widget references and disposes a map still alive if the view is destroyed without
    /// OnHide running. The texture's material is cleared before the reference is dropped.
    /// </summary>
    public override void OnDestroy()
    {
        last_time = null;
        team_kill = null;
        team_killed = null;
        person_kill = null;
        person_killed = null;
        m_lblWatchCount = null;

        mlbl_BlueTurretTotalHP = null;
        mlbl_BlueTurretTotalHP = null;
        mSlider_RedTurretTotalHP = null;
        mSlider_BlueTurretTotalHP = null;
        if (map_tex != null)
        {
            map_tex.material = null;
            map_tex = null;
        }
        mapObject_Proto = null;
        mapObject_root = null;
        if (map != null)
        {
            map.Dispose();
            map = null;
        }
    }

    public override void OnShow(params object[] args)
    {
        // No config for the current scene means nothing is subscribed and the view stays inactive.
        // OnHide still runs its removals, which then have nothing to remove.
        mapConfig = MapData.GetMapData(GameSceneManager.sceneID, false);
        if (mapConfig == null)
        {
            LogSystem.LogWarning("MapData don't Have this Data for scene id is ", GameSceneManager.sceneID);
            return;
        }
        Active = true;
        if (map_tex != null)
        {
            UtilTools.SetMainTexture(map_tex, mapConfig.path);
        }
        bPromptCountDown = false;
        // The name string, config, clone prototype and both prompt effects go to CrossMap, so the
        // prompt effects must already exist for the map to use them.
        map = new CrossMap("CrossMapContainers", mapConfig, mapObject_Proto, true, effectLastTime, attackPromptObject, defensePromptObject);
        // Add first replays every cached object to OnCrossMapObjectCallBack, so the new map draws
        // what is already known before any live update arrives.
        CrossMapObjectData.Add(OnCrossMapObjectCallBack);
        GuildCrossManager.crossMapObjectPromptCallBack.AppendCalls(OnCrossMapObjectPromptCallBack);
        GuildCrossManager.crossFightCountDownCallBack.AppendCalls(OnCrossFightCountDownCallBack);
        GuildCrossManager.crossFightPlayerInfoCallBack.AppendCalls(OnCrossFightPlayerInfoCallBack);
        GuildCrossManager.crossFightCampInfoCallBack.AppendCalls(OnCrossFightCampInfoCallBack);
        GuildCrossManager.crossLeagueWatchNumberShowCallBack.AppendCalls(OnWatchCountCallBack);
        GuildCrossManager.crossLeagueTurretTotalHPChangeCallBack.AppendCalls(OnTurretTotalHPCallBack);
        // The query is sent only after all six callbacks are appended, so each reply it triggers
        // finds a handler in place.
        GuildCrossManager.QueryCrossFightAllInfo();
        if (ObjectManager.mRole != null)
        {
            // Watches the role's Camp property. A camp change makes OnCamp replay all cached
            // objects to the map.
            BindPropManager.BindProp(ObjectManager.mRole, "Camp", OnCamp);
        }
    }

    public override void OnHide()
    { 
        // Each removal matches an append in OnShow. A missed removal would leave a static delegate
        // calling this view after it is hidden.
        CrossMapObjectData.Remove(OnCrossMapObjectCallBack);
        GuildCrossManager.crossMapObjectPromptCallBack.RemoveCalls(OnCrossMapObjectPromptCallBack);
        GuildCrossManager.crossFightCountDownCallBack.RemoveCalls(OnCrossFightCountDownCallBack);
        GuildCrossManager.crossFightPlayerInfoCallBack.RemoveCalls(OnCrossFightPlayerInfoCallBack);
        GuildCrossManager.crossFightCampInfoCallBack.RemoveCalls(OnCrossFightCampInfoCallBack);
        GuildCrossManager.crossLeagueWatchNumberShowCallBack.RemoveCalls(OnWatchCountCallBack);
        GuildCrossManager.crossLeagueTurretTotalHPChangeCallBack.RemoveCalls(OnTurretTotalHPCallBack);
        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "Camp", OnCamp);
        }
        if (map != null)
        {
            map.Dispose();
            map = null;
        }
        //stop count down
        TimerManager.DestroyTimer(UtilTools.StringBuilder("CrossMapContainers->OnCrossFightCountDownCallBack"));
        Active = false;
    }

    public override bool OnClick(GameObject go)
    {
        // A click on the minimap texture opens the full CrossGuildMapPanel, only if it is not
        // already open. It returns true so the click counts as handled even when the panel was
        // already open.
        if (map_tex != null && map_tex.gameObject == go)
        {
            if (!GUIManager.HasView<CrossGuildMapPanel>())
            {
                GUIManager.ShowView<CrossGuildMapPanel>();
            }
            return true;
        }
        return false;
    }

    void OnCamp(IGameSceneObj IObj)
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }
        // The role may be gone by the time the binding fires. With a role, every stored object is
        // sent again to all subscribers.
        CrossMapObjectData.RefershData();
    }

    void OnCrossMapObjectCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        CrossMapObjectData data = args[0] as CrossMapObjectData;
        if (data == null)
        {
            return;
        }
        if (map != null)
        {
            // Buff and normal-NPC entries are still kept in the shared store but are never drawn
            // on this minimap.
            if (data.type == MapData.GVGObjTypes.GVG_OBJ_TYPE_BUFF)
            {
                return;
            }
            if (data.type == MapData.GVGObjTypes.GVG_OBJ_TYPE_NORMALNPC)
            {
                return;
            }

            map.Update(data.objectID, data.type, data.x, data.z, data.camp, data.dead);
        }
    }

    void OnCrossMapObjectPromptCallBack(params object[] args)
    {
        // Like the other GuildCrossManager handlers, args is a VarList plus the index where this
        // message's fields begin. Here the one field read is the prompt type string.
        if (args == null || args.Length != 2)
        {
            return;
        }
        VarList varList = args[0] as VarList;
        if (varList == null)
        {
            return;
        }
        int Index = (int)args[1];

        string Type = varList.GetString(Index++);
        if (map != null)
        {
            map.ShowPrompt(Type);
        }
    }

    void OnCrossFightCountDownCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        VarList varList = args[0] as VarList;
        if (varList == null)
        {
            return;
        }
        int index = (int)args[1];
        // Two ints follow the start index: room state, then seconds left.
        GuildCrossData.RoomState state = (GuildCrossData.RoomState)varList.GetInt(index++);
        int second = varList.GetInt(index++);
        if (second > 0 && state == GuildCrossData.RoomState.ROOM_STATE_PLAY_ING)
        {
            if (last_time != null)
            {
                last_time.text = GameDefine.ConvertSecsToMinute(second);
            }
            // In the playing state the label is set at once and then refreshed by a named timer
            // counting down from second through RefreshCountDown.
            TimerManager.AddTimerCount(UtilTools.StringBuilder("CrossMapContainers->OnCrossFightCountDownCallBack"), second, RefreshCountDown);
        }
        else if ((second - 1) > 0 && state == GuildCrossData.RoomState.ROOM_STATE_PREPARE_ING)
        {
            // In the prepare state the full-screen countdown gets one second less, and only when
            // second is at least 2. For example, 10 shows a countdown of 9, and 1 shows nothing.
            GUIManager.ShowView<CountDownPanel>(CountDownPanel.CountDownData.GetData(second - 1, false, secondTypeTable: 2));
        }
    }

    void OnCrossFightPlayerInfoCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        VarList varList = args[0] as VarList;
        if (varList == null)
        {
            return;
        }
        int index = (int)args[1];
        // The personal kill count comes first, then the times killed.
        var killCount = varList.GetInt(index++);
        var killedCount = varList.GetInt(index++);
        if (person_kill != null)
        {
            person_kill.text = killCount.ToString();
        }
        if (person_killed != null)
        {
            person_killed.text = killedCount.ToString();
        }
    }

    void OnCrossFightCampInfoCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        VarList varList = args[0] as VarList;
        if (varList == null)
        {
            return;
        }
        int index = (int)args[1];
        // The fields are the camp, the first count, one skipped field, then the second count. If
        // the camp matches the role's, the first count is the team's kills. Otherwise the two
        // swap. For example, the fields camp=own, 12, skipped, 7 give kills 12 and killed 7, and
        // with an enemy camp they give kills 7 and killed 12.
        var camp = varList.GetInt(index++);
        int killedCount, killCount;
        if (MapData.RelaSameCampByRole(camp))
        {
            killCount = varList.GetInt(index++);
            index++;
            killedCount = varList.GetInt(index++);
        }
        else
        {
            killedCount = varList.GetInt(index++);
            index++;
            killCount = varList.GetInt(index++);
        }
        if (team_kill != null)
        {
            team_kill.text = killCount.ToString();
        }
        if (team_killed != null)
        {
            team_killed.text = killedCount.ToString();
        }
    }

    void OnWatchCountCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        VarList values = args[0] as VarList;
        if (values == null)
        {
            return;
        }
        // The watcher count is read from the fixed position 3 of the VarList, not from a passed
        // start index.
        int count = values.GetInt(3);
        m_lblWatchCount.text = count.ToString();
    }

    void OnTurretTotalHPCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }

        var values = args[0] as VarList;
        if (values == null)
        {
            return;
        }

        // Reading starts at fixed position 3: the camp type, blue HP, blue full HP, one skipped
        // field, then red HP and red full HP, with the HP values as Int64.
        int index = 3;
        int CampType = values.GetInt(index++);
        Int64 Blue_TotalHP = values.GetInt64(index++);
        Int64 Blue_Full_HP = values.GetInt64(index++);
        index++;
        Int64 Red_TotalHP = values.GetInt64(index++);
        Int64 Red_Full_HP = values.GetInt64(index++);

        // When the message's camp equals the viewer's camp, server blue goes to the blue slider.
        // Otherwise the two sides are drawn crossed over.
        if (CampType == GetSelfCamp())
        {
            // The slider value is current over full HP, for example 500 / 2000 = 0.25. The label
            // shows the raw current HP.
            float hpRatio = (float)Blue_TotalHP / Blue_Full_HP;
            mSlider_BlueTurretTotalHP.value = hpRatio;
            mlbl_BlueTurretTotalHP.text = Blue_TotalHP.ToString();

            hpRatio = (float)Red_TotalHP / Red_Full_HP;
            mSlider_RedTurretTotalHP.value = hpRatio;
            mlbl_RedTurretTotalHP.text = Red_TotalHP.ToString();
        }
        else
        {
            float hpRatio = (float)Blue_TotalHP / Blue_Full_HP;
            mSlider_RedTurretTotalHP.value = hpRatio;
            mlbl_RedTurretTotalHP.text = Blue_TotalHP.ToString();
            hpRatio = (float)Red_TotalHP / Red_Full_HP;
            mSlider_BlueTurretTotalHP.value = hpRatio;
            mlbl_BlueTurretTotalHP.text = Red_TotalHP.ToString();
        }
    }

    int GetSelfCamp()
    {
        // Spectators of a league war always count as camp 1. A player reads the WarCamp property,
        // and the result stays 0 when there is no current player.
        if (GuildCrossManager.IsLeagueWarWatch)
        {
            return 1;
        }
        IGameSceneObj gameObj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        int camp = 0;
        if (gameObj != null)
        {
            gameObj.QueryPropInt("WarCamp", ref camp);
        }
        return camp;
    }

    void RefreshCountDown(int count, params object[] args)
    {
        if (last_time != null)
        {
            last_time.text = GameDefine.ConvertSecsToMinute(count);
            // The first tick at or under 60 seconds opens the countdown prompt once. Later ticks
            // only update the label.
            if (count <= 60 && !bPromptCountDown)
            {
                bPromptCountDown = true;
                CrossTextPrompt.OpenCountDownPrompt(count);
            }
        }
    }
}

/// <summary>
/// A cross-map object's state: its key, type, camp, dead flag, map position and, for buffs and wild
/// monsters, a config string and respawn countdown. The static members hold every object seen and
/// notify subscribers on each change.
/// </summary>
public class CrossMapObjectData
{
    /// <summary>
    /// The defaults of -1 and -999 stay until a server handler fills the object in.
    /// </summary>
    public int camp = -1;
    public string objectID;
    public int dead = -1;
    public float x = -999f;
    public float z = -999f;
    public MapData.GVGObjTypes type;

    /// <summary>
    /// Holds the wild monster's type id as text, or the buff message's remind string.
    /// </summary>
    public string config;

    /// <summary>
    /// An absolute deadline in seconds, counted on the same scale as DateTime.Now.Ticks turned into
    /// a TimeSpan. Only its difference from the current time is ever used.
    /// </summary>
    long countDown = 0L;
    public void SetCountDown(long time)
    {
        // Stores now plus time. For example, now = S seconds and time = 30 store S + 30.
        var epoch2015 = new TimeSpan(DateTime.Now.Ticks);
        countDown = time + (long)epoch2015.TotalSeconds;
    }
    public int CountDown
    {
        get {
            // Returns the seconds left until the deadline, going negative once it has passed. With
            // a deadline of S + 30, it returns 20 at S + 10 and -5 at S + 35.
            var epoch2015 = new TimeSpan(DateTime.Now.Ticks);
            return (int)(countDown - (long)epoch2015.TotalSeconds);
        } 
    }

    /// <summary>
    /// Shared by all views. Each key holds one object that is updated in place, so a subscriber
    /// that keeps a reference sees later changes.
    /// </summary>
    static DictionaryEx<string, CrossMapObjectData> mapObjects = new DictionaryEx<string, CrossMapObjectData>();
    static UserDelegate CrossMapObjectCallBack = new UserDelegate();

    /// <summary>
    /// Drops the subscribers and the cached objects together.
    /// </summary>
    public static void Clear()
    {
        if (CrossMapObjectCallBack != null)
        {
            CrossMapObjectCallBack.ClearCalls();
        }

        if (mapObjects != null)
        {
            mapObjects.Clear();
        }
    }

    public static void Add(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
        {
            return;
        }
        // The new callback first gets every cached object in key order, then joins the delegate,
        // so it also receives every later update.
        int count = mapObjects.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; ++i)
            {
                callback(mapObjects[mapObjects.GetKey(i)]);
            }
        }
        CrossMapObjectCallBack.AppendCalls(callback);
    }

    public static void Remove(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
        {
            return;
        }
        CrossMapObjectCallBack.RemoveCalls(callback);
    }

    public static void RefershData()
    {
        // Sends every cached object to all subscribers again without changing any data.
        int count = mapObjects.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; ++i)
            {
                if (CrossMapObjectCallBack != null)
                {
                    CrossMapObjectCallBack.ExecuteCalls(mapObjects[mapObjects.GetKey(i)]);
                }
            }
        }
    }

    public static void OnCrossMapObjectCallBack(SysUtils.VarList args, int index)
    {
        if(args == null)
        {
            return;
        }
        int count = args.GetCount();
        // Each entry is one packed int, so the loop runs until the list ends. An entry with no
        // matching building is skipped but its int is still consumed.
        while (index < count)
        {
            sbyte iGVGObjType = 0; 
			sbyte iCampType = 0;  
			sbyte iIsDead = 0;   
			sbyte iRes = 0;
            int packedState = args.GetInt(index++);
            // The int splits into four signed bytes: the object type, a building id (in the
            // variable named iCampType), the dead flag, and the camp (in iRes).
            MathUtils.SplitByte((uint)packedState, ref iGVGObjType, ref iCampType, ref iIsDead, ref iRes);
           
            MapData.GVGObjTypes type = (MapData.GVGObjTypes)iGVGObjType;
            int id = iCampType;
			
            // Position comes from the building table, not from the message. The key is the table
            // entry's Key, so id.ToString() is only used when no entry is found, and such an entry
            // is skipped.
            GuildCrossData.MapBuildingPositionData posData = GuildCrossData.GetMapBuildingPositionData(id);
            string key = id.ToString();
            if (posData == null)
            {
                LogSystem.LogWarning("Not Find ", type, "  id = ", id, " in GVG_building.XML");
                continue;
            }
            else
            {
                key = posData.Key;
            }
            float x = posData.x;
            float z = posData.z;
            int dead = iIsDead;
            int camp = iRes;

            CrossMapObjectData data;
            // Creates the object the first time a key is seen. Later messages overwrite every
            // field of the same instance.
            mapObjects.TryGetValue(key, out data);
            if (data == null)
            {
                data = new CrossMapObjectData();
                mapObjects[key] = data;
            }
            data.objectID = key;
            data.type = type;
            data.camp = camp;
            data.dead = dead;
            data.x = x;
            data.z = z;
            // Each parsed entry notifies subscribers at once, so one message with N entries causes
            // N calls.
            if (CrossMapObjectCallBack != null)
            {
                CrossMapObjectCallBack.ExecuteCalls(data);
            }
        }
    }

    public static void OnCrossMapMotionalCallBack(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }
        int count = args.GetCount();
        while (index < count)
        {
            // Each dragon entry uses three fields: an object whose ToString is the key, a packed
            // dead/camp int, and a packed coordinate int.
            var Object = args.GetObject(index++);   //DragonID
            string Key = Object.ToString();
            short campType = 0; 
			short isDead = 0;  
			int packedState = args.GetInt(index++);
            MathUtils.SplitShort((uint)packedState, ref isDead, ref campType);
			int dead = isDead;
			int camp = campType;
			
            float x = 0;    //coordinate x
            float z = 0;    //coordinate y
			short xShot = 0;
			short zShot = 0;
			int coord = args.GetInt(index++); //x <<16 | y
            // The two shorts from the coordinate int are tenths of a unit, so shorts 1234 and -56
            // become 123.4 and -5.6.
            MathUtils.SplitShort((uint)coord, ref xShot, ref zShot);
			x = xShot;
			z = zShot;
            x /= 10f;
            z /= 10f;
			
            CrossMapObjectData data;
            mapObjects.TryGetValue(Key, out data);
            if (data == null)
            {
                data = new CrossMapObjectData();
                mapObjects[Key] = data;
            }
            data.objectID = Key;
            // The type is always set here and not read from the message.
            data.type = MapData.GVGObjTypes.GVG_OBJ_TYPE_CALLSMALLDRAGON;
            data.camp = camp;
            data.dead = dead;
            data.x = x;
            data.z = z;
            if (CrossMapObjectCallBack != null)
            {
                CrossMapObjectCallBack.ExecuteCalls(data);
            }
        }
    }

    public static void OnCrossMapPlayerCallBack(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }
        int count = args.GetCount();
        while (index < count)
        {
            // A player entry has the same layout as a dragon entry, except that the key is a
            // string id and the type is set to player.
            string id = args.GetString(index++);
			
            short campType = 0; 
			short isDead = 0;   
			int packedState = args.GetInt(index++);
            MathUtils.SplitShort((uint)packedState, ref isDead, ref campType);
			int dead = isDead;
			int camp = campType;
			
            float x = 0;    //coordinate x
            float z = 0;    //coordinate y
			short xShot = 0;
			short zShot = 0;
			int coord = args.GetInt(index++); //x <<16 | y
            MathUtils.SplitShort((uint)coord, ref xShot, ref zShot);
			x = xShot;
			z = zShot;
            x /= 10f;
            z /= 10f;
			
			
            CrossMapObjectData data;
            mapObjects.TryGetValue(id, out data);
            if (data == null)
            {
                data = new CrossMapObjectData();
                mapObjects[id] = data;
            }
            data.objectID = id;
            data.type = MapData.GVGObjTypes.GVG_OBJ_TYPE_PLAYER;
            data.camp = camp;
            data.dead = dead;
            data.x = x;
            data.z = z;
            if (CrossMapObjectCallBack != null)
            {
                CrossMapObjectCallBack.ExecuteCalls(data);
            }
        }
    }

    //服务器下发buff或者野怪，不再区分类型 只接收ID type刷新时间所需用
    public static void OnCrossMapWildManDataCallBack(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }
        int count = args.GetCount();
        while (index < count)
        {
            float x = 0, z = 0;
            // Each wild monster entry uses four ints: the id, the dead flag, the refresh time,
            // then the object type, which is cast straight into GVGObjTypes.
            int sontype = args.GetInt(index++);
            int isdead = args.GetInt(index++);
            string npcID = "NormalNpc-" + sontype;
            var posData = GuildCrossData.GetMapWildManPositionData(sontype);
            int refreshTime = args.GetInt(index++);
            int type = args.GetInt(index++);
            
            // All four ints are read before this check, so an entry missing from the table is
            // skipped without upsetting the reading of the next entry.
            if (posData == null)
            {
                LogSystem.LogWarning("Not Find ", MapData.GVGObjTypes.GVG_OBJ_TYPE_BUFF, ",  id = ", sontype, " in GVG_buff.XML");
                continue;
            }
            else
            {
                x = posData.x;
                z = posData.z;
                npcID = posData.Key;
            }

            // A positive flag from the server is stored as dead = 0, and zero or less as dead = 1.
            int dead = -1;
            if (isdead > 0)
            {
                dead = 0;
            }
            else
            {
                dead = 1;
            }
            CrossMapObjectData data;
            mapObjects.TryGetValue(npcID, out data);
            if (data == null)
            {
                data = new CrossMapObjectData();
                mapObjects[npcID] = data;
            }
            data.objectID = npcID;
            data.type = (MapData.GVGObjTypes)type;
            data.camp = 0;
            data.dead = dead;
            data.x = x;
            data.z = z;
            data.config = sontype.ToString();
            // The refresh time is taken as seconds from now, so CountDown later returns what
            // remains of it.
            data.SetCountDown(refreshTime);
            if (CrossMapObjectCallBack != null)
            {
                CrossMapObjectCallBack.ExecuteCalls(data);
            }
        }
    }

    //服务器下发buff或者野怪，不再区分类型 只接收ID type刷新时间所需用
    public static void OnCrossMapBuffDataCallBack(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }
        int count = args.GetCount();
        while (index < count)
        {
            float x = 0, z = 0;
            // Each buff entry uses a remind string, a packed int holding the buff id and dead
            // flag, and a refresh time.
            string remindType = args.GetString(index++);
            int sonIDAndIsDead = args.GetInt(index++);
            short sontype = 0; 
            short isdead = 0;
            // The buff id is also used as the table lookup, and the fallback key "BUFF-" plus the
            // id is replaced by the table's Key whenever an entry exists.
            MathUtils.SplitShort((uint)sonIDAndIsDead, ref sontype, ref isdead);//sonID and dead
            string buffID = "BUFF-" + (int)sontype;
            var posData = GuildCrossData.GetMapBuffPositionData(sontype);
            int refreshTime = args.GetInt(index++);
            
            if (posData == null)
            {
                LogSystem.LogWarning("Not Find ", MapData.GVGObjTypes.GVG_OBJ_TYPE_BUFF, ",  id = ", sontype, " in GVG_buff.XML");
                continue;
            }
            else
            {
                x = posData.x;
                z = posData.z;
                buffID = posData.Key;
            }

            int dead = isdead;
            CrossMapObjectData data;
            mapObjects.TryGetValue(buffID, out data);
            if (data == null)
            {
                data = new CrossMapObjectData();
                mapObjects[buffID] = data;
            }
            data.objectID = buffID;
            data.type = MapData.GVGObjTypes.GVG_OBJ_TYPE_BUFF;
            data.camp = 0;
            data.dead = dead;
            data.x = x;
            data.z = z;
            data.config = remindType;
            data.SetCountDown(refreshTime);
            if (CrossMapObjectCallBack != null)
            {
                CrossMapObjectCallBack.ExecuteCalls(data);
            }
        }
    }

}
