using UnityEngine;

public class AchievementDataList : BaseVoList
{
}
