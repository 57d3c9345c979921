using UnityEngine;

public class DailyActivityVo
{
}
