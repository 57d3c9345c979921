using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using SysUtils;
using ZenvaLor.Interface;

namespace ZenvaLor
{
    /// <summary>
    /// The TCP connection to the game server. Each message goes as a 4-byte little-endian length
    /// and then the body. A reading thread queues what arrives; Update, on the game's thread,
    /// tells the callee of connection events and has the receiver dispatch the messages.
    /// </summary>
    public class GameSock : IGameSock
    {
        /// <summary>
        /// A longer length than this is taken as a broken stream and closes the connection.
        /// </summary>
        public const int MAX_MESSAGE_SIZE = 16 * 1024 * 1024;

        private enum SockEvent { Connected, ConnectFail, Closed }

        private ISockCallee mCallee;
        private GameClient mGameClient;
        private GameReceiver mGameReceiver;
        private GameSender mGameSender;
        private GameUdp mGameUdp;
        private TcpClient mClient;
        private NetworkStream mStream;
        private volatile SockState mState = SockState.Idle;
        private readonly Queue<SockEvent> mEvents = new Queue<SockEvent>();
        private readonly object mSendLock = new object();
        private int mGeneration;

        public bool Init(ISockCallee sockcall)
        {
            mCallee = sockcall;
            InitUserSock();
            return true;
        }

        /// <summary>
        /// Starts a fresh mirror, receiver and sender; registered callbacks carry over.
        /// </summary>
        public void InitUserSock()
        {
            GameReceiver old = mGameReceiver;
            mGameClient = new GameClient();
            mGameReceiver = new GameReceiver(mGameClient);
            mGameSender = new GameSender(this);
            if (old != null)
                old.CopyCallBacksTo(mGameReceiver);
            if (mGameUdp != null)
                mGameUdp.SetGameReceiver(mGameReceiver);
        }

        public GameClient GetGameClient()
        {
            return mGameClient;
        }

        public IGameSender GetGameSender()
        {
            return mGameSender;
        }

        public IGameReceiver GetGameReceiver()
        {
            return mGameReceiver;
        }

        public IGameUdp GetGameUdp()
        {
            return mGameUdp;
        }

        /// <summary>
        /// Starts connecting and returns at once; Update later reports OnSockConnected or
        /// OnSockConnectFail. False when the address is empty or a connection is up or starting.
        /// </summary>
        public bool Connect(string addr, int port)
        {
            if (string.IsNullOrEmpty(addr) || port <= 0 || port > 65535)
                return false;
            if (mState == SockState.Connecting || mState == SockState.Connected)
                return false;
            TcpClient client = new TcpClient();
            client.NoDelay = true;
            int generation = Interlocked.Increment(ref mGeneration);
            mClient = client;
            mState = SockState.Connecting;
            Thread thread = new Thread(() => Run(client, addr, port, generation));
            thread.IsBackground = true;
            thread.Name = "GameSock";
            thread.Start();
            return true;
        }

        private void Post(int generation, SockEvent e)
        {
            lock (mEvents)
            {
                if (generation != mGeneration)
                    return;
                if (e == SockEvent.Connected)
                    mState = SockState.Connected;
                else if (e == SockEvent.ConnectFail)
                    mState = SockState.Failed;
                else
                    mState = SockState.Closed;
                mEvents.Enqueue(e);
            }
        }

        private static bool ReadFull(NetworkStream stream, byte[] buf, int count)
        {
            int got = 0;
            while (got < count)
            {
                int n = stream.Read(buf, got, count - got);
                if (n <= 0)
                    return false;
                got += n;
            }
            return true;
        }

        private void Run(TcpClient client, string addr, int port, int generation)
        {
            NetworkStream stream;
            try
            {
                client.Connect(IPEndPointTool.GetIPEndPoint(addr, port));
                stream = client.GetStream();
                lock (mSendLock)
                {
                    if (generation != mGeneration)
                    {
                        client.Close();
                        return;
                    }
                    mStream = stream;
                }
            }
            catch (Exception)
            {
                Post(generation, SockEvent.ConnectFail);
                return;
            }
            Post(generation, SockEvent.Connected);
            try
            {
                byte[] head = new byte[4];
                while (true)
                {
                    if (!ReadFull(stream, head, 4))
                        break;
                    int len = 0;
                    new LoadArchive(head).ReadInt(ref len);
                    if (len < 0 || len > MAX_MESSAGE_SIZE)
                        break;
                    byte[] body = new byte[len];
                    if (!ReadFull(stream, body, len))
                        break;
                    GameReceiver receiver = mGameReceiver;
                    if (generation != mGeneration)
                        return;
                    receiver.ReceiveMessage(body, len);
                }
            }
            catch (Exception)
            {
            }
            Post(generation, SockEvent.Closed);
            client.Close();
        }

