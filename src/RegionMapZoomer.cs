/*
 * Draws a zoomable region map with markers for the player, members, war objectives, bosses, cars,
 * fixed points and timed marks, and turns a tap on the map into pathfinding. The constructor
 * derives the map-to-scene scale and the scene's bottom-left corner; a current-scene map then
 * hooks touch input, message machines, fog and one scene-specific server callback. Payloads arrive
 * as VarList entries whose scene x/z becomes a map point via pos / mapToRealScale +
 * m_BasePointOffset. Markers are filed by OBJSPRITETYPE in dic_SpriteUnits, and refreshed
 * categories go to a shared pool that CreateUnit reuses first. A static instance serves outside
 * callers until Dispose destroys everything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SysUtils;

public class RegionMapZoomer : MapZoomer
{
    /// <summary>
    /// Most recently constructed zoomer. The static mark methods and the timed-mark destroy
    /// callbacks go through it, and Dispose sets it back to null.
    /// </summary>
    private static RegionMapZoomer _instance;
    /// <summary>
    /// True only for the map of the scene the player is in. It gates input, fog, server callbacks,
    /// the player arrow and timed marks.
    /// </summary>
    private bool b_isCurScene;
    /// <summary>
    /// Templates found under the map panel; every marker sprite and label is instantiated from
    /// them.
    /// </summary>
    private GameObject unitSpritePrefab;
    private GameObject unitLabelPrefab;
    /// <summary>
    /// Arrow for the local player, created lazily in UpdateRoleSpritePos and kept outside
    /// dic_SpriteUnits, so WidgetFix and Dispose handle it separately.
    /// </summary>
    private UISprite playerSprite;
    private UITexture fogTexture;

    /// <summary>
    /// Scene units per map unit. Scene positions are divided by it before placement, and map
    /// positions are multiplied by it in GetMapWorldPosByOffset.
    /// </summary>
    protected float mapToRealScale = 1.0f;
    /// <summary>
    /// Scene size in scene units; these defaults, and scale 1, only apply when no MapProperty is
    /// given.
    /// </summary>
    private int sceneWidth = 100;
    private int sceneHeight = 100;
    private Vector3 mapBottomLeftPos = Vector3.zero;
    private float oriScale = 1.0f;

    /// <summary>
    /// Pool of deactivated marker sprites. RecycleDirtySprite enqueues here, and CreateUnit and
    /// CreatCarUnit dequeue before instantiating anything new.
    /// </summary>
    private Queue<GameObject> que_spriteRecycleBin;
    /// <summary>
    /// Live marker sprites keyed by the int value of OBJSPRITETYPE, so one category can be recycled
    /// as a whole while the others stay on the map.
    /// </summary>
    private Dictionary<int, List<GameObject>> dic_SpriteUnits;

    /// <summary>
    /// Member sprites keyed by a member id, or by list index for guild data, so the same member
    /// keeps the same sprite object across refreshes. Entries whose sprite ends a refresh inactive
    /// are dropped.
    /// </summary>
    private Dictionary<string, UISprite> teamMember = new Dictionary<string, UISprite>();
    /// <summary>
    /// Scratch list of keys to drop, because teamMember cannot be changed while its keys are being
    /// enumerated.
    /// </summary>
    private List<string> TeamMemberRemove = new List<string>();

    private List<MapMsgMachine> list_msgMachine;

    private ExploreControl m_exploreControl;

    /// <summary>
    /// Armed on touch press and disarmed by a drag, so only a tap without movement triggers
    /// pathfinding.
    /// </summary>
    private bool b_findPathReady;

    /// <summary>
    /// Real time of the last path request, used to allow at most one request per second.
    /// </summary>
    private float findPathTime;

    /// <summary>
    /// Boss sprites placed by the last AddBossSpecialPoints call, hidden when that method later
    /// receives an empty list.
    /// </summary>
    private List<UISprite> bossSprList = new List<UISprite>();

    /// <summary>
    /// Derives scene size and the bottom-left corner from the property. Example: width 200, height
    /// 100, scaleToReal 2, offsetX 10 and offsetY 5 give sceneWidth 400, sceneHeight 200 and
    /// mapBottomLeftPos (-220, 0, -110).
    /// </summary>
    public RegionMapZoomer(Material mapTexture, Transform mapParentPanel, Transform mapTrans, Vector4 uipanelPos, MapProperty prop, bool iscurScene = false) :
        base(mapTexture, mapParentPanel, mapTrans, uipanelPos, prop)
    {
        teamMember.Clear();
        // Fixed clip region of 616 by 616 centred on the panel, whatever size the map texture has.
        m_UIPanelOfMap.baseClipRegion = new Vector4(0, 0, 616, 616);
        unitSpritePrefab = mapParentPanel.FindChild("unitSprite").gameObject;
        unitLabelPrefab = mapParentPanel.FindChild("unitlabel").gameObject;
        fogTexture = mapParentPanel.FindChild("FogTexture").GetComponent<UITexture>();
        b_isCurScene = iscurScene;
        // Without a property the defaults stay: scale 1, a 100 by 100 scene and the bottom-left
        // corner at the origin.
        if (prop != null)
        {
            mapToRealScale = prop.scaleToReal;
            sceneWidth = (int)(width * mapToRealScale);
            sceneHeight = (int)(height * mapToRealScale);
            Vector3 offset = Vector3.zero;
            offset.x = -width * 0.5f - prop.offsetX;
            offset.y = 0;
            offset.z = -height * 0.5f - prop.offsetY;
            mapBottomLeftPos = offset * mapToRealScale;
            oriScale = prop.oriScale;
        }

        // The pool and dictionary exist before OnStart runs, which can already place timed marks
        // and recycle sprites.
        que_spriteRecycleBin = new Queue<GameObject>();
        dic_SpriteUnits = new Dictionary<int, List<GameObject>>();
        OnStart();
        // Assigned last, replacing any earlier zoomer as the target of the static methods.
        _instance = this;
    }

    /// <summary>
    /// Marker categories. Their int values are the keys of dic_SpriteUnits and choose the sprite in
    /// OnRefreshCVCWarMemPos.
    /// </summary>
    public enum OBJSPRITETYPE
    {
        NONE = 0,
        TEAMMARK = 1,//队友标记
        FRIENDPOINT = 2,//国战标记的友方点，冠军赛的队伍位置
        WARPILLAR = 3,//国战用，排放石柱
        FIXEDMARK = 4,//地图上的常驻固定标记
        TIMEDELAYMARK = 5,//带有生命周期的标记
        ENEMY = 6,//冠军赛中敌方人员的位置
        CVC_BOSS = 7,//CVC boss
        CVC_GOD_RED = 8,//CVC Red god
        CVC_GOD_BLUE = 9,//CVC Blue god
        CVC_Monster = 10,     //CVC 野怪
        CVC_BUFF = 11,  //CVC BUff
        CVC_Elite = 12, //CVC 精英
        GuildBattle = 13, //公会战boss
        Ore=14,  
    }

    private void OnStart()
    {
        // Runs only for the current-scene map. Scene modes are checked in a fixed order and only
        // the first match registers its callback, so a scene matching several modes is handled as
        // the earliest; most branches also send a request so the server replies with positions,
        // while the last branch only registers the guild-zone member callback.
        if (b_isCurScene)
        {
            AddFindPathHandle();
            AddMapMessager();
            AddFogController();
            TimeDelayMarkInit();

            if (CVCWarManager.IsCVCWarScene())
            {
                CustomSystem.RegistCustomCallback((int)CustomTag.CLIENT_CUSTOMMSG_CVC_WARMAP_MEMBNEW_INFO, OnCVCWarMemMove);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CVC_WAR_ROOM, 7);
            }
            else if (ManorPointPanel.IsManorScene())
            {
                ManorDataManager.ManorMemberPos.AppendCalls(ManorMemberPos);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, 6);
            }
            else if (CrossServerMatchManager.IsMapMacth())
            {
                CustomSystem.RegistCustomCallback((int)CustomTag.CLIENT_CUSTOMMSG_MATCH_MAPINFO_SYNC, onCrossServerMapMathcMemMove);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MATCH_STOREHOUSE_ROOM, 4);
            }
            else if (CrossTeamBossData.IsGuildBattleScene())
            {
                CustomSystem.RegistCustomCallback((int)CustomTag.CLIENT_CUSTOMMSG_CROSS_GUILD_BATTLE, OnGuildBattlePos);
                CrossTeamBossData.QueryGuildBattleQueryPos();
            }
            else if (CrossResourceWarManager.IsCrossResourceWarScene())
            {
                CustomSystem.RegistCustomCallback((int)CustomTag.CLIENT_CUSTOMMSG_CROSS_GUILD_RES_BATTLE, OnCrossResourceWarPos);
                CrossResourceWarManager.QueryMap(); 
            }
            else
            {
                CustomSystem.RegistCustomCallback((int)CustomTag.CLIENT_CUSTOMMSG_GUILD_ZONE_ROOM, on_teamMemMove);
            }
        }
    }

    /// <summary>
    /// Manor member positions arrive as a VarList in args[0]; a null or non-VarList first argument
    /// is ignored. The first three entries are skipped and the rest, each one packed position, go
    /// to OnRefreshGuildMemInfo.
    /// </summary>
    void ManorMemberPos(params object[] args)
    {
        if (args[0] as SysUtils.VarList == null)
        {
            return;
        }
        var argObj = args[0] as SysUtils.VarList;
        SysUtils.VarList varList = SysUtils.VarList.GetVarList();
        UtilTools.CopyVarList(ref argObj, ref varList, 3, argObj.GetCount() - 3);
        OnRefreshGuildMemInfo(varList);
    }

    private void AddFindPathHandle()
    {
        b_findPathReady = false;
        // UIEventListener.Get returns the shared listener on the map object, and these assignments
        // replace any earlier onPress and onDrag handlers.
        UIEventListener.Get(m_mapTrans.gameObject).onPress = OnPressHandle;
        UIEventListener.Get(m_mapTrans.gameObject).onDrag = OnDragHandle;
    }

    /// <summary>
    /// Chooses at most one message machine by fight scene. Each gets the friend and pillar refresh
    /// methods as callbacks, is ticked in Update and disposed in Dispose; other scenes leave the
    /// list empty.
    /// </summary>
    private void AddMapMessager()
    {
        list_msgMachine = new List<MapMsgMachine>();
        if (DailyFightData.BInNormalFightScene())
        {
            list_msgMachine.Add(new DrillBattleMsgMachine(OnRefreshFriendObjInfo, OnRefreshPillarInfo));
        }
        else if (DailyFightData.BInGuideFightScene())
        {
            list_msgMachine.Add(new DrillBattleMsgMachine(OnRefreshFriendObjInfo, OnRefreshPillarInfo));
        }
        else if (NationData.BInNationWarFightScene())
        {
            list_msgMachine.Add(new NWarMsgMachine(OnRefreshFriendObjInfo, OnRefreshPillarInfo));
        }
    }

    private void AddFogController()
    {
        // Fog is shown only in OPEN secret scenes; in every other case the fog texture is hidden.
        if (SecretManager.GetCurSecretSubType == SecretManager.SubType.OPEN)
        {
            fogTexture.gameObject.SetActive(true);
            // The fog widget is the map size times oriScale, e.g. 512 by 256 with oriScale 1.5
            // gives 768 by 384.
            fogTexture.SetDimensions((int)(width * oriScale), (int)(height * oriScale));
            m_exploreControl = ExploreControl.Instance;
            // An existing global ExploreControl is reused and only asked for its current texture;
            // otherwise one is found or added on the fog texture and started for this scene.
            if (m_exploreControl == null)
            {
                m_exploreControl = fogTexture.GetComponent<ExploreControl>();
                if (m_exploreControl == null)
                {
                    m_exploreControl = fogTexture.gameObject.AddComponent<ExploreControl>();
                    // Colours are set only on a newly added component; a component already on the
                    // texture keeps its own.
                    m_exploreControl.mcExploreColor = new Color(77f / 255f, 77f / 255f, 77f / 255f, 0f);
                    m_exploreControl.mcUnExploreColor = new Color(21f / 255f, 20f / 255f, 20f / 255f, 1f);
                }
                // Starts exploration with the scene corner and size computed in the constructor,
                // then reports where the role is now.
                m_exploreControl.OnEnterExploreScene(mapBottomLeftPos, sceneWidth, sceneHeight, 10f);
                m_exploreControl.RegistCallback(DrawFogTex);
                m_exploreControl.OnRoleEnter(RolePosition);
            }
            else
            {
                m_exploreControl.RegistCallback(DrawFogTex);
                DrawFogTex(m_exploreControl.mTexture);
            }
        }
        else
        {
            fogTexture.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows each texture ExploreControl reports on the fog widget; nothing happens once fogTexture
    /// is null.
    /// </summary>
    private void DrawFogTex(Texture2D tex)
    {
        if (fogTexture != null)
        {
            fogTexture.mainTexture = tex;
        }
    }

    /// <summary>
    /// A release after a press with no drag turns the touch point into a scene position and starts
    /// pathfinding there. The touch goes from screen to world through the UI camera, into the map
    /// panel's local space, then through GetMapWorldPosByOffset.
    /// </summary>
    private void OnPressHandle(GameObject go, bool pressed)
    {
        if (pressed)
        {
            b_findPathReady = true;
        }
        else if (b_findPathReady)
        {
            b_findPathReady = false;
            Vector3 worldpos = m_UICamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
            Vector3 objPos = m_UIPanelOfMap.transform.InverseTransformPoint(worldpos);
            Vector3 posInScene = GetMapWorldPosByOffset(objPos);
            // No path is requested while the role is missing or dead; the tap is simply consumed.
            if (ObjectManager.mRole != null && !ObjectManager.mRole.Dead)
            {
                // Requests are throttled by real time: with the last request at 9.8 s, a release
                // at 10.4 s is ignored and one at 10.9 s goes through.
                if (Time.realtimeSinceStartup - findPathTime > 1.0f)
                {
                    Vector3 findPos = Vector3.zero;
                    findPos.x = posInScene.x;
                    findPos.y = 0;
                    // The map is a flat x/y view of the ground plane, so the map y becomes the
                    // scene z and height is left at 0.
                    findPos.z = posInScene.y;
                    HangUpManager.CloseHangup();
                    FindRoadTool.FindPath(GameSceneManager.sceneID.ToString(), findPos,2.0f, null);
                    findPathTime = Time.realtimeSinceStartup;
                }
            }
        }
    }

    /// <summary>
    /// Any drag longer than one unit cancels the pending tap, so panning the map does not send the
    /// player walking.
    /// </summary>
    private void OnDragHandle(GameObject go, Vector2 delta)
    {
        if (delta.magnitude > 1.0f)
        {
            b_findPathReady = false;
        }
    }

    /// <summary>
    /// Undoes the current zoom by dividing by m_originScale * m_curScaleRate, then reverses pos /
    /// mapToRealScale + m_BasePointOffset. Example: offset (30, 40), m_originScale 1,
    /// m_curScaleRate 2, m_BasePointOffset (5, 5) and mapToRealScale 2 give (15, 20), then (10,
    /// 15), then (20, 30).
    /// </summary>
    protected Vector3 GetMapWorldPosByOffset(Vector3 offset)
    {
        Vector3 posInScene = (offset / (m_originScale * m_curScaleRate) - m_BasePointOffset) * mapToRealScale;
        return posInScene;
    }

    /// <summary>
    /// Role's visual position, or the origin when there is no role or visual transform; used to
    /// seed exploration.
    /// </summary>
    Vector3 RolePosition
    {
        get
        {
            if (ObjectManager.mRole != null && ObjectManager.mRole.mVisualTrans != null)
            {
                return ObjectManager.mRole.mVisualTrans.position;
            }
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Keeps the player arrow on the role each frame: scene x and z become map x and y, and the
    /// arrow's z rotation is the negated yaw. Example: role at (12, 0, 30) with yaw 90 gives map
    /// point (12, 30) and rotation z -90.
    /// </summary>
    void UpdateRoleSpritePos()
    {
        if (ObjectManager.mRole != null && ObjectManager.mRole.mVisualTrans!=null )
        {
            if (playerSprite == null)
            {
                playerSprite = CreateUnit("dangqianzb", "RoleSprite");
            }
            Vector3 rolePos = ObjectManager.mRole.mVisualTrans.position;
            Vector3 posIn2D = Vector3.zero;
            posIn2D.x = rolePos.x;
            posIn2D.y = rolePos.z;
            posIn2D.z = 0;
            Vector3 pos = posIn2D;
            posIn2D.x = 0;
            posIn2D.y = 0;
            posIn2D.z = -ObjectManager.mRole.mVisualTrans.localEulerAngles.y;
            playerSprite.transform.localEulerAngles = posIn2D;
            SetObjRelativePosition(pos / mapToRealScale + m_BasePointOffset, playerSprite.transform);
        }
        else if (playerSprite != null)
        {
            RecycleDirtySprite(playerSprite.gameObject);
            playerSprite = null;
        }
    }

    /// <summary>
    /// Only the current-scene map tracks the player.
    /// </summary>
    void UpdateUnitObjects()
    {
        if (b_isCurScene)
        {
            UpdateRoleSpritePos();
        }
    }

    /// <summary>
    /// Layout is two header entries then triples of type, x and y.
    /// </summary>
    private void OnRefreshNationWarTeamInfo(VarList args)
    {
        if (args == null)
        {
            return;
        }
        int count = args.GetCount();
        // Count 8 gives markers at entries 2 and 5; count 7 fails the check, is logged and changes
        // nothing.
        if (count < 2 || ((count - 2) % 3) != 0)
        {
            LogSystem.Log("NationWarTeamInfo data Error");
            return;
        }
        if (dic_SpriteUnits != null &&  dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.TEAMMARK))
        {
            // All team marks are recycled before redrawing; each new mark carries a label with its
            // type number, which is destroyed with the sprite when it is recycled.
            RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.TEAMMARK]);
        }
        for (int idx = 2; idx < count; idx += 3)
        {
            int iType = args.GetInt(idx);
            Vector3 pos = Vector3.zero;
            pos.x = args.GetFloat(idx + 1);
            pos.y = args.GetFloat(idx + 2);
            pos.z = 0;
            Vector3 pos2d = pos;
            UISprite sprite = CreateUnit("zhandou", "Team" + idx);
            UILabel lb = CreateLabel(iType.ToString());
            lb.transform.parent = sprite.transform;
            lb.transform.localPosition = Vector3.zero;
            SetObjRelativePosition(pos2d / mapToRealScale + m_BasePointOffset, sprite.transform);
            AddSpriteToUnits(OBJSPRITETYPE.TEAMMARK, sprite.gameObject);
        }
    }

    private void on_teamMemMove(VarList args)
    {
        // Entry 2 holds the callback type; only member-info replies are handled, and entries from
        // 3 on are copied out for OnRefreshTeamMemInfo.
        if (args.GetInt(2) == (int)CGuildZoneCallbackType.GUILDZONECALLBACK_QUERY_MEM_INFO)
        {
            VarList varList = SysUtils.VarList.GetVarList();
            UtilTools.CopyVarList(ref args, ref varList, 3, args.GetCount() - 3);
            OnRefreshTeamMemInfo(varList);
        }
    }

    private void onCrossServerMapMathcMemMove(VarList args)
    {
        // Only command state 5 carries member positions; the rest from entry 3 goes to
        // OnRefreshMapMatchMemInfo.
        if (args.GetInt((int)CommunicationConstants.CM_PROTOCOL_POS.CM_CMDSTATE) == 5)
        {
            VarList varList = SysUtils.VarList.GetVarList();
            UtilTools.CopyVarList(ref args, ref varList, 3, args.GetCount() - 3);
            OnRefreshMapMatchMemInfo(varList);
        }
    }

    /// <summary>
    /// Payload from entry 3: a count of ore positions and those packed positions, then a count of
    /// enemy positions and theirs. Example: entries 3 to 7 holding 2, a, b, 1, c give two ore
    /// markers and one enemy marker.
    /// </summary>
    private void OnCrossResourceWarPos(VarList args)
    {
        int stat = args.GetInt((int)CommunicationConstants.CM_PROTOCOL_POS.CM_CMDSTATE);
        if (stat != (int)Guild_resManager.REQUEST_TYPE.REQUEST_TYPE_GUILD_RES_POS)
            return;
        // Friend, boss, enemy, ore and guild-battle markers are cleared first, so each reply
        // replaces the previous picture of those categories.
        ClearCVCWarPos();
        if (args != null && args.GetCount() >= 4)
        {
            int iPos = 3;
            int Len = args.GetInt(iPos ++);
            float x = 0;
            float z = 0;
            int pos = 0;
            for (int i = 0; i < Len; i++)
            {
                pos = args.GetInt(iPos++);
                short xFlag = 0;
                short zFlag = 0;
                // The packed int is split into two shorts, each scaled by 0.1, so a half holding
                // 1234 becomes 123.4 scene units.
                MathUtils.SplitShort((UInt32)pos, ref xFlag, ref zFlag);
                x = xFlag * 0.1F;
                z = zFlag * 0.1F;
                OnRefreshCVCWarMemPos(OBJSPRITETYPE.Ore, x, z);
            }

            Len = args.GetInt(iPos++);
            for (int i = 0; i < Len; i++)
            {
                pos = args.GetInt(iPos++);
                short xFlag = 0;
                short zFlag = 0;
                MathUtils.SplitShort((UInt32)pos, ref xFlag, ref zFlag);
                x = xFlag * 0.1F;
                z = zFlag * 0.1F;
                OnRefreshCVCWarMemPos(OBJSPRITETYPE.ENEMY, x, z);
            } 
        }
    }

    /// <summary>
    /// Entry 3 is a comma-separated list of hidden boss ids; every listed boss not in it is drawn
    /// at its configured position with its own icon. A count and packed friend positions follow,
    /// read as in OnCrossResourceWarPos.
    /// </summary>
    private void OnGuildBattlePos(VarList args)
    {
        int stat = args.GetInt((int)CommunicationConstants.CM_PROTOCOL_POS.CM_CMDSTATE);
        if (stat != (int)GuildBattleManager.CALLBACK_TYPE.GUILD_BATTLE_CALLBACK_TYPE_QUERY_POS)
            return;
        ClearCVCWarPos();
        if (args != null && args.GetCount() >= 4)
        {
            int iPos = 3;
            string hiddenBossIds = args.GetString(iPos++);
            var arr = new List<string>(hiddenBossIds.Split(','));
            var bossList = CrossTeamBossData.GetBossInfoList();
            if (bossList != null)
            {
                for (int i = 0; i < bossList.Length; i++)
                {
                    // Ids are compared as strings, so with hidden list 2,5 and bosses 1, 2 and 5
                    // only boss 1 is drawn; entries must match ID.ToString() exactly, spaces
                    // included.
                    if (!arr.Contains(bossList[i].ID.ToString()))
                    {
                        var pos = CrossTeamBossData.GetBossPosById(bossList[i].ID);
                        if (pos != null)
                        {
                            // The position is rebuilt as an x,z string because ShowCVCWarPos
                            // parses that form.
                            ShowCVCWarPos(OBJSPRITETYPE.GuildBattle, pos.X + "," + pos.Z, bossList[i].Icon);
                        }
                    }
                }
            }

            int Len = args.GetInt(iPos++);
            float x = 0;
            float z = 0;
            int pos_temp = 0;
            for (int i = 0; i < Len; i++)
            {
                pos_temp = args.GetInt(iPos++);
                short xFlag = 0;
                short zFlag = 0;
                MathUtils.SplitShort((UInt32)pos_temp, ref xFlag, ref zFlag);
                x = xFlag * 0.1F;
                z = zFlag * 0.1F;
                OnRefreshCVCWarMemPos(OBJSPRITETYPE.FRIENDPOINT, x, z);
            }
        }
    }

    /// <summary>
    /// Handles only command state 6. Static markers from config are drawn before the payload is
    /// checked, so they appear even for a short reply.
    /// </summary>
    private void OnCVCWarMemMove(VarList args)
    {
        int stat = args.GetInt((int)CommunicationConstants.CM_PROTOCOL_POS.CM_CMDSTATE);
        if (stat != 6)
            return;
        ClearCVCWarPos();
        string eliteStr = GameConfigManager.GetConfigDataById("CVCWarElitePos");
        ShowCVCWarPos(OBJSPRITETYPE.CVC_Elite, eliteStr);

        string monsterStr = GameConfigManager.GetConfigDataById("CVCWarMonsterPos");
        ShowCVCWarPos(OBJSPRITETYPE.CVC_Monster, monsterStr);

        string buffPos = GameConfigManager.GetConfigDataById("CVCWarBuffPos");
        ShowCVCWarPos(OBJSPRITETYPE.CVC_BUFF, buffPos);

        string redGodPos = GameConfigManager.GetConfigDataById("CVCWarRedGodPos");
        ShowCVCWarPos(OBJSPRITETYPE.CVC_GOD_RED, redGodPos);

        string blueGodPos = GameConfigManager.GetConfigDataById("CVCWarBlueGodPos");
        ShowCVCWarPos(OBJSPRITETYPE.CVC_GOD_BLUE, blueGodPos);
        
        if (args == null || args.GetCount() < 4)
        {
            return;
        }

        int iPos = 3;
        // Entry 3 is the war state and is consumed before the member count; the boss marker
        // appears only while the war is open.
        CVCWarManager.CVCWarState warState = (CVCWarManager.CVCWarState)args.GetInt(iPos++);
        if (warState == CVCWarManager.CVCWarState.WAR_STATE_OPEN)
        {
            string bossPos = GameConfigManager.GetConfigDataById("CVCWarBossPos");
            ShowCVCWarPos(OBJSPRITETYPE.CVC_BOSS, bossPos);
        }

        // Entry 4 is the ally count, followed by that many packed positions.
        int Len = args.GetInt(iPos++);
        float x = 0;
        float z = 0;
        int pos = 0;
        for (int i = 0; i < Len; i++)
        {
            pos = args.GetInt(iPos++);
            short xFlag = 0;
            short zFlag = 0;
            MathUtils.SplitShort((UInt32)pos, ref xFlag, ref zFlag);
            x = xFlag * 0.1F;
            z = zFlag * 0.1F;
            OnRefreshCVCWarMemPos(OBJSPRITETYPE.FRIENDPOINT, x, z);
        }
    }


    /// <summary>
    /// Parses strPos as semicolon-separated x,z pairs, so 10,20;30,40 gives two markers. The first
    /// entry with fewer than two fields ends the whole parse, so 10,20;bad;30,40 draws one marker
    /// and an empty string draws none; fields after z are ignored.
    /// </summary>
    private void ShowCVCWarPos(OBJSPRITETYPE objSprtType,string strPos, string sprName="")
    {
        string[] posArr = strPos.Split(';');
        string[] coords;
        float x, z;
        for (int i = 0; i < posArr.Length; i++)
        {
            coords = posArr[i].Split(',');
            if (coords.Length < 2)
            {
                return;
            }
            x = UtilTools.FloatParse(coords[0]);
            z = UtilTools.FloatParse(coords[1]);
            OnRefreshCVCWarMemPos(objSprtType, x, z, sprName);
        }
    }

    /// <summary>
    /// Recycles friend, boss, enemy, ore and guild-battle markers; the elite, monster, buff and god
    /// categories are not touched here.
    /// </summary>
    private void ClearCVCWarPos()
    {
        if (dic_SpriteUnits != null)
        {
            if (dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.FRIENDPOINT))
            {
                RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.FRIENDPOINT]);
            }
            if (dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.CVC_BOSS))
            {
                RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.CVC_BOSS]);
            }
            if (dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.ENEMY))
            {
                RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.ENEMY]);
            }
            if (dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.Ore))
            {
                RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.Ore]);
            }
            if (dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.GuildBattle))
            {
                RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.GuildBattle]);
            }
        }
    }
    /// <summary>
    /// Maps a category to a fixed sprite name, except GuildBattle, which uses sprName as both
    /// sprite and object name; categories without a case draw nothing. The position is in scene
    /// units, x then z passed as y, and is converted like every other marker.
    /// </summary>
    public void OnRefreshCVCWarMemPos(OBJSPRITETYPE objSprtType, float x, float y, string sprName="")
    {
        UISprite sprite = null;
        switch (objSprtType)
        {
            case OBJSPRITETYPE.CVC_BOSS:
                sprite = CreateUnit("cvc_boss","cvc_boss"); 
                break;
            case OBJSPRITETYPE.CVC_GOD_RED:
                sprite = CreateUnit("cvc_red_god","cvc_red_god"); 
                break;
            case OBJSPRITETYPE.CVC_GOD_BLUE:
                sprite = CreateUnit("cvc_blue_god","cvc_blue_god");  
                break;
            case OBJSPRITETYPE.FRIENDPOINT:
                sprite = CreateUnit("friendrole", "friendrole"); 
                break;
            case OBJSPRITETYPE.CVC_BUFF:
                sprite = CreateUnit("npcpoint", "npcpoint"); 
                break;
            case OBJSPRITETYPE.CVC_Elite:
                sprite = CreateUnit("boss_lv", "boss_lv"); 
                break;
            case OBJSPRITETYPE.CVC_Monster:
                sprite = CreateUnit("boss_zi", "boss_zi"); 
                break;  
            case OBJSPRITETYPE.GuildBattle:
                sprite = CreateUnit(sprName, sprName); 
                break   ;
            case OBJSPRITETYPE.ENEMY:
                sprite = CreateUnit("unit_red", "unit_red");
                break;
            case OBJSPRITETYPE.Ore:
                sprite = CreateUnit("jingshitup", "jingshitup"); 
                break; 
            default:
                break;
        }
        if (sprite == null)
        {
            return;
        }
        Vector3 pos = Vector3.zero;
        pos.x = x;
        pos.y = y;
        pos.z = 0;
        SetObjRelativePosition(pos / mapToRealScale + m_BasePointOffset, sprite.transform);
        AddSpriteToUnits(objSprtType, sprite.gameObject);
    }

    /// <summary>
    /// Each entry is one packed position, and members are keyed by list index, so the sprite for
    /// index 0 is reused for whoever comes first next time.
    /// </summary>
    private void OnRefreshGuildMemInfo(VarList args)
    {
        if (args == null)
        {
            return;
        }
        int count = args.GetCount();

        if (dic_SpriteUnits != null && dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.TEAMMARK))
        {
            // Recycling TEAMMARK first deactivates every known member sprite; sprites reused below
            // are reactivated, and any key still inactive afterwards was not in this update.
            RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.TEAMMARK]);
        }

        int iPos = -1;

        Vector3 posVec = Vector3.zero;
        for (int idx = 0; idx < count; idx++)
        {
            string guid = idx.ToString();
            iPos = args.GetInt(idx);
            UInt32 pos = (UInt32)iPos;
            short xFlag = 0;
            short zFlag = 0;
            MathUtils.SplitShort(pos, ref xFlag, ref zFlag);
            posVec.x = xFlag * 0.1f;
            posVec.y = zFlag * 0.1f;
            posVec.z = 0;
            Vector3 pos2d = posVec;
            // Reuse keeps the same object: it is re-added to TEAMMARK, reactivated and taken back
            // out of the pool so no other marker can claim it.
            if (teamMember.ContainsKey(guid))
            {
                UISprite sprite = teamMember[guid];
                SetObjRelativePosition(pos2d / mapToRealScale + m_BasePointOffset, sprite.transform);
                AddSpriteToUnits(OBJSPRITETYPE.TEAMMARK, sprite.gameObject);
                sprite.gameObject.SetActive(true);
                RemoveFromRecycleBin(sprite.gameObject);
            }
            else
            {
                UISprite sprite = CreateUnit("friendrole", "TeamMem");
                SetObjRelativePosition(pos2d / mapToRealScale + m_BasePointOffset, sprite.transform);
                AddSpriteToUnits(OBJSPRITETYPE.TEAMMARK, sprite.gameObject);
                teamMember.Add(guid, sprite);
            }
        }

        // Example: three members then two leaves key 2 inactive, so it is dropped here while its
        // sprite stays in the pool.
        TeamMemberRemove.Clear();
        foreach (var key in teamMember.Keys)
        {
            UISprite temp = teamMember[key];
            if (!temp.gameObject.activeSelf)
            {
                TeamMemberRemove.Add(key);
            }
        }
        for (int i = 0; i < TeamMemberRemove.Count; i++)
        {
            teamMember.Remove(TeamMemberRemove[i]);
        }
        TeamMemberRemove.Clear();
    }

    /// <summary>
    /// Triples of member id, x and y, with empty ids skipped. Works like OnRefreshTeamMemInfo but
    /// files sprites as FRIENDPOINT and shares the teamMember table.
    /// </summary>
    private void OnRefreshMapMatchMemInfo(VarList args)
    {
        if (args == null)
        {
            return;
        }
        int count = args.GetCount();

        if (count % 3 != 0)
        {
            LogSystem.Log("MapMatchMemInfo data Error");
            return;
        }

        if (dic_SpriteUnits != null && dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.FRIENDPOINT))
        {
            RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.FRIENDPOINT]);
        }

        for (int idx = 0; idx < count; idx += 3)
        {
            string guild = args.GetString(idx);
            if (string.IsNullOrEmpty(guild))
            {
                continue;
            }
            Vector3 pos = new Vector3();
            pos.x = args.GetFloat(idx + 1);
            pos.y = args.GetFloat(idx + 2);
            pos.z = 0;

            Vector3 pos2d = pos;
            if (teamMember.ContainsKey(guild))
            {
                UISprite sprite = teamMember[guild];
                SetObjRelativePosition(pos2d / mapToRealScale + m_BasePointOffset, sprite.transform);
                AddSpriteToUnits(OBJSPRITETYPE.FRIENDPOINT, sprite.gameObject);
                sprite.gameObject.SetActive(true);
                RemoveFromRecycleBin(sprite.gameObject);
            }
            else
            {
                UISprite sprite = CreateUnit("friendrole", "MapMatchMem");
                SetObjRelativePosition(pos2d / mapToRealScale + m_BasePointOffset, sprite.transform);
                AddSpriteToUnits(OBJSPRITETYPE.FRIENDPOINT, sprite.gameObject);
                teamMember.Add(guild, sprite);
            }
        }

        TeamMemberRemove.Clear();
        foreach (var key in teamMember.Keys)
        {
            UISprite temp = teamMember[key];
            if (!temp.gameObject.activeSelf)
            {
                TeamMemberRemove.Add(key);
            }
        }
        for (int i = 0; i < TeamMemberRemove.Count; i++)
        {
            teamMember.Remove(TeamMemberRemove[i]);
        }
        TeamMemberRemove.Clear();
    }

    /// <summary>
    /// Entries come in triples of member id, x and y, so a count of 6 means two members and 7 is
    /// rejected with a log entry. Members keep their sprite across updates by id, and a member
    /// missing from this update is dropped at the end.
    /// </summary>
    private void OnRefreshTeamMemInfo(VarList args)
    {
        if (args == null)
        {
            return;
        }
        int count = args.GetCount();
        if (count % 3 != 0)
        {
            LogSystem.Log("TeamMemInfo data Error");
            return;
        }
        if (dic_SpriteUnits != null && dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.TEAMMARK))
        {
            RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.TEAMMARK]);
        }

        for (int idx = 0; idx < count; idx += 3)
        {
            string guid = args.GetString(idx);
            if (string.IsNullOrEmpty(guid))
            {
                continue;
            }
            Vector3 pos = new Vector3();
            pos.x = args.GetFloat(idx + 1);
            pos.y = args.GetFloat(idx + 2);
            pos.z = 0;

            Vector3 pos2d = pos;
            if (teamMember.ContainsKey(guid))
            {
                UISprite sprite = teamMember[guid];
                SetObjRelativePosition(pos2d / mapToRealScale + m_BasePointOffset, sprite.transform);
                AddSpriteToUnits(OBJSPRITETYPE.TEAMMARK, sprite.gameObject);
                sprite.gameObject.SetActive(true);
                RemoveFromRecycleBin(sprite.gameObject);
            }
            else
            {
                UISprite sprite = CreateUnit("teampoint", "TeamMem");
                SetObjRelativePosition(pos2d / mapToRealScale + m_BasePointOffset, sprite.transform);
                AddSpriteToUnits(OBJSPRITETYPE.TEAMMARK, sprite.gameObject);
                teamMember.Add(guid, sprite);
            }
        }

        TeamMemberRemove.Clear();
        foreach (var key in teamMember.Keys)
        {
            UISprite temp = teamMember[key];
            if (!temp.gameObject.activeSelf)
            {
                TeamMemberRemove.Add(key);
            }
        }
        for (int i = 0; i < TeamMemberRemove.Count; i++)
        {
            teamMember.Remove(TeamMemberRemove[i]);
        }
        TeamMemberRemove.Clear();
    }

    /// <summary>
    /// Three header entries then x, y pairs; count 7 gives markers at entries 3 and 5. Friend
    /// markers are rebuilt every time without reuse by id.
    /// </summary>
    private void OnRefreshFriendObjInfo(VarList args)
    {
        if (args == null)
        {
            return;
        }
        int count = args.GetCount();

        if (count < 3 || (count - 3) % 2 != 0)
        {
            LogSystem.Log("OnFreshFriendObjInfo data Error");
            return;
        }

        if (dic_SpriteUnits != null && dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.FRIENDPOINT))
        {
            RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.FRIENDPOINT]);
        }

        for (int idx = 3; idx < count; idx += 2)
        {
            UISprite sprite = CreateUnit("unit_blue", "FriendUnit" + idx);
            Vector3 pos = Vector3.zero;
            pos.x = args.GetFloat(idx + 0);
            pos.y = args.GetFloat(idx + 1);
            pos.z = 0;
            Vector3 pos2d = pos;
            SetObjRelativePosition(pos2d / mapToRealScale + m_BasePointOffset, sprite.transform);
            AddSpriteToUnits(OBJSPRITETYPE.FRIENDPOINT, sprite.gameObject);
        }
    }

    /// <summary>
    /// Five header entries then groups of six: id, guild count, total count, x, y and side. Count
    /// 17 gives groups at entries 5 and 11.
    /// </summary>
    private void OnRefreshPillarInfo(VarList args)
    {
        if (args == null)
        {
            return;
        }
        int count = args.GetCount();
        if (count < 5 || ((count - 5) % 6) != 0)
        {
            LogSystem.Log("NationWarPillarInfo dataFormat Error");
            return;
        }

        if (dic_SpriteUnits != null && dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.WARPILLAR))
        {
            RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.WARPILLAR]);
        }
        for (int idx = 5; idx < count; idx += 6)
        {
            int id = args.GetInt(idx);
            int GuildCount = args.GetInt(idx + 1);
            int Totalcount = args.GetInt(idx + 2);
            Vector3 pos = Vector3.zero;
            pos.x = args.GetFloat(idx + 3);
            pos.y = args.GetFloat(idx + 4);
            pos.z = 0;
            Vector3 pos2d = pos;
            int e_type = args.GetInt(idx + 5);
            if (id == 1)
            {//旗子不需要	
                continue;
            }
            else if (id == 7)
            {//水晶不需要
                continue;
            }
            UISprite sprite;
            // Side 1 takes the attacker sprite and any other value the defender sprite.
            if (e_type == 1)
            {
                sprite = CreateUnit("xiaohongqi", "FlagOfAttacker" + idx);
            }
            else
            {
                sprite = CreateUnit("xiaolanqi", "FlagOfDefender" + idx);
            }
            UILabel lb = CreateLabel(GuildCount.ToString() + "/" + Totalcount.ToString());
            lb.transform.parent = sprite.transform;
            // pos is reused for the label offset only after pos2d has kept the scene position; the
            // label reads guild/total and sits 20 units below the flag.
            pos.x = 0;
            pos.y = -20;
            pos.z = 0;
            lb.transform.localPosition = pos;
            SetObjRelativePosition(pos2d / mapToRealScale + m_BasePointOffset, sprite.transform);
            AddSpriteToUnits(OBJSPRITETYPE.WARPILLAR, sprite.gameObject);
        }
    }

    /// <summary>
    /// An empty list hides the sprites from the last call and forgets them. Otherwise the tracked
    /// list is reset and each boss id picks one of two sprites; positions use x and z like other
    /// scene markers, and the sprites are filed as FIXEDMARK.
    /// </summary>
    public void AddBossSpecialPoints(List<WorldMapPanel.CrossServerBossInfo> list)
    {
        if (list.Count.Equals(0))
        {
            if (bossSprList.Count > 0)
            {
                for (int j = 0; j < bossSprList.Count; j++)
                {
                    bossSprList[j].gameObject.SetActive(false);
                }
                bossSprList.Clear();
            }
        }
        else
        {
            bossSprList.Clear();
            UISprite sprite = null;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].bossId.Equals("CSSBoss"))
                {
                    sprite = CreatCarUnit("boss_zi");
                }
                else if (list[i].bossId.Equals("CSSGuard"))
                {
                    sprite = CreatCarUnit("boss_lv");
                }
                else
                {
                    LogSystem.LogError("list[i].bossId is null");
                }

                if (sprite != null)
                {
                    bossSprList.Add(sprite);
                    Vector3 posIn2D = Vector3.zero;
                    posIn2D.x = list[i].x;
                    posIn2D.y = list[i].z;
                    posIn2D.z = 0;
                    SetObjRelativePosition(posIn2D / mapToRealScale + m_BasePointOffset, sprite.transform);
                    if (dic_SpriteUnits == null)
                    {
                        dic_SpriteUnits = new Dictionary<int, List<GameObject>>();
                    }
                    if (!dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.FIXEDMARK))
                    {
                        dic_SpriteUnits.Add((int)OBJSPRITETYPE.FIXEDMARK, new List<GameObject>());
                    }
                    AddSpriteToUnits(OBJSPRITETYPE.FIXEDMARK, sprite.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Draws every car position with the same sprite as a fixed mark; nothing drawn earlier is
    /// cleared.
    /// </summary>
    public void AddNoDriveCarSpecialPoints(List<WorldMapPanel.CarPostion> list)
    {
        UISprite sprite = null;
        for (int i = 0; i < list.Count; i++)
        {
           
            sprite = CreatCarUnit("lv");

            if (sprite != null)
            {
                Vector3 posIn2D = Vector3.zero;
                posIn2D.x = list[i].x;
                posIn2D.y = list[i].z;
                posIn2D.z = 0;
                SetObjRelativePosition(posIn2D / mapToRealScale + m_BasePointOffset, sprite.transform);
                if (dic_SpriteUnits == null)
                {
                    dic_SpriteUnits = new Dictionary<int, List<GameObject>>();
                }
                if (!dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.FIXEDMARK))
                {
                    dic_SpriteUnits.Add((int)OBJSPRITETYPE.FIXEDMARK, new List<GameObject>());
                }
                AddSpriteToUnits(OBJSPRITETYPE.FIXEDMARK, sprite.gameObject);
            }
        }
    }

    /// <summary>
    /// Cars of the role's own guild on the role's own server get one sprite, all others another;
    /// nothing is drawn without a role.
    /// </summary>
    public void AddCarSpecialPoints(List<WorldMapPanel.CarPostion> list)
    {
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null)
            return;

        // serverId starts at -1 before the ServerID property is queried into it.
        int serverId = -1;	
        mRole.mDataObject.QueryPropInt("ServerID",ref  serverId);

        UISprite sprite = null;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].guidName == mRole.mstrGuildName && list[i].serverID == serverId)
            {
                sprite = CreatCarUnit("lan");
            }
            else
            {
                sprite = CreatCarUnit("hong");
            }

            if (sprite != null)
            {
                Vector3 posIn2D = Vector3.zero;
                posIn2D.x = list[i].x;
                posIn2D.y = list[i].z;
                posIn2D.z = 0;
                SetObjRelativePosition(posIn2D / mapToRealScale + m_BasePointOffset, sprite.transform);
                if (dic_SpriteUnits == null)
                {
                    dic_SpriteUnits = new Dictionary<int, List<GameObject>>();
                }
                if (!dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.FIXEDMARK))
                {
                    dic_SpriteUnits.Add((int)OBJSPRITETYPE.FIXEDMARK, new List<GameObject>());
                }
                AddSpriteToUnits(OBJSPRITETYPE.FIXEDMARK, sprite.gameObject);
            }
        }
    }

    /// <summary>
    /// Places each configured point as a fixed mark with a white name label and, when its level
    /// text is not empty, a level label; anchor then stacks the labels above or below the icon.
    /// </summary>
    public void AddSpecialPoints(SceneIDComparisionData sceneIdData)
    {
        if (sceneIdData == null)
        {
            return;
        }
        for (int i = 0; i < sceneIdData.listSpecialPoints.Count; i++)
        {
            SceneIDComparisionData.SpecialPoint mark = sceneIdData.listSpecialPoints[i];

            UISprite sprite = CreateUnit(mark.spriteName, TextManager.GetString(mark.targetPosName));
            Vector3 posIn2D = Vector3.zero;
            posIn2D.x = mark.pos.x;
            posIn2D.y = mark.pos.z;
            posIn2D.z = 0;
            SetObjRelativePosition(posIn2D / mapToRealScale + m_BasePointOffset, sprite.transform);
            if (dic_SpriteUnits == null)
            {
                dic_SpriteUnits = new Dictionary<int, List<GameObject>>();
            }
            if (!dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.FIXEDMARK))
            {
                dic_SpriteUnits.Add((int)OBJSPRITETYPE.FIXEDMARK, new List<GameObject>());
            }
            AddSpriteToUnits(OBJSPRITETYPE.FIXEDMARK, sprite.gameObject);
            UILabel nameLabel = CreateLabel("[FFFFFF]" + TextManager.GetString(mark.targetPosName), mark.lbSize);
            nameLabel.transform.parent = sprite.transform;
            UILabel lvLabel = null;
            if (!string.IsNullOrEmpty(TextManager.GetString(mark.entryLv)))
            {
                lvLabel = CreateLabel("[FFFFFF]" + TextManager.GetString(mark.entryLv), mark.lbSize);
                lvLabel.transform.parent = sprite.transform;
            }
            if (sprite != null && nameLabel != null)
            {
                // Offsets use integer halves. Anchor 0 with a 40-high icon and 20-high labels:
                // level at 20 + 10 = 30, name at 30 + 10 + 10 = 50, or name at 30 with no level
                // label. Anchor 1: name at -30 and level at -50. Other anchors leave the labels
                // unpositioned here.
                int yOffset=0;
                if (mark.anchor == 0)//需要上对齐
                {
                    if (lvLabel == null)
                    {
                        yOffset = sprite.height / 2 + nameLabel.height / 2;
                        posIn2D.x = 0;
                        posIn2D.y = yOffset;
                        posIn2D.z = 0;
                        nameLabel.transform.localPosition = posIn2D;
                    }
                    else
                    {
                        yOffset = sprite.height / 2 + lvLabel.height / 2;
                        posIn2D.x = 0;
                        posIn2D.y = yOffset;
                        posIn2D.z = 0;
                        lvLabel.transform.localPosition = posIn2D;

                        yOffset = yOffset + lvLabel.height / 2 + nameLabel.height / 2;
                        posIn2D.x = 0;
                        posIn2D.y = yOffset;
                        posIn2D.z = 0;
                        nameLabel.transform.localPosition = posIn2D;
                    }
                }
                else if (mark.anchor == 1)
                {
                    if (lvLabel == null)
                    {
                        yOffset = -sprite.height / 2 - nameLabel.height / 2;
                        posIn2D.x = 0;
                        posIn2D.y = yOffset;
                        posIn2D.z = 0;
                        nameLabel.transform.localPosition = posIn2D;
                    }
                    else
                    {
                        yOffset = -sprite.height / 2 - nameLabel.height / 2;
                        posIn2D.x = 0;
                        posIn2D.y = yOffset;
                        posIn2D.z = 0;
                        nameLabel.transform.localPosition = posIn2D;

                        yOffset = yOffset - lvLabel.height / 2 - nameLabel.height / 2;
                        posIn2D.x = 0;
                        posIn2D.y = yOffset;
                        posIn2D.z = 0;
                        lvLabel.transform.localPosition = posIn2D;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Entry point for other code. A mark is drawn only when a zoomer exists and shows the current
    /// scene; otherwise it is ignored here, and TimeDelayMarkInit draws the marks MinimapController
    /// holds when a current-scene map starts.
    /// </summary>
    public static void AddTimeDelayMark(LifeTimeMapMark mark)
    {
        if (_instance == null || mark==null)
        {
            return;
        }
        if (!_instance.b_isCurScene)
        {
            return;
        }
        _instance.GenerateTimeDelayMark(mark);
    }

    private void TimeDelayMarkInit()
    {
        List<LifeTimeMapMark> markList = MinimapController.GetDelayMarkData();
        if (markList == null || markList.Count <= 0 )
        {
            return;
        }
        for (int i = 0; i < markList.Count; i++)
        {
            GenerateTimeDelayMark(markList[i]);
        }
    }

    /// <summary>
    /// Draws the mark and sets its onDestroy so the sprite leaves TIMEDELAYMARK and returns to the
    /// pool when the mark ends. The callback replaces any earlier onDestroy and checks the static
    /// instance first, so it does nothing after Dispose or on a non-current map.
    /// </summary>
    private void GenerateTimeDelayMark(LifeTimeMapMark mark)
    {
        UISprite specialPointSprite = CreateUnit(mark.spriteName, "delayMark");
        Vector3 posIn2D = Vector3.zero;
        posIn2D.x = mark.position.x;
        posIn2D.y = mark.position.z;
        posIn2D.z = 0;
        SetObjRelativePosition(posIn2D / mapToRealScale + m_BasePointOffset, specialPointSprite.transform);
        if (dic_SpriteUnits == null)
        {
            dic_SpriteUnits = new Dictionary<int, List<GameObject>>();
        }
        if (!dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.TIMEDELAYMARK))
        {
            dic_SpriteUnits.Add((int)OBJSPRITETYPE.TIMEDELAYMARK, new List<GameObject>());
        }
        AddSpriteToUnits(OBJSPRITETYPE.TIMEDELAYMARK, specialPointSprite.gameObject);
        mark.onDestroy = delegate ()
        {
            if (_instance == null)
            {
                return;
            }
            if (!_instance.b_isCurScene)
            {
                return;
            }
            if (dic_SpriteUnits != null)
            {
                if (dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.TIMEDELAYMARK))
                {
                    List<GameObject> sceneQuery = dic_SpriteUnits[(int)OBJSPRITETYPE.TIMEDELAYMARK];
                    // The Contains check keeps a repeated call from enqueueing the same sprite
                    // twice.
                    if (sceneQuery.Contains(specialPointSprite.gameObject))
                    {
                        sceneQuery.Remove(specialPointSprite.gameObject);
                        RecycleDirtySprite(specialPointSprite.gameObject);
                    }
                }
            }
        };
    }

    /// <summary>
    /// Same pooling as CreateUnit, but the pooled sprite keeps whatever object name it had. One
    /// pooled object is tried; if it has no UISprite it is destroyed and a new sprite is
    /// instantiated under the map panel.
    /// </summary>
    UISprite CreatCarUnit(string spriteName)
    {
        UISprite sprite = null;
        GameObject unitObj = null;
        if (que_spriteRecycleBin != null && que_spriteRecycleBin.Count > 0)
        {
            unitObj = que_spriteRecycleBin.Dequeue();
            if (unitObj != null)
            {
                sprite = unitObj.GetComponent<UISprite>();
                if (sprite == null)
                {
                    GameObject.Destroy(unitObj);
                }
            }
        }
        if (sprite == null)
        {
            unitObj = GameObject.Instantiate(unitSpritePrefab) as GameObject;
            sprite = unitObj.GetComponent<UISprite>();
            sprite.transform.parent = m_mapParentPanel;
            sprite.transform.localScale = Vector3.one;
        }
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
        sprite.gameObject.SetActive(true);
        return sprite;
    }

    /// <summary>
    /// Takes the oldest pooled object first and falls back to instantiating the sprite prefab under
    /// the map panel at unit scale; a pooled entry that is null or has no UISprite is discarded.
    /// The sprite is renamed, given its atlas sprite, set to its pixel size and activated, but
    /// callers position it.
    /// </summary>
    UISprite CreateUnit(string spriteName, string objName = "objSprite")
    {
        UISprite sprite = null;
        GameObject unitObj = null;
        if (que_spriteRecycleBin != null && que_spriteRecycleBin.Count > 0)
        {
            unitObj = que_spriteRecycleBin.Dequeue();
            if (unitObj != null)
            {
                sprite = unitObj.GetComponent<UISprite>();
                if (sprite == null)
                {
                    GameObject.Destroy(unitObj);
                }
            }
        }
        if (sprite == null)
        {
            unitObj = GameObject.Instantiate(unitSpritePrefab) as GameObject;
            sprite = unitObj.GetComponent<UISprite>();
            sprite.transform.parent = m_mapParentPanel;
            sprite.transform.localScale = Vector3.one;
        }
        sprite.name = objName;
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
        sprite.gameObject.SetActive(true);
        return sprite;
    }

    /// <summary>
    /// Labels are never pooled: each call instantiates one under the map panel, callers reparent it
    /// onto a marker, and recycling that marker destroys it. Font size defaults to 18.
    /// </summary>
    UILabel CreateLabel(string text, int size = 18)
    {
        GameObject lbObj = GameObject.Instantiate(unitLabelPrefab) as GameObject;
        UILabel lb = lbObj.GetComponent<UILabel>();
        lb.gameObject.SetActive(true);
        lb.transform.parent = m_mapParentPanel;
        lb.transform.localScale = Vector3.one;
        lb.text = text;
        lb.fontSize = size;
        lb.MakePixelPerfect();
        return lb;
    }

    /// <summary>
    /// Runs the message machines, then moves the player arrow, then the base update.
    /// </summary>
    public override void Update()
    {
        if (list_msgMachine != null && list_msgMachine.Count > 0)
        {
            for (int i = 0; i < list_msgMachine.Count; i++)
            {
                list_msgMachine[i].Update();
            }
        }
        UpdateUnitObjects();
        base.Update();
    }

    /// <summary>
    /// Destroys every sprite, live or pooled, and the player arrow, removes the manor listener and
    /// scene callbacks, clears the key handler, then clears the static instance.
    /// </summary>
    public override void Dispose()
    {
        ManorDataManager.ManorMemberPos.RemoveCalls(ManorMemberPos);
        if (list_msgMachine != null && list_msgMachine.Count > 0)
        {
            for (int i = 0; i < list_msgMachine.Count; i++)
            {
                list_msgMachine[i].Dispose();
            }
            list_msgMachine.Clear();
        }

        if (playerSprite != null)
        {
            GameObject.Destroy(playerSprite.gameObject);
            playerSprite = null;
        }

        if (dic_SpriteUnits != null)
        {
            foreach (var key in dic_SpriteUnits.Keys)
            {
                List<GameObject> sprites = dic_SpriteUnits[key];
                for (int i = 0; i < sprites.Count; i++)
                {
                    GameObject.Destroy(sprites[i]);
                }
            }
            dic_SpriteUnits.Clear();
        }

        if (que_spriteRecycleBin != null)
        {
            while (que_spriteRecycleBin.Count != 0)
            {
                GameObject.Destroy(que_spriteRecycleBin.Dequeue());
            }
        }
        var eventListener = m_mapTrans.GetComponent<UIEventListener>();
        if (eventListener != null)
        {
            eventListener.onKey = null;
        }

        // The guild-zone callback is removed whichever branch OnStart took; the others depend on
        // the scene checks at this point.
        CustomSystem.UnRegistCustomCallback((int)CustomTag.CLIENT_CUSTOMMSG_GUILD_ZONE_ROOM, on_teamMemMove);
        if (CVCWarManager.IsCVCWarScene())
        {
            CustomSystem.UnRegistCustomCallback((int)CustomTag.CLIENT_CUSTOMMSG_CVC_WARMAP_MEMBNEW_INFO, OnCVCWarMemMove);
        }

        if (CrossServerMatchManager.IsMapMacth())
        {
            CustomSystem.UnRegistCustomCallback((int)CustomTag.CLIENT_CUSTOMMSG_MATCH_MAPINFO_SYNC, onCrossServerMapMathcMemMove);
        }
        else if (CrossTeamBossData.IsGuildBattleScene())
        {
            CustomSystem.UnRegistCustomCallback((int)CustomTag.CLIENT_CUSTOMMSG_CROSS_GUILD_BATTLE, OnGuildBattlePos);
        }
        else if (CrossResourceWarManager.IsCrossResourceWarScene())
        {
            CustomSystem.UnRegistCustomCallback((int)CustomTag.CLIENT_CUSTOMMSG_CROSS_GUILD_RES_BATTLE, OnCrossResourceWarPos);
        }
        base.Dispose();
        _instance = null;
    }

    /// <summary>
    /// Only drops references and destroys nothing, so GameObjects must be released through Dispose.
    /// </summary>
    ~RegionMapZoomer()
    {
        unitSpritePrefab = null;
        unitLabelPrefab = null;
        playerSprite = null;
        fogTexture = null;
    }

    /// <summary>
    /// Creates the dictionary and the category list on demand, so callers need no setup. Duplicates
    /// are not checked, so adding the same object twice lists it twice.
    /// </summary>
    void AddSpriteToUnits(OBJSPRITETYPE type, GameObject sprite)
    {
        int key = (int)type;
        if (dic_SpriteUnits == null)
        {
            dic_SpriteUnits = new Dictionary<int, List<GameObject>>();
        }
        if (!dic_SpriteUnits.ContainsKey(key))
        {
            dic_SpriteUnits.Add(key, new List<GameObject>());
        }
        List<GameObject> sprites = dic_SpriteUnits[key];
        sprites.Add(sprite);
    }

    /// <summary>
    /// Recycles every sprite in the list and empties it in place; the emptied list stays in the
    /// dictionary and is reused.
    /// </summary>
    void RecycleDirtSpriteList(List<GameObject> list)
    {
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                RecycleDirtySprite(list[i]);
            }
            list.Clear();
        }

    }

    /// <summary>
    /// Destroys child labels, hides the sprite and enqueues it. Unity defers Destroy to the end of
    /// the frame, so childCount and the GetChild indexes stay valid through the loop. The object is
    /// not removed from any category list; callers clear or edit those.
    /// </summary>
    void RecycleDirtySprite(GameObject sprite)
    {
        if (sprite != null)
        {
            var childCount = sprite.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform trans = sprite.transform.GetChild(i);
                if (trans != null)
                {
                    GameObject.Destroy(trans.gameObject);
                }
            }
            sprite.SetActive(false);
            que_spriteRecycleBin.Enqueue(sprite);
            sprite = null;
        }
    }

    /// <summary>
    /// Rotates the queue once, dropping every occurrence of obj and keeping the others in order;
    /// queue A, B, A, C with obj A leaves B, C. Needed when a recycled member sprite is reused
    /// directly, or a later CreateUnit could hand the same object out again.
    /// </summary>
    private void RemoveFromRecycleBin(GameObject obj)
    {
        int n = que_spriteRecycleBin.Count;
        for (int i = 0; i < n; i++)
        {
            GameObject item = que_spriteRecycleBin.Dequeue();
            if (item != obj)
            {
                que_spriteRecycleBin.Enqueue(item);
            }
        }
    }

    /// <summary>
    /// Scales every marker's local position, and the player arrow's, by scaleParm; a marker at (10,
    /// 20) with 1.5 moves to (15, 30). Pooled sprites are not scaled but are repositioned when
    /// reused.
    /// </summary>
    protected override void WidgetFix(float scaleParm)
    {
        if (dic_SpriteUnits != null)
        {
            foreach (var key in dic_SpriteUnits.Keys)
            {
                List<GameObject> sprites = dic_SpriteUnits[key];
                for (int i = 0; i < sprites.Count; i++)
                {
                    sprites[i].transform.localPosition *= scaleParm;
                }
            }
        }
        if (playerSprite != null)
        {
            playerSprite.transform.localPosition *= scaleParm;
            
        }
    }

    /// <summary>
    /// Sets the fog widget size, finding the widget under the panel again if the reference is null.
    /// </summary>
    protected override void SetMapCoverSize(Vector2 size)
    {
        if (fogTexture == null)
        {
            fogTexture = m_mapParentPanel.FindChild("FogTexture").GetComponent<UITexture>();
        }
        fogTexture.width = (int)size.x;
        fogTexture.height = (int)size.y;
    }

    /// <summary>
    /// Keeps at most one marker from this path by recycling all ENEMY markers first, including any
    /// drawn by resource-war replies.
    /// </summary>
    void OnAddRefreshEnemyInfo(Vector3 position)
    {
        OnRemoveEnemyInfo();

        UISprite sprite = CreateUnit("guishoui", "Enemy");
        SetObjRelativePosition(position / mapToRealScale + m_BasePointOffset, sprite.transform);
        AddSpriteToUnits(OBJSPRITETYPE.ENEMY, sprite.gameObject);
    }

    void OnRemoveEnemyInfo()
    {
        if (dic_SpriteUnits != null && dic_SpriteUnits.ContainsKey((int)OBJSPRITETYPE.ENEMY))
        {
            RecycleDirtSpriteList(dic_SpriteUnits[(int)OBJSPRITETYPE.ENEMY]);
        }
    }

    /// <summary>
    /// Static entry points; they do nothing without a zoomer and, unlike AddTimeDelayMark, do not
    /// check b_isCurScene.
    /// </summary>
    public static void AddEnemyMark(Vector3 pos)
    {
        if (_instance != null)
        {
            _instance.OnAddRefreshEnemyInfo(pos);
        }
    }

    public static void RemoveEnemyMark()
    {
        if (_instance != null)
        {
            _instance.OnRemoveEnemyInfo();
        }
    }
}
