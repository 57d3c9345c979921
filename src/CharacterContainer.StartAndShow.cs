/*
 * Builds and refreshes the main in-game HUD: the player's status panel, the bottom main-menu tabs,
 * the activity buttons, the experience bar and the ping and battery bar. OnStart looks up every
 * child widget once by its hierarchy path and stores it in a field. It registers the menu tabs in
 * functionButtons and the activity buttons in mDicFunBtn. OnShow runs when the view is shown and
 * depends on those fields, such as UI_xingxing_0827, fightLogo, mLeftBottomTab and m_DropDownBG,
 * so OnStart is expected to have run first. OnShow attaches UI effects, may open the shop once,
 * starts the ping and battery timers, and hooks callbacks that later toggle the bottom-left bar
 * and the cross-boss state.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using ZenvaLor;
using UnityEngine;
using LibLoader;

public partial class CharacterContainer : MainViewContainer
{
    /// <summary>
    /// One-time lookup of all HUD nodes; later code reads the stored fields instead of searching
    /// the hierarchy again.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();

        mLeftBottomTab = GetChild("LeftBottomTab");
        mlbTime = this.GetChild<UILabel>("LeftBottomTab/TimeLabel");
        mlbPing = this.GetChild<UILabel>("LeftBottomTab/PingLabel");
        mSPbattery = this.GetChild<UISprite>("LeftBottomTab/BatteryBar/BatteryIn");
        // Records the battery sprite's width as laid out in the prefab, before anything in this
        // method changes it.
        mSpBatteryWidth = mSPbattery.width;

        #region 左上角显示
        leaderObj = GetChild("Icon/role/LeaderFlag");//队长图标
        headPhoto = this.GetChild<UISprite>("Icon/role/Head");//主角头像
        nameLabel = this.GetChild<UILabel>("Enable/hp/role/PlayerName");//主角名称
        hpLabel = this.GetChild<UILabel>("Enable/hp/role/Hp/label");//血量
        mChangeJobParent = GetChild("Enable/hp/role/ChangeJobTimeOut");//转职容器
        // The transfer countdown container is optional in the layout, so it is hidden only when
        // found; the label under it is still looked up without a check.
        if (mChangeJobParent != null)
        {
            mChangeJobParent.SetActive(false);
        }
        mChangeJobTimeCountDown = this.GetChild<UILabel>("Enable/hp/role/ChangeJobTimeOut/Label");//转职倒计时
        hpfore = this.GetChild<UISprite>("Enable/hp/role/Hp/Progress Bar/Foreground");//血量条

        // The same node is fetched twice, once for its TweenWidth and once for its UISprite,
        // because one object carries both the HP animation and its bar graphic.
        hpAni = this.GetChild<TweenWidth>("Enable/hp/role/Hp/Progress Bar/HPAnimation");
        hpAnisp = this.GetChild<UISprite>("Enable/hp/role/Hp/Progress Bar/HPAnimation");//血量动画条

        mGuardNode = GetChild("Enable/hp/role/GuardHp");//宠物
        hpGuardLabel = this.GetChild<UILabel>("Enable/hp/role/GuardHp/label");
        hpGuardfore = this.GetChild<UISprite>("Enable/hp/role/GuardHp/Progress Bar/Foreground");
        levelLabel = this.GetChild<UILabel>("Icon/role/Level");//等级
        vipLevel = this.GetChild<UINumLabel>("Icon/role/Vip/Viplevel");//VIP Level
        attackLabel = this.GetChild<UINumLabel>("Enable/hp/role/Attacklabel");//攻击力
        mRankSprite = this.GetChild<UISprite>("Enable/hp/role/RankSprite");//跨服竞技场挑战排名
        // The rank sprite starts hidden and has no null guard, so this path must exist in the
        // prefab or this line throws.
        mRankSprite.gameObject.SetActive(false);
        GloryObject = GetChild("Enable/hp/role/GloryObject");//荣耀国王显示
        GloryLevelLbl = this.GetChild<UINumLabel>("Enable/hp/role/GloryObject/GloryLevelLbl");
        if (GloryObject != null)
        {
            GloryObject.SetActive(false);
        }

        msprPk = this.GetChild<UISprite>("Enable/hp/role/BtnPK");//PK模式

        if (msprPk != null)
        {
            msprPk.gameObject.SetActive(false);
        }

        m_DropDownBG = this.GetChild<UISprite>("Enable/hp/role/DropDownList/bg");//PK下拉列表bg
        m_DropDownList = GetChild("Enable/hp/role/DropDownList");//PK下拉列表
        // The PK list is collapsed at start, and its three mode buttons are resolved only when the
        // list exists; otherwise m_BtnFree, m_BtnPeace and m_BtnProtector are not assigned here.
        if (m_DropDownList != null)
        {
            ShowDropDownList(false);

            m_BtnFree = GetChild("Enable/hp/role/DropDownList/ziyou");//自由
            m_BtnPeace = GetChild("Enable/hp/role/DropDownList/heping");//和平
            m_BtnProtector = GetChild("Enable/hp/role/DropDownList/huguo");//护国
        }




        fightUp = this.GetChild<UISprite>("Enable/hp/role/up");//战斗力箭头闪烁


        #endregion
        #region 主菜单
        //角色
        GameObject obj = GetChild("tab/TabControlPanel/Btn/Role");
        // Each menu tab is registered only if its node exists, so a layout without a tab leaves it
        // out of functionButtons instead of failing.
        if (obj != null)
        {
            // All tabs share the OnClickFunctionCallback delegate; only the FunctionButtonType and
            // the GameObject differ between entries.
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Character, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //任务
        obj = GetChild("tab/TabControlPanel/Btn/Task");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Task, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //技能
        obj = GetChild("tab/TabControlPanel/Btn/Spell");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Skill, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //强化
        obj = GetChild("tab/TabControlPanel/Btn/Strengthen");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Strengthen, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //铸造
        obj = GetChild("tab/TabControlPanel/Btn/Forge");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Smelt, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //灵宠
        obj = GetChild("tab/TabControlPanel/Btn/Mount");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Mount, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //翅膀
        obj = GetChild("tab/TabControlPanel/Btn/Wing");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Wing, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //好友
        obj = GetChild("tab/TabControlPanel/Btn/Friend");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Friend, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //仙盟
        obj = GetChild("tab/TabControlPanel/Btn/Guid");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Guild, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //国家
        obj = GetChild("tab/TabControlPanel/Btn/Nation");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Nation, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //排行
        obj = GetChild("tab/TabControlPanel/Btn/List");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Rank, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //商店
        obj = GetChild("tab/TabControlPanel/Btn/ExchangeShop");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Shop, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //成就
        obj = GetChild("tab/TabControlPanel/Btn/Achievement");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Achievement, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //邮件
        obj = GetChild("tab/TabControlPanel/Btn/Post");//邮件 QQ
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Email, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //设置
        obj = GetChild("tab/TabControlPanel/Btn/Set");//设置
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Setting, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }


        //仙侣
        obj = GetChild("tab/TabControlPanel/Btn/Lover");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.XianLv, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //宠物
        obj = GetChild("tab/TabControlPanel/Btn/Pet");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Pet, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        //转生
        obj = GetChild("tab/TabControlPanel/Btn/Change");
        if (obj != null)
        {
            functionButtons.Add(new FunctionButtonObject(FunctionButtonType.Change, new OnFunctionButtonClick(OnClickFunctionCallback), obj));
        }
        // List.Sort() without a comparer uses FunctionButtonObject's own comparison, so after this
        // line the list order is that ordering, not the order the tabs were added above.
        functionButtons.Sort();
        #endregion

        #region 左上角活动按钮

        // spr and lbl are scratch variables reused for every activity button below; each pair is
        // copied into a new stFunBtnObj before the next lookup overwrites them.
        UISprite spr = null;
        UILabel lbl = null;
        // 仙缘商店
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ShopButton");
        // The indexer assignment replaces any existing entry for the key instead of throwing the
        // way Dictionary.Add would on a duplicate.
        mDicFunBtn[FunBtnDefine.XianYuan] = new stFunBtnObj(spr, null);

        // 日常任务
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/DailyButton");
        mDicFunBtn[FunBtnDefine.RiChang] = new stFunBtnObj(spr, null);
        // 礼包奖励
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/RewardButton");
        mDicFunBtn[FunBtnDefine.JiangLi] = new stFunBtnObj(spr, null);

        //试炼
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ActivityButton");
        mDicFunBtn[FunBtnDefine.ShiLian] = new stFunBtnObj(spr, null);

        //商城
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ShopItemButton");
        mDicFunBtn[FunBtnDefine.ShangCheng] = new stFunBtnObj(spr, null);

        //兑换商店--手机绑定
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/ExchangeShop");
        mDicFunBtn[FunBtnDefine.ShoujiBangDing] = new stFunBtnObj(spr, null);
        //邀请活动
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/InviteActivity");
        mDicFunBtn[FunBtnDefine.InviteActivity] = new stFunBtnObj(spr, null);
        //扫描二维码
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/ScanQRCode");
        mDicFunBtn[FunBtnDefine.ScanQRCode] = new stFunBtnObj(spr, null);
        // 首充礼包
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/FirstBuy");
        mDicFunBtn[FunBtnDefine.ShouChong] = new stFunBtnObj(spr, null);

        // VIP特权
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/serverActivity");
        mDicFunBtn[FunBtnDefine.HuoDong] = new stFunBtnObj(spr, null);

        // 国战
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/WarButton");
        mDicFunBtn[FunBtnDefine.GuoZhan] = new stFunBtnObj(spr, null);

        // 国王选举
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/SelectionButton");
        mDicFunBtn[FunBtnDefine.GuoWangXuanJu] = new stFunBtnObj(spr, null);


        //世界BOSS
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/WorldBossButton");
        mDicFunBtn[FunBtnDefine.ShiJieBoss] = new stFunBtnObj(spr, null);

        //公会
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/GuildButton");
        mDicFunBtn[FunBtnDefine.GongHui] = new stFunBtnObj(spr, null);

        //领地战
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ManorWarButton");
        mDicFunBtn[FunBtnDefine.ManorWar] = new stFunBtnObj(spr, null);
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ManorWarButton1");
        lbl = this.GetChild<UILabel>("Enable/FunctionBtn/view/Btn/ManorWarButton1/Label");
        // The "...1" prompt variants pair a sprite with a Label for their text, while the plain
        // buttons above store null as their label.
        mDicFunBtn[FunBtnDefine.ManorWarPrompt] = new stFunBtnObj(spr, lbl);

        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/WarButton1");
        lbl = this.GetChild<UILabel>("Enable/FunctionBtn/view/Btn/WarButton1/Label");
        mDicFunBtn[FunBtnDefine.GuoZhanTiShi] = new stFunBtnObj(spr, lbl);

        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/WorldBossButton1");
        lbl = this.GetChild<UILabel>("Enable/FunctionBtn/view/Btn/WorldBossButton1/Label");
        mDicFunBtn[FunBtnDefine.ShiJieBossTiShi] = new stFunBtnObj(spr, lbl);

        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/GuildButton1");
        lbl = this.GetChild<UILabel>("Enable/FunctionBtn/view/Btn/GuildButton1/Label");
        mDicFunBtn[FunBtnDefine.GongHuiTishi] = new stFunBtnObj(spr, lbl);

        // The limited-recharge effect node starts hidden; SetLimitRewardChargeUiEffect later puts
        // an effect under this same transform.
        UI_LimitRechage = GetChild("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/RewardCharge/limitEffecNode");
        UI_LimitRechage.SetActive(false);
        //奖励-累计充值
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/RewardCharge");
        lbl = this.GetChild<UILabel>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/RewardCharge/TimerLabel");
        mDicFunBtn[FunBtnDefine.RewardCharge] = new stFunBtnObj(spr, lbl);
        //活跃度
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/ActivePoint");
        mDicFunBtn[FunBtnDefine.ActivePoint] = new stFunBtnObj(spr, null);

        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/LimitGiftBag");
        lbl = this.GetChild<UILabel>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/LimitGiftBag/TimerLabel");
        mDicFunBtn[FunBtnDefine.LimitGiftBag] = new stFunBtnObj(spr, lbl);
        //每日转盘
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/ServerGift");
        mDicFunBtn[FunBtnDefine.ServerGift] = new stFunBtnObj(spr, null);
        //七天乐
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup/SevenDay");
        mDicFunBtn[FunBtnDefine.QiTianLe] = new stFunBtnObj(spr, null);

        // 限时领宠
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/LimitTimePet");
        mDicFunBtn[FunBtnDefine.LimitTimePet] = new stFunBtnObj(spr, null);
        // 烟花
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/FireworksButton");
        mDicFunBtn[FunBtnDefine.FireWork] = new stFunBtnObj(spr, null);
        // 蜗牛竞速
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/SnailFreeButton");
        mDicFunBtn[FunBtnDefine.SnailFree] = new stFunBtnObj(spr, null);
        // 碎片掉落
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/BenefitsButton");
        mDicFunBtn[FunBtnDefine.Benefits] = new stFunBtnObj(spr, null);
        // Keeps the Benefits button's GameObject in its own field as well as in mDicFunBtn.
        m_BtnBenefits = spr.gameObject;
        // 天下第一
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/GVGButton");
        mDicFunBtn[FunBtnDefine.GVG] = new stFunBtnObj(spr, null);

        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/NationalActivity");
        lbl = this.GetChild<UILabel>("Enable/FunctionBtn/view/Btn/NationalActivity/Label");
        mDicFunBtn[FunBtnDefine.NationalActivity] = new stFunBtnObj(spr, lbl);

        // 天下第一提示按钮
        spr = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/GVGButton1");
        lbl = this.GetChild<UILabel>("Enable/FunctionBtn/view/Btn/GVGButton1/Label");
        mDicFunBtn[FunBtnDefine.GVGTIPS] = new stFunBtnObj(spr, lbl);

        // Drops the scratch reference once the activity buttons are registered.
        spr = null;
        #endregion

        mainFunctionObj = GetChild("tab/TabControlPanel");
        defaultFunctionObj = GetChild("Enable");
        activeFuntionObj = GetChild("Enable/FunctionBtn/view/Btn");
        activeFunctionRoot = GetChild("Enable/FunctionBtn");
        mNwLabel = this.GetChild<UILabel>("Enable/FunctionBtn/view/Btn/WarButton/Label");
        // The war, boss and GVG labels are cleared so no placeholder text from the layout shows
        // before real text is set.
        mNwLabel.text = string.Empty;
        bossLabel = this.GetChild<UILabel>("Enable/FunctionBtn/view/Btn/WorldBossButton/Label");
        bossLabel.text = string.Empty;
        gvgLabel = this.GetChild<UILabel>("Enable/FunctionBtn/view/Btn/GVGButton/Label");
        gvgLabel.text = string.Empty;
        pop = GetChild("Enable/FunctionBtn/up");
        UI_xingxing_0827 = GetChild("Enable/FunctionBtn/view/Btn/FirstBuy/shouchong_Effect");
        UI_LimitPet = GetChild("Enable/FunctionBtn/view/Btn/LimitTimePet/limitEffecNode");

        #region 屏幕底部状态条显示FPS SP
        fpsLabel = this.GetChild<UILabel>("exp/fpslabel");
        // The FPS label starts hidden; OnShow calls Begin_FPS_Show.
        fpsLabel.gameObject.SetActive(false);
        spLabel = this.GetChild<UILabel>("exp/label");
        SPfore = this.GetChild<UISprite>("exp/Progress Bar/Foreground");
        SPAni = this.GetChild<TweenWidth>("exp/Progress Bar/Foreground2");
        SPAnisp = this.GetChild<UISprite>("exp/Progress Bar/Foreground2");
        #endregion


        mBuffIntroduction = this.GetChild<UILabel>("Enable/hp/role/BuffIntroduction");
        mBuffIntroduction.gameObject.SetActive(false);
        mBuffMenuClick = this.GetChild<UILabel>("Enable/hp/role/BuffMenuClick");
        bufferGrid = this.GetChild<UIGrid>("Enable/hp/role/Buffers/UIGrid");
        // The grid callback is bound before StartCustom so that OnGridChange is already in place
        // when the custom grid starts.
        bufferGrid.BindCustomCallBack(OnGridChange);
        bufferGrid.StartCustom();

        InitRedInfo();

        lvBack = GetChild("Icon/role/Bg3");
        fightLogo = GetChild("Enable/hp/role/Sprite");
        vipBack = GetChild("Icon/role/Vip");

        mChildBtnPanel = GetChild("Enable/FunctionBtn/view/Btn/ChildBtnPanel");
        mBtnGroup = this.GetChild<UISprite>("Enable/FunctionBtn/view/Btn/ChildBtnPanel/BtnGroup");

        mInFightSp = this.GetChild<UISprite>("fightNode/sp");
        mInFightSp.gameObject.SetActive(false);
        // Runs after mChildBtnPanel and mBtnGroup are looked up and collapses the child button
        // panel with no button selected (FunBtnDefine.Invalid).
        ShowChildBtnPanel(false, FunBtnDefine.Invalid,false);

		//打开页面时生成所有活动按钮
		CreateActivityBtnTable();
    }

    /// <summary>
    /// Attaches the "UI_shouchong_1" effect under the first-purchase effect node at unit scale with
    /// no offset.
    /// </summary>
    void SetShouChongUiEffect()
    {
        UtilTools.InstantiateUIEffectLayer(
            UI_xingxing_0827.transform,
            "UI_shouchong_1",
            Vector3.one,
            Vector3.zero,
            null);
    }

    void SetLimitPetUiEffect()
    {
        // The scale values here are the same as in SetLimitRewardChargeUiEffect; only the offset
        // and the effect name differ between the two.
        Vector3 pscale = Vector3.zero;
        pscale.x = 363.759f;
        pscale.y = 336.4771f;
        pscale.z = 311.7934f;
        Vector3 poffset = Vector3.zero;
        poffset.x = -2.5f;
        poffset.y = 0.9f;
        poffset.z = 0;
        UtilTools.InstantiateUIEffectLayer(
            UI_LimitPet.transform,
            "UI_xianshixianling",
            pscale,
            poffset,
            null);
    }

    void SetLimitRewardChargeUiEffect()
    {
        Vector3 pscale = Vector3.zero;
        pscale.x = 363.759f;
        pscale.y = 336.4771f;
        pscale.z = 311.7934f;
        Vector3 poffset = Vector3.zero;
        poffset.x = 46.82f;
        poffset.y = -47.4f;
        poffset.z = 0;
        UtilTools.InstantiateUIEffectLayer(
            UI_LimitRechage.transform,
            "ui_tehuilibao_1",
            pscale,
            poffset,
            null);
    }

    /// <summary>
    /// Attaches the "UI_zhandouli" effect under fightLogo; the z offset stays 0 from Vector3.zero.
    /// </summary>
    void SetFightUiEffect()
    {
        Vector3 pscale = Vector3.zero;
        pscale.x = 170;
        pscale.y = 200;
        pscale.z = 1;
        Vector3 poffset = Vector3.zero;
        poffset.x = 50;
        poffset.y = 10;

        UtilTools.InstantiateUIEffectLayer(
            fightLogo.transform,
            "UI_zhandouli",
            pscale,
            poffset,
            null);
    }
    /// <summary>
    /// Runs each time the view opens: it binds the current player, attaches effects, evaluates the
    /// first-time shop popup, sets up timers and callbacks, and adjusts the PK list for the scene.
    /// </summary>
    public override void OnShow(params object[] args)
    {

        base.OnShow(args);
        mPlayer =  Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        OnRoleEnter();

        SetShouChongUiEffect();
        SetLimitPetUiEffect();
        SetLimitRewardChargeUiEffect();
        SetFightUiEffect();
         // Sends the CHANGE_RACE custom message with a single argument of 2.
         GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHANGE_RACE , new object[] { 2 });

        string levelData = GameConfigManager.GetConfigDataById("lowShopUILevel");//大于达到该等级首次显示 （小于该等级）
        // Both shop thresholds come from config strings and are parsed with the Round mode of
        // UtilTools.IntParse.
        int lowLevel = UtilTools.IntParse(levelData, LIST_CONST.IntParseType.Round);

        string levelData1 = GameConfigManager.GetConfigDataById("highShopUILevel");//大于该等级不再显示首次 （包括该等级）
        int highLevel = UtilTools.IntParse(levelData1, LIST_CONST.IntParseType.Round);


        // Starts at -1. If QueryPropInt leaves it unchanged, the payAlreay == 0 test below fails
        // and the shop stays closed.
        int payAlreay = -1;
        ObjectManager.mRole.mDataObject.QueryPropInt("PayAlready", ref payAlreay);

        int roleLevelVip = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("VipLevel", ref roleLevelVip);


        // Both bounds are exclusive. With lowLevel 10 and highLevel 30, levels 11 to 29 qualify,
        // but 10 and 30 do not. isFirstTimes is cleared whenever the level is in range, even if
        // the shop was not opened because the player has paid or ShopUIMain is already open.
        if (isFirstTimes && Level < highLevel && Level > lowLevel)
        {
            if (payAlreay==0 && GUIManager.HasView<ShopUIMain>() == false)
            {
                GUIManager.ShowView<ShopUIMain> ();
            }
            isFirstTimes = false;
        }

        // Same on branch as in SetLeftBottomShowPing; this off branch only hides the bar and does
        // not destroy the timers.
        if (SystemSetting.BPing_battery_time)
        {
            mLeftBottomTab.SetActive(true);
            begin_refreshTime_Battery_Ping();
            begin_refreshTime_Battery_Ping_just_for_Battery();
        }
        else
        {
            mLeftBottomTab.SetActive(false);
        }
        // Registers SetLeftBottomShowPing so a later change to the ping setting shows or hides the
        // bar without reopening the view.
        SystemSetting.showPingCallback += SetLeftBottomShowPing;

        // Resets the PK-change timestamp on every show.
        m_fLastTimePKChange = 0;


        Begin_FPS_Show();

        // Removes the handler before appending it, so repeated OnShow calls leave
        // ChangeCrossBossCall registered once instead of stacking copies.
        if (Instance.Get<SkillManager>() != null && SkillManager.mCrossBossCall != null)
            SkillManager.mCrossBossCall.RemoveCalls(ChangeCrossBossCall);
        if (Instance.Get<SkillManager>() != null && SkillManager.mCrossBossCall != null)
            SkillManager.mCrossBossCall.AppendCalls(ChangeCrossBossCall);

        SetPkModel();
    }
    private void SetPkModel()
    {
        // In these two scene modes the PK list is cut to two choices. The background is resized to
        // 44x94 and moved down 47, which is half of the new height, and the Protector button is
        // hidden.
        if (mode == SceneMode.CrossResourceWar || mode == SceneMode.CSSWarScene)
        {
            m_DropDownBG.SetDimensions(44, 94);
            m_DropDownBG.transform.localPosition = new Vector3(0, -47.0f, 0);
            m_BtnProtector.SetActive(false);
        }
    }
    /// <summary>
    /// Reads the comma-separated custom value stored under strSnailFree and uses its fourth field
    /// and a stored weekday to decide whether the snail race button is shown.
    /// </summary>
    private void ShowSnailFree()
    {
        string value = Config.GetCustomValue(strSnailFree);
        string[] strs = value.Split(',');
        // Fewer than four fields means the button is left as it is. For example, "1,2,3" returns
        // here without changing anything.
        if (strs == null || strs.Length < 4)
        {
            return;
        }
        //自定义表配置数据
        bool bOpenActivityBtn = (UtilTools.IntParse(strs[3], LIST_CONST.IntParseType.Round) == 0);
        if (bOpenActivityBtn)
        {
            //策划要求删除按钮
            SetActivityBtnStatus(FunBtnDefine.SnailFree, false);
            ShowActivityBtn(FunBtnDefine.SnailFree, false);
        }
        else
        {
            // The PlayerPrefs key is the same strSnailFree string. Its default of -1 never matches
            // DayOfWeek (0 for Sunday to 6 for Saturday), so with no stored record the button is
            // shown.
            int iRecord = PlayerPrefs.GetInt(strSnailFree, -1);
            int iDayOfWeek = (int)System.DateTime.Now.DayOfWeek;
            // Only the weekday is compared. A record of 3 hides the button on any Wednesday,
            // including one in a later week, and shows it on Thursday.
            if (iRecord != iDayOfWeek)
            {
                SetActivityBtnStatus(FunBtnDefine.SnailFree, true);
                ShowActivityBtn(FunBtnDefine.SnailFree, true);
            }
            else
            {
                SetActivityBtnStatus(FunBtnDefine.SnailFree, false);
                ShowActivityBtn(FunBtnDefine.SnailFree, false);
            }
        }
    }

    /// <summary>
    /// Reads SystemSetting.BPing_battery_time directly; the bValue argument does not affect the
    /// result.
    /// </summary>
    private void SetLeftBottomShowPing(bool bValue)
    {
        if (SystemSetting.BPing_battery_time)
        {
            mLeftBottomTab.SetActive(true);
            begin_refreshTime_Battery_Ping();
            begin_refreshTime_Battery_Ping_just_for_Battery();
        }
        else
        {
            mLeftBottomTab.SetActive(false);
            // Turning the option off destroys both refresh timers, so ping and battery updates
            // stop while the bar is hidden.
            TimerManager.DestroyTimer(mTime_battery_Ping);

            TimerManager.DestroyTimer(mTime_battery_PingForBattery);
        }
    }
}
