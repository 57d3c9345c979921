/*
 * Two NGUI panels for the cross-server guild battle: a live map and an end-of-battle results
 * screen. The map panel finds its template widgets and loads two prompt effects in OnStart. Each
 * OnShow builds a fresh CrossMap from the current scene's map data and subscribes to building
 * updates and prompt replies; OnHide unsubscribes and disposes that map. A building click,
 * throttled by a cooldown, asks GuildCrossManager for a prompt, and the reply comes back through a
 * callback that calls map.ShowPrompt. The results panel is filled by reading server VarLists in
 * order from an index, with the player's own camp on the blue side and every other camp on the red
 * side.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using SysUtils;

public class CrossGuildMapPanel : IView
{
    UITexture map_tex = null;
    UISprite mapObject_Proto = null;
    GameObject attackPromptObject = null;
    GameObject defensePromptObject = null;
    GameObject mapObject_root = null;
    UILabel countDown_Proto = null;

    /// <summary>
    /// Reloaded on every OnShow for the current scene; when it is null, OnShow returns early and no
    /// map is built.
    /// </summary>
    MapData.MapConfigData mapConfig = null;
    CrossMap map = null;
    UISprite closedBtn = null;

    string attackEffectName = "UI_battle_fight";
    string defenseEffectName = "UI_battle_defense";

    /// <summary>
    /// Passed unchanged to every CrossMap this panel creates.
    /// </summary>
    float effectLastTime = 3;

    /// <summary>
    /// Cooldown in seconds between accepted map clicks, measured with Time.realtimeSinceStartup.
    /// </summary>
    float MapClickCoolTime = 2;
    /// <summary>
    /// Time of the last accepted map click. OnShow sets it back to 0, so a click right after
    /// showing passes once more than 2 seconds have gone by since startup.
    /// </summary>
    float mapClickPoint = 0;
    public CrossGuildMapPanel()
        : base("CrossGuildMapPanel")
    {
        isDefault = true;
        uiFlag = UIVisibleFlags.DefaultFlags;
    }
    public override void OnStart()
    {
        //地图。
        map_tex = GetChild<UITexture>("offest/map");

        //地图建筑。
        mapObject_Proto = GetChild<UISprite>("offest/data/clone");
        if (mapObject_Proto != null)
        {
            // The template is hidden so that only the copies CrossMap makes from it are shown.
            mapObject_Proto.gameObject.SetActive(false);
        }
        mapObject_root = GetChild("offest/data");
        //倒计时 Prototype Label
        countDown_Proto = GetChild<UILabel>("offest/data/time");
        if (countDown_Proto != null)
        {
            countDown_Proto.gameObject.SetActive(false);
        }
        //加载被攻击提示框
        UtilTools.InstantiateUIEffectLayer(mapObject_root.transform, attackEffectName, Vector3.one * 100, Vector3.zero,
            delegate(GameObject obj) 
            {
                attackPromptObject = obj;
                if (attackPromptObject != null)
                {
                    attackPromptObject.SetActive(false);
                }
            }, LayerMask.NameToLayer("UI"), 1);
        //加载被保护提示框
        UtilTools.InstantiateUIEffectLayer(mapObject_root.transform, defenseEffectName, Vector3.one * 100, Vector3.zero,
            delegate(GameObject obj)
            {
                defensePromptObject = obj;
                if (defensePromptObject != null)
                {
                    defensePromptObject.SetActive(false);
                }
            }, LayerMask.NameToLayer("UI"), 1);

        //窗口关闭按钮。
        closedBtn = GetChild<UISprite>("closed");
    }

    public override void OnDestroy()
    {
        // The material reference is dropped before the texture field is cleared.
        if (map_tex != null)
        {
            map_tex.material = null;
            map_tex = null;
        }

        mapObject_Proto = null;
        mapObject_root = null;

        // OnDestroy also disposes the map, so it is released even when OnHide did not run first;
        // setting it to null stops a second Dispose.
        if (map != null)
        {
            map.Dispose();
            map = null;
        }
    }

    public override void OnShow()
    {
        // 上线后就拉取当前地图的建筑状态。
        mapConfig = MapData.GetMapData(GameSceneManager.sceneID, true);
        mapClickPoint = 0;
        if (mapConfig == null)
        {
            LogSystem.LogWarning("MapData don't Have this Data for scene id is ", GameSceneManager.sceneID);
            return;
        }

        if (map_tex != null)
        {
            // 地图资源。
            UtilTools.SetMainTexture(map_tex, mapConfig.path);
        }

        //实例化地图。
        map = new CrossMap("CrossGuildMapPanel", mapConfig, mapObject_Proto, true, effectLastTime, attackPromptObject, defensePromptObject, countDown_Proto);

        // OnHide removes these same two handlers. Both handlers check map for null, so a callback
        // that arrives with no map does nothing.
        CrossMapObjectData.Add(OnCrossMapObjectCallBack);

        GuildCrossManager.crossMapObjectPromptCallBack.AppendCalls(OnCrossMapObjectPromptCallBack);
    }


    public override void OnHide()
    {
        CrossMapObjectData.Remove(OnCrossMapObjectCallBack);
        GuildCrossManager.crossMapObjectPromptCallBack.RemoveCalls(OnCrossMapObjectPromptCallBack);
        //释放地图。
        if (map != null)
        {
            map.Dispose();
            map = null;
        }
    }

    /// <summary>
    /// The close button is checked first, so it is never throttled. Any other click is accepted
    /// only after the cooldown. Example: a click at 10.0 s is accepted, one at 11.5 s is dropped
    /// because 11.5 &gt; 12.0 is false, and one at 12.1 s is accepted. The timestamp updates even
    /// when the click hits no building.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == closedBtn.gameObject)
        {
            Hiding();
        }
        else if (Time.realtimeSinceStartup > mapClickPoint + MapClickCoolTime)
        {
            mapClickPoint = Time.realtimeSinceStartup;
            if (map != null)
            {
                // 遍历地图建筑点击事件。
                string objectID = map.GetClickObjectID(sender);
                if (!string.IsNullOrEmpty(objectID))
                {                    
                    // The answer comes back through OnCrossMapObjectPromptCallBack.
                    GuildCrossManager.QueryMapObjectPrompt(objectID);
                }
            }
        }
    }

    /// <summary>
    /// Only args[0] is read. Buff and normal-NPC objects are copied into typed records that carry
    /// config, countdown, dead flag and position. Every other type uses the Update overload that
    /// takes a camp instead.
    /// </summary>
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
            if (data.type == MapData.GVGObjTypes.GVG_OBJ_TYPE_BUFF)
            {
                MapData.BufferData buffData = new MapData.BufferData();
                buffData.objectID = data.objectID;
                buffData.config = data.config;
                buffData.dead = data.dead;
                buffData.countDown = data.CountDown;
                buffData.x = data.x;
                buffData.z = data.z;
                map.Update(buffData);
            }
            else if (data.type == MapData.GVGObjTypes.GVG_OBJ_TYPE_NORMALNPC)
            {
                MapData.NormalNpcData npcData = new MapData.NormalNpcData();
                npcData.objectID = data.objectID;
                npcData.config = data.config;
                npcData.dead = data.dead;
                npcData.countDown = data.CountDown;
                npcData.x = data.x;
                npcData.z = data.z;
                map.Update(npcData);
            }
            else
            {
                map.Update(
                    data.objectID,
                    data.type,
                    data.x,
                    data.z,
                    data.camp,
                    data.dead
                );
            }

        }
    }

    /// <summary>
    /// Expects exactly two arguments: a VarList and a boxed int index. The object ID is read at
    /// that index.
    /// </summary>
    void OnCrossMapObjectPromptCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        VarList retList = args[0] as VarList;        
        if (retList == null)
        {
            return;
        }
        // This is an unboxing cast, so args[1] must hold a boxed int.
        int dataIndex = (int)args[1];
        string objectID = retList.GetString(dataIndex++);

        if (map != null)
        {
            map.ShowPrompt(objectID);
        }
    }
}

/// <summary>
/// Results screen. Callers fill it through SetPlayerGridInfos and SetItemInfos; OnHide empties
/// every grid.
/// </summary>
public class CrossGuildOverPanel : IView
{
    /// <summary>
    /// One reward entry in the equip grid: an item id and its count.
    /// </summary>
    class Item
    {
        public string itemId;
        public int value;
    }

    /// <summary>
    /// The numeric order matters: guild.result is cast directly, so 0 means in progress, 1 victory,
    /// 2 draw and 3 loss.
    /// </summary>
    enum GVGGameResult
    {
        GVG_GAME_RESULT_DOING,      //游戏进行中
        GVG_GAME_RESULT_VICTORY,    //游戏胜利
        GVG_GAME_RESULT_DOGFALL,    //游戏平局
        GVG_GAME_RESULT_LOSE,       //游戏失败
    };

    /// <summary>
    /// Fields shared by guild and player rows. The subclass type, not a field, decides how a grid
    /// row is drawn.
    /// </summary>
    class RankInfo
    {
        public int camp;
        public string name;
        public int kill_num;
        public int dead_num;
    }

    class GuildInfo:RankInfo
    {
        public int result;
        public int remain_base_land;
        public int remain_turret;
        public int score;
        public long turret_current_hp;
        public long turret_total_hp;
    }

    /// <summary>
    /// An empty subclass, so that SetGridItemInfo can tell player rows apart by type.
    /// </summary>
    class PlayerInfo : RankInfo
    {
    }

    GameObject mwin;
    GameObject mPingju;
    UIGrid mredgrid;
    UIGrid mbluegrid;
    UIGrid mequipGrid;
    GameObject mclose;
    UILabel mredlabel;
    UILabel mbluelabel;    

    UISlider mSlider_BlueTurretTotalHP;// 蓝方炮塔总血量
    UISlider mSlider_RedTurretTotalHP;// 红方炮塔总血量
    UILabel mlbl_BlueTurretTotalHP;
    UILabel mlbl_RedTurretTotalHP;
    GameObject mlblWatch;
    GameObject mfail;           // 非联赛观看 失败背板
    UITexture mFailTexture;     // 失败背板（大标题）
    GameObject mWatchResultRed;     // 联赛观看 红方结果
    UITexture mTextureWatchResultRed;// 红方结果字幕
    GameObject mWatchResultBlue;    // 联赛观看 蓝方结果
    UITexture mTextureWatchResultBlue; // 蓝方结果字幕

    /// <summary>
    /// Taken from the first int of the guild block. When true, guild score labels are not written.
    /// </summary>
    bool bPersonal = false;

    public CrossGuildOverPanel()
        : base("CrossGuildOverPanel")
    {
        uiFlag = UIVisibleFlags.DefaultFlags;
        isDefault = true;
        isHideMainView = true;
    }

    /// <summary>
    /// In league-watch mode this always returns 1, so camp 1 is shown as the blue "own" side.
    /// Otherwise it returns the current player's WarCamp property, or 0 when there is no current
    /// player. It is called again for every guild, player and row.
    /// </summary>
    int GetSelfCamp()
    {
        if (GuildCrossManager.IsLeagueWarWatch)
        {
            return 1;
        }

        IGameSceneObj selfObj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        int Camp = 0;
        if (selfObj != null)
        {
            selfObj.QueryPropInt("WarCamp", ref Camp);
        }

        return Camp;
    }

    /// <summary>
    /// Compared with player names to pick the "self" row style; returns an empty string when there
    /// is no role.
    /// </summary>
    string GetSelfName()
    {
        if (ObjectManager.mRole != null)
        {
            return ObjectManager.mRole.Name;
        }

        return string.Empty;
    }

    public override void OnStart()
    {
        mwin = GetChild("win");
        mWatchResultBlue = GetChild("blueWatch");
        mfail = GetChild("fail");
        mWatchResultRed = GetChild("redWatch");
        mPingju = GetChild("pingju");

        mFailTexture = GetChild<UITexture>("fail/Texture");
        mTextureWatchResultRed = GetChild<UITexture>("redWatch/Texture");
        mTextureWatchResultBlue = GetChild<UITexture>("blueWatch/Texture");

        mredgrid = GetChild<UIGrid>("redMember/redgrid");
        // Each grid draws its rows through the callback bound here; the data objects added later
        // are handed to it as item.oData.
        mredgrid.BindCustomCallBack(UpdateRedGridChangeItem);
        mredgrid.StartCustom();
        mbluegrid = GetChild<UIGrid>("blueMember/bluegrid");
        mbluegrid.BindCustomCallBack(UpdateBlueGridChangeItem);
        mbluegrid.StartCustom();
        mequipGrid = GetChild<UIGrid>("box/EquipPanel/grid");
        mequipGrid.BindCustomCallBack(UpdateEquipGridChangeItem);
        mequipGrid.StartCustom();

        mclose = GetChild("close");

        mredlabel = GetChild<UILabel>("redlabel");
        mbluelabel = GetChild<UILabel>("bluelabel");

        mlblWatch = GetChild("topback");
        mSlider_BlueTurretTotalHP = GetChild<UISlider>("TurretTotalHP/Blue");
        mSlider_RedTurretTotalHP = GetChild<UISlider>("TurretTotalHP/Red");
        mlbl_BlueTurretTotalHP = GetChild<UILabel>("TurretTotalHP/Blue/hp");
        mlbl_RedTurretTotalHP = GetChild<UILabel>("TurretTotalHP/Red/hp");
    }

    public override void OnShow()
    {
        base.OnShow();

        // The "topback" object is shown only outside league-watch mode.
        if (!GuildCrossManager.IsLeagueWarWatch)
        {
            mlblWatch.SetActive(true);
        }
        else
        {
            mlblWatch.SetActive(false);
        }

        // 跨服帮会战场景隐藏CG界面
        GUIManager.ShowSceneCG(true);
    }

    /// <summary>
    /// Both team grids are cleared, then the guild block and the player block are read with one
    /// shared cursor. The player block starts where the guild block ends. Layout: personal flag,
    /// guild count, 7 fields per guild, player count, 5 fields per player.
    /// </summary>
    public void SetPlayerGridInfos(VarList args, int p)
    {
        mredgrid.ClearCustomGrid();
        mbluegrid.ClearCustomGrid();

        SetGuildInfos(args, ref p);
        SetPlayerInfos(args, ref p);

        mredgrid.UpdateCustomView();
        mbluegrid.UpdateCustomView();
    }

    /// <summary>
    /// Reads a silver amount and an item string. Silver above zero becomes the first entry, under
    /// the id "CapitalGuild". New entries are appended to the grid, which is emptied only in
    /// OnHide.
    /// </summary>
    public void SetItemInfos(VarList args, int p)
    {
        int silver = args.GetInt(p++);
        string items = args.GetString(p++);

        Dictionary<string, int> itemDictionary = UtilTools.FormatKeyNumber(items);

        Item item;
        List<object> equipItemList = new List<object>();
        if (silver > 0)
        {
            item = new Item();
            item.itemId = "CapitalGuild";
            item.value = silver;

            equipItemList.Add(item);
        }
        if ((null != itemDictionary) && (itemDictionary.Count > 0))
        { 
            foreach (var pairs in itemDictionary)
            {
                item = new Item();
                item.itemId = pairs.Key;
                item.value = pairs.Value;

                equipItemList.Add(item);
            }
        }

        mequipGrid.AddCustomDataList(equipItemList);
        mequipGrid.UpdateCustomView();
        // With fewer than 6 entries, the scroll view springs to an offset that centers them. cellX
        // = 660/6 = 110, so 3 items give (660 - 330)/2 = 165 and 1 item gives (660 - 110)/2 = 275.
        // With six or more, the grid keeps its position.
        if (equipItemList.Count < 6)
        {
            int cellWidth = 660;
            int cellX = cellWidth / 6;

            UIScrollView mSV = NGUITools.FindInParents<UIScrollView>(mequipGrid.gameObject);
            if (mSV != null)
            {
                Vector3 pos = Vector3.zero;
                pos.x = (cellWidth - (cellX * equipItemList.Count)) / 2;
                SpringPanel.Begin(mSV.gameObject, pos, 100.0f);
            }
        }
    }

    void SetPlayerInfos(VarList args, ref int p)
    { 
        // Each player takes five fields: name, camp, kills, deaths and one skipped field.
        int playerCount = args.GetInt(p++);
        for (int i = 0; i < playerCount; i++)
         {
             PlayerInfo playerInfo = new PlayerInfo();
             playerInfo.name = args.GetWideStr(p++);
             playerInfo.camp = args.GetInt(p++);
             playerInfo.kill_num = args.GetInt(p++);
             playerInfo.dead_num = args.GetInt(p++);
             p++;//contribute

             // Players in the player's own camp go to the blue grid; all others go to the red
             // grid.
             if (playerInfo.camp == GetSelfCamp())
             {
                 mbluegrid.AddCustomData(playerInfo);
             }
             else
             {
                 mredgrid.AddCustomData(playerInfo);
             }
         }

        mbluegrid.UpdateCustomView();
        mredgrid.UpdateCustomView();
    }

    void SetGuildInfos(VarList args, ref int p)
    { 
            bPersonal = args.GetInt(p++) == 1;

            int guildCount = args.GetInt(p++);
            sbyte campValue = 0;
            sbyte gameResult = 0;
            sbyte remainBaseLand = 0;
            sbyte remainTurret = 0;
            for (int i = 0; i < guildCount; i++)
            {
                GuildInfo guild = new GuildInfo();
                //阵营
                int packedState = args.GetInt(p++);
                // The packed int is split into four signed bytes, which become camp, result,
                // remaining base lands and remaining turrets, in the order this call assigns them.
                MathUtils.SplitByte((uint)packedState, ref campValue, ref gameResult, ref remainBaseLand, ref remainTurret);
                guild.camp = campValue;
                guild.result = gameResult;
                guild.remain_base_land = remainBaseLand;
                guild.remain_turret = remainTurret;
                //阵营名称
                guild.name = args.GetWideStr(p++);
                //击杀数
                guild.kill_num = args.GetInt(p++);
                //死亡数
                guild.dead_num = args.GetInt(p++);
                //积分
                guild.score = args.GetInt(p++);
                //炮塔生命总值
                guild.turret_current_hp = args.GetInt64(p++);
                guild.turret_total_hp = args.GetInt64(p++);
                // The own-camp guild sets the result banner, the blue label and the blue slider.
                // Every other guild writes the red label and slider, so if there are several, the
                // last one read wins.
                if (guild.camp == GetSelfCamp())
                {
                    SetSelfCampInfo(guild);
                    SetTurretHP(guild, mSlider_BlueTurretTotalHP, mlbl_BlueTurretTotalHP);
                }
                else
                {
                    SetOtherCampInfo(guild);
                    SetTurretHP(guild, mSlider_RedTurretTotalHP, mlbl_RedTurretTotalHP);
                }
            }
    }

    void SetTurretHP(GuildInfo guild, UISlider slider, UILabel lbl)
    {
        // The float cast avoids integer division. For example, 3000 / 12000f = 0.25. A total of
        // zero gives NaN (0/0) or infinity, and that value is assigned as is.
        slider.value = guild.turret_current_hp / (float)guild.turret_total_hp;
        lbl.text = guild.turret_current_hp.ToString();
    }

    void SetOtherCampInfo(GuildInfo guild)
    {
        mredgrid.AddCustomData(guild);
        mredgrid.UpdateCustomView();

        mredlabel.text = TextManager.GetString("UICrossGuildOver002", guild.remain_base_land, guild.remain_turret);
    }

    void SetSelfCampInfo(GuildInfo guild)
    {
        // A result of 0 or any value outside 1–3 shows no banner, but the label and grid are still
        // filled.
        GVGGameResult result = (GVGGameResult)guild.result;
        if (result == GVGGameResult.GVG_GAME_RESULT_VICTORY)
        {
            SetGameWin();
        }
        else if (result == GVGGameResult.GVG_GAME_RESULT_DOGFALL)
        {
            SetGameDogFall();
        }
        else if (result == GVGGameResult.GVG_GAME_RESULT_LOSE)
        {
            SetGameFail();
        }
        mbluelabel.text = TextManager.GetString("UICrossGuildOver002", guild.remain_base_land, guild.remain_turret);
        mbluegrid.AddCustomData(guild);
        mbluegrid.UpdateCustomView();
    }

    void SetGameDogFall()
    {
        UITexture tex = GetChild<UITexture>("Texture", mPingju);
        UtilTools.SetMainTexture(tex, UtilTools.StringBuilder(ResourceDefine.SecretTextures, "pingjun"));

        mPingju.SetActive(true);
        mwin.SetActive(false);
        mfail.SetActive(false);
    }

    /// <summary>
    /// In watch mode, both side result objects are shown. The victory effect plays on the blue side
    /// (camp 1) and the red side gets the "shibai" texture. Otherwise, only the win object shows,
    /// with the effect at scale 300.
    /// </summary>
    void SetGameWin()
    {
        if (GuildCrossManager.IsLeagueWarWatch)
        {
            mWatchResultBlue.SetActive(true);
            mWatchResultRed.SetActive(true);
            UtilTools.InstantiateUIEffectLayer(mWatchResultBlue.transform, "UI_shengli_whx", Vector3.one * 200, Vector3.zero, null, LayerMask.NameToLayer("Dialogue"), 1);
            UtilTools.SetMainTexture(mTextureWatchResultRed, UtilTools.StringBuilder(ResourceDefine.SecretTextures, "shibai"));

            mPingju.SetActive(false);
            mwin.SetActive(false);
            mfail.SetActive(false);
        }
        else
        {
            UtilTools.InstantiateUIEffectLayer(mwin.transform, "UI_shengli_whx", Vector3.one * 300, Vector3.zero, null, LayerMask.NameToLayer("Dialogue"), 1);
            mPingju.SetActive(false);
            mwin.SetActive(true);
            mfail.SetActive(false);

            mWatchResultBlue.SetActive(false);
            mWatchResultRed.SetActive(false);
        }
    }

    /// <summary>
    /// The mirror of SetGameWin. In watch mode, the effect plays on the red side and the blue side
    /// gets the "shibai" texture. Otherwise, only the fail object shows, with its texture.
    /// </summary>
    void SetGameFail()
    {
        if (GuildCrossManager.IsLeagueWarWatch)
        {
            mWatchResultBlue.SetActive(true);
            mWatchResultRed.SetActive(true);
            UtilTools.InstantiateUIEffectLayer(mWatchResultRed.transform, "UI_shengli_whx", Vector3.one * 200, Vector3.zero, null, LayerMask.NameToLayer("Dialogue"), 1);
            UtilTools.SetMainTexture(mTextureWatchResultBlue, UtilTools.StringBuilder(ResourceDefine.SecretTextures, "shibai"));

            mPingju.SetActive(false);
            mwin.SetActive(false);
            mfail.SetActive(false);
        }
        else
        {
            UtilTools.SetMainTexture(mFailTexture, UtilTools.StringBuilder(ResourceDefine.SecretTextures, "shibai"));
            mPingju.SetActive(false);
            mwin.SetActive(false);
            mfail.SetActive(true);

            mWatchResultBlue.SetActive(false);
            mWatchResultRed.SetActive(false);
        }
    }
    public override void OnHide()
    {
        base.OnHide();
        // All three grids are cleared so the next show starts empty.
        mredgrid.ClearCustomGrid();
        mbluegrid.ClearCustomGrid();
        mequipGrid.ClearCustomGrid();

        // The scene CG call from OnShow is undone only while GUIManager reports it is shown.
        if (GUIManager.mbShowCG)
        {
            GUIManager.ShowSceneCG(false);
        }
    }

    void UpdateEquipGridChangeItem(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        Item equipItem = item.oData as Item;
        if (equipItem != null)
        {
            // The reward id and count become item info through ShowTip, which is then drawn in the
            // grid cell.
            PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(equipItem.itemId, equipItem.value);
            ItemObjectShow.SingleItemShow(itemInfo, item.transform, 0, null, false, 0f, 0f);
        }
    }

    /// <summary>
    /// The blue and red grids share one drawing path; the type of the row data decides the style.
    /// </summary>
    void UpdateBlueGridChangeItem(UIGridItem item)
    { 
        if (item == null)
        {
            return;
        }
        SetGridItemInfo(item);
    }
    void UpdateRedGridChangeItem(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        SetGridItemInfo(item);
    }

    void SetGridItemInfo(UIGridItem item)
    {
        if (item.oData is GuildInfo)
        {
            SetGuildInfoGridItemInfo(item);
        }
        else if (item.oData is PlayerInfo)
        {
            SetPlayerInfoGridItemInfo(item);
        }
    }

    void SetGuildInfoGridItemInfo(UIGridItem item)
    {
        GuildInfo guild = item.oData as GuildInfo;
        if (guild != null)
        { 
            int i = 0;
            // The label order comes from the row prefab: name, kills and score. Guild rows use
            // three labels and player rows use two.
            UILabel nameLbl = item.mScripts[i++] as UILabel;
            UILabel killNumLbl = item.mScripts[i++] as UILabel;
            UILabel scoreLbl = item.mScripts[i++] as UILabel;

            // Own and enemy guilds use different text keys. In watch mode, camp 1 counts as "own".
            if (GetSelfCamp() == guild.camp)
            {
                nameLbl.text = TextManager.GetString("UICrossGuildOver012", guild.name);
                killNumLbl.text = TextManager.GetString("UICrossGuildOver013", guild.kill_num, guild.dead_num);
                // In personal mode, the score label is left untouched.
                if (!bPersonal)
                {
                    scoreLbl.text = TextManager.GetString("UICrossGuildOver014", guild.score.ToString());
                }
            }
            else
            {
                nameLbl.text = TextManager.GetString("UICrossGuildOver015", guild.name);
                killNumLbl.text = TextManager.GetString("UICrossGuildOver016", guild.kill_num, guild.dead_num);
                if (!bPersonal)
                {
                    scoreLbl.text = TextManager.GetString("UICrossGuildOver017", guild.score.ToString());
                }                
            }
        }
    }

    void SetPlayerInfoGridItemInfo(UIGridItem item)
    {
        PlayerInfo player = item.oData as PlayerInfo;
        if (player != null)
        { 
            int i = 0;
            UILabel nameLbl = item.mScripts[i++] as UILabel;
            UILabel killNumLbl = item.mScripts[i++] as UILabel;

            // The name match is checked first, so the player's own row takes the self style before
            // the camp test is reached.
            if (GetSelfName() == player.name)
            {
                nameLbl.text = TextManager.GetString("UICrossGuildOver006", player.name);
                killNumLbl.text = TextManager.GetString("UICrossGuildOver007", player.kill_num, player.dead_num);
            }
            else if (GetSelfCamp() == player.camp)
            {
                nameLbl.text = TextManager.GetString("UICrossGuildOver003", player.name);
                killNumLbl.text = TextManager.GetString("UICrossGuildOver004", player.kill_num, player.dead_num);
            }
            else
            {
                nameLbl.text = TextManager.GetString("UICrossGuildOver009", player.name);
                killNumLbl.text = TextManager.GetString("UICrossGuildOver010", player.kill_num, player.dead_num);
            }
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose == sender)
        {
            // The close button does not hide the panel itself; it only sends the GVG over-stage
            // message through GameCommand.SendCustom.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_BATTLE_GVG_LOGIC, (int)GVGStage.GVG_STAGE_OVER);
        }
    }

}
