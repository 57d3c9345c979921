using UnityEngine;

public class Guild_pve_boss_awardDataVo
{
}
