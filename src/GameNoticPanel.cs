/*
 * Shows a notice board: a scrolling grid of entry buttons with flag icons, beside a text area that
 * shows the body of the picked entry. On show, SetNotice fills a cached list from
 * NoticeDataManager, loads it into the grid and records it as the list on display, and then index
 * 0 is selected. Taps on the grid and programmatic picks both end in OnSelectItemGridItem, which
 * moves the highlight sprite and writes the entry's text. The close button destroys the view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameNoticPanel : IView
{
	private List<System.Object> mlistNotice = new List<System.Object>();
	private List<System.Object> mListActivity = new List<System.Object>();
	private UILabel mTxtlab;
	private UIGrid mBtnGrid;
	/// <summary>
	/// The list currently loaded in the grid; OnSelectoticBtnGridItem checks its indices against
	/// this list.
	/// </summary>
	private List<System.Object> mCurDisplayList;
	private UISprite muiCurSprite;
	private GameObject closeBtn;
	private UIScrollView uiScrollView;
	
	public GameNoticPanel():base("GameNoticPanel")
	{
        bBlur = true;
        bEarlyZ = true;
        isEffect = true;
        isHideMainView = true;
        Vector3 size = Vector3.zero;
        size.x = 820;
        size.y = 420;
        maskSize = size;
	}
	
	public override void OnStart()
	{
		
		mTxtlab=GetChild<UILabel>("NoticContent/Content");
		uiScrollView = GetChild<UIScrollView>("VIPView");
        uiScrollView.disableDragIfFits = true;
		mBtnGrid = GetChild<UIGrid>("VIPView/Grid");
        mBtnGrid.enabled = true;
		mBtnGrid.BindCustomCallBack(OnGridItemChange);
		mBtnGrid.SelectItem = OnSelectoticBtnGridItem;
		mBtnGrid.fnonClickSubItem = OnSelectItemGridItem;
		mBtnGrid.StartCustom();
		closeBtn = GetChild("Close");
	}
	
	public override void OnShow()
	{
		SetNotice();

		// Runs after SetNotice so that mCurDisplayList is already set; if the list is empty, the
		// range check turns this call into a no-op.
		OnSelectoticBtnGridItem(0,true,true);
	}
	
	public override void OnHide()
	{
		
	}
	
	public override void OnDestroy()
	{
		mListActivity.Clear();
		mlistNotice.Clear();
		mListActivity = null;
		mlistNotice = null;
		mCurDisplayList = null;
	}
	
	public override void OnClick(GameObject sender, System.Object param)
	{
		if(sender == closeBtn.gameObject)
		{
			GUIManager.DestroyView<GameNoticPanel>();
		}
	}
	
	void SetNotice()
	{
		//获得公告数据
		if(mlistNotice.Count == 0 && NoticeDataManager.NoticeInfos.Count != 0)
		{
			// The copy is made only while the cache is empty, so later shows of this instance
			// reuse the entries gathered the first time.
			for(int i=0;i<NoticeDataManager.NoticeInfos.Count;i++)
			{
				mlistNotice.Add(NoticeDataManager.NoticeInfos[i]);
			}
		}

		mBtnGrid.ClearCustomGrid();
		mCurDisplayList = mlistNotice;
		mBtnGrid.AddCustomDataList(mlistNotice);
	
	}
	
	void SetActivity()
	{
		//获得活动数据
		if(mListActivity.Count == 0 && NoticeDataManager.Activitys.Count != 0)
		{
			for(int i=0;i<NoticeDataManager.Activitys.Count;i++)
			{
				mListActivity.Add(NoticeDataManager.Activitys[i]);
			}
		}
		
		mBtnGrid.ClearCustomGrid();
		mCurDisplayList = mListActivity;
		mBtnGrid.AddCustomDataList(mListActivity);
	}
	
	void OnGridItemChange(UIGridItem item)
	{
		NoticeInfo info = item.oData as NoticeInfo;

        // Item scripts are found by position: 0 is the title label, and 1 to 5 are the notice,
        // activity, gift, hot and limited-time icons.
        UILabel lName = item.mScripts[0] as UILabel;
		UISprite spNotic=item.mScripts[1] as UISprite;
		UISprite spActity=item.mScripts[2] as UISprite;
		UISprite spGift=item.mScripts[3] as UISprite;
		UISprite spHot=item.mScripts[4] as UISprite;
		UISprite spLTime=item.mScripts[5] as UISprite;

		lName.text = info.strName;
		// All icons are hidden first so that a redrawn item keeps none from its last data; each
		// value in sIcon then turns one back on, a repeated value has no extra effect, and values
		// not in the switch show nothing.
		spNotic.gameObject.SetActive(false);
		spActity.gameObject.SetActive(false);
		spGift.gameObject.SetActive(false);
		spHot.gameObject.SetActive(false);
		spLTime.gameObject.SetActive(false);
		
		if(info.sIcon!= null)
		{
			for(int i=0;i<info.sIcon.Length;i++)
			{
				switch(info.sIcon[i])
				{
				case EnumNoticeIcon.Activity:
					spActity.gameObject.SetActive(true);
					break;
				case EnumNoticeIcon.Gift:
					spGift.gameObject.SetActive(true);
					break;
				case EnumNoticeIcon.Hot:
					spHot.gameObject.SetActive(true);
					break;
				case EnumNoticeIcon.LimitedTime:
					spLTime.gameObject.SetActive(true);
					break;
				case EnumNoticeIcon.Notice:
					spNotic.gameObject.SetActive(true);
					break;
				}
			}
		}
	}
	
	public void OnSelectItemGridItem(UIGridItem item, GameObject subItem)
	{
		// Only the TimeCards child counts as a selection; clicks on other parts of the item are
		// ignored, and tapping the tab that is already current returns early.
		if(subItem.name == "TimeCards")
		{
			if(muiCurSprite != null && muiCurSprite.gameObject == subItem)
				return;
			if(muiCurSprite != null)
			{
				muiCurSprite.spriteName = "zuobianyeqian-up";
			}
			muiCurSprite = subItem.GetComponent<UISprite>();
			muiCurSprite.spriteName = "zuobianyeqian-down";
			
			NoticeInfo selectInfo = item.oData as NoticeInfo; 
			FreshSelectNoticInfo(selectInfo);
		}
	}
	
	
	public void OnSelectoticBtnGridItem(int iSelectIndex, bool active, bool select)
	{
		if(!active || !select) return;

		// Valid indices run from 0 to Count-1: three entries allow 0 to 2, while an empty list
		// gives -1 and rejects every index.
		int iMaxiNoticeCount = mCurDisplayList.Count - 1;
		if(iSelectIndex < 0 || iSelectIndex > iMaxiNoticeCount) return;
		
		Transform goItem = mBtnGrid.GetCustomTransItem(iSelectIndex);
		if(goItem != null)
		{
			Transform goTimeCards = goItem.FindChild("TimeCards");
			if(goTimeCards != null)
			{
				// Goes through the tap handler so that a programmatic pick highlights the tab and
				// fills the text in the same way as a tap.
				OnSelectItemGridItem(goItem.GetComponent<UIGridItem>(), goTimeCards.gameObject);
			}
		}
		
    }

	void FreshSelectNoticInfo(NoticeInfo selectNotice)
	{
		if(selectNotice == null)
			return;
		mTxtlab.text = selectNotice.strText;

	}
	
}
