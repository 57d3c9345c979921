/*
 * Builds the clickable world map on top of MapZoomer. It creates one sprite per configured nation
 * bound, each with a polygon collider from its corner points, plus a role-position marker and, on
 * the world map, a guild label, server label and flag for the northern desert scene. One path
 * serves two modes, chosen by whether a ManorChoosePanel view exists: territory choosing and the
 * ordinary world map. OnPressHandle hit-tests the colliders and maps the hit GameObject back to
 * its Info. It then switches the map panel to a nation or region view, or opens a prompt that
 * transfers, path-finds or sends a guild request. Dispose destroys the blocks, marker, labels and
 * flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;

public class WorldMapZoomer : MapZoomer
{
    /// <summary>
    /// Per-block record, stored under the block's GameObject so that a collider hit can be mapped
    /// back to its sprite, nation id and config.
    /// </summary>
    class Info
    {
        public UISprite sp;
        public PolygonCollider2D collider;
        public int nationId;
        public GameObject go;
        public NationBound nationBound;
    }

    /// <summary>
    /// These values are compared against the integer nationType from config. Neutral (0) blocks are
    /// regions, which stay gray until visited; NonNeutral (1) blocks open a nation map.
    /// </summary>
    public enum NationTpye
    {
        Neutral,//中立
        NonNeutral,//非中立
    }

    const float pngScale = 0.55f;

    GameObject nationSpritePrefab = null;
    GameObject unitSpritePrefab = null;
    /// <summary>
    /// Filled by GenerateNationBlocks; it stays null if generation returns early.
    /// </summary>
    Dictionary<GameObject, Info> m_nationObjects = null;
    /// <summary>
    /// Role-position marker; only the first matching block creates it, because each creation is
    /// guarded by a null check on this field.
    /// </summary>
    GameObject m_RoleSymbolObj = null;
    
    GameObject unitLabelPrefab = null;
    UILabel GuildName;   //荒漠的上面工会名字
    UILabel ServerName;    //服务器名字
    GameObject flagObj;    //工会名字上面的旗帜，根据阵营显示相应的旗帜

    public WorldMapZoomer(Material mapTexture, Transform mapParentPanel, Transform mapTrans, Vector4 uipanelPos, MapProperty prop)
        : base(mapTexture, mapParentPanel, mapTrans, uipanelPos, prop)
    {
        Vector2 vctSize = Vector2.zero;
        vctSize.x = 1030;
        vctSize.y = 622;
        InitMapSize(vctSize);

        // The three children are templates: they are hidden here and cloned for each block,
        // marker, flag and label.
        nationSpritePrefab = mapParentPanel.FindChild("nationSprite").gameObject;
        nationSpritePrefab.SetActive(false);
        unitSpritePrefab = mapParentPanel.FindChild("unitSprite").gameObject;
        unitSpritePrefab.SetActive(false);
        unitLabelPrefab = mapParentPanel.FindChild("unitlabel").gameObject;
        unitLabelPrefab.SetActive(false);
        
       m_UIPanelOfMap.baseClipRegion = new Vector4(0f, 0f, 1039f, 622f);
        
        // This must run after the templates are found, since it clones nationSpritePrefab and
        // unitSpritePrefab.
        GenerateNationBlocks();

        // Every press and release on the map goes to OnPressHandle.
        UIEventListener.Get(m_mapTrans.gameObject).onPress = OnPressHandle;
    }

    void GenerateNationBlocks()
    {
        NationBound[] nbds = null;

        nbds = MapConfigManager.GetNationBoundDatas();

        bool isInSpecialScene = false;
        // In territory-choosing mode the world map panel is not required; otherwise
        // s_worldMapPanel must also exist. Any missing input leaves m_nationObjects null and
        // creates nothing.
        if (GUIManager.HasView<ManorChoosePanel>())
        {
            if (nationSpritePrefab == null || nbds == null) return;
        }
        else
        {
            if (nationSpritePrefab == null || s_worldMapPanel == null || nbds == null) return;
        }

        m_nationObjects = new Dictionary<GameObject, Info>();
        m_nationObjects.Clear();

        // First pass: the current scene counts as special when its id equals the nation id of a
        // Neutral bound, meaning the current scene is itself a region block. This flag decides
        // below how the role marker is matched.
        for (int i = 0; i < nbds.Length; ++i)
        {
            if (nbds[i] == null) continue;
            if (IsRegionType(nbds[i].nationType) && UtilTools.IntParse(nbds[i].nationID) == GameSceneManager.sceneID)
            {
                isInSpecialScene = true;
                break;
            }
        }
        
        // Second pass: one cloned sprite for each non-null bound, named from the localized nation
        // name.
        for (int i = 0; i < nbds.Length; ++i)
        {
            if (nbds[i] == null) continue;
            GameObject goNode = (GameObject)GameObject.Instantiate(nationSpritePrefab);
            goNode.transform.parent = m_mapParentPanel;
            goNode.SetActive(true);
            goNode.name = TextManager.GetString(nbds[i].nationName);
            UISprite spriteNode = goNode.GetComponent<UISprite>();
            spriteNode.spriteName = nbds[i].spriteName;
            // Chooser mode: nations 1 and 2 show the part of the sprite name before the first
            // underscore. Nation 306 joins the first two parts and adds "up"; for example, "a_b_c"
            // becomes "a" or "abup".
            if (GUIManager.HasView<ManorChoosePanel>())
            {
                if (nbds[i].nationID.Equals("1") || nbds[i].nationID.Equals("2"))
                {
                    string[] s = nbds[i].spriteName.Split('_');
                    if (s[0] != null)
                    {
                        spriteNode.spriteName = s[0];
                    }

                }
                else if (nbds[i].nationID.Equals("306"))
                {
                    string[] s = nbds[i].spriteName.Split('_');
                    if (s[0] != null && s[1] != null)
                    {
                        spriteNode.spriteName = s[0] + s[1] + "up";
                    }
                }
            }
            else
            {
                // World mode: Neutral regions use spriteGray until their id appears in the visited
                // scene list.
                if (IsRegionType(nbds[i].nationType))
                {
                    if (IsHadVisable(UtilTools.IntParse(nbds[i].nationID)))
                    {
                        spriteNode.spriteName = nbds[i].spriteName;
                    }
                    else
                    {
                        spriteNode.spriteName = nbds[i].spriteGray;
                    }
                }
            }

            // MakePixelPerfect first sizes the sprite from its atlas; SetDimensions then forces
            // the configured dimSize.
            spriteNode.MakePixelPerfect();
            Vector2 size = Vector2.zero;
            size.x = spriteNode.width;
            size.y = spriteNode.height;
            spriteNode.SetDimensions((int)(nbds[i].dimSize.x), (int)(nbds[i].dimSize.y));
            goNode.transform.localScale = Vector3.one * m_originScale;
            SetObjRelativePosition(nbds[i].position, goNode.transform);
            PolygonCollider2D collider = goNode.GetComponent<PolygonCollider2D>();
            if (collider == null)
                collider = goNode.AddComponent<PolygonCollider2D>();
            // Path 0 of the collider is set to the configured corner points; OnPressHandle's
            // OverlapPoint hits this polygon, not the sprite rectangle.
            collider.SetPath(0, nbds[i].cornerPoints);
            Info info = new Info();
            info.sp = spriteNode;
            info.collider = collider;
            info.go = goNode;
            info.nationBound = nbds[i];
            info.nationId = UtilTools.IntParse(nbds[i].nationID, 0);
            // Keys are freshly cloned objects, so Add never meets a duplicate.
            m_nationObjects.Add(goNode, info);

            // The marker is created at most once; once it exists, later blocks skip this whole
            // check.
            if (m_RoleSymbolObj == null)
            {
                if (GUIManager.HasView<ManorChoosePanel>())
                {
                    // Chooser mode shows the marker only in a cross scene.
                    if (GameSceneManager.IsCrossScene())
                    {
                        int sceneId = MapConfigManager.QueryNationIdBySceneId(GameSceneManager.sceneID);
                        // The scene id maps to no nation (0). Outside scene 967 the marker is
                        // placed on the fourth bound; in 967 it uses the bound at the role's
                        // Nation - 1, so Nation 2 uses nbds[1]. This fires as soon as the loop
                        // reaches here, so the marker's depth comes from the first block's sprite.
                        if (sceneId == 0)
                        {                          
                            if (GameSceneManager.sceneID != _LingShuangGuCheng)
                            {
                                ShowRoleIcon(nbds[3], info);
                            }
                            else
                            {
                                if (ObjectManager.mRole != null)
                                {
                                    int roleNation = ObjectManager.mRole.Nation;
                                    ShowRoleIcon(nbds[roleNation - 1], info);
                                }

                            }

                        }
                        else
                        {
                            // Otherwise the marker goes on the block whose nation id matches the
                            // scene's nation.
                            if (sceneId == info.nationId)
                            {
                                ShowRoleIcon(nbds[i], info);
                            }
                        }
                    }
                }
                else
                {
                    // Outside a region scene the marker matches by the scene's nation id; inside
                    // one it matches the block whose id is the scene id itself.
                    if (!isInSpecialScene)
                    {
                        //角色身处的区域图
                        int sceneId = MapConfigManager.QueryNationIdBySceneId(GameSceneManager.sceneID);
                        if (sceneId == info.nationId)
                        {
                            ShowRoleIcon(nbds[i], info);
                        }
                    }
                    else
                    {
                        //角色位置图标 绑定在所属区域类型
                        if (info.nationId == GameSceneManager.sceneID)
                        {
                            ShowRoleIcon(nbds[i], info);
                        }
                    }
                }
            }
        }

        // World mode only: if the manor data has a guild name for northDesolateSceneId, a guild
        // label, an optional server label and a flag are placed over that area.
        if (!GUIManager.HasView<ManorChoosePanel>())
        {
            if (WorldMapPanel.mMapManorInfoDic != null)
            {
                if (WorldMapPanel.mMapManorInfoDic.Count > 0)
                {
                    if (WorldMapPanel.mMapManorInfoDic.ContainsKey(northDesolateSceneId) && !string.IsNullOrEmpty(WorldMapPanel.mMapManorInfoDic[northDesolateSceneId].GuildName))
                    {

                        Vector3 guildFlagPos = Vector3.one;
                        string flagName = null;
                        GuildName = CreateLabel(WorldMapPanel.mMapManorInfoDic[northDesolateSceneId].GuildName, 24);
                        GuildName.pivot = UIWidget.Pivot.Left;
                        GuildName.color = new Color32(255, 79, 0, 255);
                        GuildName.transform.parent = m_mapParentPanel.transform;
                        // Positions come from the nation-0 scene entry whose sceneId is
                        // northDesolateSceneId. If none matches, the label keeps its default
                        // position and the flag uses Vector3.one with a null sprite name.
                        NationSceneIdData nationSceneIdData = MapConfigManager.GetNationSceneIdData(0);
                        if (nationSceneIdData != null)
                        {
                            for (int j = 0; j < nationSceneIdData.dataDic.Count; j++)
                            {
                                if (nationSceneIdData.dataDic[j].sceneId.Equals(northDesolateSceneId))
                                {
                                    Vector3 localPos = Vector3.zero;
                                    // Example: a configured guildNamePos of (400, -300) gives a
                                    // local position of (400 - 313, -300 + 278) = (87, -22).
                                    localPos.x = nationSceneIdData.dataDic[j].guildNamePos.x - 313;
                                    localPos.y = nationSceneIdData.dataDic[j].guildNamePos.y + 278;

                                    GuildName.transform.localPosition = localPos;
                                    guildFlagPos = nationSceneIdData.dataDic[j].flagPos;
                                    flagName = nationSceneIdData.dataDic[j].flagSprite;
                             
                                    break;
                                }
                            }
                        }
                        // The server label is created only when the copy id resolves to a
                        // non-empty server name; it sits 25 units below the guild name, aligned
                        // with its left edge.
                        string copyServerName = string.Empty;
                        copyServerName = ServerStateManager.GetServerNameByID(WorldMapPanel.mMapManorInfoDic[northDesolateSceneId].CopyId.ToString());
                        if (!UtilTools.isEmpty(copyServerName))
                        {
                            ServerName = CreateLabel(copyServerName, 18);
                            if (ServerName != null)
                            {
                                ServerName.pivot = UIWidget.Pivot.Left;
                                ServerName.color = new Color32(255, 79, 0, 255);
                                ServerName.transform.parent = m_mapParentPanel.transform;
                                Vector3 ServerNamePos = Vector3.zero;
                                ServerNamePos.x = GuildName.transform.localPosition.x;
                                ServerNamePos.y = GuildName.transform.localPosition.y - 25;
                                ServerName.transform.localPosition = ServerNamePos;
                            }
                        }
                        flagObj = GameObject.Instantiate(unitSpritePrefab) as GameObject;
                        if (flagObj != null)
                        {
                            flagObj.SetActive(true);
                            flagObj.transform.parent = m_mapParentPanel.transform;
                            flagObj.transform.localScale = Vector3.one;
                            Vector2 newPos = Vector2.zero;
                            // The flag offsets differ from the label's: a flagPos of (400, -300)
                            // gives (80, -16), which SetObjRelativePosition then places on the
                            // map.
                            newPos.x = guildFlagPos.x - 320;
                            newPos.y = guildFlagPos.y + 284;
                            SetObjRelativePosition(newPos, flagObj.transform);

                            UISprite _unitSprite = flagObj.GetComponent<UISprite>();
                            if (_unitSprite != null)
                            {
                                _unitSprite.spriteName = flagName;
                                _unitSprite.MakePixelPerfect();
                            }
                        }
                    }
                }
            }

           

           
        }

        // Starts with no pressed block, so the first press in OnPressHandle is treated as a new
        // selection.
        pressedNationInfo = null;
    }

    /// <summary>
    /// 销毁
    /// </summary>
    private void DestroyObj()
    {
        // DestroyImmediate removes the labels and flag at once. The fields are not cleared, but
        // Unity's null comparison treats destroyed objects as null.
        if (GuildName != null)
        {
            GameObject.DestroyImmediate(GuildName.gameObject);
        }
        if (ServerName != null)
        {
            GameObject.DestroyImmediate(ServerName.gameObject);
        }
        if (flagObj != null)
        {
            GameObject.DestroyImmediate(flagObj);
        }

    }

    private static readonly int northDesolateSceneId = 306; //北方荒漠ID
    private static readonly int _LingShuangGuCheng = 967;//霖霜古城

    /// <summary>
    /// 根据大地图的属性 生成出Label的对象
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    UILabel CreateLabel(string text, int size = 18)
    {
        // Clones the hidden label template through CacheObjects, activates it and parents it to
        // the map panel at scale 1. It then sizes the label from the text and font size.
        GameObject labelObject = CacheObjects.Instantiate(unitLabelPrefab) as GameObject;
        if (labelObject != null)
        {
            UILabel label = labelObject.GetComponent<UILabel>();
            label.gameObject.SetActive(true);
            label.transform.parent = m_mapParentPanel;
            label.transform.localScale = Vector3.one;
            label.text = text;
            label.fontSize = size;
            label.MakePixelPerfect();
            return label;
        }
        return new UILabel();
    }

    private void ShowRoleIcon(NationBound fnationbound,Info finfo)
    {
            // Each call clones a new marker and overwrites m_RoleSymbolObj; GenerateNationBlocks
            // calls it only while that field is null.
            m_RoleSymbolObj = GameObject.Instantiate(unitSpritePrefab) as GameObject;
            m_RoleSymbolObj.SetActive(true);
            m_RoleSymbolObj.transform.parent = m_mapParentPanel; 
            m_RoleSymbolObj.transform.localScale = Vector3.one;
            // The marker sits at the bound's position shifted by its offsetPoint.
            SetObjRelativePosition(fnationbound.position + fnationbound.offsetPoint, m_RoleSymbolObj.transform);
            UISprite sp = m_RoleSymbolObj.GetComponent<UISprite>();
            if (sp != null)
            {
                // One depth above the block, so the marker draws on top of it.
                sp.depth = finfo.sp.depth + 1;
                sp.spriteName = "rolePos";
                sp.MakePixelPerfect();
            }
    }



    protected override void WidgetFix(float scaleParm)
    {
        // Block positions and scales are both multiplied, so a factor of 2 doubles each; the
        // marker only moves and keeps its size.
        foreach (Info info in m_nationObjects.Values)
        {
            info.go.transform.localPosition *= scaleParm;
            info.go.transform.localScale *= scaleParm;
        }
        if (m_RoleSymbolObj != null)
            m_RoleSymbolObj.transform.localPosition *= scaleParm;
    }

    /// <summary>
    /// World-map block under the current press; it is set on press and consumed on release.
    /// </summary>
    Info pressedNationInfo = null;
    /// <summary>
    /// Chooser-mode block whose sprite was blanked on press, together with the sprite name to
    /// restore.
    /// </summary>
    Info choosePressedInfo = null;
    string choosePressedSprite = null;
  

    void OnPressHandle(GameObject go, bool pressed)
    {
        // A release first restores the blanked chooser sprite, before the hit test, so the
        // blanking is undone even when the release lands elsewhere.
        if (!pressed && choosePressedInfo != null)
        {
            choosePressedInfo.sp.spriteName = choosePressedSprite;
            choosePressedInfo = null;
        }
        // The touch point is converted to world space and tested against the 2D colliders; the
        // collider returned decides the target.
        Vector2 pos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
        Collider2D hitCollider = Physics2D.OverlapPoint(pos);
        if (hitCollider != null)
        {
            if (m_nationObjects.ContainsKey(hitCollider.gameObject))
            {
                Info curInfo = m_nationObjects[hitCollider.gameObject];
                if (curInfo == null) return;
                if (GUIManager.HasView<ManorChoosePanel>())
                {//开启领地选择
                    // Chooser actions fire on release. NonNeutral blocks open their nation map
                    // after a 0.08 s timer; Neutral blocks whose configured sprite name contains
                    // "bei_huang" go to EntryNorthDesolateScene.
                    if (!pressed)
                    {
                        if (curInfo.nationBound.nationType == (int)NationTpye.NonNeutral)
                        {
                            TimerManager.AddDelayTimer("WorldMapZoomer_OnPressHandle_NonNeutral", 0.08f, () =>
                             {
                                 var curinfo = GUIManager.GetViewRuning<ManorChoosePanel>("ManorChoosePanel");
                                 if (curinfo != null)
                                 {
                                     int nationId = -1;
                                     nationId = curInfo.nationId;
                                     if (nationId != -1)
                                         curinfo.SetupNationMapzoomer(nationId);
                                 }
                             });
                        }
                        else if (curInfo.nationBound.nationType == (int)NationTpye.Neutral)
                        {
                            if (curInfo.nationBound.spriteName.Contains("bei_huang"))
                            {
                                EntryNorthDesolateScene(curInfo);
                            }
                        }
                    }
                    else
                    {
                        // On press in the chooser the block's sprite is blanked; any release
                        // restores the sprite the block had before the press.
                        choosePressedInfo = curInfo;
                        choosePressedSprite = curInfo.sp.spriteName;
                        curInfo.sp.spriteName = string.Empty;
                    }
                }
                else
                {//在世界地图中
                    // World map: a press records the block, and the release acts only if it lands
                    // on that same block. A release on a different block just cancels the
                    // selection.
                    if (pressedNationInfo != null)
                    {
                        if (!pressed)
                        {//释放后再检测，避免手抖动
                            if (pressedNationInfo != curInfo)
                            {
                                NationCancelSelect();
                            }
                            else
                            {
                                NationCancelSelect();
                                if (s_worldMapPanel != null)
                                {
                                    // NonNeutral opens the nation map. Neutral opens the region
                                    // map if the block is the current scene; otherwise it offers
                                    // travel through OnSelectRegionEvent.
                                    if (curInfo.nationBound.nationType == (int)NationTpye.NonNeutral)
                                    {
                                        s_worldMapPanel.SetupNationMapzoomer(curInfo.nationId);
                                    }
                                    else if (curInfo.nationBound.nationType == (int)NationTpye.Neutral)
                                    {
                                        SceneIDComparisionData data = MapConfigManager.GetSceneIDComparisionData(curInfo.nationId);
                                        var nationSceneIdData = MapConfigManager.GetSceneDataById(GameSceneManager.sceneID);
                                        // Both lookups must succeed; a current scene with no
                                        // nation data is logged, and the release does nothing
                                        // more.
                                        if (nationSceneIdData == null)
                                        {
                                            LogSystem.LogWarning("cur sceneId dose not belong to any nation:", GameSceneManager.sceneID);
                                            return;
                                        }
                                        if (data == null)
                                        {
                                            return;
                                        }
                                        //判断是否是本地图
                                        if (GameSceneManager.sceneID == curInfo.nationId)
                                        {
                                            s_worldMapPanel.SetupRegionMapzoomer(data);
                                        }
                                        else
                                        {
                                            OnSelectRegionEvent(curInfo, nationSceneIdData);
                                        }
                                    }
                                }
                            }
                            return;
                        }
                    }
                    else
                    {
                        // A new selection starts only on press; a release with nothing pressed is
                        // ignored.
                        if (!pressed)
                            return;
                        // Gray blocks are still recorded so the release can match them, but they
                        // keep their gray sprite; NationCancelSelect also leaves it alone.
                        pressedNationInfo = curInfo;
                        if (IsGray(curInfo.nationId, curInfo.nationBound.nationType))
                        {//没到过的地图需要置灰
                            return;
                        }

                        UISprite pressedSprite = pressedNationInfo.sp;
                        // The pressed sprite replaces the normal one and is reset to the
                        // configured size, as during generation.
                        pressedSprite.spriteName = pressedNationInfo.nationBound.spritePress;
                        pressedSprite.MakePixelPerfect();
                        Vector2 size2 = Vector2.zero;
                        size2.x = pressedSprite.width;
                        size2.y = pressedSprite.height;
                        pressedSprite.SetDimensions((int)pressedNationInfo.nationBound.dimSize.x, (int)pressedNationInfo.nationBound.dimSize.y);
                    }

                }
            }
            else
            {
                // Hitting a collider that is not a block, or nothing at all, drops any current
                // selection.
                NationCancelSelect();
                LogSystem.Log("current polygon is not in nationObjects");
            }
        }
        else
        {
            NationCancelSelect();
        }
    }

    /// <summary>
    /// 进入北方荒漠
    /// </summary>
    private void EntryNorthDesolateScene(Info _curInfo)
    {
        if (_curInfo == null) return;
        // While CharacterContainer.isClickManorWarPrompt is set, entry is blocked with a tip.
        // After 0.08 s the block shows "beihuangup", whatever sprite the release restored.
        if (CharacterContainer.isClickManorWarPrompt)
        {
            SystemText.ShowMsgTips(TextManager.GetString("ui_form_activity_notice_9"), PromptType.Style.OK);
            TimerManager.AddDelayTimer("WorldMapZoomer_EntryNorthDesolateScene", 0.08f, () =>
            {
                _curInfo.sp.spriteName = "beihuangup";
            });
            return;
        }


        OnSelectNorthDesolateRegionEvent(_curInfo);
    }

    private void OnSelectNorthDesolateRegionEvent(Info curInfo)
    {
        int targetNationId = curInfo.nationId;
        // Acts only when the manor map data has a non-null entry for this nation id.
        if (ManorChoosePanel.mMapInfoDic.ContainsKey(targetNationId))
        {
            ManorMapInfo info = ManorChoosePanel.mMapInfoDic[targetNationId];
            if (info != null)
            {
                // CopyId 0 shows a notice. Otherwise, after 0.08 s, the chooser switches to the
                // world map and a cancel-style prompt asks for confirmation; its OK calls
                // TransformManor with this nation id.
                if (info.CopyId == 0)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("UIGuildWar016"));
                }
                else
                {

                    TimerManager.AddDelayTimer("WorldMapZoomer_OnSelectNorthDesolateRegionEvent", 0.08f, () =>
                    {
                        ManorChoosePanel curinfo = GUIManager.GetViewRuning<ManorChoosePanel>("ManorChoosePanel");
                        if (curinfo != null)
                        {
                            curinfo.SetupWorldMapzoomer("world_map");
                        }
                        string title = TextManager.GetUIString("UI100006");
                        string content = TextManager.GetString("UIGuildWar005", TextManager.GetString("ui_midMap")
                            , TextManager.GetUIString("UISceneIdComparision330"));

                        PromptType promopt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                        if (promopt != null)
                        {
                            promopt.layer = 3;
                            promopt.title = title;
                            promopt.content = content;
                            promopt.style = PromptType.Style.CANCEL;
                            promopt.callback_ok = TransformManor;
                            promopt.okParam = curInfo.nationId;
                            GUIManager.ShowView<SystemPrompt>(promopt);
                        }
                    });
                }
                // Runs in both CopyId cases and sets the block's sprite to "beihuangup" after 0.08
                // s.
                TimerManager.AddDelayTimer("WorldMapZoomer_EntryNorthDesolateScene_DelayTime", 0.08f, () =>
                {
                    curInfo.sp.spriteName = "beihuangup";
                });
            }
        }
    }

    private void TransformManor(PromptType data)
    {
        if (data == null) return;
        // okParam holds the boxed nation id placed there by OnSelectNorthDesolateRegionEvent; it
        // is sent with the guild battle message along with the value 3.
        int type = (int)data.okParam;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, 3, type);
    }

    void NationCancelSelect()
    {
        // Restores the normal sprite only for non-gray blocks, since gray ones never received the
        // pressed sprite; the selection is cleared either way.
        if (pressedNationInfo != null)
        {
            //如果该图被置灰。
            if (!IsGray(pressedNationInfo.nationId, pressedNationInfo.nationBound.nationType))
            {
                //把取消点击掉中地图变回原样
                pressedNationInfo.sp.spriteName = pressedNationInfo.nationBound.spriteName;
            }
            pressedNationInfo = null;
        }
    }


    public override void Dispose()
    {
        // Destroys the guild label, server label and flag, then each block and the marker, before
        // the base class disposes.
        DestroyObj();
        if (m_nationObjects != null)
        {
            foreach (GameObject key in m_nationObjects.Keys)
            {
                if (key != null)
                GameObject.Destroy(key);
            }
            m_nationObjects.Clear();
        }
        if (m_RoleSymbolObj != null)
        {
            GameObject.Destroy(m_RoleSymbolObj);
            m_RoleSymbolObj = null;
        }

        UIEventListener listener = m_mapTrans.GetComponent<UIEventListener>();
        if (listener != null)
        {
            listener.onKey = null;
        }
        base.Dispose();
    }

    /// <summary>
    /// Returns false whenever s_worldMapPanel is null, so regions then count as unvisited and gray.
    /// </summary>
    bool IsHadVisable(int fId)
    {
        if (s_worldMapPanel != null)
        {
            if (s_worldMapPanel.VisitedScenes.Contains(fId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only Neutral (0) bounds are regions.
    /// </summary>
    bool IsRegionType(int nationType)
    {
        if (nationType == (int)NationTpye.Neutral)
        {
            return true;
        }
        return false;

    }
    /// <summary>
    /// Gray means a region that has not been visited; NonNeutral blocks are never gray.
    /// </summary>
    bool IsGray(int nationId, int nationType)
    {
        if (IsRegionType(nationType) && !IsHadVisable(nationId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 寻路去目标地图（跨地图寻路使用）
    /// </summary>
    /// <param name="data">弹出框确认按钮回调</param>
    private void ConfirmAutoCrossFindPath(PromptType data)
    {
        // okParam is the boxed target scene id set by OnSelectRegionEvent. With a role present,
        // hang-up is closed before path-finding to that map, passing Vector3.zero and 2f.
        if (data == null) return;
        int targetSceneId = (int)data.okParam;

        if (ObjectManager.mRole == null)
            return;

        HangUpManager.CloseHangup();

        FindRoadTool.FindPathForMap(targetSceneId.ToString(), Vector3.zero, 2f);

    }
    /// <summary>
    /// 向服务器发送请求传送的命令
    /// </summary>
    /// <param name="data">弹出框确认按钮回调</param>
    private void ConfirmTranser(PromptType data)
    {
        if (data == null) return;
        // okParam is the TransferParm built by OnSelectRegionEvent.
        NationSceneIdData.TransferParm parm = data.okParam as NationSceneIdData.TransferParm;

        MoneyData moneyData = Instance.Get<MoneyData>();
        if (moneyData == null)
        {
            LogSystem.LogWarning("can not get MoneyData");
            return;
        }
        // Example: a price of 50 with MGold 30 shows the not-enough-gold text. With 50 or more,
        // the transfer request is sent and WorldMapPanel is destroyed.
        if (moneyData.MGold < parm.transferPrice)
        {
            // SystemText is shown first if it is not open, so CallViewFunc reaches a view to add
            // the message to.
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
        }
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MAP, 1, parm.targetSceneId);
            GUIManager.DestroyView<WorldMapPanel>();
        }

    }

    private void OnCallSystemText(IView view, params object[] args)
    {
        // Pops a pooled prompt and adds it to the SystemText view as an OK-style message that is
        // not on top. Nothing is added if the view is not a SystemText.
        PromptType promopt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        promopt.top = false;
        promopt.content = TextManager.GetUIString("UI110020");
        promopt.style = PromptType.Style.OK;
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(promopt);
        }
    }

    /// <summary>
    /// 根据场景编号获取场景名字
    /// </summary>
    /// <param name="sceneId">场景编号</param>
    /// <returns>场景名字的文本</returns>
    private string GetSceneName(int sceneId)
    {
        // Returns an empty string, with a warning, when no comparison data exists for the id.
        string strSceneName = string.Empty;
        //需要根据目标节点编号查询Region编号进而得到场景名字

        SceneIDComparisionData data = MapConfigManager.GetSceneIDComparisionData(sceneId);
        if (data == null)
        {
            LogSystem.LogWarning("can not find SceneIDComparisionData data:", sceneId);
        }
        else
        {
            strSceneName = TextManager.GetString(data.regionMapName);
        }


        return strSceneName;
    }

    /// <summary>
    /// 响应区域图的点击事件
    /// </summary>
    /// <param name="curInfo">目标节点</param>
    /// <param name="data">当前所在的区域图</param>
    private void OnSelectRegionEvent(Info curInfo, NationSceneIdData.Data data)
    {
        if (curInfo == null && data == null) return;
        // Unvisited targets get the path-finding prompt with text UI100009; visited ones are
        // checked against the current scene data for a transfer price.
        bool isVisible = IsHadVisable(curInfo.nationId);
        //判断该区域节点是否激活
        if (isVisible)
        {
            int price = 0;
            // IsTargetSceneValid fills price; an invalid target falls back to the path-finding
            // prompt with text UI100010.
            bool isValid = data.IsTargetSceneValid(curInfo.nationId, out price);
            if (isValid)
            {
                //当前节点可以传送
                IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
                if (player == null)
                {
                    LogSystem.LogWarning("IGameSceneObj player null");
                    return;
                }
                int fightstate = 0;
                player.QueryPropInt("FightState", ref fightstate);

                // In the PK fight state no direct transfer is offered; the prompt's OK path-finds
                // instead.
                if (fightstate == (int)FIGHT_STATE.FS_PK)
                {//战斗不可传送模式,执行寻路传送
                    PromptType promopt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                    promopt.layer = 3;
                    promopt.title = TextManager.GetUIString("UI100006");
                    promopt.content = TextManager.GetUIString("UI100008");
                    promopt.style = PromptType.Style.CANCEL;
                    promopt.callback_ok = ConfirmAutoCrossFindPath;
                    promopt.okParam = curInfo.nationId;
                    GUIManager.ShowView<SystemPrompt>(promopt);
                    return;
                }

                string titleText = TextManager.GetUIString("UI100006");
                string descText = string.Format(TextManager.GetUIString("UI100004")
                    , GetSceneName(curInfo.nationId));
                // The transfer prompt shows the scene name, a blank line, then the price text; OK
                // sends the request through ConfirmTranser.
                string priceText = TextManager.GetUIString("UI100005") + price.ToString() + TextManager.GetUIString("UI10031");
                NationSceneIdData.TransferParm parm = new NationSceneIdData.TransferParm();
                parm.targetSceneId = curInfo.nationId;
                parm.transferPrice = price;
                PromptType promopt1 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                promopt1.layer = 3;
                promopt1.title = titleText;
                promopt1.content = descText + "\n\n" + priceText;
                promopt1.style = PromptType.Style.CANCEL;
                promopt1.callback_ok = ConfirmTranser;
                promopt1.okParam = parm;

                GUIManager.ShowView<SystemPrompt>(promopt1);
            }
            else
            {
                string titleText = TextManager.GetUIString("UI100006");
                string descText = TextManager.GetUIString("UI100010");

                PromptType promopt2 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                promopt2.layer = 3;
                promopt2.title = titleText;
                promopt2.content = descText;
                promopt2.style = PromptType.Style.CANCEL;
                promopt2.callback_ok = ConfirmAutoCrossFindPath;
                promopt2.okParam = curInfo.nationId;
                GUIManager.ShowView<SystemPrompt>(promopt2);
            }
        }
        else
        {
            string titleText1 = TextManager.GetUIString("UI100006");
            string descText1 = TextManager.GetUIString("UI100009");

            PromptType promopt3 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            promopt3.layer = 3;
            promopt3.title = titleText1;
            promopt3.content = descText1;
            promopt3.style = PromptType.Style.CANCEL;
            promopt3.callback_ok = ConfirmAutoCrossFindPath;
            promopt3.okParam = curInfo.nationId;
            GUIManager.ShowView<SystemPrompt>(promopt3);
        }

    }



    ~WorldMapZoomer()
    {
        // The finalizer only drops references and clears the dictionary; it destroys no
        // GameObjects, which is left to Dispose.
        nationSpritePrefab = null;
        unitSpritePrefab = null;
        unitLabelPrefab = null;
        if (m_nationObjects != null)
        {
            m_nationObjects.Clear();
        }
        m_RoleSymbolObj = null;
    }
}
