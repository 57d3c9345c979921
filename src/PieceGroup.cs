/*
 * Holds one slot's state: whether an item was added, by whom, which item ids, a count and three
 * buttons.
 */
using UnityEngine;
using System;

public class PieceGroup
{
    public Boolean isAdded = false;
	public Boolean isAddSelf = false;
	public string strPackItemId = string.Empty;
	public string strAddedItemId = string.Empty;
	public string strAddUser = string.Empty;
	public int nItemCount = 0;
	public UIButton btnAdd = null;
	public UIButton btnRemove = null;
	public UIButton btnItem = null;
}
