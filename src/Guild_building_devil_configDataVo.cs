using UnityEngine;

public class Guild_building_devil_configDataVo
{
}
