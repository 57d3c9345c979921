/*
 * Shows a popup listing pending master/apprentice applications and lets the player accept or
 * refuse each one. OnShow binds the grid's row and sub-item callbacks, stores which side the
 * player is on from its argument, registers two TeacherAndPupilRela handlers and asks for the
 * list; OnHide unregisters those handlers. OnApplyList rebuilds applyList from the server's
 * VarList and hands it to the grid, OnUpdateDataRow fills each row, and OnClickSubItem sends the
 * accept or refuse request. OnAgreeOrRefuseApply handles the reply: it either closes the panel or
 * deletes the answered row, with applyList as the state shared with the grid.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class TeacherPupilPopPanel:IView
{
    private UISprite mclosedBtn;
    private UIGrid mUIGrid;
    private UILabel mTitle;
    private TeacherPupilEm mFlag;//不同的师父徒弟筛选形式
    //投递数据
    private List<object> applyList = new List<object>();
    public TeacherPupilPopPanel()
        : base("TeacherPupilPopPanel")
    {
        this.isEffect = true;
        this.bEarlyZ = true;
        this.isPop = true;
        // The mask is built from a zero vector with only x and y set, giving 700 by 410 with z
        // left at 0.
        Vector3 size = Vector3.zero;
        size.x = 700;
        size.y = 410;
        this.maskSize = size;
    }
    public override void OnStart()
    {
        this.mclosedBtn = GetChild<UISprite>("closedBtn");
        this.mUIGrid = GetChild<UIGrid>("ScrollView/UIGrid");
        mTitle = GetChild<UILabel>("title");
    }
    public override void OnDestroy()
    {
        this.mclosedBtn = null;
        mTitle = null;
        if (mUIGrid != null)
        { 
            mUIGrid.ClearCustomGrid();
            mUIGrid = null;
        }
    }
    public override void OnShow(object arge)
    {
        // The grid callbacks are bound before the list is requested, so rows can be drawn once
        // OnApplyList delivers data.
        BindGrid();
        // arge must be a boxed TeacherPupilEm, or the unboxing cast throws; mFlag later decides
        // how OnAgreeOrRefuseApply reacts to a reply.
        mFlag = (TeacherPupilEm)arge;
        // These registrations are paired with RemoveCalls in OnHide, so the handlers stop running
        // once the panel is hidden.
        TeacherAndPupilRela.OnTeacherAndPupilApplyListOrPromptCallBack.AppendCalls(OnApplyList);
        TeacherAndPupilRela.OnTeacherAndPupilReciveCallBack.AppendCalls(OnAgreeOrRefuseApply);
        TeacherAndPupilRela.QueryTeacherPupilApplyList();

        if (mTitle != null)
        {
            // Only PUPIL and TEACHER set a title; any other flag leaves the label's previous text.
            if (mFlag == TeacherPupilEm.PUPIL)
            {
                mTitle.text = TextManager.GetUIString("UI340052");
            }
            else if (mFlag == TeacherPupilEm.TEACHER)
            {
                mTitle.text = TextManager.GetUIString("UI340054");
            }
        }
    }

    public override void OnHide()
    {
        TeacherAndPupilRela.OnTeacherAndPupilApplyListOrPromptCallBack.RemoveCalls(OnApplyList);
        TeacherAndPupilRela.OnTeacherAndPupilReciveCallBack.RemoveCalls(OnAgreeOrRefuseApply);
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == this.mclosedBtn.gameObject)
        {
            this.Hiding();
        }
    }

    void OnUpdateDataRow(UIGridItem item)
    {
        //列表创建执行回调
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        // Rows need at least seven scripts: 0 to 4 are filled here, and 5 and 6 are the accept and
        // refuse buttons read by OnClickSubItem.
        if (item.mScripts.Length < 7)
        {
            return;
        }

        TeacherAndPupilRela.PersonData bean = item.oData as TeacherAndPupilRela.PersonData;
        if (bean == null)
        {
            return;
        }
        
        UISprite head = item.mScripts[0] as UISprite;
        UILabel name = item.mScripts[1] as UILabel;
        UILabel lv = item.mScripts[2] as UILabel;
        UILabel job = item.mScripts[3] as UILabel;
        UILabel nCombat = item.mScripts[4] as UILabel;
        // The portrait comes from the model entry for the applicant's job and sex; with no entry
        // the sprite is left as it was.
        ModelInfo info = RoleConfigManager.GetModelInfo(bean.job, bean.sex);//职业性别头像目录表

        if (head != null && info != null)
            head.spriteName = UtilTools.StringBuilder("touxiang_job", info.strIcon);

        if (name != null)
            name.text = bean.name;

        if (lv != null)
            lv.text = UtilTools.StringBuilder("Lv ", bean.lv.ToString());

        if (job != null)
            job.text = TextManager.GetString(UtilTools.StringBuilder("Job", bean.job));

        if(nCombat != null)
            nCombat.text = bean.fight + "";
    }

    void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        if (oItem == null || oItem.oData == null)
        {
            return;
        }
        if (oItem.mScripts.Length < 7)
        {
            return;
        }

        TeacherAndPupilRela.PersonData itemData = oItem.oData as TeacherAndPupilRela.PersonData;
        if (itemData == null)
        {
            return;
        }
        //处理子节点点击回调
        //防止重复点击
        if (Time.realtimeSinceStartup - itemData.point > 1.0f)
        {
            itemData.point = Time.realtimeSinceStartup;
            UIButton btn = oItem.mScripts[5] as UIButton;
            UIButton btn1 = oItem.mScripts[6] as UIButton;
            if (btn != null && (OSubItem == btn.gameObject))
            {
                // Button 5 accepts and button 6 refuses, both by the applicant's uid; the grid
                // only changes when the reply reaches OnAgreeOrRefuseApply.
                TeacherAndPupilRela.AgreeTeacherPupilApply(itemData.uid, true);
            }
            else if (btn1 != null && (OSubItem == btn1.gameObject))
            {
                TeacherAndPupilRela.AgreeTeacherPupilApply(itemData.uid, false);
            }
        }
    }
    void BindGrid()
    {
        if (mUIGrid != null)
        {
            mUIGrid.BindCustomCallBack(OnUpdateDataRow);
            mUIGrid.fnonClickSubItem = OnClickSubItem;
            mUIGrid.StartCustom();
        }
    }
    void OnApplyList(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList bean = args[0] as SysUtils.VarList;
        if (bean == null)
        {
            return;
        }
        // args[1] is the index in the VarList where this message's payload starts, and the first
        // value there is the entry count.
        int nPos = (int)args[1];
        int nNum = bean.GetInt(nPos++);
        // A count of zero returns before applyList is cleared, so rows already shown stay.
        if (nNum == 0)
        {
            return;
        }
        int nAll = bean.GetCount();
        applyList.Clear();
        // Each entry takes eight consecutive values: uid, name, level, nation, job, sex, combat
        // power and guild name. The loop ends at the list's end, not on the count. Example: a
        // payload at 3 with 20 values in all puts the count at 3 and two entries at 4 to 11 and 12
        // to 19.
        while (nPos < nAll)
        {
            TeacherAndPupilRela.PersonData item = new TeacherAndPupilRela.PersonData();
            item.uid = bean.GetString(nPos++);
            item.name = bean.GetWideStr(nPos++);
            item.lv = bean.GetInt(nPos++);
            item.nation = bean.GetInt(nPos++);
            item.job = bean.GetInt(nPos++);
            item.sex = bean.GetInt(nPos++);
            item.fight = bean.GetInt(nPos++);
            item.guildName = bean.GetWideStr(nPos++);
            applyList.Add(item);
        }
        if (mUIGrid != null)
        {
            mUIGrid.AddCustomDataList(applyList);
        }
    }
    void OnAgreeOrRefuseApply(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList bean = args[0] as SysUtils.VarList;
        if (bean == null)
        {
            return;
        }
        int nPos = (int)args[1];
        // The reply carries a result value, the uid of the answered application and a count, read
        // in that order.
        int result = bean.GetInt(nPos++);
        //参数uid为申请师徒记录成功后的收徒/拜师信息的uid 有这个为了防止磨练的看不过来 不知道是哪个申请了
        string uid = bean.GetString(nPos++);
        int nNum = bean.GetInt(nPos++); 
            // As a pupil, a zero result calls SetFunctionOpenOrClose for PUPILLIST and closes the
            // panel. As a teacher, a zero count or a zero result does the same with TEACHERLIST.
            if (mFlag == TeacherPupilEm.PUPIL)
            {
                if (result == 0)
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.PUPILLIST);
                    this.Hiding();
                    return;
                }
            }
        else if (mFlag == TeacherPupilEm.TEACHER)
            {
                if (nNum == 0 || result == 0)
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEACHERLIST);
                    this.Hiding();
                    return;
                }
            }
        //删除直接更新界面
        if (applyList != null)
        {
            int nCount = applyList.Count;
            // Only the first entry with the answered uid is removed, from the grid and from
            // applyList; the loop stops there, so RemoveAt never shifts indices still to be
            // checked.
            for (int i = 0; i < nCount; ++i)
            {
                if (applyList[i] != null)
                {
                    TeacherAndPupilRela.PersonData data = applyList[i] as TeacherAndPupilRela.PersonData;
                    if (data.uid == uid)
                    {
                        if (mUIGrid != null)
                        {
                            mUIGrid.DeleteCustomData(data);
                        }
                        applyList.RemoveAt(i);
                        break;
                    }
                }
            }
            nCount = applyList.Count;
            // The remaining count is compared with result, and the list is requested again if they
            // differ. Example: result 2 with three entries before removal leaves two and sends no
            // query, while result 4 triggers one.
            if (nCount != result)
            {
                TeacherAndPupilRela.QueryTeacherPupilApplyList();
            }
        }
    }
}
