using UnityEngine;

public class GuildTaskVo
{
}
