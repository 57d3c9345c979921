/*
 * Drives a panel for sending flowers to another character. OnShow takes a ChatPanel.FlowerData and
 * fills in the target's head icon, name and flower counts. It then reads three costs and three
 * flower amounts from game config and colours each cost white or red against MoneyData.MIngot.
 * Each send button opens SendFlowerPromptPanel with a formatted confirmation for its tier, or,
 * when that tier is not affordable, a SystemPrompt leading to ShopUIPanel. OnShow registers a
 * money-change callback and a handler for custom message 619, and OnHide removes both; receiving
 * 619 shows a success text and hides the panel.
 */
using UnityEngine;
using ZenvaLor.Interface;
using System.Text;

public class FlowerSendPanel : IView
{
    public enum SendFlower_FirstMsg
    {
        FLOWER_SUB_MSG_SEND_FLOWER = 1,
        FLOWER_SUB_MSG_FLOWER_COUNT = 2,
        FLOWER_SUB_MSG_FLOWER_ALLOW = 3
    }

    public enum SendFlower_SecondMsg
    {
        FLOWER_SUB_MSG_OTHER_GET = 1,
        FLOWER_SUB_MSG_SELF_GET = 2,
        FLOWER_SUB_MSG_SELF_SEND = 3
    }

    public enum SendFlower_RusultMsg
    {
        CAN_SEND_FLOWER = 0,
        CAN_NOT_SEND_FLOWER = 1,
    }
    private UIButton btnCloseBtn;
    private UIButton m_helpBtn;
    private UIButton btnSend_1;
    private UIButton btnSend_2;
    private UIButton btnSend_3;

    private UILabel lbYuanBaoNum_1;
    private UILabel lbYuanBaoNum_2;
    private UILabel lbYuanBaoNum_3;

    /// <summary>
    /// Per-tier strings filled by SetYuanBaoNums from comma-separated config; slots 0..2 match send
    /// buttons 1..3. They stay empty when the config is missing or does not split into exactly
    /// three parts.
    /// </summary>
    string[] arrYuanBaoNums = { string.Empty, string.Empty, string.Empty};
    string[] arrFlowerNums = { string.Empty, string.Empty, string.Empty };

    /// <summary>
    /// Affordability of each tier, recomputed by SetYuanBaoColor and read by OnClick to choose
    /// between the confirmation and the shop prompt.
    /// </summary>
    private bool bl_isEnough_1;
    private bool bl_isEnough_2;
    private bool bl_isEnough_3;

    private UILabel lbName;
    private UISprite spIconHead;
    private UILabel  lbWeekReceviceNums;
    private UILabel  lbFlowerCount;

    private UITexture txBack;
    /// <summary>
    /// Recipient name set in OnShow, used in the confirmation text and passed on to
    /// SendFlowerPromptPanel.
    /// </summary>
    string flowerName = string.Empty;
    /// <summary>
    /// The player's own PlayerFlower property, read only in OnStart and shown by SetFlowerCount.
    /// </summary>
    private long flowerCount = 0;

    ZenvaLor.Interface.IGameSceneObj mPlayer = null;

    public FlowerSendPanel()
        : base("FlowerSendPanel")
    {
        isDefault = true;
        isGuideDefault = true;
        isShowBlackBg = true;
        isBgReceiveEvent = true;

    }

    public override void OnStart()
    {
        m_helpBtn = GetChild<UIButton>("Help");
        btnCloseBtn = GetChild<UIButton>("CloseBtn");
        btnSend_1 = GetChild<UIButton>("downInfo/sendNode1");
        btnSend_2 = GetChild<UIButton>("downInfo/sendNode2");
        btnSend_3 = GetChild<UIButton>("downInfo/sendNode3");

        lbYuanBaoNum_1 = GetChild<UILabel>("downInfo/sendNode1/GameObject/Number");
        lbYuanBaoNum_2 = GetChild<UILabel>("downInfo/sendNode2/GameObject/Number");
        lbYuanBaoNum_3 = GetChild<UILabel>("downInfo/sendNode3/GameObject/Number");

        lbName = GetChild<UILabel>("upInfo/roleNode/Name");
        spIconHead = GetChild<UISprite>("upInfo/roleNode/Icon");

        lbWeekReceviceNums = GetChild<UILabel>("upInfo/weekReceiveData");
        lbFlowerCount = GetChild<UILabel>("upInfo/FlowerCount");

        txBack = GetChild<UITexture>("backTexture");
        UtilTools.SetMainTexture(txBack, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/flowerSendBack"));

        // Without a current player, flowerCount stays 0 and the count label shows 0.
        mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt64("PlayerFlower", ref flowerCount);
        }
    }

