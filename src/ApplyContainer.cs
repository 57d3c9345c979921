/*
 * Shows the pending guild join applications in a scrolling grid and lets the player accept or
 * refuse each one. When shown with no cached list, it asks GuildDataManager for the applicants.
 * The reply is expected to arrive through OnUpdate, whose first argument becomes the cached list
 * that ShowApplyInfo pushes into the grid. The grid calls OnUpdateDataRow to fill each row and
 * OnClickSubItem for button presses inside a row. Hiding clears the grid rows but keeps the cached
 * list, while closing drops both, so the next show queries again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ApplyContainer : GuildContainer
{
    private UIGrid applyGrid;

    /// <summary>
    /// Cached applicant list. When it is null or empty, the next OnShow queries the server instead
    /// of redrawing.
    /// </summary>
    List<object> applyDatas;
    public ApplyContainer() { }

    public override void OnStart()
    {
        applyGrid = GetChild<UIGrid>("ScrollView/Grid");
        // Callbacks are bound once here, after the grid is found, so later refreshes only need
        // StartCustom and data changes.
        BindGrid();
    }

    public override void OnShow()
    {
        base.OnShow();
        if (applyDatas == null || applyDatas.Count <= 0)
        {
            GuildDataManager.QueryGuildApplyMember();
        }
        else
        {
            ShowApplyInfo();
        }
    }

    public override void OnUpdate(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        // Only the first argument is read, and it is cast directly, so the caller must pass a
        // List<object> there. A null args array leaves the current data untouched.
        applyDatas = (List<object>)args[0];
        ShowApplyInfo();
    }

    public override void OnClick(GameObject go)
    {
        
    }

    public override void OnHide()
    {
        base.OnHide();
        if (applyGrid != null)
        {
            applyGrid.ClearCustomGrid();
        }
    }

    public override bool OnClosed()
    {
        bool ret = base.OnClosed();
        // When the base reports that the container was not open, the cleanup below is skipped.
        if (ret == false)
        {
            return ret;
        }
        if (applyGrid != null)
        {
            applyGrid.ClearCustomGrid();
        }
        if (applyDatas != null)
        {
            applyDatas.Clear();
            applyDatas = null;
        }
        return ret;
    }

    private void ShowApplyInfo()
    {
        if (applyGrid != null && applyDatas != null)
        {
            applyGrid.StartCustom();
            applyGrid.AddCustomDataList(applyDatas);
        }
    }

    private void RemoveSingleApplyInfo(object oData)
    {
        if (applyGrid != null && oData != null)
        {
            applyGrid.DeleteCustomData(oData);
            applyGrid.StartCustom();
        }
    }

    private void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.oData == null || item.mScripts == null)
        {
            return;
        }
        GuildData.GuildApplyMemberUnit member = item.oData as GuildData.GuildApplyMemberUnit;
        if (member == null)
        {
            return;
        }
        // The portrait and the job text both come from the model info looked up by job position
        // and sex. If none is found, those two fields keep their previous values.
        ModelInfo modelInfo = RoleConfigManager.GetModelInfo(member.jobPosition, member.sex);
        // Slots 0 to 4 of the row's script array must hold, in order, the icon sprite and the
        // name, level, job and fight labels. A slot of the wrong type is skipped.
        UISprite icon = item.mScripts[0] as UISprite;
        if (icon != null && modelInfo != null)
        {
            icon.spriteName = UtilTools.StringBuilder("touxiang_job", modelInfo.strIcon);
        }
        UILabel name = item.mScripts[1] as UILabel;
        if (name != null)
        {
            name.text = member.name;
        }
        UILabel level = item.mScripts[2] as UILabel;
        if (level != null)
        {
            level.text = UtilTools.StringBuilder("Lv ", member.level);
        }
        UILabel job = item.mScripts[3] as UILabel;
        if (job != null && modelInfo != null)
        {
            job.text = TextManager.GetString(UtilTools.StringBuilder("Job", modelInfo.iJob));
        }
        UILabel capacity = item.mScripts[4] as UILabel;
        if (capacity != null)
        {
            capacity.text = member.fight.ToString();
        }
    }

    private void OnClickItem(int iSelect, bool active, bool select)
    {

    }

    private void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        if (oItem == null || OSubItem == null)
        {
            return;
        }
        GuildData.GuildApplyMemberUnit member = oItem.oData as GuildData.GuildApplyMemberUnit;
        if (member == null)
        {
            return;
        }
        WideString memname = WideString.ToWideString(member.name);

        if (OSubItem.name == "AgreeBtn")  //同意按钮
        {
            // Each button has its own cooldown per applicant. A press less than 10 seconds after
            // the last sent press of that button is ignored: a press at 100.0 and another at 105.5
            // differ by 5.5, so no second request goes out.
            if (Time.realtimeSinceStartup - member.agree_timer < 10)
            {
                return;
            }
            member.agree_timer = Time.realtimeSinceStartup;
            GuildDataManager.AcceptApplyMember(memname);
        }
        else if (OSubItem.name == "RefuseBtn")    //拒绝按钮
        {
            if (Time.realtimeSinceStartup - member.refuse_timer < 10)
            {
                return;
            }
            member.refuse_timer = Time.realtimeSinceStartup;
            GuildDataManager.RefuseApplyMember(memname);
        }
        // Also reached for any other sub-item name, which redraws the row without sending a
        // request.
        applyGrid.UpdateCustomData(member);
    }

    private void BindGrid()
    {
        if (applyGrid != null)
        {
            applyGrid.BindCustomCallBack(OnUpdateDataRow);
            applyGrid.SelectItem = OnClickItem;
            applyGrid.fnonClickSubItem = OnClickSubItem;
            applyGrid.StartCustom();
        }
    }
}
