using UnityEngine;

public class Guild_pve_boss_progressDataList : BaseVoList
{
}
