/*
 * Runs a gem-upgrade popup that turns several gems of one kind into the next grade, either in the
 * player's pack or in an equipment socket. OnShow takes a GemUpgradeParm, draws the slots and
 * costs through RefreshPanel, and registers for the server's jewel reply and for gold changes.
 * CompoundHanle checks the preconditions and sends the request, then plays the gather tween.
 * GemOperationCallBack receives the result and, after delays, ShowSuccessEffect or ShowFailEffect
 * redraws the counts and schedules the next RefreshPanel. While auto-compound is on, that refresh
 * calls CompoundHanle again, so the cycle repeats until a check fails and turns it off.
 */
using System.Collections.Generic;
using UnityEngine;

public class GemUpgradePanel : IView
{
    /// <summary>
    /// Slot transforms for the five input positions, filled in OnStart from SynthesisPart/Slot1 to
    /// Slot5; index 3 and 4 are the optional fourth and fifth slots.
    /// </summary>
    private Transform[] m_tranSolt = new Transform[SynthesisNum];
    //手动合成需要的宝石
    public UITexture[] m_btnChooseEquip = new UITexture[SynthesisNum];
    //手动宝石合成到原始位置的动画记录
    public Vector3[] array_orignEquipPos = new Vector3[SynthesisNum];
    //手动宝石合成需要红钻
    public UISprite[] m_btnChooseQuality = new UISprite[SynthesisNum];
    //手动宝石合成需要红钻到原始位置的动画记录
    public Vector3[] array_qualityEquipPos = new Vector3[SynthesisNum];
    //宝石合成结果
    private Transform m_finalSolt = null;
    //合成特效
    private UISprite m_Effect = null;
    //综合宝石
    private Transform m_transGem = null;
    /// <summary>
    /// The Add sprite on slot 4; while it is visible the slot is empty and a click in OnClick puts
    /// one more special gem in it, and while hidden a click takes it out again.
    /// </summary>
    private UISprite m_spriteSolt4 = null;
    private UISprite m_spriteSolt5 = null;
    /// <summary>
    /// Button components on slots 4 and 5, disabled while a request is pending and re-enabled by
    /// the result handlers unless auto-compound is running.
    /// </summary>
    private UIButton m_buttonSolt4 = null;
    private UIButton m_buttonSolt5 = null;
    /// <summary>
    /// Shows the success chance for special gems as iNumGem times 20, so 3 gems give 60, 4 give 80
    /// and 5 give 100.
    /// </summary>
    private UILabel m_labelProbability = null;
    //背景图
    private UITexture uiback = null;

    /// <summary>
    /// Slot count used to size every per-slot array above; the loops in OnStart, OnDestroy and
    /// PlayFocusEffect all expect five slot children in the prefab.
    /// </summary>
    private const int SynthesisNum = 5;

    //宝石合成进度条,里面不需显示金钱图标，即参数传0
    private Transform m_tranItemCurrentSlot = null;
    /// <summary>
    /// Name, property label and texture for the source gem, written by RefreshPanel through
    /// ShowGemName, ShowGemProp and ShowSmallTexture.
    /// </summary>
    private UILabel m_labelItemCurrentSlot;
    private UILabel m_labelItemCurrentProp;
    private UITexture m_texCurrentGem;

    //宝石最终合成物
    private Transform m_tranItemDestSlot = null;
    //宝石最终合成物名称
    private UILabel m_labelItemDestSlot;
    //宝石最终合成物属性
    private UILabel m_labelItemDestProp;
    //拥有金币数/需要金币数
    private UILabel m_labelCoinCost;
    //当前拥有的宝石数
    private UILabel m_labelGemCost;
    //批量合成输入红钻的数量
    private UILabel m_labelBatchGemCost;
    //批量合成的+加号按键
    private UIButton m_buttonBatchAdd;
    //批量合成的-减号按键
    private UIButton m_buttonBatchReduce;
    //最大值按键
    private UIButton m_buttonMax;
    //批量合成控件整体
    private Transform gBatchButton;
    //背景边框
    private UISprite m_background;
    //黑色背景
    private UISprite m_BlackPad;
    //合成按钮
    private UIButton m_BtnCompound;
    //自动合成按钮
    private UIButton m_BtnAutoCompound;
    /// <summary>
    /// Its text is switched between UI600035 and UI600036 as auto-compound is turned off and on.
    /// </summary>
    private UILabel m_labelBtnAutoCompound;
    //关闭按钮
    private Transform m_BtnClose;
    //宝石升级信息
    private GemUpgradeParm m_upgradeInfo = null;
    //等待合成的动画持续时间
    private float f_gatherTime = 0.4f;
    //合成成功时的动画
    private UISpriteAnimation m_CompoundEffect = null;
    /// <summary>
    /// Number of source gems available, read from the pack; in EQUIP mode RefreshPanel adds one for
    /// the gem already in the socket, but ShowGemNum does not.
    /// </summary>
    private int iOwnNum;
    /// <summary>
    /// Number of batches chosen for a normal-gem pack compound; the request sends iBatchGem times
    /// upAmount gems, so 2 batches of a 3-gem recipe send 6.
    /// </summary>
    private int iBatchGem;
    /// <summary>
    /// Number of special gems committed to one attempt, from 3 up to 5; it drives the shown
    /// percentage and is the count sent for a special pack compound.
    /// </summary>
    private int iNumGem;
    /// <summary>
    /// Set when a compound request is sent and cleared as soon as any reply reaches
    /// GemOperationCallBack; CompoundHanle returns at once while it is set, so only one request is
    /// pending at a time.
    /// </summary>
    private bool b_compoundBtnLock = false;
    /// <summary>
    /// True while auto-compound is running; it makes RefreshPanel start the next attempt, keeps
    /// iNumGem from being reset to 3, and is cleared by any failed precondition in CompoundHanle.
    /// </summary>
    private bool b_autoCompoundBtnLock = false;

    //合成结果
    private enum COMPOUNDRESULT
    {
        /// <summary>
        /// Result codes read from index 3 of the server reply; any other value matches neither case
        /// and the reply is only logged.
        /// </summary>
        JEWEL_OPT_SUCCESS	= 1,	//合成成功
        JEWEL_OPT_FAIL		= 2,		//合成失败
    };

    //装备上合成
    private const int compoundEquipCode = 4;
    /// <summary>
    /// Operation code sent for a pack compound; compoundEquipCode above is sent for a socket
    /// compound.
    /// </summary>
    private const int compoundPackCode = 5;
    private const int Jewel_Up_Code = 4;
    

    /// <summary>
    /// Sets the base view options for this panel; the flags are read by the view system, not by
    /// this class.
    /// </summary>
    public GemUpgradePanel()
        : base("GemUpgradePanel")
    {
        isPop = true;
        isHideMainView = true;
        isShowBlackBg = true;
    }

