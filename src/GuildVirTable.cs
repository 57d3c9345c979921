using System.Collections.Generic;
using SysUtils;

/// <summary>
/// The guild list as the server's virtual table "GuildList": each page that
/// GuildDataManager.QueryGuildList asks for comes as a virtual record message
/// (CallbackDefine.SERVER_CUSTOMMSG_VIRTUALREC_ADD): slot 2 the table name, slot 3 the row count,
/// then nine values a row (rank, name, level, captain, captain level, max members, members,
/// applied, declaration). The one registered callback gets (TableMode, List of GuildListUnit).
/// </summary>
public class GuildVirTable
{
    public const string TableName = "GuildList";

    public enum TableMode
    {
        // A page of rows was added.
        TM_REFRESH = 0,
    }

    UserDelegate.OnCallBack tableCallback;

    public GuildVirTable()
    {
        Init();
    }

    public void Init()
    {
        // Removed first, so a second Init does not register twice.
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_VIRTUALREC_ADD, OnRecordAdd);
        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_VIRTUALREC_ADD, OnRecordAdd);
    }

    public void UnInit()
    {
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_VIRTUALREC_ADD, OnRecordAdd);
        tableCallback = null;
    }

    public void RegistTableCallback(UserDelegate.OnCallBack callback)
    {
        tableCallback = callback;
    }

    public void UnRegistTableCallback()
    {
        tableCallback = null;
    }

    void OnRecordAdd(VarList args)
    {
        // Slot 0 is the count, slot 1 the header (CustomSystem).
        int index = 2;
        if (args.GetString(index++) != TableName)
        {
            return;
        }
        int count = args.GetInt(index++);
        List<object> rows = new List<object>();
        for (int i = 0; i < count; i++)
        {
            GuildData.GuildListUnit unit = new GuildData.GuildListUnit();
            unit.rank = args.GetInt(index++);
            unit.guildName = args.GetWideStr(index++);
            unit.level = args.GetInt(index++);
            unit.captainName = args.GetWideStr(index++);
            unit.captainLevel = args.GetInt(index++);
            unit.maxNum = args.GetInt(index++);
            unit.num = args.GetInt(index++);
            unit.apply = args.GetInt(index++);
            unit.declaration = args.GetWideStr(index++);
            rows.Add(unit);
        }
        if (tableCallback != null)
        {
            tableCallback((int)TableMode.TM_REFRESH, rows);
        }
    }
}
