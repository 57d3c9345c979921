/*
 * Shows the soul-crystal infusion dialog for one inscription item, with current versus required
 * soul crystal and owned versus required copper. OnShow takes the item, the required amount and
 * the container number from its argument, attaches InscriptionSoulCrystalHandleDataLogic, reads
 * both balances and fills the labels. OnHide detaches that logic again. While the dialog is open,
 * the logic writes the public fields from money changes and server replies. The confirm button
 * checks the balances locally before it sends the infusion request.
 */
using System;
using SysUtils;
using UnityEngine;

/// <summary>
/// 匠心符文注灵界面
/// </summary>
public class InscriptionSoulCrystalHandlePanel : IView
{
    //UI相关
    private UIButton closeBtn;                       //关闭按钮
    private UILabel soulCrystalNumLbl;               //当前与需要注入的灵能数量
    private UILabel copperNumLbl;                    //当前与需要消耗的铜钱数量
    private UIButton sureBtn;                        //确认按钮

    //数据和状态
    private static readonly string NAME = "InscriptionSoulCrystalHandlePanel";
    private InscriptionBagInfo strengthInfoObj;
    private int containerNum;
    /// <summary>
    /// Holds -1 until OnShow or a server reply sets it. HandleCopperNum also multiplies it to get
    /// the copper cost.
    /// </summary>
    public int needSoulCrystalNum = -1;              //需要注入的灵能数量
    public long curSoulCrystalNum = 0;               //现有灵能
    public long ownCopperNum = 0;                    //当前拥有的金钱数量
    /// <summary>
    /// Only HandleCopperNum sets this field. When the consume config is missing or malformed, the
    /// field keeps its earlier value, which starts at 0.
    /// </summary>
    private long costCopperNum = 0;                  //物品需要花费的铜钱数量

    private InscriptionSoulCrystalHandleDataLogic dataLogicObj;         //匠心符文注灵界面逻辑处理
    private static readonly float btnClickInterval = 1f;                //按钮点击的冷却时间

    public InscriptionSoulCrystalHandlePanel() : base(NAME)
    {
        isPop = true;
        isSound = false;
        isShowBlackBg = false;
        isBgReceiveEvent = true;
    }

    public override void OnStart()
    {
        //调整界面高度
        Vector3 pos = m_UIPrefab.transform.localPosition;
        pos.y = -95f;
        m_UIPrefab.transform.localPosition = pos;

        //UI相关
        closeBtn            = GetChild<UIButton>("UIFrame/closeBtn");
        soulCrystalNumLbl   = GetChild<UILabel>("SoulCrystalData/lbl1");
        copperNumLbl        = GetChild<UILabel>("SoulCrystalData/lbl2");
        sureBtn             = GetChild<UIButton>("SoulCrystalData/SureBtn");
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);

        // A null argument leaves the fields as they were, and dataLogicObj is not set, so nothing
        // gets bound.
        if (arge == null)
            return;

        // Entries 1 and 2 must be boxed ints or the casts throw. Entry 0 becomes null if it is not
        // an InscriptionBagInfo, and a null item later makes the confirm button do nothing.
        var showDatas       = (object[])arge;
        strengthInfoObj     = showDatas[0] as InscriptionBagInfo;
        needSoulCrystalNum  = (int)showDatas[1];
        containerNum        = (int)showDatas[2];

        // The callbacks are bound before the balances are read, so changes that arrive afterwards
        // still reach the fields.
        dataLogicObj = Instance.Get<InscriptionSoulCrystalHandleDataLogic>();
        if (dataLogicObj != null)
        {
            dataLogicObj.BindCopperDataChanged();
            dataLogicObj.BindSoulCrystalChanged();
            dataLogicObj.RegistCallBack();
        }

        // Both balances are loaded before InitShowData, so the labels start from the current
        // values rather than the zero defaults.
        ownCopperNum = Instance.Get<MoneyData>().GetMoneyValueByType((int)MoneyData.CapitalType.CAPITAL_COPPER);
        curSoulCrystalNum = Instance.Get<MoneyData>().GetMoneyValueByType((int)MoneyData.CapitalType.CapitalInscriptionValue);
        
