/*
 * Shows a pop-up list of rank rewards. OnCreate asks for the "rank_reward" config, and
 * OnConfigLoaded parses the loaded text asset into mAwardManager. OnStart binds OnGridChange as
 * the grid's per-item callback. OnShow fills the grid with the RankAwardVo entries returned for
 * the player's level, and the grid calls OnGridChange to draw each row. OnHide calls
 * ClearRankAward on that same manager, and the close button hides the panel.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using com.dorlemex.chosen.structs;

public class AchieticsAwardPanel : IView
{
    /// <summary>
    /// Holds the parsed reward table: it is filled in OnConfigLoaded and read in OnShow.
    /// </summary>
    AwardManager mAwardManager = new AwardManager();
    UIGrid mgrid;
    UIButton mCloseButton;

    public AchieticsAwardPanel() : base("AchieticsAwardPanel")
    {
        isPop = true;

        isHideMainView = true;
        isShowBlackBg = true;
    }

    public override void OnCreate(object arge)
    {
        SetConfig(UtilTools.StringBuilder(ResourceDefine.XMLPath, "rank_reward"));
    }

    //文件更新完成回调
    public override void OnConfigLoaded(VarStore store)
    {
        // The asset is taken from slot 1 of the store into a local before store.Collect runs;
        // nothing is parsed when the cast gives null.
        TextAsset textAsset = store[1] as TextAsset;
        store.Collect();
        if (textAsset != null)
        {
            mAwardManager.ParseRankAward(textAsset.bytes);
        }
    }

    #region 初始化显示
    public override void OnStart()
    {
        mCloseButton = GetChild<UIButton>("UIFrame/CloseButton");
        mgrid = GetChild<UIGrid>("Controll/scrollView/grid");
        mgrid.enabled = true;
        mgrid.BindCustomCallBack(OnGridChange);
        mgrid.StartCustom();
    }

    /// <summary>
    /// item.mScripts is read in a fixed order: slot 0 is the title label, slot 1 the rank sprite
    /// and slots 2 to 6 the five reward icons. index walks through them in that order, so the row
    /// prefab must keep its script list in this layout.
    /// </summary>
    void OnGridChange(UIGridItem item)
    {
        if (item == null)
            return;
        int index = 0;
        RankAwardVo rankAward = item.oData as RankAwardVo;
        if (rankAward == null || rankAward.awardVo == null)
            return;
        AwardVo awardVo = rankAward.awardVo;

        UILabel mName = item.mScripts[index++] as UILabel;
        UISprite mRank = item.mScripts[index++] as UISprite;
        // Ranks 1 to 3 replace the title with a sprite whose name is built from "paiming" and the
        // rank. Higher ranks hide that sprite and show the localized title instead.
        if (rankAward.upperRank <= 3)
        {
            mRank.gameObject.SetActive(true);
            mName.gameObject.SetActive(false);
            mRank.spriteName = UtilTools.StringBuilder("paiming", rankAward.upperRank);
        }
        else
        {
            mRank.gameObject.SetActive(false);
            mName.gameObject.SetActive(true);
            mName.text = TextManager.GetUIString(rankAward.title);
        }

        // When ToList returns null, the five reward slots keep whatever they showed before.
        List<AwardItem> awards = awardVo.ToList(true);
        if (awards != null)
        {
            // Exactly five slots are drawn. With 3 awards, slots 0 to 2 show icons and slots 3 and
            // 4 are hidden; awards past the fifth are not shown.
            for (int i = 0; i < 5; i++)
            {
                UISprite itemSprite = item.mScripts[index++] as UISprite;

                if (i < awards.Count)
                {
                    AwardItem award = awards[i];
                    itemSprite.gameObject.SetActive(true);

                    PackItemInfo aInfo = null;
                    // Value-type rewards are looked up by name and amount, and item rewards by
                    // item id and quality.
                    if (award.isValue)
                    {
                        aInfo = Instance.Get<ShowTip>().GetItemInfo(award.name, award.num);
                    }
                    else
                    {
                        aInfo = Instance.Get<ShowTip>().GetItemInfo(award.itemId, award.quality);
                    }

                    if (itemSprite != null)
                    {
                        ItemObjectShow.SingleItemShow(aInfo, itemSprite.transform, 0);
                    }
                }
                else
                {
                    itemSprite.gameObject.SetActive(false);
                }
            }
        }
    }
    #endregion 初始化显示

    #region 生命周期
    public override void OnShow()
    {
        base.OnShow();
        // Nothing is listed when there is no role, since the level that selects the rewards comes
        // from it.
        if (ObjectManager.mRole != null)
        {
            List<RankAwardVo> awards = mAwardManager.GetRankAwardVoList(ObjectManager.mRole.mLevel);

            // Clearing first keeps a repeated OnShow from appending the same entries twice. The
            // view is refreshed once, after all entries are added.
            mgrid.ClearCustomGrid();
            for (int i = 0; i < awards.Count; ++i)
            {
                mgrid.AddCustomData(awards[i]);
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
        if (mCloseButton.gameObject == sender)
        {
            Hiding();
        }
    }
    #endregion 生命周期

    #region Click
    void OnClickGridHandler()
    {

    }
    void OnClickCloseButtonHandler()
    {
    }
    #endregion Click

    public override void OnDestroy()
    {
        mgrid = null;
        mCloseButton = null;
        base.OnDestroy();
    }
}
