/*
 * Shows the cross-server guild battle map for the current scene, driven by a CrossMap built from
 * the scene's map config. OnStart loads the attack and defense prompt effects asynchronously.
 * OnShow builds the map, whether or not those prompts exist yet, then subscribes to object
 * updates, prompt messages and the role's Camp property, and requests the full fight state. When
 * both prompts arrive while a map exists, the map is rebuilt with them. OnHide reverses the
 * subscriptions and disposes the map. Clicks on building or NPC markers are rate-limited and sent
 * to the server as check requests.
 */
using UnityEngine;
using System;
using SysUtils;

/// <summary>
/// 公会战参战界面
/// </summary>
public class WatchCrossMapContainers : SubUIObject
{
    public WatchCrossMapContainers(GameObject go) : base(go)
    {
    }

    UITexture map_tex = null;
    UISprite mapObject_Proto = null;

    private GameObject attackPromptObject = null;
    private GameObject defensePromptObject = null;

    private GameObject mapObject_root = null;
    /// <summary>
    /// Set true once OnStart has run; nothing in this class sets it back to false.
    /// </summary>
    private static bool _bclick = false;
    public static bool bClick
    {
        get
        {
            return _bclick;
        }
    }

    MapData.MapConfigData mapConfig = null;

    CrossMap map = null;

    /// <summary>
    /// Realtime of the last accepted click; starting at 0, the first accepted click is the first
    /// one more than 2 s after startup.
    /// </summary>
    float mapClickPoint = 0f;

    string attackEffectName = "UI_battle_fight";
    string defenseEffectName = "UI_battle_defense";
    public override void OnStart()
    {
        _bclick = true;
        map_tex = GetChild<UITexture>("offest/map");

        mapObject_Proto = GetChild<UISprite>("offest/data/clone");

        mapObject_root = GetChild("offest/data");

        // Prompt effects are created asynchronously. The fields stay null until the callback runs;
        // if the map was already shown, it is rebuilt once both prompts exist.
        UtilTools.InstantiateUIEffectLayer(mapObject_root.transform, attackEffectName, Vector3.one * 60f, Vector3.zero, (GameObject obj) => { 
			attackPromptObject = obj;
			if(attackPromptObject != null)
        			attackPromptObject.SetActive(false); 
			RebuildMapWithPrompts();
		}, LayerMask.NameToLayer("UI"), 1);
        UtilTools.InstantiateUIEffectLayer(mapObject_root.transform, defenseEffectName, Vector3.one * 60f, Vector3.zero, (GameObject obj) => { 
			defensePromptObject = obj;
			if(defensePromptObject != null)
        			defensePromptObject.SetActive(false); 
			RebuildMapWithPrompts();
		}, LayerMask.NameToLayer("UI"), 1);
    }

    private void RebuildMapWithPrompts()
    {
        // Does nothing until OnShow has built a map and both prompt callbacks have run. The first
        // prompt to arrive therefore never triggers a rebuild.
        if(map == null || attackPromptObject == null || defensePromptObject == null)
            return;
        map.Dispose();
        map = new CrossMap("WatchCrossMapContainers", mapConfig, mapObject_Proto,true, effectLastTime, attackPromptObject, defensePromptObject);
        // The same data refresh OnCamp uses, issued after swapping in the new map.
        CrossMapObjectData.RefershData();
    }

    public override void OnDestroy()
    {
        if(map_tex != null)
        {
            map_tex.material = null;
            map_tex = null;
        }

        mapObject_Proto = null;

        mapObject_root = null;
        
        if(map != null)
        {
            map.Dispose();
            map= null;
        }
    }

