/*
 * Shows a popup of newly obtained items, built from a server VarList in OnShow. OnStart binds the
 * grid's row callback (OnGridChange) and selection callback (OnSelectGridItem). OnShow parses the
 * items, sorts them by quality and adds pack data to inscription entries from two managers before
 * filling the grid. It also stores uniqueId, countItem and lastNum, which OnClick uses to send the
 * open-box request. Selecting a row opens a tip panel chosen by the item's kind.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NewItemsPrompt : IView
{
	private UIButton mclose;
	
	private UIButton msure;

	///InscriptionContainerManager引用
	private InscriptionContainerManager inscriptionDataManagerObj;
    ///TempPackDataManager引用
    private TempPackDataManager tempPackManagerObj;

    /// <summary>
    /// Filled at construction. OnGridChange indexes it by NewItem.equipType, so every equipType
    /// shown must be a valid index into it.
    /// </summary>
    private string[] _equipNames = InscriptionDataManager.GetEquipNamesByJob();
	private UIButton mopen;
	public string uniqueId = string.Empty;
	/// <summary>
	/// Number of "BoxItem" items with uniqueId in the package. Zero or less hides the open button.
	/// </summary>
	public int countItem;
	/// <summary>
	/// Requested amount, read last in OnShow. OnClick sends it unless it exceeds countItem.
	/// </summary>
	public int lastNum = 0;

	private UIGrid grid;
	
	public NewItemsPrompt () : base("NewItemsPrompt")
	{
		isDefault = true;
		isBgReceiveEvent = true;
		isShowBlackBg = true;
	}
	
	public override void OnDestroy ()
	{
		mopen = null;
		mclose = null;
		msure = null;
        if (grid != null)
        {
            grid.ClearCustomGrid();
            grid = null;
        }
    }
	
	public override void OnStart ()
	{
		mopen = GetChild<UIButton>("open");

		mclose = GetChild<UIButton>("close");
		
		msure = GetChild<UIButton>("sure");

		grid = GetChild<UIGrid>("RoleView/Grid");
		grid.enabled = true;
		grid.BindCustomCallBack(new UIGrid.OnUpdateDataRow(OnGridChange));
		grid.SelectItem = new UIGrid.OnSelectEvent(OnSelectGridItem);
		grid.StartCustom();
	}
	
	public override void OnShow (object data)
	{
		base.OnShow ();

		// VarList layout from index 3: an item count, then itemId, uniqueId and value for each
		// item, then one skipped entry, then uniqueId and lastNum. With 2 items the count is at 3,
		// the items fill 4 to 9, index 10 is skipped, uniqueId is at 11 and lastNum at 12.
		int countV = 3;
	
		SysUtils.VarList varList = data as SysUtils.VarList;
		int idCount = varList.GetInt(countV++);
		List<object> modelList = new List<object> ();
		for (int i = 0; i < idCount; i++) {
			NewItem item = new NewItem();
			item.itemId = varList.GetString(countV++);
			item.uniqueId = varList.GetString(countV++);
			item.value = varList.GetInt(countV++);

			modelList.Add(item);
		}

		// Puts the highest quality first through ItemComparer. List.Sort is not stable, so items
		// of equal quality may swap places.
		modelList.Sort (ItemComparer);


        inscriptionDataManagerObj = Instance.Get<InscriptionContainerManager>();
        if (inscriptionDataManagerObj!=null)
        {
            inscriptionDataManagerObj.QueryViewData();
			if (modelList.Count > 0  && inscriptionDataManagerObj.inscriptionBagDic.Count > 0) {
				// Every bag entry is checked against every item by uniqueId. A match copies
				// mainPackId and equipType; an item with no match keeps 0 in both.
				foreach(KeyValuePair<int,InscriptionBagInfo> inscriptionBagInfo in inscriptionDataManagerObj.inscriptionBagDic)
				{
					for (int i = 0; i < modelList.Count; i++) {
						NewItem tempItem = modelList[i] as NewItem;
						if (tempItem == null)  continue;
						if (tempItem.uniqueId.Equals(inscriptionBagInfo.Value.uniqueID)) {
							tempItem.mainPackId = inscriptionBagInfo.Value.mainPropPack;
							tempItem.equipType = inscriptionBagInfo.Value.equipType;
						}
					}
				}
            }
        }

        // The temp pack is read after the inscription container, so if both hold the same
        // uniqueId, the temp pack's values win.
        tempPackManagerObj = Instance.Get<TempPackDataManager>();
        if (tempPackManagerObj != null)
        {
            tempPackManagerObj.QueryViewData();
            if (modelList.Count > 0 && tempPackManagerObj.mPackInscriptionDataDic.Count > 0)
            {
                foreach (KeyValuePair<int, InscriptionBagInfo> inscriptionBagInfo in tempPackManagerObj.mPackInscriptionDataDic)
                {
                    for (int i = 0; i < modelList.Count; i++)
                    {
                        NewItem tempItem = modelList[i] as NewItem;
                        if (tempItem == null) continue;
                        if (tempItem.uniqueId.Equals(inscriptionBagInfo.Value.uniqueID))
                        {
                            tempItem.mainPackId = inscriptionBagInfo.Value.mainPropPack;
                            tempItem.equipType = inscriptionBagInfo.Value.equipType;
                        }
                    }
                }
            }
        }

        grid.ClearCustomGrid();
		grid.AddCustomDataList (modelList);
		// Skips the one VarList entry between the item list and the box uniqueId.
		countV++;
		uniqueId = varList.GetString(countV++);

		countItem = PackageDataManager.Instance.GetCertainKindItemCount("BoxItem",uniqueId);
		// With no boxes left, the open button is hidden and the sure button is moved to local
		// position (0, -127).
		if(countItem <= 0)
		{
			mopen.gameObject.SetActive(false);
			Vector3 v = new Vector3();
			v.x = 0;
			v.y = -127;
			v.z = 0;
			msure.transform.localPosition = v;
		}

		lastNum = varList.GetInt(countV++);
	}
	
	
	private void GetViewData()
	{

	}
	
	/// <summary>
	/// Sorts by descending quality: higher quality returns -1 so it comes first, and equal quality
	/// returns 0. Both infos are fetched through ShowTip on every comparison.
	/// </summary>
	private int ItemComparer(object x, object y)
	{
		// 首先检查物品品质	
		NewItem first = x as NewItem;
		NewItem second = y as NewItem;
		
		PackItemInfo firstInfo = Instance.Get<ShowTip>().GetItemInfo(first.itemId, first.value);
		PackItemInfo secondInfo = Instance.Get<ShowTip>().GetItemInfo(second.itemId, second.value);
		
		if (firstInfo.quality > secondInfo.quality)
		{
			return -1;
		}
		else if (firstInfo.quality < secondInfo.quality)
		{
			return 1;
		}
		return 0;
	}
	
	public override void OnHide ()
	{
		base.OnHide ();
		grid.ClearCustomGrid();
	}
	
	public override void OnClick (GameObject sender, object param)
	{
		if (sender == mclose.gameObject)
		{
			Hiding ();
		} else if (sender == msure.gameObject) {

			Hiding();
        } else if (sender == mopen.gameObject)
        {
			PackItemInfo Item= PackageDataManager.Instance.GetFirstItemByItemId(uniqueId);
			
			// Sends the smaller of lastNum and countItem; for example, lastNum 5 with countItem 3
			// sends 3. The first package item matching uniqueId supplies the uniqueId and viewid.
			if(lastNum <= countItem)
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, new object[]{6,Item.uniqueId,lastNum,Item.viewid});
			}
			else
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, new object[]{6,Item.uniqueId,countItem,Item.viewid});
			}
		}
	}

	//--------网格多类型处理------------
	/// <summary>
	/// 一份网格物体数据改变的事件。最常用于装备物品Tip面板处理，格子里物品的展示外观
	/// </summary>
	/// <param name="item">Item.</param>
	private void OnGridChange(UIGridItem item)
	{
		// Items whose itemId starts with "Inscription" are drawn here: quality frame hidden, then
		// effect, rarity glow, script, ring and equip-type sprite. All other items go through
		// ItemObjectShow.
		if (item == null) 
			return;
		NewItem itemInfo= item.oData as NewItem;
		if (itemInfo == null)
			return;

		UISprite Quality = IView.GetChild<UISprite>("Quality", item.gameObject);
		Transform effect = IView.GetChild("effect", item.gameObject).transform;
        Transform childEffect = IView.GetChild("Effect", item.gameObject).transform;

        UISprite Script = IView.GetChild<UISprite>("script", item.gameObject);
		UISprite quanSprite = IView.GetChild<UISprite>("quan", item.gameObject);
		UISprite propSprite = IView.GetChild<UISprite>("prop", item.gameObject);
		if (itemInfo.itemId.StartsWith("Inscription")) {
			Quality.gameObject.SetActive (false);
			if (effect != null) {
				InscriptionDataVo inscriptionVO=InscriptionDataManager.GetInscriptionConfigByID(itemInfo.itemId);
				if(inscriptionVO!=null){
					// Children named in effectNames from index 1 up are destroyed before the new
					// effect is made, so redrawing a reused row does not stack effects.
					for (int i = 1; i < InscriptionDataManager.effectNames.Length ; i++) {
						Transform effectTrans = effect.FindChild(InscriptionDataManager.effectNames[i]);
						if (effectTrans != null) {
							DelegateProxy.DestroyObjectImmediate(effectTrans.gameObject);
						}
					}
					UtilTools.InstantiateUIPanelEffect(effect,quanSprite,inscriptionVO.Effect,Vector3.one*120,Vector3.one,null,LayerMask.NameToLayer("UI"),1,1,true);
				}
			}
            //默认光效是关闭的
            if (childEffect != null)
            {
                // A RareMarker of 1 turns the glow on and 0 turns it off; any other value leaves
                // it unchanged. A mainPackId with no pack data counts as 0.
                int currPackId = -1;
                Add_grow_packDataVo currPackData = InscriptionDataManager.GetInscriptionpack(itemInfo.mainPackId);
                if (currPackData != null)
                {
                    currPackId = currPackData.RareMarker;
                }
                else
                {
                    //该法印铭刻库还没有该法印数据则显示后面为0的效果
                    currPackId = 0;
                }
                //如果找到对应主词条的稀有度说明是光效1，否则是光效0
                if (currPackId == 1)
                {
                    childEffect.gameObject.SetActive(true);
                }
                else if (currPackId == 0)
                {
                    childEffect.gameObject.SetActive(false);
                }
            }
            if (Script != null) {
				Script.gameObject.SetActive(true);
				Script.MakePixelPerfect();
			}
			
			if (quanSprite != null) {
				quanSprite.gameObject.SetActive(true);
			}

			if(propSprite != null){
				propSprite.gameObject.SetActive(true);
				propSprite.spriteName = _equipNames[itemInfo.equipType];
			}
		} else {

			PackItemInfo m_ItemInfo = Instance.Get<ShowTip>().GetItemInfo(itemInfo.itemId, itemInfo.value);

			ItemObjectShow.SingleItemShow(m_ItemInfo,item.transform,0,null,false);
		}
	}


	public void OnCallEquipmentTipsPanel(IView view, params object[] args)
	{
		// Runs through GUIManager.CallViewFunc. Anything other than exactly one argument is
		// ignored, and that argument must be a PackItemInfo.
		if (args == null || args.Length != 1)
		{
			return;
		}
		
		PackItemInfo packItemInfo = (PackItemInfo)args[0];
		EquipmentTipsPanel panel = view as EquipmentTipsPanel;
		if (panel != null)
		{
			
			
			panel.InitTipsPanel(packItemInfo, 1);
		}
	}
	
	public void OnCallRuneTipsPanel(IView view, params object[] args)
	{
		// Same argument rule as OnCallEquipmentTipsPanel, but passes 4 to InitTipsPanel instead of
		// 1.
		if (args == null || args.Length != 1)
		{
			return;
		}
		
		PackItemInfo packItemInfo = (PackItemInfo)args[0];
		RuneTipsPanel panel = view as RuneTipsPanel;
		if (panel != null)
		{
			panel.InitTipsPanel(packItemInfo, 4);
		}
	}


	/// <summary>
	/// 点击背包装备，申请查看提示信息处理
	/// </summary>
	public void OnSelectGridItem(int iSelectIndex, bool active, bool select)
	{
		if (!active || !select)
			return;

		if (grid == null) 
			return;
		NewItem itemInfo= grid.GetSelected() as NewItem;
		if (itemInfo == null)
			return;

		//铭刻法印
		if ( itemInfo.itemId.Contains("Inscription")) {
			// Inscription items are matched with Contains here, not StartsWith. Their tip info is
			// built from the row's own data, with pack id and equip type carried in an
			// InscriptionBagInfo.
			InscriptionBagInfo bagInfo=new InscriptionBagInfo();
			bagInfo.mainPropPack=itemInfo.mainPackId;
			bagInfo.equipType=itemInfo.equipType;
			
			PackItemInfo pInfo = new PackItemInfo();
			pInfo.itemId = itemInfo.itemId;
			pInfo.uniqueId = itemInfo.uniqueId;
			pInfo.additional = bagInfo;
			
			if (pInfo != null)
			{
				GUIManager.ShowView<ItemTipPanel>(pInfo);
				GUIManager.CallViewFunc<ItemTipPanel>(OnCallItemTipPanel);
			}




		} else {
			// Other items must still be in the package; a missing item or an empty itemId shows no
			// tip.
			PackItemInfo packItemInfo = PackageDataManager.Instance.GetItemByUID(itemInfo.uniqueId);
			if (packItemInfo == null || packItemInfo.itemId == string.Empty || packItemInfo.itemId == null)
				return;
			
			// Open item and equipment tip views are destroyed before a new tip view is shown.
			if (GUIManager.GetView<ItemTipPanel>("ItemTipPanel") != null)
				GUIManager.DestroyView<ItemTipPanel>();
			if (GUIManager.GetView<EquipmentTipsPanel>("EquipmentTipsPanel") != null)
				GUIManager.DestroyView<EquipmentTipsPanel>();
			
			// "Equipment" and "Fuwen" each get their own panel; any other itemType uses the
			// generic item tip.
			if (packItemInfo.itemType == "Equipment")
			{
				GUIManager.ShowView<EquipmentTipsPanel>();
				GUIManager.CallViewFunc<EquipmentTipsPanel>(OnCallEquipmentTipsPanel, packItemInfo);
			}
			else if (packItemInfo.itemType == "Fuwen")
			{
				GUIManager.ShowView<RuneTipsPanel>();
				GUIManager.CallViewFunc<RuneTipsPanel>(OnCallRuneTipsPanel, packItemInfo);
			}
			else
			{
				GUIManager.ShowView<ItemTipPanel>(packItemInfo);
				GUIManager.CallViewFunc<ItemTipPanel>(OnCallItemTipPanel);
			}
		}


		
	}

	
	public void OnCallItemTipPanel(IView view, params object[] args)
	{
		
		ItemTipPanel panel = view as ItemTipPanel;
		
		if (panel != null)
		{
			panel.SetButtons();
		}
	}

    //----------NewItem类-------------
    private class NewItem
    {
        public string uniqueId;
        public string itemId;
        public int value;
		public int mainPackId;//法印配置id(铭刻库配置)
		/// <summary>
		/// Indexes _equipNames when the row is drawn.
		/// </summary>
		public int equipType;
    }
}
