using UnityEngine;

public class GuildCrossAreaInfo
{
}
