/*
 * Shows two nation panels fed by paged server replies. NationOperateLog asks NationInfoManager for
 * the operation log, collects pages in order, and fills a grid once the last page arrives. Each
 * row is formatted by ParsingLogContent into a localized string keyed by the log type.
 * NationSelectionPanel lists applicants for an official selection in the same paged way and offers
 * look and vote buttons on each row. Its apply button stays disabled until the self-info reply
 * allows it. Both views register their manager callbacks in OnShow and remove them in OnHide, so
 * replies are handled only while the view is shown.
 */
using System;
using System.Collections.Generic;

using SysUtils;

using UnityEngine;

// 国家操作日志
public class NationOperateLog : NationInfoSubUI
{
    // 单条操作日志
    public class NationOperateUnit
    {
        /// <summary>
        /// type selects both the parsing rule and the "nation_record_" text key; time is converted
        /// to a DateTime for the month, day, hour and minute fields.
        /// </summary>
        public NationData.ENationOfficialOTPLogType type;
        public long time;
        public string content;
    }
    private UIGrid grid;
    /// <summary>
    /// Set once the last page has arrived, or when a page number is past the page count; after
    /// that, later showings reuse logs without a new query.
    /// </summary>
    private bool bFinish;
    /// <summary>
    /// Number of the next page expected, starting at 1; pages arriving with any other number are
    /// not parsed.
    /// </summary>
    private int count;
    private List<object> logs = new List<object>();
    public NationOperateLog(GameObject go)
        : base(go)
    {
    }
    // 启动UI
    public override void OnStart()
    {
        grid = GetChild<UIGrid>("ScrollView/Grid");
    }
    // 销毁UI
    public override void OnDestroy()
    {
        base.OnDestroy();

        if (logs != null)
        {
            logs.Clear();
            logs = null;
        }
    }
    // 显示UI
    public override void OnShow(params object[] args)
    {
        base.OnShow(args);

        NationInfoManager.NationOperateLogCallBack.AppendCalls(OnNationOperateLog);

        if (grid != null)
        {
            // The row callback is bound before StartCustom, and the grid is emptied so rows from
            // an earlier showing do not remain.
            grid.BindCustomCallBack(OnUpdateDataRow);
            grid.StartCustom();
            grid.ClearCustomGrid();
        }

        if (bFinish)
        {
            if (grid != null)
            {
                grid.AddCustomDataList(logs);
            }
        }
        else
        {
            // count is reset before the query so the reply's first page is accepted.
            count = 1;
            NationInfoManager.QueryOfficialOperateLog();
        }
    }
    // 隐藏UI
    public override void OnHide()
    {
        base.OnHide();

        // The callback is removed and the grid emptied, but logs is kept for the next showing.
        NationInfoManager.NationOperateLogCallBack.RemoveCalls(OnNationOperateLog);

        if (grid != null)
        {
            grid.ClearCustomGrid();
        }
    }
    // item 数据刷新
    private void OnUpdateDataRow(UIGridItem item)
    {
        // The row template must carry exactly one script, the label that receives the formatted
        // text.
        if (item == null || item.oData == null || item.mScripts == null || item.mScripts.Length != 1)
            return;

        NationOperateUnit oUnit = item.oData as NationOperateUnit;

        if (oUnit == null)
            return;

        UILabel ValueContext = item.mScripts[0] as UILabel;
        if (ValueContext != null)
        {
            ValueContext.text = ParsingLogContent(oUnit);
        }
    }

