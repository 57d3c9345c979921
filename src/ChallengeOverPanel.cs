/*
 * Runs the end-of-challenge result screen. OnShow reads boss and normal kill counts, elapsed
 * seconds and a flat list of award id/amount pairs from a VarList starting at position 3, and
 * fills the labels. It then starts a timed reveal. SetGameFinish waits one second, then
 * SetStarOverAni plays the star effects one after another through their completion callbacks.
 * After the last star, a half-second timer starts SetEquipOverAni, which adds the awards to the
 * grid one by one. UpdateChangeItem draws each grid cell from its Item. OnHide cancels both named
 * timers and empties the award list and grid so the next show starts clean.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SysUtils;

public class ChallengeOverPanel : IView
{
	/// <summary>
	/// One award entry; for equipment, OnShowTip uses value as the level instead of the item's
	/// color level.
	/// </summary>
	class Item
	{
		public string itemId;
		public int value;
	}
	UILabel mlabNum;
	UILabel mlabTime;
	UILabel mlabBossNum;
	UIButton mclose;
	UIGrid mgrid;
	
	UnityEngine.GameObject mEquip;

	UISpriteAnimation equipEffect;
	/// <summary>
	/// Three star markers, hidden in OnStart and shown in order as each matching effect finishes.
	/// </summary>
	UnityEngine.GameObject[] mstars = new UnityEngine.GameObject[3];
    UnityEngine.GameObject[] stareffects = new UnityEngine.GameObject[3];

    private UILabel mlbSmallBoss;
    private UILabel mlbBigBoss;
	
	/// <summary>
	/// Filled by OnShow from the server arguments and consumed by SetEquipOverAni; cleared on every
	/// show and hide.
	/// </summary>
	List<Item> awardItems = new List<Item>();
	public ChallengeOverPanel() : base ("ChallengeOverPanel")
    {
        uiFlag = 0x01;
        isDefault = true;
        isHideMainView = true;
	}

	public override void OnStart()
	{
		mlbSmallBoss= GetChild<UILabel>("finish/general/Sprite2/Label");
		mlbBigBoss= GetChild<UILabel>("finish/general/Sprite1/Label");
		equipEffect = GetChild<UISpriteAnimation>("box/EquipPanel/grid/effect");

		mlabNum = GetChild<UILabel>("finish/general/Sprite2/labNum");
		mlabBossNum = GetChild<UILabel>("finish/general/Sprite1/labGNum");
		mlabTime = GetChild<UILabel>("finish/general/Sprite0/labTime");

		mstars[0] = GetChild("finish/general/star0");
		mstars[0].SetActive(false);
		mstars[1] = GetChild("finish/general/star1");
		mstars[1].SetActive(false);
		mstars[2] = GetChild("finish/general/star2");
		mstars[2].SetActive(false);

		mclose = GetChild<UIButton>("close");

        stareffects[0] = GetChild("finish/general/stareffect0");
        stareffects[0].SetActive(false);
        stareffects[1] = GetChild("finish/general/stareffect1");
        stareffects[1].SetActive(false);
        stareffects[2] = GetChild("finish/general/stareffect2");
        stareffects[2].SetActive(false);

		mgrid = GetChild<UIGrid>("box/EquipPanel/grid");
		// UpdateChangeItem becomes the grid's per-cell draw callback; the grid starts empty and
		// receives its data later from SetEquipOverAni.
		mgrid.BindCustomCallBack(UpdateChangeItem);
		mgrid.StartCustom();
		
		mEquip = GetChild("box");
	}

	/// <summary>
	/// A score of 1, 2 or 3 picks UI sound 46, 47 or 48; any other value plays no sound but still
	/// starts the star chain. The award box is moved to y -190 at once, while the stars wait one
	/// second.
	/// </summary>
	void SetGameFinish(int score)
	{
		Vector3 starpoition = UnityEngine.Vector3.zero;
		starpoition.y = 70;

		// Named timer, so OnHide can cancel it if the panel closes before it fires.
		TimerManager.AddTimer("ChallengeOver_FinishStarClip",1.0f,delegate(){
			
			if(score == 1)
			{
				SoundControl.PlayUIAudio(46);
			}
			else if(score == 2)
			{
				SoundControl.PlayUIAudio(47);
			}
			else if(score == 3)
			{
				SoundControl.PlayUIAudio(48);
			}
			SetStarOverAni(0,score);
		});
		Vector3 localPostion = Vector3.zero;
		localPostion.x =0;
		localPostion.y = -190;
		localPostion.z = 0;
		mEquip.transform.localPosition = localPostion;
	}

	public override void OnShow(object arge)
	{
		base.OnShow();
        SetKillLabel();
		SysUtils.VarList args = arge as SysUtils.VarList;
		// Positions 0–2 of the arguments are not read here; the result data starts at position 3.
		int index = 3;
		int killBoss = args.GetInt(index++); 			//杀死了几个boss
		int killNormal = args.GetInt(index++);  		//杀死了几个小怪
		int time = args.GetInt(index++);		//耗时
		// arrlen counts slots, not awards: each award takes two slots (id string, then amount
		// int), so arrlen 6 yields 3 items.
		int arrlen = args.GetInt(index++);		//奖励数组长度
		awardItems.Clear();
		for(int i = 0 ;i < (arrlen/2);i++)	
		{
			Item item = new Item();
			item.itemId = args.GetString(index++);
			item.value = args.GetInt(index++);
			awardItems.Add(item);
		}
		mlabBossNum.text = killBoss.ToString();
		mlabNum.text = killNormal.ToString();

		// Example: 125 seconds gives 2 min 5 s, shown as "02:05"; 100 minutes or more show three
		// digits.
		int mins = time/60;
		int seconds = time%60;
		string strmin = mins.ToString();
		if(mins < 10)
		{
			strmin = UtilTools.StringBuilder("0",strmin);
		}
			
		string strsec = seconds.ToString();
		if(seconds < 10)
		{
			strsec = UtilTools.StringBuilder("0",strsec);
		}

		mlabTime.text = UtilTools.StringBuilder(strmin,":",strsec);
		
		// mstars always has 3 entries, so every star is animated regardless of the kill counts.
		SetGameFinish(mstars.Length);

		// ChallengePanel.OnHide stops its clock only when IsDestroy is true, so the flag is set
		// before destroying that view.
		if(GUIManager.HasView<ChallengePanel>())
        {
			ChallengePanel.IsDestroy = true;
            GUIManager.DestroyView<ChallengePanel>();
        }
	}

	/// <summary>
	/// 星特效
	/// </summary>
	void SetStarOverAni(int index, int score)
	{
        if (this == null)
        {
            return;
        }
        // Each call starts one star effect; its completion callback hides the effect, shows the
        // star and recurses. When index reaches score or 3, the chain ends and the award reveal is
        // scheduled half a second later.
        if (index < score && index < stareffects.Length)
		{
			UISpriteAnimation monaniSpr = stareffects[index].GetComponent<UISpriteAnimation>();
            stareffects[index].SetActive(true);
            monaniSpr.m_callBack = delegate ()
			{
				stareffects[index].SetActive(false);
                mstars[index].SetActive(true);
				SetStarOverAni(++index, score);
			};
		}
		else
		{
            TimerManager.AddTimer("ChallengeOver_EquipSound", 0.5f, OnSecretOverEquipSound);
		}
	}

    void OnSecretOverEquipSound()
    {
        SetEquipOverAni(0, awardItems);
    }

	void UpdateChangeItem(UIGridItem griditem)
	{
		if(griditem == null)
		{
			return;
		}

		// oData is the Item passed to AddCustomData in SetEquipOverAni.
		Item oData =  griditem.oData as Item;
        PackItemInfo tmpPackItemInfo = Instance.Get<ShowTip>().GetItemInfo(oData.itemId, oData.value);
        ItemObjectShow.SingleItemShow(tmpPackItemInfo, griditem.transform);
	}

	void OnShowTip(UnityEngine.GameObject go)
	{
		UIGridItem griditem = go.GetComponent<UIGridItem>();
		Item mItem = griditem.oData as Item;
		ItemInfo itemInfo = UtilsProp.GetItemInfo(mItem.itemId, 0);
		if(itemInfo == null)
		{
			return;
		}
		
		int lvl = 0;
		if(itemInfo.type == ItemInfo.Type.Equip)
		{
			lvl = mItem.value;
		}
		else
		{
			lvl = itemInfo.iColorLevel;
		}
		
		Instance.Get<ShowTip>().ShowItemTip(mItem.itemId, lvl);
	}

	/// <summary>
	/// For the first eight awards, the effect is moved to column index * cellWidth, the item is
	/// added, and the next step waits for the effect's completion callback. From the ninth award
	/// on, items are added at once by direct recursion. An empty list ends immediately.
	/// </summary>
	void SetEquipOverAni(int index, List<Item> list)
	{
		if(index < list.Count)
		{
			if (index < 8)
			{
				SoundControl.PlayUIAudio(49);
				equipEffect.gameObject.SetActive(true);
				Vector3 localPosition = Vector3.zero;
				localPosition.x = index * mgrid.cellWidth;
				equipEffect.transform.localPosition = localPosition;

				Item item = list[index];
				mgrid.AddCustomData(item);
				mgrid.UpdateCustomView();
				equipEffect.Replay();
				equipEffect.m_callBack = delegate ()
				{
					equipEffect.gameObject.SetActive(false);
					SetEquipOverAni(++index, list);
				};
			}
			else
			{
				Item item = list[index];
				mgrid.AddCustomData(item);
				mgrid.UpdateCustomView();
				SetEquipOverAni(++index, list);
			}
		}
	}

	void SetGreyColor(UISprite sprite, bool change)
	{
		if(change)
		{
			sprite.color = Color.white;
		}
		else
		{
			sprite.color = Color.black;
		}
	}
	
	public override void OnHide()
	{
		base.OnHide();
        awardItems.Clear();
        mgrid.ClearCustomGrid();
		// Cancelling both timers keeps pending star or award steps from running on a hidden panel.
		TimerManager.DestroyTimer("ChallengeOver_FinishStarClip");
		TimerManager.DestroyTimer("ChallengeOver_EquipSound");

        if (GUIManager.mbShowCG)
            GUIManager.ShowSceneCG(false);
	}
	
	public override void OnClick (GameObject sender ,object param)
	{
		if(sender == mclose.gameObject)
		{
			// Sends the treasure custom message with argument 4; the panel does not hide itself
			// here.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NEW_TREASURE,4);
		}
	}

    private void SetKillLabel()
    {
        SceneMode sceneMode = NationData.GetSceneMode();
        if (sceneMode == SceneMode.LimitScene)
        {
            mlbSmallBoss.text = TextManager.GetUIString("limitPet_heXie_7");
            mlbBigBoss.text = TextManager.GetUIString("limitPet_heXie_8");
        }
        else
        {
            mlbSmallBoss.text = TextManager.GetUIString("UI_pet_challenge_16");
            mlbBigBoss.text = TextManager.GetUIString("UI_pet_challenge_17");

        }
    }

	public override void OnDestroy()
	{
		mlabNum = null;
		mlabTime = null;
		mlabBossNum = null;
		for(int i = 0;i < mstars.Length;i++)
		{
			mstars[i] = null;
		}
		mstars = null;
		mclose = null;
		mgrid = null;
		mEquip = null;
		for (int i = 0; i < stareffects.Length; i++)
		{
            stareffects[i] = null;
        }
        if (awardItems != null)
        {
            awardItems.Clear();
        }

        equipEffect = null;
        stareffects = null;
        mlbSmallBoss = null;
        mlbBigBoss = null;
        base.OnDestroy();
	}
}
