namespace ZenvaLor.Interface
{
    /// <summary>
    /// Told of the connection's events, on the thread that runs GameSock.Update.
    /// </summary>
    public interface ISockCallee
    {
        void OnSockConnected();
        void OnSockConnectFail();
        void OnSockClose();
    }
}
