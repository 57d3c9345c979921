/*
 * Builds one nation's clickable map on top of MapZoomer. The constructor sizes the map, hides
 * three template objects and calls GenerateRegionBlocks. For each map scene of the nation, that
 * method clones a region sprite with a polygon collider, a name label, and optional guild, server
 * and flag markers, then records the region in m_regionObjects. Map presses go to OnPressHandle,
 * which hit-tests the colliders and tracks the pressed region in pressedRegionInfo. A release on
 * the same region calls OnSelectRegionEvent, which opens the region map or shows a prompt whose OK
 * callback teleports or starts cross-scene pathfinding. Dispose destroys every object created
 * here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenvaLor.Interface;

public class NationMapZoomer : MapZoomer
{
	const float pngScale = 0.46f;
	
	private GameObject regionSpritePrefab;
	private GameObject unitSpritePrefab;
	private GameObject unitLabelPrefab;
	/// <summary>
	/// Keyed by the cloned region object that carries the PolygonCollider2D, so OnPressHandle can
	/// look up the collider's gameObject directly. Stays null if GenerateRegionBlocks returns
	/// before creating it.
	/// </summary>
	private Dictionary<GameObject, Info> m_regionObjects;
	/// <summary>
	/// Marker for the player's current scene, created at most once by GenerateRegionBlocks and
	/// parented to the panel rather than to a region.
	/// </summary>
	private GameObject m_RoleSymbolObj;
	
	/// <summary>
	/// True when the shown nation is the player's own; isInSelfNation can only become true when
	/// this is true.
	/// </summary>
	private bool isSelfNation;
	private bool isInSelfNation;
	
	/// <summary>
	/// The extras of the "xuanwo" region are parented to the panel instead of the region sprite, so
	/// destroying regions does not remove them; these fields let Dispose destroy them explicitly.
	/// </summary>
	private UILabel lbShenHaiYiGong;
	private UILabel lbShenHaiYiGongGuild;
	private GameObject flagShenHaiYiGong;
	private UILabel lbShenHaiYiGongServer;
	
	/// <summary>
	/// Guild info keyed by sceneId; stays an empty dictionary when the constructor receives null,
	/// so the ContainsKey checks below never see null.
	/// </summary>
	Dictionary<int, ManorMapInfo> mMapGuildInfoDic = new Dictionary<int, ManorMapInfo>();
	
	/// <summary>
	/// Per-region record linking the clone, its sprite and collider, its scene, and whether
	/// pressing it counts as reachable.
	/// </summary>
	private class Info
	{
		public GameObject go;
		public UISprite sp;
		public PolygonCollider2D collider;
		public int sceneId;
		public string sceneName;
		public bool isAccessable;
		public RegionBound regionBound;
	}
	
	/// <summary>
	/// Order matters: the map size is initialised first, then the templates are found and hidden so
	/// only clones show, and the press handler is attached only after all regions exist.
	/// </summary>
	public NationMapZoomer(int nationId, Material mapTexture, Transform mapParentPanel, Transform mapTrans, Vector4 uipanelPos, MapProperty prop, Dictionary<int, ManorMapInfo> MapGuildInfoDic)
	          : base(mapTexture, mapParentPanel, mapTrans, uipanelPos, prop)
	{
		if (MapGuildInfoDic!= null)
			mMapGuildInfoDic = MapGuildInfoDic;
		
		Vector2 sizeD = Vector2.zero;
        sizeD.x = 1030f;
        sizeD.y = 622f;
		
		InitMapSize(sizeD);
        // Templates are found by child name; if a child is missing, FindChild returns null and
        // reading gameObject throws.
        regionSpritePrefab = mapParentPanel.FindChild("regionSprite").gameObject;
        regionSpritePrefab.SetActive(false);
		unitLabelPrefab = mapParentPanel.FindChild("unitlabel").gameObject;
		unitLabelPrefab.SetActive(false);
		unitSpritePrefab = mapParentPanel.FindChild("unitSprite").gameObject;
		unitSpritePrefab.SetActive(false);
		m_UIPanelOfMap.baseClipRegion = new Vector4(0, 0, 1060, 681);
		
		GenerateRegionBlocks(nationId);
		UIEventListener.Get(m_mapTrans.gameObject).onPress = OnPressHandle;
	}
	
	private void GenerateRegionBlocks(int nationId)
	{
		// Without the region template, the world map panel or region bound data nothing is built,
		// and m_regionObjects stays null.
		if (regionSpritePrefab == null || MapZoomer.s_worldMapPanel == null ||  MapConfigManager.GetRegionBoundDatas() == null)
			return;
		IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		int playerNation = 0;
		player.QueryPropInt("Nation",ref playerNation);
		
		// Example: player Nation 2 viewing nation 2 gives isSelfNation true; isInSelfNation is
		// then true only if the current scene also maps to nation 2.
		isSelfNation = (playerNation == nationId) ? true : false;
		isInSelfNation = false;
		if (isSelfNation)
		{
			int curSceneNationId = MapConfigManager.QueryNationIdBySceneId(GameSceneManager.sceneID);
			if (nationId == curSceneNationId)
				isInSelfNation = true;
		}
		NationSceneIdData nationSceneIdData = MapConfigManager.GetNationSceneIdData(nationId);
		if (nationSceneIdData == null) { LogSystem.LogWarning("NationSceneIdData is null"); return; }
		List<NationSceneIdData.Data> nationSceneIdDic = nationSceneIdData.dataDic;
		if (nationSceneIdDic == null) { LogSystem.LogWarning("NationSceneIdDataDic is null"); return; }
		RegionBound[] regionBoundDatas = MapConfigManager.GetRegionBoundDatas();
		if (regionBoundDatas == null) { LogSystem.LogWarning("RegionBound Data is null"); return; }
		m_regionObjects = new Dictionary<GameObject, Info>();
		m_regionObjects.Clear();
		// Entries that are null or not map scenes are skipped, as are scenes without comparison
		// data or region bounds.
		foreach (NationSceneIdData.Data data in nationSceneIdDic)
		{
			if (data == null || data.bMapScene == false)
				continue;
			SceneIDComparisionData cData = MapConfigManager.GetSceneIDComparisionData(data.sceneId);
			if (cData == null){ LogSystem.LogWarning("can not find SceneIDComparisionData data:", data.sceneId);continue; }
			RegionBound regionData = MapConfigManager.GetRegionBoundDataByRegionID(cData.regionId);
			if (regionData == null)  continue;
			
			Info info = new Info();
			GameObject go = GameObject.Instantiate(regionSpritePrefab) as GameObject;
			go.transform.parent = m_mapParentPanel;
			go.SetActive(true);
			go.name = TextManager.GetString(cData.regionMapName);
			info.sceneName = TextManager.GetString(cData.regionMapName);
			UISprite sp = go.GetComponent<UISprite>();
			// Own nation: a visited scene gets the coloured sprite and is reachable only while the
			// player stands in that nation, and an unvisited scene gets the gray sprite and is
			// unreachable. Foreign nation: every scene gets the coloured sprite, and only the
			// player's current scene is reachable.
			if (isSelfNation)
			{
				if (s_worldMapPanel.VisitedScenes.Contains(data.sceneId))
				{
					sp.spriteName = regionData.spriteName;
					info.isAccessable = isInSelfNation;//当前玩家如果位于本国，那么此国家区域可点击，否则不可点击
				}
				else
				{
					sp.spriteName = regionData.spriteGray;
					info.isAccessable = false;
				}
			}else
			{
				sp.spriteName = regionData.spriteName;
				if (GameSceneManager.sceneID == data.sceneId)
					info.isAccessable = true;
				else
					info.isAccessable = false;
			}
			// MakePixelPerfect is followed by SetDimensions, so the configured dimSize, not the
			// texture size, decides the final sprite size.
			sp.MakePixelPerfect();
			
			Vector2 tempVector2 = Vector2.zero;
			tempVector2.x = sp.width;
			tempVector2.y = sp.height;
			
			Vector2 strecthSize = tempVector2;
			strecthSize.x /= pngScale;
			strecthSize.y /= pngScale;
			
			sp.SetDimensions((int)regionData.dimSize.x, (int)regionData.dimSize.y);
			
			go.transform.localScale = Vector3.one * m_originScale;
			SetObjRelativePosition((Vector3)regionData.position, go.transform);
			
			// The collider path comes from the region's cornerPoints; OnPressHandle's
			// Physics2D.OverlapPoint hits only these polygons.
			PolygonCollider2D collider = go.GetComponent<PolygonCollider2D>();
			if (collider == null)
				collider = go.AddComponent<PolygonCollider2D>();
			collider.SetPath (0,regionData.cornerPoints);
			
			info.sp = sp;
			info.collider = collider;
			info.go = go;
			info.sceneId = data.sceneId;
			info.regionBound = regionData;
			m_regionObjects.Add(go, info);
			
			UILabel label = CreateLabel(info.sceneName,24);
			// For the "xuanwo" region the label is reparented to the panel. CreateLabel already
			// put it there, so the label never rotates with the sprite.
			if (sp.spriteName == "xuanwo" || sp.spriteName == "xuanwo_gray")
			{
				string setValue = GameConfigManager.GetConfigDataById("SetShenHaiYiGongSpeed");
				if(!string.IsNullOrEmpty(setValue))
				{
					shenHaiRotSpeed = UtilTools.IntParse(setValue, 0);
					
					// The sprite is passed as the timer argument that OnShenHaiYiGongRotation
					// reads as args[0]; the rotation runs only when the speed config value is
					// non-empty.
					TimerManager.AddTimerRepeat("addXuanWo", 0.1f, OnShenHaiYiGongRotation, sp);
					label.transform.parent = go.transform.parent;
				}
				lbShenHaiYiGong = label;
			}
			else
				label.transform.parent = go.transform;
			// offsetLb is local to whichever parent was chosen above.
			label.transform.localPosition = regionData.offsetLb;
			
			
			
			string guildName = String.Empty;
			if (mMapGuildInfoDic.ContainsKey(data.sceneId ))
				guildName = mMapGuildInfoDic[data.sceneId ].GuildName;
			
			// Guild name, server name and flag are added only when the guild map info has a
			// non-empty guild name for this scene.
			if (!UtilTools.isEmpty(guildName))
			{
				int sceneId = info.sceneId;
				ManorMapInfo mInfo = new ManorMapInfo();
				if (mMapGuildInfoDic.ContainsKey(sceneId))
				{
					mInfo = mMapGuildInfoDic[sceneId];
				}
				UILabel gLabel = CreateLabel(mInfo.GuildName,24);
				gLabel.pivot = UIWidget.Pivot.Left;
				gLabel.color = new Color(255f, 79f, 0f, 255f);
				if (sp.spriteName == "xuanwo" || sp.spriteName == "xuanwo_gray")
				{
					gLabel.transform.parent = go.transform.parent;
					lbShenHaiYiGongGuild = gLabel;
				}
				else
					gLabel.transform.parent = go.transform;
				gLabel.transform.localPosition = data.guildNamePos;
				
				string serverName = String.Empty;
				if (mMapGuildInfoDic.ContainsKey (data.sceneId))
				{
					serverName = ServerStateManager.GetServerNameByID(mMapGuildInfoDic[data.sceneId].CopyId.ToString());
					if (!UtilTools.isEmpty(serverName))
					{
						UILabel serverLabel = CreateLabel(serverName,18);
						if (serverLabel != null)
						{
							serverLabel.pivot = UIWidget.Pivot.Left;
							serverLabel.color = new Color(255f, 79f, 0f, 255f);
							if (sp.spriteName == "xuanwo" || sp.spriteName == "xuanwo_gray")
							{
								serverLabel.transform.parent = go.transform.parent;
								lbShenHaiYiGongServer = serverLabel;
							}
							else
								serverLabel.transform.parent = go.transform;
							// The server label sits 24 units below the guild label, matching the
							// guild font size 24; for example, guildNamePos (100, 50, 0) gives
							// (100, 26, 0).
							Vector3 serverNamePos = Vector3.zero;
							serverNamePos.x = data.guildNamePos.x;
							serverNamePos.y = data.guildNamePos.y - 24;
							serverNamePos.z = data.guildNamePos.z;
							serverLabel.transform.localPosition = serverNamePos;
						}
					}
				}
				
				// The flag is cloned from the unit sprite template and drawn one depth above the
				// region sprite so it stays on top.
				GameObject flagGo = GameObject.Instantiate(unitSpritePrefab) as GameObject;
				flagGo.SetActive(true);
				if (sp.spriteName == "xuanwo" || sp.spriteName == "xuanwo_gray")
				{
					flagGo.transform.parent = go.transform.parent;
					flagShenHaiYiGong = flagGo;
				}
				else
					flagGo.transform.parent = go.transform;
				flagGo.transform.localScale = Vector3.one;
				SetObjRelativePosition(data.flagPos, flagGo.transform);
				UISprite uiSprite = flagGo.GetComponent<UISprite>();
				if (uiSprite != null)
				{
					uiSprite.depth = info.sp.depth + 1;
					uiSprite.spriteName = data.flagSprite;
					uiSprite.MakePixelPerfect();
				}
			}
			
			// Only the first region matching the current scene gets the marker, placed at the
			// region position plus offsetPoint.
			if (m_RoleSymbolObj == null && GameSceneManager.sceneID == info.sceneId)
			{
				m_RoleSymbolObj = GameObject.Instantiate(unitSpritePrefab) as GameObject;
				m_RoleSymbolObj.SetActive(true);
				m_RoleSymbolObj.transform.parent = m_mapParentPanel;
				m_RoleSymbolObj.transform.localScale = Vector3.one;
				SetObjRelativePosition((Vector3)(regionData.position  + regionData.offsetPoint), m_RoleSymbolObj.transform);
				UISprite uiSprite = m_RoleSymbolObj.GetComponent<UISprite>();
				if (uiSprite != null)
				{
					uiSprite.depth = info.sp.depth + 1;
					uiSprite.spriteName = "rolePos";
					uiSprite.MakePixelPerfect();
				}
			}
		}
		// Starts with no pressed region, so the first press-down is treated as a new selection.
		pressedRegionInfo = null;
	}
	
	/// <summary>
	/// Scales only the region clones and their children. Objects parented to the panel, such as the
	/// role marker and the "xuanwo" extras, are left unchanged here.
	/// </summary>
	protected override void WidgetFix(float scaleParm)
	{
		foreach (Info info in m_regionObjects.Values)
		{
			if (info == null)
				continue;
			info.go.transform.localPosition *= scaleParm;
			info.go.transform.localScale *= scaleParm;
		}
	}
	
	/// <summary>
	/// Region under the last press-down; null when nothing is pressed.
	/// </summary>
	private Info pressedRegionInfo;
	/// <summary>
	/// Press-down on a region with nothing stored selects it. A release on the same region cancels
	/// the selection and then selects the region, and a release on another region only cancels. A
	/// press that hits no region, or a collider outside m_regionObjects, cancels.
	/// </summary>
	private void OnPressHandle(GameObject go, bool pressed)
	{
		// The touch position is converted to world space and cast to Vector2, dropping z, so the
		// 2D overlap test works on the map plane.
		UnityEngine.Vector2 cursorPos = (UnityEngine.Vector2)UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
		Collider2D collider = Physics2D.OverlapPoint(cursorPos);
		if (collider != null)
		{
			if (m_regionObjects.ContainsKey(collider.gameObject))
			{
				Info curInfo = m_regionObjects[collider.gameObject];
				if (pressedRegionInfo != null)
				{
					if (!pressed)
					{
						if (pressedRegionInfo != curInfo)
						{
							RegionCancelSelect();
						}else
						{
							// The selection is cancelled first so the sprite reverts and
							// pressedRegionInfo is null before any prompt opens.
							RegionCancelSelect();
							if (s_worldMapPanel == null) return ;
							OnSelectRegionEvent(curInfo);
						}
					}
				}
				else
				{
					// A release with nothing stored does nothing.
					if (!pressed) return ;
					pressedRegionInfo = curInfo;
					
					//当前玩家处于本国情况下只有本国位置之间可以点击
					if (isInSelfNation && !curInfo.isAccessable)
						return;
					
					// An unreachable region in the player's own nation is still stored without a
					// pressed sprite, so releasing on it still reaches OnSelectRegionEvent and its
					// walk prompt.
					UISprite sp = pressedRegionInfo.sp;
					sp.spriteName = pressedRegionInfo.regionBound.spritePress;
					sp.MakePixelPerfect();
					Vector2 tempVector2 = Vector2.zero;
					tempVector2.x = sp.width;
					tempVector2.y = sp.height;
					// dimSize is reapplied after MakePixelPerfect so the pressed sprite keeps the
					// region's configured size.
					sp.SetDimensions((int)pressedRegionInfo.regionBound.dimSize.x, (int)pressedRegionInfo.regionBound.dimSize.y);
				}
			}else
			{
				RegionCancelSelect();
				LogSystem.Log("current polygon is not in regionObjects");
			}
		}else
		{
			RegionCancelSelect();
		}
	}
	
	/// <summary>
	/// Restores the normal sprite only under the same condition that allowed the pressed sprite,
	/// then clears the selection.
	/// </summary>
	private void RegionCancelSelect()
	{
		if (pressedRegionInfo != null)
		{
			if (!isInSelfNation || pressedRegionInfo.isAccessable)
			{
				pressedRegionInfo.sp.spriteName = pressedRegionInfo.regionBound.spriteName;
			}
			pressedRegionInfo = null;
		}
	}
	
	/// <summary>
	/// The player's own scene opens its region map. Otherwise a prompt is shown: teleport with a
	/// price when the target is valid and the player is not fighting, and auto-pathfinding in every
	/// other case.
	/// </summary>
	private void OnSelectRegionEvent(Info curInfo)
	{
		if (GameSceneManager.sceneID == curInfo.sceneId)
		{
			SceneIDComparisionData cData = MapConfigManager.GetSceneIDComparisionData(GameSceneManager.sceneID);
			if (cData != null)
			{
				s_worldMapPanel.SetupRegionMapzoomer(cData);
			}
		}
		else
		{
			NationSceneIdData.Data self = MapConfigManager.GetSceneDataById(GameSceneManager.sceneID) ;
			if (self == null)
			{
				LogSystem.LogWarning("cur sceneId dose not belong to any nation:", GameSceneManager.sceneID);
				return;
			}
			// Outside the player's own nation, every other region offers only pathfinding.
			if (!isInSelfNation)
			{
				string title = TextManager.GetUIString("UI100006");
				string tip = TextManager.GetUIString("UI100007");
				// Prompt data comes from a pool; okParam carries the boxed scene id that
				// ConfirmAutoCrossFindPath unboxes.
				PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
				data.layer = 3;
				data.title = title;
				data.content = tip;
				data.style = PromptType.Style.CANCEL;
				data.callback_ok = ConfirmAutoCrossFindPath;
				data.okParam = curInfo.sceneId;
				GUIManager.ShowView<SystemPrompt>(data);
			}else
			{
				//当选中的国家不可接近时，走到目标位置
				if (!curInfo.isAccessable)
				{
					string title = TextManager.GetUIString("UI100006");
					string tip = TextManager.GetUIString("UI100009");
					PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
					data.layer = 3;
					data.title = title;
					data.content = tip;
					data.style = PromptType.Style.CANCEL;
					data.callback_ok = ConfirmAutoCrossFindPath;
					data.okParam = curInfo.sceneId;
					GUIManager.ShowView<SystemPrompt>(data);
					return;
				}
				int	transferPrice = 0;
				// IsTargetSceneValid decides whether the current scene can teleport to the target
				// and outputs the price used in the prompt.
				bool ret = self.IsTargetSceneValid(curInfo.sceneId, out transferPrice);
				if (ret)
				{
					IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
					if (player == null)
					{
						LogSystem.LogWarning("IGameSceneObj player null");
						return;
					}
					int fightState = 0;
					player.QueryPropInt("FightState",ref fightState);
					// A FightState of 1 blocks teleporting and offers pathfinding instead.
					if (fightState == 1)
					{
						PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
						data.layer = 3;
						data.title = TextManager.GetUIString("UI100006");
						data.content = TextManager.GetUIString("UI100008");
						data.style = PromptType.Style.CANCEL;
						data.callback_ok = ConfirmAutoCrossFindPath;
						data.okParam = curInfo.sceneId;
						GUIManager.ShowView<SystemPrompt>(data);
					}else
					{
						//显示是否瞬移对话框
						
						string title = TextManager.GetUIString("UI100006");
						string tip = string.Format(TextManager.GetUIString("UI100004"), curInfo.sceneName);
						// The price text is the UI100005 text, then the price, then the UI10031
						// text.
						string priceTip = UtilTools.StringBuilder(TextManager.GetUIString("UI100005"), transferPrice.ToString(),TextManager.GetUIString("UI10031"));
						
						// Target and price travel together through okParam to ConfirmTranser.
						NationSceneIdData.TransferParm transferParm = new NationSceneIdData.TransferParm();
						transferParm.targetSceneId = curInfo.sceneId;
						transferParm.transferPrice = transferPrice;
						
						PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
						data.layer = 3;
						data.title = title;
						data.content = UtilTools.StringBuilder(tip, "\n\n", priceTip);
						data.style = PromptType.Style.CANCEL;
						data.callback_ok = ConfirmTranser;
						data.okParam = transferParm;
						GUIManager.ShowView<SystemPrompt>(data);
					}
				}else
				{
					string title = TextManager.GetUIString("UI100006");
					string tip = TextManager.GetUIString("UI100010");
					PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
					data.layer = 3;
					data.title = title;
					data.content = tip;
					data.style = PromptType.Style.CANCEL;
					data.callback_ok = ConfirmAutoCrossFindPath;
					data.okParam = curInfo.sceneId;
					GUIManager.ShowView<SystemPrompt>(data);
				}
			}
		}
	}
	
	/// <summary>
	/// Gold is compared with a strict less-than, so an equal amount is enough. For example, MGold
	/// 100 with price 100 sends the map message {1, target} and closes WorldMapPanel, while MGold
	/// 50 shows a notice in SystemText instead.
	/// </summary>
	private void ConfirmTranser(PromptType data)
	{
		if (data == null) { return; }
		NationSceneIdData.TransferParm transferParm = data.okParam as NationSceneIdData.TransferParm;
		MoneyData playerMoneydata = Instance.Get<MoneyData>();
		if (playerMoneydata == null)
		{
			LogSystem.LogWarning("can not get MoneyData");
			return;
		}
		
		if (playerMoneydata.MGold < transferParm.transferPrice)
		{
			// SystemText is opened only if absent, and then OnCallSystemText adds the notice to
			// that view.
			if (!GUIManager.HasView<SystemText>())
			{
				GUIManager.ShowView<SystemText>();
			}
			GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
		}else
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MAP, new object[]{1, transferParm.targetSceneId});
			GUIManager.DestroyView<WorldMapPanel>();
		}
	}
	
	/// <summary>
	/// Adds a pooled OK-style message with the UI110020 text to the SystemText view; it does
	/// nothing if the view is not a SystemText.
	/// </summary>
	private void OnCallSystemText(IView view, params object[] args)
	{
		PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
		data.top = false;
		data.content = TextManager.GetUIString("UI110020");
		data.style = PromptType.Style.OK;
		
		SystemText sysText = (view as SystemText);
		if (sysText != null)
		{
			sysText.AddText(data);
		}
	}
	
	//寻找目标自动跨场景寻路
	private void ConfirmAutoCrossFindPath(PromptType data)
	{
		if (data == null) return;
		// The cast needs okParam to be a boxed int; every prompt here that uses this callback sets
		// it to curInfo.sceneId.
		int targetSceneId = (int)data.okParam;
		
		// Without a role object neither auto-hang nor pathfinding is touched.
		if (ObjectManager.mRole == null) return;
		
		//关闭挂机
		HangUpManager.CloseHangup();
		FindRoadTool.FindPathForMap(targetSceneId.ToString(), Vector3.zero, 2f,null); 
	}
	
	/// <summary>
	/// Clones the label template under the panel at unit scale with the given text and font size
	/// (18 by default); callers reparent it afterwards.
	/// </summary>
	private UILabel CreateLabel( string text,int size = 18)
	{
		GameObject go = CacheObjects.Instantiate(unitLabelPrefab) as GameObject;
		UILabel sp_label = go.GetComponent<UILabel>();
		sp_label.gameObject.SetActive(true);
		sp_label.transform.parent = m_mapParentPanel;
		sp_label.transform.localScale = Vector3.one;
		sp_label.text = text;
		sp_label.fontSize = size;
		sp_label.MakePixelPerfect();
		
		return sp_label;
	}
	
	/// <summary>
	/// Destroying the region clones also removes labels and flags parented to them. The
	/// panel-parented "xuanwo" extras and the role marker are destroyed separately, the listener's
	/// onKey is cleared, and base cleanup runs last.
	/// </summary>
	public override void Dispose ()
	{
		if (m_regionObjects != null)
		{
			foreach (GameObject k in m_regionObjects.Keys)
			{
				if (k != null)
					GameObject.Destroy(k);
			}
		}
		if (m_regionObjects != null)
			m_regionObjects.Clear();
		if (lbShenHaiYiGong != null)
		{
			GameObject go = lbShenHaiYiGong.gameObject;
			if (go != null)
				GameObject.Destroy(go);
		}
        if (m_RoleSymbolObj != null)
        {
            GameObject.Destroy(m_RoleSymbolObj);
            m_RoleSymbolObj = null;
        }
		if (lbShenHaiYiGongGuild != null)
		{
			GameObject go = lbShenHaiYiGongGuild.gameObject;
			if (go != null)
				GameObject.Destroy(go);
		}
		if (flagShenHaiYiGong != null)
		{
			GameObject.Destroy(flagShenHaiYiGong);
		}
		
		if (lbShenHaiYiGongServer != null)
		{
			GameObject go = lbShenHaiYiGongServer.gameObject;
			if (go != null)
				GameObject.Destroy(go);
		}
        if (m_mapTrans != null)
        {
            UIEventListener lis = m_mapTrans.GetComponent<UIEventListener>();
            if (lis != null)
            {
                lis.onKey = null;
            }
        }
		base.Dispose ();
	}
	
	/// <summary>
	/// Repeats the region cleanup of Dispose and drops the template and role marker references.
	/// </summary>
	~NationMapZoomer ()
	{
		regionSpritePrefab = null;
		unitSpritePrefab = null;
		unitLabelPrefab = null;
		if (m_regionObjects != null)
		{
			foreach (GameObject k in m_regionObjects.Keys)
			{
				if (k != null)
					GameObject.Destroy(k);
			}
			m_regionObjects.Clear();
		}
		m_RoleSymbolObj = null;
	}
	
	/// <summary>
	/// Accumulated z angle in degrees; with speed 5 successive ticks give 5, 10, 15.
	/// </summary>
	int shenHaiRotate = 0;
	int shenHaiRotSpeed = 0;
	/// <summary>
	/// Sets the sprite's world rotation around z to the accumulated angle; nothing happens without
	/// arguments or when args[0] is not a UISprite.
	/// </summary>
	void OnShenHaiYiGongRotation(params object[] args)
	{
		if(args == null)
			return;
		
		UISprite sp = args[0] as UISprite;
		if(sp != null)
		{
			shenHaiRotate += shenHaiRotSpeed;
			sp.gameObject.transform.rotation = Quaternion.Euler(0,0,shenHaiRotate);
		}
	}
}
