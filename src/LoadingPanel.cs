//-----------------------------------------------------------------
//
//   系统加载界面
//		
//
//-----------------------------------------------------------------

using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadingPanel : IView
{
    public const string Name = "LoadingPanel";
    const float defualtMin = -488;
    const int width = -873;
    const float miThumbWidth = 886f;

    #region 界面资源

    private string mstrUpFlower;
    private string mstrBottomFlower;

    //背景预设
    private string defaultBack;
    //背景特效
    private string defaultEffect;
    //默认缩放
    private int defaultScale;
    //默认位置
    private Vector3 defaultPostion;

    #region 其他

    /// <summary>
    /// Pairs an audio source with the volume to put back when the panel hides.
    /// </summary>
    struct AudioSourceInfo
    {
        public AudioSource audio;
        public float Volume;
    }
    //默认背景
    private UITexture m_back;
    //上面图片
    private UITexture m_upFlower;
    //下面的图片
    private UITexture m_BottomFlower;
    /// <summary>
    /// Effect settings for the current scene, or null when the defaults apply. OnTextureLoaded and
    /// OnModelLoaded read it to choose which loaded resources and placement to use.
    /// </summary>
    private LoadingConfig.EffectUnit effectUnit;

    private GameObject mobjCrossFightPanel;
    private List<UISprite> msprBlueTeamIconList = new List<UISprite>();
    private List<UISprite> msprRedTeamIconList = new List<UISprite>();
    private List<UILabel> mlblBlueTeamMemberNameList = new List<UILabel>();
    private List<UILabel> mlblRedTeamMemberNameList = new List<UILabel>();
    private List<GameObject> mobjBlueList = new List<GameObject>();
    private List<GameObject> mobjRedList = new List<GameObject>();
    private UILabel mlblBlueTeamName;
    private UILabel mlblRedTeamName;
    private GameObject mobjEffectParent;
    private UITexture mtexBlueBorder;
    private UITexture mtexBlueBadge;

    private UITexture mtexRedBorder;
    private UITexture mtexRedBadge;
    //是否自动关闭
    private bool m_autoClose;

    private UILabel mContent;


    private UILabel mlblRate;

    private List<AudioSourceInfo> mAudioSourceList;
    #endregion

    #endregion
    public LoadingPanel()
        : base(Name)
    {
        isEffect = false;
        isSound = false;
        isDefault = true;
        defaultBack = ResourceDefine.UITexPath + "BackGrounds/loadingbeijing3";
        defaultEffect = ResourceDefine.UIEffectPath + "ui_loding_1";


        // The default effect sits at (15, -47, 0) with uniform scale 320 when the scene has no
        // effect configuration.
        Vector3 effectPosition = Vector3.zero;
        effectPosition.x = 15;
        effectPosition.y = -47;
        defaultPostion = effectPosition;

        defaultScale = 320;
        mstrUpFlower = ResourceDefine.UITexPath + "BackGrounds/shuimobianshang";
        mstrBottomFlower = ResourceDefine.UITexPath + "BackGrounds/shuimobianxia";
    }

    public override void OnTextureLoaded(VarStore store)
    {
        // The store carries the requested path first and the loaded material second. Both are read
        // before Collect releases the store.
        string path = store[0] as string;
        Material mat = store[1] as Material;

        store.Collect();
        if (mat == null || string.IsNullOrEmpty(path))
        {
            return;
        }
        #region 设置图片纹理
        // The flower branches below are checked on their own, after this one.
        if (m_back != null)
        {
            // In a cross-server fight scene with team data, the background gets the fixed result
            // texture through SetMainTexture instead of the loaded material, whatever path
            // arrived.
            if (CrossServerFightManager.IsCheckCrossFightScene() && CrossServerFightManager.CrossServerFightTeamInfo != null)
            {
                if (CrossServerFightManager.CrossServerFightTeamInfo.GetCount() > 0)
                {
                    UtilTools.SetMainTexture(m_back, ResourceDefine.UITexPath + "BackGrounds/cross_server_fight_jiesuan");
                }
            }
            else
            {
                // Otherwise the material is used only when its path matches the background
                // OnCreate requested. A load for another background or for a flower leaves m_back
                // unchanged.
                if (effectUnit == null)
                {
                    if (path.Equals(defaultBack))
                    {
                        m_back.material = mat;
                    }
                }
                else if (path.Equals(ResourceDefine.UITexPath + "BackGrounds/" + effectUnit.texture))
                {
                    m_back.material = mat;
                }
            }
        }
        // Flower materials are matched by exact path, so each flower takes only its own texture.
        if (m_upFlower != null && path.Equals(mstrUpFlower))
        {
            m_upFlower.material = mat;

        }
        else if (m_BottomFlower != null && path.Equals(mstrBottomFlower))
        {
            m_BottomFlower.material = mat;
        }
        #endregion

    }

    /// <summary>
    /// 设置
    /// </summary>
    public void SetTextureWH(UITexture texture, Texture2D t2d)
    {
        if (texture == null || t2d == null)
        {
            return;
        }
        // Sizes the texture to a 2:1 shape that covers the screen. Example: a 2400x1000 screen
        // (ratio 2.4) gives width 2400 and height 1200. A 1920x1080 screen (ratio about 1.78)
        // gives height 1080 and width 2160. Either way the texture overflows one axis instead of
        // leaving bars.
        float rateTo = 2f;
        float screenWidth = GUIManager.ScreenWidth;
        float screenHeight = GUIManager.ScreenHeight;

        float screenRate = screenWidth / screenHeight;

        if (screenRate > rateTo)
        {
            texture.width = (int)screenWidth;


            texture.height = (int)(screenWidth / rateTo);

        }
        else
        {
            texture.height = (int)screenHeight;
            texture.width = (int)(texture.height * rateTo);
        }
    }


    public override void OnCreate(object arge)
    {
         int mapid = -1;
        if (GameSceneManager.sceneID >= 1024)//百级宗门试炼场是一个特殊的副本区，需要区分一下
        {
            GameSceneManager.mScene.QueryPropInt("ProtoSceneID", ref mapid);
        }
        else
        {
            mapid = GameSceneManager.sceneID;
        }

        // The background and effect paths requested here are the same strings OnTextureLoaded
        // compares against, so both places must build them the same way. The two flower textures
        // are requested in every case.
        effectUnit = LoadingConfig.GetEffectConfig(mapid);
        if (effectUnit == null)
        {
            SetTexture(this.defaultBack);
            SetModel(this.defaultEffect);
        }
        else
        {
            SetTexture(ResourceDefine.UITexPath + "BackGrounds/" + effectUnit.texture);
            SetModel(ResourceDefine.UIEffectPath + effectUnit.effect);
        }
        SetTexture(mstrUpFlower);
        SetTexture(mstrBottomFlower);
    }

    public override void OnModelLoaded(VarStore store)
    {
        // Index 1 holds the loaded prefab. The instance is parented to the background, so m_back
        // must have been found in OnStart before this callback arrives.
        GameObject prefab = store[1] as GameObject;
        if (prefab != null)
        {
            GameObject obj = GameObject.Instantiate(prefab) as GameObject;
            obj.transform.parent = m_back.transform;
            if (effectUnit == null)
            {
                obj.transform.localPosition = defaultPostion;
                obj.transform.localRotation = Quaternion.identity;
                // Scale is uniform: the default 320 gives localScale (320, 320, 320).
                obj.transform.localScale = Vector3.one * defaultScale;
            }
            else
            {
                obj.transform.localPosition = effectUnit.position;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one * effectUnit.scale;
            }
            UtilTools.SetLayer(obj, LayerMask.NameToLayer("UIPrompt"));

            // A newly added AdaptiveRenderQueue is left to set itself up; one already on the
            // prefab is asked to refresh its renderer.
            AdaptiveRenderQueue comp = obj.GetComponent<AdaptiveRenderQueue>();
            if (comp == null)
            {
                comp = obj.AddComponent<AdaptiveRenderQueue>();
            }
            else
            {
                comp.RefreshRenderer();
            }
        }
    }

    public override void OnStart()
    {
        isHideMainView = true;
        isPop = true;
        uiFlag = 6;
        m_back = this.GetChild<UITexture>("back");
        mContent = this.GetChild<UILabel>("LabelPanel/Progress/content");
        m_upFlower = this.GetChild<UITexture>("UpFlower");
        m_BottomFlower = this.GetChild<UITexture>("BottomFlower");
        mlblRate = this.GetChild<UILabel>("LabelPanel/rate");

        mobjCrossFightPanel = this.GetChild("CrossServerFightTeamInfo");
        mlblBlueTeamName = this.GetChild<UILabel>("CrossServerFightTeamInfo/Blue/lblTeamName");
        mlblRedTeamName = this.GetChild<UILabel>("CrossServerFightTeamInfo/Red/lblTeamName");
        mobjEffectParent = this.GetChild("CrossServerFightTeamInfo/EffectPar");
        mtexBlueBorder = this.GetChild<UITexture>("CrossServerFightTeamInfo/Blue/Border");
        mtexBlueBadge = this.GetChild<UITexture>("CrossServerFightTeamInfo/Blue/Border/Badge");
        mtexRedBorder = this.GetChild<UITexture>("CrossServerFightTeamInfo/Red/Border");
        mtexRedBadge = this.GetChild<UITexture>("CrossServerFightTeamInfo/Red/Border/Badge");

        // Each team has three member slots, all hidden here. CrossServerFightLogic turns on only
        // as many as the packet lists.
        for (int i = 0; i < 3; i++)
        {
            GameObject obj = this.GetChild(UtilTools.StringBuilder("CrossServerFightTeamInfo/Blue/Member/", i + 1));
            obj.SetActive(false);
            mobjBlueList.Add(obj);
            obj = this.GetChild(UtilTools.StringBuilder("CrossServerFightTeamInfo/Red/Member/", i + 1));
            obj.SetActive(false);
            mobjRedList.Add(obj);

            UISprite spr = this.GetChild<UISprite>(UtilTools.StringBuilder("CrossServerFightTeamInfo/Blue/Member/", i + 1, "/spr"));
            msprBlueTeamIconList.Add(spr);
            UILabel lbl = this.GetChild<UILabel>(UtilTools.StringBuilder("CrossServerFightTeamInfo/Blue/Member/", i + 1, "/lblName"));
            mlblBlueTeamMemberNameList.Add(lbl);

            spr = this.GetChild<UISprite>(UtilTools.StringBuilder("CrossServerFightTeamInfo/Red/Member/", i + 1, "/spr"));
            msprRedTeamIconList.Add(spr);
            lbl = this.GetChild<UILabel>(UtilTools.StringBuilder("CrossServerFightTeamInfo/Red/Member/", i + 1, "/lblName"));
            mlblRedTeamMemberNameList.Add(lbl);
        }

        mobjCrossFightPanel.SetActive(false);
    }

    public void AddAudioSource(AudioSource audio, float volume)
    {
        // mAudioSourceList is created in OnShow, so this works only after the panel has been
        // shown. The stored volume is written back in OnHide.
        AudioSourceInfo info;
        info.audio = audio;
        info.Volume = volume;
        mAudioSourceList.Add(info);
    }



    public override void OnShow()
    {
        base.OnShow();
        // Random.Range with ints excludes 83, giving tips 1 to 82. The key is padded to three
        // digits, so 5 gives loadingtips_005 and 42 gives loadingtips_042, each appended after the
        // loadingtips_000 text.
        int contentRand = UnityEngine.Random.Range(1, 83);
        if (contentRand < 10)
        {
            mContent.text = TextManager.GetUIString("loadingtips_000") + TextManager.GetUIString("loadingtips_00" + contentRand);
        }
        else
        {
            mContent.text = TextManager.GetUIString("loadingtips_000") + TextManager.GetUIString("loadingtips_0" + contentRand);
        }

        // A new list on each show drops sources registered during an earlier showing.
        mAudioSourceList = new List<AudioSourceInfo>();

        // Any timer already under the panel name is destroyed first, so repeated shows keep a
        // single progress timer.
        if (TimerManager.IsHaveTimer(LoadingPanel.Name))
        {

            TimerManager.DestroyTimer(LoadingPanel.Name);
        }
        TimerManager.AddTimerRepeat(LoadingPanel.Name, 0f, this.OnLoadingBar);
        CrossServerFightLogic();
    }

    private void CrossServerFightLogic()
    {
        if (CrossServerFightManager.IsCheckCrossFightScene() == false)
        {
            return;
        }
        if (CrossServerFightManager.CrossServerFightTeamInfo == null)
        {
            return;
        }
        if (CrossServerFightManager.CrossServerFightTeamInfo.GetCount() == 0)
        {
            return;
        }
        mobjCrossFightPanel.SetActive(true);
        ShowEffect();

        SysUtils.VarList packet = CrossServerFightManager.CrossServerFightTeamInfo;
        int index = 3;//跳过自己服务器ID，自己队伍状态，从队伍名字开始

        // Each team block reads, in order: team name, a comma-separated badge and border icon
        // pair, server ID, member count, then name, gender and job for each member. The red block
        // follows the blue one, so every read must keep this order.
        string teamName = packet.GetWideStr(index++);
        string IconStr = packet.GetString(index++);
        string[] icons = IconStr.Split(',');

        // Split never returns null. The icons are applied only when exactly two names are present;
        // otherwise the previous textures stay.
        if (icons != null && icons.Length == 2)
        {
            UtilTools.SetMainTexture(mtexBlueBadge, ResourceDefine.IconCrossServerFightTeamPath + icons[0]);
            UtilTools.SetMainTexture(mtexBlueBorder, ResourceDefine.IconCrossServerFightTeamPath + icons[1]);
        }
        int serverID = packet.GetInt(index++);
        string serverName = ServerStateManager.GetHeadServerNameByID(serverID.ToString());
        mlblBlueTeamName.text = UtilTools.StringBuilder(teamName, "(", serverName, ")");
        int memberCount = packet.GetInt(index++);
        // The slot lists hold three entries each, so a member count above three would index past
        // them.
        for (int i = 0; i < memberCount; i++)
        {
            mobjBlueList[i].SetActive(true);
            string roleName = packet.GetWideStr(index++);
            int gender = packet.GetInt(index++);
            int job = packet.GetInt(index++);
            mlblBlueTeamMemberNameList[i].text = roleName;
            bMySelf(roleName, mlblBlueTeamMemberNameList[i], serverID);
            // Gender 1 picks the odd icon and any other value the even one: job 3 gives
            // touxiang_job5 or touxiang_job6.
            if (gender == 1)
            {
                msprBlueTeamIconList[i].spriteName = UtilTools.StringBuilder("touxiang_job", (job * 2 - 1));
            }
            else
            {
                msprBlueTeamIconList[i].spriteName = UtilTools.StringBuilder("touxiang_job", job * 2);
            }
        }

        teamName = packet.GetWideStr(index++);
        IconStr = packet.GetString(index++);
        icons = IconStr.Split(',');

        if (icons != null && icons.Length == 2)
        {
            UtilTools.SetMainTexture(mtexRedBadge, ResourceDefine.IconCrossServerFightTeamPath + icons[0]);
            UtilTools.SetMainTexture(mtexRedBorder, ResourceDefine.IconCrossServerFightTeamPath + icons[1]);
        }

        serverID = packet.GetInt(index++);
        serverName = ServerStateManager.GetHeadServerNameByID(serverID.ToString());
        mlblRedTeamName.text = UtilTools.StringBuilder(teamName, "(", serverName, ")");
        memberCount = packet.GetInt(index++);
        for (int i = 0; i < memberCount; i++)
        {
            mobjRedList[i].SetActive(true);
            string roleName = packet.GetWideStr(index++);
            int gender = packet.GetInt(index++);
            int job = packet.GetInt(index++);
            mlblRedTeamMemberNameList[i].text = roleName;
            bMySelf(roleName, mlblRedTeamMemberNameList[i], serverID);
            if (gender == 1)
            {
                msprRedTeamIconList[i].spriteName = UtilTools.StringBuilder("touxiang_job", (job * 2 - 1));
            }
            else
            {
                msprRedTeamIconList[i].spriteName = UtilTools.StringBuilder("touxiang_job", job * 2);
            }

        }
    }

    private void bMySelf(string name, UILabel uILabel, int nServerID)
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }

        // Both name and server ID must match the local role, so a player with the same name on
        // another server is not highlighted.
        if (ObjectManager.mRole.Name.Equals(name) && ObjectManager.mRole.serverID == nServerID)
        {
            uILabel.color = ColorDefine.Green;
        }

    }

    private void ShowEffect()
    {
        Vector3 pos = new Vector3(400f, 364f, 0);
        UtilTools.InstantiateUIEffectLayer(mobjEffectParent.transform, "UI_vsduizhan_1", pos, new Vector3(0, 0, 0), null, LayerMask.NameToLayer("UIPrompt"), 1);
    }
    public override void OnShow(object arg)
    {
        this.OnShow();
    }

    public void SetCloseBool(bool value)
    {
        m_autoClose = value;
    }

    private void OnLoadingBar()
    {
        try
        {
            float progress = GameSceneManager.mfSceneProgress;

            if (mlblRate != null)
            {
                // Progress is truncated to a whole percent: 0.456 shows 45%.
                mlblRate.text = string.Format("{0}%", (int)(progress * 100));
                // The panel hides itself only when progress is exactly 1.0 and auto close was
                // turned on through SetCloseBool.
                if (progress == 1.0f && m_autoClose)
                {
                    Hiding();
                }
            }
        }
        catch (System.Exception e)
        {
            // Errors are logged here instead of being thrown out of the timer callback.
            LogSystem.LogError(e.ToString());
        }
    }
    public override void OnHide()
    {

        TimerManager.DestroyTimer(LoadingPanel.Name);

        // A null list means OnShow never ran, so the material caches and audio volumes are left
        // untouched.
        if (mAudioSourceList == null)
        {
            return;
        }

        if (m_back != null)
        {
            CacheObjects.PopCache(m_back.material);
        }
        if (m_upFlower != null)
        {
            CacheObjects.PopCache(m_upFlower.material);
        }
        if (m_BottomFlower != null)
        {
            CacheObjects.PopCache(m_BottomFlower.material);
        }
        for (int i = 0; i < mAudioSourceList.Count; i++)
        {
            if (mAudioSourceList[i].audio != null)
            {
                // Puts each registered source back at the volume stored with it. Sources destroyed
                // since registration are skipped.
                mAudioSourceList[i].audio.volume = mAudioSourceList[i].Volume;
            }
        }
        mAudioSourceList.Clear();
    }
    public override void OnDestroy()
    {
        m_back = null;
        m_upFlower = null;
        m_BottomFlower = null;
        mContent = null;


        if (mAudioSourceList != null)
        {
            mAudioSourceList.Clear();
            mAudioSourceList = null;
        }
        if (CrossServerFightManager.CrossServerFightTeamInfo != null)
        {
            // The shared team packet is collected and cleared, so the next loading screen does not
            // show the same cross-server teams.
            CrossServerFightManager.CrossServerFightTeamInfo.Collect();
            CrossServerFightManager.CrossServerFightTeamInfo = null;
        }
        effectUnit = null;
        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param)
    {
    }
}
