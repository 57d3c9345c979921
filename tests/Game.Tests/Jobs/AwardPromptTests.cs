using UnityEngine;
using Xunit;
using static GameSession;

// The new role's gifts: on the role creation (CreateRolePanel, reached from the settings' role
// button and the role screen's add button), the gift button shows the gifts of Create.xml
// (AwardPrompt); the creation's back buttons return to the role screen, and the test enters as
// "Hero" again, as the other tests expect.
[Collection("Game")]
public class AwardPromptTests
{
    const string Roles = "ChooseRolePanel/LeftPanel/RoleView/Grid/";

    readonly GameSession game;

    public AwardPromptTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheCreationsGiftButtonShowsTheNewRolesGifts()
    {
        game.MenuButton("Set");
        Assert.True(game.Until(() => GameSession.Shown("SystemSettingPanel"), 300));
        game.Click("SystemSettingPanel/BtnPanel/ScrollView/RoleBtn");
        Assert.True(game.Until(() => GameSession.Shown(Roles + "0"), 600), "the role screen opens");
        game.Frames(100);
        // The add button of the first free place (the roles made by other tests take places).
        int add = 0;
        while (!GameSession.Shown("ChooseRolePanel/LeftPanel/AddCreate/AddBtn" + add))
        {
            add++;
        }
        game.Click("ChooseRolePanel/LeftPanel/AddCreate/AddBtn" + add);
        Assert.True(game.Until(() => GameSession.Shown("CreateRolePanel/ChooseRole/FunBtn/Role2"), 100), "the creation opens");
        game.Click("CreateRolePanel/ChooseRole/FunBtn/Role2");
        game.Click("CreateRolePanel/ChooseRole/sex/Sex1");
        game.Click("CreateRolePanel/ChooseRole/ReturnPanel/EnterGreatRole");
        Assert.True(game.Until(() => GameSession.Shown("CreateRolePanel/CreatRole/LeftPart/Gift"), 100));

        game.Click("CreateRolePanel/CreatRole/LeftPart/Gift");
        Assert.True(game.Until(() => GameSession.Shown("AwardPrompt"), 300), "the gifts show");
        Assert.Equal("礼包内容", Text("AwardPrompt/back4/Label"));
        Assert.Equal("小还丹", Text("AwardPrompt/Item0/Name"));
        Assert.Equal("5", Text("AwardPrompt/Item0/Icon/Num"));
        Assert.Equal("红宝石", Text("AwardPrompt/Item1/Name"));
        Assert.False(GameSession.Shown("AwardPrompt/Item2"));
        game.Click("AwardPrompt/closeBtn");
        Assert.True(game.Until(() => GameObject.Find("AwardPrompt") == null, 100));

        game.Click("CreateRolePanel/CreatRole/LeftPart/CancelReturn");
        game.Click("CreateRolePanel/ChooseRole/ChooseCancelReturn");
        Assert.True(game.Until(() => GameSession.Shown(Roles + "0"), 600), "back on the role screen");
        for (int i = 0; GameObject.Find(Roles + i) != null; i++)
        {
            if (Text(Roles + i + "/Name") == "Hero")
            {
                game.Click(Roles + i);
            }
        }
        game.Frames(100);
        game.Click("ChooseRolePanel/RightPanel/EnterGame");
        Assert.NotNull(game.ServerSaid("choose role Hero", 300));
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel") && ObjectManager.mRole != null && ObjectManager.mRole.Name == "Hero", 900), "back in the game as Hero");
        game.Frames(30);
    }
}
