using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 鲜花排行奖励: the award view of the flower boards; OnShow gets 1 for the send board and 2 for
/// the receive board, and the page of that board is shown ("Send", "Get") with the board's rank
/// rewards for the role's level (send_flower_rank_reward, get_flower_rank_reward: the form of
/// the arena's rank_reward, read by AwardManager), a row a rank range.
/// </summary>
public class FlowerRankAwardPanel : IView
{
    private const string SendConfig = "send_flower_rank_reward";
    private const string GetConfig = "get_flower_rank_reward";

    private UIButton mclose = null;
    private GameObject mSendPage = null;
    private GameObject mGetPage = null;
    private UIGrid mgrid = null;
    private AwardManager mSendAwards = new AwardManager();
    private AwardManager mGetAwards = new AwardManager();

    public FlowerRankAwardPanel() : base("FlowerRankAwardPanel")
    {
        isPop = true;
    }

    public override void OnCreate(object arge)
    {
        SetConfig(ResourceDefine.XMLPath + SendConfig);
        SetConfig(ResourceDefine.XMLPath + GetConfig);
    }

    public override void OnConfigLoaded(VarStore store)
    {
        string configName = store[0] as string;
        TextAsset file = store[1] as TextAsset;
        store.Collect();
        if (file != null)
        {
            (configName.EndsWith(SendConfig) ? mSendAwards : mGetAwards).ParseRankAward(file.bytes);
        }
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
        mSendPage = GetChild("Send");
        mGetPage = GetChild("Get");
        mgrid = GetChild<UIGrid>("scrollView/grid");
        mgrid.BindCustomCallBack(ShowAwardRow);
        mgrid.StartCustom();
    }

    public override void OnShow(object args)
    {
        int board = args is int ? (int)args : 1;
        if (mSendPage != null)
        {
            mSendPage.SetActive(board == 1);
        }
        if (mGetPage != null)
        {
            mGetPage.SetActive(board == 2);
        }
        ShowAwards(mgrid, board == 2 ? mGetAwards : mSendAwards);
    }

    /// <summary>
    /// The rank rewards for the role's level, a row each.
    /// </summary>
    public static void ShowAwards(UIGrid grid, AwardManager awards)
    {
        grid.ClearCustomGrid();
        if (ObjectManager.mRole != null)
        {
            List<RankAwardVo> rankAwards = awards.GetRankAwardVoList(ObjectManager.mRole.mLevel);
            for (int i = 0; i < rankAwards.Count; i++)
            {
                grid.AddCustomData(rankAwards[i]);
            }
        }
        grid.UpdateCustomView();
    }

    /// <summary>
    /// A rank reward row: its ranks (a medal for each of the first three, else the range) and three
    /// reward slots, as the arena's award view shows them.
    /// </summary>
    public static void ShowAwardRow(UIGridItem item)
    {
        RankAwardVo record = item != null ? item.oData as RankAwardVo : null;
        if (record == null || record.awardVo == null)
        {
            return;
        }
        int index = 0;
        UILabel lab = item.mScripts[index++] as UILabel;
        UISprite rankImg = item.mScripts[index++] as UISprite;
        bool medal = record.upperRank <= 3 && record.lowerRank == record.upperRank;
        rankImg.gameObject.SetActive(medal);
        lab.gameObject.SetActive(!medal);
        if (medal)
        {
            rankImg.spriteName = "paiming" + record.upperRank;
        }
        else
        {
            lab.text = UtilTools.StringBuilder(record.upperRank, "-", record.lowerRank);
        }

        List<AwardItem> items = UtilTools.AwardVoToList(record.awardVo, true);
        for (int i = 0; i < 3; i++)
        {
            UISprite sprite = item.mScripts[index++] as UISprite;
            sprite.gameObject.SetActive(i < items.Count);
            if (i < items.Count)
            {
                AwardItem award = items[i];
                // Value rewards by name and amount, equipment by its quality, items by their count.
                int num = award.type == AwardItem.AwardType.Equip ? award.quality : award.num;
                PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(award.isValue ? award.name : award.itemId, num);
                ItemObjectShow.SingleItemShow(info, sprite.transform);
            }
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose != null && sender == mclose.gameObject)
        {
            Hiding();
        }
    }
}
