/*
 * Drives the animated background of a role-creation screen built from NGUI widgets. OnStart looks
 * up child widgets by hierarchy path and starts ResourceManager loads. The load callbacks assign
 * the loaded Material to a widget and then unload the args. OnShow puts the clouds, the
 * RoundEffect group and the role panel into a hidden start state. Public methods called from
 * outside then run TweenPosition, TweenAlpha and TweenScale moves between fixed local coordinates.
 * OnStart must run before any other method because it fills the fields they read; OnDestroy clears
 * them and hands the root object to DelegateProxy.GameDestory.
 */
using UnityEngine;


public class CreateRoleBgPanel : SubUIObject
{
    [SerializeField]
    private GameObject m_prefab;


    private UITexture mRole1;
    private UITexture mRole2;
    private UITexture mRole3;
    private UITexture mPanLittleLeftCould;
    private UITexture mPanlittleRightCould;
    private GameObject mgoBackWnd;
    private GameObject moRoundEffect;
    private GameObject mPanChooseRole;
    private UITexture mtexJinWen1;
    private UITexture mtexJinWen2;
    private UITexture mtexJinWen3;
    private UITexture mtexJinWen4;
    private GameObject mCenterFlower;
    private GameObject mPicA;
    private GameObject mPicB;
    private GameObject mPic;
    private GameObject mPanCloudEffect;
    private GameObject mPanBigLeftCould;
    private GameObject mPanBigRightCould;

    /// <summary>
    /// The first three are the rest local positions of backWnd, ClouldEffect and ChooseRole.
    /// OnShakeBackWnd captures them when its count is 20 and uses them as the base for each shake
    /// offset.
    /// </summary>
    private Vector3 mVCenterPos1;  //! 背面
    private Vector3 mVCenterPos2;  //! 云朵特效
    private Vector3 mVCenterPos3;  //! 角色云朵
    private Vector3 mVCenterPos4;

    /// <summary>
    /// Cloud textures Clouds/Cloud1 to Cloud3, filled in OnStart; PlayJinWenEffectOut and
    /// PlayJinWenEffectIn index all three entries directly.
    /// </summary>
    private UITexture[] mRoleCloud = new UITexture[3];

    /// <summary>
    /// Keeps the passed root so OnDestroy can hand it on later.
    /// </summary>
    public CreateRoleBgPanel(GameObject go) : base(go)
    {
        m_prefab = go;
    }

