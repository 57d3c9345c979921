/*
 * Drives the equipment smelting screen: up to six owned equipment items are picked into slots,
 * sent to the server as a list of unique ids, and the reply plays a gather animation, a flash
 * effect and result messages before the slots are refilled. Picks come from three paths: a default
 * rule run on show and after each manual round, an auto mode that keeps sending rounds until a
 * result beats worn gear or the user pauses, and an external list set through SetEquipInfo.
 * b_inFuseProcess spans from a success reply to the end of EquipNameEffect and blocks confirm,
 * slot clicks and new auto rounds, while b_atuoFuse marks auto mode. Timers named after the class
 * chain the animation steps and are destroyed on hide, close and scene change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvaLor.Interface;
using SysUtils;
using UnityEngine;

public partial class EquipmenetMain : IView, IDataView
{
    /// <summary>
    /// Id this screen registers with ViewSystem in OnShow; on_view_add reacts to this id and
    /// ignores others.
    /// </summary>
    private const int mViewID = 1;
    /// <summary>
    /// Results of the last success reply, stored as EquipInfo; kept until EquipNameEffect ends so
    /// the auto path can check them in HasFusedBetterEquip.
    /// </summary>
    private List<object> m_equitResult = new List<object>();

    [CustomServerMessage(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_SMELT)]
    public enum SubEquipMessageId
    {
        /// <summary>
        /// Sub id sent as the second argument of the smelt custom message in FuseRequest.
        /// </summary>
        CS_EQUIP_SMELT_EXE = 1,
    }
    /// <summary>
    /// One result entry read from the success reply: item id, quality and unique id, in the order
    /// each triple arrives.
    /// </summary>
    public class EquipInfo
    {
        public string EquipId;
        public string EquipUid;
        public int EquipQuality;
    }
    /// <summary>
    /// Slot count; it sizes the slot and origin-position arrays and caps every selection rule.
    /// </summary>
    private  const int i_fuseMaxCount = 6;
    private UITexture backBg;
    private UIButton m_CloseButton;
    private UIButton m_BtnSure;
    private UIButton m_BtnShop;
    private UIButton m_HelpTip;
    private UIButton m_BtnAutoChoose;
    public UITexture[] m_btnChooseEquip;
    /// <summary>
    /// Slot positions captured in OnStart and restored by PlayRest after the gather tween has moved
    /// the slots to local zero.
    /// </summary>
    private Vector3[] array_orignEquipPos;
 
    /// <summary>
    /// Slot GameObjects, used by OnClick to tell a slot click from the other buttons.
    /// </summary>
    private List<GameObject> m_btnChooseEquipList;
    private float f_gatherTime = 0.4f;
    /// <summary>
    /// Gather tween length: 0.3 s for the China and Taiwan language versions, 0.4 s otherwise; it
    /// is recomputed on every read.
    /// </summary>
    private float F_gatherTime
    {
        get
        {
            if ((Language.LanguageVersion == Language.LanguageType.China) || (Language.LanguageVersion == Language.LanguageType.Taiwan))
                f_gatherTime = 0.3f;
            else
                f_gatherTime = 0.4f;
            return f_gatherTime;
        }
    }

    private UILabel m_vaule;
    /// <summary>
    /// Smelt value from the last success reply; reset to zero on every reply, so no gain message
    /// appears after a failed one.
    /// </summary>
    private int m_smiltVaule = 0;

    private GameObject m_fushChoosePanel;
    private FuseConfiger m_FuseConfiger;
    /// <summary>
    /// Current selection shown in the slots; created lazily by CleanFuseTarget and replaced
    /// wholesale by ChooseEquipForAutoFuse.
    /// </summary>
    private List<PackItemInfo> list_equipForFuse;
    private UISprite m_Effect;
    public IGameSceneObj mPlayer;
    /// <summary>
    /// Action of the auto button, rebound by SetAutoBtnAction so the same button starts, pauses or
    /// restarts auto mode.
    /// </summary>
    private Action autoBtnEvent;
    private bool b_atuoFuse;
    private bool b_inFuseProcess;
    private RoleEquipmentInfo g_RoleEquipmentInfo;
    private GameObject m_panHighLevel;
    private UILabel m_lblHighlevel;
    /// <summary>
    /// Int values match PackItemInfo.quality; HighLevel is not a quality but the filter flag that
    /// lets auto mode take items above the player's level.
    /// </summary>
    private enum QUALITYTYPE
    {
        ORANGE = 4,
        PURPLE = 3,
        BLUE = 2,
        GREEN = 1,
        HighLevel = 5,
    }
    /// <summary>
    /// Sets view flags for the base view and a mask size of 1020 by 550, carried in the x and y of
    /// a Vector3.
    /// </summary>
    public EquipmenetMain()
        : base("EquipmenetMain")
    {
        bBlur = true;
        isPop = true;
        isHideMainView = true;
        isSound = true;
        bEarlyZ = true;

        Vector3 vecolor = Vector3.zero;
        vecolor.x = 1020;
        vecolor.y = 550;
        maskSize = vecolor;
    }


    public override void OnCreate(object arge)
    {
        // Requests the background texture; OnTextureLoaded applies it once it has loaded.
        SetTexture(UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "pic_rongliandiban"));
    }

    public override void OnTextureLoaded(VarStore store)
    {
        // The loaded material arrives at index 1; the store is collected either way, even if the
        // background has not been found yet.
        Material _material = store[1] as Material;
        if (_material != null && backBg != null)
        {
            backBg.material = _material;
        }
        store.Collect();
    }

    public override void OnStart()
    {
        backBg = GetChild<UITexture>("BG/back");
        m_CloseButton = GetChild<UIButton>("CloseButton");
        m_BtnSure = GetChild<UIButton>("SureCreate1");
        m_BtnShop = GetChild<UIButton>("SureCreate2");
        m_HelpTip = GetChild<UIButton>("TipBtn");
        m_BtnAutoChoose = GetChild<UIButton>("SureCreate3");
        m_vaule = GetChild<UILabel>("SoulVaule/vaule");
        // Slot paths btn0 to btn5 must exist, since the loops below dereference each entry.
        m_btnChooseEquip = new UITexture[i_fuseMaxCount];
        m_btnChooseEquip[0] = GetChild<UITexture>("BtnList/btn0");
        m_btnChooseEquip[1] = GetChild<UITexture>("BtnList/btn1");
        m_btnChooseEquip[2] = GetChild<UITexture>("BtnList/btn2");
        m_btnChooseEquip[3] = GetChild<UITexture>("BtnList/btn3");
        m_btnChooseEquip[4] = GetChild<UITexture>("BtnList/btn4");
        m_btnChooseEquip[5] = GetChild<UITexture>("BtnList/btn5");

        m_btnChooseEquipList = new List<GameObject>();
        for (int i = 0; i < m_btnChooseEquip.Length; i++)
        {
            m_btnChooseEquipList.Add(m_btnChooseEquip[i].gameObject);
        }
        g_RoleEquipmentInfo = Instance.Get<RoleEquipmentInfo>();


        m_fushChoosePanel = GetChild("AutoParmConfigPanel");
        m_FuseConfiger = new FuseConfiger(m_fushChoosePanel.transform);

        // Positions are taken here, before any tween runs, so PlayRest can return the slots to
        // their layout.
        array_orignEquipPos = new Vector3[i_fuseMaxCount];
        for (int i = 0; i < array_orignEquipPos.Length; ++i)
        {
            array_orignEquipPos[i] = m_btnChooseEquip[i].transform.localPosition;
        }

        m_Effect = GetChild<UISprite>("SureEffect");
        m_Effect.gameObject.SetActive(false);

        m_panHighLevel = GetChild("AutoParmConfigPanel/Container/HighLevelToggle");
        m_lblHighlevel = GetChild<UILabel>("AutoParmConfigPanel/Container/Titlelabel");

        // Overseas builds show the high-level toggle and its title only when the Config switch is
        // on; other builds always show them.
        if (Language.IS_Voerseas) // 海外 融炼优化开关
        {
            if (Config.functionBtn_SmeltEquip)
            {
                m_panHighLevel.SetActive(true);
                m_lblHighlevel.gameObject.SetActive(true);
            }
            else
            {
                m_panHighLevel.SetActive(false);
                m_lblHighlevel.gameObject.SetActive(false);
            }
        }
        else
        {
            m_panHighLevel.SetActive(true);
            m_lblHighlevel.gameObject.SetActive(true);
        }
    }
    public override void OnShow()
    {
        // Refreshes the value label, arms the auto button in start mode and picks a default
        // selection before drawing the slots; the callbacks registered after this are removed
        // again in OnHide.
        base.OnShow();
        SetSmeltVaule();
        SetAutoBtnAction(0);
		ChooseEquipForDefaultRule();
		DisplayItemsForFuse(true);

        CustomSystem.RegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_EQUIP_SMELT, OnSucceed);
        Instance.Get<MoneyData>().RegistCallback(OnUpdateMSmelt);

        GameSceneManager.mSceneChanged.AppendCalls(OnSceneChanged);
        ViewSystem.RegistViewCallback(EquipmenetMain.mViewID, this);
	}
    /// <summary>
    /// Refreshes the smelt value label when a money record is added or updated.
    /// </summary>
    void OnUpdateMSmelt(RecordMode mode, Record<MoneyData.MoneyDataUnit> rec, MoneyData.MoneyDataUnit item, int row)
    {
        if (null == this)
            return;
        if (mode == RecordMode.ADD || mode == RecordMode.UPDATE)
        {
            if (item.m_flag == 2)//灵魂融合
            {
                m_vaule.text = Instance.Get<MoneyData>().MSmelt.ToString();
            }
        }
    }
    /// <summary>
    /// A scene change stops both animation timers, empties the slots and hides the screen, so no
    /// pending animation step fires after it.
    /// </summary>
    private void OnSceneChanged(params object[] args)
    {
		TimerManager.DestroyTimer("EquipmenetMain");
		TimerManager.DestroyTimer("EquipmenetMain1");
        CleanFuseTarget();
		DisplayItemsForFuse(true);
		Hiding();
	}

	/// <summary>
	/// Handles the server reply to a smelt request. From index 2 the layout is: status, then smelt
	/// value, then one triple per result of item id (string), quality (int) and unique id (string).
	/// Example: with 10 args, status sits at 2 and the value at 3, and the triples at 4–6 and 7–9
	/// give two results.
	/// </summary>
	private void OnSucceed(VarList args)
	{
        // Cleared before the status check, so a failed reply also drops the earlier results and
        // value.
        m_equitResult.Clear();
		m_smiltVaule = 0;
		int index = 2;
		int status = args.GetInt(index++);
        if (status != 1)
        {
            return;
        }
        // Marks the round busy before the animation starts; OnFuseProcessFinishHandle clears the
        // flag again.
        OnFuseProcessHandle();
        m_smiltVaule = args.GetInt(index++);
        int argsCount = args.GetCount();
		if (argsCount - index > 0)
		{
			// i steps by three in step with index, so each pass reads exactly one triple.
			for (int i = index; i < argsCount; i += 3)
			{
                EquipInfo _info = new EquipInfo();
                _info.EquipId = args.GetString(index++);
                _info.EquipQuality = args.GetInt(index++);
                _info.EquipUid = args.GetString(index++);
                m_equitResult.Add(_info);
            }
		}

        // Strips the plus sprite from empty slots so it does not show while the slots gather.
        for (int i = 0; i < i_fuseMaxCount; i ++)
        {
            UISprite itemPlus = m_btnChooseEquip[i].transform.FindChild("item3").GetComponent<UISprite>();
            if (itemPlus.spriteName == "+ 1")
                itemPlus.spriteName = string.Empty;
        }
        PlayFocusEffect();//融炼装备成功后会聚过程展示
    }

    /// <summary>
    /// Tweens all six slots to local zero over F_gatherTime, then schedules PlayFuseEffect after
    /// F_gatherTime / 2.8, about 0.14 s at 0.4 or 0.11 s at 0.3, so the flash begins before the
    /// gather completes.
    /// </summary>
    private void PlayFocusEffect()
    {
        for (int i = 0; i < i_fuseMaxCount; i++)
        {
            CTweenPosition ctPosition = TweenerManager.Instance.BeginPosition(m_btnChooseEquip[i].gameObject, F_gatherTime, Vector3.zero, string.Empty);
            ctPosition.PlayForward();
        }
        // The sound plays only if the flash is not already showing.
        if (m_Effect != null && !m_Effect.gameObject.activeSelf)
        {
            SoundControl.PlayUIAudio(22);
        }
        TimerManager.AddDelayTimer("EquipmenetMain", F_gatherTime / 2.8f, PlayFuseEffect);//看会聚特效周期
    }
    /// <summary>
    /// Puts the slots back at their recorded positions, then empties the selection and redraws with
    /// plus markers; the length check keeps indexing inside the origin array.
    /// </summary>
    private void PlayRest()
    {
        if (m_btnChooseEquip != null && m_btnChooseEquip.Length > 0)
        {
            if (array_orignEquipPos != null && array_orignEquipPos.Length >= m_btnChooseEquip.Length)
            {
                for (int i = 0; i < m_btnChooseEquip.Length; i++)
                {
                    m_btnChooseEquip[i].transform.localPosition = array_orignEquipPos[i];
                }
            }
        }
        CleanFuseTarget();
        DisplayItemsForFuse(true);
    }
    /// <summary>
    /// Second animation step: empties the slots without plus markers, replays the flash sprite
    /// animation and schedules EquipNameEffect half a second later under the second timer name.
    /// </summary>
    public void PlayFuseEffect()
    {
        CleanFuseTarget();
        DisplayItemsForFuse(false);
        if (m_Effect != null && !m_Effect.gameObject.activeSelf)
        {
            m_Effect.gameObject.SetActive(true);
            m_Effect.gameObject.GetComponent<UISpriteAnimation>().Replay();
        }
        TimerManager.AddDelayTimer("EquipmenetMain1", 0.5f, EquipNameEffect); //光柱特效周期约0.5秒
    }
    /// <summary>
    /// Callback run on the SystemText view: queues the smelt gain line with m_smiltVaule inserted,
    /// and starts the label effect only when this line is the sole queued entry.
    /// </summary>
    public void OnCallSystemText(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            string txt = string.Format(TextManager.GetUIString("UI120021"), m_smiltVaule.ToString());  //融炼装备后弹出“灵魂液融炼获得%s个。
            systemText.mForgeInfo.Add(txt);
            if (systemText.mForgeInfo.Count < 2)
            {
                systemText.ForgeLabelEffect();
            }
        }
    }
    /// <summary>
    /// Queues a gain line for an equipment result, colored by its quality (0–4, with other values
    /// falling back to white) and showing its level limit. A result whose item info is missing
    /// queues nothing.
    /// </summary>
    public void CallEquipNameEffect(IView view, params object[] args)
    {
        if (args != null)
        {
            EquipInfo _Info = args[0] as EquipInfo;
            SystemText systemText = view as SystemText;
            if (systemText != null)
            {
                string _qualityColor = string.Empty;
                switch (_Info.EquipQuality)
                {
                    case 0: _qualityColor = "FFFFFF";//白
                        break;
                    case 1: _qualityColor = "6DD900";//绿
                        break;
                    case 2: _qualityColor = "1189E1";//蓝
                        break;
                    case 3: _qualityColor = "BF00FF";//紫
                        break;
                    case 4: _qualityColor = "FF8000";//橙
                        break;
                    default: _qualityColor = "FFFFFF";
                        break;
                }
                
                string equipLevel = "1";
                EquipItemInfo itemInfo = ItemManager.GetEquipItemInfo(_Info.EquipId);//设置装备名称颜色和装备等级限制
                if (itemInfo == null)
                    return;
                equipLevel = itemInfo.iLimitLevel.ToString();   //"恭喜获得%s[-][%s]<%s级>！"
                string txt = string.Format(TextManager.GetUIString("UI120022"), _qualityColor, TextManager.GetNameString(_Info.EquipId), equipLevel);
                systemText.mForgeInfo.Add(txt);
                if (systemText.mForgeInfo.Count < 2)
                {
                    systemText.ForgeLabelEffect();
                }
            }
        }
    }
    /// <summary>
    /// Queues the line used for results whose id contains Soul, with the item name inserted.
    /// </summary>
    public void CallEquipNameEffect2(IView view, params object[] args)
    {
        if (args != null)
        {
            EquipInfo _Info = args[0] as EquipInfo;
            SystemText systemText = view as SystemText;
            if (systemText != null)
            {
                string txt = string.Format(TextManager.GetUIString("UI120023"), TextManager.GetNameString(_Info.EquipId).ToString());  //融炼出%s，可用于身装备进阶强化。原装备已被融炼",
                systemText.mForgeInfo.Add(txt);
                if (systemText.mForgeInfo.Count < 2)
                {
                    systemText.ForgeLabelEffect();
                }
            }
        }
    }
    /// <summary>
    /// Last animation step. The slots are reset first, then SystemText is opened if needed and fed
    /// one line for the smelt value (only when above zero) and one line per result, routed by
    /// whether the id contains Equip or Soul; ids that match neither are skipped.
    /// </summary>
    public void EquipNameEffect()
    {
        PlayRest();
        m_Effect.gameObject.SetActive(false);
        if (!GUIManager.HasView<SystemText>()) //出现信息文本
        {
            GUIManager.ShowView<SystemText>();
        }
        if (m_smiltVaule > 0)
        {
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
        }
        int count = m_equitResult.Count;
        if (count > 0)
        {
            foreach (EquipInfo _info in m_equitResult)
            {
                if (_info.EquipId.Contains("Equip"))
                {
                    GUIManager.CallViewFunc<SystemText>(CallEquipNameEffect, _info);
                }
                else if(_info.EquipId.Contains("Soul"))
                {
                    GUIManager.CallViewFunc<SystemText>(CallEquipNameEffect2, _info);
                }
            }
        }
        // Runs before the results are cleared. In auto mode, AutoFuseHandle reads them through
        // HasFusedBetterEquip to decide whether to stop; clearing them first would let auto mode
        // keep smelting past a better item.
        OnFuseProcessFinishHandle();
        m_equitResult.Clear();
    }

    /// <summary>
    /// Undoes the registrations made in OnShow, releases the background material from the cache,
    /// saves the filter toggles through FuseConfiger.OnDestroy and stops the timers. Both flags are
    /// reset so a reopened screen starts idle, and PlayRest puts any tweened slots back.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        ViewSystem.UnRegistViewCallback(EquipmenetMain.mViewID, this);
        if (backBg != null)
        {
            CacheObjects.PopCache(backBg.material);
        }
        if (null != m_FuseConfiger)
        {
            m_FuseConfiger.OnDestroy();
        }
        CustomSystem.UnRegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_EQUIP_SMELT, OnSucceed);
        Instance.Get<MoneyData>().UnRegistCallback(OnUpdateMSmelt);
        TimerManager.DestroyTimer("EquipmenetMain");
        TimerManager.DestroyTimer("EquipmenetMain1");
        b_inFuseProcess = false;
        b_atuoFuse = false;

        PlayRest();

        GameSceneManager.mSceneChanged.RemoveCalls(OnSceneChanged);

    }

    /// <summary>
    /// Buttons are tested in order. FuseConfiger gets the click before the auto, help, shop,
    /// confirm and slot checks, and its empty branch just ends the chain once it has handled the
    /// arrow.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_CloseButton.gameObject)
        {
            CleanFuseTarget();
            DisplayItemsForFuse(true);
            TimerManager.DestroyTimer("EquipmenetMain");
            TimerManager.DestroyTimer("EquipmenetMain1");
            Hiding();
        }
        else if (m_FuseConfiger != null && m_FuseConfiger.OnClick(sender))
        {
        }
        else if (sender == m_BtnAutoChoose.gameObject)
        {//触发自动融炼
            if (autoBtnEvent != null)
                autoBtnEvent();
        }
        else if (sender == m_HelpTip.gameObject)
        {
            GUIManager.ShowView<HelpPanel>("EquipmenetMain");
        }
        else if (sender == m_BtnShop.gameObject)
        {
            // Opens the shop panel when the function is unlocked; otherwise shows a locked notice
            // through OnCallSystemText1.
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ShenMiShangDian))
            {
                if (!GUIManager.HasView<EquipmenetShopPanel>())
                {
                    GUIManager.ShowView<EquipmenetShopPanel>(1);
                }
            }
            else
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
            }
        }
        else if (sender == m_BtnSure.gameObject)
        {
            //确认融炼
            ConfirmFuseHandle();
            // Puts the confirm button on a half-second cooldown after each press.
            Instance.Get<ButtonCoolTimerManager>().Click(m_BtnSure,0.5f);
        }
        else if (m_btnChooseEquipList.Contains(sender))
        {
            OpenChooseEquipPanel();
        }
    }
    public void OnCallSystemText1(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType _promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            _promptType.top = false;
            _promptType.content = TextManager.GetUIString("equip_smelt_012");
            _promptType.style = PromptType.Style.NONE;
            systemText.AddText(_promptType);

        }
    }
    private void SetSmeltVaule()
    {
        m_vaule.text = Instance.Get<MoneyData>().MSmelt.ToString();
    }
    
    /// <summary>
    /// Replaces the selection with every non-Wing item whose equipment info exists. No six-item cap
    /// applies here: the slots draw the first six entries, while FuseRequest sends every entry in
    /// the list.
    /// </summary>
    public void SetEquipInfo(Dictionary<string, PackItemInfo> equipData)
    {
        CleanFuseTarget();
        if (equipData != null && equipData.Count > 0)//取得融炼装备背包所有信息
        {
            var enumer = equipData.Values.GetEnumerator();
            while (enumer.MoveNext())
            {
                PackItemInfo equipInfo = enumer.Current;
                EquipItemInfo iteminfo = ItemManager.GetEquipItemInfo(equipInfo.itemId);
                if (iteminfo != null && iteminfo.strEquipType != "Wing")
                {
                    list_equipForFuse.Add(equipInfo);
                }
            }
        }
        DisplayItemsForFuse(true);
    }


    /// <summary>
    /// Draws one slot. The slot needs a texture plus the item3, labelLv, Compare/Arrow and
    /// Compare/Cover children, or the method returns early. The arrow uses lvjiantou when the
    /// item's battleAbility beats the piece worn in the same position and hongjiantou when it is
    /// lower; it is hidden when they are equal or nothing is worn there. The cover shows when the
    /// role's level is below the item's level limit.
    /// </summary>
    private void ItemShow(Transform slot, PackItemInfo info, bool showPlus = true)
    {
        UITexture icon = slot.GetComponent<UITexture>();
        if (icon == null)
        {
            return;
        }
        UISprite itemQuality = IView.GetChild<UISprite>("item3", slot.gameObject);
        if (itemQuality == null)
        {
            return;
        }
        UILabel itemLv = IView.GetChild<UILabel>("labelLv", slot.gameObject);
        if (itemLv == null)
        {
            return;
        }
        UISprite equipArrow = IView.GetChild<UISprite>("Compare/Arrow", slot.gameObject);
        UISprite labelCover = IView.GetChild<UISprite>("Compare/Cover", slot.gameObject);
        if(labelCover!=null)
        {
            labelCover.gameObject.SetActive(false);
        }
        else
        {
            return;
        }
        if(equipArrow!=null)
        {
            equipArrow.gameObject.SetActive(false);
        }
        else
        {
            return;
        }

        // Empty slot: no texture, a plus marker only when showPlus is set, and a blank level
        // label.
        if (info == null)
        {
            icon.material = null;
            itemQuality.spriteName = (showPlus ? "+ 1" : string.Empty);
            itemQuality.MakePixelPerfect();
            itemLv.text = " ";
        }
        else
        {
            UtilTools.SetMainTexture(icon, info.iconPath);
            // The sprite name is quality followed by the number, e.g. quality3 for quality 3.
            itemQuality.spriteName = UtilTools.StringBuilder("quality", info.quality.ToString());
            itemQuality.MakePixelPerfect();
            EquipItemInfo iteminfo = ItemManager.GetEquipItemInfo(info.itemId);
            //"Lv."区
            if (iteminfo != null)
            {
                itemLv.text = UtilTools.StringBuilder("Lv.", iteminfo.iLimitLevel.ToString());
            }
            else
            {
                itemLv.text = string.Empty;
            }

            //箭头区
            int equipPos = UtilsProp.GetEquipPosition(iteminfo.strEquipType);
            var equipDataInCurPos = g_RoleEquipmentInfo.GetEquipDataByIndex(equipPos);
            if (equipDataInCurPos == null)
            {
                equipArrow.gameObject.SetActive(false);
            }
            else if (info.battleAbility > equipDataInCurPos.battleAbility)
            {
                equipArrow.gameObject.SetActive(true);
                equipArrow.spriteName = "lvjiantou";
            }
            else if(info.battleAbility < equipDataInCurPos.battleAbility)
            {
                equipArrow.gameObject.SetActive(true);
                equipArrow.spriteName = "hongjiantou";
            }
            else
            {
                equipArrow.gameObject.SetActive(false);
            }

            //Cover区(装备与角色等级比较)
            labelCover.gameObject.SetActive(ObjectManager.mRole.mLevel < iteminfo.iLimitLevel?true:false);
        }
    }

    /// <summary>
    /// Shows a top OK prompt, used when there is no equipment to choose.
    /// </summary>
    public void OnCallSystemText2(IView view, params object[] args)
    {
        PromptType _promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        _promptType.top = true;
        _promptType.title = TextManager.GetUIString("UI50022");
        _promptType.content = TextManager.GetString("equip_smelt_001");
        _promptType.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(_promptType);
        }
    }
    /// <summary>
    /// Hands the current selection to the choose panel.
    /// </summary>
    public void OnCallChooseEquipmentPanel(IView view, params object[] args)
    {
        ChooseEquipmentPanel panel = view as ChooseEquipmentPanel;
        if (panel != null)
        {
            panel.AddEquip(list_equipForFuse);
        }
    }

    /// <summary>
    /// Ignored during a round and when the choose panel is already running. With no eligible
    /// equipment it shows a prompt instead of the panel.
    /// </summary>
    public void OpenChooseEquipPanel()
    {
        if (b_inFuseProcess)
        {
            return;//融炼过程中 三个按钮功能互斥
        }
        if (GUIManager.GetViewRuning<ChooseEquipmentPanel>("ChooseEquipmentPanel") == null)
        {
            List<PackItemInfo> list = GetAllEquipList();
            if (list.Count == 0)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);
                return;
            }
            if (!GUIManager.HasView<ChooseEquipmentPanel>())
            {
                GUIManager.ShowView<ChooseEquipmentPanel>();
            }
            GUIManager.CallViewFunc<ChooseEquipmentPanel>(OnCallChooseEquipmentPanel);
        }
    }

    private void OnPromptTypeOk(PromptType data = null)
    {
        GUIManager.DestroyView<SystemPrompt>();
    }


    #region 自动一键融炼规则
    /// <summary>
    /// Runs one auto round. If the last results hold an item better than worn gear, auto mode stops
    /// and the button offers a restart. Otherwise the button becomes pause and, unless a round is
    /// still animating, a new selection is sent. OnFuseProcessFinishHandle calls back here after
    /// each round, which forms the loop.
    /// </summary>
    private void AutoFuseHandle()
    {
        if (HasFusedBetterEquip())
        {
            SetAutoBtnAction(2);
            b_atuoFuse = false;
            return;
        }
        SetAutoBtnAction(1);
        b_atuoFuse = true;
        // If pressed mid-round, the flag is set here and the finish handler starts the next round.
        if (b_inFuseProcess)
        {
            return;
        }
        // When no items qualify, auto mode ends and the button returns to start.
        if(!ChooseEquipForAutoFuse())
        {
            b_atuoFuse = false;
            DisplayItemsForFuse(true);
            SetAutoBtnAction(0);
            return;
        }
        DisplayItemsForFuse(true);

        // Sent straight away, without the orange or level prompts of ConfirmFuseHandle.
        FuseRequest(list_equipForFuse);

    }//自动一键融炼

    /// <summary>
    /// True when any result, looked up by unique id in the package, has higher battleAbility than
    /// the piece worn in its position or fills an empty position. Results no longer in the package,
    /// or without equipment info, are skipped.
    /// </summary>
    private bool HasFusedBetterEquip()
    {
        if (m_equitResult == null || m_equitResult.Count == 0)
        {
            return false;
        }
        int count = m_equitResult.Count;
        for (int i = 0; i < count; i++)
        {
            EquipInfo info = (EquipInfo)m_equitResult[i];
            PackItemInfo equipInfo = PackageDataManager.Instance.GetItemByUID(info.EquipUid);
            if (equipInfo != null)
            {
                EquipItemInfo iteminfo = ItemManager.GetEquipItemInfo(equipInfo.itemId);
                if (iteminfo != null)
                {
                    int equipPos = UtilsProp.GetEquipPosition(iteminfo.strEquipType);
                    var equipDataInCurPos = g_RoleEquipmentInfo.GetEquipDataByIndex(equipPos);
                    if (equipDataInCurPos == null)
                    {
                        return true;
                    }
                    if (equipInfo.battleAbility > equipDataInCurPos.battleAbility)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }//有比当前装备更好的装备

    /// <summary>
    /// Pause only clears the flag. A round already in flight still finishes, and its finish handler
    /// then picks by the default rule.
    /// </summary>
    private void PauseAutoFuseHandle()
    {
        SetAutoBtnAction(0);
        b_atuoFuse = false;
    }//中止自动融炼

    /// <summary>
    /// Mode 0 is start, 1 is pause and 2 is restart after a better item; other values leave the
    /// binding and label as they were. Without the button, the action is cleared.
    /// </summary>
    private void SetAutoBtnAction(int functionType)
    {
        if (m_BtnAutoChoose == null)
        {
            autoBtnEvent = null;
            return;
        }

        UILabel name = m_BtnAutoChoose.transform.FindChild("Name").GetComponent<UILabel>();
        if(functionType == 0)
        {
            autoBtnEvent = AutoFuseHandle;
            name.text = TextManager.GetUIString("UI120024"); //"一键\n融炼";
        }
        else if(functionType == 1)
        {
            autoBtnEvent = PauseAutoFuseHandle;
            name.text = TextManager.GetUIString("UI120035");//"中止\n融炼";
        }
        else if (functionType == 2)
        {
            autoBtnEvent = AutoFuseHandle;
            name.text = TextManager.GetUIString("UI120038");// "再次一键\n融炼";  
        }

    }//设置函数按钮函数绑定

    /// <summary>
    /// Lists Equipment items from package 18, skipping Wing types and items without equipment info;
    /// returns an empty list when the package is missing.
    /// </summary>
    private List<PackItemInfo> GetAllEquipList()
    {
        PackageItemData packageData = PackageDataManager.Instance.GetPackageItemData(18);
        if (packageData == null)
        {
            return new List<PackItemInfo>();
        }
        Dictionary<string, PackItemInfo> equipData = packageData.GetCertainKindOfItems("Equipment");
        List<PackItemInfo> equipInfoList = new List<PackItemInfo>();
        if (equipData != null && equipData.Count > 0)
        {
            var enumer = equipData.Values.GetEnumerator();
            while (enumer.MoveNext())
            {
                PackItemInfo equipInfo = enumer.Current;
                EquipItemInfo iteminfo = ItemManager.GetEquipItemInfo(equipInfo.itemId);
                if (iteminfo != null && iteminfo.strEquipType != "Wing")
                {
                    equipInfoList.Add(equipInfo);
                }
            }
        }
        return equipInfoList;
    }

    /// <summary>
    /// Prompt shown when auto mode has no quality selected.
    /// </summary>
    private void OnCallSystemText3(IView view, params object[] args)
    {
        PromptType _promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        _promptType.top = true;
        _promptType.title = TextManager.GetUIString("UI50022");
        _promptType.content = TextManager.GetString("UI120026");
        _promptType.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(_promptType);
        }
    }

    /// <summary>
    /// Prompt shown when the filters match no equipment.
    /// </summary>
    private void OnCallSystemText4(IView view, params object[] args)
    {
        string msg = UtilTools.StringBuilder(TextManager.GetUIString("UI120036"),
            string.Empty);
        PromptType _promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        _promptType.top = true;
        _promptType.title = TextManager.GetUIString("UI50022");
        _promptType.content = msg;
        _promptType.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(_promptType);
        }
    }

    /// <summary>
    /// Builds the auto selection: items sorted from low to high, filtered by the checked qualities
    /// and, unless HighLevel is checked, by level, capped at six. Example: with green and blue
    /// checked, player level 30 and HighLevel off, a blue item limited to level 35 is skipped,
    /// while a green one at level 30 is taken.
    /// </summary>
    private bool ChooseEquipForAutoFuse()
    {
        // 根据筛选规则，进行一键融炼
        // 弹框，提醒至少需要选择一项
        // 弹框，提醒根据规则没有可分解的装备
        if(m_FuseConfiger == null)
        {
            return false;
        }
        List<int> choiceList = m_FuseConfiger.GetQualitySelect();
        // Having only HighLevel checked counts as no selection, since it is a flag and not a
        // quality; the filter panel is slid open to show the toggles.
        if(choiceList.Count == 0 || ((choiceList.Count == 1) && (choiceList[0] == (int)QUALITYTYPE.HighLevel)))
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText3);
            m_FuseConfiger.ForceArrowBtnOut();
            return false;
        }

        bool highLevel = false;
        // HighLevel is pulled out so the remaining values compare against item quality; the break
        // right after Remove keeps the foreach valid.
        foreach(int item in choiceList)
        {
            if(item == (int)QUALITYTYPE.HighLevel)
            {
                highLevel = true;
                choiceList.Remove(item);
                break;
            }
        }

        List<PackItemInfo> list = GetAllEquipList();
        list.Sort(EquipSort);

        int level = 0;
        // Here the level comes from the current player object, which is fetched once and cached in
        // mPlayer.
        if (mPlayer == null)
        {
            mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (mPlayer == null)
                return false;
        }
        mPlayer.QueryPropInt("Level", ref level);

        List<PackItemInfo> targetList = new List<PackItemInfo>();
        // count starts at 1, so the cap check stops the loop after the sixth item is taken.
        int count = 1;
        for(int i = 0; i < list.Count; ++i)
        {
            if(count > i_fuseMaxCount)
            {
                break;
            }
            PackItemInfo item = list[i];
            if(choiceList.Contains(item.quality))
            {
                EquipItemInfo equipInfo = ItemManager.GetEquipItemInfo(item.itemId);
                if(equipInfo == null)
                {
                    continue;
                }
                // Unlike the default rule, an item at exactly the player's level passes.
                if(!highLevel && equipInfo.iLimitLevel > level)
                {
                    continue;
                }
                targetList.Add(item);
                count++;
            }
            
        }
        if(targetList.Count == 0)
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText4);
            return false;
        }

        //选择成功了
        this.CleanFuseTarget();
        // CleanFuseTarget has just cleared the old list, which is then replaced by the new one.
        this.list_equipForFuse = targetList;
        return true;
    }

    #endregion

    #region 普通融炼按等级推荐

    /// <summary>
    /// Picks the first six items, lowest quality and level first, whose level limit is strictly
    /// below the role level. With no role the level stays 0, and no item with a limit of zero or
    /// more qualifies. Example: at level 30, items limited to 20, 30 and 35 yield only the level-20
    /// one.
    /// </summary>
    private void ChooseEquipForDefaultRule()
    {
        List<PackItemInfo> list = GetAllEquipList();
        list.Sort(EquipSort);

        this.CleanFuseTarget();

        int count = 0;
        CRoleObject mRole = ObjectManager.mRole;
        int level = 0;
        if (mRole != null)
            level = mRole.mLevel;
        for (int i = 0; i < list.Count; ++i)
        {
            if (count >= i_fuseMaxCount)
            {
                break;
            }
            EquipItemInfo equipInfo = ItemManager.GetEquipItemInfo(list[i].itemId);
            // Strictly below: items at or above the role level are exactly those ConfirmFuseHandle
            // warns about, so default picks never raise that warning.
            if (equipInfo.iLimitLevel >= level)
            {
                continue;
            }

            this.list_equipForFuse.Add(list[i]);

            count++;
        }

    }//一键融炼推荐
    #endregion

    #region 源界面显示管理
    /// <summary>
    /// Creates the selection list lazily, then empties it; every reader of list_equipForFuse relies
    /// on this having run once, which OnShow ensures through the default rule.
    /// </summary>
    private void CleanFuseTarget()
    {
        if (list_equipForFuse == null)
        {
            list_equipForFuse = new List<PackItemInfo>();
        }
        this.list_equipForFuse.Clear();
    }

    /// <summary>
    /// Slots below the selection count show their item with no plus; the rest are empty and show a
    /// plus only when emptyShowPlus is set.
    /// </summary>
    private void DisplayItemsForFuse(bool emptyShowPlus = true)
    {
        for (int i = 0; i < i_fuseMaxCount; ++i)
        {
            if(i < list_equipForFuse.Count)
            {
                //有可融炼装备
                if(m_btnChooseEquip[i] != null)
                {
                    ItemShow(m_btnChooseEquip[i].transform, list_equipForFuse[i], false);
                }
            }
            else
            {
                //无可融炼装备
                if(m_btnChooseEquip[i] != null)
                {
                    ItemShow(m_btnChooseEquip[i].transform, null, emptyShowPlus);
                }
                
            }
        }
    }

    private void OnFuseProcessHandle()
    {
        b_inFuseProcess = true;
    }//融炼过程开始

    /// <summary>
    /// Ends a round: auto mode starts its next round, otherwise the default rule refills the slots.
    /// </summary>
    private void OnFuseProcessFinishHandle()
    {
        b_inFuseProcess = false;

        //判断是否执行一键融炼成功后的函数
        if(b_atuoFuse)
        {
            AutoFuseHandle();
        }
        else
        {
            ChooseEquipForDefaultRule();
            DisplayItemsForFuse(true);
        }
    }//融炼过程结束

    #endregion

    #region 确认融炼

    /// <summary>
    /// Handles a manual confirm. It is ignored during a round or auto mode and when the slots are
    /// empty. If any item is orange or has a level limit at or above the role level, a cancel-style
    /// prompt with one of three messages asks first and sends on OK; otherwise the request goes out
    /// at once.
    /// </summary>
    private void ConfirmFuseHandle()
    {
        if (b_inFuseProcess || b_atuoFuse)
        {
            return;
        }
        if (list_equipForFuse.Count == 0)
        {
            return;//融炼栏没有装备 不触发融炼请求
        }
        if (ObjectManager.mRole == null)
        {
            return;
        }
        int level = ObjectManager.mRole.mLevel;
        bool hasOrange = false;
        bool hasHighLevel = false;
        for(int i = 0; i < list_equipForFuse.Count; ++i)
        {
            if(list_equipForFuse[i].quality == (int)QUALITYTYPE.ORANGE)
            {
                hasOrange = true;
            }
            string equip = list_equipForFuse[i].itemId;
            EquipItemInfo info = ItemManager.GetEquipItemInfo(equip);
            if (info == null)
            {
                // An item without info aborts the confirm, and nothing is sent.
                return;
            }
            if (info.iLimitLevel >= level)
            {
                hasHighLevel = true;
            }

            // Both flags are found, so there is no need to scan further.
            if(hasHighLevel && hasOrange)
            {
                break;
            }
            
        }

        if(hasHighLevel || hasOrange)
        {
            PromptType _promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            _promptType.layer = 3;
            _promptType.title = TextManager.GetUIString("UI120014");
            if(hasHighLevel && (!hasOrange))
            {
                _promptType.content = TextManager.GetUIString("UI120040");
            }
            else if((!hasHighLevel) && hasOrange)
            {
                _promptType.content = TextManager.GetUIString("UI120012");
            } 
            else if(hasHighLevel && hasOrange)
            {
                _promptType.content = TextManager.GetUIString("UI120041");
            }
            _promptType.style = PromptType.Style.CANCEL;
            _promptType.callback_ok = ConfirmSendEquipData;
            GUIManager.ShowView<SystemPrompt>(_promptType);
        }

        if(!hasOrange && !hasHighLevel)
        {
            FuseRequest(list_equipForFuse);
        }
    }//给出弹框或者触发融炼功能

    /// <summary>
    /// OK callback of the prompt; it sends the selection as it stands when OK is pressed.
    /// </summary>
    private void ConfirmSendEquipData(PromptType data)
    {
        FuseRequest(list_equipForFuse);
    }

    /// <summary>
    /// Sends one string per item, its unique id, under the smelt header and sub id 1; a null or
    /// empty list sends nothing. The VarList is collected after sending.
    /// </summary>
    private void FuseRequest(List<PackItemInfo> fuseList)
    {
        //变量列表
        if (fuseList == null || fuseList.Count == 0)
        {
            return;
        }
        VarList writelist = VarList.GetVarList();

        // 装备数据info
        for(int i = 0; i < fuseList.Count; ++i)
        {
            writelist.AddString(fuseList[i].uniqueId);
        }

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_SMELT, 
            (int)EquipmenetMain.SubEquipMessageId.CS_EQUIP_SMELT_EXE, writelist);
        writelist.Collect();
    }

    #endregion

    #region 辅助方法

    /// <summary>
    /// Sorts ascending by quality, then by level limit; equal items, and items with unknown info,
    /// compare as 0. Example: quality 2 at level 40 comes before quality 3 at level 10.
    /// </summary>
    private int EquipSort(object x, object y)
    {
        PackItemInfo v1 = (PackItemInfo)x;
        PackItemInfo v2 = (PackItemInfo)y;

        if (v1 != null && v2 != null)
        {
            if (v1.quality > v2.quality)
            {
                return 1;
            }
            else if (v1.quality < v2.quality)
            {
                return -1;
            }
            else
            {
                EquipItemInfo info1 = ItemManager.GetEquipItemInfo(v1.itemId);
                if (info1 == null)
                {
                    return 0;
                }
                EquipItemInfo info2 = ItemManager.GetEquipItemInfo(v2.itemId);
                if (info2 == null)
                {
                    return 0;
                }
                if (info1.iLimitLevel > info2.iLimitLevel)
                {
                    return 1;
                }
                else if (info1.iLimitLevel < info2.iLimitLevel)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        return 0;
    }//升序排列


    #endregion

    /// <summary>
    /// Drops the references taken in OnStart and empties the lists before the base teardown.
    /// </summary>
    public override void OnDestroy()
    {
        backBg = null;
        m_CloseButton = null;
        m_BtnSure = null;
        m_BtnShop = null;
        m_HelpTip = null;
        m_BtnAutoChoose = null;
        for (int i = 0; i < m_btnChooseEquip.Length; i++)
        {
            m_btnChooseEquip[i] = null;
        }
        if (m_btnChooseEquipList != null)
        {
            m_btnChooseEquipList.Clear();
        }

        m_vaule = null;

        if (m_equitResult != null)
        {
            m_equitResult.Clear();
        }
 
        m_fushChoosePanel = null;
        m_FuseConfiger = null;
        if (list_equipForFuse!=null)
        {
            list_equipForFuse.Clear();
        }
        m_Effect = null;
        g_RoleEquipmentInfo = null;
        base.OnDestroy();
    }

    public void on_create_view(int view_id, int capacity)
    {
        
    }

    /// <summary>
    /// Deleting the view hides the screen.
    /// </summary>
    public void on_delete_view(int view_id)
    {
        Hiding();
    }

    public void on_view_property(int view_id, int count)
    {
    
    }

    /// <summary>
    /// Adding an object to this screen's view redraws the default selection, except during a round
    /// or auto mode, so a selection in use is not replaced.
    /// </summary>
    public void on_view_add(int view_id, int obj_index)
    {
        if (view_id == EquipmenetMain.mViewID)
        {
            if (b_inFuseProcess || b_atuoFuse)
            {
                return;
            }
            ChooseEquipForDefaultRule();
            DisplayItemsForFuse(true);
        }
    }

    public void on_view_remove(int view_id, int obj_index)
    {
        
    }

    public void on_view_object_property(int view_id, int obj_index, int count)
    {
        
    }

    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {
    
    }
}
