/*
 * Shows the end-of-match screen for a cross-server team fight and handles its buttons. OnStart
 * resolves every child widget once and builds three member slots per team. OnShow then reads a
 * VarList in a fixed order to fill team names, badges, member rows and the win or fail banner. It
 * also starts a leave countdown, and OnHide stops that timer. ValueAdapter and LabelAdapter let a
 * tween drive an experience value into a slider and a label.
 */
using System;
using System.Collections.Generic;

using System.Text;
using SysUtils;
using UnityEngine;


public class CrossServerFightOverPanel : IView
{
	/// <summary>
	/// Sub-command sent with every report message in OnClick.
	/// </summary>
	const int mReport = 2;
	/// <summary>
	/// Row whose eighth script holds the sprite that the report buttons hide; when it is null,
	/// OnClick ignores the report buttons.
	/// </summary>
	private UIGridItem mCurrentItem;
	private UIScrollView mEquipPanel;
	private UIGrid mboxgrid;

	private UILabel mLeaveBtn;
	private UIScrollView mmemberContent;
	private UIGrid memberGrid;
	private UISlider mslider;
	private UILabel mexp;
	private UILabel maddexp;
	private UITexture mlv;
	private UITexture mTexture;
	private GameObject mwin;
	private GameObject mfail;
	private GameObject mlabelList;
	private GameObject mExpContainer;
	private GameObject mReportPanel;
	private UIButton mWGBrn;
	private UIButton mGJBtn;
	private UIButton mSRTBtn;
	private UISprite mReportCloseBtn;
	private UILabel mlblReportName;
	private ValueAdapter mAdapter;
	List<object> memberDatas;
	List<object> mItemList;
	private string mReportName;

	UILabel mlblBlueTeamName;
	UILabel mlblRedTeamName;

	GameObject mobjEffectParent;

	UITexture mtexBlueBorder;
	UITexture mtexBlueBadge;
	UITexture mtexRedBorder;
	UITexture mtexRedBadge;

	UITexture m_back;

	List<UISprite> msprBlueTeamIconList = new List<UISprite>();
	List<UISprite> msprRedTeamIconList = new List<UISprite>();
	List<UILabel> mlblBlueTeamMemberNameList=new List<UILabel>();
	List<UILabel> mlblRedTeamMemberNameList=new List<UILabel>();
	List<UILabel> mlblBlueTeamMemberScoreList=new List<UILabel>();
	List<UILabel> mlblRedTeamMemberScoreList=new List<UILabel>();

	List<GameObject> mobjBlueList = new List<GameObject>();
	List<GameObject> mobjRedList = new List<GameObject>();
	/// <summary>
	/// Original color of each member label, recorded the first time bMySelf sees it, so a label
	/// reused for another player can drop the green highlight.
	/// </summary>
	Dictionary<UILabel, Color> mLabelColors = new Dictionary<UILabel, Color>();

	const string CROSSSERVERFIGHTOVER_LEAVETIMEDOWN_TIMER = "CrossServerFightOver_LeaveTimeDown_Timer";
	const string CROSSSERVERFIGHTOVER_TIMER = "CrossServerFightOver_Timer";

