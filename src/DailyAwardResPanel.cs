/*
 * Shows the reward for reaching one activity-value threshold and lets the player claim it.
 * OnCreate names the daily_award config, and OnConfigLoaded fills awardDataManager's table from
 * its bytes. OnShow takes "value,state", reads that table entry and builds a list of copper,
 * silver, experience and item rewards. It feeds the list to the grid and sets the claim button.
 * Claiming sends the daily-activity message with the value, closes this popup and shows
 * ActivePanel anew.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.dorlemex.chosen.structs;



public class DailyAwardResPanel : IView
{
	public DailyAwardResPanel() : base("DailyAwardResPanel")
	{
		isPop = true;
		isShowBlackBg = true;
		isBgReceiveEvent = true;
	}
	
	private UIButton mbtnClose;
	private UIButton mbtnSure;
	private UILabel mlblDesc;
	private UIGrid mgdItems;
	
	private List<PackItemInfo> mAwardItems = new List<PackItemInfo>();
	
	private string av = string.Empty;
	private string state = string.Empty;
	
	/// <summary>
	/// Holds the award table keyed by activity-value string; it is filled only in OnConfigLoaded,
	/// so OnShow needs the config to have loaded first.
	/// </summary>
	private AwardDataManager awardDataManager = new AwardDataManager();
	
	public override void OnStart()
	{
		mbtnClose = GetChild<UIButton>("close");
		mbtnSure = GetChild<UIButton>("sure");
		mlblDesc = GetChild<UILabel>("back3/Label");
		mgdItems = GetChild<UIGrid>("back3/itemPanel/Grid");
		mgdItems.BindCustomCallBack(UpdateShowItemGrid);
		mgdItems.SelectItem = ClickTabItem;
		mgdItems.StartCustom();
		
		GUIManager.NormalAddLayer(this);
	}
	
	public override void OnCreate(object arge)
	{
		SetConfig( UtilTools.StringBuilder(ResourceDefine.XMLPath, "daily_award") );
	}
	
	public override void OnConfigLoaded(VarStore store)
	{
		// The config text is read from slot 1 of the store before the store is collected.
		TextAsset text = store[1] as TextAsset;
		store.Collect();
		
		if (text != null)
		{
			awardDataManager.InitActivityValueAward(text.bytes);
		}
	}
	
	public override void OnShow (object arge)
	{
		string param = arge as string;
		// The argument must hold at least two comma-separated parts: the activity value used as
		// the table key and the claim state "0", "1" or "2".
		string[] s = param.Split(',');
		av = string.Empty;
		av = s[0];
		state = s[1];
		
		mlblDesc.text = string.Format(TextManager.GetUIString("UI110040"),av);
		LocalAwardData data = new LocalAwardData();
		data = awardDataManager.mActivityValueAward[av];
		
		mAwardItems.Clear();
		if(!string.IsNullOrEmpty(data.strCopper))
		{
			PackItemInfo info = new PackItemInfo();
			string strCooper = "CapitalCopper";
			// A currency amount that does not parse becomes -1, which skips the lookup; an entry
			// is added only if it ends up with a non-empty icon path.
			int copperCount = UtilTools.IntParse(data.strCopper, -1);
			if (copperCount !=-1)
			{
				info = ModuleManager.Instance.Get<ShowTip>().GetItemInfo(strCooper, copperCount);
			}
			if (!string.IsNullOrEmpty(info.iconPath))
			{
				mAwardItems.Add(info);
			}
		}
		if(!string.IsNullOrEmpty(data.strSilver))
		{
			PackItemInfo info = new PackItemInfo();
			string strSilver = "CapitalSilver";
			int silverCount = UtilTools.IntParse(data.strSilver, -1);
			if (silverCount !=-1)
			{
			    info = ModuleManager.Instance.Get<ShowTip>().GetItemInfo(strSilver, silverCount);
			}
			if (!string.IsNullOrEmpty(info.iconPath))
			{
				mAwardItems.Add(info);
			}
		}
		if(!string.IsNullOrEmpty(data.exp) && data.levelSection != 0)
		{
			PackItemInfo info = new PackItemInfo();
			string strExp = "Exp";
			// Experience is tiered by role level: with levelSection 10 and exp "100,200,300,400",
			// level 25 gives box 2 and takes 300, while level 60 gives box 5, past the end, and
			// takes the last value 400. The zero check above keeps this division defined.
			int box = (ObjectManager.mRole.mLevel-1) / data.levelSection;
			string[] exhibition = data.exp.Split(',');
			if(exhibition.Length>=0)
			{
				if (box > exhibition.Length-1)
			    {
				    info = ModuleManager.Instance.Get<ShowTip>().GetItemInfo(strExp, UtilTools.IntParse(exhibition[exhibition.Length-1],0));
			    }
			    else 
			    {
				    info = ModuleManager.Instance.Get<ShowTip>().GetItemInfo(strExp, UtilTools.IntParse(exhibition[box],0));
			    }
			}
			
			if (!string.IsNullOrEmpty(info.iconPath))
			{
				mAwardItems.Add(info);
			}
		}
		
		string itemList = data.itemList;
		
		if(string.IsNullOrEmpty(itemList))
		{
			// An empty item list parses to no pairs, so currency and experience entries still reach
			// the grid and the button state is still set.
			itemList = string.Empty;
		}
		
		// Splitting on both separators flattens "a:2,b:5" into a, 2, b, 5, so even slots are item
		// ids and odd slots their counts; a trailing unpaired id is dropped by the halved loop
		// bound.
		string[] awards = itemList.Split(',',':');
		
		for(int i =0 ;i < awards.Length /2; i++)
		{
			PackItemInfo packItem = new PackItemInfo();
			
			string k = awards[i*2];
			int v = UtilTools.IntParse(awards[i*2+1], -1);
			if ( v != -1 )
			{ 
			 	packItem = ModuleManager.Instance.Get<ShowTip>().GetItemInfo(k,v);
			}
			if(!string.IsNullOrEmpty(packItem.iconPath))
			{
				mAwardItems.Add(packItem);
			}
		}
		
		for(int i = 0;i < mAwardItems.Count;i++)
		{
			mgdItems.AddCustomData(mAwardItems[i]);
		}
		mgdItems.UpdateCustomView();
		
		UILabel text = mbtnSure.transform.FindChild("Label").GetComponent<UILabel>();
		if (text == null)
		{
			return;	
		}
		
		// States 0 and 2 leave the button disabled with different labels; only state 1 enables
		// claiming.
		if (state == "0")
		{
			text.text = string.Format(TextManager.GetUIString("UI110003"));
			mbtnSure.isEnabled = false;
		}
		else if (state == "1")
		{
			text.text = string.Format(TextManager.GetUIString("UI110003"));
			mbtnSure.isEnabled = true;
		}
		else if (state == "2")
		{
			text.text = string.Format(TextManager.GetUIString("UI110004"));
			mbtnSure.isEnabled = false;
		}
	}
	
	public override void OnClick( GameObject sender, System.Object param )
	{
		if (sender == mbtnClose.gameObject)
		{
			GUIManager.DestroyView<DailyAwardResPanel>();
		}
		else if (sender == mbtnSure.gameObject)
		{
			GameCommand.SendCustom( CustomHeader.CLIENT_CUSTOMMSG_DAILY_ACTIVITY, new object[]{1, UtilTools.IntParse(av, 0)});
			GUIManager.DestroyView<DailyAwardResPanel>();
			// An open ActivePanel is destroyed before ShowView, so a new one is created in its
			// place.
			if (GUIManager.HasView<ActivePanel>())
			{
				GUIManager.DestroyView<ActivePanel>();
			}
			GUIManager.ShowView<ActivePanel>();
		}
		else if (sender.name.StartsWith("Item"))
		{
			// The single character after the "Item" prefix is used as the index into mAwardItems,
			// which matches grid order because the grid was filled from that list in order.
			string itemName = sender.name.Substring(4,1);
			int itemIndex = UtilTools.IntParse(itemName, -1);
			if (itemIndex !=-1)
				AwardPanel.ClickItem(mAwardItems[itemIndex]);
			return;
		}
	}
	
	public override void OnDestroy()
	{
		mbtnClose = null;
		mbtnSure = null;
		mlblDesc = null;
		mAwardItems.Clear();
		base.OnDestroy ();
	}
	
	void UpdateShowItemGrid(UIGridItem itemInfo)
	{
		if ( itemInfo == null || itemInfo.oData == null )
		{
			return;
		}
		PackItemInfo info = itemInfo.oData as PackItemInfo;
		if(info == null)	return;
		UILabel lbl = itemInfo.mScripts[0] as UILabel;
		UITexture tex = itemInfo.mScripts[1] as UITexture;
		UISprite sprite = itemInfo.mScripts[2] as UISprite;
		UILabel lblCount = itemInfo.mScripts[3] as UILabel;
		if (lbl == null || tex == null || sprite == null || lblCount == null)
		{
			return;
		}
		lbl.text = LabelTool.Quality( TextManager.GetNameString( info.itemId ), info.quality );
		UtilTools.SetMainTexture(tex, info.iconPath);
		sprite.spriteName = UtilTools.StringBuilder("quality", info.quality.ToString());
		lblCount.text = info.stackNumber.ToString();
	}
	
	void ClickTabItem( int selectedItem, bool active, bool select )
	{
		UIGridItem item = mgdItems.GetCustomGridItem( selectedItem );
		if ( item != null )
		{
			PackItemInfo info = item.oData as PackItemInfo;
			if ( info != null )
			{
				ShowItemInfo( info.itemId );
			}
		}		
	}
	void ShowItemInfo(string itemID)
	{
		// The creation hook is registered before ShowView so the tip panel it creates gets
		// bHideModel set to false.
		GUIManager.CallCreateViewFunc<ItemTipPanel>(OnCallCreateViewFunc);	
		PackItemInfo tipInfo = new PackItemInfo();
		ItemInfo info = ItemManager.GetItemInfo( itemID );
		tipInfo.itemId = itemID;
		tipInfo.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, info.strPhoto);
		tipInfo.quality = info.iColorLevel;
		GUIManager.ShowView<ItemTipPanel>(tipInfo);
	}
	void OnCallCreateViewFunc(IView pView, params object[] args)
	{
		ItemTipPanel item = pView as ItemTipPanel;
		if(item != null)	item.bHideModel = false;
	}
}
