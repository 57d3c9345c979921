using UnityEngine;
using Xunit;
using static GameSession;

// The national activities. The nation screen's cart button opens DistributeCarPanel, which asks
// for the carts (custom 232 i:23) and shows the server's answer (custom 433 i:26): the points, the
// carts, and each seat with its owner or free; a free seat opens ChooseCarNamePanel, which refuses
// an empty name and sends a typed one (custom 232 i:22 with the cart and the name). The banquet's
// quick meal (custom 466 i:2) opens ReceiveFoodPanel, which tells the server it plays (custom 266
// i:2) and shows the time and score; the meal's end (custom 466 i:7) shows ReceiveFoodFinishPanel
// with the score and the award. While the banquet's second game runs (custom 466 i:12, game 3),
// the role at a table (TableLocation) of its nation's city (scene 2) gets the banquet's icon,
// which opens ChooseFoodPanel: it tells the server it plays (custom 266 i:5), shows the server's
// round (custom 466 i:5) and sends the touched plate's answer (custom 266 i:6). A partner's accepted drink (custom 443 i:16 i:2) plays DrinkPanel,
// which closes when its effect ends.
[Collection("Game")]
public class NationalActivityTests
{
    readonly GameSession game;

    public NationalActivityTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheCartsAreShownAndAFreeSeatIsNamed()
    {
        const string Up = "DistributeCarPanel/UpNode/scrollViewUp/grid/";
        game.MenuButton("Nation");
        Assert.True(game.Until(() => GameSession.Shown("NationInfoPanel"), 100));
        game.Click("NationInfoPanel/VerticalTab/tab1");
        game.Click("NationInfoPanel/FunctionPanels/InfoPanel/CartBtn");
        Assert.True(game.Until(() => GameSession.Shown("DistributeCarPanel"), 100), "the carts open");
        Assert.NotNull(game.ServerSaid("custom 232 i:23", 100));
        // CH_MINISTER_EDIT_FRESH_NOTICE: points, carts, built; per seat uid, name, sex, job, cart, state
        game.Server("custom 433 i:26 i:120 i:2 i:1 s:20001 s:Aria i:2 i:1 i:1 i:4 s: s: i:0 i:0 i:1 i:3");
        Assert.True(game.Until(() => GameSession.Shown(Up + "1"), 100), "the seats show");
        Assert.Equal("国家积分120，可组建2辆国车，已组建1辆", Text("DistributeCarPanel/tipInfo/info"));
        Assert.Equal("Aria", Text(Up + "0/Name"));
        Assert.False(GameSession.Shown(Up + "1/Name"));
        Assert.Equal("daifenpei", GameObject.Find(Up + "1/Head").GetComponent<UISprite>().spriteName);

        game.Click(Up + "1");
        Assert.True(game.Until(() => GameSession.Shown("ChooseCarNamePanel"), 100), "the name screen opens");
        game.Click("ChooseCarNamePanel/sure");
        Assert.True(GameSession.Shown("ChooseCarNamePanel"), "an empty name is refused");
        GameObject.Find("ChooseCarNamePanel/Input").GetComponent<UIInput>().value = "Bob";
        game.Click("ChooseCarNamePanel/sure");
        Assert.NotNull(game.ServerSaid("custom 232 i:22 i:1 w:Bob", 100));
        Assert.True(game.Until(() => !GameSession.Shown("ChooseCarNamePanel"), 100));

        game.Click("DistributeCarPanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("DistributeCarPanel"), 100));
        game.Click("NationInfoPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("NationInfoPanel"), 100));
        game.CloseMenu();
    }

    [Fact]
    public void TheBanquetsQuickMealPlaysAndEndsWithItsAward()
    {
        // SUB_MSG_PLAY_EATING_QUICKLY: seconds, score, then twelve foods (id, count)
        game.Server("custom 466 i:2 i:90 i:15 i:1 i:2 i:2 i:2 i:3 i:1 i:4 i:0 i:5 i:0 i:6 i:0 i:7 i:0 i:8 i:0 i:9 i:0 i:10 i:0 i:11 i:0 i:12 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ReceiveFoodPanel"), 100), "the meal opens");
        Assert.NotNull(game.ServerSaid("custom 266 i:2", 100));
        Assert.True(game.Until(() => Text("ReceiveFoodPanel/Score/Label") == "积分：15", 100));
        Assert.True(game.Until(() => Text("ReceiveFoodPanel/Time/Label").StartsWith("剩余时间："), 100));
        game.Click("ReceiveFoodPanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("ReceiveFoodPanel"), 100));

        // SUB_MSG_EATING_EXACTLY_FINISH: score, then the awards (item, count)
        game.Server("custom 466 i:7 i:88 s:Item10001 i:2");
        Assert.True(game.Until(() => GameSession.Shown("ReceiveFoodFinishPanel/BG/ScrollView/UIGrid/0"), 100), "the award shows");
        Assert.Equal("总积分：88", Text("ReceiveFoodFinishPanel/BG/TotalScore"));
        Assert.False(GameSession.Shown("ReceiveFoodFinishPanel/BG/Equip"));
        game.Click("ReceiveFoodFinishPanel/BG/Button");
        Assert.True(game.Until(() => !GameSession.Shown("ReceiveFoodFinishPanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void AnAcceptedDrinkPlaysAndCloses()
    {
        // FRIEND_DRINK_MSG, PARTNER_DRINK_ACCEPT
        game.Server("custom 443 i:16 i:2");
        Assert.True(game.Until(() => GameSession.Shown("DrinkPanel/offset/DrinkEffectLeft"), 100), "the drink plays");
        Assert.True(game.Until(() => !GameSession.Shown("DrinkPanel"), 100), "the drink ends");
    }

    [Fact]
    public void TheBanquetsSecondGameIsPlayedAtATable()
    {
        const string Icon = "PlayerMainViewPanel/TaskUnit/useItem";
        // SUB_MSG_QUERY_ACTIVITY: on, game 3
        game.Server("custom 466 i:12 i:1 i:3");
        game.Server("scene 2 12 12 SceneMode=i:0 SceneFuncType=s:");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 2 && GameSession.Shown(Icon), 300), "the banquet's icon shows at the table");
        game.Click(Icon);
        Assert.True(game.Until(() => GameSession.Shown("ChooseFoodPanel"), 100), "the game opens");
        Assert.NotNull(game.ServerSaid("custom 266 i:5", 100));
        // SUB_MSG_PLAY_EATING_EXACTLY: seconds, score, answered, the food asked, the two plates
        game.Server("custom 466 i:5 i:30 i:2 i:0 i:7 i:7 i:3");
        Assert.True(game.Until(() => Text("ChooseFoodPanel/Score/Label") == "积分：2", 100), "the round shows");
        Assert.Equal("7", GameObject.Find("ChooseFoodPanel/Sprite/foodKind").GetComponent<UISprite>().spriteName);
        Assert.True(GameSession.Shown("ChooseFoodPanel/plate1/cover"));

        game.Click("ChooseFoodPanel/plate1");
        Assert.NotNull(game.ServerSaid("custom 266 i:6 i:1", 100));
        Assert.Equal("积分：3", Text("ChooseFoodPanel/Score/Label"));
        Assert.False(GameSession.Shown("ChooseFoodPanel/plate1/cover"));

        game.Click("ChooseFoodPanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("ChooseFoodPanel"), 100));
        game.Server("custom 466 i:12 i:0 i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Icon), 100), "the icon goes when the game ends");
        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && GameSession.Shown("PlayerMainViewPanel"), 300), "back in the first scene");
    }
}
