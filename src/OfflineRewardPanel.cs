/*
 * Shows an OfflineInfo passed to OnShow. It fills the experience and money labels, then three
 * custom grids: the reward items, the units that killed the role and the units it killed. OnStart
 * must run first, because it finds the children and binds the row callbacks. Each fight row binds
 * its own nested item grid to the same item row callback. The close button hides the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 离线奖励: what the role got while offline (experience, money, items), who killed it and whom it
/// killed, as the server's offline reward message gives them (ServerCustom.on_offline_reward).
/// </summary>
public class OfflineRewardPanel : IView
{
    public class offItemInfo : IComparable<offItemInfo>
    {
        public string id = string.Empty;
        public bool bEquip;
        public int color;
        public int count;

        //品质高的在前, 同品质按ID
        public int CompareTo(offItemInfo other)
        {
            if (other == null)
            {
                // A null other sorts after this item.
                return -1;
            }
            if (color != other.color)
            {
                // The comparison is reversed so that higher colors come first: color 5 sorts
                // before color 3.
                return other.color.CompareTo(color);
            }
            // An ordinal compare keeps the order of equal-color items independent of the current
            // culture.
            return string.CompareOrdinal(id, other.id);
        }
    }

    public class Reward
    {
        public int exp;
        public int money;
        public List<offItemInfo> rewardItems = new List<offItemInfo>();
    }

    public class FightUnit
    {
        public string name = string.Empty;
        public int count;
        public List<offItemInfo> items = new List<offItemInfo>();
    }

    public class OfflineInfo
    {
        public Reward reward = new Reward();
        public List<FightUnit> killedInfos = new List<FightUnit>();     //被谁击杀
        public List<FightUnit> killInfos = new List<FightUnit>();       //击杀了谁
    }

    GameObject mClose;
    UILabel mExp;
    UILabel mMoney;
    UIGrid mRewardGrid;
    UIGrid mKilledGrid;
    UIGrid mKillGrid;

    public OfflineRewardPanel() : base("OfflineRewardPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mClose = GetChild("close");
        mExp = GetChild<UILabel>("Exp");
        mMoney = GetChild<UILabel>("Money");
        mRewardGrid = GetChild<UIGrid>("Reward/Grid");
        mRewardGrid.BindCustomCallBack(OnUpdateItemRow);
        mRewardGrid.StartCustom();
        mKilledGrid = GetChild<UIGrid>("Killed/Grid");
        mKilledGrid.BindCustomCallBack(OnUpdateFightRow);
        mKilledGrid.StartCustom();
        mKillGrid = GetChild<UIGrid>("Kill/Grid");
        mKillGrid.BindCustomCallBack(OnUpdateFightRow);
        mKillGrid.StartCustom();
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        OfflineInfo info = arge as OfflineInfo;
        if (info == null)
        {
            // With any other argument, the labels and grids keep whatever they showed before.
            return;
        }
        mExp.text = info.reward.exp.ToString();
        mMoney.text = info.reward.money.ToString();
        // ConvertAll with an identity lambda only retypes the list to List<object> for the grid;
        // each element is still the same object.
        mRewardGrid.UpdateCustomDataList(info.reward.rewardItems.ConvertAll<object>(x => x));
        mKilledGrid.UpdateCustomDataList(info.killedInfos.ConvertAll<object>(x => x));
        mKillGrid.UpdateCustomDataList(info.killInfos.ConvertAll<object>(x => x));
    }

    //物品: 装备带品质, 其它带数量
    void OnUpdateItemRow(UIGridItem item)
    {
        offItemInfo info = item.oData as offItemInfo;
        if (info != null)
        {
            // A single int carries either value, chosen by bEquip: an equipment of color 4 passes
            // 4, and any other item with count 10 passes 10.
            ItemObjectShow.SingleItemShow(Instance.Get<ShowTip>().GetItemInfo(info.id, info.bEquip ? info.color : info.count), item.transform);
        }
    }

    //mScripts: 名字, 次数, 物品列表
    void OnUpdateFightRow(UIGridItem item)
    {
        FightUnit unit = item.oData as FightUnit;
        // Rows without scripts are skipped. Indexes 0 to 2 must hold two labels and a grid, or the
        // casts throw.
        if (unit == null || item.mScripts == null)
        {
            return;
        }
        ((UILabel)item.mScripts[0]).text = unit.name;
        ((UILabel)item.mScripts[1]).text = unit.count.ToString();
        UIGrid items = (UIGrid)item.mScripts[2];
        // The nested grid is bound, started and filled again on every row update, so it always
        // shows this unit's items.
        items.BindCustomCallBack(OnUpdateItemRow);
        items.StartCustom();
        items.UpdateCustomDataList(unit.items.ConvertAll<object>(x => x));
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose != null && sender == mClose)
        {
            Hiding();
        }
    }
}