	public CrossServerFightOverPanel()
		:base("CrossServerFightOverPanel")
	{
	}
	public override void OnStart()
    {
		mEquipPanel = GetChild<UIScrollView>("box/EquipPanel");
		mboxgrid = GetChild<UIGrid>("box/EquipPanel/grid");
		
		mLeaveBtn = GetChild<UILabel>("LeaveBtn");
		
		mEquipPanel.gameObject.SetActive(false);

		mslider = GetChild<UISlider>("Exp/slider");
		mexp = GetChild<UILabel>("Exp/exp");	
		maddexp = GetChild<UILabel>("Exp/addexp");	
		mlv = GetChild<UITexture>("Exp/lv");
		
		mExpContainer = GetChild("Exp");
		mExpContainer.gameObject.SetActive(false);
		
		mmemberContent = GetChild<UIScrollView>("memberContent");
		memberGrid = GetChild<UIGrid>("memberContent/grid");
		mlabelList = GetChild("LabelList");
		mlabelList.gameObject.SetActive(false);
		mmemberContent.gameObject.SetActive(false);
		
		mReportPanel = GetChild("ReportPanel");
		mReportPanel.SetActive(false);
		mWGBrn = GetChild<UIButton>("ReportPanel/waigua");
		mGJBtn = GetChild<UIButton>("ReportPanel/guaji");
		mSRTBtn = GetChild<UIButton>("ReportPanel/songrentou");
		mReportCloseBtn = GetChild<UISprite>("ReportPanel/ReportClose");
		mlblReportName = GetChild<UILabel>("ReportPanel/Name");
		mTexture =GetChild<UITexture>("fail/Texture");
		mwin =GetChild("win");
		mfail =GetChild("fail");
		m_back = GetChild<UITexture>("back");
		
		mAdapter = new ValueAdapter(mslider,mexp);

		mlblBlueTeamName = GetChild<UILabel>("TeamInfo/Blue/lblTeamName");
		mlblRedTeamName = GetChild<UILabel>("TeamInfo/Red/lblTeamName");

		mobjEffectParent = GetChild("TeamInfo/EffectPar");

		mtexBlueBorder = GetChild<UITexture>("TeamInfo/Blue/Border");
		mtexBlueBadge = GetChild<UITexture>("TeamInfo/Blue/Border/Badge");
		mtexRedBorder = GetChild<UITexture>("TeamInfo/Red/Border");
		mtexRedBadge = GetChild<UITexture>("TeamInfo/Red/Border/Badge");


		// Builds three slots per team from children named 1 to 3. The six per-team lists are
		// parallel, so index i in each list belongs to the same slot, and OnShow relies on that.
		for(int i = 0;i <3;i++)
		{
			GameObject objBlue = GetChild("TeamInfo/Blue/Member/"+(i+1));
			objBlue.SetActive(false);
			mobjBlueList.Add(objBlue);
			GameObject objRed = GetChild("TeamInfo/Red/Member/"+(i+1));
			objRed.SetActive(false);
			mobjRedList.Add(objRed);


			UISprite sprBlue = GetChild<UISprite>("TeamInfo/Blue/Member/"+(i+1)+"/spr");
			msprBlueTeamIconList.Add(sprBlue);

			UILabel lblBlueName = GetChild<UILabel>("TeamInfo/Blue/Member/"+(i+1)+"/lblName");
			mlblBlueTeamMemberNameList.Add(lblBlueName);

			lblBlueName = GetChild<UILabel>("TeamInfo/Blue/Member/"+(i+1)+"/lblInfo");
			mlblBlueTeamMemberScoreList.Add(lblBlueName);

			UISprite sprRed = GetChild<UISprite>("TeamInfo/Red/Member/"+(i+1)+"/spr");
			msprRedTeamIconList.Add(sprRed);

			UILabel lblRedName = GetChild<UILabel>("TeamInfo/Red/Member/"+(i+1)+"/lblName");
			mlblRedTeamMemberNameList.Add(lblRedName);

			lblRedName = GetChild<UILabel>("TeamInfo/Red/Member/"+(i+1)+"/lblInfo");
			mlblRedTeamMemberScoreList.Add(lblRedName);
		}
    }

	public override void OnShow()
	{
		base.OnShow();
	}