    /// <summary>
    /// A null arge returns before base.OnShow runs; a non-null arge that is not FlowerData runs
    /// base.OnShow but skips filling and registration.
    /// </summary>
    public override void OnShow(object arge)
    {
        if (arge == null)
            return;
        base.OnShow(arge);

        ChatPanel.FlowerData infoData = arge as ChatPanel.FlowerData;
        if (infoData == null)
            return;

        flowerName = infoData.item.name;

        SetHeadIcon(infoData.item.job, infoData.item.sex);
        SetName(infoData.item.name);
        SetFlowerCount(infoData.flowerNums);
        // Must run before SetYuanBaoColor, because the colours and affordability flags come from
        // parsing the cost labels filled here.
        SetYuanBaoNums(); // 消耗的元宝
        SetYuanBaoColor();

        RegisterFlower();
    }

    /// <summary>
    /// Each send button passes its 1-based tier number together with that tier's affordability
    /// flag.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == btnCloseBtn.gameObject)
        {
            GUIManager.DestroyView<FlowerSendPanel>();
        }
        else if (sender == btnSend_1.gameObject)
        {
            OnClickSendFlower(bl_isEnough_1, 1);
        }
        else if (sender == btnSend_2.gameObject)
        {
            OnClickSendFlower(bl_isEnough_2, 2);
        }
        else if (sender == btnSend_3.gameObject)
        {
            OnClickSendFlower(bl_isEnough_3, 3);
        }
        else if (sender == m_helpBtn.gameObject)
        {
            GUIManager.ShowView<HelpPanel>("FlowerSendPanel");
        }
    }

    public override void OnHide()
    {
        // Removes the callbacks registered in OnShow before the base hide runs.
        UnRegisterFlower();
        base.OnHide();
    }

    public override void OnDestroy()
    {
        btnCloseBtn = null;
        btnSend_1 = null;
        btnSend_2 = null;
        btnSend_3 = null;

        lbYuanBaoNum_1 = null;
        lbYuanBaoNum_2 = null;
        lbYuanBaoNum_3 = null;

        lbName = null;
        spIconHead = null;

        lbWeekReceviceNums = null;
        lbFlowerCount = null;

        base.OnDestroy();
    }

    //Send Flower
    void OnClickSendFlower(bool bl, int idx)
    {
        // idx is 1-based to match the three send buttons; values above 3 are ignored.
        if (idx > 3)
            return;
        if (bl)
        {
            TipConsumeYuanBao(idx);
        }
        else
        {
            ShowNeedBuy();
        }
    }

    void TipConsumeYuanBao(int idx)
    {
        if (idx > 3)
            return;
        // idx-1 maps the tier to its array slot, e.g. tier 2 reads arrYuanBaoNums[1] and
        // arrFlowerNums[1]; cost, flower amount and recipient name fill format arguments 0, 1 and
        // 2.
        string strTip = string.Format(TextManager.GetUIString("flower_buyTips"), arrYuanBaoNums[idx-1], arrFlowerNums[idx-1], flowerName);
        // The prompt view is created only if absent, then fetched by name, so SetInfo reaches the
        // instance either way.
        if (!GUIManager.HasView<SendFlowerPromptPanel>())
        {
            GUIManager.ShowView<SendFlowerPromptPanel>();
        }
        SendFlowerPromptPanel sendFlowerTipPanel = GUIManager.GetView("SendFlowerPromptPanel") as SendFlowerPromptPanel;
        if (sendFlowerTipPanel != null)
        {
            sendFlowerTipPanel.SetInfo(idx, strTip, flowerName, UtilTools.IntParse(arrFlowerNums[idx - 1]));
        }
    }

    void RegisterFlower()
    {
        Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
        // Arrival of custom message 619 is treated as a successful send.
        CustomSystem.RegistCustomCallback(619, OnSendFlowerSuccess);
    }
    void UnRegisterFlower()
    {
        Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);
        CustomSystem.UnRegistCustomCallback(619, OnSendFlowerSuccess);
    }

    /// <summary>
    /// Ensures SystemText exists, has it run OnCallSystemText with itself as the view, then hides
    /// this panel.
    /// </summary>
    void OnSendFlowerSuccess(SysUtils.VarList var)
    {
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
        Hiding();
    }
    
    public void OnCallSystemText(IView view, params object[] args)
    {
        // A pooled PromptType is filled with the success text in OK style and queued on
        // SystemText; if the view is not a SystemText, nothing is added.
        PromptType promptData = PoolManager.PopObject<PromptType>((int)PoolObjType.PromptType);
        promptData.top = false;
        promptData.content = TextManager.GetUIString("flower_buy_send_Success");
        promptData.style = PromptType.Style.OK;
        SystemText sText = view as SystemText;
        if (sText != null)
        {
            sText.AddText(promptData);
        }       
    }

    //SetData
    void SetFlowerCount(int fCount)
    {
        // fCount comes from FlowerData.flowerNums, while the second label shows flowerCount read
        // in OnStart.
        lbWeekReceviceNums.text = TextManager.GetString("oneWeek_receive_flower", fCount);
        lbFlowerCount.text = TextManager.GetString("UI340145", flowerCount.ToString());
    }

    void SetHeadIcon(int job, int sex)
    {
        if (spIconHead == null)
            return;

        // With no model for the job and sex pair, the sprite keeps its previous name.
        ModelInfo modeInfo = RoleConfigManager.GetModelInfo(job, sex);
        if (modeInfo != null)
        {
            spIconHead.spriteName = UtilTools.StringBuilder("touxiang_job", modeInfo.strIcon);
        }
    }

    void SetName(string fName)
    {
        if (lbName == null)
            return;
        lbName.text = fName;
    }

    //Set yuanbao nums
    void SetYuanBaoNums()
    {
        // Expects three comma-separated values, e.g. "10,50,100" gives tiers 1..3 costs of 10, 50
        // and 100.
        string numbersStr = GameConfigManager.GetConfigDataById("FlowerSpend_YuanBaoNums");
        if (string.IsNullOrEmpty(numbersStr))
            return;

        string[] numbers = UtilTools.Split(numbersStr, ',');
        // Any count other than three leaves the arrays and labels unchanged and skips reading the
        // flower amounts.
        if (numbers.Length != 3)
        {
            return;
        }
        for (int i = 0; i < numbers.Length; ++i)
        {
            arrYuanBaoNums[i] = numbers[i];
        }

        lbYuanBaoNum_1.text = arrYuanBaoNums[0];
        lbYuanBaoNum_2.text = arrYuanBaoNums[1];
        lbYuanBaoNum_3.text = arrYuanBaoNums[2];

        // Flower amounts are read only after the costs were accepted, under the same three-part
        // rule.
        string flowerNumbersStr = GameConfigManager.GetConfigDataById("FlowerSpend_FlowerNums");
        if (string.IsNullOrEmpty(flowerNumbersStr))
            return;

        string[] flowerNumbers = UtilTools.Split(flowerNumbersStr, ',');
        if (flowerNumbers.Length != 3)
        {
            return;
        }
        for (int i = 0; i < flowerNumbers.Length; ++i)
        {
            arrFlowerNums[i] = flowerNumbers[i];
        }
    }

    void SetYuanBaoColor()
    {
        long playerYuanBao = Instance.Get<MoneyData>().MIngot;
        GetIsEnoughYuanBao(ref lbYuanBaoNum_1, playerYuanBao, ref bl_isEnough_1);
        GetIsEnoughYuanBao(ref lbYuanBaoNum_2, playerYuanBao, ref bl_isEnough_2);
        GetIsEnoughYuanBao(ref lbYuanBaoNum_3, playerYuanBao, ref bl_isEnough_3);

        SetLbColor(ref lbYuanBaoNum_1, bl_isEnough_1);
        SetLbColor(ref lbYuanBaoNum_2, bl_isEnough_2);
        SetLbColor(ref lbYuanBaoNum_3, bl_isEnough_3);
    }

    /// <summary>
    /// Replaces the label text with a white- or red-wrapped copy of its current text via LabelTool.
    /// </summary>
    void SetLbColor(ref UILabel fUILabel, bool bl)
    {
        if (fUILabel == null)
            return;
        
        string str = fUILabel.text;
        if (bl)
        {
            fUILabel.text = LabelTool.WhiteString(str);
        }
        else
        {
            fUILabel.text = LabelTool.RedString(str);
        }
    }

    /// <summary>
    /// Parses the label text as the cost. Cost 50 with 40 held gives false, and 50 with 50 gives
    /// true, since only a cost strictly above the holdings fails. A null label leaves bl unchanged.
    /// </summary>
    void GetIsEnoughYuanBao(ref UILabel label, long hasMoney, ref bool bl)
    {
        if (label == null)
            return;

        int cost = UtilTools.IntParse(label.text);
        if (cost > hasMoney)
        {
            bl = false;
        }
        else
        {
            bl = true;
        }
    }
    
    /// <summary>
    /// CLEAR events and null units are ignored; only a unit whose m_flag equals CAPITAL_SILVER
    /// recomputes the flags and colours.
    /// </summary>
    void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
    {
        if (mode == RecordMode.CLEAR)
        {
            return;
        }
        if (unit == null)
        {
            return;
        }

        if (unit.m_flag == (int)MoneyData.CapitalType.CAPITAL_SILVER)
        {
            SetYuanBaoColor();
        }
    }
    
    /// <summary>
    /// Replaces any open SystemPrompt with a cancel-style prompt on layer 3 whose OK callback opens
    /// ShopUIPanel.
    /// </summary>
    void ShowNeedBuy()
    {
        string confirmMsg = string.Empty;
        confirmMsg = TextManager.GetUIString("UIpay000022");
        PromptType data = PoolManager.PopObject<PromptType>((int)PoolObjType.PromptType);
        data.layer = 3;
        data.title = TextManager.GetUIString("UI50022");
        data.content = confirmMsg;
        data.style = PromptType.Style.CANCEL;
        data.callback_ok = delegate(PromptType data1)
        {
            GUIManager.ShowView<ShopUIPanel>();
        };
        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }
        GUIManager.ShowView<SystemPrompt>(data);
    }
}
