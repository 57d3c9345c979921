/*
 * Shows the nation-war camp panel, with flag counts, the main flag's health, both sides' logos and
 * the enter or exit button, plus a choice between the attack and the defense buff. OnShow redraws
 * from NationData and subscribes to the pillar and buff callbacks of NWMessageHandle, and OnHide
 * removes both again, so the two must stay paired. Clicks send nation-battle commands to the
 * server. Leaving first goes through a SystemPrompt, and a buff choice is applied only when the
 * server's reply comes back through OnBuffCallBack.
 */
using SysUtils;
using UnityEngine;
/// <summary>
/// 国战选择阵营界面
/// </summary>
public class NWarSelectNationPanel : IView
{
    private UIButton closedBtn;
    private UIButton enterBtn;
    private UIButton exitBtn;
    private UISlider mainFlagBloodSlider;
    private UILabel defendFlagCountLbl;
    private UILabel attackFlagCountLbl;
    private UISprite defendNationIcon;       //大本营所属阵营图标
    private UISprite attackNationIcon1;      //进攻方所属阵营图标
    private UISprite atkBuff;
    private UISprite defBuff;
    private UISprite atkSelected;
    private UISprite defSelected;

    /// <summary>
    /// True only inside the nation-war scene; buff clicks are ignored while it is false.
    /// </summary>
    private bool canUseBuff;


    public NWarSelectNationPanel()
        : base("NWarSelectNationPanel")
    {
        // Sets maskSize to 1040 by 590 through one reused Vector3.
        bEarlyZ = true;
        Vector3 _tmpPos = Vector3.zero;
        isHideMainView = true;

        _tmpPos.x = 1040;
        _tmpPos.y = 590;
        maskSize = _tmpPos;
    }

    public override void OnStart()
    {
        //此处为了区分其他状态的国战，才获取的component组件
        enterBtn = this.GetChild<UIButton>("component/EnterButton");
        exitBtn = this.GetChild<UIButton>("component/ExitButton");
        closedBtn = this.GetChild<UIButton>("BG/BtnClose");
        mainFlagBloodSlider = this.GetChild<UISlider>("min/flagPer");
        defendFlagCountLbl = this.GetChild<UILabel>("min/defendFlagCount");
        attackFlagCountLbl = this.GetChild<UILabel>("min/attackFlagCount");
        defendNationIcon = this.GetChild<UISprite>("BG/defendLogo");
        attackNationIcon1 = this.GetChild<UISprite>("BG/attackLogo1");
        atkBuff = this.GetChild<UISprite>("component/attackBuff");
        defBuff = this.GetChild<UISprite>("component/defenseBuff");
        atkSelected = this.GetChild<UISprite>("component/attackStd");
        defSelected = this.GetChild<UISprite>("component/defenseStd");
    }

    /// <summary>
    /// Shows default values of 5 defending flags, 0 attacking flags and a full slider until
    /// OnRefreshPillarInfo brings real numbers. Inside the war scene it shows the exit button and
    /// the current buff; outside it shows the enter button with both buffs greyed.
    /// </summary>
    void UpdateView()
    {
        defendFlagCountLbl.text = "5";
        attackFlagCountLbl.text = "0";
        mainFlagBloodSlider.value = 1;
        ShowNationLogo();

        if (NationData.BInNationWarFightScene())
        {
            enterBtn.gameObject.SetActive(false);
            exitBtn.gameObject.SetActive(true);
            AshingBuff(false);
            // canUseBuff stays true even when Buff greys both icons because no buff is chosen yet,
            // so a first selection can still be sent.
            canUseBuff = true;
            Buff();
        }
        else
        {
            enterBtn.gameObject.SetActive(true);
            exitBtn.gameObject.SetActive(false);
            canUseBuff = false;
            AshingBuff(true);
        }
    }

