/*
 * Shows a timed yes/no prompt for moving the player to the opposite nation, listing the conditions
 * and enabling OK only when all are met. OnShow reads the player's properties, picks the opposite
 * nation, starts a 15-count timer and scores the conditions into conditionNum, which the toggle
 * handler and SetBtnState then read. OK, Cancel and timeout each end the prompt by sending
 * CLIENT_CUSTOMSG_CHANGE_NATION with 1 for agree or 0 for disagree. When no button has sent an
 * answer, OnHide sends a disagree itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeCampLittlePanel:IView
{
    
    /// <summary>
    /// Count of met conditions: OnShowCurrentData adds one each for the guild, cd and official
    /// checks (at most 3), and the toggle moves it from 3 to 4; OK is enabled only at 4.
    /// </summary>
    private int conditionNum;
    /// <summary>
    /// Set when a button sends an answer; while false, OnHide sends a disagree.
    /// </summary>
    private bool isSend;
    private UIToggle toggle;
    private UIButton okBtn;
    private UIButton cancelBtn;
    /// <summary>
    /// Taken from OnShow's first argument; only 0 counts as the cd condition being met.
    /// </summary>
    private long cd = -1;
    private int kingCandidate = -1;
    private int mRoleNation = -1;                //玩家的国家
    /// <summary>
    /// Opposite nation sent to the server; stays -1 unless the player is QIN or CHU, and then the
    /// buttons and the timeout send nothing.
    /// </summary>
    private int reverseNation = -1;              //顶替国家
    private string loverName = string.Empty;         //恋人名字
    private int guildPosition = -1;           //帮会职位
    private int mOfficial = -1;
    /// <summary>
    /// Filled in the order lbl1..lbl6, and the code indexes it directly (0 lover, 2 guild, 3 cd, 4
    /// countdown, 5 official) after checking its count equals labelNum.
    /// </summary>
    private List<UILabel> lblList = new List<UILabel>();
    /// <summary>
    /// Member values match the 0/1 agree flag passed to SendCustom.
    /// </summary>
    private enum Result
    {
        Disagree,
        Agree,
    }
    static readonly string NAME = "ChangeCampLittlePanel";
    /// <summary>
    /// Start value of the countdown, shown on lbl5 with an "s" suffix.
    /// </summary>
    static readonly int time = 15;
    static readonly int labelNum = 6;
    public ChangeCampLittlePanel()
        : base(NAME)
    {
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
        isPop = true;
        bAdaptUIZ = true;
    }
    public override void OnStart()
    {
        
        // The order of these adds fixes the indexes the other methods use.
        UILabel lbl1 = GetChild<UILabel>("Controller/lbl1");
        lblList.Add(lbl1);
        UILabel lbl2 = GetChild<UILabel>("Controller/lbl2");
        lblList.Add(lbl2);
        UILabel lbl3 = GetChild<UILabel>("Controller/lbl3");
        lblList.Add(lbl3);
        UILabel lbl4 = GetChild<UILabel>("Controller/lbl4");
        lblList.Add(lbl4);
        UILabel lbl5 = GetChild<UILabel>("Controller/lbl5");
        lblList.Add(lbl5);
        UILabel lbl6 = GetChild<UILabel>("Controller/lbl6");
        lblList.Add(lbl6);
        toggle = GetChild<UIToggle>("Controller/Toggle");
        okBtn = GetChild<UIButton>("Controller/OKBtn");
        cancelBtn = GetChild<UIButton>("Controller/CancelBtn");
    }
    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // The argument must be an object[] whose item 0 is a boxed long and item 1 a boxed int, or
        // the unboxing casts throw; a null array returns before any timer starts.
        object[] objs = (object[])arge;
        if (objs == null)
            return;
        //获得角色等级，国家，恋人，帮派，官职
        QueryPlayerProperty();
        //配置反国家
        if (mRoleNation == (int)NationData.Nation.QIN)
        {
            // QIN (1) maps to CHU (2) and back.
            reverseNation = (int)NationData.Nation.CHU;
        }
        else if(mRoleNation == (int)NationData.Nation.CHU)
        {
            reverseNation = (int)NationData.Nation.QIN;
        }

        //倒计时
        if (TimerManager.IsHaveTimer("OnCountDown"))
        {
            // Removing a running timer of the same name keeps a single countdown active.
            TimerManager.DestroyTimer("OnCountDown");
        }
        TimerManager.AddTimerCount("OnCountDown", time, CountDown, new object[0]);
        //获得参数
        cd = (long)objs[0];                                                          //cd计时
        kingCandidate = (int)objs[1];                                                //王位身份

        SetToggleState();                                                          //toggle状态
        OnShowCurrentData();
    }

    /// <summary>
    /// Runs on each tick with the remaining count; at 0 or below it sends a disagree for
    /// reverseNation and closes the panel, so an unanswered prompt counts as a refusal.
    /// </summary>
    private void CountDown(int count, object[] args)
    {
        if (lblList != null && lblList.Count == labelNum)
        {
            UILabel lbl5 = lblList[4];
            if (lbl5 != null)
            {
                if (count > 0)
                {
                    lbl5.text = UtilTools.StringBuilder(count, "s");
                }
                else
                {
                    //进入回调并关闭界面
                    if(reverseNation != -1)
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_CHANGE_NATION, 2, 0, reverseNation);
                    if (GUIManager.HasView<ChangeCampLittlePanel>())
                    {
                        GUIManager.DestroyView<ChangeCampLittlePanel>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获得当前玩家信息
    /// </summary>
    private void QueryPlayerProperty()
    {
        // If the role or its data object is missing, the fields keep their earlier values (-1, or
        // empty for loverName).
        if (ObjectManager.mRole != null&&ObjectManager.mRole.mDataObject != null)
        {
            ObjectManager.mRole.mDataObject.QueryPropInt("Nation", ref mRoleNation);
            ObjectManager.mRole.mDataObject.QueryPropStringW("LoverName", ref loverName);
            ObjectManager.mRole.mDataObject.QueryPropInt("GuildPosition", ref guildPosition);
            ObjectManager.mRole.mDataObject.QueryPropInt("NationPost", ref mOfficial);
        }
    }

    /// <summary>
    /// toggle状态
    /// </summary>
    void SetToggleState()
    {
        if (toggle != null)
        {
            // Ticking moves conditionNum from 3 to 4 and unticking from 4 to 3; with fewer than
            // three conditions met the toggle changes nothing, so OK stays disabled.
            toggle.onChange.Add(new EventDelegate(() =>
            {
                if (toggle.value)
                {
                    if (conditionNum == 3)
                    {
                        conditionNum++;
                    }
                    SetBtnState();

                }
                else
                {
                    if (conditionNum == 4)
                    {
                        conditionNum--;
                    }
                    SetBtnState();
                }
            }));
        }
    }
    /// <summary>
    /// btn状态
    /// </summary>
    void SetBtnState()
    {
        if (okBtn != null)
        {
            // okBtn is only switched when its Background child carries a UISprite.
            UISprite okBtnSprite = okBtn.transform.FindChild("Background").GetComponent<UISprite>();
            if (okBtnSprite != null)
            {
                if (conditionNum == 4)
                {
                    okBtn.isEnabled = true;
                }
                else
                {
                    okBtn.isEnabled = false;
                }
            }
        }
    }

    void OnShowCurrentData()
    {
        // Reset before recounting so an earlier count is not carried over.
        conditionNum = 0;
        if (lblList != null && lblList.Count == labelNum)
        {
            //恋人身份
            UILabel lbl1 = lblList[0];
            if (lbl1 != null)
            {
                // The lover label only shows the name and adds nothing to conditionNum.
                lbl1.text = string.Format(TextManager.GetUIString("Ui_ChangeCamp8"), loverName);
            }
            //帮派类型
            UILabel lbl3 = lblList[2];
            if (lbl3 != null)
            {
                // A non-zero guild position counts as met and hides the red warning label.
                if (guildPosition != 0)
                {
                    lbl3.gameObject.SetActive(false);
                    conditionNum++;
                }
                else
                {
                    lbl3.gameObject.SetActive(true);
                    lbl3.color = Color.red;
                }
            }
            //cd
            UILabel lbl4 = lblList[3];
            if (lbl4 != null)
            {
                if (cd == 0)
                {
                    lbl4.gameObject.SetActive(false);
                    conditionNum++;
                }
                else
                {
                    lbl4.gameObject.SetActive(true);
                    lbl4.color = Color.red;
                }
            }
            //职位
            UILabel lbl6 = lblList[5];
            if (lbl6 != null)
            {
                // Met only when mOfficial and kingCandidate are both 0; e.g. guildPosition 3, cd
                // 0, mOfficial 0 and kingCandidate 0 give conditionNum 3, and ticking the toggle
                // then enables OK.
                if (mOfficial == 0)
                {
                    if (kingCandidate == 0)
                    {
                        lbl6.gameObject.SetActive(false);
                        conditionNum++;
                    }
                    else
                    {
                        lbl6.gameObject.SetActive(true);
                        lbl6.color = Color.red;
                    }
                }
                else
                {
                    lbl6.gameObject.SetActive(true);
                    lbl6.color = Color.red;
                }
            }
        }
        // The count here is at most 3, so OK starts disabled.
        SetBtnState();
    }
    public override void OnClick(GameObject sender, object param)
    {
        // Both buttons set isSend before sending so OnHide does not send again; the third
        // SendCustom argument is 0 for disagree and 1 for agree.
        if (sender.Equals(cancelBtn.gameObject))
        {
            //Result: Disagree
            if (reverseNation != -1)
            {
                isSend = true;
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_CHANGE_NATION, 2, 0, reverseNation);
            }
            if (GUIManager.HasView<ChangeCampLittlePanel>())
            {
                GUIManager.DestroyView<ChangeCampLittlePanel>();
            }
        }
        else if (sender.Equals(okBtn.gameObject))
        {
            //Result: Agree
            if (reverseNation != -1)
            {
                
                isSend = true;
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_CHANGE_NATION, 2, 1, reverseNation);
            }
            if (GUIManager.HasView<ChangeCampLittlePanel>())
            {
                GUIManager.DestroyView<ChangeCampLittlePanel>();
            }
        }
    }
    public override void OnHide()
    {
        // Covers closing without a button press; the timer is then removed so no tick fires after
        // hiding.
        if (!isSend)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_CHANGE_NATION, 2, 0, reverseNation);
        }
        if (TimerManager.IsHaveTimer("OnCountDown"))
        {
            TimerManager.DestroyTimer("OnCountDown");
        }
        base.OnHide();
    }

    public override void OnDestroy()
    {
        lblList.Clear();
        toggle = null;
        okBtn = null;
        cancelBtn = null;
        
        base.OnDestroy();
    }

}
