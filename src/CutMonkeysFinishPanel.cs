/*
 * Shows the result screen of the monkey mini game. GameFinish reads a server message (a VarList)
 * into experience, money, prize item, total score and per-kind monkey counts. ItemShow then writes
 * them into the widgets found in OnStart, so OnStart must have run before GameFinish. Each kind
 * count is shown against the spawn total that CutMonkeysPanel keeps in its static fields. Pressing
 * the button plays a click sound, restores the current scene's background music when its config
 * names one, and destroys the panel.
 */
using System.Collections.Generic;
using SysUtils;
using UnityEngine;
/// <summary>
/// 小游戏结束界面
/// </summary>
public class CutMonkeysFinishPanel : IView
{
	/// <summary>
	/// Maps monkey kind to count. Every GameFinish call clears and refills it, and ItemShow
	/// displays only kinds 1 to 3.
	/// </summary>
	public System.Collections.Generic.Dictionary<int,int> mMonkeysInfo = new System.Collections.Generic.Dictionary<int, int>(); 
	private UnityEngine.Transform itemObj;
	private UISprite solt ;
	private UILabel mLabel1;
	private UILabel mLabel2;
	private UILabel mLabel3;
	private UILabel mLabel4;
	private UILabel mExp;
	private UILabel mMoney;
	private UIButton mButton;
	public long lExp;
	public long lMoney;
	public int iThings = 0;
	public string strThings = string.Empty;
	public int iTotalScore = 0;
	
	public static int iHoubingtotal;
	public static int iHouwangtotal;
	public CutMonkeysFinishPanel()
				:base("CutMonkeysFinishPanel")
	{
		isPop = false;
		isHideMainView = true;
		bFullScreenView = true;
	}

    public static int iHouzaitotal = 0;

    public override void OnStart()
    {
		solt = GetChild<UISprite>("BG/thing/Solt");
		itemObj = GetChild("BG/thing/Solt").transform;

		mLabel1 = GetChild<UILabel>("BG/score/label1");
		mLabel2 = GetChild<UILabel>("BG/houzai/label2");
		mLabel3 = GetChild<UILabel>("BG/houbing/label3");
		mLabel4 = GetChild<UILabel>("BG/houwang/label4");
		mExp = GetChild<UILabel>("BG/award/exp/Label");
		mMoney = GetChild<UILabel>("BG/award/money/Label");
		mButton = GetChild<UIButton>("BG/Button");
		base.OnStart();
    }
	
	private int flag = 1;
    public override void OnShow()
    {
		SoundControl control = Instance.Get<SoundControl>();
		control.StopMusicBack();
		// The result sound is attached to the main camera, so it is skipped when no camera is
		// tagged as main.
		if(Camera.main != null){
			control.PlayObjectAudio(Camera.main.gameObject,flag.ToString());
		}
		FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.FIRWWORKS,-1);
		base.OnShow();
    }

    public override void OnHide()
    {
        base.OnHide();
    }
    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
		if(sender == mButton.gameObject)
		{
			SoundControl.PlayUIAudio(1);
			SoundControl control = Instance.Get<SoundControl>();
			string resource = string.Empty;
			// Restores the music of the current scene before closing. If no scene config is found,
			// the panel is closed without restoring the music.
			GameSceneManager.mScene.QueryPropString("Resource",ref resource);
			SceneConfigInfo info = SceneConfigManager.GetCameraInfo(resource);
			if(info == null)
			{
				GUIManager.DestroyView<CutMonkeysFinishPanel>();
				return ;
			}
			if(!string.IsNullOrEmpty(info.strBgMusic))
			{
				control.PlayObjectAudio(Camera.main.gameObject,info.strBgMusic);
			}
			GUIManager.DestroyView<CutMonkeysFinishPanel>();
		}
        base.OnClick(sender, param);
    }

    /// <summary>  打完猴子后的物品领取  </summary>
	public void GameFinish(VarList args)
	{
		if(args == null)
		{
			return;
		}
		// Values are read from position 3 on, in fixed order: exp and money as 64-bit numbers, the
		// prize item id string, the prize count, the total score, then kind/count pairs to the end
		// of the list.
		int index =3;
		
		/// <summary>
		/// 先清除原来的数据
		/// </summary>
		if(mMonkeysInfo != null)
		{
			mMonkeysInfo.Clear();
		}
		lExp = args.GetInt64(index++);
		lMoney = args.GetInt64(index++);
		strThings = args.GetString(index++);
		iThings = args.GetInt(index++);
		iTotalScore = args.GetInt(index++);
		// Each loop step consumes two entries, and a kind seen twice keeps the later count.
		// Example: pairs 1,8,3,2 give {1:8, 3:2}, so label2 shows "8/" plus
		// CutMonkeysPanel.iCount1 and label3 keeps its earlier text.
		while(index < args.GetCount())
		{
			int monkeyKind = args.GetInt(index++);
			int monkeyCount = args.GetInt(index++);
			if(!mMonkeysInfo.ContainsKey(monkeyKind))
			{
				mMonkeysInfo.Add(monkeyKind,monkeyCount);
			}
			else
			{
				mMonkeysInfo[monkeyKind] = monkeyCount;
			}
		}
		ItemShow();
	}
	
	private void ItemShow()
	{
		mLabel1.text = iTotalScore.ToString();
		if(mMonkeysInfo.ContainsKey(1))
		{
			mLabel2.text = mMonkeysInfo[1].ToString()+"/"+CutMonkeysPanel.iCount1;
		}
		if(mMonkeysInfo.ContainsKey(2))
		{
			mLabel3.text = mMonkeysInfo[2].ToString()+"/"+CutMonkeysPanel.iCount2;
		}
		if(mMonkeysInfo.ContainsKey(3))
		{
			mLabel4.text = mMonkeysInfo[3].ToString()+"/"+CutMonkeysPanel.iCount3;
		}
		mExp.text = lExp.ToString();
		mMoney.text = lMoney.ToString();
		
		PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(strThings,iThings);
		// The item is drawn before the zero-count check, so the slot is filled even when it is
		// then hidden.
		ItemObjectShow.SingleItemShow(info, itemObj,0,null,false,0f,0f);
		
		if(iThings == 0)//未中奖
		{
			solt.gameObject.SetActive(false);
    }
	}
	
	/// <summary>
	/// Drops the widget references and empties the count map, so the destroyed panel keeps no links
	/// to its UI objects.
	/// </summary>
	public override void OnDestroy()
    {
        solt = null;
	    mLabel1 = null;
	    mLabel2 = null;
	    mLabel3 = null;
	    mLabel4 = null;
	    mExp = null;
	    mMoney = null;
	    mButton = null;
	    itemObj = null;

	    if (mMonkeysInfo != null)
	    {
	        mMonkeysInfo.Clear();
	    }
        base.OnDestroy();
    }
}
