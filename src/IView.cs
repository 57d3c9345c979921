/*
 * Base class for UI screens. It loads a prefab by id from an asset bundle or Resources,
 * instantiates it under the current GUI camera, registers it in GUIManager.m_UIViewDic and keeps
 * it inactive until it is shown. Once the prefab arrives, OnStart runs and the files queued with
 * SetConfig, SetTexture or SetModel start loading; OnViewShow shows the screen only after all of
 * them have called back. Showing activates the prefab, may tween it in, adds the black background,
 * sets its layer and adds it to GUIManager's list. Hiding undoes these steps, and OnHideComplete
 * then destroys or keeps the view. Subclasses override the empty hooks and input handlers.
 */
using System.Collections.Generic;
using UnityEngine;

public class IView
{
    protected string m_PrefabId; //界面Id
    bool m_isDestroyed;
    //控件
    protected GameObject m_UIPrefab = null;

    /// <summary>
    /// Tween pair used by Showing and Hiding only when bEffect() allows it. A subclass can assign
    /// other ViewTweenMethod delegates before the view is shown. TweenIn gets itShowCallBack as its
    /// completion callback, and TweenOut gets itHideCallBack.
    /// </summary>
    protected ViewTweenMethod TweenIn = IViewTween.ScaleTweenIn;
    protected ViewTweenMethod TweenOut = IViewTween.ScaleTweenOut;

    //是否显示黑色遮罩
    public bool isShowBlackBg = false;
    /// <summary>
    /// Either this flag or isShowBlackBg makes AddBlackBg add the full-screen texture and trigger
    /// collider. Only isShowBlackBg also gives that texture the shared background material.
    /// </summary>
    public bool isBgReceiveEvent = false;  //黑色坐标是否接收用户输入

    //是否为默认界面
    public bool isDefault = false;

    //是否是主界面
    public bool isMainView = false;

    //是否为弹出式窗口界面
    public bool isPop = false;

    //是否隐藏下层视图，仅针对弹出式窗口界面
    public bool isHideMainView = false;

    //是否开启特效
    public bool isEffect = false;

    //是否为队向导默认ui面板
    public bool isGuideDefault = false;

    //使用背景模糊
    protected bool bEarlyZ = false;
    public bool bBlur = false;

    //是否为全屏幕界面
    public bool bFullScreenView = false;
    protected Vector3 maskSize;
    private int depth;
    //是否开关UI音效
    public bool isSound = true;
    //是否开启模型效果
    public bool bHideModel = true;

    public float MODEL_Z = 400f;                //UI模型显示z方向的点
    //是否自动调整ui深度
    public bool bAdaptUIZ = false;              //false 为默认不调整 
    //是否能够点击牌截屏按钮
    public bool bScreenShot = false;            //false 为默认不截屏
    public bool bKeyBackCantClose = false;      //安卓手机返回按钮
    public BackBtnType isCanCloseDirect = BackBtnType.CloseDirect;  //返回键的处理方式
    /// <summary>
    /// When true, OnHideComplete destroys the view through GUIManager.DestroyView. When false, the
    /// view stays loaded and only GUIManager.ViewDisplayChanges is called.
    /// </summary>
    public bool mbHideDestroy = true;
    //切换场景时是否关闭界面
    public bool bClosedOnSenceChange = false;

    /// <summary>
    /// Layer level handed to AdaptUIDepth on each show: 0 bottom, 1 normal layer, 2 top, 3 effect,
    /// 4 guide, 5 system prompt, 6 loading. Any other value leaves the depth as it is.
    /// </summary>
    public int uiFlag = 1;

    public delegate void OnLoadComplete();

    /// <summary>
    /// Raised after the prefab has been instantiated and OnStart has run, and before the queued
    /// files start loading. It is not raised when OnPrefabLoaded could not instantiate the prefab.
    /// </summary>
    public OnLoadComplete onLoadComplete;

    /// <summary>
    /// Pending files, mapping path to kind: 1 config (SetConfig), 2 texture (SetTexture), 3 model
    /// (SetModel). Each load callback removes its own path, and ShowView shows the view only when
    /// this map is empty.
    /// </summary>
    DictionaryEx<string, int> mWaitFiles = new DictionaryEx<string, int>();

    public IView(string prefabId)
    {
        //添加Id.
        m_PrefabId = prefabId;
    }

    //背景綁定材质
    private static Material IViewTexBg = null;

