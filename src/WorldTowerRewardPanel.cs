using UnityEngine;

/// <summary>
/// 天界试炼奖励: shown when the tower server says a floor's reward is given (sub 4); OnShow gets
/// the floor, whose reward is WorldTowerCfg.GetStageRewardByID.
/// </summary>
public class WorldTowerRewardPanel : IView
{
    private UIButton mclose = null;
    private int mStage = 0;

    public WorldTowerRewardPanel() : base("WorldTowerRewardPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
    }

    public override void OnShow(object args)
    {
        mStage = args is int ? (int)args : 0;
        LogSystem.Log("WorldTowerRewardPanel stage ", mStage, " reward ", WorldTowerCfg.GetStageRewardByID(mStage));
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose != null && sender == mclose.gameObject)
        {
            Hiding();
        }
    }
}
