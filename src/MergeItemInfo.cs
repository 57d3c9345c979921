using UnityEngine;

public class MergeItemInfo
{
}