    //获取UI Prefab
    public GameObject UIprefab
    {
        get { return m_UIPrefab; }
    }
    //获取UI Prefab Id
    public string PrefabId
    {
        get { return m_PrefabId; }
    }

    private UIPanel panel;
    public int Depth
    {
        get
        {
            // Unity's bool conversion is false for both a null and a destroyed component, so Depth
            // is 0 before the prefab loads and after it is destroyed.
            if (panel)
            {
                return panel.depth;
            }
            return 0;
        }
    }

    //析构函数.
    ~IView()
    {
        m_UIPrefab = null;
        panel = null;
    }

    //-------------------------------------------------------
    /// <summary>
    /// UI 创建.
    /// </summary>
    //-------------------------------------------------------
    void OnPrefabWidgetLoaded()
    {
        // Runs right after instantiation, and the order matters. panel is cached first for Depth.
        // OnStart then lets the subclass bind controls and register files with SetConfig,
        // SetTexture or SetModel. Only after that does LoadWaitFiles start those loads, so files
        // registered later are not loaded by this call.
        if (m_UIPrefab != null)
        {
            panel = m_UIPrefab.GetComponent<UIPanel>();
            if (bClosedOnSenceChange) AddEventSceneChange();
            OnStart();
        }

        if( onLoadComplete != null )
        {
            onLoadComplete();
        }

        LoadWaitFiles();
    }

    /// <summary>
    /// Load callback for the prefab; param[0] holds the loaded asset. The current GUI camera is
    /// needed as the parent. If the asset or the camera is missing, the method only logs a warning,
    /// and OnStart and the file loads never run. The store is passed to ResourceManager.UnloadAsset
    /// on both paths.
    /// </summary>
    void OnPrefabLoaded(VarStore param)
    {
        UnityEngine.Object prefabAsset = param[0] as UnityEngine.Object;

        Camera mCam = GUIManager.GetCurrentCamera();
        if (prefabAsset != null && mCam != null)
        {
            m_UIPrefab = Object.Instantiate(prefabAsset) as GameObject;
            m_UIPrefab.name = m_PrefabId;

            //添加最近實例化的對象
            m_UIPrefab.transform.parent = mCam.transform;
            m_UIPrefab.transform.localScale = Vector3.one;
            m_UIPrefab.transform.localPosition = Vector3.zero;

            // Registering the view in m_UIViewDic and deactivating the prefab happen together, so
            // the view stays hidden until Showing activates it.
            if(m_UIPrefab != null && !GUIManager.m_UIViewDic.ContainsKey(m_UIPrefab))
            {
                GUIManager.m_UIViewDic.Add(m_UIPrefab, this);
                m_UIPrefab.SetActive(false);
            }

            OnPrefabWidgetLoaded();
        }
        else
        {
            LogSystem.LogWarning("Error:: prefabName : ", PrefabId, " prefab ", prefabAsset, "  transCam:", mCam);
        }

        ResourceManager.UnloadAsset(param);
    }

    //-------------------------------------------------------
    /// <summary>
    /// 预加载UI.
    /// </summary>
    //-------------------------------------------------------
    public void InstantiatePanel()
    {
        // Builds the path as ResourceDefine.UIPath followed by the prefab id. Assets known to the
        // bundle system go through ResourceManager with OnPrefabLoaded as the callback. Other
        // assets come from Resources.Load and are wrapped in a VarStore, so the same
        // OnPrefabLoaded handles both cases.
        string path = UtilTools.StringBuilder(ResourceDefine.UIPath, m_PrefabId);
         if(BundleManager.IsContainAsset(path))
         {
            ResourceManager.LoadAsset(path, false, OnPrefabLoaded, null);
         }
         else
         {
            UnityEngine.Object prefabAsset = Resources.Load(path);
            VarStore store = VarStore.CreateVarStore();
            store.PushParams(prefabAsset);
            OnPrefabLoaded(store);
            prefabAsset = null;
        }
    }

    //-------------------------------------------------------
    /// <summary>
    /// 是否显示.
    /// </summary>
    /// <returns>是否显示</returns>
    //-------------------------------------------------------
    public bool IsShow()
    {
        // False before the prefab is loaded, and while the prefab or any of its parents is
        // inactive.
        return m_UIPrefab != null && m_UIPrefab.activeInHierarchy != false;
    }

    public virtual void OnCreate(object arge) { }

