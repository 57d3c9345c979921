/*
 * Passes money record changes and the server's inscription reply on to the soul-crystal infusion
 * panel. The panel calls the Bind and Regist methods when it is shown and the UnBind and UnRegist
 * methods when it is hidden. Each handler looks up the running panel and does nothing when the
 * panel is absent, so this class keeps no state of its own.
 */
using UnityEngine;
using SysUtils;



public class InscriptionSoulCrystalHandleDataLogic
{
    /// <summary>
    /// Both registration and removal use this constant, so UnRegistCallBack detaches the same
    /// handler that RegistCallBack attached.
    /// </summary>
    private const int CUSTOMMSG_INSCRIPTION_TO_CLIENT = 624;    //符文回包消息号

    /// <summary>
    /// 获取注灵界面
    /// </summary>
    /// <returns>The panel object.</returns>
    private InscriptionSoulCrystalHandlePanel GetPanelObj()
    {
        // The panel is looked up among the running views on every call, so callers get null once
        // it has closed.
        InscriptionSoulCrystalHandlePanel handlePanel = 
            GUIManager.GetViewRuning<InscriptionSoulCrystalHandlePanel>("InscriptionSoulCrystalHandlePanel");
        if (handlePanel != null)
        {
            return handlePanel;
        }
        
        return null;
    }

    #region 绑定和解绑货币数据变动事件

    public void BindCopperDataChanged()
    {
        Instance.Get<MoneyData>().RegistCallback(OnCopperDataChanged);
    }

    /// <summary>
    /// Only the unit with flag 0 is copied into the panel's ownCopperNum. Other units, and any
    /// change that arrives while the panel is closed, are dropped. The copper label is not redrawn
    /// here.
    /// </summary>
    void OnCopperDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
    {
        if (mode == RecordMode.CLEAR || unit == null)
            return;

        //铜
        if (unit.m_flag == 0)
        {
            if (GetPanelObj() != null)
            {
                GetPanelObj().ownCopperNum = unit.DataValue;
            }
        }
    }

    public void UnBindCopperDataChanged()
    {
        Instance.Get<MoneyData>().UnRegistCallback(OnCopperDataChanged);
    }

    public void BindSoulCrystalChanged()
    {
        Instance.Get<MoneyData>().RegistCallback(OnSoulCryStalDataChanged);
    }

    /// <summary>
    /// This uses the same filter as the copper handler, but for the unit with flag 13. The value
    /// goes into curSoulCrystalNum without redrawing the label.
    /// </summary>
    void OnSoulCryStalDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
    {
        if (mode == RecordMode.CLEAR || unit == null)
            return;

        //灵能
        if (unit.m_flag == 13)
        {
            if (GetPanelObj() != null)
            {
                GetPanelObj().curSoulCrystalNum = unit.DataValue;
            }
        }
    }

    public void UnBindSoulCrystalChanged()
    {
        Instance.Get<MoneyData>().UnRegistCallback(OnSoulCryStalDataChanged);
    }

    #endregion

    #region 注册和注销回包消息

    public void RegistCallBack()
    {
        CustomSystem.RegistCustomCallback(CUSTOMMSG_INSCRIPTION_TO_CLIENT, RegistCallBackAndSynData);
    }

    void RegistCallBackAndSynData(VarList args)
    {
        // Fields are read from position 2 onward, starting with the message id. The index is
        // passed on already moved past the id, so payload readers start at the first payload
        // field.
        var index = 2;
        var msgID = (InscriptionMsgDefine.InscriptionServerMsgToClient)args.GetInt(index++);

        switch (msgID)
        {
            case InscriptionMsgDefine.InscriptionServerMsgToClient.S2C_INSCRIPTION_MSG_USE_INS_VALUE_SUCCESS:
                UseSoulCrystalSuccess(args, index);
                break;
        }
    }

    /// <summary>
    /// Handles an accepted infusion. The next int in the reply becomes the panel's
    /// needSoulCrystalNum, both labels are rebuilt from it, and a tip is shown.
    /// </summary>
    void UseSoulCrystalSuccess(VarList args, int index)
    {
        if (GetPanelObj() == null)
            return;
        
        GetPanelObj().needSoulCrystalNum = args.GetInt(index++);
        
        //更新右侧Slider百分比显示
        GetPanelObj().ShowSoulCrystalNum(GetPanelObj().needSoulCrystalNum);
        //更新消耗铜钱数量
        GetPanelObj().HandleCopperNum();
        SystemText.ShowMsgTips(TextManager.GetUIString("UI600028"), PromptType.Style.OK);
        
        // The strengthen panel is optional, and its slider animation runs only when that view is
        // also open.
        InscriptionStrengPanel strengPanel = GUIManager.GetViewRuning<InscriptionStrengPanel>("InscriptionStrengPanel");
        if (strengPanel != null) {
            strengPanel.PlayUISliderAni();
        }
    }

    public void UnRegistCallBack()
    {
        CustomSystem.UnRegistCustomCallback(CUSTOMMSG_INSCRIPTION_TO_CLIENT, RegistCallBackAndSynData);
    }

    #endregion
}
