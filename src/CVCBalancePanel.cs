using UnityEngine;

public class CVCBalancePanel : IView
{
}
