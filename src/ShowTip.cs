/*
 * Builds item display data and opens the matching tip panel for an item id. The id's prefix picks
 * equipment, rune or ordinary item handling. For equipment and runes, the panel is shown first and
 * then filled through a view callback that computes battle ability. Ordinary items go straight to
 * ItemTipPanel with the built info.
 */
using UnityEngine;
using System;

public class ShowTip
{
	enum ItemType
	{
		Equipment = 1,
		Item = 2,
		Fuwen = 3,
	}

	/// <summary>
	/// Ids starting with "Equip" or "Fuwen" are special; any other id counts as an ordinary item.
	/// </summary>
	private ItemType GetItemType( string id )
	{
		if ( id.StartsWith("Equip") )
		{
			return ItemType.Equipment;
		}
		else if ( id.StartsWith("Fuwen") )
		{
			return ItemType.Fuwen;
		}
		return ItemType.Item;
	}

	public PackItemInfo GetItemInfo( string id, int num = 1 )
	{
		// The meaning of num depends on the type: quality for equipment and runes, stack count for
		// items.
		PackItemInfo info = new PackItemInfo();
		info.itemId = id;
		switch( GetItemType( id ) )
		{
			case ItemType.Equipment:
			{						
				info.quality = num;
				EquipItemInfo equipItemInfo = ItemManager.GetEquipItemInfo( id );
				if ( equipItemInfo != null )
				{
					info.iconPath = ItemManager.GetEquipPhotoPath( equipItemInfo );
				}
				// Equipment never stacks, so the count is fixed at 1.
				info.stackNumber = 1;
				break;
			}
			case ItemType.Item:
			{
				info.stackNumber = num;
				ItemInfo item = UtilsProp.GetItemInfo( id, 0 );
				if ( item != null )
				{
					info.iconPath = ResourceDefine.IconItemPath + item.strPhoto;
					// Item quality comes from the item config's colour level, not from num.
					info.quality = item.iColorLevel;
				}
				break;
			}
            case ItemType.Fuwen:
			{						
                info.quality = num;
                RuneConfigInfo configInfo = WingConfigManager.GetRuneConfigByID(id, num);
                if (configInfo != null)
				{
                    // When a rune config is found, the info is replaced by a RuneObjInfo built
                    // from it.
                    info = new RuneObjInfo(configInfo);
                }
				break;
			}
			default:
			break;
		}
		return info;
	}

	public void ShowItemTip( string id, int num )
	{
		if ( GetItemType( id ) == ItemType.Equipment )
		{
			// The panel is created if needed before CallViewFunc, so the callback has a view to
			// fill.
			if (!GUIManager.HasView<EquipmentTipsPanel>())
			{
				GUIManager.ShowView<EquipmentTipsPanel>();
			}			
			GUIManager.CallViewFunc<EquipmentTipsPanel>(On_Equipment_CallTips, new object[]{ id, num });
		}
        else if (GetItemType(id) == ItemType.Fuwen)
		{
			if (!GUIManager.HasView<RuneTipsPanel>())
			{
				GUIManager.ShowView<RuneTipsPanel>();
			}
			GUIManager.CallViewFunc<RuneTipsPanel>(On_Fuwen_CallTips, new object[]{ id, num });
        }
		else
		{
			// An ItemTipPanel that is already open is left as it is and not refreshed with this
			// item.
			if ( !GUIManager.HasView<ItemTipPanel>() )
			{
				GUIManager.ShowView<ItemTipPanel>( GetItemInfo( id, num ) );
			}
		}
	}

	private void On_Equipment_CallTips( IView view, params object[] args )
	{
		if (view == null || args == null || args.Length < 2)return;

		EquipmentTipsPanel panel = view as EquipmentTipsPanel;
		string id = args[0] as string;
		// The second argument must be a boxed int.
		int num = (int)args[1];
		if ( panel == null || string.IsNullOrEmpty( id ) ) return;

		PackItemInfo info = GetItemInfo( id, num );
		if ( info != null )
		{
			info.battleAbility = BattleAbilityCalculator.GetEquipBattleAbility( info, 0 );
			panel.InitTipsPanel( info, 3 );
		}
	}

    private void On_Fuwen_CallTips(IView view, params object[] args)
    {
        if (view == null || args == null || args.Length < 2) return;
        string runeID = args[0] as string;
		int value = (int)args[1];
        RuneTipsPanel runeTipsPanel = view as RuneTipsPanel;
        if (runeTipsPanel != null && !string.IsNullOrEmpty(runeID))
        {
			PackItemInfo info = GetItemInfo( runeID, value );
			info.battleAbility = BattleAbilityCalculator.GetEquipBattleAbility(info, 0);
            runeTipsPanel.InitTipsPanel(info, 6);
        }
    }

	public void ShowItemTip( PackItemInfo item )
	{
		// This overload uses the caller's PackItemInfo as is rather than building one from config.
		if ( item == null ) return;
		if ( GetItemType( item.itemId ) == ItemType.Equipment )
		{
			if (!GUIManager.HasView<EquipmentTipsPanel>())
			{
				GUIManager.ShowView<EquipmentTipsPanel>();
			}
			GUIManager.CallViewFunc<EquipmentTipsPanel>(On_OneParamEquipment_CallTips, new object[]{ item });
		}
        else if (GetItemType(item.itemId) == ItemType.Fuwen)
		{
			if (!GUIManager.HasView<RuneTipsPanel>())
			{
				GUIManager.ShowView<RuneTipsPanel>();
			}			
			GUIManager.CallViewFunc<RuneTipsPanel>(On_OneParamFuwen_CallTips, new object[]{ item });
        }
		else
		{
			if ( !GUIManager.HasView<ItemTipPanel>() )
			{
				GUIManager.ShowView<ItemTipPanel>( item );
			}
		}
	}

	private void On_OneParamEquipment_CallTips( IView view, params object[] args )
	{
		if (view == null || args == null || args.Length < 1)return;
		
		EquipmentTipsPanel panel = view as EquipmentTipsPanel;
		PackItemInfo id = args[0] as PackItemInfo;
		if ( panel == null || id ==null )return;

		if ( id != null )
		{
			// The battle ability is written onto the caller's object.
			id.battleAbility = BattleAbilityCalculator.GetEquipBattleAbility( id, 0);
			panel.InitTipsPanel( id, 3);
		}
	}

	private void On_OneParamFuwen_CallTips(IView view, params object[] args)
	{
		if (view == null || args == null || args.Length < 1)return;

		RuneTipsPanel runeTipsPanel = view as RuneTipsPanel;
		PackItemInfo runeInfo = args[0] as PackItemInfo;
		if (runeTipsPanel != null && runeInfo != null)
		{
			runeInfo.battleAbility = BattleAbilityCalculator.GetEquipBattleAbility(runeInfo, 0);
			runeTipsPanel.InitTipsPanel(runeInfo, 6);
		}
	}
}
