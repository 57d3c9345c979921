/*
 * Drives the arena screen. OnShow registers for arena server messages and requests the player's
 * own standing and the challenger candidates. OnAthleticsRecive parses each reply: self info fills
 * the title and counters, and a candidate list becomes roles fed into the custom grid. The grid's
 * OnGridChange callback binds each row and maps its challenge button and model locator back to the
 * role. Models are built later through staggered timers and are placed, scaled and animated in
 * OnAssemblerComplete. The lookup maps are created in OnShow and set to null in OnHide, so grid
 * binding and challenge clicks rely on OnShow having run first.
 */
using UnityEngine;
using SysUtils;
using System;
using System.Collections.Generic;

public class AthleticsPanel : IView
{
    /// <summary>
    /// Name of the refresh cooldown timer. OnClick checks for it to block repeated refreshes, and
    /// OnHide destroys it.
    /// </summary>
    const string Key = "AthleticsTimeCount";
    /// <summary>
    /// One candidate as unpacked by ResovleRole. Instances are keys in modelShow and are compared
    /// by reference, so every candidate reply produces new keys.
    /// </summary>
    private class AthleticsRole
    {
        public int rank_no;//排名
        public string player_uid;//角色唯一ID
        public string player_account;
        public string player_name;//角色名称
        public int player_career;//角色职业
        public int player_sex;//角色性别
        public int player_nation;//角色国家
        public int player_fight_power;//角色战斗力
        public int player_level;//角色等级
        public int player_arena_state;//是否在被挑战
        public string player_cloth;
        public string player_weapon;
        public string player_wing;
        public string player_modelId;
    }
    /// <summary>
    /// Sub-command codes sent as the int after the arena message header and read back as subcmd in
    /// OnAthleticsRecive. Only SELF_INFO, GET_CANDIDATE and CHALLENGE_SOMEONE are used in this
    /// class.
    /// </summary>
    public enum SERVER_SUB_AREAN {
        ARENA_SUB_MSG_SELF_INFO			   =  1,//自己排名信息
        ARENA_SUB_MSG_ROLE_RANK			   =  2,//成功挑战某人
        ARENA_SUB_MSG_GET_CANDIDATE		   =  3,//得到三个侯选的角色信息

        ARENA_SUB_MSG_CHALLENGE_SOMEONE	   =  4,//挑战某人请求
        ARENA_SUB_MSG_BUY_CHANCE		   =  5,//买次数请求，返回自身fighter的信息
        ARENA_SUB_MSG_COUNTDOWN_BEFORE_FIGHT = 6,//挑战倒计时
        ARENA_SUB_MSG_FIGHT                =  7,//挑战时各帧下发的信息，具体内容由竞技场场景维护
        ARENA_SUB_MSG_CHALLENGE_END	       =  8,//挑战战斗结束后自身的上下文，CMF_EndInfo
        ARENA_SUB_MSG_LEAVE			       =  9,//退出竞技场场景
    }

