/*
 * Pop-up that lets the player pick one of three fixed amounts to send to the player named in the
 * GiftPanel.ToGiftSendPanel it is shown with. OnShow stores that argument, draws the currency icon
 * into the three item slots, registers a MoneyData callback and runs RefreshValues, which turns
 * each amount label red when MGold is below that amount. Pressing an amount button sends one
 * CLIENT_CUSTOMMSG_GUILD_PRESENT message built by SendToServerMoney and then destroys the panel.
 * OnHide removes the money callback.
 */
using UnityEngine;

internal class GiftSendPanel : IView {
    #region 变量
    /// <summary>
    /// 铜钱字符串
    /// </summary>
    private const string mCopperStr = "CapitalCopper";

    /// <summary>
    /// 首次发送奖励界面
    /// </summary>
    private GameObject firstView;

    /// <summary>
    /// 铜钱item1
    /// </summary>
    private GameObject tongQianItem1;

    /// <summary>
    /// 铜钱item2
    /// </summary>
    private GameObject tongQianItem2;

    /// <summary>
    /// 元宝item1
    /// </summary>
    private GameObject yuanBaoItem1;

    /// <summary>
    /// 二次发送奖励铜钱item1
    /// </summary>
    private GameObject secondMoneyItem;

    /// <summary>
    /// 铜钱按钮1
    /// </summary>
    private UIButton mTongQian_Btn1;

    /// <summary>
    /// 铜钱按钮2
    /// </summary>
    private UIButton mTongQian_Btn2;

    /// <summary>
    /// 元宝按钮1
    /// </summary>
    private UIButton mYuanBao_Btn1;

    /// <summary>
    /// 资金不足显示字段1
    /// </summary>
    private UILabel leftLabel1;

    /// <summary>
    /// 资金不足显示字段2
    /// </summary>
    private UILabel leftLabel2;

    /// <summary>
    /// 资金不足显示字段3
    /// </summary>
    private UILabel leftLabel3;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private UIButton m_closeBtn;
    #region logic-declare
    /// <summary>
    /// 表明此次发送的类型
    /// </summary>
    private GiftPanel.ToGiftSendPanel mSendType_RoleName = new GiftPanel.ToGiftSendPanel();
    /// <summary>
    /// 玩家资金界值
    /// </summary>
    private int sendCopperSum1 = 5000;
    /// <summary>
    /// Amounts use the same unit as MoneyData.MGold: RefreshValues compares MGold against them and
    /// OnClick sends them, so changing one value changes both the label colouring and the amount
    /// sent.
    /// </summary>
    private int sendCopperSum2 = 10000;
    private int sendYuanBao = 20000;
    #endregion

    #endregion


    public GiftSendPanel ()
        : base("GiftSendPanel") {
        isPop = true;
        isSound = false;
    }

    public override void OnStart () {
        #region 界面赋值
        firstView = GetChild("firstView");
        tongQianItem1 = GetChild("firstView/tongQianItem1");
        tongQianItem2 = GetChild("firstView/tongQianItem2");
        yuanBaoItem1 = GetChild("firstView/yuanBaoItem1");

        mTongQian_Btn1 = GetChild<UIButton>("firstView/tongQianBtn1");
        mTongQian_Btn2 = GetChild<UIButton>("firstView/tongQianBtn2");
        mYuanBao_Btn1 = GetChild<UIButton>("firstView/yuanBaoBtn1");

        leftLabel1 = GetChild<UILabel>("firstView/leftLabel1");
        leftLabel2 = GetChild<UILabel>("firstView/leftLabel2");
        leftLabel3 = GetChild<UILabel>("firstView/leftLabel3");

        m_closeBtn = GetChild<UIButton>("CloseBtn");
        #endregion
    }

    /// <summary>
    /// The as cast leaves mSendType_RoleName null for any argument that is not a ToGiftSendPanel,
    /// replacing the default instance created with the field.
    /// </summary>
    public override void OnShow (object arge) {
        base.OnShow(arge);

        // 依据界面切换类型，作出响应
        mSendType_RoleName = arge as GiftPanel.ToGiftSendPanel;

        // 显示界面
        firstView.SetActive(true);

        // 绑定物品item
        showMoneyItem(mCopperStr, tongQianItem1);
        // All three slots show the CapitalCopper item, yuanBaoItem1 included.
        showMoneyItem(mCopperStr, tongQianItem2);
        showMoneyItem(mCopperStr, yuanBaoItem1);

        // 数据绑定
        Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);

