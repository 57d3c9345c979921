/*
 * Feeds hand-built server messages to GameReceiver and checks the client objects and the callbacks
 * that result. Each message is an archive that starts with its NetMsgId and then its fields;
 * ReceiveMessage only queues it, and nothing reaches the GameClient until Dispatch runs. Every
 * callback is registered to log its name and argument list, so the tests compare the exact text
 * and order of the calls. xUnit builds a new instance for each test, so the client, receiver and
 * log start empty every time.
 */
using System.Collections.Generic;
using SysUtils;
using Xunit;
using ZenvaLor;
using ZenvaLor.Interface;

// Server messages as the receiver applies them to the client's objects, and the callbacks the
// game's systems get.
public class ReceiverTests
{
    static readonly ObjectID Scene = new ObjectID(1, 1);
    static readonly ObjectID Player = new ObjectID(100, 1);

    readonly GameClient client = new GameClient();
    readonly GameReceiver recv;
    readonly List<string> calls = new List<string>();

    public ReceiverTests()
    {
        recv = new GameReceiver(client);
        foreach (string name in new[] { "on_entry_scene", "on_add_object", "on_object_property_change",
            "on_record_table", "on_record_add_row", "on_record_remove_row", "on_record_grid",
            "on_record_single_grid", "on_record_clear", "on_custom" })
        {
            string n = name;
            // Logs name(args), with the arguments printed comma-separated, as in on_custom(3, 424,
            // 4, x).
            recv.RegistCallBack(n, args => calls.Add(n + "(" + args + ")"));
        }
    }

    static StoreArchive Begin(NetMsgId id)
    {
        StoreArchive ar = new StoreArchive();
        ar.WriteInt((int)id);
        return ar;
    }

    void Send(StoreArchive ar)
    {
        byte[] data = ar.GetData();
        recv.ReceiveMessage(data, data.Length);
    }

    /// <summary>
    /// The prefix that every record message here shares: id, target kind, the player's object id,
    /// then the record name.
    /// </summary>
    static StoreArchive Record(NetMsgId id, string name)
    {
        StoreArchive ar = Begin(id);
        ar.WriteInt((int)NetTarget.SceneObj);
        ar.WriteObject(Player);
        ar.WriteString(name);
        return ar;
    }

    /// <summary>
    /// Enters Scene with Player, adds Player with four floats and Level 30, then sends capital_rec
    /// with two rows of two cells, (0, 100) and (1, 200); one Dispatch applies all three in order.
    /// </summary>
    void EnterWithPlayer()
    {
        StoreArchive ar = Begin(NetMsgId.SC_ENTRY_SCENE);
        ar.WriteObject(Scene);
        ar.WriteObject(Player);
        ar.WriteInt(0);
        Send(ar);
        ar = Begin(NetMsgId.SC_ADD_OBJECT);
        ar.WriteObject(Player);
        // Floats 1 to 4; the third becomes the z position, as GetPosiZ checks.
        for (int i = 0; i < 4; i++)
            ar.WriteFloat(i + 1);
        ar.WriteInt(1);
        ar.WriteString("Level");
        ar.WriteVar(Var.FromInt(30));
        Send(ar);
        ar = Record(NetMsgId.SC_RECORD_TABLE, "capital_rec");
        ar.WriteInt(2);
        ar.WriteInt(2);
        ar.WriteVar(Var.FromInt(0)); ar.WriteVar(Var.FromInt64(100));
        ar.WriteVar(Var.FromInt(1)); ar.WriteVar(Var.FromInt64(200));
        Send(ar);
        recv.Dispatch();
    }

    [Fact]
    public void MessagesWaitForDispatchAndBuildThePlayer()
    {
        StoreArchive ar = Begin(NetMsgId.SC_ENTRY_SCENE);
        ar.WriteObject(Scene);
        ar.WriteObject(Player);
        ar.WriteInt(0);
        Send(ar);
        // The entry message is only queued, so no scene exists yet.
        Assert.Null(client.GetScene());

        EnterWithPlayer();

        IGameSceneObj player = client.GetCurrentPlayer();
        Assert.NotNull(player);
        int level = 0;
        Assert.True(player.QueryPropInt("Level", ref level));
        Assert.Equal(30, level);
        Assert.Equal(3f, player.GetPosiZ());
        Assert.Equal(2, player.GetRecordRows("capital_rec"));
        Assert.Contains("on_add_object(" + Player + ")", calls);
        Assert.Contains("on_record_table(" + Player + ", capital_rec, 2)", calls);
    }

