using UnityEngine;

public class MapInfoManager
{
}
