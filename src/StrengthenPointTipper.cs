/*
 * Computes the equipment strengthen and cast red dots. SetRedPointState_Strength writes the static
 * isShowStrength flag. SetRedPointState_Cast writes isShowCast and then sets ShowRed from both
 * flags, so every trigger calls the two methods in that order. The triggers are pack changes,
 * equipment view and record events, money changes and role level. ShowRedPointHandle also reads
 * the static flags to set the StrengthenPanel tabs when that panel is running.
 */
using ZenvaLor.Interface;

public class StrengthenPointTipper : RedPointTipper
{
	/// <summary>
	/// These are static, so they are shared by all instances and can be read without a tipper
	/// reference.
	/// </summary>
	public static bool isShowStrength = false;   //强化是否可点
	public static bool isShowCast = false;
	public StrengthenPointTipper()
	{
	}

	public void Initialize()
	{
		mRedPointSwitch = ShowRedPointHandle;
		PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
		RoleEquipmentInfo eQuiMgr = Instance.Get<RoleEquipmentInfo>();
		if (eQuiMgr != null)
		{
			if (eQuiMgr.onViewAddDelegate != null)
			{
				eQuiMgr.onViewAddDelegate.AppendCalls(on_RoleView_add);
			}

			if (eQuiMgr.onViewRemoveDelegate != null)
			{
				eQuiMgr.onViewRemoveDelegate.AppendCalls(on_RoleView_remove);
			}

			if (eQuiMgr.onRecordChangeDelegate != null)
			{
				eQuiMgr.onRecordChangeDelegate.AppendCalls(on_RoleView_object_property_change);
			}
		}

		// EquipRecord holds this tipper, so its record callback can recompute both flags.
		recordActors.Add("EquStrengthenRec", new EquipRecord(this, this));

		Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);

		CGameObject mainrole = ObjectManager.mRole;
		if (mainrole != null)
		{
			BindPropManager.BindProp(mainrole, "Level", OnLevelChanged, true);
		}

