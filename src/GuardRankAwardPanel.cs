using UnityEngine;

/// <summary>
/// 军衔排行奖励: the award view that the rank view's award button opens over it (the nation guard
/// board): the board's rank rewards for the role's level (nation_guard_rank_reward, the form of the
/// arena's rank_reward), a row a rank range, as the flower boards' award view shows them.
/// </summary>
public class GuardRankAwardPanel : IView
{
    private UIButton mclose = null;
    private UIGrid mgrid = null;
    private AwardManager mAwards = new AwardManager();

    public GuardRankAwardPanel() : base("GuardRankAwardPanel")
    {
        isPop = true;
    }

    public override void OnCreate(object arge)
    {
        SetConfig(ResourceDefine.XMLPath + "nation_guard_rank_reward");
    }

    public override void OnConfigLoaded(VarStore store)
    {
        TextAsset file = store[1] as TextAsset;
        store.Collect();
        if (file != null)
        {
            mAwards.ParseRankAward(file.bytes);
        }
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
        mgrid = GetChild<UIGrid>("scrollView/grid");
        mgrid.BindCustomCallBack(FlowerRankAwardPanel.ShowAwardRow);
        mgrid.StartCustom();
    }

    public override void OnShow()
    {
        FlowerRankAwardPanel.ShowAwards(mgrid, mAwards);
    }

    public override void OnShow(object args)
    {
        OnShow();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose != null && sender == mclose.gameObject)
        {
            Hiding();
        }
    }
}
