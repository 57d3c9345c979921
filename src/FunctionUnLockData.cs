using UnityEngine;

public class FunctionUnLockData
{
}
