using UnityEngine;

public class ScanQRPanel : IView
{
}
