/*
 * Writes values with StoreArchive, reads them back with LoadArchive, and checks both the round
 * trip and what a short read leaves behind. OuterPost goes through Store, which flattens it to
 * bare floats, while VarList goes through WriteVarList and ReadVarList with its type tags.
 */
using SysUtils;
using Xunit;
using ZenvaLor;

// The archives as the first commit's OuterPost uses them, and the rule the messages rest on:
// a read past the end fails and leaves its target as it was.
public class ArchiveTests
{
    /// <summary>
    /// Assumes every entry addVarList produces is a float and writes them in list order with no
    /// count in front, which is the layout initOuterPost reads back below.
    /// </summary>
    static LoadArchive Store(OuterPost post)
    {
        VarList list = new VarList();
        post.addVarList(ref list);
        StoreArchive ar = new StoreArchive();
        for (int i = 0; i < list.GetCount(); i++)
            ar.WriteFloat(list.GetFloat(i));
        return new LoadArchive(ar.GetData());
    }

    [Fact]
    public void OuterPostRoundTrip()
    {
        LoadArchive load = Store(new OuterPost(1.5f, -2f, 300.25f, 3.1f));
        OuterPost read = new OuterPost(0, 0, 0, 0);

        Assert.True(read.initOuterPost(ref load));
        Assert.Equal(1.5f, read.x);
        Assert.Equal(-2f, read.y);
        Assert.Equal(300.25f, read.z);
        Assert.Equal(3.1f, read.orient);
        // Nothing is left over, so initOuterPost reads exactly the four floats Store wrote.
        Assert.Equal(0, load.GetRemain());
    }

    [Fact]
    public void ShortArchiveStopsOuterPostAtTheMissingValue()
    {
        StoreArchive ar = new StoreArchive();
        ar.WriteFloat(7f);
        ar.WriteFloat(8f);
        // A single byte where the third float should start is too short, so the read fails after x
        // and y are set, and z and orient keep -1.
        ar.WriteInt8(1);
        LoadArchive load = new LoadArchive(ar.GetData());
        OuterPost read = new OuterPost(-1, -1, -1, -1);

        Assert.False(read.initOuterPost(ref load));
        Assert.Equal(7f, read.x);
        Assert.Equal(8f, read.y);
        Assert.Equal(-1f, read.z);
        Assert.Equal(-1f, read.orient);
    }

    [Fact]
    public void VarListKeepsEveryTypeAcrossTheWire()
    {
        VarList list = new VarList();
        list.AddInt(-5);
        list.AddInt64(1L << 40);
        list.AddFloat(0.5f);
        list.AddString("plain");
        // A non-ASCII wide string; the type check below shows it comes back as a wide string
        // rather than a plain one.
        list.AddWideStr("名字");
        list.AddObject(new ObjectID(7, 9));
        StoreArchive ar = new StoreArchive();
        ar.WriteVarList(list);

        // Starts null, so ReadVarList has to create the list itself.
        VarList read = null;
        LoadArchive load = new LoadArchive(ar.GetData());
        Assert.True(load.ReadVarList(ref read));

        Assert.Equal(6, read.GetCount());
        Assert.Equal(-5, read.GetInt(0));
        Assert.Equal(1L << 40, read.GetInt64(1));
        Assert.Equal(0.5f, read.GetFloat(2));
        Assert.Equal("plain", read.GetString(3));
        Assert.Equal("名字", read.GetWideStr(4));
        Assert.Equal((int)Var.VType.VTYPE_WIDESTR, read.GetVar(4).Type);
        Assert.True(read.GetObject(5) == new ObjectID(7, 9));
    }

    [Fact]
    public void TruncatedStringOrListIsNotRead()
    {
        StoreArchive ar = new StoreArchive();
        ar.WriteString("abcdef");
        byte[] data = ar.GetData();
        // Loads all but the last byte, so the six characters are one byte short.
        LoadArchive load = new LoadArchive(data, 0, data.Length - 1);
        string s = "kept";
        Assert.False(load.ReadString(ref s));
        Assert.Equal("kept", s);
        // The failed read gives its bytes back: the length can still be read.
        int len = 0;
        Assert.True(load.ReadInt(ref len));
        Assert.Equal(6, len);

        VarList list = new VarList();
        list.AddInt(1);
        list.AddString("x");
        ar = new StoreArchive();
        ar.WriteVarList(list);
        data = ar.GetData();
        VarList read = new VarList();
        load = new LoadArchive(data, 0, data.Length - 1);
        // The same cut on a list fails the whole read: even the int entry that arrived whole is
        // not added.
        Assert.False(load.ReadVarList(ref read));
        Assert.Equal(0, read.GetCount());
    }
}
