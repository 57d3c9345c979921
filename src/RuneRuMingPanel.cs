/*
 * Drives the rune ruming panel: a grid lists the wing rune slots, and selecting a rune of quality
 * 6 or higher enables a ruming request to the server. The server's reply becomes a pending result
 * that the player must save or discard. Init runs on each OnShow. It reads the consume cost from
 * config, fills the grid, starts the background rotation timer, and registers the wing message
 * callback and the view-change delegate; OnDestroy takes all of these down again. A successful
 * reply stores the pending quality and package in m_iCurRumingQuality and m_iCurRumingPackage,
 * then plays a fly effect toward the center and a burst effect whose creation callback switches
 * the controls through UpdateRumingProp. While a result is pending, selecting another rune and
 * closing the panel are blocked with a tip. Saving or discarding resets both pending values to -1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RuneRuMingPanel : IView
{

    /// <summary>
    /// Button references are resolved by child path in OnStart, and most of them are set back to
    /// null in OnDestroy.
    /// </summary>
    private GameObject m_BtnClose = null;
    private GameObject m_BtnRuMing = null;
    private GameObject m_BtnSaveRuMing = null;
    private GameObject m_BtnCancelRuMing = null;
    private GameObject m_BtnRuMingSuit = null;
    private GameObject m_BtnSure = null;
    private GameObject m_BtnCancel = null;
    private GameObject m_BtnCloseMBox = null;
    private GameObject m_BtnHelp = null;
    private GameObject m_BtnShowPropWnd = null;
    private GameObject m_BtnClosePropWnd = null;

    /// <summary>
    /// The suit panel and its root; the root is the object that TweenInOut slides between y -600
    /// and y 180.
    /// </summary>
    private GameObject m_objRuMingSuit = null;
    private GameObject m_objRuMingSuitTPRoot = null;

    /// <summary>
    /// Confirmation box shown before discarding a pending result with special properties. Its two
    /// effect parents hold the saved-quality effect and the pending-quality effect side by side.
    /// </summary>
    private GameObject m_objRMBox = null;
    private GameObject m_objRMBEffectParent1 = null;
    private GameObject m_objRMBEffectParent2 = null;
    private GameObject m_objClosePropWnd;
    private GameObject m_objPropWnd;

    /// <summary>
    /// The fly effect is instantiated once and reused on later rumings. The prop effect is the
    /// cached quality effect shown beside the name label. OnDestroy destroys both through
    /// CacheObjects.
    /// </summary>
    private GameObject m_objRuMingFlyEffect;
    private GameObject m_objRumingPropEffect;

    /// <summary>
    /// Parent transform for the fly, burst and prop effects.
    /// </summary>
    private Transform m_transRuMing = null;

    private UILabel m_lblName = null;
    private UILabel m_lblProp = null;

    /// <summary>
    /// Show owned versus required amounts, white when there is enough and red when there is not;
    /// they are written by UpdateConsume.
    /// </summary>
    private UILabel m_lblConsumeItemCount = null;
    private UILabel m_lblConsumeCopperCount = null;

    private UILabel m_lblRMBName1 = null;
    private UILabel m_lblRMBName2 = null;
    private UILabel m_lblRMBProp1 = null;
    private UILabel m_lblRMBProp2 = null;

    private UILabel m_lblSpecialProp = null;
    private UILabel m_lblCommonProp = null;

    /// <summary>
    /// bg1, bg2 and bg4 are turned every tick by OnRotateBgTimer; bg3 only gets its texture.
    /// </summary>
    private UITexture m_texItemIcon = null;
    private UITexture m_texBg1 = null;
    private UITexture m_texBg2 = null;
    private UITexture m_texBg3 = null;
    private UITexture m_texBg4 = null;

    /// <summary>
    /// Up or down arrows that compare the pending result with the saved one; they are only made
    /// visible in the CAN_SAVE state.
    /// </summary>
    private UISprite m_spRumingQualityArrow = null;
    private UISprite m_spRumingPropArrow = null;


    private UIGrid m_GridRuneInfo = null;

    /// <summary>
    /// Loaded asynchronously in OnStart. SelectRuneInfo does nothing until this field is set.
    /// </summary>
    private SkillSelectFrame skillSelectFrame = null;

    /// <summary>
    /// Filled from the RuneRumingConsume config in Init. If the config splits into fewer than four
    /// parts, the fields keep their previous values.
    /// </summary>
    private string m_strConsumeItemId = string.Empty;
    private int m_iConsumeItemCount = 0;
    private int m_iConsumeCopperCount = 0;

    /// <summary>
    /// Texture names appended to ResourceDefine.UIBGTexPath in Init.
    /// </summary>
    const string RUMING_BG_1 = "ruming_bg1";
    const string RUMING_BG_2 = "ruming_bg2";
    const string RUMING_BG_3 = "ruming_bg3";
    const string RUMING_BG_4 = "ruming_bg4";

    /// <summary>
    /// The same name is used to add the repeat timer in Init and to destroy it in OnDestroy.
    /// </summary>
    const string TIMER_ROTATE_BG = "RumingPanelBgTimer";

    /// <summary>
    /// Effect ids passed to UtilTools.InstantiateUIEffectLayer: the fly trail, the quality effect
    /// and the burst.
    /// </summary>
    const string RUMING_FLY_EFFECT = "ruming_tuowei";
    const string RUMING_PROP_EFFECT = "ruming_001";

    const string RUMING_BOMB_EFFECT = "ruming_baozha";

    /// <summary>
    /// Only materials using one of these two shaders get a _TintColor in ChangeEffectColor.
    /// </summary>
    const string EFFECT_ADDITIVE = "Effect/Additive";
    const string EFFECT_ADDITIVE_ALPHA = "Effect/Additive AlphaChannel";

    /// <summary>
    /// Sprite names for the up and down comparison arrows used by SetRumingArrow.
    /// </summary>
    const string UP_ARROW_SPRITE = "lvjiantou";
    const string DOWN_ARROW_SPRITE = "hongjiantou";

    /// <summary>
    /// Holds one entry per rune slot, with an empty RuneObjInfo standing in for each slot that has
    /// no rune, so the grid always gets WingTool.runeSlotCount items. Stored as object because that
    /// is what the grid's data list takes.
    /// </summary>
    private List<object> m_listRuneInfo = new List<object>();

    enum EqualStatus
    {
        LOWER = -1,
        EQUAL,
        GREATER,
    }

    /// <summary>
    /// The server's result is cast to this byte enum. Any value other than 1 falls into the failure
    /// branch of OnWingMessageCallback.
    /// </summary>
    private enum RuMingResult : byte
    {
        FAILED = 0,
        SUCCESS = 1,
    }

    /// <summary>
    /// Selects which controls UpdateRumingProp shows. NONE hides the labels and all three buttons.
    /// CAN_RUMING shows the name, the property and the ruming button. CAN_SAVE shows save and
    /// cancel.
    /// </summary>
    private enum RuMingStatus
    {
        NONE = 0,
        CAN_RUMING = 1,
        CAN_SAVE = 2,
    }

    /// <summary>
    /// The pending, unsaved result of the last successful ruming. When both fields are -1, set by
    /// ResetTempProp, nothing is pending and IsNeedShowPrompt returns false.
    /// </summary>
    private int m_iCurRumingQuality = -1;
    private int m_iCurRumingPackage = -1;
    /// <summary>
    /// Slot index parsed from the OnShow argument; DisplayRuneInfo maps it to a grid position.
    /// </summary>
    private int m_iCurSelectIndex = 0;

    /// <summary>
    /// The rune currently selected in the grid; it stays null until the first selection. Server
    /// replies for any other bag index are not applied.
    /// </summary>
    private RuneObjInfo m_CurSelectRuneInfo = null;

    /// <summary>
    /// Cache of gold rune config ids for the role's job, filled on first use by GetAllGoldRuneInfo
    /// and cleared in OnDestroy.
    /// </summary>
    private List<string> m_listAllGoldRuneInfo = new List<string>();

    /// <summary>
    /// The fly effect starts at a random point on a circle of this radius around m_vecCenterPos,
    /// which OnStart takes from bg4's local position.
    /// </summary>
    private const int RADIUS = 200;
    private Vector3 m_vecCenterPos = Vector3.zero;
    /// <summary>
    /// Random start point of the current fly. It lives in a field because the asynchronous creation
    /// callback needs it after PlayItemFlyEffect has returned.
    /// </summary>
    private Vector3 m_vecEffectPos = Vector3.zero;
    /// <summary>
    /// Fixed local position where ItemFlyComplete spawns the burst effect.
    /// </summary>
    private Vector3 m_vecEffect2Pos = new Vector3(-295, 16, 0);

    /// <summary>
    /// Particle system of the fly effect. Its start colour is changed to match the pending quality
    /// on each play.
    /// </summary>
    private ParticleSystem m_shengjituowei_lizi;

    /// <summary>
    /// Local position of the cached prop effect under m_transRuMing.
    /// </summary>
    private Vector3 m_vecPropEffect = new Vector3(-210, 25, 0);

    /// <summary>
    /// True when the latest request was sent for a rune with no ruming quality yet. In that case
    /// both prompt checks return false, on_view_object_property_change skips its CAN_RUMING
    /// refresh, and the burst callback returns the controls to CAN_RUMING instead of CAN_SAVE.
    /// </summary>
    private bool m_isFirstRuming = false;

    /// <summary>
    /// Passes the prefab name to the base view.
    /// </summary>
    public RuneRuMingPanel()
       : base("RuneRuMingPanel")
    {
        isPop = true;
        bAdaptUIZ = true;
    }

    /// <summary>
    /// Resolves every widget once by path. The grid is given OnGridRuneInfo as its per-item draw
    /// callback and OnSelectGridRuneInfo as its selection handler before StartCustom is called.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        m_BtnRuMing = GetChild("RightPart/Ruming/BtnRuMing");
        m_BtnSaveRuMing = GetChild("RightPart/Ruming/BtnSaveRuMing");
        m_BtnCancelRuMing = GetChild("RightPart/Ruming/BtnCancelRuMing");
        m_spRumingQualityArrow = GetChild<UISprite>("RightPart/Ruming/spQualityArrow");
        m_spRumingPropArrow = GetChild<UISprite>("RightPart/Ruming/spPropArrow");
        m_BtnClose = GetChild("RightPart/BtnClose");
        m_BtnRuMingSuit = GetChild("RightPart/BtnSuit");
        m_BtnHelp = GetChild("RightPart/Ruming/BtnHelp");
        m_transRuMing = GetChild("RightPart/Ruming").transform;

        m_lblName = GetChild<UILabel>("RightPart/Ruming/lblName");
        m_lblProp = GetChild<UILabel>("RightPart/Ruming/lblProp");
        m_lblConsumeItemCount = GetChild<UILabel>("RightPart/Ruming/Consumes/lblItemCount");
        m_lblConsumeCopperCount = GetChild<UILabel>("RightPart/Ruming/Consumes/lblCopperCount");
        m_texItemIcon = GetChild<UITexture>("RightPart/Ruming/Consumes/texIcon");

        m_objRuMingSuit = GetChild("RightPart/RuMingSuit");
        m_objRuMingSuitTPRoot = GetChild("RightPart/RuMingSuit/Table/TPRoot");

        m_objRMBox = GetChild("RightPart/RumingMBox");
        m_BtnSure = GetChild("RightPart/RumingMBox/btnSure");
        m_BtnCancel = GetChild("RightPart/RumingMBox/btnCancel");
        m_BtnCloseMBox = GetChild("RightPart/RumingMBox/btnClose");
        m_BtnShowPropWnd = GetChild("RightPart/Ruming/BtnShowPropWnd");

        m_objRMBEffectParent1 = GetChild("RightPart/RumingMBox/objEffectParent1");
        m_objRMBEffectParent2 = GetChild("RightPart/RumingMBox/objEffectParent2");

        m_lblRMBName1 = GetChild<UILabel>("RightPart/RumingMBox/lblName1");
        m_lblRMBName2 = GetChild<UILabel>("RightPart/RumingMBox/lblName2");
        m_lblRMBProp1 = GetChild<UILabel>("RightPart/RumingMBox/lblProp1");
        m_lblRMBProp2 = GetChild<UILabel>("RightPart/RumingMBox/lblProp2");

        m_GridRuneInfo = GetChild<UIGrid>("GridRuneInfo/UIGrid");
        m_GridRuneInfo.BindCustomCallBack(OnGridRuneInfo);
        m_GridRuneInfo.SelectItem = this.OnSelectGridRuneInfo;
        m_GridRuneInfo.StartCustom();

        m_objPropWnd = GetChild("RightPart/PropWnd");
        m_lblSpecialProp = GetChild<UILabel>("RightPart/PropWnd/lblSpecialProp");
        m_lblCommonProp = GetChild<UILabel>("RightPart/PropWnd/lblCommonProp");
        m_BtnClosePropWnd = GetChild("RightPart/PropWnd/btnClose");
        m_objClosePropWnd = GetChild("RightPart/PropWnd/bg");

        m_texBg1 = GetChild<UITexture>("RightPart/Ruming/bg1");
        m_texBg2 = GetChild<UITexture>("RightPart/Ruming/bg2");
        m_texBg3 = GetChild<UITexture>("RightPart/Ruming/bg3");
        m_texBg4 = GetChild<UITexture>("RightPart/Ruming/bg4");

        // bg4's position is both the target of the fly effect and the center of the circle its
        // start point is drawn from.
        GameObject objBg4 = GetChild("RightPart/Ruming/bg4");
        m_vecCenterPos = objBg4.transform.localPosition;

        // The selection frame loads asynchronously. Once instantiated, it is parented to the panel
        // at zero position and unit scale. The loaded asset is unloaded whether or not
        // instantiation produced an object.
        ResourceManager.LoadAsset(ResourceDefine.skillSelectFrame, (args) =>
        {
            if (args[0] != null)
            {
                GameObject skillSelectFrameObj = UnityEngine.Object.Instantiate(args[0] as GameObject) as GameObject;
                if (skillSelectFrameObj != null)
                {
                    skillSelectFrameObj.transform.parent = m_UIPrefab.transform;
                    skillSelectFrameObj.transform.localPosition = Vector3.zero;
                    skillSelectFrameObj.transform.localScale = Vector3.one;
                    skillSelectFrameObj.SetActive(true);
                    skillSelectFrame = skillSelectFrameObj.GetComponent<SkillSelectFrame>();
                }
            }
            ResourceManager.UnloadAsset(args);
        }, null);
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);

        // The show argument is converted to text and parsed; text that is not a number gives 0,
        // which selects slot index 0.
        m_iCurSelectIndex = UtilTools.IntParse(arge.ToString(), 0);

        Init();
    }

    private void Init()
    {
        // Subscribes to wing data view changes so the grid and the ruming controls redraw when
        // rune data changes; OnDestroy removes the subscription.
        WingDataManager mgr = Instance.Get<WingDataManager>();

        if (mgr != null)
        {
            if (mgr.onViewChangeDelegate != null)
            {
                mgr.onViewChangeDelegate.AppendCalls(on_view_object_property_change);
            }
        }


        // Splitting on both ',' and ':' means a value shaped like id:count,x:copper yields four
        // parts: [0] is the item id, [1] the item count and [3] the copper cost, while part [2] is
        // not read. With fewer than four parts, the icon is left unset.
        string strConsumeConfig = GameConfigManager.GetConfigDataById("RuneRumingConsume");
        string[] strConsumeConfigs = strConsumeConfig.Split(new char[] { ',', ':' });
        if (strConsumeConfigs != null && strConsumeConfigs.Length >= 4)
        {
            m_strConsumeItemId = strConsumeConfigs[0];
            m_iConsumeItemCount = UtilTools.IntParse(strConsumeConfigs[1], 0);
            m_iConsumeCopperCount = UtilTools.IntParse(strConsumeConfigs[3], 0);

            PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(m_strConsumeItemId, 1);
            UtilTools.SetMainTexture(m_texItemIcon, itemInfo.iconPath);
        }

        // The grid is filled and its selection set before the consume labels are drawn.
        DisplayRuneInfo();
        UpdateConsume();

        // Slides the suit root to y -600 and deactivates the suit panel when the tween finishes,
        // so the panel opens with the suit list hidden.
        TweenInOut(m_objRuMingSuitTPRoot, true, () =>
        {
            m_objRuMingSuit.SetActive(false);
        });
        UtilTools.SetMainTexture(m_texBg1, ResourceDefine.UIBGTexPath + RUMING_BG_1);
        UtilTools.SetMainTexture(m_texBg2, ResourceDefine.UIBGTexPath + RUMING_BG_2);
        UtilTools.SetMainTexture(m_texBg3, ResourceDefine.UIBGTexPath + RUMING_BG_3);
        UtilTools.SetMainTexture(m_texBg4, ResourceDefine.UIBGTexPath + RUMING_BG_4);

        // The rotation timer is registered with a 0 interval and removed by name in OnDestroy.
        TimerManager.AddTimerRepeat(TIMER_ROTATE_BG, 0.0f, OnRotateBgTimer);

        // OnDestroy undoes this registration with the same header and handler.
        CustomSystem.RegistCustomCallback((int)(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM), OnWingMessageCallback);
    }

    /// <summary>
    /// Reads the arguments from index 2 onward: first the message id, then, for a ruming result,
    /// the result code followed on success by ruming quality, package id and bag index. The index
    /// advances after each read, so the reads must stay in this order.
    /// </summary>
    private void OnWingMessageCallback(SysUtils.VarList args)
    {
        int index = 2;
        int msgID = args.GetInt(index++);
        WingS2CMessage curMsgCode = (WingS2CMessage)msgID;

        if (curMsgCode == WingS2CMessage.WING_S2C_FUWEN_BAPTISE_RESULT)
        {
            int iRet = args.GetInt(index++);
            RuMingResult enRuMingRet = (RuMingResult)(byte)iRet;

            if (enRuMingRet == RuMingResult.SUCCESS)
            {
                int rumingQuality = args.GetInt(index++);
                int baptiseBasePackId = args.GetInt(index++);
                int bagIndex = args.GetInt(index++);

                // The pending result is stored only when the reply is for the rune still selected.
                // Otherwise it is dropped and only the consume labels change.
                if (m_CurSelectRuneInfo != null && m_CurSelectRuneInfo.index == bagIndex)
                {
                    m_iCurRumingQuality = rumingQuality;
                    m_iCurRumingPackage = baptiseBasePackId;

                    // The controls switch to save/cancel only after the animation chain finishes:
                    // PlayItemFlyEffect, ItemFlyToTarget, ItemFlyComplete, then
                    // CreateBombEffectCallback.
                    PlayItemFlyEffect(RUMING_FLY_EFFECT);
                }
            }
            else
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UIWing0079"), PromptType.Style.OK);
            }

            // The consume labels are refreshed after every result, success or failure, because a
            // request may have spent items and copper.
            UpdateConsume();
        }
        else if (curMsgCode == WingS2CMessage.WING_S2C_SAVE_BAPTISE_SUCCESS)
        {
            // By the time this reply arrives, SaveRumingResult has already reset the pending
            // values. The ruming button is shown again only for a selected rune of quality 6 or
            // higher.
            if (m_CurSelectRuneInfo != null && m_CurSelectRuneInfo.quality >= 6)
            {
                UpdateRumingProp(RuMingStatus.CAN_RUMING, m_CurSelectRuneInfo);
            }
            else
            {
                UpdateRumingProp(RuMingStatus.NONE);
            }
        }
    }
    /// <summary>
    /// Called by the repeat timer. bg1, bg2 and bg4 turn at different rates and in different
    /// directions; bg3 does not move.
    /// </summary>
    private void OnRotateBgTimer()
    {
        m_texBg1.transform.Rotate(0, 0, -0.2f);
        m_texBg2.transform.Rotate(0, 0, 0.3f);
        m_texBg4.transform.Rotate(0, 0, -0.5f);
    }
    /// <summary>
    /// 界面属性通知回调
    /// </summary>
    /// <param name="args"></param>
    public void on_view_object_property_change(params object[] args)
    {
        // Redraws the grid from the same list objects, then re-evaluates the controls. During a
        // first ruming the CAN_RUMING refresh is skipped, so the burst callback updates the
        // controls after the animation. Otherwise the controls show the rune's saved quality and
        // package.
        m_GridRuneInfo.UpdateCustomDataList(m_listRuneInfo);


        if (m_CurSelectRuneInfo != null)
        {
            if (m_CurSelectRuneInfo.quality >= 6)
            {
                if (!m_isFirstRuming)
                {
                    UpdateRumingProp(RuMingStatus.CAN_RUMING, m_CurSelectRuneInfo);
                }
            }
            else
            {
                UpdateRumingProp(RuMingStatus.NONE);
            }
        }
        else
        {
            UpdateRumingProp(RuMingStatus.NONE);
        }
    }

    /// <summary>
    /// Checks the item count first and the copper second against the configured costs. It shows a
    /// tip for the first shortage and returns false. Example: with a cost of 2 items and 1 held,
    /// the item tip appears and copper is not checked.
    /// </summary>
    private bool CanRuming()
    {
        long itemCount = PackageDataManager.Instance.GetItemCountByItemId(m_strConsumeItemId);
        if (itemCount < m_iConsumeItemCount)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild053"), PromptType.Style.OK);
            return false;
        }

        itemCount = Instance.Get<MoneyData>().GetMoneyValueByType((int)MoneyType.MONEY_MONEY);
        if (itemCount < m_iConsumeCopperCount)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UI_FengShen_Extract_16"), PromptType.Style.OK);
            return false;
        }

        return true;
    }
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_BtnRuMing)
        {
            // The button cooldown guard rejects repeated clicks before any cost check or request.
            if (!Instance.Get<ButtonCoolTimerManager>().Click(m_BtnRuMing, 1))
            {
                return;
            }

            if (!CanRuming())
            {
                return;
            }

            if (m_CurSelectRuneInfo != null)
            {
                // A rumingQuality of 0 or less marks the first ruming of this rune. The request
                // carries the bag index, which the server reply echoes and OnWingMessageCallback
                // matches.
                if (m_CurSelectRuneInfo.rumingQuality <= 0)
                {
                    m_isFirstRuming = true;
                }
                else
                {
                    m_isFirstRuming = false;
                }
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, (int)WingC2SMessage.WING_C2S_RUMING_FUWEN, m_CurSelectRuneInfo.index);
            }
        }
        else if (sender == m_BtnSaveRuMing)
        {
            // Only sends the save request; the controls are redrawn when the server's save reply
            // arrives.
            SaveRumingResult(true);
        }
        else if (sender == m_BtnCancelRuMing)
        {
            if (m_CurSelectRuneInfo != null)
            {
                // A pending result with special properties (quality 5 or above) opens the
                // confirmation box before it is discarded. Any other result is discarded at once.
                if (IsHaveSpecialProp())
                {
                    ShowRMBox(true);
                }
                else
                {
                    ReadyToNextRuming();
                }
            }
        }
        else if (sender == m_BtnRuMingSuit)
        {
            // Toggles the suit panel. Hiding slides it out and then deactivates it. Showing
            // activates it, fills the labels and then slides it in to y 180.
            if (m_objRuMingSuit.activeInHierarchy)
            {
                TweenInOut(m_objRuMingSuitTPRoot, true, () =>
                {
                    m_objRuMingSuit.SetActive(false);
                });
            }
            else
            {
                m_objRuMingSuit.SetActive(true);
                DisplayRumingSuit();
                TweenInOut(m_objRuMingSuitTPRoot, false);
            }
        }
        else if (sender == m_BtnClose)
        {
            // Closing is blocked while an unsaved result is pending; the player must save or
            // discard first.
            if (IsNeedShowPrompt())
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UIWing0083"), PromptType.Style.OK);
            }
            else
            {
                GUIManager.DestroyView<RuneRuMingPanel>();
            }
        }
        else if (sender == m_BtnCloseMBox)
        {
            // Closing the box keeps the pending result and leaves the save and cancel buttons as
            // they were.
            ShowRMBox(false);
        }
        else if (sender == m_BtnCancel)
        {
            // Discards the pending result and returns the controls to the ruming state.
            ShowRMBox(false);
            ReadyToNextRuming();
        }
        else if (sender == m_BtnSure)
        {
            // Saves the pending result and resets the controls immediately, without waiting for
            // the server's save reply.
            ShowRMBox(false);
            SaveRumingResult(true);
            ReadyToNextRuming();
        }
        else if (sender == m_BtnHelp)
        {
            GUIManager.ShowView<HelpPanel>("RuneRumingHelp");
        }
        else if (sender == m_texItemIcon.gameObject)
        {
            // Clicking the consume icon shows the tip for that item with the required count.
            Instance.Get<ShowTip>().ShowItemTip(m_strConsumeItemId, m_iConsumeItemCount);
        }
        else if (sender == m_BtnClosePropWnd || sender == m_objClosePropWnd)
        {
            ShowPropWnd(false);
        }
        else if (sender == m_BtnShowPropWnd)
        {
            ShowPropWnd(true);
        }

        // The base handler runs for every click, after the panel's own branch.
        base.OnClick(sender, param);
    }

    /// <summary>
    /// Opens a cancel-style message box that shows the same unsaved-result text as the close tip.
    /// Each button handler ignores its data argument and calls the matching Action, so all three
    /// Actions must be non-null.
    /// </summary>
    public void ShowRumingPrompt(Action callBackSure, Action callBackCancel, Action callBackClose)
    {
        SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI00031"), TextManager.GetUIString("UIWing0083"),
            TextManager.GetUIString("UI170029"), TextManager.GetUIString("UI_ChangeSoulTips"),
            PromptType.Style.CANCEL,
            (data1) => callBackSure(),
            null,
            (data2) => callBackCancel(),
            null,
            (data3) => callBackClose());
    }

    /// <summary>
    /// True when the pending quality, or the property quality of the pending package, is 5 or more.
    /// Example: pending quality 3 with a package of property quality 5 gives true; -1 and -1 after
    /// a reset give false. It is always false during a first ruming.
    /// </summary>
    private bool IsHaveSpecialProp()
    {
        return !m_isFirstRuming
            && (m_iCurRumingQuality >= 5 || (m_iCurRumingPackage > 0 && WingTool.GetRumingPropQuality(m_iCurRumingPackage) >= 5));
    }
    /// <summary>
    /// Same shape with a threshold above 0, so any positive pending value counts as an unsaved
    /// result. The close button and grid selection use this check.
    /// </summary>
    private bool IsNeedShowPrompt()
    {
        return !m_isFirstRuming && (m_iCurRumingQuality > 0 || (m_iCurRumingPackage > 0 && WingTool.GetRumingPropQuality(m_iCurRumingPackage) > 0));
    }
    /// <summary>
    /// 重置为未洗练的情况
    /// </summary>
    private void ResetTempProp()
    {
        m_iCurRumingQuality = -1;
        m_iCurRumingPackage = -1;
    }
    /// <summary>
    /// Drops the pending result and redraws the controls from the selected rune's saved data. It
    /// expects m_CurSelectRuneInfo to be set; the confirmation box is only opened when a rune is
    /// selected.
    /// </summary>
    private void ReadyToNextRuming()
    {
        ResetTempProp();

        if (m_CurSelectRuneInfo.quality >= 6)
        {
            UpdateRumingProp(RuMingStatus.CAN_RUMING, m_CurSelectRuneInfo);
        }
        else
        {
            UpdateRumingProp(RuMingStatus.NONE);
        }
    }
    /// <summary>
    /// Resets the pending values first, so IsNeedShowPrompt is already false before the server
    /// confirms the save. Passing false only resets.
    /// </summary>
    private void SaveRumingResult(bool isSave)
    {
        ResetTempProp();

        if (isSave)
        {
            if (m_CurSelectRuneInfo != null)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, (int)WingC2SMessage.WING_C2S_SAVE_RUMING_FUWEN, m_CurSelectRuneInfo.index);
            }
        }
    }
    /// <summary>
    /// Fetches the suit properties and the active count by ref. It collects labels Prop1 to Prop16
    /// until the first missing one, then lets WingTool.DisplayProps fill them. HasNoneProp is shown
    /// when the pack is null or empty.
    /// </summary>
    private void DisplayRumingSuit()
    {
        PropPack suitProp = null;
        int activeNum = 0;
        WingConfigManager.GetRuneRumingSuitProp(ref suitProp, ref activeNum);

        List<UILabel> prop = new List<UILabel>();

        for (int i = 1; i <= 16; i++)
        {
            GameObject obj = GetChild("Prop/RuneProp/Prop" + i, m_objRuMingSuitTPRoot);
            if (obj != null)
            {
                prop.Add(obj.GetComponent<UILabel>());
            }
            else
            {
                break;
            }
        }

        GameObject objHasNone = GetChild("Prop/RuneProp/HasNoneProp", m_objRuMingSuitTPRoot);
        if (suitProp == null || suitProp.Keys.Count == 0)
        {
            objHasNone.SetActive(true);
        }
        else
        {
            objHasNone.SetActive(false);
        }
        WingTool.DisplayProps(suitProp, ref prop);

        // The first activeNum of the six suit names turn green and the rest grey. Example:
        // activeNum 2 makes names 1 and 2 green and names 3 to 6 grey.
        for (int i = 1; i <= 6; i++)
        {
            UILabel lbl = GetChild("Prop/RuneSuitProp/SuitPropParent/SuitName" + i, m_objRuMingSuitTPRoot).GetComponent<UILabel>();

            if (activeNum >= i)
            {
                lbl.color = Color.green;
            }
            else
            {
                lbl.color = Color.grey;
            }
        }
    }
    /// <summary>
    /// Reverses what Init and the effects set up: the view-change delegate, the cached effect
    /// objects, the rotation timer and the wing message callback.
    /// </summary>
    public override void OnDestroy()
    {
        WingDataManager mgr = Instance.Get<WingDataManager>();

        if (mgr != null)
        {
            if (mgr.onViewChangeDelegate != null)
            {
                mgr.onViewChangeDelegate.RemoveCalls(on_view_object_property_change);
            }
        }

        m_BtnClose = null;
        m_BtnRuMing = null;
        m_BtnSaveRuMing = null;
        m_BtnCancelRuMing = null;
        m_BtnRuMingSuit = null;

        m_objRuMingSuit = null;
        m_objRuMingSuitTPRoot = null;

        m_lblName = null;
        m_lblProp = null;

        m_lblConsumeItemCount = null;
        m_lblConsumeCopperCount = null;

        m_texItemIcon = null;
        m_texBg1 = null;
        m_texBg2 = null;
        m_texBg3 = null;
        m_texBg4 = null;
        skillSelectFrame = null;

        if (m_objRuMingFlyEffect != null)
        {
            CacheObjects.DestoryObject(m_objRuMingFlyEffect);
            m_objRuMingFlyEffect = null;
        }

        if (m_objRumingPropEffect != null)
        {
            CacheObjects.DestoryObject(m_objRumingPropEffect);
            m_objRumingPropEffect = null;
        }

        TimerManager.DestroyTimer(TIMER_ROTATE_BG);

        CustomSystem.UnRegistCustomCallback((int)(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM), OnWingMessageCallback);

        // The gold rune cache is cleared so that it is rebuilt for the role's job the next time it
        // is needed.
        m_listAllGoldRuneInfo.Clear();
        base.OnDestroy();
    }
    /// <summary>
    /// Reads runeSlotCount consecutive slots starting at WingTool.runeSlotStartPos. For example, a
    /// start of 2 and a count of 3 reads slots 2, 3 and 4. Each missing slot becomes an empty
    /// placeholder, so grid positions stay aligned with slots.
    /// </summary>
    private void DisplayRuneInfo()
    {
        m_listRuneInfo.Clear();

        int iTmpIndex = 0;
        for (int i = 0; i < WingTool.runeSlotCount; i++)
        {
            iTmpIndex = i + WingTool.runeSlotStartPos;
            RuneObjInfo info = Instance.Get<WingDataManager>().GetRuneObjInfoByIndex(iTmpIndex);

            if (info != null)
            {
                m_listRuneInfo.Add(info);
            }
            else
            {
                RuneObjInfo emptyRune = new RuneObjInfo();
                m_listRuneInfo.Add(emptyRune);
            }
        }

        m_GridRuneInfo.AddCustomDataList(m_listRuneInfo);

        // WingTool.GetRunePosByIndex turns the slot index passed to OnShow into the grid position
        // to select.
        m_GridRuneInfo.SetSelect(WingTool.GetRunePosByIndex(m_iCurSelectIndex));
    }
    /// <summary>
    /// Ignores events for inactive or deselected items. While a result is pending, it shows the
    /// same tip as the close button and keeps the previous rune's state.
    /// </summary>
    private void OnSelectGridRuneInfo(int iSelect, bool active, bool select)
    {
        if (!active || !select)
        {
            return;
        }

        if (IsNeedShowPrompt())
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UIWing0083"), PromptType.Style.OK);
        }
        else
        {
            SelectRuneInfo();
        }
    }
    /// <summary>
    /// Moves the selection frame over the chosen item, using the frame's own size and timing
    /// arguments, and stores that item's rune. Quality 6 or higher enables ruming. Placeholder
    /// runes from DisplayRuneInfo go through the same quality check.
    /// </summary>
    private void SelectRuneInfo()
    {
        UIGridItem item = m_GridRuneInfo.GetSelectedGridItem();
        if (skillSelectFrame != null)
        {
            skillSelectFrame.ShowSkillSelectFrame(item.transform, 10, 80, 6, 0.5f);
            RuneObjInfo info = item.oData as RuneObjInfo;
            m_CurSelectRuneInfo = info;
            if (info.quality >= 6)
            {
                UpdateRumingProp(RuMingStatus.CAN_RUMING, info);
            }
            else
            {
                UpdateRumingProp(RuMingStatus.NONE);
            }
        }
    }

    /// <summary>
    /// Hides both arrows first; only CAN_SAVE shows them again, through SetRumingProp. CAN_RUMING
    /// reads the rune's saved quality and package, while CAN_SAVE uses the pending values passed
    /// in. Both of these states need a non-null runeInfo.
    /// </summary>
    private void UpdateRumingProp(RuMingStatus rmStatus, RuneObjInfo runeInfo = null, int nTempRumingQuality = 0, int nTempRumingPackage = 0)
    {
        SetRumingArrow(false);

        if (rmStatus == RuMingStatus.NONE)
        {
            // Position -1 takes the non-positive branch of SetRumingProp, which only hides the
            // prop effect.
            SetRumingProp(-1);

            if (m_lblName.gameObject.activeInHierarchy)
            {
                m_lblName.gameObject.SetActive(false);
            }

            if (m_lblProp.gameObject.activeInHierarchy)
            {
                m_lblProp.gameObject.SetActive(false);
            }

            if (m_BtnSaveRuMing.gameObject.activeInHierarchy)
            {
                m_BtnSaveRuMing.gameObject.SetActive(false);
            }

            if (m_BtnCancelRuMing.gameObject.activeInHierarchy)
            {
                m_BtnCancelRuMing.gameObject.SetActive(false);
            }

            if (m_BtnRuMing.gameObject.activeInHierarchy)
            {
                m_BtnRuMing.gameObject.SetActive(false);
            }
        }
        else if (rmStatus == RuMingStatus.CAN_RUMING)
        {
            // Shows the rune's saved state, so after a first ruming the rune's refreshed data
            // supplies the name and property text.
            SetRumingProp(runeInfo.pos, rmStatus, runeInfo.rumingQuality, runeInfo.rumingBasePackageId);

            if (!m_lblName.gameObject.activeInHierarchy)
            {
                m_lblName.gameObject.SetActive(true);
            }
            if (!m_lblProp.gameObject.activeInHierarchy)
            {
                m_lblProp.gameObject.SetActive(true);
            }

            if (m_BtnSaveRuMing.gameObject.activeInHierarchy)
            {
                m_BtnSaveRuMing.gameObject.SetActive(false);
            }

            if (m_BtnCancelRuMing.gameObject.activeInHierarchy)
            {
                m_BtnCancelRuMing.gameObject.SetActive(false);
            }

            if (!m_BtnRuMing.gameObject.activeInHierarchy)
            {
                m_BtnRuMing.gameObject.SetActive(true);
            }
        }
        else if (rmStatus == RuMingStatus.CAN_SAVE)
        {
            // CAN_SAVE leaves the name and property labels in whatever visibility they already
            // had; only their text and colour change.
            SetRumingProp(runeInfo.pos, rmStatus, nTempRumingQuality, nTempRumingPackage);

            if (!m_BtnSaveRuMing.gameObject.activeInHierarchy)
            {
                m_BtnSaveRuMing.gameObject.SetActive(true);
            }

            if (!m_BtnCancelRuMing.gameObject.activeInHierarchy)
            {
                m_BtnCancelRuMing.gameObject.SetActive(true);
            }

            if (m_BtnRuMing.gameObject.activeInHierarchy)
            {
                m_BtnRuMing.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// For a positive position, writes the name and property text from the given quality and
    /// package. Gold values are coloured by SetGoldRuneColor rather than by quality tags. In
    /// CAN_SAVE the arrows compare the given values with the selected rune's saved ones. The prop
    /// effect follows the given quality, and a non-positive position only hides the effect.
    /// </summary>
    private void SetRumingProp(int iRunePos, RuMingStatus rmStatus = RuMingStatus.NONE, int nTempRumingQuality = 0, int nTempRumingPackage = 0)
    {
        if (iRunePos > 0)
        {
            bool isGoldQuality = WingTool.IsGoldRune(nTempRumingQuality);
            // isAllApproximal is the result of IsGoldRune applied to the package id, not to a
            // quality.
            bool isAllApproximal = WingTool.IsGoldRune(nTempRumingPackage);

            m_lblName.text = GetRumingNameStr(iRunePos, nTempRumingQuality, isGoldQuality);
            m_lblProp.text = GetRumingPropStr(nTempRumingPackage, isAllApproximal);

            WingTool.SetGoldRuneColor(m_lblName, isGoldQuality);
            WingTool.SetGoldRuneColor(m_lblProp, isAllApproximal);

            int rumingPackageQuality = WingTool.GetRumingPropQuality(nTempRumingPackage);
            if (rmStatus == RuMingStatus.CAN_SAVE)
            {
                if (m_CurSelectRuneInfo != null)
                {
                    int nCurPackageQuality = WingTool.GetRumingPropQuality(m_CurSelectRuneInfo.rumingBasePackageId);
                    SetRumingArrow(true, m_CurSelectRuneInfo.rumingQuality, nCurPackageQuality, nTempRumingQuality, rumingPackageQuality);
                }
                else
                {
                    // With no rune selected, both comparisons are made against 0, so any positive
                    // pending value shows an up arrow.
                    SetRumingArrow(true, 0, 0, nTempRumingQuality, rumingPackageQuality);
                }
            }
            SetPropEffect(nTempRumingQuality);
        }
        else
        {
            SetPropEffect(0);
        }
    }

    /// <summary>
    /// Each arrow is shown only when the pending value differs from the saved one. Example: saved 3
    /// and pending 5 shows the up sprite; saved 4 and pending 2 shows the down sprite; equal values
    /// hide the arrow. Passing false hides both.
    /// </summary>
    private void SetRumingArrow(bool isShowArrow, int curRumingQuality = 0, int curRumingPropQuality = 0, int tmpRumingQuality = 0, int tmpRumingPropQuality = 0)
    {
        if (isShowArrow)
        {
            if (tmpRumingQuality != curRumingQuality)
            {
                if (tmpRumingQuality > curRumingQuality)
                {
                    m_spRumingQualityArrow.spriteName = UP_ARROW_SPRITE;
                }
                else
                {
                    m_spRumingQualityArrow.spriteName = DOWN_ARROW_SPRITE;
                }

                if (!m_spRumingQualityArrow.gameObject.activeInHierarchy)
                {
                    m_spRumingQualityArrow.gameObject.SetActive(true);
                }
            }
            else
            {
                m_spRumingQualityArrow.gameObject.SetActive(false);
            }

            if (tmpRumingPropQuality != curRumingPropQuality)
            {
                if (tmpRumingPropQuality > curRumingPropQuality)
                {
                    m_spRumingPropArrow.spriteName = UP_ARROW_SPRITE;
                }
                else
                {
                    m_spRumingPropArrow.spriteName = DOWN_ARROW_SPRITE;
                }

                if (!m_spRumingPropArrow.gameObject.activeInHierarchy)
                {
                    m_spRumingPropArrow.gameObject.SetActive(true);
                }
            }
            else
            {
                m_spRumingPropArrow.gameObject.SetActive(false);
            }
        }
        else
        {
            if (m_spRumingQualityArrow.gameObject.activeInHierarchy)
            {
                m_spRumingQualityArrow.gameObject.SetActive(false);
            }

            if (m_spRumingPropArrow.gameObject.activeInHierarchy)
            {
                m_spRumingPropArrow.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Quality 0 hides the effect. Any other quality recolours the cached effect, or loads it with
    /// isNeedCache true so the new instance is stored in m_objRumingPropEffect by the load
    /// callback. Until that callback runs, the field stays null.
    /// </summary>
    private void SetPropEffect(int nTempRumingQuality)
    {
        if (nTempRumingQuality == 0)
        {
            if (m_objRumingPropEffect != null)
            {
                m_objRumingPropEffect.SetActive(false);
            }
            return;
        }

        if (m_objRumingPropEffect != null)
        {
            if (!m_objRumingPropEffect.activeInHierarchy)
            {
                m_objRumingPropEffect.SetActive(true);
            }

            ChangeEffectColor(m_objRumingPropEffect, nTempRumingQuality);
        }
        else
        {
            LoadRumingEffect(m_transRuMing, nTempRumingQuality, m_vecPropEffect, true);
        }
    }
    /// <summary>
    /// Fills three tint colours for qualities 0 to 6. Any other value leaves the colours as passed
    /// in, which is white from both callers. The lizi colour is the same for qualities 0 to 5 and
    /// becomes white at 6.
    /// </summary>
    private void GetColorByQuality(int nQuality, ref Color dc_fazhangqiu, ref Color dc_pingmian1000, ref Color lizi)
    {
        switch (nQuality)
        {
            case 0:
                {
                    dc_fazhangqiu.r = 0.5f;
                    dc_fazhangqiu.g = 0.5f;
                    dc_fazhangqiu.b = 0.5f;
                    dc_fazhangqiu.a = 0.2745098f;

                    lizi.r = 0.1843137f;
                    lizi.g = 1.0f;
                    lizi.b = 0.3251842f;
                    lizi.a = 0.5019608f;

                    dc_pingmian1000.r = 0.5441177f;
                    dc_pingmian1000.g = 0.5441177f;
                    dc_pingmian1000.b = 0.5441177f;
                    dc_pingmian1000.a = 0.4392157f;

                    break;
                }

            case 1:
                {
                    dc_fazhangqiu.r = 0.4397707f;
                    dc_fazhangqiu.g = 0.7205882f;
                    dc_fazhangqiu.b = 0.4881876f;
                    dc_fazhangqiu.a = 0.2745098f;

                    lizi.r = 0.1843137f;
                    lizi.g = 1.0f;
                    lizi.b = 0.3251842f;
                    lizi.a = 0.5019608f;

                    dc_pingmian1000.r = 0.1906693f;
                    dc_pingmian1000.g = 1.0f;
                    dc_pingmian1000.b = 0.1617647f;
                    dc_pingmian1000.a = 0.4470588f;

                    break;
                }

            case 2:
                {
                    dc_pingmian1000.r = 0.0f;
                    dc_pingmian1000.g = 0.1140974f;
                    dc_pingmian1000.b = 0.6617647f;
                    dc_pingmian1000.a = 0.5568628f;

                    lizi.r = 0.1843137f;
                    lizi.g = 1.0f;
                    lizi.b = 0.3251842f;
                    lizi.a = 0.5019608f;

                    dc_fazhangqiu.r = 0.4397707f;
                    dc_fazhangqiu.g = 0.5346677f;
                    dc_fazhangqiu.b = 0.7205882f;
                    dc_fazhangqiu.a = 0.2745098f;

                    break;
                }

            case 3:
                {
                    lizi.r = 0.1843137f;
                    lizi.g = 1.0f;
                    lizi.b = 0.3251842f;
                    lizi.a = 0.5019608f;

                    dc_fazhangqiu.r = 0.5258959f;
                    dc_fazhangqiu.g = 0.410359f;
                    dc_fazhangqiu.b = 1.0f;
                    dc_fazhangqiu.a = 0.2745098f;

                    dc_pingmian1000.r = 0.598479f;
                    dc_pingmian1000.g = 0.2132353f;
                    dc_pingmian1000.b = 1.0f;
                    dc_pingmian1000.a = 0.5568628f;

                    break;
                }

            case 4:
                {
                    lizi.r = 0.1843137f;
                    lizi.g = 1.0f;
                    lizi.b = 0.3251842f;
                    lizi.a = 0.5019608f;

                    dc_pingmian1000.r = 0.7867647f;
                    dc_pingmian1000.g = 0.2920446f;
                    dc_pingmian1000.b = 0.06942043f;
                    dc_pingmian1000.a = 0.5568628f;

                    dc_fazhangqiu.r = 0.7205882f;
                    dc_fazhangqiu.g = 0.5734012f;
                    dc_fazhangqiu.b = 0.4397707f;
                    dc_fazhangqiu.a = 0.2745098f;

                    break;
                }

            case 5:
                {
                    dc_fazhangqiu.r = 1.0f;
                    dc_fazhangqiu.g = 0.6544118f;
                    dc_fazhangqiu.b = 0.6544118f;
                    dc_fazhangqiu.a = 0.2745098f;

                    dc_pingmian1000.r = 0.6617647f;
                    dc_pingmian1000.g = 0.0f;
                    dc_pingmian1000.b = 0.0f;
                    dc_pingmian1000.a = 0.5568628f;

                    lizi.r = 0.1843137f;
                    lizi.g = 1.0f;
                    lizi.b = 0.3251842f;
                    lizi.a = 0.5019608f;

                    break;
                }

            case 6:
                {
                    dc_fazhangqiu.r = 1.0f;
                    dc_fazhangqiu.g = 0.9310346f;
                    dc_fazhangqiu.b = 0.0f;
                    dc_fazhangqiu.a = 0.1843137f;

                    lizi.r = 1.0f;
                    lizi.g = 1.0f;
                    lizi.b = 1.0f;
                    lizi.a = 0.5019608f;

                    dc_pingmian1000.r = 0.6617647f;
                    dc_pingmian1000.g = 0.1643002f;
                    dc_pingmian1000.b = 0.0f;
                    dc_pingmian1000.a = 0.2039216f;

                    break;
                }
        }
    }
    /// <summary>
    /// Tints renderers named lizi, dc_fazhangqiu or dc_pingmian1000 whose material uses one of the
    /// two additive shaders. Every particle system under the object gets the dc_fazhangqiu colour
    /// as its start colour.
    /// </summary>
    private void ChangeEffectColor(GameObject objEffect, int iQuality)
    {
        if (objEffect == null)
        {
            return;
        }

        Color dc_fazhangqiu = Color.white;
        Color dc_pingmian1000 = Color.white;
        Color lizi = Color.white;

        GetColorByQuality(iQuality, ref dc_fazhangqiu, ref dc_pingmian1000, ref lizi);

        Renderer[] renders = objEffect.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < renders.Length; i++)
        {
            // Renderer.material gives each renderer its own material instance, so the tint does
            // not change the shared asset.
            Material curMaterial = renders[i].material;

            if (renders[i].name == "lizi")
            {
                if (curMaterial.shader.name == EFFECT_ADDITIVE || curMaterial.shader.name == EFFECT_ADDITIVE_ALPHA)
                {
                    curMaterial.SetColor("_TintColor", dc_fazhangqiu);
                }
            }
            else if (renders[i].name == "dc_fazhangqiu")
            {
                if (curMaterial.shader.name == EFFECT_ADDITIVE || curMaterial.shader.name == EFFECT_ADDITIVE_ALPHA)
                {
                    curMaterial.SetColor("_TintColor", dc_fazhangqiu);
                }
            }
            else if (renders[i].name == "dc_pingmian1000")
            {
                if (curMaterial.shader.name == EFFECT_ADDITIVE || curMaterial.shader.name == EFFECT_ADDITIVE_ALPHA)
                {
                    curMaterial.SetColor("_TintColor", dc_pingmian1000);
                }
            }
        }

        ParticleSystem[] particleSystems = objEffect.GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].startColor = dc_fazhangqiu;
        }
    }

    /// <summary>
    /// Each label shows owned over required, for example 1/2 in red when one item is held and two
    /// are needed, and white once the requirement is met.
    /// </summary>
    private void UpdateConsume()
    {
        long itemCount = PackageDataManager.Instance.GetItemCountByItemId(m_strConsumeItemId);
        if (itemCount >= m_iConsumeItemCount)
        {
            m_lblConsumeItemCount.text = LabelTool.WhiteString(itemCount.ToString()) + "/" + m_iConsumeItemCount;
        }
        else
        {
            m_lblConsumeItemCount.text = LabelTool.RedString(itemCount.ToString()) + "/" + m_iConsumeItemCount;
        }

        itemCount = Instance.Get<MoneyData>().GetMoneyValueByType((int)MoneyType.MONEY_MONEY);
        if (itemCount >= m_iConsumeCopperCount)
        {
            m_lblConsumeCopperCount.text = LabelTool.WhiteString(UtilTools.ConvertNumber(itemCount)) + "/" + UtilTools.ConvertNumber(m_iConsumeCopperCount);
        }
        else
        {
            m_lblConsumeCopperCount.text = LabelTool.RedString(itemCount.ToString()) + "/" + m_iConsumeCopperCount;
        }
    }

    /// <summary>
    /// True moves the object to y -600 and false to y 180, with x and z at 0. The tween is started
    /// through BeginPosition with 0.4, and the optional callback is attached so it runs when the
    /// tween completes.
    /// </summary>
    public void TweenInOut(GameObject gameObject, bool tweenIn, EventDelegate.Callback del = null)
    {
        Vector3 pos = Vector3.zero;
        if (tweenIn)
        {
            pos.y = -600;
        }
        else
        {
            pos.y = 180;
        }
        CTweenPosition tween = TweenerManager.Instance.BeginPosition(gameObject, 0.4f, pos, string.Empty, 0.0f);
        tween.callback = del;
    }
    /// <summary>
    /// Per-item draw callback of the grid. The label in mScripts[0] is visible only for runes of
    /// quality 6 or higher with a positive ruming quality. Gold qualities get plain text with the
    /// gold colour, and other qualities get a quality-coloured tag. Every item, placeholders
    /// included, then has its icon drawn by ItemObjectShow.
    /// </summary>
    private void OnGridRuneInfo(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        RuneObjInfo itemData = item.oData as RuneObjInfo;

        UILabel lblRumingQuality = item.mScripts[0] as UILabel;
        if (lblRumingQuality != null)
        {
            if (itemData.quality >= 6 && itemData.rumingQuality > 0)
            {
                if (WingTool.IsGoldRune(itemData.rumingQuality))
                {
                    lblRumingQuality.text = TextManager.GetUIString("UIWingRumingQuality" + itemData.rumingQuality);

                    WingTool.SetGoldRuneColor(lblRumingQuality, WingTool.IsGoldRune(itemData.rumingQuality));
                }
                else
                {
                    lblRumingQuality.text = LabelTool.Quality(TextManager.GetUIString("UIWingRumingQuality" + itemData.rumingQuality), itemData.rumingQuality);

                    WingTool.SetGoldRuneColor(lblRumingQuality, WingTool.IsGoldRune(itemData.rumingQuality));
                }
                if (!lblRumingQuality.gameObject.activeInHierarchy)
                {
                    lblRumingQuality.gameObject.SetActive(true);
                }
            }
            else
            {
                if (lblRumingQuality.gameObject.activeInHierarchy)
                {
                    lblRumingQuality.gameObject.SetActive(false);
                }
            }
        }

        ItemObjectShow.SingleItemShow(itemData, item.transform);
    }

    private Vector3 GetEffectRandomPos()
    {
        // Random.Range with integers excludes its upper bound, so the angle is a whole number from
        // 0 to 359.
        int iRandomAngle = UnityEngine.Random.Range(0, 360);

        Vector3 vecPos = Vector3.zero;
        // The resulting point is RADIUS away from the center in x and y, with z at 0.
        vecPos.x = m_vecCenterPos.x + RADIUS * Mathf.Cos(iRandomAngle);
        vecPos.y = m_vecCenterPos.y + RADIUS * Mathf.Sin(iRandomAngle);

        return vecPos;
    }
    /// <summary>
    /// The first call instantiates the fly effect asynchronously at scale 600, and
    /// CreateEffectCallback starts the flight. Later calls re-enable the cached object, move it to
    /// the new start point and start the flight directly.
    /// </summary>
    public void PlayItemFlyEffect(string strEffectId)
    {
        m_vecEffectPos = GetEffectRandomPos();

        if (m_objRuMingFlyEffect != null)
        {
            m_objRuMingFlyEffect.SetActive(true);
            m_objRuMingFlyEffect.transform.localPosition = m_vecEffectPos;

            // The colour is only changed once the particle system has been found by
            // CreateEffectCallback.
            if (m_shengjituowei_lizi != null)
            {
                ChangeFlyEffectParticleColor(m_iCurRumingQuality);
            }

            ItemFlyToTarget(m_objRuMingFlyEffect, m_vecEffectPos, m_vecCenterPos);
        }
        else
        {
            UtilTools.InstantiateUIEffectLayer(m_transRuMing, strEffectId, Vector3.one * 600, m_vecEffectPos, (GameObject obj) => CreateEffectCallback(obj), LayerMask.NameToLayer("UI"), 1);
        }
    }
    /// <summary>
    /// Forces alpha to 1 so the trail tint is opaque, then tints every renderer's material and sets
    /// the stored particle system's start colour. m_shengjituowei_lizi must be set before this
    /// runs.
    /// </summary>
    private void ChangeFlyEffectParticleColor(int iRumingExtraPropQuality)
    {
        Color dc_fazhangqiu = Color.white;
        Color dc_pingmian1000 = Color.white;
        Color lizi = Color.white;

        GetColorByQuality(iRumingExtraPropQuality, ref dc_fazhangqiu, ref dc_pingmian1000, ref lizi);

        dc_fazhangqiu.a = 1.0f;

        Renderer[] tpRender = m_objRuMingFlyEffect.GetComponentsInChildren<Renderer>();

        for (int j = 0; j < tpRender.Length; j++)
        {
            Material mat = tpRender[j].material;
            if (mat != null)
            {
                mat.SetColor("_TintColor", dc_fazhangqiu);
            }
        }

        m_shengjituowei_lizi.startColor = dc_fazhangqiu;
    }
    /// <summary>
    /// Keeps the first created instance for reuse, finds its particle system, recolours it to the
    /// pending quality and starts the flight.
    /// </summary>
    private void CreateEffectCallback(GameObject gameobj)
    {
        if (m_objRuMingFlyEffect == null)
        {
            m_objRuMingFlyEffect = gameobj;
        }

        m_shengjituowei_lizi = gameobj.GetComponentInChildren<ParticleSystem>();
        ChangeFlyEffectParticleColor(m_iCurRumingQuality);

        ItemFlyToTarget(m_objRuMingFlyEffect, m_vecEffectPos, m_vecCenterPos);
    }

    /// <summary>
    /// Flies the object along a path through the midpoint raised by 10 units. Example: from
    /// (100,50,0) to (0,0,0) the middle point is (50,35,0). An iTweenSnail component is added if
    /// missing, and ItemFlyComplete receives the object when the flight finishes.
    /// </summary>
    private void ItemFlyToTarget(GameObject gameobj, Vector3 from, Vector3 to)
    {
        if (gameobj != null)
        {
            Vector3[] arrPos = new Vector3[3];
            Vector3 middle = (from + to) * 0.5f;

            arrPos[0] = from;
            arrPos[2] = to;
            middle.y += 10.0f;

            iTweenSnail snail = gameobj.GetComponent<iTweenSnail>();
            if (snail == null)
                snail = gameobj.AddComponent<iTweenSnail>();

            if (snail != null)
            {
                snail.StartPlay(from, middle, to, 1.0f, true, ItemFlyComplete, new object[] { gameobj });
            }
        }
    }

    /// <summary>
    /// Expects exactly one argument, the flown object. It hides that object so it can be reused,
    /// then spawns the burst at m_vecEffect2Pos.
    /// </summary>
    private void ItemFlyComplete(object[] args)
    {
        if (args != null && args.Length == 1)
        {
            GameObject gameobj = (GameObject)args[0];
            if (gameobj != null)
            {
                gameobj.SetActive(false);
            }

            UtilTools.InstantiateUIEffectLayer(m_transRuMing, RUMING_BOMB_EFFECT, Vector3.one * 600, m_vecEffect2Pos, (GameObject obj) => CreateBombEffectCallback(obj), LayerMask.NameToLayer("UI"), 1);
        }
    }

    /// <summary>
    /// The burst's creation is the point where the controls change. A first ruming returns to
    /// CAN_RUMING using the rune's data; otherwise CAN_SAVE shows the pending quality and package.
    /// </summary>
    private void CreateBombEffectCallback(GameObject gameobj)
    {
        if (m_isFirstRuming)
        {
            UpdateRumingProp(RuMingStatus.CAN_RUMING, m_CurSelectRuneInfo);
        }
        else
        {
            UpdateRumingProp(RuMingStatus.CAN_SAVE, m_CurSelectRuneInfo, m_iCurRumingQuality, m_iCurRumingPackage);
        }

        // The burst instance is handed to a DestroyForTime component with time 1.0 instead of
        // being kept in a field.
        DestroyForTime gameobjDestroy = gameobj.AddComponent<DestroyForTime>();
        gameobjDestroy.time = 1.0f;
    }
    /// <summary>
    /// 获取洗练的符文的名字前缀
    /// </summary>
    /// <param name="nPos">符文的位置</param>
    /// <param name="nRumingQuality">符文洗练的品阶</param>
    /// <param name="isGoldQuality">是否是满品阶（金色）的名字前缀</param>
    private string GetRumingNameStr(int nPos, int nRumingQuality, bool isGoldQuality)
    {
        // The name key uses nPos - 1, so position 3 reads UIWingRumingName2. A positive quality
        // appends its label, for example UIWingRumingQuality4. Gold names are returned untagged
        // and coloured later by SetGoldRuneColor. A quality of 0 or less gives the bare name with
        // a quality-0 tag.
        string name = TextManager.GetUIString("UIWingRumingName" + (nPos - 1));
        string rumingLabel = string.Empty;
        if (nRumingQuality > 0)
        {
            rumingLabel = TextManager.GetUIString("UIWingRumingQuality" + nRumingQuality);
            if (isGoldQuality)
            {
                name = name + rumingLabel;
            }
            else
            {
                name = LabelTool.Quality(name + rumingLabel, nRumingQuality);
            }
        }
        else
        {
            name = LabelTool.Quality(name + rumingLabel, 0);
        }

        return name;
    }
    /// <summary>
    /// 获取洗练的符文的属性
    /// </summary>
    /// <param name="nRumingPackage">属性包的ID</param>
    /// <param name="isGoldQuality">是否满品阶（金色）品阶</param>
    /// <returns>属性</returns>
    private string GetRumingPropStr(int nRumingPackage, bool isGoldQuality)
    {
        // The package's property quality chooses the colour tag when the text is not gold.
        int rumingPackageQuality = WingTool.GetRumingPropQuality(nRumingPackage);

        PropPack props = PropManager.GetRunePropPack(nRumingPackage.ToString());
        string propStr = string.Empty;
        if (props != null)
        {
            // Empty entries are removed before building the text. Each remaining entry adds its
            // key text, '+' and the value, with no separator between entries. When the pack is not
            // found, an empty string is returned.
            PropManager.RemoveNonePack(props);

            string strPropKey = string.Empty;
            string strPropValue = string.Empty;

            for (int i = 0; i < props.Keys.Count; i++)
            {
                strPropKey = TextManager.GetUIString(props.Keys[i]);
                // Keys containing Rate are treated as percentages in hundredths.
                strPropValue = GetPropValueStr(props.GetPropValue(props.Keys[i]), props.Keys[i].Contains("Rate"));

                propStr += strPropKey + "+" + strPropValue;
            }

            if (!isGoldQuality)
                propStr = LabelTool.Quality(propStr, rumingPackageQuality);
        }

        return propStr;
    }
    //属性的值转换
    public string GetPropValueStr(float fPropValue, bool isRate)
    {
        // Example: a rate of 1250 is not a multiple of 100, so it gives 12.5 formatted with N1 and
        // then "%". A rate of 1200 gives "12%". A non-rate value of 37.9 is truncated to "37".
        int iPropValue = (int)fPropValue;

        if (isRate)
        {
            if (iPropValue % 100 != 0)
            {
                return string.Format("{0:N1}", (fPropValue / 100)) + "%";
            }
            else
            {
                return iPropValue / 100 + "%";
            }
        }

        return iPropValue.ToString();
    }

    /// <summary>
    /// Showing fills the left side with the saved name and property and the right side with the
    /// pending ones, and loads an uncached quality effect under each side's parent. Hiding destroys
    /// every child of both parents.
    /// </summary>
    private void ShowRMBox(bool bShow)
    {
        m_objRMBox.SetActive(bShow);

        if (bShow)
        {
            bool isGoldQuality = WingTool.IsGoldRune(m_CurSelectRuneInfo.rumingQuality);

            bool isGoldQuality2 = WingTool.IsGoldRune(m_iCurRumingQuality);

            m_lblRMBName1.text = GetRumingNameStr(m_CurSelectRuneInfo.pos, m_CurSelectRuneInfo.rumingQuality, isGoldQuality);
            m_lblRMBProp1.text = GetRumingPropStr(m_CurSelectRuneInfo.rumingBasePackageId, isGoldQuality2);

            WingTool.SetGoldRuneColor(m_lblRMBName1, isGoldQuality);
            WingTool.SetGoldRuneColor(m_lblRMBProp1, isGoldQuality2);

            isGoldQuality = WingTool.IsGoldRune(m_iCurRumingQuality);

            isGoldQuality2 = WingTool.IsGoldRune(m_iCurRumingPackage);

            m_lblRMBName2.text = GetRumingNameStr(m_CurSelectRuneInfo.pos, m_iCurRumingQuality, isGoldQuality);
            m_lblRMBProp2.text = GetRumingPropStr(m_iCurRumingPackage, isGoldQuality2);

            WingTool.SetGoldRuneColor(m_lblRMBName2, isGoldQuality);
            WingTool.SetGoldRuneColor(m_lblRMBProp2, isGoldQuality2);

            // With isNeedCache false, these effects are not stored in fields; hiding the box finds
            // them again through their parents.
            LoadRumingEffect(m_objRMBEffectParent1.transform, m_CurSelectRuneInfo.rumingQuality, Vector3.zero, false);
            LoadRumingEffect(m_objRMBEffectParent2.transform, m_iCurRumingQuality, Vector3.zero, false);
        }
        else
        {
            for (int i = 0; i < m_objRMBEffectParent1.transform.childCount; i++)
            {
                Transform child = m_objRMBEffectParent1.transform.GetChild(i);
                CacheObjects.DestoryObject(child.gameObject);
            }

            for (int i = 0; i < m_objRMBEffectParent2.transform.childCount; i++)
            {
                Transform child = m_objRMBEffectParent2.transform.GetChild(i);
                CacheObjects.DestoryObject(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Instantiates the quality effect at scale 400 under the given parent and recolours it when it
    /// is created. With isNeedCache true, the instance becomes m_objRumingPropEffect.
    /// </summary>
    private void LoadRumingEffect(Transform transParent, int nRumingQuality, Vector3 pos, bool isNeedCache = false)
    {
        UtilTools.InstantiateUIEffectLayer(transParent, RUMING_PROP_EFFECT, Vector3.one * 400f, pos, (GameObject obj) =>
        {
            ChangeEffectColor(obj, nRumingQuality);
            if (isNeedCache)
            {
                m_objRumingPropEffect = obj;
            }
        }, LayerMask.NameToLayer("UI"), 1);
    }

    /// <summary>
    /// The special property text comes from the last package of the selected slot's gold rune
    /// config. The common text comes from the key UIWingRuming_yulan_ followed by pos - 1. With no
    /// rune selected, the window opens with whatever texts it already had.
    /// </summary>
    private void ShowPropWnd(bool bShow)
    {
        if (bShow)
        {
            if (m_CurSelectRuneInfo != null)
            {
                // pos - 1 is passed here and GetGoldRuneId subtracts one again, so position 3
                // becomes nPos 2 and list index 1.
                string strDefaultGoldRuneID = GetGoldRuneId(m_CurSelectRuneInfo.pos - 1);
                string strSpecialPropPackageId = GetSpecialPropPackageId(strDefaultGoldRuneID);

                m_lblSpecialProp.text = GetRumingPropStr(UtilTools.IntParse(strSpecialPropPackageId, 0), true);
                WingTool.SetGoldRuneColor(m_lblSpecialProp, true);

                m_lblCommonProp.text = TextManager.GetUIString("UIWingRuming_yulan_" + (m_CurSelectRuneInfo.pos - 1));
            }

            m_objPropWnd.SetActive(true);
        }
        else
        {
            m_objPropWnd.SetActive(false);
        }
    }

    /// <summary>
    /// Looks up the rune config at quality 6 and splits its BaptiseBasePackage on ';'. It takes the
    /// last segment, splits that on ',' and returns the first part; for example "a,1;b,2" yields
    /// "b". It returns an empty string when no config is found.
    /// </summary>
    private string GetSpecialPropPackageId(string strRuneConfigID)
    {
        string strRumingBasePackageId = string.Empty;
        RuneConfigInfo rcGoldRuneInfo = WingConfigManager.GetRuneConfigByID(strRuneConfigID, 6);
        if (rcGoldRuneInfo != null)
        {
            string strBaptiseBasePackage = rcGoldRuneInfo.BaptiseBasePackage;

            string[] strBaptiseBasePackages = strBaptiseBasePackage.Split(new char[] { ';' });
            if (strBaptiseBasePackages != null && strBaptiseBasePackages.Length > 0)
            {
                string strGold = strBaptiseBasePackages[strBaptiseBasePackages.Length - 1];
                string[] strGolds = strGold.Split(new char[] { ',' });

                if (strGolds != null && strGolds.Length > 0)
                {
                    strRumingBasePackageId = strGolds[0];
                }
            }
        }

        return strRumingBasePackageId;
    }

    /// <summary>
    /// Fills the cache on first use, then returns the entry at nPos - 1, or an empty string when
    /// that index is past the end of the list.
    /// </summary>
    private string GetGoldRuneId(int nPos)
    {
        if (m_listAllGoldRuneInfo.Count == 0)
        {
            GetAllGoldRuneInfo();
        }

        int nIndex = nPos - 1;

        if (nIndex < m_listAllGoldRuneInfo.Count)
        {
            return m_listAllGoldRuneInfo[nIndex];
        }

        return string.Empty;
    }

    /// <summary>
    /// For each slot, queries the gold rune config with i + 2 and the role's job. Slots with no
    /// config are skipped, so the list can be shorter than the slot count, and entries after a gap
    /// move down one index.
    /// </summary>
    private void GetAllGoldRuneInfo()
    {
        if (m_listAllGoldRuneInfo.Count == 0)
        {
            int iJobType = ObjectManager.mRole.job;

            for (int i = 0; i < WingTool.runeSlotCount; i++)
            {
                RuneConfigInfo rcInfo = WingConfigManager.GetGoldRuneInfo(i + 2, iJobType);
                if (rcInfo != null)
                {
                    m_listAllGoldRuneInfo.Add(rcInfo.strID);
                }
            }
        }
    }
}
