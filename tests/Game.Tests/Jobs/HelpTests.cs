using UnityEngine;
using Xunit;
using static GameSession;

// The help and invitation jobs. A friend's call for help at the banquet (custom 466 i:11) shows the
// main screen's helpfriends prompt, which opens HelpFriendsPanel: it asks for the drunk friends
// (custom 266 i:15) and lists the server's answer; helping needs the capital, declining goes to the
// server (custom 266 i:10, uid, 0), and an empty answer closes the list. Entering another nation's
// scene (scene with Nation 2) plays EnterEnemyPanel, which goes by itself; there an ally's death
// (custom 606: the fallen, the killer, the place of SceneIdComparision) shows the help prompt,
// which opens AskForHelpPanel, whose answer goes to the server (custom 307 with the name). The
// server's invitation activity (custom 473 i:1 i:1) shows the benefits' invitation button, which
// opens InvitePanel: the friends' list wants level 50, a typed code goes to the server (custom 275
// i:1 with the code).
[Collection("Game")]
public class HelpTests
{
    const string Prompt = "PlayerMainViewPanel/FunctionPromptUnit/";
    const string Btn = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/";

    readonly GameSession game;

    public HelpTests(GameSession game)
    {
        this.game = game;
    }

    static bool Says(string text)
    {
        return GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == text;
    }

    [Fact]
    public void AFriendsCallForHelpIsListedAndDeclined()
    {
        game.Server("custom 466 i:11");
        Assert.True(game.Until(() => GameSession.Shown(Prompt + "helpfriends"), 100), "the call for help shows");
        game.Click(Prompt + "helpfriends");
        Assert.True(game.Until(() => GameSession.Shown("HelpFriendsPanel"), 60), "the list opens");
        Assert.NotNull(game.ServerSaid("custom 266 i:15", 100));
        game.Server("custom 466 i:15 i:1 s:Aria s:20001 i:1 i:2");
        Assert.True(game.Until(() => GameSession.Shown("HelpFriendsPanel/AssistScroll/Grid/0"), 100), "the friends are listed");
        Assert.Equal("Aria", Text("HelpFriendsPanel/AssistScroll/Grid/0/Name"));

        game.Click("HelpFriendsPanel/AssistScroll/Grid/0/YesBtn");
        Assert.True(game.Until(() => Says("请先前往本国王城再帮好友醒酒"), 60), "helping needs the capital");
        game.Click("HelpFriendsPanel/AssistScroll/Grid/0/NoBtn");
        Assert.NotNull(game.ServerSaid("custom 266 i:10 s:20001 i:0", 100));
        game.Server("custom 466 i:15 i:0");
        Assert.True(game.Until(() => GameObject.Find("HelpFriendsPanel") == null && !GameSession.Shown(Prompt + "helpfriends"), 100), "nobody left: the list closes");
    }

    [Fact]
    public void AnEnemySceneIsAnnouncedAndAnAllysDeathAsksForHelp()
    {
        game.Server("scene 2 10 10 Nation=i:2");
        Assert.True(game.Until(() => GameSession.Shown("EnterEnemyPanel"), 150), "the enemy's land is announced");
        Assert.True(game.Until(() => !GameSession.Shown("EnterEnemyPanel"), 150), "the announcement goes by itself");

        game.Server("custom 606 s:Aria s:Wolf i:2");
        Assert.True(game.Until(() => GameSession.Shown(Prompt + "help"), 100), "the help prompt shows");
        game.Click(Prompt + "help");
        Assert.True(game.Until(() => GameSession.Shown("AskForHelpPanel/HelpScroll/Grid/0"), 60), "the calls for help open");
        Assert.Equal("Aria在秦国王城被Wolf击败，正在求援", Text("AskForHelpPanel/HelpScroll/Grid/0/Text"));
        game.Click("AskForHelpPanel/HelpScroll/Grid/0/YesBtn");
        Assert.NotNull(game.ServerSaid("custom 307 w:Aria", 100));
        Assert.True(game.Until(() => GameObject.Find("AskForHelpPanel") == null && !GameSession.Shown(Prompt + "help"), 60), "the calls for help close");

        game.Server("scene 1001 10 10 Nation=i:0");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameSession.Shown("PlayerMainViewPanel"), 150), "back in the first scene");
    }

    [Fact]
    public void TheInvitationTakesACode()
    {
        game.Server("custom 473 i:1 i:1");
        game.Frames(5);
        game.CloseMenu();
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
        Assert.True(GameSession.Shown(Btn + "ChildBtnPanel/BtnGroup/InviteActivity"), "the invitation button shows");
        game.Click(Btn + "ChildBtnPanel/BtnGroup/InviteActivity");
        Assert.True(game.Until(() => GameSession.Shown("InvitePanel"), 100), "the invitation opens");

        game.Click("InvitePanel/BG/back/Invited");
        Assert.True(game.Until(() => Says("等级不足，不能使用邀请"), 60), "the friends' list wants level 50");
        Assert.False(GameSession.Shown("InvitePanel/InvitedPanel"));

        game.Click("InvitePanel/BG/back/Input");
        Assert.True(GameSession.Shown("InvitePanel/InputPanel"));
        GameObject.Find("InvitePanel/InputPanel/back/Input").GetComponent<UIInput>().value = "ABC123";
        game.Click("InvitePanel/InputPanel/Confirm");
        Assert.NotNull(game.ServerSaid("custom 275 i:1 s:ABC123", 100));
        game.Click("InvitePanel/InputPanel/Cencel");
        Assert.False(GameSession.Shown("InvitePanel/InputPanel"));

        game.Click("InvitePanel/BG/Close");
        Assert.True(game.Until(() => GameObject.Find("InvitePanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the invitation closes");
        game.Server("custom 473 i:1 i:0");
        // The benefits button slides its buttons back in.
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
    }
}
