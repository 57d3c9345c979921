/*
 * Receives UDP datagrams from one server address and turns them into whole messages for a
 * GameReceiver. Init binds a local endpoint and starts one asynchronous receive. ReceiveCallback
 * starts the next receive after each datagram, so only one receive is pending at a time. Datagrams
 * whose sender address differs from the server IP are dropped. ReceiveData unescapes and frames
 * the accepted bytes. Its buffer and last-byte state carry over between datagrams, so one message
 * may span several datagrams.
 */
namespace ZenvaLor
{
    using ZenvaLor.Interface;
    using System;
    using System.Net;
    using System.Net.Sockets;

    public class GameUdp : IGameUdp
    {
        private UdpClient m_UdpClient;
        private GameReceiver m_GameReceiver;
        /// <summary>
        /// Holds the unescaped bytes of the message in progress; it grows by 0x400 when full and is
        /// never shrunk.
        /// </summary>
        private byte[] m_RecvBuf = new byte[0x2800];
        private IPAddress mServerIPAddr;
        private int m_nRecvCount;
        /// <summary>
        /// Last byte seen; used to spot the 0xee 0xee terminator and the 0xee 0x00 escape, and
        /// reset to 0 after each message.
        /// </summary>
        private byte m_nRecvPrior;

        public GameUdp()
        {
        }

        public void SetGameReceiver(GameReceiver gameReceiver)
        {
            this.m_GameReceiver = gameReceiver;
        }

        public GameReceiver GetGameReceiver()
        {
            return this.m_GameReceiver;
        }
        
        /// <summary>
        /// Returns false without rebinding if a client already exists; after Close it can run
        /// again. Complete messages go to the receiver set by SetGameReceiver.
        /// </summary>
        public bool Init(string strIp, int nPort, string strServerIP)
        {
            if (this.m_UdpClient != null)
            {
                return false;
            }
            this.mServerIPAddr = System.Net.IPAddress.Parse(strServerIP);
            IPEndPoint localEP = IPEndPointTool.GetIPEndPoint(strIp, nPort);
            this.m_UdpClient = new UdpClient(localEP);
            this.StartReceive();
            return true;
        }

        private bool StartReceive()
        {
            if(this.m_UdpClient != null)
            {
                this.m_UdpClient.BeginReceive(new System.AsyncCallback(GameUdp.ReceiveCallback), this);
                return true;
            }
            return false;
        }

        public void Close()
        {
            if(this.m_UdpClient != null)
            {
                this.m_UdpClient.Close();
                this.m_UdpClient = null;
            }
        }

        public static void ReceiveCallback(IAsyncResult ar)
        {
            GameUdp netGameworldUdp = (GameUdp)ar.AsyncState;
            try
            {
                if (netGameworldUdp != null && netGameworldUdp.m_UdpClient != null)
                {
                    IPEndPoint remoteEP = null;
                    byte[] data = netGameworldUdp.m_UdpClient.EndReceive(ar, ref remoteEP);
                    // Only the sender's address is compared with the server IP, not its port.
                    if (remoteEP != null && netGameworldUdp.mServerIPAddr.Equals(remoteEP.Address))
                    {
                        netGameworldUdp.ReceiveData(data, data.Length);
                    }
                    netGameworldUdp.StartReceive();
                }
            }
            catch (System.Exception ex)
            {
                LogSystem.LogError(ex.ToString());
                // Any failure is logged and the receive is restarted, so one bad datagram does not
                // end reception.
                if (netGameworldUdp != null)
                {
                    try
                    {
                        netGameworldUdp.StartReceive();
                    }
                    catch (System.Exception e)
                    {
                        LogSystem.LogError(e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Example: bytes 01 EE 00 02 EE EE store 01 and EE, skip the 00, then store 02 and EE. The
        /// final EE drops that stored EE and delivers 01 EE 02.
        /// </summary>
        private bool ReceiveData(byte[] data, int size)
        {
            for (int i = 0; i < size; i++)
            {
                if (data[i] == 0xee && this.m_nRecvPrior == 0xee)
                {
                    // 包尾 0xee 0xee
                    this.m_nRecvCount = Math.Max(this.m_nRecvCount - 1, 0);
                    // The count was reduced by one because the first terminator 0xee had already
                    // been stored.
                    byte[] message = new byte[this.m_nRecvCount];
                    Array.Copy(this.m_RecvBuf, 0, message, 0, this.m_nRecvCount);
                    this.m_GameReceiver.ReceiveUdpMessage(message, this.m_nRecvCount);
                    this.m_nRecvPrior = 0;
                    this.m_nRecvCount = 0;

                }
                else
                {
                    // A 0x00 after 0xee is dropped, so the stored 0xee stays as data. The prior
                    // byte becomes 0x00, so the next 0xee cannot end the message.
                    if (data[i] == 0x00 && this.m_nRecvPrior == 0xee)
                    {
                        // escaped 0xee byte
                    }
                    else if (m_nRecvCount < m_RecvBuf.Length)
                    {
                        this.m_RecvBuf[this.m_nRecvCount++] = data[i];
                    }
                    else
                    {
                        byte[] newBuf = new byte[this.m_RecvBuf.Length + 0x400];
                        Array.Copy(this.m_RecvBuf, newBuf, this.m_RecvBuf.Length);
                        this.m_RecvBuf = null;
                        this.m_RecvBuf = newBuf;
                        this.m_RecvBuf[this.m_nRecvCount++] = data[i];
                        newBuf = null;
                    }
                    this.m_nRecvPrior = data[i];
                }
            }
            return true;
        }
    }
}
