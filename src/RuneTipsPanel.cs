/*
 * Builds and runs a tooltip popup for one rune item. InitTipsPanel stores the item, picks the
 * bottom action buttons for the open type, then calls DisplayRuneInfo to fill the name, icon, job
 * restriction, stat lines, suit members, suit bonuses and the decompose or sell price. OnStart
 * must run first: it caches the child widgets and the hidden templates that buttons, suit titles,
 * suit effect lines and the extra gold-rune prop block are cloned from. Each button clone maps in
 * m_DicTabHandle to an action that sends a server command or opens another view, and OnClick runs
 * that action and then destroys the tip. Layout happens in two passes: curEffectY tracks the
 * running y of suit effect lines as they are added, and after the prop table repositions,
 * DelayExtendsBg sizes the background, moves the price strip and clips the suit area when the
 * content is too tall.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  符文提示面板，工具提示类通用提供了装备位置的类型参数.目前Tip可在背包点击时弹出，也可在符文栏及符文背包点击弹出
///  显示符文信息显示和按钮功能，背包类按钮功能展示是动态添加的
/// </summary>
public class RuneTipsPanel : IView
{
    // ------------------------------常量声明--------------------------------
    private const string RUMING_PROP = "RuMingProp";

    // ------------------------------私有变量--------------------------------
    private List<UILabel> propList = new List<UILabel>();  // 符文属性显示列表
    /// <summary>
    /// Eight suit member labels, SuitPart01 to SuitPart08, filled in that order by DisplayRuneInfo.
    /// A suit with more members than this list holds would index past its end.
    /// </summary>
    private readonly List<UILabel> suitPartList = new List<UILabel>();
    private UILabel runeNameLabel;  // 符文名称
    private Transform runeTrans;   // 符文图标
    private UILabel jobLabel;   // 符文是否可佩戴职业限制
    private UINumLabel fightValueLabel; // 符文战斗力
    private GameObject functionObj;  // 符文功能按钮
    private Transform functionParent; // 符文功能按钮父节点
    private UILabel suitNameLabel;  // 套装名称
    private UILabel suitPropLabel;
    private GameObject baseSuitEffectTitle;
    private GameObject baseSuitEffect;
    private GameObject basePropPart; // 属性显示
    private GameObject suitPropPart;
    private GameObject suitPart; // 套装符文属性显示
    private GameObject suitEffectPart;  // 套装属性效果显示
    private GameObject closeButton; // 关闭按钮
    private UISprite bgSprite;  // 背景图
    private Transform pricePart; // 价格说明
    private UILabel priceLabel;  // 价格显示
    private UITable propTable; // 属性面板
    private UILabel basePropLabel; // 基础属性（包括符文和套装）
    private UIPanel propInfoPanel;
    private UILabel expLabel;
    private BoxCollider dragCollider;

    // 底部功能按钮控制参数
    private readonly Dictionary<GameObject, System.Action> m_DicTabHandle = new Dictionary<GameObject, System.Action>();
    /// <summary>
    /// Y position for the next bottom button. InitTipsPanel resets it to 0, and each AddTabBtn call
    /// lowers it by 60.
    /// </summary>
    private float curTabBtnHeight;

    /// <summary>
    /// The item being shown. InitTipsPanel sets it, and every button action reads it later, so it
    /// must be set before any action runs.
    /// </summary>
    private PackItemInfo mPackItemInfo;

    // 背景大小控制
    private float titleDeltaY = 40;
    /// <summary>
    /// Fixed height in DelayExtendsBg for the parts of the tip outside the prop table. It is added
    /// to the table height when sizing the background.
    /// </summary>
    private float stationaryUI = 190;
    /// <summary>
    /// Height reserved for the price strip. Half of it is the gap between the table bottom and the
    /// strip.
    /// </summary>
    private float priceDeltaY = 60;

    /// <summary>
    /// Upper limit on background height. Above it, DelayExtendsBg clamps the background and shrinks
    /// the suit clip region.
    /// </summary>
    private float maxBgScale = 690;

    // 对象变更点
    private float effectTitleStartY;
    /// <summary>
    /// Running y for the next suit title or effect line under suitEffectPart. AddRuneEffectTitle
    /// and AddRuneEffectLabel both move it down after placing a line. effectTitleStartY is never
    /// assigned here, so it stays 0 and the first title sits at y 0.
    /// </summary>
    private float curEffectY;

    /// <summary>
    /// Set from the int passed to InitTipsPanel. DisplayRuneInfo uses it to choose where the stats
    /// come from: the equipped record, another player's item, or the bag item.
    /// </summary>
    private WingTool.OPENTYPE openType;

    public RuneTipsPanel()
        : base("RuneTipsPanel")
    {
        isPop = true;
        isSound = false;
        uiFlag = 3;
        isShowBlackBg = true;
        isBgReceiveEvent = true;
    }

    /// <summary>
    /// Caches every child widget once. All later methods use these fields without looking them up
    /// again, so this must run before InitTipsPanel.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        runeNameLabel = GetChild<UILabel>("BgFrame/RuneName");
        runeTrans = GetChild("BgFrame/ItemslotObj").transform;
        jobLabel = GetChild<UILabel>("BgFrame/JobLabel");
        fightValueLabel = GetChild<UINumLabel>("BgFrame/FightValue/FightValueLabel");

        // 基础属性显示
        basePropPart = GetChild("BgFrame/PropTable/BasePropLabel");
        // The same child as basePropPart, also held as a UILabel. DelayExtendsBg measures it to
        // get the height of the rune's own stat block.
        basePropLabel = GetChild<UILabel>("BgFrame/PropTable/BasePropLabel");
        // Prop1 to Prop5 are added in order. Index 0 is later reused for the "no props" text, and
        // AddGoldRuneBasePropInfo looks up the same Prop1 to PropN names inside its clone.
        UILabel tempLabel = GetChild<UILabel>("BgFrame/PropTable/BasePropLabel/Prop1");
        propList.Add(tempLabel);
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/BasePropLabel/Prop2");
        propList.Add(tempLabel);
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/BasePropLabel/Prop3");
        propList.Add(tempLabel);
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/BasePropLabel/Prop4");
        propList.Add(tempLabel);
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/BasePropLabel/Prop5");
        propList.Add(tempLabel);

        // 功能按钮
        functionObj = GetChild("BgFrame/ObjParent/FunctionbtnObj");
        // The button is a template kept hidden. Only clones made by AddTabBtn are shown.
        functionObj.SetActive(false);
        functionParent = GetChild("BgFrame/ObjParent").transform;

        // 套装信息
        suitPropPart = GetChild("BgFrame/PropTable/SuitPropLabel");
        // The suit block is held both as a GameObject and as a UILabel. DelayExtendsBg adds this
        // label's height to the fixed part when the tip is clamped.
        suitPropLabel = GetChild<UILabel>("BgFrame/PropTable/SuitPropLabel");
        suitNameLabel = GetChild<UILabel>("BgFrame/PropTable/SuitPropLabel/SuitName");
        suitPart = GetChild("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitParts");
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitParts/SuitPart01");
        suitPartList.Add(tempLabel);
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitParts/SuitPart02");
        suitPartList.Add(tempLabel);
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitParts/SuitPart03");
        suitPartList.Add(tempLabel);
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitParts/SuitPart04");
        suitPartList.Add(tempLabel);
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitParts/SuitPart05");
        suitPartList.Add(tempLabel);
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitParts/SuitPart06");
        suitPartList.Add(tempLabel);
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitParts/SuitPart07");
        suitPartList.Add(tempLabel);
        tempLabel = GetChild<UILabel>("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitParts/SuitPart08");
        suitPartList.Add(tempLabel);
        suitEffectPart = GetChild("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitEffect");
        propInfoPanel = GetChild<UIPanel>("BgFrame/PropTable/SuitPropLabel/SuitInfo");

        // 关闭按钮
        closeButton = GetChild("BgFrame/CloseButton");

        // 背景
        bgSprite = GetChild<UISprite>("BgFrameBound");
        priceLabel = GetChild<UILabel>("BgFrame/Price/PriceLabel");
        pricePart = GetChild("BgFrame/Price").transform;
        propTable = GetChild<UITable>("BgFrame/PropTable");

        // 经验值
        expLabel = GetChild<UILabel>("BgFrame/ExpString");

        // 用于控制属性显示部分拖动
        dragCollider = GetChild("BgFrame/PropTable/SuitPropLabel/DragCollider").transform.GetComponent<BoxCollider>();

        // 控制符文tips增加套装效果时的界面显示
        baseSuitEffectTitle = GetChild("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitEffect/EffectTitle");
        // Both suit effect children are hidden templates. AddRuneEffectTitle and
        // AddRuneEffectLabel clone them, so the originals never show.
        baseSuitEffectTitle.SetActive(false);
        baseSuitEffect = GetChild("BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitEffect/EffectDetail");
        baseSuitEffect.SetActive(false);
    }

    public override void OnShow(object obj)
    {
        base.OnShow();
    }

    /// <summary>
    /// Drops widget references and clears both label lists and the button map. Only OnStart refills
    /// propList and suitPartList, so DisplayRuneInfo (which reads propList[0]) needs OnStart to
    /// have run again before the tip is shown a second time.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();

        runeNameLabel = null;
        runeTrans = null;
        jobLabel = null;
        fightValueLabel = null;

        for (int i = 0; i < propList.Count; i++)
        {
            propList[i] = null;
        }

        propList.Clear();

        functionObj = null;
        functionParent = null;
        suitNameLabel = null;

        for (int i = 0; i < suitPartList.Count; i++)
        {
            suitPartList[i] = null;
        }

        suitPartList.Clear();

        baseSuitEffectTitle = null;

        baseSuitEffect = null;

        suitPart = null;
        suitEffectPart = null;

        closeButton = null;
        expLabel = null;
        m_DicTabHandle.Clear();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// The close button closes the tip. Any other sender is looked up in m_DicTabHandle, so clicks
    /// on unregistered widgets do nothing here.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == closeButton)
        {
            GUIManager.DestroyView<RuneTipsPanel>();
        }
        else
        {
            // functionParent is captured first. The null check below then stops actions once
            // OnHide has cleared the field.
            Transform tempParent = functionParent;
            // Only registered buttons are kept under the button container. Only registered buttons
            // run an action, and after the action the tip closes.
            if (m_DicTabHandle.ContainsKey(sender))
            {
                sender.transform.parent = tempParent;
            }

            if (tempParent)
            {
                if (m_DicTabHandle.ContainsKey(sender))
                {
                    m_DicTabHandle[sender]();
                    GUIManager.DestroyView<RuneTipsPanel>();
                }
            }
        }
    }

    /// <summary>
    ///  初始化符文Tips面板
    /// </summary>
    /// <param name="info">Info.</param>
    /// <param name="type">Type.</param>
    /// <param name="param">Parameter.</param>
    public void InitTipsPanel(PackItemInfo info, int type, params object[] param)
    {
        // Resets button stacking so the first button of this tip sits at y 0 and later ones step
        // down 60 each. m_DicTabHandle is not cleared here, only in OnHide.
        curTabBtnHeight = 0;

        mPackItemInfo = info;

        openType = (WingTool.OPENTYPE)type;

        // Buttons are added in the order listed per case, and that order sets their vertical
        // positions. JUSTVIEW and OTHERPANEL add no buttons, so those tips show information only.
        switch (openType)
        {
            // Opened from the main bag: rune-panel shortcut (only when IsRuneOpen is true), chat
            // link, then decompose or sell.
            case WingTool.OPENTYPE.PACKPANEL:
                GameObject tempObj = null;

                if (IsRuneOpen())
                {
                    tempObj = AddTabBtn("UIWing0047");
                    if (tempObj != null)
                    {
                        m_DicTabHandle.Add(tempObj, OpenRunePanel);
                    }
                }

                // The chat link button is added in every case that has buttons.
                tempObj = AddTabBtn("UI80004");
                if (tempObj != null)
                {
                    m_DicTabHandle.Add(tempObj, DisplayInChat);
                }

                // 可分解，显示分解
                if (CanDecompose(info))
                {
                    // CanDecompose already returns true for non-exp, non-piece runes at quality 5
                    // or more. So the sell branch below, at quality 5 or more, is reached only for
                    // exp runes or runes with no config. Example: a quality 3 ordinary rune gets
                    // neither a decompose nor a sell button.
                    tempObj = AddTabBtn("ui_Inscription_049");

                    if (tempObj != null)
                    {
                        m_DicTabHandle.Add(tempObj, Decompose);
                    }
                }
                else if (info.quality >= 5)
                {
                    // 显示出售
                    tempObj = AddTabBtn("UI80003");
                    if (tempObj != null)
                    {
                        m_DicTabHandle.Add(tempObj, SellEquipment);
                    }
                }

                break;
            // Opened from the rune bag: equip (skipped for rune pieces), chat link, then decompose
            // or else sell. Unlike PACKPANEL, sell here has no quality floor.
            case WingTool.OPENTYPE.RUNEBAG:

                GameObject tempObj1 = null;

                // 符文背包
                if (CanEquip(info))
                {
                    tempObj1 = AddTabBtn("UI80001");
                    if (tempObj1 != null)
                    {
                        m_DicTabHandle.Add(tempObj1, DressRune);
                    }
                }

                tempObj1 = AddTabBtn("UI80004");
                if (tempObj1 != null)
                {
                    m_DicTabHandle.Add(tempObj1, DisplayInChat);
                }

                // 可分解，显示分解
                if (CanDecompose(info))
                {
                    tempObj1 = AddTabBtn("ui_Inscription_049");

                    if (tempObj1 != null)
                    {
                        m_DicTabHandle.Add(tempObj1, Decompose);
                    }
                }
                else
                {
                    // Any rune here that cannot be decomposed gets a sell button, including exp
                    // runes and low-quality ones.
                    tempObj1 = AddTabBtn("UI80003");
                    if (tempObj1 != null)
                    {
                        m_DicTabHandle.Add(tempObj1, SellEquipment);
                    }
                }

                break;
            // Opened on an equipped rune: strengthen, the RuMing entry for quality 6 and above,
            // unequip, then chat link.
            case WingTool.OPENTYPE.RUNEPANEL:
                GameObject tempObj2 = AddTabBtn("UIWing0028");

                if (tempObj2 != null)
                {
                    m_DicTabHandle.Add(tempObj2, OpenRuneStrenPanel);
                }

                // Quality 6 or higher adds the RuMing button between strengthen and unequip, which
                // pushes the later buttons down 60 each.
                if (info.quality >= 6)
                {
                    tempObj2 = AddTabBtn("UIWing0071");
                    if (tempObj2 != null)
                    {
                        m_DicTabHandle.Add(tempObj2, RuMing);
                    }
                }

                tempObj2 = AddTabBtn("UIWing0044");
                if (tempObj2 != null)
                {
                    m_DicTabHandle.Add(tempObj2, UndressRune);
                }

                tempObj2 = AddTabBtn("UI80004");
                if (tempObj2 != null)
                {
                    m_DicTabHandle.Add(tempObj2, DisplayInChat);
                }

                break;
            case WingTool.OPENTYPE.JUSTVIEW:
                break;
            case WingTool.OPENTYPE.OTHERPANEL:
                break;
        }

        // Content is filled only after the buttons exist, and DisplayRuneInfo finishes by
        // triggering the background resize.
        DisplayRuneInfo();
    }

    /// <summary>
    ///  符文是否可分解：符文碎片可分解，经验符文不可分解，其余品质达到5可分解
    /// </summary>
    private bool CanDecompose(PackItemInfo info)
    {
        // Starts false, so a rune with no config entry is never decomposable.
        bool canDecompose = false;
        RuneConfigInfo runeConfig = WingConfigManager.GetRuneConfigByID(info.itemId, info.quality);

        // Checks run in order: a rune piece is always decomposable, an exp rune never is, and any
        // other rune needs quality 5 or more. Example: quality 4 ordinary gives false, quality 5
        // gives true.
        if (runeConfig != null)
        {
            if (runeConfig.isRunePiece)
            {
                canDecompose = true;
            }
            else if (runeConfig.isExp)
            {
                canDecompose = false;
            }
            else if (info.quality >= 5)
            {
                canDecompose = true;
            }
        }

        return canDecompose;
    }

    /// <summary>
    ///  符文是否可佩戴，符文碎片不可佩戴
    /// </summary>
    private bool CanEquip(PackItemInfo info)
    {
        // Starts true, so a rune whose config is missing still counts as equippable. Only a config
        // marked as a rune piece blocks equipping.
        bool canEquip = true;
        RuneConfigInfo runeConfig = WingConfigManager.GetRuneConfigByID(info.itemId, info.quality);

        if (runeConfig != null && runeConfig.isRunePiece)
        {
            canEquip = false;
        }

        return canEquip;
    }

    /// <summary>
    ///  显示符文的基本信息
    /// </summary>
    private void DisplayRuneInfo()
    {
        // Everything inside needs a config for this id and quality. Without one, only the price
        // strip is hidden and the layout pass still runs at the end.
        string itemId = mPackItemInfo.itemId;
        RuneConfigInfo runeConfig = WingConfigManager.GetRuneConfigByID(itemId, mPackItemInfo.quality);

        if (runeConfig != null)
        {
            bool isGoldRune = false;

            // Gold runes get a fixed gold color with plain text. Others get their quality color
            // added to the text and the gold color turned off. The same split repeats for stats,
            // suit names, suit members and effects below.
            isGoldRune = WingTool.IsGoldRune(mPackItemInfo.quality);
            if (isGoldRune)
            {
                runeNameLabel.text = TextManager.GetNameString(mPackItemInfo.itemId);
                WingTool.SetGoldRuneColor(runeNameLabel);
            }
            else
            {
                WingTool.SetGoldRuneColor(runeNameLabel, false);
                runeNameLabel.text = LabelTool.Quality(TextManager.GetNameString(mPackItemInfo.itemId), mPackItemInfo.quality);
            }

            ItemObjectShow.SingleItemShow(mPackItemInfo, runeTrans);


            // 符文佩戴职业限制
            int jobLimit = runeConfig.jobLimit;
            // A job limit of 0 leaves the text empty. A positive limit looks up the "Job" + limit
            // string, e.g. limit 2 uses key "Job2".
            string jobLabelStr = string.Empty;

            // When jobLimit is 0 the label text stays empty, whatever color is applied.
            if (jobLimit > 0)
            {
                jobLabelStr = TextManager.GetString("Job" + jobLimit);
            }

            CRoleObject ro = ObjectManager.mRole;

            if (ro != null)
            {
                // Red when the player's job differs from the limit, green when it matches. If no
                // role object exists, the label keeps its previous text.
                if (jobLimit != ro.job)
                {
                    jobLabel.text = LabelTool.RedString(jobLabelStr);
                }
                else
                {
                    jobLabel.text = LabelTool.GreenString(jobLabelStr);
                }
            }

            expLabel.text = TextManager.GetString("UIWing0060", runeConfig.addExp);

            PropPack tempPack = null;

            // Equipped views read the live record and object at the rune's slot (runeConfig.pos),
            // so the stats include its strengthen level. If either lookup is null, no stats or
            // fight value are written and tempPack stays null.
            if (openType == WingTool.OPENTYPE.RUNEPANEL || openType == WingTool.OPENTYPE.RUNESTREN)
            {
                // The slot index comes from the config, not from the item, so the tip shows
                // whatever is equipped in that rune's slot.
                RuneRecordItem runeRecord = Instance.Get<WingDataManager>().GetRuneRecordByIndex(runeConfig.pos);
                RuneObjInfo runeObjInfo = Instance.Get<WingDataManager>().GetRuneObjInfoByIndex(runeConfig.pos);

                if (runeRecord != null && runeObjInfo != null)
                {
                    // Gold runes use the NoCombine package and other runes the combined one, both
                    // at the record's strengthen level.
                    if (isGoldRune)
                    {
                        tempPack = WingConfigManager.GetRuneTotalPackageNoCombine(runeRecord.strenLevel, runeObjInfo);
                    }
                    else
                    {
                        tempPack = WingConfigManager.GetRuneTotalPackage(runeRecord.strenLevel, runeObjInfo);
                    }
                    WingTool.DisplayProps(tempPack, ref propList);
                    fightValueLabel.WriteConstomNumText(runeObjInfo.battleAbility.ToString(), "zdl");

                    if (isGoldRune)
                    {
                        AddGoldRuneBasePropInfo(runeObjInfo.pos, runeObjInfo.rumingBasePackageId, runeObjInfo.rumingQuality);
                    }
                }
            }
            else if (openType == WingTool.OPENTYPE.OTHERPANEL)
            {
                // The fight value group is hidden for another panel's item, though its number is
                // still written just below.
                fightValueLabel.transform.parent.gameObject.SetActive(false);

                if (isGoldRune)
                {
                    // 取得未经过强化处理的属性
                    tempPack = WingConfigManager.GetRuneTotalPackageNoCombine(0, mPackItemInfo);
                }
                else
                {
                    tempPack = WingConfigManager.GetRuneTotalPackage(0, mPackItemInfo);
                }

                WingTool.DisplayProps(tempPack, ref propList);
                fightValueLabel.WriteConstomNumText(mPackItemInfo.battleAbility.ToString(), "zdl");

                // The extra block for gold runes needs the bag info attached to the item. Without
                // it, only the base stats show.
                RuneBagInfo otherRuneBagRune = mPackItemInfo.additional as RuneBagInfo;

                if (isGoldRune && otherRuneBagRune != null)
                {
                    AddGoldRuneBasePropInfo(runeConfig.pos, otherRuneBagRune.rumingBasePackageId, otherRuneBagRune.rumingQuality);
                }
            }
            else
            {
                RuneBagInfo runeInBag = null;

                // For bag items the strengthen level passed is 0. A gold rune with RuneBagInfo
                // attached uses the NoCombine package, and every other case uses the combined
                // package.
                if (isGoldRune)
                {
                    runeInBag = mPackItemInfo.additional as RuneBagInfo;

                    // 未佩戴的金色符文不要将强化属性与未强化属性合并
                    if (runeInBag != null)
                    {
                        // 取得未经过强化处理的属性
                        tempPack = WingConfigManager.GetRuneTotalPackageNoCombine(0, mPackItemInfo);
                    }
                    else
                    {
                        tempPack = WingConfigManager.GetRuneTotalPackage(0, mPackItemInfo);
                    }
                }
                else
                {
                    tempPack = WingConfigManager.GetRuneTotalPackage(0, mPackItemInfo);
                }

                WingTool.DisplayProps(tempPack, ref propList);
                fightValueLabel.WriteConstomNumText(mPackItemInfo.battleAbility.ToString(), "zdl");

                if (isGoldRune && runeInBag != null)
                {
                    AddGoldRuneBasePropInfo(runeConfig.pos, runeInBag.rumingBasePackageId, runeInBag.rumingQuality);
                }
            }

            // 显示属性为空
            if (tempPack == null || tempPack.Keys.Count == 0)
            {
                // If no stats came back, the first stat label is turned on and shows a placeholder
                // string.
                propList[0].gameObject.SetActive(true);
                propList[0].text = TextManager.GetUIString("UIWing0061");
            }

            // Colors every stat label, including any DisplayProps left hidden. For non-gold runes
            // the quality markup wraps each label's current text.
            for (int i = 0; i < propList.Count; i++)
            {
                if (isGoldRune)
                {
                    WingTool.SetGoldRuneColor(propList[i]);
                }
                else
                {
                    propList[i].text = LabelTool.Quality(propList[i].text, mPackItemInfo.quality);
                    WingTool.SetGoldRuneColor(propList[i], false);
                }
            }

            // 套装类型
            int tempSuitType = runeConfig.suitType;
            // suitType 0 means no suit: member list, effects and drag area are hidden, and the
            // suit name label shows a fixed string.
            if (tempSuitType == 0)
            {
                suitPart.SetActive(false);
                suitEffectPart.SetActive(false);
                suitNameLabel.text = TextManager.GetUIString("UIWing0039");
                dragCollider.gameObject.SetActive(false);
            }
            else
            {
                suitPart.SetActive(true);
                suitEffectPart.SetActive(true);
                dragCollider.gameObject.SetActive(true);

                if (isGoldRune)
                {
                    suitNameLabel.text = TextManager.GetNameString(WingTool.GetSuitNameString(runeConfig.suitType));
                    WingTool.SetGoldRuneColor(suitNameLabel);
                }
                else
                {
                    suitNameLabel.text = LabelTool.Quality(TextManager.GetNameString(WingTool.GetSuitNameString(runeConfig.suitType)), mPackItemInfo.quality);
                    WingTool.SetGoldRuneColor(suitNameLabel, false);
                }
                
                // Member ids of this suit. Each entry fills suitPartList at the same index, so
                // there must be no more than eight.
                List<string> suitTypeRune = WingConfigManager.GetRuneListBySuitType(runeConfig.suitType);
                List<string> equippedSuitRune = new List<string>();
                List<int> equippedRuneLevel = new List<int>();
                int equippedNum = 0;

                // A member counts as equipped when its slot has both an object and a record and
                // the slot holds exactly this member's id. The slot's strengthen level is kept for
                // the suit level lookup.
                for (int i = 0; i < suitTypeRune.Count; i++)
                {
                    RuneConfigInfo tempConfig = WingConfigManager.GetRuneConfigByID(suitTypeRune[i]);
                    RuneObjInfo roi = Instance.Get<WingDataManager>().GetRuneObjInfoByIndex(tempConfig.pos);
                    RuneRecordItem rec = Instance.Get<WingDataManager>().GetRuneRecordByIndex(tempConfig.pos);
                    // Matching is on the exact id string, so a different rune in the same slot
                    // does not count. Example: with 3 of 4 members in their slots, equippedNum is
                    // 3.
                    if (roi != null && rec != null && roi.QualityRuneID.Equals(suitTypeRune[i]))
                    {
                        equippedSuitRune.Add(suitTypeRune[i]);
                        equippedRuneLevel.Add(rec.strenLevel);
                        equippedNum++;
                    }
                }

                // Shows each member name, highlighted if equipped and in the dimmed color if not.
                // Members with no config keep their label's prior state and visibility.
                for (int i = 0; i < suitTypeRune.Count; i++)
                {
                    RuneConfigInfo tempConfig = WingConfigManager.GetRuneConfigByID(suitTypeRune[i]);

                    if (tempConfig == null)
                    {
                        continue;
                    }

                    suitPartList[i].gameObject.SetActive(true);

                    // tempConfig.strID is checked against the member ids gathered above, so it has
                    // to use the same id form as the suit list.
                    if (equippedSuitRune.Contains(tempConfig.strID))
                    {
                        if (isGoldRune)
                        {
                            suitPartList[i].text = TextManager.GetNameString(tempConfig.itemID);
                            WingTool.SetGoldRuneColor(suitPartList[i]);
                        }
                        else
                        {
                            suitPartList[i].text = LabelTool.Quality(TextManager.GetNameString(tempConfig.itemID), mPackItemInfo.quality);
                            WingTool.SetGoldRuneColor(suitPartList[i], false);
                        }
                    }
                    else
                    {
                        suitPartList[i].text = WingTool.GetUnEquipRuneColor(TextManager.GetNameString(tempConfig.itemID));
                    }
                }

                // Labels past the member count are hidden. Example: a 4-member suit hides
                // SuitPart05 to SuitPart08.
                for (int i = suitTypeRune.Count; i < suitPartList.Count; i++)
                {
                    suitPartList[i].gameObject.SetActive(false);
                }

                // Unused labels are counted in pairs and the effect block is raised by that many
                // label heights. Example: 3 members leave 5 unused, ceil(5 / 2) = 3, so with a
                // 24-high label the block moves up 72. The shift is added to the current position.
                float yDelta = Mathf.CeilToInt((suitPartList.Count - suitTypeRune.Count) / 2f) * suitPartList[0].height;
                Vector3 tempIntervalPos = suitEffectPart.transform.localPosition;
                tempIntervalPos.y += yDelta;
                suitEffectPart.transform.localPosition = tempIntervalPos;

                // 不分合成根据套装符文个数显示套装效果
                int titleIndex = 0;
                // Level 0 config for this quality supplies the comma-separated list of piece
                // counts that trigger suit bonuses.
                RuneSuitLevelConfig maxSuitLevelConfig = WingConfigManager.GetSuitLevelConfig(0, mPackItemInfo.quality);
                // Without a suit level config for this quality, no suit effects are listed, but
                // the decompose and price info and the background layout below still run.
                string[] strSuitListFragment = new string[0];
                if (maxSuitLevelConfig != null)
                {
                    string strSuitList = maxSuitLevelConfig.suitNumList;
                    strSuitListFragment = UtilTools.Split(strSuitList, ',');
                }

                // One pass per bonus tier: a title, then its effect lines, then an optional hint
                // about the next level.
                for (int i = 0; i < strSuitListFragment.Length; i++)
                {
                    int tempCount = UtilTools.IntParse(strSuitListFragment[i]);
                    

                    // The active suit level for this tier comes from the collected strengthen
                    // levels and the tier's piece count. That level and the count pick the bonus
                    // entry, and tiers with no entry are skipped.
                    int activateLevel = WingConfigManager.GetActivateSuitLevel(equippedRuneLevel, tempCount);
				    FuwensoulDataVo suitConfigInfo = WingConfigManager.GetRuneSuitListByTypeAndLevel(runeConfig.suitType, activateLevel, tempCount);

                    if (suitConfigInfo == null)
                    {
                        continue;
                    }

                    // A tier is shown as active only when equippedNum reaches its suitNum.
                    // Example: with 3 equipped, a 4-piece tier is dimmed and a 2-piece tier is
                    // colored.
                    string runeTitleStr = TextManager.GetString("UIWing0043", suitConfigInfo.suitNum.ToString(), activateLevel);
                    // Inactive tiers are always dimmed and drawn without gold color, even for gold
                    // runes.
                    if (suitConfigInfo.suitNum > equippedNum)
                    {
                        runeTitleStr = WingTool.GetUnEquipRuneColor(runeTitleStr);

                        AddRuneEffectTitle(runeTitleStr, titleIndex, false);
                    }
                    else
                    {
                        if (!isGoldRune)
                        {
                            runeTitleStr = LabelTool.Quality(runeTitleStr, mPackItemInfo.quality);
                        }

                        AddRuneEffectTitle(runeTitleStr, titleIndex, isGoldRune);
                    }

                    string suitSkillStr = suitConfigInfo.suitSkill;

                    // A tier with a skill shows the skill description if the skill package for
                    // "skill_level" is found, and falls back to listing the prop package
                    // otherwise. A tier with no skill lists the prop package directly.
                    if (!string.IsNullOrEmpty(suitSkillStr))
                    {
                        // The skill key is the skill name plus "_" plus its level, e.g. skill "S"
                        // at level 2 becomes "S_2".
                        PropPack tempSuitSkill = PropManager.GetSkillDescPropPack(suitSkillStr + "_" + suitConfigInfo.suitSkillLevel);
                        if (tempSuitSkill != null)
                        {
                            string skillDesStr = WingTool.GetSkillDes(TextManager.GetString(suitConfigInfo.SkillDesID), tempSuitSkill);
                            if (suitConfigInfo.suitNum > equippedNum)
                            {
                                skillDesStr = WingTool.GetUnEquipRuneColor(skillDesStr);

                                AddRuneEffectLabel(skillDesStr, titleIndex, false);
                            }
                            else
                            {
                                if (!isGoldRune)
                                {
                                    skillDesStr = LabelTool.Quality(skillDesStr, mPackItemInfo.quality);
                                }

                                AddRuneEffectLabel(skillDesStr, titleIndex, isGoldRune);
                            }

                            // 标题索引
                            titleIndex = 1;
                        }
                        else
                        {
                            PropPack tempAddPack = PropManager.GetRunePropPack(suitConfigInfo.suitPackageID);
                            if (tempAddPack != null)
                            {
                                foreach (string key in tempAddPack.Keys)
                                {
                                    string tempKey = key;

                                    // The min/max attack pair is shown as one line: the min entry
                                    // is skipped and the max entry is relabeled as AttackAdd.
                                    // Values are cut to whole numbers before formatting.
                                    if (tempKey.Equals("MinAttackAdd"))
                                    {
                                        continue;
                                    }

                                    if (tempKey.Equals("MaxAttackAdd"))
                                    {
                                        tempKey = "AttackAdd";
                                    }

                                    // The cast to int drops any fraction, so 12.7 shows as 12.
                                    float tempValue = (int)tempAddPack.GetPropValue(key);
                                    string tempStr = WingTool.GetPropStr(tempKey, tempValue);

                                    if (suitConfigInfo.suitNum > equippedNum)
                                    {
                                        tempStr = WingTool.GetUnEquipRuneColor(tempStr);

                                        AddRuneEffectLabel(tempStr, titleIndex, false);
                                    }
                                    else
                                    {
                                        if (!isGoldRune)
                                        {
                                            tempStr = LabelTool.Quality(tempStr, mPackItemInfo.quality);
                                        }

                                        AddRuneEffectLabel(tempStr, titleIndex, isGoldRune);
                                    }

                                    // 标题索引
                                    titleIndex = 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same prop listing as the fallback above, for tiers with no skill
                        // configured.
                        PropPack tempAddPack = PropManager.GetRunePropPack(suitConfigInfo.suitPackageID);
                        if (tempAddPack != null)
                        {
                            foreach (string key in tempAddPack.Keys)
                            {
                                string tempKey = key;

                                if (tempKey.Equals("MinAttackAdd"))
                                {
                                    continue;
                                }
                                
                                if (tempKey.Equals("MaxAttackAdd"))
                                {
                                    tempKey = "AttackAdd";
                                }
                                
                                float tempValue = (int)tempAddPack.GetPropValue(key);
                                string tempStr = WingTool.GetPropStr(tempKey, tempValue);

                                if (suitConfigInfo.suitNum > equippedNum)
                                {
                                    tempStr = WingTool.GetUnEquipRuneColor(tempStr);

                                    AddRuneEffectLabel(tempStr, titleIndex, false);
                                }
                                else
                                {
                                    if (!isGoldRune)
                                    {
                                        tempStr = LabelTool.Quality(tempStr, mPackItemInfo.quality);
                                    }

                                    AddRuneEffectLabel(tempStr, titleIndex, isGoldRune);
                                }

                                // 标题索引
                                titleIndex = 1;
                            }
                        }
                    }

                    // 下一阶提升配置信息显示
                    RuneSuitLevelConfig nextSuitLevelConfig = WingConfigManager.GetSuitLevelConfig(activateLevel + 1, mPackItemInfo.quality);
                    // If the next suit level exists, a hint line shows this tier's piece count and
                    // the minimum strengthen level for that level. It is green when the tier is
                    // active and dimmed otherwise, and never gold-colored.
                    if (nextSuitLevelConfig != null)
                    {
                        string strSuitNextNum = TextManager.GetString("UIWing0058", suitConfigInfo.suitNum, nextSuitLevelConfig.minLevel);

                        if (suitConfigInfo.suitNum > equippedNum)
                        {
                            strSuitNextNum = WingTool.GetUnEquipRuneColor(strSuitNextNum);
                        }
                        else
                        {
                            strSuitNextNum = LabelTool.GreenString(strSuitNextNum);
                        }

                        // Called without the gold flag, so this hint line always has the gold
                        // color turned off.
                        AddRuneEffectLabel(strSuitNextNum, titleIndex);
                    }

                    // 标题索引
                    titleIndex = 1;
                }
            }

            // Runs for suited and unsuited runes alike, to fill the decompose output or the sell
            // price.
            AddDecomposeInfo(runeConfig);
        }
        else
        {
            // With no config there is nothing to price, so the price strip is hidden.
            pricePart.gameObject.SetActive(false);
        }

        // The background is sized in the table's reposition callback, after the cloned suit lines
        // and the gold-rune block are laid out.
        propTable.onReposition = DelayExtendsBg;
        propTable.Reposition();
    }

    /// <summary>
    /// Fills the price strip. A rune with a decompose string shows output icons and counts; any
    /// other rune shows its sell price next to the currency sprite.
    /// </summary>
    private void AddDecomposeInfo(RuneConfigInfo runeConfig)
    {
        // An empty decompose field means the rune sells instead.
        if (!string.IsNullOrEmpty(runeConfig.decompose))
        {
            // Pairs are split on ',' and ':' into id, count, id, count. Only the first pair, plus
            // a second pair when there are exactly four entries, are shown.
            string[] decomposeInfo = SplitDecompose(runeConfig.decompose);

            if (decomposeInfo != null)
            {
                GameObject GO = pricePart.FindChild("Decompose").gameObject;
                GameObject spriteGO = pricePart.FindChild("Sprite").gameObject;
                // The currency sprite is hidden because the decompose icon takes its place.
                spriteGO.SetActive(false);
                string strItemId = string.Empty;
                string strNum = string.Empty;

                int stackNumber = mPackItemInfo.stackNumber;
                // A stack number of 0 or less is treated as 1, so the shown count is never
                // multiplied by zero.
                stackNumber = stackNumber > 0 ? stackNumber : 1;
                int itemCount = 0;

                strItemId = decomposeInfo[0];
                strNum = decomposeInfo[1];
                // Shown count is per-rune yield times stack size. Example: "a:2" with a stack of 3
                // shows 6.
                itemCount = UtilTools.IntParse(strNum) * stackNumber;

                priceLabel.text = TextManager.GetString("UIWing0074", itemCount);

                Vector3 pos = priceLabel.transform.localPosition;
                UtilTools.SetMainTexture(GO.GetComponent<UITexture>(), Instance.Get<ShowTip>().GetItemInfo(strItemId, 1).iconPath);
                GO.SetActive(true);

                // The icon is placed right of the price label: half the label width, plus half the
                // icon width, plus a 5-unit gap. Widths are ints, so half of an odd width rounds
                // down.
                pos.x += priceLabel.width / 2;
                int width = GO.GetComponent<UITexture>().width;
                pos.x += width / 2 + 5;
                GO.transform.localPosition = pos;
                BoxCollider box = GO.GetComponent<BoxCollider>();
                if (box == null)
                {
                    box = GO.AddComponent<BoxCollider>();
                }

                // The collider is a square sized to the icon width, so taps anywhere on the icon
                // open the item tip.
                box.size = new Vector3(width, width, 0);

                // The item id is captured per icon, so each icon opens the tip for its own output
                // item.
                UIEventListener.Get(GO).onClick = (obj) =>
                {
                    Instance.Get<ShowTip>().ShowItemTip(strItemId, 1);
                };

                // A second output is shown only for exactly four entries. A clone of the price
                // label holds its count and a clone of the icon follows it, each placed after the
                // previous one.
                if (decomposeInfo.Length == 4)
                {
                    string strItemId2 = decomposeInfo[2];
                    strNum = decomposeInfo[3];
                    itemCount = UtilTools.IntParse(strNum) * stackNumber;

                    // CreateLabelClone
                    pos.x = pos.x + width / 2 + 5;
                    // The cloned label holds just the second count. Its text is set before its
                    // width is read below.
                    GameObject labelGO = (GameObject.Instantiate(priceLabel.gameObject) as GameObject);
                    UILabel cloneLabel = null;

                    if (labelGO != null)
                    {
                        labelGO.transform.parent = pricePart;
                        labelGO.transform.localScale = Vector3.one;
                        cloneLabel = labelGO.GetComponent<UILabel>();
                        cloneLabel.text = itemCount.ToString();
                        labelGO.SetActive(true);
                    }

                    if (cloneLabel != null)
                    {
                        // The label is shifted by half its own width to keep it right of the first
                        // icon.
                        pos.x += cloneLabel.width / 2;
                    }

                    labelGO.transform.localPosition = pos;

                    // CreateSpriteClone
                    pos.x = pos.x + width;
                    // The second icon reuses the first icon's collider size and gets its own
                    // texture and click handler.
                    GameObject cloneGO = (GameObject.Instantiate(GO) as GameObject);
                    if (cloneGO != null)
                    {
                        UtilTools.SetMainTexture(cloneGO.GetComponent<UITexture>(), Instance.Get<ShowTip>().GetItemInfo(strItemId2, 1).iconPath);
                        cloneGO.transform.parent = pricePart;
                        cloneGO.transform.localPosition = pos;
                        cloneGO.transform.localScale = Vector3.one;
                        cloneGO.SetActive(true);
                        // Advances pos past the clone. Nothing placed later in this method reads
                        // it.
                        pos.x = pos.x + cloneGO.GetComponent<UITexture>().width;
                        box = cloneGO.GetComponent<BoxCollider>();
                        if (box == null)
                        {
                            box = cloneGO.AddComponent<BoxCollider>();
                        }

                        box.size = new Vector3(width, width, 0);

                        UIEventListener.Get(cloneGO).onClick = (obj) =>
                        {
                            Instance.Get<ShowTip>().ShowItemTip(strItemId2, 1);
                        };
                    }
                }
            }
        }
        else
        {
            // Sell path: price text, with the currency sprite moved to the label's right by half
            // the label width plus half the sprite width.
            priceLabel.text = TextManager.GetString("UIWing0050", runeConfig.sellPrice);

            Vector3 tempPos = priceLabel.transform.localPosition;
            tempPos.x += priceLabel.width / 2;
            GameObject spriteGO = pricePart.FindChild("Sprite").gameObject;
            int spriteWidth = spriteGO.GetComponent<UISprite>().width;
            tempPos.x += spriteWidth / 2;
            spriteGO.transform.localPosition = tempPos;
        }
    }

    /// <summary>
    /// Clones the base prop block as an extra block named RUMING_PROP, for a gold rune's additional
    /// props. DelayExtendsBg finds it by that name when measuring.
    /// </summary>
    private void AddGoldRuneBasePropInfo(int nRuneIndex, int iRumingBasePackageId, int iRumingQuality)
    {
        // The clone keeps the template's child labels Prop1 to Prop5, which are found by name
        // below.
        GameObject temp = GameObject.Instantiate(basePropPart) as GameObject;
        temp.name = RUMING_PROP;
        temp.transform.parent = propTable.gameObject.transform;
        temp.transform.localScale = basePropPart.transform.localScale;

        Vector3 posAdd = basePropPart.transform.localPosition;
        // Placed below the base block by one label height per base stat label. Example: 5 labels
        // of height 24 push it down 120.
        if (propList.Count > 0)
        {
            posAdd.y -= propList.Count * propList[0].height;
        }
        
        temp.transform.localPosition = posAdd;

        // This local shadows the field of the same name. It changes only the clone's header label,
        // which shows a fixed title string.
        UILabel basePropLabel = temp.GetComponent<UILabel>();
        basePropLabel.applyGradient = false;
        basePropLabel.text = TextManager.GetUIString("UIWing0075");

        PropPack rumingPropPack = PropManager.GetRunePropPack(iRumingBasePackageId.ToString());

        if (rumingPropPack != null)
        {
            // This local list also shadows the propList field. It collects Prop2 onward from the
            // clone, and this.propList.Count sets how many clone labels are visited.
            List<UILabel> propList = new List<UILabel>();

            string strQuality = string.Empty;

            // A quality of 0 or less adds no quality text to the title.
            if (iRumingQuality > 0)
            {
                strQuality = TextManager.GetUIString("UIWingRumingQuality" + iRumingQuality);
            }

            // 阶数+名称
            string strRumingTitle = TextManager.GetUIString("UIWingRumingName" + (WingTool.GetRunePosByIndex(nRuneIndex) + 1));
            // Title is the slot name plus the quality text, colored by that quality. The slot key
            // is GetRunePosByIndex + 1.
            strRumingTitle = LabelTool.Quality(strRumingTitle + strQuality, iRumingQuality);

            // Prop1 becomes the title line. The rest take the prop values, so at most four prop
            // lines fit.
            for (int i = 1; i <= this.propList.Count; i++)
            {
                UILabel tempLabel = GetChild<UILabel>("Prop" + i, temp);
                tempLabel.applyGradient = false;

                if (i == 1)
                {
                    tempLabel.text = strRumingTitle;
                }
                else
                {
                    propList.Add(tempLabel);
                }
            }

            // DisplayProps fills the collected labels. Recoloring stops at the first inactive
            // label, so lines after it are left as they are.
            WingTool.DisplayProps(rumingPropPack, ref propList);

            for (int i = 0; i < propList.Count; i++)
            {
                // The first inactive label ends the pass, so later labels are not recolored.
                if (!propList[i].gameObject.activeInHierarchy)
                {
                    break;
                }

                propList[i].text = LabelTool.Quality(propList[i].text, WingTool.GetRumingPropQuality(iRumingBasePackageId));
            }
        }
        else
        {
            // No package found: Prop1 is turned on with a fixed message and every other line is
            // hidden.
            for (int i = 1; i <= this.propList.Count; i++)
            {
                UILabel tempLabel = GetChild<UILabel>("Prop" + i, temp);
                tempLabel.applyGradient = false;

                if (i == 1)
                {
                    if (!tempLabel.gameObject.activeInHierarchy)
                    {
                        tempLabel.gameObject.SetActive(true);
                    }

                    tempLabel.text = TextManager.GetUIString("UIWing0077");
                }
                else
                {
                    if (tempLabel.gameObject.activeInHierarchy)
                    {
                        tempLabel.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    ///  整体面板拓展
    /// </summary>
    private void DelayExtendsBg()
    {
        // Table height is twice the bounds extent. The price strip is placed below it with a gap
        // of half priceDeltaY.
        Bounds tempBounds = NGUIMath.CalculateRelativeWidgetBounds(propTable.transform);
        Vector3 propPos = propTable.transform.localPosition;
        Vector3 priceTempPos = pricePart.localPosition;
        // Example: table at y -100 with 300 of content puts the price at -100 - 300 - 30 = -430.
        priceTempPos.y = propPos.y - tempBounds.extents.y * 2 - priceDeltaY / 2;

        int width = bgSprite.width;
        // Background height is content plus fixed UI plus price strip. Example: 300 + 190 + 60 =
        // 550, which is under the 690 cap and uses the else branch.
        int height = (int)(tempBounds.extents.y * 2 + stationaryUI + priceDeltaY);

        // Too tall: the background is clamped to 690 and only the suit area is clipped to the
        // space that remains.
        if (height > maxBgScale)
        {
            height = (int)maxBgScale;

            // The rune's own stats, plus the gold-rune block if present, are measured because they
            // stay fully visible above the clipped suit area.
            Bounds baseTempBounds = NGUIMath.CalculateRelativeWidgetBounds(basePropLabel.transform);
            float runePropY = baseTempBounds.size.y;
            Transform rumingProp = propTable.transform.FindChild(RUMING_PROP);
            if (rumingProp != null)
            {
                Bounds tempRumingBounds = NGUIMath.CalculateRelativeWidgetBounds(rumingProp);
                runePropY += tempRumingBounds.size.y;
            }

            // Fixed height covers the fixed UI, the price strip, the suit name and the suit label.
            float stationaryHeight = stationaryUI + priceDeltaY + suitNameLabel.height + suitPropLabel.height;
            // The clip height is what is left of 690 after the stats, the fixed part and a 20-unit
            // margin.
            float dragHeight = height - runePropY - stationaryHeight - 20;

            Vector4 suitTipClip = propInfoPanel.baseClipRegion;
            Vector2 tempOffset = propInfoPanel.clipOffset;
            // The clip offset's y is set to the fixed value -38 each time.
            tempOffset.y = -38;
            propInfoPanel.clipOffset = tempOffset;

            // The clip region is made dragHeight tall and centered half of it down, so its top
            // edge stays at the panel origin.
            suitTipClip.w = dragHeight;
            suitTipClip.y = -dragHeight / 2;
            propInfoPanel.baseClipRegion = suitTipClip;

            priceTempPos = pricePart.localPosition;
            // The price strip is pinned near the bottom of the clamped background: -(690 - 30) =
            // -660.
            priceTempPos.y = (maxBgScale - priceDeltaY / 2) * -1;
        }
        else
        {
            // Fits case: the clip region shrinks to the measured suit content, and its center
            // moves by half the removed height so the top edge stays put.
            Bounds suitTipBound = NGUIMath.CalculateRelativeWidgetBounds(propInfoPanel.transform);
            Vector4 suitTipClip = propInfoPanel.baseClipRegion;
            // Example: clip 400 tall with 250 of content gives delta 150, so w becomes 250 and y
            // rises by 75.
            float delta = suitTipClip.w - suitTipBound.extents.y * 2;
            suitTipClip.w = suitTipBound.extents.y * 2;
            suitTipClip.y += delta / 2;
            propInfoPanel.baseClipRegion = suitTipClip;

            // The drag collider takes the same height and shift, so it covers only the visible
            // suit content.
            Vector3 colliderSize = dragCollider.size;
            colliderSize.y = suitTipBound.extents.y * 2;
            dragCollider.size = colliderSize;

            Vector3 colliderPos = dragCollider.center;
            colliderPos.y += delta / 2;
            dragCollider.center = colliderPos;
        }

        // Applied in both branches after the price position is chosen. The width is kept and only
        // the height changes.
        pricePart.localPosition = priceTempPos;
        bgSprite.SetDimensions(width, height);
    }

    /// <summary>
    ///  增加下拉按钮列表
    /// </summary>
    /// <param name="labelStr">Label string.</param>
    private GameObject AddTabBtn(string labelStr)
    {
        // Each call makes a new clone, so every button is a distinct dictionary key in
        // m_DicTabHandle.
        GameObject temp = GameObject.Instantiate(functionObj) as GameObject;
        temp.SetActive(true);
        temp.name = "TabBtn";
        temp.transform.parent = functionParent;
        temp.transform.localScale = Vector3.one;

        Vector3 pos = Vector3.zero;
        pos.x = 0;
        // Buttons stack downward from 0 in steps of 60: three buttons sit at 0, -60 and -120.
        pos.y = curTabBtnHeight;
        pos.z = 0;

        temp.transform.localPosition = pos;

        curTabBtnHeight -= 60;

        // 按钮名称
        Transform labelTransform = temp.transform.FindChild("Label");
        // The argument is a UI string key, resolved here into the button caption.
        UILabel tabLabel = labelTransform.GetComponent<UILabel>();

        if (tabLabel != null)
        {
            tabLabel.text = TextManager.GetUIString(labelStr);
        }

        return temp;
    }

    /// <summary>
    ///  增加符文套装的激活件数标题
    /// </summary>
    /// <param name="runeTitle">Rune title.</param>
    /// <param name="titleIndex">Title index.</param>
    private void AddRuneEffectTitle(string runeTitle, int titleIndex, bool isGoldRune)
    {
        // Adds one suit tier title under suitEffectPart and moves curEffectY below it.
        GameObject temp = GameObject.Instantiate(baseSuitEffectTitle) as GameObject;
        temp.SetActive(true);
        temp.name = "SuitTitle";
        temp.transform.parent = suitEffectPart.transform;
        temp.transform.localScale = Vector3.one;

        // Index 0 starts the first title at effectTitleStartY. Later titles first leave a
        // titleDeltaY (40) gap below the previous line.
        if (titleIndex == 0)
        {
            curEffectY = effectTitleStartY;
        }
        else
        {
            curEffectY -= titleDeltaY;
        }

        Vector3 pos = temp.transform.localPosition;
        pos.x = 0;
        pos.y = curEffectY;
        pos.z = 0;
        temp.transform.localPosition = pos;

        UILabel suitTitleLabel = temp.GetComponent<UILabel>();

        if (suitTitleLabel != null)
        {
            suitTitleLabel.text = runeTitle;
        }
        
        if (isGoldRune)
        {
            WingTool.SetGoldRuneColor(suitTitleLabel);
        }
        else
        {
            WingTool.SetGoldRuneColor(suitTitleLabel, false);
        }

        // Moves curEffectY down by the title's height, so the next effect line starts below it.
        curEffectY -= suitTitleLabel.height;
    }

    /// <summary>
    ///  增加符文套装属性/技能描述文本
    /// </summary>
    /// <param name="runeValueStr">Rune value string.</param>
    /// <param name="titleIndex">Title index.</param>
    private void AddRuneEffectLabel(string runeValueStr, int titleIndex, bool isGoldRune = false)
    {
        // Adds one suit effect line at the current curEffectY and moves curEffectY down by the
        // line's height.
        GameObject temp = GameObject.Instantiate(baseSuitEffect) as GameObject;
        temp.SetActive(true);
        temp.name = "SuitEffect";
        temp.transform.parent = suitEffectPart.transform;
        temp.transform.localScale = Vector3.one;

        UILabel effectLabel = temp.GetComponent<UILabel>();

        int heightDiff = 0;

        if (effectLabel != null)
        {
            // enterNumber goes into ForceBR by ref. The value that comes back is used as the
            // number of lines to reserve.
            int enterNumber = 1;
            effectLabel.text = UILabel.ForceBR(runeValueStr, ref enterNumber);

            // With a positive count the height is lines × (font size + line spacing); otherwise
            // the label's own height is used. Example: 2 lines at size 20 with spacing 4 gives 48.
            if (enterNumber > 0)
            {
                heightDiff = enterNumber * (effectLabel.fontSize + effectLabel.spacingY);
            }
            else
            {
                heightDiff = effectLabel.height;
            }
        }

        if (isGoldRune)
        {
            WingTool.SetGoldRuneColor(effectLabel);
        }
        else
        {
            WingTool.SetGoldRuneColor(effectLabel, false);
        }

        // The line is placed at the current y before curEffectY moves, so each line's top follows
        // the previous one.
        Vector3 pos = temp.transform.localPosition;
        pos.x = 0;
        pos.y = curEffectY;
        pos.z = 0;
        temp.transform.localPosition = pos;

        // If the clone had no UILabel, heightDiff stays 0 and the next line overlaps this one.
        curEffectY -= heightDiff;
    }

    /// <summary>
    ///  符文穿戴请求
    /// </summary>
    private void DressRune()
    {
        // Nothing is sent when the rune has no config, since the target slot comes from
        // runeConfig.pos.
        RuneConfigInfo runeConfig = WingConfigManager.GetRuneConfigByID(mPackItemInfo.itemId, mPackItemInfo.quality);

        if (runeConfig != null)
        {
            // Moves the item from its current container and index into the wing box at the rune's
            // configured slot.
            GameCommand.SendCustom(
                CustomHeader.CLIENT_CUSTOMMSG_CONTAINER,
                5,
                mPackItemInfo.viewid,
                mPackItemInfo.index,
                WingTool.VIEWPORT_WING_BOX,
                runeConfig.pos);
        }
    }

    /// <summary>
    ///  符文脱下请求
    /// </summary>
    private void UndressRune()
    {
        // Uses the same command code as DressRune with source and target swapped: from the wing
        // box at the item's index back to its view, with 0 as the last argument.
        GameCommand.SendCustom(
            CustomHeader.CLIENT_CUSTOMMSG_CONTAINER,
            5,
            WingTool.VIEWPORT_WING_BOX,
            mPackItemInfo.index,
            mPackItemInfo.viewid,
            0);
    }

    private void DisplayInChat()
    {
        // Opens the chat panel only if it is not already shown. In both cases the rune link is
        // added through the callback.
        if (!GUIManager.HasView<ChatPanel>())
        {
            GUIManager.ShowView<ChatPanel>();
        }

        GUIManager.CallViewFunc<ChatPanel>(OnCallChatPanel);
        SoundControl.PlayUIAudio(7);
    }

    private void OnCallChatPanel(IView view, params object[] args)
    {
        ChatPanel tempPanel = view as ChatPanel;

        if (tempPanel != null)
        {
            string strNameString = TextManager.GetNameString(mPackItemInfo.itemId);

            // A missing name becomes an empty string, so AddFuwen never gets null for the name.
            if (strNameString == null)
            {
                strNameString = string.Empty;
            }

            tempPanel.AddFuwen(strNameString, mPackItemInfo.uniqueId, mPackItemInfo.quality, mPackItemInfo.itemId);
        }
    }

    /// <summary>
    ///  符文系统是否开启
    /// </summary>
    /// <returns><c>true</c>, if open was ised, <c>false</c> otherwise.</returns>
    private bool IsRuneOpen()
    {
        // Needs both the wing function unlocked and a current wing id. An empty or null id hides
        // the shortcut button in the bag tip.
        return FunctionUnLockDataManager.CheckOpenFunction(FunctionType.Wing) && !string.IsNullOrEmpty(Instance.Get<WingDataManager>().curWingID);
    }

    /// <summary>
    ///  打开符文选项卡
    /// </summary>
    private void OpenRunePanel()
    {
        // Opens the wing panel if needed, then jumps to the fixed tab 1 and sub-tab 3 through the
        // callback.
        if (!GUIManager.HasView("WingPanel"))
        {
            GUIManager.ShowView<WingPanel>();
        }

        GUIManager.CallViewFunc<WingPanel>(OnCallWingPanel);
    }

    // call back
    private void OnCallWingPanel(IView view, params object[] args)
    {
        WingPanel temp = view as WingPanel;

        if (temp != null)
        {
            temp.OnClickTab(1);
            temp.OnClickSubTab(3);
        }
    }

    /// <summary>
    ///  打开符文强化详情面板
    /// </summary>
    private void OpenRuneStrenPanel()
    {
        // If the strengthen panel is already open, nothing happens and the rune index is not
        // passed again.
        if (!GUIManager.HasView<RuneStrengthenPanel>())
        {
            GUIManager.ShowView<RuneStrengthenPanel>(mPackItemInfo.index);
        }
    }

    /// <summary>
    ///  出售符文
    /// </summary>
    private void SellEquipment()
    {
        // Quality 4 and up asks for confirmation first. Lower qualities sell right away with a
        // count of 1.
        if (mPackItemInfo.quality >= 4)
        {
            // The prompt key is built from the quality: quality 5 gives "UI70011" and quality 6
            // gives "UI70012".
            string strMsg = TextManager.GetString("UI" + (70006 + mPackItemInfo.quality), mPackItemInfo.itemId);

            PromptType tempData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            tempData.layer = 3;
            tempData.title = TextManager.GetUIString("UI50022");
            tempData.content = strMsg;
            tempData.style = PromptType.Style.CANCEL;
            tempData.callback_ok = ConfirmSellRune;
            // okParam holds the stack count ConfirmSellRune will send, so a confirmed sale is
            // always for 1.
            tempData.okParam = 1;

            GUIManager.ShowView<SystemPrompt>(tempData);
        }
        else
        {
            GameCommand.SendCustom(
                CustomHeader.CLIENT_CUSTOMMSG_CONTAINER,
                1,
                mPackItemInfo.uniqueId,
                1,
                mPackItemInfo.viewid);
        }
    }

    /// <summary>
    /// 确认符文出售
    /// </summary>
    /// <param name="data">Data.</param>
    private void ConfirmSellRune(PromptType data)
    {
        // The sell count is read back from okParam, which SellEquipment set to 1.
        int iStack = (int)data.okParam;

        GameCommand.SendCustom(
            CustomHeader.CLIENT_CUSTOMMSG_CONTAINER,
            1,
            mPackItemInfo.uniqueId,
            iStack,
            mPackItemInfo.viewid);

        SoundControl.PlayUIAudio(16);
    }

    /// <summary>
    ///  分解按钮逻辑
    /// </summary>
    private void Decompose()
    {
        // 满足分解条件
        if (mPackItemInfo.quality >= 4)
        {
            // The confirmation needs the config and its decompose string. If either is missing, no
            // prompt shows and nothing is sent.
            RuneConfigInfo runeConfig = WingConfigManager.GetRuneConfigByID(mPackItemInfo.itemId, mPackItemInfo.quality);
            if (runeConfig != null)
            {
                string strTemp = string.Empty;

                string[] decomposeInfo = SplitDecompose(runeConfig.decompose);
                if (decomposeInfo != null)
                {
                    string strItemId = string.Empty;
                    string strNum = string.Empty;
                    int itemCount = 0;
                    int iIndex = 0;

                    // Reads entries two at a time as id and count, so the decompose string needs
                    // an even number of entries.
                    while (iIndex < decomposeInfo.Length)
                    {
                        strItemId = decomposeInfo[iIndex++];
                        strNum = decomposeInfo[iIndex++];
                        // Here stackNumber is used as is, unlike the price display which clamps it
                        // to at least 1, so a stack of 0 lists a count of 0.
                        itemCount = UtilTools.IntParse(strNum) * mPackItemInfo.stackNumber;

                        if (!string.IsNullOrEmpty(strTemp))
                        {
                            strTemp += ",";
                        }

                        UrlData urlData = new UrlData(UrlData.UrlType.LinkUrl, TextManager.GetNameString(strItemId), strItemId);
                        urlData.quality = ItemManager.GetItemInfo(strItemId).iColorLevel;

                        // Entries are comma-joined, and each is a count plus a link built from the
                        // item's name, id and color level.
                        strTemp += TextManager.GetString("UIWing0073", itemCount, urlData.ToString());
                    }

                    // Confirm triggers ConfirmDecompose, and clicking a link in the message opens
                    // that item's tip.
                    SystemPrompt.ShowUrlMsgBox(TextManager.GetUIString("UI50022"), TextManager.GetString("UIWing0072", strTemp),
                        PromptType.Style.CANCEL, ConfirmDecompose, null, null, null, ClickUrlCallback);
                }
            }
        }
        else
        {
            // Below quality 4 the request is sent with no prompt.
            ConfirmDecompose();
        }
    }

    /// <summary>
    /// tips点击url
    /// </summary>
    /// <param name="data"></param>
    public void ClickUrlCallback(PromptType data)
    {
        // Only prompts carrying link data open an item tip.
        if (data.urlData != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(data.urlData.id, 1);
        }
    }

    /// <summary>
    ///  拆分分解信息字符串
    /// </summary>
    /// <returns>The decompose.</returns>
    /// <param name="strDecompose">String decompose.</param>
    private string[] SplitDecompose(string strDecompose)
    {
        // Null or empty input returns null, which callers use to skip the decompose display and
        // prompt.
        if (!string.IsNullOrEmpty((strDecompose)))
        {
            // Both separators split at the same level, so "a:2,b:3" becomes a, 2, b, 3.
            string[] strings = strDecompose.Split(new char[] { ',', ':' });

            if (strings != null)
            {
                return strings;
            }
        }

        return null;
    }

    /// <summary>
    ///  确认分解
    /// </summary>
    /// <param name="data">Data.</param>
    private void ConfirmDecompose(PromptType data = null)
    {
        // The data parameter defaults to null so Decompose can call this directly as well as
        // through the prompt. Only the unique id is sent.
        GameCommand.SendCustom(
            CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM,
            16,
            mPackItemInfo.uniqueId);
    }

    /// <summary>
    ///  符文如命
    /// </summary>
    private void RuMing()
    {
        // If the RuMing panel is already open, nothing happens and the rune index is not passed
        // again.
        if (!GUIManager.HasView<RuneRuMingPanel>())
        {
            GUIManager.ShowView<RuneRuMingPanel>(mPackItemInfo.index);
        }
    }
}
