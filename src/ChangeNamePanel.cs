/*
 * Runs a two-step rename dialog. The player types a name or generates one at random in the input
 * panel. The first OK press checks the name locally and switches to the submit panel with a tip,
 * and a second OK press sends the rename request. OnStart finds the child widgets, reads the
 * length cap from config and registers ReceiveMsg as a custom-message callback; Clear, called by
 * OnDestroy, detaches the input events and unregisters it. createStrNewName holds the candidate
 * name for the input handlers, the buttons and the send step, and mCanSubmit carries the check
 * result from the first OK press to the second.
 */
using UnityEngine;

public class ChangeNamePanel : IView
{
    UIButton mBtnOk;
    UIButton mBtnCancel;
    UIButton mBtnRandom;
    UIButton mBtnClose;

    UIInput mInputName;
    UILabel mLabelTip;

    GameObject mPanelInput;
    GameObject mPanelSubmit;
    /// <summary>
    /// Set by the first OK press, true only when the name passed every local check, and cleared by
    /// a server failure. The second OK press sends the request only while it is true; otherwise it
    /// returns to the input panel.
    /// </summary>
    bool mCanSubmit = false;
    /// <summary>
    /// OnStart replaces this default with the MaxCreateNameLegth config value, so 7 only holds
    /// until OnStart runs.
    /// </summary>
    int mMaxInputLength = 7;
    /// <summary>
    /// Candidate name, cut to mMaxInputLength by the input handlers and cut again before sending.
    /// Cancel in the input panel empties it, and the random-name callback overwrites it.
    /// </summary>
    string createStrNewName = string.Empty;

    public const int ITEM_CHAGE_NAME = 382;//改名道具的ID

    /// <summary>
    /// Passes the view name to the IView base and calls Clear. On a new instance Clear only nulls
    /// the widget fields and unregisters the callback.
    /// </summary>
    public ChangeNamePanel()
        : base("ChangeNamePanel")
    {
        Clear();
    }

    /// <summary>
    /// Failure reasons from a SC_CHANGE_NAME_RETURN_FAILED reply. ReceiveMsg casts the raw code to
    /// this enum and picks a tip for each value. Codes with no case there, such as 1, keep the
    /// generic text that includes the raw number.
    /// </summary>
    public enum TIPS_VALID_CHANGENAME
    {
        TIPS_VALID_CHANGENAME_LIMIT_TIMES = 0,  /* 名字修改次数上限 */
        TIPS_VALID_CHANGENAME_IN_TEAM = 2,  /* 在组队状态下不能修改 */
        TIPS_VALID_CHANGENAME_COOLING = 3,  /* 名字修改冷却时间未到 */
        TIPS_VALID_CHANGENAME_NOT_NULL = 4,  /* 字符串为空*/
        TIPS_VALID_CHANGENAME_SOLONG = 5,  /* 字符串过长 */
        TIPS_VALID_CHANGENAME_NO_DIFF = 6,  /* 新旧字符串相同*/
        TIPS_VALID_CHANGENAME_NOT_VALID = 7,  /* 字符串包含敏感字符不合法 */
        TIPS_VALID_CHANGENAME_EXIST = 8,  /* 字符串包含已经存在的名字 */
        TIPS_VALID_CHANGENAME_NO_MONEY = 9,  /* 金钱不够支付费用 */
        TIPS_VALID_CHANGENAME_NO_ITEM = 10,  /* 道具不足 */
        TIPS_VALID_CHANGENAME_REPEAT = 11,  /* 重复更改,一个订单请求需要两次才能完成 */
        TIPS_VALID_CHANGENAME_FAIL_RETURN_MONEY = 12,   /* 修改失败请求退款 服务器端返回*/
        TIPS_VALID_CHANGENAME_GUILD_FIGHTING = 13,	/* 帮会战进行中 */
        TIPS_VALID_CHANGENAME_GUILD_IMPEACH = 14,	/* 帮会弹劾中 */
        TIPS_VALID_CHANGENAME_KING_VOTE = 15,	/* 皇城战投票中 */
        TIPS_VALID_CHANGENAME_PVP = 16,	/* 决斗场决斗中 */
        TIPS_VALID_CHANGENAME_ACTION_MUTEX = 17,	/* 当前正在参加的活动与改名互斥 */
    }

