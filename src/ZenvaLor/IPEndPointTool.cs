using System.Net;

namespace ZenvaLor
{
    /// <summary>
    /// Builds an end point from an address or host name and a port.
    /// </summary>
    public class IPEndPointTool
    {
        /// <summary>
        /// An empty address gives any local address; a host name is resolved to its first IPv4
        /// address.
        /// </summary>
        public static IPEndPoint GetIPEndPoint(string strIp, int nPort)
        {
            IPAddress address;
            if (string.IsNullOrEmpty(strIp))
                address = IPAddress.Any;
            else if (!IPAddress.TryParse(strIp, out address))
            {
                address = IPAddress.Loopback;
                foreach (IPAddress a in Dns.GetHostAddresses(strIp))
                {
                    if (a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        address = a;
                        break;
                    }
                }
            }
            return new IPEndPoint(address, nPort);
        }
    }
}
