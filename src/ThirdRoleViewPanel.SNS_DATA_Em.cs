/*
 * Fetches one kind of social data for a named player, assembles it into fullData and then hands
 * off to ToView. OnShow first hides the instance last shown through the static current. If the
 * data is not yet complete, it sends a request carrying flag and the name. OnUpdate collects the
 * numbered reply pages in order and joins them once the page count reaches the total.
 */
using System.Collections.Generic;
using UnityEngine;
using SysUtils;
public class ThirdBase : SubUIObject
{
    private ThirdRoleViewPanel.SNS_DATA_Em flag;
    private string name;
    private int job;

    protected VarList fullData;
    private int curCount;
    protected bool bFinish;
    public static ThirdBase current;
    private Dictionary<int, VarList> mVarLists = new Dictionary<int, VarList>();

    public ThirdBase(GameObject go, ThirdRoleViewPanel.SNS_DATA_Em em) : base(go)
    {
        flag = em;
    }
    public int Job
    {
        get
        {
            return job;
        }
    }
    public override void OnShow(params object[] args)
    {
        if (args == null) return;

        if (current != null)
        {
            current.OnHide();
        }
        current = this;
        Active = true;
        if (!bFinish)
        {
            mVarLists.Clear();
            curCount = 0;
            name = (string)args[0];
            job = (int)args[1];
            if(!string.IsNullOrEmpty(name))
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SNS_DATA, (int)flag, WideString.ToWideString(this.name));
        }
        else
        {
            ToView();
        }
    }
    public override void OnUpdate(params object[] args)
    {
        if (args == null) return;

        VarList list = args[0] as VarList;
        if (list == null) return;

        // Item 4 is the page number and item 3 the page total; only the next expected page is
        // kept, so repeated or out-of-order pages are dropped.
        int index = list.GetInt(4);
        if (index == curCount)
        {
            VarList var = new VarList();
            var.Copy(list);
            mVarLists.Add(index, var);
            curCount++;
        }
        else
        {
            return;
        }

        int total = list.GetInt(3);
        if (curCount == total)
        {
            bFinish = true;
            if (fullData == null) fullData = new VarList();

            // Header items come from page 0 only; every page contributes its items from index 5
            // onward.
            fullData.Copy(mVarLists[0], 0, 3);

            for (int i = 0; i < mVarLists.Count; i++)
            {
                fullData.Copy(mVarLists[i], 5, mVarLists[i].GetCount());
            }

            // If the view was hidden in the meantime, the next OnShow displays the cached data
            // instead.
            if (Active) ToView();
        }
        else
        {
            return;
        }
    }
    protected virtual void ToView()
    {

    }

    public override void OnDestroy()
    {
        bFinish = false;

        if (mVarLists != null)
        {
            mVarLists.Clear();
            mVarLists = null;
        }
        if (fullData != null)
        {
            fullData.Clear();
            fullData = null;
        }
    }
}
