using UnityEngine;
using Xunit;

// The PK jobs. Entering a PK scene of the role's nation (scene 7 of nation 1) plays EnterPKPanel,
// which goes by itself; there the main screen's PK mode button (shown in the normal world) opens
// its list of modes, whose free PK asks the server (custom 247 i:1). The activity screen's street
// fight (daily_activity type 22) asks first (ActivePkPrompt), whose sure button asks for the
// random PK scene (custom 250). The server's boss order (custom 804 sub 1) shows the four bosses'
// icons (FightPromptPanel, KillBossOrderMonsters), a boss's death (sub 3) greys its icon and the
// end (sub 2) closes it. A kill that the server counts against the role (custom 476, GameConfig's
// PkLimitLv, CustomInfo's OpenPkLimit) greys the screen for the penalty's time
// (PkLimitGrayScreenPanel), which closes when it has run out.
[Collection("Game")]
public class PkTests
{
    readonly GameSession game;

    public PkTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void APkSceneIsAnnounced()
    {
        const string Pk = "PlayerMainViewPanel/CharacterUnit/Enable/hp/role/BtnPK";
        const string List = "PlayerMainViewPanel/CharacterUnit/Enable/hp/role/DropDownList";
        game.Server("scene 7 10 10 Nation=i:1");
        Assert.True(game.Until(() => GameSession.Shown("EnterPKPanel"), 150), "the PK scene is announced");
        Assert.True(game.Until(() => !GameSession.Shown("EnterPKPanel"), 150), "the announcement goes by itself");
        // The normal world's PK mode button opens the modes in the role's own PK scene; free PK
        // is asked for (custom 247 i:1) and the list folds.
        Assert.True(GameSession.Shown(Pk), "the PK mode button shows");
        game.Click(Pk);
        Assert.True(game.Until(() => GameSession.Shown(List + "/ziyou") && GameObject.Find(List).transform.localScale.y > 0.99f, 60), "the PK modes show");
        game.Click(List + "/ziyou");
        Assert.NotNull(game.ServerSaid("custom 247 i:1", 100));
        Assert.True(game.Until(() => GameObject.Find(List).transform.localScale.y < 0.01f, 60), "the list folds");
        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameSession.Shown("PlayerMainViewPanel"), 150), "back in the first scene");
        Assert.True(GameSession.Shown(Pk), "the PK mode button shows in the first scene too");
    }

    [Fact]
    public void TheStreetFightAsksBeforeItEnters()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:22 i:0 i:1 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel/activityContail/scrollView/grid/0/enter22"), 100), "the street fight is listed");
        Assert.Contains("热血街斗", GameObject.Find("ActivePanel/activityContail/scrollView/grid/0/title").GetComponent<UILabel>().text);
        game.Click("ActivePanel/activityContail/scrollView/grid/0/enter22");
        Assert.True(game.Until(() => GameSession.Shown("ActivePkPrompt"), 100), "the street fight asks");
        game.Click("ActivePkPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 250", 100));
        Assert.True(game.Until(() => !GameSession.Shown("ActivePkPrompt") && !GameSession.Shown("ActivePanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void TheBossOrderShowsAndGreysTheDead()
    {
        const string Order = "FightPromptPanel/KillBossOrder/Sprite_";
        game.Server("custom 804 i:1 i:1 s:mon_huo s:mon_feng s:mon_yu s:mon_lei");
        Assert.True(game.Until(() => GameSession.Shown("FightPromptPanel"), 100), "the boss order shows");
        Assert.Equal("huo", GameObject.Find(Order + "0").GetComponent<UISprite>().spriteName);
        Assert.Equal("lei", GameObject.Find(Order + "3").GetComponent<UISprite>().spriteName);
        game.Server("custom 804 i:3 i:1 s:mon_feng");
        Assert.True(game.Until(() => GameObject.Find(Order + "1").GetComponent<UISprite>().color == Color.grey, 100), "the dead boss greys");
        Assert.NotEqual(Color.grey, GameObject.Find(Order + "0").GetComponent<UISprite>().color);
        game.Server("custom 804 i:2 i:1");
        Assert.True(game.Until(() => GameObject.Find("FightPromptPanel") == null, 100), "the boss order closes");
    }

    [Fact]
    public void ACountedKillGreysTheScreenForItsTime()
    {
        game.Server("custom 476 i:1 i:0");
        Assert.True(game.Until(() => GameSession.Shown("PkLimitGrayScreenPanel"), 100), "the screen greys");
        Assert.True(game.Until(() => GameObject.Find("PkLimitGrayScreenPanel/Label").GetComponent<UILabel>().text == "02", 60), "the time left counts down");
        Assert.True(game.Until(() => !GameSession.Shown("PkLimitGrayScreenPanel"), 150), "the grey goes when the time has run out");
    }
}