    /// <summary>
    /// Sub-message ids sent with CLIENT_CUSTOMSG_CHANGE_NAME; OnClick sends only BEGIN_CHANGE.
    /// </summary>
    public enum SUBMESSAGE_TYPE_CHANGE_NAME
    {
        CS_CHANGE_NAME_REQUEST_COOL		= 0,	/* 改名冷却时间请求*/
        CS_CHANGE_NAME_BEGIN_CHANGE		= 1,	/* 发起改名请求 */
    }

	/// <summary>
	/// Result codes that ReceiveMsg reads from argument 2 of the reply. COOL has no branch there,
	/// so such a reply changes nothing on the panel.
	/// </summary>
	public enum SC_CHANGE_NAME_RETURN
    {
        SC_CHANGE_NAME_RETURN_SUCCESS	= 0,	/* 改名成功 */
        SC_CHANGE_NAME_RETURN_FAILED	= 1,	/* 改名失败 */	
        SC_CHANGE_NAME_RETURN_COOL		= 2,	/* 冷却时间未到 */
    }

    /// <summary>
    /// Detaches the input's change and submit handlers before dropping the widget references, so
    /// the input no longer calls into this instance, then unregisters the message callback.
    /// createStrNewName and mCanSubmit are left unchanged.
    /// </summary>
    public void Clear()
    {
        if (mInputName != null)
        {
            mInputName.onChange.Clear();
            mInputName.onSubmit.Clear();
        }
        mBtnOk = null;
        mBtnCancel = null;
        mBtnRandom = null;
        mBtnClose = null;
        mInputName = null;
        mPanelInput = null;
        mPanelSubmit = null;
        mLabelTip = null;
        UnBindCallBack();
    }

    public override void OnStart()
    {
        base.OnStart();

        // The configured cap replaces the default before any input handler can run.
        mMaxInputLength = UtilTools.IntParse(GameConfigManager.GetConfigDataById("MaxCreateNameLegth"));
        mBtnOk = this.GetChild<UIButton>("btnSure");
        mBtnCancel = this.GetChild<UIButton>("btnCancel");
        mBtnClose = this.GetChild<UIButton>("btnClose");

        mPanelInput = this.GetChild("panelInput");
        mBtnRandom = this.GetChild<UIButton>("panelInput/btnRandName");
        mInputName = this.GetChild<UIInput>("panelInput/inputName");
        // Added here and removed in Clear. OnStart must run before any button is clicked, because
        // OnClick dereferences these widget fields.
        mInputName.onChange.Add(new EventDelegate(NameInputChange));
        mInputName.onSubmit.Add(new EventDelegate(NameSubmit));
        mInputName.defaultText = string.Empty;

        mPanelSubmit = this.GetChild("panelSubmit");
        mLabelTip = this.GetChild<UILabel>("panelSubmit/lblTip");

        // Pairs with UnBindCallBack in Clear, which OnDestroy calls.
        BindCallBack();
    }

    /// <summary>
    /// Copies the field into createStrNewName on each edit, cut to mMaxInputLength, without
    /// changing the visible text. With a cap of 7, typing abcdefghi leaves the field as typed and
    /// stores abcdefg. An emptied field leaves the stored name at its last non-empty value.
    /// </summary>
    void NameInputChange()
    {
        if (mInputName != null && !string.IsNullOrEmpty(mInputName.value))
        {
            createStrNewName = mInputName.value;
            if (mInputName.value.Length > mMaxInputLength)
            {
                createStrNewName = mInputName.value.Substring(0, mMaxInputLength);
            }
        }
    }

    /// <summary>
    /// Applies the same cut as NameInputChange and also writes the shortened name back into the
    /// field, so the visible text matches what will be sent.
    /// </summary>
    void NameSubmit()
    {
        if (!string.IsNullOrEmpty(mInputName.value))
        {
            createStrNewName = mInputName.value;
            if (mInputName.value.Length > mMaxInputLength)
            {
                createStrNewName = mInputName.value.Substring(0, mMaxInputLength);
                mInputName.value = createStrNewName;
            }
        }
    }

    void BindCallBack()
    {
        CustomSystem.RegistCustomCallback(1103, ReceiveMsg);
    }

    void UnBindCallBack()
    {
        CustomSystem.UnRegistCustomCallback(1103, ReceiveMsg);
    }