        /// <summary>
        /// Writes one message body with its length; false when not connected or the write fails.
        /// </summary>
        public bool Send(byte[] body)
        {
            lock (mSendLock)
            {
                if (mState != SockState.Connected || mStream == null)
                    return false;
                try
                {
                    StoreArchive ar = new StoreArchive();
                    ar.WriteInt(body.Length);
                    byte[] head = ar.GetData();
                    mStream.Write(head, 0, head.Length);
                    mStream.Write(body, 0, body.Length);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Tells the callee of what happened since the last call, then dispatches the messages
        /// that arrived. Call it on the game's thread, once a frame.
        /// </summary>
        public void Update()
        {
            while (true)
            {
                SockEvent e;
                lock (mEvents)
                {
                    if (mEvents.Count == 0)
                        break;
                    e = mEvents.Dequeue();
                }
                // Messages that came before the close are still applied first.
                if (e == SockEvent.Closed && mGameReceiver != null)
                    mGameReceiver.Dispatch();
                if (mCallee == null)
                    continue;
                if (e == SockEvent.Connected)
                    mCallee.OnSockConnected();
                else if (e == SockEvent.ConnectFail)
                    mCallee.OnSockConnectFail();
                else
                    mCallee.OnSockClose();
            }
            if (mGameReceiver != null)
                mGameReceiver.Dispatch();
        }

        public bool Connected()
        {
            return mState == SockState.Connected;
        }

        /// <summary>
        /// Closes the connection without telling the callee; bShutDown first ends the sending
        /// side so the server sees an orderly close. Messages not yet dispatched are dropped.
        /// </summary>
        public bool Disconnect(bool bShutDown)
        {
            TcpClient client;
            lock (mEvents)
            {
                Interlocked.Increment(ref mGeneration);
                client = mClient;
                mClient = null;
                mEvents.Clear();
                if (mState == SockState.Idle)
                    return false;
                mState = SockState.Idle;
            }
            lock (mSendLock)
            {
                try
                {
                    if (bShutDown && client != null && client.Connected)
                        client.Client.Shutdown(SocketShutdown.Send);
                }
                catch (Exception)
                {
                }
                if (client != null)
                    client.Close();
                mStream = null;
            }
            if (mGameReceiver != null)
                mGameReceiver.DropPending();
            return true;
        }

        public SockState GetState()
        {
            return mState;
        }

        /// <summary>
        /// True while a connection is being made, when nothing can be sent yet.
        /// </summary>
        public bool IsNetBlock()
        {
            return mState == SockState.Connecting;
        }

        public bool RegistCallBack(string funcName, CallBack callBack)
        {
            return mGameReceiver != null && mGameReceiver.RegistCallBack(funcName, callBack);
        }

        public bool RemoveCallBack(string funcName)
        {
            return mGameReceiver != null && mGameReceiver.RemoveCallBack(funcName);
        }

        /// <summary>
        /// Opens the UDP channel on the local address strIp and port nPort, taking messages only
        /// from strServerIP. uid names the player to the server and is not needed to open it.
        /// </summary>
        public bool UdpOpen(string uid, string strIp, int nPort, string strServerIP)
        {
            if (mGameUdp == null)
            {
                mGameUdp = new GameUdp();
                mGameUdp.SetGameReceiver(mGameReceiver);
            }
            try
            {
                return mGameUdp.Init(strIp, nPort, strServerIP);
            }
            catch (Exception)
            {
                mGameUdp.Close();
                return false;
            }
        }

        public bool UdpClose()
        {
            if (mGameUdp == null)
                return false;
            mGameUdp.Close();
            return true;
        }
    }
}
