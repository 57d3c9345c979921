/*
 * Runs GameSock against a real loopback listener and checks the framing in both directions. A
 * frame is a four-byte length written by StoreArchive, followed by a body of that many bytes. The
 * socket reports connection events to its ISockCallee and hands whole messages to callbacks only
 * while Update is called, so each test polls it through Pump.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SysUtils;
using Xunit;
using ZenvaLor;
using ZenvaLor.Interface;

// The framing of the TCP connection: length-prefixed messages, however the bytes arrive.
public class SockTests
{
    class Callee : ISockCallee
    {
        public List<string> events = new List<string>();
        public void OnSockConnected() { events.Add("connected"); }
        public void OnSockConnectFail() { events.Add("fail"); }
        public void OnSockClose() { events.Add("close"); }
    }

    /// <summary>
    /// Builds an SC_CUSTOM body holding (header, text) and puts its length in front; the length
    /// counts only the body.
    /// </summary>
    static byte[] Frame(int header, string text)
    {
        VarList list = new VarList();
        list.AddInt(header);
        list.AddString(text);
        StoreArchive body = new StoreArchive();
        body.WriteInt((int)NetMsgId.SC_CUSTOM);
        body.WriteVarList(list);
        byte[] b = body.GetData();
        StoreArchive frame = new StoreArchive();
        frame.WriteInt(b.Length);
        byte[] h = frame.GetData();
        byte[] all = new byte[h.Length + b.Length];
        h.CopyTo(all, 0);
        b.CopyTo(all, h.Length);
        return all;
    }

    /// <summary>
    /// Update is what moves received bytes on to callbacks, so it is polled every 10 ms until the
    /// condition holds or 10 s pass; on a timeout the asserts that follow fail instead of hanging.
    /// </summary>
    static void Pump(GameSock sock, Func<bool> done)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(10);
        while (!done() && DateTime.UtcNow < end)
        {
            sock.Update();
            Thread.Sleep(10);
        }
    }

    [Fact]
    public void SplitAndJoinedMessagesArriveWholeAndInOrder()
    {
        // Port 0 lets the system pick a free port, which is then read back from LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Callee callee = new Callee();
        GameSock sock = new GameSock();
        sock.Init(callee);
        List<string> got = new List<string>();
        // Index 0 holds the entry count the receiver adds, so index 1 is the header and index 2
        // the text.
        sock.RegistCallBack("on_custom", args => got.Add(args.GetInt(1) + ":" + args.GetString(2)));

        // Connect returns before the server accepts; the connection waits in the listener's
        // backlog.
        Assert.True(sock.Connect("127.0.0.1", port));
        using (TcpClient server = listener.AcceptTcpClient())
        {
            NetworkStream s = server.GetStream();
            byte[] a = Frame(1, "first");
            byte[] b = Frame(2, new string('x', 5000));
            byte[] c = Frame(3, "third");
            byte[] joined = new byte[a.Length + b.Length];
            a.CopyTo(joined, 0);
            b.CopyTo(joined, a.Length);
            // Three bytes, less than a whole length, then a pause, then the rest of the first
            // frame joined to the whole second, and finally the third one byte at a time: each
            // must still come out as one message, in order.
            s.Write(joined, 0, 3);
            s.Flush();
            Thread.Sleep(50);
            s.Write(joined, 3, joined.Length - 3);
            for (int i = 0; i < c.Length; i++)
                s.WriteByte(c[i]);
            Pump(sock, () => got.Count == 3);

            Assert.Equal(new[] { "1:first", "2:" + new string('x', 5000), "3:third" }, got);
            Assert.Equal(new[] { "connected" }, callee.events);

            // A length past the limit is a broken stream: the connection closes.
            StoreArchive bad = new StoreArchive();
            // Only a length one past MAX_MESSAGE_SIZE is sent, with no body, so the socket closes
            // on the length alone.
            bad.WriteInt(GameSock.MAX_MESSAGE_SIZE + 1);
            s.Write(bad.GetData(), 0, 4);
            Pump(sock, () => callee.events.Count == 2);
            Assert.Equal(new[] { "connected", "close" }, callee.events);
            Assert.Equal(SockState.Closed, sock.GetState());
        }
        listener.Stop();
    }

    [Fact]
    public void RequestsAreFramedForTheServer()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        GameSock sock = new GameSock();
        sock.Init(new Callee());
        // Before the connection is up, a request is refused.
        Assert.False(sock.GetGameSender().ChooseRole("Hero"));
        Assert.True(sock.Connect("127.0.0.1", port));
        using (TcpClient server = listener.AcceptTcpClient())
        {
            Pump(sock, () => sock.Connected());
            Assert.True(sock.GetGameSender().ChooseRole("Hero"));

            NetworkStream s = server.GetStream();
            byte[] head = new byte[4];
            Assert.Equal(4, s.Read(head, 0, 4));
            int len = 0;
            new LoadArchive(head).ReadInt(ref len);
            byte[] body = new byte[len];
            int got = 0;
            // Read may return fewer bytes than asked for, so it loops until the whole body is in.
            while (got < len)
                got += s.Read(body, got, len - got);
            LoadArchive ar = new LoadArchive(body);
            int id = 0;
            string name = null;
            Assert.True(ar.ReadInt(ref id));
            Assert.True(ar.ReadString(ref name));
            Assert.Equal((int)NetMsgId.CS_CHOOSE_ROLE, id);
            Assert.Equal("Hero", name);
            // The body is the message id and the role name, and nothing else.
            Assert.Equal(0, ar.GetRemain());
        }
        sock.Disconnect(true);
        listener.Stop();
    }

    [Fact]
    public void RefusedConnectionIsReportedOnUpdate()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // Stopping the listener leaves the port with nothing listening, so the connect is refused.
        listener.Stop();
        Callee callee = new Callee();
        GameSock sock = new GameSock();
        sock.Init(callee);

        // Connect still returns true; the refusal comes later, during Update, as OnSockConnectFail
        // and not as a close.
        Assert.True(sock.Connect("127.0.0.1", port));
        Pump(sock, () => callee.events.Count > 0);
        Assert.Equal(new[] { "fail" }, callee.events);
        Assert.False(sock.Connected());
    }
}