    private void OnNationOperateLog(params object[] args)
    {
        if (args == null || args.Length != 2)
            return;

        VarList neetData = args[0] as VarList;
        if (neetData == null)
            return;

        // args[1] is the index in the VarList where this reply's fields begin.
        int nIndex = (int)args[1];
        int flags = neetData.GetInt(nIndex++);
        int nBegin = neetData.GetInt(nIndex++);
        // The third header value is skipped and not read.
        nIndex++;
        // Records are read as triplets of type, content and time until the end of the list.
        int nCount = neetData.GetCount();
        // Page 1 discards entries from an earlier request.
        if (nBegin == 1)
        {
            logs.Clear();
        }
        // A page number past the page count, such as page 1 when the count is 0, marks the log
        // finished without filling the grid.
        if (nBegin > flags)
        {
            bFinish = true;
            return;
        }

        if (count == nBegin)
        {
            while (nIndex < nCount)
            {
                NationOperateUnit unit = new NationOperateUnit();
                unit.type = (NationData.ENationOfficialOTPLogType)neetData.GetInt(nIndex++);
                unit.content= neetData.GetWideStr(nIndex++);
                unit.time = neetData.GetInt64(nIndex++);
                logs.Add(unit);
            }
            count++;
        }

        // With a count of 3, pages 1 and 2 are only stored, and page 3 pushes all entries to the
        // grid at once.
        if (flags == nBegin)
        {
            bFinish = true;
            if (grid != null)
            {
                grid.AddCustomDataList(logs);
            }
        }
    }

    private string ParsingLogContent(NationOperateUnit data)
    {
        string ret = string.Empty;
        if (data != null)
        {
            string[] parts = null;
            DateTime date = GameDefine.ConvertSecsToDateTime(data.time);
            List<string> parameters = new List<string>();
            // Month and day are always the first two text parameters, even when content is empty
            // or the type matches no case.
            parameters.Add("" + date.Month);
            parameters.Add("" + date.Day);
            if (!string.IsNullOrEmpty(data.content))
            {
                // Content holds colon-separated fields; their number and meaning depend on the
                // type.
                parts = data.content.Split(':');
                if (parts != null && parts.Length > 0)
                {
                    switch (data.type)
                    {
                        // 成功通过新王登位者更改官至生效
                        case NationData.ENationOfficialOTPLogType.NATION_OFFICIAL_OTP_LOG_king_change:
                            {
                                // A wrong field count adds two empty values, so the text still
                                // receives four parameters.
                                if (parts.Length != 2)
                                {
                                    parameters.Add(string.Empty);
                                    parameters.Add(string.Empty);
                                }
                                else
                                { 
                                    parameters.Add(parts[0]);
                                    parameters.Add(parts[1]);
                                }
                            }
                            break;
                        // 新任命官员产生
                        case NationData.ENationOfficialOTPLogType.NATION_OFFICIAL_OTP_LOG_official_set:
                            {
                                if (parts.Length != 2)
                                {
                                    parameters.Add(string.Empty);
                                    parameters.Add(string.Empty);
                                }
                                else
                                {
                                    parameters.Add(parts[0]);
                                    // The second field is read as a position number, with -1 when
                                    // parsing fails. For "X:3" the parameters end with X and the
                                    // name of position 3; an unparsable field is shown as written.
                                    int officialType = UtilTools.IntParse(parts[1], -1);
                                    if (officialType == -1)
                                        parameters.Add(parts[1]);
                                    else
                                    {
                                        parameters.Add(NationData.GetNationPositionName(officialType));
                                    }
                                }
                            }
                            break;
                        // 国王颁布游戏事件
                        case NationData.ENationOfficialOTPLogType.NATION_OFFICIAL_OTP_LOG_king_grant:
                        case NationData.ENationOfficialOTPLogType.NATION_OFFICIAL_OTP_LOG_country_fate:
                            {
                                // These types add hour and minute after month and day, then the
                                // single content field, giving five parameters.
                                parameters.Add("" + date.Hour);
                                parameters.Add("" + date.Minute);
                                if (parts.Length != 1)
                                {
                                    parameters.Add(string.Empty);
                                }
                                else
                                {
                                    parameters.Add(parts[0]);
                                }
                            }
                            break;
                        // 官员叛国
                        case NationData.ENationOfficialOTPLogType.NATION_OFFICIAL_OTP_LOG_betray_country:
                            {
                                if (parts.Length > 0)
                                {
                                    parameters.Add(parts[0]);
                                }
                            }
                            break;
                        // 玩家转国
                        case NationData.ENationOfficialOTPLogType.NATION_OFFICIAL_OTP_LOG_join_country:
                            {
                                if (parts.Length > 0)
                                {
                                    parameters.Add(parts[0]);
                                }
                            }
                            break;
                    }
                }
            }
            // The key is "nation_record_" plus the type's integer value, and the collected
            // parameters fill its placeholders.
            ret = TextManager.GetString("nation_record_" + (int)data.type, parameters.ToArray());
        }
        return ret;
    }
}

