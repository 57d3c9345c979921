using UnityEngine;

public class CVCBalancePanel : IView
{
    public CVCBalancePanel()
        : base("CVCBalancePanel")
    {
        isPop = true;
    }
}
