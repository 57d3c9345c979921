using UnityEngine;

public class RewardChargePanel : IView
{
    public RewardChargePanel()
        : base("RewardChargePanel")
    {
        isPop = true;
    }
}