    /// <summary>
    /// Looks up every widget once by its path in the prefab, so renaming or moving a child there
    /// breaks the matching lookup here.
    /// </summary>
    public override void OnStart()
    {
        m_transGem = GetChild("RequirePart/Gem").transform;
        m_labelProbability = GetChild<UILabel>("RequirePart/Coin/Probability");
        uiback = GetChild<UITexture>("UIFrame/back");

        m_tranItemCurrentSlot = m_UIPrefab.transform.FindChild("PreparePart/ItemCurrentSlot");
        m_tranItemDestSlot = m_UIPrefab.transform.FindChild("FinalPart/ItemDestSlot");
        for (int iIndex = 0; iIndex < SynthesisNum; iIndex++)
        {
            m_tranSolt[iIndex] = m_UIPrefab.transform.FindChild("SynthesisPart/Slot" + (iIndex + 1));

            m_btnChooseEquip[iIndex] = GetChild<UITexture>("SynthesisPart/Slot" + (iIndex + 1) + "/icon");
            // The icon and quality sprite start positions are saved here because PlayFocusEffect
            // tweens them away and PlayRest puts them back from these arrays.
            array_orignEquipPos[iIndex] = m_btnChooseEquip[iIndex].transform.localPosition;

            m_btnChooseQuality[iIndex] = GetChild<UISprite>("SynthesisPart/Slot" + (iIndex + 1) + "/Quality");
            array_qualityEquipPos[iIndex] = m_btnChooseQuality[iIndex].transform.localPosition;
        }
        m_buttonSolt4 = GetChild<UIButton>("SynthesisPart/Slot4");
        m_buttonSolt5 = GetChild<UIButton>("SynthesisPart/Slot5");
        // Slot6 is the result slot, cleared on each refresh and filled with the upgraded gem on
        // success or the source gem on failure.
        m_finalSolt = m_UIPrefab.transform.FindChild("SynthesisPart/Slot6");
        m_Effect = GetChild<UISprite>("SureEffect");
        // The fuse effect starts hidden; PlayFuseEffect turns it on during a compound and
        // ShowGemNum turns it off again.
        m_Effect.gameObject.SetActive(false);
        m_spriteSolt4 = GetChild<UISprite>("SynthesisPart/Slot4/Add");
        m_spriteSolt5 = GetChild<UISprite>("SynthesisPart/Slot5/Add");

        m_labelItemCurrentSlot = GetChild<UILabel>("PreparePart/propLabel/itemName");
        m_labelItemDestSlot = GetChild<UILabel>("FinalPart/propLabel/itemName");
        m_labelItemCurrentProp = GetChild<UILabel>("PreparePart/propLabel/itemProp");
        m_labelItemDestProp = GetChild<UILabel>("FinalPart/propLabel/itemProp");
        m_labelCoinCost = GetChild<UILabel>("RequirePart/Coin/coinCostLabel");
        m_labelGemCost = GetChild<UILabel>("RequirePart/Gem/gemCostLabel");

        m_labelBatchGemCost = GetChild<UILabel>("RequirePart/BatchButton/batchGemCostLabel");
        m_buttonBatchAdd = GetChild<UIButton>("RequirePart/BatchButton/Add");
        m_buttonBatchReduce = GetChild<UIButton>("RequirePart/BatchButton/Reduce");
        m_buttonMax = GetChild<UIButton>("RequirePart/BatchButton/MaxButton");
        gBatchButton = GetChild("RequirePart/BatchButton").transform;
        m_background = GetChild<UISprite>("UIFrame/OutFrame");
        m_BlackPad = GetChild<UISprite>("UIFrame/BlackPad");

        m_texCurrentGem = GetChild<UITexture>("RequirePart/Gem/gemTexture");
        m_BtnCompound = GetChild<UIButton>("compoundBtn");
        m_BtnAutoCompound = GetChild<UIButton>("autoCompoundBtn");
        m_labelBtnAutoCompound = GetChild<UILabel>("autoCompoundBtn/Label");
        m_BtnClose = m_UIPrefab.transform.FindChild("UIFrame/CloseButton");

        Transform t_gemEffect = m_UIPrefab.transform.FindChild("Effect/CompoundEffect");
        // The compound effect child is optional, so a missing child leaves the field null instead
        // of throwing here.
        m_CompoundEffect = t_gemEffect ? t_gemEffect.GetComponent<UISpriteAnimation>() : null;
        SpriteAnimationer.InitLimitLoopSrpiteAnimation(m_CompoundEffect, 1);

    }

    /// <summary>
    /// Each show resets the background texture, redraws for the new argument, clears both locks and
    /// registers the two callbacks that OnHide and OnDestroy remove.
    /// </summary>
    public override void OnShow(object arg)
    {
        base.OnShow();

        if (uiback != null)
        {
            UtilTools.SetMainTexture(uiback, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/beijing4"));
        }
        // A direct cast, so an argument of another type throws; a null argument passes and
        // RefreshPanel then returns at once.
        m_upgradeInfo = (GemUpgradeParm)arg;
        RefreshPanel(m_upgradeInfo);
        // Both locks are cleared on every show, so a request left pending from an earlier showing
        // does not block the button.
        b_compoundBtnLock = false;
        b_autoCompoundBtnLock = false;

        //宝石升级回应
        CustomSystem.RegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_JEWELINLAY, GemOperationCallBack);

        //监测金币是否发生变化
        Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
    }

    /// <summary>
    /// Removes the same two callbacks OnShow registered, so replies and gold changes stop reaching
    /// the panel while it is hidden.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();