        // 刷新值
        RefreshValues();
    }

    /// <summary>
    /// 绑定列表显示图标
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="obj"></param>
    private void showMoneyItem (string itemId, GameObject obj) {
        // Builds a PackItemInfo from the item table entry and renders it under obj; an unknown
        // itemId returns without drawing anything.
        PackItemInfo info = new PackItemInfo();

        ItemInfo itemInfo = UtilsProp.GetItemInfo(itemId, 0);
        if (null == itemInfo)
            return;

        info.uniqueId = string.Empty;
        info.itemId = itemInfo.strID;
        // The icon path is the item icon folder joined with the item's photo name.
        info.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, itemInfo.strPhoto);
        info.quality = itemInfo.iColorLevel;

        ItemObjectShow.SingleItemShow(info, obj.transform);
    }

    public override void OnDestroy () {
        // Only the item slots and amount buttons are cleared here; the labels and close button
        // keep their references.
        firstView = null;
        tongQianItem1 = null;
        tongQianItem2 = null;
        yuanBaoItem1 = null;

        mTongQian_Btn1 = null;
        mTongQian_Btn2 = null;
        mYuanBao_Btn1 = null;

        base.OnDestroy();
    }



    /// <summary>
    /// Labels are refreshed only for units whose m_flag is 0; changes to other units leave them as
    /// they are.
    /// </summary>
    void OnMoneyDataChanged (RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row) {
        if (this == null) {
            return;
        }
        if (unit.m_flag == 0) {
            RefreshValues();
        }
    }

    #region 刷新值的信息
    /// <summary>
    /// 初始化界面数据
    /// </summary>
    private void RefreshValues () {
        // 当前资金
        long lgHave = Instance.Get<MoneyData>().MGold;

        // 界值信息
        if (lgHave < sendCopperSum1) {
            // Each label turns red when MGold is below its amount. Example: with MGold 12000,
            // labels 1 and 2 stay plain and label 3 is red; with 3000, all three are red.
            leftLabel1.text = LabelTool.RedString(TextManager.GetUIString("UI20651"));
        } else {
            leftLabel1.text = TextManager.GetUIString("UI20651");
        }

        if (lgHave < sendCopperSum2) {
            leftLabel2.text = LabelTool.RedString(TextManager.GetUIString("UI20652"));
            leftLabel3.text = LabelTool.RedString(TextManager.GetUIString("UI20653"));
        } else if (lgHave >= sendCopperSum2 && lgHave < sendYuanBao) {
            leftLabel2.text = TextManager.GetUIString("UI20652");
            leftLabel3.text = LabelTool.RedString(TextManager.GetUIString("UI20653"));
        } else {
            leftLabel2.text = TextManager.GetUIString("UI20652");
            leftLabel3.text = TextManager.GetUIString("UI20653");
        }
    }

    #endregion

    public override void OnClick (GameObject sender, object param) {
        // Each amount button sends its amount and then destroys the panel; the yuan bao button
        // also passes CAPITAL_COPPER, with the 20000 amount.
        if (sender == m_closeBtn.gameObject) {
            GUIManager.DestroyView<GiftSendPanel>();
        } else if (sender == mTongQian_Btn1.gameObject) {
            SendToServerMoney(MoneyData.CapitalType.CAPITAL_COPPER, sendCopperSum1);
            GUIManager.DestroyView<GiftSendPanel>();
        } else if (sender == mTongQian_Btn2.gameObject) {
            SendToServerMoney(MoneyData.CapitalType.CAPITAL_COPPER, sendCopperSum2);
            GUIManager.DestroyView<GiftSendPanel>();
        } else if (sender == mYuanBao_Btn1.gameObject) {
            SendToServerMoney(MoneyData.CapitalType.CAPITAL_COPPER, sendYuanBao);
            GUIManager.DestroyView<GiftSendPanel>();
        }
        return;
    }


    #region backfunction
    /// <summary>
    /// 铜钱赠送，气受赠送
    /// </summary>
    /// <param name="sendMoneyType"></param>
    /// <param name="lgSendMoney"></param>
    void SendToServerMoney (MoneyData.CapitalType sendMoneyType, long lgSendMoney) {
        // Only a send-gift request keeps its own type; every other sendType, welcome included,
        // goes out as CS_GUILD_ANSWER_GIFT. The message carries the type, the target name, the
        // capital type as an int and the amount.
        if (mSendType_RoleName.sendType == GiftPanel.CSGift.CS_GUILD_SEND_GIFT) {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_PRESENT, (int)mSendType_RoleName.sendType, mSendType_RoleName.name, (int)sendMoneyType, lgSendMoney);
        } else {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_PRESENT, (int)GiftPanel.CSGift.CS_GUILD_ANSWER_GIFT, mSendType_RoleName.name, (int)sendMoneyType, lgSendMoney);
        }

    }
    #endregion

    public override void OnHide () {
        // Removes the callback registered in OnShow, so each show must be matched by a hide.
        Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);

        base.OnHide();
    }
}
