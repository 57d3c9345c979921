using UnityEngine;
using Xunit;
using static GameSession;

// The activities job: the main screen's daily button (MenuCfg's RiChang) opens the activity screen
// (ActivePanel), which asks the server for its chests and its list (custom 228 5 and 2) and lists
// the activities of the server's answer (custom 427, sub-type 3: type, done, total, left, state) that
// daily_activity holds: the count left and the points, and a limited one's (activitykind 1) hours
// of the day. An activity's enter button goes to its screen (type 5: strengthening) and the
// activity screen closes. Outside the guild's station the guild banquet's row (type 51) asks to
// enter the station (custom 249 i:0 i:1).
[Collection("Game")]
public class ActivePanelTests
{
    const string Row = "ActivePanel/activityContail/scrollView/grid/0/";
    const string Limited = "ActivePanel/activityContail/limitscrollView/grid/0/";

    readonly GameSession game;

    public ActivePanelTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheDailyButtonListsTheServersActivitiesAndEntersOne()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        Assert.NotNull(game.ServerSaid("custom 228 i:5", 100));
        Assert.NotNull(game.ServerSaid("custom 228 i:2", 100));

        game.Server("custom 427 i:3 i:5 i:2 i:5 i:3 i:1 i:55 i:0 i:1 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown(Row + "title"), 100), "the list shows");
        Assert.Contains("装备强化", Text(Row + "title"));
        Assert.Equal("次数 3/5", Text(Row + "num"));
        Assert.Contains("活跃度 20/50", Text(Row + "activeValue"));
        Assert.Equal("14:05--15:00", Text(Limited + "activeTime"));

        game.Click(Row + "enter5");
        Assert.True(game.Until(() => GameSession.Shown("StrengthenPanel") && !GameSession.Shown("ActivePanel"), 300), "the activity's screen opens");
        game.Click("StrengthenPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("StrengthenPanel") && GameSession.Shown("PlayerMainViewPanel"), 300));

        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.NotNull(game.ServerSaid("custom 228 i:2", 300));
        game.Server("custom 427 i:3 i:51 i:0 i:1 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown(Row + "enter51"), 100), "the banquet's row shows");
        Assert.Contains("军团宴会", Text(Row + "title"));
        game.Click(Row + "enter51");
        Assert.NotNull(game.ServerSaid("custom 249 i:0 i:1", 100));
        Assert.True(game.Until(() => !GameSession.Shown("ActivePanel"), 100), "the activity screen closes");
    }

    [Fact]
    public void TheFifthChestsRevealPlaysOnlyOnceAfterGoComplete()
    {
        // The go-complete button shows from GameConfig's DayAwardOpenFiveBtnMixLv (40).
        const string Controll = "ActivePanel/activityContail/controll/";
        game.Server("prop Level i:40");
        Assert.True(game.Until(() => ObjectManager.mRole.mLevel == 40, 100));
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        Assert.NotNull(game.ServerSaid("custom 228 i:2", 100));
        Assert.True(GameSession.Shown(Controll + "upBtn"));

        // Go complete; the server opens the fifth chest, the screen asks again and the chests'
        // states reveal it over a black back, which a touch sends to its corner.
        game.Click(Controll + "upBtn");
        Assert.NotNull(game.ServerSaid("custom 228 i:4", 100));
        game.Server("prop DailyBoxLevel i:1");
        Assert.NotNull(game.ServerSaid("custom 228 i:2", 100));
        game.Server("custom 427 i:1 s:120:1");
        Assert.True(game.Until(() => GameSession.Shown(Controll + "GameObject/back"), 100), "the fifth chest's reveal plays");
        game.Click(Controll + "GameObject/back");
        Assert.True(game.Until(() => !GameSession.Shown(Controll + "GameObject/back"), 100), "the chest goes to its corner");

        // A later chest state lights a chest and plays no reveal again.
        game.Server("custom 427 i:1 s:20:1");
        Assert.True(game.Until(() => GameSession.Shown(Controll + "level1/light"), 100), "the chest lights");
        Assert.False(GameSession.Shown(Controll + "GameObject/back"));

        game.Click("ActivePanel/close");
        Assert.True(game.Until(() => GameObject.Find("ActivePanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100));
        game.Server("prop DailyBoxLevel i:0");
        game.Server("prop Level i:30");
        Assert.True(game.Until(() => ObjectManager.mRole.mLevel == 30, 100));
    }
}
