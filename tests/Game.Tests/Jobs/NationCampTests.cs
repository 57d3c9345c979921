using UnityEngine;
using Xunit;
using static GameSession;

// The nation and camp jobs. The king election: the server's election state (custom 433,
// SC_NATION_OFFICIAL_MODULE_state_info, applying) shows the main screen's election button, which
// opens NationSelectionPanel; it asks for the applicants (custom 232 i:1) and lists the server's
// answer. The camp change: the nation screen's change button, shown once the server has told the
// camp state (custom 1107), opens ChangeCampPanel on the other camp, which asks again for the
// conditions, colours them, and once all hold sends the change (custom 557 i:1 with the camp); the
// server's success closes it with the nation screen. A lover's request (custom 1107 i:1) opens
// ChangeCampLittlePanel, whose refusal goes back to the server. The army life: the character
// screen's rank tab's army life button (open from rank 1) asks for the medals (custom 224 i:5)
// and the server's answer opens ArmyLifePanel on the role's rank, with its tasks from
// public_office_medals_config.
// The job change: the use button of a job change card's tip (in the badge box, view 19) opens
// ChangeJobPanel, which asks for the job state (custom 554 i:2); the server's answer (custom 1105)
// lists the role's first job, greyed, and the others; with one chosen, the change is sent with
// the card and the days of chengejobclient.
[Collection("Game")]
public class NationCampTests
{
    readonly GameSession game;