	public override void OnShow(object arge)
	{
		base.OnShow();

		// Payload fields start at index 3. Indices 0 to 2 are not read here.
		int startIndex =3;

		VarList var = arge as VarList;
		if(var != null)
		{
			ShowEffect();
			if (m_back != null)
			{
				UtilTools.SetMainTexture(m_back, ResourceDefine.UITexPath + "BackGrounds/cross_server_fight_jiesuan");
			}

			// The read order is fixed: team names, icon strings, server ids, result, remaining
			// time, blue count, blue members, red count, red members. For example, with two blue
			// members, indices 3 to 10 are the header fields, 11 is the blue count, 12 to 21 are
			// the members (five fields each) and 22 is the red count.
			string blueTeamName = var.GetWideStr(startIndex++);
			string redTeamName = var.GetWideStr(startIndex++);

			string teamIcon = var.GetString(startIndex++);
			// The icon string must be exactly "badge,border". Any other number of parts leaves the
			// blue textures unchanged.
			string[] strArry = teamIcon.Split(',');

			if(strArry.Length == 2)
			{
				UtilTools.SetMainTexture(mtexBlueBadge, ResourceDefine.IconCrossServerFightTeamPath + strArry[0]);
				UtilTools.SetMainTexture(mtexBlueBorder, ResourceDefine.IconCrossServerFightTeamPath + strArry[1]);
			}

			teamIcon = var.GetString(startIndex++);
			strArry = teamIcon.Split(',');
			if(strArry != null && strArry.Length == 2)
			{
				UtilTools.SetMainTexture(mtexRedBadge, ResourceDefine.IconCrossServerFightTeamPath + strArry[0]);
				UtilTools.SetMainTexture(mtexRedBorder, ResourceDefine.IconCrossServerFightTeamPath + strArry[1]);
			}

			int blueTeamServerId = var.GetInt(startIndex++);
			string blueTeamServerName = string.Empty;

			// An empty team name hides the name label instead of showing only the server name.
			if (!string.IsNullOrEmpty(blueTeamName))
			{
				blueTeamServerName = ServerStateManager.GetHeadServerNameByID(blueTeamServerId.ToString());
				mlblBlueTeamName.text = blueTeamName + "(" + blueTeamServerName + ")";
			}
			else
			{
				mlblBlueTeamName.gameObject.SetActive(false);
			}

			int redTeamServerId = var.GetInt(startIndex++);

			if (!string.IsNullOrEmpty(redTeamName))
			{
				blueTeamServerName = ServerStateManager.GetHeadServerNameByID(redTeamServerId.ToString());
				mlblRedTeamName.text = redTeamName + "(" + blueTeamServerName + ")";
			}
			else
			{
				mlblRedTeamName.gameObject.SetActive(false);
			}

			int ret = var.GetInt(startIndex++);
			int nRemainTime = var.GetInt(startIndex++);
			// Converts milliseconds to whole seconds by integer division, so 15000 becomes 15 and
			// 999 becomes 0.
			nRemainTime = nRemainTime/1000;

			// Resets every slot before filling, so a team with fewer members than the last showing
			// does not keep old rows.
			for(int i = 0;i<mobjBlueList.Count;i++)
			{
				mobjBlueList[i].SetActive(false);
				mobjRedList[i].SetActive(false);
			}

			// Count must be at most 3, the number of slots built in OnStart, because it indexes
			// those lists directly.
			int count = var.GetInt(startIndex++);

			for(int i = 0;i<count;i++)
			{
				mobjBlueList[i].SetActive(true);
				string name = var.GetWideStr(startIndex++);
				int sex = var.GetInt(startIndex++);
				int job = var.GetInt(startIndex++);
				int killNum = var.GetInt(startIndex++);
				int nscore = var.GetInt(startIndex++);
				mlblBlueTeamMemberNameList[i].text = name;
				mlblBlueTeamMemberScoreList[i].text = TextManager.GetString("UIBattlefield093",nscore, killNum);
				bMySelf(name, mlblBlueTeamMemberNameList[i], mlblBlueTeamMemberScoreList[i], blueTeamServerId);

				// Sex 1 picks the odd sprite and any other value picks the even one. For example,
				// job 2 gives "touxiang_job3" for sex 1 and "touxiang_job4" otherwise.
				if(sex ==1)
				{
					msprBlueTeamIconList[i].spriteName = "touxiang_job"+(job*2-1);
				}
				else
				{
					msprBlueTeamIconList[i].spriteName = "touxiang_job"+(job*2);
				}
				
			}

			count = var.GetInt(startIndex++);
			for(int i = 0;i<count;i++)
			{
				mobjRedList[i].SetActive(true);
				string name = var.GetWideStr(startIndex++);
				int sex = var.GetInt(startIndex++);
				int job = var.GetInt(startIndex++);
				int killNum = var.GetInt(startIndex++);
				int nscore = var.GetInt(startIndex++);
				mlblRedTeamMemberNameList[i].text = name;
				mlblRedTeamMemberScoreList[i].text = TextManager.GetString("UIBattlefield093",nscore, killNum);
				bMySelf(name, mlblRedTeamMemberNameList[i], mlblRedTeamMemberScoreList[i], redTeamServerId);
				
				if(sex ==1)
				{
					msprRedTeamIconList[i].spriteName = "touxiang_job"+(job*2-1);
				}
				else
				{
					msprRedTeamIconList[i].spriteName = "touxiang_job"+(job*2);
				}
				
			}

			SetResult(ret);
			
			// Ticks once per remaining second into OnTimeDownCount. OnHide destroys this timer by
			// the same name.
			TimerManager.AddTimerCount(CROSSSERVERFIGHTOVER_LEAVETIMEDOWN_TIMER,nRemainTime,OnTimeDownCount);

			GUIManager.ShowSceneCG(true);
		}
	}

