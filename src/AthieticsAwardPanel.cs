/*
 * Shows the ranking rewards for the player's level in a scrolling grid. OnCreate requests the
 * rank_reward config, and OnConfigLoaded parses it into the AwardManager. OnShow fetches the
 * reward list for the role's level and refills the grid. OnGridChange renders each row as a rank
 * badge or a title, followed by up to five reward icons. OnHide clears the parsed rank awards from
 * the manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SysUtils;
using com.dorlemex.chosen.structs;


public class AthieticsAwardPanel : IView
{
    private UIGrid mgrid;
    private UIButton mCloseButton; 
    
    private AwardManager mAwardManager = new AwardManager();

	public AthieticsAwardPanel() : base("AthieticsAwardPanel")
	{
        isPop = true;
        isHideMainView = true;
        isShowBlackBg = true;
	}

    public override void OnCreate(object arge)
    {
        SetConfig(ResourceDefine.XMLPath + "rank_reward");
    }

    /**
     * 解析配置
     */
    public override void OnConfigLoaded(VarStore store)
    {
        string configName = store[0] as string;
        TextAsset file = store[1] as TextAsset;
        store.Collect(); 
        if (file != null)
        {
            // Skipped when the asset is missing, which leaves the manager with no rank awards to
            // list.
            mAwardManager.ParseRankAward(file.bytes);
        }
    }
	
	public override void OnStart()
	{
        mCloseButton = this.GetChild<UIButton>("UIFrame/CloseButton");
        mgrid = this.GetChild<UIGrid>("Controll/scrollView/grid");
        mgrid.enabled = true;


        mgrid.BindCustomCallBack(OnGridChange);
        mgrid.StartCustom();
    }

    /// 自定义数据更新回调
    private void OnGridChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        int index = 0;
        RankAwardVo record = item.oData as RankAwardVo;
        if (record == null || record.awardVo == null)
        {
            return;
        }
        AwardVo vo = record.awardVo;
        // mScripts is laid out as rank label, rank sprite, then five reward sprites. index walks
        // that order, so the prefab's script order must match it.
        UILabel lab = item.mScripts[index++] as UILabel;
        UISprite rankImg = item.mScripts[index++] as UISprite;
        // Ranks 1 to 3 use an image named paiming plus the rank, for example paiming2 for rank 2.
        // Higher ranks hide the image and show the localized title text instead.
        if (record.upperRank <= 3)
        {
            rankImg.gameObject.SetActive(true);
            lab.gameObject.SetActive(false);
            rankImg.spriteName = "paiming" + record.upperRank;
        }
        else
        {
            rankImg.gameObject.SetActive(false);
            lab.gameObject.SetActive(true);
            lab.text = TextManager.GetUIString(record.title);
        }

        List<AwardItem> items = UtilTools.AwardVoToList(vo, true);
        if (items != null)
        {

            // Exactly five slots are handled, so rewards past the fifth are not shown and unused
            // slots are hidden. For example, three rewards fill slots 0–2 and hide slots 3 and 4.
            for (int i = 0; i < 5; i++)
            {
                UISprite sprite = item.mScripts[index++] as UISprite;
                if (i < items.Count)
                {
                    AwardItem award = items[i];
                    sprite.gameObject.SetActive(true);
                    PackItemInfo info = null;
                    // Value rewards are looked up by name and amount, and item rewards by item id
                    // and quality.
                    if (award.isValue)
                    {
                        info = Instance.Get<ShowTip>().GetItemInfo(award.name, award.num);
                    }
                    else
                    {
                        info = Instance.Get<ShowTip>().GetItemInfo(award.itemId, award.quality);
                    }
                    if (sprite != null)
                    {
                        ItemObjectShow.SingleItemShow(info,sprite.transform);
                    }
                    
                }
                else
                {
                    sprite.gameObject.SetActive(false);
                }

            }
        }

    }

    public override void OnShow()
    {
        base.OnShow();
        if (ObjectManager.mRole != null)
        {
            // Lists only the rewards for the current role level. The grid is cleared first so
            // reopening does not append duplicates. Nothing changes when there is no role.
            List<RankAwardVo> rankAwards = mAwardManager.GetRankAwardVoList(ObjectManager.mRole.mLevel);
            mgrid.ClearCustomGrid();
            for (int i = 0; i < rankAwards.Count; i++)
            {
                mgrid.AddCustomData(rankAwards[i]);
            }
            mgrid.UpdateCustomView();
        }
    }

    public override void OnHide()
    {
        mAwardManager.ClearRankAward();
        base.OnHide();
    }
    public override void OnClick(GameObject sender, object param)
    {
        if (this.mCloseButton.gameObject == sender)
        {
            Hiding();
        }
    }

    //点击奖励预览
    private void OnClickGridHandler()
    {

    }
    //点击关闭
    private void OnClickCloseButtonHandler()
    {

    }

    public override void OnDestroy()
    {
        mgrid = null;
        mCloseButton = null;
        
        base.OnDestroy();
    }
        
}