    public virtual void OnConfigLoaded( VarStore store ) { }
    public virtual void OnModelLoaded(VarStore store) { }
    public virtual void OnTextureLoaded(VarStore store) { }
    

    public virtual void OnStart(){}

    void AddEventSceneChange()
    {
        GameSceneManager.mSceneChanged.AppendCalls(OnSceneChange);
    }
    void RemoveEventSceneChange()
    {
        GameSceneManager.mSceneChanged.RemoveCalls(OnSceneChange);
    }

    public virtual void OnShow() { }

    //----------------scene change-----------------------
    public void OnSceneChange(params object[] args)
    {
        // Only subscribed when bClosedOnSenceChange is set. On the first scene change the view
        // unsubscribes itself and is destroyed by its prefab id.
        RemoveEventSceneChange();
        GUIManager.DestroyView(m_PrefabId);
    }


    public virtual void OnShow(object arge) { }
    private bool bEffect()
    {
        // Tweens run only when isEffect is set, no guide is running, and image quality is HIGH or
        // MIDDLE. Example: isEffect true with LOW quality gives false, so Showing and Hiding skip
        // the tween and act at once.
        return isEffect && !GuideManager.Guiding ? (SystemSetting.ImageQuality == GameQuality.HIGH || SystemSetting.ImageQuality == GameQuality.MIDDLE) : false;
    }


    //-------------------------------------------------------
    /// <summary>
    /// 显示.
    /// </summary>
    //-------------------------------------------------------
    public virtual void Showing()
    {
        // On the tween path, OnShow and the depth change run first and then the tween starts. The
        // black background and the GUIManager list entry are added only in itShowCallBack, once
        // the tween ends. Without a tween, all of these steps happen here in one go.
        if (m_UIPrefab != null)
        {
            if (isSound)
            {
                SoundControl.PlayUIAudio(9);
            }
            OnStartShow();
            m_UIPrefab.SetActive(true);

            if (bEffect())
            {
                OnShow();
                AdaptUIDepth(uiFlag);
                TweenIn(m_UIPrefab, itShowCallBack, null);
            }
            else
            {
                AddBlackBg();
                OnShow();
                AdaptUIDepth(uiFlag);
                GUIManager.AddViewToList(this);
            }
        }
    }

    /// <summary>
    /// Unlike the parameterless overload, this one activates the prefab before OnStartShow, and
    /// OnStartShow(arge) runs only on the tween path. The tween path calls OnShow() when arge is
    /// null and OnShow(arge) otherwise. The non-tween path calls OnShow(arge) directly.
    /// </summary>
    public virtual void Showing(object arge)
    {
        if (m_UIPrefab != null)
        {
            if (isSound)
            {
                SoundControl.PlayUIAudio(9);
            }
            m_UIPrefab.SetActive(true);
            if (bEffect())
            {
                OnStartShow(arge);
                if (arge == null)
                {
                    OnShow();
                }
                else
                {
                    OnShow(arge);
                }
                AdaptUIDepth(uiFlag);
                TweenIn(m_UIPrefab, itShowCallBack, arge);
            }
            else
            {
                AddBlackBg();
                OnShow(arge);
                AdaptUIDepth(uiFlag);
                GUIManager.AddViewToList(this);
            }
        }
    }
    
    /// <summary>
    /// Arguments stored by OnViewShow until ShowView can run. They are cleared after the view is
    /// shown.
    /// </summary>
    object moViewArgs = null;
    /// <summary>
    /// Entry point for showing. While files are still loading, ShowView does nothing now; the last
    /// load callback calls it again, and it then uses the stored arguments.
    /// </summary>
    public void OnViewShow(object oArgs)
    {
        moViewArgs = oArgs;
        ShowView();
    }

    void ShowView()
    {
        // Also reached from each load callback once mWaitFiles empties. The view is shown at that
        // moment with whatever moViewArgs holds, which is null if OnViewShow has stored nothing.
        // Non-null arguments select the Showing(object) overload, and GUIManager.OnViewFunc is
        // told about the view after either overload.
        if (mWaitFiles.Count == 0)
        {
            if (moViewArgs != null)
            {
                Showing(moViewArgs);
            }
            else
            {
                Showing();
            }
            GUIManager.OnViewFunc(this);
            moViewArgs = null;
        }
    }


    /// <summary>
    /// Tween-in completion. Adds the black background and the GUIManager list entry that the tween
    /// path of Showing leaves out.
    /// </summary>
    void itShowCallBack(IViewTween arge)
    {
        AddBlackBg();
        GUIManager.AddViewToList(this);
    }