    public NationCampTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheElectionButtonListsTheApplicants()
    {
        const string Button = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/SelectionButton";
        const string Rows = "NationSelectionPanel/content/ScrollView/Grid/";
        game.Server("custom 433 i:4 i:2");
        Assert.True(game.Until(() => GameSession.Shown(Button), 100), "the election button shows");
        game.Click(Button);
        Assert.True(game.Until(() => GameSession.Shown("NationSelectionPanel"), 100));
        Assert.NotNull(game.ServerSaid("custom 232 i:1", 100));
        // flags, begin, count; a row: number, name, votes, guild, (unread), job
        game.Server("custom 433 i:1 i:1 i:1 i:2 i:1 w:Ann i:5 w:Owls i:0 i:1 i:2 w:Bob i:3 w: i:0 i:2");
        Assert.True(game.Until(() => GameObject.Find(Rows + "1/Name") != null, 100), "the applicants show");
        Assert.Equal("Ann", Text(Rows + "0/Name"));
        Assert.Equal("5", Text(Rows + "0/Count"));
        Assert.Equal("Owls", Text(Rows + "0/Guild"));
        Assert.Equal(TextManager.GetUIString("UI20153"), Text(Rows + "1/Guild"));

        game.Click("NationSelectionPanel/bg/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("NationSelectionPanel"), 100));
        game.Server("custom 433 i:4 i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Button), 100), "the election button goes");
    }

    [Fact]
    public void TheCampChangeSendsTheOtherCampWhenAllConditionsHold()
    {
        const string Info = "NationInfoPanel/FunctionPanels/InfoPanel/";
        const string Chu = "ChangeCampPanel/Controller/chuNode/chuContext/rootUIPanel/root/";
        // A guild post, no nation post and a jewel in the bag: the conditions that hold.
        game.Server("prop GuildPosition i:2");
        game.Server("prop NationPost i:0");
        game.MenuButton("Nation");
        game.Click("NationInfoPanel/VerticalTab/tab1");
        Assert.NotNull(game.ServerSaid("custom 557 i:0", 100));
        // state; own strength %, lead needed, seats taken, seats, cooldown, king candidate, item
        game.Server("custom 1107 i:0 i:62 i:24 i:3 i:10 l:0 i:0 s:Jewel10001");
        Assert.True(game.Until(() => GameSession.Shown(Info + "ChangeCamp/ManorBtn"), 100));
        game.Click(Info + "ChangeCamp/ManorBtn");
        Assert.True(game.Until(() => GameSession.Shown("ChangeCampPanel/Controller/chuNode"), 100), "the other camp shows");
        Assert.False(GameSession.Shown("ChangeCampPanel/Controller/qiNode"));
        Assert.NotNull(game.ServerSaid("custom 557 i:0", 100));
        game.Server("custom 1107 i:0 i:62 i:24 i:3 i:10 l:0 i:0 s:Jewel10001");
        Assert.True(game.Until(() => GameObject.Find(Chu + "root2/OKBtn").GetComponent<UIButton>().isEnabled, 100), "all conditions hold");
        Assert.Equal("62%", Text("ChangeCampPanel/Controller/chuNode/chuSlider/myLbl"));
        Assert.Equal("剩余名额：7/10", Text(Chu + "root2/lbl3"));
        Assert.Equal("红宝石：3/1", Text(Chu + "root2/lbl7"));

        game.Click(Chu);
        game.Click(Chu + "root2/OKBtn");
        game.Click("SystemPrompt/sure");
        // CS_CHANGE_NATION_BEGIN_CHANGE to camp 2 (chu), no lover
        Assert.NotNull(game.ServerSaid("custom 557 i:1 i:2 i:0", 100));
        game.Server("custom 1107 i:2 i:1");
        Assert.True(game.Until(() => !GameSession.Shown("ChangeCampPanel") && !GameSession.Shown("NationInfoPanel"), 100), "success closes both");
        game.Server("prop GuildPosition i:0");
        game.CloseMenu();
    }

    [Fact]
    public void ALoversRequestToChangeCampIsAnswered()
    {
        game.Server("prop LoverName w:Aria");
        // SC_CHANGE_NATION_REQUEST_WITH_LOVER: cooldown, king candidate
        game.Server("custom 1107 i:1 l:0 i:0");
        Assert.True(game.Until(() => GameSession.Shown("ChangeCampLittlePanel"), 100));
        Assert.Equal("Aria 请你一同转换阵营", Text("ChangeCampLittlePanel/Controller/lbl1"));
        // No guild post: that condition shows, and the consent stays off.
        Assert.True(GameSession.Shown("ChangeCampLittlePanel/Controller/lbl3"));
        Assert.False(GameObject.Find("ChangeCampLittlePanel/Controller/OKBtn").GetComponent<UIButton>().isEnabled);

        game.Click("ChangeCampLittlePanel/Controller/CancelBtn");
        // CS_CHANGE_NATION_RESPOND_LOVER_CHANGE: refused, the other camp (2)
        Assert.NotNull(game.ServerSaid("custom 557 i:2 i:0 i:2", 100));
        Assert.True(game.Until(() => !GameSession.Shown("ChangeCampLittlePanel"), 100));
        game.Server("prop LoverName w:");
    }

    [Fact]
    public void TheArmyLifeShowsTheRanksTasks()
    {
        const string Card = "ArmyLifePanel/ScrollView/Item1/";
        // The army life opens from rank 1 (GameConfig's AmryLifeStartLv).
        game.Server("prop PublicOfficeCurrentLevel i:1");
        Assert.True(game.Until(() => ObjectManager.mRole.mArmyRank == 1, 100));
        game.MenuButton("Role");
        Assert.True(game.Until(() => GameSession.Shown("CharacterPanel"), 60));
        game.Click("CharacterPanel/Tags/Rank/Button");
        game.Click("CharacterPanel/SubUI/Rank/JunLuShengYa");
        Assert.NotNull(game.ServerSaid("custom 224 i:5", 100));
        // SC_PUBLIC_OFFICE_GET_CUR_MEDAL_STATE: rank 1; the three tasks' levels and counts
        game.Server("custom 423 i:4 i:1 i:1 i:3 i:0 i:0 i:2 i:4");
        Assert.True(game.Until(() => GameSession.Shown("ArmyLifePanel"), 100), "the army life opens");
        Assert.Equal("指挥1/2", Text(Card + "p0/Level"));
        Assert.Equal("3/10", Text(Card + "p0/Times"));
        Assert.Equal("参加国战", Text(Card + "p0/Task"));
        Assert.Equal("生命+200", Text(Card + "p0/Prop"));
        Assert.True(GameSession.Shown(Card + "p0/FengLu"));
        // The third task is done: its mark shows instead of its button.
        Assert.False(GameSession.Shown(Card + "p2/FengLu"));
        Assert.True(GameSession.Shown(Card + "p2/Over"));
        Assert.False(GameSession.Shown("ArmyLifePanel/rankLeft"));

        game.Click("ArmyLifePanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("ArmyLifePanel"), 100));
        if (GameSession.Shown("CharacterPanel"))
        {
            game.Click("CharacterPanel/UIFrame/CloseButton");
        }
        game.CloseMenu();
        game.Server("prop PublicOfficeCurrentLevel i:0");
        Assert.True(game.Until(() => ObjectManager.mRole.mArmyRank == 0, 100));
    }

    [Fact]
    public void AJobChangeCardChangesToTheChosenJob()
    {
        const string Jobs = "ChangeJobPanel/Controller/RoleJobPanel/Grid/";
        game.MenuButton("Role");
        Assert.True(game.Until(() => GameSession.Shown("CharacterPanel"), 60));
        game.Click("CharacterPanel/Tags/Pack/Button");
        game.Click("CharacterPanel/SubUI/Pack/Tags/BadgeBox");
        game.Click("CharacterPanel/SubUI/Pack/ContainerPanel/Grid/0");
        Assert.Equal("[26C9FF]转职卡[-]", Text("ItemTipPanel/UIFrame/Name"));
        game.Click("ItemTipPanel/Buttons/use");
        Assert.True(game.Until(() => GameSession.Shown("ChangeJobPanel"), 100), "the job change opens");
        Assert.False(GameSession.Shown("CharacterPanel"));
        Assert.Equal("转职花费100银两，7天内可以转回", Text("ChangeJobPanel/Controller/LabelText"));
        Assert.NotNull(game.ServerSaid("custom 554 i:2", 100));
        // SS_CHANGE_JOB_STATE: first job 1, now 1, no end time
        game.Server("custom 1105 i:1 i:1 i:1 l:0");
        Assert.True(game.Until(() => GameSession.Shown(Jobs + "3"), 100), "the four jobs show");
        Assert.Equal(Color.gray, GameObject.Find(Jobs + "0/Bg").GetComponent<UISprite>().color);

        game.Click(Jobs + "1");
        Assert.True(GameSession.Shown(Jobs + "1/Selected"));
        game.Click("ChangeJobPanel/Controller/OKBtn");
        // CS_CHANGE_RACE_BEGIN_CHANGE: job 2, the card, its days
        Assert.NotNull(game.ServerSaid("custom 554 i:0 i:2 s:ChangeJob10001 i:7", 100));
        Assert.True(game.Until(() => !GameSession.Shown("ChangeJobPanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
        game.CloseMenu();
    }
}
