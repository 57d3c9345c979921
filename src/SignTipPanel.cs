/*
 * Shows one sign-in day's reward in a popup and lets the player sign in. OnShow takes a
 * LocalSignInData and sets the date and VIP text. It merges the silver and copper amounts into a
 * "CapitalSilver:x,CapitalCopper:y" string and passes it with the item list to
 * MailPanel.GetAttachmentsInfo. It then clones the template icon once per result in a centered
 * row. The sign button sends the sign-in message only while state is 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.dorlemex.chosen.structs;
public class SignTipPanel : IView
{
   public SignTipPanel() : base("SignTipPanel")
   {
       isPop = true;
       bEarlyZ = true;
       Vector3 temp = Vector3.zero;
	   temp.x = 640;
	   temp.y = 400;
	   maskSize = temp;
       isShowBlackBg = true;
   }
	
	private UISprite mbtnClose;
	private UIButton mbtnSign;
	private UILabel mlblSignDesc;
	private UILabel mlblVipDesc;
	private GameObject mItemsParent;
	private GameObject mItemObj;
	
	List<object> mItems = new List<object>();
	
	LocalSignInData data = new LocalSignInData();
	
	public override void OnStart()
	{
		mbtnClose = GetChild<UISprite>("CloseButton");
		mbtnSign = GetChild<UIButton>("SignButton");
		mItemsParent = GetChild("ItemsDisplay");
		mItemObj = GetChild("ItemsDisplay/IconObj");
		mlblSignDesc = GetChild<UILabel>("ItemsDisplay/SignDesc");
		mlblVipDesc = GetChild<UILabel>("ItemsDisplay/VIPDesc");
	}
	
	public override void OnShow(object arge)
	{
		base.OnShow(arge);
		data = arge as LocalSignInData;
		
		mlblSignDesc.text = string.Format(TextManager.GetUIString("UI110053"), data.date);
		// The VIP line is hidden when the level is empty or "0".
		if(!string.IsNullOrEmpty(data.vipLevel) && data.vipLevel != "0")
		{
			mlblVipDesc.gameObject.SetActive(true);
			mlblVipDesc.text = string.Format(TextManager.GetUIString("UI110054"), data.vipLevel);
		}
		else
		{
		    mlblVipDesc.gameObject.SetActive(false);
		}
		
		string attachments = string.Empty;
		
		if (!string.IsNullOrEmpty(data.strSilver) && string.IsNullOrEmpty(data.strCopper))
		{
			attachments = UtilTools.StringBuilder("CapitalSilver:", data.strSilver);	
		}
		else if(string.IsNullOrEmpty(data.strSilver) && !string.IsNullOrEmpty(data.strCopper))
		{
			attachments = UtilTools.StringBuilder("CapitalCopper:", data.strCopper);
		}else if (!string.IsNullOrEmpty(data.strSilver) && !string.IsNullOrEmpty(data.strCopper))
		{
			attachments = UtilTools.StringBuilder("CapitalSilver:", data.strSilver, ",", "CapitalCopper:", data.strCopper);
		}

		mItems.Clear();
		mItems = MailPanel.GetAttachmentsInfo( attachments, data.itemList);
		
		for(int i = 0; i < mItems.Count; i++)
		{
			// Each clone copies the IconObj template and is parented under ItemsDisplay at unit
			// scale; it is activated only after its icon and click handler are set.
			GameObject itemObj = GameObject.Instantiate(mItemObj) as GameObject;
			
			if(itemObj == null)
			{
				continue;
			}
			itemObj.transform.parent = mItemsParent.transform;
			itemObj.transform.localScale = Vector3.one;
			
			// Naming each clone by its index lets ClickItem parse the name back into a position in
			// mItems.
			itemObj.name = i.ToString();
			
			// Icons sit 120 apart and centered on x = 0: four items land at -180, -60, 60 and 180,
			// and three at -120, 0 and 120 through integer division of the count.
			if (mItems.Count % 2 == 0)
			{
				Vector3 itemPos = Vector3.zero;
				itemPos.x = -0.5f * (mItems.Count - 1 - 2 * i) * 120;
				itemPos.y = 40;
				itemPos.z = 0;
				itemObj.transform.localPosition = itemPos;
			}
			else
			{
				Vector3 itemPos = Vector3.zero;
				itemPos.x = -(mItems.Count / 2 - i) * 120;
				itemPos.y = 40;
				itemPos.z = 0;
				itemObj.transform.localPosition = itemPos;
			}
			
			UIGridItem gridItem = itemObj.GetComponent<UIGridItem>();
			
			if(gridItem == null)
			{
				continue;
			}
			AwardPanel.ShowItems((PackItemInfo)mItems[i], gridItem);
			
			UIEventListener.Get(itemObj).onClick += ClickItem;
			itemObj.SetActive(true);
		}
		
		mbtnSign.isEnabled = data.state == 1;
	}
	
	public override void OnClick( GameObject sender, System.Object param )
	{
		if (sender == mbtnClose.gameObject)
		{
			GUIManager.DestroyView<SignTipPanel>();
		}
		else if (sender == mbtnSign.gameObject)
		{
			// The state is checked again here because the button's enabled flag is set only once,
			// in OnShow.
			if(data.state != 1)
			{
				return;
			}
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SIGN_IN, new object[]{1});
		}
	}
	
	private void ClickItem(GameObject sender)
	{
		// A name that does not parse gives -1, and the click is ignored.
		int index = UtilTools.IntParse(sender.name, -1);
		
		if(index != -1)
		{
			AwardPanel.ClickItem((PackItemInfo)mItems[index]);
		}
	}
	
	public override void OnDestroy()
	{
		mbtnClose = null;
		mbtnSign = null;
		mlblSignDesc = null;
		mlblVipDesc = null;
		mItemsParent = null;
		mItemObj = null;
		
		if(mItems != null)
		{
			mItems.Clear();
		}
		
		data = null;
		
		base.OnDestroy ();
	}
}
