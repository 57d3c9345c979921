using UnityEngine;

public class ScanQRPanel : IView
{
    public ScanQRPanel()
        : base("ScanQRPanel")
    {
        isPop = true;
    }
}