        InitShowData();
    }

    #region UI事件处理

    public override void OnClick(GameObject sender, object param)
    {
        if (sender.Equals(closeBtn.gameObject))
        {
            //关闭界面
            if (GUIManager.HasView<InscriptionSoulCrystalHandlePanel>())
                GUIManager.DestroyView<InscriptionSoulCrystalHandlePanel>();
        }
        else if (sender.Equals(sureBtn.gameObject))
        {
            //注灵确认按钮
            if (strengthInfoObj == null)
                return;

            // Every press with an item goes through the cooldown gate before any balance check.
            if (!Instance.Get<ButtonCoolTimerManager>().Click(sureBtn, btnClickInterval))
                return;

            // The checks run in a fixed order: soul crystal, then copper, then a zero amount. Only
            // the first one that fails shows a tip. For example, holding 5 with 20 required stops
            // here even if copper is also short.
            if (curSoulCrystalNum < needSoulCrystalNum)
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_054"), PromptType.Style.OK);
                return;
            }

            if (ownCopperNum < costCopperNum)
            {
                //铜钱不足
                SystemText.ShowMsgTips(TextManager.GetUIString("UI110020"), PromptType.Style.OK);
                return;
            }

            if (needSoulCrystalNum.Equals(0))
            {
                //注入灵能不能为0
                SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_043"), PromptType.Style.OK);
                return;
            }

            // Nothing local changes here. The labels update when the server's success reply
            // reaches UseSoulCrystalSuccess.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, (int)InscriptionMsgDefine.InscriptionClientMsgToServer.C2S_INSCIPTION_MSG_USE_INSCRIPTION_VALUE, containerNum, strengthInfoObj.uniqueID, needSoulCrystalNum);
        }
    }
    #endregion

    #region 数据处理

    /// <summary>
    /// 数据初始化
    /// </summary>
    void InitShowData()
    {
        //注入显示
        ShowSoulCrystalNum(needSoulCrystalNum);
        //消耗铜钱显示
        HandleCopperNum();
    }

    /// <summary>
    /// 处理所需铜钱数量
    /// </summary>
    public void HandleCopperNum()
    {
        //获取消耗配表
        var openSuitConsumeVo = InscriptionDataManager.GetOpenSuitConsumeDataVoByID("0");
        if (openSuitConsumeVo == null)
            return;

        var insValueConsumeCapital = openSuitConsumeVo.InsValueConsumeCapital;
        if (string.IsNullOrEmpty(insValueConsumeCapital))
            return;

        // The string must split on ':' into exactly two parts, and the second part is the copper
        // price per unit. For example, needSoulCrystalNum 20 with a second part of 50 gives
        // costCopperNum 1000.
        var consumeVals = insValueConsumeCapital.Split(new char[]{':'});
        if (consumeVals.Length.Equals(2))
        {
            int val         = UtilTools.IntParse(consumeVals[1], 0);
            costCopperNum   = needSoulCrystalNum * val;
            //消耗铜钱显示
            ShowCopperNum(costCopperNum);
        }
    }

    /// <summary>
    /// 当前与需要消耗的灵能数量
    /// </summary>
    /// <param name="requiredNum">Number.</param>
    public void ShowSoulCrystalNum(int requiredNum)
    {
        if (soulCrystalNumLbl != null)
        {
            soulCrystalNumLbl.text = UtilTools.StringBuilder(curSoulCrystalNum, "/", requiredNum);
        }
    }

    /// <summary>
    /// 当前与需要消耗的铜钱数量
    /// </summary>
    /// <param name="requiredNum">Number.</param>
    void ShowCopperNum(long requiredNum)
    {
        if (copperNumLbl != null)
        {
            copperNumLbl.text = UtilTools.StringBuilder(ownCopperNum, "/", requiredNum);
        }
    }
    #endregion

    #region 对象销毁处理

    public override void OnHide()
    {
        // This is guarded because OnShow skips binding when its argument is null.
        if (dataLogicObj != null)
        {
            dataLogicObj.UnBindCopperDataChanged();
            dataLogicObj.UnBindSoulCrystalChanged();
            dataLogicObj.UnRegistCallBack();
        }
        base.OnHide();
    }

    public override void OnDestroy()
    {
        closeBtn            = null;
        soulCrystalNumLbl   = null;
        copperNumLbl        = null;
        sureBtn             = null;

        base.OnDestroy();
    }
    #endregion

}