    //-------------------------------------------------------
    /// <summary>
    /// 隐藏.
    /// </summary>
    //-------------------------------------------------------
    public virtual void Hiding()
    {
        //移除Timer
        if (TimerManager.IsHaveTimer(m_PrefabId))
        {
            TimerManager.DestroyTimer(m_PrefabId);
        }
        // The view is taken off GUIManager's list before OnHide and RemoveBlackBg run. With a
        // tween, deactivation and OnHideComplete wait for itHideCallBack; otherwise both run at
        // once below.
        GUIManager.DeleteViewByList(this);
        OnHide();
        RemoveBlackBg();

        if (bEffect())
        {
            TweenOut(m_UIPrefab, itHideCallBack, null);
        }
        else
        {
            if (m_UIPrefab != null)
            {
                m_UIPrefab.SetActive(false);
            }
            OnHideComplete();
        }
    }

    /// <summary>
    /// Queues a model file (kind 3) for LoadWaitFiles. A path that is already queued keeps its
    /// first kind. Call this from OnStart, because LoadWaitFiles runs right after it.
    /// </summary>
    protected void SetModel(string strPath)
    {
        if(!mWaitFiles.ContainsKey(strPath))
        {
            mWaitFiles.Add(strPath, 3);
        }
    }

    /// <summary>
    /// Queues a config file (kind 1). It follows the same duplicate and timing rules as SetModel.
    /// </summary>
    protected void SetConfig(string strPath)
    {
        if (!mWaitFiles.ContainsKey(strPath))
        {
            mWaitFiles.Add(strPath, 1);
        }
    }

