using UnityEngine;

public class CMapInfo
{
}
