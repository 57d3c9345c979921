/*
 * Shows short-lived on-screen notices in one UI view. These are queued system tips, scrolling
 * broadcast and GM lines, a world-horn marquee, forge lines that stack upward, red-pack grab
 * prompts, floating resource gains and battle-point changes. Callers append entries to the public
 * lists and call the matching play method, which shows the head entry and schedules a named
 * TimerManager callback. That callback removes the head and plays again while entries remain.
 * Widgets are popped from PoolManager pools that OnStart registers from template children, and
 * delay timers push them back once their tween ends. OnStart must run before any play method,
 * because the panels, pools and scaled screen size are all set there.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SystemText : IView
{
    /// <summary>
    /// Fraction of the scaled screen height used as the y of broadcast bar 0 and its scrolling
    /// text; with height 720 it gives 154.8.
    /// </summary>
    private const float mbroadCastPercent = 0.215f;
    /// <summary>
    /// Negative fraction of the height for the GM line row, placing it below centre; with height
    /// 720 the row sits at about -370.
    /// </summary>
    private const float mGMCCCastPercent = -0.5138889f;

    //公告
    private UIPanel mBroadcastArea;
    /// <summary>
    /// Index 0 backs broadcast lines and index 2 backs GM lines; all three are sized in OnStart.
    /// </summary>
    private UISprite[] mBroadcastBack = new UISprite[3];
    /// <summary>
    /// Broadcast queue whose head is the line on screen. Entries starting with 1Special or 2Special
    /// select an effect type, and those eight prefix characters are cut off before display.
    /// </summary>
    public List<string> mBroadcastInfo = new List<string>();
    /// <summary>
    /// GM line queue, played head first by GMCCPlay and shown in red.
    /// </summary>
    public List<string> mGMCCInfo = new List<string>();
    private UISprite mAnimation;

    //红包
    private UIPanel mRedPackArea;
    /// <summary>
    /// Pending red-pack prompts; RedPackPlay removes an entry as it starts showing it, so this
    /// holds only prompts still waiting.
    /// </summary>
    public List<RedPackPanel.GrabRedPackInfo> mRedPackInfo = new List<RedPackPanel.GrabRedPackInfo>();
    private UnityEngine.GameObject mRedPackBack;

    //任务
    public List<string> mTaskInfo = new List<string>();

    //喇叭
    public List<string> mHornInfo = new List<string>();

    //锻造
    private UIPanel mForgeArea = null;
    private GameObject mEffect = null;
    private GameObject mEffect2 = null;
    /// <summary>
    /// Forge text queue; the Forge timer removes the head half a second after it appears.
    /// </summary>
    public List<string> mForgeInfo = new List<string>();
    /// <summary>
    /// Forge labels on screen, oldest first. Each new label pushes the earlier ones up by 44 units,
    /// and each label is removed by its own timer 3 seconds after it was added.
    /// </summary>
    private List<UnityEngine.GameObject> mForgeLabelObj = new List<GameObject>();
    /// <summary>
    /// Fixed timer name for the horn marquee, so a new horn line replaces the pending finish
    /// callback instead of adding another one.
    /// </summary>
    private string mServerLaBaTimerName = "serverLabaTimeName";
    /// <summary>
    /// Counter appended to ForgeList timer names so that each forge label gets its own removal
    /// timer.
    /// </summary>
    private int mForgeIndex = 0;
    /// <summary>
    /// Static marker of the red-pack prompt on screen; while it is set RedPackPlay shows nothing
    /// new, so at most one prompt is visible.
    /// </summary>
    private static GameObject s_redTipLabel;

    //tip
    public List<PromptType> mSystemTipInfo = new List<PromptType>();

    /// <summary>
    /// Set when BroadcastPlay starts a line and cleared by OnBroadTimer when that line ends.
    /// </summary>
    public bool isBroadPlaying;
    /// <summary>
    /// 标签部分
    /// </summary>
    UILabel mlblNormal;
    /// <summary>
    /// Template for art number labels; its parent is where InstantArtLabel and the battle-point and
    /// soul-suit effects place their widgets.
    /// </summary>
    UINumLabel mlblArt;
    public SystemText() : base("SystemText")
    {
        uiFlag = 5;
        isSound = false;
        isDefault = true;
        isGuideDefault = true;
    }

    // game object
    GameObject allServerHorn;
    GameObject allServerHornText;
    SymbolLabel allServerHornLbl;
    UISprite allServerHornSpr;
    GameObject broadcastObj;
    GameObject redpackObj;
    GameObject artLabel;
    GameObject artItem;
    Camera uiCamera;
    /// <summary>
    /// Screen size multiplied by the UI camera's orthographic size, computed in OnStart and used
    /// for most layout offsets.
    /// </summary>
    int width;
    int height;

    /// <summary>
    /// Static container for the running battle-point effect; a new call destroys the old container,
    /// so only one effect shows at a time.
    /// </summary>
    private static GameObject battlePointObj = null;

    // 系统接口
    public override void OnStart()
    {
        // The camera is read first because width and height depend on its orthographic size; a
        // resolution width of 1280 with size 1 gives width 1280.
        uiCamera = UnityEngine.GameObject.FindWithTag("UICamera").GetComponent<Camera>();
        width = System.Convert.ToInt32(ResolutionConstrain.Instance.width * uiCamera.orthographicSize);
        height = System.Convert.ToInt32(ResolutionConstrain.Instance.height * uiCamera.orthographicSize);

        //广播
        mBroadcastArea = GetChild<UIPanel>("Broadcast");
        Vector3 newpos = Vector3.zero;
        newpos.x = 0.0f;
        // The broadcast panel sits a quarter of the height above centre, and its clip region is
        // 70% of the width and 1.2 times the height.
        newpos.y = 0.25f * height;
        newpos.z = 0.0f;

        mBroadcastArea.transform.localPosition = newpos;
        mBroadcastArea.baseClipRegion = new Vector4(0, 0, 0.7f * width, 1.2f * height);

        // The three bars are each 70% of the screen width and 40 high; the animation sprite is 30
        // larger in each direction, so it frames bar 0.
        mBroadcastBack[0] = GetChild<UISprite>("Broadcast/BBack");
        mBroadcastBack[0].width = (int)(0.7f * width);
        mBroadcastBack[0].height = 40;
        mAnimation = GetChild<UISprite>("Broadcast/BBack/Animation");
        mAnimation.SetDimensions(mBroadcastBack[0].width + 30, mBroadcastBack[0].height + 30);

        mBroadcastBack[1] = GetChild<UISprite>("Broadcast/HBack");
        mBroadcastBack[1].width = (int)(0.7f * width);
        mBroadcastBack[1].height = 40;

        mBroadcastBack[2] = GetChild<UISprite>("Broadcast/GBack");
        mBroadcastBack[2].width = (int)(0.7f * width);
        mBroadcastBack[2].height = 40;

        //红包
        mRedPackArea = GetChild<UIPanel>("RedpackTip");
        mRedPackBack = GetChild("RedpackTip/BackSprite");

        // The forge panel is centred, and its clip region is as wide as the screen and 376 high.
        mForgeArea = GetChild<UIPanel>("Forge");
        newpos = Vector3.zero;
        newpos.x = 0.0f;
        newpos.y = 0.0f;
        newpos.z = 0.0f;
        mForgeArea.transform.localPosition = newpos;
        mForgeArea.baseClipRegion = new Vector4(0, 0, width, 376);

        // Loads the first effect asynchronously, so mEffect stays null until this callback runs
        // and BroadcastPlay treats it as missing before then. The store is unloaded whether or not
        // cloning happened.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIPath, "SoulEffect"), delegate(VarStore store)
        {
            if (store[0] != null)
            {
                mEffect = UnityEngine.Object.Instantiate(store[0] as UnityEngine.GameObject) as GameObject;

                if (mEffect != null)
                {
                    mEffect.transform.parent = mBroadcastArea.transform;
                    mEffect.transform.localPosition = Vector3.zero;
                    mEffect.transform.localScale = Vector3.one;
                    mEffect.SetActive(false);
                }
            }
            ResourceManager.UnloadAsset(store);
        }, null);

        // The second effect is loaded the same way, placed at (-4, 85) under the broadcast panel
        // and scaled to (360, 350, 1); BroadcastPlay later moves it 27 above bar 0.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIEffectPath, "SoulEffect2"), delegate(VarStore store)
        {
            if (store[0] != null)
            {
                mEffect2 = UnityEngine.Object.Instantiate(store[0] as UnityEngine.GameObject) as GameObject;

                if (mEffect2 != null)
                {
                    mEffect2.transform.parent = mBroadcastArea.transform;
                    Vector3 pos = Vector3.zero;
                    pos.x = -4.0f;
                    pos.y = 85.0f;
                    mEffect2.transform.localPosition = pos;
                    pos.x = 360.0f;
                    pos.y = 350.0f;
                    pos.z = 1.0f;
                    mEffect2.transform.localScale = pos;
                    mEffect2.SetActive(false);
                }
            }
            ResourceManager.UnloadAsset(store);
        }, null);

        //获得物体
        mlblNormal = GetChild<UILabel>("normalText");
        mlblArt = GetChild<UINumLabel>("artLabel");
        allServerHorn = GetChild("AllServerHornObj");
        allServerHornText = GetChild("AllServerHornObj/UIpanelText");
        allServerHornLbl = GetChild<SymbolLabel>("AllServerHornObj/UIpanelText/textpanel/Label");
        allServerHornSpr = GetChild<UISprite>("AllServerHornObj/UIpanelText/Sprite");
        broadcastObj = GetChild("broadcastObj");
        artLabel = GetChild("artLabelObj");
        redpackObj = GetChild("redpackObj");
        artItem = GetChild("artItemObj");

        //对象池组件
        PoolManager.CreatePrefabPools(PoolManager.PoolKey.Prefab_SystemText_Redpack, redpackObj, true);
        PoolManager.CreatePrefabPools(PoolManager.PoolKey.Prefab_SystemText_NormalText, mlblNormal.gameObject, true);
        PoolManager.CreatePrefabPools(PoolManager.PoolKey.Prefab_SystemText_ArtLabel, mlblArt.gameObject, true);
        PoolManager.CreatePrefabPools(PoolManager.PoolKey.Prefab_SystemText_ArtWord, artLabel.gameObject, true);
        PoolManager.CreatePrefabPools(PoolManager.PoolKey.Prefab_SystemText_Broadcast_ServerHorn, allServerHorn, true);
        PoolManager.CreatePrefabPools(PoolManager.PoolKey.Prefab_SystemText_BROADCAST, broadcastObj, true);
        PoolManager.CreatePrefabPools(PoolManager.PoolKey.Prefab_SystemText_ARTITEM, artItem, true);
    }

    /// <summary>
    /// Clears queues and timers through UnInit before the base hide logic runs.
    /// </summary>
    public override void OnHide()
    {
        UnInit();
        base.OnHide();
    }

    // 点击处理
    public override void OnClick(GameObject sender, object param)
    {
        // Only the horn bar's sprite reacts. If the package holds at least one of the named item,
        // ChatPanel opens unless it is already shown; otherwise a tip is shown through
        // ShowMsgTips, which routes back into this view's AddText.
        if (sender.Equals(allServerHornSpr.gameObject))                                    // 聊天跳转
        {
            int count = PackageDataManager.Instance.GetItemCountByItemId("Item3410002");
            if (count > 0)
            {
                if (!GUIManager.HasView<ChatPanel>())
                {
                    GUIManager.ShowView<ChatPanel>();
                }
            }
            else
            {
                ShowMsgTips(TextManager.GetUIString("UI_laba_itemcheck_main"));
            }
        }
    }

    //世界喇叭文本
    public void AddAllServerHornText(ChatInfo info)
    {
        // Skipped in GuildTeam scenes, like the other visual effects, and also skipped for a null
        // message.
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.GuildTeam)
        {
            return;
        }

        if (info == null)
        {
            return;
        }

        // Shows the horn bar, then fills the server, name and message labels before starting the
        // marquee.
        allServerHorn.SetActive(true);

        Transform trans = allServerHornText.transform.FindChild("serverID");
        if (trans != null)
        {
            UILabel serverLabel = trans.GetComponent<UILabel>();
            if (serverLabel != null)
            {
                string serverName = ServerStateManager.GetServerNameByID(info.ServerID.ToString());
                if (!string.IsNullOrEmpty(serverName))
                {
                    // Only the text before the first space of the server name is shown, and the
                    // sender's own server and other servers use different text keys.
                    string[] split = serverName.Split(' ');
                    string serName = split[0];
                    if (!string.IsNullOrEmpty(serName)) 
                    {
                        if (Config.serverId.Equals(info.ServerID.ToString()))
                        {
                            serverLabel.text = TextManager.GetString("ui_laba_server_self", UrlData.Format(UrlData.UrlType.Name, serName, 0));
                        }
                        else
                        {
                            serverLabel.text = TextManager.GetString("ui_laba_server_other", UrlData.Format(UrlData.UrlType.Name, serName, 0));
                        }
                    }
                }
            }
        }

        Transform nameTrans = allServerHornText.transform.FindChild("name");
        if (nameTrans != null)
        {
            UILabel nameLabel = nameTrans.GetComponent<UILabel>();
            if (nameLabel != null)
            {
                CRoleObject role = ObjectManager.mRole;
                if (role != null)
                {
                    string str = string.Empty;
                    role.mDataObject.QueryPropStringW("Name", ref str);
                    // Compares the local role's Name property with the sender to choose the self
                    // or other format; with no local role the name label keeps its old text.
                    if (str.Equals(info.name))
                    {
                        nameLabel.text = TextManager.GetString("ui_laba_name_self", UrlData.Format(UrlData.UrlType.Name, info.name, 0));
                    }
                    else
                    {
                        nameLabel.text = TextManager.GetString("ui_laba_name_other", UrlData.Format(UrlData.UrlType.Name, info.name, 0));
                    }
                }
            }
        }

        if (allServerHornLbl != null)
        {
            allServerHornLbl.gameObject.SetActive(true);
            allServerHornLbl.text = info.realText;

            UILabel textLable = allServerHornLbl.transform.FindChild("textLabel").GetComponent<UILabel>();
            if (textLable != null)
            {
                textLable.color = Color.yellow;
            }

            // The marquee runs from x 310 to -340 minus the text's width, keeping y and z. For a
            // 300-wide text the end is -640, the distance is 950 and the time is 950 / 640 * 6,
            // about 8.9 seconds, so the speed stays near 107 units per second whatever the length.
            Vector3 originalPos = Vector3.zero;
            originalPos.x = 310.0f; 
            originalPos.y = allServerHornLbl.transform.localPosition.y;
            originalPos.z = allServerHornLbl.transform.localPosition.z;

            Vector3 endPos = Vector3.zero;
            float vlousLength = allServerHornLbl.textSize.x;
            endPos.x = -340 - vlousLength;
            endPos.y = allServerHornLbl.transform.localPosition.y;
            endPos.z = allServerHornLbl.transform.localPosition.z;

            //此参数未测试，仅仅为跑马灯相同速度
            float seconds = (originalPos.x - endPos.x) / 640 * 6.0f;

            // The finish timer is set only when a tween exists, and any pending timer under the
            // fixed name is destroyed first, so only the latest line's finish runs.
            CTweenPosition tween = TweenerManager.Instance.BeginPosition(allServerHornLbl.gameObject, seconds, originalPos, "");
            if (tween != null)
            {
                tween.from = originalPos;
                tween.to = endPos;
                tween.PlayForward();

                if (TimerManager.IsHaveTimer(mServerLaBaTimerName))
                {
                    TimerManager.DestroyTimer(mServerLaBaTimerName);
                }
                TimerManager.AddDelayTimer(mServerLaBaTimerName, seconds, OnFinishedCallBack);
            }
        }
    }

    void OnFinishedCallBack()
    {
        // With the speaker list empty the whole horn bar hides; with entries left only the label
        // is blanked and hidden, and the bar stays up. A null list leaves everything as it is.
        if (ChatDataManager.SpeakerListTextMainChat != null && ChatDataManager.SpeakerListTextMainChat.Count == 0)
        {
            allServerHorn.SetActive(false);
        }
        else if (ChatDataManager.SpeakerListTextMainChat != null && ChatDataManager.SpeakerListTextMainChat.Count > 0 && allServerHornLbl != null)
        {
            allServerHornLbl.text = string.Empty;
            allServerHornLbl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Pops an art number label, applies the alpha and pivot, and places it under the template's
    /// parent at the given position with unit scale. Returns null if the pool yields nothing or the
    /// object has no UINumLabel.
    /// </summary>
    UINumLabel InstantArtLabel(Vector3 localPosition, UIWidget.Pivot pivot = UIWidget.Pivot.Left, float alpha = 1.0f)
    {
        GameObject label = PoolManager.PopPrefab(PoolManager.PoolKey.Prefab_SystemText_ArtLabel);
        if (label != null)
        {
            UINumLabel artLabel = label.GetComponent<UINumLabel>();
            if (artLabel != null)
            {
                artLabel.gameObject.SetActive(true);
                Color color = artLabel.color;
                color.a = alpha;
                artLabel.color = color;
                artLabel.pivot = pivot;

                label.transform.parent = mlblArt.transform.parent;
                label.transform.localPosition = localPosition;
                label.transform.localScale = Vector3.one;
            }

            return artLabel;
        }
        else
        {
            LogSystem.LogWarning("InstantArtLabel PoolManager.PopPrefab(PoolManager.PoolKey.Prefab_SystemText_ArtLabel) getNULL!!!");
            return null;
        }
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public void PlaySprite(string type)
    {
        // Floats a word sprite up 140 units over half a second, then returns it to the ArtWord
        // pool. Only the type str_sysinfo_exploit_crit sets a sprite name; any other type keeps
        // whatever name the pooled sprite had last.
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.GuildTeam)
        {
            return;
        }

        if (m_UIPrefab == null)
        {
            return;
        }

        if (artLabel == null)
        {
            return;
        }

        UISprite sprite = null;
        // ArtWord pool objects carry a UISprite; if the pop or the lookup fails, nothing is shown.
        GameObject artObj = PoolManager.PopPrefab(PoolManager.PoolKey.Prefab_SystemText_ArtWord);
        if (artObj != null)
        {
            sprite = artObj.GetComponent<UISprite>();
        }

        if (sprite == null)
        {
            return;
        }

        artObj.transform.parent = m_UIPrefab.transform;
        artObj.transform.localScale = Vector3.one;
        switch (type)
        {
            case "str_sysinfo_exploit_crit":
                sprite.spriteName = "yiwaizhixi";
                break;
            default:
                break;
        }
        sprite.MakePixelPerfect();

        Vector3 position = Vector3.zero;
        // x is a tenth of the width plus the sprite height, minus 150; with width 1280 and a
        // 40-high sprite that is 128 + 40 - 150 = 18. width / 10 is integer division.
        position.x = width / 10 + sprite.height - 150;
        position.y = 50;
        position.z = 0;
        artObj.transform.localPosition = position;
        artObj.SetActive(true);
        position.x = 0;
        position.y = 140;
        position.z = 0;
        TweenerManager.Instance.BeginPosition(artObj, 0.5f, artObj.transform.localPosition + position);
        // Appending Time.time makes the timer name distinct per frame, so several popups can be
        // pending at once. The type is passed along so the finish handler picks the right pool.
        string timerName = "ArtObject_Finished_Sprite" + UnityEngine.Time.time;
        TimerManager.AddDelayTimer(timerName, 0.5f, SetPushPool_TaskArtLabelPlay_ArtObject_Finished, artObj, type);
    }

    /// <summary>
    /// 任务提示的艺术变化
    /// </summary>
    public void TaskArtLabelPlay()
    {
        // Plays the head of mTaskInfo as an icon plus a +value number that rise together for 0.5
        // seconds. The Capital timer then calls OnCapital, which removes the head and plays the
        // next entry.
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.GuildTeam)
        {
            return;
        }

        if (m_UIPrefab == null || mTaskInfo == null || mTaskInfo.Count < 1)
        {
            return;
        }

        // Entries have the form type+value or type+value+itemId; for sys_add_exp+100 the type is
        // sys_add_exp and the number shown is +100. With fewer than two parts the call returns
        // without playing.
        string[] info = mTaskInfo[0].Split('+');
        if (info == null || info.Length < 2)
        {
            return;
        }
        string type = info[0];
        string value = info[1];
        string strItemId = string.Empty;
        if (info.Length == 3)
        {
            strItemId = info[2];
        }

        if (artLabel == null)
        {
            return;
        }

        UISprite sprite = null;
        UITexture iconTexture = null;
        GameObject artObj = null;
        // Item rewards take a texture from the ARTITEM pool, and every other type takes a sprite
        // from the ArtWord pool, so past this point exactly one of sprite and iconTexture is
        // non-null.
        if (type.Equals("sys_add_guildresbattle_item"))
        {
            artObj = PoolManager.PopPrefab(PoolManager.PoolKey.Prefab_SystemText_ARTITEM);
            if (artObj != null)
            {
                iconTexture = artObj.GetComponent<UITexture>();
            }
            if (iconTexture == null)
            {
                return;
            }
        }
        else
        {
            artObj = PoolManager.PopPrefab(PoolManager.PoolKey.Prefab_SystemText_ArtWord);
            if (artObj != null)
            {
                sprite = artObj.GetComponent<UISprite>();
            }
            if (sprite == null)
            {
                return;
            }
        }

        artObj.transform.parent = m_UIPrefab.transform;
        artObj.transform.localScale = Vector3.one;
        // Maps the type to a sprite name; the item case instead loads the item's icon texture and
        // returns when the id or the icon path is empty.
        switch (type)
        {
            case "sys_add_exp":
                sprite.spriteName = "jingyan";
                break;
            case "sys_add_copper":
                sprite.spriteName = "tongbi";
                break;
            case "sys_add_silver":
                sprite.spriteName = "yuanbao";
                break;
            case "sys_add_smelt":
                sprite.spriteName = "ronglianzhi";
                break;
            case "sys_add_public_office":
                sprite.spriteName = "jungong";
                break;
            case "sys_add_guild":
                sprite.spriteName = "banggong";
                break;
            case "sys_add_battle_soul":
                sprite.spriteName = "zhanhun";
                break;
            case "sys_add_guilresbattle_score":
                sprite.spriteName = "jifen";
                break;
            case "sys_add_guild_building_material":
                sprite.spriteName = "jiancai";
                break;
            case "sys_add_blood_soul":
                sprite.spriteName = "xuehun";
                break;
            case "sys_add_guildresbattle_item":
                {
                    if (string.IsNullOrEmpty(strItemId))
                    {
                        return;
                    }
                    string path = UtilsProp.GetItemIconPath(strItemId);
                    if (string.IsNullOrEmpty(path))
                    {
                        return;
                    }
                    UtilTools.SetMainTexture(iconTexture, path);
                }
                break;
            case "sys_add_quenching":
                sprite.spriteName = "cuihunzhi";
                break;
            case "sys_exploit_ore":
                sprite.spriteName = "jingshi1";
                break;
            case "sys_add_ins_value":
                sprite.spriteName = "hunjingzhi";
                break;
            case "sys_add_black_shop":
                sprite.spriteName = "heijing";
                break;
            default:
                break;
        }

        if (type.Equals("sys_add_guildresbattle_item"))
        {
            iconTexture.MakePixelPerfect();
        }
        else
        {
            sprite.MakePixelPerfect();
        }


        Vector3 position = Vector3.zero;
        UINumLabel label = InstantArtLabel(position);
        if (label != null)
        {
            // Negative spacing tightens the digits; the label is parented under the view root
            // while it is written and sized, then moved.
            label.spacingX = -15;
            label.transform.parent = m_UIPrefab.transform;
            label.WriteConstomNumText("+" + value, "d");
            label.MakePixelPerfect();

            if (type.Equals("sys_add_guildresbattle_item"))
            {
                // The icon sits at a tenth of the width plus its own height. The number goes to
                // its right by the icon's width and half the label's height up, then becomes the
                // icon's child so the rise tween moves both.
                position.x = width / 10 + iconTexture.height;
                position.y = 0;
                position.z = 0;
                artObj.transform.localPosition = position;
                position.x = iconTexture.width;
                position.y = label.height / 2;
                position.z = 0;
                label.transform.localPosition = artObj.transform.localPosition + position;
                label.transform.parent = artObj.transform;
            }
            else
            {
                position.x = width / 10 + sprite.height;
                position.y = 0;
                position.z = 0;
                artObj.transform.localPosition = position;
                position.x = sprite.width;
                position.y = label.height / 2;
                position.z = 0;
                label.transform.localPosition = artObj.transform.localPosition + position;
                label.transform.parent = artObj.transform;
            }

            artObj.SetActive(true);
            label.gameObject.SetActive(true);

            position.x = 0;
            position.y = 90;
            position.z = 0;
            TweenerManager.Instance.BeginPosition(artObj, 0.5f, artObj.transform.localPosition + position);
            string timerName = "TaskArtLabelPlay_Finished" + UnityEngine.Time.time;
            // Both objects go back to their pools after the 0.5 second rise, the label and the
            // icon each to its own key.
            TimerManager.AddDelayTimer(timerName, 0.5f, SetPushPool_TaskArtLabelPlay_ArtLabel_Finished, label.gameObject);
            timerName = "ArtObject_Finished" + UnityEngine.Time.time;
            TimerManager.AddDelayTimer(timerName, 0.5f, SetPushPool_TaskArtLabelPlay_ArtObject_Finished, artObj, type);

            TimerManager.AddTimer("Capital", 0.2f, OnCapital);
        }
        else
        {
            LogSystem.LogWarning("TaskArtLabelPlay  label is NULL !!");
        }
    }

    /// <summary>
    /// args[0] is the number label, which returns to the ArtLabel pool.
    /// </summary>
    void SetPushPool_TaskArtLabelPlay_ArtLabel_Finished(params object[] args)
    {
        GameObject label = args[0] as GameObject;
        if (label != null)
        {
            PoolManager.PushPrefab(PoolManager.PoolKey.Prefab_SystemText_ArtLabel, label);
        }
    }

    /// <summary>
    /// args[1] is the type, and with no type nothing is pushed. Item types return to ARTITEM and
    /// others to ArtWord, matching where TaskArtLabelPlay and PlaySprite popped them.
    /// </summary>
    void SetPushPool_TaskArtLabelPlay_ArtObject_Finished(params object[] args)
    {
        GameObject artObj = args[0] as GameObject;
        string type = args[1] as string;
        if (string.IsNullOrEmpty(type))
        {
            return;
        }
        if (artObj != null)
        {
            if (type.Equals("sys_add_guildresbattle_item"))
            {
                PoolManager.PushPrefab(PoolManager.PoolKey.Prefab_SystemText_ARTITEM, artObj);
            }
            else
            {
                PoolManager.PushPrefab(PoolManager.PoolKey.Prefab_SystemText_ArtWord, artObj);
            }
        }
    }

    /// <summary>
    /// Drops the entry just shown and starts the next one, if any.
    /// </summary>
    private void OnCapital()
    {
        if (mTaskInfo.Count > 0)
        {
            mTaskInfo.Remove(mTaskInfo[0]);
        }

        if (mTaskInfo.Count > 0)
        {
            TaskArtLabelPlay();
        }
    }

    /// <summary>
    /// Clears the tip, task and forge timers, their queues and the horn timer, and disposes queued
    /// tips before the list is emptied. Broadcast, GM and red-pack queues are left as they are.
    /// </summary>
    public void UnInit()
    {
        TimerManager.ClearTimerWithPrefix("SystemText_mCache");
        TimerManager.ClearTimerWithPrefix("Capital");
        TimerManager.ClearTimerWithPrefix("Forge");
        TimerManager.ClearTimerWithPrefix("ForgeList");

        if (TimerManager.IsHaveTimer(mServerLaBaTimerName))
        {
            TimerManager.DestroyTimer(mServerLaBaTimerName);
        }

        mTaskInfo.Clear();
        mForgeInfo.Clear();
        for (int i = 0; i < mSystemTipInfo.Count; i++)
        {
            if (mSystemTipInfo[i] != null)
            {
                mSystemTipInfo[i].Dispose();
            }
        }
        mSystemTipInfo.Clear();
        mForgeLabelObj.Clear();
        mForgeIndex = 0;
    }

    /// <summary>
    /// 增加系统提示
    /// </summary>
    public void AddBattlePointText(int prePoint, int deltaPoint)
    {
        // Shows a battle-point change: an icon with a number counting from prePoint to prePoint +
        // deltaPoint, plus a signed delta that drifts up for gains or down for losses. GuildTeam
        // and OneOnOne scenes and a zero delta show nothing.
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.GuildTeam || mode == SceneMode.OneOnOne)//帮派副本无战斗力字眼提示
        {
            return;
        }

        if (deltaPoint == 0)
        {
            return;
        }

        // This local height hides the screen-height field, so the effect row is fixed at y -150.
        // The delta label starts 40 above (-110) for gains or 40 below (-190) for losses, and
        // positive deltas get a + prefix.
        int height = -150;
        int height1 = 0;
        string locator = string.Empty;
        string deltaValue = deltaPoint.ToString();
        if (deltaPoint > 0)
        {
            height1 = height + 40;
            locator = "e";
            deltaValue = UtilTools.StringBuilder("+", deltaValue);
        }
        else
        {
            height1 = height - 40;
            locator = "f";
        }


        //增加战斗力文字提示
        if (battlePointObj != null)
        {
            battlePointObj.SetActive(false);
            GameObject.Destroy(battlePointObj);
            battlePointObj = null;
        }
        battlePointObj = new GameObject("battlePointObj");
        battlePointObj.transform.parent = mlblArt.transform.parent;
        battlePointObj.transform.localScale = Vector3.one;
        Vector3 pos = Vector3.zero;
        pos.x = 0f;
        pos.y = height;
        pos.z = 0;
        battlePointObj.transform.localPosition = pos;

        // The icon is a fresh clone of the artLabelObj template rather than a pooled copy, so it
        // is destroyed with the container instead of being pushed back.
        GameObject battlePointGo = UnityEngine.Object.Instantiate(artLabel) as GameObject;
        if (battlePointGo != null)
        {
            UISprite battlePointSprite = null;
            battlePointSprite = battlePointGo.GetComponent<UISprite>();
            if (battlePointSprite != null)
            {
                battlePointGo.SetActive(true);
                battlePointSprite.spriteName = "battlepoint";
                battlePointSprite.MakePixelPerfect();
                battlePointSprite.pivot = UIWidget.Pivot.Left;
                battlePointGo.transform.parent = mlblArt.transform.parent;
                battlePointGo.transform.localScale = Vector3.one;
                pos.x = 0;
                pos.y = height;
                pos.z = 0;
                battlePointGo.transform.localPosition = pos;

                pos.x = 0;
                pos.y = height;
                pos.z = 0;
                UINumLabel labelvalue = InstantArtLabel(pos);
                if (labelvalue != null)
                {
                    // Centres icon and number as a block 300 plus the number's width wide. For a
                    // 100-wide number the block is 400, the icon goes to -200 and the number to
                    // 400 / 2 - 100 - 80 = 20.
                    int TotalWidth = 300 + labelvalue.width;
                    pos.x = -TotalWidth / 2;
                    pos.y = height;
                    pos.z = 0;
                    battlePointSprite.transform.localPosition = pos;
                    pos.x = TotalWidth / 2 - labelvalue.width - 80;
                    pos.y = height;
                    pos.z = 0;
                    labelvalue.transform.localPosition = pos;
                    battlePointGo.transform.parent = battlePointObj.transform;
                    labelvalue.transform.parent = battlePointObj.transform;
                    pos.x = 1;
                    pos.y = 1;
                    pos.z = 1;
                    battlePointObj.transform.localScale = pos;
                    // The count runs 0.5 seconds, then an alpha tween to full runs 0.5 seconds,
                    // then icon and number fade over 0.8 seconds. Finally the container is
                    // destroyed and the static reference cleared.
                    TweenNumLabel tweenNumLabel = TweenNumLabel.Begin(labelvalue, prePoint, prePoint + deltaPoint, 0.5f, "g");
                    tweenNumLabel.SetOnFinished(() => 
                    {
                        CTweenAlpha tweenalpha = TweenerManager.Instance.BeginAlpha(battlePointGo, 0.5f, 1f);
                        tweenalpha.callback = () =>
                        {
                            TweenerManager.Instance.BeginAlpha(battlePointGo, 0.8f, 0.0f);
                            CTweenAlpha tweenaTemp = TweenerManager.Instance.BeginAlpha(labelvalue.gameObject, 0.8f, 0.0f);
                            tweenaTemp.callback = () =>
                            {
                                GameObject.Destroy(battlePointObj);
                                battlePointObj = null;
                            };
                        };
                    });
                    
                    pos.x = 110;
                    pos.y = height1;
                    pos.z = 0;
                    Vector3 backPos = pos;
                    Vector3 posyao = Vector3.zero;
                    posyao.x = 0;
                    posyao.y = 70;
                    posyao.z = 0;
                    pos.x = 0;
                    pos.y = -70;
                    pos.z = 0;
                    // The delta label starts at (110, height1) and moves 70 up for gains or 70
                    // down for losses over 1.3 seconds while it fades. A timer then destroys it
                    // rather than returning it to the pool.
                    Vector3 forwordPos = deltaPoint > 0 ? backPos + posyao : backPos + pos;

                    UINumLabel artLabelValue = InstantArtLabel(backPos, pivot: UIWidget.Pivot.Center);
                    if (artLabelValue != null)
                    {
                        artLabelValue.WriteConstomNumText(deltaValue, locator);
                        TweenerManager.Instance.BeginPosition(artLabelValue.gameObject, 1.3f, forwordPos, "");
                        TweenerManager.Instance.BeginAlpha(artLabelValue.gameObject, 1.3f, 0.0f);
                        string timerName = "AddBattlePointText_Finished" + UnityEngine.Time.time;
                        TimerManager.AddDelayTimer(timerName, 1.3f, Destroy_AddBattlePointText_Finished, artLabelValue.gameObject);
                    }
                }
                else
                {
                    LogSystem.LogWarning("AddBattlePointText labelvalue is NULL!");
                }
            }
        } 
    }

    /// <summary>
    /// Destroys the floating delta label when its 1.3 second tween ends.
    /// </summary>
    void Destroy_AddBattlePointText_Finished(params object[] args)
    {
        GameObject obj = args[0] as GameObject;
        if (obj != null)
        {
            GameObject.Destroy(obj);
        }
    }

    /// <summary>
    /// Builds a row of art glyph labels announcing a soul-suit level, centres it, and pops it in by
    /// scale over 0.3 seconds. It then pulses alpha and destroys the row after 3 seconds. Piece
    /// count depends on the language: ten for China and Thailand, three for North America and
    /// Russia, two for Indonesia, none for others.
    /// </summary>
    public void AddSoulSuitActive(int suitLv)
    {
        List<UINumLabel> wordList = new List<UINumLabel>();
        int totalWidth = 0;
        UINumLabel label = null;
        // Only the first pop is null-checked; the level number is written in the huo number style.
        if (Language.LanguageVersion == Language.LanguageType.China 
            || Language.LanguageVersion == Language.LanguageType.Thailand)
        {
            label = InstantArtLabel(Vector3.zero);
            if (label != null)
            {
                label.text = "s_gong";
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                label.text = "s_xi";
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                label.text = "s_ji";
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                label.text = "s_huo";
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                Vector3 pos = label.transform.localPosition;
                pos.x = 0;
                pos.y = -22;
                pos.z = 0;
                label.transform.localPosition = pos;
                label.WriteConstomNumText(suitLv.ToString(), "huo");
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                label.text = "s_je";
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                label.text = "s_ling";
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                label.text = "s_hun";
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                label.text = "s_shen";
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                label.text = "s_zhuang";
                wordList.Add(label);
                totalWidth += label.width;
            }
            else
            {
                LogSystem.LogWarning("AddSoulSuitActive word is NULL");
            }
        }
        else if (Language.LanguageVersion == Language.LanguageType.NorthAmerica)
        {
            label = InstantArtLabel(Vector3.zero);
            if (label != null)
            {
                label.text = "s_gong";
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                Vector3 pos = label.transform.localPosition;
                pos.x = 0;
                pos.y = -22;
                pos.z = 0;
                label.transform.localPosition = pos;
                label.WriteConstomNumText(suitLv.ToString(), "huo");
                wordList.Add(label);

                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                label.text = "s_xi";
                wordList.Add(label);
                totalWidth += label.width;
            }
            else
            {
                LogSystem.LogWarning(" AddSoulSuitActive()  NorthAmerica word is NULL");
            }
        }
        else if (Language.LanguageVersion == Language.LanguageType.Russia)
        {
            label = InstantArtLabel(Vector3.zero);
            if (label != null)
            {
                label.text = "s_gong";
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                Vector3 pos = label.transform.localPosition;
                pos.x = 0;
                pos.y = -22;
                pos.z = 0;
                label.transform.localPosition = pos;
                label.WriteConstomNumText(suitLv.ToString(), "huo");
                wordList.Add(label);

                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                label.text = "s_xi";
                wordList.Add(label);
                totalWidth += label.width;
            }
            else
            {
                LogSystem.LogWarning(" AddSoulSuitActive()  Russia  word is NULL");
            }
        }
        else if (Language.LanguageVersion == Language.LanguageType.Indonesia)
        {
            label = InstantArtLabel(Vector3.zero);
            if (label != null)
            {
                label.text = "s_gong";
                wordList.Add(label);
                totalWidth += label.width;

                label = InstantArtLabel(Vector3.zero);
                Vector3 pos = label.transform.localPosition;
                pos.x = 0;
                pos.y = -22;
                pos.z = 0;
                label.transform.localPosition = pos;
                label.WriteConstomNumText(suitLv.ToString(), "huo");
                wordList.Add(label);

                totalWidth += label.width;
            }
            else
            {
                LogSystem.LogWarning(" Indonesia()  Russia  word is NULL");
            }
        }

        // Lays the words left to right from -totalWidth / 2, so widths totalling 400 start the
        // first word at -200. Each word's y resets to 0, and only index 4, the level number in the
        // ten-piece layout, is lowered by 22 again.
        int y = 0;
        int x = -totalWidth / 2;
        for (int i = 0; i < wordList.Count; ++i)
        {
            UINumLabel word = wordList[i];
            Vector3 pos = Vector3.zero;
            pos.x = x;
            pos.y = y;
            pos.z = 0;
            word.transform.localPosition = pos;
            if (i == 4)
            {
                pos.x = 0;
                pos.y = -22;
                pos.z = 0;
                word.transform.localPosition += pos;
            }
            x += word.width;
        }

        GameObject artWords = new GameObject("soulSuitTip");
        artWords.transform.parent = mlblArt.transform.parent;
        artWords.transform.localScale = Vector3.one;
        artWords.transform.localPosition = Vector3.zero;

        for (int i = 0; i < wordList.Count; ++i)
        {
            wordList[i].transform.parent = artWords.transform;
        }

        // The callback fires after the scale-in. The 3 second position tween targets the current
        // position, so it only delays the destroy.
        CTweenScale tweenScale = TweenerManager.Instance.BeginScale(artWords, 0.3f, Vector3.one);
        tweenScale.from = Vector3.zero;
        tweenScale.to = Vector3.one;
        tweenScale.callback = () =>
        {
            for (int i = 0; i < wordList.Count; ++i)
            {
                // Each word ping-pongs its alpha between 1 and 0.3 over 0.8 seconds until the row
                // is destroyed.
                CTweenAlpha tweener = TweenerManager.Instance.BeginAlpha(wordList[i].gameObject, 0.8f, 1.0f);
                tweener.from = 1.0f;
                tweener.to = 0.3f;
                tweener.style = CTweener.Style.PingPong;
            }

            CTweenPosition CTP = TweenerManager.Instance.BeginPosition(artWords, 3f, artWords.transform.localPosition);
            CTP.callback = () =>
            {
                GameObject.Destroy(artWords);
            };
        };
    }

    public void AddText(object value)
    {
        // The cast throws if value is not a PromptType; a null value returns at once.
        PromptType type = (PromptType)value;
        if (type == null)
        {
            return;
        }
        // Duplicates by content are dropped. Only the first entry starts playback; later entries
        // wait for onSystemTextCache.
        for (int i = 0, count = mSystemTipInfo.Count; i < count; i++)
        {
            if (mSystemTipInfo[i].content.Equals(type.content))
            {
                return;
            }
        }
        mSystemTipInfo.Add(type);
        if (mSystemTipInfo.Count == 1)
        {
            PlayEffect(mSystemTipInfo[0]);
        }
    }

    private void PlayEffect(PromptType p)
    {
        // Shows one tip on a pooled label that starts at a tenth of the height and rises to a
        // fifth over one second, moving from 72 to 144 when height is 720. Label and frame fade to
        // half alpha at the same time.
        GameObject bkgd = PoolManager.PopPrefab(PoolManager.PoolKey.Prefab_SystemText_NormalText);
        if (bkgd == null)
        {
            return;
        }
        bkgd.transform.parent = mlblNormal.transform.parent;
        Vector3 pos = Vector3.zero;
        pos.x = 0;
        pos.y = height * 0.1f;
        pos.z = 0;
        bkgd.transform.localPosition = pos;
        bkgd.transform.localScale = Vector3.one;
        bkgd.SetActive(true);

        UILabel label = bkgd.GetComponent<UILabel>();
        if (label != null)
        {
            Color color = Color.white;

            label.color = color;
            label.text = p.content;
            label.MakePixelPerfect();

            CTweenAlpha tween = TweenerManager.Instance.BeginAlpha(bkgd, 1f, 0.5f);
            tween.from = 1f;
        }

        UISprite sprite = bkgd.transform.FindChild("FrameSprite").GetComponent<UISprite>();
        if (sprite)
        {
            VarStore args = VarStore.CreateVarStore();
            args.PushParams(sprite);
            args.PushParams(label);
            // Frame sizing waits one frame so the label has laid out its new text; the frame is
            // then made 30 wider and 20 taller than the label.
            AsyncTrigger.CreateFrameTrigger(1, OnSetFrameWidth, args);
            CTweenAlpha tween = TweenerManager.Instance.BeginAlpha(sprite.gameObject, 1f, 0.5f);
            tween.from = 1f;
        }

        pos.x = 0;
        pos.y = height * 0.2f;
        pos.z = 0;
        TweenerManager.Instance.BeginPosition(bkgd, 1f, pos);
        string timerName = "PlayEffect_Finished" + UnityEngine.Time.time;
        TimerManager.AddDelayTimer(timerName, 1f, SetPushPool_PlayEffect_Finished, bkgd);
        // After one second the label returns to the pool and onSystemTextCache moves the queue on.
        TimerManager.AddTimer("SystemText_mCache", 1f, onSystemTextCache);
    }

    void SetPushPool_PlayEffect_Finished(params object[] args)
    {
        GameObject bkgd = args[0] as GameObject;
        if (bkgd != null)
        {
            PoolManager.PushPrefab(PoolManager.PoolKey.Prefab_SystemText_NormalText, bkgd);
        }
    }

    /// <summary>
    /// Frame callback for tips; args must hold exactly the sprite and the label, and the store is
    /// collected before the null checks return.
    /// </summary>
    public void OnSetFrameWidth(VarStore args)
    {
        if (args == null || args.GetParamsCount() != 2)
        {
            args.Collect();
            return;
        }
        UISprite sprite = args[0] as UISprite;
        UILabel label = args[1] as UILabel;
        args.Collect();
        if (sprite == null || label == null)
        {
            return;
        }
        sprite.width = label.width + 30;
        sprite.height = label.height + 20;
    }

    /// <summary>
    /// Disposes and removes the tip that just finished, then plays the next one, if any.
    /// </summary>
    private void onSystemTextCache()
    {
        if (mSystemTipInfo.Count > 0)
        {
            PromptType p = mSystemTipInfo[0];
            mSystemTipInfo.Remove(p);
            p.Dispose();
        }

        if (mSystemTipInfo.Count > 0)
        {
            PlayEffect(mSystemTipInfo[0]);
        }
    }

    /// <summary>
    /// 播放公告效果
    /// </summary>
    public void ForgeLabelEffect()
    {
        // Shows the head forge line at double scale at the panel centre and shrinks it to normal
        // over 0.5 seconds; each earlier line still on screen moves 44 up. With three lines
        // showing, the oldest sits at 88, the next at 44 and the new one at 0.
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.GuildTeam)
        {
            return;
        }

        if (mForgeInfo.Count < 1)
        {
            return;
        }

        // Forge lines use the same NormalText pool as tips.
        GameObject bkgd = PoolManager.PopPrefab(PoolManager.PoolKey.Prefab_SystemText_NormalText);
        if (bkgd == null)
        {
            return;
        }
        bkgd.transform.parent = mForgeArea.transform;
        Vector3 scale = Vector3.zero;
        scale.x = 2;
        scale.y = 2;
        scale.z = 2;
        bkgd.transform.localScale = scale;
        bkgd.transform.localPosition = Vector3.zero;

        mForgeLabelObj.Add(bkgd);
        if (mForgeLabelObj.Count > 1)
        {
            scale.x = 0;
            scale.y = 44;
            scale.z = 0;
            for (int i = 0; i < mForgeLabelObj.Count - 1; ++i)
            {
                mForgeLabelObj[i].transform.localPosition += scale;
            }
        }

        UILabel label = bkgd.GetComponent<UILabel>();
        if (label == null)
        {
            return;
        }
        label.text = mForgeInfo[0];
        Color color = Color.white;
        label.color = color;
        CTweenAlpha tween = TweenerManager.Instance.BeginAlpha(bkgd, 1f, 0.7f);
        tween.from = 1f;

        UISprite sprite = bkgd.transform.FindChild("FrameSprite").GetComponent<UISprite>();
        if (sprite)
        {
            VarStore args = VarStore.CreateVarStore();
            args.PushParams(sprite);
            args.PushParams(label);
            AsyncTrigger.CreateFrameTrigger(1, OnSetFrameWidth_ForgeLabelEffect, args);
            CTweenAlpha tweenSpr = TweenerManager.Instance.BeginAlpha(sprite.gameObject, 1f, 0.7f);
            tweenSpr.from = 1f;
        }

        bkgd.SetActive(true);
        TweenerManager.Instance.BeginScale(bkgd, 0.5f, Vector3.one);

        // Forge moves the queue on after 0.5 seconds, while ForgeList, made distinct by the
        // counter, removes this label after 3 seconds, so several lines can stack.
        TimerManager.AddTimer("Forge", 0.5f, OnForgeTimer);
        TimerManager.AddDelayTimer("ForgeList" + (++mForgeIndex), 3.0f, OnForgeListTimer, bkgd);
    }

    /// <summary>
    /// Removes the line just shown and plays the next one, if any.
    /// </summary>
    private void OnForgeTimer()
    {
        if (mForgeInfo.Count > 0)
        {
            mForgeInfo.Remove(mForgeInfo[0]);
        }

        if (mForgeInfo.Count > 0)
        {
            ForgeLabelEffect();
        }
    }

    /// <summary>
    /// Takes the expired label out of the stack list and returns it to the NormalText pool it came
    /// from.
    /// </summary>
    private void OnForgeListTimer(params object[] args)
    {
        GameObject bkgd = args[0] as GameObject;
        if (bkgd != null)
        {
            if (mForgeLabelObj != null)
            {
                mForgeLabelObj.Remove(bkgd);
            }
            PoolManager.PushPrefab(PoolManager.PoolKey.Prefab_SystemText_NormalText, bkgd);
        }
    }

    /// <summary>
    /// Queues a red-pack prompt and tries to play it; RedPackPlay does nothing while another prompt
    /// is shown.
    /// </summary>
    public void PushRedpackInfo(RedPackPanel.GrabRedPackInfo data)
    {
        if (data == null)
        {
            return;
        }
        if (mRedPackInfo == null)
        {
            mRedPackInfo = new List<RedPackPanel.GrabRedPackInfo>();
        }
        mRedPackInfo.Add(data);

        RedPackPlay();
    }

    private void RedPackPlay()
    {
        if (mRedPackInfo == null || mRedPackInfo.Count == 0 || s_redTipLabel != null)
        {
            return;
        }

        // The head is removed from the queue before a label is popped.
        RedPackPanel.GrabRedPackInfo redData = mRedPackInfo[0];
        mRedPackInfo.RemoveAt(0);
        GameObject bkgd = PoolManager.PopPrefab(PoolManager.PoolKey.Prefab_SystemText_Redpack);
        if (bkgd == null)
        {
            return;
        }

        bkgd.SetActive(true);
        bkgd.transform.parent = mRedPackArea.transform;
        bkgd.transform.localScale = Vector3.one;
        Vector3 pos = Vector3.zero;
        pos.x = -65;
        bkgd.transform.localPosition = pos;

        UILabel label = bkgd.GetComponent<UILabel>();
        if (label == null)
        {
            return;
        }
        RedPackConfiger.RedPackData redPackData = RedPackConfiger.GetRedPackData(redData.iType);
        // The text combines the nation name, the sender's name, the pack count and the pack type's
        // description.
        label.text = TextManager.GetString("UI50120", NationData.GetNationName(redData.iNation), redData.pName, redData.iPackCount, redPackData.desc);
        s_redTipLabel = label.gameObject;

        mRedPackBack.SetActive(true);

        //点击响应函数
        UIEventListener.Get(mRedPackBack).onClick = (GameObject btn) =>
        {
            btn.SetActive(false);

            if (s_redTipLabel != null)
            {
                PoolManager.PushPrefab(PoolManager.PoolKey.Prefab_SystemText_Redpack, s_redTipLabel);
                s_redTipLabel = null;
            }

            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RED_PACKET_MODULE, 1, WideString.ToWideString(redData.pName), redData.iNation, redData.iType, redData.time, redData.uid);

            UIEventListener.Get(btn).onClick = null;
            mRedPackBack.SetActive(false);
            RedPackPlay();
        };

        // After 6 seconds OnRedPackTipTimer clears a prompt that was not clicked and moves on.
        TimerManager.AddTimer("RedPack_Tip", 6.0f, OnRedPackTipTimer);
    }

    private void OnRedPackTipTimer()
    {
        // If the prompt is still shown, it is returned to the pool and its click handler removed;
        // the next prompt is tried either way.
        if (s_redTipLabel != null)
        {
            PoolManager.PushPrefab(PoolManager.PoolKey.Prefab_SystemText_Redpack, s_redTipLabel);
            s_redTipLabel = null;
            UIEventListener.Get(mRedPackBack).onClick = null;
            mRedPackBack.SetActive(false);
        }

        RedPackPlay();
    }

    /// <summary>
    /// 播放在主城界面的公告效果
    /// </summary>
    public void BroadcastPlay()
    {
        // Plays the head broadcast by showing bar 0, plus the frame animation for 1Special and
        // 2Special lines. Type 1 first sweeps mEffect across the bar and leaves the scroll and the
        // Broad timer to OnEffectTimer. Type 2 shows mEffect2 and scrolls at once, and plain lines
        // just scroll.
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.GuildTeam)
        {
            return;
        }

        if (mBroadcastInfo.Count < 1)
        {
            return;
        }

        isBroadPlaying = true;
        int type = 0;
        // Used only when the effect for a special line is not loaded; then no text scrolls and the
        // Broad timer fires after 10 seconds.
        float durance = 10f;
        // The prefix picks the type: 1Special gives 1, 2Special gives 2, and anything else gives
        // 0.
        if (mBroadcastInfo[0].StartsWith("1Special"))
        {
            type = 1;
        }
        else if (mBroadcastInfo[0].StartsWith("2Special"))
        {
            //暂时先使用英文的匹配方式
            type = 2;
        }

        if (mBroadcastBack[0] != null)
        {
            mBroadcastBack[0].gameObject.SetActive(true);
            Vector3 pos = Vector3.zero;
            pos.x = 0;
            pos.y = height * mbroadCastPercent;
            pos.z = 0;
            mBroadcastBack[0].transform.localPosition = pos;
        }

        if (type > 0)
        {
            if (mAnimation != null)
            {
                mAnimation.gameObject.SetActive(true);
                mAnimation.GetComponent<UISpriteAnimation>().Reset();
            }

            if (type == 1)
            {
                if (mEffect != null)
                {
                    Vector3 pos = Vector3.zero;
                    pos.x = mBroadcastBack[0].width / 2;
                    pos.y = height * mbroadCastPercent;
                    pos.z = 0;
                    mEffect.transform.localPosition = pos;
                    mEffect.SetActive(true);

                    // The effect runs from the bar's right edge to its left over one second; with
                    // width 1280 the bar is 896 wide, so the effect goes from 448 to -448.
                    pos.x = -mBroadcastBack[0].width / 2;
                    pos.y = height * mbroadCastPercent;
                    pos.z = 0;
                    TweenerManager.Instance.BeginPosition(mEffect, 1.0f, pos);

                    TimerManager.AddTimer("Effect", 1.0f, OnEffectTimer);
                    // Returns early so that OnEffectTimer schedules the Broad timer once the sweep
                    // ends.
                    return;
                }
            }
            else if (type == 2)
            {
                if (mEffect2 != null)
                {
                    // Effect 2 sits 27 units above bar 0, which itself sits at height * 0.215.
                    Vector3 mPos = mBroadcastBack[0].transform.localPosition;
                    mPos.y += 27;
                    mEffect2.transform.localPosition = mPos;
                    mEffect2.SetActive(true);

                    durance = SetBroadcast();
                }
            }
        }
        else
        {
            durance = SetBroadcast();
        }

        TimerManager.AddTimer("Broad", durance, OnBroadTimer);
    }

    /// <summary>
    /// Runs after the type 1 sweep: hides the effect, starts the text scroll and times Broad by the
    /// returned scroll duration. Does nothing if the view is gone.
    /// </summary>
    private void OnEffectTimer()
    {
        if (mEffect == null || !GUIManager.HasView<SystemText>())
        {
            return;
        }
        mEffect.SetActive(false);
        TimerManager.AddTimer("Broad", SetBroadcast(), OnBroadTimer);
    }

    /// <summary>
    /// Ends the current broadcast by hiding effect 2, bar 0 and the animation. It drops the head
    /// line, clears isBroadPlaying and plays the next line, if any.
    /// </summary>
    private void OnBroadTimer()
    {
        if (mEffect2 != null && mEffect2.activeSelf)
        {
            mEffect2.SetActive(false);
        }

        if (mBroadcastBack != null && mBroadcastBack[0] != null)
        {
            mBroadcastBack[0].gameObject.SetActive(false);
        }

        if (mAnimation != null)
        {
            mAnimation.gameObject.SetActive(false);
        }

        if (mBroadcastInfo != null && mBroadcastInfo.Count > 0)
        {
            mBroadcastInfo.Remove(mBroadcastInfo[0]);
        }

        isBroadPlaying = false;
        if (mBroadcastInfo != null && mBroadcastInfo.Count > 0)
        {
            BroadcastPlay();
        }
    }

    /// <summary>
    /// Pops a broadcast label, fills it with the head line and scrolls it from x 250 to -(width +
    /// 500). Returns -1 if the template, the pooled object or the label is missing.
    /// </summary>
    private float SetBroadcast()
    {
        if (broadcastObj == null)
        {
            return -1;
        }
        GameObject broadcastGo = PoolManager.PopPrefab(PoolManager.PoolKey.Prefab_SystemText_BROADCAST);
        if (broadcastGo == null)
        {
            return -1;
        }

        broadcastGo.transform.parent = mBroadcastArea.transform;

        UILabel label = broadcastGo.GetComponent<UILabel>();
        if (label == null)
        {
            return -1;
        }

        if (mBroadcastInfo[0].StartsWith("1Special"))
        {
            // Both special prefixes are eight characters long, so Substring(8) removes them; two
            // spaces are appended in every case.
            label.text = UtilTools.StringBuilder(mBroadcastInfo[0].Substring(8, mBroadcastInfo[0].Length - 8), "  ");
        }
        else if (mBroadcastInfo[0].StartsWith("2Special"))
        {
            label.text = UtilTools.StringBuilder(mBroadcastInfo[0].Substring(8, mBroadcastInfo[0].Length - 8), "  ");
        }
        else
        {
            label.text = UtilTools.StringBuilder(mBroadcastInfo[0], "  ");
        }

        float durance = 0f;
        // For Thailand the label gets a width of 12 per character and grows in height to fit; 50
        // characters give 600.
        if (Language.LanguageVersion == Language.LanguageType.Thailand)
        {
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.SetDimensions(label.text.Length * 12, label.height);
        }

        Vector3 pos = Vector3.zero;
        pos.x = 250;
        pos.y = mbroadCastPercent * height;
        pos.z = 0;
        broadcastGo.transform.localPosition = pos;
        broadcastGo.transform.localScale = Vector3.one;
        broadcastGo.SetActive(true);
        pos.x = -(label.width + 500);
        pos.y = mbroadCastPercent * height;
        pos.z = 0;
        // The duration is the end x times 0.01, not the distance from 250: a 700-wide label ends
        // at -1200 and scrolls for 12 seconds.
        durance = Mathf.Abs(pos.x) * 0.01f;
        Vector3 posOrigin = pos;
        TweenerManager.Instance.BeginPosition(broadcastGo, durance, posOrigin);
        string timerName = "Effect_SetBroadcast" + UnityEngine.Time.time;
        TimerManager.AddDelayTimer(timerName, durance, SetPushPool_SetBroadcast, broadcastGo);

        return durance;
    }

    /// <summary>
    /// Returns the scrolled label to the BROADCAST pool.
    /// </summary>
    void SetPushPool_SetBroadcast(params object[] args)
    {
        GameObject broadcastGo = args[0] as GameObject;
        if (broadcastGo != null)
        {
            PoolManager.PushPrefab(PoolManager.PoolKey.Prefab_SystemText_BROADCAST, broadcastGo);
        }
    }

	/// <summary>
	/// Scrolls the head GM line over bar 2 from x 450 to -(width + 450), at 0.012 seconds per unit
	/// of the end x. A 550-wide line ends at -1000 and runs 12 seconds, and the GMCCB timer with
	/// the same duration moves the queue on.
	/// </summary>
	public void GMCCPlay()
	{
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.GuildTeam)
        {
            return;
        }

		if(mGMCCInfo.Count < 1)
			return;

        GameObject gmccBkgd = null;
        gmccBkgd = PoolManager.PopPrefab(PoolManager.PoolKey.Prefab_SystemText_BROADCAST);
        if (gmccBkgd == null)
        {
            return;
        }

        gmccBkgd.transform.parent = mBroadcastArea.transform;
        UILabel label = gmccBkgd.GetComponent<UILabel>();
        if (label == null)
        {
            return;
        }

        // [ff0000] and [-] are NGUI colour tags that turn the line red.
        label.text = UtilTools.StringBuilder("[ff0000]", mGMCCInfo[0], "[-]","  ");

        Vector3 pos = Vector3.zero;

        pos.x = 450;
        pos.y = mGMCCCastPercent * height;
        pos.z = 0;
        gmccBkgd.transform.localPosition = pos;
        gmccBkgd.transform.localScale = Vector3.one;
        gmccBkgd.SetActive(true);

        // Bar 2 takes the GM label's y at x 0.
        mBroadcastBack[2].gameObject.SetActive(true);
        pos.x = 0;
        pos.y = gmccBkgd.transform.localPosition.y;
        pos.z = 0;
        mBroadcastBack[2].transform.localPosition = pos;

        pos.x = -(label.width + 450) ;
        pos.y = gmccBkgd.transform.localPosition.y;
        pos.z = 0;

        Vector3 orignalPos = pos;
        float durance = Mathf.Abs(pos.x) * 0.012f;
        TweenerManager.Instance.BeginPosition(gmccBkgd, durance, orignalPos);
        string timerName = "GMCCB_GMCCPlay" + UnityEngine.Time.time;
        TimerManager.AddDelayTimer(timerName, durance, SetPushPool_GMCCPlay, gmccBkgd);

        TimerManager.AddTimer("GMCCB", durance, OnGMCCBTimer);
	}

    void SetPushPool_GMCCPlay(params object[] args)
    {
        GameObject gmccBkgd = args[0] as GameObject;
        if (gmccBkgd != null)
        {
            PoolManager.PushPrefab(PoolManager.PoolKey.Prefab_SystemText_BROADCAST, gmccBkgd);
        }
    }

	/// <summary>
	/// Hides bar 2, drops the GM line just shown and plays the next one; it returns without
	/// touching the queue if the view is gone.
	/// </summary>
	private void OnGMCCBTimer()
	{
		if(!GUIManager.HasView<SystemText>())
			return;
		
		if(mBroadcastBack[2] != null)
		{
			mBroadcastBack[2].gameObject.SetActive(false);
		}

		if(mGMCCInfo != null && mGMCCInfo.Count > 0)
		{
			mGMCCInfo.Remove(mGMCCInfo[0]);
		}

		if(mGMCCInfo != null && mGMCCInfo.Count > 0)
		{
			GMCCPlay();
		}
	}

    /// <summary>
    /// Clears the named timers, drops widget references and empties the queues before the base
    /// teardown.
    /// </summary>
    public override void OnDestroy()
    {
        TimerManager.ClearTimerWithPrefix("GMCCB");
        TimerManager.ClearTimerWithPrefix("SystemText_mCache");
        TimerManager.ClearTimerWithPrefix("Capital");
        TimerManager.ClearTimerWithPrefix("Forge");
        TimerManager.ClearTimerWithPrefix("ForgeList");
        TimerManager.ClearTimerWithPrefix("Effect");
        TimerManager.ClearTimerWithPrefix("RedPack_Tip");

        mBroadcastArea = null;
        for (int i = 0; i < 3; ++i)
        {
            mBroadcastBack[i] = null;
        }
        mBroadcastBack = null;
        mAnimation = null;
        mRedPackArea = null;
        mRedPackBack = null;
        mForgeArea = null;
        mEffect = null;
        mEffect2 = null;
        mlblNormal = null;
        mlblArt = null;
        allServerHorn = null;
        allServerHornLbl = null;
        allServerHornSpr = null;
        broadcastObj = null;
        redpackObj = null;
        artLabel = null;
        if (mRedPackInfo != null)
        {
            mRedPackInfo.Clear();
        }
        if (mTaskInfo != null)
        {
            mTaskInfo.Clear();
        }
        if (mHornInfo != null)
        {
            mHornInfo.Clear();
        }
        if (mBroadcastInfo != null)
        {
            mBroadcastInfo.Clear();
        }
        if (mGMCCInfo != null)
        {
            mGMCCInfo.Clear();
        }
        if (mForgeInfo != null)
        {
            mForgeInfo.Clear();
        }
        if (mSystemTipInfo != null)
        {
            mSystemTipInfo.Clear();
        }
        if (mForgeLabelObj != null)
        {
            mForgeLabelObj.Clear();
        }
        uiCamera = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Same sizing as OnSetFrameWidth, used for forge lines.
    /// </summary>
    public void OnSetFrameWidth_ForgeLabelEffect(VarStore args)
    {
        if (args == null || args.GetParamsCount() != 2)
        {
            args.Collect();
            return;
        }
        UISprite sprite = args[0] as UISprite;
        UILabel label = args[1] as UILabel;
        args.Collect();
        if (sprite == null || label == null)
        {
            return;
        }
        sprite.width = label.width + 30;
        sprite.height = label.height + 20;
    }

    /// <summary>
    /// CallViewFunc target: args[0] is the text, which is wrapped in a pooled PromptType with style
    /// NONE and queued through AddText; only args[0] is read.
    /// </summary>
    public static void CallShowNoneSystemText(IView view, params object[] args)
    {
        if (args != null)
        {
            string strContext = args[0] as string;
            SystemText st = view as SystemText;
            if (st != null)
            {
                PromptType type = PoolManager.PopObject<PromptType>(PoolManager.PoolKey.PromptType);
                type.top = false;
                type.content = strContext;
                type.style = PromptType.Style.NONE;
                st.AddText(type);
            }
        }
    }
    /// <summary>
    /// Opens the view if needed, then routes the text to CallShowNoneSystemText.
    /// </summary>
    public static void ShowNoneSystemText(string content)
    {
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(CallShowNoneSystemText, content);
    }

    /// <summary>
    /// The showTime value is passed after the text, and CallShowNoneSystemText reads only args[0].
    /// </summary>
    public static void ShowNoneSystemText(string content, float showTime)
    {
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(CallShowNoneSystemText, content, showTime);
    }

    /// <summary>
    /// Opens the view if needed and queues a pooled PromptType with the given style, OK by default,
    /// through CreateSystemTextCallback.
    /// </summary>
    public static void ShowMsgTips(string strContent, PromptType.Style style = PromptType.Style.OK)
    {
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }

        PromptType type = PoolManager.PopObject<PromptType>(PoolManager.PoolKey.PromptType);
        type.top = false;
        type.content = strContent;
        type.style = style;

        GUIManager.CallViewFunc<SystemText>(CreateSystemTextCallback, type);
    }

    /// <summary>
    /// Queues the tip only when the view and a PromptType argument are both present; otherwise the
    /// call does nothing.
    /// </summary>
    static void CreateSystemTextCallback(IView pView, params object[] args)
    {
        SystemText systemtext = pView as SystemText;
        if (systemtext != null && args != null &&args.Length > 0)
        {
            PromptType type = args[0] as PromptType;
            if (type != null)
            {
                systemtext.AddText(type);
            }
        }
    }
}