    //显示对应国家的图标
    void ShowNationLogo()
    {
        // The defending and attacking logos always use the same two sprite names and only trade
        // places depending on whether QIN defends.
        if (NationData.DefendNation == (int)NationData.Nation.QIN)
        {
            defendNationIcon.spriteName = "qi";
            attackNationIcon1.spriteName = "chu";
        }
        else
        {
            defendNationIcon.spriteName = "chu";
            attackNationIcon1.spriteName = "qi";
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        UpdateView();

        // Subscribed on every show and removed in OnHide, so each show holds a single
        // registration.
        NWMessageHandle.refreshPillarCallBack.AppendCalls(OnRefreshPillarInfo);
        NWMessageHandle.NationWarBuffCallBack.AppendCalls(OnBuffCallBack);
    }

    public override void OnHide()
    {
        base.OnHide();
        NWMessageHandle.refreshPillarCallBack.RemoveCalls(OnRefreshPillarInfo);
        NWMessageHandle.NationWarBuffCallBack.RemoveCalls(OnBuffCallBack);
    }

    public override void OnDestroy()
    {
        this.closedBtn = null;
        this.enterBtn = null;
        this.exitBtn = null;
        this.mainFlagBloodSlider = null;
        this.defendFlagCountLbl = null;
        this.attackFlagCountLbl = null;
        this.defendNationIcon = null;
        this.attackNationIcon1 = null;
        this.atkBuff = null;
        this.defBuff = null;
        this.atkSelected = null;
        this.defSelected = null;
        base.OnDestroy();
    }

    #region CallBack
    /// <summary>
    ///  “提示框”回调操作
    /// </summary>
    /// <param name="view"></param>
    /// 退出阵营提示框中确认按钮的回调函数
    /// 请求退出阵营
    /// <param name="args"></param>
    void OnCallPrompt(IView view, params object[] args)
    {
        // Fills the shared SystemPrompt with a pooled PromptType with a cancel button, so the
        // leave request is sent only from the confirm callback.
        SystemPrompt prompt = view as SystemPrompt;
        if (prompt != null)
        {
            // 设置提示界面的内容
            PromptType content = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
            content.layer = 3;
            content.title = TextManager.GetUIString("UI30108");
            content.content = TextManager.GetString("ui_nationWar_020");
            content.style = PromptType.Style.CANCEL;
            content.callback_ok = OnCallPromptConfirm;//提示框确认回调
            prompt.UpdateContent(content);
        }
    }

    void OnCallPromptConfirm(PromptType type)
    {
        /// 请求退出国战
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, new object[] { (int)ENationBattleCommand.NationBattleCommand_LeaveNationWar });
        Hiding();
    }
    #endregion


