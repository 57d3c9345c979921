/*
 * Shows a grid of SpecialItem entries and lets the player claim one of them or all of them.
 * UpdateInfo copies the passed list into mCurList and gives it to the grid, whose per-row callback
 * fills the icon and name and wires the row's button. Each claim is first confirmed through
 * SystemPrompt. It then shows a wait panel and sends a custom message. The wait panel closes when
 * the result callback registered in OnShow fires, or when a ten-second timer runs out, whichever
 * comes first.
 */
using System.Collections.Generic;
using UnityEngine;
using SysUtils;

public class SpecialItemsPrompt : IView
{
    private UIButton mclose;

    private UIGrid mGrid;
    /// <summary>
    /// Holds the entries as objects for the grid; OnClick and GetItem read it, so it must match
    /// what the grid shows.
    /// </summary>
    private List<object> mCurList;
    private UIButton msure;
    private enum SubMsg
    {
        ALONE = 0,
        ALL,
    }

    public SpecialItemsPrompt():
        base("SpecialItemsPrompt")
	{
		isBgReceiveEvent = true;
		isShowBlackBg = true;
        uiFlag = GUILayerManager.LAYER_EFFECT_SHOW;
	}

	public override void OnStart ()
	{
        mclose = GetChild<UIButton>("close");
        mGrid = GetChild<UIGrid>("RoleView/Grid");
        msure = GetChild<UIButton>("sure");


		mCurList = new List<object>();

        mGrid.BindCustomCallBack(OnGridChange);
        mGrid.StartCustom();
	}

    public void UpdateInfo(object args)
    {
        // An argument of any other type leaves the grid and mCurList untouched.
        List<SpecialItem> eaiList = args as List<SpecialItem>;
        if (eaiList != null)
        {
            // Both are cleared first, so a repeated call replaces the rows instead of appending to
            // them.
            mGrid.ClearCustomGrid();
            mCurList.Clear();
            for (int i = 0; i < eaiList.Count; i++)
            {
                mCurList.Add(eaiList[i]);
            }
            mGrid.AddCustomDataList(mCurList);
        }
    }


    private void OnGridChange(UIGridItem item)
    {
        if (item == null)
            return;
        int count = 0;
        // The row prefab's mScripts must be ordered icon, button, name; count just steps through
        // that order.
        UIWidget uiIcon = item.mScripts[count++] as UIWidget;
        UIButton uiBtn = item.mScripts[count++] as UIButton;
        UILabel uiName = item.mScripts[count++] as UILabel;

		// The handler is assigned, not added, so a reused row does not fire OnButtonClick more
		// than once.
		UIEventListener.Get(uiBtn.gameObject).onClick = OnButtonClick;

        SpecialItem spitems = item.oData as SpecialItem;
        if (spitems != null)
        {
            uiName.text = TextManager.GetNameString(spitems.itemId);

            PackItemInfo packItem = Instance.Get<ShowTip>().GetItemInfo(spitems.itemId, spitems.value);
			ItemObjectShow.SingleItemShow(packItem,uiIcon.transform,0,null,false);

        }
    }

    //For提示
    private void OnButtonClick(GameObject go)
    {
        // The clicked button sits inside its row, so walking up the parents finds the UIGridItem.
        // The row is passed as okParam so the confirm step can read its SpecialItem.
        UIGridItem gridItem = NGUITools.FindInParents<UIGridItem>(go);
		if (gridItem != null)
		{
			PromptType type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
	        type.layer = 3;
	        type.title = TextManager.GetUIString("UI30108");
	        type.content = TextManager.GetUIString("UI350004");
	        type.style = PromptType.Style.CANCEL;
	        type.callback_ok = OnSureGetItem;
	        type.okParam = gridItem;
	        SystemPrompt.Show(type, string.Empty, string.Empty);
		}
    }

    private void OnSureGetItem(PromptType type)
    {
        UIGridItem gridItem = type.okParam as UIGridItem;
        if (gridItem != null)
        {
            SpecialItem spitems = gridItem.oData as SpecialItem;
            if (spitems != null)
            {
                ShowWaitPanel();

                // ALONE (0) plus the entry's id claims one gift; the same header with ALL and no
                // id claims them all.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GET_EAI_GIFT, (int)SubMsg.ALONE, spitems.id);
            }
        }
    }

    private void OnClickGetAllItem()
    {
        PromptType type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
	    type.layer = 3;
	    type.title = TextManager.GetUIString("UI30108");
	    type.content = TextManager.GetUIString("UI350005");
	    type.style = PromptType.Style.CANCEL;
	    type.callback_ok = OnSureGetAllItems;
	    SystemPrompt.Show(type, string.Empty, string.Empty);
    }

    private void OnSureGetAllItems(PromptType type)
    {
        ShowWaitPanel();

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GET_EAI_GIFT, (int)SubMsg.ALL);
    }


	public override void OnShow (object args)
	{
        base.OnShow();

        // Registered before UpdateInfo and removed with the same id in OnHide, so results are
        // handled only while the view is shown.
        CustomSystem.RegistCustomCallback(1102, OnEaiGiftResult);


		UpdateInfo(args);
	}
	
	public override void OnHide()
	{
        base.OnHide();

        CustomSystem.UnRegistCustomCallback(1102, OnEaiGiftResult);

        mGrid.ClearCustomGrid();
	}

    private void OnEaiGiftResult(VarList args)
    {
        HideWaitPanel();
    }

    /// <summary>
    /// Linear search that returns the first entry whose itemId matches, or null when none does.
    /// </summary>
    private SpecialItem GetItem(string itemId)
    {
        SpecialItem item;
        for (int i = 0; i < mCurList.Count; ++i)
        {
            item = mCurList[i] as SpecialItem;
            if (item != null && item.itemId == itemId)
            {
                return item;
            }
        }
        return null;
    }

    public override void OnDestroy()
	{
        mclose = null;
        mGrid = null;
        msure = null;

		if(mCurList != null)
		{
			mCurList.Clear();
		}
		
		base.OnDestroy();
	}

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mclose.gameObject)
        {
            Hiding();
        }
        else if (sender == msure.gameObject)
        {
            // With no entries the sure button does nothing, so no claim-all request goes out
            // empty.
            if (mCurList.Count > 0)
                OnClickGetAllItem();
        }
    }

    private void ShowWaitPanel()
    {
        // The timer starts only together with a new panel, so a repeat request while waiting adds
        // no second timer.
        if (!GUIManager.HasView<SpecialItemsWaitPanel>())
        {
            GUIManager.ShowView<SpecialItemsWaitPanel>();
            TimerManager.AddDelayTimer("SpecialItemDelayHideTimer", 10.0f, OnTimerHide);
        }
    }

    private void OnTimerHide()
    {
        HideWaitPanel();
    }

    /// <summary>
    /// Called by both the result callback and the timer; the HasView check turns the later call
    /// into a no-op.
    /// </summary>
    private void HideWaitPanel()
    {
        if (GUIManager.HasView<SpecialItemsWaitPanel>())
        {
            GUIManager.DestroyView<SpecialItemsWaitPanel>();
        }
    }
}
