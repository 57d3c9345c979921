/*
 * Drives the mount blood screen: five slot icons on the left, a total power label, and a training
 * sub-panel whose sections are separate tab executors held in tabExecutors under their tab type.
 * OnStart binds the UI children, builds the executors and hides the sub-panel. OnShow subscribes
 * to blood data, money, package, server-message and blood-switch notifications, and each of these
 * ends in RefreshTab, which refreshes a tab only while it is shown. Clicking a slot loads its
 * BloodInfoVo into curBlood, the shared state every tab refresh receives, and opens the sub-panel.
 * Server replies show sprite labels and play particle effects, which are removed by tween, flight
 * or timer callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SysUtils;

public class MountsBloodPanel : IView
{
    /// <summary>
    /// Sprite names passed to DisplayStrenEffect for the floating result label; the server-message
    /// handlers choose one per reply kind.
    /// </summary>
    public const string SPRTNAME_CHANGE_SUCCESS = "genghuanchenggong";
    public const string SPRTNAME_UPGRADE_SUCCESS = "shengjichenggong";
    public const string SPRTNAME_COMBINE_SUCCESS = "rongyuanchenggong";
    public const string SPRTNAME_CONCISE_SUCCESS = "ninglianchenggong";

    /// <summary>
    /// Effect resource names handed to UtilTools.InstantiateUIEffectLayer by
    /// PlayCombineSuccessEffect and PlayStrengthSuccessEffect.
    /// </summary>
    private const string EFFECT_COMBINE_SUCCESS = "ui_zuoqi_shengji_01";
    private const string EFFECT_STRENGTH_SUCCESS = "ui_zuoqi_shengji_02";

    private const string TIMER_EFFECT_COMBINE = "TimerEffectCombine";
    private const string TIMER_EFFECT_STRENGTH = "TimerEffectStrength";

    private GameObject closeBtn;
    private GameObject BtnHelp;
    private GameObject propObj;
    private GameObject strengthObj;
    private GameObject qualityupObj;
    private GameObject bloodTipsObj;
    private BloodPropExecutor propExecutor;
    private BloodStrengthExecutor strengthExecutor;
    private BloodStarUpExecutor starUpExecutor;
    private SoulStoneAttach stoneAttachExecutor;
    private SoulStoneUpgrade stoneUpgradeExecutor;
    private MountBloodTipsPanel bloodTipsExecutor;
    
    /// <summary>
    /// Slot transforms in on-screen order, so a list position is the 1-based slot number minus one;
    /// OnClick relies on this to turn a clicked transform into a slot number.
    /// </summary>
    private List<Transform> bloodSlots = new List<Transform>();
    /// <summary>
    /// Tab executors keyed by their own GetTabType value; RefreshTab, OpenTab and ClickTabbExecutor
    /// look them up here, and a missing key is silently skipped.
    /// </summary>
    private Dictionary<int, IBloodPanelTab> tabExecutors = new Dictionary<int, IBloodPanelTab>();
    /// <summary>
    /// 1-based slot number read by PlayStrengthEffect, which subtracts one before indexing
    /// bloodSlots.
    /// </summary>
    private int curSelectSlot = -1;

    private GameObject artStrenEffectObj;

    private GameObject soulStoneAttach;
    private GameObject soulStoneUpgrade;

    private Transform selectTrans;

    private UITexture bgTex;
    private UITexture m_TexBgTrainPanel;

    private GameObject subPanel;
    private GameObject subPanelCloseBtn;

    private GameObject m_ObjCombineEffectParent;
    private GameObject m_ObjStrengthEffectParent;

    private GameObject m_ObjCombineEffect;
    /// <summary>
    /// Holds the live flying strength effect; while it is non-null PlayItemFlyEffect starts no new
    /// one, and ItemFlyComplete clears it.
    /// </summary>
    private GameObject m_ObjStrengthEffect;

    private GameObject m_ObjLeftArrow;
    private GameObject m_ObjRightArrow;

    private UINumLabel LblPowerValue;

    /// <summary>
    /// Blood currently shown in the sub-panel, set by OnClickSlot or OnBloodSwitched and passed to
    /// every tab's Refresh; it stays null until a slot with data is clicked.
    /// </summary>
    private BloodInfoVo curBlood;

    public MountsBloodPanel() 
        : base("MountsBloodPanel")
    {
        // Popup configuration for the base view; the mask is sized 915 by 533 and the main view is
        // hidden while this panel is open.
        isPop = true;
        bEarlyZ = true;
        isEffect = true;
        Vector3 size = Vector3.zero;
        size.x = 915f;
        size.y = 533f;
        maskSize = size;
        bAdaptUIZ = true;
        isHideMainView = true;
    }

    /// <summary>
    /// Returns true only when a role exists and its level reaches the BloodLimitLevel config value,
    /// which is parsed with 0 passed as the fallback value.
    /// </summary>
    public static bool CanOpenBloodPanel()
    {
        // 必须 角色等级 >= BloodLimitLevel 等级 
        string str = GameConfigManager.GetConfigDataById("BloodLimitLevel");
        int nAddGirdNeedLevel = 0;
        nAddGirdNeedLevel = UtilTools.IntParse(str, 0);

        if (ObjectManager.mRole != null && ObjectManager.mRole.mLevel >= nAddGirdNeedLevel)
            return true;

        return false;
    }

    public override void OnStart()
    {
        base.OnStart();

        // Slots are added in order 1 to 5, so bloodSlots[0] is SlotItem1; OnClick and
        // DisplayBloodSlots depend on this order.
        Transform bloodSlot = GetChild("LeftPart/BloodInfo/SlotItems/SlotItem1").transform;
        bloodSlots.Add(bloodSlot);
        bloodSlot = GetChild("LeftPart/BloodInfo/SlotItems/SlotItem2").transform;
        bloodSlots.Add(bloodSlot);
        bloodSlot = GetChild("LeftPart/BloodInfo/SlotItems/SlotItem3").transform;
        bloodSlots.Add(bloodSlot);
        bloodSlot = GetChild("LeftPart/BloodInfo/SlotItems/SlotItem4").transform;
        bloodSlots.Add(bloodSlot);
        bloodSlot = GetChild("LeftPart/BloodInfo/SlotItems/SlotItem5").transform;
        bloodSlots.Add(bloodSlot);

        closeBtn = GetChild("UIFrame/CloseButton");
        BtnHelp = GetChild("UIFrame/BtnHelp");
        propObj = GetChild("Containers/PropExecutor");
        strengthObj = GetChild("TrainPanel/QualityUpExecutor/Panel/StrengthenExecutor");
        qualityupObj = GetChild("TrainPanel/QualityUpExecutor");
        soulStoneAttach = GetChild("TrainPanel/QualityUpExecutor/Panel/SoulStoneAttach");
        soulStoneUpgrade = GetChild("TrainPanel/QualityUpExecutor/Panel/SoulStoneUpgrade");
        bloodTipsObj = GetChild("TrainPanel/QualityUpExecutor/Panel/MountBloodTipsPanel");

        // Each executor gets its own child object and is registered by tab type; Dictionary.Add
        // throws on a repeated key, so every executor must report a distinct GetTabType.
        propExecutor = new BloodPropExecutor(propObj);
        AddIntoDic(propExecutor);

        strengthExecutor = new BloodStrengthExecutor(strengthObj);
        AddIntoDic(strengthExecutor);

        // The star-up executor alone receives this panel as well as its root object.
        starUpExecutor = new BloodStarUpExecutor(qualityupObj, this);
        AddIntoDic(starUpExecutor);

        stoneAttachExecutor = new SoulStoneAttach(soulStoneAttach);
        AddIntoDic(stoneAttachExecutor);

        stoneUpgradeExecutor = new SoulStoneUpgrade(soulStoneUpgrade);
        AddIntoDic(stoneUpgradeExecutor);

        bloodTipsExecutor = new MountBloodTipsPanel(bloodTipsObj);
        AddIntoDic(bloodTipsExecutor);

        artStrenEffectObj = GetChild("TrainPanel/EffectsPanel/NormalLabel");

        selectTrans = GetChild("LeftPart/BloodInfo/SelectSprite").transform;
        selectTrans.gameObject.SetActive(false);

        m_ObjCombineEffectParent = GetChild("TrainPanel/EffectsPanel/EffectParent1");
        m_ObjStrengthEffectParent = GetChild("TrainPanel/EffectsPanel/EffectParent2");

        LblPowerValue = GetChild<UINumLabel>("LeftPart/Power/LblPowerValue");

        bgTex = GetChild<UITexture>("UIFrame/BgTexture");
        if (bgTex != null)
        {
            UtilTools.SetMainTexture(bgTex, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/bj"));
        }

        subPanel = GetChild("TrainPanel");
        subPanelCloseBtn = GetChild("TrainPanel/UIFrame/CloseButton");
        m_TexBgTrainPanel = GetChild<UITexture>("TrainPanel/UIFrame/BgTexture");
        if (m_TexBgTrainPanel != null)
        {
            UtilTools.SetMainTexture(m_TexBgTrainPanel, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "xuemai_beijing"));
        }

        m_ObjLeftArrow = GetChild("TrainPanel/UIFrame/LeftArrow");
        m_ObjRightArrow = GetChild("TrainPanel/UIFrame/RightArrow");
        // The training sub-panel starts hidden and is opened only by OnClickSlot.
        CloseSubPanel();
    }

    public override void OnShow()
    {
        base.OnShow();

        // Subscriptions made here are undone in two places: the blood data delegates in OnHide,
        // and the money, package, custom-message and event callbacks in OnDestroy.
        BloodDataManager bloodDataManager = Instance.Get<BloodDataManager>();

        if (bloodDataManager != null)
        {
            if (bloodDataManager.onRecordAddDelegate != null)
            {
                // Each handler is attached only if the delegate already exists, and detached
                // again in OnHide.
                bloodDataManager.onRecordAddDelegate.AppendCalls(on_record_add);
            }

            if (bloodDataManager.onRecordRemoveDelegate != null)
            {
                bloodDataManager.onRecordRemoveDelegate.AppendCalls(on_record_remove);
            }

            if (bloodDataManager.onRecordChangeDelegate != null)
            {
                bloodDataManager.onRecordChangeDelegate.AppendCalls(on_record_object_property_change);
            }

            if (bloodDataManager.onViewAddDelegate != null)
            {
                bloodDataManager.onViewAddDelegate.AppendCalls(on_view_add);
            }

            if (bloodDataManager.onViewChangeDelegate != null)
            {
                bloodDataManager.onViewChangeDelegate.AppendCalls(on_view_object_property_change);
            }

            if (bloodDataManager.onViewRemoveDelegate != null)
            {
                bloodDataManager.onViewRemoveDelegate.AppendCalls(on_view_remove);
            }
        }

        Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
        // Server custom messages 620 and 616 are routed to the blood and soul stone result
        // handlers below.
        CustomSystem.RegistCustomCallback(620, OnBloodMessageCallback);
        CustomSystem.RegistCustomCallback(616, OnSoulStoneMessageCallback);
        CEventSystem.GetInstance().AddEvent(CEventType.BLOOD_SWITCHED, OnBloodSwitched);

        // Slots are drawn before the Prop tab refresh, which also updates the total power label.
        DisplayBloodSlots();
        RefreshTab((int)BloodTabType.Prop);
	}

    void DisplayPowerValue()
    {
        if (null != LblPowerValue)
        {
            int nPowerValue = 0;
            // The summed blood power is truncated to int before display; for example 1234.9 shows
            // as 1234.
            nPowerValue = (int)BloodConfigManager.GetAllBloodPowerValue();
            LblPowerValue.WriteConstomNumText(nPowerValue.ToString(), "zdl", string.Empty);
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Close, help and sub-panel close are matched first; a slot click becomes a 1-based slot
        // number, so the transform at index 2 opens slot 3.
        if (sender.Equals(closeBtn))
            GUIManager.DestroyView<MountsBloodPanel>();
        else if (sender.Equals(BtnHelp))
            GUIManager.ShowView<HelpPanel>("BloodHelp");
        else if (sender.Equals(subPanelCloseBtn))
        {
            CloseSubPanel();
        }
        else if (bloodSlots.Contains(sender.transform))
        {
            int index = bloodSlots.IndexOf(sender.transform);
            if (index != -1)
                OnClickSlot(index + 1);
        }
        else
        {
            // Any other sender is offered to these four tabs, and each acts only if it is shown.
            ClickTabbExecutor((int)BloodTabType.BloodProp, sender, param);
            ClickTabbExecutor((int)BloodTabType.SkillAttrPanel, sender, param);
            ClickTabbExecutor((int)BloodTabType.SoulStoneAttach, sender, param);
            ClickTabbExecutor((int)BloodTabType.SoulStoneUpgrade, sender, param);
        }

        // The Prop tab sees every click, including those already handled above, provided it is
        // shown.
        ClickTabbExecutor((int)BloodTabType.Prop, sender, param);
    }

    /// <summary>
    /// Forwards a click only to a registered tab whose IsShow is true; hidden or unknown tabs
    /// ignore it.
    /// </summary>
    public void ClickTabbExecutor(int tabKey, GameObject sender, object param)
    {
        if (tabExecutors.ContainsKey(tabKey) && tabExecutors[tabKey].IsShow)
            tabExecutors[tabKey].OnClick(sender, param);
    }

    /// <summary>
    /// Detaches only the blood data handlers added in OnShow; the other callbacks remain until
    /// OnDestroy.
    /// </summary>
    public override void OnHide()
    {
        BloodDataManager bloodDataManager = Instance.Get<BloodDataManager>();
        if (bloodDataManager != null)
        {
            if (bloodDataManager.onRecordAddDelegate != null)
                bloodDataManager.onRecordAddDelegate.RemoveCalls(on_record_add);
            if (bloodDataManager.onRecordRemoveDelegate != null)
                bloodDataManager.onRecordRemoveDelegate.RemoveCalls(on_record_remove);
            if (bloodDataManager.onRecordChangeDelegate != null)
                bloodDataManager.onRecordChangeDelegate.RemoveCalls(on_record_object_property_change);
            if (bloodDataManager.onViewAddDelegate != null)
                bloodDataManager.onViewAddDelegate.RemoveCalls(on_view_add);
            if (bloodDataManager.onViewChangeDelegate != null)
                bloodDataManager.onViewChangeDelegate.RemoveCalls(on_view_object_property_change);
            if (bloodDataManager.onViewRemoveDelegate != null)
                bloodDataManager.onViewRemoveDelegate.RemoveCalls(on_view_remove);
        }
    }

    public override void OnDestroy()
    {
        // Undoes the registrations made in OnShow, then disposes every executor and destroys any
        // live effect objects.
        Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
        CustomSystem.UnRegistCustomCallback(620, OnBloodMessageCallback);
        CustomSystem.UnRegistCustomCallback(616, OnSoulStoneMessageCallback);
        CEventSystem.GetInstance().RemoveEvent(CEventType.BLOOD_SWITCHED, OnBloodSwitched);

        for (int i = 0; i < bloodSlots.Count; i++)
            bloodSlots[i] = null;
        closeBtn = null;
        propObj = null;
        strengthObj = null;
        qualityupObj = null;
        // Dispose is called on every executor before the dictionary is cleared, so no tab outlives
        // the panel.
        foreach (var item in tabExecutors)
        {
            item.Value.Dispose();
        }
        tabExecutors.Clear();
        bgTex = null;
        m_TexBgTrainPanel = null;
        LblPowerValue = null;
        BtnHelp = null;
        m_ObjLeftArrow = null;
        m_ObjRightArrow = null;
        m_ObjStrengthEffectParent = null;
        m_ObjCombineEffectParent = null;

        if (m_ObjCombineEffect != null)
        {
            UnityEngine.Object.Destroy(m_ObjCombineEffect);
            m_ObjCombineEffect = null;
        }

        if (m_ObjStrengthEffect != null)
        {
            UnityEngine.Object.Destroy(m_ObjStrengthEffect);
            m_ObjStrengthEffect = null;
        }

        TimerManager.DestroyTimer(TIMER_EFFECT_COMBINE);
    }

    /// <summary>
    /// The key comes from the executor itself, so tabs are found by BloodTabType rather than by
    /// insertion order.
    /// </summary>
    void AddIntoDic(IBloodPanelTab tabObj)
    {
        tabExecutors.Add((int)tabObj.GetTabType, tabObj);
    }

    void DisplayBloodSlots()
    {
        int count = bloodSlots.Count;
        // For slot list position i the config and data use index i + 1; a slot whose config is
        // null keeps its prefab look.
        for (int i = 0; i < count; i++)
        {
            BloodMainConfig bloodConfig = BloodConfigManager.GetMainConfigByIndex(i + 1);
            BloodInfoVo vo = Instance.Get<BloodDataManager>().GetBloodVoByIntex(i + 1);

            if (bloodConfig != null)
            {
                UISprite icon = bloodSlots[i].GetComponent<UISprite>();
                icon.spriteName = bloodConfig.bloodIcon;

                UISprite qualitySprite = bloodSlots[i].Find("Quality").GetComponent<UISprite>();
                int quality = 0;
                // A slot without a BloodInfoVo shows quality 0 for both its frame sprite and its
                // name color.
                if (vo != null)
                    quality = vo.bloodQuality;

                qualitySprite.spriteName = BloodTool.GetQualitySprite(quality);

                UILabel txtName = bloodSlots[i].Find("BloodName").GetComponent<UILabel>();
                txtName.text = LabelTool.Quality(TextManager.GetUIString(bloodConfig.bloodName), quality);
            }
        }
    }

    /// <summary>
    /// The Prop case also updates the power label, and the SkillAttrPanel case updates the arrows
    /// when a blood is selected; the tab itself refreshes only if registered and shown.
    /// </summary>
    public void RefreshTab(int detailTab)
    { 
        if (detailTab == (int)BloodTabType.Prop)
        {
            DisplayPowerValue();
        }

        if (detailTab == (int)BloodTabType.SkillAttrPanel && curBlood != null)
        {
            SetArrow(curBlood.bloodIndex);
        }

        if (tabExecutors.ContainsKey(detailTab) && tabExecutors[detailTab].IsShow)
            tabExecutors[detailTab].Refresh(curBlood);
    }

    /// <summary>
    /// Unlike RefreshTab, this refreshes a registered tab even while it is hidden, and does not
    /// touch the power label or arrows.
    /// </summary>
    public void OpenTab(int detailTab)
    {
        if (tabExecutors.ContainsKey(detailTab))
            tabExecutors[detailTab].Refresh(curBlood);
    }

    void OnClickSlot(int slotIndex)
    {
        // The sub-panel opens only when data exists for the slot; otherwise curBlood becomes null
        // and nothing else changes.
        curBlood = Instance.Get<BloodDataManager>().GetBloodVoByIntex(slotIndex);
        if (curBlood != null)
        {
            // The sub-panel is activated before the tabs refresh, since RefreshTab skips any tab
            // that is not shown.
            OpenSubPanel();
            RefreshTab((int)BloodTabType.Prop);
            RefreshTab((int)BloodTabType.BloodProp);
            RefreshTab((int)BloodTabType.SkillAttrPanel);
            RefreshTab((int)BloodTabType.MountBloodTipsTab);
        }
    }

    void OpenSubPanel()
    {
        subPanel.SetActive(true);
    }

    void CloseSubPanel()
    {
        subPanel.SetActive(false);
    }

    void OnCallMountBloodTipsPanel(IView view, params object[] args)
    {

    }

    #region MoneyData——金钱已更改

    /// <summary>
    /// Any money change re-runs the BloodProp refresh, which presumably shows costs; row and mode
    /// are ignored.
    /// </summary>
    void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
    {
        if (this == null)
            return;
        RefreshMoneyCost();
    }

    void RefreshMoneyCost()
    {
        RefreshTab((int)BloodTabType.BloodProp);
    }

    #endregion

    #region PackageData——背包数据已更改

    /// <summary>
    /// Add, remove and change updates are treated the same; any other UpdataType value is ignored.
    /// </summary>
    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        switch (updataType)
        {
            case UpdataType.ADD:
            case UpdataType.REMOVE:
            case UpdataType.CHANAGE:
                OnPackChange();
                break;
        }

    }

    /// <summary>
    /// Item changes can affect both the BloodProp tab and the soul stone tabs, so both are
    /// refreshed.
    /// </summary>
    void OnPackChange()
    {
        RefreshTab((int)BloodTabType.BloodProp);

        UpdateSoulStoneInfo();    
    }
    #endregion

    #region RecordData

    /// <summary>
    /// Record add, remove and property change all refresh the same two tabs, and the arguments are
    /// ignored.
    /// </summary>
    public void on_record_add(params object[] args)
    {
        RefreshTab((int)BloodTabType.BloodProp);
        RefreshTab((int)BloodTabType.SkillAttrPanel);
    }

    public void on_record_remove(params object[] args)
    {
        RefreshTab((int)BloodTabType.BloodProp);
        RefreshTab((int)BloodTabType.SkillAttrPanel);
    }

    public void on_record_object_property_change(params object[] args)
    {
        RefreshTab((int)BloodTabType.BloodProp);
        RefreshTab((int)BloodTabType.SkillAttrPanel);
    }

    /// <summary>
    /// View add, remove and property change all route to UpdateSoulStoneInfo, and the arguments are
    /// ignored.
    /// </summary>
    public void on_view_add(params object[] args)
    {
        UpdateSoulStoneInfo();       
    }

    public void on_view_remove(params object[] args)
    {
        UpdateSoulStoneInfo();  
    }

    public void on_view_object_property_change(params object[] args)
    {
        UpdateSoulStoneInfo();  
    }

    /// <summary>
    /// Refreshes every tab that shows soul stone data; Prop is included, so the total power label
    /// is also redrawn.
    /// </summary>
    void UpdateSoulStoneInfo()
    {
        RefreshTab((int)BloodTabType.SoulStoneAttach);
        RefreshTab((int)BloodTabType.SoulStoneUpgrade);
        RefreshTab((int)BloodTabType.SkillAttrPanel);
        RefreshTab((int)BloodTabType.Prop);
        RefreshTab((int)BloodTabType.MountBloodTipsTab);
    }
    #endregion

    #region 强化
    void OnBloodMessageCallback(VarList args)
    {
        // The reply carries the action type at position 2 and, for the handled types, an error
        // code at position 3 where 0 means success; other action types fall through with no
        // effect.
        int nDetail = args.GetInt(2);
        // nDetail 1.合成 2.浓练 3.升阶
        if (nDetail == 2)
        {
            // 浓练
            int errorCode = args.GetInt(3);
            if (errorCode == 0)
            {
                DisplayStrenEffect(SPRTNAME_CONCISE_SUCCESS);
                PlayStrengthSuccessEffect();

                // On success the label and flying effect are shown before the tips tab refreshes;
                // PlayStrengthSuccessEffect does nothing while curBlood is null.
                RefreshTab((int)BloodTabType.MountBloodTipsTab);
            }
            else
            {
                // 浓练失败
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIBlood0086"));
            }
        }
        else if (nDetail == 1)
        {
            // 合成
            int errorCode = args.GetInt(3);
            // A failed combine shows no message; only success is handled.
            if (errorCode == 0)
            {
                RefreshTab((int)BloodTabType.MountBloodTipsTab);

                // 合成成功
                DisplayStrenEffect(SPRTNAME_COMBINE_SUCCESS);

                PlayCombineSuccessEffect();
            }
        }
    }

    void OnQualityBloodTipsPanel(IView view, params object[] args)
    {

    }

    /// <summary>
    /// Clones the hidden template label, sets its sprite, places the clone at the template's parent
    /// and local position, and lets the TweenAlpha finish callback destroy it.
    /// </summary>
    void DisplayStrenEffect(string strSprtName)
    {
        GameObject go = (GameObject)GameObject.Instantiate(artStrenEffectObj);
        Transform trans_label = go.transform.FindChild("StrengthenLabel");
        if (trans_label != null)
        {
            UISprite l = trans_label.GetComponent<UISprite>();
            if (l != null)
            {
                l.spriteName = strSprtName;
                // MakePixelPerfect resizes the sprite to its source size, since the success
                // sprites may differ in size.
                l.MakePixelPerfect();
            }
        }

        // Parenting to the template's parent keeps the clone in the same UI panel and depth as the
        // template.
        go.transform.parent = artStrenEffectObj.transform.parent;
        go.transform.localPosition = artStrenEffectObj.transform.localPosition;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);

        Transform trans = go.transform.FindChild("StrengthenLabel");
        if (trans != null)
        {
            TweenAlpha tw = trans.GetComponent<TweenAlpha>();
            if (tw != null)
            {
                // The clone copies the template's tween state, so it is reset to the start before
                // playing.
                tw.ResetToBeginning();
                tw.PlayForward();
                tw.SetOnFinished(delegate ()
                {
                    if (go != null)
                    {
                        GameObject.Destroy(go);
                    }
                });
            }
        }
        
    }

    /// <summary>
    /// Expects the GameObject to destroy as the second argument.
    /// </summary>
    void OnTimerDestory(params object[] args)
    {
        GameObject obj = (GameObject)args[1];
        if (obj != null)
        {
            CacheObjects.DestoryObject(obj);
        }
    }

    void PlayStrengthEffect()
    {
        if (curSelectSlot - 1 < bloodSlots.Count)
        {
            // Loads the effect asynchronously, parents it under the selected slot (1-based
            // curSelectSlot, hence minus one), and adds or refreshes an AdaptiveRenderQueue so it
            // sorts with the UI.
            ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIEffectPath, "pet_down_1"), delegate (VarStore args)
            {
                UnityEngine.Object obj = args[0] as UnityEngine.Object;
                GameObject effect = (GameObject)CacheObjects.Instantiate(obj);
                effect.transform.parent = bloodSlots[curSelectSlot - 1];
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localScale = Vector3.one * 100f;
                AdaptiveRenderQueue renderQueue = effect.GetComponent<AdaptiveRenderQueue>();
                if (renderQueue == null)
                    renderQueue = effect.AddComponent<AdaptiveRenderQueue>();
                else
                    renderQueue.RefreshRenderer();

                // The asset handle is released once the instance has been created from it.
                ResourceManager.UnloadAsset(args);
            }, null);
        }
    }
    #endregion

    #region 灵魂石合成
    void OnSoulStoneMessageCallback(VarList args)
    {
        // Reply types 1 and 4 show the change-success label and type 3 the upgrade-success label;
        // other values show nothing.
        int nDetail = args.GetInt(2);
        if (nDetail == 1)
        {
            DisplayStrenEffect(SPRTNAME_CHANGE_SUCCESS);
        }
        else if (nDetail == 4)
        {
            DisplayStrenEffect(SPRTNAME_CHANGE_SUCCESS);
        }
        else if (nDetail == 3)
        {
            DisplayStrenEffect(SPRTNAME_UPGRADE_SUCCESS);
        }
    }
    #endregion

    /// <summary>
    /// Flies the strength effect from a fixed start point to a spot on a 743-wide bar; with
    /// bloodLevel 5 and MaxStrengthLevel 10 the target x is -448 + 743 * 5 / 10 = -76.5.
    /// </summary>
    void PlayStrengthSuccessEffect()
    {
        if (m_ObjStrengthEffectParent == null || curBlood == null)
            return;

        Vector3 vecCurPos = new Vector3();
        vecCurPos.x = -121;
        vecCurPos.y = 100;
        vecCurPos.z = 0;

        int _MAX_WIDTH = 743;

        Vector3 vecTarget = new Vector3();
        vecTarget.x = -448;
        vecTarget.y = -236;
        vecTarget.z = 0;
        // The width is cast to float first, so the division is floating point rather than integer.
        vecTarget.x += (float)_MAX_WIDTH * curBlood.bloodLevel / BloodConfigManager.MaxStrengthLevel;

        PlayItemFlyEffect(m_ObjStrengthEffectParent.transform, vecCurPos, vecTarget, EFFECT_STRENGTH_SUCCESS);
    }

    void PlayCombineSuccessEffect()
    {
        if (m_ObjCombineEffectParent == null || curBlood == null)
            return;

        UtilTools.InstantiateUIEffectLayer(m_ObjCombineEffectParent.transform, EFFECT_COMBINE_SUCCESS, Vector3.one * 600.0f, Vector3.zero, CreateCombineEffectOk, LayerMask.NameToLayer("UI"), 1);
    }

    /// <summary>
    /// Keys the timer by the effect's ToString text and destroys the effect through CacheObjects
    /// after 1.5 seconds.
    /// </summary>
    void CreateCombineEffectOk(GameObject objEffect)
    {
        if (objEffect == null)
        {
            return;
        }

        string strTimerKey = objEffect.ToString();
        TimerManager.AddDelayTimer(strTimerKey, 1.5f, new TimerManager.TimerManagerHandlerArgs(OnTimerDestroyCombine), new object[] { objEffect });
    }

    void OnTimerDestroyCombine(params object []args)
    {
        GameObject obj = (GameObject)args[0];
        if(obj != null)
        {
            CacheObjects.DestoryObject(obj);
            obj = null;
        }
    }

    // 物品转到目标
    public void PlayItemFlyEffect(Transform parent, Vector3 vecCurPos, Vector3 vecTarget, string strEffectName)
    {
        // Only one flying effect may exist at a time; m_ObjStrengthEffect is set in the load
        // callback and cleared by ItemFlyComplete.
        if (parent != null)
        {
            if (m_ObjStrengthEffect != null)
                return;

            UtilTools.InstantiateUIEffectLayer(parent, strEffectName, Vector3.one * 600.0f, parent.localPosition, delegate (GameObject gameobj)
            {
                ItemFlyToTarget(gameobj, vecCurPos, vecTarget);
                m_ObjStrengthEffect = gameobj;
            }, LayerMask.NameToLayer("UI"), 1);
        }
    }

    /// <summary>
    /// Builds a three-point path whose middle is the average of the ends; from (-121, 100) to
    /// (-76.5, -236) gives a mid point of (-98.75, -68). The flight lasts 4 seconds, and the effect
    /// is passed through to ItemFlyComplete.
    /// </summary>
    private void ItemFlyToTarget(GameObject gameobj, Vector3 from, Vector3 to)
    {
        if (gameobj != null)
        {
            Vector3[] arrPos = new Vector3[3];
            arrPos[0] = from;
            arrPos[2] = to;

            Vector3 mid = from + to;
            mid = mid * 0.5f;
            
            iTweenSnail itween = gameobj.AddComponent(typeof(iTweenSnail)) as iTweenSnail;
            if (itween != null)
            {
                itween.StartPlay(from, mid, to, 4.0f, true, ItemFlyComplete, new object[] { gameobj });
            }
        }
    }

    /// <summary>
    /// Accepts only the single-element array built in ItemFlyToTarget, destroys the effect and
    /// clears m_ObjStrengthEffect so the next fly effect may start.
    /// </summary>
    void ItemFlyComplete(object[] args)
    {
        if(args != null && args.Length == 1)
        {
            GameObject obj = (GameObject)args[0];
            if(obj != null)
            {
                UnityEngine.Object.DestroyObject(obj);
                obj = null;
                m_ObjStrengthEffect = null;
            }
        }
    }

    /// <summary>
    /// The event's first argument is the blood index; the tabs refresh only when the switch yields
    /// a different, non-null BloodInfoVo from curBlood.
    /// </summary>
    void OnBloodSwitched(params object[] args)
    {
        int index = (int)args[0];
        
        BloodInfoVo vo = Instance.Get<BloodDataManager>().GetBloodVoByIntex(index);
        if (vo != null && vo != curBlood)
        {
            curBlood = vo;
            RefreshTab((int)BloodTabType.BloodProp);
            RefreshTab((int)BloodTabType.SkillAttrPanel);
            RefreshTab((int)BloodTabType.MountBloodTipsTab);
        }
    }

    /// <summary>
    /// Hides the left arrow at index 1 or below and the right arrow at the maximum index; with a
    /// maximum of 5, index 3 shows both.
    /// </summary>
    void SetArrow(int nbloodIndex)
    {
        int nMaxCount = BloodConfigManager.GetMaxBloodIndex();
        if (m_ObjLeftArrow == null || m_ObjRightArrow == null)
            return;

        if (nbloodIndex <= 1)
        {
            m_ObjLeftArrow.SetActive(false);
            m_ObjRightArrow.SetActive(true);
        }
        else if (nbloodIndex >= nMaxCount)
        {
            m_ObjLeftArrow.SetActive(true);
            m_ObjRightArrow.SetActive(false);
        }
        else
        {
            m_ObjLeftArrow.SetActive(true);
            m_ObjRightArrow.SetActive(true);
        }
    }
}