    UIGrid mUIGrid;
    UILabel rankValue;
    UILabel goulValue;
    UILabel numValue;
    UILabel attackValue;
    UILabel title;
    UIButton rankBtn;
    UIButton goulBtn;
    UIButton awardBtn;
    UIButton refreshBtn;
    UIButton closeBtn;
    /// <summary>
    /// Maps each row's challenge button object to that row's role, so OnClick can tell which
    /// candidate was picked.
    /// </summary>
    Dictionary<GameObject, AthleticsRole> buttonPairRoles;
    /// <summary>
    /// Maps each row's model locator transform to its role. DelayCreateModels walks this map to
    /// build one model per locator.
    /// </summary>
    Dictionary<Transform, AthleticsRole> bottomPairRoles;
    /// <summary>
    /// Records which role objects already had a model assembly started, so CreateModel starts at
    /// most one per role.
    /// </summary>
    Dictionary<AthleticsRole, bool> modelShow;
    /// <summary>
    /// Assembled model objects collected in OnAssemblerComplete so DestroyModels can dispose of
    /// them.
    /// </summary>
    List<GameObject> destoryobjects;
    /// <summary>
    /// Player's own rank from the self-info reply. A value of 0 makes every challenge button
    /// visible.
    /// </summary>
    int mCurRank = 0;
    /// <summary>
    /// Record name from the self-info reply. It selects the title text and is passed to the rank
    /// panel; while it is empty the rank button does nothing.
    /// </summary>
    string mcurRecordName = string.Empty;
    public AthleticsPanel()
        : base("AthleticsPanel")
    {
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
        // The mask is sized to 1010 by 550.
        Vector3 mask_Size = Vector3.zero;
        mask_Size.x = 1010f;
        mask_Size.y = 550f;
        this.maskSize = mask_Size;
        bAdaptUIZ = true;
    }
    /// <summary>
    /// 是否在竞技场场景
    /// </summary>
    /// <returns></returns>
    public static bool IsCheckAthieticsSecene()
    {
        return GameSceneManager.sceneFuncType == "ArenaScene";
    }
    public override void OnStart()
    {
        destoryobjects = new List<GameObject>();
        // The grid runs in custom mode: UpdateCustomView calls OnGridChange for each row, and
        // OnSelectItem is an empty handler.
        mUIGrid = GetChild<UIGrid>("ScrollView/UIGrid");
        mUIGrid.enabled = true;
        mUIGrid.BindCustomCallBack(OnGridChange);
        mUIGrid.SelectItem = OnSelectItem;
        mUIGrid.StartCustom();
        title = GetChild<UILabel>("UIFrame/Title");
        closeBtn = GetChild<UIButton>("UIFrame/CloseButton");
        rankValue = GetChild<UILabel>("Controll/rankValue");
        goulValue = GetChild<UILabel>("Controll/goulValue");
        numValue = GetChild<UILabel>("Controll/numValue");
        attackValue = GetChild<UILabel>("Controll/attackValue");
        rankBtn = GetChild<UIButton>("Controll/rankBtn");
        goulBtn = GetChild<UIButton>("Controll/goulBtn");
        awardBtn = GetChild<UIButton>("Controll/awardBtn");
        refreshBtn = GetChild<UIButton>("Controll/Panel/refreshBtn");
    }
    void OnSelectItem(int iSelect, bool active, bool select)
    { 
    }
    void OnGridChange(UIGridItem item)
    {
        if (item == null)
            return;
        AthleticsRole role = (item.oData as AthleticsRole);
        // Row scripts are read by position, so the item prefab must list them in this order:
        // title, fight power, rank, challenge button, level, locator, background.
        int index = 0;
        UILabel titleL = item.mScripts[index++] as UILabel;
        UINumLabel zdlL = item.mScripts[index++] as UINumLabel;
        UILabel rankL = item.mScripts[index++] as UILabel;
        UIButton challengeBtn = item.mScripts[index++] as UIButton;
        UILabel levelL = item.mScripts[index++] as UILabel;
        UISprite locatorSprite = item.mScripts[index++] as UISprite;
        UITexture bottomBack = item.mScripts[index++] as UITexture;
        if (challengeBtn != null)
        {
            // The button shows only for candidates ranked above the player, or for all candidates
            // when mCurRank is 0. With mCurRank 10, a rank-7 candidate is challengeable and a
            // rank-12 one is not.
            challengeBtn.gameObject.SetActive(mCurRank == 0 || mCurRank > role.rank_no);
            buttonPairRoles[challengeBtn.gameObject] = role;
        }
        titleL.text = role.player_name;
        zdlL.WriteConstomNumText(role.player_fight_power.ToString(),"zdl",string.Empty);
        rankL.text = role.rank_no.ToString();
        levelL.text = role.player_level.ToString();
        UtilTools.SetMainTexture(bottomBack, UtilTools.StringBuilder(ResourceDefine.AchieticsPath, "jingjichangbeijing"));


        if (locatorSprite != null)
        {
            bottomPairRoles[locatorSprite.transform] = role;
        }
        // Model creation is deferred to a timer instead of being done per row, so it runs over
        // every locator gathered in bottomPairRoles.
        TimerManager.AddTimer("DelayCreateModels", 0f,DelayCreateModels);
    }
    /// <summary>
    /// 延迟创建模型
    /// </summary>
    void DelayCreateModels()
    {
        if (bottomPairRoles != null)
        {
            // Locators are loaded 0.05 s apart: the first at 0, the second at 0.05 and the third
            // at 0.1. Each timer name embeds its delay, so every locator gets a distinct name.
            float time = 0f;
            foreach (KeyValuePair<Transform, AthleticsRole> item in bottomPairRoles)
            {
                TimerManager.AddTimer( UtilTools.StringBuilder("DelayCreateModels_", time), time, SpearateLoadModels, item.Value,item.Key);
                time += 0.05f;
            }
        }
    }
    /// <summary>
    /// 地图和人物分开组合，会闪了一下
    /// </summary>
    /// <param name="args"></param>
    void SpearateLoadModels(params object[] args)
    {
        // Expects exactly the role and then the locator, as DelayCreateModels passes them. Any
        // other argument shape is ignored.
        if (args != null && args.Length == 2)
        {
           AthleticsRole role = args[0] as AthleticsRole;
            Transform parent = args[1] as Transform;

           // Existing model children are removed from the locator first, so a refresh does not
           // stack a new model on an old one.
           int childrenCount = parent.childCount;
           for (int i = 0; i < childrenCount; i++)
           {
               GameObject go = parent.GetChild(i).gameObject;
               AssemblerControl.DestoryAssembleModel(go);
           }
           CreateModel(role, parent);
        }
    }
    public override void OnShow()
    {
        base.OnShow();
        // The maps are rebuilt on every show because OnHide sets them to null.
        modelShow = new Dictionary<AthleticsRole, bool>();
        bottomPairRoles = new Dictionary<Transform, AthleticsRole>();
        buttonPairRoles = new Dictionary<GameObject, AthleticsRole>();
        // The callback is registered before the two requests are sent, so their replies are
        // handled.
        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_ARENA_MSG, OnAthleticsRecive);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ARENA_MSG, (int)SERVER_SUB_AREAN.ARENA_SUB_MSG_SELF_INFO);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ARENA_MSG, (int)SERVER_SUB_AREAN.ARENA_SUB_MSG_GET_CANDIDATE);
    }
    public override void OnHide()
    {
        // Models are destroyed and the cooldown is stopped first. OnTimerCount(0) then re-enables
        // the refresh button and clears its label before the maps are dropped and the callback is
        // unregistered.
        DestroyModels();
        TimerManager.DestroyTimer(Key);
        OnTimerCount(0);
        base.OnHide();
        if (buttonPairRoles != null)
        {
            buttonPairRoles.Clear();
            buttonPairRoles = null;
        }
        if (bottomPairRoles != null)
        {
            bottomPairRoles.Clear();
            bottomPairRoles = null;
        }
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_ARENA_MSG, OnAthleticsRecive);
        GUIBackManager.ShowBack();
        Instance.Get<LightShaderConst>().SetLightConst(-1);
    }
    /// <summary>
    /// Tick callback for the refresh cooldown. A positive count is written on the button label; a
    /// count of zero or less re-enables the button and blanks the label.
    /// </summary>
    void OnTimerCount(int count, params object [] args)
    {
        if (refreshBtn != null)
        {
            UILabel subL = IView.GetChild<UILabel>("Label", refreshBtn.gameObject);
            if (count <= 0)
            {
                refreshBtn.isEnabled = true;
                subL.text = string.Empty;
            }
            else 
            {
                subL.text = count.ToString();
            }
        }
    }
    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        // Refresh is ignored while the cooldown timer exists. Otherwise the button is disabled, a
        // 3-second count timer starts, and a new candidate list is requested.
        if (sender == refreshBtn.gameObject)
        {
            if (!TimerManager.IsHaveTimer(Key))
            {
                refreshBtn.isEnabled = false;
                TimerManager.AddTimerCount(Key, 3f, OnTimerCount);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ARENA_MSG, (int)SERVER_SUB_AREAN.ARENA_SUB_MSG_GET_CANDIDATE);
            }
        }
        else if (sender == closeBtn.gameObject)
        {
            Hiding();
        }
        else if (sender == rankBtn.gameObject)
        {
            if (!string.IsNullOrEmpty(mcurRecordName))
            {
                GUIManager.ShowView<AthieticsRankPanel>(mcurRecordName);
            }

        }
        else if (buttonPairRoles.ContainsKey(sender))
        {
            AthleticsRole role = buttonPairRoles[sender];
            OnChallengeSomeOne(role);
        }
        else if (awardBtn.gameObject == sender)
        {
            if (!GUIManager.HasView<AthieticsAwardPanel>())
                GUIManager.DestroyView<AthieticsAwardPanel>();
            GUIManager.ShowView<AthieticsAwardPanel>();
        }
        else if (goulBtn.gameObject == sender)
        {
            if (!GUIManager.HasView<EquipmenetShopPanel>())
                GUIManager.DestroyView<EquipmenetShopPanel>();
            // Opens the exchange shop with the ShengWang exchange type.
            GUIManager.ShowView<EquipmenetShopPanel>((int)EquipmentExchangeManager.EXCHANGE_TYPE.ShengWang);
        }
    }
    void OnChallengeSomeOne(AthleticsRole role)
    {
        // The challenge is sent with the candidate's name as a wide string. In NationWarFight
        // scene mode a system text is shown instead and nothing is sent.
        if (NationData.GetSceneMode() != SceneMode.NationWarFight)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ARENA_MSG,
                (int)SERVER_SUB_AREAN.ARENA_SUB_MSG_CHALLENGE_SOMEONE,
                WideString.ToWideString(role.player_name));
        }
        else
        {
            SystemText.ShowNoneSystemText(TextManager.GetString("sys_secret_scene_17"));
        }
    }
    void DestroyModels()
    {
        for(int i = 0 ; i < destoryobjects.Count; i ++)
        {
            AssemblerControl.DestoryAssembleModel(destoryobjects[i]);
        }
    }
    /// <summary>
    /// Index 2 holds the sub-command, and the payload follows it.
    /// </summary>
    void OnAthleticsRecive(VarList args)
    {
        int argIndex = 2;
        int subcmd = args.GetInt(argIndex++);
        if (subcmd == (int)SERVER_SUB_AREAN.ARENA_SUB_MSG_GET_CANDIDATE)
        {
            // The candidate payload is a count, a span length, then count blocks of that length.
            // At most three are read, so a count of 5 shows only 3.
            int count = args.GetInt(argIndex++);
            if (count > 0)
            {
                count = Mathf.Min(3,count);
                // Each candidate occupies a fixed span of len entries, so argIndex jumps by len per
                // role regardless of how many fields ResovleRole consumes.
                int len = args.GetInt(argIndex++);
                // The grid and the locator map are cleared before new rows are added, so locators
                // from earlier rows are not reused.
                mUIGrid.ClearCustomGrid();
                bottomPairRoles.Clear();
                for (int i = 0; i < count;i ++)
                {
                    // The subcmd, count and len are read from indices 2 to 4, so the first role
                    // starts at 5. With len 14, the second starts at 19 and the third at 33.
                    mUIGrid.AddCustomData(ResovleRole(argIndex,args));
                    argIndex += len;
                }
                mUIGrid.UpdateCustomView();
            }
        }
        else if (subcmd == (int)SERVER_SUB_AREAN.ARENA_SUB_MSG_SELF_INFO)
        {
            // Self-info fields come in a fixed order: own_consume, fix_goods, current rank,
            // previous rank, a 64-bit courage count, record name and award key.
            int own_consume = args.GetInt(argIndex++);
            int fix_goods = args.GetInt(argIndex++);
            mCurRank = args.GetInt(argIndex++);
            int oldRank = args.GetInt(argIndex++);
            Int64 courageCount = args.GetInt64(argIndex++);
            mcurRecordName = args.GetString(argIndex++);
            string awardKey = args.GetString(argIndex++);
            #region 时时更新
            // The title is chosen by comparing the record name with three config entries. If none
            // match, the previous title stays.
            if (mcurRecordName == GameConfigManager.GetConfigDataById("AthleticsLowRecord"))
            {
                title.text = TextManager.GetString("UI230101");
            }
            else if (mcurRecordName == GameConfigManager.GetConfigDataById("AthleticsMiddleRecord"))
            {
                title.text = TextManager.GetString("UI230102");
            }
            else if (mcurRecordName == GameConfigManager.GetConfigDataById("AthleticsHighRecord"))
            {
                title.text = TextManager.GetString("UI230103");
            }
            rankValue.text = TextManager.GetString("UI230112", mCurRank);
            goulValue.text = TextManager.GetString("UI230112", courageCount);
            // numValue shows fix_goods minus own_consume; for example, 5 and 2 give 3.
            numValue.text = TextManager.GetString("UI230112", fix_goods - own_consume);
            // attackValue shows the previous rank (oldRank), not the current one.
            attackValue.text = TextManager.GetString("UI230112", oldRank.ToString());
            #endregion
            // A non-empty award key opens the congratulations panel with that key.
            if (!string.IsNullOrEmpty(awardKey))
            {
                GUIManager.ShowView<AthieticsCongratulationsPanel>(awardKey);
            }
        }
    }
    /// <summary>
    /// Reads 14 consecutive fields starting at p, in the server's order. The name is read as a wide
    /// string; the other text fields are plain strings.
    /// </summary>
    AthleticsRole ResovleRole(int p, VarList args)
    {
        AthleticsRole role = new AthleticsRole();
        role.rank_no = args.GetInt(p++);
        role.player_uid = args.GetString(p++);
        role.player_account = args.GetString(p++);
        role.player_name = args.GetWideStr(p++);
        role.player_career = args.GetInt(p++);
        role.player_sex = args.GetInt(p++);
        role.player_nation = args.GetInt(p++);
        role.player_fight_power =args.GetInt(p++);
        role.player_level =args.GetInt(p++);
        role.player_arena_state = args.GetInt(p++);
        role.player_cloth = args.GetString(p++);
        role.player_weapon = args.GetString(p++);
        role.player_wing = args.GetString(p++);
        role.player_modelId = args.GetString(p++);
        return role;
    }
    void CreateModel(AthleticsRole role , Transform parent)
    {
        if (role == null)
            return;

        // The role is marked before assembly starts, so a second call made before completion is
        // skipped.
        if (!modelShow.ContainsKey(role) || modelShow[role] == false)
        {
            string weaponId = AssemblerControl.GetWeaponModel(role.player_modelId, role.player_weapon);
            AssemblerControl.AssembleRole wrapper = new AssemblerControl.AssembleRole();
            wrapper.weaponId = weaponId;
            wrapper.clothId = role.player_cloth;
            wrapper.strModel = role.player_modelId;
            wrapper.wingId = role.player_wing;
            wrapper.callFunc = OnAssemblerComplete;
            wrapper.parent = parent;
            wrapper.uid = role.player_uid;
            modelShow[role] = true;
            AssemblerControl.AssembleRoleModel(wrapper);
        }
    }
    void OnAssemblerComplete(AssemblerControl.AssembleRole assemb)
    {
        // Results that are null or unfinished are ignored.
        if (assemb == null || assemb.isFinished == false)
            return;
        string uid = assemb.uid;
        Transform parent = assemb.parent;
        Vector3 scale = assemb.fbxObj.transform.localScale;

        // The model's original x scale is kept as the divisor for the particle factor below.
        // Values under 0.01 are treated as 1.
        float srcscale = scale.x;
        if (srcscale < 0.01f)
            srcscale = 1f;
        assemb.fbxObj.transform.parent = parent;
        assemb.fbxObj.name = UtilTools.StringBuilder("FBX-", uid);
        // The local scale is multiplied by 100 under the UI locator; a scale of 1 becomes 100.
        assemb.fbxObj.transform.localScale = scale * 100f;
        if(destoryobjects != null)
        destoryobjects.Add(assemb.fbxObj);

        Vector3 pos = Vector3.zero;
        pos.z = -180f;
         Vector3 rot = Vector3.zero;
         rot.y = 180f;
         assemb.fbxObj.transform.localRotation = Quaternion.Euler(rot);
        assemb.fbxObj.transform.localPosition = pos;
        UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));
        UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);
        // The factor is the model's world x scale divided by its original scale. It is applied to
        // the model's particles now, and to effects that load later through the callback below.
        float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / srcscale;
        NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);
        ModelLoadEffect[] loadeffects = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
        if (loadeffects != null && loadeffects.Length > 0)
        {
            for (int i = 0; i < loadeffects.Length; i++)
            {
                loadeffects[i].LoadModelComplete = (GameObject effect) =>
                {
                    if (effect)
                    {
                        NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                        UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                    }
                };
            }
        }
        assemb.fbxObj.SetActive(true);
        AnimationProxy anim = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();
        assemb.fbxObj.AddComponent<ModelIdleLoop>();
        UtilTools.ChangeShader(assemb.fbxObj);
        // The light constant is set to 2 once a model is shown; OnHide sets it back to -1.
        Instance.Get<LightShaderConst>().SetLightConst(2);
        Instance.Get<ActionControl>().DoAction(anim, ActionName.AC_STAND3, string.Empty);
    }
    public override void OnDestroy()
    {
        // Releases UI references and the model map, then disposes of assembled models before the
        // base teardown.
        mUIGrid = null;
        rankValue = null;
        goulValue = null;
        numValue = null;
        attackValue = null;
        title = null;
        rankBtn = null;
        goulBtn = null;
        awardBtn = null;
        refreshBtn = null;
        closeBtn = null;
        if (buttonPairRoles != null)
        {
            buttonPairRoles.Clear();
        }
        if (bottomPairRoles != null)
        {
            bottomPairRoles.Clear();
        }
        if (modelShow != null)
        {
            modelShow.Clear();
            modelShow = null;
        }
        DestroyModels();
        base.OnDestroy();
    }
}
