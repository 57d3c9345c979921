using UnityEngine;

public class CrossteamspecialskillDataVo
{
}