    public override void OnShow(params object[] args)
    {
        mapConfig = MapData.GetMapData(GameSceneManager.sceneID, false);

        // Without a config, nothing is built or subscribed and Active is left unchanged; OnHide's
        // removals and null checks still hold.
        if(mapConfig == null)
        {
            LogSystem.LogWarning("MapData don't Have this Data for scene id is ",GameSceneManager.sceneID);
            return;
        }

        Active = true;
        
        if(map_tex != null)
            UtilTools.SetMainTexture(map_tex,mapConfig.path);

        // The prompt objects may still be null here if their effects have not loaded;
        // RebuildMapWithPrompts replaces this map once both exist.
        map = new CrossMap("WatchCrossMapContainers", mapConfig, mapObject_Proto,true, effectLastTime, attackPromptObject, defensePromptObject);

        CrossMapObjectData.Add(OnCrossMapObjectCallBack);

        GuildCrossManager.crossMapObjectPromptCallBack.AppendCalls(OnCrossMapObjectPromptCallBack);
        // Requested after the callbacks are registered so that the replies reach them.
        GuildCrossManager.QueryCrossFightAllInfo();
        
        if(ObjectManager.mRole != null)
        {
            BindPropManager.BindProp(ObjectManager.mRole, "Camp", OnCamp, true);
        }
    }

    public override void OnHide()
    {
        CrossMapObjectData.Remove(OnCrossMapObjectCallBack);
        GuildCrossManager.crossMapObjectPromptCallBack.RemoveCalls(OnCrossMapObjectPromptCallBack);
        if(ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "Camp", OnCamp);
        }
        
        if(map != null)
        {
            map.Dispose();
            map = null;
        }
        
        TimerManager.DestroyTimer("CrossMapContainers->OnCrossFightCountDownCallBack");
        
        Active = false;
    }
    float effectLastTime = 3f;
    float MapClickCoolTime = 2f;
    string mBuild = "BUILDING-";
    string mNormal = "NormalNpc-";
    /// <summary>
    /// 响应用户鼠标点击
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        // Cooldown example: a click at 10.0 s is accepted and stored; the next one is accepted
        // only after 12.0 s. The time is stored even if the click hits no marker.
        if(Time.realtimeSinceStartup > mapClickPoint + MapClickCoolTime)
        {
            mapClickPoint = Time.realtimeSinceStartup;
            
            if(map != null)
            {
                string objectID = map.GetClickObjectID(go);
                if(!string.IsNullOrEmpty(objectID))
                {
                    // Only building and normal NPC markers send a check request and report the
                    // click as handled; all other markers return false.
                    if(objectID.Contains(mBuild)||objectID.Contains(mNormal))
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEAGUE_ROOM, (int)TrustTeamOperateType.CHECK_BUILDINGNPC, objectID);
                        return true;
                    }
                }
            }
        }
        
        return false;
    }
    
    void OnCamp(ZenvaLor.Interface.IGameSceneObj IObj)
    {
        if (ObjectManager.mRole == null)
			return;
        
        CrossMapObjectData.RefershData();
    }
    
#region BOSS被击杀

    /// <summary>
    /// boss更新数据回掉
    /// 
    /// 此方法被用来决定BOSS的存亡 和 显示几间
    /// </summary>
    void OnCrossMapObjectCallBack(params object[] args)
    {
        if(args == null)
            return;
        CrossMapObjectData data = args[0] as CrossMapObjectData;
                    
        if(data == null)
            return;
        
        if(map != null)
        {
            // Buff and normal NPC objects are ignored; every other type updates its marker's
            // position, camp and dead state.
            if(data.type == MapData.GVGObjTypes.GVG_OBJ_TYPE_BUFF)
                return;
            if(data.type == MapData.GVGObjTypes.GVG_OBJ_TYPE_NORMALNPC)
                return;
            map.Update(data.objectID,data.type,data.x ,data.z, data.camp, data.dead);
        }
    }

    void OnCrossMapObjectPromptCallBack(params object[] args)
    {
        if(args == null || args.Length != 2)
        {
            return;
        }

        VarList _list = args[0] as VarList;
        if(_list == null)
        {
            return;
        }
        // args[1] is the position in the list where the owner name starts.
        int index = (int)args[1];
        string ownerName = _list.GetString(index++);

        if(map != null)
            map.ShowPrompt(ownerName);
    }
    
#endregion
}
