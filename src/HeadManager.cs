using UnityEngine;

public class HeadManager
{
}