// 国家选拔申请
public class NationSelectionPanel : IView
{
    // 申请者数据
    class ApplyerDataUnit
    {
        /// <summary>
        /// Applicant number from the reply, shown in the first column.
        /// </summary>
        public int num;
        public string name;
        /// <summary>
        /// Vote count, replaced in place when a vote reply names this applicant.
        /// </summary>
        public int count;
        public string guildName;
        public int job;
        public ApplyerDataUnit()
        {
        }


        public void SetGuildName(string name)
        {
            // An empty guild name is replaced with a localized UI string so the column is never
            // blank.
            if (string.IsNullOrEmpty(name))
            {
                guildName = TextManager.GetUIString("UI20153");
            }
            else
            {
                guildName = name;
            }
        }
    }

    UIButton closedBtn;
    UIButton appleBtn;
    UIGrid grid;

    List<ApplyerDataUnit> applyers = new List<ApplyerDataUnit>();
    public NationSelectionPanel()
        : base("NationSelectionPanel")
    {
    }
    public override void OnStart()
    {
        isHideMainView = true;

        closedBtn = GetChild<UIButton>("bg/closeBtn");
        appleBtn = GetChild<UIButton>("applyBtn");
        grid = GetChild<UIGrid>("content/ScrollView/Grid");

        // The grid is bound once here; later refreshes only restart and refill it.
        BindGrid();
    }
    public override void OnShow()
    {
        base.OnShow();

        NationInfoManager.NationSelectionApplyCallBack.AppendCalls(OnNationApplyerInfoCallBack);
        NationInfoManager.NationSelectionRegisterCallBack.AppendCalls(OnNationSelectionRegisterSuccess);
        NationInfoManager.NationSelectionVoteCallBack.AppendCalls(OnNationSelectionVoteCallBack);
        // The applicant list is requested every time the panel is shown.
        NationInfoManager.QueryNationApplyerInfo();

        if (appleBtn != null)
        {
            // The apply button is disabled until OnNationSelectionSelfInfoCallBack decides; the
            // self-info query is sent only during the apply phase, so in other phases the button
            // stays disabled.
            appleBtn.isEnabled = false;
        }
        NationInfoManager.NationSelectionSelfInfoCallBack.AppendCalls(OnNationSelectionSelfInfoCallBack);
        NationData.ENationOfficialState curSelation = NationData.GetCurrentSelectionType();
        if (curSelation == NationData.ENationOfficialState.NATION_OFFICIAL_apply)
        {
            NationInfoManager.QueryNationSelectionSelfInfo();
        }
    }
    public override void OnHide()
    {
        base.OnHide();

        NationInfoManager.NationSelectionApplyCallBack.RemoveCalls(OnNationApplyerInfoCallBack);
        NationInfoManager.NationSelectionSelfInfoCallBack.RemoveCalls(OnNationSelectionSelfInfoCallBack);
        NationInfoManager.NationSelectionRegisterCallBack.RemoveCalls(OnNationSelectionRegisterSuccess);
        NationInfoManager.NationSelectionVoteCallBack.RemoveCalls(OnNationSelectionVoteCallBack);

        // The applicant list is dropped on hide and rebuilt from the next query.
        applyers.Clear();
    }

