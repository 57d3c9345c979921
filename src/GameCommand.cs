using System;
using SysUtils;
using ZenvaLor.Interface;

/// <summary>
/// The client's requests to the server, sent through Game's sender. Each returns false when the
/// game is not connected.
/// </summary>
public class GameCommand
{
    static IGameSender GetSender()
    {
        Game game = Instance.Get<Game>();
        return game == null ? null : game.mGameSender;
    }

    /// <summary>
    /// Appends one request argument by its type: whole numbers and enums as int (long as int64),
    /// float and double, string, WideString as wide text, an object id, bool as 0 or 1, and the
    /// values of a VarList one by one. Anything else goes as its text.
    /// </summary>
    public static void AddObjectArgs(ref VarList args, ref object obj)
    {
        if (obj == null)
        {
            args.AddString(string.Empty);
            return;
        }
        if (obj is int) args.AddInt((int)obj);
        else if (obj is long) args.AddInt64((long)obj);
        else if (obj is float) args.AddFloat((float)obj);
        else if (obj is double) args.AddDouble((double)obj);
        else if (obj is string) args.AddString((string)obj);
        else if (obj is WideString) args.AddWideStr(obj.ToString());
        else if (obj is ObjectID) args.AddObject((ObjectID)obj);
        else if (obj is bool) args.AddInt((bool)obj ? 1 : 0);
        else if (obj is Enum || obj is short || obj is byte || obj is sbyte || obj is ushort) args.AddInt(Convert.ToInt32(obj));
        else if (obj is uint) args.AddInt64((uint)obj);
        else if (obj is VarList)
        {
            VarList list = (VarList)obj;
            for (int i = 0; i < list.GetCount(); i++)
                args.AddVar(list.GetVar(i));
        }
        else args.AddString(obj.ToString());
    }

    public static bool SendCustom(CustomHeader header, params object[] args)
    {
        return SendCustom((uint)header, args);
    }

    /// <summary>
    /// Sends a custom message: the header and then the arguments.
    /// </summary>
    public static bool SendCustom(uint header, params object[] args)
    {
        IGameSender sender = GetSender();
        if (sender == null)
            return false;
        VarList list = VarList.GetVarList();
        list.AddInt((int)header);
        if (args != null)
        {
            for (int i = 0; i < args.Length; i++)
                AddObjectArgs(ref list, ref args[i]);
        }
        bool ret = sender.Custom(ref list);
        list.Collect();
        return ret;
    }

    /// <summary>
    /// Asks to move from (x, z) to (destX, destZ); mode is the kind of move.
    /// </summary>
    public static bool RequstMove(int mode, float x, float z, float destX, float destZ)
    {
        IGameSender sender = GetSender();
        if (sender == null)
            return false;
        VarList args = new VarList();
        args.AddFloat(x);
        args.AddFloat(z);
        args.AddFloat(destX);
        args.AddFloat(destZ);
        return sender.RequestMove(mode, ref args);
    }

    /// <summary>
    /// Asks to stop at (x, z) facing orient: a move of mode 0.
    /// </summary>
    public static bool RequstStop(float x, float z, float orient)
    {
        IGameSender sender = GetSender();
        if (sender == null)
            return false;
        VarList args = new VarList();
        args.AddFloat(x);
        args.AddFloat(z);
        args.AddFloat(orient);
        return sender.RequestMove(0, ref args);
    }

    public static bool Select(ObjectID ident, int functionId)
    {
        IGameSender sender = GetSender();
        return sender != null && sender.Select(ident, functionId);
    }

    /// <summary>
    /// Tells the server the client has loaded the scene and shown the player.
    /// </summary>
    public static bool ClientReady()
    {
        IGameSender sender = GetSender();
        return sender != null && sender.ClientReady();
    }
}