    public override void OnStart()
    {
        base.OnStart();
        // Each role picture is looked up here and then given its material through SetUITex, which
        // starts no load for a widget that was not found.
        mRole1 = GetChild<UITexture>("ChooseRole/Role1");
        mRole2 = GetChild<UITexture>("ChooseRole/Role2");
        mRole3 = GetChild<UITexture>("ChooseRole/Role3");

        SetUITex(mRole1, ResourceDefine.UITexPath + "CreateRole/pic_1");
        SetUITex(mRole2, ResourceDefine.UITexPath + "CreateRole/pic_2");
        SetUITex(mRole3, ResourceDefine.UITexPath + "CreateRole/pic_3");

        //右下角
        //! 2
        mPanLittleLeftCould = GetChild<UITexture>("ClundFlower/LeftFlower");
        //! 1
        mPanlittleRightCould = GetChild<UITexture>("ClundFlower/RightFlower");
        // ClouldEffect holds the two big clouds moved by BigCouldMoveOut and BigCouldMoveIn, and
        // OnShakeBackWnd offsets it as a whole.
        mPanCloudEffect = GetChild("ClouldEffect");
        mPanBigLeftCould = GetChild("ClouldEffect/LeftCloud");
        mPanBigRightCould = GetChild("ClouldEffect/RightCloud");
        // Both small clouds share the one material from this load. The callback checks args[0] and
        // each field again, so a missing child or a field already cleared by OnDestroy is skipped.
        // UnloadAsset runs whether or not anything was assigned.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/1pic_yun_3"),
            (args) =>
            {
                if (args[0] != null)
                {
                    if (mPanLittleLeftCould != null)
                    {
                        this.mPanLittleLeftCould.material = args[0] as Material;
                    }

                    if (mPanlittleRightCould != null)
                    {
                        this.mPanlittleRightCould.material = args[0] as Material;
                    }
                }

                ResourceManager.UnloadAsset(args);
            });
        //背景
        //! 3
        mgoBackWnd = GetChild("backWnd");
        // The background texture is found here and loaded by path; OnDestroy later reads this same
        // component's material and passes it to CacheObjects.PopCache.
        UITexture tBackWndTex = mgoBackWnd.GetComponent<UITexture>();
        if (tBackWndTex != null)
        {
            SetUITex(tBackWndTex, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/pic_dadiban"));
        }
        //! 4
        moRoundEffect = GetChild("RoundEffect");
        // Each of the four RoundEffect textures gets its own material, jingwen1 to jingwen4,
        // through the same check, assign and unload callback used above.
        mtexJinWen1 = GetChild<UITexture>("RoundEffect/panelEffect1");
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UITexPath, "CreateRole/jingwen1"),
            (args) =>
            {
                if (args[0] != null)
                {
                    if (this.mtexJinWen1 != null)
                    {
                        this.mtexJinWen1.material = args[0] as Material;
                    }
                }
                ResourceManager.UnloadAsset(args);
            });
        mtexJinWen2 = GetChild<UITexture>("RoundEffect/panelEffect2");
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UITexPath, "CreateRole/jingwen2"),
            (args) =>
            {
                if (args[0] != null)
                {
                    if (this.mtexJinWen2 != null)
                    {
                        this.mtexJinWen2.material = args[0] as Material;
                    }
                }
                ResourceManager.UnloadAsset(args);
            });
        mtexJinWen3 = GetChild<UITexture>("RoundEffect/panelEffect3");
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UITexPath, "CreateRole/jingwen3"),
            (args) =>
            {
                if (args[0] != null)
                {
                    if (this.mtexJinWen3 != null)
                    {
                        this.mtexJinWen3.material = args[0] as Material;
                    }
                }
                ResourceManager.UnloadAsset(args);
            });
        mtexJinWen4 = GetChild<UITexture>("RoundEffect/panelEffect4");
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UITexPath, "CreateRole/jingwen4"),
            (args) =>
            {
                if (args[0] != null)
                {
                    if (this.mtexJinWen4 != null)
                    {
                        this.mtexJinWen4.material = args[0] as Material;
                    }
                }
                ResourceManager.UnloadAsset(args);
            });

        // ChooseRole is the parent of the three role pictures, so its alpha and position are
        // animated as one unit.
        mPanChooseRole = GetChild("ChooseRole");
        mCenterFlower = GetChild("BigBG/CenterFlower");
        mRoleCloud[0] = GetChild<UITexture>("Clouds/Cloud1");
        mRoleCloud[1] = GetChild<UITexture>("Clouds/Cloud2");
        mRoleCloud[2] = GetChild<UITexture>("Clouds/Cloud3");
        // The same material path as the small clouds is loaded again here for the three role
        // clouds. mRoleCloud itself is checked because OnDestroy sets the array to null.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/1pic_yun_3"),
            (args) =>
            {
                if (args[0] != null && mRoleCloud != null)
                {
                    if (mRoleCloud[0] != null)
                    {
                        this.mRoleCloud[0].material = args[0] as Material;
                    }

                    if (mRoleCloud[1] != null)
                    {
                        this.mRoleCloud[1].material = args[0] as Material;
                    }

                    if (mRoleCloud[2] != null)
                    {
                        this.mRoleCloud[2].material = args[0] as Material;
                    }
                }

                ResourceManager.UnloadAsset(args);
            });

        //! 5
        mPicA = GetChild("RoleEffect/panelEffect1");
        mPicB = GetChild("RoleEffect/panelEffect2");
        mPic = GetChild("RoleEffect");
        // The RoleEffect group starts hidden; onSelectEffect shows it and RefPos hides it again.
        mPic.SetActive(false);
    }
    /// <summary>
    /// Moves the two small clouds over 2 s to (-405,185) and (485,-295), the same targets
    /// onPlayEnableChooseRole uses. Meanwhile 0.01 s alpha tweens make them invisible almost at
    /// once, so they travel unseen until OnCreateRoleShow fades them in. The RoundEffect group is
    /// set to scale 1.2 and alpha 0, matching the end state of PlayJinWenEffectOut, and the role
    /// panel is set to alpha 0.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        // 设置初始位置
        base.OnShow(args);
        //! 右下方的
        Vector3 loc = Vector3.zero;
        //! 大右下
        loc.x = -405f;
        loc.y = 185f;
        loc.z = 0;
        // Begin returns the tweener so its curve can be set afterwards; steeperCurves with
        // EaseInOut gives a slow start and a slow end.
        TweenPosition tp = TweenPosition.Begin(this.mPanLittleLeftCould.gameObject, 2f, loc);
        tp.steeperCurves = true;
        tp.method = UITweener.Method.EaseInOut;
        //! 小右下
        loc.x = 485f;
        loc.y = -295f;
        loc.z = 0;
        TweenPosition tp2 = TweenPosition.Begin(this.mPanlittleRightCould.gameObject, 2f, loc);
        tp2.steeperCurves = true;
        tp2.method = UITweener.Method.EaseInOut;
        //! 大右下
        TweenAlpha ta = TweenAlpha.Begin(this.mPanLittleLeftCould.gameObject, 0.01f, 0f);
        ta.steeperCurves = true;
        ta.method = UITweener.Method.EaseInOut;
        ////! 小右下
        TweenAlpha ta2 = TweenAlpha.Begin(this.mPanlittleRightCould.gameObject, 0.01f, 0f);
        ta2.steeperCurves = true;
        ta2.method = UITweener.Method.EaseInOut;
        ////! 金边
        loc.x = 1.2f;
        loc.y = 1.2f;
        loc.z = 1.2f;
        // loc is reused as a uniform scale of (1.2,1.2,1.2); z is set too so the whole object
        // scales evenly.
        TweenScale.Begin(this.moRoundEffect, 0.01f, loc);
        TweenAlpha.Begin(this.moRoundEffect, 0.01f, 0f);
        ////! 选择main
        TweenAlpha ta3 = TweenAlpha.Begin(this.mPanChooseRole, 0.01f, 0f);
        ta3.steeperCurves = true;
        ta3.method = UITweener.Method.EaseInOut;
    }

    /// <summary>
    /// Clears the role textures' mainTexture, passes the background material to
    /// CacheObjects.PopCache and nulls each widget field and the mRoleCloud array. It then hands
    /// the root to DelegateProxy.GameDestory. Methods that index mRoleCloud must not be called
    /// afterwards, since the array is then null.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        if (mRole1.mainTexture != null)
        {
            mRole1.mainTexture = null;
        }
        mRole1 = null;
        if (mRole2.mainTexture != null)
        {
            mRole2.mainTexture = null;
        }
        mRole2 = null;
        if (mRole3.mainTexture != null)
        {
            mRole3.mainTexture = null;
        }
        mRole3 = null;
        mPanLittleLeftCould = null;
        mPanlittleRightCould = null;
        if (mgoBackWnd != null)
        {
            UITexture tBackWndTex = mgoBackWnd.GetComponent<UITexture>();
            if (tBackWndTex != null)
            {
                // The material is read at destroy time, so it is whatever the SetUITex callback
                // assigned, if that callback has already run.
                CacheObjects.PopCache(tBackWndTex.material);
            }
        }
        mgoBackWnd = null;
        mPanChooseRole = null;
        moRoundEffect = null;
        this.mtexJinWen1 = null;
        this.mtexJinWen2 = null;
        this.mtexJinWen3 = null;
        this.mtexJinWen4 = null;
        this.mCenterFlower = null;
        // Each slot is cleared before the array reference itself is dropped.
        for (int i = 0; i < 3; i++)
        {
            this.mRoleCloud[i] = null;
        }
        this.mRoleCloud = null;

        mPicA = null;
        mPicB = null;
        mPic = null;

        mPanCloudEffect = null;
        mPanBigLeftCould = null;
        mPanBigRightCould = null;

        DelegateProxy.GameDestory(this.m_prefab);
    }

    /// <summary>
    /// Loads the material at path and assigns it to tex when loading finishes. A null tex starts no
    /// load. Inside the callback tex is tested again, and Unity's overloaded equality treats a
    /// destroyed widget as null, so a panel torn down before the load completes is skipped. The
    /// loaded args are unloaded in every case.
    /// </summary>
    void SetUITex(UITexture tex, string path)
    {
        if (tex != null)
        {
            ResourceManager.LoadAsset(path, (args) =>
            {
                if (args[0] != null && tex != null)
                {
                    tex.material = args[0] as Material;
                }

                ResourceManager.UnloadAsset(args);
            });
        }
    }

    /// <summary>
    /// Reveals what OnShow hid: both small clouds fade to alpha 1 over 2.5 s and the role panel
    /// over 3 s, each guarded against a null field.
    /// </summary>
    public void OnCreateRoleShow()
    {
        //左下
        if (mPanLittleLeftCould != null)
        {
            TweenAlpha ta = TweenAlpha.Begin(this.mPanLittleLeftCould.gameObject, 2.5f, 1);
            ta.steeperCurves = true;
            ta.method = UITweener.Method.EaseInOut;
        }

        if (mPanlittleRightCould != null)
        {
            TweenAlpha ta2 = TweenAlpha.Begin(this.mPanlittleRightCould.gameObject, 2.5f, 1f);
            ta2.steeperCurves = true;
            ta2.method = UITweener.Method.EaseInOut;
        }

        if (mPanChooseRole != null)
        {
            TweenAlpha ta3 = TweenAlpha.Begin(this.mPanChooseRole, 3, 1);
            ta3.steeperCurves = true;
            ta3.method = UITweener.Method.EaseInOut;
        }
    }

    /// <summary>
    /// 创角过渡动画
    /// </summary>
    public void OnSetCreatRoleInfo()
    {
        //右下
        Vector3 loc = Vector3.zero;
        //大右下
        if (mPanLittleLeftCould != null)
        {
            // The small clouds move outward from their OnShow positions, the left one to
            // (-562,285) and the right one to (616,-326), and fade to 0, all over 1.5 s. loc is
            // reused for both targets, with all three components set each time.
            // onPlayEnableChooseRole reverses this.
            loc.x = -562f;
            loc.y = 285f;
            loc.z = 0f;
            TweenPosition tp = TweenPosition.Begin(this.mPanLittleLeftCould.gameObject, 1.5f, loc);
            tp.steeperCurves = true;
            tp.method = UITweener.Method.EaseInOut;
        }
      //  小右下
        if (mPanlittleRightCould != null)
        {
            loc.x = 616f;
            loc.y = -326f;
            loc.z = 0f;
            TweenPosition tp2 = TweenPosition.Begin(this.mPanlittleRightCould.gameObject, 1.5f, loc);
            tp2.steeperCurves = true;
            tp2.method = UITweener.Method.EaseInOut;
        }
        //大右下
        if (mPanLittleLeftCould != null)
        {
            TweenAlpha ta = TweenAlpha.Begin(this.mPanLittleLeftCould.gameObject, 1.5f, 0);
            ta.steeperCurves = true;
            ta.method = UITweener.Method.EaseInOut;
        }
        //小右下
        if (mPanlittleRightCould != null)
        {
            TweenAlpha ta2 = TweenAlpha.Begin(this.mPanlittleRightCould.gameObject, 1.5f, 0);
            ta2.steeperCurves = true;
            ta2.method = UITweener.Method.EaseInOut;
        }
    }

    /// <summary>
    /// Reverses OnSetCreatRoleInfo over 2 s: the small clouds return to (-405,185) and (485,-295)
    /// and fade back to alpha 1. The role panel is then activated and faded to alpha 1.
    /// </summary>
    public void onPlayEnableChooseRole()
    {
        //右下
        Vector3 loc = Vector3.zero;
        //大右下
        if (mPanLittleLeftCould != null)
        {

            loc.x = -405f;
            loc.y = 185f;
            loc.z = 0f;
            TweenPosition tp = TweenPosition.Begin(this.mPanLittleLeftCould.gameObject, 2, loc);
            tp.steeperCurves = true;
            tp.method = UITweener.Method.EaseInOut;
        }
        //小右下
        if (mPanlittleRightCould != null)
        {
            loc.x = 485f;
            loc.y = -295f;
            loc.z = 0f;
            TweenPosition tp2 = TweenPosition.Begin(this.mPanlittleRightCould.gameObject, 2, loc);
            tp2.steeperCurves = true;
            tp2.method = UITweener.Method.EaseInOut;
        }
        //大右下
        if (mPanLittleLeftCould != null)
        {
            TweenAlpha ta = TweenAlpha.Begin(this.mPanLittleLeftCould.gameObject, 2, 1f);
            ta.steeperCurves = true;
            ta.method = UITweener.Method.EaseInOut;
        }
        //小右下
        if (mPanlittleRightCould != null)
        {
            TweenAlpha ta2 = TweenAlpha.Begin(this.mPanlittleRightCould.gameObject, 2, 1f);
            ta2.steeperCurves = true;
            ta2.method = UITweener.Method.EaseInOut;
        }
        //!角色选择
        if (mPanChooseRole != null)
        {
            mPanChooseRole.SetActive(true);
        }

        if (mPanChooseRole != null)
        {
            TweenAlpha.Begin(this.mPanChooseRole, 2, 1f);
        }

    }
    /// <summary>
    /// 摇摄像头
    /// </summary>
    public void OnShakeBackWnd(int miShakeCount, Vector3 vTemp)
    {
        // The caller counts down from 20 to 0. The call at 20 records the rest positions, so a
        // shake that does not start at 20 offsets from whatever the fields last held.
        if (miShakeCount == 20)
        {
            mVCenterPos2 = mPanCloudEffect.transform.localPosition;
            mVCenterPos3 = mPanChooseRole.transform.localPosition;
            mVCenterPos1 = mgoBackWnd.transform.localPosition;
        }

        // Each call that passes this check places the three objects at rest position plus vTemp,
        // not at current position plus vTemp, so offsets never accumulate. For a rest of (10,0,0)
        // and vTemp (3,-2,0) the object goes to (13,-2,0).
        if (mPanCloudEffect == null || mgoBackWnd == null || mPanChooseRole == null)
            return;
        //背景和云
        mgoBackWnd.transform.localPosition = mVCenterPos1 + vTemp;

        //三个角色云
        mPanChooseRole.transform.localPosition = mVCenterPos3 + vTemp;

        //大云朵
        mPanCloudEffect.transform.localPosition = mVCenterPos2 + vTemp;

        // At 0 the objects snap back to the recorded rest positions, undoing the offset applied
        // just above.
        if (miShakeCount == 0)
        {
            mgoBackWnd.transform.localPosition = mVCenterPos1;
            mPanChooseRole.transform.localPosition = mVCenterPos3;
            mPanCloudEffect.transform.localPosition = mVCenterPos2;
        }

    }
    /// <summary>
    /// 金闻
    /// </summary>
    public void PlayJinWenEffectOut()
    {
        // The RoundEffect group grows to 1.2 and fades out over 1.2 s, and the center flower fades
        // over 2.5 s. The three role clouds fade out over 2.5 s while drifting to (-600,400),
        // (600,200) and (600,-400). PlayJinWenEffectIn brings all of them back.
        Vector3 loc = Vector3.zero;
        if (this.moRoundEffect != null)
        {
            loc.x = 1.2f;
            loc.y = 1.2f;
            loc.z = 1.2f;
            TweenScale.Begin(this.moRoundEffect, 1.2f, loc);
        }
        if (this.moRoundEffect != null)
        {
            TweenAlpha.Begin(this.moRoundEffect, 1.2f, 0f);
        }
        // Requires OnStart to have set mCenterFlower and all three mRoleCloud entries, as they are
        // used here without checks.
        TweenAlpha ta11 = TweenAlpha.Begin(this.mCenterFlower, 2.5f, 0.0f);
        ta11.steeperCurves = true;
        ta11.method = UITweener.Method.EaseInOut;
        TweenAlpha ta2 = TweenAlpha.Begin(mRoleCloud[0].gameObject, 2.5f, 0);
        ta2.steeperCurves = true;
        ta2.method = UITweener.Method.EaseInOut;
        loc.x = -600;
        loc.y = 400f;
        loc.z = 0;
        TweenPosition tp1 = TweenPosition.Begin(this.mRoleCloud[0].gameObject, 2.5f, loc);
        tp1.steeperCurves = true;
        tp1.method = UITweener.Method.EaseInOut;

        ta2 = TweenAlpha.Begin(mRoleCloud[1].gameObject, 2.5f, 0);
        ta2.steeperCurves = true;
        ta2.method = UITweener.Method.EaseInOut;
        loc.x = 600f;
        loc.y = 200f;
        loc.z = 0;
        TweenPosition tp12 = TweenPosition.Begin(this.mRoleCloud[1].gameObject, 2.5f, loc);
        tp12.steeperCurves = true;
        tp12.method = UITweener.Method.EaseInOut;


        ta2 = TweenAlpha.Begin(mRoleCloud[2].gameObject, 2.5f, 0);
        ta2.steeperCurves = true;
        ta2.method = UITweener.Method.EaseInOut;
        loc.x = 600f;
        loc.y = -400f;
        loc.z = 0;
        TweenPosition tp13 = TweenPosition.Begin(this.mRoleCloud[2].gameObject, 2.5f, loc);
        tp13.steeperCurves = true;
        tp13.method = UITweener.Method.EaseInOut;
    }


    /// <summary>
    /// Undoes PlayJinWenEffectOut. Over 1.2 s the ring returns to scale 1 and alpha 1 and the
    /// flower to alpha 1. Over 2.5 s the clouds fade in and move to (-435,135), (435,180) and
    /// (480,-190), so each cloud slides inward as it reappears.
    /// </summary>
    public void PlayJinWenEffectIn()
    {
        Vector3 loc2 = Vector3.zero;
        if (this.moRoundEffect != null)
        {
            loc2.x = 1f;
            loc2.y = 1f;
            loc2.z = 1f;
            TweenScale.Begin(this.moRoundEffect, 1.2f, loc2);
        }
        if (this.moRoundEffect != null)
        {
            TweenAlpha.Begin(this.moRoundEffect, 1.2f, 1f);
        }

        if (this.mCenterFlower != null)
        {
            TweenAlpha.Begin(this.mCenterFlower, 1.2f, 1f);
        }

        TweenAlpha ta = TweenAlpha.Begin(mRoleCloud[0].gameObject, 2.5f, 1f);
        ta.steeperCurves = true;
        ta.method = UITweener.Method.EaseInOut;
        Vector3 loc = Vector3.zero;
        loc.x = -435f;
        loc.y = 135f;
        loc.z = 0;
        TweenPosition tp = TweenPosition.Begin(this.mRoleCloud[0].gameObject, 2.5f, loc);
        tp.steeperCurves = true;
        tp.method = UITweener.Method.EaseInOut;

        ta = TweenAlpha.Begin(mRoleCloud[1].gameObject, 2.5f, 1f);
        ta.steeperCurves = true;
        ta.method = UITweener.Method.EaseInOut;
        loc.x = 435f;
        loc.y = 180f;
        loc.z = 0;
        TweenPosition tp12 = TweenPosition.Begin(this.mRoleCloud[1].gameObject, 2.5f, loc);
        tp12.steeperCurves = true;
        tp12.method = UITweener.Method.EaseInOut;

        ta = TweenAlpha.Begin(mRoleCloud[2].gameObject, 2.5f, 1f);
        ta.steeperCurves = true;
        ta.method = UITweener.Method.EaseInOut;
        loc.x = 480f;
        loc.y = -190f;
        loc.z = 0;
        TweenPosition tp13 = TweenPosition.Begin(this.mRoleCloud[2].gameObject, 2.5f, loc);
        tp13.steeperCurves = true;
        tp13.method = UITweener.Method.EaseInOut;
    }

    /// <summary>
    /// Fades the role panel to alpha 0 over 1.5 s; OnCreateRoleShow or onPlayEnableChooseRole fade
    /// it back in.
    /// </summary>
    public void PlayCloudEffectOn()
    {
        if (this.mPanChooseRole != null)
        {
            TweenAlpha tal = TweenAlpha.Begin(this.mPanChooseRole, 1.5f, 0);
            tal.steeperCurves = true;
            tal.method = UITweener.Method.EaseInOut;
        }
    }

    /// <summary>
    /// 创角动作动态效果
    /// </summary>
    public void OnCreateRoleActionMove()
    {
        // The center flower fades to 0.8 rather than to full opacity, over 2.5 s; PlayForward runs
        // the tween toward that target.
        if (this.mCenterFlower != null)
        {
            TweenAlpha ta = TweenAlpha.Begin(this.mCenterFlower, 2.5f, 0.8f);
            ta.steeperCurves = true;
            ta.method = UITweener.Method.EaseInOut;
            ta.PlayForward();
        }
    }

    /// <summary>
    /// Starts the picture burst that onPlayPicEffect continues for mPicA. Both pictures are reset
    /// to scale 1 first, so repeated calls start from the same size.
    /// </summary>
    public void PlayRolePicErffect()
    {
        if (this.mPicA != null)
        {
            // mPicA goes to alpha 0 in 0.001 s, then scales to about 5.9 over 0.7 s while fading
            // to 0.6 over 0.45 s, so it is fully visible before it stops growing.
            Vector3 loc = Vector3.one;
            mPicA.transform.localScale = loc;
            TweenAlpha.Begin(this.mPicA, 0.001f, 0f);
            loc.x = 5.92f;
            loc.y = 5.95f;
            loc.z = 5.95f;
            TweenScale.Begin(this.mPicA, 0.7f, loc);
            TweenAlpha.Begin(this.mPicA, 0.45f, 0.6f);
        }
        if (this.mPicB != null)
        {
            // mPicB starts at alpha 0.5 and scales to 24 with EaseOut over 1.5 s while fading to
            // 0. It expands fast at first and vanishes as it slows.
            Vector3 loc = Vector3.one;
            this.mPicB.transform.localScale = loc;
            TweenAlpha.Begin(this.mPicB, 0.001f, 0.5f);
            loc.x = 24f;
            loc.y = 24f;
            loc.z = 24f;
            TweenScale tpm = TweenScale.Begin(this.mPicB, 1.5f, loc);
            tpm.steeperCurves = true;
            tpm.method = UITweener.Method.EaseOut;
            TweenAlpha.Begin(this.mPicB, 1.5f, 0f);
        }
    }

    /// <summary>
    /// Grows mPicA further, to about 9.1 over 0.6 s, while fading it to 0 over 0.9 s, so it
    /// finishes enlarging before it finishes fading.
    /// </summary>
    public void onPlayPicEffect()
    {
        if (this.mPicA != null)
        {
            Vector3 loc = Vector3.zero;
            loc.x = 9.07f;
            loc.y = 9.13f;
            loc.z = 9.13f;
            TweenScale.Begin(this.mPicA, 0.6f, loc);
            TweenAlpha.Begin(this.mPicA, 0.9f, 0f);
        }
    }

    /// <summary>
    /// Shows RoleEffect and places it by job: 1 at (-290,120), 2 at (265,120), 3 at (-5,-165). Any
    /// other value still shows it but leaves its position where it was, for example where the last
    /// valid job put it.
    /// </summary>
    public void onSelectEffect(int miSelectJob)
    {
        if (this.mPic != null)
        {
            mPic.SetActive(true);
        }

        if (this.mPic != null)
        {
            if (miSelectJob == 1)
            {
                Vector3 loc1 = Vector3.zero;
                loc1.x = -290f;
                loc1.y = 120f;
                loc1.z = 0f;
                this.mPic.transform.localPosition = loc1;
            }
            else if (miSelectJob == 2)
            {
                Vector3 loc1 = Vector3.zero;
                loc1.x = 265f;
                loc1.y = 120f;
                loc1.z = 0f;
                this.mPic.transform.localPosition = loc1;
            }
            else if (miSelectJob == 3)
            {
                Vector3 loc1 = Vector3.zero;
                loc1.x = -5f;
                loc1.y = -165f;
                loc1.z = 0f;
                this.mPic.transform.localPosition = loc1;
            }
        }
    }

    /// <summary>
    /// Hides RoleEffect again; the position set by onSelectEffect stays for the next time it is
    /// shown.
    /// </summary>
    public void RefPos()
    {
        if (this.mPic != null)
        {
            mPic.SetActive(false);
        }
    }

    /// <summary>
    /// The big clouds slide apart over 2 s, the left one to (-920,-65) and the right one to
    /// (895,-65), while fading to alpha 1. They end visible here and hidden after BigCouldMoveIn.
    /// </summary>
    public void BigCouldMoveOut()
    {
        Vector3 loc = Vector3.zero;
        if (mPanBigLeftCould != null)
        {
            loc.x = -920f;
            loc.y = -65f;
            loc.z = 0;
            TweenPosition tp = TweenPosition.Begin(this.mPanBigLeftCould, 2, loc);
            tp.steeperCurves = true;
            tp.method = UITweener.Method.EaseInOut;
        }

        if (this.mPanBigRightCould != null)
        {
            loc.x = 895f;
            loc.y = -65;
            loc.z = 0;
            TweenPosition tp2 = TweenPosition.Begin(this.mPanBigRightCould, 2, loc);
            tp2.steeperCurves = true;
            tp2.method = UITweener.Method.EaseInOut;
        }

        if (this.mPanBigLeftCould != null)
        {
            TweenAlpha ta = TweenAlpha.Begin(this.mPanBigLeftCould, 2, 1f);
            ta.steeperCurves = true;
            ta.method = UITweener.Method.EaseInOut;
        }

        if (this.mPanBigRightCould != null)
        {
            TweenAlpha ta2 = TweenAlpha.Begin(this.mPanBigRightCould, 2, 1f);
            ta2.steeperCurves = true;
            ta2.method = UITweener.Method.EaseInOut;
        }

    }

    /// <summary>
    /// Counterpart of BigCouldMoveOut with the same 2 s timing: the clouds return to (-324,-65) and
    /// (384,-65) and fade to 0. y is -65 in both methods, so the clouds travel only horizontally.
    /// </summary>
    public void BigCouldMoveIn()
    {
        Vector3 loc = Vector3.zero;
        if (mPanBigLeftCould != null)
        {
            loc.x = -324f;
            loc.y = -65f;
            loc.z = 0;
            TweenPosition tp = TweenPosition.Begin(this.mPanBigLeftCould, 2, loc);
            tp.steeperCurves = true;
            tp.method = UITweener.Method.EaseInOut;
        }

        if (this.mPanBigRightCould != null)
        {
            loc.x = 384f;
            loc.y = -65;
            loc.z = 0;
            TweenPosition tp2 = TweenPosition.Begin(this.mPanBigRightCould, 2, loc);
            tp2.steeperCurves = true;
            tp2.method = UITweener.Method.EaseInOut;
        }

        if (this.mPanBigLeftCould != null)
        {
            TweenAlpha ta = TweenAlpha.Begin(this.mPanBigLeftCould, 2, 0f);
            ta.steeperCurves = true;
            ta.method = UITweener.Method.EaseInOut;
        }

        if (this.mPanBigRightCould != null)
        {
            TweenAlpha ta2 = TweenAlpha.Begin(this.mPanBigRightCould, 2, 0f);
            ta2.steeperCurves = true;
            ta2.method = UITweener.Method.EaseInOut;
        }

    }

}
