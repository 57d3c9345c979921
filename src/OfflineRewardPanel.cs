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
                return -1;
            }
            if (color != other.color)
            {
                return other.color.CompareTo(color);
            }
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

    public OfflineRewardPanel() : base("OfflineRewardPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mClose = GetChild("close");
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose != null && sender == mClose)
        {
            Hiding();
        }
    }
}
