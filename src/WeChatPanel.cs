/*
 * Shows a full-screen card for the current player with the server name, role name, level, battle
 * ability drawn as digit sprites, a guild name and job-based artwork, and lets the player share or
 * close it. OnShow picks the player, subscribes to guild replies, sends the guild request and
 * fills the labels; OnHide drops the subscription. Pressing share hides the share button, captures
 * the screen and, one second later through a delay timer, registers with the share plugin and
 * posts a configured image link.
 */
using UnityEngine;

public class WeChatPanel : IView
{
    UITexture background;
    UITexture role;
    UISprite headPhoto;
    UIButton m_btnShare;
    UISprite m_btnClose;
    UILabel m_lblRoleName;
    UILabel m_lblRoleLevel;
    UILabel m_lblServerName;
    UILabel m_lblJobName;
    UILabel m_lblGuildName;
    UISprite m_attacklabel1, m_attacklabel2, m_attacklabel3;
    string imagePath;
    public ZenvaLor.Interface.IGameSceneObj mPlayer;
    /// <summary>
    /// Sets up a 1280x720 full-screen view that hides the main view while it is open.
    /// </summary>
    public WeChatPanel()
        : base("WeChatPanel")
    {
        bEarlyZ = true;
        Vector3 size = Vector3.zero;
        size.x = 1280f;
        size.y = 720f;
        maskSize = size;
        bAdaptUIZ = true;
        MODEL_Z = 700f;
        bFullScreenView = true;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        // The child paths must match the panel's prefab hierarchy. These fields stay null until
        // this runs, and SetRoleInfo and OnClick dereference them.
        m_attacklabel1 = GetChild<UISprite>("Attack/Attacklabel1");
        m_attacklabel2 = GetChild<UISprite>("Attack/Attacklabel2");
        m_attacklabel3 = GetChild<UISprite>("Attack/Attacklabel3");

        background = GetChild<UITexture>("Background");
        role = GetChild<UITexture>("Role");
        headPhoto = GetChild<UISprite>("Icon/role/Head");
        m_btnShare = GetChild<UIButton>("StuckBtn");
        m_btnClose = GetChild<UISprite>("CloseButton");

        m_lblRoleName = GetChild<UILabel>("Icon/role/roleName");
        m_lblRoleLevel = GetChild<UILabel>("Icon/role/Level");
        m_lblServerName = GetChild<UILabel>("Title/serverName");
        m_lblJobName = GetChild<UILabel>("Title/jobName");
        m_lblGuildName = GetChild<UILabel>("Title/guildName");
    }

    private void SetRoleInfo()
    {
        if (mPlayer != null)
        {
            // The saved server name is URL-escaped, so it is unescaped before display. "None" is
            // shown when no server was ever saved.
            string serverName = PlayerPrefs.GetString("LastServer", "None");
            string serverID = string.Empty;
            serverID = WWW.UnEscapeURL(serverName);
            m_lblServerName.text = serverID;    //服务器名

            string userName = string.Empty;
            mPlayer.QueryPropStringW("Name", ref userName); //角色名
            m_lblRoleName.text = userName;

            int level = 0;
            mPlayer.QueryPropInt("Level", ref level); //等级
            m_lblRoleLevel.text = level.ToString();

            int battleAbility = 0;
            mPlayer.QueryPropInt("BattleAbility", ref battleAbility); //战斗力
            // Integer division keeps only whole units of 10000, e.g. 1,234,567 becomes 123, shown
            // as sprites "1", "2", "3".
            battleAbility = battleAbility / 10000;
            if (battleAbility >= 100)
            {
                m_attacklabel1.spriteName = (battleAbility / 100).ToString();
                m_attacklabel2.spriteName = (battleAbility / 10 % 10).ToString();
                m_attacklabel3.spriteName = (battleAbility % 10).ToString();
            }
            else if (battleAbility >= 10)
            {
                // Leading digit sprites are hidden for shorter values, e.g. 56 shows "5" and "6".
                // This method does not turn them back on.
                m_attacklabel1.gameObject.SetActive(false);
                m_attacklabel2.spriteName = (battleAbility / 10).ToString();
                m_attacklabel3.spriteName = (battleAbility % 10).ToString();
            }
            else
            {
                m_attacklabel1.gameObject.SetActive(false);
                m_attacklabel2.gameObject.SetActive(false);
                // Anything below 10000 truncates to 0, which is displayed as "1".
                if (battleAbility == 0)
                {
                    m_attacklabel3.spriteName = 1.ToString();
                }
                else
                {
                    m_attacklabel3.spriteName = battleAbility.ToString();
                }
            }

            m_lblJobName.text = string.Empty;

            // The artwork comes from ObjectManager.mRole rather than mPlayer.
            if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
                SetHeadInco(ObjectManager.mRole.mDataObject);  //头像
        }
    }

