using UnityEngine;

public class ScanQRGetAwardPanel : IView
{
}
