/*
 * Builds a clickable nation map of manor regions on a zoomable UI panel, and turns a confirmed
 * click on an occupied region into a server request. The constructor hides three template children
 * of the panel, and GenerateRegionBlocks then clones a sprite, a polygon collider and two labels
 * for each eligible map scene. Each region is recorded in m_regionObjects, keyed by its
 * GameObject, and is shown gray or normal depending on whether its ManorMapInfo has a nonzero
 * CopyId. OnPressHandle hit-tests touches against those colliders, uses pressedRegionInfo to pair
 * a press with its release, and passes a release on the same region to OnSelectRegionEvent, whose
 * prompt callback TransformManor sends the CopyId. WidgetFix rescales the regions when zooming, a
 * repeating timer spins any xuanwo sprite, and Dispose destroys what was created.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;

public class ManorNationMapCreater : MapZoomer
{
    private const float pngScale = 0.46f;

    /// <summary>
    /// Manor state keyed by scene ID; a nonzero CopyId is what marks a region as accessible and
    /// selectable here.
    /// </summary>
    private Dictionary<int, ManorMapInfo> mMapInfoDic = new Dictionary<int, ManorMapInfo>();

    GameObject regionSpritePrefab;
    GameObject unitSpritePrefab;
    GameObject unitLabelPrefab;

    /// <summary>
    /// Maps each instantiated region GameObject to its Info, so the GameObject of a collider hit in
    /// OnPressHandle leads straight back to the region data.
    /// </summary>
    Dictionary<GameObject, Info> m_regionObjects;
    GameObject m_RoleSymbolObj;

    /// <summary>
    /// The base constructor runs first, so m_UIPanelOfMap, m_mapParentPanel and m_mapTrans are
    /// already available when this body uses them.
    /// </summary>
    public ManorNationMapCreater(Dictionary<int, ManorMapInfo> mapInfoDic, int nationId,
                                 Material mapTexture, Transform mapParentPanel, Transform mapTrans, Vector4 uipanelPos, MapProperty prop
        )
        : base(mapTexture, mapParentPanel, mapTrans, uipanelPos, prop)
    {
        if (mapInfoDic != null)
        {
            mMapInfoDic = mapInfoDic;
        }

        if (m_RoleSymbolObj != null)
        {
            //需求决定不显示
            m_RoleSymbolObj.SetActive(false);
        }

        // Map content size in UI units, 1030 by 622, passed to the base zoom logic.
        Vector2 size = Vector2.zero;
		size.x = 1030f;
		size.y = 622;
        this.InitMapSize(size);

        // The three children are used only as templates to clone; they are deactivated so the
        // originals never show on the map.
        regionSpritePrefab = mapParentPanel.FindChild("regionSprite").gameObject;
        regionSpritePrefab.SetActive(false);

        unitLabelPrefab = mapParentPanel.FindChild("unitlabel").gameObject;
        unitLabelPrefab.SetActive(false);

        unitSpritePrefab = mapParentPanel.FindChild("unitSprite").gameObject;
        unitSpritePrefab.SetActive(false);

        // The clip window (1060 by 681) is a little larger than the 1030 by 622 map content.
        m_UIPanelOfMap.baseClipRegion = new Vector4(0, 0,1060f, 681f);

        // Must run after the template lookups, because every region, label and marker is cloned
        // from them.
        this.GenerateRegionBlocks(nationId);
       
        // One press handler on the whole map; the individual regions are told apart by their 2D
        // colliders, not by their own listeners.
        UIEventListener.Get(m_mapTrans.gameObject).onPress = OnPressHandle;
    }

    private void GenerateRegionBlocks(int nationId)
    {

        // Without the template or the region bound table no region can be built, so the map stays
        // empty and m_regionObjects stays null.
        if (regionSpritePrefab == null || MapConfigManager.GetRegionBoundDatas() == null)
        {
            return;
        }

		IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		int temp = 0;

		player.QueryPropInt("Nation",ref temp );

        NationSceneIdData nation = MapConfigManager.GetNationSceneIdData(nationId);
        if (nation == null)
        {
            LogSystem.LogWarning("NationSceneIdData is null");
            return;
        }

        List<NationSceneIdData.Data> mapDatas = nation.dataDic;
        if (mapDatas == null)
        {
            LogSystem.LogWarning("NationSceneIdDataDic is null");
            return;
        }

        RegionBound[] regionBounds = MapConfigManager.GetRegionBoundDatas();
        if (regionBounds == null)
        {
            LogSystem.LogWarning("RegionBound Data is null");
            return;
        }

        // Recreated on every call, so a second call forgets regions that were built earlier
        // without destroying them.
        m_regionObjects = new Dictionary<GameObject, Info>();
        m_regionObjects.Clear();

        foreach (NationSceneIdData.Data item in mapDatas)
        {
            // Only scenes flagged as map scenes that also have a flag sprite get a block; every
            // other entry is skipped silently.
            if (item == null || !item.bMapScene) continue;
            if (UtilTools.isEmpty(item.flagSprite))
                continue;

            // Scene ID to region ID to region bound; a miss at either step skips the scene, and
            // only the first miss is logged.
            SceneIDComparisionData sitem = MapConfigManager.GetSceneIDComparisionData(item.sceneId);
            if (sitem == null)
            {
                LogSystem.LogWarning("can not find SceneIDComparisionData data:", item.sceneId);
                continue;
            }
            RegionBound rb = MapConfigManager.GetRegionBoundDataByRegionID(sitem.regionId);


            if (rb == null)
            {
                continue;
            }
            Info info = new Info();
            //显示地区
            GameObject go = UnityEngine.Object.Instantiate(regionSpritePrefab) as GameObject;
            go.transform.parent = m_mapParentPanel;
            go.SetActive(true);
            go.name = TextManager.GetString(sitem.regionMapName);
            info.sceneName = TextManager.GetString(sitem.regionMapName);
            UISprite sp = go.GetComponent<UISprite>();
            // Scenes missing from mMapInfoDic use a newly constructed ManorMapInfo, so the CopyId
            // test below decides for them too.
            int mapId = item.sceneId;
            ManorMapInfo temInfo = new ManorMapInfo();
            if (mMapInfoDic.ContainsKey(mapId))
            {
                temInfo = mMapInfoDic[mapId];
            }

            if (temInfo.CopyId == 0)     //没有占领
            {
                sp.spriteName = rb.spriteGray;
                info.isAccessable = false;
            }
            else
            {
                sp.spriteName = rb.spriteName;
                info.isAccessable = true;
            }

            sp.MakePixelPerfect();

            //setSize = pixel size * map scale;
            Vector2 setSize = Vector2.zero;
            setSize.x = sp.width;
            setSize.y = sp.height;

            Vector2 pngSize = setSize;
            pngSize.x /= pngScale; 
            pngSize.y /= pngScale; 

            // After MakePixelPerfect, the size is forced to the configured dimSize, so every
            // region gets its layout size whatever its texture size is.
            sp.SetDimensions((int)rb.dimSize.x, (int)rb.dimSize.y);
            
            // Regions start at the base class's current scale; WidgetFix later multiplies position
            // and scale together, which keeps the layout consistent while zooming.
            go.transform.localScale = Vector3.one * m_originScale;
            SetObjRelativePosition((Vector3)rb.position, go.transform);
           
            PolygonCollider2D collider = go.GetComponent<PolygonCollider2D>();
            if (collider == null)
            {
                collider = go.AddComponent<PolygonCollider2D>();
            }
            // Path 0 becomes the configured outline, so Physics2D.OverlapPoint in OnPressHandle
            // hits the region's shape rather than its bounding rectangle.
            collider.SetPath(0, rb.cornerPoints);

            info.sp = sp;
            info.collider = collider;
            info.go = go;
            info.sceneId = item.sceneId;
            info.regionBound = rb;

            m_regionObjects.Add(go, info);
            // Each region gets a name label and a grade label at font size 24; the grade text is
            // filled from ManorGrade through the UIGuildWar007 format.
            UILabel lb = CreateLabel(info.sceneName, 24);
            ManorMapInfo lbInfo = new ManorMapInfo();
            if (mMapInfoDic.ContainsKey(info.sceneId))
            {
                lbInfo = mMapInfoDic[info.sceneId];
            }
            string manorGrade = TextManager.GetString("UIGuildWar007", lbInfo.ManorGrade);
            UILabel lbGrade = CreateLabel(manorGrade, 24);
            // The xuanwo region is the only one whose sprite rotates, so its labels must not be
            // its children or they would spin with it.
            if (sp.spriteName == "xuanwo" || sp.spriteName == "xuanwo_gray")
            {

                string strShenHaiSpeed = GameConfigManager.GetConfigDataById("SetShenHaiYiGongSpeed");
                if (!string.IsNullOrEmpty(strShenHaiSpeed))
                {
                    // The configured value is degrees added per timer tick; for example, a speed
                    // of 5 on the 0.1-second timer gives 50 degrees per second.
                    shenHaiRotSpeed = UtilTools.IntParse(strShenHaiSpeed, 0);

                    TimerManager.AddTimerRepeat("addXuanWo", 0.1f, OnShenHaiYiGongRotation, new object[] { sp });
                    // Parented to the region's parent, the labels stay upright; they are then
                    // positioned in panel space, and WidgetFix does not move them.
                    lb.transform.parent = go.transform.parent;
                    lbGrade.transform.parent = go.transform.parent;
                }
                // Kept in fields because they are not children of a region GameObject, so Dispose
                // has to destroy them one by one.
                lbShenHaiYiGong = lb;
                lbShenHaiYiGongGrade = lbGrade;
            }
            else
            {
                lb.transform.parent = go.transform;
                lbGrade.transform.parent = go.transform;
            }
            lb.transform.localPosition = (Vector3)rb.offsetLb;
            // The grade label sits at the name label offset plus manorGradeSkewing, which puts it
            // 30 units lower.
            lbGrade.transform.localPosition = (Vector3)rb.offsetLb +(Vector3)manorGradeSkewing;
            // The grade is cleared for regions with no copy, so gray regions show only their name.
            if (lbInfo.CopyId == 0)
            {
                lbGrade.text = string.Empty;
            }
            
            //显示当前角色
            if (m_RoleSymbolObj == null)
            {
                // Finds the origin scene whose CopyId equals the scene the player is in; if
                // several match, the last one in the dictionary wins.
                int currentSceneId = -1;
                foreach (ManorMapInfo info1 in mMapInfoDic.Values)
                {
                    if (info1.CopyId == GameSceneManager.sceneID)
                    {
                        currentSceneId = info1.OriginId;
                    }
                }

                if (currentSceneId == info.sceneId && ManorPointPanel.IsManorScene())
                {
                    m_RoleSymbolObj = UnityEngine.Object.Instantiate(unitSpritePrefab) as GameObject;
                    m_RoleSymbolObj.SetActive(true);
                    m_RoleSymbolObj.transform.parent = m_mapParentPanel;
                    m_RoleSymbolObj.transform.localScale = Vector3.one;
                    // The marker goes at the region's configured position plus offsetPoint, and
                    // its scale is left at one rather than m_originScale.
                    SetObjRelativePosition((Vector3)(rb.position + rb.offsetPoint), m_RoleSymbolObj.transform);

                    UISprite unitSp = m_RoleSymbolObj.GetComponent<UISprite>();
                    if (unitSp != null)
                    {
                        // One depth level above the region sprite, so the marker draws on top of
                        // it.
                        unitSp.depth = info.sp.depth + 1;
                        unitSp.spriteName = "rolePos";
                        unitSp.MakePixelPerfect();
                    }
                }

            
            }

        }
        // Clears any press left over, so the first touch is handled as a press-down.
        pressedRegionInfo = null;
    }

    //重载，缩放时调整位置和大小
    protected override void WidgetFix(float scaleParm)
    {
        // Children of each region GameObject (its labels) move and scale with it; for example,
        // scaleParm 1.5 turns position (100, 40) into (150, 60).
        foreach (Info item in m_regionObjects.Values)
        {
            if (item == null)
                continue;

            item.go.transform.localPosition *= scaleParm;
            item.go.transform.localScale *= scaleParm;
        }
    }

    Info pressedRegionInfo;

    /// <summary>
    /// Per-region record; isAccessable is fixed when the region is built, from CopyId being
    /// nonzero.
    /// </summary>
    class Info
    {
        public GameObject go;
        public UISprite sp;
        public PolygonCollider2D collider;
        public int sceneId;
        public string sceneName;
        public bool isAccessable = false;
        public RegionBound regionBound;
    }

    void OnPressHandle(GameObject go, bool pressed)
    {
        // Converts the NGUI touch position to world space, which is where the PolygonCollider2D
        // shapes live.
        Vector2 touchPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
        Collider2D collider2D = Physics2D.OverlapPoint(touchPos);

        if (collider2D != null)//点击区域内到一个点 查找是否在region list里面
        {

            if (m_regionObjects.ContainsKey(collider2D.gameObject))
            {
                Info curInfo = m_regionObjects[collider2D.gameObject];
                // A press is pending, so only a release is acted on here; a second press-down
                // while one is pending does nothing.
                if (pressedRegionInfo != null)
                {
                    if (!pressed)
                    {
                        //press up stage                          
                        if (pressedRegionInfo != curInfo)
                        {
                            // Releasing over a different region cancels the press without
                            // selecting anything.
                            RegionCancelSelect();
                        }
                        else
                        {
                            RegionCancelSelect();
                            // When this flag is set, the OK tip is shown instead of the selection
                            // prompt, and the press has already been cancelled.
                            if(CharacterContainer.isClickManorWarPrompt)
							{
                                SystemText.ShowMsgTips(TextManager.GetString("ui_form_activity_notice_9"), PromptType.Style.OK);
                                return;
							}
                            // Inaccessible regions also reach this call, because they are recorded
                            // on press-down too, and OnSelectRegionEvent then shows the
                            // not-occupied text.
                            OnSelectRegionEvent(curInfo);
                        }
                    }
                }
                else
                {
                    //press down stage
                    if (!pressed)
                    {
                        return;
                    }
                    // Recorded before the accessibility check, so a release over the same
                    // inaccessible region still counts as a click.
                    pressedRegionInfo = curInfo;

                    if (!curInfo.isAccessable)
                    {
                        return;
                    }
                    UISprite sp = pressedRegionInfo.sp;
                    // Only accessible regions switch to the pressed sprite, resized to dimSize
                    // just like the normal sprite.
                    sp.spriteName = pressedRegionInfo.regionBound.spritePress;
                    sp.MakePixelPerfect();
                    //setSize = pixel size * map scale;
                    Vector2 setSize = Vector2.zero;
                    setSize.x = sp.width;
                    setSize.y = sp.height;
                    sp.SetDimensions((int)pressedRegionInfo.regionBound.dimSize.x, (int)pressedRegionInfo.regionBound.dimSize.y);
                }
            }
            else
            {
                // A touch on any collider that is not a region, or on empty space, drops the
                // pending press.
                this.RegionCancelSelect();
                LogSystem.Log("current polygon is not in regionObjects");
            }
        }
        else
        {
            this.RegionCancelSelect();
        }
    }

    private void RegionCancelSelect()
    {
        if (pressedRegionInfo != null)
        {
            // Inaccessible regions never switched to the pressed sprite, so their gray sprite is
            // left alone.
            if (pressedRegionInfo.isAccessable)
            {
                pressedRegionInfo.sp.spriteName = pressedRegionInfo.regionBound.spriteName;
            }
            pressedRegionInfo = null;
        }
    }

    UILabel lbShenHaiYiGong;

    //选择地区
    private void OnSelectRegionEvent(Info curInfo)
    {
        int sceneId = curInfo.sceneId;
        ManorMapInfo temInfo = new ManorMapInfo();
        if (mMapInfoDic.ContainsKey(sceneId))
        {
            temInfo = mMapInfoDic[sceneId];
        }
        int currentId = -1;

        GameSceneManager.mScene.QueryPropInt("ID" , ref currentId);

        // Same occupancy rule as when the map was built: no copy means a plain notice and no
        // prompt.
        if (temInfo.CopyId == 0)
        {
            SystemText.ShowNoneSystemText(TextManager.GetString("UIGuildWar016"));
        }
        else
        {
            string title = TextManager.GetUIString("UI100006");
            // The nation name comes from the clicked scene's own nation, found by a fresh lookup
            // rather than from the nationId used to build the map.
            int nationId = MapConfigManager.QueryNationIdBySceneId(curInfo.sceneId);
            NationSceneIdData nation = MapConfigManager.GetNationSceneIdData(nationId);
            string message = TextManager.GetString("UIGuildWar005", TextManager.GetString(nation.nationName), curInfo.sceneName);
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.layer = 3;
            data.title = title;
            data.content = message;
            data.style = PromptType.Style.CANCEL;
            data.callback_ok = TransformManor;
            // The copy ID travels through the prompt as okParam and is unboxed in TransformManor
            // when OK is pressed.
            data.okParam = temInfo.CopyId;

            GUIManager.ShowView<SystemPrompt>(data);
        }

    }

    private void TransformManor(PromptType data)
    {
        if (data == null)
        {
            return;
        }

        // okParam is the boxed int set in OnSelectRegionEvent; the cast expects exactly that type.
        int copyId = (int)data.okParam;

        // Sends the guild battle custom message with sub-value 3 and the target copy ID.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, 3, copyId);
    }

    /// <summary>
    /// Clones the hidden label template under the map panel at unit scale; callers reparent the
    /// label when it has to follow a region.
    /// </summary>
    private UILabel CreateLabel(string text, int size = 18)
    {

        GameObject go = CacheObjects.Instantiate(unitLabelPrefab) as GameObject;

        UILabel lb = go.GetComponent<UILabel>();
        lb.gameObject.SetActive(true);
        lb.transform.parent = m_mapParentPanel;

        lb.transform.localScale = Vector3.one;
        lb.text = text;
        lb.fontSize = size;
        lb.MakePixelPerfect();


        return lb;
    }

    public override void Dispose()
    {
        if (m_regionObjects != null && m_regionObjects.Count > 0)
        {
            // Destroying each region GameObject also takes its child labels with it.
            foreach (GameObject go in m_regionObjects.Keys)
            {
                if (go != null)
                {
                    UnityEngine.Object.Destroy(go);
                }
            }
            m_regionObjects.Clear();
        }
        // The xuanwo labels are siblings of their region, not children, so they need their own
        // Destroy calls.
        if (lbShenHaiYiGong != null)
        {
            GameObject labelObject = lbShenHaiYiGong.gameObject;
            if (labelObject != null)
            {
                UnityEngine.Object.Destroy(labelObject);
            }
        }
        if (lbShenHaiYiGongGrade != null)
        {
            GameObject gradeObject = lbShenHaiYiGongGrade.gameObject;
            if (gradeObject != null)
            {
                UnityEngine.Object.Destroy(gradeObject);
            }
        }


        if (m_RoleSymbolObj != null)
        {
            UnityEngine.Object.Destroy(m_RoleSymbolObj);
            m_RoleSymbolObj = null;
        }

        UIEventListener uiEventListener = m_mapTrans.GetComponent<UIEventListener>();
        if (uiEventListener != null)
        {
            uiEventListener.onKey = null;
        }
        base.Dispose();
    }

    /// <summary>
    /// Finalizer; it only drops the references to templates and the marker and destroys nothing.
    /// </summary>
    ~ManorNationMapCreater()
    {
        regionSpritePrefab = null;
        unitSpritePrefab = null;
        unitLabelPrefab = null;
        m_RoleSymbolObj = null;
    }



    int shenHaiRotate = 0;
    int shenHaiRotSpeed;
   
    /// <summary>
    /// Timer callback; args[0] is the sprite passed when the timer was added.
    /// </summary>
    void OnShenHaiYiGongRotation(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        UISprite target = args[0] as UISprite;
        if (target != null)
        {
            // The angle builds up without wrapping and is set absolutely each tick; with a speed
            // of 5 it reads 5, 10, 15 over three ticks.
            shenHaiRotate = shenHaiRotate + shenHaiRotSpeed;
            target.gameObject.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, shenHaiRotate);
        }
    }
    UILabel lbShenHaiYiGongGrade;
    /// <summary>
    /// Grade label offset from the name label: 30 units down, none sideways.
    /// </summary>
    Vector2 manorGradeSkewing = new Vector2(0,-30f);
}