	/// <summary>
	/// Highlights a row in green only when both the name and the server id match the local role,
	/// because players on different servers can share a name. Every other row gets back the color
	/// recorded on first sight.
	/// </summary>
	void bMySelf(string name, UILabel nameLabel, UILabel scoreLabel, int nServerID)
	{
		if(!mLabelColors.ContainsKey(nameLabel)) mLabelColors[nameLabel] = nameLabel.color;
		if(!mLabelColors.ContainsKey(scoreLabel)) mLabelColors[scoreLabel] = scoreLabel.color;
		if(ObjectManager.mRole != null && ObjectManager.mRole.Name.Equals(name)
		    && ObjectManager.mRole.serverID == nServerID)
		{
			scoreLabel.color = nameLabel.color = ColorDefine.Green;
		}
		else
		{
			nameLabel.color = mLabelColors[nameLabel];
			scoreLabel.color = mLabelColors[scoreLabel];
		}
	}

	void ShowEffect()
	{
		UtilTools.InstantiateUIEffectLayer(mobjEffectParent.transform,"UI_vsduizhan_1",new Vector3(400,364,0), Vector3.zero,null,LayerMask.NameToLayer("Dialogue"), 1);
	}

	void OnTimeDownCount(int count, params object[] args)
	{
		if(count > 0)
		{
			// While time remains, the leave label shows the seconds left. At zero the panel calls
			// Hiding.
			mLeaveBtn.text = TextManager.GetString("UIBattlefield020",count);
		}
		else
		{
			Hiding();
		}
	}

	private void SetResult(int nWin)
	{
		// Stays 0 when there is no role, so a result of 0 then counts as a win.
		int myCamp = 0;
		if (ObjectManager.mRole != null)
		{
			ObjectManager.mRole.mDataObject.QueryPropInt("Camp", ref myCamp);
		}

		// The result value is compared with the role's "Camp" property. An equal value shows the
		// win banner and any other value shows the fail banner.
		if(nWin == myCamp)
		{
			SetGameWin(mwin);
		}
		else
		{
			SetGameFailed(mTexture);
		}
	}

	
	private void SetGameWin(GameObject obj)
	{
		mwin.SetActive(true);
		mfail.SetActive(false);
		Vector3 hpos = Vector3.zero;
		hpos.y = 70;
		// Plays the win effect under the win object on the Dialogue layer, raised 70 units.
		UtilTools.InstantiateUIEffectLayer(obj.transform,"UI_shengli_whx",Vector3.one * 300, hpos ,null, LayerMask.NameToLayer("Dialogue"), 1);
	}

	private void SetGameFailed(UITexture mTexture)
	{
		mwin.SetActive(false);
		mfail.SetActive(true);
		// Takes the fail texture from the SecretTextures path and applies it to the texture passed
		// in.
		UtilTools.SetMainTexture(mTexture,ResourceDefine.SecretTextures+"shibai");
	}
	
	public override void OnHide()
	{
		base.OnHide();
		// Turns the scene CG off only when it is currently on, undoing the ShowSceneCG(true) call
		// in OnShow.
		if(GUIManager.mbShowCG)
		{
			GUIManager.ShowSceneCG(false);
		}
		TimerManager.DestroyTimer(CROSSSERVERFIGHTOVER_LEAVETIMEDOWN_TIMER);
		TimerManager.DestroyTimer(CROSSSERVERFIGHTOVER_TIMER);
	}
	
