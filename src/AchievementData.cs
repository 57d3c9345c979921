using UnityEngine;

public class AchievementData
{
}
