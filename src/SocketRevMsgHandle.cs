/// <summary>
/// State of the UDP speed-up channel: true while Game has it open.
/// </summary>
public class SocketRevMsgHandle
{
    public static bool UdpSpeedUpState = false;
}
