using UnityEngine;
using Xunit;
using static GameSession;

// The friends job: the friends screen lists the role's friend record (friend_rec: Aria); on the
// add-friend tab the player searches a name, the server answers in the recommend record, and the
// row's action card adds that player as a friend (custom 202, sub-message 1, with the name). A pupil
// (MasterAprtc 1) sees on the teacher and pupil tab its mentor's card from the server's answer
// (custom 465 i:3), and the card's contact button opens the mentor's action card; a role with no
// tie sees there the recommended roles the server answers and asks one (custom 265 i:1). The
// partner tab opens the slots of the role's popularity level (popularlv) and names the level of
// the next.
[Collection("Game")]
public class FriendsTests
{
    readonly GameSession game;

    public FriendsTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheFriendsScreenListsFriendsAndAddsOneByName()
    {
        game.MenuButton("Friend");
        Assert.True(game.Until(() => GameSession.Shown("FriendsPanel/RightPart/DragPanel/UIGird/0"), 300), "the friends screen opens");
        // Columns: id, name, level, nation, job, sex, power, guild, online.
        Assert.Equal("Aria    [DEBC55]Lv.28[-]", TextOrNull("FriendsPanel/RightPart/DragPanel/UIGird/0/Name"));

        game.Click("FriendsPanel/LeftPart/ScrollView/UIGird/3");
        Assert.NotNull(game.ServerSaid("custom 202 i:8 i:0", 100));
        GameObject.Find("FriendsPanel/RightPart/Search/Input").GetComponent<UIInput>().value = "Brandt";
        game.Click("FriendsPanel/RightPart/Search/btnSearch");
        Assert.NotNull(game.ServerSaid("custom 202 i:8 w:Brandt", 100));
        game.Server("recadd friend_recommend_rec s:20002 w:Brandt i:25 i:1 i:1 i:1 i:800 w:");
        Assert.True(game.Until(() => TextOrNull("FriendsPanel/RightPart/DragPanel2/UIGird/0/Name") == "Brandt", 300), "the search finds Brandt");

        game.Click("FriendsPanel/RightPart/DragPanel2/UIGird/0/BtnAction");
        Assert.True(game.Until(() => GameSession.Shown("SystemBtnList/Main"), 300), "the action card opens");
        GameObject add = null;
        foreach (UIButton button in GameObject.Find("SystemBtnList/Main/Grid").GetComponentsInChildren<UIButton>())
        {
            if (button.GetComponentInChildren<UILabel>().text == TextManager.GetString("UI50021"))
            {
                add = button.gameObject;
            }
        }
        Assert.True(UICamera.Click(add), "click add friend");
        Assert.NotNull(game.ServerSaid("custom 202 i:1 w:Brandt i:0", 100));

        game.Server("recclear friend_recommend_rec");

        // The teacher and pupil tab, for a level 30 role with no tie (one who may teach), asks for
        // the recommend list (custom 265 i:3); the answer's page (custom 465 i:1: page 1 of the
        // request 0, count, then id, name, level, nation, job, sex, power, guild) shows, and a row's
        // button asks that role (custom 265 i:1, id) and drops the row. The partner tab hides it.
        const string Apply = "FriendsPanel/RightPart/TeacherPupilView/normal/TeacherPupil/ScrollView/UIGrid/";
        game.Click("FriendsPanel/LeftPart/ScrollView/UIGird/1");
        Assert.NotNull(game.ServerSaid("custom 265 i:3", 100));
        game.Server("custom 465 i:1 i:1 i:0 i:2 s:30005 w:Elin i:20 i:1 i:2 i:1 i:700 s: s:30006 w:Finn i:22 i:1 i:3 i:2 i:800 s:");
        Assert.True(game.Until(() => TextOrNull(Apply + "1/name") == "Finn", 100), "the recommended roles show");
        Assert.Equal("Lv.20", Text(Apply + "0/Lv"));
        Assert.Equal("700", Text(Apply + "0/fight"));
        game.Click(Apply + "0/btn");
        Assert.NotNull(game.ServerSaid("custom 265 i:1 s:30005", 100));
        Assert.True(game.Until(() => TextOrNull(Apply + "0/name") == "Finn", 100), "the asked role leaves the list");
        // The partner tab: at popularity level 4 popularlv opens four slots (their add buttons);
        // the fifth names level 5, the level that opens it, and the last the top level 10.
        const string Slots = "FriendsPanel/RightPart/PartnerPart/PartnerPanel/UIGird/";
        game.Server("prop PopularLv i:4");
        int popularLv = 0;
        Assert.True(game.Until(() => ObjectManager.mRole.mDataObject.QueryPropInt("PopularLv", ref popularLv) && popularLv == 4, 100));
        game.Click("FriendsPanel/LeftPart/ScrollView/UIGird/2");
        Assert.False(GameSession.Shown("FriendsPanel/RightPart/TeacherPupilView/normal/TeacherPupil"));
        Assert.True(game.Until(() => TextOrNull(Slots + "4/LockedSlot/Label") == "5级解锁", 60), "the partner slots show");
        Assert.True(GameSession.Shown(Slots + "3/OpenedSlot/BtnAddPartner"));
        Assert.False(GameSession.Shown(Slots + "4/OpenedSlot"));
        Assert.Equal("10级解锁", Text(Slots + "9/LockedSlot/Label"));
        game.Server("prop PopularLv i:1");
        Assert.True(game.Until(() => ObjectManager.mRole.mDataObject.QueryPropInt("PopularLv", ref popularLv) && popularLv == 1, 100));
        game.Click("FriendsPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("FriendsPanel") == null, 100), "the friends screen closes");
        game.CloseMenu();
    }

    [Fact]
    public void APupilSeesItsMentorsCard()
    {
        const string Card = "FriendsPanel/RightPart/TeacherPupilView/normal/Pupil/Item/";
        game.Server("prop MasterAprtc i:1");
        game.MenuButton("Friend");
        Assert.True(game.Until(() => GameSession.Shown("FriendsPanel/LeftPart/ScrollView/UIGird/1"), 300), "the friends screen opens");
        game.Click("FriendsPanel/LeftPart/ScrollView/UIGird/1");
        Assert.NotNull(game.ServerSaid("custom 265 i:5", 100));
        // Id, name, level, nation, job, sex, power, guild, offline time (0: online).
        game.Server("custom 465 i:3 s:30002 w:Mentor i:45 i:1 i:1 i:1 i:900 s: l:0");
        Assert.True(game.Until(() => TextOrNull(Card + "name") == "Mentor", 100), "the mentor's card shows");
        Assert.Equal("Lv.45", Text(Card + "Lv"));
        Assert.Equal("900", Text(Card + "power"));

        game.Click(Card + "contact");
        Assert.True(game.Until(() => GameSession.Shown("SystemBtnList/Main"), 100), "the mentor's action card opens");
        Assert.Equal("Mentor", Text("SystemBtnList/Main/Info/Country"));
        game.Click("SystemBtnList/Main/CloseBtn");
        game.Click("FriendsPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("FriendsPanel") == null, 100), "the friends screen closes");
        game.CloseMenu();
        game.Server("prop MasterAprtc i:0");
    }
}
