/// <summary>
/// The explicit values are not in order: TREASURY_SEEKING is 326, and the RideEquip/Wraithstone
/// members are 203–206.
/// </summary>
public enum ItemSubType
{
	ITEM_TYPE_CALL_BOSS = 325,
	ITEM_TYPE_TREASURY_SEEKING,
	ITEM_CHANGE_SEX = 390,
	ITEM_CHANGEJOB = 410,
	ITEM_CANCELCHANGEJOB = 420,
	ITEM_RideEquipStone = 203,
	ITEM_RideEquipItem,
	ITEM_Wraithstone,
	ITEM_WraithstoneChip
}
