using UnityEngine;

public class ScanQRGetAwardPanel : IView
{
    public ScanQRGetAwardPanel()
        : base("ScanQRGetAwardPanel")
    {
        isPop = true;
    }
}
