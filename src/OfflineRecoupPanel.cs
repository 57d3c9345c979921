/*
 * Shows a grid of offline compensation entries that the player can reclaim for free or by paying,
 * and opens GetRecoupPanel to carry out the reclaim. OnShow sends a compensate-detail request.
 * Entries are held in the static m_recoupList, and LoadRecoupData copies them into the grid. The
 * grid then calls OnUpdateDataRow for each row to fill in its icon, name, times and up to two
 * rewards. Row buttons and the two "all" buttons hand their choice to GetRecoupPanel through its
 * static m_index and m_getType before showing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfflineRecoupPanel : IView
{
    /// <summary>
    /// One row's data. type selects the row's name and icon, timesNum is shown as-is, and exp,
    /// money, exploit, donate and weapons are the reward amounts the row can display.
    /// </summary>
    public class offItemInfo
    {
      

        public int type;

        public int timesNum;

        public long exp;

        public long money ;

        public int exploit;

        public int donate;

        public int weapons;

        public int costMoney;
    }
 
    //-------------------------------------------------
    // 成员变量
    //-------------------------------------------------
	public static List<offItemInfo> m_recoupList = null;
	private UIButton m_closeBtn = null;
	private UIButton m_freeAllBtn = null;
	private UIButton m_buyAllBtn = null;
	private UIGrid m_Recoup_Grid = null;
	//-------------------------------------------------
	// 构造函数
	//-------------------------------------------------
	public OfflineRecoupPanel() : base("OfflineRecoupPanel") 
	{
		bBlur = true;
		isHideMainView = true;
		bEarlyZ = true;
		Vector3 vec = 	Vector3.zero;
		vec.x = 1030;
		vec.y = 410;
		maskSize = 	vec;
	}
	public override void OnStart()
	{
		m_closeBtn = GetChild<UIButton>("CloseBtn");
		m_freeAllBtn = GetChild<UIButton>("FreeAllBtn");
		m_buyAllBtn = GetChild<UIButton>("BuyAllBtn");
		m_Recoup_Grid = GetChild<UIGrid>("RecoupScroll/Grid");
		// The row callback and the sub-item click handler are both bound before StartCustom.
		m_Recoup_Grid.enabled = true;
		m_Recoup_Grid.BindCustomCallBack(OnUpdateDataRow);
		m_Recoup_Grid.fnonClickSubItem = this.ClickSubItem;
		m_Recoup_Grid.StartCustom();
	}
	/// <summary>
	/// Stores the clicked row's index, then sets the mode from the button name: 0 for FreeBtn and 1
	/// for BuyBtn. Any other sub-item leaves m_getType at its previous value but still opens the
	/// panel.
	/// </summary>
	public void ClickSubItem ( UIGridItem item, GameObject subItem  )
	{
		GetRecoupPanel.m_index = item.GetIndex();
		
		if ( subItem.name == "FreeBtn" )
		{
			GetRecoupPanel.m_getType =  0;//免费找回
		}
		else if ( subItem.name == "BuyBtn" )
		{
			GetRecoupPanel.m_getType =  1;//收费找回
		}
		
		//启动
		if ( !GUIManager.HasView<GetRecoupPanel>() )
		{
			GUIManager.ShowView<GetRecoupPanel>();
		}
	}
	public void OnUpdateDataRow( UIGridItem item )
	{
		// Rows without data or widget slots are skipped, so an empty grid slot renders nothing.
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		offItemInfo info = item.oData as offItemInfo;
		
		// Slot layout in mScripts: 0 is the type icon, 1 the type name, 2 the times count, 3 and 4
		// the award labels, and 5 and 6 the award icons.
		UISprite mSprite_Typeicon = (UISprite)item.mScripts[0];
		UILabel mLabel_TypeName = (UILabel)item.mScripts[1];
		string typeName = string.Empty;
		// A type outside the listed cases leaves the name empty and keeps the sprite's previous
		// spriteName.
		switch ((CompensateType)info.type)
        {
            case CompensateType.CompensateType_Secret0:
			    typeName = TextManager.GetUIString("UI280005");
			    mSprite_Typeicon.spriteName = "Secret0";
                break;
            case CompensateType.CompensateType_Secret1:
                typeName = TextManager.GetUIString("UI280006");
			    mSprite_Typeicon.spriteName = "Secret1";
                break;
            case CompensateType.CompensateType_Battle:
			    typeName = TextManager.GetUIString("UI280007");
			    mSprite_Typeicon.spriteName = "Battle";
                break; 
            case CompensateType.CompensateType_NationQuest0:
			    typeName = TextManager.GetUIString("UI15101");
			    mSprite_Typeicon.spriteName = "Convoy";
                break;
            case CompensateType.CompensateType_NationQuest1:
			    typeName = TextManager.GetUIString("UI15102");
			    mSprite_Typeicon.spriteName = "Fire";
                break;
            case CompensateType.CompensateType_WorldBoss:
			    typeName = TextManager.GetUIString("UI280010");
			    mSprite_Typeicon.spriteName = "WorldBoss";
                break;

            case CompensateType.CompensateType_GuildDefine:
                typeName = TextManager.GetUIString("UI280026");
                mSprite_Typeicon.spriteName = "GuildDefine";
                break;

            case CompensateType.CompensateType_NationBattle:
                typeName = TextManager.GetUIString("UI30050");
                mSprite_Typeicon.spriteName = "NationBattle";
                break;

            default :
                break;
        }



		mLabel_TypeName.text = typeName;
		UILabel mLabel_TimesNum = (UILabel)item.mScripts[2];
		mLabel_TimesNum.text = info.timesNum.ToString();
		UILabel mLabel_AwardNum1 = (UILabel)item.mScripts[3];
		UILabel mLabel_AwardNum2 = (UILabel)item.mScripts[4];
		UISprite mSprite_AwardIcon1 = (UISprite)item.mScripts[5];
		UISprite mSprite_AwardIcon2 = (UISprite)item.mScripts[6];


		// Collects the indices of the first two positive rewards in the fixed order exp, money,
		// exploit, donate, weapons. For example, amounts 0, 500, 0, 20, 3 give ivec = [1, 3], so
		// the row shows tongqian x 500 and gongxian x 20, and weapons is not shown.
		List<int> ivec = new List<int>();
		long[] info_ary = new long[ 5 ];
		info_ary[0] = info.exp;
		info_ary[1] = info.money ;
		info_ary[2] = info.exploit;
		info_ary[3] = info.donate;
		info_ary[4] = info.weapons;
		// Each entry lines up with info_ary by index.
		string[] icon_Name = {"exp","tongqian","shengwang",	"gongxian","recoupWeapon"}; //排序icon对照;

		for ( int i = 0; i < info_ary.Length; ++i )
		{
			if ( info_ary[i] > 0 )
			{
				ivec.Add(i);
				if ( ivec.Count == 2 )
				{
					break;;
				}
			}
		}

		// With no positive rewards all four award widgets are hidden. With one, only the first
		// label and icon pair is shown.
		if ( ivec.Count == 0  )
		{
			mLabel_AwardNum1.gameObject.SetActive(false);
			mLabel_AwardNum2.gameObject.SetActive(false);
			mSprite_AwardIcon1.gameObject.SetActive(false);
			mSprite_AwardIcon2.gameObject.SetActive(false);
		}
		else if ( ivec.Count == 1 )
		{
			string impNum1  = string.Empty;
			mLabel_AwardNum1.gameObject.SetActive(true);
			mSprite_AwardIcon1.gameObject.SetActive(true);
			impNum1 = UtilTools.ConvertNumber(info_ary[ivec[0]]);
			mLabel_AwardNum1.text = " x  " + impNum1;
			mSprite_AwardIcon1.spriteName = icon_Name[ivec[0]];
			mLabel_AwardNum2.gameObject.SetActive(false);
			mSprite_AwardIcon2.gameObject.SetActive(false);
		}
		else if (  ivec.Count == 2)
		{
			string impNum1   = string.Empty;
			string impNum2  = string.Empty;
			mLabel_AwardNum1.gameObject.SetActive(true);
			mLabel_AwardNum2.gameObject.SetActive(true);
			mSprite_AwardIcon1.gameObject.SetActive(true);
			mSprite_AwardIcon2.gameObject.SetActive(true);
			impNum1 = UtilTools.ConvertNumber(info_ary[ivec[0]]);
			impNum2 = UtilTools.ConvertNumber(info_ary[ivec[1]]);
			mLabel_AwardNum1.text = " x  " + impNum1;
			mSprite_AwardIcon1.spriteName = icon_Name[ivec[0]];
			mLabel_AwardNum2.text = " x  " + impNum2;
			mSprite_AwardIcon2.spriteName = icon_Name[ivec[1]];
		}

	}
	/// <summary>
	/// Does nothing when the list is null or empty. Otherwise the entries are boxed into a
	/// List&lt;object&gt; for the grid.
	/// </summary>
	public void  LoadRecoupData ()
	{
		if ( m_recoupList == null || m_recoupList.Count == 0 )
		{return;}
		int count = m_recoupList.Count;
		List<object> vec = new List<object>();
		for ( int i = 0; i < count; ++i )
		{
			vec.Add(m_recoupList[i]);
		}
		m_Recoup_Grid.AddCustomDataList(vec);
	}

	public override void OnShow()
	{
		base.OnShow();
		// Asks for the compensation details each time the panel is shown.
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_COMPENSATE_DETAIL);
	}
	
    public override void OnDestroy()
    {
        //释放资源


		m_closeBtn	= null;
		m_freeAllBtn = null;
		m_buyAllBtn = null;
		m_Recoup_Grid = null;
		// Clears the shared static list, so any later use of m_recoupList finds no entries from
		// this panel's session.
		if ( m_recoupList != null )
			m_recoupList.Clear();
        base.OnDestroy ();
    }
	// 单击按钮事件
	public override void OnClick(GameObject sender, System.Object param)
	{
		
		if( sender == m_closeBtn.gameObject )
		{
			OnClickCloseBtnHandler();
		}	
		else if (  sender == m_freeAllBtn.gameObject  )
		{
			//全部找回
			if ( GUIManager.HasView<GetRecoupPanel>()==false)
			{
				// Mode 2 reclaims everything for free and mode 3 buys everything. The panel is
				// only shown if it is not already open.
				GetRecoupPanel.m_getType = 2;
				GUIManager.ShowView<GetRecoupPanel>();
			}

		}
		else if ( sender == m_buyAllBtn.gameObject )
		{
			//全部找回
			if ( GUIManager.HasView<GetRecoupPanel>()==false)
			{
				GetRecoupPanel.m_getType = 3;
				GUIManager.ShowView<GetRecoupPanel>();
			}
		}

	}
	/// <summary>
	/// 关闭按钮的处理
	/// </summary>
	private void OnClickCloseBtnHandler()
	{
		GUIManager.DestroyView<OfflineRecoupPanel>();
	}

}
