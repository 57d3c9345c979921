/*
 * Shows the rewards for one daily activity type in a popup. OnShow turns the passed type string
 * into a daily entry, splits its comma-separated award field into items and queues each one on the
 * grid. The grid then calls UpdateShowItemGrid to draw every cell. The confirm button closes the
 * view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.dorlemex.chosen.structs;


public class DailyActivityAwardPanel : IView
{
	public DailyActivityAwardPanel() : base("DailyActivityAwardPanel")
	{
		isPop = true;
		isShowBlackBg = true;
		isBgReceiveEvent = true;
	}
	
	private UIButton mbtnSure;
	private UIGrid mgdItems;
	private UILabel title;
	
	private List<PackItemInfo> mAwardItems = new List<PackItemInfo>();
	
	private string av = string.Empty;
	private string state = string.Empty;
	
	public override void OnStart()
	{
		title = GetChild<UILabel>("title/Label");
		mbtnSure = GetChild<UIButton>("sure");
		mgdItems = GetChild<UIGrid>("back3/ScrollView/UIGrid");
		mgdItems.BindCustomCallBack(UpdateShowItemGrid);
		mgdItems.StartCustom();
		GUIManager.NormalAddLayer(this);
	}
	
	/// <summary>
	/// Each grid cell must carry four scripts in this order: name label, icon texture, quality
	/// frame sprite and count label; a cell missing any of them is left blank.
	/// </summary>
	public void UpdateShowItemGrid( UIGridItem item )
	{
		if ( item == null || item.mScripts == null || item.oData == null )
		{
			return;
		}
		PackItemInfo info = item.oData as PackItemInfo;
		if (info == null)
		{
			return;
		}
		
		UILabel lbl = item.mScripts[0] as UILabel;
		UITexture tex = item.mScripts[1] as UITexture;
		UISprite sprite = item.mScripts[2] as UISprite;
		UILabel lblCount = item.mScripts[3] as UILabel;
		
		if (lbl == null || tex == null || sprite == null || lblCount == null)
		{
			return;
		}
		lbl.text = LabelTool.Quality( TextManager.GetNameString( info.itemId ), info.quality );
		UtilTools.SetMainTexture(tex, info.iconPath);
		// A quality of 3, for example, selects the sprite named "quality3".
		sprite.spriteName = UtilTools.StringBuilder("quality", info.quality.ToString());
		lblCount.text = info.stackNumber.ToString();
	}
	
	public override void OnShow (object arge)
	{
		string param = arge as string;
		// A missing or non-numeric argument falls back to type 0.
		int rewardType = UtilTools.IntParse(param, 0);
		title.text = UtilTools.StringBuilder(TextManager.GetUIString(TaskManager.GetDailyByType(rewardType).title), TextManager.GetUIString("UI230015"));
		string reward = TaskManager.GetDailyByType(rewardType).awardthing;
		
		if(string.IsNullOrEmpty(reward))
		{
			return;
		}
		
		string[] awards = reward.Split(',');
		
		for(int i =0 ;i < awards.Length; i++)
		{
			PackItemInfo packItem = new PackItemInfo();
			
			// Every daily award entry is looked up with a count of 1, and only entries that
			// resolve to a non-empty icon path are shown.
			packItem = ModuleManager.Instance.Get<ShowTip>().GetItemInfo(awards[i],1);
			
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
	}
	
	public override void OnClick( GameObject sender, System.Object param )
	{
		if (sender == mbtnSure.gameObject)
		{
			if (GUIManager.HasView<DailyActivityAwardPanel>())
			{
				GUIManager.DestroyView<DailyActivityAwardPanel>();	
			}
		}
	}

	public override void OnDestroy()
	{
		mbtnSure = null;
		mAwardItems.Clear();
		base.OnDestroy ();
	}
}
