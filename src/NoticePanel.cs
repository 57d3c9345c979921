/*
 * Drives a notice panel with three tabs backed by NoticeDataManager. Picking a tab fills one grid
 * with that tab's entries, and picking a grid entry writes its text into a content label and
 * scrolls the content back to the top. Each tab's list is copied from NoticeDataManager the first
 * time it is shown and reused after that. Init wires the radio group and grid callbacks, Show
 * opens the panel on the first tab, and Destroy drops the references.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公告和活动界面
/// </summary>
public class NoticePanel  {

    public GameObject oRoot;

    UIScrollView uiScrollView;
    UILabel mTxtlab;                        //活动内容面板 字体UILabel
	RadioButtonGroup mRadioBtnGroup;        // 公告 活动 预告 单选按钮 
	UIGrid mBtnGrid;                        //左边相关选项
	UILabel mNoticeLabel;                   //单选按钮文本
	UILabel mActivityLabel;                 //单选按钮文本
	UILabel mNewLabel;                      //单选按钮文本
	UISprite muiCurSprite;                  //当前选中的按钮对象
    private UIPanel mPNoticContent;         //公告内容的
    /// <summary>
    /// The content panel's position is captured in Init, and every selection resets the panel to
    /// it.
    /// </summary>
    private Vector3 mvNoticePos;

    /// <summary>
    /// These are cached copies for each tab, filled on first use.
    /// </summary>
    private List<object> mlistNotice = new List<object>();
    private List<object> mlistNew = new List<object>();
    List<object> mListActivity = new List<object>();


    private UIButton mBtnNew;

    /// <summary>
    /// The login panel argument is not stored. All lookups go by child path under o.
    /// </summary>
    public NoticePanel(LoginPanel loginPanel, GameObject o)
	{
        oRoot = o;
		Init();
	}

    void Init()
    {
        mTxtlab = IView.GetChild<UILabel>("NoticContent/Content", oRoot);
        mPNoticContent = IView.GetChild<UIPanel>("NoticContent", oRoot);
        mvNoticePos = mPNoticContent.transform.localPosition;

        mRadioBtnGroup = IView.GetChild<RadioButtonGroup>("RadioButton", oRoot);
        // Every tab change calls SelectGroup.
        mRadioBtnGroup.GroupChangeEvent = new RadioButtonGroup.RadioButtonDelagate(SelectGroup);
        mRadioBtnGroup.Init();

        uiScrollView = IView.GetChild<UIScrollView>("VIPView", oRoot);
        uiScrollView.disableDragIfFits = true;

        mNoticeLabel = IView.GetChild<UILabel>("RadioButton/BtnNotice/Label", oRoot);
        mNoticeLabel.text = TextManager.GetString("UI340006");

        mActivityLabel = IView.GetChild<UILabel>("RadioButton/BtnActivity/Label", oRoot);
        mActivityLabel.text = TextManager.GetString("UI340005");

        mNewLabel = IView.GetChild<UILabel>("RadioButton/BtnNew/Label", oRoot);
        mNewLabel.text = TextManager.GetString("UI340011");

        mBtnGrid = IView.GetChild<UIGrid>("VIPView/Grid", oRoot);
        mBtnGrid.enabled = true;
        // The grid calls OnGridItemChange to draw each row, SelectItem when a row is selected and
        // fnonClickSubItem on clicks inside a row.
        mBtnGrid.BindCustomCallBack(OnGridItemChange);
        mBtnGrid.SelectItem = OnSelectoticBtnGridItem;
        mBtnGrid.fnonClickSubItem = OnSelectItemGridItem;
        mBtnGrid.StartCustom();

        mBtnNew = IView.GetChild<UIButton>("RadioButton/BtnNew", oRoot);
        // The third tab's button is hidden when there is no news at construction, and this class
        // never shows it again.
        if (NoticeDataManager.News.Count == 0)
        {
            mBtnNew.gameObject.SetActive(false);
        }
    }

	private void SelectGroup(GameObject button)
	{
		// Index 0 is notices, 1 is activities and 2 is news. Any other index leaves the grid
		// unchanged but still selects its first row.
		int index = mRadioBtnGroup.SelectedIndex;
        switch (index)
		{
			case 0:
                SetNotice();
				break;
            case 1:
                SetActivity();
				break;
            case 2:
               SetNew();
				break;
			default:
				break;
		}
        // Selecting row 0 after the refill shows the first entry's text for the new tab.
        mBtnGrid.SetSelect(0);
	}


    private void SetNotice()
    {
        // The copy happens only while the cache is empty, so entries added to NoticeDataManager
        // later are not picked up. An empty source leaves the cache empty, and the copy is tried
        // again next time.
        if (mlistNotice.Count == 0 )
        {
            if (NoticeDataManager.NoticeInfos.Count != 0)
            {
                for (int i = 0; i < NoticeDataManager.NoticeInfos.Count; i++)
                {
                    mlistNotice.Add(NoticeDataManager.NoticeInfos[i]);
                }
            }
        }

        // Old rows are cleared before the list is added, so no rows from another tab remain.
        mBtnGrid.ClearCustomGrid();
        mBtnGrid.AddCustomDataList(mlistNotice);
    }

    private void SetNew()
    {
        if (mlistNew.Count == 0 )
        {
            if (NoticeDataManager.News.Count != 0)
            {
                for (int i = 0; i < NoticeDataManager.News.Count; i++)
                {
                    mlistNew.Add(NoticeDataManager.News[i]);
                }
            }
        }
       
        mBtnGrid.ClearCustomGrid();
        mBtnGrid.AddCustomDataList( mlistNew);
    }

    private void SetActivity()
    {
        if (mListActivity.Count == 0)
        {
           if (NoticeDataManager.Activitys.Count != 0)
           {
               for (int i = 0; i < NoticeDataManager.Activitys.Count; i++)
               {
                   mListActivity.Add(NoticeDataManager.Activitys[i]);
               }
           }
        }
        mBtnGrid.ClearCustomGrid();
        mBtnGrid.AddCustomDataList(mListActivity);
    }

    /// <summary>
	/// 刷新Item数据
	/// </summary>
	/// <param name="item"></param>
	void OnGridItemChange(UIGridItem item)
	{
		// Row data must be a NoticeInfo. The mScripts slots 0 to 5 are the name label, then the
		// notice, activity, gift, hot and limited-time icons.
		NoticeInfo gridItemData = item.oData as NoticeInfo;
        
		UILabel nameLabel = item.mScripts[0] as UILabel;
        UISprite noticIco = item.mScripts[1] as UISprite;
        UISprite actIco = item.mScripts[2] as UISprite;
        UISprite giftIco = item.mScripts[3] as UISprite;
        UISprite hotIco = item.mScripts[4] as UISprite;
        UISprite liimTimeIco = item.mScripts[5] as UISprite;

		nameLabel.text = gridItemData.strName;
        // All icons start hidden, so a reused row keeps none from its last entry. Each value in
        // sIcon then turns one icon on, and repeated values are harmless.
        noticIco.gameObject.SetActive(false);
        actIco.gameObject.SetActive(false);
        giftIco.gameObject.SetActive(false);
        hotIco.gameObject.SetActive(false);
        liimTimeIco.gameObject.SetActive(false);
        if (gridItemData.sIcon != null)
        {
            for (int i = 0; i < gridItemData.sIcon.Length; i++)
            {
                switch (gridItemData.sIcon[i])
                {
                    case EnumNoticeIcon.Activity:
                        actIco.gameObject.SetActive(true);
                        break;
                    case EnumNoticeIcon.Gift:
                        giftIco.gameObject.SetActive(true);
                        break;
                    case EnumNoticeIcon.Hot:
                        hotIco.gameObject.SetActive(true);
                        break;
                    case EnumNoticeIcon.LimitedTime:
                        liimTimeIco.gameObject.SetActive(true);
                        break;
                    case EnumNoticeIcon.Notice:
                        noticIco.gameObject.SetActive(true);
                        break;
                }
            }
        }
		
	}


    public void OnSelectItemGridItem(UIGridItem item, GameObject subItem)
    {
		if (item == null || subItem == null)
		{
			return;
		}

        // Only the sub-item named TimeCards reacts, and clicking the current one does nothing.
        if (subItem.name == "TimeCards")
        {
            if (null != muiCurSprite && muiCurSprite.gameObject == subItem)
            {
                return;
            }
            if (null != muiCurSprite)
            {
                // The previous card gets the up sprite and the new one the down sprite, so only
                // one card at a time looks pressed.
                muiCurSprite.spriteName = "zuobianyeqian-up";
            }
            muiCurSprite = subItem.GetComponent<UISprite>();
            muiCurSprite.spriteName = "zuobianyeqian-down";
            NoticeInfo notice = item.oData as NoticeInfo;

            FreshSelectNoticInfo(notice);
        }
    }

    /// <summary>
    /// dl上的按键事件响应
    /// </summary>
    public void OnSelectoticBtnGridItem(int iSelectIndex, bool active, bool select)
    {
        // Text is loaded only when the row is both active and selected.
        if(active && select)
        {
            NoticeInfo content = mBtnGrid.GetCustomDataItem(iSelectIndex) as NoticeInfo;
            FreshSelectNoticInfo(content);
        }
        Transform selectedItem = mBtnGrid.GetSelectedItem();
        if (null != selectedItem)
        {
            UISprite sprite = selectedItem.GetComponent<UISprite>();
            if (null != sprite)
            {
                sprite.spriteName = active ? "zuobianyeqian-up" : "zuobianyeqian-down";
            }
        }
        else
        {
            // If no row is selected yet, the grid is told to select this index.
            mBtnGrid.SetSelect(iSelectIndex);
        }

    }

    private void FreshSelectNoticInfo(NoticeInfo selectNotice)
    {
        if (selectNotice == null)
        {
            return;
        }
        mTxtlab.text = selectNotice.strText;

        if (mPNoticContent != null)
        {
            // A running SpringPanel keeps moving the panel toward its target, so it is disabled
            // first; otherwise it would undo the reset below.
            SpringPanel spPanel = mPNoticContent.GetComponent<SpringPanel>();

            if (spPanel != null)
            {
                if (spPanel.enabled)
                {
                    spPanel.enabled = false;
                }
            }
            // The stored position plus a zero clip offset puts the new text at the top of the
            // view.
            mPNoticContent.transform.localPosition = mvNoticePos;
            mPNoticContent.clipOffset = Vector2.zero;
        }
    }

    /// <summary>
    /// 显示窗口
    /// </summary>
    public void Show()
    {

        if (oRoot != null)
        {
            oRoot.SetActive(true);
        }
       
        // Opening the panel clears LoginStage.loginStatus.
        LoginStage.loginStatus = false;
       
        // The panel opens on the notices tab.
        mRadioBtnGroup.SelectedIndex = 0;
    }

 
    /// <summary> 
    /// 隐藏窗口
    /// </summary>
    public void Hide()
    {
        if (oRoot != null)
        {
            oRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the activity and notice caches and drops the UI references.
    /// </summary>
    public void Destroy()
    {
        if (mListActivity != null)
            mListActivity.Clear();
        if (mlistNotice != null)
	    {
		    mlistNotice.Clear();
	    }

        uiScrollView = null;
        muiCurSprite = null;
        oRoot = null;
        mTxtlab = null;
        mRadioBtnGroup = null;
        mBtnGrid = null;
        mNoticeLabel = null;
        mActivityLabel = null;
        mPNoticContent = null;

    }
}
