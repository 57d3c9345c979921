/*
 * Contracts for a game scene, a socket connection, a UDP channel and a view. The scene and the
 * view extend IGameObj and offer lookup, count and list queries, with lists passed through VarList
 * references. The socket hands out its sender, receiver and UDP parts, tracks connection state and
 * keeps named callbacks.
 */
using SysUtils;
using ZenvaLor;

namespace ZenvaLor.Interface
{
    public interface IGameScene : IGameObj
    {
        IGameSceneObj GetSceneObj(SysUtils.ObjectID object_ident);
        void GetSceneObjList(ref VarList args, ref VarList result);
        int GetSceneObjCount();
    }

    public interface IGameSock
    {
        bool Init(ISockCallee sockcall);
        void InitUserSock();
        IGameSender GetGameSender();
        IGameReceiver GetGameReceiver();
        IGameUdp GetGameUdp();
        bool Connect(string addr, int port);
        bool Connected();
        bool Disconnect(bool bShutDown);
        ZenvaLor.SockState GetState();
        bool IsNetBlock();
        /// <summary>
        /// Callbacks are keyed by function name, and RemoveCallBack takes that same name.
        /// </summary>
        bool RegistCallBack(string funcName, CallBack callBack);
        bool RemoveCallBack(string funcName);
        /// <summary>
        /// Takes the same IP, port and server IP as IGameUdp.Init, plus a uid.
        /// </summary>
        bool UdpOpen(string uid, string strIp, int nPort, string strServerIP);
        bool UdpClose();
    }
    public interface IGameUdp
    {
        bool Init(string strIp, int nPort, string strServerIP);
        void Close();
    }

    /// <summary>
    /// CPP虚类IGameView的C#接口实现
    /// </summary>
    public interface IGameView : IGameObj
    {
        int GetCapacity();
        IGameViewObj GetViewObjByIdent(int item_ident);
        int GetViewObjCount();
        void GetViewObjList(ref VarList args, ref VarList result);
    }
}
