using SysUtils;

namespace ZenvaLor.Interface
{
    /// <summary>
    /// Sends the client's requests to the server. Each returns false when nothing could be sent.
    /// </summary>
    public interface IGameSender
    {
        bool Login(string account, string password, string validate);
        bool CreateRole(ref VarList args);
        bool DeleteRole(string roleName);
        bool ChooseRole(string roleName);
        bool ClientReady();
        bool Custom(ref VarList args);
        bool Select(ObjectID ident, int functionId);
        bool RequestMove(int mode, ref VarList args);
    }
}
