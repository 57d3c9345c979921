using UnityEngine;
using Xunit;
using static GameSession;

// The roles' jobs. The settings' role button goes back to the role screen (ChooseRolePanel), whose
// add button opens CreateRolePanel: a job (its title and introduction from RoleInfo) and a sex,
// then its name page, which draws a name at random (RandomName) and takes a typed one (a name
// holding a word of the word filter, Language/China/filter, is refused and not sent); the
// creation goes to the server, which makes the role, and the game enters as it. The rename card's
// use asks the server (custom 508 i:0), whose answer opens
// ChangeNamePanel; a typed name is confirmed and sent (custom 508 i:1 with the name), and the
// server's success goes back to the role screen. Each test then enters as "Hero" again from the
// role screen, as the other tests expect.
[Collection("Game")]
public class RoleTests
{
    const string Roles = "ChooseRolePanel/LeftPanel/RoleView/Grid/";

    readonly GameSession game;

    public RoleTests(GameSession game)
    {
        this.game = game;
    }

    void ToTheRoleScreen()
    {
        game.MenuButton("Set");
        Assert.True(game.Until(() => GameSession.Shown("SystemSettingPanel"), 300));
        game.Click("SystemSettingPanel/BtnPanel/ScrollView/RoleBtn");
        Assert.True(game.Until(() => GameSession.Shown(Roles + "0"), 600), "the role screen opens");
    }

    /// <summary>From the role screen, enters the game as Hero.</summary>
    void EnterAsHero()
    {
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

    [Fact]
    public void ARoleIsCreatedAndEntered()
    {
        const string Create = "CreateRolePanel/CreatRole/";
        ToTheRoleScreen();
        game.Frames(100);
        game.Click("ChooseRolePanel/LeftPanel/AddCreate/AddBtn1");
        Assert.True(game.Until(() => GameSession.Shown("CreateRolePanel/ChooseRole/FunBtn/Role2"), 100), "the creation opens");
        game.Click("CreateRolePanel/ChooseRole/FunBtn/Role2");
        game.Click("CreateRolePanel/ChooseRole/sex/Sex1");
        Assert.Equal("术士 · 远程法术", Text("CreateRolePanel/ChooseRole/LabelTitle"));
        Assert.Equal("驱使法术远攻群敌，伤害可观，但身形脆弱。", Text("CreateRolePanel/ChooseRole/LabelIntroduce"));
        game.Click("CreateRolePanel/ChooseRole/ReturnPanel/EnterGreatRole");
        // The job's choice has drawn a name (the random button itself is hidden); a typed one is kept.
        UIInput input = GameObject.Find(Create + "NamePanel/NameInput").GetComponent<UIInput>();
        Assert.True(game.Until(() => input.value.Length > 0, 30), "a name is drawn");
        Assert.False(GameSession.Shown(Create + "NamePanel/RandName"));
        input.value = "Bob混蛋";
        game.Click(Create + "RightPart/SureCreate");
        Assert.True(GameSession.Shown("SystemPrompt/content"));
        Assert.Equal("名字含有非法字符", Text("SystemPrompt/content"));
        Assert.Null(game.ServerSaid("create role", 30));
        game.Click("SystemPrompt/sure");
        Assert.True(game.Until(() => !GameSession.Shown("SystemPrompt"), 30));
        const string name = "Bob";
        input.value = name;
        game.Click(Create + "RightPart/SureCreate");
        // slot, name, job, sex, nation
        Assert.NotNull(game.ServerSaid("create role 1, Bob, 2, 1, 3", 300));
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel") && ObjectManager.mRole != null && ObjectManager.mRole.Name == name, 900), "the game enters as the new role");
        game.Frames(30);

        ToTheRoleScreen();
        Assert.NotNull(GameObject.Find(Roles + "1"));
        EnterAsHero();
    }

    [Fact]
    public void TheRenameCardSendsTheNewName()
    {
        const string Rename = "ChangeNamePanel/";
        game.MenuButton("Role");
        Assert.True(game.Until(() => GameSession.Shown("CharacterPanel"), 60));
        game.Click("CharacterPanel/Tags/Pack/Button");
        game.Click("CharacterPanel/SubUI/Pack/Tags/BadgeBox");
        game.Click("CharacterPanel/SubUI/Pack/ContainerPanel/Grid/1");
        Assert.Equal("[26C9FF]改名卡[-]", Text("ItemTipPanel/UIFrame/Name"));
        game.Click("ItemTipPanel/Buttons/use");
        // CS_CHANGE_NAME_REQUEST_COOL; the answer: no cooldown (2, 0)
        Assert.NotNull(game.ServerSaid("custom 508 i:0", 100));
        game.Server("custom 1103 i:2 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Rename + "panelInput/inputName"), 100), "the rename opens");

        UIInput input = GameObject.Find(Rename + "panelInput/inputName").GetComponent<UIInput>();
        input.value = "Hero";
        game.Click(Rename + "btnSure");
        Assert.Equal("名字已经存在", Text(Rename + "panelSubmit/lblTip"));
        game.Click(Rename + "btnSure");
        input.value = "Hero2";
        game.Click(Rename + "btnSure");
        Assert.Equal("确定改为这个名字吗？", Text(Rename + "panelSubmit/lblTip"));
        game.Click(Rename + "btnSure");
        Assert.NotNull(game.ServerSaid("custom 508 i:1 w:Hero2", 100));

        // SC_CHANGE_NAME_RETURN_SUCCESS: the rename closes and the game goes back to the roles.
        game.Server("custom 1103 i:0 s:Hero2");
        Assert.True(game.Until(() => !GameSession.Shown("ChangeNamePanel"), 100));
        Assert.True(game.Until(() => GameSession.Shown(Roles + "0"), 600), "the role screen opens");
        EnterAsHero();
    }

    [Fact]
    public void AnErasedNameIsNotSent()
    {
        const string Create = "CreateRolePanel/CreatRole/";
        ToTheRoleScreen();
        game.Frames(100);
        game.Click("ChooseRolePanel/LeftPanel/AddCreate/AddBtn3");
        Assert.True(game.Until(() => GameSession.Shown("CreateRolePanel/ChooseRole/FunBtn/Role2"), 100), "the creation opens");
        game.Click("CreateRolePanel/ChooseRole/FunBtn/Role2");
        game.Click("CreateRolePanel/ChooseRole/sex/Sex1");
        game.Click("CreateRolePanel/ChooseRole/ReturnPanel/EnterGreatRole");
        UIInput input = GameObject.Find(Create + "NamePanel/NameInput").GetComponent<UIInput>();
        Assert.True(game.Until(() => input.value.Length > 0, 30), "a name is drawn");
        // the drawn name erased: the creation asks for a name and sends nothing
        input.value = "";
        game.Click(Create + "RightPart/SureCreate");
        Assert.True(GameSession.Shown("SystemPrompt/content"));
        Assert.Equal("名字不能为空", Text("SystemPrompt/content"));
        Assert.Null(game.ServerSaid("create role", 30));
        game.Click("SystemPrompt/sure");
        Assert.True(game.Until(() => !GameSession.Shown("SystemPrompt"), 30));

        game.Click(Create + "LeftPart/CancelReturn");
        game.Click("CreateRolePanel/ChooseRole/ChooseCancelReturn");
        Assert.True(game.Until(() => GameSession.Shown(Roles + "0"), 600), "back on the role screen");
        EnterAsHero();
    }
}
