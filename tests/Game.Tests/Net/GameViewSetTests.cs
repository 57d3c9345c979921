/*
 * Checks that GameViewSet keeps objects under view idents, stamps each added object with its
 * ident, and tells an object it is being removed while the set still holds it; then checks
 * GameClient finding items by view and slot.
 */
using SysUtils;
using Xunit;
using ZenvaLor;

// The first commit's GameViewSet holding the views and items the client mirrors.
public class GameViewSetTests
{
    /// <summary>
    /// Counts onRemoveObject calls and records whether the owner set still finds its ident at that
    /// moment.
    /// </summary>
    class CountingView : GameView
    {
        public int removed;
        public bool foundDuringRemove;
        public GameViewSet owner;
        public int ident;

        public CountingView() : base(10) { }

        public override void onRemoveObject()
        {
            removed++;
            foundDuringRemove = owner != null && owner.Find(ident);
            base.onRemoveObject();
        }
    }

    [Fact]
    public void AddSetsTheIdentAndRemoveTellsTheObjectWhileItIsStillFound()
    {
        GameViewSet set = new GameViewSet();
        CountingView view = new CountingView();
        view.owner = set;
        view.ident = 10;
        // Add takes a GameView by ref, so the view goes in through a local of that type.
        GameView added = view;

        Assert.True(set.Add(10, ref added));
        Assert.Equal(10, view.GetViewIdent());
        Assert.True(set.GetObjectID(10) == view.GetObjId());
        // An ident that is not in the set gives a null ObjectID rather than an error.
        Assert.True(set.GetObjectID(11).IsNull());

        Assert.False(set.Remove(11));
        Assert.True(set.Remove(10));
        Assert.Equal(1, view.removed);
        Assert.True(view.foundDuringRemove);
        Assert.False(set.Find(10));
    }

    [Fact]
    public void ChangeSwapsTheItemsIdentsAndTheirKeys()
    {
        GameViewSet set = new GameViewSet();
        GameViewObj a = new GameViewObj(new ObjectID(1, 1));
        GameViewObj b = new GameViewObj(new ObjectID(2, 1));
        set.Add(1, ref a);
        set.Add(2, ref b);

        // With a under 1 and b under 2, Change(1, 2) leaves a under 2 and b under 1; changing to
        // an ident that holds nothing returns false.
        Assert.True(set.Change(1, 2));
        Assert.Equal(2, a.GetViewIdent());
        Assert.Equal(1, b.GetViewIdent());
        Assert.Same(b, set.GetObjectByIdent(1));
        Assert.False(set.Change(1, 3));
    }

    [Fact]
    public void ClientViewItemsAreFoundByViewAndIndex()
    {
        GameClient client = new GameClient();
        GameView bag = new GameView(40);
        client.AddView(10, bag);
        bag.AddViewObj(3, new GameViewObj(new ObjectID(5, 1)));

        // Capacity 40 comes from the GameView constructor; an empty slot and an unknown view both
        // give null.
        Assert.Equal(40, client.GetView(10).GetCapacity());
        Assert.True(client.GetViewObj(10, 3).GetObjId() == new ObjectID(5, 1));
        Assert.Null(client.GetViewObj(10, 4));
        Assert.Null(client.GetViewObj(11, 3));

        VarList items = new VarList();
        VarList args = null;
        // Lists only the occupied slot indices, so the one item at slot 3 gives a single entry, 3.
        client.GetView(10).GetViewObjList(ref args, ref items);
        Assert.Equal(1, items.GetCount());
        Assert.Equal(3, items.GetInt(0));
    }
}
