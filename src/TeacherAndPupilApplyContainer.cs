/*
 * Lists candidates for a teacher or pupil relation, lets the player search for one by name and
 * sends a request to any listed person. OnShow reads the relation mode and whether a return button
 * is wanted, binds the grid, subscribes to the list and search callbacks and starts a list query.
 * OnHide clears the cached list and the grid and unsubscribes, so every show starts from an empty
 * cache. Server replies are parsed from a VarList into PersonData records kept in applyList, which
 * also serves as the cache for later searches with an empty input.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SysUtils;

public class TeacherAndPupilApplyContainer : SubUIObject
{
	private UIInput m_input = null;
	private UILabel m_content = null;
	private UIButton m_searchBtn = null;
    private UIButton returnBtn = null;

	private UIGrid m_grid = null;

	/// <summary>
	/// Cache of PersonData rows shown in the grid; OnTeacherAndPupilListCallBack fills it page by
	/// page and OnClickSubItem trims it when a request is sent.
	/// </summary>
	private List<object> applyList = new List<object>();
	private TeacherPupilEm rela = TeacherPupilEm.NULL;
    private bool secondView = false;

    /// <summary>
    /// Counts list replies accepted since OnShow; see OnTeacherAndPupilListCallBack.
    /// </summary>
    private int curIndex = 0;
	
    public TeacherAndPupilApplyContainer( GameObject go ) : base(go){}

	public override void OnStart()
	{
		m_input = GetChild<UIInput>("Input");
		m_content = GetChild<UILabel>("content");
		m_searchBtn = GetChild<UIButton>("searchBtn");
        returnBtn = GetChild<UIButton>("returnBtn");
		m_grid = GetChild<UIGrid>("ScrollView/UIGrid");
	}

	public override void OnDestroy ()
	{
		m_input = null;
		m_content = null;
		m_searchBtn = null;
        returnBtn = null;
		m_grid = null;
	}

	public override void OnShow(params object[] args)
	{
        // Needs the relation mode at index 0 and the return-button flag at index 1; with fewer
        // arguments the container stays as it was.
        if (args == null || args.Length < 2 )
        {
            return;
        }
        Active = true;
        rela = (TeacherPupilEm)args[0];
        secondView = (bool)args[1];

	    if (m_input != null)
	    {
	        m_input.defaultText = TextManager.GetUIString("UI340055");
	    }
	    // MAY_PUPIL and the two teacher modes each get their own help text; any other mode clears
	    // it.
	    if (rela == TeacherPupilEm.MAY_PUPIL)
	    {
	        if (m_content != null)
	        {
	            m_content.text = TextManager.GetUIString("UI340056");
	        }
	    }
	    else if (rela == TeacherPupilEm.TEACHER||rela == TeacherPupilEm.MAY_TEACHER)
	    {
	        if (m_content != null)
	        {
	            m_content.text = TextManager.GetUIString("UI340057");
	        }
	    }
	    else
	    {
	        if (m_content != null)
	        {
	            m_content.text = string.Empty;
	        }
	    }

        if (returnBtn != null)
        {
            returnBtn.gameObject.SetActive(secondView);
        }

		BindGrid();

		// These subscriptions are removed again in OnHide, so they stay registered only while the
		// container is shown.
		TeacherAndPupilRela.OnTeacherAndPupilListCallBack.AppendCalls(OnTeacherAndPupilListCallBack);
		TeacherAndPupilRela.OnSearchTeacherAndPupilCallBack.AppendCalls(OnSearchTeacherAndPupil);

        // The counter is reset before the first query so that the first reply is accepted.
        curIndex = 0;
		QueryTeacherAndPupilList();
	}

    public override void OnHide()
	{
        Active = false;
        applyList.Clear();
        m_grid.ClearCustomGrid();

		TeacherAndPupilRela.OnTeacherAndPupilListCallBack.RemoveCalls(OnTeacherAndPupilListCallBack);
		TeacherAndPupilRela.OnSearchTeacherAndPupilCallBack.RemoveCalls(OnSearchTeacherAndPupil);
	}
	
	public override bool OnClick (GameObject go)
	{
		if(go == m_searchBtn.gameObject)
		{
			if(m_input != null)
			{
				// An empty input shows the full list again, cached or queried; otherwise the name
				// is searched on the server and answered through OnSearchTeacherAndPupil.
				if(string.IsNullOrEmpty(m_input.value))
				{
					QueryTeacherAndPupilList();
				}				
				else
				{
					TeacherAndPupilRela.FindTeacherPupilByName(m_input.value);					
				}
			}			
			return true;
		}
        if (go == returnBtn.gameObject)
        {
            FriendsPanel.OpenTeacherAndPupilView(TeacherPupilEm.NULL);
            return true;
        }
		return false;
	}

	private void QueryTeacherAndPupilList()
	{
        // Uses the cached rows when any exist and asks the server only when the cache is empty, so
        // after OnHide clears it the next show always queries.
        if (applyList != null && applyList.Count > 0)
        {
            if (m_grid != null)
            {
                m_grid.AddCustomDataList(applyList);
            }
        }
        else
        {
            TeacherAndPupilRela.QueryTeacherPupilList();
        }
	}

	private void BindGrid()
	{
		if (m_grid != null)
		{
            // OnUpdateDataRow draws each row and OnClickSubItem handles the request button in it.
            m_grid.BindCustomCallBack(OnUpdateDataRow);
			m_grid.fnonClickSubItem = OnClickSubItem;
            m_grid.StartCustom();
		}
	}

    private void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        // A row prefab must expose exactly six scripts: portrait, name, level, job, fight and
        // button label, in that order; any other count leaves the row unfilled.
        if (item.mScripts.Length != 6)
        {
            return;
        }

        TeacherAndPupilRela.PersonData pdata = item.oData as TeacherAndPupilRela.PersonData;
        if (pdata == null)
        {
            return;
        }

        UISprite icon = item.mScripts[0] as UISprite;
        if (icon != null)
        {
            ModelInfo model = RoleConfigManager.GetModelInfo(pdata.job, pdata.sex);
            if (model != null)
            {
                icon.spriteName = UtilTools.StringBuilder("touxiang_job", model.strIcon);
            }
        }

        UILabel named = item.mScripts[1] as UILabel;
        if (named != null)
        {
            named.text = pdata.name;
        }

        UILabel leveld = item.mScripts[2] as UILabel;
        if (leveld != null)
        {
            leveld.text = UtilTools.StringBuilder("Lv.", pdata.lv);
        }

        UILabel jobd = item.mScripts[3] as UILabel;
        if (jobd != null)
        {
            jobd.text = TextManager.GetString(UtilTools.StringBuilder("Job", pdata.job));
        }

        UILabel fightd = item.mScripts[4] as UILabel;
        if (fightd != null)
        {
            fightd.text = pdata.fight.ToString();
        }

        UILabel btnStateLabel =  item.mScripts[5] as UILabel;
        if (btnStateLabel != null)
        {
            // The button label reads UI340051 in MAY_PUPIL mode and UI340053 in every other mode.
            if (rela == TeacherPupilEm.MAY_PUPIL)
            {
                btnStateLabel.text = TextManager.GetUIString("UI340051");
            }
            else
            {
                btnStateLabel.text = TextManager.GetUIString("UI340053");
            }
        }
    }

	
	private void OnClickSubItem ( UIGridItem oItem, GameObject OSubItem )
	{
        if (oItem == null || oItem.oData == null)
        {
            return;
        }
        TeacherAndPupilRela.PersonData pdata = oItem.oData as TeacherAndPupilRela.PersonData;
        if (pdata == null)
        {
            return;
        }

        // The request is sent first; the row is then dropped from both the cache and the grid so
        // it cannot be requested twice from this list. The loop stops at the first match by
        // reference, so the count taken before it never runs past the shrunk list.
        TeacherAndPupilRela.QueryAddTeacherPupil(pdata.uid);

        if (applyList != null)
        {
            for (int i = applyList.Count, index = 0; index < i; ++index)
            {
                object data = applyList[index];
                if (data != null && pdata == data)
                {
                    applyList.Remove(pdata);
                    if (m_grid != null)
                    {
                        m_grid.DeleteCustomData(pdata);
                    }
                    break;
                }
            }
        }
	}

	private void OnTeacherAndPupilListCallBack(params object[] args)
	{
		if(args == null || args.Length != 2)
		{
			return;
		}
		
		// args[1] is the read position in the VarList; the reply holds current page, total pages,
		// a record count and then that many records of eight values each: uid, wide name, level,
		// nation, job, sex, fight and guild name.
		VarList _value = args[0] as VarList;
		if(_value == null)
		{
			return;
		}
		
		int index = (int)args[1];
		int currPage = _value.GetInt(index++);
		int totalPages = _value.GetInt(index++);

        // A reply is accepted only when curIndex equals the value read as total pages; otherwise
        // it is logged and ignored. Example: right after OnShow curIndex is 0, so a reply with
        // currPage 1 and totalPages 0 clears the cache, moves curIndex to 1, appends its records
        // and, because currPage equals 1, pushes the whole cache to the grid.
        if (curIndex == totalPages)
        {
            if (curIndex == 0)
            {
                applyList.Clear();
            }

            curIndex++;

            int size = _value.GetInt(index++);
            for (int i = 0; i < size; i++)
            {
                TeacherAndPupilRela.PersonData data = new TeacherAndPupilRela.PersonData();
                data.uid = _value.GetString(index++);
                data.name = _value.GetWideStr(index++);
                data.lv = _value.GetInt(index++);
                data.nation = _value.GetInt(index++);
                data.job = _value.GetInt(index++);
                data.sex = _value.GetInt(index++);
                data.fight = _value.GetInt(index++);
                data.guildName = _value.GetString(index++);
                
                applyList.Add(data);
            }

            if (currPage == curIndex && m_grid != null)
            {
                m_grid.AddCustomDataList(applyList);
            }
        }
        else
        {
            LogSystem.LogWarning("OnTeacherAndPupilListCallBack current error");
            return;
        }

	}

	private void OnSearchTeacherAndPupil(params object[] args)
	{
		if (args == null || args.Length != 2)
		{
			return;
		}
		
		VarList varValue = args[0] as VarList;
		if (varValue == null)
		{
			return;
		}
		
		// A search reply holds one record in the same eight-value layout as the list, starting at
		// args[1]; it goes to the grid in a one-item list and is not added to applyList.
		int index = (int)args[1];

        List<object> temp = new List<object>();

        TeacherAndPupilRela.PersonData data = new TeacherAndPupilRela.PersonData();
        data.uid = varValue.GetString(index++);
        data.name = varValue.GetWideStr(index++);
        data.lv = varValue.GetInt(index++);
        data.nation = varValue.GetInt(index++);
        data.job = varValue.GetInt(index++);
        data.sex = varValue.GetInt(index++);
        data.fight = varValue.GetInt(index++);
        data.guildName = varValue.GetString(index++);
        temp.Add(data);

        if (m_grid != null && temp != null)
        {
            m_grid.AddCustomDataList(temp);
        }
	}
}