    void OnGuildInfo(params object[] args)
    {
        // Expects exactly two arguments, a VarList and a boxed int, and ignores any other shape.
        if (args == null || args.Length != 2) return;
        SysUtils.VarList vInfo = args[0] as SysUtils.VarList;
        if (vInfo == null) return;
        int result = (int)args[1];
        // Slot 3 of the list holds the guild name. When it is empty, a localized fallback text is
        // shown.
        if (string.IsNullOrEmpty(vInfo.GetWideStr(3)))
        {
            m_lblGuildName.text = TextManager.GetUIString("UI_activity_warning_1");
        }
        else
        {
            m_lblGuildName.text = vInfo.GetWideStr(3);//公会名称
        }
    }

    /// <summary>
    /// Sets only the background and role textures. Their paths are built from the texture root, a
    /// folder and the model's job number, with sex added for the role image. headPhoto is not
    /// touched.
    /// </summary>
    void SetHeadInco(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        string resource = string.Empty;
        if (sceneObj.QueryPropString("Resource", ref resource))
        {
            ModelInfo modelItem = RoleConfigManager.GetModelInfo(resource);
            if (modelItem != null)
            {
                if (background != null)
                    UtilTools.SetMainTexture(background, UtilTools.StringBuilder(ResourceDefine.UITexPath, "WeChat/BackGrounds/BackGround", modelItem.iJob));
                if (role != null)
                    UtilTools.SetMainTexture(role, UtilTools.StringBuilder(ResourceDefine.UITexPath, "WeChat/Role/Role", modelItem.iJob, modelItem.iSex));
            }
        }
    }

    void ShotThumb()
    {
        // Hidden so the button does not appear in the screenshot.
        m_btnShare.gameObject.SetActive(false);
        Application.CaptureScreenshot("Screenshot.png");
        // On Android and iOS the file lands under persistentDataPath, so the path is built there.
        // On other platforms imagePath keeps its previous value.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            imagePath = Application.persistentDataPath;
        imagePath = imagePath + "/Screenshot.png";
        // Unity writes the capture at the end of the frame, so sharing waits one second on a timer
        // keyed by the view name.
        TimerManager.AddDelayTimer("WeChatPanel", 1f, GetWeChatInfo);
    }

    void GetWeChatInfo()
    {
        //初始化微信
        SnailPluginsUtils.getInstance.U3DRegisterWeChat(Config.wxAndroidId);
        // Shares the configured image URL, not the captured file.
        SnailPluginsUtils.getInstance.U3DWeChatShareWebImage(Config.WeChatShareImgUrl, 1);
        // Removes the delay timer once it has fired, if it is still registered.
        if(TimerManager.IsHaveTimer("WeChatPanel"))
        {
            TimerManager.DestroyTimer("WeChatPanel");
        }
    }

    public override void OnShow()
    {
        mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        // Subscribing before sending the request ensures the reply reaches OnGuildInfo. OnHide
        // must remove this, or each show adds another handler.
        GuildDataManager.guildInfoCallBack.AppendCalls(OnGuildInfo);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 7);
        SetRoleInfo();
    }

    public override void OnTextureLoaded(VarStore store)
    {
    }

    public override void OnCreate(object arge)
    {
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_btnShare.gameObject)
        {
            ShotThumb();
        }
        else if (sender == m_btnClose.gameObject)
        {
            // Destroys the view only if the manager still holds it.
            if (GUIManager.HasView<WeChatPanel>())
            {
                GUIManager.DestroyView<WeChatPanel>();
            }
        }
    }

    public override void OnHide()
    {
        GuildDataManager.guildInfoCallBack.RemoveCalls(OnGuildInfo);
    }

    public override void OnDestroy()
    {
        // References are cleared so the destroyed UI objects are no longer held by this view.
        role = null;
        background = null;
        headPhoto = null;
        m_btnShare = null;
        m_btnClose = null;
        m_lblRoleName = null;
        m_lblRoleLevel = null;
        m_lblServerName = null;
        m_lblJobName = null;
        m_lblGuildName = null;
        m_attacklabel1 = null;
        m_attacklabel2 = null;
        m_attacklabel3 = null;
        imagePath = string.Empty;
        mPlayer = null;
    }
}
