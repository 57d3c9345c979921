/*
 * Watches the role's worn-equipment view and the backpack view and keeps a queue of suggested
 * upgrades, shown one at a time in FastEquipPanel. Backpack changes arrive through on_view_add and
 * on_view_object_property_change. Equipment is queued if it suits the role's job and level and
 * beats whatever is worn or already queued for the same slot. Souls pass a level gate and a
 * class-step check, sometimes after a two-second delay. Worn-equipment changes remove queued
 * entries the new gear already matches, and DoFastEquip pops the head of fastEquips and shows the
 * next entry. Init registers the view callbacks and scans both views, and UnInit undoes those
 * registrations and hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor.Interface;

/// <summary>
/// 快捷栏功能 显示需要替换的装备 魂珠
/// </summary>
public class FastEquip : IDataView
{
    /// <summary>
    /// 角色视图对象的ID
    /// </summary>
    const int mRoleViewID = 1;
    /// <summary>
    /// 背包视图的ID
    /// </summary>
    const int mPackViewID = 18;
    /// <summary>
    /// 多个装备排序
    /// </summary>
    public class FastItem
    {
		/// <summary>
		/// Item data used for display and for the slot checks: for equipment a fresh ItemInfo
		/// copied from the EquipItemInfo, for souls the SoulItemInfo itself.
		/// </summary>
		public ItemInfo			info;
		/// <summary>
		/// Index of the item in the backpack view; on_view_remove matches on it, and the panel
		/// passes it when equipping.
		/// </summary>
		public int				equipPos;
        /// <summary>
        /// equip 下标 物品替换身上装备下标
        /// soul	将 物品替换到此装备下标上
        /// </summary>
        public int              itemPos;
		/// <summary>
		/// Battle ability read from the view object; compared against queued items and against the
		/// worn item in the same slot.
		/// </summary>
		public int				battleAbility;
        /// <summary>
        /// UniqueID of the view object, so a property change on an already queued item refreshes
        /// its entry instead of adding a second one.
        /// </summary>
        public string           identID;
        public int              stackNumber;
    }

    /// <summary>
    /// Minimum role level before souls are considered; Init overwrites it from the StrengBtn2
    /// config entry.
    /// </summary>
    private int SoulUseLevel = 30;		//灵珠开放等级
    /// <summary>
    /// Suggestion queue whose index 0 is the entry on the panel, so changes at index 0 go through
    /// DoFastEquip or UpdateFastEquip to refresh it.
    /// </summary>
    BetterList<FastItem> fastEquips = new BetterList<FastItem>();
    private List<FastItem> soullist = new List<FastItem>();

	public FastEquip()
	{
		// Registers this object so FastEquipPanel can reach it through Instance.Get<FastEquip>()
		// to advance the queue.
		Instance.Set( this );
	}
	
	public void GetRef()
	{
		
	}
	
	public void Init()
	{
        SceneMode sceneMode = NationData.GetSceneMode();
        // In these scene modes Init returns before registering anything, so the object stays
        // inert: no view callbacks, no level binding and no scan.
        if (sceneMode == SceneMode.CrossFight 
            || sceneMode == SceneMode.CrossGuild
            || sceneMode == SceneMode.CVCWar
            || sceneMode == SceneMode.ManorWar
            || sceneMode == SceneMode.MapMath
            || (sceneMode == SceneMode.TeamWork && CrossServerMatchManager.bIsTeamCrossServer)
            || sceneMode == SceneMode.CrossResourceWar)
        {
            return;
        }
		// Callbacks are registered before the first scan so that later changes to either view keep
		// the queue current.
		ViewSystem.RegistViewCallback( mRoleViewID, this );
		ViewSystem.RegistViewCallback( mPackViewID, this );
        SoulUseLevel = UtilTools.IntParse(GameConfigManager.GetConfigDataById("StrengBtn2"),0);
        // A level change can unlock items already in the pack, and OnLevelCallBack rescans the
        // pack for them.
        BindRoleLevel();
        QueryData();
	}
	
	public void UnInit()
	{
        ViewSystem.UnRegistViewCallback(mRoleViewID, this);
        ViewSystem.UnRegistViewCallback( mPackViewID, this );
        UnBindRoleLevel();
        if (GUIManager.HasView<FastEquipPanel>())
        {
            GUIManager.HideView<FastEquipPanel>("FastEquipPanel");
        }
	}

    private void BindRoleLevel()
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }
        BindPropManager.BindProp(ObjectManager.mRole, "Level", OnLevelCallBack, false);  
    }

    private void UnBindRoleLevel()
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }
        BindPropManager.UnBindProp(ObjectManager.mRole, "Level", OnLevelCallBack);
    }

    /// <summary>
    /// Only the pack is rescanned: a level-up can make pack items pass the job and level checks in
    /// on_view_add, and the worn slots need no new pass.
    /// </summary>
    void OnLevelCallBack(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        QueryData(false);
    }
	
	//记录装备 
	void QueryData(bool bRole = true)
	{
        #region 人物装备
        // Feeding each worn slot through on_view_add removes queued entries that the worn item
        // already matches or beats.
        if (bRole)
        {
            IGameView pRoleView = Instance.Get<Game>().mGameClient.GetView(1);
            if (pRoleView != null)
            {
                int roleCap = pRoleView.GetCapacity();
                // Indexes run from 1 to capacity minus one; index 0 is not visited.
                for (int i = 1; i < roleCap; i++)
                {
                    on_view_add(1, i);
                }
            }
        }
        #endregion
        #region 背包物品
        IGameView pView = Instance.Get<Game>().mGameClient.GetView(mPackViewID);
        if (pView != null)
        {
            int cap = pView.GetCapacity();
            int lockSize = 0;
            pView.QueryPropInt("LockedSize", ref lockSize);
            // Locked pack slots are left out of the scan; for example, a capacity of 60 with
            // LockedSize 20 scans indexes 1 to 39.
            cap -= lockSize;
            for (int i = 1; i < cap; i++)
            {
                on_view_add(mPackViewID, i);
            }
        }
        #endregion
	}

    /// <summary>
    /// 当前装备已经领取 移除
    /// </summary>
	public void DoFastEquip()
	{
        // Drops the head entry, whether it was equipped, opened or dismissed on the panel; the
        // next entry, if any, is shown, and null makes the panel hide itself.
        fastEquips.RemoveAt(0);
        if (fastEquips.size > 0)
        {
            PopFastEquip(fastEquips[0]);
        }
        else
        {
            PopFastEquip(null);
        }
	}

    private void PopFastEquip(FastItem item)
    {
        // The panel is created on demand so that the call below has a view to run on.
        if (!GUIManager.HasView<FastEquipPanel>())
        {
            GUIManager.ShowView<FastEquipPanel>();
        }
        GUIManager.CallViewFunc<FastEquipPanel>(OnCallPop, item);
    }

    private void OnCallPop(IView view, params object[] args)
    {
        FastEquipPanel panel = view as FastEquipPanel;
        if (panel != null)
        {
            // A call with no arguments counts as no item, which hides the panel.
            if (args == null)
            {
                panel.OnFastEquip(null);
            }
            else
            {
                FastItem item = args[0] as FastItem;
                panel.OnFastEquip(item);
            }
        }
    }

    private void UpdateFastEquip(int index, FastItem item)
    {
        // Out-of-range indexes are ignored. Only a change at index 0 is pushed to the panel,
        // because later entries are not on screen yet.
        if(index < 0 || index >= fastEquips.size)
        {
            return;
        }
        fastEquips[index] = item;
        if (index == 0)
        {
            PopFastEquip(item);
        }
    }

    //添加快捷装备
    private void AddFastEquip(FastItem item,bool equip = true)
    {
        // Some cross-server and duel scenes block new suggestions here even when Init did
        // register, so the queue stays unchanged in them.
        SceneMode sceneMode = NationData.GetSceneMode();
        if ((NationData.BInNationWarFightScene() && ActiveFunctionPrompt.bIsCrossWar)
            ||sceneMode == SceneMode.OneOnOne
            || sceneMode == SceneMode.CVCWar
            || sceneMode == SceneMode.CrossGuild
            || sceneMode == SceneMode.CrossFight
            || sceneMode == SceneMode.CSSWarScene)
        {
            return;
        }

        // Souls come in with equip false and go to the back of the queue.
        if (!equip)
        {
            fastEquips.Add(item);
        }
        else
        {
            //如果装备位置为魂珠，则魂珠放在最前，并弹出
            bool bSoul = false;
            // Equipment is inserted ahead of the first queued soul: [E1, S1] plus E2 becomes [E1,
            // E2, S1]. With [S1] the new item lands at index 0 and UpdateFastEquip shows it at
            // once. The early return skips the panel code below.
            for (int i = 0; i < fastEquips.size; i++)
            {
                if (fastEquips[i].info.IsSoul())
                {
                    bSoul = true;
                    fastEquips.Insert(i, item);
                    UpdateFastEquip(i, item);
                    return;
                }
            }  
            if (!bSoul)
            {
                fastEquips.Add(item);
            }
        }
        // The first entry in an empty queue is shown at once. With more entries the panel is
        // opened only if it is absent, and then with the head; if the panel is already showing,
        // the new item waits its turn.
        if (fastEquips.size == 1)
        {
            if (!GUIManager.HasView<FastEquipPanel>())
            {
                GUIManager.ShowView<FastEquipPanel>();
            }
            GUIManager.CallViewFunc<FastEquipPanel>(OnCallPop, item);
        }
        else if (fastEquips.size > 1)
        {
            if (!GUIManager.HasView<FastEquipPanel>())
            {
                GUIManager.ShowView<FastEquipPanel>();
                GUIManager.CallViewFunc<FastEquipPanel>(OnCallPop, fastEquips[0]);
            }
        }
    }

	//查找是否可以做弹出列表
    private void CompareToFastEquips(FastItem item)
    {
            // Only equipment is handled here; souls go through CompareToFastSoul.
            if (item == null || !item.info.IsEquip())
            {
                return;
            }
            int i;
            int equipCount = fastEquips.size;
            bool bequip = false;
            // A queued item with the same UniqueID is this item again, so its entry is refreshed
            // in place. For a queued item in the same slot, only the stronger one is kept: queued
            // 500 against new 600 is replaced, against new 400 the new one is dropped. The loop
            // stops at the first queued item for that slot.
            for (i = 0; i < equipCount; i++)
            {
                if (!fastEquips[i].info.IsEquip())
                {
                    continue;

                }
                if (fastEquips[i].identID == item.identID)    //唯一ID 相同 直接过
                {
                    UpdateFastEquip(i, item);
                    return;
                }
                if (fastEquips[i].itemPos == item.itemPos)
                {
                    bequip = true;
                    if (fastEquips[i].battleAbility < item.battleAbility)    //战力大 替换
                    {
                        UpdateFastEquip(i, item);
                        return;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // A queued item for this slot that is at least as strong wins, and the new item is not
            // added.
            if (bequip)
            {
                return;
            }
            // With no queued rival, the item is compared with what the role wears in that slot.
            // The same UniqueID means it is already worn, and a lower battle ability is not
            // suggested. An empty slot lets the item through, while an unreadable BattleAbility
            // adds nothing.
            IGameViewObj pViewObj = Instance.Get<Game>().mGameClient.GetViewObj(1, item.itemPos);
            if (pViewObj != null)
            {
                string iden = string.Empty;
                if (pViewObj.QueryPropString("UniqueID", ref iden))
                {
                    if (iden == item.identID)
                    {
                        return;
                    }
                }
                int bat = 0;
                if (pViewObj.QueryPropInt("BattleAbility", ref bat))
                {
                    if (item.battleAbility > bat)    //战力大 替换  此处考虑替换装备是否达到所有条件 交给上层
                    {
                        AddFastEquip(item);
                    }
                }
            }
            else
            {
                AddFastEquip(item); 
            }
	}

    // 从缓存删除
	private void CompareToFastEquips(int itemPos, int battleAbility, string identID)
	{
		// Runs when a worn slot changes. A queued item for that slot that is no stronger than the
		// new worn item is dropped, the head through DoFastEquip so that the panel moves on. Only
		// the first queued item for the slot is checked, and a stronger one stays.
		int equipCount = fastEquips.size;
		if( equipCount == 0 )
		{
			return;
		}
		for( int i = 0; i < equipCount; i ++ )
		{
            if (!fastEquips[i].info.IsEquip())
            {
                continue;

            }
			if( fastEquips[i].itemPos == itemPos )
			{
				if( fastEquips[i].battleAbility <= battleAbility )
				{
                    if (i == 0)
                    {
                        DoFastEquip();
                    }
                    else
                    {
                        fastEquips.RemoveAt(i);
                    }
				}
				break;
			}
		}
	}

    //查找是否可以弹出魂珠
    private void CompareToFastSoul(FastItem item)
    {
        // Souls only; the null checks log a warning instead of throwing.
        if (item == null || item.info == null ||!item.info.IsSoul() || fastEquips == null)
        {
            LogSystem.LogWarning("CompareToFastSoul has null");
            return;
        }

        int count = fastEquips.size;
        for (int i = 0; i < count; ++i)
        {
            FastItem fastItem = fastEquips[i];
            if (fastItem.info == null || !fastItem.info.IsSoul())
            {
                continue;
            }

            // The same UniqueID refreshes the existing entry. A different soul already queued for
            // the same slot blocks this one, so this path queues at most one soul per slot.
            if (fastItem.identID == item.identID)
            {
                //如果服务器缓存是、更新下标
                UpdateFastEquip(i, item);
                return;
            }

            if (fastItem.itemPos == item.itemPos)
            {
                //如果装备位置相同且唯一ID不同、表示获得相同装备 改装备在prop|screen中不显示、故不再添加返回
                return;
            }
        }

        // If the slot already holds a soul, the new one must be exactly one class above it: with
        // class 3 worn, class 4 passes, while 3 or 5 are rejected. An empty slot skips this check.
        string soulNo = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(item.itemPos);
        if (!string.IsNullOrEmpty(soulNo))
        {
            SoulItemInfo equipSoulInfo = ItemManager.GetSoulItemInfo(soulNo);
            SoulItemInfo _siInfo = ItemManager.GetSoulItemInfo(item.info.strID);
            if (equipSoulInfo == null || _siInfo == null)
            {
                LogSystem.LogWarning("FastEquip::CompareToFastSoul equipSoulInfo==", equipSoulInfo, " _siInfo ==", _siInfo);
                return;
            }

            //灵珠升阶一样 提示卡住
            if (_siInfo.iSoulClass <= equipSoulInfo.iSoulClass || _siInfo.iSoulClass - equipSoulInfo.iSoulClass > 1)
            {
                return;
            }
        }

        // Souls skip the equipment ordering and join the end of the queue.
        AddFastEquip(item, false);
    }	
	#region
	public  void on_create_view( int view_id, int capacity )
	{
		
	}
	
	public void on_delete_view( int view_id )
	{
		
	}
	
	public void on_view_property( int view_id, int count )
	{
		
	}
	
	public void on_view_add( int view_id, int obj_index )
	{
        // For a worn-equipment change, its battle ability and UniqueID trim the queue for that
        // slot; if either property cannot be read, nothing happens.
        if (view_id == mRoleViewID)     //镶嵌的装备
        {
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (viewObj == null)
            {
                return;
            }
            int battleAbility = 0;
            if (viewObj.QueryPropInt("BattleAbility", ref battleAbility))
            {
                string uid = string.Empty;
                if (viewObj.QueryPropString("UniqueID", ref uid))
                {
                    CompareToFastEquips(obj_index, battleAbility, uid);
                }
            }
        }
		else if(view_id == mPackViewID)
		{
			IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj( view_id, obj_index );
            if (viewObj == null)
            {
                return;
            }
			string script = string.Empty;
			viewObj.QueryPropString( "Script", ref script );
            // The Script property decides the kind of item; items with any other script are
            // ignored.
            if (script == "Equipment")
            {
                #region 装备
                string config = string.Empty;
                if (viewObj.QueryPropString("Config", ref config))
                {
                    // itemPos is the target equipment slot taken from the equipment type, and
                    // equipPos is the pack index. The item is compared only when the role's job
                    // suits its class limit and the role's level reaches its limit level.
                    FastItem item = new FastItem();
                    EquipItemInfo equipItem = ItemManager.GetEquipItemInfo(config);
                    if (equipItem == null)
                    {
                        return;
                    }
                    item.info = new ItemInfo();
                    item.info.strPhoto = equipItem.strPhoto;
                    item.info.strScript = equipItem.strScript;
                    item.info.strResource = equipItem.strResource;
                    item.info.strID = equipItem.strID;
                    item.info.iItemType = equipItem.iItemType;
                    item.info.iItemType = equipItem.iItemType;
                    item.info.iColorLevel = 0;
                    item.info.iLimitLevel = equipItem.iLimitLevel;

                    viewObj.QueryPropString("UniqueID", ref item.identID);
                    viewObj.QueryPropInt("ColorLevel", ref item.info.iColorLevel);
                    item.itemPos = UtilsProp.GetEquipPosition(equipItem.strEquipType);
                    item.equipPos = obj_index;
                    viewObj.QueryPropInt("BattleAbility", ref item.battleAbility);

                    if (ObjectManager.mRole != null)		//职业 等级
                    {
                        int job = ObjectManager.mRole.job;
                        if (UtilsProp.CheckSuitEquip(job, equipItem.iClasslimit) && ObjectManager.mRole.mLevel >= item.info.iLimitLevel)
                        {
                            CompareToFastEquips(item);
                        }
                    }
                }
                #endregion
            }
            else if (script == "Soul")
            {
                #region 魂珠
                string config = string.Empty;
                if (ObjectManager.mRole == null)	return;
                // Souls are ignored below SoulUseLevel, when strSoulType is not 0, or when the
                // role is below the soul's own limit level.
                if (ObjectManager.mRole.mLevel < SoulUseLevel)	return;
                if( viewObj.QueryPropString( "Config", ref config ) )
                {
                    FastItem item = new FastItem();
                    SoulItemInfo SoulItem = ItemManager.GetSoulItemInfo( config );
                    if (SoulItem == null)
                    {
                        return;
                    }
                    if (SoulItem.strSoulType != 0)
                    {
                        return;//只能放元神
                    }
                    item.info = SoulItem;
                    if( ObjectManager.mRole.mLevel < SoulItem.iLimitLevel )		//等级
                    {
                        return;
                    }
                    viewObj.QueryPropString( "UniqueID", ref item.identID );
                    item.itemPos = UtilsProp.GetEquipPosition( SoulItem.strEquipType );    //soul itempos 0 1 2
					
					// Every qualifying soul is recorded in soullist, replacing any earlier entry
					// for the same soul; the list is emptied after each delayed pass.
					soullist.RemoveAll( s => s.identID == item.identID );
					soullist.Add( item );
                    // With an empty soul box at that slot the decision waits two seconds. Only one
                    // such timer runs at a time, so a burst of pack changes is handled in a single
                    // TimeLapseFastEquip pass. With an occupied box the soul is compared at once.
                    string soulNo = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(item.itemPos);
                    if (string.IsNullOrEmpty(soulNo))
                    {
                        if (!TimerManager.IsHaveTimer("TimeLapseFastEquip"))
                        {
                            TimerManager.AddDelayTimer("TimeLapseFastEquip", 2f, TimeLapseFastEquip);
                        }
					}else
					{
						CompareToFastSoul( item );
					}
				}
                #endregion
			}
		}
	}
	
	/// <summary>
	/// Each pending soul counts only if equipment is present in its slot, and the class-step check
	/// applies when the box is occupied; CompareToFastSoul then does the queue checks. Destroying
	/// the timer at the end lets the next soul start a new delay.
	/// </summary>
	void TimeLapseFastEquip()
	{
		for (int i = 0; i < soullist.Count; i++)
		{
            if (Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(soullist[i].itemPos) == null)
            {
                continue;
            }

            if (string.IsNullOrEmpty(Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(soullist[i].itemPos)))
            {
                CompareToFastSoul(soullist[i]);
			}
			else
			{
                string soulNo = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(soullist[i].itemPos);
                //魂珠升阶一样卡住
                if (!string.IsNullOrEmpty(soulNo))
                {
                    SoulItemInfo equipSoulInfo = ItemManager.GetSoulItemInfo(soulNo);
                    SoulItemInfo _siInfo = ItemManager.GetSoulItemInfo(soullist[i].info.strID);
                    if (_siInfo.iSoulClass <= equipSoulInfo.iSoulClass || _siInfo.iSoulClass - equipSoulInfo.iSoulClass > 1)
                    {
                        // A soul that fails the class-step check is skipped.
                        continue;
                    }
                    CompareToFastSoul(soullist[i]);
                }
            }
		}
		soullist.Clear();
		TimerManager.DestroyTimer("TimeLapseFastEquip");
	}
	
	public void on_view_remove( int view_id, int obj_index )
	{
		// Only pack removals matter here. The first queued entry with that pack index is dropped,
		// and the pack is rescanned so another item can take its place; the pack indexes stored in
		// other entries are left as they are.
		if( view_id == mPackViewID )
		{
			int equipPos = obj_index;
            int equipCount = fastEquips.size;
            if (equipCount <= 0)
            {
                return ;
            }
            for (int i = 0; i < equipCount; i++)
            {
                if(fastEquips[i].equipPos == equipPos)
                {
                    //如果替换队列下标等于0，立刻刷新
                    if( i == 0)
                    {
                        DoFastEquip();
                    }
                    else
                    {
                        fastEquips.RemoveAt(i);
                    }
                    QueryData(false);

                    break;
                }
            }
		}
	}
	
	public void on_view_object_property( int view_id, int obj_index, int count )
	{
		
	}
	
	public void on_view_object_property_change( int view_id, int obj_index, string name )
	{
        // A property change on a pack or worn item is treated like a new item and evaluated again;
        // a matching UniqueID updates its queue entry instead of adding another.
        on_view_add(view_id, obj_index);
	}
	
	#endregion
}