    public override void OnDestroy()
    {
        closedBtn = null;
        appleBtn = null;
        if (grid != null)
        {
            grid.fnonClickSubItem = null;
        }

        if (applyers != null)
        {
            applyers.Clear();
        }

        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == appleBtn.gameObject)
        {
            // The apply request is not sent directly: a message box is shown, and its callback
            // ReqApplyNaionSelection sends it.
            SystemPrompt.ShowMsgBox(TextManager.GetString("UI30108"), TextManager.GetString("ui_form_nation_official_module_29"), PromptType.Style.CANCEL, ReqApplyNaionSelection);
        }
        else if (sender == closedBtn.gameObject)
        {
            Hiding();
        }
    }

    /// <summary>
    /// The PromptType value is not inspected; the application is sent whenever the box invokes this
    /// callback.
    /// </summary>
    public void ReqApplyNaionSelection(PromptType data)
    {
        NationInfoManager.ApplyNaionSelection();
    }

    // item 绑定
    private void BindGrid()
    {
        if (grid != null)
        {
            grid.BindCustomCallBack(OnUpdateDataRow);
            grid.fnonClickSubItem = OnClickSubItem;
            grid.StartCustom();
        }
    }

    private void ShowMemberInfo(List<object> datas)
    {
        if (grid != null && datas != null)
        {
            grid.StartCustom();
            grid.AddCustomDataList(datas);
        }
    }

    private void AddSinglrMemberInfo(object data)
    {
        if (grid != null && data != null)
        {
            // The grid is restarted only when there is at most one applicant, so a first entry
            // starts from an empty grid.
            if (applyers == null || applyers.Count <= 1)
            {
                grid.StartCustom();
            }
            grid.AddCustomData(data);
        }
    }

    private void UpdateSinglrMemberInfo(ApplyerDataUnit data)
    {
        if (grid != null && data != null)
        {
            grid.UpdateCustomData(data);
        }
    }

    /// <summary>
    /// Sub-buttons are told apart by GameObject name: "LookBtn" opens the role view and "selectBtn"
    /// votes for the row's applicant by name.
    /// </summary>
    private void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        if (oItem == null || OSubItem == null || oItem.oData == null)
        {
            return;
        }
        ApplyerDataUnit oData = oItem.oData as ApplyerDataUnit;
        if (oData == null)
        {
            return;
        }
        if (OSubItem.name == "LookBtn")
        {
            ThirdRoleViewPanel.LookOthers(oData.name,oData.job);
        }
        else if (OSubItem.name == "selectBtn")
        {
            NationInfoManager.VoteNationSelectionApplyerByName(oData.name);
        }
    }

    private void OnUpdateDataRow(UIGridItem item)
    {
        // The row template must carry exactly five scripts, in order: number, name, votes and
        // guild labels, then the vote button.
        if(item == null || item.oData == null || item.mScripts == null || item.mScripts.Length != 5)
            return;

        ApplyerDataUnit itemData = item.oData as ApplyerDataUnit;
        if(itemData == null)
            return;
        // 编号
        UILabel ValueNum = item.mScripts[0] as UILabel;
        if (ValueNum != null)
        {
            ValueNum.text = itemData.num + "";
        }
        // 名字
        UILabel ValueName = item.mScripts[1] as UILabel;
        if (ValueName != null)
        {
            ValueName.text = itemData.name;
        }
        // 得票
        UILabel ValueCount = item.mScripts[2] as UILabel;
        if (ValueCount != null)
        {
            ValueCount.text = itemData.count + "";
        }
        // 公会
        UILabel ValueGuild = item.mScripts[3] as UILabel;
        if (ValueGuild != null)
        {
            ValueGuild.text = itemData.guildName;
        }
        // 投票
        UIButton ValueSelect = item.mScripts[4] as UIButton;
        if (ValueSelect != null)
        {
            // The vote button is enabled only while the current selection phase is voting; the
            // phase is read each time a row is refreshed.
            NationData.ENationOfficialState curSelation = NationData.GetCurrentSelectionType();
            if (curSelation == NationData.ENationOfficialState.NATION_OFFICIAL_vote)
            {
                ValueSelect.isEnabled = true;
            }
            else
            {
                ValueSelect.isEnabled = false;
            }
        }
    }

    private void OnNationApplyerInfoCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
            return;

        VarList neetData = args[0] as VarList;
        if (neetData == null)
            return;

        int nIndex = (int)args[1];
        // Header is the page count, this page's number, then the number of records on the page.
        int flags = neetData.GetInt(nIndex++);
        int nBegin = neetData.GetInt(nIndex++);
        if (nBegin == 1)
        {
            applyers.Clear();
        }
        int count = neetData.GetInt(nIndex++);
        for (int i = 0; i < count; i++)
        {
            var applyer = new ApplyerDataUnit();
            applyer.num = neetData.GetInt(nIndex++);
            applyer.name = neetData.GetWideStr(nIndex++);
            applyer.count = neetData.GetInt(nIndex++);
            applyer.SetGuildName( neetData.GetWideStr(nIndex++));
            applyers.Add(applyer);
            nIndex++;
            applyer.job = neetData.GetInt(nIndex++);
        }

        // With a page count of 2, page 1 clears the list and adds its records, and page 2 adds its
        // records and fills the grid with all of them.
        if (nBegin == flags)
        {
            List<object> vData = new List<object>();
            for (int i = 0, max = applyers.Count; i < max; i++)
            {
                if (applyers[i] != null)
                {
                    vData.Add(applyers[i]);
                }
            }
            ShowMemberInfo(vData);
        }
    }

    private void OnNationSelectionRegisterSuccess(params object[] args)
    {
        if (args == null || args.Length != 2)
            return;

        VarList neetData = args[0] as VarList;
        if (neetData == null)
            return;

        int nIndex = (int)args[1];
        int state= neetData.GetInt(nIndex++);
        // A registration reply whose state is the voting phase triggers a fresh applicant query,
        // so the list reflects the new phase.
        if (state == (int)NationData.ENationOfficialState.NATION_OFFICIAL_vote)
        {
            NationInfoManager.QueryNationApplyerInfo();
        }
    }

    private void OnNationSelectionVoteCallBack(params object[] args)
    {

        if (args == null || args.Length != 2)
            return;

        VarList neetData = args[0] as VarList;
        if (neetData == null)
            return;

        int nIndex = (int)args[1];
        int state = neetData.GetInt(nIndex++);
        if (state == (int)NationData.ENationOfficialState.NATION_OFFICIAL_vote)
        {
            // A vote reply carries the applicant's name and new total; an empty name is ignored.
            string name = neetData.GetWideStr(nIndex++);
            int count = neetData.GetInt(nIndex++);
            if (string.IsNullOrEmpty(name))
                return ;
            if (applyers != null)
            {
                for (int i = 0,max = applyers.Count; i < max; i++)
                {
                    // Only the first applicant with a matching name is updated and its row
                    // refreshed.
                    if (applyers[i] != null && name == applyers[i].name)
                    {
                        applyers[i].count = count;
                        UpdateSinglrMemberInfo(applyers[i]);
                        break;
                    }
                }
            }
        }
    }

    private void OnNationSelectionSelfInfoCallBack(params object[] args)
    {

        if (args == null || args.Length != 2)
            return;

        VarList neetData = args[0] as VarList;
        if (neetData == null)
            return;

        int nIndex = (int)args[1];
        int type = neetData.GetInt(nIndex++);
        // In the apply phase, a state of 1 disables the apply button and any other state enables
        // it; replies for any other phase disable it.
        if (type == (int)NationData.ENationOfficialState.NATION_OFFICIAL_apply)
        {
            int state = neetData.GetInt(nIndex++);
            if (state == 1)
            {
                if (appleBtn != null)
                    appleBtn.isEnabled = false;
            }
            else
            {
                if (appleBtn != null)
                    appleBtn.isEnabled = true;
            }
        }
        else
        {
            if (appleBtn != null)
                appleBtn.isEnabled = false;
        }
    }
}
