/*
 * Shows a paged list of top-ranked guild players, three per page, each with a 3D character model.
 * Refresh registers ShowGuildInfoToPrel as the reply handler and asks the server for page 0; the
 * arrow buttons ask for the previous or next page the same way. Each reply is parsed into MostGang
 * entries, which fill the grid. The grid's per-item callback fills in the labels and records which
 * slot each player goes in. A staggered timer chain then assembles the models under those slots.
 * JustHide and OnDispose unregister the handler and destroy every model that was created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ZenvaLor.Interface;
using Color = UnityEngine.Color;
using SysUtils;

/// <summary>
/// Init must run before Refresh or any reply, since OnStart creates the three collections that the
/// other methods use without null checks.
/// </summary>
public class GuildPointsInfo : IGuildCrossPanelTab
{
	GameObject m_prefab;
	
	UISprite rightSprite = null;
	UISprite leftSprite = null;
	
	UIGrid mGrid = null;
	
	private const int SHOWMAXNUM = 3;
	/// <summary>
	/// Maps each row's model anchor (the sprite in script slot 5) to the player whose model goes
	/// there; rebuilt whenever the grid is refilled.
	/// </summary>
	Dictionary<Transform,MostGang> bottomPairRoles;
	/// <summary>
	/// Every assembled model root, kept so that DestroyModels can tear them down when the tab is
	/// hidden or disposed.
	/// </summary>
	List<GameObject> destoryobjects;
	/// <summary>
	/// Zero-based page index; -1 while the tab is hidden or disposed.
	/// </summary>
	int iCurrentPage = -1;
	List<MostGang> mostGangList;

	public GuildPointsInfo(GameObject go)
	{
		// A null object leaves m_prefab null, so any later call that touches it will throw.
		if(go == null)
			return;
		m_prefab = go;
	}

	public void Init()
	{
		OnStart();
	}
	
	private void OnStart()
	{
		rightSprite = IView.GetChild<UISprite>("Controll/Panel/right",m_prefab);
		leftSprite = IView.GetChild<UISprite>("Controll/Panel/left",m_prefab);
		leftSprite.gameObject.SetActive(false);
		rightSprite.gameObject.SetActive(false);
		mGrid = IView.GetChild<UIGrid>("Controll/ScrollView/UIGrid",m_prefab);
		
		mGrid.enabled = true;
		mGrid.BindCustomCallBack(OnGridChange);
		mGrid.StartCustom();
		bottomPairRoles = new Dictionary<Transform, MostGang>();
		destoryobjects = new List<GameObject>();
		mostGangList = new List<MostGang>();
	}
	
	/// <summary>
	/// Total number of ranked players as reported by the server, not the number on this page; it
	/// drives arrow visibility.
	/// </summary>
	int iMostGangCount;
	
    #region Button
	public void OnClick(GameObject sender, object param)
	{
		if(sender.Equals(leftSprite.gameObject))
		{
			// Page 0 has no previous page, so the left arrow does nothing there.
			if(iCurrentPage < 1)
				return;
			iCurrentPage--;
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 14, iCurrentPage);
		}		
		else if(sender.Equals(rightSprite.gameObject))
		{
			// Not range-checked here; OnDragFinished hides the right arrow when no further page
			// exists.
			iCurrentPage ++;
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 14, iCurrentPage);
		}
	}
	
	#endregion
    public void Refresh()
    {
		m_prefab.SetActive(true);
		// The handler is appended before the request is sent so the reply cannot arrive unhandled;
		// JustHide and OnDispose remove it again.
		GuildCrossManager.crossLeagueQuerryMostGangCallBack.AppendCalls(ShowGuildInfoToPrel);
		mostGangList.Clear();
		iCurrentPage = 0;
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 14, iCurrentPage);
    }
	
	public GuildCrossPanel.GuildCrossTabKey GetTabType
	{
		get
		{
			return GuildCrossPanel.GuildCrossTabKey.Integration;
		}
	}
    void OnDragFinished()
    {
		// With SHOWMAXNUM at 3, a total of 7 on page 1 gives 7 > 6, so both arrows show; on page
		// 2, 7 > 9 fails, so only the left arrow shows.
		if(iCurrentPage == 0)
		{
			if(iMostGangCount > 3)
			{
				rightSprite.gameObject.SetActive(true);
				leftSprite.gameObject.SetActive(false);
			}
			else
			{
				rightSprite.gameObject.SetActive(false);
				leftSprite.gameObject.SetActive(false);
			}
		}
		else
		{
			if(iMostGangCount > (iCurrentPage + 1) * SHOWMAXNUM)
			{
				rightSprite.gameObject.SetActive(true);
				leftSprite.gameObject.SetActive(true);
			}
			else
			{
				rightSprite.gameObject.SetActive(false);
				leftSprite.gameObject.SetActive(true);
			}
		}
    }
	void ShowGuildInfoToPrel(params object[] list)
	{
		if(list == null) return;
		VarList ivarlist = list[0] as VarList;
		
		if(ivarlist == null) return;
		
		mostGangList.Clear();

		// The reply's first three values are not read here. The total count comes next, then the
		// count in this reply, then eight values per player in the order below.
		int index = 3;
		iMostGangCount = ivarlist.GetInt(index++);
		int iMostGangCountByServer = ivarlist.GetInt(index++);
		for(int i = 0; i < iMostGangCountByServer;i++)
		{
			MostGang mg = new MostGang();
			mg.iSession = ivarlist.GetInt(index++);
			mg.strGuildName = ivarlist.GetWideStr(index++);
			mg.iServerId = ivarlist.GetInt(index++);
			mg.strName = ivarlist.GetWideStr(index++);
			mg.strplayerCloth = ivarlist.GetWideStr(index++);
			mg.strPlayerWeapon = ivarlist.GetWideStr(index++);
			mg.strPlayerWing = ivarlist.GetWideStr(index++);
			mg.strModelId = ivarlist.GetWideStr(index++);
			mostGangList.Add (mg);
		}
		// An empty page gets one placeholder entry (bFlag true), so the grid shows a "no one
		// ranked" slot instead of nothing.
		if(mostGangList.Count < 1)
		{
			for(int i = mostGangList.Count; i < 1;i++)
			{
				mostGangList.Add (new MostGang (true));
			}
		}
		// Arrow visibility is set before the grid is rebuilt, using the total just read.
		OnDragFinished();
		InitTeamGrid (mGrid, mostGangList);
    }
	void InitTeamGrid (UIGrid myGurid_, List<MostGang> list)
	{
		if (myGurid_ == null)
			return;

		myGurid_.ClearCustomGrid();

		if(list == null)return;
		myGurid_.ClearCustomGrid();
		// Anchors from the previous page are dropped, so only rows created by this fill get
		// models.
		bottomPairRoles.Clear();
		int addnum = list.Count;
		for (int index = 0; index < addnum; index++)
			myGurid_.AddCustomData(list[index]);
		myGurid_.UpdateCustomView();
	}
	void OnGridChange(UIGridItem item)
	{
		if(item == null || item.mScripts == null || item.mScripts.Length == 0)
			return;
		// Script slots are read by position: 0 guild name, 1 player name, 2 server name, 3 points
		// text, 4 background texture, 5 model anchor sprite, 6 empty-slot label.
		MostGang Mg = (MostGang)item.oData;
		if(Mg == null)
			return;
		GameObject go = item.gameObject;

		if(go != null)
			go.SetActive(true);

		UILabel preLabel_ = item.mScripts [0] as UILabel;
		UILabel tmUidLabel_ = item.mScripts [1] as UILabel; 
		UILabel integration_ = item.mScripts [2] as UILabel;
		UILabel p1Label_ = item.mScripts [3] as UILabel;
		UITexture tmUidTex_ = item.mScripts [4] as UITexture;
		UISprite tmLabel_  = item.mScripts[5] as UISprite;
		UILabel tmLabelNon_ = item.mScripts [6] as UILabel;
		if(Mg.bFlag == true)
		{
			tmLabelNon_.gameObject.SetActive(true);
			UtilTools.SetMainTexture(tmUidTex_, UtilTools.StringBuilder(ResourceDefine.AchieticsPath,"jingjichangbeijing"));//没人排名
			p1Label_.gameObject.SetActive(false);
			tmLabel_.gameObject.SetActive(false);
			tmUidLabel_.gameObject.SetActive(false);
			integration_.gameObject.SetActive(false);
			preLabel_.gameObject.SetActive(false);
		}
		else
		{
			tmLabel_.gameObject.SetActive(true);
			p1Label_.gameObject.SetActive(true);
			tmLabelNon_.gameObject.SetActive(false);
			tmUidLabel_.gameObject.SetActive(true);
			integration_.gameObject.SetActive(true);
			preLabel_.gameObject.SetActive(true);
			// 玩家名字
			tmUidLabel_.text = TextManager.GetString("UILeagueWar88",Mg.strName);
			// 公会名字
			preLabel_.text = Mg.strGuildName;
			// 积分
			p1Label_.text = TextManager.GetString("UILeagueWar02",Mg.iSession);
			// 服务器Id
			integration_.text = ServerStateManager.GetServerNameByID(Mg.iServerId.ToString());
			UtilTools.SetMainTexture(tmUidTex_, UtilTools.StringBuilder(ResourceDefine.AchieticsPath,"jingjichangbeijing"));
			if(tmLabel_ != null)
			{
					// Keyed by the anchor transform, so refreshing the same row replaces its entry
					// instead of adding another.
					bottomPairRoles[tmLabel_.transform] = Mg;
			}
			// Runs once per filled row; the delayed call walks the whole bottomPairRoles map at
			// that point.
			TimerManager.AddTimer("DelayCreateModels",0,DelayCreateModels);
		}
		
	}
	
	void DelayCreateModels()
	{
		if(bottomPairRoles != null)
		{
			float delay = 0f;
			foreach(var pairRole in bottomPairRoles)
			{
                // Loads are staggered 0.05 s apart: three players start at 0, 0.05 and 0.1 s. The
                // delay is part of the timer name, so each timer name is distinct.
                TimerManager.AddTimer("DelayCreateModels_" + delay,delay,SpearateLoadModels,pairRole.Value,pairRole.Key);
				delay += 0.05f;
			}
		}
	}
	
	void SpearateLoadModels(params object[] args)
	{
		if(args == null || args.Length != 2)
			return;
		MostGang role = args[0] as MostGang;
		Transform parent = args[1] as Transform;
		
		// Any model already under the anchor is torn down first, so a refreshed row does not stack
		// a second model.
		int childCount = parent.childCount;
		for(int i = 0; i < childCount; i++)
		{
			GameObject child = parent.GetChild(i).gameObject;
			AssemblerControl.DestoryAssembleModel(child);
		}
		
		CreateModel(role,parent);
	}
	void CreateModel(MostGang role,Transform parent)
	{
		if(role == null)
			return;
        string weaponId = AssemblerControl.GetWeaponModel(role.strModelId,role.strPlayerWeapon);

		AssemblerControl.AssembleRoleModel(new AssemblerControl.AssembleRole(){  weaponId = weaponId, clothId =  role.strplayerCloth,  strModel =   role.strModelId,wingId = role.strPlayerWing,
																				callFunc = OnAssemblerComplete , parent = parent,uid = role.strPlayerUid});
		
	}
	void OnAssemblerComplete(AssemblerControl.AssembleRole assemb)
	{
		if(assemb == null)
			return;
		
		if(!assemb.isFinished)
			return;
		string uid = assemb.uid;
		Transform parent =  assemb.parent;   

		// The prefab's own scale is kept to derive the particle scale factor later. A near-zero x
		// scale falls back to 1 so the division cannot blow up.
		Vector3 scale = assemb.fbxObj.transform.localScale;
		
		float srcLossyScaleX = scale.x;
		if(srcLossyScaleX < 0.01f)
		{
			srcLossyScaleX = 1f;
		}
		assemb.fbxObj.transform.parent = parent;
		assemb.fbxObj.name = UtilTools.StringBuilder("FBX-",uid);
		// The model is scaled up 100 times, placed 180 units toward the camera on z and turned
		// 180° about y to face the view.
		assemb.fbxObj.transform.localScale = scale*100f;
		
		if(destoryobjects != null)
		{
			// Registered here so DestroyModels removes it later.
			destoryobjects.Add(assemb.fbxObj);
		}
        Vector3 baseLocalPos =Vector3.zero;
		
		baseLocalPos.z = -180f;
		Vector3 eule =Vector3.zero;
		eule.y = 180f;
		assemb.fbxObj.transform.localRotation = Quaternion.Euler(eule);
		assemb.fbxObj.transform.localPosition = baseLocalPos;
		
		UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));
		UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj,1);

		// The ratio of the model's final world x scale to its prefab scale, applied to particle
		// systems so that effects match the enlarged model.
		float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00)/srcLossyScaleX;
		NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);
		
		ModelLoadEffect[] effects = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
		if(effects != null && effects.Length > 0)
		{
			for(int i = 0 ; i < effects.Length; i++)
			{
				// Effects that finish loading after this point get the same particle scaling and
				// render queue when their load completes.
				effects[i].LoadModelComplete = (effect)=>{
					if(effect)
					{
						NGUITools.AdjustParticlesToUI(effect, scaleFactor);
						UtilTools.SetModelEffectRenderQueneByUI(effect,1);
					}
				};
			}
		}
		
		
		assemb.fbxObj.SetActive(true);
		AnimationProxy proxy = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();

		assemb.fbxObj.AddComponent<ModelIdleLoop>();
		
		UtilTools.ChangeShader(assemb.fbxObj);
		
		Instance.Get<LightShaderConst>().SetLightConst(2); // the player-model light, as DesignationCtrl's
		
		Instance.Get<ActionControl>().DoAction(proxy,  ActionName.AC_STAND3, string.Empty,null);
	}

	public void JustHide()
	{
		iCurrentPage = -1;
		// Must come before destoryobjects is cleared, because DestroyModels walks that list.
		DestroyModels();
		GuildCrossManager.crossLeagueQuerryMostGangCallBack.RemoveCalls(ShowGuildInfoToPrel);
		if(mostGangList != null)
		{
			mostGangList.Clear();
		}
		if(bottomPairRoles != null)
		{
			bottomPairRoles.Clear();
			
		}
		if(destoryobjects != null)
		{
			destoryobjects.Clear();
		}
		m_prefab.SetActive(false);
	}
	void DestroyModels()
	{
		for(int i = 0 ; i < destoryobjects.Count;i++)
		{
			AssemblerControl.DestoryAssembleModel(destoryobjects[i]);
		}
	}
    public void OnDispose()
    {
		DestroyModels();
		GuildCrossManager.crossLeagueQuerryMostGangCallBack.RemoveCalls(ShowGuildInfoToPrel);
		m_prefab = null;
		rightSprite = null;
		leftSprite = null;
		mGrid = null;
		iCurrentPage = -1;
		if(bottomPairRoles != null)
		{
			bottomPairRoles.Clear();
			
		}
		if(destoryobjects != null)
		{
			destoryobjects.Clear();
		}
		if(mostGangList != null)
		{
			mostGangList.Clear();
		}
	}
}

/// <summary>
/// One ranked player as parsed from a server reply; bFlag marks the placeholder row used when a
/// page has no entries.
/// </summary>
public class MostGang
{
	public bool bFlag = false;
	public string strName;			
	public string strGuildName;
	public int iServerId;																									
	/// <summary>
	/// Shown through the "UILeagueWar02" text.
	/// </summary>
	public int iSession;			

	public string strModelId;
	public string strPlayerUid;
	public string strplayerCloth;
    public string strPlayerWeapon;
    public string strPlayerWing;

	public MostGang(bool bflag)
	{
		bFlag = bflag;
	}
	public MostGang()
	{
		
	}
}
