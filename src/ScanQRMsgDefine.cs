using UnityEngine;

public class ScanQRMsgDefine
{
}
