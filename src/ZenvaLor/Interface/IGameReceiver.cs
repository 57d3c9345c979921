namespace ZenvaLor.Interface
{
    /// <summary>
    /// Takes the server's messages: keeps the role list of the login answer and calls the callback
    /// registered under each message's name.
    /// </summary>
    public interface IGameReceiver
    {
        bool RegistCallBack(string funcName, CallBack callBack);
        bool RemoveCallBack(string funcName);

        int GetRoleCount();
        int GetRoleIndex(int index);
        string GetRoleName(int index);
        int GetRoleDeleted(int index);
        string GetRolePara(int index);
    }
}
