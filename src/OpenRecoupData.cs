using UnityEngine;

public class OpenRecoupData
{
}
