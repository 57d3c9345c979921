/*
 * Serializes each client request into a new StoreArchive whose first int is the NetMsgId, followed
 * by that request's fields in a fixed order, and passes the archive's bytes to the GameSock. Every
 * public method follows the same path of Begin, then its writes, then Send, and returns Send's
 * result unchanged.
 */
using SysUtils;
using ZenvaLor.Interface;

namespace ZenvaLor
{
    /// <summary>
    /// Writes the client's requests (NetMsgId CS_ ids) and hands them to the socket; each returns
    /// false when the socket is not connected.
    /// </summary>
    public class GameSender : IGameSender
    {
        /// <summary>
        /// May be null, since the constructor stores whatever it is given; Send then returns false
        /// without writing to any socket.
        /// </summary>
        private readonly GameSock mSock;

        public GameSender(GameSock sock)
        {
            mSock = sock;
        }

        /// <summary>
        /// The id is always written first, as an int, so the receiver can read it before the
        /// fields, and every request gets a fresh archive.
        /// </summary>
        private static StoreArchive Begin(NetMsgId id)
        {
            StoreArchive ar = new StoreArchive();
            ar.WriteInt((int)id);
            return ar;
        }

        private bool Send(StoreArchive ar)
        {
            // Short-circuits on a null socket; otherwise the result is whatever GameSock.Send
            // reports for the archive's data.
            return mSock != null && mSock.Send(ar.GetData());
        }

        public bool Login(string account, string password, string validate)
        {
            // The fields go in the order account, password, validate, and the reader must take
            // them in the same order.
            StoreArchive ar = Begin(NetMsgId.CS_LOGIN);
            ar.WriteString(account);
            ar.WriteString(password);
            ar.WriteString(validate);
            return Send(ar);
        }

        /// <summary>
        /// args is passed by ref, but this method never reassigns it; its entries are written as
        /// one VarList after the id.
        /// </summary>
        public bool CreateRole(ref VarList args)
        {
            StoreArchive ar = Begin(NetMsgId.CS_CREATE_ROLE);
            ar.WriteVarList(args);
            return Send(ar);
        }

        public bool DeleteRole(string roleName)
        {
            StoreArchive ar = Begin(NetMsgId.CS_DELETE_ROLE);
            ar.WriteString(roleName);
            return Send(ar);
        }

        public bool ChooseRole(string roleName)
        {
            StoreArchive ar = Begin(NetMsgId.CS_CHOOSE_ROLE);
            ar.WriteString(roleName);
            return Send(ar);
        }

        public bool ClientReady()
        {
            // The ready request carries the id alone, with no fields.
            return Send(Begin(NetMsgId.CS_CLIENT_READY));
        }

        public bool Custom(ref VarList args)
        {
            StoreArchive ar = Begin(NetMsgId.CS_CUSTOM);
            ar.WriteVarList(args);
            return Send(ar);
        }

        public bool Select(ObjectID ident, int functionId)
        {
            // The object id is written before the function id.
            StoreArchive ar = Begin(NetMsgId.CS_SELECT);
            ar.WriteObject(ident);
            ar.WriteInt(functionId);
            return Send(ar);
        }

        public bool RequestMove(int mode, ref VarList args)
        {
            // The mode int goes before the argument list.
            StoreArchive ar = Begin(NetMsgId.CS_REQUEST_MOVE);
            ar.WriteInt(mode);
            ar.WriteVarList(args);
            return Send(ar);
        }
    }
}