	public override void OnClick(GameObject sender, object param)
	{

		// Leaving is checked first and returns early, so it works even without a role or a
		// selected row.
		if(sender == mLeaveBtn.gameObject)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ROOM_PLAY,3);
			return;
		}

		if(ObjectManager.mRole == null)
		{
			return;
		}


		if(mCurrentItem == null)
		{
			return;
		}
		
		// Report buttons need the current row's eighth script to be a UISprite; otherwise the
		// click does nothing.
		UISprite mp = mCurrentItem.mScripts[7] as UISprite;

		if(mp == null)
		{
			return;
		}
	

		if( sender == mWGBrn.gameObject)
		{
			// Each report sends sub-command mReport, the report type as an int and the reported
			// name as a wide string. It then hides the row's sprite and closes the panel.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_BATTLE_WAR,mReport,(int)ReportType.WAIGUA,WideString.ToWideString(mReportName));
			mp.gameObject.SetActive(false);	
			mReportPanel.SetActive(false);
			
		}
		else if(sender == mGJBtn.gameObject)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_BATTLE_WAR,mReport,(int)ReportType.GUAJI,WideString.ToWideString(mReportName));
			mp.gameObject.SetActive(false);	
			mReportPanel.SetActive(false);
			
		}
		else if(sender == mSRTBtn.gameObject)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_BATTLE_WAR,mReport,(int)ReportType.SONGRENTOU,WideString.ToWideString(mReportName));
			mp.gameObject.SetActive(false);	
			mReportPanel.SetActive(false);
			
		}
		else if( sender == mReportCloseBtn.gameObject)
		{
			mReportPanel.SetActive(false);	
		}
	}
	
	private class Item
	{
		public string itemId;
		public int value;
	}
	
	enum ReportType
	{
		GUAJI = 0,
		WAIGUA=1,
		SONGRENTOU=2
	}
	
	public class MemberData
	{
		public int job;
		public int sex;
		public string name;
		public int dead;
		public int fight;
		public int killed;
		public int team;
		public int title;
	}
	
	private enum PVPTitle
	{
		PVP_THREE_CONTINUE_KILL = 3,		//三杀
		PVP_FIVE_CONTINUE_KILL = 5,		//五杀
		PVP_END_CONTINUE_KILL = 6,		//终结
		PVP_MVP_KILL = 7,					//MVP
	}
}

/// <summary>
/// Shows a tweened experience value as both a slider fill and a text label. maxValue must be set
/// before any value is assigned, because it divides the fill.
/// </summary>
public class ValueAdapter : TweenValueAdapter
{
	private UISlider slider;
	private UILabel mexp;
	private float mvalue;
	public float maxValue = 0;
	
	public ValueAdapter(UISlider mslider,UILabel mexp)
	{
		slider = mslider;
		this.mexp = mexp;
	}
	
	/// <summary>
	/// A set-only twin of value that updates the same field, slider and label.
	/// </summary>
	public float defaultValue
	{
		
		set 
		{
			mvalue = value;
			slider.value = value/maxValue;
			mexp.text = TextManager.GetString("UIBattlefield013",(int)(value),(int)(maxValue));
		}
	}
	
	public float value
	{
		get
		{
			return mvalue;
		}
		// The slider gets value divided by maxValue, so 30 of 120 gives 0.25. The label shows both
		// numbers truncated to ints, so 29.9 shows as 29. With maxValue still 0, the float
		// division gives infinity or NaN.
		set
		{
			mvalue = value;
			slider.value = value/maxValue;
			mexp.text = TextManager.GetString("UIBattlefield013",(int)(value),(int)(maxValue));
		}
	}
}

/// <summary>
/// The label-only form of ValueAdapter: it formats the current and maximum values with the same
/// text key and has no slider.
/// </summary>
public class LabelAdapter : TweenValueAdapter
{
	private UILabel mexp;
	private float mvalue;
	public float maxValue = 0;
	
	public LabelAdapter(UILabel mexp)
	{
		this.mexp = mexp;
	}
	
	public float defaultValue
	{
		
		set 
		{
			mvalue = value;
			mexp.text =TextManager.GetString("UIBattlefield013",(int)(value),(int)(maxValue));
		}
	}
	
	public float value
	{
		get
		{
			return mvalue;
		}
		set
		{
			mvalue = value;
			mexp.text = TextManager.GetString("UIBattlefield013",(int)(value),(int)(maxValue));
		}
	}
}