    /// <summary>
    /// Static so it outlives the destroyed panel. ReChooseRole reads it and does nothing while it
    /// is empty.
    /// </summary>
    static string s_strNewName = string.Empty;
    /// <summary>
    /// Handles the server's rename reply. Argument 2 is the result code; argument 3 is the new name
    /// on success or the failure reason on failure.
    /// </summary>
    void ReceiveMsg(SysUtils.VarList args)
    {
        if (args == null || args.GetCount() < 2)
        {
            return;
        }
        int sub = 0;
        sub = args.GetInt(2);

        // The new name is stored in the static field before the panel is destroyed, because
        // ReChooseRole runs later from the modal tip's callback, after this instance is gone.
        if (sub == (int)SC_CHANGE_NAME_RETURN.SC_CHANGE_NAME_RETURN_SUCCESS)
        {
            string resname = args.GetString(3);
            s_strNewName = resname;
            ClosePanel();
            ShowChangeNameTip();
        }
        else if ((int)SC_CHANGE_NAME_RETURN.SC_CHANGE_NAME_RETURN_FAILED == sub)
        {
            int errorcode = 0;
            errorcode = args.GetInt(3);
            TIPS_VALID_CHANGENAME reason = (TIPS_VALID_CHANGENAME)errorcode;

            string strtip = string.Empty;
            // Generic text with the raw code, kept when the reason matches no case below.
            strtip = "change name failed, error code = " + errorcode;
            switch (reason)
            {
                // Each known reason picks a localized string. REPEAT shares the text used for
                // EXIST, and NOT_VALID uses the same ErrorCode21109 text as the local filter check
                // in OnClick.
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_EXIST:
                    {
                        strtip = TextManager.GetUIString("UI470003");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_IN_TEAM:
                    {
                        strtip = TextManager.GetUIString("UI470007");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_LIMIT_TIMES:
                    {
                        strtip = TextManager.GetUIString("UI470008");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_NOT_VALID:
                    {
                        strtip = TextManager.GetString("ErrorCode21109");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_SOLONG:
                    {
                        strtip = TextManager.GetUIString("UI470010");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_NOT_NULL:
                    {
                        strtip = TextManager.GetUIString("UI470009");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_NO_ITEM:
                    {
                        strtip = TextManager.GetUIString("UI470011");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_NO_MONEY:
                    {
                        strtip = TextManager.GetUIString("UI470012");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_REPEAT:
                    {
                        strtip = TextManager.GetUIString("UI470003");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_FAIL_RETURN_MONEY:
                    {
                        strtip = TextManager.GetUIString("UI470013");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_NO_DIFF:
                    {
                        strtip = TextManager.GetUIString("UI470014");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_GUILD_FIGHTING:
                    {
                        strtip = TextManager.GetUIString("UI470015");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_GUILD_IMPEACH:
                    {
                        strtip = TextManager.GetUIString("UI470016");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_KING_VOTE:
                    {
                        strtip = TextManager.GetUIString("UI470017");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_PVP:
                    {
                        strtip = TextManager.GetUIString("UI470018");
                    }
                    break;
                case TIPS_VALID_CHANGENAME.TIPS_VALID_CHANGENAME_ACTION_MUTEX:
                    {
                        strtip = TextManager.GetUIString("UI470019");
                    }
                    break;
                default:
                    break;
            }
            // With mCanSubmit cleared, the next OK press in the submit panel goes back to the
            // input panel instead of sending again.
            mCanSubmit = false;
            ShowTipPanel(strtip);
        }
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    public override void OnHide()
    {
        base.OnHide();
    }


    public override void OnDestroy()
    {

        Clear();
        base.OnDestroy();
    }

    /// <summary>
    /// Matches the sender against each button. What OK does depends on which sub-panel is visible:
    /// in the input panel it checks the name, in the submit panel it sends it.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if(sender == mBtnOk.gameObject)
        {
            if(mPanelInput.gameObject.activeSelf)
            {
                string curName = string.Empty;
                string tip = string.Empty;
                if (ObjectManager.mRole != null)
                {
                    curName = ObjectManager.mRole.Name;
                }
                // Checks run in order and stop at the first failure: empty name, same as the
                // current role name, then filtered words. Only a name passing all three sets
                // mCanSubmit. With no role, curName stays empty, so the sameness check cannot
                // match a non-empty name.
                if (createStrNewName.Length == 0)
                {
                    tip = TextManager.GetString("sys_create_failure_1");
                    mCanSubmit = false;
                }
                else if (curName.Equals(createStrNewName))
                {
                    tip = TextManager.GetUIString("UI470003");
                    mCanSubmit = false;
                }
                else if (FilterManager.IsContainFilterWords(createStrNewName))
                {
                    tip = TextManager.GetString("ErrorCode21109");
                    mCanSubmit = false;
                }
                else
                {
                    tip = TextManager.GetUIString("UI470002");
                    mCanSubmit = true;
                }
                
                // Every outcome, pass or fail, moves to the submit panel with its tip; the next OK
                // or Cancel press decides what follows.
                ShowTipPanel(tip);
            }
            else if (mPanelSubmit.gameObject.activeSelf)
            {
                if (!mCanSubmit)
                {
                    ShowInputPanel();
                    return;
                }

                // Cut again here so the sent name is never longer than mMaxInputLength, whichever
                // path set it.
                if (createStrNewName.Length > mMaxInputLength)
                {
                    createStrNewName = createStrNewName.Substring(0,mMaxInputLength);
                }
                // The name goes out as a WideString with the BEGIN_CHANGE sub-message. The panel
                // stays on the submit view until ReceiveMsg handles a reply.
                WideString wName = WideString.ToWideString(createStrNewName);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_CHANGE_NAME, new object[] { (int)SUBMESSAGE_TYPE_CHANGE_NAME.CS_CHANGE_NAME_BEGIN_CHANGE, wName });
            }
        }
        else if (sender == mBtnRandom.gameObject)
        {
            // Sex stays 0 when there is no role or no model info. The callback checks mInputName
            // because Clear may have nulled it before the generated name comes back.
            int nsex = 0;
            if (ObjectManager.mRole != null)
            {
                ModelInfo modelInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
                if (modelInfo != null)
                    nsex = modelInfo.iSex;
            }
            CreateRolePanel.RandomName(nsex, mInputName.value, (string strNewName) =>
            {
                if (mInputName != null)
                {
                    mInputName.value = strNewName;
                    createStrNewName = mInputName.value;
                }
            });
        }
        else if (sender == mBtnCancel.gameObject)
        {
            // In the input panel Cancel empties both the field and the stored name. In the submit
            // panel it returns to editing without clearing the name.
            if (mPanelInput.gameObject.activeSelf)
            {
                mInputName.value = string.Empty;
                createStrNewName = mInputName.value;
            }
            else if (mPanelSubmit.gameObject.activeSelf)
            {
                ShowInputPanel();
            }
        }
        else if (sender == mBtnClose.gameObject)
        {
            ClosePanel();
        }
    }

    /// <summary>
    /// The two sub-panels are shown one at a time, and the visible one decides what OK and Cancel
    /// do.
    /// </summary>
    void ShowTipPanel(string strTip)
    {
        mLabelTip.text = strTip;
        mPanelInput.gameObject.SetActive(false);
        mPanelSubmit.gameObject.SetActive(true);
    }

    void ShowInputPanel()
    {
        mPanelInput.gameObject.SetActive(true);
        mPanelSubmit.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys this view through GUIManager and plays a UI sound.
    /// </summary>
    void ClosePanel()
    {
        GUIManager.DestroyView<ChangeNamePanel>();
        SoundControl.PlayUIAudio(2);
    }



    /// <summary>
    /// Callback of the modal tip from ShowChangeNameTip. Stores the new name as both the
    /// auto-chosen login name and the connection role name, then asks Game to re-choose the role.
    /// Nothing happens unless a successful reply has set s_strNewName.
    /// </summary>
    public static void ReChooseRole()
    {
        if (!string.IsNullOrEmpty(s_strNewName))
        {
            LoginStage.mstrAutoChooseName = s_strNewName;
            ConnectStage.mstrRoleName = s_strNewName;
            Instance.Get<Game>().ReChooseRole();
        }
        
    }

    /// <summary>
    /// Opens a modal tip with the success text, passing 5 as the first argument to
    /// SystemWaitPanel.Start and ReChooseRole as the callback.
    /// </summary>
    public static void ShowChangeNameTip()
    {
        string strtip = string.Empty;
        strtip = TextManager.GetUIString("UI470005");
        SystemWaitPanel.Start(5, SystemWaitPanel.PANEL_TYPE.TYPE_TIPS_MODAL, strtip, ReChooseRole);
    }

}
