/*
 * Drives pinch and keyboard zooming of a map shown through an NGUI UITexture inside a scroll view.
 * The constructor applies the material, reads scale limits from MapProperty or defaults, places
 * the panel and sizes the map from its texture via InitMapSize. TouchUpdate picks two fingers and
 * feeds them to TouchZoomProcess; KeyBoardZoomSimulationUpdate feeds arrow keys. Both end in
 * ZoomMap, which resizes through SetMapSize, shifts the scroll view so the zoom point stays in
 * place, and calls the WidgetFix and SetMapCoverSize hooks that subclasses can override.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapZoomer
{
    /// <summary>
    /// Scales the change in pinch distance, in pixels, into a zoom step: a pinch that grows from
    /// 200 to 300 pixels gives a deltaZoom of 1.
    /// </summary>
    private const float zoomRate = 0.01f;
    public static WorldMapPanel s_worldMapPanel;

    //---------------------- touch zoom support ---------------------------
    bool isTouched = false;                      //触摸状态
    float touchStartDistance;                    //两点触摸初始距离
    Vector2 zoomCenterPoint;                     //缩放中心点

    float aspectRatio;                           // map aspect ratio

    private UITexture m_UIMapTexture;
    /// <summary>
    /// Set once by InitMapSize to the base size (texture size times m_originScale) and not changed
    /// after, so SetMapSize measures the current scale rate against it.
    /// </summary>
    private Vector2 curMapDimensions;            // current map dimensions
    private Vector2 maxMapDimensions;            // max map dimensions
    private Vector2 minMapDimensions;            // min map dimensions

    protected Camera m_UICamera;
    protected UIPanel m_UIPanelOfMap;
    protected Transform m_mapParentPanel;            // 地图scroll的panel
    protected Transform m_mapTrans;                  // 地图展示的UITexture的Transform

    UIScrollView m_UIScrollView;
    protected Material m_mapTexture = null;          // 地图材质
    private BoxCollider mapBoxCollider;

    /// <summary>
    /// Fingers chosen for the pinch, at most two; extra fingers go to invalidFingerIDs so they are
    /// skipped until they lift.
    /// </summary>
    private List<int> validFingerIDs = new List<int>();
    private List<int> invalidFingerIDs = new List<int>();
    
    /// <summary>
    /// Current width divided by base width, set by SetMapSize; starts at 1 because InitMapSize sets
    /// the base size first.
    /// </summary>
    protected float m_curScaleRate = 1.0f;           // 目前的放缩倍率
    protected float m_originScale = 1.0f;            // 初始的放缩倍率
    protected float maxTimes = 2f;
    private float minTimes = 0.5f;
    protected Vector3 m_BasePointOffset = Vector3.zero;

    /// <summary>
    /// Zoom centre for keyboard zooming; starts at the centre of the ResolutionConstrain resolution
    /// until the mouse is clicked.
    /// </summary>
    Vector2 mousePoint = new Vector2(ResolutionConstrain.Instance.width / 2, ResolutionConstrain.Instance.height / 2);

    /// <summary>
    /// uipanelPos packs two vectors: x and y place the scroll panel locally, and z and w become the
    /// panel's clip offset.
    /// </summary>
    public MapZoomer(Material mapTexture, Transform mapParentPanel, Transform mapTrans, Vector4 uipanelPos, MapProperty prop)
    {

        m_mapTexture = mapTexture;
        m_mapTrans = mapTrans;
        m_mapParentPanel = mapParentPanel;

        m_UIMapTexture = m_mapTrans.GetComponent<UITexture>();
        m_UIMapTexture.material = m_mapTexture;

        // Without a MapProperty the map starts at scale 1 and can zoom between half and twice that
        // size.
        if (prop != null)
        {
            m_originScale = prop.oriScale;
            maxTimes = prop.maxScale;
            minTimes = prop.minScale;

            Vector3 v = Vector3.zero;
            v.x = prop.offsetX;
            v.y = prop.offsetY;
            m_BasePointOffset = v;
        }
        else
        {
            m_originScale = 1.0f;
            maxTimes = 2;
            minTimes = 0.5f;
            m_BasePointOffset = Vector3.zero;
        }

        // The UI camera is taken once here and used later by ZoomMap to turn screen points into
        // world points.
        m_UICamera = UICamera.currentCamera;
        m_UIPanelOfMap = mapParentPanel.GetComponent<UIPanel>();
        m_UIScrollView = mapParentPanel.GetComponent<UIScrollView>();

        Vector3 pos = Vector3.zero;
        pos.x = uipanelPos.x;
        pos.y = uipanelPos.y;
        pos.z = 0;
        mapParentPanel.localPosition = pos;

        Vector2 clipOffset = Vector2.zero;
        clipOffset.x = uipanelPos.z;
        clipOffset.y = uipanelPos.w;
        m_UIPanelOfMap.clipOffset = clipOffset;
        
        // The clipOffset vector is reused to carry the texture's size into InitMapSize.
        clipOffset.x = this.width;
        clipOffset.y = this.height;
        InitMapSize(clipOffset);
    }

    /// <summary>
    /// Falls back to 512 when there is no material or main texture, so sizing still gets a nonzero
    /// value.
    /// </summary>
    public float width
    {
        get
        {
            if (null != m_mapTexture && null != m_mapTexture.mainTexture)
            {
                return m_mapTexture.mainTexture.width;
            }
            return 512.0f;
        }
    }

    public float height
    {
        get
        {
            if (null != m_mapTexture && null != m_mapTexture.mainTexture)
            {
                return m_mapTexture.mainTexture.height;
            }
            return 512.0f;
        }
    }

    // 用当前地图长宽比设置初始尺寸
    protected void InitMapSize(Vector2 size)
    {
        // With a 1024x512 texture and origin scale 1, the base size is 1024x512 and aspectRatio is
        // 2. With maxTimes 2 and minTimes 0.5, the limits become 2048x1024 and 512x256.
        curMapDimensions = size * m_originScale;
        aspectRatio = size.x / size.y;
        SetMapSize(curMapDimensions);
        maxMapDimensions = curMapDimensions * maxTimes;
        // max map zoom size
        minMapDimensions = curMapDimensions * minTimes;
        // min map zoom size
    }

    private void FingerIDListClean(List<int> list)
    {
        // Removes each stored finger ID that no current touch carries, so lifted fingers stop
        // being tracked.
        for (int i = 0; i < list.Count; i++)
        {
            bool isFound = false;
            for (int j = 0; j < Input.touchCount; j++)
            {
                if (list[i] == Input.GetTouch(j).fingerId)
                {
                    isFound = true;
                    break;
                }
            }
            if (!isFound)
            {
                list.RemoveAt(i);
            }
        }
    }

    private Touch GetTouchByFingerID(int fingerId)
    {
        // If no touch has the ID, the default Touch value is returned.
        Touch theTouch = new Touch();
        for (int i = 0; i < Input.touches.Length; i++)
        {
            if (fingerId == Input.touches[i].fingerId)
            {
                theTouch = Input.touches[i];
                break;
            }
        }
        return theTouch;
    }

    /// <summary>
    /// 缩放地图的时候调整地图，<see cref="centerPos"/> 
    /// </summary>
    /// <param name="centerPos">震动的屏幕位置</param>
    /// <param name="deltaZoom">对角线缩放</param>
    private void ZoomMap(Vector2 centerPos, float deltaZoom)
    {
        // change aspect ratio zoom
        float xZoom = deltaZoom * aspectRatio;
        // Zoom is applied to height as given and to width times the aspect ratio: deltaZoom 30 on
        // a 2:1 map adds 60 to width and 30 to height.
        float yZoom = deltaZoom;

        //map dimensions adjust
        // max 2 times
        float oriHieght = m_UIMapTexture.height;
        // Only the width is checked against the limits. At a limit, yZoom is reset to the real
        // height change: width 2000 plus 60 passes 2048, so yZoom becomes 1024 minus the current
        // height.
        if (m_UIMapTexture.width + xZoom >= maxMapDimensions.x)
        {
            yZoom =maxMapDimensions.y -  m_UIMapTexture.height;
            SetMapSize(maxMapDimensions);
        }
        else if (m_UIMapTexture.width + xZoom <= minMapDimensions.x)
        {
            yZoom = minMapDimensions.y - m_UIMapTexture.height;
            SetMapSize(minMapDimensions);
        }
        else
        {
            Vector2 dimensions = Vector2.zero;
            dimensions.x = m_UIMapTexture.width + xZoom;
            dimensions.y = m_UIMapTexture.height + yZoom;
            SetMapSize(dimensions);
        }
        
        // Set scrollview position
        //===========  倒转做一次ctrl + z 的反向操作 ============
        // 屏幕点沿相机方向的射线，一直往前，取与地图平面相交点，提取x，y坐标，得到震动点的地图坐标
        Vector3 vCenterPos = Vector3.zero;
        vCenterPos.x = centerPos.x;
        vCenterPos.y = centerPos.y;
        vCenterPos.z = 0;
        // The zoom point is turned into panel-local coordinates, then scaled by the relative
        // height change, for example 30 divided by 512, about 0.059. Moving the scroll view back
        // by that amount keeps the map point under the zoom centre in place.
        Vector3 mapZoomCenterPos = m_UICamera.ScreenToWorldPoint(vCenterPos);
        //将参考点转换到UIpanel的相对坐标
        Vector3 localMapZoomCenterPos = m_UIPanelOfMap.transform.InverseTransformPoint(mapZoomCenterPos);
        //更新点在拉伸地图上的相对坐标（按比缩放）
        float lerpScale = yZoom / oriHieght;
        localMapZoomCenterPos *= lerpScale;
        //只保留平面方向的偏移
        localMapZoomCenterPos.z = 0;
        //将相对位移，地图调整到对应位置
        m_UIScrollView.MoveRelative(-localMapZoomCenterPos);

        // widget drag fix      // widget_icon创建在drag层，待务实地图层之上
        WidgetFix(1.0f + lerpScale);

        //图片替换后，图片超出边界后图片会黑色，需当调整图片位置到正常
        Bounds bt = m_UIScrollView.latestBounds;
        // After resizing, the content may no longer fill the clip area, so the panel's constrain
        // offset is applied. Offsets of 1 unit or less are ignored.
        Vector3  constraint = m_UIScrollView.panel.CalculateConstrainOffset(bt.min, bt.max);
        if (constraint.magnitude > 1f)
        {
            m_UIScrollView.MoveRelative(constraint);
        }
    }

    // fix the widget size and pos after map zoom
    // implemented in child class
    protected virtual void WidgetFix(float scaleDelta)
    {

    }

    protected virtual void SetMapCoverSize(Vector2 size)
    {
        
    }

    // 设置地图大小
    private void SetMapSize(Vector2 size)
    {
        // The BoxCollider is looked up or added on first use and cached, so later calls only
        // resize it to match the map.
        if (mapBoxCollider == null)
        {
            mapBoxCollider = m_UIMapTexture.gameObject.GetComponent<BoxCollider>();
            if (mapBoxCollider == null)
            {
                mapBoxCollider = m_UIMapTexture.gameObject.AddComponent<BoxCollider>();
                mapBoxCollider.center = Vector3.zero;
               
            }
        }

        Vector3 coliderV = Vector3.zero;
        coliderV.x = size.x;
        coliderV.y = size.y;
        coliderV.z = 0;
        mapBoxCollider.size = coliderV;

        // Dimensions are cut to whole pixels here, but the scale rate below uses the unrounded
        // size: a width of 1536 on a 1024 base gives a rate of 1.5.
        m_UIMapTexture.SetDimensions((int)size.x, (int)size.y);

        m_curScaleRate = size.x / curMapDimensions.x;

        SetMapCoverSize(size);
    }

    // 传入点的坐标以及该店的元素, 实现将生成元素设置到正确的相对位置. 
    protected void SetObjRelativePosition(Vector3 pos, Transform trans)
    {
        // Turns a base-map position into the current map's coordinates: (100, 50) at origin scale
        // 1 and rate 1.5 becomes (150, 75). Positions beyond half the map's width or height are
        // logged and left unset.
        pos = pos * m_originScale * m_curScaleRate;

        if (Mathf.Abs(pos.x) > m_UIMapTexture.width / 2 || Mathf.Abs(pos.y) > m_UIMapTexture.height / 2)
        {
            LogSystem.Log("widget out of map");
            return;
        }

        if (trans != null)
            trans.localPosition = pos;
    }

    /// <summary>
    /// 键盘上下按键模拟地图缩放功能
    /// </summary>
    private void KeyBoardZoomSimulationUpdate()
    {
        // A left click moves the keyboard zoom centre to the mouse. Holding an arrow key zooms by
        // 30 every call.
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 vTemp = Input.mousePosition;
            Vector2 v2 = Vector2.zero;
            v2.x = vTemp.x;
            v2.y = vTemp.y;
            mousePoint = v2;
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            ZoomMap(mousePoint, 1 * 30.0f);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            ZoomMap(mousePoint, -1 * 30.0f);
        }
    }

    private void TouchZoomProcess(Touch touch_1, Touch touch_2)
    {
        // On Began, the starting distance and the midpoint are recorded. Each later Moved compares
        // the distance against that starting value, and always zooms around the first midpoint.
        if (touch_1.phase == TouchPhase.Began || touch_2.phase == TouchPhase.Began)
        {
            touchStartDistance = Vector2.Distance(touch_1.position, touch_2.position);
            zoomCenterPoint = (touch_1.position + touch_2.position) / 2;
        }
        else if (touch_1.phase == TouchPhase.Moved  || touch_2.phase == TouchPhase.Moved )
        {
            //计算两点触摸后移动的距离
            float touchEndDistance = Vector2.Distance(touch_1.position, touch_2.position);
            float changeAmount = (touchEndDistance - touchStartDistance);
            ZoomMap(zoomCenterPoint, changeAmount * zoomRate);
        }
    }


    private void TouchUpdate()
    {
        //两点触摸
        if(Input.touchCount>1)
        {  
            //未进入双点触摸状态
            if (!isTouched) 
            {
                FingerIDListClean(validFingerIDs);
                FingerIDListClean(invalidFingerIDs);
                
                for (int i = 0; i < Input.touchCount; i++ )
                {
                    Touch touch = Input.GetTouch(i);
                    int fingerID = touch.fingerId;

                    // Fingers marked invalid stay skipped until they lift and FingerIDListClean
                    // drops them.
                    if (invalidFingerIDs.Contains(fingerID))
                    {
                        //跳过非法指头
                        continue;
                    }
                    else
                    {
                        if (validFingerIDs.Count < 2)
                        {
                            validFingerIDs.Add(fingerID);
                        }
                        else
                        {
                            invalidFingerIDs.Add(fingerID);
                        }
                    }
                }

                //取得合法触摸指头
                if (validFingerIDs.Count >= 2)
                {
                     isTouched = true;
                }
                else
                {
                    isTouched = false;
                }
            } 
            else 
            {
                //处理手指跳变问题
                TouchZoomProcess(GetTouchByFingerID(validFingerIDs[0]), GetTouchByFingerID(validFingerIDs[1]));
            }
        }
        else
        {
            // With fewer than two touches, both lists are emptied and the pinch state resets, so
            // the next pinch picks its fingers again.
            if(invalidFingerIDs.Count>0)
            {
                invalidFingerIDs.Clear();
            }

            if (validFingerIDs.Count > 0)
            {
                validFingerIDs.Clear();
            }

            isTouched = false;
        }  
    }

    /// <summary>
    /// Left empty here; overriding classes decide whether TouchUpdate or
    /// KeyBoardZoomSimulationUpdate runs.
    /// </summary>
    public virtual void Update()
    {
    }

    public virtual  void Dispose()
    {
        // Only the reference is cleared; the material itself is not destroyed.
        if (null != m_mapTexture)
        {
            m_mapTexture = null;
        }
    }
}