    /// <summary>
    /// Each branch compares against a cached button's GameObject, so every one of these references
    /// has to be set by OnStart before the first click.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == enterBtn.gameObject)
        {
            /// 天下攻防，请求进入那个阵营
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, new object[] { (int)ENationBattleCommand.NationBattleCommand_GoIn, NationData.DefendNation });
            Hiding();
        }
        else if (sender == exitBtn.gameObject)
        {
            // Creates the prompt if it does not exist yet, then fills it in through OnCallPrompt.
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }
            GUIManager.CallViewFunc<SystemPrompt>(OnCallPrompt);
        }
        else if (sender == closedBtn.gameObject)
        {
            Hiding();
        }
        else if (sender == atkBuff.gameObject)
        {
            if (!canUseBuff)
            {
                return;     //灰化时，屏蔽事件
            }
            // Selecting the buff that is already active sends nothing.
            if (NationData.BuffType == NationData.NationWarBuffType.ATTACK)
            {
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, new object[] { (int)ENationBattleCommand.NationBattleCommand_SelectBuff, (int)NationData.NationWarBuffType.ATTACK });
        }
        else if (sender == defBuff.gameObject)
        {
            if (!canUseBuff)
            {
                return;     //灰化时，屏蔽事件
            }
            if (NationData.BuffType == NationData.NationWarBuffType.DEFENSE)
            {
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, new object[] { (int)ENationBattleCommand.NationBattleCommand_SelectBuff, (int)NationData.NationWarBuffType.DEFENSE });
        }
    }

    #region message

    /// <summary>
    /// 获取国战总水晶信息
    /// </summary>
    //以防数据混乱，在做信息提取时，要添加错误检查
    private void OnRefreshPillarInfo(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        
        VarList info = args[0] as VarList;
        if (info == null)
        {
            return;
        }

        int count = info.GetCount();
        // Expects five header values followed by records of six values each. For example, a count
        // of 17 gives records at 5 and 11, while 12 fails the check and is logged.
        if (count < 5 || (count - 5) % 6 != 0)
        {
            LogSystem.Log("NationWarPillarInfo dataFormat Error");
            return;
        }

        // Header indices 3 and 4 hold the attacking and defending flag counts.
        attackFlagCountLbl.text = info.GetInt(3).ToString();
        defendFlagCountLbl.text = info.GetInt(4).ToString();

        // Only the first record of the flag type sets the slider; records after it are not read.
        for (int i = 5; i < count; i += 6)
        {
            int type = info.GetInt(i);
            if (type == (int)MapTag.MapTag_Flag)
            {
                int current = info.GetInt(i + 1);
                int max = info.GetInt(i + 2);
                if (max == 0)
                {
                    mainFlagBloodSlider.value = 1;
                }
                else
                {
                    // Health ratio, for example 300 of 1200 gives 0.25. A max of 0 shows a full
                    // bar instead of dividing by zero.
                    mainFlagBloodSlider.value = current / (float)max;
                }
                break;
            }
        }
    }
    #endregion

    #region NWarBuff

    /// <summary>
    /// Passing true greys both buff icons and passing false makes them white; either way both
    /// selection markers are hidden.
    /// </summary>
    void AshingBuff(bool result)
    {
        if (atkBuff != null)
            atkBuff.color = result ? ColorDefine.Grey : ColorDefine.White;
        if (defBuff != null)
            defBuff.color = result ? ColorDefine.Grey : ColorDefine.White;

        if (atkSelected != null)
            atkSelected.gameObject.SetActive(false);
        if (defSelected != null)
            defSelected.gameObject.SetActive(false);
    }

    /// <summary>
    /// Draws the stored buff: with no buff both icons are grey, otherwise both are white and only
    /// the marker of the active side is shown.
    /// </summary>
    void Buff()
    {
        if (NationData.BuffType == NationData.NationWarBuffType.NULL)
        {
            AshingBuff(true);
        }
        else if (NationData.BuffType == NationData.NationWarBuffType.ATTACK)
        {
            if (atkBuff != null)
                atkBuff.color = ColorDefine.White;
            if (defBuff != null)
                defBuff.color = ColorDefine.White;

            if (atkSelected != null)
                atkSelected.gameObject.SetActive(true);
            if (defSelected != null)
                defSelected.gameObject.SetActive(false);
        }
        else if (NationData.BuffType == NationData.NationWarBuffType.DEFENSE)
        {
            if (atkBuff != null)
                atkBuff.color = ColorDefine.White;
            if (defBuff != null)
                defBuff.color = ColorDefine.White;

            if (atkSelected != null)
                atkSelected.gameObject.SetActive(false);
            if (defSelected != null)
                defSelected.gameObject.SetActive(true);
        }
    }

    private void OnBuffCallBack(params object[] args)
    {
        // Expects exactly two arguments: the VarList, then the index of the result field inside
        // it.
        if (args == null || args.Length != 2)
        {
            return;
        }
        VarList varList = args[0] as VarList;
        if (varList == null)
        {
            return;
        }
        int argsOffset = (int)args[1];

        int result = varList.GetInt(argsOffset++);
        // A result of 1 means the choice was accepted; the buff type is read from the next field,
        // stored in NationData, and redrawn.
        if (result == 1)
        {
            NationData.SetNationWarBuff((NationData.NationWarBuffType)varList.GetInt(argsOffset++));
            Buff();
        }
    }
    #endregion
}