    /// <summary>
    /// Starts one ResourceManager load per queued path and picks the callback by kind. Keys are
    /// copied to a list first because the callbacks remove entries from mWaitFiles, possibly while
    /// this loop is still running; the ContainsKey check skips any path already removed. Example:
    /// after SetConfig("a") and SetModel("b") the map is {a:1, b:3}. When a finishes, one entry is
    /// left, so nothing is shown until b's callback empties the map and calls ShowView.
    /// </summary>
    public void LoadWaitFiles()
    {
        if (mWaitFiles.Count > 0)
        {
            List<string> tmpKeyList = new List<string>();

            for (int i = 0, imax = mWaitFiles.Count; i < imax; i++ )
            {
                tmpKeyList.Add(mWaitFiles.GetKey(i));
            }

            for (int i = 0; i < tmpKeyList.Count; i++)
            {
                string key = tmpKeyList[i];

                if (!mWaitFiles.ContainsKey(key))
                {
                    continue;
                }

                int fileKind = mWaitFiles[key];

                switch (fileKind)
                {
                    case 1:
                        ResourceManager.LoadAsset(key,OnBaseConfigLoaded, null);
                        break;
                    case 2:
                        ResourceManager.LoadAsset(key, OnBaseTextureLoaded, null);
                        break;
                    case 3:
                        ResourceManager.LoadAsset(key, OnBaseModelLoaded, null);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// args[0] is the loaded asset and args[1] is its path, which serves as the key. The hook gets
    /// a new store holding the path and then the asset, with an explicit null when no asset was
    /// produced. Unlike the model and texture callbacks, this one removes the path after the hook,
    /// so the path still counts as pending during OnConfigLoaded. A path that is no longer queued
    /// is only unloaded.
    /// </summary>
    void OnBaseConfigLoaded(VarStore args)
    {
        string strPath = args[1].ToString();

        if (mWaitFiles.ContainsKey(strPath))
        {
            if (args[0] != null)
            {
                VarStore configStore = VarStore.CreateVarStore();
                configStore.PushParams(strPath);
                configStore.PushParams(args[0]);
                OnConfigLoaded(configStore);
            }
            else
            {
                VarStore configStore = VarStore.CreateVarStore();
                configStore.PushParams(strPath);
                configStore.PushParams((UnityEngine.Object)null);
                OnConfigLoaded(configStore);
            }
            
            mWaitFiles.Remove(strPath);
        }

        ResourceManager.UnloadAsset(args);

        if (mWaitFiles.Count == 0)
        {
            ShowView();
        }
    }

    //加载纹理
    protected void SetTexture(string path)
    {
        // Queues a texture file (kind 2). It follows the same duplicate and timing rules as
        // SetModel.
        if (!mWaitFiles.ContainsKey(path))
        {
            mWaitFiles.Add(path, 2);
        }
    }

    /// <summary>
    /// The asset is cast to GameObject, so OnModelLoaded receives null for any other type. The path
    /// leaves mWaitFiles before the hook runs.
    /// </summary>
    void OnBaseModelLoaded(VarStore args)
    {
        GameObject model = args[0] as GameObject;

        string strPath = args[1].ToString();

        if (mWaitFiles.ContainsKey(strPath))
        {
            mWaitFiles.Remove(strPath);

            VarStore store = VarStore.CreateVarStore();
            store.PushParams(strPath);
            store.PushParams(model);
            OnModelLoaded(store);
        }
        ResourceManager.UnloadAsset(args);
        if (mWaitFiles.Count == 0)
        {
            ShowView();
        }
    }

    /// <summary>
    /// Same flow as the model callback, with the asset cast to Material.
    /// </summary>
    void OnBaseTextureLoaded(VarStore args)
    {
        Material mat = args[0] as Material;

        string strPath = args[1].ToString();

        if (mWaitFiles.ContainsKey(strPath))
        {
            mWaitFiles.Remove(strPath);

            VarStore store = VarStore.CreateVarStore();
            store.PushParams(strPath);
            store.PushParams(mat);
            OnTextureLoaded(store);
        }

        ResourceManager.UnloadAsset(args);

        if (mWaitFiles.Count == 0)
        {
            ShowView();
        }
    }

    //-------------------------------------------------------
    /// <summary>
    /// 增加黑色背景
    /// </summary>
    //-------------------------------------------------------
    void AddBlackBg()
    {
        // Adds a UITexture and a trigger BoxCollider to the root object, reusing an existing
        // collider if there is one. Both are centred and twice the screen size, and the texture
        // sits at depth -10 behind the view's widgets. Example: a 1280 by 720 screen gives a 2560
        // by 1440 texture and a collider of (2560, 1440, 0). Each call adds another UITexture, and
        // RemoveBlackBg removes them.
        if (isShowBlackBg || isBgReceiveEvent)
        {
            if (m_UIPrefab != null)
            {
                UITexture tex = m_UIPrefab.AddComponent<UITexture>();

                //判断Collider
                BoxCollider coll = m_UIPrefab.GetComponent<BoxCollider>();
                if (coll == null)
                    coll = m_UIPrefab.AddComponent<BoxCollider>();

                tex.width = GUIManager.ScreenWidth * 2;
                tex.height = GUIManager.ScreenHeight * 2;
                tex.depth = -10;

                coll.center = Vector3.zero;

                Vector3 v = Vector3.zero;

                v.x = tex.width;
                v.y = tex.height;
                v.z = 0;

                coll.size = v;

                coll.isTrigger = true;

                if (isShowBlackBg)
                {
                    if (IViewTexBg == null)
                    {
                        // The load callback checks that tex still exists, because the view may
                        // have been hidden in the meantime. Every view that asks while IViewTexBg
                        // is still null starts its own load.
                        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/iViewBg"), store =>
                        {
                            IViewTexBg = store[0] as Material;
                            if (IViewTexBg != null && tex != null)
                            {
                                tex.material = IViewTexBg;
                            }

                            ResourceManager.UnloadAsset(store);
                        }, null);
                    }
                    else
                    {
                        tex.material = IViewTexBg;
                    }
                }
            }
        }
    }
    
    //-------------------------------------------------------
    // 设置模型显示或不现显
    //-------------------------------------------------------
    public void SetModelActive(bool active)
    {
        // Does nothing unless bScreenShot is set. Otherwise it shows or hides the camera object of
        // each ModelUIManager entry whose iState is 1.
        if (bScreenShot == false)
            return;

        for (int i = 0; i < ModelUIManager.mUIModels.Count; i++)
        {
            ModelUIManager.UIModelInfo info = ModelUIManager.mUIModels[i];
            if (info != null && info.camera != null && info.iState == 1)
            {
                info.camera.gameObject.SetActive(active);
            }
        }
    }


    // 判断模型是否显示
    public bool IsHaveModel3D()
    {
        // True when any ModelUIManager entry with iState 1 has an active camera object.
        for (int i = 0; i < ModelUIManager.mUIModels.Count; i++)
        {
            ModelUIManager.UIModelInfo info = ModelUIManager.mUIModels[i];
            if (info != null && info.iState == 1 && info.camera != null && info.camera.gameObject.activeSelf == true)
            {
                return true;
            }
        }
        return false;
    }


    //-------------------------------------------------------
    /// <summary>
    /// 撤销黑色背景
    /// </summary>
    //-------------------------------------------------------
    void RemoveBlackBg()
    {
        // When bHideModel is set, model cameras are re-enabled first, still subject to the
        // bScreenShot check in SetModelActive. Then every UITexture on the root object is stripped
        // and destroyed, not only the ones AddBlackBg added.
        if (bHideModel)
            SetModelActive(true);

        if (isShowBlackBg || isBgReceiveEvent)
        {
            if (m_UIPrefab != null)
            {
                UITexture[] uis = m_UIPrefab.GetComponents<UITexture>();

                for (int i = 0; i < uis.Length; i++)
                {
                    if (uis[i] != null)
                    {
                        uis[i].mainTexture = null;
                    }
                    DestroyUtils.GameDestory(uis[i]);
                }
            }
        }
    }

    //-------------------------------------------------------
    /// <summary>
    /// 隐藏实现.
    /// </summary>
    //-------------------------------------------------------
    public virtual void OnHide()
    {
    }
    
    /// <summary>
    /// Hides without a tween and without OnHideComplete, so the view is neither destroyed nor
    /// reported through ViewDisplayChanges, and its timer is left running. OnHide and RemoveBlackBg
    /// run only if the prefab was active. Model cameras are re-enabled whenever bHideModel is set.
    /// </summary>
    public void HidByGUIManger()
    {
        GUIManager.DeleteViewByList(this);
        if (m_UIPrefab != null && m_UIPrefab.activeInHierarchy)
        {
            OnHide();
            RemoveBlackBg();

            m_UIPrefab.SetActive(false);
        }

        if (bHideModel)
            SetModelActive(true);
    }

    /// <summary>
    /// Tween-out completion. Deactivates the prefab and finishes the hide through OnHideComplete,
    /// then plays its own sound.
    /// </summary>
    void itHideCallBack(IViewTween arge)
    {
        if (m_UIPrefab != null)
        {
            m_UIPrefab.SetActive(false);
        }
        OnHideComplete();
        SoundControl.PlayUIAudio(2);
    }

    /// <summary>
    /// Only sets m_isDestroyed, which makes ToString return an empty string from then on.
    /// </summary>
    public void ResetPrefabId()
    {
        m_isDestroyed = true;
    }

    //归并mask容器
    public void GiveBackMask()
    {
    }

    void Move2Top()
    {
        GUIManager.Move2Top(this);
    }

    void Move2Bottom()
    {
        GUIManager.Move2Bottom(this);
    }

    void NormalAddLayer()
    {
        GUIManager.NormalAddLayer(this);
    }

    void Move2Effect()
    {
        GUIManager.Move2Effect(this);
    }

    void Move2Guide()
    {
        GUIManager.Move2Guide(this);
    }

    void Move2SystemPrompt()
    {
        GUIManager.Move2SystemPrompt(this);
    }

    void Move2Loading()
    {
        GUIManager.Move2Loading(this);
    }

    /// <summary>
    /// Called from both Showing overloads with uiFlag. Each case hands the view to one GUIManager
    /// layer method.
    /// </summary>
    protected void AdaptUIDepth(int depthLevel)
    {
        switch (depthLevel)
        {
            case 0:
                GUIManager.Move2Bottom(this);
                break;
            case 1:
                GUIManager.NormalAddLayer(this);
                break;
            case 2:
                GUIManager.Move2Top(this);
                break;
            case 3:
                GUIManager.Move2Effect(this);
                break;
            case 4:
                GUIManager.Move2Guide(this);
                break;
            case 5:
                GUIManager.Move2SystemPrompt(this);
                break;
            case 6:
                GUIManager.Move2Loading(this);
                break;
            default:
                break;
        }
    }


    //显示开始前的操作(缩放动作)
    public virtual void OnStartShow()
    {

    }

    // The back key's own handling, for screens whose isCanCloseDirect is SecretBack.
    public virtual void OnBackBtn()
    {
    }

    public virtual void OnStartShow(object value)
    {

    }

    /// <summary>
    /// 隐藏动作结束
    /// </summary>
    public virtual void OnHideComplete()
    {

        // Overrides must call this base version; otherwise a hidden view is neither destroyed nor
        // reported to GUIManager.
        if (mbHideDestroy)
        {
            GUIManager.DestroyView(m_PrefabId);
        }
        else
        {
            GUIManager.ViewDisplayChanges();
        }
        if (isSound)
        {
            SoundControl.PlayUIAudio(2);
        }
    }

    /// <summary>
    /// Drops the scene-change subscription and the timer keyed by the prefab id. Overrides should
    /// call this base version.
    /// </summary>
    public virtual void OnDestroy()
    {
        RemoveEventSceneChange();
        if (TimerManager.IsHaveTimer(m_PrefabId))
        {
            TimerManager.DestroyTimer(m_PrefabId);
        }
    }

    /// <summary>
    /// Empty input hooks for subclasses to override. InvitePanel overrides OnClick and compares
    /// sender with its cached controls.
    /// </summary>
    public virtual void OnClick(GameObject sender, object param)
    {
    }

    public virtual void OnSelect(GameObject sender, object param)
    {
    }
    public virtual void OnPress(GameObject sender, object param)
    {
    }
    public virtual void OnDrag(GameObject sender, object param)
    {
    }
    public virtual void OnDragStart(GameObject sender, object param)
    {
    }
    public virtual void OnDragEnd(GameObject sender, object param)
    {
    }
    public virtual void OnDragOver(GameObject sender, object param)
    {
    }
    public virtual void OnDragOut(GameObject sender, object param)
    {
    }
    public virtual void OnTooltip(GameObject sender, object param)
    {
    }
    public virtual void OnDrop(GameObject sender, object param)
    {
    }

    public virtual void On3DPress(GameObject sender, object param)
    {
    }

    //-------------------------------------------------------
    /// <summary>
    /// 获取子项目.
    /// </summary>
    //-------------------------------------------------------
    protected T GetChild<T>(string name) where T : MonoBehaviour
    {
        // Needs the prefab to be loaded, because m_UIPrefab is used directly here; call it from
        // OnStart or later. It tries FindChild, logs, then retries with Find, and returns null if
        // both fail. If the child has no T, it logs and returns null.
        Transform tranChild = m_UIPrefab.transform.FindChild(name);
        if (tranChild == null)
        {
            LogSystem.Log(name, " is not child of ", m_UIPrefab.name);

            tranChild = m_UIPrefab.transform.Find(name);
            if(tranChild == null)
            {
                return null;
            }
        }

        T ret = tranChild.GetComponent<T>();

        if (ret == null)
        {
            LogSystem.Log(name, " is not has component ");
        }

        return ret;
    }

    //-------------------------------------------------------
    /// <summary>
    /// 获取子项目.
    /// </summary>
    //-------------------------------------------------------
    protected GameObject GetChild(string name)
    {
        // Returns null when the prefab is not loaded yet or the path finds nothing. Only FindChild
        // is tried.
        if(null == m_UIPrefab)
        {
            return null;
        }
        Transform tranChild = m_UIPrefab.transform.FindChild(name);
        if (tranChild == null)
        {
            LogSystem.Log(m_PrefabId, "is not find child of ", name);
            return null;
        }

        return tranChild.gameObject;
    }

    //类型转换
    public override string ToString()
    {
        // Returns an empty string once ResetPrefabId has run.
        if (m_isDestroyed) return string.Empty;

        return base.ToString();
    }

    /// <summary>
    /// Static form that works on any object. Returns null for a null object or a missing path. The
    /// missing-component log is written only when Config.bEditor is set.
    /// </summary>
    public static T GetChild<T>(string name, GameObject go) where T : MonoBehaviour
    {
        if (go == null)
        {
            return null;
        }

        Transform tranChild = go.transform.FindChild(name);
        if (tranChild == null)
        {
            tranChild = go.transform.Find(name);
            if (tranChild == null)
                return null;
        }

        T ret = tranChild.GetComponent<T>();


        if (Config.bEditor && ret == null)
        {
            LogSystem.Log(name, " is not has component ");
        }

        return ret;
    }


    /// <summary>
    /// Static form without a component type. Logs and returns null when the path is missing.
    /// </summary>
    public static GameObject GetChild(string name, GameObject go)
    {
        if (go == null)
        {
            return null;
        }

        Transform tranChild = go.transform.FindChild(name);
        if (tranChild == null)
        {
            LogSystem.Log(go, "is not find child of ", name);
            return null;
        }

        return tranChild.gameObject;
    }
}