    [Fact]
    public void RowsAreInsertedChangedAndRemovedInPlace()
    {
        EnterWithPlayer();
        calls.Clear();

        // Traced on rows (0, 100) and (1, 200): inserting (5, 500) at row 1 gives three rows,
        // setting row 2 column 1 to 250 makes the last one (1, 250), and removing row 0 leaves (5,
        // 500) and (1, 250), which the asserts check.
        StoreArchive ar = Record(NetMsgId.SC_RECORD_ADD_ROW, "capital_rec");
        ar.WriteInt(1);
        ar.WriteInt(1);
        ar.WriteVar(Var.FromInt(5)); ar.WriteVar(Var.FromInt64(500));
        Send(ar);
        // One grid message fires on_record_grid with its cell count and then on_record_single_grid
        // for the cell.
        ar = Record(NetMsgId.SC_RECORD_GRID, "capital_rec");
        ar.WriteInt(1);
        ar.WriteInt(2); ar.WriteInt(1); ar.WriteVar(Var.FromInt64(250));
        Send(ar);
        ar = Record(NetMsgId.SC_RECORD_REMOVE_ROW, "capital_rec");
        ar.WriteInt(0);
        Send(ar);
        recv.Dispatch();

        IGameSceneObj player = client.GetCurrentPlayer();
        long amount = 0;
        int type = 0;
        Assert.Equal(2, player.GetRecordRows("capital_rec"));
        player.QueryRecordInt("capital_rec", 0, 0, ref type);
        player.QueryRecordInt64("capital_rec", 0, 1, ref amount);
        Assert.Equal(5, type);
        Assert.Equal(500, amount);
        player.QueryRecordInt64("capital_rec", 1, 1, ref amount);
        Assert.Equal(250, amount);
        Assert.Equal(new[] {
            "on_record_add_row(" + Player + ", capital_rec, 1, 1)",
            "on_record_grid(" + Player + ", capital_rec, 1)",
            "on_record_single_grid(" + Player + ", capital_rec, 2, 1)",
            "on_record_remove_row(" + Player + ", capital_rec, 0)" }, calls);
    }

    [Fact]
    public void BadRowsAndUnknownRecordsChangeNothingAndCallNothing()
    {
        EnterWithPlayer();
        calls.Clear();

        // Row 2 does not exist, column 5 is past the two columns, and no_such_rec is unknown; each
        // message is skipped with no callback.
        StoreArchive ar = Record(NetMsgId.SC_RECORD_REMOVE_ROW, "capital_rec");
        ar.WriteInt(2);
        Send(ar);
        ar = Record(NetMsgId.SC_RECORD_GRID, "capital_rec");
        ar.WriteInt(1);
        ar.WriteInt(0); ar.WriteInt(5); ar.WriteVar(Var.FromInt(1));
        Send(ar);
        ar = Record(NetMsgId.SC_RECORD_ADD_ROW, "no_such_rec");
        ar.WriteInt(0);
        ar.WriteInt(0);
        Send(ar);
        // A message cut short is dropped; the next one still applies.
        byte[] cut = Record(NetMsgId.SC_RECORD_CLEAR, "capital_rec").GetData();
        // Drops the last two bytes; Dispatch still counts all four queued messages, the cut one
        // included.
        recv.ReceiveMessage(cut, cut.Length - 2);
        Assert.Equal(4, recv.Dispatch());

        Assert.Equal(2, client.GetCurrentPlayer().GetRecordRows("capital_rec"));
        Assert.Empty(calls);
        int value = -1;
        // The failed read leaves its target as it was.
        Assert.False(client.GetCurrentPlayer().QueryRecordInt("capital_rec", 2, 0, ref value));
        Assert.Equal(-1, value);
    }

    [Fact]
    public void CustomMessageCarriesItsCountThenHeader()
    {
        // The receiver puts the entry count in front, so three entries arrive as 3, 424, 4, x.
        VarList list = new VarList();
        list.AddInt(424);
        list.AddInt(4);
        list.AddWideStr("x");
        StoreArchive ar = Begin(NetMsgId.SC_CUSTOM);
        ar.WriteVarList(list);
        Send(ar);
        recv.Dispatch();

        Assert.Equal(new[] { "on_custom(3, 424, 4, x)" }, calls);
    }
}
