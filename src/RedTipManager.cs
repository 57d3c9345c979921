/*
 * Owns the set of red-dot tippers. Initialize hooks the equipment view and record events, then
 * creates and initializes each tipper and keeps it in list_Tippers. The on_* methods pass one
 * event to every tipper in list order. Clean removes the hooks, calls OnClean on each tipper and
 * empties the list. Initialize and Clean must be paired, because each Initialize appends a fresh
 * set of tippers.
 */
using System;
using System.Collections.Generic;

public class RedTipManager
{
	public RedTipManager()
	{
	}

	public void Initialize()
	{
		// The hooks are registered before any tipper exists; until the list fills, the handlers
		// return at their empty-list check.
		RegistDataViewRecordCallBack();

		// Each tipper is initialized before it is added, so its first red state is computed before
		// it receives forwarded events.
		StrengthenPointTipper StrengthPointTipper = new StrengthenPointTipper();
		StrengthPointTipper.Initialize();
		
		list_Tippers.Add(StrengthPointTipper);

		RankPointTipper RankTipper = new RankPointTipper();
		RankTipper.Initialize();

		list_Tippers.Add(RankTipper);

		SkillPointTipper skillTipper = new SkillPointTipper();
		skillTipper.Initialize();

		list_Tippers.Add(skillTipper);

		AwardPointTipper swTipper = new AwardPointTipper();
		swTipper.Initialize();

		list_Tippers.Add(swTipper);

		MailPointTipper mailTipper = new MailPointTipper();
		mailTipper.Initialize();

		list_Tippers.Add(mailTipper);

		NationPointTipper nationTipper = new NationPointTipper();
		nationTipper.Initialize();

		list_Tippers.Add(nationTipper);

		FriendApplyPointTipper friendApplyTipper = new FriendApplyPointTipper();
		friendApplyTipper.Initialize();

		list_Tippers.Add(friendApplyTipper);

        PetPointTipper petTipper = new PetPointTipper();
        petTipper.Initialize();

        list_Tippers.Add(petTipper);

        ClothPointTipper clothTipper = new ClothPointTipper();
        clothTipper.Initialize();

        list_Tippers.Add(clothTipper);

        WingPointTipper wingTipper = new WingPointTipper();
        wingTipper.Initialize();

        list_Tippers.Add(wingTipper);

        GodPointTipper godTipper = new GodPointTipper();
        godTipper.Initialize();

        list_Tippers.Add(godTipper);

	}

	private void RegistDataViewRecordCallBack()
	{
		RoleEquipmentInfo eQuiMgr = Instance.Get<RoleEquipmentInfo>();

		if (eQuiMgr == null)
		{
			return;
		}

		// Each delegate is hooked only if the equipment manager has it. The three hooks map to
		// view add, view remove and the single-grid record handler.
		if (eQuiMgr.onViewAddDelegate != null)
		{
			eQuiMgr.onViewAddDelegate.AppendCalls(on_view_add);
		}

		if (eQuiMgr.onViewRemoveDelegate != null)
		{
			eQuiMgr.onViewRemoveDelegate.AppendCalls(on_view_remove);
		}

		if (eQuiMgr.onRecordChangeDelegate != null)
		{
			eQuiMgr.onRecordChangeDelegate.AppendCalls(on_record_single_grid);
		}
	}

	private void UnRegistDataViewRecordCallBack()
	{
		RoleEquipmentInfo eQuiMgr = Instance.Get<RoleEquipmentInfo>();

		if (eQuiMgr == null)
		{
			return;
		}

		if (eQuiMgr.onViewAddDelegate != null)
		{
			eQuiMgr.onViewAddDelegate.RemoveCalls(on_view_add);
		}

		if (eQuiMgr.onViewRemoveDelegate != null)
		{
			eQuiMgr.onViewRemoveDelegate.RemoveCalls(on_view_remove);
		}

		if (eQuiMgr.onRecordChangeDelegate != null)
		{
			eQuiMgr.onRecordChangeDelegate.RemoveCalls(on_record_single_grid);
		}
	}

	public void Clean()
	{
		// Unhooking first stops equipment events from reaching tippers that are being cleaned.
		UnRegistDataViewRecordCallBack();

		int TipperCount = list_Tippers.Count;

		if (TipperCount <= 0)
        {
			return;
        }

		for (int i = 0; i < TipperCount; i++)
        {
			// Null entries are skipped here, and the list is cleared afterwards regardless.
			if(list_Tippers[i] != null)
			{
				list_Tippers[i].OnClean();
			}
        }

		list_Tippers.Clear();
	}

	/// <summary>
	/// Forwards to the handler of every tipper in order; reached through the equipment manager's
	/// view-add hook.
	/// </summary>
	public void on_view_add(params object[] args)
	{
		if (list_Tippers == null || list_Tippers.Count <= 0)
        {
			return;
        }

		for (int i = 0; i < list_Tippers.Count; i++)
		{
			list_Tippers[i].on_view_add(args);
		}
	}

	public void on_view_remove(params object[] args)
	{
		if (list_Tippers == null || list_Tippers.Count <= 0)
		{
			return;
		}

		for (int i = 0; i < list_Tippers.Count; i++)
		{
			list_Tippers[i].on_view_remove(args);
		}
	}

	/// <summary>
	/// This class doesn't hook this method, nor on_record_add_row or on_record_remove_row; when
	/// called, each forwards to every tipper.
	/// </summary>
	public void on_view_object_property_change(params object[] args)
	{
		if (list_Tippers == null || list_Tippers.Count <= 0)
		{
			return;
		}

		for (int i = 0; i < list_Tippers.Count; i++)
		{
			list_Tippers[i].on_view_object_property_change(args);
		}
	}

	public void on_record_single_grid(params object[] args)
	{
		if (list_Tippers == null || list_Tippers.Count <= 0)
		{
			return;
		}

		for (int i = 0; i < list_Tippers.Count; i++)
		{
			list_Tippers[i].on_record_single_grid(args);
		}
	}

	public void on_record_add_row(params object[] args)
	{
		if (list_Tippers == null || list_Tippers.Count <= 0)
		{
			return;
		}

		for (int i = 0; i < list_Tippers.Count; i++)
		{
			list_Tippers[i].on_record_add_row(args);
		}
	}

	public void on_record_remove_row(params object[] args)
	{
		if (list_Tippers == null || list_Tippers.Count <= 0)
		{
			return;
		}

		for (int i = 0; i < list_Tippers.Count; i++)
		{
			list_Tippers[i].on_record_remove_row(args);
		}
	}

	/// <summary>
	/// Public and iterated by Clean and the forwarders in the order Initialize added the tippers.
	/// </summary>
	public List<RedPointTipper> list_Tippers = new List<RedPointTipper>();
}
