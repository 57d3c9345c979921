/*
 * Shows a pop-up with up to five reward icons. OnCreate asks for a config asset, and when it
 * arrives its bytes fill awardDataManager.mRandomNation, keyed by the strings "1" upward. OnStart
 * binds the title, the close button and five item slots. OnShow hides every slot, then fills and
 * shows one slot per entry. Clicking slot i hands entry i+1 to AwardPanel.ClickItem, and the close
 * button destroys the view.
 */
using UnityEngine;

public class AwardPrompt : IView
{
	private UILabel					mlblTitle;
	private UIButton				mbtnClose;
	/// <summary>
	/// Five slots, looked up by OnStart as children Item0 to Item4; OnShow and OnClick both work
	/// with this count of five.
	/// </summary>
	private UIGridItem[]			mIcons = new UIGridItem[5];
	private AwardDataManager awardDataManager = new AwardDataManager();

	public AwardPrompt() : base("AwardPrompt")
	{
		isPop = true;
		isShowBlackBg = true;
	}

	public override void OnStart()
	{
		mlblTitle  	   = GetChild<UILabel>("back4/Label");
		mbtnClose      = GetChild<UIButton>("closeBtn");

		for (int i=0; i<mIcons.Length; i++)
		{
			mIcons [i] = GetChild<UIGridItem>("Item" + i.ToString());
		}

		GUIManager.NormalAddLayer (this);
	}

	public override void OnShow()
	{
		mlblTitle.text = TextManager.GetUIString("UI19050");
		for (int i = 0; i < 5; i++)
		{
			mIcons[i].gameObject.SetActive(false);
		}

		int size = awardDataManager.mRandomNation.Count;
		if (size > 0)
		{
			for (int i = 0; i < size; i++)
			{
				// Keys start at "1" while slots start at 0, so with three entries the keys "1",
				// "2" and "3" fill slots 0, 1 and 2, and slots 3 and 4 stay hidden.
				AwardPanel.ShowItems (awardDataManager.mRandomNation [(i + 1).ToString()], mIcons [i]);
				mIcons [i].gameObject.SetActive (true);
			}
		}
	}

	public override void OnCreate(object arge)
	{
		SetConfig(ResourceDefine.XMLPath + "Create");
	}

	public override void OnConfigLoaded(VarStore store)
	{
		var config = store[1] as TextAsset;
		store.Collect();
		if (config != null)
		{
			awardDataManager.InitRandomNation(config.bytes);
		}
	}
				
	public override void OnClick(GameObject sender, object param)
	{
		if (sender == mbtnClose.gameObject)
		{
			GUIManager.DestroyView<AwardPrompt>();
		}
		else if (sender == mIcons [0].gameObject)
		{
			AwardPanel.ClickItem (awardDataManager.mRandomNation ["1"]);
		}
		else if (sender == mIcons [1].gameObject)
		{
			AwardPanel.ClickItem (awardDataManager.mRandomNation ["2"]);
		}
		else if (sender == mIcons [2].gameObject)
		{
			AwardPanel.ClickItem (awardDataManager.mRandomNation ["3"]);
		}
		else if (sender == mIcons [3].gameObject)
		{
			AwardPanel.ClickItem (awardDataManager.mRandomNation ["4"]);
		}
		else if (sender == mIcons [4].gameObject)
		{
			AwardPanel.ClickItem (awardDataManager.mRandomNation ["5"]);
		}
	}

	public override void OnDestroy()
	{
		mlblTitle = null;
		mbtnClose = null;
		for (int i = 0; i < mIcons.Length; i++)
		{
			mIcons[i] = null;
		}
		base.OnDestroy();
	}
}
