using UnityEngine;

public class RewardChargePanel : IView
{
}
