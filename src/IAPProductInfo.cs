using UnityEngine;

public class IAPProductInfo
{
}
