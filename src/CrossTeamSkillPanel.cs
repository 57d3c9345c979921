/*
 * Pop-up that lists cross-team special skills in groups and lets the player pick one. OnShow sends
 * request 9 and subscribes QuerySkillCount. The reply fills a skill-id-to-use-count map, InitView
 * copies those counts into the group data and loads the grid, and OnGridChange draws each row. A
 * click sends the chosen skill with command 4 and closes, which tells CrossTeamBossMainPanel to
 * return to its previous tab. A long press runs a repeating 0.1 s timer that shows a description
 * box after 0.2 s and blocks clicks until release.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossTeamSkillPanel : IView
{
	//容器	
	private UIGrid mgrid;
	//技能物体
	private GameObject mSkillDesObj;
	//技能背景图片
	private UISprite mSkillDessprite;
	//技能描述
	private UILabel mSkilllable;
	//技能名称
	private UILabel mSkillNameLab;
    //关闭按钮
	private GameObject mCloseBtn;

	//技能列表
	private List<object> mList = new List<object>();
	//已使用的技能
	private Dictionary<string,int> mSkillDic = new Dictionary<string, int>();
	//跨服技能选择,当前选中的组
	private int mCurrentGroupSelect  = -1;
	//当前选中的组中的位置
	private int mCurrentIndexSelect = -1;
	//当前界面的高度
	private float mHight ;
	//长按开始时间
	private float mStarttime =0;
	//是否是长按
	private bool mupbyPress=false;
	//记录长按位置
	private Vector3 mLastPosition =Vector3.zero;
	
	public CrossTeamSkillPanel() : base("CrossTeamSkillPanel") {
		// Opens as a pop-up window over a black backdrop.
		isPop = true;
		isShowBlackBg=true;
		uiFlag= UIFlag.PopWindow;
	}
	
	public override void OnStart()
	{
		mSkillDesObj=GetChild("Offset/SkillDes");
		mCloseBtn=GetChild("Offset/UIFrame/CloseButton");
		mSkillDessprite = GetChild<UISprite>("Offset/SkillDes/Sprite");
		mSkilllable = GetChild<UILabel>("Offset/SkillDes/Label");
		mSkillNameLab =GetChild<UILabel>("Offset/SkillDes/Name");
		mgrid= GetChild<UIGrid>("Offset/Scrollview/UIGrid");
		// Row drawing, click and press handlers are bound before StartCustom starts the grid.
		mgrid .BindCustomCallBack(OnGridChange);
		mgrid.fnonClickSubItem = OnClickSubItem;
		mgrid. fnonPressSubItem = OnPressSubItem;
		mgrid.StartCustom();
		//获取Grid中其中一个的高度
		mHight=mgrid.cellHeight;
		//技能描述界面隐藏
		mSkillDesObj.SetActive(false);
	}

	/// <summary>
	/// Repeating timer callback; args are press state, group index, skill index and item position,
	/// in the order OnPressSubItem passes them.
	/// </summary>
	private void UpDateTimer(params object[] args)
	{
		var isdown =(bool)args[0];
		var index1 = (int) args[1];
		var index2 = (int)args[2];
		var position = (Vector3) args[3];
		OnPressShowSkillInfo(isdown,index1,index2,position);
	}

	//grid更新回调函数
	private void OnGridChange(UIGridItem item)
	{
		// Row layout: mScripts[0] is the type icon, [1] the selection count label, and [2] onward
		// one slot per skill. All slots are hidden first, then slot i+2 is shown for skill i, so
		// unused slots stay hidden when a group has fewer skills.
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		var mData =(CrossteamspecialskillDataVo) item.oData;
		if (mData == null)
		{
			return;
		}
		//设置技能类别图片
		var tagimg = (UISprite)item.mScripts[0];
		if (tagimg != null)
		{
			tagimg.spriteName = mData.SkillTypeIcon;
		}
		//设置次数
		var labName = (UILabel)item.mScripts[1];
		if (labName != null)
		{
			labName.text = TextManager.GetString("UI_CrossTeamSelectNum",mData.SelectCount);	
		}
		//初始化所有技能ui
		int nstart = 2;
		for (int i = nstart; i < item.mScripts.Length; ++i)
		{
			var tempSprite = (UISprite)item.mScripts[i];
			tempSprite.gameObject.SetActive(false);		
		}
		//显示技能信息
		for(int i = 0; i < mData.Skills.Count; ++i)
		{
			var skillsObj = (UISprite) item.mScripts[i+nstart];
			var skillDateVo = mData.Skills[i];
			if (skillDateVo !=null)
			{
				skillsObj.gameObject.SetActive(true);
				//技能icon
				var icon = skillsObj.transform.FindChild("Sprite").GetComponent<UITexture>();
				// The icon path is a format string filled with the language version.
				var spath = string.Format(skillDateVo.Path, Language.LanguageVersion.ToString());
				UtilTools.SetMainTexture(icon, spath);
				//技能名称
				var labsname = skillsObj.transform.FindChild("Label").GetComponent<UILabel>();
				// Label reads name then use count in brackets, e.g. "Name(3)".
				labsname.text = UtilTools.StringBuilder(TextManager.GetNameString(skillDateVo.Name), "(", skillDateVo.Count,")");
			 }
		}
	}
	//点击
	private void OnClickSubItem(UIGridItem oItem,GameObject OSubItem)
	{
		if (oItem == null)
		{
			return;
		}
		var mData=(CrossteamspecialskillDataVo) oItem.oData;
		if (mData == null)
		{
			return;
		}
		// The grid row index is the group, and the sub-item's mIndex is the skill within that
		// group.
		var index1 =oItem.GetIndex();
		var subItem = OSubItem.GetComponent<UIGridSubItem>();
		var index2 = subItem.mIndex;
		
		SelectItem(index1,index2);
	}
	//选择
	private void SelectItem(int groupindex , int index)
	{
        //参数不合法
        if (groupindex < 0 || groupindex > mList.Count - 1)
        {
            return;
        }
        //处于长按状态下，禁止单击
        if (mupbyPress)
        {
            return;
        }
        //点击的是已经选择的图片，不需要在选择
        if (groupindex == mCurrentGroupSelect && index == mCurrentIndexSelect)
        {
            return;
        }
        // A skill can be chosen only in the guild team scene mode.
        SceneMode mode = NationData.GetSceneMode();
        if(mode != SceneMode.GuildTeam)
        {
            return;
        }
        var mgroupdate =(CrossteamspecialskillDataVo)mList[groupindex];
        if (mgroupdate!=null)
        {
        	if (index > -1 && index < mgroupdate.Skills.Count)
        	{
        		//只有副军团长及军团长才能释放的技能
				if(mgroupdate.Skills[index].Access == 1 && ObjectManager.mRole.miGuildPosition != 0 && ObjectManager.mRole.miGuildPosition != 1)
				{
					// Shows a tip and returns, leaving the panel open and the selection unchanged.
					SystemText.ShowMsgTips(TextManager.GetUIString("UINoneAccess"), PromptType.Style.OK);
					return;
				}
				// Command 4 with the skill id sends the selection.
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BATTLE, new object[]{ 4, mgroupdate.Skills[index].Skillid });
        	}	
        	// The selection is recorded even for an out-of-range skill index, and the panel closes
        	// in either case.
        	mCurrentGroupSelect = groupindex;
        	mCurrentIndexSelect = index;
        }
        mgrid.UpdateCustomData(mgroupdate);
        //设置完技能之后关闭界面
        Close();
	}
	// 长按
	private void OnPressSubItem(UIGridItem oItem, GameObject OSubItem, bool isdown)
	{
		// Each press or release replaces the one named timer, so every tick sees the isdown value
		// captured here until the next event. After a release, the timer keeps running and hides
		// the box on each tick.
		if (oItem == null)
		{
			return;
		}
		var mData=(CrossteamspecialskillDataVo) oItem.oData;
		if (mData == null)
		{
			return;
		}
		var index1 =oItem.GetIndex();
		var subItem = OSubItem.GetComponent<UIGridSubItem>();
		var index2 = subItem.mIndex;
		if (TimerManager.IsHaveTimer("UpDateTimerkey"))
		{
			TimerManager.DestroyTimer("UpDateTimerkey");
		}
		
		// The 0.2 s long-press threshold is measured from here.
		mStarttime = Time.time;
		TimerManager.AddTimerRepeat("UpDateTimerkey", 0.1f, UpDateTimer, isdown,index1,index2,OSubItem.transform.localPosition);
		
	}

	//长按显示技能描述信息
	private void OnPressShowSkillInfo(bool isdown, int groupindex  ,int skillindex,Vector3 itemPosition )
	{
        //参数不合法
        if (groupindex < 0 || groupindex > mList.Count - 1)
        {
            return;
        }
        //长按
        if (isdown)
		{
			//长按时间大于0.2s，显示技能描述
            if (Time.time - mStarttime > 0.2f)
            {
                // The box sits at the item's x and y, shifted down one cell height per group row;
                // item y 0 in group 2 with a cell height of 100 gives -200.
                var position = new Vector3(itemPosition.x, itemPosition.y - (groupindex * mHight), itemPosition.z);
                //如果在这个位置上有显示的话就不用重新显示了
                if (position != mLastPosition)
                {
                    mSkillDesObj.transform.localPosition = position;
                    // While this is set, SelectItem ignores clicks.
                    mupbyPress = true;
                    mSkillDesObj.SetActive(true);
                    //设置技能信息
                    SetSkillInfo(groupindex, skillindex);
                    mLastPosition = position;
                }
                // Resetting the start time means the check passes again only after another 0.2 s.
                mStarttime = Time.time;
            }
		}
		else
		{
			// Release clears the click block and forgets the last position, so the next long press
			// lays out the box again.
			mupbyPress = false;
			
			mSkillDesObj.SetActive(false);
            mLastPosition = Vector3.zero;
		}
	}
	//具体技能信息
	private void SetSkillInfo(int groupindex , int skillindex)
	{
        // The name is coloured by the group's quality, the description is force-wrapped and
        // measured, and the backing sprite is sized to the text plus 20 wide and 60 high.
        var mgroupdate = (CrossteamspecialskillDataVo)mList[groupindex];
        if (mgroupdate != null)
        {
            if (skillindex > -1 && skillindex < mgroupdate.Skills.Count)
            {
                var mskilldata = mgroupdate.Skills[skillindex];
                if (mskilldata != null)
                {
                    mSkillNameLab.text = LabelTool.Quality(TextManager.GetNameString(mskilldata.Name), 
				                                               mgroupdate.Group);
                    mSkilllable.text = UILabel.ForceBR(TextManager.GetString(mskilldata.Desc));
                    //获取实际宽度、高度
                    NGUIText.CalculatePrintedSize(mSkilllable.text);
                    var size = mSkilllable.drawingDimensions;
                    //设置面板背景，size的z轴表示实际宽度、y轴表示实际的高度
                    var sw = (int)Mathf.Abs(size.z) + 20;
                    var sh = (int)Mathf.Abs(size.y) + 60;
                    mSkillDessprite.SetDimensions(sw,sh);
                }
            }
        }
	}

	
	//初始化界面
	public override void OnShow()
	{
		base.OnShow();        
		// Command 9 asks for the use counts; QuerySkillCount, subscribed next, handles that data.
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BATTLE, new object[]{9});
		CrossTeamBossData.QuerySelectSkillCount.AppendCalls(QuerySkillCount);

    }
	
	//初始化界面
	private void InitView()
	{
		// Resets each group's SelectCount and adds up the counts of its skills found in mSkillDic;
		// skills missing from the map keep their previous Count. Groups are appended to mList, and
		// the grid is reloaded with the whole list.
		var list =CrossTeamBossData.GetAllSpcialSkillData();
	    for (int i = 0; i < list.Count; ++i)
	    {
	        var mvo = list[i];
	        if (mvo != null)
	        {
	            mvo.SelectCount = 0;
	            for (int j = 0; j < mvo.Skills.Count; ++j)
	            {
	                var skillvo = mvo.Skills[j];
	                if (skillvo != null && mSkillDic.ContainsKey(skillvo.Skillid))
	                {
	                    skillvo.Count = mSkillDic[skillvo.Skillid];
	                    mvo.SelectCount += skillvo.Count;
	                }
	            }
	            mList.Add(mvo);
	        }
	    }
	    mgrid.ClearCustomData();
	    mgrid.AddCustomDataList(mList);
    }
	
	//界面关闭
	public override void OnHide()
	{
		base.OnHide();
		CrossTeamBossData.QuerySelectSkillCount.RemoveCalls(QuerySkillCount);
    }
	
	//点击事件
	public override void OnClick (GameObject sender, object param)
	{
        if(sender.Equals(mCloseBtn))
        {
            Close();
            return;
        }
	}
	
	private void Close()
	{
		//清空当前选择状态
		mCurrentGroupSelect = -1;
		// Lets the main panel pick its tab again, then destroys this view; nothing happens if the
		// view is already gone.
		mCurrentIndexSelect = -1;
		if (GUIManager.HasView<CrossTeamSkillPanel>())
		{
       		if(GUIManager.HasView<CrossTeamBossMainPanel>()) {
        		var mainpanel = GUIManager.GetView<CrossTeamBossMainPanel>(GETViewName.CrossTeamBossMainPanel);
       			mainpanel.HideSkillPanel();
            }		
			GUIManager.DestroyView<CrossTeamSkillPanel>();	
		}
	}
	
	//查询已选择的技能数量
	private void QuerySkillCount(params object[] list)
	{
	    // Payload from index 3 is a count, then that many id and use-count pairs; a count of 2
	    // reads ids at 4 and 6 and counts at 5 and 7. The map is rebuilt on each reply, a repeated
	    // id keeps its last count, and InitView runs afterwards.
	    if (list == null)
	    {
	        return;
	    }
	    var vars = list[0] as SysUtils.VarList;
	    if (vars == null)
	    {
	        return;
	    }
        int index = 3;
        var count = vars.GetInt(index++);
        mSkillDic.Clear();
        
        for (int i = 0; i < count; ++i)
        {
            string skillid = vars.GetString(index++);
            int usecount = vars.GetInt(index++);
            if (mSkillDic.ContainsKey(skillid))
            {
                mSkillDic[skillid] = usecount;
            }
            else
            {
                mSkillDic.Add(skillid, usecount);
            }
        }
        InitView();
    }
	
	public override void OnDestroy()
	{
	    // Removes the subscription and the press timer, so no tick or reply reaches the destroyed
	    // view.
	    base.OnDestroy();
		CrossTeamBossData.QuerySelectSkillCount.RemoveCalls(QuerySkillCount);
	    mgrid = null;
	    if (mList != null)
	    {
	        mList.Clear();
	    }
        mSkillDesObj = null;
        mSkillDessprite = null;
        mSkilllable = null;
        mSkillNameLab = null;
        mCloseBtn = null;
        if (mSkillDic != null)
        {
            mSkillDic.Clear();
        }
        if (TimerManager.IsHaveTimer("UpDateTimerkey"))
        {
            TimerManager.DestroyTimer("UpDateTimerkey");
        }
	}
}
