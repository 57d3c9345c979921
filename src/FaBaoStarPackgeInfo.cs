using UnityEngine;

public class FaBaoStarPackgeInfo
{
}