		OnInit();
	}

	public void OnInit()
	{
		RoleEquipmentInfo eQuiMgr = Instance.Get<RoleEquipmentInfo>();
		if (eQuiMgr == null)
		{
			return;
		}

		// Strength must run first, because Cast combines its result into ShowRed.
		SetRedPointState_Strength();
		SetRedPointState_Cast();
	}

	private void OnLevelChanged(IGameSceneObj sceneObj)
	{
		SetRedPointState_Strength();
		SetRedPointState_Cast();
	}


	public void on_RoleView_add(params object[] args)
	{
		SetRedPointState_Strength();
		SetRedPointState_Cast();
	}

	public void on_RoleView_remove(params object[] args)
	{
		SetRedPointState_Strength();
		SetRedPointState_Cast();
	}

	public void on_RoleView_object_property_change(params object[] args)
	{
		SetRedPointState_Strength();
		SetRedPointState_Cast();
	}

	private class EquipRecord : RedPointRecord
	{
		private StrengthenPointTipper mSpt;

		public EquipRecord(RedPointTipper rpt, StrengthenPointTipper spt) :base(rpt)
		{
			mSpt = spt;
		}

		public override void on_record_single_grid(params object[] args)
		{
			// A call with fewer than three arguments is logged and ignored.
			if (args == null || args.Length < 3)
			{
				LogSystem.LogWarning("on_record_single_grid args error");
				return;
			}

			mSpt.SetRedPointState_Strength();
			mSpt.SetRedPointState_Cast();
		}
	}

	private void SetRedPointState_Strength()
	{
		RoleEquipmentInfo EquipInfo = Instance.Get<RoleEquipmentInfo>();
		if(EquipInfo == null)
		{
			return;
		}

		int curMaterialCount = PackageDataManager.Instance.GetCertainKindItemCount(
							"StrengthenStone", "Item2010001");
		int curMoney = (int)Instance.Get<MoneyData>().MGold;

		int NoneEquipBoxCount = 0;
		// Scans equipment boxes 1 to 11 and stops at the first one that can be strengthened.
		for (int iEquipBoxIndex = 1; iEquipBoxIndex <= 11; ++iEquipBoxIndex)//11件装备只要一件可强化，红点就显示。
		{
			int iLv = EquipInfo.GetEquipBoxLvByIndex(iEquipBoxIndex);
			PackItemInfo pItemInfo = EquipInfo.GetEquipDataByIndex(iEquipBoxIndex);
			if (pItemInfo == null)
			{
				// Empty boxes are counted, and the flag is cleared here only when all 11 are
				// empty.
				NoneEquipBoxCount = NoneEquipBoxCount + 1;
				if (NoneEquipBoxCount == 11)//没有装备
				{
					isShowStrength = false;
				}
				continue;
			}
			int iMaxLv = EquipStrengthenConfiger.GetEquipStrenMaxLv(pItemInfo.itemId, pItemInfo.quality);

			if (iEquipBoxIndex != 11)
			{
				// Each equipped box resets the flag, so it ends true only through the early
				// return. For example, if every equipped box is at its max level, each one fails
				// and the flag stays false.
				isShowStrength = false ;
				if (iMaxLv > iLv)//有装备可以强化
				{
					EquipStrengthenData data = EquipStrengthenConfiger.GetStrengthenInfo(iLv + 1);
					
					// Needs the next level's config entry, at least reqMaterial stones of that
					// kind and at least reqMoney gold.
					if (data != null && curMaterialCount >= data.reqMaterial && (curMoney >= data.reqMoney))//强化条件满足
					{
						isShowStrength = true;
						return;
					}
				}
			}
			else
			{
				IGameSceneObj me = null;
				me = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
				int level = 0;
				// Without a current player, the method returns and leaves isShowStrength as the
				// earlier boxes set it, or as it was before the call if no earlier box was
				// equipped.
				if (me == null)
				{
					return;
				}
				me.QueryPropInt("Level", ref level);

				isShowStrength = false;
				// Box 11 also requires the player's level to exceed the box level, so a box at
				// level 30 with a level-30 player gets no red dot.
				if (iMaxLv > iLv && level > iLv)//有装备可以强化
				{
					EquipStrengthenData data = EquipStrengthenConfiger.GetStrengthenInfo(iLv + 1);

					if (data != null && curMaterialCount >= data.reqMaterial && (curMoney >= data.reqMoney))//强化条件满足
					{
						isShowStrength = true;
						return;
					}
				}
			}
		}
	}

	private void SetRedPointState_Cast() 
	{
		RoleEquipmentInfo eQuiMgr = Instance.Get<RoleEquipmentInfo>();
		if (eQuiMgr == null)
		{
			return;
		}

		// The cast state is decided solely by the equipment manager's own condition check.
		isShowCast = false;
		if (eQuiMgr.IsEquipCanCondition())
		{
			isShowCast = true;
		}

		if (isShowCast || isShowStrength)
		{
			ShowRed = true;
		}
		else
		{
			ShowRed = false;
		}
	}

	private void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
	{
		if (mode == RecordMode.CLEAR)
		{
			return;
		}

		if (unit == null)
		{
			return;
		}


		// Only units with m_flag 0 or 2 trigger a recompute; CLEAR records and null units have
		// already been ignored.
		if (unit.m_flag == 0 || unit.m_flag == 2)
		{
			SetRedPointState_Strength();
			SetRedPointState_Cast();
		}
	}

	private void ShowRedPointHandle(bool active)
	{
		StrengthenPanel iView = GUIManager.GetViewRuning<StrengthenPanel>("StrengthenPanel");
		if (iView != null)
		{
			// The tabs show the separate flags, while main view value 3 gets the combined value.
			iView.SetRedPoint(StrengthenPanel.TABNAME.STRENGTHEN, isShowStrength);
			iView.SetRedPoint(StrengthenPanel.TABNAME.CAST, isShowCast);
		}

		MainViewRedPointManager.SetRedValue(3, active, false);
	}

	public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
	{
		// Only pack views 17 and 18 matter here; every other view is ignored.
		if (sPackViewID != 17 && sPackViewID != 18)
		{
			return;
		}

		switch (updataType)
		{
			case UpdataType.ADD:
			case UpdataType.REMOVE:
			case UpdataType.CHANAGE:
				{
					SetRedPointState_Strength();
					SetRedPointState_Cast();
				}
				break;
		}
	}

	public override void OnClean()
	{
		PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
		Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);
	}
}
