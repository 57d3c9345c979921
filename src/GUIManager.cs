/*
 * Static UI manager that records each view under its root GameObject and its prefab id, creates
 * missing views by reflection, shows, hides and destroys them, sends UICamera input to the view
 * that owns the touched panel, and stacks views by panel depth and z. Showing a view goes: lookup,
 * else create, OnCreate, queued create callbacks, registration in mViewMaps and an asynchronous
 * InstantiatePanel whose completion calls the private ShowView, then an optional screenshot, then
 * OnViewShow. Init must run first, because it finds the UI camera and seeds the seven depth-band
 * counters in currentDepth. Most changes end in ViewDisplayChanges, which resets the UI camera
 * culling mask.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

//ui层管理
public partial class GUIManager
{
    /// <summary>
    /// Tag with two jobs: GetRootPanel treats the nearest ancestor carrying it as a view's root,
    /// and NotifyUIEvent forwards only click events from objects that carry it.
    /// </summary>
    public const string UI_EVENT = "UIEvent";
    /// <summary>
    /// Event names that NotifyUIEvent compares against the funcName UICamera reports; any name not
    /// listed in its dispatch chain is dropped.
    /// </summary>
    private const string ON_CLICK = "OnClick";
    private const string ON_PRESS = "OnPress";
    private const string ON_DRAG_START = "OnDragStart";
    private const string ON_DRAG = "OnDrag";
    private const string ON_DRAG_END = "OnDragEnd";
    private const string ON_DRAG_OVER = "OnDragOver";
    private const string ON_DRAG_OUT = "OnDragOut";
    private const string ON_TOOLTIP = "OnTooltip";
    private const string ON_DROP = "OnDrop";
    private const string ON_3DPRESS = "On3DPress";

    /// <summary>
    /// Tag used twice: Init finds the UI camera object by it, and GetRootPanel stops climbing the
    /// hierarchy when it reaches an object carrying it.
    /// </summary>
    private const string UICAMERA = "UICamera";

    private const string ON_HOVER = "OnHover";
    private const string ON_SELECT = "OnSelect";
    /// <summary>
    /// Unity layer names passed to LayerMask.NameToLayer by SetShowMode and EarlyZEnabled, so each
    /// must exist in the project's layer settings for its mask bit to be right.
    /// </summary>
    public const string Default = "Default"; //默认层
    public const string UIMain = "UIMain";//主界面层
    public const string UI = "UI";//UI层
    public const string UI2 = "UIEffect";//UIEffect
    public const string UIDialogue = "Dialogue";//剧情界面层
    public const string EarlyZ = "EarlyZ";//UI z深度对crossbloom的干扰
    public const string UIPrompt = "UIPrompt";//提示界面层

    /// <summary>
    /// Reference UI resolution of 1280x720; Init divides one of these by the device resolution to
    /// get the UI camera's orthographic size.
    /// </summary>
    private const float ORIGIN_UI_HEIGHT = 720.0f;
    private const float ORIGIN_UI_WIDTH = 1280.0f;
    /// <summary>
    /// Z step that AutoAdaptUIZ puts between a view and the next shown view when the earlier view
    /// has bAdaptUIZ off.
    /// </summary>
    private const float DEFAULT_Z = 3f;
    public const float MODEL_Z = 400f;//模型展示的z深度
    public const int defaultQueue = 3000;
    public const int modelQueue = 3200;

    /// <summary>
    /// Main registry, keyed by each view's root GameObject; loops read it by position through
    /// GetKey(i), and the loops that remove entries walk from the last index down.
    /// </summary>
    public static DictionaryEx<UnityEngine.GameObject, IView> m_UIViewDic = new DictionaryEx<UnityEngine.GameObject, IView>();

    /// <summary>
    /// 在view显示是得到一个回调
    /// </summary>
    private static DictionaryEx<Type, List<OnCallViewStruct>> mViewCalls = new DictionaryEx<Type, List<OnCallViewStruct>>();
    //当前层值
    private static Dictionary<int, int> currentDepth = new Dictionary<int, int>();
    //层级 管理
    private static CustomLayer layer = new CustomLayer();
    /// <summary>
    /// 页面的集合
    /// </summary>
    public static Dictionary<string, IView> mViewMaps = new Dictionary<string, IView>();
    /// <summary>
    /// 在view创建出来是得到一个回调
    /// </summary>
    private static DictionaryEx<Type, List<OnCallViewStruct>> mCreateViewCalls = new DictionaryEx<Type, List<OnCallViewStruct>>();

    /// <summary>
    /// 面板栈用于处理back操作，保存当前面板的信息
    /// </summary>
    private static List<IView> mShowViewList = new List<IView>();

    /// <summary>
    /// Counts DestroyView calls on views with isHideMainView; every sixth such call unloads unused
    /// assets, runs a GC and resets the count to 0.
    /// </summary>
    private static int showChangeCount = 0;
    /// <summary>
    /// Set by Init and nulled by Clear; GetCurrentCamera returns uiCamera, so it is null before
    /// Init or after Clear.
    /// </summary>
    private static GameObject cameraObj = null;
    private static Camera uiCamera = null;

    /// <summary>
    ///  删除isViewList中的View
    /// </summary>
    public static void DeleteViewByList(IView iview)
    {
        // A null view is ignored.
        if (iview == null)
        {
            return;
        }
        // List.Remove drops only the first occurrence, and AddViewToList allows duplicates, so a
        // view added twice is still listed once after one delete.
        if (mShowViewList.Contains(iview)) mShowViewList.Remove(iview);
    }
    /// <summary>
    /// 跳转时，记录当前页面
    /// </summary>
    public static void AddViewToList(IView iview)
    {
        if (iview == null)
        {
            return;
        }
        // No duplicate check: the same view can appear more than once, and HideViewByKeyBack walks
        // the list newest first.
        mShowViewList.Add(iview);
    }
    /// <summary>
    /// 打印当前显示的窗口
    /// </summary>
    public static void DebugLogViewList()
    {
        // Walks newest to oldest, the same order HideViewByKeyBack uses, and skips null entries.
        for (int i = mShowViewList.Count - 1; i >= 0; i--)
        {
            IView temp = mShowViewList[i];
            if (temp == null)
            {
                continue;
            }
            LogSystem.LogWarning("Name:" + temp.UIprefab.name + "  IsShow:" + temp.IsShow());
        }
    }
    /// <summary>
    /// 按返回键隐藏窗口
    /// </summary>
    public static void HideViewByKeyBack(out bool bExitGame)
    {
        // Walks newest first and acts on the first shown entry that either blocks the key or is
        // not a main view. Example: list [Main shown, Bag shown] hides Bag and reports false;
        // [Main shown] alone reaches the end and reports true. Null and hidden entries are passed
        // over.
        for (int i = mShowViewList.Count - 1; i >= 0; i--)
        {
            IView temp = mShowViewList[i];
            if (temp == null) continue;
            if (!temp.IsShow())
            {
                continue;
            }
            if (temp.bKeyBackCantClose)
            {
                // A shown view that refuses the back key stops the search without hiding anything,
                // so the views under it are not considered.
                bExitGame = false;
                return;
            }
            //返回主菜单
            if (!temp.isMainView)
            {
                // Only the newest shown non-main view is hidden per key press; shown main views
                // are passed over so the search can reach views below them.
                temp.Hiding();
                bExitGame = false;
                return;
            }
        }
        // Reached when the list is empty or holds only hidden, null or main views, so the caller
        // decides whether to quit.
        bExitGame = true;
    }

    /// <summary>
    /// 创建view时，如果已存在则直接执行回调，如果不存在，创建view
    /// </summary>
    public static void CallCreateViewFunc<T>(OnCallView callback, params object[] args) where T : IView
    {
        // Views are keyed by typeof(T).ToString(), the namespace-qualified type name, which must
        // equal the view's PrefabId for GetView<T> to find it.
        Type type = typeof(T);
        T tempView = GetView<T>(typeof(T).ToString());
        IView loadingView = null;
        // Falls back to mViewMaps, which also holds views registered by ShowView or CacheView
        // before their panel joins m_UIViewDic.
        if (tempView == null && mViewMaps.TryGetValue(type.ToString(), out loadingView)) tempView = loadingView as T;
        if (tempView != null)
        {
            // An existing view gets the callback at once, whether it is shown or not.
            callback(tempView, args);

        }
        else
        {
            // Otherwise the request is queued per type, and OnCreateViewFunc runs it when ShowView
            // or CacheView next creates a view of exactly this runtime type.
            OnCallViewStruct tempType = new OnCallViewStruct();
            tempType.m_callBack = callback;
            tempType.m_args = args;
            if (mCreateViewCalls.ContainsKey(type))
            {
                // Contains uses OnCallViewStruct.Equals, which compares only delegates, so a
                // second request with the same delegate but new args is dropped and the first args
                // are kept.
                if (!mCreateViewCalls[type].Contains(tempType)) mCreateViewCalls[type].Add(tempType);
            }
            else
            {
                List<OnCallViewStruct> lType = new List<OnCallViewStruct>();
                lType.Add(tempType);
                mCreateViewCalls.Add(type, lType);
            }
        }
    }
    /// <summary>
    /// 执行创建view完成后的回调
    /// </summary>
    /// <param name="pView"></param>
    private static void OnCreateViewFunc(IView pView)
    {
        // Called by the ShowView variants and CacheView right after OnCreate and before
        // InstantiatePanel, so the callbacks run before the panel load starts.
        if (pView == null) return;
        // Lookup uses the exact runtime type, so callbacks queued under a base type are not run
        // for a derived view.
        Type type = pView.GetType();
        if (mCreateViewCalls.ContainsKey(type))
        {
            if (mCreateViewCalls[type] != null)
            {
                for (int i = 0; i < mCreateViewCalls[type].Count; i++)
                {
                    OnCallViewStruct tempType = mCreateViewCalls[type][i];
                    // Callbacks whose target AsyncTrigger.IsTargetValid rejects are skipped but
                    // still discarded below.
                    if (tempType != null && tempType.m_callBack != null && AsyncTrigger.IsTargetValid(tempType.m_callBack.Target))
                    {
                        tempType.m_callBack(pView, tempType.m_args);
                    }
                }
            }
            // The whole list is removed after the pass, so each queued callback runs at most once.
            mCreateViewCalls.Remove(type);
        }
    }
    /// <summary>
    /// 添加销毁view时,将此view创建时添加的回调func销毁
    /// </summary>
    /// <param name="view"></param>
    public static void DestroyCreateViewFunc(IView view)
    {
        // Drops every pending create callback for the view's runtime type, including ones queued
        // by other callers; DestroyView and DestroyAllView call it during teardown.
        if (view == null) return;
        Type type = view.GetType();
        if (mCreateViewCalls.ContainsKey(type))
        {
            mCreateViewCalls.Remove(type);
        }
    }
    /// <summary>
    /// 如果view已创建并未显示则执行回调函数
    /// </summary>
    public static void CallViewFunc<T>(OnCallView callback, params object[] args) where T : IView
    {
        Type type = typeof(T);
        // With no view of this type in mViewMaps, the request is discarded without being queued,
        // unlike CallCreateViewFunc.
        if (!mViewMaps.ContainsKey(type.ToString())) return;

        // A view that is registered but shown gets the callback immediately; a hidden or
        // still-loading one falls through to the queue.
        System.Object t = GetView<T>(typeof(T).ToString());
        if (t != null)
        {
            T tempView = t as T;
            if (tempView != null && tempView.IsShow())
            {

                callback(tempView, args);
                return;
            }
        }
        // Queued requests wait in mViewCalls until OnViewFunc runs for a view of exactly this
        // type.
        OnCallViewStruct tempType = new OnCallViewStruct();
        tempType.m_callBack = callback;
        tempType.m_args = args;


        if (mViewCalls.ContainsKey(type))
        {
            // Same delegate-only duplicate rule as the create queue: a repeat delegate keeps its
            // first args.
            if (!mViewCalls[type].Contains(tempType)) mViewCalls[type].Add(tempType);
        }
        else
        {
            List<OnCallViewStruct> lType = new List<OnCallViewStruct>();
            lType.Add(tempType);
            mViewCalls.Add(type, lType);
        }
    }

    /// <summary>
    /// 执行view显示后的回调函数
    /// </summary>
    /// <param name="pView"></param>
    public static void OnViewFunc(IView pView)
    {
        // Runs and clears every queued show callback for the view's runtime type, skipping
        // callbacks whose targets AsyncTrigger rejects.
        if (pView == null) return;
        Type type = pView.GetType();
        if (mViewCalls.ContainsKey(type))
        {
            if (mViewCalls[type] != null)
            {
                for (int i = 0; i < mViewCalls[type].Count; i++)
                {
                    OnCallViewStruct tempType = mViewCalls[type][i];
                    if (tempType != null && tempType.m_callBack != null && AsyncTrigger.IsTargetValid(tempType.m_callBack.Target))
                    {
                        tempType.m_callBack(pView, tempType.m_args);
                    }
                }
            }
            mViewCalls.Remove(type);
        }

        // The culling mask is refreshed even when nothing was queued.
        ViewDisplayChanges();
    }
    /// <summary>
    /// 添加销毁view时,将此view创建时添加的回调func销毁
    /// </summary>
    /// <param name="view"></param>
    public static void DestroyViewFunc(IView view)
    {
        // Drops pending show callbacks for the view's runtime type, so callers queued through
        // CallViewFunc never hear back.
        if (view == null) return;
        Type type = view.GetType();
        if (mViewCalls.ContainsKey(type))
        {
            mViewCalls.Remove(type);
        }
    }
    #region UICamera消息响应
    public static void SetNotifyUIEvent()
    {
        // Until this runs, UICamera events do not reach views through NotifyUIEvent.
        UICamera.SetNotifyUIEvent(NotifyUIEvent);
    }

    public static void NotifyUIEvent(GameObject o, string funcName, System.Object obj)
    {
        // && binds tighter than ||, so this returns when o is null, or when o carries the UIEvent
        // tag and the event is not a click.
        if (o == null || o.CompareTag(UI_EVENT) && !funcName.Equals(ON_CLICK)) return;

        // The root is o itself or its nearest tagged ancestor, so a click on a root with the tag
        // comes back as that same root.
        GameObject rootPanel = GetRootPanel(o);

        if (rootPanel != null)
        {
            // Only a view registered under that root and currently shown receives the event.
            IView pView = GetView(rootPanel);
            if (pView != null && pView.IsShow())
            {
                if (funcName.Equals(ON_CLICK))
                {
                    // A click on the tagged root itself, when the view takes background events, is
                    // treated as a click-outside test and is never forwarded to OnClick.
                    if (o.CompareTag(UI_EVENT) && pView.isBgReceiveEvent)
                    {
                        // The bounds are measured from the root's parent; the box below assumes
                        // the panel is centred on screen.
                        Bounds bounds1 = NGUIMath.CalculateRelativeWidgetBounds2(rootPanel.transform.parent, rootPanel.transform, false);
                        // Lower-left corner of the panel in UI units. Example: ScreenWidth 1280,
                        // ScreenHeight 720 and extents (400, 250) give px 240, py 110, so the box
                        // spans x 240 to 1040 and y 110 to 610.
                        float px = ScreenWidth * 0.5f - bounds1.extents.x;
                        float py = ScreenHeight * 0.5f - bounds1.extents.y;
                        // Input.mousePosition is in screen pixels, so it is scaled to the same UI
                        // units as px and py.
                        Vector3 mousePosition1 = Input.mousePosition;
                        mousePosition1.x = mousePosition1.x * ScreenWidth / Screen.width;
                        mousePosition1.y = mousePosition1.y * ScreenHeight / Screen.height;
                        // Example continued: on a 1920-wide screen a touch at x 1800 scales to
                        // 1200, which is past 1040, so the view closes.
                        if (mousePosition1.x < px ||
                            mousePosition1.x > (px + bounds1.extents.x * 2) ||
                            mousePosition1.y < py ||
                            mousePosition1.y > (py + bounds1.extents.y * 2))
                        {
                            // Closing by an outside click follows the same teardown as HideView:
                            // hide, and when mbHideDestroy is set, destroy and unregister.
                            pView.HidByGUIManger();
                            if (pView.mbHideDestroy)
                            {
                                pView.OnDestroy();
                                pView.ResetPrefabId();
                                pView.GiveBackMask();
                                // The view leaves mViewMaps and m_UIViewDic before its root is
                                // destroyed, so later lookups cannot return it.
                                if (mViewMaps.ContainsKey(pView.PrefabId)) mViewMaps.Remove(pView.PrefabId);

                                //从view列表里移除
                                if (rootPanel != null) m_UIViewDic.Remove(rootPanel);

                                DestroyUtils.GameDestory(rootPanel);
                            }
                            ViewDisplayChanges();
                        }
                        // A background click inside the box ends here and does nothing.
                        return;
                    }
                    else
                        pView.OnClick(o, obj);
                }
                else if (funcName.Equals(ON_SELECT))
                {
                    // Each other event name goes to the matching IView handler; OnHover is not
                    // dispatched here.
                    pView.OnSelect(o, obj);
                }
                else if (funcName.Equals(ON_PRESS))
                {
                    pView.OnPress(o, obj);
                }
                else if (funcName.Equals(ON_DRAG))
                {
                    pView.OnDrag(o, obj);
                }
                else if (funcName.Equals(ON_DRAG_START))
                {
                    pView.OnDragStart(o, obj);
                }
                else if (funcName.Equals(ON_DRAG_END))
                {
                    pView.OnDragEnd(o, obj);
                }
                else if (funcName.Equals(ON_DRAG_OVER))
                {
                    pView.OnDragOver(o, obj);
                }
                else if (funcName.Equals(ON_DRAG_OUT))
                {
                    pView.OnDragOut(o, obj);
                }
                else if (funcName.Equals(ON_TOOLTIP))
                {
                    pView.OnTooltip(o, obj);
                }
                else if (funcName.Equals(ON_DROP))
                {
                    pView.OnDrop(o, obj);
                }
                else if (funcName.Equals(ON_3DPRESS))
                {
                    pView.On3DPress(o, obj);
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// 得到当前的摄像机
    /// </summary>
    /// <returns></returns>
    public static Camera GetCurrentCamera()
    {
        // Returns the camera cached by Init, or null before Init or after Clear.
        return uiCamera;
    }

    /// <summary>
    /// 清空缓存信息
    /// </summary>
    public static void Clear()
    {
        // Clears the registries and the camera but leaves mCreateViewCalls, mShowViewList,
        // mbShowCG and the layer helper alone. Because currentDepth ends empty, the Move2* methods
        // throw KeyNotFoundException until Init seeds it again.
        m_UIViewDic.Clear();
        mViewCalls.Clear();
        currentDepth.Clear();
        mViewMaps.Clear();

        cameraObj = null;
        uiCamera = null;
    }

    /// <summary>
    /// UI-space screen size in reference units, set by Init and used by the click-outside test.
    /// </summary>
    public static int ScreenWidth { get; private set; }
    public static int ScreenHeight { get; private set; }
    /// <summary>
    /// 初始化GUI 
    /// </summary>
    public static void Init(Action completeCallback)
    {
        // Clear runs first so a second Init starts from empty registries.
        Clear();

        // Seeds the seven depth bands, 0 bottom, 1 normal, 2 top, 3 effect, 4 guide, 5 system
        // prompt and 6 loading, each counter starting at 1.
        currentDepth[0] = 1;
        currentDepth[1] = 1;
        currentDepth[2] = 1;
        currentDepth[3] = 1;
        currentDepth[4] = 1;
        currentDepth[5] = 1;
        currentDepth[6] = 1;

        // Requires an active object tagged UICamera that has a Camera component; without one,
        // FindWithTag returns null and the next line throws.
        cameraObj = GameObject.FindWithTag(UICAMERA);
        uiCamera = cameraObj.GetComponent<Camera>();
        // Wide screens fit height and narrow ones fit width. Example: 2400x1080 has ratio 2.22, so
        // the size is 720/1080 = 0.667, giving ScreenWidth 1600 and ScreenHeight 720; 1024x768 has
        // ratio 1.33, so the size is 1280/1024 = 1.25, giving ScreenWidth 1280 and ScreenHeight
        // 960.
        if (ResolutionConstrain.Instance.width * 1.0f / ResolutionConstrain.Instance.height >= 1.7777778f)
        {
            uiCamera.orthographicSize = ORIGIN_UI_HEIGHT / ResolutionConstrain.Instance.height;
        }
        else
        {
            uiCamera.orthographicSize = ORIGIN_UI_WIDTH / ResolutionConstrain.Instance.width;
        }
        ScreenWidth = System.Convert.ToInt32(ResolutionConstrain.Instance.width * uiCamera.orthographicSize);
        ScreenHeight = System.Convert.ToInt32(ResolutionConstrain.Instance.height * uiCamera.orthographicSize);

        // The callback runs synchronously at the end; Init does nothing asynchronous.
        if (completeCallback != null)
            completeCallback();
    }

    /// <summary>
    /// Matches registered views by IView.ToString() against name, and creates the view by
    /// reflection from name when none matches.
    /// </summary>
    public static void ShowView(string name, object arg = null)
    {
        try
        {
            IView comp = null;
            for (int i = 0; i < m_UIViewDic.Count; i++)
            {
                GameObject go = m_UIViewDic.GetKey(i);
                if (go == null) continue;
                IView temp = m_UIViewDic[go];
                if (temp == null) continue;
                // The first match wins.
                if (temp.ToString() == name)
                {
                    comp = temp;
                    break;
                }
            }

            if (comp == null)
            {
                // Skips a view that was created but has not yet joined m_UIViewDic; mViewMaps is
                // keyed by PrefabId, so this check only holds when PrefabId equals name.
                if (mViewMaps.ContainsKey(name)) return;
                // Type.GetType resolves a plain type name only in the calling assembly or
                // mscorlib; a failed lookup makes Activator throw, which the catch below logs.
                comp = CreateView(name);
                comp.OnCreate(arg);
                OnCreateViewFunc(comp);
                if (!mViewMaps.ContainsKey(comp.PrefabId))
                    mViewMaps.Add(comp.PrefabId, comp);


                // The view is shown, with arg, only once its panel finishes loading.
                comp.onLoadComplete = () =>
                {
                    ShowView(comp, arg);
                };

                //异步方式加载完ui之后需要显示时间
                comp.InstantiatePanel();
            }
            else
            {
                // An existing view is passed on without arg, and because the private ShowView
                // toggles, a view that is already shown gets hidden.
                ShowView(comp);
            }
        }
        catch (System.Exception ex)
        {

            LogSystem.LogError("OnViewShow", ex.ToString());
        }

        // Also runs after a caught exception, but not after the early return above.
        ViewDisplayChanges();
    }

    /// <summary>
    /// 显示页面
    /// </summary>
    public static void ShowView<T>() where T : IView
    {
        // Same flow as the string overload, but it matches by type with is, so a registered
        // subclass of T also counts; the loop stops at the first match.
        try
        {
            T comp = null;
            for (int i = 0; i < m_UIViewDic.Count; i++)
            {
                GameObject go = m_UIViewDic.GetKey(i);
                if (go == null) continue;
                IView temp = m_UIViewDic[go];
                if (temp == null) continue;
                if (temp is T)
                {
                    comp = temp as T;
                    break;
                }
            }
            if (comp == null)
            {
                Type t = typeof(T);
                // The key is typeof(T).ToString(), the same key CallCreateViewFunc and HasView<T>
                // use.
                if (mViewMaps.ContainsKey(t.ToString())) return;
                comp = CreateView<T>();
                comp.OnCreate(null);
                OnCreateViewFunc(comp);
                if (!mViewMaps.ContainsKey(comp.PrefabId))
                    mViewMaps.Add(comp.PrefabId, comp);

                comp.onLoadComplete = () =>
                {
                    ShowView(comp);
                };

                //异步方式加载完ui之后需要显示时间
                comp.InstantiatePanel();
            }
            else
            {
                ShowView(comp);
            }
        }
        catch (System.Exception ex)
        {
            LogSystem.LogError("OnViewShow", ex.ToString());
        }
        ViewDisplayChanges();
    }

    /// <summary>
    /// Creates and loads a view without showing it: the load-complete handler does nothing and
    /// ViewDisplayChanges is not called.
    /// </summary>
    public static void CacheView<T>() where T : IView
    {
        try
        {
            // Without a break the last matching view wins.
            T comp = null;
            for (int i = 0; i < m_UIViewDic.Count; i++)
            {
                GameObject go = m_UIViewDic.GetKey(i);
                if (go == null) continue;
                IView temp = m_UIViewDic[go];
                if (temp == null) continue;
                if (temp is T)
                {
                    comp = temp as T;
                }
            }
            // There is no mViewMaps check here, so only views already in m_UIViewDic stop a new
            // instance from being created.
            if (comp == null)
            {
                comp = CreateView<T>();
                comp.OnCreate(null);
                OnCreateViewFunc(comp);
                if (!mViewMaps.ContainsKey(comp.PrefabId))
                    mViewMaps.Add(comp.PrefabId, comp);

                comp.onLoadComplete = () =>
                {
                    return;
                };

                //异步方式加载完ui之后需要显示时间
                comp.InstantiatePanel();
            }
        }
        catch (System.Exception ex)
        {
            LogSystem.LogError("OnViewShow", ex.ToString());
        }
    }

    /// <summary>
    /// 显示页面
    /// </summary> 
    public static void ShowView<T>(System.Object arge) where T : IView
    {
        // Like ShowView<T>() but passes arge to OnCreate and to the show, including when the view
        // already exists; the last matching registered view wins.
        try
        {
            T comp = null;
            for (int i = 0; i < m_UIViewDic.Count; i++)
            {
                GameObject go = m_UIViewDic.GetKey(i);
                if (go == null) continue;
                IView temp = m_UIViewDic[go];
                if (temp == null) continue;
                if (temp is T)
                {
                    comp = temp as T;
                }
            }
            if (comp == null)
            {
                Type t = typeof(T);
                if (mViewMaps.ContainsKey(t.ToString())) return;
                comp = CreateView<T>();
                comp.OnCreate(arge);
                OnCreateViewFunc(comp);
                if (!mViewMaps.ContainsKey(comp.PrefabId))
                    mViewMaps.Add(comp.PrefabId, comp);

                comp.onLoadComplete = () =>
                {
                    ShowView(comp, arge);
                };

                //异步方式加载完ui之后需要显示时间
                comp.InstantiatePanel();
            }
            else
            {
                ShowView(comp, arge);
            }
        }
        catch (System.Exception ex)
        {
            LogSystem.LogError("OnViewShow", ex.ToString());
        }
        ViewDisplayChanges();
    }

    /// <summary>
    /// Takes a screenshot of the scene before a view is shown when the view has a black background,
    /// hides models, has a 3D model and no CG is playing; otherwise it hands straight to the
    /// callback.
    /// </summary>
    private static void ScreenShot(IView pView, OnScreenShot callback, params object[] args)
    {
        // args must hold at least one element, since the user argument is read unconditionally.
        System.Object userArg = args[0];

        // Any one condition skips the capture, and the callback then gets the original args array.
        if (!pView.isShowBlackBg || !pView.bHideModel || !pView.IsHaveModel3D() || mbShowCG)
        {
            if (callback != null)
            {
                callback(pView, args);
            }
            return;
        }

        // Reset before capturing; OnScreenShotCall sets it to true only after a texture is
        // applied.
        pView.bScreenShot = false;

        // Capturing needs a loaded prefab, at least one entry in ModelUIManager.mUIModels, a main
        // camera and a FirstPersonCameraControl on it.
        if (pView.UIprefab != null && ModelUIManager.mUIModels.Count > 0 && Camera.main != null)
        {
            FirstPersonCameraControl controller = Camera.main.GetComponent<FirstPersonCameraControl>();
            if (controller != null)
            {
                // The packed array order, view, callback, user argument, is what OnScreenShotCall
                // unpacks by index.
                controller.ScreenShot(new Rect(0f, 0f, Screen.width, Screen.height), OnScreenShotCall, new object[] { pView, callback, userArg });
                return;
            }
        }

        //不能截图，则直接显示,不做截图处理
        if (callback != null)
        {
            // Without a capture the callback still runs, with the user argument repacked alone.
            callback(pView, new object[] { userArg });
        }
    }

    /// <summary>
    /// Completion handler for the capture started in ScreenShot; it unpacks the array built there
    /// by position.
    /// </summary>
    public static void OnScreenShotCall(Texture2D oTex, params object[] args)
    {
        IView pView = args[0] as IView;
        OnScreenShot callback = args[1] as OnScreenShot;
        object param = args[2];
        // With a null texture nothing is applied, but the callback below still runs so the view is
        // shown.
        if (oTex != null)
        {
            Camera camera = GetCurrentCamera();

            if (pView.UIprefab != null && camera != null)
            {
                //截图后把这个3D模型隐藏
                pView.bScreenShot = true;
                // The live model is hidden because the captured image now stands in for the scene
                // behind the view.
                pView.SetModelActive(false);

                UITexture uiTexture = pView.UIprefab.GetComponent<UITexture>();

                if (uiTexture != null)
                {
                    DestroyUtils.GameDestory(uiTexture);
                }
                // Any existing UITexture on the root is destroyed and replaced, so repeated shows
                // do not stack textures.
                uiTexture = pView.UIprefab.AddComponent<UITexture>();
                uiTexture.depth = -11;
                float orthographicSize = camera.orthographicSize;
                // Sized with the same resolution times orthographic size product Init uses for
                // ScreenWidth and ScreenHeight.
                uiTexture.width = System.Convert.ToInt32(ResolutionConstrain.Instance.width * orthographicSize);
                uiTexture.height = System.Convert.ToInt32(ResolutionConstrain.Instance.height * orthographicSize);
                uiTexture.mainTexture = oTex;
            }
            else
            {
                // A texture that cannot be applied is destroyed here.
                DestroyUtils.GameDestory(oTex);
            }
        }
        // Always reached, so showing continues whether or not a capture happened.
        if (callback != null)
        {
            callback(pView, new object[] { param });
        }
    }

    /// <summary>
    /// Toggles a view: a shown view is hidden, a hidden one goes through ScreenShot and then
    /// OnViewShow.
    /// </summary>
    private static void ShowView(IView view, System.Object agrs = null)
    {
        try
        {
            // Non-pop, non-default views hide every other non-default view first, even when the
            // call ends up hiding this view.
            if (!view.isPop && !view.isDefault)
            {
                HideOtherView(view);
            }
            if (view.IsShow())
            {
                view.Hiding();  //直接隐藏
            }
            else
            {
                // The argument is wrapped in an array because ScreenShot reads it back as args[0].
                ScreenShot(view, OnScreenShotReady, new object[] { agrs });
            }
        }
        catch (System.Exception ex)
        {
            LogSystem.LogError("OnViewShow", ex.ToString());
        }
        ViewDisplayChanges();
    }

    /// <summary>
    /// Final step of showing: unwraps the user argument and calls OnViewShow.
    /// </summary>
    public static void OnScreenShotReady(IView pView, params object[] args)
    {
        if (pView == null) return;
        System.Object agrs = args[0];
        pView.OnViewShow(agrs);
    }

    /// <summary>
    /// Returns false when any other view in mViewMaps is shown with bBlur set, and true otherwise,
    /// including when mViewMaps is empty.
    /// </summary>
    private static bool NeedBlur(IView pView)
    {
        foreach (IView temp in mViewMaps.Values)
        {
            if (temp.IsShow() && temp.bBlur && !pView.Equals(temp))
                return false;
        }
        return true;
    }
    public enum ShowMode
    {
        None,
        Normal,
        Pop,
        CG
    }

    /// <summary>
    /// While true, SetShowMode ignores every request and ScreenShot skips capturing.
    /// </summary>
    public static bool mbShowCG = false;
    /// <summary>
    /// 是否播放剧情
    /// </summary>
    /// <param name="bValue"></param>
    public static void ShowSceneCG(bool bValue)
    {
        // Order matters: entering CG switches the mask before setting the flag, because
        // SetShowMode returns early once the flag is set; leaving CG clears the flag first so
        // ViewDisplayChanges can restore the mask.
        if (bValue)
        {
            SetShowMode(ShowMode.CG);
            mbShowCG = bValue;
        }
        else
        {
            mbShowCG = bValue;
            ViewDisplayChanges();
        }

        // Turning CG on takes the EarlyZ layer off the main camera, and turning it off puts it
        // back.
        EarlyZEnabled(bValue);
    }
    public static void EarlyZEnabled(bool bvalue)
    {
        // Works on Camera.main, while SetShowMode works on UICamera.mainCamera.
        Camera main = Camera.main;
        if (main != null)
        {
            if (bvalue)
                main.cullingMask &= ~(1 << LayerMask.NameToLayer(EarlyZ));
            else
                main.cullingMask |= 1 << LayerMask.NameToLayer(EarlyZ);
        }
    }
    /// <summary>
    /// 设置界面显示模式
    /// </summary>
    /// <param name="mode"></param>
    private static void SetShowMode(ShowMode mode)
    {
        //播放剧情时不切换
        if (mbShowCG) return;

        // The mask is assigned whole, so any other layer bits on that camera are cleared on each
        // call.
        Camera main = UICamera.mainCamera;
        if (main != null)
        {
            switch (mode)
            {
                // None and Normal produce the same mask: main UI, UI, UI effect and prompt layers.
                case ShowMode.None:
                    main.cullingMask = (1 << LayerMask.NameToLayer(UIMain)) |
                                       (1 << LayerMask.NameToLayer(UI)) |
                                       (1 << LayerMask.NameToLayer(UI2)) |
                                       (1 << LayerMask.NameToLayer(UIPrompt));
                    break;
                case ShowMode.Normal:
                    main.cullingMask = (1 << LayerMask.NameToLayer(UIMain)) |
                                       (1 << LayerMask.NameToLayer(UI)) |
                                       (1 << LayerMask.NameToLayer(UI2)) |
                                       (1 << LayerMask.NameToLayer(UIPrompt));
                    break;
                // Pop drops the UIMain layer, which hides the main screen behind full-screen
                // views.
                case ShowMode.Pop:
                    main.cullingMask = (1 << LayerMask.NameToLayer(UI)) |
                                       (1 << LayerMask.NameToLayer(UI2)) |
                                       (1 << LayerMask.NameToLayer(UIPrompt));
                    break;
                // CG keeps only the dialogue and prompt layers.
                case ShowMode.CG:
                    main.cullingMask = (1 << LayerMask.NameToLayer(UIDialogue)) |
                                       (1 << LayerMask.NameToLayer(UIPrompt));
                    break;
            }
        }

    }

    /// <summary>
    /// Matches by GameObject name rather than PrefabId, walking from the last entry down.
    /// </summary>
    public static void HideView<T>(string name) where T : IView
    {
        T comp = null;

        for (int i = (m_UIViewDic.Count - 1); i >= 0; i--)
        {
            GameObject go = m_UIViewDic.GetKey(i);
            // Every matching view of type T is hidden; the loop stops only after one of them is
            // destroyed.
            if (go.name != name) continue;

            comp = m_UIViewDic[go] as T;
            if (comp != null)
            {
                comp.HidByGUIManger();
                // Views flagged mbHideDestroy are torn down and unregistered instead of only
                // hidden.
                if (comp.mbHideDestroy)
                {
                    comp.OnDestroy();
                    comp.ResetPrefabId();
                    comp.GiveBackMask();
                    if (mViewMaps.ContainsKey(comp.PrefabId)) mViewMaps.Remove(comp.PrefabId);
                    //从view列表里移除
                    if (go != null) m_UIViewDic.Remove(go);

                    DelegateProxy.GameDestory(go);
                    break;
                }
            }
        }
        ViewDisplayChanges();
    }

    /// <summary>
    /// Same as HideView&lt;T&gt; but accepts any view type with that GameObject name.
    /// </summary>
    public static void HideView(string name)
    {
        IView comp = null;

        for (int i = (m_UIViewDic.Count - 1); i >= 0; i--)
        {
            GameObject go = m_UIViewDic.GetKey(i);
            if (go.name != name) continue;

            comp = m_UIViewDic[go];
            if (comp != null)
            {
                comp.HidByGUIManger();
                if (comp.mbHideDestroy)
                {
                    comp.OnDestroy();
                    comp.ResetPrefabId();
                    comp.GiveBackMask();
                    if (mViewMaps.ContainsKey(comp.PrefabId)) mViewMaps.Remove(comp.PrefabId);
                    //从view列表里移除
                    if (go != null) m_UIViewDic.Remove(go);

                    DestroyUtils.GameDestory(go);
                    break;
                }
            }
        }
        ViewDisplayChanges();
    }
    #region CreateView GetView

    /// <summary>
    /// Requires a parameterless constructor; the result is null when the type is not an IView.
    /// </summary>
    public static IView CreateView(string name)
    {
        return Activator.CreateInstance(Type.GetType(name)) as IView;
    }
    /// <summary>
    /// T must have a public parameterless constructor, or Activator throws.
    /// </summary>
    public static T CreateView<T>() where T : IView
    {
        IView comp = Activator.CreateInstance(typeof(T)) as IView;
        return comp as T;
    }

    /// <summary>
    /// Picks the constructor that takes a single string and passes name to it.
    /// </summary>
    public static T CreateView<T>(string name) where T : IView
    {
        IView comp = Activator.CreateInstance(typeof(T), new System.Object[] { name }) as IView;
        return comp as T;
    }




    /// <summary>
    /// Direct lookup by root GameObject; this is how NotifyUIEvent finds the view for a touched
    /// panel.
    /// </summary>
    public static IView GetView(GameObject prefab)
    {
        if (m_UIViewDic.ContainsKey(prefab))
        {
            return m_UIViewDic[prefab];
        }

        return null;
    }


    /// <summary>
    /// Matches PrefabId, while HideView and DestroyView match the GameObject name; the two can
    /// differ.
    /// </summary>
    public static IView GetView(string name)
    {
        for (int i = 0; i < m_UIViewDic.Count; i++)
        {
            GameObject go = m_UIViewDic.GetKey(i);
            if (go == null) continue;

            IView temp = m_UIViewDic[go];
            if (temp != null && temp.PrefabId.Equals(name))
            {
                return temp;
            }
        }

        return null;
    }


    /// <summary>
    /// Returns the first PrefabId match cast to T; if that view is not a T, the result is null even
    /// when a later entry would match.
    /// </summary>
    public static T GetView<T>(string name) where T : IView
    {

        for (int i = 0; i < m_UIViewDic.Count; i++)
        {
            GameObject go = m_UIViewDic.GetKey(i);
            if (go == null) continue;

            IView temp = m_UIViewDic[go];
            if (temp != null && temp.PrefabId.Equals(name))
            {
                return temp as T;
            }
        }

        return null;
    }

    /// <summary>
    /// Also requires the root to be activeSelf, which ignores whether its parents are active.
    /// </summary>
    public static IView GetViewRuning(string name)
    {
        IView view = GetView(name);
        if (view != null)
        {
            if (view.UIprefab.activeSelf) return view;
            return null;
        }
        return null;
    }

    public static T GetViewRuning<T>(string name) where T : IView
    {
        T view = GetView<T>(name);
        if (view != null)
        {
            if (view.UIprefab.activeSelf) return view;
            return null;
        }
        return null;
    }


    /// <summary>
    /// Looks in mViewMaps, so a view still loading counts as present but reports its own IsShow.
    /// </summary>
    public static bool HasView<T>() where T : IView
    {
        string name = typeof(T).ToString();
        IView comp = null;
        if (mViewMaps.TryGetValue(name, out comp))
        {
            return comp.IsShow();
        }

        return false;
    }

    public static bool HasView(string name)
    {
        IView comp = null;
        if (mViewMaps.TryGetValue(name, out comp))
        {
            return comp.IsShow();
        }

        return false;
    }
    #endregion


    /// <summary>
    /// 隐藏temp的其他位置，保持temp显示
    /// </summary>
    /// <param name="temp"></param>
    public static void HideOtherView(IView temp)
    {
        // With one or no registered view there is nothing else to hide.
        if (m_UIViewDic.Count <= 1) return;

        for (int i = (m_UIViewDic.Count - 1); i >= 0; i--)//隐藏所有Panel
        {
            GameObject go = m_UIViewDic.GetKey(i);
            IView comp = m_UIViewDic[go];
            if (comp != null && !ReferenceEquals(comp, temp))
            {
                // Default views are never hidden here, and neither is temp itself.
                if (comp.isDefault) continue;
                comp.HidByGUIManger();
                if (comp.mbHideDestroy)
                {
                    comp.OnDestroy();
                    comp.ResetPrefabId();
                    comp.GiveBackMask();
                    if (mViewMaps.ContainsKey(comp.PrefabId)) mViewMaps.Remove(comp.PrefabId);
                    //从view列表里移除
                    if (go != null) m_UIViewDic.Remove(go);

                    DestroyUtils.GameDestory(go);
                }
            }
        }
        ViewDisplayChanges();
    }

    /// <summary>
    /// 隐藏所有页面
    /// </summary>
    public static void HideAllView()
    {
        // Hides or destroys every non-default view, then resets all seven band counters to 1.
        if (m_UIViewDic.Count == 0)
            return;

        for (int i = (m_UIViewDic.Count - 1); i >= 0; i--)//隐藏所有Panel
        {
            GameObject go = m_UIViewDic.GetKey(i);
            IView comp = m_UIViewDic[go];
            if (comp != null)
            {
                if (comp.isDefault) continue;
                comp.HidByGUIManger();
                if (comp.mbHideDestroy)
                {
                    comp.OnDestroy();
                    comp.ResetPrefabId();
                    comp.GiveBackMask();
                    if (mViewMaps.ContainsKey(comp.PrefabId)) mViewMaps.Remove(comp.PrefabId);
                    //从view列表里移除
                    if (go != null) m_UIViewDic.Remove(go);

                    DestroyUtils.GameDestory(go);
                }
            }
        }
        // After the reset, the next Move2* call numbers from the bottom of its band; depths
        // already assigned to surviving default views are not recalculated.
        currentDepth.Clear();

        currentDepth[0] = 1;
        currentDepth[1] = 1;
        currentDepth[2] = 1;
        currentDepth[3] = 1;
        currentDepth[4] = 1;
        currentDepth[5] = 1;
        currentDepth[6] = 1;

        ViewDisplayChanges();
    }

    /// <summary>
    /// 销毁页面 name是逻辑层名字
    /// </summary>
    public static void DestroyView<T>() where T : IView
    {
        // Passes the namespace-qualified type name, which DestroyView compares with the GameObject
        // name, so the root must be named that way.
        Type t = typeof(T);
        DestroyView(t.ToString());
    }

    /// <summary>
    /// Tears down the last view whose root GameObject name equals name; unlike the hide paths it
    /// ignores mbHideDestroy and always destroys.
    /// </summary>
    public static void DestroyView(string name)
    {
        GameObject removeView = null;
        for (int i = (m_UIViewDic.Count - 1); i >= 0; i--)
        {
            GameObject go = m_UIViewDic.GetKey(i);
            // Entries whose GameObject has been destroyed elsewhere are pruned while walking.
            if (go == null)
            {
                m_UIViewDic.RemoveAt(i);
                continue;
            }

            if (!name.Equals(go.name)) continue;



            IView comp = m_UIViewDic[go];
            if (comp != null)
            {
                // Example: with showChangeCount at 5, destroying a view with isHideMainView raises
                // it to 6, which passes the check, unloads assets and resets it to 0, so this
                // happens on every sixth such destroy.
                bool hideMainView = comp.isHideMainView;
                if (hideMainView)
                {
                    showChangeCount++;
                    //主界面关闭次数超过5次后强制释放一次内存
                    if (showChangeCount > 5)
                    {
                        showChangeCount = 0;
                        Resources.UnloadUnusedAssets();
                        GC.Collect();
                    }
                }


                // Remembered so the GameObject is destroyed after the loop; a name match with a
                // null view leaves it null and ends the search without destroying.
                removeView = go;
                //销毁时，销毁view创建时添加的回调func
                DestroyViewFunc(comp);
                DestroyCreateViewFunc(comp);

                // Removed from mViewMaps while PrefabId still holds its registered value, before
                // ResetPrefabId runs.
                if (mViewMaps.ContainsKey(comp.PrefabId)) mViewMaps.Remove(comp.PrefabId);
                if (comp.isSound)
                {
                    SoundControl.PlayUIAudio(2);
                }
                comp.HidByGUIManger();
                comp.OnDestroy();
                comp.ResetPrefabId();
                comp.GiveBackMask();
                if (mViewMaps.ContainsKey(comp.PrefabId)) mViewMaps.Remove(comp.PrefabId);
                //从view列表里移除
                if (removeView != null) m_UIViewDic.Remove(removeView);
            }

            break;
        }
        //从view列表里移除
        if (removeView != null)
        {
            // The GameObject itself is destroyed last, after every reference to it has been
            // dropped.
            m_UIViewDic.Remove(removeView);
            DelegateProxy.GameDestory(removeView);
        }
        ViewDisplayChanges();
    }






    /// <summary>
    /// Climbs from the object itself towards the root, returning the first object tagged UIEvent;
    /// it gives null if it meets the UICamera-tagged object or runs out of parents first.
    /// </summary>
    public static GameObject GetRootPanel(GameObject gameobject)
    {
        Transform father = gameobject.transform;
        while (father != null && !father.CompareTag(UICAMERA))
        {
            if (father.CompareTag(UI_EVENT))
            {
                return father.gameObject;
            }
            else
            {
                father = father.parent;
            }
        }
        return null;
    }





    /// <summary>
    /// view位置的变化 实现模块显示 新手引导调整
    /// </summary>
    public static void ViewDisplayChanges()
    {
        // Pop when any shown view hides the main screen, Normal otherwise; both are ignored while
        // a CG plays.
        bool isHideMainView = IsHideMainView();
        if (isHideMainView)
        {
            //隐藏主界面
            SetShowMode(ShowMode.Pop);
        }
        else
        {
            //显示主界面
            SetShowMode(ShowMode.Normal);
        }
    }

    /// <summary>
    /// Scans m_UIViewDic for a shown view with isHideMainView; the first one found decides.
    /// </summary>
    public static bool IsHideMainView()
    {
        for (int i = 0; i < m_UIViewDic.Count; i++)
        {
            GameObject go = m_UIViewDic.GetKey(i);
            if (go == null) continue;

            IView view = m_UIViewDic[go];
            if (view != null && view.IsShow() && view.isHideMainView)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 销毁所有页面
    /// </summary>
    public static void DestroyAllView()
    {
        // Destroys every registered view without checking mbHideDestroy, without the sound and
        // without the GC counter that DestroyView uses.
        try
        {
            for (int i = (m_UIViewDic.Count - 1); i >= 0; i--)//销毁所有Panel
            {
                GameObject go = m_UIViewDic.GetKey(i);
                // Null keys are skipped here and then dropped by the Clear after the loop.
                if (go == null) continue;

                IView comp = m_UIViewDic[go];
                if (comp != null)
                {
                    //销毁时，销毁view创建时添加的回调func
                    DestroyViewFunc(comp);
                    DestroyCreateViewFunc(comp);

                    comp.HidByGUIManger();
                    comp.OnDestroy();
                    comp.ResetPrefabId();
                    comp.GiveBackMask();
                    if (mViewMaps.ContainsKey(comp.PrefabId)) mViewMaps.Remove(comp.PrefabId);
                }

                // Each GameObject is destroyed through CacheObjects, even when its view entry is
                // null.
                CacheObjects.DestoryObject(go);
            }

            // The registry is emptied in one go and the band counters are reset, as in
            // HideAllView.
            m_UIViewDic.Clear();

            currentDepth.Clear();

            currentDepth[0] = 1;
            currentDepth[1] = 1;
            currentDepth[2] = 1;
            currentDepth[3] = 1;
            currentDepth[4] = 1;
            currentDepth[5] = 1;
            currentDepth[6] = 1;
        }
        catch (System.Exception ex)
        {
            LogSystem.LogError("DestroyAllView", ex.ToString());
        }
        ViewDisplayChanges();
    }

    /// <summary>
    /// 除默认页面外，是否存在页面显示
    /// </summary>
    /// <returns></returns>
    public static bool ExceptDefaultViewIsRun()
    {
        // Uses activeSelf on the root rather than IsShow, and skips default views.
        for (int i = 0; i < m_UIViewDic.Count; i++)
        {
            GameObject go = m_UIViewDic.GetKey(i);
            if (go == null) continue;

            IView temp = m_UIViewDic[go];
            if (temp == null) continue;

            if (temp.UIprefab != null && temp.UIprefab.activeSelf && !temp.isDefault)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 移到最上层
    /// </summary>
    /// <param name="view"></param>
    public static void Move2Top(IView view)
    {
        // Pushes the view's panels into band 2. Each panel gets the next band-2 counter value:
        // with the counter at 1, the first panel gets 256|3 = 259 and the next 260.
        if (view == null || view.UIprefab == null)
        {
            LogSystem.LogWarning("Move2Top---> view Or UIprefab is Null");
            return;
        }
        // Passing true includes panels on inactive children.
        UIPanel[] comp = view.UIprefab.GetComponentsInChildren<UIPanel>(true);
        if (comp != null && comp.Length > 0)
        {
            CustomList<UIPanel> panelList = new CustomList<UIPanel>(comp);
            int length = panelList.Length;
            // Run before assigning, so an overflowing band is re-packed from 1 using the other
            // shown views in it, and this view's panels then continue after them.
            AllChangeLayer(2, length, view);
            panelList.Sort(new PanelComparer<UIPanel>());
            for (int i = 0; i < length; i++)
            {
                currentDepth[2]++;
                panelList[i].depth = layer.MoveToTop(currentDepth[2]);
            }
        }
        // Z positions are restacked after every depth change.
        AutoAdaptUIZ();
    }
    /// <summary>
    /// 移到最下层
    /// </summary>
    /// <param name="view"></param>
    public static void Move2Bottom(IView view)
    {
        // Same as Move2Top but for band 0, where depths start at 0|2 = 2.
        if (view == null || view.UIprefab == null)
        {
            LogSystem.LogWarning("Move2Bottom---> view Or UIprefab is Null");
            return;
        }

        UIPanel[] comp = view.UIprefab.GetComponentsInChildren<UIPanel>(true);
        if (comp != null && comp.Length > 0)
        {
            CustomList<UIPanel> panelList = new CustomList<UIPanel>(comp);
            int length = panelList.Length;
            panelList.Sort(new PanelComparer<UIPanel>());
            AllChangeLayer(0, length, view);
            for (int i = 0; i < length; i++)
            {
                currentDepth[0]++;
                panelList[i].depth = layer.MoveToBottom(currentDepth[0]);
            }
        }
        AutoAdaptUIZ();
    }
    /// <summary>
    /// 正常添加层
    /// </summary>
    /// <param name="view"></param>
    public static void NormalAddLayer(IView view)
    {
        // Same pattern for band 1, whose depths start at 128|2 = 130.
        if (view == null || view.UIprefab == null)
        {
            LogSystem.LogWarning("NormalAddLayer---> view Or UIprefab is Null");
            return;
        }

        UIPanel[] comp = view.UIprefab.GetComponentsInChildren<UIPanel>(true);
        if (comp != null && comp.Length > 0)
        {
            CustomList<UIPanel> panelList = new CustomList<UIPanel>(comp);

            int length = panelList.Length;
            panelList.Sort(new PanelComparer<UIPanel>());
            AllChangeLayer(1, length, view);
            for (int i = 0; i < length; i++)
            {
                 currentDepth[1]++;
                 panelList[i].depth = layer.NormalAdd(currentDepth[1]);
            }
        }
        AutoAdaptUIZ();
    }
    /// <summary>
    /// 添加新手引导的MASK
    /// </summary>
    public static void Move2Effect(IView view)
    {
        // Same pattern for band 3, whose depths start at 384|2 = 386.
        if (view == null || view.UIprefab == null)
        {
            LogSystem.LogWarning("Move2Effect---> view Or UIprefab is Null");
            return;
        }
        UIPanel[] comp = view.UIprefab.GetComponentsInChildren<UIPanel>(true);
        if (comp != null && comp.Length > 0)
        {
            CustomList<UIPanel> panelList = new CustomList<UIPanel>(comp);
            int length = panelList.Length;
            panelList.Sort(new PanelComparer<UIPanel>());
            AllChangeLayer(3, length, view);
            for (int i = 0; i < length; i++)
            {
                currentDepth[3]++;
                panelList[i].depth = layer.MoveToEffect(currentDepth[3]);
            }
        }
        AutoAdaptUIZ();
    }
    /// <summary>
    /// 添加新手引导的窗口
    /// </summary>
    public static void Move2Guide(IView view)
    {
        // Same pattern for band 4, whose depths start at 512|2 = 514.
        if (view == null || view.UIprefab == null)
        {
            LogSystem.LogWarning("Move2Guide---> view Or UIprefab is Null");
            return;
        }
        UIPanel[] comp = view.UIprefab.GetComponentsInChildren<UIPanel>(true);
        if (comp != null && comp.Length > 0)
        {
            CustomList<UIPanel> panelList = new CustomList<UIPanel>(comp);

            int length = panelList.Length;
            panelList.Sort(new PanelComparer<UIPanel>());
            AllChangeLayer(4, length, view);
            for (int i = 0; i < length; i++)
            {
                currentDepth[4]++;
                panelList[i].depth = layer.MoveToGuide(currentDepth[4]);

            }
        }
        AutoAdaptUIZ();
    }
    /// <summary>
    /// 添加系统提示
    /// </summary>
    /// <param name="view"></param>
    public static void Move2SystemPrompt(IView view)
    {
        // Same pattern for band 5, whose depths start at 640|2 = 642.
        if (view == null || view.UIprefab == null)
        {
            LogSystem.LogWarning("Move2SystemPrompt---> view Or UIprefab is Null");
            return;
        }

        UIPanel[] comp = view.UIprefab.GetComponentsInChildren<UIPanel>(true);
        if (comp != null && comp.Length > 0)
        {
            CustomList<UIPanel> panelList = new CustomList<UIPanel>(comp);

            int length = panelList.Length;
            panelList.Sort(new PanelComparer<UIPanel>());
            AllChangeLayer(5, length, view);
            for (int i = 0; i < length; i++)
            {
                currentDepth[5]++;
                panelList[i].depth = layer.MoveToSystemPrompt(currentDepth[5]);
            }
        }
        AutoAdaptUIZ();
    }
    /// <summary>
    /// 添加挑战Loading黑屏
    /// </summary>
    /// <param name="view"></param>
    public static void Move2Loading(IView view)
    {
        // Same pattern for band 6, whose depths start at 768|2 = 770.
        if (view == null || view.UIprefab == null)
        {
            LogSystem.LogWarning("Move2Loading---> view Or UIprefab is Null");
            return;
        }
        UIPanel[] comp = view.UIprefab.GetComponentsInChildren<UIPanel>(true);
        if (comp != null && comp.Length > 0)
        {
            CustomList<UIPanel> panelList = new CustomList<UIPanel>(comp);

            int length = panelList.Length;
            panelList.Sort(new PanelComparer<UIPanel>());
            AllChangeLayer(6, length, view);
            for (int i = 0; i < length; i++)
            {
                currentDepth[6]++;
                panelList[i].depth = layer.MoveToLoading(currentDepth[6]);
            }
        }
        AutoAdaptUIZ();
    }

    /// <summary>
    /// Adds the root Transform of each shown view to tempPanels, and to newPanels when it is not
    /// among lastgameObject's values; a null or empty lastgameObject makes every shown view new.
    /// Both lists must already exist, since they are appended to and not replaced.
    /// </summary>
    public static void GetGuiCompent(Dictionary<int, GameObject> lastgameObject, ref List<Component> newPanels, ref List<Component> tempPanels)
    {
        for (int i = 0; i < m_UIViewDic.Count; i++)//显示所有Panel
        {
            GameObject go = m_UIViewDic.GetKey(i);
            if (go == null) continue;
            if (m_UIViewDic[go].IsShow())
            {
                if (lastgameObject != null && lastgameObject.Count > 0)
                {
                    if (!lastgameObject.ContainsValue(go)) newPanels.Add(go.GetComponent<Transform>());
                }
                else
                {
                    newPanels.Add(go.GetComponent<Transform>());
                }
                tempPanels.Add(go.GetComponent<Transform>());
            }
        }
    }

    /// <summary>
    /// 当查找计算出的值与Max时，对所有同种UI重新改变层级
    /// </summary>
    /// <param name="uiFlag">0:bottom,2:top</param>
    private static void AllChangeLayer(int uiFlag, int count, IView view)
    {
        // uiFlag is the band index (0 to 6) and must match the currentDepth key and the uiFlag of
        // views in that band.
        if (uiFlag < 0 || uiFlag > 6) return;
        // Re-packing happens only when adding count panels would leave the band's 0 to 126 range.
        // Example: band 2 at 120 with a 10-panel view gives 130, which is out of range.
        if (!layer.OutOfIndex(currentDepth[uiFlag] + count)) return;

        // Gathers the panels of every other shown view in the same band, so the incoming view is
        // numbered afterwards by its Move2* caller.
        CustomList<UIPanel> tempPanelList = new CustomList<UIPanel>();
        for (int i = m_UIViewDic.Count - 1; i >= 0; i--)
        {
            GameObject go = m_UIViewDic.GetKey(i);
            IView viewTemp = m_UIViewDic[go];
            if (viewTemp != null && viewTemp.IsShow())
            {
                if (m_UIViewDic[go].uiFlag == uiFlag)
                {
                  // The incoming view is left out because its caller assigns its depths next.
                  if (m_UIViewDic[go] == view) continue;
                        UIPanel[] comp = m_UIViewDic[go].UIprefab.GetComponentsInChildren<UIPanel>(true);
                        if (comp != null)
                        {
                            int compLength = comp.Length;
                            for (int j = 0; j < compLength; j++)
                            {
                                tempPanelList.Add(comp[j]);
                            }
                        }
                    }
                }
        }
        tempPanelList.Sort(new PanelComparer<UIPanel>());
        // Example continued: if the other band-2 views hold 15 panels, the counter runs from 1 to
        // 16, and the incoming 10 panels take 17 to 26.
        currentDepth[uiFlag] = 1;
        int tempLength = tempPanelList.Length;
        // If the other views alone still overflow, nothing is renumbered and the counter stays at
        // 1.
        if (layer.OutOfIndex(currentDepth[uiFlag] + tempLength))
        {
            LogSystem.LogWarning("layer.OutOfIndex");
            return;
        }

        // Each branch reapplies the same band encoder its Move2* method uses, so re-packed panels
        // keep their band bits.
        if (uiFlag == 0)
        {
            for (int i = 0; i < tempLength; i++)
            {
                currentDepth[uiFlag]++;
                tempPanelList[i].depth = layer.MoveToBottom(currentDepth[uiFlag]);
            }
        }
        else if (uiFlag == 1)
        {
            for (int i = 0; i < tempLength; i++)
            {
                currentDepth[uiFlag]++;
                tempPanelList[i].depth = layer.NormalAdd(currentDepth[uiFlag]);
            }
        }
        else if (uiFlag == 2)
        {
            for (int i = 0; i < tempLength; i++)
            {
                currentDepth[uiFlag]++;
                tempPanelList[i].depth = layer.MoveToTop(currentDepth[uiFlag]);
            }
        }
        else if (uiFlag == 3)
        {
            for (int i = 0; i < tempLength; i++)
            {
                currentDepth[uiFlag]++;
                tempPanelList[i].depth = layer.MoveToEffect(currentDepth[uiFlag]);
            }
        }
        else if (uiFlag == 4)
        {
            for (int i = 0; i < tempLength; i++)
            {
                currentDepth[uiFlag]++;
                tempPanelList[i].depth = layer.MoveToGuide(currentDepth[uiFlag]);
            }
        }
        else if (uiFlag == 5)
        {
            for (int i = 0; i < tempLength; i++)
            {
                currentDepth[uiFlag]++;
                tempPanelList[i].depth = layer.MoveToSystemPrompt(currentDepth[uiFlag]);
            }
        }
        else if (uiFlag == 6)
        {
            for (int i = 0; i < tempLength; i++)
            {
                currentDepth[uiFlag]++;
                tempPanelList[i].depth = layer.MoveToLoading(currentDepth[uiFlag]);
            }
        }

    }
    /// <summary>
    /// Stacks shown views along z in IViewComparer order: the first keeps its z, and each later
    /// view's root z is set from what the views before it require.
    /// </summary>
    private static void AutoAdaptUIZ()
    {
        List<IView> m_ViewList = new List<IView>();
        for (int i = m_UIViewDic.Count - 1; i >= 0; i--)
        {
            IView iVeiw = m_UIViewDic[m_UIViewDic.GetKey(i)];
            if (iVeiw != null && iVeiw.IsShow())
            {

                m_ViewList.Add(iVeiw);

            }
        }
        m_ViewList.Sort(new IViewComparer<IView>());

        int length = m_ViewList.Count;
        // With one or no shown view, no z is changed.
        if (length <= 1) return;

        IView curView = m_ViewList[0];
        float delta = 0;
        for (int i = 1; i < length; i++)
        {
            IView nextView = m_ViewList[i];
            UIPanel[] tempArr = nextView.UIprefab.GetComponentsInChildren<UIPanel>(true);
            if (tempArr == null) continue;

            // Example: A adapts with MODEL_Z 400 and a child panel at z -50, B does not adapt, C
            // follows; B is placed at -400 + -50 = -450 and C at -450 - 3 = -453.
            if (curView.bAdaptUIZ)
            {
                UIPanel cur = curView.UIprefab.GetComponent<UIPanel>();
                UIPanel[] panels = curView.UIprefab.GetComponentsInChildren<UIPanel>(true);
                List<UIPanel> curPanels = new List<UIPanel>(panels);
                //后一个界面不需要考虑自身的UIPanel。
                delta -= curView.MODEL_Z;
                // The deepest child z is added only when the view has child panels besides its
                // root; panelMinZ starts at 0, so positive child z values are ignored.
                if (curPanels.Count > 1)
                {
                    int panelCount = curPanels.Count;
                    float panelMinZ = 0;
                    for (int j = 0; j < panelCount; j++)
                    {
                        if (curPanels[j] == null || curPanels[j] == cur || curPanels[j].gameObject == null)
                        { continue; }
                        if (curPanels[j].gameObject.transform.localPosition.z < panelMinZ)
                        {
                            panelMinZ = curPanels[j].gameObject.transform.localPosition.z;
                        }
                    }
                    delta += panelMinZ;
                }
            }
            else
            {
                // A non-adapting view only costs DEFAULT_Z, 3 units.
                delta -= DEFAULT_Z;
            }
            Vector3 tempPos = nextView.UIprefab.transform.localPosition;
            // Only z is overwritten; x and y of the root stay as they were.
            tempPos.z = delta;
            nextView.UIprefab.transform.localPosition = tempPos;
            curView = nextView;
        }
    }
    /// <summary>
    /// 比较UIPanel的深度
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    private static int PanelCompere(UIPanel x, UIPanel y)
    {
        // Orders panels by ascending depth, with ties equal.
        if (x.depth > y.depth)
        {
            return 1;
        }
        if (x.depth < y.depth)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 带黑底的窗口需要的特殊层级管理
    /// </summary>
    private static GameObject lowerLayerCamera = null;
    /// <summary>
    /// Builds a second orthographic camera that draws only the UIModel layer and clears depth only,
    /// so it overlays what cameras with lower depth have drawn; the local layer variable hides the
    /// static layer field here.
    /// </summary>
    public static void CreateLowerLayer()
    {
        int layer = LayerMask.NameToLayer("UIModel");
        lowerLayerCamera = new GameObject("LowerLayerCamera");
        Camera tempCameraTemp = lowerLayerCamera.AddComponent<Camera>();
        tempCameraTemp.clearFlags = CameraClearFlags.Depth;
        // Depth -1 orders it against other cameras by Camera.depth.
        tempCameraTemp.depth = -1;
        tempCameraTemp.orthographic = true;
        // With a UI camera it matches that camera's scale and sits beside it under the same
        // parent; without one it stays at the scene root with default size.
        if (uiCamera != null)
        {
            tempCameraTemp.orthographicSize = uiCamera.orthographicSize;
            lowerLayerCamera.transform.parent = cameraObj.transform.parent;
            lowerLayerCamera.transform.localPosition = Vector3.zero;
            lowerLayerCamera.transform.localScale = Vector3.one;
        }
        // The clip range -1 to 1 keeps only objects near the camera's own z plane.
        tempCameraTemp.farClipPlane = 1;
        tempCameraTemp.nearClipPlane = -1;
        tempCameraTemp.cullingMask = 0;
        // The mask set to 0 just above is replaced here with the UIModel bit alone.
        tempCameraTemp.cullingMask = 1 << layer;
        lowerLayerCamera.layer = layer;
        tempCameraTemp.backgroundColor = Color.clear;
    }

    /// <summary>
    /// Creates the lower camera on first use, then moves uiObj under it and onto its layer.
    /// </summary>
    public static void CreateLowerUI(GameObject uiObj)
    {
        if (lowerLayerCamera == null)
        {
            CreateLowerLayer();
        }
        if (lowerLayerCamera != null)
        {
            uiObj.SetActive(true);
            uiObj.transform.parent = lowerLayerCamera.transform;
            uiObj.transform.localPosition = Vector3.zero;
            uiObj.transform.localScale = Vector3.one;
            // GameObject.layer is per object, so only uiObj itself moves to the layer and its
            // children keep theirs.
            uiObj.layer = lowerLayerCamera.layer;
        }
    }

    /// <summary>
    /// Destroying the camera object also destroys every UI object parented under it by
    /// CreateLowerUI.
    /// </summary>
    public static void ReleaseLowerUI()
    {
        if (lowerLayerCamera != null)
        {
            DelegateProxy.GameDestory(lowerLayerCamera);
        }
        lowerLayerCamera = null;
    }

    /// <summary>
    /// 主界面角色单元的子按钮面板在点击其他位置时隐藏
    /// </summary>
    private static void ProcessSpecialLogic(IView pView, string strFunName, GameObject obj, object param)
    {
        // Applies only to PlayerMainViewPanel, and closes its character unit's child button panel
        // when an event happens elsewhere.
        if (!(pView is PlayerMainViewPanel)) return;
        // Hover and tooltip events never close the panel.
        if (strFunName.Equals(ON_HOVER) || strFunName.Equals(ON_TOOLTIP)) return;
        if (obj == null || obj.transform == null) return;

        PlayerMainViewPanel mainViewPanel = pView as PlayerMainViewPanel;
        if (mainViewPanel == null) return;

        MainViewContainer viewContainer = mainViewPanel.GetViewContainer("CharacterUnit");
        if (viewContainer == null) return;

        // A direct cast throws InvalidCastException if the container is not a CharacterContainer,
        // so the null check below only covers a null container.
        CharacterContainer characterContainer = (CharacterContainer)viewContainer;
        if (characterContainer == null) return;

        // The container decides from the object, event name and parameter whether this event
        // counts as outside.
        if (!characterContainer.IsNeedHideChildBtnPanel(obj, strFunName, param)) return;

        characterContainer.ShowChildBtnPanel(false, CharacterContainer.FunBtnDefine.Invalid, false);
    }

    /// <summary>
    /// Packs a band number into the bits above the low count bits of a UIPanel depth, and a
    /// per-band counter into those low bits.
    /// </summary>
    public class CustomLayer
    {
        //前count位做移动层级,其他做加减层级
        private int count = 0;
        //除移动层级的数，例如bottom~top
        private int bottom = 0;
        private int normal = 0;
        private int top = 0;
        private int effect = 0;
        private int guide = 0;
        private int systemPrompt = 0;
        private int loading = 0;
        private int Max = 0;
        public CustomLayer()
        {
            int MoveNum = 10;
            // count is 7, so each band spans 128 depth values: bottom 0, normal 128, top 256,
            // effect 384, guide 512, system prompt 640, loading 768.
            count = MoveNum - 3;
            // Keeping the low 7 bits of 99999999 gives Max = 127, so OutOfIndex accepts counters 0
            // to 126.
            Max = GetLastNum(99999999, count);//避免数字比30大时，做位运算把多余的高位数算入到模块数字里面
            loading = 6 << count;
            systemPrompt = 5 << count;
            guide = 4 << count;
            effect = 3 << count;
            top = 2 << count;
            normal = 1 << count;
            bottom = 0 << count;
        }
        /// <summary>
        /// 移到显示最上层
        /// </summary>
        /// <param name="layer"></param>
        public int MoveToTop(int layer)
        {
            // The band value is ORed with the masked counter plus one. Example: MoveToTop(5) = 256
            // | 6 = 262. A counter of 127 would give 128, which sets bit 7 and lands in the next
            // band (256 | 128 = 384), so counters must stay below Max.
            int tempInfo = GetLastNum(layer, count);
            return top | (tempInfo + 1);
        }
        /// <summary>
        /// 移到显示最下层
        /// </summary>
        /// <param name="layer"></param>
        public int MoveToBottom(int layer)
        {
            int tempInfo = GetLastNum(layer, count);//相当于模
            // For the bottom band the result is simply the low bits plus one, from 1 to 128.
            return bottom | (tempInfo + 1); //默认为0
        }
        /// <summary>
        /// 普通加层
        /// </summary>
        /// <param name="layer"></param>
        public int NormalAdd(int layer)
        {
            int tempInfo = GetLastNum(layer, count);
            return normal | (tempInfo + 1);
        }
        /// <summary>
        /// 添加新手引导MASK
        /// </summary>
        /// <param name="layer"></param>
        public int MoveToEffect(int layer)
        {
            int tempInfo = GetLastNum(layer, count);
            return effect | (tempInfo + 1);
        }
        /// <summary>
        /// 添加新手引导的窗口
        /// </summary>
        /// <param name="layer"></param>
        public int MoveToGuide(int layer)
        {
            int tempInfo = GetLastNum(layer, count);
            return guide | (tempInfo + 1);
        }
        /// <summary>
        /// 添加系统提示
        /// </summary>
        /// <param name="layer"></param>
        public int MoveToSystemPrompt(int layer)
        {
            int tempInfo = GetLastNum(layer, count);
            return systemPrompt | (tempInfo + 1);
        }

        public int MoveToLoading(int layer)
        {
            int tempInfo = GetLastNum(layer, count);
            return loading | (tempInfo + 1);
        }
        public int GetLastSix(int num)
        {
            // - binds tighter than &, so this keeps the low count bits, the same as
            // GetLastNum(num, count).
            return num & (1 << count) - 1;
        }

        /// <summary>
        /// 得到num的后几位
        /// </summary>
        /// <param name="num">要判定的数</param>
        /// <param name="last">留下几位</param>
        /// <returns>返回得到值替换原值</returns>
        public int GetLastNum(int num, int last)
        {
            // Example: GetLastNum(130, 7) = 130 & 127 = 2.
            return num & ((1 << last) - 1);
        }

        /// <summary>
        /// UI层级是否超出范围
        /// </summary>
        public bool OutOfIndex(int layer)
        {
            // Example: 126 is inside the range and 127 is out, as is any negative value.
            if (layer < Max && layer >= 0)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Signature for both queued callback kinds; args carries whatever the caller passed when
    /// queuing.
    /// </summary>
    public delegate void OnCallView(IView pView, params object[] args);

    public delegate void OnScreenShot(IView pView, params object[] args);

    /// <summary>
    /// Entry in the pending create and show queues, holding a callback together with the args it
    /// was queued with.
    /// </summary>
    private class OnCallViewStruct
    {
        public OnCallView m_callBack = null;
        public object[] m_args = null;

        /// <summary>
        /// List.Contains in the queueing methods relies on this, so two entries are equal when
        /// their delegates are equal, whatever their args.
        /// </summary>
        public override bool Equals(object obj)
        {
            OnCallViewStruct kStruct = obj as OnCallViewStruct;
            if (kStruct == null)
            {
                return false;
            }
            // An entry whose callback is null never equals anything, so such entries are never
            // treated as duplicates.
            if (kStruct.m_callBack == null)
            {
                return false;
            }
            // Delegate equality compares target and method, so lambdas that capture different
            // objects count as different callbacks.
            return kStruct.m_callBack == this.m_callBack;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Clears both references so the entry no longer holds the callback's target or its args.
        /// </summary>
        public void Destroy()
        {
            m_callBack = null;
            m_args = null;
        }
    }
}
