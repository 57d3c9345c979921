using UnityEngine;

public class CustomEventIDConstDefine
{
}
