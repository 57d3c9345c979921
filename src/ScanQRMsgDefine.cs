/// <summary>
/// The QR-code activity's messages.
/// </summary>
public class ScanQRMsgDefine
{
    // Sub-commands of the server's replies (slot 2), numbered from 0 (chosen: no caller sends one).
    public enum ScanQRCodeServerMsgToClient
    {
        S2C_SUB_MSG_CAN_SHOW = 0,   // 显示扫码图标
        S2C_SUB_MSG_SHOW_NEXT = 1,  // 打开扫码界面(1 扫码, 2 领奖)与图片地址
    }
}