        //宝石升级回应
        CustomSystem.UnRegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_JEWELINLAY, GemOperationCallBack);

        //监测金币是否发生变化
        Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);
    }

    /// <summary>
    /// Removes both callbacks, drops every widget reference, and destroys any delay timers still
    /// waiting, since those timers call back into this panel.
    /// </summary>
    public override void OnDestroy()
    {
        //宝石升级回应
        CustomSystem.UnRegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_JEWELINLAY, GemOperationCallBack);

        //监测金币是否发生变化
        Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);

        m_tranItemCurrentSlot = null;
        m_labelItemCurrentSlot = null;
        m_labelItemCurrentProp = null;
        m_texCurrentGem = null;
        m_tranItemDestSlot = null;
        for (int i = 0; i < SynthesisNum; i++)
        {
            m_tranSolt[i] = null;
            m_btnChooseEquip[i] = null;
            m_btnChooseQuality[i] = null;
        }
        m_finalSolt = null;
        m_Effect = null;
        m_labelItemDestSlot = null;
        m_labelItemDestProp = null;
        m_labelCoinCost = null;
        m_labelGemCost = null;

        m_BtnCompound = null;
        m_BtnAutoCompound = null;
        m_labelBtnAutoCompound = null;
        m_BtnClose = null;
        m_upgradeInfo = null;
        m_CompoundEffect = null;
        m_labelBatchGemCost = null;
        m_buttonBatchAdd = null;
        m_buttonBatchReduce = null;
        m_buttonMax = null;
        gBatchButton = null;
        m_background = null;
        m_BlackPad = null;
        m_transGem = null;
        m_spriteSolt4 = null;
        m_spriteSolt5 = null;
        m_buttonSolt4 = null;
        m_buttonSolt5 = null;
        m_labelProbability = null;

        uiback = null;

        // These are all the timer names this class creates; each is removed only if it still
        // exists.
        if (TimerManager.IsHaveTimer("ShowGemEffect"))
        {
            TimerManager.DestroyTimer("ShowGemEffect");
        }
        if (TimerManager.IsHaveTimer("GemDelayShow1"))
        {
            TimerManager.DestroyTimer("GemDelayShow1");
        }
        if (TimerManager.IsHaveTimer("GemDelayShow2"))
        {
            TimerManager.DestroyTimer("GemDelayShow2");
        }
        if (TimerManager.IsHaveTimer("GemDelayShow3"))
        {
            TimerManager.DestroyTimer("GemDelayShow3");
        }
        if (TimerManager.IsHaveTimer("GemDelayShow4"))
        {
            TimerManager.DestroyTimer("GemDelayShow4");
        }
        base.OnDestroy();
    }
    /// <summary>
    /// 关闭宝石升级界面 and 宝石合成
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        // Clicks are matched in order against the close, compound, auto, batch and max buttons;
        // the slot toggles are tried last and only for special gems with at least four owned.
        if (sender == m_BtnClose.gameObject)
        {
            SoundControl.PlayUIAudio((int)AudioEnum.BTN_CLOSE);
            GUIManager.DestroyView<GemUpgradePanel>();
        }
        else if (sender == m_BtnCompound.gameObject)
        {
            SoundControl.PlayUIAudio((int)AudioEnum.BTN_COMBINE);
            CompoundHanle();
        }
        else if (sender == m_BtnAutoCompound.gameObject)
        {
            // The auto button works as a toggle: a second click only turns auto off and restores
            // the label, without sending anything.
            if (b_autoCompoundBtnLock == true)
            {
                m_labelBtnAutoCompound.text = TextManager.GetUIString("UI600035");
                b_autoCompoundBtnLock = false;
                return;
            }
            m_labelBtnAutoCompound.text = TextManager.GetUIString("UI600036");
            b_autoCompoundBtnLock = true;
            SoundControl.PlayUIAudio((int)AudioEnum.BTN_COMBINE);
            CompoundHanle();
        }
        else if (sender == m_buttonBatchAdd.gameObject)
        {
            // Adding a batch first checks that gems and then gold cover one more batch. Example:
            // upAmount 3, 10 owned, upMoney 100, 250 gold, iBatchGem 2: 10 is not below 9, but 250
            // is below 300, so UI600012 is shown.
            if (iOwnNum < m_upgradeInfo.upInfo.upAmount * (iBatchGem + 1))
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI600052"));
                
            }
            else if (Instance.Get<MoneyData>().MGold < m_upgradeInfo.upInfo.upMoney * (iBatchGem + 1))
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI600012"));
            }
            else if (iBatchGem < iOwnNum / m_upgradeInfo.upInfo.upAmount && iBatchGem < Instance.Get<MoneyData>().MGold / m_upgradeInfo.upInfo.upMoney)
            {
                // Reached only when the count is below both the gem quotient and the gold
                // quotient, so iBatchGem never goes past either limit here.
                iBatchGem = iBatchGem + 1;
                m_labelBatchGemCost.text = iBatchGem.ToString();
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI610001"));
            }

        }
        else if (sender == m_buttonBatchReduce.gameObject)
        {
            // Decreasing stops at zero with a message, so iBatchGem never becomes negative through
            // this button.
            if (iBatchGem <= 0)
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI610002"));
            }
            else
            { 
                iBatchGem = iBatchGem - 1;
                m_labelBatchGemCost.text = iBatchGem.ToString();
            }
        }
        else if (sender == m_buttonMax.gameObject)
        {
            // The two warnings are shown only as messages; the count below is still set in every
            // case.
            if (iOwnNum < m_upgradeInfo.upInfo.upAmount * (iBatchGem + 1))
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI600052"));
            }
            if (Instance.Get<MoneyData>().MGold < m_upgradeInfo.upInfo.upMoney * (iBatchGem + 1))
            {
                 SystemText.ShowNoneSystemText(TextManager.GetUIString("UI600012"));
            }
            // Sets the count to the smaller of gems over upAmount and gold over upMoney. Example:
            // 10 gems over 3 gives 3, 250 gold over 100 gives 2, so iBatchGem becomes 2.
            if (iOwnNum / m_upgradeInfo.upInfo.upAmount > Instance.Get<MoneyData>().MGold / m_upgradeInfo.upInfo.upMoney)
            { 
                iBatchGem = (int)Instance.Get<MoneyData>().MGold / m_upgradeInfo.upInfo.upMoney;
            }
            else
            {
                iBatchGem = iOwnNum / m_upgradeInfo.upInfo.upAmount;
            }
            m_labelBatchGemCost.text = iBatchGem.ToString();
        }
        else if (m_upgradeInfo.upInfo.iGemType == (int)JewelItemInfo.GemType.Special && iOwnNum >= 4)
        {
            // Slot 4 toggles between holding a gem and showing its Add sprite, and iNumGem moves
            // by one each way, so the chance goes from 60 to 80 and back.
            if (sender == m_tranSolt[3].gameObject)
            {
                if (m_spriteSolt4.gameObject.activeSelf)
                {
                    ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[3]);
                    m_spriteSolt4.gameObject.SetActive(false);
                    iNumGem = iNumGem + 1;
                }
                else
                {
                    ShowGemIconById("", m_tranSolt[3]);
                    m_spriteSolt4.gameObject.SetActive(true);
                    iNumGem = iNumGem - 1;
                }
                m_labelProbability.text = TextManager.GetString("uiReLife_successPercent", iNumGem * 20);
            }
            else if (sender == m_tranSolt[4].gameObject)
            {
                // Slot 5 only responds with five or more gems owned, so iNumGem can reach 5 only
                // when the pack covers it.
                if (iOwnNum >= 5)
                {
                    if (m_spriteSolt5.gameObject.activeSelf)
                    {
                        ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[4]);
                        m_spriteSolt5.gameObject.SetActive(false);
                        iNumGem = iNumGem + 1;
                    }
                    else
                    {
                        ShowGemIconById("", m_tranSolt[4]);
                        m_spriteSolt5.gameObject.SetActive(true);
                        iNumGem = iNumGem - 1;
                    }
                    m_labelProbability.text = TextManager.GetString("uiReLife_successPercent", iNumGem * 20);
                }
            }
        }
    }
    //---------------------------------------------------自己的方法-----------------------------------------------
    /// <summary>
    /// 刷新宝石升级所需要的信息
    /// </summary>
    /// <param name="m_upgradeInfo"></param>
    private void RefreshPanel(GemUpgradeParm m_upgradeInfo)
    {
        // The parameter shadows the field of the same name; callers pass the field, so both refer
        // to the same object.
        if (m_upgradeInfo == null)
        {
            return;
        }

        // Special gems hide the batch controls and place compound and auto side by side, whatever
        // the mode; the frame heights are shortened to match.
        if (m_upgradeInfo.upInfo.iGemType == (int)JewelItemInfo.GemType.Special)
        {
            gBatchButton.gameObject.SetActive(false);
            Vector3 tempVector = new Vector3();//记录合成按钮的位置

            tempVector.x = -110f;
            tempVector.y = -256f;
            tempVector.z = 0;
            m_BtnCompound.transform.localPosition = tempVector;

            tempVector.x = 110f;
            tempVector.y = -256f;
            tempVector.z = 0;
            m_BtnAutoCompound.transform.localPosition = tempVector;

            m_background.height = 593;
            m_BlackPad.height = 476;
        }
        else if (m_upgradeInfo.mode == GemUpgradeParm.UPGRADEMODE.EQUIP)
        {
            // A socket compound has no batch controls and no auto button, so the single compound
            // button is centred.
            gBatchButton.gameObject.SetActive(false);
            Vector3 temp = new Vector3();//记录合成按钮的位置

            temp.x = 0f;
            temp.y = -256f;
            temp.z = 0;
            m_BtnCompound.transform.localPosition = temp;
            m_BtnAutoCompound.gameObject.SetActive(false);

            m_background.height = 593;
            m_BlackPad.height = 476;
        }
        else
        {
            // Normal pack gems keep the batch controls, so the compound button sits lower at y
            // -335 and the frame heights are left as they are.
            Vector3 temp = new Vector3();//记录合成按钮的位置
            temp.x = 0f;
            temp.y = -335f;
            temp.z = 0;
            m_BtnCompound.transform.localPosition = temp;
            m_BtnAutoCompound.gameObject.SetActive(false);
        }

        // Source and target gem details come from the item tables; the source lookup is used
        // without a null check, the target only when found.
        JewelItemInfo currentJewel = ItemManager.GetJewelItemInfo(m_upgradeInfo.upInfo.gemId);

        //设置合成进度条里面的宝石，一级一级原材料，不需显示金钱图标，即参数传0
        ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranItemCurrentSlot);
        ShowGemName(currentJewel.strID, currentJewel.iColorLevel, m_labelItemCurrentSlot);
        ShowGemProp(m_upgradeInfo.upInfo.gemId, m_labelItemCurrentProp, currentJewel.strID);

        JewelItemInfo DestJewel = ItemManager.GetJewelItemInfo(m_upgradeInfo.upInfo.upGemId);

        //设置宝石最终合成物
        ShowGemIconById(m_upgradeInfo.upInfo.upGemId, m_tranItemDestSlot);
        if (DestJewel != null)
        {
            ShowGemName(DestJewel.strID, DestJewel.iColorLevel, m_labelItemDestSlot);
            ShowGemProp(m_upgradeInfo.upInfo.upGemId, m_labelItemDestProp, DestJewel.strID);
        }
        //设置拥有金币和需要的金币
        UpdateCoinNum();

        //得到包裹中宝石的数量
        iOwnNum = PackageDataManager.Instance.GetItemCountByItemId(m_upgradeInfo.upInfo.gemId);
        // In EQUIP mode the socketed gem counts toward the recipe as well as the pack copies, so
        // one is added.
        if (m_upgradeInfo.mode == GemUpgradeParm.UPGRADEMODE.EQUIP)
        {
            iOwnNum = iOwnNum + 1;
        }

        //最终结果不显示东西
        ShowGemIconById("", m_finalSolt);
        //根据带有的宝石数量在树枝处显示对应的宝石数量
        //显示逻辑：若宝石数少于要求，背包中的宝石直接显示在前几个界面
        //			背包中宝石数大于需要的数量，只显示需求数量的个数在界面上
        if (m_upgradeInfo.upInfo.iGemType == (int)JewelItemInfo.GemType.Special)//如果是红钻显示要求的钻石个数
        {
            m_transGem.gameObject.SetActive(false);
            // With three or more special gems the first three slots are filled and the other two
            // are offered; with auto on, the slots instead follow the iNumGem kept from the last
            // attempt.
            if (iOwnNum >= 3)
            {
                if (b_autoCompoundBtnLock == false)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[i]);
                    }
                    for (int i = 3; i < 5; i++)
                    {
                        ShowGemIconById("", m_tranSolt[i]);
                    }
                }
                else if (iOwnNum >= iNumGem)
                {
                    // Only runs while auto is on, and only when enough gems remain for the count
                    // kept from the last attempt.
                    for (int i = 0; i < iNumGem; i++)
                    {
                        ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[i]);
                    }
                    for (int i = iNumGem; i < 5; i++)
                    {
                        ShowGemIconById("", m_tranSolt[i]);
                    }
                }

                // Exactly four owned gems offers only slot 4. Five or more offers both slots.
                if (iOwnNum < 5 && iOwnNum >= 4)
                {
                    if (b_autoCompoundBtnLock == true)
                    {
                        m_spriteSolt4.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_spriteSolt4.gameObject.SetActive(true);
                    }
                    m_spriteSolt5.gameObject.SetActive(false);
                }
                if (iOwnNum >= 5)
                {
                    if (b_autoCompoundBtnLock == true)
                    {
                        m_spriteSolt4.gameObject.SetActive(false);
                        m_spriteSolt5.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_spriteSolt4.gameObject.SetActive(true);
                        m_spriteSolt5.gameObject.SetActive(true);
                    }
                }

                // Manual mode always starts at three gems; auto keeps whatever count the player
                // had built up before starting.
                if (b_autoCompoundBtnLock == false)
                {
                    iNumGem = 3;
                }
                m_labelProbability.gameObject.SetActive(true);
                m_labelProbability.text = TextManager.GetString("uiReLife_successPercent", iNumGem * 20);
            }
            else
            {
                // Fewer than three special gems: the owned ones are drawn, the rest are blanked,
                // and no slot toggles or chance are offered.
                for (int i = 0; i < iOwnNum; i++)
                {
                    ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[i]);
                }
                for (int i = iOwnNum; i < 5; i++)
                {
                    ShowGemIconById("", m_tranSolt[i]);
                }
                m_spriteSolt4.gameObject.SetActive(false);
                m_spriteSolt5.gameObject.SetActive(false);
                m_labelProbability.gameObject.SetActive(false);
            }
        }
        else //其他的宝石
        {
            m_transGem.gameObject.SetActive(true);
            m_labelProbability.gameObject.SetActive(false);
            m_spriteSolt4.gameObject.SetActive(false);
            m_spriteSolt5.gameObject.SetActive(false);
            // Normal gems fill up to upAmount slots with the source gem and blank the rest when
            // short.
            if (iOwnNum < m_upgradeInfo.upInfo.upAmount)
            {
                for (int i = 0; i < iOwnNum; i++)
                {
                    ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[i]);
                }
                for (int i = iOwnNum; i < m_upgradeInfo.upInfo.upAmount; i++)
                {
                    ShowGemIconById("", m_tranSolt[i]);
                }
            }
            else
            {
                for (int i = 0; i < m_upgradeInfo.upInfo.upAmount; i++)
                {
                    ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[i]);
                }
            }

            // A three-gem recipe hides the fourth and fifth slots; any other amount shows all
            // five.
            if (m_upgradeInfo.upInfo.upAmount == 3)
            {
                m_tranSolt[3].gameObject.SetActive(false);
                m_tranSolt[4].gameObject.SetActive(false);
            }
            else
            {
                m_tranSolt[3].gameObject.SetActive(true);
                m_tranSolt[4].gameObject.SetActive(true);
            }
        }

        // The owned/required label turns the owned count red in NGUI colour markup when short, and
        // the batch count drops to zero.
        if (iOwnNum < m_upgradeInfo.upInfo.upAmount)
        {
            m_labelGemCost.text = UtilTools.StringBuilder("[FF0000]", iOwnNum.ToString(),
                "[FFFFFF]/", m_upgradeInfo.upInfo.upAmount.ToString());
            iBatchGem = 0;
        }
        else
        {
            m_labelGemCost.text = UtilTools.StringBuilder("[FFFFFF]", iOwnNum.ToString(), "/",
                m_upgradeInfo.upInfo.upAmount.ToString());
            // With enough gems the batch count defaults to 1, or to 0 if gold cannot cover a
            // single upMoney.
            if (Instance.Get<MoneyData>().MGold < m_upgradeInfo.upInfo.upMoney)
            {
                iBatchGem = 0;
            }
            else
            {
                iBatchGem = 1;
            }
        }
        m_labelBatchGemCost.text  = iBatchGem.ToString();

        ShowSmallTexture(m_upgradeInfo.upInfo.gemId, m_texCurrentGem);

        // This is where auto-compound continues: every refresh while the flag is set starts the
        // next attempt.
        if (b_autoCompoundBtnLock)
        {
            CompoundHanle();
        }
    }
    /// <summary>
    /// Writes owned gold over the single-attempt cost, with the owned part in red when it is below
    /// upMoney.
    /// </summary>
    private void UpdateCoinNum()
    {
        if (Instance.Get<MoneyData>().MGold < m_upgradeInfo.upInfo.upMoney)
        {
            m_labelCoinCost.text = UtilTools.StringBuilder
        ("[FF0000]", Instance.Get<MoneyData>().MGold.ToString(), "[FFFFFF]/", m_upgradeInfo.upInfo.upMoney.ToString());
        }
        else
        {
            m_labelCoinCost.text = UtilTools.StringBuilder
            ("[FFFFFF]", Instance.Get<MoneyData>().MGold.ToString(), "/", m_upgradeInfo.upInfo.upMoney.ToString());
        }
    }
    /// <summary>
    /// Called on any money record change; the arguments are ignored and only the coin label is
    /// redrawn.
    /// </summary>
    private void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
    {
        if (this == null)
        {
            return;
        }
        UpdateCoinNum();
    }

    /// <summary>
    /// 切换宝石的图标
    /// </summary>
    /// <param name="itemId"></param>
    private void ShowGemIconById(string itemId, Transform trans)
    {
        // Callers pass an empty id to clear a slot; if the lookup gives null, a PackItemInfo with
        // no fields set is shown in that slot.
        PackItemInfo showPackItemInfo = new PackItemInfo();
        ItemInfo tempItemInfo = UtilsProp.GetItemInfo(itemId);
        if (null != tempItemInfo)
        {
            showPackItemInfo.itemId = tempItemInfo.strID;
            showPackItemInfo.quality = tempItemInfo.iColorLevel;
            showPackItemInfo.iconPath = UtilsProp.GetItemIconPath(tempItemInfo);
        }
        ItemObjectShow.SingleItemShow(showPackItemInfo, trans);
    }

    /// <summary>
    /// 显示宝石图片
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="gemTexture"></param>
    private void ShowSmallTexture(string itemId, UITexture gemTexture)
    { 
        // Sets the texture only when an icon path was found, so an unknown id leaves the previous
        // texture.
        ItemInfo ktempItemInfo = UtilsProp.GetItemInfo(itemId);
        string strIconPath = UtilsProp.GetItemIconPath(ktempItemInfo);
        if (strIconPath != null)
        {
            UtilTools.SetMainTexture(m_texCurrentGem, strIconPath);
        }
    }

    /// <summary>
    /// 显示属性名称
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="label"></param>
    private void ShowGemName(string itemId, int quality, UILabel label)
    {
        JewelItemInfo currentJewel = ItemManager.GetJewelItemInfo(itemId);
        // Gems of level 7 or lower move the name label to a fixed spot; higher levels keep the
        // prefab position.
        if (currentJewel.iLevel <= 7)
        {
            label.gameObject.transform.localPosition = new Vector3(42, -25, 0); 
        }
        label.text = LabelTool.Quality(TextManager.GetNameString(itemId), quality);
    }

    ///显示宝石属性
    private void ShowGemProp(string itemId, UILabel label,string strId)
    {
        // The level here is looked up by strId, while the properties below are looked up by
        // itemId; RefreshPanel passes matching ids for both.
        JewelItemInfo currentJewel = ItemManager.GetJewelItemInfo(strId);
        if (currentJewel.iLevel <= 7)
        {
            label.gameObject.transform.localPosition = new Vector3(42, -58, 0);
        }
        // Removes the second-property label a previous call made, so repeated refreshes do not
        // stack copies.
        Transform oldPropLabel = label.transform.parent.FindChild("itemProp2");
        if (oldPropLabel != null)
        {
            GameObject.Destroy(oldPropLabel.gameObject);
        }
        List<object> jewelBasePropertys = UtilsProp.GetJewelBaseProperty(itemId);
        // With no properties the label is emptied; otherwise the first property goes into the
        // label itself.
        if (jewelBasePropertys != null && jewelBasePropertys.Count > 0)
        {
            label.text = "";

            BasePackInfo itPrpertyInfo = jewelBasePropertys[0] as BasePackInfo;
            // The two damage-rate properties are stored in hundredths and shown as percent, so a
            // value of 250 reads as +2.5%; others are shown as stored.
            if (itPrpertyInfo.ValueName == "AddDamageRate" || itPrpertyInfo.ValueName == "DecDamageRate")
            {
                label.text = UtilTools.StringBuilder
                    (TextManager.GetUIString(itPrpertyInfo.ValueName),
                    "+",
                    (UtilTools.FloatParse(itPrpertyInfo.ValueNum) / 100f).ToString(),
                    "%");
            }
            else
            {
                label.text = UtilTools.StringBuilder(TextManager.GetUIString(itPrpertyInfo.ValueName), "+", itPrpertyInfo.ValueNum.ToString());
            }

            // A second property gets its own cloned label named itemProp2, which is what the next
            // call finds and destroys.
            if (jewelBasePropertys.Count > 1)
            {
                itPrpertyInfo = jewelBasePropertys[1] as BasePackInfo;
                if (itPrpertyInfo.ValueName == "AddDamageRate" || itPrpertyInfo.ValueName == "DecDamageRate")
                {
                    CreateLabel(41, -41, 21, UtilTools.StringBuilder
                    (TextManager.GetUIString(itPrpertyInfo.ValueName),
                    "+",
                    (UtilTools.FloatParse(itPrpertyInfo.ValueNum) / 100f).ToString(),
                    "%"),
                        label);
                }
                else
                {
                    CreateLabel(41, -41, 21, UtilTools.StringBuilder(TextManager.GetUIString(itPrpertyInfo.ValueName), "+", itPrpertyInfo.ValueNum.ToString()), label);
                }
            }
        }
        else
        {
            label.text = "";
        }
    }

    /// <summary>
    /// Clones the given label, puts the copy under the same parent at the given position and size,
    /// and names it so it can be found later.
    /// </summary>
    private UILabel CreateLabel(int posX, int posY, int labelSize, string content, UILabel instantiateLabel, string labelName = "itemProp2", UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft)
    {
        UILabel tLabel = GameObject.Instantiate(instantiateLabel) as UILabel;
        tLabel.ChangeFont();
        tLabel.pivot = pivot;
        tLabel.transform.parent = instantiateLabel.transform.parent;
        tLabel.transform.localScale = Vector3.one;
        tLabel.transform.localPosition = new Vector2(posX, posY);
        tLabel.fontSize = labelSize;
        tLabel.text = content;
        tLabel.gameObject.name = labelName;
        tLabel.gameObject.SetActive(true);
        tLabel.MakePixelPerfect();

        return tLabel;
    }

    /// <summary>
    /// Accepts exactly one argument, the message string; any other count is ignored, and the prompt
    /// is taken from the pool in the failed style.
    /// </summary>
    private void OnCallSystemText(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType p_type = PoolManager.PopObject<PromptType>(ObjectPoolDefine.IDPromptType);
            p_type.top = false;
            p_type.content = (string)args[0];
            p_type.style = PromptType.Style.FAILED;
            systemText.AddText(p_type);
        }
    }

    //----------------------------------宝石合成------------------------------------------------
    /// <summary>
    /// 最后的宝石合成
    /// </summary>
    private void CompoundHanle()
    {
        // Checks run in a fixed order: pending lock, level, gem count, gold, free pack slot, top
        // grade; only when all pass is the request sent and the animation started.
        if (b_compoundBtnLock)
        {
            return;
        }
        if (m_upgradeInfo == null || m_upgradeInfo.upInfo == null)
        {
            return;
        }

        JewelItemInfo tempJewelItem = ItemManager.GetJewelItemInfo(m_upgradeInfo.upInfo.gemId);
        if (tempJewelItem != null)
        {
            ZenvaLor.Interface.IGameSceneObj curPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            // Starts at 1 and is passed by ref to be filled from the player's Level property.
            int iLevel = 1;
            curPlayer.QueryPropInt("Level", ref iLevel);
            if (m_upgradeInfo.mode == GemUpgradeParm.UPGRADEMODE.EQUIP)
            {
                // In EQUIP mode the player's level must reach the next gem's required level, or
                // the message shows that level and nothing is sent.
                JewelItemInfo nextJewelItem = ItemManager.GetJewelItemInfo(tempJewelItem.strUpItem);
                if (nextJewelItem != null && iLevel < nextJewelItem.iUpLevel)
                {
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText,
                        string.Format(TextManager.GetUIString("UI600082"), nextJewelItem.iUpLevel.ToString()));
                    
                    return;
                }
            }
        }
        // Auto mode needs iNumGem gems, manual needs upAmount; a shortage ends auto, restores its
        // label and redraws the panel.
        if (b_autoCompoundBtnLock)
        {
            if (iOwnNum < iNumGem)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText,
                    TextManager.GetUIString("UI600052"));
                m_BtnCompound.isEnabled = true;
                m_labelBtnAutoCompound.text = TextManager.GetUIString("UI600035");
                b_autoCompoundBtnLock = false;
                RefreshEQUIPPanel();
                return;
            }
        }
        else
        {
            if (iOwnNum < m_upgradeInfo.upInfo.upAmount)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText,
                    TextManager.GetUIString("UI600052"));
                m_BtnCompound.isEnabled = true;
                m_labelBtnAutoCompound.text = TextManager.GetUIString("UI600035");
                b_autoCompoundBtnLock = false;
                RefreshEQUIPPanel();
                return;
            }
        }
        // A gold shortage compares against one upMoney only and ends auto the same way, but does
        // not redraw the panel.
        if (m_upgradeInfo.upInfo.upMoney > Instance.Get<MoneyData>().MGold)
        {
            if (!GUIManager.HasView<SystemText>())//先调出系统信息
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText,
                TextManager.GetUIString("UI600012"));
            m_BtnCompound.isEnabled = true;
            m_labelBtnAutoCompound.text = TextManager.GetUIString("UI600035");
            b_autoCompoundBtnLock = false;
            return;
        }
        // At least one free pack slot is required before sending.
        if (PackageDataManager.Instance.FreePackBoxCount < 1)
        {
            if (!GUIManager.HasView<SystemText>())//先调出系统信息
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText,
                TextManager.GetUIString("UI600042"));
            m_BtnCompound.isEnabled = true;
            m_labelBtnAutoCompound.text = TextManager.GetUIString("UI600035");
            b_autoCompoundBtnLock = false;
            return;
        }

        if (tempJewelItem != null)
        {
            // An upgrade target of "0" or empty means the gem has no next grade, so an OK-style
            // prompt is shown instead of sending.
            if (tempJewelItem.strUpItem == "0" || string.IsNullOrEmpty(tempJewelItem.strUpItem))
            {
                PromptType p_type = PoolManager.PopObject<PromptType>(ObjectPoolDefine.IDPromptType);
                p_type.top = false;
                p_type.content = TextManager.GetUIString("UI600048");
                p_type.style = PromptType.Style.OK;
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(Combie_CallView, p_type);
                return;
            }
        }

        if (m_upgradeInfo.mode == GemUpgradeParm.UPGRADEMODE.EQUIP)
        {
            // The socket request is only sent when equipment is found at equipBoxIndex and has a
            // table entry; otherwise it returns silently with no lock set.
            PackItemInfo tempItemInfo = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(m_upgradeInfo.equipBoxIndex);
            if (tempItemInfo == null)
            {
                return;
            }
            EquipItemInfo tempEquipItem = ItemManager.GetEquipItemInfo(tempItemInfo.itemId);
            if (tempEquipItem == null)
            {
                return;
            }
            //装备上合成宝石
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_JEWELINLAY,
                compoundEquipCode, m_upgradeInfo.equipBoxIndex, m_upgradeInfo.equipGemIndex);
            // After sending, the lock is set, widgets are put back at their start positions, the
            // compound button and slot toggles are disabled, and the gather tween starts.
            b_compoundBtnLock = true;
            PlayRest();
            m_BtnCompound.isEnabled = false;
            m_spriteSolt4.gameObject.SetActive(false);
            m_spriteSolt5.gameObject.SetActive(false);
            m_buttonSolt4.isEnabled = false;
            m_buttonSolt5.isEnabled = false;

            PlayFocusEffect();
        }
        else if (m_upgradeInfo.mode == GemUpgradeParm.UPGRADEMODE.PACK)
        {
            //背包中合成宝石
            if (m_upgradeInfo.upInfo.iGemType == (int)JewelItemInfo.GemType.Normal)
            {
                // Normal gems send the total gem count, batches times upAmount; special gems send
                // iNumGem.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_JEWELINLAY,
                    compoundPackCode, m_upgradeInfo.packUid, iBatchGem * m_upgradeInfo.upInfo.upAmount);
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_JEWELINLAY,
                    compoundPackCode, m_upgradeInfo.packUid, iNumGem);
            }
            // The batch label shows 0 while the request is pending; ShowGemNum and RefreshPanel
            // write the real count back later.
            m_labelBatchGemCost.text = "0";
            b_compoundBtnLock = true;
            PlayRest();
            m_BtnCompound.isEnabled = false;
            m_spriteSolt4.gameObject.SetActive(false);
            m_spriteSolt5.gameObject.SetActive(false);
            m_buttonSolt4.isEnabled = false;
            m_buttonSolt5.isEnabled = false;
            PlayFocusEffect();
        }
    }

    /// <summary>
    /// Gather duration for the compound tween: 0.3 seconds for the China and Taiwan language types,
    /// 0.4 otherwise; the field is overwritten on each read.
    /// </summary>
    private float F_gatherTime
    {
        get
        {
            if (Language.LanguageVersion == Language.LanguageType.China
                || Language.LanguageVersion == Language.LanguageType.Taiwan)
            {
                f_gatherTime = 0.3f;
            }
            else
            {
                f_gatherTime = 0.4f;
            }
            return f_gatherTime;
        }
    }
    /// <summary>
    /// 合成时播放的动画
    /// </summary>
    private void PlayFocusEffect()
    {
        //画面移动到暂时位置
        for (int i = 0; i < 5; i++)
        {
            // Every icon and quality sprite, and both Add sprites, slide to (0, -17, 0) over the
            // gather time; PlayRest moves them back.
            CTweenPosition tweenPos = TweenerManager.Instance.BeginPosition(m_btnChooseEquip[i].gameObject, F_gatherTime, new Vector3(0, -17, 0));
            tweenPos.PlayForward();

            CTweenPosition tweenPos2 = TweenerManager.Instance.BeginPosition(m_btnChooseQuality[i].gameObject, F_gatherTime, new Vector3(0, -17, 0));
            tweenPos2.PlayForward();
        }

        CTweenPosition tweenPos1 = TweenerManager.Instance.BeginPosition(m_spriteSolt4.gameObject, F_gatherTime, new Vector3(0, -17, 0));
        tweenPos1.PlayForward();

        CTweenPosition tweenPos3 = TweenerManager.Instance.BeginPosition(m_spriteSolt5.gameObject, F_gatherTime, new Vector3(0, -17, 0));
        tweenPos3.PlayForward();

        // The fuse sound plays only while the effect sprite is still hidden.
        if (m_Effect != null && m_Effect.gameObject.activeSelf == false)
        {
            SoundControl.PlayUIAudio((int)AudioEnum.REFINE_FUSE);
        }
    
        // The effect starts two thirds into the gather, after 0.3 / 1.5 = 0.2 seconds or 0.4 /
        // 1.5, about 0.27 seconds.
        TimerManager.AddDelayTimer("ShowGemEffect", F_gatherTime / 1.5f, PlayFuseEffect);
    }

    /// <summary>
    /// Shows and replays the effect only if it is not already showing.
    /// </summary>
    public void PlayFuseEffect()
    {
        if (m_Effect != null && m_Effect.gameObject.activeSelf == false)
        {
            m_Effect.gameObject.SetActive(true);
            m_Effect.gameObject.GetComponent<UISpriteAnimation>().Replay();
        }
    }

    /// <summary>
    /// Puts the Add sprites at fixed positions and every icon and quality sprite back at the
    /// positions saved in OnStart.
    /// </summary>
    private void PlayRest()
    {
        m_spriteSolt4.transform.localPosition = new Vector3(106f, -116f, 0);
        m_spriteSolt5.transform.localPosition = new Vector3(152f, 14, 0);
        for (int i = 0; i < m_btnChooseEquip.Length; i++)
        {
            m_btnChooseEquip[i].transform.localPosition = array_orignEquipPos[i];
            m_btnChooseQuality[i].transform.localPosition = array_qualityEquipPos[i];
        }
    }

    //合成后刷新宝石数量
    private void ShowGemNum()
    {
        // Redraws the slots and counts after a result, using the same rules as RefreshPanel, but
        // it does not add one for EQUIP mode, does not relayout the buttons and does not start the
        // next attempt.
        if (m_upgradeInfo == null)
        {
            return;
        }
        //得到包裹中宝石的数量
        iOwnNum = PackageDataManager.Instance.GetItemCountByItemId(m_upgradeInfo.upInfo.gemId);
        // The fuse effect is hidden here so PlayFuseEffect can show it again on the next compound.
        m_Effect.gameObject.SetActive(false);
        //最终结果不显示东西
        ShowGemIconById("", m_finalSolt);
        //根据带有的宝石数量在树枝处显示对应的宝石数量
        //显示逻辑：若宝石数少于要求，背包中的宝石直接显示在前几个界面
        //			背包中宝石数大于需要的数量，只显示需求数量的个数在界面上
        if (m_upgradeInfo.upInfo.iGemType == (int)JewelItemInfo.GemType.Special)//如果是红钻显示要求的钻石个数
        {
            m_transGem.gameObject.SetActive(false);
            if (iOwnNum >= 3)
            {
                if (b_autoCompoundBtnLock == false)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[i]);
                    }
                    for (int i = 3; i < 5; i++)
                    {
                        ShowGemIconById("", m_tranSolt[i]);
                    }
                }
                else if (iOwnNum >= iNumGem)
                {
                    for (int i = 0; i < iNumGem; i++)
                    {
                        ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[i]);
                    }
                    for (int i = iNumGem; i < 5; i++)
                    {
                        ShowGemIconById("", m_tranSolt[i]);
                    }
                }

                if (iOwnNum < 5 && iOwnNum >= 4)
                {
                    if (b_autoCompoundBtnLock == true)
                    {
                        m_spriteSolt4.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_spriteSolt4.gameObject.SetActive(true);
                    }
                    m_spriteSolt5.gameObject.SetActive(false);
                }
                if (iOwnNum >= 5)
                {
                    if (b_autoCompoundBtnLock == true)
                    {
                        m_spriteSolt4.gameObject.SetActive(false);
                        m_spriteSolt5.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_spriteSolt4.gameObject.SetActive(true);
                        m_spriteSolt5.gameObject.SetActive(true);
                    }
                }

                // As in RefreshPanel, manual mode resets the special count to 3 and auto keeps the
                // current one.
                if (b_autoCompoundBtnLock == false)
                {
                    iNumGem = 3;
                }
                m_labelProbability.gameObject.SetActive(true);
                m_labelProbability.text = TextManager.GetString("uiReLife_successPercent", iNumGem * 20);
            }
            else
            {
                for (int i = 0; i < iOwnNum; i++)
                {
                    ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[i]);
                }
                for (int i = iOwnNum; i < 5; i++)
                {
                    ShowGemIconById("", m_tranSolt[i]);
                }
                m_spriteSolt4.gameObject.SetActive(false);
                m_spriteSolt5.gameObject.SetActive(false);
                m_labelProbability.gameObject.SetActive(false);
            }
        }
        else //其他的宝石
        {
            m_transGem.gameObject.SetActive(true);
            m_labelProbability.gameObject.SetActive(false);
            m_spriteSolt4.gameObject.SetActive(false);
            m_spriteSolt5.gameObject.SetActive(false);
            if (iOwnNum < m_upgradeInfo.upInfo.upAmount)
            {
                for (int i = 0; i < iOwnNum; i++)
                {
                    ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[i]);
                }
                for (int i = iOwnNum; i < m_upgradeInfo.upInfo.upAmount; i++)
                {
                    ShowGemIconById("", m_tranSolt[i]);
                }
            }
            else
            {
                for (int i = 0; i < m_upgradeInfo.upInfo.upAmount; i++)
                {
                    ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_tranSolt[i]);
                }
            }

            if (m_upgradeInfo.upInfo.upAmount == 3)
            {
                m_tranSolt[3].gameObject.SetActive(false);
                m_tranSolt[4].gameObject.SetActive(false);
            }
            else
            {
                m_tranSolt[3].gameObject.SetActive(true);
                m_tranSolt[4].gameObject.SetActive(true);
            }
        }

        //当前拥有的宝石数
        if (iOwnNum < m_upgradeInfo.upInfo.upAmount)
        {
            m_labelGemCost.text = UtilTools.StringBuilder("[FF0000]", iOwnNum.ToString(), "[FFFFFF]/",
                m_upgradeInfo.upInfo.upAmount.ToString());
            iBatchGem = 0;
        }
        else
        {
            m_labelGemCost.text = UtilTools.StringBuilder("[FFFFFF]", iOwnNum.ToString(),
            "/", m_upgradeInfo.upInfo.upAmount.ToString());
            if (Instance.Get<MoneyData>().MGold < m_upgradeInfo.upInfo.upMoney)
            {
                iBatchGem = 0;
            }
            else
            {
                iBatchGem = 1;
            }
        }
        m_labelBatchGemCost.text = iBatchGem.ToString();
    }
    /// <summary>
    ///  宝石合成的回调
    /// </summary>
    private void GemOperationCallBack(SysUtils.VarList args)
    {
        // Unlocked before any check, so even a short or unknown reply lets the player compound
        // again.
        b_compoundBtnLock = false;
        int iParamCount = args.GetCount();
        for (int i = 0; i < iParamCount; ++i)
        {
            LogSystem.Log("index:", i, ":", args.GetInt(i));
        }
        // The reply must carry at least four values; the result is the fourth.
        if (iParamCount < 4)
        {
            LogSystem.Log("call back parm num error");
            return;
        }
        // Example: a reply whose fourth value is 1 shows the upgraded gem in the result slot and
        // schedules ShowSuccessEffect 2.5 seconds later; 2 shows the source gem and schedules
        // ShowFailEffect.
        int iResult = args.GetInt(3);
        switch ((COMPOUNDRESULT)iResult)
        {
            case COMPOUNDRESULT.JEWEL_OPT_SUCCESS:
                {
                    //合成成功时，刷新finalSlot对应的宝石
                    ShowGemIconById(m_upgradeInfo.upInfo.upGemId, m_finalSolt);
                    TimerManager.AddDelayTimer("GemDelayShow1", 2.5f, ShowSuccessEffect);
                    break;
                }
            case COMPOUNDRESULT.JEWEL_OPT_FAIL:
                {
                    //失败刷新finalSlot对应的宝石
                    ShowGemIconById(m_upgradeInfo.upInfo.gemId, m_finalSolt);
                    TimerManager.AddDelayTimer("GemDelayShow2", 2.5f, ShowFailEffect);
                    break;
                }
        }
    }

    private void ShowSuccessEffect()
    {
        // Returns if OnDestroy has already cleared the widgets.
        if (m_BtnCompound == null)
        {
            return;
        }
        // While auto runs the buttons stay disabled, since the next attempt starts on its own.
        if (b_autoCompoundBtnLock)
        {
            m_BtnCompound.isEnabled = false;
            m_buttonSolt4.isEnabled = false;
            m_buttonSolt5.isEnabled = false;
        }
        else
        {
            m_BtnCompound.isEnabled = true;
            m_buttonSolt4.isEnabled = true;
            m_buttonSolt5.isEnabled = true;
        }
        // Order matters: positions are reset and counts redrawn before ContinueCompound decides
        // what to compound next and schedules the refresh.
        PlayRest();
        ShowGemNum();
        ContinueCompound();
        UtilTools.InstantiateUIEffect(m_UIPrefab.transform, "UI_hechengchengong", Vector3.one * 240f, Vector3.zero);
    }

    private void ShowFailEffect()
    {
        if (m_BtnCompound == null)
        {
            return;
        }
        if (b_autoCompoundBtnLock)
        {
            m_BtnCompound.isEnabled = false;
            m_buttonSolt4.isEnabled = false;
            m_buttonSolt5.isEnabled = false;
        }
        else
        {
            m_BtnCompound.isEnabled = true;
            m_buttonSolt4.isEnabled = true;
            m_buttonSolt5.isEnabled = true;
        }
        PlayRest();
        ShowGemNum();
        // A failed socket compound skips ContinueCompound, so the gem info is not replaced and
        // only the redraw is scheduled.
        if (m_upgradeInfo.mode == GemUpgradeParm.UPGRADEMODE.EQUIP)
        {
            // The socketed gem keeps its grade, so the same upInfo is redrawn.
            TimerManager.AddDelayTimer("GemDelayShow3", b_autoCompoundBtnLock ? 0.5f : 4.5f, RefreshEQUIPPanel);
        }
        else
        {
            ContinueCompound();
        }
        UtilTools.InstantiateUIEffect(m_UIPrefab.transform, "UI_hechengshibai", Vector3.one * 240f, Vector3.zero);
    }

    private void ContinueCompound()
    {
        // After a socket compound succeeds, the socket holds the upgraded gem, so the upgrade info
        // is rebuilt from the upGemId entry for the next attempt.
        if (m_upgradeInfo.mode == GemUpgradeParm.UPGRADEMODE.EQUIP)
        {
            JewelItemInfo tempItemInfo = ItemManager.GetJewelItemInfo(m_upgradeInfo.upInfo.upGemId);
            if (tempItemInfo == null)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText,
                        TextManager.GetUIString("UI600048"));
                GUIManager.DestroyView<GemUpgradePanel>();
                return;
            }
            // Copies the new source gem's id, its next grade, amount, cost and type from the table
            // entry, so the next refresh shows the following step.
            GemUpInfo temp = new GemUpInfo();
            temp.gemId = tempItemInfo.strID;
            temp.upGemId = tempItemInfo.strUpItem;
            temp.upAmount = tempItemInfo.iUpAmount;
            temp.upMoney = tempItemInfo.iUpMoney;
            temp.iGemType = tempItemInfo.isSpecial;
            m_upgradeInfo.upInfo = temp;
            // Auto waits 0.5 seconds before redrawing and compounding again, manual waits 4.5
            // seconds to let the result be seen.
            if (b_autoCompoundBtnLock)
            {
                TimerManager.AddDelayTimer("GemDelayShow3", 0.5f, RefreshEQUIPPanel);
            }
            else
            {
                TimerManager.AddDelayTimer("GemDelayShow3", 4.5f, RefreshEQUIPPanel);
            }
        }
        else if (m_upgradeInfo.mode == GemUpgradeParm.UPGRADEMODE.PACK)
        {
            // The pack item whose uid was held may have been used up, so another stack of the same
            // gem is looked up.
            PackItemInfo tempItemInfo = PackageDataManager.Instance.GetItemByUID(m_upgradeInfo.packUid);
            if (tempItemInfo == null)
            {
                PackItemInfo tempInfo = PackageDataManager.Instance.GetFirstItemByItemId(m_upgradeInfo.upInfo.gemId);
                if (tempInfo == null)
                {
                    // With no copies left, the panel shows UI600053 and closes after one second;
                    // the refresh below is still scheduled.
                    TimerManager.AddDelayTimer("GemDelayShow4", 1f, RefreshPACKPanel);
                }
                else
                {
                    m_upgradeInfo.packUid = tempInfo.uniqueId;
                }
            }
            // Pack mode keeps the same upInfo, so the next attempt compounds the same source gem.
            if (b_autoCompoundBtnLock)
            {
                TimerManager.AddDelayTimer("GemDelayShow3", 0.5f, RefreshEQUIPPanel);
            }
            else
            {
                TimerManager.AddDelayTimer("GemDelayShow3", 4.5f, RefreshEQUIPPanel);
            }
        }
    }

    /// <summary>
    /// Timer target that redraws with the current upgrade info, used after a result in both modes.
    /// </summary>
    private void RefreshEQUIPPanel()
    {
        RefreshPanel(m_upgradeInfo);
    }

    /// <summary>
    /// Shows UI600053 as a failed-style message and closes the panel.
    /// </summary>
    private void RefreshPACKPanel()
    {
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallSystemText,
                        TextManager.GetUIString("UI600053"));
        GUIManager.DestroyView<GemUpgradePanel>();
    }

    /// <summary>
    /// 回调提示系统信息
    /// </summary>
    /// <param name="view"></param>
    /// <param name="args"></param>
    void Combie_CallView(IView view, params object[] args)
    {
        // Adds the prebuilt prompt from the first argument to the message view; unlike
        // OnCallSystemText it keeps the caller's style.
        if (view != null && args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            PromptType p_Type = args[0] as PromptType;
            if (systemText != null)
            {
                systemText.AddText(p_Type);
            }
        }
    }
}
